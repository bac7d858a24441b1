/*
 * Detects installed VC++ runtimes by scanning the display names of uninstall entries in the local
 * machine registry, and stores the results in the shared settings.
 */
using System;
using CloudDriveUtility.Configuration;
using Microsoft.Win32;

namespace CloudDriveUtility.Services
{
    public class VcRuntimeDetector
    {
        /// <summary>
        /// A display name must contain one of these and also the architecture marker; Contains is
        /// case-sensitive here.
        /// </summary>
        private static readonly string[] VcRedistBaseMarkers =
        {
            "Microsoft Visual C++ 2015-2022",
            "Microsoft Visual C++ v14 Redistributable"
        };

        public bool IsX86Installed()
        {
            return IsVcRuntimeInstalled("(x86)");
        }

        public bool IsX64Installed()
        {
            return IsVcRuntimeInstalled("(x64)");
        }

        public void RefreshInstallState(AppSettings settings)
        {
            // On a 32-bit OS the x64 flag is always false, with no registry scan; the x86 flag is
            // always scanned.
            settings.Vc64Installed = settings.Is64BitOs && IsVcRuntimeInstalled("(x64)");
            settings.Vc32Installed = IsVcRuntimeInstalled("(x86)");
        }

        private bool IsVcRuntimeInstalled(string architectureMarker)
        {
            // Both the 32-bit and the 64-bit registry views are read, since an uninstall entry may
            // be recorded in either; the first match in either view returns true.
            RegistryView[] viewsToCheck = { RegistryView.Registry32, RegistryView.Registry64 };

            foreach (RegistryView view in viewsToCheck)
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(
                    RegistryHive.LocalMachine, view))
                using (RegistryKey uninstallKey = baseKey.OpenSubKey(
                    "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall"))
                {
                    if (uninstallKey == null)
                    {
                        continue;
                    }

                    foreach (string subKeyName in uninstallKey.GetSubKeyNames())
                    {
                        using (RegistryKey programKey = uninstallKey.OpenSubKey(subKeyName))
                        {
                            // Entries that cannot be opened or lack a string DisplayName yield
                            // null and never match.
                            string displayName = programKey?.GetValue("DisplayName") as string;

                            if (IsMatchingVcRuntime(displayName, architectureMarker))
                            {
                                Log.WriteErrorLog(
                                    "Detected VC runtime [" + architectureMarker
                                    + "] in registry display name: " + displayName);
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        private static bool IsMatchingVcRuntime(string displayName, string architectureMarker)
        {
            // E.g. Microsoft Visual C++ 2015-2022 Redistributable (x64) matches the marker (x64)
            // through the first base marker, but does not match (x86).
            if (string.IsNullOrEmpty(displayName) || !displayName.Contains(architectureMarker))
            {
                return false;
            }

            foreach (string marker in VcRedistBaseMarkers)
            {
                if (displayName.Contains(marker))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
