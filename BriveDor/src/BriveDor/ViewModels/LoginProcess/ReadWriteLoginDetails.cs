/*
 * Reads and writes login settings for the client. Most of them are INI keys handled through Util's
 * ReadUserProfile and WriteUserProfile; the rest are registry values and a per-user text file. The
 * constructor copies paths and constants from CurrentUserData and ClientConstants into fields, so
 * CurrentUserData must be filled in before an instance is created. Each method builds its own path
 * at call time from those fields, GlobalOp, Util.GetLocalPath() or CurrentUserData.Username. Every
 * method except the constructor catches its own exceptions and writes them to the UI trace rather
 * than rethrowing, so callers get empty strings, false or null on failure. ReWriteDeviceId looks
 * for the device pair in the INI, then the registry, then GetDeviceInfo, and writes what it finds
 * back.
 */
using GarviNix.Utility;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

namespace BriveDor.ViewModels.LoginProcess
{
    public class ReadWriteLoginDetails
    {
        /// <summary>
        /// Built in the constructor from CurrentUserData's AppPath, ExePath and ProfileName; every
        /// read, write and trace call goes through this instance.
        /// </summary>
        Util objUtil;
        /// <summary>
        /// Supplies the sAppPath and sLogPath bases used by the remember-me, device-id and
        /// first-login methods.
        /// </summary>
        Client.Utility.GlobalOperation GlobalOp;
        /// <summary>
        /// Shared settings sit under "&lt;base&gt;IBCOMMON\" in the IBWINIDRIVEINI file, and
        /// per-user settings under "&lt;base&gt;IBCOMMON\&lt;username&gt;\" in the IBWINSERVERINI
        /// file; both use the ELMERAIDRIVE section. The base path differs between methods
        /// (AppPath, GlobalOp.sAppPath, GlobalOp.sLogPath, Util.GetLocalPath()).
        /// </summary>
        string IBWINSERVERINI = string.Empty, IBWINIDRIVEINI = string.Empty, ELMERAIDRIVE = string.Empty, IBCOMMON = string.Empty, IDREGPATH = string.Empty, AppPath = string.Empty;
        /// <summary>
        /// These values are captured once. Methods that use the AppPath field keep the value from
        /// construction, while methods that read CurrentUserData.AppPath directly see its current
        /// value.
        /// </summary>
        public ReadWriteLoginDetails()
        {
            objUtil = new Util(CurrentUserData.AppPath, CurrentUserData.ExePath, CurrentUserData.ProfileName);
            GlobalOp = new Client.Utility.GlobalOperation();
            AppPath = CurrentUserData.AppPath;
            IBWINSERVERINI = ClientConstants.IBWINSERVERINI;
            IBWINIDRIVEINI = ClientConstants.IBWINIDRIVEINI;
            ELMERAIDRIVE = ClientConstants.ELMERAIDRIVE;
            // Folder name appended to every base path; per-user files sit one level below it in a
            // folder named after the user.
            IBCOMMON = "IBCOMMON";
            IDREGPATH = ClientConstants.IDREGPATH;
        }

