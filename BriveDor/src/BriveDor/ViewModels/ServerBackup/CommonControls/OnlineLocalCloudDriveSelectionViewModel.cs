/*
 * Backs a WPF user control where the user picks the destination kind for a server backup (online,
 * express or local), chooses a folder for it, and sees the free and total space there along with
 * the last backup time and the next scheduled run. Three boolean properties select the destination
 * kind and clear each other; the two destination path setters normalise the path, raise
 * BackupLocationChanged and start a background size lookup. A System.Timers.Timer started in the
 * constructor calls PopulateBackupInfo every three seconds. That method maps ServerBackup to three
 * backup-set names, reads the activity logs and queries the scheduler status with them. Nothing is
 * loaded until an outside caller sets ServerBackup to a nonzero value.
 */
using Client.Utility;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Log;
using GarviNix.Scheduler;
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDorModels.ActivityLog;
using BriveDor.ViewModels.Backup;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.FolderSelection;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.Views.Windows.NetworkPathBox;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Controls;

namespace BriveDor.ViewModels.ServerBackup.CommonControls
{

    /// <summary>
    /// Members used here without a declaration, such as ObjUtil, AppPath, IBCOMMON, ELMERAIDRIVE,
    /// CurrentUserData and RaisePropertyChanged, are inherited from BaseViewModel.
    /// </summary>
    public class OnlineLocalCloudDriveSelectionViewModel : BaseViewModel
    {
        #region Backup Destination Type
        /// <summary>
        /// Each of these three events is raised by its matching selection setter every time that
        /// option is assigned true, even if it was already true, because the setters ignore
        /// SetProperty's outcome.
        /// </summary>
        public event EventHandler OnlineCloudDriveChecked;
        public event EventHandler ExpressCloudDriveChecked;
        public event EventHandler LocalCloudDriveChecked;
        /// <summary>
        /// Raised by both destination setters whenever the incoming path is non-empty, including
        /// when the stored value is replaced with "C".
        /// </summary>
        public event EventHandler BackupLocationChanged;
        #endregion

        #region Last Backup Date
        public string ServerType = string.Empty;
        UserControl backupControl;
        /// <summary>
        /// Look-back window in days passed to LoadLogsFromLogManager; with 90, logs older than
        /// today's date minus 90 days are not read.
        /// </summary>
        public const int retainLogDays = 90;
        /// <summary>
        /// Created once in StartTimerForNextScheduler; its Elapsed handler runs on a thread-pool
        /// thread, not the UI thread.
        /// </summary>
        Timer timer_SchStatus;
        /// <summary>
        /// Refilled from the profile on each LoadLogsFromLogManager call and compared against
        /// column 13 of each log row.
        /// </summary>
        string strUsername = string.Empty;
        public RelayCommand onHelpCommonBackupCommand { get; set; }
        public int BackupStatus { get; set; }
        bool isSuccess;
        /// <summary>
        /// True when the newest matching log entry has the exact status "Success"; it is left
        /// unchanged when no matching entry is found.
        /// </summary>
        public bool IsSuccess
        {
            get
            {
                return isSuccess;
            }
            set
            {
                isSuccess = value;
                RaisePropertyChanged("IsSuccess");
            }
        }
        string lastBackupTime;
        /// <summary>
        /// Holds the newest matching log entry's DateTime.ToString(), or "" when there is none;
        /// LoadScheduleTime reads it to decide IsLastBackupPresent.
        /// </summary>
        public string LastBackupTime
        {
            get
            {
                return lastBackupTime;
            }
            set
            {

                lastBackupTime = value;
                RaisePropertyChanged("LastBackupTime");
            }
        }
        bool _isLastBackupPresent;
        /// <summary>
        /// False when there is no last backup time or the scheduler reports state 1 or 2; true
        /// otherwise.
        /// </summary>
        public bool IsLastBackupPresent
        {
            get
            {
                return _isLastBackupPresent;
            }
            set
            {
                _isLastBackupPresent = value;
                RaisePropertyChanged("IsLastBackupPresent");
            }
        }
        public RelayCommand LastBackupTimeCommand { get; set; }
        public RelayCommand UpdateLocalQuota { get; set; }
        #endregion

        #region Storage Available
        string availableSpace;
        /// <summary>
        /// Formatted by FormatBytes, for example "1.5 KB"; if the destination is not ready, the
        /// previous value stays.
        /// </summary>
        public string AvailableSpace
        {
            get
            {
                return availableSpace;
            }
            set
            {
                availableSpace = value;
                RaisePropertyChanged("AvailableSpace");
            }
        }
        string totalSize;
        public string TotalSize
        {
            get
            {
                return totalSize;
            }
            set
            {
                totalSize = value;
                RaisePropertyChanged("TotalSize");
            }
        }

        bool isBackupDestinationReady;
        /// <summary>
        /// Written from the background task in UpdateBackupDestinationSize, so the change
        /// notification is raised off the UI thread.
        /// </summary>
        public bool IsBackupDestinationReady
        {
            get
            {
                return isBackupDestinationReady;
            }
            set
            {
                isBackupDestinationReady = value;
                RaisePropertyChanged("IsBackupDestinationReady");
            }
        }
        #endregion

