/*
 * Mutable state holder with no behaviour of its own. It carries cancel and abort switches, flags
 * (some paired by name with HashSets of paths), running file and size counters, mapped-drive and
 * snapshot lookups, and large-file restore details. All values come from field initialisers, since
 * the constructor is empty: flags start false, counters zero and collections empty. Being a class,
 * one instance is shared by reference among everything that holds it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Threading;

namespace GarviNix.Utility
{
    public class EVSGlobals
    {
        /// <summary>
        /// OPER_CANCEL and OPER_ABORT start false and nothing here resets them, so a reused
        /// instance keeps a true value until someone clears it.
        /// </summary>
        public bool OPER_CANCEL = false;
        public bool OPER_ABORT = false;
        public bool VSSACTIVATE = false;
        public bool NO_MIRROR_TRF = false;
        public bool EVS_LOGIN_RETRY = false;

        public bool IsNonDedupEnumCompleted { get; set; }

        public bool UPDATE_RETAINED = false;
        /// <summary>
        /// Kept beside UPDATE_RETAINED, but nothing here keeps the flag and the set in step; a
        /// caller must update both.
        /// </summary>
        public HashSet<string> HSH_UPDATE_RETAINED = new HashSet<string>();

        public bool FILE_FOLDER_EXCLUDE = false;
        public bool IS_INDEXING_FAILED = false;
        public bool PERMISSION_DENIED = false;
        public bool FILE_FOLDER_NOT_FOUND = false;
        public HashSet<string> HSH_FILE_FOLDER_NOT_FOUND = new HashSet<string>();

        public bool bFileNotFound = false;
        public bool IsACLUploadCancelled { get; set; }
        public bool IsACLUploadFailed { get; set; }

        /// <summary>
        /// Nested, so outside code names it EVSGlobals.FileNotFoundLocation; no field in this class
        /// uses it.
        /// </summary>
        public enum FileNotFoundLocation
        {
            Enumeration,
            Backup
        }
        

        /// <summary>
        /// A non-generic Hashtable: keys and values are object, so reads need a cast and wrong
        /// types show up only at run time.
        /// </summary>
        public Hashtable HSH_SRC_NO_MIRROR = new Hashtable();

        public List<string> lstDirJucntion = new List<string>();

        public Hashtable HSH_REMOTE_DIR_CREATION = new Hashtable();

        public bool RST_LISTING_MAX_RETRY_FAIL = false;

        #region File Information

        public long TotalFileCnt = 0;            // Count of total number of files
        public long TotalMissingFiles = 0;            // Count of total number of trfsizeandcount files found missing while
        // building the job

        public long TotalBkSetSize = 0;            // Total Size of the backupset
        public long TotalTrfSize = 0;             // Total size transferred

        public long TotalFileCnt_Succ = 0;            // Count of backed up files
        public long TotalFileCnt_Err = 0;            // Count of total number of files errored out
        public long TotalFileCnt_Sync = 0;            // Count of total number of synced files
        public long TotalFileCnt_Open = 0;            // Count of total number of opened files

        public long DedupTotalConsideredCount = 0;    // Total no of file considered for backup
        #endregion
        public Dictionary<string, string> EntireMachineBackup_SnapshotToDrive = new Dictionary<string, string>();
        public bool bIgnorePermissionErr = false;
        public bool bIgnoreFilefolderMissingErr = false;
        public string DeviceId = string.Empty;
        public string DeviceName = string.Empty;

        public bool bBackupOnlyRequredFiles { get; set; }
        public long TotalFileConsideredForBackup { get; set; }

        public HashSet<string> PermissionDeniedFolders = new HashSet<string>();
        /// <summary>
        /// Starts unsignalled. Each Set releases a single waiting thread and the event then resets
        /// itself, so one Set is needed per waiter.
        /// </summary>
        public readonly AutoResetEvent FilesConsideredResetSignal = new AutoResetEvent(false);

        public List<string> InvalidPathCollection { get; set; } = new List<string>();
        public int IDRIVEAPPLICATION = 1;
        public string OneDriveVaultPath { get; set; }

        public string HostName { get; set; }
        public DateTime SystemBackupStartTime { get; set; }
        public long SessionDateTime = 0;

        public string sPortablePath = "";
        public string PortableDiskID = "";
        public string BackupSetName { get; set; }
       
        public long ACLListCount { get; set; }

        internal bool ismappeddriveexist = false;
        public List<string> NonExistantMappedDrives = new List<string>();

        public string UserName { get; set; }
        public bool bUse4437Port = false;

        public long EFSAvailableSpace = 0;
        /// <summary>
        /// BlockingCollection and ConcurrentDictionary are the only members built for use from
        /// several threads without outside locks; a Take on the BlockingCollection blocks until an
        /// item is added.
        /// </summary>
        public System.Collections.Concurrent.BlockingCollection<string> EfsContextMenuDumpFiles = new System.Collections.Concurrent.BlockingCollection<string>();

        public System.Collections.Concurrent.ConcurrentDictionary<string, LargeFileOperationStatusInfo> LargeFileOperationStatus = new System.Collections.Concurrent.ConcurrentDictionary<string, LargeFileOperationStatusInfo>();
        public string LargeFileRestoreOriginalPath = "";
        public string LargeFileRestoreTempPath = "";
        public long LargeFileRestoreFileSize = 0;

        public EVSGlobals()
        {
        }
    }
}
