/*
 * Turns backup and restore progress messages from the service into bindable properties for a
 * scheduled-job progress window. Messages come in from process-wide TCP singletons to
 * Instance_BackupProgressResponseReceived. That handler splits "optype::payload" and parses the
 * payload into AttributeDetails. It then sets visibility, title and bar through
 * SetConstrolsVisibility, SetTitleForBackups, UpdateProgressBar or Dummy50Progress. Two one-second
 * timers share the class: one redraws the elapsed clock as StartMillisecond plus a stopwatch, and
 * the other cycles a placeholder bar while no real percentage is shown. Pause, stop and slider
 * commands write profile settings, termination files and TCP pause commands. CloseAppEvent is
 * raised whenever the window should go away.
 */
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Localization;
using GarviNix.TCP;
using GarviNix.Utility;
using LorsaRel.ViewModels.TCP;
using LorsaRel.ViewModels.Utility;
using IDUserControlLib.ViewModels.BaseViewModels;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.MessageBoxServices;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls.Primitives;
using WinForm = System.Windows.Forms;
using AppResourceDictionary = GarviNix.AppResource.ResourceDictionary;

namespace LorsaRel.View_Models
{
    /// <summary>
    /// Setters in this class are reached from commands, from the timers' thread-pool threads and
    /// from TCP event handlers, so one property can be written by several threads. Most setters
    /// skip the change notification when the value is unchanged.
    /// </summary>
    public class ShowProgressViewModel : BaseViewModel
    {
      #region Global Variables
        /// <summary>
        /// Holds the distinct user names seen in progress messages and is filled only by the
        /// progress handler. While it holds exactly one entry, that name becomes displayusername.
        /// </summary>
        List<string> UserList = new List<string>();
        /// <summary>
        /// Ticks every second to redraw ElapsedTime. Its Enabled flag is also the "clock already
        /// running" test before each start in Dummy50Progress and UpdateProgressBar. Stopping it
        /// lets the next progress message start the clock again.
        /// </summary>
        private System.Timers.Timer backupElapsed_Timer;
        /// <summary>
        /// Counts time since the clock was last started in this window. Pause stops it and resume
        /// starts it again without a reset, so paused time is left out. The shown time is
        /// StartMillisecond plus its ElapsedMilliseconds.
        /// </summary>
        public System.Diagnostics.Stopwatch backupElapsed_Stopwatch;
        /// <summary>
        /// Milliseconds already elapsed when the clock was started. It comes from the service's
        /// fTotelapse and, in some paths, the saved local-phase time. It is replaced only when the
        /// clock starts, and ResetTimer does not touch it.
        /// </summary>
        private long StartMillisecond;
        /// <summary>
        /// sUserName holds the user name read from the profile, untrimmed. The progress handler
        /// compares message user names with it, and UpdateProgressBar falls back to it.
        /// displayusername is the single user seen so far.
        /// </summary>
        string sUserName = string.Empty, displayusername = "";
        /// <summary>
        /// The two termination file names come from resources in the constructor, and
        /// StopProgressCommandExecute writes "3" into one of them. The GUI exe name goes to
        /// Util.IsExeRunning when the handler decides whether to record a user.
        /// </summary>
        string SCH_TERM_FILE = string.Empty, SCH_RESTORE_TERM_FILE = string.Empty, BRIVEDOR_GUI_EXE_NAME = "";
        public static string strData = "";
        /// <summary>
        /// Numeric op type of the most recent progress message. It outlives that message:
        /// SendTcpMessage and one test in UpdateProgressBar read it later, so a pause sent after a
        /// restore message uses the restore's type.
        /// </summary>
        int optype;
        /// <summary>
        /// Set by the close and server-stopped handlers and never cleared in this class. Once it is
        /// true, every later progress message only closes the window and stops the placeholder
        /// timer.
        /// </summary>
        bool ServiceStopped;
        /// <summary>
        /// Static, so every instance shares this placeholder counter. Timer_BkpProgress_Elapsed
        /// counts it from 1 to 100, and real progress in UpdateProgressBar resets it to 0.
        /// </summary>
        private static double BACKUP_DUMMY_PROGRESS = 0;
        /// <summary>
        /// Placeholder-bar timer. SetResetBkpProgressctl(false) enables it. Real progress,
        /// Dummy50Progress and the service-close handlers disable it.
        /// </summary>
        private System.Timers.Timer timer_BkpProgress;
        bool bCallfromThread;
        /// <summary>
        /// True only while the latest transfer message had optype 5; any other transfer optype
        /// clears it.
        /// </summary>
        bool IsLocalScheduleBackup = false;
        /// <summary>
        /// Holds SynchronizationContext.Current from whichever thread last ran Dummy50Progress or
        /// UpdateProgressBar.
        /// </summary>
        SynchronizationContext uiContext = null;
        /// <summary>
        /// PauseCommandExecute toggles this pause flag, and SetRestPauseStatus sets it from the
        /// service. It blocks clock starts while paused and picks the tooltip on a language change.
        /// IsBackupPaused mirrors it for binding and for the title text.
        /// </summary>
        public bool bPauseBkp = false;
        /// <summary>
        /// Raised after a null check in these cases: completion, a "stop" or end-of-job message,
        /// cancel, a confirmed stop, and loss of the service or connection. The view model closes
        /// nothing itself.
        /// </summary>
        public event CloseApp CloseAppEvent;

        public delegate void CloseApp();

        #endregion

      
        #region Properties
        /// <summary>
        /// The constructor creates all eight commands with a CanExecute that always returns true,
        /// so the view model never disables the buttons.
        /// </summary>
        public RelayCommand StopProgressCommand { get; set; }
        public RelayCommand CancelCommand { get; set; }
        public RelayCommand PauseCommand { get; private set; }
        public RelayCommand HelpCommand { get; private set; }
        public RelayCommand AutoPauseCommand { get; private set; }
        /// <summary>
        /// The three slider commands each end by writing SliderBandwidthValue to one profile key,
        /// chosen by AUTOPAUSECHECK. They differ only in what else they refresh.
        /// </summary>
        public RelayCommand SliderValueChangedCommand { get; private set; }
        public RelayCommand DragDeltaCommand { get; private set; }
        public RelayCommand SliderScrollCommand { get; private set; }

