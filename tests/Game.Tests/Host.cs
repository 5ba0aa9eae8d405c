/*
 * Runs a scenario of example/ through the example host and returns what it printed; a test may
 * change the scenario first (its rules, prefs or steps).
 */
using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static class Host
    {
        public static string Example
        {
            get
            {
                string dir = AppContext.BaseDirectory;
                while (!Directory.Exists(Path.Combine(dir, "example"))) dir = Path.GetDirectoryName(dir);
                return Path.Combine(dir, "example");
            }
        }

        public static string Run(string scenario, Action<JsonObject> change = null)
        {
            JsonObject json = JsonNode.Parse(File.ReadAllText(Path.Combine(Example, scenario))).AsObject();
            if (change != null) change(json);
            TextWriter old = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try { global::Example.Program.Run(json.ToJsonString(), Example); }
            finally { Console.SetOut(old); }
            return output.ToString();
        }
    }
}
