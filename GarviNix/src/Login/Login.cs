/*
 * Runs sign-in for the desktop client and keeps its login state in ini files, key files and the
 * registry. LoginToBrivedor360 calls ConnectServer, which runs Execute_Cont_Login on a worker
 * thread and waits for it to finish. The worker leaves the resolved user name, password, success
 * flag and error text in instance fields, and ConnectServer reads those fields back afterwards.
 * After a successful connect, SetGetPvtKey reads the user's key state, and SetUserDetails and
 * SetLogin save credentials, flags and registry values. PrivateKeySettings and
 * CheckForConfigStatus cover the key setup path, and they rely on UserName and passWord having
 * been filled in by an earlier connect.
 */
using System;
using System.Collections.Generic;

using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Web;

using Newtonsoft.Json;

using GarviNix.AppResource;
using GarviNix.Connect;
using System.Xml.Serialization;
using GarviNix.LDB;
using GarviNix.TCP;
using GarviNix.Scheduler;
using System.Runtime.CompilerServices;
using System.Net.Sockets;
using Microsoft.Win32;
using GarviNix.Utility;
using GarviNix.MFTEnumeration;
namespace GarviNix.Login
{
    public class Login
    {

        #region variables

        /// <summary>
        /// Shared helper used by PrivateKeySettings, CheckForConfigStatus and the catch in
        /// Execute_Cont_Login; LoginToBrivedor360 replaces it with a fresh instance each time it
        /// runs.
        /// </summary>
        Utility.Util objUtil;

        /// <summary>
        /// Static, so every Login instance shares it, and each constructor overwrites it through
        /// SetAppDirName.
        /// </summary>
        static string IDRIVEAPPDIR = "";

        /// <summary>
        /// Public base folder set by callers; ProceedWithOperation searches it, and SetUserDetails
        /// passes it to SchBackup.
        /// </summary>
        public string FILEPATHNAME = "";
        /// <summary>
        /// Second public base folder, searched only by ProceedWithOperation.
        /// </summary>
        public string LOCALPATH = "";
        /// <summary>
        /// Holds the last SetGetPvtKey code seen by LoginToBrivedor360, so the caller can pick
        /// which key form to show.
        /// </summary>
        public int encryptionformsetting = 0;
        /// <summary>
        /// Set by callers; SetUserDetails compares it, ignoring case, with the incoming user name
        /// to spot a change of account.
        /// </summary>
        public string prevuser;

        /// <summary>
        /// Registry subkey that comes after "Software\" in both the HKEY_CURRENT_USER and
        /// HKEY_LOCAL_MACHINE reads and writes.
        /// </summary>
        private string IDREGPATH;
        private string SUPPORT_FILE;
        /// <summary>
        /// The server ini lives in the per-user folder (base + IBCOMMON + "\" + user + "\"); the
        /// ini named on the next line lives in the shared IBCOMMON folder.
        /// </summary>
        private string IBWINSERVERINI = "";
        private string IBWINIDRIVEINI = "";
        /// <summary>
        /// Passed as the third argument to every ReadUserProfile and WriteUserProfile call in this
        /// class.
        /// </summary>
        private string ELMERAIDRIVE = "";
        private string SCH_TERM_FILE = "";
        /// <summary>
        /// File name, inside the user's folder, that holds the encrypted key.
        /// </summary>
        private string PVT_KEY = "";
        /// <summary>
        /// Folder name appended to sAppPath or sLogPath to build every ini and key path here.
        /// </summary>
        private string IBCOMMON = "";
        string APP_ID=string.Empty;
        /// <summary>
        /// Filled in only by Execute_Cont_Login on the worker thread, and cleared by
        /// PrivateKeySettings; SetGetPvtKey returns 1 while either of the two is blank.
        /// </summary>
        string UserName = string.Empty;
        string passWord = string.Empty;        
        /// <summary>
        /// Base folder given to the constructor. It is also copied into sAppPath, so paths built
        /// from either field agree only while the two stay equal.
        /// </summary>
        string sLogPath = string.Empty;    
        string exePath = string.Empty;    
        public string sAppPath = "";
        public string strPortable = "";
        /// <summary>
        /// Token passed to the constructor; when it is non-empty, IsFreshLogin reports a fresh
        /// login.
        /// </summary>
        string token = string.Empty;
        /// <summary>
        /// Raw error text written by the worker thread and reformatted by ConnectServer once the
        /// thread has ended.
        /// </summary>
        string m_ContLogin_Error = "";
        string sErrorMsg = "";
        /// <summary>
        /// Set to true by ConnectServer when a key is supplied, and by PrivateKeySettings; it is
        /// forwarded to the server call on a fresh login.
        /// </summary>
        bool isReregistringForPrivate = false;
        /// <summary>
        /// ConnectServer sets this back to true on every call and clears it once the failure
        /// counter reaches 10.
        /// </summary>
        bool bAllowLogin = true;
        /// <summary>
        /// Success flag from the worker; Execute_Cont_Login clears it before each attempt.
        /// </summary>
        bool m_bContLogin_retVal = false;
        /// <summary>
        /// When false, a failed connect in ConnectServer traces the message and returns false at
        /// once.
        /// </summary>
        bool bLoginContinue = false;
        /// <summary>
        /// Copy of the caller's key, made by ConnectServer so that the worker can hand it to
        /// Authentication.
        /// </summary>
        string pvitkey=string.Empty;
        /// <summary>
        /// Set to true by SetGetPvtKey when the user still has to enter or choose a key (codes 2, 4
        /// and 5).
        /// </summary>
        public bool ShowPrivateKeyForm { get; set; }

        #endregion variables