        string userName, formattedUsername;
        /// <summary>
        /// FilePath doubles as the status line. SetLablebox writes messages into it, and
        /// SetConstrolsVisibility and CheckFilepath compare it with the exact English text
        /// "Preparing file list...".
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            set
            {
                if (filePath != value)
                {
                    filePath = value;
                    RaisePropertyChanged("FilePath");
                }
            }
        }
        string filePath;
        public string AutoPauseTooltip
        {
            get { return autoPauseTooltip; }
            set
            {
                if (autoPauseTooltip != value)
                {
                    autoPauseTooltip = value;
                    RaisePropertyChanged("AutoPauseTooltip");
                }
            }
        }
        string autoPauseTooltip;
        public string HelpTooltip
        {
            get { return helpTooltip; }
            set
            {
                if (helpTooltip != value)
                {
                    helpTooltip = value;
                    RaisePropertyChanged("HelpTooltip");
                }
            }
        }
        string helpTooltip;
        /// <summary>
        /// Writing this public field directly skips the change notification; only the property
        /// raises it.
        /// </summary>
        public string progressQuota;
        public string ProgressQuota
        {
            get { return progressQuota; }
            set
            {
                if (progressQuota != value)
                {
                    progressQuota = value;
                    RaisePropertyChanged("ProgressQuota");
                }
            }
        }
        /// <summary>
        /// The inequality test uses the untrimmed value. Assigning " bob " after "bob" stores "bob"
        /// again and still raises a change.
        /// </summary>
        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                if (userName != value)
                {
                    userName = value == null ? value : value.Trim();
                    RaisePropertyChanged("UserName");
                }
            }
        }

        /// <summary>
        /// Set by GetFormattedUserName. It is true when the shown name was shortened, so the full
        /// name can be offered as a tooltip.
        /// </summary>
        bool ishowTooltip;
        public bool IshowTooltip
        {
            get { return ishowTooltip; }
            set
            {
                if (ishowTooltip != value)
                {
                    ishowTooltip = value;
                    RaisePropertyChanged("IshowTooltip");
                }
            }
        }

        /// <summary>
        /// limit characters to fisrt 7 digits and last 7 digits
        /// </summary>
        /// <param name="uname"></param>
        /// <returns></returns>
        private string GetFormattedUserName(string uname)
        {
            // Names over 20 characters keep their first and last seven: the 21-character
            // "abcdefghijklmnopqrstu" becomes "abcdefg...opqrstu". Names of 20 or fewer
            // characters, empty or null come back as given. IshowTooltip is set as a side effect.
            try
            {               
                string unametrunc = uname;
                if (!string.IsNullOrEmpty(uname) && uname.Length > 20)
                {
                    string fusernamefilter = uname.Substring(0, 7);
                    string lusernamefilter = uname.Substring(uname.Length - 7);

                    unametrunc = fusernamefilter + "..." + lusernamefilter;
                    IshowTooltip = true;
                    return unametrunc;
                }
                else
                {
                    unametrunc = uname;
                    IshowTooltip = false;
                    return unametrunc;
                }
                
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Exception occured while parsing username in GetTrayUserName");
                return string.Empty;
            }
        }

        /// <summary>
        /// Unlike the other properties, this one raises a change on every assignment, even when the
        /// value is the same.
        /// </summary>
        public string FormattedUsername
        {
            get
            {
                return formattedUsername;
            }
            set
            {
                formattedUsername = value == null ? value : value.Trim();
                RaisePropertyChanged("FormattedUsername");
            }
        }

        /// <summary>
        /// Window title. Pausing swaps localized words inside it. SetResetBkpProgressctl,
        /// SetStopButtonToolTip and StopProgressCommandExecute search it for the localized restore
        /// word.
        /// </summary>
        public string BackupRestoreBkp
        {
            get { return backupRestoreBkp; }
            set
            {
                if (backupRestoreBkp != value)
                {
                    backupRestoreBkp = value;
                    RaisePropertyChanged("BackupRestoreBkp");
                }
            }
        }
        string backupRestoreBkp;
        public string ProgressPercentage
        {
            get { return progressPercentage; }
            set
            {
                // The check compares the incoming text with the stored text, which may be capped.
                // Assigning "120%" twice raises both times, because "100%" is what is stored.
                if (progressPercentage == value)
                {
                    return;
                }
                int nVal = 0;
                // Numeric values are capped at 100, so "120%" shows as "100%". Negatives are not
                // raised and non-numbers pass through. A null value throws at Replace.
                if (int.TryParse(value.Replace("%", "").Trim(), out nVal))
                {
                    // Only whole numbers are reformatted. "37 %" becomes "37%", while "45.5%"
                    // fails int.TryParse and is stored unchanged.
                    progressPercentage = (Math.Min(nVal, 100)).ToString() + "%";
                }
                else
                {
                    progressPercentage = value;
                }
                RaisePropertyChanged("ProgressPercentage");
            }
        }
        string progressPercentage;

        /// <summary>
        /// Bound bar value, normally 0 to 100. Completion sets NaN, and the placeholder timer
        /// writes whole numbers from 1 to 100.
        /// </summary>
        double progressValue;
        public double ProgressValue
        {
            get { return progressValue; }
            set
            {
                if (progressValue == value)
                {
                    return;
                }
                progressValue = value;
                RaisePropertyChanged("ProgressValue");
            }
        }

        /// <summary>
        /// Bandwidth limit as a whole percentage. Setting it also overwrites BandwidthPercentValue
        /// with the bare number.
        /// </summary>
        int sliderBandwidthValue;
        public int SliderBandwidthValue
        {
            get { return sliderBandwidthValue; }
            set
            {
                if (sliderBandwidthValue == value)
                {
                    return;
                }
                sliderBandwidthValue = value;
                // Shows the number without "%"; callers that want the sign set
                // BandwidthPercentValue after this.
                BandwidthPercentValue = value.ToString();
                RaisePropertyChanged("SliderBandwidthValue");
            }
        }

        /// <summary>
        /// Text beside the slider. Whether it ends in "%" depends on which writer ran last, because
        /// SliderBandwidthValue writes it without the sign.
        /// </summary>
        string bandwidthPercentValue;
        public string BandwidthPercentValue
        {
            get { return bandwidthPercentValue; }
            set
            {
                if (bandwidthPercentValue == value)
                {
                    return;
                }
                bandwidthPercentValue = value;
                RaisePropertyChanged("BandwidthPercentValue");
            }
        }

        /// <summary>
        /// Written once a second from the clock timer's thread and on each file message by
        /// UpdateProgressBar, both with the same h:mm:ss formula.
        /// </summary>
        string elapsedTime;
        public string ElapsedTime
        {
            get { return elapsedTime; }
            set
            {
                if (elapsedTime == value)
                {
                    return;
                }
                elapsedTime = value;
                RaisePropertyChanged("ElapsedTime");
            }
        }
        /// <summary>
        /// Holds the service's fTotleft text unchanged, or the localized "calculating" text for
        /// system state jobs.
        /// </summary>
        string estimatedTimeLeft;
        public string EstimatedTimeLeft
        {
            get { return estimatedTimeLeft; }
            set
            {
                if (estimatedTimeLeft == value)
                {
                    return;
                }
                estimatedTimeLeft = value;
                RaisePropertyChanged("EstimatedTimeLeft");
            }
        }

        /// <summary>
        /// Completed-count text built in UpdateProgressBar, such as "12 (3 MB)"; completion clears
        /// it.
        /// </summary>
        string completedFiles;
        public string CompletedFiles
        {
            get { return completedFiles; }
            set
            {
                if (completedFiles == value)
                {
                    return;
                }
                completedFiles = value;
                RaisePropertyChanged("CompletedFiles");
            }
        }

        string remainingFiles;
        public string RemainingFiles
        {
            get { return remainingFiles; }
            set
            {
                if (remainingFiles == value)
                {
                    return;
                }
                remainingFiles = value;
                RaisePropertyChanged("RemainingFiles");
            }
        }

        string backupsetName = string.Empty;
        public string BackupsetName
        {
            get { return backupsetName; }
            set
            {
                if (backupsetName == value)
                {
                    return;
                }
                backupsetName = value;
                RaisePropertyChanged("BackupsetName");
            }
        }

        string fullbackupsetName = string.Empty;
        public string FullBackupsetName
        {
            get { return fullbackupsetName; }
            set
            {
                if (fullbackupsetName == value)
                {
                    return;
                }
                fullbackupsetName = value;
                RaisePropertyChanged("FullBackupsetName");
            }
        }

        string _fileInProgress = string.Empty;
        public string FileInProgress
        {
            get { return _fileInProgress; }
            set
            {
                if (_fileInProgress == value)
                {
                    return;
                }
                _fileInProgress = value;
                RaisePropertyChanged("FileInProgress");
            }
        }

        string btnName = string.Empty;
        public string BtnName
        {
            get { return btnName; }
            set
            {
                if (btnName != value)
                {
                    btnName = value;
                    RaisePropertyChanged("BtnName");
                }
            }
        }


        /// <summary>
        /// Holds the pause text while running and the resume text while paused. SetRestPauseStatus
        /// and Instance_LanguageChanged set it from bPauseBkp; PauseCommandExecute does not change
        /// it.
        /// </summary>
        string setPauseRestoreBtnTooltip = string.Empty;
        public string SetPauseRestoreBtnTooltip
        {
            get { return setPauseRestoreBtnTooltip; }
            set
            {
                if (setPauseRestoreBtnTooltip != value)
                {
                    setPauseRestoreBtnTooltip = value;
                    RaisePropertyChanged("SetPauseRestoreBtnTooltip");
                }
            }
        }


        /// <summary>
        /// SetStopButtonToolTip fills this with the stop text for either a backup or a restore.
        /// </summary>
        string stopBtnTooltip = string.Empty;
        public string StopBtnTooltip
        {
            get { return stopBtnTooltip; }
            set
            {
                if (stopBtnTooltip == value)
                {
                    return;
                }
                stopBtnTooltip = value;
                RaisePropertyChanged("StopBtnTooltip");
            }
        }

        /// <summary>
        /// Chooses the paused or in-progress wording in SetBackupProgressTitle and
        /// FormatBackupProgressTitle, so it must be set before the title is rebuilt.
        /// </summary>
        bool isBackupPaused = false;
        public bool IsBackupPaused
        {
            get { return isBackupPaused; }
            set
            {
                if (isBackupPaused == value)
                {
                    return;
                }
                isBackupPaused = value;
                RaisePropertyChanged("IsBackupPaused");
            }
        }

        /// <summary>
        /// The visibility flags below are plain bools for the view. SetResetBkpProgressctl sets
        /// most of them as a group, and later steps for the same message may override single flags.
        /// </summary>
        bool bandWidthUsageVisibility;
        public bool BandWidthUsageVisibility
        {
            get { return bandWidthUsageVisibility; }
            set
            {
                if (bandWidthUsageVisibility == value)
                {
                    return;
                }
                bandWidthUsageVisibility = value;
                RaisePropertyChanged("BandWidthUsageVisibility");
            }
        }

        bool timeElapsedVisibility;
        public bool TimeElapsedVisibility
        {
            get { return timeElapsedVisibility; }
            set
            {
                if (timeElapsedVisibility == value)
                {
                    return;
                }
                timeElapsedVisibility = value;
                RaisePropertyChanged("TimeElapsedVisibility");
            }
        }

        bool remainingFileVisibility;
        public bool RemainingFileVisibility
        {
            get { return remainingFileVisibility; }
            set
            {
                if (remainingFileVisibility == value)
                {
                    return;
                }
                remainingFileVisibility = value;
                RaisePropertyChanged("RemainingFileVisibility");
            }
        }

        bool estimatedTimeVisibility;
        public bool EstimatedTimeVisibility
        {
            get { return estimatedTimeVisibility; }
            set
            {
                if (estimatedTimeVisibility == value)
                {
                    return;
                }
                estimatedTimeVisibility = value;
                RaisePropertyChanged("EstimatedTimeVisibility");
            }
        }

        bool completedFileVisibility;
        public bool CompletedFileVisibility
        {
            get { return completedFileVisibility; }
            set
            {
                if (completedFileVisibility == value)
                {
                    return;
                }
                completedFileVisibility = value;
                RaisePropertyChanged("CompletedFileVisibility");
            }
        }

        /// <summary>
        /// Several steps of one message write this, so the last writer wins.
        /// SetConstrolsVisibility, SetResetBkpProgressctl, Dummy50Progress and the image branch of
        /// the progress handler all set it.
        /// </summary>
        bool pauseResumeBtnVisibility;
        public bool PauseResumeBtnVisibility
        {
            get { return pauseResumeBtnVisibility; }
            set
            {
                if (pauseResumeBtnVisibility != value)
                {
                    pauseResumeBtnVisibility = value;
                    RaisePropertyChanged("PauseResumeBtnVisibility");
                }
            }
        }

        /// <summary>
        /// check the file path is empty or not while preparing file list
        /// </summary>
        void CheckFilepath()
        {
            try
            {
                // This only hides the button and never shows it again. Any other text leaves the
                // flag as it is.
                if (!string.IsNullOrEmpty(FilePath) && FilePath.Equals("Preparing file list..."))
                {
                    PauseResumeBtnVisibility = false;
                }
            }
            catch(Exception ex)
            {
                ObjUtil.Write_Trace("Error in CheckFilepath: " + ex.Message);
            }
        }

        bool isProgressPercentageVisible;
        public bool IsProgressPercentageVisible
        {
            get { return isProgressPercentageVisible; }
            set
            {
                if (isProgressPercentageVisible == value)
                {
                    return;
                }
                isProgressPercentageVisible = value;
                RaisePropertyChanged("IsProgressPercentageVisible");
            }
        }

        bool filePathVisibility;
        public bool FilePathVisibility
        {
            get { return filePathVisibility; }
            set
            {
                if (filePathVisibility == value)
                {
                    return;
                }
                filePathVisibility = value;
                RaisePropertyChanged("FilePathVisibility");
            }
        }

        bool progressQuotaVisibility;
        public bool ProgressQuotaVisibility
        {
            get { return progressQuotaVisibility; }
            set
            {
                if (progressQuotaVisibility == value)
                {
                    return;
                }
                progressQuotaVisibility = value;
                RaisePropertyChanged("ProgressQuotaVisibility");
            }
        }

        /// <summary>
        /// Only SliderValueChangedCommandExecute sets this, from the stored auto-pause thresholds.
        /// </summary>
        bool autoPauseBtnVisibility;
        public bool AutoPauseBtnVisibility
        {
            get { return autoPauseBtnVisibility; }
            set
            {
                if (autoPauseBtnVisibility == value)
                {
                    return;
                }
                autoPauseBtnVisibility = value;
                RaisePropertyChanged("AutoPauseBtnVisibility");
            }
        }
        #endregion

        /// <summary>
        /// Builds the commands and timers but starts neither timer; they run only after a clock
        /// start or EnableDisableTimer(true). It then subscribes to service events, reads the
        /// profile user name and sets the first tooltip and formatted name, so those properties
        /// have values before the first message.
        /// </summary>
        public ShowProgressViewModel()
        {
            sUserName = string.Empty;
            displayusername = "";
            SCH_TERM_FILE = string.Empty;
            SCH_RESTORE_TERM_FILE = string.Empty;
            BRIVEDOR_GUI_EXE_NAME = "";
            userName = string.Empty;
            formattedUsername = string.Empty;
            backupRestoreBkp = string.Empty;
            progressPercentage = string.Empty;
            bandwidthPercentValue = string.Empty;
            elapsedTime = string.Empty;
            estimatedTimeLeft = string.Empty;
            completedFiles = string.Empty;
            remainingFiles = string.Empty;
            backupsetName = string.Empty;
            fullbackupsetName = string.Empty;
            _fileInProgress = string.Empty;
            btnName = string.Empty;
            setPauseRestoreBtnTooltip = string.Empty;
            stopBtnTooltip = string.Empty;

            // GetResource is called twice; the name stays empty unless the resource exists.
            if (AppResourceDictionary.Resources.GetResource("GUI_EXE_NAME").Length > 0)
            {
                BRIVEDOR_GUI_EXE_NAME = AppResourceDictionary.Resources.GetResource("GUI_EXE_NAME");
            }
            // Each RelayCommand forwards its parameter to a private handler, and every one of
            // those handlers catches and logs its own exceptions.
            StopProgressCommand = new RelayCommand((o) => StopProgressCommandExecute(o), (o) => true);
            PauseCommand = new RelayCommand((o) => PauseCommandExecute(o), (o) => true);
            CancelCommand = new RelayCommand((o) => CancelCommandExecute(o), (o) => true);
            AutoPauseCommand = new RelayCommand((o) => AutoPauseCommandExecute(o), (o) => true);
            HelpCommand = new RelayCommand((o) => HelpCommandExecute(o), (o) => true);

            SliderValueChangedCommand = new RelayCommand((o) => SliderValueChangedCommandExecute(o), (o) => true);
            DragDeltaCommand = new RelayCommand((o) => DragDeltaCommandExecute(o), (o) => true);
            SliderScrollCommand = new RelayCommand((o) => SliderScrollCommandExecute(o), (o) => true);

            // Both timers tick every second on thread-pool threads: one refreshes the elapsed
            // time, the other advances the dummy bar.
            backupElapsed_Timer = new System.Timers.Timer();
            backupElapsed_Timer.Interval = 1000;
            timer_BkpProgress = new System.Timers.Timer();
            timer_BkpProgress.Interval = 1000;
            timer_BkpProgress.Elapsed += Timer_BkpProgress_Elapsed;
            backupElapsed_Timer.Elapsed += BackupTimer_Elapsed;

            // A new stopwatch is stopped at zero. It counts only from the first Start in a
            // clock-start block.
            backupElapsed_Stopwatch = new System.Diagnostics.Stopwatch();
            backupElapsed_Stopwatch.Reset();

            // Stays zero until the first clock start copies in the service's elapsed time.
            StartMillisecond = 0;

            // Subscribes to process-wide singletons and never unsubscribes, so the singletons keep
            // this instance alive and it keeps receiving their events.
            TCPTrayClientOperations.Instance.BackupProgressResponseReceived += Instance_BackupProgressResponseReceived;

            TCPTrayClientOperations.Instance.CloseAppEvent += Instance_CloseAppEvent;
            TCPTrayClientOperations.Instance.CloseTrayProgressReceivedEvent += Instance_CloseTrayProgressReceivedEvent;
            TCPClientWrapper.Instance.ServerStopped += Instance_ServerStopped;
            TCPTrayClientOperations.Instance.PauseCommandReceived += Instance_PauseCommandReceived;
            TCPTrayClientOperations.Instance.StopCommandReceived += Instance_StopCommandReceived;
            TCPTrayClientOperations.Instance.BackupCompletedMessageReceived += Instance_BackupCompletedMessageReceived;

            sUserName = string.Empty;
            // Resource names of the backup and restore termination files that
            // StopProgressCommandExecute writes to.
            SCH_TERM_FILE = AppResourceDictionary.Resources.GetResource("scheduletermfile");
            SCH_RESTORE_TERM_FILE = AppResourceDictionary.Resources.GetResource("schedulerestoretermfile");
            // This read uses Util.GetAppDataPath() as its base folder, while the settings reads
            // elsewhere in the class use AppPath.
            ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
            // The setter trims, but sUserName keeps the raw profile value, which the progress
            // handler compares with message user names.
            UserName = sUserName;

            // The job is taken to be running at this point, so the pause text is shown first.
            SetPauseRestoreBtnTooltip = LocalizationUtility.GetLocalizationString("TT_PAUSESCHBACKUP");
            FormattedUsername = GetFormattedUserName(UserName);

            // Only the pause tooltip is refreshed on a language change. The title and labels
            // change language when the next message rebuilds them.
            LocalizationResourceManager.Instance.LanguageChanged += Instance_LanguageChanged;
        }

        void Instance_LanguageChanged()
        {
            // Reads bPauseBkp rather than IsBackupPaused; the pause paths set both together.
            string toolTip = LocalizationUtility.GetLocalizationString("TT_PAUSESCHBACKUP");
            if (bPauseBkp)
            {
                toolTip = LocalizationUtility.GetLocalizationString("TT_RESUMESCHBACKUP");
            }
            SetPauseRestoreBtnTooltip = toolTip;

        }

        private void Instance_BackupCompletedMessageReceived(object sender, BackupRestoreResult e)
        {
            try
            {
                // Clears the progress fields before the event is raised; none of these assignments
                // depends on another.
                ProgressPercentage = string.Empty;
                // NaN differs from every value, including NaN, so the setter always raises and the
                // bar is cleared.
                ProgressValue = double.NaN;
                ProgressQuota = string.Empty;
                FilePath = string.Empty;
                BandwidthPercentValue = string.Empty;
                CompletedFiles = string.Empty;
                RemainingFiles = string.Empty;
                // Stops only the one-second tick. The stopwatch is not stopped or reset here, so
                // ElapsedTime simply stops updating.
                StopBackupTimer();
                // Stops the placeholder bar without touching the shared counter; ProgressValue was
                // already cleared above.
                StopTimer();
                IsBackupPaused = false;
                BackupRestoreBkp = string.Empty;
                // The stored pause state is reset, so the next job does not start paused.
                TrayViewModelService.Instance.SchedulerHelper.AddToIniParams("PauseStatus", "0");
                if (CloseAppEvent != null)
                {
                    CloseAppEvent();
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in Instance_BackupCompletedMessageReceived: " + ex.Message);
            }
        }

        /// <summary>
        /// Stops only the tick timer that redraws ElapsedTime. Unlike ResetTimer, it leaves the
        /// stopwatch's count in place.
        /// </summary>
        public void StopBackupTimer()
        {
            try
            {
                backupElapsed_Timer.Stop();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.StopBackupTimer : " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Stops the placeholder bar without resetting ProgressValue or the shared counter, so a
        /// later EnableDisableTimer(true) continues from the same count.
        /// </summary>
        public void StopTimer()
        {
            try
            {
                timer_BkpProgress.Stop();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.StopTimer : " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Only raises CloseAppEvent; timers and stored state are left as they are.
        /// </summary>
        private void Instance_CloseTrayProgressReceivedEvent()
        {
            try
            {
                if (CloseAppEvent != null)
                {
                    CloseAppEvent();
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in Instance_CloseTrayProgressReceivedEvent: " + ex.Message);
            }
        }

        /*to set the visibility of UIelements*/
        internal void SetWindowVisibility()
        {
            // Loads the stored bandwidth into the slider. With auto-pause on, it also refreshes
            // AutoPauseBtnVisibility through SliderValueChangedCommandExecute. UpdateProgressBar
            // calls this on every file message, so settings changed elsewhere reach the slider on
            // the next message.
            string sTempBandwidth = "";

            try
            {
                string sAutoPauseCheck = string.Empty;
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOPAUSECHECK", ref sAutoPauseCheck);                
                // With auto-pause on, applies the saved auto-pause settings. Otherwise the saved
                // bandwidth limit is loaded, or 100% when none is stored.
                if (sAutoPauseCheck == "1")
                {                    
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTHPAUSE", ref sTempBandwidth);
                    if (sTempBandwidth != "")
                    {
                        // Only the slider is set here, so BandwidthPercentValue holds the bare
                        // number until PerformOP adds "%". An empty stored value leaves the slider
                        // where it was.
                        this.SliderBandwidthValue = Int16.Parse(Util.ConvertToType("int16", sTempBandwidth));
                    }
                    // This also runs PerformOP, which writes the slider value back to
                    // BANDWIDTHPAUSE, so a value that was just read is stored again unchanged.
                    SliderValueChangedCommandExecute(null);
                }
                else
                {                                     
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "BANDWIDTH", ref sTempBandwidth);
                    if (sTempBandwidth != "")
                    {
                        this.BandwidthPercentValue = sTempBandwidth + "%";
                        // Int16.Parse throws on a stored value that is not a number; the catch
                        // logs it and leaves the percentage already set.
                        this.SliderBandwidthValue = Int16.Parse(Util.ConvertToType("int16", sTempBandwidth));
                    }
                    else
                    {
                        // With no stored limit, full bandwidth is shown and nothing is written
                        // back to the profile.
                        this.BandwidthPercentValue = "100%";
                        this.SliderBandwidthValue = 100;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.SetWindowVisibility" + ex.Message);
            }
        }


        private void SliderScrollCommandExecute(object o)
        {
            string sAutoPauseCheck = "";
            try
            {
                // Reads SliderBandwidthValue as it stands when the command runs and refreshes the
                // text with "%" before anything is stored.
                this.BandwidthPercentValue = SliderBandwidthValue.ToString() + "%";
                //set bandwith value
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOPAUSECHECK", ref sAutoPauseCheck);
                // With auto-pause on, the slider sets the auto-pause bandwidth threshold instead
                // of the normal bandwidth limit.
                if (sAutoPauseCheck.Trim() == "1")
                {                    
                    // This branch leaves the normal BANDWIDTH key untouched, and the else branch
                    // leaves BANDWIDTHPAUSE untouched.
                    ObjUtil.WriteUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTHPAUSE", SliderBandwidthValue.ToString());
                }
                else
                {
                    ObjUtil.WriteUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "BANDWIDTH", SliderBandwidthValue.ToString());
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in SliderScrollCommandExecute: " + ex.Message);
            }

        }

        private void DragDeltaCommandExecute(object o)
        {
            string sAutoPauseCheck = "";
            try
            {
                // Same steps as SliderScrollCommandExecute. Trim makes " 1" count as on here,
                // unlike the untrimmed tests in SetWindowVisibility and
                // SliderValueChangedCommandExecute.
                this.BandwidthPercentValue = SliderBandwidthValue.ToString() + "%";
                //set bandwith value
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOPAUSECHECK", ref sAutoPauseCheck);
                if (sAutoPauseCheck.Trim() == "1")
                {

                    ObjUtil.WriteUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTHPAUSE", SliderBandwidthValue.ToString());
                }
                else
                {
                    ObjUtil.WriteUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "BANDWIDTH", SliderBandwidthValue.ToString());
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.DragDeltaCommandExecute" + ex.Message);
            }
        }


        private void SliderValueChangedCommandExecute(object o)
        {
            string sAutoPauseCheck = "";
            string sAutoPause_BandWidthPause = "";
            string sAutoPause_CPU_Pause = "";

            try
            {
                ObjUtil.Write_TrayTrace("SliderValueChangedCommandExecute call");
                ObjUtil.ReadUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOPAUSECHECK", ref sAutoPauseCheck);
                // The comparison is untrimmed, so a stored " 1" counts as off here but as on in
                // PerformOP.
                if (sAutoPauseCheck == "1")
                {
                    // PCNOTINUSE and BANDWIDTHPAUSE are the two auto-pause thresholds compared
                    // with 90 below.
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, "AUTOPAUSE", "PCNOTINUSE", ref sAutoPause_CPU_Pause);
                    ObjUtil.ReadUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTHPAUSE", ref sAutoPause_BandWidthPause);
                    // Both auto-pause values must be stored integers. A missing value makes Parse
                    // throw, which skips PerformOP.
                    int intBandwidthPause = Int32.Parse(sAutoPause_BandWidthPause);
                    int intCPU_Pause = Int32.Parse(sAutoPause_CPU_Pause);
                    // The auto-pause button is hidden only when both thresholds are above 90.
                    if (intBandwidthPause > 90 && intCPU_Pause > 90)
                    {
                        // For example, thresholds 95 and 92 hide the button, while 95 and 90 show
                        // it, because 90 is not above 90.
                        AutoPauseBtnVisibility = false;
                    }
                    else
                    {
                        AutoPauseBtnVisibility = true;
                    }
                }
                else {
                    // With auto-pause off, the button is hidden whatever the stored thresholds
                    // are.
                    AutoPauseBtnVisibility = false;
                }

                // PerformOP has no catch of its own, so a failure while writing the profile lands
                // in the catch below.
                PerformOP();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.SliderValueChangedCommandExecute" + ex.Message);
            }
        }

        /// <summary>
        /// Shared tail of SliderValueChangedCommandExecute. It refreshes the "%" text and stores
        /// the slider value under the key AUTOPAUSECHECK selects. It has no try/catch, so its
        /// exceptions go to the caller's handler.
        /// </summary>
        private void PerformOP()
        {
            string sAutoPauseCheck = "";

            //set bandwith value
            this.BandwidthPercentValue = SliderBandwidthValue.ToString() + "%";

            ObjUtil.ReadUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOPAUSECHECK", ref sAutoPauseCheck);
            if (sAutoPauseCheck.Trim() == "1")
            {
                ObjUtil.WriteUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTHPAUSE", SliderBandwidthValue.ToString());
            }
            else
            {
                ObjUtil.WriteUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "BANDWIDTH", SliderBandwidthValue.ToString());
            }

        }


        /// <summary>
        /// Sets the help tooltip text when the command runs, then sleeps 10 ms on the calling
        /// thread.
        /// </summary>
        private void HelpCommandExecute(object o)
        {
            try
            {
                this.HelpTooltip = LocalizationUtility.GetLocalizationString("TT_REGULATEBANDWIDTH");
                Thread.Sleep(10);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.HelpCommandExecute" + ex.Message);
            }

        }

        /// <summary>
        /// Same pattern as HelpCommandExecute, applied to the auto-pause tooltip.
        /// </summary>
        private void AutoPauseCommandExecute(object o)
        {
            try
            {
                this.AutoPauseTooltip = LocalizationUtility.GetLocalizationString("TT_AUTOPAUSE");
                Thread.Sleep(10);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.AutoPauseCommandExecute" + ex.Message);
            }

        }


        /// <summary>
        /// Closing only: the job keeps running, no termination file is written and no timer is
        /// stopped.
        /// </summary>
        private void CancelCommandExecute(object o)
        {
            try
            {
                if (CloseAppEvent != null)
                {
                    CloseAppEvent();
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.CancelCommandExecute" + ex.Message);
            }
        }

        /// <summary>
        /// Clears the pause state and restarts the elapsed stopwatch; the window stays open.
        /// </summary>
        private void Instance_StopCommandReceived()
        {
            try
            {
                this.SetRestPauseStatus(false);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.Instance_StopCommandReceived" + ex.Message);
            }
        }

        /// <summary>
        /// Equivalent to SetRestPauseStatus(e): true shows the paused state and false the running
        /// state. Nothing is written to the profile or sent to the service.
        /// </summary>
        private void Instance_PauseCommandReceived(object sender, bool e)
        {
            try
            {
                if (!e)
                {
                    this.SetRestPauseStatus(false);
                }
                else
                {
                    this.SetRestPauseStatus(true);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.Instance_PauseCommandReceived" + ex.Message);
            }
        }

        /// <summary>
        /// Marks the service stopped so later progress messages only close the window, resets the
        /// clock, raises the event, then stops the placeholder bar. Instance_ServerStopped runs the
        /// same steps but raises the event before the reset.
        /// </summary>
        private void Instance_CloseAppEvent()
        {
            try
            {
                ServiceStopped = true;
                ResetTimer();
                if (CloseAppEvent != null)
                {
                    CloseAppEvent();
                }
                this.EnableDisableTimer(false);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.Instance_CloseAppEvent" + ex.Message);
            }
        }

        /// <summary>
        /// Reached from the client wrapper rather than the tray operations singleton. It ends in
        /// the same state as Instance_CloseAppEvent.
        /// </summary>
        private void Instance_ServerStopped(object sender, EventArgs e)
        {
            try
            {
                ServiceStopped = true;
                if (CloseAppEvent != null)
                {
                    CloseAppEvent();
                }
                ResetTimer();
                this.EnableDisableTimer(false);

            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.Instance_ServerStopped" + ex.Message);
            }
        }

        private void Timer_BkpProgress_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Wraps at 100 so the dummy bar keeps cycling while there is no real percentage.
                if (ProgressValue >= 100)
                {
                    // At 100 the bar is set to 0 and then to 1 in the same tick, so it goes 99,
                    // 100, 1. A NaN bar fails the test, and counting continues from the counter.
                    ProgressValue = 0;
                    BACKUP_DUMMY_PROGRESS = 0;
                }

                BACKUP_DUMMY_PROGRESS = BACKUP_DUMMY_PROGRESS + 1;
                // The bar follows the shared counter rather than its own value. If
                // UpdateProgressBar zeroed the counter, a bar left at 70 drops to 1 on the next
                // tick.
                ProgressValue = (int)BACKUP_DUMMY_PROGRESS;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.Timer_BkpProgress_Elapsed: " + ex.Message);
            }
        }

        /// <summary>
        /// Uses the same restore test as StopProgressCommandExecute, so the tooltip names the
        /// operation the stop button will act on. Util.GetMsg combines the TT_STOPSCHBACKUP text
        /// with the localized operation word.
        /// </summary>
        internal void SetStopButtonToolTip()
        {
            try
            {
                string opType = string.Empty;
                // Restore is detected from a localized word in the title, so this depends on the
                // current language.
                if (this.BackupRestoreBkp.ToLowerInvariant().Contains(LocalizationUtility.GetLocalizationString("MSG_OPTIT_REST")))
                {
                    opType = LocalizationUtility.GetLocalizationString("MSG_OPTIT_REST");
                }
                else
                {
                    opType = LocalizationUtility.GetLocalizationString("MSG_OPTIT_BKP");
                }
                this.StopBtnTooltip = Util.GetMsg(LocalizationUtility.GetLocalizationString("TT_STOPSCHBACKUP"), opType);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.SetStopButtonToolTip: " + ex.Message);
            }
        }
        #region Methods
        /// <summary>
        /// Handles every progress message from the service. Contents must be
        /// "&lt;optype&gt;::&lt;payload&gt;"; a message without "::" throws at strArray[1] and is
        /// only logged. Once ServiceStopped is set, every later message just closes the window and
        /// stops the dummy-progress timer.
        /// </summary>
        private void Instance_BackupProgressResponseReceived(object sender, ProgressResponse e)
        {
            try
            {
                var progressResponse = e;
                // Checked before the message is parsed, so once the service has stopped, even a
                // malformed message closes the window.
                if (ServiceStopped)
                {
                    if (CloseAppEvent != null)
                    {
                        CloseAppEvent();
                    }
                    this.EnableDisableTimer(false);
                    return;
                }
                // Scheduler helper whose IniParams and AddToIniParams hold the SCHJOBSTARTED,
                // InteractiveRunning and PauseStatus values written from this class.
                var trayHelper = TrayViewModelService.Instance.SchedulerHelper;

                // Splits on "::" with None, so an empty payload still yields two parts. Only parts
                // 0 and 1 are read; anything after a second "::" is ignored.
                var strArray = progressResponse.Contents.Split(new string[] { "::" }, StringSplitOptions.None);
                // Int16.Parse throws on a non-numeric prefix; the outer catch logs it and the
                // message is dropped.
                optype = Int16.Parse(strArray[0]);
                // strData is static, so every instance of this view model shares the last payload
                // received.
                strData = strArray[1];

                // XMLParser below fills attribs by reference from strData and is passed the
                // numeric optype.
                var p = new Parser();
                AttributeDetails attribs = new AttributeDetails();
                // Stays empty for optypes 16 and 18 unless the description override below sets it.
                string schOpName = string.Empty;


                // Prescript and postscript messages only set InteractiveRunning and return before
                // any parsing, so they never change what the window shows.
                if (progressResponse.OpType == OpType.Prescript || progressResponse.OpType == OpType.Postscript)
                {
                    // The prescript test runs after the split and Int16.Parse above, so even these
                    // messages need a numeric prefix and a "::".
                    trayHelper.AddToIniParams("InteractiveRunning", "1");
                    return;
                }


                // The inner catch logs parse and display failures separately from the outer one;
                // both drop the message.
                try
                {

                    // bCallfromThread is never assigned in this class, so it stays false and this
                    // branch always runs.
                    if (bCallfromThread == false)
                    {
                        p.XMLParser(strData, ref attribs, optype);

                        // UserList only grows, and a name is added at most once. With a ClientID,
                        // the name is added only when it matches the profile user and the GUI exe
                        // is not running. Without a ClientID, it is always added.
                        if (!UserList.Contains(attribs.fUserName)
                            && !string.IsNullOrEmpty(attribs.fUserName))
                        {
                            if (!string.IsNullOrEmpty(progressResponse.ClientID)
                            && attribs.fUserName == sUserName
                            && !Util.IsExeRunning(BRIVEDOR_GUI_EXE_NAME, false)
                            )
                            {
                                UserList.Add(attribs.fUserName);
                            }
                            else if (string.IsNullOrEmpty(progressResponse.ClientID))
                            {
                                UserList.Add(attribs.fUserName);
                            }

                        }

                        // displayusername is set only while exactly one user has been seen. Once a
                        // second user is added it keeps the first name.
                        if (UserList.Count == 1)
                        {
                            displayusername = UserList[0];
                        }

                        // 1 backup, 2 restore, 5 local backup, 23 express backup; 16 and 18 go
                        // down the same path with no schOpName. Optype 15 carries a bandwidth
                        // value instead. Any other optype is ignored.
                        if (optype == 1 || optype == 2 || optype == 5 || optype == 23 || optype == 16 || optype == 18)
                        {
                            // Cleared for every transfer optype and set again only for optype 5.
                            IsLocalScheduleBackup = false;
                            if (optype == 1)//Backup
                            {
                                schOpName = "Backup";
                            }
                            if (optype == 2)//Restore
                            {
                                schOpName = "Restore";
                            }
                            if (optype == 5)
                            {
                                schOpName = "Local Backup";
                                IsLocalScheduleBackup = true;

                            }
                            if (optype == 23)//Express backup
                            {
                                schOpName = "Express backup";
                            }

                            // A disk image or SQL description overrides the name from optype with
                            // "Local Backup".
                            if (attribs.fDesc.Contains("Disk image")
                                || attribs.fDesc.Contains("MSG_ADV_SQL_BKPPROG"))
                            {
                                schOpName = "Local Backup";
                            }

                            // Runs before the title and before the "stop" test. It reads FilePath,
                            // which at this point still holds the text from the previous message.
                            this.SetConstrolsVisibility(schOpName, attribs, optype);
                            //Set basic title               
                            SetTitleForBackups(attribs, optype);
                            // A payload of "stop" (any case) ends the job here. It clears
                            // SCHJOBSTARTED, closes the window, zeroes the elapsed clock and bar,
                            // and resets the pause state. Nothing after this runs.
                            if (strData.ToLowerInvariant().Equals("stop"))
                            {
                                trayHelper.IniParams["SCHJOBSTARTED"] = "0";
                                if (CloseAppEvent != null)
                                {
                                    CloseAppEvent();
                                }
                                ResetTimer();
                                SetProgressBarValue(0);
                                this.SetRestPauseStatus(false);
                                // attribs belongs to this call, so clearing fBkupstart affects
                                // only this message's object.
                                attribs.fBkupstart = string.Empty;
                                return;
                            }

                            if (!string.IsNullOrEmpty(attribs.fUserName))
                            {
                                this.UserName = attribs.fUserName;


                            }
                            // Recomputed even when the message carried no name, which also
                            // refreshes IshowTooltip from the current UserName.
                            this.FormattedUsername = GetFormattedUserName(this.UserName);





                            // Set before the branches below, so the job counts as started even
                            // when the message only updates a label.
                            trayHelper.IniParams["SCHJOBSTARTED"] = "1";
                            // fBkupstart "0" with a file name means a file is being transferred:
                            // show the full progress panel.
                            if ((attribs.fBkupstart == "0") && (attribs.fName != null) && (attribs.fName != ""))
                            {
                                //Show backup opertion                   
                                this.SetResetBkpProgressctl(true);
                                // UpdateProgressBar then sets the bar, counts, clock, quota and
                                // file line from the same attribs.
                                this.UpdateProgressBar(attribs, optype);
                            }
                            else if (!string.IsNullOrEmpty(attribs.fDesc))
                            {
                                // Image, database and server jobs have no per-file pause and no
                                // quota line, so both are hidden even though the panel is shown.
                                if (attribs.fDesc.Contains("Disk image")
                                    || attribs.fDesc.Contains("SQLProgress")
                                    || attribs.fDesc.Contains("Office365 backup")
                                    || attribs.fDesc.Contains("System image")
                                    || attribs.fDesc.Contains("VMware")
                                    || attribs.fDesc.Contains("HyperVProgress")
                                    || attribs.fDesc.Contains("ExchangeBkpProgress")
                                    || attribs.fDesc.Contains("SystemStateBkpProgress")
                                    || attribs.fDesc.Contains("BrickLevelBkpProgress")
                                    || attribs.fDesc.Contains("OracleProgress")
                                    )
                                {
                                    // The two hide calls must follow SetResetBkpProgressctl(true),
                                    // which would otherwise show the pause button and quota line
                                    // again.
                                    this.SetResetBkpProgressctl(true);
                                    this.PauseResumeBtnVisibility = false;
                                    this.ProgressQuotaVisibility = false;
                                    this.UpdateProgressBar(attribs, optype);
                                }
                                else if (!attribs.fBackUpsetName.Contains("IDDiskImageBkset")
                                    || attribs.fBackUpsetName.Contains("IDSystemImageBkset")
                                    || attribs.fBackUpsetName.Contains("IDSQLServerBkset")
                                    )
                                {
                                    // Matches "Disk Image" with a capital I, unlike the lowercase
                                    // "Disk image" tested above. Here the dummy timer is stopped
                                    // instead of started.
                                    if (attribs.fDesc.Contains("Disk Image") || attribs.fDesc.Contains("MSG_ADV_SQL_BKPPROG"))
                                    {
                                        // Stops the placeholder here, but
                                        // SetResetBkpProgressctl(false) on the next line enables
                                        // it again, so the bar keeps cycling.
                                        this.EnableDisableTimer(false);
                                        this.SetResetBkpProgressctl(false);
                                    }
                                    else
                                    {
                                        // fDesc may be a resource key; when no localized text is
                                        // found, the raw description is shown.
                                        string _strLableText = LocalizationUtility.GetLocalizationString(attribs.fDesc);
                                        if (string.IsNullOrEmpty(_strLableText))
                                        {
                                            _strLableText = attribs.fDesc;
                                        }
                                        // Hiding the panel also starts the placeholder bar through
                                        // EnableDisableTimer(true).
                                        this.SetLablebox(_strLableText);
                                        this.SetResetBkpProgressctl(false);
                                    }
                                }
                                else
                                {
                                    // Only optypes 5 and 1 change the label. For any other optype,
                                    // the previous FilePath text stays while the bar is held at
                                    // 50.
                                    if (optype == 5)
                                    {
                                        this.SetLablebox("Local backup completed. Encryption is in progress...");
                                    }
                                    else if (optype == 1)
                                    {
                                        this.SetLablebox("Local backup completed. Cloud backup in progress...");

                                    }
                                    this.Dummy50Progress(attribs);
                                }
                            }
                            else if (attribs.fBkupstart == "1")
                            {
                                // fBkupstart "1" shows fName as a final label and hides the panel,
                                // which starts the placeholder bar. It then raises CloseAppEvent.
                                this.SetLablebox(attribs.fName);
                                this.SetResetBkpProgressctl(false);
                                if (CloseAppEvent != null)
                                {
                                    CloseAppEvent();
                                }
                            }
                            else
                            {
                                // With neither a file nor a description, the panel is hidden and
                                // the placeholder bar runs.
                                this.SetResetBkpProgressctl(false);
                            }
                        }
                        else if (optype == 15)
                        {
                            if (strData != "")
                            {
                                // For example, payload "60" sets the slider to 60 and the text to
                                // "60%"; SetBWValue ignores "0".
                                SetBWValue(strData);
                            }
                        }

                    }

                    // Yields the thread, since this handler runs off the UI thread.
                    Thread.Sleep(1); ///<<<.....IMP>>..Must for Non UI thread let Main UI thread execute some process to avoid response hang.
                }
                catch (Exception ex)
                {
                    ObjUtil.Write_TrayTrace("Error in inner catch ShowProgressViewModel.Instance_BackupProgressResponseReceived: " + ex.Message);
                }
            }
            catch (Exception ex) { ObjUtil.Write_TrayTrace("Error in outer ShowProgressViewModel.Instance_BackupProgressResponseReceived: " + ex.Message); }
        }

        /// <summary>
        /// Only plain file backups get the generic in-progress or paused title here. Image and
        /// server job titles are set inside UpdateProgressBar.
        /// </summary>
        private void SetTitleForBackups(AttributeDetails attribs, int opType)
        {
            try
            {
                // These ten descriptions are the same ten that UpdateProgressBar checks before it
                // builds image and server titles. A null fDesc throws at the first Contains and is
                // logged, and the title stays unchanged.
                if (!attribs.fDesc.Contains("Disk image")
                    && !attribs.fDesc.Contains("System image")
                    && !attribs.fDesc.Contains("VMware")
                    && !attribs.fDesc.Contains("HyperVProgress")
                    && !attribs.fDesc.Contains("Office365 backup")
                    && !attribs.fDesc.Contains("ExchangeBkpProgress")
                    && !attribs.fDesc.Contains("SystemStateBkpProgress")
                    && !attribs.fDesc.Contains("BrickLevelBkpProgress")
                    && !attribs.fDesc.Contains("SQLProgress")
                    && !attribs.fDesc.Contains("OracleProgress"))
                {
                    string backupStatusTitle = SetBackupProgressTitle();
                    BackupRestoreBkp = backupStatusTitle;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.SetTitleForNormalBackups: " + ex.Message);
            }
        }

        /// <summary>
        /// Accepts only positive values. Zero, negatives and parse failures leave the slider
        /// unchanged. Values over 100 are not clamped.
        /// </summary>
        public void SetBWValue(string nValue)
        {
            int bw;
            try
            {
                // The text passes through Util.ConvertToType before Convert.ToInt32. "150" gives a
                // slider of 150 and "150%". "0" or "-5" returns before anything changes.
                bw = Convert.ToInt32(Util.ConvertToType("int32", nValue));
                if (bw <= 0)
                    return;
                SliderBandwidthValue = bw;
                BandwidthPercentValue = bw.ToString() + "%";
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.SetBWValue: " + ex.Message);
            }
        }



        /// <summary>
        /// Holds the bar at a fixed 50% for the second half of a split job, such as a local disk
        /// image followed by encryption or a cloud upload. It turns off the dummy-progress timer
        /// and starts the elapsed clock once.
        /// </summary>
        public void Dummy50Progress(AttributeDetails outAttrib)
        {
            this.uiContext = SynchronizationContext.Current;
            try
            {
                ObjUtil.Write_TrayTrace("Dummy50Progress call:");
                // The clock starts only once, only when the service sent an elapsed time, and not
                // while paused. A running or paused clock is left alone so the elapsed time does
                // not jump back.
                if (!string.IsNullOrEmpty(outAttrib.fTotelapse) && !backupElapsed_Timer.Enabled && !bPauseBkp)
                {
                    // Worked: fTotelapse "00:10:00" (600000 ms) plus a saved "00:30:00" (1800000
                    // ms) starts the clock at 2400000 ms, shown as 00:40:00.
                    long elapsedMilliseconds = 0;
                    long localelapsedMilliseconds = 0;
                    if (!string.IsNullOrEmpty(outAttrib.fTotelapse))
                    {
                        string[] str = outAttrib.fTotelapse.Split(':');
                        // "h:m:s" to ms, e.g. "01:02:03" gives 3600000 + 120000 + 3000 = 3723000.
                        // Fewer than three parts throws and is caught below.
                        elapsedMilliseconds = long.Parse(str[0]) * 3600000 + long.Parse(str[1]) * 60000 + long.Parse(str[2]) * 1000;
                    }
                    string localelapsedtime = "";
                    // Adds the elapsed time saved for the first (local) phase, so the clock shows
                    // the total for the whole job.
                    ObjUtil.ReadUserServerProfile(outAttrib.fUserName, "DISKIMAGETIMEELAPSED", ref localelapsedtime);
                    // The saved value uses the same h:m:s form; an empty value adds nothing.
                    if (!string.IsNullOrEmpty(localelapsedtime))
                    {
                        string[] str = localelapsedtime.Split(':');
                        localelapsedMilliseconds = long.Parse(str[0]) * 3600000 + long.Parse(str[1]) * 60000 + long.Parse(str[2]) * 1000;
                    }                    
                    // The displayed time is StartMillisecond plus the stopwatch, so the stopwatch
                    // must be reset in the same step.
                    StartMillisecond = elapsedMilliseconds + localelapsedMilliseconds;
                    backupElapsed_Timer.Start();
                    backupElapsed_Stopwatch.Reset();
                    backupElapsed_Stopwatch.Start();
                }

                // The bar is held at 50 whatever percentage the message carried; fTotpercentage is
                // not read here.
                this.ProgressValue = 50;
                // The title depends on IsBackupPaused, so a paused job shows the paused header.
                this.BackupRestoreBkp = SetBackupProgressTitle();
                this.IsProgressPercentageVisible = true;
                this.ProgressPercentage = "50%";

                this.EstimatedTimeVisibility = false;
                this.PauseResumeBtnVisibility = true;

                this.CompletedFileVisibility = false;
                this.RemainingFileVisibility = false;
                this.TimeElapsedVisibility = true;
                this.BandWidthUsageVisibility = true;
                // Set directly rather than through EnableDisableTimer, and the shared counter is
                // left as it is.
                timer_BkpProgress.Enabled = false;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.Dummy50Progress: " + ex.Message);
            }
        }

        /// <summary>
        /// The dummy timer drives an indeterminate-style bar from 1 to 100 and wraps around. It is
        /// turned on whenever the detail panel is hidden.
        /// </summary>
        public void EnableDisableTimer(bool bEnable)
        {
            try
            {
                // Enabled true starts the timer and false stops it. Turning it on again keeps the
                // shared counter, so the bar resumes from its last count.
                timer_BkpProgress.Enabled = bEnable;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.EnableDisableTimer: " + ex.Message);
                timer_BkpProgress.Enabled = false;
            }
        }

        public void SetLablebox(string strLableText)
        {
            try
            {
                // Writes the status text into FilePath, the same line that shows the current file;
                // the next file message replaces it.
                this.FilePath = strLableText;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.SetLablebox: " + ex.Message);
                this.BackupRestoreBkp = string.Empty;
            }
        }

        /// <summary>
        /// Renders one file-transfer progress message. Three overlapping checks start the elapsed
        /// clock at most once. Percentages are then mapped per job type: split jobs show half,
        /// second phases show 50 plus half, and plain jobs show the raw value.
        /// </summary>
        public void UpdateProgressBar(AttributeDetails outAttrib, int optType)
        {
            this.uiContext = SynchronizationContext.Current;

            try
            {
                // Reads the slider and auto-pause settings again from the profile on every
                // progress message.
                SetWindowVisibility();
                String strActualProgress;
                // && binds tighter than ||, so the fTotpercentage check applies only to the
                // grouped description tests. A matching set name starts the clock even when the
                // message has no percentage.
                if (outAttrib.fBackUpsetName.Contains("IDSQLServerBkset")
                    || outAttrib.fBackUpsetName.Contains("IDSystemstateBkset")
                    || outAttrib.fBackUpsetName.StartsWith(Constants.ORACLE_BKPSET_NAME)
                    || outAttrib.fBackUpsetName.Contains("IDHyperVBkset")
                    || outAttrib.fBackUpsetName.Contains(AppResourceDictionary.Resources.GetResource("BackupNowSetName"))
                    || outAttrib.fBackUpsetName.Contains(Constants.EXCH_BRICK_BKPSET)
                    || outAttrib.fBackUpsetName.StartsWith(Constants.EXCH_BKPSET)
                    || outAttrib.fBackUpsetName.StartsWith(Constants.SHP_BKPSET)
                    || outAttrib.fBackUpsetName.Contains(Constants.OFFICE365_BKPSET)
                    || outAttrib.fBackUpsetName.Contains(Constants.VMWARE_BKPSET)
                    || outAttrib.fBackUpsetName.Contains(Constants.SYSTEM_BKPSET)
                    || outAttrib.fBackUpsetName.Contains("IDDiskImageBkset")
                    || outAttrib.fBackUpsetName.Contains("IDSystemImageBkset")
                    || (outAttrib.fDesc.Contains("Disk image")
                    || outAttrib.fDesc.Contains("System image")
                    || outAttrib.fDesc.Contains("VMware")
                    || outAttrib.fDesc.Contains("HyperVProgress")
                    || outAttrib.fDesc.Contains("Office365 backup")
                    || outAttrib.fDesc.Contains("ExchangeBkpProgress")
                    || outAttrib.fDesc.Contains("SystemStateBkpProgress")
                    || outAttrib.fDesc.Contains("OracleProgress")
                    || outAttrib.fDesc.Contains("BrickLevelBkpProgress")
                    || outAttrib.fDesc.Contains("SQLProgress"))
                    && !string.IsNullOrEmpty(outAttrib.fTotpercentage))
                {
                    // Only the service's elapsed time is used here, not the saved local phase
                    // time, unlike the branches below.
                    if (!backupElapsed_Timer.Enabled && !bPauseBkp)
                    {
                        // With an empty fTotelapse, StartMillisecond keeps its previous value and
                        // the stopwatch restarts from zero.
                        if (!string.IsNullOrEmpty(outAttrib.fTotelapse)) {
                            string[] str = outAttrib.fTotelapse.Split(':');
                            Int64 elapsedMilliseconds = 0;
                            elapsedMilliseconds = long.Parse(str[0]) * 3600000 + long.Parse(str[1]) * 60000 + long.Parse(str[2]) * 1000;
                            StartMillisecond = elapsedMilliseconds;
                        }
                        
                        backupElapsed_Timer.Start();
                        backupElapsed_Stopwatch.Reset();
                        backupElapsed_Stopwatch.Start();
                    }
                }
                else if (!string.IsNullOrEmpty(outAttrib.fTotelapse) || outAttrib.fDesc == "MSG_PREP_FILE_LIST")
                {
                    // Reached only when the first test failed. MSG_PREP_FILE_LIST starts the clock
                    // even without fTotelapse, from the saved local time alone.
                    if (!backupElapsed_Timer.Enabled && !bPauseBkp)
                    {
                        long elapsedMilliseconds = 0;
                        long localelapsedMilliseconds = 0;
                        if (!string.IsNullOrEmpty(outAttrib.fTotelapse)) {
                            string[] str = outAttrib.fTotelapse.Split(':');
                            elapsedMilliseconds = long.Parse(str[0]) * 3600000 + long.Parse(str[1]) * 60000 + long.Parse(str[2]) * 1000;
                        }
                        
                        string localelapsedtime = "";
                        ObjUtil.ReadUserServerProfile(outAttrib.fUserName, "DISKIMAGETIMEELAPSED", ref localelapsedtime);
                        if (!string.IsNullOrEmpty(localelapsedtime))
                        {
                            string[] str = localelapsedtime.Split(':');
                            localelapsedMilliseconds = long.Parse(str[0]) * 3600000 + long.Parse(str[1]) * 60000 + long.Parse(str[2]) * 1000;
                        }
                        
                        // Same sum as in Dummy50Progress: service time plus the saved local-phase
                        // time.
                        StartMillisecond = elapsedMilliseconds + localelapsedMilliseconds;

                        backupElapsed_Timer.Start();
                        backupElapsed_Stopwatch.Reset();
                        backupElapsed_Stopwatch.Start();
                    }
                }

                // Real progress has arrived, so the dummy bar is stopped and reset to zero.
                if (timer_BkpProgress.Enabled == true)
                {
                    // Zeroed before the timer is disabled; the bar is set again below when the
                    // message carries a percentage.
                    ProgressValue = 0;
                    timer_BkpProgress.Enabled = false;
                    BACKUP_DUMMY_PROGRESS = 0;
                }

                // True when the reported percentage covers only the first of two phases and must
                // be halved.
                bool bSplitCount = false;

                if (outAttrib.fTotpercentage != "")
                {
                    string sCurrBackupSet = string.Empty;
                    // Only "Disk image" and "SQLProgress" descriptions compute a split percentage;
                    // other descriptions skip this block.
                    if (outAttrib.fDesc.Contains("Disk image"))
                    {

                        // Uses the same guard as the blocks above, so it starts the clock only
                        // when neither of them did. It also traces both time values.
                        if (!backupElapsed_Timer.Enabled && !bPauseBkp)
                        {
                            long elapsedMilliseconds = 0;
                            long localelapsedMilliseconds = 0;
                            if (!string.IsNullOrEmpty(outAttrib.fTotelapse))
                            {
                                string[] str = outAttrib.fTotelapse.Split(':');
                                elapsedMilliseconds = long.Parse(str[0]) * 3600000 + long.Parse(str[1]) * 60000 + long.Parse(str[2]) * 1000;
                            }

                            string localelapsedtime = "";
                            ObjUtil.ReadUserServerProfile(outAttrib.fUserName, "DISKIMAGETIMEELAPSED", ref localelapsedtime);
                            if (!string.IsNullOrEmpty(localelapsedtime))
                            {
                                string[] str = localelapsedtime.Split(':');
                                localelapsedMilliseconds = long.Parse(str[0]) * 3600000 + long.Parse(str[1]) * 60000 + long.Parse(str[2]) * 1000;
                            }
                            StartMillisecond = elapsedMilliseconds + localelapsedMilliseconds;
                            ObjUtil.Write_TrayTrace("outAttrib.fTotelapse = "+ outAttrib.fTotelapse);
                            ObjUtil.Write_TrayTrace("localelapsedtime = " + localelapsedtime);

                            backupElapsed_Timer.Start();
                            backupElapsed_Stopwatch.Reset();
                            backupElapsed_Stopwatch.Start();
                        }

                        // The current set name decides whether this disk image job is counted as
                        // one of two phases.
                        ObjUtil.ReadUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageCurrBackupSetName", ref sCurrBackupSet);

                        // Local disk image sets count only half when local encryption is on.
                        // Non-local sets are always halved, since an upload phase follows.
                        if (sCurrBackupSet.Trim().ToLowerInvariant().EndsWith("[local]"))
                        {
                            string enableLocalEncString = string.Empty;
                            string cKEY = string.Empty;
                            // The system image local set reads a different encryption key from the
                            // other disk image sets. The comparison ignores case.
                            cKEY = sCurrBackupSet.Trim().ToLower() == ("IDSystemImageBkset[Local]").ToLower()
                                ? "DiskImageHDDLocalEnc"
                                : "DiskImageLocalEnc";

                            ObjUtil.ReadUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, cKEY, ref enableLocalEncString);

                            // Only a trimmed "1" counts as local encryption on; any other stored
                            // value, including empty, does not.
                            if (enableLocalEncString.Trim() == "1")
                            {
                                bSplitCount = true;
                            }
                            else
                            {
                                bSplitCount = false;
                            }
                        }
                        else
                        {
                            bSplitCount = true;
                        }


                        if (bSplitCount)
                        {
                            // Integer division: 75 becomes 37. Only SQL assigns this to
                            // ProgressValue; for disk image the value is computed but not used
                            // here.
                            strActualProgress = ((Int32.Parse(outAttrib.fTotpercentage)) / 2).ToString();
                        }
                        else
                        {
                            strActualProgress = outAttrib.fTotpercentage;
                        }
                    }
                    else if (outAttrib.fDesc.Contains("SQLProgress"))
                    {

                        sCurrBackupSet = string.Empty;
                        // SQL follows the same rules as disk image but uses its own set-name and
                        // encryption keys.
                        ObjUtil.ReadUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "SQLCurrBackupSetName", ref sCurrBackupSet);
                        if (sCurrBackupSet.Trim().ToLowerInvariant().EndsWith("[local]"))
                        {
                            string sqlLocEncStr = string.Empty;


                            ObjUtil.ReadUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "SQLServerLocalEnc", ref sqlLocEncStr);

                            if (sqlLocEncStr.Trim() == "1")
                            {
                                bSplitCount = true;
                            }
                            else
                            {
                                bSplitCount = false;
                            }
                        }
                        else
                        {
                            bSplitCount = true;
                        }

                        if (bSplitCount)
                        {
                            strActualProgress = ((Int32.Parse(outAttrib.fTotpercentage)) / 2).ToString();
                        }
                        else
                        {
                            strActualProgress = outAttrib.fTotpercentage;
                        }
                        // Worked: "75" on a local set without local encryption gives 75, and on a
                        // non-local set gives 37. A fractional value makes Int32.Parse throw on
                        // the halving path.
                        this.ProgressValue = (int)Convert.ToDouble(strActualProgress);
                    }
                }

                // fName followed by its size in brackets. A size that does not convert makes
                // long.Parse throw, which aborts the whole update.
                string strFile = outAttrib.fName + "    [" + Util.FormatSize(long.Parse(Util.ConvertToType("int64", outAttrib.fSize))) + "]";


                //Show progress label when its available
                if (outAttrib.fTotpercentage != "")
                {
                    // A null fTotpercentage also counts as present here, because only "" hides the
                    // label.
                    this.IsProgressPercentageVisible = true;
                }
                else
                {
                    this.IsProgressPercentageVisible = false;
                }

                // Shares the formula with BackupTimer_Elapsed. Hours are not wrapped, e.g.
                // 90000000 ms shows "25:00:00".
                TimeSpan tSpan = System.TimeSpan.FromMilliseconds(this.StartMillisecond + this.backupElapsed_Stopwatch.ElapsedMilliseconds);
                string tTime = String.Format("{0:D2}:{1:D2}:{2:D2}", (int)Math.Floor(tSpan.TotalHours), tSpan.Minutes, tSpan.Seconds);

                // fTotleft is shown as sent; system state messages replace it further down.
                EstimatedTimeLeft = outAttrib.fTotleft;
                ElapsedTime = tTime;

                // Image and server descriptions take this branch, and all but system state show
                // halved progress. Every other description falls to the set-name tests in the else
                // branch.
                if (outAttrib.fDesc.Contains("Disk image")
                    || outAttrib.fDesc.Contains("System image")
                    || outAttrib.fDesc.Contains("VMware")
                    || outAttrib.fDesc.Contains("HyperVProgress")
                    || outAttrib.fDesc.Contains("Office365 backup")
                    || outAttrib.fDesc.Contains("ExchangeBkpProgress")
                    || outAttrib.fDesc.Contains("SystemStateBkpProgress")
                    || outAttrib.fDesc.Contains("BrickLevelBkpProgress")
                    || outAttrib.fDesc.Contains("SQLProgress")
                    || outAttrib.fDesc.Contains("OracleProgress"))
                {
                    //Show completed and remaining files status as 50%

                    ObjUtil.Write_TrayTrace("initial 50% progress");
                    // Counts in "label:value" form show only the value, without the size suffix.
                    // Plain counts get the completed size appended in brackets.
                    CompletedFiles = outAttrib.DiskImageCompFiles.Split(':').Length > 1 ? outAttrib.DiskImageCompFiles.Split(':')[1] : outAttrib.DiskImageCompFiles + (!string.IsNullOrEmpty(outAttrib.FileCompletedSize) ? " (" + outAttrib.FileCompletedSize + ")" : "");
                    // These traces log the raw count and size alongside the formatted result.
                    ObjUtil.Write_TrayTrace("outAttrib.DiskImageCompFiles  = " + outAttrib.DiskImageCompFiles);
                    ObjUtil.Write_TrayTrace("FileCompletedSize = " + outAttrib.FileCompletedSize);
                    ObjUtil.Write_TrayTrace("CompletedFiles = " + CompletedFiles);
                    // sType feeds only the Oracle title below: optype 23 gives "Express", 5 gives
                    // "local" and anything else "online".
                    string sType = string.Empty;
                    if (optType == 23)
                    {
                        sType = "Express";
                    }
                    else if (optType == 5)
                    {
                        sType = "local";
                    }
                    else
                    {
                        sType = "online";
                    }
                    // System state jobs report no usable percentage, so the bar is cleared and
                    // time left shows as calculating.
                    if (outAttrib.fDesc.Contains("SystemStateBkpProgress"))
                    {
                        BackupRestoreBkp = SetBackupProgressTitle();
                        RemainingFiles = string.Empty;
                        // The service's time-left text is replaced because these jobs report no
                        // usable percentage.
                        EstimatedTimeLeft = LocalizationUtility.GetLocalizationString("MSG_CALCULATING");
                        ProgressValue = 0;
                        ProgressPercentage = string.Empty;
                    }
                    else
                    {
                        // Same form as CompletedFiles: "Files:12" shows "12", while a plain "12"
                        // with size "3 MB" shows "12 (3 MB)".
                        RemainingFiles = outAttrib.DiskImageRemFiles.Split(':').Length > 1 ? outAttrib.DiskImageRemFiles.Split(':')[1] : outAttrib.DiskImageRemFiles + (!string.IsNullOrEmpty(outAttrib.FileRemainingSize) ? " (" + outAttrib.FileRemainingSize + ")" : "");
                        // Every description except Oracle gets the localized title. Oracle builds
                        // English text instead; optype 5 gives " Oracle server local backup is in
                        // progress...", with a leading space and no paused wording.
                        if (outAttrib.fDesc.Contains("Disk image"))
                        {
                            BackupRestoreBkp = SetBackupProgressTitle();
                        }
                        else if (outAttrib.fDesc.Contains("System image"))
                        {
                            BackupRestoreBkp = SetBackupProgressTitle();
                        }
                        else if (outAttrib.fDesc.Contains("VMware"))
                        {
                            BackupRestoreBkp = SetBackupProgressTitle();
                        }
                        else if (outAttrib.fDesc.Contains("HyperVProgress"))
                        {
                            BackupRestoreBkp = SetBackupProgressTitle();
                        }
                        else if (outAttrib.fDesc.Contains("Office365 backup"))
                        {
                            BackupRestoreBkp = SetBackupProgressTitle();
                        }
                        else if (outAttrib.fDesc.Contains("ExchangeBkpProgress"))
                        {
                            BackupRestoreBkp = SetBackupProgressTitle();
                        }
                        else if (outAttrib.fDesc.Contains("BrickLevelBkpProgress"))
                        {
                            BackupRestoreBkp = SetBackupProgressTitle();
                        }
                        else if (outAttrib.fDesc.Contains("SQLProgress"))
                        {
                            BackupRestoreBkp = SetBackupProgressTitle();
                        }
                        else if (outAttrib.fDesc.Contains("OracleProgress"))
                        {
                            BackupRestoreBkp = " Oracle server " + sType + " backup is in progress...";
                        }
                        else
                        {
                            BackupRestoreBkp = SetBackupProgressTitle();
                        }
                        // Halves the percentage: 80 shows as 40%, since these jobs run a second
                        // phase.
                        this.UpdateProgressforServerBackup(outAttrib, true);
                    }
                }
                else
                {
                    // Set when a VMware or Hyper-V set uploads in one phase, so its percentage is
                    // shown without mapping.
                    bool OnlyForServerBackup = false;

                    // Names that reach this branch belong to the second, cloud phase of a split
                    // job, so progress runs from 50 to 100.
                    if (outAttrib.fBackUpsetName.Contains("IDDiskImageBkset")
                        || outAttrib.fBackUpsetName.Contains("IDSystemImageBkset")
                        || outAttrib.fBackUpsetName.Contains("IDSQLServerBkset")
                        || outAttrib.fBackUpsetName.Contains(Constants.EXCH_BRICK_BKPSET)
                        || outAttrib.fBackUpsetName.StartsWith(Constants.EXCH_BKPSET)
                         || outAttrib.fBackUpsetName.StartsWith("IDSystemstateBkset")
                         || outAttrib.fBackUpsetName.Contains(Constants.OFFICE365_BKPSET)
                        || outAttrib.fBackUpsetName.Contains(Constants.VMWARE_BKPSET)
                        || outAttrib.fBackUpsetName.Contains("IDHyperVBkset")
                        )
                    {
                        ObjUtil.Write_TrayTrace("cloud backup started");
                        // VMware and Hyper-V sets that are neither local nor express upload in one
                        // phase and show the raw percentage.
                        if (!outAttrib.fBackUpsetName.ToLowerInvariant().EndsWith("[local]")
                            && !outAttrib.fBackUpsetName.ToLowerInvariant().EndsWith("[express]")
                            )
                        {
                            // An online VMware or Hyper-V set takes the raw percentage. Names
                            // ending in "[Local]" or "[Express]" use the 50-to-100 mapping.
                            if (outAttrib.fBackUpsetName.Contains(Constants.VMWARE_BKPSET)
                                || outAttrib.fBackUpsetName.Contains(Constants.HYPERV_BKPSET)
                                )
                            {
                                OnlyForServerBackup = true;
                            }
                        }

                        if (!OnlyForServerBackup)
                        {
                            // E.g. fTotpercentage "40" gives 50 + 20 = 70%.
                            this.ProgressPercentage = string.IsNullOrEmpty(outAttrib.fTotpercentage) ? "50%" : (50 + Int32.Parse(outAttrib.fTotpercentage) / 2).ToString() + "%";
                            // A fractional percentage such as "40.5" makes Int32.Parse throw on
                            // the text line, so ProgressValue is not set for that message.
                            this.ProgressValue = string.IsNullOrEmpty(outAttrib.fTotpercentage) ? 50 : 50 + Double.Parse(outAttrib.fTotpercentage) / 2;
                        }
                        else
                        {
                            // Raw percentage with no mapping: "40" shows "40%" and a bar of 40,
                            // and an empty value shows "0%".
                            this.ProgressPercentage = string.IsNullOrEmpty(outAttrib.fTotpercentage) ? "0%" : (Int32.Parse(outAttrib.fTotpercentage)).ToString() + "%";
                            this.ProgressValue = string.IsNullOrEmpty(outAttrib.fTotpercentage) ? 0 : Double.Parse(outAttrib.fTotpercentage);
                        }
                    }

                    else
                    {
                        // Plain file jobs: "42" shows "42%" and a bar of 42, and an empty value
                        // clears the text and sets the bar to 0.
                        this.ProgressPercentage = string.IsNullOrEmpty(outAttrib.fTotpercentage) ? "" : outAttrib.fTotpercentage + "%";
                        this.ProgressValue = string.IsNullOrEmpty(outAttrib.fTotpercentage) ? 0 : Double.Parse(outAttrib.fTotpercentage);
                        // Counts come from the per-file counters with the size in brackets, for
                        // example "12 (3 MB)".
                        CompletedFiles = outAttrib.FileBackedupFilesCount.ToString() + (!string.IsNullOrEmpty(outAttrib.FileCompletedSize) ? " (" + outAttrib.FileCompletedSize + ")" : "");
                        RemainingFiles = outAttrib.FileRemainingFilesCount.ToString() + (!string.IsNullOrEmpty(outAttrib.FileRemainingSize) ? " (" + outAttrib.FileRemainingSize + ")" : "");
                    }

                }

                string strSize = Util.ConvertToType("Double", outAttrib.fCumSize);
                
                // The amount sent is capped at the total, so the quota line never shows more than
                // 100%.
                long cumilativebandwidth_used = long.Parse(Util.ConvertToType("int64", outAttrib.fCumSize));
                // fTottrfrate is used as the total on the quota line. Both values must convert to
                // longs, or the file path and user name steps below are skipped.
                long fTottrfrate = long.Parse(Util.ConvertToType("int64", outAttrib.fTottrfrate));
                if (cumilativebandwidth_used > fTottrfrate)
                {
                    cumilativebandwidth_used = fTottrfrate;
                }

                // The transfer rate is added in brackets only when the message has one, after the
                // used-out-of-total text.
                if (!string.IsNullOrEmpty(outAttrib.fTrfrate))
                {
                    ProgressQuota = Util.FormatSize(cumilativebandwidth_used) + LocalizationUtility.GetLocalizationString("MSG_OUTOF") + Util.FormatSize(fTottrfrate) + "       (" + outAttrib.fTrfrate + ")";
                }
                else
                {
                    ProgressQuota = Util.FormatSize(cumilativebandwidth_used) + LocalizationUtility.GetLocalizationString("MSG_OUTOF") + Util.FormatSize(fTottrfrate);
                }

                // The last test uses the field optype, not the optType parameter.
                if (optType == 1 || optType == 5 || optype == 23)//Backup, Local Backup, Express backup
                {
                    // Backup text gets the full or incremental prefix from fType, and restore
                    // shows the raw name. Other optypes leave FilePath unchanged.
                    FilePath = FormatFileName(strFile, outAttrib.fType);
                }
                else if (optType == 2)//Restore
                {
                    FilePath = strFile;
                }

                // Image and server jobs have no single current file, so the path line is blanked
                // after it is set above.
                if (outAttrib.fDesc.Contains("Disk image")
                    || outAttrib.fDesc.Contains("System image")
                    || outAttrib.fDesc.Contains("VMware")
                    || outAttrib.fDesc.Contains("HyperVProgress")
                    || outAttrib.fDesc.Contains("Office365 backup")
                    || outAttrib.fDesc.Contains("ExchangeBkpProgress")
                    || outAttrib.fDesc.Contains("SystemStateBkpProgress")
                    || outAttrib.fDesc.Contains("BrickLevelBkpProgress")
                    || outAttrib.fDesc.Contains("SQLProgress")
                    || outAttrib.fDesc.Contains("OracleProgress"))
                {
                    this.FilePath = string.Empty;
                }

                // User name priority: the name in the message, then the profile value (read once
                // while sUserName is empty), then the cached sUserName.
                if (!string.IsNullOrEmpty(outAttrib.fUserName))
                {
                    // The message's name wins and is stored in UserName; sUserName is not changed.
                    this.UserName = outAttrib.fUserName;

                    this.FormattedUsername = GetFormattedUserName(this.UserName);
                }
                else if (string.IsNullOrEmpty(sUserName))
                {
                    // Fills sUserName, so later messages without a name take the else branch and
                    // skip the profile read.
                    ObjUtil.ReadUserProfile(Util.GetAppDataPath() + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
                    this.UserName = sUserName;

                    this.FormattedUsername = GetFormattedUserName(this.UserName);
                }
                else
                {
                    this.UserName = sUserName;

                    this.FormattedUsername = GetFormattedUserName(this.UserName);
                }
                // Repeats the assignment made in each branch above; the result is the same.
                FormattedUsername = GetFormattedUserName(this.UserName);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.UpdateProgressBar: " + ex.Message);
            }
        }

        /// <summary>
        /// True for image and server job descriptions. Unlike the other lists, OracleProgress is
        /// not included.
        /// </summary>
        private bool ChekBackupType(AttributeDetails outAttrib)
        {
            try
            {
                // Called from SetConstrolsVisibility to keep bandwidth usage visible for these job
                // types. A null fDesc throws here and returns false.
                if ((outAttrib.fDesc.Contains("Disk image")
                   || outAttrib.fDesc.Contains("System image")
                   || outAttrib.fDesc.Contains("VMware")
                   || outAttrib.fDesc.Contains("HyperVProgress")
                   || outAttrib.fDesc.Contains("Office365 backup")
                   || outAttrib.fDesc.Contains("ExchangeBkpProgress")
                   || outAttrib.fDesc.Contains("SystemStateBkpProgress")
                   || outAttrib.fDesc.Contains("BrickLevelBkpProgress")
                   || outAttrib.fDesc.Contains("SQLProgress")
                    ))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.ChekBackupType : " + ex.Message.ToString());
                return false;
            }
        }


        private string SetBackupProgressTitle()
        {
            try
            {
                // Returns the localized paused or in-progress header; an exception gives an empty
                // title.
                string backupStatusTitle = string.Empty;
                if (IsBackupPaused)
                {
                    backupStatusTitle = LocalizationUtility.GetLocalizationString("HDR_SCH_BACKUP_PAUSED");
                }
                else
                {
                    backupStatusTitle = LocalizationUtility.GetLocalizationString("HDR_SCH_BACKUP_INPROGRESS");
                }
                return backupStatusTitle;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds an English title from the backup set name. The fixed prefixes (Local, Express,
        /// Mapped drive, Default/Backup Now) return early. Otherwise the [local]/[express] suffix
        /// decides the prefix and the first matching set type decides the noun. The order of tests
        /// matters where names contain one another.
        /// </summary>
        private string FormatBackupProgressTitle(string backupsetName)
        {
            // Worked: "IDSQLServerBkset[Local]" gives "Local MS SQL backup is in progress..." and
            // "LocalBackupSet_1" gives "Local backup is in progress...". A name matching no set
            // type gives only the status text, with no prefix.
            string status = string.Empty;
            if (IsBackupPaused)
            {
                status = "backup is paused...";
            }
            else
            {
                status = "backup is in progress...";
            }
            string bkSetType = string.Empty;
            try
            {
                if (backupsetName.Contains("LocalBackupSet_"))
                {
                    bkSetType = "Local ";
                    return bkSetType + status;
                }

                if (backupsetName.Contains("ExpressBackupSet_"))
                {
                    bkSetType = "Express ";
                    return bkSetType + status;
                }
                if (backupsetName.Contains("MappedDriveBackupSet"))
                {
                    bkSetType = "Mapped drive ";
                    return bkSetType + status;
                }
                if (backupsetName.Contains("Default BackupSet_") || backupsetName.Contains(AppResourceDictionary.Resources.GetResource("BackupNowSetName")))
                {
                    bkSetType = "Online ";
                    return bkSetType + status;
                }

                // The suffix test ignores case, so "[LOCAL]" also gives "Local ". The early-return
                // names above are tested case-sensitively.
                if (backupsetName.ToLowerInvariant().Contains("[local]"))
                {
                    bkSetType = "Local ";
                }
                else if (backupsetName.ToLowerInvariant().Contains("[express]"))
                {
                    bkSetType = "Express ";
                }
                else
                {
                    bkSetType = "Online ";
                }

                if (backupsetName.Contains("IDDiskImageBkset"))
                {
                    return bkSetType + "drive image " + status;
                }
                else if (backupsetName.Contains("IDSystemImageBkset"))
                {
                    return bkSetType + "system image " + status;
                }
                else if (backupsetName.Contains("IDMachineBkset"))
                {
                    return bkSetType + "entire machine " + status;
                }
                else if (backupsetName.Contains("IDSQLServerBkset"))
                {
                    return bkSetType + "MS SQL " + status;
                }
                else if (backupsetName.Contains(Constants.EXCH_BRICK_BKPSET))
                {
                    // EXCH_BRICK_BKPSET is tested before EXCH_BKPSET, so a name containing both
                    // gets the brick-level title.
                    return bkSetType + "Exchange brick-level " + status;
                }
                else if (backupsetName.Contains(Constants.ORACLE_BKPSET_NAME))
                {
                    return bkSetType + "Oracle Server " + status;
                }
                else if (backupsetName.Contains(Constants.HYPERV_BKPSET))
                {
                    return bkSetType + "Hyper-V " + status;
                }
                else if (backupsetName.Contains(Constants.OFFICE365_BKPSET))
                {
                    return bkSetType + "Microsoft 365 " + status;
                }
                else if (backupsetName.Contains(Constants.EXCH_BKPSET))
                {
                    return bkSetType + "Exchange Server " + status;
                }
                else if (backupsetName.Contains(Constants.SHP_BKPSET))
                {
                    return bkSetType + "Sharepoint Server " + status;
                }
                else if (backupsetName.Contains("IDSystemstateBkset"))
                {
                    return bkSetType + "System State " + status;
                }
                else if (backupsetName.Contains(Constants.VMWARE_BKPSET))
                {
                    return bkSetType + "VMware " + status;
                }

                return status;
            }
            catch (Exception ex)
            {
                // A null name throws at the first Contains and returns the bare status.
                return status;
            }
        }


        /// <summary>
        /// fTotpercentage must be an integer string or this throws and is logged. The halved path
        /// uses integer division.
        /// </summary>
        private void UpdateProgressforServerBackup(AttributeDetails fAttributes, bool showfor50Percent = false)
        {
            try
            {   
                ObjUtil.Write_TrayTrace("UpdateProgressforServerBackup call");
                if (showfor50Percent)
                {
                    // Worked: "81" gives "40%" and a bar of 40, because 81 / 2 is 40 in integer
                    // division.
                    ProgressPercentage = (((Int32.Parse(fAttributes.fTotpercentage)) / 2).ToString()) + "%";
                    ProgressValue = (Int32.Parse(fAttributes.fTotpercentage)) / 2;
                }
                else
                {
                    // On the unhalved path the text is copied as sent. "40.5" shows "40.5%", which
                    // ProgressPercentage passes through unchanged.
                    ProgressPercentage = fAttributes.fTotpercentage + "%";
                    ProgressValue = Double.Parse(fAttributes.fTotpercentage);
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.UpdateProgressforServerBackup : " + ex.Message.ToString());
            }
        }


        /// <summary>
        /// Returns the text between strAttribName and the next double quote. It returns empty when
        /// the name is missing or the value is empty. fname values are XML-unescaped.
        /// </summary>
        private static string GetAttributeValue(string strAttribName, string sTemp_str)
        {
            int istStart = 0;
            int istEnd = 0;

            try
            {
                // IndexOf finds the first occurrence anywhere, including inside a longer attribute
                // name that ends with the same text. In fname="a&amp;b.txt"/> the value
                // a&amp;b.txt is cut at the next quote and decoded to a&b.txt.
                istStart = sTemp_str.IndexOf(strAttribName);

                if (istStart >= 0)
                {
                    istStart += strAttribName.Length;
                    istEnd = sTemp_str.IndexOf("\"", istStart);

                    // An empty value (two quotes in a row) or a missing closing quote returns "".
                    if ((istEnd > 0) && ((istEnd - istStart) > 0))
                    {
                        if (strAttribName == "fname=\"")
                            return xmlCharConversion(sTemp_str.Substring(istStart, (istEnd - istStart)).Replace("\"/>", ""), true);
                        else
                            return sTemp_str.Substring(istStart, (istEnd - istStart));
                    }
                    else
                    {
                        return "";
                    }
                }
                else
                {
                    return "";
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// bToXML true decodes entities, false encodes them. When encoding, "&amp;" is replaced
        /// first so the new entities are not escaped twice. When decoding, "&amp;amp;" goes first,
        /// so "&amp;amp;lt;" becomes "&lt;".
        /// </summary>
        private static string xmlCharConversion(string sData, bool bToXML)
        {
            try
            {
                if (bToXML)
                {
                    // Worked: &quot;a&quot; &gt; b decodes to "a" > b.
                    sData = sData.Replace("&amp;", "&");
                    sData = sData.Replace("&apos;", "'");
                    sData = sData.Replace("&quot;", "\"");
                    sData = sData.Replace("&gt;", ">");
                    sData = sData.Replace("&lt;", "<");
                }
                else if (!bToXML)
                {
                    // Worked: a<b & c encodes to a&lt;b &amp; c.
                    sData = sData.Replace("&", "&amp;");
                    sData = sData.Replace("'", "&apos;");
                    sData = sData.Replace("\"", "&quot;");
                    sData = sData.Replace(">", "&gt;");
                    sData = sData.Replace("<", "&lt;");
                }
                return sData;
            }
            catch
            {
                return sData;
            }
        }

        /// <summary>
        /// Type "1" gets the full-backup prefix and "2" the incremental prefix; any other type is
        /// shown unprefixed.
        /// </summary>
        private string FormatFileName(string filename, string type)
        {
            try
            {
                // A null type falls to the default case and returns the name unprefixed.
                switch (type)
                {
                    case "1":
                        return LocalizationUtility.GetLocalizationString("MSG_FULLBKP") + filename;
                    case "2":
                        return LocalizationUtility.GetLocalizationString("MSG_INCRMTLBKP") + filename;
                    default:
                        return filename;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.FormatFileName: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Shows or hides the detail panel as a group. Restores never show the pause button. Hiding
        /// the panel also starts the dummy bar.
        /// </summary>
        public bool SetResetBkpProgressctl(bool bVisible)
        {
            try
            {
                // Runs in this order: panel flags, the pause button by title, the quota line, then
                // the placeholder timer. Callers that hide single controls must do so after this
                // call. It returns false only when a step threw.
                IsProgressPercentageVisible = bVisible;
                RemainingFileVisibility = bVisible;
                CompletedFileVisibility = bVisible;
                TimeElapsedVisibility = bVisible;
                EstimatedTimeVisibility = bVisible;
                // Detects a restore by a localized word in the title, so the test depends on the
                // current language.
                if (BackupRestoreBkp.ToLowerInvariant().Contains(LocalizationUtility.GetLocalizationString("MSG_OPTIT_REST")))
                {
                    PauseResumeBtnVisibility = false;

                }
                else
                {
                    PauseResumeBtnVisibility = bVisible;
                }

                ProgressQuotaVisibility = bVisible;

                if (!bVisible)
                {
                    // Showing the panel does not stop the placeholder; UpdateProgressBar stops it
                    // when real progress arrives.
                    EnableDisableTimer(true);
                }
                return true;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in showprogressviewmodel.SetResetBkpProgressctl: " + ex.Message);
                return false;
            }

        }
        //to update the pause and resume button tooltip based on the argument
        public void SetRestPauseStatus(object bPause)
        {
            try
            {
                // A non-bool argument fails this cast before anything changes, and the exception
                // is logged. Unlike PauseCommandExecute, nothing is written to the profile or sent
                // to the service.
                bPauseBkp = (bool)bPause;

                string strTooltip = LocalizationUtility.GetLocalizationString("TT_RESUMESCHBACKUP");
                if (!(bool)bPause)
                {
                    strTooltip = LocalizationUtility.GetLocalizationString("TT_PAUSESCHBACKUP");
                }

                SetPauseRestoreBtnTooltip = strTooltip;

                string strpaused = LocalizationUtility.GetLocalizationString("MSG_PROGRESS_PAUSED");
                string strInProgress = LocalizationUtility.GetLocalizationString("MSG_PROGRESS_IN_PROGRESS");

                if ((bool)bPause)
                {
                    // Swaps only the localized status word in the existing title; a title without
                    // that word stays unchanged.
                    BackupRestoreBkp = BackupRestoreBkp.Replace(strInProgress, strpaused);
                    // Swaps the localized status word inside the current title and freezes the
                    // clock.
                    IsBackupPaused = true;
                    // Stopping the stopwatch freezes the shown time while the tick timer keeps
                    // redrawing the same value.
                    backupElapsed_Stopwatch.Stop();
                }
                else
                {

                    BackupRestoreBkp = BackupRestoreBkp.Replace(strpaused, strInProgress);
                    IsBackupPaused = false;
                    backupElapsed_Stopwatch.Start();

                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.SetRestPauseStatus: " + ex.Message);
            }
        }

        #endregion
        /// <summary>
        /// Stops and zeroes the stopwatch but leaves StartMillisecond. The next start recomputes it
        /// from the message.
        /// </summary>
        public void ResetTimer()
        {
            try
            {
                // Stopping the tick timer as well means the next clock-start guard sees it
                // disabled and starts the clock again.
                backupElapsed_Timer.Stop();
                backupElapsed_Stopwatch.Stop();
                backupElapsed_Stopwatch.Reset();
            }
            catch (Exception ex) { ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.ResetTimer: " + ex.Message.ToString()); }
        }

        public void SetProgressBarValue(int nValue)
        {
            try
            {
                // Sets only the bar; the percentage text is left as it is.
                ProgressValue = nValue;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.SetProgressBarValue: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Bandwidth is shown for image/server jobs and plain online backups, and hidden for local,
        /// express and restore jobs. When there is no file name or the list is still being
        /// prepared, bandwidth and pause are hidden whatever the job type.
        /// </summary>
        public void SetConstrolsVisibility(string sSchOpName, AttributeDetails attribs, int optype = 0)
        {
            try
            {
                // Worked: optype 5 with fName "a.txt" and a file already shown hides bandwidth and
                // shows pause. An image job or an unlisted optype sets only bandwidth and leaves
                // pause as it was.
                if (ChekBackupType(attribs))
                {
                    this.BandWidthUsageVisibility = true;
                }
                else if (optype == 5)
                {

                    this.BandWidthUsageVisibility = false;
                    this.PauseResumeBtnVisibility = true;
                }
                else if (optype == 23)
                {
                    this.BandWidthUsageVisibility = false;
                    this.PauseResumeBtnVisibility = true;
                }
                else if (optype == 2)//restore
                {
                    this.BandWidthUsageVisibility = false;
                    this.PauseResumeBtnVisibility = false;

                }
                else
                {
                    this.BandWidthUsageVisibility = true;
                }
                // The fName test comes first, so an empty name hides both controls before FilePath
                // is read.
                if (String.IsNullOrEmpty(attribs.fName) || this.FilePath.Equals("Preparing file list..."))
                {
                    this.BandWidthUsageVisibility = false;
                    this.PauseResumeBtnVisibility = false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.SetConstrolsVisibility: " + ex.Message.ToString());
            }
        }

        //elpased timer start
        private void BackupTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {               
                // Worked: a StartMillisecond of 3723000 plus 5000 ms on the stopwatch shows
                // 01:02:08.
                TimeSpan tSpan = System.TimeSpan.FromMilliseconds(this.StartMillisecond + this.backupElapsed_Stopwatch.ElapsedMilliseconds);
                String tTime = String.Format("{0:D2}:{1:D2}:{2:D2}", (int)Math.Floor(tSpan.TotalHours), tSpan.Minutes, tSpan.Seconds);
                ElapsedTime = tTime;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.BackupTimer_Elapsed" + ex.Message);
            }
        }

        /// <summary>
        /// Writes "3" to the backup or restore termination file to stop the job, and clears the
        /// pause flags for a backup. The sleep gives the service a second before the window closes.
        /// If the user declines, nothing changes.
        /// </summary>
        public void StopProgressCommandExecute(object o)
        {
            try
            {
                string opType = string.Empty;
                // The operation comes from the title text, so a title without the localized
                // restore word is treated as a backup.
                if (this.BackupRestoreBkp.ToLowerInvariant().Contains(LocalizationUtility.GetLocalizationString("MSG_OPTIT_REST")))
                {
                    opType = LocalizationUtility.GetLocalizationString("MSG_OPTIT_REST");
                }
                else
                {
                    opType = LocalizationUtility.GetLocalizationString("MSG_OPTIT_BKP");
                }
                bool bStop = BriveDorMessageBoxForm.ShowYesNoDialog(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_STOPSCHEDULEDBKP"), opType), PopupType.Button_StopSchedulePopUp, WindowType.Scheduler);

                if (bStop)
                {
                    // Compares with the localized backup word chosen above, so this branch follows
                    // the same title test.
                    if (opType == LocalizationUtility.GetLocalizationString("MSG_OPTIT_BKP"))
                    {
                        ObjUtil.WriteintoUTF8file(AppPath, SCH_TERM_FILE, "3", true);
                        // This path includes UserName, so the per-user settings folder follows the
                        // name last shown in the window.
                        ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\" + UserName + @"\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", "0");
                        ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", "0");
                    }
                    else
                    {
                        // Restore stops only through its termination file; no pause keys are
                        // cleared.
                        ObjUtil.WriteintoUTF8file(AppPath, SCH_RESTORE_TERM_FILE, "3", true);
                    }
                    this.ResetTimer();

                    Thread.Sleep(1000);

                    if (CloseAppEvent != null)
                    {
                        CloseAppEvent();
                    }

                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.StopProgressCommandExecute " + ex.Message);
            }
        }

        /// <summary>
        /// Toggles pause. It updates the title, freezes or resumes the elapsed clock, records the
        /// state in both profile files, and tells the service over TCP. The profile writes come
        /// before the TCP message.
        /// </summary>
        public void PauseCommandExecute(object o)
        {
            try
            {
                string paused = LocalizationUtility.GetLocalizationString("MSG_PROGRESS_PAUSED");
                string inProgress = LocalizationUtility.GetLocalizationString("MSG_PROGRESS_IN_PROGRESS");
                // The toggle reads bPauseBkp, not IsBackupPaused. The tooltip is not changed here;
                // it changes only through SetRestPauseStatus or a language change.
                if (bPauseBkp)
                {
                    BackupRestoreBkp = BackupRestoreBkp.Replace(paused, inProgress);
                    bPauseBkp = false;
                    this.backupElapsed_Stopwatch.Start();
                    ObjUtil.WriteUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", "0");
                    ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\" + UserName + @"\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", "0");

                    IsBackupPaused = false;
                    SendTcpMessage("0");
                }
                else
                {
                    // The swap works only if the title contains the localized in-progress word.
                    // Otherwise the title stays as it was while the state still changes.
                    BackupRestoreBkp = BackupRestoreBkp.Replace(inProgress, paused);

                    bPauseBkp = true;
                    this.backupElapsed_Stopwatch.Stop();

                    ObjUtil.WriteUserProfile(AppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", "1");
                    ObjUtil.WriteUserProfile(AppPath + IBCOMMON + "\\" + UserName + @"\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", "1");

                    IsBackupPaused = true;
                    SendTcpMessage("1");
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.PauseCommandExecute : " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Optype 5 (local backup) sends a local-backup pause; every other optype, restore
        /// included, sends a backup pause. The status is also stored in the ini params.
        /// </summary>
        private void SendTcpMessage(string status)
        {
            try
            {
                var trayHelper = TrayViewModelService.Instance.SchedulerHelper;
                // optype is the field from the latest progress message, so the pause type follows
                // the last message received.
                if (optype == 5)
                {
                    TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.LocalBackup, UserName, status));
                }
                else
                {
                    TCPClientWrapper.Instance.SendMessage(new PauseCommand(PauseType.Backup, UserName, status));
                }
                // Same key that the completion handler resets to "0".
                trayHelper.AddToIniParams("PauseStatus", status);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_TrayTrace("Error in ShowProgressViewModel.SendTcpMessage : " + ex.Message.ToString());
            }
        }
    }
}
