using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Elnerex.Tests.Host
{
    /// <summary>
    /// Runs the host stand-in (MapHost.exe, beside the tests) as the host would run an add-in, in its own
    /// mono process, and returns what it printed. Add-ins and their data files sit beside the tests too.
    /// </summary>
    public static class MapHostRunner
    {
        public static string Dir => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>Runs MapHost with the add-in dll (a file name beside the tests) and the other arguments.</summary>
        public static string Run(string addInDll, IDictionary<string, string> environment, params string[] args)
        {
            var start = new ProcessStartInfo("mono")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = Dir,
            };
            var all = new List<string> { Path.Combine(Dir, "MapHost.exe"), "--addin", Path.Combine(Dir, addInDll) };
            all.AddRange(args);
            start.Arguments = string.Join(" ", all.ConvertAll(a => "\"" + a + "\""));
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            if (environment != null)
            {
                foreach (var pair in environment) start.EnvironmentVariables[pair.Key] = pair.Value;
            }
            using (Process process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEndAsync();
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                    throw new TimeoutException("MapHost did not end");
                }
                return output.Result + error.Result;
            }
        }

        /// <summary>A fresh folder for one test's files.</summary>
        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "maphost-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
