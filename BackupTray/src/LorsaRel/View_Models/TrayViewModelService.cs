using System;
using System.Collections.Generic;
using LorsaRel.ViewModels;
using LorsaRel.ViewModels.Utility;
using LorsaRel.Views.Windows;

namespace LorsaRel.View_Models
{
    /// <summary>
    /// What the tray's view models share: the helpers (quota, scheduler, sync), the notification
    /// window's view model, and the tray menu's state. Setting a state value tells the tray view
    /// model through the value's event, whatever thread sets it.
    /// </summary>
    public class TrayViewModelService
    {
        /// <summary>
        /// The tray icons (TrayViewModel.ImageIndex).
        /// </summary>
        public enum TrayIconIndex
        {
            tray,
            disabletray,
            quotatray,
            disablequotatray
        }

        /// <summary>
        /// A named delegate (not Action&lt;DesktopNotification&gt;), so that the service loads
        /// without the window's WPF base.
        /// </summary>
        public delegate void GridVisibilityHandler(DesktopNotification window);

        private static readonly object _lock = new object();
        private static TrayViewModelService _instance;

        public static TrayViewModelService Instance
        {
            get
            {
                lock (_lock)
                {
                    return _instance ?? (_instance = new TrayViewModelService());
                }
            }
        }

        private TrayViewModelService()
        {
            QuotaHelper = new QuotaHelper();
            SchedulerHelper = new SchedulerTrayHelper();
            SyncHelper = new SyncHelper();
        }

        public QuotaHelper QuotaHelper { get; private set; }
        public SchedulerTrayHelper SchedulerHelper { get; private set; }
        public SyncHelper SyncHelper { get; private set; }

        public DesktopNotifyViewModel desktopViewModel { get; set; }

        /// <summary>
        /// Title and lines of the last balloon.
        /// </summary>
        public List<string> BalloonToolTip { get; set; } = new List<string>();
        public string SyncToolTip { get; set; } = string.Empty;
        public string SyncUpdateStatusInDesktopNotify { get; set; } = string.Empty;
        public bool IsSyncUser { get; set; }
        public bool moveInProgress { get; set; }

        // Told by the sync helper.
        public event Action<bool> UpdateIsSyncVisibleEvent;
        public event Action<bool> UpdateIsSyncMenuEnableEvent;
        public event Action<bool> UpdateIsSyncFolderEnableEvent;
        public event Action<bool> UpdateSyncStatusEvent;
        public event Action<bool> UpdateShowSyncToolTipEvent;
        public event Action<string> SetSyncToolTipEvent;
        public event Action<string> UpdateSyncUpdateStatusEvent;
        // Told by the notification window.
        public event Action ShowUpgradeWindowEvent;
        public event GridVisibilityHandler SetGridVisibilityEvent;
        public event Action<string> UpdateScheduledTimeEvent;
        public event Action<bool> BackupStatusVisible;

        public event Action ShowBackupNotificationEvent;
        public event Action<string, string> RaiseCallBriveDorWebLinksEvent;
        public event Action<int> TrayIconIndexValueEvent;
        public event Action<string> UpdateToolTipEvent;
        public event Action<string> ScheduleBackupPercentageEvent;
        public event Action<bool> UpdateSchPauseEnableEvent;
        public event Action<bool> UpdateSchResumeEnableEvent;
        public event Action<bool> UpdateScheduledPauseVisibleEvent;
        public event Action<bool> UpdateDisableAllSchVisibleEvent;
        public event Action<bool> IsDisableAllSchEnabledEvent;
        public event Action<bool> UpdateManageAllSchJobsEvent;
        public event Action<bool> UpdateScheduledStatusEvent;
        public event Action<bool> UdateSchedulerEnabledEvent;
        public event Action<bool> UpdateEnableWebAccessEvent;
        public event Action<bool> UpdateDisableWebAccessEvent;
        public event Action<bool> UpdateShowProgressEnableEvent;
        public event Action<bool> UpdateStatusEnabledEvent;
        public event Action<bool> UpdateSyncPauseEvent;
        public event Action<bool> UpdateUpgradeStorageVisibilityEvent;

        private TrayIconIndex trayIconIndexValue;
        private string updateTrayToolTip, scheduleBackupPercentage;
        private bool updateSchPauseEnable, updateSchResumeEnable, updateScheduledPauseVisible, updateDisableAllSchIsVisible,
            updateIsDisableAllSchEnabled, updateManageAllSchJobs, updateScheduledStatus, udateSchedulerEnabled,
            updateEnableWebAccess, updateDisableWebAccess, updateShowProgressEnable, updateStatusEnabled, updateSyncPause,
            updateUpgardeStorageVisibility, updateIsSyncVisible, updateIsSyncMenuEnable, updateIsSyncFolderEnable, updateSyncStatus;

