/*
 * Holds the backup screen's shared UI state in one lazily created instance and passes changes to
 * subscribers through events. The setters for progress-grid visibility, left-hand grid visibility,
 * data backup activity and pause state store the value and then invoke the matching event. The
 * Raise methods fire the stop, space-used and expand-progress notifications without storing
 * anything. Showing or hiding the progress grid also resets the shared progress value on
 * ViewModelService before subscribers are notified.
 */
using GarviNix.Utility;
using BriveDor.ViewModels.Backup;
using static BriveDor.ViewModels.Utility.CurrentUserData;

namespace BriveDor.ViewModels.ViewModelServices
{
    public sealed class BackupViewModelService
    {
        private static readonly object padlock = new object();
        private static BackupViewModelService instance = null;

        public static BackupViewModelService Instance
        {
            get
            {
                // The outer null check skips the lock once the instance exists. The inner check,
                // made under the lock, stops two threads that both saw null from each creating an
                // instance.
                if (instance == null)
                {
                    lock (padlock)
                    {
                        if (instance == null)
                        {
                            instance = new BackupViewModelService();
                        }
                    }
                }

                return instance;
            }
        }

        private bool isProgressMainGridVisible;

        private ProgressVisibility progressTypeVisibility;

        public delegate void HideLHSGridHandler(bool showLHS);
        public delegate void ShowProgressGridHandler();
        public delegate void RaiseStopBackupHandler();
        public delegate void RaiseUpdateSpaceUsedHandler();
        public delegate void RaiseExpandProgressHandler(bool expand);
        public delegate void IsDataBackupHandler(bool isDataBackingUp);
        public delegate void IsBackupPausedHandler(bool isbackupPaused);

        public event ShowProgressGridHandler ShowProgressMainGrid;
        public event IsDataBackupHandler IsDataBackingUpdate;
        public event IsBackupPausedHandler IsBackupPaused;
        public event HideLHSGridHandler HideLHSGrid;
        public event RaiseStopBackupHandler StopBackup;
        public event RaiseUpdateSpaceUsedHandler UpdateSpaceUsed;
        public event RaiseExpandProgressHandler ExpandProgress;

        

        public bool IsProgressMainGridVisible
        {
            get { return isProgressMainGridVisible; }
            set
            {
                // Only a real change resets progress and raises ShowProgressMainGrid. Assigning
                // the current value again does nothing.
                if (isProgressMainGridVisible != value)
                {
                    isProgressMainGridVisible = value;

                    // Progress is reset before the event fires, to 0.0 when the grid is shown and
                    // -1.0 when it is hidden, so handlers already read the updated value.
                    if (isProgressMainGridVisible)
                    {
                        ViewModelService.Instance.BackupProgressValue = 0.0;
                    }
                    else
                    {
                        ViewModelService.Instance.BackupProgressValue = -1.0;
                    }

                    ShowProgressMainGrid?.Invoke();
                }
            }
        }

        public ProgressVisibility ProgressTypeVisibility
        {
            get { return progressTypeVisibility; }
            set
            {
                // Stores the value without raising any event, unlike the other state properties,
                // so a change here notifies no subscriber.
                if (progressTypeVisibility != value)
                {
                    progressTypeVisibility = value;
                }
            }
        }


        bool isLHSGridVisible = false;
        public bool IsLHSGridVisible
        {
            get { return isLHSGridVisible; }
            // Unlike IsProgressMainGridVisible, this raises HideLHSGrid on every assignment, even
            // when the value is unchanged.
            set
            {
                isLHSGridVisible = value;
                HideLHSGrid?.Invoke(value);
            }
        }

        bool isDataBackingUp = false;

        public bool IsDataBackingUp
        {
            get { return isDataBackingUp; }
            // Raises IsDataBackingUpdate on every assignment, with no check for an unchanged
            // value.
            set { isDataBackingUp = value; IsDataBackingUpdate?.Invoke(value); }
        }

        /// <summary>
        /// Starts as true, so assigning true before any other value raises no IsBackupPaused event.
        /// </summary>
        private bool isBackupPaused = true;
        public bool IsBackupPauseResume
        {
            get { return isBackupPaused; }
            set
            {
                // A repeated value returns early, so subscribers hear only real pause or resume
                // transitions.
                if (isBackupPaused == value)
                {
                    return;
                }
                this.isBackupPaused = value;
                this.IsBackupPaused?.Invoke(value);
            }
        }

        public DriveDetails SelectedLocalDrive { get; set; }

        public DriveDetails SelectedExpressDrive { get; set; }

        public string LocalBackupDestination { get; set; }

        public string ExpressBackupDestination { get; set; }
        /// <summary>
        /// These methods hold no state. They only notify subscribers and do nothing when none are
        /// attached.
        /// </summary>
        public void RaiseStopBackup()
        {
            StopBackup?.Invoke();
        }

        public void RaiseUpdateSpaceUsed()
        {
            UpdateSpaceUsed?.Invoke();
        }

        public void RaiseExpandProgress(bool expand)
        {
            ExpandProgress?.Invoke(expand);
        }
    }
}
