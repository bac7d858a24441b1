/*
 * Handles the shell's web-account actions, command adapters, focus toggles, key handling and quota
 * display. The upgrade and workspace actions each post the user's URL-encoded credentials and an
 * operation type to the server named in the resources, then open a browser link built from the
 * reply. Each action holds its own lock for the whole request plus one second, so repeated clicks
 * are dropped rather than queued. The quota methods first show a "calculating" text, then fetch
 * the quota, read flags from the user's profile files, and update the bound quota, percentage and
 * cloud-drive properties.
 */
#region Using

using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.Utility;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Web;
using System.Windows.Input;
using Util = GarviNix.Utility.Util;
using ZResourceDictionary = GarviNix.AppResource.ResourceDictionary;

#endregion Using

namespace BriveDor.ViewModels
{
    /// <summary>
    /// Shell View Model
    /// </summary>
    public partial class ShellViewModel : BaseViewModel
    {
        #region Constructor

        /// <summary>
        /// Static, so this one lock object is shared by every ShellViewModel instance.
        /// </summary>
        private static readonly object AdoptUpgradeWinLock = new object();

        /// <summary>
        /// Posts the credentials with op_type "upgrade". The browser link it opens depends on
        /// whether the post succeeds, on the rsync flag and on the application value.
        /// </summary>
        public void UpgradeCommandExecute()
        {
            try
            {
                // TryEnter with no timeout returns false at once when another call holds the lock,
                // so a click during a running request does nothing.
                if (Monitor.TryEnter(lockUpgradeObj))
                {
                    var global = new Client.Utility.GlobalOperation();
                    var sJSONResponceString = "";
                    var sJSONPostParameters = "";
                    var tomcatServerName = "";
                    bool isProxyNeeded = false;

                    try
                    {
                        // If the resource is empty, the server name stays "" and the post is still
                        // attempted with it.
                        if (ZResourceDictionary.Resources.GetResource("TomcatServerName").Length > 0)
                        {
                            tomcatServerName = ZResourceDictionary.Resources.GetResource("TomcatServerName").ToString();
                        }


                        // The body is built only when the ServerParameters resource is non-empty;
                        // rsync users then get the ServerParametersrsync prefix instead. UrlEncode
                        // keeps the values from breaking the form, e.g. a username "a&b" is sent
                        // as "a%26b".
                        if (ZResourceDictionary.Resources.GetResource("ServerParameters")
                            .Length > 0)
                        {
                            if (Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser)
                            {
                                sJSONPostParameters = ZResourceDictionary.Resources.GetResource("ServerParametersrsync")
    +
    HttpUtility.UrlEncode(global.sUsername) +
    "&pwd=" +
    HttpUtility.UrlEncode(global.sPassword) +
    "&op_type=" +
    "upgrade";

                            }
                            else
                            {
                                sJSONPostParameters = ZResourceDictionary.Resources.GetResource("ServerParameters")
                                     +
                                     HttpUtility.UrlEncode(global.sUsername) +
                                     "&pwd=" +
                                     HttpUtility.UrlEncode(global.sPassword) +
                                     "&op_type=" +
                                     "upgrade";
                            }
                        }

                        // The proxy status and a new HttpConnect are obtained for each call, so a
                        // proxy setting changed between clicks takes effect on the next click.
                        isProxyNeeded = global.GetProxyStatus();
                        GarviNix.Connect.HttpConnect oHTTPConnect = new GarviNix.Connect.HttpConnect(global.sLogPath, global.sEXEPath);

                        // A false return from the post means no reply was received, which sends
                        // control to the UpgradeLink fallback below.
                        if (oHTTPConnect.ExecutePost(tomcatServerName, sJSONPostParameters, "", isProxyNeeded, "POST", out sJSONResponceString, "application/x-www-form-urlencoded"))
                        {
                            // Trims line breaks from both ends and then removes every "SUCCESS:"
                            // marker. For example, "SUCCESS:abc123\r\n" becomes "abc123". A reply
                            // without the marker opens nothing.
                            sJSONResponceString = sJSONResponceString.Trim(new char[] { '\n', '\r' });
                            if (sJSONResponceString.Contains("SUCCESS:"))
                            {
                                sJSONResponceString = sJSONResponceString.Replace("SUCCESS:", "");
                                if (!Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser)
                                {
                                    if (ZResourceDictionary.Resources.GetResource("SuccessLink")
                                        .Length > 0)
                                    {
                                        if (Client.Utility.UserDetails.IDRIVEAPPLICATION == 4)
                                        {
                                            Util.OpenHelpUrl("https://" + tomcatServerName + ZResourceDictionary.Resources.GetResource("SuccessLink")
                                            + sJSONResponceString);
                                        }
                                        else if (Client.Utility.UserDetails.IDRIVEAPPLICATION == 1)
                                        {
                                            // The session language is used when set. Otherwise
                                            // CurrentLanguage is read from the local profile,
                                            // defaulting to "en-US". Only the part before the
                                            // first '-' is passed, so "en-US" gives "en".
                                            if (GarviNix.Localization.LocalizationResourceManager.Instance.UserChosenLanguage == null)
                                            {
                                                string userChosenLanguage = string.Empty;
                                                objUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CurrentLanguage", ref userChosenLanguage);
                                                if (string.IsNullOrEmpty(userChosenLanguage))
                                                {
                                                    userChosenLanguage = "en-US";
                                                }
                                                Util.OpenHelpUrl(string.Format(ZResourceDictionary.Resources.GetResource("SuccessLink"), sJSONResponceString, userChosenLanguage.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries)[0]));
                                            }
                                            else
                                            {
                                                Util.OpenHelpUrl(string.Format(ZResourceDictionary.Resources.GetResource("SuccessLink"), sJSONResponceString, GarviNix.Localization.LocalizationResourceManager.Instance.UserChosenLanguage.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries)[0]));
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Rsync users get SuccessLinkrsync with the token appended,
                                    // with no server name and no language.
                                    if (ZResourceDictionary.Resources.GetResource("SuccessLinkrsync")
                                        .Length > 0)
                                    {

                                        Util.OpenHelpUrl(ZResourceDictionary.Resources.GetResource("SuccessLinkrsync")
+ sJSONResponceString);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Reached only when the post itself fails. A reply that lacks
                            // "SUCCESS:" does not reach this fallback.
                            if (ZResourceDictionary.Resources.GetResource("UpgradeLink").Length > 0)
                            {
                                Util.OpenHelpUrl(ZResourceDictionary.Resources.GetResource("UpgradeLink"));
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // Keeps the lock for one more second after the link opens, so a double click
                    // within that time is ignored. The sleep blocks the calling thread.
                    Thread.Sleep(1000);
                    Monitor.Exit(lockUpgradeObj);
                }
            }
            catch (Exception ex)
            {
                // Failures in the request steps are caught by the inner handler, which does not
                // log them. Only errors outside it are traced here.
                objUtil.Write_UITrace("Error in ShellViewModel.UpgradeCommandExecute: " + ex.Message);
            }
        }

        /// <summary>
        /// Same request-and-open flow as the upgrade action, but op_type comes from param. It uses
        /// its own lock, so an upgrade and a workspace request do not block each other.
        /// </summary>
        public void WorkspaceLogin(string param)
        {


            // The lock is taken outside the try, and all errors inside are logged by the catch.
            // This lets the sleep and the Exit below run after a failure as well.
            if (Monitor.TryEnter(lockworkspaceObj))
            {
                var global = new Client.Utility.GlobalOperation();
                var sJSONResponceString = "";
                var sJSONPostParameters = "";
                var tomcatServerName = "";
                bool isProxyNeeded = false;

                try
                {
                    if (ZResourceDictionary.Resources.GetResource("TomcatServerName").Length > 0)
                    {
                        tomcatServerName = ZResourceDictionary.Resources.GetResource("TomcatServerName").ToString();
                    }


                    if (ZResourceDictionary.Resources.GetResource("ServerParameters")
                        .Length > 0)
                    {
                        if (Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser)
                        {
                            // Unlike the username and password, param is appended without URL
                            // encoding, so it must already be form-safe.
                            sJSONPostParameters = ZResourceDictionary.Resources.GetResource("ServerParametersrsync")
+
HttpUtility.UrlEncode(global.sUsername) +
"&pwd=" +
HttpUtility.UrlEncode(global.sPassword) +
"&op_type=" +
param;

                        }
                        else
                        {
                            sJSONPostParameters = ZResourceDictionary.Resources.GetResource("ServerParameters")
                                 +
                                 HttpUtility.UrlEncode(global.sUsername) +
                                 "&pwd=" +
                                 HttpUtility.UrlEncode(global.sPassword) +
                                 "&op_type=" +
                                 param;
                        }
                    }

                    isProxyNeeded = global.GetProxyStatus();
                    GarviNix.Connect.HttpConnect oHTTPConnect = new GarviNix.Connect.HttpConnect(global.sLogPath, global.sEXEPath);

                    // On success, the reply is handled as in the upgrade action: line breaks are
                    // trimmed, the "SUCCESS:" marker is removed, and the link is chosen by the
                    // rsync flag and the application value.
                    if (oHTTPConnect.ExecutePost(tomcatServerName, sJSONPostParameters, "", isProxyNeeded, "POST", out sJSONResponceString, "application/x-www-form-urlencoded"))
                    {

                        sJSONResponceString = sJSONResponceString.Trim(new char[] { '\n', '\r' });
                        if (sJSONResponceString.Contains("SUCCESS:"))
                        {
                            sJSONResponceString = sJSONResponceString.Replace("SUCCESS:", "");
                            if (!Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser)
                            {
                                if (ZResourceDictionary.Resources.GetResource("SuccessLink")
                                    .Length > 0)
                                {
                                    if (Client.Utility.UserDetails.IDRIVEAPPLICATION == 4)
                                    {
                                        Util.OpenHelpUrl("https://" + tomcatServerName +
                       ZResourceDictionary.Resources.GetResource("SuccessLink")
                                     + sJSONResponceString);
                                    }
                                    else if (Client.Utility.UserDetails.IDRIVEAPPLICATION == 1)
                                    {
                                        // As in the upgrade path, if no language has been chosen in
                                        // this session, the language is read from the saved profile
                                        // and falls back to "en-US" when unset.
                                        string userChosenLanguage = GarviNix.Localization.LocalizationResourceManager.Instance.UserChosenLanguage;
                                        if (userChosenLanguage == null)
                                        {
                                            userChosenLanguage = string.Empty;
                                            objUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CurrentLanguage", ref userChosenLanguage);
                                            if (string.IsNullOrEmpty(userChosenLanguage))
                                            {
                                                userChosenLanguage = "en-US";
                                            }
                                        }
                                        // One format call serves both language sources. For
                                        // example, "pt-BR" yields "pt" as argument {1}.
                                        Util.OpenHelpUrl(string.Format(ZResourceDictionary.Resources.GetResource("SuccessLink"), sJSONResponceString, userChosenLanguage.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries)[0]));
                                    }
                                }
                            }
                            else
                            {

                                if (ZResourceDictionary.Resources.GetResource("SuccessLinkrsync")
                                    .Length > 0)
                                {
                                    Util.OpenHelpUrl(ZResourceDictionary.Resources.GetResource("SuccessLinkrsync")
                                 + sJSONResponceString);
                                }
                            }
                        }


                    }
                    else
                    {
                        if (ZResourceDictionary.Resources.GetResource("UpgradeLink").Length > 0)
                        {
                            // Opened only when the post returns false.
                            Util.OpenHelpUrl(ZResourceDictionary.Resources.GetResource("UpgradeLink"));

                        }
                    }
                }
                catch (Exception ex)
                {
                    objUtil.Write_UITrace("Error in ShellViewModel.WorkspaceLogin: " + ex.Message.ToString());
                }


                // Holds the workspace lock one more second, for the same click-dropping effect as
                // in the upgrade action.
                Thread.Sleep(1000);
                Monitor.Exit(lockworkspaceObj);




            }

        }

        /// <summary>
        /// These adapters fit each action to a command's object-parameter delegate. Some drop the
        /// parameter, the logout adapter always passes false, and the third-party sign-in adapter
        /// passes two empty strings.
        /// </summary>
        void ExecuteOpenProxyServerCommand(object o) => OpenProxyServerCommandExecute();
        void ExecuteUpgradeCommand(object o) => UpgradeCommandExecute();
        void ExecuteMS365Command(object o) => MS365CommandExecute();
        void ExecuteCCbackupViewCommand(object o) => CCbackupViewCommandExecute();
        void ExecuteGWorkspaceCommand(object o) => GWorkspaceCommandExecute();
        
        void ExecuteReactivateCancelledAccountCommand(object o) => ReactivateCancelledAccountCommandExecute();
        void ExecuteLoginCommand(object o) => LoginCommandExecute(o);
        void ExecuteChangeUserCommand(object o) => ChangeUserCommandExecute(o);
        void ExecuteForgotPasswordCommand(object o) => ForgotPasswordCommandExecute(o);
        void ExecuteSignUpCommand(object o) => SignUpCommandExecute(o);
        void ExecuteLogoclickCommand(object o) => LogoclickCommandExecute(o);
        void ExecuteShowSSOCommand(object o) => ShowSSOCommandExecute(o);
        void ExecuteShowNonSSOCommand(object o) => ShowNonSSOCommandExecute(o);
        void ExecuteHelpCommand(object o) => HelpCommandExecute(o);
        void ExecuteDownloadSetupCommand(object o) => DownloadSetupCommandExecute(o);
        void ExecuteValidatePrivateKeyCommand(object o) => ValidatePrivateKeyCommandExecute(o);
        void ExecuteValidateNewPrivateKeyCommand(object o) => ValidateNewPrivateKeyCommandExecute(o);
        void ExecuteCancelSearchCommand(object o) => CancelSearchCommandExecute(o);
        void ExecuteCancelThirdPartySignInCommand(object o) => CancelThirdPartySignInCommandExecute(o);
        void ExecuteCancelSSOSignInCommand(object o) => CancelSSOSignInCommandExecute(o);
        void ExecuteSearchCommand(object o) => SearchCommandExecute(o);
        void ExecuteSendErrorReportCommand(object o) => SendErrorReportCommandExecute();
        void ExecuteLogoutCommand(object o) => LogoutCommandExecute(false);
        void ExecuteUserQuotaCommand(object o) => UserQuotaCommandExecute(o);
        void ExecuteCloudDriveQuotaCommand(object o) => CloudDriveQuotaCommandExecute(o);
        void ExecuteCloudDriveEnableCommand(object o) => CloudDriveEnableCommandExecute(o);
        void ExecuteAddStorageCommand(object o) => AddStorageCommandExecute(o);
        void ExecuteManageAccountCommand(object o) => ManageAccountCommandExecute(o);
        void ExecuteVideoTutorialCommand(object o) => VideoTutorialCommandExecute(o);
        void ExecuteOpenFAQCommand(object o) => OpenFAQCommandExecute(o);
        void ExecuteOpenSupportCommand(object o) => OpenSupportCommandExecute(o);
        void ExecuteLiveChatCommand(object o) => LiveChatCommandExecute(o);
        void ExecuteTabChangeCommand(object o) => TabChangeCommandExecute(o);
        void ExecuteSignInInfoCommand(object o) => SignInInfoCommandExecute(o);
        void ExecuteLearnMoreCommand(object o) => LearnMoreCommandExecute(o);
        void ExecuteThirdPartySignInCommand(object o) => ThirdPartySignInCommand(o, "", "");
        void ExecuteBriveDorLogoClickCommand(object o) => BriveDorLogoClickCommandExecute(o);
        void ExecuteCloseSavePopupCommand(object o) => CloseSavePopupCommandExecute(o);

        #endregion

        #region Private methods

        /// <summary>
        /// The object-state signature matches System.Threading.TimerCallback. It hides the restore
        /// cue on the shared ViewModelService singleton.
        /// </summary>
        private void TimerCallback(object state)
        {
            ViewModelServices.ViewModelService.Instance.IsRestoreVisualCueVisible = false;
        }

        /// <summary>
        /// Timer counterpart for the backup cue. It clears only the backup flag.
        /// </summary>
        private void BackupCueTimerCallback(object state)
        {
            ViewModelServices.ViewModelService.Instance.IsBackUpVisualCueVisible = false;
        }

        /// <summary>
        /// When the flag is already true, it is cleared and then set again, so its setter sees a
        /// real change from false to true. Assigning true alone would not be a change. The other
        /// Focus methods below use the same pattern.
        /// </summary>
        public void FocusUserNameNonSSO()
        {
            if (IsUserNameFocussed)
            {
                IsUserNameFocussed = false;
                IsUserNameFocussed = true;
                return;
            }
            IsUserNameFocussed = true;
        }

        public void FocusUserNameSSO()
        {
            if (IsSSOUserNameFocussed)
            {
                IsSSOUserNameFocussed = false;
                IsSSOUserNameFocussed = true;
                return;
            }
            IsSSOUserNameFocussed = true;
        }

        public void FocusPasswordSSO()
        {
            if (IsSSOPasswordFocussed)
            {
                IsSSOPasswordFocussed = false;
                IsSSOPasswordFocussed = true;
                return;
            }
            IsSSOPasswordFocussed = true;
        }

        /// <summary>
        /// Return validates the new private key, and Escape goes back to the non-SSO view with the
        /// sender. Other keys are ignored.
        /// </summary>
        internal void HandleKeyDownFromPrivateKeyLoginControl(object sender, Key key)
        {
            if (key == Key.Return)
            {
                ValidateNewPrivateKeyCommandExecute(null);
            }

            if (key == Key.Escape)
            {
                ShowNonSSOCommandExecute(sender);
            }
        }

        /// <summary>
        /// Same key mapping for the existing-key check, except that Return calls
        /// ValidatePrivateKeyCommandExecute.
        /// </summary>
        internal void HandleKeyDownFromCehckPvtKeyControl(object sender, Key key)
        {
            if (key == Key.Return)
            {
                ValidatePrivateKeyCommandExecute(null);
            }

            if (key == Key.Escape)
            {
                ShowNonSSOCommandExecute(sender);
            }
        }

        /// <summary>
        /// Sends exactly one TCP message per call. The message is the reactivation command when the
        /// user's RemoteLogout value is "1" and login has succeeded, and the validity check
        /// otherwise.
        /// </summary>
        private void CheckIfMachineReactivated()
        {
            string IsReactivated = string.Empty;
            // The value is read from the server INI in the user's folder. The trimmed user name
            // forms the folder name.
            objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + userName.Trim() + "\\",
                IBWINSERVERINI, ELMERAIDRIVE, "RemoteLogout",
                ref IsReactivated);
            if (IsReactivated == "1" && IsLoginSuccessful)
            {
                // The value is cleared before sending, so the next call sees an empty value and
                // sends USER_ISVALID instead.
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + userName.Trim() + "\\",
                    IBWINSERVERINI, ELMERAIDRIVE, "RemoteLogout",
                    string.Empty);

                // The payload is an XML item with disable="0" and block="0".
                GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.TCPCommand(GarviNix.TCP.Commands.REACTIVACCFROMWEB, "<item disable=\"0\" block=\"0\"/>"));
                return;
            }
            GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.TCPCommand(GarviNix.TCP.Commands.USER_ISVALID, string.Empty));
        }



        /// <summary>
        /// Re-raises focus on the confirm password box, using the same false-then-true toggle.
        /// </summary>
        void FocusConfPrivateKeyPasswordBox()
        {
            if (IsConfirmPasswordBoxFocussed)
            {
                IsConfirmPasswordBoxFocussed = false;
                IsConfirmPasswordBoxFocussed = true;
                return;
            }
            IsConfirmPasswordBoxFocussed = true;
        }

        /// <summary>
        /// Re-raises focus on the private key check box, using the same toggle.
        /// </summary>
        void FocusPrivateKeyPasswordBox()
        {
            if (IsPriveKeyCheckPasswordBoxFocussed)
            {
                IsPriveKeyCheckPasswordBoxFocussed = false;
                IsPriveKeyCheckPasswordBoxFocussed = true;
                return;
            }
            IsPriveKeyCheckPasswordBoxFocussed = true;
        }


        #endregion Private methods

        #region Instance Variables

        private static ShellViewModel instance = null;

        public delegate void NormalizeWindow();

        public delegate bool OTPWindowOpenHandler(string mailid, string OTPType);

        /// <summary>
        /// Explicit values fix the tab order at 0 through 6, so integer indices map to the same
        /// tabs.
        /// </summary>
        public enum SelectedTab
        {
            BackupTab = 0,
            RestoreTab = 1,
            SchedulerTab = 2,
            CoudDriveTab = 3,
            ServerBackupTab = 4,
            SettingsTab = 5,
            HelpTab = 6
        }

        #endregion Instance Variables

        #region Async/Await


        /// <summary>
        /// Shows the calculating text, fetches the cloud-drive quota off the calling thread, then
        /// checks whether sync is enabled. The two ON flags are kept opposite so that only one of
        /// the quota or the not-enabled message is shown.
        /// </summary>
        private async Task UpdateCloudDriveUserQuota()
        {

            try
            {
                IsCloudDriveON = true;
                IsCloudEnabledON = false;
                string str = string.Empty;
                objUtil.Write_UITrace("shellview - Calculating CloudDrive Quota");
                CloudDriveQuota = LocalizationUtility.GetLocalizationString("MSG_CAL_QUOTA");
                BriveDor.ViewModels.Cloud_Drive.CloudDriveQuota driveQuota = new BriveDor.ViewModels.Cloud_Drive.CloudDriveQuota();
                // Task.Run runs GetQuota on the thread pool. The property is therefore assigned
                // from that pool thread.
                await Task.Run(() => { CloudDriveQuota = driveQuota.GetQuota(); });

                // SyncEnabled is read from the Sync section of the user's server INI, whose folder
                // is named by CurrentUserData.Username.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, "Sync", "SyncEnabled", ref str);
                // A value of "0" or a missing value counts as not enabled and switches to the
                // not-enabled message. Any other value leaves the fetched quota visible.
                if (str == "0" || str == string.Empty)
                {
                  
                    IsCloudEnabledON = true;
                    IsCloudDriveON = false;
                    CloudDriveEnabled = LocalizationUtility.GetLocalizationString("MSG_CLOUDDRIVE_NOT_ENABLED");
                }

            }
            catch (Exception exception)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.CloudDrive UpdateUserQuota" + exception.Message);
            }
        }

        /// <summary>
        /// A command handler declared async void, so it cannot be awaited. Errors from the awaited
        /// update are therefore caught and logged here.
        /// </summary>
        public async void CloudDriveQuotaCommandExecute(object o)
        {

            try
            {
                string license = string.Empty;
                string planType = string.Empty;
                ObjUtil.ReadUserServerProfile(userName, "LICENSE", ref license);
                ObjUtil.ReadUserServerProfile(userName, "PLAN", ref planType);
                // The comparison ignores case, e.g. "BriveDor-Photos" with "Unpaid" skips the
                // update. Any other license or plan continues.
                if(license.ToLowerInvariant()=="brivedor-photos" && planType.ToLowerInvariant() == "unpaid")
                {
                    return;
                }
                await UpdateCloudDriveUserQuota();
            }
            catch (Exception exception)
            {
                objUtil.Write_UITrace("Error in ShellViewModel.CloudDriveQuotaCommandExecute: " + exception.Message.ToString());
            }
        }


        /// <summary>
        /// Updates the users current quota
        /// </summary>
        public async Task UpdateUserQuota(bool quotafromfile)
        {
            try
            {
                objUtil.Write_UITrace("Calculating User Quota");
                // The text is set and the percentage cleared before the await, so the view shows
                // progress while the quota is fetched.
                UserQuota = LocalizationUtility.GetLocalizationString("MSG_CAL_QUOTA");
                QuotaPercent = "";

                BriveDor.ViewModels.EVSOperations.Quota quota = new BriveDor.ViewModels.EVSOperations.Quota();
                // The quotafromfile flag is passed straight to GetQuota.
                UserQuota = await quota.GetQuota(quotafromfile);
                // "Refresh Quota" becomes empty, and an empty result then shows the MSG_CALC_QUOTA
                // text. Both cases end with the same message.
                if (UserQuota.Equals("Refresh Quota"))
                {
                    UserQuota = string.Empty;
                }

                if (UserQuota == "")
                {
                    UserQuota = LocalizationUtility.GetLocalizationString("MSG_CALC_QUOTA");
                }

                objUtil.Write_UITrace("User Quota: " + UserQuota);
                //is subaccount
                var isSubAccount = string.Empty;
                // SUBACC is read from the user's server INI. A value of "true" in any case marks a
                // sub-account.
                objUtil.ReadUserProfile(Client.Utility.UserDetails.GetUserDetailsObj().sAppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\",
                IBWINSERVERINI, ELMERAIDRIVE, "SUBACC", ref isSubAccount);
                if (isSubAccount.ToLowerInvariant() == "true")
                {
                    //sub account - reset quota percentage
                    QuotaPercent = "";
                    // Only a result of exactly one space is replaced. It becomes the space-used
                    // label followed by "0.00 B".
                    if (UserQuota == " ")
                    {
                        UserQuota = LocalizationUtility.GetLocalizationString("LBL_SPACE_USED") + "0.00 B";
                    }
                }
                else
                {

                    // The percentage is stored both in the bound property and in the quotaPercent
                    // field.
                    QuotaPercent = quota.QuotaPercentage;
                    quotaPercent = QuotaPercent;
                 
                    decimal percentvalue;
                    // Whitespace and a trailing '%' are removed before parsing. For example,
                    // "104.5%" parses to 104.5, so the display is capped at "100%" and flag "1" is
                    // sent.
                    if (decimal.TryParse(quotaPercent.Trim().TrimEnd('%'), out percentvalue) && percentvalue >= 100)
                    {
                        QuotaPercent = "100%";

                        // The payload is the flag and the user name, separated by the \x0003
                        // character. An example is "1\x0003" + userName.
                        BriveDor.ViewModels.TCP.TCPClientOperations.Instance.SendMessage(new GarviNix.TCP.TCPCommand(GarviNix.TCP.Commands.LIMITED_USER_ALERT, "1\x0003" + userName));

                    }
                    else
                    {
                        // Sent for values below 100 and for text that does not parse. For example,
                        // "87%" sends "0\x0003" + userName.
                        BriveDor.ViewModels.TCP.TCPClientOperations.Instance.SendMessage(new GarviNix.TCP.TCPCommand(GarviNix.TCP.Commands.LIMITED_USER_ALERT, "0\x0003" + userName));
                    }

                    objUtil.Write_UITrace("Quota Percentage: " + QuotaPercent);
                }

                quota = null;
            }
            catch (Exception ex)
            {

                // Errors from fetching and from the profile read are logged here. They are not
                // passed on to the awaiting caller.
                objUtil.Write_UITrace("Error in ShellViewModel.UpdateUserQuota" + ex.Message);
            }
        }

        #endregion
    }
}
