using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using GarviNix.MFTEnumeration;
using GarviNix.TCP;
using GarviNix.Utility;
using SqliteWrapper;
using static GarviNix.LDB.DedupUtility;

namespace GarviNix.LDB
{
    /// <summary>
    /// Carries out the queued requests of ManageDBWrapper on the user's database.
    /// </summary>
    public partial class EVSLDBOPerations
    {
        public void DB_ProcessRequest(DBDetails request)
        {
            DBOpType dbType = (request.DBOperationType == DBOpType.CDP_INSERT || request.DBOperationType == DBOpType.CDP_UPDATE)
                ? request.DBOperationType : DBOpType.MAINDB;
            try
            {
                if (!DB_InitializeDB(APPDATA_PATH, request.UserName, dbType))
                    return;
                if (request is DBInsert)
                    ProcessInsert((DBInsert)request);
                else if (request is DBUpdate)
                    ProcessUpdate((DBUpdate)request);
                else if (request is DBDelete)
                    ProcessDelete((DBDelete)request);
                else if (request is DBRename)
                    RunCommand("UPDATE ibfile SET BKSET_NAME=? WHERE BKSET_NAME=?", ((DBRename)request).NewBackupsetName, request.BackupsetName);
                else if (request is ArchiveCleanupDBClear)
                    DB_DeleteArchiveCleanupDB();
                else if (request is DBPeriodicCleanup)
                    ProcessPeriodicCleanup((DBPeriodicCleanup)request);
                else if (request is DBCDPMerge)
                    ProcessCDPMerge();
                else if (request is DBFolderInsert)
                    InsertPermissionDenied_IbFolder(((DBFolderInsert)request).DirPath, request.MPCName);
                else if (request is DBResetAllErrCodes)
                    RunCommand("UPDATE ibfolder SET ERR_CODE=0 WHERE MPC_NAME=?", request.MPCName);
                else if (request is DBExclude)
                    ProcessExclude((DBExclude)request);
            }
            finally
            {
                DB_UnInitializeDB();
                if (request is DBUpdate && ((DBUpdate)request).UpdateOperationSignal != null)
                    ((DBUpdate)request).UpdateOperationSignal.Set();
                if (request is DBDeleteWithSignal && ((DBDeleteWithSignal)request).DeleteCompleteSignal != null)
                    ((DBDeleteWithSignal)request).DeleteCompleteSignal.Set();
            }
            if (!string.IsNullOrEmpty(request.SetId) && (!(request is DBInsert) || ((DBInsert)request).IsFinalSet))
                FileEnumHandler.Instance.DBRequestCompleted(request.BackupsetName, request.SetId);
            if (!(request is DBFolderInsert || request is DBResetAllErrCodes || request is DBPeriodicCleanup || request is ArchiveCleanupDBClear))
                ServerOperationsManager.Instance.GetLatestStatsFromDB(new DBRequestStatsData { BackupsetName = request.BackupsetName, UserName = request.UserName, ProfileName = request.ProfileName },
                    dbType != DBOpType.MAINDB);
        }

        private DBResult RunCommand(string sql, params object[] values)
        {
            DBCommand cmd = (DBCommand)dbInterface.GetDBStatement(sql, false);
            try
            {
                return Execute(dbInterface, cmd, values);
            }
            finally
            {
                cmd.Finalize();
            }
        }