        public TrayIconIndex TrayIconIndexValue
        {
            get { return trayIconIndexValue; }
            set { trayIconIndexValue = value; TrayIconIndexValueEvent?.Invoke((int)value); }
        }

        public string UpdateTrayToolTip { get => updateTrayToolTip; set => Set(ref updateTrayToolTip, value, UpdateToolTipEvent); }
        public string ScheduleBackupPercentage { get => scheduleBackupPercentage; set => Set(ref scheduleBackupPercentage, value, ScheduleBackupPercentageEvent); }
        public bool UpdateSchPauseEnable { get => updateSchPauseEnable; set => Set(ref updateSchPauseEnable, value, UpdateSchPauseEnableEvent); }
        public bool UpdateSchResumeEnable { get => updateSchResumeEnable; set => Set(ref updateSchResumeEnable, value, UpdateSchResumeEnableEvent); }
        public bool UpdateScheduledPauseVisible { get => updateScheduledPauseVisible; set => Set(ref updateScheduledPauseVisible, value, UpdateScheduledPauseVisibleEvent); }
        public bool UpdateDisableAllSchIsVisible { get => updateDisableAllSchIsVisible; set => Set(ref updateDisableAllSchIsVisible, value, UpdateDisableAllSchVisibleEvent); }
        public bool UpdateIsDisableAllSchEnabled { get => updateIsDisableAllSchEnabled; set => Set(ref updateIsDisableAllSchEnabled, value, IsDisableAllSchEnabledEvent); }
        public bool UpdateManageAllSchJobs { get => updateManageAllSchJobs; set => Set(ref updateManageAllSchJobs, value, UpdateManageAllSchJobsEvent); }
        public bool UpdateScheduledStatus { get => updateScheduledStatus; set => Set(ref updateScheduledStatus, value, UpdateScheduledStatusEvent); }
        public bool UdateSchedulerEnabled { get => udateSchedulerEnabled; set => Set(ref udateSchedulerEnabled, value, UdateSchedulerEnabledEvent); }
        public bool UpdateEnableWebAccess { get => updateEnableWebAccess; set => Set(ref updateEnableWebAccess, value, UpdateEnableWebAccessEvent); }
        public bool UpdateDisableWebAccess { get => updateDisableWebAccess; set => Set(ref updateDisableWebAccess, value, UpdateDisableWebAccessEvent); }
        public bool UpdateShowProgressEnable { get => updateShowProgressEnable; set => Set(ref updateShowProgressEnable, value, UpdateShowProgressEnableEvent); }
        public bool UpdateStatusEnabled { get => updateStatusEnabled; set => Set(ref updateStatusEnabled, value, UpdateStatusEnabledEvent); }
        public bool UpdateSyncPause { get => updateSyncPause; set => Set(ref updateSyncPause, value, UpdateSyncPauseEvent); }
        public bool UpdateUpgardeStorageVisibility { get => updateUpgardeStorageVisibility; set => Set(ref updateUpgardeStorageVisibility, value, UpdateUpgradeStorageVisibilityEvent); }
        public bool UpdateIsSyncVisible { get => updateIsSyncVisible; set => Set(ref updateIsSyncVisible, value, UpdateIsSyncVisibleEvent); }
        public bool UpdateIsSyncMenuEnable { get => updateIsSyncMenuEnable; set => Set(ref updateIsSyncMenuEnable, value, UpdateIsSyncMenuEnableEvent); }
        public bool UpdateIsSyncFolderEnable { get => updateIsSyncFolderEnable; set => Set(ref updateIsSyncFolderEnable, value, UpdateIsSyncFolderEnableEvent); }
        public bool UpdateSyncStatus { get => updateSyncStatus; set => Set(ref updateSyncStatus, value, UpdateSyncStatusEvent); }

        public void RaiseBackupNotificationEvent()
        {
            ShowBackupNotificationEvent?.Invoke();
        }

        public void RaiseCallBriveDorWebLinks(string linkType, string userName)
        {
            RaiseCallBriveDorWebLinksEvent?.Invoke(linkType, userName);
        }

        private static void Set<T>(ref T field, T value, Action<T> changed)
        {
            field = value;
            changed?.Invoke(value);
        }
    }
}
