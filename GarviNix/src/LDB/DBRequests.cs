using System;
using System.Collections.Generic;
using System.Threading;

namespace GarviNix.LDB
{
    /// <summary>
    /// One queued database request for a user's profile; ManageDBWrapper runs it.
    /// </summary>
    [Serializable]
    public class DBDetails
    {
        public string UserName { get; set; }
        public string ProfileName { get; set; }
        public DedupUtility.DBOpType DBOperationType { get; set; }
        public string Id { get; set; }
        public bool IsLocalDB { get; set; }
        public string BackupsetName { get; set; }
        public string MPCName { get; set; }
        public string SetId { get; set; }

        public DBDetails(string userName, string profileName, DedupUtility.DBOpType dbOpType, string id, bool isLocalDB, string bkpSetName, string mpcName = "")
        {
            UserName = userName;
            ProfileName = profileName;
            DBOperationType = dbOpType;
            Id = id;
            IsLocalDB = isLocalDB;
            BackupsetName = bkpSetName;
            MPCName = mpcName;
        }

        protected DBDetails(DBDetails other)
            : this(other.UserName, other.ProfileName, other.DBOperationType, other.Id, other.IsLocalDB, other.BackupsetName, other.MPCName)
        {
            SetId = other.SetId;
        }
    }

    /// <summary>
    /// Files to add, given either as a list or as a dump file of RecordDetails lines.
    /// </summary>
    [Serializable]
    public class DBInsert : DBDetails
    {
        public List<RecordDetails> ListRecords { get; set; }
        public string DumpFilePath { get; set; }
        public bool DeleteDumpFile { get; set; }
        public bool IsFinalSet { get; set; }
        public bool IsFirstSet { get; set; }
        public bool IsSystemBackup { get; set; }
        public bool IsCleanupInsert { get; set; }
        public string BkpStatus { get; set; }

        public DBInsert(string userName, string profileName, DedupUtility.DBOpType dbOpType, string id, bool isLocalDB, string bkpSetName,
                        List<RecordDetails> records, bool isFinalSet = false, bool isFirstSet = false, string mpcName = "", bool isSystemBackup = false)
            : base(userName, profileName, dbOpType, id, isLocalDB, bkpSetName, mpcName)
        {
            ListRecords = new List<RecordDetails>(records);
            IsFinalSet = isFinalSet;
            IsFirstSet = isFirstSet;
            IsSystemBackup = isSystemBackup;
            BkpStatus = "1";
        }

        public DBInsert(string userName, string profileName, DedupUtility.DBOpType dbOpType, string id, bool isLocalDB, string bkpSetName,
                        string dumpFilePath, bool isFinalSet, bool isFirstSet, bool deleteDumpFile, string mpcName)
            : base(userName, profileName, dbOpType, id, isLocalDB, bkpSetName, mpcName)
        {
            DumpFilePath = dumpFilePath;
            IsFinalSet = isFinalSet;
            IsFirstSet = isFirstSet;
            DeleteDumpFile = deleteDumpFile;
            BkpStatus = "1";
        }
    }

    /// <summary>
    /// Items (files, or folders ending in '/') to remove from a backup set; with IsFullDelete the
    /// whole set goes.
    /// </summary>
    [Serializable]
    public class DBDelete : DBDetails
    {
        public List<string> ListOfItemsToDelete { get; set; }
        public bool IsFullDelete { get; set; }
        public bool IsArchiveCleanup { get; set; }

        public DBDelete(List<string> items, bool isFullDelete, string userName, string profileName, DedupUtility.DBOpType dbOpType, string id,
                        bool isLocalDB, string bkpSetName, bool isArchiveCleanup = false, string mpcName = "")
            : base(userName, profileName, dbOpType, id, isLocalDB, bkpSetName, mpcName)
        {
            ListOfItemsToDelete = new List<string>(items);
            IsFullDelete = isFullDelete;
            IsArchiveCleanup = isArchiveCleanup;
        }

        public DBDelete(string userName, string profileName, DedupUtility.DBOpType dbOpType, string id, bool isLocalDB, string bkpSetName)
            : this(new List<string>(), false, userName, profileName, dbOpType, id, isLocalDB, bkpSetName)
        {
        }

        public DBDelete(DBDelete other)
            : base(other)
        {
            ListOfItemsToDelete = new List<string>(other.ListOfItemsToDelete ?? new List<string>());
            IsFullDelete = other.IsFullDelete;
            IsArchiveCleanup = other.IsArchiveCleanup;
        }
    }

