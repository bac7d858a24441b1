using System.Collections.Generic;
using GarviNix.Network;
using GarviNix.Utility;
using IDUserControlLib.ViewModels.BaseViewModels;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.Utility;

namespace IDUserControlLib.ViewModels.Folder_Selection
{
    /// <summary>
    /// Connects a mapped drive letter to its share with the user's credentials. Result is true
    /// once connected; the drive and its credentials are then saved with the mapped drives.
    /// </summary>
    public class MapDriveAuthWindowViewModel : BaseViewModel
    {
        private string uncPath;
        private string username;
        private string errorMessage;

        /// <summary>
        /// The drive letter without colon ("Z").
        /// </summary>
        public string MapDriveLetter { get; private set; }

        /// <summary>
        /// Whether the user may change the share the drive is mapped to.
        /// </summary>
        public bool IsUNCPathEditable { get; private set; }

        public string UNCPath
        {
            get { return uncPath; }
            set { SetProperty(ref uncPath, value); }
        }

        public string Username
        {
            get { return username; }
            set { SetProperty(ref username, value); }
        }

        public string Password { get; set; }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { SetProperty(ref errorMessage, value); }
        }

        public bool Result { get; private set; }

        public RelayCommand ConnectCommand { get; private set; }

        /// <summary>
        /// Raised when the window may close (connected or cancelled).
        /// </summary>
        public event System.Action CloseRequested;

        public RelayCommand CancelCommand { get; private set; }

        public MapDriveAuthWindowViewModel(string driveLetter, string uncPath, bool isUNCPathEditable)
        {
            MapDriveLetter = string.IsNullOrEmpty(driveLetter) ? string.Empty : driveLetter.Substring(0, 1).ToUpperInvariant();
            UNCPath = uncPath;
            IsUNCPathEditable = isUNCPathEditable;
            MapDriveUNCInfo saved = ObjUtil.ReadMapInformation(MapDriveLetter, string.Empty);
            Username = saved != null ? saved.UserName : string.Empty;
            ConnectCommand = new RelayCommand(o => Connect());
            CancelCommand = new RelayCommand(o =>
            {
                Result = false;
                CloseRequested?.Invoke();
            });
        }

        public bool Connect()
        {
            if (string.IsNullOrEmpty(UNCPath) || string.IsNullOrEmpty(Username))
            {
                ErrorMessage = LocalizationUtility.GetLocalizedMessage("MSG_WIFI_EMPTY_USERNAME");
                return false;
            }
            string drive = MapDriveLetter + ":";
            ConnectionManager.DisconnectMapDrive(drive, UNCPath, true);
            ConnectionResult result = ConnectionManager.MapNetworkDrive(UNCPath, drive, Username, Password, ConnectionMode.Persistent);
            ObjUtil.Write_Trace("MapDriveAuthWindowViewModel.Connect: " + drive + " " + result);
            if (result.Status != NetConnectionStatus.Connected)
            {
                ErrorMessage = result.Message;
                return false;
            }
            ObjUtil.SaveMapDriveDetails(new MapDetails(drive, UNCPath, Username, Password, 1));
            Result = true;
            CloseRequested?.Invoke();
            return true;
        }
    }
}
