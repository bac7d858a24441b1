/*
 * Holds the bindable state and commands of the main shell window: tab and grid visibility,
 * login-screen fields, error-message flags and relay commands. Most setters compare with the
 * backing field, store the new value and raise PropertyChanged by name so WPF bindings refresh,
 * while a few cascade into other properties. Setting a grid visible clears the other grid flags
 * and also selects the matching tab, and selecting a tab mirrors back onto its grid. One shared
 * instance comes from Instance, which builds it on first call. The constructor seeds defaults,
 * reads profile ini values, subscribes to system, network, TCP and service events, wires each
 * command and starts a TCP client thread.
 */
#region USING DIRECTIVES...
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Localization;
using GarviNix.TCP;
using GarviNix.Utility;
using GarviNix.Utility.NetworkManager;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.LoginProcess;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.Commands;
using Microsoft.Win32;
using Newtonsoft.Json;
using Sync;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using static BriveDor.ViewModels.ViewModelServices.ViewModelService;
using RelayCommand = IDUserControlLib.ViewModels.Commands.RelayCommand;

#endregion USING DIRECTIVES...
namespace BriveDor.ViewModels
{
    public partial class ShellViewModel : BaseViewModel
    {
        #region UI Variables

        /// <summary>
        /// to manage whether the grid is visible or not corresponding to the tab
        /// </summary>

        public bool IsSettingsGridVisible
        {
            get
            {
                return isSettingsGridVisible;
            }
            set
            {
                // Only a real change runs this block. The other grid flags are cleared before this
                // field is stored. So if one of their setters sets this property back to false, it
                // finds the old value and stops instead of recursing. Example: going from false to
                // true, a nested false assignment sees the field still false, skips its change
                // block and, with value false, selects no tab.
                if (isSettingsGridVisible != value)
                {
                    // The chained assignment runs right to left, so IsRestoreGridVisible is
                    // cleared first and IsServerGridVisible last. Each one goes through its own
                    // setter, so any cascade in those setters also runs.
                    IsServerGridVisible = IsActivityLogGridVisible = IsSchedulerGridVisible = IsBackupGridVisible = IsCloudDriveGridVisible = IsRestoreGridVisible = false;
                    isSettingsGridVisible = value;
                    RaisePropertyChanged("IsSettingsGridVisible");
                }

                // This runs even when the value did not change. Showing the grid selects the
                // settings tab unless the server popup or the help tab is showing. Assigning false
                // never deselects the tab.
                if (!IsServerPopupVisible && !IsHelpTabSelected && value)
                    IsSettingsTabSelected = true;
            }
        }

        /// <summary>
        /// to manage whether the tabs is visible or not 
        /// </summary>
        public bool IsActivityLogSelected
        {
            get
            {
                return isActivityLogSelected;
            }
            set
            {
                if (isActivityLogSelected != value)
                {
                    // While CheckServerRestoreProgress returns true, the change is dropped: the
                    // field keeps its old value and no notification is raised.
                    if (!ViewModelService.Instance.CheckServerRestoreProgress())
                    {
                        // The field is stored before the grid cascade below. When the grid setter
                        // sets this property true again, the equality check stops it from running
                        // twice.
                        isActivityLogSelected = value;
                        if (value)
                        {
                            // Records the grid property's name as a string, the same name that
                            // IsActivityLogGridVisible raises in its notification.
                            LastSelectedTab = "IsActivityLogGridVisible";
                            ViewModelService.Instance.IsSearchVisible = false;
                        }
                        else
                        {
                            // Leaving the activity log tab resets the service's
                            // IsLastSelectBackupClicked flag. Entering the tab leaves that flag
                            // alone and hides search instead.
                            ViewModelService.Instance.IsLastSelectBackupClicked = false;
                        }
                        // The service's tab flag follows this value on both selection and
                        // deselection, so other view models reading it stay in step with this tab.
                        ViewModelService.Instance.IsActivityLogTabSelected = value;

                        // The getter reads the field stored above, so the grid takes the new
                        // value. This is skipped while the server popup or help tab is shown, and
                        // the grid then keeps whatever visibility it had.
                        if (!IsServerPopupVisible && !IsHelpTabSelected)
                            IsActivityLogGridVisible = IsActivityLogSelected;
                        // Raised after the grid cascade, so any grid notifications reach bindings
                        // before this one.
                        RaisePropertyChanged("IsActivityLogSelected");
                    }
                }
            }
        }

