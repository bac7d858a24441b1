/*
 * Runs an express Hyper-V restore on a BackgroundWorker thread and then resets the view model's
 * restore state when the worker finishes. DoWork takes the metadata XML path from its argument and
 * turns a mapped-drive backup folder into a UNC path after asking for credentials. It then starts
 * a session log, sums the selected VMs' virtual disk sizes into a shared IBCOMMON file and
 * restores each selected VM in turn through RestoreHyperVExpress. It collects a result for each
 * VM, writes the session log and an XML record, deletes its IBCOMMON work files and shows a
 * summary on the UI thread. RunWorkerCompleted then clears the progress flags and the cancel flag,
 * and marks restore as stopped in the shared view-model service.
 */
using System;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.ServerBackup;
using BriveDor.ViewModels.Utility;
using TreeControls.Tree;
using BriveDor.ViewModels.ServerBackup.CommonControls;
using IDUserControlLib.Views.Windows.NetworkPathBox;
using System.IO;
using System.Linq;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.ViewModels.Folder_Selection;

namespace BriveDor.ViewModels.ServerBackup.Hyperv
{
    public partial class HyperVRestoreViewModel : BaseViewModel, ITreeModel
    {
        #region Restore

        /// <summary>
        /// Worker-thread body of the express restore. Every UI action goes through
        /// Application.Current.Dispatcher.Invoke. Any exception not caught inside is handled by the
        /// outer catch at the end, which deletes the work files and hides the progress tab.
        /// </summary>
        private void bgwHyperVRestoreExpress_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // This flag is never reset inside the VM loop. Once any VM's backup.ini is found, it
            // picks the detailed summary path, and every later VM is recorded in
            // lstRestoreDetails.
            bool blnBackupIniFound = false;
            // Maps VM name to VHDFile for VMs handled while no backup.ini had yet been found. Add
            // throws on a repeated name, and the per-VM catch traces that.
            Dictionary<string, string> dicRestoreLogData = new Dictionary<string, string>();
            List<RestoreDetails> lstRestoreDetails = new List<RestoreDetails>();


