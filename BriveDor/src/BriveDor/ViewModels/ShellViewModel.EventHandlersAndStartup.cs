/*
 * Handles the main window's reactions to outside events such as network loss, Windows session and
 * clock changes, language switches, and progress and visibility notices from the shared
 * ViewModelService singleton, and turns them into bound properties for the view. OnStartup is the
 * entry point: it writes the startup profile and path files, checks for auto login, then
 * subscribes the handlers below to the singleton's events, so those handlers run only after it.
 * Logout, tab-selection and popup commands reset or switch the same flags the handlers set. Most
 * settings are read and written through INI profile calls under the app path, and most failures
 * are caught and written to the UI trace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using GarviNix;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.LoginProcess;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using BriveDor.ViewModels.ServerBackup;

using IDUserControlLib.ViewModels.MessageBoxServices;

using IDUserControlLib.ViewModels.Utility;
using Client.Utility;
using System.Windows.Controls;
using GarviNix.Utility.NetworkManager;
using System.Diagnostics;

namespace BriveDor.ViewModels
{
    public partial class ShellViewModel : BaseViewModel
    {
        #region Constructors

        /// <summary>
        /// Reads the manager's static availability flag instead of the event arguments. Going
        /// offline sets the disconnect message and shows the network popup. Coming back online only
        /// hides the popup, so the last message text stays in place.
        /// </summary>
        void NetworkManager_AvailabilityChanged(object sender, NetworkConnectionStatusChangedArgs e)
        {
            if (!GarviNix.Utility.NetworkManager.NetworkManager.IsAvailable)
            {
                NetworkAvailable = false;
                NetworkMessage = LocalizationUtility.GetLocalizationString("MSG_INTERNET_DISCONNECTED");
                IsNetworkPopupVisible = true;
            }
            else
            {
                NetworkAvailable = true;
                IsNetworkPopupVisible = false;
            }
        }
        private void ShowNoNetworkPopup()
        {
            // Invoke runs the dialog on the UI thread and blocks the calling thread until the
            // dialog returns, so this can be called from a background thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                bool networkWindowClosed = BriveDorMessageBoxForm.Show("", (PopupType)PopupType_Error.NETWORK_CONNECTIVITY);    
                // A false result from the network dialog opens the proxy server settings. A true
                // result does nothing further.
                if (!networkWindowClosed)
                {
                    OpenProxyServerCommandExecute();
                    return;
                }
            });
        }
        /// <summary>
        /// Sets the cloud drive message and both switch flags together, so bindings never see a new
        /// message with old flags.
        /// </summary>
        void UpdateShellViewModelCloudProperties(string str, bool isCloudEnabledON, bool isCloudDriveON)
        {
            CloudDriveEnabled = str;
            IsCloudEnabledON = isCloudEnabledON;
            IsCloudDriveON = isCloudDriveON;
        }
        void CloudDriveEnableCommandExecute(object o)
        {
            IsCloudDriveTabSelected = true;
            // Selects the cloud drive tab first and then asks the view to close the profile popup,
            // if any handler is attached.
            CloseProfilePopup?.Invoke(o, EventArgs.Empty);                             
        }
        private void CreateCloudDriveShortcut()
        {
            try
            {
                string sAuthVersion = string.Empty, sPlatform = string.Empty;
                // Reads the account's license and plan from the server profile. The values are
                // compared in lower case, so "BriveDor-Photos" and "Unpaid" also match.
                ObjUtil.ReadUserServerProfile(userName, "LICENSE", ref sAuthVersion);
                ObjUtil.ReadUserServerProfile(userName, "PLAN", ref sPlatform);
                // When both values match, sync is turned off: HasSyncAccount and SyncEnabled are
                // set to 0 in the per-user INI under the user's folder, and RestartSync is set to
                // 0 in the common INI.
                if (sAuthVersion.ToLowerInvariant() == "brivedor-photos" && sPlatform.ToLowerInvariant() == "unpaid")
                {
                    ObjUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + userName + "\\", IBWINSERVERINI, "Sync", "HasSyncAccount", "0");
                    ObjUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + userName + "\\", IBWINSERVERINI, "Sync", "SyncEnabled", "0");
                    ObjUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Sync", "RestartSync", "0");
                }
                else
                {
                    string sSync = string.Empty, sSyncEnabled = string.Empty;
                    ObjUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + userName + "\\", IBWINSERVERINI, "Sync", "HasSyncAccount", ref sSync);
                    ObjUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + userName + "\\", IBWINSERVERINI, "Sync", "SyncEnabled", ref sSyncEnabled);
                    // The shortcut flag is set only when both INI values are exactly "1". Any
                    // other value, including an empty one, leaves the flag as it was, because this
                    // method never sets it to false.
                    if (sSync == "1" && sSyncEnabled == "1")
                    {
                        ViewModelService.Instance.IsCreateSyncShortcut = true;
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.CreateCloudDriveShortcut: " + ex.ToString());
            }
        }
        void SystemEvents_SessionSwitch(object sender, Microsoft.Win32.SessionSwitchEventArgs e)
        {
            try
            {
                // Only unlock, logon, remote connect, console connect and remote control re-stamp
                // the profile. Lock, logoff and disconnect events are ignored.
                if (e.Reason == Microsoft.Win32.SessionSwitchReason.SessionUnlock || e.Reason == Microsoft.Win32.SessionSwitchReason.SessionLogon || e.Reason == Microsoft.Win32.SessionSwitchReason.RemoteConnect || e.Reason == Microsoft.Win32.SessionSwitchReason.ConsoleConnect || e.Reason == Microsoft.Win32.SessionSwitchReason.SessionRemoteControl)
                {
                    // A fresh GlobalOperation and Util are built so the current log, exe and app
                    // paths are used. The current profile name is then written as AppProfileUser
                    // in the common INI, marking whose session is now active.
                    var _globalOperation = new Client.Utility.GlobalOperation();
                    Util objUtil = new GarviNix.Utility.Util(_globalOperation.sLogPath, _globalOperation.sEXEPath);
                    objUtil.WriteUserProfile(_globalOperation.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AppProfileUser", _globalOperation.sprofilename);
                    objUtil = null;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("SystemEvents_SessionSwitch: " + ex.ToString());
            }
            
           
        }
		void SystemEvents_TimeChanged(object sender, EventArgs e)
        {
            try
            {
                objUtil.Write_Trace("SystemEvents TimeChanged triggered from MainUI");
                // Drops cached time zone and culture data, so later local-time conversions and
                // formatting use the new system clock and zone settings instead of stale cached
                // values.
                TimeZoneInfo.ClearCachedData();
                System.Globalization.CultureInfo.CurrentCulture.ClearCachedData();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("SystemEvents_TimeChanged MainUI: " + ex.Message);
            }
        }
        void BriveDorLogoClickCommandExecute(object o)
        {
            try
            {
                // Standard builds open the LogoClickLink resource as is. Co-brand builds append
                // the normalized product name to LogoCommonLink. In both cases nothing opens when
                // the resource is empty.
                if (!Util.IsCoBrandProduct)
                {
                    if (GarviNix.AppResource.ResourceDictionary.Resources.GetResource("LogoClickLink").Length > 0)
                        Util.OpenHelpUrl(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("LogoClickLink"));
                }
                else
                {
                    // Normalizes the product name for use in the link by lowering its case and
                    // removing spaces and hyphens, so "My Brand-X" becomes "mybrandx".
                    string sProductName = Util.ProductName.ToLower().Replace(" ", "").Replace("-", "");
                    if (!string.IsNullOrEmpty(sProductName) && GarviNix.AppResource.ResourceDictionary.Resources.GetResource("LogoCommonLink").Length > 0)
                        Util.OpenHelpUrl(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("LogoCommonLink") + sProductName);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("pic_Logo_Click: " + ex.Message);
            }
        }

        private void Flow_DirectionChanged()
        {
            try
            {
                string language = string.Empty;
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CurrentLanguage", ref language);
                // Arabic (ar-SA) and Hebrew (he-IL) switch the layout to right-to-left. Any other
                // stored value, including an empty one, gives left-to-right.
                if (language == "ar-SA" || language == "he-IL")
                {
                    IsFlowDirRightToLeft = true;
                }
                else
                {
                    IsFlowDirRightToLeft = false;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.Flow_DirectionChanged: " + ex.Message.ToString());
            }
        }

        void Application_LanguageChanged()
        {
            Client.Utility.GlobalOperation globalOperation = new Client.Utility.GlobalOperation();
            try
            {

                // Reloads every localized string the shell shows after a language switch. The
                // version text has the form label, two spaces, version, and the full details add
                // two spaces and the release date in parentheses.
                SearchDefaultText = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_SEARCHACCOUNT");
                NetworkMessage = LocalizationUtility.GetLocalizationString("MSG_INTERNET_DISCONNECTED");
                CloudDriveEnabled = LocalizationUtility.GetLocalizationString("MSG_CLOUDDRIVE_NOT_ENABLED");
                VersionNumber = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_VERSION") + "  " + Util.GetAppVersion();
                VersionDetails = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_VERSION") + "  " + Util.GetAppVersion() + "  (" + Util.GetReleaseDate() + ")";
                // The quota refresh is started and its task discarded, so this method returns
                // without waiting for the refresh to finish.
                _ = UpdateUserQuota(true);
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in Application_LanguageChanged : " + ex.Message);
                // A failure while switching language shuts the application down and then kills the
                // process, rather than leaving a half-translated window open.
                Application.Current.Shutdown();
                Process.GetCurrentProcess().Kill();
            }
        }
        private void SchedulerTabSelectionEventHandler(bool isSchedulerTabSelected)
        {
            IsSchedulerTabSelected = isSchedulerTabSelected;
        }

        private void CCbackupViewCommandExecute()
        {
            try
            {
                // Does nothing while a server restore is running, so the backup view cannot be
                // opened over an active restore.
                if (ViewModelService.Instance.CheckServerRestoreProgress())
                    return;
                ServerBackupViewModel.Instance.CCbackupViewCommandExecute();
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.CCbackupViewCommandExecute: " + ex.Message.ToString());
            }
        }

        private void GWorkspaceCommandExecute()
        {
            try
            {
                objUtil.Write_UITrace("Google Workspace Execution. ");
                // Both workspace commands share WorkspaceLogin and differ only in the provider key
                // passed to it.
                WorkspaceLogin("gsuite");
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.GWorkspaceCommandExecute: " + ex.Message.ToString());
            }
        }

        public void MS365CommandExecute()
        {
            try
            {
                objUtil.Write_UITrace("Microsoft 365 Execution. ");
                WorkspaceLogin("ms365");
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.MS365CommandExecute: " + ex.Message.ToString());
            }
        }
        #endregion

        #region ProptertyDeclaration
        private string privateKey;

        private bool isNonSSOLogin;

        private bool isNormaLoginVisible;

        private bool isUserChanged;

        private object lockUpgradeObj = new object();

        private bool isUpgradeVisible;

        private string userQuota;

        private string quotaPercent;

        private int restorePercentage;

        private double taskBarProgressPercentage;

        private int taskBarProgressState;

        private int backupPercentage;

        private string versionDetails, versionNumber;

        string LastSelectedTab = "";
        #endregion

        private string searchKeyWord;

        /// <summary>
        /// Property defined for knowing the internet availability
        /// </summary>
        private bool networkAvailable;

        private bool noTwoFAerror;

        public Hashtable Excludefolderfiles;

        public List<string> Excludepartialfile;

        public List<string> Excludepartialfolder;

        private object lockworkspaceObj = new object();

        public bool IsSaveSuccessVisible
        {
            get { return isSaveSuccessVisible; }
            set
            {
                // Raises a change notice only when the value actually changes, which avoids
                // redundant binding updates. The properties below follow the same pattern.
                if (isSaveSuccessVisible != value)
                {
                    isSaveSuccessVisible = value;
                    RaisePropertyChanged("IsSaveSuccessVisible");
                }
            }
        }

        /// <summary>
        /// Defining  network availabilty as store/activity log added
        /// </summary>
        public bool NetworkAvailable
        {
            get { return networkAvailable; }
            set
            {
                if (networkAvailable != value)
                {
                    networkAvailable = value;
                    RaisePropertyChanged("NetworkAvailable");
                }
            }
        }
        public bool IsNetworkPopupVisible
        {
            get { return isNetworkPopupVisible; }
            set
            {
                if (isNetworkPopupVisible != value)
                {
                    isNetworkPopupVisible = value;
                    RaisePropertyChanged("IsNetworkPopupVisible");
                }
            }
        }

        public void InvokeWindowMaximizeStateEvent()
        {
            try
            {
                // Invokes the normalize event only when a handler is attached. Any exception
                // thrown by a handler is swallowed.
                if (NormalizeWindowEvent != null)
                {
                    NormalizeWindowEvent();
                }
            }
            catch (Exception) { }
        }
        private void OnShowSavedMessage()
        {
            try
            {
                // Hides the network popup while the saved banner is showing, because both use the
                // same area of the window.
                IsNetworkPopupVisible = false;
                SaveMessage = LocalizationUtility.GetLocalizationString("MSG_CHANGES_SAVED");
                IsSaveSuccessVisible = true;
                // A DispatcherTimer ticks on the UI thread that created it, so the lambda can set
                // bound properties directly. Each call creates its own timer, so a second save
                // within 10 seconds leaves the first timer to hide the banner early.
                DispatcherTimer timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromSeconds(10);
                timer.Tick += (sender, args) =>
                {
                    IsSaveSuccessVisible = false;
                    timer.Stop();
                    // When the banner goes away, the network popup comes back if the network is
                    // still down, restoring what the banner hid.
                    if (!NetworkAvailable)
                    {
                        IsNetworkPopupVisible = true;
                    }
                };
                timer.Start();
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.OnShowSavedMessage: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// To update the progress value on each button
        /// </summary>
        /// <param name="progressValue"></param>
        /// <remarks> Update the progress dynamically in each buttons
        /// </remarks>
        private void Instance_UpdateRestoreProgress(double progressValue)
        {
            try
            {
                // Convert.ToInt32 rounds to the nearest even integer, so 42.5 gives 42 and 43.5
                // gives 44. NaN or out-of-range values throw an OverflowException, which is logged
                // and leaves the previous percentage unchanged.
                RestorePercentage = Convert.ToInt32(progressValue);
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.Instance_UpdateRestoreProgress: " + ex.Message.ToString());
            }
        }
        private void Instance_UpdateBackupProgress(double progressValue)
        {
            try
            {
                BackupPercentage = Convert.ToInt32(progressValue);
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.Instance_UpdateBackupProgress: " + ex.Message.ToString());
            }
        }
        /// To watch the check password textbox focus
        public bool IsPriveKeyCheckPasswordBoxFocussed
        {
            get
            {
                return isPriveKeyCheckPasswordBoxFocussed;
            }
            // Unlike the properties above, this setter notifies bindings even when the value is
            // unchanged, so setting it to true again still reaches the view.
            set
            {
                isPriveKeyCheckPasswordBoxFocussed = value;
                RaisePropertyChanged("IsPriveKeyCheckPasswordBoxFocussed");
            }
        }

        public bool IsPriveKeyCheckPasswordCleared
        {
            get
            {
                return isPriveKeyCheckPasswordCleared;
            }
            set
            {
                isPriveKeyCheckPasswordCleared = value;
                RaisePropertyChanged("IsPriveKeyCheckPasswordCleared");
            }
        }

        private void CancelThirdPartySignInCommandExecute(object o)
        {
            try
            {
                // Only a Yes answer sets the shared cancel flag and makes the sign-in button
                // clickable again. Any exception from the dialog is swallowed silently.
                if (BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizationString("MSG_CANCEL_SIGNIN_POPUP"), (PopupType)PopupType_Information.SIGN_IN_CANCEL, (WindowType)WindowType_Information.NORMAL))
                {
                    ViewModelService.Instance.IsCancelThirdPartySignin = true;
                    IsSSOClickable = true;
                }
            }
            catch (Exception)
            {
            }
        }



        private void CancelSSOSignInCommandExecute(object o)
        {
            try
            {
                // On Yes, raises the SSO cancel flag for the login process and hides the cancel
                // button. A No answer leaves the sign-in running.
                if (BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizationString("MSG_CANCEL_SIGNIN_POPUP"), (PopupType)PopupType_Information.SIGN_IN_CANCEL, (WindowType)WindowType_Information.NORMAL))
                {
                    ViewModelService.Instance.IsCancelSSOSignin = true;
                    IsCancelSSOsigninVisible = false;
                }
            }
            catch (Exception)
            {
            }
        }

        private void OnStartup()
        {
            try
            {
                objUtil.Write_UITrace("Shell MAINUI Onstartup Constructor started");
                // Records the current profile name, with special characters stripped, as
                // AppProfileUser. It then writes the app data path into two files beside the exe,
                // one in Unicode and one in ASCII.
                objUtil.WriteUserProfile(AppPath + "IBCOMMON\\", "brivedor.ini", "BriveDor", "AppProfileUser", Util.StripSpecialChars(Util.GetCurrentProfilename()));
                objUtil.WriteFile(ExePath, "IBLocalAppPath.txt", AppPath, Encoding.Unicode);
                objUtil.WriteFile(ExePath, "IBLocalService.txt", AppPath, Encoding.ASCII, false);
                CheckIfAutoLoginRequired();


                // Each += adds another subscription to the singleton's events, so running
                // OnStartup twice would make each handler run twice per event.
                ViewModelService.Instance.PrivateKeyAuthenticationRequired += LoginProcess_PrivateKeyRequired;
                ViewModelService.Instance.OnlineOrLocalStatusReceived += Instance_OnlineOrLocalStatusReceived;
                ViewModelService.Instance.ResetSearchText += Instance_ResetSearchText;
                ViewModelService.Instance.SchedulerVisibleStatusReceived += Instance_SchedulerVisibleStatusReceived;
                ViewModelService.Instance.RestoreVisibleStatusReceived += Instance_RestoreVisibleStatusReceived;
                ViewModelService.Instance.UpgradeAccount += Instance_UpgradeAccount;

                ViewModelService.Instance.IsViewLogClickRaised += Instance_IsViewLogClickRaised;

                ViewModelService.Instance.LoginErrorMessageReceived += LoginError_MessageRecieved;
                ViewModelService.Instance.LogoutUser += LogoutCommandExecute;
                ViewModelService.Instance.UpdateBackupProgress += Instance_UpdateBackupProgress;
                ViewModelService.Instance.UpdateRestoreProgress += Instance_UpdateRestoreProgress;
                ViewModelService.Instance.NotifyBackupProgress += Instance_NotifyBackupProgress;
                ViewModelService.Instance.ShowQuotaUpgradeConfirmationEvent += Instance_ShowQuotaUpgradeConfirmationEvent;                
                ViewModelService.Instance.ShowLoginScreen += Instance_ShowLoginScreen;
                SearchDefaultText = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_SEARCHACCOUNT");

                // The SSO button stays clickable unless the service reports a disconnect for a
                // known user name. Either no disconnect or an empty name enables it.
                if (!ViewModelService.Instance.IsDisconnect || String.IsNullOrEmpty(this.UserName))
                    this.IsSSOClickable = true;


                VersionNumber = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_VERSION") + "  " + Util.GetAppVersion();
                VersionDetails = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_VERSION") + "  " + Util.GetAppVersion() + "  (" + Util.GetReleaseDate() + ")";               

            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.OnStartup: " + ex.Message.ToString());
            }
        }

        private void CheckAndUpdateUserLanguage()
        {
            try
            {
                string language = string.Empty;
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CurrentLanguage", ref language);
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace($"Error in ShellViewModel.CheckAndUpdateUserLanguage: {ex.Message.ToString()}");
            }
        }

        private void Instance_ShowLoginScreen()
        {
            try
            {
                ShowNonSSOCommandExecute(null);
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.Instance_ShowLoginScreen: " + ex.Message.ToString());
            }
        }

        private void Instance_NotifyBackupProgress()
        {
            try
            {
                // With a progress value of zero or more and the backup tab selected, the marker
                // shows only if the service's own progress bar is hidden. With another tab
                // selected, the expression reduces to true, so the marker shows. A negative value
                // hides it.
                if (BackupPercentage >= 0)
                {
                    IsBackupProgress = (IsBackupTabSelected)
                        ? (!ViewModelService.Instance.IsBackupProgressVisible)
                        : (!IsBackupTabSelected);
                }
                else
                {
                    IsBackupProgress = false;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.Instance_NotifyBackupProgress: " + ex.Message.ToString());
            }
        }

        private void Instance_IsViewLogClickRaised()
        {
            IsActivityLogSelected = true;
        }

        private void Instance_UpgradeAccount()
        {
            UpgradeCommandExecute();
        }

        private void Instance_ResetSearchText(bool isOnlineRestoreVisible)
        {
            // The default search hint is reset only for the online restore view. After that, an
            // open restore grid keeps its keyword, and any other view clears a non-empty keyword.
            if (isOnlineRestoreVisible)
            {
                this.SearchDefaultText = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_SEARCHACCOUNT");
            }

            if (IsRestoreGridVisible)
                return;

            if (!String.IsNullOrEmpty(SearchKeyWord))
            {
                SearchKeyWord = string.Empty;
            }
        }


        private void LogoutCommandExecute(bool isDeleted = false)
        {
            try
            {
                Utility.ApplicationClose appCloser = new Utility.ApplicationClose();
                // Logout proceeds only when the caller says the account was deleted or the user
                // confirms the disconnect. Otherwise nothing changes.
                if (isDeleted || appCloser.IsUserDisconnecting())
                {
                    objUtil.Write_UITrace("User Disconnecting : " + LoggedInUser);
                    // Closes open dialogs and marks the user logged out, both in memory and in the
                    // common INI, before the remaining UI state is reset.
                    WindowService.CloseAllOpenDialogWindows();

                    UserDetails.GetUserDetailsObj().bLogedin = false;
                    objUtil.WriteUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", "0");

                    //For Search forcefully kill service
                    RestoreViewModelService.Instance.WriteTerminateFile("search_term_" + Util.CurrentUser(GlobalOp.sAppPath) + ".txt", "3");
                    // Writes a terminate file for the search service, re-arms the quota-exceeded
                    // notice for the next session and stops server restore status.
                    ViewModelService.Instance.bShowQuotaExceed = true;
                    ViewModelService.Instance.ServerRestoreStartStopStatus(false);
                  
                    if (!String.IsNullOrEmpty(this.UserName))
                    {
                        IsItLoading = false;
                    }

                    DefaultAccountEnabled = false;
                    if (!String.IsNullOrEmpty(this.UserName))
                        IsDisconnected = true;
                    IsNonSSOLogin = true;
                    this.IsSSOClickable = false;
                    IsCancelVisible = false;
                    this.IsLoginSuccessful = false;
                    LoggedInUser = string.Empty;
                    IsUserChanged = false;
                    // Regular clients clear every tab flag through one chained assignment and
                    // forget the last tab. Thin clients run the computer-deletion check instead.
                    if (!IsThinClient)
                    {
                        IsHelpTabSelected = (IsSchedulerTabSelected = (IsActivityLogSelected = (IsSettingsTabSelected = (IsCloudDriveTabSelected = (IsRestoreTabSelected = (IsBackupTabSelected = (IsServerTabSelected = false)))))));
                        LastSelectedTab = "";
                    }
                    else
                    {
                        DeleteComputerCheckForThinClient();
                    }
                    IsCancelSSOsigninVisible = false;
                    ViewModelService.Instance.LoginStatus = false;
                    IsPrivateKeyVisible = false;
                    IsNewPrivateKeyVisible = false;
                    IsDefaultPvtKeyChecked = true; //Revert back the option to save in device
                    // The password is kept only when the user is not on a thin client, chose
                    // remember me and the account is not a Google account.
                    if (IsThinClient || !IsRememberMeChecked || readWriteLoginDetails.IsGoogleAccount(this.UserName))
                        this.PassWord = string.Empty;
                    // Notifies other view models that logout is complete before switching the
                    // window back to the login screen and focusing the password box.
                    BriveDor.ViewModels.ViewModelServices.ViewModelService.Instance.Logoutcompleted();
                    this.SetLoginScreenVisible();
                    this.FocusPasswordSSO();
                    this.PassWord = string.Empty;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.LogoutCommandExecute: " + ex.Message.ToString());
            }
        }
        private async void UserQuotaCommandExecute(object o)
        {
            try
            {
                objUtil.Write_UITrace("started UserQuota command in shell viemodel");
                 // The awaited call sits inside the try, so its exceptions are logged here instead
                 // of escaping this async void method, where they could not be caught.
                 await UpdateUserQuota(true);
                objUtil.Write_UITrace("ended UserQuota command in shell viemodel");
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.UserQuotaCommandExecute: " + ex.Message.ToString());
            }
        }


        private void Instance_SchedulerVisibleStatusReceived(bool status, string backupSetName)
        {
            // Normally the scheduler tab follows the reported status. When the service asks to
            // stay on the scheduler, the tab is forced on and the other main tabs are cleared, so
            // only it stays selected.
            if (!ViewModelService.Instance.IsStaySchedulerTabSelected)
            {
                IsSchedulerTabSelected = status;
            }
            else
            {
                IsSchedulerTabSelected = true;
                IsBackupTabSelected = IsSettingsTabSelected = IsCloudDriveTabSelected = IsRestoreTabSelected = IsHelpTabSelected = IsServerTabSelected = false;
            }

        }
        private void Instance_RestoreVisibleStatusReceived(bool status)
        {
            IsRestoreTabSelected = status;
        }

        public void ResetControls()
        {
            try
            {
                // Clears seven tab flags but leaves the help tab and the last-selected-tab record
                // unchanged.
                IsServerTabSelected = false;
                IsBackupTabSelected = false;
                IsRestoreTabSelected = false;
                IsSchedulerTabSelected = false;
                IsCloudDriveTabSelected = false;
                IsSettingsTabSelected = false;
                IsActivityLogSelected = false;
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.ResetControls: " + ex.Message.ToString());
            }
        }

        private bool ReLaunchTray(Util objUtil, bool bInstallation)
        {
            try
            {
                GlobalOperation _globalOperation = new Client.Utility.GlobalOperation();
                objUtil.Write_Trace("ReLaunchTray");
                // The tray app starts only during installation and only when a tray exe name is
                // known. It is launched from the exe folder with the "min" argument.
                if (bInstallation)
                {
                    objUtil.Write_Trace("UserDetails.strTrayExeName " + UserDetails.strTrayExeName.ToString());
                    if (!String.IsNullOrEmpty(UserDetails.strTrayExeName))
                    {
                        string sPath = _globalOperation.sEXEPath + "\\" + UserDetails.strTrayExeName;
                        objUtil.Write_Trace("Path = " + sPath);
                        Util.StartProcess(_globalOperation.sEXEPath + "\\" + UserDetails.strTrayExeName, "min");
                        objUtil.Write_Trace("finished execution ");
                    }
                }
                // Returns true whether or not a process was started. Any exception, including one
                // from the logging above, gives false.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        private void CloseSavePopupCommandExecute(object parameter)
        {
            try
            {
                // Mirrors the banner timer: the network popup comes back if offline, and the saved
                // banner is hidden at once.
                if (!NetworkAvailable) IsNetworkPopupVisible = true;
                IsSaveSuccessVisible = false;
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.CloseCommandExecute: " + ex.Message.ToString());
            }
        }
        private void UpdateQuotaAfterEnableSync()
        {
            try
            {
                // Refreshes the quota through the cloud drive quota command with a null parameter,
                // so it shows the state after sync was enabled.
                CloudDriveQuotaCommandExecute(null);
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.UpdateQuotaAfterEnableSync: " + ex.Message.ToString());
            }
        }
    }
}
