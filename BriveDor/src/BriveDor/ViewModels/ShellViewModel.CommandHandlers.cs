/*
 * Handles the shell's UI commands: opening web pages, starting or messaging a separate tray
 * process, switching login panels and tabs, and driving sign-in. Login begins in
 * CheckIfAutoLoginRequired, LoginCommandExecute or ThirdPartySignInCommand. Each checks its inputs
 * and then runs LoginNow or a login object on a background task. Private-key prompts go to
 * ValidatePrivateKeyCommandExecute or ValidateNewPrivateKeyCommandExecute, which call
 * AuthenticatePrivateKey between RegisterLoginEvents and DeRegisterLoginEvents. The handlers share
 * state through the view model's bindable properties, the ViewModelService singleton and per-user
 * INI values read through objUtil. Handlers with a try/catch only write the exception message to
 * the UI trace.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Threading;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Connect;
using GarviNix.NamedPipes;
using GarviNix.TCP;
using GarviNix.Utility;
using GarviNix.Utility.NetworkManager;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.LoginProcess;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using Newtonsoft.Json.Linq;
using ResourceDictionary = GarviNix.AppResource.ResourceDictionary;

namespace BriveDor.ViewModels
{
    public partial class ShellViewModel : BaseViewModel
    {
        /// <summary>
        /// Builds a form body with URL-encoded credentials and op_type=account, picks a host, and
        /// posts it. A reply containing SUCCESS: opens a success link built from the rest of the
        /// reply. Any other reply, or a failed post, opens the HomeLink page instead.
        /// </summary>
        private void ManageAccountCommandExecute(object o)
        {
            // The username, password and application path used below all come from this fresh
            // GlobalOperation instance.
            Client.Utility.GlobalOperation globalOp = new Client.Utility.GlobalOperation();
            String sServerIP = "";
            // sSessionGUID is never reassigned, so every HomeLink format call below receives it
            // unchanged.
            String sSessionGUID = string.Empty;

            try
            {
                // If resource Id is "1", the TomcatServerName host is used; any other value uses
                // the Server resource. This default stays unless the branch below replaces it.
                String sServerName = ResourceDictionary.Resources.GetResource("Id") == "1" ? ResourceDictionary.Resources.GetResource("TomcatServerName") : ResourceDictionary.Resources.GetResource("Server");
                // UrlEncode stops characters such as '&' or '=' in the username or password from
                // breaking the form fields apart.
                String sServerParam = ResourceDictionary.Resources.GetResource("ServerParameters") +
                        HttpUtility.UrlEncode(globalOp.sUsername) + "&pwd="
                        + HttpUtility.UrlEncode(globalOp.sPassword) + "&op_type=account";
                // Only these two application types look up a per-user server name. Every other
                // type posts to the default host chosen above.
                if (Client.Utility.UserDetails.IDRIVEAPPLICATION == Client.Constants.ApplicationType.CLOUDBACKUP || Client.Utility.UserDetails.IDRIVEAPPLICATION == Client.Constants.ApplicationType.SHADOWPROTECT)
                {
                    // Reads SERVERNAME from the user's server INI under app path + IBCOMMON + "\\"
                    // + username + "\\". The value is filled into sServerIP by ref.
                    objUtil.ReadUserProfile(globalOp.sAppPath + IBCOMMON + "\\"
                    + globalOp.sUsername + "\\", IBWINSERVERINI,
                    ELMERAIDRIVE, "SERVERNAME", ref sServerIP);

                    if (!string.IsNullOrEmpty(sServerIP))
                    {
                        if (!Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser)
                        {
                            // Both stored host names are compared in lowercase, and a match sends
                            // the post to the fixed host instead.
                            if (sServerIP.ToLowerInvariant() == "www.legacybackup.example" || sServerIP.ToLowerInvariant() == "historical.legacybackup.example")
                            {
                                sServerName = "www5.legacybackup.example";
                            }
                            else
                            {
                                // Any other stored name is used directly as the host for the post.
                                sServerName = sServerIP;
                            }
                        }
                        else
                        {
                            // Rsync users always post to the fixed host. They use the
                            // ServerParametersrsync prefix with the same encoded username,
                            // password and op_type.
                            sServerName = "www5.legacybackup.example";
                            sServerParam = ResourceDictionary.Resources.GetResource("ServerParametersrsync") +
                            HttpUtility.UrlEncode(globalOp.sUsername) + "&pwd="
                            + HttpUtility.UrlEncode(globalOp.sPassword) + "&op_type=account";
                        }
                    }
                    else
                    {
                        // With no stored server name and a non-empty HomeLink, the home page opens
                        // and nothing is posted. If HomeLink is empty, execution falls through and
                        // posts to the default host.
                        if (ResourceDictionary.Resources.GetResource("HomeLink").Length > 0)
                        {
                            Util.OpenHelpUrl(String.Format(ResourceDictionary.Resources.GetResource("HomeLink"), sSessionGUID));
                            return;
                        }
                    }
                }
                // The current proxy status is handed to HttpConnect so the post follows the user's
                // proxy setting.
                bool bProxyEnabled = globalOp.GetProxyStatus();
                string output;

                // The output is only read when ExecutePost returns true. A false result goes
                // straight to the HomeLink fallback.
                if (new HttpConnect(AppPath, ExePath).ExecutePost(sServerName, sServerParam, "", bProxyEnabled, "POST", out output))
                {
                    // Surrounding CR/LF characters are trimmed first. For example,
                    // "SUCCESS:abc\r\n" becomes "SUCCESS:abc" and then "abc" after the Replace
                    // below.
                    output = output.Trim(new char[] { '\n', '\r' });
                    if (output.Contains("SUCCESS:"))
                    {
                        // Replace removes every occurrence of the marker, and any text before the
                        // marker stays in output.
                        output = output.Replace("SUCCESS:", "");
                        if (!Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser)
                        {
                            // An empty SuccessLink resource means nothing is opened on success.
                            if (ResourceDictionary.Resources.GetResource("SuccessLink").Length > 0)
                            {
                                if (Client.Utility.UserDetails.IDRIVEAPPLICATION == Client.Constants.ApplicationType.SHADOWPROTECT)
                                {
                                    Util.OpenHelpUrl("https://" + sServerName + ResourceDictionary.Resources.GetResource("SuccessLink") + output);

                                }
                                else if (Client.Utility.UserDetails.IDRIVEAPPLICATION == Client.Constants.ApplicationType.BRIVEDOR)
                                {
                                    // Here SuccessLink is a format string: {0} receives the reply
                                    // text and {1} the language part of the chosen culture, so
                                    // "de-DE" gives "de". Other application types open nothing on
                                    // success.
                                    Util.OpenHelpUrl(String.Format(ResourceDictionary.Resources.GetResource("SuccessLink"), output, GarviNix.Localization.LocalizationResourceManager.Instance.UserChosenLanguage.Split('-')[0]));
                                }
                            }
                        }
                        else
                        {
                            // Rsync users get the reply text appended directly to
                            // SuccessLinkrsync, with no host or language inserted.
                            if (ResourceDictionary.Resources.GetResource("SuccessLinkrsync").Length > 0)
                            {
                                Util.OpenHelpUrl(ResourceDictionary.Resources.GetResource("SuccessLinkrsync") + output);
                            }
                        }
                    }
                    else
                    {
                        // A reply without the SUCCESS: marker is handled like a failed post.
                        Util.OpenHelpUrl(String.Format(ResourceDictionary.Resources.GetResource("HomeLink"), sSessionGUID));
                    }
                }
                else
                {
                    Util.OpenHelpUrl(String.Format(ResourceDictionary.Resources.GetResource("HomeLink"), sSessionGUID));
                }

            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.ManageAccountCommandExecute: " + ex.Message);
            }
        }


        private void AddStorageCommandExecute(object o)
        {
        }

        private void CancelSearchCommandExecute(object o)
        {
            ViewModelService.Instance.IsSearchVisible = false;
        }

        /// <summary>
        /// Always hides the local-restore options and trash. Only a non-empty keyword switches to
        /// the restore view and starts a search; an empty keyword just hides those two panels.
        /// </summary>
        private void SearchCommandExecute(object o)
        {
            ViewModelService.Instance.IsLocalRestoreOptionsVisible = false;
            ViewModelService.Instance.IsTrashVisible = false;
            objUtil.Write_UITrace("Started Searchcommand in ShellViewModel");
            if (!String.IsNullOrEmpty(SearchKeyWord))
            {
                // Records the current tab before the restore tab is selected, so the tab in use
                // before the search is kept in ViewModelService.
                ViewModelService.Instance.PrevSelectedTabBeforeSearch = CurrentSelectedTab;
                IsRestoreGridVisible = true;
                IsRestoreTabSelected = true;
                // SearchPath is cleared before SearchText is assigned, so the new keyword is
                // stored with an empty path.
                ViewModelService.Instance.SearchPath = String.Empty;
                ViewModelService.Instance.SearchText = SearchKeyWord;
            }
            objUtil.Write_UITrace("Ended Searchcommand in ShellViewModel");
        }

        /// <summary>
        /// Starts the tray executable with the "senderr" argument when it is not running. Otherwise
        /// it asks the running instance over TCP to show the error-report view.
        /// </summary>
        private void SendErrorReportCommandExecute()
        {
            try
            {

                Client.Utility.GlobalOperation globalOp = new Client.Utility.GlobalOperation();
                String sTrayexe = "";
                sTrayexe = "id_tray.exe";

                if (!Util.IsExeRunning("id_tray", false))
                {
                    // sEXEPath is joined to the file name with no separator added, so it must
                    // already end with one.
                    Process.Start(globalOp.sEXEPath + sTrayexe, "senderr");
                }
                else
                {
                    TCPClientOperations.Instance.SendMessage(new TCPCommand(GarviNix.TCP.Commands.LOAD_SHELLVIEW, "WM_ERR_REP"));
                }

            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.SendErrorReportCommandExecute: " + ex.Message);
            }

        }

        /// <summary>
        /// Restores the remember-me flag, username and saved password, and picks the SSO or normal
        /// panel from the user's INI. It then auto-logs in, logs out on a thin client, or just
        /// fills the username autocomplete list.
        /// </summary>
        private void CheckIfAutoLoginRequired()
        {
            try
            {
                String doRememberMe = ReadWriteLoginDetails.ReadRememberMeStatus();
                // Remember-me is on when the stored value is "1", and also when nothing is stored.
                // For example, "0" gives false and "" gives true.
                this.IsRememberMeChecked = (!string.IsNullOrEmpty(doRememberMe) && doRememberMe == "1");
                if (string.IsNullOrEmpty(doRememberMe))
                    this.IsRememberMeChecked = true;
                this.UserName = ReadWriteLoginDetails.GetUserName();
                String strUserName = this.UserName;

                // For a stored username with uppercase letters, the idwtemp file in that user's
                // folder is deleted. A failed delete is logged and does not stop the rest of the
                // check.
                if (!string.IsNullOrEmpty(strUserName) && strUserName != strUserName.ToLowerInvariant())
                {
                    try
                    {
                        if (File.Exists(this.AppPath + IBCOMMON + "\\" + this.UserName + "\\" + "idwtemp"))
                        {
                            SecureFile.Delete(this.AppPath + IBCOMMON + "\\" + this.UserName + "\\" + "idwtemp");
                        }
                    }
                    catch (Exception ex)
                    {
                        objUtil.Write_UITrace(string.Concat("Error while deleting temp file: ", ex.Message.ToString()));
                    }
                }
                // This early SSO choice is overwritten further down by the ISSSOACCOUNT value
                // whenever a username is stored.
                if (this.IsRememberMeChecked && ReadWriteLoginDetails.IsSSOAccount(this.UserName))
                {
                    this.IsSSOVisible = true;
                }

                if (!string.IsNullOrEmpty(this.UserName))
                {
                    // The saved password is restored only when remember-me is on. Otherwise
                    // PassWord keeps whatever it held.
                    if (this.IsRememberMeChecked)
                    {
                        this.PassWord = ReadWriteLoginDetails.GetPassword(this.UserName);
                    }
                    string strIsSSOAccount = string.Empty;
                    string strIniUserName = string.Empty;
                    string strRemoteLogout = string.Empty;

                    if (string.IsNullOrEmpty(strIniUserName))
                    {
                        objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strIniUserName);
                    }
                    objUtil.ReadUserProfile(CurrentUserData.AppPath + @"IBCOMMON\" + userName + "\\", ClientConstants.IBWINSERVERINI, ClientConstants.ELMERAIDRIVE, "ISSSOACCOUNT", ref strIsSSOAccount);
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + userName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteLogout", ref strRemoteLogout);
                    // RemoteLogout "1" wipes the restored password. It also, through the condition
                    // below, rules out auto-login.
                    if (strRemoteLogout == "1")
                    {
                        this.PassWord = string.Empty;
                    }

                    // ISSSOACCOUNT "1" shows the SSO panel and any other value shows the normal
                    // panel. Both private-key panels are hidden either way.
                    this.IsSSOVisible = strIsSSOAccount == "1";
                    this.IsNormaLoginVisible = !this.IsSSOVisible;
                    this.IsNewPrivateKeyVisible = false;
                    this.IsPrivateKeyVisible = false;

                    // On a thin client, the session is marked disconnected and logged out without
                    // any auto-login attempt.
                    if (Util.IsThinClient)
                    {
                        ViewModelService.Instance.IsDisconnect = true;
                        this.LogoutCommandExecute(false);
                    }
                    else
                    {
                        // Auto-login runs when RemoteLogout is not "1" and there is either a
                        // password or an SSO account. For example, an empty password on a non-SSO
                        // account skips it, while an empty password on an SSO account with
                        // RemoteLogout "0" calls AutoLogin.
                        if (!(string.IsNullOrEmpty(this.PassWord) && !ReadWriteLoginDetails.IsSSOAccount(this.UserName) || strRemoteLogout == "1"))
                        {
                            this.AutoLogin();
                        }
                        else
                        {
                            this.AutoCompSource = ReadWriteLoginDetails.GetLoggedInUserList();
                            // With no password, remember-me on, and
                            // DeleteComputerCheckForThinClient returning true, the session is
                            // disconnected and logged out like the thin-client case.
                            if (string.IsNullOrEmpty(this.PassWord) && this.IsRememberMeChecked && this.DeleteComputerCheckForThinClient())
                            {
                                ViewModelService.Instance.IsDisconnect = true;
                                this.LogoutCommandExecute(false);
                            }
                        }
                    }
                }
                else
                {
                    // With no stored username, only the list of previously logged-in users is
                    // loaded for autocomplete.
                    this.AutoCompSource = ReadWriteLoginDetails.GetLoggedInUserList();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace(string.Concat("Error in ShellViewModel.CheckIfAutoLoginRequired: ", ex.Message.ToString()));
            }
        }

        /// <summary>
        /// Switches the login screen to the private-key entry panel with a verification-failed
        /// message. It stops the loading indicator and hides the SSO, normal and new-key panels.
        /// </summary>
        private void LoginProcess_PrivateKeyRequired()
        {
            ErrorMessage = LocalizationUtility.GetLocalizedMessage("MSG_PVTKEYVERIFICATIONFAILED");
            IsBackupTabSelected = false;
            IsNormaLoginVisible = false;
            IsItLoading = false;
            DefaultAccountEnabled = true;
            IsLoginSuccessful = false;
            IsPrivateKeyVisible = true;
            IsSSOVisible = false;
            IsNormaLoginVisible = false;
            IsNewPrivateKeyVisible = false;
            IsPrivateKeyConfiguration = false;
            IsDefaultPvtKeyChecked = false;
        }

        protected void ReactivateCancelledAccountCommandExecute()
        {
            try
            {
                // The trimmed username is appended to ReActivateLink. A null UserName throws here
                // and is only logged.
                Util.OpenHelpUrl(ResourceDictionary.Resources.GetResource("ReActivateLink") + UserName.Trim());
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.ReactivateCancelledAccountCommandExecute" + ex.Message);
            }
        }

        /// <summary>
        /// Works like the error-report handler: it starts the tray executable with "proxytab", or
        /// sends a PREF command to the running instance over TCP.
        /// </summary>
        protected void OpenProxyServerCommandExecute()
        {
            try
            {

                Client.Utility.GlobalOperation globalOp = new Client.Utility.GlobalOperation();
                String sTrayexe = "";
                sTrayexe = "id_tray.exe";
                if (!Util.IsExeRunning(sTrayexe, false))
                {
                    Process.Start(globalOp.sEXEPath + sTrayexe, "proxytab");
                }
                else
                {
                    TCPClientOperations.Instance.SendMessage(new TCPCommand(GarviNix.TCP.Commands.PREF, "WM_PREF"));
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.SendErrorReportCommandExecute: " + ex.Message);
            }
        }

        private void HelpCommandExecute(object o)
        {
            Util.OpenHelpUrl("https://www.backupvendor.example/help/Windows/default");
        }

        private void DownloadSetupCommandExecute(object o)
        {
            // Unlike the other link handlers, this passes the URL straight to Process.Start
            // instead of Util.OpenHelpUrl.
            Process.Start("http://www.backupvendor.example/downloads/BackupSetup.exe");
        }

        private void VideoTutorialCommandExecute(object o)
        {
            Util.OpenHelpUrl("https://www.backupvendor.example/videos");
        }

        private void LiveChatCommandExecute(object o)
        {
            Util.OpenHelpUrl("https://www.backupvendor.example/livechat");
        }

        private void OpenSupportCommandExecute(object o)
        {
            Util.OpenHelpUrl("https://www.backupvendor.example/support");
        }
        /// <summary>
        /// Moves one tab back or forward by the integer value of SelectedTab, then sets the
        /// matching Is...Selected flag. A step past either end matches no case, so no flag is set
        /// while CurrentSelectedTab still holds that value.
        /// </summary>
        private void TabChangeCommandExecute(object o)
        {
            var currentSeletedTab = (int)CurrentSelectedTab;
            // The test is on the exact text "true". A boxed bool true has the text "True" and
            // therefore steps forward.
            if (o.ToString() == "true")
                currentSeletedTab--;
            else
                currentSeletedTab++;
            CurrentSelectedTab = (ShellViewModel.SelectedTab)currentSeletedTab;
            switch (CurrentSelectedTab)
            {

                case SelectedTab.BackupTab:
                    IsBackupTabSelected = true;
                    break;
                case SelectedTab.RestoreTab:
                    IsRestoreTabSelected = true;
                    break;
                case SelectedTab.SchedulerTab:
                    IsSchedulerTabSelected = true;
                    break;
                case SelectedTab.CoudDriveTab:
                    IsCloudDriveTabSelected = true;
                    break;
                case SelectedTab.ServerBackupTab:
                    IsServerTabSelected = true;
                    break;
                case SelectedTab.SettingsTab:
                    IsSettingsTabSelected = true;
                    break;
                case SelectedTab.HelpTab:
                    IsHelpTabSelected = true;
                    break;
            }
        }
        private void LearnMoreCommandExecute(object o)
        {
            Util.OpenHelpUrl("https://www.backupvendor.example/help/Windows/two_step_verification");
        }
        private void SignInInfoCommandExecute(object o)
        {
            Util.OpenHelpUrl("https://www.backupvendor.example/account/login/loginForm");
        }
        private void OpenFAQCommandExecute(object o)
        {
            try
            {
                // The page opens only when both HelpURL and the OnlineHelpURL resource are
                // non-empty; otherwise nothing happens.
                if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("OnlineHelpURL")) && !string.IsNullOrEmpty(Util.HelpURL))
                {
                    Util.OpenHelpUrl(Util.HelpURL + ResourceDictionary.Resources.GetResource("OnlineHelpURL"));
                }
            }
            catch (Exception ex)
            {
                this.objUtil.Write_UITrace(string.Concat("Error in ShellViewModel.OpenFAQCommandExecute: ", ex.Message.ToString()));
            }
        }
        /// <summary>
        /// First checks the network and the service, then resets flags and validates input. It then
        /// acts on the visible panel: the normal or SSO panel runs LoginNow on a background task,
        /// and the private-key panels call their own handlers. CheckIfMachineReactivated runs only
        /// when no early return occurred.
        /// </summary>
        private async void LoginCommandExecute(object o)
        {
            try
            {
                if (!NetworkManager.IsAvailable)
                {
                    ShowNoNetworkPopup();
                    return;
                }
                if (Util.IsServiceStopped())
                {
                    Instance_ShowServiceStoppedMessageEvent();
                    return;
                }
                ViewModelService.Instance.bShowQuotaExceed = true;
                ViewModelService.Instance.IsMultiUserMessageVisible = false;
                // skipMultiAccountCheck is reset on any login object left from an earlier attempt,
                // so a new attempt never inherits a skip.
                if (null != this.LoginBaseObject)
                {
                    this.LoginBaseObject.skipMultiAccountCheck = false;
                }
                this.HideAllErrorMessages();
                // In multiple-account mode, the selected entry replaces the typed username for
                // everything below.
                this.UserName = (this.IsMultipleUserAccount ? this.SelectedUser : this.UserName);
                // A username with no password on the non-SSO panel stops here with MSG_ENTER_PWD,
                // and focus moves to the password box.
                if (!string.IsNullOrEmpty(this.UserName) && string.IsNullOrEmpty(this.PassWord) && !this.IsSSOVisible)
                {
                    this.ErrorMessageVisible = true;
                    if (string.IsNullOrEmpty(this.PassWord))
                    {
                        this.FocusPasswordSSO();
                    }
                    this.ErrorMessage = LocalizationUtility.GetLocalizedMessage("MSG_ENTER_PWD");
                    return;
                }
                else if (this.UserName.Contains("@") && !this.IsSSOVisible && !ValidateMailId(this.UserName))
                {
                    this.ErrorMessageVisible = true;
                    this.ErrorMessage = LocalizationUtility.GetLocalizedMessage("MSG_INVALID_EMAIL_ADDRESS");
                    return;
                }
                else
                {
                    this.objUtil.Write_UITrace("LoginCommandExecute Started");
                    if (this.IsNormaLoginVisible || this.IsSSOVisible)
                    {
                        // An empty username shows ErrorMessage3 and focuses the username box of
                        // whichever panel is visible.
                        if (string.IsNullOrEmpty(this.UserName))
                        {
                            this.IsCancelSSOsigninVisible = false;
                            this.ErrorMessage3Visible = true;
                            if (this.IsSSOVisible)
                            {
                                this.FocusUserNameSSO();
                                return;
                            }
                            else
                            {
                                this.FocusUserNameNonSSO();
                                return;
                            }
                        }
                        else if (!this.IsSSOVisible && string.IsNullOrEmpty(this.PassWord))
                        {
                            this.IsCancelSSOsigninVisible = false;
                            this.ErrorMessage = LocalizationUtility.GetLocalizedMessage("MSG_ENTER_PWD");
                            this.LoginError_MessageRecieved(this.ErrorMessage, "");
                            return;
                        }
                        else
                        {
                            // LoginNow runs on a thread-pool thread, so these property setters run
                            // off the UI thread. The username is lowercased and SSO sends an empty
                            // password. The await resumes afterwards, so CheckIfMachineReactivated
                            // runs after LoginNow returns.
                            await Task.Run(() =>
                            {
                                this.IsItLoading = true;
                                this.DefaultAccountEnabled = true;
                                this.UserName = (this.IsMultipleUserAccount ? this.SelectedUser : this.UserName);
                                this.PassWord = (this.IsSSOVisible ? string.Empty : this.PassWord);
                                this.IsCancelSSOsigninVisible = this.IsSSOVisible;

                                this.LoginNow(this.IsSSOVisible, this.UserName.ToLowerInvariant(), this.PassWord, false);
                                this.IsItLoading = false;
                                this.IsCancelSSOsigninVisible = false;
                            });
                        }
                    }
                    else if (this.IsNewPrivateKeyVisible)
                    {
                        this.ValidateNewPrivateKeyCommandExecute(null);
                    }
                    else if (this.IsPrivateKeyVisible)
                    {
                        this.ValidatePrivateKeyCommandExecute(null);
                    }
                }
                this.CheckIfMachineReactivated();
            }
            catch (Exception ex)
            {
                this.objUtil.Write_UITrace("Error in ShellViewModel.LoginCommandExecute: " + ex.Message.ToString());
            }
        }

        private bool ValidateMailId(String userName)
        {
            if (string.IsNullOrEmpty(userName)) return false;
            int atSymbPos = 0;
            try
            {
                atSymbPos = userName.IndexOf('@');
                if (atSymbPos == 0)
                {
                    return false;
                }
                else if (userName.Substring(atSymbPos + 1, 1) == ".")
                {
                    return false;
                }
                if (!userName.Substring(atSymbPos + 1).Contains("."))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ShellViewModel.ValidateMailId: " + ex.Message.ToString());
                return false;
            }
        }

        /// <summary>
        /// Does nothing unless the user confirms. On confirmation it shows the login screen, stops
        /// backup and restore, writes Loggedin=0 to the INI, and clears the credentials, key
        /// panels, errors and the account list.
        /// </summary>
        private void ChangeUserCommandExecute(object o)
        {
            if (BriveDorMessageBoxForm.ShowYesNoDialog(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_USER_SWITCH_WARNING"), Util.ProductName), PopupType.WARNING,WindowType.REGULAR))
            {
                objUtil.Write_UITrace("Executing Change user command. ");
                SetLoginScreenVisible();    //setting login visibility to true
                Client.Utility.GlobalOperation globalOp = new Client.Utility.GlobalOperation();
                //Stop Backups Restore here     
                ViewModelService.Instance.StopBackupAndRestore();

                objUtil.WriteUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", "0");
                UserName = string.Empty;

                PassWord = string.Empty;
                IsDisconnected = false;
                IsDefaultPvtKeyChecked = true;
                IsMultipleUserAccount = false;
                IsPrivateKeyVisible = false;
                IsNewPrivateKeyVisible = false;
                ErrorMessage = string.Empty;
                MultiUserAccountList = null;
                IsSSOClickable = true;
                IsCancelVisible = false;
                // The non-SSO username box is focused first and the SSO box second when that panel
                // is visible, so focus ends up on the visible panel.
                FocusUserNameNonSSO();
                if (IsSSOVisible)
                {
                    FocusUserNameSSO();
                }
            }
        }

        protected void ForgotPasswordCommandExecute(object o)
        {
            Util.OpenHelpUrl("https://www.backupvendor.example/account/forgotPassword/redirectPassword");
        }

        protected void SignUpCommandExecute(object o)
        {
            Util.OpenHelpUrl("https://www.backupvendor.example/account/signupPersonal");
        }

        protected void LogoclickCommandExecute(object o)
        {
            Util.OpenHelpUrl("https://www.backupvendor.example/");
        }

        private void ShowSSOCommandExecute(object o)
        {
            try
            {
                // The warning prompt appears only when the session is disconnected. Otherwise the
                // switch to SSO happens at once.
                if (!IsDisconnected || BriveDorMessageBoxForm.ShowYesNoDialog(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_USER_SWITCH_WARNING"), Util.ProductName), PopupType.WARNING, WindowType.REGULAR))
                {
                    this.IsSSOVisible = true;
                    this.IsNormaLoginVisible = false;
                    this.IsNewPrivateKeyVisible = false;
                    this.IsPrivateKeyVisible = false;
                    this.HideAllErrorMessages();
                    this.UserName = string.Empty;
                    this.IsMultipleUserAccount = false;
                    this.IsDisconnected = false;
                    FocusUserNameSSO();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.ShowSSOCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Resets all ten error-visibility flags, restores the error area height to 30 and clears
        /// both messages. Any exception is swallowed without logging.
        /// </summary>
        private void HideAllErrorMessages()
        {
            try
            {
                this.ErrorMessageVisible = false;
                this.ErrorMessage0Visible = false;
                this.ErrorMessage1Visible = false;
                this.ErrorMessage2Visible = false;
                this.ErrorMessage3Visible = false;
                this.ErrorMessage4Visible = false;
                this.ErrorMessage5Visible = false;
                this.ErrorMessage6Visible = false;
                this.ErrorMessage7Visible = false;
                this.ErrorMessage8Visible = false;
                this.ErrorMessageHeight = 30;
                this.ErrorMessage = string.Empty;
                this.ErrorMessageforCancel = string.Empty;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Returns to the plain username/password panel, ending any loading, SSO cancel,
        /// disconnected or multiple-account state. It clears the username, password and selected
        /// user.
        /// </summary>
        private void ShowNonSSOCommandExecute(object o)
        {
            this.IsItLoading = false;
            this.IsSSOVisible = false;
            this.IsCancelVisible = false;
            this.IsSSOClickable = true;
            this.IsDisconnected = false;
            this.IsMultipleUserAccount = false;
            this.MultiUserAccountList = null;
            this.IsNormaLoginVisible = true;
            this.IsNewPrivateKeyVisible = false;
            this.IsPrivateKeyVisible = false;
            this.HideAllErrorMessages();
            this.UserName = string.Empty;
            this.FocusUserNameNonSSO();
            this.PassWord = string.Empty;
            this.SelectedUser = "";
        }

        /// <summary>
        /// The key must be non-empty and at least 4 characters. AuthenticatePrivateKey then runs on
        /// a background task with the login events registered inside it. The finally block
        /// deregisters them even after an early return, when registration never happened.
        /// </summary>
        private async void ValidatePrivateKeyCommandExecute(object o)
        {
            try
            {
                //validate private key, private key shouldnot be empty
                this.ErrorMessage = String.Empty;
                IsItLoading = true;
                DefaultAccountEnabled = true;
                if (String.IsNullOrEmpty(this.PrivateKey))
                {
                    String tempErrMessage = LocalizationUtility.GetLocalizedMessage("MSG_ENTERENCRYPTIONKEY");
                    this.ErrorMessage = tempErrMessage;
                    IsItLoading = false;
                    FocusPrivateKeyPasswordBox();
                    return;
                }
                // A key of 1 to 3 characters shows the length message without moving focus. The
                // empty-key branch above does refocus the key box.
                if (this.PrivateKey.Length < 4)
                {
                    String temperrMess = LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTIONKEYCONTAIN4ORMORE");
                    this.ErrorMessage = temperrMess;
                    IsItLoading = false;
                    return;
                }
                await Task.Run(() =>
                {
                    this.RegisterLoginEvents();
                    this.AuthenticatePrivateKey(UserName.ToLowerInvariant(), this.PassWord, this.PrivateKey, "", false);
                });
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.ValidatePrivateKeyCommandExecute: " + ex.Message.ToString());
            }
            finally
            {
                DeRegisterLoginEvents();
            }
            // The cleared flag is raised around the refocus and then dropped, and this runs only
            // when validation reached the authentication step.
            IsPriveKeyCheckPasswordCleared = true;
            FocusPrivateKeyPasswordBox();
            IsPriveKeyCheckPasswordCleared = false;
        }

        /// <summary>
        /// When IsDefaultPvtKeyChecked is false, a custom key must be 6 to 255 characters with no
        /// space character. For example, a 5-character key or "abc 123" is rejected. With the
        /// default key these checks are skipped, and IsDefaultPvtKeyChecked is passed on to
        /// AuthenticatePrivateKey.
        /// </summary>
        private async void ValidateNewPrivateKeyCommandExecute(object o)
        {
            try
            {
                //validate private key, private key shouldnot be empty
                this.ErrorMessage = String.Empty;
                if (!IsDefaultPvtKeyChecked)
                {
                    if (String.IsNullOrEmpty(this.PrivateKey))
                    {
                        String tempErrMessage = LocalizationUtility.GetLocalizedMessage("MSG_ENTERENCRYPTIONKEY");
                        this.ErrorMessage = tempErrMessage;
                        IsItLoading = false;
                        return;
                    }
                    if (this.PrivateKey.Length < 6)
                    {
                        String temperrMess = LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTIONKEYCONTAIN6ORMORE");
                        this.ErrorMessage = temperrMess;
                        IsItLoading = false;
                        return;
                    }
                    if (this.PrivateKey.Length > 255)
                    {
                        String temperrMess = LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTIONKEYCONTAINUPTO255");
                        this.ErrorMessage = temperrMess;
                        IsItLoading = false;
                        return;
                    }
                    if (this.PrivateKey.Contains(" "))
                    {
                        String temperrMess = LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTIONKEYCONTAINSPACE");
                        this.ErrorMessage = temperrMess;
                        IsItLoading = false;
                        return;
                    }
                }
                // The confirmation check depends on IsPvtKeyChecked, not IsDefaultPvtKeyChecked,
                // so it runs whenever that flag is set.
                if (IsPvtKeyChecked && this.PrivateKey != this.ConfirmPrivateKey)
                {
                    String temperrMess = LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTKEYSAME");
                    this.ErrorMessage = temperrMess;
                    IsItLoading = false;
                    FocusConfPrivateKeyPasswordBox();
                    return;
                }
                await Task.Run(() =>
                {
                    this.IsItLoading = true;
                    this.DefaultAccountEnabled = true;
                    this.RegisterLoginEvents();
                    this.AuthenticatePrivateKey(UserName.ToLowerInvariant(), this.PassWord, this.PrivateKey, this.ConfirmPrivateKey, IsDefaultPvtKeyChecked);
                });
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.ValidateNewPrivateKeyCommandExecute: " + ex.Message.ToString());
            }
            finally
            {
                DeRegisterLoginEvents();
            }
        }

        /// <summary>
        /// Checks the service first, then asks for confirmation when disconnected, and only then
        /// checks the network. It builds a ThirdPartySignIn from the given credentials and the
        /// provider string in o, and runs Login(false) on a background task. Events are registered
        /// before the task starts and deregistered in finally.
        /// </summary>
        private async void ThirdPartySignInCommand(object o, string user = "", string pass = "")
        {
            try
            {
                if (Util.IsServiceStopped())
                {
                    Instance_ShowServiceStoppedMessageEvent();
                    return;
                }
                if (IsDisconnected)
                {
                    // Declining the switch warning abandons the sign-in. Accepting stops backup
                    // and restore before the current session is replaced.
                    if (BriveDorMessageBoxForm.ShowYesNoDialog(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_USER_SWITCH_WARNING"), Util.ProductName), PopupType.WARNING, WindowType.REGULAR))
                    {
                        ViewModelService.Instance.StopBackupAndRestore();
                    }
                    else
                    {
                        return;
                    }
                }
                if (!NetworkManager.IsAvailable)
                {
                    ShowNoNetworkPopup();
                    return;
                }
                ViewModelService.Instance.bShowQuotaExceed = true;
                this.IsItLoading = true;
                this.HideAllErrorMessages();
                this.UserName = user;
                this.PassWord = pass;
                this.IsDisconnected = false;
                this.LoginBaseObject = new ThirdPartySignIn(UserName, PassWord, false, (string)o);
                this.RegisterLoginEvents();
                await Task.Run(() =>
                {
                    this.IsItLoading = true;
                    this.IsCancelThirdPartysigninVisible = true;
                    this.LoginBaseObject.Login(false);
                    this.IsItLoading = false;
                    this.IsCancelThirdPartysigninVisible = false;
                });
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.ThirdPartySignInCommand: " + ex.Message.ToString());
            }
            finally
            {
                this.DeRegisterLoginEvents();
            }
        }

        private void Instance_clientConnected(object sender, EventArgs e)
        {
            // Send runs the update synchronously on the UI context, so the popup is hidden before
            // this handler returns.
            uiContext.Send(x => { IsNetworkPopupVisible = false; }, null);
        }

        private void Instance_ShowServiceStoppedMessageEvent()
        {
            try
            {
                // The message box is shown first, then the pipe client records the current service
                // state, then the network popup shows the service-failed text. Each Send blocks
                // until the UI context has run it.
                uiContext.Send(x => { BriveDorMessageBoxForm.ShowServiceStopmessage(PopupType.ADVERTISEMENT, WindowType.REGULAR); }, null);
                FileWriterPipeClient.Instance.ServiceStopped = Util.IsServiceStopped();
                uiContext.Send(x => { IsNetworkPopupVisible = true; NetworkMessage = LocalizationUtility.GetLocalizationString("MSG_TT_SERVICE_FAILED"); }, null);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ShellViewModel.Instance_ShowServiceStoppedMessageEvent " + ex.Message.ToString());
            }
        }

        public void AutoLogin()
        {
            // This DispatcherTimer overload starts right away with a zero interval at
            // ApplicationIdle priority, so Continue_AutoLogin runs once the dispatcher has
            // finished its pending work.
            new DispatcherTimer(TimeSpan.Zero, DispatcherPriority.ApplicationIdle, Continue_AutoLogin, Application.Current.Dispatcher);
        }

        /// <summary>
        /// Runs only when the IsRememberMeChecked parameter is true; this parameter hides the
        /// property of the same name. Google accounts log in as non-SSO and SSO accounts as SSO,
        /// even with an empty password. Other accounts need a password. The last argument true is
        /// passed to every LoginNow call made here.
        /// </summary>
        public void AutoLogin(Boolean IsRememberMeChecked, String userName, String password)
        {
            try
            {
                HideAllErrorMessages();
                if (!NetworkManager.IsAvailable)
                {
                    ShowNoNetworkPopup();
                    return;
                }
                if (IsRememberMeChecked)
                {
                    // A null userName makes Trim throw. The exception is caught and logged, and no
                    // login takes place.
                    if ((!string.IsNullOrEmpty(userName.Trim())) && ReadWriteLoginDetails.IsGoogleAccount(userName.Trim()))
                    {
                        this.LoginNow(false, userName, password, true);
                    }
                    else if ((!string.IsNullOrEmpty(userName.Trim())) && ReadWriteLoginDetails.IsSSOAccount(userName.Trim()))
                    {
                        this.LoginNow(true, userName, password, true);
                    }
                    else if (!string.IsNullOrEmpty(userName.Trim()) && !string.IsNullOrEmpty(password))
                    {
                        this.LoginNow(false, userName, password, true);
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.AutoLogin: " + ex.Message.ToString());
            }
        }
    }
}
