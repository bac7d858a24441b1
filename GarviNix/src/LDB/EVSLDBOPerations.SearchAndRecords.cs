/*
 * Search, lookup and record-keeping routines for the local SQLite backup database: they build SQL
 * over the ibfile and ibfolder tables, read the results as DataTable rows, and write XML-style
 * item lines to output files. Folder and file names are stored wrapped in single quotes, so the
 * queries add those quotes when matching and strip them when printing. Reads go through the shared
 * dbInterface field, through a connection the caller passes in, or through a short-lived
 * DBInterface that turns on case-insensitive LIKE inside a transaction and turns it off
 * afterwards. Writes reuse prepared statements cached in fields. Those statements are created
 * lazily on first use and released by Commit. UpdateBksetDatabase drives the write path: it
 * replays BK* rows from a temporary table through Insert and InsertOrUpdateBksetData, then calls
 * Commit before committing and closing its own connection.
 */
using System;
using System.IO;
using GarviNix.Utility;
using SqliteWrapper;
using System.Data;
using System.Collections.Generic;
using System.Threading;
using static GarviNix.LDB.DedupUtility;


namespace GarviNix.LDB
{
 /*****************************************

  * Class Name    :   EVSLDBOPerations

  * Description   :   This class will handle the insert/delete operations

 *******************************************/
    public partial class EVSLDBOPerations
    {
        #region Search Operation
        
        #region FileSearch
        /// <summary>
        /// Runs a paged file search and writes one item line per matching row to OutputFile. It
        /// returns false only when the query yields no row collection or an exception occurs. If no
        /// rows match, it returns true and creates no output file. If a cancel is detected partway
        /// through, the loop stops and the lines written so far are kept, and the method still
        /// returns true.
        /// </summary>
        protected bool FileSearch(string SearchPattern, string DirPath, long Offset, long Limit, string TerminateFile,
                                  string OutputFile, string SearchQuery, DBOpType SearchType, string diskId = "")
        {
            // Stays null when GetFileListFromDB cannot open the database or the query fails; that
            // case is reported as false.
            DataRowCollection Rows = null;

            // Declared outside the try block so the finally block can close the writer after an
            // exception thrown while writing rows.
            StreamWriter wrt = null;
            string FileName = string.Empty, FilePath = string.Empty, Xmlstring = string.Empty;
            int Count = 0;
            try
            {
                // Turns the caller's glob-style wildcard into the SQL LIKE wildcard, so a pattern
                // of "*.doc" becomes "%.doc".
                SearchPattern = SearchPattern.Replace('*', '%');

                // The query template receives the pattern as {0}, the directory as {1}, the offset
                // as {2} and the limit as {3}, in that order.
                SearchQuery = string.Format(SearchQuery, SearchPattern, DirPath, Offset, Limit);
                // Collapses doubled wildcards that appear when the template already wraps {0} in
                // '%'. A run of two becomes one; a run of three becomes two.
                SearchQuery = SearchQuery.Replace("%%", "%");
                
                Rows = GetFileListFromDB(SearchQuery);

                if (Rows == null)
                    return false;

                if (Rows.Count > 0)
                {
                    wrt = new StreamWriter(OutputFile);

                    foreach (DataRow drow in Rows)
                    {
                        // Post-increment means the first cancel check happens on the 101st row and
                        // then once every 101 rows, which keeps the file reads of
                        // CheckForOperationCancel away from every row.
                        if (Count++ == 100)
                        {
                            // The terminate file sits under APPDATA_PATH; its first line decides
                            // whether the search is stopped.
                            if (CheckForOperationCancel(APPDATA_PATH + TerminateFile))
                                break;
                            Count = 0;
                        }

                        // 0 - Name , 1 - Dirname , 2 - File Size , 3 - File Modified Time, 4 - Reference ID, 5 - FileVersion

                        FileName = drow[0].ToString();
                        // This comparison uses the raw column value as read, before the
                        // surrounding quote characters are removed.
                        if (!FileName.Equals("backup_restore_logs_do_not_delete"))
                        {
                            FilePath = drow[1].ToString();
                            // Each stored value has its first and last characters cut off (the
                            // wrapping quotes), and the trimmed column 0 is placed in front of the
                            // trimmed column 1 to form one path string.
                            FileName = FileName.Substring(1, FileName.Length - 2) + FilePath.Substring(1, FilePath.Length - 2);

                            // Dedup users' paths start with a disk id segment. For those users the
                            // leading "/" plus the id is cut off. For example, with diskId "D1",
                            // "/D1/docs/a.txt" becomes "/docs/a.txt".
                            if (UtilDedup.Instance.IsDedupServerUser(UserName))
                            {
                                FilePath = FileName.Substring(diskId.Length + 1);
                            }
                            else
                            {
                                // For everyone else only the leading character is dropped, so
                                // "/C/docs/a.txt" becomes "C/docs/a.txt".
                                FilePath = FileName.Substring(1, FileName.Length - 1);
                            }
                            
                            // Size, modified time, reference id and version are copied from their
                            // columns unchanged. Only the path is escaped, because it is the only
                            // field taken from user-named items.
                            Xmlstring = string.Format("<item restype=\"{0}\" size=\"{1}\" mod_time=\"{2}\" ref_id=\"{3}\" fname=\"{4}\" file_ver=\"{5}\"/>"
                                                      , "F", drow[2], drow[3], drow[4], ReplaceItemsForXML(FilePath), drow[5]);

                            Xmlstring += Environment.NewLine;
                            wrt.WriteLine(Xmlstring);
                        }
                    }

                    wrt.Close();
                }
                
                return true;
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("ERROR in EVSLDBOPerations.FileSearch. Reason:" + Ex.Message);
                // Exceptions from formatting, the query or the writer all end up here. Any
                // partially written output file is left on disk and closed by the finally block.
                return false;
            }
            finally
            {
                if (wrt != null)
                {
                    wrt.Close();
                }
            }
        }
        #endregion FileSearch

        #region RestoreSearch
        /// <summary>
        /// Base version does no work and reports success. Derived classes that support restore
        /// searches override it.
        /// </summary>
        protected virtual bool RestoreSearch(string SearchPattern, string DirPath, int Offset, int Limit,
                                  string TerminateFile, string TempPath, string Outputfile, string SearchQuery, string EncPath, DBOpType OpType, int fileVersion, bool bRestoOriLoc, string deviceName = "")
        {
            return true;
        }
        #endregion RestoreSearch
        #endregion Search Operation

