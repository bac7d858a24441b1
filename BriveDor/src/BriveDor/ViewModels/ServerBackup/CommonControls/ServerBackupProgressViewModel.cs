/*
 * Holds the bindable state of a server backup progress panel: bar value, percent, times, file
 * counts, header text and visibility flags. ProgressReset returns these to their zero state.
 * Stopping clears the shared in-progress flags on ViewModelService and BackupViewModelService,
 * raises the stop event, and sends a stop command over the TCP client. Pausing flips
 * IsBackupPaused, swaps the localized paused and in-progress wording in HeaderText, updates the
 * service pause flags and forwards the new state to Backup.ProgressViewModel. CheckIfPausedBackup
 * loads the paused state from the profile INI.
 */
using System;
using System.Diagnostics;
using System.Timers;
using GarviNix;
using GarviNix.TCP;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.Utility;

namespace BriveDor.ViewModels.ServerBackup.CommonControls
{
    public class ServerBackupProgressViewModel : BaseViewModel
    {
        public event Action<bool> configureControls;

        private bool islocalprogress = false;
        private string SCH_TERM_FILE = String.Empty;
        private Timer backupElapsed_Timer;
        private Stopwatch backupElapsed_Stopwatch;
        ProgressResponse cachedresponse;
        bool bcachedresponserecieved;
        bool bPauseBackup = false;
        public long StartMillisecond;

        public RelayCommand StopProgressCommand { get; set; }
        public RelayCommand PauseCommand { get; set; }


        #region Properties
        private int progressBarValue;

        /// <summary>
        /// Setters in this region raise PropertyChanged on every assignment, even with an unchanged
        /// value; IsPauseVisible is the only one that compares first.
        /// </summary>
        public int ProgressBarValue
        {
            get { return progressBarValue; }
            set { progressBarValue = value; RaisePropertyChanged("ProgressBarValue"); }
        }
        private string elapsedTime;

        public string ElapsedTime
        {
            get { return elapsedTime; }
            set { elapsedTime = value; RaisePropertyChanged("ElapsedTime"); }
        }

        private string estimatedTimeLeft;
        public string EstimatedTimeLeft
        {
            get { return estimatedTimeLeft; }
            set { estimatedTimeLeft = value; RaisePropertyChanged("EstimatedTimeLeft"); }
        }

        private bool isEstimatedTimeLeftVisible;
        public bool IsEstimatedTimeLeftVisible
        {
            get { return isEstimatedTimeLeftVisible; }
            set { isEstimatedTimeLeftVisible = value; RaisePropertyChanged("IsEstimatedTimeLeftVisible"); }
        }

        /// <summary>
        /// The file counts are kept as display text, starting at "0".
        /// </summary>
        private string completedFiles = "0";
        public string CompletedFiles
        {
            get { return completedFiles; }
            set { completedFiles = value; RaisePropertyChanged("CompletedFiles"); }
        }
        private bool isCompletedRemainingFilesVisible = true;
        public bool IsCompletedRemainingFilesVisible
        {
            get { return isCompletedRemainingFilesVisible; }
            set { isCompletedRemainingFilesVisible = value; RaisePropertyChanged("IsCompletedRemainingFilesVisible"); }
        }

        private string remainingFiles = "0";
        public string RemainingFiles
        {
            get { return remainingFiles; }
            set { remainingFiles = value; RaisePropertyChanged("RemainingFiles"); }
        }

        bool isPauseVisible = false;
        public bool IsPauseVisible
        {
            get { return isPauseVisible; }
            // Showing the pause button resets IsBackupPaused to false first, so a newly shown
            // button starts in the running state. Hiding it leaves IsBackupPaused untouched, and
            // SetProperty then stores the value.
            set
            {
                if (IsPauseVisible == value)
                {
                    return;
                }

                if (value == true)
                {
                    IsBackupPaused = false;
                }

                SetProperty(ref isPauseVisible, value, "IsPauseVisible");
            }
        }

