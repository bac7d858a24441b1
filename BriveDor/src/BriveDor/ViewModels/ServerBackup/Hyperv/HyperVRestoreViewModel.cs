/*
 * Runs the Hyper-V restore wizard, which is shown in a modal popup window. The wizard has a set of
 * step flags: Initial, Cloud, Step1 and Step2, plus a progress tab. ShowOnlyStep and ExecuteBack
 * clear these flags and then raise the one step that should show. NextCommand and BackCommand move
 * between the steps. Their CanExecute checks read the visible step, the restore source (local or
 * cloud, kept in one enum) and the Step1 target validation. Every setter for a step or a source
 * calls UpdateCommandStates, so bound buttons re-query whenever those inputs change. The popup
 * window that ExecuteShowHyperVpopup opens is stored so that Back and Close can shut it later.
 */
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.Restore;
using BriveDor.ViewModels.ServerBackup.CommonControls;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ServerBackup.VMWare;
using BriveDor.Views.Windows.Server_Backup.HyperV;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using TreeControls.Tree;

namespace BriveDor.ViewModels.ServerBackup.Hyperv
{
    public partial class HyperVRestoreViewModel : BaseViewModel, ITreeModel
    {
        private bool _overwriteExistingVMs;
        private PowerAction _selectedPowerAction;
        private string _restoreDiskPath;
        private bool _powerOnAfterRestore;
        private BriveDor.ViewModels.ServerBackup.CommonControls.ServerBackupProgressViewModel _hyperVRestoreProgressInstance;
        private bool _isCloudRestoreStepVisible;
        private bool _isHyperVRestoreDataLoading;
        /// <summary>
        /// Count of VM searches in flight; IsSelectedVMsQuerying turns true whenever it is above
        /// zero.
        /// </summary>
        private int _activeSearchCount;

        public ObservableCollection<VMNameRow> VMNameRows
        {
            get => _vmNameRows;
            set
            {
                if (_vmNameRows != value)
                {
                    _vmNameRows = value;
                    RaisePropertyChanged(nameof(VMNameRows));
                }
            }
        }

        public ObservableCollection<string> AvailableTargetNames
        {
            get => _availableTargetNames;
            set
            {
                if (_availableTargetNames != value)
                {
                    _availableTargetNames = value;
                    RaisePropertyChanged(nameof(AvailableTargetNames));
                }
            }
        }

        public string RestoreDiskExtension
        {
            get => _restoreDiskExtension;
            set
            {
                if (_restoreDiskExtension != value)
                {
                    _restoreDiskExtension = value;
                    RaisePropertyChanged(nameof(RestoreDiskExtension));
                }
            }
        }

        public bool OverwriteExistingVMs
        {
            get => _overwriteExistingVMs;
            set
            {
                if (_overwriteExistingVMs != value)
                {
                    _overwriteExistingVMs = value;
                    RaisePropertyChanged(nameof(OverwriteExistingVMs));
                }
            }
        }

        public PowerAction SelectedPowerAction
        {
            get => _selectedPowerAction;
            set
            {
                if (_selectedPowerAction != value)
                {
                    _selectedPowerAction = value;
                    RaisePropertyChanged(nameof(SelectedPowerAction));
                }
            }
        }

        public string RestoreDiskPath
        {
            get => _restoreDiskPath;
            set
            {
                // The early return on an unchanged value skips the extra command and button
                // re-evaluation below. A new value re-raises CanExecuteChanged, because
                // CanExecuteNext runs ValidateStep1 against this path. It also recomputes the
                // Restore Now button.
                if (_restoreDiskPath == value) return;
                _restoreDiskPath = value;

                RaisePropertyChanged(nameof(RestoreDiskPath));
                UpdateCommandStates();
                EvaluateIsHyperVRestoreButtonEnabled(); // Use helper here
            }
        }

        public RelayCommand BrowseRestorePathCommand { get; private set; }

