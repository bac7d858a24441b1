using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Client.Utility;
using GarviNix.Utility;
using UserControls;

namespace Backup.Controls
{
    public partial class BackupCntrl : UserControl
    {
        /// <summary>
        /// Application ids as UserDetails.IDRIVEAPPLICATION holds them (PerformArchiveCleanup
        /// tests the same two as 1 and 4).
        /// </summary>
        public static class AppName
        {
            public const int BrivedorForWindows = 1;
            public const int BriveDorPC = 4;
        }

        /// <summary>
        /// Raised when the shown percentage changes; a space with false hides it.
        /// </summary>
        public event EventHandler<Util.ProgressStateEventArgs> UpdatePrgrsPercentage;

        /// <summary>
        /// Shows or hides this panel's progress view; the drive can't be changed while it shows.
        /// </summary>
        public void ShowBackupProgress(bool bShowProgress)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ShowBackupProgressDelegate(ShowBackupProgress), bShowProgress);
                return;
            }
            ShowProgress = bShowProgress;
            cstbtnDriveBrowse.Enabled = !bShowProgress;
        }

        /// <summary>
        /// A progress report from the service for this panel's backup.
        /// </summary>
        public void UpdateLocalProgress(AttributeDetails attribs)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => UpdateLocalProgress(attribs)));
                return;
            }
            UpdateBackupProgressBar(attribs);
        }

        /// <summary>
        /// Marks whether the grid's online set is being backed up as an advanced backup.
        /// </summary>
        public void IsAdvancedBackup(bool isAdvanced = false)
        {
            cstmdtgdBkpSetContent.IsAdvancedBackup = isAdvanced;
        }

        /// <summary>
        /// Marks whether the grid's local set is being backed up as an advanced backup.
        /// </summary>
        public void IsAdvancedLocalBackup(bool isAdvanced = false)
        {
            cstmdtgdBkpSetContent.IsAdvancedLocalBackup = isAdvanced;
        }

        /// <summary>
        /// Lets the user pick files and folders for the backup set. They are added to the grid,
        /// whose change events save the set and tell the service. False when nothing was picked.
        /// </summary>
        private bool ShowLocalTreeView()
        {
            LocalFileBrowseDialog browseDialog = new LocalFileBrowseDialog();
            browseDialog.IsMultiSelect = true;
            browseDialog.IncludeNetworkDrive = BackupControlType == Util.BackupControlType.MappedDrive ||
                                               BackupControlType == Util.BackupControlType.MappedDriveBackup;
            if (browseDialog.ShowDialog() != DialogResult.OK)
                return false;

            List<string> newItems = browseDialog.FileNames.Where(path => !cstmdtgdBkpSetContent.Items.Contains(path)).ToList();
            if (newItems.Count == 0)
                return cstmdtgdBkpSetContent.Items.Count > 0;

            cstmdtgdBkpSetContent.Items.AddRange(newItems);
            return true;
        }
    }
}
