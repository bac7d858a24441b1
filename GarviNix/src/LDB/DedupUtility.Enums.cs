namespace GarviNix.LDB
{
    public static partial class DedupUtility
    {
        /// <summary>
        /// What a local-database request does, and which database it opens.
        /// </summary>
        public enum DBOpType
        {
            INSERT,
            UPDATE,
            DELETE,
            EXCLUDE,
            CDP_INSERT,
            CDP_UPDATE,
            CDP_DELETE,
            CDP_TEMP_MERGE,
            LOCALDB_INSERT,
            INSERT_CHECKSUMS,
            DELETE_CHECKSUM_TABLE,
            PERMISSION_DENIED_FOLDER,
            RESET_ALL_ERRCODES,
            MAINDB,
            LOCALDB,
            SERVER_DB,
            SYNCSTATUS,
            ARCHIVE_CLEANUP
        }

        public enum UpdateType
        {
            GENERAL,
            UPDATE_MPCNAME,
            UPDATE_BACKUP_STATUS,
            UPDATE_BACKUP_STATUS_ALL,
            UPDATE_BACKUP_STATUS_BY_DUMPFILE,
            UPDATE_BACKUP_STATUS_BASED_ON_FULLPATHSEEKID,
            CREATE_CHECKSUM_TABLE,
            UPDATE_CHECKSUM,
            UPDATE_CHECKSUM_FOR_FILES_GREATERTHAN_4GB
        }

        public enum ChangeNotificationType
        {
            CDP
        }
    }
}
