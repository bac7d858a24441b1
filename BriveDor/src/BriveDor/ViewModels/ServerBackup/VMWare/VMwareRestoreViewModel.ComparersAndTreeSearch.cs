/*
 * Provides the sorting, selection and tree-loading logic for restoring VMware machines. The
 * comparers order restore-tree entries by name, size, modified date or numeric version, and treat
 * any pair they cannot read as equal. Tree expansion goes through GetChildren, which gives each
 * expanded node a new AuthList and subscribes to its completion and clearing events.
 * GetSelectedVirtualMachines turns the checked nodes into VM display items. For cloud restores it
 * runs one search per checked folder, and Srch_OnsearchTaskCompletedEvent fills SearchSelectedVms
 * with the results. For local restores it reads the checked nodes of VMWareTreeRestoreData. Both
 * paths rely on _treeList1, which GetChildren assigns.
 */
using Client.ClientEVSOperations;
using Client.Utility;
using GarviNix;
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDor.ViewModels;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.MessageBoxServices;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using VmwareBackup;
using TreeControls.Tree;
using Search = BriveDor.ViewModels.EVSOperations.Search;
namespace BriveDor.ViewModels.ServerBackup.VMWare
{
    public partial class VMwareRestoreViewModel : BaseViewModel, ITreeModel

    {
        #region Comparers

        /// <summary>
        /// Orders TreeNode items by the Name of their Tag, ignoring case and using the current
        /// culture.
        /// </summary>
        public class CompareTreeNodeNames : IComparer<TreeNode>
        {
            public int Compare(TreeNode node1, TreeNode node2)
            {
                try
                {
                    // With ignoreCase set to true, "Disk_1" and "disk_1" return 0.
                    return string.Compare(node1.Tag.Name, node2.Tag.Name,
                        true);
                }
                catch (Exception)
                {
                    // A null node or a null Tag throws here, and that pair is then reported as
                    // equal so the sort can carry on.
                    return 0;
                }
            }
        }

        /// <summary>
        /// Represents a single VMDK file or base name with its full path
        /// </summary>
        public class VmdkDetail
        {
            public string FullPath { get; set; }     // e.g. "/Cloud L_4/...-flat.vmdk"
            public string FormattedVmdk { get; set; } // e.g. "[DBSRV2003] Cloud L_4/dbsrv2003-flat.vmdk"
        }

