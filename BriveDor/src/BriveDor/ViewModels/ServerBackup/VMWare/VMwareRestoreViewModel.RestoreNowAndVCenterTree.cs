/*
 * Starts VMware restores and builds the vCenter backup tree for the restore view model. The
 * restore command branches on IsRestoreFromCloud. Cloud restores check the restore set and the new
 * VM names, reset the shared progress panel and run StartRestore of the VMWareViewModel singleton
 * on the thread pool. Local restores collect checked disk paths from VMWareTreeRestoreData, make
 * sure a VDDK registry value exists, ask the user to confirm and call StartRestore with those
 * paths. FillVMBkpTreeListvCenter groups machines by data centre and then host, refilling
 * VMwDictEsx one host at a time through UpdateDictionaryEsx and ticking stored VMs through
 * VerifyIfChecked.
 */
using GarviNix.Utility;

using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.ViewModelServices;

using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;

using Microsoft.Win32;
using System.Security.Cryptography;
using System;
using System.Windows.Input;
using BriveDorModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Threading;
using GarviNix.TCP;
using System.Linq;
using System.IO;
using static VmwareBackup.VmwareStreamingClient;
using TreeControls.Tree;
using System.Timers;
using GarviNix.AppResource;
using System.ServiceProcess;
using System.Collections;
using VmwareBackup;
using static GarviNix.Utility.Util;
using System.Windows.Forms;

namespace BriveDor.ViewModels.ServerBackup.VMWare
{
    public partial class VMwareRestoreViewModel : BaseViewModel, ITreeModel
    {


        #region ICommand implementation

        /// <summary>
        /// Runs the restore for the current source. Every exit path, including a successful start,
        /// passes through the finally block, which enables the restore button again. For cloud
        /// restores the actual work continues on a thread-pool task that is not awaited, so the
        /// button comes back while that task is still running.
        /// </summary>
        private async void VMWareRestoreNowCommandExecute(object o)
        {
            uiContext = SynchronizationContext.Current;
            // Disabled at once so the command cannot be started a second time while the checks and
            // dialogs below are still running.
            IsVMWareRestoreButtonEnabled = false;

            var vmwareVirtualMachinesFilePath = new List<string>();
            VmwareStreamingClient client = new VmwareStreamingClient();

            try
            {
                if (IsRestoreFromCloud)
                {
                    // Only one restore may run at a time, and the shared ViewModelService flag
                    // covers restores started from other views as well.
                    if (ViewModelService.Instance.IsRestoreInProgress)
                    {
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_RST_UNABLE_RESTORE"), PopupType.Info, WindowType.BackupRestore);
                        return;
                    }
                    // The flag makes sure the progress and completion handlers are attached to the
                    // TCPClientOperations singleton only once, however many times the command
                    // runs. Without it, each run would add another handler and every progress
                    // message would be handled once per earlier run.
                    if (!isVMWareRestoreProgressSubScribed)
                    {
                        TCPClientOperations.Instance.RestoreProgressResponseReceived += RestoreProgressResponseReceived;
                        TCPClientOperations.Instance.RestoreCompletedMessageReceived += RestoreCompletedMessageReceived;
                        isVMWareRestoreProgressSubScribed = true;
                    }

                    if (IsVSphereRestoreSelected && IsRestoreFromCloud)
                    {
                        var vMWareRestoreFolderValidation = "Select the " + Constants.VMWARE_BKP_FOLDER + " Folder you wish to restore";

                        // With no restore set chosen there is nothing to restore, so the popup is
                        // closed and the user is asked to pick the backup folder.
                        if (!VMWareViewModel.Instance.VMwareRestoreVM.GetRestoreSetList().Any())
                        {
                            this.CloseVMwarePopupCommand.Execute(null);
                            BriveDorMessageBoxForm.Show(vMWareRestoreFolderValidation, PopupType.Info, WindowType.BackupRestore);
                            return;
                        }

                        // When existing VMs may not be overwritten, each new name is compared in
                        // lower case against _hostVmNameList. Each clash is reported only once,
                        // even if several selected VMs share that name.
                        if (!OverWriteExistingVM)
                        {
                            var found = new List<string>();
                            foreach (var item in SelectedVMs)
                            {
                                string value = item.NewVMName.ToLower();
                                if (_hostVmNameList.Contains(value) && !found.Contains(value))
                                {
                                    found.Add(value);
                                }
                            }

                            if (found.Count > 0)
                            {
                                string foundMessage = string.Join(Environment.NewLine, found);
                                BriveDorMessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizedMessage("VMW_VM_ALREADY_EXISTS"), foundMessage), PopupType.Info, WindowType.BackupRestore);
                                return;

                            }

                            // Names are grouped in lower case, so two new names that differ only
                            // in case count as a clash. For example, "VM1" and "vm1" both fall
                            // under the key "vm1", that group has a count of 2, and "vm1" is
                            // listed in the VMW_UNIQUE_NAME message.
                            IEnumerable<IGrouping<string, VMDisplayModel>> groupedByVmName = SelectedVMs.GroupBy(vm => vm.NewVMName.ToLower());
                            IEnumerable<IGrouping<string, VMDisplayModel>> duplicateEntries = groupedByVmName.Where(g => g.Count() > 1);

                            List<string> duplicateContents = duplicateEntries.Select(g => g.Key).ToList();

                            if (duplicateContents.Count > 0)
                            {
                                string contentresult = string.Join(Environment.NewLine, duplicateContents);
                                BriveDorMessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizationString("VMW_UNIQUE_NAME"), contentresult), PopupType.Info, WindowType.BackupRestore);
                                return;
                            }
                        }
                        this.CloseVMwarePopupCommand.Execute(null);
                        string restoreSetName = "VMwareStreamingRestoresetData";
                        // The result file is kept per user under the app data folder. Any earlier
                        // copy is removed before the new run starts.
                        string restoreSetResultPath = Util.GetAppDataPath() + IBCOMMON + "\\" + CurrentUserData.Username + "\\VMwareStreamingRestoresetDataResult.txt";

