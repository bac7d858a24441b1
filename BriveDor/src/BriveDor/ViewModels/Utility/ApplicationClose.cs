/*
 * Handles the main UI's exit and user-disconnect paths. It asks the user to confirm stopping
 * reindexing, backup, restore and other running tasks. It stops them by writing or deleting marker
 * files under the IBCOMMON and app folders, by killing helper executables, or by raising stop
 * events on ViewModelService. ApplicationExit and IsUserDisconnecting return false to keep the app
 * or session open when the user answers No. IsUserDisconnecting runs TerminateAllOperations and
 * then CheckforOperationComplete, which calls StopOperation and WriteTerminateFile. Running state
 * is shared through flags on ViewModelService.Instance and ViewModelService.GetOperationStatus,
 * which these methods both read and set.
 */
using Client.Utility;
using GarviNix;
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using static GarviNix.Utility.Util;

namespace BriveDor.ViewModels.Utility
{
    /// <summary>
    /// Each instance holds one Util built in the constructor, and that Util does the logging and
    /// file work in its methods. ApplicationCloseFunc is the exception: it builds its own local
    /// Util for its profile reads and writes.
    /// </summary>
    class ApplicationClose
    {
        /// <summary>
        /// Built from the log path, the executable path and the current profile name. Tracing,
        /// marker reads and terminate-file writes go through it.
        /// </summary>
        Util objUtil;
        /// <summary>
        /// Kept from construction and also used for the search terminate-file name. Most methods
        /// create a fresh GlobalOperation of their own for paths and the profile name.
        /// </summary>
        GlobalOperation GlobalOp;


        /// <summary>
        /// GlobalOp must be created before objUtil, because the Util constructor takes its sLogPath
        /// and sEXEPath.
        /// </summary>
        public ApplicationClose()
        {
            GlobalOp = new GlobalOperation();
            objUtil = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath, CurrentUserData.ProfileName);
        }

