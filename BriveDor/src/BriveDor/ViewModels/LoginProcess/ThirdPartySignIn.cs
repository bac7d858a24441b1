/*
 * Signs a user in through a Google, Apple or Microsoft account by asking the server for a one-time
 * token URL, passing it to Util.OpenServerUrl, and blocking on a named event until the sign-in is
 * signalled, cancelled or times out. Login drives the sequence: LoginWithThirdPartyAccount returns
 * the decrypted credentials, then server validation, private key assignment and per-user profile
 * flags follow before the success event is raised. If a private key must be supplied first, Login
 * stops at the private key event and AuthenticatePrivateKey later finishes the login using the
 * credentials Login stored in the UserName and Password fields.
 */
using Client;
using Client.Utility;
using GarviNix;
using GarviNix.Connect;
using GarviNix.Utility;
using BriveDor.ViewModels;
using BriveDor.ViewModels.Utility;
using IDUserControlLib.ViewModels.Utility;
using System;
using System.Text;
using System.Threading;
using static BriveDor.ViewModels.ViewModelServices.ViewModelService;

namespace BriveDor.ViewModels.LoginProcess
{
    public class ThirdPartySignIn : LoginBase
    {
        /// <summary>
        /// Provider chosen at construction; its name goes into every trace line and its lowercase
        /// form is sent as "appType".
        /// </summary>
        private enum ThirdPartyType
        {
            GOOGLE,
            APPLE,
            MICROSOFT
        }
        private ThirdPartyType thirdPartyType;
        /// <summary>
        /// Maps "0", "1" and "2" to Google, Apple and Microsoft; any other value, including the
        /// default empty string, falls back to Google.
        /// </summary>
        public ThirdPartySignIn(string userName, string PassWord, bool isSSO, string thirdPartyType = "") : base(userName, PassWord, isSSO, true)
        {
            switch (thirdPartyType)
            {
                case "0":
                    this.thirdPartyType = ThirdPartyType.GOOGLE;
                    break;
                case "1":
                    this.thirdPartyType = ThirdPartyType.APPLE;
                    break;
                case "2":
                    this.thirdPartyType = ThirdPartyType.MICROSOFT;
                    break;
                default:
                    this.thirdPartyType = ThirdPartyType.GOOGLE;
                    break;
            }
            // The event is named, so any process that opens the same name can set it; appName is a
            // field initializer and is already built when this line runs. It starts unsignalled
            // and stays signalled once set until Reset is called.
            waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset, appName + "WebLaunch");
            bCancelThirdPartyLogin = false;
            // Subscribed only here and removed in the finally block of LoginWithThirdPartyAccount,
            // so a second Login on the same instance no longer receives cancel notifications.
            Instance.CancelThirdPartysignin += new CancelGsigninHandler(Instance_CancelSignin);
        }

        private string strServer = String.Empty;
        /// <summary>
        /// Response to the post made to the token URL; IsLoginSuccess reads the username and
        /// password from it.
        /// </summary>
        private string outResponse = String.Empty;
        private string postBody = "";
        /// <summary>
        /// Same body as postBody plus "delete":"yes"; it is posted to the token URL after the
        /// sign-in attempt, whether or not that attempt succeeded.
        /// </summary>
        private string sPostDelToken = String.Empty;
        private readonly EventWaitHandle waitHandle;
        private bool bCancelThirdPartyLogin;
        public string g_strWindowType = String.Empty;
        /// <summary>
        /// Filled by Login from the third-party response and reused by AuthenticatePrivateKey when
        /// it is called with an empty user name.
        /// </summary>
        private string UserName = String.Empty;
        private string Password = String.Empty;
        /// <summary>
        /// Includes the Windows user name with special characters stripped, so each user gets a
        /// different event name.
        /// </summary>
        private string appName = "Global\\" + "104ed8f7-62d4-451b-bc19-fdf5b5c4fd75" + Util.StripSpecialChars(Environment.UserName);

        /// <summary>
        /// Records whether the user cancelled and wakes the five-minute wait in
        /// LoginWithThirdPartyAccount, so a cancel ends the wait at once instead of at the timeout.
        /// </summary>
        private void Instance_CancelSignin(bool isCancelSignin)
        {
            bCancelThirdPartyLogin = isCancelSignin;
            waitHandle.Set();
        }

        /// <summary>
        /// No-op override; no field validation applies because credentials come from the provider,
        /// not from typed input.
        /// </summary>
        public override void DoVaildation()
        {
            return;
        }

