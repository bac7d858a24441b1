/*
 * Runs the main window's per-user setup after a login and the background checks that setup starts.
 * LoadUserDetails reads the current user from UserDetails, fits the remote tree columns and tabs
 * to the account type, restores per-user INI and file settings, and notifies the tray and platform
 * services over TCP. Once the form has finished loading, it calls CommonThreadStart, which starts
 * worker threads that are never joined. One of those threads runs IsWhiteListDevice, which calls
 * IsWhiteListApi under RunWithTimeout and stores the parsed answer in Util.IS_WHITELISTED.
 * InvokeDeviceListCommand fetches the device list through the shared thread executor and
 * GUID-named output files.
 */
using GarviNix.Localization;
using GarviNix.Utility;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Backup.Controls;
using Client.ClientEVSOperations;
using Client.Utility;
using GarviNix.TCP;
using System.Management;
using GarviNix.AppResource;
using System.Xml.Serialization;
using GarviNix.Connect;
using Newtonsoft.Json.Linq;
using TreeView.Controls.Tree;
using UserControls;
using BriveDor.ViewModels.EVSOperations;

namespace Client.Forms
{
    public partial class Main_UI : System.Windows.Forms.Form
    {
        #region LoadUserDetails

        /// <summary>
        /// Applies the logged-in user's settings to the main window in a fixed order. Everything
        /// sits in one try block, so an exception at any step (for example, bool.Parse on a
        /// resource that is not "true" or "false") skips every later step and is only traced.
        /// </summary>
        public void LoadUserDetails()
        {
            try
            {
                lbl_UserName.Text = UserDetails.GetUserDetailsObj().sUsername;

                schControl.SetUserDetails(UserDetails.GetUserDetailsObj().sUsername, UserDetails.GetUserDetailsObj().sAppPath, UserDetails.GetUserDetailsObj().sEXEPath); // Scheduler functionality

                // An application value of 4 lets the scheduler offer more than one backup set.
                if (UserDetails.IDRIVEAPPLICATION == 4)
                    schControl.ShowMultiBkpset = true;

                // First Login
                DoFirstLogin();

                // Load Backup Sets
                LoadBackupSet(null);


                pic_DiskImage.Show();
                pic_WorkSpaceNavigator.Show();
                pic_SystemBackup.Hide();
                IsShowUpgradeSubAcc();
                lbl_Quota.Enabled = true;
                pnl_Upgrade.Enabled = true;
               
                //clear older backup and restore related log file
                ClearLogs(UserDetails.GetUserDetailsObj().sUsername);

                // Finds the version column by its localized header text, so the check depends on
                // the current UI language.
                TreeView.Controls.Tree.TreeColumn tcVersion = TreeView_Remote.m_treeViewAdv.Columns.FirstOrDefault(q => q.Header.Equals(UserControls.Utility.LocalizationUtility.GetLocalizationString("MAINUI_BCKUPSET_HEADER_VERSION")));
                // Rsync accounts get no version column. Other accounts get one inserted at index 2
                // with width 60, and node control 4 is rebound to it so its values still show in
                // that column.
                if (UserDetails.GetUserDetailsObj().bIsRsyncUser && tcVersion != null)
                {
                    TreeView_Remote.m_treeViewAdv.Columns.Remove(tcVersion);
                }
                else if (!UserDetails.GetUserDetailsObj().bIsRsyncUser && tcVersion == null)
                {
                    TreeView.Controls.Tree.TreeColumn vers = new TreeView.Controls.Tree.TreeColumn("Version", 60);
                    TreeView_Remote.m_treeViewAdv.Columns.Insert(2, vers);
                    TreeView_Remote.m_treeViewAdv.NodeControls[4].ParentColumn = vers;
                }

                listView_Search.VersionColumn = !UserDetails.GetUserDetailsObj().bIsRsyncUser;

                // Private cloud drops the Sync tab. Both private cloud and rsync accounts hide the
                // tab strip and the local/online radio buttons and stretch the backup panel to
                // full width.
                if (UserDetails.GetUserDetailsObj().bPrivateCloud)
                {                    
                        tab_MainTabCntrl.TabPages.Remove(Synctabpage);

                        tab_MainTabCntrl.SetControlType((int)UserControls.TabControlEx.ControlType.None);

                        
                        IsLocalTreeview = false;
                        fpnl_BackupRadioButtons.Hide();
                        AlignBackupControl(Util.BackupControlAlign.Full);
                }
                else if (UserDetails.GetUserDetailsObj().bIsRsyncUser)
                {
                        tab_MainTabCntrl.SetControlType((int) UserControls.TabControlEx.ControlType.None);

                        IsLocalTreeview = false;

                        fpnl_BackupRadioButtons.Hide();
                        AlignBackupControl(Util.BackupControlAlign.Full);
                }
                else
                {
                    if (UserDetails.GetUserDetailsObj().bLogedin)
                    {
                        // An empty resource string means the tab control type and the removed page
                        // are left as they are.
                        if (ResourceDictionary.Resources.GetResource("MainTabControlType").Length > 0)
                            tab_MainTabCntrl.SetControlType(Int32.Parse(ResourceDictionary.Resources.GetResource("MainTabControlType")));

                        if (ResourceDictionary.Resources.GetResource("MainTabControlRemovePage").Length > 0)
                            tab_MainTabCntrl.TabPages.RemoveByKey(ResourceDictionary.Resources.GetResource("MainTabControlRemovePage"));

                                // Puts the Sync tab back just before the Server tab when an
                                // earlier private-cloud session removed it.
                                if (!tab_MainTabCntrl.TabPages.Contains(Synctabpage))
                                    tab_MainTabCntrl.TabPages.Insert(tab_MainTabCntrl.TabPages.IndexOf(Servertabpage), Synctabpage);
                    }

                    fpnl_BackupRadioButtons.Show();
                    AlignBackupControl(Util.BackupControlAlign.Default);
                }

                Util objUtil = new Util(UserDetails.GetUserDetailsObj().sAppPath, UserDetails.GetUserDetailsObj().sEXEPath);

                string sValue1 = string.Empty;
                // The retry count is stored per user under a key such as "PTRY_alice" in the
                // shared INI. A missing or empty value resets the count to 0.
                objUtil.ReadUserProfile(UserDetails.GetUserDetailsObj().sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "PTRY_" + UserDetails.GetUserDetailsObj().sUsername, ref sValue1);
                if (!string.IsNullOrEmpty(sValue1))
                {
                    this.nPvtRetryCnt = Convert.ToInt16(Util.ConvertToType("int16", sValue1)); ;
                }
                else
                    this.nPvtRetryCnt = 0;
               
                // The background threads start only when the form has already finished loading.
                if (IsLoadComplete)
                    CommonThreadStart();

                timer_SchStatus.Enabled = bool.Parse(ResourceDictionary.Resources.GetResource("TimerSchStatusEnabled"));

                string status = "";
                // Reads the saved remote backup path from the user's folder. If there is none, it
                // builds a default such as "/PC01/" from the computer name and writes it back in
                // Unicode, so the next login finds it.
                objUtil.Read_File(UserDetails.GetUserDetailsObj().sAppPath + IBCOMMON + "\\" + UserDetails.GetUserDetailsObj().sUsername + "\\", BACKUP_LOCATION, ref status);
                if (status != "")
                {
                    txt_BackupLocation.Text = status;
                }
                else
                {
                    txt_BackupLocation.Text = "/" + (objUtil.GetCompName(UserDetails.GetUserDetailsObj().sUsername)) + "/";
                    objUtil.WriteFile(UserDetails.GetUserDetailsObj().sAppPath + IBCOMMON + @"\" + UserDetails.GetUserDetailsObj().sUsername + @"\", BACKUP_LOCATION, txt_BackupLocation.Text.Trim(), System.Text.Encoding.Unicode);

                }

                try
                {
                    // The flag is cleared before the thread starts, so this call is made at most
                    // once per flag setting. Any failure to start the thread is swallowed.
                    if (bDummyFirewallCall && UserDetails.IDRIVEAPPLICATION == 4)
                    {
                        bDummyFirewallCall = false;
                        Thread tthreadDummyFirewall = new Thread(() => objUtil.DummyFirewallCall());
                        tthreadDummyFirewall.Start();
                    }
                }
                catch
                {
                }

                CreateChecksumfiles();

                // For application "1", a mobile-only account has sync turned off in its server
                // INI.
                if (APP_ID == "1" && objUtil.CheckforMobileOnlyAcc(UserDetails.GetUserDetailsObj().sUsername))
                    objUtil.WriteUserProfile(UserDetails.GetUserDetailsObj().sAppPath + IBCOMMON + @"\" + UserDetails.GetUserDetailsObj().sUsername + @"\", IBWINSERVERINI, "Sync", "SyncEnabled", "0");

                TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.COMMAND_CLOSE_TRAY, "CloseTray"));

                // A backup or restore left paused for the same profile is ended and its transfer
                // stopped before the flag is cleared. A local backup is also marked complete so
                // LocalBackupEnd finishes it.
                if (clearpausedbckuprestore)
                {
                    if (bckuprunningforprofile == UserDetails.GetUserDetailsObj().sProfilename)
                    {
                        BackupEnd();
                        StopBackupTransfer(true);
                        m_OperComplete.IsLocalBackupComplete = true;
                        LocalBackupEnd();
                    }
                    if (restrunningforprofile == UserDetails.GetUserDetailsObj().sProfilename)
                    {
                        RestoreEnd();
                        StopRestoreTransfer(true);
                    }
                    clearpausedbckuprestore = false;
                }

                TCPServer.WriteLog("Username LoadUserDetails: " + UserDetails.GetUserDetailsObj().sUsername.ToLowerInvariant() + Environment.NewLine);
                // The user name is sent lowercased, as in the log line above it.
                TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.COMMAND_SETUSERINPLATFORMSVCS, UserDetails.GetUserDetailsObj().sUsername.ToLowerInvariant()));

