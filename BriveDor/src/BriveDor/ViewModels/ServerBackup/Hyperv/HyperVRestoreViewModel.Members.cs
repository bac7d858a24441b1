using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.ServerBackup.CommonControls;
using BriveDor.ViewModels.ServerBackup.VMWare;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using GarviNix.Utility;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using TreeControls.Tree;

namespace BriveDor.ViewModels.ServerBackup.Hyperv
{
    /// <summary>
    /// The Hyper-V restore screen's state and steps the pieces call: the restore of the machines
    /// checked in a local backup folder (each through vmbackup.vm_restore, or for an express
    /// backup through vmbackup.ExpressVMRestore with the wizard's choices), the restore of a cloud
    /// backup through the engine (RestoreNow), and the wizard's lists.
    /// </summary>
    public partial class HyperVRestoreViewModel
    {
        /// <summary>The wizard's choices ExpressVMRestore reads (IBCOMMON).</summary>
        public const string HYPERV_WIZARD_INI = "HyperVRestoreWizard.ini";

        private const string HyperVFolderNoBackupReason = "The folder holds no Hyper-V backup.";

        private readonly object _objectRefresh = new object();
        private ObservableCollection<VMNameRow> _vmNameRows = new ObservableCollection<VMNameRow>();
        private ObservableCollection<string> _availableTargetNames = new ObservableCollection<string>();
        private string _restoreDiskExtension = ".vhd";
        private bool _isRestoreGridEnabled = true;
        private bool _isInitialStepVisible = true;
        private bool _isAscendingSort = true;
        private string _sortByColumnName = "name";
        private readonly List<string> _selectedVms = new List<string>();
        private readonly Queue<string> _rootFoldersToQueryVms = new Queue<string>();
        private ObservableCollection<VMDisplayModel> selectedVMs = new ObservableCollection<VMDisplayModel>();

        private string sHyperVSessionlog = string.Empty;
        private string HyperVstrRestoreErrorMsg = string.Empty;
        private bool bHyperVRestoreSuccess;

        private bool isNodeExpanding;
        private HyperVRestoreTree restoreTree;
        private int noOfDataPerRequest;
        private int currentTreeNodes;
        private const int treeSortingLimit = 5000;

        private readonly List<string> HypervrestoreVMSuccess = new List<string>();
        private readonly List<string> HypervrestoreVMFailure = new List<string>();

        public HyperVRestoreViewModel()
        {
            uiContext = SynchronizationContext.Current ?? new SynchronizationContext();
            objUtil = new Util(CurrentUserData.AppPath, CurrentUserData.ExePath, CurrentUserData.ProfileName);
            RestoreType = AuthListType.OnlineTreeview;
            RestoreTreeType = AuthListType.OnlineTreeview;
            HyperVVMSelectionList = new List<string>();
            HyperVRestoreLogList = new List<string>();
            HyperVRestoreVMDetails = new List<VMBackupInfo>();
            DisplaySelVMs = new ObservableCollection<VMDisplayModel>();
            HyperVRestoreProgressInstance = new ServerBackupProgressViewModel();
            RestoreSnapShotHeaderVM = new VmSnapShotViewModel();
            _treeList1 = new TreeList { Model = this };
            restoreTree = new HyperVRestoreTree(this);

            bgwHyperVRestore = new BackgroundWorker();
            bgwHyperVRestore.DoWork += bgwHyperVRestore_DoWork;
            bgwHyperVRestore.RunWorkerCompleted += bgwHyperVRestore_RunWorkerCompleted;
            bgwHyperVRestoreExpress = new BackgroundWorker();
            bgwHyperVRestoreExpress.DoWork += bgwHyperVRestoreExpress_DoWork;
            bgwHyperVRestoreExpress.RunWorkerCompleted += bgwHyperVRestore_RunWorkerCompleted;

            HyperVRestoreNowCommand = new RelayCommand(o => HyperVRestoreNowCommandExecute(o), o => true);
            HyperVLocalRestoreNowCommand = new RelayCommand(o => HyperVRestoreNowCommandExecute(o), o => true);
            CloudRestoreCommand = new RelayCommand(async o => await RestoreNow(), o => true);
            BackupSetFileBrowserCommand = new RelayCommand(o => BackupSetFileBrowserCommandExecute(o), o => true);
            SnapShotsCommand = new RelayCommand(o => SnapShotsCommandExecute(o), o => true);
            RefreshDevicesCommand = new RelayCommand(o => RefreshCommandExecuteDevice(true), o => true);
            BrowseRestorePathCommand = new RelayCommand(o => BrowseRestorePathCommandExecute(o), o => true);
        }

        #region Properties

        /// <summary>The checked machines of the local list, each "name\bvmid".</summary>
        public List<string> HyperVVMSelectionList { get; set; }

