using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Client.Utility;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using GarviNix.Utility.TaskBarAnimator;
using Microsoft.Win32;
using UserControls;
using UserControls.Utility;

namespace Client.Forms
{
    /// <summary>
    /// Window chrome, the session (sign-in state, sign-out, the service link) and the ends of
    /// backup, restore and disk-image runs.
    /// </summary>
    public partial class Main_UI : Form
    {
        private Point m_DragStart;

        /// <summary>Set once the private encryption key was verified at sign-in.</summary>
        public bool encVerificationpassed;

        /// <summary>True for an account managed by a service provider (its sign-in panel sits lower).</summary>
        public bool IsMspUser { get; set; }

        #region Window chrome

        private void pic_Maximize_Click(object sender, EventArgs e)
        {
            MaxMinWindow();
        }

        private void pic_Minimize_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Toggles between maximised and the size the window had before.
        /// </summary>
        private void MaxMinWindow()
        {
            if (this.WindowState == FormWindowState.Maximized)
            {
                this.WindowState = FormWindowState.Normal;
                m_WindowMaximized = false;
            }
            else
            {
                m_prvFormPosition = this.Bounds;
                this.WindowState = FormWindowState.Maximized;
                m_WindowMaximized = true;
            }
        }

        /// <summary>
        /// Drags the borderless window: the system moves it as if its caption were held; where the
        /// user32 calls are missing, the window follows the mouse from this point on.
        /// </summary>
        private void FormMouseDown(MouseEventArgs e)
        {
            if (e == null || e.Button != MouseButtons.Left)
                return;
            try
            {
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
            catch
            {
                m_DragStart = e.Location;
                bMove = true;
            }
        }

        private void Main_UI_MouseDown(object sender, MouseEventArgs e)
        {
            FormMouseDown(e);
        }

        private void Main_UI_Shown(object sender, EventArgs e)
        {
            // Sign-ins from here on ask for the two-step code and start the background work.
            IsLoadComplete = true;
            // A sign-in made while the window loaded (Remember me) starts that work now.
            if (UserDetails.GetUserDetailsObj().bLogedin)
                CommonThreadStart();
            this.Activate();
            if (IsSettingsTabOpen && UserDetails.GetUserDetailsObj().bLogedin)
            {
                tab_MainTabCntrl.SelectedTab = Settingstabpage;
            }
        }

        /// <summary>
        /// Brings the window to the front (the tray asks for it).
        /// </summary>
        private void SetForeGround()
        {
            try
            {
                this.Show();
                if (this.WindowState == FormWindowState.Minimized)
                    this.WindowState = FormWindowState.Normal;
                this.BringToFront();
                this.Activate();
                SetForegroundWindow(this.Handle.ToInt32());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Puts the window back where and as large as it was when it was last closed (profile
        /// values MAINUI_X, MAINUI_Y, MAINUI_W, MAINUI_H), when that place is on a screen.
        /// </summary>
        private void LoadFormSizePosition()
        {
            try
            {
                GlobalOperation GlobalOp = new GlobalOperation();
                Util util = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
                string x = string.Empty, y = string.Empty, w = string.Empty, h = string.Empty;
                util.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MAINUI_X", ref x);
                util.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MAINUI_Y", ref y);
                util.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MAINUI_W", ref w);
                util.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MAINUI_H", ref h);
                int nX, nY, nW, nH;
                if (int.TryParse(x, out nX) && int.TryParse(y, out nY) && int.TryParse(w, out nW) && int.TryParse(h, out nH))
                {
                    Rectangle rect = new Rectangle(nX, nY, Math.Max(nW, MinimumSize.Width), Math.Max(nH, MinimumSize.Height));
                    foreach (Screen screen in Screen.AllScreens)
                    {
                        if (screen.WorkingArea.IntersectsWith(rect))
                        {
                            this.StartPosition = FormStartPosition.Manual;
                            this.Bounds = rect;
                            break;
                        }
                    }
                }
                m_iWindowPosX = this.Left;
                m_iWindowPosY = this.Top;
            }
            catch (Exception ex)
            {
                Write_Trace("LoadFormSizePosition: " + ex.Message);
            }
        }

        /// <summary>
        /// Installs fWindowProc as the window procedure (Windows only; elsewhere the form's own
        /// message loop serves).
        /// </summary>
        private void pHook()
        {
            try
            {
                lpPrevWndProc = SetWindowLong(this.Handle, GWL_WNDPROC, System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(newWndProc).ToInt32());
            }
            catch
            {
                lpPrevWndProc = 0;
            }
        }

        /// <summary>
        /// The installed window procedure: copies of the start arguments sent by another
        /// instance (WM_COPYDATA) bring this window forward; all else goes on to the old one.
        /// </summary>
        private int fWindowProc(int hWnd, int msg, nint Wparam, nint lparam)
        {
            if (msg == WM_COPYDATA)
            {
                try
                {
                    BeginInvoke(new MethodInvoker(SetForeGround));
                }
                catch
                {
                }
            }
            return CallWindowProc(lpPrevWndProc, hWnd, msg, Wparam, lparam);
        }

        private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            // A locked or switched-away session closes the open menus so none is left hanging.
            if (e.Reason == SessionSwitchReason.SessionLock || e.Reason == SessionSwitchReason.ConsoleDisconnect)
            {
                Menu_Restore.Close();
                Menu_Search.Close();
                Menu_Local.Close();
                Menu_BkpSet.Close();
            }
        }

        #endregion Window chrome

        #region Session

        /// <summary>
        /// Shows the signed-in account (or the sign-in prompt) in the top bar.
        /// </summary>
        public void SetUserName(string strUserName)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => SetUserName(strUserName)));
                return;
            }
            lbl_UserName.Text = strUserName;
        }

