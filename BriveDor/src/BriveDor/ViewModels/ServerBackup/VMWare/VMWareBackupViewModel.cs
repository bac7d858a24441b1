/*
 * Turns the VM list from an ESXi or vCenter login into a grouped model tree (VMWareTreeBackupData)
 * plus TreeDetails lookups that the TreeList control reads through the ITreeModel callbacks. Ticks
 * move three ways: from the saved backup set into the models, from the control back into the
 * models through SetCheckedItemsEsx and SetCheckedItemsVcenter, and across rebuilds through the
 * session key sets. Search and sort both end in RebuildVMWareTree, which captures ticks and
 * expanded groups before refilling. Saving writes the ticked VMs into a backup set and its
 * metadata file, and TCP progress messages then drive the progress view and an elapsed-time clock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shell;
using GarviNix;
using GarviNix.AdvanceBackup.SQL;
using VMwareBackup = VmwareBackup.VmwareStreamingClient;
using AttributeDetails = Client.Utility.AttributeDetails;
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDor.ViewModels;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.ServerBackup.CommonControls;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.Views.Windows.NetworkPathBox;
using TreeControls.Tree;
using IDUserControlLib.ViewModels.Folder_Selection;
using System.Threading;
using GarviNix.AdvanceBackup;

namespace BriveDor.ViewModels.ServerBackup.VMWare
{
    /// <summary>
    /// View model for the VMware backup screen. It builds the virtual-machine tree for an ESXi host
    /// or a vCenter server, tracks which VMs are ticked across search and sort rebuilds, saves the
    /// selection as a backup set and shows backup progress. It also serves as the ITreeModel that
    /// the TreeList control queries for children and check state.
    /// </summary>
    public class VMwareBackupViewModel : BaseViewModel, ITreeModel
    {
        /// <summary>
        /// Local destination drive for local-only sets. ConfigureLocalCloudbackupControls fills it
        /// from the profile and ConfigureBackupLocation from the destination control, and
        /// VMWareSaveBackupSet writes it back to the profile as VMWARE_LOCALDRIVE. It keeps its
        /// value when the user switches to another destination.
        /// </summary>
        private string selectedLocalDrive;
        /// <summary>
        /// Express destination drive, read from the profile (VMWARE_EXPRESSDRIVE, then
        /// PortableDrive) each time the express option is chosen, and also copied into the
        /// destination control.
        /// </summary>
        private string selectedExpressDrive;
        /// <summary>
        /// The TreeList control handed to the last GetChildren call. Every later read of checked
        /// nodes, the root or expansion goes through this field, so it stays null until the control
        /// has asked for children at least once, and the null-conditional uses below exist for that
        /// early window.
        /// </summary>
        public TreeList _treeList;
        /// <summary>
        /// ESXi tree data: each host group node maps to its VM leaf nodes. GetChildrenEsx rebuilds
        /// it whenever the root is expanded.
        /// </summary>
        private Dictionary<TreeDetails, List<TreeDetails>> parent_children;
        /// <summary>
        /// vCenter tree data, nested as datacenter, then host group node, then VM leaf nodes.
        /// GetChildrenVcenter rebuilds it whenever the root is expanded.
        /// </summary>
        private Dictionary<TreeDetails, Dictionary<TreeDetails, List<TreeDetails>>> parent_children_Vcenter;
        /// <summary>
        /// Credential dialog for a mapped network drive. A new one is created for each save that
        /// needs credentials, and its view model's Result decides whether the save goes on.
        /// </summary>
        MapDriveAuthWindow MapDriveDetails;
        /// <summary>
        /// Set true when the ESXi Root node is expanded and the host groups are built, and set
        /// false just before the ESXi tree is handed back to the view for a rebuild.
        /// </summary>
        bool TreeLoaded = false;
        /// <summary>
        /// Set true once a login response has been applied, on the async login path only after
        /// success, on the TCP path after success or failure.
        /// </summary>
        bool VMWareMachinesLoaded = false;
        /// <summary>
        /// Becomes true after the TCP handler has processed a VDDK download response, which on
        /// success includes the two-second sleep in HandleVDDKDownloadResponse.
        /// </summary>
        private bool bVDDKDownloadRespReceived = false;
        /// <summary>
        /// Decides whether the one-second timer tick writes the elapsed-time label. The progress
        /// handlers set it true for dedup-finished messages and when the current backup set name
        /// ends in [local] or [express], and false otherwise.
        /// </summary>
        bool islocalprogress = false;
        /// <summary>
        /// Scratch value for the drive read from the profile by the local and express destination
        /// handlers. Each handler empties it before reading, so a value left from the other
        /// destination cannot leak through.
        /// </summary>
        private string sDrive = string.Empty;
        /// <summary>
        /// Lock object for the double check around the one-time login error popup.
        /// </summary>
        private object _object = new object();
        /// <summary>
        /// Profile file name taken from the resource dictionary. The progress handlers read
        /// ExchangeCurrBackupSetName, AppProfileUser and PAUSEBACKUP_SCH from this file.
        /// </summary>
        string IBWININI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
        /// <summary>
        /// Set when a progress message flagged IsCached is applied to the view.
        /// </summary>
        bool bcachedresponserecieved = false;
        /// <summary>
        /// Latched true by CheckBackupPauseFromTray when either pause flag reads 1. Nothing in this
        /// class sets it back to false, and while it is true the VMware phase adds the disk-image
        /// elapsed time to the clock's start offset.
        /// </summary>
        bool bPauseBackup = false;
        /// <summary>
        /// Last progress response flagged IsCached. Cleared when a backup result or a completion
        /// message arrives.
        /// </summary>
        ProgressResponse cachedresponse = null;
        /// <summary>
        /// The full VM list from the last successful login. VMWareVirtualMachines holds the subset
        /// that matches the current search, so this list must not be overwritten by a search. The
        /// reset command sets it to null, which disables searching until the next login.
        /// </summary>
        private List<VMwareBackup.VirtualMachineInfo> VMWareVirtualMachinesAll = null;
        private SynchronizationContext uiContext;
        /// <summary>
        /// Raised after a fill method has rebuilt the model tree so that the view can rebuild the
        /// TreeList from it. FixupGroupCheckStates reads _treeList.Root straight after raising it,
        /// so it only sees the new nodes if the handler has built them before returning.
        /// </summary>
        public event AddChildrenToTreeViewHandler AddChildrenToTreeView;
        public delegate void AddChildrenToTreeViewHandler();
        /// <summary>
        /// Raised with the cleared password when login details are reset, so the view can empty its
        /// PasswordBox, whose Password property cannot be data-bound in WPF.
        /// </summary>
        public event UpdateVMWarePasswordHandler UpdateVMWarePassword;
        public delegate void UpdateVMWarePasswordHandler(string val);
        /// <summary>
        /// Drives BackupElapsed_Timer_Elapsed once a second. The progress handlers start it when a
        /// phase begins or when the server's elapsed time seeds the clock, and pause and completion
        /// stop it.
        /// </summary>
        public System.Timers.Timer backupElapsed_Timer;
        /// <summary>
        /// Measures local time since the current progress phase was seeded. Its value is added to
        /// StartMillisecond to form the elapsed-time label, and a resume continues it without a
        /// reset.
        /// </summary>
        public Stopwatch backupElapsed_Stopwatch;
        /// <summary>
        /// Elapsed milliseconds already reported by the server at the moment the local stopwatch
        /// starts. It is zero after a phase reset and holds the parsed telapse value, possibly plus
        /// disk-image time, otherwise.
        /// </summary>
        public long StartMillisecond;
        /// <summary>
        /// Backing field for the model tree. For ESXi the top level is host groups with VM leaves;
        /// for vCenter it is datacenters, then host groups, then VMs. The save code indexes into it
        /// at exactly those depths.
        /// </summary>
        private ObservableCollection<VMWareVirtualMachinesModel> _VMWareTreeBackupData;
        /// <summary>
        /// Login details keyed by the trimmed server address. SaveVMWareLoginDetails writes one
        /// credential line per entry, so it holds only servers saved through this instance, with
        /// the latest details for each.
        /// </summary>
        private Dictionary<string, VMWareViewModel.VMLoginDetails> VMWareDictLoginDetails = new Dictionary<string, VMWareViewModel.VMLoginDetails>();
        /// <summary>
        /// Output of UpdateDictionaryEsx. Each call clears it and leaves at most one entry, the
        /// address or host name it was given, mapped to that host's VM detail list in the current
        /// sort order.
        /// </summary>
        private Dictionary<string, List<VMWareViewModel.VMWareVirtualMachineDetails>> VMwDictEsx = new Dictionary<string, List<VMWareViewModel.VMWareVirtualMachineDetails>>();
        /// <summary>
        /// Datacenter name to the VMs in it. Rebuilt from scratch by both vCenter fill paths before
        /// the datacenter loop runs.
        /// </summary>
        private Dictionary<string, List<VMwareBackup.VirtualMachineInfo>> VMwDictDataCenter = new Dictionary<string, List<VMwareBackup.VirtualMachineInfo>>();
        /// <summary>
        /// Host name to its VMs inside the datacenter currently being built. It is cleared at the
        /// start of each datacenter, so hosts never mix across datacenters.
        /// </summary>
        private Dictionary<string, List<VMwareBackup.VirtualMachineInfo>> VMwDictVCenter = new Dictionary<string, List<VMwareBackup.VirtualMachineInfo>>();
        /// <summary>
        /// True while the local destination is chosen. It adds the [Local] suffix to every backup
        /// set name, so ticks, saves and scheduling for local backups use a different set from
        /// online and express.
        /// </summary>
        private bool _vMWareLocalBackupOnly = false;
        /// <summary>
        /// Folder chosen with the folder browser. It is required when the destination is not online
        /// and is written as BackupPath in the set metadata for online non-dedup users and for
        /// local-only sets.
        /// </summary>
        private string _vMWareTempPath = string.Empty;
        private string loginButtonContent = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN");
        private bool _isLeftGridVisible = true;
        /// <summary>
        /// Online destination flag. Its setter also recalculates IsDedupServerUser, which drives
        /// the BackupPath rule in the metadata file.
        /// </summary>
        private bool _isOnlineCloudBackup = true;
        private bool isProgressTabVisible = false;
        private bool isFullScreenExpand;
        /// <summary>
        /// Initialized true and not changed in this class. Combined with an online backup it
        /// selects the single-phase progress display and the VMware progress header.
        /// </summary>
        public bool IsDedupUser = true;
        private bool _isDedupServerUser;
        /// <summary>
        /// Mirrors VMwarehostType for binding: set true after an ESXi login and false after a
        /// vCenter login.
        /// </summary>
        private bool _isVMWareEsxLogin;

        // Search and sort support
        private string vMWareSearchText = string.Empty;
        /// <summary>
        /// Empty means the VMs keep the order the server returned. Otherwise SortVirtualMachineList
        /// reads Type or Size, and any other value sorts by name.
        /// </summary>
        private string sortByColumnName = string.Empty;
        /// <summary>
        /// Direction for the current sort column. It is reset to true whenever the column changes
        /// or sorting is cleared.
        /// </summary>
        private bool isAscendingSort = true;

        //  Selected VM count & session checked keys 
        private int selectedVMCount;
        /// <summary>
        /// Keys of VMs ticked in this session, in the TreeDetails.FullPath format. They keep ticks
        /// alive while a search filter hides those VMs. A key must never be in this set and in
        /// SessionUncheckedVMKeys at the same time; CollectCheckedVMKeys keeps the two sets
        /// exclusive.
        /// </summary>
        private HashSet<string> SessionCheckedVMKeys = new HashSet<string>();
        /// <summary>
        /// Keys of VMs the user unticked in this session. A key here overrides a tick read from the
        /// saved backup set, so an untick survives a tree rebuild.
        /// </summary>
        private HashSet<string> SessionUncheckedVMKeys = new HashSet<string>();

        // No-VMs watermark
        private bool _isNoVMsWatermarkVisible;
        private string _noVMsWatermarkText;
        /// <summary>
        /// Items whose validity feeds IsFormValid. SelectedVMs_CollectionChanged attaches to each
        /// added item's PropertyChanged and detaches from removed ones, so IsFormValid is re-raised
        /// when an item's IsValid changes.
        /// </summary>
        public ObservableCollection<VMDisplayModel> SelectedVMs { get; set; } = new ObservableCollection<VMDisplayModel>();
        /// <summary>
        /// Destination control view model, stored by the online-option handler.
        /// VMwareConnectSuccess uses it after a login to select the option that matches
        /// CurrentOnlineLocalCloudDriveSelection.
        /// </summary>
        public BriveDor.ViewModels.ServerBackup.CommonControls.OnlineLocalCloudDriveSelectionViewModel OnlineLocalCloudDriveSelectionVM { get; set; }

        public event Action<bool> ChangeLeftGridSize;

        public ServerBackupProgressViewModel VmwareBackupProgressInstance { get; set; }

        /// <summary>
        /// Chooses between the ESXi and vCenter code paths throughout this class. It is set from
        /// the server type in the login result; while it is Unknown, GetChildren takes the vCenter
        /// path and the save collects no VMs.
        /// </summary>
        public GarviNix.Utility.Util.VMwareHostType VMwarehostType { get; set; }

        /// <summary>
        /// The list the tree is built from: either the full login list or the subset filtered by
        /// SearchAndBuildTree. When no search is active it is the same instance as
        /// VMWareVirtualMachinesAll.
        /// </summary>
        public List<VMwareBackup.VirtualMachineInfo> VMWareVirtualMachines { get; set; }

        /// <summary>
        /// Server version from the login result, written as the last VMVersion line of the set
        /// metadata and to the profile as VMwareVersion.
        /// </summary>
        public string VMVersion { get; set; }

        /// <summary>
        /// Holds Express, Local or Online. Progress messages set it from the backup set name or
        /// message index, completion sets it back to Online, and it chooses both the progress
        /// header and the destination option selected after a login.
        /// </summary>
        public string CurrentOnlineLocalCloudDriveSelection { get; set; }

        /// <summary>
        /// Value shown on the progress bar while the percentage is hidden. It is set to 0 at
        /// construction and when a backup completes.
        /// </summary>
        public int DummyProgressValue { get; set; }

        /// <summary>
        /// Every exception in setup is swallowed. If setup fails part way, later commands may be
        /// null.
        /// </summary>
        public VMwareBackupViewModel()
        {
            try
            {
                // Created first, because UpdateSelectedVMCount, the fill methods and the vCenter
                // expand path all read this collection without a null check.
                VMWareTreeBackupData = new ObservableCollection<VMWareVirtualMachinesModel>();
                VMWareLocalBackupOnly = false;
                // Must exist before IsProgressTabVisible is set a few lines below, because that
                // setter calls ProgressReset on this instance when the value is false.
                VmwareBackupProgressInstance = new ServerBackupProgressViewModel();
                parent_children = new Dictionary<TreeDetails, List<TreeDetails>>();
                parent_children_Vcenter = new Dictionary<TreeDetails, Dictionary<TreeDetails, List<TreeDetails>>>();
                this.IsProgressTabVisible = false;
                DummyProgressValue = 0;
                // Created before the timer is wired, since the timer handler reads its
                // ElapsedMilliseconds.
                backupElapsed_Stopwatch = new Stopwatch();
                // One-second tick that refreshes the elapsed-time label. System.Timers.Timer fires
                // on a thread-pool thread, not on the UI thread.
                backupElapsed_Timer = new System.Timers.Timer();
                backupElapsed_Timer.Interval = 1000;
                backupElapsed_Timer.Elapsed += new ElapsedEventHandler(BackupElapsed_Timer_Elapsed);
                // Every command reports that it can always execute; the handlers do their own
                // checks and return early when there is nothing to work on.
                VMWareScheduleNowCommand = new RelayCommand(o => VMWareScheduleNowCommandExecute(o),
                    o => { return true; });
                VMWareResetLoginDetailsCommand = new RelayCommand(o => VMWareResetLoginDetailsCommandExecute(o),
                    o => { return true; });
                VMWareSearchCommand = new RelayCommand(o => VMWareSearchCommandExecute(o), o => { return true; });
                SortColumnCommand = new RelayCommand(o => SortColumnCommandExecute(o), o => { return true; });
                TempPathFileBrowserCommand = new RelayCommand(o => TempPathFileBrowserCommandExecute(o), o => { return true; });
                PasswordChangedCommand = new RelayCommand(o => PasswordChangedCommandExecute(o), o => { return true; });
                // Keeps IsFormValid in step with SelectedVMs as items come and go.
                SelectedVMs.CollectionChanged += SelectedVMs_CollectionChanged;
                isVMWareBackupProgressSubScribed = false;
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Replacing the collection raises change notification, but the fill methods clear and
        /// refill the same instance, so the view only sees those changes through the collection
        /// itself.
        /// </summary>
        public ObservableCollection<VMWareVirtualMachinesModel> VMWareTreeBackupData
        {
            get { return _VMWareTreeBackupData; }
            set
            {
                if (_VMWareTreeBackupData != value)
                {
                    _VMWareTreeBackupData = value;
                    RaisePropertyChanged("VMWareTreeBackupData");
                }
            }
        }

        #region Properties

        public bool VMWareLocalBackupOnly
        {
            get { return _vMWareLocalBackupOnly; }
            set
            {
                if (_vMWareLocalBackupOnly != value)
                {
                    _vMWareLocalBackupOnly = value;
                    RaisePropertyChanged("VMWareLocalBackupOnly");
                }
            }
        }

        public string VMWareTempPath
        {
            get { return _vMWareTempPath; }
            set
            {
                if (_vMWareTempPath != value)
                {
                    _vMWareTempPath = value;
                    RaisePropertyChanged("VMWareTempPath");
                }
            }
        }

        public bool isVMWareBackupProgressSubScribed { get; set; }

        public string LoginButtonContent
        {
            get { return loginButtonContent; }
            set
            {
                if (loginButtonContent != value)
                {
                    loginButtonContent = value;
                    RaisePropertyChanged("LoginButtonContent");
                }
            }
        }

        /// <summary>
        /// Hiding the progress tab also resets the progress view, so setting this to false
        /// mid-backup clears the displayed values.
        /// </summary>
        public bool IsProgressTabVisible
        {
            get { return isProgressTabVisible; }
            set
            {
                // The value is stored and change notification raised even when it is unchanged.
                // The timer tick sets it true every second while the clock runs.
                this.isProgressTabVisible = value;
                if (!value)
                {
                    this.VmwareBackupProgressInstance.ProgressReset(true);
                }
                this.RaisePropertyChanged("IsProgressTabVisible");
            }
        }

        public bool IsLeftGridVisible
        {
            get { return _isLeftGridVisible; }
            set
            {
                SetProperty(ref _isLeftGridVisible, value, "IsLeftGridVisible");
            }
        }

        /// <summary>
        /// Full-screen mode hides the left grid. ChangeLeftGridSize receives true when the grid is
        /// hidden.
        /// </summary>
        public bool IsFullScreenExpand
        {
            get { return isFullScreenExpand; }
            set
            {
                isFullScreenExpand = value;
                RaisePropertyChanged("IsFullScreenExpand");
                IsLeftGridVisible = !isFullScreenExpand;
                if (!IsLeftGridVisible)
                    ChangeLeftGridSize?.Invoke(true);
                else
                    ChangeLeftGridSize?.Invoke(false);
            }
        }

        /// <summary>
        /// The dedup-server flag can only be true for online backups, so it is recalculated every
        /// time this property is set.
        /// </summary>
        public bool IsOnlineCloudBackup
        {
            get { return _isOnlineCloudBackup; }
            set
            {
                _isOnlineCloudBackup = value;
                // Because the dedup check uses the current user name, changing the user without
                // setting this property again leaves the old result in place.
                IsDedupServerUser = value && UtilDedup.Instance.IsDedupServerUser(CurrentUserData.Username);
                RaisePropertyChanged("IsOnlineCloudBackup");
            }
        }

        public bool IsDedupServerUser
        {
            get { return _isDedupServerUser; }
            set
            {
                if (_isDedupServerUser != value)
                {
                    _isDedupServerUser = value;
                    RaisePropertyChanged("IsDedupServerUser");
                }
            }
        }

        public bool IsVMWareEsxLogin
        {
            get { return _isVMWareEsxLogin; }
            set
            {
                if (_isVMWareEsxLogin != value)
                {
                    _isVMWareEsxLogin = value;
                    RaisePropertyChanged("IsVMWareEsxLogin");
                }
            }
        }

        public RelayCommand SelectBackupLocationCommand { get; set; }

        public RelayCommand VMWareScheduleNowCommand { get; set; }

        public RelayCommand VMWareResetLoginDetailsCommand { get; set; }

        public RelayCommand TempPathFileBrowserCommand { get; set; }

        public RelayCommand PasswordChangedCommand { get; set; }

        public RelayCommand VMWareSearchCommand { get; set; }

        public RelayCommand SortColumnCommand { get; set; }

        /// <summary>
        /// Setting the text only stores it; filtering runs when VMWareSearchCommand executes.
        /// Several checks in this class treat any non-empty text as an active search, even before
        /// the command has run.
        /// </summary>
        public string VMWareSearchText
        {
            get { return vMWareSearchText; }
            set
            {
                if (vMWareSearchText != value)
                {
                    vMWareSearchText = value;
                    RaisePropertyChanged("VMWareSearchText");
                }
            }
        }

        public string SortByColumnName
        {
            get { return sortByColumnName; }
            set
            {
                if (sortByColumnName != value)
                {
                    sortByColumnName = value;
                    RaisePropertyChanged("SortByColumnName");
                }
            }
        }

        public bool IsAscendingSort
        {
            get { return isAscendingSort; }
            set
            {
                if (isAscendingSort != value)
                {
                    isAscendingSort = value;
                    RaisePropertyChanged("IsAscendingSort");
                }
            }
        }

        /// <summary>
        /// Current number of checked VMs in the tree (recalculated after search/tick/filter changes).
        /// </summary>
        public int SelectedVMCount
        {
            // UpdateSelectedVMCount is the only place that computes it; logins and resets set it
            // straight to 0.
            get { return selectedVMCount; }
            set
            {
                if (selectedVMCount != value)
                {
                    selectedVMCount = value;
                    RaisePropertyChanged("SelectedVMCount");
                }
            }
        }

        /// <summary>
        /// Shown after a successful login that returned no VMs, and hidden when a login fails.
        /// </summary>
        public bool IsNoVMsWatermarkVisible
        {
            get { return _isNoVMsWatermarkVisible; }
            set
            {
                if (_isNoVMsWatermarkVisible != value)
                {
                    _isNoVMsWatermarkVisible = value;
                    RaisePropertyChanged("IsNoVMsWatermarkVisible");
                }
            }
        }

        /// <summary>
        /// Set to the localized LBL_NOITEM text on each successful login.
        /// </summary>
        public string NoVMsWatermarkText
        {
            get { return _noVMsWatermarkText; }
            set
            {
                if (_noVMsWatermarkText != value)
                {
                    _noVMsWatermarkText = value;
                    RaisePropertyChanged("NoVMsWatermarkText");
                }
            }
        }

        #endregion

        /// <summary>
        /// Recalculates the checked-VM count from the currently-loaded tree.
        /// Called after backup save, session retrieval, search, or any tick change.
        /// Counts only ticked leaf VMs.  While a search is active, also includes VMs
        /// that were ticked earlier in this session but are currently hidden by the
        /// search filter (tracked in SessionCheckedVMKeys).
        /// </summary>
        private void UpdateSelectedVMCount()
        {
            // Any exception is only traced, and the count keeps its previous value.
            try
            {
                // An empty model tree covers both the time before a login and a login that
                // returned no VMs.
                if (VMWareTreeBackupData == null || VMWareTreeBackupData.Count == 0)
                {
                    SelectedVMCount = 0;
                    return;
                }

                // Refresh the models' checked state from the visible tree before counting.
                if (VMwarehostType == GarviNix.Utility.Util.VMwareHostType.Esx)
                    SetCheckedItemsEsx();
                else
                    SetCheckedItemsVcenter();

                // Count ticked leaves that are currently visible in VMWareTreeBackupData
                int visibleCount = CountCheckedLeafVMs(VMWareTreeBackupData);

                // When searching: VMs ticked earlier in this session but hidden by the filter
                // are not visited by the loop, so count SessionCheckedVMKeys entries that are
                // NOT present in the current visible tree.
                if (!string.IsNullOrEmpty(VMWareSearchText))
                {
                    // Example: three VMs ticked, then a search hides two of them while the visible
                    // one stays ticked. visibleCount is 1, the two hidden keys are in
                    // SessionCheckedVMKeys but not in visibleKeys, so the count is 1 + 2 = 3.
                    HashSet<string> visibleKeys = new HashSet<string>();
                    CollectVisibleLeafKeys(VMWareTreeBackupData, string.Empty, visibleKeys);
                    // Visible keys are left out here because the visible count already reflects
                    // their current tick, whether it is on or off.
                    int hiddenCheckedCount = SessionCheckedVMKeys.Count(key => !visibleKeys.Contains(key));
                    SelectedVMCount = visibleCount + hiddenCheckedCount;
                }
                else
                {
                    SelectedVMCount = visibleCount;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in UpdateSelectedVMCount: " + ex.Message);
            }
        }

        /// <summary>
        /// Recursive count of ticked nodes that have no children. A group with an empty Children
        /// list counts as a leaf, so the vCenter host placeholder with no VMs is counted when it is
        /// ticked.
        /// </summary>
        private int CountCheckedLeafVMs(IEnumerable<VMWareVirtualMachinesModel> nodes)
        {
            int count = 0;
            foreach (var node in nodes)
            {
                if (node.Children != null && node.Children.Count > 0)
                {
                    count += CountCheckedLeafVMs(node.Children);
                }
                else if (node.IsChecked)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Collects composite keys for all leaf VM nodes currently present in the visible tree.
        /// Key format: Esx → "{VMName}{VMSize}{VMXPath}"
        ///             Vcenter → "{Datacenter}{Host}{VMName}" (VM-count suffixes stripped)
        /// </summary>
        private void CollectVisibleLeafKeys(IEnumerable<VMWareVirtualMachinesModel> nodes, string ancestorPrefix, HashSet<string> keys)
        {
            // Walks the model tree, not the control, so the keys follow the same formats that
            // GetChildrenEsx and GetChildrenVcenter put into TreeDetails.FullPath.
            foreach (var node in nodes)
            {
                if (node.Children != null && node.Children.Count > 0)
                {
                    // Group node: strip count suffix added by FillVMBkpTreeList for Vcenter
                    string childPrefix = VMwarehostType == GarviNix.Utility.Util.VMwareHostType.Esx
                        ? string.Empty
                        : ancestorPrefix + StripVMCountSuffix(node.VMName);
                    // ESXi passes an empty prefix down because its leaf keys do not include the
                    // host; vCenter builds datacenter plus stripped host as the prefix.
                    CollectVisibleLeafKeys(node.Children, childPrefix, keys);
                }
                else
                {
                    string key = VMwarehostType == GarviNix.Utility.Util.VMwareHostType.Esx
                        ? node.VMName + node.VMSize + node.VMXPath
                        : ancestorPrefix + node.VMName;
                    keys.Add(key);
                }
            }
        }

        /// <summary>
        /// Cuts the text at the first " (". Example: "host1 (3 VMs)" gives "host1". A name that
        /// itself contains " (" is cut at that point too. Null and empty input come back unchanged.
        /// </summary>
        private static string StripVMCountSuffix(string ipDisplayName)
        {
            if (string.IsNullOrEmpty(ipDisplayName)) return ipDisplayName;
            int idx = ipDisplayName.IndexOf(" (", StringComparison.Ordinal);
            return idx >= 0 ? ipDisplayName.Substring(0, idx) : ipDisplayName;
        }

        /// <summary>
        /// Get cheked item from the tree
        /// </summary>
        /// <param name="currentItem"></param>
        /// <param name="treeList"></param>
        public void GetCheckedItem(TreeNode currentItem, TreeList treeList)
        {
            // Update the count of ticked VMs for the toolbar display
            UpdateSelectedVMCount();
        }

        /// <summary>
        /// Callback from the TreeList control when a node needs its children. Any host type other
        /// than Esx, Unknown included, goes to the vCenter builder.
        /// </summary>
        public void GetChildren(object parent, TreeList treeList, bool allowAddElement)
        {
            if (this.VMwarehostType == Util.VMwareHostType.Esx)
            {
                GetChildrenEsx(parent, treeList, allowAddElement);
            }
            else
            {
                GetChildrenVcenter(parent, treeList, allowAddElement);
            }
        }

        /// <summary>
        /// Only nodes typed Resource report no children: VM leaves and the vCenter host placeholder
        /// with no VMs. Root and group nodes report children even when they have none. A parent
        /// that is not a TreeDetails throws.
        /// </summary>
        public bool HasChildren(object parent)
        {
            if ((parent as TreeDetails).ResType == TreeDetails.ResourceType.Resource)
                return false;

            return true;
        }

        /// <summary>
        /// The control asks this when it creates a node. The result comes from
        /// IsItemPreviouslyCheckedImpl, which returns only true or false, never null.
        /// </summary>
        public bool? IsItemPreviouslyChecked(string nodeLocation)
        {
            return IsItemPreviouslyCheckedImpl(nodeLocation);
        }

        /// <summary>
        /// Tells the control that every node starts expanded.
        /// </summary>
        public bool IsNodeExpanded()
        {
            return true;
        }

        /// <summary>
        /// Shows the wait cursor for roughly one second and then clears it, however long the
        /// caller's work takes.
        /// </summary>
        private void Cursor_Wait()
        {
            try
            {
                //Set the cursor to wait state for the Root
                Mouse.OverrideCursor = Cursors.Wait;
                //Reset the cursor for the root 

                Task.Delay(1000).ContinueWith(_ =>
                {
                    // Task.Delay continues on a pool thread, and the mouse cursor may only be
                    // changed on the UI thread, so the reset goes through the dispatcher.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Mouse.OverrideCursor = null;
                    });
                });
            }
            catch { }
        }

        /// <summary>
        /// Builds the ESXi tree in three calls from the control. The invisible root (Tag null) gets
        /// a single Root node; expanding that Root node builds parent_children from the model tree
        /// and returns the host groups; expanding a host returns its stored VM list.
        /// </summary>
        private void GetChildrenEsx(object parent, TreeList treeList, bool allowAddElement)
        {
            TreeNode parentNode = parent as TreeNode;
            _treeList = treeList;
            if (parentNode.Tag == null)
            {
                _treeList.ClearItems();
                // The Root node carries the localized label and ResourceType.Root, which is what
                // routes its expansion to the branch below.
                _treeList.SetChildren(parent, new List<TreeDetails> { new TreeDetails { Name = LocalizationUtility.GetLocalizationString("VMW_VIRTUAL_MACHINES") ,Type = "", Size = "", ResType = TreeDetails.ResourceType.Root}}, false);
                DisableGroupCheckboxesWhileSearching(parentNode.Children);
            }
            else if (parentNode.Tag.ResType == TreeDetails.ResourceType.Root)
            {
                // Rebuilt on every Root expansion so it always matches the models that
                // FillEsxVMBackupListTree filled just before.
                parent_children.Clear();
                foreach (var VMwareHostWithChildrens in this.VMWareTreeBackupData)
                {
                    List<TreeDetails> childrens = new List<TreeDetails>();
                    TreeDetails datacenter = new TreeDetails { Name = VMwareHostWithChildrens.VMName, Type = "", Size = VMwareHostWithChildrens.VMSize, ResType = TreeDetails.ResourceType.Datacenter, FullPath = VMwareHostWithChildrens.VMName};

                    foreach (VMWareVirtualMachinesModel child in VMwareHostWithChildrens.Children)
                    {
                        // This FullPath format must match the Esx key format in
                        // CollectVisibleLeafKeys and IsItemPreviouslyCheckedImpl.
                        TreeDetails childV = new TreeDetails { Name = child.VMName, Type = child.VMXPath, Size = child.VMSize, ResType = TreeDetails.ResourceType.Resource, FullPath = child.VMName + child.VMSize + child.VMXPath};
                        childrens.Add(childV);
                    }
                    // If a host group key is judged equal to one already stored, the later host is
                    // skipped and the first host's VMs are kept.
                    if (!parent_children.ContainsKey(datacenter))
                    {
                        parent_children.Add(datacenter, childrens);
                    }
                }
                TreeLoaded = true;
                // Only the host groups go to the control now; each host's VMs are handed over when
                // that host expands.
                _treeList.SetChildren(parent, parent_children.Keys.ToList(), false);
                DisableGroupCheckboxesWhileSearching(parentNode.Children);
            }
            else
            {
                // A tag that is not a stored host group gets no children.
                if (parent_children.ContainsKey(parentNode.Tag))
                {
                    _treeList.SetChildren(parentNode, parent_children[parentNode.Tag], false);
                }
            }

        }

        private void GetChildrenEsx1(object parent, TreeList treeList, bool allowAddElement)
        {
            TreeNode parentNode = parent as TreeNode;
            _treeList = treeList;
            if (parentNode.Tag == null)
            {
                _treeList.ClearItems();
                parent_children.Clear();

                foreach (var VMwareHostWithChildrens in this.VMWareTreeBackupData)
                {
                    List<TreeDetails> childrens = new List<TreeDetails>();
                    TreeDetails datacenter = new TreeDetails { Name = VMwareHostWithChildrens.VMName, Type = "", Size = VMwareHostWithChildrens.VMSize, ResType = TreeDetails.ResourceType.Datacenter, FullPath = VMwareHostWithChildrens.VMName};

                    foreach (VMWareVirtualMachinesModel child in VMwareHostWithChildrens.Children)
                    {
                        TreeDetails childV = new TreeDetails { Name = child.VMName, Type = child.VMXPath, Size = child.VMSize, ResType = TreeDetails.ResourceType.Resource, FullPath = child.VMName + child.VMSize + child.VMXPath};
                        childrens.Add(childV);
                    }
                    if (!parent_children.ContainsKey(datacenter))
                    {
                        parent_children.Add(datacenter, childrens);
                    }
                }
                TreeLoaded = true;
                _treeList.SetChildren(parent, parent_children.Keys.ToList(), false);
            }
            else
            {
                if (parent_children.ContainsKey(parentNode.Tag))
                {
                    _treeList.SetChildren(parentNode, parent_children[parentNode.Tag], false);
                }
            }
        }


        /// <summary>
        /// vCenter counterpart of GetChildrenEsx with one more level. Expanding Root rebuilds both
        /// the model tree and parent_children_Vcenter from the VM lists, expanding a datacenter
        /// returns its host groups, and expanding a host returns its VMs. Every exception is
        /// swallowed, leaving the node without children.
        /// </summary>
        private void GetChildrenVcenter(object parent, TreeList treeList, bool allowAddElement)
        {
            try
            {
                TreeNode parentNode = parent as TreeNode;
                _treeList = treeList;
                if (parentNode.Tag == null)
                {
                    _treeList.ClearItems();
                    _treeList.SetChildren(parent, new List<TreeDetails> { new TreeDetails { Name = LocalizationUtility.GetLocalizationString("VMW_VIRTUAL_MACHINES"), Type = "", Size = "", ResType = TreeDetails.ResourceType.Root}}, false);
                    DisableGroupCheckboxesWhileSearching(parentNode.Children);
                }
                else if (parentNode.Tag.ResType == TreeDetails.ResourceType.Root)
                {
                    List<VMwareBackup.VirtualMachineInfo> VMWareVirtualMachinesinfo;
                    // Groups come from the full list so that hosts with no matching VMs still
                    // appear. VMWareVirtualMachines is used below to filter the leaves.
                    VMWareVirtualMachinesinfo = VMWareVirtualMachinesAll ?? VMWareVirtualMachines;
                    // Nothing is built until a login has produced a VM list.
                    if (VMWareVirtualMachinesinfo == null)
                        return;
                    // Cleared before rebuilding so a host or datacenter from an earlier build
                    // cannot remain in the lookup.
                    parent_children_Vcenter.Clear();
                    ObjUtil.Write_Trace("Entered VMwareControl.FillVMBkpTreeListvCenter.");
                    List<string> DatacenterList = new List<string>();
                    List<VMwareBackup.VirtualMachineInfo> templist = new List<VMwareBackup.VirtualMachineInfo>();
                    string strName = string.Empty;
                    string strIP = string.Empty;
                    VMwDictDataCenter.Clear();
                    // The model tree is rebuilt here as well, so a Root expansion replaces
                    // whatever FillVMBkpTreeListvCenter built before it.
                    VMWareTreeBackupData.Clear();
                    // The set name is Constants.VMWARE_BKPSET followed by the server address in
                    // parentheses, with [Local] appended for local-only sets. VerifyIfChecked
                    // looks for saved ticks in that set.
                    string strVMwareBkpSetName = string.Format("{0}({1})", GarviNix.Utility.Constants.VMWARE_BKPSET, VMWareViewModel.Instance.VMWareIPAdress);
                    if (VMWareLocalBackupOnly)
                        strVMwareBkpSetName = strVMwareBkpSetName + "[Local]";

                    #region Get VM's List
                    foreach (VMwareBackup.VirtualMachineInfo VirtualMachineInfo in VMWareVirtualMachinesinfo)
                    {
                        strName = VirtualMachineInfo.strDataCentre;
                        try
                        {

                            // We use a local templist that we send to the dictionary as values
                            // If the list already contains the specific key we remove it before updating the dictionary with the fresh values
                            templist.Clear();
                            if (VMwDictDataCenter.ContainsKey(strName))
                            {
                                templist = VMwDictDataCenter[strName];

                                VMwDictDataCenter.Remove(strName);
                                // Removing and re-adding moves the name to the end of
                                // DatacenterList. The key order of VMwDictDataCenter should then
                                // follow, so that DatacenterList[i] matches the i-th entry. This
                                // relies on Dictionary keeping insertion order after removals,
                                // which is not guaranteed.
                                DatacenterList.Remove(strName);
                            }
                            // Entries with an empty VM name still create their datacenter key, so
                            // an empty datacenter shows up. They are not added as VMs.
                            if (!(string.IsNullOrEmpty(VirtualMachineInfo.strVMName)))
                            {
                                templist.Add(VirtualMachineInfo);
                            }
                            // A copy is stored because templist is reused: the next record clears
                            // whatever list templist refers to, which would otherwise empty the
                            // stored one.
                            VMwDictDataCenter.Add(strName, new List<VMwareBackup.VirtualMachineInfo>(templist.ToArray()));
                            // DatacenterList receives each name in the same order the dictionary
                            // gains its keys, which the loop below relies on.
                            DatacenterList.Add(strName);
                        }
                        catch (Exception ex)
                        {
                            ObjUtil.Write_Trace("Error in VMwareControl.FillVMBkpTreeListvCenter 1: " + ex.Message.ToString());
                        }
                    }
                    #endregion

                    // i indexes DatacenterList in step with the enumeration of VMwDictDataCenter,
                    // one step per datacenter.
                    int i = 0;

                    #region Datacenters List
                    // "Datacenter"
                    foreach (KeyValuePair<string, List<VMwareBackup.VirtualMachineInfo>> VirtualMachines in VMwDictDataCenter)
                    {

                        // The datacenter model node, which becomes a top-level entry of
                        // VMWareTreeBackupData.
                        VMWareVirtualMachinesModel datacenterdef = new VMWareVirtualMachinesModel(DatacenterList[i], string.Empty, string.Empty, "", false);
                        // Datacenter key for the lookup; its FullPath is just the datacenter name,
                        // which is also the first part of each VM key below it.
                        TreeDetails datacenterdef1 = new TreeDetails { Name = DatacenterList[i], Type = "", Size = "", ResType = TreeDetails.ResourceType.Datacenter, FullPath = DatacenterList[i]};

                        // "IPAddress"
                        VMwDictVCenter.Clear();
                        foreach (VMwareBackup.VirtualMachineInfo VirtualMachineipInfo in VirtualMachines.Value)
                        {
                            strIP = VirtualMachineipInfo.host;
                            try
                            {
                                templist.Clear();
                                if (VMwDictVCenter.ContainsKey(strIP))
                                {
                                    templist = VMwDictVCenter[strIP];
                                    VMwDictVCenter.Remove(strIP);
                                    DatacenterList.Remove(strIP);
                                }
                                templist.Add(VirtualMachineipInfo);
                                // Stored as a copy for the same reason as the datacenter grouping
                                // above.
                                VMwDictVCenter.Add(strIP, new List<VMwareBackup.VirtualMachineInfo>(templist.ToArray()));
                            }
                            catch (Exception ex)
                            {
                                ObjUtil.Write_Trace("Error in VMwareControl.FillVMBkpTreeListvCenter 2: " + ex.Message.ToString());
                            }
                        }

                        // "Virtual Machines"
                        foreach (var dic in VMwDictVCenter)
                        {
                            // This host's group-to-VM lists, merged into the datacenter entry of
                            // parent_children_Vcenter below.
                            Dictionary<TreeDetails, List<TreeDetails>> New_Child = new Dictionary<TreeDetails, List<TreeDetails>>();
                            VMWareVirtualMachinesModel IPAddress;
                            TreeDetails ip1;

                            #region Check the Virtual machines is Empty
                            List<VMwareBackup.VirtualMachineInfo> checkvms = new List<VMwareBackup.VirtualMachineInfo>();
                            // Every host list holds at least one record, because a host key is
                            // only created when a record is added, so index 0 below is always
                            // present.
                            checkvms = dic.Value;



                            bool checkVM = false;
                            // The first VM of a host is checked for a marker value in its string
                            // form. The marker makes the host show as "no VMs" instead of a VM
                            // count.
                            if (checkvms[0].ToString().Contains("!!)*&%test!!)*&%"))
                            {
                                checkVM = true;
                            }
                            #endregion
                            List<VMwareBackup.VirtualMachineInfo> filteredVMWareVirtualMachines;
                            // When no search is active (the two lists are the same instance), all
                            // of the host's VMs are kept. Otherwise only VMs in the filtered list
                            // stay, and the count in the label reflects the filter.
                            if (checkVM || VMWareVirtualMachines == VMWareVirtualMachinesinfo) { filteredVMWareVirtualMachines = checkvms; }
                            else filteredVMWareVirtualMachines = checkvms.Where(vm => VMWareVirtualMachines.Contains(vm)).ToList();

                            if (checkVM)
                            {
                                IPAddress = new VMWareVirtualMachinesModel(dic.Key + " (There are no VMs in this server.)", string.Empty, string.Empty, "", false);
                                ip1 = new TreeDetails { Name = dic.Key + " (There are no VMs in this server.)", Type = "", Size = "", ResType = TreeDetails.ResourceType.Resource, FullPath = dic.Key + " (There are no VMs in this server.)"};
                            }
                            else
                            {
                                // Example: a host with five VMs, two of which match the search, is
                                // labelled "host1 (2 VMs)". The label changes with the filter,
                                // which is why keys and expanded-state lookups strip the suffix.
                                IPAddress = new VMWareVirtualMachinesModel(dic.Key + " (" + filteredVMWareVirtualMachines.Count.ToString() + " VMs)", string.Empty, string.Empty, "", false);
                                // The host group uses ResourceType.Datacenter so that HasChildren
                                // and the expand handler treat it as a group. The "no VMs" host is
                                // typed Resource, so it shows as a leaf.
                                ip1 = new TreeDetails { Name = dic.Key + " (" + filteredVMWareVirtualMachines.Count.ToString() + " VMs)", Type = "", Size = "", ResType = TreeDetails.ResourceType.Datacenter , FullPath = dic.Key + " (" + filteredVMWareVirtualMachines.Count.ToString() + " VMs)"};
                            }

                            // UpdateDictionaryEsx leaves VMwDictEsx holding only this host, so the
                            // loop below runs once, with VMitem.Key equal to the host name.
                            UpdateDictionaryEsx(dic.Key, filteredVMWareVirtualMachines, Util.VMwareHostType.Vcenter);
                            //Add the Virtual Machines 
                            try
                            {
                                foreach (KeyValuePair<string, List<VMWareViewModel.VMWareVirtualMachineDetails>> VMitem in VMwDictEsx)
                                {
                                    #region Virtual Machines
                                    List<TreeDetails> childrens = new List<TreeDetails>();
                                    foreach (VMWareViewModel.VMWareVirtualMachineDetails itemTree in VMitem.Value)
                                    {
                                        // Marker records stand for a host without VMs and are
                                        // never added as VM nodes.
                                        if (!(itemTree.strVMName == "!!)*&%test!!)*&%"))
                                        {
                                            // The model node takes the VM name, the VMX path and
                                            // the formatted size as its columns.
                                            VMWareVirtualMachinesModel VirtualMachinesNode = new VMWareVirtualMachinesModel(itemTree.strVMName, itemTree.strVMXPath, itemTree.strVMSize, "", false);
                                            // Tag keeps the details record; the save code casts
                                            // Tag back to read the name, path, size, power state
                                            // and moref.
                                            VirtualMachinesNode.Tag = itemTree;
                                            VirtualMachinesNode.Initialize();
                                            // The group nodes expand when any VM was saved in the
                                            // backup set, so saved selections are visible on load.
                                            if (VerifyIfChecked(ref VirtualMachinesNode, strVMwareBkpSetName, VMitem.Key))
                                            {
                                                datacenterdef.IsExpanded = true;
                                                IPAddress.IsExpanded = true;
                                            }
                                            // Ticks from VerifyIfChecked are already on the node
                                            // when it joins its host group.
                                            IPAddress.Children.Add(VirtualMachinesNode);
                                            // FullPath is datacenter, stripped host name and VM
                                            // name joined without separators, the vCenter key
                                            // format shared with the session sets,
                                            // SetCheckedItemsVcenter and
                                            // IsItemPreviouslyCheckedImpl.
                                            TreeDetails childV = new TreeDetails
                                            {
                                                Name = itemTree.strVMName,
                                                Type = itemTree.strVMXPath,
                                                Size = itemTree.strVMSize,
                                                ResType = TreeDetails.ResourceType.Resource,
                                                FullPath = DatacenterList[i]+ StripVMCountSuffix(ip1.Name) + itemTree.strVMName
                                            };
                                            childrens.Add(childV);
                                        }
                                    }

                                    New_Child.Add(ip1, childrens);
                                    #endregion
                                }
                            }
                            catch (Exception ex)
                            {
                                ObjUtil.Write_Trace("Error in VMwareControl.FillVMBkpTreeListvCenter 3: " + ex.Message.ToString());
                            }
                            // Initialize runs after all children are added, so the group node sees
                            // its complete child list.
                            IPAddress.Initialize();
                            datacenterdef.Children.Add(IPAddress);

                            //Add the IP Address
                            try
                            {
                                // A second host under the same datacenter merges its host groups
                                // into the existing entry. The datacenter entry is removed and
                                // re-added because TreeDetails is the key.
                                if (parent_children_Vcenter.ContainsKey(datacenterdef1))
                                {
                                    Dictionary<TreeDetails, List<TreeDetails>> List_parent_children = parent_children_Vcenter[datacenterdef1];
                                    foreach (TreeDetails key in List_parent_children.Keys)
                                    {
                                        New_Child.Add(key, List_parent_children[key]);
                                    }
                                    parent_children_Vcenter.Remove(datacenterdef1);
                                    parent_children_Vcenter.Add(datacenterdef1, New_Child);
                                }
                                else
                                {
                                    parent_children_Vcenter.Add(datacenterdef1, New_Child);
                                }
                            }
                            catch { }
                        }
                        // The datacenter node is initialized only after all its host groups are
                        // added.
                        datacenterdef.Initialize();
                        VMWareTreeBackupData.Add(datacenterdef);
                        i++;
                    }
                    #endregion
                    // Only the datacenter level goes to the control now; host groups and VMs are
                    // served when those nodes expand.
                    _treeList.SetChildren(parent, parent_children_Vcenter.Keys.ToList(), false);
                    DisableGroupCheckboxesWhileSearching(parentNode.Children);
                }
                else if (parentNode.Tag.ResType == TreeDetails.ResourceType.Datacenter)
                {
                    // Both datacenters and host groups carry ResourceType.Datacenter, so a tag
                    // that is not a top-level key is looked up among each datacenter's host
                    // groups.
                    if (parent_children_Vcenter.ContainsKey(parentNode.Tag))
                    {
                        _treeList.SetChildren(parentNode, parent_children_Vcenter[parentNode.Tag].Keys, false);
                    }
                    else
                    {
                        foreach (TreeDetails datacenterKey in parent_children_Vcenter.Keys)
                        {
                            Dictionary<TreeDetails, List<TreeDetails>> hostChildren = parent_children_Vcenter[datacenterKey];
                            if (hostChildren.ContainsKey(parentNode.Tag))
                            {
                                // No break follows, so if equal host keys exist under several
                                // datacenters, each match sets the children again and the last one
                                // wins.
                                _treeList.SetChildren(parentNode, hostChildren[parentNode.Tag], false);
                            }
                        }
                    }
                    DisableGroupCheckboxesWhileSearching(parentNode.Children);
                }
            }
            catch { }
        }

        /// <summary>
        /// Builds the vCenter model tree from exactly the list it is given, so callers pass the
        /// search-filtered list. It does not fill parent_children_Vcenter; GetChildrenVcenter does
        /// that, and rebuilds the models again, when the new Root node expands.
        /// </summary>
        private void FillVMBkpTreeListvCenter(List<VMwareBackup.VirtualMachineInfo> VirtualMachines)
        {
            try
            {
                //Get the VCenter's Dictionary

                ObjUtil.Write_Trace("Entered VMwareControl.FillVMBkpTreeListvCenter.");
                List<string> DatacenterList = new List<string>();
                List<VMwareBackup.VirtualMachineInfo> templist = new List<VMwareBackup.VirtualMachineInfo>();
                string strName = string.Empty;
                string strIP = string.Empty;
                VMwDictDataCenter.Clear();
                // The collection is cleared in place, so the view's binding stays attached to the
                // same instance.
                VMWareTreeBackupData.Clear();
                string strVMwareBkpSetName = string.Format("{0}({1})", GarviNix.Utility.Constants.VMWARE_BKPSET, VMWareViewModel.Instance.VMWareIPAdress);
                if (VMWareLocalBackupOnly)
                    strVMwareBkpSetName = strVMwareBkpSetName + "[Local]";
                #region Get VM's List
                foreach (VMwareBackup.VirtualMachineInfo VirtualMachineInfo in VirtualMachines)
                {
                    strName = VirtualMachineInfo.strDataCentre;
                    try
                    {

                        // We use a local templist that we send to the dictionary as values
                        // If the list already contains the specific key we remove it before updating the dictionary with the fresh values
                        templist.Clear();
                        if (VMwDictDataCenter.ContainsKey(strName))
                        {
                            templist = VMwDictDataCenter[strName];

                            VMwDictDataCenter.Remove(strName);
                            DatacenterList.Remove(strName);
                        }
                        // Unlike GetChildrenVcenter, entries with an empty VM name are added here
                        // as VMs.
                        templist.Add(VirtualMachineInfo);
                        // Stored as a copy so that clearing templist for the next record cannot
                        // empty this datacenter's list.
                        VMwDictDataCenter.Add(strName, new List<VMwareBackup.VirtualMachineInfo>(templist.ToArray()));
                        DatacenterList.Add(strName);
                    }
                    catch (Exception ex)
                    {
                        ObjUtil.Write_Trace("Error in VMwareControl.FillVMBkpTreeListvCenter 1: " + ex.Message.ToString());
                    }
                }
                #endregion

                int i = 0;

                #region Datacenters List
                // "Datacenter"
                foreach (KeyValuePair<string, List<VMwareBackup.VirtualMachineInfo>> VirtualMachines1 in VMwDictDataCenter)
                {

                    // Datacenter model node labelled from DatacenterList at the same index as the
                    // enumeration.
                    VMWareVirtualMachinesModel datacenterdef = new VMWareVirtualMachinesModel(DatacenterList[i], string.Empty, string.Empty, "", false);

                    // "IPAddress"
                    VMwDictVCenter.Clear();
                    foreach (VMwareBackup.VirtualMachineInfo VirtualMachineipInfo in VirtualMachines1.Value)
                    {
                        strIP = VirtualMachineipInfo.host;
                        try
                        {
                            templist.Clear();
                            if (VMwDictVCenter.ContainsKey(strIP))
                            {
                                templist = VMwDictVCenter[strIP];
                                VMwDictVCenter.Remove(strIP);
                                DatacenterList.Remove(strIP);
                            }
                            templist.Add(VirtualMachineipInfo);
                            VMwDictVCenter.Add(strIP, new List<VMwareBackup.VirtualMachineInfo>(templist.ToArray()));
                        }
                        catch (Exception ex)
                        {
                            ObjUtil.Write_Trace("Error in VMwareControl.FillVMBkpTreeListvCenter 2: " + ex.Message.ToString());
                        }
                    }

                    // "Virtual Machines"
                    foreach (var dic in VMwDictVCenter)
                    {
                        #region Check the Virtual machines is Empty
                        List<VMwareBackup.VirtualMachineInfo> checkvms = new List<VMwareBackup.VirtualMachineInfo>();
                        checkvms = dic.Value;



                        bool checkVM = false;
                        if (checkvms[0].ToString().Contains("!!)*&%test!!)*&%"))
                        {
                            checkVM = true;
                        }
                        #endregion

                        VMWareVirtualMachinesModel IPAddress;
                        if (checkVM)
                        {
                            IPAddress = new VMWareVirtualMachinesModel(dic.Key + " (There are no VMs in this server.)", string.Empty, string.Empty, "", false);
                        }
                        else
                        {
                            // The count here is the full length of the list given for this host,
                            // with no extra search filtering.
                            IPAddress = new VMWareVirtualMachinesModel(dic.Key + " (" + checkvms.Count.ToString() + " VMs)", string.Empty, string.Empty, "", false);
                        }

                        // Leaves VMwDictEsx holding just this host, so the inner loop below runs
                        // once.
                        UpdateDictionaryEsx(dic.Key, checkvms, Util.VMwareHostType.Vcenter);
                        //Add the Virtual Machines 
                        try
                        {
                            foreach (KeyValuePair<string, List<VMWareViewModel.VMWareVirtualMachineDetails>> VMitem in VMwDictEsx)
                            {
                                foreach (VMWareViewModel.VMWareVirtualMachineDetails itemTree in VMitem.Value)
                                {
                                    if (!(itemTree.strVMName == "!!)*&%test!!)*&%"))
                                    {
                                        VMWareVirtualMachinesModel VirtualMachinesNode = new VMWareVirtualMachinesModel(itemTree.strVMName, itemTree.strVMXPath, itemTree.strVMSize, "", false);
                                        // VMRef here receives the VM name; the ESXi path stores
                                        // strMoref in VMRef instead.
                                        VirtualMachinesNode.VMRef = itemTree.strVMName;
                                        VirtualMachinesNode.isVmOn = itemTree.isVmOn;
                                        VirtualMachinesNode.VMSize = itemTree.strVMSize;
                                        VirtualMachinesNode.Tag = itemTree;
                                        VirtualMachinesNode.Initialize();
                                        // Saved entries match on host name, VM name, formatted
                                        // size and VMX path; a match also opens the datacenter and
                                        // host.
                                        if (VerifyIfChecked(ref VirtualMachinesNode, strVMwareBkpSetName, VMitem.Key))
                                        {
                                            datacenterdef.IsExpanded = true;
                                            IPAddress.IsExpanded = true;
                                        }
                                        IPAddress.Children.Add(VirtualMachinesNode);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ObjUtil.Write_Trace("Error in VMwareControl.FillVMBkpTreeListvCenter 3: " + ex.Message.ToString());
                        }
                        // Initialized after all VMs are added so the group sees its full child
                        // list.
                        IPAddress.Initialize();
                        datacenterdef.Children.Add(IPAddress);
                    }
                    datacenterdef.Initialize();
                    VMWareTreeBackupData.Add(datacenterdef);
                    i++;
                }

                // Order matters here. The view rebuilds the tree first, then group check states
                // are derived from the rebuilt leaves, then unticked groups are collapsed, and
                // only then is the count taken.
                AddChildrenToTreeView?.Invoke();
                // _treeList is null until the control has called GetChildren once; the null then
                // passed in is ignored by FixupGroupCheckStates.
                FixupGroupCheckStates(_treeList?.Root);
                CollapseUncheckedNodesVcenter();
                UpdateSelectedVMCount();
                #endregion

            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in VMwareControl.FillVMBkpTreeListvCenter: " + ex.Message.ToString());
            }

            ObjUtil.Write_Trace("Returned from VMwareControl.FillVMBkpTreeListvCenter.");
        }

        /// <summary>
        /// Builds the ESXi model tree from VMwDictEsx, which UpdateDictionaryEsx must have filled
        /// just before. Each entry becomes a host group labelled with its VM count, and each VM
        /// found in the saved backup set is ticked and opens its group.
        /// </summary>
        public void FillEsxVMBackupListTree()
        {
            try
            {
                string IDPWD = string.Empty;
                string strVMwareBkpSetName = string.Format("{0}({1})", GarviNix.Utility.Constants.VMWARE_BKPSET, VMWareViewModel.Instance.VMWareIPAdress);
                if (VMWareLocalBackupOnly)
                    strVMwareBkpSetName = strVMwareBkpSetName + "[Local]";
                // The profile UserName value is the account whose saved backup sets are read.
                ObjUtil.ReadUserProfile(GarviNix.Utility.Util.GetAppDataPath() + IBCOMMON + "\\", IBWINIDRIVEINI, base.ELMERAIDRIVE, "UserName", ref IDPWD);
                // Read once here; VerifyIfChecked reads the same set again for every VM below.
                List<Util.VMListDetails> savedVMList = ObjUtil.GetVMwareBackupsetContent(IDPWD, strVMwareBkpSetName);


                ObjUtil.Write_Trace("Entered VMwareControl.FillEsxVMBackupListTree.");
                // Cleared in place so the existing binding keeps the same collection.
                VMWareTreeBackupData.Clear();


                foreach (KeyValuePair<string, List<VMWareViewModel.VMWareVirtualMachineDetails>> VMitem in VMwDictEsx)
                {
                    // This loop only breaks on a matching IP and has no effect on the tree.
                    foreach (Util.VMListDetails vmlist in savedVMList)
                    {
                        if (VMitem.Key.Equals(vmlist.VMIP))
                        {
                            break;
                        }
                    }
                    // Example: key host1 with four VMs gives the label "host1 (4 VMs)".
                    // CollapseUncheckedNodesEsx matches control nodes against this exact label,
                    // and the save code strips the part from "(" to recover the host.
                    var VirtualMachinesList = new VMWareVirtualMachinesModel(VMitem.Key + " (" + VMitem.Value.Count.ToString() + " VMs)", string.Empty, string.Empty, "", false);
                    foreach (VMWareViewModel.VMWareVirtualMachineDetails itemChildNode in VMitem.Value)
                    {
                        VMWareVirtualMachinesModel ChildNode = new VMWareVirtualMachinesModel(itemChildNode.strVMName, itemChildNode.strVMXPath, itemChildNode.strVMSize, "", false);
                        ChildNode.Tag = itemChildNode;
                        ChildNode.VMSize = itemChildNode.strVMSize;
                        // ESXi nodes carry the managed object reference in VMRef.
                        ChildNode.VMRef = itemChildNode.strMoref;
                        ChildNode.isVmOn = itemChildNode.isVmOn;
                        ChildNode.Initialize();
                        // VMitem.Key is the address passed to UpdateDictionaryEsx, and it is
                        // compared with the saved VMIP.
                        if (VerifyIfChecked(ref ChildNode, strVMwareBkpSetName, VMitem.Key))
                        {
                            VirtualMachinesList.IsExpanded = true;
                        }
                        VirtualMachinesList.Children.Add(ChildNode);
                    }
                    // Initialized after its VMs are added so the group sees the full list.
                    VirtualMachinesList.Initialize();
                    VMWareTreeBackupData.Add(VirtualMachinesList);
                }

                // The tree is rebound only when there is at least one host. With no hosts, the old
                // view is left in place.
                if (VMwDictEsx.Any())
                {
                    // Marks the ESXi tree as not loaded until the view expands Root and
                    // GetChildrenEsx rebuilds the host groups.
                    TreeLoaded = false;
                    AddChildrenToTreeView?.Invoke();
                    FixupGroupCheckStates(_treeList?.Root);
                    CollapseUncheckedNodesEsx();
                    UpdateSelectedVMCount();
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in VMwareControl.FillEsxVMBackupListTree: " + ex.Message.ToString());
            }
            ObjUtil.Write_Trace("Return from VMwareControl.FillEsxVMBackupListTree.");
        }

        /// <summary>
        /// Bottom-up pass: for every non-resource TreeNode, derive its check state
        /// from its children.
        /// </summary>
        private void FixupGroupCheckStates(TreeNode node)
        {
            // Nodes without children are left as they are, which also ends the recursion.
            if (node == null || node.Children == null || node.Children.Count == 0) return;

            // Recurse into children first (bottom-up)
            foreach (TreeNode child in node.Children)
                FixupGroupCheckStates(child);

            // Skip leaf VM nodes
            if (node.Tag == null || node.Tag.ResType == TreeDetails.ResourceType.Resource) return;

            // Derive the aggregate state: all-true → true, all-false → false, any-null/mix → null
            System.Nullable<bool> aggregated = null;
            // Example: children true, true, false. aggregated starts as true, the third child
            // differs, so it becomes null and the group shows as partly ticked.
            for (int i = 0; i < node.Children.Count; i++)
            {
                System.Nullable<bool> cs = node.Children[i].IsChecked;
                if (i == 0) { aggregated = cs; continue; }
                // A null child also forces null, since null differs from true and false; if every
                // child is null the result stays null.
                if (aggregated != cs) { aggregated = null; break; }
            }

            // Apply the aggregate state without propagating to children or parent
            node.SetIsChecked(aggregated, false, false);
        }

        /// <summary>
        /// Called after the Esx tree is built.  If there is no active search filter,
        /// collapses any host node that has no checked VMs so the user sees only the
        /// relevant (selected) nodes expanded by default.
        /// </summary>
        private void CollapseUncheckedNodesEsx()
        {
            try
            {
                // Only auto-collapse when there is no active search
                if (!string.IsNullOrEmpty(VMWareSearchText)) return;

                // Walks the models, not the control, so the tick state comes from the last fill
                // and from the session set.
                foreach (VMWareVirtualMachinesModel host in VMWareTreeBackupData)
                {
                    bool hasChecked = false;
                    foreach (VMWareVirtualMachinesModel vm in host.Children)
                    {
                        // The session key uses the ESXi FullPath format, so a VM ticked earlier in
                        // this session but not in the saved set still keeps its host open.
                        if (vm.IsChecked || SessionCheckedVMKeys.Contains(vm.VMName + vm.VMSize + vm.VMXPath))
                        {
                            hasChecked = true;
                            break;
                        }
                    }

                    if (!hasChecked)
                    {
                        // Root.Children[0] is the single Root node, whose children are the host
                        // groups. This needs the view to have rebuilt the tree already; otherwise
                        // the index throws and the error is only traced.
                        foreach (TreeNode hostNode in _treeList.Root.Children[0].Children)
                        {
                            // Matches on the full label, count suffix included, which both sides
                            // build from the same model name.
                            if (host.VMName.Equals(hostNode.Tag.Name))
                            {
                                hostNode.IsExpanded = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in VMwareControl.CollapseUncheckedNodesEsx: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Called after the Vcenter tree is built.  If there is no active search filter,
        /// collapses any IP/host node that has no checked VMs inside it so the user sees
        /// only the relevant (selected) nodes expanded by default.
        /// </summary>
        private void CollapseUncheckedNodesVcenter()
        {
            try
            {
                // Only auto-collapse when there is no active search
                if (!string.IsNullOrEmpty(VMWareSearchText)) return;

                foreach (VMWareVirtualMachinesModel datacenter in VMWareTreeBackupData)
                {
                    foreach (VMWareVirtualMachinesModel ipNode in datacenter.Children)
                    {
                        bool hasChecked = false;
                        foreach (VMWareVirtualMachinesModel vm in ipNode.Children)
                        {
                            // Same check as the ESXi version but with the vCenter key: datacenter,
                            // stripped host and VM name.
                            if (vm.IsChecked || SessionCheckedVMKeys.Contains(datacenter.VMName + StripVMCountSuffix(ipNode.VMName) + vm.VMName))
                            {
                                hasChecked = true;
                                break;
                            }
                        }

                        if (!hasChecked)
                        {
                            // Navigate tree: Root > DataCenter > host > matching ip node
                            foreach (TreeNode rootChild in _treeList.Root.Children[0].Children)
                            {
                                foreach (TreeNode ipTreeNode in rootChild.Children)
                                {
                                    // Host labels are compared in full, count suffix included, and
                                    // a host with the same label under another datacenter is
                                    // collapsed too.
                                    if (ipNode.VMName.Equals(ipTreeNode.Tag.Name))
                                    {
                                        ipTreeNode.IsExpanded = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in VMwareControl.CollapseUncheckedNodesVcenter: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// async void, so failures are only traced. On a successful save the scheduler opens for
        /// the set name built with the same [Local] rule used when saving.
        /// </summary>
        private async void VMWareScheduleNowCommandExecute(object o)
        {
            try
            {
                // false covers both a warning already shown and a silent failure inside the save.
                bool sMsgText = await VMWareSaveBackupSet();

                if (sMsgText)
                {
                    string busName = System.String.Format("{0}({1})", GarviNix.Utility.Constants.VMWARE_BKPSET, VMWareViewModel.Instance.VMWareIPAdress);
                    if (VMWareLocalBackupOnly)
                        busName = busName + "[Local]";
                    // The first argument shows the scheduler; the last is passed through as false.
                    ViewModelService.Instance.SetSchedulerVisibility((true), busName, false);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in VMWareScheduleNowCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Validates the destination, reads the ticked VMs from the model tree and writes both the
        /// backup set XML and its UTF-16 metadata file. It returns false after a warning on each
        /// validation failure, or without a message when an exception escapes.
        /// </summary>
        private async Task<bool> VMWareSaveBackupSet()
        {
            try
            {
                // Ensure SelectedVMs is populated from tree checkboxes before building the backupset
                VMWareSearchText = string.Empty;
                // Clearing the search text first makes the rebuild use the full list, so VMs
                // hidden by a filter are back in the model before ticks are collected. Without a
                // login list the call returns and no rebuild happens.
                SearchAndBuildTree();

                string sLoginType = string.Empty;
                List<VMWareViewModel.VMWareVirtualMachineDetails> VMCheckedItemsList = new List<VMWareViewModel.VMWareVirtualMachineDetails>();
                VMWareViewModel.VMWareVirtualMachineDetails vm = new VMWareViewModel.VMWareVirtualMachineDetails();


                // A temp path is required for every destination other than online.
                if (!IsOnlineCloudBackup)
                {
                    //Validate the temp path
                    if (string.IsNullOrEmpty(VMWareTempPath))
                    {
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_VMW_SEL_TMP_PATH"), PopupType.Warning, WindowType.Schedule, false);
                        return false;
                    }

                    string sDestDriveLetter = VMWareTempPath.ToString();
                    // This result is discarded, so sDestDriveLetter still holds the full path.
                    sDestDriveLetter.Substring(0, 2);

                    // Changes for Network Path
                    if (VMWareTempPath.ToString().StartsWith(@"\\"))
                    {
                        // A UNC path gets a trailing separator and skips the drive type checks
                        // entirely.
                        sDestDriveLetter = sDestDriveLetter + (Path.DirectorySeparatorChar).ToString();
                    }
                    else
                    {
                        DriveInfo dInfo = new DriveInfo(sDestDriveLetter);
                        if (dInfo.DriveType == DriveType.Network)
                        {
                            bool showAuthWindow = true;

                            // An empty UNC result means the mapped letter could not be resolved,
                            // so the save stops with a warning naming the path.
                            string strUNCPath = ObjUtil.LetterToUNCPath(sDestDriveLetter);
                            if (strUNCPath.Trim() == string.Empty)
                            {
                                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_IMG_UNC_PATH") + sDestDriveLetter, PopupType.Warning, WindowType.Schedule, false);
                                return false;
                            }

                            // If the mapped drive is already open, its details are saved and no
                            // credential prompt is needed.
                            if (await CheckMapDrive.IsOpenNetworkMapDrive(sDestDriveLetter, ObjUtil))
                            {
                                // The open mapping's details are stored so no credentials are
                                // asked for.
                                CheckMapDrive.SaveOpenNetworkMapDriveDetails(sDestDriveLetter, strUNCPath, ObjUtil, true);
                                showAuthWindow = false;
                            }

                            if (showAuthWindow)
                            {

                                MapDriveDetails = new MapDriveAuthWindow(sDestDriveLetter, strUNCPath, true);
                                // The credential dialog is owned by the main shell window so that
                                // it centres on it.
                                foreach (Window window in Application.Current.Windows)
                                {
                                    if (window.ToString().Equals("BriveDor.Shell"))
                                        MapDriveDetails.Owner = window;
                                }

                                MapDriveDetails.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                // ShowDialog blocks until the user closes the credential dialog.
                                MapDriveDetails.ShowDialog();

                                // A failed or cancelled credential entry ends the save without a
                                // further message.
                                if (!((MapDriveAuthWindowViewModel)MapDriveDetails.DataContext).Result)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }

                // Only ESXi and vCenter are handled; with an Unknown type nothing is collected and
                // the empty-selection warning below is shown.
                if (VMwarehostType == Util.VMwareHostType.Esx)
                {
                    try
                    {
                        sLoginType = "esx";
                        // Copies the control's ticks onto the models before they are read.
                        SetCheckedItemsEsx();

                        // Only the first host is read on ESXi, which fits a single ESXi host per
                        // login.
                        foreach (VMWareVirtualMachinesModel vmItem in VMWareTreeBackupData[0].Children)
                        {
                            if (vmItem.IsChecked)
                            {
                                try
                                {
                                    // Tag holds the details record that FillEsxVMBackupListTree
                                    // attached to each VM node.
                                    VMWareViewModel.VMWareVirtualMachineDetails vmdetails = (VMWareViewModel.VMWareVirtualMachineDetails)vmItem.Tag;

                                    //Check the VM name contains Unicode characters
                                    if (IsUnicode(vmdetails.strVMName))
                                    {
                                        BriveDorMessageBoxForm.Show("Unable to backup virtual machines with Unicode characters in their names.", PopupType.Warning, WindowType.Schedule, false);
                                        return false;
                                    }

                                    //Check the VM name contains windows special File name characters
                                    if (ContainsInvalidWindowsFileNameChars(vmdetails.strVMName))
                                    {
                                        BriveDorMessageBoxForm.Show("Unable to backup virtual machines with windows special characters in their names.", PopupType.Warning, WindowType.Schedule, false);
                                        return false;
                                    }

                                    char[] delimiter = { '\\' };
                                    // The first path segment is the host label. Its " (n VMs)"
                                    // suffix is cut at the first "(" to get the IP.
                                    string[] words1 = vmItem.GetFullPath().Trim().Split(delimiter);

                                    // On ESXi the datacentre value comes from the details record,
                                    // which UpdateDictionaryEsx leaves empty for ESXi.
                                    vm.strDataCentre = vmdetails.strDataCentre;

                                    if (words1[0].Contains("("))
                                    {
                                        // Example: "host1 (4 VMs)" is cut at "(" and trimmed to
                                        // "host1".
                                        vm.strIP = words1[0].Substring(0, words1[0].IndexOf("(")).Trim();
                                    }
                                    else
                                    {
                                        vm.strIP = words1[0];
                                    }

                                    // Name, path, size, power state and moref all come from the
                                    // details record, not from the node's text.
                                    vm.strVMName = vmdetails.strVMName;
                                    vm.strVMXPath = vmdetails.strVMXPath;
                                    vm.strVMSize = vmdetails.strVMSize;
                                    vm.isVmOn = vmdetails.isVmOn;
                                    vm.strMoref = vmdetails.strMoref;

                                    // The same vm instance is added on every pass and overwritten
                                    // each time. The list ends up holding one reference repeated,
                                    // so every entry carries the last VM's values.
                                    VMCheckedItemsList.Add(vm);
                                }
                                catch (Exception ex)
                                {

                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }
                else if (VMwarehostType == Util.VMwareHostType.Vcenter)
                {
                    try
                    {
                        // Written into the metadata as LoginType.
                        sLoginType = "vcenter";

                        // SetCheckedItemsVcenter touches the tree and the cursor, so it is
                        // marshalled to the UI thread.
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            SetCheckedItemsVcenter();
                        }));

                        // Walks datacenter, host group and VM by index, the three levels of the
                        // vCenter model tree.
                        for (int i = 0; i < VMWareTreeBackupData.Count; i++)
                        {
                            for (int j = 0; j < VMWareTreeBackupData[i].Children.Count; j++)
                            {
                                // A ticked "no VMs" host placeholder stops the save with a
                                // warning.
                                if (VMWareTreeBackupData[i].Children[j].IsChecked && VMWareTreeBackupData[i].Children[j].VMName.Contains("There are no VMs in this server"))
                                {
                                    BriveDorMessageBoxForm.Show(GarviNix.AppResource.MKeys.MSG_VM_NO_VMS_IN_SERVER, PopupType.Warning, WindowType.Schedule, false);
                                    return false;
                                }

                                // Only VMs directly under a host group are read; a datacenter or
                                // host tick counts only through its VMs.
                                for (int k = 0; k < VMWareTreeBackupData[i].Children[j].Children.Count; k++)
                                {
                                    if (VMWareTreeBackupData[i].Children[j].Children[k].IsChecked)
                                    {
                                        try
                                        {
                                            // Tag holds the details record attached in the vCenter
                                            // fill paths.
                                            VMWareViewModel.VMWareVirtualMachineDetails vmdetails = (VMWareViewModel.VMWareVirtualMachineDetails)VMWareTreeBackupData[i].Children[j].Children[k].Tag;

                                            //Check the VM name contains Unicode characters
                                            if (IsUnicode(vmdetails.strVMName))
                                            {
                                                BriveDorMessageBoxForm.Show("Unable to backup virtual machines with Unicode characters in their names.", PopupType.Warning, WindowType.Schedule, false);
                                                return false;
                                            }

                                            //Check the VM name contains windows special File name characters
                                            if (ContainsInvalidWindowsFileNameChars(vmdetails.strVMName))
                                            {
                                                BriveDorMessageBoxForm.Show("Unable to backup virtual machines with windows special characters in their names.", PopupType.Warning, WindowType.Schedule, false);
                                                return false;
                                            }

                                            char[] delimiter = { '\\' };
                                            // GetFullPath is split on backslashes; the datacenter
                                            // name is segment 0.
                                            string[] words1 = VMWareTreeBackupData[i].Children[j].Children[k].GetFullPath().Trim().Split(delimiter);

                                            // The full path is datacenter\host (n VMs)\VM. Segment
                                            // 1 is cut at "(" to get the host IP.
                                            vm.strDataCentre = words1[0];
                                            if (words1[1].Contains("("))
                                            {
                                                // Example: segment "host1 (4 VMs)" becomes "host1".
                                                vm.strIP = words1[1].Substring(0, words1[1].IndexOf("(")).Trim();
                                            }
                                            else
                                            {
                                                vm.strIP = words1[1];
                                            }

                                            vm.strVMName = vmdetails.strVMName;
                                            vm.strVMXPath = vmdetails.strVMXPath;
                                            vm.strVMSize = vmdetails.strVMSize;
                                            vm.isVmOn = vmdetails.isVmOn;
                                            vm.strMoref = vmdetails.strMoref;

                                            VMCheckedItemsList.Add(vm);
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                    }

                                }
                            }
                        }


                    }
                    catch (Exception ex)
                    {

                    }
                }

                // Saving with no ticked VMs is refused with a warning.
                if (VMCheckedItemsList.Count <= 0)
                {
                    // The warning is shown on the UI thread through the dispatcher.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        return BriveDorMessageBoxForm.Show(GarviNix.AppResource.MKeys.MSG_VM_SEL_VM_LIST, PopupType.Warning, WindowType.Schedule, false);
                    });
                    return false;
                }

                // Built before the XML is written so the metadata can be assembled in one pass
                // afterwards.
                List<string> SaveDataList = new List<string>();
                string data = string.Empty;
                int vCount = 0;
                // Writes a flat key=value list: vmcount=N, then six vmK_* keys per VM, numbered
                // from 1. Example: the second VM's name is written as "vm2_name=...".
                SaveDataList.Add("vmcount=" + VMCheckedItemsList.Count.ToString());
                foreach (VMWareViewModel.VMWareVirtualMachineDetails sItem in VMCheckedItemsList)
                {
                    vCount = vCount + 1;
                    // string.Format only fills {0} with "vm"; the rest is appended after it.
                    // Example: vCount 2 gives "vm2_datacentre=" followed by the datacenter.
                    data = string.Format("vm{0}", vCount.ToString() + "_datacentre=" + sItem.strDataCentre);
                    SaveDataList.Add(data);

                    data = string.Format("vm{0}", vCount.ToString() + "_ip=" + sItem.strIP);
                    SaveDataList.Add(data);

                    data = string.Format("vm{0}", vCount.ToString() + "_name=" + sItem.strVMName);
                    SaveDataList.Add(data);

                    data = string.Format("vm{0}", vCount.ToString() + "_vmxpath=" + sItem.strVMXPath);
                    SaveDataList.Add(data);

                    data = string.Format("vm{0}", vCount.ToString() + "_vmref=" + sItem.strMoref);
                    SaveDataList.Add(data);

                    data = string.Format("vm{0}", vCount.ToString() + "_size=" + sItem.strVMSize);
                    SaveDataList.Add(data);
                }

                //Write the destination details to the user profile
                string BackupsetName = string.Format("{0}({1})", GarviNix.Utility.Constants.VMWARE_BKPSET, VMWareViewModel.Instance.VMWareIPAdress);
                // The "[Local]" suffix keeps the local and online sets of the same server
                // separate.
                if (VMWareLocalBackupOnly)
                {
                    BackupsetName = BackupsetName + "[Local]";
                    // Local-only sets also record a flag, the chosen drive and the temp path in
                    // the profile.
                    ObjUtil.WriteUserProfile(GarviNix.Utility.Util.GetAppDataPath() + "IBCOMMON\\", IBWINIDRIVEINI, ELMERAIDRIVE, "VMwareLocalEnc", "1");
                    ObjUtil.WriteUserProfile(Util.GetLocalPath(), string.Format(@"\{0}\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "VMWARE_LOCALDRIVE", selectedLocalDrive);
                    ObjUtil.WriteUserProfile(Util.GetLocalPath(), string.Format(@"\{0}\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "VMWARE_LOCALPATH", VMWareTempPath);
                }
                else
                {
                    // Online and express sets clear VMWARE_ONLINEPATH instead.
                    ObjUtil.WriteUserProfile(Util.GetLocalPath(), string.Format(@"\{0}\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "VMWARE_ONLINEPATH", string.Empty);
                }

                // The metadata file is written only after the set XML succeeds; a failure shows
                // MSG_SQL_ERR_BKSETXML and writes nothing more.
                if (ObjUtil.WriteBackupSetXML(BackupsetName, CurrentUserData.Username, BackupSetType.VMware))
                {
                    if (VMWareTempPath == null)
                    {
                        VMWareTempPath = string.Empty;
                    }
                    // Metadata lines in order: Server, Port, Username, Password, BackupPath,
                    // LoginType, the vmcount and vmK_* lines, then VMVersion, each separated by
                    // Environment.NewLine.
                    string bkupdata = string.Format("Server={0}", VMWareViewModel.Instance.VMWareIPAdress);
                    bkupdata = string.Format("{0}{1}{2}", bkupdata, System.Environment.NewLine, "Port=" + VMWareViewModel.Instance.VMWarePort);
                    bkupdata = string.Format("{0}{1}{2}", bkupdata, System.Environment.NewLine, "Username=" + VMWareViewModel.Instance.VMWareUserName);
                    // The password is stored encrypted and in quotes. The metadata file is written
                    // in UTF-16 (Encoding.Unicode) below.
                    bkupdata = string.Format("{0}{1}{2}", bkupdata, System.Environment.NewLine, "Password=\"" + Util.EncryptPwd(VMWareViewModel.Instance.VMWarePassword) + "\"");
                    // && binds tighter than ||. A backup path is written for online non-dedup
                    // users and for local-only sets. Otherwise it is written empty.
                    if (IsOnlineCloudBackup && !IsDedupServerUser || VMWareLocalBackupOnly)
                        bkupdata = string.Format("{0}{1}{2}", bkupdata, System.Environment.NewLine, "BackupPath=" + VMWareTempPath.Trim());
                    else
                        bkupdata = string.Format("{0}{1}{2}", bkupdata, System.Environment.NewLine, "BackupPath=" + string.Empty);
                    // LoginType is esx or vcenter, from the branch that collected the VMs.
                    bkupdata = string.Format("{0}{1}{2}", bkupdata, System.Environment.NewLine, "LoginType=" + sLoginType.Trim());
                    bkupdata = string.Format("{0}{1}{2}", bkupdata, System.Environment.NewLine, string.Join(System.Environment.NewLine, SaveDataList.ToArray()));
                    // VMVersion is trimmed, so it must be set by a login before saving.
                    bkupdata = string.Format("{0}{1}{2}", bkupdata, System.Environment.NewLine, "VMVersion=" + VMVersion.Trim());

                    //Generate the backupset id from the backupset pwd and id and write the backupset meta data file
                    String bkupsetfilename = ObjUtil.GetBackupsetFilename(BackupsetName, CurrentUserData.Username, false);
                    // The file goes into the user's folder under the app data IBCOMMON directory,
                    // named from GetBackupsetFilename plus _bkpdata.txt. A failed write shows
                    // MSG_SQL_ERR_BKSET and reports failure.
                    if (!ObjUtil.WriteFile((string.Format(@"{0}\{1}\{2}\", Util.GetAppDataPath(), "IBCOMMON", CurrentUserData.Username)), bkupsetfilename + "_bkpdata.txt", bkupdata, System.Text.Encoding.Unicode, false))
                    {
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SQL_ERR_BKSET"), PopupType.Warning, WindowType.Schedule, false);
                        return false;
                    }
                }
                else
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SQL_ERR_BKSETXML"), PopupType.Warning, WindowType.Schedule, false);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception reports failure without a message.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces VMwDictEsx with one entry for the given address or host, holding the VMs in the
        /// current sort order with display-formatted sizes and each record's host. Returns early on
        /// null, leaving VMwDictEsx unchanged, and swallows any exception.
        /// </summary>
        public void UpdateDictionaryEsx(string VMWareLocalIPAdress, List<VMwareBackup.VirtualMachineInfo> VMWareVirtualMachinesinfo, Util.VMwareHostType Hosttype)
        {
            try
            {
                if (VMWareVirtualMachinesinfo == null)
                    return;
                // Cleared before the loop, so an exception part way leaves it empty.
                VMwDictEsx.Clear();
                // Only one details instance is created, outside the loop. Every list entry points
                // to it and ends up holding the last VM's values.
                VMWareViewModel.VMWareVirtualMachineDetails VMWareVirtualMachineDetails = new VMWareViewModel.VMWareVirtualMachineDetails();

                List<VMWareViewModel.VMWareVirtualMachineDetails> VMlist = new List<VMWareViewModel.VMWareVirtualMachineDetails>();


                // Sorting happens here, so both host types see the current sort order within each
                // host group.
                foreach (VMwareBackup.VirtualMachineInfo VirtualMachineInfo in SortVirtualMachineList(VMWareVirtualMachinesinfo))
                {
                    // The two branches differ only in strDataCentre, which stays empty for ESXi.
                    if (Hosttype == Util.VMwareHostType.Esx)
                    {
                        VMWareVirtualMachineDetails.strDataCentre = string.Empty;
                        VMWareVirtualMachineDetails.strVMName = VirtualMachineInfo.strVMName;
                        VMWareVirtualMachineDetails.strVMXPath = VirtualMachineInfo.strVMXPath;
                        VMWareVirtualMachineDetails.isVmOn = VirtualMachineInfo.isVmOn;
                        VMWareVirtualMachineDetails.strMoref = VirtualMachineInfo.moRef;
                        long _vmSize = VirtualMachineInfo.strVMSize;
                        VMWareVirtualMachineDetails.strVMSize = _vmSize.ToString();
                    }
                    else
                    {
                        VMWareVirtualMachineDetails.strDataCentre = VirtualMachineInfo.strDataCentre;
                        VMWareVirtualMachineDetails.strVMName = VirtualMachineInfo.strVMName;
                        VMWareVirtualMachineDetails.strVMXPath = VirtualMachineInfo.strVMXPath;
                        VMWareVirtualMachineDetails.isVmOn = VirtualMachineInfo.isVmOn;
                        VMWareVirtualMachineDetails.strMoref = VirtualMachineInfo.moRef;
                        long _vmSize = VirtualMachineInfo.strVMSize;
                        VMWareVirtualMachineDetails.strVMSize = _vmSize.ToString();
                    }

                    // This overwrites the raw byte count set above with the formatted size.
                    // Saved-set matching compares these formatted strings.
                    VMWareVirtualMachineDetails.strVMSize = Util.FormatSize(Convert.ToInt64(VirtualMachineInfo.strVMSize));

                    // host on each record names the ESXi host the VM runs on.
                    VMWareVirtualMachineDetails.strIP = VirtualMachineInfo.host;
                    VMlist.Add(VMWareVirtualMachineDetails);
                }

                // Added after Clear, so the key cannot already exist.
                VMwDictEsx.Add(VMWareLocalIPAdress, VMlist);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Ticks the node and returns true when the saved set holds an entry with the same host,
        /// name, formatted size and VMX path. The set is read from disk on every call, and a
        /// missing helper object or any exception gives false.
        /// </summary>
        private bool VerifyIfChecked(ref VMWareVirtualMachinesModel ChildNode, string backupSet, string ip, string datacenter = "")
        {
            try
            {
                string IDPWD = string.Empty;
                string sCurrentBkpSetName = string.Empty;

                // ObjUtil is needed for both the profile read and the set read.
                if (ObjUtil == null)
                    return false;

                ObjUtil.ReadUserProfile(GarviNix.Utility.Util.GetAppDataPath() + IBCOMMON + "\\", IBWINIDRIVEINI, base.ELMERAIDRIVE, "UserName", ref IDPWD);

                // Looked up for the account name read just above and the set name passed in.
                List<Util.VMListDetails> savedVMList = ObjUtil.GetVMwareBackupsetContent(IDPWD, backupSet);
                if (savedVMList.Count > 0)
                {
                    foreach (Util.VMListDetails vmlist in savedVMList)
                    {
                        // Size is compared as formatted text, so a VM whose size changes enough to
                        // alter the formatted value no longer matches its saved entry.
                        if (ip.Equals(vmlist.VMIP) && (ChildNode.VMName.Equals(vmlist.VMName)) && (ChildNode.VMSize.Equals(vmlist.VMSize)) && (ChildNode.VMXPath.Equals(vmlist.VMXPath)))
                        {
                            // Setting IsChecked ticks the caller's model node.
                            ChildNode.IsChecked = true;
                            return true;
                        }
                    }

                }
                return false;
            }
            catch (Exception e)
            {
                ObjUtil.Write_UITrace("Exception inside VMWareViewModel.VerifyIfChecked" + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Copies the control's checked nodes onto the first host's VM models. It works on a single
        /// host and needs _treeList and the model tree to exist; otherwise the exception reaches
        /// the caller.
        /// </summary>
        public void SetCheckedItemsEsx()
        {
            // The control's current checked nodes, read once before the models change.
            ICollection<TreeNode> checkedItems = _treeList.CheckedNodes;

            // Every VM is unticked first so that unticks in the control carry over.
            foreach (VMWareVirtualMachinesModel vmFile in VMWareTreeBackupData[0].Children)
            {
                vmFile.IsChecked = false;
            }
            // When the only checked node is the host group itself and no search is active, all its
            // VMs count as ticked.
            if (checkedItems.Count == 1 && string.IsNullOrEmpty(VMWareSearchText) && checkedItems.First().Tag.Name.Equals(VMWareTreeBackupData[0].VMName))
            {
                foreach (VMWareVirtualMachinesModel vmFile in VMWareTreeBackupData[0].Children)
                {
                    vmFile.IsChecked = true;
                }
            }
            else
            {
                // Otherwise each VM is ticked if any checked node matches it.
                foreach (VMWareVirtualMachinesModel vmFile in VMWareTreeBackupData[0].Children)
                {
                    foreach (TreeNode item in checkedItems)
                    {
                        // VMs are matched by name plus parent name. Two VMs with the same name on
                        // one host are treated as one.
                        if (item.Tag.Name.Equals(vmFile.VMName) && item.Parent.Tag.Name.Equals(vmFile.Parent.VMName))
                        {
                            vmFile.IsChecked = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// vCenter counterpart: unticks every VM model, then ticks those matched by the control's
        /// checked nodes. The work runs in parallel loops, and exceptions are traced.
        /// </summary>
        public void SetCheckedItemsVcenter()
        {
            try
            {
                // Only a cursor hint for about a second; it does not wait for the work below.
                Cursor_Wait();
                // Read once, before the parallel passes start.
                ICollection<TreeNode> checkedItems = _treeList.CheckedNodes;

                //  parallel methods to iterate through the VM's in Dataset → IP Address → VM's 
                Parallel.ForEach(VMWareTreeBackupData, (dataset) =>
                {
                    Parallel.ForEach(dataset.Children, (ip) =>
                    {
                        Parallel.ForEach(ip.Children, (vmdfile) =>
                        {
                            // Each iteration writes a different VM model.
                            vmdfile.IsChecked = false;
                        });
                    });

                });

                //  parallel methods to iterate through the selected VM   
                Parallel.ForEach(checkedItems, (item) =>
                {
                    // An expanded checked node is matched by exact key. A group's key never equals
                    // datacenter plus host plus VM, so an expanded group ticks nothing here.
                    if (item.IsExpanded)
                    {
                        foreach (VMWareVirtualMachinesModel dataset in VMWareTreeBackupData)
                        {
                            foreach (VMWareVirtualMachinesModel ip in dataset.Children)
                            {
                                foreach (VMWareVirtualMachinesModel vm in ip.Children)
                                {
                                    // Exact vCenter key: datacenter, stripped host and VM name.
                                    if (item.Tag.FullPath == (dataset.VMName + StripVMCountSuffix(ip.VMName) + vm.VMName))
                                    {
                                        vm.IsChecked = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else if (item.HasChildren && string.IsNullOrEmpty(VMWareSearchText))
                    {
                        // Reached for collapsed group nodes only while no search is active.
                        foreach (VMWareVirtualMachinesModel dataset in VMWareTreeBackupData)
                        {
                            foreach (VMWareVirtualMachinesModel ip in dataset.Children)
                            {
                                foreach (VMWareVirtualMachinesModel vm in ip.Children)
                                {
                                    // A checked group node is treated as a prefix of its VMs'
                                    // keys. This comparison uses the host name with its count
                                    // suffix while group keys have it stripped, and the break
                                    // leaves the host's inner loop at the first VM that does not
                                    // match.
                                    if (!(dataset.VMName + ip.VMName + vm.VMName).Contains(item.Tag.FullPath))
                                    {
                                        break;
                                    }
                                    // Reached only while the combined text contains the node's
                                    // key.
                                    vm.IsChecked = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any other checked node, such as a leaf, or a group while a search is
                        // active, is matched by exact key.
                        foreach (VMWareVirtualMachinesModel dataset in VMWareTreeBackupData)
                        {
                            foreach (VMWareVirtualMachinesModel ip in dataset.Children)
                            {
                                foreach (VMWareVirtualMachinesModel vm in ip.Children)
                                {
                                    if (item.Tag.FullPath == (dataset.VMName + StripVMCountSuffix(ip.VMName) + vm.VMName))
                                    {
                                        vm.IsChecked = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                });

            }
            catch (Exception ex)
            {

                ObjUtil.Write_UITrace("Exception inside VMWareViewModel.SetCheckedItemsVcenter: " + ex.ToString());
            }

        }

        /// <summary>
        /// Tells the control whether a new node starts ticked. ESXi checks an untick from this
        /// session, then the saved set, then a tick from this session; vCenter reads the models and
        /// session sets only. A null location or any exception gives false.
        /// </summary>
        protected virtual bool? IsItemPreviouslyCheckedImpl(string nodeLocation)
        {
            if (nodeLocation != null)
            {
                try
                {
                    // The ESXi branch reads the saved set itself, since ESXi nodes are created
                    // before the models are checked against it.
                    if (VMwarehostType == Util.VMwareHostType.Esx)
                    {
                        // The text before ":" is the FullPath key that is stored in the session
                        // sets.
                        string normalizedKey = nodeLocation.Contains(":")
                            ? nodeLocation.Substring(0, nodeLocation.IndexOf(":"))
                            : nodeLocation;

                        // An untick in this session beats the saved set. Example: a VM saved in
                        // the set and unticked before a search stays unticked after the rebuild.
                        if (SessionUncheckedVMKeys.Contains(normalizedKey))
                            return false;

                        // Same set-name rule as the fill and save paths.
                        string strVMwareBkpSetName = string.Format("{0}({1})", GarviNix.Utility.Constants.VMWARE_BKPSET, VMWareViewModel.Instance.VMWareIPAdress);
                        if (VMWareLocalBackupOnly)
                            strVMwareBkpSetName = strVMwareBkpSetName + "[Local]";

                        string IDPWD = string.Empty;
                        string sCurrentBkpSetName = string.Empty;

                        if (ObjUtil == null)
                            return false;

                        ObjUtil.ReadUserProfile(GarviNix.Utility.Util.GetAppDataPath() + IBCOMMON + "\\", IBWINIDRIVEINI, base.ELMERAIDRIVE, "UserName", ref IDPWD);

                        // The set is read on every call, once per node.
                        List<Util.VMListDetails> savedVMList = ObjUtil.GetVMwareBackupsetContent(IDPWD, strVMwareBkpSetName);
                        if (savedVMList.Count > 0)
                        {
                            foreach (Util.VMListDetails vmlist in savedVMList)
                            {
                                // Saved key in the ESXi FullPath format: name, size and VMX path.
                                string savedKey = vmlist.VMName + vmlist.VMSize + vmlist.VMXPath;
                                try
                                {
                                    // The saved key is a prefix of the node key. A location
                                    // without ":" throws here and is skipped by the empty catch.
                                    if (nodeLocation.Substring(0, nodeLocation.IndexOf(":")).StartsWith(savedKey))
                                    {
                                        return true;
                                    }
                                }
                                catch { }
                            }
                        }
                        // VM was checked earlier in this search session but is hidden by the filter
                        if (nodeLocation.Contains(":"))
                        {
                            try
                            {
                                // The key is the part before ":".
                                if (SessionCheckedVMKeys.Contains(normalizedKey))
                                {
                                    return true;
                                }
                            }
                            catch { }
                        }
                        // Unmatched nodes start unticked.
                        return false;
                    }
                    else
                    {
                        // A location without ":" gets false.
                        if (nodeLocation.Contains(":"))
                        {

                            // The models are read rather than the saved set, because the fill
                            // methods have already ticked saved VMs through VerifyIfChecked.
                            foreach (VMWareVirtualMachinesModel dataset in VMWareTreeBackupData)
                            {
                                foreach (VMWareVirtualMachinesModel ip in dataset.Children)
                                {

                                    foreach (VMWareVirtualMachinesModel vm in ip.Children)
                                    {
                                        try
                                        {
                                            string strippedIP = StripVMCountSuffix(ip.VMName);
                                            if (nodeLocation.Substring(0, nodeLocation.IndexOf(":")).Equals(dataset.VMName + strippedIP + vm.VMName))
                                            {
                                                // Same key as compared, kept for the session
                                                // lookups.
                                                string key = dataset.VMName + strippedIP + vm.VMName;
                                                // VM is no longer checked in the current search results
                                                // (it was visited by the user and filtered out)
                                                if (SessionUncheckedVMKeys.Contains(key))
                                                {
                                                    return false;
                                                }
                                                // A model tick or a tick remembered from this
                                                // session both count.
                                                if (vm.IsChecked || SessionCheckedVMKeys.Contains(key))
                                                {
                                                    return true;
                                                }
                                            }
                                        }
                                        catch { }
                                    }
                                }
                            }
                            return false;
                        }
                        return false;
                    }
                }
                catch (Exception e)
                {
                    ObjUtil.Write_UITrace("Exception inside VMWareViewModel.IsItemPreviouslyChecked" + e.ToString());
                    return false;
                }

            }
            return false;
        }


        /// <summary>
        /// Returns the first dotted IPv4 address in the text through ipv4 and true. Octets range
        /// from 0 to 255 without leading zeros, and word boundaries stop a match inside a longer
        /// run of digits. Blank text or no match gives false with an empty ipv4.
        /// </summary>
        public bool ExtractIPV4fromBkpSetString(string bkpSetString, out string ipv4)
        {
            ipv4 = string.Empty;

            try
            {
                if (string.IsNullOrWhiteSpace(bkpSetString))
                    return false;

                // Octet alternatives are tried from longest to shortest: 250 to 255, 200 to 249,
                // 100 to 199, then 0 to 99 with no leading zero.
                string ipRegex = @"\b(?:(?:25[0-5]|2[0-4]\d|1\d{2}|[1-9]?\d)\.){3}" +
                                 @"(?:25[0-5]|2[0-4]\d|1\d{2}|[1-9]?\d)\b";

                Match match = Regex.Match(bkpSetString, ipRegex);
                if (match.Success)
                {
                    ipv4 = match.Value;
                    return true;
                }
            }
            catch (Exception e)
            {
                ObjUtil.Write_UITrace("Exception in ExtractIPfromBkpSetString: " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Reads the stored backup set text, takes the address from it and starts a login with it.
        /// If no address is found, an empty item is selected before the login call. The method
        /// returns false in every case.
        /// </summary>
        public bool ExtractIPDDetailsandAutoLogIn()
        {
            try
            {
                string sMsgArr = string.Empty;
                ObjUtil.Read_VMwareBkpSetInfo(ref sMsgArr);
                string bkpset;
                ExtractIPV4fromBkpSetString(sMsgArr, out bkpset);
                VMWareViewModel.Instance.SelectedVMWareIP = new ComboBoxItem() { item = bkpset };
                // The login command receives null as its parameter.
                VMWareViewModel.Instance.LogintoELXiCommandExecute(null);
            }
            catch (Exception e)
            {
                ObjUtil.Write_UITrace("Exception in ExtractIPDDetailsandAutoLog: " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Stores this server's details and writes one credential line per known server, each
        /// password encrypted. The host type comes from the login result when known, otherwise from
        /// the vCenter checkbox. Exceptions are swallowed.
        /// </summary>
        private void SaveVMWareLoginDetails(VmwareBackup.VMWARETYPE serverType = VmwareBackup.VMWARETYPE.Unknown)
        {
            string strString = string.Empty;
            string sPath = string.Empty;
            string enPwd = string.Empty;
            try
            {
                ObjUtil.Write_VMCredential("", true);
                if (VMWareDictLoginDetails.ContainsKey(VMWareViewModel.Instance.VMWareIPAdress.Trim()))
                {
                    VMWareDictLoginDetails.Remove(VMWareViewModel.Instance.VMWareIPAdress.Trim());
                }
                VMWareViewModel.VMLoginDetails VMLogindetails = new VMWareViewModel.VMLoginDetails();

                // An explicit server type from the login wins; otherwise the vCenter checkbox
                // decides, and esx is the default.
                if (serverType != VmwareBackup.VMWARETYPE.Unknown)
                    VMLogindetails.hosttype = serverType == VmwareBackup.VMWARETYPE.Vcenter ? "vcenter" : "esx";
                else if (VMWareViewModel.Instance.VMWareVcenterChecked)
                    VMLogindetails.hosttype = "vcenter";
                else
                    VMLogindetails.hosttype = "esx";
                VMLogindetails.ip = VMWareViewModel.Instance.VMWareIPAdress.Trim();
                VMLogindetails.port = VMWareViewModel.Instance.VMWarePort.Trim();
                VMLogindetails.username = VMWareViewModel.Instance.VMWareUserName.Trim();
                VMLogindetails.Password = VMWareViewModel.Instance.VMWarePassword;

                // The old entry for this address was removed above, so the Add cannot collide.
                VMWareDictLoginDetails.Add(VMWareViewModel.Instance.VMWareIPAdress.Trim(), VMLogindetails);

                foreach (KeyValuePair<string, VMWareViewModel.VMLoginDetails> pair in VMWareDictLoginDetails)
                {
                    enPwd = pair.Value.Password;

                    enPwd = GarviNix.Utility.Util.EncryptPwd(enPwd);

                    // One item line per server with host type, address, port, user name and
                    // encrypted password attributes.
                    strString = "<item hosttype=\"" + pair.Value.hosttype + "\" ip=\"" + pair.Value.ip + "\" port=\""
                        + String.Format("{0}", pair.Value.port) + "\" username=\"" + pair.Value.username + "\" password=\""
                        + enPwd + "\"/>" + System.Environment.NewLine;
                    // Values are concatenated into XML without escaping, and these lines turn
                    // "&amp;" and "&apos;" back into raw characters.
                    strString = strString.Replace("&amp;", "&");
                    strString = strString.Replace("&apos;", "'");

                    ObjUtil.Write_VMCredential(strString.Trim(), false);
                }

            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Rebuilds the tree after a successful login and switches the screen to the backup tab
        /// when the backup radio button is chosen. With an empty or null VM list the tree is left
        /// as it was, but the tab and destination steps still run.
        /// </summary>
        public void VMwareConnectSuccess()
        {
            try
            {
                VMWareViewModel.Instance.VMWareResetButtonVisible = false;

                // Nothing is rebuilt for an empty list; the watermark covers that case.
                if (VMWareVirtualMachines != null && VMWareVirtualMachines.Count > 0)
                {
                    // Clears the old server's nodes before the new tree is built.
                    _treeList?.ClearItems();
                    // _isChecked is set directly instead of through the property, so that the old
                    // root tick is dropped without being pushed to the new children.
                    if (_treeList?.Root != null)
                        _treeList.Root._isChecked = false;
                    if (VMwarehostType == Util.VMwareHostType.Esx)
                    {
                        ObjUtil.Write_Trace("VMWare backup: Esx login - IP:" + VMWareViewModel.Instance.VMWareIPAdress + " Port:" + VMWareViewModel.Instance.VMWarePort + " Esx Username:" + VMWareViewModel.Instance.VMWareUserName);

                        // UpdateDictionaryEsx must run before FillEsxVMBackupListTree, which only
                        // reads VMwDictEsx.
                        UpdateDictionaryEsx(VMWareViewModel.Instance.VMWareIPAdress, VMWareVirtualMachines, Util.VMwareHostType.Esx);
                        FillEsxVMBackupListTree();
                    }
                    else
                    {
                        ObjUtil.Write_Trace("VMware backup: vCenter login - IP:" + VMWareViewModel.Instance.VMWareIPAdress + " Port:" + VMWareViewModel.Instance.VMWarePort + " vCenter Username:" + VMWareViewModel.Instance.VMWareUserName);

                        FillVMBkpTreeListvCenter(VMWareVirtualMachines);
                    }
                    // The view is asked to rebuild again after the fill, and the group states are
                    // fixed once more on the result.
                    AddChildrenToTreeView?.Invoke();
                    FixupGroupCheckStates(_treeList?.Root);

                }
                // Only the backup flow moves to the backup tab; otherwise the current page stays.
                if (ServerBackupViewModel.Instance.IsVMWareBackupRadioButton)
                {
                    ServerBackupViewModel.Instance.IsLoginPageVisible = false;
                    ServerBackupViewModel.Instance.IsVMWareRestoreTabVisible = false;
                    ServerBackupViewModel.Instance.IsVMWareBackupTabVisible = true;
                }
                if (OnlineLocalCloudDriveSelectionVM != null)
                {
                    // CurrentOnlineLocalCloudDriveSelection must not be null here. A null value
                    // throws, and the empty catch skips selecting the destination option.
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
            catch (Exception e)
            { }
        }
        /// <summary>
        /// Logs in on a pool thread and applies the result on the UI thread. A request id taken at
        /// the start means a newer login makes this one's result be ignored, both for saving
        /// credentials and for updating the screen. Exceptions reset the connecting label and show
        /// the reset button.
        /// </summary>
        public async Task PerformVMwareBackupLoginAsync(string ipAddress, string userName, string password, string port)
        {
            try
            {
                // Taking a new id also marks any earlier login still running as outdated.
                int myLoginRequestId = VMWareViewModel.Instance.BeginNewVmwareLoginRequest();

                // The connecting label is shown and the reset button hidden while the login runs.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    VMWareViewModel.Instance.VMWareConnectingLabelVisible = true;
                    VMWareViewModel.Instance.VMWareResetButtonVisible = false;
                });

                // The blocking client call runs off the UI thread, and its exceptions become a
                // failed result tuple instead of escaping.
                var result = await Task.Run(() =>
                {
                    try
                    {
                        VmwareBackup.VmwareStreamingClient vmwareClient = new VmwareBackup.VmwareStreamingClient();
                        List<VMwareBackup.VirtualMachineInfo> lst = new List<VMwareBackup.VirtualMachineInfo>();
                        string sError = string.Empty;
                        string sVersion = string.Empty;
                        VmwareBackup.VMWARETYPE serverType = VmwareBackup.VMWARETYPE.Unknown;
                        // The client fills the VM list, error text, version and server type
                        // through its ref parameters.
                        vmwareClient.GetVMwaremachines(ipAddress, userName, password, port, ref lst, ref sError, ref sVersion, ref serverType);

                        // Credentials are saved only for a login with no error, a known server
                        // type and a request that is still the newest.
                        if (string.IsNullOrEmpty(sError) && serverType != VmwareBackup.VMWARETYPE.Unknown
                            && myLoginRequestId == VMWareViewModel.Instance.VmwareLoginRequestId)
                        {
                            VMWareViewModel.Instance.SaveVMWareLoginDetails(serverType);
                        }
                        // Success depends only on the error text; the UI step below also checks
                        // ServerType.
                        return (VirtualMachines: lst, Error: sError, Version: sVersion, ServerType: serverType, Success: string.IsNullOrEmpty(sError));
                    }
                    catch (Exception ex)
                    {
                        return (VirtualMachines: new List<VMwareBackup.VirtualMachineInfo>(), Error: ex.Message, Version: string.Empty, ServerType: VmwareBackup.VMWARETYPE.Unknown, Success: false);
                    }
                });

                Application.Current.Dispatcher.Invoke(() =>
                {

                    try {
                        // A newer login has started since this one, and its own continuation
                        // updates the screen.
                        if (myLoginRequestId != VMWareViewModel.Instance.VmwareLoginRequestId) {
                            return;
                        }
                        VMWareViewModel.Instance.VMWareConnectingLabelVisible = false;
                        // A success with an Unknown server type is shown as a failure.
                        if (result.Success && result.ServerType != VmwareBackup.VMWARETYPE.Unknown)
                        {
                            if (result.ServerType == VmwareBackup.VMWARETYPE.Esx)
                            {
                                this.VMwarehostType = Util.VMwareHostType.Esx;
                                this.IsVMWareEsxLogin = true;
                            }
                            else if (result.ServerType == VmwareBackup.VMWARETYPE.Vcenter)
                            {
                                this.VMwarehostType = Util.VMwareHostType.Vcenter;
                                this.IsVMWareEsxLogin = false;
                            }
                            // Marks the login as successful for the server backup screen.
                            ServerBackupViewModel.Instance.IsVMwareLoginSuccess = true;
                            this.VMVersion = result.Version;
                            this.VMWareVirtualMachines = result.VirtualMachines;
                            // Both lists start as the same instance, which GetChildrenVcenter
                            // reads as no search being active.
                            this.VMWareVirtualMachinesAll = result.VirtualMachines;
                            // A new login resets search, sort, the selection count and both
                            // session key sets, so keys from the previous server cannot carry
                            // over.
                            this.VMWareSearchText = string.Empty;
                            this.SortByColumnName = string.Empty;
                            this.IsAscendingSort = true;
                            this.SelectedVMCount = 0;
                            this.SessionCheckedVMKeys.Clear();
                            this.SessionUncheckedVMKeys.Clear();
                            this.VMWareMachinesLoaded = true;
                            // An empty VM list shows the no-items watermark.
                            this.IsNoVMsWatermarkVisible = result.VirtualMachines.Count == 0;
                            this.NoVMsWatermarkText = LocalizationUtility.GetLocalizationString("LBL_NOITEM");
                            // Builds the tree and switches tabs now that the lists and type are
                            // set.
                            this.VMwareConnectSuccess();
                        }
                        else
                        {
                            // A failed login hides the watermark and offers the reset button.
                            this.IsNoVMsWatermarkVisible = false;
                            VMWareViewModel.Instance.VMWareResetButtonVisible = true;
                            // Keeps only the first line of the error, then the part from
                            // "Exception:" onward, and maps known texts to localized messages. The
                            // credential check compares against a text that starts with a space,
                            // so the exact server wording must match.
                            string sErrMessage = !string.IsNullOrEmpty(result.Error)
                                ? result.Error.ChopOffAfter("\r\n").ChopOffBefore("Exception:")
                                : LocalizationUtility.GetLocalizationString("VMWARE_UNABLE_TO_CONN_VM_SERVER");
                            // Any text that is not one of the known messages below is shown as the
                            // server sent it.
                            VMWareViewModel.Instance.VMWareLoginErrorMessage = sErrMessage;
                            if (VMWareViewModel.Instance.VMWareLoginErrorMessage == "Unable to connect to the remote server")
                            {
                                VMWareViewModel.Instance.VMWareLoginErrorMessage = LocalizationUtility.GetLocalizationString("VMWARE_LGN_UNABLE_SERVER");
                            }
                            else if (VMWareViewModel.Instance.VMWareLoginErrorMessage == " Cannot complete login due to an incorrect user name or password.")
                            {
                                VMWareViewModel.Instance.VMWareLoginErrorMessage = LocalizationUtility.GetLocalizationString("VMWARE_LGN_INCRT_UNAME_PWD");
                            }
                            else if (VMWareViewModel.Instance.VMWareLoginErrorMessage == "Invalid URI: Invalid port specified.")
                            {
                                VMWareViewModel.Instance.VMWareLoginErrorMessage = LocalizationUtility.GetLocalizationString("VMWARE_LGN_INALID_PORT");
                            }
                            // The error label is shown for every failure.
                            VMWareViewModel.Instance.IsVMWareLoginErrorMessageVisible = true;
                        }
                    }
                    catch (Exception e) {
                        // A failure while applying the result leaves the screen ready for a retry.
                        this.ObjUtil.Write_Trace(string.Format("Error updating UI after VMware login: {0}", e));
                        VMWareViewModel.Instance.VMWareConnectingLabelVisible = false;
                        VMWareViewModel.Instance.VMWareResetButtonVisible = true;
                    }
                });

            }
            catch (Exception e)
            {
                ObjUtil.Write_Trace(string.Format("Error in PerformVMwareBackupLoginAsync: {0}", e));
                // Also resets the connecting label and shows the reset button from the outer
                // catch.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    VMWareViewModel.Instance.VMWareConnectingLabelVisible = false;
                    VMWareViewModel.Instance.VMWareResetButtonVisible = true;
                });
            }
        }

        /// <summary>
        /// Handler for the destination control; records the local drive only while the local option
        /// is active. A sender of another type throws and is traced.
        /// </summary>
        internal void ConfigureBackupLocation(object sender, EventArgs e)
        {
            try
            {
                BriveDor.ViewModels.ServerBackup.CommonControls.OnlineLocalCloudDriveSelectionViewModel BackupDestinationSelectionViewModel = sender as BriveDor.ViewModels.ServerBackup.CommonControls.OnlineLocalCloudDriveSelectionViewModel;
                if (VMWareLocalBackupOnly)
                {
                    selectedLocalDrive = BackupDestinationSelectionViewModel.LocalBackupDestination;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in VMWareViewModel.ConfigureBackupLocation: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Switches to online: clears the other destination flags, keeps the control's view model
        /// for later and refills the tree, so ticks come from the set name without [Local]. A
        /// sender of another type throws and is traced.
        /// </summary>
        internal void ConfigureOnlinebackupControls(object sender, EventArgs e)
        {
            try
            {
                OnlineLocalCloudDriveSelectionVM = sender as BriveDor.ViewModels.ServerBackup.CommonControls.OnlineLocalCloudDriveSelectionViewModel;
                OnlineLocalCloudDriveSelectionVM.IsBrivedorExpressCloudBackup = false;
                OnlineLocalCloudDriveSelectionVM.IsLocalCloudBackup = false;
                VMWareLocalBackupOnly = false;
                IsOnlineCloudBackup = true;

                // An Unknown host type refills nothing.
                if (VMwarehostType == Util.VMwareHostType.Esx)
                {
                    FillEsxVMBackupListTree();
                }
                else if (VMwarehostType == Util.VMwareHostType.Vcenter)
                {
                    FillVMBkpTreeListvCenter(VMWareVirtualMachines);
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception inside VMWareViewModel.ConfigureOnlinebackupControls" + ex.ToString());

            }
        }

        /// <summary>
        /// Switches to express. The set name gets no [Local] suffix, so ticks come from the same
        /// set as online. The drive comes from VMWARE_EXPRESSDRIVE, falling back to PortableDrive
        /// in the application path.
        /// </summary>
        internal void ConfigureBrivedorExpressbackupControls(object sender, EventArgs e)
        {
            try
            {
                ((BriveDor.ViewModels.ServerBackup.CommonControls.OnlineLocalCloudDriveSelectionViewModel)sender).IsLocalCloudBackup = false;
                ((BriveDor.ViewModels.ServerBackup.CommonControls.OnlineLocalCloudDriveSelectionViewModel)sender).IsOnlineCloudBackup = false;
                // The same sender, used below to show the drive.
                BriveDor.ViewModels.ServerBackup.CommonControls.OnlineLocalCloudDriveSelectionViewModel BackupDestinationSelectionViewModel = sender as BriveDor.ViewModels.ServerBackup.CommonControls.OnlineLocalCloudDriveSelectionViewModel;
                VMWareLocalBackupOnly = false;
                IsOnlineCloudBackup = false;

                sDrive = string.Empty;
                // The per-user profile is tried first, then the application path.
                ObjUtil.ReadUserProfile(Util.GetLocalPath(), string.Format(@"\{0}\{1}", base.IBCOMMON, IBWINIDRIVEINI), base.ELMERAIDRIVE, "VMWARE_EXPRESSDRIVE", ref sDrive);
                if (string.IsNullOrEmpty(sDrive))
                {
                    //Look in the user apppath
                    ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, base.ELMERAIDRIVE, "PortableDrive", ref sDrive);
                }
                BackupDestinationSelectionViewModel.ExpressBackupDestination = sDrive;
                selectedExpressDrive = sDrive;
                // Unlike the online handler, every non-ESXi type takes the vCenter refill.
                if (VMwarehostType == Util.VMwareHostType.Esx)
                {
                    FillEsxVMBackupListTree();
                }
                else
                {
                    FillVMBkpTreeListvCenter(VMWareVirtualMachines);
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception inside VMWareViewModel.ConfigureOnlinebackupControls" + ex.ToString());
            }
        }
        /// <summary>
        /// Switches to local: VMWareLocalBackupOnly adds [Local] to the set names, the drive comes
        /// from VMWARE_LOCALDRIVE, then LocalPortableDrive, then PortableDrive, and the tree refill
        /// takes its ticks from the local set.
        /// </summary>
        internal void ConfigureLocalCloudbackupControls(object sender, EventArgs e)
        {
            try
            {
                ((BriveDor.ViewModels.ServerBackup.CommonControls.OnlineLocalCloudDriveSelectionViewModel)sender).IsOnlineCloudBackup = false;
                BriveDor.ViewModels.ServerBackup.CommonControls.OnlineLocalCloudDriveSelectionViewModel BackupDestinationSelectionViewModel = sender as BriveDor.ViewModels.ServerBackup.CommonControls.OnlineLocalCloudDriveSelectionViewModel;
                VMWareLocalBackupOnly = true;
                IsOnlineCloudBackup = false;

                sDrive = string.Empty;
                ObjUtil.ReadUserProfile(Util.GetLocalPath(), string.Format(@"\{0}\{1}", base.IBCOMMON, IBWINIDRIVEINI), base.ELMERAIDRIVE, "VMWARE_LOCALDRIVE", ref sDrive);
                if (string.IsNullOrEmpty(sDrive))
                {
                    //Look in the user apppath
                    ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, base.ELMERAIDRIVE, "LocalPortableDrive", ref sDrive);
                    if (string.IsNullOrEmpty(sDrive))
                    {
                        ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, base.ELMERAIDRIVE, "PortableDrive", ref sDrive);
                    }
                }
                // Shown in the control and kept for VMWareSaveBackupSet.
                BackupDestinationSelectionViewModel.LocalBackupDestination = sDrive;
                selectedLocalDrive = sDrive;
                if (VMwarehostType == Util.VMwareHostType.Esx)
                {
                    FillEsxVMBackupListTree();
                }
                else
                {
                    FillVMBkpTreeListvCenter(VMWareVirtualMachines);
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception inside VMWareViewModel.ConfigureOnlinebackupControls" + ex.ToString());
            }
        }

        /// <summary>
        /// True when any character is above 127, outside 7-bit ASCII. Example: a name with "é"
        /// (233) gives true. Null or empty input is logged and gives false.
        /// </summary>
        public bool IsUnicode(string input)
        {
            try
            {
                if (string.IsNullOrEmpty(input))
                    throw new ArgumentException("Input cannot be null or empty.");

                return input.Any(c => c > 127);
            }
            catch (ArgumentException ex)
            {
                ObjUtil.Write_Trace("Argument exception: " + ex.Message);
                // Handle the case where the input is invalid, e.g., return false.
                return false;
            }
            catch (Exception ex)
            {
                // Handle other unexpected exceptions.
                ObjUtil.Write_Trace("An error occurred: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// True when the name contains any character from Path.GetInvalidFileNameChars; on Windows,
        /// for example, a name with ":" gives true. Blank names give false.
        /// </summary>
        public bool ContainsInvalidWindowsFileNameChars(string name)
        {
            try
            {
                // Quick guard for null or empty string
                if (string.IsNullOrWhiteSpace(name))
                    return false;

                char[] invalidChars = Path.GetInvalidFileNameChars();
                return name.IndexOfAny(invalidChars) >= 0;
            }
            catch (Exception ex)
            {
                // Handle other unexpected exceptions.
                ObjUtil.Write_Trace("An error occurred: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Handles TCP messages. Login responses update the autocomplete lists and credentials and
        /// rebuild the tree; VDDK download responses are forwarded; progress responses update the
        /// progress view; a scheduled backup result resets it. Every exception is swallowed.
        /// </summary>
        public void Instance_MessageReceived_working(object sender, TCPMessage message)
        {
            try
            {
                if (message is AdvanceBackupResponse)
                {
                    AdvanceBackupResponse advResp = message as AdvanceBackupResponse;
                    switch (advResp.CommandType)
                    {
                        case AdvanceCommands.VMwareLogin:
                            {
                                if (advResp != null)
                                {
                                    if (advResp.IsSuccess)
                                    {
                                        // The version is set on the UI thread before it is written
                                        // to the profile below.
                                        Application.Current.Dispatcher.Invoke(new Action(() =>
                                        {
                                            VMVersion = advResp.VMVersion;
                                        }));
                                        try
                                        {
                                            string sVmwareIP = string.Empty;
                                            // Each of the three lists is read, extended and
                                            // written back separately.
                                            ObjUtil.ReadFromIni(Util.GetAppDataPath() + "IBCOMMON\\", "AutoComp.ini", "VMwareLogin", "IPAddress", ref sVmwareIP);
                                            // AutoComp.ini stores past IPs, ports and user names
                                            // as comma lists for autocomplete. A value is appended
                                            // only if it is not already present.
                                            List<string> savedVmwareIP = new List<string>(sVmwareIP.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                                            // Example: stored "a,b" and address c give "a,b,c". An
                                            // empty stored value gives ",c", which the trim turns
                                            // into "c" when written.
                                            if (!savedVmwareIP.Contains(VMWareViewModel.Instance.VMWareIPAdress))
                                            {
                                                sVmwareIP = sVmwareIP + ',' + VMWareViewModel.Instance.VMWareIPAdress;
                                                ObjUtil.WriteIntoIni(Util.GetAppDataPath() + "IBCOMMON\\", "AutoComp.ini", "VMwareLogin", "IPAddress", sVmwareIP.Trim(new char[] { ',' }));

                                            }
                                            savedVmwareIP.Clear();

                                            sVmwareIP = string.Empty;
                                            ObjUtil.ReadFromIni(Util.GetAppDataPath() + "IBCOMMON\\", "AutoComp.ini", "VMwareLogin", "Port", ref sVmwareIP);
                                            savedVmwareIP = new List<string>(sVmwareIP.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                                            if (!savedVmwareIP.Contains(VMWareViewModel.Instance.VMWarePort))
                                            {
                                                sVmwareIP = sVmwareIP + ',' + VMWareViewModel.Instance.VMWarePort;
                                                ObjUtil.WriteIntoIni(Util.GetAppDataPath() + "IBCOMMON\\", "AutoComp.ini", "VMwareLogin", "Port", sVmwareIP.Trim(new char[] { ',' }));
                                            }
                                            if (!string.IsNullOrEmpty(sVmwareIP.Trim(new char[] { ',' })))
                                            {
                                                sVmwareIP = sVmwareIP.Trim(new char[] { ',' });
                                            }
                                            savedVmwareIP.Clear();

                                            sVmwareIP = string.Empty;
                                            ObjUtil.ReadFromIni(Util.GetAppDataPath() + "IBCOMMON\\", "AutoComp.ini", "VMwareLogin", "UserName", ref sVmwareIP);
                                            savedVmwareIP = new List<string>(sVmwareIP.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                                            if (!savedVmwareIP.Contains(VMWareViewModel.Instance.VMWareUserName))
                                            {
                                                sVmwareIP = sVmwareIP + ',' + VMWareViewModel.Instance.VMWareUserName;
                                                ObjUtil.WriteIntoIni(Util.GetAppDataPath() + "IBCOMMON\\", "AutoComp.ini", "VMwareLogin", "UserName", sVmwareIP.Trim(new char[] { ',' }));
                                            }
                                            if (!string.IsNullOrEmpty(sVmwareIP.Trim(new char[] { ',' })))
                                            {
                                                sVmwareIP = sVmwareIP.Trim(new char[] { ',' });
                                            }
                                            savedVmwareIP.Clear();
                                        }
                                        catch (Exception ee)
                                        {
                                        }
                                        // Credentials are saved only when an address is known.
                                        if (VMWareViewModel.Instance.VMWareIPAdress != null)
                                        {
                                            SaveVMWareLoginDetails(VmwareBackup.VMWARETYPE.Unknown);
                                        }


                                        // Written whether or not the host type is known.
                                        ObjUtil.WriteUserProfile(Util.GetAppDataPath() + "IBCOMMON\\", IBWINIDRIVEINI, base.ELMERAIDRIVE, "VMwareVersion", VMVersion);

                                        // When the host type is still unknown, the tree is not
                                        // rebuilt and the login is not marked as successful.
                                        if (VMwarehostType == Util.VMwareHostType.Unknown)
                                            break;

                                        // Marks the login as successful before the tree is
                                        // rebuilt.
                                        ServerBackupViewModel.Instance.IsVMwareLoginSuccess = true;
                                        if (ServerBackupViewModel.Instance.IsVMWareBackupRadioButton)
                                        {
                                            Application.Current.Dispatcher.Invoke(new Action(() =>
                                            {
                                                // The list comes from the response's Response
                                                // object. Any other type gives null, and
                                                // VMwareConnectSuccess then builds no tree.
                                                VMWareVirtualMachines = advResp.Response as List<VMwareBackup.VirtualMachineInfo>;
                                                // Both lists start as the same instance, meaning no
                                                // search.
                                                this.VMWareVirtualMachinesAll = this.VMWareVirtualMachines;
                                                this.VMWareSearchText = string.Empty;
                                                this.SortByColumnName = string.Empty;
                                                this.IsAscendingSort = true;
                                                this.SelectedVMCount = 0;
                                                this.SessionCheckedVMKeys.Clear();
                                                this.SessionUncheckedVMKeys.Clear();
                                                this.VMWareMachinesLoaded = true;
                                                VMWareViewModel.Instance.VMWareConnectingLabelVisible = false;
                                                // Rebuilds the tree on the UI thread with the fresh
                                                // list.
                                                this.VMwareConnectSuccess();
                                            }));
                                        }
                                    }
                                    else
                                    {
                                        string strErrMessage = string.Empty;
                                        if (string.IsNullOrEmpty(advResp.ErrorMessage))
                                        {
                                            // An empty error text falls back to the generic
                                            // connection message.
                                            strErrMessage = LocalizationUtility.GetLocalizationString("VMWARE_UNABLE_TO_CONN_VM_SERVER");
                                        }
                                        else
                                        {
                                            strErrMessage = advResp.ErrorMessage;
                                            // Known server texts are mapped to localized messages
                                            // by substring; any other text is shown as it came.
                                            if (strErrMessage.Contains("The session is not authenticated."))//session not authenticated
                                            {
                                                strErrMessage = LocalizationUtility.GetLocalizationString("VMWARE_SESS_NOT_AUTH");//Session Authentication Failed
                                            }
                                            else if (strErrMessage.Contains("Incorrect user name or password"))
                                            {
                                                strErrMessage = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN_ERR_6");
                                            }
                                            else if (strErrMessage.Contains("Unable to connect to the remote server") || strErrMessage.Contains("The remote name could not be resolved"))
                                            {
                                                strErrMessage = LocalizationUtility.GetLocalizationString("VMWARE_LOGIN_ERR_5");
                                            }
                                        }
                                        Application.Current.Dispatcher.Invoke(new Action(() =>
                                        {
                                            // Marked loaded even on failure, so the screen stops
                                            // waiting.
                                            VMWareMachinesLoaded = true;
                                            VMWareViewModel.Instance.VMWareConnectingLabelVisible = false;
                                            //VMWare error message
                                            if (!ServerBackupViewModel.Instance.VMWareErrorMsgShown)
                                            {
                                                // The lock around the second check keeps the error
                                                // popup from being shown twice by concurrent
                                                // messages.
                                                lock (_object)
                                                {
                                                    if (!ServerBackupViewModel.Instance.VMWareErrorMsgShown)
                                                    {
                                                        ServerBackupViewModel.Instance.VMWareErrorMsgShown = true;
                                                        BriveDorMessageBoxForm.Show(strErrMessage, PopupType.Warning, WindowType.Application);
                                                    }
                                                }
                                            }
                                        }));
                                    }
                                }
                                break;
                            }
                        case AdvanceCommands.VMwareVDDKDownload:
                            {
                                // Processes the result before the flag below is set.
                                HandleVDDKDownloadResponse(advResp.IsSuccess, advResp.ErrorMessage);
                                // Set after the handler returns, which on success includes its
                                // two-second sleep.
                                bVDDKDownloadRespReceived = true;
                                break;
                            }
                    }
                }
                else if (message is ProgressResponse)
                {
                    try
                    {
                        string value = string.Empty;
                        ProgressResponse response = message as ProgressResponse;
                        // A failed-backup message only hides the progress tab.
                        if (response.sCalledFrom.ToLower().Equals("vmwarebackupfailed"))
                        {
                            this.IsProgressTabVisible = false;
                            return;
                        }
                        string sender1 = response.Contents;
                        // Contents are "::"-separated, with the message index in element 0 and the
                        // progress XML in element 1. Split never returns an empty array, so the
                        // length check never fires. A message with no "::" throws when element 1
                        // is read, and the exception is swallowed.
                        string[] messageArr = sender1.Split(new string[] { "::" }, StringSplitOptions.None);
                        if (messageArr.Length == 0)
                        {
                            this.ObjUtil.Write_Trace("ERROR: VMware-Instance_MessageReceived()-Array empty. Contents value:" + sender1);
                            return;
                        }
                        try
                        {
                            // The same split is done again for the parser.
                            string[] separators = sender1.Split(new string[] { "::" }, StringSplitOptions.None);
                            AttributeDetails backUpSetDetails = ProgressParser.GetAttributeDetailsFromXml(separators, "backup");
                            // Express is chosen by a name prefix, an [express] suffix or the
                            // message index; Local likewise; Online only by the index. If nothing
                            // matches, the previous selection stays.
                            if (backUpSetDetails.fBackUpsetName.StartsWith("ExpressBackupSet_") || backUpSetDetails.fBackUpsetName.ToLowerInvariant().EndsWith("[express]") || (short.Parse(separators[0])) == (short)MessageIndex.ExpressBackupOnlineInProgress)
                            {
                                this.CurrentOnlineLocalCloudDriveSelection = "Express";
                            }
                            else if (backUpSetDetails.fBackUpsetName.StartsWith("LocalBackupSet_") || backUpSetDetails.fBackUpsetName.ToLowerInvariant().EndsWith("[local]") || (short.Parse(separators[0])) == (short)MessageIndex.LocalBackupInProgress)
                            {
                                this.CurrentOnlineLocalCloudDriveSelection = "Local";
                            }
                            else if ((short.Parse(separators[0])) == (short)MessageIndex.BackupInProgress)
                            {
                                this.CurrentOnlineLocalCloudDriveSelection = "Online";
                            }
                        }
                        catch (Exception ex1)
                        {
                            ObjUtil.Write_UITrace("Error in SqlBackupViewModel.Instance_MessageReceived.SelectingTheBackuptypeRadioButton: " + ex1.Message.ToString());
                        }
                        // Element 0 must parse as a ProgressType name or number; otherwise
                        // Enum.Parse throws and the message is dropped.
                        ProgressType progressType = (ProgressType)Enum.Parse(typeof(ProgressType), messageArr[0]);
                        // The && terms bind inside their parentheses, so any content mentioning
                        // VMware or IDVMwareBkset passes whatever its type.
                        if ((progressType == ProgressType.GetBackupsetFileSummaryDetails) || (message.Contents.Contains("VMware")) || (message.Contents.Contains("IDVMwareBkset")) ||
                            (progressType == ProgressType.BackupFinishedMessage) && ((message.Contents.Contains("IDVMwareBkset")) || (message.Contents.Contains("MSG_ADV_VMWARE_BKPPROG")))
                            || ((progressType == ProgressType.DedupBackupFinishedMessage) && ((message.Contents.Contains("IDVMwareBkset")) || (message.Contents.Contains("MSG_ADV_VMWARE_BKPPROG")))))
                        {
                            if (progressType == ProgressType.DedupBackupFinishedMessage)
                            {
                                islocalprogress = true;
                            }
                            else
                            {
                                islocalprogress = false;
                            }
                            bool isOnline = false;
                            value = string.Empty;
                            // The current set name chooses between online and offline below.
                            ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + @"\", IBWININI, ELMERAIDRIVE, "ExchangeCurrBackupSetName", ref value);
                            // The destination is taken from the current backup set name. A
                            // "[local]" or "[express]" suffix means an offline backup, which
                            // drives the elapsed-time display.
                            if (value.Trim().ToLowerInvariant().EndsWith("[local]") || value.Trim().ToLowerInvariant().EndsWith("[express]"))
                            {
                                isOnline = false;
                                islocalprogress = true;
                            }
                            else
                            {
                                isOnline = true;
                                islocalprogress = false;
                            }
                            // Dedup messages pass unless they belong to disk or system image
                            // backups.
                            if (response.OpType == OpType.Backup || (message.Contents.Contains("VMware")) || (message.Contents.Contains("IDVMwareBkset")) || (response.OpType == OpType.Dedup && !message.Contents.Contains("IDDiskImageBkset") && !message.Contents.Contains("IDSystemImageBkset") && !message.Contents.Contains("Disk Image local backup is in progress")))
                            {

                                string strVal = "";
                                #region Adv: Backup is paused?

                                //11.24 ~ in APP, user pauses via app, onClick of PauseBackup, Instance_IsBackupPaused is called   
                                //11.25 by default when a backup is started, PAUSEBACKUP is resetted to 0   
                                //11.26 if user pauses via app, PAUSEBACKUP will be set to 1

                                ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + @"\" + CurrentUserData.Username + @"\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", ref strVal);

                                string pauseval = string.Empty;
                                ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + @"\", IBWININI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref pauseval);

                                #endregion

                                // messageArr[1] is the progress XML passed on to
                                // UpdateBkpProgress.
                                UpdateBkpProgress(response, messageArr[1], isOnline, response.OpType, value);
                            }
                        }
                    }
                    catch (ObjectDisposedException) { }
                    catch (Exception ex) { }
                }
                else if (message is BackupRestoreResult)
                {
                    BackupRestoreResult backupRestoreResult = message as BackupRestoreResult;
                    string sCurrBkpset = "";
                    // The cached progress response no longer applies once a result arrives.
                    cachedresponse = null;
                    ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + @"\", IBWININI, ELMERAIDRIVE, "AppProfileUser", ref sCurrBkpset);
                    // Only results for a scheduled backup reset the view in this handler; the
                    // OpType check ignores case.
                    if (string.Compare(backupRestoreResult.OpType, "Backup", true) == 0 && backupRestoreResult.IsSchedule)
                    {
                        this.IsProgressTabVisible = false;

                        DummyProgressValue = 0;
                        backupElapsed_Stopwatch.Stop();
                        backupElapsed_Stopwatch.Reset();
                        backupElapsed_Timer.Stop();
                        // Removes vmwbkp.txt from the app data IBCOMMON folder.
                        Util.DeleteFileEx(Util.GetAppDataPath() + "\\IBCOMMON\\vmwbkp.txt");
                        CurrentOnlineLocalCloudDriveSelection = "Online";
                        VmwareBackupProgressInstance.ShowConnecting = false;
                        VmwareBackupProgressInstance.IsPauseVisible = false;
                        // Unsubscribing the pause handler on completion keeps the next backup from
                        // receiving duplicate pause calls. The handler is added again on each
                        // VMware progress message.
                        ViewModelServices.BackupViewModelService.Instance.IsBackupPaused -= Instance_IsBackupPaused;
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Event-based variant of the progress branch in Instance_MessageReceived_working. It
        /// passes every OpType.Backup message and every dedup-finished message, besides the VMware
        /// content checks.
        /// </summary>
        public void BackupProgressResponseReceived(object sender, ProgressResponse message)
        {
            try
            {
                string value = string.Empty;
                ProgressResponse response = message;
                if (response.sCalledFrom.ToLower().Equals("vmwarebackupfailed"))
                {
                    this.IsProgressTabVisible = false;
                    return;
                }
                string sender1 = response.Contents;
                string[] messageArr = sender1.Split(new string[] { "::" }, StringSplitOptions.None);
                if (messageArr.Length == 0)
                {
                    this.ObjUtil.Write_Trace("ERROR: VMware-Instance_MessageReceived()-Array empty. Contents value:" + sender1);
                    return;
                }
                try
                {
                    string[] separators = sender1.Split(new string[] { "::" }, StringSplitOptions.None);
                    AttributeDetails backUpSetDetails = ProgressParser.GetAttributeDetailsFromXml(separators, "backup");
                    if (backUpSetDetails.fBackUpsetName.StartsWith("ExpressBackupSet_") || backUpSetDetails.fBackUpsetName.ToLowerInvariant().EndsWith("[express]") || (short.Parse(separators[0])) == (short)MessageIndex.ExpressBackupOnlineInProgress)
                    {
                        this.CurrentOnlineLocalCloudDriveSelection = "Express";
                    }
                    else if (backUpSetDetails.fBackUpsetName.StartsWith("LocalBackupSet_") || backUpSetDetails.fBackUpsetName.ToLowerInvariant().EndsWith("[local]") || (short.Parse(separators[0])) == (short)MessageIndex.LocalBackupInProgress)
                    {
                        this.CurrentOnlineLocalCloudDriveSelection = "Local";
                    }
                    else if ((short.Parse(separators[0])) == (short)MessageIndex.BackupInProgress)
                    {
                        this.CurrentOnlineLocalCloudDriveSelection = "Online";
                    }
                }
                catch (Exception ex1)
                {
                    ObjUtil.Write_UITrace("Error in SqlBackupViewModel.Instance_MessageReceived.SelectingTheBackuptypeRadioButton: " + ex1.Message.ToString());
                }
                ProgressType progressType = (ProgressType)Enum.Parse(typeof(ProgressType), messageArr[0]);
                if ((response.OpType == OpType.Backup) || (progressType == ProgressType.GetBackupsetFileSummaryDetails) || (message.Contents.Contains("VMware")) || (message.Contents.Contains("MSG_ADV_VMWARE_BKPPROG"))
                    || (progressType == ProgressType.DedupBackupFinishedMessage))
                {
                    if (progressType == ProgressType.DedupBackupFinishedMessage)
                    {
                        islocalprogress = true;
                    }
                    else
                    {
                        islocalprogress = false;
                    }
                    bool isOnline = false;
                    value = string.Empty;
                    ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + @"\", IBWININI, ELMERAIDRIVE, "ExchangeCurrBackupSetName", ref value);
                    // Here islocalprogress itself also forces the offline path, so dedup-finished
                    // messages always count as local.
                    if (value.Trim().ToLowerInvariant().EndsWith("[local]") || value.Trim().ToLowerInvariant().EndsWith("[express]") || islocalprogress)
                    {
                        isOnline = false;
                        islocalprogress = true;
                    }
                    else
                    {
                        isOnline = true;
                        islocalprogress = false;
                    }

                    string strVal = "";
                    #region Adv: Backup is paused?

                    //11.24 ~ in APP, user pauses via app, onClick of PauseBackup, Instance_IsBackupPaused is called   
                    //11.25 by default when a backup is started, PAUSEBACKUP is resetted to 0   
                    //11.26 if user pauses via app, PAUSEBACKUP will be set to 1

                    ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + @"\" + CurrentUserData.Username + @"\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", ref strVal);

                    string pauseval = string.Empty;
                    ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + @"\", IBWININI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref pauseval);

                    #endregion

                    // messageArr[1] is the progress XML.
                    UpdateBkpProgress(response, messageArr[1], isOnline, response.OpType, value);
                }
            }
            catch (ObjectDisposedException) { }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Ends a backup: unsubscribes both TCP handlers, stops the clock, hides and resets the
        /// progress view on the UI thread, deletes vmwbkp.txt and sets the selection back to
        /// Online.
        /// </summary>
        public void BackupCompletedMessageReceived(object sender, BackupRestoreResult backupRestoreResult)
        {
            try
            {
                // Both handlers are removed first, so later progress messages do not reach this
                // instance.
                BriveDor.ViewModels.TCP.TCPClientOperations.Instance.BackupProgressResponseReceived -= BackupProgressResponseReceived;
                BriveDor.ViewModels.TCP.TCPClientOperations.Instance.BackupCompletedMessageReceived -= BackupCompletedMessageReceived;
                backupElapsed_Stopwatch.Stop();
                backupElapsed_Stopwatch.Reset();
                // Stopping the timer stops the tick that would show the tab again.
                backupElapsed_Timer.Stop();
                string sCurrBkpset = "";
                cachedresponse = null;
                ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + @"\", IBWININI, ELMERAIDRIVE, "AppProfileUser", ref sCurrBkpset);
                // The view properties are changed on the UI thread.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Goes through VMWareViewModel.Instance.VMwareBackupVM rather than this
                    // object.
                    VMWareViewModel.Instance.VMwareBackupVM.IsProgressTabVisible = false;
                    VMWareViewModel.Instance.VMwareBackupVM.isVMWareBackupProgressSubScribed = false;
                    DummyProgressValue = 0;
                    VmwareBackupProgressInstance.ShowConnecting = false;
                    VmwareBackupProgressInstance.IsPauseVisible = false;
                }));
                Util.DeleteFileEx(Util.GetAppDataPath() + "\\IBCOMMON\\vmwbkp.txt");
                CurrentOnlineLocalCloudDriveSelection = "Online";
                ViewModelServices.BackupViewModelService.Instance.IsBackupPaused -= Instance_IsBackupPaused;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in VmwareBackupViewModel.BackupCompletedMessageReceived " + ex.Message);
            }
        }

        /// <summary>
        /// On failure shows the error unless it is the user-cancel text. On success sets the shared
        /// success flag and blocks the calling thread for two seconds.
        /// </summary>
        private void HandleVDDKDownloadResponse(bool IsSuccess, string ErrorMessage)
        {
            try
            {
                ObjUtil.Write_Trace("VMWareControl: Received AdvanceBackupResponse for HandleVDDKDownloadResponse TCP message.");
                if (!IsSuccess)
                {
                    // ErrorMessage is read before the empty check, so a null message throws here
                    // and is only logged.
                    if (!ErrorMessage.Contains("Operation canceled by user. Form was closed while operation was in progress.") && !string.IsNullOrEmpty(ErrorMessage))
                    {
                        BriveDorMessageBoxForm.Show(ErrorMessage, PopupType.Warning, WindowType.Schedule, false);
                    }
                    return;
                }
                else
                {
                    // A static flag on VMWareViewModel, shared across instances.
                    VMWareViewModel.bVDDKDownLoadSuccess = true;
                    Thread.Sleep(2000);
                }
            }
            catch (Exception Ex)
            {
                ObjUtil.Write_Trace(ObjUtil.FormatExceptionData(Ex));
                return;
            }
        }

        /// <summary>
        /// Reads the per-user and scheduled pause flags. Either one equal to "1" latches
        /// bPauseBackup and reports a pause; otherwise, or on an exception, it returns false.
        /// </summary>
        public bool CheckBackupPauseFromTray()
        {
            try
            {
                string strVal = "";
                string pauseval = "";
                ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + @"\" + CurrentUserData.Username + @"\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", ref strVal);
                ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref pauseval);
                // Only the exact value "1" counts as paused.
                if (strVal == "1" || pauseval == "1")
                {
                    bPauseBackup = true;
                    ObjUtil.Write_Trace("Paused from CheckBackupPauseFromTray");
                    return true;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace($"Exception in CheckBackupPauseFromTray:{ex}");
            }
            return false;
        }

        /// <summary>
        /// Applies one progress message to the view. Retry and download messages only change the
        /// header; otherwise, unless paused, a VMware start message resets the view, and messages
        /// for the current user fill counters, percentage, file name and the clock. Online dedup
        /// users get a single-phase display; others get two phases, 0 to 50 percent for the temp
        /// copy and 50 to 100 for the VMware set.
        /// </summary>
        public void UpdateBkpProgress(ProgressResponse response, string strMsgArr, bool bIsOnline, OpType opType, string strCurrBkpSetName)
        {
            try
            {
                string messageArr;

                Client.Utility.AttributeDetails backUpSetDetails = ProgressParser.GetAttributeDetailsFromXml(response.Contents.Split(new string[] { "::" }, StringSplitOptions.None), "backup");
                // MSG_RETRYING is compared as a key, and its localized text is shown when one
                // exists.
                if (backUpSetDetails.fDesc == "MSG_RETRYING")
                {
                    string desc = LocalizationUtility.GetLocalizationString(backUpSetDetails.fDesc);
                    if (string.IsNullOrEmpty(desc))
                    {
                        desc = backUpSetDetails.fDesc;
                    }
                    VmwareBackupProgressInstance.HeaderText = desc;
                    VmwareBackupProgressInstance.IsProgressPercentVisible = false;
                    VmwareBackupProgressInstance.EstimatedTimeLeft = LocalizationUtility.GetLocalizationString("MSG_CALCULATING");
                }
                else if (backUpSetDetails.fDesc == LocalizationUtility.GetLocalizationString("VMWARE_DOWNLOAD"))
                {
                    // The download view starts from a reset display.
                    VmwareBackupProgressInstance.ProgressReset(true);
                    // The timer runs during the download, but the elapsed label is hidden and the
                    // stopwatch is not restarted here.
                    backupElapsed_Timer.Start();
                    VmwareBackupProgressInstance.HeaderText = LocalizationUtility.GetLocalizationString("VMWARE_DOWNLOAD");
                    StartMillisecond = 0L;

                    VmwareBackupProgressInstance.IsCompletedRemainingFilesVisible = false;
                    VmwareBackupProgressInstance.IsEstimatedTimeLeftVisible = false;
                    VmwareBackupProgressInstance.IsProgressPercentVisible = false;
                    VmwareBackupProgressInstance.IsRemainingFilesVisible = false;
                    VmwareBackupProgressInstance.IsElapsedTimeVisible = false;

                    VmwareBackupProgressInstance.FileName = "";
                }
                else if (!VmwareBackupProgressInstance.IsBackupPaused)
                {
                    // & is not short-circuit, but with bool operands it behaves like &&. It binds
                    // tighter than ||, so a VMware progress start resets the view regardless of
                    // bIsOnline.
                    if ((response.Contents.Contains("MSG_ADV_VMWARE_BKPPROG")) || (response.Contents.Contains("MSG_PREP_FILE_LIST")) & bIsOnline)
                    {
                        // A phase start clears the view and restarts the clock from zero.
                        VmwareBackupProgressInstance.ProgressReset(true);
                        backupElapsed_Stopwatch.Reset();
                        backupElapsed_Stopwatch.Start();
                        backupElapsed_Timer.Start();
                        // Online dedup users see the VMware header; everyone else sees the
                        // temp-progress header.
                        if (bIsOnline && IsDedupUser)
                        {
                            VmwareBackupProgressInstance.HeaderText = LocalizationUtility.GetLocalizationString("VMWARE_BACKUP_PROGRESS");
                        }
                        else
                        {
                            VmwareBackupProgressInstance.HeaderText = LocalizationUtility.GetLocalizationString("MSG_SERVERBACKUPTEMPPROGRESS");
                        }
                        StartMillisecond = 0L;

                        VmwareBackupProgressInstance.IsCompletedRemainingFilesVisible = false;
                        VmwareBackupProgressInstance.IsEstimatedTimeLeftVisible = false;
                        VmwareBackupProgressInstance.IsProgressPercentVisible = false;
                        VmwareBackupProgressInstance.IsRemainingFilesVisible = false;
                        VmwareBackupProgressInstance.IsElapsedTimeVisible = false;

                        VmwareBackupProgressInstance.FileName = "";

                        VmwareBackupProgressInstance.EstimatedTimeLeft = LocalizationUtility.GetLocalizationString("MSG_CALCULATING");
                    }
                    // Messages for another user are ignored; the comparison ignores case.
                    if (string.Compare(response.UserName, CurrentUserData.Username.Trim(), true) == 0)
                    {
                        messageArr = strMsgArr;
                        // Parse returns null on failure, so later reads of data throw and the
                        // outer catch ends the update.
                        SQLParserResponse data = this.Parse(messageArr);
                        bool setcurproction = false;
                        // This branch covers the temp-copy phase and other non-VMware progress;
                        // the next branch covers messages naming IDVMwareBkset.
                        if (!response.Contents.Contains("IDVMwareBkset") && !response.Contents.Contains("MSG_ADV_VMWARE_BKPPROG"))
                        {
                            #region ##### Update BkpProgress UI

                            // The server's elapsed time is taken only while the timer is idle, so
                            // the clock is seeded once per phase instead of jumping on each
                            // message.
                            if (!backupElapsed_Timer.Enabled && data != null && !string.IsNullOrEmpty(data.TotElapsedTime))
                            {
                                string[] oTime = data.TotElapsedTime.Split(':');
                                long nTime = 0;
                                // telapse is "h:m:s". Example: "01:02:03" gives 3,600,000 +
                                // 120,000 + 3,000 = 3,723,000 ms. The timer then adds the
                                // stopwatch value on top of this start offset.
                                nTime = (long.Parse(oTime[0]) * 3600000) + (long.Parse(oTime[1]) * 60000) + (long.Parse(oTime[2]) * 1000);
                                string stringdiskImage = "";
                                ObjUtil.ReadUserServerProfile(response.UserName, "DISKIMAGETIMEELAPSED", ref stringdiskImage);
                                if (!string.IsNullOrEmpty(stringdiskImage))
                                {
                                    string[] time = stringdiskImage.Split(':');
                                    long imagehours = long.Parse(time[0]);
                                    long imageMinutes = long.Parse(time[1]);
                                    long imageseconds = long.Parse(time[2]);
                                }
                                // The clock continues from the server's elapsed time.
                                StartMillisecond = nTime;
                                backupElapsed_Timer.Start();
                                backupElapsed_Stopwatch.Reset();
                                backupElapsed_Stopwatch.Start();
                            }

                            // setcurproction marks two-phase mode; online dedup users get
                            // single-phase.
                            if (bIsOnline && IsDedupUser)
                            {
                                setcurproction = false;

                            }
                            else
                            {
                                setcurproction = true;
                            }

                            if (response.IsCached)
                            {
                                cachedresponse = response;
                                bcachedresponserecieved = true;
                            }
                            // The counters become visible once real figures arrive.
                            VmwareBackupProgressInstance.IsCompletedRemainingFilesVisible = true;
                            VmwareBackupProgressInstance.IsEstimatedTimeLeftVisible = true;
                            VmwareBackupProgressInstance.IsProgressPercentVisible = true;
                            VmwareBackupProgressInstance.IsRemainingFilesVisible = true;
                            VmwareBackupProgressInstance.IsElapsedTimeVisible = true;

                            // In the two-phase (non-dedup) flow, this phase covers 0–50% of the
                            // bar. Example: 60% reported shows as 30%.
                            if (setcurproction)
                            {
                                VmwareBackupProgressInstance.ProgressBarValue = int.Parse(data.ProgressPercentage) / 2;
                                VmwareBackupProgressInstance.ProgressPercent = (int.Parse(data.ProgressPercentage) / 2).ToString() + "%";
                            }
                            else
                            {
                                VmwareBackupProgressInstance.ProgressBarValue = int.Parse(data.ProgressPercentage);
                                VmwareBackupProgressInstance.ProgressPercent = int.Parse(data.ProgressPercentage).ToString() + "%";
                            }
                            // Same header rule as at the phase start.
                            if (!bIsOnline || (bIsOnline && !IsDedupUser))
                            {
                                VmwareBackupProgressInstance.HeaderText = LocalizationUtility.GetLocalizationString("MSG_SERVERBACKUPTEMPPROGRESS");

                            }
                            else if (bIsOnline && IsDedupUser)
                            {
                                VmwareBackupProgressInstance.HeaderText = LocalizationUtility.GetLocalizationString("VMWARE_BACKUP_PROGRESS");
                            }
                            VmwareBackupProgressInstance.FileName = data.fileName;


                            string pauseval = string.Empty;
                            ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + @"\", IBWININI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref pauseval);
                            ObjUtil.Write_Trace($"Pause status from profile: {pauseval}");
                            ObjUtil.Write_Trace("Checking backup pause status from Tray...");
                            // CheckBackupPauseFromTray also latches bPauseBackup, which changes
                            // the clock offset in the VMware branch.
                            if (pauseval == "1" || CheckBackupPauseFromTray())
                            {
                                pauseval = "1";
                            }

                            if (pauseval == "1")
                            {
                                ObjUtil.Write_Trace("Setting pause status to reflect for VMware");
                                // A pause set from the tray or the schedule is mirrored into the
                                // view, which then shows as paused.
                                VmwareBackupProgressInstance.PauseCommandExecute(null);
                                // Stops the clock and switches the header to the paused text.
                                Instance_IsBackupPaused(false);
                                IsProgressTabVisible = true;
                            }
                            #endregion
                        }
                        else if (response.Contents.Contains("IDVMwareBkset"))
                        {
                            #region ##### VMWARE BkpProgress UI
                            // The pause button is shown only during the VMware phase.
                            VmwareBackupProgressInstance.IsCompletedRemainingFilesVisible = true;
                            VmwareBackupProgressInstance.IsEstimatedTimeLeftVisible = true;
                            VmwareBackupProgressInstance.IsProgressPercentVisible = true;
                            VmwareBackupProgressInstance.IsRemainingFilesVisible = true;
                            VmwareBackupProgressInstance.IsElapsedTimeVisible = true;
                            VmwareBackupProgressInstance.IsPauseVisible = true;


                            // The handler is added on every VMware progress message, so repeated
                            // messages add it again each time. It is removed on completion.
                            ViewModelServices.BackupViewModelService.Instance.IsBackupPaused += Instance_IsBackupPaused;

                            #region VMWareBackupOnline

                            //11.24 ~ in APP, user pauses via app, onClick of PauseBackup, Instance_IsBackupPaused is called               
                            //11.25 by default when a backup is started, PAUSEBACKUP is resetted to 0           
                            //11.26 if user pauses via app, PAUSEBACKUP will be set to 1

                            string pval = string.Empty;
                            // Same pause check as in the first phase.
                            ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + @"\", IBWININI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref pval);
                            if (pval == "1" || CheckBackupPauseFromTray())
                            {
                                pval = "1";
                            }
                            {
                                if (!backupElapsed_Timer.Enabled && data != null && !string.IsNullOrEmpty(data.TotElapsedTime))
                                {
                                    string[] oTime = data.TotElapsedTime.Split(':');
                                    long nTime = 0, imgtime = 0;
                                    // Same h:m:s to milliseconds conversion as in the first phase.
                                    nTime = (long.Parse(oTime[0]) * 3600000) + (long.Parse(oTime[1]) * 60000) + (long.Parse(oTime[2]) * 1000);
                                    string stringdiskImage = "";
                                    ObjUtil.ReadUserServerProfile(response.UserName, "DISKIMAGETIMEELAPSED", ref stringdiskImage);
                                    if (!string.IsNullOrEmpty(stringdiskImage))
                                    {
                                        string[] time = stringdiskImage.Split(':');
                                        // Example: a disk-image time of "00:10:00" adds 600,000
                                        // ms.
                                        imgtime = (long.Parse(time[0]) * 3600000) + (long.Parse(time[1]) * 60000) + (long.Parse(time[2]) * 1000);
                                    }
                                    // After a tray pause, the disk-image elapsed time is added to
                                    // the start offset.
                                    if (bPauseBackup)
                                    {
                                        StartMillisecond = nTime + imgtime;

                                    }
                                    else
                                    {
                                        StartMillisecond = nTime;
                                    }

                                    // While paused the clock is seeded but not started.
                                    if (pval != "1")
                                    {
                                        backupElapsed_Timer.Start();
                                        backupElapsed_Stopwatch.Reset();
                                        backupElapsed_Stopwatch.Start();

                                    }
                                }
                                // A pause reflects in the view and stops the clock.
                                if (pval == "1")
                                {
                                    ObjUtil.Write_Trace("Setting pause status to reflect");
                                    VmwareBackupProgressInstance.PauseCommandExecute(null);
                                    Instance_IsBackupPaused(false);
                                    this.IsProgressTabVisible = true;
                                }
                            }

                            #endregion

                            #region VMWareBackupDedup

                            // Only operations whose type name contains Backup can switch to
                            // two-phase here; others keep setcurproction false, the single-phase
                            // display.
                            if (response.OpType.ToString().Contains("Backup"))
                            {
                                if (bIsOnline && IsDedupUser)
                                {
                                    setcurproction = false;

                                }
                                else
                                {
                                    setcurproction = true;
                                }
                            }

                            if (response.IsCached)
                            {
                                cachedresponse = response;
                                bcachedresponserecieved = true;
                            }
                            // Two-phase headers are chosen from the destination string.
                            if (setcurproction)
                            {

                                if (CurrentOnlineLocalCloudDriveSelection.Equals("Local"))
                                {
                                    VmwareBackupProgressInstance.HeaderText = GarviNix.AppResource.MKeys.MSG_SERVERBACKUPLOCALPROGRESS;
                                }
                                else if (CurrentOnlineLocalCloudDriveSelection.Equals("Express"))
                                {
                                    VmwareBackupProgressInstance.HeaderText = GarviNix.AppResource.MKeys.MSG_SERVERBACKUPEXPRESSPROGRESS;
                                }
                                else
                                {
                                    VmwareBackupProgressInstance.HeaderText = LocalizationUtility.GetLocalizationString("MSG_SERVERBACKUPONLINEPROGRESS");
                                }

                                // The second phase maps onto 50–100%. Example: 60% reported shows
                                // as 50 + 30 = 80%.
                                VmwareBackupProgressInstance.ProgressBarValue = (50 + (int.Parse(data.ProgressPercentage) / 2));
                                VmwareBackupProgressInstance.ProgressPercent = (50 + (int.Parse(data.ProgressPercentage) / 2)).ToString() + "%";
                            }
                            else
                            {
                                if (CurrentOnlineLocalCloudDriveSelection.Equals("Local"))
                                {
                                    // The paused variant of each header is chosen when a pause
                                    // flag is set.
                                    VmwareBackupProgressInstance.HeaderText = pval != "1" ? LocalizationUtility.GetLocalizationString("VMWARE_LOC_BKP_PRG") : LocalizationUtility.GetLocalizationString("VMWARE_LOC_BKP_PAUSED");
                                }
                                else if (CurrentOnlineLocalCloudDriveSelection.Equals("Express"))
                                {
                                    VmwareBackupProgressInstance.HeaderText = pval != "1" ? LocalizationUtility.GetLocalizationString("VMWARE_EXP_BKP_PRG") : LocalizationUtility.GetLocalizationString("VMWARE_EXP_BKP_PAUSED");
                                }
                                else
                                {
                                    VmwareBackupProgressInstance.HeaderText = pval != "1" ? LocalizationUtility.GetLocalizationString("VMWARE_ONL_BKP_PRG") : LocalizationUtility.GetLocalizationString("VMWARE_ONL_BKP_PAUSED");
                                }
                                // A missing percentage counts as 0.
                                VmwareBackupProgressInstance.ProgressBarValue = int.Parse(string.IsNullOrEmpty(data.ProgressPercentage) ? "0" : data.ProgressPercentage);
                                VmwareBackupProgressInstance.ProgressPercent = int.Parse(string.IsNullOrEmpty(data.ProgressPercentage) ? "0" : data.ProgressPercentage).ToString() + "%";
                            }

                            VmwareBackupProgressInstance.FileName = data.fileName;
                            #endregion

                            #endregion
                        }
                        if (!string.IsNullOrEmpty(data.TotTimeLeft))
                            VmwareBackupProgressInstance.EstimatedTimeLeft = data.TotTimeLeft;
                        // Falls back to the localized calculating text when no time left is sent.
                        VmwareBackupProgressInstance.EstimatedTimeLeft = !string.IsNullOrEmpty(data.TotTimeLeft) ? data.TotTimeLeft : LocalizationUtility.GetLocalizationString("MSG_CALCULATING");
                        try
                        {
                            // The remaining size is the total transfer size minus the cumulative
                            // size. Missing values count as 0.
                            long rem_size = Convert.ToInt64(string.IsNullOrEmpty(data.fTottrfrate) ? "0" : data.fTottrfrate) - Convert.ToInt64(string.IsNullOrEmpty(data.fCumSize) ? "0" : data.fCumSize);
                            // Example: cumsize 1000 and totrfsize 5000 give 4000 remaining, both
                            // shown through FormatSize. A count that does not parse skips these
                            // labels through the empty catch.
                            VmwareBackupProgressInstance.CompletedFiles = Convert.ToString(int.Parse(data.CompletedFiles)) + " (" + FormatSize(string.IsNullOrEmpty(data.fCumSize) ? "0" : data.fCumSize) + ")";
                            VmwareBackupProgressInstance.RemainingFiles = Convert.ToString(int.Parse(data.RemainingFiles)) + " (" + FormatSize(Convert.ToString(rem_size)) + ")";
                        }
                        catch { }

                        // In single-phase mode, 100% forces the counters to their finished values.
                        if (int.Parse(string.IsNullOrEmpty(data.ProgressPercentage) ? "0" : data.ProgressPercentage) == 100 && !setcurproction)
                        {
                            // The completed count is shown as the reported count plus one.
                            VmwareBackupProgressInstance.CompletedFiles = Convert.ToString(int.Parse(data.CompletedFiles) + 1);
                            VmwareBackupProgressInstance.ProgressBarValue = 100;
                            VmwareBackupProgressInstance.RemainingFiles = "0";
                            VmwareBackupProgressInstance.ProgressPercent = "100%";
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Pulls quoted attribute values out of the progress XML by name. Text containing "VMware
        /// backup" uses completedfiles and remainingfiles; other progress uses backedupFilesCount
        /// and remainingFilesCount. Returns null if anything throws.
        /// </summary>
        private SQLParserResponse Parse(string content)
        {
            try
            {
                SQLParserResponse response = new SQLParserResponse();
                // Each lookup searches for the attribute name followed by an opening quote.
                response.ProgressStatus = Util.GetAttributeValue("desc=\"", content);
                response.ProgressPercentage = Util.GetAttributeValue("totpers=\"", content);
                response.TotElapsedTime = Util.GetAttributeValue("telapse=\"", content);
                response.TotTimeLeft = Util.GetAttributeValue("tleft=\"", content);
                if (content.Contains("VMware backup"))
                {

                    response.CompletedFiles = Util.GetAttributeValue("completedfiles=\"", content);
                    response.RemainingFiles = Util.GetAttributeValue("remainingfiles=\"", content);
                    response.fCumSize = Util.GetAttributeValue("cumsize=\"", content);
                    response.fTottrfrate = Util.GetAttributeValue("totrfsize=\"", content);
                    response.fileName = Util.GetAttributeValue("fname=\"", content);
                }
                else
                {
                    try
                    {
                        response.CompletedFiles = Util.GetAttributeValue("backedupFilesCount=\"", content);
                        response.RemainingFiles = Util.GetAttributeValue("remainingFilesCount=\"", content);
                        response.fileName = Util.GetAttributeValue("fname=\"", content);
                        response.fTottrfrate = Util.GetAttributeValue("totrfsize=\"", content);
                        response.fCumSize = Util.GetAttributeValue("cumsize=\"", content);
                    }
                    catch { }
                }
                return response;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Converts the text to Int64 through Util.ConvertToType and formats it; any failure shows
        /// "0".
        /// </summary>
        private String FormatSize(string bytes)
        {
            try
            {
                return Util.FormatSize(Int64.Parse(Util.ConvertToType("int64", bytes))).ToString();
            }
            catch { return "0"; }
        }
        /// <summary>
        /// Pause and resume button click functionality for Vmware backup
        /// </summary>
        /// <param name="isbackupPaused"></param>
        public void Instance_IsBackupPaused(bool isbackupPaused)
        {
            try
            {
                // The parameter name is the reverse of its meaning: false pauses the clock and
                // changes the header to the paused text, and true resumes.
                if (!isbackupPaused)
                {
                    {
                        // Timer and stopwatch stop together, so the label freezes at the paused
                        // time.
                        backupElapsed_Timer.Stop();
                        backupElapsed_Stopwatch.Stop();
                    }
                    string pausedText = LocalizationUtility.GetLocalizationString("MSG_PROGRESS_PAUSED");
                    string inProgressText = LocalizationUtility.GetLocalizationString("MSG_PROGRESS_IN_PROGRESS");
                    // Only the in-progress text inside the header is swapped, so a header without
                    // it stays as it is.
                    VmwareBackupProgressInstance.HeaderText = VmwareBackupProgressInstance.HeaderText.Replace(inProgressText, pausedText);
                    VmwareBackupProgressInstance.IsBackupPaused = true;
                }
                else
                {
                    // Stopwatch.Start after Stop continues from where it stopped, so the paused
                    // time is not counted.
                    backupElapsed_Timer.Start();
                    backupElapsed_Stopwatch.Start();
                    VmwareBackupProgressInstance.IsBackupPaused = false;
                }

            }
            catch { }
        }

        /// <summary>
        /// Runs once a second on a thread-pool thread while the timer is enabled.
        /// </summary>
        private void BackupElapsed_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (islocalprogress)
                {
                    // Example: StartMillisecond 3,723,000 plus 2,000 on the stopwatch gives
                    // 01:02:05. Hours come from TotalHours, so 25 hours shows as 25, not 01.
                    TimeSpan ts = TimeSpan.FromMilliseconds(StartMillisecond + backupElapsed_Stopwatch.ElapsedMilliseconds);
                    string elapsedTime = string.Format("{0:00}:{1:00}:{2:00}", Convert.ToInt32(Math.Floor(ts.TotalHours)), ts.Minutes, ts.Seconds);
                    VmwareBackupProgressInstance.ElapsedTime = elapsedTime;
                }

                // Shows the progress tab on every tick, even if it was hidden meanwhile.
                this.IsProgressTabVisible = true;
                // DummyProgressValue is assigned to itself and never increases here. The reset at
                // 100 never triggers unless the value is set elsewhere.
                DummyProgressValue = DummyProgressValue;
                if (DummyProgressValue > 99)
                {
                    DummyProgressValue = 0;
                }
                // The bar shows DummyProgressValue only while the percentage is hidden.
                if (!VmwareBackupProgressInstance.IsProgressPercentVisible)
                {
                    VmwareBackupProgressInstance.ProgressBarValue = DummyProgressValue;
                }
            }
            catch { }
        }

        private void VMItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Only IsValid changes affect form validity.
                if (e.PropertyName == "IsValid")
                {
                    RaisePropertyChanged("IsFormValid");
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Exception in VMItem_PropertyChanged :" + ex.Message);
            }
        }


        /// <summary>
        /// True when every item in SelectedVMs is valid, and also when the collection is empty.
        /// </summary>
        public bool IsFormValid
        {
            get
            {
                return SelectedVMs.All(vm => vm.IsValid);
            }
        }


        private void SelectedVMs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Each added item is watched for IsValid changes, and removed items are released.
                if (e.NewItems != null)
                {
                    foreach (VMDisplayModel vm in e.NewItems)
                    {
                        vm.PropertyChanged += VMItem_PropertyChanged;
                    }
                }

                if (e.OldItems != null)
                {
                    foreach (VMDisplayModel vm in e.OldItems)
                    {
                        vm.PropertyChanged -= VMItem_PropertyChanged;
                    }
                }
                // Raised after every collection change, since adding or removing an item can
                // change validity.
                RaisePropertyChanged(nameof(IsFormValid));
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Exception in SelectedVMs_CollectionChanged :" + ex.Message);
            }
        }

        // ====================== SEARCH & SORT SUPPORT ======================
        /// <summary>
        /// Handles the VMWare search command execution.
        /// </summary>
        private async void VMWareSearchCommandExecute(object o)
        {
            try
            {
                // The filtering runs on a pool thread; SearchAndBuildTree moves the rebuild to the
                // UI thread itself.
                await Task.Run(() => SearchAndBuildTree());
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in VMWareSearchCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Performs search and builds tree with filtered results.
        /// </summary>
        private void SearchAndBuildTree()
        {
            // No search is possible before a login or after a reset, because the full list is null
            // then.
            if (VMWareVirtualMachinesAll == null)
                return;

            // Leading and trailing spaces in the search text are ignored.
            string searchText = (VMWareSearchText ?? string.Empty).Trim();
            // Example: "web" keeps VMs named "Web01" and "prodweb", since the match ignores case
            // and can occur anywhere in the name. VMs with empty names are dropped. An empty
            // search restores the full list instance.
            VMWareVirtualMachines = string.IsNullOrEmpty(searchText)
                ? VMWareVirtualMachinesAll
                : VMWareVirtualMachinesAll.Where(vm =>
                    !string.IsNullOrEmpty(vm.strVMName) &&
                    vm.strVMName.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0).ToList();

            // Running this method on the main thread
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                // The rebuild touches the control and models, so it runs on the UI thread.
                RebuildVMWareTree();
            });
        }

        /// <summary>
        /// Handles the sort command execution.
        /// </summary>
        private void SortColumnCommandExecute(object o)
        {
            try
            {
                string columnName = o as string;
                // A command with no column name does nothing.
                if (string.IsNullOrEmpty(columnName))
                    return;

                // Clicking a header cycles through ascending, then descending, then unsorted.
                if (SortByColumnName != columnName)
                {
                    SortByColumnName = columnName;
                    IsAscendingSort = true;
                }
                else
                {
                    if (IsAscendingSort)
                    {
                        IsAscendingSort = false;
                    }
                    else
                    {
                        // Third click => reset to default order, clear header arrow.
                        SortByColumnName = string.Empty;
                        IsAscendingSort = true;
                    }
                }

                // Sorting is applied inside UpdateDictionaryEsx, so both host types sort VMs
                // within each host group.
                RebuildVMWareTree();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in SortColumnCommandExecute: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Keeps the checkboxes of group nodes enabled.
        /// </summary>
        private void DisableGroupCheckboxesWhileSearching(IEnumerable<TreeNode> children)
        {
            try
            {
                // Called with the children of the node just filled; null is ignored.
                if (children == null)
                    return;

                foreach (TreeNode node in children)
                {
                    // Only the nodes passed in are changed, not their descendants.
                    if (node.HasChildren)
                    {
                        node.IsEnabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in DisableGroupCheckboxesWhileSearching: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Records the tick state of every VM leaf now in the control into the session sets, before
        /// a rebuild clears it.
        /// </summary>
        private void CaptureSessionCheckedVMKeys()
        {
            try
            {
                if (_treeList?.Root == null)
                    return;

                // Does nothing before the control has a root.
                CollectCheckedVMKeys(_treeList.Root);
                ObjUtil.Write_Trace($"DEBUG CaptureSessionCheckedVMKeys: SessionCheckedVMKeys.Count={SessionCheckedVMKeys.Count}, Keys=[{string.Join(", ", SessionCheckedVMKeys)}]");
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in CaptureSessionCheckedVMKeys: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Walks the control tree. A Resource node that is not fully ticked, null included, is
        /// recorded as unticked, so a visible VM the user unticked moves from the checked set to
        /// the unchecked set.
        /// </summary>
        private void CollectCheckedVMKeys(TreeNode node)
        {
            foreach (TreeNode child in node.Children)
            {
                if (child.Tag != null && child.Tag.ResType == TreeDetails.ResourceType.Resource)
                {
                    if (child.IsChecked == true)
                    {
                        SessionCheckedVMKeys.Add(child.Tag.FullPath);
                        SessionUncheckedVMKeys.Remove(child.Tag.FullPath);
                    }
                    else
                    {
                        SessionCheckedVMKeys.Remove(child.Tag.FullPath);
                        SessionUncheckedVMKeys.Add(child.Tag.FullPath);
                    }
                }
                else
                {
                    CollectCheckedVMKeys(child);
                }
            }
        }

        /// <summary>
        /// Rebuilds the VMWare tree using current search filter and sort order.
        /// </summary>
        private void RebuildVMWareTree()
        {
            // Nothing to rebuild before a login has produced a list.
            if (VMWareVirtualMachines == null)
                return;

            // Before clearing the tree, remember which VMs are currently ticked.
            CaptureSessionCheckedVMKeys();

            // Remember which host nodes the user expanded so the rebuild does not
            // collapse them (otherwise the user has to re-expand on every sort/search).
            HashSet<string> expandedHostKeys = CaptureExpandedHostKeys();

            // The old nodes are cleared after their ticks and expansion were captured above.
            _treeList?.ClearItems();

            // Drops the old root tick without pushing it onto the new children, as after a login.
            if (_treeList?.Root != null)
                _treeList.Root._isChecked = false;

            // ESXi needs VMwDictEsx filled from the current list first; vCenter groups the list
            // itself.
            if (VMwarehostType == Util.VMwareHostType.Esx)
            {
                UpdateDictionaryEsx(VMWareViewModel.Instance.VMWareIPAdress, VMWareVirtualMachines, Util.VMwareHostType.Esx);
                FillEsxVMBackupListTree();
            }
            else
            {
                FillVMBkpTreeListvCenter(VMWareVirtualMachines);
            }

            // Expansion is reapplied after the fill methods, which collapse groups with no ticks.
            ReapplyExpandedHostKeys(expandedHostKeys);
        }

        /// <summary>
        /// Captures the display names of all currently-expanded group-level (ResType.Datacenter) tree nodes.
        /// Count suffixes are stripped so keys survive a VM-count change across rebuilds.
        /// </summary>
        private HashSet<string> CaptureExpandedHostKeys()
        {
            // Empty when the control has no root yet, which makes ReapplyExpandedHostKeys return
            // early.
            HashSet<string> expandedKeys = new HashSet<string>();
            if (_treeList?.Root != null)
                CollectExpandedHostKeys(_treeList.Root, expandedKeys);
            return expandedKeys;
        }

        /// <summary>
        /// Depth-first over every node, so a datacenter and each of its hosts are recorded.
        /// </summary>
        private void CollectExpandedHostKeys(TreeNode node, HashSet<string> keys)
        {
            foreach (TreeNode child in node.Children)
            {
                // ResType.Datacenter marks the group levels (datacenter and host) in tree-node space.
                if (child.Tag != null &&
                    child.Tag.ResType == TreeDetails.ResourceType.Datacenter &&
                    child.IsExpanded)
                {
                    // Stored without the count suffix, so a label like "host1 (4 VMs)" still
                    // matches after a search changes it to "host1 (1 VMs)".
                    keys.Add(StripVMCountSuffix(child.Tag.Name));
                }
                CollectExpandedHostKeys(child, keys);
            }
        }

        /// <summary>
        /// Re-expands group-level nodes whose display name (with any VM-count suffix stripped)
        /// matches one of the keys captured before the rebuild.
        /// </summary>
        private void ReapplyExpandedHostKeys(HashSet<string> keys)
        {
            // Nothing to restore without keys or a root.
            if (keys.Count == 0 || _treeList?.Root == null)
                return;
            ApplyExpandedHostKeys(_treeList.Root, keys);
        }

        private void ApplyExpandedHostKeys(TreeNode node, HashSet<string> keys)
        {
            foreach (TreeNode child in node.Children)
            {
                if (child.Tag != null &&
                    child.Tag.ResType == TreeDetails.ResourceType.Datacenter &&
                    !child.IsExpanded &&
                    keys.Contains(StripVMCountSuffix(child.Tag.Name)))
                {
                    // Only collapsed matching groups are expanded; nodes already open are left as
                    // they are.
                    child.IsExpanded = true;
                }
                ApplyExpandedHostKeys(child, keys);
            }
        }

        /// <summary>
        /// Sorts virtual machines based on the specified column and order.
        /// </summary>
        private IEnumerable<VMwareBackup.VirtualMachineInfo> SortVirtualMachineList(List<VMwareBackup.VirtualMachineInfo> list)
        {
            // An empty column keeps the list's own order and returns the same list.
            if (string.IsNullOrEmpty(SortByColumnName))
                return list;

            switch (SortByColumnName)
            {
                // The Type column sorts by VMX path, ignoring case.
                case "Type":
                    return IsAscendingSort
                        ? list.OrderBy(vm => vm.strVMXPath, StringComparer.OrdinalIgnoreCase)
                        : list.OrderByDescending(vm => vm.strVMXPath, StringComparer.OrdinalIgnoreCase);

                case "Size":
                    // Size sorts numerically on raw bytes, so 2 GB comes after 900 MB. OrderBy is
                    // deferred, so a conversion error is thrown only when UpdateDictionaryEsx
                    // enumerates the result, inside its catch.
                    return IsAscendingSort
                        ? list.OrderBy(vm => GetVMSizeInBytes(vm))
                        : list.OrderByDescending(vm => GetVMSizeInBytes(vm));

                case "Name":
                // Any unknown column name sorts by name.
                default:
                    return IsAscendingSort
                        ? list.OrderBy(vm => vm.strVMName, StringComparer.OrdinalIgnoreCase)
                        : list.OrderByDescending(vm => vm.strVMName, StringComparer.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// A size that is not numeric throws here, which aborts the rebuild.
        /// </summary>
        private long GetVMSizeInBytes(VMwareBackup.VirtualMachineInfo vm)
        {
            return Convert.ToInt64(vm.strVMSize);
        }

        /// <summary>
        /// Handles the reset login details command execution.
        /// </summary>
        private void VMWareResetLoginDetailsCommandExecute(object o)
        {
            try
            {
                VMWareViewModel.Instance.VMWareIPAdress = string.Empty;
                // An empty item clears the address combo box.
                VMWareViewModel.Instance.SelectedVMWareIP = new ComboBoxItem() { item = "" };

                VMWareViewModel.Instance.VMWareUserName = string.Empty;
                VMWareViewModel.Instance.VMWarePassword = string.Empty;
                // Lets the view clear its PasswordBox, which has no binding.
                UpdateVMWarePassword?.Invoke(VMWareViewModel.Instance.VMWarePassword);

                // Reset search and sort state
                VMWareSearchText = string.Empty;
                // A null full list disables searching until the next login.
                VMWareVirtualMachinesAll = null;
                SortByColumnName = string.Empty;
                IsAscendingSort = true;
                SelectedVMCount = 0;
                // Both session sets are emptied so ticks from the previous server cannot carry
                // over.
                SessionCheckedVMKeys.Clear();
                SessionUncheckedVMKeys.Clear();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Copies the PasswordBox text into the shared login view model; the box itself is passed
        /// as the command parameter.
        /// </summary>
        private void PasswordChangedCommandExecute(object parameter)
        {
            try
            {
                System.Windows.Controls.PasswordBox pb = parameter as System.Windows.Controls.PasswordBox;
                // Any other parameter type leaves the stored password unchanged.
                if (pb != null)
                {
                    VMWareViewModel.Instance.VMWarePassword = pb.Password;
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in VMWareViewModel.PasswordChangedCommandExecute: " + ex.Message);
            }
        }

        /// <summary>
        /// A cancelled or empty pick leaves the current temp path in place.
        /// </summary>
        private void TempPathFileBrowserCommandExecute(object o)
        {
            string title = LocalizationUtility.GetLocalizationString("MSG_SEL_LOCAL_DIR");
            string selectedPath = this.GetSelectedPath(title, o);
            if (!string.IsNullOrEmpty(selectedPath))
            {
                this.VMWareTempPath = selectedPath;
            }
        }

        private string GetSelectedPath(string title, object obj)
        {
            try
            {
                // Opens a modal folder picker and returns the selected folder path, or an empty
                // string. The owner window is disabled and is never re-enabled here.
                var treeView = new IDUserControlLib.TreeViewWindow(title, "", false, false, false, null, IDUserControlLib.ViewModels.FolderSelection.FolderSelectionType.FolderChkBox);
                var userControl = obj as UserControl;
                // If obj is not a UserControl, Window.GetWindow receives null and throws; the
                // catch then logs and returns an empty string.
                treeView.Owner = Window.GetWindow(userControl);
                treeView.Owner.IsEnabled = false;
                // A cancelled dialog returns an empty string.
                if (treeView.ShowDialog().Value)
                {
                    var item = treeView.CustomTree.SelectedTreeItem;
                    if (item != null)
                    {
                        string selectedpath = item.FullPath;
                        if (!string.IsNullOrWhiteSpace(selectedpath))
                        {
                            return selectedpath;
                        }
                    }
                }

                return string.Empty;
            }
            catch (Exception exception)
            {
                string msg = "Location: " + this.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + ". Error: " + exception.ToString();
                ObjUtil.Write_UITrace(msg);

                return String.Empty;
            }
        }

        /// <summary>
        /// Same progress reset as the end of BackupCompletedMessageReceived, without the
        /// unsubscribes. It has no callers in this class.
        /// </summary>
        private void ResetBackupProgress()
        {
            VMWareViewModel.Instance.VMwareBackupVM.IsProgressTabVisible = false;
            VMWareViewModel.Instance.VMwareBackupVM.isVMWareBackupProgressSubScribed = false;
            DummyProgressValue = 0;
            VmwareBackupProgressInstance.ShowConnecting = false;
            VmwareBackupProgressInstance.IsPauseVisible = false;

        }


    }
}
