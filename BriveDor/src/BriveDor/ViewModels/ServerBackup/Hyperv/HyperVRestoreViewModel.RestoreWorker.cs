/*
 * Runs a Hyper-V restore on a background worker thread for every virtual machine in
 * HyperVVMSelectionList, using the backup set folder in _hyperVBackupSetFolder. A backup path on a
 * mapped network drive is first rewritten to its UNC form, after a credentials dialog on the UI
 * thread. The worker then starts a session log, clears the progress files under IBCOMMON, writes
 * the total disk image size, and calls RestoreHyperV once per machine with a shared stopwatch and
 * running counters. It then writes the session log, records the job result, deletes the progress
 * files and shows a summary. All dialogs go through Application.Current.Dispatcher.Invoke because
 * this method does not run on the UI thread.
 */
using GarviNix.Utility;
using IDUserControlLib.ViewModels.MessageBoxServices;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TreeControls.Tree;

namespace BriveDor.ViewModels.ServerBackup.Hyperv
{
        public partial class HyperVRestoreViewModel : BriveDor.ViewModels.BaseViewModels.BaseViewModel, ITreeModel
        {
                /// <summary>
                /// BackgroundWorker DoWork handler, so every window and message box below is
                /// marshalled to the dispatcher. The outer try makes any unexpected exception end
                /// in the cleanup at the bottom rather than escaping the worker.
                /// </summary>
                private void bgwHyperVRestore_DoWork(object sender, DoWorkEventArgs e)
                {
                        try
                        {
                                // Declared once for the whole run and set when any machine's
                                // Hypervbackup.ini is found, so after one machine has it, every
                                // later machine also takes the per-machine result path and the run
                                // ends with the detailed summary.
                                Boolean biniexist = false;
                                // Machine name to VHDFile for machines restored without an ini
                                // file; it feeds the plain "finished" message in the final else
                                // branch.
                                Dictionary<string, string> lstVMsRestore = new Dictionary<string, string>();
                                // Per-machine results, filled only while biniexist is true, and
                                // turned into the summary text and session log lines after the
                                // loop.
                                List<RestoreDetails> lstRestoreDetails = new List<RestoreDetails>();

                                string orginalBackupSetPath = string.Empty;

                                // Prefers a "Backup" subfolder of the chosen set when one exists,
                                // so both layouts of a backup set resolve to the folder that holds
                                // the per-machine folders.
                                string strBackupDirPath = _hyperVBackupSetFolder;
                                if (Directory.Exists(strBackupDirPath + "\\Backup"))
                                {
                                        strBackupDirPath = strBackupDirPath + "\\Backup";
                                }

                                // Keeps the drive-letter form of the path, because
                                // strBackupDirPath may be replaced with a UNC path below and the
                                // ini lookup falls back to this form.
                                orginalBackupSetPath = strBackupDirPath;

                                // A path that starts with a backslash is already a UNC path, so
                                // only drive-letter paths go through the network drive check.
                                if (!strBackupDirPath.StartsWith(@"\"))
                                {
                                        var strSourceVMFile = strBackupDirPath;
                                        var srDestDriveLetter = strSourceVMFile[0].ToString();
                                        // Only a letter whose drive reports DriveType.Network is
                                        // converted; local drives keep their drive-letter path
                                        // unchanged.
                                        if (char.IsLetter(srDestDriveLetter, 0) && (new DriveInfo(srDestDriveLetter).DriveType == DriveType.Network))
                                        {
                                                var strUNCPath = ObjUtil.LetterToUNCPath(srDestDriveLetter);
                                                // A blank mapping means the letter could not be
                                                // resolved to a share, so the user is told which
                                                // letter failed and DoWork returns before any log or
                                                // progress file is created.
                                                if (string.IsNullOrEmpty(strUNCPath.Trim()))
                                                {
                                                        Application.Current.Dispatcher.Invoke(() =>
                                                        {
                                                                IDUserControlLib.ViewModels.MessageBoxServices.BriveDorMessageBoxForm.Show(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_VMREST_UNCERROR") + srDestDriveLetter
                                                                       , PopupType.InfoError, WindowType.Common);
                                                        });
                                                        return;
                                                }

                                                // Substring(2) drops the "X:" prefix and keeps the
                                                // rest of the path, for example "Z:\Sets\A" with a
                                                // mapping of "\\host\share" becomes
                                                // "\\host\share\Sets\A".
                                                strSourceVMFile = strUNCPath + strSourceVMFile.Substring(2);

                                                ObjUtil.Write_Trace("HyperVRestore UNC Path - Old: " + strSourceVMFile);

                                                bool bAuthFailed = false;
                                                // Invoke runs the lambda synchronously on the UI
                                                // thread, so changes it makes to bAuthFailed and
                                                // strSourceVMFile are visible to this thread once
                                                // Invoke returns.
                                                Application.Current.Dispatcher.Invoke(() =>
                                                {
                                                       // The dialog is created inside the dispatcher call
                                                       // because a WPF window must be built and shown on
                                                       // the UI thread.
                                                       IDUserControlLib.Views.Windows.NetworkPathBox.MapDriveAuthWindow mapDriveWindow = new IDUserControlLib.Views.Windows.NetworkPathBox.MapDriveAuthWindow(srDestDriveLetter, strUNCPath, true);
                                                        // Any window whose ToString text equals
                                                        // "BriveDor.Shell" becomes the owner, so CenterOwner
                                                        // places the dialog over it; if none match, the
                                                        // owner stays unset.
                                                        foreach (Window window in Application.Current.Windows)
                                                        {
                                                                if (window.ToString().Equals("BriveDor.Shell"))
                                                                        mapDriveWindow.Owner = window;
                                                        }
                                                        mapDriveWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                                        mapDriveWindow.ShowDialog();
                                                        if (!((IDUserControlLib.ViewModels.Folder_Selection.MapDriveAuthWindowViewModel)mapDriveWindow.DataContext).Result)
                                                        {
                                                                ObjUtil.Write_Trace("result " + ((IDUserControlLib.ViewModels.Folder_Selection.MapDriveAuthWindowViewModel)mapDriveWindow.DataContext).Result);
                                                                // Leaving here ends only the dispatched lambda, so
                                                                // the flag tells DoWork to stop the restore too.
                                                                bAuthFailed = true;
                                                                return;
                                                        }
                                                        else if (!string.IsNullOrEmpty(((IDUserControlLib.ViewModels.Folder_Selection.MapDriveAuthWindowViewModel)mapDriveWindow.DataContext).UNCPath)
                                                        && ((IDUserControlLib.ViewModels.Folder_Selection.MapDriveAuthWindowViewModel)mapDriveWindow.DataContext).UNCPath != strUNCPath)
                                                        {
                                                                strSourceVMFile = strSourceVMFile.Replace(strUNCPath, ((IDUserControlLib.ViewModels.Folder_Selection.MapDriveAuthWindowViewModel)mapDriveWindow.DataContext).UNCPath);
                                                        }

                                                });

                                                if (bAuthFailed)
                                                {
                                                        return;
                                                }

                                                ObjUtil.Write_Trace("HyperVRestore UNC Path: After update: " + strSourceVMFile);

                                                // From here on, every per-machine path is built from
                                                // the UNC form when the drive was a network drive.
                                                strBackupDirPath = strSourceVMFile;

                                        }
                                }
                                // The start time marks the session and is written to hypvrst.txt
                                // as ticks and to the job record at the end.
                                HyperVstartTime = System.DateTime.Now.ToLocalTime();
                                // sHyperVSessionlog is passed by ref so the call can set the
                                // session log name that the header, the summary lines and the job
                                // record all use.
                                Util.CreateTimeStampFile(ref sHyperVSessionlog);
                                ObjUtil.Write_Log("\\" + Util.CurrentUser(Util.GetAppDataPath()) + "\\" + @"Session" + "\\" + "Restore" + "\\" + sHyperVSessionlog, "[HEADER:]", LogOption.PLAIN);
                                // Create text file for Datetime to supply next Process
                                String sHyperVRestore = String.Empty;
                                // hypvrst.txt first holds the start ticks and the session log name
                                // on separate lines; later writes in the loop put the current
                                // machine's status into the same file.
                                sHyperVRestore = HyperVstartTime.Ticks + "\n";
                                sHyperVRestore = sHyperVRestore + sHyperVSessionlog + "\n";
                                //BugID::36904 New File added to Get the Accurate status from UI
                                ObjUtil.WriteFile(Util.GetAppDataPath() + @"IBCOMMON\" + "", "hypvrst.txt", sHyperVRestore, System.Text.Encoding.Unicode, false);
                                ObjUtil.Write_Trace("HyperV Restore: Created log file");
                                // Shows the restore progress tab before the size pass, so it is
                                // visible while the disk sizes are being read.
                                IsRestoreProgressTabVisible = true;


                                // Progress and status files left by an earlier run are deleted
                                // first, so readers of IBCOMMON do not see old totals, percentages
                                // or a restore summary from that run.
                                Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "HypervTotalSize.txt");
                                //BugID: 37650 - Cleaning restore txt files created, to avoid display of same restore summary details
                                Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "hypvrstsizefile.txt");

                                Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "HypervProgress.txt");
                                Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "HypervProgressPercentage.txt");
                                Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "hyperv_rest_sch_term.txt");