                int nSchBkpStatus = CheckSchBkpStatus();
                // Only schedule states 1 and 2 are reported to the other side as a scheduled
                // backup in progress.
                if (nSchBkpStatus == 1 || nSchBkpStatus == 2)
                {
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.COMMAND_SCHBACKUPINPROGRESS, UserDetails.GetUserDetailsObj().sUsername.ToLowerInvariant()));
                }

                if (GarviNix.Utility.Util.IsExeRunning(IBID_DISKIMAGEBACKUPEXE, false) == true)
                {
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.COMMAND_DISPLAYBACKUPSETTINGSDLG, UserDetails.GetUserDetailsObj().sUsername.ToLowerInvariant()));
                }

                string sSWVersion = string.Empty;
                objUtil.ReadUserProfile(UserDetails.GetUserDetailsObj().sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "updatedotnet", ref sSWVersion);
                // A pending "updatedotnet" flag of "1" is reset to "0" on each login.
                if (sSWVersion == "1")
                {
                    objUtil.WriteUserProfile(UserDetails.GetUserDetailsObj().sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "updatedotnet", "0");
                }

                if (APP_ID == "1")
                {
                    string Issub = string.Empty;
                    objUtil.ReadUserProfile(UserDetails.GetUserDetailsObj().sAppPath + IBCOMMON + @"\" + UserDetails.GetUserDetailsObj().sUsername + @"\", IBWINSERVERINI, ELMERAIDRIVE, "SUBACC", ref Issub);
                    // The comparison is case-insensitive, so "True" or "TRUE" also mark a sub
                    // account. Any other value, including an empty one, clears the flag.
                    if (Issub.ToLowerInvariant() == "true")
                        IsSubAccount = true;
                    else
                        IsSubAccount = false;
                }

                ShowHideC2CImage();

                OnlineBackupControl.UpdateBackupSetLockSettings();

                rdbOnlineBackup.Checked = true;

                // Snapshots stay hidden for private cloud. Otherwise the snapshot icon and the
                // restore device label appear together only on a dedup server.
                if (UserDetails.GetUserDetailsObj().bPrivateCloud)
                {
                    pic_Snapshots.Visible = false;
                }
                else if (UtilDedup.Instance.IsDedupServer)
                {
                    pic_Snapshots.Visible = true;
                    label_Restore_SelectDevice.Visible = true;
                }
                else
                {
                    pic_Snapshots.Visible = false;
                    label_Restore_SelectDevice.Visible = false;
                }
                
            }
            catch (Exception ex)
            {
                Write_Trace("LoadUserDetails: " + ex.Message);
            }

        }
        /// <summary>
        /// Reads the last user name from the shared INI and then that user's "IsEnumerateFromDB"
        /// setting. When the setting is missing, it is written as "1", so later reads find a value.
        /// </summary>
        private void SetEnumerationType()
        {
            string username = string.Empty;
            objUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref username);
            string Enum = string.Empty;
            objUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + @"\" + username + @"\", IBWINSERVERINI, ELMERAIDRIVE, "IsEnumerateFromDB", ref Enum);

            if (string.IsNullOrEmpty(Enum))
            {
                Enum = "1";
                objUtil.WriteUserProfile(Util.GetLocalPath() + IBCOMMON + @"\" + username + @"\", IBWINSERVERINI, ELMERAIDRIVE, "IsEnumerateFromDB", "1");
            }
        }

        /// <summary>
        /// Writes checksum files into the user's folder unless this is a forced login. The first
        /// holds the checksum of the encoded lowercase user name. The second, written only when the
        /// user's "ibwtemptxt" file has content, holds the checksum of that content. An empty
        /// checksum stops the method before the matching file is written.
        /// </summary>
        private void CreateChecksumfiles()
        {
            GlobalOperation GlobalOp1 = new GlobalOperation();
            string content = string.Empty;
            try
            {
                if (this.IsForcedLogin)
                    return;

                Util objUtil = new Util(GlobalOp1.sAppPath, GlobalOp1.sEXEPath);
                string chksum = Util.CreateChecksumForString(Util.GetEncodedString(GlobalOp1.sUsername.ToLower(CultureInfo.InvariantCulture)));

                if (string.IsNullOrEmpty(chksum))
                {
                    return;
                }
                // Writes the file as "<username>_chk" in ASCII. The input is lowercased with the
                // invariant culture, so "Alice" and "alice" give the same checksum.
                objUtil.WriteFile(GlobalOp1.sAppPath + IBCOMMON + @"\" + GlobalOp1.sUsername + @"\", GlobalOp1.sUsername + "_chk", chksum, System.Text.Encoding.ASCII);

                objUtil.File_ReadLineAll(GlobalOp1.sAppPath + IBCOMMON + @"\" + GlobalOp1.sUsername + @"\", "ibwtemptxt", false, System.Text.Encoding.Unicode, 0, ref content);

                if (!string.IsNullOrEmpty(content))
                {
                    string chksum1 = Util.CreateChecksumForString(content);
                    if (string.IsNullOrEmpty(chksum1))
                    {
                        return;
                    }
                    objUtil.WriteFile(GlobalOp1.sAppPath + IBCOMMON + @"\" + GlobalOp1.sUsername + @"\", "ibwtemptxt" + "_chk", chksum1, System.Text.Encoding.ASCII);
                }
            }
            catch (Exception exp)
            {
                Write_Trace("CreateChecksumfiles: " + exp.Message);
            }
        }



        #endregion



        #region Common Thread

        /// <summary>
        /// Shows the backup visual cue when the demo flag is set, the login was not automatic and
        /// the account is not a cloud drive. Called from a worker thread, it runs the same check
        /// synchronously on the UI thread through Invoke. Any exception is ignored.
        /// </summary>
        private void ShowCues()
        {
            try
            {
                if (this.InvokeRequired)
                    this.Invoke(new MethodInvoker(delegate()
                    {
                        if (bShowBackupDemo && !isAutoLogin && !GarviNix.Utility.UtilDedup.Instance.IsCloudDrive)
                        {
                            ShowHideVisualImg(true, "Backup", false);


                        }
                    }));
                else
                    if (bShowBackupDemo && !isAutoLogin && !GarviNix.Utility.UtilDedup.Instance.IsCloudDrive)
                    {
                        ShowHideVisualImg(true, "Backup", false);
                       
                    }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts the post-login background work. No thread is joined, so only the start order is
        /// fixed and each thread finishes on its own.
        /// </summary>
        private void CommonThreadStart()
        {
            ShowCues();

            // The && binds tighter than ||, so application "4" always starts the database status
            // update, and application "1" starts it only when the server is not dedup.
            if (APP_ID == "4" || APP_ID == "1" && !GarviNix.Utility.UtilDedup.Instance.IsDedupServer)
            {
                Thread t = new Thread(new ThreadStart(new EVSDBStatus().UpdateDBStatus));
                t.Start();
            }

            GlobalOperation GlobalOp1 = new GlobalOperation();
            Thread t1 = new Thread(new ThreadStart(() => objUtil.CalculateUploadRate()));
            t1.Start();

            // Clears the whitelist flag before the check thread starts, so readers see false until
            // a successful response sets it.
            Util.IS_WHITELISTED = false;

            Thread t2 = new Thread(new ThreadStart(() => this.IsWhiteListDevice(GlobalOp1.sEXEPath, GlobalOp1.sAppPath, GlobalOp1.sUsername, GlobalOp1.sPassword)));
            t2.Start();

            if (System.IO.File.Exists(GlobalOp1.sAppPath + IBCOMMON + @"\" + "ExcludeOption.txt"))
            {
                Thread t4 = new Thread(new ThreadStart(() => new Util(GlobalOp1.sLogPath, GlobalOp1.sEXEPath).RemoveOneDriveFoldersFromExclude()));
                t4.Start();
            }

            // The device list thread is named and gets a 50 ms head start before the browse tree
            // thread. This orders only the starts and does not wait for the device list to finish.
            new Thread(new ThreadStart(GetDeviceListandInitialiseRemoteTreeAndGetLastIndex)) { Name = "threadGetDeviceListandInitRemoteTree" }.Start();
            Thread.Sleep(50);

            Thread threadBrowseTree = new Thread(new ThreadStart(InitializeBrowseTree));

            threadBrowseTree.Start();

            Thread threadCalculateQuota = new Thread(new ThreadStart(CalculateQuota));

            threadCalculateQuota.Start();

            new Thread(new ThreadStart(GetPortableQuato)).Start();

            // Records CPU throttling support in the shared INI: "1" when both the major version is
            // at least 6 and the minor version is at least 2 (for example, 6.2 or 6.3), "0"
            // otherwise (for example, 6.1).
            new Thread(() =>
            {
                
                GlobalOperation GlobalOp2 = new GlobalOperation();
                Util objUtil1 = new Util(GlobalOp2.sLogPath, GlobalOp2.sEXEPath);
                if (Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Version.Minor >= 2)
                {
                    objUtil1.WriteUserProfile(GlobalOp2.sAppPath + @"\" + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "ISCPUTHROTTLE", "1");
                    objUtil.GetLOSstatus();
                }
                else
                {
                    objUtil1.WriteUserProfile(GlobalOp2.sAppPath + @"\" + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "ISCPUTHROTTLE", "0");
                }

            }).Start();
        }
        #endregion

        #region IP list matching


        /// <summary>
        /// Runs the whitelist request on its own thread for up to two minutes. A timeout or an
        /// empty response leaves IS_WHITELISTED false. A non-empty response is traced in encrypted
        /// form and parsed. Parse errors land in the catch, which only logs them.
        /// </summary>
        private void IsWhiteListDevice(string exepath, string apppath, string username, string password)
        {
            try
            {
                string strOutVal = "";
                
                // The request writes into strOutVal through the lambda's capture, and the value is
                // read only after RunWithTimeout reports that the thread finished.
                if (!RunWithTimeout(() => { IsWhiteListApi(exepath, apppath, username, password, out strOutVal); }, TimeSpan.FromMinutes(2)))
                {
                    objUtil.Write_Trace("Error : Time out error from Iswhitelistapi ");
                    Util.IS_WHITELISTED = false;
                }
                else
                {
                    if (!string.IsNullOrEmpty(strOutVal))
                    {
                        objUtil.Write_Trace("Successfully got script Iswhitelistapi ");
                        objUtil.Write_Trace(Util.EncryptString(strOutVal));
                        ParseIsWhitelistApi(strOutVal);

                    }
                    else
                    {
                        Util.IS_WHITELISTED = false;
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("error in IsWhiteListDevice : "+ex);
            }
        }

        /// <summary>
        /// JObject.Parse throws on text that is not JSON. Here that exception reaches the caller's
        /// catch, so the flag keeps the false value it was given before the thread started.
        /// </summary>
        private void ParseIsWhitelistApi(string strOutVal)
        {
            JObject jobjResponse = JObject.Parse(strOutVal);
            // Only a "SUCCESS" message sets the flag, to its is_trusted value, and returns early.
            // Every other path ends at the false assignment below.
            if ((string)jobjResponse["message"] == "SUCCESS")
            {
                JObject jObj = (JObject)jobjResponse["desc"];
                var ip = (string)jObj["ip"];
                var istrusted = (bool)jObj["is_trusted"];
                Util.IS_WHITELISTED = istrusted;
                return;
            }
            else if (jobjResponse.ToString().Contains("ip") || jobjResponse.ToString().Contains("is_trusted"))
            {
                JObject jObj = (JObject)jobjResponse["desc"];
                var ip = (string)jObj["ip"];
                var istrusted = (bool)jObj["is_trusted"];
            }
            else
            {
                // Responses without the SUCCESS message or the ip and is_trusted text are expected
                // to carry a plain "desc" string, and that string is traced as the error.
                string descvalue = (string)jobjResponse["desc"];
                objUtil.Write_Trace("Error : WhitelistApi response has error : " + descvalue);
            }
            Util.IS_WHITELISTED = false;
            return;
        }

        /// <summary>
        /// Sends the AES-encrypted user name and password as a JSON body to the trusted-IP check
        /// path. The reply text comes back through strOutVal. Both encryptions write their key
        /// array to the same variable, so only the second one is kept.
        /// </summary>
        private void IsWhiteListApi(string LOCALPATH, string FILEPATHNAME, string userName, string password,out string strOutVal)
        {
            HttpConnect objhttp = new HttpConnect(LOCALPATH, FILEPATHNAME);
            string serverName = "www.cloudvendor.example";
            byte[] UserNameKeyArray = null;
            var API_POSTDATA =  "/account/login/trusted/check/ip";
            var encEmail = Util.AESEncrypt(Encoding.UTF8.GetBytes(userName), System.Text.Encoding.UTF8.GetBytes("PLACEHOLDER_KEY!"), out UserNameKeyArray);
            var encpassword = Util.AESEncrypt(Encoding.UTF8.GetBytes(password), System.Text.Encoding.UTF8.GetBytes("PLACEHOLDER_KEY!"), out UserNameKeyArray);

            Dictionary<string,string> dict = new Dictionary<string, string>();

            dict.Add("username", encEmail);
            dict.Add("password", encpassword);
            objhttp.ExecutePost(serverName, API_POSTDATA, JObject.FromObject(dict).ToString(), false, "POST", out strOutVal, "application/json");
            
        }

        #endregion

        #region InitRemotetree

        


        /// <summary>
        /// Starts the work on a new thread and waits up to the timeout. It returns true only when
        /// the thread ended in time. Otherwise the thread is aborted and false is returned. An
        /// exception, including one from Abort, is traced and also gives false.
        /// </summary>
        private bool RunWithTimeout(ThreadStart threadStart, TimeSpan timeout)
        {
            try
            {
                var thread = new Thread(threadStart);
                thread.Start();
                bool isFinished = thread.Join(timeout);
                if (!isFinished)
                    thread.Abort();

                return isFinished;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("error in RunWithTimeout : " + ex);
                return false;
            }
        }

        /// <summary>
        /// Runs the "getdevicelist" operation and returns the devices it reports. The list is empty
        /// when the command fails, and may be partly filled if an exception occurs after parsing.
        /// success comes from parsing the output file, and sError holds the error file's text.
        /// </summary>
        List<ComboBoxItemDeviceID> InvokeDeviceListCommand(GlobalOperation GlobalOp, out bool success, out string sError)
        {
            success = false;
            sError = string.Empty;
            Util objUtil = new GarviNix.Utility.Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            List<ComboBoxItemDeviceID> CSinfoList = new List<ComboBoxItemDeviceID>();

            try
            {
                {
                    GlobalOp.OpType = "getdevicelist";
                    // A fresh GUID makes the names of the output and error files unique to this
                    // call, so concurrent calls do not read each other's results.
                    string gMyGuid = System.Guid.NewGuid().ToString();
                    CreateOutPutAndErrorFiles(GlobalOp, objUtil, gMyGuid);

                    GlobalOp.nPortable = UserDetails.IDRIVEAPPLICATION;
                    // Writes "0" to the terminate file before the command runs. The operation is
                    // set to remote, uses the root path "//" and allows up to 4 retries.
                    WriteTerminateFile(GlobalOp.sTerminateFile, "0");
                    GlobalOp.bIsLocalBackup = false;
                    GlobalOp.nTotRetryCount = 4;

                    GlobalOp.sDestPath = "//";
                    string sOutput = "";

                    CallBackResult result = new CallBackResult(GlobalOp, sOutput) { IsSuccess = true };


                    var searchvaribales = new GlobalType.SearchMethods();
                    var renameVariables = new GlobalType.RenameDetail();
                    string sMsg = "";
                    if (!m_threadExcute.ThreadInterface(GlobalOp, searchvaribales, renameVariables, ref sMsg, false, null))
                    {
                        Write_Trace("[DeviceList] DeviceList command failure");
                        result.IsSuccess = false;

                        Util objUtilCommon = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath, Util.CurrentUser(GlobalOp.sLogPath));

                        // Only an "encryption verification failed" message, matched without regard
                        // to case, leads to the private key screen. The saved StatusKey decides
                        // the fourth argument: "1", empty or null pass true, "0" passes false, and
                        // any other value shows no screen.
                        if (sMsg.ToLowerInvariant() == "encryption verification failed")
                        {
                            UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_PVTKEYVERIFICATIONFAILED"), "", UserControls.MessageBoxFormButtons.OK);

                            string status_key = "";
                            objUtilCommon.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", ref status_key);

                            if (status_key == "1" || status_key == "" || status_key == null)
                                ShowPrivateKeyScreen(frmLogin, GlobalOp.sUsername, GlobalOp.sPassword, true, true);
                            else if (status_key == "0")
                                ShowPrivateKeyScreen(frmLogin, GlobalOp.sUsername, GlobalOp.sPassword, false, true);
                        }
                        return CSinfoList;
                    }
                    // The two file names differ in case ("DeviceList" and "Devicelist"), so they
                    // must match exactly what the command writes. File.ReadAllText throws if the
                    // error file is missing, and that exception is traced by the catch.
                    success = ReadOutputFileContent_REST(GlobalOp.sAppPath + GlobalOp.sLocalTemp + @"\" + "Outfile_DeviceList_" + gMyGuid + ".txt", ref CSinfoList);
                    sError = File.ReadAllText(GlobalOp.sAppPath + GlobalOp.sLocalTemp + @"\" + "ErrorFile_Devicelist_" + gMyGuid + ".txt", Encoding.UTF8);

                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in InvokeDeviceListCommand : " + ex);
            }
            return CSinfoList;
        }


        #endregion
    }
}