        public bool IsActivityLogGridVisible
        {
            get
            {
                return isActivityLogGridVisible;
            }
            set
            {
                if (isActivityLogGridVisible != value)
                {
                    // Clears every other grid flag before storing, in the same right-to-left order
                    // and with the same reason as the settings grid setter.
                    IsServerGridVisible = IsSettingsGridVisible = IsSchedulerGridVisible = IsBackupGridVisible = IsCloudDriveGridVisible = IsRestoreGridVisible = false;
                    isActivityLogGridVisible = value;
                    RaisePropertyChanged("IsActivityLogGridVisible");
                }

                // Showing the activity log grid also selects its tab, unless the server popup or
                // help tab is visible. If the tab is already selected, that setter stops at its
                // equality check.
                if (!IsServerPopupVisible && !IsHelpTabSelected && value)
                    IsActivityLogSelected = true;
            }
        }

        public bool IsPrivateKeyVisible
        {
            get { return isPrivateKeyVisible; }
            set
            {
                // CheckForPrivateKeyAttempts runs on every true assignment, even when the key is
                // already visible, and it runs before the field changes.
                if (value == true)
                {
                    CheckForPrivateKeyAttempts();
                }
                if (isPrivateKeyVisible != value)
                {
                    isPrivateKeyVisible = value;
                    RaisePropertyChanged("IsPrivateKeyVisible");
                }
            }
        }

        public bool IsPrivateKeyConfiguration
        {
            get { return isPrivateKeyConfiguration; }
            set
            {
                // There is no equality check here, so every assignment raises a notification, even
                // when the value is the same.
                isPrivateKeyConfiguration = value;
                RaisePropertyChanged("IsPrivateKeyConfiguration");
            }
        }

        public bool IsNewPrivateKeyVisible
        {
            get { return isNewPrivateKeyVisible; }
            set
            {
                if (isNewPrivateKeyVisible != value)
                {
                    isNewPrivateKeyVisible = value;
                    RaisePropertyChanged("IsNewPrivateKeyVisible");
                }
            }
        }

        /// <summary>
        /// Placeholder text for the search box. It is raised only when the string actually differs.
        /// </summary>
        public string SearchDefaultText
        {
            get
            {
                return searchDefaultText;
            }
            set
            {
                if (searchDefaultText != value)
                {
                    searchDefaultText = value;
                    RaisePropertyChanged("SearchDefaultText");
                }
            }
        }

        public bool IsSearchTextBoxEnabled
        {
            get
            {
                return isSearchTextBoxEnabled;
            }
            set
            {
                // Assigned and raised without comparison, so repeated assignments of the same
                // value still notify.
                isSearchTextBoxEnabled = value;
                RaisePropertyChanged("IsSearchTextBoxEnabled");
            }
        }

        /// <summary>
        /// To view the IDriver Version in Footer
        /// </summary>
        public string BrivedorAppVersion
        {
            get
            {
                return brivedorAppVersion;
            }
            set
            {
                // The constructor fills this once from Util.GetAppVersion. An identical later
                // value raises nothing.
                if (brivedorAppVersion != value)
                {
                    brivedorAppVersion = value;
                    RaisePropertyChanged("BrivedorAppVersion");
                }
            }
        }

        public string SaveMessage
        {
            get
            {
                return saveMessage;
            }
            set
            {
                if (saveMessage != value)
                {
                    saveMessage = value;
                    RaisePropertyChanged("SaveMessage");
                }
            }
        }

        public string NetworkMessage
        {
            get
            {
                return networkMessage;
            }
            set
            {
                // The string compare is by value, so assigning an equal message raises no
                // notification and leaves the bound text unchanged.
                if (networkMessage != value)
                {
                    networkMessage = value;
                    RaisePropertyChanged("NetworkMessage");
                }
            }
        }
        public bool IsSSOClickable
        {
            get
            {
                return isSSOClickable;
            }
            set
            {
                if (isSSOClickable != value)
                {
                    isSSOClickable = value;
                    RaisePropertyChanged("IsSSOClickable");
                }
            }
        }

        #endregion UI Variables...

        #region LOGIN DETAILS

        /// <summary>
        /// For Read/Write of Login details
        /// </summary>
        /// returns Login details
        public ReadWriteLoginDetails ReadWriteLoginDetails
        {
            get
            {
                // The helper is created on the first read and that same object is returned on
                // every later read. No setter exists, so it cannot be swapped from outside.
                if (readWriteLoginDetails == null)
                    readWriteLoginDetails = new ReadWriteLoginDetails();
                return readWriteLoginDetails;
            }
        }
        #endregion Login Variables

        #region COMMON PROPERTIES
        /// <summary>
        /// to manage the textbox value of the private key for further validation
        /// </summary>
        public string PrivateKey
        {
            get
            {
                return privateKey;
            }
            set
            {
                if (privateKey != value)
                {
                    // The field is stored and the change raised before the errors are hidden, so
                    // bindings see the new key first.
                    privateKey = value;
                    RaisePropertyChanged("PrivateKey");
                    // Any edit to the key text clears every shown error message, so an error from
                    // an earlier validation does not stay on screen while the user types.
                    HideAllErrorMessages();
                }
            }
        }

