namespace GarviNix.Utility
{
    public enum BackupStopTimeCategory
    {
        /// <summary>
        /// All is the first member, so it is the default value of this enum.
        /// </summary>
        All,
        Tray,
        Cdp,
        DefaultBackup,
        LocalBackup,
        MappedDriveBackup,
        /// <summary>
        /// The tray's "stop all backups" of this computer until a time: its menu writes it as
        /// IntervalTime, reads it back as StopAllBackup, and its tooltip shows it as the device's
        /// stop time; one value under three names.
        /// </summary>
        StopAllBackup,
        IntervalTime = StopAllBackup,
        Device = StopAllBackup
    }
}