        /// <summary>
        /// Returns true to let the application close and false to keep it open. The checks run in a
        /// fixed order, and the first one that prompts ends the method with the user's answer.
        /// Later checks run only when earlier ones did not apply.
        /// </summary>
        public bool ApplicationExit()
        {
            GlobalOperation objOper = new GlobalOperation();
            string strConfirmationMsg = string.Empty;
            bool bSkipRestoreChecks = false;

            try
            {
                // All tabs are marked unselected first. If the scheduler tab still reports
                // selected afterwards, exit is refused without any dialog.
                ViewModelService.Instance.IsAllTabsUnSelected = true;
                if (ViewModelService.Instance.IsStaySchedulerTabSelected)
                    return false;

                #region Terminate Indexing Process Before Closing Application
                // When reindexing is unfinished, Yes writes "2" into terminate_reindex.txt in the
                // user's IDTEMP folder. It also marks reindexing complete, so this prompt is not
                // repeated. No cancels the exit.
                if (!ViewModelService.GetOperationStatus.IsReindexingComplete)
                {
                    if (BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizedMessage("MSG_STOPREINDEXING"), PopupType.Ask, WindowType.TileView))
                    {
                        objUtil.WriteFile(objOper.sAppPath + Util.CurrentUser(objUtil.APPDATA_PATH) + "\\IDTEMP\\", "terminate_reindex.txt", "2", Encoding.Unicode);
                        ViewModelService.GetOperationStatus.IsReindexingComplete = true;
                    }
                    else
                        return false;
                }
                #endregion

                // While a scheduled backup is running, this whole block is skipped and only the
                // restore marker checks further down apply.
                if (!ViewModelService.Instance.SchBackupIsRunning)
                {
                    // True when a manual backup is running, any restore is running, or the local
                    // backup has not finished.
                    if ((ViewModelService.Instance.IsBackupInProgress && !ViewModelService.Instance.SchBackupIsRunning) || ViewModelService.Instance.IsRestoreInProgress || !ViewModelService.GetOperationStatus.IsLocalBackupComplete)
                    {
                        // Acts only when the running backup or restore belongs to this profile.
                        // For another profile's operation, bSkipRestoreChecks stays false and the
                        // generic marker checks below run instead.
                        if (ViewModelService.Instance.Bckuprunningforprofile == objOper.sprofilename || ViewModelService.Instance.Restrunningforprofile == objOper.sprofilename)
                        {
                            // Label naming the running work, used only in the Oracle prompt format
                            // and the tray notification. For example, a manual backup plus a
                            // restore gives the backup and restore names joined by " / ".
                            string strOperation = string.Empty;
                            if (((ViewModelService.Instance.IsBackupInProgress && !ViewModelService.Instance.SchBackupIsRunning) || !ViewModelService.GetOperationStatus.IsLocalBackupComplete) && ViewModelService.Instance.IsRestoreInProgress)
                                strOperation = LocalizationUtility.GetLocalizedMessage("MSG_BKP") + " / " + LocalizationUtility.GetLocalizedMessage("MSG_RESTORE");
                            else if ((ViewModelService.Instance.IsBackupInProgress && !ViewModelService.Instance.SchBackupIsRunning) || !ViewModelService.GetOperationStatus.IsLocalBackupComplete)
                                strOperation = LocalizationUtility.GetLocalizedMessage("MSG_BKP");
                            else if (ViewModelService.Instance.IsRestoreInProgress)
                                strOperation = LocalizationUtility.GetLocalizedMessage("MSG_RESTORE");

                            // Base warning text. The SQL branch replaces it, while the Office 365
                            // and Oracle branches append their own text to it.
                            strConfirmationMsg = LocalizationUtility.GetLocalizedMessage("MSG_APPCLOSEWARNING");

                            // An SQL restore marker decides first here. Yes ends the SQL restore
                            // and allows exit, and No keeps the app open.
                            if (File.Exists(objOper.sLogPath + objUtil.IBCOMMON + "\\sqlrst.txt") == true)
                            {
                                strConfirmationMsg = LocalizationUtility.GetLocalizedMessage("MSG_SQL_RESTORE_PROGRESS");
                                if (BriveDorMessageBoxForm.ShowYesNoDialog(strConfirmationMsg, PopupType.Ask, WindowType.TileView))
                                {
                                    EndSQLRestore(objOper);
                                    return true;
                                }
                                return false;
                            }

                            // Yes does not signal the Office 365 restore to stop. It only deletes
                            // the ofc365rst.txt and Office365Progress.txt markers before allowing
                            // exit.
                            if (File.Exists(objOper.sLogPath + objUtil.IBCOMMON + "\\ofc365rst.txt") == true)
                            {
                                strConfirmationMsg += LocalizationUtility.GetLocalizedMessage("MSG_MICRO365_RESTORE_PROGRESS");
                                if (BriveDorMessageBoxForm.ShowYesNoDialog(strConfirmationMsg, PopupType.Ask, WindowType.TileView))
                                {
                                    Util.DeleteFileEx(CurrentUserData.AppPath + "\\IBCOMMON\\ofc365rst.txt");
                                    Util.DeleteFileEx(CurrentUserData.AppPath + objUtil.IBCOMMON + "\\Office365Progress.txt");
                                    return true;
                                }
                                return false;
                            }

                            if (File.Exists(objOper.sLogPath + objUtil.IBCOMMON + "\\oracle_restore.txt") == true)
                            {
                                // The warning and the two Oracle confirmation texts are joined,
                                // then formatted with strOperation. Any {0} in the localized text
                                // therefore receives the operation label.
                                strConfirmationMsg = strConfirmationMsg + LocalizationUtility.GetLocalizedMessage("ORACLE_APPCLOSE_CANCEL_CONFIRMATION_1") + "\n\n" +
                                    LocalizationUtility.GetLocalizedMessage("ORACLE_APPCLOSE_CANCEL_CONFIRMATION_2");
                                if (BriveDorMessageBoxForm.ShowYesNoDialog(string.Format(strConfirmationMsg, strOperation), PopupType.Ask, WindowType.TileView))
                                {
                                    // Raises the stop-restore event before deleting the marker,
                                    // then allows exit.
                                    ViewModelService.Instance.RaiseStopRestore();
                                    Util.DeleteFileEx(objOper.sLogPath + objUtil.IBCOMMON + "\\oracle_restore.txt");
                                    return true;
                                }
                                return false;
                            }
                            // No marker file matched, so the tray is told by TCP which operation
                            // is still running and exit proceeds without a prompt. The payload is
                            // the message key, a colon and the label.
                            if ((ViewModelService.Instance.IsBackupInProgress && !ViewModelService.Instance.SchBackupIsRunning) || ViewModelService.Instance.IsRestoreInProgress || !ViewModelService.GetOperationStatus.IsLocalBackupComplete)
                                GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.TCPCommand(Commands.SHOW_NOTIFICATION, "MSG_BCKUPRESTRUNNING:" + strOperation));
                            // Skips the generic checks below. The VMware and Oracle checks that
                            // follow them still run.
                            bSkipRestoreChecks = true;
                        }
                    }
                }

