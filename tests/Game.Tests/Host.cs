/*
 * Runs a scenario of example/ through the example host and returns what it printed; a test may
 * change the scenario first (its rules, prefs or steps). Each run loads the game afresh, as a
 * player starts it, so its classes initialise in the run and no run sees another's statics.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json.Nodes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static class Host
    {
        static AssemblyLoadContext game;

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
            game = new GameLoadContext();
            MethodInfo run = game.LoadFromAssemblyName(new AssemblyName("Example")).GetType("Example.Program")
                .GetMethod("Run", new[] { typeof(string), typeof(string) });
            TextWriter old = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try { run.Invoke(null, new object[] { json.ToJsonString(), Example }); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            finally { Console.SetOut(old); }
            return output.ToString();
        }

        // the last run's PlayerPrefs value (by its getter, GetString or GetInt)
        public static object Pref(string key, string getter = "GetString")
        {
            return Class("PlayerPrefs").GetMethod(getter, new[] { typeof(string) }).Invoke(null, new object[] { key });
        }

        // a static property or field of a game or stand-in class in the last run ("LobbyManager", "Instance")
        public static dynamic Static(string type, string member)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
            PropertyInfo p = Class(type).GetProperty(member, flags);
            return p != null ? p.GetValue(null) : Class(type).GetField(member, flags).GetValue(null);
        }

        static Type Class(string name)
        {
            return game.Assemblies.SelectMany(a => a.GetTypes()).First(t => t.Name == name);
        }

        class GameLoadContext : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                return new[] { "Example", "Game", "Stubs" }.Contains(name.Name) ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