                        if (System.IO.File.Exists(restoreSetResultPath))
                        {
                            SecureFile.Delete(restoreSetResultPath);
                        }

                        // Tells the shared service that a server restore has begun and supplies
                        // the localized progress text for the tab.
                        ViewModelService.Instance.ServerRestoreStartStopStatus(true, string.Format(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_TAB_RESTORE_PROGRESS"), "VMWare Server")));

                        IsRestoreProgressTextVisible = true;
                        IsVMWareRestoreInProgress = true;
                        IsRestoreProgressTabVisible = true;
                        VmwareRestoreProgressInstance.IsElapsedTimeVisible = true;
                        // The progress panel is reset and its header and file name cleared before
                        // the task starts, so values from an earlier run are not shown.
                        VmwareRestoreProgressInstance.ProgressReset(false);
                        VmwareRestoreProgressInstance.HeaderText = LocalizationUtility.GetLocalizationString("VMWARE_RES_PRGS");
                        VmwareRestoreProgressInstance.FileName = "";

                        // While a restore runs, the back button of the snapshot view is disabled.
                        if (IsSnapshotViewVisible)
                        {
                            IsSnapshotBackButtonEnabled = false;
                        }

                        // StopRestoreTransfer(false) is called before the new task is started. The
                        // task reference is not kept, so any fault in StartRestore is not seen by
                        // this method's catch block.
                        StopRestoreTransfer(false);
                        Task obj_Task = Task.Run(() => VMWareViewModel.Instance.VMwareRestoreVM.StartRestore());
                    }

                    else if (IsVirtualDiskRestoreSelected)
                    {
                        // The virtual disk branch repeats the in-progress check and then validates
                        // the restore set on its own.
                        if (ViewModelService.Instance.IsRestoreInProgress)
                        {
                            BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_RST_UNABLE_RESTORE"), PopupType.Info, WindowType.BackupRestore);
                            return;
                        }
                        this.CloseVMwarePopupCommand.Execute(null);
                        var vMWareRestoreFolderValidation = "Select the " + Constants.VMWARE_BKP_FOLDER + " Folder you wish to restore";
                        List<string> filecontents = new List<string>();
                        filecontents = VMWareViewModel.Instance.VMwareRestoreVM.GetRestoreSetList();
                        if (!filecontents.Any())
                        {
                            BriveDorMessageBoxForm.Show(vMWareRestoreFolderValidation, PopupType.Info, WindowType.BackupRestore);
                            return;
                        }
                        if (filecontents.Count > 0)
                        {
                            // If every selected entry contains "backup.ini", the selection holds
                            // no disk data, and the restore is refused with the partial-data
                            // message.
                            if (filecontents.All(x => x.Contains("backup.ini")))
                            {
                                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("VMW_PARTIAL_DATA_SELECTED"), PopupType.Info, WindowType.BackupRestore);
                                return;
                            }
                        }

                        ViewModelService.Instance.ServerRestoreStartStopStatus(true, string.Format(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_TAB_RESTORE_PROGRESS"), "VMWare Server")));

                        IsRestoreProgressTextVisible = true;
                        IsVMWareRestoreInProgress = true;
                        IsRestoreProgressTabVisible = true;
                        VmwareRestoreProgressInstance.IsElapsedTimeVisible = true;
                        VmwareRestoreProgressInstance.ProgressReset(false);
                        VmwareRestoreProgressInstance.HeaderText = LocalizationUtility.GetLocalizationString("VMWARE_RES_PRGS");
                        VmwareRestoreProgressInstance.FileName = "";

                        if (IsSnapshotViewVisible)
                        {
                            IsSnapshotBackButtonEnabled = false;
                        }

                        StopRestoreTransfer(false);
                        Task obj_Task = Task.Run(() => VMWareViewModel.Instance.VMwareRestoreVM.StartRestore());
                    }
                }
                else if (!IsRestoreFromCloud)
                {
                    // For local restores, the presence of vmwbkp.txt under the IBCOMMON app data
                    // folder is enough to block the restore with the action-disabled message.
                    if (System.IO.File.Exists(Util.GetAppDataPath() + "IBCOMMON\\vmwbkp.txt"))
                    {
                        this.CloseVMwarePopupCommand.Execute(null);
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_OFFICE365_ACTION_DISABLED"),
                        PopupType.Info, WindowType.BackupRestore);
                        IsVMWareRestoreButtonEnabled = true;
                        return;
                    }
                    // A local restore needs a backup set folder. Without one, the user is asked to
                    // choose it, and IBIDVMWAREDATA is formatted into the message.
                    if (string.IsNullOrEmpty(VMWareViewModel.Instance.VMwareRestoreVM.VMWareBackupSetFolder))
                    {
                        this.CloseVMwarePopupCommand.Execute(null);
                        BriveDorMessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizationString("VMWARE_SEL_BKP_DIR"), IBIDVMWAREDATA),
                        PopupType.Info, WindowType.BackupRestore);
                        IsVMWareRestoreButtonEnabled = true;
                        return;
                    }
                    string path = CurrentUserData.AppPath + "\\bin\\vmdisk.exe";
                    // Hosts whose VMVersion begins with 6.5, 6.7, 7.0, 8.0 or 9.0 get
                    // vmdisk6.5.exe, and all other versions keep vmdisk.exe. For example, "7.0.3"
                    // matches the "7.0" prefix, while "6.0" falls through to the default.
                    if (VMVersion.StartsWith("6.5") || VMVersion.StartsWith("6.7") || VMVersion.StartsWith("7.0") || VMVersion.StartsWith("8.0") || VMVersion.StartsWith("9.0"))
                    {
                        path = CurrentUserData.AppPath + "\\bin\\vmdisk6.5.exe";
                    }