        //to manage the visibility of cancel button and to use with login and settings
        public bool IsCancelVisible
        {
            get
            {
                return isCancelVisible;
            }
            set
            {
                if (isCancelVisible != value)
                {
                    isCancelVisible = value;
                    RaisePropertyChanged("IsCancelVisible");
                }
            }
        }

        public bool IsThinClient
        {
            get
            {
                return isThinClient;
            }
            set
            {
                // Seeded in the constructor from Util.IsThinClient. Later writes notify only when
                // the value flips.
                if (isThinClient != value)
                {
                    isThinClient = value;
                    RaisePropertyChanged("IsThinClient");
                }
            }
        }

        public bool IsCancelThirdPartysigninVisible
        {
            get
            {
                return isCancelThirdPartysigninVisible;
            }
            set
            {
                if (isCancelThirdPartysigninVisible != value)
                {
                    isCancelThirdPartysigninVisible = value;
                    RaisePropertyChanged("IsCancelThirdPartysigninVisible");
                }
            }
        }

        public bool IsCancelSSOsigninVisible
        {
            get
            {
                return isCancelSSOsigninVisible;
            }
            set
            {
                if (isCancelSSOsigninVisible != value)
                {
                    isCancelSSOsigninVisible = value;
                    RaisePropertyChanged("IsCancelSSOsigninVisible");
                }
            }
        }

        /// <summary>
        /// Over Log Search
        /// </summary>
        public string SearchKeyWord
        {
            get { return searchKeyWord; }
            set
            {
                if (searchKeyWord != value)
                {
                    searchKeyWord = value;
                    RaisePropertyChanged("SearchKeyWord");
                }
            }
        }

        public bool DefaultAccountEnabled
        {
            get { return defaultAccountEnabled; }
            set
            {
                // Stored and raised without comparison, so setting the same value again still
                // notifies.
                defaultAccountEnabled = value;
                RaisePropertyChanged("DefaultAccountEnabled");
            }
        }
        #endregion

