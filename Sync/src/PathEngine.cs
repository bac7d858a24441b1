using System;
using System.IO;

namespace Sync
{
    /// <summary>
    /// Where the sync files of a BriveDor user sit: the data folder holds IBCOMMON, which holds one
    /// folder per user with that user's sync configuration (SyncConfig.ini, the name the GarviNix
    /// callers fall back to) and the sync application's own values (AppData.sync). Every method
    /// gives an empty string for an empty user name, which the callers test for.
    /// </summary>
    public static class PathEngine
    {
        private const string IBCOMMON = "IBCOMMON";
        private const string SYNC_CONFIG_FILE = "SyncConfig.ini";
        private const string SYNC_APPDATA_FILE = "AppData.sync";

        /// <summary>
        /// Values the engine works with.
        /// </summary>
        public static class PathEngineValues
        {
            /// <summary>
            /// The BriveDor user whose files the engine's argument files use; set by the caller of a
            /// listing.
            /// </summary>
            public static string BriveDorUserName { get; set; } = string.Empty;

            /// <summary>
            /// The data folder holding IBCOMMON: the common application data folder plus the
            /// product folder, as GarviNix's Util.GetLocalPath gives it.
            /// </summary>
            public static string AppDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ElmeRa");
        }

        /// <summary>
        /// The program folder, which holds the engine's cmd_sutil and cmd_sdutil folders.
        /// </summary>
        public static string GetApplicationPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        public static string GetUserIDFolderPath(string sUserName)
        {
            if (string.IsNullOrWhiteSpace(sUserName))
                return string.Empty;
            return Path.Combine(PathEngineValues.AppDataPath, IBCOMMON, sUserName.Trim());
        }

        public static string GetSyncConfigFullFilePath(string sUserName)
        {
            string folder = GetUserIDFolderPath(sUserName);
            return folder.Length == 0 ? string.Empty : Path.Combine(folder, SYNC_CONFIG_FILE);
        }

        public static string GetSyncAppDataFullFilePath(string sUserName)
        {
            string folder = GetUserIDFolderPath(sUserName);
            return folder.Length == 0 ? string.Empty : Path.Combine(folder, SYNC_APPDATA_FILE);
        }

        /// <summary>
        /// The sync configuration shared by all users, used when no user is known.
        /// </summary>
        public static string GetCommonConfigFullFilePath()
        {
            return Path.Combine(PathEngineValues.AppDataPath, IBCOMMON, SYNC_CONFIG_FILE);
        }
    }
}