        /// <summary>
        /// Enables the window's working controls after sign-in, or disables them while signed out.
        /// </summary>
        public void EnableControls(bool bEnable)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => EnableControls(bEnable)));
                return;
            }
            tab_MainTabCntrl.Enabled = bEnable;
            SearchBar.Enabled = bEnable;
            pnl_NextSchTime.Enabled = bEnable;
            lbl_Quota.Enabled = bEnable;
            pnl_Upgrade.Enabled = bEnable;
            pic_UsernameDownArrow.Enabled = bEnable;
            pic_DiskImage.Enabled = bEnable;
            pic_WorkSpaceNavigator.Enabled = bEnable;
        }

        /// <summary>
        /// The set-up that follows a verified sign-in: the user's details, trees, quota and
        /// backup sets.
        /// </summary>
        public void CommonInitialisation()
        {
            try
            {
                UserDetails.GetUserDetailsObj().bLogedin = true;
                EnableControls(true);
                LoadUserDetails();
            }
            catch (Exception ex)
            {
                Write_Trace("CommonInitialisation: " + ex.Message);
            }
        }

        /// <summary>
        /// After a sign-in the sign-in panel goes and the main window shows its tabs.
        /// </summary>
        public void closeMainUIAfterLogin()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(closeMainUIAfterLogin));
                return;
            }
            isLoginSuccessful = true;
            dynamicPanel.Visible = false;
            frmLogin.Visible = false;
            pic_Help.Visible = true;
            pnl_NextSchTime.Visible = true;
            tab_MainTabCntrl.BringToFront();
        }

        /// <summary>
        /// Applies the remote-management locks of the account to the settings and schedule.
        /// </summary>
        public void UpdateRemoteManageLockSettings(string strUsername)
        {
            try
            {
                GlobalOperation GlobalOp = new GlobalOperation();
                // The settings read the lock file of the account they are told (CurrentUserName).
                settingsControl.CurrentUserName = strUsername;
                settingsControl.UpdatePreferencesLockSettings();
            }
            catch (Exception ex)
            {
                Write_Trace("UpdateRemoteManageLockSettings: " + ex.Message);
            }
        }

        /// <summary>
        /// Signs out after the account was blocked or logged out remotely: the running
        /// operations end and the sign-in panel returns.
        /// </summary>
        private void DisconnectUser()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(DisconnectUser));
                return;
            }
            try
            {
                TerminateAllOperations();
                frmLogin.Disconnect(this);
                ShowLoginScreen("loginusername", string.Empty);
            }
            catch (Exception ex)
            {
                Write_Trace("DisconnectUser: " + ex.Message);
            }
        }

        /// <summary>
        /// Ends every operation the window runs (backup, restore, search, sync) before a sign-out.
        /// False when the user chose to keep a running one.
        /// </summary>
        public bool TerminateAllOperations()
        {
            try
            {
                if (bBackupIsRunning || bRestoreIsRunning)
                {
                    if (MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BCKUPRESTRUNNING_LOGOUT"), "", MessageBoxFormButtons.YesNo) != DialogResult.Yes)
                        return false;
                    if (bBackupIsRunning)
                    {
                        StopBackupTransfer(true);
                        BackupEnd();
                    }
                    if (bRestoreIsRunning)
                    {
                        StopRestoreTransfer(true);
                        RestoreEnd();
                    }
                }
                StopSync();
                GlobalOperation GlobalOp = new GlobalOperation();
                WriteTerminateFile("search_term_" + Util.CurrentUser(GlobalOp.sAppPath) + ".txt", "3");
                return true;
            }
            catch (Exception ex)
            {
                Write_Trace("TerminateAllOperations: " + ex.Message);
                return true;
            }
        }

        /// <summary>
        /// True when no search, trash, rename, delete, size or version listing is still running.
        /// </summary>
        public bool CheckforOperationComplete()
        {
            return m_OperComplete.IsSearchComplete && m_OperComplete.IsAuthlistComplete && m_OperComplete.IsRenameComplete
                && m_OperComplete.IsDeleteComplete && m_OperComplete.IsMTOComplete && m_OperComplete.IsGetFldSizeComplete
                && m_OperComplete.IsVersionHistryComplete;
        }

        /// <summary>
        /// Deletes the backup and restore logs of other users of this computer folder.
        /// </summary>
        private void ClearLogs(string sUsername)
        {
            try
            {
                GlobalOperation GlobalOp = new GlobalOperation();
                string sLogs = GlobalOp.sLogPath + IBCOMMON + "\\" + sUsername + "\\Logs";
                if (!Directory.Exists(sLogs))
                    return;
                foreach (string file in Directory.GetFiles(sLogs))
                {
                    if (File.GetLastWriteTime(file) < DateTime.Now.AddDays(-90))
                        Util.Delete(false, file);
                }
            }
            catch (Exception ex)
            {
                Write_Trace("ClearLogs: " + ex.Message);
            }
        }

        /// <summary>
        /// The operating system version: part 1 the major, part 2 the minor number.
        /// </summary>
        private int GetVersion(int part)
        {
            Version v = Environment.OSVersion.Version;
            return part == 1 ? v.Major : v.Minor;
        }

        private void NickNameUpdatedEventHandler(object sender, EventArgs e)
        {
            DisplayMPCname();
        }

        #endregion Session

        #region Service link

        /// <summary>
        /// True when the service is not running.
        /// </summary>
        private bool IsServiceStopped()
        {
            return Util.IsServiceStopped();
        }

        private bool IsServiceRunning()
        {
            return !IsServiceStopped();
        }

        /// <summary>
        /// Tells the user that the service has stopped, once, and ends the runs that need it.
        /// </summary>
        private void HandleServiceStop()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(HandleServiceStop));
                return;
            }
            ServiceName = ResourceDictionary.Resources.GetResource("ServiceDisplayName");
            MessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizedMessage("MSG_SERVICE_STOPPED"), Util.ProductName) + "\n\n" + String.Format(LocalizationUtility.GetLocalizedMessage("MSG_SERVICE_STOP_HELP"), ServiceName), "Click here", true, RunDialogHandler);
        }

        /// <summary>
        /// The link to the service is up: this window registers itself, signs the current user in
        /// and asks for the state of the default backup set.
        /// </summary>
        private void client_clientConnected(object sender, EventArgs e)
        {
            try
            {
                GlobalOperation GlobalUserDetails = new GlobalOperation();
                TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.PROCESSNAME, "MAINUI"));
                TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.UI2BFUNLOADED, "CloseTray"));

                //Service alive test.
                string content = DateTime.Now.ToLongTimeString();
                TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.SERVERTEST, content));
                if (!string.IsNullOrEmpty(GlobalUserDetails.sUsername))
                {
                    TCPClientWrapper.Instance.SendMessage(new LoginCommand(false, GlobalUserDetails.sUsername, GlobalUserDetails.sUsername));
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.USER, GlobalUserDetails.sUsername.ToLower()));
                }

                TCPClientWrapper.Instance.ServerStopped += Instance_ServerStopped;
                bIsSvcStopWarningShown = false;
                TCPServer.WriteLog("MainUI Subscribed to server stopped" + Environment.NewLine);
                TCPClientWrapper.Instance.SendMessage(new EnumOperationStatusRequest(DEFAULT_BKPSET));
            }
            catch (Exception ex)
            {
                TCPServer.WriteLog("Mainui client connected " + ex.ToString() + Environment.NewLine);
            }
        }

        private void Instance_ServerStopped(object sender, EventArgs e)
        {
            try
            {
                if (IsServiceStopped() && !bIsSvcStopWarningShown)
                {
                    bIsSvcStopWarningShown = true;
                    HandleServiceStop();
                }
                TCPClientWrapper.Instance.ServerStopped -= Instance_ServerStopped;
            }
            catch (Exception)
            {
            }
            EndBackupRestore();
        }

        /// <summary>
        /// The service asks every program to close (an update or uninstall).
        /// </summary>
        private void Instance_CloseApp(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => Instance_CloseApp(sender, e)));
                return;
            }
            ApplicationClose();
        }

        /// <summary>
        /// The service went away: the backup and restore shown as running end here.
        /// </summary>
        private void EndBackupRestore()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(EndBackupRestore));
                return;
            }
            if (bBackupIsRunning)
                BackupEnd();
            if (bRestoreIsRunning)
                RestoreEnd();
        }

        /// <summary>
        /// Closes the program: the mutex is freed, the link to the service is closed and the
        /// window's state is written.
        /// </summary>
        private void ApplicationClose()
        {
            try
            {
                GlobalOperation GlobalOp = new GlobalOperation();
                Util util = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
                if (this.WindowState == FormWindowState.Normal)
                {
                    util.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MAINUI_X", this.Left.ToString());
                    util.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MAINUI_Y", this.Top.ToString());
                    util.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MAINUI_W", this.Width.ToString());
                    util.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MAINUI_H", this.Height.ToString());
                }
                servicetestertimer.Stop();
                waittimer.Stop();
                TCPClientWrapper.Instance.MessageReceived -= Instance_MessageReceived;
                TCPClientWrapper.Instance.StopListening();
            }
            catch
            {
            }
            Application.Exit();
        }

        #endregion Service link

        #region Backup and restore state

        /// <summary>
        /// Shows the backup progress panel of the backup tab, or the small one when another tab
        /// is open.
        /// </summary>
        private void ShowBackupProgress()
        {
            if (InvokeRequired)
            {
                Invoke(new ShowProgressDelegate(ShowBackupProgress));
                return;
            }
            bBackupIsRunning = true;
            if (tab_MainTabCntrl.SelectedTab == Backuptabpage)
            {
                panelBackupProg.Visible = true;
                pnl_BkpMainUI_Progress.Visible = false;
            }
            else
            {
                pnl_BkpMainUI_Progress.Visible = true;
            }
            timer_BkpProgress.Enabled = true;
        }

        /// <summary>
        /// Resets the backup progress controls (bReset: start of a run) or shows their last
        /// values.
        /// </summary>
        private void SetResetBkpProgressctl(bool bReset)
        {
            if (!bReset)
                return;
            lbl_BkpFilePath.Text = string.Empty;
            lblBkpTimeLeftVal.Text = string.Empty;
            lblBkpTimeElapsedVal.Text = string.Empty;
            lbl_BkpProgPerc.Text = "0 %";
        }

        private void SetResetRestoreProgressctl(bool bReset)
        {
            if (!bReset)
                return;
            lblRestFilePath.Text = string.Empty;
            lblRestTimeLeftVal.Text = string.Empty;
            lblRestTimeElapsedVal.Text = string.Empty;
            progressBarRest.Value = 0;
        }

        /// <summary>
        /// The pause button shows the state the backup is in.
        /// </summary>
        private void PauseResumeClicked(bool bPause)
        {
            if (InvokeRequired)
            {
                Invoke(new PauseDelegate(PauseResumeClicked), bPause);
                return;
            }
            bPauseBackup = bPause;
            pictBkpPauseRes.Image = bPause ? Backup.Properties.Resources.play_btn : Backup.Properties.Resources.pause_btn;
            toolTips.SetToolTip(pictBkpPauseRes, ToolTips.GetLocalizationString(bPause ? "TT_RESUMEBACKUP" : "TT_PAUSEBACKUP"));
            if (bPause)
                bkp_elapsed.Stop();
            else
                bkp_elapsed.Start();
        }

        /// <summary>
        /// Asks the service to stop the running backup (bStop) and marks the terminate files.
        /// </summary>
        private void StopBackupTransfer(bool bStop)
        {
            GlobalOperation GlobalOp = new GlobalOperation();
            Util util = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            try
            {
                bbkpstopclicked = bStop;
                WriteTerminateFile("backup_term_" + GlobalOp.sUsername + ".txt", bStop ? "3" : "0");
                if (bIsLocalBkp)
                    util.WriteintoUTF8file(GlobalOp.sLogPath, "local_term_" + Util.CurrentUser(GlobalOp.sAppPath) + ".txt", "3", true);
                if (bIsLocalSchBackup || schStatus)
                    util.WriteintoUTF8file(GlobalOp.sLogPath, SCH_TERM_FILE, "3", true);
                TCPClientWrapper.Instance.SendMessage(new BkpRestStopCommand(GlobalOp.sUsername, true, bStop ? "1" : "0"));
            }
            catch (Exception ex)
            {
                util.Write_Trace("StopBackupTransfer: " + ex.Message);
            }
        }

        private void StopRestoreTransfer(bool bStop)
        {
            GlobalOperation GlobalOp = new GlobalOperation();
            Util util = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            try
            {
                breststopclicked = bStop;
                // Before a new restore (bStop false) the terminate file is reset, so that the new
                // run is not stopped by the last one's mark.
                WriteTerminateFile("restore_term_" + GlobalOp.sUsername + ".txt", bStop ? "3" : "0");
                if (!bStop)
                    return;
                if (bRestoreSchedule)
                    util.WriteintoUTF8file(GlobalOp.sLogPath, SCH_RESTORE_TERM_FILE, "3", true);
                TCPClientWrapper.Instance.SendMessage(new BkpRestStopCommand(GlobalOp.sUsername, false, "1"));
            }
            catch (Exception ex)
            {
                util.Write_Trace("StopRestoreTransfer: " + ex.Message);
            }
        }

        /// <summary>
        /// A backup run ended: its progress controls go back to rest and the Backup Now button
        /// returns.
        /// </summary>
        public void BackupEnd()
        {
            if (InvokeRequired)
            {
                Invoke(new EndDelegate(BackupEnd));
                return;
            }
            try
            {
                timer_BkpProgress.Enabled = false;
                timer_BkpElapsed.Enabled = false;
                bkp_elapsed.Stop();
                bkp_elapsed.Reset();
                bBackupIsRunning = false;
                bPauseBackup = false;
                bIsLocalBkp = false;
                bIsLocalSchBackup = false;
                panelBackupProg.Visible = false;
                pnl_BkpMainUI_Progress.Visible = false;
                btnBackupNow_Mainfrm.Enabled = true;
                TaskBarHelper.ShowStatus("0");
                OnlineBackupControl.BackupEnd();
                LocalBackupControl.BackupEnd();
                NetworkBackupControl.BackupEnd();
            }
            catch (Exception ex)
            {
                Write_Trace("BackupEnd: " + ex.Message);
            }
        }

        public void LocalBackupEnd()
        {
            if (InvokeRequired)
            {
                Invoke(new EndDelegate(LocalBackupEnd));
                return;
            }
            m_OperComplete.IsLocalBackupComplete = true;
            BackupEnd();
        }

        /// <summary>
        /// A restore ended: its progress controls go back to rest and the Restore Now button
        /// returns.
        /// </summary>
        public void RestoreEnd()
        {
            if (InvokeRequired)
            {
                Invoke(new EndDelegate(RestoreEnd));
                return;
            }
            try
            {
                timer_RestoreProgress.Enabled = false;
                timer_RstElapsed.Enabled = false;
                rst_elapsed.Stop();
                rst_elapsed.Reset();
                restoreElapsed_Timer.Stop();
                restoreElapsed_Stopwatch.Reset();
                bRestoreIsRunning = false;
                bRestoreSchedule = false;
                panelRestoreProg.Visible = false;
                pnl_MainUI_ProgRest.Visible = false;
                btnRestoreNow_MainUI_Rstfrm.Enabled = true;
                chkRestoreOrigLoc.Enabled = true;
                btnRestoreLocal.Visible = true;
                UserDetails.GetUserDetailsObj().sDragDropTarget = string.Empty;
                TaskBarHelper.ShowStatus("0");
            }
            catch (Exception ex)
            {
                Write_Trace("RestoreEnd: " + ex.Message);
            }
        }

        /// <summary>
        /// A disk image run ended.
        /// </summary>
        private void DiskImageEnd()
        {
            if (InvokeRequired)
            {
                Invoke(new EndDelegate(DiskImageEnd));
                return;
            }
            isdiskimagestarted = false;
            bShowDiskImgProgressClicked = false;
            pnl_DiskImgProgress.Visible = false;
            try
            {
                diskImageForm.DiskImageControl.BckupStopped = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// The end of a successful backup: the summary unless the user turned it off, and the
        /// quota.
        /// </summary>
        private void BckupSuccessful(string sErrors)
        {
            BackupEnd();
            if (!string.IsNullOrEmpty(sErrors))
                Write_Trace("Backup completed with errors: " + sErrors);
            CalculateQuota();
        }

        private void BackupRestoreUnsuccessful(string sErrors)
        {
            BackupEnd();
            if (!string.IsNullOrEmpty(sErrors))
            {
                Write_Trace("Backup failed: " + sErrors);
                MessageBoxForm.Show(sErrors, "", MessageBoxFormButtons.OK);
            }
        }

        /// <summary>
        /// The summary of the finished backup from its session file: files backed up, in sync,
        /// failed. With bAskLog the user may open the log.
        /// </summary>
        private void ShowBackupSummaryMessageBox(string sSessionFile, bool bAskLog)
        {
            try
            {
                GlobalOperation GlobalOp = new GlobalOperation();
                Util util = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
                string sSummary = string.Empty;
                // The session folder holds the log under the job's own folder name (the case of
                // "Backup" / "Restore" the service wrote).
                string sSession = string.IsNullOrEmpty(sSessionFile) ? string.Empty : Path.GetDirectoryName(Path.GetDirectoryName(sSessionFile.Replace('\\', '/')));
                FileInfo log = Directory.Exists(sSession) ? new DirectoryInfo(sSession).GetFiles(Path.GetFileName(sSessionFile), SearchOption.AllDirectories).FirstOrDefault() : null;
                if (log != null)
                {
                    // The summary the log ends with: from its last summary heading on.
                    string[] lines = File.ReadAllLines(log.FullName);
                    int start = Array.FindLastIndex(lines, line => dictLogSummaryKeys.Values.Any(heading => line.Contains(heading)));
                    if (start >= 0)
                        sSummary = string.Join("\n", lines.Skip(start).Select(line => line.Trim('[', ']')));
                }
                string sMessage = sSummary.Length > 0 ? sSummary : LocalizationUtility.GetLocalizedMessage("MSG_BACKUP_COMPLETED");
                if (bAskLog)
                {
                    if (MessageBoxForm.Show(sMessage + "\n\n" + LocalizationUtility.GetLocalizedMessage("MSG_VIEW_LOG"), "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                        ShowLog();
                }
                else
                {
                    MessageBoxForm.Show(sMessage, "", MessageBoxFormButtons.OK);
                }
            }
            catch (Exception ex)
            {
                Write_Trace("ShowBackupSummaryMessageBox: " + ex.Message);
            }
        }

        /// <summary>
        /// The restore panel's controls are shown while a restore may be started, and hidden
        /// while a trash listing is refreshed from the database.
        /// </summary>
        private void RestoreRelatedControlsVisibility(bool bVisible)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => RestoreRelatedControlsVisibility(bVisible)));
                return;
            }
            btnRestoreNow_MainUI_Rstfrm.Visible = bVisible;
            pnl_RestoreDestSelect.Visible = bVisible;
            chkRestoreOrigLoc.Visible = bVisible;
        }

        #endregion Backup and restore state
    }
}
