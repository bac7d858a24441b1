/*
 * Backs the header shared by the online, express (LocalTreeview) and wimlib local restore views:
 * it keeps the current restore type, the list of backed-up machines and the selected machine and
 * backup version, and forwards button actions to the RestoreViewModelService and ViewModelService
 * singletons. A refresh branches on restoretype, checks that the local target is reachable, and
 * calls GetDeviceList. GetDeviceList builds the machine list, moves the current computer to the
 * top with a localized suffix, and selects it. It sets MachineChangeDueToRefresh around each
 * selection so that the SelectedMachine setter does not wipe the saved restore-set data. Changing
 * SelectedMachine then either reloads the restore tree or, in local restore, chooses between the
 * backup-type options and the wimlib version list built by AddLocalBackupVersions. Emptying the
 * trash fills a GlobalOperation through GetGlobalParms and runs the backend call on a worker task.
 */
using GarviNix.TCP;
using GarviNix.Utility;
using GarviNix.Wimlib;
using BriveDor.ViewModels;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.LoginProcess;
using BriveDor.ViewModels.Restore;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace BriveDor.ViewModels.Restore
{
    /// <summary>
    /// Implements viewmodel properties and commands of header in common for all the restore module like online, express and local restore
    /// </summary>
    public class RestoreCommonHeaderGrid : BaseViewModel
    {
        #region Private Members
        /// <summary>
        /// Restore view the header currently drives. RefreshCommandExecute and DeleteCommandExecute
        /// branch on it, and GetDeviceList overwrites it with its own argument on every call.
        /// </summary>
        public AuthListType restoretype;
        private bool isOnlineRestore;
        private bool isLocalRestore;
        private bool isExpressRestore;
        /// <summary>
        /// Localized suffix appended to the nickname of the current computer when GetDeviceList
        /// moves it to the top of the list. It is re-read when the application language changes.
        /// </summary>
        private string thisPC = LocalizationUtility.GetLocalizationString("LBL_THIS_COMP");
        private bool isAnyItemChecked;
        private bool isSnapshotTrashButtonsEnabled;
        private ComboBoxItemDeviceID selectedMachine;
        private ComboBoxItemDeviceID localRestoreOptionsSelectedDevice;
        bool Login;
        private ObservableCollection<ComboBoxItemDeviceID> restoreMachineList;
        private ObservableCollection<ComboBoxItemDeviceID> restoreDeviceList;
        /// <summary>
        /// Starts as true but is overwritten from UtilDedup in the constructor and again in
        /// ResetProperties.
        /// </summary>
        private bool isDedupServer = true;
        private bool isRestoreHeaderEnabled = true;
        private ObservableCollection<string> wimlibVersionList = new ObservableCollection<string>();
        /// <summary>
        /// Last real version selected, never null and never the "No versions" placeholder. The
        /// SelectedVersion setter compares against it to decide whether the saved local restore set
        /// must be emptied.
        /// </summary>
        private string SelectedVersionInfoForCheckState = string.Empty;
        private string selectedVersion = string.Empty;
        private bool isFullScreenExpand;
        private bool isEnableWimlibVersionList;
        private bool isCommonHeaderVisible;
        private string onlineRestoreRootNode;
        private bool isRefreshButtonEnabled;
        private bool isRestoreBackButtonVisible;
        /// <summary>
        /// Device ID of the machine last selected while online restore was active. It is written
        /// only by the SelectedMachine setter.
        /// </summary>
        string onlineSelectedMachineDeviceID;
        #endregion
        #region Public Properties 
        /// <summary>
        /// Gets or sets machinechangeduetorefresh
        /// </summary>
        public bool MachineChangeDueToRefresh { get; set; }

        /// <summary>
        /// Gets or sets the value of IsDedupServer
        /// </summary>
        public bool IsDedupServer
        {
            get
            {
                return isDedupServer;
            }
            set
            {
                isDedupServer = value;
                RaisePropertyChanged("IsDedupServer");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether online Restore
        /// </summary>
        public bool IsOnlineRestore
        {
            get
            {
                return isOnlineRestore;
            }
            set
            {
                isOnlineRestore = value;
                // Switching online restore on hides the back button. Switching it off leaves the
                // back button as it was.
                if (value)
                {
                    IsRestoreBackButtonVisible = false;
                }
                RaisePropertyChanged("IsOnlineRestore");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether local Restore
        /// </summary>
        public bool IsLocalRestore
        {
            get
            {
                return isLocalRestore;
            }
            set
            {
                isLocalRestore = value;
                RaisePropertyChanged("IsLocalRestore");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether express restore
        /// </summary>
        public bool IsExpressRestore
        {
            get
            {
                return isExpressRestore;
            }
            set
            {
                isExpressRestore = value;
                // Same rule as online restore: only a true value touches the back button.
                if (value)
                {
                    IsRestoreBackButtonVisible = false;
                }
                RaisePropertyChanged("IsExpressRestore");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether any item is checked
        /// </summary>
        public bool IsAnyItemChecked
        {
            get
            {
                return isAnyItemChecked;
            }
            set
            {
                // Notification is raised only on a real change, so repeated events with the same
                // checked state cause no rebinding.
                if (isAnyItemChecked != value)
                {
                    isAnyItemChecked = value;
                    RaisePropertyChanged("IsAnyItemChecked");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether snapshot trash buttons enabled
        /// </summary>
        public bool IsSnapshotTrashButtonsEnabled
        {
            get
            {
                return isSnapshotTrashButtonsEnabled;
            }
            set
            {
                if (isSnapshotTrashButtonsEnabled != value)
                {
                    isSnapshotTrashButtonsEnabled = value;
                    RaisePropertyChanged("IsSnapshotTrashButtonsEnabled");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of restore RestoreMachine's list 
        /// </summary>
        public ComboBoxItemDeviceID SelectedMachine
        {
            get
            {
                return selectedMachine;
            }
            set
            {
                // Assigning the item that is already selected does nothing. This stops the tree
                // refresh, the restore-set reset and the recursion started from
                // LocalRestoreOptionsSelectedDevice.
                if (selectedMachine != value)
                {
                    selectedMachine = value;

                    // A selection made by the user, not by GetDeviceList, writes an empty list
                    // under the "RestoresetData" preference. Items saved for the previous machine
                    // are therefore not carried over to the new one.
                    if (!MachineChangeDueToRefresh) //default combo select
                    {
                        List<string> rstList = new List<string>();
                        string preferenceType = "RestoresetData";
                        ViewModelUtility.WriteRestoreSetData(rstList, preferenceType);
                    }

                    // A null selection, such as the one from ResetProperties, leaves the service's
                    // device untouched here. ResetProperties clears it itself.
                    if (selectedMachine != null)
                    {
                        ViewModelService.Instance.SelectedDeviceInRestore = SelectedMachine;
                    }
                    if (IsOnlineRestore==true && selectedMachine!=null)
                    {
                        OnlineSelectedMachineDeviceID = selectedMachine.DeviceID;
                    }
                    RaisePropertyChanged("SelectedMachine");
                    // Notification fires before the follow-up work. Online and express restore
                    // reload the tree. Local restore shows the backup-type options on a normal
                    // change, or reloads the version list without forcing the first entry while
                    // GetDeviceList is running a refresh (isRefreshClicked).
                    if (!IsLocalRestore)
                    {
                        Selectionchanged();
                    }
                    else
                    {
                        if (!isRefreshClicked)
                        {
                            UpdateLocalRestoreOptions();
                        }
                        else
                        {
                            AddLocalBackupVersions(CurrentUserData.Username,false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether local restore
        /// </summary>
        public ComboBoxItemDeviceID LocalRestoreOptionsSelectedDevice
        {
            get
            {
                return localRestoreOptionsSelectedDevice;
            }
            set
            {
                // A null value is ignored, so a combo box that loses its selection does not clear
                // the machine.
                if (value != null)
                {
                    localRestoreOptionsSelectedDevice = value;
                    RestoreViewModelService.Instance.LocalRestoreOptionsSelectedMachine = localRestoreOptionsSelectedDevice;
                    // Feeds the normal selection path. When UpdateLocalRestoreOptions assigns
                    // SelectedMachine back to this property, the SelectedMachine setter sees the
                    // same item and stops, so the two setters do not loop.
                    SelectedMachine = localRestoreOptionsSelectedDevice;
                    RaisePropertyChanged("LocalRestoreOptionsSelectedDevice");
                }

            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether restore header enabled
        /// </summary>
        public bool IsRestoreHeaderEnabled
        {
            get
            {
                return isRestoreHeaderEnabled;
            }
            set
            {
                isRestoreHeaderEnabled = value;
                RaisePropertyChanged("IsRestoreHeaderEnabled");
            }
        }
        public string OnlineSelectedMachineDeviceID
        {
            get 
            {
                return onlineSelectedMachineDeviceID; 
            }
            // Stored without a property-changed notification, so it is meant to be read rather
            // than bound.
            set 
            {
                if (onlineSelectedMachineDeviceID != value)
                {
                    onlineSelectedMachineDeviceID = value;
                }
            }
        }
        /// <summary>
        /// Method during changing machine
        /// </summary>
        public void Selectionchanged()
        {
            // No machine means there is nothing to reload. Otherwise the service refreshes the
            // tree for the newly selected device.
            if (selectedMachine == null)
                return;
            DeviceChanged();
        }

        /// <summary>
        /// Device changed
        /// </summary>
        private void DeviceChanged()
        {
            RestoreViewModelService.Instance.RefreshTreeViewExecute();
        }

        /// <summary>
        /// Gets or sets the value of restore RestoreMachine's list 
        /// </summary>
        public ObservableCollection<ComboBoxItemDeviceID> RestoreMachineList
        {
            get
            {
                return restoreMachineList;
            }
            set
            {
                if (restoreMachineList != value)
                {
                    // A null assignment is turned into an empty collection, so after the first set
                    // the binding always has a collection. Before any set, the field is null.
                    restoreMachineList = value ?? new ObservableCollection<ComboBoxItemDeviceID>();
                    RaisePropertyChanged("RestoreMachineList");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of restore RestoreMachine's list 
        /// </summary>
        public ObservableCollection<ComboBoxItemDeviceID> RestoreDeviceList
        {
            get
            {
                return restoreDeviceList;
            }
            set
            {
                if (restoreDeviceList != value)
                {
                    // Same null rule as RestoreMachineList. GetDeviceList assigns this list on
                    // both of its paths, while RestoreMachineList is assigned only on the dedup
                    // path.
                    restoreDeviceList = value ?? new ObservableCollection<ComboBoxItemDeviceID>();
                    
                    RaisePropertyChanged("RestoreDeviceList");
                }
            }
        }

        /// <summary>
        /// Gets or sets a list of wimlib version list
        /// </summary>
        public ObservableCollection<string> WimlibVersionList
        {
            get
            {
                return wimlibVersionList;
            }
            set
            {
                // Unlike the device lists, null is stored as given. AddLocalBackupVersions
                // replaces the collection on one path and fills it in place on the others.
                if (wimlibVersionList != value)
                {
                    wimlibVersionList = value;
                    RaisePropertyChanged("WimlibVersionList");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of SelectedVersion 
        /// </summary>
        public string SelectedVersion
        {
            get
            {
                return selectedVersion;
            }
            set
            {
                if (selectedVersion != value)
                {
                    // The saved "WLocalRestoreSet" list is emptied only when moving from one real
                    // version to another. Example: "" to V1 (first load) writes nothing. V1 to V2
                    // writes the empty list. V1 to "No versions" writes nothing. "No versions"
                    // back to V1 writes nothing, because V1 still equals
                    // SelectedVersionInfoForCheckState. The getter here still returns the old
                    // value.
                    if (SelectedVersion != string.Empty && value != null && !(SelectedVersionInfoForCheckState == value) && !value.Contains("No versions"))
                    {
                        List<string> rstList = new List<string>();
                        string preferenceType = "WLocalRestoreSet";
                        ViewModelUtility.WriteRestoreSetData(rstList, preferenceType);
                    }
                    selectedVersion = value;
                    RaisePropertyChanged("SelectedVersion");

                    // The service receives every new value, including null and the placeholder.
                    RestoreViewModelService.Instance.SelectedWimVersion = selectedVersion;
                    if (selectedVersion != null)
                    {
                        // The wimlib tree root is renamed from the localized "MSG_MY_LOCAL" text
                        // plus the description of the selected restore option in parentheses. The
                        // tree is then reloaded for the chosen version.
                        RestoreViewModelService.Instance.RestoreVM.RestoreWimlibLocalTreeVM.RootNodeName = LocalizationUtility.GetLocalizedMessage("MSG_MY_LOCAL") + " (" + ViewModelExtensions.GetDescription(RestoreViewModelService.Instance.RestoreVM.SelectedRestoreOption) + ")";
                        RestoreViewModelService.Instance.RestoreVM.RestoreWimlibLocalTreeVM.RefreshCommandExecute(null);
                    }
                    // Null and the placeholder are not remembered, so the next real version is
                    // compared with the last real one.
                    if (value != null && !value.Contains("No versions"))
                    {
                        SelectedVersionInfoForCheckState = value;
                    }

                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether full screen expand
        /// </summary>
        public bool IsFullScreenExpand
        {
            get
            {
                return isFullScreenExpand;
            }
            set
            {
                // The service's left-hand grid visibility always mirrors the expand state. Setting
                // the value to the current value still raises the notification.
                RestoreViewModelService.Instance.IsLHSGridVisible = value;
                isFullScreenExpand = value;
                RaisePropertyChanged("IsFullScreenExpand");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether enable wimlib version list
        /// </summary>
        public bool IsEnableWimlibVersionList
        {
            get
            {
                return isEnableWimlibVersionList;
            }
            set
            {
                isEnableWimlibVersionList = value;
                RaisePropertyChanged("IsEnableWimlibVersionList");
            }
        }

        /// <summary>
        /// Gets or sets RefreshCommand
        /// </summary>
        public RelayCommand RefreshCommand { get; set; }

        /// <summary>
        /// Gets or sets DeleteCommand
        /// </summary>
        public RelayCommand DeleteCommand { get; set; }

        /// <summary>
        /// Gets or sets ShareCommand
        /// </summary>
        public RelayCommand ShareCommand { get; set; }

        /// <summary>
        /// Gets or sets SnapShotsCommand
        /// </summary>
        public RelayCommand SnapShotsCommand { get; set; }

        /// <summary>
        /// Gets or sets ViewTrashCommand
        /// </summary>
        public RelayCommand ViewTrashCommand { get; set; }

        /// <summary>
        /// Gets or sets CloseTrashViewCommand
        /// </summary>
        public RelayCommand CloseTrashViewCommand { get; set; }

        /// <summary>
        /// Gets or sets CloseSnapshotViewCommand
        /// </summary>
        public RelayCommand CloseSnapshotViewCommand { get; set; }

        /// <summary>
        /// Gets or sets CloseSearchViewCommand
        /// </summary>
        public RelayCommand CloseSearchViewCommand { get; set; }

        /// <summary>
        /// Gets or sets DeleteForEverCommand
        /// </summary>
        public RelayCommand DeleteForEverCommand { get; set; }

        /// <summary>
        /// Gets or sets the value of BackButtonCommand
        /// </summary>
        public RelayCommand BackButtonCommand { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether common header visible
        /// </summary>
        public bool IsCommonHeaderVisible
        {
            get
            {
                return isCommonHeaderVisible;
            }
            set
            {
                isCommonHeaderVisible = value;
                RaisePropertyChanged("IsCommonHeaderVisible");
            }
        }

        public string OnlineRestoreRootNode
        {
            get
            {
                return onlineRestoreRootNode;
            }
            set
            {
                if (onlineRestoreRootNode != value)
                {
                    onlineRestoreRootNode = value;
                    RaisePropertyChanged("OnlineRestoreRootNode");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Refresh button is enabled or disabled
        /// </summary>
        public bool IsRefreshButtonEnabled
        {
            get { return isRefreshButtonEnabled; }
            set
            {
                if (value != isRefreshButtonEnabled)
                {
                    isRefreshButtonEnabled = value;
                    RaisePropertyChanged("IsRefreshButtonEnabled");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether back button is visible
        /// </summary>
        public bool IsRestoreBackButtonVisible
        {
            get { return isRestoreBackButtonVisible; }
            set
            {
                if (value != isRestoreBackButtonVisible)
                {
                    isRestoreBackButtonVisible = value;
                    RaisePropertyChanged("IsRestoreBackButtonVisible");
                }
            }
        }
        bool isRefreshClicked;
        #endregion
        #region constructor
        /// <summary>
        /// Every command's can-execute returns true, so the view enables buttons through the Is*
        /// properties instead. The subscriptions to the singletons' events keep this instance
        /// reachable for as long as they stay attached.
        /// </summary>
        public RestoreCommonHeaderGrid(AuthListType restoreType)
        {

            Client.Utility.GlobalOperation objGlobalOp = new Client.Utility.GlobalOperation();
            // Whether the server uses dedup decides, in GetDeviceList, UpdateLocalRestoreOptions
            // and AddLocalBackupVersions, whether machines are matched by DeviceID or by
            // ServerRoot.
            IsDedupServer = GarviNix.Utility.UtilDedup.Instance.IsDedupServer;
            this.restoretype = restoreType;
            Login = false;
            IsCommonHeaderVisible = true;
            RefreshCommand = new RelayCommand(o => this.RefreshCommandExecute(o), o => true);
            DeleteCommand = new RelayCommand(o => DeleteCommandExecute(o), o => true);
            ShareCommand = new RelayCommand(o => ShareCommandExecute(o), o => true);
            SnapShotsCommand = new RelayCommand(o => SnapShotsCommandExecute(o), o => true);
            ViewTrashCommand = new RelayCommand(o => ViewTrashCommandExecute(o), o => true);
            DeleteForEverCommand = new RelayCommand(o => DeleteForEverExecute(o), o => true);
            BackButtonCommand = new RelayCommand(BackButtonClickCommand);
            RestoreViewModelService.Instance.IsAnyItemCheckedEventRaised += Instance_IsAnyItemCheckedEventRaised;
            ViewModelService.Instance.ApplicationLanguageChanged += Instance_ApplicationLanguageChanged;
        }
        #endregion
        #region Instance handlers
        /// <summary>
        /// Re-reads the suffix before refreshing so that rebuilt nicknames use the new language.
        /// Passing this as the parameter keeps the saved restore sets, because only a null
        /// parameter empties them. The shared "no versions" placeholder text is updated afterwards.
        /// </summary>
        private void Instance_ApplicationLanguageChanged()
        {
            thisPC = LocalizationUtility.GetLocalizationString("LBL_THIS_COMP");
            RefreshCommandExecute(this);
            ClientConstants.NO_VERSIONS = LocalizationUtility.GetLocalizationString("FILTER_NO_VERSIONS");
        }

        /// <summary>
        /// Back button click event handler
        /// </summary>
        /// <param name="obj">Referes sender object</param>
        private void BackButtonClickCommand(object obj)
        {
            // Only raises the flag on the service. The reaction to the back button happens
            // wherever that flag is observed.
            RestoreViewModelService.Instance.IsRestoreBackButtonClicked = true;
        }

        /// <summary>
        /// Is any item event checked event raise handler
        /// </summary>
        /// <param name="isChecked">Referes isChecked</param>
        private void Instance_IsAnyItemCheckedEventRaised(bool isChecked)
        {
            // Mirrors the service's checked-state event, which ShareCommandExecute relies on
            // before sharing.
            this.IsAnyItemChecked = isChecked;
        }
        #endregion
        #region reset properties
        /// <summary>
        /// Reset the properties when restore is performed
        /// </summary>
        /// <param name="restoreType">restore type</param>
        public void ResetProperties(AuthListType restoreType)
        {
            // SelectedMachine is cleared while IsLocalRestore still holds its previous value. The
            // setter therefore runs the branch of the previous mode; for online and express
            // restore, Selectionchanged returns at once on null.
            restoretype = restoreType;
            IsCommonHeaderVisible = true;
            SelectedMachine = null;
            // Cleared explicitly because the SelectedMachine setter does not copy a null selection
            // to the service.
            ViewModelService.Instance.SelectedDeviceInRestore = null;
            IsAnyItemChecked = false;
            IsLocalRestore = false;
            IsDedupServer = GarviNix.Utility.UtilDedup.Instance.IsDedupServer;
        }
        #endregion
        #region share command
        /// <summary>
        /// ShareCommandExecute
        /// </summary>
        /// <param name="o">argument</param>
        private void ShareCommandExecute(object o)
        {
            // With nothing checked, an information box is shown and no share request is sent.
            if (!this.IsAnyItemChecked)
            {
                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("LBL_RESTORE_SHARE_NO_FILES"), PopupType.INFORMATION, WindowType.ERROR);
                return;
            }
            else
                RestoreViewModelService.Instance.IsShareCommandRaisedExecute();//Raise the ShareCommand in Viewmodel
        }
        #endregion
        #region Set Restore Type
        /// <summary>
        /// Set the restore type
        /// </summary>
        /// <param name="restoreType">restore type</param>
        public void SetRestoreType(AuthListType restoreType)
        {
            restoretype = restoreType;
        }
        #endregion
        /// <summary>
        /// Because this is async void, callers cannot await it. All failures end in its own catch.
        /// The isFromBackupTab flag changes how the online and wimlib branches call GetDeviceList.
        /// </summary>
        public async void RefreshCommandExecute(object o, bool isFromBackupTab = false)
        {
            try
            {
                if (this.restoretype == AuthListType.OnlineTreeview)
                {
                    // The online tree's loading flag acts as a guard: a click while a load is
                    // running returns at once. This method only sets the flag, and GetDeviceList
                    // also sets it on a refresh.
                    if (RestoreViewModelService.Instance.GetTreeLoading(AuthListType.OnlineTreeview))
                        return;
                    RestoreViewModelService.Instance.SetTreeLoading(AuthListType.OnlineTreeview, true);
                    // Only a null parameter empties the saved online restore set. Callers that
                    // pass an object keep it.
                    if (o == null)
                    {
                        List<string> rstList = new List<string>();
                        string preferenceType = "RestoresetData";
                        ViewModelUtility.WriteRestoreSetData(rstList, preferenceType);
                    }
                    if (isFromBackupTab)
                    {
                        // The service's current type is set to this restore type, so the
                        // comparison in GetDeviceList passes and the fetched list is published to
                        // the combo box.
                        ViewModelService.Instance.authlistType = restoretype;
                    }
                    await GetDeviceList(AuthListType.OnlineTreeview, true);
                }
                else if (this.restoretype == AuthListType.LocalTreeview)
                {
                    //Refresh Express treeview:

                    RestoreViewModelService.Instance.RestoreVM.RestoreExpressTreeVM.IsTreeLoading = true;

                    string ExpressDriveSelectedItem = RestoreViewModelService.Instance.RestoreVM.ExpressDriveSelectedItem;
                    // The express drive is checked before any listing. If it cannot be reached,
                    // the tree is emptied, loading stops, the watermark is shown and no device
                    // list is fetched.
                    bool LocationAccessible = await ObjUtil.IsLocationAccessible(ExpressDriveSelectedItem);
                    if (!LocationAccessible)
                    {
                        RestoreViewModelService.Instance.RestoreVM.RestoreExpressTreeVM._treeList.ClearItems();
                        RestoreViewModelService.Instance.RestoreVM.RestoreExpressTreeVM.IsTreeLoading = false;
                        RestoreViewModelService.Instance.RestoreVM.RestoreExpressTreeVM.IsWaterMarkVisible = true;
                        return;
                    }
                    if (o == null)
                    {
                        List<string> rstList = new List<string>();
                        string preferenceType = "LocalRestoreSet";
                        ViewModelUtility.WriteRestoreSetData(rstList, preferenceType);
                    }
                    await GetDeviceList(AuthListType.LocalTreeview, true);

                }
                else if (this.restoretype == AuthListType.WimlibLocalTreeview)
                {
                    // Disabled for the whole refresh so that a second wimlib refresh cannot start.
                    // The button is turned back on in every exit path of this branch.
                    IsRefreshButtonEnabled = false;
                    RestoreViewModelService.Instance.RestoreVM.RestoreWimlibLocalTreeVM.IsTreeLoading = true;
                    string DriveSelectedItem = RestoreViewModelService.Instance.RestoreVM.DriveSelectedItem;

                    bool LocationAccessible = await ObjUtil.IsLocationAccessible(DriveSelectedItem);

                    if (!LocationAccessible)
                    {
                        // An unreachable drive also clears both version collections held by the
                        // service, so no stale versions remain selectable.
                        RestoreViewModelService.Instance.RestoreVM.RestoreWimlibLocalTreeVM._treeList.ClearItems();
                        RestoreViewModelService.Instance.WimVersions.Clear();
                        RestoreViewModelService.Instance.WimlibVersionList.Clear();
                        RestoreViewModelService.Instance.RestoreVM.RestoreWimlibLocalTreeVM.IsTreeLoading = false;
                        RestoreViewModelService.Instance.RestoreVM.RestoreWimlibLocalTreeVM.IsWaterMarkVisible = true;
                        IsRefreshButtonEnabled = true;
                        return;
                    }
                    if (o == null)
                    {
                        List<string> rstList = new List<string>();
                        string preferenceType = "WLocalRestoreSet";
                        ViewModelUtility.WriteRestoreSetData(rstList, preferenceType);
                    }
                    if (isFromBackupTab)
                    {
                        // Without isRefresh, GetDeviceList leaves isRefreshClicked false. A
                        // machine change then goes through UpdateLocalRestoreOptions instead of
                        // reloading the versions directly, and no loading overlay is shown.
                        await GetDeviceList(AuthListType.WimlibLocalTreeview);
                    }
                    else
                    {
                        await GetDeviceList(AuthListType.WimlibLocalTreeview, true);
                    }
                    // The button is re-enabled here, on the early return above and on errors.
                    IsRefreshButtonEnabled = true;
                }
            }
            catch (Exception ex)
            {
                // Only the wimlib branch disables the refresh button, so only that branch needs to
                // re-enable it after an error.
                ObjUtil.Write_UITrace("Error in RestoreCommonHeaderGrid.RefreshCommandExecute: " + ex.Message.ToString());
                if (this.restoretype == AuthListType.WimlibLocalTreeview)
                {
                    IsRefreshButtonEnabled = true;
                }
            }
        }
        /// <summary>
        /// Delete Command Execution
        /// </summary>
        /// <param name="o">object reference</param>
        private async void DeleteCommandExecute(object o)
        {
            // Picks the tree view model for the current restore type. Online and trash deletions
            // are marked as cloud deletions, which require the trusted-device check below.
            try
            {
                RestoreGridViewModel tvm = null;
                List<string> checkedItemsToDelete = null;
                bool isDeleteCloud = false;
                
                if (this.restoretype == AuthListType.OnlineTreeview)
                {
                    tvm = RestoreViewModelService.Instance.RestoreVM.RestoreOnlineTreeVM;
                    checkedItemsToDelete = tvm.GetCheckedItemsToDelete();
                    isDeleteCloud = true;
                }
                if (this.restoretype == AuthListType.LocalTreeview)
                {
                    tvm = RestoreViewModelService.Instance.RestoreVM.RestoreExpressTreeVM;
                    checkedItemsToDelete = tvm.GetCheckedItemsToDelete();
                }
                if (this.restoretype == AuthListType.WimlibLocalTreeview)
                {
                    tvm = RestoreViewModelService.Instance.RestoreVM.RestoreWimlibLocalTreeVM;
                    // The wimlib tree receives checkedItemsToDelete while it is still null, and
                    // the method returns before the count check, confirmation and watermark step
                    // below.
                    tvm.RestoreDeleteSelectedItems(checkedItemsToDelete);
                    return;
                }
                if(this.restoretype == AuthListType.TrashTreeview)
                {
                    tvm = RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM;
                    checkedItemsToDelete = tvm.GetCheckedItemsToDelete();
                    isDeleteCloud = true;
                }
                if (checkedItemsToDelete.Count > 0)
                {
                    // Short-circuits for express deletions, so IstrustedDevice is asked only for
                    // cloud deletions. If it returns false, nothing is deleted and no confirmation
                    // is shown here.
                    bool isTrusted = !isDeleteCloud || RestoreViewModelService.Instance.RestoreVM.IstrustedDevice();
                    string messageBoxTitle = LocalizationUtility.GetLocalizedMessage("MSG_DELETESELECTED");
                    if (isTrusted && BriveDorMessageBoxForm.ShowYesNoDialog(messageBoxTitle, PopupType.WARNING_YES_NO, WindowType.ERROR))
                    {
                        tvm.RestoreDeleteSelectedItems(checkedItemsToDelete);
                    }
                }
                else
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("LBL_RESTORE_DELETE_NO_FILES"), PopupType.INFORMATION, WindowType.ERROR);
                }
                // Runs after every non-wimlib path, whether or not anything was deleted. It looks
                // only at the trash tree and shows its watermark when exactly one item remains.
                if (RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM._treeList.Items.Count == 1)
                {
                    RestoreViewModelService.Instance.RestoreVM.RestoreTreeVM.IsWaterMarkVisible = true;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreCommonHeaderGrid.DeleteCommandExecute: " + ex.Message.ToString());
            }

        }

        /// <summary>
        /// Delete from trash without saving it in trash
        /// </summary>
        /// <param name="o">argument</param>
        private void DeleteForEverExecute(object o)
        {
            try
            {
                // Nothing is prepared unless the user confirms emptying the trash.
                if (BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_EXECUTE_EMPTY_TRASH"), PopupType.YES_NO, WindowType.ERROR))
                {
                    string messageBoxTitle = LocalizationUtility.GetLocalizedMessage("MSG_DELETING_FROM_TRASH");

                    // The search and rename structures are passed to the backend in their default
                    // state, since emptying the trash needs neither.
                    GarviNix.Utility.GlobalType.SearchMethods strucSearch = default(GarviNix.Utility.GlobalType.SearchMethods);
                    GarviNix.Utility.GlobalType.RenameDetail strucRename = default(GarviNix.Utility.GlobalType.RenameDetail);
                    Client.Utility.Parser objParser = new Client.Utility.Parser();
                    Client.ClientEVSOperations.ExecuteThread objThread = new Client.ClientEVSOperations.ExecuteThread();
                    Client.Utility.GlobalOperation GlobalOp = new Client.Utility.GlobalOperation();
                    // GetGlobalParms logs its own errors instead of throwing, so EmptyTrash is
                    // still called after a failed setup. Because EmptyTrash is async void, this
                    // method returns before the trash is emptied.
                    GetGlobalParms(GlobalOp);
                    EmptyTrash(GlobalOp, strucSearch, strucRename, objThread);
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreCommonHeaderGrid.DeleteForEverExecute: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// To call the back end part after emptying the trash
        /// </summary>
        /// <param name="m_GlobalOp"> Reference to GlobalOperation</param>
        /// <param name="strucSearch"> Reference to SearchMethods</param>
        /// <param name="strucRename"> Reference to RenameMethods</param>
        /// <param name="m_threadExecute"> Reference to threadexecute</param>
        private async void EmptyTrash(Client.Utility.GlobalOperation m_GlobalOp, GarviNix.Utility.GlobalType.SearchMethods strucSearch,
       GarviNix.Utility.GlobalType.RenameDetail strucRename, Client.ClientEVSOperations.ExecuteThread m_threadExecute)
        {
            try
            {
                ObjUtil.Write_UITrace("RestoreCommonHeaderGrid.EmptyTrash: ");
                // Runs the backend call on a thread-pool thread so the UI stays responsive. The
                // result is read back after the await.
                Client.ClientEVSOperations.TaskResults taskResult = await Task.Run(() =>
                {
                    return m_threadExecute.ThreadInterfaceAsync(m_GlobalOp, strucSearch, strucRename, false);
                });
                // Success needs both an executed task and empty error text. Only then is the
                // server delete reported as completed with true.
                if (taskResult.isExecuted && String.IsNullOrEmpty(taskResult.errors))
                {
                    RestoreViewModelService.Instance.IsTreeServerDeleteCompletedExecute(true);
                }
                else                
                {
                    if (taskResult.errors != "")
                    {
                        ObjUtil.Write_UITrace(taskResult.errors);
                        // The error text is lowercased before comparison, but the localized string
                        // is not. A match opens the private-key view through AccountLogout.
                        if (taskResult.errors.ToLowerInvariant() == LocalizationUtility.GetLocalizationString("EVS_LOGIN_ERR_ENC_V_FAILED"))
                        {
                            AccountLogout logout = new AccountLogout();
                            logout.RaiseShowPvtKeyView();
                        }
                    }
                    // Every outcome other than full success, including a match above, is reported
                    // to the service as false.
                    RestoreViewModelService.Instance.IsTreeServerDeleteCompletedExecute(false);
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreCommonHeaderGrid.EmptyTrash: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// to get the global params
        /// </summary>
        /// <param name="m_GlobalOp">reference for GlobalOperation</param>
        private void GetGlobalParms(Client.Utility.GlobalOperation m_GlobalOp)
        {
            try
            {
                // Settings for the empty-trash operation, including the argument, output, error
                // and input file names and at most 4 retries. They are filled into the
                // GlobalOperation that ThreadInterfaceAsync receives in EmptyTrash.
                m_GlobalOp.OpType = "emptyTrash";//select op type according to oper
                m_GlobalOp.sArgsFile = "emptyTrash_Args.txt";
                m_GlobalOp.nTotRetryCount = 4; //Max no of retry count
                m_GlobalOp.frmHandle = 0;
                m_GlobalOp.pWinProcess = Process.GetCurrentProcess();
                // Both paths are built from the user folder returned by Util.CurrentUser. Example:
                // if it returns "u1", sTerminateFile is "u1\IDTEMP\emptyTrash_term_u1.txt" and
                // sLocalTemp is "u1\IDTEMP".
                m_GlobalOp.sTerminateFile = Util.CurrentUser(m_GlobalOp.sLogPath) + "\\IDTEMP\\emptyTrash_term_" + Util.CurrentUser(m_GlobalOp.sLogPath) + ".txt";
                m_GlobalOp.sLocalTemp = Util.CurrentUser(m_GlobalOp.sLogPath) + "\\IDTEMP";
                m_GlobalOp.sOutputLog = "OutputFile_EmptyTrash.txt";
                m_GlobalOp.sErrorLog = "ErrorFile_EmptyTrash.txt";
                m_GlobalOp.sFilesFrom = "InputFile_EmptyTrash.txt";
                // The input file's full path is sAppPath + sLocalTemp + "\" + sFilesFrom. Any
                // earlier copy is deleted and the directory structure is created for that path. A
                // single "/" is then written as the file's whole content.
                if (File.Exists(m_GlobalOp.sAppPath + m_GlobalOp.sLocalTemp + "\\" + m_GlobalOp.sFilesFrom))
                {
                    SecureFile.Delete(m_GlobalOp.sAppPath + m_GlobalOp.sLocalTemp + "\\" + m_GlobalOp.sFilesFrom);
                }
                Util.CreateDirStructure(m_GlobalOp.sAppPath + m_GlobalOp.sLocalTemp + "\\" + m_GlobalOp.sFilesFrom);
                SecureFile.WriteAllText(m_GlobalOp.sAppPath + m_GlobalOp.sLocalTemp + "\\" + m_GlobalOp.sFilesFrom, "/");
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreCommonHeaderGrid.GetGlobalParms: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Snapshot View Close execution method
        /// </summary>
        /// <param name="o">object reference</param>
        private void CloseSnapshotViewExecute(object o)
        {
            // Only flips the service flag that controls the snapshot view's visibility.
            ViewModelService.Instance.IsSnapshotViewVisible = false;
        }

        /// <summary>
        /// Snapshot View show execution method
        /// </summary>
        /// <param name="o">object reference</param>
        private void SnapShotsCommandExecute(object o)
        {
            ViewModelService.Instance.IsSnapshotViewVisible = true;
        }

        /// <summary>
        /// ViewTrashCommandExecute
        /// </summary>
        /// <param name="o">argument</param>
        private void ViewTrashCommandExecute(object o)
        {
            // Shows the trash view and clears the restore view model's loading state so that no
            // busy indicator remains over it.
            ViewModelService.Instance.IsTrashVisible = true;
            RestoreViewModelService.Instance.RestoreVM.IsLoading = false;
        }
        /// <summary>
        /// Method to show the processing while operation going on in express and local restore
        /// </summary>
        public void ShowProcesssing(string message, bool visible)
        {
            // Forwards to the service's message event. Passing visible as false hides the
            // processing message.
            RestoreViewModelService.Instance.RestoreMessageEventExecute(message, visible);
        }

        /// <summary>
        /// Gets RestoreMachine list
        /// </summary>
        public async Task GetDeviceList(AuthListType restoreType, bool isRefresh = false)
        {
            // isRefreshClicked stays true while this method runs, so the SelectedMachine setter
            // called from here reloads local versions directly. It is reset at the end of both the
            // non-dedup path and the dedup path.
            try
            {
                isRefreshClicked = isRefresh;
                this.restoretype = restoreType;
                // Non-dedup path: machines come from the local backup folders for the current user
                // and are sorted by nickname. The current computer is the one whose DeviceID
                // equals the computer name from GetCompName.
                if (!UtilDedup.Instance.IsDedupServer)
                {
                    if (restoreType == AuthListType.WimlibLocalTreeview || restoreType == AuthListType.LocalTreeview || this.restoretype == AuthListType.OnlineTreeview)
                    {
                        Client.Utility.GlobalOperation objGlobalOper = new Client.Utility.GlobalOperation();

                        Util utility = new Util(objGlobalOper.sLogPath, objGlobalOper.sEXEPath);

                        utility.GetCompName(objGlobalOper.sUsername);
                        var machineList = new ObservableCollection<ComboBoxItemDeviceID>(new WimlibLocalFolderSize().GetNonDedupLocalDevices(CurrentUserData.Username, utility).OrderBy(x => x.NickName));

                        if (machineList.Any())
                        {
                            // This is a deferred query, so it runs again on each FirstOrDefault
                            // below. It still finds the moved item, because only the item's
                            // nickname changes, not its DeviceID.
                            var list = machineList.Where(x => x.DeviceID == utility.GetCompName(CurrentUserData.Username));


                            // Moves the current computer to the front and appends the suffix.
                            // Example: "Alpha", "Beta", "Office" (this computer) become "Office" +
                            // suffix, "Alpha", "Beta".
                            if (list.Any())
                            {
                                var selectedDevice = list.FirstOrDefault();
                                machineList.Remove(selectedDevice);
                                selectedDevice.NickName = selectedDevice.NickName + thisPC;
                                machineList.Insert(0, selectedDevice);

                                // The flag makes the SelectedMachine setter skip emptying
                                // "RestoresetData", since this selection comes from a refresh and
                                // not from the user.
                                MachineChangeDueToRefresh = true;
                                SelectedMachine = list.FirstOrDefault();
                                if (SelectedMachine == null)
                                {
                                    SelectedMachine = machineList.FirstOrDefault();
                                }

                                MachineChangeDueToRefresh = false;
                            }
                        }
                        // The list is published only when this restore type is the one the service
                        // currently shows. Otherwise only the selection is updated.
                        if (restoreType == ViewModelService.Instance.authlistType)
                            RestoreDeviceList = machineList;
                    }
                    isRefreshClicked = false;
                    return;
                }
                // Dedup path: a refresh puts the tree for this type into the loading state and
                // shows the "retrieving data" message.
                if (isRefreshClicked)
                {
                    RestoreViewModelService.Instance.SetTreeLoading(restoreType, true);
                    ShowProcesssing(LocalizationUtility.GetLocalizedMessage("RETRIEVINGDATA"), true);
                }
                RestorePCDetails objRest = new RestorePCDetails(this.restoretype);
                var machineList1 = new ObservableCollection<ComboBoxItemDeviceID>();
                machineList1 = await objRest.GetDeviceList();
                // Sorting copies the fetched devices into a new collection ordered by nickname.
                machineList1 = new ObservableCollection<ComboBoxItemDeviceID>(machineList1.OrderBy(x => x.NickName));

                if (machineList1.Any())
                {
                    MachineChangeDueToRefresh = true;
                    if (restoreType == ViewModelService.Instance.authlistType)
                    {

                        // Dispatcher.Invoke runs synchronously on the UI thread. RestoreDeviceList
                        // receives this very collection, while RestoreMachineList receives a copy.
                        // The reordering below therefore shows in RestoreDeviceList but not in
                        // RestoreMachineList.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            RestoreDeviceList = machineList1;

                            try
                            {
                                RestoreMachineList = new ObservableCollection<ComboBoxItemDeviceID>(machineList1);
                            }
                            catch
                            {
                            }
                        }));

                    }
                    MachineChangeDueToRefresh = false;

                    // On this path, the current computer is matched by CurrentUserData.DeviceId
                    // instead of by computer name.
                    var List = machineList1.Where(x => x.DeviceID == CurrentUserData.DeviceId);

                    if (List.Any())
                    {
                        var selectedDevice = List.FirstOrDefault();
                        // The collection may already be bound as RestoreDeviceList, so it is
                        // changed on the UI thread.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            machineList1.Remove(selectedDevice);
                            selectedDevice.NickName = selectedDevice.NickName + thisPC;
                            machineList1.Insert(0, selectedDevice);
                        }));
                        MachineChangeDueToRefresh = true;
                        SelectedMachine = List.FirstOrDefault();
                        MachineChangeDueToRefresh = false;
                    }
                    else
                    {
                        if (restoreType == AuthListType.OnlineTreeview)
                        {
                            // For online restore, a device list that lacks this computer, once
                            // bucket creation has finished and a device ID exists, leads to
                            // logging off with the CloudDelete reason and sending a remote-stop
                            // command. In every online case the method returns here without
                            // resetting isRefreshClicked.
                            if (ViewModelService.Instance.IsBucketCreationCompleted && !String.IsNullOrEmpty(CurrentUserData.DeviceId))
                            {
                                ObjUtil.Write_UITrace("Device listing failed as no device during refresh");
                                AccountLogout logout = new AccountLogout();
                                logout.LogOffFromAccount(AccountLogout.LogOffAccountReason.CloudDelete);
                                TCPClientWrapper.Instance.SendMessage(new RemoteManageStopCommand(GlobalOp.sUsername, GlobalOp.sprofilename, string.Empty));
                                return;
                            }
                            return;
                        }
                    }
                    // For a mobile-only account, the first sorted machine is selected, replacing
                    // any selection made above.
                    if (ObjUtil.CheckforMobileOnlyAcc(CurrentUserData.Username))
                    {
                        MachineChangeDueToRefresh = true;
                        SelectedMachine = machineList1.FirstOrDefault();
                        MachineChangeDueToRefresh = false;
                    }
                }
                else
                {
                    // An empty online device list is handled the same way as a missing current
                    // computer: log off and stop when bucket creation is done and a device ID
                    // exists, and return in either case.
                    if (restoreType == AuthListType.OnlineTreeview)
                    {
                        if (ViewModelService.Instance.IsBucketCreationCompleted && !String.IsNullOrEmpty(CurrentUserData.DeviceId))
                        {
                            ObjUtil.Write_UITrace("Device listing failed as no device during refresh");
                            AccountLogout logout = new AccountLogout();
                            logout.LogOffFromAccount(AccountLogout.LogOffAccountReason.CloudDelete);
                            TCPClientWrapper.Instance.SendMessage(new RemoteManageStopCommand(GlobalOp.sUsername, GlobalOp.sprofilename, string.Empty));
                            return;
                        }
                        return;
                    }
                }
                Login = false;
                isRefreshClicked = false;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreCommonHeaderGrid.GetDeviceList: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// AddLocalBackupVersions: To add Local Backup Versions
        /// </summary>
        public async void AddLocalBackupVersions(string username,bool setdefaultindex)
        {
            WimlibVersionList.Clear();

            try
            {
                string accountPath;
                string localDrive = "BriveDorLocal";
                string driveLetter = string.Empty;
                string driveName = string.Empty;
                // The drive letter and the drive name/type are both read from the same profile
                // section and then combined into one DriveDetails.
                ObjUtil.ReadUserProfile(ObjUtil.APPDATA_PATH + ObjUtil.IBCOMMON + "\\", ObjUtil.IBWINIDRIVEINI, ObjUtil.ELMERAIDRIVE, ClientConstants.LocalPortableDrive, ref driveLetter);
                ObjUtil.ReadUserProfile(ObjUtil.APPDATA_PATH + ObjUtil.IBCOMMON + "\\", ObjUtil.IBWINIDRIVEINI, ObjUtil.ELMERAIDRIVE, "LocalPortableNameAndType", ref driveName);
                DriveDetails localDriveDetails = DriveDetails.ParseDriveString(driveLetter, driveName);
                // The account path depends on the drive type. For example, a drive path of "E:"
                // gives "E:\BriveDorLocal"; a non-drive path such as a share gives
                // "path\BriveDorLocal".
                if (localDriveDetails.DriveConnectionType == DriveConnectionType.Cloud)
                {
                    // Cloud drives keep only the path trimmed of backslashes before a colon.
                    // Example: a path of "E" gives "E:\" plus the local folder name and a trailing
                    // backslash.
                    accountPath = string.Format("{0}:\\{1}\\", localDriveDetails.Path.Trim('\\'), localDrive);
                }
                else if (!Util.IsDriveLocation(localDriveDetails.Path))
                {
                    accountPath = localDriveDetails.Path + "\\" + localDrive + "\\";
                }
                else if (localDriveDetails.Path.StartsWith(@"\") && localDriveDetails.DriveConnectionType == DriveConnectionType.NAS) //NAS
                {
                    // A drive location that starts with a backslash and is marked NAS keeps its
                    // full path, followed by ":" and the local folder.
                    accountPath = (localDriveDetails.Path) + ":" + "\\" + localDrive + "\\";
                }
                else
                {
                    accountPath = localDriveDetails.Path.Trim('\\').Trim(':') + ":" + "\\" + localDrive + "\\";
                }

                // The trailing backslash is dropped so the existence checks and Path.Combine get a
                // clean folder path.
                accountPath = accountPath.TrimEnd('\\');
                if (accountPath.StartsWith(@"\"))
                {
                    // Paths starting with a backslash use the async directory check with a timeout
                    // value of 1500, so a slow share does not block the UI thread. If the folder
                    // is not found, the method returns with an empty list.
                    if (!await ObjUtil.CheckDirectoryFoundAsync(accountPath, 1500))
                        return;
                }
                else if (!Directory.Exists(accountPath))
                {
                    // For a missing local folder, the collection is replaced on the UI thread
                    // instead of cleared. The finally block then gives the service this new empty
                    // collection.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        WimlibVersionList = new ObservableCollection<string>();
                    }));
                    return;
                }

                // Dedup servers key the backup folder by the machine's ServerRoot, which stays
                // empty when no machine is selected. Other servers use the machine's DeviceID.
                String deviceID = string.Empty;
                if (UtilDedup.Instance.IsDedupServer)
                {
                    if (this.SelectedMachine != null)
                        deviceID = this.SelectedMachine.ServerRoot;
                }
                else
                    deviceID = this.SelectedMachine.DeviceID;
                List<string> wimInfoList = new WimlibConfigHelper(Path.Combine(accountPath, "Local", username, deviceID) + "\\", ObjUtil, RestoreViewModelService.Instance.SelectedWimRestoreOption).GetAllWimFilesBackupTime();

                RestoreViewModelService.Instance.WimVersions.Clear();
                WimlibVersionList.Clear();
                if (wimInfoList.Count > 0)
                {
                    // The helper's order is reversed, so index 0, used as the default selection
                    // below, is the helper's last entry.
                    wimInfoList.Reverse();
                    IsEnableWimlibVersionList = true;
                }
                else
                {
                    // With no backups, the version combo is disabled and shows only the
                    // placeholder. The service maps the placeholder to itself so that lookups
                    // still succeed.
                    IsEnableWimlibVersionList = false;
                    WimlibVersionList.Add(ClientConstants.NO_VERSIONS);
                    SelectedVersion = ClientConstants.NO_VERSIONS;
                    RestoreViewModelService.Instance.WimVersions.Add(ClientConstants.NO_VERSIONS, ClientConstants.NO_VERSIONS);
                    return;
                }
                foreach (string wimInfo in wimInfoList)
                {
                    // The combo shows the formatted time string, while the service maps each
                    // displayed string back to the raw value returned by the helper.
                    string timeStamp = Util.UniversalTicksToDateTimeString(wimInfo);
                    WimlibVersionList.Add(timeStamp);
                    RestoreViewModelService.Instance.WimVersions.Add(timeStamp, wimInfo);
                }
                // A forced reset selects the first entry. Otherwise the current version is kept if
                // it is still listed, and the first entry is used when it is not.
                if (setdefaultindex)
                {
                    SelectedVersion = WimlibVersionList[0];
                }
                else
                {
                    if (string.IsNullOrEmpty(SelectedVersion) || !WimlibVersionList.Contains(SelectedVersion))
                    {
                        SelectedVersion = WimlibVersionList[0];
                    }
                }

                accountPath = null;
            }
            catch (Exception)
            {
                
            }
            finally
            {
                // Runs on every exit, including the early returns and swallowed errors, so the
                // service always receives the collection this instance currently holds.
                RestoreViewModelService.Instance.WimlibVersionList = WimlibVersionList;
            }
        }
        /// <summary>
        /// Receive BucketCreationCompleted event
        /// </summary>
        /// <param name="status">Referes status</param>
        public void SetUserDetailsafterLogin(bool status)
        {
            try
            {
                    if (status)
                    {
                        // The returned task is not awaited. GetDeviceList catches its own errors,
                        // so this catch sees only failures that happen before its first await.
                        GetDeviceList(restoretype);
                    }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreCommonHeaderGrid.SetUserDetailsafterLogin: " + ex.Message.ToString());
            }
        }
        #region UpdateLocalRestoreOptions
        /// <summary>
        /// UpdateLocalRestoreOptions
        /// </summary>
        private void UpdateLocalRestoreOptions()
        {
            try
            {
                List<BackupSetType> backupTypes = null;

                // Backup types are looked up by ServerRoot on dedup servers and by DeviceID
                // otherwise. With no machine selected, null is passed.
                if (IsDedupServer)
                {
                    backupTypes = WimlibConfigHelper.GetBackedupTypes(SelectedMachine?.ServerRoot);
                }
                else
                {
                    backupTypes = WimlibConfigHelper.GetBackedupTypes(SelectedMachine?.DeviceID);
                }

                // Several backup types: the options chooser and back button are shown and Standard
                // is preselected. Re-assigning the same machine through
                // LocalRestoreOptionsSelectedDevice only updates the service, because the
                // SelectedMachine setter ignores an unchanged item.
                if (backupTypes.Count > 1)
                {
                    LocalRestoreOptionsSelectedDevice = SelectedMachine;
                    ViewModelService.Instance.IsLocalRestoreOptionsVisible = true;
                    IsRestoreBackButtonVisible = true;
                    RestoreViewModelService.Instance.RestoreVM.SelectedRestoreOption = BackupSetType.Standard;
                }
                else if (backupTypes.Count == 1)
                {
                    IsRestoreBackButtonVisible = false;
                    if (RestoreViewModelService.Instance.RestoreVM.SelectedRestoreOption == backupTypes[0])
                    {
                        AddLocalBackupVersions(CurrentUserData.Username,false);
                    }
                    else
                    {
                        RestoreViewModelService.Instance.RestoreVM.SelectedRestoreOption = backupTypes[0];
                    }
                    ViewModelService.Instance.IsLocalRestoreOptionsVisible = false;
                    RestoreViewModelService.Instance.RestoreVM.IsRtoEnabled = false;
                    RestoreViewModelService.Instance.RestoreVM.IsOriginalLocationCheckBoxVisible = false;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion UpdateLocalRestoreOptions
    }
}
