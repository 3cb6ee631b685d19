using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Runs the host as a player would: a fresh process, commands on its input, state lines back.</summary>
    public sealed class Play : IDisposable
    {
        public readonly string Prefs = Path.GetTempFileName();
        public string[] Lines = new string[0];
        public string Errors = "";

        public string[] Run(string script, string platform = "Android")
        {
            string dll = Path.Combine(AppContext.BaseDirectory, "host.dll");
            var start = new ProcessStartInfo("dotnet", "\"" + dll + "\" --prefs \"" + Prefs + "\" --platform " + platform)
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            };
            using (Process p = Process.Start(start))
            {
                var err = p.StandardError.ReadToEndAsync();
                p.StandardInput.Write(script.Replace("\r", ""));
                p.StandardInput.Close();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Errors = err.Result;
                Lines = output.Split('\n', StringSplitOptions.RemoveEmptyEntries);
            }
            return Lines;
        }

        /// <summary>The state lines only, one for each command.</summary>
        public string[] States { get { return Lines.Where(l => l.StartsWith("scene=")).ToArray(); } }
        public string Last { get { return States.Last(); } }
        /// <summary>The values printed by the show commands, and the errors, in order.</summary>
        public string[] Shown { get { return Lines.Where(l => l.StartsWith("show: ") || l.StartsWith("error: ")).Select(l => l.StartsWith("show: ") ? l.Substring(6) : l).ToArray(); } }
        public string Pref(string key)
        {
            return File.ReadAllLines(Prefs).Select(l => l.Split('\t')).Where(p => p[1] == key).Select(p => p[2]).FirstOrDefault();
        }

        /// <summary>Commands that take the player from the logo into the stage select.</summary>
        public const string ToStageSelect = "frames 270\nframes 40\n";
        /// <summary>Commands that go on from the stage select into a stage in PLAY.</summary>
        public const string ToPlay = "tap StartButton\nframes 70\nframes 180\n";

        /// <summary>Saves a value as an earlier run would have (ints and strings).</summary>
        public void SetPref(string key, object value)
        {
            File.AppendAllText(Prefs, (value is int ? "i" : "s") + "\t" + key + "\t" + value + "\n");
        }

        public void Dispose() { File.Delete(Prefs); }
    }
}
