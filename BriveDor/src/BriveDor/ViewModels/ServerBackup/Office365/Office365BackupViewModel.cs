/*
 * Backs the Office 365 backup screen: it holds the mailbox list with its check state, the
 * temporary path, and the chosen mode (online, local or express). It saves a backup set as profile
 * entries, a backup-set XML entry and a per-user _bkpdata.txt file. The Configure* handlers switch
 * the mode: each sets the mode flags, reads that mode's saved paths from the profile, then calls
 * LoadOffice365BkpSetContent to restore the check state for the backup set name tied to that mode.
 * Save and schedule both run Office365SaveBackupSet. Progress arrives on the shared TCP client;
 * Instance_MessageReceived filters it and UpdateOffice365Progress maps two phases onto one 0–100
 * bar while a timer and stopwatch track elapsed time.
 */
using GarviNix;
using GarviNix.AppResource;
using AppMessages = GarviNix.AppResource.LocalizationKeys;
using GarviNix.TCP;
using GarviNix.Utility;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.ServerBackup.CommonControls;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib;
using IDUserControlLib.ViewModels;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.FolderSelection;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Timers;

namespace BriveDor.ViewModels.ServerBackup.Office365
{
    /// <summary>
    /// View model for Office365 
    /// Contains Properties and functions related to Office365 backup
    /// </summary>
    public class Office365BackupViewModel : BaseViewModel
    {
        #region Variables
        /// <summary>
        /// Written by each accepted progress message: true when its progress type is Vss, false for
        /// every other accepted type.
        /// </summary>
        private bool islocalprogress = false;
        /// <summary>
        /// Counts time since the elapsed timer was last seeded. BackupElapsed_Timer_Elapsed adds
        /// its reading to StartMillisecond to get the displayed elapsed time.
        /// </summary>
        private Stopwatch backupElapsed_Stopwatch;
        /// <summary>
        /// Holds the most recent progress response that arrived with IsCached set.
        /// bcachedresponserecieved is set together with it and is never cleared here.
        /// </summary>
        ProgressResponse cachedresponse;
        bool bcachedresponserecieved;
        /// <summary>
        /// One-second ticker that refreshes BackupProgress.ElapsedTime. It is started once per run,
        /// when the server first reports a total elapsed time. It is stopped when a scheduled
        /// backup result arrives.
        /// </summary>
        private System.Timers.Timer backupElapsed_Timer;
        private string sDrive = string.Empty;
        /// <summary>
        /// Destination chosen in the selection view model for local or express mode. It is filled
        /// only by ConfigureEncryptedBackupLocation and is written to OFFICE365_LOCALDRIVE or
        /// OFFICE365_EXPRESSDRIVE on save, so it stays empty until that handler has run.
        /// </summary>
        private string encryptedBackupLocation = string.Empty;
        /// <summary>
        /// Captured once at construction and used as the base directory for profile writes in save
        /// and delete. The Configure* handlers instead call Util.GetLocalPath() afresh for their
        /// profile reads.
        /// </summary>
        string ibLocalpath = Util.GetLocalPath();
        private ServerBackupProgressViewModel _backupProgress;
        bool isFullScreenExpand = false;
        private bool isProgressTabVisible = false;
        /// <summary>
        /// Starts true, so the left grid is shown until full-screen mode is switched on.
        /// </summary>
        private bool _isLeftGridVisible = true;
        #endregion

        #region Properties
        /// <summary>
        /// Raised by the IsFullScreenExpand setter with the new expanded state: true when the left
        /// grid is hidden, false when it is shown again.
        /// </summary>
        public event Action<bool> ChangeLeftGridSize;

        /// <summary>
        /// Created in the constructor. Every progress update and result reset writes into this
        /// object, so it has to exist before TCP messages arrive.
        /// </summary>
        public ServerBackupProgressViewModel BackupProgress
        {
            get
            {
                return _backupProgress;
            }
            set
            {
                _backupProgress = value;
                RaisePropertyChanged("BackupProgress");
            }
        }
        /// <summary>
        /// Property for selected mail boxes
        /// </summary>
        public ObservableCollection<Office365MailBoxDetails> SelectedMailBox { get; set; }
       
        /// <summary>
        /// Property for office365 username
        /// </summary>
        public string Office365UserName { get; set; }

        /// <summary>
        /// Property for Controls visibility on left grid
        /// </summary>
        public bool IsLeftGridVisible
        {
            get { return _isLeftGridVisible; }
            set
            {
                SetProperty(ref _isLeftGridVisible, value);
            }
        }

        /// <summary>
        /// Property for is Full Screen Expanded
        /// </summary>
        public bool IsFullScreenExpand
        {
            get { return isFullScreenExpand; }
            set
            {
                // The setter has no equality check, so every assignment raises the change
                // notification and fires ChangeLeftGridSize, even when the value is unchanged.
                isFullScreenExpand = value;
                RaisePropertyChanged("IsFullScreenExpand");
                // Keeps the left grid visibility as the inverse of the expanded state. Setting it
                // before the event means subscribers already see the updated IsLeftGridVisible.
                IsLeftGridVisible = !isFullScreenExpand;
                // The event argument always equals the new isFullScreenExpand value. Example:
                // setting IsFullScreenExpand to true hides the grid and invokes
                // ChangeLeftGridSize(true).
                if (!IsLeftGridVisible)
                {
                    ChangeLeftGridSize?.Invoke(true);
                }
                else
                {
                    ChangeLeftGridSize?.Invoke(false);
                }
            }
        }

        /// <summary>
        /// Property to handle Backup mode(local / cloud online / express) and backup destination
        /// </summary>
        public OnlineLocalCloudDriveSelectionViewModel OnlineLocalCloudDriveSelectionVM { get; set; }

        /// <summary>
        /// Property for office365 password
        /// </summary>
        public string Office365Pswd { get; set; }

        /// <summary>
        /// Property for visibility of progress page
        /// </summary>
        public bool IsProgressTabVisible
        {
            get { return isProgressTabVisible; }
            set
            {
                SetProperty(ref isProgressTabVisible, value);
            }
        }

        /// <summary>
        /// Property for office365 mailbox collection
        /// </summary>
        private ObservableCollection<Office365MailBoxDetails> _office365BackupMailBoxes;
        public ObservableCollection<Office365MailBoxDetails> Office365BackupMailBoxes
        {
            get
            {
                return _office365BackupMailBoxes;
            }
            set
            {
                // Notifies only when a different collection instance is assigned. Checking or
                // unchecking rows inside the collection raises nothing through this property.
                if (_office365BackupMailBoxes != value)
                {
                    _office365BackupMailBoxes = value;
                    this.RaisePropertyChanged("Office365BackupMailBoxes");
                }
            }
        }
        /// <summary>
        /// Property to check express cloud selected or not
        /// </summary>
        private bool _isBrivedorExpressCloudBackup = false;
        public bool IsBrivedorExpressCloudBackup
        {
            get { return _isBrivedorExpressCloudBackup; }
            set
            {
                SetProperty(ref _isBrivedorExpressCloudBackup, value);
            }
        }

        /// <summary>
        /// Property to decide whether local only or cloud etc
        /// </summary>
        public bool LocalBackupOnly { get; set; }

        /// <summary>
        /// property for office365 temp path
        /// </summary>
        private string _office365TempPath;
        /// <summary>
        /// Holds the temporary path. The Configure* handlers fill it from the profile, LocalPath
        /// from a stored set overwrites it, browse and delete clear it, and save validates it
        /// before anything is written.
        /// </summary>
        public string Office365TempPath
        {
            get
            {
                return _office365TempPath;
            }
            set
            {
                if (_office365TempPath != value)
                {
                    _office365TempPath = value;
                    this.RaisePropertyChanged("Office365TempPath");
                }
            }
        }

