using System;
using System.Collections.ObjectModel;
using System.Linq;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.LoginProcess;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.Utility;

namespace BriveDor.ViewModels
{
    /// <summary>
    /// Sign-in with e-mail and password (or SSO) through Login, whose notices drive the login
    /// screen; the user-name suggestions; the checks the shell makes before and after sign-in.
    /// </summary>
    public partial class ShellViewModel : BaseViewModel
    {
        public delegate bool BarCodeWindowOpenHandler();
        public delegate void LaunchWindowHandler(BaseViewModel windowViewModel);
        public delegate void SendQuotaUpdate();

        /// <summary>
        /// The shell asks the user to scan the authenticator QR code (two-step verification with
        /// an authenticator app); true once verified.
        /// </summary>
        public event BarCodeWindowOpenHandler BarCodeWindowOpenReceived;

        private Login login;

        /// <summary>
        /// Signs in with the typed (or remembered) credentials; the outcome arrives through the
        /// login notices.
        /// </summary>
        private void LoginNow(bool isSSO, string userName, string password, bool isAutoLogin)
        {
            login = new Login();
            RegisterLoginEvents();
            try
            {
                if (isAutoLogin)
                    login.AutoLogin(true, userName, password);
                else
                    login.LoginNow(isSSO, userName, password);
            }
            finally
            {
                DeRegisterLoginEvents();
            }
        }

        /// <summary>
        /// The encryption key the user gave, for the sign-in in progress: the third-party
        /// sign-in's (LoginBaseObject), else the password sign-in's (Login).
        /// </summary>
        private void AuthenticatePrivateKey(string userName, string password, string privateKey, string confirmPrivateKey, bool isDefaultPvtKeyChecked)
        {
            if (LoginBaseObject != null)
                LoginBaseObject.AuthenticatePrivateKey(userName, password, privateKey, confirmPrivateKey, isDefaultPvtKeyChecked);
            else
                login.AuthenticatePrivateKey(userName, password, privateKey, confirmPrivateKey, isDefaultPvtKeyChecked);
        }

        /// <summary>
        /// Signs in with the remembered credentials once the window is idle (AutoLogin()).
        /// </summary>
        private void Continue_AutoLogin(object sender, EventArgs e)
        {
            (sender as System.Windows.Threading.DispatcherTimer)?.Stop();
            AutoLogin(IsRememberMeChecked, UserName ?? string.Empty, PassWord);
        }

        private void RegisterLoginEvents()
        {
            if (login != null)
            {
                login.LoginCompleted += Login_LoginCompleted;
                login.LoginErrorMessageReceived += Login_ErrorMessageReceived;
                login.MultiUserAccountsReceived += Login_MultiUserAccountsReceived;
                login.LoginPrivateKeyRequired += Login_PrivateKeyRequired;
            }
            if (LoginBaseObject != null)
            {
                LoginBaseObject.LoginCompleted += LoginBase_LoginCompleted;
                LoginBaseObject.LoginErrorMessageReceived += LoginError_MessageRecieved;
                LoginBaseObject.MultiUserAccountsReceived += Login_MultiUserAccountsReceived;
                LoginBaseObject.LoginPrivateKeyRequired += LoginBase_PrivateKeyRequired;
            }
        }

        private void DeRegisterLoginEvents()
        {
            if (login != null)
            {
                login.LoginCompleted -= Login_LoginCompleted;
                login.LoginErrorMessageReceived -= Login_ErrorMessageReceived;
                login.MultiUserAccountsReceived -= Login_MultiUserAccountsReceived;
                login.LoginPrivateKeyRequired -= Login_PrivateKeyRequired;
            }
            if (LoginBaseObject != null)
            {
                LoginBaseObject.LoginCompleted -= LoginBase_LoginCompleted;
                LoginBaseObject.LoginErrorMessageReceived -= LoginError_MessageRecieved;
                LoginBaseObject.MultiUserAccountsReceived -= Login_MultiUserAccountsReceived;
                LoginBaseObject.LoginPrivateKeyRequired -= LoginBase_PrivateKeyRequired;
            }
        }

        private void Login_LoginCompleted(bool loginStatus, string userName, string passWord)
        {
            LoginBase_LoginCompleted(loginStatus, userName, passWord, true);
        }

        private void LoginBase_LoginCompleted(bool loginStatus, string userName, string passWord, bool is2faRequired)
        {
            IsItLoading = false;
            if (loginStatus && (!is2faRequired || IsTwoStepVerified(userName, passWord)) && ContinueSuccessfulLogin(userName, passWord))
            {
                ShowMainScreen();
                return;
            }
            SetLoginFail();
        }

