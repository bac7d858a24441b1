// The tray's state and its handlers, as the other pieces and the designer's wiring call them: the tray's state fields, the user32 calls, the service-command dispatcher
// (RemoteLoadMethod), the window hook (fWindowProc, pReceiveMsg), the sync pipe, the account and
// schedule checks, the proxy panel's handlers, sign-out and quit.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CSNamedPipeClient;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using Sync;
using UserControls;
using UserControls.Utility;

namespace BackupTray
{
    public partial class Preferences
    {
        #region Windows calls

        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        private static extern int FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindow(int hWnd);

        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        private static extern int ShowWindow(int hwnd, int nCmdShow);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "CallWindowProc")]
        private static extern int CallWindowProc(int lpPrevWndFunc, int hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        private const int WM_COPYDATA = 0x4A;

        #endregion

        #region State

        private Mutex m_AppMutex;
        private Icon trayIcon;
        private Icon trayIcon_dis;
        private UserControls.ViewLogsThin frmViewLogs;
        private SendErrorReport frmSendReport;
        private ManageScheduler frm_ManageSch;
        private Form frmNotifyArea;
        private FileSystemWatcher fw_CDPBkpset;
        private NativeNamedPipeClient pipeSyncSender;
        private UserControls.MessageBoxLinkClickedHandler RunDialogHandler;
        private MapDetails wifiDetails;
        private COPYDATASTRUCT dt_struct;
        private int lpPrevWndProc;
        private const int cCaption = 2;

        private bool bCallfromThread;
        private bool ShowPrivateKeyForm;
        private bool bEmptySch;
        private bool bNoSchEvent;
        private bool bFromMainUI;
        private bool bIsSyncPaused;
        private bool bOverQuotaIcon;
        private bool bpReceiveCall;
        private bool bShowSyncToolTip;
        private bool bSyncEnabled;
        private bool isChangeLanguageLoading;
        private bool IsSettingsCall;
        private bool IsThinClient;
        private int nCount;
        private DateTime ProcessRestartTimer;
        private DateTime dtPrvStatus = DateTime.Now;
        private string strConfiStatus = string.Empty;
        private string lorsaRelToolTipText = string.Empty;
        private string SWITCH_USER = "Switch User";
        private string AUTO_UPDATE_MESSAGE = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_INSTALLED_VER"), Util.ProductName);

        /// <summary>
        /// Set by Program.Main when the second argument is "remote": the tray closes after loading.
        /// </summary>
        public bool LaunchedFromRemote { get; set; }

        #endregion

        #region Service commands

        /// <summary>
        /// The commands of the service and the other programs that no branch of
        /// client_MessageReceived takes. They arrive on a worker thread and are handled on the
        /// window's thread.
        /// </summary>
        private void RemoteLoadMethod(TCPCommand command)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new RemoteLoadDelegate(RemoteLoadMethod), command);
                return;
            }
            try
            {
                switch (command.Command)
                {
                    case Commands.ISSERVERACTIVE:
                        // The service answered the ping: nothing is pending any more.
                        serveractivecalls.Clear();
                        ServiceStopped = false;
                        break;
                    case Commands.WM_LOGIN_CHANGE:
                    case Commands.LOGINCHANGED:
                    case Commands.NOTIFY_LOGGED_IN:
                        LoadPreferences();
                        LoadIniDetails();
                        frmProgress.UserName = sUserName;
                        break;
                    case Commands.CHANGELANGUAGE:
                    case Commands.LANGUAGECHANGED:
                    case Commands.CHANGE_APP_LANGUAGE:
                        ChangeApplicationLanguage(command.Contents, true);
                        break;
                    case Commands.CMD_DISABLE_ALL_SCHEDULERS:
                    case Commands.DisableAllSchedulers:
                        AddToIniParams("DisableAllSchdulers", command.Contents);
                        bNoSchEvent = command.Contents == "1";
                        ResetTrayIcon();
                        break;
                    case Commands.SERVICE_CDP:
                        mnuCDP.Checked = command.Contents == "1";
                        mnuCDP.Image = (Image)resourceManager.GetObject(ResourceDictionary.Resources.GetResource(mnuCDP.Checked ? "IMG_TRAYMNU_CDP_CLK" : "IMG_TRAYMNU_CDP_NOR"));
                        break;
                    case Commands.IsAppRemoteManage:
                        mnuWebManagement.Checked = command.Contents == "1";
                        mnuWebManagement.Image = (Image)resourceManager.GetObject(ResourceDictionary.Resources.GetResource(mnuWebManagement.Checked ? "IMG_TRAYMNU_REMOTEMNG_CLK" : "IMG_TRAYMNU_REMOTEMNG_NOR"));
                        break;
                    case Commands.InteractiveStarted:
                    case Commands.SCHJOBSTARTED:
                        AddToIniParams(command.Command == Commands.SCHJOBSTARTED ? "SCHJOBSTARTED" : "InteractiveRunning", command.Contents);
                        // A job (interactive or scheduled) ended: a backup error it recorded is
                        // notified when due.
                        if (command.Contents == "0")
                            ShowBackupNotification();
                        break;
                    case Commands.OnlineSchedulePause:
                        AddToIniParams("PauseStatus", command.Contents);
                        frmProgress.SetRestPauseStatus(command.Contents == "1");
                        break;
                    case Commands.WM_MNGALLSCH:
                    case Commands.MANAGE_SCHEDULED_JOBS:
                        bFromMainUI = true;
                        mnuManageAllSchJob_Click(null, null);
                        break;
                    case Commands.WM_ERR_REP:
                    case Commands.SENDERRREP:
                        mnuSendErrReport_Click(null, null);
                        break;
                    case Commands.PREFPROXY:
                    case Commands.NEWSUSER:
                    case Commands.LAUNCH_PREFERENCE:
                        mnuProxySettings_Click(null, null);
                        break;
                    case Commands.LOAD_WINDOW:
                        // The main window's View Exclusions while this tray runs: as "excltab".
                        if (command.Contents == "WM_PREF_EXCL")
                        {
                            OpenSelectedTab(EXCLUDE_TAB);
                            base.Show();
                            this.Activate();
                        }
                        break;
                    case Commands.SHOW_PROGRESS:
                        ShowSchProgress();
                        break;
                    case Commands.WindowsMessage:
                        // The main window's scheduled-job panel while this tray runs ("mini").
                        if (command.Contents == "WM_SCH_PROG")
                            ShowSchProgress();
                        break;
                    case Commands.WM_START:
                    case Commands.DISPLAY_MAINUI:
                        LaunchBriveDor();
                        break;
                    case Commands.PrivateKeyword:
                        LaunchPrivateform(command.Contents);
                        break;
                    case Commands.COMMAND_CLOSE_TRAY:
                        // The main window signed in shows the progress itself: the tray closes
                        // its progress window (as the WPF tray does) and stays.
                        frmProgress.Hide();
                        break;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Preferences.RemoteLoadMethod (" + command.Command + "): " + ex.Message);
            }
        }

        #endregion

        #region Window hook

        /// <summary>
        /// The window procedure pHook installs: a WM_COPYDATA message carries progress from the
        /// engine; all messages go on to the previous procedure.
        /// </summary>
        private int fWindowProc(int hWnd, int msg, IntPtr Wparam, IntPtr lparam)
        {
            if (msg == WM_COPYDATA)
            {
                pReceiveMsg(lparam, true);
            }
            return CallWindowProc(lpPrevWndProc, hWnd, msg, Wparam, lparam);
        }

        /// <summary>
        /// Reads the COPYDATASTRUCT at lParam (the text is the progress data, dwData the
        /// operation: 1 backup, 2 restore) and hands it on as the pipe's "data::optype". A zero
        /// handle carries no data.
        /// </summary>
        private void pReceiveMsg(IntPtr lParam, bool bFromWindow)
        {
            try
            {
                if (lParam == IntPtr.Zero)
                {
                    return;
                }
                dt_struct = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
                string data = Marshal.PtrToStringUni(dt_struct.lpData, dt_struct.cbData / 2);
                bpReceiveCall = bFromWindow;
                pipeServer_DataReceived(data + "::" + dt_struct.dwData.ToInt32());
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Preferences.pReceiveMsg: " + ex.Message);
            }
        }

        #endregion

        #region Account and schedule checks

        private bool CheckforSubAccount(string strUserName)
        {
            string strSubAccount = string.Empty;
            objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SUBACC", ref strSubAccount);
            return strSubAccount.Trim().ToLowerInvariant() == "true";
        }

        private bool CheckforQuotaExceed(string strUserName)
        {
            string sTmpVal = string.Empty;
            objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "QUOTALIMIT", ref sTmpVal);
            return sTmpVal.Trim() == "1";
        }

        /// <summary>
        /// Whether the user has no scheduled job: any record of the user with a day set is a job.
        /// </summary>
        private bool CheckforEmptySchJob(string sUserName)
        {
            bool bEmpty = true;
            string strSchData = string.Empty;
            if (objUtil.Read_File(LOCALPATH + IBCOMMON + "\\", SCHDATAFILE, ref strSchData))
            {
                foreach (string line in strSchData.Split('\n'))
                {
                    if (line != "")
                    {
                        GlobalType.Scheduledval schValue = new GlobalType.Scheduledval();
                        objUtil.LoadToSchedulerStruct(line, ref schValue);
                        bEmpty = !(!string.IsNullOrEmpty(schValue.BackupsetName) && schValue.username == sUserName && !string.IsNullOrEmpty(schValue.ScheduledForDay));
                        if (!bEmpty)
                            break;
                    }
                }
            }
            return bEmpty;
        }

        /// <summary>
        /// Whether a scheduled job runs (status "1"): the service's word when one came, else the
        /// schedule file's. A status "2" left for two minutes is reset.
        /// </summary>
        private bool CheckforSchduleBackupStatus()
        {
            string sSchBkpStatus = string.Empty;
            try
            {
                if (IniParams.ContainsKey("SCHJOBSTARTED"))
                {
                    sSchBkpStatus = IniParams["SCHJOBSTARTED"];
                }
                else
                {
                    sSchBkpStatus = objUtil.CustomXMLReadTagValue(LOCALPATH + IBCOMMON + "\\", SCHDATAFILE, "status");
                }
                if (Util.StripNull(sSchBkpStatus, false).Trim() == "1")
                {
                    dtPrvStatus = DateTime.Now;
                    return true;
                }
                else if (Util.StripNull(sSchBkpStatus, false).Trim() == "2")
                {
                    if (sDTPrvStatus == "")
                    {
                        dtPrvStatus = DateTime.Now;
                        sDTPrvStatus = DateTime.Now.ToString();
                    }
                    if (DateTime.Now.Subtract(dtPrvStatus).Minutes >= 2)
                    {
                        objUtil.ChangeSchFileData("0", string.Empty);
                        dtPrvStatus = DateTime.Now;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in Preferences.CheckforSchduleBackupStatus: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// How long ago the user's last backup ran (LastBackupMonitor-user, month/day/year/hour/
        /// minute/second), as the tooltip tells it; "" when none is known.
        /// </summary>
        private string GetLastBackup(string strUserName)
        {
            string strValue = string.Empty;
            try
            {
                objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LastBackupMonitor-" + strUserName, ref strValue);
                string[] parts = strValue.Trim().Split('/');
                if (parts.Length < 6)
                {
                    return string.Empty;
                }
                DateTime lastBackup = new DateTime(int.Parse(parts[2]), int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[3]), int.Parse(parts[4]), int.Parse(parts[5]));
                TimeSpan ts = DateTime.Now.Subtract(lastBackup);
                string backupTime;
                if (ts.Days > 0)
                {
                    backupTime = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_DAYS"), ts.Days) + (ts.Hours > 0 ? " " + string.Format(LocalizationUtility.GetLocalizedMessage("MSG_HR"), ts.Hours) : string.Empty);
                }
                else if (ts.Hours > 0)
                {
                    backupTime = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_HR"), ts.Hours) + (ts.Minutes > 0 ? " " + string.Format(LocalizationUtility.GetLocalizedMessage("MSG_MN"), ts.Minutes) : string.Empty);
                }
                else
                {
                    backupTime = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_MN"), ts.Minutes);
                }
                return string.Format(LocalizationUtility.GetLocalizedMessage("MSG_FILES_BKPD_AGO"), backupTime);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Preferences.GetLastBackup: " + ex.Message);
                return string.Empty;
            }
        }

        #endregion

        #region Tray icon and sync

        /// <summary>
        /// The menu items' pictures for the state the settings hold: continuous protection and
        /// remote management on or off, sign in.
        /// </summary>
        private void LoadTrayImages()
        {
            string cdp = string.Empty, remote = string.Empty, accType = string.Empty;
            objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CDPCHECKED", ref cdp);
            objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", ref accType);
            objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, accType.ToLowerInvariant() == "ibwin" ? "WebManage" : "RemoteManage", ref remote);
            mnuCDP.Checked = cdp == "1";
            mnuCDP.Image = (Image)resourceManager.GetObject(ResourceDictionary.Resources.GetResource(mnuCDP.Checked ? "IMG_TRAYMNU_CDP_CLK" : "IMG_TRAYMNU_CDP_NOR"));
            mnuWebManagement.Checked = remote == "1";
            mnuWebManagement.Image = (Image)resourceManager.GetObject(ResourceDictionary.Resources.GetResource(mnuWebManagement.Checked ? "IMG_TRAYMNU_REMOTEMNG_CLK" : "IMG_TRAYMNU_REMOTEMNG_NOR"));
            mnuLogout.Image = Properties.Resources.tray_icon_login;
        }

        /// <summary>
        /// Back to the plain tray icon (greyed while no job is scheduled or all are disabled) and
        /// no sync status; the quota icon's timer keeps its own.
        /// </summary>
        private void ResetTrayIcon()
        {
            bShowSyncToolTip = false;
            syncToolTipMessage = string.Empty;
            if (!quotatimer.Enabled)
            {
                bool disabled = (IniParams.ContainsKey("ScheduleEmpty") && IniParams["ScheduleEmpty"] == "1") || (IniParams.ContainsKey("DisableAllSchdulers") && IniParams["DisableAllSchdulers"] == "1");
                notifyIconTray.Icon = disabled ? trayIcon_dis : trayIcon;
            }
        }

        /// <summary>
        /// The sync configuration of the signed-in user and the pipe to the sync program.
        /// </summary>
        private void InitializeSync()
        {
            try
            {
                if (!string.IsNullOrEmpty(sUserName))
                {
                    strSyncConfigFile = PathEngine.GetSyncConfigFullFilePath(sUserName);
                }
                pipeSyncSender = new NativeNamedPipeClient(string.Format(Constants.SYNC_PIPE_NAME, Util.CurrentUser(LOCALPATH)));
                ShowHideSyncMenuItem();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Preferences.InitializeSync: " + ex.Message);
            }
        }

        private void ShowHideSyncMenuItem()
        {
            mnuBriveDorSync.Visible = bSyncEnabled;
        }

        /// <summary>
        /// A status of the sync program, "code||text": the text becomes the sync line of the
        /// tooltip and of the progress window.
        /// </summary>
        private void ParseSyncMessage(string message)
        {
            string[] parts = message.Split(new string[] { "||" }, StringSplitOptions.None);
            strLastCode = parts[0];
            strLastMessage = parts.Length > 1 ? parts[1] : string.Empty;
            syncToolTipMessage = strLastMessage;
            bShowSyncToolTip = true;
            frmProgress.UpdateSyncProgress(syncToolTipMessage);
        }

        /// <summary>
        /// The progress window's sync pause button: the sync program reads Paused from its
        /// configuration.
        /// </summary>
        private void frmProgress_SyncPauseUpdated(bool bPause)
        {
            bIsSyncPaused = bPause;
            UserSettingsReaderWriter.SetConfigurationValue(strSyncConfigFile, ConfigurationKey.Paused, bPause ? "True" : "False");
        }

        #endregion

        #region Windows shell

        /// <summary>
        /// After an install the shell of this profile is started again so that it loads the new
        /// version's extension; without a running shell nothing happens.
        /// </summary>
        private void CheckandRestartExplorer(string strUserName)
        {
            try
            {
                bool bRestart = false;
                foreach (Process explorer in Process.GetProcessesByName("explorer"))
                {
                    explorer.Kill();
                    bRestart = true;
                }
                if (bRestart)
                {
                    Process.Start("explorer.exe");
                }
                objUtil.Write_Trace("Shell restarted for " + strUserName + ": " + bRestart);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Preferences.CheckandRestartExplorer: " + ex.Message);
            }
        }

        /// <summary>
        /// Ends the tray: its icon goes, the one-tray mutex is released and the process ends (the
        /// service link keeps threads of its own).
        /// </summary>
        private void ApplicationClose()
        {
            try
            {
                notifyIconTray.Visible = false;
                if (m_AppMutex != null && !m_AppMutex.SafeWaitHandle.IsClosed)
                {
                    m_AppMutex.ReleaseMutex();
                }
                Application.Exit();
                Process.GetCurrentProcess().Kill();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Preferences.ApplicationClose: " + ex.Message);
            }
        }

        #endregion

        #region Menu handlers

        private void mnuShutdownIndicator_Click(object sender, EventArgs e)
        {
            ApplicationClose();
        }

        /// <summary>
        /// "Sign in" opens the main window at its sign-in; switching the user signs this one out
        /// there (scheduled jobs stop, Loggedin 0) once confirmed.
        /// </summary>
        private void mnuLogout_Click(object sender, EventArgs e)
        {
            try
            {
                if (mnuLogout.Text == SWITCH_USER)
                {
                    if (MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_USER_SWITCH_WARNING"), Util.ProductName), string.Empty, MessageBoxFormButtons.YesNo) != DialogResult.Yes)
                    {
                        return;
                    }
                    objUtil.WriteintoUTF8file(LOCALPATH, SCH_TERM_FILE, "3", true);
                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", "0");
                    mnuLogout.Text = "Sign in";
                }
                LaunchBriveDor();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Preferences.mnuLogout_Click: " + ex.Message);
            }
        }

        private void mnuUpgradeAccount_Click(object sender, EventArgs e)
        {
            CallBriveDorWebLinks("upgrade", sUserName);
        }

        /// <summary>
        /// Shows this window with the proxy settings.
        /// </summary>
        private void mnuProxySettings_Click(object sender, EventArgs e)
        {
            OpenSelectedTab(3);
            base.Show();
            this.Activate();
        }

        #endregion

        #region Proxy settings

        /// <summary>
        /// The window's page of the set's exclusions ("excltab").
        /// </summary>
        private const int EXCLUDE_TAB = 2;
        private int nSelectedTab;

        /// <summary>
        /// The window has two pages: the set's exclusions (EXCLUDE_TAB) and the proxy settings,
        /// each shown as saved (for the proxy: No Proxy, Auto or Manual, server, port, user and
        /// whether a password is kept).
        /// </summary>
        private void OpenSelectedTab(int nTab)
        {
            nSelectedTab = nTab;
            panelExclude.Visible = nTab == EXCLUDE_TAB;
            lblTitleProxy.Text = nTab == EXCLUDE_TAB ? "Exclusions" : "Proxy Settings";
            if (nTab == EXCLUDE_TAB)
            {
                LoadExcludes();
                panelExclude.BringToFront();
                return;
            }
            string proxyType = string.Empty, server = string.Empty, port = string.Empty, user = string.Empty, password = string.Empty;
            objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyType", ref proxyType);
            objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyName", ref server);
            objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyPort", ref port);
            objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyUser", ref user);
            objUtil.Read_File(LOCALPATH + IBCOMMON + "\\", "ibpwtemptxt", ref password);
            rbAuto.Checked = proxyType.ToLowerInvariant() == "auto";
            rbManual.Checked = proxyType.ToLowerInvariant() == "manual";
            rbNoProxy.Checked = !rbAuto.Checked && !rbManual.Checked;
            if (!rbNoProxy.Checked)
            {
                txtProxyServer.Text = server;
                txtProxyPort.Text = port;
                txtProxyUsername.Text = user;
                txtProxyPassword.Text = Util.DecryptPwd(password);
            }
            chkProxyAuthenticate.Checked = txtProxyUsername.Text != string.Empty || txtProxyPassword.Text != string.Empty;
            chkProxyAuthenticate_Click(chkProxyAuthenticate, EventArgs.Empty);
            EnableProxyFields(!rbNoProxy.Checked);
            panelNetwork.BringToFront();
        }

        /// <summary>
        /// The exclusions as the main window's Exclusions settings keep them: the built-in
        /// folders, then the saved lists (folders and files with full path names, partial folder
        /// and file names, a line an item ending in its tick).
        /// </summary>
        private void LoadExcludes()
        {
            lvwExclFullPath.Items.Clear();
            lvwExclPartPath.Items.Clear();
            // The built-in folders first (ticked), as the main window lists them.
            ReadAndLoadDefExData("ExcludeOption.txt", ref lvwExclFullPath, "WinDir", true);
            ReadAndLoadDefExData("ExcludeOption.txt", ref lvwExclFullPath, "IBFLD", true);
            if (Environment.OSVersion.Version.Major > 5)
            {
                foreach (string sIniKey in new[] { "IBFLD_APP", "IBFLD_ALLUSERS", "VistaMusic", "VistaVideos", "VistaPictures" })
                {
                    ReadAndLoadDefExData("ExcludeOption.txt", ref lvwExclFullPath, sIniKey, true);
                }
            }
            ReadAndLoadNonDefExData("ExcludeOption.txt", ref lvwExclFullPath, true);
            ReadAndLoadNonDefExData("ExcludeFileFullpath.txt", ref lvwExclFullPath, false);
            ReadAndLoadNonDefExData("ExcludeWldFld.txt", ref lvwExclPartPath, true);
            ReadAndLoadNonDefExData("ExcludeWldFile.txt", ref lvwExclPartPath, false);
        }

        /// <summary>
        /// OK on the exclusions page: the lists are written back as the main window writes them
        /// (full path lines end in a new line, partial names in CR) and the service reads them again.
        /// </summary>
        private void SaveExcludes()
        {
            string folder = LOCALPATH + IBCOMMON + "\\";
            foreach (string file in new[] { "ExcludeOption.txt", "ExcludeFileFullpath.txt", "ExcludeWldFld.txt", "ExcludeWldFile.txt" })
            {
                Util.Delete(false, folder + file);
            }
            foreach (ListViewItem item in lvwExclFullPath.Items)
            {
                objUtil.WriteFile_Append(folder, item.ImageIndex == 1 ? "ExcludeOption.txt" : "ExcludeFileFullpath.txt", item.Text + (item.Checked ? "1" : "0") + Environment.NewLine, Encoding.Unicode);
            }
            foreach (ListViewItem item in lvwExclPartPath.Items)
            {
                objUtil.WriteFile_Append(folder, item.ImageIndex == 1 ? "ExcludeWldFld.txt" : "ExcludeWldFile.txt", item.Text + (item.Checked ? "1" : "0") + "\r", Encoding.Unicode);
            }
            TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.RefreshExcludeList, string.Empty));
        }

        private void EnableProxyFields(bool bEnable)
        {
            lblServer.Enabled = txtProxyServer.Enabled = lblPort.Enabled = txtProxyPort.Enabled = bEnable;
            chkProxyAuthenticate.Enabled = bEnable;
        }

        /// <summary>
        /// OK: on the exclusions page it saves them. On the proxy page a manual proxy needs its
        /// server, a port number and, when the server asks for a password, the user and password;
        /// the settings go to the sync configuration. The window closes (hides).
        /// </summary>
        private void CloseClick()
        {
            try
            {
                if (nSelectedTab == EXCLUDE_TAB)
                {
                    SaveExcludes();
                    this.Close();
                    return;
                }
                int port;
                if (!rbNoProxy.Checked)
                {
                    string message = string.Empty;
                    if (txtProxyServer.Text.Trim() == string.Empty)
                    {
                        message = "MSG_ENTERPROXY";
                    }
                    else if (!int.TryParse(txtProxyPort.Text.Trim(), out port) || port < 1 || port > 65535)
                    {
                        message = "MSG_ENTERPROXYPORT";
                    }
                    else if (chkProxyAuthenticate.Checked && txtProxyUsername.Text.Trim() == string.Empty)
                    {
                        message = "MSG_ENTERUSERNAMEFORPROXY";
                    }
                    else if (chkProxyAuthenticate.Checked && txtProxyPassword.Text == string.Empty)
                    {
                        message = "MSG_ENTERPWDFORPROXY";
                    }
                    if (message != string.Empty)
                    {
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage(message), string.Empty, MessageBoxFormButtons.OK);
                        return;
                    }
                }
                SaveProxyDetails();
                this.Close();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Preferences.CloseClick: " + ex.Message);
            }
        }

        /// <summary>
        /// The proxy settings in the sync program's configuration; empty values are left as they
        /// were.
        /// </summary>
        private void SaveProxyDetails()
        {
            try
            {
                if (string.IsNullOrEmpty(strSyncConfigFile))
                {
                    return;
                }
                if (!string.IsNullOrEmpty(txtProxyServer.Text))
                {
                    UserSettingsReaderWriter.SetConfigurationValue(strSyncConfigFile, ConfigurationKey.ProxyName, txtProxyServer.Text);
                }
                if (!string.IsNullOrEmpty(txtProxyUsername.Text))
                {
                    UserSettingsReaderWriter.SetConfigurationValue(strSyncConfigFile, ConfigurationKey.ProxyUser, txtProxyUsername.Text);
                }
                if (!string.IsNullOrEmpty(txtProxyPort.Text))
                {
                    UserSettingsReaderWriter.SetConfigurationValue(strSyncConfigFile, ConfigurationKey.ProxyPort, txtProxyPort.Text);
                }
                ConfigurationValue proxyType = rbManual.Checked ? ConfigurationValue.proxymanual : (rbAuto.Checked ? ConfigurationValue.proxyautodetect : ConfigurationValue.noproxy);
                UserSettingsReaderWriter.SetConfigurationValue(strSyncConfigFile, ConfigurationKey.ProxyType, proxyType.ToString());
                if (!string.IsNullOrEmpty(txtProxyPassword.Text))
                {
                    UserSettingsReaderWriter.SetConfigurationValue(strSyncConfigFile, ConfigurationKey.IBDecPwd, txtProxyPassword.Text);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Preferences.SaveProxyDetails: " + ex.Message);
            }
        }

        private void rbNoProxy_CheckedChanged(object sender, EventArgs e)
        {
            if (rbNoProxy.Checked)
            {
                txtProxyServer.Text = txtProxyPort.Text = string.Empty;
                chkProxyAuthenticate.Checked = false;
                chkProxyAuthenticate_Click(chkProxyAuthenticate, EventArgs.Empty);
                EnableProxyFields(false);
                objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyType", "No Proxy");
            }
        }

        private void rbManual_CheckedChanged(object sender, EventArgs e)
        {
            if (rbManual.Checked)
            {
                EnableProxyFields(true);
                objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyType", "Manual");
            }
        }

        /// <summary>
        /// Auto-detect takes the system's proxy for the product's server; without one the user is
        /// told and the choice falls back to Manual.
        /// </summary>
        private void rbAuto_Click(object sender, EventArgs e)
        {
            try
            {
                Uri server = new Uri("http://" + ResourceDictionary.Resources.GetResource("ServerName").Replace("http://", string.Empty).Replace("https://", string.Empty));
                Uri proxy = WebRequest.GetSystemWebProxy().GetProxy(server);
                if (proxy != null && proxy != server)
                {
                    EnableProxyFields(true);
                    txtProxyServer.Text = proxy.Host;
                    txtProxyPort.Text = proxy.Port.ToString();
                    objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyType", "Auto");
                }
                else
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_PROXYSETTINGSDISABLED"), string.Empty, MessageBoxFormButtons.OK);
                    rbManual.Checked = true;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Preferences.rbAuto_Click: " + ex.Message);
            }
        }

        private void rbAuto_MouseUp(object sender, MouseEventArgs e)
        {
            SaveProxyDetailsForSync();
        }

        private void rbManual_MouseUp(object sender, MouseEventArgs e)
        {
            SaveProxyDetailsForSync();
        }

        private void chkProxyAuthenticate_MouseUp(object sender, MouseEventArgs e)
        {
            if (chkProxyAuthenticate.Checked)
            {
                txtProxyUsername.Focus();
            }
        }

        /// <summary>
        /// A port is digits only.
        /// </summary>
        private void txtProxyPort_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        #endregion

        #region Window buttons

        private void pic_Close_MouseUp(object sender, MouseEventArgs e)
        {
            this.Close();
        }

        private void pic_close_mouseclick(object sender, MouseEventArgs e)
        {
            this.Close();
        }

        private void PicClose_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }

        private void pic_Minimize_MouseUp(object sender, MouseEventArgs e)
        {
            this.Hide();
        }

        #endregion
    }
}
