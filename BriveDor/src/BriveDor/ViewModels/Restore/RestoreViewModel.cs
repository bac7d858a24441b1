/*
 * Holds the bindable state of the restore screen as one part of a partial view model. Three
 * restore modes (online, local, express) are kept mutually exclusive: turning one on turns the
 * other two off and re-runs RestoreChecked. Many properties forward to child view models (common
 * header, common grid, trash header, snapshot header and four tree view models), so those children
 * must be assigned before such properties are set. Some choices are saved to or read from a user
 * profile file through ObjUtil, and drive selections clear stored restore-set data through
 * ViewModelUtility. State is also mirrored into the ViewModelService, RestoreViewModelService and
 * ShellViewModel singletons.
 */
using GarviNix;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.Utility;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using GarviNix.Utility;
namespace BriveDor.ViewModels.Restore
{
    public partial class RestoreViewModel : BaseViewModel
    {
        #region Variables
        /// <summary>
        /// Starts as null; no code in this part of the class assigns it.
        /// </summary>
        private SynchronizationContext uiContext = null;
        /// <summary>
        /// Backing field for the lower-case displayBackupSummary property; the case of the two
        /// names is the reverse of the other pairs in this class.
        /// </summary>
        private bool DisplayBackupSummary;
        private bool isOnlineRestoreVisible;
        private bool previousItemCheckedState;
        private bool isLocalRestoreVisible;
        private bool isLoading = false;
        private bool isOnlineRestoreRadioButtonEnabled;
        private bool isLocalRestoreRadioButtonEnabled;
        private bool isExpressRestoreRadioButtonEnabled;
        private bool isExpressRestoreVisible;
        private bool isRtoEnabled;
        private bool isRestoreOptionEnabled;
        private bool gridsVisibilityOnRestoreProgress = false;
        private string buttonContentForDedupNonDedup = null;
        private bool isRestoreButtonEnabled;
        private bool isSearchCancellationRequested = false;
        private bool isProgressGridVisible;
        private bool isProgressExpandGridVisible;
        private bool isRestoreButtonGridVisible;
        private bool isLHSGridVisible;
        private bool isExpressOptionVisible;
        public UserControl userControl { set; get; }
        RestoreCommonHeaderGrid restoreCommonHeaderVM = null;
        RestoreDedupTrashHeaderVM restoreTrashHeaderVM = null;
        SnapShotViewModel rrestoreSnapShotHeaderVM = null;
        RestoreCommonGrid restoreCommonGrid = null;
        bool isSearchDeleteExecuted = false;
        private RestoreSearchResultHeaderViewModel _searchResultHeaderVM = null;
        RestoreGridViewModel restoreTree = null;
        RestoreGridViewModel restoreOnlineTreeVM;
        RestoreGridViewModel restoreExpressTreeVM;
        RestoreGridViewModel restoreWimlibLocalTreeVM;
        private ObservableCollection<string> driveComboBox;
        private string displayLocalDriveItem;
        private string driveSelectedItem;
        private string displayExpressDriveItem;
        private string expressDriveSelectedItem;
        private string expressSelectedDriveForCheckState;
        private string localSelectedInfoForCheckState;
        private bool isFileBrowserButtonEnabled;
        private bool isEmptyTrashButtonEnabled;
        private bool isPutBackButtonEnabled;
        private bool isRestoreLocationSettingsVisible;
        /// <summary>
        /// Starts at Default, so the first real option picked always differs and passes the change
        /// check in SelectedRestoreOption.
        /// </summary>
        private BackupSetType selectedRestoreOption = BackupSetType.Default;
        private bool isLocalRestoreOptionsVisible = false;
        /// <summary>
        /// Public field, not a property, so assigning it raises no change notification.
        /// </summary>
        public AuthListType restoreType = AuthListType.USER_RESTORE_LIST;
        private bool busyIndicatorVisibilty;
        private bool isCollectionChanging;
        bool LoginInitializationsDone = false;
        private RelayCommand expDriveSelectionChangedCommand;
        private RelayCommand localDriveSelectionChanged;
        private RelayCommand changeRestoreLocationCommand;
        private bool isRestoreSelectionVisible;   
        private bool isRestoreOnlineVisible;
        private bool isRestoreLocalVisible;
        private bool restoreSnapTrashVisible;
        private bool restoreTrashButtonsVisible;
        private RelayCommand<string> _searchCommand;
        private string _searchText;
        private bool _isSearchTextBoxVisible;
        #endregion

