using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Threading;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Localization;
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using System.IO.Packaging;
using GarviNix.Logging;
using Microsoft.Win32;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using MessageBox = System.Windows.MessageBox;
using MessageBoxOptions = System.Windows.MessageBoxOptions;
using Client.Utility;
using Sync;
using System.Runtime.InteropServices;
using System.Media;
using LordeRex;
using System.Windows.Forms;


namespace BriveDor.ViewModels.Settings
{
    public partial class SettingsViewModel : BaseViewModel
    {
        #region Vws_Variables
        /// <summary>
        /// This is set from the executable path in the constructor.
        /// </summary>
        private string FILEPATHNAME = string.Empty;
        private string OPENFILEPATH = string.Empty;

        private int IDRIVEAPPLICATION = 1;

        private string BACKUP_LOCATION = string.Empty;
        string strPortable = string.Empty;
        string strPortablePath = string.Empty;
        private List<MapDetails> arrMapDetails = new List<MapDetails>();
        private List<MapDetails> arrMapInitDetails = new List<MapDetails>();
        //networkdrive
        private List<MapDetails> arrUNCDetails = new List<MapDetails>();
        private List<MapDetails> arrUNCInitDetails = new List<MapDetails>();

        /// <summary>
        /// The profile suffix is appended in the constructor, so this holds the bare default name
        /// only before then.
        /// </summary>
        public string DEFAULT_BKPSET = "Default BackupSet";


        // system variable
        private System.Windows.Forms.Timer NetUseCommandStatusTimer;
        private string APPDATA_PATH;
        private bool waitingForResponse = false;
        private bool waitingForUNCDriveResponse = false;
        private int VerifySelectionType;
        private bool bLockSyncWrite;
        private bool isThreadStop;
        public List<string> lstSelArchiveItems;
        public Int64 nFileCount;
        private SynchronizationContext uiContext;
        Dictionary<string, string> InitialSettings = new Dictionary<string, string>();
        Dictionary<string, string> ArchiveCleanupDictionary = new Dictionary<string, string>();
        Dictionary<string, string> frequencyWithLanngCombo = new Dictionary<string, string>();

        //  File List
        private List<string> lstFileList = new List<string>();

        // Sync Config File Name
        private string strSyncConfigFile = string.Empty;
        // Sync AppData File Name
        private string syncAppDataFilePath = string.Empty;
        // Label content is modified(Generating)
        private string archiveCleanupGeneratingLabelContent = "Generating..";

        // passwords
        public string password = string.Empty;
        public string networkpassword = string.Empty;
        //Region:Extracted Variables

        ///<summary>
        /// Flag to keep track of whether the network connection verification is enabled or not.
        /// </summary>
        private bool isNetworkConnectionVerifyEnabled = true;

        ///<summary>
        /// Flag to keep track of whether the local connection verification is enabled or not.
        /// </summary>
        private bool isConnectionVerifyEnabled = true;

        /// <summary>
        /// Object to lock the setting check function, to avoid incomleted file handling.
        /// </summary>
        private object lockobj = new object();

        /// <summary>
        /// To display the cleanup now button content.
        /// </summary>
        private string cleanUpNowButtonContent = LocalizationUtility.GetLocalizedMessage("MSG_BTN_CLEANUP").TrimStart('&');
        public event EventHandler ClearPasswordRequested;
        private IDUserControlLib.ViewModels.Commands.RelayCommand _CPUSelectCommand;
        #endregion


        #region Constructor
      
        private string strUserName = string.Empty;

        public SettingsViewModel()
        {

            base.IBWINSERVERINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            base.IBWINIDRIVEINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            base.ELMERAIDRIVE = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            base.IBCOMMON = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
            // To get current profile name and appending to default backup
            APPDATA_PATH = ViewModels.Utility.CurrentUserData.AppPath;
            // For example, profile "Home PC" becomes "Default BackupSet_" plus the stripped
            // profile name. This runs once per instance, so the suffix is never appended twice
            // within one instance.
            DEFAULT_BKPSET += "_" + Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename);

            // This captures the creating thread's context so the timeout handler can show its
            // popup there. The constructor must run on the UI thread for that to work.
            this.uiContext = SynchronizationContext.Current;

            #region Event Raisers

            GlobalOp = new GlobalOperation();
            FILEPATHNAME = GlobalOp.sEXEPath;