        /// <summary>
        /// Two-step verification, as the WinForms sign-in asks it: unless this computer is trusted
        /// for the account (TWOFA "0"), the server sends a code when the account has it on, and the
        /// code window (OTPWindowOpenReceived) must accept it; a server that cannot tell stops the
        /// sign-in, one that has it off lets it go on.
        /// </summary>
        private bool IsTwoStepVerified(string userName, string passWord)
        {
            string twoFA = objUtil.Get2FAValue(userName);
            if (twoFA != "1" && !string.IsNullOrEmpty(twoFA))
                return true;
            CurrentUserData.Username = userName;
            CurrentUserData.Password = passWord;
            TwoFAServerCallHelper helper = new TwoFAServerCallHelper();
            if (helper.Check2FAEnable())
                return OTPWindowOpenReceived?.Invoke(helper.MailId, helper.OTPType) == true;
            if (helper.errorMessage == TwoFAServerCallHelper.ErrorMessage.None || helper.errorMessage == TwoFAServerCallHelper.ErrorMessage.TwoFAdisabled
                || helper.errorMessage == TwoFAServerCallHelper.ErrorMessage.TwoFAnullResponse)
                return true;
            if (helper.errorMessage != TwoFAServerCallHelper.ErrorMessage.TwoFAstatusZero)
                ErrorMessage = LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_TO_CONNECT");
            return false;
        }

        /// <summary>
        /// Signed in: the sign-in screens give way to the backup screen, or to the settings when
        /// the program was started for them ("settings", from the tray).
        /// </summary>
        private void ShowMainScreen()
        {
            IsLoginSuccessful = true;
            ViewModelService.Instance.LoginStatus = true;
            if (ViewModelService.Instance.IsSettingsLaunchedFromTray)
                IsSettingsTabSelected = true;
            else
                IsBackupTabSelected = true;
        }

        private void Login_ErrorMessageReceived(string errorMessage)
        {
            LoginError_MessageRecieved(errorMessage, UserName);
        }

        /// <summary>
        /// A sign-in failed (or the session ended): the login screen shows why.
        /// </summary>
        private void LoginError_MessageRecieved(string errorMessage, string username = "")
        {
            IsItLoading = false;
            ErrorMessage = errorMessage;
            if (!string.IsNullOrEmpty(username) && string.IsNullOrEmpty(UserName))
                UserName = username;
        }

        private void Login_MultiUserAccountsReceived(ObservableCollection<string> multiUserList, string notification)
        {
            IsItLoading = false;
            MultiUserAccountList = multiUserList;
            IsMultipleUserAccount = multiUserList != null && multiUserList.Count > 0;
            ErrorMessage = notification;
        }

        private void Login_PrivateKeyRequired(bool isNewPrivateKeyRequired, bool isPrivateKeyConfRequired)
        {
            LoginBase_PrivateKeyRequired(isNewPrivateKeyRequired, isPrivateKeyConfRequired, false);
        }

        /// <summary>
        /// The account is encrypted with the user's key: the key screen (a new key, with its
        /// confirmation, when the account has none yet).
        /// </summary>
        private void LoginBase_PrivateKeyRequired(bool isNewPrivateKeyRequired, bool isPrivateKeyConfRequired, bool isSSOLogin)
        {
            LoginProcess_PrivateKeyRequired();
            ErrorMessage = string.Empty;
            IsPrivateKeyVisible = !isNewPrivateKeyRequired;
            IsNewPrivateKeyVisible = isNewPrivateKeyRequired;
            IsPrivateKeyConfiguration = isPrivateKeyConfRequired;
        }

        /// <summary>
        /// The remembered user names that start with what is typed.
        /// </summary>
        public void Getusernames()
        {
            ObservableCollection<string> users = ReadWriteLoginDetails.GetLoggedInUserList() ?? new ObservableCollection<string>();
            string typed = UserName ?? string.Empty;
            AutoCompSource = new ObservableCollection<string>(users.Where(u => u.StartsWith(typed, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// Whether the account may be offered an upgrade (not a sub-account, not a thin client).
        /// </summary>
        private bool IsShowUpgrade()
        {
            return IsUpgradeButtonVisible && !IsThinClient;
        }

        /// <summary>
        /// Whether this computer was deleted from the account (then a remembered sign-in ends).
        /// </summary>
        private bool DeleteComputerCheckForThinClient()
        {
            string deleted = string.Empty;
            objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IsComputerDeleted", ref deleted);
            return deleted == "1";
        }

        /// <summary>
        /// "Remember me" was cleared: the saved password of the user goes.
        /// </summary>
        private void SetRememberMeCheckedFalse()
        {
            objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "RememberMe", "0");
        }
    }
}