        private void ProcessInsert(DBInsert request)
        {
            List<RecordDetails> records = request.ListRecords;
            if (!string.IsNullOrEmpty(request.DumpFilePath))
            {
                records = File.ReadAllLines(request.DumpFilePath, Encoding.UTF8).Where(line => line.Trim().Length > 0).Select(RecordDetails.Parse).ToList();
                if (request.DeleteDumpFile)
                    Util.DeleteFileEx(request.DumpFilePath);
            }
            if (records.Any(r => string.IsNullOrEmpty(r.FullPathSeekId)))
                objUtil.UpdateSeekIDs(records, objUtil.GetDeviceInfo(request.UserName).ServerRoot);

            DB_InitializeInsertUpdateDB();
            try
            {
                foreach (RecordDetails record in records)
                {
                    string path = Util.ConvertToUnixPath(record.FilePath);
                    if (!path.StartsWith("/"))
                        path = "/" + path;
                    if (!DB_InsertRecordDB(path, record.Size.ToString(), record.FileVersion, record.LastDateModified, record.SyncDate ?? "NA", request.BackupsetName,
                                           false, record.FolderID, record.MPCName, record.EncFileName, request.BkpStatus, request.DBOperationType.ToString()))
                        continue;
                    int idx = path.LastIndexOf('/');
                    string folder = "'" + path.Substring(1, idx) + "'";
                    string name = "'" + path.Substring(idx + 1) + "'";
                    RunCommand("UPDATE ibfile SET CHECKSUM=coalesce(?,CHECKSUM),SEEK_ID=?,FULLPATH_SEEKID=? WHERE NAME=? AND BKSET_NAME=? AND DIRID=(SELECT DIRID FROM ibfolder WHERE NAME=?)",
                               string.IsNullOrEmpty(record.Checksum) ? null : record.Checksum, record.FileSeekId, record.FullPathSeekId, name, request.BackupsetName, folder);
                    if (!string.IsNullOrEmpty(record.MPCName))
                        RunCommand("UPDATE ibfolder SET MPC_NAME=? WHERE NAME=? AND MPC_NAME IS NULL", record.MPCName, folder);
                    if (request.IsCleanupInsert)
                        RunCommand("INSERT OR REPLACE INTO ibfile_cleanup (DIRID, NAME, FILE_LMD, FILE_SIZE, SYNC_DATE, BKSET_NAME) VALUES ((SELECT DIRID FROM ibfolder WHERE NAME=?),?,?,?,?,?)",
                                   folder, name, record.LastDateModified, record.Size, record.SyncDate ?? "NA", request.BackupsetName);
                }
            }
            finally
            {
                DB_FinalizeInsertUpdateDB();
            }
        }

        private void ProcessUpdate(DBUpdate request)
        {
            switch (request.UpdateOPType)
            {
                case DedupUtility.UpdateType.GENERAL:
                    ProcessInsert(new DBInsert(request.UserName, request.ProfileName, request.DBOperationType, request.Id, request.IsLocalDB, request.BackupsetName,
                                               request.lstInsertItems ?? new List<RecordDetails>(), false, false, request.MPCName) { BkpStatus = request.BkpStatus ?? "1" });
                    break;
                case DedupUtility.UpdateType.UPDATE_BACKUP_STATUS:
                    IEnumerable<string> paths = request.lstIndexFileData != null ? request.lstIndexFileData.Select(item => item.FilePath) : request.lstFilePathOrChecksum;
                    BeginTransaction();
                    foreach (string filePath in paths)
                    {
                        string path = Util.ConvertToUnixPath(filePath).TrimStart('/');
                        int idx = path.LastIndexOf('/');
                        RunCommand("UPDATE ibfile SET BACKUP_STATUS=? WHERE NAME=? AND BKSET_NAME=? AND DIRID=(SELECT DIRID FROM ibfolder WHERE NAME=?)",
                                   request.BkpStatus, "'" + path.Substring(idx + 1) + "'", request.BackupsetName, "'" + path.Substring(0, idx + 1) + "'");
                    }
                    CommitTransaction();
                    break;
                case DedupUtility.UpdateType.UPDATE_BACKUP_STATUS_ALL:
                    RunCommand("UPDATE ibfile SET BACKUP_STATUS=? WHERE BKSET_NAME=?", request.BkpStatus, request.BackupsetName);
                    break;
                case DedupUtility.UpdateType.UPDATE_BACKUP_STATUS_BY_DUMPFILE:
                    UpdateFileBackupStatusFieldByFullPathSeekId(request.DumpFilePath, request.BackupsetName, request.DeleteDumpFile);
                    break;
                case DedupUtility.UpdateType.UPDATE_BACKUP_STATUS_BASED_ON_FULLPATHSEEKID:
                    UpdateFileBackupStatusFieldByFullPathSeekId(request.lstFilePathOrChecksum, request.BackupsetName);
                    break;
                case DedupUtility.UpdateType.UPDATE_CHECKSUM:
                    // Lines as BackupItem writes them: path:checksum$modified$size$fileSeek$folderSeek$fullPathSeek.
                    BeginTransaction();
                    foreach (string line in File.ReadAllLines(request.DumpFilePath, Encoding.UTF8).Where(l => l.Contains('$')))
                    {
                        string[] fields = line.Substring(line.LastIndexOf(':', line.IndexOf('$')) + 1).Split('$');
                        RunCommand("UPDATE ibfile SET CHECKSUM=? WHERE FULLPATH_SEEKID=? AND BKSET_NAME=?", fields[0], fields[5], request.BackupsetName);
                    }
                    CommitTransaction();
                    if (request.DeleteDumpFile)
                        Util.DeleteFileEx(request.DumpFilePath);
                    break;
                case DedupUtility.UpdateType.UPDATE_CHECKSUM_FOR_FILES_GREATERTHAN_4GB:
                    RunCommand("UPDATE ibfile SET CHECKSUM=? WHERE BKSET_NAME=? AND FILE_SIZE>=4294967296 AND (CHECKSUM IS NULL OR CHECKSUM='')", request.ChecksumId, request.BackupsetName);
                    break;
                case DedupUtility.UpdateType.CREATE_CHECKSUM_TABLE:
                    CreateChecksumTable(request.BackupsetName);
                    break;
                case DedupUtility.UpdateType.UPDATE_MPCNAME:
                    RunCommand("UPDATE ibfolder SET MPC_NAME=?", request.MPCName);
                    break;
            }
        }