        string expressBackupDestination;
        /// <summary>
        /// Destination path for the express option; it stores a drive letter such as "D", a folder
        /// path, or a UNC path for the server types listed in the setter.
        /// </summary>
        public string ExpressBackupDestination
        {
            get
            {
                return expressBackupDestination;
            }
            set
            {
                // Returning early on an equal value skips the event, the notification and the size
                // lookup.
                if (expressBackupDestination == value)
                {
                    return;
                }
                // Non-UNC values are always kept; UNC values are kept only for the listed server
                // types, and Oracle is not among them here although it is in
                // LocalBackupDestination.
                if (!value.StartsWith(@"\") || ServerBackup == (int)ServerTypeEnum.EMB
                   || ServerBackup == (int)ServerTypeEnum.DiskImage || ServerBackup == (int)ServerTypeEnum.SystemImage || ServerBackup == (int)ServerTypeEnum.SQL ||
                   ServerBackup == (int)ServerTypeEnum.SystemState || ServerBackup == (int)ServerTypeEnum.HyperV || ServerBackup == (int)ServerTypeEnum.MS365 || ServerBackup == (int)ServerTypeEnum.VMware)
                {
                    expressBackupDestination = value;
                }
                else
                {
                    // For example, with ServerBackup = ExchBrick (5), assigning "\\srv\share"
                    // stores "C".
                    expressBackupDestination = "C";
                }
                // The check uses the incoming value, not the stored one, so a replaced UNC path
                // still raises BackupLocationChanged.
                if (!string.IsNullOrEmpty(value))
                {
                    BackupLocationChanged?.Invoke(this, EventArgs.Empty);
                }
                RaisePropertyChanged("ExpressBackupDestination");

                // Size lookup uses the stored value, so a replaced path reports drive C.
                UpdateBackupDestinationSize(expressBackupDestination);
            }
        }

        string _localBackupDestination;
        /// <summary>
        /// Destination path for the local option; it follows the same rules as
        /// ExpressBackupDestination, but Oracle may keep a UNC path here.
        /// </summary>
        public string LocalBackupDestination
        {
            get
            {
                return _localBackupDestination;
            }
            set
            {
                if (_localBackupDestination == value)
                {
                    return;
                }
                // Example: ServerBackup = Oracle (6) with "\\srv\share" keeps the path here, while
                // the express setter would store "C".
                if (!value.StartsWith(@"\") || ServerBackup == (int)ServerTypeEnum.EMB
                || ServerBackup == (int)ServerTypeEnum.DiskImage || ServerBackup == (int)ServerTypeEnum.SystemImage || ServerBackup == (int)ServerTypeEnum.VMware ||
                 ServerBackup == (int)ServerTypeEnum.SQL || ServerBackup == (int)ServerTypeEnum.SystemState || ServerBackup == (int)ServerTypeEnum.HyperV || ServerBackup == (int)ServerTypeEnum.Oracle
                 || ServerBackup == (int)ServerTypeEnum.MS365)
                {
                    _localBackupDestination = value;
                }
                else
                {
                    _localBackupDestination = "C";
                }
                if (!string.IsNullOrEmpty(value))
                {
                    BackupLocationChanged?.Invoke(this, EventArgs.Empty);
                }
                RaisePropertyChanged("LocalBackupDestination");

                UpdateBackupDestinationSize(_localBackupDestination);
            }
        }

        public RelayCommand SelectBackupLocationCommand { get; set; }

        bool _isOnlineCloudBackup;
        /// <summary>
        /// Selecting online clears the other two options. Their setters only cascade when given
        /// true, so assigning false never recurses.
        /// </summary>
        public bool IsOnlineCloudBackup
        {
            get
            {
                return _isOnlineCloudBackup;
            }
            set
            {
                SetProperty(ref _isOnlineCloudBackup, value);
                if (value)
                {
                    // Chained assignment sets both other options to false before the event fires,
                    // so handlers see a single option selected.
                    IsLocalCloudBackup = IsBrivedorExpressCloudBackup = false;
                    OnlineCloudDriveChecked?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        bool _isBrivedorExpressCloudBackup;
        /// <summary>
        /// Mirrors IsOnlineCloudBackup: true clears the online and local options and raises
        /// ExpressCloudDriveChecked.
        /// </summary>
        public bool IsBrivedorExpressCloudBackup
        {
            get
            {
                return _isBrivedorExpressCloudBackup;
            }
            set
            {
                SetProperty(ref _isBrivedorExpressCloudBackup, value);
                if (value)
                {
                    IsLocalCloudBackup = IsOnlineCloudBackup = false;
                    ExpressCloudDriveChecked?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        bool _isLocalCloudBackup;
        /// <summary>
        /// Mirrors IsOnlineCloudBackup: true clears the online and express options and raises
        /// LocalCloudDriveChecked.
        /// </summary>
        public bool IsLocalCloudBackup
        {
            get
            {
                return _isLocalCloudBackup;
            }
            set
            {
                SetProperty(ref _isLocalCloudBackup, value);
                if (value)
                {
                    IsOnlineCloudBackup = IsBrivedorExpressCloudBackup = false;
                    LocalCloudDriveChecked?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        List<string> _backupSets;
        /// <summary>
        /// Three backup-set names (plain, "[Express]", "[Local]") set by PopulateBackupInfo; it
        /// raises no change notification and is null until the first tick with a known
        /// ServerBackup.
        /// </summary>
        public List<string> BackupSets
        {
            get
            {
                return _backupSets;
            }
            set
            {
                _backupSets = value;
            }
        }

        bool _isBackupSelectionEnabled = true;
        public bool IsBackupSelectionEnabled
        {
            get
            {
                return _isBackupSelectionEnabled;
            }
            set
            {
                SetProperty(ref _isBackupSelectionEnabled, value);
            }
        }

        /// <summary>
        /// Bound to the next-schedule display; see NextScheduleEventCommandExecute.
        /// </summary>
        public RelayCommand NextScheduleEventCommand { get; set; }

        string scheduleTime;

        bool isExpressOptionVisible;
        string _sqlServerNameBackup;

        #region Public Properties  

        /// <summary>
        /// Shows the in-progress, paused or disabled text, or the next run time, as chosen by
        /// LoadScheduleTime.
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
                {
                    return;
                }
                scheduleTime = value;
                RaisePropertyChanged(nameof(ScheduleTime));
            }
        }
        ObservableCollection<BriveDorModels.ActivityLog.ActivityLogWindowDetails> logItems = new ObservableCollection<BriveDorModels.ActivityLog.ActivityLogWindowDetails>();
        /// <summary>
        /// Assigning null is ignored, so the collection is never null; LoadLogsFromLogManager
        /// replaces it with a filtered, newest-first set.
        /// </summary>
        public ObservableCollection<ActivityLogWindowDetails> LogItems
        {
            get { return logItems; }
            set
            {
                if (value != null)
                {
                    logItems = value;
                    RaisePropertyChanged(nameof(LogItems));
                }
            }
        }

        /// <summary>
        /// Holds a ServerTypeEnum value cast to int; 0 means not yet set, and PopulateBackupInfo
        /// does nothing then.
        /// </summary>
        public int ServerBackup { get; internal set; }

        /// <summary>
        /// The constructor sets this to true, then it may be turned off by the profile plan check
        /// or by the service event.
        /// </summary>
        public bool IsExpressOptionVisible
        {
            get { return isExpressOptionVisible; }
            set
            {
                if (isExpressOptionVisible != value)
                {
                    isExpressOptionVisible = value;
                    RaisePropertyChanged("IsExpressOptionVisible");
                }
            }
        }

        #region Power_Backup
        public string SqlServerNameBackup
        {
            get { return _sqlServerNameBackup; }
            set
            {
                if (_sqlServerNameBackup != value)
                {
                    _sqlServerNameBackup = value;
                    RaisePropertyChanged(nameof(SqlServerNameBackup));
                }
            }
        }
        #endregion


        #endregion

        #region Constructor 
        /// <summary>
        /// Order matters: online is selected first, commands are wired, the timer starts, and
        /// visibility is computed before subscribing so later service events can override it.
        /// </summary>
        public OnlineLocalCloudDriveSelectionViewModel(UserControl userControl)
        {
            backupControl = userControl;
            // Sets the default destination kind and clears the express and local flags.
            IsOnlineCloudBackup = true;
            // Every command's can-execute returns true, so the buttons are never disabled by these
            // commands.
            SelectBackupLocationCommand = new RelayCommand(
           (o) =>
           {
               SelectBackupLocationCommandExecute(o);
           },
           (o) =>
           {
               return true;
           }
       );

            onHelpCommonBackupCommand = new RelayCommand(
                     (o) =>
                     {
                         onHelpCommonBackupCommandExecute(o);
                     },
                     (o) =>
                     {
                         return true;
                     }
                 );
            LastBackupTimeCommand = new RelayCommand(
                     (o) =>
                     {
                         LastBackupTimeCommandExecute(o);
                     },
                     (o) =>
                     {
                         return true;
                     }
                 );

            NextScheduleEventCommand = new RelayCommand(
                   (o) =>
                   {
                       NextScheduleEventCommandExecute(o);
                   },
                   (o) =>
                   {
                       return true;
                   }
               );

            UpdateLocalQuota = new RelayCommand(
                  (o) => { UpdateLocalQuotaCommandExecute(); },
                  (o) => { return true; }
            );

            // From here on, PopulateBackupInfo runs every three seconds for the life of the
            // instance.
            StartTimerForNextScheduler();
            // Reset to visible before the plan check so only a partner plan hides it.
            IsExpressOptionVisible = true;
            UpdateVisibilityForMicrocentreAccount();
            // The subscription is on a shared service instance, which keeps a reference to this
            // view model.
            ViewModelService.Instance.UpdateVisibilityForMicrocentreAccountEvent += Instance_UpdateVisibilityForMicrocentreAccountEvent;

        }

        /// <summary>
        /// A Microcentre account hides the express option; any other account shows it again.
        /// </summary>
        private void Instance_UpdateVisibilityForMicrocentreAccountEvent(bool isMicrocentre)
        {
            IsExpressOptionVisible = !isMicrocentre;
        }

        private void StartTimerForNextScheduler()
        {
            try
            {
                timer_SchStatus = new Timer();
                // Interval in milliseconds, so it ticks every three seconds; AutoReset is left at
                // its default and the timer repeats.
                timer_SchStatus.Interval = 3000;
                timer_SchStatus.Elapsed += new ElapsedEventHandler(timer_SchStatus_Tick);
                timer_SchStatus.Enabled = true;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BackupViewModel.StartTimerForNextScheduler" + ex.Message);
            }
        }
        #endregion

        #region Backup desitnation

        /// <summary>
        /// Divides by 1024 until the value is under 1024 or the largest suffix is reached, then
        /// rounds to two decimals. Example: 1536 gives 1.5 and "1.5 KB"; 2048 gives 2 and "2 KB"; 5
        /// TiB stays in TB as "5 TB".
        /// </summary>
        private string FormatBytes(long bytes)
        {
            string[] Suffix = { "B", "KB", "MB", "GB", "TB" };
            double dblBytes = bytes;
            int i = 0;
            try
            {
                // The loop has no body; the header does the work, and the i < Suffix.Length - 1
                // bound keeps i a valid index.
                for (; dblBytes >= 1024 && i < Suffix.Length - 1; i++, dblBytes /= 1024)
                {

                }
                dblBytes = Math.Round(dblBytes, 2, MidpointRounding.AwayFromZero);
            }
            catch (Exception) { }
            // Whole numbers print without a fractional part; others use up to two decimals, so
            // 1.50 prints as "1.5".
            if (dblBytes % 1 != 0)
            {
                return $"{dblBytes:0.##} {Suffix[i]}";
            }
            else
            {
                return $"{dblBytes:0} {Suffix[i]}";
            }
        }

        /// <summary>
        /// Fills IsBackupDestinationReady, AvailableSpace and TotalSize on a thread-pool task so
        /// the UI does not block on slow or disconnected drives. The try around Task.Run covers
        /// only starting the task.
        /// </summary>
        private void UpdateBackupDestinationSize(string destination)
        {
            try
            {
                Task.Run(() =>
                {
                    // A path that does not start with a backslash is treated as a drive (for
                    // example "D" or "D:\Backup") and read through DriveInfo.
                    if (!destination.StartsWith(@"\"))
                    {
                        DriveInfo objDrive = new DriveInfo(destination);
                        // Mapped network drives are checked with the drive name minus its trailing
                        // backslash, for example "Z:\" becomes "Z:"; other drive types use
                        // DriveInfo.IsReady.
                        IsBackupDestinationReady = objDrive.DriveType == DriveType.Network ? CheckMapDrive.IsNetworkDriveConnected(objDrive.Name.TrimEnd('\\')) :
                            objDrive.IsReady;
                        if (IsBackupDestinationReady)
                        {
                            AvailableSpace = FormatBytes(objDrive.AvailableFreeSpace);
                            TotalSize = FormatBytes(objDrive.TotalSize);
                        }
                    }
                    else
                    {
                        ulong freeBytesAvailable = 0, totalNumBytes = 0, totalNumFreeBytes = 0;
                        // Ensures exactly one trailing separator, for example "\\srv\share" and
                        // "\\srv\share\" both become "\\srv\share\".
                        string destinationLocationAppendSeparator = destination.TrimEnd('\\') + "\\";
                        IsBackupDestinationReady = Util.GetDiskFreeSpaceEx(destinationLocationAppendSeparator, ref freeBytesAvailable, ref totalNumBytes, ref totalNumFreeBytes);
                        if (IsBackupDestinationReady)
                        {
                            // Reports total free bytes rather than freeBytesAvailable; the ulong
                            // values are cast to long for FormatBytes.
                            AvailableSpace = FormatBytes((long)totalNumFreeBytes);
                            TotalSize = FormatBytes((long)totalNumBytes);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in OnlineLocalCloudDriveSelectionViewModel.UpdateBackupDestinationSize: " + ex.Message);
            }
        }

        /// <summary>
        /// Recomputes space for the local destination when local is selected, and for the express
        /// destination otherwise, including when online is selected.
        /// </summary>
        private void UpdateLocalQuotaCommandExecute()
        {
            try
            {
                string destination = IsLocalCloudBackup ? LocalBackupDestination : ExpressBackupDestination;
                UpdateBackupDestinationSize(destination);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in OnlineLocalCloudDriveSelectionViewModel.UpdateLocalQuota " + ex.Message);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs on a thread-pool thread every three seconds; all property updates below happen off
        /// the UI thread.
        /// </summary>
        private void timer_SchStatus_Tick(object sender, ElapsedEventArgs e)
        {
            PopulateBackupInfo();
        }

        /// <summary>
        /// Each known server type maps to a base backup-set name plus its "[Express]" and "[Local]"
        /// variants. Those three names drive both the log lookup and the schedule lookup.
        /// Exceptions are swallowed so a failing tick does not stop later ticks.
        /// </summary>
        public void PopulateBackupInfo()
        {
            try
            {
                // 0 is not a ServerTypeEnum member and means the control's type has not been set
                // yet.
                if (ServerBackup == 0) return;
                if (ServerBackup == (int)ServerTypeEnum.SystemState)
                {
                    BackupSets = new List<string> { "IDSystemstateBkset", "IDSystemstateBkset[Express]", "IDSystemstateBkset[Local]" };
                    // The last backup time must be set before LoadScheduleTime, because that
                    // method reads it to decide IsLastBackupPresent.
                    LastBackupTime = LoadLogsFromLogManager(retainLogDays, BackupSets);
                    LoadScheduleTime(BackupSets);
                }
                else if (ServerBackup == (int)ServerTypeEnum.DiskImage)
                {
                    BackupSets = new List<string> { "IDDiskImageBkset", "IDDiskImageBkset[Express]", "IDDiskImageBkset[Local]" };
                    LastBackupTime = LoadLogsFromLogManager(retainLogDays, BackupSets);
                    LoadScheduleTime(BackupSets);
                }
                else if (ServerBackup == (int)ServerTypeEnum.SystemImage)
                {
                    BackupSets = new List<string> { "IDSystemImageBkset", "IDSystemImageBkset[Express]", "IDSystemImageBkset[Local]" };
                    LastBackupTime = LoadLogsFromLogManager(retainLogDays, BackupSets);
                    LoadScheduleTime(BackupSets);
                }
                else if (ServerBackup == (int)ServerTypeEnum.EMB)
                {
                    BackupSets = new List<string> { "IDMachineBkset", "IDMachineBkset[Express]", "IDMachineBkset[Local]" };
                    LastBackupTime = LoadLogsFromLogManager(retainLogDays, BackupSets);
                    LoadScheduleTime(BackupSets);
                }
                else if (ServerBackup == (int)ServerTypeEnum.SQL)
                {
                    BackupSets = new List<string> { "IDSQLServerBkset", "IDSQLServerBkset[Express]", "IDSQLServerBkset[Local]" };
                    LastBackupTime = LoadLogsFromLogManager(retainLogDays, BackupSets);
                    LoadScheduleTime(BackupSets);
                }
                else if (ServerBackup == (int)ServerTypeEnum.ExchBrick)
                {
                    BackupSets = new List<string> { "IDExchBrick", "IDExchBrick[Express]", "IDExchBrick[Local]" };
                    LastBackupTime = LoadLogsFromLogManager(retainLogDays, BackupSets);
                    LoadScheduleTime(BackupSets);
                }
                else if (ServerBackup == (int)ServerTypeEnum.Oracle)
                {
                    BackupSets = new List<string> { "IDORACLEBkset", "IDORACLEBkset[Express]", "IDORACLEBkset[Local]" };
                    LastBackupTime = LoadLogsFromLogManager(retainLogDays, BackupSets);
                    LoadScheduleTime(BackupSets);
                }
                else if (ServerBackup == (int)ServerTypeEnum.HyperV)
                {
                    BackupSets = new List<string> { "IDHyperVBkset", "IDHyperVBkset[Express]", "IDHyperVBkset[Local]" };
                    LastBackupTime = LoadLogsFromLogManager(retainLogDays, BackupSets);
                    LoadScheduleTime(BackupSets);
                }
                else if (ServerBackup == (int)ServerTypeEnum.MS365)
                {
                    BackupSets = new List<string> { "IDOffice365Bkset", "IDOffice365Bkset[Express]", "IDOffice365Bkset[Local]" };
                    LastBackupTime = LoadLogsFromLogManager(retainLogDays, BackupSets);
                    LoadScheduleTime(BackupSets);
                }
                else if (ServerBackup == (int)ServerTypeEnum.MSExch)
                {
                    BackupSets = new List<string> { "IDExchangeServerBkset", "IDExchangeServerBkset[Express]", "IDExchangeServerBkset[Local]" };
                    LastBackupTime = LoadLogsFromLogManager(retainLogDays, BackupSets);
                    LoadScheduleTime(BackupSets);
                }
                else if (ServerBackup == (int)ServerTypeEnum.Sharepoint)
                {
                    BackupSets = new List<string> { "IDSharePointBkset", "IDSharePointBkset[Express]", "IDSharePointBkset[Local]" };
                    LastBackupTime = LoadLogsFromLogManager(retainLogDays, BackupSets);
                    LoadScheduleTime(BackupSets);
                }
                else if (ServerBackup == (int)ServerTypeEnum.VMware)
                {
                    BackupSets = new List<string> { "IDVMwareBkset", "IDVMwareBkset[Express]", "IDVMwareBkset[Local]" };
                    LastBackupTime = LoadLogsFromLogManager(retainLogDays, BackupSets);
                    LoadScheduleTime(BackupSets);
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Sets ScheduleTime from the scheduler state for the given backup sets: 1 shows in
        /// progress, 2 paused, 4 disabled, and any other value the next run time. Nothing happens
        /// while the user is not logged in.
        /// </summary>
        private void LoadScheduleTime(List<string> backupSetNames)
        {
            try
            {
                string info = string.Empty;
                if (!UserDetails.GetUserDetailsObj().bLogedin)
                {
                    return;
                }

                int task = ProgressData.CheckSchBkpStatus(backupSetNames);
                // Example: a LastBackupTime value present with task 3 gives true; the same value
                // with task 1 (running) gives false.
                IsLastBackupPresent = LastBackupTime == "" || task == 1 || task == 2 ? false : true;

                GlobalOperation g_OBJ = new GlobalOperation();
                if (task == 1)
                {
                    string strProgressStatus = string.Empty;
                    // The value read here into strProgressStatus is not used by the text set
                    // below.
                    ObjUtil.ReadUserProfile(g_OBJ.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SchBackupMode", ref strProgressStatus);
                    ScheduleTime = LocalizationUtility.GetLocalizationString("LBLBACKUPSTATUS_DNFRM") + ": " + LocalizationUtility.GetLocalizationString("MSG_PROGRESS_IN_PROGRESS");

                }
                else if (task == 2)
                {
                    ScheduleTime = LocalizationUtility.GetLocalizedMessage("MSG_STAT_PAUSED");
                }
                else if (task == 4)
                {
                    info = LocalizationUtility.GetLocalizationString("LBL_MAINUI_SCH_BKP_STAT_DISABLED");
                    // Falls back to the MKeys constant when the localized string is empty or
                    // missing.
                    info = string.IsNullOrEmpty(info) ? MKeys.MSG_STAT_DISABLED : info;
                    ScheduleTime = info;
                }
                else
                    ScheduleTime = ObjUtil.GetNextScheduleTime(CurrentUserData.Username, ObjUtil, backupSetNames);

                // Short pause of 2 ms before returning to the timer thread.
                System.Threading.Thread.Sleep(2);

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BackupViewModel.timer_SchStatus_Tick: " + ex.Message);
            }
        }

        /// <summary>
        /// Hides the express option when the user's profile PLAN value, trimmed and compared
        /// case-insensitively, equals "partner"; any other value leaves visibility unchanged.
        /// </summary>
        private void UpdateVisibilityForMicrocentreAccount()
        {
            try
            {
                string plan = string.Empty;
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + @"\" + CurrentUserData.Username + @"\", IBWINSERVERINI, ELMERAIDRIVE, "PLAN", ref plan);
                if (plan.Trim().ToLowerInvariant() == "PARTNER".ToLowerInvariant())
                {
                    IsExpressOptionVisible = false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception inside OnlineLocalCloudDriveSelectionViewModel.UpdateVisibilityForMicrocentreAccount" + ex.ToString());
            }
        }
        /// <summary>
        /// Passed to DataTable.Select so rows arrive newest first.
        /// </summary>
        private static readonly string LOG_ITEMS_SORT_CRITERIA = "DateTime DESC";

        /// <summary>
        /// When all schedulers are disabled (state 4), asks the user whether to re-enable them;
        /// declining leaves without opening anything. Afterward it reads the immediate scheduler
        /// data for the current BackupSets and shows the scheduler panel with its progress status.
        /// </summary>
        private void NextScheduleEventCommandExecute(object o)
        {
            try
            {
                if (ProgressData.CheckSchBkpStatus() == 4)
                {

                    if (BriveDorMessageBoxForm.ShowYesNoDialog(LocalizationUtility.GetLocalizationString("MSG_POPUP_ENABLEALLSCHEDULED_JOBS"), PopupType.Question, WindowType.Main))
                    {
                        // Re-enabling is done in two places: the profile flag is written to "0",
                        // then the same "0" is sent to the service over TCP as a
                        // non-profile-specific command.
                        ObjUtil.WriteUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "DisableAllSchdulers", "0");
                        TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.DISABLE_ALL_SCHDS, "0") { IsProfileSpecific = false });
                        // Refreshes the next-schedule data after re-enabling; the returned text is
                        // not assigned here, and the timer updates ScheduleTime on its next tick.
                        ObjUtil.GetNextScheduleTime(CurrentUserData.Username, ObjUtil);
                    }
                    else
                    {
                        return;
                    }
                }

                GarviNix.Scheduler.Scheduler objScheduler = new GarviNix.Scheduler.Scheduler(AppPath);
                string sch_name = null, strSchedulerTime = null;
                string ProgessStatus = string.Empty;
                string strBkpType = string.Empty;
                bool bSchedulerSetInRunNow = false;

                // Uses the BackupSets from the most recent timer tick, so the data matches the
                // server type shown.
                objScheduler.GetImmediateSchedulerDataForAdvanceBackup(
              CurrentUserData.Username,
              ObjUtil,
              IBCOMMON,
               out sch_name,
               out strSchedulerTime,
               out ProgessStatus,
               out strBkpType,
               out bSchedulerSetInRunNow, BackupSets);
                ViewModelService.Instance.SetSchedulerVisibility(true, ProgessStatus, true);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in BackupViewModel.NextScheduleEventCommandExecute" + ex.Message);
            }
        }

        /// <summary>
        /// Only raises two flags on the shared service; other code observes them to open the
        /// activity log view.
        /// </summary>
        private void LastBackupTimeCommandExecute(object o)
        {
            try
            {
                ViewModelService.Instance.IsLastSelectBackupClicked = true;
                ViewModelService.Instance.IsViewLogClicked = true;
            }
            catch
            {
            }
        }


        /// <summary>
        /// The command parameter must be a boxed int holding a ServerTypeEnum value; any other type
        /// throws InvalidCastException, which is caught and logged. Values with no case do nothing.
        /// </summary>
        private void onHelpCommonBackupCommandExecute(object o)
        {
            try
            {
                switch ((int)o)
                {
                    // SystemImage and DiskImage share the disk image help topic.
                    case (int)ServerTypeEnum.SystemImage:
                    case (int)ServerTypeEnum.DiskImage:
                        {
                            // A help page opens only when both the topic resource and the base
                            // help URL are non-empty; the page address is the base URL followed by
                            // the topic.
                            if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("HelpDiskImageBkp")) && !string.IsNullOrEmpty(Util.HelpURL))
                            {
                                Util.OpenHelpUrl(Util.HelpURL + ResourceDictionary.Resources.GetResource("HelpDiskImageBkp"));
                            }
                        }
                        break;

                    case (int)ServerTypeEnum.EMB:
                        {
                            if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("HelpSysBkp")) && !string.IsNullOrEmpty(Util.HelpURL))
                            {
                                Util.OpenHelpUrl(Util.HelpURL + ResourceDictionary.Resources.GetResource("HelpSysBkp"));
                            }
                        }
                        break;
                    case (int)ServerTypeEnum.SQL:
                        {
                            if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("HelpSqlBackupLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                            {
                                Util.OpenHelpUrl(Util.HelpURL + ResourceDictionary.Resources.GetResource("HelpSqlBackupLink"));
                            }
                        }
                        break;
                    case (int)ServerTypeEnum.ExchBrick:
                        {
                            if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("HelpExchangeBrickLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                            {
                                Util.OpenHelpUrl(Util.HelpURL + ResourceDictionary.Resources.GetResource("HelpExchangeBrickLink"));
                            }
                        }
                        break;
                    case (int)ServerTypeEnum.Oracle:
                        {
                            if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("HelpOracleLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                            {
                                Util.OpenHelpUrl(Util.HelpURL + ResourceDictionary.Resources.GetResource("HelpOracleLink"));
                            }
                        }
                        break;
                    case (int)ServerTypeEnum.HyperV:
                        {
                            if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("HelpHyperVLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                            {
                                Util.OpenHelpUrl(Util.HelpURL + ResourceDictionary.Resources.GetResource("HelpHyperVLink"));
                            }

                        }
                        break;
                    case (int)ServerTypeEnum.MS365:
                        {
                            // MS365 opens a fixed address and does not use Util.HelpURL or a
                            // resource.
                            Util.OpenHelpUrl("https://www.backupvendor.example/office-365-mailbox-backup/office-365-backup");
                        }
                        break;
                    case (int)ServerTypeEnum.MSExch:
                        {
                            if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("HelpMsExchangeLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                            {
                                Util.OpenHelpUrl(Util.HelpURL + ResourceDictionary.Resources.GetResource("HelpMsExchangeLink"));
                            }
                        }
                        break;
                    case (int)ServerTypeEnum.Sharepoint:
                        {
                            if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("HelpMsSharePointLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                            {
                                Util.OpenHelpUrl(Util.HelpURL + ResourceDictionary.Resources.GetResource("HelpMsSharePointLink"));
                            }
                        }
                        break;
                    case (int)ServerTypeEnum.SystemState:
                        {
                            if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("HelpSystemStateLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                            {
                                Util.OpenHelpUrl(Util.HelpURL + ResourceDictionary.Resources.GetResource("HelpSystemStateLink"));
                            }
                        }
                        break;
                    case (int)ServerTypeEnum.VMware:
                        {
                            if (!string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("HelpVMwareLink")) && !string.IsNullOrEmpty(Util.HelpURL))
                            {
                                Util.OpenHelpUrl(Util.HelpURL + ResourceDictionary.Resources.GetResource("HelpVMwareLink"));
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception inside OnlineLocalCloudDriveSelectionViewModel.onHelpCommonBackupCommandExecute" + ex.ToString());
            }
        }
        /// <summary>
        /// Returns the newest activity-log time for this user and these backup sets, and fills
        /// LogItems and IsSuccess along the way. It returns "" when the log folder is missing,
        /// nothing matches, or an error occurs. backupSetNames must hold at least three names.
        /// </summary>
        private string LoadLogsFromLogManager(int days, List<string> backupSetNames)
        {
            try
            {
                // The user name stored in the profile, not CurrentUserData, is what the log rows
                // are matched against.
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUsername);

                // The logs live under the current profile's Session\LOGXML folder below the common
                // application path.
                string logPath = AppPath + IBCOMMON + @"\" + Util.GetCurrentProfilename() + @"\Session\LOGXML\";
                // Cleared first so the list is empty if the folder is missing or an error occurs
                // before the replacement below.
                LogItems.Clear();

                if (Directory.Exists(logPath))
                {
                    // Start of the window is midnight of today minus days, for example today minus
                    // 90 days with retainLogDays.
                    var logs = LogManager.Instance.GetLogDetails(logPath, DateTime.Now.Date.Subtract(new TimeSpan(days, 0, 0, 0, 0)), true, false);
                    var rows = logs.Select(string.Empty, LOG_ITEMS_SORT_CRITERIA);
                    // Column 13 of each row must equal the profile user name; only the set name,
                    // time and status are carried into the view items.
                    List<ActivityLogWindowDetails> logResults = rows?.Where(row => row.ItemArray[13].Equals(strUsername)).Select(row => new ActivityLogWindowDetails
                    {
                        BackupSetName = row.ValueOrDefault<string>("BackupSetName"),
                        DateTime = row.ValueOrDefault<DateTime>("DateTime"),
                        Status = row.ValueOrDefault<string>("Status")
                    }).ToList();

                    // Matching uses Contains, so the base name alone would also match its
                    // "[Express]" and "[Local]" variants. Results are sorted newest first so index
                    // 0 is the latest run.
                    LogItems = new ObservableCollection<ActivityLogWindowDetails>(logResults.Where(item => (item.BackupSetName.Contains(backupSetNames[0])) || item.BackupSetName.Contains(backupSetNames[1]) || item.BackupSetName.Contains(backupSetNames[2])).OrderByDescending(item => item.DateTime));

                    if (LogItems.Count > 0)
                    {
                        // The status must be exactly "Success"; any other text, including a
                        // different case, sets IsSuccess to false.
                        IsSuccess = logItems[0].Status == "Success";
                        // DateTime.ToString() uses the current culture, so the displayed format
                        // follows the user's locale.
                        return logItems[0].DateTime.ToString();
                    }
                    else
                        return "";
                }
                else
                    return "";
            }
            catch (Exception exception)
            {
                ObjUtil.Write_UITrace("Error in ActivityLogWindowViewModel.LoadLogsFromLogManager: " + exception.Message.ToString());
                return "";
            }
        }
        /// <summary>
        /// Lets the user browse for a destination folder and stores it in the local or express
        /// destination, whichever is selected. A location is rejected if a local backup is running,
        /// if it is a network root or a direct child of one, if a network drive cannot be verified,
        /// if Oracle is given a network location, if the drive is not ready, or if credentials
        /// cannot be confirmed. It is async void, so awaited failures surface only through the
        /// catch below.
        /// </summary>
        private async void SelectBackupLocationCommandExecute(object o)
        {
            try
            {
                #region UI Checks
                bool IsOracle = false;
                // Refuses to change the destination while a local backup has not completed.
                if (!ViewModelService.GetOperationStatus.IsLocalBackupComplete)
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPUNDERWAY"), PopupType.Information);
                    return;
                }
                string destination = IsLocalCloudBackup ? LocalBackupDestination : ExpressBackupDestination;
                FileSelectionType fileSelectionType = FileSelectionType.NoAuth;
                // The listed server types browse with FileSelectionType.Auth; ExchBrick, MSExch
                // and Sharepoint use NoAuth.
                if (ServerBackup == (int)ServerTypeEnum.EMB || ServerBackup == (int)ServerTypeEnum.DiskImage
                    || ServerBackup == (int)ServerTypeEnum.SystemImage || ServerBackup == (int)ServerTypeEnum.VMware ||
                   ServerBackup == (int)ServerTypeEnum.SQL || ServerBackup == (int)ServerTypeEnum.SystemState || ServerBackup == (int)ServerTypeEnum.HyperV || ServerBackup == (int)ServerTypeEnum.Oracle || ServerBackup == (int)ServerTypeEnum.MS365)
                {
                    fileSelectionType = FileSelectionType.Auth;
                }
                if (ServerBackup == (int)ServerTypeEnum.Oracle)
                {
                    IsOracle = true;
                }
                var treeWindow = new TreeViewWindow(LocalizationUtility.GetLocalizedMessage("HDR_BROWSELOCATION"), "", false, false, false, null, FolderSelectionType.Source, true, null, fileSelectionType, true);
                // The command parameter is expected to be the hosting UserControl; the owner
                // window is disabled while the dialog is open.
                treeWindow.Owner = System.Windows.Window.GetWindow(o as UserControl);
                treeWindow.Owner.IsEnabled = false;
                #endregion

                // ShowDialog returns a nullable bool, and .Value reads it as confirmed or
                // cancelled.
                if (treeWindow.ShowDialog().Value)
                {
                    DriveBrowseModel drive = new DriveBrowseModel();
                    GarviNix.Utility.DriveDetails driveDetailsLocal = null;
                    DirectoryNodeViewModel selectedTreeNode = treeWindow.CustomTree.SelectedTreeItem;
                    if (selectedTreeNode != null)
                    {
                        // Blocks picking the network root itself or a node directly under it, such
                        // as a bare server entry.
                        if (selectedTreeNode.IsNetworkRoot || selectedTreeNode.Parent.IsNetworkRoot)
                        {
                            BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString("MSG_POPUP_BKP_INVALID_LOCATION"), PopupType.Information);
                            return;
                        }
                        // A path starting with "\\" is stored as a UNC destination named "Network"
                        // without a connectivity check.
                        if (selectedTreeNode != null && selectedTreeNode.FullPath.StartsWith(@"\\"))
                        {
                            drive.DriveName = "Network";
                            drive.DriveDetail = new GarviNix.Utility.DriveDetails("Network", selectedTreeNode.FullPath, DriveConnectionType.UNCPath);
                        }
                        else
                        {

                            // A mapped drive node is treated as a UNC connection; other nodes are
                            // local drives.
                            drive.DriveDetail = new GarviNix.Utility.DriveDetails(
                                selectedTreeNode.Name,
                                selectedTreeNode.FullPath,
                                selectedTreeNode.NodeType == DirectoryNodeType.MappedDrive ? DriveConnectionType.UNCPath : DriveConnectionType.LocalDrive);
                            // Mapped drives are verified asynchronously; a failed check ends the
                            // command silently.
                            if (drive.DriveDetail.DriveConnectionType == DriveConnectionType.UNCPath)
                            {
                                bool isDriveValid = await CheckMapDrive.CheckForNetworkDrive(drive.DriveDetail.Path, ObjUtil);
                                if (!isDriveValid) return;
                            }
                        }
                        driveDetailsLocal = drive.DriveDetail;
                        // Oracle destinations must be local: any "\\" path or a UNC or
                        // network-drive connection type is refused with a message.
                        if (IsOracle)
                        {
                            bool isUNCPath = driveDetailsLocal.Path.StartsWith(@"\\");
                            bool isMappedToUNCNPathDrive = driveDetailsLocal.DriveConnectionType == DriveConnectionType.UNCPath ||
                              driveDetailsLocal.DriveConnectionType == DriveConnectionType.NetworkDrive;
                            if (isUNCPath || isMappedToUNCNPathDrive)
                            {
                                BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ORC_UNC"), PopupType.Information);
                                return;
                            }
                        }
                    }
                    if (driveDetailsLocal != null)
                    {
                        // UNC paths skip the readiness check; drive paths need DriveInfo.IsReady,
                        // otherwise a "not connected" message is shown.
                        if (driveDetailsLocal.Path.StartsWith(@"\\") || new DriveInfo(driveDetailsLocal.Path).IsReady)
                        {
                            // Credentials are checked only for UNC-type connections whose path is
                            // not a drive location.
                            if (drive.DriveDetail.DriveConnectionType == DriveConnectionType.UNCPath && !Util.IsDriveLocation(driveDetailsLocal.Path))
                            {
                                MapDriveUNCInfo uncInfo = ObjUtil.ReadMapInformation(string.Empty, driveDetailsLocal.Path, false, true);
                                if (uncInfo == null)
                                {
                                    // Falls back to credentials stored for the server alone; for
                                    // example "\\srv\share\dir" is trimmed to "srv\share\dir" and
                                    // split, giving "srv".
                                    uncInfo = ObjUtil.ReadMapInformation(string.Empty, driveDetailsLocal.Path.Trim(new char[] { '\\' }).Split(new char[] { '\\' })[0], false, true);
                                }
                                // Missing or incomplete stored credentials open the verify dialog;
                                // if it reports failure, the attempt is logged and nothing is
                                // stored.
                                if (uncInfo == null || string.IsNullOrEmpty(uncInfo.UserName) || string.IsNullOrEmpty(uncInfo.Password))
                                {
                                    VerifyNetworkPathWindow networkBoxWindow = new VerifyNetworkPathWindow(false, driveDetailsLocal.Path)
                                    {
                                        Topmost = true
                                    };
                                    networkBoxWindow.ShowDialog();
                                    if (!networkBoxWindow.status)
                                    {
                                        ObjUtil.Write_UITrace(" Could not connect to the server: " + driveDetailsLocal.Path);
                                        return;
                                    }
                                }
                            }
                            // Trimming backslashes and colons turns "D:\" into "D", the form the
                            // destination setters and DriveInfo accept. When online is selected,
                            // the path is not stored.
                            if (IsLocalCloudBackup)
                            {
                                LocalBackupDestination = driveDetailsLocal.Path.TrimEnd('\\', ':');
                            }
                            else if (IsBrivedorExpressCloudBackup)
                            {
                                ExpressBackupDestination = driveDetailsLocal.Path.TrimEnd('\\', ':');
                            }
                        }
                        else
                        {
                            // Network drives get a Wi-Fi style message and other drives a generic
                            // one; both include the drive's display name.
                            if (driveDetailsLocal.DriveConnectionType == DriveConnectionType.NetworkDrive)
                            {
                                BriveDorMessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SELECT_WIFI_NOT_CONNECTED"), driveDetailsLocal.DisplayName), PopupType.Information);
                            }
                            else
                            {
                                BriveDorMessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SELECT_DRIVE_NOT_CONNECTED"), driveDetailsLocal.DisplayName), PopupType.Information);
                            }
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception inside OnlineLocalCloudDriveSelectionViewModel.SelectBackupLocationCommandExecute" + ex.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Values are the ints stored in ServerBackup and passed to the help command; 0 is
        /// deliberately absent and means unset.
        /// </summary>
        public enum ServerTypeEnum
        {
            DiskImage = 1,
            SystemImage = 2,
            EMB = 3,
            SQL = 4,
            ExchBrick = 5,
            Oracle = 6,
            HyperV = 7,
            MS365 = 8,
            MSExch = 9,
            Sharepoint = 10,
            SystemState = 11,
            VMware = 12,
        }

    }

}
