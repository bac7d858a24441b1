/*
 * Chooses which sync binaries and libraries to copy for an architecture. An explicit 32bit or
 * 64bit folder name, matched ignoring case, takes precedence; for any other name, OS bitness and
 * the installed VC++ runtimes decide.
 */
using System;
using CloudDriveUtility.Configuration;

namespace CloudDriveUtility.Services
{
    public class SyncDependencyFileResolver
    {
        public string[] Resolve(AppSettings settings, string architectureFolder)
        {
            if (string.Equals(architectureFolder, "32bit", StringComparison.OrdinalIgnoreCase))
            {
                return Get32BitDependencyFileNames();
            }

            if (string.Equals(architectureFolder, "64bit", StringComparison.OrdinalIgnoreCase))
            {
                return GetOs64With64BitVcDependencyFileNames();
            }

            // For other folder names, a 64-bit OS with only the 32-bit VC++ runtime gets the
            // 32-bit list, any other 64-bit OS gets the 64-bit list, and a 32-bit OS gets the
            // 32-bit list.
            if (settings.Is64BitOs)
            {
                if (settings.Vc32Installed && !settings.Vc64Installed)
                {
                    return Get32BitDependencyFileNames();
                }

                return GetOs64With64BitVcDependencyFileNames();
            }

            return Get32BitDependencyFileNames();
        }

        /// <summary>
        /// Each call builds a new array, so callers may change it freely.
        /// </summary>
        public static string[] GetOs64With64BitVcDependencyFileNames()
        {
            return new[]
            {
                "id_sync.exe",
                "jsoncpp.dll",
                "libcrypto-3-x64.dll",
                "libssl-3-x64.dll",
                "sqlite3.dll"
            };
        }

        public static string[] Get32BitDependencyFileNames()
        {
            return new[]
            {
                "id_sync.exe",
                "jsoncpp.dll",
                "libcrypto-3.dll",
                "libssl-3.dll"
            };
        }
    }
}
