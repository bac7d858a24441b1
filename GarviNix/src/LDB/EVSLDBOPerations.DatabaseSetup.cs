using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using GarviNix.AppResource;
using GarviNix.Utility;
using SqliteWrapper;
using static GarviNix.LDB.DedupUtility;

namespace GarviNix.LDB
{
    /// <summary>
    /// State, set-up and the shared row helpers of the local database operations. Folder names are
    /// stored as '&lt;folder&gt;/' and file names as '&lt;name&gt;' (with the single quotes).
    /// </summary>
    public partial class EVSLDBOPerations
    {
        protected string APPDATA_PATH;
        protected string EXEPATH;
        protected string IBCOMMON;
        protected string IBWINSERVERINI;
        protected string ELMERAIDRIVE;

        protected string UserName = string.Empty;
        protected string ProfileName;

        protected string databasePath;
        protected string MainDatabase;
        protected string ArchiveCleanupDatabase;
        protected string BksetDatabase;
        protected string CDPTempDatabase;

        /// <summary>File extension of each database, keyed by (int)DBOpType.</summary>
        protected Dictionary<int, string> dbExt = new Dictionary<int, string>();

        protected string CREATE_FILE_TABLE;
        protected string CREATE_FILE_CLEANUP_TABLE;
        protected string CREATE_TEMP_DB;
        protected string INSERT_FILE;
        protected string UPDATE_FILE;
        protected string UPDATE_VER_FILE;
        protected int NUM_DB_COLS;
        protected string strMergeMutexGuid;

        protected const string CREATE_FOLDER_TABLE = "CREATE table if not exists ibfolder (DIRID integer primary key autoincrement, " +
            "NAME char(1024) not null collate nocase,FILE_LMD char(256),FILE_SIZE __int64,LEVEL_NO integer DEFAULT 0," +
            "SYNC_DATE char(50),SEEK_ID char(32),MPC_NAME char(256),ERR_CODE integer DEFAULT 0," +
            "constraint U_Name UNIQUE(NAME,MPC_NAME));";

        protected DBInterface dbInterface;
        protected DBCommand dbCommand;
        protected Util objUtil;

        protected DBCommand CmdInsTemp, CmdInsFile, CmdInsFolder, CmdEnumUp, CmdStatUp, CmdDelFile, CmdDelFolder;
        protected DBCommand InsertFile_Dedup, InsertFolder_Dedup, UpdateFile_Dedup, UpdateVerFile_Dedup, UpdateFolder_Dedup;
        protected DBCommand Delete_Files_Dedup, Delete_Folders_Dedup, Delete_CompleteBkpSet_Dedup, DeleteAllChecksums_Dedup;
        protected DBCommand updateFileConsideredCmd, updateFileConsideredForSync, createChecksumTable;

        // Progress of the archive clean-up scan, read by the UI while it runs.
        public long nTotalFileCount;
        public string sCurrentFile = string.Empty;
        public bool isCleanupThreadStop;
        public List<string> lstOutput = new List<string>();

        public EVSLDBOPerations(string sLocalPath, string sFilePathName, string sProfileUser)
        {
            APPDATA_PATH = sLocalPath;
            EXEPATH = sFilePathName;
            ProfileName = sProfileUser;
            // The root the databases hang under; DB_InitializeDB adds the user's folder.
            databasePath = sLocalPath;
            objUtil = new Util(sLocalPath, sFilePathName);
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");

            dbExt.Add((int)DBOpType.MAINDB, ".ibds");
            dbExt.Add((int)DBOpType.LOCALDB, ".ibdb");
        }

        /// <summary>
        /// The database object of the main (online) databases of a profile.
        /// </summary>
        public static EVSLDBOPerations GetLDBObject(string sLocalPath, string sFilePathName, string sProfileUser)
        {
            return new ServerEVSLDBOperations(sLocalPath, sFilePathName, sProfileUser);
        }