        /// <summary>
        /// Property fo office365 select all check box
        /// </summary>
        private bool _office365SelectAllChecked;
        public bool Office365SelectAllChecked
        {
            get
            {
                return _office365SelectAllChecked;
            }
            set
            {
                if (_office365SelectAllChecked != value)
                {
                    // Changing the flag does not touch the rows; SetOffice365SelectAllTrue copies
                    // it onto them. Raising Office365BackupMailBoxes as well makes bindings tied
                    // to the collection re-read it when the flag changes.
                    _office365SelectAllChecked = value;                    
                    this.RaisePropertyChanged("Office365SelectAllChecked");
                    this.RaisePropertyChanged("Office365BackupMailBoxes");
                }
            }
        }

        /// <summary>
        /// Property to browse button command
        /// </summary>
        public RelayCommand Office365BackupBrowseCommand { get; set; }

        /// <summary>
        /// Property to handle backup browse button
        /// </summary>
        private bool _office365BackupBrowseBtn;
        public bool Office365BackupBrowseBtn
        {
            get { return _office365BackupBrowseBtn; }
            set
            {
                SetProperty(ref _office365BackupBrowseBtn, value);
            }
        }

        /// <summary>
        /// Property to handle backupset presence
        /// </summary>
        private bool _Office365BackupsetPresent = false;
        /// <summary>
        /// Set to true after a successful XML write or when the set name appears in the stored
        /// backup-set list. Set to false at the start of a load and after a successful delete.
        /// </summary>
        public bool Office365BackupsetPresent
        {
            get
            {
                return _Office365BackupsetPresent;
            }
            set
            {
                if (_Office365BackupsetPresent != value)
                {
                    _Office365BackupsetPresent = value;
                    this.RaisePropertyChanged("Office365BackupsetPresent");
                }
            }
        }

        /// <summary>
        /// Property for office365 backup temp path label
        /// </summary>
        private String _office365BackupTempPathLabel;
        public String Office365BackupTempPathLabel
        {
            get { return _office365BackupTempPathLabel; }
            set
            {
                SetProperty(ref _office365BackupTempPathLabel, value);
            }
        }

        /// <summary>
        /// Property to show encryption comobo items
        /// </summary>
        private ObservableCollection<EncryptionComboBoxitem> _Office365comboBoxitems;
        public ObservableCollection<EncryptionComboBoxitem> Office365comboBoxitems
        {
            get
            {
                return _Office365comboBoxitems;
            }
            set
            {
                if (_Office365comboBoxitems != value)
                {
                    _Office365comboBoxitems = value;
                    RaisePropertyChanged("Office365comboBoxitems");
                }
            }
        }

        /// <summary>
        /// Property to handle office365 item visibilty in source drop down
        /// </summary>
        private bool _isOffice365BackupVisible = false;
        public bool IsOffice365BackupVisible
        {
            get { return _isOffice365BackupVisible; }
            set
            {
                // No equality check here, so each assignment raises IsOffice365BackupVisible even
                // when the value is unchanged.
                _isOffice365BackupVisible = value;
                RaisePropertyChanged("IsOffice365BackupVisible");
            }
        }

        /// <summary>
        /// Property for schedule now button
        /// </summary>
        public RelayCommand Office365ScheduleNowCommand { get; set; }

        /// <summary>
        /// Property for save backupset button
        /// </summary>
        public RelayCommand Office365SaveBackupsetCommand { get; set; }

        /// <summary>
        /// Property for delete backupset button
        /// </summary>
        public RelayCommand Office365DeleteBackupSetCommand { get; set; }

        /// <summary>
        /// Offset in milliseconds that is added to the stopwatch reading on each tick. It is reset
        /// to 0 when a run starts, and seeded from the server's reported total elapsed time when
        /// the timer starts.
        /// </summary>
        public long StartMillisecond { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Initialization of Office365BackupViewModel class
        /// </summary>
        public Office365BackupViewModel()
        {
            // Any exception here is only logged, so commands, timer or stopwatch created after the
            // failing step stay null for the object's lifetime.
            try
            {
                Office365BackupTempPathLabel = LocalizationUtility.GetLocalizationString(AppMessages.LBL_OFFICE365_ONLINE_BKP_PATH);
                // These defaults put the screen in online mode, with both LocalBackupOnly and
                // IsBrivedorExpressCloudBackup false, until a Configure* handler switches it.
                IsOffice365BackupVisible = false;
                LocalBackupOnly = false;
                Office365BackupsetPresent = false;
                IsBrivedorExpressCloudBackup = false;
                // Every command can always execute; validation happens inside the Execute methods
                // instead.
                Office365BackupBrowseCommand = new RelayCommand(o => { this.Office365BackupBrowseCommandExecute(o); }, (o) => true);
                BackupProgress = new ServerBackupProgressViewModel();

                Office365ScheduleNowCommand = new RelayCommand(o => { this.Office365ScheduleNowCommandExecute(o); }, (o) => true);
                Office365SaveBackupsetCommand = new RelayCommand(o => { this.Office365SaveBackupsetCommandExecute(o); }, (o) => true);
                Office365DeleteBackupSetCommand = new RelayCommand(o => { this.Office365DeleteBackupSetCommandExecute(o); }, (o) => true);
                backupElapsed_Timer = new System.Timers.Timer();
                // The interval is one second, but the timer is not started here.
                // UpdateOffice365Progress starts it once elapsed time is known.
                backupElapsed_Timer.Interval = 1000D;
                // With no SynchronizingObject set, the System.Timers.Timer Elapsed handler runs on
                // a thread-pool thread, not the UI thread.
                backupElapsed_Timer.Elapsed += new ElapsedEventHandler(BackupElapsed_Timer_Elapsed);
                // The shared client delivers every message, including those for other backup
                // types, so the handler must filter them by type and content.
                TCPClientWrapper.Instance.MessageReceived += Instance_MessageReceived;
                backupElapsed_Stopwatch = new Stopwatch();
                ViewModelService.Instance.ApplicationLanguageChanged += Instance_ApplicationLanguageChanged;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Office365BackupViewModel.Office365BackupViewModel" + ex.ToString());
            }
        }

        private void Instance_ApplicationLanguageChanged()
        {
            // Only the path label is refreshed on a language change. Progress header texts keep
            // the old language until the next progress update rewrites them.
            Office365BackupTempPathLabel = LocalizationUtility.GetLocalizationString(AppMessages.LBL_OFFICE365_ONLINE_BKP_PATH);
        }

        private void BackupElapsed_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {

                // Calculate time difference only using the timer's Stopwatch
                TimeSpan ts = TimeSpan.FromMilliseconds(StartMillisecond + backupElapsed_Stopwatch.ElapsedMilliseconds);

                double d = ts.TotalHours;
                // Hours come from the floor of TotalHours rather than ts.Hours, so runs longer
                // than a day keep counting up. Example: 90,000,000 ms shows as 25:00:00 rather
                // than wrapping back to 01:00:00.
                string elapsedTime = string.Format("{0:00}:{1:00}:{2:00}", Convert.ToInt32(Math.Floor(d)), ts.Minutes, ts.Seconds);
                BackupProgress.ElapsedTime = elapsedTime;
            }
            catch { }
        }

