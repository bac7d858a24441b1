/*
 * Drives the tray icon of a backup client as a WPF view model: it keeps the menu flags, tooltip
 * text and icon index that the tray view binds to, opens helper windows, and starts or focuses the
 * main GUI process. Settings come from INI files under AppPath plus IBCOMMON, read and written
 * through ObjUtil, and TrayViewModelService pushes most menu state in through events that the
 * constructor subscribes to. The constructor must run TrayInitializatons before any INI read,
 * because that method fills the file-name fields, ObjUtil, sUserName and the UI context. Work off
 * the UI thread comes from three places: a TCP client thread whose events report connects, login
 * changes and job results; a one-second monitor loop that restarts services and picks the icon;
 * and a timer that makes daily script calls. Those threads reach WPF objects through the
 * dispatcher or the captured SynchronizationContext.
 */
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Connect;
using GarviNix.TCP;
using GarviNix.Utility;
using GarviNix.Utility.NetworkManager;
using LorsaRel.View_Models;
using LorsaRel.ViewModels.TCP;
using LorsaRel.ViewModels.Utility;
using LorsaRel.Views;
using LorsaRel.Views.Windows;
using IDUserControlLib;
using IDUserControlLib.ViewModels;
using IDUserControlLib.ViewModels.BaseViewModels;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using Ionic.Zip;
using Sync;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Timers;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using ResourceDictionary = GarviNix.AppResource.ResourceDictionary;
namespace LorsaRel.ViewModels
{
    /// <summary>
    /// Relies on inherited members for AppPath, ExePath, ProfileName, ObjUtil and the INI name
    /// fields IBCOMMON, IBWINIDRIVEINI, ELMERAIDRIVE and IBWINSERVERINI. Nearly every INI path in
    /// the class is built as AppPath + IBCOMMON + "\\", with the user name as an extra folder for
    /// the per-user server INI.
    /// </summary>
    public class TrayViewModel : BaseViewModel
    {


        #region VARIABLES
        #region  Private Variables
        /// <summary>
        /// Public and static so start-up code outside this class can store the mutex here.
        /// ApplicationClose is the only place in this class that releases it, and it checks for
        /// null and a closed handle first.
        /// </summary>
        public static Mutex mutex;
        /// <summary>
        /// Command value handed to the Win32 ShowWindow call when an existing GUI window is brought
        /// back; the value 5 shows the window at its current size and position.
        /// </summary>
        private const int SW_NORMAL = 5;
        /// <summary>
        /// Display name used both as the GUI window title to search for and as the name inside
        /// messages. The constructor sets it from the product name on co-branded builds and from
        /// the StrPortable resource otherwise, and non-co-branded searches add a registered sign to
        /// it.
        /// </summary>
        private string strPortable = "";
        /// <summary>
        /// File name of the main GUI executable. It stays empty unless the GUI_EXE_NAME resource is
        /// non-empty; it is joined to ExePath to start the GUI and passed to the process helpers
        /// that list who runs it.
        /// </summary>
        private string BRIVEDOR_GUI_EXE_NAME = "";
        /// <summary>
        /// Set while DisconnectCommandExecute kills and restarts the GUI, so a second call arriving
        /// in that window returns at once instead of killing the new process.
        /// </summary>
        private bool IsMsgBoxShown = false;
        /// <summary>
        /// One-shot launch flags read by LaunchBriveDorCommandExecute, which turns them into the
        /// "Settings" or "Scheduler" start argument and clears the one it used.
        /// </summary>
        private bool IsSettingsCall = false;
        private bool IsManageScheduledJobsCall = false;
        internal static string appGuid = "80E7DE1D-E8EE-4491-8457-41E27EFB9CFD";
        /// <summary>
        /// Application id passed to ResourceDictionary.Resources.LoadResources in the constructor,
        /// after SetAppliactionDetails has already loaded resources for IDRIVEAPPLICATION.
        /// </summary>
        public static int appId = 1;
        /// <summary>
        /// Starts as Arial; the constructor replaces it with Util.GetSysFont(). Being static, the
        /// value is shared by every instance and by any code that reads it from outside.
        /// </summary>
        public static string strFontName = "Arial";
        /// <summary>
        /// Holds the latest value pushed by the service's UpdateShowSyncToolTipEvent.
        /// </summary>
        private bool bShowSyncToolTip;
        /// <summary>
        /// Both contexts are captured from SynchronizationContext.Current on the constructing
        /// thread: _syncContext at the start of the constructor and uiContext inside
        /// TrayInitializatons. Send calls on either marshal work back to that thread, so both must
        /// be captured on the UI thread.
        /// </summary>
        private SynchronizationContext uiContext;
        private readonly SynchronizationContext _syncContext;
        /// <summary>
        /// Last message from SetSyncToolTipEvent; the handler stores it and rebuilds the tooltip
        /// straight away.
        /// </summary>
        private string syncToolTipMessage = string.Empty;
        /// <summary>
        /// Balloon text shown after an automatic update. OnpreferencesLoaded can rewrite the brand
        /// word in this static string in place on co-branded builds.
        /// </summary>
        public static string AUTO_UPDATE_MESSAGE = "BriveDor is up-to-date";
        /// <summary>
        /// Starts at 3, but SetAppliactionDetails sets it to the portable value during
        /// construction. Later code branches on it to pick web links, sync handling, balloon-click
        /// behaviour and whether the monitor loop starts and stops sync.
        /// </summary>
        public int IDRIVEAPPLICATION = 3; //1 PORTABLE BRIVEDOR, 3 BRIVEDOR EXPRESS


        /// <summary>
        /// Marker file name that both ProceedWithOperation overloads look for in four places under
        /// ExePath and AppPath.
        /// </summary>
        private string SUPPORT_FILE = "avoidbackupforsupport";
        private string RESTORE_SET = "Restore ItemSet";

        /// <summary>
        /// Guard used by CheckForUpdatesCommand so a second update dialog is not opened while one
        /// is on screen; every path that sets it clears it in a finally block.
        /// </summary>
        private bool isUpdateCheckInProgress = false;
        private int imageIndex;
        /// <summary>
        /// Pass counter for ThreadNotifyMethod. As a long field it keeps counting across every pass
        /// and any later run of that method; at one pass per second it cannot overflow in practice.
        /// </summary>
        long nCount = 0;

        /// <summary>
        /// First notification window, created at the top of the constructor so its view model can
        /// be published at once. ShowStatussCommand reuses it for the status view and only creates
        /// a new one if it is null.
        /// </summary>
        private DesktopNotification frmStatusNotify;
        /// <summary>
        /// Progress window created near the end of the constructor and reused for every show. Its
        /// DataContext is a ShowProgressViewModel whose UserName decides whether progress is shown
        /// locally or sent to the GUI.
        /// </summary>
        private ShowProgress showProgress;
        /// <summary>
        /// Time of the last daily restart of the web process. It starts as default(DateTime), so
        /// CalculateTimeDifference sees the first check as far more than a day old.
        /// </summary>
        private DateTime ProcessRestartTimer;
        /// <summary>
        /// Value of the Id resource. "1" and "4" enable the daily script calls, "4" selects the
        /// web-executable branch of remote manage, and the value is passed as the argument when the
        /// web executable starts.
        /// </summary>
        private string AppID = string.Empty;
        /// <summary>
        /// Set to false after each GUI launch. Static, so the value is shared by every instance of
        /// this class.
        /// </summary>
        private static bool m_MainUILoadComplete = true;

        private bool isUpgradeStorageVisible = false;

        /// <summary>
        /// Second notification window, used for backup results and error notifications.
        /// ThreadNotifyMethod and the notification handlers create it on the dispatcher and all
        /// check for null first, so at most one is created.
        /// </summary>
        private DesktopNotification frmNotifyBackupStatus = null;
        /// <summary>
        /// Which view model this holds depends on which handler ran last:
        /// Instance_DesktopNotificationEventRecieved creates a standalone instance if none exists,
        /// while ShowBackupNotification replaces it with the DataContext of frmNotifyBackupStatus.
        /// </summary>
        private DesktopNotifyViewModel desktopNotifyViewModel;
        /// <summary>
        /// Latest percentage text from ScheduleBackupPercentageEvent. SetTrayToolTip appends it in
        /// brackets while a scheduled backup runs and clears it when no backup is running.
        /// </summary>
        private string trayScheduleBackupPercentage = string.Empty;
        /// <summary>
        /// Set once a login change arrives over TCP and not cleared in this class; from then on
        /// every backup notification marks its view model as following a login change.
        /// </summary>
        private bool isLoginChanged = false;
        /// <summary>
        /// Start-up mode from the constructor argument. OnpreferencesLoaded trims it and compares
        /// it without case to "senderr", "proxytab" and "mininstall"; other values only skip those
        /// start-up windows.
        /// </summary>
        private string _installType = string.Empty;
        /// <summary>
        /// Sync tooltip saved when the network drops and put back when it returns; it is empty
        /// whenever the network is up.
        /// </summary>
        private string prevSyncMessage = string.Empty;
        /// <summary>
        /// Current account name from the UserName key of the common INI. Many per-user INI paths
        /// use it as a folder name, so it is read at start-up, re-read by OnpreferencesLoaded and
        /// Instance_GetUserName, and replaced on every login change.
        /// </summary>
        private string sUserName;
        /// <summary>
        /// Mirror of NetworkManager.IsAvailable, updated by NetworkManager_AvailabilityChanged.
        /// </summary>
        private bool isNetworkAvailable;
        /// <summary>
        /// Timer behind the daily script calls. StartTimerForScriptCalls creates it, ShowNotificMsg
        /// gives it the first delay and starts it, and the tick handler resets the interval to a
        /// day.
        /// </summary>
        System.Timers.Timer timer_NotificMsg;

        #endregion

        #region Public Variables

        /// <summary>
        /// Name of the scheduler data file from the schDataFile resource. ContextMenuOpenCommand
        /// reads its "status" tag to enable or disable the disable-all entry.
        /// </summary>
        public string SCHDATAFILE
        {
            get;
            private set;
        }

        /// <summary>
        /// Name of a file under ExePath that records AppPath. TrayInitializatons writes it only
        /// when it does not yet exist.
        /// </summary>
        public string IBLOCAL_PATH_FILE_NAME
        {
            get;
            private set;
        }

        /// <summary>
        /// Index of the tray icon image, set from TrayIconIndexValueEvent and bound by the view.
        /// </summary>
        public int ImageIndex
        {
            get { return imageIndex; }
            set
            {
                // Change notification is raised only when the value actually changes.
                if (imageIndex != value)
                {
                    imageIndex = value;
                    RaisePropertyChanged("ImageIndex");
                }
            }
        }

        /// <summary>
        /// Like ImageIndex, this one notifies only on a real change, unlike the plain flag
        /// properties further down, which notify on every set.
        /// </summary>
        public bool IsUpgradeStorageVisible
        {
            get { return isUpgradeStorageVisible; }
            set
            {
                if (isUpgradeStorageVisible != value)
                {
                    isUpgradeStorageVisible = value;
                    RaisePropertyChanged("IsUpgradeStorageVisible");
                }
            }
        }

        #endregion

        public delegate void ProxyWindowOpenHandler();
        public event ProxyWindowOpenHandler ProxyWindowOpenReceived;

        /// <summary>
        /// CloseAppEvent is raised by QuitTrayCommand with a null-conditional call, so having no
        /// subscribers is fine; subscribers run before the process is closed.
        /// </summary>
        public delegate void CloseApp();
        public event CloseApp CloseAppEvent;

        /// <summary>
        /// Carries a window type string and the sending view model. The types handled are
        /// "ErrorReport", "ActivityLog" and "ProxySettingsWindow"; the constructor subscribes
        /// TrayViewModel_OpenSubWindowEvent before anything in this class can raise it.
        /// </summary>
        public delegate void OpenSubWindow(String subWindowType, TrayViewModel vm);
        public event OpenSubWindow OpenSubWindowEvent;

        public delegate void ShowBallon(string title, string message);
        public event ShowBallon ShowBallonEvent;
        #endregion
        #region Constructor

        /// <summary>
        /// Fixes the application type to the portable value and loads resources for it. The
        /// assignment comes first, so a failure inside LoadResources is only traced and the type is
        /// already set.
        /// </summary>
        void SetAppliactionDetails()
        {
            try
            {
                IDRIVEAPPLICATION = (int)ApplicationType.PORTABLE_BRIVEDOR;
                ResourceDictionary.Resources.LoadResources(IDRIVEAPPLICATION);
            }
            catch (Exception ex)
            {
                ObjUtil.WriteLargeFileTrace("Error in TrayViewModel.SetAppliactionDetails" + ex.Message);
            }
        }

        public TrayViewModel(string installType)
        {
            // Creates the script-call timer first, so it exists by the time OnpreferencesLoaded,
            // called later in this constructor, computes its delay and starts it.
            StartTimerForScriptCalls();
            //display initial screen to avoid delay
            this.frmStatusNotify = new DesktopNotification();
            // The notification window is created before anything else. Its view model is published
            // for the service to use, so status can be shown without delay.
            TrayViewModelService.Instance.desktopViewModel = (DesktopNotifyViewModel)this.frmStatusNotify.DataContext;

            // strPortable must be set before anything searches for the GUI window by title or
            // formats a message with it.
            this.strPortable = Util.IsCoBrandProduct ? Util.ProductName : ResourceDictionary.Resources.GetResource("StrPortable");
            // On a thread without a context, SynchronizationContext.Current is null and the later
            // Send calls through _syncContext would throw; the constructor is expected to run on
            // the UI thread.
            _syncContext = SynchronizationContext.Current;
            this._installType = installType;
            SetAppliactionDetails();
            // Loads resources a second time, now with appId, after SetAppliactionDetails loaded
            // them for IDRIVEAPPLICATION.
            ResourceDictionary.Resources.LoadResources(appId);
            // The tray flag starts off.
            TrayVisibility = false;
            strFontName = Util.GetSysFont();
            // Records the current Windows profile name as the profile user before any INI access.
            Util.SetCurrentProfileUser(Util.GetCurrentProfilename());
            ObjUtil.Write_TrayTrace("Tray initializing...");
            // Subscribed before OnpreferencesLoaded runs below, because that method can raise
            // OpenSubWindowEvent without a null check.
            this.OpenSubWindowEvent += TrayViewModel_OpenSubWindowEvent;
            // Id and GUI_EXE_NAME come from the resources loaded just above. An empty GUI_EXE_NAME
            // leaves BRIVEDOR_GUI_EXE_NAME empty.
            this.AppID = ResourceDictionary.Resources.GetResource("Id");
            if (ResourceDictionary.Resources.GetResource("GUI_EXE_NAME").Length > 0)
            {
                BRIVEDOR_GUI_EXE_NAME = ResourceDictionary.Resources.GetResource("GUI_EXE_NAME");
            }
            try
            {
                //ASYNC CLIENT CONNECT
                Thread asyncThread = new Thread(new ThreadStart(TCPTrayClientOperations.Instance.CreateClient));
                // The TCP client connects on its own thread so the constructor does not wait for
                // the service.
                asyncThread.Start();
                // TrayInitializatons must run before the calls below, because it sets the INI
                // names, ObjUtil, sUserName and the UI context they use.
                TrayInitializatons();
                // From here the singleton service can push menu state into this instance. The
                // service keeps a reference to this instance through each handler for as long as
                // the service lives.
                TrayViewModelServiceEventSubscription();
                // Reads the sync flags for sUserName, which TrayInitializatons has just loaded.
                SetSyncVisbility();
                // Called directly at start-up with a null argument. This also reads sUserName
                // again and starts the notification thread.
                OnpreferencesLoaded(null);
                
                // Writes the current profile name, with special characters stripped, as the
                // Profile key in both sync configuration files of sUserName.
                // SetCureentUserDetailsIfNeeded repeats these two writes when the profile changes.
                UserSettingsReaderWriter.SetConfigurationValue(PathEngine.GetSyncConfigFullFilePath(sUserName), ConfigurationKey.Profile, Util.StripSpecialChars(Util.GetCurrentProfilename()));
                UserSettingsReaderWriter.SetConfigurationValue(PathEngine.GetSyncAppDataFullFilePath(sUserName), ConfigurationKey.Profile, Util.StripSpecialChars(Util.GetCurrentProfilename()));
                showProgress = new ShowProgress();
                ObjUtil.Write_TrayTrace("Tray constructor execution finished...");
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.TrayViewModel, reason: " + ex.Message);
            }
        }

        /// <summary>
        /// Can only hide the upgrade-storage entry: a non-partner plan leaves
        /// UpgradeStorageVisibilty as it was. Called after each login change so the new user's plan
        /// is checked.
        /// </summary>
        private void UpdateVisibilityForRalvabexAccount()
        {
            try
            {
                string sTmpUserName = string.Empty;
                string sPlan = string.Empty;
                // The user name comes from the common INI and the plan from that user's server
                // INI, in a folder named after the user. An empty name makes the second path point
                // at the common folder itself.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sTmpUserName);
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + sTmpUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PLAN", ref sPlan);
                // Partner plans never show the upgrade-storage entry.
                if (sPlan.Trim().ToLowerInvariant() == "PARTNER".ToLowerInvariant())
                {
                    this.UpgradeStorageVisibilty = false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.UpdateVisibilityForRalvabexAccount, reason: " + ex.Message);
            }
        }
        private void StartTimerForScriptCalls()
        {
            try
            {
                this.timer_NotificMsg = new System.Timers.Timer();
                // The timer is created here but not started. ShowNotificMsg sets the real first
                // interval and starts it.
                timer_NotificMsg.Interval = 24 * 60 * 60 * 1000;//1 Day
                // No SynchronizingObject is set, so the handler runs on a thread-pool thread, not
                // the UI thread.
                timer_NotificMsg.Elapsed += new ElapsedEventHandler(timer_SchStatus_Tick);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.timer_SchStatus_Tick" + ex.Message);
            }
        }
        private void ShowNotificMsg()
        {
            try
            {
                ObjUtil.Write_TrayTrace("ShowNotificMsg  call");
                string sTmpUserName = string.Empty;
                // The stored time is kept in each user's server INI, so each account has its own
                // daily schedule.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sTmpUserName);
                string sTimestamp = string.Empty;
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + sTmpUserName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "NotificMsgTime", ref sTimestamp);
                if (string.IsNullOrEmpty(sTimestamp))
                {
                    // No stored time means the calls have never run for this user, so fire after 2
                    // minutes.
                    timer_NotificMsg.Interval = 2 * 60 * 1000;//2 Mins
                }
                else
                {
                    // The stored value is DateTime ticks written by the tick handler, so the delay
                    // until the next daily run can be worked out from it.
                    DateTime now = DateTime.Now;
                    // A non-numeric stored value throws here, and the catch below leaves the timer
                    // unstarted.
                    long iTicks = Convert.ToInt64(sTimestamp);
                    // Example: a stored value read back from DateTime.Now.Ticks gives the exact
                    // local time of the last run, and the span below is measured from there.
                    DateTime past = new DateTime(iTicks);
                    TimeSpan sTimeSpan = now.Subtract(past);
                    // A negative span means the stored time is in the future, for example after
                    // the clock was set back. Wait a full day in that case.
                    if (sTimeSpan.Days < 0)
                    {
                        timer_NotificMsg.Interval = 24 * 60 * 60 * 1000;
                    }
                    else if (sTimeSpan.Days >= 1)
                    {
                        timer_NotificMsg.Interval = 2 * 60 * 1000;//2 Mins
                    }
                    else
                    {
                        // Less than a day has passed, so wait out the rest of the day plus 2
                        // minutes. Example: 5 h elapsed is 18,000,000 ms; 86,400,000 - 18,000,000
                        // + 120,000 = 68,520,000 ms, about 19 h 2 min.
                        double mins = sTimeSpan.TotalMilliseconds;
                        if ((24 * 60 * 60 * 1000 - mins) > 0)
                        {
                            timer_NotificMsg.Interval = 2 * 60 * 1000 + (int)(24 * 60 * 60 * 1000 - sTimeSpan.TotalMilliseconds);
                        }
                        else
                        {
                            timer_NotificMsg.Interval = 24 * 60 * 60 * 1000;
                        }
                    }

                }
                // The interval is set before Start, so the first tick uses the delay just worked
                // out.
                timer_NotificMsg.Start();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.ShowNotificMsg: " + ex.Message);
            }
        }

        /// <summary>
        /// Fires on a thread-pool thread. It stamps the run time first, then makes the script calls
        /// only when a user name and a decryptable password both exist.
        /// </summary>
        private void timer_SchStatus_Tick(object sender, EventArgs e)
        {
            try
            {
                ObjUtil.Write_TrayTrace("Calling timer_SchStatus_Tick..");
                // Every run resets the interval to a full day. The shortened interval set in
                // ShowNotificMsg applies only to the first run.
                timer_NotificMsg.Interval = 24 * 60 * 60 * 1000;//1 Day
                string sTmpUsername = string.Empty;
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sTmpUsername);
                // With no user the method returns before writing a timestamp; the timer still
                // ticks again a day later, because the interval was already reset above.
                if (string.IsNullOrEmpty(sTmpUsername))
                {
                    return;
                }
                // The timestamp is written before the password check, so a missing password still
                // pushes the next attempt a full day out.
                string sTimestamp = DateTime.Now.Ticks.ToString();
                ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\" + sTmpUsername.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "NotificMsgTime", sTimestamp);
                string sTmpPassword = string.Empty;
                // The password file is "<user>.txt" in the user's folder; DecryptPwd turns its
                // content into the password passed to the script calls.
                ObjUtil.Read_File(AppPath + IBCOMMON + "\\" + sTmpUsername.Trim() + "\\", (sTmpUsername.Trim() + ".txt"), ref sTmpPassword);
                sTmpPassword = Util.DecryptPwd(sTmpPassword);
                if (string.IsNullOrEmpty(sTmpPassword))
                {
                    return;
                }
                // The script calls are made only for AppID "1" or "4", on their own thread, so the
                // timer thread is not held up by network calls.
                if (this.AppID == "1" || this.AppID == "4")
                {
                    Thread oScriptCallthreadShow = new Thread(() =>
                    {
                        ScriptCalls(sTmpUsername, sTmpPassword);
                    });
                    oScriptCallthreadShow.Start();
                }
                Thread.Sleep(10);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in Preferences.timer_NotificMsg_Tick: " + ex.ToString());
            }
        }

