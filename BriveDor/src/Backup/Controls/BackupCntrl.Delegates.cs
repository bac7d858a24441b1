using System;


using System.Windows.Forms;
using System.Management;

using Microsoft.Win32;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Collections.Concurrent;

namespace Backup.Controls
{
    public partial class BackupCntrl : UserControl
    {
        #region Delegates

        /// <summary>
        /// Delegate for Align
        /// </summary>
        /// <param name="BkpControlAlign"></param>
        public delegate void AlignCtrlHandler(GarviNix.Utility.Util.BackupControlAlign BkpControlAlign);

        /// <summary>
        /// Delegate for Backup type change
        /// </summary>
        /// <param name="isOnline"></param>
        public delegate void BackupTypeChangedHandler(bool isOnline);

        /// <summary>
        /// Delegate for BackupSetClick
        /// </summary>
        public delegate void BackupsetCntrlClickedHandler();

        /// <summary>
        /// Delegate for Backuprename
        /// </summary>
        /// <param name="prevbkpset"></param>
        /// <param name="updatedbkpset"></param>
        public delegate void BackupsetrenameeHandler(string prevbkpset, string updatedbkpset);

        /// <summary>
        /// Delegate for Backup set Update
        /// </summary>
        /// <param name="backupsetname"></param>
        public delegate void BackupsetupdateHandler(string backupsetname);

        /// <summary>
        /// Delegate for Advance Backup
        /// </summary>
        public delegate void LaunchAdvanceBkpHandler();

        /// <summary>
        /// Delegate to launch archive cleanup. Its signature matches MouseEventHandler, so a mouse
        /// handler method can be assigned to it directly, and the sender and mouse arguments reach
        /// the subscriber unchanged.
        /// </summary>
        public delegate void LaunchArchiveCleanupHandler(object sender, MouseEventArgs e);

        /// <summary>
        /// Delegate for Launch Backup
        /// </summary>
        /// <param name="backupLocation"></param>
        /// <param name="backuptype"></param>
        /// <returns></returns>
        public delegate bool LaunchBackupHandler(string backupLocation, GarviNix.Utility.Util.BackupControlType backuptype, bool isForceRestart = false);

        /// <summary>
        /// Delegate to Launch schedule
        /// </summary>
        /// <param name="e"></param>
        public delegate void LaunchScheduleHandler(string e);

        /// <summary>
        /// Delegate to check Mapped backupset exists
        /// </summary>
        /// <param name="mappedSetExists"></param>
        public delegate void MappedbkpsetExistsHandler(bool mappedSetExists);

        /// <summary>
        /// Delegate to pause, taking the pause flag as its only argument. Being private, it can
        /// only be declared and invoked inside BackupCntrl, never by callers of this control.
        /// </summary>
        private delegate void PauseDelegate(bool bpause);


        /// <summary>
        /// Delegate to update Quota
        /// </summary>
        public delegate void QuotaUpdate();

        /// <summary>
        /// Delegate to refresh quota
        /// </summary>
        public delegate void RefreshQuotaHandler();

        /// <summary>
        /// Delegate to reload network backupset
        /// </summary>
        public delegate void ReloadNetworkBackupsetHandler();

        /// <summary>
        /// Calls when text changed
        /// </summary>
        public delegate void SelectedIndexChangedHandler();

        /// <summary>
        /// Delegate to show backup progress
        /// </summary>
        /// <param name="bShowProgress"></param>
        private delegate void ShowBackupProgressDelegate(bool bShowProgress);

        /// <summary>
        /// Delegate to show progresspanel
        /// </summary>
        private delegate void ShowProgressPnl();

        /// <summary>
        /// Private parameterless delegate with no return value. A method bound to it gets no input,
        /// so any state it needs must come from the control's own fields, and it cannot report a
        /// result back.
        /// </summary>
        private delegate void delegateLoadBkSet();
        #endregion
    }
}
