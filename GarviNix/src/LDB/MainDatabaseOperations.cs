/*
 * Turns backup-set database requests (delete, archive-cleanup clear, rename, update, insert) into
 * request objects and queues them on ManageDBWrapper.Instance, and passes folder enumeration on to
 * ServerOperationsManager. The class is reached only through a lazily created single instance, and
 * its constructor sets the static Util that Update, Insert and the trace calls depend on. Delete,
 * Update and Insert look up the backup set's type to pass a local-backup flag. CDP requests switch
 * to the CDP variant of the operation type. IBFileCleanup is the only method that works on a
 * database file directly: it rebuilds the ibfile table in place, then drops the old copy on a
 * separate thread.
 */
using static GarviNix.LDB.DedupUtility;
using GarviNix.Checksum;
using GarviNix.LDB;
using GarviNix.MFTEnumeration;
using GarviNix.TCP;
using GarviNix.Utility;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
namespace GarviNix.LDB
{
    public class MainDatabaseOperations : IDatabaseOperations
    {
        #region private data members

        /// <summary>
        /// Static but assigned only in the constructor, so it holds a value once Instance has been
        /// read for the first time.
        /// </summary>
        private static Util _objUtil;
        private static IDatabaseOperations _instance;

        #endregion

        #region Constructor

        /// <summary>
        /// Private, so Instance is the only place an object of this class is created.
        /// </summary>
        private MainDatabaseOperations()
        {
            _objUtil = new Util(Util.GetLocalPath(), System.Windows.Forms.Application.StartupPath);
        }

        #endregion

        #region IDatabaseOperations Members

        /// <summary>
        /// Creates the object on the first read and returns that same object on every later read.
        /// </summary>
        public static IDatabaseOperations Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MainDatabaseOperations();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Picks CDP_DELETE for CDP requests and DELETE otherwise. The request is only queued here.
        /// args.DeleteCompleteSignal goes with the request so the caller can learn when it has been
        /// processed.
        /// </summary>
        public void Delete(DeleteDatabaseRequestArgs args)
        {
            string localpath = Util.GetLocalPath();
            DBOpType type = DedupUtility.DBOpType.DELETE;
            DeletionData deletionData = args.DeletionInfo;
            if (args.IsCDPRequest)
            {
                type = DedupUtility.DBOpType.CDP_DELETE;
            }
            Util util = new Util(localpath, System.Windows.Forms.Application.StartupPath);
            BackupSetType? nullable = util.GetBackupsetType(deletionData.BackupSetName, deletionData.UserName);
            // A null backup set type, such as a set that cannot be found, counts as not local.
            bool localbackup = nullable.HasValue && (nullable.Value == BackupSetType.LocalBackup);
            DBDeleteWithSignal del_dbsignal = new DBDeleteWithSignal(args.FolderPathList, args.DeletionInfo.IsFullDBDelete, deletionData.UserName, deletionData.ProfileName, type, string.Empty, localbackup, deletionData.BackupSetName, args.DeleteCompleteSignal);
            ManageDBWrapper.Instance.EnqueueRequest(del_dbsignal);
        }

        /// <summary>
        /// Queues a request that clears the archive cleanup data for this user, profile and backup
        /// set.
        /// </summary>
        public void DeleteArchiveCleanupDB(DeletionData data)
        {
            ArchiveCleanupDBClear archiveCleanupDBClearObj = new ArchiveCleanupDBClear(data.UserName, data.ProfileName, data.BackupSetName);
            ManageDBWrapper.Instance.EnqueueRequest(archiveCleanupDBClearObj);            
        }

