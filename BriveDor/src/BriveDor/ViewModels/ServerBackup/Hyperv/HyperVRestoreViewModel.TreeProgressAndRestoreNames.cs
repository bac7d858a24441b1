/*
 * Drives the Hyper-V restore screen's tree, progress display and restore-name step as one part of
 * a partial view model. GetChildren fetches tree nodes one request at a time through restoreTree,
 * optionally sorts them with SortTreeDetails and hands them to the TreeList, while the auth-list
 * completion handlers update loading, checked and watermark state. Restore progress arrives
 * through TCPClientOperations events: ParseProgressMessage feeds RestoreProgressViewModel, and the
 * completion handler unsubscribes, resets the progress controls and then reads a per-user result
 * file to show a success and failure summary. BuildStep2RowsAndOptions waits for VM queries to
 * finish, then builds one VMNameRow per selected VM with a distinct suggested restore name from
 * SuggestName. Most UI changes are marshalled onto the WPF dispatcher, and most methods trace
 * exceptions instead of rethrowing them.
 */
using Client.Utility;
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.Restore;
using BriveDor.ViewModels.ServerBackup.VMWare;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib;
using IDUserControlLib.ViewModels;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using TreeControls.Tree;
using System.Windows.Input;
using System.Globalization;
using static BriveDor.ViewModels.ServerBackup.VMWare.VMwareRestoreViewModel;

namespace BriveDor.ViewModels.ServerBackup.Hyperv
{
    /// <summary>
    /// Used to represent Hyper-V Restore grid
    /// </summary>
    public partial class HyperVRestoreViewModel : BaseViewModel, ITreeModel
    {
        #region FIELDS

        #region Common

        /// <summary>
        /// Used to sort the tree nodes by the selected column
        /// </summary>
        internal List<TreeDetails> SortTreeDetails(List<TreeDetails> nodeList)
        {
            // Null or empty input is returned unchanged, so the caller gets back the same
            // reference it passed in.
            if (nodeList == null || nodeList.Count == 0) { return nodeList; }
            // nodeList is only reassigned after ToList finishes, so if a comparer throws, the
            // catch logs and the method returns the list in its received order.
            try
            {
                // Only the four column keys below are handled, and any other SortByColumnName
                // leaves the order as received. The method is also attached to _authList as its
                // SortRestoreTreeItemsEvent handler.
                switch (SortByColumnName)
                {
                    case "name":
                        // OrderBy and OrderByDescending are stable, so nodes the comparer treats
                        // as equal keep their server order, and the result is a new list rather
                        // than the input sorted in place.
                        nodeList = IsAscendingSort
                            ? nodeList.OrderBy(item => item, new CompareTreeDetailNames()).ToList()
                            : nodeList.OrderByDescending(item => item, new CompareTreeDetailNames()).ToList();
                        break;

                    case "size":
                        nodeList = IsAscendingSort
                            ? nodeList.OrderBy(item => item, new CompareTreeDetailSizes()).ToList()
                            : nodeList.OrderByDescending(item => item, new CompareTreeDetailSizes()).ToList();
                        break;

                    case "date modified":
                        nodeList = IsAscendingSort
                            ? nodeList.OrderBy(item => item, new CompareTreeDetailModifiedDates()).ToList()
                            : nodeList.OrderByDescending(item => item, new CompareTreeDetailModifiedDates()).ToList();
                        break;

                    case "version":
                        nodeList = IsAscendingSort
                            ? nodeList.OrderBy(item => item, new CompareTreeDetailVersions()).ToList()
                            : nodeList.OrderByDescending(item => item, new CompareTreeDetailVersions()).ToList();
                        break;
                }
            }
            catch (Exception objException) { ObjUtil.Write_UITrace(String.Format("Error occurred in location : {0}.{1}. Error : {2}.", GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, objException)); }

            return nodeList;
        }



        /// <summary>
        /// Used to switch the tree view to the snapshot details
        /// </summary>
        public void ChangeSnapshotDetailsExecute()
        {
            try
            {
                // Both the shared service and this view model's RestoreType switch to the snapshot
                // view, so code reading either source sees the same mode.
                ViewModelService.Instance.authlistType = AuthListType.SnaphotTreeview;
                // Clearing before UpdateTreeView keeps nodes from the previous view out of the
                // snapshot tree.
                _treeList1.ClearItems();
                RestoreType = AuthListType.SnaphotTreeview;
                UpdateTreeView();
            }
            catch (Exception objException) { ObjUtil.Write_UITrace("Error in HyperVRestoreGrid.ChangeSnapshotDetailsExecute: " + objException.Message.ToString()); }
        }