        private void ProcessDelete(DBDelete request)
        {
            if (request.DBOperationType == DedupUtility.DBOpType.DELETE_CHECKSUM_TABLE)
            {
                DropChecksumTable(request.BackupsetName);
                return;
            }
            if (request.IsFullDelete)
            {
                DB_DeleteCompleteBackupSet(request.BackupsetName);
                return;
            }
            List<string> items = request.ListOfItemsToDelete;
            if (request.IsArchiveCleanup && !string.IsNullOrEmpty(request.MPCName))
            {
                // Archive clean-up lists name items as /<computer>/<path>.
                string prefix = "/" + request.MPCName;
                items = items.Select(item => item.StartsWith(prefix + "/") ? item.Substring(prefix.Length) : item).ToList();
            }
            items = items.Select(item => item.StartsWith("/") ? item : "/" + item).ToList();
            BeginTransaction();
            DB_DeleteItems(request.BackupsetName, items, request.DBOperationType == DedupUtility.DBOpType.CDP_DELETE);
            if (request.IsArchiveCleanup)
            {
                foreach (string item in items.Where(i => !i.EndsWith("/")))
                {
                    int idx = item.LastIndexOf('/');
                    RunCommand("DELETE FROM ibfile_cleanup WHERE NAME=? AND DIRID IN (SELECT DIRID FROM ibfolder WHERE NAME=?)",
                               "'" + item.Substring(idx + 1) + "'", "'" + item.Substring(1, idx) + "'");
                }
            }
            CommitTransaction();
        }

        private void ProcessPeriodicCleanup(DBPeriodicCleanup request)
        {
            string path = request.filePath.TrimStart('/');
            if (path.EndsWith("/"))
            {
                RunCommand("UPDATE ibfolder SET SYNC_DATE=? WHERE NAME=?", request.Sync_DateTime, "'" + path + "'");
                return;
            }
            int idx = path.LastIndexOf('/');
            RunCommand("UPDATE ibfile_cleanup SET SYNC_DATE=? WHERE NAME=? AND DIRID IN (SELECT DIRID FROM ibfolder WHERE NAME=?)",
                       request.Sync_DateTime, "'" + path.Substring(idx + 1) + "'", "'" + path.Substring(0, idx + 1) + "'");
        }

        /// <summary>
        /// Copies the folders and files of the CDP temporary database into the main one and
        /// removes the temporary file.
        /// </summary>
        private void ProcessCDPMerge()
        {
            if (!File.Exists(CDPTempDatabase))
                return;
            RunCommand("ATTACH DATABASE ? AS cdptemp", CDPTempDatabase.Replace('\\', Path.DirectorySeparatorChar));
            BeginTransaction();
            dbInterface.ExecuteDML("INSERT INTO ibfolder (NAME, FILE_LMD, FILE_SIZE, SYNC_DATE, MPC_NAME) SELECT t.NAME, t.FILE_LMD, t.FILE_SIZE, t.SYNC_DATE, t.MPC_NAME " +
                "FROM cdptemp.ibfolder t WHERE NOT EXISTS (SELECT 1 FROM ibfolder m WHERE m.NAME = t.NAME)");
            dbInterface.ExecuteDML("INSERT OR REPLACE INTO ibfile (DIRID, NAME, FILE_LMD, FILE_SIZE, FILE_OR_FOLDER, BKSET_LMD, SYNC_DATE, BACKUP_STATUS, BKSET_NAME, CHECKSUM, THUMB, Excluded, Considered, SEEK_ID, FULLPATH_SEEKID) " +
                "SELECT (SELECT m.DIRID FROM ibfolder m WHERE m.NAME = f.NAME), t.NAME, t.FILE_LMD, t.FILE_SIZE, t.FILE_OR_FOLDER, t.BKSET_LMD, t.SYNC_DATE, t.BACKUP_STATUS, t.BKSET_NAME, " +
                "t.CHECKSUM, t.THUMB, t.Excluded, t.Considered, t.SEEK_ID, t.FULLPATH_SEEKID FROM cdptemp.ibfile t INNER JOIN cdptemp.ibfolder f ON t.DIRID = f.DIRID");
            CommitTransaction();
            dbInterface.ExecuteDML("DETACH DATABASE cdptemp");
            Util.DeleteFileEx(CDPTempDatabase);
        }