        /// <summary>
        /// Reads all file, registry and ini names from the resource dictionary; the Util instance
        /// is created last, after both base paths are set.
        /// </summary>
        public Login(string localPath,string ExePath, string tokenForUserId)
        {
            this.token = tokenForUserId;
            strPortable = ResourceDictionary.Resources.GetResource("StrPortable");
            IDREGPATH = ResourceDictionary.Resources.GetResource("IDREGPATH");
            // Must run after strPortable is loaded on the line above, because it is built from
            // that value.
            SetAppDirName();
            this.exePath = ExePath;
            this.sLogPath = localPath;
            // sAppPath starts out equal to the log path, so ini paths built from either field
            // point to the same files.
            this.sAppPath = this.sLogPath;
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            this.SCH_TERM_FILE = ResourceDictionary.Resources.GetResource("scheduletermfile");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            PVT_KEY = ResourceDictionary.Resources.GetResource("PvtKeyFile");
            this.APP_ID = ResourceDictionary.Resources.GetResource("Id");
            // Default helper for the methods that use the objUtil field instead of creating their
            // own.
            this.objUtil = new Utility.Util(this.sLogPath, this.exePath);
        }

        /// <summary>
        /// Removes every space from the portable resource value, so a value like "A B" becomes
        /// "AB".
        /// </summary>
        private void SetAppDirName()
        {
            IDRIVEAPPDIR = strPortable.Replace(" ", String.Empty);
        }

        #region Public methods

