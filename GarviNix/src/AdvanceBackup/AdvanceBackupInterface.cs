using System;
using System.IO;
using System.Windows.Forms;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;

namespace AdvanceBackup
{
    /// <summary>
    /// What the service and the advanced-backup screens share: the pending advanced-backup
    /// command line, and whether the VMware disk helper (VDDK) for a VM version is installed:
    /// "bin 6.5\VmwareStreamingClient.exe" for vSphere 6.5 and later, "bin\vmdisk.exe" before.
    /// </summary>
    public static class AdvanceBackupInterface
    {
        private const string VDDK_STATUS_FILE = "vddk.txt";

        public static string AdvanceCmdParameters { get; set; }

        public static bool IsVddkDownloadRequired()
        {
            return !File.Exists(GetVddkHelperPath(null));
        }

        /// <summary>
        /// True when the helper for vmVersion is there; the answer is also left in
        /// IBCOMMON\vddk.txt ("true"/"false") for the screen that waits on it.
        /// </summary>
        public static bool CheckVddkFileExist(string vmVersion, ProgressType progressType)
        {
            bool exists = File.Exists(GetVddkHelperPath(vmVersion));
            try
            {
                string statusFolder = Util.GetLocalPath() + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\";
                Util.CreateDirStructure(statusFolder);
                File.WriteAllText(statusFolder + VDDK_STATUS_FILE, exists ? "true" : "false");
            }
            catch (Exception)
            {
            }
            return exists;
        }

        private static string GetVddkHelperPath(string vmVersion)
        {
            Version version;
            string numbers = (vmVersion ?? string.Empty).Trim();
            bool isBefore65 = Version.TryParse(numbers.Contains(".") ? numbers : numbers + ".0", out version) && version < new Version(6, 5);
            return Application.StartupPath + (isBefore65 ? "\\bin\\vmdisk.exe" : "\\bin 6.5\\VmwareStreamingClient.exe");
        }
    }
}