        /// <summary>
        /// It is used to ge tthe childerens of tree view item
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="treeList"></param>
        public async void GetChildren(object parent, TreeList treeList, bool allowAddElement)
        {
            // isNodeExpanding stops a second expansion from starting while one is awaiting
            // GetNodeList. A call that arrives during that time returns without loading anything.
            if (!isNodeExpanding)
            {
                isNodeExpanding = true;
                if (restoreTree != null)
                {
                    //Fix for VF-15071 - BriveDor App - during restore Hyper-V Web service page gets loaded   
                    if (ViewModelService.Instance.authlistType == AuthListType.Folder)
                        ViewModelService.Instance.authlistType = AuthListType.Filters;

                    // NodeSortingEnabled is read once, before the await, and that value decides
                    // sorting for this request.
                    bool needSorting = NodeSortingEnabled;
                    RestoreAuthListInput.AllowAddElements = allowAddElement;

                    // Non-dedup trees are addressed by the parent's string path and others by the
                    // TreeDetails node itself. noOfDataPerRequest++ passes the current counter and
                    // then advances it, so each call passes a value one higher than the call
                    // before.
                    List<TreeControls.Tree.TreeDetails> listTreeNodes = IsNonDedup ? await restoreTree.GetNodeList(parent as string, noOfDataPerRequest++) : await restoreTree.GetNodeList(parent as TreeControls.Tree.TreeDetails, noOfDataPerRequest++);
                    // Sorting is skipped for results at or above treeSortingLimit. With a limit of
                    // 1000, a 1000-node result is shown in server order, while 999 nodes are
                    // sorted.
                    if (needSorting && listTreeNodes.Count < treeSortingLimit) listTreeNodes = SortTreeDetails(listTreeNodes);

                    IItemPreviouslyChecked itemPreviouslyChecked;
                    itemPreviouslyChecked = IsItemPreviouslyCheckedImpl;

                    // IsItemPreviouslyCheckedImpl always returns false, so no child is reported to
                    // the tree as previously checked.
                    treeList.UpdateChildStatus(parent, listTreeNodes, itemPreviouslyChecked, false, false);

                    currentTreeNodes = listTreeNodes.Count;
                    // The flag is cleared before the continuation check, so another expansion
                    // request can start as soon as these nodes are in the tree.
                    isNodeExpanding = false;
                    //if folder has more nodes to display, then add placeholder
                    if (restoreTree.ContinuationToken != null)
                    {
                        // While the server still returns a continuation token, the TreeList status
                        // is set to WaitingItemsAvailable instead of the parent being treated as
                        // complete.
                        treeList.OperationStatus = TreeControls.Util.OperationStatus.WaitingItemsAvailable;
                    }


                    // The parent's IsFilePart is recomputed only once no continuation token
                    // remains, and only from this last batch: children A (false) and B (true) make
                    // the parent true.
                    if (restoreTree.ContinuationToken == null)
                    {
                        if (parent is TreeControls.Tree.TreeDetails)
                        {
                            (parent as TreeControls.Tree.TreeDetails).IsFilePart = false;
                            var value = (from x in listTreeNodes where x.IsFilePart == true select x).Any();
                            if (value)
                            {
                                (parent as TreeControls.Tree.TreeDetails).IsFilePart = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// It is used to clear the tree items which we have received from server
        /// </summary>
        private void Authlist_TreeClearEventRaise()
        {
            // Send runs the clear synchronously on the captured UI context, so the raising thread
            // continues only after the tree is empty.
            uiContext.Send(x => _treeList1.ClearItems(), null);
        }

        /// <summary>
        /// It is used to represents the CheckAllItemsSelectedState selected or not
        /// </summary>
        /// <returns>Returns if all items selected or not</returns>
        private bool CheckAllItemsSelectedState()
        {
            bool isAllItemsSelected = false;
            try
            {
                // The result starts true and turns false at the first top-level TreeNode that is
                // unchecked or indeterminate (null) and is not a device. An empty tree therefore
                // counts as all selected, and any exception yields false.
                isAllItemsSelected = true;
                foreach (var v in _treeList1.Items)
                {
                    TreeNode selectedNode = v as TreeNode;
                    if (selectedNode != null && (selectedNode.IsChecked == false || selectedNode.IsChecked == null) && selectedNode.Tag.ResType != TreeDetails.ResourceType.Device)
                    {
                        isAllItemsSelected = false;
                        break;
                    }
                }
            }
            catch (System.Exception ex) { ObjUtil.Write_UITrace("Error in HyperVRestoreViewModel.CheckAllItemsSelectedState: " + ex.Message); isAllItemsSelected = false; }
            return isAllItemsSelected;
        }

        /// <summary>
        /// It is called, when data received from server about configured devices
        /// </summary>
        private void AuthlistCompleted()
        {
            try
            {
                // subscriptionCount drops by one for each completed auth-list response.
                subscriptionCount--;
                int deviceCount = 0;
                // Only top-level nodes tagged as devices are counted. With two or more devices the
                // count is reset and the device view is refreshed through
                // RefreshCommandExecuteDevice(false).
                foreach (var v in _treeList1.Items)
                {
                    if (((TreeNode)v).Tag.ResType == TreeDetails.ResourceType.Device)
                    {
                        deviceCount += 1;
                    }
                }
                if (deviceCount > 1)
                {
                    deviceCount = 0;
                    RefreshCommandExecuteDevice(false);
                }
                IsTreeLoading = false;
                // IsAnyItemChecked is true only when the tree and its CheckedNodes exist and hold
                // at least one node. A null tree or null collection gives false.
                bool isaAnyDeviceChecked = _treeList1?.CheckedNodes?.Count > 0 ? true : false;
                IsAnyItemChecked = isaAnyDeviceChecked;

                if (ViewModelService.Instance.authlistType == AuthListType.Device)
                {
                    CheckAllItemsSelectedState();
                    foreach (var v in _treeList1.Items)
                    {
                        TreeNode selectedNode = v as TreeNode;
                        if ((selectedNode.IsChecked == false || selectedNode.IsChecked == null) && selectedNode.Tag.ResType != TreeDetails.ResourceType.Device)
                        {
                            break;
                        }
                    }
                }
                // The watermark shows only when exactly one top-level item is present. Zero items,
                // or two or more, hide it.
                if (_treeList1.Items.Count == 1)
                    IsWaterMarkVisible = true;
                else
                    IsWaterMarkVisible = false;
            }
            catch (Exception ex) { ObjUtil.Write_UITrace("Error in RestoreGridViewModel.AuthlistCompleted: " + ex.Message.ToString()); }
        }

        /// <summary>
        /// It is called, when tree loaded full data
        /// </summary>
        private void TreelistLoaded(object sender, EventArgs e)
        {
            IsTreeLoading = false;
        }

        /// <summary>
        /// It is called, when tree loaded full data
        /// </summary>
        private void OnAuthListCompleted()
        {
            try
            {
                // Subscribers to TreeDataLoaded are notified before the auth list is torn down.
                TreeDataLoaded?.Invoke();
                // Both handlers are detached before Dispose, and the field is nulled so a repeated
                // completion call skips the teardown instead of disposing twice.
                if (_authList != null)
                {
                    _authList.AuthlistCompleted -= OnAuthListCompleted;
                    _authList.SortRestoreTreeItemsEvent -= SortTreeDetails;
                    _authList.Dispose();
                    _authList = null;
                }
            }
            catch (Exception objEx) { ObjUtil.Write_UITrace("Error in HyperVRestoreViewModel.OnAuthListCompleted: " + objEx.Message); }
        }

        /// <summary>
        /// It is used to check node has child nodes or not
        /// </summary>
        /// <param name="parent">Iterated node</param>
        /// <returns></returns>
        public virtual bool HasChildren(object parent)
        {
            // Only File nodes are leaves; folders, devices and every other resource type report
            // children. The as-cast means a parent that is not TreeDetails throws a
            // NullReferenceException here.
            if ((parent as TreeControls.Tree.TreeDetails).ResType == TreeDetails.ResourceType.File)
            { return false; }

            return true;
        }

        #endregion

        #region Hyper-V Restore

        /// <summary>
        /// It is used to clear the authList tasks
        /// </summary>
        public void ClearAuthListTasks()
        {
            // Does nothing when no auth list is held.
            if (_authlist != null)
            {
                _authlist.ClearAll();
            }
        }

        /// <summary>
        /// It is called, to get deviceID list based on server restore tree type
        /// </summary>
        /// <returns></returns>
        public async Task<ObservableCollection<ComboBoxItemDeviceID>> GetDeviceList()
        {
            // Only the online tree view lists device versions. Every other restore tree type gets
            // an empty collection, never null.
            if (RestoreTreeType == AuthListType.OnlineTreeview)
            {
                return await GetOnlineDevicelist();
            }
            else
            {
                return new ObservableCollection<ComboBoxItemDeviceID>();
            }
        }

        /// <summary>
        ///  It is called, to get online deviceID list 
        /// </summary>
        /// <returns></returns>
        public Task<ObservableCollection<ComboBoxItemDeviceID>> GetOnlineDevicelist()
        {
            // Runs on the thread pool, so reading the shared dictionary does not block the
            // caller's thread.
            return Task.Run(() =>
            {
                ObservableCollection<ComboBoxItemDeviceID> deviceInfo = new ObservableCollection<ComboBoxItemDeviceID>();
                if (ViewModelService.Instance.DictDeviceIDVersion?.Count > 0)
                {
                    // Each dictionary entry becomes one item: the key is the Value, the ID and the
                    // bracketed SubText, and the value is the display text. An entry ("D1", "3")
                    // gives Text and Name "version 3" and SubText "[D1]".
                    foreach (KeyValuePair<string, string> pair in ViewModelService.Instance.DictDeviceIDVersion)
                    {
                        deviceInfo.Add(new ComboBoxItemDeviceID()
                        {
                            Text = $"version {pair.Value}",
                            Value = pair.Key,
                            SubText = $"[{pair.Key}]",
                            ID = pair.Key,
                            Name = $"version {pair.Value}",
                            IsChecked = false
                        });
                    }
                    // A null or empty dictionary skips the loop and yields an empty collection.
                    return deviceInfo;
                }
                return deviceInfo;
            });
        }

        /// <summary>
        /// It is used to make processesing controls visible or not
        /// </summary>
        /// <param name="visible"></param>
        public void ShowProcesssing(string message, bool visible)
        {
            // Forwards to the shared restore service, which shows or hides the processing message.
            RestoreViewModelService.Instance.RestoreMessageEventExecute(message, visible);
        }

        /// <summary>
        /// It is used to dispose resources and reset values
        /// </summary>
        /// <param name="OpType"></param>
        private void ResetOperationType(ref GlobalType.OperationTypes OpType)
        {
            // OpType is received by ref, so every flag listed is cleared on the caller's own
            // variable.
            OpType.backup = false;
            OpType.authlist = false;
            OpType.recur_list = false;
            OpType.createdir = false;
            OpType.delete = false;
            OpType.dft = false;
            OpType.mto = false;
            OpType.rename = false;
            OpType.restore = false;
            OpType.search = false;
            OpType.versions = false;
            OpType.bandwidth_up = false;
            OpType.bandwidth_dn = false;
            OpType.getquotasize = false;
            OpType.getfoldersize = false;
            OpType.getquotasizefrom = false;
            OpType.stringencodepswd = false;
            OpType.stringencodeuname = false;
            OpType.stringencodekey = false;
            OpType.stringencodersynckey = false;
            OpType.property = false;
            OpType.getIndexes = false;
            OpType.getDeviceList = false;
            OpType.syncCheck = false;
            OpType.emptyTrash = false;
            OpType.snapshot = false;
            OpType.getsessionID = false;
        }

        /// <summary>
        /// It is used to visible sending terminal command File
        /// </summary>
        /// <param name="file"></param>
        /// <param name="data"></param>
        public void WriteTerminateFile(string file, string data)
        {
            // The target folder is the sAppPath of a new GlobalOperation. Write failures are
            // traced and not rethrown.
            GlobalOperation objRestorefileVersions = new GlobalOperation();
            try
            {
                objUtil.WriteintoUTF8file(objRestorefileVersions.sAppPath, file, data, true);
            }
            catch (Exception objExce) { objUtil.Write_UITrace("Error in RestorePCDetails.WriteTerminateFile: " + objExce.Message.ToString()); }
        }

        /// <summary>
        /// It is used to check the TreeView item has the any checked ites
        /// </summary>
        /// <param name="currentItem">Tree Node</param>
        /// <param name="treeList">Tree List</param>
        public void GetCheckedItem(TreeNode currentItem, TreeList treeList)
        {
            // Neither parameter is read. The event reports whether the whole tree currently has
            // any checked node.
            if (_treeList1.CheckedNodes.Count > 0)
            {
                IsRestoreTreeAnyItemIsCheckedEvent?.Invoke(true);
                return;
            }
            IsRestoreTreeAnyItemIsCheckedEvent?.Invoke(false);
        }

        /// <summary>
        /// It is used to check the status of the item previously it is checked
        /// </summary>
        /// <param name="nodeLocation">node location</param>
        /// <returns></returns>
        bool? ITreeModel.IsItemPreviouslyChecked(string nodeLocation)
        {
            // The explicit interface member delegates, so the tree control and GetChildren get the
            // same answer.
            return IsItemPreviouslyCheckedImpl(nodeLocation);
        }

        /// <summary>
        /// It is used to check the status of the item previously it is checked
        /// </summary>
        /// <param name="nodeLocation">node location</param>
        /// <returns></returns>
        protected bool? IsItemPreviouslyCheckedImpl(string nodeLocation)
        {
            // Every node location gets the answer false.
            return false;
        }

        /// <summary>
        /// Always reports that no node is expanded.
        /// </summary>
        public bool IsNodeExpanded()
        {
            return false;
        }

        /// <summary>
        /// It is called, when the restore progress  received from TCPClientOperations
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RestoreProgressResponseReceived(object sender, ProgressResponse e)
        {
            try
            {
                // The profile name is stored before parsing, so it is set even if parsing fails.
                // ParseProgressMessage stores it again.
                ViewModelService.Instance.Restrunningforprofile = e.ProfileName;
                ParseProgressMessage(e);
            }
            catch (Exception objExe) { ObjUtil.Write_UITrace("Error in RestoreViewModel.RestoreProgressResponseReceived: " + objExe.Message.ToString()); }
        }

        /// <summary>
        /// It is called, when the restore date is received from TCPClientOperations
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RestoreCompletedMessageReceived(object sender, BackupRestoreResult e)
        {
            try
            {
                // Both TCP handlers are detached first, so no later progress or completion message
                // reaches this instance. The summary in finally is shown even if the reset below
                // throws, but only while the user is logged in.
                TCPClientOperations.Instance.RestoreProgressResponseReceived -= RestoreProgressResponseReceived;
                TCPClientOperations.Instance.RestoreCompletedMessageReceived -= RestoreCompletedMessageReceived;
                ViewModelService.Instance.IsRestoreInProgress = false;
                //Hide visual controls
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // This runs synchronously on the dispatcher: progress is hidden and reset, and
                    // the grid and restore button are enabled again.
                    IsHyperVRestoreProgressSubScribed = false;
                    IsRestoreProgressTabVisible = false;
                    HyperVRestoreProgressInstance.IsElapsedTimeVisible = true;
                    HyperVRestoreProgressInstance.ProgressReset(true);
                    HyperVRestoreProgressInstance.HeaderText = String.Empty;
                    IsHyperVRestoreButtonEnabled = true;
                    IsRestoreGridEnabled = true;
                    ViewModelService.Instance.ServerRestoreStartStopStatus(false, "");
                });
            }
            catch (Exception objExe)
            {
                ObjUtil.Write_UITrace("Error in HyperVRestoreViewModel.RestoreCompletedMessageReceived: " + objExe.Message.ToString());
            }
            finally
            {
                //Show Restore summary report data to UI
                if (ViewModelService.Instance.LoginStatus)
                    ShowSummaryDialogBoxForOnlineRestore();
            }
        }        
        /// <summary>
        /// Used to show Restore Summary dialog
        /// </summary>
        private void ShowSummaryDialogBoxForOnlineRestore()
        {
            try
            {
                // Both lists are cleared first, so names from an earlier restore do not appear in
                // this summary.
                HypervrestoreVMSuccess.Clear();
                HypervrestoreVMFailure.Clear();
                string filename = "HyperVStreamingRestoresetDataResult";
                // The result file sits under the per-user folder in the application data path. If
                // it is missing, ReadAllLines throws and the catch logs without showing any
                // dialog.
                string filePath = Util.GetAppDataPath() + "IBCOMMON\\" + CurrentUserData.Username + "\\" + filename + ".txt";
                string[] data = File.ReadAllLines(filePath);

                StringBuilder resultStringBuilder = new StringBuilder();
                resultStringBuilder.AppendLine(LocalizationUtility.GetLocalizationString("HYPERV_RESTORE_SUMMARY1")); 
                resultStringBuilder.AppendLine();


                foreach (var line in data)
                {
                    // Each line is classified by its suffix, matched without regard to case, and
                    // the VM name is the text before that suffix, so "Web01\Success" adds "Web01"
                    // to the success list. Lines with neither suffix are ignored.
                    if (line.EndsWith("\\Success", StringComparison.OrdinalIgnoreCase))
                    {
                        string vmName = line.Substring(0, line.LastIndexOf("\\Success"));
                        HypervrestoreVMSuccess.Add(vmName);
                    }
                    else if (line.EndsWith("\\Failed", StringComparison.OrdinalIgnoreCase))
                    {
                        string vmName = line.Substring(0, line.LastIndexOf("\\Failed"));
                        HypervrestoreVMFailure.Add(vmName);
                    }
                }

                // A section is added only for a non-empty list, with names joined by ", ". When no
                // line is recognised, the message holds only the heading.
                if (HypervrestoreVMSuccess.Count > 0)
                {
                    resultStringBuilder.AppendLine(LocalizationUtility.GetLocalizationString("VMWARE_RESTORE_SUMMARY2")); 
                    resultStringBuilder.AppendLine(string.Join(", ", HypervrestoreVMSuccess));
                }

                if (HypervrestoreVMFailure.Count > 0)
                {
                    resultStringBuilder.AppendLine(LocalizationUtility.GetLocalizationString("VMWARE_RESTORE_SUMMARY3")); 
                    resultStringBuilder.AppendLine(string.Join(", ", HypervrestoreVMFailure));
                }
                // The file is deleted after reading, so the next summary does not reuse these
                // results.
                if (File.Exists(filePath))
                {
                    SecureFile.Delete(filePath);
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The dialog is shown on the dispatcher thread. Choosing View Log only sets
                    // the shared IsViewLogClicked flag.
                    var result = BriveDorMessageBoxForm.ShowRestoreSummary(resultStringBuilder.ToString(), PopupType.Error, WindowType.Warning, false, false);
                    if (result == PopupResult.SummaryViewLogClick)
                    {
                        ViewModelService.Instance.IsViewLogClicked = true;
                    }
                });

            }

            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in VmwareRestoreViewModel.ShowRestoreSummary: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Used to hide the Restore Progress window
        /// </summary>
        public void DisableHyperVProgressControls()
        {
            try
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // This is the same reset as on restore completion, plus the snapshot back
                    // button when the snapshot view is shown.
                    IsHyperVRestoreProgressSubScribed = false;
                    IsRestoreProgressTabVisible = false;
                    HyperVRestoreProgressInstance.IsElapsedTimeVisible = true;
                    HyperVRestoreProgressInstance.ProgressReset(true);
                    HyperVRestoreProgressInstance.HeaderText = String.Empty;
                    IsHyperVRestoreButtonEnabled = true;
                    IsRestoreGridEnabled = true;
                    if (IsSnapshotViewVisible)
                    {
                        IsSnapshotBackButtonEnabled = true;
                    }
                    // Set last, this overrides the true assigned above, so the elapsed time ends
                    // up hidden.
                    HyperVRestoreProgressInstance.IsElapsedTimeVisible = false;
                });
            }
            catch (Exception objEx)
            {
                ObjUtil.Write_UITrace("Error in VmwareRestoreViewModel.DisableVmwareProgressControls: " + objEx.Message.ToString());
            }
        }



        /// <summary>
        /// It is used to parse the progress message from the eVS Agent
        /// </summary>
        /// <param name="response"></param>
        private void ParseProgressMessage(ProgressResponse response)
        {
            try
            {
                ViewModelService.Instance.Restrunningforprofile = response.ProfileName;
                // Contents is split on "::" with empty entries kept, then parsed in restore mode.
                // A null result leaves the progress display unchanged.
                AttributeDetails attributes = ProgressParser.GetAttributeDetailsFromXml(response.Contents.Split(new string[] { "::" }, StringSplitOptions.None), "restore");

                if (attributes != null)
                {
                    // While the restore is paused, incoming progress is dropped instead of
                    // updating the display.
                    if (!RestoreProgressViewModel.Instance.IsBackupPaused)
                    {
                        // The tab is made visible on the restore view model held by the
                        // HyperVControlViewModel singleton, which need not be this instance.
                        RestoreProgressViewModel.Instance.FillHyperVRestoreProgress(attributes);
                        //Updating the UI
                        HyperVControlViewModel.Instance.HyperVRestoreVM.IsRestoreProgressTabVisible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.ParseProgressMessage: " + ex.Message.ToString());
            }
        }


        

        /// <summary>
        /// Builds the rows of selected VMs with their suggested restore names.
        /// </summary>
        /// <returns></returns>
        public async Task BuildStep2RowsAndOptionsAsync()
        {
            // The work runs on the thread pool because BuildStep2RowsAndOptions sleeps while
            // polling, which would otherwise freeze the UI thread.
            await Task.Run(() => BuildStep2RowsAndOptions());
        }

        private void BuildStep2RowsAndOptions()

        {
            try
            {
                // The clearing and button changes go through Invoke, since this method runs off
                // the UI thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    AvailableTargetNames.Clear();
                    if (IsRestoreFromCloud && IsHyperManagerRestoreSelected)
                    {
                        IsHyperVRestoreButtonEnabled = false;
                    }
                });

                // Polls every 100 ms until both the selected-VM query and the Hyper-V list query
                // have finished. There is no timeout, so the call waits for as long as either flag
                // stays set.
                while (IsSelectedVMsQuerying || HyperVControlViewModel.Instance.IsHyperVListQuerying)
                {
                    System.Threading.Thread.Sleep(100);
                }

                // Existing names are compared case-insensitively, so "web01" on the target blocks
                // the suggestion "Web01".
                var existing = new HashSet<string>(
                VMExistingNames ?? new List<string>(),
                StringComparer.OrdinalIgnoreCase);

                // With no selection, a cloud restore through the Hyper-V manager closes the popup,
                // shows a partial-data message and stops. A local streaming express restore first
                // calls GetSelectedVirtualMachines and waits one second before the rows are built.
                if (SelectedVMs == null || SelectedVMs.Count == 0)
                {
                    if (IsRestoreFromCloud && IsHyperManagerRestoreSelected)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            IsHyperVRestoreButtonEnabled = false;
                            CloseHyperVPopupCommand.Execute(null);
                            BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("VMW_PARTIAL_DATA_SELECTED"), PopupType.Information, WindowType.Warning);
                        });
                        return;
                    }
                    else if (IsRestoreFromLocal && IsStreamingExpressRestore)
                    {
                        GetSelectedVirtualMachines();
                        System.Threading.Thread.Sleep(1000);
                    }
                }


                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        // The rows are rebuilt from scratch on each call.
                        VMNameRows.Clear();

