/*
 * Backs a drive-picker window for choosing a backup location. The constructor lists local logical
 * drives right away, then hands the mapped network drive roots to a BackgroundWorker, whose
 * progress reports add them to DrivesList. When the worker completes, the earlier selection is
 * restored. The window's tree view also offers network shares. The verify command resolves a typed
 * UNC path into that tree, expanding and focusing it, while OK checks the tree or list selection
 * before raising the close event with true and Cancel raises it with false.
 */
using GarviNix.Utility;
using GarviNix.Wifi;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.FolderSelection;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.Views.Windows.NetworkPathBox;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MessageBoxServices = IDUserControlLib.ViewModels.MessageBoxServices;

namespace BriveDor.ViewModels.Backup
{
    class DriveBrowseViewModel : BaseViewModels.BaseViewModel
    {
        #region variables
        #region "Delegates"
        /// <summary>
        /// Raised with true once OK has settled on a location, and with false from Cancel.
        /// </summary>
        public delegate void DriveBrowseWindowOpenHandler(bool status);
        public event DriveBrowseWindowOpenHandler DriveBrowseWindowCloseReceived;

        /// <summary>
        /// Raised after the verify command appends a new share node under the network root, so
        /// listeners can react to the changed tree.
        /// </summary>
        public delegate void DriveTreeItemModificationHandler();
        public event DriveTreeItemModificationHandler DriveTreeItemModificationReceived;
        #endregion
        /// <summary>
        /// Started by whichever fill method the constructor calls. DoWork reads the network root
        /// list passed as its argument, ProgressChanged adds each built model to DrivesList, and
        /// RunWorkerCompleted restores the selection.
        /// </summary>
        BackgroundWorker bgw_drivesloader;
        public WifiDetails WifiDevice { get; set; }
        /// <summary>
        /// Accumulates the raw roots, such as "Z:\", of the mapped network drives found while
        /// listing drives.
        /// </summary>
        public List<string> NetworkDrivesList { get; set; }
        public RelayCommand OKCommand { get; private set; }
        public RelayCommand CancelCommand { get; private set; }
        private ObservableCollection<DriveBrowseModel> drivesList;
        public ObservableCollection<DriveBrowseModel> DrivesList
        {
            get { return drivesList; }
            set
            {
                drivesList = value;
                RaisePropertyChanged("DrivesList");
            }
        }
        private DriveBrowseModel selectedDrive;
        public DriveBrowseModel SelectedDrive
        {
            get { return selectedDrive; }
            set
            {
                selectedDrive = value;
                RaisePropertyChanged("SelectedDrive");
            }
        }

        /// <summary>
        /// The drive letter passed to the constructor. Selection compares it with each drive path
        /// after trimming trailing ':' and '\' characters, so "D" matches a path of "D:".
        /// </summary>
        string previousSelectedDrive = string.Empty;
        bool wifiDeviceAdded;
        private bool isProgressVisible;
        private int progressValue;
        public string NetworkPath { get; set; }
        public bool IsProgressVisible
        {
            get { return isProgressVisible; }
            set
            {
                isProgressVisible = value;
                // Keeps the entire-machine flag the opposite of progress visibility, so hiding
                // progress also sets IsEntireMachineBackupLocation to true, and showing it sets
                // the flag to false.
                IsEntireMachineBackupLocation = !IsProgressVisible;
                RaisePropertyChanged("IsProgressVisible");
            }
        }
        public int ProgressValue
        {
            get { return progressValue; }
            set
            {
                progressValue = value;
                RaisePropertyChanged("ProgressValue");
            }
        }
        public System.Windows.Window BoundWindow { get; private set; }

        #region Tree view Node model
        private bool isTreeLoading;
        /// <summary>
        /// Mirrors the tree's loading status, pushed through SetTreeLoadingState from the root
        /// node's event that the constructor subscribes to.
        /// </summary>
        public bool IsTreeLoading
        {
            set
            {
                if (value != isTreeLoading)
                {
                    isTreeLoading = value;
                    RaisePropertyChanged("IsTreeLoading");
                }
            }
            get
            {
                return isTreeLoading;
            }
        }

