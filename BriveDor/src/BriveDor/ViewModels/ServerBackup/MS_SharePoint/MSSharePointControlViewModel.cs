using BriveDor.ViewModels.BaseViewModels;

namespace BriveDor.ViewModels.ServerBackup.MS_SharePoint
{
    /// <summary>
    /// The SharePoint panel of the server backups: its backup tab (the farm's web applications,
    /// site collections and lists to back up) and its restore tab.
    /// </summary>
    public class MSSharePointControlViewModel : BaseViewModel
    {
        private static MSSharePointControlViewModel instance;
        private MSSharePointServerBackupViewModel msSharePointServerBackupVM;
        private bool isMSSharePointBackupTab = true;

        public static MSSharePointControlViewModel GetInstance
        {
            get { return instance ?? (instance = new MSSharePointControlViewModel()); }
        }

        public MSSharePointServerBackupViewModel MSSharePointServerBackupVM
        {
            get { return msSharePointServerBackupVM; }
            private set { SetProperty(ref msSharePointServerBackupVM, value); }
        }

        public MSSharePointServerRestoreViewModel MSSharePointServerRestoreVM { get; } = new MSSharePointServerRestoreViewModel();

        /// <summary>The backup tab was the last one shown.</summary>
        public bool IsMSSharePointBackupTab
        {
            get { return isMSSharePointBackupTab; }
            set { SetProperty(ref isMSSharePointBackupTab, value); }
        }

        /// <summary>
        /// Shows the backup tab, its tree read anew from the farm.
        /// </summary>
        public void ViewMSSharePointServerBackupExecute(object o)
        {
            IsMSSharePointBackupTab = true;
            MSSharePointServerBackupVM = new MSSharePointServerBackupViewModel();
        }
    }

    /// <summary>
    /// The SharePoint restore tab: its controls go back to their start when the panel opens.
    /// </summary>
    public class MSSharePointServerRestoreViewModel : BaseViewModel
    {
        private string restoreFolder;

        /// <summary>The backup folder chosen to restore from.</summary>
        public string RestoreFolder
        {
            get { return restoreFolder; }
            set { SetProperty(ref restoreFolder, value); }
        }

        public void ResetControls()
        {
            RestoreFolder = string.Empty;
        }
    }
}