        #region CheckPathExists

        #region IsFilePathExists
        /// <summary>
        /// Base version always reports that the path is absent and sets the size to -1.
        /// </summary>
        public virtual bool IsFilePathExists(string filepath, string appPath, out long filesize, string diskID="")
        {
            filesize = -1;
            return false;
        }
        #endregion IsFilePathExists

        #endregion CheckPathExists

        #region ReplaceItemsForXML
        /// <summary>
        /// Escapes the five XML special characters so a file name can sit inside a double-quoted
        /// attribute. "&amp;" must be replaced first; otherwise the "&amp;" inside each entity
        /// produced by the later replacements would be escaped again. For example, "a&lt;b&amp;c"
        /// becomes "a&amp;lt;b&amp;amp;c". A null name throws inside the try block, is logged, and
        /// null is returned.
        /// </summary>
        protected string ReplaceItemsForXML(string FileName)
        {
            try
            {
                FileName = FileName.Replace("&", "&amp;");
                FileName = FileName.Replace("<", "&lt;");
                FileName = FileName.Replace(">", "&gt;");
                FileName = FileName.Replace("'", "&apos;");
                FileName = FileName.Replace("\"", "&quot;");
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("ERROR in EVSLDBOPerations.ReplaceItemsForXML. Reason:" + Ex.Message);
                return FileName;
            }

            return FileName;
        }
        #endregion ReplaceItemsForXML

        #region EscapeSqlText
        /// <summary>
        /// Doubles every occurrence of the given quote character, so O'Brien becomes O''Brien for a
        /// single-quoted SQL literal. Null passes through as null, and string.Format then renders
        /// it as empty text.
        /// </summary>
        private static string EscapeSqlText(string value, string quote)
        {
            return value == null ? null : value.Replace(quote, quote + quote);
        }
        #endregion EscapeSqlText

        #region CheckForOperationCancel
        /// <summary>
        /// Returns true only when the first line of the given file is exactly "3". A missing file
        /// or an unreadable file is logged and treated as no cancel. An empty file makes ReadLine
        /// return null, and the resulting exception also yields false.
        /// </summary>
        protected bool CheckForOperationCancel(string FileName)
        {
            StreamReader Reader = null;

            try
            {
                // Short pause before each check; callers invoke this once every 101 rows, so the
                // delay adds up only slowly on large searches.
                Thread.Sleep(2);

                Reader = new StreamReader(FileName);

                if (Reader.ReadLine().Equals("3"))
                    return true;
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("ERROR in EVSLDBOPerations.CheckForOperationCancel. Reason:" + Ex.Message);
                return false;
            }
            finally
            {
                if (Reader != null)
                {
                    Reader.Close();
                }
            }

            return false;
        }
        #endregion CheckForOperationCancel

        #region GetFolderSize
        /*****************************************************************
         * Function name    :   DB_GetFolderSize
         * Description      :   This method gets the total folder size.
         * Arguments        :   sFolderPath -- Folder path.
         *                      sOutputPath -- Output file path.
         *                      sFolderSize -- Estimated result.
         * Return Value     :   bool
        *******************************************************************/
        public bool DB_GetFolderSize(string sFolderPath, string sOutputPath, ref string sFolderSize, ref string sFileCount)
        {
            int iSpecChar = 0;
            Util util = new Util(APPDATA_PATH, EXEPATH);
            try
            {
                if (iSpecChar > 0)
                    return false;
                return true;
            }
            catch (Exception Ex)
            {
                util.Write_Trace("Error in DB_GetFolderSize. Reason: " + Ex.Message);
                return false;
            }
        }

        /*****************************************************************
         * Function name    :   GetFolderSize
         * Description      :   This method gets the total size of folder passed by the user.
         * Arguments        :   FolderPath -- Folder to which we need to get the size.
         * Return Value     :   None
        *******************************************************************/
        protected void GetFolderSize(string FolderPath, string OutputFile)
        {
            // Writes the total size and file count of every file whose folder name starts with
            // FolderPath, to OutputFile as two item lines. Failures are only traced, and on
            // failure no output file is created.
            DBResult Result = null;
            DataRow drow = null;
            string Message = string.Empty;
            StreamWriter Writer = null;

            try
            {
                // The double-quoted literal holds a leading single quote plus the escaped path and
                // "%", so the pattern matches stored names that begin with the quoted path,
                // including all subfolders. TOTAL returns 0 rather than NULL when nothing matches.
                Result = dbInterface.ExecuteQuery("SELECT TOTAL(FILE_SIZE),COUNT(FILE_SIZE) from ibfile where DIRID in (select DIRID from ibfolder where name like \"" + "'" + EscapeSqlText(FolderPath, "\"") + "%\")");

                if (Result.IsSuccess)
                {
                    drow = ((DataTable)Result.Data).Rows[0];
                    // Both values are written with ToString exactly as SQLite returns them, and
                    // the folder size is given the " Bytes" suffix.
                    Message = string.Format("<item folder_size=\"{0} Bytes\"/>", drow[0].ToString()) + Environment.NewLine;
                    Message += string.Format("<item files_count=\"{0}\"/>", drow[1].ToString());
                    Writer = new StreamWriter(OutputFile);
                    Writer.WriteLine(Message);
                    Writer.Close();
                }
                else
                {
                   objUtil.Write_Trace("Failed to get folder size from database. Reason:" + Result.Message);
                }
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("ERROR in PortableEVSLDBOPerations.GetFolderSize. Reason:" + Ex.Message);
            }
            finally
            {
                if (Writer != null)
                    Writer.Close();
            }
        }
        #endregion GetFolderSize