        /// <summary>
        /// Sets the Excluded flag of one item (a folder when it ends in '/'), or, with no item,
        /// of every record of the set from the current exclude lists.
        /// </summary>
        private void ProcessExclude(DBExclude request)
        {
            if (!string.IsNullOrEmpty(request.ItemPath))
            {
                string path = Util.ConvertToUnixPath(request.ItemPath).TrimStart('/');
                int idx = path.LastIndexOf('/');
                RunCommand("UPDATE ibfile SET Excluded=? WHERE BKSET_NAME=? AND ((NAME=? AND DIRID IN (SELECT DIRID FROM ibfolder WHERE NAME=?)) " +
                           "OR DIRID IN (SELECT DIRID FROM ibfolder WHERE NAME LIKE ?))",
                           request.IsExcluded ? 1 : 0, request.BackupsetName, "'" + path.Substring(idx + 1) + "'", "'" + path.Substring(0, idx + 1) + "'",
                           "'" + path.TrimEnd('/') + "/%");
                return;
            }
            DBQuery query = (DBQuery)dbInterface.GetDBStatement("SELECT ibfile.FILEID, ibfolder.NAME, ibfile.NAME, ibfile.Excluded FROM ibfile INNER JOIN ibfolder ON ibfile.DIRID = ibfolder.DIRID WHERE ibfile.BKSET_NAME=?", true);
            query.BindParameter(1, request.BackupsetName, typeof(string));
            DBResult rows = dbInterface.ExecuteQuery(query);
            query.Finalize();
            if (!rows.IsSuccess)
                return;
            BeginTransaction();
            foreach (DataRow row in ((DataTable)rows.Data).Rows)
            {
                string winPath = Util.ConvertToWinPath(row[1].ToString().Trim('\'') + row[2].ToString().Trim('\''));
                int excluded = ExcludedItems.Instance.IsExcluded(winPath) ? 1 : 0;
                if (Convert.ToInt32(row[3]) != excluded)
                    RunCommand("UPDATE ibfile SET Excluded=? WHERE FILEID=?", excluded, row[0]);
            }
            CommitTransaction();
        }

        /// <summary>
        /// File count and size of every backup set in the database.
        /// </summary>
        public Dictionary<string, BackupSetEnumData> GetAllBackupSetsSummary()
        {
            DBResult result = dbInterface.ExecuteQuery("select BKSET_NAME, count(name), total(FILE_SIZE) from ibfile where Excluded='0' group by BKSET_NAME");
            if (!result.IsSuccess)
                return null;
            Dictionary<string, BackupSetEnumData> summary = new Dictionary<string, BackupSetEnumData>();
            foreach (DataRow row in ((DataTable)result.Data).Rows)
                summary[row[0].ToString()] = new BackupSetEnumData { TotalFileCount = Convert.ToInt64(row[1]), TotalFileSize = Convert.ToInt64(row[2]) };
            return summary;
        }
    }

    /// <summary>
    /// Backup set totals read from the profile's main database.
    /// </summary>
    public class DBSelect
    {
        public bool GetBackupSetSummary(string profileName, string userName, string backupSetName, out BackupSetEnumData stats)
        {
            stats = new BackupSetEnumData();
            EVSLDBOPerations db = EVSLDBOPerations.GetLDBObject(Util.GetLocalPath(), System.Windows.Forms.Application.StartupPath, profileName);
            try
            {
                long count, size;
                if (!db.DB_InitializeDB(Util.GetLocalPath(), userName, DBOpType.MAINDB) || !db.GetBackupSetSummary(backupSetName, out count, out size))
                    return false;
                stats.TotalFileCount = count;
                stats.TotalFileSize = size;
                return true;
            }
            finally
            {
                db.DB_UnInitializeDB();
            }
        }

        public Dictionary<string, BackupSetEnumData> GetAllBackupSetsSummary(string profileName, string userName)
        {
            EVSLDBOPerations db = EVSLDBOPerations.GetLDBObject(Util.GetLocalPath(), System.Windows.Forms.Application.StartupPath, profileName);
            try
            {
                if (!db.DB_InitializeDB(Util.GetLocalPath(), userName, DBOpType.MAINDB))
                    return null;
                return db.GetAllBackupSetsSummary();
            }
            finally
            {
                db.DB_UnInitializeDB();
            }
        }
    }
}
