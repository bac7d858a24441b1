/*
 * Declares the nested delegate types of a partial Windows Forms user control. Only the public ones
 * can be named outside the control; the private ones stay usable within this class alone.
 */
using System.Windows.Forms;

namespace Backup.Controls
{
    public partial class BackupControl : UserControl {
        private delegate void delegateLoadBkSet();
        public delegate void LaunchScheduleHandler(string e);
        public delegate void LaunchAdvanceBkpHandler();
        public delegate void BackupTypeChangedHandler(bool isOnline);
        /// <summary>
        /// This is the only signature here that returns a value, so a handler can hand a bool back
        /// to whoever invokes it.
        /// </summary>
        public delegate bool LaunchBackupHandler(string backupLocation, bool isOnline);
        public delegate void RefreshQuotaHandler();
        public delegate void SelectedIndexChangedHandler();
        public delegate void BackupsetrenameeHandler(string prevbkpset, string updatedbkpset);
        public delegate void BackupsetupdateHandler(string backupsetname);
        public delegate void QuotaUpdate();
        private delegate void PauseDelegate(bool bpause);
        private delegate void ShowBackupProgressDelegate(bool bShowProgress);
    }
}
