/*
 * Runs a VMware restore on a background worker thread. If the VDDK download is required, it first
 * sends a download command over TCP and waits for a result file before going on. For each selected
 * machine folder it reads backup.ini, pairs local .vmdk files with the sizes listed there, and
 * asks the streaming client to create the target VM, which returns disk mappings and a MOREF.
 * DoVMExpressRestore then groups the mapped disks by VM folder and uploads each disk on its own
 * thread while progress is refreshed. It also logs each disk, can power the VM on, and files each
 * VM as a success or a failure based on VmwareSplit's shared flag. The shared success list,
 * failure list, log list and fail flag are cleared when the worker starts and read at the end to
 * build the summary, the session log and the XML record.
 */
using AdvanceBackup;
using GarviNix;
using GarviNix.TCP;
using GarviNix.Utility;
using GarviNix.Logging;
using BriveDor.ViewModels.ServerBackup.CommonControls;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Vim25Api;
using VmwareBackup;

namespace BriveDor.ViewModels.ServerBackup.VMWare
{
    public partial class VMwareRestoreViewModel : BaseViewModels.BaseViewModel, TreeControls.Tree.ITreeModel
    {
        #region Restore

        /// <summary>
        /// DoWork handler. e.Argument is read as a List&lt;string&gt; of machine paths relative to
        /// VMWareBackupSetFolder. If it is not such a list, the foreach throws, and the outer catch
        /// adds the error to the summary. The method leaves early only when the VDDK download
        /// reports failure.
        /// </summary>
        private void bgVMwRestore_DoWorkBkp(object sender, DoWorkEventArgs e)
        {
            // Assigned only inside the dispatcher lambda in the finally block, from the summary
            // popup's answer.
            PopupResult popresult;
            // Collects the summary text. The finally block shows it on every exit path, so text
            // added by the outer catch still reaches the user.
            System.Text.StringBuilder resultStringBuilder = new System.Text.StringBuilder();
            try
            {
                // Passed by ref to every Get_Vm_For_Restore call and not reset between machines.
                // The value after each successful call is stored with that machine's disks.
                string MOREFToReconfigure = string.Empty;
                string errmsg = string.Empty;
                // Running total of matched disk sizes across all machines. DoVMExpressRestore uses
                // it as the overall size for progress.
                long totalVmSize = 0;

                VmwareStreamingClient objVMware = null;
                objUtil.Write_Trace("[VMWARETRACEBGEXPRESS]: Starts and check For the VddkDownload Required");
                // The download wait runs only when a download is needed and a UI context exists.
                // Without uiContext the whole block is skipped and the restore goes on.
                if (AdvanceBackupInterface.IsVddkDownloadRequired() && uiContext != null)
                {
                    // The download has no measurable progress, so the counters and timers are
                    // hidden and only the header text is shown.
                    VmwareRestoreProgressInstance.HeaderText = "Downloading Vddk file. Please wait. . .";

                    VmwareRestoreProgressInstance.IsCompletedRemainingFilesVisible = false;
                    VmwareRestoreProgressInstance.IsEstimatedTimeLeftVisible = false;
                    VmwareRestoreProgressInstance.IsProgressPercentVisible = false;
                    VmwareRestoreProgressInstance.IsRemainingFilesVisible = false;
                    VmwareRestoreProgressInstance.IsElapsedTimeVisible = false;
                    VmwareRestoreProgressInstance.FileName = "";
                    // Send runs the label update synchronously on the UI thread before the worker
                    // continues.
                    uiContext.Send(_ =>
                    {
                        VMWareRestoreLabelText = "Downloading Vddk file. Please wait. . .";
                    }, null);
                    try
                    {
                        string VddkResult = string.Empty;
                        // Deletes any leftover result file before the command is sent, so an old
                        // answer is not read as this download's result.
                        Util.DeleteFileEx(Util.GetAppDataPath() + "\\IBCOMMON\\vddk.txt");

                        base.ObjUtil.Write_Trace("[VMWARETRACEBGEXPRESS]: VMwareControl.bgVMwRestore_DoWorkExpress: Download VDDK from service.");
                        // Both flags are reset before subscribing, so a value left from an earlier
                        // download can neither end the wait nor count as success.
                        bVDDKDownLoadSuccess = bVDDKDownloadRespReceived = false;

                        // The handler is attached before the command is sent, so a quick reply is
                        // not missed.
                        TCPClientWrapper.Instance.MessageReceived += Instance_MessageReceived;
                        TCPClientWrapper.Instance.SendMessage(new VDDKDownloadCommand(VMVersion));

                        if (StopServicePolling != null)
                        {
                            StopServicePolling(this, new GarviNix.Utility.Util.StatusEventArgs("1"));
                        }

                        // The file is polled every 500 ms. The loop ends when the result file
                        // appears, when the handler sets the response flag, or when the link to
                        // the service is down, as no answer can come then.
                        do
                        {
                            System.Threading.Thread.Sleep(500);
                            if (File.Exists(Util.GetAppDataPath() + "\\IBCOMMON\\vddk.txt"))
                            {
                                VddkResult = File.ReadAllText(Util.GetAppDataPath() + "\\IBCOMMON\\vddk.txt");
                                Util.DeleteFileEx(Util.GetAppDataPath() + "\\IBCOMMON\\vddk.txt");
                                // An empty result file ends the wait with bVDDKDownLoadSuccess
                                // still false, which leads to the error popup below.
                                if (string.IsNullOrEmpty(VddkResult))
                                {
                                    break;
                                }
                                else if (VddkResult.Trim().ToLower() == "true")
                                {
                                    bVDDKDownLoadSuccess = true;
                                }

                                System.Threading.Thread.Sleep(1000);
                                break;
                            }
                        }
                        while (!bVDDKDownloadRespReceived && TCPClientWrapper.Instance.LinkUp);

                        // Detached however the loop ended, so later messages no longer reach this
                        // handler.
                        TCPClientWrapper.Instance.MessageReceived -= Instance_MessageReceived;

                        // This return still runs the finally block. The UI is reset and a summary
                        // popup with an empty body follows this error popup.
                        if (!bVDDKDownLoadSuccess)
                        {
                            base.ObjUtil.Write_Trace("VMWARETRACEBGEXPRESS:VMwareControl.bgVMwRestore_DoWorkExpress: Unable to Download or Unzip VDDK from service()");
                            BriveDorMessageBoxForm.Show("Could not start VDDK service while downloading or unzipping. Try again.", IDUserControlLib.ViewModels.MessageBoxServices.PopupType.ERROR_POPUP, IDUserControlLib.ViewModels.MessageBoxServices.WindowType.MAINWINDOW, false);
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception during the download is only traced, and the restore goes
                        // on. This differs from an explicit failure result, which stops the
                        // worker.
                        base.ObjUtil.Write_Trace("Error in VMwareControl.bgVMwRestore_DoWork: Unable to Download or Unzip VDDK from service(). Reason: " + ex.ToString());
                    }
                }
                if (uiContext != null)
                {
                    uiContext.Send(_ =>
                    {
                        VMWareRestoreLabelText = "VMware data Restore is in progress...";
                    }, null);
                }


                // These shared collections and the flag are filled by this method and by
                // DoVMExpressRestore, so they must be cleared before any machine is processed.
                VmwarerestoreVMSuccess.Clear();
                VMwarerestoreVMFailure.Clear();
                VMWareRestoreLogList.Clear();
                VMWareAnyOneRestoreFail = false;

                VMWarestartTime = DateTime.Now.ToLocalTime();
                // CreateTimeStampFile fills sVMWareSessionlog by ref. That name is then used for
                // the header entry here, the final log, the XML record and vmwrst.txt.
                Util.CreateTimeStampFile(ref sVMWareSessionlog);
                base.ObjUtil.Write_Log(String.Format(@"\{0}\{1}\{2}\{3}", Util.CurrentUser(Util.GetAppDataPath()), "Session", "Restore", sVMWareSessionlog), "[HEADER:]", LogType.LOG_ERROR);

                string vmData = string.Empty;
                // vmwrst.txt gets three lines: the backup-folder constant, the start time in
                // ticks, and the session log name.
                vmData = Constants.VMWARE_BKP_FOLDER_BKP + "\n";
                vmData += VMWarestartTime.Ticks.ToString() + "\n";
                vmData += sVMWareSessionlog + "\n";
                base.ObjUtil.WriteFile(Util.GetAppDataPath() + "IBCOMMON\\", "vmwrst.txt", vmData, System.Text.Encoding.Unicode, false);

                try
                {
                    // The progress fields are reset for the restore phase. Any failure while
                    // setting them is swallowed, so display problems cannot stop the restore.
                    VmwareRestoreProgressInstance.HeaderText = LocalizationUtility.GetLocalizationString("VMWARE_RESTORE_STARTING");
                    VmwareRestoreProgressInstance.IsCompletedRemainingFilesVisible = true;
                    VmwareRestoreProgressInstance.IsEstimatedTimeLeftVisible = true;
                    VmwareRestoreProgressInstance.IsProgressPercentVisible = true;
                    VmwareRestoreProgressInstance.IsRemainingFilesVisible = true;
                    VmwareRestoreProgressInstance.IsElapsedTimeVisible = true;
                    VmwareRestoreProgressInstance.ElapsedTime = "00:00:00";
                    VmwareRestoreProgressInstance.ProgressPercent = "0%";

                    VmwareRestoreProgressInstance.ProgressBarValue = 0;
                    VmwareRestoreProgressInstance.EstimatedTimeLeft = "00:00:00";
                    VmwareRestoreProgressInstance.CompletedFiles = "0";
                    VmwareRestoreProgressInstance.RemainingFiles = "0";
                    VmwareRestoreProgressInstance.FileName = "";
                }
                catch { }

                // A single streaming client serves VM creation for every machine and is then
                // passed on for the uploads and power-on.
                objVMware = new VmwareStreamingClient();
                // Filled from the mappings Get_Vm_For_Restore returns. DoVMExpressRestore treats
                // each key as a local .vmdk path and each value as the target disk string plus the
                // VM's MOREF.
                Dictionary<string, DiskMappingInfo> totalMappedDisks = new Dictionary<string, DiskMappingInfo>();
                // Keyed by the formatted "[folder] vm/file.vmdk" string built below, with the disk
                // size as value. DoVMExpressRestore looks up each disk's size here.
                Dictionary<string, long> totalVMWithSize = new Dictionary<string, long>();

                foreach (string selectedMachine in e.Argument as List<string>)
                {
                    try
                    {
                        // Keeps the last two path segments joined with '/'. For example,
                        // "Host\VM1" stays "Host/VM1" and "a\b\c" becomes "b/c". A path with one
                        // segment is used as is. The result is compared with SelectedVMs'
                        // MachineName.
                        var parts = selectedMachine.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
                        string formattedDrive = parts.Length >= 2
                            ? string.Join("/", parts.Skip(parts.Length - 2))
                            : selectedMachine;
                        string usesavedESXI = SelectedEsxiHostForRestore;

                        // The last segment, for example "VM1" from "Host\VM1". It names the VM for
                        // creation and the backup.ini section header searched below.
                        string machineBaseName = selectedMachine.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries).Last();
                        string destVMDKPath = Path.Combine(VMWareBackupSetFolder, selectedMachine);
                        Dictionary<string, long> MappedDisk = new Dictionary<string, long>();
                        Dictionary<string, string> totalmapDiskSetting = new Dictionary<string, string>();
                        string backupIniFile = destVMDKPath + "\\backup.ini";
                        // A machine folder without backup.ini is skipped silently and is added to
                        // neither the success nor the failure list.
                        if (!File.Exists(backupIniFile))
                            continue;
                        // Only files directly inside each subdirectory (at any depth) are
                        // collected. A .vmdk sitting directly in destVMDKPath is not included.
                        string[] allVmdkFiles = Directory.GetDirectories(destVMDKPath, "*", SearchOption.AllDirectories).SelectMany(d => Directory.GetFiles(d, "*.vmdk", SearchOption.TopDirectoryOnly)).ToArray();
                        objUtil.Write_Trace("[VMWARETRACEBGEXPRESS] : Got the VMdkFiles");

                        List<VmdkDetail> vmdkDetailList = allVmdkFiles
                            .Select(fullPath =>
                            {
                                string[] parts2 = fullPath.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                                int len = parts2.Length;
                                // Uses the last three path segments. For example,
                                // "...\VM1\ds1\disk.vmdk" becomes "[ds1] VM1/disk.vmdk". Paths
                                // with fewer than three segments keep the full path.
                                string formatted = len >= 3
                                    ? $"[{parts2[len - 2]}] {parts2[len - 3]}/{parts2[len - 1]}"
                                    : fullPath;
                                return new VmdkDetail { FullPath = fullPath, FormattedVmdk = formatted };
                            })
                            .ToList();
                        // Holds backup.ini lines from the start up to and including the
                        // "[machineBaseName]" header, compared case-insensitively. If there is no
                        // such header, the whole file is read.
                        List<string> iniVmdkLines = new List<string>();
                        // Read only needed section
                        using (StreamReader reader = new StreamReader(backupIniFile))
                        {
                            string readLine;
                            while ((readLine = reader.ReadLine()) != null)
                            {
                                iniVmdkLines.Add(readLine);
                                if (readLine.Trim().Equals($"[{machineBaseName}]", StringComparison.OrdinalIgnoreCase))
                                    break;
                            }
                        }
                        objUtil.Write_Trace("[VMWARETRACEBGEXPRESS] : Got the the backup ini file lines read to get the size of vmdk  ");
                        List<long> vmdkSize = new List<long>();
                        //Extracting Vmdk with size form backup.ini
                        foreach (string formattedvmdkWithSize in iniVmdkLines)
                        {
                            // Only lines containing ".vmdk=" (case-insensitive) give sizes. A
                            // parsed size of zero or less is traced and not added.
                            if (formattedvmdkWithSize.ToLower().Contains(".vmdk="))
                            {
                                long size = GetVmdkSize(formattedvmdkWithSize);
                                if (size > 0)
                                {
                                    vmdkSize.Add(size);
                                }
                                else
                                {
                                    objUtil.Write_Trace($"[VMWARETRACEBGEXPRESS] : details.FormattedVmdk {formattedvmdkWithSize} vmdkSize: {size}");
                                }

                            }
                        }
                        foreach (VmdkDetail details in vmdkDetailList)
                        {
                            try
                            {
                                if (File.Exists(details.FullPath))
                                {
                                    FileInfo fi = new FileInfo(details.FullPath);
                                    // Disks are matched by size alone. A file is mapped only if
                                    // its length equals a size still in the list, and that size is
                                    // then removed. For example, ini sizes [100, 100, 200] match
                                    // three disks of 100, 100 and 200 bytes; a fourth 100-byte
                                    // disk finds no size left and is not restored.
                                    if (vmdkSize.Contains(fi.Length))
                                    {
                                        totalVmSize += fi.Length;
                                        MappedDisk.Add(details.FullPath, fi.Length);
                                        totalVMWithSize.Add(details.FormattedVmdk, fi.Length);
                                        vmdkSize.Remove(fi.Length);
                                    }
                                }

                            }
                            catch (System.Exception ex)
                            {
                                // A failure for one disk is traced, and the remaining disks of the
                                // machine are still checked.
                                objUtil.Write_Trace($"[VMWARETRACEBGEXPRESS] : Exception Occured in GetVmdkSizeFromIni {ex.Message}");
                            }
                        }
                        string newVMname = string.Empty;
                        // Takes NewVMName from the last SelectedVMs entry whose MachineName equals
                        // formattedDrive and whose new name is non-empty. Otherwise newVMname
                        // stays empty.
                        if (SelectedVMs.Count > 0)
                        {
                            foreach (var vm in SelectedVMs)
                            {
                                if (vm.MachineName.Equals(formattedDrive) && vm.NewVMName.Length > 0)
                                {
                                    newVMname = vm.NewVMName;
                                }
                            }
                        }
                        // A non-empty errmsg counts as failure even when the call returns true.
                        // errmsg is passed by ref and is reset for each machine.
                        errmsg = string.Empty;
                        if (!objVMware.Get_Vm_For_Restore(VMWareIPAdress, VMWareUserName, VMWarePassword, VMWarePort, machineBaseName, backupIniFile, newVMname, ref MOREFToReconfigure, MappedDisk, SelectedDataStoreForRestore, ref errmsg, ref totalmapDiskSetting, RestoreSettings, usesavedESXI) || errmsg != string.Empty)
                        {
                            // The failure entry uses newVMname, which stays empty when no new name
                            // was chosen. The machine's disks are not added to totalMappedDisks,
                            // so nothing of it is uploaded.
                            string msg = "Unable to create the Virtual machine: " + newVMname + ". Unable to upload vmdk files. Reason: " + errmsg;
                            objUtil.Write_Trace($"[VMWARETRACEBGEXPRESS] : Aborting the opeartion as Vm creation failed for :{newVMname} error is::{errmsg}");
                            VMWareAnyOneRestoreFail = true;
                            VMwarerestoreVMFailure.Add(newVMname);
                            VMWareRestoreLogList.Add(msg);
                            continue;
                        }
                        else
                        {
                            // Every mapping from this call gets the MOREF of the VM just created.
                            // The indexer overwrites an entry with the same key from an earlier
                            // machine.
                            foreach (var mapped in totalmapDiskSetting)
                            {
                                totalMappedDisks[mapped.Key] = new DiskMappingInfo
                                {
                                    DiskValue = mapped.Value,
                                    Moref = MOREFToReconfigure
                                };
                            }
                            objUtil.Write_Trace("[VMWARETRACEBGEXPRESS] : VM creation Succeeded:" + machineBaseName + " Adding to the MappedDisk");
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception for one machine is only traced. The machine goes to neither
                        // list, and the loop moves on to the next one.
                        base.ObjUtil.Write_Trace("Exception occured while iterating the vmdklist " + ex.Message);
                    }
                }
                // The upload phase runs only if at least one VM was created with disk mappings.
                if (totalMappedDisks.Count > 0)
                {
                    VmwareRestoreProgressInstance.EstimatedTimeLeft = LocalizationUtility.GetLocalizationString("MSG_CALCULATING");
                    objUtil.Write_Trace("[VMWARETRACEBGEXPRESS] : Start the DoVMExpressRestore");

                    DoVMExpressRestore(totalVmSize, totalMappedDisks, totalVMWithSize, objVMware);
                }
                objUtil.Write_Trace("[VMWARETRACEBGEXPRESS] : Show Success/Failure Message Summary");
                // The summary is the header, then the success names, then the failure names, each
                // list as one comma-separated line.
                resultStringBuilder.Append(LocalizationUtility.GetLocalizationString("VMWARE_RESTORE_SUMMARY1") + Environment.NewLine + Environment.NewLine);

                if (VmwarerestoreVMSuccess.Count > 0)
                {
                    resultStringBuilder.Append(LocalizationUtility.GetLocalizationString("VMWARE_RESTORE_SUMMARY2") + Environment.NewLine);
                    string vms = string.Empty;
                    foreach (var vm in VmwarerestoreVMSuccess)
                    {
                        vms += vm + ", ";
                    }
                    // Removes the trailing ", " left by the loop, so "A, B, " becomes "A, B".
                    vms = vms.TrimEnd(',', ' ');
                    resultStringBuilder.Append(vms);
                }

                if (VMwarerestoreVMFailure.Count > 0)
                {
                    resultStringBuilder.Append(LocalizationUtility.GetLocalizationString("VMWARE_RESTORE_SUMMARY3") + Environment.NewLine);
                    string vms = string.Empty;
                    foreach (var vm in VMwarerestoreVMFailure)
                    {
                        vms += vm + ", ";
                    }
                    vms = vms.TrimEnd(',', ' ');
                    resultStringBuilder.Append(vms);
                    resultStringBuilder.Append(Environment.NewLine);
                }
                try
                {
                    // If nothing was logged and no failure was flagged, the run still counts as
                    // failed, as nothing was restored.
                    if (VMWareRestoreLogList.Count == 0 && !VMWareAnyOneRestoreFail)
                    {
                        VMWareAnyOneRestoreFail = true;
                    }
                    base.ObjUtil.Write_Log(String.Format(@"\{0}\{1}\{2}\{3}", Util.CurrentUser(Util.GetAppDataPath()), "Session", "Restore", sVMWareSessionlog), string.Join("\n", VMWareRestoreLogList), LogType.LOG_ERROR);
                    // The status argument is 0 when any failure was flagged and 1 otherwise. Half
                    // the log entry count is passed as the next value.
                    base.ObjUtil.WriteToXMLFile(VMWarestartTime, DateTime.Now.ToLocalTime(), BriveDor.ViewModels.Utility.CurrentUserData.Username, sVMWareSessionlog, (VMWareAnyOneRestoreFail ? 0 : 1), VMWareRestoreLogList.Count / 2, 0, 0, 0, "VMware restore", "string", true, false);
                    base.ObjUtil.WriteFile_Append(Util.GetAppDataPath() + "IBCOMMON\\", "vmwRestoreLog.txt", string.Join("\n", VMWareRestoreLogList), System.Text.Encoding.Unicode, false);

                }
                catch (System.Exception ex)
                {
                    base.ObjUtil.Write_Trace("[VMWARETRACEBGEXPRESS]:Exception occured while creating VMWare log " + ex.Message);
                }

                // Invoke is synchronous, so the progress tab is hidden before the method returns
                // into the finally block.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    IsRestoreProgressTabVisible = false;
                    base.ObjUtil.Write_Trace("[VMWARETRACEBGEXPRESS]: Summary is shown successfully, Progress is removed and bgVMwRestore_DoWorkExpress is successfully: ");
                });

                // The finally block still runs after this return and shows the summary.
                return;
            }
            catch (Exception ex)
            {
                // The localized error prefix and the exception message become part of the summary
                // shown in the finally block.
                resultStringBuilder.Append(LocalizationUtility.GetLocalizationString("VMWARE_RESTORE_ERR") + ex.Message.ToString());
                base.ObjUtil.Write_Trace(string.Concat("[VMWARETRACEBGEXPRESS]: Exception occured in bgVMwRestore_DoWorkExpress: ", ex.Message));
            }
            finally
            {
                // Runs on every exit path, including the early VDDK return. It hides the progress,
                // signals that the restore has stopped, re-enables the restore button and shows
                // the summary. Choosing YES sets IsViewLogClicked.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    IsRestoreProgressTextVisible = false;
                    IsRestoreProgressTabVisible = false;
                    ViewModelService.Instance.ServerRestoreStartStopStatus(false);
                    IsVMWareRestoreButtonEnabled = true;
                    popresult = BriveDorMessageBoxForm.ShowRestoreSummary(resultStringBuilder.ToString(), IDUserControlLib.ViewModels.MessageBoxServices.PopupType.INFO_POPUP,
                    IDUserControlLib.ViewModels.MessageBoxServices.WindowType.MAINWINDOW, false, false);
                    if (popresult == PopupResult.RESULT_BUTTON_YES)
                    {
                        ViewModelService.Instance.IsViewLogClicked = true;
                    }
                });
            }
        }

        /// <summary>
        /// Uploads the mapped disks one VM at a time. Each key must be a local path with the VM
        /// folder third from the end. totalVmSize, the running uploaded size and the file counters
        /// feed UpdateExpressRestoreProgress while each upload thread runs.
        /// </summary>
        private void DoVMExpressRestore(long totalVmSize, Dictionary<string, DiskMappingInfo> totalMappedDisks, Dictionary<string, long> totalVMWithSize, VmwareStreamingClient objVMware)
        {
            try
            {
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Reset();
                stopwatch.Start();
                int completedFiles = 0;
                int remainingFiles = totalMappedDisks.Count();
                long TotvmUploadedSize = 0;
                Thread thread = null;
                // Groups disks by the third-from-last segment after normalizing slashes. For
                // example, "C:/Set/Host/VM1/ds1/disk.vmdk" groups under "VM1", and shorter paths
                // all fall into "UnknownVM".
                var grouped = totalMappedDisks.GroupBy(kvp =>
                {
                    string[] parts = kvp.Key.Replace('\\', '/').Split('/');
                    return parts.Length >= 3 ? parts[parts.Length - 3] : "UnknownVM";
                });
                objUtil.WriteTrace("[VMWARETRACEBGEXPRESS] : VMGroups are Created");
                foreach (var vmGroup in grouped)
                {
                    // The target VM name comes from the first disk's DiskValue: the text between
                    // "]" and the next "/". For example, "[datastore1] NewVM/NewVM.vmdk" gives
                    // "NewVM". If either mark is missing, the name stays null.
                    var firstVal = vmGroup.First();
                    string diskVal = firstVal.Value.DiskValue;
                    int rbIdx = diskVal.IndexOf(']');
                    string usedMachineName = null;
                    string morefValue = string.Empty;
                    // Reset only once per group. Once it is set, every later disk of the same VM
                    // is also logged as failed, and the whole VM counts as failed.
                    VmwareSplit.Instance.isSplitConsumptionFailed = false;
                    if (rbIdx != -1)
                    {
                        string afterRb = diskVal.Substring(rbIdx + 1).Trim();
                        int slashIdx = afterRb.IndexOf('/');
                        if (slashIdx != -1)
                        {
                            usedMachineName = afterRb.Substring(0, slashIdx);
                        }
                    }
                    foreach (var map in vmGroup)
                    {
                        long currentVmdkSize = 0;
                        string modifiedName = map.Key;
                        string destPathNew = string.Empty;
                        // Reset for each disk, but the value left after the loop, which is the
                        // last disk's MOREF, is the one used to power the VM on.
                        morefValue = string.Empty;
                        if (File.Exists(modifiedName))
                        {
                            // destPathNew is still empty at this point, so the started entry
                            // carries only the localized text.
                            VMWareRestoreLogList.Add(LocalizationUtility.GetLocalizationString("VMW_REST_STARTED") + destPathNew);
                            #region stop the progress and clear progress information
                            // Any progress file left from an earlier disk is deleted before this
                            // disk's upload begins.
                            string progressPath = System.IO.Path.Combine(CurrentUserData.ExePath, "bin", "VmwareRestoreProgress.txt");
                            if (System.IO.File.Exists(progressPath))
                            {
                                SecureFile.Delete(progressPath);
                            }
                            #endregion

                            #region get total Vm size
                            try
                            {
                                // Finds this disk's size by matching its VM folder and file name
                                // against the "[ds] VM/file" keys. For example, key "[ds1]
                                // VM1/disk.vmdk" gives VM1 and disk.vmdk. If nothing matches,
                                // currentVmdkSize stays 0.
                                string[] parts = modifiedName.Replace('\\', '/').Split('/');
                                if (parts.Length >= 3)
                                {
                                    string destVmFolder = parts[parts.Length - 3];
                                    string vmdkFileName = parts[parts.Length - 1];

                                    // Loop through totalVMWithSize keys
                                    foreach (var kvp in totalVMWithSize)
                                    {
                                        int dbIdx = kvp.Key.IndexOf(']');
                                        if (dbIdx < 0)
                                        {
                                            continue;
                                        }

                                        string KeyVmPlusVmdk = kvp.Key.Substring(dbIdx + 1).Trim();
                                        string[] keyParts = KeyVmPlusVmdk.Split('/');
                                        if (keyParts.Length < 2)
                                        {
                                            continue;
                                        }

                                        string keyVmName = keyParts[0];
                                        string keyVmdkName = keyParts[1];

                                        if (destVmFolder.Equals(keyVmName, StringComparison.OrdinalIgnoreCase) &&
                                            vmdkFileName.Equals(keyVmdkName, StringComparison.OrdinalIgnoreCase))
                                        {
                                            currentVmdkSize = kvp.Value;
                                            break;
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                objUtil.WriteTrace("[VMWARETRACEBGEXPRESS] : totalVMWithSize list iterate and get the size ");
                            }

                            #endregion

                            try
                            {
                                DiskMappingInfo mappingInfo;
                                // A missing mapping skips the upload and its log message. The
                                // finally block still runs, so the counters advance.
                                if (!totalMappedDisks.TryGetValue(map.Key, out mappingInfo))
                                    continue;
                                destPathNew = mappingInfo.DiskValue;
                                morefValue = mappingInfo.Moref;
                                // Restorevm gets the encrypted password, while the session opened
                                // for power-on below gets the plain one.
                                var encPassword = objUtil.EncryptVmwarePassWord(VMWarePassword);
                                // The upload runs on its own thread. This thread keeps calling
                                // UpdateExpressRestoreProgress until that thread ends; the loop
                                // has no pause, so its pace is set by that method. destPathNew and
                                // morefValue are set before Start, so the lambda sees this disk's
                                // values.
                                thread = new Thread(() =>
                                {
                                    objVMware.Restorevm(VMWareIPAdress, VMWareUserName, encPassword, map.Key, morefValue, destPathNew, 0, currentVmdkSize, true);
                                });
                                thread.Start();
                                while (thread.IsAlive)
                                {
                                    UpdateExpressRestoreProgress(totalVmSize, TotvmUploadedSize, currentVmdkSize, stopwatch, completedFiles, remainingFiles);
                                }
                                // The wait loop only exits once the thread has ended, so Join
                                // returns at once here.
                                thread.Join();
                            }
                            catch
                            {
                                objUtil.WriteTrace("[VMWARETRACEBGEXPRESS] : Exxception in the Restorevm ");
                            }

                            finally
                            {
                                // Runs even when the upload threw or the mapping was missing. For
                                // example, with 3 disks, after the first the counters read 1
                                // completed and 2 remaining, and the disk's size is added to the
                                // uploaded total.
                                completedFiles++; remainingFiles--;
                                TotvmUploadedSize += currentVmdkSize;
                            }

                            string msg = string.Empty;
                            objUtil.WriteTrace("[VMWARETRACEBGEXPRESS] : Exsi restore thread to completed for " + destPathNew);
                            // The message depends on the shared flag. When the target name differs
                            // from the group key, both names are written. On failure, an extra
                            // localized line is added.
                            if (VmwareSplit.Instance.isSplitConsumptionFailed)
                            {
                                if (!string.IsNullOrEmpty(usedMachineName) && usedMachineName != vmGroup.Key)
                                {
                                    msg = LocalizationUtility.GetLocalizationString("VMDK_UPLOAD_FAILED_ORGNAME") + vmGroup.Key + " " + LocalizationUtility.GetLocalizationString("UPDATED_VMNAME") + usedMachineName + " Vmdk:" + destPathNew + " DestinationIP: " + VMWareIPAdress;
                                }
                                else
                                {
                                    msg = LocalizationUtility.GetLocalizationString("VMDK_UPLOAD_FAILED") + usedMachineName + " Vmdk:" + destPathNew + " DestinationIP: " + VMWareIPAdress;
                                }
                                msg += Environment.NewLine + LocalizationUtility.GetLocalizationString("NETWORK_LICENSE_ISSUE");
                            }
                            else if (!string.IsNullOrEmpty(usedMachineName) && usedMachineName != vmGroup.Key)
                            {
                                msg = LocalizationUtility.GetLocalizationString("VMDK_UPLOAD_COMPLETED_ORGNAME") + vmGroup.Key + " " + LocalizationUtility.GetLocalizationString("UPDATED_VMNAME") + usedMachineName + " Vmdk:" + destPathNew + " DestinationIP: " + VMWareIPAdress;
                            }
                            else
                            {
                                msg = LocalizationUtility.GetLocalizationString("VMDK_UPLOAD_COMPLETED") + usedMachineName + " Vmdk:" + destPathNew + " DestinationIP: " + VMWareIPAdress;
                            }
                            VMWareRestoreLogList.Add(msg);
                        }
                        else
                        {
                            // A missing local file gets only an error popup. It adds no log entry
                            // and does not change the counters or the flag.
                            BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("VMWARE_VMDK_NOT_FOUND") + "\n" + modifiedName, PopupType.ERROR_POPUP, IDUserControlLib.ViewModels.MessageBoxServices.WindowType.MAINWINDOW, false);
                        }
                    }

                    #region power ON the VM after restore
                    //PowerOn VM logic
                    if (!VmwareSplit.Instance.isSplitConsumptionFailed && RestoreSettings.powerOnAfterRestore)
                    {
                        string msg = string.Empty;
                        string errorMsg = string.Empty;
                        Vim25Api.VimService vimService = null;
                        ServiceContent serviceContent = null;
                        VMWARETYPE vMWARETYPE = VMWARETYPE.VMWARE;
                        objVMware.GetVmwareServiceInsance(VMWareIPAdress, VMWareUserName, VMWarePassword, VMWarePort, ref vimService, ref serviceContent, ref errorMsg, ref vMWARETYPE);
                        if (serviceContent != null)
                        {
                            ManagedObjectReference vmMoRef = new ManagedObjectReference();
                            vmMoRef.type = "VirtualMachine";
                            vmMoRef.Value = morefValue;
                            if (objVMware.PowerOnVm(ref vimService, serviceContent, vmMoRef))
                            {
                                msg = "Virtual machine: " + usedMachineName + ", is in PoweredOn state, Powering Off to proceed for restore";
                                objUtil.Write_Trace("Restored virtual machine is powered on");
                            }
                            else
                            {
                                msg = "Virtual machine: " + usedMachineName + ", failed to power on Restored virtual machine";
                                objUtil.Write_Trace("failed to power on Restored virtual machine");
                            }

                            objVMware.CloseVmwareSession(vimService, serviceContent);
                            VMWareRestoreLogList.Add(msg);
                        }
                    }
                    #endregion

                    #region MyRegion
                    // The whole VM is filed as a success or a failure from the flag's final state
                    // for this group. The name may be null when it could not be parsed.
                    if (!VmwareSplit.Instance.isSplitConsumptionFailed)
                    {
                        objUtil.WriteTrace("[VMWARETRACEBGEXPRESS] : VM Restored Successfully: " + usedMachineName);
                        VmwarerestoreVMSuccess.Add(usedMachineName);
                    }
                    else
                    {
                        objUtil.WriteTrace("[VMWARETRACEBGEXPRESS] : VM Restorion failed:" + usedMachineName);
                        VMwarerestoreVMFailure.Add(usedMachineName);
                        // The failure list may already hold machines that failed at creation, and
                        // they count toward this comparison. grouped is a deferred GroupBy, so
                        // Count() enumerates it again.
                        if (VMwarerestoreVMFailure.Count == grouped.Count())
                        {
                            VMWareAnyOneRestoreFail = true;
                        }

                    }

                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Any exception stops the remaining groups. It is only traced, so groups not yet
                // processed appear in neither list.
                base.ObjUtil.Write_Trace("Exception occured in DoVMExpressRestore: " + ex.Message);
            }
        }

        #endregion
    }
}