        public RelayCommand RefreshDevicesCommand { get; set; }

        public bool PowerOnAfterRestore
        {
            get => _powerOnAfterRestore;
            set
            {
                if (_powerOnAfterRestore != value)
                {
                    _powerOnAfterRestore = value;
                    RaisePropertyChanged(nameof(PowerOnAfterRestore));
                }
            }
        }

        public RelayCommand HelpCommand { get; private set; }

        public event SnapShotViewHandler SnapShotViewClosed;
        public event SnapShotViewHandler SnapShotViewOpened;
        public event GridViewColumnWidthHandler GridViewColumnWidth;

        public BriveDor.ViewModels.ServerBackup.CommonControls.ServerBackupProgressViewModel HyperVRestoreProgressInstance
        {
            get
            {
                return _hyperVRestoreProgressInstance;
            }
            set
            {
                if (_hyperVRestoreProgressInstance == value) return;
                _hyperVRestoreProgressInstance = value;
                RaisePropertyChanged(nameof(HyperVRestoreProgressInstance));
            }
        }
        public bool MachineChangeDueToRefresh { get; set; }
        public bool IsHyperVRestoreProgressSubScribed { get; set; }

        /// <summary>
        /// The setter calls UpdateCommandStates because CanExecuteNext and CanExecuteBack both
        /// branch on which step is visible.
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
                    UpdateCommandStates();
                }
            }
        }

        

        public bool IsRestoreGridEnabled
        {
            get => _isRestoreGridEnabled;
            set
            {
                if (_isRestoreGridEnabled != value)
                {
                    _isRestoreGridEnabled = value;
                    RaisePropertyChanged(nameof(IsRestoreGridEnabled));
                }
            }
        }

        public bool IsHyperVRestoreDataLoading
        {
            get => _isHyperVRestoreDataLoading;
            set
            {
                if (_isHyperVRestoreDataLoading != value)
                {
                    _isHyperVRestoreDataLoading = value;
                    RaisePropertyChanged(nameof(IsHyperVRestoreDataLoading));
                }
            }
        }

        /// <summary>
        /// Computed on each read from _activeSearchCount; this property raises no change
        /// notification of its own.
        /// </summary>
        public bool IsSelectedVMsQuerying => _activeSearchCount > 0;

        public event GridViewResetHandler GridViewReset;
        public RelayCommand SnapShotsCommand { get; set; }
        public RelayCommand BackupSetFileBrowserCommand { get; set; }
        public RelayCommand CloudRestoreCommand { get; set; }
        public RelayCommand HyperVRestoreNowCommand { get; set; }
        public RelayCommand HyperVLocalRestoreNowCommand { get; set; }

        private RelayCommand _nextCommand;
        /// <summary>
        /// Created on first access. Until then UpdateCommandStates skips it through the
        /// null-conditional call.
        /// </summary>
        public ICommand NextCommand
        {
            get
            {
                if (_nextCommand == null)
                {
                    _nextCommand = new RelayCommand(
                        _ => ExecuteNext(),
                        _ => CanExecuteNext()
                    );
                }
                return _nextCommand;
            }
        }

        private RelayCommand _backCommand;
        public ICommand BackCommand
        {
            get
            {
                if (_backCommand == null)
                {
                    _backCommand = new RelayCommand(
                        _ => ExecuteBack(),
                        _ => CanExecuteBack()
                    );
                }
                return _backCommand;
            }
        }

        /// <summary>
        /// Checks the steps in order; the first visible step decides the result. Initial needs a
        /// restore source chosen. Step1 needs a valid target and no VM query running
        /// (_isQueryingSelectedVMs). Step2 always allows Next. The Cloud step and the state with
        /// nothing visible fall through to false.
        /// </summary>
        private bool CanExecuteNext()
        {
            if (IsInitialStepVisible)
            {
                return IsRestoreFromLocal || IsRestoreFromCloud;
            }

            if (IsStep1Visible)
            {
                return ValidateStep1() && !_isQueryingSelectedVMs;
            }
                
            if (IsStep2Visible)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Back is allowed on every state except the Initial step, including when no step flag is
        /// set at all.
        /// </summary>
        private bool CanExecuteBack()
        {
            return !IsInitialStepVisible;
        }

        /// <summary>
        /// For VirtualDisk mode the path must be non-blank and name an existing directory. For
        /// example, "   " fails at the blank check, and a folder that does not exist fails at
        /// Directory.Exists. Any exception from the check is written to the UI trace and treated as
        /// invalid. HyperVManager mode needs no path. Any other RestoreMode value is invalid.
        /// </summary>
        private bool ValidateStep1()
        {
            if (IsVirtualDiskRestoreSelected)
            {
                if (string.IsNullOrWhiteSpace(RestoreDiskPath))
                    return false;

                try
                {
                    if (!Directory.Exists(RestoreDiskPath))
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    ObjUtil.Write_UITrace($"HyperVRestoreViewModel.ValidateStep1 - unable to check restore path {RestoreDiskPath} : {ex.Message}");
                    return false;
                }

                return true;
            }

            // HypervManager: no path validation needed
            if (IsHyperManagerRestoreSelected)
                return true;

            return false;
        }

        /// <summary>
        /// All four step flags are cleared first, so exactly one ends up true. An unknown step name
        /// falls back to Initial. IsRestoreProgressTabVisible is left as it is. Each flag setter
        /// raises CanExecuteChanged, so one call can raise it several times.
        /// </summary>
        private void ShowOnlyStep(string step)
        {
            IsInitialStepVisible = false;
            IsCloudRestoreStepVisible = false;
            IsStep1Visible = false;
            IsStep2Visible = false;

            switch (step)
            {
                case "Initial": IsInitialStepVisible = true; break;
                case "Cloud": IsCloudRestoreStepVisible = true; break;
                case "Step1": IsStep1Visible = true; break;
                case "Step2": IsStep2Visible = true; break;
                default: IsInitialStepVisible = true; break;
            }
        }


        #region isHyperVpopUpVisible
        private RelayCommand _showHypervpopupCommand;
        private RelayCommand _closeHypervPopupCommand;
        /// <summary>
        /// Enabled only when the command parameter is a Window, because ExecuteShowHyperVpopup uses
        /// it as the popup's owner.
        /// </summary>
        private bool CanExecuteShowHyperVpopup(object parameter)
        {
            if (parameter is Window)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private bool CanExecuteCloseHyperVPopupCommand()
        {
            return true;
        }
        public ICommand ShowHyperVpopupCommand
        {
            get
            {
                if (_showHypervpopupCommand == null)
                {
                    _showHypervpopupCommand = new RelayCommand(
                        window => ExecuteShowHyperVpopup(window),
                        window => CanExecuteShowHyperVpopup(window)
                        );
                }

                return _showHypervpopupCommand;
            }
        }

        public ICommand CloseHyperVPopupCommand
        {
            get
            {
                if (_closeHypervPopupCommand == null)
                {
                    _closeHypervPopupCommand = new RelayCommand(
                        _ => ExecuteCloseHyperVPopup(),
                        _ => CanExecuteCloseHyperVPopupCommand());
                }

                return _closeHypervPopupCommand;
            }
        }
        /// <summary>
        /// The branch order matters. With no step visible, the wizard resets to Initial. The first
        /// branch that matches the current step and source decides what happens, then returns.
        /// </summary>
        private void ExecuteNext()
        {
            if (!IsInitialStepVisible && !IsCloudRestoreStepVisible && !IsStep1Visible && !IsStep2Visible)
            {
                ShowOnlyStep("Initial");
                return;
            }

            // This branch covers Initial with any source other than Local. The VM query is started
            // without await, so Step1 appears while the query runs, and CanExecuteNext keeps Next
            // disabled until it ends.
            if (IsInitialStepVisible && !IsRestoreFromLocal)
            {
                // Cloud mode → go straight to Step1
                GetSelectedVirtualMachinesAsync();
                ShowOnlyStep("Step1");
                return;
            }

            // Allow Cloud → Step1 even after switching
            if (IsCloudRestoreStepVisible && !IsRestoreFromLocal)
            {
                GetSelectedVirtualMachinesAsync();
                ShowOnlyStep("Step1");
                return;
            }

            // From Step1, or straight from Initial when Local is chosen (skipping Step1), the
            // wizard advances only if ValidateStep1 passes. Otherwise it stays where it is.
            if (IsStep1Visible || (IsInitialStepVisible && IsRestoreFromLocal))
            {
                if (!ValidateStep1()) return;

                // The loading flag is set before the Step2 build starts; that build is called
                // without await, so Step2 shows while its rows load.
                IsHyperVRestoreDataLoading = true;
                BuildStep2RowsAndOptionsAsync();
                ShowOnlyStep("Step2");
                return;
            }

            // Step2 is the last step, so Next leaves it visible.
            if (IsStep2Visible)
            {
                IsStep2Visible = true;
                return;
            }
        }

        /// <summary>
        /// ClearAllSteps also hides the progress tab, which ShowOnlyStep does not. From the
        /// progress tab it leaves no step visible, and a later ExecuteNext then resets to Initial.
        /// </summary>
        private void ExecuteBack()
        {
            void ClearAllSteps()
            {
                IsInitialStepVisible = false;
                IsCloudRestoreStepVisible = false;
                IsStep1Visible = false;
                IsStep2Visible = false;
                IsRestoreProgressTabVisible = false;
            }

            if (IsRestoreProgressTabVisible)
            {
                ClearAllSteps();
                return;
            }

            if (IsStep2Visible)
            {
                ClearAllSteps();
                // A local streaming express restore has no Step1 to return to. Back from Step2
                // instead disables Restore Now and closes the popup. Dispatcher.Invoke runs this
                // synchronously on the UI thread.
                if (IsRestoreFromLocal && IsStreamingExpressRestore)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        IsHyperVRestoreButtonEnabled = false;
                        CloseHyperVPopupCommand.Execute(null);
                    });
                    return;
                }

                IsStep1Visible = true;
                return;
            }

            // Back from Step1 or the Cloud step closes the popup and leaves Initial as the state
            // for the next opening.
            if (IsStep1Visible || IsCloudRestoreStepVisible)
            {
                ClearAllSteps();
                _hypervPopupWindow.Close();
                _hypervPopupWindow = null;
                IsInitialStepVisible = true;
                return;
            }
        }
        #region hypevNextCommand        

        /// <summary>
        /// NextCommand runs before the window is built, so the first step's state is already set
        /// when the dialog appears. The owner is disabled and the window reference is stored before
        /// ShowDialog. ShowDialog blocks this method until the popup closes.
        /// </summary>
        private void ExecuteShowHyperVpopup(object parameter)
        {

            // This method is executed when the command is invoked
            Window window = parameter as Window;
            if (window != null)
            {
                if (NextCommand.CanExecute(null))
                {
                    NextCommand.Execute(null); // Trigger the NextCommand when the popup window is opened
                }

                HyperVRestoreWindow popup = new HyperVRestoreWindow();
                popup.Owner = window;
                popup.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                window.IsEnabled = false;

                this._hypervPopupWindow = popup;

                popup.ShowDialog();
            }
        }

        /// <summary>
        /// Resets the wizard to Initial and closes the stored popup. It needs a popup opened
        /// through ExecuteShowHyperVpopup, because it calls Close on that stored reference.
        /// </summary>
        private void ExecuteCloseHyperVPopup()
        {
            IsInitialStepVisible = true;
            IsCloudRestoreStepVisible = false;
            IsStep1Visible = false;
            IsStep2Visible = false;
            IsRestoreProgressTabVisible = false;

            _hypervPopupWindow.Close();
            _hypervPopupWindow = null;
        }
        #endregion

        BackgroundWorker bgwHyperVRestore;
        BackgroundWorker bgwHyperVRestoreExpress;
        private bool isVMAuthListCompleted;
        private HyperVRestoreWindow hypervRestoreWindow = null;
        /// <summary>
        /// Set by ExecuteShowHyperVpopup. ExecuteBack and ExecuteCloseHyperVPopup close the window
        /// and then null this field.
        /// </summary>
        private Window _hypervPopupWindow;
        private bool _isStep1Visible;
        private bool __isStep2Visible;
        private bool _isHyperManagerRestoreSelected;
        private bool _isVirtualDiskRestoreSelected;
        private bool _nextButtonEnabled;
        private bool _isRestoreProgressTabVisible;
        private ObservableCollection<ComboBoxItemDeviceID> _streamingRestoreMachineList;
        /// <summary>
        /// Backs IsRestoreFromCloud and IsRestoreFromLocal, so at most one of them reads true.
        /// </summary>
        private RestoreSourceMode _restoreSourceMode;
        private bool _isRestoreFromCloud;
        private bool _isQueryingSelectedVMs;
        private bool _isRestoreFromLocal;
        private bool _isDedupServerUser;
        private bool _hyperVSelectAllChecked;
        /// <summary>
        /// Each path is trimmed of '/', anything after the first ':' is dropped, and the rest is
        /// split on '/'. Only paths whose first part is one of the two Hyper-V backup folder
        /// constants are kept. With F as such a folder, "/F/VM1/" gives [F, VM1] and counts as a
        /// whole VM. "/F/VM1/disk" gives three parts and counts as partial. One partial entry shows
        /// the information box and returns true. An empty list returns false.
        /// </summary>
        private bool CheckForPartialHyperVDataSelection(List<string> restoreSets)
        {
            var grouped = restoreSets.Select(path => path.Trim('/').Split(':')[0])
                            .Select(trimmed => trimmed.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                            .Where(parts => parts.Length >= 2 && (parts[0] == Constants.HYPV_BKP_LOCAL_FOLDER || parts[0] == Constants.HYPV_BKP_FOLDER))
                            .GroupBy(parts => parts[1]);

            var hasPartialSelection = grouped.Any(group => group.Any(parts => parts.Length >= 3));

            if (hasPartialSelection)
            {
                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("VMW_PARTIAL_DATA_SELECTED"), IDUserControlLib.ViewModels.MessageBoxServices.PopupType.Information, WindowType.Error, false);
                return true;
            }

            return false;
        }
        #endregion ExpressRestore
        RestoreTargetMode _restoreMode;
        public RestoreTargetMode RestoreMode
        {
            get => _restoreMode;
            set
            {
                // Both Is*Selected properties are computed from RestoreMode, so each is raised
                // here to refresh bindings. The Restore Now button is then re-evaluated, because
                // it depends on the mode.
                if (_restoreMode == value) return;

                _restoreMode = value;
                RaisePropertyChanged(nameof(RestoreMode));
                RaisePropertyChanged(nameof(IsHyperManagerRestoreSelected));
                RaisePropertyChanged(nameof(IsVirtualDiskRestoreSelected));

                // When switching restore mode, re-evaluate the button state
                EvaluateIsHyperVRestoreButtonEnabled();
            }
        }

        public bool IsHyperManagerRestoreSelected => RestoreMode == RestoreTargetMode.HyperVManager;
        public bool IsVirtualDiskRestoreSelected => RestoreMode == RestoreTargetMode.VirtualDisk;
        /// <summary>
        /// UpdateCommandStates runs because both CanExecute methods read this flag.
        /// </summary>
        public bool IsStep1Visible
        {
            get => _isStep1Visible;
            set
            {
                if (_isStep1Visible != value)
                {
                    _isStep1Visible = value;
                    RaisePropertyChanged(nameof(IsStep1Visible));
                    UpdateCommandStates();
                }
            }
        }

        /// <summary>
        /// Like IsStep1Visible, a change re-queries Next and Back.
        /// </summary>
        public bool IsStep2Visible
        {
            get => __isStep2Visible;
            set
            {
                if (__isStep2Visible != value)
                {
                    __isStep2Visible = value;
                    RaisePropertyChanged(nameof(IsStep2Visible));
                    UpdateCommandStates();
                }
            }
        }

        public bool NextButtonEnabled
        {
            get => _nextButtonEnabled;
            set
            {
                if (_nextButtonEnabled != value)
                {
                    _nextButtonEnabled = value;
                    RaisePropertyChanged(nameof(NextButtonEnabled));
                }
            }
        }

        public bool IsRestoreProgressTabVisible
        {
            get => _isRestoreProgressTabVisible;
            set
            {
                if (_isRestoreProgressTabVisible != value)
                {
                    _isRestoreProgressTabVisible = value;
                    RaisePropertyChanged(nameof(IsRestoreProgressTabVisible));
                    UpdateCommandStates();
                }
            }
        }

        /// <summary>
        /// Raises a change on every set, even when the same collection is assigned again.
        /// </summary>
        public ObservableCollection<ComboBoxItemDeviceID> StreamingRestoreMachineList
        {
            get { return _streamingRestoreMachineList; }
            set
            {
                _streamingRestoreMachineList = value;
                RaisePropertyChanged("StreamingRestoreMachineList");
            }
        }
        /// <summary>
        /// Setting false is ignored, so unchecking one radio button never leaves the source unset.
        /// Only true switches the enum. Both properties are raised so the paired radio button
        /// updates, and the commands are re-queried.
        /// </summary>
        public bool IsRestoreFromCloud
        {
            get => _restoreSourceMode == RestoreSourceMode.Cloud;
            set
            {
                if (!value) return;
                if (_restoreSourceMode == RestoreSourceMode.Cloud) return;

                _restoreSourceMode = RestoreSourceMode.Cloud;
                RaisePropertyChanged(nameof(IsRestoreFromCloud));
                RaisePropertyChanged(nameof(IsRestoreFromLocal));
                UpdateCommandStates();
            }
        }

        /// <summary>
        /// Mirrors IsRestoreFromCloud: false is ignored, and true switches the shared enum to
        /// Local.
        /// </summary>
        public bool IsRestoreFromLocal
        {
            get => _restoreSourceMode == RestoreSourceMode.Local;
            set
            {
                if (!value) return;
                if (_restoreSourceMode == RestoreSourceMode.Local) return;

                _restoreSourceMode = RestoreSourceMode.Local;
                RaisePropertyChanged(nameof(IsRestoreFromLocal));
                RaisePropertyChanged(nameof(IsRestoreFromCloud));
                UpdateCommandStates();
            }
        }
        public bool IsDedupServerUser
        {
            get => _isDedupServerUser;
            set
            {
                if (_isDedupServerUser != value)
                {
                    _isDedupServerUser = value;
                    RaisePropertyChanged(nameof(IsDedupServerUser));
                }
            }
        }
        /// <summary>
        /// The new value is pushed to every VM row before the change is raised, so the rows and the
        /// header checkbox agree.
        /// </summary>
        public bool HyperVSelectAllChecked
        {
            get => _hyperVSelectAllChecked;
            set
            {
                if (this._hyperVSelectAllChecked != value)
                {
                    this._hyperVSelectAllChecked = value;

                    this.SetHypervSelectAllTrue(value);
                    this.RaisePropertyChanged("HyperVSelectAllChecked");
                }

            }
        }

        /// <summary>
        /// Applies val to every entry, whether val is true or false. HyperVRestoreVMDetails must be
        /// set, or foreach throws.
        /// </summary>
        public void SetHypervSelectAllTrue(bool val)
        {
            foreach (var item in this.HyperVRestoreVMDetails)
            {
                item.Ischecked = val;
            }
        }

        public bool IsInitialStepVisible
        {
            get => _isInitialStepVisible;
            set
            {
                if (_isInitialStepVisible != value)
                {
                    _isInitialStepVisible = value;
                    RaisePropertyChanged(nameof(IsInitialStepVisible));
                    UpdateCommandStates();
                }
            }
        }


        /// <summary>
        /// The null-conditional calls make this a no-op for commands not yet created by their
        /// getters.
        /// </summary>
        private void UpdateCommandStates()
        {
            _nextCommand?.RaiseCanExecuteChanged();
            _backCommand?.RaiseCanExecuteChanged();
        }
        private bool isHyperVRestoreButtonEnabled = false;
        /// <summary>
        /// Raises on every assignment, even when the value does not change.
        /// </summary>
        public bool IsHyperVRestoreButtonEnabled
        {
            get => isHyperVRestoreButtonEnabled;
            set
            {
                isHyperVRestoreButtonEnabled = value;
                RaisePropertyChanged(nameof(IsHyperVRestoreButtonEnabled));
            }
        }

        // Helper method to evaluate if the Restore Now button should be enabled.
        private void EvaluateIsHyperVRestoreButtonEnabled()
        {
            // The button is enabled unless VirtualDisk mode is selected with a null or empty path.
            // For example, VirtualDisk with "" gives false, and HyperVManager with "" gives true.
            // This check does not test that the path exists or is blank, which ValidateStep1 does.
            if ((IsVirtualDiskRestoreSelected && !string.IsNullOrEmpty(RestoreDiskPath))
                || (!IsVirtualDiskRestoreSelected))
            {
                IsHyperVRestoreButtonEnabled = true;
            }
            else
            {
                IsHyperVRestoreButtonEnabled = false;
            }
        }

        private bool isRestoreAsMachine;
        /// <summary>
        /// Setting true clears IsRestoreAsVirtualDisk. The recursion stops there because only a
        /// true value clears the other flag. Both flags may be false at once.
        /// </summary>
        public bool IsRestoreAsMachine
        {
            get => isRestoreAsMachine;
            set
            {
                isRestoreAsMachine = value;
                RaisePropertyChanged(nameof(IsRestoreAsMachine));
                if (value)
                    IsRestoreAsVirtualDisk = false;
            }
        }
        private bool isRestoreAsVirtualDisk;
        /// <summary>
        /// Mirrors IsRestoreAsMachine: setting true clears IsRestoreAsMachine, and false leaves it
        /// alone.
        /// </summary>
        public bool IsRestoreAsVirtualDisk
        {
            get => isRestoreAsVirtualDisk;
            set
            {
                isRestoreAsVirtualDisk = value;
                RaisePropertyChanged(nameof(IsRestoreAsVirtualDisk));
                if (value)
                    IsRestoreAsMachine = false;
            }
        }

        private bool isWaterMarkVisible;
        public bool IsWaterMarkVisible
        {
            get => isWaterMarkVisible;
            set
            {
                // While the tree is loading, the watermark stays hidden whatever value is
                // assigned, and the change is still raised.
                if (this.IsTreeLoading)
                {
                    this.isWaterMarkVisible = false;
                }
                else
                    this.isWaterMarkVisible = value;
                this.RaisePropertyChanged("IsWaterMarkVisible");
            }
        }

        public RestoreGridViewModel RestoreTreeVM
        {
            get
            {
                return this._restoreTree;
            }
            set
            {
                this._restoreTree = value;
                this.RaisePropertyChanged("RestoreTreeVM");
            }
        }

        private RestoreGridViewModel _restoreTree;


        /// <summary>
        /// The comparison is by reference, so editing the list in place raises nothing. Only
        /// assigning a new list notifies bindings.
        /// </summary>
        public List<VMBackupInfo> HyperVRestoreVMDetails
        {
            get
            {
                return this._hyperVRestoreVMDetails;
            }
            set
            {
                if (this._hyperVRestoreVMDetails != value)
                {
                    this._hyperVRestoreVMDetails = value;
                    this.RaisePropertyChanged("HyperVRestoreVMDetails");
                }
            }
        }


        private List<VMBackupInfo> _hyperVRestoreVMDetails;

        /// <value>The restore common header vm.</value>
        public RestoreCommonHeaderGrid RestoreCommonHeaderVM
        {
            get
            {
                return this.restoreCommonHeaderVM;
            }
            set
            {
                this.restoreCommonHeaderVM = value;
                this.RaisePropertyChanged("RestoreCommonHeaderVM");
            }
        }

        public TreeList _treeList;
        /// <summary>
        /// The restore common header vm
        /// </summary>
        private RestoreCommonHeaderGrid restoreCommonHeaderVM;
        private bool _isInitializing;
        /// <summary>
        /// Read-only from outside; only this class changes _isInitializing.
        /// </summary>
        public bool IsInitializing { get => _isInitializing; }
        Util objUtil;
        public BriveDor.ViewModels.EVSOperations.AuthListType RestoreTreeType;
        public BriveDor.ViewModels.EVSOperations.AuthListType RestoreType { get; set; }

        /// <summary>
        /// Used by InitializeTreeContents to marshal tree changes onto the UI thread.
        /// </summary>
        SynchronizationContext uiContext;
        public event IsRestoreTreeLoadComplete IsRestoreTreeLoadCompleted;

        public event IsRestoreTreeAnyItemIsChecked IsRestoreTreeAnyItemIsCheckedEvent; 

        public TreeList _treeList1;
        private AuthList _authList;
        DateTime HyperVstartTime;
        public bool HyperVRestoreisFinished;

        private bool isProgressTabVisible = false;
        private bool isHyperVRestorePregressTextVisible = false;
        private bool _isAnyItemChecked;

        VmSnapShotViewModel restoreSnapShotHeaderVM;
        bool isStreamingExpressRestore = false;
        #region HyperVBackUp
        string _hyperVBackupSetFolder;

        private ObservableCollection<VMWareVirtualMachinesModel> _hyperVTreeRestoreData;
        private ComboBoxItemDeviceID selectedMachine;
        public bool isSelectedMachine = false;
        private bool isSnapshotViewVisible;
        private const string HyperVFolderNotAccessibleReason = "The folder cannot be accessed. For a network path, check that the share is reachable and that you are connected to it with valid credentials, then select the folder again.";
        private bool _isTreeLoading;

        #region ExpressRestore

        private int subscriptionCount = 0;

        #endregion Advanced


        #region WizardNavigationDone

        private BriveDor.ViewModels.EVSOperations.AuthList _authlist;
        #endregion WizardNavigationDone
        #endregion HyperVBackUp

        /// <summary>
        /// Both properties expose the same _selectedVms list instance, so a change through either
        /// is seen by the other.
        /// </summary>
        public List<string> AuthListSelectedVms => _selectedVms;
        public List<string> SearchSelectedVms => _selectedVms;
        public Queue<string> RootFoldersToQueryVms => _rootFoldersToQueryVms;

        public event Action TreeDataLoaded;

        #region Clone ArchiveRestoreViewModel
        /// <summary>
        /// Reloads the tree contents on the UI thread.
        /// </summary>
        public void InitializeTreeContents()
        {
            try
            {

                if ((this._treeList1 != null) && (this._treeList1.Items.Count > 0))
                {
                    uiContext.Send(x => _treeList1.ClearItems(), null);
                }

                uiContext.Send(x => this.UpdateTreeView(), null);
            }
            catch (Exception ex)
            {
                this.objUtil.Write_UITrace("Error in HyperVRestoreVM.InitializeTreeContents: " + ex.Message);
            }
        }
        #endregion Clone ArchiveRestoreViewModel
    }
}