        /// <summary>
        /// Folder holding the user's databases.
        /// </summary>
        protected virtual string GetDatabaseFolder(string sRootPath, string sUserName)
        {
            return DataFolder(sRootPath, sUserName);
        }

        private string DataFolder(string sRootPath, string sUserName)
        {
            return sRootPath + IBCOMMON + "\\" + sUserName + "\\LDBNEW\\" + ProfileName + "\\";
        }

        private void SetDatabasePaths(string sRootPath, string sUserName)
        {
            UserName = sUserName;
            string folder = GetDatabaseFolder(sRootPath, sUserName);
            MainDatabase = folder + sUserName + dbExt[(int)DBOpType.MAINDB];
            BksetDatabase = folder + sUserName + dbExt[(int)DBOpType.LOCALDB];
            // The archive clean-up table (ibfile_cleanup) lives in the main database.
            ArchiveCleanupDatabase = MainDatabase;
            // Every set's CDP records wait in the data folder, where the merge after a backup looks.
            CDPTempDatabase = DataFolder(sRootPath, sUserName) + sUserName + "_CDPTemp" + dbExt[(int)DBOpType.MAINDB];
        }

        protected string GetDatabaseFile(DBOpType dbType)
        {
            switch (dbType)
            {
                case DBOpType.LOCALDB: return BksetDatabase;
                case DBOpType.CDP_INSERT:
                case DBOpType.CDP_UPDATE: return CDPTempDatabase;
                default: return MainDatabase;
            }
        }

        /// <summary>
        /// Opens (creating if needed) the user's database of the given kind and prepares the
        /// statements the delete operations use.
        /// </summary>
        public bool DB_InitializeDB(string sRootPath, string sUserName, DBOpType dbType, string sReserved = "")
        {
            try
            {
                SetDatabasePaths(sRootPath, sUserName);
                DB_UnInitializeDB();
                dbInterface = new DBInterface();
                DBResult result = dbInterface.OpenDataBase(GetDatabaseFile(dbType));
                if (!result.IsSuccess)
                {
                    objUtil.Write_Trace("ERROR in EVSLDBOPerations.DB_InitializeDB. Reason:" + result.Message);
                    dbInterface = null;
                    return false;
                }
                CheckandCreateDB(dbInterface, dbType);
                Delete_Files_Dedup = (DBCommand)dbInterface.GetDBStatement("DELETE FROM ibfile WHERE DIRID IN (SELECT DIRID FROM ibfolder WHERE NAME=?) AND NAME=? AND BKSET_NAME=?", false);
                Delete_Folders_Dedup = (DBCommand)dbInterface.GetDBStatement("DELETE FROM ibfile WHERE DIRID IN (SELECT DIRID FROM ibfolder WHERE NAME LIKE ?) AND BKSET_NAME=?", false);
                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ERROR in EVSLDBOPerations.DB_InitializeDB. Reason:" + ex.Message);
                return false;
            }
        }

        public void DB_UnInitializeDB()
        {
            foreach (DBCommand cmd in new DBCommand[] { Delete_Files_Dedup, Delete_Folders_Dedup, dbCommand })
            {
                if (cmd != null)
                    cmd.Finalize();
            }
            Delete_Files_Dedup = Delete_Folders_Dedup = dbCommand = null;
            if (dbInterface != null)
            {
                dbInterface.CloseDatabase();
                dbInterface = null;
            }
        }

        /// <summary>
        /// Empties the operations staged in FILE_TABLE_TEMP once they have been used.
        /// </summary>
        public void DB_CleanupDB(string sUserName)
        {
            DBInterface db = new DBInterface();
            try
            {
                if (File.Exists(MainDatabase) && db.OpenDataBase(MainDatabase).IsSuccess)
                    db.ExecuteDML("DELETE FROM FILE_TABLE_TEMP");
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ERROR in EVSLDBOPerations.DB_CleanupDB. Reason:" + ex.Message);
            }
            finally
            {
                db.CloseDatabase();
            }
        }

