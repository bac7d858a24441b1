/*
 * Holds the install settings that the services share: OS bitness, VC++ runtime flags, the download
 * URLs, and the temp download location. The URLs are read from the app configuration, with
 * built-in fallbacks. The services read and update one instance.
 */
using System;
using System.Configuration;

namespace CloudDriveUtility.Configuration
{
    public class AppSettings
    {
        public AppSettings()
        {
            UpdateDownloadPath();
        }

        /// <summary>
        /// Read once when the instance is built, and it reports the OS bitness rather than the
        /// process bitness.
        /// </summary>
        public bool Is64BitOs { get; } = Environment.Is64BitOperatingSystem;

        public bool IsVCRD64Bit { get; set; }

        public bool Vc64Installed { get; set; }

        public bool Vc32Installed { get; set; }

        public string ProgramDataPath { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        public string TempFolderName { get; set; } = "CloudDriveTemp";

        public string ZipFileName { get; set; } = "sync_dependencies.zip";

        public string VcRedist32Url { get; } = ConfigurationManager.AppSettings["VcRedist32Url"] ??
            "https://downloads.example/sync/sync_dependencies.zip";

        public string VcRedist64Url { get; } = ConfigurationManager.AppSettings["VcRedist64Url"] ??
            "https://downloads.example/sync/sync_dependencies_x64.zip";

        public string LogFilePath { get; } =
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
            "\\BriveDor\\IBCOMMON\\Installer\\CloudUtilityLog.txt";

        public string DownloadPath { get; set; }

        /// <summary>
        /// Rebuilds DownloadPath from ProgramDataPath, TempFolderName and ZipFileName, so call it
        /// again after changing any of those; e.g. C:\ProgramData gives
        /// C:\ProgramData\CloudDriveTemp\sync_dependencies.zip.
        /// </summary>
        public void UpdateDownloadPath()
        {
            DownloadPath = ProgramDataPath + "\\" + TempFolderName + "\\" + ZipFileName;
        }
    }
}