        /// <summary>What the running restore has done, machine by machine.</summary>
        public List<string> HyperVRestoreLogList { get; set; }

        /// <summary>Set by the progress panel's stop; the machines not yet started are skipped.</summary>
        public bool HyperVRestoreCancelled { get; set; }

        public ObservableCollection<VMDisplayModel> SelectedVMs
        {
            get { return selectedVMs; }
            set { selectedVMs = value; RaisePropertyChanged(nameof(SelectedVMs)); }
        }

        public ObservableCollection<VMDisplayModel> DisplaySelVMs { get; set; }

        /// <summary>Names of the machines on this host: a restored machine takes none of them.</summary>
        public List<string> VMExistingNames
        {
            get { return HyperVControlViewModel.Instance.HyperVVMListDetails?.Select(v => v.Name).ToList(); }
        }

        public bool IsProgressTabVisible
        {
            get { return isProgressTabVisible; }
            set { isProgressTabVisible = value; RaisePropertyChanged(nameof(IsProgressTabVisible)); }
        }

        public bool IsHyperVRestorePregressTextVisible
        {
            get { return isHyperVRestorePregressTextVisible; }
            set { isHyperVRestorePregressTextVisible = value; RaisePropertyChanged(nameof(IsHyperVRestorePregressTextVisible)); }
        }

        /// <summary>Sorting the listed children by the chosen column is on.</summary>
        public bool NodeSortingEnabled
        {
            get { return !string.IsNullOrEmpty(SortByColumnName); }
        }

        /// <summary>A non-dedup account lists a folder by its path.</summary>
        public bool IsNonDedup
        {
            get { return !UtilDedup.Instance.IsDedupServer; }
        }

        /// <summary>What the next listing asks for: whether it may add to the tree.</summary>
        public RestoreAuthListInputDetails RestoreAuthListInput { get; } = new RestoreAuthListInputDetails();

        #endregion

        #region Restore from a local folder

