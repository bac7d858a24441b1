using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using Client.ClientEVSOperations;
using Client.Utility;
using GarviNix.TCP;
using GarviNix.Utility;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using TreeControls.Tree;

namespace BriveDor.ViewModels.ServerBackup.VMWare
{
    /// <summary>
    /// The VMware restore screen's steps that the other pieces call: the cloud tree's
    /// listing, the engine's device listing, the restore of the disks checked in a backup
    /// folder (bgVMwRestore_DoWork, through the disk helper) and the express restore's progress.
    /// </summary>
    public partial class VMwareRestoreViewModel
    {
        /// <summary>
        /// The children of a node of the cloud restore tree: its root row the first time, then
        /// each folder's content through the engine's listing (AuthList).
        /// </summary>
        public void GetChildren(object parent, TreeList treeList, bool allowAddElement)
        {
            TreeNode parentNode = parent as TreeNode;
            if (parentNode == null || treeList == null)
                return;
            _treeList1 = treeList;
            if (parentNode.Tag == null)
            {
                uiContext.Send(x => treeList.SetChildren(parentNode, new List<TreeDetails> { new TreeDetails { Name = RootNodeName, FullPath = "/", ResType = TreeDetails.ResourceType.Root } }, false), null);
                return;
            }
            if (!allowAddElement || (UtilDedup.Instance.IsDedupServer && SelectedMachine == null))
                return;
            SetTreeLoading(true);
            AuthList authList = new AuthList(SelectedMachine, treeList, parentNode, string.Empty, BackupSetType.VMWareBackupSet);
            authList.SortRestoreTreeItemsEvent += SortTreeDetails;
            authList.AuthlistCompleted += () => SetTreeLoading(false);
            if (RestoreType == AuthListType.SnaphotTreeview && RestoreViewModelService.Instance.SnapshotSelectedDate.HasValue)
                authList.snapShotDetails = new EVSSnapshot(RestoreViewModelService.Instance.SnapshotSelectedDate.Value);
            authList.GetAuthlistData(RestoreType, parentNode.Tag.ResType == TreeDetails.ResourceType.Root ? "/" : parentNode.Tag.FullPath);
        }

        /// <summary>
        /// Runs the engine's device listing (the operation globalOp describes) and waits for it.
        /// </summary>
        private TaskResults GetDeviceList(GlobalOperation globalOp, ExecuteThread executeThread, GlobalType.SearchMethods search, GlobalType.RenameDetail rename)
        {
            return executeThread.ThreadInterfaceAsync(globalOp, search, rename).Result;
        }

