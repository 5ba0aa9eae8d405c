/*
 * Runs a scenario of example/ through the example host and returns what it printed.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static class Host
    {
        public static string Root
        {
            get
            {
                string dir = AppContext.BaseDirectory;
                while (!Directory.Exists(Path.Combine(dir, "example"))) dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        public static string Run(string scenario)
        {
            TextWriter old = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try { Example.Program.Run(Path.Combine(Root, "example", scenario)); }
            finally { Console.SetOut(old); }
            return output.ToString();
        }
    }
}