    public class DBDeleteWithSignal : DBDelete
    {
        public AutoResetEvent DeleteCompleteSignal { get; private set; }

        public DBDeleteWithSignal(List<string> items, bool isFullDelete, string userName, string profileName, DedupUtility.DBOpType dbOpType,
                                  string id, bool isLocalDB, string bkpSetName, AutoResetEvent deleteCompleteSignal)
            : base(items ?? new List<string>(), isFullDelete, userName, profileName, dbOpType, id, isLocalDB, bkpSetName)
        {
            DeleteCompleteSignal = deleteCompleteSignal;
        }
    }

    /// <summary>
    /// Moves a backup set's records to a new set name.
    /// </summary>
    [Serializable]
    public class DBRename : DBDetails
    {
        public string NewBackupsetName { get; set; }

        public DBRename(string userName, string profileName, string bkpSetName, string newBkpSetName)
            : base(userName, profileName, DedupUtility.DBOpType.UPDATE, string.Empty, false, bkpSetName)
        {
            NewBackupsetName = newBkpSetName;
        }

        public DBRename(DBRename other)
            : base(other)
        {
            NewBackupsetName = other.NewBackupsetName;
        }
    }

    [Serializable]
    public class DBSearch
    {
    }

    [Serializable]
    public class DBReadResponse
    {
    }

    /// <summary>
    /// Empties the archive clean-up tables of a profile.
    /// </summary>
    public class ArchiveCleanupDBClear : DBDetails
    {
        public ArchiveCleanupDBClear(string userName, string profileName, string bkpSetName)
            : base(userName, profileName, DedupUtility.DBOpType.ARCHIVE_CLEANUP, string.Empty, false, bkpSetName)
        {
        }
    }

    /// <summary>
    /// Stamps the sync date of one archive clean-up entry (a folder when filePath ends in '/');
    /// "NA" marks an entry whose file is present again.
    /// </summary>
    public class DBPeriodicCleanup : DBDetails
    {
        public string filePath { get; set; }
        public string Sync_DateTime { get; set; }

        public DBPeriodicCleanup(string userName, string profileName, string bkpSetName)
            : base(userName, profileName, DedupUtility.DBOpType.ARCHIVE_CLEANUP, string.Empty, false, bkpSetName)
        {
        }
    }

    /// <summary>
    /// Merges the profile's CDP temporary database into its main database.
    /// </summary>
    public class DBCDPMerge : DBDetails
    {
        public DedupUtility.ChangeNotificationType NotificationType { get; set; }

        public DBCDPMerge(string userName, string profileName, DedupUtility.DBOpType dbOpType, string id, bool isLocalDB, string bkpSetName)
            : base(userName, profileName, dbOpType, id, isLocalDB, bkpSetName)
        {
        }
    }

    /// <summary>
    /// Records a folder that could not be read.
    /// </summary>
    public class DBFolderInsert : DBDetails
    {
        public string DirPath { get; set; }

        public DBFolderInsert(string userName, string profileName, DedupUtility.DBOpType dbOpType, string id, bool isLocalDB, string bkpSetName, string dirPath, string mpcName)
            : base(userName, profileName, dbOpType, id, isLocalDB, bkpSetName, mpcName)
        {
            DirPath = dirPath;
        }
    }

    /// <summary>
    /// Clears the error codes of a profile's folders.
    /// </summary>
    public class DBResetAllErrCodes : DBDetails
    {
        public DBResetAllErrCodes(string userName, string profileName, DedupUtility.DBOpType dbOpType, string id, bool isLocalDB, string bkpSetName, string mpcName)
            : base(userName, profileName, dbOpType, id, isLocalDB, bkpSetName, mpcName)
        {
        }
    }

    /// <summary>
    /// Marks one item as excluded or included again; with no item, every record of the set is
    /// checked against the current exclude lists.
    /// </summary>
    public class DBExclude : DBDetails
    {
        public string ItemPath { get; set; }
        public bool IsExcluded { get; set; }

        public DBExclude(string userName, string profileName, DedupUtility.DBOpType dbOpType, bool isLocalDB, string bkpSetName, string itemPath = null, bool isExcluded = false)
            : base(userName, profileName, dbOpType, string.Empty, isLocalDB, bkpSetName)
        {
            ItemPath = itemPath;
            IsExcluded = isExcluded;
        }
    }
}