        /// <summary>
        /// Creates the tables a database of the given kind holds, when they are missing.
        /// </summary>
        protected void CheckandCreateDB(DBInterface db, DBOpType dbType)
        {
            db.ExecuteDML(CREATE_FOLDER_TABLE);
            db.ExecuteDML("CREATE index if not exists ibfolder_indx ON ibfolder (NAME);");
            db.ExecuteDML(CREATE_FILE_TABLE);
            db.ExecuteDML("CREATE index if not exists ibfile_indx ON ibfile (NAME);");
            db.ExecuteDML(CREATE_FILE_CLEANUP_TABLE);
            db.ExecuteDML("CREATE index if not exists ibfile_cleanup_indx ON ibfile_cleanup (NAME);");
            // Staged delete and rename operations; fails harmlessly when the table is there.
            db.ExecuteDML(CREATE_TEMP_DB);
        }

        /// <summary>
        /// First column of the first row as a number; 0 when there is none or it is NULL.
        /// </summary>
        protected long GetScalarNumber(DBResult result)
        {
            string value = GetScalarValue(result);
            double number;
            if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
                return (long)number;
            return 0;
        }

        protected string GetScalarValue(DBResult result)
        {
            if (result == null || !result.IsSuccess)
                return string.Empty;
            DataTable table = result.Data as DataTable;
            if (table == null || table.Rows.Count == 0 || table.Columns.Count == 0 || table.Rows[0][0] == DBNull.Value)
                return string.Empty;
            return Convert.ToString(table.Rows[0][0], System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Last write time of a stored folder ("a/b/") on this machine, "NA" when it is not there.
        /// </summary>
        protected string GetLastModifiedDate(string folderPath)
        {
            try
            {
                string winPath = Util.ConvertToWinPath(folderPath);
                if (Directory.Exists(winPath))
                    return Directory.GetLastWriteTime(winPath).ToString("yyyy/MM/dd HH:mm:ss");
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ERROR in EVSLDBOPerations.GetLastModifiedDate. Reason:" + ex.Message);
            }
            return "NA";
        }

        /// <summary>
        /// Updates the folder row, and inserts it when there is none yet.
        /// </summary>
        protected bool InsertDirToDB(DBCommand insertCmd, DBCommand updateCmd, FileDetail fileDetail, DBInterface db)
        {
            string name = "'" + fileDetail.Path + "'";
            updateCmd.BindParameter(1, fileDetail.LastModifiedDate, typeof(string));
            updateCmd.BindParameter(2, fileDetail.Size, typeof(long));
            updateCmd.BindParameter(3, fileDetail.SyncDate, typeof(string));
            updateCmd.BindParameter(4, name, typeof(string));
            DBResult result = db.ExecuteNonQuery(updateCmd);
            updateCmd.Reset();
            if (result.IsSuccess && (int)result.Data > 0)
                return true;

            insertCmd.BindParameter(1, name, typeof(string));
            insertCmd.BindParameter(2, fileDetail.LastModifiedDate, typeof(string));
            insertCmd.BindParameter(3, fileDetail.Size, typeof(long));
            insertCmd.BindParameter(4, fileDetail.SyncDate, typeof(string));
            result = db.ExecuteNonQuery(insertCmd);
            insertCmd.Reset();
            return result.IsSuccess;
        }

        /// <summary>
        /// Inserts the file row, or updates it when the backup set already has it. The update
        /// statement is UPDATE_FILE for version -2 and UPDATE_VER_FILE otherwise. A record, when
        /// given, adds its checksum and seek ids.
        /// </summary>
        protected bool InsertFileToDB(DBCommand insertCmd, DBCommand updateCmd, FileDetail fileDetail, RecordDetails record, int numCols, DBInterface db)
        {
            string folder = "'" + fileDetail.Path + "'";
            string name = "'" + fileDetail.Name + "'";
            string checksum = record != null && !string.IsNullOrEmpty(record.Checksum) ? record.Checksum : fileDetail.HashValue;
            int version = fileDetail.Version == -2 ? 0 : fileDetail.Version;

            object[] insertValues = { folder, name, fileDetail.LastModifiedDate, fileDetail.Size, version, fileDetail.BkSetLmd,
                                      fileDetail.SyncDate, fileDetail.BkSetStatus, fileDetail.BkSetName, checksum, fileDetail.Thumb };
            DBResult result = Execute(db, insertCmd, insertValues);
            if (!result.IsSuccess)
            {
                object[] updateValues = fileDetail.Version == -2
                    ? new object[] { fileDetail.LastModifiedDate, fileDetail.Size, fileDetail.BkSetLmd, fileDetail.SyncDate, fileDetail.BkSetStatus, fileDetail.BkSetName, fileDetail.Thumb, name, fileDetail.BkSetName, folder }
                    : new object[] { fileDetail.LastModifiedDate, fileDetail.Size, version, fileDetail.BkSetLmd, fileDetail.SyncDate, fileDetail.BkSetStatus, fileDetail.BkSetName, fileDetail.Thumb, name, fileDetail.BkSetName, folder };
                result = Execute(db, updateCmd, updateValues);
            }
            if (result.IsSuccess && record != null)
            {
                DBCommand seekCmd = (DBCommand)db.GetDBStatement("UPDATE ibfile SET CHECKSUM=coalesce(?,CHECKSUM),SEEK_ID=?,FULLPATH_SEEKID=? WHERE NAME=? AND BKSET_NAME=? AND DIRID=(SELECT DIRID FROM ibfolder WHERE NAME=?)", false);
                result = Execute(db, seekCmd, new object[] { string.IsNullOrEmpty(checksum) ? null : checksum, record.FileSeekId, record.FullPathSeekId, name, fileDetail.BkSetName, folder });
                seekCmd.Finalize();
            }
            return result.IsSuccess;
        }

        private static DBResult Execute(DBInterface db, DBCommand cmd, object[] values)
        {
            for (int i = 0; i < values.Length; i++)
                cmd.BindParameter(i + 1, values[i], values[i] == null ? null : values[i].GetType());
            DBResult result = db.ExecuteNonQuery(cmd);
            cmd.Reset();
            return result;
        }

        /// <summary>
        /// Runs a list, search or folder-size request on the user's database and writes the result
        /// to sOutputFile. Returns 1 on success and 0 otherwise.
        /// </summary>
        public int DB_GetDatabaseOperations(string sRootPath, string sUserName, string sDirPath, string sTerminateFile, string sTempPath,
                                            string sOutputFile, string sSearchKey, string sOperation, string sSourcePath,
                                            GlobalType.SearchMethods strucSearch, string sDeviceName)
        {
            try
            {
                SetDatabasePaths(sRootPath, sUserName);
                string dir = sDirPath.TrimStart('/');
                if (dir.Length > 0 && !dir.EndsWith("/"))
                    dir += "/";
                switch (sOperation)
                {
                    case "search":
                        long offset = strucSearch.Limit ? strucSearch.nStartVal : 0;
                        long limit = strucSearch.Limit ? strucSearch.nMaxLimit : -1;
                        string pattern = sSearchKey.Trim('"').Trim('\'').Replace("'", "''");
                        return FileSearch(pattern, dir.Replace("'", "''"), offset, limit, sTerminateFile, sOutputFile, SEARCH_QUERY, DBOpType.MAINDB, sDeviceName) ? 1 : 0;
                    case "getsize":
                        dbInterface = new DBInterface();
                        dbInterface.OpenDataBase(MainDatabase);
                        CheckandCreateDB(dbInterface, DBOpType.MAINDB);
                        GetFolderSize(dir, sOutputFile);
                        DB_UnInitializeDB();
                        return 1;
                    case "list":
                        return ListFolder(dir, sOutputFile) ? 1 : 0;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ERROR in EVSLDBOPerations.DB_GetDatabaseOperations. Reason:" + ex.Message);
            }
            return 0;
        }

        // {0} name pattern, {1} folder, {2} offset, {3} limit; FileSearch reads the columns
        // folder, name, size, modified time, id, version. The folder comes back with a leading '/'.
        private const string SEARCH_QUERY = "SELECT '''/' || substr(ibfolder.NAME, 2), ibfile.NAME, ibfile.FILE_SIZE, ibfile.FILE_LMD, ibfile.FILEID, ibfile.FILE_OR_FOLDER " +
            "FROM ibfile INNER JOIN ibfolder ON ibfile.DIRID = ibfolder.DIRID WHERE ibfile.NAME LIKE '''{0}''' AND ibfolder.NAME LIKE '''{1}%''' " +
            "ORDER BY ibfolder.NAME, ibfile.NAME LIMIT {3} OFFSET {2}";

        /// <summary>
        /// Writes the files and the direct sub-folders of one stored folder, one item per line, and
        /// hands each line to AuthListOutputReceived.
        /// </summary>
        private bool ListFolder(string folder, string sOutputFile)
        {
            DBInterface db = new DBInterface();
            try
            {
                if (!db.OpenDataBase(MainDatabase).IsSuccess)
                    return false;
                CheckandCreateDB(db, DBOpType.MAINDB);
                DBQuery files = (DBQuery)db.GetDBStatement("SELECT ibfile.NAME, ibfile.FILE_SIZE, ibfile.FILE_LMD, ibfile.FILEID, ibfile.FILE_OR_FOLDER FROM ibfile " +
                    "INNER JOIN ibfolder ON ibfile.DIRID = ibfolder.DIRID WHERE ibfolder.NAME = ? ORDER BY ibfile.NAME", true);
                files.BindParameter(1, "'" + folder + "'", typeof(string));
                DBResult fileRows = db.ExecuteQuery(files);
                files.Finalize();
                DBQuery folders = (DBQuery)db.GetDBStatement("SELECT NAME FROM ibfolder WHERE NAME LIKE ? ORDER BY NAME", true);
                folders.BindParameter(1, "'" + folder + "%", typeof(string));
                DBResult folderRows = db.ExecuteQuery(folders);
                folders.Finalize();
                if (!fileRows.IsSuccess || !folderRows.IsSuccess)
                    return false;

                List<string> lines = new List<string>();
                HashSet<string> subFolders = new HashSet<string>();
                foreach (DataRow row in ((DataTable)folderRows.Data).Rows)
                {
                    string name = row[0].ToString().Trim('\'');
                    if (name.Length <= folder.Length)
                        continue;
                    string child = name.Substring(folder.Length);
                    child = child.Substring(0, child.IndexOf('/') + 1);
                    if (child.Length > 0 && subFolders.Add(child))
                        lines.Add(string.Format("<item restype=\"D\" fname=\"{0}\"/>", ReplaceItemsForXML(folder + child)));
                }
                foreach (DataRow row in ((DataTable)fileRows.Data).Rows)
                {
                    lines.Add(string.Format("<item restype=\"F\" size=\"{0}\" mod_time=\"{1}\" ref_id=\"{2}\" fname=\"{3}\" file_ver=\"{4}\"/>",
                        row[1], row[2], row[3], ReplaceItemsForXML(folder + row[0].ToString().Trim('\'')), row[4]));
                }
                File.WriteAllLines(sOutputFile, lines);
                foreach (string line in lines)
                    ps_OutputDataReceived(line);
                return true;
            }
            finally
            {
                db.CloseDatabase();
            }
        }
    }
}
