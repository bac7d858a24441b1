/*
 * Holds the bindable state of a multi-step VMware restore wizard and the code that logs in to a
 * vCenter or ESXi server to fill its host, datastore and VM-name lists. Step visibility flags are
 * switched through ShowOnlyStep. ExecuteNext advances from whichever step is visible, based on the
 * restore source (cloud or local), and CanExecuteNext maps the visible step to its ValidateStep
 * check. PerformVMwareRestoreLoginAsync runs LoadDataForVmRestore on a worker thread, then applies
 * the result on the UI dispatcher only if its request ID is still the latest one. Several property
 * setters refresh the Next/Back command state, so the wizard buttons follow changes to step
 * visibility and restore source.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.ViewModels.MessageBoxServices;

using TreeControls.Tree;
using BriveDor;
using BriveDor.ViewModels.ServerBackup.VMWare;
using BriveDor.ViewModels.Restore;
using Vim25Api;
using System.Windows.Threading;
using Application = System.Windows.Application;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using VmwareBackup;
using System.Threading;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using BriveDor.ViewModels.EVSOperations;
using FileInfo = System.IO.FileInfo;
using System.Runtime.InteropServices;
using System.IO.Compression;
using System.Reflection.Emit;

namespace BriveDor.ViewModels.ServerBackup.VMWare
{
    public partial class VMwareRestoreViewModel : BaseViewModel, ITreeModel
    {
        #region Variables
        /// <summary>
        /// Raises the change notification on every assignment, even when the value is unchanged.
        /// The failure path of PerformVMwareRestoreLoginAsync sets it to true, and ExecuteNext
        /// clears it before Step2 is shown again.
        /// </summary>
        public bool IsVMWareLoginErrorMessageVisible
        {
            get
            {
                return isVMWareLoginErrorMessageVisible;
            }
            set
            {
                isVMWareLoginErrorMessageVisible = value;
                RaisePropertyChanged("IsVMWareLoginErrorMessageVisible");
            }
        }

        /// <summary>
        /// Acts only on a real change. After notifying, it also recomputes NextButtonEnabled from
        /// the restore source. This means ShowOnlyStep, which always clears this flag first,
        /// triggers that refresh whenever the cloud step was the visible one.
        /// </summary>
        public bool IsCloudRestoreStepVisible
        {
            get { return _isCloudRestoreStepVisible; }
            set
            {
                if (_isCloudRestoreStepVisible != value)
                {
                    _isCloudRestoreStepVisible = value;
                    RaisePropertyChanged(nameof(IsCloudRestoreStepVisible));
                    // Update command states when visibility shifts for Close/Cancel
                    UpdateCommandStates();
                    EvaluateNextButtonEnabledProp();
                }
            }
        }

        /// <summary>
        /// Holds either the raw text returned by the VMware connection or a localized replacement.
        /// PerformVMwareRestoreLoginAsync swaps three exact server messages for localized strings
        /// and shows any other text unchanged.
        /// </summary>
        public string VMWareLoginErrorMessage
        {
            get
            {
                return vMWareLoginErrorMessage;
            }
            set
            {
                vMWareLoginErrorMessage = value;
                RaisePropertyChanged("VMWareLoginErrorMessage");
            }
        }

        public ObservableCollection<ComboBoxItemDeviceID> StreamingRestoreMachineList
        {
            get { return _streamingRestoreMachineList; }
            set { _streamingRestoreMachineList = value; RaisePropertyChanged("StreamingRestoreMachineList"); }
        }

        /// <summary>
        /// IsRestoreFromCloud and IsRestoreFromLocal are two views of the single _restoreSourceMode
        /// field and behave like a radio pair. Assigning false is ignored, so the source only
        /// changes when the other property is set to true. Both names are notified because both
        /// getters change together.
        /// </summary>
        public bool IsRestoreFromCloud
        {
            get { return _restoreSourceMode == RestoreSourceMode.Cloud; }
            set
            {
                if (!value) return;
                if (_restoreSourceMode == RestoreSourceMode.Cloud) return;

                _restoreSourceMode = RestoreSourceMode.Cloud;
                RaisePropertyChanged(nameof(IsRestoreFromCloud));
                RaisePropertyChanged(nameof(IsRestoreFromLocal));
            }
        }

        /// <summary>
        /// Switching to local also refreshes the Next/Back CanExecute state and NextButtonEnabled.
        /// In local mode, NextButtonEnabled depends on IsBackupSetFolderSelected rather than on the
        /// checked tree nodes.
        /// </summary>
        public bool IsRestoreFromLocal
        {
            get { return _restoreSourceMode == RestoreSourceMode.Local; }
            set
            {
                if (!value) return;
                if (_restoreSourceMode == RestoreSourceMode.Local) return;

                _restoreSourceMode = RestoreSourceMode.Local;
                RaisePropertyChanged(nameof(IsRestoreFromLocal));
                RaisePropertyChanged(nameof(IsRestoreFromCloud));
                UpdateCommandStates();
                EvaluateNextButtonEnabledProp();
            }
        }

        public bool IsDedupServerUser
        {
            get { return _isDedupServerUser; }
            set { if (_isDedupServerUser != value) { _isDedupServerUser = value; RaisePropertyChanged(nameof(IsDedupServerUser)); } }
        }
        /// <summary>
        /// Stores the flag without raising PropertyChanged. ExecuteNext and the login continuation
        /// read it to decide whether a local restore passes through Step3 (datastore selection) or
        /// goes straight to Step4.
        /// </summary>
        public bool IsRestoreFromBKPFolder { get { return _isRestoreFromBKPFolder; } set {   if(_isRestoreFromBKPFolder != value) {_isRestoreFromBKPFolder = value;}} }

        public bool IsBackButtonEnabled { get { return _isBackButtonEnabled; } set { if (_isBackButtonEnabled != value) { _isBackButtonEnabled = value; RaisePropertyChanged("IsBackButtonEnabled"); } } }
        /// <summary>
        /// The loaders replace this collection wholesale instead of editing it. When ExecuteNext
        /// moves to Step4, it enables Next only if the collection is non-empty.
        /// </summary>
        public ObservableCollection<string> EsxiDataStoreRestoreItems
        {
            get{return _esxiDataStoreRestoreItems;}
            set{if(_esxiDataStoreRestoreItems != value){_esxiDataStoreRestoreItems = value;RaisePropertyChanged("EsxiDataStoreRestoreItems");}}
        }
        /// <summary>
        /// ValidateStep3 reads this value through VMWareViewModel.Instance.VMwareRestoreVM rather
        /// than through this instance. The two are the same only when this object is that
        /// registered instance.
        /// </summary>
        public string SelectedDataStoreForRestore
        {
            get {return _selectedDataStoreForRestore;}
            set{if(_selectedDataStoreForRestore != value){_selectedDataStoreForRestore = value;RaisePropertyChanged("SelectedDataStoreForRestore");}}
        }
        public RestoreGridViewModel RestoreTreeVM
        {
            get { return _restoreTree; }
            set { _restoreTree = value; RaisePropertyChanged("RestoreTreeVM"); }
        }

        public RestoreCommonHeaderGrid RestoreCommonHeaderVM
        {
            get { return restoreCommonHeaderVM; }
            set { restoreCommonHeaderVM = value; RaisePropertyChanged("RestoreCommonHeaderVM"); }
        }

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

        public string VMWareRestoreLabelText
        {
            get { return _vMWareRestoreLabelText; }
            set
            {
                if (_vMWareRestoreLabelText != value)
                {
                    _vMWareRestoreLabelText = value;
                    RaisePropertyChanged("VMWareRestoreLabelText");
                }
            }
        }

        /// <summary>
        /// On a change, the value is also copied into
        /// ServerBackupViewModel.Instance.IsLoginButtonEnabled, so the shared server-backup view's
        /// login button follows this one.
        /// </summary>
        public bool IsLoginButtonEnabled
        {
            get
            {
                return isLoginButtonEnabled;
            }
            set
            {
                if (this.isLoginButtonEnabled != value)
                {
                    this.isLoginButtonEnabled = value;
                    ServerBackupViewModel.Instance.IsLoginButtonEnabled = value;
                    RaisePropertyChanged("IsLoginButtonEnabled");
                }
            }
        }

        public bool VMWareExpressBackupOnly { get; private set; }
        public ObservableCollection<VMWareVirtualMachinesModel> VMWareTreeBackupData
        {
            get { return _VMWareTreeBackupData; }
            set
            {
                if (_VMWareTreeBackupData != value)
                {
                    _VMWareTreeBackupData = value;
                    this.RaisePropertyChanged("VMWareTreeBackupData");
                }
            }
        }

        /// <summary>
        /// Drives the login button as its inverse: showing the connecting label (true) sets
        /// IsLoginButtonEnabled to false, and hiding it enables login again. Back-button visibility
        /// is re-evaluated on each change.
        /// </summary>
        public bool VMWareConnectingLabelVisible
        {
            get { return _vMWareConnectingLabelVisible; }
            set
            {
                if (_vMWareConnectingLabelVisible != value)
                {
                    _vMWareConnectingLabelVisible = value;
                    IsLoginButtonEnabled = !value;
                    EvaluateAndUpdateWizardBackButtonVisibility();
                    RaisePropertyChanged("VMWareConnectingLabelVisible");
                }
            }
        }

        public bool IsRestoreProgressTextVisible
        {
            get { return isRestoreProgressTextVisible; }
            set { isRestoreProgressTextVisible = value; RaisePropertyChanged("IsRestoreProgressTextVisible"); }
        }
        public bool IsVMWareRestoreInProgress
        {
            get
            {
                return _isVMWareRestoreInProgress;
            }
            set
            {
                if (_isVMWareRestoreInProgress != value)
                {
                    _isVMWareRestoreInProgress = value;
                    RaisePropertyChanged("IsVMWareRestoreInProgress");
                }
            }
        }
        public bool MachineChangeDueToRefresh { get; set; }

        public event GridViewResetHandler GridViewReset;
        public RelayCommand SnapShotsCommand { get; set; }
        /// <summary>
        /// While IsTreeLoading is true, the requested value is ignored and the watermark is forced
        /// hidden. The notification is raised either way.
        /// </summary>
        public bool IsWaterMarkVisible
        {
            get { return this.isWaterMarkVisible; }
            set
            {
                if (IsTreeLoading)
                {
                    this.isWaterMarkVisible = false;
                }
                else
                {
                    this.isWaterMarkVisible = value;
                }
                this.RaisePropertyChanged("IsWaterMarkVisible");
            }
        }

        public event IsRestoreTreeLoadComplete IsRestoreTreeLoadCompleted;

        public event IsRestoreTreeAnyItemIsChecked IsRestoreTreeAnyItemIsCheckedEvent;

        public AuthListType RestoreType { get; set; }

        /// <summary>
        /// Notifies only on a real change, so assigning the same path again raises nothing.
        /// </summary>
        public string DestinationFolder
        {
            get
            {
                return this._destinationFolder;
            }
            set
            {
                if (_destinationFolder != value)
                {
                    _destinationFolder = value;
                    RaisePropertyChanged("DestinationFolder");
                }
            }
        }
        #endregion

        #region Wizard
        /// <summary>
        /// Clears all six step flags before setting one, so at most one step is ever visible. An
        /// unrecognized name falls back to the Initial step; for example, ShowOnlyStep("Step5")
        /// shows Initial. Clearing IsCloudRestoreStepVisible runs that setter's command refresh
        /// when the flag was true.
        /// </summary>
        private void ShowOnlyStep(string step)
        {
            IsInitialStepVisible = false;
            IsCloudRestoreStepVisible = false;
            IsStep1Visible = false;
            IsStep2Visible = false;
            IsStep3Visible = false;
            IsStep4Visible = false;
            switch (step)
            {
                case "Initial": IsInitialStepVisible = true; break;
                case "Cloud": IsCloudRestoreStepVisible = true; break;
                case "Step1": IsStep1Visible = true; break;
                case "Step2": IsStep2Visible = true; break;
                case "Step3": IsStep3Visible = true; break;
                case "Step4": IsStep4Visible = true; break;
                default: IsInitialStepVisible = true; break;
            }

        }
        /// <summary>
        /// Checks the steps in the order Initial, Step1, Step2, Step3, Step4 and uses the first
        /// visible one. When no step or only the cloud step is visible, Next cannot execute. On
        /// Initial, Next is allowed as soon as either restore source is chosen.
        /// </summary>
        private bool CanExecuteNext()
        {
            if (IsInitialStepVisible)
                return IsRestoreFromLocal || IsRestoreFromCloud;
            if (IsStep1Visible)
                return ValidateStep1();
            if (IsStep2Visible)
                return ValidateStep2();
            if (IsStep3Visible)
                return ValidateStep3();
            if (IsStep4Visible)
                return ValidateStep4();
            return false;
        }

        /// <summary>
        /// Opens a session with the stored credentials. It fetches the datastores and VM names for
        /// SelectedEsxiHostForRestore into the datastore list and _hostVmNameList, then closes the
        /// session. If the login fails or anything throws, the datastore list ends up as an empty
        /// collection, and _hostVmNameList is left as it was before the call.
        /// </summary>
        public void LoadDataCenterForRestore(bool showStep3 = false)
        {
            List<string> dataStoreNames = new List<string>();
            try
            {
                // A null host is replaced with an empty string, so the datastore and VM-name
                // queries always receive a non-null host argument.
                if (SelectedEsxiHostForRestore == null)
                {
                    SelectedEsxiHostForRestore = string.Empty;
                }

                VmwareBackup.VmwareStreamingClient objVMware = new VmwareBackup.VmwareStreamingClient();
                string errorMsg = string.Empty;

                VimService vimService = null;
                ServiceContent serviceContent = null;
                VmwareBackup.VMWARETYPE ServerType = new VmwareBackup.VMWARETYPE();

                // Nothing is fetched when this login returns false, so dataStoreNames stays empty
                // and the else branch below installs an empty datastore list.
                if (objVMware.GetVmwareServiceInsance(VMWareIPAdress, VMWareUserName, VMWarePassword, VMWarePort, ref vimService, ref serviceContent, ref errorMsg, ref ServerType))
                {
                    List<VmwareBackup.VmwareStreamingClient.SplitDataStoreInfo> hostDataStore = new List<VmwareBackup.VmwareStreamingClient.SplitDataStoreInfo>();
                    objVMware.GetDataStoreList(ref vimService, ref serviceContent, ref hostDataStore, SelectedEsxiHostForRestore);
                    if (hostDataStore.Count > 0)
                    {
                        foreach (VmwareBackup.VmwareStreamingClient.SplitDataStoreInfo dataStore in hostDataStore)
                        {
                            dataStoreNames.Add(dataStore.dataStoreName);
                        }
                    }
                    _hostVmNameList = new List<string>();
                    objVMware.GetVMNameList(ref vimService, ref serviceContent, ref _hostVmNameList, SelectedEsxiHostForRestore);
                    objVMware.CloseVmwareSession(vimService, serviceContent);
                }
                if (dataStoreNames == null)
                {
                    ObjUtil.Write_Trace("Error VMW-NULL-01: VcenterHosts returned null. Parameters: IP=" + VMWareIPAdress + ", User=" + VMWareUserName + ", Port=" + VMWarePort);
                }
            }
            catch (NullReferenceException nrex)
            {
                ObjUtil.Write_Trace("Error VMW-NULL-02: NullReferenceException in VcenterHosts. Message: " + nrex.Message + ", StackTrace: " + nrex.StackTrace);

                dataStoreNames = new List<string>();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error VMW-NULL-03: Exception in VcenterHosts. Message: " + ex.Message + ", StackTrace: " + ex.StackTrace);
                dataStoreNames = new List<string>();
            }
            if (dataStoreNames != null && dataStoreNames.Count > 0)
            {
                EsxiDataStoreRestoreItems = new ObservableCollection<string>(dataStoreNames);
                // Clearing the selection first forces a notification. The setter compares values,
                // so if the first datastore equals the old selection, assigning it directly would
                // raise nothing and bound controls would not refresh.
                SelectedDataStoreForRestore = null;
                SelectedDataStoreForRestore = EsxiDataStoreRestoreItems.FirstOrDefault();
            }
            else
            {
                EsxiDataStoreRestoreItems = new ObservableCollection<string>();
            }
            return;
        }

        /// <summary>
        /// The step transition runs first, so the back-button visibility and the CanExecute refresh
        /// that follow are evaluated against the newly shown step.
        /// </summary>
        private void ExecuteNextAndReEvaluateVisibilities()
        {
            ExecuteNext();
            /* ===================== Intermediate    STATE RULES ===================== */
            EvaluateAndUpdateWizardBackButtonVisibility();
            UpdateCommandStates();
        }

        /// <summary>
        /// Advances the wizard from whichever step is visible. With no step visible, it shows
        /// Initial. From Initial with a cloud source, it goes to Step1. From Step1, or from Initial
        /// with a local source, it goes to Step2 once Step1 validates. From Step2 with a cloud
        /// source or a backup folder, it goes to Step3 after loading datastores. From Step3, or
        /// from Step2 on the remaining local path, it goes to Step4.
        /// </summary>
        private void ExecuteNext()
        {
            if (!IsInitialStepVisible && !IsCloudRestoreStepVisible && !IsStep1Visible && !IsStep2Visible && !IsStep3Visible && !IsStep4Visible)
            {
                ShowOnlyStep("Initial");
                return;
            }
            // Covers Initial with the cloud source, and also Initial with no source chosen, since
            // only a local source skips this branch.
            if (IsInitialStepVisible && !IsRestoreFromLocal)
            {
                ShowOnlyStep("Step1");
                return;
            }
            if (IsStep1Visible || (IsInitialStepVisible && IsRestoreFromLocal))
            {
                if (IsVirtualDiskRestoreSelected && IsRestoreFromLocal)
                {
                    // Force Step1 acceptance in local flow when virtual disk toggle is used
                    IsVSphereRestoreSelected = true;
                }
                // On the local path with the virtual-disk toggle, this check passes because of the
                // flag forced just above. Otherwise it requires IsVSphereRestoreSelected, and on
                // failure the current step stays visible.
                if (!ValidateStep1()) return;
                if (IsInitialStepVisible && IsRestoreFromLocal)
                {
                    // Only the local path taken directly from Initial checks the restore tree. If
                    // that check fails, the wizard stays on Initial.
                    if (!OnRestoreTreeCheckedChanged(true))
                        return;
                }
                // Any error from an earlier login attempt is cleared before saved login data is
                // loaded into Step2, so the new step starts without a stale message.
                IsVMWareLoginErrorMessageVisible = false;
                VMWareLoginErrorMessage = string.Empty;
                loadVMWareLogindata();
                ShowOnlyStep("Step2");
                IsConnectButtonVisible = true;
                return;
            }
            if (IsStep2Visible)
            {
                // only preloaded json configured instance in local goes without requiring connect button as data would have already loaded
                if (!IsRestoreFromLocal || IsRestoreFromBKPFolder)
                {
                    // Next is disabled before validating. If the credentials are incomplete, the
                    // method returns with Step2 still visible and Next left disabled.
                    NextButtonEnabled = false;
                    if (!ValidateStep2())
                    {
                        return;
                    }

                    // Datastores are loaded synchronously on the calling thread, so Step3 appears
                    // with its list already filled or empty.
                    LoadDataCenterForRestore(true);
                    ShowOnlyStep("Step3");
                    IsBackButtonEnabled = true;
                    ShowConnectButton();
                    return;
                }
            }
            // Reached from Step3, or from Step2 in local mode without a backup folder, because the
            // previous block returns for every other Step2 case. For example, a local restore with
            // IsRestoreFromBKPFolder false goes from Step2 straight to Step4 without showing
            // Step3.
            if (IsStep3Visible || (IsStep2Visible && IsRestoreFromLocal))
            {
                // Next is enabled on Step4 only when at least one datastore was loaded; with zero
                // datastores it stays disabled.
                if (EsxiDataStoreRestoreItems.Count <= 0) NextButtonEnabled = false;
                else
                    NextButtonEnabled = true;
                // VM NAME LOADING FIX: Load VM names when transitioning to Step 4 for Local deployment mode
                if (IsRestoreFromLocal && SelectedServerType == VmwareBackup.VMWARETYPE.VCENTER)
                {
                    // LoadVMNames opens its own session, so it runs on a separate thread to keep
                    // the UI responsive. Step4 is shown without waiting for it, and
                    // _hostVmNameList is replaced whenever that thread finishes.
                    Thread workerThread = new Thread(() =>
                    {
                        LoadVMNames();
                    });
                    workerThread.Start();
                }

                ShowOnlyStep("Step4");

                return;
            }
            // Next on Step4 keeps the wizard on Step4; it is the last step.
            if (IsStep4Visible)
            {
                IsStep4Visible = true;
                return;
            }
            return;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Step1 passes only when a vSphere restore is selected.
        /// </summary>
        private bool ValidateStep1()
        {
            if (IsVSphereRestoreSelected)
                return true;
            return false;
        }

        /// <summary>
        /// Refreshes IsConnectButtonVisible even when validation fails. All four connection fields
        /// must be non-empty. Because the test is IsNullOrEmpty, a field containing only spaces
        /// counts as filled.
        /// </summary>
        private bool ValidateStep2()
        {
            IsConnectButtonVisible = ShowConnectButton();
            if (!string.IsNullOrEmpty(VMWareIPAdress) && !string.IsNullOrEmpty(VMWarePort) && !string.IsNullOrEmpty(VMWareUserName) && !string.IsNullOrEmpty(VMWarePassword))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same credential test as ValidateStep2, with a selected host also required.
        /// </summary>
        private bool ValidateStep2_HostSelection()
        {
            if (!string.IsNullOrEmpty(VMWareIPAdress) && !string.IsNullOrEmpty(VMWarePort) && !string.IsNullOrEmpty(VMWareUserName) && !string.IsNullOrEmpty(VMWarePassword) && !string.IsNullOrEmpty(SelectedEsxiHostForRestore))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Requires a datastore on the registered restore view model plus one of the two
        /// powered-on-VM policies. For example, a datastore is chosen but both policies are false:
        /// the result is false.
        /// </summary>
        private bool ValidateStep3()
        {
            if (!string.IsNullOrEmpty(VMWareViewModel.Instance.VMwareRestoreVM.SelectedDataStoreForRestore))
            {
                if (RestoreSettings.powerOffAndContinue || RestoreSettings.ignoreAndContinuePoweredOnVM)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A null or empty selection disables restore through HandleNoVmSelected. Otherwise each VM
        /// is marked as interacted with, so its validation state can be displayed, and the loop
        /// stops at the first invalid VM, disabling the restore button. Only when every VM is valid
        /// is the button enabled.
        /// </summary>
        private bool ValidateStep4()
        {
            if (SelectedVMs == null || SelectedVMs.Count == 0)
            {
                HandleNoVmSelected();
                return false;
            }
            foreach (VMDisplayModel vm in SelectedVMs)
            {
                vm.HasInteracted = true;
                RaisePropertyChanged(nameof(VMDisplayModel.NewVMName));
                RaisePropertyChanged(nameof(VMDisplayModel.IsValid));
                if (!vm.IsValid)
                {
                    IsVMWareRestoreButtonEnabled = false;
                    return false;
                }
            }
            IsVMWareRestoreButtonEnabled = true;
            return true;

        }

        /// <summary>
        /// Always disables the restore button. Only a cloud vSphere restore also closes the popup
        /// and shows a partial-data warning; other modes just leave the button off.
        /// </summary>
        private void HandleNoVmSelected()
        {
            IsVMWareRestoreButtonEnabled = false;
            if(IsRestoreFromCloud && IsVSphereRestoreSelected)
            {
                CloseVMwarePopupCommand.Execute(null);
                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("VMW_PARTIAL_DATA_SELECTED"), PopupType.Warning, WindowType.Localize, false);
            }
        }

        /// <summary>
        /// Re-queries CanExecute on both wizard commands so bound Next/Back buttons refresh. Each
        /// call is skipped while its command is still null.
        /// </summary>
        private void UpdateCommandStates()
        {
            if (NextCommand != null)
                this._nextCommand.RaiseCanExecuteChanged();
            if (BackCommand != null)
                this._backCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// For cloud restores, Next needs at least one checked node in the registered restore view
        /// model's tree, and IsOnlyRootNodePresent must be false. For example, one checked node
        /// with IsOnlyRootNodePresent true gives false. For local restores, Next depends only on
        /// IsBackupSetFolderSelected. With neither source chosen, the current value is kept. The
        /// method returns whichever value results.
        /// </summary>
        public bool EvaluateNextButtonEnabledProp()
        {
            if (IsRestoreFromCloud)
            {
                bool hasChecked = VMWareViewModel.Instance.VMwareRestoreVM._treeList1.CheckedNodes.Count > 0;
                bool onlyRootChecked = VMWareViewModel.Instance.VMwareRestoreVM.IsOnlyRootNodePresent();
                NextButtonEnabled = hasChecked && !onlyRootChecked;
            }
            else if (IsRestoreFromLocal)
            {
                NextButtonEnabled = false;
                if (IsBackupSetFolderSelected)
                    NextButtonEnabled = true;
            }
            return NextButtonEnabled;
        }

        /// <summary>
        /// Clears existing tree items before UpdateTreeView rebuilds them, so old and new nodes are
        /// not mixed. Both steps are posted through uiContext.Send so callers on other threads
        /// reach the UI context. Exceptions are written to the UI trace instead of propagating.
        /// </summary>
        public void InitializeTreeContents()
        {
            try
            {
                if (_treeList1 != null && _treeList1.Items.Count > 0)
                {
                    uiContext.Send(_ =>
                    {
                        _treeList1.ClearItems();

                    }, null);
                }
                uiContext.Send(_ =>
                {
                    UpdateTreeView();

                }, null);
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in VMWSCopy.InitializeTreeContents: " + ex.Message);
            }
        }

        public event System.Action TreeDataLoaded;
        /// <summary>
        /// Rebuilds the tree contents whenever the device-list-received notification fires.
        /// </summary>
        private void Instance_DeviceListRecievedHandler()
        {
            InitializeTreeContents();
        }

        /// <summary>
        /// Resets the stored credential list with an empty write, then replaces this server's
        /// entry, keyed by its trimmed IP. It then writes one item line per remembered server, with
        /// each password passed through Util.EncryptPwd before it is written.
        /// </summary>
        private void SaveVMWareLoginDetails(VmwareBackup.VMWARETYPE serverType = VmwareBackup.VMWARETYPE.NONE)
        {
            string strLoginDetails = string.Empty;
            string strPassword = string.Empty;
            string EncryptPwd = string.Empty;
            try
            {
                ObjUtil.Write_VMCredential("", true);
                // The old entry is removed first, so a repeat login to the same IP replaces it and
                // the Add below never meets an existing key.
                if (VMWareDictLoginDetails.ContainsKey(VMWareIPAdress.Trim()))
                {
                    VMWareDictLoginDetails.Remove(VMWareIPAdress.Trim());
                }
                VMWareViewModel.VMLoginDetails objVMWareLoginDetails = new VMWareViewModel.VMLoginDetails();
                // A detected server type wins over the vCenter checkbox. For example, serverType
                // ESX stores "esx" even if VMWareVcenterChecked is true, and NONE falls back to
                // the checkbox.
                if (serverType != VMWARETYPE.NONE)
                {
                    objVMWareLoginDetails.hosttype = serverType == VMWARETYPE.VCENTER ? "vcenter" : "esx";
                }
                else
                {
                    objVMWareLoginDetails.hosttype = VMWareVcenterChecked ? "vcenter" : "esx";
                }
                objVMWareLoginDetails.ip = VMWareIPAdress.Trim();
                objVMWareLoginDetails.port = VMWarePort.Trim();
                objVMWareLoginDetails.username = VMWareUserName.Trim();
                objVMWareLoginDetails.Password = VMWarePassword;
                VMWareDictLoginDetails.Add(VMWareIPAdress.Trim(), objVMWareLoginDetails);
                foreach (KeyValuePair<string, VMWareViewModel.VMLoginDetails> kvp in VMWareDictLoginDetails)
                {
                    strPassword = kvp.Value.Password;
                    EncryptPwd = Util.EncryptPwd(strPassword);
                    strLoginDetails = "<item hosttype=\"" + kvp.Value.hosttype + "\" ip=\"" + kvp.Value.ip + "\" port=\"" + String.Format("{0}", kvp.Value.port) + "\" username=\"" + kvp.Value.username + "\" password=\"" + EncryptPwd + "\"/>" + Environment.NewLine;
                    strLoginDetails = strLoginDetails.Replace("&amp;", "&");
                    // Revert "&apos;" to "'" if encountered
                    strLoginDetails = strLoginDetails.Replace("&apos;", "'");

                    ObjUtil.Write_VMCredential(strLoginDetails.Trim(), false);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on a worker thread from PerformVMwareRestoreLoginAsync. On a successful connection
        /// it records the server type and version, saves the login, branches on vCenter versus ESX,
        /// loads datastores for the selected host, closes the session and refreshes the selected
        /// VMs. It returns false with VMWareLoginErrorMessage set when the connection fails or
        /// strResult picked up an exception message. Otherwise it returns true.
        /// </summary>
        public bool LoadDataForVmRestore(VmwareBackup.VmwareStreamingClient objVMware, ref VmwareBackup.VMWARETYPE ServerType)
        {
            // Connect to VMWare
            string strResult = string.Empty;
            VimService vimService = null;
            ServiceContent serviceContent = null;
            VmwareBackup.VMWARETYPE _ServerType = new VmwareBackup.VMWARETYPE();

            if (objVMware.GetVmwareServiceInsance(VMWareIPAdress, VMWareUserName, VMWarePassword, VMWarePort, ref vimService, ref serviceContent, ref strResult, ref _ServerType))
            {
                // The ref ServerType is written only on a successful connection, so on failure the
                // caller keeps its own initial value.
                ServerType = _ServerType;
                VMVersion = serviceContent.about.version;
                SaveVMWareLoginDetails(_ServerType);

                if (_ServerType == VMWARETYPE.VCENTER)
                {
                    // For vCenter, the host list is filled and its first entry is selected. If the
                    // server reports no hosts, the connect button stays visible and the previous
                    // host list is left in place.
                    IsHostSelectionVisible = true;          //Host option will be available for Instance type VCenter
                    VMwarehostType = Util.VMwareHostType.VCenter;
                    List<string> vcenterHostNames = new List<string>();
                    objVMware.GetVcenterHosts(ref vimService, ref serviceContent, ref vcenterHostNames);
                    if (vcenterHostNames != null && vcenterHostNames.Count > 0)
                    {
                        EsxiHostRestoreItems = new ObservableCollection<string>(vcenterHostNames);
                        SelectedEsxiHostForRestore = EsxiHostRestoreItems.FirstOrDefault();     
                        IsConnectButtonVisible = false;
                    }
                    // These wizard updates run through the dispatcher because this method executes
                    // off the UI thread. Back is disabled while the user picks a host.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        EvaluateAndUpdateWizardBackButtonVisibility();
                        UpdateCommandStates();
                        IsBackButtonEnabled  = false;
                    });
                }
                else
                {
                    VMwarehostType = Util.VMwareHostType.Esx;
                    // For a standalone ESX server the connected address is itself the host, so the
                    // IP is used as the host name when querying VM names and datastores.
                    SelectedEsxiHostForRestore = VMWareIPAdress;
                    IsConnectButtonVisible = false;
                    _hostVmNameList = new List<string>();
                    objVMware.GetVMNameList(ref vimService, ref serviceContent, ref _hostVmNameList, SelectedEsxiHostForRestore);
                }
                #region  loading data center
                string errorMsg = string.Empty;
                List<string> dataStoreNames = new List<string>();
                List<VmwareBackup.VmwareStreamingClient.SplitDataStoreInfo> hostDataStore = new List<VmwareBackup.VmwareStreamingClient.SplitDataStoreInfo>();

                try
                {
                    if (SelectedEsxiHostForRestore == null)
                    {
                        SelectedEsxiHostForRestore = string.Empty;
                    }
                    if (SelectedEsxiHostForRestore == null)
                    {
                        SelectedEsxiHostForRestore = string.Empty;
                    }
                    objVMware.GetDataStoreList(ref vimService, ref serviceContent, ref hostDataStore, SelectedEsxiHostForRestore);
                    ObjUtil.Write_Trace("GetDataStoreNames error ::" + errorMsg);
                    if (hostDataStore == null)
                    {
                        ObjUtil.Write_Trace("Error VMW-NULL-01: VcenterHosts returned null. Parameters: IP=" + VMWareIPAdress + ", User=" + VMWareUserName + ", Port=" + VMWarePort);
                        VMWareLoginErrorMessage = strResult;
                    }


                }
                catch (NullReferenceException nrex)
                {
                    ObjUtil.Write_Trace("Error VMW-NULL-02: NullReferenceException in VcenterHosts. Message: " + nrex.Message + ", StackTrace: " + nrex.StackTrace);

                    dataStoreNames = new List<string>();
                    strResult = nrex.Message;
                }
                catch (Exception ex)
                {
                    ObjUtil.Write_Trace("Error VMW-NULL-03: Exception in VcenterHosts. Message: " + ex.Message + ", StackTrace: " + ex.StackTrace);
                    dataStoreNames = new List<string>();
                    strResult = ex.Message;
                }
                // Datastore names replace the list only when at least one datastore came back. A
                // null or empty result installs an empty collection.
                if (hostDataStore != null && hostDataStore.Count > 0)
                {
                    foreach (VmwareBackup.VmwareStreamingClient.SplitDataStoreInfo dataStore in hostDataStore)
                    {
                        dataStoreNames.Add(dataStore.dataStoreName);
                    }
                    EsxiDataStoreRestoreItems = new ObservableCollection<string>(dataStoreNames);
                    SelectedDataStoreForRestore = null; //previous value of vcenter/esxi dataStore 
                    SelectedDataStoreForRestore = EsxiDataStoreRestoreItems.FirstOrDefault();
                }
                else
                {
                    EsxiDataStoreRestoreItems = new ObservableCollection<string>();
                }
                #endregion

                objVMware.CloseVmwareSession(vimService, serviceContent);
                // Refreshes the VM selection on the registered restore view model after the new
                // server data is in place.
                VMWareViewModel.Instance.VMwareRestoreVM.GetSelectedVirtualMachines();

                // strResult is set only by a failed connection or by an exception in the datastore
                // block. So a datastore exception turns an otherwise successful login into a false
                // result showing that exception's message.
                if (!String.IsNullOrEmpty(strResult))
                {
                    VMWareLoginErrorMessage = strResult;
                    return false;
                }

            }
            else
            {
                VMWareLoginErrorMessage = strResult;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Performs VMware restore login on background thread to prevent UI freeze
        /// </summary>
        private async Task PerformVMwareRestoreLoginAsync(string ipAddress, string userName, string password, string port)
        {
            // RESTORE LOGIN SERIALIZATION: Create unique request ID for this login operation
            int requestId = BeginNewVmwareRestoreLoginRequest();

            // Before the work starts, the error-shown flag is reset and host selection is hidden.
            // Then the connecting label is shown on the UI thread, which also disables the login
            // button. requestId lets a slow earlier attempt be discarded. For example, attempt 1
            // is still running when the user retries as attempt 2; when attempt 1 finishes, 1 no
            // longer matches the current ID and its results are not applied.
            try
            {

                // RACE CONDITION GUARDED: Always initialize flag before async branches
                ServerBackupViewModel.Instance.VMWareErrorMsgShown = false;

                bool isDataLoadSuccess = false;
                VmwareBackup.VMWARETYPE serverType = VmwareBackup.VMWARETYPE.NONE;

                // Reset host selection visibility - it will be shown only for vCenter
                IsHostSelectionVisible = false;

                Application.Current.Dispatcher.Invoke(() =>
                {
                    IsConnectButtonVisible = false;
                    VMWareConnectingLabelVisible = true;
                });

                // Run VMware authentication and data loading on background thread
                await Task.Run(() =>
                {
                    // Exceptions from the load are logged here. isDataLoadSuccess then stays
                    // false, and the UI continuation takes the error path.
                    try
                    {
                        // Authenticate with VMware on background thread
                        VmwareBackup.VmwareStreamingClient objVMware = new VmwareBackup.VmwareStreamingClient();

                        isDataLoadSuccess = LoadDataForVmRestore(objVMware, ref serverType);
                        // Written even on failure, in which case serverType still holds NONE
                        // because LoadDataForVmRestore assigns it only after a successful
                        // connection.
                        SelectedServerType = serverType;
                    }
                    catch (Exception ex)
                    {
                        ObjUtil.Write_Trace($"Error in VMware restore data loading: {ex}");
                    }
                });

                Application.Current.Dispatcher.Invoke(() =>
                {
                    // RESTORE LOGIN SERIALIZATION: Only update UI if this is still the latest login request
                    if (requestId != VmwareRestoreLoginRequestId)
                    {
                        // A stale result leaves the label, buttons and messages exactly as the
                        // newer attempt set them.
                        return;
                    }

                    // Step 2 UI Updates
                    VMWareConnectingLabelVisible = false;
                    VMWareResetButtonVisible = false;

                    IsBackButtonEnabled = true;
                    // Only ESX moves forward here. Cloud or backup-folder restores go to Step3 for
                    // datastore choice; other local restores go straight to Step4.
                    if (isDataLoadSuccess)
                    {
                        if (serverType == VmwareBackup.VMWARETYPE.ESX)
                        {
                            // ESX: transition to step 3 (datastores)
                            if (IsRestoreFromCloud || IsRestoreFromBKPFolder)
                            {
                                IsStep2Visible = false;
                                IsStep3Visible = true;
                            }
                            else
                            {
                                IsStep2Visible = false;
                                IsStep4Visible = true;
                            }
                        }
                        // vCenter: stay on Step 2 so the user can pick a host; Next then
                        // loads the datastores for the picked host.
                        VMWareLoginErrorMessage = String.Empty;
                    }
                    else
                    {
                        // Show connection error
                        VMWareLoginErrorMessage = VMWareLoginErrorMessage;

                        // Translate the actual message based on error type
                        if (VMWareLoginErrorMessage == "Unable to connect to the remote server")
                        {
                            // The translation needs an exact, case-sensitive match on the whole
                            // message. Any other text, including messages from caught exceptions,
                            // is shown as received.
                            VMWareLoginErrorMessage = LocalizationUtility.GetLocalizationString("VMWARE_LGN_UNABLE_SERVER");
                        }
                        else if (VMWareLoginErrorMessage == "Cannot complete login due to an incorrect user name or password.")
                        {
                            VMWareLoginErrorMessage = LocalizationUtility.GetLocalizationString("VMWARE_LGN_INCRT_UNAME_PWD");
                        }
                        else if (VMWareLoginErrorMessage == "Invalid URI: Invalid port specified.")
                        {
                            VMWareLoginErrorMessage = LocalizationUtility.GetLocalizationString("VMWARE_LGN_INALID_PORT");
                        }
                        // Keep original message for other types of errors

                        IsVMWareLoginErrorMessageVisible = true;
                        // The connect button comes back through ShowConnectButton, so the user can
                        // retry with corrected details.
                        IsConnectButtonVisible = ShowConnectButton();
                    }
                });
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace($"Error in PerformVMwareRestoreLoginAsync: {ex}");
                // On an unexpected failure the connecting label is hidden and the reset button is
                // shown, alongside the connect button.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    VMWareConnectingLabelVisible = false;
                    VMWareResetButtonVisible = true;
                    IsConnectButtonVisible = ShowConnectButton();
                });
            }
        }

        /// <summary>
        /// Opens its own session and refills _hostVmNameList for SelectedEsxiHostForRestore, but
        /// only when the login succeeds against a vCenter server. For ESX or a failed login, the
        /// existing list is left unchanged. ExecuteNext calls it on a worker thread for local
        /// vCenter restores.
        /// </summary>
        public void LoadVMNames()
        {
            VimService vimService = null;
            ServiceContent serviceContent = null;
            string strResult = string.Empty;
            VmwareBackup.VMWARETYPE serverType = VmwareBackup.VMWARETYPE.NONE;
            VmwareBackup.VmwareStreamingClient objVMware = new VmwareBackup.VmwareStreamingClient();
            bool isValid = objVMware.GetVmwareServiceInsance(VMWareIPAdress, VMWareUserName, VMWarePassword, VMWarePort, ref vimService, ref serviceContent, ref strResult, ref serverType);
            if (isValid && serverType == VmwareBackup.VMWARETYPE.VCENTER)
            {
                _hostVmNameList = new List<string>();
                objVMware.GetVMNameList(ref vimService, ref serviceContent, ref _hostVmNameList, SelectedEsxiHostForRestore);
            }
        }

        #endregion
    }
}
