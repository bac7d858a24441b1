using System;
using System.Diagnostics;
using System.Timers;
using BriveDor.ViewModels.BaseViewModels;
using Client.Utility;
using IDUserControlLib.ViewModels.Utility;

namespace BriveDor.ViewModels
{
    /// <summary>
    /// The progress of the running restore (file, disk image, Hyper-V or VMware): what the
    /// service's progress messages report, and the elapsed time counted here while it runs.
    /// </summary>
    public class RestoreProgressViewModel : BaseViewModel
    {
        private static readonly object padlock = new object();
        private static RestoreProgressViewModel instance;

        public static RestoreProgressViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (padlock)
                    {
                        if (instance == null)
                            instance = new RestoreProgressViewModel();
                    }
                }
                return instance;
            }
        }

        private readonly Timer elapsedTimer = new Timer(1000);
        private readonly Stopwatch elapsed = new Stopwatch();
        private long startMilliseconds;

        private RestoreProgressViewModel()
        {
            elapsedTimer.Elapsed += (s, e) => ShowElapsed();
        }

        private bool isBackupPaused;
        private bool stopButtonContent;
        private bool isProgressBarVisible;
        private bool isStopButtonEnabled;
        private double progressValue;
        private string progressPercentage;
        private string progressTitle;
        private string progressDescription;
        private string fileInProgress;
        private string elapsedTime;
        private string estimatedTimeLeft;
        private string completedFiles;
        private string remainingFiles;

        /// <summary>
        /// Whether the running restore is paused (its progress messages are then not shown).
        /// </summary>
        public bool IsBackupPaused { get { return isBackupPaused; } set { SetProperty(ref isBackupPaused, value); } }

        /// <summary>
        /// True while the stop button stops the restore (false once it has been asked to).
        /// </summary>
        public bool StopButtonContent { get { return stopButtonContent; } set { SetProperty(ref stopButtonContent, value); } }
        public bool IsProgressBarVisible { get { return isProgressBarVisible; } set { SetProperty(ref isProgressBarVisible, value); } }
        public bool IsStopButtonEnabled { get { return isStopButtonEnabled; } set { SetProperty(ref isStopButtonEnabled, value); } }
        public double ProgressValue { get { return progressValue; } set { SetProperty(ref progressValue, value); } }
        public string ProgressPercentage { get { return progressPercentage; } set { SetProperty(ref progressPercentage, value); } }
        public string ProgressTitle { get { return progressTitle; } set { SetProperty(ref progressTitle, value); } }
        public string ProgressDescription { get { return progressDescription; } set { SetProperty(ref progressDescription, value); } }
        public string FileInProgress { get { return fileInProgress; } set { SetProperty(ref fileInProgress, value); } }
        public string ElapsedTime { get { return elapsedTime; } set { SetProperty(ref elapsedTime, value); } }
        public string EstimatedTimeLeft { get { return estimatedTimeLeft; } set { SetProperty(ref estimatedTimeLeft, value); } }
        public string CompletedFiles { get { return completedFiles; } set { SetProperty(ref completedFiles, value); } }
        public string RemainingFiles { get { return remainingFiles; } set { SetProperty(ref remainingFiles, value); } }

        /// <summary>
        /// Starts counting the elapsed time of a new restore.
        /// </summary>
        public void StartTimer()
        {
            startMilliseconds = 0;
            ElapsedTime = "00:00:00";
            elapsed.Restart();
            elapsedTimer.Start();
        }

        public void StopTimer()
        {
            elapsedTimer.Stop();
            elapsed.Stop();
        }

        /// <summary>
        /// Stops counting but keeps the time shown (the restore has ended).
        /// </summary>
        public void StopElapsedTimer()
        {
            ShowElapsed();
            StopTimer();
        }

        private void ShowElapsed()
        {
            TimeSpan span = TimeSpan.FromMilliseconds(startMilliseconds + elapsed.ElapsedMilliseconds);
            ElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)Math.Floor(span.TotalHours), span.Minutes, span.Seconds);
        }

        /// <summary>
        /// Shows a progress message of the restore: the file in progress, counts, sizes and
        /// percentage; the elapsed time follows the service's when it reports one.
        /// </summary>
        public void FillProgressDetails(AttributeDetails attributes, string module, string description)
        {
            if (attributes == null)
                return;
            IsProgressBarVisible = true;
            ProgressTitle = (module + " " + description).Trim();
            string text = LocalizationUtility.GetLocalizationString(attributes.fDesc);
            ProgressDescription = string.IsNullOrEmpty(attributes.fDesc) ? string.Empty : text;
            FileInProgress = attributes.FileName + (string.IsNullOrEmpty(attributes.FileSize) ? string.Empty : " [" + attributes.FileSize + "]");
            EstimatedTimeLeft = string.IsNullOrEmpty(attributes.FileTotalPercentage) ? LocalizationUtility.GetLocalizedMessage("MSG_CALCULATING") : attributes.FileTotalLeft;
            CompletedFiles = attributes.FileBackedupFilesCount + (string.IsNullOrEmpty(attributes.FileCompletedSize) ? string.Empty : " (" + attributes.FileCompletedSize + ")");
            RemainingFiles = Math.Abs(attributes.FileRemainingFilesCount) + (string.IsNullOrEmpty(attributes.FileRemainingSize) ? string.Empty : " (" + attributes.FileRemainingSize + ")");
            double percentage;
            if (double.TryParse((attributes.FileTotalPercentage ?? string.Empty).TrimEnd('%'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out percentage))
            {
                ProgressValue = Math.Max(0, Math.Min(100, percentage));
                ProgressPercentage = Math.Floor(ProgressValue) + "%";
            }
            long reported;
            if (TryParseElapsed(attributes.FileTotalElapse, out reported))
            {
                startMilliseconds = reported;
                elapsed.Restart();
                ShowElapsed();
            }
        }

        public void FillVmwareRestoreProgress(AttributeDetails attributes)
        {
            FillProgressDetails(attributes, string.Empty, "VMware");
        }

        public void FillHyperVRestoreProgress(AttributeDetails attributes)
        {
            FillProgressDetails(attributes, string.Empty, "Hyper-V");
        }

        /// <summary>
        /// "h:m:s" in milliseconds.
        /// </summary>
        private static bool TryParseElapsed(string text, out long milliseconds)
        {
            milliseconds = 0;
            string[] parts = (text ?? string.Empty).Split(':');
            long h, m, s;
            if (parts.Length != 3 || !long.TryParse(parts[0], out h) || !long.TryParse(parts[1], out m) || !long.TryParse(parts[2], out s))
                return false;
            milliseconds = ((h * 60 + m) * 60 + s) * 1000;
            return true;
        }
    }
}