            try
            {
                string strCurrentBackupDir = string.Empty;

                // The cast throws InvalidCastException for a non-string argument, and the outer
                // catch handles it.
                string sMetaDataXmlFilePath = ((string)e.Argument);

                string fromPath = this._hyperVBackupSetFolder;

                strCurrentBackupDir = fromPath;

                // A single leading backslash marks a UNC path, which is used unchanged.
                if (fromPath.StartsWith("\\"))
                {
                    // UNC Path: No need to resolve.
                }
                else
                {
                    string strSourceVMFile = fromPath;
                    // An empty fromPath throws IndexOutOfRangeException here, and the outer catch
                    // handles it. A first character that isn't a letter leaves the path as it is.
                    string fromPathSrcDestDriveLetter = fromPath[0].ToString();

                    if (char.IsLetter(fromPathSrcDestDriveLetter, 0))
                    {
                        DriveInfo drvInfo = new DriveInfo(fromPathSrcDestDriveLetter);
                        if (drvInfo.DriveType == DriveType.Network)
                        {
                            // Mapped Drive
                            // Need to resolve mapped path
                            string srcVMDestUNCPath = string.Empty;

                            // If the letter can't be turned into a UNC root, the user is told and
                            // DoWork returns before any log or progress file is created.
                            srcVMDestUNCPath = ObjUtil.LetterToUNCPath(fromPathSrcDestDriveLetter);
                            if (string.IsNullOrEmpty(srcVMDestUNCPath.Trim()))
                            {
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    IDUserControlLib.ViewModels.MessageBoxServices.BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_VMREST_UNCERROR") + fromPathSrcDestDriveLetter, IDUserControlLib.ViewModels.MessageBoxServices.PopupType.OKOption, IDUserControlLib.ViewModels.MessageBoxServices.WindowType.NotSet, false);
                                }));                                
                                return;
                            }
                            // Substring(2) drops the drive letter and colon, for example
                            // "Z:\Backups\Set1" with Z mapped to "\\srv\share" becomes
                            // "\\srv\share\Backups\Set1".
                            strSourceVMFile = srcVMDestUNCPath + strSourceVMFile.Substring(2);
                            ObjUtil.Write_Trace("HyperVRestore UNC Path - Old: " + strSourceVMFile);

                            // Ask for credentials to map the drive again
                            bool bAuthFailed = false;
                            // The dialog has to be created and shown on the UI thread. Invoke is
                            // synchronous, so the worker waits here until the dialog closes.
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                var mapDriveWindow = new MapDriveAuthWindow(fromPathSrcDestDriveLetter, srcVMDestUNCPath, true);
                                // The dialog's owner is the window whose ToString text equals that
                                // name. If no window matches, Owner stays unset.
                                foreach (Window win in System.Windows.Application.Current.Windows)
                                {
                                    if (win.ToString().Equals("BriveDor.Shell"))
                                    {
                                        mapDriveWindow.Owner = win;
                                    }
                                }
                                mapDriveWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                mapDriveWindow.ShowDialog();
                                if (!((MapDriveAuthWindowViewModel)mapDriveWindow.DataContext).Result)
                                {
                                    ObjUtil.Write_Trace("result " + ((MapDriveAuthWindowViewModel)mapDriveWindow.DataContext).Result.ToString());
                                    bAuthFailed = true;
                                    // This return leaves only the lambda, so bAuthFailed carries
                                    // the outcome back to the worker thread.
                                    return;
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(((MapDriveAuthWindowViewModel)mapDriveWindow.DataContext).UNCPath))
                                    {
                                        // If the user entered a different UNC root in the dialog,
                                        // that root replaces the resolved one in the path.
                                        if (((MapDriveAuthWindowViewModel)mapDriveWindow.DataContext).UNCPath != srcVMDestUNCPath)
                                        {
                                            strSourceVMFile = strSourceVMFile.Replace(srcVMDestUNCPath, ((MapDriveAuthWindowViewModel)mapDriveWindow.DataContext).UNCPath);
                                        }
                                    }
                                }
                            }));
                            // A cancelled or failed credential prompt ends the restore before any
                            // log is created.
                            if (bAuthFailed)
                            {
                                return;
                            }
                            ObjUtil.Write_Trace("HyperVRestore UNC Path: After update: " + strSourceVMFile);
                            // From here on fromPath is the UNC form. strCurrentBackupDir keeps the
                            // path as first chosen.
                            fromPath = strSourceVMFile;
                        }
                        else
                        {
                            // Local path
                        }
                    }
                }//Changes fo mappped drive path -end

                HyperVstartTime = DateTime.Now.ToLocalTime();

                // CreateTimeStampFile sets sHyperVSessionlog through ref. The same name is used
                // for this header, for the fallback log at 376 and for the XML record.
                Util.CreateTimeStampFile(ref sHyperVSessionlog);
                ObjUtil.Write_Log(string.Format("\\{0}\\{1}\\{2}\\{3}", Util.CurrentUser(Util.GetAppDataPath()), "Session", "Restore", sHyperVSessionlog), "[HEADER:]", 0);
                string sb = string.Empty;
                // hypvrst.txt starts with the start time in ticks on one line and the session log
                // name on the next.
                sb = HyperVstartTime.Ticks.ToString() + "\n";
                sb += sHyperVSessionlog + "\n";

                ObjUtil.WriteFile(Util.GetAppDataPath() + "IBCOMMON\\", "hypvrst.txt", sb.ToString(), Encoding.Unicode);

                ObjUtil.Write_Trace("HyperV Restore: Created log file");

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    IsRestoreProgressTabVisible = true;
                }));
                // Deletes the size, progress and termination files a previous run may have left in
                // IBCOMMON, before this run writes its own.
                Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\HypervTotalSize.txt");
                Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\hypvrstsizefile.txt");
				Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\HypervProgress.txt");
				Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\HypervProgressPercentage.txt");
				Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\hyperv_rest_sch_term.txt");
				// Running byte total across all selected VMs, for example 10 GB plus 5 GB of disks
				// gives 15 GB written as a decimal string.
				long dirpathDirSize = 0;
                foreach (string hypervVMitemName in HyperVVMSelectionList)
                {
                    try
                    {
                        VMBackupInfo hypervVMitem = new VMBackupInfo();
                        // Entries are split on the backspace character with empty parts dropped,
                        // and part 0 is the VM name. An empty entry throws at index 0, and that
                        // VM's size is skipped.
                        string[] hypervVMArray = hypervVMitemName.Split(new char[] { '\u0008' }, StringSplitOptions.RemoveEmptyEntries);
                        hypervVMitem.Name = hypervVMArray[0];
                        hypervVMitem.VMID = string.Empty;

                        // The VM's folder is the backup set folder plus the converted machine
                        // name, the same rule used for backup.ini below.
                        var vmFolderPath = fromPath + "\\" + Util.ConvertMachineNameForHyperVStatic(hypervVMitem.Name);

                        DirectoryInfo dirpathDir = new DirectoryInfo(vmFolderPath);
                        // Searches all subfolders. An exception here or in the loop below is
                        // traced, and the VM's disks count for nothing in the total.
                        FileInfo[] dirpathValue = dirpathDir.EnumerateFiles("*.vhd*", SearchOption.AllDirectories).ToArray();

                        foreach (var item in dirpathValue)
                        {
                            // The pattern only narrows the search. This case-sensitive suffix
                            // check decides which files count.
                            if (item.Name.EndsWith(".vhdx") || item.Name.EndsWith(".avhdx") || item.Name.EndsWith(".vhd") || item.Name.EndsWith(".avhd"))
                                dirpathDirSize = dirpathDirSize + item.Length;
                        }
                    }
                    catch (Exception ex1)
                    {
                        ObjUtil.Write_UITrace("HyperVRestoreViewModel.bgwHyperVRestoreExpress_DoWork - unable to calculate disk size for " + hypervVMitemName + " : " + ex1.Message);
                    }
                }
                // The total is written even when some VMs failed to size, in which case it covers
                // only the disks that were counted.
                SecureFile.WriteAllText(Util.GetAppDataPath() + "IBCOMMON\\HypervTotalSize.txt", dirpathDirSize.ToString());

                #region Restore VMs

                Stopwatch totalStopWatch = new System.Diagnostics.Stopwatch();
                totalStopWatch.Reset();//Reset the stopWatch object
                totalStopWatch.Start();//Start the StopWatch to calculate the total time taken by Backup process.

                // Both counts go to RestoreHyperVExpress. With three VMs, the calls get (0,3),
                // (1,2) and (2,1).
                int nTotalVMSelectedCnt = 0;
                int nTotalVMLeftCnt = 0;
                nTotalVMLeftCnt = HyperVVMSelectionList.Count;

                HyperVRestoreProgressInstance.IsBackupProgress = true;
                
                IsProgressTabVisible = true; //Since the ctrl panel should not be visible while the progress window is visible
                bool blnUpdateFailed = false;//Also set when there are no log entries, so the summary reports the right status

                HyperVRestoreProgressInstance.HeaderText = LocalizationUtility.GetLocalizationString("HYPERV_RESTORE_INPROGRESS");
                HyperVRestoreProgressInstance.FileName = "";
                foreach (string sItem in HyperVVMSelectionList)//For restore start
                {
                    try
                    {
                        
                        IsHyperVRestorePregressTextVisible = true;
                        RestoreDetails oRestoreDetail = new RestoreDetails();
                        VMBackupInfo backUpVM = new VMBackupInfo();
                        // The name is taken the same way as in the size loop, and sItem is trimmed
                        // first.
                        string[] sel = sItem.Trim().Split(new char[] { '\u0008' }, StringSplitOptions.RemoveEmptyEntries); //Name, guid

                        backUpVM.Name = sel[0];
                        backUpVM.VMID = string.Empty;
                        backUpVM.VHDFile = "";
                        // Every VM gets the same metadata XML path from the worker argument.
                        backUpVM.MetaDataFile = sMetaDataXmlFilePath;
                        ObjUtil.Write_Trace("strBackupDirPath :" + fromPath);
                        ObjUtil.Write_Trace("Restore ini path: " + fromPath + "\\" + Util.ConvertMachineNameForHyperVStatic(backUpVM.Name) + "\\backup.ini");
                        // A VMID is read only when backup.ini exists. If it doesn't, VMID stays
                        // empty and the restore still runs.
                        if (File.Exists(fromPath + "\\" + Util.ConvertMachineNameForHyperVStatic(backUpVM.Name) + "\\backup.ini"))
                        {
                            ObjUtil.Write_Trace("Restore ini file exists." + fromPath + "\\" + backUpVM.Name + "\\backup.ini");
                            try
                            {
                                backUpVM.VMID = ObjUtil.ReadIniFile(fromPath + "\\" + Util.ConvertMachineNameForHyperVStatic(backUpVM.Name) + "\\backup.ini", "VMDET", "VID");
                            }
                            catch (Exception exGetVMGUID)
                            {
                                ObjUtil.Write_Trace("HyperVRestoreViewModel.bgwHyperVRestoreExpress_DoWork - unable to read GUID from backup.ini for VM " + backUpVM.Name + " : " + exGetVMGUID.Message);
                            }
                            blnBackupIniFound = true;
                        }
                        else if (File.Exists(strCurrentBackupDir + "\\" + Util.ConvertMachineNameForHyperVStatic(backUpVM.Name) + "\\backup.ini"))
                        {
                            ObjUtil.Write_Trace("Restore ini file exists" + fromPath + "\\" + backUpVM.Name + "\\backup.ini");
                            try
                            {
                                backUpVM.VMID = ObjUtil.ReadIniFile(fromPath + "\\" + Util.ConvertMachineNameForHyperVStatic(backUpVM.Name) + "\\backup.ini", "VMDET", "VID");
                            }
                            catch (Exception exGetVMGUID)
                            {
                                ObjUtil.Write_Trace("HyperVRestoreViewModel.bgwHyperVRestoreExpress_DoWork - unable to read GUID from backup.ini for VM " + backUpVM.Name + " : " + exGetVMGUID.Message);
                            }
                            blnBackupIniFound = true;
                        }
                        try
                        {
                            ObjUtil.Write_Trace(string.Format("HyperVRestoreCancelled Flag: {0}", HyperVRestoreCancelled));
                            // Cancellation is checked before each VM, so once the flag is set, the
                            // remaining VMs skip RestoreHyperVExpress and are marked as cancelled.
                            if (!HyperVRestoreCancelled)
                            {
                                string lStr = "Started HyperV Restore for " + backUpVM.Name;
                                HyperVRestoreLogList.Add(lStr);
                                ObjUtil.WriteFile(Util.GetAppDataPath() + "IBCOMMON\\", "hypvrst.txt", lStr.ToString(), Encoding.Unicode);
                                // The stopwatch keeps running across VMs, so it measures the whole
                                // restore, not a single VM.
                                RestoreHyperVExpress(backUpVM, fromPath, totalStopWatch, nTotalVMSelectedCnt, nTotalVMLeftCnt);
                                lStr = "HyperV Restore Completed for " + backUpVM.Name;
                                HyperVRestoreLogList.Add(lStr);

                            }

                            if (HyperVRestoreCancelled)
                            {
                                // These values only reach the summary through the cancelled branch
                                // below, which overwrites sError.
                                oRestoreDetail.vmName = backUpVM.Name;
                                oRestoreDetail.bSuccess = false;
                                oRestoreDetail.sError = "Restore cancelled for machine: " + backUpVM.Name;
                                HyperVRestoreLogList.Add(oRestoreDetail.sError);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A restore that throws is this VM's failure, so the VM still gets its result below.
                            ObjUtil.Write_UITrace("HyperVRestoreViewModel.bgwHyperVRestoreExpress_DoWork - restore of " + backUpVM.Name + " failed: " + ex.Message);
                            bHyperVRestoreSuccess = false;
                            // bHyperVRestoreSuccess and HyperVstrRestoreErrorMsg are shared fields
                            // that this method doesn't reset between VMs. The result recorded
                            // below holds whatever was last assigned, by the restore call or by
                            // this catch.
                            HyperVstrRestoreErrorMsg = ex.Message;
                        }
                        finally
                        {
                            // Runs even after an exception, so the counts handed to later VMs stay
                            // in step with the loop.
                            nTotalVMSelectedCnt = nTotalVMSelectedCnt + 1;
                            nTotalVMLeftCnt = nTotalVMLeftCnt - 1;
                        }
                        if (blnBackupIniFound)
                        {
                            // A cancelled VM is always recorded as failed with the fixed cancel
                            // message, whatever the restore fields hold.
                            if (HyperVRestoreCancelled)
                            {
                                HyperVstrRestoreErrorMsg = "Restore operation has been cancelled.";
                                oRestoreDetail.vmName = backUpVM.Name;
                                oRestoreDetail.bSuccess = false;
                                oRestoreDetail.sError = HyperVstrRestoreErrorMsg;
                                lstRestoreDetails.Add(oRestoreDetail);
                                HyperVRestoreLogList.Add(HyperVstrRestoreErrorMsg);
                                ObjUtil.WriteFile(Util.GetAppDataPath() + "IBCOMMON\\", "hypvrst.txt", HyperVstrRestoreErrorMsg, Encoding.Unicode);

                            }
                            else
                            {
                                oRestoreDetail.vmName = backUpVM.Name;
                                oRestoreDetail.bSuccess = bHyperVRestoreSuccess;
                                oRestoreDetail.sError = HyperVstrRestoreErrorMsg;
                                lstRestoreDetails.Add(oRestoreDetail);
                                HyperVRestoreLogList.Add(HyperVstrRestoreErrorMsg);
                                ObjUtil.WriteFile(Util.GetAppDataPath() + "IBCOMMON\\", "hypvrst.txt", HyperVstrRestoreErrorMsg, Encoding.Unicode);
                            }
                        }
                        else
                        {
                            dicRestoreLogData.Add(backUpVM.Name, backUpVM.VHDFile);
                        }

                        // Reset on each VM. It is true only if nothing at all has been added to
                        // HyperVRestoreLogList.
                        blnUpdateFailed = false;
                        if (HyperVRestoreLogList.Count == 0)
                        {
                            blnUpdateFailed = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjUtil.Write_UITrace("Error in HyperVRestoreViewModel.HyperVRestoreNowCommandExecute: " + ex.Message.ToString());
                    }
                    finally
                    {
                        // Deleted after every VM, so each RestoreHyperVExpress call starts without
                        // the previous VM's progress file.
                        Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\HypervProgress.txt");
                    }
                }

                totalStopWatch.Stop();
                totalStopWatch.Reset();


                // The detailed per-VM summary is used if any backup.ini was found. Otherwise the
                // short finish message lists each VM from dicRestoreLogData.
                if (blnBackupIniFound)
                {
                    string strMessage = LocalizationUtility.GetLocalizedMessage("HYPERV_RESTORE_SUMMARY1");

                    ObjUtil.Write_Trace(string.Format("Count of lstRestoreDetails: {0}", lstRestoreDetails.Count));

                    string strDetails = string.Empty;
                    string strSessionDetails = string.Empty;
                    if (lstRestoreDetails.Count > 0)
                    {
                        // strDetails goes into the message box and strSessionDetails into the
                        // fallback session log. They differ only in the space after the colon and
                        // the extra newline in strDetails.
                        foreach (RestoreDetails blahblah in lstRestoreDetails)
                        {
                            try
                            {
                                strDetails += blahblah.vmName;
                                strSessionDetails += blahblah.vmName;
                                if (blahblah.bSuccess)
                                {
                                    strDetails += ":" + LocalizationUtility.GetLocalizationString("HDR_HYPERV_RESTORE_SUCC") + "\n";
                                    strSessionDetails += ": " + LocalizationUtility.GetLocalizationString("HDR_HYPERV_RESTORE_SUCC") + "\n";
                                }
                                else
                                {
                                    // An unsuccessful result whose error text contains "Completed"
                                    // is shown as completed and does not set blnUpdateFailed. A
                                    // null sError throws here, and the catch below traces it.
                                    if (blahblah.sError.Contains("Completed"))
                                    {
                                        strDetails += ":" + LocalizationUtility.GetLocalizationString("LBL_COMPLETED") + "\n";
                                        strSessionDetails += ": " + LocalizationUtility.GetLocalizationString("LBL_COMPLETED") + "\n";
                                    }
                                    else
                                    {
                                        strDetails += ":" + LocalizationUtility.GetLocalizationString("HDR_HYPERV_RESTORE_FAIL") + "\n" + LocalizationUtility.GetLocalizationString("MSG_EMAIL_REASON") + blahblah.sError + "\n";
                                        strSessionDetails += ": " + LocalizationUtility.GetLocalizationString("HDR_HYPERV_RESTORE_FAIL") + "\n" + LocalizationUtility.GetLocalizationString("MSG_EMAIL_REASON") + blahblah.sError + "\n";
                                        blnUpdateFailed = true;
                                    }
                                }

                                strDetails += Environment.NewLine;
                            }
                            catch (Exception ex)
                            {
                                ObjUtil.Write_UITrace("HyperVRestoreViewModel.bgwHyperVRestoreExpress_DoWork - unable to build summary for VM " + blahblah.vmName + " : " + ex.Message);
                            }
                        }
                    }

                    try
                    {
                        if (HyperVRestoreLogList.Count == 0)
                        {
                            blnUpdateFailed = true;
                        }

                        // These stay 0 if the session log writer throws. In that case only the
                        // selected count is set, from the selection list.
                        int nTotalVMSelectedCounter = 0;
                        int nTotalVMRestored = 0;
                        int nTotalVMFailed = 0;

                        DateTime endTime = DateTime.Now.ToLocalTime();

                        try
                        {
                            // Writes the session log from the per-VM details and returns the
                            // selected, restored and failed counts used in the XML record.
                            WriteExpressRestoreSessionLog(fromPath, endTime, lstRestoreDetails, HyperVRestoreCancelled, out nTotalVMSelectedCounter, out nTotalVMRestored, out nTotalVMFailed);
                        }
                        catch (Exception ex)
                        {
                            ObjUtil.Write_Trace("Exception occured while writing the Express restore session log " + ex.Message);
                            //Implementing logging using ini stream as a fall back
                            ObjUtil.Write_Log(string.Format("\\{0}\\{1}\\{2}\\{3}", Util.CurrentUser(Util.GetAppDataPath()), "Session", "Restore", sHyperVSessionlog), string.Join("\n", new string[] { strSessionDetails }), 0);
                            nTotalVMSelectedCounter = HyperVVMSelectionList.Count;
                        }
                        ObjUtil.Write_Trace(string.Format("HyperVCFlag:{0}, HyperVFFlag:{1}, HVSLog:{2}, HVLogCount:{3}, Disks:{4}, Restored:{5}, Failed:{6} ", HyperVRestoreCancelled, blnUpdateFailed, sHyperVSessionlog, HyperVVMSelectionList.Count, nTotalVMSelectedCounter, nTotalVMRestored, nTotalVMFailed));
                        // The end status checks cancellation first, then blnUpdateFailed. For
                        // example, a cancelled run is Cancelled even if a VM failed, and an
                        // uncancelled run with any failure recorded above is Failed.
                        ObjUtil.WriteToXMLFile(
                           HyperVstartTime,
                            endTime,
                            CurrentUserData.Username,
                            sHyperVSessionlog,
                           HyperVRestoreCancelled ? (int)EndStatus.Cancelled : (!blnUpdateFailed ? (int)EndStatus.Sucess : (int)EndStatus.Failed),
                            nTotalVMSelectedCounter,   // Total no. of VMs selected
                            nTotalVMRestored,   // No. of VMs successfully completed
                            0,   // Transfer size
                           nTotalVMFailed,   // No. of VMs that failed
                            "HyperV Restore",
                            "string",
                            true,
                            false);
                    }
                    catch (Exception ex)
                    {
                        ObjUtil.Write_Trace("Exception occured while creating Hyper-V log " + ex.Message);
                    }

                    ObjUtil.Write_Trace("strDetails String: " + strDetails);

                    
                    IsProgressTabVisible = false;//Restore completed, show the control panel
                    IsRestoreProgressTabVisible = false;
                    // Deletes every IBCOMMON work file of this run, hypvrst.txt included, before
                    // the summary is shown.
                    Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\HypervProgress.txt");
                    Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\HypervTotalSize.txt");
                    Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\hypvrstsizefile.txt");
                    Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\hypvrst.txt");
					Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\hyperv_rest_sch_term.txt");
					Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\HypervProgressPercentage.txt");
                    
                    // Invoke is synchronous, so DoWork doesn't finish, and RunWorkerCompleted
                    // doesn't run, until Show returns on the UI thread.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        IDUserControlLib.ViewModels.MessageBoxServices.BriveDorMessageBoxForm.Show(strMessage + "\r\n\n" + strDetails, IDUserControlLib.ViewModels.MessageBoxServices.PopupType.OKOption, IDUserControlLib.ViewModels.MessageBoxServices.WindowType.NotSet, false);
                    }));
                }
                else
                {
                    string strMessage = LocalizationUtility.GetLocalizedMessage("HYPERV_RST_FINISH");
                    // One line per VM in the form "name - VHDFile". VHDFile holds whatever the VM
                    // object carried after the restore call.
                    string strVMs = string.Join("\r\n", dicRestoreLogData.Select(item => item.Key.Trim() + " - " + item.Value.Trim()).ToArray());

                    IsProgressTabVisible = false;

                    Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\HypervProgress.txt");
                    Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\HypervTotalSize.txt");
                    Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\hypvrstsizefile.txt");
                    Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\hypvrst.txt");
					Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\hyperv_rest_sch_term.txt");
					Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\HypervProgressPercentage.txt");
                    
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        IDUserControlLib.ViewModels.MessageBoxServices.BriveDorMessageBoxForm.Show(strMessage + "\r\n " + strVMs, IDUserControlLib.ViewModels.MessageBoxServices.PopupType.OKOption, IDUserControlLib.ViewModels.MessageBoxServices.WindowType.NotSet, false);
                    }));
                    IsRestoreProgressTabVisible = false;
                }

                #endregion Restore VMs
            }
            catch (Exception ex)
            {
                // Any failure outside the per-VM handling ends the run here. This path shows no
                // summary and writes no XML record.
                ObjUtil.Write_UITrace("Error in HyperVRestoreViewModel.bgwHyperVRestore_DoWork: " + ex.Message.ToString());
                Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\HypervProgress.txt");
                Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\HypervTotalSize.txt");
                Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\hypvrstsizefile.txt");
                Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\hypvrst.txt");
                Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\HypervProgressPercentage.txt");
				Util.DeleteFileEx(Util.GetAppDataPath() + "IBCOMMON\\hyperv_rest_sch_term.txt");
                IsRestoreProgressTabVisible = false;
            }
        }
        /// <summary>
        /// The BackgroundWorker raises this after DoWork returns or throws. It puts the view back
        /// into its idle state.
        /// </summary>
        private void bgwHyperVRestore_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                IsHyperVRestorePregressTextVisible = false;
                IsRestoreProgressTabVisible = false;
                IsProgressTabVisible = false;
                // Cleared here so that the next restore doesn't start already cancelled, since
                // DoWork checks this flag before each VM.
                HyperVRestoreCancelled = false;
                HyperVRestoreProgressInstance.ProgressReset(true);
                HyperVRestoreProgressInstance.IsBackupProgress = true;
                HyperVControlViewModel.Instance.IsHyperVRestoreTabEnabled = true;
                // Tells the shared view-model service that no server restore is running any more,
                // so other views see the restore as stopped.
                ViewModels.ViewModelServices.ViewModelService.Instance.ServerRestoreStartStopStatus(false, "");
                ViewModels.ViewModelServices.ViewModelService.Instance.IsRestoreInProgress = false;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in HyperVRestoreViewModel.bgwHyperVRestore_RunWorkerCompleted: " + ex.Message.ToString());
            }
        }

        #endregion Restore
    }
}
