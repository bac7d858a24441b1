/*
 * Drives the disk-image backup progress view: it maps progress records onto the progress panel's
 * bar, labels and elapsed-time clock, and sends pause, resume and stop requests to the backup
 * service over the TCP client. Pause state lives in both the bPauseBackup field and two INI keys,
 * so every path that changes one also writes or reads the other. A placeholder 50% view is shown
 * while the file list is prepared, with timer_BackupProgress running. The first real progress
 * record turns that timer off. The elapsed stopwatch runs during a backup, stops while paused, and
 * is reset whenever a backup is stopped.
 */
#region Using Namespace
using GarviNix.Utility;
using GarviNix.Utility.TaskBarAnimator;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Threading;
using GarviNix.TCP;
using System.IO;
using Backup.Utility;
using Client.Utility;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Win32;
using System.Drawing;
using System.Drawing.Drawing2D;
using UserControls.Utility;

#endregion

namespace Backup.Controls
{
    public partial class DiskImageControl : UserControl
    {
        /// <summary>
        /// Shared helper for profile reads and writes, marker files and tracing; several handlers
        /// below build their own local Util instead.
        /// </summary>
        private Util objUtil = new Util();
        GlobalOperation GlobalOp = new GlobalOperation();
        /// <summary>
        /// UI context used with Send so the elapsed-time label is updated synchronously on the UI
        /// thread.
        /// </summary>
        System.Threading.SynchronizationContext uicontext;
        /// <summary>
        /// Static, so every DiskImageControl instance appends to and sees the same list of UNC
        /// paths.
        /// </summary>
        public static List<string> NewUNCList = new List<string>();
        /// <summary>
        /// Kind of disk-image operation in progress; Instance_ServerStopped resets it to None.
        /// </summary>
        private DiskImageOpType bdiskimagerunning = DiskImageOpType.None;
        /// <summary>
        /// Offset in milliseconds added to the stopwatch reading; for example 60000 plus 5000
        /// elapsed displays 00:01:05.
        /// </summary>
        public long StartMillisecond = 0;

        private System.Timers.Timer backupElapsed_Timer;
        private System.Diagnostics.Stopwatch backupElapsed_Stopwatch;

        /// <summary>
        /// Mirrors the PAUSEBACKUP INI keys: true while paused, and it decides whether the pause
        /// button resumes or pauses.
        /// </summary>
        public bool bPauseBackup = false;
        
        /// <summary>
        /// to show / hide menu items according to the tab loaded
        /// </summary>
        public bool BackupTab { get; set; }
        public bool BackupHDDTab { get; set; }

        public static string strNewUNC { get; set; }

        /// <summary>
        /// Chooses the stop path in pic_StopBackup_Click: true delegates to pictBkpstop_Click,
        /// false stops through the TCP service.
        /// </summary>
        bool islocalbackup = false;
        /// <summary>
        /// Chooses the PauseCommand type: Backup_Local when true, Backup_file when false.
        /// </summary>
        bool islocalprogress = false;

        /// <summary>
        /// Folder, file and key-name parts passed to ReadUserProfile, WriteUserProfile and
        /// WriteintoUTF8file.
        /// </summary>
        string IBWINIDRIVEINI, IBWINSERVERINI, ELMERAIDRIVE, IBCOMMON, SCH_TERM_FILE;
        bool showresult = false;
        /// <summary>
        /// Check proper radio button
        /// </summary>
        /// <param name="strCurrBkpSetName"></param>
        private void CheckProperRadioButton(string strCurrBkpSetName)
        {
            try
            {
                // Backup-set names ending in "[local]" (case-insensitive) select the local radio
                // button and load its encryption switch; any other name selects online backup.
                if (strCurrBkpSetName.Trim().ToLowerInvariant().EndsWith("[local]"))
                {
                    rbLocalBkp.Checked = true;
                    string encrypt = string.Empty;
                    string key = string.Empty;
                    // Only the exact set name IDSystemImageBkset[Local] reads
                    // DiskImageHDDLocalEnc; every other local set reads DiskImageLocalEnc.
                    key = strCurrBkpSetName.Trim().ToLower() == "IDSystemImageBkset[Local]".ToLower() ? "DiskImageHDDLocalEnc" : "DiskImageLocalEnc";
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, key, ref encrypt);
                    // Only a stored "1" turns encryption on. An empty or missing value shows the
                    // switch off with combo index 0.
                    if (encrypt.Trim() == "1")
                    {
                        // AccessibleName carries the switch state that ShowDummyProgress later
                        // tests against "on".
                        pictEncryptLocalBackup.AccessibleName = "on";
                        pictEncryptLocalBackup.Image = global::Backup.Properties.Resources.ideDisk_switch_on;
                        cmbLocalEncrypt.SelectedIndex = 1;
                    }
                    else
                    {
                        pictEncryptLocalBackup.AccessibleName = "off";
                        pictEncryptLocalBackup.Image = global::Backup.Properties.Resources.ideDisk_switch_off;
                        cmbLocalEncrypt.SelectedIndex = 0;
                    }
                }
                else
                {
                    rbOnlineBkp.Checked = true;
                }
            }
            catch { }
        }