        #region ERROR MESSAGES
        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                if (errorMessage != value)
                {
                    errorMessage = value;
                    RaisePropertyChanged("ErrorMessage");
                }
            }
        }

        /// <summary>
        /// This is the general error flag. The numbered flags below run from 0 to 8 and each raises
        /// its own notification name, and all follow the same change-only pattern.
        /// </summary>
        public bool ErrorMessageVisible
        {
            get { return _ErrorMessageVisible; }
            set
            {
                if (_ErrorMessageVisible != value)
                {
                    _ErrorMessageVisible = value;
                    RaisePropertyChanged("ErrorMessageVisible");
                }
            }
        }
        public bool ErrorMessage1Visible
        {
            get { return _ErrorMessage1Visible; }
            set
            {
                if (_ErrorMessage1Visible != value)
                {
                    _ErrorMessage1Visible = value;
                    RaisePropertyChanged("ErrorMessage1Visible");
                }
            }
        }
        public bool ErrorMessage2Visible
        {
            get { return _ErrorMessage2Visible; }
            set
            {
                if (_ErrorMessage2Visible != value)
                {
                    _ErrorMessage2Visible = value;
                    RaisePropertyChanged("ErrorMessage2Visible");
                }
            }
        }
        public bool ErrorMessage3Visible
        {
            get { return _ErrorMessage3Visible; }
            set
            {
                if (_ErrorMessage3Visible != value)
                {
                    _ErrorMessage3Visible = value;
                    RaisePropertyChanged("ErrorMessage3Visible");
                }
            }
        }
        public bool ErrorMessage0Visible
        {
            get { return _ErrorMessage0Visible; }
            set
            {
                if (_ErrorMessage0Visible != value)
                {
                    _ErrorMessage0Visible = value;
                    RaisePropertyChanged("ErrorMessage0Visible");
                }
            }
        }
        public bool ErrorMessage4Visible
        {
            get { return _ErrorMessage4Visible; }
            set
            {
                if (_ErrorMessage4Visible != value)
                {
                    _ErrorMessage4Visible = value;
                    RaisePropertyChanged("ErrorMessage4Visible");
                }
            }
        }
        public bool ErrorMessage7Visible
        {
            get { return _ErrorMessage7Visible; }
            set
            {
                if (_ErrorMessage7Visible != value)
                {
                    _ErrorMessage7Visible = value;
                    RaisePropertyChanged("ErrorMessage7Visible");
                }
            }
        }
        public bool ErrorMessage8Visible
        {
            get { return _ErrorMessage8Visible; }
            set
            {
                if (_ErrorMessage8Visible != value)
                {
                    _ErrorMessage8Visible = value;
                    RaisePropertyChanged("ErrorMessage8Visible");
                }
            }
        }
        public bool ErrorMessage5Visible
        {
            get { return _ErrorMessage5Visible; }
            set
            {
                if (_ErrorMessage5Visible != value)
                {
                    _ErrorMessage5Visible = value;
                    RaisePropertyChanged("ErrorMessage5Visible");
                }
            }
        }

        public bool ErrorMessage6Visible
        {
            get { return _ErrorMessage6Visible; }
            set
            {
                if (_ErrorMessage6Visible != value)
                {
                    _ErrorMessage6Visible = value;
                    RaisePropertyChanged("ErrorMessage6Visible");
                }
            }
        }
        public int ErrorMessageHeight
        {
            get { return _ErrorMessageHeight; }
            set
            {
                // A height value bound as an int. It notifies only when the number changes.
                if (_ErrorMessageHeight != value)
                {
                    _ErrorMessageHeight = value;
                    RaisePropertyChanged("ErrorMessageHeight");
                }
            }
        }

        public string ErrorMessageforCancel
        {
            get
            {
                return errorMessageforCancel;
            }
            set
            {
                if (errorMessageforCancel != value)
                {
                    errorMessageforCancel = value;
                    RaisePropertyChanged("ErrorMessageforCancel");
                }
            }
        }

        #endregion ERROR MESSAGES

        #region LOGIN PAGE PROPERTIES

        /// <summary>
        /// to manage the textbox value of the Confirm private key for further validation during login
        /// </summary>
        public string ConfirmPrivateKey
        {
            get
            {
                return confirmPrivateKey;
            }
            set
            {
                if (confirmPrivateKey != value)
                {
                    confirmPrivateKey = value;
                    RaisePropertyChanged("ConfirmPrivateKey");
                    // As with PrivateKey, editing the confirmation text hides all error messages
                    // after the change is raised.
                    HideAllErrorMessages();
                }
            }
        }

        /// <summary>
        /// Check if user has clicked on use default private key option in login screen
        /// </summary>
        public bool IsDefaultPvtKeyChecked
        {
            get { return isDefaultPvtKeyChecked; }
            set
            {
                if (isDefaultPvtKeyChecked != value)
                {
                    isDefaultPvtKeyChecked = value;
                    // Only checking the default-key option clears the error text, and only when
                    // some text is present. Unchecking it leaves any existing error shown.
                    if (value == true && !string.IsNullOrEmpty(ErrorMessage))
                        ErrorMessage = "";
                    RaisePropertyChanged("IsDefaultPvtKeyChecked");
                }
            }
        }

        /// <summary>
        /// Check if user has clicked on use my own private key option in login screen
        /// </summary>
        public bool IsPvtKeyChecked
        {
            get { return isPvtKeyChecked; }
            set
            {
                // No equality check: every assignment raises, even when the value is unchanged.
                isPvtKeyChecked = value;
                RaisePropertyChanged("IsPvtKeyChecked");
            }
        }

        /// <summary>
        /// For focussing on username textbox
        /// </summary>
        public bool IsUserNameFocussed
        {
            get { return isUserNameFocussed; }
            set
            {
                // Raised on every assignment, so setting true again still notifies, which a focus
                // binding can use to request focus again.
                isUserNameFocussed = value;
                RaisePropertyChanged("IsUserNameFocussed");
            }
        }
        public bool IsSSOUserNameFocussed
        {
            get { return isSSOUserNameFocussed; }
            set
            {
                isSSOUserNameFocussed = value;
                RaisePropertyChanged("IsSSOUserNameFocussed");
            }
        }

        public bool IsSSOPasswordFocussed
        {
            get { return isSSOPasswordFocussed; }
            set
            {
                isSSOPasswordFocussed = value;
                RaisePropertyChanged("IsSSOPasswordFocussed");
            }
        }
        /// <summary>
        /// focusing on textbox, when login button is clicked
        /// </summary>
        public bool IsConfirmPasswordBoxFocussed
        {
            get { return isConfirmPasswordBoxFocussed; }
            set
            {
                isConfirmPasswordBoxFocussed = value;
                RaisePropertyChanged("IsConfirmPasswordBoxFocussed");
            }
        }
        #endregion

        public bool IsCobrand
        {
            get { return isCobrand; }
            set
            {
                // Set in the constructor from Util.IsCoBrandProduct, and every assignment
                // notifies.
                isCobrand = value;
                RaisePropertyChanged("IsCobrand");
            }
        }
        #region BUTTON COMMANDS
        /// <summary>
        /// open proxy server
        /// </summary>
        public RelayCommand OpenProxyServerCommand
        {
            // The commands from here down to ValidatePrivateKeyCommand have public setters. The
            // later ones have private setters. All of them are assigned in the constructor.
            get;
            set;
        }

        /// <summary>
        /// reactivate the cancelled account
        /// </summary>
        public RelayCommand ReactivateCancelledAccountCommand
        {
            get;
            set;
        }
        /// <summary>
        /// upgrade the account
        /// </summary>
        public RelayCommand UpgradeCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Built with an always-true CanExecute lambda and bound to MS365CommandExecute.
        /// </summary>
        public RelayCommand MS365Command
        {
            get;
            set;
        }

        public RelayCommand CCbackupViewCommand
        {
            get;
            set;
        }

        public RelayCommand GWorkspaceCommand
        {
            get;
            set;
        }
        /// <summary>
        /// send error report
        /// </summary>
        public RelayCommand SendErrorReportCommand
        {
            get;
            set;
        }
        /// <summary>
        /// open help
        /// </summary>
        public RelayCommand HelpCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Go to download setup page
        /// </summary>
        public RelayCommand DownloadSetupCommand
        {
            get;
            set;
        }

        /// <summary>
        /// to go to settings tab
        /// </summary>
        public RelayCommand SettingsCommand
        {
            get;
            set;
        }
        /// <summary>
        /// invokes search operation
        /// </summary>
        public RelayCommand SearchCommand
        {
            get;
            set;
        }
        /// <summary>
        /// to show the user quota details
        /// </summary>
        public RelayCommand UserQuotaCommand
        {
            get;
            set;
        }
        public RelayCommand CloudDriveQuotaCommand
        {
            get;
            set;
        }
        public RelayCommand CloudDriveEnableCommand
        {
            get;
            set;
        }
        /// <summary>
        /// call the login operations
        /// </summary>
        public RelayCommand LoginCommand
        {
            get;
            set;
        }
        /// <summary>
        /// call the logout operations
        /// </summary>
        public RelayCommand LogoutCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Change Login User credentials
        /// </summary>
        public RelayCommand ChangeUserCommand
        {
            get;
            set;
        }
        /// <summary>
        /// to redirect to forgot password page
        /// </summary>
        public RelayCommand ForgotPasswordCommand
        {
            get;
            set;
        }
        /// <summary>
        /// to  invoke the Signup Command
        /// </summary>
        public RelayCommand SignUpCommand
        {
            get;
            set;
        }
        /// <summary>
        /// Forwards its command parameter unchanged to LogoclickCommandExecute.
        /// </summary>
        public RelayCommand LogoclickCommand
        {
            get;
            set;
        }
        /// <summary>
        /// to convert the UI to SSO
        /// </summary>
        public RelayCommand ShowSSOCommand
        {
            get;
            set;
        }
        /// <summary>
        /// to convert the UI to non SSO
        /// </summary>
        public RelayCommand ShowNonSSOCommand
        {
            get;
            set;
        }
        /// <summary>
        /// validate the existing private keys
        /// </summary>
        public RelayCommand ValidatePrivateKeyCommand
        {
            get;
            set;
        }
        public RelayCommand ValidateNewPrivateKeyCommand
        {
            get;
            // The private setter means only this class can replace the command; views can only
            // read and invoke it.
            private set;
        }
        public RelayCommand CancelSearchCommand
        {
            get;
            private set;
        }
        public RelayCommand CancelThirdPartySignIn
        {
            get;
            private set;
        }
        public RelayCommand CancelSSOSignIn
        {
            get;
            private set;
        }

        /// <summary>
        /// Its execute lambda calls ThirdPartySignInCommand with the command parameter and two
        /// empty strings.
        /// </summary>
        public RelayCommand ThirdPartySignIn
        {
            get;
            private set;
        }

        public RelayCommand AddStorageCommand
        {
            get;
            private set;
        }

        public RelayCommand ManageAccountCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Video tutorials' command
        /// </summary>
        public RelayCommand VideoTutorialCommand
        {
            get;
            private set;
        }

        public RelayCommand OpenFAQCommand
        {
            get;
            private set;
        }

        public RelayCommand OpenSupportCommand
        {
            get;
            private set;
        }

        public RelayCommand LiveChatCommand
        {
            get;
            private set;
        }

        public RelayCommand TabChangeCommand
        {
            get;
            private set;
        }
        public RelayCommand SignInInfoCommand
        {
            get;
            private set;
        }

        public RelayCommand LearnMoreCommand
        {
            get;
            private set;
        }
        public RelayCommand BriveDorLogoClickCommand
        {
            get;
            private set;
        }
        #endregion BUTTON Commands

        #region SHELL VIEW MODEL DEFAULT CONSTRUCTOR
        /// <summary>
        /// singleton object of the shell view model
        /// </summary>
        public static ShellViewModel Instance(string[] args = null)
        {
            // The first call builds the instance with its args. Every later call returns that same
            // object and ignores the args it is given.
            if (instance == null)
                instance = new ShellViewModel(args);
            return instance;
        }

        /// <summary>
        /// DEFAULT CONSTRUCTOR
        /// </summary>
        public ShellViewModel(string[] args)
        {
            // Strings, lock objects and collections are seeded before any setter or event handler
            // in this constructor can read them.
            privateKey = string.Empty;
            isNonSSOLogin = true;
            isNormaLoginVisible = true;
            isUserChanged = true;
            lockUpgradeObj = new object();
            isUpgradeVisible = true;
            userQuota = string.Empty;
            quotaPercent = string.Empty;
            // The progress values for restore, taskbar and backup all start at -1 rather than 0.
            restorePercentage = -1;
            taskBarProgressPercentage = -1;
            taskBarProgressState = -1;
            backupPercentage = -1;
            versionDetails = string.Empty;
            versionNumber = string.Empty;
            LastSelectedTab = "";
            searchKeyWord = string.Empty;
            networkAvailable = true;
            noTwoFAerror = true;
            // The exclusion collections start empty: one Hashtable and two string lists.
            Excludefolderfiles = new Hashtable();
            Excludepartialfile = new List<string>();
            Excludepartialfolder = new List<string>();
            lockworkspaceObj = new object();

            // Util is built from the base path properties as they stand now, before those
            // properties are copied from CurrentUserData at the end of this constructor.
            objUtil = new Util(base.AppPath, base.ExePath, base.ProfileName);
            // The profile folder path is AppPath + IBCOMMON + "\\" + ProfileName + "\\". It is
            // created when missing, so the ini reads below have a directory to use.
            if (!Directory.Exists(base.AppPath + base.IBCOMMON + "\\" + base.ProfileName + "\\"))
            {
                Util.CreateDirStructure(base.AppPath + base.IBCOMMON + "\\" + base.ProfileName + "\\");
            }
            BrivedorAppVersion = Util.GetAppVersion();
            // Applies the current flow direction once now. The handler is subscribed for later
            // changes near the end of the constructor.
            this.Flow_DirectionChanged();
            IsLoginSuccessful = false;
            isMobileOnlyAccount = false;
            string val = string.Empty;
            string userName1 = string.Empty;
            // Reads the UserName key from the ini in the common folder under GlobalOp.sAppPath
            // into userName1. The read passes it by ref, so it stays empty if nothing is assigned.
            objUtil.ReadUserProfile(GlobalOp.sAppPath + base.IBCOMMON + "\\", base.IBWINIDRIVEINI, base.ELMERAIDRIVE, "UserName", ref userName1);
            // Reads the ISSSOACCOUNT key from the server ini inside the folder named by the
            // userName field.
            objUtil.ReadUserProfile(CurrentUserData.AppPath + ClientConstants.IBCOMMON + "\\" + userName + "\\", ClientConstants.IBWINSERVERINI, ClientConstants.ELMERAIDRIVE, "ISSSOACCOUNT", ref val);
            // Only the exact string "1" turns on the SSO view. Any other value shows the normal
            // login, and the two flags are always opposites.
            IsSSOVisible = (val == "1") ? true : false;
            IsNormaLoginVisible = !IsSSOVisible;
            string subAcc = string.Empty;
            // Reads SUBACC from the server ini of the user found above in userName1.
            base.ObjUtil.ReadUserProfile(CurrentUserData.AppPath + base.IBCOMMON + "\\" + userName1 + "\\", base.IBWINSERVERINI, base.ELMERAIDRIVE, "SUBACC", ref subAcc);
            // The value is trimmed and lower-cased before comparing, so " True " hides the upgrade
            // button, while any other text, such as "false" or "yes", shows it.
            IsUpgradeButtonVisible = !(subAcc.Trim().ToLowerInvariant() == "true");
            IsThinClient = Util.IsThinClient;
            IsDisconnected = false;
            IsUserChanged = true;
            LoggedInUser = string.Empty;
            IsItLoading = false;
            // Error flags are cleared before the default-key option is checked, so the login
            // screen starts with no errors shown.
            HideAllErrorMessages();
            // Going through the setter also clears ErrorMessage if it holds text.
            IsDefaultPvtKeyChecked = true;
            // When args is empty, IsInstallation is not assigned here. Otherwise only a first
            // argument of exactly "1" sets it true.
            if (args.Length != 0)
                IsInstallation = args[0] == "1" ? true : false;

            //This delegate will get called when any change happened in system time 
            SystemEvents.TimeChanged += new
                EventHandler(SystemEvents_TimeChanged);

            //This delegate will get called when any change happened in session switch
            SystemEvents.SessionSwitch += new SessionSwitchEventHandler(SystemEvents_SessionSwitch);

            // Network availability changes are routed to NetworkManager_AvailabilityChanged for
            // the life of this object.
            NetworkManager.AvailabilityChanged += new NetworkConnectionStatusChangedHandler(NetworkManager_AvailabilityChanged);
            #region Command Registration
            // Commands built with a second lambda report CanExecute as true unconditionally. The
            // rest pass only an execute action.
            OpenProxyServerCommand = new RelayCommand((o) =>
            {
                OpenProxyServerCommandExecute();
            }, (o) =>
            {
                return true;
            });
            UpgradeCommand = new RelayCommand((o) =>
            {
                UpgradeCommandExecute();
            }, (o) =>
             {
                 return true;
             });

            MS365Command = new RelayCommand((o) =>
            {
                MS365CommandExecute();
            }, (o) =>
              {
                  return true;
              });

            CCbackupViewCommand = new RelayCommand((o) =>
            {
                CCbackupViewCommandExecute();
            }, (o) =>
               {
                   return true;
               });

            GWorkspaceCommand = new RelayCommand((o) =>
            {
                GWorkspaceCommandExecute();
            }, (o) =>
             {
                 return true;
             });

            ReactivateCancelledAccountCommand = new RelayCommand((o) =>
            {
                ReactivateCancelledAccountCommandExecute();
            }, (o) =>
            {
                return true;
            });

            // The command parameter o is passed through to LoginCommandExecute unchanged.
            LoginCommand = new RelayCommand(
            (o) =>
            {
                LoginCommandExecute(o);
            }
            );

            ChangeUserCommand = new RelayCommand(
         (o) =>
         {
             ChangeUserCommandExecute(o);
         }
         );

            ForgotPasswordCommand = new RelayCommand(
            (o) =>
            {
                ForgotPasswordCommandExecute(o);
            }
            );

            SignUpCommand = new RelayCommand(
            (o) =>
            {
                SignUpCommandExecute(o);
            }
            );

            LogoclickCommand = new RelayCommand(
            (o) =>
            {
                LogoclickCommandExecute(o);
            }
            );
            ShowSSOCommand = new RelayCommand(
            (o) =>
            {
                ShowSSOCommandExecute(o);
            }
            );
            ShowNonSSOCommand = new RelayCommand(
            (o) =>
            {
                ShowNonSSOCommandExecute(o);
            }
            );
            HelpCommand = new RelayCommand(
                        (o) =>
                        {
                            HelpCommandExecute(o);
                        }
                        );
            DownloadSetupCommand = new RelayCommand(
          (o) =>
          {
              DownloadSetupCommandExecute(o);
          }
          );

            ValidatePrivateKeyCommand = new RelayCommand(
           (o) =>
           {
               ValidatePrivateKeyCommandExecute(o);
           }
           );
            ValidateNewPrivateKeyCommand = new RelayCommand(
           (o) =>
           {
               ValidateNewPrivateKeyCommandExecute(o);
           }
           );
            CancelSearchCommand = new RelayCommand(
            (o) =>
            {
                CancelSearchCommandExecute(o);
            }
            );

            CancelThirdPartySignIn = new RelayCommand(
               (o) =>
               {
                   CancelThirdPartySignInCommandExecute(o);
               }
               );

            CancelSSOSignIn = new RelayCommand(
               (o) =>
               {
                   CancelSSOSignInCommandExecute(o);
               }
               );

            SearchCommand = new RelayCommand(
            (o) =>
            {
                SearchCommandExecute(o);
            }, (o) =>
            {
                return true;
            }
            );

            SendErrorReportCommand = new RelayCommand((o) =>
            {
                SendErrorReportCommandExecute();
            }, (o) =>
            {
                return true;
            });

            // Logout from the UI always calls LogoutCommandExecute with false and ignores the
            // command parameter.
            LogoutCommand = new RelayCommand((o) =>
            {
                this.LogoutCommandExecute(false);
            }
            );

            UserQuotaCommand = new RelayCommand((o) =>
            {
                UserQuotaCommandExecute(o);
            }

            );
            CloudDriveQuotaCommand = new RelayCommand(
                       (o) =>
                       {
                           CloudDriveQuotaCommandExecute(o);
                       }
                       );
            CloudDriveEnableCommand = new RelayCommand(
                       (o) =>
                       {
                           CloudDriveEnableCommandExecute(o);
                       }
                       );

            AddStorageCommand = new RelayCommand(
                (o) =>
                {
                    AddStorageCommandExecute(o);
                }
                );
            ManageAccountCommand = new RelayCommand(
                (o) =>
                {
                    ManageAccountCommandExecute(o);
                }
                );

            VideoTutorialCommand = new RelayCommand((o) =>
            {
                VideoTutorialCommandExecute(o);
            }
            );

            OpenFAQCommand = new RelayCommand(
                (o) =>
                {
                    OpenFAQCommandExecute(o);
                }
                );

            OpenSupportCommand = new RelayCommand(
                (o) =>
                {
                    OpenSupportCommandExecute(o);
                }
                );

            LiveChatCommand = new RelayCommand(
                (o) =>
                {
                    LiveChatCommandExecute(o);
                }
                );

            TabChangeCommand = new RelayCommand(
                (o) =>
                {
                    TabChangeCommandExecute(o);
                }
                );
            SignInInfoCommand = new RelayCommand(
                (o) =>
                {
                    SignInInfoCommandExecute(o);
                }
                );

            LearnMoreCommand = new RelayCommand(
                (o) =>
                {
                    LearnMoreCommandExecute(o);
                }
                );
            ThirdPartySignIn = new RelayCommand(
                (o) =>
                {
                    // The command parameter is forwarded, and both string arguments are passed as
                    // empty strings.
                    ThirdPartySignInCommand(o, "", "");
                }
                );
            BriveDorLogoClickCommand = new RelayCommand(
                (o) =>
                {
                    BriveDorLogoClickCommandExecute(o);
                }
                );
            // Closes the save popup, with CanExecute always true.
            SaveGridCloseCommand = new RelayCommand((o) =>
            {
                CloseSavePopupCommandExecute(o);
            }, (o) =>
            {
                return true;
            });

            #endregion Command Registration
            // The base path properties are overwritten from CurrentUserData only here, after
            // objUtil was already built from their earlier values at the top of the constructor.
            AppPath = CurrentUserData.AppPath;
            ExePath = CurrentUserData.ExePath;
            ProfileName = CurrentUserData.ProfileName;
            // Captures the synchronization context of the thread running the constructor, for
            // later posting back to it. On a thread without one, this is null.
            uiContext = SynchronizationContext.Current;
            objUtil.Write_UITrace("Shell MAINUI Constructor started ");
            // Fills the login name autocomplete from the stored list of users who have logged in
            // before.
            AutoCompSource = ReadWriteLoginDetails.GetLoggedInUserList();
            // The user's language is checked and updated before the localization manager
            // configures itself, so it picks up that language.
            CheckAndUpdateUserLanguage();
            LocalizationResourceManager.Instance.ConfigureLocalizationLanguage();
            // CreateClient runs on its own thread so the constructor does not wait for the TCP
            // connection. A new Thread is a foreground thread by default, so it keeps the process
            // alive until CreateClient returns.
            Thread SignOutTread = new Thread(new ThreadStart(TCPClientOperations.Instance.CreateClient));
            SignOutTread.Start();
            // These handlers are attached after the client thread has started, so a
            // service-stopped or connected event raised before this line does not reach them.
            TCPClientOperations.Instance.ShowServiceStoppedMessageEvent += new TCPClientOperations.ShowServiceStoppedMessage(Instance_ShowServiceStoppedMessageEvent);
            TCPClientWrapper.Instance.clientConnected += Instance_clientConnected;
            // OnStartup runs after the TCP handlers are attached and before the service event
            // subscriptions below.
            OnStartup();
            ViewModelService.Instance.UpdateSyncQuota += UpdateQuotaAfterEnableSync;
            ViewModelService.Instance.ShowSavedMessage += OnShowSavedMessage;
            ViewModelService.Instance.ApplicationLanguageChanged += Application_LanguageChanged;
            // Blocks the constructing thread for one second. FlowDirectionChanged, scheduler tab
            // and cloud-property events raised during the pause do not reach this object.
            Thread.Sleep(1000);
            ViewModelService.Instance.FlowDirectionChanged += this.Flow_DirectionChanged;
            ViewModelService.Instance.SchedulerTabSelectionEvent += SchedulerTabSelectionEventHandler;
            ViewModelService.Instance.UpdateShellViewModelCloudPropertieEvent += UpdateShellViewModelCloudProperties;
            // Looks up the schedule term file name in the resource dictionary by the key
            // "scheduletermfile".
            SCH_TERM_FILE = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("scheduletermfile");
            CreateCloudDriveShortcut();
            IsCobrand = Util.IsCoBrandProduct ? true : false;
            // The last step hands the Util instance and true to ReLaunchTray, after every
            // subscription is in place.
            ReLaunchTray(objUtil, true);
        }
        #endregion SHELL VIEW MODEL DEFAULT CONSTRUCTOR
    }
}
