/*
 * A view-model that holds seventeen boolean flags. Each flag has a backing field and a public
 * property whose setter stores the value and raises a property-changed notification through
 * BaseViewModel. Nothing in the class reads or combines the flags, so each one is simply set and
 * read by code outside it. No method has to be called first, and a fresh instance reads false for
 * every flag.
 */
using BriveDor.ViewModels.BaseViewModels;

namespace BriveDor.ViewModels.Settings
{
    public class PreferencesLockSettings : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// Every backing field starts at the bool default of false, so a flag that is never
        /// assigned reads as false.
        /// </summary>
        private bool isCDPLocked;
        private bool isSoftwareUpdatesAlertLocked;
        private bool isPowerOffCheckLocked;
        private bool isRetainVersionsCheckLocked;
        private bool isWakeUpCheckLocked;
        private bool isWhereToSaveBeforeRestoreLocked;
        private bool isSchBkpFailureAlertLocked;
        private bool isBatteryStopLocked;
        private bool isIgnoreProtectionErrorsLocked;
        private bool isAutoPauseCheckLocked;
        private bool isExcludeLocked;
        private bool isFailurePercLocked;
        private bool isMissingPercLocked;
        private bool isVerifyBkpSetLocked;
        private bool isUpldMultiChunksLocked;
        private bool isOpenFileBkpLocked;
        private bool isArchiveCleanupLocked;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Every property below follows the same pattern: the getter returns its field, and the
        /// setter assigns it and then raises a notification. The notification uses the property's
        /// own name as a string literal, so renaming a property without changing that literal
        /// leaves listeners waiting on the old name.
        /// </summary>
        public bool IsCDPLocked
        {
            get { return isCDPLocked; }
            // The notification is raised on every assignment, even when the new value equals the
            // old one, so assigning false to a flag that is already false still notifies
            // listeners.
            set { isCDPLocked = value; RaisePropertyChanged("IsCDPLocked"); }
        }

        public bool IsSoftwareUpdatesAlertLocked
        {
            get { return isSoftwareUpdatesAlertLocked; }
            set { isSoftwareUpdatesAlertLocked = value; RaisePropertyChanged("IsSoftwareUpdatesAlertLocked"); }
        }

        public bool IsPowerOffCheckLocked
        {
            get { return isPowerOffCheckLocked; }
            set { isPowerOffCheckLocked = value; RaisePropertyChanged("IsPowerOffCheckLocked"); }
        }

        public bool IsRetainVersionsCheckLocked
        {
            get { return isRetainVersionsCheckLocked; }
            set { isRetainVersionsCheckLocked = value; RaisePropertyChanged("IsRetainVersionsCheckLocked"); }
        }

        public bool IsWakeUpCheckLocked
        {
            get { return isWakeUpCheckLocked; }
            set { isWakeUpCheckLocked = value; RaisePropertyChanged("IsWakeUpCheckLocked"); }
        }

        public bool IsWhereToSaveBeforeRestoreLocked
        {
            get { return isWhereToSaveBeforeRestoreLocked; }
            set { isWhereToSaveBeforeRestoreLocked = value; RaisePropertyChanged("IsWhereToSaveBeforeRestoreLocked"); }
        }

        public bool IsSchBkpFailureAlertLocked
        {
            get { return isSchBkpFailureAlertLocked; }
            set { isSchBkpFailureAlertLocked = value; RaisePropertyChanged("IsSchBkpFailureAlertLocked"); }
        }

        public bool IsBatteryStopLocked
        {
            get { return isBatteryStopLocked; }
            set { isBatteryStopLocked = value; RaisePropertyChanged("IsBatteryStopLocked"); }
        }

        public bool IsIgnoreProtectionErrorsLocked
        {
            get { return isIgnoreProtectionErrorsLocked; }
            set { isIgnoreProtectionErrorsLocked = value; RaisePropertyChanged("IsIgnoreProtectionErrorsLocked"); }
        }

        public bool IsAutoPauseCheckLocked
        {
            get { return isAutoPauseCheckLocked; }
            set { isAutoPauseCheckLocked = value; RaisePropertyChanged("IsAutoPauseCheckLocked"); }
        }

        /// <summary>
        /// This flag works exactly like the others. Its value has no effect on any other flag in
        /// the class.
        /// </summary>
        public bool IsExcludeLocked
        {
            get { return isExcludeLocked; }
            set { isExcludeLocked = value; RaisePropertyChanged("IsExcludeLocked"); }
        }

        public bool IsFailurePercLocked
        {
            get { return isFailurePercLocked; }
            set { isFailurePercLocked = value; RaisePropertyChanged("IsFailurePercLocked"); }
        }

        public bool IsMissingPercLocked
        {
            get { return isMissingPercLocked; }
            set { isMissingPercLocked = value; RaisePropertyChanged("IsMissingPercLocked"); }
        }

        public bool IsVerifyBkpSetLocked
        {
            get { return isVerifyBkpSetLocked; }
            set { isVerifyBkpSetLocked = value; RaisePropertyChanged("IsVerifyBkpSetLocked"); }
        }

        public bool IsUpldMultiChunksLocked
        {
            get { return isUpldMultiChunksLocked; }
            set { isUpldMultiChunksLocked = value; RaisePropertyChanged("IsUpldMultiChunksLocked"); }
        }

        public bool IsOpenFileBkpLocked
        {
            get { return isOpenFileBkpLocked; }
            set { isOpenFileBkpLocked = value; RaisePropertyChanged("IsOpenFileBkpLocked"); }
        }

        /// <summary>
        /// To add a flag, add a backing field in the Fields region and a property here that raises
        /// its own name as a string.
        /// </summary>
        public bool IsArchiveCleanupLocked
        {
            get { return isArchiveCleanupLocked; }
            set { isArchiveCleanupLocked = value; RaisePropertyChanged("IsArchiveCleanupLocked"); }
        }

        #endregion Properties
    }
}
