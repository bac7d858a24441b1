using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.Utility;
using GarviNix.MFTEnumeration;
using GarviNix.TCP;
using GarviNix.Utility;

namespace BriveDor.ViewModels.Settings
{
    public partial class SettingsViewModel : BaseViewModel
    {
        public delegate string OpenFileBrowserCommand();
        public delegate void CloseApplication();

        /// <summary>
        /// The view picks a folder (its folder picker) and answers its path.
        /// </summary>
        public event OpenFileBrowserCommand OpenFileBrowserEvent;

        /// <summary>
        /// The view lets the user check folders and files (its backup tree) and answers them.
        /// </summary>
        public event OpenInsertFileBrowserCommand OpenInsertFileBrowserEvent;
        public event SetFocus ScrollToSelectionEvent;

        /// <summary>
        /// Settings that need the program to start again close it.
        /// </summary>
        public static event CloseApplication CloseApplicationEvent;

        private ObservableCollection<SettingsModel> partialPathNames = new ObservableCollection<SettingsModel>();

        /// <summary>
        /// The partial exclusions (folder and file names excluded wherever they are).
        /// </summary>
        public ObservableCollection<SettingsModel> PartialPathNames
        {
            get { return partialPathNames; }
            set { SetProperty(ref partialPathNames, value); }
        }

        /// <summary>
        /// The computer's drives by kind, for the backup tree.
        /// </summary>
        public Dictionary<string, DriveType> DrivesInfo { get; private set; } = new Dictionary<string, DriveType>();

        /// <summary>
        /// Asks the service to check the default backup set's selection against this computer (it
        /// enumerates the set again).
        /// </summary>
        private void OnVerifyBackupSetSelected()
        {
            TCPClientWrapper.Instance.SendMessage(new BackupSetContentChanged(GlobalOp.sUsername, ViewModelUtility.DefaultBackupSetName, false,
                BackupSetChangeType.ADDORREMOVE, new List<string>(), string.Empty, EnumRequestSource.UI)
            {
                ProfileName = Util.StripSpecialChars(Util.GetCurrentProfilename())
            });
        }

        public void UpdateDrivesInfo()
        {
            Dictionary<string, DriveType> drives = new Dictionary<string, DriveType>();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
                drives[drive.Name] = drive.DriveType;
            DrivesInfo = drives;
        }
    }
}
