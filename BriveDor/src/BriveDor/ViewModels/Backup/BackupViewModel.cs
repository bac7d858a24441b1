/*
 * View model behind the backup tab. It keeps the chosen destination kind (online, local, express,
 * mapped drive) as flags and mirrors them into ViewModelService. It shows the next scheduled run
 * and the last backup time, and lets the user pick and check a local or express destination, which
 * is written to the user profile settings and sent over TCP. The constructor hooks handlers on the
 * ViewModelService, BackupViewModelService and TCPClientOperations singletons, so most changes
 * arrive as events from them rather than from the view. A three-second timer, built in the
 * constructor and first enabled when the tab gains focus, polls scheduler status into
 * ScheduleTime. Backup progress and completion messages update shared run-state flags, attach the
 * VMWareViewModel and HyperVControlViewModel children on their first progress message, and log the
 * account off on certain completion errors.
 */
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Scheduler;
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.LoginProcess;
using BriveDor.ViewModels.ServerBackup.Hyperv;
using BriveDor.ViewModels.ServerBackup.VMWare;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.FolderSelection;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.Views.Windows.NetworkPathBox;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace BriveDor.ViewModels.Backup
{
    public partial class BackupViewModel : BaseViewModel
    {
        /// <summary>
        /// Bound commands built in the constructor. Each of the first three can always execute.
        /// onHelpBackupCommand is built without a can-execute delegate.
        /// </summary>
        public RelayCommand SelectBackupLocationCommand { get; set; }
        public RelayCommand NextScheduleEventCommand { get; set; }
        public RelayCommand LastBackupTimeCommand { get; set; }
        public RelayCommand onHelpBackupCommand { get; set; }

        private bool isOnlineBackupSet;
        private bool isLocalBackupSet;
        private bool isExpressBackupSet;
        private bool isMappedDriveBackupSet;
        private bool isLHSCollapsed = true;
        /// <summary>
        /// Last list of network items received from ViewModelService. It is null only while the
        /// constructor runs, which makes the IsOnlineBackupSet setter skip its mapped-drive step
        /// during construction.
        /// </summary>
        private List<string> NetworkItems;
        /// <summary>
        /// Synchronization context captured in the constructor. Instance_SchedulerChanged sends its
        /// update through it, so the view model must be built on the thread that owns the view.
        /// </summary>
        private SynchronizationContext uiContext;
        /// <summary>
        /// Contains operation status timer
        /// </summary>
        private System.Timers.Timer timer_SchStatus = null;

        private UserControl backupControl;


        /// <summary>
        /// Holds the one-shot visual-cue timer so it stays referenced until it fires. A
        /// System.Threading.Timer with no live reference can be collected before its callback runs.
        /// </summary>
        System.Threading.Timer backupVisualCueTimer = null;
        /// <summary>
        /// Online destination flag. Changing it mirrors the value to ViewModelService and
        /// recomputes the progress grid. When network items are known, IsMappedDriveBackupSet
        /// follows the same value, so turning online off also clears the mapped-drive option.
        /// </summary>
        public bool IsOnlineBackupSet
        {
            get
            {
                return isOnlineBackupSet;
            }
            set
            {
                if (isOnlineBackupSet != value)
                {
                    isOnlineBackupSet = value;
                    // Example: after NetworkItems holds one mapped drive, setting this to false
                    // sets IsMappedDriveBackupSet to false. With an empty list, the mapped-drive
                    // flag is left as it was.
                    if (NetworkItems != null && NetworkItems.Any())
                    {
                        IsMappedDriveBackupSet = value;
                    }
                    ViewModelServices.ViewModelService.Instance.IsOnlineBackupSet = value;
                    ShowProgressMainGrid();
                    RaisePropertyChanged(nameof(IsOnlineBackupSet));
                }
            }
        }
        /// <summary>
        /// Local destination flag. It is mirrored to ViewModelService, and the progress grid is
        /// recomputed. Turning it on reloads the saved local destination from the profile settings,
        /// so the displayed path is current each time local is chosen. Setting it does not clear
        /// the other destination flags here.
        /// </summary>
        public bool IsLocalBackupSet
        {
            get
            {
                return isLocalBackupSet;
            }
            set
            {
                if (isLocalBackupSet != value)
                {
                    isLocalBackupSet = value;
                    ViewModelServices.ViewModelService.Instance.IsLocalBackupSet = value;
                    RaisePropertyChanged(nameof(IsLocalBackupSet));
                    ShowProgressMainGrid();
                    if (value)
                    {
                        UpdateLocalBackupDestination();
                    }
                }
            }
        }
        /// <summary>
        /// Express destination flag. It follows the same pattern as the local flag: mirror to
        /// ViewModelService, recompute the progress grid, and reload the saved express destination
        /// when turned on.
        /// </summary>
        public bool IsExpressBackupSet
        {
            get
            {
                return isExpressBackupSet;
            }
            set
            {
                if (isExpressBackupSet != value)
                {
                    isExpressBackupSet = value;
                    ViewModelServices.ViewModelService.Instance.IsExpressBackupSet = value;
                    ShowProgressMainGrid();
                    RaisePropertyChanged(nameof(IsExpressBackupSet));
                    if (value)
                    {
                        UpdateExpressBackupDestination();
                    }
                }
            }
        }


        private bool isProgressGridVisible;
        /// <summary>
        /// Showing the progress grid always hides the backup visual cue, so the two are never shown
        /// together from this setter. Hiding the grid leaves the cue as it is.
        /// </summary>
        public bool IsProgressGridVisible
        {
            get { return isProgressGridVisible; }
            set
            {
                if (isProgressGridVisible != value)
                {
                    isProgressGridVisible = value;
                    if (isProgressGridVisible)
                    {
                        IsBackUpVisualCueVisible = false;
                    }
                    RaisePropertyChanged(nameof(IsProgressGridVisible));
                }
            }
        }

        private bool isProgressExpandGridVisible;
        public bool IsProgressExpandGridVisible
        {
            get { return isProgressExpandGridVisible; }
            set
            {
                if (isProgressExpandGridVisible != value)
                {
                    isProgressExpandGridVisible = value;
                    RaisePropertyChanged(nameof(IsProgressExpandGridVisible));
                }
            }
        }


        /// <summary>
        /// Starts true, so the left-hand area is collapsed until a HideLHSGrid event with showLHS
        /// true arrives.
        /// </summary>
        public bool IsLHSCollapsed
        {
            get
            {
                return isLHSCollapsed;
            }

            set
            {
                if (isLHSCollapsed != value)
                {
                    isLHSCollapsed = value;
                    RaisePropertyChanged(nameof(IsLHSCollapsed));
                }
            }
        }

        private string localBackupDestination;
        /// <summary>
        /// Display form of the local destination, such as "E" or a UNC path. A change is pushed to
        /// CurrentUserData.LocalBackupDestinationDrive and to both service singletons before the
        /// view is notified. Assigning the same value again propagates nothing.
        /// </summary>
        public string LocalBackupDestination
        {
            get { return localBackupDestination; }
            set
            {
                if (localBackupDestination != value)
                {
                    localBackupDestination = value;
                    CurrentUserData.LocalBackupDestinationDrive = value;
                    BackupViewModelService.Instance.LocalBackupDestination = localBackupDestination;
                    ViewModelService.Instance.LocalBackupDestination = localBackupDestination;
                    RaisePropertyChanged(nameof(LocalBackupDestination));
                }
            }
        }

        /// <summary>
        /// Display form of the express destination. A change is copied into both service
        /// singletons. Unlike the local property, it does not touch CurrentUserData.
        /// </summary>
        public string ExpressBackupDestination
        {
            get { return expressBackupDestination; }
            set
            {
                if (expressBackupDestination != value)
                {
                    expressBackupDestination = value;
                    BackupViewModelService.Instance.ExpressBackupDestination = expressBackupDestination;
                    ViewModelService.Instance.ExpressBackupDestination = expressBackupDestination;
                    RaisePropertyChanged(nameof(ExpressBackupDestination));
                }
            }
        }



        private string expressBackupDestination;
        private string scheduleTime;
        /// <summary>
        /// Text shown for the next scheduled run, or a paused or disabled message. It is written
        /// from the timer thread, from Instance_SchedulerChanged through uiContext, and from
        /// backup-set changes. An equal value raises no notification.
        /// </summary>
        public string ScheduleTime
        {
            get
            {
                return scheduleTime;
            }

            set
            {
                if (scheduleTime == value)
                    return;
                scheduleTime = value;
                RaisePropertyChanged(nameof(ScheduleTime));
            }
        }

        private string lastBackupTime;
        /// <summary>
        /// LastBackupTime, IsSuccess and PCName have no equality guard, so every assignment raises
        /// PropertyChanged even when the value is unchanged.
        /// </summary>
        public string LastBackupTime
        {
            get { return lastBackupTime; }
            set
            {
                lastBackupTime = value;
                RaisePropertyChanged(nameof(LastBackupTime));
            }
        }

        private bool isSuccess;
        public bool IsSuccess
        {
            get { return isSuccess; }
            set
            {
                isSuccess = value;
                RaisePropertyChanged(nameof(IsSuccess));
            }
        }
        private string _PCName;
        public string PCName { 
            get { return _PCName; } 
            set  
            {
                _PCName = value;
                RaisePropertyChanged(nameof(PCName));
            } 
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="userControl"></param>
        public BackupViewModel(UserControl userControl)
        {
            // The control is stored for later use, and the initial flag set runs before
            // NetworkItems exists, so the mapped-drive step in the IsOnlineBackupSet setter is
            // skipped at this point. That assignment also runs ShowProgressMainGrid once, using
            // whatever progress state BackupViewModelService already holds.
            backupControl = userControl;

            IsOnlineBackupSet = true;
            NetworkItems = new List<string>();
            IsProgressGridVisible = false;
            // Must be captured on the UI thread. Instance_SchedulerChanged uses it to run its
            // update synchronously on that thread.
            uiContext = SynchronizationContext.Current;
            // These subscriptions are how the rest of the application drives this view model.
            // Service and TCP events call the handlers below, often from threads other than the UI
            // thread.
            ViewModelService.Instance.MappedDriveVisibilityStatusReceived += Instance_MappedDriveVisibilityStatusReceived;
            ViewModelService.Instance.SchedulerChanged += Instance_SchedulerChanged;
            ViewModelService.Instance.OnlineOrLocalStatusReceived += Instance_OnlineOrLocalStatusReceived;
            ViewModelService.Instance.BackupTabOnFocus += Instance_BackupTabOnFocus;
            ViewModelService.Instance.BackupsetChanged += Instance_BackupsetChanged;
            ViewModelService.Instance.LastBackupTimeChanged += Instance_LastBackupTimeChanged;
            BackupViewModelService.Instance.ShowProgressMainGrid += ShowProgressMainGrid;
            BackupViewModelService.Instance.UpdateSpaceUsed += Instance_UpdateSpaceUsed;
            TCPClientOperations.Instance.BackupCompletedMessageReceived += BackupCompletedMessageReceived;
            TCPClientOperations.Instance.BackupProgressResponseReceived += BackupProgressResponseReceived;
            TCPClientOperations.Instance.BackupSetValueReceived += BackupSetValueReceived;
            TCPClientOperations.Instance.PauseCommandReceived += PauseCommandReceived;
            BackupViewModelService.Instance.HideLHSGrid += Instance_HideLHSGrid;
            BackupViewModelService.Instance.ExpandProgress += Instance_ExpandProgress;

            // Commands pass their parameter straight through. SelectBackupLocationCommand expects
            // the owning UserControl as that parameter, because it is used to find the dialog
            // owner window.
            SelectBackupLocationCommand = new RelayCommand(o => { SelectBackupLocationCommandExecute(o); }, o => { return true; });
            NextScheduleEventCommand = new RelayCommand(o => { NextScheduleEventCommandExecute(o); }, o => { return true; });
            LastBackupTimeCommand = new RelayCommand(o => { LastBackupTimeCommandExecute(o); }, o => { return true; });
            onHelpBackupCommand = new RelayCommand(o => { OnHelpBackupCommandExecute(o); });

            // Order matters here. The last backup time is shown first, and a default local
            // destination is written to the profile if none exists. The status timer is then
            // created but left disabled until Instance_BackupTabOnFocus enables it.
            UpdateLastBackupTime();
            AddDefaultLocalBackupDestination();
            StartTimerForNextScheduler();
            ViewModelService.Instance.BackUpVisualCueVisibilityEvent += Instance_BackUpVisualCueVisibilityEvent;
            // Reassigns the current value to itself. Any logic in the ViewModelService setter runs
            // once more with the same value now that this view model's handler is attached.
            ViewModelService.Instance.IsBackUpVisualCueVisible = ViewModelService.Instance.IsBackUpVisualCueVisible;
            ViewModelService.Instance.PostLogoutevent += Instance_PostLogoutevent;
            ViewModelService.Instance.LoginStatusReceived += Instance_LoginStatusReceived;
            // Drive information for the folder tree is built off the UI thread, so construction
            // does not wait on drive enumeration.
            Task.Run(() => {
                DirectoryNodeViewModel.CreateDrivesInfo();
            });
            // The express option starts visible. UpdateVisibilityForMicrocentreAccountEvent can
            // later hide it.
            IsExpressOptionVisible = true;
            ViewModelService.Instance.UpdateVisibilityForMicrocentreAccountEvent += Instance_UpdateVisibilityForMicrocentreAccountEvent;
        }

        /// <summary>
        /// To update Last backup time footprint.
        /// </summary>
        private void Instance_LastBackupTimeChanged()
        {
            // Errors are only traced, so a failure while reading the last backup status leaves the
            // previous text on screen.
            try
            {
                UpdateLastBackupTime();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Instance_LastBackupTimeChanged :" + ex.Message);
            }
        }


        #region private methods
        private void Instance_UpdateVisibilityForMicrocentreAccountEvent(bool isMicrocentre)
        {
            // A true flag hides the express option and a false flag shows it again.
            IsExpressOptionVisible = isMicrocentre ? false : true;
        }


        #endregion  

        private void Instance_PostLogoutevent()
        {
            // After logout the destination choice returns to online, which also recomputes the
            // progress grid through the setter.
            IsOnlineBackupSet = true;
        }

        private void Instance_ExpandProgress(bool expand)
        {
            IsProgressExpandGridVisible = expand;
        }

        private void Instance_BackUpVisualCueVisibilityEvent(bool isBackUpVisualQueVisible, bool isVisualCueVisibleFromAdoptPC)
        {
            // The cue flag is applied directly. When the request comes from the adopt-PC path, a
            // one-shot timer is armed for 20 seconds with no repeat period. Each such request
            // replaces the held timer reference with a new one.
            IsBackUpVisualCueVisible = isBackUpVisualQueVisible;

            if (isVisualCueVisibleFromAdoptPC)
            {
                backupVisualCueTimer = new System.Threading.Timer(BackupCueTimerCallback, null, TimeSpan.FromSeconds(20), Timeout.InfiniteTimeSpan);
            }
        }

        private void BackupCueTimerCallback(object state)
        {
            // Runs on a thread-pool thread after the 20-second delay. It clears the flag on
            // ViewModelService rather than on this view model.
            ViewModelService.Instance.IsBackUpVisualCueVisible = false;
            
        }

        private void Instance_UpdateSpaceUsed()
        {
            try
            {
                // Only one destination is refreshed, and local is checked before express.
                // PropertyChanged is raised with the value unchanged so bindings read the
                // destination again.
                if (IsLocalBackupSet)
                {
                    RaisePropertyChanged(nameof(LocalBackupDestination));
                }
                else if (IsExpressBackupSet)
                {
                    RaisePropertyChanged(nameof(ExpressBackupDestination));
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BackupViewModel.Instance_UpdateSpaceUsed" + ex.Message);
            }
        }

        /// <summary>
        /// Sets the timer properties
        /// </summary>
        void StartTimerForNextScheduler()
        {
            // System.Timers.Timer starts disabled and repeats by default. Once
            // Instance_BackupTabOnFocus enables it, Elapsed fires every 3000 ms on a thread-pool
            // thread and calls timer_SchStatus_Tick.
            try
            {
                // Create a timer with a three second interval.
                timer_SchStatus = new System.Timers.Timer();
                timer_SchStatus.Interval = 3000;
                timer_SchStatus.Elapsed += new ElapsedEventHandler(timer_SchStatus_Tick);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BackupViewModel.StartTimerForNextScheduler" + ex.Message);
            }
        }
        /// <summary>
        /// Maps the scheduler status code to ScheduleTime. Status 2 shows the localized paused
        /// text. The all-disabled status shows the localized disabled label, or
        /// MKeys.MSG_STAT_DISABLED when that lookup is empty. Any other code except 1 asks ObjUtil
        /// for the next run time. Status 1 leaves ScheduleTime unchanged. Nothing is updated while
        /// the user is logged out.
        /// </summary>
        private void timer_SchStatus_Tick(object sender, EventArgs e)
        {
            string MsgContent = string.Empty;
            try
            {
                if (!Client.Utility.UserDetails.GetUserDetailsObj().bLogedin)
                {
                    return;
                }

                int nCurrentStatus = ProgressData.CheckSchBkpStatus();

                Client.Utility.GlobalOperation g = new Client.Utility.GlobalOperation();

                if (nCurrentStatus == 1)
                {
                    string nextSchTime = string.Empty;
                    ObjUtil.ReadUserProfile(g.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SchBackupMode", ref nextSchTime);

                }
                else if (nCurrentStatus == 2)
                {
                    ScheduleTime = LocalizationUtility.GetLocalizedMessage("MSG_STAT_PAUSED");
                }
                else if (nCurrentStatus == (int)BkpSchedulerInstance.AllSchedulerStatusTypes.AllBKPSchedulerDisabled)
                {
                    MsgContent = LocalizationUtility.GetLocalizationString("LBL_MAINUI_SCH_BKP_STAT_DISABLED");
                    MsgContent = string.IsNullOrEmpty(MsgContent) ? MKeys.MSG_STAT_DISABLED : MsgContent;
                    ScheduleTime = MsgContent;
                }
                else
                {
                    ScheduleTime = ObjUtil.GetNextScheduleTime(CurrentUserData.Username, ObjUtil);
                }
                System.Threading.Thread.Sleep(2);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BackupViewModel.timer_SchStatus_Tick: " + ex.Message);
            }
        }
        private void Instance_HideLHSGrid(bool showLHS)
        {
            // The event carries a show flag, so the collapsed state is its inverse: showLHS true
            // gives IsLHSCollapsed false.
            IsLHSCollapsed = !showLHS;
        }

        /// <summary>
        /// Displays login activity log events.
        /// </summary>
        /// <param name="o"></param>
        private void LastBackupTimeCommandExecute(object o)
        {

            // Only sets two flags on ViewModelService. Whatever view reacts to them is driven from
            // there.
            ViewModelService.Instance.IsLastSelectBackupClicked = true;
            ViewModelService.Instance.IsViewLogClicked = true;
        }

        ///<summary>
        /// PC Update - Select button click
        ///</summary>
        private void NextScheduleEventCommandExecute(object o)
        {
            // When every scheduler is disabled, the user must agree to re-enable them before the
            // schedule view opens. A yes writes "0" to the DisableAllSchdulers profile key and
            // sends LaunchSchedulerCommand with "0". A no returns without showing anything. The
            // immediate scheduler's next run time is then read and passed to
            // SetSchedulerVisibility.
            try
            {
                //Enable all schedulers before triggering.
                var DisableAllSchedulers = ProgressData.CheckSchBkpStatus(null);
                if (DisableAllSchedulers == (int)BkpSchedulerInstance.AllSchedulerStatusTypes.AllBKPSchedulerDisabled)
                {
                    if (BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizationString("MSG_POPUP_ENABLEALLSCHEDULED_JOBS"), PopupType.ENABLE_SCHEDULED_BACKUP))
                    {
                        ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DisableAllSchdulers", "0");
                        GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.TCPCommand(Commands.LaunchSchedulerCommand, "0") { IsProfileSpecific = false });
                        ObjUtil.GetNextScheduleTime(CurrentUserData.Username, ObjUtil);
                    }
                    else
                    {
                        return;
                    }
                }

                GarviNix.Scheduler.Scheduler scheduler = new GarviNix.Scheduler.Scheduler(AppPath);
                string fullPath = null;
                string schedulerName = null;
                string nextScheduleTime = string.Empty;
                string scheduleProfile = string.Empty;
                bool isContScheduler = false;
                scheduler.GetImmediateSchedulerData(CurrentUserData.Username, ObjUtil, IBCOMMON, ref fullPath, ref schedulerName, ref nextScheduleTime, ref scheduleProfile, ref isContScheduler);
                ViewModelService.Instance.SetSchedulerVisibility(true, nextScheduleTime);
            }
            catch (Exception e)
            {
                ObjUtil.Write_UITrace("Error in BackupViewModel.NextScheduleEventCommandExecute" + e.Message);
            }
        }


        protected void OnHelpBackupCommandExecute(object o)
        {
            try
            {
                // The help address is HelpURL followed by the HelpBackupLink resource. Both must
                // be non-empty, or nothing is opened.
                if (!string.IsNullOrEmpty(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpBackupLink"))
                    && !string.IsNullOrEmpty(Util.HelpURL))
                {
                    Util.OpenHelpUrl(Util.HelpURL + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpBackupLink"));
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BackupViewModel.OnHelpBackupCommandExecute" + ex.Message);
            }
        }

        private void Instance_OnlineOrLocalStatusReceived(bool val)
        {
            return;
        }

        /// <summary>
        /// Event to call when new backupset or sub backupset is created.
        /// </summary>
        private void Instance_BackupsetChanged()
        {
            try
            {
                // A new backup set or sub-set can change the next run, so ScheduleTime is
                // recomputed right away instead of waiting for the next timer tick.
                ScheduleTime = ObjUtil.GetNextScheduleTime(CurrentUserData.Username, ObjUtil);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BackupViewModel.Instance_BackupsetChanged" + ex.Message);
            }
        }

        /// <summary>
        /// Callback method on receiving backup set value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackupSetValueReceived(object sender, RemoteManagBkpsetCommand e)
        {
            try
            {
                //order to not to have catched issues, reprating code here. This method gets called for other profiles also. Hence validating in another way.
                if (string.IsNullOrEmpty(e.BackupSetName) && IsLocalBackupSet)
                {
                    // Only messages with an empty backup set name, and only while local is
                    // selected, trigger a reload of the local destination from the profile
                    // settings.
                    UpdateLocalBackupDestination(); //reloading the path from ibwin.ini. It would set to NA upon every login.
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BackupViewModel.BackupSetValueReceived " + ex.Message);
            }
        }

        /// <summary>
        /// Progress messages are inspected for the VMWareViewModel and HyperVControlViewModel
        /// sub-views, matched by operation type, a message key in Contents, or a backup-set name
        /// marker. The profile name and scheduled-run flags are then recorded on ViewModelService.
        /// </summary>
        private void BackupProgressResponseReceived(object sender, ProgressResponse e)
        {
            try
            {
                #region VMWare BackupProgressResponse
                if ((e != null) && ((e.OpType == OpType.VMWareBackup) || e.Contents.Contains("MSG_ADV_VMWARE_BKPPROG") || (e.OpType == OpType.Backup && e.Contents.Contains("bkpSetName=\"IDVMwareBkset"))))
                {
                    // Double-checked lock. The flag is tested before and inside the lock, so two
                    // messages arriving together subscribe the VMWareViewModel handlers to the TCP
                    // events only once. The message that triggered the subscription is forwarded
                    // by hand so it is not lost. The flag is set last, after the handlers are
                    // attached.
                    if (!VMWareViewModel.Instance.VMwareBackupVM.isVMWareBackupProgressSubScribed)
                    {
                        lock (VMWareViewModel.signleTonLockObj)
                        {
                            if (!VMWareViewModel.Instance.VMwareBackupVM.isVMWareBackupProgressSubScribed)
                            {
                                // The dedup flag is fixed once, when the subscription is made, and
                                // is not re-evaluated on later messages.
                                if (UtilDedup.Instance.IsDedupServerUser(CurrentUserData.Username))
                                {
                                    VMWareViewModel.Instance.VMwareBackupVM.IsDedupUser = true;
                                }
                                else
                                {
                                    VMWareViewModel.Instance.VMwareBackupVM.IsDedupUser = false;
                                }
                                TCPClientOperations.Instance.BackupProgressResponseReceived += VMWareViewModel.Instance.VMwareBackupVM.BackupProgressResponseReceived;
                                TCPClientOperations.Instance.BackupCompletedMessageReceived += VMWareViewModel.Instance.VMwareBackupVM.BackupCompletedMessageReceived;
                                VMWareViewModel.Instance.VMwareBackupVM.BackupProgressResponseReceived(sender, e);
                                VMWareViewModel.Instance.VMwareBackupVM.isVMWareBackupProgressSubScribed = true;
                            }
                        }
                    }
                }
                #endregion

                #region HyperV BackupProgressResponse
                if ((e != null) && ((e.OpType == OpType.HyperVBackup) || e.Contents.Contains("MSG_ADV_HYPERV_BKPPROG") || (e.OpType == OpType.Backup && e.Contents.Contains("bkpSetName=\"IDHyperVBkset"))))
                {
                    // Same one-time subscription pattern as above, guarded by
                    // HyperVControlViewModel's lock and its own subscribed flag.
                    if (!HyperVControlViewModel.Instance.HyperVBackupVM.IsHypervBackupProgressSubScribed)
                    {
                        lock (HyperVControlViewModel.signleTonLockObj)
                        {
                            if (!HyperVControlViewModel.Instance.HyperVBackupVM.IsHypervBackupProgressSubScribed)
                            {
                                if (UtilDedup.Instance.IsDedupServerUser(CurrentUserData.Username))
                                {
                                    HyperVControlViewModel.Instance.HyperVBackupVM.IsDedupUser = true;
                                }
                                else
                                {
                                    HyperVControlViewModel.Instance.HyperVBackupVM.IsDedupUser = false;
                                }
                                TCPClientOperations.Instance.BackupProgressResponseReceived += HyperVControlViewModel.Instance.HyperVBackupVM.BackupProgressResponseReceived;
                                TCPClientOperations.Instance.BackupCompletedMessageReceived += HyperVControlViewModel.Instance.HyperVBackupVM.BackupCompletedMessageReceived;
                                HyperVControlViewModel.Instance.HyperVBackupVM.BackupProgressResponseReceived(sender, e);
                                HyperVControlViewModel.Instance.HyperVBackupVM.IsHypervBackupProgressSubScribed = true;
                            }
                        }
                    }
                }
                #endregion

                // Records which profile has a backup running. BackupCompletedMessageReceived
                // clears it.
                ViewModelService.Instance.Bckuprunningforprofile = e.ProfileName;
                // The schedule is refreshed only on the first Backup-type progress message, while
                // SchBackupIsRunning is still false. After that the flag stays true, so later
                // progress messages of the same run skip the refresh.
                if (e.OpType == OpType.Backup)
                {
                    if (!ViewModelService.Instance.SchBackupIsRunning)
                    {
                        ViewModelService.Instance.RaiseRefreshSchedule(false);
                    }
                    ViewModelService.Instance.SchBackupIsRunning = e.OpType == OpType.Backup;
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BackupViewModel.BackupProgressResponseReceived " + ex.Message);
            }

        }

        private void PauseCommandReceived(object sender, bool e)
        {
            try
            {
                // Forwards the pause flag from TCP to the progress view model.
                ProgressViewModel.Instance.PauseCommandExecute(e);

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BackupGridViewModel.PauseCommandReceived" + ex.Message);
            }
        }

        /// <summary>
        /// Event handler for backup completed message
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="backupRestoreResult"></param>
        private void BackupCompletedMessageReceived(object sender, BackupRestoreResult backupRestoreResult)
        {
            try
            {
                // A BKP_UNDERWAY result leaves all state unchanged, including
                // Bckuprunningforprofile and the last backup time.
                if (backupRestoreResult.Errors == "BKP_UNDERWAY")
                {
                    //No need to show the backup completed message if second backup is expired without backup start.
                    return;
                }

                // For results not flagged as CDP, the schedule is refreshed, a space-used update
                // is raised and an activity-log update is requested. Every result that reaches
                // this point clears the running profile and reloads the last backup time.
                if (!backupRestoreResult.IsCDP)
                {
                    ViewModelService.Instance.RaiseRefreshSchedule(false);
                    BackupViewModelService.Instance.RaiseUpdateSpaceUsed();
                    ViewModelService.Instance.IsActivityLogUpdateRequested = true;
                }

                ViewModelService.Instance.Bckuprunningforprofile = string.Empty;
                UpdateLastBackupTime();

                // The error checks are tried in order and the first match wins. The first check is
                // a case-sensitive substring match. The device-deleted checks lowercase the text.
                // The private-key check compares the lowercased text to a localized string. The
                // cancelled check is a case-insensitive exact compare. The three logoff branches
                // above the quota case also send RemoteManageStopCommand after logging off. The
                // cancelled branch logs off without sending it.
                if (backupRestoreResult.Errors.Contains("replaced by another computer"))
                {
                    //Backup failed as device is replaced with another machine.
                    ObjUtil.Write_UITrace("Backup failed, logging off from account due to invalid device-id");
                    AccountLogout logout = new AccountLogout();
                    logout.LogOffFromAccount(AccountLogout.LogOffAccountReason.DeleteOrAdopted);
                    //sending stop command of cdp since we are logging off from the account
                    TCPClientWrapper.Instance.SendMessage(new RemoteManageStopCommand(CurrentUserData.Username, CurrentUserData.ProfileName, string.Empty));
                }
                else if (backupRestoreResult.Errors.ToLowerInvariant().Contains("device deleted from account")
                    || backupRestoreResult.Errors.ToLowerInvariant().Contains("device deleted or removed from account")) //ADMPORT-6359-unable to take backup of deleted windows device,scheduler is getting enabled even after deleting the device
                {
                    ObjUtil.Write_UITrace("Backup failed and logging off from account due to the device deleted from account");
                    // In-progress sync is stopped before the logoff in this branch only.
                    ViewModelService.Instance.RaiseStopSync(); //To stop in progress sync.
                    AccountLogout logout = new AccountLogout();
                    logout.LogOffFromAccount(AccountLogout.LogOffAccountReason.CloudDelete);
                    //sending stop command of cdp since we are logging off from the account
                    TCPClientWrapper.Instance.SendMessage(new RemoteManageStopCommand(CurrentUserData.Username, CurrentUserData.ProfileName, string.Empty));
                }
                else if (backupRestoreResult.Errors.ToLowerInvariant() == LocalizationUtility.GetLocalizationString("EVS_LOGIN_ERR_ENC_V_FAILED"))
                {
                    ObjUtil.Write_UITrace("Backup failed and logging off from account due to private key verification failure");
                    AccountLogout logout = new AccountLogout();
                    logout.LogOffFromAccount(AccountLogout.LogOffAccountReason.ComputerAdopted);
                    //sending stop command of cdp since we are logging off from the account
                    TCPClientWrapper.Instance.SendMessage(new RemoteManageStopCommand(CurrentUserData.Username, CurrentUserData.ProfileName, string.Empty));
                }
                else if (backupRestoreResult.Errors == "QUOTAFULL_NOFILES_BACKEDUP")
                {
                    // A full quota with no files backed up raises a flag on ViewModelService and
                    // does not log off.
                    ViewModelService.Instance.ShowQuotaUpgradeConfirmation = true;
                }
                else if (string.Compare(backupRestoreResult.Errors, "account has been cancelled", true) == 0 || string.Compare(backupRestoreResult.Errors, LocalizationUtility.GetLocalizationString("MSG_LOG_ACT_CANCELLED"), true) == 0)
                {
                    AccountLogout logout = new AccountLogout();
                    logout.LogOffFromAccount(AccountLogout.LogOffAccountReason.AccountCANCELLED);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BackupViewModel.BackupCompletedMessageReceived " + ex.Message);
            }
        }

        /// <summary>
        /// Event handler occured when the backup tab is focus.
        /// </summary>
        private void Instance_BackupTabOnFocus()
        {
            try
            {
                // The status timer is enabled on the first focus and then keeps running. Calling
                // the tick directly fills ScheduleTime at once instead of waiting up to three
                // seconds.
                if (!timer_SchStatus.Enabled)
                {
                    timer_SchStatus.Enabled = true;
                }
                timer_SchStatus_Tick(null, null);
                UpdateLastBackupTime();
                PCName = ObjUtil.GetCompName(CurrentUserData.Username);
                // If a progress display is active, the destination flag that matches its type is
                // switched on. Through the setters, this reruns ShowProgressMainGrid and reloads
                // the local or express destination.
                if (BackupViewModelService.Instance.IsProgressMainGridVisible)
                {
                    if (BackupViewModelService.Instance.ProgressTypeVisibility == ProgressVisibility.Online)
                    {
                        IsOnlineBackupSet = true;
                    }
                    else if (BackupViewModelService.Instance.ProgressTypeVisibility == ProgressVisibility.Local)
                    {
                        IsLocalBackupSet = true;
                    }
                    else if (BackupViewModelService.Instance.ProgressTypeVisibility == ProgressVisibility.Express)
                    {
                        IsExpressBackupSet = true;
                    }
                }
                // The warning check runs on a thread-pool thread, so it does not delay the tab.
                Task.Run(() =>
                {
                    ViewModelService.Instance.RaiseWarningMessageVisibility();
                });

                // Destinations are reloaded on every focus while their flags are set, so changes
                // saved elsewhere show up.
                if (IsLocalBackupSet)
                {
                    UpdateLocalBackupDestination();
                }

                if (IsExpressBackupSet)
                {
                    UpdateExpressBackupDestination();
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BackupViewModel.Instance_BackupTabOnFocus" + ex.Message);
            }
        }


        /// <summary>
        /// Show/Hide progress main grid with buttons
        /// </summary>
        private void ShowProgressMainGrid()
        {
            try
            {
                // The expand section shows only when the selected destination matches the running
                // progress type. Example: progress type Local with only the online flag set shows
                // the grid but not the expand section. Hiding the main grid leaves
                // IsProgressExpandGridVisible at its last value.
                if (BackupViewModelService.Instance.IsProgressMainGridVisible)
                {
                    IsProgressGridVisible = true;
                    ProgressVisibility progressType = BackupViewModelService.Instance.ProgressTypeVisibility;
                    // && binds tighter than ||, so this is three flag-and-type pairs, any one of
                    // which is enough.
                    if (IsOnlineBackupSet && progressType == ProgressVisibility.Online || IsLocalBackupSet && progressType == ProgressVisibility.Local
                        || IsExpressBackupSet && progressType == ProgressVisibility.Express)
                    {

                        IsProgressExpandGridVisible = true;
                    }
                    else
                    {
                        IsProgressExpandGridVisible = false;
                    }
                }
                else
                {
                    IsProgressGridVisible = false;
                }
                Task.Run(() =>
                {
                    ViewModelService.Instance.RaiseWarningMessageVisibility();
                });
                // The final grid visibility is copied to ViewModelService after the warning check
                // has been queued.
                ViewModelService.Instance.IsBackupProgressVisible = IsProgressGridVisible;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BackupViewModel.ShowProgressMainGrid" + ex.Message);
            }
        }

        /// <summary>
        /// Updates the express backup destination from the saved portable drive settings
        /// </summary>
        private async void UpdateExpressBackupDestination()
        {
            try
            {
                // PortableDrive is read from the sAppPath folder and PortableNameAndType from the
                // sLogPath folder, both under IBCOMMON.
                Client.Utility.GlobalOperation g = new Client.Utility.GlobalOperation();
                string strPortableDrive = string.Empty;
                ObjUtil.ReadUserProfile(g.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref strPortableDrive);
                string driveDetails = string.Empty;
                ObjUtil.ReadUserProfile(g.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableNameAndType", ref driveDetails);
                // The saved drive is normalized before parsing. A UNC value keeps its form minus
                // trailing colons. A letter has any trailing backslash and colon stripped and one
                // colon added. Example: "E\\" becomes "E:", and an empty value becomes ":".
                DriveDetails drvdetails = DriveDetails.ParseDriveString(strPortableDrive.StartsWith("\\") ? strPortableDrive.TrimEnd(':') : strPortableDrive.TrimEnd('\\').TrimEnd(':') + ":", driveDetails);
                // With nothing saved, the parsed result is replaced by the system drive. Example:
                // SystemDirectory "C:\\Windows\\system32" has root "C:\\", giving "C" and path
                // "C:".
                if (string.IsNullOrEmpty(strPortableDrive))
                {
                    strPortableDrive = Path.GetPathRoot(Environment.SystemDirectory)[0].ToString();
                    drvdetails = new DriveDetails($"{"Local Disk"} [{strPortableDrive}]", strPortableDrive + @":", DriveConnectionType.Local);
                }
                if (drvdetails != null)
                {
                    // A path starting with a backslash that Util.IsDriveLocation rejects is forced
                    // to the Network connection type, whatever type was saved.
                    if (drvdetails.Path.StartsWith(@"\") && !Util.IsDriveLocation(drvdetails.Path))
                    {
                        drvdetails.DriveConnectionType = DriveConnectionType.Network;
                    }
                    BackupViewModelService.Instance.SelectedExpressDrive = drvdetails;
                    string strDestination = string.Empty;
                    // Wireless drives are shown by display name. Others show their path with
                    // trailing colons and backslashes removed. Example: "E:" becomes "E".
                    if (drvdetails.DriveConnectionType == DriveConnectionType.Wireless)
                    {
                        strDestination = drvdetails.DisplayName;
                    }
                    else
                    {
                        strDestination = drvdetails.Path.TrimEnd(':', '\\');
                    }
                    // Both services are written directly as well as through the property. The
                    // property setter copies nothing when the value is unchanged, so these direct
                    // writes keep the services current in that case too.
                    BackupViewModelService.Instance.ExpressBackupDestination = strDestination;
                    ViewModelService.Instance.ExpressBackupDestination = strDestination;
                    ExpressBackupDestination = strDestination;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BackupViewModel.UpdateLocalBackupDestination" + ex.Message);
            }
        }

        /// <summary>
        /// new user has been logging with both normal and local backup available, adds the default backup destination to the file
        /// </summary>
        private void AddDefaultLocalBackupDestination()
        {
            try
            {
                // Runs once per construction and is idempotent. When LocalPortableDrive already
                // has a value, nothing is written.
                Client.Utility.GlobalOperation g = new Client.Utility.GlobalOperation();
                //verify whether default local backup destination is already added
                var localDestination = string.Empty;
                ObjUtil.ReadUserProfile(g.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", ref localDestination);
                if (!string.IsNullOrEmpty(localDestination))
                    return;

                //if default local backup destination is not added, then read NA path and add it to local backup destination 
                ObjUtil.ReadUserProfile(g.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref localDestination);
                //if not any BackupSet is created in CLP, LocalPortableDrive is empty, then use local disk
                string strDeviceType = string.Empty;
                string driveDetailsString = string.Empty;
                // A saved PortableDrive is copied to the local keys, together with its saved
                // name-and-type and type values read from the sLogPath folder.
                if (!string.IsNullOrEmpty(localDestination))
                {
                    string driveDetails = string.Empty;
                    ObjUtil.ReadUserProfile(g.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableNameAndType", ref driveDetails);
                    driveDetailsString = driveDetails;
                    ObjUtil.ReadUserProfile(g.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableType", ref strDeviceType);
                }
                else
                {
                    //its Local Disk
                    localDestination = Path.GetPathRoot(Environment.SystemDirectory)[0].ToString();
                    // No saved drive means the system disk is used. Example: with root "C:\\" this
                    // gives "C", display "Local Disk[C]" and path "C:".
                    DriveDetails m_SelectedDrive = new DriveDetails($"{"Local Disk"}[{localDestination}]", localDestination + @":", DriveConnectionType.Local);
                    driveDetailsString = $"{m_SelectedDrive.DisplayName}\u0008{m_SelectedDrive.DriveConnectionType}";
                    strDeviceType = m_SelectedDrive.DriveConnectionType.ToString();
                }

                //save it to IBwin.ini and CLP
                ObjUtil.WriteUserProfile(g.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", localDestination);
                // LocalPortableDrive goes to the sAppPath folder, while the name-and-type and type
                // keys go to the sLogPath folder. UpdateLocalBackupDestination reads the first two
                // keys from those same folders.
                ObjUtil.WriteUserProfile(g.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableNameAndType", driveDetailsString);
                ObjUtil.WriteUserProfile(g.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableType", strDeviceType);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace($"Error in {GetType().Name}.{MethodBase.GetCurrentMethod().Name}. Error : {ex.Message}");
            }
        }

        /// <summary>
        /// Updates the local backup destination from the saved local portable drive settings
        /// </summary>
        private async void UpdateLocalBackupDestination()
        {
            // Mirrors UpdateExpressBackupDestination but uses the LocalPortable keys, stores the
            // drive in SelectedLocalDrive, and relies on the LocalBackupDestination setter to
            // reach CurrentUserData and both services.
            try
            {
                Client.Utility.GlobalOperation g = new Client.Utility.GlobalOperation();
                string strPortableDrive = string.Empty;
                ObjUtil.ReadUserProfile(g.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", ref strPortableDrive);
                string driveDetails = string.Empty;
                ObjUtil.ReadUserProfile(g.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableNameAndType", ref driveDetails);
                // Same normalization as the express path. Example: "\\\\server\\share" is passed
                // unchanged, and "D" becomes "D:".
                DriveDetails drvdetails = DriveDetails.ParseDriveString(strPortableDrive.StartsWith("\\") ? strPortableDrive.TrimEnd(':') : strPortableDrive.TrimEnd('\\').TrimEnd(':') + ":", driveDetails);
                if (string.IsNullOrEmpty(strPortableDrive))
                {
                    strPortableDrive = Path.GetPathRoot(Environment.SystemDirectory)[0].ToString();
                    drvdetails = new DriveDetails($"{"Local Disk"} [{strPortableDrive}]", strPortableDrive + @":", DriveConnectionType.Local);
                }
                if (drvdetails != null)
                {
                    if (drvdetails.Path.StartsWith(@"\") && !Util.IsDriveLocation(drvdetails.Path))
                    {
                        drvdetails.DriveConnectionType = DriveConnectionType.Network;
                    }
                    BackupViewModelService.Instance.SelectedLocalDrive = drvdetails;
                    string strDestination = string.Empty;
                    if (drvdetails.DriveConnectionType == DriveConnectionType.Wireless)
                    {
                        strDestination = drvdetails.DisplayName;
                    }
                    else
                    {
                        strDestination = drvdetails.Path.TrimEnd(':', '\\');
                    }
                    // An unchanged value propagates nothing, so the services keep what they
                    // already held.
                    LocalBackupDestination = strDestination;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BackupViewModel.UpdateLocalBackupDestination" + ex.Message);
            }
        }



        ///<summary>
        ///On Load program generates the client message and read Last backup status message from the server.
        ///</summary>
        private void UpdateLastBackupTime()
        {
            // The status value is taken as seconds since the Unix epoch in UTC, then shown in
            // local time. Example: 86400 is 2 Jan 1970 00:00 UTC before conversion. A value of 0
            // clears the text and leaves IsSuccess as it was.
            decimal lastbackupstatus = 0;
            bool status = false;
            try
            {
                ObjUtil.GetLastBackupStatus(CurrentUserData.Username, ref lastbackupstatus, ref status);
                if (lastbackupstatus != 0)
                {
                    string strlastbackupdateandtime = string.Empty;
                    strlastbackupdateandtime = (Convert.ToDouble(lastbackupstatus)).ToString();

                    DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    start = start.AddSeconds(Convert.ToDouble(strlastbackupdateandtime));
                    strlastbackupdateandtime = start.ToLocalTime().ToFormattedString();
                    string LastBackupLocal = ViewModelService.Instance.ConvertAndGetDateTime(strlastbackupdateandtime, "g");
                    LastBackupTime = LastBackupLocal;
                    IsSuccess = status;
                }
                else
                {
                    LastBackupTime = "";
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BackupViewModel.UpdateLastBackupTime" + ex.Message);
            }
        }

        private void Instance_SchedulerChanged()
        {
            // Send is synchronous, so the raising thread waits until ScheduleTime has been updated
            // on the captured context.
            uiContext.Send(new SendOrPostCallback(x =>
            {
                ScheduleTime = ObjUtil.GetNextScheduleTime(CurrentUserData.Username, ObjUtil);
            }), null);
        }

        private async void SelectBackupLocationCommandExecute(object o)
        {
            try
            {
                // No new destination can be chosen while a local backup is still running. The user
                // is warned and nothing changes.
                if (!ViewModelService.GetOperationStatus.IsLocalBackupComplete)
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPUNDERWAY"), PopupType.WARNING, WindowType.DEFAULT);
                    return;
                }

                // Builds the folder the browse window opens at. A UNC destination keeps only
                // server and share: "\\\\srv\\share\\dir" is trimmed and split to srv, share, dir,
                // giving "\\\\srv\\share". A UNC value therefore needs at least two segments. A
                // letter such as "E" gives "E:". If neither the express nor the local flag is set,
                // the window opens with an empty path.
                string path = "";
                if (IsExpressBackupSet)
                {
                    string[] arrDestinationPath = ViewModelService.Instance.ExpressBackupDestination.Trim(new char[] { '\\' }).Split('\\');
                    if (ViewModelService.Instance.ExpressBackupDestination.StartsWith(@"\"))
                    {
                        path = @"\\" + arrDestinationPath[0] + @"\" + arrDestinationPath[1];
                    }
                    else
                    {
                        path = arrDestinationPath[0] + @":";
                    }
                }
                else if (IsLocalBackupSet)
                {
                    string[] arrDestinationPath = ViewModelService.Instance.LocalBackupDestination.Trim(new char[] { '\\' }).Split('\\');
                    if (ViewModelService.Instance.LocalBackupDestination.StartsWith(@"\"))
                    {
                        path = @"\\" + arrDestinationPath[0] + @"\" + arrDestinationPath[1];
                    }
                    else
                    {
                        path = arrDestinationPath[0] + @":";
                    }
                }

                IDUserControlLib.TreeViewWindow tvW = new IDUserControlLib.TreeViewWindow(LocalizationUtility.GetLocalizedMessage("HDR_BROWSELOCATION"), "", false, false, false,
                    null, FolderSelectionType.BACKUP, true, null, FileSelectionType.FILE, true, path);
                // The owner window comes from the command parameter and is disabled before the
                // modal dialog opens. This method does not enable it again.
                tvW.Owner = Window.GetWindow(o as UserControl);
                tvW.Owner.IsEnabled = false;
                var res = tvW.ShowDialog();
                if (res.Value)
                {
                    DriveDetails drvdetails = null;
                    var SelectedTreeItem = tvW.CustomTree.SelectedTreeItem;
                    if (SelectedTreeItem != null)
                    {
                        // A network root, or an item directly under one, is rejected with a
                        // warning. Only shares or folders below them are accepted. After the
                        // warning, drvdetails stays null and nothing else happens.
                        if (SelectedTreeItem.IsNetworkRoot || SelectedTreeItem.Parent.IsNetworkRoot)
                        {
                            BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_BKP_INVALID_LOCATION"), PopupType.WARNING, WindowType.DEFAULT);
                        }
                        else
                        {
                            // UNC selections become Network drives named "Network". Other
                            // selections keep their tree name. RemovableStorageSource nodes are
                            // typed as Network and must pass CheckMapDrive.CheckForNetworkDrive,
                            // or the method stops.
                            if (SelectedTreeItem.FullPath.StartsWith(@"\\"))
                            {
                                drvdetails = new DriveDetails("Network", SelectedTreeItem.FullPath, DriveConnectionType.Network);
                            }
                            else
                            {
                                drvdetails = new DriveDetails(SelectedTreeItem.Name, SelectedTreeItem.FullPath, SelectedTreeItem.NodeType == DirectoryNodeType.RemovableStorageSource ? DriveConnectionType.Network : DriveConnectionType.Local);
                                if (drvdetails.DriveConnectionType == DriveConnectionType.Network)
                                {
                                    bool result = await CheckMapDrive.CheckForNetworkDrive(drvdetails.Path, ObjUtil);
                                    if (!result)
                                        return;
                                }
                            }
                        }
                    }
                    if (drvdetails != null)
                    {
                        // Paths that are not UNC must be reachable. Non-network drives use
                        // DriveInfo.IsReady. Mapped network drives are checked by name with the
                        // trailing backslash removed, for example "Z:\\" becomes "Z:". A failure
                        // shows the Wi-Fi or drive-not-connected warning and stops.
                        if (!drvdetails.Path.StartsWith(@"\"))
                        {
                            DriveInfo info = new DriveInfo(drvdetails.Path);
                            if (!(info.DriveType != DriveType.Network ? info.IsReady : CheckMapDrive.IsNetworkDriveConnected(info.Name.TrimEnd(@"\".ToCharArray()))))
                            {

                                if (drvdetails.DriveConnectionType == DriveConnectionType.Wireless)
                                {
                                    BriveDorMessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SELECT_WIFI_NOT_CONNECTED"), drvdetails.DisplayName), PopupType.WARNING, WindowType.DEFAULT);
                                }
                                else
                                {
                                    BriveDorMessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SELECT_DRIVE_NOT_CONNECTED"), drvdetails.DisplayName), PopupType.WARNING, WindowType.DEFAULT);
                                }
                                return;
                            }
                        }
                        // Stored credentials are looked up for the full path first, then for the
                        // first path segment. Example: "\\\\srv\\share" falls back to "srv". If
                        // none are found, or the user name or password is empty, the user is
                        // prompted. A failed prompt is traced and stops the method.
                        if (drvdetails.DriveConnectionType == DriveConnectionType.Network && !Util.IsDriveLocation(drvdetails.Path))
                        {
                            MapDriveUNCInfo networkCredetials = ObjUtil.ReadMapInformation(string.Empty, drvdetails.Path, false, true) ??
                                ObjUtil.ReadMapInformation(string.Empty, drvdetails.Path.Trim(@"\".ToCharArray()).Split('\\')[0], false, true);
                            if (networkCredetials == null || string.IsNullOrEmpty(networkCredetials.UserName) || string.IsNullOrEmpty(networkCredetials.Password))
                            {
                                VerifyNetworkPathWindow networkCredentials = new VerifyNetworkPathWindow(false, drvdetails.Path)
                                {
                                    Topmost = true
                                };
                                networkCredentials.ShowDialog();
                                if (!networkCredentials.status)
                                {
                                    ObjUtil.Write_UITrace(" Could not connect to the server: " + drvdetails.Path);
                                    return;
                                }
                            }

                        }
                        // Write access and free space are both checked on the path with
                        // strPortablePath appended, not on the drive root. Either failure shows a
                        // warning naming the drive (display name for wireless, trimmed path
                        // otherwise) and stops.
                        if (!await ObjUtil.ChkforWriteAccess_Folder(drvdetails.Path + @"\" + Client.Utility.UserDetails.strPortablePath + @"\", true))
                        {
                            string arg = string.Empty;
                            if (drvdetails.DriveConnectionType == DriveConnectionType.Wireless)
                            {
                                arg = drvdetails.DisplayName;
                            }
                            else
                            {
                                arg = drvdetails.Path.TrimEnd('\\', ':');
                            }
                            BriveDorMessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_PERMISSONDENIED"), arg), PopupType.WARNING, WindowType.DEFAULT);
                            return;
                        }
                        if (IsExpressBackupSet || IsLocalBackupSet)
                        {
                            if (!ObjUtil.CheckDiskSpace(CurrentUserData.Username, drvdetails.Path + @"\" + Client.Utility.UserDetails.strPortablePath + @"\"))
                            {
                                string arg = string.Empty;
                                if (drvdetails.DriveConnectionType == DriveConnectionType.Wireless)
                                {
                                    arg = drvdetails.DisplayName;
                                }
                                else
                                {
                                    arg = drvdetails.Path.TrimEnd('\\', ':');
                                }
                                BriveDorMessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_INSUFFICIENTSPACE"), arg), PopupType.WARNING, WindowType.DEFAULT);
                                return;
                            }
                        }
                        // Express saves to the Portable keys. Every other case, including when the
                        // local flag is also false, saves to the LocalPortable keys. A non-network
                        // drive accepted by Util.IsDriveLocation stores only its first character,
                        // such as "E". Network paths are stored with trailing colons and
                        // backslashes removed.
                        if (IsExpressBackupSet)
                        {
                            if (drvdetails.DriveConnectionType != DriveConnectionType.Network)
                            {
                                ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", Util.IsDriveLocation(drvdetails.Path) ? drvdetails.Path[0].ToString() : drvdetails.Path.ToString());
                            }
                            else
                            {
                                ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", drvdetails.Path.TrimEnd('\\', ':').ToString());
                            }
                            ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableNameAndType", $"{drvdetails.DisplayName}\u0008{drvdetails.DriveConnectionType}");
                            ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableType", drvdetails.DriveConnectionType.ToString());
                            if (drvdetails.DriveConnectionType == DriveConnectionType.Wireless)
                            {
                                ExpressBackupDestination = drvdetails.DisplayName;
                            }
                            else
                            {
                                ExpressBackupDestination = drvdetails.Path.TrimEnd('\\', ':');
                            }
                            BackupViewModelService.Instance.SelectedExpressDrive = drvdetails;

                            // The device information is created only after the destination has
                            // been persisted and published.
                            ObjUtil.CreateLocalDBDeviceInfo(CurrentUserData.Username);
                        }
                        else
                        {
                            if (drvdetails.DriveConnectionType != DriveConnectionType.Network)
                            {
                                ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", Util.IsDriveLocation(drvdetails.Path) ? drvdetails.Path[0].ToString() : drvdetails.Path);
                            }
                            else
                            {
                                ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", drvdetails.Path.TrimEnd('\\', ':').ToString());
                            }
                            ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableNameAndType", $"{drvdetails.DisplayName}\u0008{drvdetails.DriveConnectionType}");
                            ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableType", drvdetails.DriveConnectionType.ToString());
                            if (drvdetails.DriveConnectionType == DriveConnectionType.Wireless)
                            {
                                LocalBackupDestination = drvdetails.DisplayName;
                            }
                            else
                            {
                                LocalBackupDestination = drvdetails.Path.TrimEnd('\\', ':');
                            }
                            BackupViewModelService.Instance.SelectedLocalDrive = drvdetails;

                            ObjUtil.CreateLocalDBDeviceInfo(CurrentUserData.Username, false, GarviNix.Utility.BackupSetType.Local);
                        }
                        if (drvdetails != null)
                        {
                            string Drive = string.Empty;
                            if (drvdetails.DriveConnectionType == DriveConnectionType.Wireless)
                            {
                                Drive = drvdetails.DisplayName;
                            }
                            else
                            {
                                Drive = drvdetails.Path.TrimEnd('\\', ':');
                            }
                            // The chosen drive is sent over TCP in its display form. The local
                            // portable destination command is also sent in every non-express case.
                            TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.SetDestinationPathCommand, Drive) { IsProfileSpecific = false });
                            if (!IsExpressBackupSet)
                            {
                                TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.SetLocalPortableDestinationPath, Drive) { IsProfileSpecific = false });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BackupViewModel.SelectBackupLocationCommandExecute" + ex.Message);
            }
        }

        private void Instance_MappedDriveVisibilityStatusReceived(List<string> networkItems)
        {
            try
            {
                // The mapped-drive option is shown only when at least one network item exists and
                // online is selected. The list is stored for later use by the IsOnlineBackupSet
                // setter.
                IsMappedDriveBackupSet = networkItems.Any() && IsOnlineBackupSet;
                NetworkItems = networkItems;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BackupViewModel.Instance_MappedDriveVisibilityStatusReceived" + ex.Message);
            }
        }

        public bool IsMappedDriveBackupSet
        {
            get
            {
                return isMappedDriveBackupSet;
            }
            set
            {
                if (isMappedDriveBackupSet != value)
                {
                    isMappedDriveBackupSet = value;
                    RaisePropertyChanged(nameof(IsMappedDriveBackupSet));
                }
            }
        }


        bool isBackUpVisualCueVisible;
        /// <summary>
        /// Has no equality guard, so every assignment notifies. Turning the cue on also shows the
        /// IsOneDriveVisualCueVisible cue, but only when Util.GetOneDrivePath returns a non-empty
        /// path. Turning it off always hides that cue.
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
                
                if (IsBackUpVisualCueVisible)
                {
                    if(!string.IsNullOrEmpty(Util.GetOneDrivePath()))
                    {
                        IsOneDriveVisualCueVisible = true;
                    }
                }
                else
                {
                    IsOneDriveVisualCueVisible = false;
                }
                RaisePropertyChanged(nameof(IsBackUpVisualCueVisible));
                
            }
        }
        bool isOneDriveVisualCueVisible;
        public bool IsOneDriveVisualCueVisible
        {
            get
            {
                return isOneDriveVisualCueVisible;
            }

            set
            {
                isOneDriveVisualCueVisible = value;
                RaisePropertyChanged(nameof(IsOneDriveVisualCueVisible));
            }
        }

        bool isExpressOptionVisible;
        /// <summary>
        /// Starts false, is set true in the constructor, and is later driven by
        /// UpdateVisibilityForMicrocentreAccountEvent.
        /// </summary>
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
                    RaisePropertyChanged(nameof(IsExpressOptionVisible));
                }
            }
        }


    }
}
