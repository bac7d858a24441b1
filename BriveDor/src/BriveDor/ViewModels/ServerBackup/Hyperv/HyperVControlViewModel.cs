using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.ServerBackup;
using GarviNix.Utility;
using GarviNix.TCP;
using GarviNix.AdvanceBackup.HyperV;
using IDUserControlLib;
using IDUserControlLib.ViewModels.FolderSelection;

namespace BriveDor.ViewModels.ServerBackup.Hyperv
{
    /// <summary>
    /// The Hyper-V panel of the server backups: its backup and restore tabs' view models, the
    /// host's virtual machines once listed, and the folder picker both tabs use.
    /// </summary>
    public class HyperVControlViewModel : BaseViewModel
    {
        public static readonly object signleTonLockObj = new object();
        private static HyperVControlViewModel instance;

        public static HyperVControlViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (signleTonLockObj)
                    {
                        if (instance == null)
                            instance = new HyperVControlViewModel();
                    }
                }
                return instance;
            }
        }

        private bool isHyperVBackupTabChecked = true;
        private bool isHyperVRestoreTabEnabled = true;
        private bool isHyperVMachineLoaded;
        private bool isHyperVListQuerying;
        private HyperVBackupViewModel hyperVBackupVM;
        private HyperVRestoreViewModel hyperVRestoreVM;

        public ServerBackupViewModel ServerBackupViewModel { get; set; }

        public HyperVBackupViewModel HyperVBackupVM
        {
            get { return hyperVBackupVM ?? (hyperVBackupVM = new HyperVBackupViewModel()); }
        }

        public HyperVRestoreViewModel HyperVRestoreVM
        {
            get { return hyperVRestoreVM ?? (hyperVRestoreVM = new HyperVRestoreViewModel()); }
        }

        /// <summary>
        /// Showing the backup tab asks the service for the host's machines (the backup tab's
        /// view model receives the list).
        /// </summary>
        public bool IsHyperVBackupTabChecked
        {
            get { return isHyperVBackupTabChecked; }
            set
            {
                SetProperty(ref isHyperVBackupTabChecked, value);
                if (value && !IsHyperVListQuerying)
                {
                    IsHyperVListQuerying = true;
                    HyperVBackupVM.IsTreeLoading = true;
                    TCPClientWrapper.Instance.SendMessage(new HyperVList());
                }
            }
        }
        public bool IsHyperVRestoreTabEnabled { get { return isHyperVRestoreTabEnabled; } set { SetProperty(ref isHyperVRestoreTabEnabled, value); } }

        /// <summary>
        /// Whether the host's machines have been listed (and are being listed now).
        /// </summary>
        public bool IsHyperVMachineLoaded { get { return isHyperVMachineLoaded; } set { SetProperty(ref isHyperVMachineLoaded, value); } }
        public bool IsHyperVListQuerying { get { return isHyperVListQuerying; } set { SetProperty(ref isHyperVListQuerying, value); } }

        /// <summary>
        /// The host's virtual machines, as the service listed them.
        /// </summary>
        public List<VMDetails> HyperVVMListDetails { get; set; }

        /// <summary>
        /// A folder the user picks (owned by the view's window); null when cancelled.
        /// </summary>
        public string GetSelectedPath(string title, object view, FolderSelectionType selectionType)
        {
            TreeViewWindow window = new TreeViewWindow(title, string.Empty, false, false, false, null, selectionType);
            Window owner = Window.GetWindow(view as UserControl);
            if (owner != null)
            {
                window.Owner = owner;
                owner.IsEnabled = false;
            }
            if (window.ShowDialog() != true || window.CustomTree.SelectedTreeItem == null)
                return null;
            return window.CustomTree.SelectedTreeItem.FullPath;
        }
    }
}
