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
        MappedDriveBackup
    }
}
