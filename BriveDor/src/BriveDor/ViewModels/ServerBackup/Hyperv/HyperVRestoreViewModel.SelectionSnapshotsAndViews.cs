/*
 * Drives virtual machine selection for a Hyper-V restore: it turns checked tree nodes into
 * restore-set strings and VM names, and searches cloud restore sets for backup.ini entries to
 * build SelectedVMs. It also switches the tree between the online and snapshot listings, and lists
 * VMs and their disk files from a locally chosen backup folder in a standard or an express layout.
 * Picking a folder sets IsStreamingExpressRestore first and then HyperVBackupSetFolder, whose
 * setter runs the matching parser and fills HyperVRestoreVMDetails. Tree reloads go through
 * RefreshCommandExecuteDevice, which only reloads when ViewModelService's list type equals
 * RestoreType. Most methods catch exceptions, log them through Write_UITrace and return.
 */
using GarviNix.AdvanceBackup.HyperV;
using GarviNix.Utility;
using BriveDor.Models;
using BriveDor.Properties;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.ServerBackup.VMWare;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using BriveDor.Views;
using IDUserControlLib;
using IDUserControlLib.ViewModels.FolderSelection;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using TreeControls;
using TreeControls.Tree;
using Drawing = System.Drawing;


namespace BriveDor.ViewModels.ServerBackup.Hyperv
{
    public partial class HyperVRestoreViewModel
    {
        /// <summary>
        /// For cloud restores, rebuilds SelectedVMs by searching each checked restore set for
        /// backup.ini entries. For local express streaming restores, it builds SelectedVMs straight
        /// from HyperVVMSelectionList. The two branches are separate checks, and a flag pair that
        /// matches both runs both. Exceptions are logged and swallowed, so SelectedVMs keeps
        /// whatever state it reached before the failure.
        /// </summary>
        public async Task GetSelectedVirtualMachines()
        {
            try
            {

                if (this.IsRestoreFromCloud)
                {
                    bool isSnapshotSearch = false;
                    SearchSelectedVms.Clear();
                    // ReverifyFiles drops account nodes, and drops any node whose checked parent
                    // already covers it, so each restore set is searched once.
                    var checkednodeList = ReverifyFiles(_treeList1.CheckedNodes);
                    List<VMDisplayModel> tempList = new List<VMDisplayModel>();
                    var tempSelectedVmData = checkednodeList.Select(x => x.Tag).ToList(); ;

                    // SearchSelectedVms is cleared before any search, so paths found for an
                    // earlier selection do not leak into this one. The completion handler appends
                    // to it.
                    DisplaySelVMs.Clear();
                    SelectedVMs.Clear();
                    SearchSelectedVms.Clear();
                    Search srch = new Search(SearchType.Account, SelectedMachine);
                    // The handler is attached only for the duration of the search loop. It is what
                    // turns each search result into entries in SearchSelectedVms.
                    srch.OnsearchTaskCompletedEvent += new Search.SearchTaskCompleted(Srch_OnsearchTaskCompletedEvent);
                    // The active-search counter is raised before the first search and lowered
                    // after SelectedVMs has been rebuilt from the results, or when the lookup fails.
                    // Other code can use it to tell that the cloud lookup is still running.
                    Interlocked.Increment(ref _activeSearchCount);
                    try
                    {

                    foreach (var restoreSet in tempSelectedVmData)
                    {
                        // Each searched root path is also recorded in RootFoldersToQueryVms.
                        RootFoldersToQueryVms.Enqueue(restoreSet.FullPath);
                        if (RestoreType.Equals(AuthListType.SnaphotTreeview))
                        {
                            isSnapshotSearch = true;
                        }
                        if (RestoreType.Equals(AuthListType.SnaphotTreeview))
                        {
                            isSnapshotSearch = true;
                        }
                        // Searches run one restore set at a time, and each is awaited before the
                        // next starts.
                        await srch.SearchSelectedVms(restoreSet.FullPath, isSnapshotSearch);
                    }
                    srch.OnsearchTaskCompletedEvent -= new Search.SearchTaskCompleted(Srch_OnsearchTaskCompletedEvent);

                    // Each entry is expected to contain at least one '/' after trailing slashes
                    // are trimmed, because the host part comes from Substring(0, trackIndex).
                    // Example: "Acct/Host/VM01/" trims to "Acct/Host/VM01", the last '/' gives the
                    // name "VM01", and the host part is "Acct/Host".
                    foreach (string restoreItem in SearchSelectedVms)
                    {
                        if (!string.IsNullOrEmpty(restoreItem))
                        {
                            string track = restoreItem.TrimEnd('/');
                            int trackIndex = track.LastIndexOf("/");
                            string machineNameKey = track.Substring(trackIndex + 1);
                            string hostname = track.Substring(0, trackIndex);
                            int hostIndex = hostname.LastIndexOf("/");
                            string machinePath = hostname.Substring(hostIndex + 1) + "/" + machineNameKey;
                            // Only the last path segment becomes the VM name. Every entry starts
                            // as an existing VM whose new name equals its original name.
                            tempList.Add(new VMDisplayModel() { IsNewVM = false, MachineName = machineNameKey, NewVMName = machineNameKey });
                        }
                    }
                    // A new collection is assigned rather than the old one being filled, so
                    // bindings see a replaced collection.
                    SelectedVMs = new ObservableCollection<VMDisplayModel>(tempList);
                    SelectedVMs = SelectedVMs;
                    }
                    finally
                    {
                        Interlocked.Decrement(ref _activeSearchCount);
                    }
                    // The property change and the Next command's CanExecute refresh are pushed
                    // through the application dispatcher so bound controls update on the UI
                    // thread.
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        RaisePropertyChanged("SelectedVMs");
                        _nextCommand?.RaiseCanExecuteChanged();
                    }));
                }