        private bool isEntireMachineBackupLocation;
        public bool IsEntireMachineBackupLocation
        {
            get { return isEntireMachineBackupLocation; }
            set
            {
                // Assigned from the constructor argument, but also rewritten by every
                // IsProgressVisible assignment.
                SetProperty(ref isEntireMachineBackupLocation, value, "IsEntireMachineBackupLocation");
            }
        }

        private MapDriveAuthWindow MapDriveDetails;



        #endregion

        #region Commands
        public RelayCommand VerifyNetworkAccessCommand { get; set; }
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// selectedItem is the drive letter to preselect, and boundWindow must be a
        /// DriveBrowseWindow because its root node's loading event is subscribed. The last flag
        /// switches to the listing that leaves out the system drive.
        /// </summary>
        public DriveBrowseViewModel(string selectedItem, System.Windows.Window boundWindow, bool isEntireMachineBackup = false, bool isShowFixedDrivesExceptOSDrive = false)
        {
            IBCOMMON = "IBCOMMON";
            OKCommand = new RelayCommand((o) => OKCommandExecute(o), (o) => true);
            CancelCommand = new RelayCommand((o) => CancelCommandExecute(o), (o) => true);
            previousSelectedDrive = selectedItem;
            // The worker is wired up before either fill method runs, because both of them start it
            // at their end.
            this.bgw_drivesloader = new BackgroundWorker();
            this.bgw_drivesloader.DoWork += new DoWorkEventHandler(bgw_drivesloader_DoWork);
            this.bgw_drivesloader.WorkerReportsProgress = true;
            this.bgw_drivesloader.ProgressChanged += new ProgressChangedEventHandler(bgw_drivesloader_ProgressChanged);
            this.bgw_drivesloader.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_drivesloader_RunWorkerCompleted);
            (boundWindow as Views.Windows.DriveBrowseWindow).root.TreeLoadingStatusChangedEvent += SetTreeLoadingState;

            DrivesList = new ObservableCollection<DriveBrowseModel>();
            NetworkDrivesList = new List<string>();

            VerifyNetworkAccessCommand = new RelayCommand((o) => VerifyNetworkAccessCommandExecute(o), (o) => true);

            // Set before filling. FillFixedDriveListWithoutOSDrive and the worker's completion
            // handler later set IsProgressVisible to false, which rewrites this flag to true.
            IsEntireMachineBackupLocation = isEntireMachineBackup;
            BoundWindow = boundWindow;
            if (isShowFixedDrivesExceptOSDrive)
            {
                FillFixedDriveListWithoutOSDrive();
            }
            else
            {
                FillDriveList();
            }

            if (DrivesList != null)
            {
                // This early match sees only the local drives added so far; network drives arrive
                // later from the worker, whose completion handler repeats the lookup. For example,
                // the root "D:\" gives the path "D:", which trims to "D" and matches a
                // selectedItem of "D".
                SelectedDrive = DrivesList.FirstOrDefault(s => s.DriveDetail.Path.TrimEnd(Path.DirectorySeparatorChar, ':') == previousSelectedDrive);
            }
        }
        #endregion


        #region Methods


        private void SetTreeLoadingState(bool isLoading)
        {
            IsTreeLoading = isLoading;
        }

