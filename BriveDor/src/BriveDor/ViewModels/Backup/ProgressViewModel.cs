/*
 * Turns backup progress messages into the bindable text and numbers shown by a progress view,
 * keeps a one-second elapsed-time clock, and handles the stop, pause and expand commands.
 * FillProgressDetails is called for each message and is the main entry point. It keeps only
 * messages for the tracked backup set or for a server-type set, starts the clock on the first of
 * them, fills the labels, and maps the engine's percentage onto the bar. The clock is the
 * engine-reported StartMillisecond plus a local Stopwatch, and each tick of backupTimer formats
 * the sum into ElapsedTime. Pause and stop are passed to the backup engine through a per-user
 * PAUSEBACKUP profile entry, a terminate text file and a TCP stop command, while
 * ViewModelService.IsBackupPauseClicked carries the pause state to the timer thread.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Windows.Threading;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.Utility;
using GarviNix.TCP;
using GarviNix.Utility;
using GarviNix.AppResource;
using Client.Utility;

namespace BriveDor.ViewModels.Backup
{
    /// <summary>
    /// Shared progress view model that is reached through Instance; the constructor is public, so
    /// the single shared object exists only for callers that go through Instance.
    /// </summary>
    class ProgressViewModel : BaseViewModel
    {
        #region Singleton

        /// <summary>
        /// Lock object that guards only the lazy creation inside Instance.
        /// </summary>
        private static readonly object padlock = new object();
        private static ProgressViewModel instance = null;

        /// <summary>
        /// Uses double-checked locking: the outer null test skips the lock once the object exists,
        /// and the inner test stops two threads that both saw null from each building an instance.
        /// </summary>
        public static ProgressViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (padlock)
                    {
                        if (instance == null)
                        {
                            instance = new ProgressViewModel();
                        }
                    }
                }

                return instance;
            }
        }

        #endregion

        #region commands

        /// <summary>
        /// All three commands are created in the constructor, and the can-execute delegate of each
        /// always returns true.
        /// </summary>
        public RelayCommand StopProgressCommand { get; set; }
        public RelayCommand PauseCommand { get; private set; }
        public RelayCommand ExpandProgressCommand { get; private set; }

        #endregion
        #region attributes

        /// <summary>
        /// Indeterminate "preparing" value that ProgressTimer_Tick moves through 0 to 99 and then
        /// wraps back to 0.
        /// </summary>
        double preparingProgresValue;
        /// <summary>
        /// The display strings start empty rather than null because PauseCommandExecute calls
        /// Replace on ProgressTitle and ServerBackupMessage, and Replace on a null string throws.
        /// </summary>
        string elapsedTime = string.Empty;
        string estimatedTimeLeft = string.Empty;
        string completedFiles = string.Empty;
        string remainingFiles = string.Empty;
        string progressTitle = string.Empty;
        string serverbackupmessage = string.Empty;
        string progressDescription = string.Empty;
        string backupsetName = string.Empty;
        string fullbackupsetName = string.Empty;
        string _fileInProgress = string.Empty;
        string progressPercentage = string.Empty;
        /// <summary>
        /// Local pause state; PauseCommandExecute mirrors it into the user profile and into
        /// ViewModelService.IsBackupPauseClicked.
        /// </summary>
        bool isBackupPaused;
        bool isPauseVisible;
        bool showConnecting;
        bool isProgressBarVisible;
        double progressValue;

        /// <summary>
        /// Created lazily by StartTimer and used only to animate PreparingProgresValue.
        /// </summary>
        private System.Timers.Timer progressTimer;
        /// <summary>
        /// Ticks once a second to refresh ElapsedTime; FillProgressDetails also reads its Enabled
        /// flag to tell the first progress message apart from later ones.
        /// </summary>
        System.Timers.Timer backupTimer;
        /// <summary>
        /// Measures the time that has passed locally since timing started or was last resumed; the
        /// tick adds it to StartMillisecond.
        /// </summary>
        public Stopwatch backupElapsed_Stopwatch;
        /// <summary>
        /// Elapsed time in milliseconds that the engine had already counted when local timing
        /// began; for example, "01:02:03" gives 3,723,000.
        /// </summary>
        public long StartMillisecond;
        
        #endregion

        #region properties

        /// <summary>
        /// Each setter below returns early when the value is unchanged, so bindings are notified
        /// only of real changes; ShowConnecting is the one exception.
        /// </summary>
        public double PreparingProgresValue
        {
            get
            {
                return preparingProgresValue;
            }
            set
            {
                if (preparingProgresValue == value)
                {
                    return;
                }
                preparingProgresValue = value;
                this.RaisePropertyChanged("PreparingProgresValue");
            }
        }

        public string ElapsedTime
        {
            get
            {
                return elapsedTime;
            }
            set
            {
                if (elapsedTime == value)
                {
                    return;
                }
                elapsedTime = value;
                this.RaisePropertyChanged("ElapsedTime");
            }
        }

        public string EstimatedTimeLeft
        {
            get
            {
                return estimatedTimeLeft;
            }
            set
            {
                if (estimatedTimeLeft == value)
                {
                    return;
                }
                estimatedTimeLeft = value;
                this.RaisePropertyChanged("EstimatedTimeLeft");
            }
        }

        public string CompletedFiles
        {
            get
            {
                return completedFiles;
            }
            set
            {
                if (completedFiles == value)
                {
                    return;
                }
                completedFiles = value;
                this.RaisePropertyChanged("CompletedFiles");
            }
        }

        public string RemainingFiles
        {
            get
            {
                return remainingFiles;
            }
            set
            {
                if (remainingFiles == value)
                {
                    return;
                }
                remainingFiles = value;
                this.RaisePropertyChanged("RemainingFiles");
            }
        }

        public bool IsBackupPaused
        {
            get
            {
                return isBackupPaused;
            }
            set
            {
                if (isBackupPaused == value)
                {
                    return;
                }
                isBackupPaused = value;
                this.RaisePropertyChanged("IsBackupPaused");
            }
        }

        public bool IsPauseVisible
        {
            get
            {
                return isPauseVisible;
            }
            set
            {
                if (isPauseVisible == value)
                {
                    return;
                }
                isPauseVisible = value;
                this.RaisePropertyChanged("IsPauseVisible");
            }
        }

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value is the same, so setting
        /// true a second time still notifies the view.
        /// </summary>
        public bool ShowConnecting
        {
            get
            {
                return showConnecting;
            }
            set
            {
                showConnecting = value;
                this.RaisePropertyChanged("ShowConnecting");
            }
        }

        /// <summary>
        /// Uses the inverted guard, which has the same effect as the early return in the other
        /// setters.
        /// </summary>
        public bool IsProgressBarVisible
        {
            get
            {
                return isProgressBarVisible;
            }
            set
            {
                if (isProgressBarVisible != value)
                {
                    isProgressBarVisible = value;
                    this.RaisePropertyChanged("IsProgressBarVisible");
                }
            }
        }

        public string ProgressTitle
        {
            get
            {
                return progressTitle;
            }
            set
            {
                if (progressTitle == value)
                {
                    return;
                }
                progressTitle = value;
                this.RaisePropertyChanged("ProgressTitle");
            }
        }
        public string ServerBackupMessage
        {
            get
            {
                return serverbackupmessage;
            }
            set
            {
                if (serverbackupmessage == value)
                {
                    return;
                }
                serverbackupmessage = value;
                this.RaisePropertyChanged("ServerBackupMessage");
            }
        }

        public string ProgressDescription
        {
            get
            {
                return progressDescription;
            }
            set
            {
                if (progressDescription == value)
                {
                    return;
                }
                progressDescription = value;
                this.RaisePropertyChanged("ProgressDescription");
            }
        }

        public string BackupsetName
        {
            get
            {
                return backupsetName;
            }
            set
            {
                if (backupsetName == value)
                {
                    return;
                }
                backupsetName = value;
                this.RaisePropertyChanged("BackupsetName");
            }
        }
        public string FullBackupsetName
        {
            get
            {
                return fullbackupsetName;
            }
            set
            {
                if (fullbackupsetName == value)
                {
                    return;
                }
                fullbackupsetName = value;
                this.RaisePropertyChanged("FullBackupsetName");
            }
        }
        public string FileInProgress
        {
            get
            {
                return _fileInProgress;
            }
            set
            {
                if (_fileInProgress == value)
                {
                    return;
                }
                _fileInProgress = value;
                this.RaisePropertyChanged("FileInProgress");
            }
        }

        /// <summary>
        /// Strips '%' and spaces, and if the rest is an integer it stores it capped at 100 with '%'
        /// added: "150" becomes "100%" and " 42 % " becomes "42%". Text that is not an integer,
        /// such as "", "%" or "12.5%", is stored as given, and negatives are not raised to zero.
        /// The equality test compares the raw input with the stored formatted text, so assigning
        /// "42" while "42%" is stored still raises PropertyChanged. The value must not be null,
        /// because Replace is called on it.
        /// </summary>
        public string ProgressPercentage
        {
            get
            {
                return progressPercentage;
            }
            set
            {
                if (progressPercentage == value)
                {
                    return;
                }
                int p;
                if (int.TryParse(value.Replace("%", "").Trim(), out p))
                {
                    progressPercentage = Math.Min(p, 100) + "%";
                }
                else
                {
                    progressPercentage = value;
                }

                this.RaisePropertyChanged("ProgressPercentage");
            }
        }

        /// <summary>
        /// Bar value, normally 0 to 100; unlike ProgressPercentage it is not capped.
        /// </summary>
        public double ProgressValue
        {
            get
            {
                return progressValue;
            }
            set
            {
                if (progressValue == value)
                {
                    return;
                }
                progressValue = value;
                this.RaisePropertyChanged("ProgressValue");
            }
        }

        #endregion
        #region Constructor
        /// <summary>
        /// constructor
        /// </summary>
        public ProgressViewModel()
        {
            // Each command forwards its parameter to the matching Execute method below.
            StopProgressCommand = new RelayCommand((o) => StopProgressCommandExecute(o), (o) => true);
            PauseCommand = new RelayCommand((o) => PauseCommandExecute(o), (o) => true);
            ExpandProgressCommand = new RelayCommand((o) => ExpandProgressCommandExecute(o), (o) => true);

            // System.Timers.Timer raises Elapsed on a thread-pool thread, so BackupTimer_Elapsed
            // runs off the UI thread and sets its properties from there.
            backupTimer = new System.Timers.Timer();
            backupTimer.Interval = 1000;
            backupTimer.Elapsed += BackupTimer_Elapsed;
            // Created once here; StartBackupTimer builds a new one only if this field has been set
            // to null.
            backupElapsed_Stopwatch = new Stopwatch();
        }
        #endregion

        #region command executables

        /// <summary>
        /// stop progress command execute
        /// </summary>
        /// <param name="o"></param>

        public void StopProgressCommandExecute(object o)
        {
            try
            {
                // ShowConnecting is raised before the stop is sent and is not cleared here or in
                // StopBackup.
                ObjUtil.Write_UITrace("StopProgressCommandExecute : ");
                ShowConnecting = true;
                StopBackup();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ProgressViewModel.StopProgressCommandExecute : " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// Expand progress command execute
        /// </summary>
        /// <param name="o">Expand Progress Object</param>
        public void ExpandProgressCommandExecute(object o)
        {
            try
            {

                // The parameter goes through ToString and Boolean.Parse, so it must be a bool or
                // the text "True" or "False" in any letter case. Any other text, or null, ends in
                // the catch and is only logged.
                BackupViewModelService.Instance.RaiseExpandProgress(Boolean.Parse(o.ToString()));

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ProgressViewModel.ExpandProgressCommandExecute : " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// With no bool argument this toggles the pause state; with a bool it sets the pause state
        /// to that value.
        /// </summary>
        public void PauseCommandExecute(object o)
        {
            try
            {
                // Case traced: when paused is false and o is true, IsBackupPaused is set to false
                // (no change) and the toggle below turns it true. When o already equals the
                // current state, the method returns without writing anything.
                if (o is bool)
                {
                    if ((bool)o == IsBackupPaused)
                        return;
                    IsBackupPaused = !(bool)o;
                }
                // This single toggle does the switch on both paths: on its own when there is no
                // bool, or after the pre-inversion above when there is one.
                IsBackupPaused = !IsBackupPaused;
                // The service holds the engine while the account's PAUSEBACKUP reads "1".
                ObjUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + CurrentUserData.Username + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", IsBackupPaused ? "1" : "0");

                // The localized phrases act as search tokens inside the current title and server
                // message. Text that does not contain the exact phrase stays unchanged until
                // FillProgressDetails rebuilds the title, and that rebuild reads IsBackupPaused.
                var Paused = LocalizationUtility.GetLocalizationString("MSG_PROGRESS_PAUSED");
                var InProgress = LocalizationUtility.GetLocalizationString("MSG_PROGRESS_IN_PROGRESS");
                
                if (IsBackupPaused)
                {
                    ProgressTitle = ProgressTitle.Replace(InProgress, Paused);
                    ServerBackupMessage = ServerBackupMessage.Replace(InProgress, Paused);
                    // Stopping both backupTimer and the stopwatch freezes the shown time. On
                    // resume, Stopwatch.Start continues from the accumulated value without
                    // resetting, so the clock picks up where it stopped.
                    BackupViewModelService.Instance.IsBackupPauseResume = false;
                    // BackupTimer_Elapsed checks this flag on every tick, and
                    // SetDefaultsForProgressData clears it.
                    ViewModelService.Instance.IsBackupPauseClicked = true;
                    backupTimer.Stop();
                    backupElapsed_Stopwatch.Stop();
                }
                else
                {
                    ProgressTitle = ProgressTitle.Replace(Paused, InProgress);
                    ServerBackupMessage = ServerBackupMessage.Replace(Paused, InProgress);
                    BackupViewModelService.Instance.IsBackupPauseResume = true;
                    ViewModelService.Instance.IsBackupPauseClicked = false;
                    backupTimer.Start();
                    backupElapsed_Stopwatch.Start();
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ProgressViewModel.PauseCommandExecute : " + ex.Message.ToString());
            }
        }
        #endregion

        #region functions

        /// <summary>
        /// Stop execute for stoping the backup in progress
        /// </summary>

        public void StopBackup()
        {
            try
            {
                // The UI and service flags are cleared first, so the view shows the backup as
                // stopped even when the later file write or TCP send fails and is only logged.
                ViewModelService.Instance.IsBackupInProgress = false;
                IsPauseVisible = false;
                BackupViewModelService.Instance.IsDataBackingUp = false;

                // Stopping backupTimer makes its Enabled flag false, so the next matching progress
                // message takes FillProgressDetails' first-message path. The stopwatch is not
                // reset here; StartBackupTimer resets it.
                StopTimer();
                StopBackupTimer();
                BackupViewModelService.Instance.RaiseStopBackup();

                // Clears the pause flag, because FillProgressDetails starts timing on a first
                // message only when the backup is not paused.
                IsBackupPaused = false;

                // The engine stops once the backup's terminate file reads "3".
                ObjUtil.WriteintoUTF8file(GlobalOp.sAppPath, "backup_term_" + CurrentUserData.Username + ".txt", "3", true);
                // Sends a stop command for the current user over the shared TCP client. If writing
                // the terminate file throws, this line is skipped.
                TCPClientWrapper.Instance.SendMessage(new BkpRestStopCommand(CurrentUserData.Username, true, "1"));
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ProgressViewModel.StopBackup : " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Makes the progress bar area visible; FillProgressDetails calls it for every message that
        /// passes its filter.
        /// </summary>
        private void SetProgressBarGridVisible()
        {
            IsProgressBarVisible = true;
        }

        /// <summary>
        /// Clears the displayed text, percentage and bar value, and the pause-clicked flag. It
        /// leaves IsBackupPaused, ElapsedTime, EstimatedTimeLeft, the set names and both timers
        /// untouched. Assigning "" to ProgressPercentage stores "" because the integer parse fails.
        /// Exceptions here are swallowed without logging.
        /// </summary>
        public void SetDefaultsForProgressData()
        {
            try
            {
                ProgressTitle = string.Empty;
                ProgressPercentage = string.Empty;
                ServerBackupMessage = string.Empty;
                ProgressValue = 0;
                FileInProgress = string.Empty;
                ProgressDescription = string.Empty;
                CompletedFiles = string.Empty;
                RemainingFiles = string.Empty;
                ViewModelService.Instance.IsBackupPauseClicked = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles one progress message: fAttributes carries the engine's fields, BackupSetName is
        /// the set the view is tracking, and response supplies IsCached, Contents and UserName.
        /// Matching messages start timing, fill the labels and set the percentage. Other messages
        /// only update the title or description from fDesc. Any exception is logged, which can
        /// leave the fields partly updated.
        /// </summary>
        internal void FillProgressDetails(AttributeDetails fAttributes, string BackupSetName,ProgressResponse response)
        {
            try
            {
                // At least one of percentage, file name or set name has to be present; otherwise
                // only the fDesc-based else branch runs.
                if (!string.IsNullOrEmpty(fAttributes.FileTotalPercentage)
                    || !string.IsNullOrEmpty(fAttributes.FileName)
                     || !string.IsNullOrEmpty(fAttributes.fBackUpsetName))
                {
                    // Because && binds tighter than ||, this reads (name matches && not preparing
                    // && not retrying) || (server-type set name or description). A name matches
                    // when the text before the first '_' is the same in both names, for example
                    // "Default BackupSet_a" and "Default BackupSet_b", or when it contains the
                    // BackupNow resource name. The server-type half ignores fDesc, and an Oracle
                    // description counts only with a percentage. fBackUpsetName must not be null
                    // here.
                    if (((BackupSetName !=null && BackupSetName.Split('_')[0] == fAttributes.fBackUpsetName.Split('_')[0]) ||
                        fAttributes.fBackUpsetName.Contains(ResourceDictionary.Resources.GetResource("BackupNowSetName"))) &&
                        fAttributes.fDesc != "MSG_PREP_FILE_LIST" && fAttributes.fDesc != "MSG_RETRYING"
                        ||
                        (fAttributes.fBackUpsetName.Contains("IDSQLServerBkset") ||
                            fAttributes.fBackUpsetName.Contains("IDSystemstateBkset") ||
                            fAttributes.fBackUpsetName.StartsWith(Constants.ORACLE_BKPSET_NAME) ||
                            fAttributes.fBackUpsetName.Contains("IDHyperVBkset") ||
                            fAttributes.fBackUpsetName.Contains(Constants.EXCH_BRICK_BKPSET) ||
                            fAttributes.fBackUpsetName.StartsWith(Constants.EXCH_BKPSET)||
                            fAttributes.fBackUpsetName.StartsWith(Constants.SHP_BKPSET) ||
                            fAttributes.fBackUpsetName.Contains(Constants.OFFICE365_BKPSET) ||
                            (fAttributes.fBackUpsetName.Contains(Constants.VMWARE_BKPSET)) ||
                            fAttributes.fBackUpsetName.Contains(Constants.SYSTEM_BKPSET) ||
                            fAttributes.fBackUpsetName.Contains("IDDiskImageBkset") || fAttributes.fBackUpsetName.Contains("IDSystemImageBkset") ||
                            fAttributes.fDesc.Contains("Disk image") || fAttributes.fDesc.Contains("System image") || fAttributes.fDesc.Contains("VMware") ||
                            fAttributes.fDesc.Contains("HyperVProgress") || fAttributes.fDesc.Contains("Office365 backup") || fAttributes.fDesc.Contains("ExchangeBkpProgress") ||
                            fAttributes.fDesc.Contains("SystemStateBkpProgress") || fAttributes.fDesc.Contains("BrickLevelBkpProgress") || fAttributes.fDesc.Contains("SQLProgress") ||
                            (fAttributes.fDesc.Contains("OracleProgress") && !string.IsNullOrEmpty(fAttributes.FileTotalPercentage))))
                    {
                        // A retry message can get in only through the server-type half. For VMware
                        // or Hyper-V it hides the bar and shows the localized text, or the raw key
                        // if there is no translation, then returns before timing or counts are
                        // touched. For other set types it continues into the normal fill.
                        if (fAttributes.fDesc == "MSG_RETRYING")
                        {
                            if (fAttributes.fBackUpsetName.Contains(Constants.VMWARE_BKPSET) || fAttributes.fBackUpsetName.Contains(Constants.HYPERV_BKPSET))
                            {
                                IsProgressBarVisible = false;
                                var res1 = LocalizationUtility.GetLocalizationString(fAttributes.fDesc);
                                if (string.IsNullOrEmpty(res1))
                                    res1 = fAttributes.fDesc;
                                ProgressDescription = ProgressTitle = res1;
                                return;
                            }
                        }

                        // The timer is not running on the first progress message after a start or
                        // stop. Pausing also stops it, so messages that arrive while paused skip
                        // this branch.
                        if (!backupTimer.Enabled && !IsBackupPaused)
                        {
                            // First time.

                            if (!string.IsNullOrEmpty(fAttributes.FileTotalElapse))
                            {
                                // Converts the engine's "h:m:s" total into milliseconds so the
                                // clock continues from it; "00:05:30" gives 0 + 300,000 + 30,000 =
                                // 330,000. Hours have no upper limit. Fewer than three fields or
                                // non-numeric fields throw, and the rest of this message is
                                // dropped through the catch. If FileTotalElapse is empty,
                                // StartMillisecond keeps its earlier value.
                                string[] vtime = fAttributes.FileTotalElapse.Split(':');
                                long hr1 = 0, hr2 = 0, hr3 = 0;
                                hr1 = (long.Parse(vtime[0])) * 3600000;
                                hr2 = (long.Parse(vtime[1])) * 60000;
                                hr3 = (long.Parse(vtime[2])) * 1000;
                                StartMillisecond = hr1 + hr2 + hr3;
                            }

                            // A live message starts the clock, which resets the stopwatch and
                            // shows 00:00:00 until the first tick.
                            if (!response.IsCached)
                            {
                                StartBackupTimer();
                            }
                            else
                            {
                                // if this is cached, then there is a chance that the backup progress is already paused
                                // check if the current backup is paused before starting the timer
                                bool bIsBackupPaused = CheckIfPausedBackup();
                                // A cached message that is not paused starts nothing, so
                                // backupTimer stays disabled and the next message takes this
                                // first-message path again.
                                if (bIsBackupPaused)
                                {
                                    //if is envs is a incr backup then add the previous ts to current ts.
                                    if (fAttributes.fBackUpsetName.Contains("IDDiskImageBkset") || fAttributes.fBackUpsetName.Contains("IDSystemImageBkset") ||
                                        fAttributes.fBackUpsetName.Contains("IDSQLServerBkset") || fAttributes.fBackUpsetName.Contains(Constants.EXCH_BRICK_BKPSET) ||
                                        fAttributes.fBackUpsetName.StartsWith(Constants.EXCH_BKPSET) || fAttributes.fBackUpsetName.StartsWith("IDSystemstateBkset") ||
                                        fAttributes.fBackUpsetName.Contains(Constants.OFFICE365_BKPSET) ||
                                        (fAttributes.fBackUpsetName.Contains(Constants.VMWARE_BKPSET)) ||
                                        fAttributes.fBackUpsetName.Contains("IDHyperVBkset"))
                                    {
                                        // For these server set types the frozen time is the engine
                                        // total plus DISKIMAGETIMEELAPSED from the user's server
                                        // profile, both in milliseconds. For example, "00:10:00"
                                        // plus "00:02:00" gives 600,000 + 120,000 = 720,000. If
                                        // the profile value is empty, StartMillisecond keeps
                                        // whatever the first-message parse set.
                                        string sVmwareMetaDataTimeElapse = "";
                                        long VmwareStartMilliSecon = 0;
                                        long TotalBackupStartSeconds = 0;
                                        if (!string.IsNullOrEmpty(fAttributes.FileTotalElapse))
                                        {
                                            string[] vtime = fAttributes.FileTotalElapse.Split(':');
                                            TotalBackupStartSeconds = (long.Parse(vtime[0])) * 3600000;
                                            TotalBackupStartSeconds = TotalBackupStartSeconds + (long.Parse(vtime[1])) * 60000;
                                            TotalBackupStartSeconds = TotalBackupStartSeconds + (long.Parse(vtime[2])) * 1000;
                                        }
                                        ObjUtil.ReadUserServerProfile(response.UserName, "DISKIMAGETIMEELAPSED", ref sVmwareMetaDataTimeElapse);
                                        if (!string.IsNullOrEmpty(sVmwareMetaDataTimeElapse))
                                        {
                                            string[] vtime = sVmwareMetaDataTimeElapse.Split(':');
                                            VmwareStartMilliSecon = (long.Parse(vtime[0])) * 3600000;
                                            VmwareStartMilliSecon = VmwareStartMilliSecon + (long.Parse(vtime[1])) * 60000;
                                            VmwareStartMilliSecon = VmwareStartMilliSecon + (long.Parse(vtime[2])) * 1000;
                                            StartMillisecond = TotalBackupStartSeconds + VmwareStartMilliSecon;
                                        }
                                    }

                                    // Hours come from the floor of TotalHours, so they keep
                                    // counting past a day: 90,000,000 ms shows as "25:00:00".
                                    TimeSpan Elapsed = TimeSpan.FromMilliseconds(StartMillisecond);
                                    ElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}", Convert.ToInt32(Math.Floor(Elapsed.TotalHours)), Elapsed.Minutes, Elapsed.Seconds);
                                    // Sets the same three pause flags as the pause branch of
                                    // PauseCommandExecute. It writes no profile entry, since the
                                    // profile already reads paused, and touches no timer, since
                                    // none is running.
                                    IsBackupPaused = true;
                                    BackupViewModelService.Instance.IsBackupPauseResume = false;
                                    ViewModelService.Instance.IsBackupPauseClicked = true;
                                }
                            }
                        }
                        else
                        {
                            // The clock is already running, or the backup is paused. For live
                            // Hyper-V messages the engine's total becomes the new base and the
                            // stopwatch restarts from zero, so the shown time follows the engine;
                            // "00:03:10" gives a base of 190,000. A malformed value fails
                            // TryParseElapsed and leaves timing unchanged.
                            if (!response.IsCached && !IsBackupPaused && fAttributes.fBackUpsetName.Contains("IDHyperVBkset"))
                            {
                                long msElapsed;
                                if (TryParseElapsed(fAttributes.FileTotalElapse, out msElapsed))
                                {
                                    if (backupElapsed_Stopwatch != null)
                                    {
                                        StartMillisecond = msElapsed;
                                        backupElapsed_Stopwatch.Restart();
                                    }
                                }
                            }
                        }
                        // The common fill below runs for every message that passed the filter,
                        // whether it is cached, live or paused.
                        SetProgressBarGridVisible();
                        // The title reflects IsBackupPaused through FormatBackupProgressTitle;
                        // server-type descriptions overwrite it further down.
                        ProgressTitle = FormatBackupProgressTitle(fAttributes.fBackUpsetName);
                        // Wrapped in brackets with a trailing space, or empty when the message has
                        // no set name.
                        BackupsetName = string.IsNullOrEmpty(fAttributes.fBackUpsetName) ? "" : "[" + ViewModelUtility.FormatBackupsetName(fAttributes.fBackUpsetName) + "] ";
                        FullBackupsetName = string.IsNullOrEmpty(fAttributes.fBackUpsetName) ? "" : fAttributes.fBackUpsetName;
                        // The size is added in brackets only when present, for example "a.txt [2
                        // MB]".
                        FileInProgress = fAttributes.FileName + (string.IsNullOrEmpty(fAttributes.FileSize) ? "" : " [" + fAttributes.FileSize + "]");
                        // Without a percentage the localized "calculating" message is shown
                        // instead of the engine's time-left value.
                        EstimatedTimeLeft = (string.IsNullOrEmpty(fAttributes.FileTotalPercentage)) ? (LocalizationUtility.GetLocalizedMessage("MSG_CALCULATING")) : fAttributes.FileTotalLeft;
                        CompletedFiles = fAttributes.FileBackedupFilesCount.ToString() + (string.IsNullOrEmpty(fAttributes.FileCompletedSize) ? "" : " (" + fAttributes.FileCompletedSize + ")");
                        // Math.Abs drops the sign of a negative remaining count, so -3 shows as
                        // "3".
                        RemainingFiles = Convert.ToString(Math.Abs(fAttributes.FileRemainingFilesCount)) + (string.IsNullOrEmpty(fAttributes.FileRemainingSize) ? "" : " (" + fAttributes.FileRemainingSize + ")");
                        // These description markers hide the Pause button and replace the counts,
                        // title and percentage. Here Oracle does not need a percentage, unlike in
                        // the filter above.
                        if (fAttributes.fDesc.Contains("Disk image") || fAttributes.fDesc.Contains("System image") || fAttributes.fDesc.Contains("VMware") ||
                            fAttributes.fDesc.Contains("HyperVProgress") || fAttributes.fDesc.Contains("Office365 backup") || 
                            fAttributes.fDesc.Contains("ExchangeBkpProgress") || fAttributes.fDesc.Contains("SystemStateBkpProgress") || fAttributes.fDesc.Contains("BrickLevelBkpProgress")
                            || fAttributes.fDesc.Contains("SQLProgress") || fAttributes.fDesc.Contains("OracleProgress"))

                        {
                            IsPauseVisible = false;
                            // Because + binds tighter than ?:, the completed size is added only
                            // when the value has no ':'. Text with a ':' shows only the segment
                            // after the first colon: "x:12" gives "12", and "a:b:c" gives "b".
                            // Without a colon, "12" with size "3 GB" gives "12 (3 GB)".
                            CompletedFiles = fAttributes.DiskImageCompFiles.Split(':').Length > 1 ? fAttributes.DiskImageCompFiles.Split(':')[1] : fAttributes.DiskImageCompFiles + (string.IsNullOrEmpty(fAttributes.FileCompletedSize) ? "" : " (" + fAttributes.FileCompletedSize + ")");
                            string StrnBackupType = string.Empty;
                            // The first "::" field of response.Contents is parsed as Int16 and
                            // compared with two error codes to choose the type word; any other
                            // number gives "online". A first field that is not numeric throws into
                            // the catch and leaves the fill unfinished.
                            string[] Str = response.Contents.Split(new[]{"::"}, StringSplitOptions.None);
                            if (Int16.Parse(Str[0]) == (Int16)ErrorCodes.BMR_EXP_BACKUP) 
                            {
                                StrnBackupType = "Express";
                            }
                            else if (Int16.Parse(Str[0]) == (Int16)ErrorCodes.LOCAL_BACKUP)
                            {
                                StrnBackupType = "local";
                            }
                            else
                            {
                                StrnBackupType = "online";
                            }

                            ServerBackupMessage = LocalizationUtility.GetLocalizationString("MSG_SERVERBACKUPTEMPPROGRESS");

                            // System State clears the remaining count and percentage and zeroes
                            // the bar instead of calling UpdateProgressforServerBackup.
                            if (fAttributes.fDesc.Contains("SystemStateBkpProgress"))
                            {
                                ProgressTitle = "System State " + StrnBackupType + LocalizationUtility.GetLocalizationString("MSG_BACKUP_IN_PROGRESS");
                                RemainingFiles = "";
                                EstimatedTimeLeft = LocalizationUtility.GetLocalizedMessage("MSG_CALCULATING");
                                ProgressValue = 0;
                                ProgressPercentage = "";
                            }
                            else
                            {
                                // Same colon rule as for the completed count: the remaining size
                                // is added only when the value has no ':'.
                                RemainingFiles = fAttributes.DiskImageRemFiles.Split(':').Length > 1 ? fAttributes.DiskImageRemFiles.Split(':')[1] : fAttributes.DiskImageRemFiles + (string.IsNullOrEmpty(fAttributes.FileRemainingSize) ? "" : " (" + fAttributes.FileRemainingSize + ")");
                                // The first matching marker wins. MSG_BACKUP_IN_PROGRESS is added
                                // here without trimming, unlike in FormatBackupProgressTitle,
                                // which removes its leading whitespace.
                                if (fAttributes.fDesc.Contains("Disk image"))
                                {
                                    ProgressTitle = "Drive image " + StrnBackupType + LocalizationUtility.GetLocalizationString("MSG_BACKUP_IN_PROGRESS");
                                }
                                else if (fAttributes.fDesc.Contains("System image"))
                                {
                                    ProgressTitle = "System image " + StrnBackupType + LocalizationUtility.GetLocalizationString("MSG_BACKUP_IN_PROGRESS");
                                }
                                else if (fAttributes.fDesc.Contains("VMware"))
                                {
                                    ProgressTitle = "VMware " + StrnBackupType + LocalizationUtility.GetLocalizationString("MSG_BACKUP_IN_PROGRESS");
                                }
                                else if (fAttributes.fDesc.Contains("HyperVProgress"))
                                {
                                    ProgressTitle = "Hyper-V " + StrnBackupType + LocalizationUtility.GetLocalizationString("MSG_BACKUP_IN_PROGRESS");
                                }
                                else if (fAttributes.fDesc.Contains("Office365 backup"))
                                {
                                    ProgressTitle = "Microsoft 365 " + StrnBackupType + LocalizationUtility.GetLocalizationString("MSG_BACKUP_IN_PROGRESS");
                                }
                                else if (fAttributes.fDesc.Contains("ExchangeBkpProgress"))
                                {
                                    ProgressTitle = "Exchange " + StrnBackupType + LocalizationUtility.GetLocalizationString("MSG_BACKUP_IN_PROGRESS");
                                }
                                else if (fAttributes.fDesc.Contains("BrickLevelBkpProgress"))
                                {
                                    ProgressTitle = "Brick-level " + StrnBackupType + LocalizationUtility.GetLocalizationString("MSG_BACKUP_IN_PROGRESS");
                                }
                                else if (fAttributes.fDesc.Contains("SQLProgress"))
                                {
                                    ProgressTitle = "MS SQL " + StrnBackupType + LocalizationUtility.GetLocalizationString("MSG_BACKUP_IN_PROGRESS");
                                }
                                else if (fAttributes.fDesc.Contains("OracleProgress"))
                                {
                                    ProgressTitle = "Oracle Server " + StrnBackupType + LocalizationUtility.GetLocalizationString("MSG_BACKUP_IN_PROGRESS");
                                }
                                else
                                {
                                    var res1 = LocalizationUtility.GetLocalizationString(fAttributes.fDesc);
                                    if (string.IsNullOrEmpty(res1))
                                        res1 = fAttributes.fDesc;
                                    ProgressTitle = res1;
                                }

                                // Passing true halves the percentage, so this description path
                                // fills only 0 to 50; "80" gives 40.
                                UpdateProgressforServerBackup(fAttributes, true);
                            }
                        }
                        else
                        {
                            string bPaused = string.Empty;
                            ObjUtil.ReadUserProfile(AppPath + IBCOMMON + ("\\"), IBWINIDRIVEINI, ELMERAIDRIVE, "IsStreaming", ref bPaused);
                            // File-level and name-matched server sets keep the Pause button
                            // visible.
                            IsPauseVisible = true;
                            // The server message is chosen from a case-insensitive "[local]" or
                            // "[express]" suffix on the set name; any other suffix counts as
                            // online.
                            if (fAttributes.fBackUpsetName.Contains("IDDiskImageBkset") || fAttributes.fBackUpsetName.Contains("IDSystemImageBkset") ||
                                fAttributes.fBackUpsetName.Contains("IDSQLServerBkset") || fAttributes.fBackUpsetName.Contains(Constants.EXCH_BRICK_BKPSET) ||
                                fAttributes.fBackUpsetName.StartsWith(Constants.EXCH_BKPSET) || fAttributes.fBackUpsetName.StartsWith("IDSystemstateBkset") ||
                                fAttributes.fBackUpsetName.Contains(Constants.OFFICE365_BKPSET) || fAttributes.fBackUpsetName.Contains(Constants.VMWARE_BKPSET) ||
                                fAttributes.fBackUpsetName.Contains("IDHyperVBkset") || fAttributes.fBackUpsetName.StartsWith("IDORACLEBkset"))
                            {
                                if (fAttributes.fBackUpsetName.ToLowerInvariant().EndsWith("[local]"))
                                {
                                    ServerBackupMessage = LocalizationUtility.GetLocalizationString("MSG_SERVERBACKUPLOCALPROGRESS");
                                }
                                else if (fAttributes.fBackUpsetName.ToLowerInvariant().EndsWith("[express]"))
                                {
                                    ServerBackupMessage = LocalizationUtility.GetLocalizationString("MSG_SERVERBACKUPEXPRESSPROGRESS");
                                }
                                else
                                {
                                    ServerBackupMessage = LocalizationUtility.GetLocalizationString("MSG_SERVERBACKUPONLINEPROGRESS");
                                }
                                // Local VMware and Hyper-V map the engine percentage into 50 to
                                // 100 as 50 + p/2. The text uses integer division while the bar
                                // uses doubles, so "41" shows "70%" with a bar value of 70.5.
                                // Online VMware and Hyper-V show the raw value, or 0 when it is
                                // empty.
                                if ((fAttributes.fBackUpsetName.Contains(Constants.VMWARE_BKPSET)) || (fAttributes.fBackUpsetName.Contains("IDHyperVBkset")))
                                {
                                    if (fAttributes.fBackUpsetName.ToLowerInvariant().EndsWith("[local]"))
                                    {
                                        ProgressPercentage = (string.IsNullOrEmpty(fAttributes.FileTotalPercentage) ? "50" :
                                            (50 + int.Parse(fAttributes.FileTotalPercentage) / 2).ToString()) + "%";
                                        ProgressValue = (string.IsNullOrEmpty(fAttributes.FileTotalPercentage) ? 50 :
                                            50 + double.Parse(fAttributes.FileTotalPercentage) / 2);
                                        ViewModelService.Instance.BackupProgressValue = ProgressValue;
                                    }
                                    else
                                    {
                                        ProgressPercentage = (string.IsNullOrEmpty(fAttributes.FileTotalPercentage) ? "0" :
                                            fAttributes.FileTotalPercentage) + "%";
                                        ProgressValue = (string.IsNullOrEmpty(fAttributes.FileTotalPercentage) ? 0 :
                                            double.Parse(fAttributes.FileTotalPercentage));
                                        ViewModelService.Instance.BackupProgressValue = ProgressValue;
                                    }
                                }
                                else
                                {
                                    // The other name-matched server sets always use the upper
                                    // half, 50 + p/2 (50 when empty), whatever their suffix.
                                    ProgressPercentage = (string.IsNullOrEmpty(fAttributes.FileTotalPercentage) ? "50" :
                                    (50 + int.Parse(fAttributes.FileTotalPercentage) / 2).ToString()) + "%";
                                    ProgressValue = (string.IsNullOrEmpty(fAttributes.FileTotalPercentage) ? 50 :
                                        50 + double.Parse(fAttributes.FileTotalPercentage) / 2);
                                    ViewModelService.Instance.BackupProgressValue = ProgressValue;
                                }
                            }
                            else
                            {
                                // Plain file backups show the raw percentage. An empty percentage
                                // gives "%", which the ProgressPercentage setter cannot parse and
                                // so stores as "%", while the bar goes to 0. The value is also
                                // copied to ViewModelService so other views can mirror it.
                                ProgressPercentage = (string.IsNullOrEmpty(fAttributes.FileTotalPercentage) ? "" :
                                                                        fAttributes.FileTotalPercentage) + "%";
                                ProgressValue = (string.IsNullOrEmpty(fAttributes.FileTotalPercentage) ? 0 :
                                                                        double.Parse(fAttributes.FileTotalPercentage));
                                ViewModelService.Instance.BackupProgressValue = ProgressValue;
                            }

                        }
                    }
                }
                else
                {
                    // Messages that fail the filter change only the title or description; counts,
                    // percentage and timing stay as they were. Without a set name the localized
                    // fDesc is shown, and a disk image description is replaced by fixed text.
                    if (fAttributes.fDesc != string.Empty)
                    {
                        if (string.IsNullOrEmpty(fAttributes.fBackUpsetName))
                        {
                            var res = LocalizationUtility.GetLocalizationString(fAttributes.fDesc);
                            if (string.IsNullOrEmpty(res))
                                res = fAttributes.fDesc;
                            if (fAttributes.fDesc.Contains("Disk image"))
                            {
                                res = "Local backup in progress...";
                            }
                            ProgressDescription = ProgressTitle = res;
                        }
                        else if (fAttributes.fDesc == "MSG_RETRYING")
                        {

                            IsProgressBarVisible = false;
                            var res = LocalizationUtility.GetLocalizationString(fAttributes.fDesc);
                            if (string.IsNullOrEmpty(res))
                                res = fAttributes.fDesc;
                            ProgressDescription = ProgressTitle = res;
                        }
                        else
                        {
                            ProgressTitle = FormatBackupProgressTitle(fAttributes.fBackUpsetName);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace(string.Format("Error in ProgressViewModel.FillProgressDetails : {0}", ex.Message.ToString()));
            }
        }

        /// <summary>
        /// Checks whether the backup is marked as paused
        /// </summary>
        /// <returns></returns>
        public bool CheckIfPausedBackup()
        {
            try
            {
                string sUserName = "";
                ObjUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + ("\\"), IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
                string sPauseDetected = "";
                string sPauseDetectedSch = "";
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + ("\\"), IBWINIDRIVEINI, ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref sPauseDetectedSch);
                ObjUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + ("\\") + sUserName + ("\\"), IBWINSERVERINI, ELMERAIDRIVE, "PAUSEBACKUP", ref sPauseDetected);
                if (sPauseDetected == "1" || sPauseDetectedSch == "1")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace(string.Format("Error in ProgressViewModel.CheckIfPausedBackup : {0}", ex.Message.ToString()));
            }
            return false;
        }

        /// <summary>
        /// timer tick event handeler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProgressTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Adds one per tick and wraps when it reaches 100, so the value runs 0 to 99 and a
                // full cycle takes about 100 seconds.
                PreparingProgresValue = PreparingProgresValue + 1;
                if (PreparingProgresValue >= 100)
                {
                    PreparingProgresValue = 0;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ProgressViewModel.ProgressTimer_Tick : " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// start timer
        /// </summary>
        public void StartTimer()
        {
            try
            {
                // The timer is created and subscribed once, so calling StartTimer again reuses it
                // without adding a second handler.
                if (progressTimer == null)
                {
                    progressTimer = new System.Timers.Timer();
                    progressTimer.Interval = 1000;
                    progressTimer.Elapsed += ProgressTimer_Tick;
                }

                progressTimer.Start();
                // The value is reset after Start, so the animation always begins from 0.
                PreparingProgresValue = 0;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ProgressViewModel.StartTimer : " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// stop timer
        /// </summary>
        public void StopTimer()
        {
            try
            {
                // The null check lets StopTimer run before StartTimer has ever created the timer.
                if (progressTimer != null)
                {
                    progressTimer.Stop();
                }
                PreparingProgresValue = 0;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ProgressViewModel.StopTimer : " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Stricter form of the inline parsing in FillProgressDetails. It needs exactly three
        /// fields, each one a valid long, and returns false with 0 otherwise. "1:2:3" gives
        /// 3,723,000, while "00:05" and "a:b:c" return false. Negative fields are accepted by
        /// long.TryParse.
        /// </summary>
        private static bool TryParseElapsed(string elapsed, out long milliseconds)
        {
            milliseconds = 0;

            if (string.IsNullOrEmpty(elapsed))
                return false;

            var parts = elapsed.Split(':');

            if (parts.Length != 3 ||
                !long.TryParse(parts[0], out long h) ||
                !long.TryParse(parts[1], out long m) ||
                !long.TryParse(parts[2], out long s))
            {
                return false;
            }

            milliseconds = h * 3600000L + m * 60000L + s * 1000L;
            return true;
        }
        /// <summary>
        /// Resets the stopwatch to zero and starts the tick timer, showing 00:00:00 until the first
        /// tick. StartMillisecond is not changed, so callers set it first, as FillProgressDetails
        /// does.
        /// </summary>
        public void StartBackupTimer()
        {
            try
            {
                if (backupTimer == null)
                {
                    backupTimer = new System.Timers.Timer();
                    backupTimer.Interval = 1000;
                    backupTimer.Elapsed += BackupTimer_Elapsed;
                }
                ElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);
                if (backupElapsed_Stopwatch == null)
                {
                    backupElapsed_Stopwatch = new Stopwatch();
                }
                backupElapsed_Stopwatch.Reset();
                backupElapsed_Stopwatch.Start();
                backupTimer.Start();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ProgressViewModel.StartBackupTimer : " + ex.Message.ToString());
            }
        }
        /// <summary>
        /// While pause has not been clicked, each tick shows StartMillisecond plus the stopwatch;
        /// 330,000 plus 65,000 gives 395,000, shown as "00:06:35". The text is also copied to the
        /// VMware and Hyper-V progress views when they have subscribed, and the null-conditional
        /// checks skip views that do not exist.
        /// </summary>
        private void BackupTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (!ViewModelService.Instance.IsBackupPauseClicked)
                {
                    TimeSpan Elapsed = TimeSpan.FromMilliseconds(StartMillisecond + backupElapsed_Stopwatch.ElapsedMilliseconds);
                    ElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}", Convert.ToInt32(Math.Floor(Elapsed.TotalHours)), Elapsed.Minutes, Elapsed.Seconds);

                    if (ServerBackup.VMWare.VMWareViewModel.Instance?.VMwareBackupVM?.isVMWareBackupProgressSubScribed == true)
                    {
                        ServerBackup.VMWare.VMWareViewModel.Instance.VMwareBackupVM.VmwareBackupProgressInstance.ElapsedTime = ElapsedTime;
                    }
                    if (ServerBackup.Hyperv.HyperVControlViewModel.Instance?.HyperVBackupVM?.IsHypervBackupProgressSubScribed == true)
                    {
                        ServerBackup.Hyperv.HyperVControlViewModel.Instance.HyperVBackupVM.HypervBackupProgressInstance.ElapsedTime = ElapsedTime;
                    }

                }
                else
                {
                    // it means there is something wrong with the backup code as the timer is still running, even after the pause point
                    // flow reached, hence stop the timer and pause the backup
                    PauseCommandExecute(ViewModelService.Instance.IsBackupPauseClicked);
                }



            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ProgressViewModel.BackupTimer_Elapsed" + ex.Message);
            }
        }

        public void StopBackupTimer()
        {
            try
            {
                // Stops only the ticks, so ElapsedTime keeps the last shown value and the
                // stopwatch is neither stopped nor reset. With Enabled now false, the next
                // matching message takes the first-message path.
                backupTimer.Stop();
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ProgressViewModel.StopBackupTimer : " + ex.Message.ToString());
            }
        }



        /// <summary>
        /// Called in this class only with showfor50Percent set to true, which maps the percentage
        /// into the lower half using integer division; "75" gives "37%" and a bar value of 37. An
        /// empty or non-numeric percentage throws, is logged, and leaves the previous percentage on
        /// screen.
        /// </summary>
        private void UpdateProgressforServerBackup(AttributeDetails fAttributes, bool showfor50Percent = false)
        {
            try
            {
                if (showfor50Percent)
                {
                    ProgressPercentage = (int.Parse(fAttributes.FileTotalPercentage) / 2).ToString() + "%";
                    ProgressValue = int.Parse(fAttributes.FileTotalPercentage) / 2;
                    ViewModelService.Instance.BackupProgressValue = ProgressValue;
                }
                else
                {
                    ProgressPercentage = fAttributes.FileTotalPercentage + "%";
                    ProgressValue = double.Parse(fAttributes.FileTotalPercentage);
                    ViewModelService.Instance.BackupProgressValue = ProgressValue;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ProgressViewModel.UpdateProgressforServerBackup : " + ex.Message.ToString());
            }
        }

        private string FormatBackupProgressTitle(string backupsetName)
        {
            var retVal = string.Empty;
            // The status part reads IsBackupPaused, so the same set name gives a paused or an
            // in-progress title depending on the state.
            if (IsBackupPaused)
            {
                retVal = LocalizationUtility.GetLocalizationString("MSG_BACKUP_PAUSED");
            }
            else
            {
                retVal = LocalizationUtility.GetLocalizationString("MSG_BACKUP_IN_PROGRESS").TrimStart();
            }
            string statusText = string.Empty;
            try
            {
                // These four name patterns return the type label and status text without any
                // product prefix, and they are checked before the suffix rules below.
                if (backupsetName.Contains("LocalBackupSet_"))
                {
                    statusText = LocalizationUtility.GetLocalizationString("LBL_BKTYPE_LOCAL");
                    return statusText + retVal;
                }
                else if (backupsetName.Contains("ExpressBackupSet_"))
                {
                    statusText = LocalizationUtility.GetLocalizationString("LBL_BKTYPE_EXPRESS");
                    return statusText + retVal;
                }
                else if (backupsetName.Contains("MappedDriveBackupSet"))
                {
                    statusText = LocalizationUtility.GetLocalizationString("LBL_BKTYPE_MAPDRIVE");
                    return statusText + retVal;
                }
                else if (backupsetName.Contains("Default BackupSet_") || backupsetName.Contains(ResourceDictionary.Resources.GetResource("BackupNowSetName")))
                {
                    statusText = LocalizationUtility.GetLocalizationString("LBL_BKTYPE_ONLINE");
                    return statusText + retVal;
                }

                else if (backupsetName.ToLowerInvariant().Contains("[local]"))
                {
                    statusText = LocalizationUtility.GetLocalizationString("LBL_BKTYPE_LOCAL");
                }
                else if (backupsetName.ToLowerInvariant().Contains("[express]"))
                {
                    statusText = LocalizationUtility.GetLocalizationString("LBL_BKTYPE_EXPRESS");
                }
                else
                {
                    statusText = LocalizationUtility.GetLocalizationString("LBL_BKTYPE_ONLINE");
                }

                // Product checks are case-sensitive and run in order, so the first match wins.
                // "IDSQLServerBkset_1 [Local]" gives "MS SQL " plus the local label plus the
                // status text.
                if (backupsetName.Contains("IDDiskImageBkset"))
                {
                    return "Drive image " + statusText + retVal;
                }
                else if (backupsetName.Contains("IDSystemImageBkset"))
                {
                    return "System image " + statusText + retVal;
                }
                else if (backupsetName.Contains("IDMachineBkset"))
                {
                    // Entire machine puts the type label before its product words, unlike the
                    // other types.
                    return statusText + "entire machine " + retVal;
                }
                else if (backupsetName.Contains("IDSQLServerBkset"))
                {
                    return "MS SQL " + statusText + retVal;
                }
                else if (backupsetName.Contains(Constants.EXCH_BRICK_BKPSET))
                {
                    return "Brick-level " + statusText + retVal;
                }
                else if (backupsetName.Contains(Constants.ORACLE_BKPSET_NAME))
                {
                    return "Oracle Server " + statusText + retVal;
                }
                else if (backupsetName.Contains(Constants.HYPERV_BKPSET))
                {
                    return "Hyper-V " + statusText + retVal;
                }
                else if (backupsetName.Contains(Constants.OFFICE365_BKPSET))
                {
                    return "Microsoft 365 " + statusText + retVal;

                }
                else if (backupsetName.Contains(Constants.EXCH_BKPSET))
                {
                    // Exchange and SharePoint lowercase the type label.
                    return "Exchange " + statusText.ToLower() + retVal;
                }
                else if (backupsetName.Contains(Constants.SHP_BKPSET))
                {
                    return "SharePoint " + statusText.ToLower() + retVal;
                }
                else if (backupsetName.Contains("IDSystemstateBkset"))
                {
                    return "System State " + statusText + retVal;
                }
                else if (backupsetName.Contains(Constants.VMWARE_BKPSET))
                {
                    return "VMware " + statusText + retVal;
                }
                // A set name that matches no product gets the status text alone, without the type
                // label.
                return retVal;
            }
            catch (Exception ex)
            {
                // On any exception, for example a null set name, only the status text is returned.
                return retVal;
            }
        }
        #endregion
    }
}
