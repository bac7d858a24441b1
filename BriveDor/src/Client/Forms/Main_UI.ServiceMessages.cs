/*
 * Handles each message received over the TCP connection and turns it into changes to the main
 * window's state and controls. The handler first moves itself onto the UI thread with Invoke. It
 * then stops waittimer and empties serveractivecalls, so both are reset for every message whatever
 * its type. Result messages for backup, restore and disk-image operations do several things: they
 * reset the running and progress flags, show summaries or status boxes partly driven by INI
 * values, and may log the user off when the error text reports a removed or replaced device. Other
 * messages are dispatched by runtime type, and commands are further split by Command or PauseType,
 * each going to the matching control refresh. Exceptions are written through TCPServer.WriteLog
 * and are not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using GarviNix.Utility;
using Client.Utility;
using Client.Forms;
using Client.Controls;
using Backup;
using Backup.Controls;
using System.IO;
using GarviNix.TCP;
using Microsoft.Win32;
using System.Timers;
using UserControls;
using UserControls.Utility;

namespace Client.Forms
{
    public partial class Main_UI : Form
    {
        /// <summary>
        /// Receives each TCPMessage, possibly on a non-UI thread. Every field and control access
        /// below happens only after the method has re-entered itself on the form's thread.
        /// </summary>
        private void Instance_MessageReceived(object sender, TCPMessage message)
        {
            try
            {
                // InvokeRequired is true on any thread other than the one that created the form.
                // Invoke then runs this same method synchronously on the UI thread, where
                // InvokeRequired is false and the else branch does the work. The calling thread
                // waits until that call returns.
                if (this.InvokeRequired)
                {
                    this.Invoke(new MessageReceivedEventHandler(Instance_MessageReceived), new object[] { sender, message });

                }
                else
                {
                    // Both resets run before the message type is examined, so any message, not
                    // only a heartbeat, stops waittimer and empties serveractivecalls.
                    waittimer.Stop();
                    serveractivecalls.Clear();


                    // Messages tagged Progress are cast to ProgressResponse and forwarded for the
                    // status display.
                    if (message.Type == MessageType.Progress)
                    {
                        ProgressResponse progressMessage = message as ProgressResponse;
                        BackupRestoreStatusChanged(progressMessage);
                    }
                    // The else of this test pairs with the Result check, not the Progress check.
                    // Progress messages therefore also fall through to the type tests in the else
                    // branch, and act there only if they are also one of those types.
                    if (message.Type == MessageType.Result)
                    {
                        // A Result message that is not a BackupRestoreResult skips straight to the
                        // ChkdskOpMessage test further down.
                        if (message is BackupRestoreResult)
                        {
                            BackupRestoreResult backuprestoreResult = message as BackupRestoreResult;
                            string userConfiguredUser = "";
                            // A new GlobalOperation supplies sLogPath, sAppPath, sprofilename,
                            // sUsername and sPassword for everything below. Util is built from its
                            // log and EXE paths and is used for INI reads, writes and tracing.
                            GlobalOperation operation = new GlobalOperation();
                            Util objUtil = new Util(operation.sLogPath, operation.sEXEPath);
                            string sSessionFile = null;

                            // AppProfileUser is read from IBWINIDRIVEINI under sAppPath +
                            // IBCOMMON. Most summaries and message boxes below appear only when
                            // this value matches the current profile name, so results for other
                            // profiles update state without showing anything.
                            objUtil.ReadUserProfile(operation.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AppProfileUser", out userConfiguredUser);

                            #region Backup section result
                            // OpType is matched case-insensitively here, so "backup" also selects
                            // this branch. The disk-image branch further down instead uses exact,
                            // case-sensitive equality against enum names.
                            if (string.Compare(backuprestoreResult.OpType, "Backup", true) == 0)
                            {
                                //Backup Result
                                settingsControl.IsMPCEditable = true;//SI-2354
                                // The in-progress set name is cleared before any other result
                                // handling, so it is empty even when the BKP_UNDERWAY return below
                                // is taken.
                                CurrentProgressForBkpsetName = string.Empty;
                                // Result chooses the success or failure handler. Both receive the
                                // Errors text, so a successful backup can still pass error details
                                // along.
                                if (backuprestoreResult.Result)
                                {
                                    BckupSuccessful(backuprestoreResult.Errors);
                                }
                                else
                                {
                                    BackupRestoreUnsuccessful(backuprestoreResult.Errors);
                                }

                                // Only scheduled results clear bSchBackupIsRunning; a manual
                                // result leaves it unchanged.
                                if (backuprestoreResult.IsSchedule)
                                {
                                    bSchBackupIsRunning = false;
                                }
                                // For scheduled or local backups, the bckupstopped field, the
                                // disk-image control and all three backup controls are told the
                                // backup stopped. A manual online result skips this step.
                                if (backuprestoreResult.IsSchedule || backuprestoreResult.IsLocalBackup)
                                {
                                    bckupstopped = true;
                                    diskImageForm.DiskImageControl.BckupStopped = true;
                                    OnlineBackupControl.BckupStopped(true);
                                    NetworkBackupControl.BckupStopped(true);
                                    LocalBackupControl.BckupStopped(true);
                                }

                                // BKP_UNDERWAY returns here, after the flags above are reset. No
                                // session path, summary, progress-flag reset or logoff check
                                // follows.
                                if (backuprestoreResult.Errors == "BKP_UNDERWAY")
                                {
                                    return;
                                }

                                // Example: ProfileName "P1" and SessionFile "s1" give sLogPath +
                                // IBCOMMON + "\P1\Session\Backup\s1". The restore branch builds
                                // the same shape with Session\Restore.
                                sSessionFile = operation.sLogPath + IBCOMMON + "\\"
                                        + backuprestoreResult.ProfileName + @"\Session\Backup\"
                                        + backuprestoreResult.SessionFile;

                                // Local and online backups end through different controls and
                                // flags. The local side records completion in m_OperComplete,
                                // while the online side clears bBackupIsRunning.
                                if (backuprestoreResult.IsLocalBackup)
                                {

                                    LocalBackupControl.IsAdvancedLocalBackup();
                                    LocalBackupEnd();
                                    m_OperComplete.IsLocalBackupComplete = true;

                                    pnl_BkpMainUI_Progress.Hide();
                                    string strIsSummaryBlocked = string.Empty;
                                    // BlockLocalSummary suppresses the summary once: when it is
                                    // "1", no summary is shown and the else branch writes "0", so
                                    // the next local backup can show its summary again.
                                    objUtil.ReadUserProfile(operation.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BlockLocalSummary", out strIsSummaryBlocked);
                                   
                                    // All four conditions must hold for the summary: the flag is
                                    // not "1", AppProfileUser equals the profile name with special
                                    // characters stripped, the run is manual, and the result's
                                    // UserName equals sUsername ignoring case. If any one fails,
                                    // the flag is still rewritten to "0".
                                    if (strIsSummaryBlocked != "1" && (userConfiguredUser == Util.StripSpecialChars(operation.sprofilename) && !backuprestoreResult.IsSchedule && string.Compare(backuprestoreResult.UserName, operation.sUsername, true) == 0))
                                    {
                                       ShowBackupSummaryMessageBox(sSessionFile, true);
                                    }
                                    else
                                    {
                                        objUtil.WriteUserProfile(operation.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BlockLocalSummary", "0");
                                    }

                                    // Scheduled local runs also hide the schedule progress panel,
                                    // whether or not a summary was shown.
                                    if (backuprestoreResult.IsSchedule)
                                    {
                                        pnl_SchBackup.Hide();
                                    }
                                }
                                else
                                {
                                    // The online run is ended through the online control and
                                    // BackupEnd before the summary check.
                                    OnlineBackupControl.IsAdvancedBackup();
                                    BackupEnd();
                                    bBackupIsRunning = false;

                                    // This check compares AppProfileUser with sprofilename as it
                                    // stands, without StripSpecialChars, and consults no
                                    // BlockLocalSummary flag.
                                    if ((userConfiguredUser == operation.sprofilename) && !backuprestoreResult.IsSchedule && string.Compare(backuprestoreResult.UserName, operation.sUsername, true) == 0)
                                    {
                                        ShowBackupSummaryMessageBox(sSessionFile, true);
                                    }

                                    if (backuprestoreResult.IsSchedule)
                                    {
                                        pnl_SchBackup.Hide();
                                    }
                                }

                                // These progress flags and bckuprunningforprofile are reset for
                                // both local and online results, before the logoff checks, so they
                                // are already cleared when a logoff path returns.
                                bBackupShowProgreesPanel = false;
                                bShowBckupProgressClicked = false;
                                bckuprunningforprofile = string.Empty;

                                // The three error checks run in order and each one returns.
                                // "replaced by another computer" is a case-sensitive substring
                                // match, while "device deleted from account" is matched after
                                // lowercasing, so any casing of that phrase triggers it.
                                if (backuprestoreResult.Errors.Contains("replaced by another computer"))
                                {
                                    objUtil.Write_Trace("Backup is failed logging off from account due to invalid device-id");
                                    // After the logoff, a RemoteManageStopCommand carrying the
                                    // current user and profile is sent over the shared
                                    // TCPClientWrapper instance.
                                    LogOffFromAccount(LogOffAccountReason.DeleteOrAdopted);
                                    TCPClientWrapper.Instance.SendMessage(new RemoteManageStopCommand(operation.sUsername, operation.sprofilename, ""));
                                    return;
                                }
                                if (backuprestoreResult.Errors.ToLowerInvariant().Contains("device deleted from account"))
                                {
                                    objUtil.Write_Trace("Backup is failed and logging off from account due to the device deleted from account");
                                    // This path calls StopSync before logging off, which the
                                    // device-replaced path does not do.
                                    StopSync();
                                    LogOffFromAccount(LogOffAccountReason.CloudDelete);
                                    TCPClientWrapper.Instance.SendMessage(new RemoteManageStopCommand(operation.sUsername, operation.sprofilename, ""));
                                    return;
                                }
                                // Only an Errors value exactly equal to this text shows the
                                // message and reopens the private key screen with the stored user
                                // name and password. No stop command is sent on this path.
                                if (backuprestoreResult.Errors == "Private key verification failed")
                                {
                                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_PVTKEYVERIFICATIONFAILED"), "", MessageBoxFormButtons.OK);
                                    objUtil.Write_Trace("Backup failed logging off from account due to private key verification failure");
                                    ShowPrivateKeyScreen(new Backup.Controls.LoginControl(this), operation.sUsername, operation.sPassword, false, true);
                                    return;
                                }

                            }

                            #endregion Backup section result

                            #region Restore section result
                            else if (string.Compare(backuprestoreResult.OpType, "Restore", true) == 0)
                            {
                                sSessionFile = operation.sLogPath + IBCOMMON + "\\"
                                        + backuprestoreResult.ProfileName + @"\Session\Restore\"
                                        + backuprestoreResult.SessionFile;

                                // RestoreEnd and bRestoreIsRunning are reset before the summary
                                // decision, whatever the Result.
                                RestoreEnd();
                                bRestoreIsRunning = false;
                                // A summary path is taken only when Result is true, the stripped
                                // profile name matches, and the result's UserName matches
                                // sUsername ignoring case. Every other case, including a
                                // successful result whose user does not match, goes to
                                // BackupRestoreUnsuccessful.
                                if (backuprestoreResult.Result && (userConfiguredUser == Util.StripSpecialChars(operation.sprofilename) && string.Compare(backuprestoreResult.UserName, operation.sUsername, true) == 0))
                                {
                                    if (!backuprestoreResult.IsSchedule)
                                    {
                                        ShowBackupSummaryMessageBox(sSessionFile, false);
                                        // After a trash-search restore, the restore controls are
                                        // hidden when the server is dedup or the database is
                                        // optimized. The scheduled branch below checks only
                                        // IsDedupServer.
                                        if (IsTrashSearch && (UtilDedup.Instance.IsDedupServer || Client.Utility.UserDetails.IsOptimizedDB))
                                        {
                                            RestoreRelatedControlsVisibility(false);
                                        }
                                    }
                                    else
                                    {
                                        // A scheduled restore shows no summary; it only hides the
                                        // schedule progress panel.
                                        pnl_SchBackup.Hide();
                                        if (IsTrashSearch && UtilDedup.Instance.IsDedupServer)
                                        {
                                            RestoreRelatedControlsVisibility(false);
                                        }
                                    }
                                }
                                else
                                {
                                    // The failure path applies the same trash-search hiding rule
                                    // as the manual success path: dedup server or optimized
                                    // database.
                                    BackupRestoreUnsuccessful(backuprestoreResult.Errors);
                                    if (IsTrashSearch)
                                    {
                                        if (UtilDedup.Instance.IsDedupServer || Client.Utility.UserDetails.IsOptimizedDB)
                                        {
                                            RestoreRelatedControlsVisibility(false);
                                        }
                                    }
                                }

                                // Restore progress flags and restrunningforprofile are cleared
                                // before the device checks, in the same way as for backup.
                                bRestoreShowProgreesPanel = false;
                                bShowRestProgressClicked = false;
                                restrunningforprofile = string.Empty;
                                // A replaced-device restore logs off with reason ComputerAdopted
                                // and does not return, so the ChkdskOpMessage test below still
                                // runs for it. The deleted-device case returns after StopSync, the
                                // logoff and the stop command.
                                if (backuprestoreResult.Errors.Contains("replaced by another computer"))
                                {
                                    objUtil.Write_Trace("Restore is failed logging off from account due to invalid device-id");
                                    LogOffFromAccount(LogOffAccountReason.ComputerAdopted);
                                    TCPClientWrapper.Instance.SendMessage(new RemoteManageStopCommand(operation.sUsername, operation.sprofilename, ""));
                                }
                                else if (backuprestoreResult.Errors.ToLowerInvariant().Contains("device deleted from account"))
                                {
                                    objUtil.Write_Trace("Restore is failed and logging off from account due to the device deleted from account");
                                    StopSync();
                                    LogOffFromAccount(LogOffAccountReason.CloudDelete);
                                    TCPClientWrapper.Instance.SendMessage(new RemoteManageStopCommand(operation.sUsername, operation.sprofilename, ""));
                                    return;
                                }
                            }


                            #endregion Restore section result

                            #region disk image section result

                            else if (backuprestoreResult.OpType == OpType.ImageBackup.ToString() || backuprestoreResult.OpType == OpType.OnlineImageBackup.ToString() || backuprestoreResult.OpType == OpType.ImageRestore.ToString() || backuprestoreResult.OpType == OpType.ChDsk.ToString())
                            {
                                // Four operation types share this branch: ImageBackup,
                                // OnlineImageBackup, ImageRestore and ChDsk. They are matched with
                                // case-sensitive == against the enum names.
                                CurrentProgressForBkpsetName = string.Empty;
                                // Any Errors value other than BKP_UNDERWAY, including empty,
                                // finishes the operation. BKP_UNDERWAY only turns off ShowResult
                                // on the disk-image control.
                                if (backuprestoreResult.Errors != "BKP_UNDERWAY")
                                {
                                    if (backuprestoreResult.OpType == OpType.ImageBackup.ToString() || backuprestoreResult.OpType == OpType.OnlineImageBackup.ToString())
                                    {
                                        // For image backups, the stopped flags are set and
                                        // bDiskImageRunning is reset to None. DiskImageEnd runs
                                        // only when the disk-image control is not Launched, but
                                        // the progress panel is hidden either way.
                                        bckupstopped = true;
                                        diskImageForm.DiskImageControl.BckupStopped = true;
                                        OnlineBackupControl.BckupStopped(true);
                                        OnlineBackupControl.bDiskImageRunning = DiskImageOpType.None;
                                        if (!diskImageForm.DiskImageControl.Launched)
                                        {
                                            DiskImageEnd();
                                        }
                                        pnl_DiskImgProgress.Hide();
                                        bShowDiskImgProgressClicked = false; 
                                        // cleared on backup completion
                                    }
                                    else if (backuprestoreResult.OpType == OpType.ImageRestore.ToString())
                                    {
                                        // DiskImageEnd runs first for every image restore result,
                                        // before Contents is examined.
                                        DiskImageEnd();

                                        if (backuprestoreResult.Result && !string.IsNullOrEmpty(backuprestoreResult.Contents))
                                        {
                                            // Contents is expected to hold at least two non-empty
                                            // lines; the second, with trailing CR and LF trimmed,
                                            // is used as a drive name. Example: "a" CR LF "E:\" CR
                                            // LF splits on LF into "a" CR and "E:\" CR, and the
                                            // second trims to "E:\".
                                            String[] splitcontents = backuprestoreResult.Contents.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                                            DriveInfo diChk = new DriveInfo(splitcontents[1].TrimEnd('\r', '\n'));
                                            // IsReady selects between the success and terminate
                                            // messages. Both are shown only when AppProfileUser
                                            // matches the stripped profile name, so a restore for
                                            // another profile shows nothing.
                                            if (diChk.IsReady)
                                            {
                                                if (userConfiguredUser == Util.StripSpecialChars(operation.sprofilename))
                                                {
                                                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("DISKIMG_RST_SUCCESS"), ELMERAIDRIVE);
                                                }
                                            }
                                            else if (userConfiguredUser == Util.StripSpecialChars(operation.sprofilename))
                                            {
                                                MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("DISKIMG_RST_TERMINATE"), ELMERAIDRIVE);
                                            }


                                        }

                                        pnl_DiskImgProgress.Hide();
                                        bShowDiskImgProgressClicked = false; 
                                        // cleared on backup completion
                                    }
                                    else if (backuprestoreResult.OpType == OpType.ChDsk.ToString())
                                    {
                                        // ChDsk outcomes are read from diskrestore.ini under
                                        // sAppPath + IBCOMMON, section DiskRestore. These locals
                                        // start empty and ReadUserProfile fills them.
                                        string strSystemPartitionRestoreStatus = string.Empty;
                                        string strBcdBootStatus = string.Empty;
                                        string strDiskCleanStatus = string.Empty;
                                        string strIsExternalDrive = string.Empty;
                                        string strIsOSImageRestore = string.Empty;
                                        string strRestoreStatus = string.Empty;
                                        string strSystemPartitionType = string.Empty;
                                        string strMessage = string.Empty;

                                        objUtil.ReadUserProfile(operation.sAppPath + IBCOMMON + "\\", "diskrestore.ini", "DiskRestore", "DiskCleanStatus", out strDiskCleanStatus);
                                        objUtil.ReadUserProfile(operation.sAppPath + IBCOMMON + "\\", "diskrestore.ini", "DiskRestore", "SystemPartitionRestoreStatus", out strSystemPartitionRestoreStatus);
                                        objUtil.ReadUserProfile(operation.sAppPath + IBCOMMON + "\\", "diskrestore.ini", "DiskRestore", "BcdBootStatus", out strBcdBootStatus);
                                        objUtil.ReadUserProfile(operation.sAppPath + IBCOMMON + "\\", "diskrestore.ini", "DiskRestore", "IsExternalDrive", out strIsExternalDrive);
                                        objUtil.ReadUserProfile(operation.sAppPath + IBCOMMON + "\\", "diskrestore.ini", "DiskRestore", "SystemImageBackup", out strIsOSImageRestore);
                                        objUtil.ReadUserProfile(operation.sAppPath + IBCOMMON + "\\", "diskrestore.ini", "DiskRestore", "RestoreStatus", out strRestoreStatus);

                                        // The three failure flags are tested in this order, and
                                        // the first exact lowercase "failure" wins; each shows its
                                        // own message and ends the disk-image UI. Only when none
                                        // has failed is the Result and Contents path tried.
                                        if (strDiskCleanStatus == "failure")
                                        {
                                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_RESTORE_DISK_CLEAN_FAILED"), ELMERAIDRIVE);
                                            DiskImageEnd();
                                        }
                                        else if (strBcdBootStatus == "failure")
                                        {
                                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_RESTORE_BOOTFILES_COPY_FAILED"), ELMERAIDRIVE);
                                            DiskImageEnd();
                                        }
                                        else if (strSystemPartitionRestoreStatus == "failure")
                                        {
                                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_RESTORE_MBRGPT_RESTORE_FAILED"), ELMERAIDRIVE);
                                            DiskImageEnd();
                                        }
                                        else if (backuprestoreResult.Result && !string.IsNullOrEmpty(backuprestoreResult.Contents))
                                        {
                                            // splitcontents is read only by the non-OS branch
                                            // below, which takes its second line as a drive name,
                                            // as the ImageRestore case does.
                                            String[] splitcontents = backuprestoreResult.Contents.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

                                            // SystemImageBackup and RestoreStatus are trimmed and
                                            // lowercased before comparison, so "True" or " SUCCESS
                                            // " also match. Any other status shows the
                                            // abruptly-terminated message.
                                            if (strIsOSImageRestore.Trim().ToLower() == "true")
                                            {
                                                if (strRestoreStatus.Trim().ToLower() == "success")
                                                {
                                                    string strOsPartitionFound = string.Empty;
                                                    objUtil.ReadUserProfile(operation.sAppPath + IBCOMMON + "\\", "diskrestore.ini", "DiskRestore", "OSDrive", out strOsPartitionFound);

                                                    // An empty OSDrive value shows the generic success
                                                    // text and ends the disk-image UI. A non-empty one
                                                    // leads to reading SystemPartitionType to choose
                                                    // boot-mode instructions.
                                                    if (string.IsNullOrEmpty(strOsPartitionFound.Trim()))
                                                    {
                                                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("DISKIMG_RST_SUCCESS"), ELMERAIDRIVE);
                                                        DiskImageEnd();
                                                    }
                                                    else
                                                    {
                                                        strSystemPartitionType = string.Empty;
                                                        strMessage = string.Empty;
                                                        objUtil.ReadUserProfile(operation.sAppPath + IBCOMMON + "\\", "diskrestore.ini", "DiskRestore", "SystemPartitionType", out strSystemPartitionType);

                                                        // Exact "MBR" selects the legacy-mode text and "GPT"
                                                        // the UEFI text, each with a variant when
                                                        // IsExternalDrive lowercases to "true". Any other
                                                        // type falls back to DISKIMG_RST_SUCCESS. The MBR
                                                        // and GPT texts here are literal strings rather than
                                                        // LocalizationUtility lookups.
                                                        if (strSystemPartitionType == "MBR")
                                                        {
                                                            strMessage = strIsExternalDrive.ToLower() == "true" ? "OS System disk image file successfully restored to Disk. Select legacy mode, and the restored disk in the BIOS settings. Boot the operating system live from different machine." : "OS System disk image file successfully restored to Disk. Select legacy mode, and the restored disk in the BIOS settings. Boot the operating system live.";
                                                        }
                                                        else if (strSystemPartitionType == "GPT")
                                                        {
                                                            strMessage = strIsExternalDrive.ToLower() == "true" ? "OS System disk image file is successfully restored to Disk. Select UEFI mode, and the restored disk in the BIOS settings. Boot the operating system live from different machine." : "OS System disk image file is successfully restored to Disk. Select UEFI mode, and the restored disk in the BIOS settings. Boot the operating system live.";
                                                        }
                                                        else
                                                        {
                                                            strMessage = LocalizationUtility.GetLocalizedMessage("DISKIMG_RST_SUCCESS");
                                                        }

                                                        MessageBoxForm.Show(strMessage, ELMERAIDRIVE);
                                                    }
                                                }
                                                else
                                                {
                                                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_RESTORE_OPERATION_ABRUPTLY_TERMINATED"), ELMERAIDRIVE);
                                                }
                                            }
                                            else
                                            {
                                                // For a non-OS image, whether the drive named on the
                                                // second Contents line is ready decides between the
                                                // boot-mode message and the cancelled-or-terminated
                                                // message.
                                                DriveInfo diChk = new DriveInfo(splitcontents[1].TrimEnd('\r', '\n'));
                                                if (diChk.IsReady)
                                                {
                                                    if (userConfiguredUser == Util.StripSpecialChars(operation.sprofilename))
                                                    {
                                                        strSystemPartitionType = string.Empty;
                                                        strMessage = string.Empty;
                                                        objUtil.ReadUserProfile(operation.sAppPath + IBCOMMON + "\\", "diskrestore.ini", "DiskRestore", "SystemPartitionType", out strSystemPartitionType);

                                                        // This is the same MBR/GPT choice as the OS branch,
                                                        // using localized message keys and the same
                                                        // IsExternalDrive variants.
                                                        if (strSystemPartitionType == "MBR")
                                                        {
                                                            strMessage = strIsExternalDrive.ToLower() == "true" ? LocalizationUtility.GetLocalizedMessage("MSG_RESTORE_SUCCESS_LEGACY_MODE_EXTERNAL") : LocalizationUtility.GetLocalizedMessage("MSG_RESTORE_SUCCESS_LEGACY_MODE");
                                                        }
                                                        else if (strSystemPartitionType == "GPT")
                                                        {
                                                            strMessage = strIsExternalDrive.ToLower() == "true" ? LocalizationUtility.GetLocalizedMessage("MSG_RESTORE_SUCCESS_UEFI_MODE_EXTERNAL") : LocalizationUtility.GetLocalizedMessage("MSG_RESTORE_SUCCESS_UEFI_MODE");
                                                        }

                                                        MessageBoxForm.Show(strMessage, ELMERAIDRIVE);
                                                    }
                                                }
                                                else if (userConfiguredUser == Util.StripSpecialChars(operation.sprofilename))
                                                {


                                                    string strSchTypeStatus = string.Empty;
                                                    // sch_term_diskimg.txt is read from sAppPath as
                                                    // UTF-8. A trimmed value of exactly "3" shows the
                                                    // cancelled message; anything else, including an
                                                    // empty value, shows the abruptly-terminated one.
                                                    objUtil.ReadUTF8file(operation.sAppPath, "sch_term_diskimg.txt", ref strSchTypeStatus);

                                                    if (strSchTypeStatus.Trim() == "3")
                                                    {
                                                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_RESTORE_OPERATION_CANCELLED"), ELMERAIDRIVE);
                                                    }
                                                    else
                                                    {
                                                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_RESTORE_OPERATION_ABRUPTLY_TERMINATED"), ELMERAIDRIVE);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // This branch is reached when the restore failed or
                                            // returned no Contents. DiskImageEnd runs, then the
                                            // same sch_term_diskimg.txt check picks the message
                                            // for the matching profile.
                                            DiskImageEnd();
                                            if (userConfiguredUser == Util.StripSpecialChars(operation.sprofilename))
                                            {
                                                string strSchTypeStatus = string.Empty;
                                                objUtil.ReadUTF8file(operation.sAppPath, "sch_term_diskimg.txt", ref strSchTypeStatus);

                                                if (strSchTypeStatus.Trim() == "3")
                                                {
                                                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_RESTORE_OPERATION_CANCELLED"), ELMERAIDRIVE);
                                                }
                                                else
                                                {
                                                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_RESTORE_OPERATION_ABRUPTLY_TERMINATED"), ELMERAIDRIVE);
                                                }

                                            }
                                        }

                                        // The disk-image progress panel is hidden and its clicked
                                        // flag cleared after every ChDsk result that passed the
                                        // BKP_UNDERWAY test.
                                        pnl_DiskImgProgress.Hide();
                                        bShowDiskImgProgressClicked = false; 
                                        // cleared on backup completion
                                    }
                                }
                                else if (backuprestoreResult.Errors == "BKP_UNDERWAY")
                                {
                                    diskImageForm.DiskImageControl.ShowResult = false;
                                }
                            }

                            #endregion disk image section result
                        }

                        // This is checked independently of the BackupRestoreResult test, so any
                        // Result message of type ChkdskOpMessage ends the disk-image UI when bShow
                        // is false.
                        if (message is ChkdskOpMessage)
                        {
                            ChkdskOpMessage chkMessage = message as ChkdskOpMessage;
                            if (chkMessage.bShow == false)
                            {
                                DiskImageEnd();
                            }
                        }
                    }
                    else
                    {
                        // Non-result messages are dispatched by runtime type through an else-if
                        // chain, and only the first matching type is handled.
                        if (message is TCPCommand)
                        {
                            TCPCommand command = (TCPCommand)message;
                            switch (command.Command)
                            {
                                case Commands.Pause:
                                    {
                                        // Contents "0" resumes, and any other value, including
                                        // empty or null, pauses. The same value is applied to this
                                        // form and to the online backup control.
                                        if (command.Contents == "0")
                                            bPauseBackup = false;
                                        else
                                            bPauseBackup = true;

                                        PauseResumeClicked(bPauseBackup);
                                        OnlineBackupControl.PauseResumeClicked(bPauseBackup);
                                    }
                                    break;
                                
                                case Commands.ShowProgress:
                                    #region ShowProgress
                                    // This only records in bShowProgressRecieved that ShowProgress
                                    // arrived; nothing on screen changes here.
                                    TCPServer.WriteLog("ShowProgress Recieved");
                                    bShowProgressRecieved = true; 
                                    #endregion
                                    break;
                                #region Heartbeat
                                case Commands.HeartBeat:
                                    // Contents is the key into serveractivecalls, and Remove is
                                    // skipped when the key is absent. waittimer is stopped in both
                                    // cases, although the set was already cleared on arrival.
                                    if (serveractivecalls.Contains(command.Contents))
                                    {
                                        serveractivecalls.Remove(command.Contents);
                                    }
                                    waittimer.Stop();
                                    break; 
                                #endregion
                                #region Backup-restore stop started confirmation
                                case Commands.BkpRestStopStartedConfirmation:
                                    // Only Contents "1" clears both stop-clicked flags; any other
                                    // value leaves them unchanged.
                                    if (command.Contents == "1")
                                    {
                                        bbkpstopclicked = false; 
                                        // to enable stop operation during next backup / restore
                                        breststopclicked = false;
                                    }
                                    break;
                                #endregion

                                #region Restart / Exit Application
                                case Commands.RestartApplication:
                                    // RestartApp is called before ApplicationClose, so the restart
                                    // request is issued while this instance is still open.
                                    Util.RestartApp();
                                    ApplicationClose();
                                    break;

                                #endregion
                                #region Bring window to foreground
                                case Commands.SetWindowForeGround:
                                    // WindowState is forced to Normal before SetForeGround, so a
                                    // minimized or maximized window returns at normal size.
                                    this.WindowState = FormWindowState.Normal;
                                    SetForeGround();
                                    break;
                                #endregion
                                #region Update tree for local backup
                                case Commands.UpdateTreeForExclude:
                                    UpdateTreeForExclude();
                                    break;
                                #endregion
                                #region LUndateImageBackupSet
                                case Commands.UpdateImageBackupSet:
                                    OnlineBackupControl.ReloadBackupSet();
                                    NetworkBackupControl.ReloadBackupSet();
                                    ShowNetworkControl();
                                    break;
                                #endregion
                                #region ShowScheduleControl
                                case Commands.ShowScheduleControl:
                                    // The Settings tab is selected first. A minimized window is
                                    // then restored to maximized or normal according to
                                    // m_WindowMaximized, and any other window state is left alone.
                                    tab_MainTabCntrl.SelectedTab = Settingstabpage;
                                    if (this.WindowState == FormWindowState.Minimized)
                                    {
                                        if (m_WindowMaximized)
                                            this.WindowState = FormWindowState.Maximized;
                                        else
                                            this.WindowState = FormWindowState.Normal;
                                    }
                                    break;
                                #endregion
                                #region Showsettings
                                case Commands.ShowSettings:
                                    // This restores the window the same way as
                                    // ShowScheduleControl, but does not switch tabs.
                                    if (this.WindowState == FormWindowState.Minimized)
                                    {
                                        if (m_WindowMaximized)
                                            this.WindowState = FormWindowState.Maximized;
                                        else
                                            this.WindowState = FormWindowState.Normal;
                                    }
                                    break;
                                #endregion
                                #region CDP setting change
                                case Commands.UpdateCDPSetting:
                                    // The settings control saves the CDP settings in response to
                                    // the command; nothing is read from Contents.
                                    settingsControl.SaveCDPSettings();
                                    break;
                                #endregion
                                #region Update local backup location
                                case Commands.UpdateLocalBackupLocation:
                                    // Contents carries the new location and is passed unchanged to
                                    // the online backup control.
                                    OnlineBackupControl.UpdateLocalBackupLocation(command.Contents);
                                    break;
                                #endregion
                                #region Archive Cleanup Database Recreation Completed
                                case Commands.ArchiveCleanupDBRecreationCompleted:
                                    // This uses fixed text and caption rather than a localized
                                    // message key.
                                    MessageBoxForm.Show("Archive Cleanup Database Recreation Completed Successfully!", "Success", MessageBoxFormButtons.OK);
                                    break;
                                #endregion

                                #region SyncSettings

                                case Commands.SyncSettings:
                                // Both commands fall through to the same Launch call. Commands
                                // without a case are ignored by the default.
                                case Commands.ShowSyncSettings:
                                    syncSettings.Launch();
                                    break;
                                #endregion
                                default:
                                    break;
                            }
                        }
                        else if (message is PauseCommand)
                        {
                            PauseCommand command = message as PauseCommand;
                            switch (command.Pausetype)
                            {
                                // Backup pause types set the bPauseBackup field using the same "0"
                                // rule as the Pause command.
                                case PauseType.FileBkpPause:
                                case PauseType.LocalBkpPause:
                                    if (command.Contents == "0")
                                        bPauseBackup = false;
                                    else
                                        bPauseBackup = true;

                                    PauseResumeClicked(bPauseBackup);
                                    OnlineBackupControl.PauseResumeClicked(bPauseBackup);
                                    break;

                                case PauseType.FileRestPause:
                                case PauseType.LocalRestPause:
                                    // Restore pause types compute a local pause flag with the same
                                    // "0" rule and pass it to LocalBackupControl.
                                    bool bPauseRestore1 = false;

                                    if (command.Contents == "0")
                                        bPauseRestore1 = false;
                                    else
                                        bPauseRestore1 = true;

                                    PauseResumeClicked(bPauseBackup);
                                    LocalBackupControl.PauseResumeClicked(bPauseRestore1);
                                    break;
                                default:
                                    break;
                            }
                        }
                        else if (message is BackupSetChangedFromContextMenu)
                        {
                            // This message is only traced; no state changes.
                            Write_Trace("[Identifier]: BackupSetChangedFromContextMenu received");
                        }
                        else if (message is BkpRestStopCommand)
                        {
                            BkpRestStopCommand bkpStopMessage = message as BkpRestStopCommand;
                            // IsBackup selects which stop flag to update. Contents "1" sets it
                            // true and any other value sets it false.
                            if (bkpStopMessage.IsBackup)
                            {
                                if (bkpStopMessage.Contents == "1")
                                {
                                    bbkpstopclicked = true;
                                }
                                else
                                {
                                    bbkpstopclicked = false;
                                }
                            }
                            else
                            {
                                if (bkpStopMessage.Contents == "1")
                                {
                                    breststopclicked = true;
                                }
                                else
                                {
                                    breststopclicked = false;
                                }
                            }
                        }
                        #region Remote Manage
                        #region Sch
                        else if (message is RemoteManageSchCommand)
                        {
                            // The schedule control keeps its current backup-set name when one is
                            // set; an empty or null name falls back to DEFAULT_BKPSET before the
                            // schedule data is read again.
                            string backupsetName = schControl.CurrentBackupsetName;
                            if (!string.IsNullOrEmpty(backupsetName))
                            {
                                schControl.CurrentBackupsetName = backupsetName;
                            }
                            else
                            {
                                schControl.CurrentBackupsetName = DEFAULT_BKPSET;
                            }
                            schControl.ReadSchData(false, true);
                        }
                        #endregion
                        #region Backupset
                        else if (message is RemoteManageBkpSetCommand)
                        {
                            RemoteManageBkpSetCommand bkpSetMessage = message as RemoteManageBkpSetCommand;
                            // A named backup set is loaded by name. Without a name, Contents is
                            // handed to the local backup control for its refresh.
                            if (!string.IsNullOrEmpty(bkpSetMessage.BackupSetName))
                            {
                                LoadBackupSet(bkpSetMessage.BackupSetName);
                            }
                            else
                            {
                                LocalBackupControl.RefreshLocalBackupControls(bkpSetMessage.Contents);
                            }
                        }
                        #endregion
                        #region Settings
                        else if (message is RemoteManageSettingsCommand)
                        {
                            settingsControl.RefreshSettings();
                        }
                        #endregion
                        #region Restore
                        else if (message is RemoteManageRestoreCommand)
                        {
                            RemoteManageRestoreCommand restMessage = message as RemoteManageRestoreCommand;
                            RefreshRestoreControls(restMessage.RefreshAll);
                        }
                        #endregion RemoteManageRestoreCommand
                        #region Status
                        else if (message is RemoteManageStatusCommand)
                        {
                            RemoteManageStatusCommand statusMessage = (RemoteManageStatusCommand)message;
                            // Three conditions must hold: Contents contains "block",
                            // Util.GetAttributeValue with the prefix value=\" returns "1", and the
                            // message's profile equals the logged-in profile. When they do,
                            // restoreCount is reset, Set2FAValue stores "1" for the message's
                            // user, and the user is disconnected.
                            if (statusMessage.Contents.Contains("block") && Util.GetAttributeValue("value=\"", statusMessage.Contents) == "1" && statusMessage.ProfileName == UserDetails.GetUserDetailsObj().sProfilename)
                            {
                                restoreCount = 0;
                                objUtil.Set2FAValue(statusMessage.UserName, "1");
                                DisconnectUser();
                            }
                        }
                        #endregion
                        #region Ch Backup-set Name
                        else if (message is RemoteManagBkpsetNameCommand)
                        {
                            RemoteManagBkpsetNameCommand bkpSetMessage = message as RemoteManagBkpsetNameCommand;
                            // An added set triggers a full reload. Otherwise Contents names the
                            // set, and its schedule record is removed before the set itself.
                            if (bkpSetMessage.IsBkpsetAdd)
                            {
                                OnlineBackupControl.ReloadBackupSet();
                            }
                            else
                            {
                                schControl.RemoveSchRecord(bkpSetMessage.Contents);
                                OnlineBackupControl.RemoveBackupSet(bkpSetMessage.Contents);
                            }

                        }
                        #endregion
                        #endregion
                        #region Enumeration Stats
                        else if (message is BackupEnumerationStats)
                        {
                            BackupEnumerationStats backupStats = message as BackupEnumerationStats;
                            // FileCount and FileSize are converted with ToString before being
                            // passed, together with the MFT scanning flag and folder name.
                            OnlineBackupControl.UpdateEnumerationTotalStatistics(backupStats.Contents, backupStats.FileCount.ToString(), backupStats.FileSize.ToString(), backupStats.IsMFTScanningProgressData, backupStats.MFTFileFolderName);
                        }
                        #endregion
                        #region Backupsetdetail response
                        else if (message is BackupSetDetailsResponse)
                        {
                            BackupSetDetailsResponse bkpSetResponse = message as BackupSetDetailsResponse;

                            // Each backup set in the response has its totals updated in turn, with
                            // the MFT scanning flag false and an empty folder name.
                            foreach (KeyValuePair<string, BackupSetEnumData> enumBkpDetails in bkpSetResponse.BkpSetDetails)
                            {
                                OnlineBackupControl.UpdateEnumerationTotalStatistics(enumBkpDetails.Key, enumBkpDetails.Value.TotalFileCount.ToString(), enumBkpDetails.Value.TotalFileSize.ToString(), false, "");
                            }
                        }
                        #endregion
                        #region Backup-set Enumeration Status
                        else if (message is BackupSetEnumOperationStatusMessage)
                        {
                            BackupSetEnumOperationStatusMessage backupSetEnumOperationStatusMessage = message as BackupSetEnumOperationStatusMessage;
                            if (backupSetEnumOperationStatusMessage != null)
                            {
                                // The status is applied to the online control, keyed by the
                                // backup-set name carried in the message.
                                OnlineBackupControl.UpdateEnumerationStatus(backupSetEnumOperationStatusMessage.BackupSetName, backupSetEnumOperationStatusMessage.Status);
                            }
                        }
                        #endregion
                        #region Remote Manage Lock command
                        else if (message is RemoteManageLockCommand)
                        {
                            RemoteManageLockCommand  remoteManageLockCommand = message as RemoteManageLockCommand;
                            // Only the UserName from the lock command is used.
                            UpdateRemoteManageLockSettings(remoteManageLockCommand.UserName);
                        }
                        #endregion
                        #region Remote Manage Archive Cleanup command
                        else if (message is RemoteManagArchiveCleanupCommand)
                        {
                            RemoteManagArchiveCleanupCommand remoteManageArchiveCleanupCommand = message as RemoteManagArchiveCleanupCommand;
                            // The archive cleanup settings arrive as JObjectContent and are
                            // applied by the settings control.
                            settingsControl.UpdateArchiveCleanupfromRemoteManage(remoteManageArchiveCleanupCommand.JObjectContent);
                        }
                        #endregion
                         
                        #region Get Enumeration Stats
                        else if (message is UpdateEnumerationStatistics)
                        {
                            UpdateEnumerationStatistics updateEnumerationStatistics = message as UpdateEnumerationStatistics;
                            if (updateEnumerationStatistics != null)
                            {
                                // Enumeration statistics are refreshed here, and cleared below,
                                // only when UtilDedup reports a dedup server; otherwise these
                                // messages do nothing.
                                if(UtilDedup.Instance.IsDedupServer)
                                {
                                    OnlineBackupControl.UpdateEnumerationStatistics(updateEnumerationStatistics.UserName, updateEnumerationStatistics.BackupSetName);
                                }
                            }

                        }
                        #endregion
                        #region Clear Enumeration Stats
                        else if (message is ClearEnumerationStatistics)
                        {
                            if (message is ClearEnumerationStatistics)
                            {
                                if (UtilDedup.Instance.IsDedupServer)
                                {
                                    OnlineBackupControl.ClearEnumerationStatistics();
                                }
                            }

                        }
                        #endregion
                        #region Auto backup pending notification
                        else if (message is StartAutoBkpTimerMessage)
                        {
                            StartAutoBkpTimerMessage startAutoBkpTimerMessage = message as StartAutoBkpTimerMessage;
                            if (startAutoBkpTimerMessage != null)
                            {
                                // WaitingTime from the message starts the pending-backup
                                // notification timer on the online control.
                                OnlineBackupControl.StartBkpPendingNotifyTimer(startAutoBkpTimerMessage.WaitingTime);
                            }

                        }
                        else if (message is StopAutoBkpTimerMessage)
                        {
                            StopAutoBkpTimerMessage stopAutoBkpTimerMessage = message as StopAutoBkpTimerMessage;
                            // The stop applies only when the message names m_CurrentBackupSet; a
                            // stop for any other set is ignored.
                            if (stopAutoBkpTimerMessage != null && m_CurrentBackupSet == stopAutoBkpTimerMessage.BackupsetName)
                            {
                                OnlineBackupControl.StopBkpPendingNotification();
                            }

                        } 
                        #endregion
                        #region ArchiveCleanupDBRecreationStatus
                        else if (message is ArchiveCleanupDBRecreationStatusResponse)
                        {
                            ArchiveCleanupDBRecreationStatusResponse statusResposne = message as ArchiveCleanupDBRecreationStatusResponse;
                            GlobalOperation operation = new GlobalOperation();
                            // The menu item is shown only when the response is enabled and its
                            // UserName equals sUsername exactly. Nothing here hides it again.
                            if (statusResposne.Response.IsEnabled && operation.sUsername == statusResposne.Response.UserName)
                            {
                                mnu_RecreateDB.Visible = true;
                            }
                        }
                        #endregion
                        #region RemoteManageAdoptionRequestCommand
                        else if (message is RemoteManageAdoptionRequestCommand)
                        {
                            RemoteManageAdoptionRequestCommand arMessage = message as RemoteManageAdoptionRequestCommand;
                           
                            // Adoption requests log off when the user name alone matches, with
                            // reason DeleteOrAdopted. A deleted computer below also requires the
                            // profile name to match and uses DashboardDelete.
                            if (arMessage.UserName == UserDetails.GetUserDetailsObj().sUsername)
                            {
                                LogOffFromAccount(LogOffAccountReason.DeleteOrAdopted);
                            }
                         }
                        #endregion
                        #region RemoteManageDeleteComputer
                        else if (message is RemoteManageDeleteComputer)
                        {
                            RemoteManageDeleteComputer delComputerObj = message as RemoteManageDeleteComputer;
                            if(delComputerObj.UserName == UserDetails.GetUserDetailsObj().sUsername && delComputerObj.ProfileName == UserDetails.GetUserDetailsObj().sProfilename)
                            {
                                // The profile comparison reads sProfilename from the same
                                // UserDetails object as the user name check.
                                LogOffFromAccount(LogOffAccountReason.DashboardDelete);
                            }
                        }
                        #endregion RemoteManageDeleteComputer
                        #region SnapshotFolder Message
                        else if (message is SnapshotFolderStatsMessage)
                        {
                            SnapshotFolderStatsMessage snapstatsMessage = message as SnapshotFolderStatsMessage;
                            objUtil.Write_Trace("Backup Stats recieved for Permission Denied folders.");
                            // The trace is written for every snapshot stats message. The reload
                            // happens only for the logged-in profile, and the online control is
                            // updated only when the server is not dedup.
                            if ((snapstatsMessage != null)&&(snapstatsMessage.ProfileName == UserDetails.GetUserDetailsObj().sProfilename))
                            {
                                LocalBackupControl.ReloadBackupSetForPermissionDenied(snapstatsMessage.snapshotFolderStats);
                                if (!UtilDedup.Instance.IsDedupServer)
                                {
                                    OnlineBackupControl.ReloadBackupSetForPermissionDenied(snapstatsMessage.snapshotFolderStats);
                                }
                            }
                        }
                        #endregion
                    }
                }

            }
            catch (Exception ex)
            {
                // Exceptions from any branch above are logged with their full ToString and not
                // rethrown. State changes made before the throw remain in place.
                TCPServer.WriteLog("Main_UI message recieved exception :" + ex.ToString() + Environment.NewLine);
            }
        }

        
    }

}