                // Generic restore checks run when no own-profile backup or restore was handled
                // above. The order is VMware, Hyper-V, SQL, then Office 365.
                if (!bSkipRestoreChecks)
                {
                    if (File.Exists(objOper.sLogPath + objUtil.IBCOMMON + "\\vmwrst.txt") == true)
                    {
                        strConfirmationMsg = LocalizationUtility.GetLocalizationString("MSG_VMWARE_APPEXIT");
                        if (BriveDorMessageBoxForm.ShowYesNoDialog(strConfirmationMsg, PopupType.Ask, WindowType.TileView))
                        {
                            EndVMwareRestore(objOper);
                            return true;
                        }
                        return false;
                    }

                    if (File.Exists(objOper.sLogPath + objUtil.IBCOMMON + "\\hypvrst.txt") == true)
                    {
                        strConfirmationMsg = LocalizationUtility.GetLocalizedMessage("MSG_HYPERV_RESTORE_PROGRESS");
                        if (BriveDorMessageBoxForm.ShowYesNoDialog(strConfirmationMsg, PopupType.Ask, WindowType.TileView))
                        {
                            EndHyperVRestore(objOper);
                            return true;
                        }
                        return false;
                    }

                    if (File.Exists(objOper.sLogPath + objUtil.IBCOMMON + "\\sqlrst.txt") == true)
                    {
                        strConfirmationMsg = LocalizationUtility.GetLocalizedMessage("MSG_SQL_RESTORE_PROGRESS");
                        if (BriveDorMessageBoxForm.ShowYesNoDialog(strConfirmationMsg, PopupType.Ask, WindowType.TileView))
                        {
                            EndSQLRestore(objOper);
                            return true;
                        }
                        return false;
                    }
                    if (File.Exists(objOper.sLogPath + objUtil.IBCOMMON + "\\ofc365rst.txt") == true)
                    {
                        strConfirmationMsg += LocalizationUtility.GetLocalizedMessage("MSG_MICRO365_RESTORE_PROGRESS");
                        if (BriveDorMessageBoxForm.ShowYesNoDialog(strConfirmationMsg, PopupType.Ask, WindowType.TileView))
                        {
                            Util.DeleteFileEx(CurrentUserData.AppPath + "\\IBCOMMON\\ofc365rst.txt");
                            Util.DeleteFileEx(CurrentUserData.AppPath + objUtil.IBCOMMON + "\\Office365Progress.txt");
                            return true;
                        }
                        return false;
                    }
                }

                // Runs whether or not the block above was skipped. When that block did run, an
                // existing vmwrst.txt would already have returned there.
                if (File.Exists(objOper.sLogPath + objUtil.IBCOMMON + "\\vmwrst.txt") == true)
                {
                    strConfirmationMsg = LocalizationUtility.GetLocalizationString("MSG_VMWARE_APPEXIT");
                    if (BriveDorMessageBoxForm.ShowYesNoDialog(strConfirmationMsg, PopupType.Ask, WindowType.TileView))
                    {
                        EndVMwareRestore(objOper);
                        return true;
                    }
                    return false;
                }

                // Unlike the own-profile Oracle branch, Yes here calls EndOracleRestore, which
                // records the session end, instead of raising the stop-restore event.
                if (File.Exists(objOper.sLogPath + objUtil.IBCOMMON + "\\oracle_restore.txt") == true)
                {
                    strConfirmationMsg = LocalizationUtility.GetLocalizationString("MSG_ORACLE_RESTORE_PROGRESS");
                    if (BriveDorMessageBoxForm.ShowYesNoDialog(strConfirmationMsg, PopupType.Ask, WindowType.TileView))
                    {
                        EndOracleRestore(objOper);
                        return true;
                    }
                    return false;
                }


                // An unfinished search is stopped without asking, by writing "3" into a terminate
                // file named after the current user. Exit is still allowed.
                if (!ViewModelService.GetOperationStatus.IsSearchComplete)
                    RestoreViewModelService.Instance.WriteTerminateFile("search_term_" + Util.CurrentUser(GlobalOp.sAppPath) + ".txt", "3");

