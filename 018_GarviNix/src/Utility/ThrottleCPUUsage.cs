using System;
using System.Diagnostics;
using System.IO;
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

            foreach (Process process in Process.GetProcessesByName(processName))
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