                    string entries = string.Empty;
                    char[] splitChar = { '\r', '\n' };

                    // Without a backup folder, GetCheckedNodes returns the checked nodes of each
                    // root as text, one entry per line. The text is split on CR and LF with empty
                    // pieces dropped, and only lines beginning with "vmdk=" are kept as restore
                    // paths.
                    if (IsRestoreFromLocal && !IsRestoreFromBKPFolder)
                    {
                        for (int i = 0; i < VMWareTreeRestoreData.Count; i++)
                        {
                            entries = VMWareVirtualMachinesModel.GetCheckedNodes(VMWareTreeRestoreData[i].Children, false, true);
                            string[] validentries = entries.Split(splitChar, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string s in validentries)
                            {
                                if (s.StartsWith("vmdk="))
                                {
                                    vmwareVirtualMachinesFilePath.Add(s);
                                }
                            }
                        }

                    }

                    else if (IsRestoreFromLocal && IsRestoreFromBKPFolder)
                    {
                        //Get all checked items in the tree
                        for (int index = 0; index < VMWareTreeRestoreData.Count; index++)
                        {
                            // In backup-folder mode, each root node is wrapped in a one-element
                            // collection, so GetCheckedVmPaths walks one tree at a time starting
                            // from an empty prefix. The paths it finds are appended in root order.
                            List<string> vcpath = VMWareVirtualMachinesModel.GetCheckedVmPaths(new ObservableCollection<VMWareVirtualMachinesModel>() { VMWareTreeRestoreData[index] }, "");
                            vmwareVirtualMachinesFilePath.AddRange(vcpath);
                        }
                    }