        /// <summary>
        /// Holds the "Disk_1 [oraclelinux] oraclelinux_8-000002/oraclelinux_8-000002.vmdk" value
        /// and the associated MoRef (like "vm-2171")
        /// </summary>
        public class DiskMappingInfo
        {
            public string DiskValue { get; set; }  // e.g. "Disk_2 [s2_win2019] test2.vmdk"
            public string Moref { get; set; }      // e.g. "vm-2171" or "42"
        }
        /// <summary>
        /// Does the same case-insensitive name comparison on TreeDetails objects directly, for
        /// lists that are not wrapped in TreeNode.
        /// </summary>
        public class CompareTreeDetailNames : IComparer<TreeDetails>
        {
            public int Compare(TreeDetails node1, TreeDetails node2)
            {
                try
                {
                    return string.Compare(node1.Name, node2.Name,
                        true);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Orders files by their byte size, which GetSizeinBytes parses from the FormattedSize
        /// text. If one side yields 2048 and the other 1024, the result is 1. The reversed pair
        /// gives -1, and equal sizes give 0.
        /// </summary>
        public class CompareSizes : IComparer<TreeNode>
        {
            public int Compare(TreeNode node1, TreeNode node2)
            {
                var ret = 0;
                try
                {
                    // A comparison with a folder on either side returns 0, so folders get no size
                    // order against files or against each other.
                    if (node1.Tag.ResType == TreeDetails.ResourceType.Folder ||
                        node2.Tag.ResType ==
                        TreeDetails.ResourceType.Folder)
                        return 0;
                    
                    // GetSizeinBytes can run up to four times per comparison, because the greater
                    // and less branches each parse both values again.
                    if (GarviNix.Utility.Util.GetSizeinBytes(node1.Tag.FormattedSize)
                        >
                        GarviNix.Utility.Util.GetSizeinBytes(node2.Tag.FormattedSize))
                        ret = 1;
                    else if (GarviNix.Utility.Util.GetSizeinBytes(node1.Tag.FormattedSize)
                             <
                             GarviNix.Utility.Util
                                 .GetSizeinBytes(node2
                                     .Tag.FormattedSize))
                        ret = -1;
                    

                }
                catch
                {
                    // ignored
                }

                // If parsing throws, the exception is swallowed and ret is still 0, so unreadable
                // sizes compare as equal.
                return ret;
            }
        }
        /// <summary>
        /// Works like CompareSizes but on TreeDetails, reading ResType and FormattedSize from the
        /// object itself rather than from a node Tag.
        /// </summary>
        public class CompareTreeDetailSizes : IComparer<TreeDetails>
        {
            public int Compare(TreeDetails node1, TreeDetails node2)
            {
                var ret = 0;
                try
                {
                    if (node1.ResType == TreeDetails.ResourceType.Folder ||
                        node2.ResType ==
                        TreeDetails.ResourceType.Folder)
                        return 0;
                    
                    // Equal byte counts match neither branch, which leaves ret at 0.
                    if (GarviNix.Utility.Util
                            .GetSizeinBytes(node1.FormattedSize)
                        >
                        GarviNix.Utility.Util.GetSizeinBytes(
                            node2.FormattedSize))
                        ret = 1;
                    else if (
                        GarviNix.Utility.Util.GetSizeinBytes(node1
                            .FormattedSize)
                        <
                        GarviNix.Utility.Util
                            .GetSizeinBytes(node2
                                .FormattedSize))
                        ret = -1;
                }
                catch
                {
                    // ignored
                }

                // Any exception from parsing also lands here with ret at 0.
                return ret;
            }
        }
        /// <summary>
        /// Orders nodes by the ModifiedDate text of their Tag. DateTime.Parse reads it using the
        /// current culture's date format.
        /// </summary>
        public class CompareModifiedDates : IComparer<TreeNode>
        {
            public int Compare(TreeNode node1, TreeNode node2)
            {
                try
                {
                    // A null, empty or badly formed date makes Parse throw, and the pair is then
                    // reported as equal.
                    var date1 = DateTime.Parse(node1.Tag.ModifiedDate);
                    return date1.CompareTo(DateTime.Parse(node2.Tag.ModifiedDate));
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Works like CompareModifiedDates on TreeDetails, with the same rule that a date which
        /// fails to parse compares as equal.
        /// </summary>
        public class CompareTreeDetailModifiedDates : IComparer<TreeDetails>
        {
            public int Compare(TreeDetails node1, TreeDetails node2)
            {
                try
                {
                    // Only node1's date is parsed before the call, but node2 is parsed inside it,
                    // so a bad value on either side ends in the catch.
                    var date1 = DateTime.Parse(node1.ModifiedDate);
                    return date1.CompareTo(DateTime.Parse(node2.ModifiedDate));
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Compares Version as an integer, so "10" sorts after "9", whereas a string comparison
        /// would put it first.
        /// </summary>
        public class CompareVersions : IComparer<TreeNode>
        {
            public int Compare(TreeNode node1, TreeNode node2)
            {
                int result;
                try
                {
                    // Int32.Parse throws FormatException on text like "1.2" and OverflowException
                    // above Int32.MaxValue. Both are caught and the result becomes 0.
                    var v1 = Int32.Parse(node1.Tag.Version);
                    result = v1.CompareTo(Int32.Parse(node2.Tag.Version));
                }
                catch (Exception)
                {
                    result = 0;
                }

                return result;
            }
        }

        /// <summary>
        /// Gives TreeDetails the same integer version ordering, again treating a version that
        /// cannot be parsed as equal.
        /// </summary>
        public class CompareTreeDetailVersions : IComparer<TreeDetails>
        {
            public int Compare(TreeDetails node1, TreeDetails node2)
            {
                int result;
                try
                {
                    var v1 = Int32.Parse(node1.Version);
                    result = v1.CompareTo(Int32.Parse(node2.Version));
                }
                catch (Exception)
                {
                    result = 0;
                }

                return result;
            }
        }
        #endregion


        #region TreeView Virtual Restore 

        /// <summary>
        /// Clears each operation flag listed below on the caller's own variable, which is passed by
        /// ref. Flags of OperationTypes that are not listed keep their values.
        /// </summary>
        private void ResetOperationType(ref GlobalType.OperationTypes OpType)
        {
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
        /// Writes data to the named file in the directory given by sAppPath of a new
        /// GlobalOperation, through the UTF-8 writer in objUtil.
        /// </summary>
        public void WriteTerminateFile(string file, string data)
        {
            var _GlobalOp = new GlobalOperation();
            try
            {
                     objUtil.WriteintoUTF8file(_GlobalOp.sAppPath, file, data, true);


            }

            catch (Exception ex)
            {
                // A failed write is only logged to the UI trace and not rethrown, so callers
                // cannot tell whether the file was written.
                objUtil.Write_UITrace(
                    "Error in RestorePCDetails.WriteTerminateFile: " +
                    ex.Message.ToString());
            }
        }

        #endregion
        #region Search Pop Up
        /// <summary>
        /// Ignores both parameters. It raises the event with true when _treeList1 has at least one
        /// checked node and false otherwise, and it depends on GetChildren having assigned
        /// _treeList1 first.
        /// </summary>
        public void GetCheckedItem(TreeNode currentItem, TreeList treeList)
        {
            if (_treeList1.CheckedNodes.Count > 0)
            {
                IsRestoreTreeAnyItemIsCheckedEvent?.Invoke(true);
            }
            else
            {
                IsRestoreTreeAnyItemIsCheckedEvent?.Invoke(false);
            }
        }

        /// <summary>
        /// Because this is an explicit interface implementation, calls made through ITreeModel land
        /// here and get false, not the null returned by the public method of the same name further
        /// down.
        /// </summary>
        bool? ITreeModel.IsItemPreviouslyChecked(string nodeLocation)
            {
                return IsItemPreviouslyCheckedImpl(nodeLocation);
            }
            protected bool? IsItemPreviouslyCheckedImpl(string nodeLocation)
            {
                return false;
            }

            /// <summary>
            /// Always reports that the node is not expanded.
            /// </summary>
            public bool IsNodeExpanded()
            {
                return false;
            }

            /// <summary>
            /// Keeps only the search results whose path contains "backup.ini" and cuts each one at
            /// the first place that text appears. For example, "/dc1/host1/vm1/backup.ini" becomes
            /// "/dc1/host1/vm1/". Repeated folders are not filtered out here.
            /// </summary>
            internal void Srch_OnsearchTaskCompletedEvent(List<TreeDetails> details)
        {
            try
            {
                foreach (var item in details)
                {
                    if (item.FullPath.Contains("backup.ini"))
                    {
                        var last = item.FullPath.IndexOf("backup.ini");
                        SearchSelectedVms.Add(item.FullPath.Remove(last));

                    }


                }



            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace(
                    "Error in VMwareRestoreViewModel.Srch_OnsearchTaskCompletedEvent: " +
                    ex.Message.ToString());
            }
        }

        /// <summary>
        ///  this function is used to get the selected Virtual Machines from the treeview
        /// </summary>
        public async void GetSelectedVirtualMachines()
        {
       // Builds the display items that SelectedVMs is later set from in the cloud branch.
       List < VMDisplayModel > tempList;
            try
            {
                // For a cloud restore, each checked node left after ReverifyFiles becomes a folder
                // to search. The search results arrive through Srch_OnsearchTaskCompletedEvent and
                // fill SearchSelectedVms, which is then turned into display items.
                if (IsRestoreFromCloud)
                {
                    var isSnapshotSearch = false;
                    SearchSelectedVms.Clear();
                    tempList = new List<VMDisplayModel>();
                    var list = ReverifyFiles(_treeList1.CheckedNodes)
                        .Select(x => x.Tag).ToList();
                    DisplaySelVMs.Clear();
                    // One Search object is reused for every item. The handler is attached before
                    // each await and detached after it, so handlers do not pile up and each
                    // search's results are collected once.
                    var srch = new Search(SearchType.Account , SelectedMachine);
                    foreach (var item in list)
                    {
                        RootFoldersToQueryVms.Enqueue(item.FullPath);
                        // Once the restore type is the snapshot tree view, isSnapshotSearch stays
                        // true for every remaining item.
                        if (RestoreType.Equals(
                            AuthListType.SnaphotTreeview))
                            isSnapshotSearch = true;
                        if (RestoreType.Equals(AuthListType
                            .SnaphotTreeview))
                            isSnapshotSearch = true;
                        srch.OnsearchTaskCompletedEvent +=
                        Srch_OnsearchTaskCompletedEvent;
                        // The searches are awaited one after another, so the folders are searched
                        // in checked order and never at the same time.
                        await srch.SearchSelectedVms(
                            item.FullPath,
                            isSnapshotSearch);
                        srch.OnsearchTaskCompletedEvent -=
                            Srch_OnsearchTaskCompletedEvent;
                    }

                    // For example, "/dc1/host1/vm1/" is trimmed to "/dc1/host1/vm1", giving vmName
                    // "vm1", s2 "/dc1/host1" and a MachineName of "host1/vm1".
                    foreach (var item in SearchSelectedVms)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            var s1 = item.TrimEnd(new[] { '/' });
                            // When a path has no "/", index is -1 and Substring(0, -1) throws. The
                            // outer catch then logs it, and SelectedVMs is not updated for that
                            // call.
                            int index = s1.LastIndexOf(@"/");
                            var vmName = s1.Substring(index + 1);
                            var s = string.Empty;
                            var s2 = s1.Substring(0, index);
                            var ss = s2.Substring(s2.LastIndexOf(@"/") + 1) 
                                     + "/" + vmName;
                            tempList.Add(new VMDisplayModel
                            {
                                IsNewVM = false,
                                MachineName = ss,
                                NewVMName = vmName,
                            });
                        }
                    }

                    // The collection is replaced on the UI thread through the dispatcher, so bound
                    // controls are updated on the thread that owns them.
                    System.Windows.Application.Current.Dispatcher
                        .Invoke(delegate
                        {
                            SelectedVMs =
                                new ObservableCollection<VMDisplayModel>(
                                    tempList);
                            SelectedVMs = SelectedVMs;
                            // The change is announced explicitly so that bindings on SelectedVMs
                            // refresh.
                            RaisePropertyChanged("SelectedVMs");
                        }
                        );
                    // The early return keeps a cloud restore from falling into the local branches
                    // below.
                    return;
                }


                else
                {
                    var tempList1 = new List<string>();
                    tempList = new List<VMDisplayModel>();
                    // The previous selection is cleared first, so the list holds only what is
                    // checked now.
                    lstVMWareRestoreCheckedItems.Clear();
                    // For a local restore that does not come from a backup folder, GetCheckedNodes
                    // gives back text with one entry per line, and only lines starting with
                    // "vmdk=" are kept.
                    if (IsRestoreFromLocal && !IsRestoreFromBKPFolder)
                    {
                        for (var i = 0; i < VMWareTreeRestoreData.Count; i++)
                        {
                            var checkedNodes = VMWareVirtualMachinesModel.GetCheckedNodes(VMWareTreeRestoreData[i].Children, false,
                                true);
                            // Splitting on all three newline forms copes with any line-ending
                            // style, and empty entries are dropped. A line "vmdk=[ds1]
                            // vm1/vm1.vmdk" is kept whole in tempList1 and stored as "[ds1]
                            // vm1/vm1.vmdk" in the checked items.
                            foreach (var line in checkedNodes.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries))
                            {
                                if (line.StartsWith("vmdk="))
                                {
                                    tempList1.Add(line);
                                    lstVMWareRestoreCheckedItems.Add(line.Replace("vmdk=",string.Empty));
                                }
                            }
                        }




                        // LoadSelectedVMs is called only when at least one vmdk line was found.
                        if (tempList1.Count > 0)
                            LoadSelectedVMs(tempList1);
                    }
                    else if (IsRestoreFromLocal && IsRestoreFromBKPFolder)
                    {
                        // For a local restore from a backup folder, each top-level tree entry is
                        // searched on its own for checked VM paths, starting with an empty prefix.
                        var inputFolders = new List<string>();
                        for (int i = 0; i < VMWareTreeRestoreData.Count; i++)
                        {
                            var localtempList = VMWareVirtualMachinesModel.GetCheckedVmPaths(new ObservableCollection< VMWareVirtualMachinesModel > { VMWareTreeRestoreData[i] },"");
                            var ipList = localtempList.Select(path =>
                            {
                                // Split and return last 2 folders like IP/datacenter
                                var pathParts = path.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
                                // For example, "D:\Backups\host1\dc1" gives "host1/dc1". A path
                                // with fewer than two segments is passed on unchanged.
                                return pathParts.Length >= 2 ? pathParts[pathParts.Length - 2] + "/" + pathParts[pathParts.Length - 1] : path;
                            }).ToList();

                            inputFolders.AddRange(ipList);
                            // The full paths go into the checked items, while only the shortened
                            // two-segment forms are passed to LoadSelectedVMsBkp.
                            lstVMWareRestoreCheckedItems.AddRange(localtempList);
                        }
                        if (inputFolders.Count > 0)
                            LoadSelectedVMsBkp(inputFolders);
                    }
                }
            }
            catch (Exception ex)
            {
                // Because the method is async void, callers cannot observe its exceptions, so
                // failures are logged here instead.
                ObjUtil.Write_UITrace(
                    "Error in GetSelectedVirtualMachines: " +
                    ex.Message.ToString());
            }
        }

            /// <summary>
            /// Returns null, but calls made through ITreeModel reach the explicit implementation
            /// above instead of this one.
            /// </summary>
            public bool? IsItemPreviouslyChecked(string nodeLocation)
            {
                return null;
            }

            #endregion

        #region TreeView VMWare

        /// <summary>
        /// Fills a tree node with its children. It records the tree list and the current
        /// synchronization context for later use, and it does nothing further unless
        /// allowAddElement is true.
        /// </summary>
        public async void GetChildren(TreeList treeList, object parent, bool allowAddElement)
        {
            try
            {
                SetTreeLoading(true);
                _treeList1 = treeList;
                var parentNode = parent as TreeNode;
                uiContext = SynchronizationContext.Current;
                if (allowAddElement)
                {
                    // Loading goes ahead when a machine is selected, or when the server is not a
                    // dedup server.
                    if (SelectedMachine != null || !UtilDedup.Instance.IsDedupServer)
                    {

                        // Each call makes a new AuthList, which replaces the one stored in
                        // _authlist.
                        _authlist = new AuthList(SelectedMachine, treeList, parentNode, null, BackupSetType.Server);
                        _authlist.SortRestoreTreeItemsEvent +=
                            SortTreeDetails;

                        if (RestoreType.Equals(AuthListType.SnaphotTreeview) && IsSnapshotViewVisible)
                        {
                            // If SnapshotSelectedDate has no value, .Value throws and the outer
                            // catch logs the error.
                            EVSSnapshot sd = new EVSSnapshot(BriveDor.ViewModels.ViewModelServices.RestoreViewModelService.Instance.SnapshotSelectedDate.Value);
                            _authlist.snapShotDetails = sd;
                        }
                        // The invisible top node has no Tag. It gets a single synthetic root entry
                        // whose path is "/", and no server query is made for it.
                        if (parentNode.Tag == null)
                        {
                            _authlist.SetChildren(new List<TreeDetails>
                            {
                                new TreeDetails {Name = RootNodeName, FullPath = "/", ResType = default(TreeDetails.ResourceType)}
                            });
                        }
                        else
                        {
                            //If we are trying to load children of anything other than root node, 
                            //we should execute list API to load its child and not authlist api.
                            //So, lets mark IsExpandedOnce = true and set node to ExpandedNode so that
                            //authlist function finishes without this user intervention (same as if the
                            //user were to scroll manually
                            if (parentNode.Parent.Tag == null)
                            {
                                parentNode.IsExpandedOnce = true;
                                parentNode.AssignIsExpanded(true);
                            }

                            // These handlers are added on every non-root expansion, and
                            // subscriptionCount grows by one each time to track them.
                            treeList.TreelistLoaded += TreelistLoaded;

                            _authlist.AuthlistCompleted += AuthlistCompleted;

                            subscriptionCount++;

                            _authlist.TreeClearEventRaise += Authlist_TreeClearEventRaise;

                            var temp = parentNode.Tag;
                            // A node whose name contains RootNodeName, ignoring case, is listed
                            // from "/" instead of its FullPath. Every other node is listed from
                            // its own FullPath.
                            _authlist.GetAuthlistData(RestoreType,
                                temp.Name.ToLowerInvariant().Contains(RootNodeName.ToLowerInvariant()) ? "/" : temp.FullPath);
                            // The file item list is cleared right after the request is issued.
                            _authlist.lstfileitems.Clear();
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.GetChildren: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Hides the reset button and the connecting label, shows the VMware restore tab and marks
        /// the login as not succeeded. It moves from step 2 to step 3 only when step 2 is showing,
        /// and otherwise leaves the step visibility as it is.
        /// </summary>
        private void ResetStates()
        {
            VMWareResetButtonVisible = false;
            VMWareConnectingLabelVisible = false;
            ServerBackupViewModel.Instance.IsVMWareRestoreTabVisible = true;
            IsLoginSucceed = false;

            if (IsStep2Visible)
            {
                IsStep2Visible = false;
                IsStep3Visible = true;
            }
        }

        #endregion
    }
}
