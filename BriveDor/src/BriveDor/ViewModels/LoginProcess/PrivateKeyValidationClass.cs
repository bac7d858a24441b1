/*
 * Decides during login whether a user's encryption key is already available and, when it isn't,
 * sends a chosen private or default key to the server and stores it locally. AssignPrivateKey
 * reads KEYSTATUS and KEYTYPE from the user's profile and either loads the key through
 * GetPrivateKey or sets the two flags that tell the caller a key must be configured or created.
 * AuthenticatePrivateKey either posts the key to the configureAccount page and checks the reply
 * with ConfigInfoParsing before persisting it through PrivateKeySettings, or stores it directly
 * and then confirms it with a quota call. The key is kept encrypted in a per-user file and in a
 * per-user registry value whose name ends in "encw", and GetPrivateKey reads these back.
 */
namespace BriveDor.ViewModels.LoginProcess
{
    using Client.Utility;
    using GarviNix;
    using GarviNix.Connect;
    using GarviNix.Utility;
    using BriveDor.ViewModels.EVSOperations;
    using BriveDor.ViewModels.Utility;
    using IDUserControlLib.ViewModels.Utility;
    using Microsoft.Win32;
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading.Tasks;
    using System.Web;

    /// <summary>
    /// Holds the key found or accepted for the current login, plus two flags that AssignPrivateKey
    /// sets when no usable key exists. It shares the Util instance owned by the LoginBase it was
    /// built with.
    /// </summary>
    public class PrivateKeyValidationClass
    {
        private string privateKey;
        /// <summary>
        /// Set to true when the account needs its key entered or configured before login can go on.
        /// </summary>
        private bool isprivateKeyConfigurationRequired = false;
        /// <summary>
        /// Set to true when the profile shows no key has been set yet, so a new one must be chosen.
        /// </summary>
        private bool isNewPrivateKeyRequired = false;
        protected string IBWINSERVERINI = string.Empty;
        protected string IBWINIDRIVEINI = string.Empty;
        /// <summary>
        /// Section name used for every profile read and write in this class.
        /// </summary>
        protected string ELMERAIDRIVE = string.Empty;
        /// <summary>
        /// Literal folder name placed under the application or log path. Per-user data lives in
        /// IBCOMMON\&lt;user&gt;\.
        /// </summary>
        protected string IBCOMMON = string.Empty;
        /// <summary>
        /// File name of the encrypted private key inside the user's folder.
        /// </summary>
        private string PVTKEY = string.Empty;
        /// <summary>
        /// Registry subkey under SOFTWARE where the per-user "&lt;user&gt;encw" value is stored.
        /// </summary>
        private string IDREGPATH = string.Empty;
        private LoginBase loginBaseObj;
        private Util objUtil;
        /// <summary>
        /// Declared for callers to subscribe to. The flag values it carries match the two
        /// properties above.
        /// </summary>
        public event LoginPrivateKeyHandler LoginPrivateKeyRequired;
        public delegate void LoginPrivateKeyHandler(bool IsNewPrivateKeyRequired, bool IsPrivateKeyConfRequired = false);

        public string PrivateKey
        {
            get { return privateKey; }
            set { privateKey = value; }
        }

        public bool IsprivateKeyConfigurationRequired
        {
            get { return isprivateKeyConfigurationRequired; }
            set { isprivateKeyConfigurationRequired = value; }
        }

        /// <summary>
        /// gets the value of the uer setting value for the encryption
        /// </summary>
        public bool IsNewPrivateKeyRequired
        {
            get { return isNewPrivateKeyRequired; }
            set { isNewPrivateKeyRequired = value; }
        }

        /// <summary>
        /// Copies the INI names, key file name and registry path from ClientConstants. It reuses
        /// LoginBase's Util so that trace output and file access go through the same object.
        /// </summary>
        public PrivateKeyValidationClass(LoginBase LoginBaseObj)
        {
            IBWINSERVERINI = ClientConstants.IBWINSERVERINI;
            IBWINIDRIVEINI = ClientConstants.IBWINIDRIVEINI;
            ELMERAIDRIVE = ClientConstants.ELMERAIDRIVE;
            IBCOMMON = "IBCOMMON";
            PVTKEY = ClientConstants.PVTKEY;
            IDREGPATH = ClientConstants.IDREGPATH;
            loginBaseObj = LoginBaseObj;
            objUtil = loginBaseObj.objUtil;
        }