        private void VerifyNetworkAccessCommandExecute(object o)
        {
            try
            {

                // Opened modal and topmost; everything below runs only when the dialog reports
                // success through status.
                VerifyNetworkPathWindow window = new VerifyNetworkPathWindow(true, "") { Topmost = true };
                window.ShowDialog();




                if (window.status)
                {
                    var boundWindow = BoundWindow as Views.Windows.DriveBrowseWindow;

                    // Tree work needs the first tree node, used as the network root, to already
                    // have children; otherwise only NetworkPath is updated.
                    if (boundWindow != null && boundWindow.TreeNodes[0].Children.Count > 0)
                    {
                        var networkRootNode = boundWindow.TreeNodes[0];

                        var newDirPath = window.VerifyNetworkPathWindowVM.UNCPath;
                        IPAddress p;
                        string actualPath = null;
                        string hostNameFromUNCPath = ObjUtil.GetHostNameFromUNCPath(newDirPath);
                        // Swaps the host part of the UNC path between forms using ObjUtil lookups:
                        // an IP literal is turned into a host name, and a name into an IP.
                        string convertedHost = IPAddress.TryParse(hostNameFromUNCPath, out p) == true ? ObjUtil.GetHostNameFromIP(p.ToString()) : ObjUtil.DoGetHostIPFromName(hostNameFromUNCPath);
                        // Replaces the host text wherever it occurs in the path, ignoring case, so
                        // the same share is addressed through the other host form.
                        var convertedPath = Regex.Replace(newDirPath, hostNameFromUNCPath, convertedHost, RegexOptions.IgnoreCase);
                        var splits = convertedPath.Trim('\\').Split('\\').ToList();

                        #region Logic For 1. OldPath -> NewPath(Exists), 2. OldPath -> NewPath(Disconnected) 3.OldPath -> NewPath(Not exists)

                        //In case of New IP(hostname): if device exists in tree with new IP, then go by converted(ip to hostname) path else go by input path
                        if (networkRootNode.Children.Any(a => a.FullPath.ToLower().Trim('/') == (@"\\" + splits[0] + @"\" + splits[1]).ToLower()))
                        {
                            // The converted path is used only when a tree child already holds the
                            // same \\host\share in converted form, so the existing node is reused.
                            // Otherwise the path stays as typed.
                            actualPath = convertedPath;
                        }
                        else
                        {
                            actualPath = newDirPath;
                        }

                        #endregion

                        // Splits are recomputed from the chosen path. Index 0 is the host, index 1
                        // the share, and later entries are folders, so the path needs at least a
                        // host and a share.
                        splits = actualPath.Trim('\\').Split('\\').ToList();

                        #region Logic to expand tree with path provided, checks if root node present then expand child node else create child node with name and expand it and focus
                        // The new selected item gets a parent chain of share node then network
                        // root when the path goes below the share. When the path is only
                        // \\host\share, its parent is the network root directly.
                        boundWindow.CustomTree.SelectedTreeItem = new DirectoryNodeViewModel(actualPath, actualPath, DirectoryNodeType.Directory, splits.Count > 2 ? new DirectoryNodeViewModel(@"\\" + splits[0] + @"\" + splits[1], @"\\" + splits[0] + @"\" + splits[1], DirectoryNodeType.Directory, networkRootNode, false) : networkRootNode, false);

                        DirectoryNodeViewModel network = new DirectoryNodeViewModel(@"\\" + splits[0] + @"\" + splits[1], @"\\" + splits[0] + @"\" + splits[1], DirectoryNodeType.Directory, networkRootNode, false);
                        // A share not yet in the tree is appended under the network root and then
                        // selected as the last child, which is the node just added.
                        if (!networkRootNode.Children.Any(a => a.FullPath.ToLower().Trim('/') == (@"\\" + splits[0] + @"\" + splits[1]).ToLower()))
                        {
                            boundWindow.root.AddChildNode(network);
                            boundWindow.CustomTree.SelectedTreeItem = boundWindow.TreeNodes[0].Children[(boundWindow.TreeNodes[0].Children.Count - 1)];
                            DriveTreeItemModificationReceived?.Invoke();
                        }
                        #endregion


                        #region Focus tree item provided

                        var farr = new List<string>();
                        farr.Add(@"\\" + splits[0] + @"\" + splits[1] + "\\");
                        for (int i = 2; i < splits.Count; i++)
                        {
                            farr.Add(splits[i] + "\\");
                        }

                        // Recursive Expand and Focus item provided
                        var rootNode = boundWindow.TreeNodes[0];
                        DirectoryNodeViewModel nr = null;
                        string directoryPath = "";

                        foreach (var arr in farr)
                        {
                            directoryPath = directoryPath + arr;


                            // Each level is matched on full path, with trailing backslashes
                            // dropped and case ignored. The match is expanded if needed and
                            // becomes the parent searched on the next pass.
                            nr = rootNode.Children.Where(a => a.FullPath.ToLower().TrimEnd('\\') == directoryPath.ToLower().TrimEnd('\\')).FirstOrDefault();
                            if (!nr.IsExpanded)
                                nr.IsExpanded = true;

                            rootNode = nr;
                        }
                        // Focus goes to the deepest node reached, which is the last folder of the
                        // path.
                        boundWindow.FocusItem(nr.FullPath);
                        #endregion
                    }
                    // Taken from the dialog view model's static field whenever the dialog
                    // succeeds, even when the tree branch above was skipped.
                    NetworkPath = IDUserControlLib.ViewModels.Folder_Selection.VerifyNetworkPathWindowViewModel.strNewUNC;
                }
            }
            catch (Exception ex)
            {
                // A failure in the dialog or the tree walk is only traced, so the tree can be left
                // partly expanded.
                ObjUtil.Write_UITrace("Error in DriveBrowseViewModel.VerifyNetworkAccessCommandExecute: " + ex.Message);
            }
        }

        private void CancelCommandExecute(object o)
        {
            // Cancel only raises the close event with false and leaves the selection as it is.
            DriveBrowseWindowCloseReceived?.Invoke(false);
        }


        /// <summary>
        /// A tree selection takes priority over the drive list. When a tree item is selected, every
        /// path in that branch returns, so the list check below runs only when no tree item is
        /// selected.
        /// </summary>
        private async void OKCommandExecute(object o)
        {
            try
            {
                var boundWindow = BoundWindow as Views.Windows.DriveBrowseWindow;
                var selecteditem = boundWindow.CustomTree.SelectedTreeItem;
                if (selecteditem != null)
                {
                    // Rejects the network root and its direct children, the \\host\share nodes.
                    // Other tree items go on to the UNC check.
                    if (selecteditem.IsNetworkRoot || selecteditem.Parent.IsNetworkRoot)
                    {
                        MessageBoxServices.BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_BKP_INVALID_LOCATION"), MessageBoxServices.PopupType.INFORMATION, MessageBoxServices.WindowType.OKONLY, false);

                        return;
                    }

                    // A UNC tree item becomes a made-up Network drive whose path is the folder's
                    // full path. The dialog is accepted at once, without the mapped-drive check
                    // below.
                    if (selecteditem != null && selecteditem.FullPath.StartsWith(@"\\"))
                    {
                        SelectedDrive = new DriveBrowseModel();
                        SelectedDrive.DriveName = "Network";
                        SelectedDrive.DriveDetail = new DriveDetails("Network", selecteditem.FullPath, DriveConnectionType.Network);
                        DriveBrowseWindowCloseReceived?.Invoke(true);
                        return;
                    }
                    else
                    {
                        // A tree item whose path is not UNC is refused, with a prompt to pick a
                        // location.
                        MessageBoxServices.BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_BKP_SELECT_LOCATION"), MessageBoxServices.PopupType.INFORMATION, MessageBoxServices.WindowType.OKONLY, false);

                        return;
                    }

                }

                // For a mapped network drive picked from the list, CheckForNetworkDrive is
                // awaited, and a false result keeps the dialog open.
                if ((boundWindow.DataContext as DriveBrowseViewModel).SelectedDrive.DriveDetail.DriveConnectionType == DriveConnectionType.Network)
                {
                    var result = await CheckMapDrive.CheckForNetworkDrive(SelectedDrive.DriveDetail.Path, ObjUtil);
                    if (result == false)
                        return;
                }


                // Local and removable drives, and network drives that pass the check, accept the
                // dialog.
                DriveBrowseWindowCloseReceived?.Invoke(true);
            }
            catch (Exception ex)
            {
                // This catch also handles errors from the awaited check, since an async void
                // method returns no task for a caller to observe.
                ObjUtil.Write_UITrace("Error in DriveBrowseModel.OkButtonEventHandler: " + ex.Message);
            }
        }




        private void bgw_drivesloader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (DrivesList != null)
                {
                    // Repeats the constructor's lookup now that network drives have been added, so
                    // a preselected mapped drive such as "Z" can match.
                    SelectedDrive = DrivesList.FirstOrDefault(s => s.DriveDetail.Path.TrimEnd(Path.DirectorySeparatorChar, ':') == previousSelectedDrive);
                }
                // Hiding progress here also sets IsEntireMachineBackupLocation to true through
                // that property's setter.
                IsProgressVisible = false;

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in DriveBrowseModel.Bgworker Completed: " + ex.Message);
            }
        }

        private void bgw_drivesloader_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // BackgroundWorker raises ProgressChanged on the synchronization context captured
                // by RunWorkerAsync, which lets this handler add to the bound collection. Reports
                // whose state is not a DriveBrowseModel are ignored.
                var drivebrowsmodel = e.UserState as DriveBrowseModel;

                if (drivebrowsmodel != null)
                {
                    DrivesList.Add(drivebrowsmodel);
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in DriveBrowseModel.BgworkerPrgrsChangd: " + ex.Message);
            }
        }

        private void bgw_drivesloader_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The argument is the network root list passed by a fill method; any other
                // argument means the worker sends no reports.
                List<string> ntwklist = e.Argument as List<string>;
                if (ntwklist != null)
                    FillNetworkDriveList(ntwklist);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in DriveBrowseModel.BgworkerDoWork: " + ex.Message);
            }
        }

        private void FillNetworkDriveList(List<string> ntwklist)
        {
            string drivename = "";
            DriveConnectionType driveconnectiontype = DriveConnectionType.Network;


            try
            {
                // Records the connected Wi-Fi details on the worker thread before any entries are
                // built.
                WifiDevice = WifiManager.Instance.GetConnectedWifiDetails();
                foreach (var ntwk in ntwklist)
                {
                    // For example, the root "Z:\" is cut to "Z", giving the label "NetworkDrive
                    // [Z]" and, once backslashes are trimmed, the path "Z:".
                    string ntwkshare = ntwk.Substring(0, ntwk.Length - 2);
                    drivename = "NetworkDrive";
                    DriveInfo ntwkdriveinfo = new DriveInfo(ntwkshare);

                    driveconnectiontype = DriveConnectionType.Network;

                    DriveDetails drivedetail = new DriveDetails(string.Format("{0} [{1}]", drivename, ntwkshare), ntwk.Trim(Path.DirectorySeparatorChar), driveconnectiontype);

                    DriveBrowseModel driveModel = new DriveBrowseModel()
                    {
                        DriveIndex = (int)driveconnectiontype,
                        DriveName = string.Format("{0} [{1}]", drivename, ntwkshare),
                        DriveDetail = drivedetail
                    };
                    // Each model goes through ReportProgress rather than straight into DrivesList,
                    // because this method runs on the worker thread. The percentage passed is
                    // always 0.
                    bgw_drivesloader.ReportProgress(0, driveModel);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in DriveBrowseModel.FillNetworkDriveList: " + ex.Message);
            }
        }

        /// <summary>
        /// Adds local drives at once, in the constructor's call, and defers the network roots to
        /// the worker.
        /// </summary>
        private void FillDriveList(bool isEntireMachineBackupDestination = false)
        {
            DriveDetails drivedetail = null;
            string drivename = "";
            string drivetype = "";
            DriveConnectionType driveconnectiontype = DriveConnectionType.Fixed;
            List<string> networklist = new List<string>();
            try
            {
                #region Fixed drives

                foreach (var driveRoot in Environment.GetLogicalDrives())
                {
                    // Cuts ":\" from a root such as "C:\" to leave the bare letter "C", which is
                    // used both for DriveInfo and for the label.
                    drivename = driveRoot.Substring(0, driveRoot.Length - 2);
                    DriveInfo driveinfo = new DriveInfo(drivename);

                    // Maps the platform drive type to a label and a connection type; CD-ROM drives
                    // get no mapping because they are skipped below.
                    switch (driveinfo.DriveType)
                    {

                        case DriveType.Fixed:
                            drivetype = "Local Disk";
                            driveconnectiontype = DriveConnectionType.Fixed;
                            break;
                        case DriveType.Network:
                            drivetype = "NetworkDrive";
                            driveconnectiontype = DriveConnectionType.Network;
                            break;
                        case DriveType.Removable:
                            drivetype = "RemovableDisk";
                            driveconnectiontype = DriveConnectionType.Removable;
                            break;
                        case DriveType.CDRom:

                            break;
                        default:
                            break;
                    }


                    // Network roots go only to the lists handed to the worker. Every other drive
                    // except CD-ROM becomes a model here.
                    if (driveinfo.DriveType == DriveType.Network)
                    {
                        networklist.Add(driveRoot);
                        NetworkDrivesList.Add(driveRoot);
                    }
                    else if (driveinfo.DriveType != DriveType.CDRom)
                    {
                        // The path is the root without its backslash, for example "E:" for "E:\",
                        // and DriveIndex holds the numeric value of the connection type.
                        drivedetail = new DriveDetails(string.Format("{0} [{1}]", drivetype, drivename), driveRoot.Trim(Path.DirectorySeparatorChar), driveconnectiontype);

                        DriveBrowseModel driveModel = new DriveBrowseModel()
                        {
                            DriveIndex = (int)driveconnectiontype,
                            DriveName = string.Format("{0} [{1}]", drivetype, drivename),
                            DriveDetail = drivedetail
                        };

                        DrivesList.Add(driveModel);
                    }

                }


                #endregion
                // Started even when no network drive was found, so the completion handler still
                // runs and restores the selection.
                bgw_drivesloader.RunWorkerAsync(networklist);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in DriveBrowseModel.FillDriveList: " + ex.Message);
            }
        }


        /// <summary>
        /// Fills the fixed drive list removing os drives.
        /// </summary>
        private void FillFixedDriveListWithoutOSDrive()
        {
            DriveInfo driveinfo;
            DriveDetails drivedetail = null;
            string drivename = "";
            string drivetype = "";
            DriveConnectionType driveconnectiontype = DriveConnectionType.Fixed;
            List<string> networklist = new List<string>();

            try
            {
                // The root of the system directory, for example "C:\", is compared
                // case-insensitively with each logical root in the same "C:\" form to drop the OS
                // drive.
                string systemDrive = Path.GetPathRoot(Environment.SystemDirectory).Trim();

                #region Fixed drives

                foreach (var driveRoot in Environment.GetLogicalDrives())
                {
                    drivename = driveRoot.Substring(0, driveRoot.Length - 2);
                    driveinfo = new DriveInfo(drivename);

                    switch (driveinfo.DriveType)
                    {

                        case DriveType.Fixed:
                            drivetype = "Local Disk";
                            driveconnectiontype = DriveConnectionType.Fixed;
                            break;
                        case DriveType.Network:
                            drivetype = "NetworkDrive";
                            driveconnectiontype = DriveConnectionType.Network;
                            break;
                        case DriveType.Removable:
                            drivetype = "RemovableDisk";
                            driveconnectiontype = DriveConnectionType.Removable;
                            break;
                        case DriveType.CDRom:

                            break;
                        default:
                            break;
                    }


                    // Besides fixed drives, removable drives also pass the filter below, and
                    // mapped network drives are still handed to the worker.
                    if (driveinfo.DriveType == DriveType.Network)
                    {
                        networklist.Add(driveRoot);
                        NetworkDrivesList.Add(driveRoot);
                    }
                    else
                    {

                        if (driveinfo.DriveType != DriveType.CDRom && driveRoot.ToLowerInvariant() != systemDrive.ToLowerInvariant())
                        {
                            drivedetail = new DriveDetails(string.Format("{0} [{1}]", drivetype, drivename), driveRoot.Trim(Path.DirectorySeparatorChar), driveconnectiontype);

                            DriveBrowseModel driveModel = new DriveBrowseModel()
                            {
                                DriveIndex = (int)driveconnectiontype,
                                DriveName = string.Format("{0} [{1}]", drivetype, drivename),
                                DriveDetail = drivedetail
                            };

                            DrivesList.Add(driveModel);
                        }
                    }

                }


                #endregion
                bgw_drivesloader.RunWorkerAsync(networklist);
                // Progress is hidden right after the worker starts, without waiting for it to
                // finish; the completion handler sets it to false again.
                IsProgressVisible = false;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in DriveBrowseModel.FillDriveList: " + ex.Message);
            }
        }
        #endregion
    }
}
