/*
 * Holds the UI state shared by the backup, restore, sync, scheduler, settings and login views in
 * one process-wide instance, reached only through Instance. Most flags work as triggers: the
 * setter stores the value, fires a matching event to whichever view models subscribed, then raises
 * PropertyChanged for bindings. Some setters act only on a real change, while others fire on every
 * assignment, and a few reset themselves right after firing so the next true passes again.
 * Tab-selection flags, progress values and in-progress flags feed into one another, so the order
 * of assignments decides which events run. Culture, date formatting and stop or terminate requests
 * for backup, restore, delete and search also run through here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Client;
using Client.Utility;
using GarviNix.AppResource;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.LoginProcess;
using BriveDor.ViewModels.Utility;
using IDUserControlLib.ViewModels.FolderSelection;
using IDUserControlLib.ViewModels.MessageBoxServices;
using BriveDorModels.DiskImage;
using Newtonsoft.Json;
using GarviNix.Utility;
using GarviNix.Localization;
using ResourceDictionary = GarviNix.AppResource.ResourceDictionary;

namespace BriveDor.ViewModels.ViewModelServices
{
    public sealed partial class ViewModelService : BaseViewModel
    {
        /// <summary>
        /// Lock object used only by the Instance getter so that two threads racing on first access
        /// build a single instance.
        /// </summary>
        static readonly object padlock = new object();
        /// <summary>
        /// Stays null until the first read of Instance, which creates it.
        /// </summary>
        private static ViewModelService instance = null;
        public delegate void LastBackupTimeChangedHandler();
        public event LastBackupTimeChangedHandler LastBackupTimeChanged;
        public delegate void RestoreTabSelected(bool val, bool isTabSelection);

        public event RestoreTabSelected RestoreTabSelectedStatusReceived;
        public event LoginStatusHandler LoginStatusReceived;

        public delegate void LoginStatusHandler(bool status);

        public event ShowLoginScreenHandler ShowLoginScreen;

        public delegate void ShowLoginScreenHandler();
        public delegate void BackupUserChangedHandler();

        public event BackupUserChangedHandler BackupUserChanged;

        public event PrivateKeyAuthenticationHandler PrivateKeyAuthenticationRequired;

        public delegate void PrivateKeyAuthenticationHandler();

        public event OnlineRestoreRootNodeHandler OnlineRestoreRootNodeReceived;

        public delegate void OnlineRestoreRootNodeHandler(string rootNode);

        public delegate void TrashViewHandler();

        public event TrashViewHandler TrashViewClosed;

        public event TrashViewHandler TrashViewOpened;

        public delegate void PreviousVersionViewHandler();

        public event PreviousVersionViewHandler PreviousVersionViewClosed;

        public event PreviousVersionViewHandler PreviousVersionViewOpened;


        public delegate void SnapShotViewHandler();

        public event SnapShotViewHandler SnapShotViewClosed;

        public event SnapShotViewHandler SnapShotViewOpened;

        public delegate void SearchHandler(string searchText, bool IsItOnline, string path, SearchType type);

        public event SearchHandler SearchTextReceived;

        public delegate void RefreshTreeHandler();

        public event RefreshTreeHandler RefreshTree;

        public delegate void ResetSearchHandler(bool isonlineRestoreVisible);

        public event ResetSearchHandler ResetSearchText;

        public delegate void RestoreTabHandler();

        public event RestoreTabHandler EnableRestoreTab;

        /// <summary>
        /// SearchText reads this to pick the search type. ContextMenuSearch sets it to RestoreTab
        /// so a right-click search follows whichever restore view is visible.
        /// </summary>
        public ShellViewModel.SelectedTab PrevSelectedTabBeforeSearch { get; set; }

        public delegate void UpdateRestoreTypeHandler(bool val);

        public event UpdateRestoreTypeHandler RestoreTypeUpdated;

        public delegate void OnlineOrLocalStatusHandler(bool val);

        public event OnlineOrLocalStatusHandler OnlineOrLocalStatusReceived;

        public delegate void BackupTabOnFocusHandler();

        public event BackupTabOnFocusHandler BackupTabOnFocus;

        public delegate void RestoreTabOnFocusHandler();

        public event RestoreTabOnFocusHandler RestoreTabOnFocus;

        public delegate void SchedulerVisibilityHandler(bool status, string backupSetName = "");

        public event SchedulerVisibilityHandler SchedulerVisibleStatusReceived;

        public delegate void RestoreVisibilityHandler(bool status);

        public delegate void ComputerNameChangedHandler();

        public delegate void MappedDriveVisibilityHandler(List<string> networkItems);

        public delegate void OnlineTreeVieItemsHandler(List<string> networkItems);

        public event RestoreVisibilityHandler RestoreVisibleStatusReceived;

        public event ComputerNameChangedHandler ComputerNameChanged;

        public event MappedDriveVisibilityHandler MappedDriveVisibilityStatusReceived;

        public event OnlineTreeVieItemsHandler UpdateOnlineTreeviewItems;

        public delegate void LoadSyncSettingsHandler();

        public event LoadSyncSettingsHandler LoadSyncSettings;

        public event ForceStopLocalBackupHandler ForceStopBackup;

        public delegate void ForceStopLocalBackupHandler();

        public event NotifyBackupProgressHandler NotifyBackupProgress;

        public delegate void NotifyBackupProgressHandler();

        public delegate void GoToPreviousTabHandler(string backupSetName);

        public event GoToPreviousTabHandler GoToPreviousTabEventReceived;

        public delegate void BackupVerifyNowHandler();

        public event BackupVerifyNowHandler BackupVerifyNowEvent;

        public delegate void ExcludelistchangedBackupRestartHandler();

        public event ExcludelistchangedBackupRestartHandler ExcludelistchangedBackupRestartEvent;

        public delegate void BackupVerifyRestartDoneHandler();

        public event BackupVerifyRestartDoneHandler BackupVerifyRestartDoneHandlerEvent;

        public delegate void BackupsetChangedHandler();

        public event BackupsetChangedHandler BackupsetChanged;

        public delegate void UpgradeAccountHandler();

        public event UpgradeAccountHandler UpgradeAccount;

        public delegate void RefreshBackupSetHandler();

        public event RefreshBackupSetHandler RefreshBackupset;

        public delegate void WaterMarkVisibilityHandler();

        public event WaterMarkVisibilityHandler WaterMarkVisibilityEvent;

        public delegate void UpdateVisibilityForRalvabexAccount(bool isRalvabex);

        public event UpdateVisibilityForRalvabexAccount UpdateVisibilityForRalvabexAccountEvent;

        public delegate void ServerPopupVisibilityChangedDelegate(bool isServerPopupVisible);

        public event ServerPopupVisibilityChangedDelegate ServerPopupVisibilityChangedEvent;

        public delegate void UpdateShellViewModelCloudPropertiesHandler(string str, bool isCloudEnabledON, bool isCloudDriveON);

        public event UpdateShellViewModelCloudPropertiesHandler UpdateShellViewModelCloudPropertieEvent;

        #region LoginStatus

        /// <summary>
        /// Only the Instance getter calls this. The resource names read here are needed before
        /// ConfigureCurrentCulture, which builds the profile path from IBCOMMON, IBWINIDRIVEINI and
        /// ELMERAIDRIVE.
        /// </summary>
        private ViewModelService()
        {
            // The resource names are read before anything else because ConfigureCurrentCulture and
            // CurrentCulture build the profile path from them.
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            // Fire-and-forget: the constructor returns before the network drive list is ready, so
            // DirectoryNodeViewModel.AllNetworkDevices keeps its previous value until the task
            // finishes. Any exception stays inside the task and never reaches the caller of
            // Instance.
            Task.Run(
                async () =>
                {
                    DirectoryNodeViewModel.AllNetworkDevices =
                        await new NetworkListModel(ObjUtil).allNetworkdrivers;
                });
        }

        /// <summary>
        /// Lazily builds the single instance with double-checked locking. Every view model that
        /// reads Instance shares the same fields and event subscriber lists.
        /// </summary>
        public static ViewModelService Instance
        {
            get
            {
                // This first check skips the lock on every read after the instance exists.
                if (instance == null)
                {
                    lock (padlock)
                    {
                        // The second check inside the lock stops a thread that waited on the lock
                        // from building a second instance after another thread already built one.
                        if (instance == null)
                        {
                            instance = new ViewModelService();
                        }
                    }
                }

                return instance;
            }
        }

        #endregion

        #region Bool

        private bool loginStatus;
        private bool isPrivateKeyAuthenticationFailed;
        private string restoreOnlineRootNode;
        private bool isTrashVisible;
        private string searchText;
        private bool isSearchVisible;
        private bool isBackupUserChanged;
        private bool restoreTabStatus;
        private bool isOnlineRestoreVisible;
        private bool isBackupTabSelected;
        private bool isSchedulerTabSelected;
        private bool isSyncTabSelected;
        private bool isStaySchedulerTabSelected;
        private bool isActivityLogTabSelected;
        private bool isSettingsTabSelected;
        private bool isRestoreTabSelected;
        private bool isRemoteManageTriggered;
        private bool isOnlineBackupSet;
        private bool isLocalBackupSet;
        private bool isExpressBackupSet;
        private bool isSchedulerVisible;

        private bool isBackupInProgress;
        private bool isBackupOverridden;
        private bool isBackupPauseClicked;
        private bool isViewLogClicked;
        /// <summary>
        /// Refilled by the visual-cue setters from the logged-in user list. Its count decides
        /// whether a visual cue may be shown.
        /// </summary>
        private ObservableCollection<string> AutoCompSource = new ObservableCollection<string>();
        /// <summary>
        /// Built on first read of the ReadWriteLoginDetails property and reused after that.
        /// </summary>
        private ReadWriteLoginDetails readWriteLoginDetails;
        /// <summary>
        /// Static, so the completion flags for delete, search and local backup are shared by every
        /// caller. StopOperation, CheckIfGlobalSearchInProgress and StopBackupAndRestore set them
        /// to true once an operation is stopped.
        /// </summary>
        public static OperationCompleteStatus GetOperationStatus { get; set; } = new OperationCompleteStatus();

        #endregion

        #region LoginVariable

        private bool isBackupSetRefreshRequested;
        private List<string> networkItems;

        #endregion

        private bool isVersionRestore;

        private bool isRestoreWaterMarkVisible;

        private bool isRestoreLocationCanChange;
        private bool isRestoreOnlineChecked;
        private bool isLastSelectBackupClicked;
        private bool isActivityLogUpdateRequested;
        private bool isBackupLocationUpdated;

        private double backupProgressValue;

        private bool isBackupProgressVisible;
        private double restoreProgressValue;

        /// <summary>
        /// Works as a one-shot trigger. Setting true calls RefreshBackupset subscribers, then
        /// clears the field before PropertyChanged, so bindings read false and the next true passes
        /// the change check again. Setting false while it is already false does nothing.
        /// </summary>
        public bool IsBackupSetRefreshRequested
        {
            get { return isBackupSetRefreshRequested; }
            set
            {
                if (isBackupSetRefreshRequested != value)
                {
                    isBackupSetRefreshRequested = value;
                    if (value)
                    {
                        RefreshBackupset?.Invoke();
                        // Without this reset, a second refresh request would fail the inequality
                        // check and be ignored.
                        isBackupSetRefreshRequested = false;
                    }

                    RaisePropertyChanged("IsBackupSetRefreshRequested");
                }
            }
        }

        public bool IsVersionRestore
        {
            get { return isVersionRestore; }
            set
            {
                if (isVersionRestore != value)
                {
                    isVersionRestore = value;
                    RaisePropertyChanged("IsVersionRestore");
                }
            }
        }

        /// <summary>
        /// No change check, so every assignment, including a repeat of the same value, runs
        /// WaterMarkVisibilityEvent. Subscribers read the new value back from the getter.
        /// </summary>
        public bool IsRestoreWaterMarkVisible
        {
            get { return isRestoreWaterMarkVisible; }
            set
            {
                isRestoreWaterMarkVisible = value;
                WaterMarkVisibilityEvent?.Invoke();
            }
        }

        public bool IsRestoreLocationCanChange
        {
            get { return isRestoreLocationCanChange; }
            set
            {
                if (isRestoreLocationCanChange != value)
                {
                    isRestoreLocationCanChange = value;
                    RaisePropertyChanged("IsRestoreLocationCanChange");
                }
            }
        }

        /// <summary>
        /// Stores the value only. No event or PropertyChanged is raised, so bindings are not told
        /// when it changes.
        /// </summary>
        public bool IsRestoreOnlineChecked
        {
            get { return isRestoreOnlineChecked; }
            set
            {
                if (isRestoreOnlineChecked != value)
                {
                    isRestoreOnlineChecked = value;
                }
            }
        }

        public bool IsServerRestoreinProgress { get; set; } = false;

        public string ServerRestoreMessage { get; set; }

        public bool IsRestoreDeleteInProgress { get; set; } = false;  // Condition to check whether delete is in progress

        /// <summary>
        /// Fires BackupUserChanged on every true assignment, even a repeated one. Setting false
        /// only updates the field and bindings.
        /// </summary>
        public bool IsBackupUserChanged
        {
            get { return isBackupUserChanged; }
            set
            {
                isBackupUserChanged = value;
                if (value)
                {
                    BackupUserChanged?.Invoke();
                }

                RaisePropertyChanged("IsBackupUserChanged");
            }
        }

        /// <summary>
        /// Fires IsViewLogClickRaised on each true assignment without a change check, so every
        /// click counts.
        /// </summary>
        public bool IsViewLogClicked
        {
            get { return isViewLogClicked; }
            set
            {
                isViewLogClicked = value;
                if (value)
                {
                    IsViewLogClickRaised?.Invoke();
                }

                RaisePropertyChanged("IsViewLogClicked");
            }
        }

        /// <summary>
        /// Fires its event on each real change in either direction, so handlers must read the
        /// getter to know whether it became true or false.
        /// </summary>
        public bool IsLastSelectBackupClicked
        {
            get { return isLastSelectBackupClicked; }
            set
            {
                if (isLastSelectBackupClicked != value)
                {
                    isLastSelectBackupClicked = value;
                    IsLastSelectBackupClickRaised?.Invoke();
                    RaisePropertyChanged("IsLastSelectBackupClicked");
                }
            }
        }

        /// <summary>
        /// Each true assignment runs IsActivityLogUpdateRequestRaised, so repeated requests each
        /// reach the activity log subscribers.
        /// </summary>
        public bool IsActivityLogUpdateRequested
        {
            get { return isActivityLogUpdateRequested; }
            set
            {
                isActivityLogUpdateRequested = value;
                if (value)
                {
                    IsActivityLogUpdateRequestRaised?.Invoke();
                }

                RaisePropertyChanged("IsActivityLogUpdateRequested");
            }
        }

        private bool isDisconnected;

        /// <summary>
        /// A true assignment calls LogoutUser with isDeleted left at its default of false.
        /// IsDashBoardDelete uses the same event but passes true.
        /// </summary>
        public bool IsDisconnect
        {
            get { return isDisconnected; }
            set
            {
                isDisconnected = value;
                if (value)
                {
                    LogoutUser?.Invoke();
                }

                RaisePropertyChanged("IsDisconnected");
            }
        }

        private bool isDashBoardDelete;
        /// <summary>
        /// Calls LogoutUser with true, letting logout handlers tell a deletion from a plain
        /// disconnect.
        /// </summary>
        public bool IsDashBoardDelete
        {
            get { return isDashBoardDelete; }
            set
            {
                isDashBoardDelete = value;
                if (value)
                {
                    LogoutUser?.Invoke(value);
                }
                RaisePropertyChanged("IsDashBoardDelete");
            }
        }
        public delegate void IsViewLogClick();
        public event IsViewLogClick IsViewLogClickRaised;
        public delegate void IsLastSelectBackupClick();
        public event IsLastSelectBackupClick IsLastSelectBackupClickRaised;

        public delegate void IsActivityLogUpdateRequestedHandler();
        public event IsActivityLogUpdateRequestedHandler IsActivityLogUpdateRequestRaised;
        /// <summary>
        /// On selection it sends RestoreTabSelectedStatusReceived with the current online-restore
        /// visibility. On any change it updates the tab-level progress indicator and then handles a
        /// pending backup-location update.
        /// </summary>
        public bool IsRestoreTabSelected
        {
            get { return isRestoreTabSelected; }
            set
            {
                if (isRestoreTabSelected != value)
                {
                    isRestoreTabSelected = value;
                    if (value)
                    {
                        RestoreTabSelectedStatusReceived?.Invoke(IsOnlineRestoreVisible, true);
                    }

                    // The progress shows in the tab only while restore runs and the restore tab is
                    // not selected. For example, leaving the tab during a restore passes true, and
                    // selecting it passes false because the full progress view is visible there.
                    ShowRestoreProgressInTab?.Invoke((!value) && IsRestoreInProgress);
                    RaisePropertyChanged("IsRestoreTabSelected");
                    // This runs on selection and on deselection, so a backup location updated
                    // elsewhere triggers one RestoreTabOnFocus at the next restore-tab change and
                    // is then cleared.
                    if (IsBackupLocationUpdated)
                    {
                        RestoreTabOnFocus?.Invoke();
                        IsBackupLocationUpdated = false;
                    }
                }
            }
        }

        public bool IsBackupLocationUpdated
        {
            get { return isBackupLocationUpdated; }
            set
            {
                isBackupLocationUpdated = value;
            }
        }

        /// <summary>
        /// Never stores true: each true assignment sends the restore-tab status once and the field
        /// stays false. The getter therefore always returns false, and the property works only as a
        /// trigger.
        /// </summary>
        public bool IsRemoteManageTriggered
        {
            get { return isRemoteManageTriggered; }
            set
            {
                if (value)
                {
                    RestoreTabSelectedStatusReceived?.Invoke(IsOnlineRestoreVisible, true);
                    isRemoteManageTriggered = false;
                }

                RaisePropertyChanged("IsRemoteManageTriggered");
            }
        }

        /// <summary>
        /// On selection it first sends OnlineOrLocalStatusReceived with IsOnlineBackupSet so
        /// subscribers switch to the right backup type, then raises BackupTabOnFocus.
        /// </summary>
        public bool IsBackupTabSelected
        {
            get { return isBackupTabSelected; }
            set
            {
                if (isBackupTabSelected != value)
                {
                    isBackupTabSelected = value;
                    if (value)
                    {
                        OnlineOrLocalStatusReceived?.Invoke(IsOnlineBackupSet);
                        BackupTabOnFocus?.Invoke();
                    }

                    RaisePropertyChanged("IsBackupTabSelected");
                }
            }
        }

        /// <summary>
        /// Sync settings are loaded each time the sync tab becomes selected. Deselection only
        /// notifies bindings.
        /// </summary>
        public bool IsSyncTabSelected
        {
            get { return isSyncTabSelected; }
            set
            {
                if (isSyncTabSelected != value)
                {
                    isSyncTabSelected = value;
                    if (value)
                    {
                        LoadSyncSettings?.Invoke();
                    }

                    RaisePropertyChanged("IsSyncTabSelected");
                }
            }
        }

        /// <summary>
        /// PropertyChanged is raised only when the flag turns true. Clearing it, as
        /// SetSchedulerVisibility does, updates the field silently.
        /// </summary>
        public bool IsStaySchedulerTabSelected
        {
            get { return isStaySchedulerTabSelected; }
            set
            {
                if (isStaySchedulerTabSelected != value)
                {
                    isStaySchedulerTabSelected = value;
                    if (value)
                    {
                        RaisePropertyChanged("IsStaySchedulerTabSelected");
                    }
                }
            }
        }

        public delegate void PostLogoutHandler();

        public event PostLogoutHandler PostLogoutevent;

        public delegate void RefreshSchedulerHandler(bool isCompletePageRefresh);

        public event RefreshSchedulerHandler RefreshScheduler;

        public delegate void CancelGsigninHandler(bool IsCancelClicked);

        public event CancelGsigninHandler CancelThirdPartysignin;

        public delegate void CancelSSOsigninHandler(bool IsCancelClicked);

        public event CancelSSOsigninHandler CancelSSOsignin;

        public event LoginErrorHandler LoginErrorMessageReceived;

        public delegate void LoginErrorHandler(string errorMessage, string username);

        public event LogoutUserHandler LogoutUser;

        public delegate void LogoutUserHandler(bool isDeleted = false);

        public event SyncShortcutHandler SyncShortcut;

        public delegate void SyncShortcutHandler(bool isCreate);

        public event StopSyncHandler StopSync;

        public delegate void StopSyncHandler();

        public event UpdateUserQuotaAfterEnableSyncHandler UpdateSyncQuota;

        public delegate void UpdateUserQuotaAfterEnableSyncHandler();

        public event UpdateBackupProgressHandler UpdateBackupProgress;

        public event UpdateRestoreProgressHandler UpdateRestoreProgress;

        public delegate void UpdateBackupProgressHandler(double progressValue);

        public delegate void UpdateRestoreProgressHandler(double progressValue);

        public delegate void UpdateSchedulerForFirstLoginHandler();

        public delegate void CreateDefaultBackupsetForFirstLoginHandler();

        public event UpdateSchedulerForFirstLoginHandler UpdateSchedulerForFirstLogin;
        public event UpdateSchedulerForFirstLoginHandler CreateDefaultBackupsetForFirstLogin;

        public delegate void UpdateSchedulerLockHandler(string userName);

        public event UpdateSchedulerLockHandler UpdateLockScheduler;

        public delegate void UpdateBackButtonVisibilityHandler(bool val);
        public event UpdateBackButtonVisibilityHandler UpdateSchedulerBackButtonVisibility;

        public event StopBackupHandler StopBackup;

        public delegate void StopBackupHandler(bool value, string prevUser = "");
        public delegate void BackupContentLockedHandler();
        public event BackupContentLockedHandler BackupContentLocked;
        public delegate void SettingsLockHandler();
        public event SettingsLockHandler UpdateSettingsLock;

        public event StopRestoreHandler StopRestore;

        public delegate void StopRestoreHandler(object o);

        public event ShowSavedMessageHandler ShowSavedMessage;

        public delegate void ShowSavedMessageHandler();

        public event EditDesktopLocationHandler EditDesktopLocation;

        public delegate void EditDesktopLocationHandler(bool isReadOnly);

        public event BackupStatusChangedHandler BackupStatusChanged;

        public event RestoreStatusChangedHandler RestoreStatusChanged;

        public delegate void BackupStatusChangedHandler(bool isBackupRunning);
        public delegate void IsFromRefreshSettingsHandler(bool value);
        public event IsFromRefreshSettingsHandler IsFromRefreshSettings;


        public delegate void RestoreStatusChangedHandler(bool isRestoreRunning);

        public delegate void LanguageChangedHandler();
        public event LanguageChangedHandler ApplicationLanguageChanged;

        public delegate void FlowDirectionChangedHandler();
        public event FlowDirectionChangedHandler FlowDirectionChanged;

        public delegate void BackUpVisualCueVisibilityHandler(bool isBackUpVisualQueVisible, bool isVisualCueVisibleFromAdoptPC);

        public event BackUpVisualCueVisibilityHandler BackUpVisualCueVisibilityEvent;

        public delegate void RestoreVisualCueVisibilityHandler(bool isRestoreVisualQueVisible);

        public event RestoreVisualCueVisibilityHandler RestoreVisualCueVisibilityEvent;

        public delegate void SchedulerTabSelectionHandler(bool isSchedulerTabSelected);

        public event SchedulerTabSelectionHandler SchedulerTabSelectionEvent;

        public delegate void LocalRestoreOptionsVisibilityHandler(bool isLocalRestoreOptionsVisible);

        public event LocalRestoreOptionsVisibilityHandler LocalRestoreOptionsVisibilityHandlerEvent;

        public delegate void DesktopAccessBlockedHandler();

        public event DesktopAccessBlockedHandler DesktopAccessBlockedEvent;

        public delegate void FocusSchedulerEmailEventHandler();

        public event FocusSchedulerEmailEventHandler FocusSchedulerEmailEvent;

        public delegate void DiskImageStopEventHandler();

        public event DiskImageStopEventHandler DiskImageStopEvent;

        public delegate void GetFolderSizeLoadedEventHandler();

        public event GetFolderSizeLoadedEventHandler GetFolderSizeLoadedEvent;

        public event GoToPreviousFromSettings GoToPreviousFromSettingsEvent;

        public event LoadLogsHandler LoadLogs;

        public event LoadSettingsHandler LoadSettings;

        public event LoadArchiveCleanupWindowHandler LoadArchiveCleanupWindow;

        public event UnLoadSettingsHandler UnLoadSettings;

        public event BackupRestartHandler BackupRestartEvent;
        public delegate void GoToPreviousFromSettings();
        public delegate void LoadLogsHandler();
        
        public delegate void LoadArchiveCleanupWindowHandler(List<string> selectedBackupsetFiles);

        public delegate void LoadSettingsHandler();

        public delegate void UnLoadSettingsHandler();
        public delegate void BackupRestartHandler();
        
        #region LoginProperty
        /// <summary>
        /// Each true assignment runs PrivateKeyAuthenticationRequired, even if the flag was already
        /// true.
        /// </summary>
        public bool IsPrivateKeyAuthenticationFailed
        {
            get => isPrivateKeyAuthenticationFailed;
            set
            {
                isPrivateKeyAuthenticationFailed = value;
                if (value)
                {
                    PrivateKeyAuthenticationRequired?.Invoke();
                }

                RaisePropertyChanged("IsPrivateKeyAuthenticationFailed");
            }
        }
        /// <summary>
        /// A change to null or an empty string is stored and sent to bindings, but
        /// OnlineRestoreRootNodeReceived runs only for a non-empty node name.
        /// </summary>
        public string RestoreOnlineRootNode
        {
            get => restoreOnlineRootNode;
            set
            {
                if (restoreOnlineRootNode != value)
                {
                    restoreOnlineRootNode = value;
                    if (!string.IsNullOrEmpty(restoreOnlineRootNode))
                    {
                        OnlineRestoreRootNodeReceived?.Invoke(value);
                    }

                    RaisePropertyChanged("RestoreOnlineRootNode");
                }
            }
        }
        #endregion
        /// <summary>
        /// Must be set to the UI thread's context before HandleServiceStop runs, because that
        /// method posts the service-stop popup through it.
        /// </summary>
        private SynchronizationContext mainThread;

        public SynchronizationContext MainThread
        {
            get { return mainThread; }
            set { mainThread = value; }
        }

        private ComboBoxItemDeviceID selectedDeviceInRestore = null;

        public ComboBoxItemDeviceID SelectedDeviceInRestore
        {
            get { return selectedDeviceInRestore; }
            set { selectedDeviceInRestore = value; }
        }

        private bool isTreeLoading;

        /// <summary>
        /// Raises PropertyChanged only on a real change. The wait method below reads this flag.
        /// </summary>
        public bool IsTreeLoading
        {
            get { return isTreeLoading; }
            set
            {
                if (isTreeLoading != value)
                {
                    isTreeLoading = value;
                    RaisePropertyChanged("IsTreeLoading");
                }
            }
        }

        public void wait()
        {
            while (IsTreeLoading)
            {

            }
        }


        #region Version

        private bool isVersionUIVisible;

        /// <summary>
        /// No change check: each true assignment raises PreviousVersionViewOpened and each false
        /// raises PreviousVersionViewClosed, even when the value is repeated.
        /// </summary>
        public bool IsVersionUIVisible
        {
            get { return isVersionUIVisible; }
            set
            {
                isVersionUIVisible = value;

                if (value)
                {
                    PreviousVersionViewOpened?.Invoke();
                }
                else
                {
                    PreviousVersionViewClosed?.Invoke();
                }


                RaisePropertyChanged("IsVersionUIVisible");
            }
        }

        #endregion

        public AuthListType authlistType;
        #region Snapshot

        private bool isSnapshotViewVisible;

        /// <summary>
        /// Same pattern as IsVersionUIVisible: every assignment raises either the opened or the
        /// closed snapshot event, whatever the previous value was.
        /// </summary>
        public bool IsSnapshotViewVisible
        {
            get { return isSnapshotViewVisible; }
            set
            {
                isSnapshotViewVisible = value;


                if (value)
                {
                    SnapShotViewOpened?.Invoke();
                }
                else
                {
                    SnapShotViewClosed?.Invoke();
                }


                RaisePropertyChanged("IsSnapshotViewVisible");
            }
        }

        #endregion

        #region Trash

        public bool IsTrashVisible
        {
            get { return isTrashVisible; }
            set
            {
                isTrashVisible = value;

                TrashViewOpened?.Invoke();

                RaisePropertyChanged("IsTrashVisibile");
            }
        }

        #endregion

        #region Search

        public string SearchPath { get; set; } = string.Empty;

        /// <summary>
        /// Null or empty input is ignored entirely, so this setter cannot clear the stored text. A
        /// non-empty value enables the restore tab, forces RestoreTabStatus to true, chooses a
        /// search type and broadcasts the search.
        /// </summary>
        public string SearchText
        {
            get
            {
                return searchText;
            }

            set
            {
                // isOnline is always true here, so SearchTextReceived subscribers always get true
                // for IsItOnline.
                if (!string.IsNullOrEmpty(value))
                {
                    searchText = value;
                    var isOnline = true;
                    var searchType = SearchType.Account;
                    EnableRestoreTab?.Invoke();
                    RestoreTabStatus = isOnline;
                    // Only a search started from the restore tab follows its visible view. The
                    // checks run in order online, local, express and the last visible one wins, so
                    // with both the local and express views visible the type is Express. With none
                    // visible it stays Account.
                    if (PrevSelectedTabBeforeSearch == ShellViewModel.SelectedTab.RestoreTab)
                    {
                        if (RestoreViewModelService.Instance.RestoreVM.IsRestoreOnlineVisible)
                        {
                            searchType = SearchType.Account;
                        }
                        if (RestoreViewModelService.Instance.RestoreVM.IsRestoreLocalVisible)
                        {
                            searchType = SearchType.Local;
                        }
                        if (RestoreViewModelService.Instance.RestoreVM.IsExpressRestoreVisible)
                        {
                            searchType = SearchType.Express;
                        }
                    }
                    else
                    {
                        searchType = SearchType.Account;
                    }

                    // Subscribers get the text, the path last set through SearchPath (empty unless
                    // ContextMenuSearch supplied one) and the chosen type. The shell keyword is
                    // updated after them.
                    SearchTextReceived?.Invoke(value, isOnline, SearchPath, searchType);
                    ShellViewModel.Instance(null).SearchKeyWord = value;
                    RaisePropertyChanged("SearchText");
                }
            }
        }

        /// <summary>
        /// Hiding search asks subscribers to reset their search text, always passing true. Showing
        /// it only updates bindings.
        /// </summary>
        public bool IsSearchVisible
        {
            get { return isSearchVisible; }
            set
            {
                isSearchVisible = value;

                if (!isSearchVisible)
                {
                    ResetSearchText?.Invoke(true);
                }

                RaisePropertyChanged("IsSearchVisible");
            }
        }

        public bool RestoreTabStatus
        {
            get { return restoreTabStatus; }
            set
            {
                if (IsOnlineRestoreVisible != value)
                {
                    restoreTabStatus = value;
                    RestoreTypeUpdated?.Invoke(value);
                    RaisePropertyChanged("RestoreTabStatus");
                }
            }
        }

        #endregion

        /// <summary>
        /// The value is stored only on a change, but PropertyChanged is raised on every assignment.
        /// </summary>
        public bool IsSchedulerVisible
        {
            get { return isSchedulerVisible; }
            set
            {
                if (isSchedulerVisible != value)
                {
                    isSchedulerVisible = value;
                }

                RaisePropertyChanged("IsSchedulerVisible");
            }
        }

        /// <summary>
        /// Like IsSchedulerVisible, bindings are notified even when the value did not change.
        /// </summary>
        public bool IsBackupPauseClicked
        {
            get { return isBackupPauseClicked; }
            set
            {
                if (isBackupPauseClicked != value)
                {
                    isBackupPauseClicked = value;
                }

                RaisePropertyChanged("IsBackupPauseClicked");
            }
        }

        /// <summary>
        /// SetRestoreVisibility drives this flag and resets it to false right after notifying.
        /// </summary>
        public bool IsRestoreVisible
        {
            get { return isRestoreVisible; }
            set
            {
                if (isRestoreVisible != value)
                {
                    isRestoreVisible = value;
                }

                RaisePropertyChanged("IsRestoreVisible");
            }
        }

        #region BackupProgressVariables

        /// <summary>
        /// No change check, so each progress update, even a repeated value, reaches
        /// UpdateBackupProgress subscribers and bindings.
        /// </summary>
        public double BackupProgressValue

        {
            get => backupProgressValue;
            set
            {
                backupProgressValue = value;
                UpdateBackupProgress?.Invoke(backupProgressValue);
                RaisePropertyChanged("BackupProgressValue");
            }
        }

        #endregion

        /// <summary>
        /// NotifyBackupProgress runs on each real change in either direction, before bindings are
        /// told.
        /// </summary>
        public bool IsBackupProgressVisible
        {
            get => isBackupProgressVisible;
            set
            {
                if (isBackupProgressVisible != value)
                {
                    isBackupProgressVisible = value;
                    NotifyBackupProgress?.Invoke();

                    RaisePropertyChanged("IsBackupProgressVisible");
                }
            }
        }

        #region RestoreProgressVariables

        /// <summary>
        /// Like BackupProgressValue, every assignment is forwarded to UpdateRestoreProgress
        /// subscribers without a change check.
        /// </summary>
        public double RestoreProgressValue
        {
            get => restoreProgressValue;
            set
            {
                restoreProgressValue = value;
                UpdateRestoreProgress?.Invoke(restoreProgressValue);
                RaisePropertyChanged("RestoreProgressValue");
            }
        }

        #endregion

        public bool IsVisualCueVisibleFromAdoptPC { get; set; } = false;

        /// <summary>
        /// Logs are reloaded each time the activity log tab becomes selected.
        /// </summary>
        public bool IsActivityLogTabSelected
        {
            get { return isActivityLogTabSelected; }
            set
            {
                if (isActivityLogTabSelected != value)
                {
                    isActivityLogTabSelected = value;
                    if (value)
                    {
                        LoadLogs?.Invoke();
                    }

                    RaisePropertyChanged("IsActivityLogTabSelected");
                }
            }
        }

        /// <summary>
        /// The excluded-item lists are refreshed first so that LoadSettings handlers read the
        /// current lists.
        /// </summary>
        public void RefreshSettings()
        {
           GarviNix.MFTEnumeration.ExcludedItems.Instance.RefreshExcludedItemsLists();
            LoadSettings?.Invoke();
        }

        /// <summary>
        /// Loads settings on selection and unloads them on deselection. UnLoadSettings is also how
        /// CheckForSaveChanges closes the settings tab.
        /// </summary>
        public bool IsSettingsTabSelected
        {
            get { return isSettingsTabSelected; }
            set
            {
                if (isSettingsTabSelected != value)
                {
                    isSettingsTabSelected = value;
                    if (value)
                    {
                        LoadSettings?.Invoke();
                    }
                    else
                    {
                        UnLoadSettings?.Invoke();
                    }

                    RaisePropertyChanged("IsSettingsTabSelected");
                }
            }
        }
        /// <summary>
        /// Write-only trigger: assigning true reloads sync settings only if the sync tab is
        /// currently selected. Any other assignment does nothing.
        /// </summary>
        public bool RefreshSyncTab_IfSyncTabIsSelected
        {
            set
            {
                if (IsSyncTabSelected && value)
                {
                    LoadSyncSettings?.Invoke();
                }
            }
        }

        /// <summary>
        /// Write-only trigger. Assigning true calls CheckForSaveChanges, which assigns false back,
        /// and that false assignment does nothing.
        /// </summary>
        public bool IsAllTabsUnSelected
        {
            set
            {
                if (value)
                {
                    CheckForSaveChanges();
                }
            }
        }

        /// <summary>
        /// OnlineOrLocalStatusReceived is shared with IsOnlineRestoreVisible, so subscribers cannot
        /// tell from the event alone which of the two flags changed.
        /// </summary>
        public bool IsOnlineBackupSet
        {
            get { return isOnlineBackupSet; }
            set
            {
                if (isOnlineBackupSet != value)
                {
                    isOnlineBackupSet = value;
                    OnlineOrLocalStatusReceived?.Invoke(value);
                    RaisePropertyChanged("IsOnlineBackupSet");
                }
            }
        }

        public bool IsLocalBackupSet
        {
            get { return isLocalBackupSet; }
            set
            {
                if (isLocalBackupSet != value)
                {
                    isLocalBackupSet = value;
                    RaisePropertyChanged("IsLocalBackupSet");
                }
            }
        }

        public bool IsExpressBackupSet
        {
            get { return isExpressBackupSet; }
            set
            {
                if (isExpressBackupSet != value)
                {
                    isExpressBackupSet = value;
                    RaisePropertyChanged("IsExpressBackupSet");
                }
            }
        }

        /// <summary>
        /// Raises the same OnlineOrLocalStatusReceived event as IsOnlineBackupSet, passing the new
        /// visibility.
        /// </summary>
        public bool IsOnlineRestoreVisible
        {
            get { return isOnlineRestoreVisible; }
            set
            {
                if (isOnlineRestoreVisible != value)
                {
                    isOnlineRestoreVisible = value;
                    OnlineOrLocalStatusReceived?.Invoke(value);
                    RaisePropertyChanged("IsOnlineRestoreVisible");
                }
            }
        }

        public bool IsBackUpInitialized { get; set; } = false;

        /// <summary>
        /// Write-only: any assignment, true or false, raises ShowLoginScreen.
        /// </summary>
        public bool LoginScreenVisible
        {
            set
            {
                ShowLoginScreen?.Invoke();
            }
        }

        /// <summary>
        /// LoginStatusReceived runs only when the login state actually flips, so repeated logins
        /// with the same status are ignored.
        /// </summary>
        public bool LoginStatus
        {
            get { return loginStatus; }
            set
            {
                if (loginStatus != value)
                {
                    loginStatus = value;
                    LoginStatusReceived?.Invoke(value);
                    RaisePropertyChanged("LoginStatus");
                }
            }
        }

        private bool isSettingsLaunchedFromTray;

        public bool IsSettingsLaunchedFromTray
        {
            get { return isSettingsLaunchedFromTray; }
            set
            {
                if (isSettingsLaunchedFromTray != value)
                {
                    isSettingsLaunchedFromTray = value;
                    RaisePropertyChanged("IsSettingsLaunchedFromTray");
                }
            }
        }

        private bool isSchedulerLaunchedFromTray;

        public bool IsSchedulerLaunchedFromTray
        {
            get { return isSchedulerLaunchedFromTray; }
            set
            {
                if (isSchedulerLaunchedFromTray != value)
                {
                    isSchedulerLaunchedFromTray = value;
                    RaisePropertyChanged("IsSchedulerLaunchedFromTray");
                }
            }
        }

        private string activityLogsSelectedBackupsetName;

        public string ActivityLogsSelectedBackupsetName
        {
            get { return activityLogsSelectedBackupsetName; }
            set
            {
                activityLogsSelectedBackupsetName = value;
                // The property name raised here is the one subscribers receive for this change.
                RaisePropertyChanged("IsSchedulerLaunchedFromTray");
            }
        }

        private bool IsFromBackupTab;

        /// <summary>
        /// Does nothing when the scheduler is already in the requested state. Otherwise it clears
        /// the stay-on-scheduler flag, stores the visibility and backup set, notifies subscribers,
        /// and remembers whether the scheduler was opened from the backup tab.
        /// </summary>
        public void SetSchedulerVisibility(bool status, string backupSetName = "", bool isFromBackupTab = false)
        {
            if (IsSchedulerVisible != status)
            {
                IsStaySchedulerTabSelected = false;
                IsSchedulerVisible = status;
                ScheduledBackupSet = backupSetName;
                SchedulerVisibleStatusReceived?.Invoke(status, backupSetName);
                IsFromBackupTab = isFromBackupTab;
                // The scheduler's back button is shown only when it was not opened from the backup
                // tab. For example, isFromBackupTab = true passes false and hides it.
                // GoToPreviousTab later reads the same stored flag.
                UpdateSchedulerBackButtonVisibilitySettings(!IsFromBackupTab);
            }
        }

        /// <summary>
        /// Works as a pulse. Because IsRestoreVisible is reset to false after notifying, only a
        /// call with true passes the change check: a true call fires once, and a later false call
        /// is ignored because the flag is already false.
        /// </summary>
        public void SetRestoreVisibility(bool status)
        {
            if (IsRestoreVisible != status)
            {
                IsRestoreVisible = status;
                RestoreVisibleStatusReceived?.Invoke(status);
                // Resetting here lets the next SetRestoreVisibility(true) fire again.
                IsRestoreVisible = false;
            }
        }

        public void SetLogoutErrorMessage(string errorMessage, string username)
        {
            LoginErrorMessageReceived?.Invoke(errorMessage, username);
        }

        public void RaiseStopSync()
        {
            StopSync?.Invoke();
        }

        public void RaiseStopBackup(bool value, string prevUser = "")
        {
            StopBackup?.Invoke(value, prevUser);
        }

        public void RaiseScheduleForFirstLogin()
        {
            UpdateSchedulerForFirstLogin?.Invoke();
        }

        public void RaiseDefaultBackupsetCreation()
        {
            CreateDefaultBackupsetForFirstLogin?.Invoke();
        }

        public void RaiseRefreshSchedule(bool isCompletePageRefresh)
        {
            RefreshScheduler?.Invoke(isCompletePageRefresh);
        }

        public void RaiseDiskImageStopEvent()
        {
            DiskImageStopEvent?.Invoke();
        }

        public void RaiseUpdateSyncQuota()
        {
            UpdateSyncQuota?.Invoke();
        }

        public void RaiseSavedMessage()
        {
            ShowSavedMessage?.Invoke();
        }

        public void RaiseStopRestore()
        {
            StopRestore?.Invoke(null);
        }

        public void RaiseEditableDesktopLocation(bool isReadOnly)
        {
            EditDesktopLocation?.Invoke(isReadOnly);
        }



        public void RaiseBackupStatusChanged(bool isBackupRunning)
        {
            BackupStatusChanged?.Invoke(isBackupRunning);
        }

        public void RaiseRestoreStatusChanged(bool isRestoreRunning)
        {
            RestoreStatusChanged?.Invoke(isRestoreRunning);
        }

        public void Logoutcompleted()
        {
            PostLogoutevent?.Invoke();
        }

        /// <summary>
        /// Runs the scheduler, backup-content and settings lock events in that order, so all three
        /// views lock for the same remote-managing user.
        /// </summary>
        public void UpdateRemoteManageLockSettings(string username)
        {
            UpdateLockScheduler?.Invoke(username);
            BackupContentLocked?.Invoke();
            UpdateSettingsLock?.Invoke();
        }

        public void GetFolderSizeLoaded()
        {
            GetFolderSizeLoadedEvent?.Invoke();
        }

        public void UpdateSchedulerBackButtonVisibilitySettings(bool val)
        {
            UpdateSchedulerBackButtonVisibility?.Invoke(val);
        }

        /// <summary>
        /// Parses with the current culture and reformats with format, "g" by default (short date
        /// and short time). If parsing fails, including null input, the error is logged and the
        /// original string is returned unchanged, so callers always get something displayable.
        /// </summary>
        public string ConvertAndGetDateTime(string dateTime, string format = "g")
        {
            string newdateTime = string.Empty;
            try
            {
                newdateTime = DateTime.Parse(dateTime).ToString(format, CultureInfo.CurrentCulture);
            }
            catch (Exception exception)
            {
                ObjUtil.Write_UITrace("error in ConvertAndGetDateTime " + exception.Message);
                return dateTime;
            }

            return newdateTime;
        }

        /// <summary>
        /// Only a scheduler opened from the backup tab, as recorded by SetSchedulerVisibility,
        /// sends subscribers back there. Otherwise the call is ignored.
        /// </summary>
        public void GoToPreviousTab(string backupSetName)
        {
            if (IsFromBackupTab)
            {
                GoToPreviousTabEventReceived?.Invoke(backupSetName);
            }
        }

        public void LaunchSelectedArchiveCleanup(List<string> selectedBackupsetItems)
        {
            LoadArchiveCleanupWindow?.Invoke(selectedBackupsetItems);
        }

        private bool isBackupStopped;


        /// <summary>
        /// When a restore finishes while the restore tab is selected, both progress handlers get
        /// false before bindings and RestoreStatusChanged subscribers are told. A restore that
        /// starts, or ends on another tab, skips those handlers.
        /// </summary>
        public bool IsRestoreInProgress
        {
            get => isRestoreInProgress;
            set
            {
                if (isRestoreInProgress != value)
                {
                    isRestoreInProgress = value;
                    if (IsRestoreTabSelected && !value)
                    {
                        SetRestoreProgress?.Invoke(value);
                        ShowRestoreProgressInTab?.Invoke(isRestoreInProgress);
                    }

                    RaisePropertyChanged("IsRestoreInProgress");
                    // RestoreStatusChanged runs on every real change, start or end, after the
                    // property change.
                    RaiseRestoreStatusChanged(value);
                }
            }
        }

        public event ShowRestoreProgressInTabHandler ShowRestoreProgressInTab;

        public delegate void ShowRestoreProgressInTabHandler(bool showRestoreProgress);

        public event IsRestoreStarted SetRestoreProgress;

        public delegate void IsRestoreStarted(bool IsRestoreStarted);

        private bool isRestoreStopped;
        private bool _isHyperVStreamingBackup;
        private bool isRemoteManageRestore;

        /// <summary>
        /// No change check. The restore progress grid is hidden whenever the flag is true. Setting
        /// true also sends -1 to UpdateRestoreProgress subscribers without storing it in
        /// RestoreProgressValue or raising its PropertyChanged.
        /// </summary>
        public bool IsRestoreStopped
        {
            get { return isRestoreStopped; }
            set
            {
                isRestoreStopped = value;
                RestoreViewModelService.Instance.RestoreVM.IsProgressGridVisible = !value;
                if (value)
                {
                    UpdateRestoreProgress?.Invoke(-1);
                }
            }
        }

        private AuthListType restoreInProgressType;
        private bool isRestoreInProgress;
        private bool isSchedulerChanged;
        public delegate void UpdateWarningMessageVisibilityHandler();
        public event UpdateWarningMessageVisibilityHandler UpdateWarningMessageVisibility;

        public AuthListType RestoreInProgressType
        {
            get
            {
                return restoreInProgressType;
            }
            set
            {
                restoreInProgressType = value;
            }
        }

        /// <summary>
        /// Each true assignment runs SchedulerChanged, and bindings are notified on every
        /// assignment.
        /// </summary>
        public bool IsSchedulerChanged
        {
            get
            {
                return isSchedulerChanged;
            }

            set
            {
                isSchedulerChanged = value;
                if (value)
                {
                    SchedulerChanged?.Invoke();
                }
                RaisePropertyChanged("IsSchedulerChanged");
            }
        }

        public delegate void SchedulerChangedHandler();

        public event SchedulerChangedHandler SchedulerChanged;

        private bool isMultiUserMessageVisible = false;

        public bool IsMultiUserMessageVisible
        {
            get
            {
                return isMultiUserMessageVisible;
            }
            set
            {
                isMultiUserMessageVisible = value;
            }
        }

        private string currentBackupSet = ViewModelUtility.DefaultBackupSetName;

        /// <summary>
        /// Starts as the default backup set name. Every assignment, even of the same name, raises
        /// BackupsetChanged, and no PropertyChanged is raised.
        /// </summary>
        public string CurrentBackupSet
        {
            get
            {
                return currentBackupSet;
            }

            set
            {
                currentBackupSet = value;
                BackupsetChanged?.Invoke();
            }
        }

        private bool isUpgradeRequired;

        /// <summary>
        /// Each true assignment runs UpgradeAccount, even if the flag was already true.
        /// </summary>
        public bool IsUpgradeRequired
        {
            get
            {
                return isUpgradeRequired;
            }

            set
            {
                isUpgradeRequired = value;
                if (value)
                {
                    UpgradeAccount?.Invoke();
                }
                RaisePropertyChanged("IsUpgradeRequired");
            }
        }

        /// <summary>
        /// A true assignment forwards true to CancelThirdPartysignin subscribers. False is stored
        /// and sent to bindings only.
        /// </summary>
        public bool IsCancelThirdPartySignin
        {
            get
            {
                return isCancelThirdPartySignin;
            }

            set
            {
                isCancelThirdPartySignin = value;
                if (value)
                {
                    CancelThirdPartysignin?.Invoke(isCancelThirdPartySignin);
                }
                RaisePropertyChanged("IsCancelThirdPartySignin");
            }
        }
        public bool IsCancelSSOSignin
        {
            get
            {
                return isCancelSSOSignin;
            }

            set
            {
                isCancelSSOSignin = value;
                if (value)
                {
                    CancelSSOsignin?.Invoke(isCancelSSOSignin);
                }
                RaisePropertyChanged("IsCancelSSOSignin");
            }
        }

        private bool isCancelThirdPartySignin;

        private bool isCancelSSOSignin;

        private bool isCreateSyncShortcut;

        /// <summary>
        /// True asks SyncShortcut subscribers to create the shortcut. False only updates the field
        /// and bindings, so the event never carries false from here.
        /// </summary>
        public bool IsCreateSyncShortcut
        {
            get
            {
                return isCreateSyncShortcut;
            }

            set
            {
                isCreateSyncShortcut = value;
                if (value)
                {
                    SyncShortcut?.Invoke(isCreateSyncShortcut);
                }
                RaisePropertyChanged("IsCreateSyncShortcut");
            }
        }

        private bool isBackUpVisualCueVisible;
        private bool isRestoreVisualCueVisible;

        public long ArchiveCleanUpFilesCount;
        public bool IsVisualCueVisibilityAllowed;
        public bool bIsInstallation;

        /// <summary>
        /// First refreshes AutoCompSource from the logged-in user list when one is returned, then
        /// raises BackUpVisualCueVisibilityEvent for up to three separate cases. Because the field
        /// is stored before any check, the getter reflects the request even when no event runs.
        /// </summary>
        public bool IsBackUpVisualCueVisible
        {
            get
            {
                return isBackUpVisualCueVisible;
            }

            set
            {
                isBackUpVisualCueVisible = value;

                if (ReadWriteLoginDetails.GetLoggedInUserList() != null)
                {
                    AutoCompSource = ReadWriteLoginDetails.GetLoggedInUserList();
                }

                // Hiding always notifies. Showing notifies only when no users have logged in
                // before. For example, with two remembered users and value = true, no event is
                // raised here.
                if ((AutoCompSource.Count == 0 && value != false) || !value)
                {
                    BackUpVisualCueVisibilityEvent?.Invoke(value, false);
                }

                // An adopted PC shows the cue, flagged as coming from adoption, only when visual
                // cues are allowed. This is independent of the remembered-user count.
                if (IsVisualCueVisibleFromAdoptPC && value && IsVisualCueVisibilityAllowed)
                {
                    BackUpVisualCueVisibilityEvent?.Invoke(true, true);
                }

                // With the adopt flag set, hiding raises the (false, false) event a second time,
                // after the one raised above.
                if (IsVisualCueVisibleFromAdoptPC && !value)
                {
                    BackUpVisualCueVisibilityEvent?.Invoke(false, false);
                }
            }
        }

        /// <summary>
        /// Uses the same user-count rule as IsBackUpVisualCueVisible: hiding always notifies, and
        /// showing notifies only when the logged-in user list is empty.
        /// </summary>
        public bool IsRestoreVisualCueVisible
        {
            get
            {
                return isRestoreVisualCueVisible;
            }

            set
            {
                isRestoreVisualCueVisible = value;
                if (ReadWriteLoginDetails.GetLoggedInUserList() != null)
                {
                    AutoCompSource = ReadWriteLoginDetails.GetLoggedInUserList();
                }

                if ((AutoCompSource.Count == 0 && value != false) || !value)
                {
                    RestoreVisualCueVisibilityEvent?.Invoke(value);
                }
            }
        }

        /// <summary>
        /// Notifies SchedulerTabSelectionEvent on a real change. No PropertyChanged is raised.
        /// </summary>
        public bool IsSchedulerTabSelected
        {
            get
            {
                return isSchedulerTabSelected;
            }

            set
            {
                if (isSchedulerTabSelected != value)
                {
                    isSchedulerTabSelected = value;
                    SchedulerTabSelectionEvent?.Invoke(value);
                }
            }
        }

        public bool SchBackupIsRunning
        {
            get;
            set;
        }

        public string Bckuprunningforprofile
        {
            get;
            set;
        }

        public string Restrunningforprofile
        {
            get;
            set;
        }

        private string currentCulture;

        /// <summary>
        /// Each read calls ConfigureCurrentCulture, so every access re-reads the profile and may
        /// write a default language back to it.
        /// </summary>
        public string CurrentCulture
        {
            get
            {
                ConfigureCurrentCulture();
                return currentCulture;
            }

            private set { currentCulture = value; }
        }

        /// <summary>
        /// Reads the CurrentLanguage entry from the profile under AppPath + IBCOMMON. If the value
        /// is missing or not a supported culture, a fallback is picked from the Windows UI language
        /// and written back. Any exception leaves en-US.
        /// </summary>
        public void ConfigureCurrentCulture()
        {
            try
            {
                string sLanguageSelected = String.Empty;
                ObjUtil.ReadUserProfile((AppPath + IBCOMMON + @"\"), IBWINIDRIVEINI, ELMERAIDRIVE, "CurrentLanguage",
                    ref sLanguageSelected);
                ObjUtil.Write_UITrace($"CurrentLanguage from ini file, value: {sLanguageSelected}");
                currentCulture = sLanguageSelected;
                // A stored value counts as valid only if it is one of the SupportedCultures
                // values, that is a full culture name, not a two-letter key.
                if (String.IsNullOrEmpty(sLanguageSelected) || !LocalizationConstants.SupportedCultures.ContainsValue(sLanguageSelected))
                {
                    // The two-letter UI language is used as the key. For example, if the UI
                    // language's two-letter name is not a key of SupportedCultures, the result is
                    // en-US.
                    string langDetected = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                    if (LocalizationConstants.SupportedCultures.ContainsKey(langDetected))
                    {
                        sLanguageSelected = LocalizationConstants.SupportedCultures[langDetected];
                    }
                    else
                    {
                        sLanguageSelected = "en-US";
                    }
                    ObjUtil.Write_UITrace($"CurrentLanguage ini value empty, new language detected: {sLanguageSelected}");
                    // A failed write is only logged. The detected language is still used for this
                    // session and detection repeats on the next read.
                    if (!ObjUtil.WriteUserProfile((AppPath + IBCOMMON + @"\"), IBWINIDRIVEINI, ELMERAIDRIVE,
                            "CurrentLanguage", sLanguageSelected))
                    {
                        ObjUtil.Write_UITrace($"Failed to write CurrentLanguage to ini file, value: {sLanguageSelected}");
                    }
                    currentCulture = sLanguageSelected;
                }
            }
            catch
            {
                // Any failure while reading, detecting or writing falls back to en-US, so callers
                // never get a null culture from this path.
                currentCulture = "en-US";
            }
        }
        /// <summary>
        /// While a server restore runs the shell search box is disabled, and it is re-enabled when
        /// the restore stops. The message is kept for CheckServerRestoreProgress.
        /// </summary>
        public void ServerRestoreStartStopStatus(bool isRunning, string message = "")
        {
            IsServerRestoreinProgress = isRunning;

            ServerRestoreMessage = message;

            if (isRunning)
            {
                ShellViewModel.Instance(null).IsSearchTextBoxEnabled = false;
            }
            else
            {
                ShellViewModel.Instance(null).IsSearchTextBoxEnabled = true;
            }

        }

        /// <summary>
        /// Returns true and shows the stored message only when a server restore is running and a
        /// message was supplied. A running restore started with the default empty message returns
        /// false.
        /// </summary>
        public bool CheckServerRestoreProgress()
        {
            if (IsServerRestoreinProgress && !string.IsNullOrEmpty(ServerRestoreMessage))
            {
                BriveDorMessageBoxForm.Show(ServerRestoreMessage, PopupType.Information);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only acts while a restore-side delete is running: it writes the terminate file,
        /// refreshes the tree, re-enables restore options and marks the delete complete in the
        /// shared status.
        /// </summary>
        private void StopOperation()
        {
            if (IsRestoreDeleteInProgress)
            {
                // The file name includes the profile name with special characters stripped. The
                // value written is 3.
                RestoreViewModelService.Instance.WriteTerminateFile("delete_term_" + Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename) + ".txt", "3");
                RestoreViewModelService.Instance.RefreshTreeViewExecute();
                IsRestoreDeleteInProgress = false;
                RestoreViewModelService.Instance.RestoreVM.IsRestoreOptionEnabled = true;
                GetOperationStatus.IsDeleteComplete = true;
            }
        }

        /// <summary>
        /// Shows the service-stop warning on the UI thread. If MainThread was never set, or the
        /// popup throws, the exception is logged.
        /// </summary>
        public void HandleServiceStop()
        {
            try
            {
                // Send runs the delegate synchronously on the captured context, so this call
                // returns only after the popup code has run.
                MainThread.Send(x =>
                {
                    BriveDorMessageBoxForm.ShowServiceStopmessage(PopupType.Warning);
                }, null);
            }
            catch (Exception exception)
            {
                ObjUtil.Write_UITrace("error in showservicestopmessage " + exception.Message);
            }
        }

        private string localBackupDestination;
        private string expressBackupDestination;
        private Hashtable items;

        public string LocalBackupDestination
        {
            get { return localBackupDestination; }
            set
            {
                localBackupDestination = value;
                RaisePropertyChanged("LocalBackupDestination");
            }
        }

        public string ExpressBackupDestination
        {
            get { return expressBackupDestination; }
            set
            {
                expressBackupDestination = value;
                RaisePropertyChanged("ExpressBackupDestination");
            }
        }

        public Hashtable DefaultItemsFullPath
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
            }
        }

        public HashSet<string> DefaultExcludeItems
        {
            get;
            set;
        }

        /// <summary>
        /// Any exception from a subscriber is logged rather than thrown. Because a multicast
        /// delegate stops at the first throwing handler, later subscribers are then skipped.
        /// </summary>
        internal void CurrentLanguageChanged(string SelectedLanguage)
        {
            try
            {
                ApplicationLanguageChanged?.Invoke();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in CurrentLanguageChanged:" + ex.Message);
            }
        }


        internal void CurrentFlowDirectionChanged(string SelectedLanguage)
        {
            try
            {
                FlowDirectionChanged?.Invoke();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in CurrentFlowDirectionChanged:" + ex.Message);
            }
        }

        /// <summary>
        /// Closes whichever editing tab is open so its pending changes are handled. The settings
        /// tab takes precedence over the scheduler tab, and at most one of the two is closed per
        /// call.
        /// </summary>
        internal void CheckForSaveChanges()
        {
            try
            {
                if (IsSettingsTabSelected)
                {
                    UnLoadSettings?.Invoke();
                }
                else if (IsSchedulerTabSelected)
                {
                    SchedulerVisibleStatusReceived?.Invoke(false, "");
                }

                // Clearing the trigger is harmless, because the setter ignores false. It is
                // repeated in the catch block so both paths end the same way.
                IsAllTabsUnSelected = false;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in CheckForSaveChanges: " + ex.Message);
                IsAllTabsUnSelected = false;
            }
        }

        private bool isLocalRestoreOptionsVisible;

        public bool IsLocalRestoreOptionsVisible
        {
            get { return isLocalRestoreOptionsVisible; }
            set
            {
                isLocalRestoreOptionsVisible = value;
                LocalRestoreOptionsVisibilityHandlerEvent?.Invoke(isLocalRestoreOptionsVisible);
                RaisePropertyChanged("IsLocalRestoreOptionsVisible");
            }
        }

        public bool IsInvalidEmailEntered
        {
            get;
            internal set;
        } = false;

        /// <summary>
        /// Write-only: any assignment asks subscribers to focus the scheduler email field.
        /// </summary>
        public bool BringShedulerEmailFocus
        {
            set
            {
                FocusSchedulerEmailEvent?.Invoke();
            }
        }

        #region Login

        private bool isDeskTopAccessBlockedFromWeb;

        /// <summary>
        /// Each true assignment runs DesktopAccessBlockedEvent. No PropertyChanged is raised.
        /// </summary>
        public bool IsDeskTopAccessBlockedFromWeb
        {
            get
            {
                return isDeskTopAccessBlockedFromWeb;
            }

            set
            {
                isDeskTopAccessBlockedFromWeb = value;
                if (value)
                {
                    DesktopAccessBlockedEvent?.Invoke();
                }
            }
        }

        private bool altEmailVisible;

        public bool AltEmailVisible
        {
            get { return altEmailVisible; }
            set { altEmailVisible = value; }
        }

        private bool altMobileVisible;

        public bool AltMobileVisible
        {
            get { return altMobileVisible; }
            set { altMobileVisible = value; }
        }

        #endregion

        private bool isBucketCreationCompleted = false;

        /// <summary>
        /// Every assignment, either value, runs LastBackupTimeChanged subscribers.
        /// </summary>
        public bool IsBucketCreationCompleted
        {
            get { return isBucketCreationCompleted; }
            set
            {
                isBucketCreationCompleted = value;

                LastBackupTimeChanged?.Invoke();
            }
        }

        public bool IsAdoptionSuccessful
        {
            get; set;
        } = false;

        public bool bShowQuotaExceed
        {
            get; set;
        } = false;

        public event ShowQuotaUpgradeConfirmationHandler ShowQuotaUpgradeConfirmationEvent;

        public delegate void ShowQuotaUpgradeConfirmationHandler();

        /// <summary>
        /// Write-only trigger: only true raises ShowQuotaUpgradeConfirmationEvent.
        /// </summary>
        public bool ShowQuotaUpgradeConfirmation
        {
            set
            {
                if (value)
                {
                    ShowQuotaUpgradeConfirmationEvent?.Invoke();
                }
            }
        }

        public bool IsBackupStopped
        {
            get { return isBackupStopped; }
            set { isBackupStopped = value; }
        }

        /// <summary>
        /// Creates the login-details helper on first read and returns the same object afterwards.
        /// </summary>
        public ReadWriteLoginDetails ReadWriteLoginDetails
        {
            get
            {
                if (readWriteLoginDetails == null)
                {
                    readWriteLoginDetails = new ReadWriteLoginDetails();
                }
                return readWriteLoginDetails;
            }
        }

        public bool IsRemoteManageRestore
        {
            get
            {
                return isRemoteManageRestore;
            }

            set
            {
                isRemoteManageRestore = value;
            }
        }

        /// <summary>
        /// A null path becomes empty. If text is null or empty, SearchText ignores it, but
        /// PrevSelectedTabBeforeSearch and SearchPath have already been changed.
        /// </summary>
        public void ContextMenuSearch(string text, string path)
        {
            PrevSelectedTabBeforeSearch = ShellViewModel.SelectedTab.RestoreTab;
            SearchPath = path ?? string.Empty;
            // Goes through the SearchText setter so the search type and broadcast follow the same
            // rules as a typed search.
            Instance.SearchText = text;

        }

        private bool isRestoreVisible;

        private bool isComputerNameChanged;

        /// <summary>
        /// Each true assignment runs ComputerNameChanged, and bindings are notified on every
        /// assignment.
        /// </summary>
        public bool IsComputerNameChanged
        {
            get { return isComputerNameChanged; }
            set
            {
                isComputerNameChanged = value;
                if (value)
                {
                    ComputerNameChanged?.Invoke();
                }

                RaisePropertyChanged("IsComputerNameChanged");
            }
        }

        /// <summary>
        /// The change check compares list references, so adding items to the same list instance and
        /// assigning it again raises nothing.
        /// </summary>
        public List<string> NetworkItems
        {
            get { return networkItems; }
            set
            {
                // A new list goes first to the mapped-drive subscribers and then to the online
                // tree view subscribers.
                if (networkItems != value)
                {
                    networkItems = value;
                    MappedDriveVisibilityStatusReceived?.Invoke(value);
                    UpdateOnlineTreeviewItems?.Invoke(value);
                    RaisePropertyChanged("NetworkItems");
                }
            }
        }



        private string onGoingBackupProcess = string.Empty;

        public string OnGoingBackupProcess
        {
            get
            {
                return onGoingBackupProcess;
            }

            set
            {
                if (onGoingBackupProcess != value)
                {
                    onGoingBackupProcess = value;
                    RaisePropertyChanged("OnGoingBackupProcess");
                }
            }
        }

        private string onGoingBackupsetName = string.Empty;

        public string OnGoingBackupsetName
        {
            get
            {
                return onGoingBackupsetName;
            }

            set
            {
                if (onGoingBackupsetName != value)
                {
                    onGoingBackupsetName = value;
                    RaisePropertyChanged("OnGoingBackupProcess");
                }
            }
        }

        /// <summary>
        /// When a backup finishes, BackupTabOnFocus refreshes the backup tab. Every real change,
        /// start or end, then reaches bindings and BackupStatusChanged subscribers.
        /// </summary>
        public bool IsBackupInProgress
        {
            get
            {
                return isBackupInProgress;
            }

            set
            {
                if (isBackupInProgress != value)
                {
                    isBackupInProgress = value;
                    if (!value)
                    {
                        BackupTabOnFocus?.Invoke();
                    }
                    RaisePropertyChanged("IsBackupInProgress");
                    RaiseBackupStatusChanged(value);
                }
            }
        }

        private string scheduledBackupSet;

        public string ScheduledBackupSet
        {
            get
            {
                return scheduledBackupSet;
            }

            set
            {
                if (scheduledBackupSet != value)
                {
                    scheduledBackupSet = value;
                    RaisePropertyChanged("ScheduledBackupSet");
                }
            }
        }

        private bool isScheduledBackupInProgress;

        public bool IsSchedulerBackupInProgress
        {
            get
            {
                return isScheduledBackupInProgress;
            }

            set
            {
                isScheduledBackupInProgress = value;
                RaisePropertyChanged("IsSchedulerBackupInProgress");
            }
        }

        public bool IsHyperVStreamingBackup
        {
            get
            {
                return _isHyperVStreamingBackup;
            }

            set
            {
                if (_isHyperVStreamingBackup != value)
                {
                    _isHyperVStreamingBackup = value;
                    RaisePropertyChanged("IsHyperVStreamingBackup");
                }
            }
        }

        /// <summary>
        /// The popup runs on the WPF UI thread through the dispatcher. Any exception, including a
        /// missing application or dispatcher, is swallowed.
        /// </summary>
        public void RaiseDBCompletionMessage()
        {
            try
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    BriveDorMessageBoxForm.Show(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_POPUP_ARCHIVE_CLEANUP_SUCCESS"), PopupType.Information));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns true when a search is still running and the user declines to stop it, so the
        /// caller should abandon its action. In all other cases, including when the user agrees to
        /// stop the search, it returns false.
        /// </summary>
        public bool CheckIfGlobalSearchInProgress(bool value)
        {
            if (value && !GetOperationStatus.IsSearchComplete)
            {
                // ShowYesNoDialog returns false for No. The running search is then left alone and
                // the caller is told to stop.
                if (!BriveDorMessageBoxForm.ShowYesNoDialog(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_STOPSEARCH"), PopupType.Confirmation))
                {
                    return true;
                }

                // Writes a terminate request with value 3 for the current user's search and marks
                // search complete, so a second call does not ask again.
                RestoreViewModelService.Instance.WriteTerminateFile("search_term_" + Util.CurrentUser(GlobalOp.sAppPath) + ".txt", "3");
                GetOperationStatus.IsSearchComplete = true;
                return false;
            }

            return false;
        }

        /// <summary>
        /// Exceptions from warning-visibility subscribers are swallowed.
        /// </summary>
        public void RaiseWarningMessageVisibility()
        {
            try
            {
                UpdateWarningMessageVisibility?.Invoke();
            }
            catch (Exception)
            {
            }
        }

        private bool isRalvabexAccount;

        /// <summary>
        /// Subscribers update the Ralvabex-specific visibility only on a real change.
        /// </summary>
        public bool IsRalvabexAccount
        {
            get { return isRalvabexAccount; }
            set
            {
                if (isRalvabexAccount != value)
                {
                    isRalvabexAccount = value;
                    UpdateVisibilityForRalvabexAccountEvent?.Invoke(value);
                }
            }
        }

        private bool isServerPopupVisible;

        /// <summary>
        /// Reads the current value through the property for the change check.
        /// ServerPopupVisibilityChangedEvent runs only on a real change, and no PropertyChanged is
        /// raised.
        /// </summary>
        public bool IsServerPopupVisible
        {
            get { return isServerPopupVisible; }
            set
            {
                if (IsServerPopupVisible != value)
                {
                    isServerPopupVisible = value;
                    ServerPopupVisibilityChangedEvent?.Invoke(value);
                }
            }
        }

        public void RaiseUpdateShellViewModelCloudPropertiesEvent(string str, bool isCloudEnabledON, bool isCloudDriveON)
        {
            UpdateShellViewModelCloudPropertieEvent?.Invoke(str, isCloudEnabledON, isCloudDriveON);
        }

        /// <summary>
        /// A thin client always stops both backup and restore. Otherwise each one is stopped only
        /// if it is running for the current profile name.
        /// </summary>
        public void StopBackupAndRestore()
        {
            // Stops the backup with value true and marks local backup complete in the shared
            // status, so later checks see no local backup running.
            if (Util.IsThinClient || Instance.Bckuprunningforprofile == GlobalOp.sprofilename)
            {
                Instance.RaiseStopBackup(true);
                GetOperationStatus.IsLocalBackupComplete = true;

            }
            // Restore uses its own profile field, so a backup and a restore running for different
            // profiles are handled separately.
            if (Util.IsThinClient || Instance.Restrunningforprofile == GlobalOp.sprofilename)
            {
                Instance.RaiseStopRestore();
            }
        }
    }
}