        /// <summary>
        /// Restores the disks checked in a backup folder (the worker's argument: "vmdk=host\vm\
        /// [datastore] folder/disk.vmdk" lines) to the logged-in host, VM by VM, through the disk
        /// helper (DoVMwareRestore), then writes the session log and the summary.
        /// </summary>
        private void bgVMwRestore_DoWork(object sender, DoWorkEventArgs e)
        {
            System.Text.StringBuilder summary = new System.Text.StringBuilder();
            try
            {
                if (!DownLoadVddkIfRequired())
                    return;
                VmwarerestoreVMSuccess.Clear();
                VMwarerestoreVMFailure.Clear();
                VMWareRestoreLogList.Clear();
                VMWareAnyOneRestoreFail = false;
                VMWarestartTime = DateTime.Now.ToLocalTime();
                Util.CreateTimeStampFile(ref sVMWareSessionlog);
                ObjUtil.WriteFile(Util.GetAppDataPath() + "IBCOMMON\\", "vmwrst.txt", Constants.VMWARE_BKP_FOLDER + "\n" + VMWarestartTime.Ticks + "\n" + sVMWareSessionlog + "\n", System.Text.Encoding.Unicode, false);

                Dictionary<string, string> disks = new Dictionary<string, string>();
                long totalSize = 0;
                foreach (string line in (e.Argument as List<string>) ?? new List<string>())
                {
                    string[] parts = line.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length < 3 || disks.ContainsKey(line))
                        continue;
                    string vmName = parts[parts.Length - 2];
                    disks.Add(line, vmName);
                    string host = parts[parts.Length - 3].Replace("vmdk=", string.Empty);
                    string disk = parts[parts.Length - 1];
                    FileInfo file = new FileInfo(Path.Combine(VMWareBackupSetFolder, host + " " + vmName, disk.Substring(disk.LastIndexOf('/') + 1)));
                    if (file.Exists)
                        totalSize += file.Length;
                }
                DoVMwareRestore(disks, false, VMWarestartTime.Ticks.ToString(), Math.Max(1, totalSize), disks.Count);

                if (VmwarerestoreVMSuccess.Count > 0)
                    summary.Append(LocalizationUtility.GetLocalizationString("VMWARE_RESTORE_SUMMARY2") + Environment.NewLine + string.Join(", ", VmwarerestoreVMSuccess) + Environment.NewLine);
                if (VMwarerestoreVMFailure.Count > 0)
                    summary.Append(LocalizationUtility.GetLocalizationString("VMWARE_RESTORE_SUMMARY3") + Environment.NewLine + string.Join(", ", VMwarerestoreVMFailure) + Environment.NewLine);
                if (VMWareRestoreLogList.Count == 0)
                    VMWareAnyOneRestoreFail = true;
                ObjUtil.Write_Log(string.Format(@"\{0}\{1}\{2}\{3}", Util.CurrentUser(Util.GetAppDataPath()), "Session", "Restore", sVMWareSessionlog), string.Join("\n", VMWareRestoreLogList), 0);
                ObjUtil.WriteToXMLFile(VMWarestartTime, DateTime.Now.ToLocalTime(), CurrentUserData.Username, sVMWareSessionlog, VMWareAnyOneRestoreFail ? 0 : 1, disks.Count, VmwarerestoreVMSuccess.Count, 0, VMwarerestoreVMFailure.Count, "VMware restore", "string", true, false);
            }
            catch (Exception ex)
            {
                summary.Append(LocalizationUtility.GetLocalizationString("VMWARE_RESTORE_ERR") + ex.Message);
                ObjUtil.Write_Trace("Error in VMwareRestoreViewModel.bgVMwRestore_DoWork: " + ex.Message);
            }
            finally
            {
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    IsRestoreProgressTabVisible = false;
                    IsVMWareRestoreButtonEnabled = true;
                    if (BriveDorMessageBoxForm.ShowRestoreSummary(summary.ToString(), PopupType.INFO_POPUP, WindowType.MAINWINDOW, false, false) == PopupResult.RESULT_BUTTON_YES)
                        ViewModelService.Instance.IsViewLogClicked = true;
                });
            }
        }

        /// <summary>
        /// The size a backup.ini disk line gives ("[datastore] folder/disk.vmdk=size"); 0 when it
        /// gives none.
        /// </summary>
        private long GetVmdkSize(string vmdkLine)
        {
            int equals = vmdkLine.LastIndexOf('=');
            if (equals < 0)
                return 0;
            string size = vmdkLine.Substring(equals + 1).Trim();
            long bytes;
            return long.TryParse(size, out bytes) ? bytes : Util.GetSizeinBytesWithCulture(size);
        }

        /// <summary>
        /// Shows the express restore's progress while a disk is written: the disks done so far
        /// against the whole VM's size, the time spent and the time left; called in a loop while
        /// the helper runs, so it waits a second before it returns.
        /// </summary>
        private void UpdateExpressRestoreProgress(long totalVmSize, long uploadedSize, long currentDiskSize, Stopwatch stopwatch, int completedFiles, int remainingFiles)
        {
            Thread.Sleep(1000);
            int percent = totalVmSize <= 0 ? 0 : (int)Math.Min(100, uploadedSize * 100 / totalVmSize);
            TimeSpan elapsed = stopwatch.Elapsed;
            TimeSpan left = percent == 0 ? TimeSpan.Zero : TimeSpan.FromSeconds(elapsed.TotalSeconds * (100 - percent) / percent);
            VmwareRestoreProgressInstance.HeaderText = LocalizationUtility.GetLocalizationString("VMWARE_RESTORE_PROGRESS");
            VmwareRestoreProgressInstance.ProgressBarValue = percent;
            VmwareRestoreProgressInstance.ProgressPercent = percent + "%";
            VmwareRestoreProgressInstance.ElapsedTime = string.Format("{0:00}:{1:00}:{2:00}", elapsed.Hours, elapsed.Minutes, elapsed.Seconds);
            VmwareRestoreProgressInstance.EstimatedTimeLeft = string.Format("{0:00}:{1:00}:{2:00}", left.Hours, left.Minutes, left.Seconds);
            VmwareRestoreProgressInstance.CompletedFiles = completedFiles.ToString();
            VmwareRestoreProgressInstance.RemainingFiles = remainingFiles.ToString();
        }
    }
}