        private bool isElapsedTimeVisible;
        public bool IsElapsedTimeVisible
        {
            get { return isElapsedTimeVisible; }
            set { isElapsedTimeVisible = value; RaisePropertyChanged("IsElapsedTimeVisible"); }
        }

        private bool isRemainingFilesVisible;
        public bool IsRemainingFilesVisible
        {
            get { return isRemainingFilesVisible; }
            set { isRemainingFilesVisible = value; RaisePropertyChanged("IsRemainingFilesVisible"); }
        }

        private string progressPercent;

        public string ProgressPercent
        {
            get { return progressPercent; }
            set { progressPercent = value; RaisePropertyChanged("ProgressPercent"); }
        }

        private bool isProgressPercentVisible;
        public bool IsProgressPercentVisible
        {
            get { return isProgressPercentVisible; }
            set { isProgressPercentVisible = value; RaisePropertyChanged("IsProgressPercentVisible"); }
        }

        private string headerText;

        public string HeaderText
        {
            get { return headerText; }
            set { headerText = value; RaisePropertyChanged("HeaderText"); }
        }

        private bool showConnecting;

        public bool ShowConnecting
        {
            get { return showConnecting; }
            set { showConnecting = value; RaisePropertyChanged("ShowConnecting"); }
        }

        private bool isBackupProgress;

        public bool IsBackupProgress
        {
            get { return isBackupProgress; }
            set { isBackupProgress = value; RaisePropertyChanged("IsBackupProgress"); }
        }

        private bool isBackupPaused;
        public bool IsBackupPaused
        {
            get { return isBackupPaused; }
            set { isBackupPaused = value; RaisePropertyChanged("IsBackupPaused"); }
        }

        string fileName;
        public string FileName
        {
            get
            {
                return fileName;
            }

            set
            {
                fileName = value;
                RaisePropertyChanged("FileName");
            }
        }

        #endregion

        private static readonly object padlock = new object();

        private static ServerBackupProgressViewModel instance = null;
        /// <summary>
        /// The defaults set here match ProgressReset, except that HeaderText stays null,
        /// IsPauseVisible stays false and IsBackupProgress is true. The timer gets its interval but
        /// is not started here.
        /// </summary>
        public ServerBackupProgressViewModel()
        {
            this.StopProgressCommand = new RelayCommand(o => { this.StopProgressCommandExecute(o); }, p => { return true; });
            this.PauseCommand = new RelayCommand(o => { this.PauseCommandExecute(o); }, p => { return true; });
            this.IsEstimatedTimeLeftVisible = true;
            this.IsRemainingFilesVisible = true;
            this.IsProgressPercentVisible = true;
            this.backupElapsed_Stopwatch = new Stopwatch();
            this.backupElapsed_Timer = new Timer();
            this.backupElapsed_Timer.Interval = 1000; //1 Sec
            IsBackupPaused = false;
            this.ProgressBarValue = 0;
            this.ProgressPercent = "0%";
            this.EstimatedTimeLeft = "00:00:00";
            this.CompletedFiles = "0";
            this.RemainingFiles = "0";
            this.ElapsedTime = "00:00:00";
            this.IsBackupProgress = true;
        }