        /// <summary>
        /// Gets the proxy status
        /// </summary>
        /// <returns></returns>
        public bool GetProxyStatus()
        {
            // A new Util is made on each call; any exception is reported as false, which means no
            // proxy.
            Utility.Util clsobjUtil = new Utility.Util(sLogPath, exePath);
            try
            {
                return clsobjUtil.GetProxyStatus();
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Return codes: 1 means blank credentials or a decrypted key that is empty; 2 means not
        /// set; 3 means default key type; 4 means not set with the sub-account flag; 5 means a
        /// private key that cannot be found. 0 covers a loaded key, unknown status or type values,
        /// and exceptions. The ref key is cleared first, so it stays empty unless a key is loaded.
        /// </summary>
        public int SetGetPvtKey(Utility.Util objUtil, ref String strPvtKey)
        {
            string strKeyType = string.Empty;
            string temp = string.Empty;
            strPvtKey = string.Empty;
            try
            {
                // These fields are filled only after a connect, so calling this method before
                // ConnectServer returns 1.
                if (UserName.Trim() == string.Empty || passWord.Trim() == string.Empty)
                {
                    return 1;
                }

                // Reads KEYSTATUS from the per-user server ini; the comparisons below trim the
                // value and ignore case.
                objUtil.ReadUserProfile(sAppPath + IBCOMMON + "\\" + this.UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "KEYSTATUS", ref temp);

                if (temp.Trim().ToLowerInvariant() == ("SET".ToLowerInvariant()))
                {
                    objUtil.ReadUserProfile(sAppPath + IBCOMMON + "\\" + this.UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "KEYTYPE", ref strKeyType);
                    if (strKeyType.Trim().ToLowerInvariant() == ("PRIVATE".Trim().ToLowerInvariant()))
                    {
                        // A key file in the user's folder is used first; the registry is checked
                        // only when that file is missing.
                        if ((System.IO.File.Exists(sAppPath + IBCOMMON + "\\" + this.UserName + "\\" + PVT_KEY)))
                        {
                            objUtil.Read_File(sAppPath + IBCOMMON + "\\" + this.UserName + "\\", PVT_KEY, ref strPvtKey);
                            strPvtKey = Utility.Util.DecryptPwd(strPvtKey);
                            if (strPvtKey == "")
                            {
                                return 1;
                            }
                        }
                        else
                        {
                            object keyValue = null;
                            strPvtKey = "";
                            // Looks under HKEY_CURRENT_USER first and falls back to
                            // HKEY_LOCAL_MACHINE, using the trimmed user name plus "encw" as the
                            // value name.
                            keyValue = Utility.Util.ReadFromRegistry("HKEY_CURRENT_USER", "Software\\" + IDREGPATH, this.UserName.Trim() + "encw");
                            if (keyValue == null)
                                keyValue = Utility.Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, this.UserName.Trim() + "encw");
                            if (keyValue != null)
                            {
                                strPvtKey = keyValue.ToString();
                                strPvtKey = Utility.Util.DecryptPwd(strPvtKey);
                                keyValue = null;
                                if (strPvtKey == "")
                                {
                                    return 1;
                                }
                            
                            }
                            else
                            {
                                // No file and no registry value: the key form is flagged and 5 is
                                // returned.
                                ShowPrivateKeyForm = true;
                                return 5;
                            }
                        }
                    }
                    else if (strKeyType.Trim().ToLowerInvariant() == ("DEFAULT".ToLowerInvariant()))
                    {
                        return 3;
                    }
                }
                else if (temp.Trim().ToLowerInvariant() == ("NOT SET".ToLowerInvariant()))
                {
                    // Either return path below leaves the key form flagged.
                    ShowPrivateKeyForm = true;

                    string isSubAccAuthType = string.Empty;
                    objUtil.ReadUserProfile(sAppPath + IBCOMMON + "\\" + this.UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SUBACC_ENC_FLAG", ref isSubAccAuthType);
                    // The flag is lower-cased but not trimmed, so "Y" matches and " y" does not; a
                    // match returns 4, anything else returns 2.
                    if (isSubAccAuthType.ToLowerInvariant() == "y")
                        return 4;
                    else
                        return 2;
                }
                // Reached when a key was loaded and decrypted, or when the status or type matched
                // none of the known values.
                return 0;

            }
            catch (System.Exception ex)
            {
                // The exception is traced and reported as 0, the same code as a loaded key.
                objUtil.Write_Trace("Error in Login.SetGetPvtKey: " + ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// Connects on the worker thread, stores a key the caller supplied if the server profile
        /// expects a private key, then decides the outcome from SetGetPvtKey. The result carries
        /// the retry flag from ConnectServer and whatever key SetGetPvtKey ended up with.
        /// </summary>
        public LoginResult LoginToBrivedor360(string pvtkey)
        {
            // A fresh Util replaces the shared field, which the rest of this method and the later
            // key methods use.
            this.objUtil = new Utility.Util(this.sLogPath, this.exePath);
            int net45Check = 0;
            bool bRetryRequired = true;
            try
            {
                // Blocks until the worker thread ends; UserName and passWord are read here before
                // the call, so they hold whatever an earlier run left in them.
                if (ConnectServer(objUtil, UserName, passWord, ref  net45Check, ref pvtkey, ref bRetryRequired))
                {
                    string keyType = string.Empty;
                    string keyStatus = string.Empty;
                    objUtil.ReadUserProfile(sAppPath + IBCOMMON + "\\" + this.UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "KEYSTATUS", ref keyStatus);
                    objUtil.ReadUserProfile(sAppPath + IBCOMMON + "\\" + this.UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "KEYTYPE", ref keyType);
                    // Only a non-empty key from the caller, with KEYSTATUS SET and KEYTYPE
                    // PRIVATE, is saved: encrypted to the key file and to both registry hives, and
                    // the plain key is sent in a LoginContinue message.
                    if (!string.IsNullOrEmpty(pvtkey) && keyStatus.Trim().ToLowerInvariant() == ("SET".ToLowerInvariant()) && keyType.Trim().ToLowerInvariant() == ("PRIVATE".Trim().ToLowerInvariant()))
                    {
                        objUtil.WriteFile(this.sLogPath + IBCOMMON + "\\" + this.UserName.Trim(), PVT_KEY, Utility.Util.EncryptPwd(pvtkey.Trim()), Encoding.Unicode);
                        Utility.Util.WriteIntoRegistry("HKEY_CURRENT_USER", "SOFTWARE\\" + IDREGPATH, this.UserName.Trim() + "encw", Utility.Util.EncryptPwd(pvtkey.Trim()), "String");
                        Utility.Util.WriteIntoRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, this.UserName.Trim() + "encw", Utility.Util.EncryptPwd(pvtkey.Trim()), "String");
                        GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.TCPCommand(GarviNix.TCP.Commands.LoginContinue , pvtkey));
                    }
                    // May replace pvtkey with the stored key, or clear it, depending on which path
                    // SetGetPvtKey takes.
                    int nResult = SetGetPvtKey(objUtil, ref pvtkey);
                    objUtil.Write_Trace("return value for setting option" + nResult);
                    encryptionformsetting = nResult;
                    // 0, 1 and 3 finish the login; for example the DEFAULT key type gives 3 and
                    // succeeds. 2, 4 and 5 mean a key must still be set up, so the login is
                    // reported as failed.
                    if (nResult == 0 || nResult == 3 || nResult == 1)
                    {
                        // Saves the credentials with the login flag on, which triggers the TCP
                        // login message, the database setup and the registry writes.
                        SetUserDetails(UserName, passWord.Trim(), true, true,pvtkey);
                        SetLogin(true);
                        string loggedin = string.Empty;
                        objUtil.ReadUserProfile(sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", ref loggedin);

                      
                        // TO UPDATE the Timer.
                        TCPIP.Instance.SendMessage(new TCP.TCPCommand(TCP.Commands.UpdateLastActivity, String.Empty));


                        // Success result; the caller still gets the retry flag from ConnectServer.
                        return new LoginResult() { IsLoginSuccess = true, IsRetryRequired = bRetryRequired, PvtKey = pvtkey };
                    }
                    else
                    {
                        // Credentials are still saved, but with the login flag off, so none of the
                        // login-only side effects run; the user name is then written to the shared
                        // ini and Loggedin is set to 0.
                        SetUserDetails(UserName, passWord.Trim(), false, true, pvtkey);

                        objUtil.WriteUserProfile(sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", UserName);
                 
                        SetLogin(false);
                        return new LoginResult() { IsLoginSuccess = false, IsRetryRequired = bRetryRequired, PvtKey = pvtkey };
                    }
                }
                else
                {
                    // The connect failed and ConnectServer has already traced the reason.
                    objUtil.Write_Trace("Unable to connect server - Login failed: " + UserName);
                    return new LoginResult() { IsLoginSuccess = false, IsRetryRequired = bRetryRequired, PvtKey = pvtkey };
                }
            }
            catch (Exception)
            {
                // Any exception is reported as a failed login that keeps the retry flag and key as
                // they were when it was thrown.
                return new LoginResult() { IsLoginSuccess = false, IsRetryRequired = bRetryRequired, PvtKey = pvtkey };
            }
        }

        /// <summary>
        /// Checks if the are any login data in the brivedor.ini or command line 
        /// </summary>
        /// <returns>Returns true if the data is available</returns>
        public bool IsFreshLogin(Utility.Util objUtil)
        {
            // The stored token counts only if something is left after removing the literal
            // "BriveDor360" and any leading or trailing slashes; "/BriveDor360/", for example,
            // reduces to empty.
            string tokenForUserId = objUtil.GetToken(false);
            objUtil.Write_Trace("IsFreshLogin " + !string.IsNullOrEmpty(this.token) + "::" + !string.IsNullOrEmpty(tokenForUserId));
            // A non-empty constructor token is enough to make this a fresh login, whatever the
            // stored value holds.
            if (!string.IsNullOrEmpty(this.token) || !string.IsNullOrEmpty(tokenForUserId.Replace("BriveDor360", String.Empty).Trim(new char[] { '/' })))
            {
                objUtil.Write_Trace("Token exists in brivedor.ini or arguement");
                return true;
            }
            else
            {
                objUtil.Write_Trace("Token doesn't exists and not a fresh login");
                return false;
            }         
        }

        /// <summary>
        /// Sets the login status value to the .ini file
        /// </summary>
        /// <param name="bLogin"></param>
        public void SetLogin(bool bLogin)
        {
            // On login, writes Loggedin=1 and clears the stored Token; on logout, writes only
            // Loggedin=0. After that, only on login, two per-user flags are cleared.
            Utility.Util objUtil = new Utility.Util(sLogPath, exePath);
            try
            {
                if (bLogin == true)
                {
                    objUtil.WriteUserProfile(sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", "1");
                    objUtil.WriteUserProfile(sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Token", string.Empty);
                }
                else
                {
                    objUtil.WriteUserProfile(sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", "0");

                }
                try
                {
                    string sUsername = string.Empty;
                    sUsername = this.UserName;
                    // If the UserName field is still empty, falls back to the UserName stored in
                    // the shared ini.
                    if (string.IsNullOrEmpty(sUsername))
                        objUtil.ReadUserProfile(sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUsername);
                    if (!string.IsNullOrEmpty(sUsername))
                    {
                        if (bLogin)
                        {
                            // Clears AdoptLogout and IS_DELETE_NOTIF_PENDING in that user's server
                            // ini; any failure in this inner block is swallowed, so the Loggedin
                            // write above is kept.
                            objUtil.WriteUserProfile(sAppPath + IBCOMMON + "\\" + sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AdoptLogout", String.Empty);
                            objUtil.WriteUserProfile(sAppPath + IBCOMMON + "\\" + sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IS_DELETE_NOTIF_PENDING", string.Empty);

                        }
                   }
                }
                catch
                { }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.SetLogin: " + ex.Message);
            }

        }

      
        /// <summary>
        /// Gets the license status
        /// </summary>
        /// <returns></returns>
        public bool ProceedWithOperation()
        {
            // Returns true if the support file exists in any of four places: FILEPATHNAME or
            // LOCALPATH, each checked directly and under IBCOMMON. Exceptions are traced and give
            // false.
            Utility.Util objUtil = new Utility.Util(sLogPath, exePath);
            try
            {
                if ((System.IO.File.Exists(FILEPATHNAME + SUPPORT_FILE)) || (System.IO.File.Exists(FILEPATHNAME + IBCOMMON + "\\" + SUPPORT_FILE)) || (System.IO.File.Exists(LOCALPATH + SUPPORT_FILE)) || (System.IO.File.Exists(LOCALPATH + IBCOMMON + "\\" + SUPPORT_FILE)))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.ProceedWithOperation: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Saves the user's key choice. An empty value means the default key; anything else is
        /// stored encrypted as a private key. If KEYSTATUS is already SET, only the key copies are
        /// refreshed.
        /// </summary>
        public void PrivateKeySettings(string contents, bool IsUsernameSetEmpty)
        {
            try
            {
                string keyStatus = string.Empty;
                // Marks this instance as registering for a private key, which a later
                // ConnectServer passes on to the fresh-login call.
                isReregistringForPrivate = true;

                objUtil.ReadUserProfile(sLogPath + IBCOMMON + "\\" + this.UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "KEYSTATUS", ref keyStatus);
                // This check is an exact, case-sensitive match, unlike the trimmed,
                // case-insensitive checks in SetGetPvtKey.
                if (keyStatus == "SET")
                {
                    // With the status already SET, a non-blank key overwrites the key file and
                    // both registry values, but the ini status and type stay as they are.
                    if (!string.IsNullOrEmpty(contents.Trim()))
                    {
                        objUtil.WriteFile(sLogPath + IBCOMMON + "\\" + UserName.Trim(), PVT_KEY, Utility.Util.EncryptPwd(contents.Trim()), Encoding.Unicode);
                        Utility.Util.WriteIntoRegistry("HKEY_CURRENT_USER", "SOFTWARE\\" + IDREGPATH, this.UserName.Trim() + "encw", Utility.Util.EncryptPwd(contents.Trim()), "String");
                        Utility.Util.WriteIntoRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, this.UserName.Trim() + "encw", Utility.Util.EncryptPwd(contents.Trim()), "String");
                    }
                    
                    string temp = "";
                    // Reads the user's encrypted password file and decrypts it into a local value.
                    objUtil.Read_File(sLogPath + IBCOMMON + "\\" + this.UserName.Trim() + "\\", this.UserName.Trim() + ".txt", ref temp);
                    temp = Utility.Util.DecryptPwd(temp);
                    // On this path the credentials are always cleared, whatever IsUsernameSetEmpty
                    // says.
                    UserName = string.Empty;
                    passWord = string.Empty;
                    return;
                }
                // Not trimmed, so a value made only of spaces takes the private branch and stores
                // an empty trimmed key.
                if (string.IsNullOrEmpty(contents))
                {
                    // An empty value records a default key: status SET, type DEFAULT.
                    objUtil.WriteUserServerProfile("KEYSTATUS", ("SET"), UserName.Trim());
                    objUtil.WriteUserServerProfile("KEYTYPE", ("DEFAULT"), UserName.Trim());
                }
                else
                {
                    // Writes the encrypted key to the file and both registry hives, then records
                    // status SET with type PRIVATE.
                    objUtil.WriteFile(sLogPath + IBCOMMON + ("\\") + UserName.Trim(), PVT_KEY, Utility.Util.EncryptPwd(contents.Trim()), Encoding.Unicode);
                    Utility.Util.WriteIntoRegistry("HKEY_CURRENT_USER", "SOFTWARE\\" + IDREGPATH, UserName + "encw", Utility.Util.EncryptPwd(contents.Trim()), "String");
                    Utility.Util.WriteIntoRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, this.UserName.Trim() + "encw", Utility.Util.EncryptPwd(contents.Trim()), "String");
                    objUtil.WriteUserServerProfile("KEYSTATUS", ("SET"), UserName.Trim());
                    objUtil.WriteUserServerProfile("KEYTYPE", ("PRIVATE"), UserName.Trim());
                }
               
                
                // Lets the caller clear the credentials kept after the connect.
                if (IsUsernameSetEmpty)
                {
                    UserName = string.Empty;
                    passWord = string.Empty;
                }

            }
            catch (System.Exception ex)
            {
                objUtil.Write_Trace("PrivateKeySettings: " + ex.Message);
            }
        }

        public bool CheckForConfigStatus()
        {
            string userName = string.Empty;
            string temp = string.Empty;
            try
            {
                // Reads the current user name from the shared ini and then that user's KEYSTATUS;
                // only the exact text "NOT SET" returns true.
                objUtil.ReadUserProfile(sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, this.ELMERAIDRIVE, "UserName", ref userName);
                objUtil.ReadUserProfile(sLogPath + IBCOMMON + "\\" + userName + "\\", IBWINSERVERINI, this.ELMERAIDRIVE, "KEYSTATUS", ref temp);
               
                if (temp == "NOT SET")
                    return true;
            }
            catch (System.Exception ex)
            {
                // Errors are traced, and the method falls through to false.
                objUtil.Write_Trace("CheckForConfigStatus: " + ex.Message);
            }
            return false;
        }

        #endregion PUBLIC METHODS

        #region Private methods
        /// <summary>
        /// Sets the user credentials to the .ini
        /// </summary>
        /// <param name="strUsername"></param>
        /// <param name="strPassword"></param>
        /// <param name="bLogin"></param>
        /// <param name="bWrittoINIFile"></param>
        /// <param name="pvtkey"></param>
        private void SetUserDetails(string strUsername, string strPassword, bool bLogin, bool bWrittoINIFile, string pvtkey)
        {
            // Saves credentials and, when logging in, sends the login message, sets up the user's
            // database, sets the shared flags and the registry. It also adds the user to the
            // auto-complete list and runs the encoder.
            Utility.Util objUtil = new Utility.Util(sLogPath, exePath);
            try
            {
                 // Maitained the username to deal with the token flow issue
                if (!String.IsNullOrEmpty(strUsername))
                {
                    if (!String.IsNullOrEmpty(prevuser))
                    {
                        // The account has changed since prevuser was recorded: the user's schedule
                        // record is removed through SchBackup, and cached file enumeration data
                        // for all backup sets is cleared.
                        if (prevuser.ToLowerInvariant() != strUsername.Trim().ToLowerInvariant())
                        {
                            SchBackup schBackup = new SchBackup(sLogPath, FILEPATHNAME);
                            schBackup.DeletePrevUserRecord(strUsername, Utility.Util.StripSpecialChars(System.Environment.UserName));
                            string loggeduser = Utility.Util.StripSpecialChars(System.Environment.UserName);
                            //if login is different for different user clear the enum json
                            FileEnumHandler.Instance.ClearAllBackupsetsEnumData();
                        }
                    }
	            }
            
                if (bWrittoINIFile == true)
                {
                    // EmailUserName is stored trimmed, while UserName is stored exactly as passed.
                    objUtil.WriteUserProfile(sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EmailUserName", strUsername.Trim());
                    string tempUserName = string.Empty;
                    // The old UserName is read before being overwritten, so the login message
                    // below can carry both the new and the previous name.
                    objUtil.ReadUserProfile(sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref tempUserName);
                    objUtil.WriteUserProfile(sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", strUsername);
                    // This encrypted password file is what Execute_Cont_Login reads back on a
                    // login that is not fresh.
                    objUtil.WriteFile(sLogPath + IBCOMMON + "\\" + strUsername.Trim() + "\\", strUsername.Trim() + ".txt", Utility.Util.EncryptPwd(strPassword), Encoding.Unicode);
                    if (bLogin == true)
                    {
                        // A fixed placeholder is written first and replaced when a real key is
                        // given, so the key file always holds one or the other after a login.
                        objUtil.WriteFile(sLogPath + IBCOMMON + "\\" + strUsername.Trim() + "\\", PVT_KEY, Utility.Util.EncryptPwd("DEFAULTACCOUNT"), Encoding.Unicode);
                        if (pvtkey != "")
                        {
                            objUtil.WriteFile(sLogPath + IBCOMMON + "\\" + strUsername.Trim() + "\\", PVT_KEY, Utility.Util.EncryptPwd(pvtkey), Encoding.Unicode);
                        }
                        // Login-only side effects: the TCP login message, the local database
                        // manager, three shared ini flags set to "1", and CurrLogin in both
                        // registry hives.
                        TCPClientWrapper.Instance.SendMessage(new LoginCommand(true, strUsername, tempUserName));
                        ManageDBWrapper.Instance.AddDBManager(strUsername); // Added For LDB
                        objUtil.WriteUserProfile(sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", "1");
                        objUtil.WriteUserProfile(sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MultiPC", "1");
                        objUtil.WriteUserProfile(sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalDBVer", "1");
                        Utility.Util.WriteIntoRegistry("HKEY_CURRENT_USER", "SOFTWARE\\" + IDREGPATH, "CurrLogin" , strUsername.Trim(), "String");
                        Utility.Util.WriteIntoRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, "CurrLogin", strUsername.Trim(), "String");
                    }
                }
                 try
                {
                    string Accounts_List = string.Empty;
                    // AutoComp.ini keeps a comma-separated list of user names; the Contains check
                    // is case-sensitive.
                    objUtil.ReadFromIni(sLogPath + IBCOMMON + "\\", "AutoComp.ini", "AppLogin", "UserName", ref Accounts_List);
                    List<string> ACList = new List<string>(Accounts_List.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                    if (!ACList.Contains(strUsername))
                    {
                        Accounts_List = Accounts_List + "," + strUsername;
                        // Trim(',') removes the comma added in front of an empty list; "" becomes
                        // ",alice", which is stored as "alice".
                        objUtil.WriteIntoIni(sLogPath + IBCOMMON + "\\", "AutoComp.ini", "AppLogin", "UserName", Accounts_List.Trim(',') );
                    }

                }
                catch
                { }

                // The password encoder runs whenever both values are non-empty; the key encoder
                // runs only on login, and only when the temp encode file is missing from the
                // user's folder.
                if ((strUsername != "") && (strPassword != ""))
                {
                    Encode_EVS(objUtil, "stringencodepswd");
                    if (bLogin == true && !( System.IO.File.Exists( sLogPath + IBCOMMON + "\\" + strUsername.Trim() + "\\" + "ibwtempenctxt" ) )  )
                    {
                        Encode_EVS(objUtil, "stringencodekey");
                    }
                }            
            }
            catch (System.Exception ex)
            {
                objUtil.Write_Trace("Error in Login.SetUserDetails: " + ex.Message);
            }
        }

        /// <summary>
        /// Encode the username and password to the bytes        
        /// </summary>
        /// <param name="objUtil"></param>
        /// <param name="sOptType"></param>
        private void Encode_EVS(Utility.Util objUtil, string sOptType)
        {
            try
            {
                // Encodes for the UserName field, not for the user name passed to SetUserDetails;
                // errors are traced and do not stop the caller.
                Utility.EVSEncode objEvsEncode = new Utility.EVSEncode(UserName, sOptType, objUtil, 1, false);
                objEvsEncode.cont_EVSEncode();
            }
            catch (System.Exception ex)
            {
                objUtil.Write_Trace("Error in Encode_EVS, Reason: " + ex.Message);
            }
        }
       
        /// <summary>
        /// Posts the user name to the server
        /// </summary>
        /// <param name="sUserName">The user name</param>
        /// <param name="bIsAutoLogin">Whether this is an automatic login</param>
        public void ExecutePost(string sUserName, bool bIsAutoLogin)
        {
            // Posts the URL-encoded, trimmed user name to the configured server path through the
            // proxy setting; the reply is ignored, and any exception is swallowed.
            string strRetuned = "";
            bool bProxyEnabled = false;
            string ID = ResourceDictionary.Resources.GetResource("Id");
            try
            {
                HttpConnect connect = new HttpConnect(sLogPath, exePath);
                bProxyEnabled = GetProxyStatus();
                connect.IsAutoLogin = bIsAutoLogin;
                connect.ExecutePost(ResourceDictionary.Resources.GetResource("ServerName"), ResourceDictionary.Resources.GetResource("CGIPath"), ResourceDictionary.Resources.GetResource("CGIParam") + System.Web.HttpUtility.UrlEncode(sUserName.Trim()), bProxyEnabled, "POST", out strRetuned, "application/json");                
            }
            catch
            {
            }
        }

        /// <summary>
        /// Connects to the server using the thread
        /// </summary>
        /// <param name="objUtil"></param>
        /// <param name="sUserName"></param>
        /// <param name="sPassword"></param>
        /// <returns></returns>
        public bool ConnectServer(Utility.Util objUtil, string sUserName, string sPassword, ref int net45check, ref string pvtKey, ref bool bRetryNeeded)
        {
            // Runs Execute_Cont_Login on a worker thread, waits for it, and then turns its result
            // into a message and the failure counters. It returns true only when the worker's
            // error text, trimmed, is empty.
            try
            {
                // Starts out true, so an exception before the worker finishes still reports that a
                // retry is needed.
                bRetryNeeded = true;
                
                string temp = string.Empty;
                string accerr = string.Empty;
                string accblock = string.Empty;
                string sLoginError = string.Empty;
                int count = 0;
                bool bRetryRequired = true;
                bAllowLogin = true;
                // The worker reads the key from this field, since the thread body takes no key
                // argument.
                pvitkey = pvtKey;
                if (!String.IsNullOrEmpty(pvtKey))
                {
                    isReregistringForPrivate = true;
                }
                // The lambda captures the local bRetryRequired, so the worker's ref update is
                // visible here once the thread has ended.
                Thread loginThread = new Thread(delegate()
                {
                    Execute_Cont_Login(sUserName, sPassword, isReregistringForPrivate, ref bRetryRequired);
                });

                    // Checks every 10 ms while the worker runs; once three minutes have passed,
                    // Join blocks until the worker finishes.
                    loginThread.Start();
                    DateTime dt = DateTime.Now;
                    do
                    {
                        Thread.Sleep(10);
                        if ((System.DateTime.Now - dt).Minutes >= 3)
                        {
                            loginThread.Join();
                           

                        }
                    }
                    while (loginThread.IsAlive);
                // Takes the names resolved by the worker; sUserName is used below for the per-user
                // ini paths and the counter keys.
                sUserName = this.UserName;
                sPassword = this.passWord;
                bRetryNeeded = bRetryRequired;
                if (!string.IsNullOrEmpty(m_ContLogin_Error))
                {
                    // The error can hold parts joined by "::": the first part is a format string
                    // and the rest are joined with commas into {0}. For example, "A{0}::x::y"
                    // becomes "Ax,y".
                    string[] sdelMsg = m_ContLogin_Error.Split(new string[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
                    string tempStr = string.Empty;
                    if (sdelMsg.Length > 1)
                    {
                       
                        for (int i = 1; i < sdelMsg.Length; i++)
                        {
                            tempStr += sdelMsg[i] + ",";
                        }
                        tempStr = tempStr.TrimEnd(new char[] { ',' });
                        m_ContLogin_Error = String.Format(sdelMsg[0], tempStr);
                    }
                    else if (!m_ContLogin_Error.Equals("sendfailure"))
                    {
                        m_ContLogin_Error = sdelMsg[0];
                        if (sdelMsg[0] == "MSG_EVS_LOGIN_ERR_USER_PWD_RESET")
                        {
                            if (objUtil.IsSchDataAvailable(sUserName) == true)
                                m_ContLogin_Error = m_ContLogin_Error + Environment.NewLine + Environment.NewLine + "MSG_EVS_LOGIN_ERR_USER_PWD_RESET_NOTE";
                        }
                    }
                }


                sLoginError = m_ContLogin_Error;
                // The worker failed: the stored account error code is checked for C (cancelled), E
                // (expired) and M (maintenance), then the blocked flag, then the error text, then
                // the old-user marker, in that order.
                if (m_bContLogin_retVal == false)
                {
                    objUtil.ReadUserProfile(sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AccErr", ref accerr);
                    objUtil.ReadUserProfile(sLogPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCBLOCKED", ref accblock);
                    if (accerr == "C")
                    {
                        sErrorMsg = Utility.Util.GetMsg("Unable to connect to the server. Reason: Device has been cancelled.", sUserName);
                    }
                    else if (accerr == "E")
                    {
                        sErrorMsg = Utility.Util.GetMsg("Unable to connect to the server. Reason: Device has expired.", sUserName);
                    }
                    else if (accerr == "M")
                    {
                        sErrorMsg = Utility.Util.GetMsg("Unable to connect to the server. Reason: Device is under maintenance.", sUserName);
                    }
                    else if (accblock.ToLowerInvariant() == ("y"))
                    {
                        sErrorMsg = Utility.Util.GetMsg("Unable to connect to the server. Reason: Device is blocked.", sUserName);
                    }
                    else if (sLoginError != string.Empty)
                    {
                        // If net45check is not positive, the "MSG_UNABLE_CON" key is placed in
                        // front of the message.
                        if (net45check > 0)
                        {
                            sErrorMsg = sLoginError;
                        }
                        else
                        {
                            sErrorMsg = "MSG_UNABLE_CON" + sLoginError;
                        }
                        // count starts at 0 on every call and is written as LTRY_<user>; when it
                        // equals 10, the current time is stored as
                        // month/day/year/hour/minute/second and logins are blocked.
                        count = count + 1;
                        objUtil.WriteUserProfile(sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRY_" + sUserName, count.ToString());
                        if (count == 10)
                        {
                            objUtil.WriteUserProfile(sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRYTIME_" + sUserName, System.DateTime.Now.Month.ToString("00") + "/" + System.DateTime.Now.Day.ToString("00") + "/" + System.DateTime.Now.Year.ToString("0000") + "/" + System.DateTime.Now.Hour + "/" + System.DateTime.Now.Minute + "/" + System.DateTime.Now.Second);
                            bAllowLogin = false;
                        }
                    }
                    else if (sLoginError == "")
                    {
                        // With no error text, a stored old-user code of 1, 2 or 3 picks one of
                        // three account-created messages.
                        objUtil.ReadUserProfile(sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "OLDIDRIVEUSER", ref temp);
                        if (temp  ==  "1")
                        {
                            sErrorMsg = "MSG_ACCT_CREATED_PRIOR_DOWNLOAD";
                        }
                        else if (temp  ==  "2")
                        {
                            sErrorMsg = "MSG_ACCT_CREATED_PRIOR";
                        }
                        else if (temp  ==  "3")
                        {
                            sErrorMsg = "MSG_ACCT_CREATED_PRIOR_DOWNLOAD_IDMAC";
                        }
                    }
                    // Unless bLoginContinue is set, a failed worker ends here, and sErrorMsg is
                    // only traced.
                    if (!(bLoginContinue))
                    {
                        objUtil.Write_Trace("Login.ConnectServer: " + sErrorMsg);
                        return false;
                    }
                }
                // Success is judged by the worker's error text alone, so a true result that comes
                // with text still returns false.
                sErrorMsg = (sLoginError.Trim());
                if (sErrorMsg == "")
                {
                    // A clean login resets the LTRY_ counter to 0 and clears the LTRYTIME_ stamp.
                    objUtil.WriteUserProfile(sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRY_" + sUserName, "0");
                    objUtil.WriteUserProfile(sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRYTIME_" + sUserName, "");

                    return true;
                }
                else
                {
                    objUtil.Write_Trace("Login.ConnectServer: " + sErrorMsg);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are traced; bRetryNeeded keeps its starting value of true unless the
                // worker had already finished.
                objUtil.Write_Trace("Login.ConnectServer: " + ex.Message);
                return false;
            }
        }


        /// <summary>
        /// Gets the login failed block time for user
        /// </summary>
        /// <param name="sUsername">Given username</param>
        /// <param name="bIsPvtKey">IsPrivate kye</param>
        /// <returns>response</returns>
        private double GetLoginFailedBlockTime(string sUsername, bool bIsPvtKey)
        {
            // Returns how many minutes have passed since the stored failure stamp: LTRYTIME_ for
            // passwords, PTRYTIME_ for keys. A stamp of 10:00:00 checked at 10:30:30 gives 30.5.
            Utility.Util objUtil = new Utility.Util(sAppPath, exePath);
            try
            {
                string errtime = string.Empty;
                if (!bIsPvtKey)
                {
                    objUtil.ReadUserProfile(sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRYTIME_" + sUsername, ref errtime);
                }
                else
                {
                    objUtil.ReadUserProfile(sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PTRYTIME_" + sUsername, ref errtime);
                }
                if (!string.IsNullOrEmpty(errtime))
                {
                    // The stamp is split on "/" into month, day, year, hour, minute and second,
                    // matching the format ConnectServer writes.
                    string[] splTime = errtime.Split("/".ToCharArray());
                    if (splTime.Length >= 5)
                    {
                        // The parts are rebuilt as year (part 2), month (part 0), day (part 1),
                        // then hour, minute and second.
                        DateTime ErtrTime = new DateTime(int.Parse(Utility.Util.ConvertToType("Int32", splTime[2])), int.Parse(Utility.Util.ConvertToType("Int32", splTime[0])), int.Parse(Utility.Util.ConvertToType("Int32", splTime[1])), int.Parse(Utility.Util.ConvertToType("Int32", splTime[3])), int.Parse(Utility.Util.ConvertToType("Int32", splTime[4])), int.Parse(Utility.Util.ConvertToType("Int32", splTime[5])));
                        // Now is cut to whole seconds so that it has the same precision as the
                        // stored stamp.
                        System.TimeSpan dif = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second) - ErtrTime;
                        return dif.TotalMinutes;
                    }
                }
                // With no usable stamp, the current time is written as LTRYTIME_ for this user and
                // 0 is returned.
                objUtil.WriteUserProfile(sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRYTIME_" + sUsername, System.DateTime.Now.Month.ToString("00") + "/" + System.DateTime.Now.Day.ToString("00") + "/" + System.DateTime.Now.Year.ToString("0000") + "/" + System.DateTime.Now.Hour + "/" + System.DateTime.Now.Minute + "/" + System.DateTime.Now.Second);
                return 0;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("GetTimeForLastSupportMail: " + ex.Message);
                return 0;
            }
        }
 
        /// <summary>
        /// Executes the login against the server; runs on the login thread
        /// </summary>
        /// <param name="sUserName">The user name</param>
        /// <param name="sPassword">The password</param>
        /// <param name="isRegisteringForprivate">Whether a private key is being registered</param>
        /// <param name="bRetryRequired">Set when a retry is needed</param>
        public void Execute_Cont_Login(string sUserName, string sPassword, bool isRegisteringForprivate, ref bool bRetryRequired)
        {
            // Worker-thread body. It resets the result fields, signs in through Authentication,
            // and stores the resolved names, the success flag and the error text for ConnectServer
            // to read.
            string strRetuned = "";
            bool bContLogin = false;
            bool bProxyEnabled = false;
            m_bContLogin_retVal = false;
            m_ContLogin_Error = string.Empty;
            try
            {
                Authentication auth = new Authentication(sLogPath, exePath);
                Utility.Util ut = new Utility.Util(sLogPath, exePath);
                // Hands over the key that ConnectServer copied, with auto-login enabled.
                auth.privatekey = pvitkey;
                bProxyEnabled = GetProxyStatus();
                auth.IsAutoLogin = true;
                SyncLoginOutData dd = new SyncLoginOutData();
                // A fresh login registers the given credentials together with the device UUID and
                // the private-key flag.
                if(IsFreshLogin(ut))
                {
                    bContLogin = auth.Cont_login(sUserName, sPassword, bProxyEnabled, ref strRetuned, ref dd, "Service Reg", out sUserName, out sPassword, ref bRetryRequired, ut.GetUUID(true), isRegisteringForprivate);
                }
                else
                {
                    string userName = string.Empty;
                    // Otherwise signs in again as the user stored in the shared ini, using the
                    // password decrypted from that user's file; no UUID is sent and registration
                    // is off.
                    ut.ReadUserProfile(sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref userName);
                    ut.Write_Trace("Not a fresh login getting username from ini" + userName);
                    if (string.IsNullOrEmpty(userName))
                    {
                        ut.Write_Trace("Username is empty and not fresh login");
                        bContLogin = false;
                        // The early returns leave the success flag false and the error empty, and
                        // they do not update UserName or passWord.
                        return; 
                    }
                    ut.Read_File(sLogPath + IBCOMMON + "\\" + userName.Trim() + "\\", userName.Trim() + ".txt", ref sPassword);
                    if (string.IsNullOrEmpty(sPassword))
                    {
                        ut.Write_Trace("Unable to get login data and not fresh login");
                        bContLogin = false;
                        return; 
                    }
                    sPassword = Utility.Util.DecryptPwd(sPassword);
                    bContLogin = auth.Cont_login(userName, sPassword, bProxyEnabled, ref strRetuned, ref dd, "Service Signin", out sUserName, out sPassword, ref bRetryRequired,string.Empty,false);
                }
               
                // The out values from Cont_login replace the fields, so any later key handling
                // uses the names the server resolved.
                this.UserName = sUserName;
                this.passWord = sPassword;
                m_bContLogin_retVal = bContLogin;
                m_ContLogin_Error = strRetuned;
            }
            catch (Exception ex)
            {
                // Uses the shared helper field, so a trace here needs the constructor or
                // LoginToBrivedor360 to have set it.
                objUtil.Write_Trace("Error in Login.Execute_Cont_Login: " + ex.Message);
            }
        }
        #endregion
    }
}
