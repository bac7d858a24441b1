/*
 * Turns replies from a background service into screen state for backing up and restoring virtual
 * machines, and provides small helpers for restore paths and VM settings. Instance_MessageReceived
 * is the TCP handler. After a successful host check it saves the login values, then on the UI
 * thread either loads the VM list and calls VMwareConnectSuccess or moves the restore wizard on a
 * step. VMwareConnectSuccess builds the ESX or vCenter tree, and the collapse methods then fold
 * datacenters that have no checked VM. DownLoadVddkIfRequired subscribes the same handler, sends a
 * download command and polls until a status file or the reply flag ends the wait. Progress and
 * result messages set which backup destination is shown and reset the progress display.
 */
using AdvanceBackup;
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDor.ViewModels.ServerBackup;
using BriveDor.ViewModels.ServerBackup.CommonControls;
using BriveDor.ViewModels.Utility;
using IDUserControlLib.ViewModels;
using IDUserControlLib.ViewModels.MessageBoxServices;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TreeControls.Tree;
using static BriveDor.ViewModels.ServerBackup.VMWare.VMWareViewModel;
using VmwareBackup;
using static VmwareBackup.VmwareStreamingClient;

namespace BriveDor.ViewModels.ServerBackup.VMWare
{
    public partial class VMwareRestoreViewModel : BriveDor.ViewModels.BaseViewModels.BaseViewModel, ITreeModel
    {
        #region  VMWare UI controls