            ViewModelService.Instance.LoadSettings += SettingsInitializationFromTray;

            ShowDeleteForm = false;
            strPortable = Util.ProductName;
            // The portable path is taken only when the resource is non-empty; otherwise it keeps
            // its initial empty value.
            if (GarviNix.AppResource.ResourceDictionary.Resources.GetResource("StrPortablePath").Length > 0)
            {
                strPortablePath = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("StrPortablePath");
            }
            NotifyFailureFailedFiles = true;

            MapDriveEnabled = true;
            LstViewArchiveCleanupRecords = new ObservableCollection<string>();
            OPENFILEPATH = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("openfilepath");

            // The handler is removed before it is added, so creating a second instance does not
            // register this method twice on the shared TCP client. It still keeps this instance
            // reachable through the singleton.
            TCPClientWrapper.Instance.MessageReceived -= Instance_MessageReceived;
            TCPClientWrapper.Instance.MessageReceived += Instance_MessageReceived;

            // These subscriptions to the singleton service are never removed here, so the service
            // keeps every created instance alive and notified.
            ViewModelService.Instance.BackupStatusChanged += BackupStatusChangedHandler;
            ViewModelService.Instance.RestoreStatusChanged += RestoreStatusChangedHandler;
            ViewModelService.Instance.IsFromRefreshSettings += Instance_IsFromRefreshSettings;
            ViewModelService.Instance.UpdateSettingsLock += Instance_UpdateSettingsforLock;
            ViewModelService.Instance.ApplicationLanguageChanged += this.Instance_ApplicationLanguageChanged;


            onHelpSettingsCommand = new RelayCommand((o) => OnHelpSettingsCommandExecute(o));



            DeleteSyncEnabled = true;
            TextProtectionError = LocalizationUtility.GetLocalizationString("TT_IGNOREPROTECTERROR");
            // The most recently built instance replaces any earlier one as the globally reachable
            // settings view model.
            SettingsViewModelService.Instance.settingsViewModel = this;
            #endregion
            bgwArchiveCleanup = new BackgroundWorker();

            #region bgWorker Dowork
            bgWorkerLoadExclude = new BackgroundWorker();
            bgWorkerLoadExclude.DoWork += BgWorkerExclude_DoWork;
            bgWorkerLoadExclude.WorkerReportsProgress = true;
            bgWorkerLoadExclude.WorkerSupportsCancellation = true;
            bgWorkerLoadExclude.RunWorkerCompleted += BgWorkerExclude_RunWorkerCompleted;


            // The user name is read from the profile file under the application's common folder.
            // If the read fails, it stays empty and the sync paths below are built from an empty
            // user name.
            string strUserName_ex = "";
            ObjUtil.ReadUserProfile(GlobalOp.sAppPath + "IBCOMMON\\", ViewModels.Utility.ClientConstants.IBWINIDRIVEINI, ViewModels.Utility.ClientConstants.ELMERAIDRIVE, "UserName", ref strUserName_ex);
            // The download location is written to both the sync config file and its AppData copy,
            // so they agree from construction on. This happens whenever the view model is built,
            // not only on save.
            UserSettingsReaderWriter.SetConfigurationValue(PathEngine.GetSyncConfigFullFilePath(strUserName_ex), ConfigurationKey.DownloadLocationPath, Util.StripSpecialChars(Util.GetCurrentProfilename()));
            UserSettingsReaderWriter.SetConfigurationValue(PathEngine.GetSyncAppDataFullFilePath(strUserName_ex), ConfigurationKey.DownloadLocationPath, Util.StripSpecialChars(Util.GetCurrentProfilename()));

            #endregion

            NetUseCommandStatusTimer = new System.Windows.Forms.Timer();
            // This is 30 seconds in milliseconds. A Windows Forms timer raises Tick on the thread
            // that owns the message loop, so the tick handler can touch bound properties directly.
            NetUseCommandStatusTimer.Interval = 30000;
            // The timer stays off until a verification starts; the tick handler treats each tick
            // as a timeout.
            NetUseCommandStatusTimer.Enabled = false;
            NetUseCommandStatusTimer.Tick += new EventHandler(NetUseCommandStatusTimer_Tick);
            ThemeManager.Instance.ThemeChanged += ThemeChanged_Handler;
            LocalizationResourceManager.Instance.LanguageChanged += LanguageChanged_Handler;

        }