        #region NotificationHandler
        /// <summary>
        /// Function to handle response need to do 
        ///  if the backup validation failure is send if backup is going on 
        ///  if validate data is present udpate the progress details 
        ///  else update route path progress details
        /// Start task timer for current activity
        /// </summary>
        /// <param name="sender">The sender object of the function</param>
        /// <param name="message">The tcp message object of tcp event notification</param>
        private void Instance_MessageReceived(object sender, TCPMessage message)
        {
            try
            {
                if (message is ProgressResponse)
                {
                    // The connecting indicator is cleared for any progress response, before the
                    // checks that decide whether the message belongs to this backup.
                    BackupProgress.ShowConnecting = false;
                    string hostName = string.Empty;
                    ProgressResponse response = message as ProgressResponse;
                    // A failure notice hides the progress tab and ends handling; the timer and the
                    // bar values are left as they were.
                    if (response.sCalledFrom.Equals("Office365BackupFailed"))
                    {
                        IsProgressTabVisible = false;
                        return;
                    }
                    string responseString = response.Contents;
                    // Contents are expected to be a ProgressType name, then "::", then a payload.
                    // Example: "OFFICE365Backup::data" splits into ["OFFICE365Backup", "data"],
                    // and only msgArr[1] is passed on to the parser.
                    string[] msgArr = responseString.Split(new string[] { "::" }, StringSplitOptions.None);

                    if (msgArr.Length == 0) // to fix Array is empty issue
                    {
                        ObjUtil.Write_UITrace("ERROR: Office365Control-Instance_MessageReceived()-Array empty. Contents value:" + responseString);
                        return;
                    }

                    // Enum.Parse throws on a name that is not a ProgressType member; the outer
                    // catch then logs the error and the message is dropped.
                    ProgressType progressType = (ProgressType)Enum.Parse(typeof(ProgressType), msgArr[0]);
                    // A message counts as Office 365 progress when its type is OFFICE365Backup or
                    // its contents contain "Office365 backup" or "IDOffice365Bkset". BackupFS and
                    // Vss messages qualify only through those same content markers.
                    if (progressType == ProgressType.OFFICE365Backup || response.Contents.Contains("Office365 backup") || response.Contents.Contains("IDOffice365Bkset") || (progressType == ProgressType.BackupFS &&
         (response.Contents.Contains("IDOffice365Bkset") || response.Contents.Contains("Office365 backup"))) || (progressType == ProgressType.Vss && (response.Contents.Contains("IDOffice365Bkset") || response.Contents.Contains("Office365 backup"))))
                    {
                        if (progressType == ProgressType.Vss)
                        {
                            islocalprogress = true;
                        }
                       
                        else
                        {
                            islocalprogress = false;
                        }
                        bool isOnlineOrExpress = false;
                        hostName = string.Empty;

                        // Anything that is not local-only counts as online or express here, so
                        // express mode passes true just like online mode.
                        if (LocalBackupOnly)
                        {
                            isOnlineOrExpress = false;
                        }
                        else
                        {
                            isOnlineOrExpress = true;
                        }

                        // Second filter, on the operation type: accepts OFFICE365Backup
                        // operations, anything naming the Office 365 set, or IDDAD operations that
                        // are not disk-image or system-image backups or a running disk-image local
                        // backup.
                        if (response.OpType == OpType.OFFICE365Backup || response.Contents.Contains("IDOffice365Bkset") ||
                            (response.OpType == OpType.IDDAD && !response.Contents.Contains("IDDiskImageBkset") && !response.Contents.Contains("IDSystemImageBkset") && !response.Contents.Contains("Disk Image local backup is in progress")))
                        {
                            // Reads the per-user PAUSEBACKUP value and the common PAUSEBACKUP_SCH
                            // value from their profile files into these locals before the update
                            // runs.
                            string sPauseStatus = "";
                            string sPauseStatusSch = "";

                            ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + "\\" + ViewModels.Utility.CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", ref sPauseStatus);
                            ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref sPauseStatusSch);
                            // msgArr[1] requires the contents to contain "::"; without it the
                            // index throws and the outer catch logs it. hostName is still empty
                            // here, so the [local] and [express] suffix checks in
                            // UpdateOffice365Progress do not match and the generic header texts
                            // are used.
                            UpdateOffice365Progress(response, msgArr[1], isOnlineOrExpress, response.OpType, hostName);
                        }
                    }
                }
                else if (message is BackupRestoreResult)
                {
                    BackupRestoreResult response = message as BackupRestoreResult;
                    string isWorkingUser = "";
                    // Reads the AppProfileUser value from the common profile file into
                    // isWorkingUser.
                    ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AppProfileUser", ref isWorkingUser);
                   
                    // The operation type is compared without regard to case, so "backup" and
                    // "BACKUP" both match.
                    if (string.Compare(response.OpType, "Backup", true) == 0)
                    {
                        // Only results from scheduled backups reset the panel. Stopping the timer
                        // here keeps later ticks from overwriting the zeroed ElapsedTime. Marking
                        // the set present reflects that a scheduled run used it.
                        if (response.IsSchedule == true)
                        {
                            IsProgressTabVisible = false;
                            Office365BackupsetPresent = true;
                            backupElapsed_Stopwatch.Stop();
                            backupElapsed_Stopwatch.Reset();
                            backupElapsed_Timer.Stop();
                            BackupProgress.ProgressBarValue = 0;
                            BackupProgress.ProgressPercent = "0" + "%";
                            BackupProgress.EstimatedTimeLeft = "00:00:00";
                            BackupProgress.CompletedFiles = "0";
                            BackupProgress.RemainingFiles = "0";
                            BackupProgress.ElapsedTime = "00:00:00";
                            BackupProgress.ShowConnecting = false;
                            BackupProgress.IsPauseVisible = false;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Office365BackupViewModel.Instance_MessageReceived" + ex.ToString());
            }
        }
        #endregion
        /// <summary>
        /// Function to update progress details for office365
        /// </summary>
        /// <param name="response">The response object</param>
        /// <param name="strMsgArr">The response string array</param>
        /// <param name="bIsOnlineOrExpress">The flag for indicating whether the response is for online or native</param>
        private void UpdateOffice365Progress(ProgressResponse response, String strMsgArr, Boolean bIsOnlineOrExpress, OpType opType, String strCurrBkpSetName)
        {
            try
            {
                ObjUtil.Write_Trace("INFO: UpdateOffice365Progress - Progress Started");
                // Both phases of an Office 365 run arrive here: OFFICE365Backup operations for the
                // first half and IDDAD operations for the second. Other operation types change
                // nothing.
                if (opType == GarviNix.TCP.OpType.OFFICE365Backup
                        || opType == GarviNix.TCP.OpType.IDDAD)
                {
                    // This marker starts a new run. It zeroes the bar, restarts the stopwatch and
                    // clears StartMillisecond, but leaves the timer alone; the timer starts once
                    // the parser reports an elapsed time.
                    if (response.Contents.Contains("MSG_ADV_OFFICE365_BKPPROG"))
                    {
                        BackupProgress.ProgressBarValue = 0;
                        BackupProgress.ProgressPercent = "0%";
                        backupElapsed_Stopwatch.Reset();
                        backupElapsed_Stopwatch.Start();
                        BackupProgress.HeaderText = LocalizationUtility.GetLocalizationString(AppMessages.MSG_SERVERBACKUPTEMPPROGRESS);
                        StartMillisecond = 0;
                    }
                    // The panel updates only for the logged-in user's own progress. The comparison
                    // ignores case and trims the current user name, but not response.UserName.
                    if (string.Compare(response.UserName, ViewModels.Utility.CurrentUserData.Username.Trim(), true) == 0)
                    {
                        ObjUtil.Write_Trace("INFO: UpdateOffice365Progress Outside Office 365");
                        IsProgressTabVisible = true;
                        // The parser works only on the payload after the first "::". PraseData is
                        // called before any of its fields are read below.
                        Office365ResponseParser resParser = new Office365ResponseParser(strMsgArr);
                        resParser.PraseData();

                        
                        // Becomes true only for first-phase OFFICE365Backup messages when not in
                        // local-only mode. It keeps a 100% reading from that phase from forcing
                        // the bar to completion, because the second phase still has to run.
                        bool blocalbackup = false;

                        // Without the "Office365 backup" marker, the phase-specific bar and header
                        // updates are skipped. Only the time-left and file-count fields after this
                        // block are updated.
                        if (response.Contents.Contains("Office365 backup"))
                        {
                            ObjUtil.Write_Trace("INFO: UpdateOffice365Progress inside Office 365");


                            if (response.OpType == GarviNix.TCP.OpType.OFFICE365Backup)
                            {
                                // Seeds the elapsed time once per run: only while the timer is
                                // stopped and the parser supplies TotElapsedTime. Later messages
                                // leave the running timer untouched.
                                if (backupElapsed_Timer.Enabled == false && resParser != null && !string.IsNullOrEmpty(resParser.TotElapsedTime))
                                {

                                    // TotElapsedTime must have three colon-separated integer
                                    // parts. Fewer parts or non-numbers throw, and the empty outer
                                    // catch ends the whole update silently.
                                    string[] spliffer = resParser.TotElapsedTime.Split(new char[] { ':' });
                                    long diskImageMilliSecond = 0;

                                    // Example: "01:02:03" gives 1×3,600,000 + 2×60,000 + 3×1,000 =
                                    // 3,723,000 ms.
                                    diskImageMilliSecond += (
                                    Int64.Parse(spliffer[0]) * 3600 * 1000) +

                                    (Int64.Parse(spliffer[1]) * 60 * 1000) +

                                    (Int64.Parse(spliffer[2]) * 1000);

                                    string res = "";
                                    // Reads DISKIMAGETIMEELAPSED for the responding user and
                                    // parses its hours, minutes and seconds. A stored value that
                                    // is not three numeric parts throws here.
                                    ObjUtil.ReadUserServerProfile(response.UserName, "DISKIMAGETIMEELAPSED", ref res);

                                    if (!string.IsNullOrEmpty(res))
                                    {
                                        string[] timespliffer = res.Split(new char[] { ':' });
                                        long totalHour = Int64.Parse(timespliffer[0]);
                                        long totalMinute = Int64.Parse(timespliffer[1]);
                                        long totalSecond = Int64.Parse(timespliffer[2]);
                                    }


                                    // StartMillisecond is assigned before the timer starts, so the
                                    // first tick already includes the server's elapsed time. The
                                    // stopwatch restarts from zero to count only what follows.
                                    StartMillisecond = diskImageMilliSecond;
                                    backupElapsed_Timer.Start();
                                    backupElapsed_Stopwatch.Reset();
                                    backupElapsed_Stopwatch.Start();

                                }

                                if (response.OpType == GarviNix.TCP.OpType.OFFICE365Backup)
                                {

                                    // For online and express modes this suppresses the forced 100%
                                    // at the end of the method. In local-only mode a first-phase
                                    // 100% does fill the bar.
                                    if (bIsOnlineOrExpress)
                                    {
                                        blocalbackup = true;
                                    }
                                }

                                if (response.IsCached)
                                {
                                    // Only responses flagged IsCached are kept. Both fields stay
                                    // set until a later cached response replaces the stored one.
                                    cachedresponse = response;
                                    bcachedresponserecieved = true;
                                }

                                // The first phase fills only the lower half of the bar. Example:
                                // ProgressStatus 80 shows 40 and "40%".
                                BackupProgress.ProgressBarValue = resParser.ProgressStatus/2;
                                BackupProgress.ProgressPercent = (resParser.ProgressStatus/2) + "%";
                                // The header chosen in this branch is replaced further down for
                                // OFFICE365Backup operations, where the temporary-progress header
                                // is set last.
                                if (resParser.ProgressStatus == 100)
                                {
                                    if ((strCurrBkpSetName.Trim().ToLower().EndsWith("[local]")) ||
                                            (strCurrBkpSetName.Trim().ToLower().EndsWith("[express]")))
                                    {
                                        BackupProgress.HeaderText = MKeys.MSG_SERVERBACKUPEXPRESSPROGRESS;
                                    }
                                    else
                                    {
                                        BackupProgress.HeaderText = LocalizationUtility.GetLocalizationString(AppMessages.MSG_SERVERBACKUPTEMPPROGRESS);
                                    }
                                }
                                else
                                {
                                    BackupProgress.HeaderText = LocalizationUtility.GetLocalizationString(AppMessages.MSG_SERVERBACKUPTEMPPROGRESS);
                                }
                            }
                            else if (response.OpType == GarviNix.TCP.OpType.IDDAD && response.Contents.Contains("IDOffice365Bkset"))
                            {
                                if (backupElapsed_Timer.Enabled == false && resParser != null && !string.IsNullOrEmpty(resParser.TotElapsedTime))
                                {

                                    string[] spliffer = resParser.TotElapsedTime.Split(new char[] { ':' });

                                    long diskImageMilliSecond = 0;


                                    diskImageMilliSecond += (
                                    Int64.Parse(spliffer[0]) * 3600 * 1000) +

                                    (Int64.Parse(spliffer[1]) * 60 * 1000) +

                                    (Int64.Parse(spliffer[2]) * 1000);

                                    string res = "";
                                    ObjUtil.ReadUserServerProfile(response.UserName, "DISKIMAGETIMEELAPSED", ref res);


                                    if (!string.IsNullOrEmpty(res))
                                    {
                                        string[] timespliffer = res.Split(new char[] { ':' });
                                        long totalHour = Int64.Parse(timespliffer[0]);
                                        long totalMinute = Int64.Parse(timespliffer[1]);
                                        long totalSecond = Int64.Parse(timespliffer[2]);

                                    }


                                    StartMillisecond = diskImageMilliSecond;
                                    backupElapsed_Timer.Start();
                                    backupElapsed_Stopwatch.Reset();
                                    backupElapsed_Stopwatch.Start();

                                }
                                if (response.IsCached)
                                {
                                    cachedresponse = response;
                                    bcachedresponserecieved = true;
                                }

                                // The header follows the backup set name's suffix, compared
                                // case-insensitively: [local] gives the local header, [express]
                                // the express header, anything else the online header.
                                if ((strCurrBkpSetName.Trim().ToLower().EndsWith("[local]")))
                                {
                                    BackupProgress.HeaderText = MKeys.MSG_SERVERBACKUPLOCALPROGRESS;
                                }
                                else if ((strCurrBkpSetName.Trim().ToLower().EndsWith("[express]")))
                                {
                                    BackupProgress.HeaderText = MKeys.MSG_SERVERBACKUPEXPRESSPROGRESS;
                                }
                                else
                                {
                                    BackupProgress.HeaderText = LocalizationUtility.GetLocalizationString(AppMessages.MSG_SERVERBACKUPONLINEPROGRESS);
                                }
                                // The pause button is made visible only in this second phase.
                                BackupProgress.IsPauseVisible = true;

                                // The second phase fills the upper half of the bar. Example:
                                // ProgressStatus 60 shows 50 + 30 = 80 and "80%"; a status of 100
                                // reaches 100.
                                BackupProgress.ProgressBarValue = 50 + resParser.ProgressStatus / 2;
                                BackupProgress.ProgressPercent = (50 + resParser.ProgressStatus / 2) + "%";
                            }
                                    
                            // Time left is updated here only when the parser returned one.
                            if (!string.IsNullOrEmpty(resParser.TotTimeLeft))
                            {
                                BackupProgress.EstimatedTimeLeft = resParser.TotTimeLeft;
                            }

                            // For first-phase operations the temporary-progress header is applied
                            // last, overriding the header chosen inside the branch above.
                            if (response.OpType == GarviNix.TCP.OpType.OFFICE365Backup)
                            {
                                BackupProgress.HeaderText = LocalizationUtility.GetLocalizationString(AppMessages.MSG_SERVERBACKUPTEMPPROGRESS);
                            }
                        }

                        // This assignment runs for every accepted response whatever its contents,
                        // so an empty TotTimeLeft clears the displayed estimate.
                        BackupProgress.EstimatedTimeLeft = resParser.TotTimeLeft;

                        try
                        {
                            // A conversion failure is ignored and leaves both counters as they
                            // were before this message.
                            BackupProgress.CompletedFiles = Convert.ToString(resParser.CompletedFiles);
                            BackupProgress.RemainingFiles = Convert.ToString(resParser.RemainingFiles);
                        }
                        catch { }

                        // ProgressPercentage must parse as an integer; otherwise the update ends
                        // in the empty catch. At 100, unless blocalbackup is set, the panel is
                        // forced to completion: one more completed item than parsed, none
                        // remaining, and a full bar.
                        if (int.Parse(resParser.ProgressPercentage) == 100 && !blocalbackup)
                        {
                            BackupProgress.CompletedFiles = Convert.ToString(resParser.CompletedFiles + 1);
                            BackupProgress.ProgressBarValue = 100;
                            BackupProgress.RemainingFiles = "0";
                            BackupProgress.ProgressPercent = "100%";
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Event functions
        /// <summary>
        /// Copies the current Office365SelectAllChecked value onto every mailbox row, so it
        /// unchecks all rows when the flag is false. It does nothing when the list is null.
        /// </summary>
        public void SetOffice365SelectAllTrue()
        {
            try
            {
                bool selectAll = this.Office365SelectAllChecked;
                if (this.Office365BackupMailBoxes != null)
                {
                    foreach (Office365MailBoxDetails row in this.Office365BackupMailBoxes)
                    {
                        row.Ischecked = selectAll;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Office365BackupViewModel.SetOffice365SelectAllTrue" + ex.ToString());
            }
        }

        /// <summary>
        /// Function to load existing backupset content into UI elements 
        /// </summary>
        /// <param name="sBkpSetName">backupset name with which backupset should be searched</param>
        public void LoadOffice365BkpSetContent(String sBkpSetName)
        {
            try
            {
                // Cleared first so that a failure partway through leaves the set marked absent;
                // the later check against the stored set list decides the final value.
                Office365BackupsetPresent = false;

                //Remove check for all mailboxes
                if (Office365BackupMailBoxes != null)
                {
                    // All rows are unchecked before the stored choice is applied, so rows checked
                    // under another mode do not carry over.
                    foreach (Office365MailBoxDetails row in Office365BackupMailBoxes)
                    {
                        row.Ischecked = false;
                    }
                }

                string strSelectAll = string.Empty;
                // Looks up the stored contents for this user and set name. The keys read below are
                // LocalPath, SelectAll and Databases.
                Hashtable htBkpContents = base.ObjUtil.GetSQLBackupsetContent(CurrentUserData.Username, sBkpSetName);
                if (htBkpContents.Count > 0)
                {

                    if (htBkpContents["LocalPath"] != null)
                    {
                        // A stored LocalPath overrides the path that the calling Configure*
                        // handler just read from the profile.
                        Office365TempPath = htBkpContents["LocalPath"].ToString();
                    }
                    if (htBkpContents["SelectAll"] != null)
                    {
                        strSelectAll = htBkpContents["SelectAll"].ToString();
                    }

                    // The stored value is trimmed and lower-cased before comparison, so it matches
                    // only if Constants.SELECTALLTRUE is itself lower case.
                    if (strSelectAll.Trim().ToLower().Equals(Constants.SELECTALLTRUE))
                    {
                        if (this.Office365BackupMailBoxes != null)
                        {
                            foreach (Office365MailBoxDetails row in this.Office365BackupMailBoxes)
                            {
                                row.Ischecked = true;
                            }
                        }
                        this.Office365SelectAllChecked = true;
                    }
                    else if (htBkpContents["Databases"] != null && htBkpContents["Databases"] is string[])
                    {
                        // Databases lists the saved mailbox names. Rows are matched by MailBoxName
                        // with a case-sensitive comparison; rows not listed stay unchecked, and
                        // saved names with no matching row are ignored.
                        string[] selDBs = htBkpContents["Databases"] as string[];
                        if (this.Office365BackupMailBoxes != null)
                        {

                            foreach (Office365MailBoxDetails row in this.Office365BackupMailBoxes)
                            {
                                if (new List<string>(selDBs).Contains(row.MailBoxName))
                                {
                                    row.Ischecked = true;
                                }
                            }
                        }
                    }
                }
                List<string> strBkpSetArr = new List<string>();

                // Reads the stored set names of the Office 365 type for this user. Presence
                // depends only on that list containing the exact name, not on the contents file
                // read above.
                int iBkpSet = Convert.ToInt32(BackupSetType.OFFICE365);
                base.ObjUtil.ReadXMLBackupset(CurrentUserData.Username, ref strBkpSetArr, iBkpSet);
                if (strBkpSetArr.Count > 0 && strBkpSetArr.Contains(sBkpSetName))
                {
                    Office365BackupsetPresent = true;
                }
                else
                {
                    Office365BackupsetPresent = false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Office365BackupViewModel.LoadOffice365BkpSetContent" + ex.Message);
            }
        }

        /// <summary>
        /// Function to delete the existing backup set
        /// </summary>
        /// <param name="o">object received from UI via binding</param>
        private void Office365DeleteBackupSetCommandExecute(object o)
        {
            string strBkpSetType = string.Empty;
            try
            {
                // Express takes precedence over Local when both flags are set, and online mode
                // adds no suffix. Example: local mode targets Constants.OFFICE365_BKPSET +
                // "[Local]". Save, schedule and load must build the name the same way.
                if (this.IsBrivedorExpressCloudBackup)
                {
                    strBkpSetType = "[Express]";
                }
                else if (this.LocalBackupOnly)
                {
                    strBkpSetType = "[Local]";
                }

                string strBkpSetName = string.Format("{0}{1}", Constants.OFFICE365_BKPSET, strBkpSetType);

                // Answering No leaves the set, the profile entries and the UI unchanged.
                if (!BriveDorMessageBoxForm.ShowYesNoDialog(Util.GetMsg(LocalizationUtility.GetLocalizedMessage(AppMessages.MSG_BKPSET_DELETE), strBkpSetName), PopupType.W, WindowType.Int))
                {
                    return;
                }

                bool blnRemoveBackupset = base.ObjUtil.RemoveBackupSet(strBkpSetName, BackupSetType.OFFICE365, CurrentUserData.Username);
                // The profile entries, the path, the row checks and the backup job are cleared
                // only when RemoveBackupSet reports success.
                if (blnRemoveBackupset)
                {
                    if (this.IsBrivedorExpressCloudBackup)
                    {
                        // Each mode clears only its own profile keys: express clears its drive and
                        // path, local clears its drive and path, and online clears its path.
                        base.ObjUtil.WriteUserProfile(this.ibLocalpath, string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "OFFICE365_EXPRESSDRIVE", string.Empty);
                        base.ObjUtil.WriteUserProfile(this.ibLocalpath, string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "OFFICE365_EXPRESSPATH", string.Empty);
                    }
                    else if (this.LocalBackupOnly)
                    {
                        base.ObjUtil.WriteUserProfile(this.ibLocalpath, string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "OFFICE365_LOCALDRIVE", string.Empty);
                        base.ObjUtil.WriteUserProfile(this.ibLocalpath, string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "OFFICE365_LOCALPATH", string.Empty);
                    }
                    else
                    {
                        base.ObjUtil.WriteUserProfile(this.ibLocalpath, string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "OFFICE365_ONLINEPATH", string.Empty);
                    }

                    Office365BackupsetPresent = false;
                    Office365TempPath = string.Empty;

                    //Remove check for all mailboxes
                    if (Office365BackupMailBoxes != null)
                    {
                        foreach (Office365MailBoxDetails row in Office365BackupMailBoxes)
                        {
                            row.Ischecked = false;
                        }
                    }

                    // The scheduled job is removed after the UI has been reset.
                    base.ObjUtil.RemoveBackupJob(strBkpSetName, BackupSetType.OFFICE365, CurrentUserData.Username);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Office365BackupViewModel.Office365DeleteBackupSetCommandExecute" + ex.ToString());
            }
        }

        /// <summary>
        /// Function called from UI on click of backup browse button 
        /// </summary>
        /// <param name="o">object received from UI via binding</param>
        private void Office365BackupBrowseCommandExecute(object o)
        {
            try
            {
                string sDirWindowTitle = LocalizationUtility.GetLocalizationString(AppMessages.MSG_SEL_LOCAL_DIR);
                // The command parameter is passed through as the owner control for the folder
                // dialog.
                GetSelectedPath(sDirWindowTitle, o);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Office365BackupViewModel:Office365BackupBrowseCommandExecute" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Function to directory browse options and set the directory path to property
        /// </summary>
        /// <param name="title">The title of the window</param>
        /// <param name="obj">The object on which the event was performed</param>
        public void GetSelectedPath(string title, object obj)
        {
            try
            {
                // The path is cleared before the dialog opens, so a cancelled dialog or an
                // exception leaves it empty.
                this.Office365TempPath = string.Empty;
                TreeViewWindow objVssDrvTreeVw = new TreeViewWindow(title, "", false, false, false, null, FolderSelectionType.DirSelect, false, null, FileSelectionType.All, true, "");
                // obj has to be a UserControl hosted in a window. Otherwise this line or the next
                // throws, the catch logs it, and the path stays empty.
                objVssDrvTreeVw.Owner = Window.GetWindow(obj as System.Windows.Controls.UserControl);
                objVssDrvTreeVw.Owner.IsEnabled = false;
                // ShowDialog returns a nullable bool, and a cancel gives false. Both an accepted
                // dialog and a selected tree item are required before the path is taken.
                if (objVssDrvTreeVw.ShowDialog().Value && objVssDrvTreeVw.CustomTree.SelectedTreeItem != null)
                {
                    string sSelectedPath = objVssDrvTreeVw.CustomTree.SelectedTreeItem.FullPath;
                    // A blank selected path is ignored, leaving Office365TempPath empty.
                    if (!string.IsNullOrWhiteSpace(sSelectedPath))
                    {
                        this.Office365TempPath = sSelectedPath;
                    }
                }
            }
            catch (Exception ex)
            {
                String exMessage = string.Concat("Location: ", this.GetType().Name, ".", MethodBase.GetCurrentMethod().Name, ". Error: ", ex.ToString());
                base.ObjUtil.Write_UITrace(exMessage);
            }
        }
        /// <summary>
        /// Function to execute on save backup set button click 
        /// 
        /// </summary>
        /// <param name="o">the object from the UI as part of binding</param>
        private void Office365SaveBackupsetCommandExecute(object o)
        {
            try
            {
                // Success is announced here; each failure case inside Office365SaveBackupSet
                // already shows its own message.
                if (this.Office365SaveBackupSet())
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage(AppMessages.MSG_BKPSET_SAVE_SUCCESS), PopupType.I, WindowType.Int);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Office365BackupViewModel.Office365SaveBackupsetCommandExecute" + ex.ToString());
            }
        }

        /// <summary>
        /// Function to execute schedule now/save and run button click 
        /// </summary>
        /// <param name="o">the object from the UI as part of binding</param>
        private void Office365ScheduleNowCommandExecute(object o)
        {
            try
            {
                // The save is not attempted at all while the service is stopped.
                if (Util.IsServiceStopped())
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage(AppMessages.MSG_SCHEDULE_FAILED_SS), PopupType.I, WindowType.Int);
                    return;
                }

                if (this.Office365SaveBackupSet())
                {
                    // The suffix is chosen exactly as in save and delete, so the scheduler opens
                    // for the set that was just written.
                    string sBkpSetName = Constants.OFFICE365_BKPSET;
                    if (this.IsBrivedorExpressCloudBackup)
                    {
                        sBkpSetName += "[Express]";
                    }
                    else if (this.LocalBackupOnly)
                    {
                        sBkpSetName += "[Local]";
                    }
                    ViewModelService.Instance.SetSchedulerVisibility(true, sBkpSetName);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in Office365BackupViewModel.Office365ScheduleNowCommandExecute" + ex.ToString());
            }
        }

        /// <summary>
        /// Function to save crietria set by user 
        /// </summary>
        /// <returns>Boolean result based on criteria setting status</returns>
        private bool Office365SaveBackupSet()
        {
            try
            {
                // Snapshots the currently checked rows. SelectedMailBox keeps this snapshot even
                // when validation fails below.
                this.SelectedMailBox = office365GetCheckedItems();
                // Checks run in this order: path present, drive ready, at least one mailbox, then
                // the credential files. The first failure shows a message and returns false before
                // the set XML is written.
                if (string.IsNullOrEmpty(this.Office365TempPath))
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage(AppMessages.MSG_SEL_OFFICE365), PopupType.I, WindowType.Int);
                    return false;
                }
                if (!Util.IsDriveReady(this.Office365TempPath))
                {
                    // A path starting with a backslash is reported in full. Any other path is
                    // reported by its first three characters as a drive root, e.g. "D:\Backups"
                    // gives "D:\". A path shorter than three characters throws and ends in the
                    // logging catch.
                    if (this.Office365TempPath.Trim().StartsWith(@"\"))
                    {
                        BriveDorMessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage(AppMessages.DISKIMG_SEL_DRIVE_NOT_READY), this.Office365TempPath.Trim()), PopupType.I, WindowType.Int);
                    }
                    else
                    {
                        BriveDorMessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage(AppMessages.DISKIMG_SEL_DRIVE_NOT_READY), this.Office365TempPath.Substring(0, 3)), PopupType.I, WindowType.Int);
                    }
                    return false;
                }
                if (SelectedMailBox.Count <= 0)
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage(AppMessages.MSG_OFFICE365_SEL_DB), PopupType.I, WindowType.Int);
                    return false;
                }
                List<String> selectedMailboxes = new List<String>();

                // Null entries are skipped, so the saved mailbox list can be shorter than the
                // selection count.
                foreach (Office365MailBoxDetails dbDetails in SelectedMailBox)
                {
                    if(dbDetails != null)
                    {
                        selectedMailboxes.Add(dbDetails.MailBoxName);
                    }
                   
                }
               
                // The saved SelectAll value follows the select-all flag, not whether every row
                // happens to be checked.
                string sMBInclStatus = Office365SelectAllChecked ? Constants.SELECTALLTRUE : Constants.SELECTALLFALSE;
                string sBkpSetName = Constants.OFFICE365_BKPSET;
               
                // The profile entries are written before the credential check and the XML write,
                // so a later failure still leaves the new path and drive in the profile.
                if (this.IsBrivedorExpressCloudBackup)
                {
                    sBkpSetName += "[Express]";
                    // encryptedBackupLocation is empty unless ConfigureEncryptedBackupLocation ran
                    // after express mode was selected.
                    base.ObjUtil.WriteUserProfile(this.ibLocalpath, string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "OFFICE365_EXPRESSDRIVE", this.encryptedBackupLocation);
                    base.ObjUtil.WriteUserProfile(this.ibLocalpath, string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "OFFICE365_EXPRESSPATH", this.Office365TempPath.Trim());
                }
                else if (this.LocalBackupOnly)
                {
                    sBkpSetName += "[Local]";
                    // Local mode also sets Office365LocalEnc to "1" in the common profile file
                    // under the app data path.
                    base.ObjUtil.WriteUserProfile(Util.GetAppDataPath() + "IBCOMMON\\", IBWINIDRIVEINI,
                   ELMERAIDRIVE, "Office365LocalEnc", "1");
                    base.ObjUtil.WriteUserProfile(this.ibLocalpath, string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "OFFICE365_LOCALDRIVE", this.encryptedBackupLocation);
                    base.ObjUtil.WriteUserProfile(this.ibLocalpath, string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "OFFICE365_LOCALPATH", this.Office365TempPath.Trim());
                }
                else
                {
                    base.ObjUtil.WriteUserProfile(this.ibLocalpath, string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI), ELMERAIDRIVE, "OFFICE365_ONLINEPATH", this.Office365TempPath.Trim());
                }
                try
                {
                    // If a read throws, the property keeps its value from an earlier call. Because
                    // of the "tenant=" prefix, Office365Pswd is never empty once tenant.txt has
                    // been read, even if the file is empty.
                    Office365UserName = File.ReadAllText(CurrentUserData.AppPath + "IBCOMMON\\user.txt");
                    Office365Pswd = "tenant=" + File.ReadAllText(CurrentUserData.AppPath + "IBCOMMON\\tenant.txt");
                }catch { }
                if (string.IsNullOrEmpty(Office365UserName) || string.IsNullOrEmpty(Office365Pswd))
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString(AppMessages.MSG_POPUP_OFFICE365_BACKUP_GET_TOKEN), PopupType.I, WindowType.Int);
                    return false;
                }
                
                // The set is marked present as soon as the XML write succeeds. If writing the
                // contents file then fails, the method returns false with the set still marked
                // present.
                bool blnWrtBkpSetXML = base.ObjUtil.WriteBackupSetXML(sBkpSetName, CurrentUserData.Username, BackupSetType.OFFICE365);
                if (blnWrtBkpSetXML)
                {
                    this.Office365BackupsetPresent = true;
                    // Builds CRLF-separated lines: an empty Server=, Username=, Password= holding
                    // the encrypted value, LocalPath=, SelectAll=, then one mailbox name per line.
                    // Example: two mailboxes A and B end with "SelectAll=…\r\nA\r\nB".
                    string sData = string.Format("Server={0}", string.Empty);
                    sData = string.Format("{0}\r\n{1}", sData, "Username=" + Office365UserName);
                    sData = string.Format("{0}\r\n{1}", sData, "Password=" + Util.EncryptPwd(Office365Pswd));
                    sData = string.Format("{0}\r\n{1}", sData, "LocalPath=" + Office365TempPath);
                    sData = string.Format("{0}\r\n{1}", sData, "SelectAll=" + sMBInclStatus);
                    sData = string.Format("{0}\r\n{1}", sData, String.Join(Environment.NewLine, selectedMailboxes.ToArray()));
                    string sFileName = base.ObjUtil.GetBackupsetFilename(sBkpSetName, CurrentUserData.Username, false);                   
                    // The file is written as UTF-16 under the app data path in IBCOMMON\<user>\,
                    // named from the set's file name plus "_bkpdata.txt".
                    bool blnsaveContents = base.ObjUtil.WriteFile(string.Format(@"{0}\{1}\{2}\", Util.GetAppDataPath(), "IBCOMMON", CurrentUserData.Username), sFileName + "_bkpdata.txt", sData, Encoding.Unicode);
                    if (!blnsaveContents)
                    {
                        BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage(AppMessages.MSG_SQL_ERR_BKSET), PopupType.I, WindowType.Int);
                        return false;
                    }
                   
                }
                else
                {
                    BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage(AppMessages.MSG_SQL_ERR_BKSETXML), PopupType.I, WindowType.Int);
                    return false;
                }
            }
            catch (Exception ex)
            {
                base.ObjUtil.Write_UITrace("Error in Office365BackupViewModel.Office365SaveBackupSet" + ex.ToString());
                return false;
            }

            return true;
        }


        /// <summary>
        /// Function called to get all the item checked in the treeview
        /// </summary>
        /// <returns>Observable collection with selected items</returns>
        private ObservableCollection<Office365MailBoxDetails> office365GetCheckedItems()
        {
            // Returns the same row objects, not copies, in list order. It returns an empty
            // collection when the list is null, and the rows gathered so far if an exception is
            // logged.
            ObservableCollection<Office365MailBoxDetails> source = new ObservableCollection<Office365MailBoxDetails>();

            try
            {
                if (this.Office365BackupMailBoxes != null)
                {
                    foreach (Office365MailBoxDetails row in this.Office365BackupMailBoxes)
                    {
                        if (row.Ischecked)
                        {
                            source.Add(row);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                base.ObjUtil.Write_UITrace("Error in Office365BackupViewModel.office365GetCheckedItems" + ex.ToString());
            }

            return source;
        }
        
        /// <summary>
        /// Function that execute when user selects Online mode
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The event object</param>
        public void ConfigureOnlineBackupControls(object sender, EventArgs e)
        {
            try
            {
                // The sender must be the selection view model. Otherwise _currentObj is null, the
                // next property set throws and is logged, and OnlineLocalCloudDriveSelectionVM has
                // already become null.
                OnlineLocalCloudDriveSelectionViewModel _currentObj = sender as OnlineLocalCloudDriveSelectionViewModel;
                this.OnlineLocalCloudDriveSelectionVM = _currentObj;
                // Clears the local and express flags on the selection view model, so only the
                // online choice remains set there.
                _currentObj.IsLocalCloudBackup = false;
                _currentObj.IsBrivedorExpressCloudBackup = false;

                this.LocalBackupOnly = false;
                this.IsBrivedorExpressCloudBackup = false;
                String sSelSourceTttlLabel = string.Empty;
                // The saved online path is shown first, but LoadOffice365BkpSetContent replaces it
                // when the stored set has a LocalPath.
                base.ObjUtil.ReadUserProfile(Util.GetLocalPath(), string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI),
                    ELMERAIDRIVE, "OFFICE365_ONLINEPATH", ref sSelSourceTttlLabel);
                    Office365BackupTempPathLabel = LocalizationUtility.GetLocalizationString(AppMessages.LBL_OFFICE365_ONLINE_BKP_PATH);
                    Office365TempPath = sSelSourceTttlLabel;
                // The online set name carries no suffix, matching how save and delete build it.
                this.LoadOffice365BkpSetContent(Constants.OFFICE365_BKPSET);
            }
            catch (Exception ex)
            {
                base.ObjUtil.Write_UITrace("Error in Office365BackupViewModel.ConfigureOnlineBackupControls : " + ex.Message);
            }
        }

        /// <summary>
        /// Function that execute when user selects BriveDorExpress
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The event object</param>
        public void ConfigureBrivedorExpressBackupControls(object sender, EventArgs e)
        {
            string sSelLocalTempPathGrid = string.Empty;
            try
            {
                OnlineLocalCloudDriveSelectionViewModel _currentObj = sender as OnlineLocalCloudDriveSelectionViewModel;
                this.OnlineLocalCloudDriveSelectionVM = _currentObj;
                _currentObj.IsLocalCloudBackup = false;
                _currentObj.IsOnlineCloudBackup = false;

                this.IsBrivedorExpressCloudBackup = true;
                this.LocalBackupOnly = false;

                String sLocalTempPath = string.Empty;
                String sVaultedBackupLocation = string.Empty;

                // The express path comes from OFFICE365_EXPRESSPATH. The drive falls back to
                // PortableDrive in the profile file under GlobalOp.sAppPath when no express drive
                // was saved.
                base.ObjUtil.ReadUserProfile(Util.GetLocalPath(), string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI),
                    ELMERAIDRIVE, "OFFICE365_EXPRESSPATH", ref sLocalTempPath);
                this.Office365TempPath = sLocalTempPath;

                base.ObjUtil.ReadUserProfile(Util.GetLocalPath(), string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI),
                    ELMERAIDRIVE, "OFFICE365_EXPRESSDRIVE", ref sVaultedBackupLocation);
                if (string.IsNullOrEmpty(sVaultedBackupLocation))
                {
                    ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref sVaultedBackupLocation);
                }
                // This updates the selection view model only; encryptedBackupLocation changes when
                // ConfigureEncryptedBackupLocation runs.
                _currentObj.ExpressBackupDestination = sVaultedBackupLocation;
                Office365BackupTempPathLabel = LocalizationUtility.GetLocalizationString(AppMessages.LBL_OFFICE365_ONLINE_BKP_PATH);
                this.LoadOffice365BkpSetContent(string.Format("{0}{1}", Constants.OFFICE365_BKPSET, "[Express]"));
            }
            catch (Exception ex)
            {
                base.ObjUtil.Write_UITrace("Error in Office365BackupViewModel.ConfigureLocalBackupControls. Reason : " + ex.ToString());
                if (!string.IsNullOrEmpty(sSelLocalTempPathGrid))
                {
                    sSelLocalTempPathGrid = sSelLocalTempPathGrid[0].ToString();
                    Office365TempPath = sSelLocalTempPathGrid + @":\";
                }
            }
        }

        /// <summary>
        /// Function that execute when user selects the local drive
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The event object</param>
        internal void ConfigureLocalCloudDriveBackupControls(object sender, EventArgs e)
        {
            try
            {
                OnlineLocalCloudDriveSelectionViewModel _currentObj = sender as OnlineLocalCloudDriveSelectionViewModel;
                this.OnlineLocalCloudDriveSelectionVM = _currentObj;
                _currentObj.IsBrivedorExpressCloudBackup = false;
                _currentObj.IsOnlineCloudBackup = false;

                // Local-only mode makes Instance_MessageReceived pass isOnlineOrExpress false and
                // makes save and delete use the [Local] keys.
                this.LocalBackupOnly = true;
                this.IsBrivedorExpressCloudBackup = false;
                String sLocalTempPath = string.Empty;
                var sVaultedBackupLocation = string.Empty;

                base.ObjUtil.ReadUserProfile(Util.GetLocalPath(), string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI),
                    ELMERAIDRIVE, "OFFICE365_LOCALPATH", ref sLocalTempPath);
                this.Office365TempPath = sLocalTempPath;
                // The drive falls back in order: OFFICE365_LOCALDRIVE, then LocalPortableDrive,
                // then PortableDrive. The first non-empty value wins.
                base.ObjUtil.ReadUserProfile(Util.GetLocalPath(), string.Format("\\{0}\\{1}", IBCOMMON, IBWINIDRIVEINI),
                    ELMERAIDRIVE, "OFFICE365_LOCALDRIVE", ref sVaultedBackupLocation);
                if (string.IsNullOrEmpty(sVaultedBackupLocation))
                {
                    ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", ref  sVaultedBackupLocation);
                    if (string.IsNullOrEmpty(sVaultedBackupLocation))
                    {
                        ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref sVaultedBackupLocation);
                    }
                }
                _currentObj.LocalBackupDestination = sVaultedBackupLocation;
                Office365BackupTempPathLabel = LocalizationUtility.GetLocalizationString(AppMessages.LBL_OFFICE365_ONLINE_BKP_PATH);

                // Loads the [Local] set so its stored mailbox checks and LocalPath replace what
                // the previous mode showed.
                this.LoadOffice365BkpSetContent(string.Format("{0}{1}", Constants.OFFICE365_BKPSET, "[Local]"));
            }
            catch (Exception ex)
            {
                base.ObjUtil.Write_UITrace("Error in Office365BackupViewModel.ConfigureLocalCloudDriveBackupControls. Reason : " + ex.ToString());
            }
        }


