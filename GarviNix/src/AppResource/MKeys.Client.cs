namespace GarviNix.AppResource
{
    /// <summary>
    /// Texts of the WinForms client's main window (labels, column headers, tooltips, messages)
    /// that the message table lacked.
    /// </summary>
    public partial class MKeys
    {
        // Sign-in: the account server's refusal of a wrong user name or password
        public const string MSG_EVS_LOGIN_ERR_USER_PWD = "Invalid username or password.";

        // Tabs, labels and column headers
        public const string LBL_MAINUI_VERSION = "Version";
        public const string LBL_MAINUI_SELECT_FILES_FOR_BKP = "Select files / folders for backup";
        public const string LBL_MAINUI_LOCALBKP_HEADER = "Select files / folders for local backup";
        public const string LBL_MAINUI_RST_HEADER_DEDUP = "Select the computer and the files / folders to restore";
        public const string LBL_MAINUI_RST_HEADER_NONDEDUP = "Select the files / folders to restore";
        public const string LBL_MAINUI_SYNC_HEADER = "Sync files across your computers";
        public const string LBL_SCH_HEADER = "Schedule your backup";
        public const string LBL_SCH_HEADER_RESTORE = "Schedule your restore";
        public const string LBL_MAINUI_SEARCHACCOUNT = "Search your account";
        public const string LBL_MAINUI_SEARCHPORTABLE = "Search your Device";
        public const string LBL_MAINUI_APP_CONFIGURED_TO_BACKUP = "Application is configured to backup to '{0}' folder in your account.";
        public const string LBL_MAINUI_APP_FILES_SIZE_LOADING = "Calculating the size of the backup set...";
        public const string LBL_MAINUI_SCH_BKP_STAT_DISABLED = "Backup Status : Disabled";
        public const string LBLEXCLTITLE = "Exclude files / folders from backup";
        public const string MAINUI_LOCALTV_COLUMN_NAME = "Name";
        public const string MAINUI_LOCALTV_COLUMN_SIZE = "Size";
        public const string MAINUI_LOCALTV_COLUMN_VERSION = "Version";
        public const string MAINUI_LOCALTV_COLUMN_DATEMODIFIED = "Date Modified";
        public const string MAINUI_RESTORESET_HEADER_NAME = "Files / folders to restore";
        public const string ADD_FILE_FLD_4_RST = "Add files / folders for restore";
        public const string Searching_IN = "Search in: ";
        public const string VERI_IN_PROG = "Verification in progress...";
        public const string MSG_SELECTIVE_SYNC = "Selective Sync";
        public const string MSG_LOADING = "Loading...";
        public const string MSG_OF = "of";
        public const string MSG_DEVICE_QUOTA = "Space used by this computer: {0}\nFile Count: {1}";

        // Tooltips
        public const string TT_ADD_BKPSET = "Add a backup set";
        public const string TT_REMOVE_BKPSET = "Remove the backup set";
        public const string TT_MULTIPLE_BKPSET = "Backup sets";
        public const string TT_DISKIMAGE = "Disk Image backup and restore";
        public const string TT_QUOTA_ALERT = "Your account is running out of storage space";
        public const string TT_RESTORE_LOCATION = "Select where to restore";
        public const string TT_RESTORE_SCH = "Schedule the restore";

        // Ends of backups and restores
        public const string MSG_BACKUP_COMPLETED = "The operation has been completed.";
        public const string MSG_VIEW_LOG = "Would you like to view the log?";
        public const string MSG_BCKUPRESTRUNNING_LOGOUT = "A backup / restore operation is in progress. Signing out stops it. Would you like to sign out?";
        public const string MSG_DELETE_BKPSET = "Are you sure you want to remove the backup set '{0}'?";
        public const string MSG_NO_LOGS = "There are no logs for the selected period.";
        public const string MSG_RESTORE_OPERATION_CANCELLED = "Disk Image restore has been cancelled.";
        public const string MSG_RESTORE_OPERATION_ABRUPTLY_TERMINATED = "Disk Image restore has been abruptly terminated.";
        public const string MSG_RESTORE_SUCCESS_LEGACY_MODE = "OS System disk image file successfully restored to Disk. Select legacy mode, and the restored disk in the BIOS settings. Boot the operating system live.";
        public const string MSG_RESTORE_SUCCESS_LEGACY_MODE_EXTERNAL = "OS System disk image file successfully restored to Disk. Select legacy mode, and the restored disk in the BIOS settings. Boot the operating system live from different machine.";
        public const string MSG_RESTORE_SUCCESS_UEFI_MODE = "OS System disk image file is successfully restored to Disk. Select UEFI mode, and the restored disk in the BIOS settings. Boot the operating system live.";
        public const string MSG_RESTORE_SUCCESS_UEFI_MODE_EXTERNAL = "OS System disk image file is successfully restored to Disk. Select UEFI mode, and the restored disk in the BIOS settings. Boot the operating system live from different machine.";
    }
}
