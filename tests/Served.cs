using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Serves a site of the repository with scripts/serve.sh (nginx + fastcgi-mono-server4), once.
    /// </summary>
    internal static class Served
    {
        public static string RepoRoot
        {
            get
            {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "All.slnx"))) dir = dir.Parent;
                return dir.FullName;
            }
        }

        /// <summary>Starts the site (a folder relative to the repository) and returns its base address.</summary>
        public static string Start(string site, int port)
        {
            var start = new ProcessStartInfo("bash", "scripts/serve.sh " + site + " " + port)
            {
                WorkingDirectory = RepoRoot,
                UseShellExecute = false
            };
            using (var process = Process.Start(start))
            {
                process.WaitForExit();
                if (process.ExitCode != 0) throw new InvalidOperationException("serve.sh failed for " + site);
            }
            return "http://127.0.0.1:" + port + "/";
        }
    }
}