        public override void AuthenticatePrivateKey(string userName, string passWord, string privateKey, string confirmPrivateKey, bool isDefaultPvtKeyChecked)
        {
            try
            {
                // An empty user name means the caller has no credentials, so the ones saved by
                // Login are used instead.
                if (string.IsNullOrEmpty(userName))
                {
                    userName = UserName;
                    passWord = Password;
                }
                bool authenticateStatus = PrivateKeyValidationObj.AuthenticatePrivateKey(userName, passWord, privateKey, confirmPrivateKey, isDefaultPvtKeyChecked);
                if (authenticateStatus)
                {
                    objUtil.Write_UITrace("[" + thirdPartyType.ToString() + "] ThirdPartySignIn.SetUserDetails call after private key authentication is successful");
                    // Reached only when the private key check succeeds; a false result raises
                    // nothing here, and exceptions are only traced.
                    SetUserDetails(true);
                    RaiseLoginSuccessEvent(userName, passWord, authenticateStatus, false);
                }
            }
            catch (Exception e)
            {
                objUtil.Write_UITrace("[" + thirdPartyType.ToString() + "] Error in ThirdPartySignIn.AuthenticatePrivateKey: " + e.Message.ToString());
            }
        }

        public override void Login(bool isAutologin = false)
        {
            try
            {
                IsAutoLogin = isAutologin;
                bool isPvtKeyReq = false;
                // Blocks until the token flow finishes, is cancelled or times out; UserName and
                // Password are overwritten even on failure (set to empty strings).
                LoginWithThirdPartyAccount(out UserName, out Password, ref isPvtKeyReq);
                // The reference flag comes back true only when the server returned credentials, so
                // any failure or cancel ends Login here.
                if (!isPvtKeyReq)
                {
                    return;
                }
                UpdateUserName(UserName);
                GrantPermissions();
                // Lowercased after UpdateUserName, so UpdateUserName gets the name in its original
                // case.
                UserName = UserName.ToLowerInvariant();

                //Check whether server ip is valid
                isPvtKeyReq = DoServerValidation(UserName, Password);
                if (!isPvtKeyReq)
                {
                    if (!bCancelThirdPartyLogin)
                    {
                        ValidateUserDetails(UserName, Password, isPvtKeyReq);
                    }
                    return;
                }

                string isWebUnlinked = string.Empty;
                string isGoogleAccount = string.Empty;
                string isAppleAccount = string.Empty;
                string isMicrosoftAccount = string.Empty;
                UpdatePassword(Password);
                UpdateUserName(UserName);
                // Each read fills its reference string from the user's server ini file; a missing
                // value leaves it as string.Empty, which the later "1" checks treat as not set.
                objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, "Sync", "WebUnlink", ref isWebUnlinked);
                objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISGOOGLEACCOUNT", ref isGoogleAccount);
                objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISAPPLEACCOUNT", ref isAppleAccount);
                objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISMICROSOFTACCOUNT", ref isMicrosoftAccount);
                // When this returns false the user must create or configure a private key, and
                // login resumes through AuthenticatePrivateKey.
                bool isLoginContinue = PrivateKeyValidationObj.AssignPrivateKey(UserName, Password, isPvtKeyReq);
                objUtil.Write_UITrace(string.Format("IsLoginContinue: {0}", isLoginContinue));
                if (!isLoginContinue)
                {
                    RaisePrivateKeyEvent(PrivateKeyValidationObj.IsNewPrivateKeyRequired
                        , PrivateKeyValidationObj.IsprivateKeyConfigurationRequired, false);
                    return;
                }

                //Set the user details
                if (isGoogleAccount != "1" || isAppleAccount != "1" ||isMicrosoftAccount != "1")
                {
                    switch (thirdPartyType)
                    {
                        case ThirdPartyType.GOOGLE:
                            objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISGOOGLEACCOUNT", "1");
                            break;
                        case ThirdPartyType.APPLE:
                            objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISAPPLEACCOUNT", "1");
                            break;
                        case ThirdPartyType.MICROSOFT:
                            objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISMICROSOFTACCOUNT", "1");
                            break;
                    }
                }
                objUtil.Write_UITrace("[" + thirdPartyType.ToString() + "] ThirdPartySignIn.SetUserDetails call after assigning private key for account");
                SetUserDetails(true);
                RaiseLoginSuccessEvent(UserName, Password, isPvtKeyReq, true);
                // After a successful login a stored WebUnlink flag of "1" is reset to "0".
                if (isWebUnlinked == "1")
                {
                    objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, "Sync", "WebUnlink", "0");
                }
                return;
            }
            catch (Exception e)
            {
                objUtil.Write_UITrace("[" + thirdPartyType.ToString() + "] Error in ThirdPartySignIn.Login: " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Returns credentials through the out parameters and sets status true only when the token
        /// flow ends with a valid username and password; the cancel handler is unsubscribed on
        /// every exit path.
        /// </summary>
        private void LoginWithThirdPartyAccount(out string username, out string password, ref bool status)
        {
            username = "";
            password = "";
            try
            {
                string app = String.Empty;
                string strOut = String.Empty;
                bool IsProxy = false;
                string uid = "";
                string pwd = "";
                string srandom = "";
                string AESKey = Util.GetAESKey();
                byte[] encryptedKeyPath;
                GlobalOperation objGlobal = new GlobalOperation();
                IsProxy = objGlobal.GetProxyStatus();
                HttpConnect objHttps = new HttpConnect(CurrentUserData.AppPath, CurrentUserData.ExePath);

                strServer = "www.brivedor.com";

                app = "/brivedor/login/social/client_token";

                switch (thirdPartyType)
                {
                    case ThirdPartyType.GOOGLE:
                        srandom = "google";
                        break;
                    case ThirdPartyType.APPLE:
                        srandom = "apple";
                        break;
                    case ThirdPartyType.MICROSOFT:
                        srandom = "microsoft";
                        break;
                }

                // Plain text for the "auth" field: machine UUID followed by the current profile
                // name, the same value sent unencrypted as "machineId".
                byte[] arrPlnTxt = Encoding.UTF8.GetBytes(objUtil.GetUUID(true) + Util.GetCurrentProfilename());
                // Both bodies are built by string concatenation, not a JSON serializer, so the
                // values go in without escaping.
                postBody = "{ \"machineId\":\"" + objUtil.GetUUID(true) + Util.GetCurrentProfilename()
                  + "\",\"auth\":\"" + Util.AESEncrypt(arrPlnTxt, Encoding.UTF8.GetBytes(AESKey), out encryptedKeyPath) + "\",\"appType\":\"" + srandom + "\"}";
                // The second AESEncrypt call overwrites encryptedKeyPath, and this is the value
                // used later to decrypt the returned password.
                sPostDelToken = "{ \"machineId\":\"" + objUtil.GetUUID(true) + Util.GetCurrentProfilename()
                  + "\",\"auth\":\"" + Util.AESEncrypt(arrPlnTxt, Encoding.UTF8.GetBytes(AESKey), out encryptedKeyPath) + "\",\"appType\":\"" + srandom + "\","+"\"delete\":\"yes\"}";
                status = false;

                objUtil.Write_UITrace("[" + thirdPartyType.ToString() + "] [LoginWithThirdPartyAccount] : Running Login Script with MachineDetails");

                // The proxy check runs first; if it fails the token request is skipped and strOut
                // stays empty, so only the error reported by IsProxyValid reaches the user.
                if (!IsProxyValid(IsProxy, objHttps) || (!objHttps.ExecutePost(strServer, app, postBody, IsProxy, "POST", out strOut, "application/json")))
                {
                    if (strOut != "")
                    {
                        CheckForError(strOut);
                    }
                    status = false;
                    objUtil.Write_UITrace("[" + thirdPartyType.ToString() + "] [LoginWithThirdPartyAccount] : ThirdPartySignIn Script Failed error : " + strOut);
                }
                else
                {
                    // Leading and trailing line breaks are removed so the JSON can be parsed; the
                    // token URL is then kept in strServer.
                    strOut = strOut.Trim(new[] { '\n', '\r' });
                    strServer = Util.GetJsonAttribValue("result", "token", strOut);

                    if (!string.IsNullOrEmpty(strServer))
                    {
                        Util.OpenServerUrl(strServer);
                        waitHandle.Reset();
                        // 5 * 60 * 1000 = 300000 ms, a five-minute limit. On timeout the method
                        // returns before the delete-token post, and status stays false.
                        if (!waitHandle.WaitOne(5 * 60 *1000))
                        {
                            OnLoginErrorMessageReceived(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("THIRD_PARTY_TIMEOUT_ERR"));
                            status = false;
                            return;
                        }
                        // ExecutePost takes a host and path separately, so the scheme is stripped
                        // and the whole remaining URL is passed as the host with an empty path.
                        strServer = strServer.Replace("https://", "");
                        if (bCancelThirdPartyLogin)
                        {
                            objUtil.Write_UITrace("[" + thirdPartyType.ToString() + "] ThirdPartySignIn canceled by User.");
                        }
                        else
                        {
                            // This post's return value is ignored; success is judged only from the
                            // parsed response.
                            objHttps.ExecutePost(strServer, "", postBody, false, "POST", out outResponse, "application/json");
                            if (IsLoginSuccess(outResponse, out uid, out pwd))
                            {
                                objUtil.Write_UITrace("[" + thirdPartyType.ToString() + "] ThirdPartySignIn Login Success");
                                status = true;
                            }
                        }
                        string SMToken="";
                        try { 
                        // Posted after both a cancel and a normal attempt; a failure here is
                        // caught separately so it cannot reset a status that is already true.
                        objHttps.ExecutePost(strServer, "", sPostDelToken, false, "POST", out SMToken, "application/json");
                            objUtil.Write_UITrace("[" + thirdPartyType.ToString() + "] ThirdPartySignIn token Delete: " + SMToken);
                        }
                        catch(Exception e)
                        {
                            objUtil.Write_UITrace("[" + thirdPartyType.ToString() + "] Error in Delete token.");
                            objUtil.Write_UITrace("[" + thirdPartyType.ToString() + "] Error in ThirdPartySignIn.LoginWithThirdPartyAccount: " + e.Message.ToString());
                        }

                        if (status)
                        {
                            username = uid;
                            password = pwd;
                            // The returned password is Base64; it is decoded and decrypted with
                            // the same AES key used for the request.
                            password = Util.AESDecrypt(Convert.FromBase64String(password),
                                Encoding.UTF8.GetBytes(AESKey), encryptedKeyPath);
                        }
                        g_strWindowType = "Login".ToLowerInvariant();
                    }
                    else
                    {
                        status = false;
                        objUtil.Write_UITrace("[" + thirdPartyType.ToString() + "] [LoginWithThirdPartyAccount] : Login Script Failed No Reason Empty output.");
                    }
                }
            }
            catch (Exception e)
            {
                objUtil.Write_UITrace("[" + thirdPartyType.ToString() + "] Error in ThirdPartySignIn.LoginWithThirdPartyAccount: " + e.Message.ToString());
                status = false;
            }
            finally
            {
                Instance.CancelThirdPartysignin -= new CancelGsigninHandler(Instance_CancelSignin);
            }
        }

        /// <summary>
        /// Succeeds only when the "error" attribute is exactly the string "false" and both
        /// result.username and result.password are non-blank; for example, error "false" with an
        /// empty password returns false, but the name is still passed back.
        /// </summary>
        private bool IsLoginSuccess(string content, out string tempUserName, out string tempPassword)
        {
            tempUserName = "";
            tempPassword = "";
            try
            {
                string status = Util.GetJsonAttribValue("error", content);
                tempUserName = Util.GetJsonAttribValue("result", "username", content);
                tempPassword = Util.GetJsonAttribValue("result", "password", content);
                return (((status == "false") && (!string.IsNullOrWhiteSpace(tempUserName)) && (!string.IsNullOrWhiteSpace(tempPassword))));
            }
            catch (Exception e)
            {
                objUtil.Write_UITrace("[" + thirdPartyType.ToString() + "] Error in ThirdPartySignIn.IsLoginSuccess: " + e.Message.ToString());
                return false;
            }
        }

        private bool IsProxyValid(bool bProxy, HttpConnect objHttps)
        {
            try
            {
                string strOut;
                // When AvoidProxy is "1", no check request is made and the method returns true.
                if (!objHttps.AvoidProxy.Equals("1"))
                {
                    // A GET to ProxyCheckUrl confirms the connection works; on failure its output
                    // is shown to the user as the error message.
                    if (!objHttps.HttpPost(objHttps.ProxyCheckUrl, string.Empty, string.Empty, bProxy, "https://", "GET", out strOut, "application/x-www-form-urlencoded", true))
                    {
                        OnLoginErrorMessageReceived(strOut);
                        return false;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                objUtil.Write_UITrace("[" + thirdPartyType.ToString() + "] Error in ThirdPartySignIn.IsProxyValid: " + e.Message.ToString());
                return false;
            }
        }

        /// <summary>
        /// Shows the server's "message" attribute when the token request fails; an empty message
        /// shows nothing, and parse errors are only traced.
        /// </summary>
        private void CheckForError(string strOut)
        {
            try
            {
                string message;
                message = Util.GetJsonAttribValue("message", strOut);
                if ((message != ""))
                {
                    OnLoginErrorMessageReceived(message);
                }
            }
            catch (Exception e)
            {
                objUtil.Write_UITrace("[" + thirdPartyType.ToString() + "] Error in ThirdPartySignIn.CheckForError: " + e.Message.ToString());
            }
        }
    }
}