        /// <summary>
        /// Walks the three-level vCenter model (vCenter, datacenter, VM). For each datacenter with
        /// no checked VM, it collapses the matching view node two levels under the first root
        /// child. It needs the view tree to be filled first, because it looks nodes up there. Any
        /// exception ends the walk silently, so a partly applied collapse is possible.
        /// </summary>
        private void CollapseUncheckedNodesVcenter()
        {
            try
            {
                foreach (VMWareVirtualMachinesModel VC in VMWareTreeBackupData)
                {
                    foreach (VMWareVirtualMachinesModel DC in VC.Children)
                    {
                        // Becomes true at the first checked VM, and the break skips the remaining
                        // siblings, because one checked VM is enough to keep the datacenter open.
                        bool inchildren = false;
                        foreach (VMWareVirtualMachinesModel VM in DC.Children)
                        {
                            if (VM.IsChecked)
                            {
                                inchildren = true;
                                break;
                            }
                        }
                        if (!inchildren)
                        {
                            // The view mirrors the model under Root.Children[0]: host nodes first,
                            // then datacenter nodes. Matching uses the name only, so every
                            // datacenter node with that name is collapsed, under any host.
                            foreach (TreeNode node in _treeList.Root.Children[0].Children)
                            {
                                foreach (TreeNode DCnode in node.Children)
                                {
                                    if (DC.VMName.Equals(DCnode.Tag.Name))
                                    {
                                        DCnode.IsExpanded = false;
                                    }
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Rebuilds the ESX model tree from VMwDictEsx, whose keys become datacenter-level parents
        /// and whose VM detail lists become their children. The existing model list is cleared
        /// first, so the tree reflects only the current dictionary. Check state comes from
        /// VerifyIfChecked against the backup set named here. After the models are built, the view
        /// is populated and nodes without checked children are collapsed.
        /// </summary>
        public void FillEsxVMBackupListTree()
        {
            try
            {
                string strUsername = string.Empty;

                string strVMWBkpSetName = string.Format("{0}({1})", GarviNix.Utility.Constants.VMWARE_BKPSET, VMWareIPAdress);
                if (VMWareExpressBackupOnly == true)
                {
                    strVMWBkpSetName += "[Express]";
                }
                else if (VMWareLocalBackupOnly == true)
                {
                    strVMWBkpSetName += "[Local]";
                }
                // The stored user name and the set name together select which backed-up VM list
                // GetVMwareBackupsetContent returns.
                this.ObjUtil.ReadUserProfile(GarviNix.Utility.Util.GetAppDataPath() + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUsername);
               
                List<GarviNix.Utility.Util.VMListDetails> EsxBackedupList = this.ObjUtil.GetVMwareBackupsetContent(strUsername, strVMWBkpSetName);

                this.ObjUtil.Write_Trace("Entered VMwareControl.FillEsxVMBackupListTree.");
                //Clear the Current list of VMs to populate the next set of VMs found in Backupset
                VMWareTreeBackupData.Clear();

                foreach (KeyValuePair<string, List<VMWareVirtualMachineDetails>> kvp in VMwDictEsx)
                {
                    foreach (GarviNix.Utility.Util.VMListDetails objVm in EsxBackedupList)
                    {
                        if (kvp.Key.Equals(objVm.VMIP))
                        {
                            break;
                        }
                    }

                    VMWareVirtualMachinesModel datacenterNode = new VMWareVirtualMachinesModel(kvp.Key + " (" + kvp.Value.Count.ToString() + " VMs)", string.Empty, string.Empty, string.Empty, false);
                    foreach (VMWareVirtualMachineDetails objVM in kvp.Value)
                    {
                        VMWareVirtualMachinesModel objVirtualMachinesModel = new VMWareVirtualMachinesModel(objVM.strVMName, objVM.strVMXPath, objVM.strVMSize, string.Empty, false);
                        // The raw detail object is kept as Tag so later code can reach the
                        // original VM data from the tree model.
                        objVirtualMachinesModel.Tag = objVM;
                        objVirtualMachinesModel.VMSize = objVM.strVMSize;
                        objVirtualMachinesModel.VMRef = objVM.strMoref;
                        objVirtualMachinesModel.isVmOn = objVM.isVmOn;
                        objVirtualMachinesModel.Initialize();
                        // Check if this one has any children that are checked
                        if (VerifyIfChecked(ref objVirtualMachinesModel, strVMWBkpSetName, kvp.Key, string.Empty))
                        {
                            // One checked VM is enough to expand the parent. It stays expanded
                            // even if later siblings are unchecked, because nothing sets it back
                            // to false.
                            datacenterNode.IsExpanded = true;
                        }
                        datacenterNode.Children.Add(objVirtualMachinesModel);
                    }
                    // The parent is initialized only after all its children are added, so it sees
                    // the complete child list.
                    datacenterNode.Initialize();
                    VMWareTreeBackupData.Add(datacenterNode);
                }
                
                // The view is refreshed only when at least one host entry exists. The collapse
                // must come after AddChildrenToTreeView because it searches the view nodes, which
                // do not exist before that call.
                if (VMwDictEsx.Any())
                {
                    TreeLoaded = false;
                    AddChildrenToTreeView?.Invoke();
                    // Call this event after nodes are added to view
                    CollapseUncheckedNodesEsx();
                }
            }
            catch (Exception ex) { }
            // This sits outside the try, so the exit trace is written even when building the tree
            // threw.
            this.ObjUtil.Write_Trace("Return from VMwareControl.FillEsxVMBackupListTree.");
        }
        /// <summary>
        /// ESX variant of the collapse: the model has only two levels, so datacenter view nodes are
        /// looked for directly under Root.Children[0]. A datacenter whose children are all
        /// unchecked is collapsed by name match. Exceptions are swallowed.
        /// </summary>
        private void CollapseUncheckedNodesEsx()
        {
            try
            {
                foreach (VMWareVirtualMachinesModel DC in VMWareTreeBackupData)
                {
                    bool inchildren = false;
                    foreach (VMWareVirtualMachinesModel VM in DC.Children)
                    {
                        if (VM.IsChecked)
                        {
                            inchildren = true;
                            break;
                        }
                    }
                    if (!inchildren)
                    {
                        foreach (TreeNode DCnode in _treeList.Root.Children[0].Children)
                        {
                            if (DC.VMName.Equals(DCnode.Tag.Name))
                            {
                                DCnode.IsExpanded = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Runs on the UI thread after a successful backup-mode login. When the response held VMs,
        /// it clears the view and rebuilds it: the ESX path refreshes the dictionary and builds the
        /// tree, and any other host type builds the vCenter tree. It then switches the visible tabs
        /// and selects the backup destination radio button from
        /// CurrentOnlineLocalCloudDriveSelection.
        /// </summary>
        private void VMwareConnectSuccess()
        {
            try
            {
                VMWareResetButtonVisible = false;
                if (VMWareVirtualMachines != null && VMWareVirtualMachines.Count > 0)
                {
                    // The view is cleared before refilling so nodes from a previous connection do
                    // not stay next to the new ones. The null-conditional allows a tree control
                    // that has not been created yet.
                    _treeList?.ClearItems();
                    if (VMwarehostType == GarviNix.Utility.Util.VMwareHostType.ESX)
                    {
                        this.ObjUtil.Write_Trace("VMWare backup: Esx login - IP:" + this.VMWareIPAdress + " Port:" + this.VMWarePort + " Esx Username:" + this.VMWareUserName);
                        //Esx
                        UpdateDictionaryEsx(VMWareIPAdress, VMWareVirtualMachines, GarviNix.Utility.Util.VMwareHostType.ESX);
                        FillEsxVMBackupListTree();
                    }
                    else
                    {
                        this.ObjUtil.Write_Trace("VMware backup: vCenter login - IP:" + this.VMWareIPAdress + " Port:" + this.VMWarePort + " vCenter Username:" + this.VMWareUserName);
                        //vCenter.
                        FillVMBkpTreeListvCenter(VMWareVirtualMachines);
                    }
                    AddChildrenToTreeView?.Invoke();
                }
                // The tab switch happens even when no VMs were returned, so the backup tab is
                // shown with an empty tree in that case.
                ServerBackupViewModel.Instance.IsLoginPageVisible = false;
                ServerBackupViewModel.Instance.IsVMWareRestoreTabVisible = false;
                ServerBackupViewModel.Instance.IsVMWareBackupTabVisible = true;
                if (OnlineLocalCloudDriveSelectionVM != null)
                {
                    // Only the exact strings "Express" and "Local" pick those destinations. Any
                    // other value, such as "Online", selects online backup.
                    if (CurrentOnlineLocalCloudDriveSelection.Equals("Express"))
                    {
                        OnlineLocalCloudDriveSelectionVM.IsBrivedorExpressCloudBackup = true;
                    }
                    else if (CurrentOnlineLocalCloudDriveSelection.Equals("Local"))
                    {
                        OnlineLocalCloudDriveSelectionVM.IsLocalCloudBackup = true;
                    }
                    else
                    {
                        OnlineLocalCloudDriveSelectionVM.IsOnlineCloudBackup = true;
                    }
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Handles every message from the service connection, branching on its runtime type:
        /// AdvanceBackupResponse (host check or VDDK download), ProgressResponse, or
        /// BackupRestoreResult. Properties bound to the UI are changed through
        /// Application.Current.Dispatcher.Invoke so they run on the UI thread, whichever thread
        /// raised the event. The outer catch swallows any failure, so a malformed message is
        /// dropped without notice.
        /// </summary>
        public void Instance_MessageReceived(object sender, GarviNix.TCP.TCPMessage message)
        {
            try
            {
                if (message is GarviNix.TCP.AdvanceBackupResponse)
                {
                    GarviNix.TCP.AdvanceBackupResponse advResp = message as GarviNix.TCP.AdvanceBackupResponse;
                    if (advResp.CommandType == GarviNix.TCP.AdvanceCommands.VMwareGetEsxorVcenter)
                    {
                        if (advResp.IsSuccess)
                        {
                            // Invoke is synchronous, so VMVersion is set before it is written to
                            // the user profile below and before any later VDDK command reads it.
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                VMVersion = advResp.VMVersion;
                            }));
                            // Saving the auto-complete history has its own try, so a failure there
                            // does not stop the login from completing.
                            try
                            {
                                string strAutoCompValue = string.Empty;
                                this.ObjUtil.ReadFromIni(GarviNix.Utility.Util.GetAppDataPath() + "IBCOMMON\\", "AutoComp.ini", "VMwareLogin", "IPAddress", ref strAutoCompValue);
                                List<string> lstAutoCompValues = new List<string>(strAutoCompValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                                if (!lstAutoCompValues.Contains(VMWareIPAdress))
                                {
                                    strAutoCompValue = strAutoCompValue + "," + VMWareIPAdress;
                                    this.ObjUtil.WriteIntoIni(GarviNix.Utility.Util.GetAppDataPath() + "IBCOMMON\\", "AutoComp.ini", "VMwareLogin", "IPAddress", strAutoCompValue.Trim(new char[] { ',' }));
                                }
                                lstAutoCompValues.Clear();

                                // The same append-if-absent rule is applied to the port history.
                                strAutoCompValue = string.Empty;
                                this.ObjUtil.ReadFromIni(GarviNix.Utility.Util.GetAppDataPath() + "IBCOMMON\\", "AutoComp.ini", "VMwareLogin", "Port", ref strAutoCompValue);
                                lstAutoCompValues = new List<string>(strAutoCompValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                                if (!lstAutoCompValues.Contains(VMWarePort))
                                {
                                    strAutoCompValue = strAutoCompValue + "," + VMWarePort;
                                    this.ObjUtil.WriteIntoIni(GarviNix.Utility.Util.GetAppDataPath() + "IBCOMMON\\", "AutoComp.ini", "VMwareLogin", "Port", strAutoCompValue.Trim(new char[] { ',' }));
                                }
                                lstAutoCompValues.Clear();

                                // The same append-if-absent rule is applied to the user name
                                // history.
                                strAutoCompValue = string.Empty;
                                this.ObjUtil.ReadFromIni(GarviNix.Utility.Util.GetAppDataPath() + "IBCOMMON\\", "AutoComp.ini", "VMwareLogin", "UserName", ref strAutoCompValue);
                                lstAutoCompValues = new List<string>(strAutoCompValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                                if (!lstAutoCompValues.Contains(VMWareUserName))
                                {
                                    strAutoCompValue = strAutoCompValue + "," + VMWareUserName;
                                    this.ObjUtil.WriteIntoIni(GarviNix.Utility.Util.GetAppDataPath() + "IBCOMMON\\", "AutoComp.ini", "VMwareLogin", "UserName", strAutoCompValue.Trim(new char[] { ',' }));
                                }
                                lstAutoCompValues.Clear();
                            }
                            catch (Exception ex) { }

                            if (VMWareIPAdress != null)
                            {
                                SaveVMWareLoginDetails(VMWARETYPE.BACKUP);
                            }
                            this.ObjUtil.WriteUserProfile(GarviNix.Utility.Util.GetAppDataPath() + "IBCOMMON\\", IBWINIDRIVEINI, ELMERAIDRIVE, "VMwareVersion", VMVersion);
                            // The success UI changes apply only once the host type is known. With
                            // NOTINITIALIZED, the version is saved but neither the backup nor the
                            // restore screen moves on.
                            if (VMwarehostType != GarviNix.Utility.Util.VMwareHostType.NOTINITIALIZED)
                            {
                                ServerBackupViewModel.Instance.IsVMwareLoginSuccess = true;
                                if (ServerBackupViewModel.Instance.IsVMWareBackupRadioButton)
                                {
                                    // The payload is cast with "as", so a response that is not a
                                    // List<VirtualMachineInfo> yields null. VMwareConnectSuccess
                                    // then skips building the tree but still switches the tabs.
                                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        VMWareVirtualMachines = advResp.Response as List<VirtualMachineInfo>;
                                        VMWareMachinesLoaded = true;
                                        VMWareConnectingLabelVisible = false;
                                        VMwareConnectSuccess();
                                    }));
                                }
                                // This check is independent of the backup one above. If both radio
                                // flags were true, both blocks would run in order.
                                if (ServerBackupViewModel.Instance.IsVMWareRestoreRadioButton)
                                {
                                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                                    {
                                        VMWareResetButtonVisible = false;
                                        VMWareConnectingLabelVisible = false;
                                        ServerBackupViewModel.Instance.IsVMWareRestoreTabVisible = true;
                                        IsLoginSucceed = false;
                                        // The wizard advances from step 2 to step 3 only when step
                                        // 2 is showing. From any other step, only the restore tab
                                        // and labels change.
                                        if (IsStep2Visible)
                                        {
                                            IsStep2Visible = false;
                                            IsStep3Visible = true;
                                        }
                                    }));
                                }
                            }
                        }
                        else
                        {
                            // Maps known server error texts to localized messages by substring:
                            // unauthenticated session, bad credentials, or an unreachable or
                            // unresolvable host. An empty error gets the generic connection
                            // message. Any other text is shown as received.
                            string strErrMessage;
                            if (string.IsNullOrEmpty(advResp.ErrorMessage))
                            {
                                strErrMessage = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("VMWARE_UNABLE_TO_CONN_VM_SERVER");
                            }
                            else
                            {
                                strErrMessage = advResp.ErrorMessage;
                                if (strErrMessage.Contains("The session is not authenticated."))
                                {
                                    strErrMessage = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("VMWARE_SESS_NOT_AUTH");
                                }
                                else if (strErrMessage.Contains("Incorrect user name or password"))
                                {
                                    strErrMessage = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("VMWARE_LOGIN_ERR_6");
                                }
                                else if (strErrMessage.Contains("Unable to connect to the remote server") || strErrMessage.Contains("The remote name could not be resolved"))
                                {
                                    strErrMessage = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("VMWARE_LOGIN_ERR_5");
                                }
                            }
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                VMWareMachinesLoaded = true;
                                VMWareConnectingLabelVisible = false;
                                // The flag is checked before and inside the lock, so concurrent
                                // failures show only one message box. Nothing in this file clears
                                // the flag, so later failures stay silent until other code resets
                                // it.
                                if (!ServerBackupViewModel.Instance.VMWareErrorMsgShown)
                                {
                                    lock (_object)
                                    {
                                        if (!ServerBackupViewModel.Instance.VMWareErrorMsgShown)
                                        {
                                            ServerBackupViewModel.Instance.VMWareErrorMsgShown = true;
                                            BriveDorMessageBoxForm.Show(strErrMessage, PopupType.OKOption, WindowType.Main, false);
                                        }
                                    }
                                }
                            }));
                        }
                    }
                    else if (advResp.CommandType == GarviNix.TCP.AdvanceCommands.VDDKDownload)
                    {
                        // The flag is set after the response is handled. This is what ends the
                        // polling loop in DownLoadVddkIfRequired when no status file appears.
                        HandleVDDKDownloadResponse(advResp.IsSuccess, advResp.ErrorMessage);
                        bVDDKDownloadRespReceived = true;
                    }
                }
                else if (message is GarviNix.TCP.ProgressResponse)
                {
                    try
                    {
                        string strCurrBackupSetName = string.Empty;
                        GarviNix.TCP.ProgressResponse progressResp = message as GarviNix.TCP.ProgressResponse;
                        // The source name is compared case-insensitively. A failed backup only
                        // hides the progress tab, and the contents are not parsed.
                        if (progressResp.sCalledFrom.ToLower().Equals("vmwarebackupfailed"))
                        {
                            IsProgressTabVisible = false;
                            return;
                        }
                        string strContents = message.Contents;
                        // Progress contents are fields separated by "::". The first field is a
                        // numeric progress code, used both for the destination choice and for
                        // Enum.Parse below.
                        string[] arrContents = strContents.Split(new string[] { "::" }, StringSplitOptions.None);
                        if (arrContents.Length == 0)
                        {
                            this.ObjUtil.Write_Trace("ERROR: VMware-Instance_MessageReceived()-Array empty. Contents value:" + strContents);
                            return;
                        }
                        try
                        {
                            // The destination is chosen from the backup set name (prefix or
                            // bracketed suffix) or from the numeric code in the first field.
                            // Express is tested first, then Local, then Online. Because ||
                            // short-circuits, the code is parsed only when the name tests fail. A
                            // parse failure is logged here and leaves the previous selection
                            // unchanged.
                            Client.Utility.AttributeDetails attrDetails = BriveDor.ViewModels.Utility.ProgressParser.GetAttributeDetailsFromXml(arrContents, "backup");
                            if (attrDetails.fBackUpsetName.StartsWith("ExpressBackupSet_") || attrDetails.fBackUpsetName.ToLowerInvariant().EndsWith("[express]") || short.Parse(arrContents[0]) == 23)
                            {
                                CurrentOnlineLocalCloudDriveSelection = "Express";
                            }
                            else if (attrDetails.fBackUpsetName.StartsWith("LocalBackupSet_") || attrDetails.fBackUpsetName.ToLowerInvariant().EndsWith("[local]") || short.Parse(arrContents[0]) == 5)
                            {
                                CurrentOnlineLocalCloudDriveSelection = "Local";
                            }
                            else if (short.Parse(arrContents[0]) == 1)
                            {
                                CurrentOnlineLocalCloudDriveSelection = "Online";
                            }
                        }
                        catch (Exception ex)
                        {
                            this.ObjUtil.Write_UITrace("Error in SqlBackupViewModel.Instance_MessageReceived.SelectingTheBackuptypeRadioButton: " + ex.Message.ToString());
                        }
                        // Enum.Parse accepts either the numeric code or a member name. A value it
                        // cannot parse throws into the outer catch, which ends handling of this
                        // message.
                        GarviNix.TCP.ProgressType progressType = (GarviNix.TCP.ProgressType)Enum.Parse(typeof(GarviNix.TCP.ProgressType), arrContents[0]);
                        // A message counts as VM backup progress if its type says so, or if the
                        // text carries one of the VM markers. Plain Backup and LocalBackup
                        // progress count only with the backup-set or progress-message marker.
                        if (progressType == GarviNix.TCP.ProgressType.VMwareBackup
                            || strContents.Contains("VMware")
                            || strContents.Contains("IDVMwareBkset")
                            || (progressType == GarviNix.TCP.ProgressType.Backup && (strContents.Contains("IDVMwareBkset") || strContents.Contains("MSG_ADV_VMWARE_BKPPROG")))
                            || (progressType == GarviNix.TCP.ProgressType.LocalBackup && (strContents.Contains("IDVMwareBkset") || strContents.Contains("MSG_ADV_VMWARE_BKPPROG"))))
                        {
                            // Records whether the progress comes from a local backup, so other
                            // parts of the view model can tell local progress from online
                            // progress.
                            if (progressType == GarviNix.TCP.ProgressType.LocalBackup)
                            {
                                islocalprogress = true;
                            }
                            else
                            {
                                islocalprogress = false;
                            }
                            strCurrBackupSetName = string.Empty;
                            this.ObjUtil.ReadUserProfile(GarviNix.Utility.Util.GetAppDataPath() + IBCOMMON + "\\", IBWININI, ELMERAIDRIVE, "ExchangeCurrBackupSetName", ref strCurrBackupSetName);
                            if (progressResp.OpType == GarviNix.TCP.OpType.VMwareBackup
                                || strContents.Contains("VMware")
                                || strContents.Contains("IDVMwareBkset")
                                || (progressResp.OpType == GarviNix.TCP.OpType.LocalBackup && !strContents.Contains("IDDiskImageBkset") && !strContents.Contains("IDSystemImageBkset") && !strContents.Contains("Disk Image local backup is in progress")))
                            {
                                string strPauseBackup = string.Empty;
                                string strPauseBackupSch = string.Empty;
                                this.ObjUtil.ReadUserProfile(GarviNix.Utility.Util.GetAppDataPath() + IBCOMMON + "\\" + BriveDor.ViewModels.Utility.CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", ref strPauseBackup);
                                this.ObjUtil.ReadUserProfile(GarviNix.Utility.Util.GetAppDataPath() + IBCOMMON + "\\", IBWININI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref strPauseBackupSch);
                            }
                        }
                    }
                    catch (Exception ex) { }
                }
                else if (message is GarviNix.TCP.BackupRestoreResult)
                {
                    GarviNix.TCP.BackupRestoreResult bkpResult = message as GarviNix.TCP.BackupRestoreResult;
                    string strAppProfileUser = string.Empty;
                    // The cached response is cleared for every result message, not only for
                    // scheduled backups.
                    cachedresponse = null;
                    this.ObjUtil.ReadUserProfile(GarviNix.Utility.Util.GetAppDataPath() + IBCOMMON + "\\", IBWININI, ELMERAIDRIVE, "AppProfileUser", ref strAppProfileUser);
                    // The operation name is compared case-insensitively. Only scheduled backups
                    // reset the progress display. Results of manual backups or restores leave it
                    // as it is.
                    if (string.Compare(bkpResult.OpType, "Backup", true) == 0 && bkpResult.IsSchedule)
                    {
                        IsProgressTabVisible = false;
                        DummyProgressValue = 0;
                        // The stopwatch is stopped and then reset, so the next backup's elapsed
                        // time starts from zero.
                        backupElapsed_Stopwatch.Stop();
                        backupElapsed_Stopwatch.Reset();
                        backupElapsed_Timer.Stop();
                        // Deletes the backup marker file and sets the destination back to
                        // "Online". Hiding connecting and pause ends the progress panel's active
                        // state.
                        GarviNix.Utility.Util.DeleteFileEx(GarviNix.Utility.Util.GetAppDataPath() + "\\IBCOMMON\\vmwbkp.txt");
                        CurrentOnlineLocalCloudDriveSelection = "Online";
                        VmwareBackupProgressInstance.ShowConnecting = false;
                        VmwareBackupProgressInstance.IsPauseVisible = false;
                    }
                }
            }
            catch (Exception ex) { }
        }

        public event EventHandler<GarviNix.Utility.Util.StatusEventArgs> StopServicePolling;

        #endregion


        #region VMRestoreMethods

        /// <summary>
        /// Builds a restore path that keeps the datastore (and folder, if present) and swaps in the
        /// new VM folder and disk name. For example, "ds1\grp\oldvm\a.vmdk" gives
        /// "ds1\grp\newvm\b.vmdk", and "ds1\oldvm\a.vmdk" gives "ds1\newvm\b.vmdk". Empty segments
        /// are dropped before counting. Any other part count, or an exception, returns an empty
        /// string.
        /// </summary>
        private string GetModifiedVMPath(string oldPath, string newVMName, string newVmdkName)
        {
            string strNewPath = string.Empty;
            try
            {
                string[] arrPathParts = oldPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                if (arrPathParts.Length == 4)
                {
                    string strDatastore = arrPathParts[0];
                    string strFolder = arrPathParts[1].ToString().Trim();
                    // Path.DirectorySeparatorChar is a backslash on Windows, so the result uses
                    // the same separator that was split on.
                    strNewPath = string.Concat(strDatastore, Path.DirectorySeparatorChar.ToString(), strFolder, Path.DirectorySeparatorChar.ToString(), newVMName, Path.DirectorySeparatorChar.ToString(), newVmdkName);
                }
                else if (arrPathParts.Length == 3)
                {
                    string strDatastore = arrPathParts[0];
                    strNewPath = string.Concat(strDatastore, Path.DirectorySeparatorChar.ToString(), newVMName, Path.DirectorySeparatorChar.ToString(), newVmdkName);
                }
            }
            catch (Exception ex) { }
            return strNewPath;
        }

        /// <summary>
        /// Parses backslash-separated disk entries and returns one of three lists, chosen by sType.
        /// "vmnames" returns distinct VM keys. "vmdk" returns disk names for the VM matching
        /// sVmName. "fullpath" returns the whole entries for that VM. The VM comparison ignores
        /// case and surrounding spaces. Any other sType returns an empty list.
        /// </summary>
        private List<string> GetVmNameDetails(List<string> VmdkListItems, string sVmName, string sType)
        {
            List<string> lstDetails = new List<string>();
            try
            {
                foreach (string strItem in VmdkListItems)
                {
                    string strVmName = string.Empty;
                    string strVmdkName = string.Empty;
                    string strFullPath = string.Empty;
                    string[] arrPathParts = strItem.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                    // Four parts give the key datastore\folder\vm. For example,
                    // "vmdk=ds1\grp\vm1\d1.vmdk" gives key "ds1\grp\vm1" and disk "d1.vmdk". The
                    // "vmdk=" marker is removed from the first part only.
                    if (arrPathParts.Length == 4)
                    {
                        strVmName = arrPathParts[0].ToString().Replace("vmdk=", string.Empty) + Path.DirectorySeparatorChar.ToString() + arrPathParts[1].ToString().Trim();
                        strVmdkName = arrPathParts[3].ToString().Trim();
                        strVmName = strVmName + Path.DirectorySeparatorChar.ToString() + arrPathParts[2].ToString().Trim();
                        strFullPath = strItem;
                    }
                    else if (arrPathParts.Length == 3)
                    {
                        strVmName = arrPathParts[0].ToString().Replace("vmdk=", string.Empty);
                        strVmName = strVmName + Path.DirectorySeparatorChar.ToString() + arrPathParts[1].ToString().Trim();
                        strVmdkName = arrPathParts[2];
                        strFullPath = strItem;
                    }

                    switch (sType)
                    {
                        case "vmnames":
                            // The Contains checks keep each list free of duplicates, so a VM with
                            // several disks appears once in "vmnames".
                            if (!lstDetails.Contains(strVmName))
                            {
                                lstDetails.Add(strVmName);
                            }
                            break;
                        case "vmdk":
                            if (sVmName.Trim().ToLower() == strVmName.Trim().ToLower() && !lstDetails.Contains(strVmdkName))
                            {
                                lstDetails.Add(strVmdkName);
                            }
                            break;
                        case "fullpath":
                            if (sVmName.Trim().ToLower() == strVmName.Trim().ToLower() && !lstDetails.Contains(strFullPath))
                            {
                                lstDetails.Add(strFullPath);
                            }
                            break;
                    }
                }
            }
            catch (Exception ex) { }
            return lstDetails;
        }

        /// <summary>
        /// Replaces only the last match of Find. For example, ("a.vmdk.vmdk", ".vmdk", "_1.vmdk")
        /// gives "a.vmdk_1.vmdk". If Find does not occur, or an exception is thrown (for example a
        /// null argument), Source is returned unchanged. The search uses the culture-sensitive
        /// string.LastIndexOf(string).
        /// </summary>
        public string ReplaceLastOccurrence(string Source, string Find, string Replace)
        {
            try
            {
                int iPlace = Source.LastIndexOf(Find);
                if (iPlace == -1)
                {
                    return Source;
                }
                return Source.Remove(iPlace, Find.Length).Insert(iPlace, Replace);
            }
            catch (Exception ex)
            {
                return Source;
            }
        }

        /// <summary>
        /// Packs a VM's settings into an OrderedDictionary, which keeps insertion order. The fixed
        /// setting keys come first, then the SCSI controller entries sorted by key, then the
        /// disk-type entries in the map's enumeration order. For example, controller keys "scsi1"
        /// and "scsi0" are added as scsi0, then scsi1. A key that is already present makes Add
        /// throw. The catch then returns the entries added up to that point.
        /// </summary>
        private OrderedDictionary PrepareHashTable(long vmSize, string guestId, int memoryMBInt, OrderedDictionary scsiControllers, int numberOfCPUInt, string networkAdapter, string networkAdapter1, string firmWare, int videoNumDisplayInt, long videoRamSizeInt, long videoGraphicsMemoryInt, bool videoGraphicsMemoryBool, bool video3dSupportBool, string video3dRender, bool video3GraphicsMemoryBool, Dictionary<string, string> diskTypeMap)
        {
            OrderedDictionary vmDetails = new OrderedDictionary();
            try
            {
                vmDetails.Add("vmdkbytes", vmSize);
                vmDetails.Add("guestid", guestId);
                vmDetails.Add("memeory_inmb", memoryMBInt);
                vmDetails.Add("numcpu", numberOfCPUInt);
                vmDetails.Add("network_adapter", networkAdapter);
                vmDetails.Add("network_adapter1", networkAdapter1);
                vmDetails.Add("firmware", firmWare);
                vmDetails.Add("videonumdisplay", videoNumDisplayInt);
                vmDetails.Add("videoramsize", videoRamSizeInt);
                vmDetails.Add("videographicsmemory", videoGraphicsMemoryInt);
                vmDetails.Add("bvideoramsizespecified", videoGraphicsMemoryBool);
                vmDetails.Add("bvideo3dsupport", video3dSupportBool);
                vmDetails.Add("svideo3drender", video3dRender);
                vmDetails.Add("bvideo3graphicsmemory", video3GraphicsMemoryBool);
                foreach (string strKey in scsiControllers.Keys.Cast<string>().OrderBy(key => key).ToList())
                {
                    vmDetails.Add(strKey, scsiControllers[strKey]);
                }
                foreach (KeyValuePair<string, string> kvp in diskTypeMap)
                {
                    vmDetails.Add(kvp.Key, kvp.Value);
                }
            }
            catch (Exception ex) { }
            return vmDetails;
        }

        /// <summary>
        /// Ensures the disk library is available before a restore. It returns true at once when no
        /// download is required, and otherwise true only if a download is reported as successful. A
        /// leftover restore status file is deleted first. An exception at any step returns false.
        /// </summary>
        private bool DownLoadVddkIfRequired()
        {
            bool bIsVddkZippedFileAvailable = false;
            try
            {
                this.ObjUtil.Write_Trace("Entered bgVMwRestore_DoWork()");

                GarviNix.Utility.Util.DeleteFileEx(GarviNix.Utility.Util.GetAppDataPath() + "IBCOMMON\\vmwrst.txt");
                if (AdvanceBackupInterface.IsVddkDownloadRequired())
                {
                    string strVddkStatus = string.Empty;
                    // The stale status file is removed so the polling loop below cannot read a
                    // result left by an earlier download.
                    GarviNix.Utility.Util.DeleteFileEx(GarviNix.Utility.Util.GetAppDataPath() + "\\IBCOMMON\\vddk.txt");
                    if (uiContext != null)
                    {
                        // Send runs the label update synchronously on the captured UI context. If
                        // no context was captured, the label is not updated.
                        uiContext.Send(new SendOrPostCallback(delegate (object x)
                        {
                            VMWareRestoreLabelText = "Downloading Vddk file. Please wait. . .";
                        }), null);
                    }

                    // The handler is attached before the command is sent, so a fast reply cannot
                    // arrive unobserved.
                    GarviNix.TCP.TCPClientWrapper.Instance.MessageReceived += new GarviNix.TCP.MessageReceivedEventHandler(Instance_MessageReceived);
                    GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.VDDKDownloadCommand(VMVersion));
                    // Polls every 500 ms until either vddk.txt appears or the TCP reply sets
                    // bVDDKDownloadRespReceived, or until the link to the service is down, as no
                    // reply can come then. Because this blocks the calling thread, the label update
                    // above goes through uiContext.Send instead of being set directly.
                    do
                    {
                        System.Threading.Thread.Sleep(500);
                        if (File.Exists(GarviNix.Utility.Util.GetAppDataPath() + "\\IBCOMMON\\vddk.txt"))
                        {
                            strVddkStatus = File.ReadAllText(GarviNix.Utility.Util.GetAppDataPath() + "\\IBCOMMON\\vddk.txt");
                            GarviNix.Utility.Util.DeleteFileEx(GarviNix.Utility.Util.GetAppDataPath() + "\\IBCOMMON\\vddk.txt");
                            // An empty status file ends the wait as a failure. Only "true"
                            // (ignoring case and spaces) counts as success, and any other text is
                            // a failure. The one-second pause comes before leaving the loop.
                            if (string.IsNullOrEmpty(strVddkStatus))
                                break;
                            if (strVddkStatus.Trim().ToLower() == "true")
                                bVDDKDownLoadSuccess = true;
                            System.Threading.Thread.Sleep(1000);
                            break;
                        }
                    }
                    while (bVDDKDownloadRespReceived == false && GarviNix.TCP.TCPClientWrapper.Instance.LinkUp);
                    // Removing a newly created delegate works because delegates compare equal when
                    // they have the same target and method.
                    GarviNix.TCP.TCPClientWrapper.Instance.MessageReceived -= new GarviNix.TCP.MessageReceivedEventHandler(Instance_MessageReceived);
                    // Success is read from bVDDKDownLoadSuccess. If the wait ended because the
                    // link dropped, and the flag was never set, the method returns false.
                    if (!bVDDKDownLoadSuccess)
                    {
                        this.ObjUtil.Write_Trace("VMwareControl.bgVMwRestore_DoWork: Unable to Download or Unzip VDDK from service()");
                    }
                    else
                    {
                        bIsVddkZippedFileAvailable = true;
                    }
                }
                else
                {
                    bIsVddkZippedFileAvailable = true;
                }


            }
            catch (Exception ex)
            {
                bIsVddkZippedFileAvailable = false;
                this.ObjUtil.Write_Trace("Exception in DownlOAdVddkIfrequired::"+ex.ToString());
            }
            return bIsVddkZippedFileAvailable; 
        }
        #endregion VMRestoreMethods
    }
}
