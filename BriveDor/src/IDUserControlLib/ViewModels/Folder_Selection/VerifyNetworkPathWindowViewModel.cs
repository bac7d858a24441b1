using System;
using System.Collections.Generic;
using GarviNix.Utility;
using IDUserControlLib.ViewModels.BaseViewModels;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.Utility;
using NetworkResourceEnumerator;

namespace IDUserControlLib.ViewModels.Folder_Selection
{
    /// <summary>
    /// Opens a connection to a network path (\\server\share) with the user's credentials, which
    /// are then saved (NetworkWindowViewModel). Status is true once connected.
    /// </summary>
    public class VerifyNetworkPathWindowViewModel : BaseViewModel
    {
        private string uncPath;
        private string username;
        private string errorMessage;

        /// <summary>
        /// The last path connected.
        /// </summary>
        public static string strNewUNC { get; set; } = string.Empty;

        /// <summary>
        /// Whether the user enters the path (a new network location) or only the credentials.
        /// </summary>
        public bool IsPathEditable { get; private set; }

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

        public bool Status { get; private set; }

        public event Action CloseRequested;

        public RelayCommand VerifyCommand { get; private set; }
        public RelayCommand CancelCommand { get; private set; }

        public VerifyNetworkPathWindowViewModel(bool isPathEditable, string path)
        {
            IsPathEditable = isPathEditable;
            UNCPath = path;
            VerifyCommand = new RelayCommand(o => Verify());
            CancelCommand = new RelayCommand(o =>
            {
                Status = false;
                CloseRequested?.Invoke();
            });
        }

        public bool Verify()
        {
            string path = (UNCPath ?? string.Empty).Trim().TrimEnd('\\');
            if (!path.StartsWith(@"\\") || path.Trim('\\').Split('\\').Length < 2)
            {
                ErrorMessage = LocalizationUtility.GetLocalizedMessage("MSG_LOG_PATH_NOT_FOUND");
                return false;
            }
            ConnectionStatus status = new NetResourceEnum().OpenSharedPathConnection(path, Username, Password);
            ObjUtil.Write_Trace("VerifyNetworkPathWindowViewModel.Verify: " + path + " " + status);
            if (status != ConnectionStatus.Connected && status != ConnectionStatus.Success)
            {
                ErrorMessage = LocalizationUtility.GetLocalizedMessage(status == ConnectionStatus.InvalidCredentials ? "MSG_WIFI_INVALID_CREDENTIALS" : "MSG_NO_CONNECTION");
                return false;
            }
            new NetworkWindowViewModel().SaveMapDetails(path, Username, Password, string.Empty, false);
            UNCPath = path;
            strNewUNC = path;
            Status = true;
            CloseRequested?.Invoke();
            return true;
        }
    }
}
