/*
 * Builds the VMware restore tree from backup data on disk and tracks which of its nodes the user
 * has checked. Two tree builders cover two layouts. One turns grouped file entries into address,
 * datacenter, host, VM, datastore and disk nodes, guided by each VM's backup.ini. The other walks
 * the VM subfolders of a backup set and reads backup.ini and viminfo.ini through the profile
 * reader. Both append finished roots to VMWareTreeRestoreData, which the checked-state method
 * scans later, and the helpers mostly catch their own exceptions, so a bad entry leaves a partial
 * tree instead of stopping the load.
 */
using GarviNix;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using System.Linq;
using System.Windows.Input;
using System.Xml.Serialization;
using TreeControls.Tree;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using System.Data.SqlTypes;
using VmwareBackup;

namespace BriveDor.ViewModels.ServerBackup.VMWare
{
    public partial class VMwareRestoreViewModel : BaseViewModel, ITreeModel
    {
        #region Private Variables
        /// <summary>
        /// Gathers the checked selections from every root in VMWareTreeRestoreData and reports
        /// whether there are any. In backup-folder mode it takes VM paths from GetCheckedVmPaths,
        /// one root at a time. Otherwise it splits the text from GetCheckedNodes into lines and
        /// keeps only those starting with "vmdk=", so checked nodes of other kinds don't count.
        /// When nothing is found, it resets the restore UI and, if showpop is true, tells the user
        /// to pick a VM. The value returned is IsAnyVMChecked as set here.
        /// </summary>
        private bool OnRestoreTreeCheckedChanged(bool showpop = false)
        {
            List<string> checkedPaths = new List<string>();
            if (IsRestoreFromBKPFolder)
            {
                for (int i = 0; i < VMWareTreeRestoreData.Count; i++)
                {
                    var checkedNodes = VMWareVirtualMachinesModel.GetCheckedVmPaths(new ObservableCollection<VMWareVirtualMachinesModel>() { VMWareTreeRestoreData[i] }, "");
                    checkedPaths.AddRange(checkedNodes);
                }
            }
            else
            {
                for (int i = 0; i < VMWareTreeRestoreData.Count; i++)
                {
                    string checkedNodes = VMWareVirtualMachinesModel.GetCheckedNodes(VMWareTreeRestoreData[i].Children, false, true);
                    // Splitting on both CR and LF, with empty entries removed, handles CRLF and
                    // bare LF line endings alike.
                    string[] checkedNodesArray = checkedNodes.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var item in checkedNodesArray)
                    {
                        if (item.StartsWith("vmdk="))
                        {
                            checkedPaths.Add(item);
                        }
                    }
                }
            }
            // A new List starts at zero capacity, and AddRange of nothing leaves it there, so this
            // test holds only when no path was collected.
            if (checkedPaths.Capacity <= 0)
            {
                if (showpop)
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("VMWARE_SEL_VM_4_RESTORE"), PopupType.Notification, WindowType.OK);
                }
                IsRestoreProgressTextVisible = false;
                IsRestoreProgressTabVisible = false;
                IsVMWareRestoreButtonEnabled = true;
                IsAnyVMChecked = false;
            }
            else
            {
                IsAnyVMChecked = true;
            }

            return IsAnyVMChecked;

        }
        /// <summary>
        /// Change notification is raised only when the value actually differs.
        /// </summary>
        public bool IsCommonHeaderVisible { get { return _isCommonHeaderVisible; } set { if (_isCommonHeaderVisible != value) { _isCommonHeaderVisible = value; RaisePropertyChanged(nameof(IsCommonHeaderVisible)); } } }
        /// <summary>
        /// There is no equality check, so assigning any non-empty folder rebuilds the tree, even
        /// when it matches the current value. The rebuild runs before the change notification, so
        /// bindings see the new folder only after the tree has been refilled. A null or empty value
        /// is just stored and announced.
        /// </summary>
        public string VMWareBackupSetFolder
        {
            get { return _vMWareBackupSetFolder; }
            set
            {
                _vMWareBackupSetFolder = value;
                if (!string.IsNullOrEmpty(_vMWareBackupSetFolder))
                {
                    if (IsRestoreFromBKPFolder)
                    {
                        FillRestoreVMWareMachinedetailsForBkp();
                    }
                    else
                    {
                        FillRestoreVMWareMachinedetails();
                    }
                }
                RaisePropertyChanged("VMWareBackupSetFolder");
            }
        }
        /// <summary>
        /// Only replacing the collection raises this notification. Adding or removing nodes relies
        /// on the ObservableCollection's own events, and the builders in this class add to whatever
        /// instance is current.
        /// </summary>
        public ObservableCollection<VMWareVirtualMachinesModel> VMWareTreeRestoreData
        {
            get { return _VMWareTreeRestoreData; }
            set
            {
                if (!Object.ReferenceEquals(this._VMWareTreeRestoreData, value))
                {
                    this._VMWareTreeRestoreData = value;
                    RaisePropertyChanged("VMWareTreeRestoreData");
                }
            }
        }
        #endregion

        public ComboBoxItemDeviceID SelectedMachine
        {
            get
            {
                return selectedMachine;
            }
            set
            {
                // A new non-null machine is published to ViewModelService, and the stored
                // "RestoresetData" list is overwritten with an empty list. The tree reload below
                // runs for every change, including a change to null.
                if (!Object.ReferenceEquals(selectedMachine, value))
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
                    RaisePropertyChanged(nameof(SelectedMachine));
                }
            }
        }

        /// <summary>
        /// Reloads the restore tree for the current device. With isFromRefreshcommand true it first
        /// selects the first streaming machine. If that machine differs from the current one, the
        /// SelectedMachine setter re-enters this method with the default argument, so the reload
        /// can run twice. Nothing happens while ViewModelService reports a tree load in progress,
        /// or when the service's list type doesn't match RestoreType after the trash view has been
        /// mapped to the online view.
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

                    if (ViewModelService.Instance.authlistType == RestoreType)
                    {
                        // The lock keeps two reloads from interleaving their task cleanup and tree
                        // rebuild. uiContext.Send blocks until the UI thread has cleared the items
                        // and then run UpdateTreeView, so both steps finish in that order before
                        // the lock is released. Without a uiContext the tree is left as it is.
                        lock (_objectRefresh)
                        {
                            ShowProcesssing(LocalizationUtility.GetLocalizedMessage("MSG_RETRVNG_DATA"), true);
                            ClearAuthListTasks();

                            if (uiContext != null)
                            {
                                uiContext.Send((x) => { _treeList1.ClearItems(); }, null);
                                uiContext.Send((x) => { UpdateTreeView(); }, null);
                            }
                        }
                        // Runs outside the lock, after the rebuild on the UI thread has returned.
                        EvaluateNextButtonEnabledProp();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is only traced, so the caller never sees it.
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.RefreshCommandExecute: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Builds one top-level tree for a group of entries sharing an address key, where each
        /// entry's value is a backslash path to a file inside a VM's backup folder. The root gets
        /// key "ipaddr" and no checkbox, and its children come from the vCenter or ESXi builder.
        /// The root is appended only after that builder returns. Both builders catch their own
        /// errors, so a failure inside them still yields a root holding the children built so far.
        /// </summary>
        private void FillRestoreTreeBkp(IGrouping<string, KeyValuePair<string, string>> ipgroup, bool isVCenter)
        {
            try
            {
                VMWareVirtualMachinesModel rootNode = new VMWareVirtualMachinesModel(ipgroup.Key, string.Empty, string.Empty)
                {
                    key = "ipaddr",
                    IsCheckboxVisible = false
                };

                if (isVCenter)
                {
                    ProcessVCenterStructure(ipgroup, rootNode);
                }
                else
                {
                    ProcessESXiStructure(ipgroup, rootNode);
                }

                VMWareTreeRestoreData.Add(rootNode);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception in FillRestoreTreeExpress :" + ex.Message);
            }
        }

        /// <summary>
        /// Creates datacenter, host and VM levels from the first three backslash segments of each
        /// value. For example, "DC1\hostA\VM1\VM1.vmx" gives datacenter DC1, host hostA and VM VM1,
        /// and every VM group goes to ProcessVMNode. A value with fewer than three segments throws
        /// an index error while grouping. The catch below then ends the whole walk, keeping the
        /// nodes already added.
        /// </summary>
        private void ProcessVCenterStructure(IGrouping<string, KeyValuePair<string, string>> ipgroup, VMWareVirtualMachinesModel rootNode)
        {
            try
            {
                // The split drops empty entries, so the empty-key checks below seldom fire. ToList
                // forces the grouping here rather than inside the loop.
                var datacenterGroups = ipgroup.GroupBy(kvp => kvp.Value.Split(new[] { Separators.Backslash }, StringSplitOptions.RemoveEmptyEntries)[0])
                                              .ToList();

                foreach (var datacenterGroup in datacenterGroups)
                {
                    var datacenterName = datacenterGroup.Key;
                    if (string.IsNullOrEmpty(datacenterName)) continue;

                    var datacenterNode = new VMWareVirtualMachinesModel(datacenterName, string.Empty, string.Empty)
                    {
                        key = "datacenter",
                        IsCheckboxVisible = false
                    };
                    rootNode.Children.Add(datacenterNode);

                    var esxiGroups = datacenterGroup.GroupBy(kvp => kvp.Value.Split(new[] { Separators.Backslash }, StringSplitOptions.RemoveEmptyEntries)[1])
                                                    .ToList();

                    foreach (var esxiGroup in esxiGroups)
                    {
                        var esxiIP = esxiGroup.Key;
                        if (string.IsNullOrEmpty(esxiIP) || esxiIP == "") continue;

                        var esxiNode = new VMWareVirtualMachinesModel(esxiIP, string.Empty, string.Empty)
                        {
                            key = "hostip",
                            IsCheckboxVisible = false
                        };
                        datacenterNode.Children.Add(esxiNode);

                        foreach (var vmGroup in esxiGroup.GroupBy(kvp => kvp.Value.Split(new[] { Separators.Backslash }, StringSplitOptions.RemoveEmptyEntries)[2]))
                        {
                            ProcessVMNode(vmGroup, esxiNode);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception in ProcessVCenterStructure :" + ex.Message);

            }
        }

        // Processes the structure for ESXi backups
        private void ProcessESXiStructure(IGrouping<string, KeyValuePair<string, string>> ipgroup, VMWareVirtualMachinesModel rootNode)
        {
            try
            {
                string rootIP = ipgroup.Key;

                // Grouping VM-level entries by VMName (the folder holding backup.ini)
                var vmGroups = ipgroup.GroupBy(kvp => Path.GetFileName(Path.GetDirectoryName(kvp.Value)))
                                      .ToList();

                // Processing each VM Node individually
                foreach (var vmGroup in vmGroups)
                {
                    // VM nodes hang directly under the address root here, with no datacenter or
                    // host level between them. Grouping is by the name of the folder holding each
                    // file, so "X\VM1\VM1.vmx" falls under VM1.
                    ProcessVMNode(vmGroup, rootNode);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception in ProcessESXiStructure :" + ex.Message);

            }
        }

        /// <summary>
        /// Adds one checkable VM node (key "backupvm") under the given parent. It then fills that
        /// node with datastore and disk nodes from the backup.ini in the folder of the group's
        /// first entry; other entries in the group only decide which VM it is. The node is added
        /// before the file check, so a VM without backup.ini still appears, just with no children.
        /// </summary>
        private void ProcessVMNode(IGrouping<string, KeyValuePair<string, string>> vmGroup, VMWareVirtualMachinesModel parentNode)
        {
            try
            {
                var vmNode = new VMWareVirtualMachinesModel(vmGroup.Key, string.Empty, string.Empty)
                {
                    key = "backupvm",
                    IsCheckboxVisible = true
                };
                parentNode.Children.Add(vmNode);

                var strVMX = vmGroup.First().Value;
                // An empty value leaves strDir empty. Path.Combine then gives plain "backup.ini",
                // which is resolved against the process working directory.
                var strDir = string.IsNullOrEmpty(strVMX) ? string.Empty : Path.GetDirectoryName(strVMX);

                string backupIniPath = Path.Combine(strDir, "backup.ini");
                if (!File.Exists(backupIniPath))
                    return;

                // The "Disks=" line is preferred. The section-based fallback runs only when no
                // such line is found, or when every one of them fails.
                if (!ProcessDisksLine(strDir, vmNode))
                {
                    // Fallback logic if "Disks" line is missing
                    ProcessFallbackLogic(strDir, vmNode);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception in ProcessVMNode :" + ex.Message);

            }
        }
        /// <summary>
        /// Scans backup.ini for the first line that starts, after trimming and ignoring case, with
        /// "Disks=", then parses it, adds its nodes and returns true. If parsing or adding throws,
        /// the error is logged and the scan moves on to later "Disks=" lines. It also returns true
        /// when the line lists no disks or none exist on disk, which leaves the VM with empty
        /// datastore nodes or none at all, and the fallback is skipped.
        /// </summary>
        private bool ProcessDisksLine(string strDir, VMWareVirtualMachinesModel VMNode)
        {
            try
            {
                var backupIniLines = File.ReadAllLines(Path.Combine(strDir, "backup.ini"));

                foreach (var line in backupIniLines)
                {
                    if (line.Trim().StartsWith("Disks=", StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            var datastoreVmdks = ParseDisksLine(line);
                            AddDatastoreNodes(datastoreVmdks, strDir, VMNode);
                            return true;
                        }
                        catch (Exception ex)
                        {
                            ObjUtil.Write_UITrace("Exception in ParseDisksLine :" + ex.Message);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception in ProcessDisksLine :" + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Turns a "Disks=" line into a map from datastore name to disk file names. Control
        /// characters other than CR and LF are removed, the six-character prefix is cut, and the
        /// rest is split at each '['. In each section, the text before ']' is the datastore, and
        /// each later run ending in ".vmdk" is one disk, reduced to its file name. For example,
        /// "Disks=[ds1] VM1/VM1.vmdk,[ds2] VM1/VM1_1.vmdk" gives ds1 to VM1.vmdk and ds2 to
        /// VM1_1.vmdk. Any exception returns an empty map rather than a partial one.
        /// </summary>
        private Dictionary<string, List<string>> ParseDisksLine(string sVmdkLine)
        {
            var datastoreVmdks = new Dictionary<string, List<string>>();

            try
            {
                if (string.IsNullOrWhiteSpace(sVmdkLine))
                    return datastoreVmdks;

                string sVmdkdata = new string(sVmdkLine.Where(c => !char.IsControl(c) || c == '\r' || c == '\n').ToArray());

                // Remove the "Disks=" prefix if it exists
                if (sVmdkdata.StartsWith("Disks=", StringComparison.OrdinalIgnoreCase))
                {
                    sVmdkdata = sVmdkdata.Substring(6).Trim();
                }

                // Split datastore sections
                var datastoreSections = sVmdkdata.Split(new char[] { '[' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var dsSection in datastoreSections)
                {
                    int endIndex = dsSection.IndexOf(']');
                    // A section with no closing bracket is skipped. This also drops any text
                    // before the first '[' that has no ']'.
                    if (endIndex == -1) continue;

                    string datastore = dsSection.Substring(0, endIndex).Trim();
                    string vmdkSection = dsSection.Substring(endIndex + 1).Trim();


                    int searchStart = 0;
                    while (true)
                    {
                        int vmdkEnd = vmdkSection.IndexOf(".vmdk", searchStart, StringComparison.OrdinalIgnoreCase);
                        if (vmdkEnd == -1) break;

                        // Each name runs from searchStart to the end of ".vmdk", which is five
                        // characters, hence the +5. For "VM1/VM1.vmdk," the match at index 7 gives
                        // the 12-character slice "VM1/VM1.vmdk". Separator text in front of a
                        // later name is cut away by GetFileName only when a '/' or '\' comes
                        // before the name.
                        string vmdkFile = Path.GetFileName(vmdkSection.Substring(searchStart, (vmdkEnd - searchStart) + 5).Trim());

                        if (!datastoreVmdks.ContainsKey(datastore))
                            datastoreVmdks[datastore] = new List<string>();

                        // Names are appended without a duplicate check, and a datastore named in
                        // several sections collects all of them in one list. AddDatastoreNodes
                        // skips the repeats.
                        datastoreVmdks[datastore].Add(vmdkFile);
                        searchStart = vmdkEnd + 5;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception in ParseDisksLine :" + ex.Message);
                return new Dictionary<string, List<string>>();
            }

            return datastoreVmdks;
        }


        // Add the datastore and VMDK nodes to the tree
        private void AddDatastoreNodes(Dictionary<string, List<string>> datastoreVmdks, string strDir, VMWareVirtualMachinesModel VMNode)
        {
            try
            {
                var datastoreNodes = new Dictionary<string, VMWareVirtualMachinesModel>();

                foreach (var datastore in datastoreVmdks)
                {
                    var ds = datastore.Key;
                    if (!datastoreNodes.TryGetValue(ds, out var datastoreNode))
                    {
                        datastoreNode = new VMWareVirtualMachinesModel(ds, string.Empty, string.Empty)
                        {
                            key = "datastore",
                            IsCheckboxVisible = false
                        };
                        VMNode.Children.Add(datastoreNode);
                        datastoreNodes[ds] = datastoreNode;
                    }

                    foreach (var vmdkFile in datastore.Value)
                    {
                        // Check if VMDK file exists before adding
                        if (File.Exists(Path.Combine(strDir, ds, vmdkFile)) &&
                            !datastoreNode.Children.Any(c => c.VMName.Equals(vmdkFile, StringComparison.OrdinalIgnoreCase)))
                        {
                            var fileNode = new VMWareVirtualMachinesModel(vmdkFile, string.Empty, string.Empty)
                            {
                                key = "vmdk",
                                IsCheckboxVisible = false
                            };
                            fileNode.Initialize();
                            datastoreNode.Children.Add(fileNode);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception in AddDatastoreNodes :" + ex.Message);

            }
        }
        /// <summary>
        /// Reads disks from backup.ini when no "Disks=" line could be used. The VM name is the last
        /// segment of strDir. Lines are read up to and including that VM's "[name]" header, or to
        /// the end of the file if the header is missing. A disk entry is a line that starts with
        /// '[' but doesn't end with ']', which leaves out section headers. Unlike
        /// AddDatastoreNodes, this path doesn't check that files exist on disk and doesn't
        /// initialize the disk nodes.
        /// </summary>
        private void ProcessFallbackLogic(string strDir, VMWareVirtualMachinesModel VMNode)
        {
            try
            {
                string vmName = strDir.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries).Last();

                var sections = new List<string>();
                using (var reader = new StreamReader(Path.Combine(strDir, "backup.ini")))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        sections.Add(line);
                        if (line.Trim().Equals("[" + vmName + "]", StringComparison.OrdinalIgnoreCase))
                        {
                            break; // Stop reading after finding the target section
                        }
                    }
                }

                base.ObjUtil.Write_Trace($@"{"VMware Restore TreeLoad Fallback 1"}");
                // Process to extract datastore and VMDK details
                var datastoreVmdks = new Dictionary<string, List<string>>();
                foreach (var line in sections)
                {
                    // StartsWith is tested on the untrimmed line, so indented entries are skipped.
                    if (!string.IsNullOrWhiteSpace(line) && line.StartsWith("[") && !line.EndsWith("]"))
                    {
                        int closingBracketIndex = line.IndexOf(']');
                        if (closingBracketIndex != -1)
                        {
                            string datastore = line.Substring(1, closingBracketIndex - 1).Trim();
                            // Only the text before the first '=' after the bracket is the path.
                            // The regex below removes exactly six digits after a hyphen right
                            // before a final ".vmdk". So "[ds1] VM1/VM1-000012.vmdk=..." gives
                            // datastore ds1 and file VM1.vmdk, while "disk-12.vmdk" stays as it
                            // is.
                            string vmdkFile = Path.GetFileName(line.Substring(closingBracketIndex + 1).Trim().Split('=')[0].Trim());

                            // Remove the ID string like "-000012" from the VMDK file name
                            vmdkFile = Regex.Replace(vmdkFile, @"-\d{6}(?=\.vmdk$)", "", RegexOptions.IgnoreCase);

                            if (!datastoreVmdks.ContainsKey(datastore))
                            {
                                datastoreVmdks[datastore] = new List<string>();
                            }

                            datastoreVmdks[datastore].Add(vmdkFile);
                        }
                    }
                }

                // Create the tree structure with datastore nodes and VMDK file nodes
                foreach (var datastore in datastoreVmdks)
                {
                    var datastoreNode = new VMWareVirtualMachinesModel(datastore.Key, string.Empty, string.Empty)
                    {
                        key = "datastore",
                        IsCheckboxVisible = false
                    };
                    VMNode.Children.Add(datastoreNode);


                    // Distinct keeps the first spelling when names differ only in case.
                    foreach (var vmdkFile in datastore.Value.Distinct(StringComparer.OrdinalIgnoreCase))
                    {
                        var fileNode = new VMWareVirtualMachinesModel(vmdkFile, string.Empty, string.Empty)
                        {
                            key = "vmdk",
                            IsCheckboxVisible = false
                        };
                        datastoreNode.Children.Add(fileNode);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception in ProcessFallbackLogic :" + ex.Message);

            }
        }

        /// <summary>
        /// Builds the tree from a backup set laid out as one subfolder per VM, named by a host
        /// token, a space and the VM name. A given sDirPath replaces the configured folder. Hosts
        /// are the first space-separated token of each subfolder holding backup.ini, in first-seen
        /// order. A folder whose name starts with a host becomes a VM node only when its backup.ini
        /// section for that VM has BackupStatus "success", ignoring case. Any exception ends the
        /// fill silently, keeping the hosts already added.
        /// </summary>
        private void FillRestoreTreeEsx(string sDirPath = "", VMWareVirtualMachinesModel datacenternode = null)
        {
            string backupSetFolder = VMWareBackupSetFolder.Trim();
            string iniValue = string.Empty;
            string[] folderNameParts = new string[] { string.Empty };
            List<string> hostIPs = new List<string>();
            string folderName = string.Empty;
            string vmName = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(sDirPath))
                {
                    backupSetFolder = sDirPath;
                }

                string[] vmFolders = Directory.GetDirectories(backupSetFolder, "*", SearchOption.TopDirectoryOnly);
                foreach (string vmFolder in vmFolders)
                {
                    if (!string.IsNullOrEmpty(vmFolder.Trim()) && File.Exists(vmFolder + "\\backup.ini"))
                    {
                        folderName = Path.GetFileName(vmFolder).Trim();
                        if (!string.IsNullOrEmpty(folderName))
                        {
                            folderNameParts = folderName.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        }
                        if (folderNameParts.Length != 0 && !hostIPs.Contains(folderNameParts[0]))
                        {
                            hostIPs.Add(folderNameParts[0]);
                        }
                    }
                }

                foreach (string hostIP in hostIPs)
                {
                    if (string.IsNullOrEmpty(hostIP.Trim()))
                        continue;

                    var hostNode = new VMWareVirtualMachinesModel(hostIP, string.Empty, string.Empty)
                    {
                        key = "ipaddr"
                    };
                    iniValue = string.Empty;
                    ObjUtil.ReadUserProfile(backupSetFolder, "viminfo.ini", hostIP, "backupvm", ref iniValue);

                    foreach (string vmFolder in vmFolders)
                    {
                        folderName = Path.GetFileName(vmFolder).Trim();
                        if (!folderName.StartsWith(hostIP))
                            continue;

                        // For example, the folder "hostA VM1" gives the VM name "VM1". Replace
                        // removes every occurrence of the host text, not only the leading one.
                        vmName = folderName.Replace(hostIP, "").Trim();
                        iniValue = string.Empty;
                        ObjUtil.ReadUserProfile(vmFolder, "backup.ini", vmName, "BackupStatus", ref iniValue);
                        if (string.IsNullOrEmpty(iniValue) || iniValue.Trim().ToLowerInvariant() != "success")
                            continue;

                        var vmNode = new VMWareVirtualMachinesModel(vmName, string.Empty, string.Empty)
                        {
                            key = "backupvm"
                        };
                        iniValue = string.Empty;
                        bool vmdkFound = false;

                        // Disk entries look like "#datastore#folder/disk.vmdk=..."
                        foreach (string iniLine in File.ReadAllLines(vmFolder + "\\backup.ini"))
                        {
                            string line = iniLine.Trim();
                            if (!line.StartsWith("#"))
                                continue;

                            // A line that throws while being reshaped is skipped, and the scan
                            // goes on with the next line.
                            try
                            {
                                // A '#' line with fewer than two '#' or no '=' stops the whole
                                // scan and clears vmdkFound. The fallbacks below then run even if
                                // earlier lines already added disks.
                                if (line.Split('#').Length - 1 < 2)
                                {
                                    vmdkFound = false;
                                    break;
                                }
                                if (line.Split('=').Length - 1 < 1)
                                {
                                    vmdkFound = false;
                                    break;
                                }

                                // Example: "#ds1#VM1/VM1.vmdk=123" becomes
                                // "[ds1#VM1/VM1.vmdk=123", then "[ds1]VM1/VM1.vmdk=123", then
                                // "[ds1]VM1/VM1.vmdk", which is the node's name. The on-disk check
                                // uses the part after the first '/', "VM1.vmdk", inside the VM
                                // folder. Without a '/', IndexOf returns -1 and the whole
                                // bracketed name is checked.
                                line = "[" + line.Substring(1);
                                int hashIndex = line.IndexOf("#");
                                line = line.Remove(hashIndex, 1).Insert(hashIndex, "]");
                                line = line.Substring(0, line.IndexOf("="));
                                string vmdkFileName = line.Substring(line.IndexOf('/') + 1);
                                if (File.Exists(vmFolder + "\\" + vmdkFileName))
                                {
                                    vmdkFound = true;
                                    var vmdkNode = new VMWareVirtualMachinesModel(line, string.Empty, string.Empty)
                                    {
                                        key = "vmdk"
                                    };
                                    vmdkNode.Initialize();
                                    vmNode.IsCheckboxVisible = true;
                                    vmNode.Children.Add(vmdkNode);
                                }
                            }
                            catch
                            {
                            }
                        }

                        if (!vmdkFound)
                        {
                            ObjUtil.Write_Trace("VMware Restore TreeLoad Fallback 1");
                            // Fallback 1 takes a prefix from backup.ini's vmxpath value, up to and
                            // including its first '/'. For example, "[ds1] VM1/VM1.vmx" gives
                            // "[ds1] VM1/". Every .vmdk file in the VM folder is then named with
                            // that prefix; without a '/' the prefix is empty. iniValue was reset
                            // before the disk scan, so the check below reflects only this read.
                            ObjUtil.ReadUserProfile(vmFolder, "backup.ini", vmName, "vmxpath", ref iniValue);
                            if (!string.IsNullOrEmpty(iniValue))
                            {
                                string datastorePrefix = iniValue.Substring(0, iniValue.IndexOf('/') + 1);
                                foreach (string vmdkPath in Directory.GetFiles(vmFolder, "*.vmdk", SearchOption.TopDirectoryOnly))
                                {
                                    string vmdkName = datastorePrefix + Path.GetFileName(vmdkPath).Trim();
                                    var vmdkNode = new VMWareVirtualMachinesModel(vmdkName, string.Empty, string.Empty)
                                    {
                                        key = "vmdk"
                                    };
                                    vmdkNode.Initialize();
                                    vmNode.IsCheckboxVisible = true;
                                    vmNode.Children.Add(vmdkNode);
                                }
                            }
                            else
                            {
                                ObjUtil.Write_Trace("VMware Restore TreeLoad Fallback 2");
                                // Fallback 2 looks up disk names in viminfo.ini in the set folder.
                                // The section name comes from the VM node's full path split at
                                // backslashes: two parts are joined with SeparatorHash, and three
                                // parts become first, tab, second, SeparatorHash, third. Any other
                                // count gives an empty section name. The "vmdk" value is split at
                                // SeparatorHash into one node per name.
                                string[] pathParts = vmNode.GetFullPath().Trim().Split('\\');
                                string sectionName = string.Empty;
                                if (pathParts.Length == 2)
                                {
                                    sectionName = pathParts[0] + SeparatorHash + pathParts[1];
                                }
                                else if (pathParts.Length == 3)
                                {
                                    sectionName = pathParts[0] + "\t" + pathParts[1] + SeparatorHash + pathParts[2];
                                }

                                iniValue = string.Empty;
                                ObjUtil.ReadUserProfile(backupSetFolder, "viminfo.ini", sectionName, "vmdk", ref iniValue);
                                if (!string.IsNullOrEmpty(iniValue))
                                {
                                    foreach (string vmdkName in iniValue.Trim().Split(new[] { SeparatorHash }, StringSplitOptions.RemoveEmptyEntries))
                                    {
                                        var vmdkNode = new VMWareVirtualMachinesModel(vmdkName, string.Empty, string.Empty)
                                        {
                                            key = "vmdk"
                                        };
                                        vmdkNode.Initialize();
                                        vmNode.IsCheckboxVisible = true;
                                        vmNode.Children.Add(vmdkNode);
                                    }
                                }
                            }
                        }

                        // A VM node is added even when no disk was found. Its checkbox is turned
                        // on only by the branches that add a disk.
                        vmNode.Initialize();
                        hostNode.Children.Add(vmNode);
                    }

                    hostNode.Initialize();
                    if (datacenternode != null)
                    {
                        datacenternode.Children.Add(hostNode);
                        datacenternode.Initialize();
                        // Contains stops the same datacenter node from being added to the root
                        // once for each host placed under it.
                        if (!VMWareTreeRestoreData.Contains(datacenternode))
                        {
                            VMWareTreeRestoreData.Add(datacenternode);
                        }
                    }
                    else
                    {
                        VMWareTreeRestoreData.Add(hostNode);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds up a SeparatorHash-separated list of sizes and formats the total with
        /// Util.FormatSizeWithCulture. Commas are removed first, and the suffix must be exactly
        /// "KB", "MB" or "GB", counted as powers of 1024; any other entry adds nothing. For
        /// example, "1,024 KB" and "2 MB" give 1,048,576 + 2,097,152 = 3,145,728 bytes. A number
        /// Convert.ToInt64 rejects, such as in "1.5 GB", returns the last stripped text ("1.5")
        /// instead of a formatted total. A null input returns an empty string.
        /// </summary>
        private string GetProperSize(string strSize)
        {
            string size = string.Empty;
            try
            {
                long sizeInBytes = 0;
                long totalSize = 0;
                foreach (string sizeEntry in strSize.Trim().Split(new[] { SeparatorHash }, StringSplitOptions.RemoveEmptyEntries))
                {
                    sizeInBytes = 0;
                    size = sizeEntry.Replace(",", string.Empty);
                    if (size.EndsWith("KB"))
                    {
                        size = size.Replace("KB", string.Empty).Trim();
                        sizeInBytes = Convert.ToInt64(size) * 1024;
                    }
                    else if (size.EndsWith("MB"))
                    {
                        size = size.Replace("MB", string.Empty).Trim();
                        sizeInBytes = Convert.ToInt64(size) * 1024 * 1024;
                    }
                    else if (size.EndsWith("GB"))
                    {
                        size = size.Replace("GB", string.Empty).Trim();
                        sizeInBytes = Convert.ToInt64(size) * 1024 * 1024 * 1024;
                    }
                    totalSize += sizeInBytes;
                }
                size = Util.FormatSizeWithCulture(totalSize);
            }
            catch (Exception)
            {
            }
            return size;
        }

        /// <summary>
        /// The opened and closed events fire only on a real change. They run after the field is
        /// updated and before the property notification, so handlers already read the new value.
        /// </summary>
        public bool IsSnapshotViewVisible
        {
            get { return isSnapshotViewVisible; }
            set
            {
                if (isSnapshotViewVisible == value)
                    return;
                isSnapshotViewVisible = value;

                // Notify listeners that the snapshot view was opened or closed
                if (value)
                    SnapShotViewOpened?.Invoke();
                else
                    SnapShotViewClosed?.Invoke();

                RaisePropertyChanged(nameof(IsSnapshotViewVisible));
            }
        }

        /// <summary>
        /// Fills EsxiHostRestoreItems with the ESXi hosts the streaming client reports for the
        /// configured vCenter, and selects the first one. The restore button is enabled up front.
        /// If the call returns an empty or null list, the user is notified, the button is disabled,
        /// and the method returns without touching the existing items. An exception from the call
        /// instead gives no popup, keeps the button enabled and empties the items.
        /// </summary>
        public void LoadVcenterHostsForRestore()
        {
            try
            {
                IsVMWareRestoreButtonEnabled = true;

                List<string> Esxihosts = new List<string>();

                try
                {
                    string sErrMsg = string.Empty;
                    var streamingClient = new VmwareStreamingClient();
                    streamingClient.GetVcenterHostList(VMWareIPAdress, VMWareUserName, VMWarePassword, VMWarePort, ref Esxihosts, ref sErrMsg);
                    // The client's error text is traced after every call, whether it is empty or
                    // not.
                    ObjUtil.Write_Trace("GetVcenterHostList error ::" + sErrMsg);
                    if (Esxihosts == null || Esxihosts.Count == 0)
                    {
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_VMWARE_VCENTER_NO_ESXI"), PopupType.Notification, WindowType.OK);
                        base.ObjUtil.Write_Trace($"Error VMW-NULL-01: VcenterHosts returned null. Parameters: IP={VMWareIPAdress}, User={VMWareUserName}, Port={VMWarePort}");
                        IsVMWareRestoreButtonEnabled = false;
                        return;
                    }

                }
                catch (NullReferenceException ex)
                {
                    base.ObjUtil.Write_Trace($"Error VMW-NULL-02: NullReferenceException in VcenterHosts. Message: {ex.Message}, StackTrace: {ex.StackTrace}");
                    Esxihosts = new List<string>();
                }
                catch (Exception ex)
                {
                    base.ObjUtil.Write_Trace($"Error VMW-NULL-03: Exception in VcenterHosts. Message: {ex.Message}, StackTrace: {ex.StackTrace}");
                    Esxihosts = new List<string>();
                }


                if (Esxihosts != null && Esxihosts.Count > 0)
                {

                    EsxiHostRestoreItems = new ObservableCollection<string>(Esxihosts);
                    SelectedEsxiHostForRestore = EsxiHostRestoreItems.FirstOrDefault();
                }
                else
                {
                    EsxiHostRestoreItems = new ObservableCollection<string>();
                }
            }
            catch (Exception)
            {
                // Any failure while replacing the items or setting the selection also ends with an
                // empty list.
                EsxiHostRestoreItems = new ObservableCollection<string>();
            }
        }
    }
}