        ///<summary>
        ///This function checks whether logged on first time or not by reading encryptionkeystatus variable value from ini
        ///</summary>
        public bool AssignPrivateKey(string userName, string password, bool loginState)
        {
            #region variables
            // Locals named like the profile keys they receive. The local PrivateKey shadows the
            // property, so the property is only changed through this.PrivateKey.
            string KEYTYPE = string.Empty;
            string KEYSTATUS = string.Empty;
            string PrivateKey = string.Empty;
            #endregion variables

            Client.Utility.GlobalOperation objGlobalOperation = new Client.Utility.GlobalOperation();
            try
            {
                // The profile lives under AppPath\IBCOMMON\<user>\. KEYSTATUS is compared trimmed
                // and lowercased, so " Set " counts as set.
                objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + userName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "KEYSTATUS", ref KEYSTATUS);
                if (!string.IsNullOrEmpty(KEYSTATUS) && KEYSTATUS.Trim().ToLower() == ("set"))
                {
                    objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + userName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "KEYTYPE", ref KEYTYPE);
                    // "private" means the key must be found locally through GetPrivateKey.
                    // "default" means the fixed marker "DEFAULTACCOUNT" is used. Any other KEYTYPE
                    // falls out of the if and reaches the final return true without assigning
                    // PrivateKey.
                    if (KEYTYPE.Trim().ToLower() == "private")
                    {
                        PrivateKey = GetPrivateKey(userName);
                        // The server says a private key is set but no local copy was found. The
                        // caller is asked to enter the existing key (configuration required), not
                        // to create a new one.
                        if (string.IsNullOrEmpty(PrivateKey))
                        {
                            IsNewPrivateKeyRequired = false;
                            IsprivateKeyConfigurationRequired = true;
                            return false;
                        }
                        else
                        {
                            this.PrivateKey = PrivateKey;
                            return true;
                        }
                    }
                    else if (KEYTYPE.Trim().ToLower() == "default")
                    {
                        PrivateKey = "DEFAULTACCOUNT";
                        this.PrivateKey = PrivateKey;
                        return true;
                    }
                }
                else
                {
                    // Reached when KEYSTATUS is empty or is not "set". "not set" with
                    // SUBACC_ENC_FLAG "y" requires both a new key and configuration. "not set"
                    // without that flag, or any other status such as an empty string, requires
                    // only a new key.
                    if (KEYSTATUS.Trim().ToLower() == "not set".ToLower())
                    {
                        string sSubWEncFlag = string.Empty;
                        objUtil.ReadUserProfile(objGlobalOperation.sLogPath + IBCOMMON + "\\" + userName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SUBACC_ENC_FLAG", ref sSubWEncFlag);
                        if (sSubWEncFlag.ToLower() == "y")
                        {
                            IsNewPrivateKeyRequired = true;
                            IsprivateKeyConfigurationRequired = true;
                            return false;
                        }
                        isNewPrivateKeyRequired = true;
                        return false;
                    }
                    else
                    {
                        isNewPrivateKeyRequired = true;
                        return false;
                    }
                }
            }
            catch (System.Exception Ex)
            {
                objUtil.Write_UITrace("Error in PrivateKeyValidationClass.AssignPrivateKey: " + Ex.Message.ToString());
                return true;
            }
            return true;
        }

