using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GarviNix.AppResource;

namespace GarviNix.Utility
{
    /// <summary>
    /// Keeps the engine from taking more of the processor than the user allows: the lower the
    /// percentage, the lower the priority its processes run at.
    /// </summary>
    public static class ThrottleCPUUsage
    {
        /// <summary>
        /// The last percentage asked for (100 = no limit).
        /// </summary>
        public static int ThrottlePercentage { get; private set; } = 100;

        /// <summary>
        /// Applies the percentage to the running processes named processName, or to the engine's
        /// when processName is empty.
        /// </summary>
        public static void ThrottleProcessCPU(int percentage, string processName)
        {
            ThrottlePercentage = Math.Max(1, Math.Min(100, percentage));
            if (string.IsNullOrEmpty(processName))
                processName = ResourceDictionary.Resources.GetResource("CmdLineEXEName");
            processName = Path.GetFileNameWithoutExtension(processName);

            foreach (Process process in Find(processName))
            {
                try
                {
                    process.PriorityClass = PriorityFor(ThrottlePercentage);
                }
                catch (Exception)
                {
                    // The process ended or may not be changed by this account.
                }
                finally
                {
                    process.Dispose();
                }
            }
        }

        /// <summary>
        /// The running processes of the program; under Mono a program runs as "mono" with its exe
        /// named in the command line.
        /// </summary>
        private static IEnumerable<Process> Find(string processName)
        {
            List<Process> found = Process.GetProcessesByName(processName).ToList();
            if (Environment.OSVersion.Platform != PlatformID.Unix || !Directory.Exists("/proc"))
                return found;
            foreach (string folder in Directory.GetDirectories("/proc"))
            {
                int pid;
                if (!int.TryParse(Path.GetFileName(folder), out pid) || found.Any(p => p.Id == pid))
                    continue;
                try
                {
                    string[] args = File.ReadAllText(Path.Combine(folder, "cmdline")).Split('\0');
                    if (args.Length > 1 && Path.GetFileNameWithoutExtension(args[0]).StartsWith("mono", StringComparison.Ordinal) &&
                        args.Skip(1).Any(a => string.Equals(Path.GetFileNameWithoutExtension(a.Replace('\\', '/')), processName, StringComparison.OrdinalIgnoreCase)))
                        found.Add(Process.GetProcessById(pid));
                }
                catch (Exception)
                {
                    // The process ended meanwhile.
                }
            }
            return found;
        }

        public static ProcessPriorityClass PriorityFor(int percentage)
        {
            if (percentage >= 100)
                return ProcessPriorityClass.Normal;
            if (percentage >= 50)
                return ProcessPriorityClass.BelowNormal;
            return ProcessPriorityClass.Idle;
        }
    }
}