                        // Holds the names handed out in this call, compared case-insensitively
                        // like the existing names.
                        var alreadyProduced = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                        foreach (var vm in SelectedVMs)
                        {
                            // A blank machine name falls back to "VM"; any other name is trimmed.
                            // With existing {"Web"} and two selected VMs named "Web", the first
                            // gets "Web-restored", which is then reserved, so the second gets
                            // "Web-restored-1".
                            string selected = string.IsNullOrWhiteSpace(vm.MachineName) ? "VM" : vm.MachineName.Trim();
                            string suggested = SuggestName(selected, existing, alreadyProduced);

                            VMNameRows.Add(new VMNameRow
                            {
                                SelectedVM = selected,
                                RestoreAs = suggested
                            });

                            // reserve this produced name so the NEXT VM doesn't collide
                            alreadyProduced.Add(suggested);
                        }
                        // This is reached only after every row is added; the loading flag clears
                        // and the restore button is enabled again.
                        IsHyperVRestoreDataLoading = false;
                        IsHyperVRestoreButtonEnabled = true;
                        RaisePropertyChanged("VMNameRows");
                    }
                    catch (Exception ex)
                    {
                        this.ObjUtil.Write_UITrace("Error in Application.Dispatcher BuildStep2RowsAndOptions: " + ex.Message);
                    }


                });


            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in BuildStep2RowsAndOptions: " + ex.Message);
            }
        }

        // Candidate order: base, base-restored, base-restored-1, 2, 3
        private static IEnumerable<string> GenerateSuggestions(string baseName)
        {
            // A blank base name becomes "VM", so every candidate has a non-empty prefix.
            if (string.IsNullOrWhiteSpace(baseName)) baseName = "VM";

            yield return baseName;
            yield return baseName + "-restored";

            // The numeric suffixes use the invariant culture, so the digits do not vary with the
            // user's culture.
            for (int i = 1; i <= 3; i++)
                yield return baseName + "-restored-" + i.ToString(CultureInfo.InvariantCulture);
        }

        private static string SuggestName(string baseName, HashSet<string> existing, HashSet<string> already)
        {
            // The first candidate found in neither set wins: for "DB" with "DB" already taken, the
            // result is "DB-restored".
            foreach (var c in GenerateSuggestions(baseName))
            {
                if (!existing.Contains(c) && !already.Contains(c))
                    return c;
            }

            // Still clashing → continue the same family
            int n = 1;
            // n restarts at 1, so the loop retests -1 to -3, which are known to clash, and the
            // first name it can return is -restored-4. With DB, DB-restored and DB-restored-1 to
            // -3 all taken, the result is "DB-restored-4". Neither set is changed here, so the
            // caller must reserve the result.
            string candidate;
            do
            {
                candidate = $"{baseName}-restored-{n++}";
            } while (existing.Contains(candidate) || already.Contains(candidate));

            return candidate;
        }

        public partial class VMNameRow : System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.IDataErrorInfo
        {
            private string _selectedVM;
            public string SelectedVM 
            {
                get => _selectedVM;
                set
                {
                    // Notification is raised only when the value actually changes, using an
                    // ordinal string comparison.
                    if (_selectedVM != value)
                    {
                        _selectedVM = value;
                        OnPropertyChanged(nameof(SelectedVM));
                    }
                }
            } 

            private string _restoreAs; 
            public string RestoreAs 
            { get => _restoreAs;
                set
                {
                    if (_restoreAs != value)
                    {
                        _restoreAs = value;
                        OnPropertyChanged(nameof(RestoreAs));
                        // IsValid is raised together with RestoreAs, so bindings on it re-read
                        // whenever the restore name changes.
                        OnPropertyChanged("IsValid");
                    }
                }
            }



            /// <summary>
            /// Raised by both setters; the handler is copied by the null-conditional call, so a
            /// handler removed mid-call is still invoked safely.
            /// </summary>
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
            private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
                                    => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));


        }
        /// <summary>
        /// It is used to display the progress details and calculate the estimate time using the data received from TCP send by BackupProcess
        /// </summary>
        /// <param name="swStopWatch"></param>
        /// <param name="nCompletedFiles"></param>
        /// <param name="nRemainingFiles"></param>
        /// <param name="bytesRestored"></param>
        /// <param name="dbTotalSize"></param>
        private void CalculateHyperVRestoreProgress(Stopwatch swStopWatch, int nCompletedFiles, int nRemainingFiles, long bytesRestored, long dbTotalSize)
        {
            string strProgressMessageToSend = string.Empty;
            TimeSpan ts = TimeSpan.Zero;
            TimeSpan estimatedTime = TimeSpan.Zero;
            try
            {
                // Integer percentage, truncated: 750 restored of 1000 gives "75". A zero total
                // throws DivideByZeroException, which is logged and leaves the string empty, so
                // the method returns below without touching the display.
                strProgressMessageToSend = (bytesRestored * 100 / dbTotalSize).ToString();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace(ObjUtil.FormatExceptionData(ex));
            }
            try
            {
                if (string.IsNullOrEmpty(strProgressMessageToSend))
                    return;
                long nCompletedTotalSize = 0;
                int conSize = 0;
                try
                {
                    conSize = Convert.ToInt32(strProgressMessageToSend);
                    // The value is capped at 100. If conversion fails, conSize stays 0.
                    if (conSize > 100) conSize = 100;
                }
                catch (Exception exx)
                {
                    ObjUtil.Write_Trace("Error in AdvanceBackupInterface.CalculateHyperVRestoreProgress - CalculateHyperVRestoreProgress - Percentage Value: " + exx.ToString());
                }
                try
                {
                    // The completed size is rebuilt from the whole-number percentage, so the
                    // estimate moves in 1% steps: 75% of 1000 gives 750.
                    nCompletedTotalSize = (dbTotalSize * conSize) / 100;
                }
                catch
                {
                }

                ts = swStopWatch.Elapsed;
                // Only the Hours, Minutes and Seconds components are formatted, so whole days of
                // elapsed time are not shown.
                string elapsedTime = String.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
                // The sizes are passed as strings and parsed back inside CalculateEstimatedTime,
                // and the decimal result is converted to seconds.
                estimatedTime = TimeSpan.FromSeconds(Convert.ToDouble(CalculateEstimatedTime(dbTotalSize.ToString(), nCompletedTotalSize.ToString(), ts)));
                string estTime = String.Format("{0:00}:{1:00}:{2:00}", estimatedTime.Hours, estimatedTime.Minutes, estimatedTime.Seconds);

                try
                {
                    // Any failure while setting these display properties is swallowed without a
                    // trace.
                    HyperVRestoreProgressInstance.IsElapsedTimeVisible = true;
                    HyperVRestoreProgressInstance.HeaderText = LocalizationUtility.GetLocalizationString("HYPERV_RESTORE_INPROGRESS");
                    HyperVRestoreProgressInstance.ElapsedTime = elapsedTime;
                    HyperVRestoreProgressInstance.ProgressPercent = conSize + "%";
                    HyperVRestoreProgressInstance.ProgressBarValue = conSize;
                    HyperVRestoreProgressInstance.EstimatedTimeLeft = estTime;
                    HyperVRestoreProgressInstance.CompletedFiles = nCompletedFiles.ToString();
                    HyperVRestoreProgressInstance.RemainingFiles = nRemainingFiles.ToString();
                }
                catch
                {
                }
            }

            catch (Exception exx)
            {
                ObjUtil.Write_Trace("Error in AdvanceBackupInterface.CalculateHyperVRestoreProgress - CalculateProgress: " + exx.ToString());
            }
        }

        /// <summary>
        /// Used to calculate estimated time for completing the operation
        /// </summary>
        /// <param name="strTotalSize"></param>
        /// <param name="strCompletedSize"></param>
        /// <param name="ts"></param>
        private static decimal CalculateEstimatedTime(string strTotalSize, string strCompletedSize, TimeSpan ts)
        {
            decimal retSec = 0;

            try
            {
                long iFileTotalSize = 0;
                long iFileCompletedSize = 0;
                iFileTotalSize = Convert.ToInt64(strTotalSize);
                iFileCompletedSize = Convert.ToInt64(strCompletedSize);
                double totalSeconds = ts.TotalSeconds;
                // Remaining time is elapsed seconds per completed byte times the bytes left: 30 s
                // for 750 of 1000 gives 30 / 750 × 250 = 10 s. With nothing completed, the decimal
                // division throws, the catch swallows it and 0 is returned, which shows as
                // 00:00:00.
                retSec = ((decimal)ts.TotalSeconds) / iFileCompletedSize * (iFileTotalSize - iFileCompletedSize);
            }
            catch (Exception)
            {
            }
            return retSec;
        }

        /// <summary>
        /// It is used to visible Restore Progress Tab when Backup process has been started via alert notification
        /// </summary>
        private void OnBackupProcessStarted()
        {
            // Only makes the progress tab visible; it resets no progress values.
            IsRestoreProgressTabVisible = true;
        }

        #endregion
        #endregion
    }
}