        /// <summary>
        /// ShowConnecting is set before stopping and is not cleared anywhere in this class,
        /// including ProgressReset.
        /// </summary>
        public void StopProgressCommandExecute(object o)
        {
            try
            {
                ShowConnecting = true;
                StopBackup();
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in ServerBackupProgressViewModel.StopProgressCommandExecute : " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// The local and shared flags are cleared and the stop event raised before the TCP message
        /// is sent. If sending throws, the flags stay cleared and only the exception message is
        /// logged.
        /// </summary>
        public void StopBackup()
        {
            try
            {
                ViewModelService.Instance.IsBackupInProgress = false;
                BackupViewModelService.Instance.IsDataBackingUp = false;
                BackupViewModelService.Instance.RaiseStopBackup();
                // The command carries the current username, true and "1".
                TCPMessage stopBackupMessage = new BkpRestStopCommand(BriveDor.ViewModels.Utility.CurrentUserData.Username, true, "1");
                TCPClientWrapper.Instance.SendMessage(stopBackupMessage);
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in ServerBackupProgressViewModel.StopBackup : " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Zeroes the counters and times, empties HeaderText, sets IsBackupProgress to val and
        /// hides the pause button. Hiding it goes through the IsPauseVisible setter, which leaves
        /// IsBackupPaused as it was.
        /// </summary>
        public void ProgressReset(bool val)
        {
            ProgressBarValue = 0;
            ProgressPercent = "0%";
            EstimatedTimeLeft = "00:00:00";
            CompletedFiles = "0";
            RemainingFiles = "0";
            ElapsedTime = "00:00:00";
            this.HeaderText = "";
            this.IsBackupProgress = val;
            this.IsPauseVisible = false;

        }

        /// <summary>
        /// A bool argument sets the paused state to that value. Example: with IsBackupPaused false
        /// and o true, the flag becomes false and the toggle below makes it true; with o already
        /// equal to IsBackupPaused, nothing happens. Any other argument, such as null from a
        /// button, simply toggles.
        /// </summary>
        public void PauseCommandExecute(object o)
        {
            try
            {
                if (o is bool)
                {
                    if ((bool)o == this.IsBackupPaused)
                    {
                        return;
                    }
                    else
                    {
                        this.IsBackupPaused = !(bool)o;
                    }
                }

                this.IsBackupPaused = !this.IsBackupPaused;

                var pausedtext = LocalizationUtility.GetLocalizationString("MSG_PROGRESS_PAUSED");
                var inprogresstext = LocalizationUtility.GetLocalizationString("MSG_PROGRESS_IN_PROGRESS");

                if (this.IsBackupPaused)
                {
                    // This needs HeaderText to be non-null, as ProgressReset leaves it with an
                    // empty string. On null, Replace throws and the catch logs it after
                    // IsBackupPaused has already flipped, so the service flags and the forward are
                    // skipped.
                    this.HeaderText = HeaderText.Replace(inprogresstext, pausedtext);
                    // IsBackupPauseResume and IsBackupPauseClicked are always set opposite to each
                    // other, and Backup.ProgressViewModel receives the new paused state as a bool.
                    BackupViewModelService.Instance.IsBackupPauseResume = false;
                    ViewModelService.Instance.IsBackupPauseClicked = true;
                    BriveDor.ViewModels.Backup.ProgressViewModel.Instance.PauseCommandExecute(IsBackupPaused);
                }
                else
                {
                    this.HeaderText = HeaderText.Replace(pausedtext, inprogresstext);
                    BackupViewModelService.Instance.IsBackupPauseResume = true;
                    ViewModelService.Instance.IsBackupPauseClicked = false;
                    BriveDor.ViewModels.Backup.ProgressViewModel.Instance.PauseCommandExecute(IsBackupPaused);
                }
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in ProgressViewModel.PauseCommandExecute : " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Reads PAUSEBACKUP_SCH from the profile INI under the application path. Only the exact
        /// text "1" marks the backup paused; an empty, missing or other value clears the flag. Only
        /// IsBackupPaused changes here, while HeaderText and the service flags stay as they were.
        /// </summary>
        public void CheckIfPausedBackup()
        {
            try
            {
                string strValue = "";
                this.ObjUtil.ReadUserProfile(GlobalOp.sLogPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "UserName", ref strValue);
                string PauseBackup_SCH = "";
                this.ObjUtil.ReadUserProfile(GlobalOp.sAppPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref PauseBackup_SCH);
                if (PauseBackup_SCH == "1")
                {
                    this.IsBackupPaused = true;
                }
                else
                {
                    this.IsBackupPaused = false;
                }
            }
            catch (Exception ex)
            {
                this.ObjUtil.Write_UITrace("Error in ProgressViewModel.CheckIfPausedBackup : " + ex.Message.ToString());
            }
        }
    }
}
