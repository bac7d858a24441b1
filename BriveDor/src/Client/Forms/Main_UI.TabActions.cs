using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Client.ClientEVSOperations;
using Client.Utility;
using GarviNix.AppResource;
using GarviNix.BackupRestore;
using GarviNix.MFTEnumeration;
using GarviNix.TCP;
using GarviNix.Utility;
using UserControls;
using UserControls.Utility;

namespace Client.Forms
{
    /// <summary>
    /// The backup and restore tab actions (Back up now, Restore now, pause, stop, logs), the
    /// device list and the remote tree, search and trash, and the designer's pointer handlers.
    /// </summary>
    public partial class Main_UI : Form
    {
        #region Backup tab

        /// <summary>
        /// Back up now: the current backup set goes to the service as a backup job; its progress
        /// comes back as ProgressResponse.
        /// </summary>
        private void btnBackupNow_Click(object sender, EventArgs e)
        {
            GlobalOperation GlobalOp = new GlobalOperation();
            Util util = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            try
            {
                if (IsServiceStopped())
                {
                    HandleServiceStop();
                    return;
                }
                if (Util.IsBackupRunning(GlobalOp.sUsername))
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPUNDERWAY"), "", MessageBoxFormButtons.OK);
                    return;
                }
                string sBackupSet = string.IsNullOrEmpty(m_CurrentBackupSet) ? DEFAULT_BKPSET : m_CurrentBackupSet;
                List<string> content = new List<string>();
                util.GetBackupSetContent(sBackupSet, GlobalOp.sUsername, ref content);
                if (content.Count == 0)
                {
                    SetDefaultBackupSet(true);
                    return;
                }
                pictBackup_Now();
            }
            catch (Exception ex)
            {
                util.Write_Trace("btnBackupNow_Click: " + ex.ToString());
            }
        }

        /// <summary>
        /// Starts the backup of the current set through the service (UElmeRa, the online
        /// counterpart of UILocalBackup).
        /// </summary>
        private void pictBackup_Now()
        {
            GlobalOperation GlobalOp = new GlobalOperation();
            Util util = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            try
            {
                m_CurrentBackupSet = string.IsNullOrEmpty(m_CurrentBackupSet) ? DEFAULT_BKPSET : m_CurrentBackupSet;
                WriteTerminateFile("backup_term_" + GlobalOp.sUsername + ".txt", "0");

                bBackupIsRunning = true;
                bbkpstopclicked = false;
                btnBackupNow_Mainfrm.Enabled = false;
                SetResetBkpProgressctl(true);
                bkp_elapsed.Reset();
                bkp_elapsed.Start();
                timer_BkpElapsed.Enabled = true;
                ShowBackupProgress();

                new UElmeRa(Handle.ToInt64(), string.Empty).cont_Backup();
            }
            catch (Exception ex)
            {
                util.Write_Trace("pictBackup_Now: " + ex.ToString());
                BackupEnd();
            }
        }