        /// <summary>
        /// Restore now: the checked machines of the chosen backup folder, one by one (an express
        /// backup folder takes the wizard's choices).
        /// </summary>
        private void HyperVRestoreNowCommandExecute(object o)
        {
            try
            {
                if (bgwHyperVRestore.IsBusy || bgwHyperVRestoreExpress.IsBusy)
                    return;
                HyperVVMSelectionList = (HyperVRestoreVMDetails ?? new List<VMBackupInfo>()).Where(vm => vm.Ischecked)
                    .Select(vm => (IsStreamingExpressRestore ? vm.Name : vm.Name.Substring(0, Math.Max(0, vm.Name.LastIndexOf(" (")))) + "\b" + vm.VMID).ToList();
                if (HyperVVMSelectionList.Count == 0)
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("SELECT_A_VM"), PopupType.Information, WindowType.Warning);
                    return;
                }
                HyperVRestoreLogList.Clear();
                HyperVRestoreCancelled = false;
                HyperVControlViewModel.Instance.IsHyperVRestoreTabEnabled = false;
                ViewModelService.Instance.IsRestoreInProgress = true;
                ViewModelService.Instance.ServerRestoreStartStopStatus(true, LocalizationUtility.GetLocalizationString("RESTORE_START"));
                if (IsStreamingExpressRestore)
                    bgwHyperVRestoreExpress.RunWorkerAsync(Path.Combine(_hyperVBackupSetFolder, "HyperVMetadata.xml"));
                else
                    bgwHyperVRestore.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in HyperVRestoreViewModel.HyperVRestoreNowCommandExecute: " + ex);
            }
        }

        /// <summary>
        /// Restores one machine of a backup folder (its folder "name_vmid" holds Hypervbackup.ini,
        /// the configuration and the disks) over the host's machine of that id, through
        /// vmbackup.vm_restore; the outcome is what vm_restore wrote to IBCOMMON\hypvrest.txt.
        /// </summary>
        private void RestoreHyperV(VMBackupInfo vm, string backupDir, Stopwatch timer, int doneCount, int remainingCount)
        {
            string vmFolder = backupDir + "\\" + Util.ConvertMachineNameForHyperVStatic(vm.Name) + "_" + vm.VMID;
            ShowMachineProgress(vm.Name, doneCount, remainingCount, timer);
            Util.DeleteFileEx(HyperVResultFile);
            bHyperVRestoreSuccess = new global::Hyperv.vmbackup().vm_restore(vm.Name, vm.VMID, vmFolder);
            HyperVstrRestoreErrorMsg = RestoreResult(vm.Name, bHyperVRestoreSuccess);
            ShowMachineProgress(vm.Name, doneCount + 1, remainingCount - 1, timer);
        }

        /// <summary>
        /// Restores one machine of an express backup folder (its folder holds backup.ini and the
        /// disks) as the wizard chose: as a virtual machine (over the one of that name, or under
        /// the name given in step 2) or as disk files in a folder, through
        /// vmbackup.ExpressVMRestore.
        /// </summary>
        private void RestoreHyperVExpress(VMBackupInfo vm, string backupDir, Stopwatch timer, int doneCount, int remainingCount)
        {
            string vmFolder = backupDir + "\\" + Util.ConvertMachineNameForHyperVStatic(vm.Name);
            string wizardIni = Util.GetAppDataPath() + "IBCOMMON\\" + HYPERV_WIZARD_INI;
            Util.DeleteFileEx(wizardIni);
            bool asMachine = IsHyperManagerRestoreSelected;
            ObjUtil.WriteIntoIni(Util.GetAppDataPath() + "IBCOMMON\\", HYPERV_WIZARD_INI, "Streaming", "restoreType", asMachine ? "VirtualEnvironment" : "VirtualDisk");
            ObjUtil.WriteIntoIni(Util.GetAppDataPath() + "IBCOMMON\\", HYPERV_WIZARD_INI, "Streaming", "BehaviourOptions", SelectedPowerAction.ToString());
            ObjUtil.WriteIntoIni(Util.GetAppDataPath() + "IBCOMMON\\", HYPERV_WIZARD_INI, "Streaming", "PowerOnAfterRestore", PowerOnAfterRestore.ToString());
            ObjUtil.WriteIntoIni(Util.GetAppDataPath() + "IBCOMMON\\", HYPERV_WIZARD_INI, "Streaming", "OverwriteExistingVMs", OverwriteExistingVMs.ToString());
            ObjUtil.WriteIntoIni(Util.GetAppDataPath() + "IBCOMMON\\", HYPERV_WIZARD_INI, "Streaming", "subType", RestoreDiskExtension ?? string.Empty);
            ObjUtil.WriteIntoIni(Util.GetAppDataPath() + "IBCOMMON\\", HYPERV_WIZARD_INI, "Streaming", "destination", RestoreDiskPath ?? string.Empty);
            foreach (VMNameRow row in VMNameRows.Where(r => !string.IsNullOrEmpty(r.SelectedVM)))
                ObjUtil.WriteIntoIni(Util.GetAppDataPath() + "IBCOMMON\\", HYPERV_WIZARD_INI, "SelectedVM", row.SelectedVM, row.RestoreAs ?? row.SelectedVM);

            ShowMachineProgress(vm.Name, doneCount, remainingCount, timer);
            Util.DeleteFileEx(HyperVResultFile);
            bHyperVRestoreSuccess = new global::Hyperv.vmbackup().ExpressVMRestore(vm.Name, vm.VMID, vmFolder, wizardIni);
            HyperVstrRestoreErrorMsg = RestoreResult(vm.Name, bHyperVRestoreSuccess);
            ShowMachineProgress(vm.Name, doneCount + 1, remainingCount - 1, timer);
        }

        /// <summary>
        /// Writes the express restore's outcome to its session log, a line a machine, and counts
        /// the machines chosen, restored and failed.
        /// </summary>
        private void WriteExpressRestoreSessionLog(string backupDir, DateTime endTime, List<RestoreDetails> details, bool cancelled, out int selectedCount, out int restoredCount, out int failedCount)
        {
            selectedCount = HyperVVMSelectionList.Count;
            restoredCount = details.Count(d => d.bSuccess);
            failedCount = details.Count(d => !d.bSuccess);
            StringBuilder log = new StringBuilder();
            log.AppendLine("Restore from: " + backupDir);
            foreach (RestoreDetails detail in details)
                log.AppendLine(detail.vmName + ": " + (detail.bSuccess ? LocalizationUtility.GetLocalizationString("HDR_HYPERV_RESTORE_SUCC") : LocalizationUtility.GetLocalizationString("HDR_HYPERV_RESTORE_FAIL") + " " + detail.sError));
            if (cancelled)
                log.AppendLine("Restore operation has been cancelled.");
            log.AppendLine("Finished at: " + endTime);
            ObjUtil.Write_Log(string.Format("\\{0}\\{1}\\{2}\\{3}", Util.CurrentUser(Util.GetAppDataPath()), "Session", "Restore", sHyperVSessionlog), log.ToString(), 0);
        }

        private static string HyperVResultFile
        {
            get { return Util.GetAppDataPath() + "IBCOMMON\\hypvrest.txt"; }
        }

        /// <summary>
        /// The text of a machine's outcome: "Completed" when it was restored, else the reason
        /// vmbackup wrote ("failed:: reason", "cancelled").
        /// </summary>
        private static string RestoreResult(string vmName, bool success)
        {
            string result = File.Exists(HyperVResultFile) ? File.ReadAllText(HyperVResultFile).Trim() : string.Empty;
            if (success)
                return "HyperV Restore Completed for " + vmName;
            if (result.StartsWith("failed::"))
                return result.Substring("failed::".Length).Trim();
            return string.IsNullOrEmpty(result) ? "Restore failed for machine: " + vmName : result;
        }

        private void ShowMachineProgress(string vmName, int doneCount, int remainingCount, Stopwatch timer)
        {
            HyperVRestoreProgressInstance.FileName = vmName;
            HyperVRestoreProgressInstance.CompletedFiles = doneCount.ToString();
            HyperVRestoreProgressInstance.RemainingFiles = Math.Max(0, remainingCount).ToString();
            int total = doneCount + Math.Max(0, remainingCount);
            HyperVRestoreProgressInstance.ProgressBarValue = total == 0 ? 0 : doneCount * 100 / total;
            HyperVRestoreProgressInstance.ProgressPercent = HyperVRestoreProgressInstance.ProgressBarValue + "%";
            TimeSpan elapsed = timer.Elapsed;
            HyperVRestoreProgressInstance.ElapsedTime = string.Format("{0:00}:{1:00}:{2:00}", elapsed.Hours, elapsed.Minutes, elapsed.Seconds);
        }

        /// <summary>
        /// Where a virtual-disk restore writes the disks (step 1).
        /// </summary>
        private void BrowseRestorePathCommandExecute(object o)
        {
            string path = HyperVControlViewModel.Instance.GetSelectedPath(LocalizationUtility.GetLocalizationString("MSG_SEL_LOCAL_DIR"), o, IDUserControlLib.ViewModels.FolderSelection.FolderSelectionType.RestorePathSelection);
            if (!string.IsNullOrEmpty(path))
                RestoreDiskPath = path;
        }

        #endregion

        #region Restore wizard

        /// <summary>
        /// Finds the machines under the checked cloud folders (step 1 of a cloud restore).
        /// </summary>
        private async void GetSelectedVirtualMachinesAsync()
        {
            _isQueryingSelectedVMs = true;
            try
            {
                await GetSelectedVirtualMachines();
            }
            finally
            {
                _isQueryingSelectedVMs = false;
                System.Windows.Application.Current?.Dispatcher.Invoke(() => _nextCommand?.RaiseCanExecuteChanged());
            }
        }

        public partial class VMNameRow
        {
            /// <summary>The restored machine needs a name.</summary>
            public string this[string columnName]
            {
                get
                {
                    if (columnName == nameof(RestoreAs) && string.IsNullOrWhiteSpace(RestoreAs))
                        return LocalizationUtility.GetLocalizationString("MSG_VM_NAME_EMPTY");
                    return null;
                }
            }

            public string Error
            {
                get { return this[nameof(RestoreAs)]; }
            }

            public bool IsValid
            {
                get { return Error == null; }
            }
        }

        #endregion

        #region Cloud listing

        /// <summary>What the tree asks of a listing.</summary>
        public class RestoreAuthListInputDetails
        {
            public bool AllowAddElements { get; set; }
        }

        /// <summary>
        /// The cloud backup's folders for the restore tree, a folder at a time, through the
        /// engine's listing (AuthList); a listing comes in one piece, so no continuation remains.
        /// </summary>
        private class HyperVRestoreTree
        {
            private readonly HyperVRestoreViewModel owner;

            public HyperVRestoreTree(HyperVRestoreViewModel owner)
            {
                this.owner = owner;
            }

            public object ContinuationToken { get; private set; }

            public Task<List<TreeDetails>> GetNodeList(string path, int request)
            {
                return List(path);
            }

            public Task<List<TreeDetails>> GetNodeList(TreeDetails node, int request)
            {
                return List(node);
            }

            private Task<List<TreeDetails>> List(object parent)
            {
                TreeNode parentNode = parent as TreeNode ?? owner._treeList1.Root;
                TreeDetails details = parent as TreeDetails ?? parentNode.Tag;
                string path = parent as string ?? (details == null || details.ResType == TreeDetails.ResourceType.Root ? "/" : details.FullPath);
                TaskCompletionSource<List<TreeDetails>> listed = new TaskCompletionSource<List<TreeDetails>>();
                AuthList authList = new AuthList(owner.SelectedMachine, new TreeList(), new TreeNode(), string.Empty, BackupSetType.HypervBackupSet);
                authList.AuthlistCompleted += () => listed.TrySetResult(new List<TreeDetails>(authList.lstfileitems));
                authList.GetAuthlistData(owner.RestoreType, path);
                return listed.Task;
            }
        }

        #endregion
    }
}