        /// <summary>
        /// The theme combo's selection and enabled state are re-read whenever the theme manager
        /// reports a change.
        /// </summary>
        private void ThemeChanged_Handler(Themes newTheme)
        {
            RaisePropertyChanged("SelectedTheme");
            RaisePropertyChanged("IsThemesComboboxEnabled");
        }

        /// <summary>
        /// The theme names are localized, so a language change rebuilds the list before re-reading
        /// the selection.
        /// </summary>
        private void LanguageChanged_Handler()
        {
            RaisePropertyChanged("AvailableThemes");
            RaisePropertyChanged("SelectedTheme");
        }

        /// <summary>
        /// The protection-error text is cached as a string, so it has to be reloaded when the
        /// application language changes.
        /// </summary>
        private void Instance_ApplicationLanguageChanged()
        {
            TextProtectionError = LocalizationUtility.GetLocalizationString("TT_IGNOREPROTECTERROR");
        }

        /// <summary>
        /// Handles the tick event of NetUse command status timer
        /// We use drive mapped checking method to check whether connection is established or not, if it is not established after 30 seconds this timer elapses and display connection error.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NetUseCommandStatusTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                ObjUtil.Write_Trace("Executing the NetUseCommandStatusTimer_Tick : timeout", LogType.Normal, "");
                // Only one kind of verification is expected to be pending at a time. If both flags
                // were set, the mapped-drive branch wins and the UNC flag stays set until the next
                // tick.
                if (waitingForResponse)
                {
                    // The flag and timer are cleared before the popup is shown, so a second tick
                    // while the modal message is open finds nothing pending and does not show the
                    // warning twice.
                    waitingForResponse = false;
                    NetUseCommandStatusTimer.Stop();
                    NetUseCommandStatusTimer.Enabled = false;
                    ConnectingLabelVisible = false;
                    ObjUtil.Write_Trace(@"Unable to connect. TCP timeout");

                    // Send is synchronous, so the warning stays open until the user closes it
                    // before the password is cleared and focus moves. uiContext is captured in the
                    // constructor and is null if the view model was not built on the UI thread.
                    uiContext.Send(x => BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_SETTINGS_MAPDRIVE_CONN_FAIL"), PopupType.PopupWarning, WindowType.SettingView), null);

                    // Only reached while waitingForResponse is set. This assumes SelectedDrive is
                    // still in Drives; if it was removed, IndexOf returns -1 and the indexer
                    // throws into the catch below, after the flag and timer have already been
                    // cleared.
                    MapDetails mapDetails = arrMapDetails[(Drives.IndexOf(SelectedDrive))];
                    // The stored password for the timed-out drive is wiped so the next verify
                    // attempt cannot reuse it. The user name from the field is written back so it
                    // survives the retry.
                    mapDetails.Password = "";
                    // Both the property and the public field are cleared. The property setter also
                    // writes the empty value into arrMapDetails, so the order of these lines does
                    // not change the result.
                    this.Password = password = "";
                    mapDetails.username = UserName;
                    // MapDetails is written back by index. This keeps the change if MapDetails is
                    // a value type, where editing the local copy alone would be lost.
                    arrMapDetails[(Drives.IndexOf(SelectedDrive))] = mapDetails;

                    // The view moves focus to the password box only if it subscribed. With no
                    // handler this does nothing.
                    FocusPassword?.Invoke();
                    // The verify button is re-enabled only after the state is reset, so a new
                    // attempt starts from an empty password.
                    EnableVerifyConnBtn();
                }
                else if (waitingForUNCDriveResponse)
                {
                    waitingForUNCDriveResponse = false;
                    NetUseCommandStatusTimer.Stop();
                    NetUseCommandStatusTimer.Enabled = false;
                    NetworkConnectingLabelVisible = false;
                    ObjUtil.Write_Trace(@"Unable to connect. TCP timeout");

                    uiContext.Send(x => BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_SETTINGS_UNCPATH_CONN_FAIL"), PopupType.PopupWarning, WindowType.SettingView), null);

                    // This mirrors the mapped-drive timeout for the network share list. It assumes
                    // SelectedUNCPath is still in SharePaths; otherwise IndexOf returns -1 and the
                    // catch only logs.
                    MapDetails mapDetails = arrUNCDetails[(SharePaths.IndexOf(SelectedUNCPath))];
                    mapDetails.Password = "";
                    this.NetworkPassword = networkpassword = "";
                    mapDetails.username = NetworkUserName;
                    arrUNCDetails[(SharePaths.IndexOf(SelectedUNCPath))] = mapDetails;

                    FocusNetworkPassword?.Invoke();
                    EnableNetworkVerifyConnBtn();
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace(ObjUtil.FormatExceptionData(ex));
            }
        }
        #endregion

        #region ICommand definitions

        #endregion

        /// Gets the OpenKnowMoreCommand.
        /// Open link from the help management file
        /// </summary>
        private RelayCommand openKnowMoreCommand;
        public RelayCommand OpenKnowMoreCommand
        {
            get
            {
                // Commands are built lazily on first access and then reused; the setter lets a
                // caller replace one.
                return openKnowMoreCommand ?? (openKnowMoreCommand =
                    new RelayCommand(OpenKnowMoreCommandExecute));
            }
            set { openKnowMoreCommand = value; }
        }


       


        /// <summary>
        /// Event to handle syncdelete window close
        /// </summary>
        public event SyncDeleteWindowOpenHandler SyncWindowCloseReceived;

        /// <summary>
        /// Gets the RemoveExcludeItemCommand.
        /// Remove the selected item from the exclude list

        /// </summary>
        private RelayCommand removeExcludeItemCommand;
        public RelayCommand RemoveExcludeItemCommand
        {
            get
            {
                // The can-execute predicate is passed in, so the remove button's enabled state
                // follows the current selection.
                return removeExcludeItemCommand ?? (removeExcludeItemCommand =
                    new RelayCommand(RemoveExcludeItemCommandExecute, RemoveExcludeItemCommandCanExecute));
            }
            set { removeExcludeItemCommand = value; }
        }
        #region pivotControl 

        public RelayCommand CPUSelectCommand
        {
            get
            {
                return _CPUSelectCommand ?? (_CPUSelectCommand =
                    new RelayCommand(CPUSelectCommandCommandExecute));
            }
            set { _CPUSelectCommand = value; }
        }

        private RelayCommand closeCDPCommand;
        public RelayCommand CloseCDPCommand
        {
            get
            {
                return closeCDPCommand ?? (closeCDPCommand =
                    new RelayCommand(CloseCDPCommandExecute));
            }
            set { closeCDPCommand = value; }
        }

        private RelayCommand verifyConnectionCommand;
        public RelayCommand VerifyConnectionCommand
        {
            get
            {
                return verifyConnectionCommand ?? (verifyConnectionCommand =
                    new RelayCommand(VerifyConnectionCommandExecute));
            }
            set { verifyConnectionCommand = value; }
        }

        private RelayCommand networkVerifyConnectionCommand;
        public RelayCommand NetworkVerifyConnectionCommand
        {
            get
            {
                return networkVerifyConnectionCommand ?? (networkVerifyConnectionCommand =
                    new RelayCommand(NetworkVerifyConnectionCommandExecute));
            }
            set { networkVerifyConnectionCommand = value; }
        }

        private RelayCommand addNetworkDriveCommand;
        public RelayCommand AddNetworkDriveCommand
        {
            get
            {
                return addNetworkDriveCommand ?? (addNetworkDriveCommand =
                    new RelayCommand(AddNetworkDriveCommandExecute));
            }
            set { addNetworkDriveCommand = value; }
        }

        private RelayCommand removeNetworkDriveCommand;
        public RelayCommand RemoveNetworkDriveCommand
        {
            get
            {
                return removeNetworkDriveCommand ?? (removeNetworkDriveCommand =
                    new RelayCommand(RemoveNetworkDriveCommandExecute, RemoveNetworkDriveCommandCanExecute));
            }
            set { removeNetworkDriveCommand = value; }
        }

        private RelayCommand passwordChangedCommand;
        public RelayCommand PasswordChanged
        {
            get
            {
                return passwordChangedCommand ?? (passwordChangedCommand =
                    new RelayCommand(PasswordChangedExecute));
            }
            set { passwordChangedCommand = value; }
        }
        #endregion
        /// Gets the ArchiveCleanupNowCommand.
        /// Archive cleanup the backup location by removing unused data from the location.
        /// </summary>
        private RelayCommand archiveCleanupNowCommand;
        public RelayCommand ArchiveCleanupNowCommand
        {
            get
            {
                return archiveCleanupNowCommand ?? (archiveCleanupNowCommand =
                    new RelayCommand(ArchiveCleanupNowCommandExecute));
            }
            set { archiveCleanupNowCommand = value; }
        }

        /// <summary>
        /// Gets the CancelCommand.
        /// Close the settings view from dialog
        /// </summary>
        private RelayCommand cancelCommand;
        public RelayCommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand =
                    new RelayCommand(CancelCommandExecute));
            }
            set { cancelCommand = value; }
        }

        /// <summary>
        /// Gets the OpenFileCommand.
        /// Open from and write the contents as text format for exclude file
        /// </summary>
        private RelayCommand openFileCommand;
        public RelayCommand OpenFileCommand
        {
            get
            {
                return openFileCommand ?? (openFileCommand =
                    new RelayCommand(OpenFileBrowse));
            }
            set { openFileCommand = value; }
        }

        /// <summary>
        /// Gets the InsertFullPathCommand.
        /// Browse file to add into exclude file list.
        /// </summary>
        private RelayCommand insertFullPathCommand;
        public RelayCommand InsertFullPathCommand
        {
            get
            {
                return insertFullPathCommand ?? (insertFullPathCommand =
                    new RelayCommand(InsertFullPathCommandExecute));
            }
            set { insertFullPathCommand = value; }
        }

        public List<string> ExcludeFileList { get; set; }
      
        /// Gets the AddExcludeItemCommand.
        /// Add the input to exclude file list.
        /// </summary>
        private RelayCommand addExcludeItemCommand;
        public RelayCommand AddExcludeItemCommand
        {
            get
            {
                return addExcludeItemCommand ?? (addExcludeItemCommand =
                    new RelayCommand(AddExcludeItemExecute));
            }
            set { addExcludeItemCommand = value; }
        }

        /// Gets the SelectionChangedCommand.
        /// This command triggers when selection changes from file to folder.
        /// </summary>
        private RelayCommand selectionChangedCommand;
        public RelayCommand SelectionChangedCommand
        {
            get
            {
                return selectionChangedCommand ?? (selectionChangedCommand =
                    new RelayCommand(SelectionChangedCommandExecute));
            }
            set { selectionChangedCommand = value; }
        }
        /// <summary>
        /// Gets the SaveSettings.
        /// Triggers when user clicks the save button to save all the changes 
        /// </summary>
        private RelayCommand saveSettings;
        public RelayCommand SaveSettings
        {
            get
            {
                return saveSettings ?? (saveSettings =
                    new RelayCommand(SaveSettingsCommand));
            }
            set { saveSettings = value; }
        }

        /// <summary>
        /// Gets the VerifyBackupSetCommand
        /// Deletes the selected Backup Set from the local machine
        /// </summary>
        private RelayCommand verifyBackupSetCommand;
        public RelayCommand VerifyBackupSetCommand
        {
            get
            {
                return verifyBackupSetCommand ?? (verifyBackupSetCommand =
                    new RelayCommand(VerifyBackupSetEvent));
            }
            set { verifyBackupSetCommand = value; }
        }


        /// <summary>
        /// Gets the ResetToDefaultExcludeItemCommand.
        /// Clears the current exclude list and resets from the back up files path and source path where ever it exists
        /// </summary>
        private RelayCommand resetToDefaultCommand = null;

        public RelayCommand ResetToDefaultExcludeItemCommand
        {
            get
            {
                return resetToDefaultCommand ?? (resetToDefaultCommand =
                    new RelayCommand(ResetToDefaultExcludeItemCommandExecute));
            }
            set { resetToDefaultCommand = value; }
        }

        /// <summary>
        /// Gets the SchAlertCommand.
        /// clears input box after unchecking alert backup sets list.
        /// </summary>
        private RelayCommand schAlertCommand;
        public RelayCommand SchAlertCommand
        {
            get
            {
                return schAlertCommand ?? (schAlertCommand =
                    new RelayCommand(SchAlertCommandExecute));
            }
            set { schAlertCommand = value; }
        }

        /// <summary>
        /// Gets the BatteryCommand.
        /// clears input box after unchecking alert backup sets list.
        /// </summary>
        private RelayCommand batteryCommand;
        public RelayCommand BatteryCommand
        {
            get
            {
                return batteryCommand ?? (batteryCommand =
                    new RelayCommand(BatteryCommandExecute));
            }
            set { batteryCommand = value; }
        }
        #region properties

        private System.Windows.Controls.UserControl _exclusionsUserControl;
        /// <summary>
        /// View model object for exclude files tab.
        /// </summary>
        public System.Windows.Controls.UserControl ExclusionsUserControl
        {
            get { return _exclusionsUserControl; }
            set
            {
                if (_exclusionsUserControl != value)
                {
                    _exclusionsUserControl = value;
                    RaisePropertyChanged("ExclusionsUserControl");
                }
            }
        }

        /// <summary>
        /// Gets or sets the HelpSettingsCommand.
        /// Open help window.
        /// </summary>
        /// 
        public RelayCommand onHelpSettingsCommand { get; set; }


        private bool connectingLabelVisible;
        /// <summary>
        /// Set and get connecting label visibiliby for local user
        /// </summary>
        public bool ConnectingLabelVisible
        {
            get { return connectingLabelVisible; }
            set
            {
                if (value != connectingLabelVisible)
                {
                    connectingLabelVisible = value;
                    RaisePropertyChanged("ConnectingLabelVisible");
                }
            }
        }

        private bool networkConnectingLabelVisible;

        /// <summary>
        /// Set and get connecting label visibiliby for local user
        /// </summary>
        public bool NetworkConnectingLabelVisible
        {
            get { return networkConnectingLabelVisible; }
            set
            {
                if (value != networkConnectingLabelVisible)
                {
                    networkConnectingLabelVisible = value;
                    RaisePropertyChanged("NetworkConnectingLabelVisible");
                }
            }
        }


        /// <summary>
        /// Event handler for local drive user name invalid.
        /// </summary>
        public event SetFocus SetFocusEvent;
        /// <summary>
        /// Event handler for remote path invalid.
        /// </summary>
        public event SetFocus RemoveFocusEvent;

        /// <summary>
        /// Event handler for local drive user name invalid.
        /// </summary>
        public event FocusUserNameHandler FocusUserName;
        /// <summary>
        /// Event handler for local drive password invalid.
        /// </summary>
        public event FocusPasswordHandler FocusPassword;
        /// <summary>
        /// Event handler for UNC path user name invalid.
        /// </summary>
        public event FocusNetworkUserNameHandler FocusNetworkUserName;
        /// <summary>
        /// Event handler for UNC path password invalid.
        /// </summary>
        public event FocusNetworkPasswordHandler FocusNetworkPassword;


        /// Gets or sets the PasswordSetEvent.
        /// This event will update the backed up password to password box.
        /// </summary>
        public event PasswordSet PasswordSetEvent;

        string _password;
        /// <summary>
        /// Password property for map drive settings.
        /// </summary>
        public string Password
        {
            get
            {
                return _password;
            }
            // Every assignment, including a binding update, writes through to the selected drive's
            // MapDetails entry. With no drive selected, only the backing field changes.
            set
            {
                _password = value;
                if (SelectedDrive != null)
                {
                    // Drives and arrMapDetails must stay index-aligned. Adding or removing in one
                    // list without the other would attach the password to the wrong drive.
                    MapDetails mapDetails = arrMapDetails[(Drives.IndexOf(SelectedDrive))];
                    mapDetails.Password = _password;
                    arrMapDetails[(Drives.IndexOf(SelectedDrive))] = mapDetails;
                }
                RaisePropertyChanged("Password");
            }
        }

        string _networkPassword;
        /// <summary>
        /// Network password property for UNC path
        /// </summary>
        public string NetworkPassword
        {
            get
            {
                return _networkPassword;
            }
            // Same write-through as Password, but for network shares. SharePaths and arrUNCDetails
            // must stay index-aligned.
            set
            {
                _networkPassword = value;
                if (SelectedUNCPath != null)
                {
                    MapDetails mapDetails = arrUNCDetails[(SharePaths.IndexOf(SelectedUNCPath))];
                    mapDetails.Password = _networkPassword;
                    arrUNCDetails[(SharePaths.IndexOf(SelectedUNCPath))] = mapDetails;
                }
                RaisePropertyChanged("NetworkPassword");
            }
        }


        private bool isOpenCDPPopUp;

        /// <summary>
        /// Should we show back up now CDP popup?
        /// </summary>
        public bool IsOpenCDPPopUp
        {
            get
            {
                return isOpenCDPPopUp;
            }
            set
            {
                // The popup-close timer starts only on a false-to-true change, so setting true
                // again while it is already open does not stack timers.
                if (isOpenCDPPopUp != value)
                {
                    // The timer is started before the field is set; the order does not matter here
                    // because the tick fires at least 25 seconds later.
                    if (value == true) { OnOpenCDPPopUp(); }
                    isOpenCDPPopUp = value;
                    RaisePropertyChanged("IsOpenCDPPopUp");
                }
            }
        }

        /// <summary>
        /// This function dismiss CDP popup after 25 seconds
        /// </summary>
        private void OnOpenCDPPopUp()
        {
            // Each opening creates a separate DispatcherTimer. If the popup is closed and reopened
            // within 25 seconds, the earlier timer can close the new popup early.
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(25);
            timer.Tick += new EventHandler((sender, args) =>
            {
                // This runs on the dispatcher thread, so setting the bound property from the tick
                // is allowed. The timer stops after the first tick.
                IsOpenCDPPopUp = false; // close the popup
                timer.Stop();
            });

            timer.Start();
        }

        /// <summary>
        /// Close CDP Popup command
        /// </summary>
        /// <param name="obj"></param>
        private void CloseCDPCommandExecute(object obj)
        {
            IsOpenCDPPopUp = false;
        }

        #endregion
        bool showSuccessPopup = false;
        string textProtectionError;
        PreferencesLockSettings _PrefLockSettings_Instance = null;
        private bool archiveCleanupGeneratingLabel;

        #region Region Extracted Property
        private bool isShowOptimizeNetworkResource;

        private bool cpuThrootleVisible;

        private bool isOptimizeResourceEnabled;


        /// <summary>
        /// Display the archive cleaup records
        /// </summary>
        private ObservableCollection<string> lstViewArchiveCleanupRecords;


        /// <summary>
        /// Gets or Sets Notification Alert  option .
        /// </summary>
        private bool showOperationMessage;

        /// <summary>
        /// To display Synchronize Deleted Files.
        /// </summary>
        private bool deleteSyncEnabled;

        /// <summary>
        /// Set and get the Exclude Item select index
        /// </summary>
        #endregion
        private int selectedExcludeIndex;
        #region private Methods
        string accounttype;
        string selectedlanguage;
        string ipadd;
        string quota;

        #endregion

        /// <summary>
        /// Gets or sets the visibiliy of backup set verification button
        /// </summary>
        private bool verifyBackupSetVisibility;
        #region  <backup and restore>
        bool isBackupInProgress = false;
        bool isRestoreInProgress = false;
        bool isBackupOrRestoreInProgress = false;
        bool isUnloadRequired = false;

        /// <summary>
        /// This stores whether the settings refresh came from the service. The catch only logs, so
        /// a failing setter leaves the old value in place.
        /// </summary>
        private void Instance_IsFromRefreshSettings(bool value)
        {
            try
            {
                IsUnloadRequired = value;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.Instance_IsFromRefreshSettings : " + ex.Message);
            }
        }

        private void BackupStatusChangedHandler(bool value)
        {
            try
            {
                IsBackupInProgress = value;
                IsBackupOrRestoreRunning();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.BackupStatusChangedHandler : " + ex.Message);
            }
        }

        private void RestoreStatusChangedHandler(bool value)
        {
            try
            {
                IsRestoreInProgress = value;
                IsBackupOrRestoreRunning();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.RestoreStatusChangedHandler : " + ex.Message);
            }
        }

        private void IsBackupOrRestoreRunning()
        {
            try
            {
                // The combined flag is always derived from the two status flags, so both status
                // handlers must call this after changing their own flag.
                IsBackupOrRestoreInProgress = IsBackupInProgress || IsRestoreInProgress;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in SettingsViewModel.IsBackupOrRestoreRunning : " + ex.Message);
            }
        }
        #endregion

        #region Regionextracted for Network Variables
        private SettingsModel selectedFilePath;

        private SettingsModel selectedExcludeItem;
        private bool isAuthentication;
        private bool isOpenFileBackup;
        private string selectedDrive;
        private string selectedUNCPath;
        private string selectedFolder;
        #endregion
        private string userName;

        private string networkUserName;

        private string driveName;


        #region Extracted Variable Region

        /// <summary>
        /// Maintains Batterypercentage selected
        /// </summary>
        private int batteryPercentage;
        /// <summary>
        /// Gets or sets start the backup within last number of days.
        /// </summary>
        private bool startBackupWithinVisible;
        private bool startBackupWithin;

        private bool generalSettingsVisible;


        private bool excludeFilesVisible;
        private bool isDedupEnable;
        private bool isShowOptimize;
        private bool notifyUpdates;
        private bool notifyFailureFailedFiles;

        #region General Setting--Possible to Extract
        private decimal missFilesPer;
        private bool notifyFailureForMissingFiles;

        #region region Additional Settings
        private bool ignoreFilePermission;
        private bool uploadMultiChunks;

        /// <summary>
        /// Gets or sets the property to restoring file settings
        /// </summary>
        private bool restoreFileSettings;

        private bool alertScheduleFails;
        private bool isEnabledAlertSchFails;
        private bool isPoweroffScheduledJobs;
        private bool isBatteryPresent;
        private bool isBatteryStopScheduledJobs;
        private bool isEnabledBatteryStop;
        #endregion
        /// <summary>
        /// To check remote power off option is blocked.
        /// </summary>
        private bool isRemotePowerOffLocked;
        private bool isSingleProfile;
        private string currentProfileName;
        private bool isHybernate;
        private bool isRemoteHybernateLocked;

        #region Extracted Region

        private decimal alertBackupsetDays;
        private int retainWimlibVersion = 0;
        private DateTime notifyBackupTime;
        private decimal failurePercentage;
        private decimal scheduleFailAlertDays;
        private bool isRemoteScheduleBackupLocked;
        #endregion
        #endregion
        private bool isShowOpenFilePath;
        private bool cDPChecked;
        private bool cDPEnabled;
        private int comboItemSelection;

        private ObservableCollection<String> frequencyCombo; //##CDP settings##
        private ObservableCollection<String> languages;
        private bool isOpenFileBackupChecked;

        private ObservableCollection<SettingsModel> excludeItems;
        private ObservableCollection<SettingsModel> initialExcludeItems;
        /// <summary>
        /// Worker to fill the observable collection for Exclude item and open file path items while loading setting page.
        /// </summary>
        private BackgroundWorker bgWorkerLoadExclude;
        #region Advanced setting throttle-settings Extracted Region  
        bool isAutoPauseChcked;
        private int pCinUseBandWidthValue;
        private int pCNotinUseBandWidthValue;
        private int throttleValue;
        private int cPUThrottleValue;
        #endregion
        /// <summary>
        /// Map drive settings value to track the already mapped drives
        /// </summary>
        private ObservableCollection<string> drives;

        private ObservableCollection<string> sharePaths;
        /// <summary>
        /// Flag to check whether map drive is enabled or not.
        /// </summary>
        private bool mapDriveEnabled;
        private bool isOpenNetworkMapDrive;
        /// <summary>
        /// Filling the archive cleanup listing using background worker
        /// </summary>
        private BackgroundWorker bgwArchiveCleanup;
        /// <summary>
        /// Delete Sync window instance
        /// </summary>
        private BriveDor.Views.UserControls.Settings.SyncdeletePopUp frmSyncDelete;
        /// <summary>
        /// Gets or sets the property to notify the archive cleanup status
        /// </summary>
        private bool isPeriodicCleanupOn;
        private int selectedDay;
        private int selectedPercent;
        private int selectedFilePercent;
        private ObservableCollection<string> filesPercentageList;

        /// <summary>
        /// List to provide options to the view for Selection of days in Periodic Archive Cleanup
        /// </summary>
        private ObservableCollection<string> daysList;

        /// <summary>
        /// List to provide options to the view for Selection of percentage in Periodic Archive Cleanup
        /// </summary>
        private ObservableCollection<string> percentageList;
        public bool showDeleteForm;

        /// <summary>
        /// Backuplocation to be used for syncing the files when syncure deleted.
        /// </summary>
        string backUpLocation;
        /// <summary>
        /// add the value to show file/folder path in open file
        /// </summary>
        private bool isFullPath;
        /// <summary>
        /// add the value to compare with selected index
        /// </summary>
        private bool autoPause;
        #endregion
    }

}