        #region Events
        public delegate void IsViewLogClick();
        public event IsViewLogClick IsViewLogClickRaised;
        public event RaiseRTOWindowHandler RaiseRtoWindowEvent;
        #endregion
      
        #region Properties
        /// <summary>
        /// Plain flag with no change notification, so bindings do not refresh when it changes.
        /// IsProgressGridVisible sets it to true when progress starts and never sets it back to
        /// false.
        /// </summary>
        public bool displayBackupSummary
        {
            get
            {
                return DisplayBackupSummary;
            }
            set
            {
                DisplayBackupSummary = value;

            }
        }

        /// <summary>
        /// Setting this to true sets local and express visibility to false, hides the local restore
        /// options and calls RestoreChecked(null). Each sibling setter returns early when its value
        /// is unchanged, and turning a sibling off never cascades. This is why the mutual switching
        /// ends instead of recursing. The new value is also copied to ViewModelService so other
        /// screens can read the active mode.
        /// </summary>
        public bool IsOnlineRestoreVisible
        {
            get
            {
                return isOnlineRestoreVisible;
            }
            set
            {
                if (isOnlineRestoreVisible != value)
                {
                    isOnlineRestoreVisible = value;
                    ViewModelService.Instance.IsOnlineRestoreVisible = value;
                    if (isOnlineRestoreVisible)
                    {
                        IsLocalRestoreVisible = false;
                        IsExpressRestoreVisible = false;
                        // Runs before the PropertyChanged event, so RestoreChecked sees the new
                        // mode while the view still shows the old one.
                        RestoreChecked(null);
                    }
                    if (value)
                    {
                        IsLocalRestoreOptionsVisible = false;
                    }
                    RaisePropertyChanged("IsOnlineRestoreVisible");
                }
            }
        }