        #region Write User Credentails
        /// <summary>
        /// Pairs with ReadRememberMeStatus: both use StatusKey in the shared INI under
        /// GlobalOp.sLogPath, so whatever string is written here is read back there unchanged.
        /// </summary>
        internal void WriteRememberMeStatus(string rememberState)
        {
            try
            {
                objUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", rememberState);
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ReadWriteLoginDetails.WriteRememberMeStatus: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// ReWriteDeviceId
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="serverRoot"></param>
        public void ReWriteDeviceId(ref string deviceId, ref string serverRoot)
        {
            try
            {
                // Both reads overwrite the caller's variables. The fallback below runs when either
                // value is empty, so a pair with only one value found is treated as missing.
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DeviceId", ref deviceId);
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ServerRoot", ref serverRoot);
                if (string.IsNullOrEmpty(deviceId) || string.IsNullOrEmpty(serverRoot))
                {
                    // Logs the values just read, which shows in the trace which of the two was
                    // empty.
                    objUtil.Write_UITrace("ReadWriteLoginDetails.DeviceId: " + deviceId);
                    objUtil.Write_UITrace("ReadWriteLoginDetails.ServerRoot: " + serverRoot);

                    // Looks up D_ID and SR_ROOT under the user's key in HKEY_CURRENT_USER; the
                    // registry pair is used only when both values are present.
                    object dID = Util.ReadFromRegistry("HKEY_CURRENT_USER", "Software\\" + IDREGPATH + "\\" + CurrentUserData.Username + "\\", "D_ID");
                    object sID = Util.ReadFromRegistry("HKEY_CURRENT_USER", "Software\\" + IDREGPATH + "\\" + CurrentUserData.Username + "\\", "SR_ROOT");
                    if (dID != null && sID != null)
                    {
                        deviceId = dID.ToString();
                        serverRoot = sID.ToString();
                        // Writes the registry values back to the per-user INI under
                        // GlobalOp.sAppPath. Only the ServerRoot write's result is checked and
                        // retried; the DeviceId write's result is ignored.
                        objUtil.WriteUserProfile(GlobalOp.sAppPath + "\\" + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DeviceId", deviceId);
                        if (!objUtil.WriteUserProfile(GlobalOp.sAppPath + "\\" + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ServerRoot", serverRoot))
                        {
                            // After the first failed write, up to three more attempts follow, with
                            // a 500 ms sleep after each failed one. The trace count is zero-based,
                            // so "attempt: 0" means the second write overall succeeded. If every
                            // attempt fails, the thread has blocked about 1.5 s, nothing is logged
                            // and the method carries on.
                            for (int count = 0; count < 3; count++)
                            {
                                if (objUtil.WriteUserProfile(GlobalOp.sAppPath + "\\" + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ServerRoot", serverRoot))
                                {
                                    objUtil.Write_UITrace("ReadWriteLoginDetails.ServerRoot INI SUCCESS attempt: " + count.ToString());
                                    break;
                                }
                                System.Threading.Thread.Sleep(500);
                            }
                        }
                    }
                    else
                    {
                        // Reached when the registry lacks either value. Both values come from
                        // GetDeviceInfo and are saved only if both are non-empty; otherwise the
                        // caller's variables keep whatever GetDeviceInfo returned and nothing is
                        // written.
                        deviceId = (objUtil.GetDeviceInfo(CurrentUserData.Username)).DeviceID;
                        serverRoot = (objUtil.GetDeviceInfo(CurrentUserData.Username)).ServerRoot;
                        if (!string.IsNullOrEmpty(deviceId) && !string.IsNullOrEmpty(serverRoot))
                        {
                            objUtil.WriteUserProfile(GlobalOp.sAppPath + "\\" + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DeviceId", deviceId);
                            if (!objUtil.WriteUserProfile(GlobalOp.sAppPath + "\\" + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ServerRoot", serverRoot))
                            {
                                for (int count = 0; count < 3; count++)
                                {
                                    if (objUtil.WriteUserProfile(GlobalOp.sAppPath + "\\" + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ServerRoot", serverRoot))
                                    {
                                        objUtil.Write_UITrace("ReadWriteLoginDetails.ServerRoot INI SUCCESS attempt: " + count.ToString());
                                        break;
                                    }
                                    System.Threading.Thread.Sleep(500);
                                }
                            }
                            // Also stores the pair in the registry, so on a later call the
                            // registry branch above can supply it without GetDeviceInfo.
                            objUtil.WriteDeviceIdToRegistry(deviceId, serverRoot, CurrentUserData.Username, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception, deviceId and serverRoot keep whatever was assigned to them
                // before the failure.
                objUtil.Write_UITrace("Error in ReadWriteLoginDetails.ReWriteDeviceId: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// IsMachineDetailsAvailable
        /// </summary>
        /// <returns></returns>
        public bool IsMachineDetailsAvailable()
        {
            // Answers whether both DeviceId and ServerRoot can be found, from the INI or else from
            // GetDeviceInfo. Unlike ReWriteDeviceId, it does not consult the registry and writes
            // nothing back.
            string d_Id = string.Empty, hSID = string.Empty;
            try
            {
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DeviceId", ref d_Id);
                objUtil.ReadUserProfile(AppPath + "\\" + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ServerRoot", ref hSID);
                // If either value is missing, both are replaced by the GetDeviceInfo values,
                // including one that the INI did supply.
                if (string.IsNullOrEmpty(d_Id) || string.IsNullOrEmpty(hSID))
                {
                    d_Id = (objUtil.GetDeviceInfo(CurrentUserData.Username)).DeviceID;
                    hSID = (objUtil.GetDeviceInfo(CurrentUserData.Username)).ServerRoot;
                }

                if (!string.IsNullOrEmpty(d_Id) && !string.IsNullOrEmpty(hSID))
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
                objUtil.Write_UITrace("Error in ReadWriteLoginDetails.IsMachineDetailsAvailable: " + ex.Message.ToString());
            }
            // Reached only after an exception, so any failure counts as "not available".
            return false;
        }

        /// <summary>
        /// Set by InifileWritings from the SUBACC key; it stays false until that method has run.
        /// </summary>
        public bool IsSubAccount { get; set; }
        /// <summary>
        /// InifileWritings. This method does initialize few below flags,variable at the login.
        /// </summary>
        public void InifileWritings()
        {
            try
            {
                string ss = string.Empty, subAcc = string.Empty;
                // The updatedotnet flag is reset from "1" to "0"; any other value, including
                // empty, is left as it is.
                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "updatedotnet", ref ss);
                if (ss == "1")
                {
                    objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "updatedotnet", "0");
                }

                objUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SUBACC", ref subAcc);

                // Case-insensitive match, so "True" or "TRUE" gives true; any other text,
                // including empty, gives false.
                if (subAcc.ToLowerInvariant() == "true")
                {
                    IsSubAccount = true;
                }
                else
                {
                    IsSubAccount = false;
                }

                // Without a username the path would end in two separators instead of a user
                // folder, so these two per-user keys are cleared only when a name is known.
                if (!string.IsNullOrEmpty(CurrentUserData.Username))
                {
                    objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AdoptLogout", string.Empty);
                    objUtil.WriteUserProfile(AppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IS_DELETE_NOTIF_PENDING", string.Empty);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ReadWriteLoginDetails.InifileWritings: " + ex.Message.ToString());
            }
        }

        public void SetEnumerationType()
        {
            try
            {
                string username = string.Empty;
                // Takes the user folder from the UserName key in the shared INI, not from
                // CurrentUserData.Username.
                objUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref username);
                string isEnumerateFromDB = string.Empty;
                objUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IsEnumerateFromDB", ref isEnumerateFromDB);
                // Only a missing or empty IsEnumerateFromDB is defaulted to "1"; an existing
                // value, such as "0", is kept.
                if (string.IsNullOrEmpty(isEnumerateFromDB))
                {
                    isEnumerateFromDB = "1";
                    objUtil.WriteUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IsEnumerateFromDB", "1");
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ReadWriteLoginDetails.SetEnumerationType: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// DoFirstLogin
        /// </summary>
        public void DoFirstLogin()
        {
            try
            {
                string isDedup = string.Empty;
                objUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IsDedupServer", ref isDedup);
                // Any value other than "1", including empty, makes the flag false. It is set
                // before UpdateUsersInfo runs, and IsDedupUser is read only after that call.
                UtilDedup.Instance.IsDedupServer = (isDedup == "1") ? true : false;
                UtilDedup.Instance.UpdateUsersInfo();
                CurrentUserData.IsDedupUser = UtilDedup.Instance.IsDedupUser;
                // The installation flag is cleared further down in this method, so a later call
                // does not repeat this branch unless something sets the flag again or an exception
                // stops the method before it is cleared.
                if (ViewModelService.Instance.bIsInstallation)
                {
                    objUtil.Write_UITrace("Installation done calling SendOSInfoScriptCall");
                    objUtil.UpdateCompName(Client.Utility.UserDetails.GetUserDetailsObj().sUsername);
                    // Runs on its own thread, which is started and not joined, so login does not
                    // wait for the call. The lambda reads CurrentUserData's username and password
                    // when the thread runs, not when it is created.
                    Thread t = new Thread(() => { objUtil.SendOSInfoScriptCall(CurrentUserData.Username, CurrentUserData.Password, objUtil.GetCompName(CurrentUserData.Username), true, true); });
                    t.Start();
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "masterpropinstall", "new");
                }
                string isFirst = string.Empty;
                objUtil.WriteUITrace("sAppPath::: " + GlobalOp.sAppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\");
                objUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "FirstLogin", ref isFirst);
                // A missing value or "0" counts as a first login. FirstLogin is written as "1"
                // further down, so this block runs once per user folder unless the key is reset.
                if (isFirst == "0" || isFirst == "")
                {
                    objUtil.WriteUITrace("FirstLogin::: " + isFirst);
                    objUtil.WriteUserServerProfile("VerifySelectionDuration", "01:00:00", CurrentUserData.Username);
                    ViewModelService.Instance.RaiseDefaultBackupsetCreation();
                }

                // Unlike the block above, this event is raised on every call for accounts that are
                // not mobile-only, not just on the first login.
                if (!objUtil.CheckforMobileOnlyAcc(CurrentUserData.Username))
                    ViewModelService.Instance.RaiseScheduleForFirstLogin();

                string lastBackupMsgTime = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LastSuccBkp_Noti", ref lastBackupMsgTime);
                if (string.IsNullOrEmpty(lastBackupMsgTime))
                {
                    DateTime now1 = DateTime.Now;
                    // Builds a 14-digit local timestamp in the order year, month, day, hour,
                    // minute, second, with each part zero-padded; a month of 3 becomes "03".
                    string dateTime1 = string.Format("{0:D4}{1:D2}{2:D2}{3:D2}{4:D2}{5:D2}", now1.Year, now1.Month, now1.Day, now1.Hour, now1.Minute, now1.Second);
                    objUtil.WriteUserServerProfile("LastSuccBkp_Noti", dateTime1, CurrentUserData.Username);
                }
                objUtil.WriteUserServerProfile("FirstLogin", "1", CurrentUserData.Username);
                ViewModelService.Instance.bIsInstallation = false;
                // Both large-file temp keys get the same IDTEMP folder under GlobalOp.sAppPath and
                // are rewritten on every call.
                string tempPath = GlobalOp.sAppPath + "IDTEMP\\";
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LargeFileUserTempPath", tempPath);
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LargeFileOSTempPath", tempPath);
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ReadWriteLoginDetails.DoFirstLogin: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// ReadRememberMeStatus
        /// </summary>
        /// <returns></returns>
        public string ReadRememberMeStatus()
        {
            // Starts empty, so a missing key or an exception thrown before the read completes
            // returns an empty string.
            string status = string.Empty;
            try
            {
                objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", ref status);
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ReadWriteLoginDetails.ReadRememberMeStatus: " + ex.Message.ToString());
            }
            return status;
        }

        /// <summary>
        /// GetLoggedInUserList
        /// </summary>
        /// <returns></returns>
        internal ObservableCollection<string> GetLoggedInUserList()
        {
            try
            {
                string userName = string.Empty;
                // AutoComp.ini holds the remembered login names as one comma-separated value in
                // section AppLogin.
                objUtil.ReadFromIni(CurrentUserData.AppPath + IBCOMMON + "\\", "AutoComp.ini", "AppLogin", "UserName", ref userName);
                // Trimming commas first means a value made only of commas, such as ",,", counts as
                // empty. For example, "a,,b," yields the two entries a and b, and entries are not
                // trimmed of spaces.
                if (!string.IsNullOrEmpty(userName.Trim(',')))
                {
                    return new ObservableCollection<string>(userName.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ReadWriteLoginDetails.GetLoggedInUserList: " + ex.Message.ToString());
            }
            // Returns null, not an empty collection, when no names are stored or the read fails,
            // so callers must check for null.
            return null;
        }

        /// <summary>
        /// WriteLoggedInUser
        /// </summary>
        /// <param name="userName"></param>
        internal void WriteLoggedInUser(string userName)
        {
            try
            {
                string item = string.Empty;
                objUtil.ReadFromIni(CurrentUserData.AppPath + IBCOMMON + "\\", "AutoComp.ini", "AppLogin", "UserName", ref item);
                List<string> listNames = new List<string>(item.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                // The match is exact and case-sensitive. With a stored "a,b" and the name c, the
                // stored value becomes "a,b,c"; with nothing stored, ",c" is trimmed to "c". An
                // existing name leaves the file untouched.
                if (!listNames.Contains(userName))
                {
                    item = item + "," + userName;
                    objUtil.WriteIntoIni(CurrentUserData.AppPath + IBCOMMON + "\\", "AutoComp.ini", "AppLogin", "UserName", item.Trim(','));
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ReadWriteLoginDetails.WriteLoggedInUser: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// GetUserName
        /// </summary>
        /// <returns></returns>
        internal string GetUserName()
        {
            // Prefers EmailUserName and falls back to UserName; if both are missing or the reads
            // throw, an empty string is returned.
            string emailUserName = string.Empty, userName = string.Empty;
            try
            {
                objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EmailUserName", ref emailUserName);
                objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref userName);
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ReadWriteLoginDetails.GetUserName: " + ex.Message.ToString());
            }

            if (!string.IsNullOrEmpty(emailUserName))
            {
                return emailUserName;
            }
            else
            {
                return userName;
            }
        }

        /// <summary>
        /// True only when ISSSOACCOUNT is exactly "1" in the user's server INI. A null name skips
        /// the read and gives false, and the name is trimmed before it is used in the path.
        /// </summary>
        internal bool IsSSOAccount(string userName)
        {
            string isSSoSignIn = "";

            try
            {
                if (userName != null)
                    objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + userName.Trim() + "\\", IBWINSERVERINI,
                        ELMERAIDRIVE, "ISSSOACCOUNT", ref isSSoSignIn);
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ReadWriteLoginDetails.IsSSOAccount: " + ex.Message);
            }

            return isSSoSignIn == "1";
        }

        /// <summary>
        /// Same rule as IsSSOAccount, using the ISGOOGLEACCOUNT key: only "1" gives true, and a
        /// null name gives false.
        /// </summary>
        internal bool IsGoogleAccount(string userName)
        {
            string isGoogleSignIn = "";

            try
            {
                if (userName != null)
                    objUtil.ReadUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\" + userName.Trim() + "\\", IBWINSERVERINI,
                        ELMERAIDRIVE, "ISGOOGLEACCOUNT", ref isGoogleSignIn);
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ReadWriteLoginDetails.IsGoogleAccount: " + ex.Message);
            }

            return isGoogleSignIn == "1";
        }

        /// <summary>
        /// GetPassword
        /// </summary>
        /// <param name="userName"></param>
        internal string GetPassword(string userName)
        {
            string pass = string.Empty;
            try
            {
                // A null or empty name returns an empty string without touching the file. The name
                // is trimmed for both the folder and the file name, so " bob " reads bob.txt in
                // the bob folder.
                if (!string.IsNullOrEmpty(userName))
                {
                    objUtil.Read_File(CurrentUserData.AppPath + IBCOMMON + "\\" + userName.Trim() + "\\", userName.Trim() + ".txt", ref pass);
                    // The file content is passed through Util.DecryptPwd before it is returned.
                    pass = Util.DecryptPwd(pass);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ReadWriteLoginDetails.GetPassword: " + ex.Message.ToString());
            }
            return pass;
        }

        /// <summary>
        /// Writes the same value to both EmailUserName and UserName, so GetUserName returns it
        /// afterwards whichever key it checks first.
        /// </summary>
        internal void SetUserName(string uname)
        {
            try
            {
                objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EmailUserName", uname);
                objUtil.WriteUserProfile(CurrentUserData.AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", uname);
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in ReadWriteLoginDetails.SetUserName: " + ex.Message.ToString());
            }
        }

        #endregion
    }
}