                                // Sum in bytes of every disk image in every selected machine's
                                // folder, for example a 40 GB .vhdx plus a 2 GB .avhdx gives 42
                                // GB; it is written to HypervTotalSize.txt for progress reporting.
                                long iVHDRestoreTotalSize = 0;

                                // First pass over the selection, only to measure sizes; a machine
                                // whose entry or folder cannot be read is logged and left out of
                                // the total instead of stopping the restore.
                                foreach (var login in HyperVVMSelectionList)
                                {
                                        try
                                        {
                                                VMBackupInfo objVMDisk = new VMBackupInfo();
                                                // Each entry is "Name\bId", split on the backspace
                                                // character; an entry with fewer than two parts
                                                // throws on detail[1] and is caught below.
                                                var detail = login.Split(new char[] { '\b' }, StringSplitOptions.RemoveEmptyEntries);
                                                objVMDisk.Name = detail[0];
                                                objVMDisk.VMID = detail[1];

                                                // A machine's backup folder is its converted name,
                                                // an underscore and its VMID, directly under the
                                                // backup path.
                                                string strVMDetailsFile = strBackupDirPath + "\\" + Util.ConvertMachineNameForHyperVStatic(objVMDisk.Name) + "_" + objVMDisk.VMID;
                                                // Get the total size of the VM disks
                                                DirectoryInfo diTop = new DirectoryInfo(strVMDetailsFile);
                                                // GetFiles reads only the top level of the folder,
                                                // and EndsWith is case-sensitive here, so upper-case
                                                // extensions or images in subfolders are not
                                                // counted.
                                                foreach (var fi in diTop.GetFiles())
                                                {
                                                        if (fi.Name.EndsWith(".vhdx") || fi.Name.EndsWith(".avhdx") || fi.Name.EndsWith(".vhd") || fi.Name.EndsWith(".avhd"))
                                                        {
                                                                iVHDRestoreTotalSize += fi.Length;
                                                        }
                                                }
                                        }
                                        catch (Exception ex)
                                        {
                                                ObjUtil.Write_UITrace("HyperVRestoreViewModel.bgwHyperVRestore_DoWork - unable to calculate disk size for " + login + " : " + ex.Message);
                                                // Log getting VM Size
                                        }
                                }
                                // Written even when the sum is zero, for example when no machine
                                // folder could be read.
                                SecureFile.WriteAllText(Util.GetAppDataPath() + @"IBCOMMON\" + "HypervTotalSize.txt", iVHDRestoreTotalSize.ToString());

                                // One stopwatch is shared by every RestoreHyperV call in the loop,
                                // so elapsed time covers the whole run rather than one machine.
                                Stopwatch bkpProgressTimer = new Stopwatch();
                                bkpProgressTimer.Reset();
                                bkpProgressTimer.Start();
                                int count = 0;
                                // With three machines the calls receive (count, countRemaining) as
                                // (0,3), (1,2) and (2,1), because the finally block advances both
                                // after each machine.
                                int countRemaining = HyperVVMSelectionList.Count;

                                //Setting up the Backup Progress Bar topanels
                                HyperVRestoreProgressInstance.IsBackupProgress = true;
                                IsProgressTabVisible = true;
                                Boolean bRestoreSummary = false;
                                HyperVRestoreProgressInstance.HeaderText = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("HYPERV_RESTORE_INPROGRESS");
                                HyperVRestoreProgressInstance.FileName = "";

                                // Second pass does the restores; the outer per-machine try makes
                                // one machine's failure get logged while the loop goes on with the
                                // next one.
                                foreach (var login in HyperVVMSelectionList)
                                {
                                        try
                                        {
                                                IsHyperVRestorePregressTextVisible = true;
                                                RestoreDetails objBackupDetails = new RestoreDetails();
                                                VMBackupInfo objVMDisk = new VMBackupInfo();
                                                // Unlike the size pass, the entry is trimmed before
                                                // splitting, so surrounding whitespace does not end
                                                // up in the name or VMID.
                                                var detail = login.Trim().Split(new char[] { '\b' }, StringSplitOptions.RemoveEmptyEntries);
                                                objVMDisk.Name = detail[0];
                                                objVMDisk.VMID = detail[1];
                                                // VHDFile starts empty here; it appears in the start
                                                // log line and as the value kept in lstVMsRestore.
                                                objVMDisk.VHDFile = "";
                                                objVMDisk.MetaDataFile = (strBackupDirPath + "\\" + Util.ConvertMachineNameForHyperVStatic(objVMDisk.Name) + "_" + objVMDisk.VMID + "\\" + "IBHypMetadata.xml");

                                                ObjUtil.Write_Trace("strBackupDirPath :" + strBackupDirPath);
                                                ObjUtil.Write_Trace("Restore ini path: " + strBackupDirPath + "\\" + Util.ConvertMachineNameForHyperVStatic(objVMDisk.Name) + "_" + objVMDisk.VMID + "\\" + "Hypervbackup.ini");

                                                //For Backward Compatibility issue ,earlier hypervbackup.ini file is accessed from backupset path,now has been moved into set id folder

                                                if (File.Exists(strBackupDirPath + "\\" + Util.ConvertMachineNameForHyperVStatic(objVMDisk.Name) + "_" + objVMDisk.VMID + "\\" + "Hypervbackup.ini"))
                                                {
                                                        ObjUtil.Write_Trace("Restore ini file exists." + strBackupDirPath + "\\" + objVMDisk.Name + "_" + objVMDisk.VMID + "\\" + "Hypervbackup.ini");
                                                        biniexist = true;
                                                }
                                                else if (File.Exists(orginalBackupSetPath + "\\" + Util.ConvertMachineNameForHyperVStatic(objVMDisk.Name) + "_" + objVMDisk.VMID + "\\" + "Hypervbackup.ini"))
                                                {
                                                        ObjUtil.Write_Trace("Restore ini file exists" + strBackupDirPath + "\\" + objVMDisk.Name + "_" + objVMDisk.VMID + "\\" + "Hypervbackup.ini");
                                                        biniexist = true;
                                                }

                                                try
                                                {
                                                        ObjUtil.Write_Trace($"HyperVRestoreCancelled Flag: {HyperVRestoreCancelled}");
                                                        // The cancel flag is checked before each machine, so
                                                        // once it is set, the remaining machines skip
                                                        // RestoreHyperV but are still counted and get a
                                                        // result.
                                                        if (!HyperVRestoreCancelled)
                                                        {
                                                                string combinedLog = "Started HyperV Restore for " + objVMDisk.Name + "_" + objVMDisk.VMID + "/" + objVMDisk.VHDFile;
                                                                HyperVRestoreLogList.Add(combinedLog);
                                                                ObjUtil.WriteFile(Util.GetAppDataPath() + @"IBCOMMON\" + "", "hypvrst.txt", combinedLog, System.Text.Encoding.Unicode, false);

                                                                // The counters passed here are the values before
                                                                // this machine is counted, so the first machine gets
                                                                // count 0.
                                                                RestoreHyperV(objVMDisk, strBackupDirPath, bkpProgressTimer, count, countRemaining);
                                                                combinedLog = "HyperV Restore Completed for " + objVMDisk.Name;
                                                                HyperVRestoreLogList.Add(combinedLog);

                                                        }

                                                        // Checked again after the restore, so a cancel that
                                                        // arrives while this machine is restoring records
                                                        // this machine as cancelled too.
                                                        if (HyperVRestoreCancelled)
                                                        {
                                                                objBackupDetails.vmName = objVMDisk.Name;
                                                                objBackupDetails.bSuccess = false;
                                                                objBackupDetails.sError = "Restore cancelled for machine: " + (objVMDisk.Name);
                                                                HyperVRestoreLogList.Add(objBackupDetails.sError);
                                                        }
                                                }
                                                catch (Exception ex)
                                                {
                                                        // A restore that throws is this machine's failure,
                                                        // so the machine still gets its result below.
                                                        ObjUtil.Write_UITrace("Error in HyperVRestoreViewModel.HyperVRestoreNowCommandExecute: restore of " + objVMDisk.Name + " failed: " + ex.Message);
                                                        bHyperVRestoreSuccess = false;
                                                        HyperVstrRestoreErrorMsg = ex.Message;
                                                }
                                                finally
                                                {
                                                        // In finally so the counters advance whether the
                                                        // restore completed, was skipped or threw.
                                                        count++;
                                                        countRemaining--;
                                                }
                                                //If Only backupset with .ini file 
                                                if (biniexist)
                                                {
                                                        if (HyperVRestoreCancelled)
                                                        {
                                                                // A cancelled machine is always recorded as failed
                                                                // with the fixed cancellation text, whatever
                                                                // RestoreHyperV left in the shared status fields.
                                                                HyperVstrRestoreErrorMsg = "Restore operation has been cancelled.";
                                                                objBackupDetails.vmName = objVMDisk.Name;
                                                                objBackupDetails.bSuccess = false;
                                                                objBackupDetails.sError = HyperVstrRestoreErrorMsg;
                                                                lstRestoreDetails.Add(objBackupDetails);
                                                                HyperVRestoreLogList.Add(HyperVstrRestoreErrorMsg);
                                                                ObjUtil.WriteFile(Util.GetAppDataPath() + @"IBCOMMON\" + "", "hypvrst.txt", HyperVstrRestoreErrorMsg, System.Text.Encoding.Unicode, false);
                                                        }
                                                        else
                                                        {
                                                                objBackupDetails.vmName = objVMDisk.Name;
                                                                // bHyperVRestoreSuccess and HyperVstrRestoreErrorMsg
                                                                // are class fields that this method does not reset
                                                                // between machines, so each entry takes whatever
                                                                // value they hold when its restore ends.
                                                                objBackupDetails.bSuccess = bHyperVRestoreSuccess;
                                                                objBackupDetails.sError = HyperVstrRestoreErrorMsg;
                                                                lstRestoreDetails.Add(objBackupDetails);
                                                                HyperVRestoreLogList.Add(HyperVstrRestoreErrorMsg);
                                                                ObjUtil.WriteFile(Util.GetAppDataPath() + @"IBCOMMON\" + "", "hypvrst.txt", HyperVstrRestoreErrorMsg, System.Text.Encoding.Unicode, false);
                                                        }
                                                }
                                                else
                                                {
                                                        // Dictionary.Add throws on a repeated machine name;
                                                        // the per-machine catch then logs it, and that
                                                        // machine is left out of the finish list.
                                                        lstVMsRestore.Add(objVMDisk.Name, objVMDisk.VHDFile);
                                                }
                                                // Recomputed for each machine: it is true here only
                                                // when the log list is empty, and the summary pass
                                                // below can set it again.
                                                bRestoreSummary = false;
                                                if (HyperVRestoreLogList.Count == 0)
                                                {
                                                        bRestoreSummary = true;
                                                }

                                        }
                                        catch (Exception ex)
                                        {
                                                ObjUtil.Write_UITrace("Error in HyperVRestoreViewModel.HyperVRestoreNowCommandExecute: " + ex.Message.ToString());

                                        }
                                        // Deleted after every machine so the next machine's
                                        // progress starts from an empty file.
                                        Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "HypervProgress.txt");
                                }
                                bkpProgressTimer.Stop();
                                bkpProgressTimer.Reset();

                                // Chooses the output: the detailed per-machine summary and job
                                // record when any ini file was found, otherwise the short finish
                                // message with the machine list.
                                if (biniexist)
                                {
                                        string strMessage = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("HYPERV_RESTORE_SUMMARY1");

                                        ObjUtil.Write_Trace("Count of lstRestoreDetails: " + lstRestoreDetails.Count);
                                        string messageDetails = string.Empty;
                                        string messageDetailsForLog = string.Empty;
                                        if (lstRestoreDetails.Count > 0)
                                        {
                                                foreach (RestoreDetails restoreString in lstRestoreDetails)
                                                {
                                                        try
                                                        {
                                                                messageDetails += restoreString.vmName;
                                                                messageDetailsForLog += restoreString.vmName;
                                                                // Three outcomes: success; a failure whose error
                                                                // text contains "Completed", shown as completed; any
                                                                // other failure, shown with its reason, which also
                                                                // sets bRestoreSummary and makes the job record a
                                                                // failure.
                                                                if (restoreString.bSuccess)
                                                                {
                                                                        messageDetails += " : " + IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("HDR_HYPERV_RESTORE_SUCC") + "\n";
                                                                        messageDetailsForLog += " : " + IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("HDR_HYPERV_RESTORE_SUCC") + "\n";
                                                                }
                                                                else if (restoreString.sError.Contains("Completed"))
                                                                {
                                                                        messageDetails += " : " + IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("LBL_COMPLETED") + "\n";
                                                                        messageDetailsForLog += " : " + IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("LBL_COMPLETED") + "\n";
                                                                }
                                                                else
                                                                {
                                                                        messageDetails += " : " + IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("HDR_HYPERV_RESTORE_FAIL") + "\n" + IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_EMAIL_REASON") + restoreString.sError + "\n";
                                                                        messageDetailsForLog += " : " + IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("HDR_HYPERV_RESTORE_FAIL") + "\n" + IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_EMAIL_REASON") + restoreString.sError + "\n";
                                                                        bRestoreSummary = true;
                                                                }
                                                                // Only the on-screen text gets the extra line
                                                                // between machines; the log text does not.
                                                                messageDetails += Environment.NewLine;
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                                ObjUtil.Write_UITrace("HyperVRestoreViewModel.bgwHyperVRestore_DoWork - unable to build summary for VM " + restoreString.vmName + " : " + ex.Message);
                                                        }

                                                }
                                        }
                                        try
                                        {
                                                if (HyperVRestoreLogList.Count == 0)
                                                {
                                                        bRestoreSummary = true;
                                                }
                                                // With a single string argument the join returns
                                                // that string unchanged, so the session log gets the
                                                // same lines as the summary without the blank
                                                // separators.
                                                ObjUtil.Write_Log("\\" + Util.CurrentUser(Util.GetAppDataPath()) + "\\" + @"Session" + "\\" + "Restore" + "\\" + sHyperVSessionlog, string.Join("\n", messageDetailsForLog), LogOption.PLAIN);
                                                ObjUtil.Write_Trace("HyperVCFlag:" + HyperVRestoreCancelled + ", HyperVFFlag:" + bRestoreSummary + ", HVSLog:" + sHyperVSessionlog + ", HVLogCount:" + HyperVVMSelectionList.Count + " ");
                                                // Result type: a cancelled run is JOB_TERMINATION;
                                                // otherwise bRestoreSummary false gives JOB_SUCCESS
                                                // and true gives JOB_FAILED, for example one failed
                                                // machine out of three marks the whole job failed.
                                                ObjUtil.WriteToXMLFile(HyperVstartTime, System.DateTime.Now.ToLocalTime(), BriveDor.ViewModels.Utility.CurrentUserData.Username, sHyperVSessionlog, (HyperVRestoreCancelled == true ? (int)BackupSummary.ResultType.JOB_TERMINATION : (bRestoreSummary == false ? (int)BackupSummary.ResultType.JOB_SUCCESS : (int)BackupSummary.ResultType.JOB_FAILED)), HyperVVMSelectionList.Count, 0, 0, 0, ("HyperV Restore"), ("string"), true);
                                        }
                                        catch (Exception ex)
                                        {
                                                ObjUtil.Write_Trace("Exception occured while creating Hyper-V log " + ex.Message);
                                        }
                                        ObjUtil.Write_Trace("strDetails String: " + messageDetails);

                                        // The progress files are removed and the tabs hidden
                                        // before the summary is shown.
                                        IsProgressTabVisible = false;
                                        IsRestoreProgressTabVisible = false;
                                        Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "HypervProgress.txt");
                                        Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "HypervTotalSize.txt");
                                        Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "hypvrstsizefile.txt");
                                        Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "hypvrst.txt");
                                        Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "hyperv_rest_sch_term.txt");
                                        Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "HypervProgressPercentage.txt");
                                        Application.Current.Dispatcher.Invoke(() =>
                                        {
                                                IDUserControlLib.ViewModels.MessageBoxServices.BriveDorMessageBoxForm.Show(strMessage + "\r\n\n" + messageDetails
                                                                                , PopupType.InfoError, WindowType.Common);
                                        });
                                }
                                else
                                {
                                        string messageRestoreFinish = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("HYPERV_RST_FINISH");

                                        // One line per machine as "Name - VHDFile", joined with
                                        // CRLF; an empty VHDFile leaves the line as "Name - ".
                                        string vmList = string.Join("\r\n", lstVMsRestore.Select(item => item.Key.Trim() + " - " + item.Value.Trim()).ToArray());
                                        IsProgressTabVisible = false;
                                        Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "HypervProgress.txt");
                                        Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "HypervTotalSize.txt");
                                        Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "hypvrstsizefile.txt");
                                        Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "hypvrst.txt");
                                        Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "hyperv_rest_sch_term.txt");
                                        Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "HypervProgressPercentage.txt");
                                        // The finish message is shown through the dispatcher, and
                                        // the restore tab is hidden after the Invoke call returns.
                                        Application.Current.Dispatcher.Invoke(new Action(() =>
                                        {
                                                IDUserControlLib.ViewModels.MessageBoxServices.BriveDorMessageBoxForm.Show(messageRestoreFinish + "\r\n " + vmList
                                                                                , PopupType.InfoError, WindowType.Common);
                                        }));
                                        IsRestoreProgressTabVisible = false;
                                }
                        }
                        catch (Exception ex)
                        {

                                // Any exception that escapes the steps above ends here: the error
                                // is traced, every progress and status file under IBCOMMON is
                                // removed, and the restore tab is hidden, so no later run or
                                // reader sees half-finished state.
                                ObjUtil.Write_UITrace("Error in HyperVRestoreViewModel.bgwHyperVRestore_DoWork: " + ex.Message.ToString());
                                Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "HypervProgress.txt");
                                Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "HypervTotalSize.txt");
                                Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "hypvrstsizefile.txt");
                                Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "hypvrst.txt");
                                Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "HypervProgressPercentage.txt");
                                Util.DeleteFileEx(Util.GetAppDataPath() + @"IBCOMMON\" + "hyperv_rest_sch_term.txt");
                                IsRestoreProgressTabVisible = false;

                        }
                }

        }
}
