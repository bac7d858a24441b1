/*
 * Appends timestamped diagnostic lines to SPKI\SpkiDiagnostics.log under a caller-given path,
 * serializing writes through one lock.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace GarviNix.Connect
{
    // Diagnostic-only helper. Appends timestamped lines to SPKI\SpkiDiagnostics.log under the given path.
    internal static class SpkiDiagnosticTrace
    {
        /// <summary>
        /// The lock is shared by every caller, so concurrent appends from different threads don't
        /// interleave within the log file.
        /// </summary>
        private static readonly object Lock = new object();

        public static void Log(string appDataPath, string message)
        {
            try
            {
                lock (Lock)
                {
                    System.IO.File.AppendAllText(appDataPath + "\\SPKI\\SpkiDiagnostics.log", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message + Environment.NewLine);
                }
            }
            catch { }
        }
    }
}