                    // If no path was collected, the list was never grown, so its capacity is still
                    // zero. The restore stops with a prompt to select VMs, and the progress
                    // indicators are hidden again.
                    if (vmwareVirtualMachinesFilePath.Capacity <= 0)
                    {
                        this.CloseVMwarePopupCommand.Execute(null);
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("VMWARE_SEL_VM_4_RESTORE"),
                        PopupType.Info, WindowType.BackupRestore);
                        IsRestoreProgressTextVisible = false;
                        IsRestoreProgressTabVisible = false;
                        IsVMWareRestoreButtonEnabled = true;
                        return;
                    }


                    //Set Registry Key to avoid the certification prompt - HKLMSOFTWARE\Wow6432Node\VMware,Inc.\VMwareVirtualDiskDevelopmentKit\"VerifySSLCertificates"=dword:00000000
                    if (Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\Wow6432Node\\VMware, Inc.\\VMware Virtual Disk Development Kit", "VerifySSLCertificates") == null)
                    {
                        // If the value cannot be written, the failure is traced and the restore
                        // stops without a message box. Any later run will try to write the value
                        // again.
                        if(!Util.WriteIntoRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\Wow6432Node\\VMware, Inc.\\VMware Virtual Disk Development Kit", "VerifySSLCertificates", "0", "DWORD"))
                        {

                            this.CloseVMwarePopupCommand.Execute(null);
                            ObjUtil.Write_Trace("Error: Unable to write into registry - HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\VMware, Inc.\\VMware Virtual Disk Development Kit");
                            IsRestoreProgressTextVisible = false;
                            IsRestoreProgressTabVisible = false;
                            IsVMWareRestoreButtonEnabled = true;
                            return;
                        }
                    }
                   

                    string virtualMachineName = string.Empty;
                    string strPath = string.Empty;
                    string restoreSetName = string.Empty;
                    if (!IsRestoreFromBKPFolder)
                    {
                        string hostvmnames = string.Empty;
                        // For each path, the text after the last backslash is taken as the VM
                        // part, and the restore set name is that part up to the first '/'. For
                        // example, "vmdk=A\\B\\vm1/d.vmdk" gives "vm1/d.vmdk" and then "vm1", and
                        // strPath becomes "B". A path with no '/' makes Substring throw, and the
                        // outer catch then shows the restore error.
                        foreach (string path1 in vmwareVirtualMachinesFilePath)
                        {
                            virtualMachineName = path1.Substring(path1.LastIndexOf("\\") + 1);
                            restoreSetName = virtualMachineName.Substring(0, virtualMachineName.IndexOf("/"));
                            if (!hostvmnames.Contains(restoreSetName))
                            {
                                hostvmnames += "\n" + restoreSetName;
                            }
                            strPath = path1.Substring(path1.IndexOf("\\") + 1);
                            strPath = strPath.Substring(0, strPath.IndexOf("\\"));
                        }
                    }

                    // Runs the same checks as the cloud branch for names that already exist on the
                    // host and for names that repeat within the selection.
                    if (!OverWriteExistingVM)
                    {
                        var found = new List<string>();
                        foreach (var item in SelectedVMs)
                        {
                            string value = item.NewVMName.ToLower();
                            if (_hostVmNameList.Contains(value) && !found.Contains(value))
                            {
                                found.Add(value);
                            }
                        }

                        if (found.Count > 0)
                        {
                            string foundMessage = string.Join(Environment.NewLine, found);
                            BriveDorMessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizedMessage("VMW_VM_ALREADY_EXISTS"), foundMessage), PopupType.Info, WindowType.BackupRestore);
                            return;

                        }

                        IEnumerable<IGrouping<string, VMDisplayModel>> groupedByVmName = SelectedVMs.GroupBy(vm => vm.NewVMName.ToLower());
                        IEnumerable<IGrouping<string, VMDisplayModel>> duplicateEntries = groupedByVmName.Where(g => g.Count() > 1);

                        List<string> duplicateContents = duplicateEntries.Select(g => g.Key).ToList();

                        if (duplicateContents.Count > 0)
                        {
                            string contentresult = string.Join(Environment.NewLine, duplicateContents);
                            BriveDorMessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizationString("VMW_UNIQUE_NAME"), contentresult), PopupType.Info, WindowType.BackupRestore);
                            return;
                        }
                    }
                    this.CloseVMwarePopupCommand.Execute(null);
                    // The user must accept the overwrite and power-off warnings. Answering No
                    // re-enables the button and leaves without starting anything.
                    if (!BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizedMessage("LBLMSG1") + ": \n" + "* " +
                      LocalizationUtility.GetLocalizationString("VMWARE_RST_OVERWRITE_VMDK") + "\n" + "* " +
                      LocalizationUtility.GetLocalizationString("VMWARE_REST_OVERWRITE_PWROFF"),
                       PopupType.Confirmation, WindowType.BackupRestore))
                    {
                        IsVMWareRestoreButtonEnabled = true;
                        return;
                    }

                    ViewModelService.Instance.ServerRestoreStartStopStatus(true, string.Format(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_TAB_RESTORE_PROGRESS"), "VMWare Server")));

                    // StartRestore receives the collected paths, which are "vmdk=" lines in tree
                    // mode and VM paths in backup-folder mode.
                    StartRestore(vmwareVirtualMachinesFilePath);
                }
                // Every path that gets this far resets the ABORT_REASON_restore entry in the user
                // profile to "0", whether it is a cloud or a local restore. Early returns skip
                // this step.
                ObjUtil.WriteUserProfile(Util.GetAppDataPath() + "IBCOMMON\\", ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI"),
                ResourceDictionary.Resources.GetResource("ELMERAIDRIVE"), "ABORT_REASON_restore", "0");
                return;
            }
            catch (Exception ex)
            {
                // Any exception from the checks, the path parsing or the dialogs ends up here. The
                // exception message is added to the localized restore error text.
                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("VMWARE_ERR_WHILE_RST") + ex.Message.ToString(),
                   PopupType.Info, WindowType.BackupRestore);
                IsVMWareRestoreButtonEnabled = true;
                return;
            }
            finally
            {
                IsVMWareRestoreButtonEnabled = true;
            }
        }

        /// <summary>
        /// Clears the stored VMware login fields, replacing the selected IP with an empty combo
        /// item. The now-empty password is passed to the UpdateVMWarePassword callback when one is
        /// attached. Exceptions are swallowed, so a partial reset fails silently.
        /// </summary>
        private void VMWareResetLoginDetailsCommandExecute(object o)
        {
            try
            {
                VMWareIPAdress = string.Empty;
                SelectedVMWareIP = new ComboBoxItem() { item = "" };
                VMWareUserName = string.Empty;
                VMWarePassword = string.Empty;
                if (UpdateVMWarePassword != null)
                {
                    UpdateVMWarePassword(VMWarePassword);
                }
            }
            catch (Exception)
            {

            }
        }

        private async void VMWareScheduleNowCommandExecute(object o)
        {
        }

        /// <summary>
        /// Handles the result of the VDDK download. On failure, the error is shown unless it is
        /// empty or contains the text for a form closed during the operation. On success,
        /// bVDDKDownLoadSuccess is set, the method waits two seconds and Instance_MessageReceived
        /// is detached from TCPClientWrapper. Exceptions are only traced.
        /// </summary>
        private void HandleVDDKDownloadResponse(bool IsSuccess, string ErrorMessage)
        {
            try
            {
                ObjUtil.Write_Trace("VMWareControl: Received AdvanceBackupResponse for HandleVDDKDownloadResponse TCP message.");
                if (!IsSuccess)
                {
                    if (!ErrorMessage.Contains("Operation canceled by user. Form was closed while operation was in progress.") &&
                        !string.IsNullOrEmpty(ErrorMessage))
                    {
                        BriveDorMessageBoxForm.Show(ErrorMessage, PopupType.Info, WindowType.BackupRestore);
                    }
                    return;
                }


                bVDDKDownLoadSuccess = true;
                System.Threading.Thread.Sleep(2000);
                TCPClientWrapper.Instance.MessageReceived -= Instance_MessageReceived;
            }
            catch(Exception ex)
            {
                ObjUtil.Write_Trace(ObjUtil.FormatExceptionData(ex));
            }
        }


        /// <summary>
        /// Rebuilds VMwDictEsx so that it holds a single entry, keyed by the given address, with
        /// the details of every machine in the list. A null list returns before the dictionary is
        /// cleared, which leaves the previous contents in place.
        /// </summary>
        public void UpdateDictionaryEsx(string VMWareLocalIPAdress, List<VirtualMachineInfo> VMWareVirtualMachinesinfo, Util.VMwareHostType Hosttype)
        {
            try
            {
                if(VMWareVirtualMachinesinfo == null)
                {
                    return;
                }
                VMwDictEsx.Clear();
                VMWareViewModel.VMWareVirtualMachineDetails obj_VMWdet = new VMWareViewModel.VMWareVirtualMachineDetails();
                List<VMWareViewModel.VMWareVirtualMachineDetails> lst_VMWdet = new List<VMWareViewModel.VMWareVirtualMachineDetails>();
                foreach (VirtualMachineInfo info in VMWareVirtualMachinesinfo)
                {
                    long strVMSize;

                    // The ESX and vCenter branches differ only in the data centre, which is left
                    // empty for ESX hosts.
                    if (Hosttype == VMwareHostType.ESX)
                    {
                        obj_VMWdet.strDataCentre = string.Empty;
                        obj_VMWdet.strVMName = info.strVMName;
                        obj_VMWdet.strVMXPath = info.strVMXPath;
                        obj_VMWdet.isVmOn = info.isVmOn;
                        obj_VMWdet.strMoref = info.moRef;
                        strVMSize = info.strVMSize;
                        obj_VMWdet.strVMSize = strVMSize.ToString();

                    }
                    else
                    {
                        obj_VMWdet.strDataCentre = info.strDataCentre;
                        obj_VMWdet.strVMName = info.strVMName;
                        obj_VMWdet.strVMXPath = info.strVMXPath;
                        obj_VMWdet.isVmOn = info.isVmOn;
                        obj_VMWdet.strMoref = info.moRef;
                        strVMSize = info.strVMSize;
                        obj_VMWdet.strVMSize = strVMSize.ToString();
                    }
                    // The raw size written as a string just above is replaced with the text from
                    // Util.FormatSize, so the stored size is always the formatted form.
                    obj_VMWdet.strVMSize = Util.FormatSize(Convert.ToInt64(info.strVMSize));
                    obj_VMWdet.strIP = info.host;
                    lst_VMWdet.Add(obj_VMWdet);
                }

                VMwDictEsx.Add(VMWareLocalIPAdress, lst_VMWdet);
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Ticks ChildNode when the user's stored backup set lists a VM with the same IP, name,
        /// size and VMX path, and returns whether it did. The node is passed by ref and changed in
        /// place. A missing ObjUtil or any exception gives false, and the exception is written to
        /// the UI trace.
        /// </summary>
        private bool VerifyIfChecked(ref VMWareVirtualMachinesModel ChildNode, string backupSet, string ip, string datacenter = "")
        {
            try
            {
                string userName = string.Empty;
                if (ObjUtil == null)
                {
                    return false;
                }
                // The user name comes from the profile INI under the IBCOMMON app data folder, and
                // the backup set content is looked up for that user.
                ObjUtil.ReadUserProfile((Util.GetAppDataPath() + IBCOMMON + "\\"), IBWINIDRIVEINI,
                ELMERAIDRIVE, "UserName", ref userName);

                List<VMListDetails> lst_VMList = ObjUtil.GetVMwareBackupsetContent(userName, backupSet);
                if (lst_VMList.Count > 0)
                {
                    // VMWareTempPath is set from the first entry's backup path whenever the set
                    // has content, even if no VM matches.
                    VMWareTempPath = lst_VMList[0].VMServerDetails.BackupPath;

                    foreach (VMListDetails item in lst_VMList)
                    {
                        if (ip.Equals(item.VMIP) && ChildNode.VMName.Equals(item.VMName) && ChildNode.VMSize.Equals(item.VMSize) && ChildNode.VMXPath.Equals(item.VMXPath))
                        {
                            ChildNode.IsChecked = true;
                            return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception inside VMWareViewModel.VerifyIfChecked" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Builds VMWareTreeBackupData as data centre nodes with host nodes under them and VM nodes
        /// under those. It then invokes AddChildrenToTreeView and CollapseUncheckedNodesVcenter.
        /// Errors at each level are traced and skipped, so one bad entry does not stop the rest of
        /// the tree.
        /// </summary>
        private void FillVMBkpTreeListvCenter(List<VirtualMachineInfo> VirtualMachines)
        {
            try
            {
                ObjUtil.Write_Trace("Entered VMwareControl.FillVMBkpTreeListvCenter.");
                List<string> lst_Host = new List<string>();

                List<VirtualMachineInfo> lst_VMBkpInfo = new List<VirtualMachineInfo>();

                string strbkpDataCentrer = string.Empty;
                string strbkpHostIP = string.Empty;
                string strbkpHostName = string.Empty;

                VMwDictDataCenter.Clear();
                VMWareTreeBackupData.Clear();

                // The backup set name is formatted as "<VMWARE_BKPSET>(<address>)". For example,
                // an address of host-a with express-only backup gives
                // "<VMWARE_BKPSET>(host-a)[Express]". VerifyIfChecked looks the set up under this
                // name.
                string strBkpset = String.Format("{0}({1})", Constants.VMWARE_BKPSET, VMWareIPAdress);


                if (VMWareExpressBackupOnly)
                {
                    strBkpset += "[Express]";
                }
                else if (VMWareLocalBackupOnly)
                {
                    strBkpset += "[Local]";
                }

                foreach (VirtualMachineInfo value in VirtualMachines)
                {
                    strbkpDataCentrer = value.strDataCentre;

                    try
                    {
                        lst_VMBkpInfo.Clear();

                        // When the data centre already has an entry, its list is taken out,
                        // extended and added back. Storing a new copy each time keeps the
                        // dictionary's list separate from lst_VMBkpInfo, which is cleared at the
                        // top of the next iteration.
                        if (VMwDictDataCenter.ContainsKey(strbkpDataCentrer))
                        {
                            lst_VMBkpInfo = VMwDictDataCenter[strbkpDataCentrer];
                            VMwDictDataCenter.Remove(strbkpDataCentrer);
                            lst_Host.Remove(strbkpDataCentrer);
                        }

                        lst_VMBkpInfo.Add(value);

                        if (!string.IsNullOrEmpty(strbkpHostName))
                        {
                            lst_VMBkpInfo.Add(value);
                        }

                        VMwDictDataCenter.Add(strbkpDataCentrer, new List<VirtualMachineInfo>(lst_VMBkpInfo.ToArray()));

                        //Adding vCenter Details
                        lst_Host.Add(strbkpDataCentrer);
                    }
                    catch (Exception ex)
                    {
                        ObjUtil.Write_Trace("Error in VMwareControl.FillVMBkpTreeListvCenter 1: " + ex.Message.ToString());
                    }
                }

                int objIndex = 0;
                foreach (KeyValuePair<string, List<VirtualMachineInfo>> dc in VMwDictDataCenter)
                {
                    VMWareVirtualMachinesModel parentNode = new VMWareVirtualMachinesModel(dc.Key, string.Empty, string.Empty, "", false);

                    // VMwDictVCenter is cleared for each data centre, so it only ever groups the
                    // hosts of the data centre being built.
                    VMwDictVCenter.Clear();
                    foreach (VirtualMachineInfo item in dc.Value)
                    {
                        strbkpHostIP = item.host;
                        try
                        {
                            lst_VMBkpInfo.Clear();

                            // Uses the same take-out, extend and re-add pattern as above, with the
                            // host as the key. Each host ends up with its machines in input order.
                            if (VMwDictVCenter.ContainsKey(strbkpHostIP))
                            {
                                lst_VMBkpInfo = VMwDictVCenter[strbkpHostIP];
                                VMwDictVCenter.Remove(strbkpHostIP);
                                lst_Host.Remove(strbkpHostIP);
                            }

                            lst_VMBkpInfo.Add(item);
                            VMwDictVCenter.Add(strbkpHostIP, new List<VirtualMachineInfo>(lst_VMBkpInfo.ToArray()));
                        }
                        catch (Exception ex)
                        {
                           ObjUtil.Write_Trace("Error in VMwareControl.FillVMBkpTreeListvCenter 2: " + ex.Message.ToString());
                        }
                    }
                    foreach (KeyValuePair<string, List<VirtualMachineInfo>> host in VMwDictVCenter)
                    {
                        VMWareVirtualMachinesModel childNode;
                        List<VirtualMachineInfo> uniqueVMs = new List<VirtualMachineInfo>();

                        uniqueVMs = host.Value;

                        // When the string form of a host's first entry contains the marker string,
                        // the host node is labelled as having no VMs. Otherwise the label shows
                        // the entry count, for example "host-a (3 VMs)".
                        if (uniqueVMs[0].ToString().Contains("!!)*&%test!!)*&%"))
                        {
                            childNode = new VMWareVirtualMachinesModel(host.Key + " (There are no VMs in this server.)", string.Empty, string.Empty, "", false);
                            
                        }
                        else
                        {
                            childNode = new VMWareVirtualMachinesModel(host.Key + " (" + uniqueVMs.Count.ToString() + " VMs)", string.Empty, string.Empty, "", false);
                        }

                        // Refills VMwDictEsx with this host only, so the loop below walks just
                        // this host's machines.
                        UpdateDictionaryEsx(host.Key, uniqueVMs, VMwareHostType.VCenter);

                        try
                        {
                            foreach (KeyValuePair<string, List<VMWareViewModel.VMWareVirtualMachineDetails>> item in VMwDictEsx)
                            {
                                foreach (VMWareViewModel.VMWareVirtualMachineDetails item1 in item.Value)
                                {
                                    // Entries whose name is the marker string get no VM node.
                                    if (item1.strVMName != "!!)*&%test!!)*&%")
                                    {
                                        VMWareVirtualMachinesModel vMWareVirtualMachinesModel = new VMWareVirtualMachinesModel(item1.strVMName, item1.strVMXPath, item1.strVMSize, "", false);
                                        vMWareVirtualMachinesModel.VMRef = item1.strVMName;
                                        vMWareVirtualMachinesModel.isVmOn = item1.isVmOn;
                                        vMWareVirtualMachinesModel.VMSize = item1.strVMSize;
                                        vMWareVirtualMachinesModel.Tag = item1;
                                        vMWareVirtualMachinesModel.Initialize();

                                        // A VM found in the stored backup set is ticked by
                                        // VerifyIfChecked, and its data centre and host nodes are
                                        // expanded so that it is visible.
                                        if (VerifyIfChecked(ref vMWareVirtualMachinesModel, strBkpset, item.Key))
                                        {
                                            parentNode.IsExpanded = true;
                                            childNode.IsExpanded = true;
                                        }

                                        childNode.Children.Add(vMWareVirtualMachinesModel);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ObjUtil.Write_Trace("Error in VMwareControl.FillVMBkpTreeListvCenter 3: " + ex.Message.ToString());
                        }

                        // Each node is initialized only after all its children have been added:
                        // VMs first, then hosts, then data centres.
                        childNode.Initialize();

                        parentNode.Children.Add(childNode);
                    }
                    parentNode.Initialize();
                    VMWareTreeBackupData.Add(parentNode);
                    objIndex++;
                }

                // The view is told to add the new children before the unchecked vCenter branches
                // are collapsed.
                AddChildrenToTreeView?.Invoke();

                CollapseUncheckedNodesVcenter();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in VMwareControl.FillVMBkpTreeListvCenter: " + ex.Message.ToString());
            }
            ObjUtil.Write_Trace("Returned from VMwareControl.FillVMBkpTreeListvCenter.");
        }
        #endregion

    }

    
}
