/*
 * Runs the desktop sign-in flow and reports every outcome through events rather than return
 * values: credentials are checked locally first, then either a browser-based SSO exchange or an
 * optional email-to-account lookup runs, and finally the server login decides whether a private
 * encryption key must be collected. Public entry points catch and log all exceptions, so a failure
 * with no matching event simply ends the flow. State is shared through per-user INI profiles under
 * AppPath plus IBCOMMON, registry values, the static CurrentUserData and UserDetails objects, and
 * the fields strServer and outResponse used by the SSO polling timer. Each successful path ends in
 * SetUserDetails, which persists the key and password, tells the background service, and adjusts
 * sync settings.
 */
using GarviNix;
using GarviNix.Connect;
using GarviNix.LDB;
using GarviNix.Utility;
using BriveDor.ViewModels.Utility;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using AppResource = GarviNix.AppResource;

namespace BriveDor.ViewModels.LoginProcess
{
    /// <summary>
    /// Created once per login screen; all configuration values are copied at construction, so
    /// CurrentUserData must already hold the application and profile paths.
    /// </summary>
    internal class Login
    {
        #region Variables

        /// <summary>
        /// Source of the log path, executable path and proxy status used by most server calls here.
        /// </summary>
        private Client.Utility.GlobalOperation GlobalOp;
        /// <summary>
        /// Long-lived connection reused only by the email-to-account lookup; the other requests
        /// build their own HttpConnect instances.
        /// </summary>
        private HttpConnect objHttps;
        private Util objUtil;
        /// <summary>
        /// Path and key values copied from CurrentUserData and ClientConstants in InitializeLogin;
        /// they are combined with IBCOMMON and the user name to locate per-user INI files.
        /// </summary>
        private String AppPath = String.Empty;
        private String ExePath = String.Empty;
        private String ProfileName = String.Empty;
        /// <summary>
        /// Per-user server INI file name, read as AppPath + IBCOMMON + "\" + user + "\" together
        /// with the ELMERAIDRIVE section.
        /// </summary>
        private String IBWINSERVERINI = String.Empty;
        /// <summary>
        /// Shared INI file that sits directly under the IBCOMMON folder and holds values not tied
        /// to one user, such as the last user name and the remember-me state.
        /// </summary>
        private String IBWINIDRIVEINI = String.Empty;
        private String ELMERAIDRIVE = String.Empty;
        private String IBCOMMON = String.Empty;
        private String PVTKEY = String.Empty;
        private String IDREGPATH = String.Empty;
        /// <summary>
        /// Start of the SSO polling window; CheckStatus stops polling two minutes after this
        /// moment.
        /// </summary>
        private DateTime currentTime;
        /// <summary>
        /// Written by the CheckStatus timer callback on every poll and read by CheckSSOAccount once
        /// the wait handle is released, so it holds the last poll's response.
        /// </summary>
        private String outResponse = String.Empty;
        /// <summary>
        /// Holds the SSO host, then the token URL returned by the server; CheckStatus strips the
        /// scheme from it in place before each poll.
        /// </summary>
        private String strServer = String.Empty;
        /// <summary>
        /// Set after the list of accounts for an email is shown, so that the next normal login,
        /// made with the chosen account, skips the email lookup; PostLoginActions clears it.
        /// </summary>
        private Boolean skipMultiAccountCheck = false;
        #endregion

        #region Events

        public delegate void LoginCompletedHandler(Boolean loginStatus, String userName, String passWord);
        public delegate void LoginErrorHandler(String errorMessage);
        public delegate void MultiUserAccountHandler(ObservableCollection<String> multiUserList, String notification);
        public delegate void LoginStatusHandler(Boolean loginStatus, String userName, String passWord);
        /// <summary>
        /// Raised by AssignPrivateKey: (true) means no key is configured yet, (false) means a
        /// private key is configured but no local copy was found, and (false, true) means the
        /// account has the sub-account encryption flag set.
        /// </summary>
        public delegate void LoginPrivateKeyHandler(Boolean IsNewPrivateKeyRequired, Boolean IsPrivateKeyConfRequired = false);


        public event LoginCompletedHandler LoginCompleted;
        public event LoginErrorHandler LoginErrorMessageReceived;
        public event MultiUserAccountHandler MultiUserAccountsReceived;
        public event LoginStatusHandler LoginStatusReceived;
        public event LoginPrivateKeyHandler LoginPrivateKeyRequired;

        #endregion

        #region Constructor

        /// <summary>
        /// Never contacts the server; it only loads paths and constants.
        /// </summary>
        internal Login()
        {
            //For initializing declared Criterias
            InitializeLogin();
        }
        #endregion

        #region Methods & Functions
        /// <summary>
        /// Declare the initial criteria's for all the variables
        /// </summary>
        private void InitializeLogin()
        {
            // These static values must be set before a Login is created, because every profile
            // path below is built from AppPath.
            this.AppPath = CurrentUserData.AppPath;
            this.ExePath = CurrentUserData.ExePath;
            this.ProfileName = CurrentUserData.ProfileName;
            GlobalOp = new Client.Utility.GlobalOperation();
            // Both the log path and the executable path come from the same GlobalOperation
            // instance that later supplies the proxy status.
            objHttps = new HttpConnect(GlobalOp.sLogPath, GlobalOp.sEXEPath);

            IBWINSERVERINI = ClientConstants.IBWINSERVERINI;
            IBWINIDRIVEINI = ClientConstants.IBWINIDRIVEINI;
            ELMERAIDRIVE = ClientConstants.ELMERAIDRIVE;
            // Literal folder name placed between the base path and the user name in every profile
            // path built here.
            IBCOMMON = "IBCOMMON";
            PVTKEY = ClientConstants.PVTKEY;
            IDREGPATH = ClientConstants.IDREGPATH;
            // Util is bound to the current app path, exe path and profile, so its profile reads
            // and writes target this profile only.
            objUtil = new Util(AppPath, ExePath, ProfileName);
        }