        #region GetBackupSetSummary
        /// <summary>
        /// Counts the files in one backup set that are not excluded, and adds up their sizes. A
        /// query that fails without throwing still returns true, with both outputs left at 0; only
        /// an exception makes the result false.
        /// </summary>
        public bool GetBackupSetSummary(string bkpsetName, out long TotalFileCount, out long TotalFileSize)
        {
            bool bSuccess = true;
            TotalFileCount = 0;
            TotalFileSize = 0;
            DBResult dbResult = null;
            try
            {
                // The set name is escaped for a single-quoted literal. Only rows whose Excluded
                // column equals '0' are counted.
                dbResult = dbInterface.ExecuteQuery(String.Format("select count(name) as totalfiles,sum(FILE_SIZE) as totalsize from ibfile where BKSET_NAME='{0}'" +
                                                                    " and Excluded='0'", EscapeSqlText(bkpsetName, "'")));

                if (dbResult.IsSuccess)
                {
                    foreach (DataRow row in ((DataTable)dbResult.Data).Rows)
                    {
                        TotalFileCount = Convert.ToInt64(row[0]);
                        // SUM gives NULL when no row matches. That NULL arrives as DBNull, which
                        // converts to an empty string here and is turned into 0 before
                        // Convert.ToInt64.
                        TotalFileSize = Convert.ToInt64((Convert.ToString(row[1]) == "") ? 0 : row[1]);
                        break;
                    }
                }
            }
            catch (Exception Ex)
            {
                bSuccess = false;
                objUtil.Write_Trace(String.Format("Error in GetBackupSetSummary() : {0}", Ex));
            }

            return bSuccess;
        }
        #endregion GetBackupSetSummary

        #region DB_GetUsedQuotaFromLDB
        /*****************************************************************
         * Function name    :   DB_GetUsedQuotaFromLDB
         * Description      :   Gets the Total used quota from LDB
         * Return Value     :   Used quota in string format.
        *******************************************************************/
        public string DB_GetUsedQuotaFromLDB()
        {
            DBResult Result = null;
            
            try
            {
                // TOTAL is used so an empty table yields 0 instead of NULL.
                Result = dbInterface.ExecuteQuery("SELECT TOTAL(FILE_SIZE) FROM ibfile;");
                
                if (Result.IsSuccess)
                {
                    // Returns the sum as text, exactly as the result cell formats it. "0" is
                    // returned on any failure.
                    return ((DataTable)Result.Data).Rows[0][0].ToString();
                }
            }
            catch (Exception)
            {
                objUtil.Write_Trace("ERROR in EVSLDBOPerations.DB_GetUsedQuotaFromLDB");
                return "0";
            }

            return "0";
        }
        #endregion DB_GetUsedQuotaFromLDB

