using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CSNamedPipeClient;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using LorsaRel.View_Models;
using Sync;

namespace LorsaRel.ViewModels.Utility
{
    /// <summary>
    /// The tray's side of the sync (cloud drive) program id_sync: its menu items by the account's
    /// Sync settings (HasSyncAccount, SyncEnabled) and the sync configuration (Paused,
    /// SYNCFOLDERPATH), starting it, and telling it to pause, resume or exit over its pipe
    /// (SyncReceiver&lt;profile&gt;).
    /// </summary>
    public class SyncHelper : TrayHelper
    {
        private const int RECENT_FILES = 10;
        private readonly string IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
        private readonly string IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
        private string sUserName = string.Empty;

        /// <summary>
        /// Caches the account's sync settings.
        /// </summary>
        public void LoadIniDetails(string userName)
        {
            sUserName = userName ?? string.Empty;
            AddToIniParams("SyncEnabled", ReadSync("SyncEnabled") == "1" ? "1" : "0");
            foreach (string key in new[] { "syncFolderChanged", "SyncPasswordReset" })
            {
                string value = ReadSync(key);
                if (!string.IsNullOrEmpty(value))
                {
                    AddToIniParams(key, value);
                }
            }
        }

        public void InitializeSync(string userName, Util util)
        {
            LoadIniDetails(userName);
            ShowHideSyncMenuItem(userName);
        }

        /// <summary>
        /// Sync items show for an account with sync; pause, stop and the folder work while sync is
        /// on.
        /// </summary>
        public void ShowHideSyncMenuItem(string userName)
        {
            sUserName = userName ?? string.Empty;
            bool hasSync = ReadSync("HasSyncAccount") == "1";
            bool enabled = hasSync && ReadSync("SyncEnabled") == "1";
            TrayViewModelService.Instance.IsSyncUser = hasSync;
            TrayViewModelService.Instance.UpdateIsSyncVisible = hasSync;
            TrayViewModelService.Instance.UpdateIsSyncMenuEnable = enabled;
            TrayViewModelService.Instance.UpdateIsSyncFolderEnable = enabled && Directory.Exists(SyncFolder());
            TrayViewModelService.Instance.UpdateSyncStatus = enabled;
            TrayViewModelService.Instance.UpdateSyncPause = enabled && IsPaused();
        }

        public void PauseResumeSync()
        {
            bool paused = IsPaused();
            SendToSync(paused ? Constants.SYNC_RESUME : Constants.SYNC_PAUSE);
            UserSettingsReaderWriter.SetConfigurationValue(PathEngine.GetSyncConfigFullFilePath(sUserName), ConfigurationKey.Paused, paused ? "0" : "1");
        }

        public void StopSyncCommand(string userName)
        {
            sUserName = userName ?? string.Empty;
            WriteSync("SyncEnabled", "0");
            SendToSync(Constants.SYNC_EXIT);
            ShowHideSyncMenuItem(sUserName);
        }

        public void EnableSync(string userName)
        {
            sUserName = userName ?? string.Empty;
            WriteSync("SyncEnabled", "1");
            StartOrStopSync(sUserName);
            ShowHideSyncMenuItem(sUserName);
        }

        /// <summary>
        /// Starts id_sync when sync is on and it does not run; tells it to exit when sync is off.
        /// </summary>
        public void StartOrStopSync(string userName)
        {
            sUserName = userName ?? string.Empty;
            bool enabled = ReadSync("SyncEnabled") == "1";
            AddToIniParams("SyncEnabled", enabled ? "1" : "0");
            bool running = Util.IsExeRunning(Constants.SYNC_EXE_NAME, true);
            if (enabled && !running && File.Exists(FILEPATHNAME + Constants.SYNC_EXE_NAME))
            {
                Process.Start(FILEPATHNAME + Constants.SYNC_EXE_NAME);
            }
            else if (!enabled && running)
            {
                SendToSync(Constants.SYNC_EXIT);
            }
        }

        /// <summary>
        /// Another account signed in: the sync of the previous one ends.
        /// </summary>
        public void SYNC_EXITOnLoginChanged(TCPCommand command)
        {
            if (Util.IsExeRunning(Constants.SYNC_EXE_NAME, true))
            {
                SendToSync(Constants.SYNC_EXIT);
            }
        }

        public void OpenFolder()
        {
            string folder = SyncFolder();
            if (Directory.Exists(folder))
            {
                Process.Start(folder);
            }
        }

        public void OpenSyncExplorerPath()
        {
            OpenFolder();
        }

        /// <summary>
        /// Opens a recent file, or the folder of one that is gone.
        /// </summary>
        public void FileOpenCommand(string path)
        {
            if (File.Exists(path))
            {
                Process.Start(path);
            }
            else if (Directory.Exists(Path.GetDirectoryName(path)))
            {
                Process.Start(Path.GetDirectoryName(path));
            }
        }

        /// <summary>
        /// The files last changed in the sync folder, newest first, each as uploaded (1).
        /// </summary>
        public IEnumerable<KeyValuePair<string, int>> GetSyncRecentFiles()
        {
            string folder = SyncFolder();
            if (!Directory.Exists(folder))
            {
                return Enumerable.Empty<KeyValuePair<string, int>>();
            }
            return new DirectoryInfo(folder).EnumerateFiles("*", SearchOption.AllDirectories)
                .OrderByDescending(f => f.LastWriteTimeUtc).Take(RECENT_FILES)
                .Select(f => new KeyValuePair<string, int>(f.FullName, 1)).ToList();
        }

        /// <summary>
        /// The tray shows the backup icon again (sync shows its state in the tooltip).
        /// </summary>
        public void ResetTrayIcon()
        {
            TrayViewModelService.Instance.UpdateSyncStatus = false;
        }

        /// <summary>
        /// Whether the icon shows sync at work: sync is on and not paused.
        /// </summary>
        public bool CheckIconAnimtorstate()
        {
            return TrayViewModelService.Instance.UpdateSyncStatus && !IsPaused();
        }

        private bool IsPaused()
        {
            return UserSettingsReaderWriter.GetConfigurationValue(PathEngine.GetSyncConfigFullFilePath(sUserName), ConfigurationKey.Paused) == "1";
        }

        private string SyncFolder()
        {
            return UserSettingsReaderWriter.GetConfigurationValue(PathEngine.GetSyncConfigFullFilePath(sUserName), ConfigurationKey.SYNCFOLDERPATH);
        }

        private string ReadSync(string key)
        {
            string value = string.Empty;
            objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, "Sync", key, ref value);
            return value.Trim();
        }

        private void WriteSync(string key, string value)
        {
            objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, "Sync", key, value);
            AddToIniParams(key, value);
        }

        private void SendToSync(string message)
        {
            new NativeNamedPipeClient(string.Format(Constants.SYNC_PIPE_NAME, Util.CurrentUser(LOCALPATH))).SendMessage(message);
        }
    }
}
