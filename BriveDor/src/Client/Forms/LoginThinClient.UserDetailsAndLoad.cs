/*
 * Records a user's login and sets up the login window around it. SetUserDetails copies the
 * credentials into the shared UserDetails object and detects a change of user against prevuser. It
 * then writes INI entries, encrypted password and key files, registry values and sync
 * configuration, and sends commands through TCPClientWrapper. SetLogin sets the Loggedin flag,
 * enables or disables the main window's controls and sets DB_STORING in the sync config.
 * Login_Load prefills the form from the UserName and StatusKey entries that SetUserDetails writes,
 * so the Remember Me choice saved at one login decides whether the stored password is restored
 * next time. The remaining methods fill the Wi-Fi list and lay the window out around the message
 * label according to g_strWindowType.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;
using System.Web;
using System.Management;
using System.Timers;
using System.Net.NetworkInformation;
using System.Threading;
using System.IO;
using Microsoft.Win32;
using Client;
using Client.Utility;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.LDB;
using GarviNix.Utility;
using GarviNix.Wifi;
using GarviNix.Scheduler;
using Newtonsoft.Json;
using GarviNix.TCP;
using System.Diagnostics;
using UserControls;
using System.Net.Sockets;
using Sync;
namespace Client.Forms
{
    public partial class LoginThinClient:ParentLogin
    {
        /// <summary>
        /// Takes the entered credentials and makes them the current session. bLogin marks a
        /// completed login and gates the web-manage launch and sync setup. bWrittoINIFile gates all
        /// persistence to INI files, password files and the registry. Every step runs inside one
        /// try, and a failure is only traced, so a throw partway through leaves the earlier steps
        /// applied.
        /// </summary>
        private void SetUserDetails(string strUsername, string strPassword, string pvtkey, bool bLogin, bool bWrittoINIFile)
        {
            GlobalOperation objGO = new GlobalOperation();
            // A fresh GlobalOperation and Util are built on each call. Paths come from
            // objGO.sLogPath plus IBCOMMON, with per-user data in a subfolder named after the
            // username.
            Util utilObj = new Util(objGO.sLogPath, objGO.sEXEPath);
            // acctype first receives ACCTYPE for the ELMERA check. It is later reused as the
            // buffer for the DATACENTER value.
            string acctype = "";
            String rsyncEnc = string.Empty;
            try
            {
                // The shared UserDetails object is filled first because later steps build paths
                // from UserDetails.GetUserDetailsObj().sUsername rather than from strUsername.
                UserDetails.GetUserDetailsObj().sUsername = strUsername;
                UserDetails.GetUserDetailsObj().sPassword = strPassword;
                UserDetails.GetUserDetailsObj().sPvtKey = pvtkey;
                UserDetails.GetUserDetailsObj().bLogedin = bLogin;

                // User-change detection runs only for a non-empty username. With an empty one,
                // IsUserChanged keeps whatever value it had.
                if (!String.IsNullOrEmpty(strUsername))
                {
                    // The comparison ignores case, and only the new name is trimmed. Example:
                    // prevuser "Alice" against strUsername " alice " compares "alice" with
                    // "alice", so the else branch sets IsUserChanged to false.
                    if (!String.IsNullOrEmpty(prevuser) && prevuser.ToLowerInvariant() != strUsername.Trim().ToLowerInvariant())
                    {
                        // On a switch, the scheduler records tied to the previous user are
                        // deleted. The service is then told through NEW_LOGIN_DETAIL, with the
                        // Windows account name stripped of special characters as the payload.
                        GarviNix.Scheduler.SchBackup objSchBackup = new GarviNix.Scheduler.SchBackup(objGO.sLogPath, FILEPATHNAME);
                        objSchBackup.DeletePrevUserRecord(strUsername, Util.StripSpecialChars(Environment.UserName));
                        string DataStrCommand = Util.StripSpecialChars(Environment.UserName);
                        TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.NEW_LOGIN_DETAIL, DataStrCommand));

                        // The event is raised before prevuser is overwritten on the next line, so
                        // its arguments still carry the old name.
                        OnLoginChanged(new Util.UserChangedEventArgs(prevuser, strPvtUserName));

                        prevuser = strPvtUserName;
                        IsUserChanged = true;
                    }
                    else if (String.IsNullOrEmpty(prevuser) && !String.IsNullOrEmpty(strUsername)) //for user first time login
                    {
                        IsUserChanged = true; //should be true for the first time
                    }
                    else
                    {
                        IsUserChanged = false;
                    }
                }

                // ELMERA mode only. ACCTYPE is read from the server profile using the given
                // credentials. Only the exact value "IBWIN" marks an rsync user. If the read
                // returns false, bIsRsyncUser is left unchanged.
                if(UserDetails.IDRIVEAPPLICATION == (int)Config.ELMERA)
                { 
                    if (utilObj.ReadServerProfile(objGO.sLogPath + IBCOMMON +"\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", strUsername, strPassword, ref acctype))
                    {
                        if (acctype != "" && acctype == "IBWIN")
                        {
                            UserDetails.GetUserDetailsObj().bIsRsyncUser = true;
                            // ENCON is read from the folder of objGO.sUsername. A value of "1"
                            // turns on encrypted storage, and any other value, empty included,
                            // turns it off.
                            utilObj.ReadUserProfile(objGO.sLogPath + IBCOMMON + "\\" + objGO.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ENCON", ref rsyncEnc);
                            if (rsyncEnc == "1")
                            {
                                UserDetails.GetUserDetailsObj().bRsyncEncStorage = true;
                            }
                            else
                            {
                                UserDetails.GetUserDetailsObj().bRsyncEncStorage = false;
                            }
                            Clientutil ClntUtil = new Clientutil();
                            // The listing is recalculated only for rsync users, after their
                            // storage flags have been set.
                            ClntUtil.RecalculateListing("Login");
                        }
                        else
                        {
                            UserDetails.GetUserDetailsObj().bIsRsyncUser = false;
                        }
                    }
                }

                // The main window is found by its form name in Application.OpenForms and cast to
                // Main_UI. It is used again further down for SetUserName.
                Main_UI objMainForm = (Main_UI)Application.OpenForms["Main_UI"];
                objMainForm.UpdateRemoteManageLockSettings(strUsername);

                //to Hide Bind warning msg in Main_UI login screen
                if (UserDetails.IDRIVEAPPLICATION == (int)Config.CLASSIC_SYNC || UserDetails.IDRIVEAPPLICATION == (int)Config.CLASSIC_BACKUP || UserDetails.GetUserDetailsObj().bIsRsyncUser)
                {
                    lblBWRate_Lgn.Hide();
                    pic_ShowBW.Hide();
                    objMainForm.bIsSyncCGICalled = false;
                }
              
                if (bWrittoINIFile)
                {
                    //Below code for locadb 1-N renaming error
                    utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EmailUserName", textBox_Username.Text.Trim());

                    string preUsername = string.Empty;
                    // preUsername must be read before UserName is overwritten further down. It
                    // then holds the previously saved user, which drives the sync restart check
                    // and is sent with the LoginCommand.
                    utilObj.ReadUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref preUsername);

                    #region SYNC SPECIFIC
                    if (UserDetails.IDRIVEAPPLICATION == (int)Config.BACKUP)
                    {
                        //encryption key storing for sync
                        if (!string.IsNullOrEmpty(pvtkey))
                        {
                            // "DEFAULT" in any casing is stored as the name of
                            // ConfigurationValue.DEFAULT. Any other key text is stored as given.
                            // Example: "default" is stored as
                            // ConfigurationValue.DEFAULT.ToString().
                            var encKey = pvtkey.Equals("DEFAULT", StringComparison.CurrentCultureIgnoreCase) ? ConfigurationValue.DEFAULT.ToString() : pvtkey;

                            // If PathEngine returns no path, the path is built from the user's
                            // folder plus the sync config file name.
                            string strUserConfigPath = PathEngine.GetSyncConfigFullFilePath(UserDetails.GetUserDetailsObj().sUsername);
                            if (string.IsNullOrEmpty(strUserConfigPath))
                                strUserConfigPath = objGO.sLogPath + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sUsername + "\\" + GarviNix.Utility.Util.SyncConfigFile(objGO.sLogPath);

                            UserSettingsReaderWriter.SetConfigurationValue(
                                strUserConfigPath,
                              ConfigurationKey.ENCRYPTION_KEY_STORING_TYPE, encKey);
                        }

                        // string.Compare with ignoreCase true. Example: saved "bob" and new "Bob"
                        // compare as 0, so nothing restarts. Saved "bob" and new "carol" set
                        // RestartSync to "1" and send the restart command.
                        if (!string.IsNullOrEmpty(strUsername) && string.Compare(preUsername, strUsername, true) != 0)
                        {
                            utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Sync", "RestartSync", "1");
                            TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.RESTART_WORKING_FOLDER_LOCATION_UPDATE, "1")); // Restart engine when user toggle 
                        }

                        //sync password reset flag
                        string sSyncPasswordReset = string.Empty;
                        // SyncPasswordReset "1" clears KA_INTERVAL, sets SyncEnabled to "1", and
                        // writes the flag back to "0" so this runs once per reset. A reload
                        // command is then sent. Any other value skips all of this.
                        utilObj.ReadUserProfile(objGO.sLogPath + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sUsername + "\\", IBWINSERVERINI, "Sync", "SyncPasswordReset", ref sSyncPasswordReset);
                        if (sSyncPasswordReset == "1")
                        {
                            Sync.UserSettingsReaderWriter.SetConfigurationValue(objGO.sLogPath + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sUsername + "\\" + GarviNix.Utility.Util.SyncConfigFile(objGO.sLogPath), ConfigurationKey.KA_INTERVAL, string.Empty);

                            utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sUsername + "\\", IBWINSERVERINI, "Sync", "SyncEnabled", "1");
                            utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sUsername + "\\", IBWINSERVERINI, "Sync", "SyncPasswordReset", "0");
                            TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.SYNC_FOLDER_CONG_RELOAD, "0"));
                        }
                    }
                    #endregion

                    // UserName is overwritten only after preUsername has been read and compared.
                    utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", strUsername);

                    // The password is stored through Util.EncryptPwd in "<username>.txt" inside
                    // the trimmed username's folder, encoded as Unicode. Login_Load reads this
                    // same file and passes it to DecryptPwd to prefill the password.
                    utilObj.WriteFile(objGO.sLogPath + IBCOMMON + "\\" + strUsername.Trim() + "\\", strUsername.Trim() + ".txt", Util.EncryptPwd(strPassword), Encoding.Unicode);

                    // The key file is written only when pvtkey is not empty.
                    if (pvtkey != "")
                        utilObj.WriteFile(objGO.sLogPath + IBCOMMON + "\\" + strUsername.Trim() + "\\", PVT_KEY, Util.EncryptPwd(pvtkey), Encoding.Unicode);

                    // The LoginCommand carries both the new and the previously saved username.
                    TCPClientWrapper.Instance.SendMessage(new LoginCommand(true, strUsername, preUsername));

                    ManageDBWrapper.Instance.AddDBManager(Util.StripSpecialChars(Util.GetCurrentProfilename()), strUsername);

                    // StatusKey records Remember Me as "1" or "0". Login_Load and SetLogin both
                    // read it back.
                    if (checkBox_RememberMe_Lgn.Checked)
                        utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", "1");
                    else
                        utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", "0");

                    // Runs only when bWrittoINIFile is true, after the profile values above have
                    // been written.
                    objMainForm.SetUserName(strUsername);

                    //Multiple PC support
                    utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MultiPC", "1");

                    //Local DB Support
                    utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalDBVer", "1");

                    //Capturing user login information in registry
                    GarviNix.Utility.Util.WriteIntoRegistry(Registry.CurrentUser.Name, @"SOFTWARE\" + IDREGPATH, "CurrLogin", strUsername.Trim(), "String");
                    // CurrLogin is written under both the current-user and the local-machine hives
                    // with the same trimmed name.
                    GarviNix.Utility.Util.WriteIntoRegistry(Registry.LocalMachine.Name, @"SOFTWARE\" + IDREGPATH, "CurrLogin", strUsername.Trim(), "String");
                }

                #region Autocomplete Username
                //Write "Usernames" in AutoComp.ini file
                try
                {
                    // The autocomplete update has its own try with an empty catch, so a failure
                    // here does not stop the steps that follow.
                    string usernames = string.Empty;
                    utilObj.ReadFromIni(objGO.sLogPath + IBCOMMON + "\\", "AutoComp.ini", "AppLogin", "UserName", ref usernames);

                    // Empty entries are dropped, and Contains is an exact, case-sensitive match on
                    // the text box value. Example: a stored value of "alice,bob" with text "Bob"
                    // appends a new entry.
                    List<string> usernameList = new List<string>(usernames.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));

                    if (!usernameList.Contains(textBox_Username.Text))
                    {
                        // The local string can start with a comma when it was empty. Example: ""
                        // becomes ",carol", and "carol" is what gets written. The trim on the
                        // check below and RemoveEmptyEntries on the split handle the same case.
                        usernames = usernames + "," + textBox_Username.Text;
                        utilObj.WriteIntoIni(objGO.sLogPath + IBCOMMON + "\\", "AutoComp.ini", "AppLogin", "UserName", usernames.Trim(new char[] { ',' }));
                    }

                    textBox_Username.Invalidate();

                    if (!string.IsNullOrEmpty(usernames.Trim(new char[] { ',' })))
                    {
                        string[] autocompleteuser = usernames.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        AutoCompleteStringCollection collection = new AutoCompleteStringCollection();
                        collection.AddRange(autocompleteuser);

                        // The whole custom source is replaced with the full stored list, not
                        // merged.
                        textBox_Username.AutoCompleteCustomSource = collection;
                    }

                    usernameList.Clear();

                }
                catch
                { }
                #endregion
                //this condition should be checked only if bLogin value as true
                if (bLogin && APP_ID == "4")
                {
                    string strWebMngAccStatus = "";
                    string strOSUname = string.Empty;
                    // An ACCTYPE other than "ibwin", compared case-insensitively, only shuts the
                    // web-manage executable named by the WEBEXE resource, and nothing is launched.
                    utilObj.ReadUserProfile(objGO.sLogPath + IBCOMMON + "\\" + strUsername.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", ref strOSUname);
                    if (strOSUname.ToLowerInvariant() != "ibwin")
                    {
                        //Close Web Manage process
                        Util.IsExeRunning(ResourceDictionary.Resources.GetResource("WEBEXE"), true);
                    }
                    else
                    {
                        // When ProceedWithOperation returns true, WebManage is written as "0". The
                        // read below then gets "0", and the launch is skipped.
                        if (ProceedWithOperation())
                        {
                            utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, "OLWA", "ErrVal", "0");
                            utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\" + strUsername.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WebManage", "0");
                            //Close Web Manage process
                            Util.IsExeRunning(ResourceDictionary.Resources.GetResource("WEBEXE"), true);
                        }
                        // Launch OLWA Exe

                        utilObj.ReadUserProfile(objGO.sLogPath + IBCOMMON + "\\" + strUsername.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WebManage", ref strWebMngAccStatus);
                        // An empty WebManage value counts like "1", so an account with no stored
                        // value also gets the process launched.
                        if (strWebMngAccStatus == "" || strWebMngAccStatus == "1")
                        {
                            if (File.Exists(objGO.sEXEPath + ResourceDictionary.Resources.GetResource("WEBEXE")))
                            {
                                utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, "OLWA", "ErrVal", "0");
                                utilObj.WriteUserProfile(objGO.sLogPath + IBCOMMON + "\\" + strUsername.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WebManage", "1");
                                //Close Web Manage process
                                Util.IsExeRunning(ResourceDictionary.Resources.GetResource("WEBEXE"), true);
                                // The running instance is closed first, then there is a short
                                // pause and one message pump before a new one starts, which keeps
                                // the form responsive.
                                Thread.Sleep(100);
                                Application.DoEvents();

                                ProcessStartInfo processInfo = new ProcessStartInfo();
                                processInfo.FileName = objGO.sEXEPath + ResourceDictionary.Resources.GetResource("WEBEXE");
                                // The only argument passed is the current application mode number
                                // as a string. The process starts hidden with no shell.
                                processInfo.Arguments = UserDetails.IDRIVEAPPLICATION.ToString();
                                processInfo.CreateNoWindow = true;
                                processInfo.UseShellExecute = false;
                                processInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                if (File.Exists(processInfo.FileName))
                                {
                                    Process.Start(processInfo);
                                }
                            }
                        }
                    }
                }
                // The sync-detail block has its own try, so its failures are traced under their
                // own message and the password-encoding steps below still run.
                try
                {
                    // DATACENTER is compared to "PRIVATECLOUD" after ToUpper. An empty value or
                    // anything else clears bPrivateCloud.
                    utilObj.ReadUserProfile(objGO.sLogPath + IBCOMMON + "\\" + strUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DATACENTER", ref acctype);
                    if (!string.IsNullOrEmpty(acctype) && acctype.ToUpper() == "PRIVATECLOUD")
                        UserDetails.GetUserDetailsObj().bPrivateCloud = true;
                    else
                        UserDetails.GetUserDetailsObj().bPrivateCloud = false;

                    //set Sync detalis for adminenc
                    if (bLogin && UserDetails.IDRIVEAPPLICATION == (int)Config.BACKUP && !UserDetails.GetUserDetailsObj().bPrivateCloud)
                    {
                        // encryption key storing for sync
                        string strUserConfigPath = PathEngine.GetSyncConfigFullFilePath(strUsername);
                        // The fallback uses UserDetails sUsername, which was set from strUsername
                        // at the start of this method.
                        if (string.IsNullOrEmpty(strUserConfigPath))
                            strUserConfigPath = objGO.sLogPath + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sUsername + "\\" + GarviNix.Utility.Util.SyncConfigFile(objGO.sLogPath);

                        if (!string.IsNullOrEmpty(pvtkey))
                        {
                            var encKey = pvtkey.Equals("DEFAULT", StringComparison.CurrentCultureIgnoreCase) ? ConfigurationValue.DEFAULT.ToString() : pvtkey;
                            UserSettingsReaderWriter.SetConfigurationValue(
                                strUserConfigPath,
                                ConfigurationKey.ENCRYPTION_KEY_STORING_TYPE, encKey);
                        }

                        // Proxy settings are read from the Proxy section under LOCALPATH and
                        // copied into the SMTP keys of the sync config. Each value is written only
                        // when non-empty, so an empty INI entry keeps the existing config value.
                        string newSmtpServer = string.Empty, smtpServerUserName = string.Empty, smtpServerPort = string.Empty, proxyType = string.Empty;
                        //smtp

                        utilObj.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyType", ref proxyType);
                        utilObj.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyName", ref newSmtpServer);
                        utilObj.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyUser", ref smtpServerUserName);
                        utilObj.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyPort", ref smtpServerPort);

                        if (!string.IsNullOrEmpty(newSmtpServer))
                            UserSettingsReaderWriter.SetConfigurationValue(strUserConfigPath,
                                ConfigurationKey.SMTP_SERVER_NAME, newSmtpServer);

                        if (!string.IsNullOrEmpty(smtpServerUserName))
                            UserSettingsReaderWriter.SetConfigurationValue(strUserConfigPath,
                                ConfigurationKey.SMTP_SERVER_USER_NAME, smtpServerUserName);

                        if (!string.IsNullOrEmpty(smtpServerPort))
                            UserSettingsReaderWriter.SetConfigurationValue(strUserConfigPath,
                                ConfigurationKey.SMTP_SERVER_PORT, smtpServerPort);

                        if (!string.IsNullOrEmpty(proxyType))
                        {
                            // "Manual" and "Auto" map to their types, ignoring case. Any other
                            // non-empty text, such as "None" or "Socks", becomes PROXY_TYPE_NONE.
                            ConfigurationValue pxyType = proxyType.Equals("Manual", StringComparison.CurrentCultureIgnoreCase) ? ConfigurationValue.PROXY_TYPE_MANUAL
                                : proxyType.Equals("Auto", StringComparison.CurrentCultureIgnoreCase) ? ConfigurationValue.PROXY_TYPE_AUTO : ConfigurationValue.PROXY_TYPE_NONE;

                            UserSettingsReaderWriter.SetConfigurationValue(strUserConfigPath,
                                ConfigurationKey.PROXY_TYPE, pxyType.ToString());
                        }

                        //enabling smtp mail notification
                        UserSettingsReaderWriter.SetConfigurationValue(strUserConfigPath,
                                ConfigurationKey.SMTP_MAIL_NOTIF, bool.TrueString);

                        string strPwd = string.Empty;

                        // The stored text is passed through Util.DecryptPwd before being written
                        // as the SMTP password. An empty read writes nothing.
                        utilObj.Read_File(LOCALPATH + IBCOMMON + "\\", "ibpwtemptxt", ref strPwd);
                        if (!string.IsNullOrEmpty(strPwd))
                        {
                            UserSettingsReaderWriter.SetConfigurationValue(strUserConfigPath,
                              ConfigurationKey.SMTP_SERVER_PASSWORD, Util.DecryptPwd(strPwd));
                        }

                        // ENCRYPTION_KEY_TYPE is set to TDS_NOHASH on every such login, whatever
                        // key was entered.
                        UserSettingsReaderWriter.SetConfigurationValue(strUserConfigPath,
                               ConfigurationKey.ENCRYPTION_KEY_TYPE, UserSettings.EncryptionKeyType.TDS_NOHASH.ToString());
                    }
                }
                catch (Exception ex)
                {
                    utilObj.Write_Trace("Error in Set sync details: " + ex.ToString());
                }

                // In CLASSIC_SYNC mode with sync enabled, the same password and key files are also
                // written for the separate sync account in its own folder.
                if (UserDetails.IDRIVEAPPLICATION == (int)Config.CLASSIC_SYNC && utilObj.IsSyncEnabled(strUsername))
                {
                    utilObj.WriteFile(objGO.sLogPath + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sSyncUsername.Trim() + "\\", UserDetails.GetUserDetailsObj().sSyncUsername.Trim() + ".txt", Util.EncryptPwd(UserDetails.GetUserDetailsObj().sSyncPassword), Encoding.Unicode);

                    if (pvtkey != "")
                        utilObj.WriteFile(objGO.sLogPath + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sSyncUsername.Trim() + "\\", PVT_KEY, Util.EncryptPwd(pvtkey), Encoding.Unicode);

                    // "stringencodepswd" always runs when the sync credentials are non-empty.
                    // "stringencodekey" runs only while the file checked in the sync user's folder
                    // does not exist yet.
                    if (UserDetails.GetUserDetailsObj().sSyncUsername != string.Empty && UserDetails.GetUserDetailsObj().sSyncPassword != string.Empty)
                    {
                        Encode_EVS(utilObj, "stringencodepswd");
                        if (!File.Exists(objGO.sLogPath + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sSyncUsername.Trim() + "\\ibwtempenctxt"))
                        {
                            Encode_EVS(utilObj, "stringencodekey");
                        }
                    }
                }

                    // The same encode sequence runs for the main account whenever both username
                    // and password are non-empty, whether or not bWrittoINIFile or bLogin is set.
                    if (strUsername != "" && strPassword != "")
                    {
                        Encode_EVS(utilObj, "stringencodepswd");
                        if (!File.Exists(objGO.sLogPath + IBCOMMON + "\\" + strUsername.Trim() + "\\ibwtempenctxt"))
                        {
                            Encode_EVS(utilObj, "stringencodekey");
                        }
                    }
                // After a Google login, all four credential boxes are cleared.
                if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                {
                    this.textBox_Username.Text = "";
                    this.textBox_Password.Text = "";
                    this.textBox_PvtKey.Text = "";
                    this.textBox_PvtKeyCnf.Text = "";
                }
            }
            catch (Exception ex)
            {
                utilObj.Write_Trace("Error in Login.SetUserDetails: " + ex.Message);
            }

        }

        /// <summary>
        /// Applies the logged-in state to the Loggedin flag under objGO.sAppPath and to the main
        /// window. On login it also passes bLoginContinue as IsForcedLogin and loads the user's
        /// details. Errors are only traced.
        /// </summary>
        public void SetLogin(bool bLogin)
        {
            GlobalOperation objGO = new GlobalOperation();
            Util utilObj = new Util(objGO.sLogPath, objGO.sEXEPath);
            try
            {
                Main_UI objMainForm = (Main_UI)Application.OpenForms["Main_UI"];
                if (bLogin)
                {
                    utilObj.WriteUserProfile(objGO.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", "1");
                    objMainForm.IsForcedLogin = bLoginContinue;
                    objMainForm.EnableControls(true);
                    objMainForm.LoadUserDetails();
                }
                else
                {
                    utilObj.WriteUserProfile(objGO.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", "0");
                    objMainForm.EnableControls(false);
                }
                // The per-user cleanup and DB_STORING update are wrapped in an empty catch, so
                // they cannot undo the state already set above.
                try
                {
                    string storageKey = string.Empty;
                    // objGO.sUsername is used first, and the saved UserName entry is the fallback
                    // when it is empty.
                    string username = objGO.sUsername;
                    if (string.IsNullOrEmpty(username))
                    {
                        utilObj.ReadUserProfile(objGO.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref username);
                    }
                    if (!string.IsNullOrEmpty(username))
                    {
                        if (bLogin)
                        {
                            // On login, IS_DELETE_NOTIF_PENDING is cleared for that user.
                            utilObj.WriteUserProfile(objGO.sAppPath + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IS_DELETE_NOTIF_PENDING", string.Empty);
                        }
                    }

                    var userConfigPath = PathEngine.GetSyncConfigFullFilePath(username);
                    utilObj.ReadUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", ref storageKey);
                    // DB_STORING becomes "false" on login. On logout it becomes "true" only when
                    // StatusKey is "0". Example: logout with StatusKey "1" or empty gives "false",
                    // and logout with "0" gives "true". Nothing is written without a username and
                    // a config path.
                    if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(userConfigPath))
                        UserSettingsReaderWriter.SetConfigurationValue(
                            userConfigPath,
                            ConfigurationKey.DB_STORING, bLogin ? "false" : storageKey == "0" ? "true" : "false");
                }
                catch
                { }
            }
            catch (Exception ex)
            {
                utilObj.Write_Trace("Error in Login.SetLogin: " + ex.Message);
            }

        }
        /// <summary>
        /// Prefills the last user and locks the username field unless this is SSO. userStatusKey is
        /// read from StatusKey. Unless it is "0", the saved password is restored and
        /// Remember Me starts checked.
        /// </summary>
        private void Login_Load(object sender, EventArgs e)
        {
            string userStatusKey = "";
            string appinUse = "";
            string strtemp = "";
            GlobalOperation objGO = new GlobalOperation();            
            Util utilObj = new Util(objGO.sLogPath, objGO.sEXEPath);
            
            try
            {
                // In the classic modes, the bandwidth controls and the account settings label are
                // hidden before anything is prefilled.
                if (UserDetails.IDRIVEAPPLICATION == (int)Config.CLASSIC_SYNC ||UserDetails.IDRIVEAPPLICATION == (int)Config.CLASSIC_BACKUP)
                {
                    lblBWRate_Lgn.Hide();
                    pic_ShowBW.Hide();
                    lblAccSettings_Lgn.Hide();
                }
                // The default state shows the SSO label and hides switch-user. A saved user
                // outside SSO reverses this below.
                picSwitchUser.Visible = false;
                lbl_SSO.Visible = true;
                //Auto Fill Login User details If exists

                appinUse = "";
                utilObj.ReadUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref appinUse);
                utilObj.ReadUserProfile(objGO.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", ref userStatusKey);

                if (appinUse.Trim() != "" && IsItSSO!="1")
                {
                    picSwitchUser.Visible = true;
                    picSwitchUser.Enabled = true;
                    picSwitchUser.BackColor = Color.White;
                    lbl_SSO.Visible = false;
                    this.textBox_Username.Text = appinUse.Trim();
                    textBox_Username.Enabled = false;

                    panel1.BackColor = Color.FromArgb(240, 240, 240);
                    this.textBox_Username.BackColor = Color.FromArgb(240, 240, 240);

                    // The password is restored only for StatusKey "1" or empty. Any other value,
                    // such as "2", blanks it. Even then the Remember Me box below stays checked,
                    // because only "0" unchecks it.
                    if (userStatusKey == "1" || userStatusKey == "")
                    {
                        string strTemp = string.Empty;
                        utilObj.Read_File(objGO.sLogPath + IBCOMMON + "\\" + appinUse.Trim() + "\\", appinUse.Trim() + ".txt", ref strTemp);

                        
                        // An empty password file leaves the password box as it was.
                        if (strTemp.Trim() != "")
                        {
                            this.textBox_Password.Text = "";
                            string isGoogleAccount = string.Empty;
                            // ISGOOGLEACCOUNT is read from the user's folder under sAppPath. For
                            // "1", the password box stays empty and enabled instead of being
                            // filled.
                            utilObj.ReadUserProfile(objGO.sAppPath + IBCOMMON + "\\" + textBox_Username.Text + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISGOOGLEACCOUNT", ref isGoogleAccount);
                            if(isGoogleAccount.Trim()== "1")
                            {
                                textBox_Password.Text = "";
                                textBox_Password.Enabled = true;
                            }
                            else
                            {
                                this.textBox_Password.Text = Util.DecryptPwd(strTemp);
                            }                            
                        }
                    }
                    else
                    {
                        this.textBox_Password.Text = "";
                    }
                }
                // Remember Me follows StatusKey even when no saved user was found.
                if (userStatusKey == "0")
                {
                    this.checkBox_RememberMe_Lgn.Checked = false;
                }
                else
                {
                    this.checkBox_RememberMe_Lgn.Checked = true;
                }
                pnl_Title.Location = new Point(1, 1);
            }
            catch (Exception ex)
            {
                utilObj.Write_Trace("Error in Login.Login_Load: " + ex.Message);
            }
        }

        
        /// <summary>
        /// Rebuilds the Wi-Fi network list. Called from another thread, it re-invokes itself on the
        /// UI thread and returns. On the UI thread it binds the result through a BindingSource,
        /// showing each entry's Key and yielding its Value. Any exception is swallowed.
        /// </summary>
        private void RefreshWifiList()
        {
            try
            {
                if (listBox_WifiList.InvokeRequired)
                {
                    this.Invoke((MethodInvoker)(() =>
                    RefreshWifiList()
                    ));
                }
                else
                {
                    m_WifiList = WifiManager.Instance.GetSSIDWithMacID();
                    listBox_WifiList.DataSource = new BindingSource(m_WifiList, null);
                    listBox_WifiList.DisplayMember = "Key";
                    listBox_WifiList.ValueMember = "Value";

                    // With at least one network, the first one is selected and the password box is
                    // shown. With none, the selection is left alone.
                    if (listBox_WifiList.Items.Count > 0)
                    {
                        listBox_WifiList.SelectedIndex = 0;
                        ShowWiFiPasswordtextbox();
                    }
                }
            }
            catch
            {
            }
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            try
            {
                // The form is only hidden, not closed, so it and its state stay available.
                this.Hide();

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.btnExit_Click: " + ex.Message);
            }
        }

        private void panel_DisConnect_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Returns the height the label needs for its text at its current client width. The height
        /// is measured with word wrapping against an unbounded height, raised to at least one font
        /// line, then the vertical padding is added. Example: font height 15, a measured height of
        /// 0 for empty text, and padding 3 top and 3 bottom give 15 + 6 = 21.
        /// </summary>
        public int CalcLabelHeight(Label lbl)
        {
            Size tempSize = new Size(lbl.ClientSize.Width, int.MaxValue);
            tempSize = TextRenderer.MeasureText(
                lbl.Text, lbl.Font, tempSize, TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);

            int height = tempSize.Height;

            if (height < lbl.Font.Height) // avoid too small label height due to short text
                height = lbl.Font.Height;

            return height + lbl.Padding.Vertical;
        }

        private void SetWinSizeProper()
        {
            // Same layout with no .NET 4.5 download error forced.
            SetWinSizeProper(0);
        }

        /// <summary>
        /// Lays the window out around the message label according to g_strWindowType, compared
        /// trimmed and case-insensitively. A positive shownet45error forces the download-button
        /// layout on the Login screen even while the button is hidden. Errors are only traced.
        /// </summary>
        private void SetWinSizeProper(int shownet45error)
        {
            try
            {
                // The label is first placed 15 pixels under the login button and resized to fit
                // its text. The branches below may re-parent it and move it again.
                lblMessage_Loginfrm.Top = btnLogin_Lgn.Bottom + 15;

                int lblMsgHeight = lblMessage_Loginfrm.Height;
                lblMessage_Loginfrm.Height = CalcLabelHeight(lblMessage_Loginfrm);
                int msghight = lblMessage_Loginfrm.Height;

                if (g_strWindowType.Trim().ToLowerInvariant() == "Login".ToLowerInvariant())
                {
                    // The download layout stacks the button, the signup label and the panel under
                    // the message, then sizes the form to the panel.
                    if (btn_downloadnet45.Visible || shownet45error > 0)
                    {
                        btn_downloadnet45.Top = lblMessage_Loginfrm.Bottom + 10;
                        btn_downloadnet45.Left = this.Width / 2 - btn_downloadnet45.Width / 2;
                        lblNewSignup_Lgn.Top = btn_downloadnet45.Bottom + 25;
                        panel_Login_Lgn.Height = lblNewSignup_Lgn.Bottom + 10;
                        this.Height = panel_Login_Lgn.Bottom + 10;
                    }
                    else
                    {
                        lblMessage_Loginfrm.Parent = panel_Login_Lgn;
                        lblMessage_Loginfrm.Width = textBox_Password.Width + 15;
                        lblMessage_Loginfrm.Location = new Point(lbl_SSO.Left, panel2.Bottom + 15);
                        lblMessage_Loginfrm.Visible = true;
                        lblSeperator3.Top = lblMessage_Loginfrm.Bottom + 14;
                        lblNewSignup_Lgn.Top = lblSeperator3.Bottom + 15;

                        // Whichever username control is active is re-enabled and painted white
                        // again: the text box when switch-user is hidden, otherwise the
                        // switch-user picture.
                        if (!picSwitchUser.Visible)
                        {
                            textBox_Username.Enabled = true;
                            panel1.BackColor = Color.White;
                            this.textBox_Username.BackColor = Color.White;
                        }
                        else
                        {
                            picSwitchUser.Enabled = true;
                            picSwitchUser.BackColor = Color.White;
                        }

                        if (cmbUserNames.Visible)
                        {
                            lgnMultiAccCancel.Visible = true;
                            lgnMultiAccCancel.Enabled = true;
                        }

                        // The width is fixed at 630, and the height is the signup label's bottom
                        // plus 140, but never below 470. Example: a bottom of 300 gives 440, so
                        // 470 is used. A bottom of 400 gives 540.
                        Size = new System.Drawing.Size(630, lblNewSignup_Lgn.Bottom + 140 < 470 ? 470 : lblNewSignup_Lgn.Bottom + 140);
                        // The panel grows by the label's height on top of its current height.
                        panel_Login_Lgn.Height = panel_Login_Lgn.Height + lblMessage_Loginfrm.Height;
                    }

                }
                else if (g_strWindowType.Trim().ToLowerInvariant() == "SSO".ToLowerInvariant())
                {
                    // The SSO layout is changed only when there is message text to show.
                    if (lblMessage_Loginfrm.Text != "")
                    {
                        lblMessage_Loginfrm.Parent = ssoPanel;
                        lblMessage_Loginfrm.Width = sso_UserName.Width + 15;
                        lblMessage_Loginfrm.Location = new Point(normalLogin.Left, ssoLoginBtn.Bottom + 25);
                        lblMessage_Loginfrm.Visible = true;

                        sso_UserName.Enabled = true;
                        panel3.BackColor = Color.White;
                        edit_SSOUser.Visible = !sso_UserName.Enabled;
                        if (edit_SSOUser.Visible)
                        {
                            edit_SSOUser.Enabled = true;
                            edit_SSOUser.BackColor = Color.White;
                        }
                            
                        // Same rule as the Login layout: width 630, and a height of the label's
                        // bottom plus 140, with 470 as the minimum.
                        Size = new System.Drawing.Size(630, lblMessage_Loginfrm.Bottom + 140 < 470 ? 470 : lblMessage_Loginfrm.Bottom + 140);
                        ssoPanel.Visible = true;
                        ssoPanel.Location = new System.Drawing.Point(80, 126);
                        ssoPanel.Height = ssoPanel.Height + lblMessage_Loginfrm.Height;
                        lblCommonHeader.Text = "Single Sign-On (SSO)";                        
                    }
                }
                else if (g_strWindowType.Trim().ToLowerInvariant() == "WifiScreen1".ToLowerInvariant())
                {
                    // On the first Wi-Fi screen, the connect button sits under the message, and
                    // the panel and form heights follow it.
                    btnWifiConnect1_Lgn.Top = lblMessage_Loginfrm.Bottom + 7;
                    panel_WifiLogin1_Lgn.Height = btnWifiConnect1_Lgn.Bottom + 10;
                    this.Height = panel_WifiLogin1_Lgn.Bottom + 10;
                }
                else if (g_strWindowType.Trim().ToLowerInvariant() == "WifiScreen2".ToLowerInvariant())
                {
                    // On the second Wi-Fi screen, the message moves into that panel under the
                    // password box, and both buttons are made visible and enabled.
                    lblMessage_Loginfrm.Parent = panel_WifiLogin2_Lgn;
                    lblMessage_Loginfrm.Location = new Point(txtWifiNetworkPassword.Left - 4, txtWifiNetworkPassword.Bottom + 25);
                    btnWifiConnect2_Lgn.Enabled = btnWifiConnect2_Lgn.Visible = true;
                    btnWifiConnect2_Lgn.Top = lblMessage_Loginfrm.Bottom + 7;
                    btnWifiConnect2_Lgn.Top = txtWifiNetworkPassword.Bottom + 20;
                    btnWifiRefresh_Lgn.Visible = btnWifiRefresh_Lgn.Enabled = true;
                    btnWifiRefresh_Lgn.Top = btnWifiConnect2_Lgn.Top;
                    panel_WifiLogin2_Lgn.Height = btnWifiConnect2_Lgn.Bottom + 10;
                    this.Height = panel_WifiLogin2_Lgn.Bottom + 10 + lblMessage_Loginfrm.Height;
                    this.Size = new System.Drawing.Size(630, 470);

                }
                else if (g_strWindowType.Trim().ToLowerInvariant() == "PrivateKey".ToLowerInvariant())
                {

                }

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.SetWinSizeProper: " + ex.Message);
            }
        }
    }
}
