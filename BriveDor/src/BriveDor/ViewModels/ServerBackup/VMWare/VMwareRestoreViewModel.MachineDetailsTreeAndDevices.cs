/*
 * Builds the VMware restore tree from backup-set folders on disk, keeps the tree's loading and
 * sort state, handles the tree list's completion events and loads the device list for the restore
 * header. FillRestoreVMWareMachinedetailsForBkp walks every subfolder, sorts paths into vCenter or
 * ESX layouts by the segments after an "IDVMwareBkp" segment, groups them by IP and hands each
 * group to FillRestoreTreeBkp. FillRestoreVMWareMachinedetails picks separators from viminfo.ini
 * and feeds top-level folders to FillRestoreTreeEsx. UpdateTreeView sets IsTreeLoading to true
 * before repopulating _treeList1, and AuthlistCompleted or TreelistLoaded set it back to false.
 * GetDeviceList sorts devices by nickname and moves the current device to the front, where it is
 * selected.
 */
using GarviNix.Utility;
using BriveDor.ViewModels;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.Restore;
using BriveDor.ViewModels.Utility;
using IDUserControlLib.ViewModels.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BriveDor.ViewModels.ViewModelServices;
using System.IO;
using TreeControls.Tree;
using System.Windows.Controls;
using System.Reflection;
using System.Collections;
using IDUserControlLib.ViewModels.MessageBoxServices;
using System.Net;

namespace BriveDor.ViewModels.ServerBackup.VMWare
{
    public partial class VMwareRestoreViewModel : BaseViewModel, TreeControls.Tree.ITreeModel
    {
        #region Methods
        /// <summary>
        /// Rebuilds VMWareTreeRestoreData from the backup folder. Every nested folder is
        /// classified, collected as (IP, path) pairs and grouped by IP, so one tree entry is built
        /// per vCenter or ESX address however many folders share it.
        /// </summary>
        public void FillRestoreVMWareMachinedetailsForBkp()
        {
            try
            {
                // Recursive listing of every folder below VMWareBackupSetFolder. A missing or
                // unreadable root throws here and ends in the catch below with only a trace.
                string[] allDirs = Directory.GetDirectories(VMWareBackupSetFolder, "*", SearchOption.AllDirectories);

                // Lists of pairs rather than dictionaries, because one IP usually owns many
                // folders; duplicates are merged later by GroupBy.
                List<KeyValuePair<string,string>> vcenterIP_BkpSetPath_Tuples = new List<KeyValuePair<string, string>>();
                List<KeyValuePair<string,string>> ESXIP_BkpSetPath_Tuples = new List<KeyValuePair<string, string>>();


                foreach (string d in allDirs)
                {
                    if (string.IsNullOrWhiteSpace(d))
                        continue;
                    // The backup.ini marker is looked up in the parent of d
                    // (Path.GetDirectoryName), not in d itself. Folders whose parent lacks it are
                    // skipped silently.
                    if (!File.Exists(Path.Combine(Path.GetDirectoryName(d), "backup.ini")))
                        continue;

                    // A path takes this branch when, after the root segment, it has an IP, then a
                    // name that does not parse as an IP, then another IP. Every other path is
                    // tested against the ESX layout.
                    if (IsVCenter(d))
                    {
                        string rootVcenterIP;
                        if (!IsValidVCenterPath(d, out rootVcenterIP))
                        {
                            BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("VMWARE_INALID_DIR_PATH_VCNTR"), PopupType.Info, WindowType.FormSize24NoHeader);
                            continue;
                        }
                        vcenterIP_BkpSetPath_Tuples.Add(new KeyValuePair<string, string>(rootVcenterIP, d));
                    }
                    else
                    {
                        string ip;
                        // A failing folder raises one popup and is skipped, so several bad folders
                        // in one scan each show their own popup.
                        if (!IsValidExsiPath(d, out ip))
                        {
                            BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("VMWARE_INALID_DIR_PATH"), PopupType.Info, WindowType.FormSize24NoHeader);
                            continue;
                        }

                        if (string.IsNullOrEmpty(ip))
                            continue;
                        ESXIP_BkpSetPath_Tuples.Add(new KeyValuePair<string, string>(ip, d));
                        
                    }
                }

