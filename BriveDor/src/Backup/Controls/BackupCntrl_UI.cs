/*
 * Handles the user-interface side of a backup control: pausing, resuming and stopping a running
 * job, resetting the progress display when a job ends, and choosing the backup destination,
 * including mounting shares from a Wi-Fi storage device or a NAS. Pause and stop first write flags
 * into INI profile entries and small text files under the application folders, then send a command
 * through TCPClientWrapper. The fields bPauseBackup, ScheduleBkpRunning and IsLocalBackupCompleted
 * decide which command type goes out. Drive selection runs through ShowDriveBrowseWindow, which
 * hands Wi-Fi and NAS choices to one of two ConnectToWifi overloads, then checks readiness and
 * write access before updating SelectedDrive and reporting the destination over TCP. Methods that
 * can be called off the UI thread re-enter themselves through Invoke.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GarviNix.Utility;
using GarviNix.Utility.TaskBarAnimator;
using Client.Utility;
using UserControls.Utility;
using GarviNix.TCP;
using GarviNix.Wifi;
using NetworkResourceEnumerator;
using GarviNix;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Security.Cryptography;
using UserControls;
using Newtonsoft.Json;
using Microsoft.Win32;
using static GarviNix.Utility.Util;
using System.Management;
using System.Diagnostics.Eventing.Reader;
using System.Management.Automation;
using Backup.Forms;

namespace Backup.Controls
{
    public partial class BackupCntrl : UserControl
    {
        #region PauseResumeClicked

        /// <summary>
        /// Toggles between pause and resume. Each direction writes the pause flags to the profile
        /// first, then sends the TCP command, and finally refreshes the button and stopwatches
        /// through PauseResumeClicked. Any exception is swallowed, so a failed write or send leaves
        /// the display unchanged.
        /// </summary>
        private void pic_PauseResume_Click(object sender, EventArgs e)
        {
            try
            {
                GlobalOperation glb = new GlobalOperation();
                Util objUtil = new Util(glb.sLogPath, glb.sEXEPath);
                string sUserName = "";
                // The user name is read first because the per-user PAUSEBACKUP entry is stored in
                // a folder named after that user.
                objUtil.ReadUserProfile(glb.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);

                // bPauseBackup true means the job is currently paused, so this branch resumes it
                // by writing "0" to the flags before notifying.
                if (bPauseBackup)
                {
                    // The common PAUSEBACKUP_SCH entry is only changed while a scheduled backup
                    // runs, so a manual job leaves it alone.
                    if (ScheduleBkpRunning)
                    {
                        objUtil.WriteUserProfile(glb.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", "0");
                    }
                    objUtil.WriteUserProfile(glb.sAppPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", "0");
                    bPauseBackup = false;
                    // The command type is chosen in priority order: a scheduled backup wins,
                    // otherwise IsLocalBackupCompleted false means a manual backup and true means
                    // a restore. Example: ScheduleBkpRunning false and IsLocalBackupCompleted true
                    // sends PauseType.restore with "0".
                    if (ScheduleBkpRunning)
                    {
                        //Scheduled backup is running by manual/schedule modes
                        TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.schedulebackup, sUserName, "0"));
                    }
                    else if (!IsLocalBackupCompleted)
                    {
                        //Manual Backup is running
                        TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.backup, sUserName, "0"));
                    }
                    else
                    {
                        //Manual Restore is running
                        TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.restore, sUserName, "0"));
                    }
                }
                else
                {
                    // Pause branch: mirrors the resume branch with "1", writing the per-user flag
                    // before the scheduled one, and picks the command type by the same priority.
                    objUtil.WriteUserProfile(glb.sAppPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", "1");
                    if (ScheduleBkpRunning)
                    {
                        objUtil.WriteUserProfile(glb.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", "1");
                    }
                    bPauseBackup = true;

                    if (ScheduleBkpRunning)
                    {
                        //Scheduled backup is running by both manual/schedule modes
                        TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.schedulebackup, sUserName, "1"));
                    }
                    else if (!IsLocalBackupCompleted)
                    {
                        //Manual Backup is running
                        TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.backup, sUserName, "1"));
                    }
                    else
                    {
                        //Manual Restore is running
                        TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.restore, sUserName, "1"));
                    }
                }

                // PauseResumeClicked assigns bPauseBackup again, so it must receive the value that
                // was just toggled above.
                PauseResumeClicked(bPauseBackup);
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        #region Backup stop Clicked

        /// <summary>
        /// Stops the current job. It clears marker files and pause flags, sends the stop command,
        /// hides the progress panel, resets the taskbar status, writes termination markers and
        /// finally resets the display.
        /// </summary>
        private void pic_StopBackup_Click(object sender, EventArgs e)
        {
            GlobalOperation glb = new GlobalOperation();
            try
            {
                // true writes the stop values ("3" to the term files, "0" to the interactive
                // files) and clears both pause flags.
                UpdateBackupFiles(true);

                TCPClientWrapper.Instance.SendMessage(new BkpRestStopCommand(glb.sUsername, true, "1"));
                ShowBackupProgressPanel(false);
                TaskBarHelper.ShowStatus("0");

                // The disk-image termination marker is written only for a cross-platform disk
                // image operation.
                if (bDiskImageRunning == DiskImageOpType.CrossPlatform)
                {
                    objUtil.WriteintoUTF8file(glb.sLogPath, "sch_term_diskimg.txt", "3", true);
                }
                // ScheduleBkpRunning must be tested here, before BackupEnd, because BackupEnd sets
                // it to false.
                if (ScheduleBkpRunning)
                {
                    objUtil.WriteintoUTF8file(glb.sLogPath, SCH_TERM_FILE, "3", true);
                }

                BackupEnd();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
        }
        /// <summary>
        /// Shows either the progress panel or the Backup Now picture, never both. When called from
        /// a worker thread it re-invokes itself on the control's thread.
        /// </summary>
        private void ShowBackupProgressPanel(bool show)
        {
            if (pnl_BkpProgress_BkpCtrl.InvokeRequired)
            {
                this.Invoke((ShowProgressPnl)(() => { this.ShowBackupProgressPanel(show); }));
            }
            else
            {
                if (show)
                {
                    pnl_BkpProgress_BkpCtrl.Show();
                    pictBoxBackupNow.Hide();
                }
                else
                {
                    pnl_BkpProgress_BkpCtrl.Hide();
                    pictBoxBackupNow.Show();
                }
                
            }
        }

        #endregion

        #region BackupEnd
        /// <summary>
        /// Returns every progress element to its idle state so the next run starts clean. Any
        /// exception is swallowed, which can leave the reset half done.
        /// </summary>
        public void BackupEnd()
        {
            try
            {
                // The progress timer is disabled first so a pending tick cannot refill the values
                // cleared below.
                this.timer_BackupProgress.Enabled = false;
                customButton1.Text = "Pause";
                bPauseBackup = false;

                // Show backup time taken in Backup tabs
                bkp_elapsed.Stop();
                // Both stopwatches are reset as well as stopped, so the next run's elapsed time
                // counts from zero instead of adding to this run.
                bkp_elapsed.Reset();

                // Show backup total time taken in Backup tabs
                backupElapsed_Stopwatch.Stop();
                backupElapsed_Stopwatch.Reset();
                backupElapsed_Timer.Stop();
                // StartMillisecond is cleared along with the stopwatches.
                StartMillisecond = 0;
                ShowBackupProgress(false);
                this.prgsbar_LocalBackup.Value = 0;
                this.lblBkpProgressPerc_BkpCtrl.Visible = false;
                this.lblTimeElapsed.Visible = this.lblTimeElapsedVal.Visible = false;
                this.lblTimeLeft.Visible = this.lblTimeLeftVal.Visible = false;
                this.lblBackupeUpFiles.Visible = this.lblRemainingFiles.Visible = false;
                // The file label is set back to the prepare-file-list text it shows at the start
                // of a run.
                strResourceValue = LocalizationUtility.GetLocalizationString("MSG_PREP_FILE_LIST");
                strResourceValue = string.IsNullOrEmpty(strResourceValue) ? LocalizationUtility.GetLocalizationString("MSG_PREP_FILE_LIST") : strResourceValue;
                this.lblFilePathName.Text = strResourceValue;
                // Clearing ScheduleBkpRunning makes later pause clicks choose between the manual
                // backup and restore commands.
                ScheduleBkpRunning = false;
                this.cstbtnDriveBrowse.Enabled = true;
                prgsbar_LocalBackup.ProgressText = string.Empty;
                pnlRoundProgress.Visible = false;
                pictBoxBackupNow.Visible = true;
                lblSystemBackupProgress.Visible = false;
                // The system-progress label is moved back to the pause button's left edge at a top
                // of 62.
                lblSystemBackupProgress.Left = customButton1.Left;
                lblSystemBackupProgress.Top = 62;
                pic_ShowBkPrgs.Tag = true;
            }
            catch { }
        }
        #endregion

        #region backup stop button clicked

        /// <summary>
        /// Only records the flag in bckupstopped and does nothing else.
        /// </summary>
        public void BckupStopped(bool bstopped)
        {
            bckupstopped = bstopped;
        }
        #endregion

        #region Backup Completion
        /// <summary>
        /// Stores the flag that the pause handler reads to choose a command: true sends restore
        /// commands, false sends backup commands.
        /// </summary>
        public void SetBackupEndFlag(bool bState)
        {
            try
            {
                IsLocalBackupCompleted = bState;
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region FormatSize
        /// <summary>
        /// Converts the string through Util.ConvertToType to int64, parses it as a long and formats
        /// the size. Any exception along the way, such as text that is not a number or too large
        /// for a long, returns "0".
        /// </summary>
        private string FormatSize(string bytes)
        {
            try
            {
                return Util.FormatSize(long.Parse(Util.ConvertToType("int64", bytes))).ToString();
            }
            catch
            {
                return ("0");
            }
        }
        #endregion

        #region FormatFileName
        /// <summary>
        /// Prefixes the file name with a localized label chosen by type. "1" gives the full-backup
        /// label and "2" the incremental label; any other value, including null, returns the name
        /// unchanged. Example: ("a.txt", "2") returns the incremental label followed by "a.txt".
        /// </summary>
        private string FormatFileName(string filename, string type)
        {
            switch (type)
            {
                case "1":
                    return (LocalizationUtility.GetLocalizationString("MSG_FULLBKP") + filename);
                case "2":
                    return (LocalizationUtility.GetLocalizationString("MSG_INCRMTLBKP") + filename);
                default:
                    return (filename);
            }
        }
        #endregion

        #region Local Backup path link clicked
        /// <summary>
        /// Opens the backup folder on the selected drive. Nothing happens when the drive path is
        /// empty, and exceptions are swallowed.
        /// </summary>
        private void lbl_LocalBkpPath_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(SelectedDrive.Path))
                {
                    // Example: a Path of "E:" and a portable path of "Data" give "E:\Data".
                    string sBackupPath = string.Format(@"{0}\{1}", SelectedDrive.Path, UserDetails.strPortablePath);
                    DriveInfo drvLocBkp = new DriveInfo(SelectedDrive.Path);
                    // The folder is created only when the drive is ready; an unready drive shows a
                    // message and returns before Process.Start.
                    if (drvLocBkp.IsReady == true)
                    {
                        if (!System.IO.Directory.Exists(sBackupPath))
                        {
                            System.IO.Directory.CreateDirectory(sBackupPath);
                        }
                    }
                    else
                    {
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_LOCALBKP_CANTACESS"));
                        return;
                    }
                    System.Diagnostics.Process.Start(sBackupPath);
                }
            }
            catch
            {

            }
        }
        #endregion

        /// <summary>
        /// Writes the termination and interactive marker files for the current user, then clears
        /// both pause flags and resets the pause button. With bstop true the term files get "3" and
        /// the interactive files "0"; with false they get "0" and "1".
        /// </summary>
        private void UpdateBackupFiles(bool bstop)
        {
            GlobalOperation glb = new GlobalOperation();
            string sUserName = "";

            try
            {
                objUtil.ReadUserProfile(glb.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
                // The term files are keyed by the profile user name read above, and the second
                // interactive file by Util.CurrentUser.
                objUtil.WriteintoUTF8file(glb.sAppPath, "Localbackup_term_" + sUserName + ".txt", bstop ? "3" : "0", true);
                objUtil.WriteintoUTF8file(glb.sAppPath, "InteractiveBackup.txt", bstop ? "0" : "1", true);
                objUtil.WriteintoUTF8file(glb.sAppPath, "backup_term_" + sUserName + ".txt", bstop ? "3" : "0", true);
                objUtil.WriteintoUTF8file(glb.sAppPath, "Localbackup_term_" + sUserName + ".txt", bstop ? "3" : "0", true);
                objUtil.WriteintoUTF8file(glb.sAppPath, "InteractiveBackup_" + Util.CurrentUser(glb.sAppPath) + ".txt", bstop ? "0" : "1", true);
                objUtil.WriteintoUTF8file(glb.sAppPath, "index_term_" + sUserName + ".txt", bstop ? "3" : "0", true);

                objUtil.ReadUserProfile(glb.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
                // Both pause flags are cleared, so a job started later does not begin paused.
                objUtil.WriteUserProfile(glb.sAppPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", "0");
                objUtil.WriteUserProfile(glb.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", "0");
                customButton1.Text = "Pause";
                bPauseBackup = false;
                ShowBackupProgress(false);
            }
            catch { }
        }

        /// <summary>
        /// Shows the used space as "Space used : &lt;quota&gt;", re-invoking itself on the UI
        /// thread when needed. Exceptions are swallowed.
        /// </summary>
        public void SetLocalQuota(string sQuota)
        {
            try
            {
                if (lblSpaceUsed_BkpCtrl.InvokeRequired)
                {
                    this.Invoke((QuotaUpdate)(() =>
                    {
                        this.SetLocalQuota(sQuota);
                    }));
                }
                else
                {
                    lblSpaceUsed_BkpCtrl.Text = string.Format("{0} : {1}", "Space used", sQuota);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Applies a pause state to the display. bPauseBackup is set before the thread check, so
        /// the field changes at once on the calling thread, while the button and stopwatch updates
        /// run on the UI thread.
        /// </summary>
        public void PauseResumeClicked(bool bpause)
        {
            GlobalOperation glb = new GlobalOperation();
            Util objUtil = new Util(glb.sLogPath, glb.sEXEPath);
            bPauseBackup = bpause;
            if (this.InvokeRequired)
            {
                this.Invoke(new PauseDelegate(this.PauseResumeClicked), new object[] { bpause });
                return;
            }
            // Stopping both stopwatches while paused keeps paused time out of the elapsed totals;
            // resuming starts them again from where they stopped.
            if (bPauseBackup)
            {
                customButton1.Text = "Resume";
                bkp_elapsed.Stop();
                backupElapsed_Stopwatch.Stop();
            }
            else
            {
                customButton1.Text = "Pause";
                bkp_elapsed.Start();
                backupElapsed_Stopwatch.Start();
            }
        }

        private void pictVisCue_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Centers the watermark label over the backup-set grid whenever it becomes visible. x is
        /// half the grid width minus half the label width plus 2, and y is half the grid height.
        /// Example: a 400x200 grid and a 100-wide label place it at (152, 100).
        /// </summary>
        private void lbl_WaterMarkLocalBkpset_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.lbl_WaterMarkBkpset_BkpCtrl.Visible)
                {
                    int x = (cstmdtgdBkpSetContent.Width / 2) - (lbl_WaterMarkBkpset_BkpCtrl.Width / 2) + 2;
                    int y = (cstmdtgdBkpSetContent.Height / 2);
                    lbl_WaterMarkBkpset_BkpCtrl.Location = new Point(x, y);
                    lbl_WaterMarkBkpset_BkpCtrl.Anchor = AnchorStyles.Left | AnchorStyles.Right;

                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Opens the local tree view unless the backup set for the current control type is locked.
        /// For any other control type no lock is checked.
        /// </summary>
        private void lbl_WaterMarkLocalBkpset_Click(object sender, EventArgs e)
        {
            try
            {
                if (BackupControlType == Util.BackupControlType.BackupOnlineBackupSet)
                {
                    if (isOnlineBkpSetLocked)
                    {
                        return;
                    }
                }
                else if (BackupControlType == Util.BackupControlType.BackupLocalBackupSet)
                {
                    if (isLocalBkpSetLocked)
                    {
                        return;
                    }
                }
                ShowLocalTreeView();
            }
            catch
            {

            }
        }

        private void timer_Demo_Tick(object sender, EventArgs e)
        {


        }
        /// <summary>
        /// Raises OnBackupSetControlClicked only when it has a subscriber; exceptions from handlers
        /// are swallowed.
        /// </summary>
        private void Panels_Click(object sender, EventArgs e)
        {
            try
            {
                if (OnBackupSetControlClicked != null)
                {
                    OnBackupSetControlClicked();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Raises RefreshQuotaClicked; a handler exception is written to the trace with its
        /// message.
        /// </summary>
        private void pic_RefreshSpace_Click(object sender, EventArgs e)
        {
            try
            {
                if (RefreshQuotaClicked != null)
                {
                    RefreshQuotaClicked();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("LocalBackup.pic_RefreshSpace_Click: " + ex.Message);
            }
        }

        /// <summary>
        /// Raises HandleServiceStopped and returns when the service is stopped, so the restore tab
        /// opens only while the service runs.
        /// </summary>
        private void btnRestore_Click(object sender, EventArgs e)
        {

            if (Util.IsServiceStopped())
            {
                if (HandleServiceStopped != null)
                {
                    HandleServiceStopped(this, new EventArgs());
                }
                return;
            }

            if ((ShowRestoreTabLocal != null))
            {
                // The restore tab event is raised with null event arguments.
                ShowRestoreTabLocal(this, null);
            }

        }

        /// <summary>
        /// Mounts a share from the Wi-Fi device the machine is currently connected to and returns a
        /// drive for it, or null. The wifidevice argument is replaced by the current connection,
        /// and null is returned when there is none.
        /// </summary>
        private DriveDetails ConnectToWifi(WifiDetails wifidevice, DriveDetails drivedetails)
        {
            string sServerIP = string.Empty;
            WifiDetails ConnectedWifiDevice = wifidevice;
            ConnectedWifiDevice = WifiManager.Instance.GetConnectedWifiDetails();
            if (ConnectedWifiDevice == null)
            {
                return null;
            }

            // The server path is the UNC form of the gateway address, so the share is reached
            // through the router the PC is connected to.
            sServerIP = @"\\" + ConnectedWifiDevice.GatewayIP;
            bool bConnectSuccess = false;
            bool bMultiSelect = false;
            List<string> lstRemoteFolder = new List<string>();
            string sMountedDrive = string.Empty;
            string sRemoteFolder = string.Empty;
            string sUserName = string.Empty;
            string sPassword = string.Empty;
            MapDetails savedWifiDetails = objUtil.GetWifiDetails();

            // The first attempt authenticates with empty credentials.
            var iRetStatus = WifiManager.Instance.AuthenicateWifiDevice(sServerIP, sUserName, sPassword, out lstRemoteFolder);

            // On already-connected or wrong-credential results, authentication is retried with the
            // saved user name and password when the saved entry's LocalPath matches this SSID.
            // Otherwise it retries as "admin" with an empty password.
            if (ConnectionStatus.ALREADY_CONNECTED == iRetStatus || ConnectionStatus.WRONG_USERNAME_OR_PASSWORD == iRetStatus)
            {
                /* Retrieving the Username and Password of the connected wifi device */
                if (savedWifiDetails != null && savedWifiDetails.LocalPath.Equals(ConnectedWifiDevice.SSID, StringComparison.InvariantCultureIgnoreCase))
                {
                    sUserName = savedWifiDetails.UserName;
                    sPassword = savedWifiDetails.Password;
                }
                else sUserName = "admin";
                iRetStatus = WifiManager.Instance.AuthenicateWifiDevice(sServerIP, sUserName, sPassword, out lstRemoteFolder);
            }

            switch (iRetStatus)
            {
                case ConnectionStatus.SUCCESS:
                    // With exactly one shared folder, the last free drive letter is chosen
                    // automatically. Example: free letters D..Z give "Z:". With several folders,
                    // sMountedDrive stays empty here.
                    if (lstRemoteFolder.Count > 0)
                    {
                        if (lstRemoteFolder.Count == 1) //If only one shared folder exist,mount it automatically as IDXX drive
                        {
                            List<Char> lstFreeDriveLetters = Util.GetFreeDriveLetters();
                            sMountedDrive = lstFreeDriveLetters[lstFreeDriveLetters.Count - 1].ToString() + ":";
                            sRemoteFolder = lstRemoteFolder[0];
                        }
                        // Tries each folder in turn and stops at the first one whose mount result
                        // matches a case below. Results with no matching case move on to the next
                        // folder.
                        foreach (string s in lstRemoteFolder)
                        {
                            bool bBreak = false;
                            var iRetStatus1 = WifiManager.Instance.MountWifiDevice(sMountedDrive, s, sUserName, sPassword);

                            // The same credential fallback as above applies; the mount is then
                            // issued again and that second result decides the outcome.
                            if (ConnectionStatus.ALREADY_CONNECTED == iRetStatus1 || ConnectionStatus.WRONG_USERNAME_OR_PASSWORD == iRetStatus1)
                            {
                                /* Retrieving the Username and Password of the connected wifi device */
                                if (savedWifiDetails != null && savedWifiDetails.LocalPath.Equals(ConnectedWifiDevice.SSID, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    sUserName = savedWifiDetails.UserName;
                                    sPassword = savedWifiDetails.Password;
                                }
                                else sUserName = "admin";
                            }
                            iRetStatus1 = WifiManager.Instance.MountWifiDevice(sMountedDrive, s, sUserName, sPassword);
                            // Already-connected or wrong-credential results ask the user for login
                            // details. Success or already-mapped results set multi-select only
                            // when there is more than one folder.
                            switch (iRetStatus1)
                            {
                                case ConnectionStatus.ALREADY_CONNECTED:
                                case ConnectionStatus.WRONG_USERNAME_OR_PASSWORD:
                                    {
                                        bConnectSuccess = true;
                                        bBreak = true;
                                    }
                                    break;
                                case ConnectionStatus.SUCCESS:
                                case ConnectionStatus.ALREADY_MAPPED:
                                    {
                                        if (lstRemoteFolder.Count > 1)
                                        {
                                            bMultiSelect = true;
                                        }
                                        bBreak = true;
                                    }
                                    break;
                            }
                            if (bBreak)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // A device that authenticates but lists no folders still gets the login
                        // dialog.
                        bConnectSuccess = true;
                    }

                    break;
                case ConnectionStatus.ALREADY_CONNECTED:
                case ConnectionStatus.WRONG_USERNAME_OR_PASSWORD:
                    bConnectSuccess = true;
                    break;
                case ConnectionStatus.NOT_A_STORAGE_DEVICE:
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_WIFI_NOT_A_STORAGE"));
                    break;
                case ConnectionStatus.CANNOT_ACCESS:
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_WIFI_CANNOT_ACCESS"));
                    break;
                case ConnectionStatus.FAILED:
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_WIFI_CONNECT_ERROR"));
                    break;
            }
            // The WifiLogin dialog runs when credentials are needed or a folder must be picked,
            // and its drive, path and credentials replace the automatic ones. Cancel returns null.
            // A single folder that mounted cleanly sets neither flag, so no dialog is shown.
            if (bConnectSuccess ||bMultiSelect)
            {
                WifiLogin objWifiLogin = new WifiLogin(sServerIP, bMultiSelect,lstRemoteFolder);
                objWifiLogin.UserName = sUserName;
                objWifiLogin.Password = sPassword;
                if (objWifiLogin.ShowDialog() == DialogResult.OK)
                {
                    sMountedDrive = objWifiLogin.MappedDrive;
                    sRemoteFolder = objWifiLogin.RemotePath;
                    sUserName = objWifiLogin.UserName;
                    sPassword = objWifiLogin.Password;
                }
                else
                {
                    return null;
                }
            }

            // An empty drive here means nothing was mounted, such as after an error message, so
            // null is returned.
            if (string.IsNullOrEmpty(sMountedDrive))
            {
                return null;
            }

            // The mapping is saved under the drive letter. LocalPath is then overwritten with the
            // SSID and saved as the Wi-Fi details, which is the field the SSID comparison above
            // reads on the next connection.
            MapDetails objMapDetails = new MapDetails();
            objMapDetails.Autenticate = 1;
            objMapDetails.LocalPath = sMountedDrive[0].ToString() + ":";
            objMapDetails.RemotePath = sRemoteFolder;
            objMapDetails.UserName = sUserName;
            objMapDetails.Password = sPassword;
            objUtil.SaveMapDriveDetails(objMapDetails);
            if (ConnectedWifiDevice != null)
            {
                objMapDetails.LocalPath = ConnectedWifiDevice.SSID;
                objUtil.SaveWifiDetails(objMapDetails);
            }
            // Example: the display name "Router" with drive "Z:" returns "Router [Z]" with path
            // "Z:".
            return new DriveDetails((string.Format("{0} [{1}]", drivedetails.DisplayName, sMountedDrive[0].ToString())), sMountedDrive, DriveConnectionType.WifiFileSharingDevice);

        }

        /// <summary>
        /// NAS variant of ConnectToWifi. The server is drivedetails.Path, saved credentials are
        /// matched by DisplayName, and shares already mapped to other drives are disconnected
        /// before they are mounted again.
        /// </summary>
        private DriveDetails ConnectToWifi(DriveDetails drivedetails, Dictionary<string, string> dictMappedPaths)
        {
            string sServerIP = string.Empty;
            sServerIP = drivedetails.Path;
            bool bConnectSuccess = false;
            bool bMultiSelect = false;
            List<string> lstRemoteFolder = new List<string>();
            string sMountedDrive = string.Empty;
            string sRemoteFolder = string.Empty;
            string sUserName = string.Empty;
            string sPassword = string.Empty;
            int iCount = 0;
            MapDetails savedWifiDetails = objUtil.GetWifiDetails();

            var iRetStatus = WifiManager.Instance.AuthenicateWifiDevice(sServerIP, "", "", out lstRemoteFolder);

            if (ConnectionStatus.ALREADY_CONNECTED == iRetStatus || ConnectionStatus.WRONG_USERNAME_OR_PASSWORD == iRetStatus)
            {
                if (savedWifiDetails != null && savedWifiDetails.LocalPath.Equals(drivedetails.DisplayName, StringComparison.InvariantCultureIgnoreCase))
                {
                    sUserName = savedWifiDetails.UserName;
                    sPassword = savedWifiDetails.Password;
                }
                else sUserName = "admin";
                // On the retry, ConnectToWifiDevice runs before authenticating again; its result
                // is replaced by the authentication result.
                iRetStatus = WifiManager.Instance.ConnectToWifiDevice(sServerIP);
                iRetStatus = WifiManager.Instance.AuthenicateWifiDevice(sServerIP, sUserName, sPassword, out lstRemoteFolder);
            }
            switch (iRetStatus)
            {
                case ConnectionStatus.SUCCESS:
                    if (lstRemoteFolder.Count > 0)
                    {
                       
                            //If only one shared folder exist,mount it automatically as IDXX drive
                            List<Char> lstFreeDriveLetters = Util.GetFreeDriveLetters();
                            // sRemoteFolder starts as the first folder, while the drive letter is
                            // picked per folder inside the loop.
                            sRemoteFolder = lstRemoteFolder[0];
                        
                          
                        // The wait cursor is restored to default before the empty-drive return and
                        // at the normal end.
                        this.Cursor = Cursors.WaitCursor;
                        
                        foreach (string s in lstRemoteFolder)
                        {
                            
                            bool bBreak = false;
                            // Each attempt takes the next free letter counting back from the end.
                            // Example: with free letters ending X, Y, Z, the first folder tries
                            // "Z:" and the second "Y:".
                            iCount += 1;
                            sMountedDrive = lstFreeDriveLetters[lstFreeDriveLetters.Count - iCount].ToString() + ":";
                            // dictMappedPaths maps drive to share path. When this share is already
                            // mapped, that drive and its share connection are closed first so it
                            // can be mounted on the new letter.
                            if(dictMappedPaths.Values.Any(item=> item == s))
                            {
                                NetResourceEnum objNeten = new NetResourceEnum();
                                objNeten.DisconnectMappedDrive(dictMappedPaths.Where(item => item.Value == s).First().Key);
                                objNeten.CloseSharedPathConnection(dictMappedPaths.Where(item => item.Value == s).First().Value);
                            }
                            var iRetStatus1 = WifiManager.Instance.MountWifiDevice(sMountedDrive, s, sUserName, sPassword);

                            // Only a credential-related result leads to a second mount, here with
                            // the saved or "admin" credentials.
                            if (ConnectionStatus.ALREADY_CONNECTED == iRetStatus1 || ConnectionStatus.WRONG_USERNAME_OR_PASSWORD == iRetStatus1)
                            {
                                if (savedWifiDetails != null && savedWifiDetails.LocalPath.Equals(drivedetails.DisplayName, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    sUserName = savedWifiDetails.UserName;
                                    sPassword = savedWifiDetails.Password;
                                }
                                else sUserName = "admin";
                                iRetStatus1 = WifiManager.Instance.MountWifiDevice(sMountedDrive, s, sUserName, sPassword);
                            }
                            switch (iRetStatus1)
                            {
                                case ConnectionStatus.ALREADY_CONNECTED:
                                case ConnectionStatus.WRONG_USERNAME_OR_PASSWORD:
                                    {
                                        bConnectSuccess = true;
                                        bBreak = true;
                                    }
                                    break;
                                case ConnectionStatus.SUCCESS:
                                case ConnectionStatus.ALREADY_MAPPED:
                                    {
                                        if (lstRemoteFolder.Count > 1)
                                        {
                                            bMultiSelect = true;
                                        }
                                        bBreak = true;
                                    }
                                    break;
                            }
                            if (bBreak)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        bConnectSuccess = true;
                    }

                    break;
                case ConnectionStatus.ALREADY_CONNECTED:
                case ConnectionStatus.WRONG_USERNAME_OR_PASSWORD:
                    bConnectSuccess = true;
                    break;
                case ConnectionStatus.NOT_A_STORAGE_DEVICE:
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_WIFI_NOT_A_STORAGE"));
                    break;
                case ConnectionStatus.CANNOT_ACCESS:
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_WIFI_CANNOT_ACCESS"));
                    break;
                case ConnectionStatus.FAILED:
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_WIFI_CONNECT_ERROR"));
                    break;
            }
            if (bConnectSuccess || bMultiSelect)
            {
                WifiLogin objWifiLogin = new WifiLogin(sServerIP, bMultiSelect, lstRemoteFolder);
                objWifiLogin.UserName = sUserName;
                objWifiLogin.Password = sPassword;
                if (objWifiLogin.ShowDialog() == DialogResult.OK)
                {
                    sMountedDrive = objWifiLogin.MappedDrive;
                    sRemoteFolder = objWifiLogin.RemotePath;
                    sUserName = objWifiLogin.UserName;
                    sPassword = objWifiLogin.Password;
                }
                else
                {
                    return null;
                }
            }

            if (string.IsNullOrEmpty(sMountedDrive))
            {
                this.Cursor = Cursors.Default;
                return null;
            }

            MapDetails objMapDetails = new MapDetails();
            objMapDetails.Autenticate = 1;
            objMapDetails.LocalPath = sMountedDrive[0].ToString() + ":";
            objMapDetails.RemotePath = sRemoteFolder;
            objMapDetails.UserName = sUserName;
            objMapDetails.Password = sPassword;
            objUtil.SaveMapDriveDetails(objMapDetails);
            // Before the Wi-Fi details are saved, LocalPath is set to the NAS display name so the
            // DisplayName comparison above matches this device next time.
            objMapDetails.LocalPath = drivedetails.DisplayName;
            objUtil.SaveWifiDetails(objMapDetails);
            this.Cursor = Cursors.Default;
            return new DriveDetails((string.Format("{0} [{1}]", drivedetails.DisplayName, sMountedDrive[0].ToString())), sMountedDrive, DriveConnectionType.WifiFileSharingDevice);

        }

        public void AlignCtrls()
        {
        }

        private void cstbtnDriveBrowse_Click(object sender, EventArgs e)
        {
            ShowDriveBrowseWindow();
        }

        public void UpdateLocalBackupLocation(string location)
        {
            // Only the text box changes here; SelectedDrive and the quota are left untouched.
            txtBackupLocation.Text = location;
        }
        /// <summary>
        /// Method used only for Updating backup location from Restore method
        /// </summary>
        public void UpdateLocalBackupLocationFromRestore(string drive)
        {
            string displayName = "";
            DriveConnectionType driveConnectionType = DriveConnectionType.InternalHardDisk;
            txtBackupLocation.Text = drive;
            // Maps the drive type to a display name and connection type. Types other than fixed,
            // network and removable keep an empty name and InternalHardDisk.
            DriveInfo drvLocBkp = new DriveInfo(drive);
            switch (drvLocBkp.DriveType)
            {
                case DriveType.Fixed:
                    displayName = "Local Disk";
                    driveConnectionType = DriveConnectionType.InternalHardDisk;
                    break;
                case DriveType.Network:
                    displayName = "NetworkDrive";
                    driveConnectionType = DriveConnectionType.UncPath;
                    break;
                case DriveType.Removable:
                    displayName = "RemovableDisk";
                    driveConnectionType = DriveConnectionType.RemovableDisk;
                    break;
            }
            // The path is built as drive + ":", so drive is expected to be a bare letter. Example:
            // "E" on a fixed disk gives "Local Disk [E]" with path "E:".
            SelectedDrive = new DriveDetails(string.Format("{0} [{1}]", displayName, drive), drive + ":", driveConnectionType);
            // The quota is read on a separate thread, and SelectedDriveChanged is raised without
            // waiting for it to finish.
            Thread t = new System.Threading.Thread(new ThreadStart(GetPortableQuato));
            t.Start();
            if (SelectedDriveChanged != null)
            {
                SelectedDriveChanged();
            }
        }
        /// <summary>
        /// Lets the user pick a destination and applies it. Returns false on cancel, an unready
        /// drive or no write access. Otherwise it returns true, even when no drive was chosen or a
        /// connection returned null.
        /// </summary>
        private bool ShowDriveBrowseWindow()
        {
            DriveBrowse objDriveBrowse = new DriveBrowse();
            DriveDetails SelectedDriveBrowse = null;
            if (objDriveBrowse.ShowDialog() == DialogResult.OK)
            {
                // NetworkDrivesList drives are mapped to their share paths for the NAS overload; a
                // repeated drive name would make Add throw.
                Dictionary<string,string> dictMappedPaths = new Dictionary<string,string>();
                foreach(string item in objDriveBrowse.NetworkDrivesList)
                {
                     dictMappedPaths.Add(item, NetworkResourceEnumerator.NetResourceEnum.GetNetworkSharePathofDrive(item));
                    
                }
                if (objDriveBrowse.SelectedDrive != null)
                {
                    WifiDetails ConnectedWifiDevice = objDriveBrowse.WifiDevice;
                    // Wi-Fi devices and NAS entries are mounted through the two ConnectToWifi
                    // overloads; any other type is used as chosen.
                    if (objDriveBrowse.SelectedDrive.DriveConnectionType == DriveConnectionType.WifiDevice)
                    {
                        SelectedDriveBrowse = ConnectToWifi(ConnectedWifiDevice, objDriveBrowse.SelectedDrive);
                    }
                    else if (objDriveBrowse.SelectedDrive.DriveConnectionType == DriveConnectionType.NAS)
                    {
                        SelectedDriveBrowse = ConnectToWifi(objDriveBrowse.SelectedDrive,dictMappedPaths);
                    }
                    else
                    {
                        SelectedDriveBrowse = objDriveBrowse.SelectedDrive;
                    }

                }
                if (SelectedDriveBrowse != null)
                {
                    // A drive that is not ready is rejected with a message that uses the display
                    // name; the Wi-Fi share type gets its own message.
                    DriveInfo winShareDrive = new DriveInfo(SelectedDriveBrowse.Path);
                    if (!winShareDrive.IsReady)
                    {
                        if (SelectedDriveBrowse.DriveConnectionType == DriveConnectionType.WifiFileSharingDevice)
                        {
                            MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SELECT_WIFI_NOT_CONNECTED"), SelectedDriveBrowse.DisplayName), "", MessageBoxFormButtons.Ok);
                        }
                        else
                        {
                            MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SELECT_DRIVE_NOT_CONNECTED"), SelectedDriveBrowse.DisplayName), "", MessageBoxFormButtons.Ok);
                        }
                        return false;
                    }
                    // Write access is tested on the portable folder of the chosen drive. .Result
                    // waits for the check to finish before continuing.
                    if (!objUtil.ChkforWriteAccess_Folder(SelectedDriveBrowse.Path + "\\" + UserDetails.strPortablePath + "\\", true).Result)
                    {
                        if (SelectedDriveBrowse.DriveConnectionType == DriveConnectionType.WifiFileSharingDevice)
                        {
                            displaydrivename = SelectedDriveBrowse.DisplayName;

                        }
                        else
                        {
                            // For a non-Wi-Fi drive the name shown is the path with trailing
                            // backslashes and colons removed, e.g. "E:\" becomes "E".
                            displaydrivename = SelectedDriveBrowse.Path.TrimEnd(new char[] { '\\', ':' });
                        }
                        MessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_PERMISSONDENIED"), displaydrivename), "", MessageBoxFormButtons.Ok);
                        return false;
                    }
                    // SelectedDrive changes only when the display name differs, ignoring case.
                    // Choosing the same drive again keeps the old object and skips the quota
                    // refresh and change event.
                    if (SelectedDrive == null || string.Compare(SelectedDrive.DisplayName, SelectedDriveBrowse.DisplayName, true) != 0)
                    {
                        SelectedDrive = SelectedDriveBrowse;
                        Thread t = new System.Threading.Thread(new ThreadStart(GetPortableQuato));
                        t.Start();
                        if (SelectedDriveChanged != null)
                        {
                            SelectedDriveChanged();
                        }
                    }
                    if (SelectedDriveBrowse != null)
                    {
                        string DestDrive = string.Empty;
                        // The destination sent over TCP is the display name for a Wi-Fi share and
                        // the trimmed drive letter otherwise. It is marked as not
                        // profile-specific.
                        if (SelectedDrive.DriveConnectionType == DriveConnectionType.WifiFileSharingDevice)
                        {
                            DestDrive = SelectedDriveBrowse.DisplayName;
                        }
                        else
                        {
                            DestDrive = SelectedDriveBrowse.Path.TrimEnd(new char[] { '\\', ':' });
                        }
                        TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.BACKUP_DESTDRIVE, DestDrive) { IsProfileSpecific = false });
                    }

                }
                return true;
            }
            return false;
        }
    }
}