        #region IsFilePathExists
        /// <summary>
        /// Looks up a Windows-style path in the joined folder and file tables and returns its
        /// stored size. It succeeds only when a row is found and the size is zero or more;
        /// otherwise filesize stays -1. An empty path makes the index below -1; the resulting
        /// exception is caught and gives false.
        /// </summary>
        protected bool IsFilePathExists(string filepath, out long filesize, string diskID)
        {
            bool bRet = false;
            filesize = -1;
            try
            {                
                // For example, "C:\docs\a.txt" splits into "C:", "docs" and "a.txt"; empty
                // segments from doubled backslashes are dropped.
                string[] splitName = filepath.Split(new string[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
                string dirName = string.Empty; // string.Empty will be default or drive label of filepath
                string file = string.Empty;
                string folderName = string.Empty;
                file = splitName[splitName.Length - 1];
                // Blanking the last entry keeps a trailing separator in the join, so the example
                // becomes "/C:/docs/" and the file name is "a.txt".
                splitName[splitName.Length - 1] = "";
                folderName = "/" + String.Join("/", splitName);

                // Dedup users' folders are stored under the device id. With diskID "X", the folder
                // becomes "/X/C:/docs/", and the disk id is also the value matched against MPC.
                if (UtilDedup.Instance.IsDedupServerUser(UserName))
                {
                    // For dedup user, the dir name will be device id
                    dirName = diskID;
                    folderName = "/" + diskID + folderName;
                }
                else
                {
	                // Here MPC is matched against the first path segment, "C:" in the example.
	                dirName = splitName[0];
                }

                if(!folderName.EndsWith("/")){
                    folderName = folderName + "/";
                }

                // The triple quotes inside the SQL literals make the compared value carry its own
                // single quotes, which matches how names are stored; each argument is escaped
                // first so an embedded quote cannot end the literal early.
                DBResult Result = dbInterface.ExecuteQuery(String.Format("select file.file_size as filesize " +
                                                        " from ibfolder as folder inner join ibfile as file " +
                                                        " on folder.dirid=file.dirid " +
                                                        " where folder.name='''{0}''' and file.name='''{1}''' and MPC='{2}'",
                                                        EscapeSqlText(folderName, "'"), EscapeSqlText(file, "'"), EscapeSqlText(dirName, "'")));

                if (Result.IsSuccess && ((DataTable)Result.Data).Rows.Count > 0)
                {
                    // Only the first column of the result carries the size, so GetScalarNumber
                    // reads it from there.
                    filesize = GetScalarNumber(Result);

                    if(filesize >= 0){
                        bRet = true;
                    }
                }
            }
            catch (Exception Ex)
            {
                bRet = false;
                filesize = -1;
                objUtil.Write_Trace(String.Format("Error in IsFilePathExists() : {0}", Ex));
            }

            return bRet;
        }
        #endregion IsFilePathExists

        #region GetFileListFromDB
        /// <summary>
        /// Runs a query on its own short-lived connection to MainDatabase and returns its rows, or
        /// null. Null means the database directory is missing, the query failed, or an exception
        /// occurred. The returned rows belong to the in-memory DataTable and stay readable after
        /// the connection is closed.
        /// </summary>
        public DataRowCollection GetFileListFromDB(string Query)
        {
            DBInterface LocalInterface = null;
            DBResult localResult = null;
            DataRowCollection rows = null;

            try
            {
                LocalInterface = new DBInterface();

                // When the directory is missing, the method returns null without opening anything;
                // FileSearch then reports false.
                if(System.IO.Directory.Exists(databasePath))
                {
                    LocalInterface.OpenDataBase(MainDatabase);
                    //Create DB if it doesn't exist. Done to handle the case where all ibb folders are hidden and user has not initiated a backup even once ( and so the DB is not available)
                    CheckandCreateDB(LocalInterface, DBOpType.MAINDB);


                    // LIKE is made case-insensitive only for this query and is set back to
                    // case-sensitive afterwards, so that statements outside this method keep
                    // case-sensitive matching.
                    LocalInterface.ExecuteDML("PRAGMA case_sensitive_like =0;");
	                // The read runs inside an explicit transaction, and that transaction is
	                // committed whether the query succeeds or fails.
	                LocalInterface.ExecuteDML("BEGIN transaction;");	
                    localResult = LocalInterface.ExecuteQuery(Query);
                    if (localResult.IsSuccess)
                    {
                        rows = ((DataTable)localResult.Data).Rows;
                    }
                    else
                    {
                        objUtil.Write_Trace("Query Failed{" + Query + "}. Reason:" + localResult.Message+":"+MainDatabase);
                    }
	                LocalInterface.ExecuteDML("COMMIT transaction;");
                    LocalInterface.ExecuteDML("PRAGMA case_sensitive_like = 1;");
                    LocalInterface.CloseDatabase();
                }      
            }
            catch (Exception)
            {
                // Any rows already read are still returned after an exception; otherwise the
                // result is null.
                return rows;
            }

            return rows;
        }
        #endregion GetFileListFromDB

        #region GetFileListFromDBForArchieve
        /// <summary>
        /// Fills fileResult with the cleanup-database files under sDestPath for this user's
        /// computer, ordered by folder name. On failure, or when the database directory is missing,
        /// fileResult keeps whatever value the caller passed in; exceptions are swallowed.
        /// </summary>
        protected void GetFileListFromDBForArchieve(ref DataRowCollection fileResult, ref DataRowCollection folderResult, string sDestPath)
        {
            DBInterface LocalInterface = null;
            DBResult localResult = null;
            string Query = string.Empty;
            try
            {
                LocalInterface = new DBInterface();

                if (System.IO.Directory.Exists(databasePath))
                {
                    LocalInterface.OpenDataBase(ArchiveCleanupDatabase);
                    CheckandCreateDB(LocalInterface, DBOpType.MAINDB);

                    LocalInterface.ExecuteDML("PRAGMA case_sensitive_like =0;");
                    LocalInterface.ExecuteDML("BEGIN transaction;");

                    // The computer name restricts results to folders recorded under this machine's
                    // MPC_NAME.
                    string sCompName = objUtil.GetCompName(UserName);

                    // The folder match is a prefix match on the quoted destination path. Rows
                    // whose FILE_LMD is the all-zero timestamp text are left out.
                    Query = string.Format(@"SELECT ibfile_cleanup.Name,ibfolder.NAME,ibfile_cleanup.FILE_SIZE,ibfile_cleanup.FILE_LMD,ibfile_cleanup.SYNC_DATE,ibfolder.MPC_NAME FROM ibfile_cleanup inner join ibfolder on ibfile_cleanup.DIRID = ibfolder.DIRID WHERE ibfolder.NAME like ""{0}"" and ibfolder.MPC_NAME=""{1}"" and ibfile_cleanup.FILE_LMD <> '0000/00/00 00:00:00' order by ibfolder.NAME;", "'" + EscapeSqlText(sDestPath, "\"") + "%", EscapeSqlText(sCompName, "\""));

                    localResult = LocalInterface.ExecuteQuery(Query);
                    if (localResult.IsSuccess)
                    {
                        fileResult = ((DataTable)localResult.Data).Rows;
                    }
                    else
                    {
                        objUtil.Write_Trace("Query Failed{" + Query + "}. Reason:" + localResult.Message + ":" + MainDatabase);
                    }
                    LocalInterface.ExecuteDML("COMMIT transaction;");
                    LocalInterface.ExecuteDML("PRAGMA case_sensitive_like = 1;");
                    LocalInterface.CloseDatabase();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion GetFileListFromDB

        #region GetFileListFromDB using DBInterface
        /// <summary>
        /// Same steps as the parameterless overload, but on a connection the caller owns: this
        /// method neither opens nor closes it. The parameter hides the dbInterface field inside
        /// this method.
        /// </summary>
        protected DataRowCollection GetFileListFromDB(string Query, DBInterface dbInterface)
        {
            DataRowCollection rows = null;
            DBResult localResult = null;

            try
            {
                // Case-insensitive LIKE is applied only for the duration of the query and switched
                // back afterwards, even when the query fails.
                dbInterface.ExecuteDML("PRAGMA case_sensitive_like =0;");
                dbInterface.ExecuteDML("BEGIN transaction;");
                localResult = dbInterface.ExecuteQuery(Query);
                if (localResult.IsSuccess)
                {
                    rows = ((DataTable)localResult.Data).Rows;
                }
                else
                {
                    objUtil.Write_Trace("Query Failed{" + Query + "}. Reason:" + localResult.Message);
                }
                dbInterface.ExecuteDML("COMMIT transaction;");
                dbInterface.ExecuteDML("PRAGMA case_sensitive_like = 1;");
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("EVSLDBOPerations.GetFileListFromDB2:" + Ex.Message);
                return rows;
            }
            return rows;
        }
        #endregion GetFileListFromDB using DBInterface
        
        #region Authentication_List

        public delegate void AuthListOutputHandler(string authlist);

        public event AuthListOutputHandler AuthListOutputReceived;

        /// <summary>
        /// Forwards each non-empty line to subscribers of AuthListOutputReceived. Null or empty
        /// strings are dropped, and nothing happens when there are no subscribers.
        /// </summary>
        protected void ps_OutputDataReceived(string authlist)
        {
            if (!String.IsNullOrEmpty(authlist))
            {
                if (AuthListOutputReceived != null)
                {
                    AuthListOutputReceived(authlist);
                }
            }
        }
        #endregion Authentication_List

        #region Object_Verification
        
        /// <summary>
        /// Base version does no work and reports success; the ref outputs are left as the caller
        /// passed them.
        /// </summary>
        public virtual bool DB_EnumGetListforFolder(string sDestPath, string sCompName, ref List<string> lstOutput, ref long tCount, ref long nFileCount)
        {
            return true;
        }

        /// <summary>
        /// Get the list of files on DB for sync or for auto sync.
        /// 
        /// </summary>
        /// <param name="isAutoSync">Flag to determine whether to perform auto sync or not</param>
        /// <param name="sDestPath">Destination path to be passed to SP to retrieve the folders</param>
        /// <param name="sCompName">Source computer name</param>
        /// <param name="userName">User name</param>
        /// <param name="nNoofDays">Number of days for checking the version(Used only for Auto Sync)</param>
        /// <param name="lstOutput">List output from SP</param>
        /// <param name="tCount">total Count</param>
        /// <param name="nFileCount">File count</param>
        public virtual bool DB_EnumGetListforFolderForSync(bool isAutoSync, string sDestPath, string sCompName, string userName, int nNoofDays, ref List<string> lstOutput, ref long tCount, ref long nFileCount)
        {
            // Base version does no work and reports success.
            return true;
        }

        /// <summary>
        /// Base version of both sync-verification overloads does no work and reports success.
        /// </summary>
        public virtual bool DB_VerifyDBforSync(string dbUserName, string sCompName, string sBkpsetFile, bool isAutoSync, ref List<string> lstOutput, ref long tCount, ref long nFileCount)
        {
            return true;
        }

        public virtual bool DB_VerifyDBforSync(string dbUserName, string sCompName, string sBkpsetFile, bool isAutoSync, long tCount, ref long nFileCount, List<string> lstSelBkpset)
        {
            return true;
        }

        #endregion Object_Verification

        #region Migrate_OldData
        /// <summary>
        /// Base version does no work and reports success; offset is left unchanged.
        /// </summary>
        public virtual bool DB_MigrateOldData(string UserName, string CompName, ref int offset)
        {
            return true;
        }

        public virtual void StopMigration()
        {
        }
        #endregion Migrate_OldData

        #region Recreate_Database
        /// <summary>
        /// Base versions of both recreate overloads do no work and report success.
        /// </summary>
        public virtual bool DB_RecreateDatabase(string sRecord)
        {
            return true;
        }

        public virtual bool DB_RecreateDatabase(string sUsername, string LDBPath,
                                        string PortablePath, string terminatefile)
        {
            return true;
        }
        #endregion Recreate_Database

        #region Primitive_Operations
        /// <summary>
        /// Base versions of both public Insert overloads insert nothing and report failure.
        /// </summary>
        public virtual bool Insert(string FileName, string BksetName, int BksetStatus, int EnumStatus, string OpType)
        {
            return false;
        }

        public virtual bool Insert(List<string> filelist, string bkpsetname, int bkpstatus, int enumstatus, string optype)
        {
            return false;
        }

        #region VerfiyEmptyLDB
        /// <summary>
        /// Returns true when no ibfile row has BACKUP_STATUS 0. A failed query or an exception also
        /// returns true, so callers see "empty" whenever the count cannot be read.
        /// </summary>
        public bool VerfifyEmptyLDB()
        {
            DBResult Result = null;

            try
            {
                Result = dbInterface.ExecuteQuery("SELECT COUNT(*) from ibfile where BACKUP_STATUS=0");

                if (Result.IsSuccess)
                {
                    long count = GetScalarNumber(Result);

                    // Any positive count of status-0 rows means the database is not empty.
                    return (count > 0) ? false : true;
                }
                return true;
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("ERROR in VerfifyEmptyLDB. Reason:" + Ex.Message);
                return true;
            }
        }
        #endregion VerfiyEmptyLDB

        /// <summary>
        /// Adds a folder row and, for a file path, a file row through prepared statements that are
        /// cached in fields until Commit finalizes them. The result is false when no file row was
        /// inserted: for a folder-only path, when the insert changed nothing, or when an exception
        /// occurred. InsertOrUpdateBksetData relies on that false to switch to updating.
        /// </summary>
        protected bool Insert(string FileName, string BksetName, int BkpStatus, DBInterface MainDB)
        {
            int pos = -1;
            string folderName = string.Empty;
            DBResult Result = null;

            try
            {
                // Both statements are prepared together the first time, so checking one field
                // covers both; they are prepared on MainDB and reused for every later call until
                // Commit sets them back to null.
                if (this.CmdInsFile == null)
                {
                    this.CmdInsFile = (DBCommand)MainDB.GetDBStatement(INSERT_FILE, false);
                    this.CmdInsFolder = (DBCommand)MainDB.GetDBStatement("INSERT INTO ibfolder (NAME, BKSET_NAME) VALUES(?,?)", false);
                }

                // After conversion the last "/" separates the folder from the name. "/docs/a.txt"
                // gives folder "/docs/" and name "a.txt".
                FileName = Util.ConvertToUnixPath(FileName);
                pos = FileName.LastIndexOf("/");

                // With no "/" at all, pos stays -1, the folder is empty, and the whole string is
                // used as the name.
                if (pos >= 0)
                    folderName = FileName.Substring(0, pos + 1);

                // A path ending in "/" leaves an empty name here, so only the folder insert below
                // takes effect.
                FileName = FileName.Substring(pos + 1);

                CmdInsFolder.BindParameter(1, folderName, typeof(string));
                CmdInsFolder.BindParameter(2, BksetName, typeof(string));
                // The folder insert is run every time and its result is ignored, so a folder that
                // already exists does not stop the file insert.
                MainDB.ExecuteNonQuery(CmdInsFolder);
                CmdInsFolder.Reset();

                // Skipping the file insert for a blank name leaves Result null, which the check
                // below turns into false.
                if (FileName.Trim().Length > 0)
                {
                    CmdInsFile.BindParameter(1, folderName, typeof(string));
                    CmdInsFile.BindParameter(2, FileName, typeof(string));
                    CmdInsFile.BindParameter(3, BkpStatus, typeof(int));
                    Result = MainDB.ExecuteNonQuery(CmdInsFile);
                }
                CmdInsFile.Reset();
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("ERROR in LocalBackupDBOPerations.Insert. Reason:" + Ex.Message);
                return false;
            }

            // Data is cast to int and treated as the number of affected rows; 0 counts as not
            // inserted.
            if (Result == null || (int)Result.Data == 0)
                return false;

            return true;
        }

        public virtual bool IsFolderePathExists(string folderPath, string diskID = "")
        {
            return false;
        }
        
        /// <summary>
        /// Tries an insert first and, when that reports false, updates the existing records
        /// instead. A value of -1 for BkpStat or EnumStat means that column is left unchanged. The
        /// method returns false only when an exception is thrown; updates that match no row still
        /// return true.
        /// </summary>
        public bool InsertOrUpdateBksetData(string FileName, string BksetName, int BkpStat, int EnumStat, DBInterface MainDB)
        {
            string folderName = string.Empty;
            int pos = -1;

            try
            {
                // Both update statements are prepared once on the first call and then reused until
                // Commit finalizes them.
                if (CmdStatUp == null)
                {
                    CmdStatUp = (DBCommand)MainDB.GetDBStatement(
                                "UPDATE ibfile SET BACKUP_STATUS=? WHERE NAME like ? AND DIRID in (SELECT DIRID FROM ibfolder WHERE NAME=? AND BKSET_NAME=?);", false);
                }

                if (CmdEnumUp == null)
                {
                    CmdEnumUp = (DBCommand)MainDB.GetDBStatement(
                                "UPDATE ibfolder set ENUM_STATUS=? WHERE NAME=? AND BKSET_NAME=?;", false);
                }

                // Insert also returns false for folder-only paths and for insert exceptions, so
                // those cases take the update path too.
                if (!Insert(FileName, BksetName, BkpStat, MainDB))
                {
                    //update status
                    FileName = Util.ConvertToUnixPath(FileName);
                    pos = FileName.LastIndexOf("/");

                    if (pos >= 0)
                        folderName = FileName.Substring(0, pos + 1);

                    // The file status is updated only for file paths. The name is matched with
                    // LIKE, within the given folder and backup set.
                    if (!FileName.EndsWith("/"))
                    {
                        FileName = FileName.Substring(pos + 1);
                        if (BkpStat != -1)//if != -1 then update the status
                        {
                            CmdStatUp.BindParameter(1, BkpStat, typeof(int));
                            CmdStatUp.BindParameter(2, FileName, typeof(string));
                            CmdStatUp.BindParameter(3, folderName, typeof(string));
                            CmdStatUp.BindParameter(4, BksetName, typeof(string));
                            MainDB.ExecuteNonQuery(CmdStatUp);
                            CmdStatUp.Reset();
                        }
                    }
                    // The folder's ENUM_STATUS is updated for file paths and folder paths alike,
                    // using the folder part worked out above.
                    if (EnumStat != -1)//if != -1 then update the status
                    {
                        CmdEnumUp.BindParameter(1, EnumStat, typeof(int));
                        CmdEnumUp.BindParameter(2, folderName, typeof(string));
                        CmdEnumUp.BindParameter(3, BksetName, typeof(string));
                        MainDB.ExecuteNonQuery(CmdEnumUp);
                        CmdEnumUp.Reset();
                    }                    
                }
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("ERROR in LocalBackupDBOPerations.Update. Reason:" + Ex.Message);
                return false;
            }

            return true;
        }

        public virtual bool UpdateFolder(string FolderName, string NewFolderName)
        {
            return true;
        }

        public virtual bool UpdateEnumStatus(string FolderName, int status)
        {
            return true;
        }

        /// <summary>
        /// Prepares the two delete statements once, then handles the path according to whether it
        /// ends in "/". Returns false only when an exception is thrown.
        /// </summary>
        public bool Delete(string FileName, string BksetName, DBInterface MainDB)
        {
            string folderName = string.Empty;
            int pos = -1;

            try
            {
                if (CmdDelFile == null)
                {
                    CmdDelFile = (DBCommand)MainDB.GetDBStatement(
                                "DELETE FROM ibfile WHERE NAME=? AND DIRID IN (SELECT DIRID FROM ibfolder WHERE NAME=? AND BKSET_NAME=?)", false);
                }

                if (CmdDelFolder == null)
                {
                    CmdDelFolder = (DBCommand)MainDB.GetDBStatement(
                                "DELETE FROM ibfolder WHERE NAME=? AND BKSET_NAME=?", false);
                }

                // A trailing "/" marks a folder: only its ibfolder row for this backup set is
                // deleted, and it is matched by exact name.
                if (FileName.EndsWith("/"))
                {
                    CmdDelFolder.BindParameter(1, FileName, typeof(string));
                    CmdDelFolder.BindParameter(2, BksetName, typeof(string));
                    MainDB.ExecuteNonQuery(CmdDelFolder);
                    CmdDelFolder.Reset();
                }
                else
                {
                    pos = FileName.LastIndexOf("/");

                    if (pos > 0)
                    {
                        folderName = FileName.Substring(0, pos + 1);
                        FileName = FileName.Substring(pos + 1);
                    }
                }
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("ERROR in LocalBackupDBOPerations.MarkDelete. Reason:" + Ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the backup file list under a folder
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="BksetName"></param>
        /// <param name="BkpStatus"></param>
        /// <returns></returns>
        public virtual List<string> GetBackupFileList(string FileName, string BksetName, int BkpStatus)
        {
            return null;
        }

        /// <summary>
        /// Returns the backup folder under a specific backup set
        /// </summary>
        /// <param name="BksetName"></param>
        /// <param name="enumStatus"></param>
        /// <returns></returns>
        public virtual List<string> GetBackupFoldersList(string BksetName, int enumStatus)
        {
            return null;
        }
 
        /// <summary>
        /// Returns the Enum status of the folder
        /// </summary>
        /// <param name="folderPath"></param>
        /// <param name="BksetName"></param>
        /// <returns></returns>
        public virtual int GetEnumStatus(string folderPath, string BksetName)
        {
            return -1;
        }
        
        #region Commit
        /// <summary>
        /// Commit
        /// </summary>
        public void Commit()
        {
            // Finalizes each cached prepared statement and sets its field to null, so the next
            // Insert, InsertOrUpdateBksetData or Delete call prepares a fresh one. Finalizing must
            // happen while the connection the statements were prepared on is still open.
            // UpdateBksetDatabase calls this before it closes its connection.
            try
            {
                if (CmdInsTemp != null)
                {
                    this.CmdInsTemp.Finalize();
                    CmdInsTemp = null; 
                }

                if (CmdInsFile != null)
                {
                    this.CmdInsFile.Finalize();
                    CmdInsFile = null;
                }

                if (CmdInsFolder != null)
                {
                    this.CmdInsFolder.Finalize();
                    CmdInsFolder = null;
                }

                if (CmdEnumUp != null)
                {
                    this.CmdEnumUp.Finalize();
                    CmdEnumUp = null;
                }

                if (CmdStatUp != null)
                {
                    this.CmdStatUp.Finalize();
                    CmdStatUp = null;
                }

                if (CmdDelFile != null)
                {
                    this.CmdDelFile.Finalize();
                    CmdDelFile = null;
                }

                if (CmdDelFolder != null)
                {
                    this.CmdDelFolder.Finalize();
                    CmdDelFolder = null;
                }

                // This COMMIT is sent through the shared dbInterface field, not through the
                // connection the statements were prepared on.
                if (dbInterface != null)
                    dbInterface.ExecuteDML("COMMIT transaction;");
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("ERROR in EVSLDBOPerations.Commit. Reason:" + Ex.Message);
            }
        }
        #endregion Commit

        // Called after every Backup/Scan operation completes during FullSync or AutoSync.
        // Reads from FILE_TABLE_TEMP and updates the backup set DB 
        protected bool UpdateBksetDatabase(DBInterface TempDB)
        {
            DBInterface MainDB = null;
            DBResult RetVal = null;
            DataRowCollection rows = null;
            string filepath = string.Empty;
            string OpPerformed = string.Empty;
            string BkpSetName = string.Empty;
            int iFilOrFolder = 0;

            int BkpStatus = 0;
            bool bUpdatedOrNot = false;
            try
            {
                // Only rows whose OPERATION_TYPE starts with "BK" are replayed. The double quotes
                // hold a string literal because no column has that name.
                RetVal = TempDB.ExecuteQuery(string.Format("SELECT FILEPATH,FILE_OR_FOLDER,BACKUP_STATUS,BKSET_NAME,OPERATION_TYPE " +
                                                    "from FILE_TABLE_TEMP where OPERATION_TYPE like \"BK%\""));

                if (RetVal.IsSuccess)
                {
                    rows = ((DataTable)RetVal.Data).Rows;
                    if (rows.Count > 0)
                    {
                        bUpdatedOrNot = true;
                        MainDB = new DBInterface();

                        MainDB.OpenDataBase(BksetDatabase);
                        CheckandCreateDB(MainDB, DBOpType.LOCALDB);

                        MainDB.ExecuteDML("BEGIN transaction;");

                        foreach (DataRow drow in rows)
                        {
                            filepath = drow[0].ToString();
                            // int.Parse throws on a non-numeric cell. That jumps to the catch
                            // block, and the finally block then commits whatever rows were already
                            // applied.
                            iFilOrFolder = int.Parse(drow[1].ToString());
                            BkpStatus = int.Parse(drow[2].ToString());
                            BkpSetName = drow[3].ToString();
                            OpPerformed = drow[4].ToString();

                            // The operation type chooses the writer: BKINSERT does a plain insert,
                            // BKUPDATE does an insert or update, and BKDELETE does an insert or
                            // update as well.
                            if (OpPerformed.Equals("BKINSERT"))
                            {
                                Insert(filepath, BkpSetName, BkpStatus, MainDB);
                            }
                            else if (OpPerformed.Equals("BKUPDATE"))
                            {
                                // The FILE_OR_FOLDER value is passed as the enum status, so a
                                // value of -1 there leaves ENUM_STATUS untouched.
                                InsertOrUpdateBksetData(filepath, BkpSetName, BkpStatus, iFilOrFolder, MainDB);
                            }
                            else if(OpPerformed.Equals("BKDELETE"))
                            {
                                // For a delete, the file status is kept (-1) and the folder's
                                // ENUM_STATUS is set to 3.
                                InsertOrUpdateBksetData(filepath, BkpSetName, -1, 3, MainDB);
                            }
                        }
                        // Cached statements are finalized before the transaction is committed and
                        // the connection closed.
                        Commit();
                        MainDB.ExecuteDML("COMMIT transaction;");
                        MainDB.CloseDatabase();
                        // Setting MainDB to null stops the finally block from committing and
                        // closing a second time on the normal path.
                        MainDB = null;
                    }
                }
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("ERROR in InsertOrUpdateBksetRecords. Reason:" + Ex.Message);
                return bUpdatedOrNot;
            }
            finally
            {
                // Reached with MainDB still set only when an exception interrupted the loop. The
                // rows applied so far are committed, and the connection is closed.
                if (MainDB != null)
                {
                    Commit();
                    MainDB.ExecuteDML("COMMIT transaction;");
                    MainDB.CloseDatabase();
                }
            }

            // True whenever matching rows were found and processing began, even if an exception
            // cut the loop short.
            return bUpdatedOrNot;
        }
        #endregion Primitive_Operaions

        #region DB_DeleteCompleteBackupSet
        //Cpu delay can be introduced by Delete from IBfolder and IBFile when done on a scale of one lakh items
        //hence two operations are performed - dropping ibfile table, followed by delete from ibfolder
        public bool DB_DeleteCompleteBackupSet(string bkpSetName)
        {
            // Empties the whole database, not just one set: ibfile and ibfolder are dropped and
            // recreated with their indexes, so every backup set's rows go. bkpSetName is used only
            // for the dedup checksum delete.
            try
            {
                objUtil.Write_Trace("Dropping ibfile table started");

                // ibfile rows point at ibfolder through DIRID, so ibfile is dropped first.
                dbInterface.ExecuteDML("drop table ibfile");

                dbInterface.ExecuteDML("drop table ibfolder");

                // Folder names compare case-insensitively, and the pair of NAME and MPC_NAME must
                // be unique.
                dbInterface.ExecuteDML("CREATE table if not exists ibfolder (DIRID integer primary key autoincrement, "+
                    "NAME char(1024) not null collate nocase,FILE_LMD char(256),FILE_SIZE __int64,LEVEL_NO integer DEFAULT 0,"+
                    "SYNC_DATE char(50),SEEK_ID char(32),MPC_NAME char(256),ERR_CODE integer DEFAULT 0,"+
                    "constraint U_Name UNIQUE(NAME,MPC_NAME));");

                dbInterface.ExecuteDML("CREATE index ibfolder_indx ON ibfolder (NAME);");

                dbInterface.ExecuteDML(CREATE_FILE_TABLE);

                dbInterface.ExecuteDML("CREATE index ibfile_indx ON ibfile (NAME);");

                objUtil.Write_Trace("Dropping ibfile table & new table creation finished");

                // Checksum rows are removed only for users that pass both dedup checks, and only
                // the rows of the named set.
                if (UtilDedup.Instance.IsDedupServerUser(UserName) && UtilDedup.Instance.IsDedupServerEnabledUser(UserName))
                {
                    dbInterface.ExecuteDML("BEGIN transaction;");

                    // This statement is prepared, run once and finalized within its own
                    // transaction, so nothing stays cached in the field.
                    Delete_CompleteBkpSet_Dedup = (DBCommand)dbInterface.GetDBStatement("Delete from ibchecksum where bkset_name=?", false);

                    Delete_CompleteBkpSet_Dedup.BindParameter(1, bkpSetName, typeof(String));

                    dbInterface.ExecuteNonQuery(Delete_CompleteBkpSet_Dedup);

                    Delete_CompleteBkpSet_Dedup.Reset();

                    Delete_CompleteBkpSet_Dedup.Finalize();

                    dbInterface.ExecuteDML("COMMIT transaction;");
                }

            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("ERROR in EVSLDBOPerations.DB_DeleteCompleteBackupSet. Reason:" + Ex.Message);
                return false;
            }
            return true;
        }
        #endregion DB_DeleteCompleteBackupSet

        #region DB_DeleteArchiveCleanupDB
        /// <summary>
        /// Resets the archive cleanup database by dropping and recreating ibfile_cleanup and
        /// ibfolder with their indexes. Returns false on the first statement that throws.
        /// </summary>
        public bool DB_DeleteArchiveCleanupDB()
        {
            try
            {
                // The cleanup file table references ibfolder, so it is dropped before the folder
                // table.
                dbInterface.ExecuteDML("drop table ibfile_cleanup");
                dbInterface.ExecuteDML("drop table ibfolder");

                dbInterface.ExecuteDML("CREATE table if not exists ibfolder (DIRID integer primary key autoincrement, " +
                    "NAME char(1024) not null collate nocase,FILE_LMD char(256),FILE_SIZE __int64,LEVEL_NO integer DEFAULT 0," +
                    "SYNC_DATE char(50),SEEK_ID char(32),MPC_NAME char(256),ERR_CODE integer DEFAULT 0," +
                    "constraint U_Name UNIQUE(NAME,MPC_NAME));");

                dbInterface.ExecuteDML("CREATE index ibfolder_indx ON ibfolder (NAME);");

                // Each file name is unique within its folder, and DIRID has to match an existing
                // ibfolder row.
                dbInterface.ExecuteDML("CREATE TABLE if not exists ibfile_cleanup (FILEID integer primary key autoincrement, " +
                    "DIRID integer not null, NAME char(1024) not null,FILE_LMD char(256),FILE_SIZE __int64,FILE_OR_FOLDER integer DEFAULT 0," +
                    "BKSET_LMD char(50), SYNC_DATE char(50),BACKUP_STATUS integer DEFAULT 0,BKSET_NAME char(50),HASH_VALUE __int64," +
                    "THUMB integer DEFAULT 0,foreign key (DIRID) references ibfolder (DIRID),UNIQUE(DIRID, NAME));");

                dbInterface.ExecuteDML("CREATE index if not exists ibfile_cleanup_indx ON ibfile_cleanup (NAME);");

            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("ERROR in EVSLDBOPerations.DB_DeleteArchiveCleanupDB. Reason:" + Ex.Message);
                return false;
            }
            return true;
        }
        #endregion DB_DeleteArchiveCleanupDB

        #region IsFolder
        /// <summary>
        /// Reports whether any ibfolder name starts with the given path, so a path that has
        /// subfolders also counts. Null or empty input makes the Substring call below throw, and
        /// the result is false.
        /// </summary>
        public bool IsFolder(string item)
        {
            try
            {
                // Normalizes to a leading and a trailing "/", so "docs" becomes "/docs/".
                if (!string.IsNullOrEmpty(item))
                {
                    if (!item.StartsWith("/"))
                        item = "/" + item;

                    if (!item.EndsWith("/"))
                        item = item + "/";
                }

                // The leading "/" is dropped and the rest is wrapped in doubled quotes, so the SQL
                // pattern becomes 'docs/% with the quote characters included. Embedded single
                // quotes are doubled first.
                string query = String.Format(@"select count(*) from ibfolder where name like '{0}'", "''" + EscapeSqlText(item.Substring(1), "'") + "%''");
                DBResult result = dbInterface.ExecuteQuery(query);
                // Any positive count means at least one folder name starts with the pattern.
                return GetScalarNumber(result) > 0;
            }
            catch(Exception){}

            return false;
        }
        #endregion IsFolder

        #region DB_DeleteItems
        /// <summary>
        /// Delete items from the prod DB
        /// </summary>
        /// <param name="bkpSetName"> backup set </param>
        /// <param name="lstItemsTobeDeleted"> List of items to be deleted </param>
        /// <returns></returns>
        public bool DB_DeleteItems(string bkpSetName, List<string> lstItemsTobeDeleted, bool isCDPDeleteRequested = false)
        {
            try
            {
                // Each item is deleted with one of two prepared fields, Delete_Folders_Dedup or
                // Delete_Files_Dedup. These must already be prepared; a null field throws, and the
                // method then returns false. Items processed before a failure stay deleted.
                foreach (string sDeleteItem in lstItemsTobeDeleted)
                {
                    string sTempPath = sDeleteItem;

                    // In CDP mode the database decides whether the item is a folder. Otherwise a
                    // trailing "/" marks a folder.
                    if (isCDPDeleteRequested ? IsFolder(sTempPath) : sTempPath.EndsWith("/"))
                    {
                        if (!sTempPath.EndsWith("/"))
                            sTempPath += "/";

                        // The folder value drops the leading "/" and is wrapped as 'path/%', so
                        // "/docs" becomes "'docs/%'" together with its quote characters.
                        Delete_Folders_Dedup.BindParameter(1, "'" + sTempPath.Substring(1) + "%'", typeof(string));
                        Delete_Folders_Dedup.BindParameter(2, bkpSetName, typeof(string));

                        dbInterface.ExecuteNonQuery(Delete_Folders_Dedup);

                        Delete_Folders_Dedup.Reset();
                    }
                    else
                    {
                        // The folder part runs up to and including the last "/", without its first
                        // character, and the name is whatever follows that "/". Both are wrapped
                        // in single quotes, so "/docs/a.txt" gives "'docs/'" and "'a.txt'".
                        Delete_Files_Dedup.BindParameter(1, "'" + sTempPath.Substring(0, sTempPath.LastIndexOf('/') + 1).Substring(1) + "'", typeof(string));
                        Delete_Files_Dedup.BindParameter(2, "'" + sTempPath.Substring(sTempPath.LastIndexOf("/") + 1) + "'", typeof(string));
                        Delete_Files_Dedup.BindParameter(3, bkpSetName, typeof(string));

                        dbInterface.ExecuteNonQuery(Delete_Files_Dedup);

                        Delete_Files_Dedup.Reset();
                    }
                }
            }
            catch (Exception Ex)
            {
                // The first failing item ends the loop, so later items are not attempted.
                objUtil.Write_Trace("ERROR in EVSLDBOPerations.DB_DeleteItems. Reason:" + Ex.Message);
                return false;
            }
            return true;
        }
        #endregion Delete Complete BackupSet
    }
}
