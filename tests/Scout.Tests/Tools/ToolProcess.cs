using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Scout.Tests.Tools
{
    /// <summary>
    /// Starts a command-line tool copied beside the tests the way it is run: as its own process
    /// (under mono where the tests run on Mono), since the tools end with Environment.Exit.
    /// </summary>
    internal static class ToolProcess
    {
        public static int Run(string exeName, params string[] args)
        {
            var exePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exeName);
            // mono itself exits with 2 for a missing program, which would pass for a tool's own code.
            if (!File.Exists(exePath))
            {
                throw new FileNotFoundException("Tool not copied beside the tests", exePath);
            }
            var quoted = string.Join(" ", args.Select(a => "\"" + a + "\""));
            var onMono = Type.GetType("Mono.Runtime") != null;
            var info = new ProcessStartInfo(onMono ? "mono" : exePath, onMono ? "\"" + exePath + "\" " + quoted : quoted)
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };
            using (var process = Process.Start(info))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