        private void pictBkpPauseRes_Click(object sender, EventArgs e)
        {
            GlobalOperation glb = new GlobalOperation();
            Util util = new Util(glb.sLogPath, glb.sEXEPath);
            try
            {
                bool bPause = !bPauseBackup;
                util.WriteUserProfile(glb.sAppPath + IBCOMMON + "\\" + glb.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", bPause ? "1" : "0");
                TCPClientWrapper.Instance.SendMessage(new PauseCommand(schStatus ? PauseType.schedulebackup : PauseType.backup, glb.sUsername, bPause ? "1" : "0"));
                PauseResumeClicked(bPause);
                OnlineBackupControl.PauseResumeClicked(bPause);
            }
            catch (Exception ex)
            {
                util.Write_Trace("pictBkpPauseRes_Click: " + ex.Message);
            }
        }

        private void pictBkpstop_Click(object sender, EventArgs e)
        {
            StopBackupTransfer(true);
            BackupEnd();
        }

        private void pictBkpHide_Click(object sender, EventArgs e)
        {
            bShowBckupProgressClicked = false;
            panelBackupProg.Visible = false;
            pnl_BkpMainUI_Progress.Visible = bBackupIsRunning;
        }

        /// <summary>
        /// The small progress panel opens the backup tab with the full progress.
        /// </summary>
        private void pic_ShowBkPrgs_Click(object sender, EventArgs e)
        {
            tab_MainTabCntrl.SelectedTab = Backuptabpage;
            bShowBckupProgressClicked = true;
            ShowBackupProgress();
        }

        private void pictReststop_Click(object sender, EventArgs e)
        {
            StopRestoreTransfer(true);
            RestoreEnd();
        }

        /// <summary>
        /// Draws the backup's progress bar along the bottom of its panel.
        /// </summary>
        private void panelBackupProg_Paint(object sender, PaintEventArgs e)
        {
            int percent = 0;
            int.TryParse(lbl_BkpProgPerc.Text.Replace("%", string.Empty).Trim().Split('.')[0], out percent);
            Rectangle bar = new Rectangle(16, lbl_BkpProgPerc.Bottom + 4, Math.Max(0, panelBackupProg.Width - 32), 8);
            using (SolidBrush back = new SolidBrush(Color.FromArgb(220, 230, 240)))
                e.Graphics.FillRectangle(back, bar);
            using (SolidBrush fill = new SolidBrush(Color.FromArgb(0, 113, 188)))
                e.Graphics.FillRectangle(fill, new Rectangle(bar.X, bar.Y, bar.Width * Math.Min(100, Math.Max(0, percent)) / 100, bar.Height));
        }

        private void panelBackupProg_Resize(object sender, EventArgs e)
        {
            panelBackupProg.Invalidate();
        }

        private void cmbbox_BackupsetName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbbox_BackupsetName.SelectedItem == null)
                return;
            m_CurrentBackupSet = cmbbox_BackupsetName.SelectedItem.ToString();
            LoadBackupSet(m_CurrentBackupSet);
        }

        private void cmbbox_BackupsetName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                cmbbox_BackupsetName_Leave(sender, e);
        }

        private void cmbbox_BackupsetName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Backup set names take no path or list separators.
            if ("\\/:*?\"<>|".IndexOf(e.KeyChar) >= 0)
                e.Handled = true;
        }

        private void cmbbox_BackupsetName_Leave(object sender, EventArgs e)
        {
            string name = cmbbox_BackupsetName.Text.Trim();
            if (name.Length > 0 && !cmbbox_BackupsetName.Items.Contains(name))
            {
                cmbbox_BackupsetName.Items.Add(name);
                cmbbox_BackupsetName.SelectedItem = name;
            }
        }

        /// <summary>
        /// Adds a backup set (named in the set box) and makes it current.
        /// </summary>
        private void pic_BkpsetAdd_MouseUp(object sender, MouseEventArgs e)
        {
            bAddBkpsetFlag = true;
            cmbbox_BackupsetName.Text = string.Empty;
            cmbbox_BackupsetName.Focus();
        }

        /// <summary>
        /// Removes the current backup set after the user agrees; the default set stays.
        /// </summary>
        private void pic_BkpsetRemove_MouseUp(object sender, MouseEventArgs e)
        {
            if (cmbbox_BackupsetName.SelectedItem == null || cmbbox_BackupsetName.SelectedItem.ToString() == DEFAULT_BKPSET)
                return;
            string name = cmbbox_BackupsetName.SelectedItem.ToString();
            if (MessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_DELETE_BKPSET"), name), "", MessageBoxFormButtons.YesNo) != DialogResult.Yes)
                return;
            GlobalOperation GlobalOp = new GlobalOperation();
            TCPClientWrapper.Instance.SendMessage(new BackupSetContentChanged(GlobalOp.sUsername, name, false, BackupSetChangeType.REMOVE, new List<string>(), string.Empty, EnumRequestSource.TASKMANAGER) { ProfileName = Util.StripSpecialChars(Util.GetCurrentProfilename()) });
            cmbbox_BackupsetName.Items.Remove(name);
            cmbbox_BackupsetName.SelectedItem = DEFAULT_BKPSET;
        }

        private void pic_MultipleBkpset_Click(object sender, EventArgs e)
        {
            pnl_MultelmeRaset.Visible = !pnl_MultelmeRaset.Visible;
        }

        /// <summary>
        /// The backup panels take the signed-in user and read their sets again; a named set
        /// becomes the online panel's (null: the sets they have).
        /// </summary>
        private void LoadBackupSet(string sBackupSetName)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => LoadBackupSet(sBackupSetName)));
                return;
            }
            if (!string.IsNullOrEmpty(sBackupSetName))
            {
                m_CurrentBackupSet = sBackupSetName;
                OnlineBackupControl.BackupSetName = sBackupSetName;
            }
            OnlineBackupControl.InitializeBackupControl();
            LocalBackupControl.InitializeBackupControl();
            NetworkBackupControl.InitializeBackupControl();
        }

        /// <summary>
        /// The local tree marks the items that are excluded now.
        /// </summary>
        private void UpdateTreeForExclude()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(UpdateTreeForExclude));
                return;
            }
            RefreshExcludeList();
            LocalBackupControl.Refresh();
        }

        /// <summary>
        /// Re-reads the full and partial exclusions of this profile.
        /// </summary>
        private void RefreshExcludeList()
        {
            try
            {
                GlobalOperation GlobalOp = new GlobalOperation();
                string sFile = GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\" + "ExcludePartial.txt";
                Excludepartialfile.Clear();
                Excludepartialfolder.Clear();
                if (File.Exists(sFile))
                {
                    foreach (string line in File.ReadAllLines(sFile))
                    {
                        string item = line.Trim();
                        if (item.Length == 0)
                            continue;
                        Excludepartialfile.Add(item);
                        Excludepartialfolder.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Write_Trace("RefreshExcludeList: " + ex.Message);
            }
        }

        /// <summary>
        /// True when a partial exclusion matches the name of the folder (bFolder) or file.
        /// </summary>
        private bool GetExcludepartialitem(bool bFolder, string sPath)
        {
            string name = Path.GetFileName(sPath.TrimEnd('\\', '/'));
            List<string> list = bFolder ? Excludepartialfolder : Excludepartialfile;
            return list.Any(item => name.IndexOf(item, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        private void DeleteBkpRestSet(bool bAll)
        {
            ListView lv = Sch_LV_Restoreset;
            if (bAll)
                lv.Items.Clear();
            else
                foreach (ListViewItem item in lv.SelectedItems)
                    lv.Items.Remove(item);
        }

        private void Sch_LV_Restoreset_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
                DeleteBkpRestSet(false);
        }

        /// <summary>
        /// The status of the scheduled backup: 4 when it is disabled (the enable menu is offered).
        /// </summary>
        private int CheckSchBkpStatus()
        {
            try
            {
                GlobalOperation GlobalOp = new GlobalOperation();
                Util util = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
                string sValue = string.Empty;
                util.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SCH_STATUS", ref sValue);
                int status;
                return int.TryParse(sValue, out status) ? status : 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Stops the scheduled backup now running.
        /// </summary>
        private void pic_SchStop_MouseUp(object sender, MouseEventArgs e)
        {
            GlobalOperation GlobalOp = new GlobalOperation();
            Util util = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            util.WriteintoUTF8file(GlobalOp.sLogPath, SCH_TERM_FILE, "3", true);
            TCPClientWrapper.Instance.SendMessage(new BkpRestStopCommand(GlobalOp.sUsername, true, "1"));
            pnl_StoppingSch.Visible = true;
        }

        #endregion Backup tab

        #region Restore tab

        private void btnRestoreNow_Click(object sender, EventArgs e)
        {
            if (Sch_LV_Restoreset.Items.Count == 0 && (_treeView_Remote.SelectedNodes == null || _treeView_Remote.SelectedNodes.Count == 0))
            {
                MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_NO_FILES_SEL_RESTORE"), "", MessageBoxFormButtons.OK);
                return;
            }
            m_RestoreOrigLoc.IsFromRestoreButton = true;
            StartRestore(false, string.Empty, false);
        }

        private void chkRestoreOrigLoc_Click(object sender, EventArgs e)
        {
            pnl_RestoreDestSelect.Enabled = !chkRestoreOrigLoc.Checked;
            if (bShowRestoreLoc && !chkRestoreOrigLoc.Checked)
                pnl_RestoreDestSelect.Show();
            else
                pnl_RestoreDestSelect.Hide();
        }

        /// <summary>
        /// Chooses the restore destination folder.
        /// </summary>
        private void btnRestoreLocal_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.SelectedPath = txtbox_RestoreDestination.Text;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    txtbox_RestoreDestination.Text = dlg.SelectedPath;
                    GlobalOperation GlobalOp = new GlobalOperation();
                    new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath).WriteFile(GlobalOp.sAppPath + IBCOMMON + "\\", "RestoreDestination.txt", dlg.SelectedPath, Encoding.Unicode);
                }
            }
        }

        private void RefreshRestoreControls(bool bRefreshAll)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => RefreshRestoreControls(bRefreshAll)));
                return;
            }
            if (bRefreshAll)
                InitializeRemoteTree();
            txtbox_RestoreDestination.Refresh();
        }

        private DialogResult CheckToVersionRestore(string sVersion)
        {
            return MessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_VER_RST"), sVersion), "", MessageBoxFormButtons.YesNo);
        }

        /// <summary>
        /// The version column of the remote tree is shown for version listings only.
        /// </summary>
        private void AddRemoveVerColumn(bool bAdd)
        {
            if (_treeView_Remote == null || _treeView_Remote.Columns.Count < 4)
                return;
            _treeView_Remote.Columns[3].IsVisible = bAdd;
        }

        /// <summary>
        /// Opens the newest session log (backup or restore) of this profile from the last
        /// m_LogFilterDays days.
        /// </summary>
        private void ShowLog()
        {
            try
            {
                GlobalOperation GlobalOp = new GlobalOperation();
                string sLogs = GlobalOp.sAppPath + IBCOMMON + "\\" + Util.StripSpecialChars(Util.GetCurrentProfilename()) + "\\Session";
                if (!Directory.Exists(sLogs))
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_NO_LOGS"), "", MessageBoxFormButtons.OK);
                    return;
                }
                FileInfo newest = new DirectoryInfo(sLogs).GetFiles("*.txt", SearchOption.AllDirectories)
                    .Where(f => f.LastWriteTime >= DateTime.Now.AddDays(-m_LogFilterDays))
                    .OrderByDescending(f => f.LastWriteTime).FirstOrDefault();
                if (newest == null)
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_NO_LOGS"), "", MessageBoxFormButtons.OK);
                    return;
                }
                Util.OpenServerUrl(newest.FullName);
            }
            catch (Exception ex)
            {
                Write_Trace("ShowLog: " + ex.Message);
            }
        }

        private void pic_ViewLogs_MouseUp(object sender, MouseEventArgs e)
        {
            ShowLog();
        }

        #endregion Restore tab

        #region Devices and remote tree

        /// <summary>
        /// Output and error files of one engine run, named with its own id.
        /// </summary>
        private void CreateOutPutAndErrorFiles(GlobalOperation GlobalOp, Util objUtil, string gMyGuid)
        {
            GlobalOp.sOutputLog = "Outfile_DeviceList_" + gMyGuid + ".txt";
            GlobalOp.sErrorLog = "ErrorFile_Devicelist_" + gMyGuid + ".txt";
            GlobalOp.sLocalTemp = Util.CurrentUser(GlobalOp.sAppPath) + "\\IDTEMP";
            string myPath = string.Empty;
            objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, "DeviceList_Args", ".txt", ref myPath);
            GlobalOp.sArgsFile = myPath;
            myPath = string.Empty;
            objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, "devicelist_term_" + Util.CurrentUser(GlobalOp.sAppPath), ".txt", ref myPath);
            GlobalOp.sTerminateFile = myPath;
        }

        /// <summary>
        /// Reads the engine's device list (item lines with device_id, nick_name, server_root).
        /// </summary>
        private bool ReadOutputFileContent_REST(string sFile, ref List<ComboBoxItemDeviceID> CSinfoList)
        {
            try
            {
                if (!File.Exists(sFile))
                    return false;
                foreach (string line in File.ReadAllLines(sFile, Encoding.UTF8))
                {
                    if (!line.TrimStart().StartsWith("<item"))
                        continue;
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(line.Trim());
                    XmlAttributeCollection a = doc.DocumentElement.Attributes;
                    string deviceId = a["device_id"] != null ? a["device_id"].Value : string.Empty;
                    if (deviceId.Length == 0)
                        continue;
                    string nick = a["nick_name"] != null ? a["nick_name"].Value : deviceId;
                    CSinfoList.Add(new ComboBoxItemDeviceID()
                    {
                        DeviceID = "5c0b" + deviceId + "4b5z",
                        NickName = nick,
                        ServerRoot = a["server_root"] != null ? a["server_root"].Value : string.Empty,
                        OperatingSystem = a["os"] != null ? a["os"].Value : string.Empty,
                        BucketCreationTime = a["bucket_ctime"] != null ? a["bucket_ctime"].Value : string.Empty,
                        IpAddress = a["ip"] != null ? a["ip"].Value : string.Empty,
                        Location = a["loc"] != null ? a["loc"].Value : string.Empty,
                        UID = a["uid"] != null ? a["uid"].Value : string.Empty,
                        IsDesktopBucket = a["bucket_type"] != null && a["bucket_type"].Value == "D",
                        Text = nick,
                        Value = "5c0b" + deviceId + "4b5z"
                    });
                }
                return true;
            }
            catch (Exception ex)
            {
                Write_Trace("ReadOutputFileContent_REST: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Creates a new backup location (bucket) for this computer at the cloud and its default
        /// backup set; the device id, or empty when the cloud refused.
        /// </summary>
        private string RequestForNewBucket(List<ComboBoxItemDeviceID> deviceIDNodes, GlobalOperation GlobalOp, Util objUtil)
        {
            string responseValue = string.Empty;
            try
            {
                string dName = objUtil.GetCompName(GlobalOp.sUsername);
                BucketManagement obj = new BucketManagement(System.Environment.UserName);
                BucketCreationError errorMsg = default(BucketCreationError);
                BucketInfo bucketInfo = default(BucketInfo);
                if (obj.CreateNewBucket_API(GlobalOp.sUsername, dName, Util.GetOperatingSystem(), GlobalOp.sprofilename, ref bucketInfo, ref errorMsg))
                {
                    responseValue = "5c0b" + bucketInfo.DeviceId + "4b5z";
                    deviceIDNodes.Add(new ComboBoxItemDeviceID() { NickName = bucketInfo.NickName, DeviceID = responseValue, Text = bucketInfo.NickName, Value = responseValue });
                    BackupSetContentChanged changed = new BackupSetContentChanged(GlobalOp.sUsername, DEFAULT_BKPSET, false, BackupSetChangeType.CreateBackupSet, new List<string>(), string.Empty, EnumRequestSource.TASKMANAGER);
                    changed.ProfileName = Util.StripSpecialChars(Util.GetCurrentProfilename());
                    TCPClientWrapper.Instance.SendMessage(changed);
                }
                if (errorMsg == BucketCreationError.PvtVerificationFailed)
                {
                    ShowPrivateKeyScreen(frmLogin, GlobalOp.sUsername, GlobalOp.sPassword, true, true);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("RequestForNewBucket: " + ex.Message);
            }
            return responseValue;
        }

        /// <summary>
        /// Fills the computer list of the restore tab and selects deviceId (this computer).
        /// </summary>
        private void FillComboDeviceList(List<ComboBoxItemDeviceID> deviceIDNodes, string deviceId)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => FillComboDeviceList(deviceIDNodes, deviceId)));
                return;
            }
            cmbbox_DeviceList.SelectedIndexChanged -= cmbbox_DeviceList_SelectedIndexChanged;
            cmbbox_DeviceList.Items.Clear();
            lstTmpdeviceIDNodes = deviceIDNodes;
            foreach (ComboBoxItemDeviceID item in deviceIDNodes)
            {
                if (string.IsNullOrEmpty(item.Text))
                    item.Text = item.NickName;
                cmbbox_DeviceList.Items.Add(item);
                // The profile keeps this computer's id with the servers' prefix, the list in the engine's form.
                if (item.DeviceID == deviceId || item.DeviceID == "5c0b" + objUtil.TruncateDeviceId(deviceId) + "4b5z")
                {
                    // This computer: the remote tree lists its backup.
                    cmbbox_DeviceList.SelectedItem = item;
                    if (_treeView_Remote != null)
                        _treeView_Remote.DeviceID = item.DeviceID;
                }
            }
            if (cmbbox_DeviceList.SelectedIndex < 0 && cmbbox_DeviceList.Items.Count > 0)
                cmbbox_DeviceList.SelectedIndex = 0;
            cmbbox_DeviceList.Enabled = cmbbox_DeviceList.Items.Count > 0;
            cmbbox_DeviceList.SelectedIndexChanged += cmbbox_DeviceList_SelectedIndexChanged;
        }

        /// <summary>
        /// Fetches the account's computers; with bRefreshTree the remote tree follows.
        /// </summary>
        private void GetDeviceList(bool bRefreshTree)
        {
            GlobalOperation GlobalOp = new GlobalOperation();
            Util util = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            bool success;
            string sError;
            List<ComboBoxItemDeviceID> list = InvokeDeviceListCommand(GlobalOp, out success, out sError);
            if (!success)
                return;
            string deviceId = string.Empty;
            util.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DeviceId", ref deviceId);
            FillComboDeviceList(list, deviceId);
            if (bRefreshTree)
                InitializeRemoteTree();
        }

        private void GetDeviceListandInitialiseRemoteTreeAndGetLastIndex()
        {
            try
            {
                // On a dedup server a computer with no backup location yet links to one first (a
                // new one, or one of the account's that it adopts).
                string user = UserDetails.GetUserDetailsObj().sUsername;
                if (UtilDedup.Instance.IsDedupServerUser(user) && string.IsNullOrEmpty(objUtil.GetDeviceInfo(user).DeviceID))
                {
                    LinkComputer();
                    InitializeRemoteTree();
                }
                else
                    GetDeviceList(true);
            }
            catch (Exception ex)
            {
                Write_Trace("GetDeviceListandInitialiseRemoteTreeAndGetLastIndex: " + ex.Message);
            }
        }

        private void pictRefreshDeviceList_Click(object sender, EventArgs e)
        {
            new Thread(() => { GetDeviceList(true); bRefreshLock = false; ShowProcessing(false, "Getting Device List"); }) { IsBackground = true }.Start();
        }

        private void cmbbox_DeviceList_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBoxItemDeviceID item = cmbbox_DeviceList.SelectedItem as ComboBoxItemDeviceID;
            if (item == null || _treeView_Remote == null)
                return;
            _treeView_Remote.DeviceID = item.DeviceID;
            if (IsSearchWindow)
                UpdateTrashWindow(false);
            new Thread(InitializeRemoteTree) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Lists the top of the selected computer's backup in the remote tree.
        /// </summary>
        private void InitializeRemoteTree()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(InitializeRemoteTree));
                return;
            }
            try
            {
                if (_treeView_Remote == null)
                    return;
                m_FBModel = new FolderBrowserModel("Remote") { DeviceID = _treeView_Remote.DeviceID, bIsLocalBackup = IsLocalTreeview };
                _treeView_Remote.Model = m_FBModel;
                _treeView_Remote.Refresh();
            }
            catch (Exception ex)
            {
                Write_Trace("InitializeRemoteTree: " + ex.Message);
            }
        }

        /// <summary>
        /// Lists this computer's folders in the local tree.
        /// </summary>
        private void InitializeBrowseTree()
        {
            try
            {
                m_LocalBrowser = new LocalBrowse("Local");
            }
            catch (Exception ex)
            {
                Write_Trace("InitializeBrowseTree: " + ex.Message);
            }
        }

        /// <summary>
        /// The default folders of this computer offered for backup (documents, desktop,
        /// pictures ...).
        /// </summary>
        private void GetMyFilesSet()
        {
            EnumBksetFilesTmpCont = new List<string>();
            foreach (Environment.SpecialFolder folder in new[] { Environment.SpecialFolder.MyDocuments, Environment.SpecialFolder.Desktop, Environment.SpecialFolder.MyPictures, Environment.SpecialFolder.MyMusic, Environment.SpecialFolder.Favorites })
            {
                string path = Environment.GetFolderPath(folder);
                if (!string.IsNullOrEmpty(path) && Directory.Exists(path) && !EnumBksetFilesTmpCont.Contains(path))
                    EnumBksetFilesTmpCont.Add(path);
            }
        }

        /// <summary>
        /// The reference paths of the local tree ("My Local").
        /// </summary>
        private void LoadRefPath()
        {
            GetMyFilesSet();
        }

        internal void updateRefID(string refid)
        {
            SearchRefIds.Add(refid);
        }

        internal void updatefrestype(string frestype)
        {
            SearchFrestypes.Add(frestype);
        }

        #endregion Devices and remote tree

        #region Search and trash

        private void setSearchParameters()
        {
            SearchStartCount = "0";
            // The end count and the total too (their labels' own texts stood as the first
            // search's), and Next again after a last page.
            lbl_SrchPgNo2.Text = "0";
            lbl_SrchPgNo3.Text = LocalizationUtility.GetLocalizedMessage("MSG_OF_MANY");
            pictSearchNext.Enabled = true;
            SearchRefIds.Clear();
            SearchFrestypes.Clear();
            SearchPages.Clear();
            // The pages' running end counts start at 0, as the list is made.
            SearchPages.Add("0");
            SearchRefIds.Add("0");
            SearchFrestypes.Add(string.Empty);
        }

        /// <summary>
        /// The restore tab shows the search results list in place of the tree.
        /// </summary>
        private void UpdateSearchWindow()
        {
            IsSearchWindow = true;
            IsTrashSearch = false;
            IsSnapshotSearch = false;
            _treeView_Remote.Visible = false;
            listView_Search.Visible = true;
            // The hits' icons (restore, delete, share) in place of the trash's, at the strip's
            // right as the window's resize places them.
            pnl_SearchIcons.Location = new Point(pnl_BlueStrip.Width - (pnl_SearchIcons.Width + 20), 3);
            pnl_SearchIcons.Visible = true;
            pnl_TrashIcons.Visible = false;
            listView_Search.BringToFront();
            ContextMenuItemsDisplay(true, false);
        }

        /// <summary>
        /// The restore tab shows the trash list (bShow) or goes back to the tree. A dedup or
        /// optimized-database account's trash is the restore tree listed with the trash flag.
        /// </summary>
        private void UpdateTrashWindow(bool bShow)
        {
            bool bTrashTree = UtilDedup.Instance.IsDedupServer || UserDetails.IsOptimizedDB;
            bool bListAgain = bTrashTree && IsTrashSearch != bShow;
            IsSearchWindow = bShow;
            IsTrashSearch = bShow;
            _treeView_Remote.Visible = !bShow || bTrashTree;
            listView_Search.Visible = bShow && !bTrashTree;
            pnl_TrashIcons.Location = new Point(pnl_BlueStrip.Width - (pnl_TrashIcons.Width + 20), 3);
            pnl_TrashIcons.Visible = label_Empty_Trash.Visible = bShow;
            pnl_SearchIcons.Visible = false;
            if (bListAgain)
                InitializeRemoteTree();
            if (bShow && !bTrashTree)
                listView_Search.BringToFront();
            else
            {
                lblNoItems.Hide();
                pnl_SearchPage.Hide();
            }
            ContextMenuItemsDisplay(!bShow, bShow);
        }

        /// <summary>
        /// Which menu items the results list offers: search results (bSearch) or trash (bTrash).
        /// </summary>
        private void ContextMenuItemsDisplay(bool bSearch, bool bTrash)
        {
            mnuSearchShare.Visible = bSearch;
            mnuSearchVersion.Visible = bSearch;
            mnuSearchFolderInfo.Visible = bSearch && !bTrash;
        }

        private void UpdateSearchBarText(string sKey)
        {
            toolTips.SetToolTip(SearchBar.m_RoundTextbox, LocalizationUtility.GetLocalizedMessage(sKey));
        }

        private void SearchBar_txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                e.Handled = true;
                Search_MouseUp(sender, null);
            }
        }

        private void m_RoundTextbox_Click(object sender, EventArgs e)
        {
            SearchBar.m_RoundTextbox.SelectAll();
        }

        private void m_RoundTextbox_MouseDown(object sender, MouseEventArgs e)
        {
            SearchBar.m_RoundTextbox.Focus();
        }

        private void m_RoundTextbox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                SearchBar.m_RoundTextbox.Text = string.Empty;
        }

        private void listView_Search_Load(object sender, EventArgs e)
        {
            listView_Search.m_ListViewControl.SmallImageList = imageListFilesDir;
        }

        private void ListView_Search_SizeChanged(object sender, EventArgs e)
        {
            lblNoItems.Location = new Point(listView_Search.Left + (listView_Search.Width - lblNoItems.Width) / 2, listView_Search.Top + 40);
        }

        /// <summary>
        /// The trash label: lists the trash of the selected computer.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            UpdateTrashWindow(true);
            if (UtilDedup.Instance.IsDedupServer || UserDetails.IsOptimizedDB)
                return;
            setSearchParameters();
            ClientEVSOperations.Search search = new ClientEVSOperations.Search(string.Empty, "/", "0", ref listView_Search, 1, true, objGlobal, string.Empty, false);
            search.cont_Search(bIsLocalBkp);
        }

        private void pic_Snapshots_MouseUp(object sender, MouseEventArgs e) { }

        /// <summary>
        /// Snapshots (and the Change button beside the date): the day chosen, the restore tree lists the
        /// selected computer's files as they were at its end (EVSSnapshot), and a restore from it is a
        /// snapshot restore.
        /// </summary>
        private void pic_Snapshots_MouseDown(object sender, MouseEventArgs e)
        {
            using (Form pick = new Form { Text = pic_Snapshots.Text, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, AutoSize = true })
            {
                MonthCalendar calendar = new MonthCalendar { MaxSelectionCount = 1, MaxDate = DateTime.Today, Dock = DockStyle.Top };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                pick.Controls.Add(calendar);
                pick.Controls.Add(ok);
                pick.AcceptButton = ok;
                if (pick.ShowDialog(this) != DialogResult.OK)
                    return;
                SnapShotStartDate = new DateTime(1980, 1, 1);
                SnapShotEndDate = calendar.SelectionStart.Date.AddDays(1).AddSeconds(-1);
            }
            IsSnapshotSearch = true;
            lbl_snapshotdate.Text = SnapShotEndDate.ToShortDateString();
            btnChange.Visible = lbl_snapshotdate.Visible = true;
            InitializeRemoteTree();
        }

        #endregion Search and trash

        #region Sync

        /// <summary>
        /// Stops a running sync listing.
        /// </summary>
        public void StopSync()
        {
            m_OperComplete.IsSyncComplete = true;
            m_RsyncOperComplete.IsSearchStopped = true;
        }

        private void SyncEnableDisable()
        {
            pictSelectiveSync.Enabled = bSyncEnabled;
        }

        private void timer_SyncRefresh_Tick(object sender, EventArgs e)
        {
            timer_SyncRefresh.Enabled = false;
            SyncEnableDisable();
        }

        private void AlignSelectiveSyncLabel()
        {
            pictSelectiveSync.Location = new Point(pnl_BlueStrip.Width - pictSelectiveSync.Width - 20, pictSelectiveSync.Top);
        }

        #endregion Sync

        #region Tabs and layout

        private void tab_MainTabCntrl_Selected(object sender, TabControlEventArgs e)
        {
            LastTabPage = e.TabPage;
            if (e.TabPage == Restoretabpage && cmbbox_DeviceList.Items.Count == 0 && UserDetails.GetUserDetailsObj().bLogedin)
                new Thread(() => GetDeviceList(true)) { IsBackground = true }.Start();
        }

        private void tab_MainTabCntrl_Resize(object sender, EventArgs e)
        {
            AlignMainUIComponents();
        }

        /// <summary>
        /// Places the strip's panels at the right edge of the window.
        /// </summary>
        private void AlignMainUIComponents()
        {
            pnl_TopRight.Location = new Point(this.Width - (pnl_TopRight.Width + 30), pnl_TopRight.Top);
            pnl_Upgrade.Location = new Point(this.Width - (pnl_Upgrade.Width + 30), pnl_Upgrade.Top);
        }

        /// <summary>
        /// Hides the visual-help overlays.
        /// </summary>
        private void HideCues()
        {
            foreach (Control c in new Control[] { pict_VisualBkp1, pict_VisualBkp2, pict_VisualBkp3, pict_VisualBkp4, pict_VisualRest1, pict_VisualRest2, pict_VisualRest3, pict_VisualSyncExp })
                c.Visible = false;
            timer_Demo.Enabled = false;
        }

        private void ShowNetworkControl()
        {
            NetworkBackupControl.Visible = bOnlineBkpHasMapDrive;
        }

        private void lbl_BlueStrip_Paint(object sender, PaintEventArgs e)
        {
        }

        private void pnl_bkpset_footer_Paint(object sender, PaintEventArgs e)
        {
            using (Pen pen = new Pen(Color.FromArgb(210, 226, 242)))
                e.Graphics.DrawLine(pen, 0, 0, pnl_bkpset_footer.Width, 0);
        }

        private void pnlSaveStatus_Paint(object sender, PaintEventArgs e)
        {
            using (Pen pen = new Pen(Color.FromArgb(0, 113, 188)))
                e.Graphics.DrawRectangle(pen, 0, 0, pnlSaveStatus.Width - 1, pnlSaveStatus.Height - 1);
        }

        private void picSaveStatusClose_Click(object sender, EventArgs e)
        {
            pnlSaveStatus.Visible = false;
        }

        private void DropDown_Paint(object sender, PaintEventArgs e)
        {
        }

        private void pnl_SchBackup_VisibleChanged(object sender, EventArgs e)
        {
            pnl_NextSchTime.Visible = !pnl_SchBackup.Visible && UserDetails.GetUserDetailsObj().bLogedin;
        }

        private void lbl_WaterMarkRstset_VisibleChanged(object sender, EventArgs e)
        {
            if (lbl_WaterMarkRstset_Mainfrm.Visible)
                lbl_WaterMarkRstset_Mainfrm.BringToFront();
        }

        private void lbl_Quota_LocationChanged(object sender, EventArgs e)
        {
            pic_QuotaAlert.Location = new Point(lbl_Quota.Right + 2, pic_QuotaAlert.Top);
        }

        private void Lbl_NxtSchStatic_EnabledChanged(object sender, EventArgs e)
        {
            lbl_NxtSchTime.Enabled = lbl_NxtSchStatic.Enabled;
        }

        private void btnUpgrade_Click(object sender, EventArgs e)
        {
            UpgradeAccount();
        }

        private void btnUpgrade_VisibleChanged(object sender, EventArgs e)
        {
            pic_ViewLogs.Left = btnUpgrade_Mainfrm.Visible ? btnUpgrade_Mainfrm.Right + 15 : btnUpgrade_Mainfrm.Left;
        }

        private void Restoretabpage_Click(object sender, EventArgs e)
        {
            Restoretabpage.Focus();
        }

        private void restoreElapsed_Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                BeginInvoke(new MethodInvoker(() => lblRestTimeElapsedVal.Text = restoreElapsed_Stopwatch.Elapsed.ToString(@"hh\:mm\:ss")));
            }
            catch
            {
            }
        }

        private void versionsCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (versionsCombo.SelectedItem != null)
                mnu_Version_Click(sender, e);
        }

        /// <summary>
        /// Copies the paths of the current backup set.
        /// </summary>
        private void mnuCopy_Click(object sender, EventArgs e)
        {
            GlobalOperation GlobalOp = new GlobalOperation();
            List<string> items = new List<string>();
            new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath).GetBackupSetContent(string.IsNullOrEmpty(m_CurrentBackupSet) ? DEFAULT_BKPSET : m_CurrentBackupSet, GlobalOp.sUsername, ref items);
            if (items.Count > 0)
                Clipboard.SetText(string.Join(Environment.NewLine, items));
        }

        /// <summary>
        /// Adds the copied paths that exist here to the current backup set (through the service).
        /// </summary>
        private void mnuPaste_Click(object sender, EventArgs e)
        {
            if (!Clipboard.ContainsText())
                return;
            List<string> paths = Clipboard.GetText().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                .Where(path => Directory.Exists(path) || File.Exists(path)).ToList();
            if (paths.Count == 0)
                return;
            GlobalOperation GlobalOp = new GlobalOperation();
            TCPClientWrapper.Instance.SendMessage(new BackupSetContentChanged(GlobalOp.sUsername, string.IsNullOrEmpty(m_CurrentBackupSet) ? DEFAULT_BKPSET : m_CurrentBackupSet, false, BackupSetChangeType.ADD, paths, string.Empty, EnumRequestSource.UI) { ProfileName = Util.StripSpecialChars(Util.GetCurrentProfilename()) });
            LoadBackupSet(string.IsNullOrEmpty(m_CurrentBackupSet) ? DEFAULT_BKPSET : m_CurrentBackupSet);
        }

        /// <summary>
        /// Opens the disk image window.
        /// </summary>
        private void pic_DiskImage_Click(object sender, EventArgs e)
        {
            bDiskImageClicked = true;
            diskImageForm.Show();
            diskImageForm.BringToFront();
        }

        #endregion Tabs and layout

        #region Pointer handlers

        private void SetHoverTip(Control control, string key)
        {
            toolTips.SetToolTip(control, ToolTips.GetLocalizationString(key));
        }

        private void btnUpgrade_MouseHover(object sender, EventArgs e) { SetHoverTip(btnUpgrade_Mainfrm, "TT_UPGRADEHIGHSTORAGE"); }
        private void pic_ViewLogs_MouseHover(object sender, EventArgs e) { SetHoverTip(pic_ViewLogs, "MSG_VIEW_LOGS"); }
        private void pic_ViewLogs_MouseDown(object sender, MouseEventArgs e) { }
        private void pic_ViewLogs_MouseLeave(object sender, EventArgs e) { }
        private void pic_BkpsetAdd_MouseHover(object sender, EventArgs e) { SetHoverTip(pic_BkpsetAdd, "TT_ADD_BKPSET"); }
        private void pic_BkpsetAdd_MouseDown(object sender, MouseEventArgs e) { }
        private void pic_BkpsetAdd_MouseLeave(object sender, EventArgs e) { }
        private void pic_BkpsetRemove_MouseHover(object sender, EventArgs e) { SetHoverTip(pic_BkpsetRemove, "TT_REMOVE_BKPSET"); }
        private void pic_BkpsetRemove_MouseDown(object sender, MouseEventArgs e) { }
        private void pic_BkpsetRemove_MouseLeave(object sender, EventArgs e) { }
        private void pic_MultipleBackupset_MouseHover(object sender, EventArgs e) { SetHoverTip(pic_MultipleBackupset, "TT_MULTIPLE_BKPSET"); }
        private void pic_MultipleBackupset_MouseDown(object sender, MouseEventArgs e) { }
        private void pic_MultipleBackupset_MouseLeave(object sender, EventArgs e) { }
        private void pic_MultipleBackupset_MouseUp(object sender, MouseEventArgs e) { pic_MultipleBkpset_Click(sender, e); }
        private void pic_MultipleBackupset_VisibleChanged(object sender, EventArgs e) { pic_MultipleBkpset.Visible = pic_MultipleBackupset.Visible; }
        private void btnRestoreLocal_MouseHover(object sender, EventArgs e) { SetHoverTip(btnRestoreLocal, "TT_RESTORE_LOCATION"); }
        private void pic_QuotaAlert_MouseHover(object sender, EventArgs e) { SetHoverTip(pic_QuotaAlert, "TT_QUOTA_ALERT"); }
        private void pic_QuotaAlert_MouseDown(object sender, MouseEventArgs e) { }
        private void pic_QuotaAlert_MouseLeave(object sender, EventArgs e) { }
        private void pic_QuotaAlert_MouseUp(object sender, MouseEventArgs e) { UpgradeAccount(); }
        private void pic_SchStop_MouseHover(object sender, EventArgs e) { SetHoverTip(pic_SchStop, "TT_STOPSCH"); }
        private void pic_SchStop_MouseDown(object sender, MouseEventArgs e) { }
        private void pic_SchStop_MouseLeave(object sender, EventArgs e) { }
        private void pic_RestoreSch_MouseHover(object sender, EventArgs e) { SetHoverTip(pic_RestoreSch, "TT_RESTORE_SCH"); }
        private void pic_RestoreSch_MouseDown(object sender, MouseEventArgs e) { }
        private void pic_RestoreSch_MouseLeave(object sender, EventArgs e) { }
        private void pic_RestoreSch_MouseUp(object sender, MouseEventArgs e) { bRestoreSchedule = true; tab_MainTabCntrl.SelectedTab = Schtabpage; }
        private void pic_BriveDorSync_MouseHover(object sender, EventArgs e) { SetHoverTip(OnlineTour, "TT_SYNC"); }
        private void pic_BriveDorSync_MouseDown(object sender, MouseEventArgs e) { }
        private void pic_BriveDorSync_MouseLeave(object sender, EventArgs e) { }
        private void pic_BriveDorSync_MouseUp(object sender, MouseEventArgs e) { pic_BriveDorOnlineBackup_Click(sender, e); }
        private void pictSelectiveSync_MouseHover(object sender, EventArgs e) { SetHoverTip(pictSelectiveSync, "TT_SYNC_SELECTIVE_SYNC"); }
        private void pictSelectiveSync_MouseDown(object sender, MouseEventArgs e) { }
        private void pictSelectiveSync_MouseLeave(object sender, EventArgs e) { }
        private void pictSelectiveSync_MouseUp(object sender, MouseEventArgs e) { tab_MainTabCntrl.SelectedTab = Synctabpage; }
        private void pic_DiskImage_MouseHover(object sender, EventArgs e) { SetHoverTip(pic_DiskImage, "TT_DISKIMAGE"); }
        private void pic_DiskImage_MouseDown(object sender, MouseEventArgs e) { }
        private void pic_DiskImage_MouseLeave(object sender, EventArgs e) { }
        private void pic_DiskImage_MouseUp(object sender, MouseEventArgs e) { }
        private void Pic_DiskImage_EnabledChanged(object sender, EventArgs e) { pic_DiskImage.Cursor = pic_DiskImage.Enabled ? Cursors.Hand : Cursors.Default; }
        private void Pic_WorkSpaceNavigator_EnabledChanged(object sender, EventArgs e) { pic_WorkSpaceNavigator.Cursor = pic_WorkSpaceNavigator.Enabled ? Cursors.Hand : Cursors.Default; }
        private void Pic_WorkSpaceNavigator_MouseDown(object sender, MouseEventArgs e) { }
        private void Pic_WorkSpaceNavigator_MouseUp(object sender, MouseEventArgs e) { }
        private void pic_SystemBackup_EnabledChanged(object sender, EventArgs e) { pic_SystemBackup.Cursor = pic_SystemBackup.Enabled ? Cursors.Hand : Cursors.Default; }
        private void pic_BackupLocationBrowse_VisibleChanged(object sender, EventArgs e) { txt_BackupLocation.Width = pic_BackupLocationBrowse.Visible ? pic_BackupLocationBrowse.Left - txt_BackupLocation.Left - 4 : txt_BackupLocation.Width; }
        private void pic_BackupLocationBrowse_MouseUp(object sender, MouseEventArgs e) { btnRestoreLocal_Click(sender, e); }
        private void pictDiskImgProgress_Click(object sender, EventArgs e) { bShowDiskImgProgressClicked = true; pic_DiskImage_Click(sender, e); }
        private void _treeView_MouseClick1(object sender, MouseEventArgs e) { if (e.Button == MouseButtons.Right) Menu_Restore.Show(_treeView_Remote, e.Location); }
        private void _treeView_MouseDown(object sender, MouseEventArgs e) { _treeView_Remote.Focus(); }
        private void _treeView_KeyUp(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.F5) InitializeRemoteTree(); }
        private void _treeView_Remote_MouseLeave(object sender, EventArgs e) { toolTips.Hide(_treeView_Remote); }
        private void _treeView_Remote_ItemDrag(object sender, ItemDragEventArgs e) { bIsDragDropRestore = true; _treeView_Remote.DoDragDrop(e.Item, DragDropEffects.Copy); }
        private void _treeView_Remote_DragOver(object sender, DragEventArgs e) { e.Effect = DragDropEffects.None; }

        #endregion Pointer handlers
    }
}