        public void IBFileCleanup(string userName, string profileName)
        {
            SqliteWrapper.DBInterface dBInterface = null;
            string localPath = Util.GetLocalPath();
            Util util = new Util(localPath, System.Windows.Forms.Application.StartupPath);
            string DbFile = localPath + util.IBCOMMON + @"\" + userName + @"\LDBNEW\" + profileName + @"\" + userName + ".ibds";
            try
            {
                // If the file is missing, nothing runs, dBInterface stays null, and the finally
                // block starts no drop thread.
                if(File.Exists(DbFile))
                {
                    dBInterface = new SqliteWrapper.DBInterface();
                    dBInterface.OpenDataBase(DbFile);
                    // Renaming first frees the name ibfile. Without it, the "if not exists" below
                    // would keep the old table and its old columns.
                    dBInterface.ExecuteDML("Alter table ibfile RENAME TO ibfile_old");
                    // SQLite keeps an index with its table when the table is renamed. Dropping it
                    // frees the name, so the plain CREATE index below (which has no "if not
                    // exists") does not fail.
                    dBInterface.ExecuteDML("DROP index if exists ibfile_indx;");
                    // The new table compares NAME without regard to case and makes (DIRID, NAME,
                    // BKSET_NAME) unique.
                    dBInterface.ExecuteDML("CREATE TABLE if not exists ibfile (FILEID integer primary key autoincrement, DIRID integer not null, NAME char(1024) not null collate nocase," +
                        "FILE_LMD char(256),FILE_SIZE __int64,FILE_OR_FOLDER integer DEFAULT 0,BKSET_LMD char(50), SYNC_DATE char(50),BACKUP_STATUS integer DEFAULT 0,BKSET_NAME char(50)," +
                        "CHECKSUM char(256),THUMB integer DEFAULT 0,Excluded integer DEFAULT 0,Considered integer DEFAULT 0,SEEK_ID char(32),FULLPATH_SEEKID char(32),foreign key (DIRID) " +
                        "references ibfolder (DIRID),UNIQUE(DIRID,NAME, BKSET_NAME));");
                    dBInterface.ExecuteDML("CREATE index ibfile_indx ON ibfile (NAME);");
                    // ibfolder and ibfile_cleanup are created only if they are absent; existing
                    // tables are left as they are.
                    dBInterface.ExecuteDML("CREATE table if not exists ibfolder (DIRID integer primary key autoincrement, NAME char(1024) not null collate nocase,FILE_LMD char(256),FILE_SIZE __int64," +
                        "LEVEL_NO integer DEFAULT 0,SYNC_DATE char(50),SEEK_ID char(32),MPC_NAME char(256),ERR_CODE integer DEFAULT 0,constraint U_Name UNIQUE(NAME,MPC_NAME));");
                    dBInterface.ExecuteDML("CREATE index if not exists ibfolder_indx ON ibfolder (NAME);");
                    dBInterface.ExecuteDML("CREATE TABLE if not exists ibfile_cleanup (FILEID integer primary key autoincrement, DIRID integer not null, NAME char(1024) not null," +
                        "FILE_LMD char(256),FILE_SIZE __int64,FILE_OR_FOLDER integer DEFAULT 0,BKSET_LMD char(50), SYNC_DATE char(50),BACKUP_STATUS integer DEFAULT 0,BKSET_NAME char(50)," +
                        "HASH_VALUE __int64,THUMB integer DEFAULT 0,foreign key (DIRID) references ibfolder (DIRID),UNIQUE(DIRID, NAME));");
                    // This index name differs from the index on ibfile above; in SQLite, index
                    // names share one namespace per database.
                    dBInterface.ExecuteDML("CREATE index if not exists ibfile_cleanup_indx ON ibfile_cleanup (NAME);");
                }
            }
            catch(Exception ex)
            {
                // Errors are traced and not rethrown. The finally block still runs, even if a
                // failure stopped the statements partway through.
                _objUtil.Write_Trace(string.Format("Error in IBFileCleanup : {0}",ex));
            }
            finally
            {
                if(dBInterface != null)
                {
                    // The connection is closed before the drop thread starts, and the thread opens
                    // its own connection to the same file.
                    dBInterface.CloseDatabase();
                    if( File.Exists(DbFile) )
                    {
                        // The thread is not joined, so IBFileCleanup returns before ibfile_old has
                        // been dropped.
                        Thread dropIbfileTable = new Thread(() => {
                            DropOldIbfileTable(userName, profileName);
                        });
                        dropIbfileTable.Start();
                    }
                }
            }
        }
        /// <summary>
        /// Builds the same .ibds path as IBFileCleanup. If ibfile_old does not exist, for example
        /// because the rename failed, the DROP error is traced and nothing else happens.
        /// </summary>
        private void DropOldIbfileTable(string userName, string profileName)
        {
            SqliteWrapper.DBInterface dBInterface = null;
            try
            {
                string localPath = Util.GetLocalPath();
                Util util = new Util(localPath, System.Windows.Forms.Application.StartupPath);
                dBInterface = new SqliteWrapper.DBInterface();
                dBInterface.OpenDataBase(localPath + util.IBCOMMON + @"\" + userName + @"\LDBNEW\" + profileName + @"\" + userName + ".ibds");
                dBInterface.ExecuteDML(string.Format("Drop table {0}", "ibfile_old"));
            }
            catch (Exception ex)
            {
                _objUtil.Write_Trace(string.Format("Error in DropOldIbfileTable : {0}", ex));
            }
            finally
            {
                if(dBInterface != null)
                {
                    dBInterface.CloseDatabase();
                }

            }
        }
        public void Rename(RenameDatabaseRequestArgs args)
        {
            string localpath = Util.GetLocalPath();
            DBRename rename = args.RenameInfoObject;
            Util util = new Util(localpath, System.Windows.Forms.Application.StartupPath);
            BackupSetType? bt = util.GetBackupsetType(rename.BackupsetName, rename.UserName);
            bool localbackup;
            if (bt.HasValue)
                localbackup = bt.Value == BackupSetType.LocalBackup;
            else
                localbackup = false;
            // The DBRename object taken from args is queued unchanged.
            ManageDBWrapper.Instance.EnqueueRequest(rename);
        }

        /// <summary>
        /// Non-CDP updates keep args.SetID. A CDP update gets a new GUID as its set id, and that id
        /// is registered with FileEnumHandler under the backup set name before the request is
        /// queued.
        /// </summary>
        public void Update(FileFoundEventArgs args)
        {
            DBOpType type = DedupUtility.DBOpType.UPDATE;
            string setid = args.SetID;
            if (args.IsCDPRequest)
            {
                type = DedupUtility.DBOpType.CDP_UPDATE;
                setid = Guid.NewGuid().ToString();
                FileEnumHandler.Instance.AddSetId(args.BackupSetName, setid);
            }
            string backupSetId = args.BackupSetId;
            BackupSetType? bt = _objUtil.GetBackupsetType(args.BackupSetName, args.UserName);
            string profName = args.ProfileName;
            bool localbackup = bt.HasValue && (bt.Value == BackupSetType.LocalBackup);
            DBUpdate obj = new DBUpdate(args.UserName, profName, type, backupSetId, localbackup, args.BackupSetName, args.ListFiles, UpdateType.GENERAL, "");
            obj.SetId = setid;
            // Set on the request object before it is queued, so the queued request already carries
            // these values.
            obj.BkpStatus = "1";
            obj.Considered = "0";
            ManageDBWrapper.Instance.EnqueueRequest(obj);
        }

        public void Insert(FileFoundEventArgs args)
        {
            // Resets the checksum-inserted signal for this backup set before the insert is queued.
            ChecksumManager.Instance.ResetChecksumInsertedSignal(args.BackupSetName);
            DBOpType type = DedupUtility.DBOpType.INSERT;

            if (args.IsCDPRequest)
            {
                type = DedupUtility.DBOpType.CDP_INSERT;
            }

            BackupSetType? bt = _objUtil.GetBackupsetType(args.BackupSetName, args.UserName);
            bool localbackup = bt.HasValue && (bt.Value == BackupSetType.LocalBackup);
            DBInsert objins = null;
            // A non-empty dump file path takes priority: the insert reads from that file, and
            // args.ListFiles is not used.
            if (!string.IsNullOrEmpty(args.DumpFilePath))
            {
                objins = new DBInsert(args.UserName, args.ProfileName, type, args.BackupSetId, localbackup, args.BackupSetName, args.DumpFilePath, args.IsFinalSet, args.IsFirstSet, args.DeleteDumpFile,args.MPCName);
            }
            else
            {
                // Only non-CDP lists are converted to Unix-style paths. The items are changed in
                // place, and args.ListFiles is replaced with the new list. CDP paths are left as
                // given.
                if (!args.IsCDPRequest)
                    args.ListFiles = args.ListFiles.Select((item) =>
                    {
                        item.FilePath = Util.ConvertToUnixPath(item.FilePath);
                        return item;
                    }).ToList();
                objins = new DBInsert(args.UserName, args.ProfileName, type, args.BackupSetId, localbackup, args.BackupSetName, args.ListFiles, args.IsFinalSet, args.IsFirstSet , args.MPCName, false);
            }
            // Unlike Update, a CDP insert keeps the set id from args rather than generating a new
            // one.
            objins.SetId = args.SetID;
            objins.BkpStatus = "1";
            objins.IsCleanupInsert = args.IsCleanupInsert;
            ManageDBWrapper.Instance.EnqueueRequest(objins);
        }

        /// <summary>
        /// Queues an ADD enumeration for the given folders. The folder list is copied into a new
        /// List, so later changes to args.ListFolders do not affect the queued request.
        /// </summary>
        public void Enumerate(FileFoundEventArgs args)
        {
            ServerOperationsManager.Instance.EnqueEnumRequest(args.BackupSetName, args.UserName, args.ProfileName, false, BackupSetChangeType.ADD, new List<string>(args.ListFolders), true, EnumRequestSource.Others);
        }

        #endregion
    }
}