        /// <summary>
        /// UpdateBackupProgress
        /// </summary>
        /// <param name="attribs"></param>
        private void UpdateBackupProgressBar(AttributeDetails attribs, bool isinteractivelocal)
        {
            try
            {
                // The first real progress record replaces whatever destination or options panel is
                // showing with the progress panel.
                if (!pnlProgress.Visible)
                {
                    pnlProgress.BringToFront();
                    pnlProgress.Visible = true;
                    pnlDestinationDrive.Visible = pnlBackupOptions1.Visible = false;
                }

                // If the placeholder progress from ShowDummyProgress is still running, stop its
                // timer and zero the bar so real values take over.
                if (timer_BackupProgress.Enabled)
                {
                    progressBarBkp.Value = 0;
                    timer_BackupProgress.Enabled = false;
                    lblTimeElapsed.Text = LocalizationUtility.GetLocalizedMessage("MSG_TIME_ELAPSED");
                }
                if (!string.IsNullOrEmpty(attribs.fName))
                {
                    string sFileName = string.Empty;

                    if (!string.IsNullOrWhiteSpace(attribs.fBackUpsetName))
                    {
                        // The final machine-backup metadata message is shown verbatim, with no
                        // size suffix or backup-type prefix.
                        if ((attribs.fBackUpsetName.Trim().ToLowerInvariant() == "IDMachineBkset".ToLowerInvariant() ||
                               attribs.fBackUpsetName.Trim().ToLowerInvariant() == "IDMachineBkset[Local]".ToLowerInvariant()) && attribs.fName.Trim() == "Uploading final Machine Backup metadata...")
                        {
                            sFileName = "Uploading final Machine Backup metadata...";
                        }
                        else
                        {
                            // Other entries show name plus formatted size in brackets, prefixed by
                            // full or incremental wording from FormatFileName.
                            sFileName = FormatFileName(attribs.fName + "    [" + FormatSize(attribs.fSize) + "]", attribs.fType);
                        }
                    }
                    else
                    {
                        sFileName = FormatFileName(attribs.fName + "    [" + FormatSize(attribs.fSize) + "]", attribs.fType);
                    }
                    lblDiskImgFilePath.Visible = true;
                    lblDiskImgFilePath.Text = sFileName;
                }

                if (isinteractivelocal)
                {
                    lblDiskImgBkpProg.Text = "Local backup completed. Encryption is in progress...";
                }
                else
                {
                    lblDiskImgBkpProg.Text = "Local backup completed. Cloud backup in progress...";

                }

                if (!string.IsNullOrEmpty(attribs.fTotpercentage))
                {
                    lblBkpProgressPerc_BkpCtrl.Visible = true;
                    progressBarBkp.Visible = true;
                    // The reported percentage fills only the upper half of the bar, with integer
                    // division: "40" gives 70 and "41" also gives 70. A non-integer string throws,
                    // and the outer catch skips every remaining label update.
                    string toadd = (50 + int.Parse(attribs.fTotpercentage) / 2).ToString();
                    // The label is rewritten and repositioned beside the bar only when its text
                    // changes.
                    if (toadd + "%" != lblBkpProgressPerc_BkpCtrl.Text)
                    {
                        lblBkpProgressPerc_BkpCtrl.Text = toadd + "%";
                        lblBkpProgressPerc_BkpCtrl.Left = progressBarBkp.Right + 15;
                    }
                    progressBarBkp.Value = (int)Convert.ToDouble(toadd);
                }
                else
                {
                    lblBkpProgressPerc_BkpCtrl.Visible = false;
                }
                if (!string.IsNullOrEmpty(attribs.fTotleft))
                {
                    lblTimeRemaining.Visible = lblTimeRemaining_Val.Visible = true;
                    lblTimeRemaining_Val.Text = attribs.fTotleft;
                    lblTimeElapsed.Visible = lblTimeElapsed_Val.Visible = true;
                    flow_DiskImgProg_TimeElapsed.Visible = flow_DiskImgProg_TimeEstimated.Visible = true;
                    // Elapsed time is the stored offset plus the stopwatch, which is paused while
                    // the backup is paused.
                    TimeSpan ts = TimeSpan.FromMilliseconds(StartMillisecond + backupElapsed_Stopwatch.ElapsedMilliseconds);
                    var ElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
                    // Send blocks until the UI context has run the label assignment.
                    uicontext.Send(x =>
                    {
                        lblTimeElapsed_Val.Text = ElapsedTime;
                    }, null);
                }
                else
                {
                    lblTimeRemaining.Visible = lblTimeRemaining_Val.Visible = false;
                }
                // Remaining bytes are fTottrfrate minus the cumulative size already sent;
                // Convert.ToInt64 throws on an empty string, which skips both file-count labels.
                long remsize = (Convert.ToInt64(attribs.fTottrfrate) - Convert.ToInt64(attribs.fCumSize));
                flow_DiskImgProg_CompletedFiles.Visible = flow_DiskImgProg_RemainingFiles.Visible = true;
                lblCompletedFiles.Text = "Completed files: " + Convert.ToString(attribs.fBackedupFilesCount) + " (" + FormatSize(attribs.fCumSize) + ")";
                // Math.Abs shows a negative remaining count as a positive number.
                lblRemainingFiles.Text = "Remaining files: " + Convert.ToString(Math.Abs(attribs.fRemainingFilesCount)) + " (" + FormatSize(Convert.ToString(remsize)) + ")";
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Format the filesize.
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private string FormatSize(string bytes)
        {
            try
            {
                // Util.ConvertToType normalises the string before Int64.Parse. Any failure in
                // parsing or formatting yields "0" instead of an exception.
                return Util.FormatSize(Int64.Parse(Util.ConvertToType("int64", bytes))).ToString();
            }
            catch
            {
                return "0";
            }
        }

        /// <summary>
        /// Format the filename
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private string FormatFileName(string filename, string type)
        {
            try
            {
                // Backup type "1" gets the localized full-backup prefix and "2" the incremental
                // prefix. Any other value, including null, returns the name unchanged.
                switch (type)
                {
                    case "1":
                        return LocalizationUtility.GetLocalizationString("MSG_FULLBKP") + filename;
                    case "2":
                        return LocalizationUtility.GetLocalizationString("MSG_INCRMTLBKP") + filename;
                    default:
                        return filename;
                }
            }
            catch
            {
                return filename;
            }
        }

        /// <summary>
        /// Shows a fixed 50% progress view while the file list is prepared, or, for strdata "stop",
        /// tears the view down and restores the options panels. Other content and strdata
        /// combinations do nothing.
        /// </summary>
        private void ShowDummyProgress(string content, string strdata, bool isinteractivelocal)
        {
            try
            {
                if (content == "MSG_PREP_FILE_LIST" || strdata == "stop")
                {
                    pnlProgress.BringToFront();
                    pnlProgress.Visible = true;
                    pnlDestinationDrive.Visible = pnlBackupOptions1.Visible = false;
                    lblTimeElapsed.Visible = lblTimeElapsed_Val.Visible = true;
                    flow_DiskImgProg_TimeElapsed.Visible = true;
                    lblTimeRemaining.Visible = lblTimeRemaining_Val.Visible = false;
                    flow_DiskImgProg_CompletedFiles.Visible = flow_DiskImgProg_RemainingFiles.Visible = false;
                    btnStop.Visible = true;
                    // Aligns the stop button with the elapsed-time row, 3 pixels higher.
                    btnStop.Top = flow_DiskImgProg_TimeElapsed.Top - 3;
                    string message = LocalizationUtility.GetLocalizationString(content);

                    lblDiskImgFilePath.Text = "";
                    lblDiskImgFilePath.Visible = true;
                    pictpauseresume.Visible = false;
                    lblBkpProgressPerc_BkpCtrl.Text = "50%";
                    lblBkpProgressPerc_BkpCtrl.Visible = true;

                    if (isinteractivelocal)
                    {
                        lblDiskImgBkpProg.Text = "Local backup completed. Encryption is in progress...";
                    }
                    else
                    {
                        lblDiskImgBkpProg.Text = "Local backup completed. Cloud backup in progress...";
                    }
                    lblDiskImgBkpProg.Visible = true;
                    lblDiskImgBkpProg.BringToFront();
                    progressBarBkp.Visible = true;
                    // The bar starts at 50 because the local phase is complete.
                    // UpdateBackupProgressBar then maps real percentages into the 50–100 range.
                    progressBarBkp.Value = 50;
                    // This timer marks placeholder mode. UpdateBackupProgressBar checks it to know
                    // the bar must be reset on the first real record.
                    timer_BackupProgress.Enabled = true;

                    // The stop case first builds the full progress view above and then hides it
                    // again, so both inputs share that setup.
                    if (strdata == "stop")
                    {
                        pnlProgress.Visible = false;
                        // Options panels are restored only on the backup tabs. Online backup shows
                        // backup options; local backup shows the destination drive according to
                        // the encryption switch.
                        if (BackupTab || BackupHDDTab)
                        {
                            if (rbOnlineBkp.Checked)
                            {
                                pnlBackupOptions1.Visible = true;
                                pnlDestinationDrive.Visible = false;
                            }
                            else if (rbLocalBkp.Checked)
                            {
                                if (pictEncryptLocalBackup.AccessibleName == "on")
                                {
                                    if (pnlProgress.Visible)
                                    {
                                        pnlDestinationDrive.Visible = false;
                                    }
                                    else
                                    {
                                        pnlDestinationDrive.Visible = true;
                                    }
                                }
                                else
                                {
                                    pnlDestinationDrive.Visible = false;
                                }
                            }
                        }
                        // Clears the pause state and icon so the next backup starts unpaused.
                        bPauseBackup = false;
                        pictpauseresume.Visible = false;
                        pictpauseresume.Image = Backup.Properties.Resources.pause_btn;
                        EnableDisableCtrls(true);
                        // Reset, not just Stop, so the next run's elapsed time starts from zero.
                        backupElapsed_Stopwatch.Stop();
                        backupElapsed_Stopwatch.Reset();
                        backupElapsed_Timer.Stop();

                        timer_BackupProgress.Enabled = false;
                        lblTimeElapsed.Visible = lblTimeElapsed_Val.Visible = true;
                        lblTimeRemaining.Visible = lblTimeRemaining_Val.Visible = true;
                        // Resets the completed and remaining file counts.
                        lblCompletedFiles_Val.Text = "0";
                        lblRemainingFiles_Val.Text = "0";
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Toggles pause. It writes the new flag to the per-user PAUSEBACKUP key and the common
        /// PAUSEBACKUP_SCH key, then tells the service through PauseCommand, where "1" pauses and
        /// "0" resumes.
        /// </summary>
        private void pic_PauseResume_Click(object sender, EventArgs e)
        {
            try
            {
                GlobalOperation GlobalOp = new GlobalOperation();
                Util objUtil = new Util(GlobalOp.sLogPath,GlobalOp.sEXEPath);
                string sUsername = "";
                // The user name picks the per-user profile folder and is sent with the
                // PauseCommand.
                objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUsername);
                if (bPauseBackup)
                {
                    //write 0 in userprofile
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", "0");
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", "0");
                    bPauseBackup = false;
                    // The pause type follows islocalprogress, so the local-backup and file-backup
                    // paths each get their own pause command.
                    if (!islocalprogress)
                    {
                        TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.Backup_file, sUsername, "0"));
                    }
                    else
                    {
                        TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.Backup_Local, sUsername, "0"));
                    }
                }
                else
                {
                    //write 1 in userprofile
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", "1");
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", "1");
                    bPauseBackup = true;
                    if (!islocalprogress)
                    {
                        TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.Backup_file, sUsername, "1"));
                    }
                    else
                    {
                        TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.Backup_Local, sUsername, "1"));
                    }
                }
                // Called after the field flip so the icon and stopwatch match the state just sent
                // to the service.
                PauseResumeClicked(bPauseBackup);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Public, so pause state reported from elsewhere can also update the icon. Stopping the
        /// stopwatch on pause keeps paused intervals out of the elapsed time.
        /// </summary>
        public void PauseResumeClicked(bool bpause)
        {
            try
            {
                GlobalOperation GlobalOp = new GlobalOperation();
                Util objUtil = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
                bPauseBackup = bpause;
                if (bPauseBackup)
                {
                    // While paused, the button shows play, the action the next click will take.
                    pictpauseresume.Image = Backup.Properties.Resources.play_btn;
                    backupElapsed_Stopwatch.Stop();
                }
                else
                {
                    pictpauseresume.Image = Backup.Properties.Resources.pause_btn;
                    backupElapsed_Stopwatch.Start();
                }
            }
            catch
            {
            }
        }

        private void Pictpauseresume_MouseHover(object sender, EventArgs e)
        {
            try
            {
                // The tooltip names the action a click will perform, not the current state.
                if (bPauseBackup)
                {
                    tooltipLocalBkp.SetToolTip(pictpauseresume, "Resume");
                }
                else
                {
                    tooltipLocalBkp.SetToolTip(pictpauseresume, "Pause");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the pressed version of whichever pause or play image is current.
        /// </summary>
        private void Pictpauseresume_MouseDown(object sender, MouseEventArgs e)
        {
            if (bPauseBackup)
                pictpauseresume.Image = Backup.Properties.Resources.play_onclick_btn;
            else
                pictpauseresume.Image = Backup.Properties.Resources.pause_onclick_btn;
        }

        private void pic_StopBackup_Click(object sender, EventArgs e)
        {
            GlobalOperation GlobalOp = new GlobalOperation();

            try
            {
                // A local backup stops through pictBkpstop_Click. Otherwise stop markers are
                // written, the service is told to stop, and the UI returns to idle.
                if (islocalbackup)
                {
                    pictBkpstop_Click(null, null);

                    backupElapsed_Stopwatch.Stop();
                    backupElapsed_Stopwatch.Reset();
                    backupElapsed_Timer.Stop();
                }
                else
                {
                    // Writes the stop markers and clears the pause keys before the stop command is
                    // sent.
                    UpdateBackupFiles(true);
                    TCPClientWrapper.Instance.SendMessage(new BkpRestStopCommand(GlobalOp.sUsername, true, "1"));
                    BackupProgressCtrl(false);
                    EnableDisableCtrls(true);
                    TaskBarHelper.ShowStatus("0");
                    // Writes "3" to SCH_TERM_FILE and to sch_term_diskimg.txt in the log folder.
                    objUtil.WriteintoUTF8file(GlobalOp.sLogPath, SCH_TERM_FILE, "3", true);
                    objUtil.WriteintoUTF8file(GlobalOp.sLogPath, "sch_term_diskimg.txt", "3", true);

                    // Both branches reset the stopwatch and halt the elapsed timer so a later run
                    // starts clean.
                    backupElapsed_Stopwatch.Stop();
                    backupElapsed_Stopwatch.Reset();
                    backupElapsed_Timer.Stop();
                }

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Writes per-user marker files in the application folder: bstop true writes "3" to the
        /// term files and "0" to the interactive files, bstop false writes "0" and "1". In both
        /// cases the pause keys are cleared and the pause icon restored.
        /// </summary>
        private void UpdateBackupFiles(bool bstop)
        {
            GlobalOperation GlobalOp = new GlobalOperation();
            string sUsername = "";

            try
            {
                objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUsername);

                objUtil.WriteintoUTF8file(GlobalOp.sAppPath, "Localbackup_term_" + sUsername + ".txt", (bstop ? "3" : "0"), true);
                objUtil.WriteintoUTF8file(GlobalOp.sAppPath, "InteractiveBackup.txt", (bstop ? "0" : "1"), true);

                objUtil.WriteintoUTF8file(GlobalOp.sAppPath, "backup_term_" + sUsername + ".txt", (bstop ? "3" : "0"), true);
                objUtil.WriteintoUTF8file(GlobalOp.sAppPath, "Localbackup_term_" + sUsername + ".txt", (bstop ? "3" : "0"), true);
                // This interactive marker is named by Util.CurrentUser rather than the profile
                // user name read above.
                objUtil.WriteintoUTF8file(GlobalOp.sAppPath, "InteractiveBackup_" + Util.CurrentUser(GlobalOp.sAppPath) + ".txt", (bstop ? "0" : "1"), true);
                objUtil.WriteintoUTF8file(GlobalOp.sAppPath, "index_term_" + sUsername + ".txt", (bstop ? "3" : "0"), true);
                objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUsername);
                // Clearing both pause keys means a stopped or restarted backup is never left
                // paused.
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", "0");
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", "0");
                pictpauseresume.Image = Backup.Properties.Resources.pause_btn;
                bPauseBackup = false;
            }
            catch
            { }
        }

        /// <summary>
        /// Handles the reply to a net-use request. A failed reply returns with no change, and a
        /// success with an empty path records nothing.
        /// </summary>
        private void HandleNetUseCommandResponse(bool IsSuccess, string ErrorMessage, string uncPath)
        {
            try
            {
                objUtil.Write_Trace("Received AdvanceBackupResponse for NetUseCommand TCP message.");

                if (!IsSuccess)
                {
                    return;
                }

                if (!string.IsNullOrEmpty(uncPath))
                {
                    // Both the UNC path and the list are static, so the new path is visible to
                    // every instance.
                    strNewUNC = uncPath;
                    NewUNCList.Add(strNewUNC);
                    // Blocks the calling thread for 2 seconds before this control stops listening.
                    Thread.Sleep(2000);
                    // Unsubscribes Instance_MessageReceived, so later TCP messages no longer reach
                    // this control's handler.
                    GarviNix.TCP.TCPClientWrapper.Instance.MessageReceived -= new GarviNix.TCP.MessageReceivedEventHandler(Instance_MessageReceived);
                }
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(Ex));
            }
        }

        /// <summary>
        /// When the TCP server stops, both progress views close, controls are re-enabled, and the
        /// running operation and showresult flags are cleared.
        /// </summary>
        private void Instance_ServerStopped(object sender, EventArgs e)
        {
            BackupProgressCtrl(false);
            RestoreProgressCtrl(false);
            EnableDisableCtrls(true);
            bdiskimagerunning = DiskImageOpType.None;
            showresult = false;
        }
        /// <summary>
        /// Deletes only files directly in the folder, not subfolders. A missing folder is ignored,
        /// and any exception ends the loop and is traced.
        /// </summary>
        private void ClearBackupFolder(string path)
        {
            try
            {
                if (!System.IO.Directory.Exists(path))
                    return;

                var filePaths = System.IO.Directory.GetFiles(path);

                foreach (string filePath in filePaths)
                {
                    Util.DeleteFileEx(filePath);
                    // delay is needed when image  is huge 
                    Thread.Sleep(100);
                    // If the first delete left the file in place, Util.DeleteBackupFile makes a
                    // second attempt.
                    if (System.IO.File.Exists(filePath))
                    {
                        Util.DeleteBackupFile(filePath);
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in DiskImageControl.ClearBackupFolder:" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Returns false for a read-only file, for any Deny rule on the file, or if the check
        /// throws. Otherwise returns true.
        /// </summary>
        private static bool CheckForFileWriteAccess(string sDestinationpath)
        {
            try
            {
                FileInfo fInfo = new FileInfo(sDestinationpath);
                if (fInfo.IsReadOnly) //Checks if file attributes are set to readonly
                    return false;
                // Explicit and inherited rules are both read, resolved to NTAccount names.
                AuthorizationRuleCollection acl = fInfo.GetAccessControl().GetAccessRules(true, true, typeof(NTAccount));
                foreach (FileSystemAccessRule rule in acl)
                {
                    // Any Deny entry counts, for any account and any right, not only write rights.
                    if (rule.AccessControlType == AccessControlType.Deny)
                    {
                        return false; //checks if file writeaccess was denied based of account rights
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        
    }

}
