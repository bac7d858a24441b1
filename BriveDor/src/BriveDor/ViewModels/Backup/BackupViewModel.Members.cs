using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.Utility;
using BackupControlType = GarviNix.Utility.Util.BackupControlType;

namespace BriveDor.ViewModels.Backup
{
    public partial class BackupViewModel : BaseViewModel
    {
        public delegate bool LoadTreeHandler();
        public delegate void BackupTreeHandler();

        /// <summary>
        /// The backup folder tree view loads its drives (true once loaded).
        /// </summary>
        public static event LoadTreeHandler OnLoadTree;

        /// <summary>
        /// The tree shows the selected folders, or the whole computer.
        /// </summary>
        public static event BackupTreeHandler OnCheckingFolderView;
        public static event BackupTreeHandler OnCheckingEntireComputer;

        /// <summary>
        /// The tree's checks are saved as the backup set, or its exclusions shown.
        /// </summary>
        public static event BackupTreeHandler OnSavingTree;
        public static event BackupTreeHandler OnSetExcludeView;

        private BackupGridViewModel onlineBackupGrid, localBackupGrid, expressBackupGrid, mappedDriveBackupGrid;

        /// <summary>
        /// The grid of each of the screen's sets (online, local, express, mapped drives), with its
        /// Backup now and Modify commands: made at each sign-in, for the account signed in.
        /// </summary>
        public BackupGridViewModel OnlineBackupGrid { get { return onlineBackupGrid; } private set { SetProperty(ref onlineBackupGrid, value); } }
        public BackupGridViewModel LocalBackupGrid { get { return localBackupGrid; } private set { SetProperty(ref localBackupGrid, value); } }
        public BackupGridViewModel ExpressBackupGrid { get { return expressBackupGrid; } private set { SetProperty(ref expressBackupGrid, value); } }
        public BackupGridViewModel MappedDriveBackupGrid { get { return mappedDriveBackupGrid; } private set { SetProperty(ref mappedDriveBackupGrid, value); } }

        private void Instance_LoginStatusReceived(bool status)
        {
            if (!status)
                return;
            OnlineBackupGrid = new BackupGridViewModel(BackupControlType.ONLINE, ViewModelUtility.DefaultBackupSetName);
            LocalBackupGrid = new BackupGridViewModel(BackupControlType.LOCAL, ViewModelUtility.LocalBackupSetName);
            ExpressBackupGrid = new BackupGridViewModel(BackupControlType.EXPRESS, ViewModelUtility.ExpressBackupSetName);
            MappedDriveBackupGrid = new BackupGridViewModel(BackupControlType.Network, ViewModelUtility.MappedDriveBackupSetName);
        }
    }
}
