namespace BriveDor.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.ServiceProcess;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;

    using GarviNix.Utility;
    using GarviNix;
    using BriveDor.ViewModels.BaseViewModels;
    using IDUserControlLib.ViewModels.Commands;
    using IDUserControlLib.ViewModels.Utility;
    using BriveDor.ViewModels.LoginProcess;
    using BriveDor.ViewModels.ServerBackup;
    using BriveDor.ViewModels.ViewModelServices;

    /// <summary>
    /// This is the ViewModel of ShellView which was first view.
    /// </summary>
    public partial class ShellViewModel : BaseViewModel
    {
        #region Variables
        /// <summary>
        /// This is used to initialised Normalize the window.
        /// </summary>
        public event NormalizeWindow NormalizeWindowEvent;

        public event OTPWindowOpenHandler OTPWindowOpenReceived;


        public event LaunchWindowHandler LaunchAdoptPC;
     
        public static event SendQuotaUpdate Sendquotaevent;

        private ObservableCollection<string> autoCompSource;
        private bool isItLoading;

        private string userName;
        private string passWord;
        private string confirmPrivateKey;
        private string searchDefaultText;
        private bool isSearchTextBoxEnabled;
        private bool isSSOClickable;
        private ReadWriteLoginDetails readWriteLoginDetails;
        private string brivedorAppVersion;
        private string saveMessage;
        private string networkMessage;
        private bool isLoginSuccessful;
        private bool isMobileOnlyAccount;
        private bool isDisconnected;
        private string loggedInUser;
        private string loggedInUser1stLetter;
        private LoginBase LoginBaseObject;

        private int previoustab;
        public Window ShellWindow;
        private Timer backUpVisualCueTimer;
        private Timer restoreVisualCueTimer;
        private Util objUtil = new Util();
        private SynchronizationContext uiContext;
        private SelectedTab currentSelectedTab;

        /// <summary>
        /// If it is true means this will have setting to right to left.
        /// </summary>
        private bool isFlowDirRightToLeft;

        private bool isCloneBackupVisible;
       
        private bool isC2CVisible;
        private bool isRestoreProgress;
        private bool isBackupProgress;
        private bool isRememberMeChecked;
        private bool isSSOVisible;
        private bool isUpgradeButtonVisible;
        private bool isMultipleUserAccount;

        private ObservableCollection<string> multiUserAccountList;
        private string selectedUser;
        private bool isServerTabSelected;
        private bool isServerPopupVisible;
        private bool isServerGridVisible;
        private bool isSyncTabHidden;

        private bool isHelpTabSelected;
        private bool isBackupTabSelected;
        private bool isRestoreTabSelected;
        private bool isRestoreGridVisible;
        private bool isSchedulerTabSelected;
        private bool isSchedulerGridVisible;
        private bool isCloudDriveTabSelected;
        private bool isCloudDriveGridVisible;
        private string cloudDriveQuota;
        private string cloudDriveEnabled;
        private bool isCloudEnabledON;
        private bool isCloudDriveON;
        private bool isBackupGridVisible;
        private bool isSettingsTabSelected;
        private bool isSettingsGridVisible;
        private bool isActivityLogSelected;
        private bool isActivityLogGridVisible;
        private bool isPrivateKeyVisible;
        private bool isPrivateKeyConfiguration;
        private bool isNewPrivateKeyVisible;
        private bool isCancelVisible;
        private bool isThinClient;
        private bool isCancelThirdPartysigninVisible;
        private bool isCancelSSOsigninVisible;
        private bool defaultAccountEnabled;
        private string errorMessage;
        private bool _ErrorMessageVisible;
        private bool _ErrorMessage1Visible;
        private bool _ErrorMessage2Visible;
        private bool _ErrorMessage3Visible;
        private bool _ErrorMessage0Visible;
        private bool _ErrorMessage4Visible;
        private bool _ErrorMessage7Visible;
        private bool _ErrorMessage8Visible;
        private bool _ErrorMessage5Visible;
        private bool _ErrorMessage6Visible;
        private int _ErrorMessageHeight = 0;

        private string errorMessageforCancel;
        private bool isDefaultPvtKeyChecked;
        private bool isPvtKeyChecked;

        private bool isUserNameFocussed;
        private bool isSSOUserNameFocussed;
        private bool isSSOPasswordFocussed;
        private bool isConfirmPasswordBoxFocussed;
        private bool isCobrand;
        private bool IsInstallation;
        private bool isSaveSuccessVisible;
        private bool isNetworkPopupVisible;
        private bool isPriveKeyCheckPasswordBoxFocussed;
        private bool isPriveKeyCheckPasswordCleared;
        private string SCH_TERM_FILE;
        private bool isReenumerationRequired;

        [DllImport("kernel32.dll", EntryPoint = "GetWindowsDirectory", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint GetWindowsDirectory(StringBuilder lpBuffer, uint uSize);
        #endregion

        #region Public Properties
        public SelectedTab CurrentSelectedTab
        {
            get
            {
                return currentSelectedTab;
            }
            set
            {
                if (currentSelectedTab != value)
                {
                    currentSelectedTab = value;
                    // Values outside BackupTab to HelpTab are clamped to the nearest end, so the
                    // stored tab is always one of the known tabs even if a caller passes an
                    // out-of-range enum value.
                    if (currentSelectedTab < SelectedTab.BackupTab)
                    {
                        currentSelectedTab = SelectedTab.BackupTab;
                    }
                    else if (currentSelectedTab > SelectedTab.HelpTab)
                    {
                        currentSelectedTab = SelectedTab.HelpTab;
                    }
                    RaisePropertyChanged(nameof(CurrentSelectedTab));
                }
            }
        }



        private LoginProcess.AdoptPC.AdoptPCWindowViewModel AdoptWindowObj { get; set; }
        /// <summary>
        /// This object is for Save Grid Close button.
        /// </summary>
        public RelayCommand SaveGridCloseCommand { get; set; }

        /// <summary>
        /// To control OnlinBackup/Local Server Grid close.
        /// </summary>
        public Action<object, EventArgs> CloseProfilePopup { get; set; }

        #region View And Progress Visibility Controls
        /// <summary>
        /// This is used to show the search suggestions in Restore tab.
        /// </summary>
        public ObservableCollection<string> AutoCompSource
        {
            get
            {
                return autoCompSource;
            }
            set
            {
                if (autoCompSource != value)
                {
                    autoCompSource = value;
                    RaisePropertyChanged("AutoCompSource");
                }
            }
        }

        /// <summary>
        /// This is used to make changes in the View if the application needs.
        /// </summary>
        public bool IsFlowDirRightToLeft
        {
            get
            {
                return isFlowDirRightToLeft;
            }
            set
            {
                isFlowDirRightToLeft = value;
                RaisePropertyChanged("IsFlowDirRightToLeft");
            }
        }

        /// <summary>
        /// This is used to enable the progress bar until backup sets are listed. 
        /// </summary>
        public bool IsItLoading
        {
            get { return isItLoading; }
            set
            {
                if (isItLoading != value)
                {
                    isItLoading = value;
                    RaisePropertyChanged("IsItLoading");
                }
            }
        }


        /// <summary>
        /// This is used to indicate if a update is available for the current version installed in user's system.
        /// </summary>

        public bool IsUpgradeVisible
        {
            get { return isUpgradeVisible; }
            set
            {
                if (isUpgradeVisible != value)
                {
                    isUpgradeVisible = value;
                    RaisePropertyChanged("IsUpgradeVisible");
                }
            }
        }
        /// <summary>
        /// This is used to control the visibility of the application when user wants to open Normal login page.
        /// </summary>

        public bool IsNormaLoginVisible
        {
            get { return isNormaLoginVisible; }
            set
            {
                if (isNormaLoginVisible != value)
                {
                    isNormaLoginVisible = value;
                    RaisePropertyChanged("IsNormaLoginVisible");
                }
            }
        }
        /// <summary>
        /// Ideally this will hold the users Email Id. and this will be shown in the corner of the ShellView.
        /// </summary>
        public string LoggedInUser
        {
            get { return loggedInUser; }
            set
            {
                if (loggedInUser != value)
                {
                    loggedInUser = value;
                    RaisePropertyChanged("LoggedInUser");
                }
            }
        }
        /// <summary>
        /// This is to show the first letter of Loggedin users Email id.
        /// </summary>
        public string LoggedInUser1stLetter
        {
            get { return loggedInUser1stLetter; }
            set
            {
                if (loggedInUser1stLetter != value)
                {
                    loggedInUser1stLetter = value;
                    RaisePropertyChanged("LoggedInUser1stLetter");
                }
            }
        }
        /// <summary>
        /// This is related to Quota .This will have the information of the quota.
        /// </summary>
        public string UserQuota
        {
            get
            {
                return userQuota;
            }
            set
            {
                if (userQuota != value)
                {
                    userQuota = value;
                    RaisePropertyChanged("UserQuota");
                }
            }
        }
        /// <summary>
        /// This also Quote realted. this holds the value of the quota used by the user in %.
        /// </summary>
        /// 
        public string QuotaPercent
        {
            get
            {
                return quotaPercent;
            }
            set
            {
                if (quotaPercent != value)
                {
                    quotaPercent = value;
                    RaisePropertyChanged("QuotaPercent");
                }
            }
        }
        /// <summary>
        /// This property indicates whether Login Process has been completed successfully.
        /// </summary>
        public bool IsLoginSuccessful
        {
            get { return isLoginSuccessful; }
            set
            {
                if (isLoginSuccessful != value)
                {
                    isLoginSuccessful = value;
                    RaisePropertyChanged("IsLoginSuccessful");
                }
            }
        }
        /// <summary>
        /// This property indicates whether user trying to login is using Mobile Only and Not PC account
        /// </summary>
        public bool IsMobileOnlyAccount
        {
            get { return isMobileOnlyAccount; }
            set
            {
                if (isMobileOnlyAccount != value)
                {
                    isMobileOnlyAccount = value;
                    RaisePropertyChanged("IsMobileOnlyAccount");
                }
            }
        }

        public bool IsDisconnected
        {
            get { return isDisconnected; }
            set
            {
                if (isDisconnected != value)
                {
                    isDisconnected = value;
                    RaisePropertyChanged("IsDisconnected");
                }
            }
        }
        
        /// <summary>
        /// Used to indicate whether login is Non-SSO login or not
        /// </summary>
        public bool IsNonSSOLogin
        {
            get { return isNonSSOLogin; }
            set
            {
                if (isNonSSOLogin != value)
                {
                    isNonSSOLogin = value;
                    RaisePropertyChanged("IsNonSSOLogin");
                }
            }
        }
        
        /// <summary>
        /// Used to indicate user change in sso process to pass username and pw
        /// </summary>
        public bool IsUserChanged
        {
            get { return isUserChanged; }
            set
            {
                if (isUserChanged != value)
                {
                    isUserChanged = value;
                    RaisePropertyChanged("IsUserChanged");
                }
            }
        }
        /// <summary>
        /// This is used to control the visibility of the ClonePopup.
        /// </summary>
        public bool IsCloneBackupVisible
        {
            get { return isCloneBackupVisible; }
            set
            {
                if (isCloneBackupVisible != value)
                {
                    isCloneBackupVisible = value;
                    RaisePropertyChanged("IsCloneBackupVisible");
                }
            }
        }
        /// <summary>
        /// This is used to control the visibility of the C2C Backup popup.
        /// </summary>
        public bool IsC2CVisible
        {
            get { return isC2CVisible; }
            set
            {
                if (isC2CVisible != value)
                {
                    isC2CVisible = value;
                    RaisePropertyChanged("IsC2CVisible");
                }
            }
        }
        /// <summary>
        /// This is used to track the percentage of the restore and accordingly the progress bar in Restore tab can be updated.
        /// </summary>
        public int RestorePercentage
        {
            get { return restorePercentage; }
            set
            {
                if(restorePercentage != value)
                {
                    restorePercentage = value;
                    // Backup progress takes precedence on the taskbar. A restore only drives it
                    // while no backup progress line is shown.
                    if (!IsBackupProgress) // no backup progress shown, so the taskbar follows the restore
                    {
                        TaskBarProgressPercentage = Convert.ToDouble(value);
                        TaskBarProgressState = value;
                    }
                    // A negative percentage means no restore is running. Otherwise the progress
                    // line is shown only when the user is on another tab, since the Restore tab
                    // shows its own progress.
                    if (restorePercentage >= 0)
                    {
                        IsRestoreProgress = !IsRestoreTabSelected;
                    }
                    else
                    {
                        IsRestoreProgress = false;
                    }
                    RaisePropertyChanged("RestorePercentage");
                }
            }
        }

        public double TaskBarProgressPercentage
        {
            get { return taskBarProgressPercentage; }
            set 
            { 
                // The check compares the incoming percentage with the stored fraction, so it
                // rarely finds them equal and usually raises the change.
                if(taskBarProgressPercentage != value)
                {
                    // The incoming value is a percentage (0 to 100) and is stored as a fraction
                    // for the taskbar, e.g. 45 is stored as 0.45. A negative percentage gives a
                    // negative fraction.
                    taskBarProgressPercentage = value/100.0;
                    RaisePropertyChanged(nameof(TaskBarProgressPercentage));
                }
            }
        }

        public int TaskBarProgressState
        {
            get { return taskBarProgressState; }
            set
            {
                if(taskBarProgressState != value)
                {
                    // -1 clears the taskbar state only when neither backup nor restore is running,
                    // i.e. both percentages are below zero. Otherwise the previous state is kept
                    // so a finished restore cannot blank an active backup.
                    if(value == -1)
                    {
                        taskBarProgressState = (BackupPercentage < 0 && RestorePercentage < 0) ? value : taskBarProgressState;
                    }
                    else
                    {
                        taskBarProgressState = value;
                    }
                    // This is raised even when a -1 was ignored and the stored state did not
                    // change.
                    RaisePropertyChanged(nameof(TaskBarProgressState));
                }
            }
        }


        /// <summary>
        /// This is used to track the percentage of the backup and accordingly the progress bar in Backup tab can be updated.
        /// </summary>
        public int BackupPercentage
        {
            get { return backupPercentage; }
            set
            {
                if (backupPercentage != value)
                {
                    backupPercentage = value;
                    // Backup always drives the taskbar. Restore only does so when no backup
                    // progress is shown.
                    TaskBarProgressPercentage = Convert.ToDouble(value);
                    TaskBarProgressState = value;
                    if (backupPercentage >= 0)
                    {
                        // On the Backup tab the line is shown only if the tab's own progress view
                        // is hidden. On any other tab it is shown whenever a backup runs.
                        IsBackupProgress = IsBackupTabSelected ? !ViewModelService.Instance.IsBackupProgressVisible : !IsBackupTabSelected;
                    }
                    else
                    {
                        IsBackupProgress = false;
                    }
                    RaisePropertyChanged("BackupPercentage");
                }
            }
        }

        /// <summary>
        /// This is used to control the visibility of the progress line in Restore tab.
        /// </summary>
        public bool IsRestoreProgress
        {
            get
            {
                return isRestoreProgress;
            }
            set
            {
                if (isRestoreProgress != value)
                {
                    isRestoreProgress = value;
                    // A request to show the line is honoured only after login has succeeded. The
                    // change check runs before this mask, so a true can end up stored as false and
                    // still raise a notification.
                    if (isRestoreProgress)
                    {
                        isRestoreProgress = IsLoginSuccessful && isRestoreProgress;
                    }
                    RaisePropertyChanged("IsRestoreProgress");
                }
            }
        }
        /// <summary>
        /// This is used to control the visibility of the Progress line in Backup tab.
        /// </summary>
        public bool IsBackupProgress
        {
            get { return isBackupProgress; }
            set
            {
                if (isBackupProgress != value)
                {
                    isBackupProgress = value;
                    // As with restore, the backup line can only be shown once login has succeeded.
                    if (isBackupProgress)
                    {
                        isBackupProgress = IsLoginSuccessful && isBackupProgress;
                    }
                    RaisePropertyChanged("IsBackupProgress");
                }
            }
        }
        /// <summary>
        /// This is used to control the visibility of the Remember me button under Normal login.
        /// </summary>
        public bool IsRememberMeChecked
        {
            get { return isRememberMeChecked; }
            set
            {
                if (isRememberMeChecked != value)
                {
                    isRememberMeChecked = value;
                    // Unchecking Remember me runs SetRememberMeCheckedFalse. Checking it does
                    // nothing beyond the notification.
                    if (isRememberMeChecked == false)
                    {
                        SetRememberMeCheckedFalse();
                    }
                    RaisePropertyChanged("IsRememberMeChecked");
                }
            }
        }
        /// <summary>
        /// This is used to control SSOLogin.
        /// </summary>

        public bool IsSSOVisible
        {
            get { return isSSOVisible; }
            set
            {
                if (isSSOVisible != value)
                {
                    isSSOVisible = value;
                    RaisePropertyChanged("IsSSOVisible");
                }
            }
        }
        /// <summary>
        /// This is used to indicate if a update is available for the current version installed in user's system.
        /// </summary>
        public bool IsUpgradeButtonVisible
        {
            get
            {
                return isUpgradeButtonVisible;
            }
            set
            {
                isUpgradeButtonVisible = value;
                RaisePropertyChanged(nameof(IsUpgradeButtonVisible));
            }
        }
        /// <summary>
        /// This variable is used to store the value that user enter in UserName text area.
        /// </summary>
        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                if (userName != value)
                {
                    userName = value?.Trim();
                    RaisePropertyChanged(nameof(UserName));
                    // This is to Hide Already Existin Error Messages when User Input Changes.
                    HideAllErrorMessages();
                }
                // This runs even when the value did not change, so setting an empty name again
                // still moves focus back to the user name box. A null name does not move the
                // focus.
                if (UserName == "")
                {
                    FocusUserNameNonSSO();
                }
            }
        }

        public string VersionDetails
        {
            get
            {
                return versionDetails;
            }
            set
            {
                if (versionDetails != value)
                {
                    versionDetails = value;
                    RaisePropertyChanged("VersionDetails");
                }
            }
        }

        public string VersionNumber
        {
            get
            {
                return versionNumber;
            }
            set
            {
                if (versionNumber != value)
                {
                    versionNumber = value;
                    RaisePropertyChanged("VersionNumber");
                }
            }
        }
        /// <summary>
        /// This variable is used to store Password entered in Password text field.
        /// </summary>
        public string PassWord
        {
            get
            {
                return passWord;
            }
            set
            {
                if (passWord != value)
                {
                    passWord = value;
                    RaisePropertyChanged(nameof(PassWord));
                    // This is to Hide Already Existin Error Messages when User Input Changes.
                    HideAllErrorMessages();
                }
            }
        }
        /// <summary>
        /// Used to indicate whether if a single user name have more than one user account
        /// </summary>
        public bool IsMultipleUserAccount
        {
            get
            {
                return isMultipleUserAccount;
            }
            set
            {
                if (isMultipleUserAccount != value)
                {
                    isMultipleUserAccount = value;
                    RaisePropertyChanged(nameof(IsMultipleUserAccount));
                }
            }
        }

        /// <summary>
        /// Used to populate all user account name if user has more than on user account using same user name
        /// </summary>
        public ObservableCollection<string> MultiUserAccountList
        {
            get
            {
                return multiUserAccountList;
            }
            set
            {
                if (multiUserAccountList != value)
                {
                    multiUserAccountList = value;
                    RaisePropertyChanged(nameof(MultiUserAccountList));
                }
            }
        }
        /// <summary>
        /// This is used to keep track on the user account user is selecting from a pre populated drop down in I have more than one user account option
        /// By default the first user account will be selected
        /// </summary>
        public string SelectedUser
        {
            get
            {
                return selectedUser;
            }
            set
            {
                if (selectedUser != value)
                {
                    selectedUser = value;
                    RaisePropertyChanged(nameof(SelectedUser));
                }
            }
        }

        /// <summary>
        /// This is used to control the visibilty of the Server tab.
        /// </summary>
        public bool IsServerTabSelected
        {
            get { return isServerTabSelected; }
            set
            {
                // Setting through the property always applies the restore and global-search guard.
                // Use SetServerTabSelectedState to skip it.
                ServerTabSelectedOperation(value);
            }
        }

        /// <summary>
        /// Passing checkServerRestoreDelete as false switches tabs without the in-progress warning.
        /// The Help tab uses this to return to the server grid.
        /// </summary>
        public void SetServerTabSelectedState(bool isSelected, bool checkServerRestoreDelete=true)
        {
            ServerTabSelectedOperation(isSelected,checkServerRestoreDelete);
        }
        /// <summary>
        /// This is to SET Server tab selection but we are not notifying the Viewmodel about this set because this value is set even if user not selected Server tab.
        /// if we use property it will get updated on each click
        /// </summary>
        private void ServerTabSelectedOperation(bool value, bool checkServerRestoreDelete=true)
        {
            try
            {
                //show warning if restore/server cache operation in progress
                if (checkServerRestoreDelete && !IsHelpTabSelected)
                {
                    if (ViewModelService.Instance.CheckServerRestoreProgress() || ViewModelService.Instance.CheckIfGlobalSearchInProgress(value))
                    {
                        return;
                    }
                }

                if (isServerTabSelected != value)
                {
                    isServerTabSelected = value;
                    if (isServerTabSelected)
                    {
                        ServerBackupViewModel.Instance.HideOffice365();
                        CurrentSelectedTab = SelectedTab.ServerBackupTab;
                        ViewModelService.Instance.IsSearchVisible = false;
                    }
                    RaisePropertyChanged(nameof(IsServerTabSelected));
                }
                // The server popup is reopened whenever the server tab is selected, even if the
                // selection itself did not change.
                if (IsServerTabSelected && !IsServerPopupVisible)
                {
                    IsServerPopupVisible = true;
                }
                // The server logins are reset only when the user moves to a tab other than
                // Scheduler or Help. A VMware login is kept while its progress tab is visible, so
                // a running VMware job stays reachable.
                if (!IsServerTabSelected && !IsSchedulerTabSelected && !IsHelpTabSelected)
                {
                    IsServerPopupVisible = false;
                    if (!ServerBackup.VMWare.VMWareViewModel.Instance.VMwareBackupVM.IsProgressTabVisible)
                    {
                        ServerBackupViewModel.Instance.IsVMwareLoginSuccess = false;
                    }
                    ServerBackup.SQLServer.SqlServerControlViewModel.Instance.LoginSuccess = false;
                    // If the SQL Server view is open it is closed. The cursor override is cleared
                    // on the UI thread because this method can be reached from other threads.
                    if (ServerBackupViewModel.Instance.CurrentChildViewModel is ServerBackup.SQLServer.SqlServerControlViewModel)
                    {
                        ServerBackupViewModel.Instance.CurrentChildViewModel = null;
                        Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                    }
                }
                if (!IsServerTabSelected)
                {
                    IsServerPopupVisible = false;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Used to control the visibility of the Server popup window.
        /// </summary>
        public bool IsServerPopupVisible
        {
            get { return isServerPopupVisible; }
            set
            {
                // There is no change check, so every set raises the notification and is forwarded
                // to ViewModelService.
                isServerPopupVisible = value;
                // Closing the popup reselects the last shown grid by reflection. LastSelectedTab
                // must hold the name of a public bool property of this class, such as
                // "IsBackupGridVisible".
                if (value == false && !string.IsNullOrEmpty(LastSelectedTab))
                {
                    GetType().GetProperty(LastSelectedTab).SetValue(this, true);
                }
                RaisePropertyChanged(nameof(IsServerPopupVisible));
                ViewModelService.Instance.IsServerPopupVisible = value;
            }
        }

        /// <summary>
        /// Used to control the visibility of the Server Grid.
        /// </summary>
        public bool IsServerGridVisible
        {
            get { return isServerGridVisible; }
            set
            {
                if (isServerGridVisible != value)
                {
                    // Hiding the server grid resets its controls before any other grid is touched.
                    if (!value)
                        ServerBackupViewModel.Instance.ResetControls();
                    // The other grids are hidden before this field is written, so nested setters
                    // see the old value and this grid ends up as the only one visible.
                    IsRestoreGridVisible = IsActivityLogGridVisible = IsSettingsGridVisible = IsSchedulerGridVisible = IsCloudDriveGridVisible = IsBackupGridVisible = false;
                    isServerGridVisible = value;
                    if (value)
                    {
                        // This name is what IsServerPopupVisible and IsHelpTabSelected use to
                        // restore the grid later.
                        LastSelectedTab = "IsServerGridVisible";
                    }
                    RaisePropertyChanged(nameof(IsServerGridVisible));
                }
            }
        }

        /// <summary>
        /// To Hide SyncTab from UI 
        /// </summary>
        public bool IsSyncTabHidden
        {
            get { return isSyncTabHidden; }
            set
            {
                isSyncTabHidden = value;
                RaisePropertyChanged(nameof(IsSyncTabHidden));
            }
        }

        /// <summary>
        /// This is used to control the visibility of the Help tab.
        /// </summary>
        public bool IsHelpTabSelected
        {
            get { return isHelpTabSelected; }
            set
            {
                // A tab change is refused while a server restore or a global search is in
                // progress, and the flag stays unchanged.
                if (isHelpTabSelected != value && !ViewModelService.Instance.CheckServerRestoreProgress() && !ViewModelService.Instance.CheckIfGlobalSearchInProgress(value))
                {
                    isHelpTabSelected = value;
                    if (isHelpTabSelected)
                    {
                        CurrentSelectedTab = SelectedTab.HelpTab;
                    }
                    RaisePropertyChanged(nameof(IsHelpTabSelected));
                    ViewModelService.Instance.IsSearchVisible = false;

                    // Switching Help on or off re-shows the last grid. For the server grid, the
                    // server tab is reselected without the progress guard and its popup is closed,
                    // so the grid shows without the picker.
                    if (!string.IsNullOrEmpty(LastSelectedTab))
                    {
                        GetType().GetProperty(LastSelectedTab).SetValue(this, true);
                        if (LastSelectedTab == "IsServerGridVisible")
                        {
                            SetServerTabSelectedState(true, false);
                            IsServerPopupVisible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is used to control the visibility of the Backup tab.
        /// </summary>
        public bool IsBackupTabSelected
        {
            get { return isBackupTabSelected; }
            set
            {
                // The one-shot visual-cue timer runs 20 seconds after every selection, even when
                // the Backup tab is already selected. Any pending restore cue is dropped.
                if (value)
                {
                    restoreVisualCueTimer = null;
                    backUpVisualCueTimer = new Timer(BackupCueTimerCallback, null, TimeSpan.FromSeconds(20), Timeout.InfiniteTimeSpan);
                }
                if (isBackupTabSelected != value && !ViewModelService.Instance.CheckServerRestoreProgress() && !ViewModelService.Instance.CheckIfGlobalSearchInProgress(value))
                {
                    isBackupTabSelected = value;
                    // When leaving the tab, the line is shown if a backup runs. When entering, it
                    // is shown only if the tab's own progress view is hidden.
                    IsBackupProgress = !value ? ((BackupPercentage >= 0) && !isBackupTabSelected) : ((BackupPercentage >= 0) && !ViewModelService.Instance.IsBackupProgressVisible);
                    if (value)
                    {
                        LastSelectedTab = "IsBackupGridVisible";
                        ViewModelService.Instance.IsSearchVisible = false;
                        // The search hint depends on whether the current set is an online account
                        // backup or a portable one.
                        if (ViewModelService.Instance.IsOnlineBackupSet)
                        {
                            SearchDefaultText = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_SEARCHACCOUNT");
                        }
                        else
                        {
                            SearchDefaultText = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_SEARCHPORTABLE");
                        }
                    }
                    ViewModelService.Instance.IsBackupTabSelected = value;
                    // While the server popup or Help is up, the grid is left as is so those views
                    // keep the screen.
                    if (!IsServerPopupVisible && !IsHelpTabSelected)
                    {
                        IsBackupGridVisible = IsBackupTabSelected;
                    }
                    if (isBackupTabSelected)
                    {
                        CurrentSelectedTab = SelectedTab.BackupTab;
                    }

                    RaisePropertyChanged(nameof(IsBackupTabSelected));
                }
            }
        }
        /// <summary>
        /// This is used to control the visibility of the Restore tab.
        /// </summary>
        public bool IsRestoreTabSelected
        {
            get { return isRestoreTabSelected; }
            set
            {
                if (isRestoreTabSelected != value)
                {
                    // The restore cue timer is started only on an actual change, unlike the Backup
                    // tab. The backup cue is dropped.
                    if (value)
                    {
                        backUpVisualCueTimer = null;
                        restoreVisualCueTimer = new Timer(TimerCallback, null, TimeSpan.FromSeconds(20), Timeout.InfiniteTimeSpan);
                    }
                }
                // Unlike the other tabs, only a server restore blocks this switch. A global search
                // does not.
                if (isRestoreTabSelected != value && !ViewModelService.Instance.CheckServerRestoreProgress())
                {
                    isRestoreTabSelected = value;
                    // A line is shown outside the Restore tab only while a restore is really in
                    // progress.
                    IsRestoreProgress = (RestorePercentage >= 0) && !isRestoreTabSelected && ViewModelService.Instance.IsRestoreInProgress;
                    if (value)
                    {
                        LastSelectedTab = "IsRestoreGridVisible";
                        ViewModelService.Instance.IsSearchVisible = false;
                        if (!ViewModelService.Instance.IsOnlineRestoreVisible)
                        {
                            SearchDefaultText = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_SEARCHPORTABLE");
                        }
                        else
                        {
                            SearchDefaultText = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_SEARCHACCOUNT");
                        }
                    }
                    else
                    {
                        // Leaving Restore clears the search text and closes any search results
                        // view, so returning starts from the normal restore view.
                        Instance_ResetSearchText(false);
                        if (RestoreViewModelService.Instance.RestoreVM.SearchResultHeaderVM.IsVisible)
                        {
                            RestoreViewModelService.Instance.RestoreVM.SearchResultHeaderVM_GoBackEvent();
                        }
                    }
                    ViewModelService.Instance.IsRestoreTabSelected = value;
                    if (!IsServerPopupVisible && !IsHelpTabSelected)
                    {
                        IsRestoreGridVisible = IsRestoreTabSelected;
                    }
                    if (isRestoreTabSelected)
                    {
                        CurrentSelectedTab = SelectedTab.RestoreTab;
                        // With local restore options shown, search is disabled until a backup set
                        // is chosen, and the hint asks the user to pick one.
                        if (ViewModelService.Instance.IsLocalRestoreOptionsVisible)
                        {
                            Instance().SearchDefaultText = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_SEARCHACCOUNTSELECT_BACKUPSET");
                            Instance().IsSearchTextBoxEnabled = false;
                        }
                    }
                    else
                    {
                        // The search box is re-enabled whenever Restore is left, undoing the lock
                        // above.
                        Instance().IsSearchTextBoxEnabled = true;
                    }
                    RaisePropertyChanged(nameof(IsRestoreTabSelected));
                }
            }
        }
        /// <summary>
        /// Used to control the visibility of the Restore Grid.
        /// </summary>
        public bool IsRestoreGridVisible
        {
            get { return isRestoreGridVisible; }
            set
            {
                if (isRestoreGridVisible != value)
                {
                    // Every other grid is hidden first, so at most one grid is visible.
                    IsServerGridVisible = IsActivityLogGridVisible = IsSettingsGridVisible = IsSchedulerGridVisible = IsCloudDriveGridVisible = IsBackupGridVisible = false;
                    isRestoreGridVisible = value;
                    RaisePropertyChanged(nameof(IsRestoreGridVisible));
                }
                // Showing the grid also selects its tab, unless the server popup or Help is in
                // front. This runs even when visibility did not change.
                if ((!IsServerPopupVisible && !IsHelpTabSelected) && value)
                {
                    IsRestoreTabSelected = true;
                }
            }
        }
        /// <summary>
        /// This is used to control the visibility of the Scheduler tab.
        /// </summary>
        public bool IsSchedulerTabSelected
        {
            get { return isSchedulerTabSelected; }
            set
            {
                if (isSchedulerTabSelected != value && !ViewModelService.Instance.CheckServerRestoreProgress() && !ViewModelService.Instance.CheckIfGlobalSearchInProgress(value))
                {
                    isSchedulerTabSelected = value;
                    ViewModelService.Instance.IsSchedulerTabSelected = value;
                    if (value)
                    {
                        LastSelectedTab = "IsSchedulerGridVisible";
                        ViewModelService.Instance.IsSearchVisible = false;
                    }
                    if (!IsServerPopupVisible && !IsHelpTabSelected)
                    {
                        IsSchedulerGridVisible = IsSchedulerTabSelected;
                    }

                    // The scheduler view follows the tab, and the back button setting is reset on
                    // every switch.
                    ViewModelService.Instance.SetSchedulerVisibility(value, "", false);
                    ViewModelService.Instance.UpdateSchedulerBackButtonVisibilitySettings(false);
                    if (isSchedulerTabSelected)
                    {
                        CurrentSelectedTab = SelectedTab.SchedulerTab;
                    }
                    RaisePropertyChanged(nameof(IsSchedulerTabSelected));
                }
            }
        }
        /// <summary>
        /// Used to control the visibility of the Scheduler Grid.
        /// </summary>
        public bool IsSchedulerGridVisible
        {
            get { return isSchedulerGridVisible; }
            set
            {
                if (isSchedulerGridVisible != value)
                {
                    // Every other grid is hidden first, so at most one grid is visible.
                    IsServerGridVisible = IsActivityLogGridVisible = IsSettingsGridVisible = IsBackupGridVisible = IsCloudDriveGridVisible = IsRestoreGridVisible = false;
                    isSchedulerGridVisible = value;
                    RaisePropertyChanged(nameof(IsSchedulerGridVisible));
                }
                // Showing the grid also selects the Scheduler tab, unless the server popup or Help
                // is in front.
                if ((!IsServerPopupVisible && !IsHelpTabSelected) && value)
                {
                    IsSchedulerTabSelected = true;
                }
            }
        }
        /// <summary>
        /// This is used to control the visibility of the Sync tab.
        /// </summary>
        public bool IsCloudDriveTabSelected
        {
            get { return isCloudDriveTabSelected; }
            set
            {
                // Switching is refused while a server restore or a global search is in progress.
                if (isCloudDriveTabSelected != value && !ViewModelService.Instance.CheckServerRestoreProgress() && !ViewModelService.Instance.CheckIfGlobalSearchInProgress(value))
                {
                    isCloudDriveTabSelected = value;
                    if (isCloudDriveTabSelected)
                    {
                        CurrentSelectedTab = SelectedTab.CoudDriveTab;
                    }
                    if (value)
                    {
                        LastSelectedTab = "IsCloudDriveGridVisible";
                        ViewModelService.Instance.IsSearchVisible = false;
                    }
                    ViewModelService.Instance.IsSyncTabSelected = value;
                    if (!IsServerPopupVisible && !IsHelpTabSelected)
                    {
                        IsCloudDriveGridVisible = IsCloudDriveTabSelected;
                    }
                    RaisePropertyChanged(nameof(IsCloudDriveTabSelected));
                }
            }
        }
        /// <summary>
        /// This is used to display the Sync Grid.
        /// </summary>
        public bool IsCloudDriveGridVisible
        {
            get { return isCloudDriveGridVisible; }
            set
            {
                if (isCloudDriveGridVisible != value)
                {
                    // Every other grid is hidden first, so at most one grid is visible.
                    IsServerGridVisible = IsActivityLogGridVisible = IsSettingsGridVisible = IsSchedulerGridVisible = IsBackupGridVisible = IsRestoreGridVisible = false;
                    isCloudDriveGridVisible = value;
                    RaisePropertyChanged(nameof(IsCloudDriveGridVisible));
                }
                if ((!IsServerPopupVisible && !IsHelpTabSelected) && value)
                {
                    IsCloudDriveTabSelected = true;
                }
            }
        }

        /// <summary>
        /// This is used to display the Sync Quota.
        /// </summary>
        public string CloudDriveQuota
        {
            get { return cloudDriveQuota; }
            set
            {
                cloudDriveQuota = value;
                RaisePropertyChanged(nameof(CloudDriveQuota));
            }
        }

        /// <summary>
        /// This is used to display the Sync Enabled status.
        /// </summary>
        public string CloudDriveEnabled
        {
            get { return cloudDriveEnabled; }
            set
            {
                cloudDriveEnabled = value;
                RaisePropertyChanged(nameof(CloudDriveEnabled));
            }
        }

        /// <summary>
        /// This is used to set the Sync Enabled status.
        /// </summary>
        public bool IsCloudEnabledON
        {
            get { return isCloudEnabledON; }
            set
            {
                isCloudEnabledON = value;
                RaisePropertyChanged(nameof(IsCloudEnabledON));
            }
        }
        /// <summary>
        /// This is used to set the Sync  status.
        /// </summary>
        public bool IsCloudDriveON
        {
            get { return isCloudDriveON; }
            set
            {
                isCloudDriveON = value;
                RaisePropertyChanged(nameof(IsCloudDriveON));
            }
        }


        /// <summary>
        /// This is used to control the visibility of the Backup Grid.
        /// </summary>
        public bool IsBackupGridVisible
        {
            get { return isBackupGridVisible; }
            set
            {
                if (isBackupGridVisible != value)
                {
                    // Every other grid is hidden first, so at most one grid is visible.
                    IsServerGridVisible = IsActivityLogGridVisible = IsSettingsGridVisible = IsSchedulerGridVisible = IsCloudDriveGridVisible = IsRestoreGridVisible = false;
                    isBackupGridVisible = value;
                    RaisePropertyChanged(nameof(IsBackupGridVisible));
                }
                // Showing the grid also selects the Backup tab, unless the server popup or Help is
                // in front. This restarts the backup cue timer.
                if ((!IsServerPopupVisible && !IsHelpTabSelected) && value)
                {
                    IsBackupTabSelected = true;
                }
            }
        }
        /// <summary>
        /// This is used to control the visibility of the Settings tab.
        /// </summary>
        public bool IsSettingsTabSelected
        {
            get { return isSettingsTabSelected; }
            set
            {
                // Switching is refused while a server restore or a global search is in progress.
                if (isSettingsTabSelected != value && !ViewModelService.Instance.CheckServerRestoreProgress() && !ViewModelService.Instance.CheckIfGlobalSearchInProgress(value))
                {
                    isSettingsTabSelected = value;
                    if (value)
                    {
                        LastSelectedTab = "IsSettingsGridVisible";
                        ViewModelService.Instance.IsSearchVisible = false;
                    }
                    ViewModelService.Instance.IsSettingsTabSelected = value;
                    if (!IsServerPopupVisible && !IsHelpTabSelected)
                    {
                        IsSettingsGridVisible = IsSettingsTabSelected;
                    }
                    if (isSettingsTabSelected)
                    {
                        CurrentSelectedTab = SelectedTab.SettingsTab;
                    }
                    RaisePropertyChanged(nameof(IsSettingsTabSelected));
                }
            }
        }
        #endregion

        #endregion
    }
}
