namespace GarviNix.AppResource
{
    /// <summary>
    /// Texts of the WinForms client's backup panels (backup, sign-in, settings tabs, disk image)
    /// that the message table lacked.
    /// </summary>
    public partial class MKeys
    {
        // Kinds of backup, set into MSG_BKP_IN_PRGRS_STOP_START / MSG_BKP_IN_PRGRS_SCH.
        public const string BACKUPTYPE_BACKUP = "Online backup";
        public const string BACKUPTYPE_ONLINE = "Online backup";
        public const string BACKUPTYPE_LOCAL = "Local backup";
        public const string BACKUPTYPE_NETWORK = "Network backup";

        // Backup panel
        public const string PIC_ARCHIVECLEANUP = "Archive Cleanup";
        public const string TT_CSTBTNBACKUPNOW = "Start the backup immediately";
        public const string LBL_MAINUI_LOCAL_BKP_ADD_BKSET = "&Add to Backup set";
        public const string LBL_MAINUI_LOCAL_BKP_CHANGE_BKSET = "&Change Backup set";
        public const string MSG_BACKUP_STOP = "The backup is being stopped. Try again once it has stopped.";
        public const string MSG_LOCKICON_HELP = "This setting is locked by your administrator.";

        // Sign-in
        public const string MSG_PREF = "Preferences";
        public const string MSG_ONLINE_HELP = "Online help";
        public const string TT_DIFFERENTUSER = "Sign in as a different user";

        // Settings tabs
        public const string CHECKBOX_MSG_SCHALERT = "You will not be alerted when your scheduled backups fail. Do you want to continue?";
        public const string CHKAUTHENTICATION = "Authentication";
        public const string LBLMAPDRIVESETUP = "Set up mapped drives for backup during system Log Off mode";

        // Disk image
        public const string MSG_RUNNING_CHKDSK = "Checking the disk for errors...";
        public const string DISKIMG_SYS_MBR_GPT = "The MBR / GPT image holds the disk's partition table only. Select the disk image file (.img) of the drive.";
        public const string DISKIMG_SEL_OS_DISK = "The selected image is not of an operating system drive. Select the image of the drive Windows is installed on.";
        public const string MSG_OLD_IMAGE_SELECTED = "The selected image was made by an older version and cannot be restored to a hard disk.";
        public const string MSG_BACKUP_INI_MISSING = "Backup.ini was not found beside the selected image. Select an image from its backup folder.";
        public const string MSG_MBRGPT_FILE_MISSING = "The MBR / GPT image of the disk was not found beside the selected image.";
        public const string MSG_DISK_TYPE_MISSING = "The disk type (MBR / GPT) of the selected image is not recorded in its Backup.ini.";
        public const string MSG_INVALID_IMAGE_FAILURE = "The image {0} was not backed up completely and cannot be restored.";
        public const string MSG_INVALID_IMAGE_FILE = "{0} is not a valid disk image file.";
        public const string MSG_INVALID_PATH = "Invalid path. Select an image from the ";
        public const string MSG_RESTORE_HDD_CONFIRMATION = "Restoring to disk {0} overwrites all its drives ({1}). Do you want to continue?";
        public const string MSG_SELECT_DISK_FOR_RESTORE = "Select the hard disk to restore the image to.";
        public const string MSG_SAME_SOURCE_DESTINATION = "The image is on the selected disk. Select another disk to restore to.";
        public const string MSG_DISK_RUNNING_LIVE_OS = "The selected disk holds the running operating system and cannot be restored to.";
        public const string MSG_RESTORE_INSUFFICIENT_SPACE = "Disk {0} is too small for the image; it needs {1}.";
    }
}