                // Cleared only after the scan is complete. vCenter groups are passed to
                // FillRestoreTreeBkp before ESX groups, so they are filled first.
                VMWareTreeRestoreData.Clear();

                //Handle vcenter
                foreach (var grp in vcenterIP_BkpSetPath_Tuples.GroupBy(x => x.Key))
                {
                    // Each group holds every folder that shares one root vCenter IP. The true flag
                    // tells FillRestoreTreeBkp to treat the group as vCenter.
                    FillRestoreTreeBkp(grp, true);
                }


                foreach (var grp in ESXIP_BkpSetPath_Tuples.GroupBy(x => x.Key))
                {
                    // ESX groups are keyed by the host IP taken from the first segment after the
                    // root, and false marks them as ESX.
                    FillRestoreTreeBkp(grp, false);
                }

                // If neither pass added anything, the user gets an informational popup instead of
                // an empty tree.
                if (VMWareTreeRestoreData.Count == 0)
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("VMWARE_SEL_VM_4_RESTORE"), PopupType.Info, WindowType.FormSize24NoHeader);
                }

            }
            catch (Exception ex)
            {
                // Any exception from the scan or the fill ends the method here. The tree may then
                // be partly filled or cleared.
                ObjUtil.Write_UITrace("Exception in FillRestoreVMWareMachinedetailsForExpress :" + ex.Message);
            }
        }

        private bool IsValidVCenterPath(string strDir, out string rootIP)
        {
            rootIP = string.Empty;
            if (string.IsNullOrWhiteSpace(strDir))
                return false;
            var strDirArr = strDir.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            var rootIndex = Array.FindIndex(strDirArr, p => p.Equals("IDVMwareBkp", StringComparison.OrdinalIgnoreCase));
            // Needing at least rootIndex+4 segments guarantees that indexes rootIndex+1 to
            // rootIndex+3 exist before they are read.
            if (rootIndex < 0 || strDirArr.Length < rootIndex + 4)
                return false;

            IPAddress temp;
            if (!IPAddress.TryParse(strDirArr[rootIndex + 1], out temp))
                return false;
            // The middle segment must not parse as an address, which is how IP\name\IP is told
            // apart from other layouts. IPAddress.TryParse also accepts bare numbers such as "5",
            // so a purely numeric name fails this check.
            if (string.IsNullOrWhiteSpace(strDirArr[rootIndex + 2]) || IPAddress.TryParse(strDirArr[rootIndex + 2], out temp))
                return false;
            if (!IPAddress.TryParse(strDirArr[rootIndex + 3], out temp))
                return false;
            rootIP = strDirArr[rootIndex + 1];
            return true;
        }

        /// <summary>
        /// Same test as IsValidVCenterPath with the IP discarded. It is used only to choose the
        /// branch.
        /// </summary>
        private bool IsVCenter(string strDir)
        {
            string ip;
            return IsValidVCenterPath(strDir, out ip);
        }

        private bool IsValidExsiPath(string strDir, out string IP)
        {
            IP = string.Empty;
            if (string.IsNullOrWhiteSpace(strDir))
                return false;
            var strDirArr = strDir.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            var rootIndex = Array.FindIndex(strDirArr, p => p.Equals("IDVMwareBkp", StringComparison.OrdinalIgnoreCase));
            IPAddress temp;
            // The root and length checks come first in the || chain, so short-circuiting keeps the
            // indexed reads inside the array.
            if (rootIndex < 0 || strDirArr.Length != rootIndex+4 ||
                !IPAddress.TryParse(strDirArr[rootIndex+1], out temp) || 
                string.IsNullOrWhiteSpace(strDirArr[rootIndex+2])   || 
                string.IsNullOrWhiteSpace(strDirArr[rootIndex+3])  )
                return false;
            // IP stays empty on every false return, and the caller also skips an empty IP.
            IP = strDirArr[rootIndex + 1];
            return true;
        }

        /// <summary>
        /// Older top-level folder scan. It chooses the separator style, sorts folder names into two
        /// lists depending on whether they hold backup.ini, then builds a datacentre model for each
        /// matching folder and passes it to FillRestoreTreeEsx.
        /// </summary>
        public void FillRestoreVMWareMachinedetails()
        {
            string strvalue = string.Empty;
            // strarr starts as a one-element array, so it is never null. It keeps the split from
            // the last folder that had backup.ini, and the else branch below tests that value
            // rather than the current folder's name.
            string[] strarr = new string[] { string.Empty };
            string strDirname = string.Empty;
            List<string> lstHash = new List<string>();
            List<string> lstHypen = new List<string>();
            // A value of "yes", after trimming and ignoring case, selects the new-power
            // separators. Any other value, including an empty or missing one, falls back to the
            // old ones.
            objUtil.ReadUserProfile(VMWareBackupSetFolder, "viminfo.ini", "New_power", "Backup", ref strvalue);
            if (!string.IsNullOrEmpty(strvalue))
            {
                if (strvalue.Trim().ToLower() == "yes")
                {
                    SeparatorHash = Constants.SEPERATOR_NEW_POWER.ToString();
                    SeparatorHypen = Constants.SEPERATOR_NEW_POWER_HYPEN.ToString();
                }
                else
                {
                    SeparatorHash = Constants.SEPERATOR_OLD_POWER;
                    SeparatorHypen = Constants.SEPERATOR_OLD_POWER_HYPEN;
                }
            }
            else
            {
                SeparatorHash = Constants.SEPERATOR_OLD_POWER;
                SeparatorHypen = Constants.SEPERATOR_OLD_POWER_HYPEN;
            }

            // Only immediate children of the backup folder are scanned here, unlike the recursive
            // scan in FillRestoreVMWareMachinedetailsForBkp.
            string[] allDirs = Directory.GetDirectories(VMWareBackupSetFolder, "*", SearchOption.TopDirectoryOnly);
            foreach (string d in allDirs)
            {
                if (string.IsNullOrEmpty(d.Trim()))
                    continue;
                    // Folders with backup.ini are recorded by their first space-separated token
                    // (for example "host1 vm2" gives "host1"). Folders without it are recorded by
                    // their full name in lstHypen.
                    if (File.Exists(d + "\\backup.ini"))
                    {
                        strDirname = Path.GetFileName(d).Trim();
                        if (!string.IsNullOrEmpty(strDirname))
                        {

                            strarr = strDirname.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        }
                        if (strarr.Length > 0 && !lstHash.Contains(strarr[0]))
                        {
                            lstHash.Add(strarr[0]);
                        }
                        continue;

                    }
                    else
                    {
                        strDirname = Path.GetFileName(d).Trim();
                        if (strarr.Length > 0 && !lstHypen.Contains(strarr[0]))
                        {
                            lstHypen.Add(strDirname);
                        }

                    }
                
            }

            

            VMWareTreeRestoreData.Clear();
            // Each lstHypen name is matched with StartsWith against every top-level folder,
            // including itself. "DC1" therefore matches both "DC1" and "DC10", and each match gets
            // its own datacentre model and fill call.
            foreach (var strdir in lstHypen)
            {
                foreach (string de in allDirs)
                {
                    strDirname = Path.GetFileName(de).Trim();

                    if (strDirname.StartsWith(strdir))
                    { 
                        
                        VMWareVirtualMachinesModel virtualMachinesModelDataCenter = new VMWareVirtualMachinesModel(strdir, string.Empty, string.Empty, "", false);
                        // The model is created with empty details and tagged with the key
                        // "datacentre" before FillRestoreTreeEsx receives it.
                        virtualMachinesModelDataCenter.key = "datacentre";
                        FillRestoreTreeEsx(de, virtualMachinesModelDataCenter);
                    }
                }
                
            }
                // After the loop, one more call with an empty path and a null parent runs
                // unconditionally, even when lstHypen is empty.
                FillRestoreTreeEsx("", null);
            // An informational popup is shown when nothing was added to the tree.
            if (VMWareTreeRestoreData.Count == 0)
            {
                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("VMWARE_SEL_VM_4_RESTORE"), IDUserControlLib.ViewModels.MessageBoxServices.PopupType.Info, WindowType.FormSize24NoHeader);
            }
        }



        /// <summary>
        /// Update Tree View upon Datasource Change
        /// </summary>
        public void UpdateTreeView()
        {
            try
            {
                // Does nothing until the tree list has a root. Loading is switched on first so the
                // header controls are disabled while GetChildren repopulates the tree from the
                // unchecked root.
                var parentNode = _treeList1.Root;
                if (parentNode != null)
                {
                    SetTreeLoading(true);
                    parentNode.IsChecked = false;
                    GetChildren(parentNode, _treeList1, true);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in VMWSCopy.UpdateTreeView: " + ex.Message);
            }
        }
        #region SortAndSetLoadingProperty
        /// <summary>
        /// Raises the change notification only when the value actually changes.
        /// </summary>
        public bool IsAscendingSort
        {
            get { return _isAscendingSort; }
            set
            {
                if (value != IsAscendingSort)
                {
                    _isAscendingSort = value;
                    RaisePropertyChanged("IsAscendingSort");
                }
            }
        }
        /// <summary>
        /// Null or empty values are ignored. Setting the current column again flips IsAscendingSort
        /// instead, so "name" ascending followed by "name" again becomes "name" descending.
        /// </summary>
        public string SortByColumnName
        {
            get { return _sortByColumnName; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;
                if (value != SortByColumnName)
                {
                    _sortByColumnName = value;
                    RaisePropertyChanged("SortByColumnName");
                }
                else
                {
                    IsAscendingSort = !IsAscendingSort;
                }
            }
        }
        #endregion
        /// <summary>
        /// The setter mirrors the inverted value onto the restore header's enabled flag and, for
        /// snapshot trees, onto the snapshot change button, so both stay disabled while the tree
        /// loads.
        /// </summary>
        public bool IsTreeLoading
        {
            get
            {
                return _isTreeLoading;
            }
            set
            {
                if (_isTreeLoading != value)
                {
                    _isTreeLoading = value;
                    RestoreViewModelService.Instance.RestoreVM.RestoreCommonHeaderVM.IsRestoreHeaderEnabled = !(value);
                    if (RestoreType == AuthListType.SnaphotTreeview)
                    {
                        RestoreSnapShotHeaderVM.IsSnapshotChangeButtonEnabled = !(value);
                    }
                    RaisePropertyChanged("IsTreeLoading");
                }
            }
        }

        /// <summary>
        /// When the value is unchanged, the notification is still raised so bindings re-read the
        /// current state.
        /// </summary>
        public void SetTreeLoading(bool loading)
        {
            if (_isTreeLoading != loading)
            {
                IsTreeLoading = loading;
            }
            else
            {
                RaisePropertyChanged("IsTreeLoading");
            }
        }

        /// <summary>
        /// Returns null or empty input unchanged. An unknown column leaves the order as it is. If a
        /// comparer throws, the assignment never happens and the list is returned in its incoming
        /// order.
        /// </summary>
        internal List<TreeDetails> SortTreeDetails(List<TreeDetails> nodeList)
        {
            if (nodeList == null || nodeList.Count == 0)
                return nodeList;
            try
            {
                switch (SortByColumnName)
                {
                    case "name":
                        // Each case builds a new list. Descending order uses the same comparer
                        // with OrderByDescending, so ties keep their relative order in both
                        // directions.
                        nodeList = IsAscendingSort ?
                            nodeList.OrderBy(item => item, new CompareTreeDetailNames()).ToList() :
                            nodeList.OrderByDescending(item => item, new CompareTreeDetailNames()).ToList();
                        break;
                    case "size":
                        nodeList = IsAscendingSort ?
                            nodeList.OrderBy(item => item, new CompareTreeDetailSizes()).ToList() :
                            nodeList.OrderByDescending(item => item, new CompareTreeDetailSizes()).ToList();
                        break;
                    case "date modified":
                        nodeList = IsAscendingSort ?
                            nodeList.OrderBy(item => item, new CompareTreeDetailModifiedDates()).ToList() :
                            nodeList.OrderByDescending(item => item, new CompareTreeDetailModifiedDates()).ToList();
                        break;
                    case "version":
                        nodeList = IsAscendingSort ?
                            nodeList.OrderBy(item => item, new CompareTreeDetailVersions()).ToList() :
                            nodeList.OrderByDescending(item => item, new CompareTreeDetailVersions()).ToList();
                        break;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace($"Error occurred in location : {GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Error : {ex}.");
            }
            return nodeList;
        }

        /// <summary>
        /// The tree is cleared and RestoreType is set before UpdateTreeView, so the IsTreeLoading
        /// setter already sees the snapshot type and disables the snapshot change button during the
        /// reload.
        /// </summary>
        public void ChangeSnapshotDetailsExecute()
        {
            try
            {
                _treeList1.ClearItems();
                RestoreType = AuthListType.SnaphotTreeview;
                UpdateTreeView();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.ChangeSnapshotDetailsExecute: " + ex.Message.ToString());
            }
        }
        #endregion
        #region treelist
        /// <summary>
        /// uiContext.Send clears the items synchronously on the captured UI context, so the caller
        /// does not continue until the tree is empty.
        /// </summary>
        private void Authlist_TreeClearEventRaise()
        {
            uiContext.Send(x => _treeList1.ClearItems(), null);
        }

        /// <summary>
        /// Check if any item is checked in treelist
        /// </summary>
        /// <returns></returns>
        private bool CheckAllItemsSelectedState()
        {
            // Returns true when every non-Device node is checked; both false and null
            // (indeterminate) count as unchecked. An empty tree gives true, and any exception
            // gives false.
            try
            {
                bool isAllItemSelected = true;
                foreach (object item in _treeList1.Items)
                {
                    TreeNode node = item as TreeNode;
                    if (node != null && ((node.IsChecked == false || node.IsChecked == null)))
                    {
                        if (node.Tag.ResType != TreeDetails.ResourceType.Device)
                        {
                            isAllItemSelected = false;
                            break;
                        }
                    }
                }
                return isAllItemSelected;
            }
            catch
            {
                return false;
            }
        }

        #region Events
        /// <summary>
        /// Runs when a tree listing finishes. It decrements subscriptionCount, counts Device nodes,
        /// removes non-Device children of Device nodes except the one named VMWARE_BKP_FOLDER_BKP,
        /// then updates loading, check and watermark state.
        /// </summary>
        private void AuthlistCompleted()
        {
            try
            {
                subscriptionCount--;
                int deviceCount = 0;
                //Remove any other device except selected one for current user;
                foreach (object item in _treeList1.Items)
                {
                    if (((TreeNode)item).Tag.ResType == TreeDetails.ResourceType.Device)
                    {
                        deviceCount++;
                    }
                    else
                    {
                        if (((TreeNode)item)?.Parent?.Tag.ResType == TreeDetails.ResourceType.Device)
                        {
                            if (((TreeNode)item).Tag?.Name != Constants.VMWARE_BKP_FOLDER_BKP)
                            {
                                try
                                {
                                    List<object> itemsToRemove;
                                    // Nodes to drop are gathered into a separate list first, so
                                    // itemsSource is not changed while it is being enumerated. The
                                    // removal itself runs on the application dispatcher thread.
                                    if (_treeList1.ItemsSource is IList itemsSource)
                                    {
                                        itemsToRemove = new List<object>();
                                        foreach (var o in itemsSource)
                                        {
                                            if (o is TreeNode node)
                                                if (node.Tag.ResType != TreeDetails.ResourceType.Device && node.Parent.Tag.ResType == TreeDetails.ResourceType.Device && node.Tag.Name != Constants.VMWARE_BKP_FOLDER_BKP)
                                                    itemsToRemove.Add(node);
                                        }
                                        System.Windows.Application.Current.Dispatcher.Invoke(() => { foreach (var i in itemsToRemove) itemsSource.Remove(i); });
                                    }
                                }
                                catch (Exception ex)
                                {
                                    objUtil.Write_UITrace("Error in VMwareRestoreViewModel.AuthlistCompleted at Removal: " + ex.Message.ToString());
                                }
                            }
                        }
                    }
                }
                // More than one Device node triggers RefreshCommandExecuteDevice(false) to reload
                // the devices.
                if (deviceCount > 1)
                {
                    deviceCount = 0;
                    RefreshCommandExecuteDevice(false);
                }

                IsTreeLoading = false;
                // The null-conditional chain yields null when the tree or its CheckedNodes is
                // missing, and null > 0 evaluates to false.
                bool isItemSelected = _treeList1?.CheckedNodes?.Count > 0;
                IsAnyItemChecked = isItemSelected;
                if (ViewModelService.Instance.authlistType == AuthListType.RestoreTreeview)
                {
                    CheckAllItemsSelectedState();
                    foreach (var checkedItem in _treeList1.Items)
                    {
                        TreeNode node = checkedItem as TreeNode;
                        TreeDetails nodeDetails;
                        if (node.IsChecked == false || node.IsChecked == null)
                            continue;
                        nodeDetails = node.Tag;
                        if (nodeDetails.ResType != TreeDetails.ResourceType.Device)
                        {
                            break;
                        }
                    }
                }

                // The watermark shows only when exactly one item remains, for example a lone
                // device node with no children; with zero or several items it is hidden.
                if (_treeList1.Items.Count == 1)
                {
                    IsWaterMarkVisible = true;
                }
                else
                {
                    IsWaterMarkVisible = false;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in RestoreGridViewModel.AuthlistCompleted: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Also clears the loading state, so header controls are re-enabled once the tree list
        /// reports it has loaded.
        /// </summary>
        private void TreelistLoaded(object sender, EventArgs e)
        {
            IsTreeLoading = false;
        }

        /// <summary>
        /// Raises TreeDataLoaded and then unsubscribes both handlers from _authList, so one
        /// subscription fires at most once. Exceptions are swallowed.
        /// </summary>
        private void OnAuthListCompleted()
        {
            try
            {
                TreeDataLoaded?.Invoke();
                if (_authList != null)
                {
                    _authList.AuthlistCompleted -= OnAuthListCompleted;
                    _authList.SortRestoreTreeItemsEvent -= SortTreeDetails;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Message nodes are leaves and every other TreeDetails is reported as expandable. A parent
        /// that is not a TreeDetails makes the as-cast null, and reading ResType then throws
        /// NullReferenceException.
        /// </summary>
        public virtual bool HasChildren(object parent)
        {
            if ((parent as TreeDetails).ResType == TreeDetails.ResourceType.Message)
                return false;
            return true;
        }

        /// <summary>
        /// Calls ClearAll on _authlist only when it is set.
        /// </summary>
        public void ClearAuthListTasks()
        {
            if (_authlist != null)
                _authlist.ClearAll();
        }
        /// <summary>
        /// Unsubscribes before disposing and then nulls _authList, so repeated calls do nothing.
        /// Errors are swallowed.
        /// </summary>
        public void Cleanup()
        {
            try
            {
                if (_authList != null)
                {
                    _authList.AuthlistCompleted -= OnAuthListCompleted;
                    _authList.SortRestoreTreeItemsEvent -= SortTreeDetails;
                    _authList.Dispose();
                    _authList = null;
                }
            }
            catch (Exception)
            {
            }
        }


        #endregion

        #region device
        /// <summary>
        /// Devices are fetched only for the RestoreTreeview type; any other type gets a new empty
        /// collection.
        /// </summary>
        public async Task<ObservableCollection<ComboBoxItemDeviceID>> GetDeviceList()
        {
            if (RestoreTreeType == AuthListType.RestoreTreeview)
            {
                return await RestorePCDetails();
            }
            return new ObservableCollection<ComboBoxItemDeviceID>();
        }

        public void ShowProcesssing(string message, bool visible)
        {
            RestoreViewModelService.Instance.RestoreMessageEventExecute(message, visible);
        }
        /// <summary>
        /// Loads devices for the header. It sorts them by NickName, publishes the list when
        /// restoreType matches the service's current type, then puts the current device first and
        /// selects it. MachineChangeDueToRefresh is true only while this method assigns the list or
        /// the selection.
        /// </summary>
        public async Task GetDeviceList(AuthListType restoreType, bool isRefresh = false)
        {
            try
            {
                isRefreshClicked = isRefresh;
                AuthListType requiredList = RestoreTreeType;
                if (isRefreshClicked)
                {
                    // The processing message is shown only for refreshes started with isRefresh
                    // set.
                    ShowProcesssing(LocalizationUtility.GetLocalizedMessage("RETRIEVINGDATA"), true);
                }

                RestorePCDetails rst = new RestorePCDetails(requiredList);
                ObservableCollection<ComboBoxItemDeviceID> deviceList = null;
                deviceList = await rst.GetDeviceList();
                // A new collection is built from the sorted sequence, so later Remove and Insert
                // calls do not change the list returned by rst.
                deviceList = new ObservableCollection<ComboBoxItemDeviceID>(deviceList.OrderBy(x => x.NickName));

                if (deviceList.Any())
                {
                    MachineChangeDueToRefresh = true;
                    if (restoreType == ViewModelService.Instance.authlistType)
                    {
                        StreamingRestoreMachineList = deviceList;
                    }
                    MachineChangeDueToRefresh = false;
                    // Example: the sorted list is A, B, C and C is this device. C is removed, gets
                    // thisPC appended to its NickName and is inserted at index 0, giving
                    // "C"+thisPC, A, B with C selected.
                    IEnumerable<ComboBoxItemDeviceID> currentDeviceList = deviceList.Where(x => x.DeviceID == CurrentUserData.DeviceId);
                    if (currentDeviceList.Any())
                    {
                        ComboBoxItemDeviceID itemToRemove = currentDeviceList.FirstOrDefault();
                        deviceList.Remove(itemToRemove);
                        itemToRemove.NickName += thisPC;
                        deviceList.Insert(0, itemToRemove);
                        MachineChangeDueToRefresh = true;
                        restoreCommonHeaderVM.SelectedMachine = currentDeviceList.FirstOrDefault();
                        MachineChangeDueToRefresh = false;
                    }
                    else
                    {
                        if (restoreType == AuthListType.RestoreTreeview)
                        {
                            // When the current device is missing from a restore-tree listing,
                            // nothing happens until bucket creation is complete and a DeviceId
                            // exists. After that, the failure is traced, a RemoteManageStopCommand
                            // is sent and the method returns.
                            if (!ViewModelService.Instance.IsBucketCreationCompleted || string.IsNullOrEmpty(CurrentUserData.DeviceId))
                                return;
                            ObjUtil.Write_UITrace("Device listing failed as no device during refresh");
                            GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.RemoteManageStopCommand(GlobalOp.sUsername, GlobalOp.sprofilename, string.Empty));

                            return;
                        }
                    }
                    // For mobile-only accounts, the first device in the list is selected, which
                    // overrides any selection made just above.
                    if (ObjUtil.CheckforMobileOnlyAcc(CurrentUserData.Username))
                    {
                        MachineChangeDueToRefresh = true;
                        restoreCommonHeaderVM.SelectedMachine = deviceList.FirstOrDefault();
                        MachineChangeDueToRefresh = false;
                    }
                }
                else
                {
                    if (restoreType == AuthListType.RestoreTreeview)
                    {


                        // An empty device list for a restore tree follows the same stop path as a
                        // missing current device.
                        if (!ViewModelService.Instance.IsBucketCreationCompleted || string.IsNullOrEmpty(CurrentUserData.DeviceId))
                            return;
                        ObjUtil.Write_UITrace("Device listing failed as no device during refresh");
                        GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.RemoteManageStopCommand(GlobalOp.sUsername, GlobalOp.sprofilename, string.Empty));
                        return;
                    }
                }

                isRefreshClicked = false;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreCommonHeaderGrid.GetDeviceList: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Change operation type for failure popup
        /// </summary>
        /// <param name="sOperation"></param>
        /// <param name="OpType"></param>
        /// <returns></returns>
        public bool InitializeOpStruct(string sOperation, ref GlobalType.OperationTypes OpType)
        {
            try
            {
                ResetOperationType(ref OpType);
                switch (sOperation.ToLowerInvariant().Trim())
                {
                    case "backup":
                        OpType.backup = true;
                        break;
                    case "restore":
                        OpType.restore = true;
                        break;
                    case "authlist":
                        OpType.authlist = true;
                        break;
                    case "getdevicelist":
                        OpType.getDeviceList = true;
                        break;
                    case "search":
                        OpType.search = true;
                        break;
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion
    }
}
