namespace UserControls
{
    /// <summary>
    /// Which preferences the remote management console has locked, one flag each; the settings
    /// tabs disable the matching controls. The WinForms form of the WPF app's
    /// BriveDor.ViewModels.Settings.PreferencesLockSettings (same flags, no change notification).
    /// </summary>
    public class PreferencesLockSettings
    {
        public bool IsCDPLocked { get; set; }
        public bool IsSoftwareUpdatesAlertLocked { get; set; }
        public bool IsPowerOffCheckLocked { get; set; }
        public bool IsWakeUpCheckLocked { get; set; }
        public bool IsWhereToSaveBeforeRestoreLocked { get; set; }
        public bool IsSchBkpFailureAlertLocked { get; set; }
        public bool IsIgnoreProtectionErrorsLocked { get; set; }
        public bool IsAutoPauseCheckLocked { get; set; }
        public bool IsExcludeLocked { get; set; }
        public bool IsFailurePercLocked { get; set; }
        public bool IsMissingPercLocked { get; set; }
        public bool IsVerifyBkpSetLocked { get; set; }
        public bool IsUpldMultiChunksLocked { get; set; }
        public bool IsOpenFileBkpLocked { get; set; }
        public bool IsArchiveCleanupLocked { get; set; }
    }
}
