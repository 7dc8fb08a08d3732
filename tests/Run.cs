using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Lordetec;
using Xunit;

// WMI_DATA and the window belong to the whole process, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lordetec.Tests {
    static class Run {
        // A WMI_DATA file of the test's own; JSON written with ' for ".
        public static string Data(string json) {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, json.Replace('\'', '"'));
            return file;
        }

        public static SpecInfo Collect(string json) {
            Environment.SetEnvironmentVariable("WMI_DATA", Data(json));
            return SpecInfo.Collect();
        }

        // Program.exe started as a user would, under Mono.
        public static Process Program(string args, string wmiData, string desktop = null) {
            ProcessStartInfo p = new ProcessStartInfo("mono", "Program.exe " + args) { UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory };
            p.EnvironmentVariables["WMI_DATA"] = wmiData;
            if (desktop != null) p.EnvironmentVariables["XDG_DESKTOP_DIR"] = desktop;
            return Process.Start(p);
        }

        // Pumps the window's messages until done() holds.
        public static void Until(Func<bool> done) {
            Stopwatch w = Stopwatch.StartNew();
            while (!done()) {
                Assert.True(w.Elapsed.TotalSeconds < 30, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