                // The express local path does no path splitting. Each non-empty selection string
                // is used as the VM name as it stands.
                if (this.IsStreamingExpressRestore && this.IsRestoreFromLocal)
                {
                    List<VMDisplayModel> tempList = new List<VMDisplayModel>();
                    foreach (var restoreItem in HyperVVMSelectionList)
                    {
                        if (!string.IsNullOrEmpty(restoreItem))
                        {
                            tempList.Add(new VMDisplayModel() { IsNewVM = false, MachineName = restoreItem, NewVMName = restoreItem });
                        }
                    }
                    SelectedVMs = new ObservableCollection<VMDisplayModel>(tempList);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in GetSelectedVirtualMachines: " + ex.Message.ToString());
            }

        }

        /// <summary>
        /// Handles search results by keeping, for every path that contains "backup.ini", the text
        /// before its first occurrence. For example, "Acct/Host/VM01/backup.ini" becomes
        /// "Acct/Host/VM01/", which GetSelectedVirtualMachines then trims and splits. Duplicates
        /// are not filtered here.
        /// </summary>
        internal void Srch_OnsearchTaskCompletedEvent(List<TreeDetails> details)
        {
            try
            {
                foreach (var vmsResults in details)
                {
                    if (vmsResults.FullPath.ToString().Contains("backup.ini"))
                    {
                        int index2 = vmsResults.FullPath.IndexOf("backup.ini");
                        SearchSelectedVms.Add(vmsResults.FullPath.Remove(index2));
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in VMwareRestoreViewModel.Srch_OnsearchTaskCompletedEvent: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Builds the restore-set strings for the checked nodes. File nodes become "FullPath:Size"
        /// and other nodes become FullPath. In WimlibLocalTreeview, ":Indexes" is appended as well.
        /// Example: a file "/Acct/VM01/disk.vhdx" of size 1024 gives "/Acct/VM01/disk.vhdx:1024".
        /// On an exception, the method returns the list last assigned, which may be empty.
        /// </summary>
        internal List<string> GetRestoreSetList()
        {
            List<string> checkedNodeList = new List<string>();
            try
            {
                var tempSelectedData = ReverifyFiles(_treeList1.CheckedNodes).Select(x => x.Tag);
                checkedNodeList = tempSelectedData.Select(x => x.ResType == TreeDetails.ResourceType.File ? x.FullPath + ":" + x.Size : x.FullPath).ToList();
                if (RestoreType == AuthListType.WimlibLocalTreeview)
                {
                    checkedNodeList = tempSelectedData.Select(x => x.ResType == TreeDetails.ResourceType.File ? x.FullPath + ":" + x.Size + ":" + x.Indexes : x.FullPath + ":" + x.Indexes).ToList();
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.GetRestoreSetList: " + ex.Message.ToString());
            }
            return checkedNodeList;
        }

        /// <summary>
        /// Maps checked nodes to distinct VM names, kept in first-seen order. Level 2 nodes are VM
        /// folders, deeper nodes take their level 2 ancestor's name, and shallower nodes get the
        /// name parsed from their path. A null or empty checked list gives an empty result.
        /// </summary>
        internal List<string> ExtractVmNamesFromCheckedNodes()
        {
            var vmNames = new List<string>();

            try
            {
                var checkedNodes = _treeList1.CheckedNodes;
                if (checkedNodes == null || checkedNodes.Count == 0)
                {
                    return vmNames;
                }

                foreach (var node in checkedNodes)
                {
                    if (node?.Tag == null) continue;

                    string vmName = string.Empty;

                    if (node.Level == 2)
                    {
                        // Direct VM folder node — use Tag.Name directly.
                        vmName = node.Tag.Name;
                    }
                    else if (node.Level > 2)
                    {
                        // Resource/file node (Level 3 or deeper) — walk up to find the Level 2 VM folder parent.
                        TreeNode current = node;
                        // The walk stops at the first ancestor at level 2 or above. If the parent
                        // chain ends first, no name is taken for that node.
                        while (current != null && current.Level > 2)
                        {
                            current = current.Parent;
                        }
                        if (current != null && current.Level == 2 && current.Tag != null)
                        {
                            vmName = current.Tag.Name;
                        }
                    }
                    else
                    {
                        // Example for a shallow node: "Acct/VM01:2048" is cut at the colon to
                        // "Acct/VM01" and splits into ["Acct", "VM01"], giving "VM01". A colon at
                        // index 0 is not treated as a size suffix.
                        var rawPath = node.Tag.FullPath ?? string.Empty;
                        var colonIdx = rawPath.IndexOf(':');
                        if (colonIdx > 0) rawPath = rawPath.Substring(0, colonIdx);  // strip size suffix
                        var parts = rawPath.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length >= 2) vmName = parts[1];  // segment index 1 = VM folder
                    }

                    // The duplicate check uses List.Contains, which is case-sensitive, so names
                    // that differ only in case are both kept.
                    if (!string.IsNullOrEmpty(vmName) && !vmNames.Contains(vmName))
                    {
                        vmNames.Add(vmName);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExtractVmNamesFromCheckedNodes: " + ex.Message);
            }
            return vmNames;
        }

        /// <summary>
        /// Saves the current restore-set list under a name chosen by RestoreType. The online tree
        /// writes to "HyperVStreamingRestoresetData" and the snapshot tree writes to
        /// "ListViewRestoreSet". Any other tree type writes nothing.
        /// </summary>
        private void UpdateRestoreTreeCheckedStates(bool x)
        {

            try
            {
                List<string> selectedNodeList = new List<string>();
                selectedNodeList = GetRestoreSetList();
                string fileName = "HyperVStreamingRestoresetData";

                if (RestoreType.Equals(AuthListType.OnlineTreeview))
                {
                    ViewModelUtility.WriteRestoreSetData(selectedNodeList, fileName);
                }
                else
                {
                    string fileNameForSnapshotData = "ListViewRestoreSet";
                    if (RestoreType.Equals(AuthListType.SnaphotTreeview))
                    {
                        ViewModelUtility.WriteRestoreSetData(selectedNodeList, fileNameForSnapshotData);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.UpdateRestoreTreeCheckedStates: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Filters checked nodes down to the ones that need their own restore entry. Account nodes
        /// are removed. A child of a checked parent is kept only when that parent is an account.
        /// Children of unchecked or parentless nodes are kept. On an exception, the nodes collected
        /// so far are returned.
        /// </summary>
        public List<TreeNode> ReverifyFiles(IEnumerable<TreeNode> selectedNodes)
        {
            List<TreeNode> fileNodesWithoutDup = new List<TreeNode>();
            try
            {
                foreach (var node in selectedNodes)
                {
                    if (node.Tag.ResType != TreeDetails.ResourceType.Account)
                    {
                        if (node.Parent != null)
                        {
                            // IsChecked is nullable. A parent whose value is null or false falls
                            // through to the else branch, so its checked children are listed
                            // individually.
                            if (node.Parent.IsChecked != null && node.Parent.IsChecked == true)
                            {
                                // Account nodes never appear in the result, so children of a
                                // checked account must be kept. A checked parent of any other type
                                // already stands for its children.
                                if (node.Parent.Tag.ResType == TreeDetails.ResourceType.Account)
                                {
                                    fileNodesWithoutDup.Add(node);
                                }
                            }
                            else
                            {
                                fileNodesWithoutDup.Add(node);
                            }
                        }
                        else
                        {
                            fileNodesWithoutDup.Add(node);
                        }
                    }
                }
                return fileNodesWithoutDup;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.Delete_RestoreDeleteSucessEvent: " + ex.Message.ToString());
            }

            return fileNodesWithoutDup;
        }

        /// <summary>
        /// Next is enabled only when something is checked and the tree holds more than its root
        /// item. The header view model, if present, gets the raw checked flag.
        /// </summary>
        private void UpdateUIBasedOnCheckboxState(bool hasCheckedItems)
        {
            try
            {
                // Update UI elements based on checkbox state
                NextButtonEnabled = hasCheckedItems && !IsOnlyRootNodePresent();
                if (RestoreCommonHeaderVM != null)
                {
                    RestoreCommonHeaderVM.IsAnyItemChecked = hasCheckedItems;
                }

            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error updating UI based on checkbox state: " + ex.Message);
            }
        }

        private bool IsOnlyRootNodePresent()
        {
            try
            {
                // If _treeList1 or Items is null, the lifted comparison null <= 1 is false, so the
                // method returns false. A tree with exactly one item returns true, which keeps
                // Next disabled.
                return _treeList1?.Items?.Count <= 1;
            }
            catch (Exception ex)
            {
                base.ObjUtil.Write_UITrace("Error in HyperVRestoreViewModel.IsOnlyRootNodePresent: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Next is disabled on the shared HyperVControlViewModel instance before the snapshot view
        /// opens. Setting IsSnapshotViewVisible raises SnapShotViewOpened through its setter.
        /// </summary>
        private void SnapShotsCommandExecute(object o)
        {
            if (HyperVControlViewModel.Instance.HyperVRestoreVM.NextButtonEnabled)
            {
                HyperVControlViewModel.Instance.HyperVRestoreVM.NextButtonEnabled = false;
            }
            IsSnapshotViewVisible = true;
        }

        public bool IsAnyItemChecked
        {
            get { return _isAnyItemChecked; }
            set
            {
                if (_isAnyItemChecked != value)
                {
                    _isAnyItemChecked = value;
                    RaisePropertyChanged(nameof(IsAnyItemChecked));
                }
            }
        }
        /// <summary>
        /// Proxies the snapshot header's date text. It reads as null, and writes are ignored, while
        /// no header view model is set.
        /// </summary>
        public string SnapShotDateTime
        {
            get => RestoreSnapShotHeaderVM?.SnapShotDateTime;
            set
            {
                if (RestoreSnapShotHeaderVM == null) return;
                if (RestoreSnapShotHeaderVM.SnapShotDateTime == value) return;
                RestoreSnapShotHeaderVM.SnapShotDateTime = value;
                RaisePropertyChanged(nameof(SnapShotDateTime));
            }
        }
        /// <summary>
        /// Proxies the header's back button state. It reads false, and writes are ignored, while no
        /// header view model is set.
        /// </summary>
        public bool IsSnapshotBackButtonEnabled
        {
            get => RestoreSnapShotHeaderVM?.IsSnapshotBackButtonEnabled ?? false;
            set
            {
                if (RestoreSnapShotHeaderVM == null) return;
                if (RestoreSnapShotHeaderVM.IsSnapshotBackButtonEnabled == value) return;
                RestoreSnapShotHeaderVM.IsSnapshotBackButtonEnabled = value;
                RaisePropertyChanged(nameof(IsSnapshotBackButtonEnabled));
            }
        }
        /// <summary>
        /// Both RestoreType and the service's authlistType are set back to OnlineTreeview before
        /// the refresh. RefreshCommandExecuteDevice only reloads the tree when the two are equal.
        /// </summary>
        private void Instance_SnapShotViewClosed()
        {
            IsSnapshotViewVisible = false;
            RestoreType = AuthListType.OnlineTreeview;
            ViewModelService.Instance.authlistType = AuthListType.OnlineTreeview;
            if (HyperVControlViewModel.Instance.HyperVRestoreVM.NextButtonEnabled)
            {
                HyperVControlViewModel.Instance.HyperVRestoreVM.NextButtonEnabled = false;
            }
            RefreshCommandExecuteDevice();
        }
        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the same instance is set again.
        /// </summary>
        public VmSnapShotViewModel RestoreSnapShotHeaderVM
        {
            get
            {
                return restoreSnapShotHeaderVM;
            }
            set
            {
                this.restoreSnapShotHeaderVM = value;
                RaisePropertyChanged(nameof(RestoreSnapShotHeaderVM));

            }
        }
        /// <summary>
        /// The service's list type switches to the snapshot tree first. When OpenSnapShotsView
        /// returns false, the tree is cleared, the back button is enabled, pending list tasks are
        /// cleared, RestoreType is switched, and the tree reloads. When it returns true, nothing
        /// more is done here. A null header view model ends in the catch.
        /// </summary>
        private void Instance_SnapShotViewOpened()
        {
            try
            {
                ViewModelService.Instance.authlistType = AuthListType.SnaphotTreeview;
                if (!RestoreSnapShotHeaderVM.OpenSnapShotsView())
                {
                    RestoreSnapShotHeaderVM.IsSnapshotViewVisible = true;
                    _treeList1.ClearItems();
                    IsSnapshotBackButtonEnabled = true;
                    ClearAuthListTasks();
                    RestoreType = AuthListType.SnaphotTreeview;
                    UpdateTreeView();

                }
            }
            catch (Exception ex)
            {
                base.ObjUtil.Write_UITrace("Error in RestoreViewModel.ChangeRestoreLocation: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// The dialog's returned path is not used here. The effect comes from
        /// GetSelectedPathforRestore assigning HyperVBackupSetFolder, whose setter loads the VM
        /// list.
        /// </summary>
        private void BackupSetFileBrowserCommandExecute(object o)
        {
            string title = string.Format(LocalizationUtility.GetLocalizationString("HYPERV_SEL_BKP_DIR"), GarviNix.Utility.Constants.HYPV_BKP_LOCAL_FOLDER, GarviNix.Utility.Constants.HYPV_BKP_FOLDER);
            GetSelectedPathforRestore(title, o);
        }

        /// <summary>
        /// Shows a modal folder picker owned by the calling control's window and disables that
        /// window while the dialog is open. For the backup location title, a selection other than
        /// the two Hyper-V backup folder names shows an error and reopens the picker. The reopened
        /// picker's result is discarded, and this call then returns an empty string, although the
        /// nested call may already have set HyperVBackupSetFolder.
        /// </summary>
        private string GetSelectedPathforRestore(string title, object obj)
        {
            try
            {
                TreeViewWindow objTreeView = new TreeViewWindow(title, "", false, false, false, null, FolderSelectionType.RestorePathSelection, false, null, FileSelectionType.None, true, "");
                UserControl _parentUserControl = obj as UserControl;
                objTreeView.Owner = Window.GetWindow(_parentUserControl);
                objTreeView.Owner.IsEnabled = false;
                var result = objTreeView.ShowDialog();
                string restoreAsPath = "";
                if (result.Value == true && objTreeView.CustomTree.treeView.SelectedItem != null)
                {
                    if (!objTreeView.CustomTree.SelectedTreeItem.Name.Equals(GarviNix.Utility.Constants.HYPV_BKP_LOCAL_FOLDER) && !objTreeView.CustomTree.SelectedTreeItem.Name.Equals(GarviNix.Utility.Constants.HYPV_BKP_FOLDER) && title.Equals(Resources.HYPERV_BACKUP_LOCATION_TITLE))
                    {
                        BriveDorMessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizationString("MSG_HYP_SEL_DIR"), GarviNix.Utility.Constants.HYPV_BKP_LOCAL_FOLDER, GarviNix.Utility.Constants.HYPV_BKP_FOLDER), PopupType.ErrorMessage, WindowType.Default);
                        GetSelectedPathforRestore(title, obj);
                    }
                    else
                    {
                        restoreAsPath = (objTreeView.CustomTree.treeView.SelectedItem as DirectoryNodeViewModel).FullPath;
                        if (!string.IsNullOrWhiteSpace(restoreAsPath))
                        {
                            // This must come before HyperVBackupSetFolder is assigned, because
                            // that setter reads it to pick the parser. Example: a path ending in
                            // the HYPV_BKP_FOLDER name, with or without a trailing separator, sets
                            // express mode to true.
                            this.IsStreamingExpressRestore = Path.GetFileName(restoreAsPath.TrimEnd(Path.DirectorySeparatorChar)) == GarviNix.Utility.Constants.HYPV_BKP_FOLDER;
                            HyperVBackupSetFolder = restoreAsPath;
                            return restoreAsPath;
                        }
                    }
                }
                return restoreAsPath;
            }
            catch (System.Exception ex)
            {
                string str = "Location: " + this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name + ". Error: " + ex.ToString();
                base.ObjUtil.Write_UITrace(str);
                return string.Empty;
            }
        }
        /// <summary>
        /// Raises PropertyChanged on every assignment, without checking for a change.
        /// </summary>
        public bool IsStreamingExpressRestore
        {
            get
            {
                return isStreamingExpressRestore;
            }
            set
            {
                this.isStreamingExpressRestore = value; RaisePropertyChanged(nameof(IsStreamingExpressRestore));
            }
        }

        /// <summary>
        /// A non-empty value triggers a synchronous scan of the folder on the calling thread. The
        /// express or standard parser is chosen by IsStreamingExpressRestore at that moment. A null
        /// or empty value only raises PropertyChanged.
        /// </summary>
        public string HyperVBackupSetFolder
        {
            get
            {
                return _hyperVBackupSetFolder;
            }
            set
            {
                _hyperVBackupSetFolder = value;
                if (!string.IsNullOrEmpty(_hyperVBackupSetFolder))
                {
                    if (!IsStreamingExpressRestore)
                    {
                        UpdateHyperVRestoreView();
                    }
                    else
                    {
                        UpdateHyperVRestoreExpressView();
                    }
                }
                RaisePropertyChanged(nameof(HyperVBackupSetFolder));
            }
        }

        /// <summary>
        /// PropertyChanged is raised only when a different collection reference is assigned.
        /// </summary>
        public ObservableCollection<VMWareVirtualMachinesModel> HyperVTreeRestoreData
        {
            get
            {
                return _hyperVTreeRestoreData;
            }
            set
            {
                if (_hyperVTreeRestoreData != value)
                {
                    _hyperVTreeRestoreData = value;
                    this.RaisePropertyChanged(nameof(HyperVTreeRestoreData));
                }
            }
        }

        /// <summary>
        /// When the machine changes to a non-null value, it is published to ViewModelService and
        /// the saved "RestoresetData" list is overwritten with an empty one. The tree refresh runs
        /// on any change, including a change to null.
        /// </summary>
        public ComboBoxItemDeviceID SelectedMachine
        {
            get { return selectedMachine; }
            set
            {
                if (selectedMachine != value)
                {
                    selectedMachine = value;
                    if (selectedMachine != null)
                    {
                        ViewModelService.Instance.SelectedDeviceInRestore = SelectedMachine;
                    }
                    if (selectedMachine != null)
                    {
                        ViewModelUtility.WriteRestoreSetData(new List<string>(), "RestoresetData");
                    }
                    RefreshCommandExecuteDevice();
                    RaisePropertyChanged("SelectedMachine");
                }
            }
        }

        /// <summary>
        /// Reloads the tree for the current machine. With isFromRefreshcommand it first selects the
        /// first streaming machine. If that changes the machine, the SelectedMachine setter runs
        /// its own refresh before this call continues. A trash list type is normalised to online
        /// first.
        /// </summary>
        public void RefreshCommandExecuteDevice(bool isFromRefreshcommand = false)
        {
            try
            {
                if (isFromRefreshcommand && StreamingRestoreMachineList != null)
                {
                    SelectedMachine = StreamingRestoreMachineList.FirstOrDefault();
                }
                if (!ViewModelService.Instance.IsTreeLoading)
                {
                    if (ViewModelService.Instance.authlistType == AuthListType.TrashTreeview)
                    {
                        ViewModelService.Instance.authlistType = AuthListType.OnlineTreeview;
                    }

                    // Nothing reloads while the service reports a tree load in progress, or when
                    // its list type differs from this view model's RestoreType.
                    if (ViewModelService.Instance.authlistType == RestoreType)
                    {
                        lock (_objectRefresh)
                        {
                            {
                                this.ShowProcesssing(LocalizationUtility.GetLocalizedMessage("MSG_RETRVNG_DATA"), true);
                                ClearAuthListTasks();
                                if (uiContext != null)
                                {
                                    NextButtonEnabled = false;
                                    // SynchronizationContext.Send is synchronous, so the clear
                                    // finishes on the UI context before UpdateTreeView starts.
                                    // Without uiContext, only the processing message is shown and
                                    // tasks are cleared.
                                    uiContext.Send(x => { _treeList1.ClearItems(); }, null);
                                    uiContext.Send(x => { UpdateTreeView(); }, null);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                base.ObjUtil.Write_UITrace("Error in RestoreGridViewModel.RefreshCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Changing the value raises SnapShotViewOpened or SnapShotViewClosed before
        /// PropertyChanged. Setting the same value raises nothing.
        /// </summary>
        public bool IsSnapshotViewVisible
        {
            get => isSnapshotViewVisible;
            set
            {
                if (isSnapshotViewVisible == value) return;
                isSnapshotViewVisible = value;
                if (value)
                {
                    SnapShotViewOpened?.Invoke();
                }
                else
                {
                    SnapShotViewClosed?.Invoke();
                }
                RaisePropertyChanged(nameof(IsSnapshotViewVisible));
            }
        }


        /// <summary>
        /// Shows a "no backup data found" message popup, also writes it to the log file.
        /// Used when the selected browse path exists but contains no Hyper-V backup data.
        /// </summary>
        private void ShowNoHyperVBackupDataMessage(string folder, string reason)
        {
            try
            {
                base.ObjUtil.Write_UITrace("HyperVRestoreViewModel: no Hyper-V backup data listed for '" + folder + "'. " + reason);
                string message = string.Format(LocalizationUtility.GetLocalizationString("MSG_HYP_LOC_DEST"), folder, reason);
                // Dispatcher.Invoke runs the popup on the UI thread and waits for the delegate to
                // finish, so this can be called from the folder scan on any thread.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    BriveDorMessageBoxForm.Show(message, PopupType.ErrorMessage, WindowType.Default);
                }));
            }
            catch (Exception ex)
            {
                base.ObjUtil.Write_UITrace("Error in HyperVRestoreViewModel.ShowNoHyperVBackupDataMessage: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Lists VMs from a standard backup folder, preferring a "Backup" subfolder when one
        /// exists. For each VM from ParseHyperVData, it reads the disk list from Hypervbackup.ini
        /// in the folder "&lt;converted name&gt;_&lt;VMID&gt;\". A missing folder gives an empty
        /// list and a not-accessible message.
        /// </summary>
        private void UpdateHyperVRestoreView()
        {
            try
            {

                // checkpath is true when the disk list came from the ini: entries are relative
                // paths and each must exist under the VM folder. It is false when the disk list
                // came from enumerating the folder: only the file names are used, and existence is
                // not rechecked.
                bool checkpath = true;
                string filePath = _hyperVBackupSetFolder;
                String pathToCheck = filePath;
                if (!Directory.Exists(filePath))
                {
                    HyperVRestoreVMDetails = new List<VMBackupInfo>();
                    ShowNoHyperVBackupDataMessage(filePath, HyperVFolderNotAccessibleReason);
                    return;
                }
                if (Directory.Exists(filePath + "\\" + "Backup"))
                    pathToCheck = filePath + "\\" + "Backup";
                List<GarviNix.AdvanceBackup.HyperV.VMBackupInfo> hyperVBackupInfoList = GarviNix.AdvanceBackup.HyperV.HyperVUtil.ParseHyperVData(pathToCheck);

                List<VMBackupInfo> vmBackupInfoListForTreeView = new List<VMBackupInfo>();

                foreach (GarviNix.AdvanceBackup.HyperV.VMBackupInfo vmBackupInfo in hyperVBackupInfoList)
                {

                    checkpath = true;
                    var hyperVGridData = new VMBackupInfo
                    {
                        VHDFile = vmBackupInfo.VHDFile,
                        Ischecked = false,
                        MetaDataFile = vmBackupInfo.MetaDataFile,
                        Name = vmBackupInfo.Name + " (" + vmBackupInfo.VMID + ")",
                        VMID = vmBackupInfo.VMID,
                        IsCheckboxVisible = true
                    };
                    string vhds = string.Empty;

                    string currentVMPath = pathToCheck + "\\" + GarviNix.Utility.Util.ConvertMachineNameForHyperVStatic(vmBackupInfo.Name) + "_" + vmBackupInfo.VMID + "\\";
                    vhds = base.ObjUtil.ReadIniFile(currentVMPath + "Hypervbackup.ini", "Allvhds", "list");
                    // The ini value is split on the separator character, with empty parts removed.
                    // An empty value gives an empty list, which the fallback below replaces.
                    var hypervVhdsList = vhds.Trim().Split(new[] { '\u0006' }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();

                    if (String.IsNullOrEmpty(vhds))
                    {
                        try
                        {
                            hypervVhdsList = Directory.EnumerateFiles(pathToCheck + "\\" + GarviNix.Utility.Util.ConvertMachineNameForHyperVStatic(vmBackupInfo.Name) + "_" + vmBackupInfo.VMID, "*.vhd*", SearchOption.AllDirectories).ToList();
                        }
                        catch (Exception)
                        {
                            // If the VM folder cannot be enumerated, that VM is left out of the
                            // list entirely.
                            continue;
                        }

                        checkpath = false;
                    }
                    foreach (var vhdPath in hypervVhdsList)
                    {
                        try
                        {
                            string windowsVhdPath = string.Empty;

                            if (checkpath)
                            {
                                windowsVhdPath = vhdPath;
                            }
                            else
                            {
                                windowsVhdPath = Path.GetFileName(vhdPath);
                            }

                            // The "*.vhd*" search pattern can match other extensions, so only
                            // names ending in .vhd or .vhdx, compared in lower case, become disk
                            // children.
                            if (windowsVhdPath.Trim().ToLower().EndsWith(".vhdx") || windowsVhdPath.Trim().ToLower().EndsWith(".vhd"))
                            {
                                VMBackupInfo vhds1 = new VMBackupInfo();
                                vhds1.Name = Path.GetFileName(windowsVhdPath);
                                if (checkpath)
                                {
                                    if (File.Exists(currentVMPath + windowsVhdPath))
                                        hyperVGridData.Children.Add(vhds1);
                                }
                                else
                                    hyperVGridData.Children.Add(vhds1);
                            }
                        }
                        catch { }
                    }
                    // A VM is listed even when none of its disks were found.
                    vmBackupInfoListForTreeView.Add(hyperVGridData);
                }
                // The result is assigned before the empty check, so the view is cleared even when
                // no VM is found.
                HyperVRestoreVMDetails = vmBackupInfoListForTreeView;
                if (vmBackupInfoListForTreeView.Count == 0)
                {
                    ShowNoHyperVBackupDataMessage(_hyperVBackupSetFolder, HyperVFolderNoBackupReason);
                }
            }
            catch (Exception ex)
            {
                base.ObjUtil.Write_UITrace("Error in HyperVRestoreViewModel.UpdateHyperVRestoreView: " + ex.Message.ToString());
                ShowNoHyperVBackupDataMessage(_hyperVBackupSetFolder, HyperVFolderNotAccessibleReason + System.Environment.NewLine + ex.Message);
            }
        }

        /// <summary>
        /// Lists VMs from an express backup folder. Each backup.ini found under the folder is one
        /// VM. A VM is skipped when its ini has no VMDET VID, or when no disk files lie under its
        /// folder. Each disk becomes a node holding a single child of the same name.
        /// </summary>
        private void UpdateHyperVRestoreExpressView()
        {
            try
            {
                string filePath = _hyperVBackupSetFolder;
                if (!Directory.Exists(filePath))
                {
                    HyperVRestoreVMDetails = new List<VMBackupInfo>();
                    ShowNoHyperVBackupDataMessage(filePath, HyperVFolderNotAccessibleReason);
                    return;
                }

                List<VMBackupInfo> vmBackupInfoListForTreeView = new List<VMBackupInfo>();

                global::Hyperv.vmbackup objHyperv = new global::Hyperv.vmbackup();

                // In the express layout, every backup.ini anywhere under the folder marks one VM.
                // The VM name is the name of the folder that holds the ini; its id is the VMDET
                // section's VID that vmbackup writes there.
                string[] filePaths = Directory.GetFiles(filePath, "backup.ini", SearchOption.AllDirectories);

                foreach (var path in filePaths)
                {
                    // Example: "E:\Exp\Web01\backup.ini" has the directory "E:\Exp\Web01", so the
                    // VM name is "Web01".
                    string VMName = Path.GetFileName(Path.GetDirectoryName(path).TrimEnd(Path.DirectorySeparatorChar));

                    if (!File.Exists(path))
                    {
                        base.ObjUtil.Write_UITrace("Error in HyperVRestoreViewModel.UpdateHyperVRestoreExpressView: Ini file doesn't exist on the path");
                        continue;
                    }
                    var vmID = objHyperv.ReadIniFile(path, "VMDET", "VID");

                    if (vmID == null || vmID == string.Empty)
                    {
                        base.ObjUtil.Write_UITrace("Error in HyperVRestoreViewModel.UpdateHyperVRestoreExpressView: Source VM ID is not found");
                        continue;
                    }

                    var hyperVGridData = new VMBackupInfo
                    {
                        VHDFile = string.Empty,
                        Ischecked = false,
                        MetaDataFile = string.Empty,
                        Name = VMName,
                        VMID = vmID,
                        IsCheckboxVisible = true
                    };

                    List<string> hypervVhdsList;

                    // The disk search is recursive from the ini's folder, so disks in any
                    // subfolder count for this VM.
                    hypervVhdsList = Directory.EnumerateFiles(Path.GetDirectoryName(path), "*.vhd*", SearchOption.AllDirectories).ToList();

                    // Unlike the standard layout, a VM with no disk files is not listed at all.
                    if (hypervVhdsList.Count == 0)
                        continue;

                    foreach (var vhdPath in hypervVhdsList)
                    {
                        var windowsVhdPath = Path.GetFileName(vhdPath);

                        if (windowsVhdPath.Trim().ToLower().EndsWith(".vhdx") || windowsVhdPath.Trim().ToLower().EndsWith(".vhd"))
                        {
                            VMBackupInfo vhds1 = new VMBackupInfo();
                            vhds1.Name = Path.GetFileName(windowsVhdPath);
                            VMBackupInfo vhds2 = new VMBackupInfo();
                            vhds2.Name = Path.GetFileName(windowsVhdPath);
                            vhds1.Children.Add(vhds2);
                            // A disk is added only if its file still exists when checked.
                            if (File.Exists(vhdPath))
                                hyperVGridData.Children.Add(vhds1);
                        }
                    }
                    vmBackupInfoListForTreeView.Add(hyperVGridData);
                }
                HyperVRestoreVMDetails = vmBackupInfoListForTreeView;
                if (vmBackupInfoListForTreeView.Count == 0)
                {
                    ShowNoHyperVBackupDataMessage(filePath, HyperVFolderNoBackupReason);
                }
            }
            catch (Exception ex)
            {
                base.ObjUtil.Write_UITrace("Error in HyperVRestoreViewModel.UpdateHyperVRestoreExpressView: " + ex.Message.ToString());
                ShowNoHyperVBackupDataMessage(_hyperVBackupSetFolder, HyperVFolderNotAccessibleReason + System.Environment.NewLine + ex.Message);
            }
        }

        /// <summary>
        /// Marks the tree as loading, unchecks the root, and asks GetChildren to load the root's
        /// children. This method does not clear the loading flag. Nothing happens when the tree has
        /// no root.
        /// </summary>
        public void UpdateTreeView()
        {
            try
            {
                //Reset tree
                TreeNode rootNode = _treeList1.Root;
                if (rootNode != null) 
                {
                    SetTreeLoading(true);
                    rootNode.IsChecked = false;
                    GetChildren(rootNode, _treeList1, true);
                    
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in HyperVRestore.UpdateTreeView: " + ex.Message);
            }

        }

        public bool IsAscendingSort
        {
            get { return _isAscendingSort; }
            set { if (value != _isAscendingSort) { _isAscendingSort = value; RaisePropertyChanged(nameof(IsAscendingSort)); } }
        }
        /// <summary>
        /// Choosing a column sets it as the sort column. Choosing the same column again flips
        /// IsAscendingSort instead. Null or empty names are ignored.
        /// </summary>
        public string SortByColumnName
        {
            get { return _sortByColumnName; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    if (value != _sortByColumnName)
                    {
                        _sortByColumnName = value;
                        RaisePropertyChanged(nameof(SortByColumnName));
                    }
                    else
                    {
                        IsAscendingSort = !IsAscendingSort; // revese sort order
                    }
                }
            }
        }

        /// <summary>
        /// While loading, the shared restore header is disabled. In snapshot mode, the snapshot
        /// change button is disabled too. Both are re-enabled when loading ends.
        /// </summary>
        public bool IsTreeLoading
        {
            get { return _isTreeLoading; }
            set
            {
                if (_isTreeLoading != value)
                {
                    _isTreeLoading = value;
                    ViewModelServices.RestoreViewModelService.Instance.RestoreVM.RestoreCommonHeaderVM.IsRestoreHeaderEnabled = !value;
                    if (RestoreType == AuthListType.SnaphotTreeview)
                    {
                        RestoreSnapShotHeaderVM.IsSnapshotChangeButtonEnabled = !value;
                    }
                    RaisePropertyChanged(nameof(IsTreeLoading));
                }
            }
        }
        /// <summary>
        /// If the value is unchanged, PropertyChanged is still raised so bound views re-read it.
        /// The header enabling in the setter is not repeated in that case.
        /// </summary>
        public void SetTreeLoading(bool loading)
        {
            if (_isTreeLoading != loading)
            {
                IsTreeLoading = loading;
            }
            else
            {
                RaisePropertyChanged(nameof(IsTreeLoading)); // Force refresh
            }
        }
    }
}
