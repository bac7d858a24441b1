/*
 * Runs a login dialog that signs in to a network device and maps one of its shared folders to a
 * local drive letter, doing both network steps on one BackgroundWorker. The dialog has two modes,
 * keyed by AcceptButtonContent: "Login" starts an Authentication run, and "Connect" starts a
 * Mapping run for the share picked in the combo box. DoWork makes the network call on the worker
 * thread and packs the outcome into an OperationResult. RunWorkerCompleted turns that result into
 * progress text, a share list, a follow-up Mapping run or the close event. After a true close,
 * UserName, Password, MappedDrive and RemotePath hold what was used and what was mounted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

using GarviNix.Wifi;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using GarviNix.Localization;
using GarviNix.Utility;

namespace BriveDor.ViewModels.Backup
{
    class WifiLoginWindowViewModel : BaseViewModels.BaseViewModel
    {
        #region Members
        /// <summary>
        /// One worker serves both authentication and mapping; OKCommandExecute ignores clicks while
        /// it is busy, and the completed handler can start it again for a follow-up mapping.
        /// </summary>
        BackgroundWorker bgLogin;
        /// <summary>
        /// Device path supplied by the caller; backslashes at either end are trimmed when share
        /// paths are built, so "\\dev" and "dev" both give "\\dev\share".
        /// </summary>
        string strPath = string.Empty;

        ObservableCollection<string> sharedFolder;
        string selectedSharedFolder;
        string userNameText;
        string passwordText;
        string progressText;
        string acceptButtonContent;

        bool sharedFolderVisibility;
        bool progressVisibility;

        #endregion

        #region Delegates
        public delegate void WifiLoginWindowOpenHandler(bool status);
        #endregion
        
        #region Events
        /// <summary>
        /// Raised with true after a share is mapped, and with false on cancel or on ErrorOccurred.
        /// </summary>
        public event WifiLoginWindowOpenHandler WifiLoginWindowCloseReceived;
        #endregion

        #region Properties
        /// <summary>
        /// Drive letter plus colon, for example "Z:", set by DoWork only when the mount succeeds.
        /// </summary>
        public string MappedDrive
        {
            get;
            private set;
        }
        /// <summary>
        /// Set to the only share when authentication returns exactly one, or rebuilt from strPath
        /// and SelectedSharedFolder when mapping finishes with a selection.
        /// </summary>
        public string RemotePath
        {
            get;
            private set;
        }
        /// <summary>
        /// Committed credentials; Mapping reads these rather than the text fields, so they must be
        /// set before a Mapping run starts.
        /// </summary>
        public string UserName
        {
            get;
            set;
        }
        public string Password
        {
            get;
            set;
        }
        public RelayCommand OKCommand
        {
            get;
            private set;
        }
        public RelayCommand CancelCommand
        {
            get;
            private set;
        }
        public ObservableCollection<string> SharedFolder
        {
            get
            {
                return sharedFolder;
            }
            set
            {
                sharedFolder = value;
                this.RaisePropertyChanged("SharedFolder");
            }
        }
        public string SelectedSharedFolder
        {
            get
            {
                return selectedSharedFolder;
            }
            set
            {
                selectedSharedFolder = value;
                this.RaisePropertyChanged("SelectedSharedFolder");
            }
        }
        /// <summary>
        /// Bound input text; Authentication reads UserNameText and PasswordText directly on the
        /// worker thread.
        /// </summary>
        public string UserNameText
        {
            get
            {
                return userNameText;
            }
            set
            {
                userNameText = value;
                this.RaisePropertyChanged("UserNameText");
            }
        }
        public string PasswordText
        {
            get
            {
                return passwordText;
            }
            set
            {
                passwordText = value;
                this.RaisePropertyChanged("PasswordText");
            }
        }
        public string ProgressText
        {
            get
            {
                return progressText;
            }
            set
            {
                progressText = value;
                this.RaisePropertyChanged("ProgressText");
            }
        }
        /// <summary>
        /// Also works as the mode switch: OKCommandExecute compares it with "Login", so any other
        /// value, such as "Connect", selects mapping.
        /// </summary>
        public string AcceptButtonContent
        {
            get
            {
                return acceptButtonContent;
            }
            set
            {
                acceptButtonContent = value;
                this.RaisePropertyChanged("AcceptButtonContent");
            }
        }
        public bool SharedFolderVisibility
        {
            get
            {
                return sharedFolderVisibility;
            }
            set
            {
                sharedFolderVisibility = value;
                this.RaisePropertyChanged("SharedFolderVisibility");
            }
        }
        public bool ProgressVisibility
        {
            get
            {
                return progressVisibility;
            }
            set
            {
                progressVisibility = value;
                this.RaisePropertyChanged("ProgressVisibility");
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// With bdisplaylist the dialog starts in Connect mode showing the given shares; otherwise
        /// it starts in Login mode with the list hidden.
        /// </summary>
        public WifiLoginWindowViewModel(string path,bool bdisplaylist, List<string> sharedfolders)
        {
            strPath = path;
            bgLogin = new BackgroundWorker();

            this.OKCommand = new RelayCommand((o) => OKCommandExecute(o),(o) => true);
            this.CancelCommand = new RelayCommand((o) => CancelCommandExecute(o), (o) => true);
            
            // Without this, the ReportProgress calls in DoWork would throw
            // InvalidOperationException.
            bgLogin.WorkerReportsProgress = true;
            bgLogin.DoWork += new DoWorkEventHandler(bgLogin_DoWork);
            bgLogin.ProgressChanged += new ProgressChangedEventHandler(bgLogin_ProgressChanged);
            bgLogin.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgLogin_RunWorkerCompleted);

            this.ProgressVisibility = false;
            if (bdisplaylist)
                LoadComboBox(sharedfolders);
            else
            {
                this.SharedFolderVisibility = false;
                this.AcceptButtonContent = "Login";
            }
        }
        #endregion

        #region Command Execution
        private void CancelCommandExecute(object o)
        {
            if (this.WifiLoginWindowCloseReceived != null)
                this.WifiLoginWindowCloseReceived(false);
        }
        #endregion

        #region Background Worker
        /// <summary>
        /// Only OperationResult values are handled, so a DoWork failure that left Result null just
        /// hides the progress text. Statuses not listed below leave the dialog open with nothing
        /// shown.
        /// </summary>
        void bgLogin_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                this.ProgressVisibility = false;
                if (e.Result != null)
                {
                    if (e.Result is OperationResult)
                    {
                        OperationResult result = e.Result as OperationResult;
                        switch (result.Status)
                        {
                            case NetworkResourceEnumerator.ConnectionStatus.InvalidCredentials:
                                this.ProgressVisibility = true;
                                this.ProgressText = LocalizationUtility.GetLocalizedMessage("MSG_WIFI_INVALID_CREDENTIALS");
                                break;

                            case NetworkResourceEnumerator.ConnectionStatus.Success:
                                // With zero shares nothing changes and the dialog stays in Login
                                // mode. With several, the list is shown for the user to pick from.
                                // With exactly one, mapping starts at once on the same worker,
                                // which is no longer busy when this handler runs, using the
                                // UserName and Password set at login.
                                if (result.SharedFolders.Count > 0)
                                {
                                    if (result.SharedFolders.Count > 1)
                                    {
                                        LoadComboBox(result.SharedFolders);
                                    }
                                    else
                                    {
                                        RemotePath = result.SharedFolders[0];
                                        bgLogin.RunWorkerAsync(new OperationParams(OperationType.Mapping, result.SharedFolders[0]));
                                    }
                                }
                                break;

                            // Mapped comes only from DoWork after a successful mount.
                            case NetworkResourceEnumerator.ConnectionStatus.Mapped:
                                // In the single-share path no selection exists, so RemotePath
                                // keeps the value set in the Success branch.
                                if (SelectedSharedFolder != null && !string.IsNullOrEmpty(SelectedSharedFolder.ToString()))
                                {
                                    RemotePath = string.Format("\\\\{0}\\{1}",strPath.Trim('\\'),SelectedSharedFolder);
                                }

                                // In Connect mode OKCommandExecute copied the stored credentials
                                // into the text fields, so this keeps both pairs equal.
                                UserName = UserNameText;
                                Password = PasswordText;

                                if (this.WifiLoginWindowCloseReceived != null)
                                    this.WifiLoginWindowCloseReceived(true);
                                break;

                            case NetworkResourceEnumerator.ConnectionStatus.ErrorOccurred:
                                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_WIFI_CONNECT_ERROR"), PopupType.ERROR_DIALOG, WindowType.MESSAGE_BOX, false);
                                if (this.WifiLoginWindowCloseReceived != null)
                                    this.WifiLoginWindowCloseReceived(false);
                                break;

                            case NetworkResourceEnumerator.ConnectionStatus.AuthorizationFailed:
                                this.ProgressVisibility = true;
                                this.ProgressText = LocalizationUtility.GetLocalizedMessage("MSG_WIFI_CANNOT_ACCESS_SHARE");
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in WifiLoginWindowViewModel.bgLogin_RunWorkerCompleted: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Each path is trimmed of backslashes and split, and its second segment is kept as the
        /// share name; "\\dev\share" splits to ["dev","share"] and adds "share". A path with fewer
        /// than two segments throws inside the loop, which is logged, leaving the list partly
        /// filled and the mode unchanged.
        /// </summary>
        void LoadComboBox(List<string> sharedfolders)
        {
            try
            {
                this.SharedFolder = new ObservableCollection<string>();
                sharedfolders.ForEach((path) => 
                    {
                        string[] arr = path.Trim('\\').Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
                        this.SharedFolder.Add(arr[1]);
                        // Reassigned on every item, but always to the first entry, so the first
                        // share is the default.
                        this.SelectedSharedFolder = this.SharedFolder[0];
                    });

                this.SharedFolderVisibility = true;
                this.AcceptButtonContent = "Connect";
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in WifiLoginWindowViewModel.LoadComboBox: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Only non-empty messages are shown; both reports pass percentage 0, so the number is not
        /// used.
        /// </summary>
        void bgLogin_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                if (e.UserState != null && !string.IsNullOrEmpty(e.UserState.ToString()))
                {
                    this.ProgressVisibility = true;
                    this.ProgressText = e.UserState.ToString();
                }
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in WifiLoginWindowViewModel.bgLogin_ProgressChanged: " + ex.Message.ToString());
            }
        }

        void bgLogin_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (e.Argument != null)
                {
                    if (e.Argument is OperationParams)
                    {
                        // Sets the user's chosen language on the worker thread so that messages
                        // looked up here come out in that language.
                        Thread.CurrentThread.CurrentUICulture = new CultureInfo(LocalizationResourceManager.Instance.UserChosenLanguage);

                        OperationParams ptr = e.Argument as OperationParams;
                        switch(ptr.Type)
                        {
                            // Uses strPath and the text fields; the returned share list goes to
                            // the completed handler, which decides the next mode.
                            case OperationType.Authentication:
                                bgLogin.ReportProgress(0, LocalizationUtility.GetLocalizedMessage("MSG_WIFI_AUTH_PROG"));
                                List<string> sharedFolders;
                                NetworkResourceEnumerator.ConnectionStatus status = WifiManager.Instance.AuthenicateWifiDevice(strPath, UserNameText, PasswordText, out sharedFolders);
                                e.Result = new OperationResult(status, sharedFolders);
                                break;

                            case OperationType.Mapping:
                                // Takes the last free letter, so free letters D, E and Z give "Z".
                                // An empty list throws here, and the outer catch logs it, leaving
                                // Result null.
                                List<char> freeLetters = Util.GetFreeDriveLetters();
                                string driveLetr = freeLetters[freeLetters.Count-1].ToString();
                                bgLogin.ReportProgress(0, LocalizationUtility.GetLocalizedMessage("MSG_WIFI_MAP_PROG"));
                                NetworkResourceEnumerator.ConnectionStatus connectionStatus = NetworkResourceEnumerator.ConnectionStatus.ErrorOccurred;
                                // Any exception from the mount becomes ErrorOccurred, so the
                                // completed handler shows the error box and closes with false.
                                try
                                {
                                    connectionStatus = WifiManager.Instance.MountWifiDevice(driveLetr + ":", ptr.RemotePath, this.UserName, this.Password);
                                }
                                catch
                                {
                                    connectionStatus = NetworkResourceEnumerator.ConnectionStatus.ErrorOccurred;
                                }
                                
                                // Success is turned into Mapped so the completed handler can tell
                                // a finished mount from a finished authentication, which also
                                // reports Success.
                                if (connectionStatus == NetworkResourceEnumerator.ConnectionStatus.Success)
                                {
                                    MappedDrive = driveLetr + ":";
                                    e.Result = new OperationResult(NetworkResourceEnumerator.ConnectionStatus.Mapped, null);
                                }
                                else
                                {
                                    e.Result = new OperationResult(connectionStatus, null);
                                }
                                break;
                               
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in WifiLoginWindowViewModel.bgLogin_DoWork: " + ex.Message.ToString());
            }
        }
        #endregion

        #region OK Command Execution
        /// <summary>
        /// Clicks during a running operation are dropped, since starting a busy BackgroundWorker
        /// throws.
        /// </summary>
        private void OKCommandExecute(object o)
        {
            if (bgLogin.IsBusy)
                return;

            this.ProgressVisibility = false;

            if (this.AcceptButtonContent == "Login")
            {
                // Only the user name is required; an empty password is passed through.
                if (string.IsNullOrEmpty(this.UserNameText))
                {
                    this.ProgressVisibility = true;
                    this.ProgressText = LocalizationUtility.GetLocalizedMessage("MSG_WIFI_EMPTY_USERNAME");
                    return;
                }
                this.UserName = this.UserNameText;
                this.Password = this.PasswordText;

                // Authentication takes its target from strPath, so the remote path here is empty.
                bgLogin.RunWorkerAsync(new OperationParams(OperationType.Authentication, string.Empty));
            }
            else
            {
                // For strPath "\\dev\" and share "data" this gives "\\dev\data".
                string remotePath = string.Format("\\\\{0}\\{1}", strPath.Trim('\\'), SelectedSharedFolder);
                // Copies the stored credentials back into the text fields so the Mapped branch
                // later commits the same values.
                this.UserNameText = this.UserName;
                this.PasswordText = this.Password;
                bgLogin.RunWorkerAsync(new OperationParams(OperationType.Mapping, remotePath));
            }
        }
        #endregion
    }

    /// <summary>
    /// Immutable request passed to RunWorkerAsync; DoWork reads RemotePath only for Mapping.
    /// </summary>
    public class OperationParams
    {
        OperationType opType;
        string remotePath;

        public OperationParams(OperationType optype, string remotepath)
        {
            opType = optype;
            remotePath = remotepath;
        }

        public OperationType Type
        {
            get 
            {
                return opType;
            }
        }

        public string RemotePath
        {
            get
            {
                return remotePath;
            }
        }
    }

    /// <summary>
    /// Worker output; SharedFolders is filled by authentication and null for mapping results, and
    /// only the Success branch reads it.
    /// </summary>
    public class OperationResult
    {
        List<string> sharedFolders;
        NetworkResourceEnumerator.ConnectionStatus status;

        public OperationResult(NetworkResourceEnumerator.ConnectionStatus status, List<string> sharedfolders)
        {
            this.status = status;
            this.sharedFolders = sharedfolders;
        }

        public NetworkResourceEnumerator.ConnectionStatus Status
        {
            get
            {
                return status;
            }
        }

        public List<string> SharedFolders
        {
            get
            {
                return sharedFolders;
            }
        }
    }
}