        /// <summary>
        /// Reads the "RestoreOrigLoc" entry from the profile under sAppPath plus "IBCOMMON\". A
        /// trimmed value of "1" hides the restore location settings, and any other value shows
        /// them. The result is applied to the RestoreVM held by RestoreViewModelService, not
        /// directly to this object.
        /// </summary>
        public void ResetResoreLocation()
        {
            string iOrigLoc = string.Empty;
            ObjUtil.ReadUserProfile(sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "RestoreOrigLoc", ref iOrigLoc);
            // Trim lets a value such as " 1 " still count as "1".
            if (iOrigLoc.Trim() == "1")
            {
                RestoreViewModelService.Instance.RestoreVM.IsRestoreLocationSettingsVisible = false;
            } else
            {
                RestoreViewModelService.Instance.RestoreVM.IsRestoreLocationSettingsVisible = true;
            }
        }
        /// <summary>
        /// Turning local restore on turns online and express off and re-runs RestoreChecked. Unlike
        /// the other two modes, it does not touch IsLocalRestoreOptionsVisible and does not copy
        /// the value to ViewModelService.
        /// </summary>
        public bool IsLocalRestoreVisible
        {
            get
            {
                return isLocalRestoreVisible;
            }
            set
            {
                if (isLocalRestoreVisible != value)
                {
                    isLocalRestoreVisible = value;
                    if (isLocalRestoreVisible)
                    {
                        IsOnlineRestoreVisible = false;
                        IsExpressRestoreVisible = false;
                        RestoreChecked(null);
                    }
                    RaisePropertyChanged("IsLocalRestoreVisible");
                }
            }

        }
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes.
        /// </summary>
        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                if (isLoading != value)
                {
                    isLoading = value;
                    RaisePropertyChanged("IsLoading");
                }
            }
        }

        /// <summary>
        /// IsOnlineRestoreEnabled
        /// </summary>
        public bool IsOnlineRestoreRadioButtonEnabled
        {
            get
            {
                return isOnlineRestoreRadioButtonEnabled;
            }
            set
            {
                isOnlineRestoreRadioButtonEnabled = value;
                RaisePropertyChanged("IsOnlineRestoreRadioButtonEnabled");
            }
        }

        /// <summary>
        /// IsLocalRestoreEnabled
        /// </summary>
        public bool IsLocalRestoreRadioButtonEnabled
        {
            get
            {
                return isLocalRestoreRadioButtonEnabled;
            }
            set
            {
                isLocalRestoreRadioButtonEnabled = value;
                RaisePropertyChanged("IsLocalRestoreRadioButtonEnabled");
            }
        }

        /// <summary>
        /// IsExpressRestoreRadioButtonEnabled
        /// </summary>
        public bool IsExpressRestoreRadioButtonEnabled
        {
            get
            {
                return isExpressRestoreRadioButtonEnabled;
            }
            set
            {
                isExpressRestoreRadioButtonEnabled = value;
                RaisePropertyChanged("IsExpressRestoreRadioButtonEnabled");
            }
        }

        /// <summary>
        /// Only replacing the whole dictionary raises a notification. Changing entries inside the
        /// current dictionary does not refresh bindings.
        /// </summary>
        public Dictionary<BackupSetType, bool> LocalRestoreOptonsVisibiltyDictionary
        {
            get
            {
                return _localRestoreOptonsVisibiltyDictionary;
            }
            set
            {
                _localRestoreOptonsVisibiltyDictionary = value;
                RaisePropertyChanged("LocalRestoreOptonsVisibiltyDictionary");
            }
        }
        /// <summary>
        /// Like the online setter, but it also clears the local-options flag on ViewModelService
        /// before RestoreChecked runs. It then clears this object's own
        /// IsLocalRestoreOptionsVisible, which updates the shell search box.
        /// </summary>
        public bool IsExpressRestoreVisible
        {
            get
            {
                return isExpressRestoreVisible;
            }
            set
            {
                if (isExpressRestoreVisible != value)
                {
                    isExpressRestoreVisible = value;
                    if (isExpressRestoreVisible)
                    {
                        IsOnlineRestoreVisible = false;
                        IsLocalRestoreVisible = false;
                        BriveDor.ViewModels.ViewModelServices.ViewModelService.Instance.IsLocalRestoreOptionsVisible = false;
                        RestoreChecked(null);
                    }
                    if (value)
                    {
                        IsLocalRestoreOptionsVisible = false;
                    }
                    RaisePropertyChanged("IsExpressRestoreVisible");
                }
            }
        }

        public bool IsRtoEnabled
        {
            get
            {
                return isRtoEnabled;
            }
            set
            {
                isRtoEnabled = value;
                RaisePropertyChanged("IsRtoEnabled");
            }
        }

        /// <summary>
        /// Pushes the new value to the common header, snapshot header and all four tree view
        /// models, and to IsRtoEnabled. Every one of those children must be non-null, or the setter
        /// throws partway through.
        /// </summary>
        public bool IsRestoreOptionEnabled
        {
            get
            {
                return isRestoreOptionEnabled;
            }
            set
            {
                if (isRestoreOptionEnabled != value)
                {
                    isRestoreOptionEnabled = value;

                    RestoreCommonHeaderVM.IsAnyItemChecked = value;
                    RestoreCommonHeaderVM.IsSnapshotTrashButtonsEnabled = value;
                    RestoreSnapShotHeaderVM.IsSnapshotBackButtonEnabled = value;
                    RestoreOnlineTreeVM.Istreeenabled = value;
                    RestoreExpressTreeVM.Istreeenabled = value;
                    RestoreWimlibLocalTreeVM.Istreeenabled = value;
                    RestoreTreeVM.Istreeenabled = value;
                    IsRtoEnabled = value;
                    // If search results or the version UI are showing, the field is forced back to
                    // false after the children already received the requested value. In that case
                    // this property reports false even when true was asked for, so the next set to
                    // true passes the change check again.
                    if(RestoreViewModelService.Instance.RestoreVM.SearchResultHeaderVM.IsVisible || RestoreViewModelService.Instance.IsVersionUIVisible)
                    {
                        isRestoreOptionEnabled = false;
                    }
                    RaisePropertyChanged("IsRestoreOptionEnabled");
                }
            }
        }

        public bool IsRestoreGridEnabled
        {
            get
            {
                return isRestoreGridEnabled;
            }
            set
            {
                isRestoreGridEnabled = value;
                RaisePropertyChanged("IsRestoreGridEnabled");
            }
        }

        public bool GridsVisibilityOnRestoreProgress
        {
            get
            {
                return gridsVisibilityOnRestoreProgress;
            }
            set
            {
                gridsVisibilityOnRestoreProgress = value;
                RaisePropertyChanged("GridsVisibilityOnRestoreProgress");
            }
        }

        public string ButtonContentForDedupNonDedup
        {
            get
            {
                return buttonContentForDedupNonDedup;
            }
            set
            {
                buttonContentForDedupNonDedup = value;
                RaisePropertyChanged("ButtonContentForDedupNonDedup");
            }
        }

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is the same.
        /// </summary>
        public bool IsRestoreButtonEnabled
        {
            get
            {
                return isRestoreButtonEnabled;
            }
            set
            {
                isRestoreButtonEnabled = value;
                RaisePropertyChanged("IsRestoreButtonEnabled");
            }
        }

        public bool IsRestoreNowButtonEnabled
        {
            get
            {
                return isRestoreNowButtonEnabled;
            }
            set
            {
                isRestoreNowButtonEnabled = value;
                RaisePropertyChanged("IsRestoreNowButtonEnabled");
            }
        }
        public bool IsSearchCancellationRequested
        {
            get
            {
                return isSearchCancellationRequested;
            }
            set
            {
                isSearchCancellationRequested = value;
                RaisePropertyChanged("IsSearchCancellationRequested");
            }
        }
        /// <summary>
        /// Showing the progress grid resets ViewModelService.RestoreProgressValue to 0 and disables
        /// RTO and the restore header. Hiding it sets the progress to -1 and enables both again.
        /// The change check stops a repeated set from resetting progress that is already running.
        /// </summary>
        public bool IsProgressGridVisible
        {
            get
            {
                return isProgressGridVisible;
            }
            set
            {
                if (isProgressGridVisible != value)
                {
                    isProgressGridVisible = value;

                    if (isProgressGridVisible)
                    {
                        ViewModelService.Instance.RestoreProgressValue = 0;
                        RestoreViewModelService.Instance.RestoreVM.IsRtoEnabled = false;
                        RestoreCommonHeaderVM.IsRestoreHeaderEnabled = false;
                        // Uses the lower-case property, which raises no notification.
                        displayBackupSummary = true;
                    }
                    else
                    {
                        ViewModelService.Instance.RestoreProgressValue = -1;
                        RestoreViewModelService.Instance.RestoreVM.IsRtoEnabled = true;
                        RestoreCommonHeaderVM.IsRestoreHeaderEnabled = true;
                    }
                    RaisePropertyChanged("IsProgressGridVisible");
                }
            }
        }
        public bool IsProgressExpandGridVisible
        {
            get
            {
                return isProgressExpandGridVisible;
            }
            set
            {
                if (isProgressExpandGridVisible != value)
                {
                    isProgressExpandGridVisible = value;
                    RaisePropertyChanged("IsProgressExpandGridVisible");
                }
            }
        }
        public bool IsRestoreButtonGridVisible
        {
            get
            {
                return isRestoreButtonGridVisible;
            }
            set
            {
                isRestoreButtonGridVisible = value;
                RaisePropertyChanged("IsRestoreButtonGridVisible");
            }
        }
        public bool IsLHSGridVisible
        {
            get
            {
                return isLHSGridVisible;
            }
            set
            {
                isLHSGridVisible = value;
                RaisePropertyChanged("IsLHSGridVisible");
            }
        }
        public bool IsLHSCollapsed
        {
            get
            {
                return isLHSCollapsed;
            }
            set
            {
                isLHSCollapsed = value;
                RaisePropertyChanged("IsLHSCollapsed");
            }
        }
        public bool IsExpressOptionVisible
        {
            get
            {
                return isExpressOptionVisible;
            }
            set
            {
                if (isExpressOptionVisible != value)
                {
                    isExpressOptionVisible = value;
                    RaisePropertyChanged("IsExpressOptionVisible");
                }
            }
        }

        /// <summary>
        /// RestoreCommonHeaderVM, RestoreTrashHeaderVM, RestoreSnapShotHeaderVM and
        /// RestoreCommonGrid hold child view models. Many other properties here read from or write
        /// to these children directly.
        /// </summary>
        public RestoreCommonHeaderGrid RestoreCommonHeaderVM
        {
            get { return restoreCommonHeaderVM; }
            set
            {
                restoreCommonHeaderVM = value;
                RaisePropertyChanged("RestoreCommonHeaderVM");
            }
        }

        public RestoreDedupTrashHeaderVM RestoreTrashHeaderVM
        {
            get { return restoreTrashHeaderVM; }
            set
            {
                restoreTrashHeaderVM = value;
                RaisePropertyChanged("RestoreTrashHeaderVM");
            }
        }

        public SnapShotViewModel RestoreSnapShotHeaderVM
        {
            get { return rrestoreSnapShotHeaderVM; }
            set
            {
                rrestoreSnapShotHeaderVM = value;
                RaisePropertyChanged("RestoreSnapShotHeaderVM");
            }
        }

        public RestoreCommonGrid RestoreCommonGrid
        {
            get { return restoreCommonGrid; }
            set
            {
                restoreCommonGrid = value;
                RaisePropertyChanged("RestoreCommonGrid");
            }
        }
        public bool IsSearchDeleteExecuted
        {
            get
            {
                return isSearchDeleteExecuted;
            }
            set
            {
                if (isSearchDeleteExecuted != value)
                {
                    isSearchDeleteExecuted = value;
                    RaisePropertyChanged("IsSearchDeleteExecuted");
                }
            }
        }

        /// <summary>
        /// Stored in RestoreCommonGrid, which must be non-null to read or write this. When the
        /// profile entry "RESTORELOC" trims to "1", the location settings stay hidden and nothing
        /// is written. Otherwise true hides the settings and writes RestoreOrigLoc=1, and false
        /// shows them and writes RestoreOrigLoc=0. ResetResoreLocation reads that entry back later.
        /// In both cases the grid's flag is updated afterwards.
        /// </summary>
        public bool IsRestoreToOrigChecked
        {
            get
            {
                return this.RestoreCommonGrid.IsRestoreToOrigChecked;
            }
            set
            {
                if (this.RestoreCommonGrid.IsRestoreToOrigChecked != value)
                {

                    string iOrigLoc = string.Empty;
                    // Reads a different key from the one written below and from the one
                    // ResetResoreLocation reads.
                    ObjUtil.ReadUserProfile(sAppPath + "IBCOMMON\\", ClientConstants.IBWINIDRIVEINI, ClientConstants.ELMERAIDRIVE, "RESTORELOC", ref iOrigLoc);
                    if (iOrigLoc.Trim() == "1")
                    {
                        RestoreViewModelService.Instance.RestoreVM.IsRestoreLocationSettingsVisible = false;
                    }
                    else
                    {

                        if (value)
                        {
                            IsRestoreLocationSettingsVisible = false;
                            ObjUtil.WriteUserProfile(sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "RestoreOrigLoc", "1");
                        }
                        else
                        {
                            IsRestoreLocationSettingsVisible = true;
                            ObjUtil.WriteUserProfile(sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "RestoreOrigLoc", "0");
                        }
                    }
                    this.RestoreCommonGrid.IsRestoreToOrigChecked = value;
                    RaisePropertyChanged("IsRestoreToOrigChecked");
                }
            }
        }
        public bool IsOriginalLocationCheckBoxVisible
        {
            get
            {
                return isOriginalLocationCheckBoxVisible;
            }
            set
            {
                if (isOriginalLocationCheckBoxVisible != value)
                {
                    isOriginalLocationCheckBoxVisible = value;
                    RaisePropertyChanged("IsOriginalLocationCheckBoxVisible");
                }
            }
        }
        /// <summary>
        /// Stored in RestoreCommonGrid, with a trailing backslash added when it is missing. For
        /// example, "D:\Restore" is stored as "D:\Restore\", and "D:\" is kept as it is. A null
        /// value throws at EndsWith.
        /// </summary>
        public string RestoreLocation
        {
            get
            {

                return this.RestoreCommonGrid.RestoreLocation;
            }

            set
            {
                this.RestoreCommonGrid.RestoreLocation = value.EndsWith("\\") ? value : value + "\\";
                RaisePropertyChanged("RestoreLocation");
            }
        }

        /// <summary>
        /// Uses the same backslash rule as RestoreLocation, but writes to the grid's separate
        /// drag-and-drop location.
        /// </summary>
        public string DragRestoreLocation
        {
            get
            {

                return this.RestoreCommonGrid.DragRestoreLocation;
            }

            set
            {
                this.RestoreCommonGrid.DragRestoreLocation = value.EndsWith("\\") ? value : value + "\\";
                RaisePropertyChanged("DragRestoreLocation");
            }
        }

        /// <summary>
        /// Auto-property with no change notification.
        /// </summary>
        public bool IsDragDropRestore { get; set; }

        /// <summary>
        /// Created on first read. If null is assigned, the next read creates a new, empty header
        /// view model, so this getter never returns null.
        /// </summary>
        public RestoreSearchResultHeaderViewModel SearchResultHeaderVM
        {
            get
            {
                if (_searchResultHeaderVM == null)
                {
                    _searchResultHeaderVM = new RestoreSearchResultHeaderViewModel();
                }
                return _searchResultHeaderVM;
            }
            set
            {
                _searchResultHeaderVM = value;
                RaisePropertyChanged("SearchResultHeaderVM");
            }
        }

        public RestoreGridViewModel RestoreTreeVM
        {
            get
            {
                return restoreTree;
            }
            set
            {
                restoreTree = value;
                RaisePropertyChanged("RestoreTreeVM");
            }
        }


        /// <summary>
        /// Each tree setter first removes this class's handler and then adds it again. This way the
        /// assigned tree never has the handler attached twice, even when the same instance is set
        /// more than once. Assigning null skips the subscription but still raises the notification.
        /// </summary>
        public RestoreGridViewModel RestoreOnlineTreeVM
        {
            get
            {
                return restoreOnlineTreeVM;
            }
            set
            {
                restoreOnlineTreeVM = value;
                RaisePropertyChanged("RestoreOnlineTreeVM");
                if (value != null)
                {
                    restoreOnlineTreeVM.SelectedItemsListModeified -= RestoreTreeVM_SelectedItemsListModeified;
                    restoreOnlineTreeVM.SelectedItemsListModeified += new DefaultEventHandler(RestoreTreeVM_SelectedItemsListModeified);
                }
            }
        }
        public RestoreGridViewModel RestoreExpressTreeVM
        {
            get
            {
                return restoreExpressTreeVM;
            }
            set
            {
                restoreExpressTreeVM = value;
                RaisePropertyChanged("RestoreExpressTreeVM");
                if (value != null)
                {
                    restoreExpressTreeVM.SelectedItemsListModeified -= RestoreTreeVM_SelectedItemsListModeified;
                    restoreExpressTreeVM.SelectedItemsListModeified += new DefaultEventHandler(RestoreTreeVM_SelectedItemsListModeified);
                }
            }
        }
        public RestoreGridViewModel RestoreWimlibLocalTreeVM
        {
            get
            {
                return restoreWimlibLocalTreeVM;
            }
            set
            {
                restoreWimlibLocalTreeVM = value;
                RaisePropertyChanged("RestoreWimlibLocalTreeVM");
                if (value != null)
                {
                    restoreWimlibLocalTreeVM.SelectedItemsListModeified -= RestoreTreeVM_SelectedItemsListModeified;
                    restoreWimlibLocalTreeVM.SelectedItemsListModeified += new DefaultEventHandler(RestoreTreeVM_SelectedItemsListModeified);
                }
            }
        }
       
        public RelayCommand RestoreNowCommand { set; get; }
        public RelayCommand LocalRestoreOptionSelectionCommand { set; get; }
        /// <summary>
        /// Passes straight through to RestoreCommonGrid and raises no notification of its own.
        /// </summary>
        public bool IsAnyItemChecked
        {
            get
            {
                return this.RestoreCommonGrid.IsAnyItemChecked;
            }
            set
            {
                this.RestoreCommonGrid.IsAnyItemChecked = value;

            }
        }
        /// <summary>
        /// DeleteForEverCommand and MoveToOriginalTrashCommand have no storage here. They read and
        /// write the commands on RestoreTrashHeaderVM, which must be set first.
        /// </summary>
        public RelayCommand DeleteForEverCommand
        {
            get
            {
                return RestoreTrashHeaderVM.DeleteForEverCommand;
            }
            set
            {
                RestoreTrashHeaderVM.DeleteForEverCommand = value;
            }
        }
        public RelayCommand MoveToOriginalTrashCommand
        {

            get
            {
                return RestoreTrashHeaderVM.MoveToOriginalTrashCommand;
            }
            set
            {
                RestoreTrashHeaderVM.MoveToOriginalTrashCommand = value;
            }
        }

        /// <summary>
        /// Replacing the collection raises a notification. Adding or removing items is reported by
        /// ObservableCollection itself.
        /// </summary>
        public ObservableCollection<string> DriveComboBox
        {
            get { return driveComboBox; }
            set
            {
                driveComboBox = value;
                RaisePropertyChanged("DriveComboBox");
            }
        }

        public string DisplayLocalDriveItem
        {
            get { return displayLocalDriveItem; }
            set
            {
                displayLocalDriveItem = value;
                RaisePropertyChanged("DisplayLocalDriveItem");
            }
        }
        /// <summary>
        /// A non-null value is always copied to LocalSelectedInfoForCheckState, even when it
        /// matches the current selection. LocalDriveSelectionChanged runs only on a real change,
        /// and null counts as a change when a drive was selected before.
        /// </summary>
        public string DriveSelectedItem
        {
            get { return driveSelectedItem; }
            set
            {
                if(value != null)
                {
                    LocalSelectedInfoForCheckState = value;
                }
                if (driveSelectedItem != value)
                {
                    driveSelectedItem = value;
                    LocalDriveSelectionChanged(null);
                    RaisePropertyChanged("DriveSelectedItem");
                }
            }
        }
        public string DisplayExpressDriveItem
        {
            get { return displayExpressDriveItem; }
            set
            {
                displayExpressDriveItem = value;
                RaisePropertyChanged("DisplayExpressDriveItem");
            }
        }
        /// <summary>
        /// Unlike DriveSelectedItem, a null value is ignored completely.
        /// ExpressDriveSelectionChanged receives the new drive string rather than null.
        /// </summary>
        public string ExpressDriveSelectedItem
        {
            get { return expressDriveSelectedItem; }
            set
            {
                if (value != null)
                {
                    ExpressSelectedDriveForCheckState = value;
                }
                if (value != null && expressDriveSelectedItem != value)
                {
                    expressDriveSelectedItem = value;
                    ExpressDriveSelectionChanged(value);
                    RaisePropertyChanged("ExpressDriveSelectedItem");
                }
            }
        }
        /// <summary>
        /// A value containing "_fromConstructor" is cut at its first underscore, so
        /// "E:_fromConstructor" becomes "E:", and nothing is written. Any other new value is stored
        /// and an empty list is written under "LocalRestoreSet". The suffix lets the initial
        /// selection be recorded without touching stored restore-set data.
        /// </summary>
        public string ExpressSelectedDriveForCheckState
        {
            get { return expressSelectedDriveForCheckState; }
            set
            {
                if (value != expressSelectedDriveForCheckState)
                {
                    // A null value throws here. ExpressDriveSelectedItem only passes non-null
                    // values.
                    if (value.Contains("_fromConstructor"))
                    {
                        try
                        {
                            // The cut happens at the first underscore anywhere in the string, so
                            // "My_Disk_fromConstructor" becomes "My".
                            expressSelectedDriveForCheckState = value.Substring(0, value.IndexOf("_"));
                        }
                        catch { }
                    }
                    else
                    {
                        expressSelectedDriveForCheckState = value;
                        List<string> RestoreSetList = new List<string>();
                        string sDetailsKeyName = "LocalRestoreSet";
                        ViewModelUtility.WriteRestoreSetData(RestoreSetList, sDetailsKeyName);
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same rules as ExpressSelectedDriveForCheckState, but for the local drive. Plain
        /// values write an empty list under "WLocalRestoreSet", and values with "_fromConstructor"
        /// are only trimmed and stored.
        /// </summary>
        public string LocalSelectedInfoForCheckState
        {
            get { return localSelectedInfoForCheckState; }
            set
            {
                if (value != localSelectedInfoForCheckState)
                {
                    if (value.Contains("_fromConstructor"))
                    {
                        try
                        {
                            localSelectedInfoForCheckState = value.Substring(0, value.IndexOf("_"));
                        }
                        catch { }
                    }
                    else
                    {
                        localSelectedInfoForCheckState = value;
                        List<string> RestoreSetList = new List<string>();
                        string sDetailsKeyName = "WLocalRestoreSet";
                        ViewModelUtility.WriteRestoreSetData(RestoreSetList, sDetailsKeyName);
                    }
                }
            }
        }
       
        public bool IsFileBrowserButtonEnabled
        {
            get { return isFileBrowserButtonEnabled; }
            set
            {
                isFileBrowserButtonEnabled = value;
                RaisePropertyChanged("IsFileBrowserButtonEnabled");
            }
        }
        public bool IsEmptyTrashButtonEnabled
        {
            get { return isEmptyTrashButtonEnabled; }
            set
            {
                isEmptyTrashButtonEnabled = value;
                RaisePropertyChanged("IsEmptyTrashButtonEnabled");
            }
        }
        public bool IsPutBackButtonEnabled
        {
            get { return isPutBackButtonEnabled; }
            set
            {
                isPutBackButtonEnabled = value;
                RaisePropertyChanged("IsPutBackButtonEnabled");
            }
        }
        public bool IsRestoreLocationSettingsVisible
        {
            get
            {
                return isRestoreLocationSettingsVisible;
            }
            set
            {
                isRestoreLocationSettingsVisible = value;
                RaisePropertyChanged("IsRestoreLocationSettingsVisible");
            }
        }
        /// <summary>
        /// On a real change, copies the option to RestoreViewModelService and renames the local
        /// tree's root to the localized "MSG_MY_LOCAL" text plus the option description in
        /// parentheses. It then reloads local backup versions for the current user.
        /// RestoreWimlibLocalTreeVM and RestoreCommonHeaderVM must be set first.
        /// </summary>
        public BackupSetType SelectedRestoreOption
        {
            get
            {
                return selectedRestoreOption;
            }
            set
            {
                if (value != selectedRestoreOption)
                {
                    selectedRestoreOption = value;
                    RestoreViewModelService.Instance.SelectedWimRestoreOption = value;
                    // Reads SelectedRestoreOption after the field is updated, so the root name
                    // shows the new option.
                    RestoreWimlibLocalTreeVM.RootNodeName = LocalizationUtility.GetLocalizedMessage("MSG_MY_LOCAL") + " (" + SelectedRestoreOption.GetDescription() + ")";
                    RestoreCommonHeaderVM.AddLocalBackupVersions(CurrentUserData.Username, false);
                    RaisePropertyChanged("SelectedRestoreOption");
                }
            }
        }
        /// <summary>
        /// Auto-property with no change notification.
        /// </summary>
        public bool IsOnlyRootNodePresent { set; get; }

        /// <summary>
        /// The change check applies only to the notification; the shell search box is updated on
        /// every set. True disables the search box and shows the prompt to choose a backup set.
        /// False enables it again. If local restore is active and a device is chosen, the saved
        /// backup types are looked up and the portable search prompt is shown.
        /// </summary>
        public bool IsLocalRestoreOptionsVisible
        {
            get
            {
                return isLocalRestoreOptionsVisible;
            }
            set
            {
                if (value != isLocalRestoreOptionsVisible)
                {
                    isLocalRestoreOptionsVisible = value;
                    RaisePropertyChanged("IsLocalRestoreOptionsVisible");
                }
                if (value)
                {
                    ShellViewModel.Instance(null).SearchDefaultText = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_SEARCHACCOUNTSELECT_BACKUPSET");
                    ShellViewModel.Instance(null).IsSearchTextBoxEnabled = false;
                }
                else
                {
                    ShellViewModel.Instance(null).IsSearchTextBoxEnabled = true;
                    if (IsLocalRestoreVisible && RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice != null)
                    {
                        // A dedup server is looked up by its ServerRoot; any other device is
                        // looked up by its DeviceID.
                        List<BackupSetType> backedupTypes = RestoreCommonHeaderVM.IsDedupServer ? GarviNix.Wimlib.WimlibConfigHelper.GetBackedupTypes(RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice.ServerRoot) : GarviNix.Wimlib.WimlibConfigHelper.GetBackedupTypes(RestoreCommonHeaderVM.LocalRestoreOptionsSelectedDevice.DeviceID);
                        // With exactly one backed-up type, that type is chosen automatically,
                        // which runs SelectedRestoreOption's reload. With zero or several types,
                        // the current option is kept.
                        if (backedupTypes.Count == 1)
                        {
                            SelectedRestoreOption = backedupTypes.First();
                        }
                        ShellViewModel.Instance(null).SearchDefaultText = LocalizationUtility.GetLocalizedMessage("LBL_MAINUI_SEARCHPORTABLE");
                    }

                }
            }

        }
        /// <summary>
        /// Raises no PropertyChanged. The value is only passed on to the grid's fluid bar when
        /// RestoreCommonGrid exists, and otherwise just stored.
        /// </summary>
        public bool BusyIndicatorVisibility
        {
            get
            {
                return busyIndicatorVisibilty;
            }
            set
            {
                busyIndicatorVisibilty = value;
                if (this.RestoreCommonGrid != null)
                {
                    this.RestoreCommonGrid.IsFluidBarVisible = value;
                }
            }
        }
        #endregion
    }
}