        /// <summary>
        /// Runs on its own thread started by the tick handler. Both calls receive the computer name
        /// looked up for the user; an exception in the first call skips the second and is only
        /// traced.
        /// </summary>
        private void ScriptCalls(string sTmpUsername, string sTmpPassword)
        {
            try
            {
                ObjUtil.Write_TrayTrace("ScriptCalls call");
                this.ObjUtil.ActivateLocalScripCall(sTmpUsername, sTmpPassword, ObjUtil.GetCompName(sTmpUsername), true);
                this.ObjUtil.SendOSInfoScriptCall(sTmpUsername, sTmpPassword, ObjUtil.GetCompName(sTmpUsername), true, false);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("ScriptCalls: " + ex.ToString());
            }
        }
        private void SetSyncVisbility()
        {
            try
            {
                string strSyncEnabled = string.Empty;

                // Reads from the "Sync" section of the per-user server INI, not from the main
                // section used by most other reads here.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, "Sync", "HasSyncAccount", ref strSyncEnabled);
                // No sync account (empty or "0") hides sync for good. Otherwise sync becomes
                // visible only when SyncEnabled is "1", and the flag is left unchanged for other
                // values.
                if (string.IsNullOrEmpty(strSyncEnabled) || strSyncEnabled.Trim() == "0")
                {
                    IsSyncVisible = false;
                    return;
                }

                string IsSyncEnabled = string.Empty;
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, "Sync", "SyncEnabled", ref IsSyncEnabled);
                // Example: HasSyncAccount "1" and SyncEnabled "0" leave IsSyncVisible as it was,
                // neither showing nor hiding sync.
                if (IsSyncEnabled.Trim() == "1")
                {
                    IsSyncVisible = true;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.WriteLargeFileTrace("Error in TrayViewModel.SetSyncVisbility" + ex.Message);
            }
        }

        /// <summary>
        /// Each handler added here is a method of this instance; none is removed in this class.
        /// </summary>
        private void TrayViewModelServiceEventSubscription()
        {
            try
            {
                TrayViewModelService.Instance.UpdateUpgradeStorageVisibilityEvent += Instance_UpdateUpgradeStorageVisibilityEvent;
                TrayViewModelService.Instance.ShowBackupNotificationEvent += Instance_ShowBackupNotificationEvent;
                TrayViewModelService.Instance.IsDisableAllSchEnabledEvent += Instance_IsDisableAllSchEnabledEvent;
                TrayViewModelService.Instance.RaiseCallBriveDorWebLinksEvent += Instance_RaiseCallBriveDorWebLinksEvent;
                TrayViewModelService.Instance.UpdateShowSyncToolTipEvent += Instance_UpdateShowSyncToolTipEvent;
                TrayViewModelService.Instance.SetSyncToolTipEvent += Instance_SetSyncToolTipEvent;
                TrayViewModelService.Instance.TrayIconIndexValueEvent += Instance_TrayIconIndexValueEvent;
                TrayViewModelService.Instance.UpdateSyncStatusEvent += Instance_UpdateSyncStatusEvent;
                TrayViewModelService.Instance.UpdateToolTipEvent += Instance_UpdateToolTipEvent;
                TrayViewModelService.Instance.UpdateIsSyncVisibleEvent += Instance_UpdateIsSyncVisibleEvent;
                TrayViewModelService.Instance.UpdateIsSyncMenuEnableEvent += Instance_UpdateIsSyncMenuEnableEvent;
                TrayViewModelService.Instance.UpdateIsSyncFolderEnableEvent += Instance_UpdateIsSyncFolderEnableEvent;
                TrayViewModelService.Instance.UpdateSyncPauseEvent += Instance_UpdateSyncPauseEvent;
                TrayViewModelService.Instance.UpdateSchPauseEnableEvent += Instance_UpdateSchPauseEnableEvent;
                TrayViewModelService.Instance.UpdateSchResumeEnableEvent += Instance_UpdateSchResumeEnableEvent;
                TrayViewModelService.Instance.UpdateDisableAllSchVisibleEvent += Instance_UpdateDisableAllSchVisibleEvent;
                TrayViewModelService.Instance.UpdateManageAllSchJobsEvent += Instance_UpdateManageAllSchJobsEvent;
                TrayViewModelService.Instance.UpdateScheduledStatusEvent += Instance_UpdateScheduledStatusEvent;
                TrayViewModelService.Instance.UpdateEnableWebAccessEvent += Instance_UpdateEnableWebAccessEvent;
                TrayViewModelService.Instance.UpdateDisableWebAccessEvent += Instance_UpdateDisableWebAccessEvent;
                TrayViewModelService.Instance.UpdateShowProgressEnableEvent += Instance_UpdateShowProgressEnableEvent;
                TrayViewModelService.Instance.UpdateStatusEnabledEvent += Instance_UpdateStatusEnabledEvent;
                TrayViewModelService.Instance.UdateSchedulerEnabledEvent += Instance_UdateSchedulerEnabledEvent;
                TrayViewModelService.Instance.UpdateScheduledPauseVisibleEvent += Instance_UpdateScheduledPauseVisibleEvent;
                TrayViewModelService.Instance.ScheduleBackupPercentageEvent += Instance_ScheduleBackupPercentageEvent;
            }
            catch (Exception ex)
            {
                ObjUtil.WriteLargeFileTrace("Error in TrayViewModel.TrayViewModelServiceEventSubscription" + ex.Message);
            }
        }

        #region TrayViewModelService EventSubscription Methods

        /// <summary>
        /// Each handler in this region copies one value from the service into a bound property. The
        /// try/catch keeps an exception from a property-change listener from reaching the service
        /// that raised the event.
        /// </summary>
        private void Instance_UpdateUpgradeStorageVisibilityEvent(bool status)
        {
            try
            {
                this.UpgradeStorageVisibilty = status;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_UpdateUpgradeStorageVisibilityEvent" + ex.Message);
            }
        }

        /// <summary>
        /// ShowBackupNotification walks the NotifyUsers list and may show one error notification.
        /// </summary>
        private void Instance_ShowBackupNotificationEvent()
        {
            try
            {
                ShowBackupNotification();
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_ShowBackupNotificationEvent" + ex.Message);
            }
        }

        private void Instance_IsDisableAllSchEnabledEvent(bool status)
        {
            try
            {
                this.IsDisableAllSchEnabled = status;
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_IsDisableAllSchEnabledEvent" + ex.Message);
            }
        }

        /// <summary>
        /// Only stores the text; the tooltip shows it on its next rebuild while a scheduled backup
        /// is running.
        /// </summary>
        private void Instance_ScheduleBackupPercentageEvent(string status) {
            try {
                this.trayScheduleBackupPercentage = status;
            }
            catch (Exception ex) {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_ScheduleBackupPercentageEvent" + ex.Message);
            }
        }
        /// <summary>
        /// Lets the service open web links using this instance's credential lookup and HTTP post.
        /// </summary>
        private void Instance_RaiseCallBriveDorWebLinksEvent(string v, string strUserName)
        {
            try
            {
                CallBriveDorWebLinks(v, strUserName);
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_RaiseCallBriveDorWebLinksEvent" + ex.Message);
            }
        }

