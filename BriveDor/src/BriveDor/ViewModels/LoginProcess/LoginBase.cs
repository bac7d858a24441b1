/*
 * Handles the shared steps of signing a user in. A subclass supplies Login and DoVaildation and
 * calls back into this class to check retry blocks, validate with the server, raise outcome events
 * and save the session. Failed attempts are counted per user in the INI key "LTRY_<user>". The
 * tenth failure stamps a block time and starts a five-minute timer that clears the in-memory block
 * flag. DoBasicValidationUICheck checks both before it allows another try. After a successful
 * login, SetUserDetails records the user in global state, INI files, the registry and the sync
 * configuration, notifies services over TCP and detects a change of user. CommonThreadStart then
 * runs first-login setup, fills default INI values and starts database, device, checksum and
 * background tasks.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using Client.Utility;

using GarviNix;
using GarviNix.NamedPipes;
using GarviNix.LDB;
using GarviNix.Utility;
using GarviNix.Scheduler;
using BriveDorModels;
using System.Threading.Tasks;
using GarviNix.Connect;
using BriveDor.ViewModels.TCP;
using IDUserControlLib.ViewModels.Utility;
using GarviNix.TCP;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using Sync;
using System.Timers;

namespace BriveDor.ViewModels.LoginProcess
{
    /// <summary>
    /// Base Class for All Login process like Normal login/SSO etc
    /// </summary>
    public abstract class LoginBase
    {
        /// <summary>
        /// Shared helper for the INI reads and writes, file writes and UI trace lines used by every
        /// method here. It is built in the constructor from AppPath, ExePath and ProfileName.
        /// </summary>
        public Util objUtil;
        public HttpConnect objHttps;
        /// <summary>
        /// Supplies sLogPath, sAppPath and sEXEPath, which build most profile paths below. Several
        /// methods also create their own local GlobalOperation and take paths from that one
        /// instead.
        /// </summary>
        protected GlobalOperation GlobalOp;
        /// <summary>
        /// Set by the constructor and replaced through UpdateUserName. It is the key suffix for the
        /// retry counters and the folder name for per-user files, so a change affects which
        /// counters and files are read.
        /// </summary>
        private string userName;
        /// <summary>
        /// Plain password held in memory. SetUserDetails copies it into the global user details and
        /// writes an encrypted copy to the per-user text file.
        /// </summary>
        private string password;
        private bool isSSO;
        private bool isGoogleSignIn;
        /// <summary>
        /// This class only reads it: CommonThreadStart passes it to GetDeviceList.
        /// </summary>
        protected bool IsAutoLogin;
        /// <summary>
        /// Filled by DoServerValidation from the authentication call, on success and on failure
        /// alike, and exposed through ErrorMsgFromServer.
        /// </summary>
        private string errorMsgFromServer;
        internal bool skipMultiAccountCheck;
        protected bool isPvtKeyAccount;
        /// <summary>
        /// Created on first read of PrivateKeyValidationObj. SetKeyDetailsForAccount reads this
        /// field directly, not through the property, so the property must have been read before
        /// SetUserDetails runs.
        /// </summary>
        private PrivateKeyValidationClass privateKeyValidationObj;
        /// <summary>
        /// Set by CheckIfUserNameChanged during SetUserDetails and passed to GetDeviceList in
        /// CommonThreadStart. It keeps its old value when CurrentUserData.Username is empty.
        /// </summary>
        public bool IsUserChanged;
        /// <summary>
        /// One-shot five-minute timer. CheckforRetryCount starts it at the tenth failure, and the
        /// tick handler disables it again.
        /// </summary>
        private System.Timers.Timer timer_LoginCheck;

        protected string AppPath = string.Empty;
        protected string ExePath = string.Empty;
        protected string ProfileName = string.Empty;
        protected string IBWINSERVERINI = string.Empty;
        protected string IBWINIDRIVEINI = string.Empty;
        protected string ELMERAIDRIVE = string.Empty;
        protected string IBCOMMON = string.Empty;
        protected string IDREGPATH = string.Empty;
        /// <summary>
        /// Last stored user name, read from the common INI at construction. SetUserDetails re-reads
        /// it before overwriting the stored name, and it is compared with the new login to detect a
        /// change of user.
        /// </summary>
        private string prevuser = string.Empty;
        /// <summary>
        /// In-memory half of the login block. CheckforRetryCount clears it and the timer tick sets
        /// it back. Because it belongs to this instance, a new LoginBase starts with login allowed,
        /// and then only the stored time stamp decides.
        /// </summary>
        private bool bAllowLogin = true;

        /// <summary>
        /// Event raised when a login error message is received
        /// </summary>
        public event LoginErrorHandler LoginErrorMessageReceived;

        /// <summary>
        /// Event Raised when login process completes
        /// </summary>
        public event LoginCompletedHandler LoginCompleted;

        /// <summary>
        /// Raised only through RaisePrivateKeyEvent, which passes the new-key, key-confirmation and
        /// SSO flags unchanged.
        /// </summary>
        public event LoginPrivateKeyHandler LoginPrivateKeyRequired;

        /// <summary>
        /// Event Raised when login status decided, value passed to next stage to start process
        /// </summary>
        public event LoginStatusHandler LoginStatusReceived;

        /// <summary>
        /// Event raised to show MultiUserAccounts window in SSO Mode
        /// </summary>
        public event MultiUserAccountHandler MultiUserAccountsReceived;

        /// <summary>
        /// Event raised to Check For MultiUser Account both in SSO and Normal mode
        /// </summary>
        public event CheckIsMultiUserAccountHandler CheckIsMultiUserAccount;

        /// <summary>
        /// Copies path constants from CurrentUserData and ClientConstants into fields before
        /// building the helpers, because objUtil needs AppPath, ExePath and ProfileName. It also
        /// loads the previously stored user name, which later change-of-user checks compare
        /// against.
        /// </summary>
        public LoginBase(string userName, string PassWord, bool isSSO, bool isGoogleSignin = false)
        {
            AppPath = CurrentUserData.AppPath;
            ExePath = CurrentUserData.ExePath;
            ProfileName = CurrentUserData.ProfileName;
            IBWINSERVERINI = ClientConstants.IBWINSERVERINI;
            IBWINIDRIVEINI = ClientConstants.IBWINIDRIVEINI;
            ELMERAIDRIVE = ClientConstants.ELMERAIDRIVE;
            IBCOMMON = "IBCOMMON";
            IDREGPATH = ClientConstants.IDREGPATH;
            GlobalOp = new GlobalOperation();
            objHttps = new HttpConnect(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            objUtil = new Util(AppPath, ExePath, ProfileName);
            this.userName = userName;
            password = PassWord;
            this.isSSO = isSSO;
            isGoogleSignIn = isGoogleSignin;
            prevuser = string.Empty;
            // Reads the "username" key from the common INI under AppPath into prevuser. An empty
            // result means no earlier user was stored, and CheckIfUserNameChanged treats that as a
            // change.
            objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "username", ref prevuser);
            if (timer_LoginCheck == null)
            {
                timer_LoginCheck = new System.Timers.Timer();
                // 300000 ms is 300 seconds, which is five minutes, the same length as the block
                // checked in DoBasicValidationUICheck.
                timer_LoginCheck.Interval = 300000;
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so the handler runs
                // apart from the UI thread.
                timer_LoginCheck.Elapsed += timer_LoginCheck_Tick;
            }
        }

        /// <summary>
        /// Call functions
        /// </summary>
        /// <param name="isAutologin">Passed for SSO case, where UI not needed</param>
        public abstract void Login(bool isAutologin = false);

        /// <summary>
        /// Do UI Validations
        /// </summary>
        public abstract void DoVaildation();

        /// <summary>
        /// Last error text returned by the server in DoServerValidation. The setter lets a caller
        /// clear or replace it.
        /// </summary>
        public string ErrorMsgFromServer
        {
            get { return errorMsgFromServer; }
            set { errorMsgFromServer = value; }
        }

        /// <summary>
        /// Replaces the in-memory password, for example after a prompt. Later calls to
        /// SetUserDetails store and encrypt this new value.
        /// </summary>
        protected internal void UpdatePassword(string pwd)
        {
            password = pwd;
        }

        /// <summary>
        /// Returns the current in-memory password, including any value set by UpdatePassword.
        /// </summary>
        protected internal string GetPassword()
        {
            return password;
        }

        /// <summary>
        /// Replaces the user name used for retry keys, per-user folders and events. Calling it
        /// between attempts moves the retry counting to the new name.
        /// </summary>
        protected internal void UpdateUserName(string user)
        {
            userName = user;
        }

        /// <summary>
        /// Invokes the event without a null check, so a handler must be subscribed before this is
        /// called.
        /// </summary>
        public virtual void OnMultiAccReceived(ObservableCollection<string> multiUserList, string notification)
        {
            MultiUserAccountsReceived.Invoke(multiUserList, notification);
        }

        /// <summary>
        /// Returns the handler's answer. With several handlers, the delegate returns the value of
        /// the last one, and with none, the call throws, so a handler must be subscribed.
        /// </summary>
        public bool OnCheckMultiAcc()
        {
            return CheckIsMultiUserAccount.Invoke();
        }

        /// <summary>
        /// Adds the current user name as the second argument, unlike the direct raise in
        /// DoBasicValidationUICheck, which lets it default to empty.
        /// </summary>
        public virtual void OnLoginErrorMessageReceived(string error)
        {
            LoginErrorMessageReceived?.Invoke(error, userName);
        }

        /// <summary>
        /// Login Block in 5 mins
        /// </summary>
        public bool DoBasicValidationUICheck()
        {
            var strMsg = string.Empty;
            try
            {
                var strValue = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRY_" + userName, ref strValue);
                if (!string.IsNullOrEmpty(strValue))
                {
                    var nRetryCounttemp = Convert.ToInt16(Util.ConvertToType("int16", strValue));
                    if (nRetryCounttemp >= 10)
                    {
                        // When no stamp exists yet, this call writes the current time and returns
                        // 0, so the first check after the tenth failure starts the five-minute
                        // clock.
                        var duration = GetLoginFailedBlockTime(userName, false);
                        // Either condition keeps the block. The stored time covers a restarted
                        // application, and bAllowLogin covers this instance until its timer fires.
                        if (duration < 5 || !bAllowLogin)
                        {
                            strMsg = LocalizationUtility.GetLocalizedMessage("MSG_TOO_MANY_SIGNIN_ATTEMPTS");
                        }
                        else
                        {
                            // Resets the counter and clears the stamp together, so the next
                            // failures count from zero and a new block gets a new stamp.
                            objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRY_" + userName, "0");
                            objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRYTIME_" + userName, "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in LoginBase.DoBasicValidationUICheck: " + ex.Message);
            }

            if (!string.IsNullOrEmpty(strMsg))
            {
                // Raised with only the message, so subscribers receive an empty user name from the
                // delegate's default.
                LoginErrorMessageReceived?.Invoke(strMsg);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Minutes elapsed since the login attempts were blocked
        /// </summary>
        public double GetLoginFailedBlockTime(string sUsername, bool bIsPvtKey)
        {
            // Uses its own GlobalOperation, so the INI path comes from a fresh sLogPath rather
            // than the GlobalOp field.
            var objOper = new GlobalOperation();
            try
            {
                var strTime = string.Empty;
                if (!bIsPvtKey)
                    objUtil.ReadUserProfile(objOper.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRYTIME_" + sUsername, ref strTime);
                else
                    objUtil.ReadUserProfile(objOper.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PTRYTIME_" + sUsername, ref strTime);

                if (!string.IsNullOrEmpty(strTime))
                {
                    // The stamp is written as month/day/year/hour/minute/second, so parts 0 to 5
                    // are month, day, year, hour, minute and second. They are reordered into the
                    // DateTime constructor's year, month, day order.
                    var timeParts = strTime.Split("/".ToCharArray());
                    if (timeParts.Length >= 5)
                    {
                        var blockedTime = new DateTime(
                            int.Parse(Util.ConvertToType("Int32", timeParts[2])),
                            int.Parse(Util.ConvertToType("Int32", timeParts[0])),
                            int.Parse(Util.ConvertToType("Int32", timeParts[1])),
                            int.Parse(Util.ConvertToType("Int32", timeParts[3])),
                            int.Parse(Util.ConvertToType("Int32", timeParts[4])),
                            int.Parse(Util.ConvertToType("Int32", timeParts[5])));
                        var now = DateTime.Now;
                        // Drops the milliseconds of now so both values are whole seconds. The
                        // result can be negative if the clock moved back after the stamp was
                        // written.
                        var currentTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
                        return (currentTime - blockedTime).TotalMinutes;
                    }
                }

                // If no valid time is stored, the current time is saved as the start of the block
                // and 0 is returned. This write goes to the "PTRYTIME_" key when bIsPvtKey is
                // true, and to the "LTRYTIME_" key otherwise.
                objUtil.WriteUserProfile(objOper.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, (bIsPvtKey ? "PTRYTIME_" : "LTRYTIME_") + sUsername, (DateTime.Now.Month.ToString("00")) + "/" + (DateTime.Now.Day.ToString("00")) + "/" + (DateTime.Now.Year.ToString("0000")) + "/" + DateTime.Now.Hour + "/" + DateTime.Now.Minute + "/" + DateTime.Now.Second);
                return 0;
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in LoginBase.GetLoginFailedBlockTime: " + ex.Message);
                return 0;
            }
        }

        public virtual void AuthenticatePrivateKey(string userName, string passWord, string privateKey, string confirmPrivateKey = "", bool isDefaultPvtKeyChecked = false)
        {
        }

        /// <summary>
        /// Forwards the three flags unchanged to LoginPrivateKeyRequired. Nothing happens if no
        /// handler is subscribed.
        /// </summary>
        public void RaisePrivateKeyEvent(bool isnewpvtkeyRequied, bool ispvtKeyConfigrequired, bool isSSOLogin = false)
        {
            LoginPrivateKeyRequired?.Invoke(isnewpvtkeyRequied, ispvtKeyConfigrequired,isSSOLogin);
        }

        /// <summary>
        /// Raises LoginCompleted first, with the two-factor flag, and then LoginStatusReceived
        /// without it. Subscribers of the second event run after those of the first.
        /// </summary>
        public void RaiseLoginSuccessEvent(string userName, string password, bool loginState, bool is2faRequired = true)
        {
            LoginCompleted?.Invoke(loginState, userName, password, is2faRequired);
            LoginStatusReceived?.Invoke(loginState, userName, password);
        }

        /// <summary>
        /// Store the logged in user details and apply sync settings
        /// </summary>
        public virtual void SetUserDetails(bool bWritetoINIFile)
        {
            try
            {
                objUtil.WriteUITrace("LoginBase: SetUserDetails call");
                SetKeyDetailsForAccount();
                var objOper = new GlobalOperation();
                Client.Utility.UserDetails.GetUserDetailsObj().bLogedin = true;
                CurrentUserData.Username = userName;
                // The engine operations' parameters (GlobalOperation) take the account from here.
                Client.Utility.UserDetails.GetUserDetailsObj().sUsername = userName;
                Client.Utility.UserDetails.GetUserDetailsObj().sPassword = password;
                // The device ID is looked up for the new user name and stored globally for later
                // device and sync calls.
                CurrentUserData.DeviceId = objUtil.GetDeviceInfo(userName).DeviceID;
                // CheckIfUserNameChanged may set prevuser to the new user. When bWritetoINIFile is
                // false, the IsBackupUserChanged test below then sees no change.
                CheckIfUserNameChanged(objOper);
                if (bWritetoINIFile)
                {
                    objUtil.WriteUserProfile(objOper.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EmailUserName", userName.Trim());
                    prevuser = string.Empty;
                    // Re-reads the stored UserName before it is overwritten at the next step, so
                    // prevuser holds the earlier account for PostLoginActions, SetSyncSettings and
                    // the backup-user check.
                    objUtil.ReadUserProfile(objOper.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref prevuser);
                }

                // Up to four writes in all: one, then three retries with a 500 ms sleep after each
                // failed retry. The worst case blocks the calling thread for about 1.5 seconds,
                // and a final failure is not reported.
                if (!objUtil.WriteUserProfile(objOper.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", userName))
                {
                    for (var attempt = 0; attempt < 3; attempt++)
                    {
                        if (objUtil.WriteUserProfile(objOper.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", userName))
                        {
                            objUtil.Write_UITrace("SetUserDetails.UserName INI SUCCESS attempt: " + attempt);
                            break;
                        }
                        Thread.Sleep(500);
                    }
                }

                // Saves the password encrypted with Util.EncryptPwd, in Unicode, to "<user>.txt"
                // inside the user's own folder under the common directory.
                objUtil.WriteFile(objOper.sLogPath + IBCOMMON + "\\" + userName.Trim() + "\\", userName.Trim() + ".txt", Util.EncryptPwd(password), Encoding.Unicode, false);

                // Flags a backup-user change only when an earlier user existed and the name
                // differs by exact, case-sensitive comparison.
                if (!string.IsNullOrEmpty(prevuser) && !prevuser.Equals(userName))
                    ViewModelService.Instance.IsBackupUserChanged = true;

                PostLoginActions(userName, password);
                SetSyncSettings();

                var dataCenter = string.Empty;
                objUtil.ReadUserProfile(objOper.sLogPath + IBCOMMON + "\\" + userName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DATACENTER", ref dataCenter);
                // Matches "PRIVATECLOUD" without regard to case. Any other value, or none, marks
                // the account as not private cloud, which decides whether the sync config below is
                // written.
                if (!string.IsNullOrEmpty(dataCenter) && dataCenter.ToUpper() == "PRIVATECLOUD")
                    Client.Utility.UserDetails.GetUserDetailsObj().bPrivateCloud = true;
                else
                    Client.Utility.UserDetails.GetUserDetailsObj().bPrivateCloud = false;

                if (UserDetails.IDRIVEAPPLICATION == APPLICATION.BRIVEDOR && !Client.Utility.UserDetails.GetUserDetailsObj().bPrivateCloud)
                {
                    var configfilePath = PathEngine.GetSyncConfigFullFilePath(CurrentUserData.Username);
                    // Falls back to a path built from the log path, the global user name and
                    // Util.SyncConfigFile when PathEngine returns nothing.
                    if (string.IsNullOrEmpty(configfilePath))
                        configfilePath = GlobalOp.sLogPath + IBCOMMON + "\\" + Client.Utility.UserDetails.GetUserDetailsObj().sUsername + "\\" + Util.SyncConfigFile(GlobalOp.sLogPath);
                    var appdatpath = PathEngine.GetSyncAppDataFullFilePath(CurrentUserData.Username);

                    if (!string.IsNullOrEmpty(CurrentUserData.PrivateKey))
                    {
                        // A stored "DEFAULT" or "DEFAULTACCOUNT" key, matched without case, is written
                        // as the ConfigurationValue.Default name, not as the literal text.
                        var keyValue = (CurrentUserData.PrivateKey.Equals("DEFAULT", StringComparison.CurrentCultureIgnoreCase) || CurrentUserData.PrivateKey.Equals("DEFAULTACCOUNT", StringComparison.CurrentCultureIgnoreCase)) ? ConfigurationValue.Default.ToString() : CurrentUserData.PrivateKey;
                        UserSettingsReaderWriter.SetConfigurationValue(configfilePath, ConfigurationKey.PrivateKey, keyValue);
                    }

                    var proxyName = string.Empty;
                    var proxyUser = string.Empty;
                    var proxyPort = string.Empty;
                    var proxyType = string.Empty;
                    // Proxy values come from the "Proxy" section of the common INI. Only non-empty
                    // values are copied, so an empty INI entry leaves the existing config value as
                    // it was.
                    objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyType", ref proxyType);
                    objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyName", ref proxyName);
                    objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyUser", ref proxyUser);
                    objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyPort", ref proxyPort);

                    if (!string.IsNullOrEmpty(proxyName))
                        UserSettingsReaderWriter.SetConfigurationValue(configfilePath, ConfigurationKey.ProxyServer, proxyName);
                    if (!string.IsNullOrEmpty(proxyUser))
                        UserSettingsReaderWriter.SetConfigurationValue(configfilePath, ConfigurationKey.ProxyUsername, proxyUser);
                    if (!string.IsNullOrEmpty(proxyPort))
                        UserSettingsReaderWriter.SetConfigurationValue(configfilePath, ConfigurationKey.ProxyPort, proxyPort);
                    if (!string.IsNullOrEmpty(proxyType))
                    {
                        // "Manual" and "Auto" are matched without regard to case. Any other
                        // non-empty type, such as "None", is stored as NoProxy.
                        var proxyValue = proxyType.Equals("Manual", StringComparison.CurrentCultureIgnoreCase) ? ConfigurationValue.Manual
                            : proxyType.Equals("Auto", StringComparison.CurrentCultureIgnoreCase) ? ConfigurationValue.Auto
                            : ConfigurationValue.NoProxy;
                        UserSettingsReaderWriter.SetConfigurationValue(configfilePath, ConfigurationKey.ProxyType, proxyValue.ToString());
                    }

                    objUtil.Write_UITrace("update loggedinstatus key");
                    // Blocks for about one second before the SelectedAccount values are written to
                    // both config files.
                    PerformOperationsWithDelayAsync(appdatpath);
                    objUtil.Write_UITrace("updated loggedinstatus key");
                    UserSettingsReaderWriter.SetConfigurationValue(appdatpath, ConfigurationKey.SelectedAccount, "TDS_NOHASH");
                    UserSettingsReaderWriter.SetConfigurationValue(configfilePath, ConfigurationKey.SelectedAccount, "TDS_NOHASH");
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in LoginBase.SetUserDetails: " + ex.Message);
            }
        }

        /// <summary>
        /// Creates the validation object on first access and passes this instance to it. Later
        /// reads return the same object.
        /// </summary>
        public PrivateKeyValidationClass PrivateKeyValidationObj
        {
            get
            {
                if (privateKeyValidationObj == null)
                    privateKeyValidationObj = new PrivateKeyValidationClass(this);
                return privateKeyValidationObj;
            }
        }

        /// <summary>
        /// Store the private key details of the account
        /// </summary>
        protected void SetKeyDetailsForAccount()
        {
            try
            {
                objUtil.WriteUITrace("SetKeyDetailsForAccount");
                var objOper = new GlobalOperation();
                var pvtKeyFile = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("PvtKeyFile");
                if (privateKeyValidationObj.PrivateKey != "")
                {
                    objUtil.WriteFile(objOper.sLogPath + IBCOMMON + "\\" + userName.Trim() + "\\", pvtKeyFile, Util.EncryptPwd(privateKeyValidationObj.PrivateKey), Encoding.Unicode, false);
                    Util.WriteIntoRegistry("HKEY_CURRENT_USER", "SOFTWARE\\" + IDREGPATH, userName.Trim() + "encw", Util.EncryptPwd(privateKeyValidationObj.PrivateKey), "String");
                    objUtil.WriteUserServerProfile("KEYSTATUS", "SET", userName.Trim());
                    // Only the exact, case-sensitive text "DEFAULTACCOUNT" is recorded as a
                    // DEFAULT key type. Any other key is recorded as PRIVATE.
                    objUtil.WriteUserServerProfile("KEYTYPE", privateKeyValidationObj.PrivateKey == "DEFAULTACCOUNT" ? "DEFAULT" : "PRIVATE", userName.Trim());
                    CurrentUserData.PrivateKey = privateKeyValidationObj.PrivateKey;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in SetKeyDetailsForAccount: " + ex.Message);
            }
        }

        /// <summary>
        /// Apply sync settings for the logged in user
        /// </summary>
        private void SetSyncSettings()
        {
            try
            {
                if (UserDetails.IDRIVEAPPLICATION == APPLICATION.BRIVEDOR)
                {
                    var license = string.Empty;
                    var plan = string.Empty;
                    objUtil.ReadUserServerProfile(userName, "LICENSE", ref license);
                    objUtil.ReadUserServerProfile(userName, "PLAN", ref plan);
                    // Both values are lower-cased before comparing, so "BriveDor-Photos" with
                    // "UNPAID" also matches. Missing values read as empty strings and do not
                    // match.
                    if (license.ToLowerInvariant() == "brivedor-photos" && plan.ToLowerInvariant() == "unpaid")
                    {
                        objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, "Sync", "HasSyncAccount", "0");
                        objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, "Sync", "SyncEnabled", "0");
                        objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Sync", "RestartSync", "0");
                        return;
                    }

                    // string.Compare with ignoreCase true treats "USER1" and "user1" as the same
                    // user, so the sync engine is restarted only for a different account.
                    if (!string.IsNullOrEmpty(CurrentUserData.Username) && string.Compare(prevuser, CurrentUserData.Username, true) != 0)
                    {
                        objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Sync", "RestartSync", "1");
                        TCPClientOperations.Instance.SendMessage(new TCPCommand(Commands.RestartSync, "1"));
                    }

                    var syncPasswordReset = string.Empty;
                    objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, "Sync", "SyncPasswordReset", ref syncPasswordReset);
                    // A pending password reset empties the stored session token, re-enables sync,
                    // clears the flag so the reset runs once, and tells the sync service over TCP.
                    if (syncPasswordReset == "1")
                    {
                        UserSettingsReaderWriter.SetConfigurationValue(CurrentUserData.AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\" + Util.SyncConfigFile(CurrentUserData.AppPath), ConfigurationKey.SessionToken, string.Empty);
                        objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, "Sync", "SyncEnabled", "1");
                        objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, "Sync", "SyncPasswordReset", "0");
                        TCPClientOperations.Instance.SendMessage(new TCPCommand(Commands.SyncPasswordChanged, "0"));
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in Login.SetSyncSettings: " + ex.Message);
            }
        }

        /// <summary>
        /// Update the logged in status twice with a delay in between
        /// </summary>
        private void PerformOperationsWithDelayAsync(string configFilePath)
        {
            try
            {
                objUtil.Write_UITrace("Sync AppData configFilePath : " + configFilePath);
                UserSettingsReaderWriter.SetConfigurationValue(configFilePath, ConfigurationKey.LoggedInStatus, "True");
                objUtil.Write_UITrace("Updated LoggedInStatus to true first time");
                Task.Delay(1000).Wait();
                UserSettingsReaderWriter.SetConfigurationValue(configFilePath, ConfigurationKey.LoggedInStatus, "True");
                objUtil.Write_UITrace("Updated LoggedInStatus to true second time");
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in LoginBase.PerformOperationsWithDelayAsync: " + ex.Message);
            }
        }

        /// <summary>
        /// Check whether a different user has logged in
        /// </summary>
        private void CheckIfUserNameChanged(GlobalOperation objOper)
        {
            try
            {
                if (!string.IsNullOrEmpty(CurrentUserData.Username))
                {
                    // Only the current name is trimmed before comparing, so the stored prevuser
                    // must have no surrounding spaces for equal names to match.
                    if (!string.IsNullOrEmpty(prevuser) && prevuser.ToLowerInvariant() != CurrentUserData.Username.Trim().ToLowerInvariant())
                    {
                        var exePath = objOper.sAppPath + "\\";
                        // Removes the scheduled-backup record, notifies the TCP service with the
                        // cleaned Windows profile name and raises LoginChanged with the old and
                        // new names. This happens before prevuser moves to the new user, so the
                        // event still sees the old name.
                        new SchBackup(objOper.sLogPath, exePath).DeletePrevUserRecord(userName, Util.StripSpecialChars(Environment.UserName));
                        var profileName = Util.StripSpecialChars(Environment.UserName);
                        TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.UserChanged, profileName));
                        var appClose = new ApplicationClose();
                        appClose.LoginChanged(this, new Util.UserChangedEventArgs(prevuser, userName));
                        prevuser = CurrentUserData.Username;
                        IsUserChanged = true;
                    }
                    else if (string.IsNullOrEmpty(prevuser) && !string.IsNullOrEmpty(CurrentUserData.Username))
                        IsUserChanged = true;
                    else
                        IsUserChanged = false;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in LoginBase.CheckIfUserNameChanged: " + ex.Message);
            }
        }

        /// <summary>
        /// Notify services and store current login
        /// </summary>
        private void PostLoginActions(string userName, string Password)
        {
            try
            {
                // Tells the service about the login together with prevuser, which SetUserDetails
                // has already set to the stored earlier name.
                TCPClientOperations.Instance.SendMessage(new LoginCommand(true, userName, prevuser));
                ManageDBWrapper.Instance.AddDBManager(Util.StripSpecialChars(Util.GetCurrentProfilename()), userName);
                TCPClientWrapper.Instance.SendMessage(new RemoteManageStatusCommand(userName, "0"));
                objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MultiPC", "1");
                objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalDBVer", "1");
                // CurrLogin is written to both HKEY_CURRENT_USER and HKEY_LOCAL_MACHINE under the
                // same key path.
                Util.WriteIntoRegistry("HKEY_CURRENT_USER", "SOFTWARE\\" + IDREGPATH, "CurrLogin", userName.Trim(), "String");
                Util.WriteIntoRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, "CurrLogin", userName.Trim(), "String");
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in LoginBase.PostLoginActions: " + ex.Message);
            }
        }

        /// <summary>
        /// Private-key retry count. CommonThreadStart loads it from the INI key
        /// "PTRY_&lt;user&gt;", using 0 when the key is missing.
        /// </summary>
        public int NPvtRetryCnt { get; set; }
        /// <summary>
        /// When true, CreateChecksumfiles returns at once and writes no checksum files.
        /// </summary>
        public bool IsForcedLogin { get; set; }

        /// <summary>
        /// Runs the post-login setup in a fixed order: first login, enumeration type, default INI
        /// values, retry count, database status, device list, checksum files and INI writes. The
        /// Win7 check and upload-rate work go to background tasks. The surrounding try does not
        /// catch exceptions thrown inside Task.Run bodies.
        /// </summary>
        public void CommonThreadStart(ReadWriteLoginDetails readWriteLogin)
        {
            try
            {
                var objDevRegistration = new DeviceRegistration();
                readWriteLogin.DoFirstLogin();
                readWriteLogin.SetEnumerationType();
                WriteSettingInitializations();

                var strValue = string.Empty;
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PTRY_" + CurrentUserData.Username, ref strValue);
                if (!string.IsNullOrEmpty(strValue))
                    NPvtRetryCnt = Convert.ToInt16(Util.ConvertToType("int16", strValue));
                else
                    NPvtRetryCnt = 0;
                // A non-dedup server always refreshes database status in the background. A dedup
                // server does so only when IsCompressionEnabled is missing from the user's server
                // INI.
                if (!UtilDedup.Instance.IsDedupServer)
                {
                    var dbStatus = new BriveDor.ViewModels.EVSOperations.EVSDBStatus();
                    Task.Run(() => { dbStatus.UpdateDBStatus(); });
                }
                else
                {
                    string compEnabled = "";
                    // The user folder is passed as part of the file argument ("<user>\" plus the
                    // server INI name) rather than as part of the directory.
                    objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", CurrentUserData.Username + "\\" + IBWINSERVERINI, ELMERAIDRIVE, "IsCompressionEnabled", ref compEnabled);

                    if (string.IsNullOrEmpty(compEnabled))
                    {
                        var dbStatus = new BriveDor.ViewModels.EVSOperations.EVSDBStatus();
                        Task.Run(() => { dbStatus.UpdateDBStatus(); });
                    }
                }

                if (UtilDedup.Instance.IsDedupServer) {
                    // Device listing runs only for dedup servers and gets the change-of-user and
                    // auto-login flags set earlier in the login.
                    objDevRegistration.GetDeviceList(readWriteLogin, IsUserChanged, IsAutoLogin);
                }

                // Must come after SetUserDetails has set the global user name, because the
                // checksum paths use GlobalOperation.sUsername while the checksum uses
                // CurrentUserData.Username.
                CreateChecksumfiles();

                readWriteLogin.InifileWritings();
                Task.Run(() => { CheckforWin7(); });
                Task.Run(() => { objUtil.CalculateUploadRate(); });
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in LoginBase.CommonThreadStart: " + ex.Message);
            }
        }

        /// <summary>
        /// Thread to Check throt and Los values in Windows 6.2 and above
        /// </summary>
        private void CheckforWin7()
        {
            try
            {
                GlobalOperation objOper = new GlobalOperation();
                // This local objUtil hides the field and is built from the log and exe paths.
                // GetLOSstatus is called on the field through this, and the catch block, outside
                // the local's scope, traces through the field.
                Util objUtil = new Util(objOper.sLogPath, objOper.sEXEPath);
                // This version test is true for 6.2 and every later version, including 10.0.
                if (Environment.OSVersion.Version >= new Version(6, 2))
                {
                    objUtil.WriteUserProfile(objOper.sAppPath + "\\" + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ISCPUTHROTTLE", "1");
                    this.objUtil.GetLOSstatus();
                }
                else
                    objUtil.WriteUserProfile(objOper.sAppPath + "\\" + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ISCPUTHROTTLE", "0");
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in LoginBase.CheckforWin7: " + ex.Message);
            }
        }

        /// <summary>
        /// Account Name and File Name Checksum Validation starts here
        /// </summary>
        private void CreateChecksumfiles()
        {
            var objOper = new GlobalOperation();
            var stext = string.Empty;
            try
            {
                if (IsForcedLogin) return;
                // Lower-casing with the invariant culture gives the same checksum for "USER1" and
                // "user1" on any system locale.
                var strchecksum = Util.CreateChecksumForString(Util.GetEncodedString(CurrentUserData.Username.ToLower(CultureInfo.InvariantCulture)));
                if (string.IsNullOrEmpty(strchecksum)) return;

                objUtil.WriteFile(objOper.sAppPath + IBCOMMON + "\\" + objOper.sUsername + "\\", objOper.sUsername + "_chk", strchecksum, Encoding.ASCII, false);
                objUtil.File_ReadLineAll(objOper.sAppPath + IBCOMMON + "\\" + objOper.sUsername + "\\", "ibwtemptxt", false, Encoding.Unicode, 0, ref stext);
                if (!string.IsNullOrEmpty(stext))
                {
                    strchecksum = Util.CreateChecksumForString(stext);
                    if (string.IsNullOrEmpty(strchecksum)) return;
                    objUtil.WriteFile(objOper.sAppPath + IBCOMMON + "\\" + objOper.sUsername + "\\", "ibwtemptxt_chk", strchecksum, Encoding.ASCII, false);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in LoginBase.CreateChecksumfiles: " + ex.Message);
            }
        }

        /// <summary>
        /// Grant Permissions
        /// </summary>
        protected void GrantPermissions()
        {
            try
            {
                string[] arList = { "LDBNEW", "IDSyncData", "ContextMenu" };

                for (var i = 0; i < arList.Length; i++)
                {
                    if (!Util.HasWritePermission(CurrentUserData.AppPath + IBCOMMON + "\\" + userName + "\\" + arList[i]))
                    {
                        var client = FileWriterPipeClient.Instance;
                        var objMessage = new FileWriterMessage();
                        objMessage.Command = FileWriterCommand.GrantPermission;
                        objMessage.FolderPath = CurrentUserData.AppPath + IBCOMMON + "\\" + userName + "\\" + arList[i];
                        client.Send(objMessage, true);
                    }
                }
                objUtil.Write_UITrace("Checked write permission to DB, sync, contextmenu");
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in LoginBase.GrantPermissions: " + ex.Message);
            }
        }

        /// <summary>
        /// Server validation ids done in Login login screen but has to be done here
        /// </summary>
        protected bool DoServerValidation(string userName, string password)
        {
            try
            {
                var strErrorMsgFromSrvr = string.Empty;
                var objAuth = new Authentication(GlobalOp.sLogPath, GlobalOp.sEXEPath);
                var loginOutData = new SyncLoginOutData();
                var proxy = GlobalOp.GetProxyStatus();
                var bLoginSts = false;
                var configfilePath = PathEngine.GetSyncConfigFullFilePath(userName);
                var appdatpath = PathEngine.GetSyncAppDataFullFilePath(userName);
                // The server error text comes back through the ref argument and is kept in
                // errorMsgFromServer whether the login passed or failed.
                bLoginSts = objAuth.Cont_login(userName, password, proxy, ref strErrorMsgFromSrvr, ref loginOutData, "AppLogin");
                errorMsgFromServer = strErrorMsgFromSrvr;
                if (bLoginSts)
                {
                    // Without a mapped sync user, only HasSyncAccount "0" is written, and the
                    // earlier selected account and sync user name in the config files stay as they
                    // were.
                    if (!string.IsNullOrEmpty(loginOutData.strMappedSyncUser))
                        {
                        UserSettingsReaderWriter.SetConfigurationValue(configfilePath, ConfigurationKey.SelectedAccount, "TDS_NOHASH");
                        UserSettingsReaderWriter.SetConfigurationValue(appdatpath, ConfigurationKey.SelectedAccount, "TDS_NOHASH");

                        UserSettingsReaderWriter.SetConfigurationValue(configfilePath, ConfigurationKey.Syncusername, loginOutData.strMappedSyncUser);
                        // Names the pipe by the current user. For example, if Util.CurrentUser
                        // gives "user1", the value becomes \\.\pipe\SyncReceiveruser1.
                        UserSettingsReaderWriter.SetConfigurationValue(appdatpath, ConfigurationKey.AppToEngineConnectionName, @"\\.\pipe\" + string.Format("SyncReceiver{0}", Util.CurrentUser(GlobalOp.sAppPath)));


                        objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + userName.Trim() + "\\", IBWINSERVERINI, "Sync", "SYNCUSER", loginOutData.strMappedSyncUser);
                        objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + userName.Trim() + "\\", IBWINSERVERINI, "Sync", "HasSyncAccount", "1");
                        Client.Utility.UserDetails.GetUserDetailsObj().sSyncUsername = loginOutData.strMappedSyncUser;
                    }
                    else
                        objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + userName.Trim() + "\\", IBWINSERVERINI, "Sync", "HasSyncAccount", "0");

                    // Sync password and PNS registration ID are stored only when the server
                    // returned them, so empty values never clear earlier ones.
                    if (!string.IsNullOrEmpty(loginOutData.strMappedSyncUserPwd))
                    {
                        UserSettingsReaderWriter.SetConfigurationValue(configfilePath, ConfigurationKey.SyncPassword, loginOutData.strMappedSyncUserPwd);
                        Client.Utility.UserDetails.GetUserDetailsObj().sSyncPassword = loginOutData.strMappedSyncUserPwd;
                    }

                    if (!string.IsNullOrEmpty(loginOutData.strSyncPNS))
                    {
                        UserSettingsReaderWriter.SetConfigurationValue(configfilePath, ConfigurationKey.PNSRegID, loginOutData.strSyncPNS);
                    }
                }
                return bLoginSts;
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in LoginBase.DoServerValidation: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Validate user details
        /// </summary>
        public void ValidateUserDetails(string userName, string pwd, bool loginState)
        {
            try
            {
                string sValue = string.Empty, sValue1 = string.Empty, sMsg = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + userName + "\\",
                            IBWINSERVERINI, ELMERAIDRIVE, "ACCSTATUS", ref sValue);

                objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + userName + "\\",
                            IBWINSERVERINI, ELMERAIDRIVE, "ACCBLOCKED", ref sValue1);

                // "C" produces the bare code "5" instead of localized text, so subscribers must
                // tell codes apart from messages.
                if (sValue == "C")
                    sMsg = "5";
                else if (sValue == "E")
                    sMsg = Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ACCT_EXPIRE"), userName);
                else if (sValue == "M")
                    sMsg = Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_ACCT_UNDER_MAINT"), userName);
                else if (sValue1.ToLowerInvariant() == "y")
                    sMsg = Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_CON_SUB_ACCT_BLOCKED"), userName);
                else if (UserDetails.IDRIVEAPPLICATION == APPLICATION.BRIVEDOR || UserDetails.IDRIVEAPPLICATION == APPLICATION.BRIVEDOR_PHOTOS)
                {
                    // Reuses sValue, so the ACCSTATUS value is replaced by OLDIDRIVEUSER from the
                    // common INI.
                    objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI,
                                ELMERAIDRIVE, "OLDIDRIVEUSER", ref sValue);

                    if (sValue == "1") sMsg = Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_ACCT_CREATED_PRIOR_DOWNLOAD"), userName);
                    else if (sValue == "2") sMsg = Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_ACCT_CREATED_PRIOR"), userName);
                    else if (sValue == "3") sMsg = Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_ACCT_CREATED_PRIOR_DOWNLOAD_IDMAC"), userName);
                    else if (!isSSO && !isGoogleSignIn) { sMsg = "4"; LoginErrorMessageReceived?.Invoke(sMsg, userName); return; }
                    else
                    {
                        // Google and SSO return after a single event. Code "2" falls
                        // through and is raised a second time, together with the user name.
                        if (isGoogleSignIn) { sMsg = "8"; LoginErrorMessageReceived(sMsg); return; }
                        if (isSSO) { sMsg = "7"; LoginErrorMessageReceived(sMsg); return; }
                        sMsg = "2"; LoginErrorMessageReceived(sMsg);
                    }
                }

                if (string.IsNullOrEmpty(sMsg))
                {
                    if (LoginCompleted != null)
                        LoginCompleted(loginState, userName, pwd, true);
                }
                else
                    LoginErrorMessageReceived(sMsg, userName);
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in LoginBase.ValidateUserDetails: " + ex.Message);
            }
        }
        public void ErrorMessageCheck()
        {
            LocalizationUtility.GetLocalizedMessage("MSG_PREF");
            LocalizationUtility.GetLocalizedMessage("MSG_WWW_ID_COM");
            LocalizationUtility.GetLocalizedMessage("MSG_CLICK");
            LocalizationUtility.GetLocalizedMessage("MSG_CONTACT");
            LocalizationUtility.GetLocalizedMessage("MSG_RE_ACTIVATE");
            LocalizationUtility.GetLocalizedMessage("MSG_CLICK_HERE");
        }

        /// <summary>
        /// Function called after autologin completion
        /// </summary>
        public void WriteSettingInitializations()
        {
            try
            {
                objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AppProfileUser", Util.StripSpecialChars(Util.GetCurrentProfilename()));

                var strValue = string.Empty;
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "COMP", ref strValue);
                //Set default ini values if not set for user
                if (string.IsNullOrEmpty(strValue))
                {
                    // The COMP key works as a marker. Once SetDefaultINIKeys has written it, later
                    // logins skip the whole default pass.
                    SetDefaultINIKeys();
                }
                objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MultiPC", "1");

                var sValue = string.Empty;
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "IGNOREPROTECTIONERRORS", ref sValue);
                if (string.IsNullOrEmpty(sValue))
                    objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "IGNOREPROTECTIONERRORS", "1");

                var multiThread = string.Empty;
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MULTIENGINE", ref multiThread);
                if (string.IsNullOrEmpty(multiThread))
                    objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MULTIENGINE", "1");
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in LoginBase.WriteSettingInitailisations: " + ex.Message);
            }
        }

        /// <summary>
        /// Set Default Values for new ini Keys
        /// </summary>
        private void SetDefaultINIKeys()
        {
            var strValue = string.Empty;
            try
            {
                strValue = string.Empty;
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "COMP", ref strValue);
                if (string.IsNullOrEmpty(strValue)) objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "COMP", "0");

                strValue = string.Empty;
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "INC", ref strValue);
                if (string.IsNullOrEmpty(strValue)) objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "INC", "0");

                strValue = string.Empty;
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UNCOMP", ref strValue);
                if (string.IsNullOrEmpty(strValue)) objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UNCOMP", "0");

                strValue = string.Empty;
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOCON", ref strValue);
                if (string.IsNullOrEmpty(strValue)) objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOCON", "1");

                // The temp folder is always reset to "IBWINTEMP" under ExePath, replacing any
                // earlier value.
                objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "TempFolder", ExePath + "\\IBWINTEMP");
                objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\" + userName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ENCON", "0");
                strValue = string.Empty;
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ConsiderBatteyLevel", ref strValue);
                if (string.IsNullOrEmpty(strValue))
                    objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ConsiderBatteyLevel", "0");

                strValue = string.Empty;
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SHUTDOWN", ref strValue);
                if (string.IsNullOrEmpty(strValue))
                    objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SHUTDOWN", "0");

                strValue = string.Empty;
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "desktopnotify", ref strValue);
                if (string.IsNullOrEmpty(strValue))
                    objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "desktopnotify", "1");

                objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "FILEVER", "0");

                objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DECRYPT", "0");
                strValue = string.Empty;
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + userName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "MIRROR", ref strValue);
                if (string.IsNullOrEmpty(strValue))
                    objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\" + userName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "MIRROR", "1");
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in LoginBase.SetDefaultINIKeys: " + ex.Message);
            }
        }

        /// <summary>
        /// LoginFailure check
        /// </summary>
        public void CheckforRetryCount()
        {
            var strRetryCount = string.Empty;
            var nRetryCounttemp = 0;
            try
            {
                objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRY_" + userName, ref strRetryCount);
                if (!string.IsNullOrEmpty(strRetryCount))
                    nRetryCounttemp = Convert.ToInt16(Util.ConvertToType("int16", strRetryCount));

                nRetryCounttemp = nRetryCounttemp + 1;

                objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRY_" + userName, nRetryCounttemp.ToString());
                if (nRetryCounttemp == 10)
                {
                    // Uses the same month/day/year/hour/minute/second format that
                    // GetLoginFailedBlockTime splits on slashes.
                    objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRYTIME_" + userName, (DateTime.Now.Month.ToString("00")) + "/" + (DateTime.Now.Day.ToString("00")) + "/" + (DateTime.Now.Year.ToString("0000")) + "/" + DateTime.Now.Hour + "/" + DateTime.Now.Minute + "/" + DateTime.Now.Second);
                    bAllowLogin = false;
                    timer_LoginCheck.Enabled = true; timer_LoginCheck.Start();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in LoginBase.CheckforRetryCount: " + ex.Message);
            }
        }

        /// <summary>
        /// LoginAttempt timer check
        /// </summary>
        private void timer_LoginCheck_Tick(object sender, EventArgs e)
        {
            try
            {
                bAllowLogin = true;
                timer_LoginCheck.Enabled = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// The handler's return value becomes the result of OnCheckMultiAcc.
        /// </summary>
        public delegate bool CheckIsMultiUserAccountHandler();

        /// <summary>
        /// The two-factor flag defaults to true, matching RaiseLoginSuccessEvent and
        /// ValidateUserDetails.
        /// </summary>
        public delegate void LoginCompletedHandler(bool loginStatus, string userName, string passWord, bool is2faRequired = true);

        /// <summary>
        /// The user name defaults to an empty string, which is what subscribers get from the raises
        /// that pass only a message.
        /// </summary>
        public delegate void LoginErrorHandler(string errorMessage, string username = "");

        /// <summary>
        /// Both optional flags default to false. RaisePrivateKeyEvent always passes all three
        /// values explicitly.
        /// </summary>
        public delegate void LoginPrivateKeyHandler(bool IsNewPrivateKeyRequired, bool IsPrivateKeyConfRequired = false, bool isSSOLogin = false);

        public delegate void LoginStatusHandler(bool loginStatus, string userName, string passWord);

        /// <summary>
        /// Carries the account list and a notification text to the window shown in SSO mode.
        /// </summary>
        public delegate void MultiUserAccountHandler(ObservableCollection<string> multiUserList, string notification);
    }
}
