/*
 * Base for the disk clone tab view models: each instance subscribes to DiskImageViewModelService's
 * LoadDiskImageBackup event and runs its subclass's initialization and backup-set loading when its
 * own tab number is raised.
 */
using GarviNix;
using BriveDorModels.DiskImage;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.ViewModelServices;


namespace BriveDor.ViewModels.ServerBackup.Clone_Computer_Backup
{
    public abstract class DiskCloneTabViewModelBase : BaseViewModel
    {
        #region public properties

        public DiskImageBackupModel model;

        public bool isLoggedIn;

        public int selectedTabIndex;

        #endregion

        #region Constructor

        public DiskCloneTabViewModelBase()
        {
            DiskImageViewModelService.Instance.LoadDiskImageBackup += Instance_LoadDiskImageBackup;
        }

        #endregion
        #region private Methods
        /// <summary>
        /// Reacts only when the raised number equals selectedTabIndex, so a subclass must set that
        /// field to its tab number. LoadInitalizations always runs before LoadBackupSet.
        /// </summary>
        private void Instance_LoadDiskImageBackup(int selectedTab)
        {
            if (selectedTab != selectedTabIndex)
            {
                return;
            }
            LoadInitalizations();
            LoadBackupSet();
        }

        #endregion
        #region Public Abstract Methods

        public abstract void LoadBackupSet();

        public abstract void LoadInitalizations();

        #endregion
    }
}
