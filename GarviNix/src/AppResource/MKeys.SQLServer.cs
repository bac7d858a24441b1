namespace GarviNix.AppResource
{
    /// <summary>
    /// Texts of the SQL Server backup and restore screen (AdvanceBackupSQLServer SQLServerControl) that the message
    /// table lacked.
    /// </summary>
    public partial class MKeys
    {
        // Lists
        public const string LVW_COL_DBNAME = "Database name";
        public const string MAINUI_BCKUPSET_HEADER_SIZE = "Size";
        public const string LVW_COL_DB_BKPFILE = "Database backup file";
        public const string LVW_COL_MOD_DATE = "Date modified";
        public const string LV_STATUS = "Status";

        // Backup destination and folder choices
        public const string LBL_SQL_ONLINE_BKP_PATH = "Backup location:";
        public const string LBL_SQL_LOCAL_BKP_PATH = "Local backup location:";
        public const string LBL_SQL_LOCAL_ENC_BKP_PATH = "Local encrypted backup location:";
        public const string LBLSELDBFILE = "Select the database backup files (.dmp) in the '{0}' folder";
        public const string MSG_SQL_SEL_BKP_DIR = "Select the '{0}' folder that holds the database backups";
    }
}