        /// <summary>
        /// Check if the remember me is checked, if so allow user to auto login
        /// </summary>
        /// <param name="IsRememberMeChecked">Remember Me Flag</param>
        /// <param name="userName">User Name</param>
        /// <param name="password">Password</param>
        public void AutoLogin(Boolean IsRememberMeChecked, String userName, String password)
        {
            try
            {
                // Only runs when remember-me is on and both values are present. The password is
                // not trimmed, so a space-only password still passes, and a null userName throws
                // on Trim and is only logged.
                if (IsRememberMeChecked && !String.IsNullOrEmpty(userName.Trim()) && !String.IsNullOrEmpty(password))
                    LoginNow(false, userName, password);
            }
            catch (Exception e)
            {
                this.objUtil.Write_UITrace("Error in Login.AutoLogin: " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Perform Password or SSO based login on user demand
        /// </summary>
        /// <param name="isSSO">SSO State</param>
        /// <param name="uname">Username</param>
        /// <param name="pwd">Password</param>
        public void LoginNow(Boolean isSSO, String uname, String pwd)
        {
            try
            {
                // On false the validation has already raised LoginErrorMessageReceived, so nothing
                // else is needed here.
                if (BasicCredentialValidation(uname, pwd, isSSO))
                {
                    // SSO ignores the password argument; the server supplies a secret that takes
                    // its place.
                    if (isSSO)
                        SSOAuthentication(uname);
                    else
                        NormalLoginAuthentication(uname, pwd);
                }
            }
            catch (Exception e)
            {
                this.objUtil.Write_UITrace("Error in Login.LoginNow: " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Basic validation of user ID and Password
        /// </summary>
        /// <param name="userName">Username</param>
        /// <param name="password">Password</param>
        /// <param name="isSSO">SSO State</param>
        /// <returns></returns>
        private Boolean BasicCredentialValidation(String userName, String password, Boolean isSSO)
        {
            // An empty errMsg after the checks means the input passed; any non-empty value,
            // including an exception text, fails validation.
            String errMsg = String.Empty;
            try
            {
                if (isSSO)
                {
                    // SSO only needs a user name; the message is a localized template filled with
                    // the product name and the server resource string.
                    if (String.IsNullOrEmpty(userName))
                        errMsg = String.Format(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ENTER_UNAME_EMAIL"), Util.ProductName, AppResource.ResourceDictionary.Resources.GetResource("Server"));
                }
                else
                {
                    // The most specific message wins: both empty, then user name only, then
                    // password only. IsNullOrEmpty does not treat whitespace as empty.
                    if (String.IsNullOrEmpty(userName) && String.IsNullOrEmpty(password))
                        errMsg = "Username/ Email address and Password can not be empty.";
                    else if (String.IsNullOrEmpty(userName))
                        errMsg = "Username / Email address can not be empty.";
                    else if (String.IsNullOrEmpty(password))
                        errMsg = "Password can not be empty.";
                }
            }
            catch (Exception e)
            {
                // The exception text becomes the message shown to the user and also fails
                // validation.
                errMsg = e.Message;
                this.objUtil.Write_UITrace("Error in Login.BasicCredentialValidation: " + e.Message.ToString());
            }
            // One exit point raises the error event (when anyone subscribes) and returns false for
            // every failed case.
            if (!String.IsNullOrEmpty(errMsg))
            {
                if (LoginErrorMessageReceived != null)
                    LoginErrorMessageReceived.Invoke(errMsg);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Perform SSO authentication
        /// </summary>
        /// <param name="userName">Username</param>
        private void SSOAuthentication(String userName)
        {
            try
            {
                String ssoPassword = String.Empty;
                // CheckSSOAccount blocks this thread while the user signs in through the browser,
                // up to about two minutes plus short fixed pauses; both its true result and a
                // non-empty secret are required.
                if (CheckSSOAccount(userName, ref ssoPassword) && !String.IsNullOrEmpty(ssoPassword))
                {
                    // Marks the per-user profile as an SSO account so that later normal logins for
                    // this name skip the email-to-account lookup.
                    this.objUtil.WriteUserProfile(CurrentUserData.AppPath + this.IBCOMMON + "\\" + userName.Trim() + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "ISSSOACCOUNT", "1");
                    this.objUtil.Write_UITrace("SSOAuthentication - updated as SSO account type");
                    // The SSO secret is sent to the server exactly as a typed password would be.
                    DoServerValidation(userName, ssoPassword);
                }
            }
            catch (Exception e)
            {
                this.objUtil.Write_UITrace("Error in Login.SSOAuthentication: " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Perform Normal login authentication
        /// </summary>
        /// <param name="userName">Username</param>
        /// <param name="password">Password</param>
        private void NormalLoginAuthentication(String userName, String password)
        {
            try
            {
                // ISSSOACCOUNT is read first because SSO accounts, and accounts already chosen
                // from a list, must not go through the email lookup again.
                String ssoFlag = String.Empty;
                bool checkStatus = false;
                this.objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + userName + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "ISSSOACCOUNT", ref ssoFlag);

                // Both conditions must hold for the lookup to run; an SSO account or a pending
                // account choice goes straight to server validation.
                if (ssoFlag != "1" && !skipMultiAccountCheck)
                {
                    // A false result means the lookup already raised an error or a list of
                    // accounts, so the login stops here.
                    checkStatus = ConnectServerForMultiUserAccount(userName);
                }
                else
                {
                    checkStatus = true;
                }

                if (checkStatus)
                    DoServerValidation(userName, password);
            }
            catch (Exception e)
            {
                this.objUtil.Write_UITrace("Error in Login.NormalLoginAuthentication: " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Check for SSO Account
        /// </summary>
        /// <param name="username">Username</param>
        /// <param name="ssoPwd">Password</param>
        /// <returns>Token or Empty</returns>
        private Boolean CheckSSOAccount(String username, ref String ssoPwd)
        {
            // Returns true only when the server handed back a non-empty secret; ssoPwd is written
            // only in that case.
            String bufout = String.Empty;
            String strStatResp = String.Empty;
            String strStatus = String.Empty;
            try
            {
                Boolean proxystatus = false;
                // A fresh connection with an empty log path and no proxy, separate from the shared
                // objHttps.
                HttpConnect objConnect = new HttpConnect(String.Empty, BriveDor.ViewModels.Utility.CurrentUserData.AppPath);
                strServer = "www.brivedor.example";
                // The user name is sent both plainly and AES-encrypted; each part is URL-encoded
                // because Base64 output can contain '+', '/' and '='.
                bufout = "/sso/token?username=" + System.Web.HttpUtility.UrlEncode(username.Trim()) + "&auth=" + System.Web.HttpUtility.UrlEncode(Encrypt128(username.Trim(), "<SSO_AES_KEY>", "<SSO_AES_IV>")) + "&from=" + "desktop";
                // The request is sent as a GET through ExecutePost; on failure any JSON "message"
                // in the response is shown to the user before returning false.
                if (!objConnect.ExecutePost(strServer, bufout, string.Empty, proxystatus, "GET", out strStatResp, "application/x-www-form-urlencoded"))
                {
                    if (!String.IsNullOrEmpty(strStatResp))
                        CheckForError(strStatResp);
                    this.objUtil.Write_UITrace("[result1] : Empty or Error");
                    return false;
                }

                // Trailing line breaks are removed so the JSON lookup sees a clean body.
                strStatResp = strStatResp.Trim('\n', '\r');
                // token_url inside the "result" object replaces the host in strServer and becomes
                // the address CheckStatus polls.
                strServer = Util.GetJsonAttribValue("result", "token_url", strStatResp);
                if (!string.IsNullOrEmpty(strServer))
                {
                    // The URL is logged only in encrypted form.
                    this.objUtil.Write_UITrace("[result1] : " + Util.EncryptContent(strServer));
                    // Opens the token URL so the user can sign in there; the pause gives the
                    // browser time before polling begins.
                    Util.OpenServerUrl(strServer);
                    Thread.Sleep(3000);
                    // Marks the start of the two-minute window that CheckStatus compares against.
                    currentTime = DateTime.Now;
                    // The timer calls CheckStatus at once and then every 5000 ms on a thread-pool
                    // thread, passing the wait handle as state; this thread stays blocked until a
                    // callback sets it. For example, if the secret appears on the third poll, the
                    // wait ends after about 10 seconds.
                    AutoResetEvent wh = new AutoResetEvent(false);
                    Timer timer = new Timer(CheckStatus, wh, 0, 5000); // check every 5 second
                                                                       // wait until one of the callbacks signals the wait handle to stop waiting
                    wh.WaitOne();
                    // Disposing the timer stops further polling once the wait has ended.
                    timer.Dispose();

                    // Short pause after the wait, before outResponse, written by the callback
                    // thread, is read.
                    Thread.Sleep(1500);
                    if (!String.IsNullOrEmpty(outResponse))
                    {
                        // The secret is read from the "result" object of the last poll's response.
                        ssoPwd = Util.GetJsonAttribValue("result", "secret", outResponse);
                        // A response without a secret, such as one that ended the wait because of
                        // an error code, is treated as failure and its message is shown.
                        if (string.IsNullOrEmpty(ssoPwd))
                        {
                            CheckForError(outResponse);
                            return false;
                        }
                        this.objUtil.Write_UITrace("[pass] : received");
                        return true;
                    }
                    else
                        this.objUtil.Write_UITrace("[pass] : Response empty");
                }
                else
                {
                    // No token URL means the first call failed on the server side; its JSON
                    // message, if any, is shown.
                    CheckForError(strStatResp);
                    return false;
                }


            }
            catch (Exception e)
            {

                this.objUtil.Write_UITrace("Error in Login.CheckSSOAccount: " + e.Message.ToString());
                return false;
            }
            // Reached when a token URL was returned but polling ended with an empty response, for
            // example after the two-minute timeout.
            return false;
        }

        /// <summary>
        /// Password and Iv are taken as UTF-8 bytes for the AES key and IV; the ciphertext of
        /// Plaintext is returned as Base64.
        /// </summary>
        public string Encrypt128(string Plaintext, string Password, string Iv)
        {
            var aes = new CsharpAes.SimpleAes(Encoding.UTF8.GetBytes(Password), Encoding.UTF8.GetBytes(Iv));
            return Convert.ToBase64String(aes.Encrypt(Plaintext));
        }
        /// <summary>
        /// Check for error message in output received
        /// </summary>
        /// <param name="strOut">Output</param>
        private void CheckForError(String strOut)
        {
            try
            {
                // Only a top-level "message" attribute is shown; a response without one raises
                // nothing.
                String errMsg = Util.GetJsonAttribValue("message", strOut);
                if (!String.IsNullOrEmpty(errMsg))
                    LoginErrorMessageReceived.Invoke(errMsg);
            }
            catch (Exception e)
            {
                this.objUtil.Write_UITrace("Error in Login.CheckForError: " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Checking for SSO responses periodically.
        /// </summary>
        /// <param name="stateInfo"></param>
        public void CheckStatus(Object stateInfo)
        {
            // Timer callback; the wait in CheckSSOAccount ends on any of three conditions: a
            // non-zero error_code, a response containing "secret" in any case, or two minutes
            // elapsed since currentTime.
            try
            {
                AutoResetEvent autoEvent = (AutoResetEvent)stateInfo;
                Boolean proxystatus = false;
                HttpConnect objConnect = new HttpConnect(string.Empty, BriveDor.ViewModels.Utility.CurrentUserData.AppPath);
                strServer = strServer.Replace("https://", string.Empty);
                // The response is written straight into the shared field, so each poll overwrites
                // the previous one.
                objConnect.ExecutePost(strServer, string.Empty, string.Empty, proxystatus, "POST", out outResponse, "application/x-www-form-urlencoded");
                if (CheckErrorCode400(outResponse))
                    autoEvent.Set();
                if (!String.IsNullOrEmpty(outResponse) && outResponse.ToLowerInvariant().Contains("secret"))
                {
                    autoEvent.Set();
                }
                // With polling at 0 s, 5 s, 10 s and so on, a window starting at t = 0 ends at t =
                // 120 s, which allows roughly 25 polls.
                var expireTime = currentTime.AddMinutes(2);
                if (DateTime.Now >= expireTime)
                    autoEvent.Set();
            }
            catch (Exception e)
            {
                this.objUtil.Write_UITrace("Error in Login.CheckStatus: " + e.Message.ToString());
            }
        }

        /// <summary>
        /// True only when error_code is present and differs from "0"; for example "0" or a missing
        /// code gives false, and "401" gives true.
        /// </summary>
        private bool CheckErrorCode400(string outResponse)
        {
            try
            {
                var errcode = Util.GetJsonAttribValue("error_code", outResponse);
                return !string.IsNullOrEmpty(errcode) && errcode != "0";
            }
            catch (Exception e)
            {
                this.objUtil.Write_UITrace("Error in Login.CheckErrorCode400: " + e.Message.ToString());
                return false;
            }
        }

        /// <summary>
        /// Perform server authentication
        /// </summary>
        /// <param name="userName">Username</param>
        /// <param name="password">Password</param>
        private void DoServerValidation(String userName, String password)
        {
            // Performs the actual server login; the response text and sync data filled by
            // Cont_login are not used here.
            try
            {
                String responseString = String.Empty;
                Authentication auth = new Authentication(GlobalOp.sLogPath, GlobalOp.sEXEPath);
                SyncLoginOutData objSyncLoginOut = new SyncLoginOutData();
                Boolean proxystatus = GlobalOp.GetProxyStatus();
                // The "AppLogin" argument is passed through to the login call together with the
                // current proxy status.
                Boolean accStatus = auth.Cont_login(userName, password, proxystatus, ref responseString, ref objSyncLoginOut, "AppLogin");
                // Success moves on to the private key decision; failure goes to
                // ValidateUserDetails to pick an explanatory message.
                if (accStatus)
                    AssignPrivateKey(userName, password, accStatus);
                else
                    ValidateUserDetails(userName, password, accStatus);
            }
            catch (Exception e)
            {
                this.objUtil.Write_UITrace("Error in Login.DoServerValidation: " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Check for any account expiration details (cancel, expire or maintenance)
        /// </summary>
        /// <param name="userName">Username</param>
        /// <param name="pwd">Password</param>
        /// <param name="loginState">Login State</param>
        private void ValidateUserDetails(String userName, String pwd, Boolean loginState)
        {
            // Checks in a fixed order, so the first match wins: cancelled (C), expired (E),
            // maintenance (M), blocked sub-account, then old-account values for application types
            // 1 and 2.
            try
            {
                String accStatus = String.Empty;
                String accBlocked = string.Empty;
                String errMsg = String.Empty;
                // Both status values are read from the per-user server INI rooted at the log path.
                this.objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + userName + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "ACCSTATUS", ref accStatus);
                this.objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + userName + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "ACCBLOCKED", ref accBlocked);
                // Each match stores a localization key, not text; the key is resolved at the end.
                if (accStatus == "C")
                    errMsg = "MSG_UNABLE_CON_ACCT_CANCEL";
                else if (accStatus == "E")
                    errMsg = "MSG_UNABLE_CON_ACCT_EXPIRE";
                else if (accStatus == "M")
                    errMsg = "MSG_UNABLE_CON_ACCT_UNDER_MAINT";
                else if (accBlocked.ToLowerInvariant() == "y")
                    errMsg = "MSG_UNABLE_CON_SUB_ACCT_BLOCKED";
                else if (Client.Utility.UserDetails.IDRIVEAPPLICATION == 1 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 2)
                {
                    // Reads OLDIDRIVEUSER from the shared INI into accStatus, reusing that
                    // variable; values 1, 2 and 3 each map to a different message.
                    this.objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "OLDIDRIVEUSER", ref accStatus);
                    if (accStatus == "1")
                        errMsg = "MSG_ACCT_CREATED_PRIOR_DOWNLOAD";
                    else if (accStatus == "2")
                        errMsg = "MSG_ACCT_CREATED_PRIOR";
                    else if (accStatus == "3")
                        errMsg = "MSG_ACCT_CREATED_PRIOR_DOWNLOAD_IDMAC";
                    else
                    {
                        // Any other value completes the login flow with the failed state passed
                        // in, without an error message.
                        LoginCompleted?.Invoke(loginState, userName, pwd);
                        return;
                    }
                }
                // The localized template is filled with the user name by Util.GetMsg before being
                // shown.
                LoginErrorMessageReceived.Invoke(Util.GetMsg(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage(errMsg), userName));
            }
            catch (Exception e)
            {
                this.objUtil.Write_UITrace("Error in Login.ValidateUserDetails: " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Check if the same email address is associated with multiple accounts.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        private bool ConnectServerForMultiUserAccount(string userName)
        {
            // Returns true to continue the login and false when it must stop; exceptions are
            // logged and also give true.
            try
            {
                // The lookup only applies to email addresses; plain user names skip it and return
                // true.
                if (userName.Contains('@'))
                {
                    String AccountInfo = string.Empty;
                    Boolean proxystatus = GlobalOp.GetProxyStatus();
                    // Clears the auto-login flag on the shared connection before this request.
                    objHttps.IsAutoLogin = false;

                    // Server name, script path and parameter prefix come from the resource
                    // dictionary; the trimmed, URL-encoded email is appended to the parameter.
                    objHttps.ExecutePost(AppResource.ResourceDictionary.Resources.GetResource("ServerName"), AppResource.ResourceDictionary.Resources.GetResource("CGIPath"), AppResource.ResourceDictionary.Resources.GetResource("CGIParam") + System.Web.HttpUtility.UrlEncode(userName.Trim()), proxystatus, "POST", out AccountInfo, "application/x-www-form-urlencoded");
                    return CheckForMultiUsers(userName, AccountInfo);
                }
            }
            catch (Exception e)
            {
                this.objUtil.Write_UITrace("Error in Login.ConnectServerForMultiUserAccount: " + e.Message.ToString());
            }
            return true;
        }

        /// <summary>
        /// Check for multiple accounts associated with same account.
        /// </summary>
        /// <param name="userName">User Name</param>
        /// <param name="strMailUserName">Mail User Name</param>
        /// <returns>Return true or error state</returns>
        private Boolean CheckForMultiUsers(String userName, String strMailUserName)
        {
            // A non-empty errorMesg at the end means failure and is raised as a login error; a
            // return inside the try bypasses that check.
            String errorMesg = string.Empty;
            try
            {
                // An empty reply or a "sendfailure" reply lets the login continue without blocking
                // the user.
                if (String.IsNullOrEmpty(strMailUserName))
                    return true;
                if (strMailUserName.ToLower().Contains("sendfailure"))
                    return true;
                if (strMailUserName.ToLower().Contains("invalid characters in email"))
                {
                    LoginErrorMessageReceived?.Invoke("Email address contains invalid characters.");
                    return false;
                }
                else
                {
                    // Line breaks are removed before the prefix checks, so a reply split across
                    // lines is read as one string.
                    strMailUserName = strMailUserName.Replace("\n", "").Trim();
                    strMailUserName = strMailUserName.Replace("\r", "").Trim();
                    if (strMailUserName.ToLower().StartsWith("an unknown error occurred"))
                    {
                        LoginErrorMessageReceived?.Invoke(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_NO_CONNECTION"));
                        return false;
                    }
                    else if (strMailUserName.ToLower().StartsWith("error: ") || strMailUserName.Trim().ToLower().Contains("not found")
                        || strMailUserName.Trim().ToLower().Contains("too many rows"))
                    {
                        if (strMailUserName.Trim().ToLower().Contains("not found"))
                        {
                            strMailUserName = string.Empty;
                            errorMesg = "Unable to connect to the server. Ensure that you have an account associated with this email address/username.";
                        }
                        else if (strMailUserName.Trim().ToLower().Contains("too many rows"))
                        {
                            strMailUserName = string.Empty;
                            errorMesg = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_MULTIPLE_ACCT_ASS_EMAIL");
                        }
                        else
                            errorMesg = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_MULTIPLE_ACCT_ASS_EMAIL");
                    }
                    else if ((!String.IsNullOrEmpty(strMailUserName) && strMailUserName.ToLower().StartsWith("success:")
                       && (Client.Utility.UserDetails.IDRIVEAPPLICATION == 4 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 3))
                       || (!String.IsNullOrEmpty(strMailUserName) && (Client.Utility.UserDetails.IDRIVEAPPLICATION == 1 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 2)))
                    {
                        // The prefix is removed so that only entries such as "name:Status" remain
                        // to be split on the delimiters.
                        strMailUserName = strMailUserName.Replace("Success:", "");
                        strMailUserName = strMailUserName.Trim();
                        char[] delimiters = new char[] { '\r', '\n', ' ' };
                        // For example, "Success: alice:Active bob:Cancel carol:Active" splits into
                        // three entries.
                        var strMailUserSplit = strMailUserName.Split(delimiters, StringSplitOptions.RemoveEmptyEntries).ToList();
                        if (strMailUserSplit.Count > 1 && !strMailUserName.ToLower().Contains("invalid characters in email"))
                        {
                            // Only entries containing "active" are kept; in the example this keeps
                            // alice:Active and carol:Active.
                            strMailUserSplit = strMailUserSplit.Where(x => x.ToLowerInvariant().Contains("active")).ToList();
                            if (strMailUserSplit.Any())
                            {
                                // Strips the status suffix, leaving alice and carol for the UI to
                                // choose from.
                                strMailUserSplit = strMailUserSplit.Select(x => x.Replace(":Active", "")).ToList();
                                ObservableCollection<String> UserList = new ObservableCollection<String>();
                                foreach (String username in strMailUserSplit)
                                {
                                    UserList.Add(username);
                                }
                                if (MultiUserAccountsReceived != null)
                                    MultiUserAccountsReceived.Invoke(UserList, "There are many accounts associated with this mail id");
                                // The user will log in again with one of the listed names; the
                                // flag makes that attempt skip this lookup.
                                skipMultiAccountCheck = true;
                                // Returning false stops the current login, because the user must
                                // first pick an account.
                                return false;
                            }
                        }
                        else
                        {
                            // A single entry is handled by its status suffix; if several entries
                            // were returned but none is active, the method falls through and
                            // returns true.
                            if (strMailUserName.ToLower().Contains(":active"))
                                userName = strMailUserName.ToLower().Replace(":active", "");
                            else if (strMailUserName.ToLower().Contains(":cancel"))
                            {
                                // For a single cancelled entry such as "bob:Cancel", the
                                // lowercased name "bob" fills the cancelled-account message.
                                errorMesg = Util.GetMsg(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ACCT_CANCEL"), strMailUserName.ToLower().Replace(":cancel", ""));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception's text is shown to the user and stops the login.
                errorMesg = e.Message;
                this.objUtil.Write_UITrace("Error in Login.CheckForMultiUsers: " + e.Message.ToString());
            }

            if (!String.IsNullOrEmpty(errorMesg))
            {
                LoginErrorMessageReceived?.Invoke(errorMesg);
                return false;
            }
            return true;
        }

        /// <summary>
        /// To assign the private key to the logged in user
        /// </summary>
        /// <param name="userName">User name</param>
        /// <param name="password">Password</param>
        /// <param name="loginState">Login Status</param>
        private void AssignPrivateKey(String userName, String password, Boolean loginState)
        {
            // Decides from the stored KEYSTATUS and KEYTYPE whether the login can finish or the UI
            // must ask for a key.
            String KeyType = String.Empty;
            String KeyStatus = String.Empty;
            String PrivateKey = String.Empty;
            try
            {
                this.objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + userName + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "KEYSTATUS", ref KeyStatus);
                // "set" (after trimming, in any case) means the account already has a key; its
                // type decides how the login finishes.
                if (!String.IsNullOrEmpty(KeyStatus) && KeyStatus.Trim().ToLower() == "set")
                {
                    this.objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + userName + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "KEYTYPE", ref KeyType);
                    if (KeyType.Trim().ToLower() == "private")
                    {
                        // A private key is taken from the local file or registry; if none is
                        // found, the UI is asked for it with IsNewPrivateKeyRequired false.
                        PrivateKey = GetPrivateKey(userName);
                        if (String.IsNullOrEmpty(PrivateKey))
                            LoginPrivateKeyRequired?.Invoke(false);
                        else
                        {
                            SetUserDetails(userName, password, PrivateKey, KeyType);
                            LoginCompleted?.Invoke(loginState, userName, password);
                            LoginStatusReceived?.Invoke(loginState, userName, password);
                        }
                    }
                    else if (KeyType.Trim().ToLower() == "default")
                    {
                        // Default-key accounts store this marker in place of a key;
                        // SetSyncSettings later maps it to the sync default value.
                        PrivateKey = "DEFAULTACCOUNT";
                        SetUserDetails(userName, password, PrivateKey, KeyType);
                        LoginCompleted?.Invoke(loginState, userName, password);
                        LoginStatusReceived?.Invoke(loginState, userName, password);
                    }
                }
                else if (KeyStatus.Trim().ToLower() == "not set".ToLower())
                {
                    String SubAccEncFlag = String.Empty;
                    objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + userName + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "SUBACC_ENC_FLAG", ref SubAccEncFlag);
                    // A "y" flag asks for the key with the second argument true; otherwise a new
                    // key is requested.
                    if (SubAccEncFlag.ToLower() == "y")
                        LoginPrivateKeyRequired?.Invoke(false, true);
                    else
                        LoginPrivateKeyRequired?.Invoke(true);
                }
                else
                    LoginPrivateKeyRequired?.Invoke(true);
            }
            catch (Exception e)
            {
                this.objUtil.Write_UITrace("Error in Login.AssignPrivateKey: " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Retries the private key set by the user from file or registry
        /// </summary>
        /// <param name="userName">Username</param>
        /// <returns>Private key</returns>
        public String GetPrivateKey(String userName)
        {
            // Returns the decrypted key, or an empty string when nothing is stored or reading
            // fails.
            String strValue = String.Empty;
            try
            {
                // The key file's existence is checked under the log path, while the read below
                // uses the app path.
                if (System.IO.File.Exists(GlobalOp.sLogPath + IBCOMMON + "\\" + userName + "\\" + PVTKEY))
                {
                    this.objUtil.Read_File(CurrentUserData.AppPath + IBCOMMON + "\\" + userName + "\\", PVTKEY, ref strValue);
                    strValue = Util.DecryptPwd(strValue);
                }
                else
                {
                    Object kValue = null;
                    // Without a file, the value named user + "encw" is read from HKEY_CURRENT_USER
                    // first, then from HKEY_LOCAL_MACHINE; SetUserDetails writes all three
                    // locations.
                    kValue = Util.ReadFromRegistry("HKEY_CURRENT_USER", "Software\\" + IDREGPATH, userName.Trim() + "encw");
                    if (kValue == null)
                        kValue = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, userName.Trim() + "encw");
                    if (kValue != null)
                    {
                        strValue = kValue.ToString();
                        // The registry stores the same encrypted form as the file, so both paths
                        // decrypt with Util.DecryptPwd.
                        strValue = Util.DecryptPwd(strValue);
                        kValue = null;
                    }
                }
            }
            catch (Exception e)
            {
                this.objUtil.Write_UITrace("Error in Login.GetPrivateKey: " + e.Message.ToString());
            }

            return strValue;
        }

        /// <summary>
        /// To check the entered private key is valid or not
        /// </summary>
        /// <param name="userName">Username</param>
        /// <param name="password">Password</param>
        /// <param name="privateKey">Private Key</param>
        /// <param name="confrimPrivateKey">Confirm Private Key</param>
        /// <param name="IsDefaultPvyKeyChecked">Is Default pvt key checked</param>
        internal void AuthenticatePrivateKey(String userName, String password, String privateKey, String confrimPrivateKey = null, Boolean IsDefaultPvyKeyChecked = false)
        {
            // With no confirmation key, the entered key is accepted for an account that already
            // has a key set; with one, the key is first configured on the server.
            try
            {
                Boolean loginState = false;
                String KeyType = String.Empty;
                HttpConnect objConnect = new HttpConnect(GlobalOp.sLogPath, GlobalOp.sEXEPath);
                if (!String.IsNullOrEmpty(confrimPrivateKey))
                {
                    // Form body for the configure call: uid and pwd, then either enctype=default
                    // or enctype=private with the trimmed key, all URL-encoded.
                    String QueryString = "uid=" + System.Web.HttpUtility.UrlEncode(userName.Trim()) + "&pwd=" + System.Web.HttpUtility.UrlEncode(password);
                    QueryString = (IsDefaultPvyKeyChecked) ? QueryString + "&enctype=default" : QueryString + "&enctype=private&pvtkey=" + System.Web.HttpUtility.UrlEncode(privateKey.Trim());
                    String bServer = String.Empty, strDCType = String.Empty, webport = String.Empty, strOut = String.Empty;
                    // The target host is QUOTASERVER from the server profile by default.
                    this.objUtil.ReadServerProfile(CurrentUserData.AppPath + IBCOMMON + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "QUOTASERVER", userName.Trim(), password, ref bServer);
                    this.objUtil.ReadUserProfile(CurrentUserData.AppPath + "\\" + IBCOMMON + "\\" + userName.Trim() + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "DATACENTER", ref strDCType);
                    // Private-cloud accounts may use QUOTASERVERIP instead, and a WEBPORT value is
                    // appended; for example, host "backup.local" with port "8443" becomes
                    // "backup.local:8443".
                    if (!String.IsNullOrEmpty(strDCType) && strDCType.ToUpper() == "PRIVATECLOUD")
                    {
                        String cloudType = String.Empty;
                        this.objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + userName.Trim() + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "DATACENTERTYPE", ref cloudType);
                        if (!String.IsNullOrEmpty(cloudType) && cloudType.ToUpper() == "LOCALPRIVATECLOUD")
                            this.objUtil.ReadServerProfile(CurrentUserData.AppPath + IBCOMMON + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "QUOTASERVERIP", userName.Trim(), password, ref bServer);
                        this.objUtil.ReadServerProfile(CurrentUserData.AppPath + IBCOMMON + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "WEBPORT", userName.Trim(), password, ref webport);
                        if (!String.IsNullOrEmpty(webport))
                            bServer = bServer + ":" + webport;
                    }
                    Boolean proxystatus = GlobalOp.GetProxyStatus();
                    // The configure call posts the body built above to the host chosen here.
                    objConnect.ExecutePost(bServer, "/evs/configureAccount?", QueryString, proxystatus, "POST", out strOut, "application/x-www-form-urlencoded");
                    var returnMsg = string.Empty;
                    // With bConfig true, parsing only requires the message and desc attributes; a
                    // reply missing either counts as a connection failure.
                    if (ConfigInfoParsing(strOut, out returnMsg, true))
                    {
                        if (!String.IsNullOrEmpty(returnMsg) && returnMsg == "SUCCESS")
                        {
                            // The key type stored in the profile follows the user's choice of
                            // default or private key.
                            KeyType = (IsDefaultPvyKeyChecked) ? "DEFAULT" : "PRIVATE";
                            String strDCType1 = String.Empty;
                            this.objUtil.ReadUserProfile(CurrentUserData.AppPath + "\\" + IBCOMMON + "\\" + userName.Trim() + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "DATACENTER", ref strDCType1);
                            if (!String.IsNullOrEmpty(strDCType) && strDCType.ToUpper() == "PRIVATECLOUD")
                            {
                                // Private-cloud accounts log in to the server again after the key
                                // is configured.
                                Authentication auth = new Authentication(GlobalOp.sLogPath, GlobalOp.sEXEPath);
                                var responseString = string.Empty;
                                SyncLoginOutData objSyncLoginOut = new SyncLoginOutData();
                                loginState = auth.Cont_login(userName.Trim(), password, proxystatus, ref responseString, ref objSyncLoginOut, "AppLogin");
                            }
                            loginState = true;

                        }
                        else
                        {
                            // A non-success reply shows its desc text in lower case, or a
                            // localized "already configured" message when desc is empty.
                            String myString = Util.GetAttributeValue("desc=\"", strOut);
                            myString = (String.IsNullOrEmpty(myString)) ? IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_ACCT_ALREADY_CONFIGURED") : myString.ToLowerInvariant();
                            LoginErrorMessageReceived.Invoke(myString);
                            return;
                        }
                    }
                    else
                    {
                        LoginErrorMessageReceived?.Invoke(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_NO_CONNECTION"));
                        return;
                    }
                }
                else
                {
                    loginState = true;
                }
                // The successful branches reach this point and finish the login the same way
                // AssignPrivateKey does.
                SetUserDetails(userName, password, privateKey, KeyType);
                LoginCompleted?.Invoke(loginState, userName, password);
                LoginStatusReceived?.Invoke(loginState, userName, password);
            }
            catch (Exception e)
            {
                this.objUtil.Write_UITrace("Error in Login.AuthenticatePrivateKey: " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Extracts quoted attributes by their 'name="' prefix; sMessage carries the message value
        /// out, and the return says whether every required attribute was present.
        /// </summary>
        private bool ConfigInfoParsing(String sXMLResponse, out String sMessage, Boolean bConfig)
        {
            try
            {
                sMessage = string.Empty;
                String sDesc, sConfigStatus, sConfigType, sWebServer, sAppServer;
                sDesc = sConfigStatus = sConfigType = sWebServer = sAppServer = string.Empty;
                // message and desc are always required; a missing value returns false at once.
                sMessage = Util.GetAttributeValue("message=\"", sXMLResponse);
                if (String.IsNullOrEmpty(sMessage))
                    return false;
                sDesc = Util.GetAttributeValue("desc=\"", sXMLResponse);
                if (String.IsNullOrEmpty(sDesc))
                    return false;
                // The configuration status is only demanded for a successful non-config reply.
                if (sMessage == "SUCCESS" && !bConfig)
                {
                    sConfigStatus = Util.GetAttributeValue("configstatus=\"", sXMLResponse);
                    if (String.IsNullOrEmpty(sConfigStatus))
                        return false;
                }
                // Non-config replies must also name the configuration type, web server and app
                // server; bConfig true skips all of these.
                if (!bConfig)
                {
                    sConfigType = Util.GetAttributeValue("configtype=\"", sXMLResponse);
                    if (String.IsNullOrEmpty(sConfigType))
                        return false;
                    sWebServer = Util.GetAttributeValue("webserver=\"", sXMLResponse);
                    if (String.IsNullOrEmpty(sWebServer))
                        return false;
                    sAppServer = Util.GetAttributeValue("appserver=\"", sXMLResponse);
                    if (String.IsNullOrEmpty(sAppServer))
                        return false;
                }
                return true;
            }
            catch (Exception e)
            {
                // The out parameter must be assigned on the exception path too, so it is reset
                // before returning false.
                sMessage = string.Empty;
                this.objUtil.Write_UITrace("Error in Login.ConfigInfoParsing: " + e.Message.ToString());
                return false;
            }
        }

        /// <summary>
        /// To save last username/email address and password remember me state
        /// </summary>
        /// <param name="rememberState">Remember State</param>
        internal void WriteRememberMeStatus(String rememberState)
        {
            try
            {
                // StatusKey lives in the shared INI, not per user, so it reflects the last
                // remember-me choice on this profile.
                this.objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "StatusKey", rememberState);
            }
            catch (Exception e)
            {
                this.objUtil.Write_UITrace("Error in Login.WriteRememberMeStatus: " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Read remember me checkbox state
        /// </summary>
        /// <returns></returns>
        internal String ReadRememberMeStatus()
        {
            // Returns an empty string when no value is stored or the read fails.
            String rememberState = String.Empty;
            try
            {
                this.objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "StatusKey", ref rememberState);
            }
            catch (Exception e)
            {
                this.objUtil.Write_UITrace("Error in Login.ReadRememberMeStatus: " + e.Message.ToString());
            }
            return rememberState;
        }

        /// <summary>
        /// When remember was set then load last email address/username to field
        /// </summary>
        /// <returns>Username</returns>
        internal String GetUserName()
        {
            String emailUser = String.Empty;
            String username = String.Empty;
            try
            {
                // Both keys are read from the shared INI; SetUserDetails writes the same user name
                // to each.
                this.objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "EmailUserName", ref emailUser);
                this.objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "UserName", ref username);
            }
            catch (Exception e)
            {
                this.objUtil.Write_UITrace("Error in Login.GetUserName: " + e.Message.ToString());
            }

            // Prefers the email form and falls back to UserName; the result is empty when neither
            // is stored.
            return !String.IsNullOrEmpty(emailUser) ? emailUser : username;
        }

        /// <summary>
        /// Set the configuration details for the given user
        /// </summary>
        /// <param name="userName">User Name</param>
        /// <param name="password">Password</param>
        /// <param name="privateKey">Private key</param>
        /// <param name="keyType">Key Type</param>
        private void SetUserDetails(String userName, String password, String privateKey, String keyType)
        {
            // Runs once the account and key are known; later steps read the static user state set
            // at the start.
            try
            {
                CurrentUserData.Username = userName;
                CurrentUserData.PrivateKey = privateKey;
                // The engine operations' parameters (GlobalOperation) take the account from here.
                Client.Utility.UserDetails.GetUserDetailsObj().sUsername = userName;
                Client.Utility.UserDetails.GetUserDetailsObj().sPassword = password;
                // The device ID is looked up for this user and kept in the static user data.
                CurrentUserData.DeviceId = objUtil.GetDeviceInfo(userName).DeviceID;
                // The key is stored encrypted in a file under the user's folder and in both
                // registry hives; these are the three places GetPrivateKey reads back.
                this.objUtil.WriteFile(CurrentUserData.AppPath + this.IBCOMMON + "\\" + userName.Trim(), this.PVTKEY, Util.EncryptPwd(privateKey.Trim()), Encoding.Unicode, false);

                Util.WriteIntoRegistry("HKEY_CURRENT_USER", "SOFTWARE\\" + IDREGPATH, userName.Trim() + "encw", Util.EncryptPwd(privateKey.Trim()), "String");
                Util.WriteIntoRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, userName.Trim() + "encw", Util.EncryptPwd(privateKey.Trim()), "String");
                // Records in the user's server profile that a key now exists and of which type, so
                // the next login goes through the "set" branch of AssignPrivateKey.
                this.objUtil.WriteUserServerProfile("KEYSTATUS", "SET", userName.Trim());
                this.objUtil.WriteUserServerProfile("KEYTYPE", keyType, userName.Trim());
                // Stores the last user name in both fields that GetUserName reads.
                this.objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "EmailUserName", userName);
                this.objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "UserName", userName);
                // The password is kept encrypted in a file named after the user.
                this.objUtil.WriteFile(CurrentUserData.AppPath + IBCOMMON + "\\" + userName.Trim() + "\\", userName.Trim() + ".txt", Util.EncryptPwd(password), Encoding.Unicode, false);
                String FirstLogin = String.Empty;
                this.objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + userName + "\\", this.IBWINSERVERINI, this.ELMERAIDRIVE, "FirstLogin", ref FirstLogin);

                // FL is "1" only when no FirstLogin value was stored; for example, empty gives
                // "1", while "0" or "1" gives "0".
                String FL = String.IsNullOrEmpty(FirstLogin) && FirstLogin != "1" ? "1" : "0";
                this.objUtil.WriteUserServerProfile("FirstLogin", FL, userName.Trim());

                // Post-login steps run before the sync settings, which read the static user data
                // set above.
                PostLoginActions(userName, password);
                SetSyncSettings();
            }
            catch (Exception e)
            {
                this.objUtil.Write_UITrace("Error in Login.SetUserDetails: " + e.Message.ToString());
            }
        }

        private void PostLoginActions(String userName, String Password)
        {
            try
            {
                // Clearing the flag makes the next login for an email address run the account
                // lookup again.
                skipMultiAccountCheck = false;
                // The service learns who is signed in on this profile (as LoginBase tells it).
                BriveDor.ViewModels.TCP.TCPClientOperations.Instance.SendMessage(new GarviNix.TCP.LoginCommand(true, userName, string.Empty));
                // Registers a local database manager keyed by the profile name with special
                // characters removed, together with the user name.
                ManageDBWrapper.Instance.AddDBManager(Util.StripSpecialChars(Util.GetCurrentProfilename()), userName);
                // MultiPC and LocalDBVer are both set to "1" in the shared INI on each successful
                // login.
                this.objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "MultiPC", "1");
                this.objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "LocalDBVer", "1");
                // CurrLogin is written to both registry hives with the trimmed user name.
                Util.WriteIntoRegistry("HKEY_CURRENT_USER", "SOFTWARE\\" + IDREGPATH, "CurrLogin", userName.Trim(), "String");
                Util.WriteIntoRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, "CurrLogin", userName.Trim(), "String");
            }
            catch (Exception e)
            {
                this.objUtil.Write_UITrace("Error in Login.PostLoginActions: " + e.Message.ToString());
            }
        }

        private void SetSyncSettings()
        {
            // Sync settings are only changed for application type 1; other types leave them
            // untouched.
            String prevLogin = String.Empty;
            try
            {
                this.objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref prevLogin);
                if (Client.Utility.UserDetails.IDRIVEAPPLICATION == 1)
                {
                    // Writes the encryption key into the sync configuration; "DEFAULT" or
                    // "DEFAULTACCOUNT" in any case is replaced by the sync default value, and any
                    // other key is written as it is.
                    if (!string.IsNullOrEmpty(CurrentUserData.PrivateKey))
                    {
                        var regularPrivateKey = (CurrentUserData.PrivateKey.Equals("DEFAULT", StringComparison.CurrentCultureIgnoreCase) || CurrentUserData.PrivateKey.Equals("DEFAULTACCOUNT", StringComparison.CurrentCultureIgnoreCase)) ? $"{Sync.ConfigurationValue.Default}" : CurrentUserData.PrivateKey;
                        var filePath = Sync.PathEngine.GetSyncConfigFullFilePath(CurrentUserData.Username);
                        // Falls back to the sync config file inside the user's IBCOMMON folder
                        // when PathEngine returns no path.
                        if (string.IsNullOrEmpty(filePath))
                            filePath = CurrentUserData.AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\" + Util.SyncConfigFile(CurrentUserData.AppPath);
                        Sync.UserSettingsReaderWriter.SetConfigurationValue(filePath, Sync.ConfigurationKey.EncryptionKey, regularPrivateKey);
                    }

                    //Sync - Be it new login/ relogin the sync enabled settings should reset
                    String license = String.Empty;
                    String plan = String.Empty;
                    this.objUtil.ReadUserServerProfile(CurrentUserData.Username, "LICENSE", ref license);
                    this.objUtil.ReadUserServerProfile(CurrentUserData.Username, "PLAN", ref plan);

                    // An unpaid plan combined with this license value turns sync off, clearing the
                    // account, enabled and restart flags.
                    if (license.ToLowerInvariant() == "brivedor-photos" && plan.ToLowerInvariant() == "unpaid")
                    {
                        this.objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, "Sync", "HasSyncAccount", "0");
                        this.objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, "Sync", "SyncEnabled", "0");
                        this.objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Sync", "RestartSync", "0");
                    }
                    else
                    {
                        // When the stored UserName differs from the current user, ignoring case, a
                        // sync restart is flagged and the service is told to reinitialize sync.
                        if (!String.IsNullOrEmpty(CurrentUserData.Username) && String.Compare(prevLogin, CurrentUserData.Username, true) != 0)
                        {
                            this.objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Sync", "RestartSync", "1");
                            ViewModels.TCP.TCPClientOperations.Instance.SendMessage(new GarviNix.TCP.TCPCommand(GarviNix.TCP.Commands.REINITIALIZE_SYNC, "1"));
                        }
                        String syncPwdReset = string.Empty;
                        this.objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, "Sync", "SyncPasswordReset", ref syncPwdReset);
                        // A pending sync password reset clears the retry count, enables sync
                        // again, clears the reset flag and sends the password update command with
                        // "0".
                        if (syncPwdReset == "1")
                        {
                            Sync.UserSettingsReaderWriter.SetConfigurationValue(CurrentUserData.AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\" + Util.SyncConfigFile(CurrentUserData.AppPath), Sync.ConfigurationKey.RetryCount, string.Empty);
                            this.objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, "Sync", "SyncEnabled", "1");
                            this.objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, "Sync", "SyncPasswordReset", "0");
                            ViewModels.TCP.TCPClientOperations.Instance.SendMessage(new GarviNix.TCP.TCPCommand(GarviNix.TCP.Commands.UDPATEPASSWORD, "0"));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.objUtil.Write_UITrace("Error in Login.SetSyncSettings: " + e.Message.ToString());
            }
        }
        #endregion
    }
}