                return true;
            }
            catch (Exception ex)
            {
                // Any exception is traced and then the current process is killed immediately, so
                // the app ends without further prompts.
                objUtil.Write_UITrace("ApplicationExit(): " + ex.Message + ex.ToString());
                Process.GetCurrentProcess().Kill();
                return true;
            }
        }

        /// <summary>
        /// Reads the contents of vmwrst.txt and deletes the file. It then copies the marker's
        /// message lines into the restore session log and writes a stop-request status record.
        /// Finally it kills the helper process that matches the host entry.
        /// </summary>
        private void EndVMwareRestore(GlobalOperation objOper)
        {
            try
            {
                string strHostName = string.Empty;
                if (File.Exists(objOper.sLogPath + objUtil.IBCOMMON + "\\vmwrst.txt") == true)
                {
                    string strFileContent = string.Empty;
                    objUtil.Read_File(objOper.sLogPath + objUtil.IBCOMMON + "\\", "vmwrst.txt", Encoding.Unicode, ref strFileContent);
                    Util.DeleteFileEx(objOper.sLogPath + objUtil.IBCOMMON + "\\vmwrst.txt");

                    // Each line becomes one entry, with blank lines dropped. For example
                    // "hostA\n638000000000000000\nS42\nmsg" gives [hostA, 638000000000000000, S42,
                    // msg]. Entry 0 is the host, entry 1 is the start time in ticks, and entry 2
                    // is the session.
                    string[] str = strFileContent.Trim().Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

                    strHostName = str[0];
                    if (str.Length >= 2)    // terminate
                    {
                        // Entry 1 is parsed as DateTime ticks. Non-numeric text throws into the
                        // catch below, and the process kills after this block are then skipped.
                        DateTime XMLContent = new DateTime(Convert.ToInt64(str[1]));
                        string strSession = str[2];
                        if (str.Length >= 3)
                        {
                            // Entries from index 2 onward are written to the Session\Restore log
                            // for this session at level 0.
                            for (int i = 2; i <= str.Length - 1; i++)
                            {
                                objUtil.Write_Log(String.Format("\\{0}\\{1}\\{2}\\{3}", Util.CurrentUser(objOper.sLogPath), "Session", "Restore", strSession), str[i], 0);
                            }
                        }

                        // The cancel summary is logged at level 2, separate from the copied marker
                        // lines.
                        objUtil.Write_Log(String.Format("\\{0}\\{1}\\{2}\\{3}", Util.CurrentUser(objOper.sLogPath), "Session", "Restore", strSession), "VMware restore operation canceled by user.", 2);

                        // The count argument is (lines - 2) / 2. For example, 6 lines give 2.
                        objUtil.WriteToXMLFile(XMLContent, DateTime.Now.ToLocalTime(), objOper.sUsername, strSession,
                            (int)ServiceManager.XMLStatus.Stop_Request, ((str.Length - 2) / 2), 0, 0, 0, "VMware restore",
                            "string", true);
                    }
                }
                // When the host entry equals VMWARE_BKP_FOLDER_BKP, only the streaming client is
                // killed. Otherwise, including when the marker was absent and the host is empty,
                // both vmdisk executables are killed.
                if (!string.IsNullOrEmpty(strHostName) && strHostName == Constants.VMWARE_BKP_FOLDER_BKP)
                    Util.IsExeRunning("VmwareStreamingClient.exe", true);
                else
                {
                    Util.IsExeRunning("vmdisk.exe", true);
                    Util.IsExeRunning("vmdisk6.5.exe", true);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("EndVMwareRestore(): " + ex.Message + ex.ToString());
            }
        }

        /// <summary>
        /// Reads the contents of hypvrst.txt and deletes the file. Entry 0 is the start time in
        /// ticks, entry 1 is the session, and later entries are messages. It logs the cancel and
        /// writes a stop-request status record with all counts at 0, then kills hypervdisk.exe.
        /// </summary>
        private void EndHyperVRestore(GlobalOperation objOper)
        {
            try
            {
                if (File.Exists(objOper.sLogPath + objUtil.IBCOMMON + "\\hypvrst.txt") == true)
                {
                    string strFileContent = string.Empty;
                    objUtil.Read_File(objOper.sLogPath + objUtil.IBCOMMON + "\\", "hypvrst.txt", Encoding.Unicode, ref strFileContent);
                    Util.DeleteFileEx(objOper.sLogPath + objUtil.IBCOMMON + "\\hypvrst.txt");

                    string[] str = strFileContent.Trim().Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    // The raw marker content is traced so a bad tick value or a bad split can be
                    // diagnosed from the trace.
                    objUtil.Write_Trace($"EndHyperVRestore(): arrFileContent Length: {str.Length}, Content::{strFileContent}");

                    if (str.Length >= 2)    // terminate
                    {
                        DateTime XMLContent = new DateTime(Convert.ToInt64(str[0]));
                        string strSession = str[1];
                        if (str.Length >= 3)
                        {
                            // Only entries after the session, from index 2 onward, are copied into
                            // the session log.
                            for (int i = 2; i <= str.Length - 1; i++)
                            {
                                objUtil.Write_Log(String.Format("\\{0}\\{1}\\{2}\\{3}", Util.CurrentUser(objOper.sLogPath), "Session", "Restore", strSession), str[i], 0);
                            }
                        }

                        objUtil.Write_Log(String.Format("\\{0}\\{1}\\{2}\\{3}", Util.CurrentUser(objOper.sLogPath), "Session", "Restore", strSession), "HyperV restore operation canceled by user.", 2);
                        objUtil.Write_Trace($"EndHyperVRestore(): XMLContent srtme: {XMLContent}, session::{strSession}");

                        objUtil.WriteToXMLFile(XMLContent, DateTime.Now.ToLocalTime(), objOper.sUsername, strSession,
                            (int)ServiceManager.XMLStatus.Stop_Request, 0, 0, 0, 0, "HyperV restore", "string", true);
                    }
                }

                //Kill the process and remove the term file after the process is exited
                string hypervTerminateFilePath = $"{Util.GetAppDataPath()}IBCOMMON\\hyperv_rest_sch_term.txt";

                //kill process
                Util.IsExeRunning("hypervdisk.exe", true);

                // Polls every 100 ms with no timeout. The calling close path blocks until
                // hyperv_rest_sch_term.txt no longer exists.
                while (File.Exists(hypervTerminateFilePath))
                {
                    //wait till the process is completely exited
                    Thread.Sleep(100);
                }

                //Removing hyperV restore status
                Util.DeleteFileEx(objOper.sLogPath + objUtil.IBCOMMON + "\\hypvrst.txt");
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("EndHyperVRestore(): " + ex.Message + ex.ToString());
            }
        }

        /// <summary>
        /// Kills id_sqlbackup.exe, writes an empty sqlrstcancel.txt, and only then deletes the
        /// sqlrst.txt marker. Nothing happens when the marker is already gone.
        /// </summary>
        private void EndSQLRestore(GlobalOperation objOper)
        {
            try
            {
                if (File.Exists(objOper.sLogPath + objUtil.IBCOMMON + "\\sqlrst.txt") == true)
                {
                    Util.IsExeRunning("id_sqlbackup.exe", true);
                    SecureFile.WriteAllText(objOper.sLogPath + objUtil.IBCOMMON + "\\sqlrstcancel.txt", "");
                    Util.DeleteFileEx(objOper.sLogPath + objUtil.IBCOMMON + "\\sqlrst.txt");
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("EndSQLRestore(): " + ex.Message + ex.ToString());
            }
        }
        /// <summary>
        /// The marker is deleted whenever it exists. A status record is written only when it has at
        /// least 4 lines: ticks, session, database name and more. That record uses status 0 rather
        /// than Stop_Request, and its count is (lines - 2) / 2; for example, 4 lines give 1.
        /// </summary>
        private void EndOracleRestore(GlobalOperation objOper)
        {
            try
            {
                string strOracleRstFile = objOper.sLogPath + objUtil.IBCOMMON + "\\oracle_restore.txt";
                if (File.Exists(strOracleRstFile) == true)
                {
                    string strFileContent = string.Empty;
                    objUtil.Read_File(objOper.sLogPath + objUtil.IBCOMMON + "\\", "oracle_restore.txt", Encoding.Unicode, ref strFileContent);
                    Util.DeleteFileEx(strOracleRstFile);

                    string[] str = strFileContent.Trim().Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    if (str.Length >= 4)
                    {
                        // Each field is trimmed before use, so a trailing carriage return on a
                        // line does not reach the tick parse.
                        DateTime XMLContent = new DateTime(Convert.ToInt64(str[0].Trim()));
                        string strSession = str[1].Trim();
                        string strDbName = str[2].Trim();

                        string strOracleErrorCode = string.Format(LocalizationUtility.GetLocalizationString("LOG_ORACLE_RST_STARTED"), strDbName) + "\n" +
                            string.Format(LocalizationUtility.GetLocalizationString("LOG_ORACLE_RST_FAILED"), strDbName) + "\n" +
                            LocalizationUtility.GetLocalizationString("MSG_ORACLE_RST_USER_CANCELED");

                        objUtil.WriteToXMLFile(XMLContent, DateTime.Now.ToLocalTime(), objOper.sUsername, strSession, 0, ((str.Length - 2) / 2), 0, 0, 0, "Oracle restore", "string", true);
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("EndOracleRestore(): " + ex.Message + ex.ToString());
            }
        }
        /// <summary>
        /// Returns true to let the disconnect proceed. When reindexing is unfinished, a Yes returns
        /// true at once and skips every other check below. Unlike ApplicationExit, it does not mark
        /// reindexing complete.
        /// </summary>
        public bool IsUserDisconnecting()
        {
            GlobalOperation objOper = new GlobalOperation();
            try
            {
                #region Terminate Indexing Process Before Closing Application
                if (!ViewModelService.GetOperationStatus.IsReindexingComplete)
                {
                    if (BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizedMessage("MSG_STOPREINDEXING"), PopupType.Ask, WindowType.TileView))
                    {
                        objUtil.WriteFile(objOper.sAppPath + Util.CurrentUser(objOper.sAppPath) + "\\IDTEMP\\", "terminate_reindex.txt", "2", Encoding.Unicode);
                        return true;
                    }
                    else
                        return false;
                }
                #endregion

                // Scheduled backups also enter here. TerminateAllOperations then ignores a backup
                // that is scheduled-only.
                if (ViewModelService.Instance.IsRestoreInProgress || ViewModelService.Instance.IsBackupInProgress || !ViewModelService.GetOperationStatus.IsLocalBackupComplete)
                {
                    if (!TerminateAllOperations())
                        return false;
                }
                // Delete, put-back, search and snapshot work is checked only after backup and
                // restore have been dealt with.
                if (!CheckforOperationComplete())
                {
                    return false;
                }
                // The scheduler tab is checked last here, after any prompts. ApplicationExit
                // checks it first.
                ViewModelService.Instance.IsAllTabsUnSelected = true;
                if (ViewModelService.Instance.IsStaySchedulerTabSelected)
                    return false;
            }
            catch (Exception ex)
            {
                // Errors block the disconnect by returning false, whereas ApplicationExit kills
                // the process.
                objUtil.Write_Trace("Error in ApplicationClose.IsUserDisconnecting: " + ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when nothing of this profile needs stopping or the user agrees to stop it,
        /// and false when the user declines or an error occurs. The profile is compared against
        /// UserDetails' sProfilename. When both a backup and a restore belong to this profile, both
        /// stop events are raised.
        /// </summary>
        public bool TerminateAllOperations()
        {
            bool bOKPressed = true;
            try
            {
                if ((ViewModelService.Instance.IsBackupInProgress && !(ViewModelService.Instance.SchBackupIsRunning)) || ViewModelService.Instance.IsRestoreInProgress || !ViewModelService.GetOperationStatus.IsLocalBackupComplete)
                {
                    if (ViewModelService.Instance.Bckuprunningforprofile == UserDetails.GetUserDetailsObj().sProfilename || ViewModelService.Instance.Restrunningforprofile == UserDetails.GetUserDetailsObj().sProfilename)
                    {
                        bOKPressed = BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizedMessage("MSG_STOPBACKUPRESTORE"), PopupType.Ask, WindowType.TileView);
                        if (bOKPressed)
                        {
                            if (ViewModelService.Instance.Bckuprunningforprofile == UserDetails.GetUserDetailsObj().sProfilename)
                                ViewModelService.Instance.RaiseStopBackup(true, "");
                            if (ViewModelService.Instance.Restrunningforprofile == UserDetails.GetUserDetailsObj().sProfilename)
                                ViewModelService.Instance.RaiseStopRestore();
                            return true;
                        }
                        else
                            return false;
                    }
                }
                return bOKPressed;
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("TerminateAllOperations: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Final shutdown cleanup with no prompts. It notifies the tray, resets the login flag when
        /// the status key is "0", turns on automatic startup in the sync settings, deletes the
        /// local temp folder and detaches the time-change handler.
        /// </summary>
        public void ApplicationCloseFunc()
        {
            try
            {
                GlobalOperation objOper = new GlobalOperation();
                string strStatusKey = "";
                // This local Util shadows the field and is rooted at sAppPath with the profile
                // name stripped. The outer catch still traces through the field.
                Util objUtil = new Util(objOper.sAppPath, objOper.sEXEPath, Util.StripSpecialChars(objOper.sprofilename));
                try
                {
                    // The false argument only checks whether the tray executable runs.
                    // MAIN_APP_MINIMIZED goes to the tray only then, while TASK_STATUS is always
                    // sent.
                    if (Util.IsExeRunning(UserDetails.strTrayExeName, false))
                    {
                        GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.TCPCommand(GarviNix.TCP.Commands.MAIN_APP_MINIMIZED, "MainAppMin"));
                    }
                    GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.TCPCommand(GarviNix.TCP.Commands.TASK_STATUS, "MAINUI"));
                    // StatusKey is read from the ini under sLogPath, but Loggedin is written to
                    // the ini under sAppPath.
                    objUtil.ReadUserProfile(objOper.sLogPath + objUtil.IBCOMMON + "\\", objUtil.IBWINIDRIVEINI, objUtil.ELMERAIDRIVE, "StatusKey", ref strStatusKey);
                    if (strStatusKey == "0")
                    {
                        objUtil.WriteUserProfile(objOper.sAppPath + objUtil.IBCOMMON + "\\", objUtil.IBWINIDRIVEINI, objUtil.ELMERAIDRIVE, "Loggedin", "0");

                        try
                        {
                            // Loggedin value updating in .sync file
                            string currentUser = objOper.sUsername;
                            // When the GlobalOperation has no user name, it falls back to the
                            // UserName entry in the ini.
                            if (string.IsNullOrEmpty(currentUser))
                            {
                                objUtil.ReadUserProfile(objOper.sAppPath + objUtil.IBCOMMON + "\\", objUtil.IBWINIDRIVEINI, objUtil.ELMERAIDRIVE, "UserName", ref currentUser);
                            }
                            string syncAppDataFilePath = Sync.PathEngine.GetSyncAppDataFullFilePath(currentUser);

                            // AutomaticStartup is set only when both the user and the sync file
                            // path are non-empty. Errors in this block are swallowed so they
                            // cannot stop the rest of the close.
                            if (!string.IsNullOrEmpty(currentUser) && !string.IsNullOrEmpty(syncAppDataFilePath))
                            {
                                Sync.UserSettingsReaderWriter.SetConfigurationValue(syncAppDataFilePath, Sync.ConfigurationKey.AutomaticStartup, "true");
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failed TCP send or profile update is only logged, and the temp folder
                    // cleanup still runs.
                    TCPServer.WriteLog("App Close " + ex.Message + System.Environment.NewLine);
                }
                // Recursive delete of the local temp folder. If it throws, the outer catch traces
                // the error and the handler below is not detached.
                if (Directory.Exists(objOper.sAppPath + objOper.sLocalTemp))
                {
                    Directory.Delete(objOper.sAppPath + objOper.sLocalTemp, true);
                }

                // Detaches this handler from the static SystemEvents event, which would otherwise
                // keep this instance reachable.
                SystemEvents.TimeChanged -= SystemEvents_TimeChanged;

            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("ApplicationCloseFunc: " + ex.Message);
            }
        }

        private void SystemEvents_TimeChanged(object sender, EventArgs e)
        {
            try
            {
                // Work around to clear the cache for timezone info data. Because of a bug in the Windows OS, the clock will not restart the daylight saving time calculation after recovering from a timezone information timechange event. This way, the change will be honored, and the clock will accurately calculate when the next daylight savings event comes.
                objUtil.Write_Trace("SystemEvents TimeChanged triggered from MainUI");
                // Both caches are cleared so later time zone and culture lookups reread current
                // system settings instead of cached values.
                TimeZoneInfo.ClearCachedData();
                System.Globalization.CultureInfo.CurrentCulture.ClearCachedData();
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("SystemEvents_TimeChanged MainUI: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns false only when the user declines a stop prompt. The pending checks are delete,
        /// then put-back, then snapshot, and the first Yes runs StopOperation and returns true
        /// without checking the rest. An unfinished search is terminated without a prompt, and
        /// because of the else, the snapshot prompt appears only when the search is already
        /// complete. Exceptions return true, so errors never block the disconnect.
        /// </summary>
        public bool CheckforOperationComplete()
        {
            try
            {
                if (!ViewModelService.GetOperationStatus.IsDeleteComplete)
                {
                    if (!BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizedMessage("MSG_STOPDELETE"), PopupType.Ask, WindowType.TileView))
                        return false;
                    else
                    {
                        StopOperation();
                        return true;
                    }
                }
                if (!ViewModelService.GetOperationStatus.IsMTOComplete)
                {
                    if (!BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizedMessage("MSG_STOPPUTBACK"), PopupType.Ask, WindowType.TileView))
                        return false;
                    else
                    {
                        StopOperation();
                        return true;
                    }
                }
                if (!ViewModelService.GetOperationStatus.IsSearchComplete)
                    RestoreViewModelService.Instance.WriteTerminateFile("search_term_" + Util.CurrentUser(GlobalOp.sAppPath) + ".txt", "3");
                else if (!ViewModelService.GetOperationStatus.IsSnapshotsComplete)
                {
                    if (!BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizedMessage("MSG_STOPSNAPSHOT"), PopupType.Ask, WindowType.TileView))
                        return false;
                    else
                    {
                        StopOperation();
                        return true;
                    }

                }
                return true;
            }
            catch (System.Exception ex)
            {
                objUtil.Write_UITrace("CheckforOperationComplete: " + ex.Message);
                return true;
            }

        }

        /// <summary>
        /// Stops every unfinished task at once, not just the one the user was asked about. For each
        /// pending flag it writes "3" into a terminate file named after the task, with the stripped
        /// profile name and .txt. It then sets that flag to complete, so repeated calls write
        /// nothing. The reindex file carries no profile suffix.
        /// </summary>
        private void StopOperation()
        {
            try
            {
                if (!ViewModelService.GetOperationStatus.IsRenameComplete)
                {
                    WriteTerminateFile("rename_term_" + Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename) + ".txt", "3");
                    ViewModelService.GetOperationStatus.IsRenameComplete = true;
                }
                if (!ViewModelService.GetOperationStatus.IsAuthlistComplete)
                {
                    WriteTerminateFile("authlist_term_" + Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename) + ".txt", "3");
                    ViewModelService.GetOperationStatus.IsAuthlistComplete = true;
                }
                if (!ViewModelService.GetOperationStatus.IsGetFldSizeComplete)
                {
                    WriteTerminateFile("GetSize_term_" + Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename) + ".txt", "3");
                    ViewModelService.GetOperationStatus.IsGetFldSizeComplete = true;
                }
                if (!ViewModelService.GetOperationStatus.IsVersionHistryComplete)
                {
                    WriteTerminateFile("version_term_" + Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename) + ".txt", "3");
                    ViewModelService.GetOperationStatus.IsVersionHistryComplete = true;
                }
                if (!ViewModelService.GetOperationStatus.IsGetPropertiesComplete)
                {
                    WriteTerminateFile("GetProperties_term_" + Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename) + ".txt", "3");
                    ViewModelService.GetOperationStatus.IsGetPropertiesComplete = true;
                }
                if (!ViewModelService.GetOperationStatus.IsMTOComplete)
                {
                    WriteTerminateFile("mto_term_" + Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename) + ".txt", "3");
                    ViewModelService.GetOperationStatus.IsMTOComplete = true;
                }
                if (!ViewModelService.GetOperationStatus.IsSnapshotsComplete)
                {
                    WriteTerminateFile("snapshot_term_" + Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename) + ".txt", "3");
                    ViewModelService.GetOperationStatus.IsSnapshotsComplete = true;
                }
                if (!ViewModelService.GetOperationStatus.IsReindexingComplete)
                {
                    WriteTerminateFile("reindex_term.txt", "3");
                    ViewModelService.GetOperationStatus.IsReindexingComplete = true;
                }
            }
            catch (System.Exception ex)
            {
                objUtil.Write_UITrace("StopOperation :  " + ex.Message);
            }
        }
        /// <summary>
        /// The file is written under sAppPath through WriteintoUTF8file. A failure is only traced,
        /// and callers still mark their flag complete.
        /// </summary>
        public void WriteTerminateFile(string file, string data)
        {
            GlobalOperation objOper = new GlobalOperation();
            try
            {
                objUtil.WriteintoUTF8file(objOper.sAppPath, file, data, true);
            }
            catch (System.Exception ex)
            {
                objUtil.Write_UITrace("StopWrite :  " + ex.Message);
            }
        }
        /// <summary>
        /// Runs only when the user name actually changed. When the previous user's server ini has
        /// PAUSEBACKUP set to "1", a PAUSE_BACKUP command with that user is sent to the tray.
        /// </summary>
        public void LoginChanged(object sender, GarviNix.Utility.Util.UserChangedEventArgs e)
        {
            try
            {
                GlobalOperation objOper = new GlobalOperation();
                var strprevUser = e.PrevUserName;
                var strcurrUser = e.CurrentUser;
                if (strprevUser != strcurrUser)
                {
                    string strPause = string.Empty;
                    objUtil.ReadUserProfile(objOper.sAppPath + objUtil.IBCOMMON + @"\" + strprevUser + @"\", objUtil.IBWINSERVERINI, objUtil.ELMERAIDRIVE, "PAUSEBACKUP", ref strPause);
                    if (strPause == "1")
                    {
                        GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.TCPCommand(GarviNix.TCP.Commands.PAUSE_BACKUP, strprevUser));
                    }

                    // A backup or restore is stopped only when it runs for the profile reported by
                    // a fresh GlobalOperation. Stopping the backup also marks the local backup
                    // complete.
                    if (ViewModelService.Instance.Bckuprunningforprofile == objOper.sprofilename)
                    {
                        ViewModelService.Instance.RaiseStopBackup(true, strprevUser); ViewModelService.GetOperationStatus.IsLocalBackupComplete = true;
                    }
                    if (ViewModelService.Instance.Restrunningforprofile == objOper.sprofilename)
                    {
                        ViewModelService.Instance.RaiseStopRestore();
                    }
                }
            }
            catch { }
        }

    }
}