        private void Instance_UpdateShowSyncToolTipEvent(bool status)
        {
            try
            {
                this.bShowSyncToolTip = status;
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_UpdateShowSyncToolTipEvent" + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the flag handlers, this one also rebuilds the whole tooltip, which re-reads
        /// several INI values.
        /// </summary>
        private void Instance_SetSyncToolTipEvent(string message)
        {
            try
            {
                syncToolTipMessage = message;
                SetTrayToolTip();
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_SetSyncToolTipEvent" + ex.Message);
            }
        }


        private void Instance_UpdateScheduledPauseVisibleEvent(bool status)
        {
            try
            {
                this.ScheduledPauseVisible = status;
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_UpdateScheduledPauseVisibleEvent" + ex.Message);
            }
        }


        private void Instance_UdateSchedulerEnabledEvent(bool status)
        {
            try
            {
                this.SchedulerEnabled = status;
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_UdateSchedulerEnabledEvent" + ex.Message);
            }
        }

        private void Instance_UpdateStatusEnabledEvent(bool status)
        {
            try
            {
                this.StatusEnabled = status;
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_UpdateStatusEnabledEvent" + ex.Message);
            }
        }

        private void Instance_UpdateShowProgressEnableEvent(bool status)
        {
            try
            {
                this.ShowProgressEnable = status;
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_UpdateStatusEnabledEvent" + ex.Message);
            }
        }

        private void Instance_UpdateEnableWebAccessEvent(bool status)
        {
            try
            {
                this.EnableWebAccess = status;
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_UpdateEnableWebAccessEvent" + ex.Message);
            }
        }

        private void Instance_UpdateDisableWebAccessEvent(bool status)
        {
            try
            {
                this.DisableWebAccess = status;
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_UpdateDisableWebAccessEvent" + ex.Message);
            }
        }

        private void Instance_UpdateScheduledStatusEvent(bool status)
        {
            try
            {
                this.ScheduledStatus = status;
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_UpdateScheduledStatusEvent" + ex.Message);
            }
        }
        private void Instance_UpdateManageAllSchJobsEvent(bool status)
        {
            try
            {
                this.ManageAllSchJobs = status;
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_UpdateManageAllSchJobsEvent" + ex.Message);
            }
        }
        private void Instance_UpdateDisableAllSchVisibleEvent(bool status)
        {
            try
            {
                this.DisableAllSchVisible = status;
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_UpdateDisableAllSchVisibleEvent" + ex.Message);
            }
        }

        private void Instance_UpdateSchResumeEnableEvent(bool status)
        {
            try
            {
                this.SchResumeEnable = status;
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_UpdateSchResumeEnableEvent" + ex.Message);
            }
        }

        private void Instance_UpdateSchPauseEnableEvent(bool status)
        {
            try
            {
                this.SchPauseEnable = status;
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_UpdateSchPauseEnableEvent" + ex.Message);
            }
        }

        private void Instance_UpdateSyncPauseEvent(bool status)
        {
            try
            {
                this.SyncPause = status;
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_UpdateSyncPauseEvent" + ex.Message);
            }
        }


        private void Instance_UpdateIsSyncVisibleEvent(bool status)
        {
            try
            {
                this.IsSyncVisible = status;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_UpdateIsSyncVisibleEvent" + ex.Message);
            }
        }

        private void Instance_UpdateIsSyncMenuEnableEvent(bool status)
        {
            try
            {
                this.IsSyncMenuEnable = status;
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_UpdateIsSyncMenuEnableEvent" + ex.Message);
            }
        }

        private void Instance_UpdateIsSyncFolderEnableEvent(bool status)
        {
            try
            {
                this.IsSyncFolderEnable = status;
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_UpdateIsSyncFolderEnableEvent" + ex.Message);
            }
        }

        private void Instance_UpdateSyncStatusEvent(bool status)
        {
            try
            {
                this.SyncStatus = status;
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_UpdateSyncStatusEvent" + ex.Message);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The plain flags from here on raise PropertyChanged on every set, even when the value is
        /// unchanged, so bindings refresh each time the service pushes a value.
        /// </summary>
        bool schPauseEnable;
        public bool SchPauseEnable
        {
            get
            {
                return schPauseEnable;
            }
            set
            {
                schPauseEnable = value;
                RaisePropertyChanged("SchPauseEnable");
            }
        }

        bool schResumeEnable;
        public bool SchResumeEnable
        {
            get
            {
                return schResumeEnable;
            }
            set
            {
                schResumeEnable = value;
                RaisePropertyChanged("SchResumeEnable");
            }
        }

        bool disableAllSchVisible;
        public bool DisableAllSchVisible
        {
            get
            {
                return disableAllSchVisible;
            }
            set
            {
                disableAllSchVisible = value;
                RaisePropertyChanged("DisableAllSchVisible");
            }
        }

        /// <summary>
        /// This flag and IsUpgradeStorageEnabled notify only when the value changes.
        /// </summary>
        bool isDisableAllSchEnabled;
        public bool IsDisableAllSchEnabled
        {
            get
            {
                return isDisableAllSchEnabled;
            }
            set
            {
                if (isDisableAllSchEnabled != value)
                {
                    isDisableAllSchEnabled = value;
                    RaisePropertyChanged("IsDisableAllSchEnabled");
                }
            }
        }

        bool isUpgradeStorageEnabled;
        public bool IsUpgradeStorageEnabled
        {
            get
            {
                return isUpgradeStorageEnabled;
            }
            set
            {
                if (isUpgradeStorageEnabled != value)
                {
                    isUpgradeStorageEnabled = value;
                    RaisePropertyChanged("IsUpgradeStorageEnabled");
                }
            }
        }

        /// <summary>
        /// Written on each menu open by ContextMenuOpenCommand and IsShowUpgrade, by the service
        /// event and after login changes; the last writer decides what the menu shows.
        /// </summary>
        bool upgradeStorageVisibilty;
        public bool UpgradeStorageVisibilty
        {
            get
            {
                return upgradeStorageVisibilty;
            }
            set
            {
                upgradeStorageVisibilty = value;
                RaisePropertyChanged("UpgradeStorageVisibilty");
            }
        }

        bool syncPause;
        public bool SyncPause
        {
            get
            {
                return syncPause;
            }
            set
            {
                syncPause = value;
                RaisePropertyChanged("SyncPause");
            }
        }

        bool syncStatus;
        public bool SyncStatus
        {
            get
            {
                return syncStatus;
            }
            set
            {
                syncStatus = value;
                RaisePropertyChanged("SyncStatus");
            }
        }
        #endregion

        /// <summary>
        /// The service sends only the body; the TrayToolTip setter adds the product prefix and the
        /// length cap.
        /// </summary>
        private void Instance_UpdateToolTipEvent(string message)
        {
            TrayToolTip = message;
        }

        /// <summary>
        /// ImageIndex notifies only on change, so repeating the same index each second from the
        /// monitor loop does not redraw the icon.
        /// </summary>
        private void Instance_TrayIconIndexValueEvent(int val)
        {
            ImageIndex = val;
        }

        /// <summary>
        /// Must run on the UI thread because it creates a WPF window; callers go through
        /// _syncContext.Send. The window is found by its title "Preferences", so at most one is
        /// open.
        /// </summary>
        private void ProxyWindowDialog()
        {
            try
            {
                // FindWindow returns 0 when no window has that title. Only then is a new
                // Preferences window created; otherwise the existing one is brought forward.
                int iWndHandler = FindWindow(null, "Preferences");
                if (iWndHandler == 0)
                {
                    LorsaRel.Views.Preferences preferencesForm = new LorsaRel.Views.Preferences();
                    preferencesForm.WindowStartupLocation = WindowStartupLocation.Manual;
                    //Calculate the position of WPF Form
                    var width = SystemParameters.PrimaryScreenWidth;
                    var height = SystemParameters.PrimaryScreenHeight;
                    var windowWidth = preferencesForm.Width;
                    var windowHeight = preferencesForm.Height;
                    // The window is placed in the bottom-right corner of the primary screen.
                    // Example: 1920x1080 screen and 400x300 window give Left 1520, Top 780.
                    var xpos = width - windowWidth;
                    var ypos = height - windowHeight;
                    preferencesForm.Left = xpos;
                    preferencesForm.Top = ypos;
                    preferencesForm.Show();
                    // Topmost is set only when the window is already active right after Show.
                    if (preferencesForm.IsActive)
                    {
                        preferencesForm.Topmost = true;
                    }
                    return;
                }
                SetForegroundWindow(iWndHandler);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.ProxyWindowDialog, reason: " + ex.Message);
            }
        }

        /// <summary>
        /// Reuses the one window created in the constructor. A closed WPF window cannot be shown
        /// again, so any exception from Show is only traced here.
        /// </summary>
        private void ShowProgressWindowDialog()
        {
            try
            {
                showProgress.Show();

                if (showProgress.IsActive)
                {
                    showProgress.Topmost = true;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.ShowProgressWindowDialog, reason: " + ex.Message);
            }
        }

        /// <summary>
        /// Each window type is looked up by its title before one is created, so at most one of each
        /// is open at a time; unknown type strings are ignored.
        /// </summary>
        void TrayViewModel_OpenSubWindowEvent(String subWindowType, TrayViewModel vm)
        {
            try
            {
                if (subWindowType == "ErrorReport")
                {
                    int iWndHandler = FindWindow(null, "SendErrorReport");

                    if (iWndHandler == 0)
                    {
                        // The error report and activity log windows open centred on the screen,
                        // while the Preferences window goes to the bottom-right corner.
                        LorsaRel.Views.SendErrorReport sendErrorReport = new LorsaRel.Views.SendErrorReport();
                        sendErrorReport.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        sendErrorReport.Show();
                    }
                    else
                    {
                        SetForegroundWindow(iWndHandler);
                    }
                }

                else if (subWindowType == "ActivityLog")
                {
                    int iWndHandler = FindWindow(null, "ActivityLog");
                    if (iWndHandler == 0)
                    {
                        LorsaRel.Views.ActivityLogLaunch activityLog = new LorsaRel.Views.ActivityLogLaunch();
                        activityLog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        activityLog.Show();

                    }
                    else
                    {
                        SetForegroundWindow(iWndHandler);
                    }
                }

                else if (subWindowType == "ProxySettingsWindow")
                {
                    // The proxy window is shown through the context captured in the constructor,
                    // because the event can arrive from a non-UI thread.
                    _syncContext.Send(x =>
                    {
                        ProxyWindowDialog();
                    }, null);
                }
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.TrayViewModel_OpenSubWindowEvent, reason: " + ex.Message);
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Each command property below creates its RelayCommand on first read and caches it; the
        /// setter lets the caller replace the cached command.
        /// </summary>
        RelayCommand onMouseMove;
        public RelayCommand OnMouseMove
        {
            get
            {
                if (onMouseMove == null)
                {
                    // Moving the mouse over the tray runs Commandcheck, so the tooltip is rebuilt
                    // from the INI files and helper caches on each hover.
                    onMouseMove = new RelayCommand(Commandcheck);
                }
                return onMouseMove;
            }
            set
            {
                onMouseMove = value;
            }
        }

        RelayCommand onlineHelpCommand;
        public RelayCommand OnlineHelpCommand
        {
            get
            {
                if (onlineHelpCommand == null)
                {
                    onlineHelpCommand = new RelayCommand(OnlineHelpCommandExecute);
                }
                return onlineHelpCommand;
            }
            set
            {
                onlineHelpCommand = value;
            }
        }

        /// <summary>
        /// Opens help only when both the help base URL and the HelpDefaultLink resource are
        /// non-empty; the opened address is the two joined.
        /// </summary>
        private void OnlineHelpCommandExecute(object obj)
        {
            try
            {
                // Pumps pending Windows Forms messages before the browser launch.
                System.Windows.Forms.Application.DoEvents();
                if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("HelpDefaultLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                {
                    Util.OpenHelpUrl(Util.HelpURL + ResourceDictionary.Resources.GetResource("HelpDefaultLink"));
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.OnlineHelpCommandExecute, reason: " + ex.Message);
            }
        }

        private void Commandcheck(object obj)
        {
            SetTrayToolTip();

        }

        RelayCommand proxySettings;
        public RelayCommand ProxySettings
        {
            get
            {
                if (proxySettings == null)
                {
                    proxySettings = new RelayCommand(ProxySettingsCommand);
                }
                return proxySettings;
            }
            set
            {
                proxySettings = value;
            }
        }

        RelayCommand errorReportCommand;
        public RelayCommand ErrorReportCommand
        {
            get
            {
                if (errorReportCommand == null)
                {
                    errorReportCommand = new RelayCommand(errorReportExceute);
                }
                return errorReportCommand;
            }
            set
            {
                errorReportCommand = value;
            }
        }

        RelayCommand openSettings;
        public RelayCommand OpenSettings
        {
            get
            {
                if (openSettings == null)
                {
                    openSettings = new RelayCommand(OpenSettingsCommand);
                }
                return openSettings;
            }
            set
            {
                openSettings = value;
            }
        }

        RelayCommand openManageScheduledJobs;
        public RelayCommand OpenManageScheduledJobs
        {
            get
            {
                if (openManageScheduledJobs == null)
                {
                    openManageScheduledJobs = new RelayCommand(OpenManageScheduledJobsExecute);
                }
                return openManageScheduledJobs;
            }
            set
            {
                openManageScheduledJobs = value;
            }
        }

        RelayCommand enableDisableScheduledJobCommand;
        public RelayCommand EnableDisableScheduledJobCommand
        {
            get
            {
                if (enableDisableScheduledJobCommand == null)
                {
                    enableDisableScheduledJobCommand = new RelayCommand(EnableDisableScheduledJobCommandExecute);
                }
                return enableDisableScheduledJobCommand;
            }
            set
            {
                enableDisableScheduledJobCommand = value;
            }
        }

        /// <summary>
        /// Passes the command parameter unchanged to the scheduler helper, which decides what to
        /// enable or disable.
        /// </summary>
        private void EnableDisableScheduledJobCommandExecute(object obj)
        {
            try
            {
                TrayViewModelService.Instance.SchedulerHelper.EnableDisableScheduledJob(obj);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.EnableDisableScheduledJobCommandExecute, reason: " + ex.Message);
            }
        }

        RelayCommand remoteManageCommand;
        public RelayCommand RemoteManageCommand
        {
            get
            {
                if (remoteManageCommand == null)
                {
                    remoteManageCommand = new RelayCommand(RemoteManageCommandExecute);
                }
                return remoteManageCommand;
            }
            set
            {
                remoteManageCommand = value;
            }
        }

        RelayCommand showProgressCommand;
        public RelayCommand ShowProgressCommand
        {
            get
            {
                if (showProgressCommand == null)
                {
                    showProgressCommand = new RelayCommand(ShowProgressCommandExecute);
                }
                return showProgressCommand;
            }
            set
            {
                showProgressCommand = value;
            }
        }


        /// <summary>
        /// Also called by Instance_ShowScheduleProgress for a TCP request, so the blocking sleeps
        /// in the interactive branch run on whichever thread raised that event.
        /// </summary>
        private void ShowProgressCommandExecute(object obj)
        {
            try
            {
                // When the service is stopped, the stop message is shown and the method returns
                // without showing progress.
                if (Util.IsServiceStopped())
                {
                    uiContext.Send(x =>
                    {
                        BriveDorMessageBoxForm.ShowServiceStopmessage(PopupType.okmsg, WindowType.Tray);
                    }, null);

                    BriveDorMessageBoxForm.ShowServiceStopmessage(PopupType.okmsg, WindowType.Tray);
                    return;
                }
                List<string> owners;
                // Owners are the profile names that run the GUI executable; checking them against
                // the current profile name tells whether the GUI belongs to this user.
                owners = Util.GetProcessOwners(BRIVEDOR_GUI_EXE_NAME);
                string sLoggedIn = String.Empty;
                // Loggedin is read from the common INI; only the value "1" lets progress go to the
                // GUI in the non-interactive branch.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", ref sLoggedIn);
                // In interactive mode the main GUI is launched first. This thread then polls once
                // a second until the GUI runs under the current profile, and waits 3 more seconds
                // before asking it to show progress.
                if (TrayViewModelService.Instance.SchedulerHelper.IniParams.ContainsKey("InteractiveRunning") && TrayViewModelService.Instance.SchedulerHelper.IniParams["InteractiveRunning"] == "1")
                {
                    // Cleared before launching so the GUI starts without the "Settings" argument.
                    IsSettingsCall = false;
                    LaunchBriveDorCommandExecute(null);
                    // The loop polls 10 times at most. If the GUI does not start for this profile,
                    // nothing is sent.
                    for (int tries = 0; !owners.Contains(Util.GetCurrentProfilename()) && tries < 10; tries++)
                    {
                        owners.Clear();
                        owners = Util.GetProcessOwners(BRIVEDOR_GUI_EXE_NAME);
                        Thread.Sleep(1000);
                    }
                    if (!owners.Contains(Util.GetCurrentProfilename()))
                    {
                        return;
                    }
                    Thread.Sleep(3000);
                    // Worst case: 10 polls of 1 second plus the 3-second wait, about 13 seconds
                    // before SHOW_PROGRESS is sent.
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.SHOW_PROGRESS, "ShowProgress"));
                }

                else
                {
                    // The comparison of user names ignores case; a null UserName on the progress
                    // view model would throw and end in the trace.
                    ShowProgressViewModel showProgressViewModel = (ShowProgressViewModel)showProgress.DataContext;
                    // Progress goes to the running GUI only if it belongs to this profile, the
                    // progress window shows the same user, and "Loggedin" is "1". Otherwise the
                    // local progress window is used.
                    if (owners.Contains(Util.GetCurrentProfilename()) && showProgressViewModel.UserName.ToLowerInvariant() == sUserName.ToLowerInvariant() && sLoggedIn == "1")
                    {
                        TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.SHOW_PROGRESS, "ShowProgress"));
                    }
                    else
                    {

                        if (showProgress != null)
                        {
                            string strBackupMode = string.Empty;
                            ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SchBackupMode", ref strBackupMode);
                            ShowProgressWindowDialog();
                        }
                    }
                    ShowProgressWindowDialog();
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.ShowProgressCommandExecute, Reason: " + ex.Message);
            }


        }

        /// <summary>
        /// Returns whether the quota-exceeded upgrade prompt applies and, as a side effect, sets
        /// the upgrade entry's visible and enabled flags. ContextMenuOpenCommand calls it only for
        /// those side effects; ShowStatussCommand passes its result on.
        /// </summary>
        public bool IsShowUpgrade()
        {
            string strUserName = "";
            string strPlan = "";
            string strTmpTotalPaidBytes = "";
            string strTmpTotalStorageUsed = "";
            string strSUBACC = "";
            string ACCTYPE = string.Empty;
            string datacenter = string.Empty;
            // Byte counts are parsed as Int64 and held in doubles; values up to 2^53 still compare
            // exactly.
            double nTotalPaidBytes = 0;
            double nTotalStorageUsed = 0;
            try
            {

                this.ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);
                if (string.IsNullOrEmpty(strUserName))
                {
                    // No logged-in user counts as "show upgrade" (true).
                    return true;
                }
                strUserName = strUserName.Trim();
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SUBACC", ref strSUBACC);
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", ref ACCTYPE);
                // Sub-accounts and "ibwin" accounts never see the upgrade entry.
                if (strSUBACC.Trim().ToLowerInvariant() == "true" || ACCTYPE.Trim().ToLowerInvariant() == "ibwin")
                {
                    UpgradeStorageVisibilty = false;
                    return false;
                }
                this.ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PLAN", ref strPlan);
                this.ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "USPACEBYTES", ref strTmpTotalStorageUsed);
                this.ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "TQUOTA", ref strTmpTotalPaidBytes);
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DATACENTER", ref datacenter);
                if (strTmpTotalStorageUsed == "")
                {
                    strTmpTotalStorageUsed = "0";
                }
                if (strTmpTotalPaidBytes == "")
                {
                    strTmpTotalPaidBytes = "0";
                }
                // Empty quota values count as 0. Non-numeric values throw, and the catch returns
                // true.
                nTotalStorageUsed = Convert.ToInt64(strTmpTotalStorageUsed);
                nTotalPaidBytes = Convert.ToInt64(strTmpTotalPaidBytes);
                // Business and private-cloud accounts see an enabled entry. They return false,
                // meaning no quota-exceeded upgrade message.
                if (strPlan.Trim().ToLowerInvariant() == "BUSINESS".ToLowerInvariant() || datacenter.ToUpper() == "PRIVATECLOUD")
                {
                    UpgradeStorageVisibilty = true;
                    this.IsUpgradeStorageEnabled = true;
                    return false;

                }
                // Example: a Paid plan with TQUOTA 100 and USPACEBYTES 120 fails this test and
                // reaches the Paid check below, which returns true.
                if (strPlan.Trim().ToLowerInvariant() == "Personal".ToLowerInvariant() || strPlan.Trim().ToLowerInvariant() == "Paid".ToLowerInvariant())
                {
                    // Personal or paid accounts that are still under quota return false. A paid
                    // account at or over quota falls through to the next check and returns true.
                    if (nTotalPaidBytes > nTotalStorageUsed)
                    {
                        UpgradeStorageVisibilty = true;
                        this.IsUpgradeStorageEnabled = true;
                        return false;

                    }
                }
                // Example: a Personal plan at 120 of 100 bytes fails the check above, is not Paid
                // or Unpaid, and reaches the final return true with the flags untouched.
                if (strPlan.Trim().ToLowerInvariant() == "Paid".ToLowerInvariant())
                {
                    if (nTotalPaidBytes <= nTotalStorageUsed)
                    {
                        UpgradeStorageVisibilty = true;
                        this.IsUpgradeStorageEnabled = true;
                        return true;
                    }
                }
                if (strPlan.Trim().ToLowerInvariant() == "Unpaid".ToLowerInvariant())
                {

                    UpgradeStorageVisibilty = true;
                    this.IsUpgradeStorageEnabled = true;
                    return true;
                }


                // Any plan not matched above, including an empty plan and "PARTNER", ends here as
                // true without changing the menu flags.
                return true;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.IsShowUpgrade(): " + ex.Message);
                return true;
            }

        }
        /// <summary>
        /// Handles the remote-manage toggle two ways: account types other than "ibwin" write
        /// RemoteManage and tell the service over TCP, while "ibwin" accounts with AppID "4" drive
        /// the web executable directly. An "ibwin" account with any other AppID does nothing.
        /// </summary>
        private void RemoteManageCommandExecute(object obj)
        {
            try
            {
                // The argument is the current checked state as text. Only the exact "true" turns
                // remote management off. Anything else, including "True", turns it on.
                bool flag = obj.ToString() == "true" ? true : false;
                // A null parameter makes ToString throw above, and the call ends in the trace.
                string strTmpUserName = "";
                string strServerType = string.Empty;
                // The account type, read from the folder of sUserName, picks the branch; the
                // credentials in each branch come from the UserName key.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + sUserName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", ref strServerType);
                //Not IB360 
                if (strServerType.ToLowerInvariant() != "ibwin")
                {
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strTmpUserName);
                    string strTmpPwd = "";
                    //Read File
                    ObjUtil.Read_File(AppPath + IBCOMMON + "\\" + strTmpUserName + "\\", (strTmpUserName + ".txt"), ref strTmpPwd);
                    strTmpPwd = Util.DecryptPwd(strTmpPwd);
                    if (strTmpUserName == "" || strTmpPwd == "")
                    {
                        BriveDorMessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizedMessage("MSG_LOGINTOIDRIVE"), Util.ProductName), PopupType.ErrorMessage, WindowType.Preferences);
                        return;
                    }
                    // Turning on writes RemoteManage=1 and sends "0" to the service. Turning off
                    // does the reverse. The two values are deliberately opposite.
                    if (flag == false)
                    {
                        // Without a support marker file this goes ahead without asking; with one,
                        // answering No cancels enabling.
                        if (ProceedWithOperation())
                        {
                            //Show logout popup message on remote logout setting
                            string strAdoptLogout = string.Empty;
                            ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strTmpUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AdoptLogout", ref strAdoptLogout);
                            // An adopted logout blocks enabling, and the user is asked to log in
                            // again.
                            if (strAdoptLogout == "1")
                            {
                                BriveDorMessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizedMessage("MSG_LOGINTOIDRIVE"), Util.ProductName), PopupType.ErrorMessage, WindowType.Preferences);
                                return;
                            }
                            ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\" + strTmpUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteManage", "1");
                            TCPClientWrapper.Instance.SendMessage(new RemoteManageStatusCommand(strTmpUserName, "0"));
                        }
                    }
                    else if (flag == true)
                    {
                        string RemoteLogout = string.Empty;
                        ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strTmpUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteLogout", ref RemoteLogout);
                        // A pending remote logout blocks the change and shows the remote-manage
                        // login message instead.
                        if (RemoteLogout == "1")
                        {
                            BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_REMOTEMANAGE_LOGIN"), PopupType.ErrorMessage, WindowType.Preferences);
                            return;
                        }
                        // Turning remote manage off asks for confirmation; No leaves the INI and
                        // the service untouched.
                        if (BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizedMessage("MSG_REMOTEMANAGE"), PopupType.Confirmation, WindowType.Preferences))
                        {
                            ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\" + strTmpUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteManage", "0");
                            TCPClientWrapper.Instance.SendMessage(new RemoteManageStatusCommand(strTmpUserName, "1"));
                        }
                    }
                }
                else if (AppID == "4")//4 For IBWIN
                {

                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strTmpUserName);
                    string strTmpPwd = "";
                    //Read File
                    ObjUtil.Read_File(AppPath + IBCOMMON + "\\" + strTmpUserName + "\\", (strTmpUserName + ".txt"), ref strTmpPwd);
                    strTmpPwd = Util.DecryptPwd(strTmpPwd);
                    if (strTmpUserName == "" || strTmpPwd == "")
                    {
                        BriveDorMessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizedMessage("MSG_LOGINTOIDRIVE"), Util.ProductName), PopupType.ErrorMessage, WindowType.Preferences);
                        return;
                    }
                    if (flag == false)
                    {
                        if (ProceedWithOperation())
                        {
                            //Read ini to reset the value
                            ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "OLWA", "ErrVal", "0");
                            // ErrVal was reset to "0" just above, so an old error code is not read
                            // back after the restart.
                            ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\" + strTmpUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WebManage", "1");
                            // A running web process is stopped before the new one is launched.
                            Util.IsExeRunning(ResourceDictionary.Resources.GetResource("WEBEXE"), true);
                            // The 100 ms pauses with DoEvents separate the stop, the start and the
                            // error read; ErrVal is read only about 100 ms after the start.
                            Thread.Sleep(100);
                            System.Windows.Forms.Application.DoEvents();

                            ProcessStartInfo ps = new ProcessStartInfo();
                            ps.FileName = ExePath + ResourceDictionary.Resources.GetResource("WEBEXE");
                            ps.Arguments = AppID;
                            ps.CreateNoWindow = true;
                            ps.UseShellExecute = false;
                            ps.WindowStyle = ProcessWindowStyle.Hidden;
                            // When the executable file is missing nothing starts, and ErrVal stays
                            // at the "0" written above.
                            if (File.Exists(ps.FileName))
                            {
                                Process.Start(ps);
                            }
                            Thread.Sleep(100);
                            System.Windows.Forms.Application.DoEvents();

                            string strOLWAERR = "";
                            ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "OLWA", "ErrVal", ref strOLWAERR);
                            // -1 and -2 show a message. All three error codes turn WebManage back
                            // off and stop the web process.
                            if (strOLWAERR == "-1")
                            {
                                BriveDorMessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_AUTHENTICATIONFAILED"), Util.ProductName), PopupType.okmsg, WindowType.Preferences);
                                ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\" + strTmpUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WebManage", "0");
                                Util.IsExeRunning(ResourceDictionary.Resources.GetResource("WEBEXE"), true);
                            }
                            else if (strOLWAERR == "-2")
                            {
                                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ACCOUNTCANCELED"), PopupType.okmsg, WindowType.Preferences);
                                ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\" + strTmpUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WebManage", "0");
                                Util.IsExeRunning(ResourceDictionary.Resources.GetResource("WEBEXE"), true);
                            }
                            else if (strOLWAERR == "-3")
                            {
                                ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\" + strTmpUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WebManage", "0");
                                Util.IsExeRunning(ResourceDictionary.Resources.GetResource("WEBEXE"), true);
                            }
                        }
                        else
                        {
                            // Declining the support prompt turns WebManage off and stops the web
                            // process.
                            ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\" + strTmpUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WebManage", "0");
                            Util.IsExeRunning(ResourceDictionary.Resources.GetResource("WEBEXE"), true);
                        }
                    }

                    else if (flag == true)
                    {
                        // Yes turns WebManage off and stops the web process; No writes "1" so web
                        // management stays on.
                        if (BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizedMessage("MSG_REMOTEMANAGE"), PopupType.Confirmation, WindowType.Preferences))
                        {
                            ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\" + strTmpUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WebManage", "0");
                            Util.IsExeRunning(ResourceDictionary.Resources.GetResource("WEBEXE"), true);
                        }
                        else
                        {
                            ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\" + strTmpUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WebManage", "1");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.RemoteManageCommandExecute, Reason: " + ex.Message);
            }
        }

        /// <summary>
        /// Asks for confirmation only when a support marker file exists. It returns true when there
        /// is no file or the user answers Yes, false only on No.
        /// </summary>
        private bool ProceedWithOperation()
        {
            try
            {
                // The support marker file is looked for in four places. Its presence alone
                // triggers the confirmation prompt.
                if (File.Exists(ExePath + SUPPORT_FILE) || File.Exists(ExePath + IBCOMMON + "\\" + SUPPORT_FILE) || File.Exists(AppPath + SUPPORT_FILE) || File.Exists(AppPath + IBCOMMON + "\\" + SUPPORT_FILE))
                {
                    if (BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizedMessage("MSG_WARNINGINTRNLSUPPORT"), PopupType.Confirmation, WindowType.Preferences))
                    {
                        return true;
                    }
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.ProceedWithOperation, Reason: " + ex.ToString());
                // If the check fails, the operation goes ahead.
                return true;
            }
        }
        RelayCommand showStatus;
        public RelayCommand ShowStatus
        {
            get
            {
                if (showStatus == null)
                {
                    showStatus = new RelayCommand(ShowStatussCommand);
                }
                return showStatus;
            }
            set
            {
                showStatus = value;
            }
        }

        RelayCommand viewLogs;
        public RelayCommand ViewLogs
        {
            get
            {
                if (viewLogs == null)
                {
                    viewLogs = new RelayCommand(ViewLogsCommand);
                }
                return viewLogs;
            }
            set
            {
                viewLogs = value;
            }
        }

        RelayCommand checkForUpdates;
        public RelayCommand CheckForUpdates
        {
            get
            {
                if (checkForUpdates == null)
                {
                    checkForUpdates = new RelayCommand(CheckForUpdatesCommand);
                }
                return checkForUpdates;
            }
            set
            {
                checkForUpdates = value;
            }
        }

        RelayCommand upgradeStorage;
        public RelayCommand UpgradeStorage
        {
            get
            {
                if (upgradeStorage == null)
                {
                    upgradeStorage = new RelayCommand(UpgradeStorageCommand);
                }
                return upgradeStorage;
            }
            set
            {
                upgradeStorage = value;
            }
        }

        RelayCommand accessFilesfromweb;
        public RelayCommand AccessFilesfromweb
        {
            get
            {
                if (accessFilesfromweb == null)
                {
                    accessFilesfromweb = new RelayCommand(AccessFilesfromwebCommand);
                }
                return accessFilesfromweb;
            }
            set
            {
                accessFilesfromweb = value;
            }
        }

        RelayCommand contextMenuOpen;
        public RelayCommand ContextMenuOpen
        {
            get
            {
                if (contextMenuOpen == null)
                {
                    contextMenuOpen = new RelayCommand(ContextMenuOpenCommand);
                }
                return contextMenuOpen;
            }
            set
            {
                contextMenuOpen = value;
            }
        }

        RelayCommand trayMouseDoubleClickCommand;
        public RelayCommand TrayMouseDoubleClickCommand
        {
            get
            {
                if (trayMouseDoubleClickCommand == null)
                {
                    trayMouseDoubleClickCommand = new RelayCommand(TrayMouseDoubleClickCommandExecute);
                }
                return trayMouseDoubleClickCommand;
            }
            set
            {
                trayMouseDoubleClickCommand = value;
            }
        }

        RelayCommand trayLeftMouseUpCommand;
        public RelayCommand TrayLeftMouseUpCommand
        {
            get
            {
                if (trayLeftMouseUpCommand == null)
                {
                    trayLeftMouseUpCommand = new RelayCommand(TrayLeftMouseUpCommandExecute);
                }
                return trayLeftMouseUpCommand;
            }
            set
            {
                trayLeftMouseUpCommand = value;
            }
        }

        /// <summary>
        /// A left click acts only while a scheduled backup is running: it shows the local progress
        /// window when the GUI cannot show it, and brings that window forward.
        /// </summary>
        private void TrayLeftMouseUpCommandExecute(object obj)
        {
            string AutoUpdate = string.Empty;
            try
            {
                int WindowLocatorStatus = 0;
                SchedulerTrayHelper SchedulerHelper = TrayViewModelService.Instance.SchedulerHelper;
                // The service-stopped message does not end the method; the backup check below
                // still runs.
                if (Util.IsServiceStopped())
                {

                    BriveDorMessageBoxForm.ShowServiceStopmessage(PopupType.okmsg, WindowType.Tray);

                }
                if (SchedulerHelper.CheckforSchduleBackupStatus())
                {
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SchBackupMode", ref AutoUpdate);
                    List<string> owners;
                    owners = Util.GetProcessOwners(BRIVEDOR_GUI_EXE_NAME);

                    ShowProgressViewModel showProgressViewModel = (ShowProgressViewModel)showProgress.DataContext;
                    // The local progress window is used when the GUI is not running for this
                    // profile, or when it shows a different user.
                    if (!owners.Contains(Util.GetCurrentProfilename()) || (owners.Contains(Util.GetCurrentProfilename()) && showProgressViewModel.UserName != sUserName))
                    {
                        if (!this.showProgress.IsVisible)
                        {
                            ShowProgressWindowDialog();
                        }

                        WindowLocatorStatus = 0;
                        // The progress window is found by its title "Backup - Progress" and
                        // brought to the front, even when it was already visible.
                        WindowLocatorStatus = FindWindow(null, "Backup - Progress");

                        if (WindowLocatorStatus != 0)
                        { SetForegroundWindow(WindowLocatorStatus); }
                    }
                }
            }

            catch (Exception ex)
            {
                ObjUtil.WriteTrayTrace("Error in TrayLeftMouseUpCommandExecute " + ex.Message);
            }
        }

        /// <summary>
        /// Opens or focuses the main GUI. The window title searched for is strPortable, with a
        /// registered sign added on builds that are not co-branded.
        /// </summary>
        private void TrayMouseDoubleClickCommandExecute(object obj)
        {
            try
            {
                int iWndHandler = 0;
                if (Util.IsCoBrandProduct)
                {
                    iWndHandler = FindWindow(null, strPortable);
                }
                else
                {
                    iWndHandler = FindWindow(null, strPortable + "®");
                }
                // A matching window title is not enough. The GUI must also run from the current
                // profile, or a new process is started.
                if ((iWndHandler == 0) || (!Util.IsProcessRunningFromCurrentProfile(BRIVEDOR_GUI_EXE_NAME)))
                {
                    // Starts the GUI with no argument; the loading flag and launch flags that
                    // LaunchBriveDorCommandExecute checks play no part on this path.
                    Process.Start(ExePath + BRIVEDOR_GUI_EXE_NAME);
                    return;
                }
                // A minimised window is restored before it is focused; a window that is not
                // minimised is only focused.
                if (IsIconic(iWndHandler))
                {
                    // 9 restores a minimised window before it is brought to the front.
                    ShowWindow(iWndHandler, 9);
                    SetForegroundWindow(iWndHandler);
                    return;
                }
                SetForegroundWindow(iWndHandler);
            }

            catch (Exception ex)
            {
                ObjUtil.WriteTrayTrace("Error in TrayMouseDoubleClickCommandExecute " + ex.Message);
            }
        }

        /// <summary>
        /// Bound command for a view's loaded event. Each run of OnpreferencesLoaded re-reads
        /// sUserName, reschedules the script timer and starts a new ThreadNotifyMethod thread.
        /// </summary>
        RelayCommand preferencesLoaded;
        public RelayCommand PreferencesLoaded
        {
            get
            {
                if (preferencesLoaded == null)
                {
                    preferencesLoaded = new RelayCommand(OnpreferencesLoaded);
                }
                return preferencesLoaded;
            }
            set
            {
                preferencesLoaded = value;
            }
        }

        RelayCommand syncFolderCommand;
        public RelayCommand SyncFolderCommand
        {
            get
            {
                if (syncFolderCommand == null)
                {
                    syncFolderCommand = new RelayCommand(SyncFolderCommandExecute);
                }
                return syncFolderCommand;
            }
            set
            {
                syncFolderCommand = value;
            }
        }

        RelayCommand currentUserCommand;
        public RelayCommand CurrentUserCommand
        {
            get
            {
                if (currentUserCommand == null)
                {
                    currentUserCommand = new RelayCommand(CurrentUserCommandExecute);
                }
                return currentUserCommand;
            }
            set
            {
                currentUserCommand = value;
            }
        }
        RelayCommand disconnect;
        public RelayCommand Disconnect
        {
            get
            {
                if (disconnect == null)
                {
                    disconnect = new RelayCommand(DisconnectCommandExecute);
                }
                return disconnect;
            }
            set
            {
                disconnect = value;
            }
        }

        RelayCommand enableSyncCommand;
        public RelayCommand EnableSyncCommand
        {
            get
            {
                if (enableSyncCommand == null)
                {
                    enableSyncCommand = new RelayCommand(EnableSyncCommandExecute);
                }
                return enableSyncCommand;
            }
            set
            {
                enableSyncCommand = value;
            }
        }

        RelayCommand stopSyncCommand;
        public RelayCommand StopSyncCommand
        {
            get
            {
                if (stopSyncCommand == null)
                {
                    stopSyncCommand = new RelayCommand(StopSyncCommandExecute);
                }
                return stopSyncCommand;
            }
            set
            {
                stopSyncCommand = value;
            }
        }

        RelayCommand pauseSyncCommand;
        public RelayCommand PauseSyncCommand
        {
            get
            {
                if (pauseSyncCommand == null)
                {
                    pauseSyncCommand = new RelayCommand(PauseSyncCommandExecute);
                }
                return pauseSyncCommand;
            }
            set
            {
                pauseSyncCommand = value;
            }
        }

        RelayCommand pauseScheduledbackupCommand;
        public RelayCommand PauseScheduledbackupCommand
        {
            get
            {
                if (pauseScheduledbackupCommand == null)
                {
                    pauseScheduledbackupCommand = new RelayCommand(PauseScheduledbackupCommandExecute);
                }
                return pauseScheduledbackupCommand;
            }
            set
            {
                pauseScheduledbackupCommand = value;
            }
        }

        RelayCommand stopScheduledJobCommand;
        public RelayCommand StopScheduledJobCommand
        {
            get
            {
                if (stopScheduledJobCommand == null)
                {
                    stopScheduledJobCommand = new RelayCommand(StopScheduledJobCommandExecute);
                }
                return stopScheduledJobCommand;
            }
            set
            {
                stopScheduledJobCommand = value;
            }
        }

        RelayCommand quitTray;
        public RelayCommand QuitTray
        {
            get
            {
                if (quitTray == null)
                {
                    quitTray = new RelayCommand(QuitTrayCommand);
                }
                return quitTray;
            }
            set
            {
                quitTray = value;
            }
        }

        RelayCommand launchBriveDorCommand;
        public RelayCommand LaunchBriveDorCommand
        {
            get
            {
                if (launchBriveDorCommand == null)
                {
                    launchBriveDorCommand = new RelayCommand(LaunchBriveDorCommandExecute);
                }
                return launchBriveDorCommand;
            }
            set
            {
                launchBriveDorCommand = value;
            }
        }



        bool trayVisibility;
        public bool TrayVisibility
        {
            get
            {
                return trayVisibility;
            }
            set
            {
                trayVisibility = value;
                RaisePropertyChanged("TrayVisibility");
            }
        }

        /// <summary>
        /// Written by SetSyncVisbility, the service event and ContextMenuOpenCommand; the last
        /// writer decides what the menu shows.
        /// </summary>
        bool isSyncVisible;
        public bool IsSyncVisible
        {
            get
            {
                return isSyncVisible;
            }
            set
            {
                isSyncVisible = value;
                RaisePropertyChanged("IsSyncVisible");
            }
        }

        bool isUserNameVisible;
        public bool IsUserNameVisible
        {
            get
            {
                return isUserNameVisible;
            }
            set
            {
                isUserNameVisible = value;
                RaisePropertyChanged("IsUserNameVisible");
            }
        }

        bool isThinClientApp;
        public bool IsThinClientApp
        {
            get
            {
                return isThinClientApp;
            }
            set
            {
                isThinClientApp = value;
                RaisePropertyChanged("IsThinClientApp");
            }
        }
        /// <summary>
        /// Picks the branch DisconnectCommandExecute takes. In this class it is set only for thin
        /// clients, from AdoptLogout in ContextMenuOpenCommand.
        /// </summary>
        bool isConnected;
        public bool IsConnected
        {
            get
            {
                return isConnected;
            }
            set
            {
                isConnected = value;
                RaisePropertyChanged("IsConnected");
            }
        }

        bool isSyncMenuEnable;
        public bool IsSyncMenuEnable
        {
            get
            {
                return isSyncMenuEnable;
            }
            set
            {
                isSyncMenuEnable = value;
                RaisePropertyChanged("IsSyncMenuEnable");
            }
        }

        bool isSyncFolderEnable;
        public bool IsSyncFolderEnable
        {
            get
            {
                return isSyncFolderEnable;
            }
            set
            {
                isSyncFolderEnable = value;
                RaisePropertyChanged("IsSyncFolderEnable");
            }
        }
        string trayToolTip;
        public string TrayToolTip
        {
            get
            {
                // The getter returns the text already prefixed and capped; the raw message passed
                // in is not kept.
                return trayToolTip;
            }
            set
            {
                // Every tooltip is prefixed with the product name and version. The result is
                // capped at 127 characters: 124 characters plus "..." make exactly 127.
                value = Util.ProductName + " " + Util.GetAppVersion() + "\n" + value;
                if (value.Length > 127)
                {
                    value = value.Substring(0, 124) + "...";
                    trayToolTip = value;
                }
                else
                {
                    trayToolTip = value;
                }
                RaisePropertyChanged("TrayToolTip");
            }
        }

        string disconnectText;
        public string DisconnectText
        {
            get
            {
                return disconnectText;
            }
            set
            {
                disconnectText = value;
                RaisePropertyChanged("DisconnectText");
            }
        }
        /// <summary>
        /// Profile settings are rewritten only when the stored profile user differs from the
        /// current Windows profile.
        /// </summary>
        private void SetCureentUserDetailsIfNeeded()
        {
            if (Util.CurrentUser(AppPath) != Util.GetCurrentProfilename())
            {
                // This writes the profile name as read, while TrayInitializatons writes
                // AppProfileUser with special characters stripped.
                ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AppProfileUser", Util.GetCurrentProfilename());
                UserSettingsReaderWriter.SetConfigurationValue(PathEngine.GetSyncConfigFullFilePath(sUserName), ConfigurationKey.Profile, Util.StripSpecialChars(Util.GetCurrentProfilename()));
                UserSettingsReaderWriter.SetConfigurationValue(PathEngine.GetSyncAppDataFullFilePath(sUserName), ConfigurationKey.Profile, Util.StripSpecialChars(Util.GetCurrentProfilename()));
            }
        }
        string _userName;
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
                RaisePropertyChanged("UserName");
            }
        }
        string currentUser;
        public string CurrentUser
        {
            get
            {
                return currentUser;
            }
            set
            {
                currentUser = value;
                RaisePropertyChanged("CurrentUser");
            }
        }

        bool schdeulerVisibilty;
        public bool SchdeulerVisibilty
        {
            get
            {
                return schdeulerVisibilty;
            }
            set
            {
                schdeulerVisibilty = value;
                RaisePropertyChanged("SchdeulerVisibilty");
            }
        }

        bool scheduledStatus;
        public bool ScheduledStatus
        {
            get
            {
                return scheduledStatus;
            }
            set
            {
                scheduledStatus = value;
                RaisePropertyChanged("ScheduledStatus");
            }
        }

        bool showProgressEnable;
        public bool ShowProgressEnable
        {
            get
            {
                return showProgressEnable;
            }
            set
            {
                showProgressEnable = value;
                RaisePropertyChanged("ShowProgressEnable");
            }
        }

        bool scheduledPauseVisible;
        public bool ScheduledPauseVisible
        {
            get
            {
                return scheduledPauseVisible;
            }
            set
            {
                scheduledPauseVisible = value;
                RaisePropertyChanged("ScheduledPauseVisible");
            }
        }
        bool manageAllSchJobs;
        public bool ManageAllSchJobs
        {
            get
            {
                return manageAllSchJobs;
            }
            set
            {
                manageAllSchJobs = value;
                RaisePropertyChanged("ManageAllSchJobs");
            }
        }

        bool schDisableJob;
        public bool SchDisableJob
        {
            get
            {
                return schDisableJob;
            }
            set
            {
                schDisableJob = value;
                RaisePropertyChanged("SchDisableJob");
            }
        }
        bool schEnableJob;
        public bool SchEnableJob
        {
            get
            {
                return schEnableJob;
            }
            set
            {
                schEnableJob = value;
                RaisePropertyChanged("SchEnableJob");
            }
        }

        bool statusEnabled;
        public bool StatusEnabled
        {
            get
            {
                return statusEnabled;
            }
            set
            {
                statusEnabled = value;
                RaisePropertyChanged("StatusEnabled");
            }
        }

        bool remoteManageEnabled;
        public bool RemoteManageEnabled
        {
            get
            {
                return remoteManageEnabled;
            }
            set
            {
                remoteManageEnabled = value;
                RaisePropertyChanged("RemoteManageEnabled");
            }
        }
        bool remoteManageChecked;
        public bool RemoteManageChecked
        {
            get
            {
                return remoteManageChecked;
            }
            set
            {
                remoteManageChecked = value;
                RaisePropertyChanged("RemoteManageChecked");
            }
        }

        bool remoteManageVisibility;
        public bool RemoteManageVisibility
        {
            get
            {
                return remoteManageVisibility;
            }
            set
            {
                remoteManageVisibility = value;
                RaisePropertyChanged("RemoteManageVisibility");
            }
        }

        bool enableWebAccess;
        public bool EnableWebAccess
        {
            get
            {
                return enableWebAccess;
            }
            set
            {
                enableWebAccess = value;
                RaisePropertyChanged("EnableWebAccess");
            }
        }
        bool disableWebAccess;
        public bool DisableWebAccess
        {
            get
            {
                return disableWebAccess;
            }
            set
            {
                disableWebAccess = value;
                RaisePropertyChanged("DisableWebAccess");
            }
        }

        bool schedulerEnabled;
        public bool SchedulerEnabled
        {
            get
            {
                return schedulerEnabled;
            }
            set
            {
                schedulerEnabled = value;
                RaisePropertyChanged("SchedulerEnabled");
            }
        }

        bool statusVisibiltiy;
        public bool StatusVisibiltiy
        {
            get
            {
                return statusVisibiltiy;
            }
            set
            {
                statusVisibiltiy = value;
                RaisePropertyChanged("StatusVisibiltiy");
            }
        }
        /// <summary>
        /// Replaced with a new collection on each menu open instead of being cleared, so bindings
        /// receive PropertyChanged and a fresh list.
        /// </summary>
        ObservableCollection<RecentFileViewModel> recentlyModifiedItems = null;
        public ObservableCollection<RecentFileViewModel> RecentlyModifiedItems
        {
            get
            {
                return recentlyModifiedItems;
            }
            set
            {
                recentlyModifiedItems = value;
                RaisePropertyChanged("RecentlyModifiedItems");
            }
        }

        TrayHelper trayHelper;
        public TrayHelper TrayHelper
        {
            get
            {
                return trayHelper;
            }
            set
            {
                trayHelper = value;
            }
        }

        #endregion

        #region Command Methods

        /// <summary>
        /// Raised through uiContext so the activity log window is created on the UI thread.
        /// </summary>
        private void ViewLogsCommand(object obj)
        {
            uiContext.Send(x =>
            {
                OpenSubWindowEvent.Invoke("ActivityLog", null);
            }, null);

        }

        /// <summary>
        /// Checks for subscribers before raising, and runs on the caller's thread.
        /// </summary>
        void errorReportExceute(object obj)
        {

            if (OpenSubWindowEvent != null)
                OpenSubWindowEvent.Invoke("ErrorReport", this);
        }

        /// <summary>
        /// Shows the status view in the first notification window, built from the desktop view
        /// model's counts and next transfer time.
        /// </summary>
        private void ShowStatussCommand(object obj)
        {
            try
            {
                Int64 nTotCnt = 0;
                Int64 nNewCnt = 0;
                Int64 nUpedCnt = 0;
                Int64 nDeledCnt = 0;
                string strNextTransferTime = "";
                string strTmpUserName = "";
                if (this.frmStatusNotify == null)
                {
                    this.frmStatusNotify = new DesktopNotification();
                }
                // The window's DataContext is republished to the service each time, in case the
                // window was just re-created.
                TrayViewModelService.Instance.desktopViewModel = (DesktopNotifyViewModel)this.frmStatusNotify.DataContext;
                bool bErrFileExists = true;
                this.ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strTmpUserName);
                TrayViewModelService.Instance.desktopViewModel.SetNotificationVariableCounts(true, out nTotCnt, out nNewCnt, out nUpedCnt, out nDeledCnt, out strNextTransferTime, out bErrFileExists);
                // The "status" layout receives zero counts and the next transfer time.
                // IsShowUpgrade also updates the upgrade menu flags as it runs.
                TrayViewModelService.Instance.desktopViewModel.SetVisibilityForGrids(this.frmStatusNotify, "status", 0, 0, 0, 0, strNextTransferTime, IsShowUpgrade(), CheckforQuotaExceed(strTmpUserName), false);
                this.frmStatusNotify.Topmost = true;
                this.frmStatusNotify.Show();
                this.frmStatusNotify.Activate();
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.ShowStatussCommand, reason: " + ex.Message);
            }
        }


        private void ProxySettingsCommand(object obj)
        {
            try
            {
                _syncContext.Send(x =>
                {
                    ProxyWindowDialog();
                }, null);
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.ProxySettingsCommand, reason: " + ex.Message);
            }
        }

        private void PauseSyncCommandExecute(object obj)
        {
            try
            {
                // Toggles pause or resume, then refreshes the sync menu items for sUserName.
                TrayViewModelService.Instance.SyncHelper.PauseResumeSync();
                TrayViewModelService.Instance.SyncHelper.ShowHideSyncMenuItem(sUserName);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.PauseSyncCommandExecute, reson " + ex.Message);
            }



        }

        private void StopSyncCommandExecute(object obj)
        {
            try
            {
                TrayViewModelService.Instance.SyncHelper.StopSyncCommand(sUserName);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.StopSyncCommandExecute, reson " + ex.Message);
            }

        }

        private void EnableSyncCommandExecute(object obj)
        {
            try
            {
                TrayViewModelService.Instance.SyncHelper.EnableSync(sUserName);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.EnableSyncCommandExecute, reson " + ex.Message);
            }

        }

        /// <summary>
        /// For a connected thin client an open Login window is only brought up through the launch
        /// path. Otherwise the first GUI process found is killed and started again, which on thin
        /// clients passes the "Login" argument.
        /// </summary>
        private void DisconnectCommandExecute(object obj)
        {
            try
            {
                if (IsConnected)
                {
                    // The flag keeps a second click from killing and relaunching the GUI while
                    // this runs.
                    if (IsMsgBoxShown)
                    {
                        return;
                    }

                    int m_hWnd = 0;
                    // The Login window is found by its title.
                    m_hWnd = FindWindow(null, "Login");
                    if (m_hWnd > 0)
                    {
                        //Already Login form
                        LaunchBriveDorCommandExecute(null);
                    }
                    else
                    {
                        IsMsgBoxShown = true;

                        Process[] objRunningProcs = Process.GetProcessesByName(BRIVEDOR_GUI_EXE_NAME);
                        if (objRunningProcs.Length > 0)
                        {
                            // Only the first process with the GUI name is killed, regardless of
                            // which profile owns it.
                            objRunningProcs[0].Kill();
                        }
                        LaunchBriveDorCommandExecute(null);
                        IsMsgBoxShown = false;
                    }
                }
                else
                {
                    Process[] objRunningProcs = Process.GetProcessesByName(BRIVEDOR_GUI_EXE_NAME);
                    if (objRunningProcs.Length > 0)
                    {
                        objRunningProcs[0].Kill();
                    }
                    LaunchBriveDorCommandExecute(null);
                }
          

            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.DisconnectCommandExecute, " + ex.Message);
            }
        }

        /// <summary>
        /// Shows who is logged in or asks the user to log in. A pending adopted logout shows a
        /// message chosen by dedup status instead and returns.
        /// </summary>
        private void CurrentUserCommandExecute(object obj)
        {
            try
            {
                string strTmpUserName = string.Empty;
                string AdoptLogout = string.Empty;
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strTmpUserName);
                if (!string.IsNullOrEmpty(strTmpUserName))
                {
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strTmpUserName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AdoptLogout", ref AdoptLogout);
                    ObjUtil.Write_TrayTrace("[ADOPTLOGOUT] : adoptlogut value " + AdoptLogout);
                    if (AdoptLogout == "1")
                    {
                        // The message text depends on whether the user is on a dedup server.
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString(UtilDedup.Instance.IsDedupServerUser(strTmpUserName)?"DELETE_ADOPT_ENCKEY_CHANGE_COMPUTER_LOGGOFF_MSG" : "DELETE_ADOPT_ENCKEY_CHANGE_COMPUTER_LOGGOFF_MSG_NON_DEDUP"), PopupType.ErrorMessage, WindowType.Preferences);
                        return;
                    }
                    BriveDorMessageBoxForm.Show(String.Format(LocalizationUtility.GetLocalizationString("MSG_POPUP_TRAY_LOGGED_IN_AS"), strTmpUserName), PopupType.ErrorMessage, WindowType.Preferences);
                }
                else
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_TRAY_PLEASE_LOGIN"), PopupType.ErrorMessage, WindowType.Preferences);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.CurrentUserCommandExecute, " + ex.Message);
            }
        }


        private void SyncFolderCommandExecute(object obj)
        {
            try
            {
                TrayViewModelService.Instance.SyncHelper.OpenFolder();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.SyncFolderCommandExecute, reson " + ex.Message);
            }

        }


        private void PauseScheduledbackupCommandExecute(object obj)
        {
            try
            {
                TrayViewModelService.Instance.SchedulerHelper.PauseResumeScheduledJobs();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.PauseScheduledbackupCommandExecute, reason: " + ex.Message);
            }
        }

        private void StopScheduledJobCommandExecute(object obj)
        {
            try
            {
                TrayViewModelService.Instance.SchedulerHelper.StopScheduledJobs();
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.StopScheduledJobCommandExecute: " + ex.Message);
            }

        }

        private void OnpreferencesLoaded(object obj)
        {
            try
            {
                // _installType must not be null: Trim on null throws, and the catch then skips all
                // the start-up work below, including the monitor thread.
                if (_installType.Trim().ToLowerInvariant() == "senderr")
                {
                    // The install type chosen at start-up opens the error report or the proxy
                    // window straight away.
                    this.OpenSubWindowEvent("ErrorReport", this);
                }
                else if (_installType.Trim().ToLowerInvariant() == "proxytab")
                {
                    // Raised without a null check; the constructor subscribes its own handler
                    // first.
                    this.OpenSubWindowEvent("ProxySettingsWindow", this);
                }
                else if (_installType.Trim().ToLowerInvariant() == "mininstall")
                {
                    string strAutoUpdateNotifyURL = string.Empty;
                    // NotifyAutoUpdate "1" picks the update message; any other value picks the
                    // tray help text.
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON, IBWINIDRIVEINI, ELMERAIDRIVE, "NotifyAutoUpdate", ref strAutoUpdateNotifyURL);
                    // NotifyAutoUpdate is read once and reset to "0", so the "up to date" balloon
                    // shows only once after an update.
                    ObjUtil.WriteUserProfile(AppPath + IBCOMMON, IBWINIDRIVEINI, ELMERAIDRIVE, "NotifyAutoUpdate", "0");
                    string strApplicationName = strPortable;
                    if (Util.IsCoBrandProduct)
                    {
                        // Co-branded builds replace the brand word in the shared static message,
                        // so this affects every later use of it.
                        AUTO_UPDATE_MESSAGE = AUTO_UPDATE_MESSAGE.Replace("BriveDor", Util.ProductName);
                    }
                    string strDetails = string.Empty;
                    if (!Util.IsThinClient)
                    {
                        strDetails = strAutoUpdateNotifyURL == "1" ? AUTO_UPDATE_MESSAGE : strPortable + LocalizationUtility.GetLocalizedMessage("MSG_TRAY_HELPS");
                    }
                    else
                    {
                        strDetails = strAutoUpdateNotifyURL == "1" ? AUTO_UPDATE_MESSAGE : strPortable + LocalizationUtility.GetLocalizedMessage("MSG_TRAY_HELPS_THINCLIENT");
                    }
                    // The balloon content is a two-item list, title first and details second;
                    // OnTrayBalloonTipClickedExecute searches this list on a click.
                    TrayViewModelService.Instance.BalloonToolTip = new List<string>() { strApplicationName, strDetails };
                }
                sUserName = string.Empty;
                this.ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
                this.ObjUtil.SetRestLdbIniUploadListing("NotifyUsers", sUserName, false);
                // The script timer is scheduled first, then the endless monitor loop starts on a
                // new thread. A new Thread is a foreground thread by default, and ApplicationClose
                // kills the process to end it.
                ShowNotificMsg();
                Thread oThreadNotifyDetails = new Thread(new ThreadStart(ThreadNotifyMethod));
                oThreadNotifyDetails.Start();
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_TrayTrace("Error in TrayViewModel.OnpreferencesLoaded: " + ex.Message);
            }
        }
        /// <summary>
        /// True only when QUOTALIMIT in the user's server INI is exactly "1" after trimming; any
        /// read error counts as not exceeded.
        /// </summary>
        private bool CheckforQuotaExceed(string strUserName)
        {
            string sTmpVal = string.Empty;
            try
            {

                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "QUOTALIMIT", ref sTmpVal);
                if (sTmpVal.Trim() == "1")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in TrayViewmodel.CheckforQuotaExceed: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Worked cases: Business gives true; Personal gives true when not exceeded and false when
        /// exceeded; Paid gives true either way, from the first branch when not exceeded and the
        /// second when exceeded; Unpaid gives true; any other plan gives false.
        /// </summary>
        private bool getQuotaExceedMessageStatus(string strUsrName, bool bQuotaExceeded)
        {
            string strPlan = "";
            bool bStatus = false;
            try
            {
                this.ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUsrName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PLAN", ref strPlan);
                if (strPlan.Trim().ToLowerInvariant() == "BUSINESS".ToLowerInvariant())       //For Business users
                {
                    bStatus = true;
                }
                else if (strPlan.Trim().ToLowerInvariant() == "Personal".ToLowerInvariant() || strPlan.Trim().ToLowerInvariant() == "Paid".ToLowerInvariant())
                {
                    //For personal & paid
                    if (!bQuotaExceeded)
                    {
                        bStatus = true;
                    }
                }
                if (strPlan.Trim().ToLowerInvariant() == "Paid".ToLowerInvariant())
                {
                    //For paid                
                    if (bQuotaExceeded)
                    {
                        bStatus = true;
                    }
                }
                if (strPlan.Trim().ToLowerInvariant() == "Unpaid".ToLowerInvariant())
                {
                    //For Unpaid                
                    bStatus = true;
                }
                return bStatus;
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in TrayViewmodel.getQuotaExceedMessageStatus: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// SUBACC is trimmed and compared with "true" without case; a read error counts as not a
        /// sub-account.
        /// </summary>
        private bool CheckforSubAccount(string strUserName)
        {
            string strSubAccount = string.Empty;
            try
            {

                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SUBACC", ref strSubAccount);
                if (strSubAccount.Trim().ToLowerInvariant() == "true")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in TrayViewmodel.CheckforSubAccount: " + ex.Message);
                return false;
            }
        }
        private string GetTrayUserName(string uname)
        {
            string sBuilder = "Current User : ";
            try
            {
                // Names over 20 characters keep the first 10 and last 7 characters. Example: a
                // 25-character name shows as 10 + "..." + 7 characters.
                if (uname.Length > 20)
                {
                    // Example: "abcdefghijklmnopqrstuvwxy" becomes "Current User :
                    // abcdefghij...stuvwxy".
                    string fset = uname.Substring(0, 10);
                    string lset = uname.Substring(uname.Length - 7, 7);
                    sBuilder = sBuilder + fset + "..." + lset;
                }
                else
                {
                    sBuilder += uname;
                }
                // Underscores are doubled so the menu header shows them literally instead of
                // treating one as an access-key marker. This runs after truncation, so the doubled
                // text can exceed the cut length.
                if (sBuilder.Contains("_"))
                {
                    sBuilder = sBuilder.Replace("_", "__");
                }
                return sBuilder;
            }
            catch (Exception)
            {
                ObjUtil.Write_TrayTrace("Exception occured while parsing username in GetTrayUserName");
                return sBuilder;
            }
        }
        /// <summary>
        /// Rebuilds the tray menu state each time the menu opens: upgrade entries, user name and
        /// disconnect text for thin clients, web-access entries, status and disable-all entries,
        /// sync items and recent files. Each step reads the INI files afresh.
        /// </summary>
        private void ContextMenuOpenCommand(object obj)
        {
            string status = "";
            try
            {

                string strTmpUserName = string.Empty;
                string strPlan = string.Empty;
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strTmpUserName);
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strTmpUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PLAN", ref strPlan);
                // Partner plans and sub-accounts hide the upgrade entry; every other account shows
                // it enabled, and IsShowUpgrade below may then change the flags again.
                if (strPlan.Trim().ToLowerInvariant() == "PARTNER".ToLowerInvariant())
                {
                    UpgradeStorageVisibilty = false;
                }
                else if (CheckforSubAccount(strTmpUserName))
                {
                    UpgradeStorageVisibilty = false;
                }
                else
                {
                    if (this.getQuotaExceedMessageStatus(strTmpUserName.Trim(), this.CheckforQuotaExceed(strTmpUserName.Trim())))
                    {
                        UpgradeStorageVisibilty = true;
                        this.IsUpgradeStorageEnabled = true;
                    }
                    else
                    {
                        UpgradeStorageVisibilty = true;
                        this.IsUpgradeStorageEnabled = true;
                    }
                }
                IsShowUpgrade();
                // Rewrites profile settings only when the stored profile user differs from the
                // current one.
                SetCureentUserDetailsIfNeeded();
                string StoredPassword = "";
                string strRemoteManage = "";
                IsThinClientApp = Util.IsThinClient;
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strTmpUserName);
                if (IsThinClientApp)
                {
                    string AdoptLogout = string.Empty;
                    string IsDeleteNotifPending = string.Empty;
                    // The pending-delete flag is read before the name is checked, so an empty name
                    // reads from the common folder.
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strTmpUserName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IS_DELETE_NOTIF_PENDING", ref IsDeleteNotifPending);
                    if (!string.IsNullOrEmpty(strTmpUserName))
                    {
                        ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strTmpUserName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "AdoptLogout", ref AdoptLogout);
                        ObjUtil.Write_TrayTrace("[ADOPTLOGOUT] : adoptlogut value " + AdoptLogout);
                        // A pending delete notification or a deleted computer forces the "sign in"
                        // text whatever AdoptLogout says. IsConnected is not changed on that path.
                        if (IsDeleteNotifPending != "1" && !(DeleteComputerUtil.IsComputerDeleted(strTmpUserName.Trim(), Util.GetCurrentProfilename().Trim())))
                        {
                            DisconnectText = AdoptLogout == "1" ? LocalizationUtility.GetLocalizationString("SIGNIN") : LocalizationUtility.GetLocalizationString("BTN_DISCONNECT");
                            IsConnected = !(AdoptLogout == "1");
                        }
                        else
                        {
                            DisconnectText = LocalizationUtility.GetLocalizationString("SIGNIN");
                        }

                    }
                    else
                    {
                        DisconnectText = LocalizationUtility.GetLocalizationString("SIGNIN");
                    }
                    if (IsThinClientApp && !string.IsNullOrEmpty(strTmpUserName) && IsDeleteNotifPending != "1" && !(DeleteComputerUtil.IsComputerDeleted(strTmpUserName.Trim(), Util.GetCurrentProfilename().Trim())))
                    {
                        IsUserNameVisible = true;
                        CurrentUser = GetTrayUserName(strTmpUserName);
                        UserName = strTmpUserName;
                    }
                    else
                    {
                        IsUserNameVisible = false;
                    }
                }
                // WSSENABLED in the user's server INI decides whether the web-access entries exist
                // at all.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strTmpUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WSSENABLED", ref strRemoteManage);

                // An empty or "1" WSSENABLED hides both web-access entries. Any other value
                // enables them, before the remote manage state below chooses which one applies.
                if (string.IsNullOrEmpty(strRemoteManage) || (!string.IsNullOrEmpty(strRemoteManage) && strRemoteManage == "1"))
                {
                    TrayViewModelService.Instance.UpdateEnableWebAccess = false;
                    TrayViewModelService.Instance.UpdateDisableWebAccess = false;

                }
                else
                {
                    TrayViewModelService.Instance.UpdateEnableWebAccess = true;
                    TrayViewModelService.Instance.UpdateDisableWebAccess = true;

                }

                if (strTmpUserName != "")
                {
                    this.ObjUtil.Read_File(AppPath + IBCOMMON + "\\" + strTmpUserName.Trim() + "\\", (strTmpUserName.Trim() + ".txt"), ref StoredPassword);
                    StoredPassword = Util.DecryptPwd(StoredPassword);
                }

                // Without a user or a readable password, status and disable-all are greyed out,
                // but the disable-all entry stays visible.
                if (strTmpUserName == "" || StoredPassword == "")
                {
                    TrayViewModelService.Instance.UpdateStatusEnabled = false;
                    TrayViewModelService.Instance.UpdateIsDisableAllSchEnabled = false;
                    TrayViewModelService.Instance.UpdateDisableAllSchIsVisible = true;
                }
                else
                {
                    // The remote manage state chooses which of the two web-access entries applies
                    // only when the entries were enabled above.
                    if (TrayViewModelService.Instance.UpdateEnableWebAccess || TrayViewModelService.Instance.UpdateDisableWebAccess)
                    {
                        string strRemote = "";
                        ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strTmpUserName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteManage", ref strRemote);
                        // Sync users keep whatever web-access state the sync helper set.
                        if (string.IsNullOrEmpty(strRemote) || strRemote.Trim() == "1")
                        {

                            if (!TrayViewModelService.Instance.IsSyncUser)
                            {
                                TrayViewModelService.Instance.UpdateDisableWebAccess = true;
                                TrayViewModelService.Instance.UpdateEnableWebAccess = false;
                            }
                        }
                        else
                        {
                            //to avoid menu enabling for sync user
                            if (!TrayViewModelService.Instance.IsSyncUser)
                            {
                                TrayViewModelService.Instance.UpdateEnableWebAccess = true;
                                TrayViewModelService.Instance.UpdateDisableWebAccess = false;
                            }
                        }
                    }
                    TrayViewModelService.Instance.UpdateStatusEnabled = true;
                    TrayViewModelService.Instance.UpdateIsDisableAllSchEnabled = true;
                }
                string license = string.Empty;
                string plan = string.Empty;
                // LICENSE and PLAN together decide the unpaid photos case; both comparisons ignore
                // case.
                ObjUtil.ReadUserServerProfile(strTmpUserName, "LICENSE", ref license);
                ObjUtil.ReadUserServerProfile(strTmpUserName, "PLAN", ref plan);

                // Unpaid photos accounts never get sync menu items or recent files.
                bool isUnpaidPhotosAccount = (license.ToLowerInvariant() == "brivedor-photos"
                    && plan.ToLowerInvariant() == "unpaid");

                if (!isUnpaidPhotosAccount)
                {
                    TrayViewModelService.Instance.SyncHelper.ShowHideSyncMenuItem(strTmpUserName);
                }
                else
                {
                    this.IsSyncVisible = false;
                }
                // Lets the scheduler helper show or hide its menu items with an empty status
                // string.
                TrayViewModelService.Instance.SchedulerHelper.ShowHideSchedulerMenuItems(status);
                // An XML "status" of "1" disables the disable-all entry.
                if (ObjUtil.CustomXMLReadTagValue(AppPath + "\\" + IBCOMMON + "\\", SCHDATAFILE, "status") == "1")
                {
                    this.IsDisableAllSchEnabled = false;
                }
                else
                {
                    this.IsDisableAllSchEnabled = true;
                }
                if (!isUnpaidPhotosAccount)
                {
                    RecentlyModifiedItems = new ObservableCollection<RecentFileViewModel>();
                    foreach (KeyValuePair<string, int> item in TrayViewModelService.Instance.SyncHelper.GetSyncRecentFiles())
                    {
                        // The display name is the last path segment after trimming a trailing
                        // backslash. Example: "C:\a\b\" shows as "b".
                        RecentlyModifiedItems.Add(new RecentFileViewModel(item.Key, item.Key.TrimEnd('\\').Substring(item.Key.TrimEnd('\\').LastIndexOf("\\") + 1), item.Value));
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.ContextMenuOpenCommand: " + ex.Message);
            }


        }

        /// <summary>
        /// Logged-in users go through UpgradeAccount, which repeats the login check and posts
        /// credentials for an upgrade link; others get the UpgradeLink resource page when it is
        /// set.
        /// </summary>
        private void UpgradeStorageCommand(object obj)
        {
            try
            {
                if (CheckforAppLogin())
                {
                    UpgradeAccount();
                }
                else
                {
                    if (ResourceDictionary.Resources.GetResource("UpgradeLink").Length > 0)
                    {
                        Util.OpenHelpUrl(ResourceDictionary.Resources.GetResource("UpgradeLink"));
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.UpgradeStorageCommand: " + ex.Message);
            }
        }

        /// <summary>
        /// Logged-in users get a session link of type "home"; others get HomeLink formatted with an
        /// empty argument.
        /// </summary>
        private void AccessFilesfromwebCommand(object obj)
        {
            try
            {
                if (CheckforAppLogin())
                {
                    CallBriveDorWebLinks("home", sUserName);
                }
                else
                {
                    if (ResourceDictionary.Resources.GetResource("HomeLink").Length > 0)
                    {
                        Util.OpenHelpUrl(string.Format(ResourceDictionary.Resources.GetResource("HomeLink"), string.Empty));
                    }
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.AccessFilesfromwebCommand: " + ex.Message);
            }
        }

        private void UpgradeAccount()
        {
            try
            {
                if (CheckforAppLogin())
                {
                    CallBriveDorWebLinks("upgrade", sUserName);
                }
                else
                {
                    if (ResourceDictionary.Resources.GetResource("UpgradeLink").Length > 0)
                    {
                        Util.OpenHelpUrl(ResourceDictionary.Resources.GetResource("UpgradeLink"));
                    }
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.UpgradeAccount: " + ex.Message);
            }
        }

        /// <summary>
        /// Logs the user in on the web through a form POST and opens the returned session link;
        /// sType becomes the op_type field. An empty strUserName is replaced by the UserName key
        /// from the common INI.
        /// </summary>
        public void CallBriveDorWebLinks(string sType, string strUserName)
        {
            string StoredPassword = "";
            string ErrorMsg = "";
            string sAccType = "";
            bool bProxyStatus = false;
            try
            {
                if (string.IsNullOrEmpty(strUserName))
                {
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);
                }
                if (strUserName != "")
                {
                    this.ObjUtil.Read_File(AppPath + IBCOMMON + "\\" + strUserName.Trim() + "\\", (strUserName.Trim() + ".txt"), ref StoredPassword);
                    StoredPassword = Util.DecryptPwd(StoredPassword);
                }

                // Without credentials, the home link opens instead. If the HomeLink resource is
                // empty, execution continues with empty credentials.
                if (strUserName == "" || StoredPassword == "")
                {
                    if (ResourceDictionary.Resources.GetResource("HomeLink").Length > 0)
                    {
                        Util.OpenHelpUrl(string.Format(ResourceDictionary.Resources.GetResource("HomeLink"), string.Empty));
                        return;
                    }
                }
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", ref sAccType);
                string server_url = string.Empty;
                string strServerName = string.Empty;
                string strParam = string.Empty;
                if (ResourceDictionary.Resources.GetResource("TomcatServerName").Length > 0)
                {
                    strServerName = ResourceDictionary.Resources.GetResource("TomcatServerName");
                }
                // If ServerParameters is empty, strParam stays empty for every account type,
                // including "IBWIN" accounts whose prefix comes from ServerParametersrsync.
                if (ResourceDictionary.Resources.GetResource("ServerParameters").Length > 0)
                {
                    if (!string.IsNullOrEmpty(sAccType) && sAccType == "IBWIN")
                    {
                        // Credentials are URL-encoded into the form body. The "IBWIN" account type
                        // uses its own parameter prefix.
                        strParam = ResourceDictionary.Resources.GetResource("ServerParametersrsync") + HttpUtility.UrlEncode(strUserName) + "&pwd=" + HttpUtility.UrlEncode(StoredPassword) + "&op_type=" + sType;
                    }
                    else
                    {
                        // Example: user "a b" and password "p&q" are sent as "a+b" and "p%26q".
                        strParam = ResourceDictionary.Resources.GetResource("ServerParameters") + HttpUtility.UrlEncode(strUserName) + "&pwd=" + HttpUtility.UrlEncode(StoredPassword) + "&op_type=" + sType;
                    }
                }
                // The proxy flag is true only when both proxy name and port are set in the common
                // INI.
                bProxyStatus = this.GetProxyStatus();
                HttpConnect objCom = new HttpConnect(this.AppPath, this.ExePath);
                if (objCom.ExecutePost(strServerName, strParam, "", bProxyStatus, "POST", out ErrorMsg, "application/x-www-form-urlencoded"))
                {
                    //Success
                    ErrorMsg = ErrorMsg.Trim(new char[] { '\n', '\r' });
                    // Only a reply containing "SUCCESS:" yields a session link; the remainder
                    // after that prefix is appended to the success URL. Any other reply opens the
                    // home page.
                    if (ErrorMsg.Contains("SUCCESS:"))
                    {

                        // Example: a reply "SUCCESS:abc123\r\n" is trimmed of its line ending and
                        // becomes "abc123".
                        ErrorMsg = ErrorMsg.Replace("SUCCESS:", "");
                        // Only "IBSYNC" and "IBWIN" account types, compared in upper case, open a
                        // link after success; any other type opens nothing.
                        if (!string.IsNullOrEmpty(sAccType) && sAccType.ToUpper() == "IBSYNC")
                        {
                            if (ResourceDictionary.Resources.GetResource("SuccessLink").Length > 0)
                            {
                                if (IDRIVEAPPLICATION == (int)ApplicationType.BRIVEDOR_EXPRESS || IDRIVEAPPLICATION == (int)ApplicationType.BRIVEDOR_EXPRESS_TEAM)
                                {
                                    Util.OpenHelpUrl("https://" + strServerName + ResourceDictionary.Resources.GetResource("SuccessLink") + ErrorMsg);
                                }
                                else if (IDRIVEAPPLICATION == (int)ApplicationType.PORTABLE_BRIVEDOR || IDRIVEAPPLICATION == (int)ApplicationType.PORTABLE_BRIVEDOR_EXPRESS)
                                {
                                    Util.OpenHelpUrl(string.Format(ResourceDictionary.Resources.GetResource("SuccessLink"), ErrorMsg, string.Empty));
                                }
                            }
                        }
                        else if (!string.IsNullOrEmpty(sAccType) && sAccType.ToUpper() == "IBWIN")
                        {
                            if (ResourceDictionary.Resources.GetResource("SuccessLinkrsync").Length > 0)
                            {
                                Util.OpenHelpUrl(ResourceDictionary.Resources.GetResource("SuccessLinkrsync") + ErrorMsg);
                            }
                        }
                    }
                    else
                    {
                        if (ResourceDictionary.Resources.GetResource("HomeLink").Length > 0)
                        {
                            Util.OpenHelpUrl(string.Format(ResourceDictionary.Resources.GetResource("HomeLink"), string.Empty));
                        }
                    }
                }
                else
                {
                    if (ResourceDictionary.Resources.GetResource("HomeLink").Length > 0)
                    {
                        Util.OpenHelpUrl(string.Format(ResourceDictionary.Resources.GetResource("HomeLink"), string.Empty));
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.CallBriveDorWebLinks: " + ex.ToString());
            }
        }
        /// <summary>
        /// True when both ProxyName and ProxyPort in the Proxy section of the common INI are
        /// non-empty; any read error counts as no proxy. A new Util built with ProfileName does the
        /// reads.
        /// </summary>
        public bool GetProxyStatus()
        {
            Util ObjWin = new Util(this.AppPath, this.ExePath, this.ProfileName);
            String ProxyVal = "";
            String ProxyPortVal = "";
            try
            {
                ObjWin.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyName", ref ProxyVal);
                ObjWin.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyPort", ref ProxyPortVal);
                if (ProxyVal != "" && ProxyPortVal != "")
                {
                    return true;
                }
                return false;
            }

            catch
            {
                return false;
            }

        }
        public bool CheckforAppLogin()
        {
            string StatusKeyVal = "";
            string LoggedInVal = "";
            string UserNameVal = "";
            string StoredPassword = "";
            try
            {
                this.ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref UserNameVal);
                // With an empty user name this reads ".txt" from the common folder; the empty-name
                // check below returns false either way.
                this.ObjUtil.Read_File(AppPath + IBCOMMON + "\\" + UserNameVal.Trim() + "\\", (UserNameVal.Trim() + ".txt"), ref StoredPassword);
                StoredPassword = Util.DecryptPwd(StoredPassword);
                // A missing user name or an undecryptable password always means not logged in,
                // whatever the flags say.
                if (UserNameVal == "" || StoredPassword == "")
                {
                    return false;
                }
                this.ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", ref StatusKeyVal);
                // Example: StatusKey "0", Loggedin "1" and the GUI running give true; the same
                // values with the GUI not running give false.
                this.ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", ref LoggedInVal);
                string strtxtApp = string.Empty;
                if (ResourceDictionary.Resources.GetResource("GUI_EXE_NAME").Length > 0)
                {
                    strtxtApp = ResourceDictionary.Resources.GetResource("GUI_EXE_NAME");
                }
                // StatusKey "1" counts as logged in on its own. Without it, "Loggedin" must be "1"
                // and the GUI executable must be running.
                if (StatusKeyVal == "1")
                {
                    return true;
                }
                else if (StatusKeyVal != "1" && LoggedInVal != "1")
                {
                    return false;
                }
                else if (StatusKeyVal != "1" && LoggedInVal == "1" && !Util.IsExeRunning(strtxtApp, false))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.CheckforAppLogin: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// CloseAppEvent subscribers run synchronously before the process is closed.
        /// </summary>
        private void QuitTrayCommand(object obj)
        {
            try
            {
                this.CloseAppEvent?.Invoke();
                ApplicationClose();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.QuitTrayCommand: " + ex.Message);
            }
        }

        /// <summary>
        /// Must run on the thread that acquired the mutex, because ReleaseMutex from any other
        /// thread throws, and the catch would then skip Exit and Kill.
        /// </summary>
        private void ApplicationClose()
        {
            try
            {
                // The single-instance mutex is released only if it exists and its handle is still
                // open. The process is then killed, so nothing after Exit runs.
                if (mutex != null && !mutex.SafeWaitHandle.IsClosed)
                {
                    mutex.ReleaseMutex();
                }
                System.Windows.Forms.Application.Exit();
                Process.GetCurrentProcess().Kill();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.ApplicationClose: " + ex.Message);
            }
        }

        private void LaunchBriveDorCommandExecute(object obj)
        {
            string MainUiLoading = string.Empty;
            try
            {
                // MAINUI_LOADING is read from the common INI; "1" skips both starting and focusing
                // the GUI.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MAINUI_LOADING", ref MainUiLoading);
                // While the main UI reports that it is loading, the launch is skipped so a second
                // instance is not started.
                if (MainUiLoading == "1")
                {
                    return;
                }
                int iWndHandler = 0;
                if (Util.IsCoBrandProduct)
                {
                    iWndHandler = FindWindow(null, strPortable);
                }
                else
                {
                    iWndHandler = FindWindow(null, strPortable + "®");
                }
                // A window title match alone is not enough. The GUI process must also run under
                // the current profile, or a new one is started.
                if ((iWndHandler == 0) || (!Util.IsProcessRunningFromCurrentProfile(BRIVEDOR_GUI_EXE_NAME)))
                {
                    // When the executable file is missing, nothing starts and the load-complete
                    // flags stay unchanged.
                    if (File.Exists(ExePath + BRIVEDOR_GUI_EXE_NAME))
                    {
                        // Launch arguments are chosen in priority order: thin client "Login", then
                        // "Settings", then "Scheduler". Each one-shot flag is cleared after use.
                        if (Util.IsThinClient)
                        {
                            Process.Start(ExePath + BRIVEDOR_GUI_EXE_NAME, "Login");
                        }
                        else if (IsSettingsCall)
                        {
                            Process.Start(ExePath + BRIVEDOR_GUI_EXE_NAME, "Settings");
                            IsSettingsCall = false;
                        }
                        else if (IsManageScheduledJobsCall)
                        {
                            Process.Start(ExePath + BRIVEDOR_GUI_EXE_NAME, "Scheduler");
                            IsManageScheduledJobsCall = false;
                        }
                        else
                        {
                            Process.Start(ExePath + BRIVEDOR_GUI_EXE_NAME);
                        }
                        // The load-complete flag is reset, so other code can tell the freshly
                        // started UI has not finished loading.
                        ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "WM_MAINUI_LOADCOMPLETE", "0");
                        m_MainUILoadComplete = false;
                    }
                }
                else
                {
                    // Shows the existing window and brings it to the front before asking the GUI
                    // over TCP to show its main window.
                    ShowWindow(iWndHandler, SW_NORMAL);
                    ShowWindow(iWndHandler, SW_NORMAL);
                    SetForegroundWindow(iWndHandler);
                    // If the GUI is already up, it is restored and brought forward, and asked over
                    // TCP to show the main window.
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.DISPLAY_MAINUI, string.Empty));
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.LaunchBriveDorCommandExecute: " + ex.Message);
            }
        }

        /// <summary>
        /// FindWindow returns 0 when no top-level window has the given title; every caller here
        /// tests against 0.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = @"FindWindow")]
        public static extern int FindWindow(String lpClassName, String lpWindowName);

        /// <summary>
        /// Command values used with ShowWindow in this class are 5 and 9.
        /// </summary>
        [DllImport("user32", EntryPoint = @"ShowWindow")]
        private static extern int ShowWindow(int hwnd, int nCmdShow);

        /// <summary>
        /// True when the window is minimised.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = @"IsIconic")]
        private static extern bool IsIconic(int hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool SetForegroundWindow(int hWnd);
        /// <summary>
        /// Runs on its own thread for the life of the process. Each pass, about one a second,
        /// updates the quota state and tray icon, every 50 passes checks services, and on the
        /// portable type starts or stops sync.
        /// </summary>
        private void ThreadNotifyMethod()
        {
            // The notification window is a WPF object and must be created on the dispatcher
            // thread, not on this background thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Dispatcher.Invoke blocks this thread until the UI thread runs the lambda, so
                // when the constructor starts this thread, window creation waits until the
                // constructor has returned to the dispatcher.
                if (this.frmNotifyBackupStatus == null)
                {
                    this.frmNotifyBackupStatus = new DesktopNotification();
                }
                TrayViewModelService.Instance.desktopViewModel = (DesktopNotifyViewModel)this.frmNotifyBackupStatus.DataContext;
            });
            int AppExiastCount = 0;
            try
            {
                // This loop never exits on its own. Only an exception ends it, and it is logged as
                // the thread's end, so every call in the body is a potential stop point for tray
                // monitoring.
                while (true)
                {
                    Thread.Sleep(1000);
                    nCount++;
                    AppExiastCount++;
                    // The loop sleeps 1 second per pass, so DoEvents runs about every 5 seconds.
                    // nCount is a field, so the count carries on even if this method is entered
                    // again.
                    if ((nCount % 5L) == 0L)
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }

                    // The service check runs every 50 passes, roughly every 50 seconds. The
                    // counter is reset to 0 so it never grows without bound.
                    if (AppExiastCount % 50 == 0)
                    {
                        CheckandStartServices();
                        AppExiastCount = 0;
                    }
                    // While the quota is not exceeded, the icon falls back to the "disabled" image
                    // when there are no schedules or all schedulers are disabled, and to the
                    // normal image otherwise.
                    if (!TrayViewModelService.Instance.QuotaHelper.bQuotaLimitExceeded)
                    {
                        // QuotaTimerExecute gets false while under quota and true once the quota
                        // is exceeded, every pass.
                        TrayViewModelService.Instance.QuotaHelper.QuotaTimerExecute(false);
                        string Sync_Enable_Status = string.Empty;
                        // SyncEnabled is read from the per-user server INI on every pass.
                        ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, "Sync", "SyncEnabled", ref Sync_Enable_Status);
                        if (Sync_Enable_Status != "1")
                        {
                            if (
                                (TrayViewModelService.Instance.SchedulerHelper.IniParams.ContainsKey("ScheduleEmpty") && TrayViewModelService.Instance.SchedulerHelper.IniParams["ScheduleEmpty"] == "1") ||
                                (TrayViewModelService.Instance.SchedulerHelper.IniParams.ContainsKey("DisableAllSchdulers") && TrayViewModelService.Instance.SchedulerHelper.IniParams["DisableAllSchdulers"] == "1")
                                )
                            {
                                TrayViewModelService.Instance.TrayIconIndexValue = TrayViewModelService.TrayIconIndex.disabletray;
                            }
                            else
                            {
                                TrayViewModelService.Instance.TrayIconIndexValue = TrayViewModelService.TrayIconIndex.tray;
                            }
                            TrayViewModelService.Instance.SyncHelper.ResetTrayIcon();
                        }
                        // When CheckIconAnimtorstate returns false, the icon is reset from the
                        // same schedule flags; when it returns true, the icon set above is left as
                        // it is.
                        if (!TrayViewModelService.Instance.SyncHelper.CheckIconAnimtorstate())
                        {

                            if (
                                (TrayViewModelService.Instance.SchedulerHelper.IniParams.ContainsKey("ScheduleEmpty") && TrayViewModelService.Instance.SchedulerHelper.IniParams["ScheduleEmpty"] == "1") ||
                                (TrayViewModelService.Instance.SchedulerHelper.IniParams.ContainsKey("DisableAllSchdulers") && TrayViewModelService.Instance.SchedulerHelper.IniParams["DisableAllSchdulers"] == "1")
                                )
                            {
                                TrayViewModelService.Instance.TrayIconIndexValue = TrayViewModelService.TrayIconIndex.disabletray;
                            }
                            else
                            {
                                TrayViewModelService.Instance.TrayIconIndexValue = TrayViewModelService.TrayIconIndex.tray;
                            }
                        }
                    }
                    else
                    {
                        TrayViewModelService.Instance.QuotaHelper.QuotaTimerExecute(true);
                    }

                    // Sync start/stop is evaluated every second, but only for the portable
                    // application type and not for unpaid photos accounts.
                    if (IDRIVEAPPLICATION == (int)ApplicationType.PORTABLE_BRIVEDOR)
                    {
                        string strTmpLicense = string.Empty;
                        string strTmpPlan = string.Empty;

                        // License and plan are read for the UserName property, which only
                        // thin-client menu opens set, while the sync call below uses sUserName.
                        ObjUtil.ReadUserServerProfile(this.UserName, "LICENSE", ref strTmpLicense);
                        ObjUtil.ReadUserServerProfile(this.UserName, "PLAN", ref strTmpPlan);

                        bool isUnpaidPhotosAccount = (strTmpLicense.ToLowerInvariant() == "brivedor-photos"
                            && strTmpPlan.ToLowerInvariant() == "unpaid");

                        if (!isUnpaidPhotosAccount)
                        {
                            TrayViewModelService.Instance.SyncHelper.StartOrStopSync(sUserName);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.ThreadNotifyMethod: " + ex.Message);
            }
        }

        /// <summary>
        /// Chooses the icon from the helper's empty-schedule and no-event flags, while the monitor
        /// loop uses the cached IniParams values.
        /// </summary>
        private void UpdateTrayIcon()
        {
            // Either no schedules or no schedule events shows the disabled icon.
            if (TrayViewModelService.Instance.SchedulerHelper.GetbEmptySch || TrayViewModelService.Instance.SchedulerHelper.GetbNoSchEvent)
            {
                TrayViewModelService.Instance.TrayIconIndexValue = TrayViewModelService.TrayIconIndex.disabletray;
            }
            else
            {
                TrayViewModelService.Instance.TrayIconIndexValue = TrayViewModelService.TrayIconIndex.tray;
            }
        }

        /// <summary>
        /// Called about every 50 seconds from the monitor loop: a daily web-process restart, an
        /// automatic web start for remote-managed "ibwin" accounts, and a restart of the service
        /// when it is not running.
        /// </summary>
        private void CheckandStartServices()
        {
            string sAppName = string.Empty;
            try
            {
                // The web process is restarted at most once a day. ProcessRestartTimer starts at
                // DateTime.MinValue, so the first check after start-up is always due.
                if (CalculateTimeDifference(ProcessRestartTimer))
                {
                    if (!TrayViewModelService.Instance.SchedulerHelper.CheckforSchduleBackupStatus())
                    {
                        ProcessRestartTimer = DateTime.Now;
                        // Passing true as the second argument is the call used throughout this
                        // class to stop the named process.
                        Util.IsExeRunning(ResourceDictionary.Resources.GetResource("WEBEXE"),true);
                    }
                    else
                    {
                        // While a scheduled backup runs, the restart is postponed by one hour
                        // instead of interrupting it. It is tried again once the backup is over.
                        ProcessRestartTimer=ProcessRestartTimer.AddHours(1);
                    }
                    Thread.Sleep(100);
                }
                // The web process is started here only when it is not running, no support marker
                // file exists, remote manage is checked and the account type is "ibwin".
                if (!Util.IsExeRunning(ResourceDictionary.Resources.GetResource("WEBEXE"), false) && (!ProceedWithOperation(true)) && RemoteManageChecked)
                {
                    string accType = string.Empty;
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + sUserName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", ref accType);
                    // The account type is compared without case with "ibwin"; other account types
                    // never start the web process here.
                    if (accType.ToLowerInvariant() == "ibwin")
                    {
                        Util.StartProcess(ExePath + ResourceDictionary.Resources.GetResource("WEBEXE"), AppID);
                    }
                }
                // If the service executable is not running, the install step runs first and then
                // the start step, with a 200 ms gap between them.
                if (!Util.IsExeRunning(ResourceDictionary.Resources.GetResource("SERVICEEXE"), false))
                {
                    Util.StartProcess(ExePath + ResourceDictionary.Resources.GetResource("INSTALLSERVICE"), "");
                    Thread.Sleep(200);
                    Util.StartProcess(ExePath + ResourceDictionary.Resources.GetResource("STARTSERVICE"), "");
                }
            }
            catch (Exception ex)
            {
                // After a failure the daily restart window restarts from now, so a failing restart
                // is not retried every 50 seconds.
                ProcessRestartTimer = DateTime.Now;
                ObjUtil.Write_TrayTrace("Tray - Error in TrayViewModel.CheckandStartServices, Reason: " + ex.ToString());
            }
        }

        /// <summary>
        /// Takes a bool only to differ from the prompting overload; the value is not read.
        /// </summary>
        private bool ProceedWithOperation(bool bNoMessage)
        {
            try
            {
                // This overload never prompts. It only reports whether a support marker file
                // exists. Errors count as "exists", which stops the automatic web start.
                if (File.Exists(ExePath + SUPPORT_FILE) || File.Exists(ExePath + IBCOMMON + "\\" + SUPPORT_FILE) || File.Exists(AppPath + SUPPORT_FILE) || File.Exists(AppPath + IBCOMMON + "\\" + SUPPORT_FILE))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.ProceedWithOperation(bool bNoMessage), Reason: " + ex.ToString());
                return true;
            }
        }

        /// <summary>
        /// Example: a last restart 2 days 3 hours ago gives Days 2 and true.
        /// </summary>
        private bool CalculateTimeDifference(DateTime processRestartTimer)
        {
            try
            {
                TimeSpan timeDifference = DateTime.Now.Subtract(processRestartTimer);
                // Only whole days count: 23 h 59 min gives false and 24 h gives true. A clock set
                // backwards gives negative days and false.
                if (timeDifference.Days >= 1)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.CalculateTimeDifference: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes the defaults for a new installation. Called by TrayInitializatons only when the
        /// COMP key is empty.
        /// </summary>
        private void SetDefaultINIKeys()
        {
            string strTmp = "";
            try
            {
                strTmp = "";
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "COMP", ref strTmp);
                // Each default is written only when the key is empty, so user choices survive.
                // TempFolder, ENCON, FILEVER and DECRYPT are overwritten on every call.
                if (strTmp == "")
                {
                    ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "COMP", "0");
                }
                strTmp = "";
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "INC", ref strTmp);
                if (strTmp == "")
                {
                    ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "INC", "0");
                }
                strTmp = "";
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UNCOMP", ref strTmp);
                if (strTmp == "")
                {
                    ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UNCOMP", "0");
                }
                strTmp = "";
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOCON", ref strTmp);
                if (strTmp == "")
                {
                    // AUTOCON defaults to "1", unlike COMP, INC and UNCOMP, which default to "0".
                    ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOCON", "1");
                }
                // TempFolder is set to IBWINTEMP under ExePath on every call.
                ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "TempFolder", ExePath + "\\IBWINTEMP");
                // ENCON is written to the per-user server INI of sUserName; with an empty name the
                // path is the common folder.
                ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ENCON", "0");
                strTmp = string.Empty;
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ConsiderBatteyLevel", ref strTmp);
                if (string.IsNullOrEmpty(strTmp))
                {
                    ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ConsiderBatteyLevel", "0");
                }
                strTmp = "";
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SHUTDOWN", ref strTmp);
                if (strTmp == "")
                {
                    ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SHUTDOWN", "0");
                }

                strTmp = "";
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "desktopnotify", ref strTmp);
                if (strTmp == "")
                {
                    // desktopnotify also defaults to "1", so desktop notifications start switched
                    // on.
                    ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "desktopnotify", "1");
                }

                ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "FILEVER", "0");
                ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DECRYPT", "0");
                strTmp = "";
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "MIRROR", ref strTmp);
                if (strTmp == "")
                {
                    // MIRROR defaults to "1" in the per-user server INI.
                    ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "MIRROR", "1");
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.SetDefaultINIKeys, Reason: " + ex.ToString());
            }
        }

        /// <summary>
        /// Wires the TCP client's events to handlers in this class. The connect handler removes
        /// itself after its first run; the others are not removed here.
        /// </summary>
        private void TcpOperations()
        {
            try
            {
                TCPTrayClientOperations.Instance.LoadIniDetailsOnClientConnection += new TCPTrayClientOperations.LoadPreferencesOnClientConnect(Instance_LoadIniDetailsOnClientConnection);
                TCPTrayClientOperations.Instance.ClearINIOnClientDisconnection += new TCPTrayClientOperations.ClearINIOnClientDisconnect(Instance_ClearINIOnClientDisconnection);
                TCPTrayClientOperations.Instance.DesktopNotificationEventRecieved += new TCPTrayClientOperations.DesktopNotification(Instance_DesktopNotificationEventRecieved);
                TCPTrayClientOperations.Instance.SendErrorReportLaunchEventRecieved += new TCPTrayClientOperations.SendErrorReportLaunch(Instance_SendErrorReportLaunchEventRecieved);
                TCPTrayClientOperations.Instance.PreferencestLaunchEventRecieved += new TCPTrayClientOperations.PreferencesLaunch(Instance_PreferencestLaunchEventRecieved);
                TCPTrayClientOperations.Instance.OpenManageScheduledJobsRecieved += new TCPTrayClientOperations.OpenManageScheduledJobs(Instance_OpenManageScheduledJobsRecieved);
                TCPTrayClientOperations.Instance.LoginChangedReceived += new TCPTrayClientOperations.LoginChangedReceivedEventHandler(Instance_LoginChangedReceived);
                TCPTrayClientOperations.Instance.ShowServiceStoppedMessageEvent += Instance_ShowServiceStoppedMessageEvent;
                TCPTrayClientOperations.Instance.GetUserName += Instance_GetUserName;
                TCPTrayClientOperations.Instance.ShowScheduleProgress += new TCPTrayClientOperations.ShowScheduleProgressHandler(Instance_ShowScheduleProgress);
                TCPTrayClientOperations.Instance.ApplicationCloseEvent += new TCPTrayClientOperations.ApplicationCloseEventHandler(Instance_ApplicationCloseEvent);
                TCPTrayClientOperations.Instance.ShutdownEvent += Instance_ShutdownEvent;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.TcpOperations, Reason: " + ex.ToString());
            }
        }

        /// <summary>
        /// The event may arrive off the UI thread, so the dialog is created through the dispatcher
        /// and its bool result comes back from Invoke.
        /// </summary>
        void Instance_ShutdownEvent()
        {
            try
            {
                int iWndHandler = 0;
                iWndHandler = FindWindow(null, "PopupForShutdown");
                if ((iWndHandler == 0))
                {
                    // The shutdown prompt runs on the dispatcher. The system shuts down only if
                    // the user confirms, and an existing prompt is just brought forward.
                    if (Application.Current.Dispatcher.Invoke(() =>
                    {
                        return BriveDorMessageBoxForm.ShowShutdownDialog(string.Empty, PopupType.SystemShutdown, WindowType.Tray);
                    }))
                    {
                        this.ObjUtil.ShutdownSystem();
                    }
                }
                else
                {
                    if ((iWndHandler != 0))
                    {
                        SetForegroundWindow(iWndHandler);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_ShutdownEvent, Reason: " + ex.ToString());
            }
        }

        /// <summary>
        /// Shows the result of a finished job. It runs only when the per-profile job file exists,
        /// reads its operation type, deletes it, and shows the notification only if the delete took
        /// effect.
        /// </summary>
        internal void Instance_DesktopNotificationEventRecieved()
        {
            try
            {
                ObjUtil.Write_TrayTrace("Trayviewmodel - Instance_DesktopNotificationEventRecieved ");
                Int64 nTotCnt = 0;
                Int64 nTotSyncCnt = 0;
                Int64 nTotErrCnt = 0;
                Int64 nTotBkdCnt = 0;
                string strNextTransferTime = "";
                string strUserName = string.Empty;
                string sOpType = "";
                string strSchUserName = "";
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);
                bool bQuotaExceededMessage = false;
                bool bJobFileDeleted = false;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (this.frmNotifyBackupStatus == null)
                    {
                        this.frmNotifyBackupStatus = new DesktopNotification();
                    }
                });
                // The view model used here is a standalone instance, not the window's DataContext;
                // the window itself is handed to ShowBackupNotificationScreen1 by reference.
                if (this.frmNotifyBackupStatus != null)
                {
                    if (this.desktopNotifyViewModel == null)
                    {
                        this.desktopNotifyViewModel = new DesktopNotifyViewModel();
                    }
                }
                // The job-name file is per Windows profile; special characters are stripped from
                // the profile name. Its presence is the signal that a job finished and needs a
                // notification.
                FileInfo finfo = new FileInfo(AppPath + "\\" + IBCOMMON + "\\ibwincurjobname_" + Util.StripSpecialChars(Util.GetCurrentProfilename()) + ".txt");
                if (finfo.Exists)
                {
                    nTotCnt = 0;
                    nTotSyncCnt = 0;
                    nTotErrCnt = 0;
                    nTotBkdCnt = 0;
                    strNextTransferTime = "";
                    string bMSPAlertBlock = string.Empty;
                    this.ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "MSPALERTBLOCK", ref bMSPAlertBlock);

                    // If admin alerts are blocked, the job file is still deleted, so the same job
                    // does not trigger again.
                    if (bMSPAlertBlock == "1")
                    {
                        Util.Delete(false, AppPath + "\\" + IBCOMMON + "\\ibwincurjobname_" + Util.StripSpecialChars(Util.GetCurrentProfilename()) + ".txt");
                        ObjUtil.Write_TrayTrace("Desktop notification is blocked by Admin for " + strUserName);
                        return;
                    }
                    bool bErrFileExists = true;
                    // Called with false here and with true in ShowStatussCommand.
                    this.desktopNotifyViewModel.SetNotificationVariableCounts(false, out nTotCnt, out nTotSyncCnt, out nTotErrCnt, out nTotBkdCnt, out strNextTransferTime, out bErrFileExists);
                    // The quota message flag depends on the user's plan and on whether QUOTALIMIT
                    // marks the quota as exceeded.
                    bQuotaExceededMessage = this.desktopNotifyViewModel.GetQuotaExceedMessageStatus(strUserName, this.desktopNotifyViewModel.CheckforQuotaExceed(strUserName));
                    finfo = new FileInfo(AppPath + "\\" + IBCOMMON + "\\ibwincurjobname_" + Util.StripSpecialChars(Util.GetCurrentProfilename()) + ".txt");
                    if (finfo.Exists)
                    {
                        sOpType = string.Empty;
                        try
                        {
                            this.ObjUtil.Read_File_ASCII(AppPath + "\\" + IBCOMMON + "\\", ("ibwincurjobname_" + Util.StripSpecialChars(Util.GetCurrentProfilename()) + ".txt"), ref sOpType);
                            // The job file is deleted before the notification is shown. The 100 ms
                            // pause gives the delete time to complete before existence is
                            // re-checked.
                            Util.Delete(false, AppPath + "\\" + IBCOMMON + "\\ibwincurjobname_" + Util.StripSpecialChars(Util.GetCurrentProfilename()) + ".txt");
                            Thread.Sleep(100);

                            if (File.Exists(AppPath + "\\" + IBCOMMON + "\\ibwincurjobname_" + Util.StripSpecialChars(Util.GetCurrentProfilename()) + ".txt"))
                            {
                                bJobFileDeleted = false;
                            }
                            else
                            {
                                bJobFileDeleted = true;
                            }
                        }
                        catch
                        {
                            bJobFileDeleted = false;
                        }
                        // The notification is shown only if this call removed the job file and the
                        // error-file flag is set. A failed delete leaves the file for a later
                        // event.
                        if (bJobFileDeleted & bErrFileExists)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (this.frmNotifyBackupStatus != null)
                                {
                                    if (frmNotifyBackupStatus.Visibility == Visibility.Visible)
                                    {
                                        this.frmNotifyBackupStatus.Hide();
                                    }
                                }

                            });

                            //Read user name :
                            strSchUserName = string.Empty;
                            // An empty CURRBACC falls back to the logged-in user name.
                            ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CURRBACC", ref strSchUserName);
                            if (strSchUserName.Trim() == "")
                            {
                                strSchUserName = strUserName;
                            }
                            // An empty job file defaults the operation type to "Backup".
                            if (string.IsNullOrEmpty(sOpType))
                            {
                                sOpType = "Backup";
                            }
                            if (this.desktopNotifyViewModel.LinkVisibility)
                            {
                                this.desktopNotifyViewModel.LinkVisibility = false;
                            }
                            // isLoginChanged only turns the view model flag on; it is never turned
                            // off here.
                            if (isLoginChanged)
                            {
                                this.desktopNotifyViewModel.IsLoginChanged = true;
                            }
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                this.desktopNotifyViewModel.ShowBackupNotificationScreen1(ref frmNotifyBackupStatus, strSchUserName, nTotCnt, nTotSyncCnt, nTotErrCnt, nTotBkdCnt, strNextTransferTime, sOpType, bQuotaExceededMessage);

                                // Topmost is set and then cleared, which brings the window to the
                                // front without pinning it above other windows.
                                this.frmNotifyBackupStatus.Topmost = true;
                                this.frmNotifyBackupStatus.Show();
                                this.frmNotifyBackupStatus.Activate();

                                this.frmNotifyBackupStatus.Topmost = false;
                            });
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_DesktopNotificationEventRecieved: " + ex.Message);
            }
        }
        /// <summary>
        /// Walks the "&lt;&lt;"-joined NotifyUsers list for the logged-in user. If that user's
        /// error message is non-empty and alerts are not blocked, one error notification is shown;
        /// otherwise the user is removed from the list.
        /// </summary>
        private void ShowBackupNotification()
        {

            try
            {
                ObjUtil.Write_TrayTrace("ShowBackupNotification()");
                string UserName = "";
                string NotifyUserNames = string.Empty;
                string strActualUserName = string.Empty;
                string[] UserSplitter = null;
                bool bQuotaExceededMessage = false;
                bool bIsQuotaExceed = false;
                try
                {
                    string tmpUserName = "";
                    this.ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Username", ref tmpUserName);
                    UserName = tmpUserName;
                    this.ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "NotifyUsers", ref NotifyUserNames);
                    if (NotifyUserNames.Trim() != "")
                    {
                        // NotifyUsers holds names joined with "<<", for example "<<alice<<bob".
                        // Empty entries are dropped.
                        UserSplitter = NotifyUserNames.Split(new string[] { "<<" }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    // Example: "<<alice<<bob" splits into "alice" and "bob".
                    if (UserSplitter != null)
                    {
                        if (UserSplitter.Length >= 0)
                        {
                            foreach (string str in UserSplitter)
                            {
                                strActualUserName = str;
                                if (!string.IsNullOrEmpty(strActualUserName))
                                {
                                    // Only the entry that matches the logged-in user, ignoring
                                    // case, is handled; other names stay in the list.
                                    if (UserName.Trim().ToLowerInvariant() == strActualUserName.Trim().ToLowerInvariant())
                                    {
                                        tmpUserName = "";
                                        this.ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + strActualUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "MSPALERTBLOCK", ref tmpUserName);
                                        if (tmpUserName == "1")
                                        {
                                            ObjUtil.Write_TrayTrace("Alert notification is blocked by Admin for " + strActualUserName);
                                        }
                                        else
                                        {
                                            // The window is created on the dispatcher if needed,
                                            // and its DataContext becomes both this instance's and
                                            // the service's desktop view model.
                                            Application.Current.Dispatcher.Invoke(() =>
                                            {
                                                if (this.frmNotifyBackupStatus == null)
                                                {
                                                    this.frmNotifyBackupStatus = new DesktopNotification();
                                                }
                                                desktopNotifyViewModel = (DesktopNotifyViewModel)this.frmNotifyBackupStatus.DataContext;
                                                TrayViewModelService.Instance.desktopViewModel = desktopNotifyViewModel;
                                            });
                                            ObjUtil.Write_TrayTrace("desktopNotifyViewModel value is = " + desktopNotifyViewModel?.ToString());
                                            //Read the ErrMsg
                                            string sErrmsg = string.Empty;
                                            ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ErrMsg", ref sErrmsg);

                                            //Read the Notification

                                            if (this.desktopNotifyViewModel.LinkVisibility)
                                            {
                                                this.desktopNotifyViewModel.LinkVisibility = false;
                                            }
                                            // SetErrorMessage fills ErrorMessage on the service's
                                            // view model, which was just set to the same instance.
                                            this.desktopNotifyViewModel.SetErrorMessage(TrayViewModelService.Instance.desktopViewModel, strActualUserName);
                                            string sNotification = TrayViewModelService.Instance.desktopViewModel.ErrorMessage;
                                            if (!string.IsNullOrEmpty(sNotification) && sNotification.Trim().Length > 0)
                                            {
                                                string accType = string.Empty;
                                                // CheckForCancelAccount fills accType for the
                                                // logged-in user.
                                                this.ObjUtil.CheckForCancelAccount(UserName, "", ref accType);
                                                // Account types "E" and "C" never get the upgrade
                                                // prompt in the error notification.
                                                if (accType != "E" && accType != "C")
                                                {
                                                    bQuotaExceededMessage = this.desktopNotifyViewModel.GetQuotaExceedMessageStatus(strActualUserName, bIsQuotaExceed);
                                                    // The upgrade prompt follows the view model's
                                                    // IsShowUpgrade for this user.
                                                    if (!this.desktopNotifyViewModel.IsShowUpgrade(strActualUserName.Trim(), true))
                                                    {
                                                        bQuotaExceededMessage = false;
                                                    }
                                                    else
                                                    {
                                                        bQuotaExceededMessage = true;
                                                    }
                                                }
                                                else
                                                {
                                                    bQuotaExceededMessage = false;
                                                }
                                                System.Action action = () =>
                                                {
                                                    this.desktopNotifyViewModel.SetVisibilityForGrids(frmNotifyBackupStatus, "errornotification", 0, 0, 0, 0, string.Empty, bQuotaExceededMessage, false, this.desktopNotifyViewModel.Is7daysalert);
                                                    this.frmNotifyBackupStatus.Topmost = true;
                                                    this.frmNotifyBackupStatus.Show();
                                                    this.frmNotifyBackupStatus.Activate();

                                                    this.frmNotifyBackupStatus.Topmost = false;
                                                };
                                                Application.Current.Dispatcher.Invoke(action);
                                                // Once one user's notification is shown, the loop
                                                // stops. That user is not removed from NotifyUsers,
                                                // so it can be shown again on a later call.
                                                break;
                                            }
                                            // The list is rebuilt without the handled user and in
                                            // the same "<<" form. Example: handling "alice" in
                                            // "<<alice<<bob" leaves "<<bob". The match is
                                            // case-sensitive here, unlike the lookup above.
                                            NotifyUserNames = "";
                                            if (strActualUserName.Trim() != "")
                                            {
                                                for (int i = 0; i < UserSplitter.Length; i++)
                                                {
                                                    if (strActualUserName != UserSplitter[i])
                                                    {
                                                        NotifyUserNames += "<<" + UserSplitter[i];
                                                    }
                                                }
                                            }
                                            // The new list is written both to the ini file and to
                                            // the scheduler's cached IniParams, so the two stay in
                                            // agreement.
                                            this.ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "NotifyUsers", NotifyUserNames);
                                            // The cache update keeps scheduler code from reading
                                            // the old list before it reloads the INI.
                                            TrayViewModelService.Instance.SchedulerHelper.AddToIniParams("NotifyUsers", NotifyUserNames);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.ShowBackupNotification() Inner try block: " + ex.Message);
                }
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_TrayTrace("Error in DesktopNotifyViewModel.ShowBackupNotification() Outer try block: " + ex.Message);
            }
        }

        void Instance_ApplicationCloseEvent()
        {
            try
            {
                // Closes the tray on request from the TCP side.
                ApplicationClose();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_ApplicationCloseEvent " + ex.Message.ToString());
            }
        }

        void Instance_ShowScheduleProgress()
        {
            try
            {
                // A TCP request runs the same path as the menu command, on the thread that raised
                // the event.
                ShowProgressCommandExecute(null);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_ShowScheduleProgress " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Also refreshes the sUserName field, so a TCP request for the name updates the user that
        /// later INI paths use.
        /// </summary>
        string Instance_GetUserName()
        {
            try
            {
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
                return sUserName;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_GetUserName " + ex.Message.ToString());
                return "";
            }
        }

        void Instance_ShowServiceStoppedMessageEvent()
        {
            try
            {

                // Needs the uiContext that TrayInitializatons captured.
                uiContext.Send(x =>
                {
                    BriveDorMessageBoxForm.ShowServiceStopmessage(PopupType.okmsg, WindowType.Tray);
                }, null);

                BriveDorMessageBoxForm.ShowServiceStopmessage(PopupType.okmsg, WindowType.Tray);

            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_ShowServiceStoppedMessageEvent " + ex.Message.ToString());
            }
        }
        void Instance_LoginChangedReceived(TCPCommand tCPCommand)
        {
            try
            {
                // The comparison ignores case. Only a real user change resets the cached
                // "InteractiveRunning" flag.
                if (string.Compare(sUserName, tCPCommand.Contents, true) != 0)
                {
                    TrayViewModelService.Instance.SchedulerHelper.AddToIniParams("InteractiveRunning", "0");
                }
                // sUserName must be updated before the helpers reload, because each LoadIniDetails
                // call reads that user's files.
                sUserName = tCPCommand.Contents;
                ObjUtil.Write_TrayTrace("In TrayViewModel.Instance_LoginChangedReceived from TCPTrayClientOperations.RemoteLoadMethod - WM_LOGIN_CHANGE: " + sUserName);
                // Refreshes user info first, then reloads the three helpers' caches for the new
                // user.
                UtilDedup.Instance.UpdateUsersInfo();
                TrayViewModelService.Instance.SyncHelper.LoadIniDetails(sUserName);
                TrayViewModelService.Instance.SchedulerHelper.LoadIniDetails(sUserName);
                TrayViewModelService.Instance.QuotaHelper.LoadIniDetails(sUserName);
                TCPServer.WriteLog("WM_LOGIN_CHANGE" + Environment.NewLine);
                // The sync helper receives the full command, not only the user name.
                TrayViewModelService.Instance.SyncHelper.SYNC_EXITOnLoginChanged(tCPCommand);

                string IsDedupServer = string.Empty;
                // Reads from Util.GetLocalPath() rather than AppPath. Both dedup flags are false
                // unless their key is exactly "1".
                ObjUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "IsDedupServer", ref IsDedupServer);
                if (IsDedupServer == "1")
                {
                    UtilDedup.Instance.IsDedupServer = true;
                }
                else
                {
                    UtilDedup.Instance.IsDedupServer = false;
                }

                string IsCloudDrive = string.Empty;
                ObjUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISCLOUDDRIVE", ref IsCloudDrive);
                if (IsCloudDrive == "1")
                {
                    UtilDedup.Instance.IsCloudDrive = true;
                }
                else
                {
                    UtilDedup.Instance.IsCloudDrive = false;
                }
                isLoginChanged = true;
                // Checks the new user's plan, which may hide the upgrade entry.
                UpdateVisibilityForRalvabexAccount();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_LoginChangedReceived: " + ex.Message);
            }
        }

        void Instance_OpenManageScheduledJobsRecieved()
        {
            try
            {
                OpenManageScheduledJobsExecute(null);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.OpenManageScheduledJobsExecute: " + ex.Message);
            }
        }

        void Instance_ClearINIOnClientDisconnection()
        {
            try
            {
                // On disconnect the cached INI values of all three helpers are dropped. Status
                // checks see empty caches until the next connection reloads them.
                TrayViewModelService.Instance.SchedulerHelper.IniParams.Clear();
                TrayViewModelService.Instance.SyncHelper.IniParams.Clear();
                TrayViewModelService.Instance.QuotaHelper.IniParams.Clear();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_ClearINIOnClientDisconnection: " + ex.Message);
            }
        }
        /// <summary>
        /// Sending on the UI context from the UI thread runs the callback inline, so the nested
        /// _syncContext.Send inside the handler does not wait on itself.
        /// </summary>
        void Instance_PreferencestLaunchEventRecieved()
        {
            try
            {

                uiContext.Send(x =>
                {
                    OpenSubWindowEvent("ProxySettingsWindow", this);
                }, null);


            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.OpenManageScheduledJobsExecute: " + ex.Message);
            }
        }

        void Instance_SendErrorReportLaunchEventRecieved()
        {
            try
            {
                uiContext.Send(x =>
                {
                    OpenSubWindowEvent("ErrorReport", this);
                }, null);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_SendErrorReportLaunchEventRecieved: " + ex.Message);
            }
        }


        void Instance_LoadIniDetailsOnClientConnection()
        {
            try
            {
                ObjUtil.Write_TrayTrace("Instance_LoadIniDetailsOnClientConnection()");

                // Loads the three helpers' INI caches for the user known at connect time.
                TrayViewModelService.Instance.SyncHelper.LoadIniDetails(sUserName);
                TrayViewModelService.Instance.SchedulerHelper.LoadIniDetails(sUserName);
                TrayViewModelService.Instance.QuotaHelper.LoadIniDetails(sUserName);

                // An empty user name is not sent, so the service is not told about a login that
                // does not exist.
                if (!string.IsNullOrEmpty(sUserName))
                {
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.USERNAME, sUserName));
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.LOGINCHANGED, sUserName));
                }

                // A job result left from before the connection is handled first, then pending
                // error notifications.
                Instance_DesktopNotificationEventRecieved();
                this.ShowBackupNotification();

                // The handler removes itself after the first connection, so INI loading and the
                // start-up notifications run only once per process.
                TCPTrayClientOperations.Instance.LoadIniDetailsOnClientConnection -= new TCPTrayClientOperations.LoadPreferencesOnClientConnect(Instance_LoadIniDetailsOnClientConnection);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.Instance_LoadIniDetailsOnClientConnection: " + ex.Message);
            }
        }

        /// <summary>
        /// Each resource must read "True" or "False" (without case) for Convert.ToBoolean; a bad
        /// MenuStatus throws and also skips MenuScheduler.
        /// </summary>
        private void SetInitialVisibiltyOfContectmenuIcons()
        {
            try
            {
                if (ResourceDictionary.Resources.GetResource("MenuStatus").Length > 0)
                {
                    StatusVisibiltiy = Convert.ToBoolean(ResourceDictionary.Resources.GetResource("MenuStatus"));
                }
                if (ResourceDictionary.Resources.GetResource("MenuScheduler").Length > 0)
                {
                    SchdeulerVisibilty = Convert.ToBoolean(ResourceDictionary.Resources.GetResource("MenuScheduler"));
                }
            }
            catch (Exception)
            {
                ObjUtil.WriteLargeFileTrace("Error in TrayViewModel.SetInitialVisibiltyOfContectmenuIcons");
            }
        }
        private void TrayInitializatons()
        {
            try
            {

                // These resource names build every INI path in this class. They must be set before
                // any ReadUserProfile call, including those in the constructor after this method.
                IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
                SCHDATAFILE = ResourceDictionary.Resources.GetResource("schDataFile");

                IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
                ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
                IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");

                IBLOCAL_PATH_FILE_NAME = ResourceDictionary.Resources.GetResource("IBLocalAppPathFName");
                // The local path is set before uiContext and ObjUtil below.
                TrayHelper.SetLocalPath();
                // The UI context is captured here, on the constructing thread. Later
                // uiContext.Send calls from TCP or timer threads rely on this running on the UI
                // thread.
                uiContext = SynchronizationContext.Current;
                // ObjUtil is replaced with an instance built from AppPath and ExePath; earlier
                // calls in the constructor used the previous instance.
                ObjUtil = new Util(AppPath, ExePath);
                sUserName = string.Empty;
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
                // AppProfileUser is written with special characters stripped.
                ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AppProfileUser", Util.StripSpecialChars(Util.GetCurrentProfilename()));
                Sync.PathEngine.GetSyncConfigFullFilePath(sUserName);
                // The local path file is written only once. An existing file is never overwritten.
                if (!File.Exists(ExePath + IBLOCAL_PATH_FILE_NAME))
                {
                    // Written only when missing, so an existing path record is never changed here.
                    ObjUtil.File_WriteAppend(ExePath, IBLOCAL_PATH_FILE_NAME, AppPath, false, false, 0, Encoding.Unicode, false);
                }
                string strComp = "";
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "COMP", ref strComp);
                // An empty "COMP" key is taken to mean the defaults were never written.
                if (strComp.Trim() == "")
                {
                    SetDefaultINIKeys();
                }
                string sInstall = string.Empty;
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Install", ref sInstall);
                // Sync starts unpaused in the service state.
                TrayViewModelService.Instance.UpdateSyncPause = false;
                TcpOperations();

                // Sync is initialised only for the portable type on a full client, not on a thin
                // client.
                if (IDRIVEAPPLICATION == (int)ApplicationType.PORTABLE_BRIVEDOR && !Util.IsThinClient)
                {
                    TrayViewModelService.Instance.SyncHelper.InitializeSync(sUserName, ObjUtil);
                }
                // The first tooltip is built here, before the constructor subscribes the service
                // events.
                SetTrayToolTip();
                SetInitialVisibiltyOfContectmenuIcons();
                // SystemEvents holds this handler for the life of the process.
                Microsoft.Win32.SystemEvents.TimeChanged += new EventHandler(SystemEvents_TimeChanged);
                ObjUtil.Write_TrayTrace("Tray initialized..");
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.TrayInitializatons: " + ex.Message);
            }

        }
        IDUserControlLib.ViewModels.Commands.RelayCommand onTrayBalloonTipClicked;
        public IDUserControlLib.ViewModels.Commands.RelayCommand OnTrayBalloonTipClicked
        {
            get
            {
                if (onTrayBalloonTipClicked == null)
                {
                    onTrayBalloonTipClicked = new IDUserControlLib.ViewModels.Commands.RelayCommand(new Action<object>(OnTrayBalloonTipClickedExecute));
                }
                return onTrayBalloonTipClicked;
            }
            set
            {
                onTrayBalloonTipClicked = value;
            }
        }
        private void OnTrayBalloonTipClickedExecute(object obj)
        {
            try
            {
                // Details open only when the "click for details" text is found past the first
                // entry, so the title line alone does not count.
                int indexValue = TrayViewModelService.Instance.BalloonToolTip.IndexOf(LocalizationUtility.GetLocalizedMessage("MSG_CLICK_DETAILS"));
                // Example: a list of title and details where the details equal the
                // click-for-details text gives index 1 and opens progress.
                if (indexValue > 0)
                {
                    ShowProgressWindowDialog();
                }

                // On the portable build a balloon click also opens the sync folder.
                if (IDRIVEAPPLICATION == (int)ApplicationType.PORTABLE_BRIVEDOR)
                {
                    TrayViewModelService.Instance.SyncHelper.OpenSyncExplorerPath();
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in Preferences.notifyIconTray_BalloonTipClicked: " + ex.Message);
            }
        }
        void SystemEvents_TimeChanged(object sender, EventArgs e)
        {
            try
            {
                ObjUtil.Write_Trace("SystemEvents TimeChanged triggered from Tray");
                // Time-zone and culture caches are cleared so that later local-time formatting
                // picks up the new system time or zone.
                TimeZoneInfo.ClearCachedData();
                System.Globalization.CultureInfo.CurrentCulture.ClearCachedData();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("SystemEvents_TimeChanged Tray: " + ex.Message);
            }

        }

        /// <summary>
        /// Picks one status line in priority order: service not running, service not working, quota
        /// exceeded, scheduled backup in progress, other backup running, then schedule info. On the
        /// portable type a cloud drive line may be added before the text goes to TrayToolTip.
        /// </summary>
        void SetTrayToolTip()
        {
            string schedulejobstatus = "";
            string ToolTip = "";

            try
            {
                string strTmpPauseBackup_Sch = string.Empty;
                string strTmpPauseBackup = string.Empty;
                this.ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref strTmpPauseBackup_Sch);
                this.ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", ref strTmpPauseBackup);
                //In case of Service STOPPED
                if (TCPTrayClientOperations.Instance.IsServiceStopped() && !Util.IsExeRunning(ResourceDictionary.Resources.GetResource("SERVICEEXE"), false))
                {
                    ToolTip = Util.GetMsg(LocalizationUtility.GetLocalizedMessage("TRAY_MSG_SERVICE_NOT_RUNNING"), Util.ProductName);
                }
                else if (TCPTrayClientOperations.Instance.IsServiceStopped() && Util.IsExeRunning(ResourceDictionary.Resources.GetResource("SERVICEEXE"), false))
                {
                    ToolTip = LocalizationUtility.GetLocalizedMessage("MSG_SERVICE_NOT_WORKING");
                }
                else if (TrayViewModelService.Instance.QuotaHelper.IniParams.ContainsKey("QUOTALIMIT") && TrayViewModelService.Instance.QuotaHelper.IniParams["QUOTALIMIT"] == "1")
                {
                    ToolTip = LocalizationUtility.GetLocalizedMessage("MSG_QUOTA_EXCEEDED");
                }
                //Check for Back-Up Progress
                else if (TrayViewModelService.Instance.SchedulerHelper.CheckforSchduleBackupStatus())
                {
                    ToolTip = LocalizationUtility.GetLocalizedMessage("MSG_SCHJOB_PRGS");

                    if (!string.IsNullOrEmpty(this.trayScheduleBackupPercentage))
                    {
                        // Example: percentage "42" adds "[42%]" to the in-progress text.
                        ToolTip = ToolTip + "[" + this.trayScheduleBackupPercentage + "%]";
                    }
                    // A value of "0" in PAUSEBACKUP_SCH forces the cached pause flag off.
                    // Otherwise a cached "1" switches the text to "paused".
                    if (strTmpPauseBackup_Sch.Trim() == "0")
                    {
                        TrayViewModelService.Instance.SchedulerHelper.AddToIniParams("PauseStatus", "0");
                    }
                    else
                    {
                        if (TrayViewModelService.Instance.SchedulerHelper.IniParams.ContainsKey("PauseStatus") && TrayViewModelService.Instance.SchedulerHelper.IniParams["PauseStatus"] == "1")
                        {
                            ToolTip = LocalizationUtility.GetLocalizedMessage("MSG_BKP_PAUSE");
                        }
                    }
                }
                //Check for Back-Up Progress
                else if (Util.IsBackupRunning(sUserName))
                {
                    string backuptype = null;
                    this.ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "BACKUPTYPE", ref backuptype);
                    // Continuous backup shows the schedule text plus the cloud drive status and
                    // returns early, skipping the portable-app sync section below.
                    if (backuptype == "CDP_UNDERWAY")
                    {
                        ToolTip = GetSchedulerInfoForTrayTooltip();
                        if (!string.IsNullOrEmpty(TrayViewModelService.Instance.SyncToolTip))
                        {
                            TrayToolTip = ToolTip + System.Environment.NewLine + " Cloud Drive : " + TrayViewModelService.Instance.SyncToolTip;
                        }
                        else
                        {
                            TrayToolTip = ToolTip;
                        }
                        return;
                    }
                    ToolTip = LocalizationUtility.GetLocalizationString("MSG_BACKUPOP_IN_PROGRESS");
                    // By operator precedence this reads as (cached PauseStatus "1") or (per-user
                    // PAUSEBACKUP "1").
                    if (TrayViewModelService.Instance.SchedulerHelper.IniParams.ContainsKey("PauseStatus") && TrayViewModelService.Instance.SchedulerHelper.IniParams["PauseStatus"] == "1" || strTmpPauseBackup.Trim() == "1")
                    {
                        ToolTip = LocalizationUtility.GetLocalizedMessage("MSG_BKP_PAUSE");
                    }
                }
                else
                {
                    //Check for Scheduled 
                    schedulejobstatus = TrayViewModelService.Instance.SchedulerHelper.GetSchedulejobStatus();
                    // The stored percentage is cleared when no backup runs, so a stale value is
                    // not shown next time.
                    this.trayScheduleBackupPercentage = string.Empty;
                    if (!string.IsNullOrWhiteSpace(schedulejobstatus))
                    {
                        ToolTip = schedulejobstatus;
                    }
                    else
                    {
                        ToolTip = GetSchedulerInfoForTrayTooltip();
                    }
                }
                string license = string.Empty;
                string plan = string.Empty;
                ObjUtil.ReadUserServerProfile(this.sUserName, "LICENSE", ref license);
                ObjUtil.ReadUserServerProfile(this.sUserName, "PLAN", ref plan);
                // On the portable type, accounts other than unpaid photos fall back to strPortable
                // when no status line was chosen.
                if (IDRIVEAPPLICATION == (int)ApplicationType.PORTABLE_BRIVEDOR)
                {
                    if (!(license.ToLowerInvariant() == "brivedor-photos"
                            && plan.ToLowerInvariant() == "unpaid"))
                    {
                        ToolTip = !string.IsNullOrEmpty(ToolTip) ? ToolTip : strPortable;
                        string Sync_Enable_Status = string.Empty;
                        string MovePath = string.Empty;
                        ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, "Sync", "SyncEnabled", ref Sync_Enable_Status);
                        ObjUtil.ReadUserProfile(AppPath + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, "Sync", "SyncMoving", ref MovePath);

                        // Unsubscribing first keeps a single handler even though this method runs
                        // on every tooltip refresh.
                        NetworkManager.AvailabilityChanged -= NetworkManager_AvailabilityChanged;
                        NetworkManager.AvailabilityChanged += NetworkManager_AvailabilityChanged;
                        if (!NetworkManager.IsAvailable)
                        {
                            // The sync message before the outage is saved only once, so repeated
                            // refreshes while offline do not overwrite it with the outage text.
                            if (string.IsNullOrEmpty(prevSyncMessage))
                            {
                                prevSyncMessage = TrayViewModelService.Instance.SyncToolTip;
                            }

                            TrayViewModelService.Instance.SyncToolTip = "Network not available / No network connectivity";
                        }
                        else
                        {
                            // When the network returns, the saved message replaces the outage
                            // text, and the saved copy is cleared.
                            if (!string.IsNullOrEmpty(TrayViewModelService.Instance.SyncToolTip) && TrayViewModelService.Instance.SyncToolTip.Contains("Network not available"))
                            {
                                TrayViewModelService.Instance.SyncToolTip = prevSyncMessage;
                            }
                            prevSyncMessage = string.Empty;
                        }


                        string synTitle = LocalizationUtility.GetLocalizationString("LBLSYNCENABLETITLE");
                        // A missing localized title falls back to "Cloud Drive".
                        synTitle = string.IsNullOrEmpty(synTitle) ? "Cloud Drive" : synTitle;
                        if (!string.IsNullOrEmpty(ToolTip))
                        {
                            // Sync status is added only when sync is enabled and has text;
                            // otherwise a pending move shows the move text, and if neither applies
                            // the text stays as it is.
                            if (!string.IsNullOrEmpty(TrayViewModelService.Instance.SyncToolTip) && Sync_Enable_Status.Trim() == "1")
                            {
                                ToolTip = ToolTip + Environment.NewLine + synTitle + " : " + TrayViewModelService.Instance.SyncToolTip;
                            }
                            else if (MovePath == "1")
                            {
                                ToolTip = ToolTip + Environment.NewLine + synTitle + " : " + LocalizationUtility.GetLocalizationString("TT_CLOUD_DRIVE_MOVE");
                            }
                            else
                            {
                                ToolTip = $"{ToolTip}";
                            }

                        }
                        else if (Sync_Enable_Status.Trim() == "1")
                        {
                            ToolTip = synTitle + " : " + TrayViewModelService.Instance.SyncToolTip;
                        }
                    }
                }
                // Assigning TrayToolTip adds the product prefix and the 127-character cap.
                TrayToolTip = ToolTip;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.SetTrayToolTip: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns in-progress or paused text during a scheduled backup, otherwise the next
        /// schedule, replaced by the last backup time when there are no scheduled jobs; errors and
        /// empty data return an empty string.
        /// </summary>
        private string GetSchedulerInfoForTrayTooltip()
        {
            string schedulejobstatus = "";
            string toolTip = "";
            try
            {
                schedulejobstatus = TrayViewModelService.Instance.SchedulerHelper.GetNextImmediateSchedulerData(sUserName);
                if (TrayViewModelService.Instance.SchedulerHelper.CheckforSchduleBackupStatus())
                {

                    schedulejobstatus = LocalizationUtility.GetLocalizedMessage("MSG_SCHJOB_PRGS");
                    // This index throws KeyNotFoundException when "PauseStatus" is not cached. The
                    // catch then returns an empty tooltip.
                    if (TrayViewModelService.Instance.SchedulerHelper.IniParams["PauseStatus"] == "1")
                    {
                        schedulejobstatus = LocalizationUtility.GetLocalizedMessage("MSG_BKP_PAUSE");
                    }
                    toolTip = schedulejobstatus;
                }
                else if (!string.IsNullOrWhiteSpace(schedulejobstatus))
                {

                    string strNoSchJobs = LocalizationUtility.GetLocalizedMessage("MSG_NO_SCH_JOBS");

                    string backupJobStatus = schedulejobstatus;

                    // When the next-schedule text is the "no scheduled jobs" message, the last
                    // backup time is shown instead, if there is one.
                    if (backupJobStatus.IndexOf(strNoSchJobs) < 0)
                    {
                        toolTip = schedulejobstatus;

                    }
                    else
                    {
                        // The last backup time is used only when it is not blank; otherwise the
                        // "no scheduled jobs" text stays.
                        schedulejobstatus = TrayViewModelService.Instance.SchedulerHelper.GetLastBackup(sUserName);

                        if (!string.IsNullOrWhiteSpace(schedulejobstatus))
                        {
                            toolTip = schedulejobstatus;
                        }
                        else
                        {
                            toolTip = backupJobStatus;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.GetSchedulerInfoForTrayTooltip : " + ex.Message.ToString());
            }
            return toolTip;
        }

        /// <summary>
        /// Only updates isNetworkAvailable; the tooltip is not rebuilt here.
        /// </summary>
        void NetworkManager_AvailabilityChanged(object sender, NetworkConnectionStatusChangedArgs e)
        {
            try
            {
                if (NetworkManager.IsAvailable)
                {
                    isNetworkAvailable = true;
                }
                else
                {
                    isNetworkAvailable = false;
                }
            }

            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.NetworkManager_AvailabilityChanged : " + ex.Message.ToString());
            }
        }

        #region BriveDorExpress

        /// <summary>
        /// If the GUI is already running, IsSettingsCall stays true until the next launch that
        /// starts a process, or until ShowProgressCommandExecute clears it.
        /// </summary>
        void OpenSettingsCommand(object obj)
        {
            try
            {

                this.IsSettingsCall = true;
                LaunchBriveDorCommandExecute(obj);
                // The settings request is also sent over TCP for a GUI that is already running. A
                // freshly started one gets it from the "Settings" argument.
                TCPTrayClientOperations.Instance.SendMessage(new TCPCommand(Commands.LAUNCH_PREFERENCE, string.Empty));
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.OpenSettingsCommand: " + ex.Message.ToString());
            }
        }

        void OpenManageScheduledJobsExecute(object obj)
        {
            try
            {
                this.IsManageScheduledJobsCall = true;
                this.LaunchBriveDorCommandExecute(obj);
                TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.MANAGE_SCHEDULED_JOBS, string.Empty));
                // The flag is cleared even when the GUI was already running and the launch path
                // did not consume it.
                this.IsManageScheduledJobsCall = false;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.OpenManageScheduledJobsExecute: " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Returns true when the server reports a newer version; strSetupName and
        /// latestVersionNumber are filled from the reply even when the result is false.
        /// </summary>
        private bool CheckForNewVersion(bool IsAutoUpdateCall, ref string strSetupName, ref string latestVersionNumber)
        {
            try
            {
                string AppName = string.Empty;
                string LatestVersionNumber = string.Empty, strResult = string.Empty;
                string strTmp = string.Empty;
                bool bProxyStatus = this.GetProxyStatus();
                HttpConnect objHttpCon = new HttpConnect(this.AppPath, this.ExePath);
                if (Util.IsThinClient)
                {
                    AppName = ResourceDictionary.Resources.GetResource("SAppNameThinClient");
                }
                else if (!Util.IsCoBrandProduct)
                {
                    AppName = ResourceDictionary.Resources.GetResource("SAppNameForManualCheck");
                }
                else
                {
                    // Co-branded builds send the product name with spaces removed.
                    AppName = Util.ProductName.Replace(" ", "");
                }
                // The version check posts the application name as form data and reads "setupname"
                // and "version" from the JSON reply. A reply whose version text carries the
                // server's "enter application name" or "no application with the given name"
                // wording is treated as no update.
                objHttpCon.ExecutePost("www.updates.example", "/brivedor/app/getAppVersionAndSetup?", "appname=" + HttpUtility.UrlEncode(AppName), bProxyStatus, "POST", out strResult, "application/x-www-form-urlencoded");
                strResult = strResult.Trim();
                ObjUtil.Write_TrayTrace("CheckForNewVersion call: " + strResult.Trim());
                strSetupName = Util.GetJsonAttribValue("setupname", strResult);
                strTmp = Util.GetJsonAttribValue("version", strResult);
                latestVersionNumber = strTmp;
                if (!string.IsNullOrEmpty(strTmp.Trim()) && !strTmp.ToLowerInvariant().Contains("enter application name") && !strTmp.ToLowerInvariant().Contains("no application with the given name"))
                {
                    string strAppVersion = Util.GetAppVersion();
                    // A local version that is empty or ends in "00" is never offered an update,
                    // whatever the server reports.
                    if (string.IsNullOrEmpty(strAppVersion) || strAppVersion.EndsWith("00"))
                    {
                        return false;
                    }
                    // Version needs two to four numeric parts; anything else throws, and the catch
                    // returns false.
                    Version AppVersion = new Version(strAppVersion);
                    Version ServerVersion = new Version(strTmp);


                    // Manual checks and co-branded builds offer any newer server version.
                    // Automatic checks go to the stricter branch below.
                    if ((!IsAutoUpdateCall) || Util.IsCoBrandProduct)
                    {
                        if (AppVersion.CompareTo(ServerVersion) == -1)//Local version is less then server version
                        {
                            return true; //Fresh setup for co-branding
                        }
                    }
                    else
                    {
                        if (AppVersion.CompareTo(ServerVersion) == -1)//Local version is less then server version
                        {
                            if (AppVersion.Major < ServerVersion.Major || AppVersion.Minor < ServerVersion.Minor || AppVersion.Build < ServerVersion.Build)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.CheckForNewVersion: " + ex.Message.ToString());
            }
            // Any exception, an unparsable version string or a non-newer server version ends here
            // as false, which the caller reports as "latest version".
            return false;
        }

        void CheckForUpdatesCommand(object obj)
        {
            try
            {
                // This guard stops a second dialog from opening while one is shown. It is cleared
                // in the finally blocks.
                if (isUpdateCheckInProgress)
                {
                    return;
                }
                string strSetupName = string.Empty;
                string latestVersionNumber = string.Empty;
                if (CheckForNewVersion(false, ref strSetupName, ref latestVersionNumber))
                {
                    string strAppName = string.Empty;
                    if (Util.IsThinClient)
                    {
                        if (ResourceDictionary.Resources.GetResource("SAppNameThinClient").Length > 0)
                        {
                            strAppName = ResourceDictionary.Resources.GetResource("SAppNameThinClient");
                        }
                    }
                    else
                    {
                        if (ResourceDictionary.Resources.GetResource("SAppName").Length > 0)
                        {
                            strAppName = ResourceDictionary.Resources.GetResource("SAppName");
                        }
                    }
                    // Co-branded builds always use the product name with spaces removed,
                    // overriding any resource name.
                    if (Util.IsCoBrandProduct)
                    {
                        strAppName = Util.ProductName.Replace(" ", "");
                    }

                    try
                    {
                        isUpdateCheckInProgress = true;
                        // The confirmation text receives the server version and the display name
                        // as its two arguments.
                        if (BriveDorMessageBoxForm.ShowYesNoDialog(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_UPGRADETOLATEST"), new string[] { latestVersionNumber, strPortable }), PopupType.Confirmation, WindowType.Preferences))
                        {
                            if (Util.IsCoBrandProduct)
                            {
                                if (ResourceDictionary.Resources.GetResource("CheckForUpdateLinkCoBrand").Length > 0)
                                {
                                    Util.OpenHelpUrl(ResourceDictionary.Resources.GetResource("CheckForUpdateLinkCoBrand") + strSetupName);
                                }
                            }
                            else
                            {
                                if (Util.IsThinClient)
                                {
                                    if (ResourceDictionary.Resources.GetResource("CheckForUpdateLinkThinClient").Length > 0)
                                    {
                                        bool bIsCustomBuild = Util.IsCustomBuildSetup;

                                        // Each known app name maps to a fixed link argument; any
                                        // other name is passed itself into the link format.
                                        if (strAppName.ToLowerInvariant() == "idriveforwinevsthin")
                                        {
                                            // A random GUID without dashes is appended as "v", so
                                            // each opened link is unique.
                                            string URL = string.Format(ResourceDictionary.Resources.GetResource("CheckForUpdateLinkThinClient"), "BriveDorWin");
                                            string id = Guid.NewGuid().ToString();
                                            id = id.Replace("-", "");
                                            Util.OpenHelpUrl(URL + "?v=" + id);
                                        }
                                        else if (strAppName.ToLowerInvariant() == "ibwin")
                                        {
                                            // Custom builds use a separate fixed link instead of
                                            // the formatted one.
                                            if (bIsCustomBuild)
                                            {
                                                Util.OpenHelpUrl(ResourceDictionary.Resources.GetResource("CheckForUpdateLinkCustom"));
                                            }
                                            else
                                            {
                                                Util.OpenHelpUrl(string.Format(ResourceDictionary.Resources.GetResource("CheckForUpdateLink"), "ElmeRa"));
                                            }

                                        }
                                        else if (strAppName.ToLowerInvariant() == "idriveexpresswin")
                                        {
                                            Util.OpenHelpUrl(string.Format(ResourceDictionary.Resources.GetResource("CheckForUpdateLink"), "BriveDorExpress"));
                                        }
                                        else
                                        {
                                            Util.OpenHelpUrl(string.Format(ResourceDictionary.Resources.GetResource("CheckForUpdateLink"), strAppName));
                                        }
                                    }
                                }
                                else
                                {
                                    if (ResourceDictionary.Resources.GetResource("CheckForUpdateLink").Length > 0)
                                    {
                                        bool bIsCustomBuild = Util.IsCustomBuildSetup;

                                        if (strAppName.ToLowerInvariant() == "idriveforwinevs")
                                        {
                                            string URL = string.Format(ResourceDictionary.Resources.GetResource("CheckForUpdateLink"), "BriveDorWin");
                                            string id = Guid.NewGuid().ToString();
                                            id = id.Replace("-", "");
                                            Util.OpenHelpUrl(URL + "?v=" + id);
                                        }
                                        else if (strAppName.ToLowerInvariant() == "ibwin")
                                        {
                                            if (bIsCustomBuild)
                                            {
                                                Util.OpenHelpUrl(ResourceDictionary.Resources.GetResource("CheckForUpdateLinkCustom"));
                                            }
                                            else
                                            {
                                                Util.OpenHelpUrl(string.Format(ResourceDictionary.Resources.GetResource("CheckForUpdateLink"), "ElmeRa"));
                                            }

                                        }
                                        else if (strAppName.ToLowerInvariant() == "idriveexpresswin")
                                        {
                                            Util.OpenHelpUrl(string.Format(ResourceDictionary.Resources.GetResource("CheckForUpdateLink"), "BriveDorExpress"));
                                        }
                                        else
                                        {
                                            Util.OpenHelpUrl(string.Format(ResourceDictionary.Resources.GetResource("CheckForUpdateLink"), strAppName));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        isUpdateCheckInProgress = false;
                    }
                }
                else
                {
                    isUpdateCheckInProgress = true;
                    try
                    {
                        // The "latest version" message also covers a failed check.
                        BriveDorMessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_LATESTVERSION"), strPortable), PopupType.ErrorMessage, WindowType.Preferences);
                    }
                    finally
                    {
                        isUpdateCheckInProgress = false;
                    }

                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in TrayViewModel.CheckForUpdatesCommand: " + ex.Message.ToString());
            }
        }
        #endregion
        #endregion
    }
}
