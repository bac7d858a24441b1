/*
 * Holds the parameters of a database update request and the small records that go with it. Each
 * DBUpdate constructor passes the shared details to DBDetails, fills one payload and sets
 * UpdateOPType to name the kind of update. ChecksumInfo holds per-file metadata. BackupItem pairs
 * a checksum with that metadata and turns it into one delimited text line.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Data.SQLite;

using static GarviNix.LDB.DedupUtility;
using static GarviNix.Deduplication.Indexing.IndexHelper;

namespace GarviNix.LDB
{
    /// <summary>
    /// The lists that the chosen constructor does not fill stay null. ChecksumsInfo, FileIds,
    /// BkpStatus, ChecksumId and Considered are never set here, so callers must assign them after
    /// construction.
    /// </summary>
    [Serializable]
    class DBUpdate : DBDetails
    {
        public List<RecordDetails> lstInsertItems {get;set;}       
        public String DumpFilePath { get;set; }
        public List<string> lstFilePathOrChecksum { get; set; }
        public List<IndexFileData> lstIndexFileData { get;set; }
        /// <summary>
        /// Defaults to true, and only the dump-file constructor can change it.
        /// </summary>
        public bool DeleteDumpFile = true;
        public Dictionary<string, ChecksumInfo> ChecksumsInfo { get; set; }
        public string BkpStatus { get; set; }
        
        public UpdateType UpdateOPType { get; set; }
        public string ChecksumId { get; set; }
        public string Considered { get; set; }
        public List<Int64> FileIds { get; set; }
        public bool IsIndexUpdate { get; set; }
        public AutoResetEvent UpdateOperationSignal { get; set; }
        public DBUpdate(String userName, String profileName, DedupUtility.DBOpType dbOpType, String id, Boolean isLocalDB, String bkpSetName,
                        List<RecordDetails> lstrecordItems, UpdateType updatetype = UpdateType.GENERAL, string mpcName = "")
            : base(userName, profileName, dbOpType, id, isLocalDB, bkpSetName, mpcName)
        {
            
            // Copies the caller's list, so later changes to that list do not reach this request; a
            // null argument makes the List constructor throw ArgumentNullException.
            lstInsertItems = new List<RecordDetails>(lstrecordItems);
            UpdateOPType = updatetype;
        }  
        public DBUpdate(String userName, String profileName, DedupUtility.DBOpType dbOpType, String id, Boolean isLocalDB, String bkpSetName, 
                        string dumpfilePath,UpdateType updatetype = UpdateType.UPDATE_BACKUP_STATUS_BY_DUMPFILE, Boolean deletedumpfile = true, string mpcName = "")
            : base(userName, profileName, dbOpType, id, isLocalDB, bkpSetName, mpcName)
        {            
            // Only this constructor sets DumpFilePath, and its default UpdateOPType is
            // UPDATE_BACKUP_STATUS_BY_DUMPFILE rather than GENERAL.
            DumpFilePath = dumpfilePath;
            UpdateOPType = updatetype;
            DeleteDumpFile = deletedumpfile;
        }

        public DBUpdate(String userName, String profileName, DedupUtility.DBOpType dbOpType, String id, Boolean isLocalDB, String bkpSetName,
                      List<String> lstfilepaths, UpdateType updatetype = UpdateType.GENERAL)
            : base(userName, profileName, dbOpType, id, isLocalDB, bkpSetName, "")
        {

            // Copied for the same reason as lstInsertItems; the name allows the entries to be
            // either file paths or checksums.
            lstFilePathOrChecksum = new List<string>(lstfilepaths);
            UpdateOPType = updatetype;
        }

        /* Update indexing status if valid file path is passed */
        public DBUpdate(String userName, String profileName, DedupUtility.DBOpType dbOpType, String id, Boolean isLocalDB, String bkpSetName,
                      List<IndexFileData> lstfilepaths, UpdateType updatetype = UpdateType.GENERAL)
            : base(userName, profileName, dbOpType, id, isLocalDB, bkpSetName, "")
        {

            lstIndexFileData = new List<IndexFileData>(lstfilepaths);
            UpdateOPType = updatetype;
            // This is the only constructor that sets IsIndexUpdate, so it marks requests that
            // carry IndexFileData.
            IsIndexUpdate = true;
        }

        /// <summary>
        /// Passes empty user, id and set name, a false local flag and DBOpType.UPDATE, so only the
        /// profile and mpcName carry data.
        /// </summary>
        public DBUpdate(string profileName,string mpcName)
            : base("", profileName, DedupUtility.DBOpType.UPDATE, "", false, "", mpcName)
        {
            UpdateOPType = UpdateType.UPDATE_MPCNAME;
            MPCName = mpcName;
        }
       
    }

    public class ChecksumInfo
    {
        public long FileId { get; set; }
        public string FilePath { get; set; }
        public string FileSize { get; set; }
        public long FileSizeInLong { get; set; }
        public long LastDateModified { get; set; }
        public string FileSeekId { get; set; }
        public string FolderSeekId { get; set; }
        public string FullPathSeekId { get; set; }
        public long TotalFileCount { get; set; }
        public long TotalPages { get; set; }
        public List<long> EachPageFileCount { get; set; }

        public ChecksumInfo()
        {
            EachPageFileCount = new List<long>();
        }

        /// <summary>
        /// Copies only the path, size text, date and seek ids. FileId, FileSizeInLong and the page
        /// counts keep their defaults, and EachPageFileCount stays null because the parameterless
        /// constructor is not chained.
        /// </summary>
        public ChecksumInfo(ChecksumInfo checksumInfo)
        {
            FilePath = checksumInfo.FilePath;
            FileSize = checksumInfo.FileSize;
            LastDateModified = checksumInfo.LastDateModified;
            FileSeekId = checksumInfo.FileSeekId;
            FolderSeekId = checksumInfo.FolderSeekId;
            FullPathSeekId = checksumInfo.FullPathSeekId;
        }
        
    }
    public class DumpFileInfo
    {
        public string FilePath { get; set; }
        public long FileSize { get; set; }

        /// <summary>
        /// Returns only the path, so two entries with the same path but different sizes print the
        /// same.
        /// </summary>
        public override string ToString()
        {
            return FilePath;
        }
    }
    public class BackupItem
    {
        public string Checksum { get; set; }
        public ChecksumInfo BackupInfo { get; set; }
        
        public override string ToString()
        {
            // Builds "path:checksum$date$size$fileSeek$folderSeek$fullSeek", left-padding date and
            // size with zeros to 20 characters for fixed width. For example, a date of 123 becomes
            // "00000000000000000123". A null BackupInfo throws NullReferenceException.
            return string.Format("{0}:{1}${2}${3}${4}${5}${6}", BackupInfo.FilePath, this.Checksum, BackupInfo.LastDateModified.ToString().PadLeft(20, '0'), BackupInfo.FileSize.ToString().PadLeft(20, '0'), BackupInfo.FileSeekId, BackupInfo.FolderSeekId, BackupInfo.FullPathSeekId);
        }
    }
   
   
}