        /// <summary>
        /// This Function parses config/validate XML response
        /// </summary>
        private bool ConfigInfoParsing(string sXMLResponse, out string sMessage, bool bConfig)
        {
            try
            {
                sMessage = string.Empty;
                string EnableConfig = string.Empty;
                string QuotaField = string.Empty;
                string WebPort = string.Empty;
                string webServer = string.Empty;
                string appServer = string.Empty;
                // Each attribute is pulled out by its name plus the opening quote. sMessage is set
                // before any early return, so callers may see it even when the method returns
                // false.
                sMessage = Util.GetAttributeValue("message=\"", sXMLResponse);
                if (string.IsNullOrEmpty(sMessage))
                {
                    return false;
                }
                string desc = Util.GetAttributeValue("desc=\"", sXMLResponse);
                if (string.IsNullOrEmpty(desc))
                {
                    return false;
                }
                if (sMessage == "SUCCESS")
                {
                    if (!bConfig)
                    {
                        string config_status = Util.GetAttributeValue("configstatus=\"", sXMLResponse);
                        if (string.IsNullOrEmpty(config_status))
                        {
                            return false;
                        }
                    }
                }
                if (!bConfig)
                {
                    string config_type = Util.GetAttributeValue("configtype=\"", sXMLResponse);
                    if (string.IsNullOrEmpty(config_type))
                    {
                        return false;
                    }
                    webServer = Util.GetAttributeValue("webserver=\"", sXMLResponse);
                    if (string.IsNullOrEmpty(webServer))
                    {
                        return false;
                    }
                    appServer = Util.GetAttributeValue("appserver=\"", sXMLResponse);
                    if (string.IsNullOrEmpty(appServer))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception Ex)
            {
                // sMessage is cleared on failure so the out value never carries a partial result.
                objUtil.Write_UITrace("Error in PrivateKeyValidationClass.ConfigInfoParsing: " + Ex.Message.ToString());
                sMessage = string.Empty;
                return false;
            }
        }

        ///<summary>
        /// AuthenticatePrivateKey().
        /// function for authenticating the privatekey entered by user,if private key is valid for authenticating server encrypted strings
        /// then only that private key is stored in ini file and given for encryption else we will ask for a new or older private key.
        /// this function is called from PvtKeyUserControl of login page
        ///</summary>
        internal bool AuthenticatePrivateKey(string userName, string password, string privateKey, string confrimPrivateKey = null, bool IsDefaultPvyKeyChecked = false)
        {
            try
            {
                Client.Utility.GlobalOperation objGlobalOperations = new Client.Utility.GlobalOperation();
                bool logged_in = false;
                String responseString = string.Empty;

                HttpConnect objHttpConnect = new HttpConnect(objGlobalOperations.sLogPath, objGlobalOperations.sEXEPath);
                // The single | evaluates both operands. Either a non-empty confirmation or the
                // default checkbox selects the server configure path.
                if (!String.IsNullOrEmpty(confrimPrivateKey) | IsDefaultPvyKeyChecked)
                {
                    string postData = "uid=" + HttpUtility.UrlEncode(userName.Trim()) + "&pwd=" + HttpUtility.UrlEncode(password);
                    //createing post data for encryption server
                    postData = IsDefaultPvyKeyChecked == true ? postData + "&enctype=default" : postData + "&enctype=private&pvtkey=" + HttpUtility.UrlEncode(privateKey.Trim());
                    string sBaseURL = string.Empty;
                    string proxyString = string.Empty;
                    string mcUserName = string.Empty;
                    string webport = string.Empty;
                    string strIP = "";
                    // Builds the request target. For PRIVATECLOUD, a LOCALPRIVATECLOUD type
                    // replaces the base with QUOTASERVERIP, and a non-empty WEBPORT is appended,
                    // so "host" and "8443" become "host:8443". For other datacenters, QUOTASERVER
                    // is read again from the log path.
                    objUtil.ReadServerProfile(CurrentUserData.AppPath + IBCOMMON + "\\", IBWINSERVERINI, ELMERAIDRIVE, "QUOTASERVER", userName.Trim(), password, ref sBaseURL);
                    string datacenter = string.Empty;
                    objUtil.ReadUserProfile(CurrentUserData.AppPath + "\\" + IBCOMMON + "\\" + userName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DATACENTER", ref datacenter);
                    if (!string.IsNullOrEmpty(datacenter) && datacenter.ToUpper() == "PRIVATECLOUD")
                    {
                        string datacenterType = string.Empty;
                        objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + userName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DATACENTERTYPE", ref datacenterType);
                        if (!string.IsNullOrEmpty(datacenterType) && datacenterType.ToUpper() == "LOCALPRIVATECLOUD")
                        {
                            objUtil.ReadServerProfile(CurrentUserData.AppPath + IBCOMMON + "\\", IBWINSERVERINI, ELMERAIDRIVE, "QUOTASERVERIP", userName.Trim(), password, ref sBaseURL);
                        }
                        objUtil.ReadServerProfile(CurrentUserData.AppPath + IBCOMMON + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WEBPORT", userName.Trim(), password, ref webport);
                        if (!string.IsNullOrEmpty(webport))
                        {
                            sBaseURL += ":" + webport;
                        }
                    }
                    bool bProxyStatus = objGlobalOperations.GetProxyStatus();
                    string strPageRequested = "/evs/configureAccount?";
                    // The final page is "/sc/evs/configureAccount?".
                    strPageRequested = "/sc" + strPageRequested;
                    //Reading URL from BriveDorServer.ini file.
                    if (string.IsNullOrEmpty(datacenter) || datacenter.ToUpper() != "PRIVATECLOUD")
                    {
                        objUtil.ReadServerProfile(objGlobalOperations.sLogPath + IBCOMMON + "\\", IBWINSERVERINI, ELMERAIDRIVE, "QUOTASERVER", userName.Trim(), password, ref sBaseURL);
                    }

                    // strIP is read separately and passed with the base URL to ExecutePostWithIP.
                    // It holds QUOTASERVERIP even when that value already became the base.
                    objUtil.ReadServerProfile(objGlobalOperations.sLogPath + IBCOMMON + "\\", IBWINSERVERINI, ELMERAIDRIVE, "QUOTASERVERIP", userName.Trim(), password, ref strIP);

                    objHttpConnect.ExecutePostWithIP(sBaseURL, strIP, strPageRequested, postData, bProxyStatus, "POST", ref responseString, "application/x-www-form-urlencoded");
                    string sMessage = string.Empty;
                    // ConfigInfoParsing is called with bConfig true, so only message and desc are
                    // required. The SUCCESS check that follows decides the outcome.
                    if (ConfigInfoParsing(responseString, out sMessage, true))
                    {
                        if (!string.IsNullOrEmpty(sMessage) && sMessage == "SUCCESS")
                        {
                            // With the default option the stored key becomes the marker
                            // "DEFAULTACCOUNT", the same value AssignPrivateKey uses for the
                            // "default" key type.
                            privateKey = IsDefaultPvyKeyChecked == true ? "DEFAULTACCOUNT" : privateKey;
                            string datacenter1 = string.Empty;
                            objUtil.ReadUserProfile(CurrentUserData.AppPath + "\\" + IBCOMMON + "\\" + userName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DATACENTER", ref datacenter1);
                            // Only private-cloud accounts log in here, and PrivateKeySettings is
                            // called only when that login succeeds. For other accounts the server
                            // accepts the key, but this method writes nothing to disk or the
                            // registry.
                            if (!string.IsNullOrEmpty(datacenter) && datacenter.ToUpper() == "PRIVATECLOUD")
                            {
                                Authentication objAuthenticationOut = new Authentication(objGlobalOperations.sLogPath, objGlobalOperations.sEXEPath);
                                SyncLoginOutData _SyncLoginOutData = new SyncLoginOutData();
                                string error = string.Empty;
                                logged_in = objAuthenticationOut.Cont_login(userName.Trim(), password, bProxyStatus, ref error, ref _SyncLoginOutData, "AppLogin");
                            }
                            if (logged_in)
                            {
                                PrivateKeySettings(privateKey, userName, IsDefaultPvyKeyChecked);
                            }
                            logged_in = true;
                            
                            this.PrivateKey = privateKey;
                            return true;
                        }
                        // On a non-SUCCESS reply the server's desc is shown in lowercase.
                        // MSG_UNABLESETPVTKEY is used when desc is empty, and also when the reply
                        // failed ConfigInfoParsing.
                        string msgString = Util.GetAttributeValue("desc=\"", responseString);
                        msgString = string.IsNullOrEmpty(msgString) ? LocalizationUtility.GetLocalizedMessage("MSG_UNABLESETPVTKEY") : msgString.ToLowerInvariant();
                        loginBaseObj.OnLoginErrorMessageReceived(msgString);

                        return false;
                    }
                    loginBaseObj.OnLoginErrorMessageReceived(LocalizationUtility.GetLocalizedMessage("MSG_UNABLESETPVTKEY"));
                    return false;
                }

                Client.Utility.GlobalOperation objClientGlobalOperations = new Client.Utility.GlobalOperation();
                // Local path: a non-empty key is written encrypted to the PvtKeyFile resource
                // name, to the HKEY_CURRENT_USER "<user>encw" value, and, with the password, to
                // "<user>.txt". CurrentUserData is filled in before EVSEncode and the dedup lookup
                // below, which read from it.
                if (privateKey != "")
                {
                    string PvtKeyFile = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("PvtKeyFile");
                    PrivateKey = privateKey;
                    CurrentUserData.PrivateKey = privateKey;
                    CurrentUserData.Username = userName.Trim();
                    CurrentUserData.Password = password;
                    objUtil.WriteFile(objClientGlobalOperations.sLogPath + IBCOMMON + "\\" + userName.Trim() + "\\", PvtKeyFile, Util.EncryptPwd(privateKey), System.Text.Encoding.Unicode, false);
                    Util.WriteIntoRegistry("HKEY_CURRENT_USER", "SOFTWARE\\" + IDREGPATH, userName.Trim() + "encw", Util.EncryptPwd(privateKey), "String");
                    objUtil.WriteFile(objClientGlobalOperations.sLogPath + IBCOMMON + "\\" + userName.Trim() + "\\", userName.Trim() + ".txt", Util.EncryptPwd(password), Encoding.Unicode, false);
                    EncodeCredentials objEncodeCredentials = new EncodeCredentials();
                    objEncodeCredentials.EVSEncode();
                }

                #region IsDedupServer
                string IsDedupServer = string.Empty;
                // The dedup lookup uses CurrentUserData.Username. When privateKey is empty, that
                // is whatever an earlier login left there. Only the exact string "1" enables
                // dedup. An empty or any other value disables it.
                objUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IsDedupServer", ref IsDedupServer);
                if (IsDedupServer == "1")
                {
                    UtilDedup.Instance.IsDedupServer = true;
                }
                else
                {
                    UtilDedup.Instance.IsDedupServer = false;
                }
                //End IsDedupServer
                #endregion IsDedupServer

                Task<bool> task = CheckForQuota();
                // The quota task is waited on synchronously, so this method stays non-async and
                // returns a plain bool.
                task.Wait();
                if (!task.Result)
                {
                    string sValuePasswordAttempts = string.Empty;
                    // PTRY_<user> is read from IBWINIDRIVEINI. Only the exact value "10" adds the
                    // too-many-attempts message.
                    objUtil.ReadUserProfile(objGlobalOperations.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PTRY_" + CurrentUserData.Username, ref sValuePasswordAttempts);
                    if (sValuePasswordAttempts == "10")
                    {
                        loginBaseObj.OnLoginErrorMessageReceived(LocalizationUtility.GetLocalizedMessage("MSG_TOO_MANY_ATTEMPTS"));
                    }
                    //Delete pvt key if error comes while calling Web api
                    objUtil.DeleteEncFile(userName.Trim());
                    Util.DeleteValueFromRegistry("SOFTWARE\\" + IDREGPATH, userName.Trim() + "encw", null);

                    return false;
                }
            }
            catch (Exception Ex)
            {
                objUtil.Write_UITrace("Error in PrivateKeyValidationClass.AuthenticatePrivateKey: " + Ex.Message.ToString());
                return false;
            }
            this.PrivateKey = privateKey;
            return true;
        }

        /// <summary>
        /// This function get the Quota call
        /// </summary>
        /// <returns>bool value whether success(true) or fail(false)</returns>
        private async Task<bool> CheckForQuota()
        {
            string sResponse = string.Empty;
            try
            {
                Quota _Quota = new Quota();
                sResponse = await _Quota.GetQuota(false);
                // A null reply throws when Equals is called on it. The catch below turns that into
                // false.
                if (sResponse.Equals("Refresh Quota")) return false;
            }
            catch (Exception Ex)
            {
                objUtil.Write_UITrace("Error in PrivateKeyValidationClass.CheckForQuota: " + Ex.Message.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// function for Stores or replaces the private key in settings
        /// </summary>
        public void PrivateKeySettings(string privateKey, string UserName, bool IsDefaultPvyKeyChecked)
        {
            try
            {
                Client.Utility.GlobalOperation objClientGlobalOperations = new Client.Utility.GlobalOperation();
                string KEYSTATUS = string.Empty;
                objUtil.ReadUserProfile(objClientGlobalOperations.sLogPath + IBCOMMON + "\\" + UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "KEYSTATUS", ref KEYSTATUS);
                //This portion will execute when user logs in for the first time after private cloud purchase and after cloud switch.
                //In case of private cloud, namespace is always set.
                //If the first operation user is doing is login, then encryption is not setup on the UI side. So we are setting it here. Earlier this thing was happening due to user getting the prompt to set the encryption key, if user provides the encryption key
                //then it gets set. In hybrid mode user never gets chance to set up the encryption key that's why this portion is added.
                if (KEYSTATUS == "SET")
                {
                    objUtil.WriteFile(objClientGlobalOperations.sLogPath + IBCOMMON + "\\" + UserName.Trim(), PVTKEY, Util.EncryptPwd(privateKey.Trim()), System.Text.Encoding.Unicode, false);
                    Util.WriteIntoRegistry("HKEY_CURRENT_USER", "SOFTWARE\\" + IDREGPATH, UserName.Trim() + "encw", Util.EncryptPwd(privateKey.Trim()), "String");
                    // The key is written to both HKEY_CURRENT_USER and HKEY_LOCAL_MACHINE.
                    // GetPrivateKey falls back from the first to the second.
                    Util.WriteIntoRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, UserName.Trim() + "encw", Util.EncryptPwd(privateKey.Trim()), "String");
                    string EncryptedPassword = "";
                    objUtil.Read_File(objClientGlobalOperations.sLogPath + IBCOMMON + "\\" + UserName.Trim() + "\\", UserName.Trim() + ".txt", ref EncryptedPassword);
                    EncryptedPassword = Util.DecryptPwd(EncryptedPassword);
                    return;
                }
                if (IsDefaultPvyKeyChecked == true)
                {
                    objUtil.WriteUserServerProfile("KEYSTATUS", "SET", UserName.Trim());
                    objUtil.WriteUserServerProfile("KEYTYPE", "DEFAULT", UserName.Trim());
                }
                else
                {
                    objUtil.WriteFile(objClientGlobalOperations.sLogPath + IBCOMMON + "\\" + UserName.Trim(), PVTKEY, Util.EncryptPwd(privateKey.Trim()), System.Text.Encoding.Unicode, false);
                    Util.WriteIntoRegistry("HKEY_CURRENT_USER", "SOFTWARE\\" + IDREGPATH, UserName + "encw", Util.EncryptPwd(privateKey.Trim()), "String");
                    Util.WriteIntoRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, UserName.Trim() + "encw", Util.EncryptPwd(privateKey.Trim()), "String");
                    objUtil.WriteUserServerProfile("KEYSTATUS", "SET", UserName.Trim());
                    objUtil.WriteUserServerProfile("KEYTYPE", "PRIVATE", UserName.Trim());
                }
            }
            catch (Exception Ex)
            {
                // Errors are only traced. The caller is not told, and any writes made before the
                // failure stay in place.
                objUtil.Write_UITrace("Error in PrivateKeyValidationClass.PrivateKeySettings: " + Ex.Message.ToString());
            }
        }


        /// <summary>
        /// Function to get the private key on Login
        /// </summary>

        public string GetPrivateKey(string userName)
        {
            string privateKey = string.Empty;
            Client.Utility.GlobalOperation objGlobalOperations = new Client.Utility.GlobalOperation();
            try
            {
                if (System.IO.File.Exists(objGlobalOperations.sLogPath + IBCOMMON + "\\" + userName + "\\" + PVTKEY))
                {
                    objUtil.Read_File(CurrentUserData.AppPath + IBCOMMON + "\\" + userName + "\\", PVTKEY, ref privateKey);
                    privateKey = Util.DecryptPwd(privateKey);
                }
                else
                {
                    object data = null;
                    data = Util.ReadFromRegistry("HKEY_CURRENT_USER", "Software\\" + IDREGPATH, userName.Trim() + "encw");
                    // HKEY_LOCAL_MACHINE is read only when the current-user value is missing, so a
                    // per-user entry takes precedence.
                    if (data == null)
                        data = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, userName.Trim() + "encw");
                    if (data != null)
                    {
                        privateKey = data.ToString();
                        privateKey = Util.DecryptPwd(privateKey);
                        data = null;
                    }
                }
            }
            catch (Exception Ex)
            {
                objUtil.Write_UITrace("Error in PrivateKeyValidationClass.GetPrivateKey: " + Ex.Message.ToString());
            }
            return privateKey;
        }
    }
}