        /// <summary>
        /// Function that stores the backup destination of the selected local or express mode
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The event object</param>
        internal void ConfigureEncryptedBackupLocation(object sender, EventArgs e)
        {
            try
            {
                OnlineLocalCloudDriveSelectionViewModel _currentObj = sender as OnlineLocalCloudDriveSelectionViewModel;
                // Reads LocalBackupOnly, so this has to run after the mode handler has set that
                // flag. Any mode that is not local, online included, takes
                // ExpressBackupDestination, and a null sender stores null.
                if (this.LocalBackupOnly == true)
                {
                    this.encryptedBackupLocation = _currentObj?.LocalBackupDestination;
                }
                else
                {
                    this.encryptedBackupLocation = _currentObj?.ExpressBackupDestination;
                }
            }
            catch (Exception ex)
            {
                base.ObjUtil.Write_UITrace("Exception inside Office365BackupViewModel.ConfigureEncryptedBackupLocation" + ex.ToString());
            }
        }

        /// <summary>
        /// Update selectAll when all checkbox is checked or unchecked through UI
        /// </summary>
        internal void UpdateSelection()
        {
            try
            {
                // Counts the checked rows and sets select-all only when every row is checked. An
                // empty list gives 0 == 0 and sets it to true; a null list leaves the flag
                // unchanged.
                int selectAllCount = 0;
                if (this.Office365BackupMailBoxes != null)
                {
                    foreach (Office365MailBoxDetails row in this.Office365BackupMailBoxes)
                    {
                        if (row.Ischecked)
                        {
                            selectAllCount++;
                        }

                    }
                    if (selectAllCount == this.Office365BackupMailBoxes.Count)
                    {
                        this.Office365SelectAllChecked = true;
                    }
                    else
                    {
                        this.Office365SelectAllChecked = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Exception inside Office365BackupViewModel.UpdateSelection" + ex.ToString());
            }
        }
        #endregion
    }
}
