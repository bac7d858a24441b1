using System;
using System.Collections.Generic;
using System.Threading;
using GarviNix.LDB;

namespace GarviNix.MFTEnumeration
{
    /// <summary>
    /// A batch of files (or a dump file listing them) found for a backup set.
    /// </summary>
    public class FileFoundEventArgs : EventArgs
    {
        public string UserName { get; set; }
        public string ProfileName { get; set; }
        public string BackupSetName { get; set; }
        public string BackupSetId { get; set; }
        public string SetID { get; set; }
        public string MPCName { get; set; }
        public List<RecordDetails> ListFiles { get; set; }
        public List<string> ListFolders { get; set; }
        public string DumpFilePath { get; set; }
        public bool DeleteDumpFile { get; set; }
        public bool IsCDPRequest { get; set; }
        public bool IsCleanupInsert { get; set; }
        public bool IsFirstSet { get; set; }
        public bool IsFinalSet { get; set; }

        public FileFoundEventArgs()
        {
            ListFiles = new List<RecordDetails>();
            ListFolders = new List<string>();
            DeleteDumpFile = true;
        }
    }

    public class BackupStatisticsEventArgs : EventArgs
    {
        public StatisticsSource Source { get; set; }
        public string BackupSetName { get; set; }
        public string ProfileName { get; set; }
        public long TotalFileCount { get; set; }
        public long TotalFileSize { get; set; }
        public bool IsMFTScanningProgressData { get; set; }
        public string MFTFileFolderName { get; set; }
    }

    public class BackupSetEnumStatusChangedArgs : EventArgs
    {
        public string BackupSetName { get; set; }
        public bool IsStarted { get; set; }
    }

    [Serializable]
    public class DeletionData
    {
        public string UserName { get; set; }
        public string ProfileName { get; set; }
        public string BackupSetName { get; set; }
        public bool IsFullDBDelete { get; set; }
    }

    /// <summary>
    /// Items removed from a backup set (or the whole set) to be removed from the database.
    /// </summary>
    [Serializable]
    public class DeleteDatabaseRequestArgs : EventArgs
    {
        [NonSerialized]
        private AutoResetEvent _deleteCompleteSignal;

        public DeletionData DeletionInfo { get; set; }
        public List<string> FolderPathList { get; set; }
        public bool IsCDPRequest { get; set; }

        /// <summary>
        /// Set once the delete has been written; stays behind when the request crosses the wire.
        /// </summary>
        public AutoResetEvent DeleteCompleteSignal
        {
            get { return _deleteCompleteSignal; }
            set { _deleteCompleteSignal = value; }
        }

        public DeleteDatabaseRequestArgs()
        {
            FolderPathList = new List<string>();
        }
    }

    public class RenameDatabaseRequestArgs : EventArgs
    {
        public DBRename RenameInfoObject { get; set; }
        public bool IsCDP { get; set; }
    }

    /// <summary>
    /// Names one backup set of one profile.
    /// </summary>
    public class EnumReqeuestData
    {
        public string BackupSetName { get; set; }
        public string UserName { get; set; }
        public string ProfileName { get; set; }
    }

    public class DBRequestStatsData
    {
        public string BackupsetName { get; set; }
        public string UserName { get; set; }
        public string ProfileName { get; set; }
    }
}
