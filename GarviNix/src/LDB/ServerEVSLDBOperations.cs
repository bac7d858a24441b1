/*
 * Finds entries in the archive-cleanup database whose files or folders are gone from disk, so they
 * can be offered for cleanup, and marks sync dates through queued DBPeriodicCleanup requests. Each
 * DB_VerifyDBforSync overload opens the database and walks the backup-set locations on fixed
 * drives. Folders go to DB_EnumGetListforFolder (plain listing) or to
 * DB_EnumGetListforFolderForSync (age-based, row by row through AutoSyncCommonMethod); single
 * missing files are looked up directly. Paths gather in one list, which is handed to
 * ArchiveCleanupItemsLoaded subscribers in batches of 1000 and at the end, then cleared. The
 * constructor sets the schema, statements, extensions and mutex name for the base class.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using GarviNix.Utility;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using GarviNix.AppResource;
using Util = GarviNix.Utility;
using static GarviNix.LDB.DedupUtility;
namespace GarviNix.LDB
{
    /// <summary>
    /// Members such as ArchiveCleanupDatabase, objUtil, UserName, sCurrentFile and nTotalFileCount
    /// are not declared here and come from the base class; the scans below update sCurrentFile and
    /// nTotalFileCount as they go.
    /// </summary>
    public class ServerEVSLDBOperations : EVSLDBOPerations
    {
        
        public delegate void MigrationProgressHandler(int progress);
        /// <summary>
        /// Subscribers get the progress values that objCdataBaseInterface_MigrationProgressChanged
        /// forwards.
        /// </summary>
        public event MigrationProgressHandler MigrationProgressChanged;

        /// <summary>
        /// Each raise below is followed at once by lstOutput.Clear(), so each entry reaches
        /// subscribers in exactly one batch.
        /// </summary>
        public event EventHandler<ArchiveCleanupItemsArgs> ArchiveCleanupItemsLoaded;

        private void objCdataBaseInterface_MigrationProgressChanged(int progress)
        {
            // The null check lets progress be reported when nobody has subscribed; without it the
            // call would throw.
            if (MigrationProgressChanged != null)
                MigrationProgressChanged(progress);
        }
        //constructor
        public ServerEVSLDBOperations(string sLocalPath, string sFilePathName, string sProfileUser)
            : base(sLocalPath, sFilePathName, sProfileUser)
        {
            // NAME is compared case-insensitively, and uniqueness covers folder, name and
            // backup-set name together, so the same file can have one row per backup set.
            CREATE_FILE_TABLE = "CREATE TABLE if not exists " +
                    "ibfile (FILEID integer primary key autoincrement, DIRID integer not null, NAME char(1024) not null collate nocase,"
                    + "FILE_LMD char(256),FILE_SIZE __int64,FILE_OR_FOLDER integer DEFAULT 0,BKSET_LMD char(50), "
                    + "SYNC_DATE char(50),BACKUP_STATUS integer DEFAULT 0,BKSET_NAME char(50),CHECKSUM char(256),THUMB integer DEFAULT 0,Excluded integer DEFAULT 0,Considered integer DEFAULT 0,"
                    + "SEEK_ID char(32),FULLPATH_SEEKID char(32),"
                    + "foreign key (DIRID) references ibfolder (DIRID),UNIQUE(DIRID,NAME, BKSET_NAME));";

            // The cleanup copy has no nocase collation and is unique on folder and name only; the
            // verify methods below query it as ibfile_cleanup.
            CREATE_FILE_CLEANUP_TABLE = "CREATE TABLE if not exists " +
                    "ibfile_cleanup (FILEID integer primary key autoincrement, DIRID integer not null, NAME char(1024) not null,"
                    + "FILE_LMD char(256),FILE_SIZE __int64,FILE_OR_FOLDER integer DEFAULT 0,BKSET_LMD char(50), "
                    + "SYNC_DATE char(50),BACKUP_STATUS integer DEFAULT 0,BKSET_NAME char(50),HASH_VALUE __int64,THUMB integer DEFAULT 0,"
                    + "foreign key (DIRID) references ibfolder (DIRID),UNIQUE(DIRID, NAME));";



            // FILE_TABLE_TEMP is keyed by the full path instead of a folder id, so it needs no
            // ibfolder row.
            CREATE_TEMP_DB = "CREATE TABLE FILE_TABLE_TEMP(FILEPATH char(1024)primary key,FILE_LMD char(1024),FILE_SIZE __int64, ENC_METHOD char(3), ENC_PSWD char(300),FILE_OR_FOLDER integer DEFAULT 0,OPERATION_TYPE char(32),BKSET_LMD char(50), " +
                               "SYNC_DATE char(50),BACKUP_STATUS integer DEFAULT 0,BKSET_NAME char(50),THUMB integer DEFAULT 0);";

            // Eleven parameters: the folder name comes first, and the subquery turns it into
            // DIRID, followed by the ten column values in order. If no ibfolder row has that name,
            // the subquery gives NULL and the DIRID not-null constraint rejects the insert.
            INSERT_FILE = "INSERT INTO ibfile (DIRID, NAME, FILE_LMD, FILE_SIZE, FILE_OR_FOLDER, BKSET_LMD, SYNC_DATE, BACKUP_STATUS, BKSET_NAME, CHECKSUM,THUMB) " +
                              "VALUES((select DIRID from ibfolder where NAME=?),?,?,?,?,?,?,?,?,?,?)";

            // Parameter order is the seven SET values, then file name, backup-set name and folder
            // name. The row is found through the same folder-name subquery used for inserts.
            UPDATE_FILE = "UPDATE ibfile SET FILE_LMD=?,FILE_SIZE=?,BKSET_LMD=?,SYNC_DATE=?,BACKUP_STATUS=?,BKSET_NAME=?,THUMB=? WHERE NAME=? AND BKSET_NAME=? AND DIRID=(select DIRID  from ibfolder where NAME=?)";

            // This matches UPDATE_FILE, except that FILE_OR_FOLDER is set as well, so it takes
            // eight SET values before the three WHERE values.
            UPDATE_VER_FILE = "UPDATE ibfile SET FILE_LMD=?,FILE_SIZE=?,FILE_OR_FOLDER=?,BKSET_LMD=?,SYNC_DATE=?,BACKUP_STATUS=?,BKSET_NAME=?,THUMB=? WHERE NAME=? AND BKSET_NAME=? AND DIRID=(select DIRID  from ibfolder where NAME=?)";

            // This matches the column count of FILE_TABLE_TEMP above (12), not of ibfile.
            NUM_DB_COLS = 12;

            // Both the server database and the sync-status database get the .ibds extension.
            dbExt.Add((int)DBOpType.SERVER_DB, ".ibds");
            dbExt.Add((int)DBOpType.SYNCSTATUS, ".ibds");

            
            // The resolved folder name is used below to build each user's profile path under
            // APPDATA_PATH.
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");

            strMergeMutexGuid = "0320C6B1-F9C4-4dff-AD3D-DEA5B215CEF9";
        }

        /// <summary>
        /// Doubles each double quote so the value can sit inside the double-quoted literals of the
        /// lookup queries; for example a"b becomes a""b. Null passes through as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("\"", "\"\"");
        }

        #region ELMERA 9.0 Changes

        /// <summary>
        /// Lists folders and files from the archive-cleanup rows under sDestPath that are missing
        /// on disk, sending them out in batches through ArchiveCleanupItemsLoaded. It returns false
        /// when the database file is absent or any step throws. tCount and nFileCount keep adding
        /// to whatever the caller passed in.
        /// </summary>
        public override Boolean DB_EnumGetListforFolder(String sDestPath, String sCompName,
            ref List<string> lstOutput, ref long tCount, ref long nFileCount)
        {
            string sQryStrOld = null;
            DataRowCollection rowCollectionOld = null;
            DataRowCollection rowCollectionNew = null;
            string sDestPathOld = string.Empty;
            string strFolder = string.Empty;
            string sFullPathnFile = string.Empty;
            try
            {

                //Query for BackupSet
                sQryStrOld =
                        String.Format("SELECT ibfile.*,ibfolder.NAME FROM ibfile inner join ibfolder on ibfile.DIRID = ibfolder.DIRID " +
                                      "WHERE ibfolder.NAME like \"{0}\" and ibfile.FILE_LMD <> '0000/00/00 00:00:00' order by ibfolder.NAME;",
                                      "'" + sDestPath + "%");
                // Without the archive-cleanup database there is nothing to compare against, so the
                // method returns false without touching the counters.
                if (File.Exists(ArchiveCleanupDatabase))
                {
                    // Fills two result sets for the path. The folder-row loop reads only column 1
                    // (folder name); the file-row loop reads column 0 (file name) and column 1
                    // (folder name).
                    GetFileListFromDBForArchieve(ref rowCollectionOld, ref rowCollectionNew, sDestPath);
                    if (rowCollectionNew != null && rowCollectionNew.Count > 0)
                    {
                        #region LDB NEW
                        foreach (DataRow drFile in rowCollectionNew)
                        {
                            // Stored folder names are wrapped in single quotes, as the lookup
                            // queries below match them. 'C:/data/' loses its last character here,
                            // then its trailing slash and leading quote on the next lines, giving
                            // C:/data.
                            strFolder = drFile[1].ToString();
                            strFolder = strFolder.Substring(0, (strFolder.Length - 1));//delete the last "/" as we use that for dictionary
                            sDestPathOld = strFolder;
                            sDestPathOld = sDestPathOld.Remove(sDestPathOld.Length - 1).Remove(0, 1); //destpath without initial '/' and final '/'
                            sCurrentFile = sFullPathnFile = Util.Util.ConvertToWinPath(sDestPathOld);
                            // The \\?\ prefix lets Windows check paths longer than the usual
                            // MAX_PATH limit.
                            if (!Util.Util.DirectoryExists_Long(@"\\?\" + sFullPathnFile))
                            {
                                // The slash is put back, so a missing folder is listed as
                                // C:/data/. The file loop below compares against that form.
                                lstOutput.Add(sDestPathOld + @"/");
                                // Flushes every 1000 entries so that subscribers get partial
                                // results and the list stays bounded on large sets.
                                if ((lstOutput.Count > 0) && ((lstOutput.Count % 1000) == 0) && (ArchiveCleanupItemsLoaded != null))
                                {
                                    ArchiveCleanupItemsLoaded(this, new ArchiveCleanupItemsArgs(lstOutput));
                                    lstOutput.Clear();
                                }
                            }
                            // Folder rows add to nTotalFileCount directly, but they do not change
                            // tCount or nFileCount.
                            nTotalFileCount++;
                        }
                        #endregion
                    }
                    if (rowCollectionOld != null && rowCollectionOld.Count > 0)
                    {
                        #region LDB
                        foreach (DataRow drFile in rowCollectionOld)
                        {
                            // tCount counts every file row, whether or not the file is still on
                            // disk.
                            tCount++;
                            strFolder = drFile[1].ToString();
                            strFolder = strFolder.Substring(0, (strFolder.Length - 1));//delete the last "/" as we use that for dictionary
                            // Joins folder and file name. 'C:/data/' with 'a.txt' becomes
                            // 'C:/data/a.txt', and the next line strips the quotes to give
                            // C:/data/a.txt.
                            sFullPathnFile = strFolder + drFile[0].ToString().Substring(1);
                            sDestPathOld = sFullPathnFile.Remove(sFullPathnFile.Length - 1).Remove(0, 1); //destpath without initial '/' and final '/'
                            sCurrentFile = sFullPathnFile = Util.Util.ConvertToWinPath(sDestPathOld);
                            if (!Util.Util.FileExists_Long(@"\\?\" + sFullPathnFile))
                            {
                                nFileCount++;
                                // strFolder.Remove(0, 1) gives C:/data/. If the folder was listed
                                // as missing above, the file is counted but not listed again. This
                                // only holds for entries still in the list since the last
                                // 1000-item flush.
                                if (!lstOutput.Contains(strFolder.Remove(0, 1)))
                                {
                                    // Dedup-server users get bare paths; everyone else gets paths
                                    // prefixed with /computer-name/.
                                    if (!GarviNix.Utility.UtilDedup.Instance.IsDedupServerUser(UserName))
                                    {
                                        lstOutput.Add(@"/" + sCompName + @"/" + sDestPathOld);
                                    }
                                    else
                                    {
                                        lstOutput.Add(sDestPathOld);
                                    }
                                }
                            }
                            // nTotalFileCount is overwritten with tCount, replacing the folder-row
                            // count set in the first loop.
                            nTotalFileCount = tCount;
                            if ((lstOutput.Count > 0) && ((lstOutput.Count % 1000) == 0) && (ArchiveCleanupItemsLoaded != null))
                            {
                                ArchiveCleanupItemsLoaded(this, new ArchiveCleanupItemsArgs(lstOutput));
                                lstOutput.Clear();
                            }
                        }
                        #endregion
                    }
                    return true;
                }
                else
                {
                    //File does not exist
                    return false;
                }

            }
            catch (Exception e)
            {
                objUtil.Write_Trace("DB_EnumGetListforFolder Reason: " + e.ToString());
                return false;
            }
            finally
            {
                // Runs on success, failure and the early false return alike, so leftover entries
                // under 1000 always reach subscribers.
                if ((ArchiveCleanupItemsLoaded != null) && (lstOutput.Count > 0))
                {
                    ArchiveCleanupItemsLoaded(this, new ArchiveCleanupItemsArgs(lstOutput));
                    lstOutput.Clear();
                }

            }
        }
       


        /// <summary>
        /// DB_EnumGetListforFolderForSync
        /// -Used to fetch the list of files for selected folder for sync. For AppManager.exe and configring server from web console page.
        /// This method is specifically created for fetching files for sync.
        /// </summary>
        /// <param name="isAutoSync"></param>
        /// <param name="sDestPath"></param>
        /// <param name="sCompName"></param>
        /// <param name="userName"></param>
        /// <param name="nNoofDays"></param>
        /// <param name="lstOutput"></param>
        /// <param name="tCount"></param>
        /// <param name="nFileCount"></param>
        /// <returns></returns>
         public override Boolean DB_EnumGetListforFolderForSync(bool isAutoSync, String sDestPath, String sCompName,
            String userName, int nNoofDays, ref List<string> lstOutput,
            ref long tCount, ref long nFileCount)
        {            
            // Like DB_EnumGetListforFolder, but each row becomes a FileDetail and is judged by
            // AutoSyncCommonMethod. That method queues sync-date updates and, for auto sync, lists
            // items older than nNoofDays.
            string sQryStrOld = null;            
            DataRowCollection rowCollectionOld = null;
            DataRowCollection rowCollectionNew = null;
            FileDetail fileDetail = null;
            string sDestPathOld = string.Empty;
            try
            {
                string strFolder = "";
                int errorCode = 0;

                //Query for BackupSet
                sQryStrOld =
                        String.Format("SELECT ibfile.*,ibfolder.NAME, ibfolder.DIRID FROM ibfile inner join ibfolder on ibfile.DIRID = ibfolder.DIRID " +
                                      "WHERE ibfile.dirid in (select dirid from ibfolder where name like \"'{0}{1}'\") AND BKSET_LMD <> '%' order by 1"
                                      , sDestPath, "%");
                // With no archive-cleanup database, the method returns false; the finally block
                // still commits.
                if (File.Exists(ArchiveCleanupDatabase))
                {
                    GetFileListFromDBForArchieve(ref rowCollectionOld, ref rowCollectionNew, sDestPath);
                    // One FileDetail is reused for every row. Each field the loop sets is
                    // overwritten per row; Path is never set here, so AutoSyncCommonMethod sees
                    // whatever Path the object holds.
                    fileDetail = new FileDetail();
                    int nCountforCommit = 0;
                    #region ELMERA 9.0 Changes
                    if (rowCollectionNew != null && rowCollectionNew.Count > 0)
                    {
                        foreach (DataRow drFile in rowCollectionNew)
                        {
                            // Folder rows: column 1 is the quoted folder name; 'C:/data/' becomes
                            // 'C:/data/ and then C:/data/. The trailing slash marks it as a folder
                            // for AutoSyncCommonMethod.
                            strFolder = drFile[1].ToString();
                            strFolder = strFolder.Remove(strFolder.Length - 1);//delete the last "/" as we use that for dictionary
                            fileDetail.Name = strFolder.Remove(0, 1); //destpath without initial '/' and final '/'
                            // Folder rows keep size in column 3, last-modified time in column 2
                            // and sync date in column 5. A non-numeric size throws here, which
                            // skips all remaining rows and returns false.
                            fileDetail.Size = long.Parse((drFile[3].ToString()));
                            fileDetail.LastModifiedDate = drFile[2].ToString();
                            fileDetail.SyncDate = drFile[5].ToString();
                            fileDetail.MPC = sCompName;
                            AutoSyncCommonMethod(isAutoSync, ref fileDetail, ref lstOutput, ref tCount, ref errorCode,
                                nNoofDays, ref nFileCount);
                            // Every 1000 rows the pending work is committed after a 2 ms pause, so
                            // one long scan does not leave everything uncommitted until the end.
                            if ((++nCountforCommit) % 1000 == 0)
                            {
                                nCountforCommit = 0;
                                System.Threading.Thread.Sleep(2);
                                DB_Commit();
                            }
                        }
                        rowCollectionNew.Clear();
                    }
                    #endregion
                    // A missing file-row set returns false, even though the folder rows above were
                    // already processed and queued.
                    if (rowCollectionOld == null)
                    {
                        return false;
                    }
                    fileDetail = new FileDetail();
                    foreach (DataRow drFile in rowCollectionOld)
                    {
                        strFolder = drFile[1].ToString();
                        // File rows: the folder name without its closing quote, plus the file name
                        // without its opening quote. 'C:/data/' and 'a.txt' give 'C:/data/a.txt',
                        // and the next line strips the quotes.
                        strFolder = strFolder.Remove(strFolder.Length - 1)+ drFile[0].ToString().Remove(0, 1);//delete the last "/" as we use that for dictionary
                        fileDetail.Name = strFolder.Remove(strFolder.Length - 1).Remove(0, 1); //destpath without initial '/' and final '/'
                        // File rows keep size in column 2, last-modified time in column 3 and sync
                        // date in column 4, unlike the folder rows above.
                        fileDetail.Size = long.Parse((drFile[2].ToString()));
                        fileDetail.LastModifiedDate = drFile[3].ToString();
                        fileDetail.SyncDate = drFile[4].ToString();
                        fileDetail.MPC = sCompName;

                        AutoSyncCommonMethod(isAutoSync, ref fileDetail, ref lstOutput, ref tCount, ref errorCode,
                            nNoofDays, ref nFileCount);
                        if ((++nCountforCommit) % 1000 == 0)
                        {
                            nCountforCommit = 0;
                            System.Threading.Thread.Sleep(2);
                            DB_Commit();
                        }                     
                    }
                    rowCollectionOld.Clear();
                    return true;
                }
                else
                {
                    //File does not exist
                    return false;
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("DB_EnumGetListforFolderForAutoSync Reason: " + e.ToString());
                return false;
            }
            finally
            {
                // Commits whatever the last partial batch of rows changed, on every exit path.
                DB_Commit();
            }

        }

        /// <summary>
        /// DB_VerifyDBforSync
        /// -Used to fetch the list of files for selected folder for sync. For AppManager.exe, UDPWorker.exe and configring server from web console page.
        /// </summary>
        /// <param name="dbUserName"></param>
        /// <param name="sCompName"></param>
        /// <param name="sBkpsetFile"></param>
        /// <param name="isAutoSync"></param>
        /// <param name="lstOutput"></param>
        /// <param name="tCount"></param>
        /// <param name="nFileCount"></param>
        /// <returns></returns>
        public override Boolean DB_VerifyDBforSync(String dbUserName,
           String sCompName, String sBkpsetFile, bool isAutoSync,
        ref List<string> lstOutput, ref long tCount, ref long nFileCount)
        {
            // Path holds a location at first, then a file name, then SQL text, then a folder name,
            // depending on the branch.
            string Path = string.Empty;
            FileDetail fileDetail = null;
            int noofdays = 0;
            List<string> strbkpLocations = new List<string>();
            Util.Util objUtil1 = new Util.Util(APPDATA_PATH, EXEPATH);
            int file = 0, errorCode = 0;
            try
            {
                // Loads the user's backup-set locations. An entry ending in a backslash is handled
                // as a folder; any other entry is handled as a single file.
                objUtil1.ReadBackupSetData(dbUserName, "", ref strbkpLocations, sBkpsetFile, true);

                // Opens the database in archive-cleanup mode. The finally block always commits,
                // uninitializes and cleans up, in that order.
                DB_InitializeDB(databasePath, dbUserName, DBOpType.ARCHIVE_CLEANUP);

                for (int count = 0; count < strbkpLocations.Count; count++)
                {
                    // Blank entries are skipped, since DriveInfo would reject an empty path.
                    if (!(strbkpLocations[count].Trim() == ""))
                    {
                        Path = strbkpLocations[count];
                        // Only locations on fixed drives are checked. DriveInfo throws for a path
                        // it cannot map to a drive, and in this overload that ends the whole
                        // method with false.
                        DriveInfo info = new DriveInfo(Path);
                        if (info.DriveType.Equals(DriveType.Fixed))
                        {
                            if (Path.Trim().EndsWith("\\"))
                            {
                                // Makes the path Unix-style and drops its first character, so it
                                // has the form of the stored folder names the enumerators filter
                                // on.
                                Path = Util.Util.ConvertToUnixPath(Path);
                                Path = Path.Substring(1);
                                if (isAutoSync)
                                {
                                    string noOfDays = string.Empty;
                                    // AutoSyncDays comes from the user's server ini file under the
                                    // IBCOMMON profile folder. If it is empty, noofdays stays 0,
                                    // so any missing item qualifies at once.
                                    objUtil1.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + dbUserName.Trim() + "\\", IBWINSERVERINI,
                                       ELMERAIDRIVE, "AutoSyncDays", ref noOfDays);
                                    if (noOfDays.Length > 0)
                                    {
                                        // Convert.ToUInt16 throws for values that are not numeric
                                        // or lie outside 0 to 65535. Here that ends the method
                                        // with false.
                                        noofdays = Convert.ToUInt16(noOfDays);
                                    }
                                    DB_EnumGetListforFolderForSync(isAutoSync, Path, sCompName, dbUserName,
                                        noofdays, ref lstOutput, ref tCount, ref nFileCount);
                                }
                                else
                                {
                                    DB_EnumGetListforFolder(Path, sCompName, ref lstOutput, ref tCount, ref nFileCount);
                                    tCount -= 1;
                                }
                            }
                            else if (!(Path == ""))
                            {
                                // Only files that are gone from disk are looked up; files still
                                // present just add to tCount below.
                                if (!Util.Util.FileExists_Long("\\\\?\\" + Path))
                                {
                                    fileDetail = new FileDetail();
                                    DataRow drFile = null;
                                    fileDetail.Path = Util.Util.ConvertToUnixPath(Path).Substring(1);
                                    // Splits at the last slash: C:/data/a.txt gives the file name
                                    // a.txt and the folder C:/data/. A path with no slash is
                                    // skipped.
                                    file = fileDetail.Path.LastIndexOf('/');
                                    if (file >= 0)
                                    {
                                        Path = fileDetail.Path.Substring(file + 1);
                                        fileDetail.Path = fileDetail.Path.Substring(0, file + 1);
                                        // Names are matched in their stored single-quoted form and
                                        // limited to this computer's MPC_NAME. Rows with an
                                        // all-zero FILE_LMD are left out.
                                        Path = string.Format("SELECT ibfolder.NAME, ibfile.NAME, ibfile.FILE_SIZE, ibfile.FILE_LMD, ibfile.SYNC_DATE " +
                                        "FROM ibfolder INNER JOIN ibfile_cleanup ibfile on ibfile.DIRID = ibfolder.DIRID where (ibfile.NAME" +
                                        " = \"'{0}'\" AND ibfolder.DIRID IN (select DIRID from ibfolder WHERE NAME = \"'{1}'\" and MPC_NAME=\"{2}\")) " +
                                        "AND ibfile.FILE_LMD <> '0000/00/00 00:00:00';", EscapeSqlValue(Path), EscapeSqlValue(fileDetail.Path), EscapeSqlValue(sCompName));
                                        if (File.Exists(ArchiveCleanupDatabase))
                                        {
                                            DataRowCollection drCol = GetFileListFromDB(Path, dbInterface);
                                            if (drCol != null && drCol.Count > 0)
                                            {
                                                // Only the first matching row is used, even if the
                                                // query returns more.
                                                drFile = drCol[0];
                                                Path = drFile[0].ToString();
                                                // Rebuilds the full name from the folder and file
                                                // columns, as in the enumerators. 'C:/data/' and
                                                // 'a.txt' become C:/data/a.txt.
                                                Path = Path.Remove(Path.Length - 1) + drFile[1].ToString().Remove(0, 1);//delete the last "/" as we use that for dictionary
                                                fileDetail.Name = Path.Remove(Path.Length - 1).Remove(0, 1); //destpath without initial '/' and final '/'
                                                // Parsed as long, as elsewhere.
                                                fileDetail.Size = long.Parse((drFile[2].ToString()));
                                                fileDetail.LastModifiedDate = drFile[3].ToString();
                                                fileDetail.SyncDate = drFile[4].ToString();
                                                fileDetail.MPC = sCompName;
                                                if (isAutoSync)
                                                {
                                                    string noOfDays = string.Empty;
                                                    objUtil1.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + dbUserName.Trim() + "\\", IBWINSERVERINI,
                                                       ELMERAIDRIVE, "AutoSyncDays", ref noOfDays);
                                                    if (noOfDays.Length > 0)
                                                    {
                                                        noofdays = Convert.ToUInt16(noOfDays);
                                                    }

                                                    AutoSyncCommonMethod(isAutoSync, ref fileDetail, ref lstOutput, ref tCount, ref errorCode,
                                                        noofdays, ref nFileCount);
                                                }
                                                else
                                                {
                                                    // Manual mode lists the missing file straight away,
                                                    // with no age check and no computer-name prefix.
                                                    tCount++;
                                                    nFileCount++;
                                                    lstOutput.Add(fileDetail.Name);
                                                    if ((lstOutput.Count > 0) && ((lstOutput.Count % 1000) == 0) && (ArchiveCleanupItemsLoaded != null))
                                                    {
                                                        ArchiveCleanupItemsLoaded(this, new ArchiveCleanupItemsArgs(lstOutput));
                                                        lstOutput.Clear();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Files that still exist are counted but never listed.
                                    tCount++;

                                }
                            }

                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                objUtil1.Write_Trace("DB_VerifyDBforSync Reason: " + e.ToString());
                return false;
            }
            finally
            {
                DB_Commit();
                DB_UnInitializeDB();
                DB_CleanupDB(dbUserName);
                // The flush comes after the database is closed, so a handler that throws here does
                // not stop the commit or the cleanup.
                if ((lstOutput.Count > 0) && (ArchiveCleanupItemsLoaded != null))
                {
                    ArchiveCleanupItemsLoaded(this, new ArchiveCleanupItemsArgs(lstOutput));
                    lstOutput.Clear();
                }
            }
        }

        /// <summary>
        /// DB_VerifyDBforSync
        /// -Used to fetch the list of files for selected folder for sync. For configuring server from web console page.
        /// </summary>
        /// <param name="dbUserName"></param>
        /// <param name="sCompName"></param>
        /// <param name="sBkpsetFile"></param>
        /// <param name="isAutoSync"></param>
        /// <param name="tCount"></param>
        /// <param name="nFileCount"></param>
        /// <param name="lstSelBkpset"></param>
        /// <returns></returns>
        public override Boolean DB_VerifyDBforSync(String dbUserName,
           String sCompName, String sBkpsetFile, bool isAutoSync, long tCount,
        ref long nFileCount,List<string> lstSelBkpset)
        {
            // Unlike the other overload, this one uses lstSelBkpset when it has entries. It
            // gathers into the class-level lstOutput list rather than a parameter. tCount is
            // passed by value, so its growth reaches the caller only through nTotalFileCount.
            string Path = "";
            int noofdays = 0;
            List<string> strbkpLocations = new List<string>();
            Util.Util objUtil1 = new Util.Util(APPDATA_PATH, EXEPATH);
            DataRowCollection drCol;
            try
            {
                if (lstSelBkpset != null && lstSelBkpset.Count > 0)
                    strbkpLocations = lstSelBkpset;
                else
                    objUtil1.ReadBackupSetData(dbUserName, "", ref strbkpLocations, sBkpsetFile, true);

                DB_InitializeDB(databasePath, dbUserName, DBOpType.ARCHIVE_CLEANUP);

                for (int count = 0; count < strbkpLocations.Count; count++)
                {
                    if (!(strbkpLocations[count].Trim() == ""))
                    {
                        Path = strbkpLocations[count];
                        // Any exception in one location, including DriveInfo rejecting the path,
                        // is swallowed, and the loop moves on to the next location.
                        try
                        {
                            DriveInfo info = new DriveInfo(Path);
                            if (info.DriveType.Equals(DriveType.Fixed))
                            {
                                if (Path.Trim().EndsWith("\\"))
                                {
                                    Path = Util.Util.ConvertToUnixPath(Path).Substring(1);
                                    if (isAutoSync)
                                    {
                                        string noOfDays = string.Empty;
                                        objUtil1.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + dbUserName.Trim() + "\\", IBWINSERVERINI,
                                           ELMERAIDRIVE, "AutoSyncDays", ref noOfDays);
                                        if (noOfDays.Length > 0)
                                        {
                                            noofdays = Convert.ToUInt16(noOfDays);
                                        }
                                        DB_EnumGetListforFolderForSync(isAutoSync, Path, sCompName, dbUserName,
                                            noofdays, ref lstOutput, ref tCount, ref nFileCount);
                                    }
                                    else
                                    {
                                        DB_EnumGetListforFolder(Path, sCompName, ref lstOutput, ref tCount, ref nFileCount);
                                    }
                                    // isCleanupThreadStop is checked only after a folder finishes,
                                    // so a stop request lets the current folder's scan run to its
                                    // end first.
                                    if (isCleanupThreadStop)
                                        break;
                                }
                                else if (!(Path == ""))
                                {
                                    if (!Util.Util.FileExists_Long("\\\\?\\" + Path))
                                    {
                                        int file = -1;
                                        string sFilePath = string.Empty;
                                        Path = Util.Util.ConvertToUnixPath(Path).Substring(1);
                                        file = Path.LastIndexOf("/");
                                        if (file >= 0)
                                        {
                                            sFilePath = Path.Substring(0, file + 1);
                                            Path = Path.Substring(file + 1);
                                            // The same single-file lookup as in the other
                                            // overload, with the value escaped and sFilePath kept
                                            // separate from the file name.
                                            drCol = GetFileListFromDB(string.Format("SELECT ibfolder.NAME, ibfile.NAME, ibfile.FILE_SIZE, ibfile.FILE_LMD, ibfile.SYNC_DATE " +
                                            "FROM ibfolder INNER JOIN ibfile_cleanup ibfile on ibfile.DIRID = ibfolder.DIRID where (ibfile.NAME" +
                                            " = \"'{0}'\" AND ibfolder.DIRID IN (select DIRID from ibfolder WHERE NAME = \"'{1}'\" and MPC_NAME=\"{2}\")) " +
                                            "AND ibfile.FILE_LMD <> '0000/00/00 00:00:00';", EscapeSqlValue(Path), EscapeSqlValue(sFilePath), EscapeSqlValue(sCompName)), dbInterface);
                                            if (drCol != null && drCol.Count > 0)
                                            {
                                                nFileCount++;
                                                // The file is skipped when its parent folder, in the
                                                // C:/data/ form, is already in the list since the
                                                // last flush.
                                                if (!lstOutput.Contains(sFilePath))
                                                {
                                                    if (!GarviNix.Utility.UtilDedup.Instance.IsDedupServerUser(dbUserName))
                                                    {

                                                        lstOutput.Add(@"/" + sCompName + @"/" + sFilePath + Path);
                                                    }
                                                    else
                                                    {
                                                        lstOutput.Add(sFilePath + Path);
                                                    }
                                                }
                                            }
                                            drCol.Clear();
                                        }
                                    }

                                    // Every non-folder location adds to tCount, whether it exists,
                                    // is missing or had no row. nTotalFileCount mirrors it for
                                    // progress.
                                    tCount++;
                                    nTotalFileCount = tCount;
                                    if ((lstOutput.Count > 0) && ((lstOutput.Count % 1000) == 0) && (ArchiveCleanupItemsLoaded != null))
                                    {
                                        ArchiveCleanupItemsLoaded(this, new ArchiveCleanupItemsArgs(lstOutput));
                                        lstOutput.Clear();
                                    }
                                }
                            }
                        }
                        catch
                        { }
                    }
                }
                // The success path commits, closes and cleans up the database, then raises the
                // remaining entries.
                DB_Commit();
                DB_UnInitializeDB();
                DB_CleanupDB(dbUserName);
                if ((lstOutput.Count > 0) && (ArchiveCleanupItemsLoaded != null))
                {
                    ArchiveCleanupItemsLoaded(this, new ArchiveCleanupItemsArgs(lstOutput));
                    lstOutput.Clear();
                }
                return true;
            }
            catch (Exception e)
            {
                // On failure the database is committed and uninitialized, but DB_CleanupDB is not
                // called and the pending list is not raised.
                DB_Commit();
                DB_UnInitializeDB();

                objUtil1.Write_Trace("DB_VerifyDBforSync Reason: " + e.ToString());

                return false;
            }
        }


        /// <summary>
        /// method to get the files to delete for sync
        /// </summary>
        /// <param name="isAutoSync"></param>
        /// <param name="fileDetail"></param>
        /// <param name="lstOutput"></param>
        /// <param name="tCount"></param>
        /// <param name="nErrorCode"></param>
        /// <param name="nNoofDays"></param>
        /// <param name="nFileCount"></param>
        private void AutoSyncCommonMethod(bool isAutoSync, ref FileDetail fileDetail, ref List<string> lstOutput, ref long tCount,
          ref int nErrorCode, int nNoofDays, ref long nFileCount)
        {
            // Decides one row's fate. Items still on disk get SyncDate reset to NA. Items first
            // seen missing (SyncDate NA) get the current time stamped. Items already stamped are
            // listed when auto sync is on and enough days have passed. All sync-date changes are
            // queued to ManageDBWrapper rather than written here.
            try
            {
                // The computer-name prefix for non-dedup entries comes from the instance UserName,
                // not from the caller's sCompName.
                string userName1 = objUtil.GetCompName(UserName);
                // Cuts Path at its first NUL character, then trims any trailing NULs. A NUL at
                // index 0 is not cut, only trimmed if the string is all NULs.
                int lastIndex = fileDetail.Path.IndexOf('\0');
                if (lastIndex > 0)
                {
                    fileDetail.Path = fileDetail.Path.Substring(0, lastIndex);
                }
                fileDetail.Path = fileDetail.Path.TrimEnd(new char[] { '\0' });
                string name = fileDetail.Name;
                // Rows with an empty name are ignored and add nothing to any counter.
                if (name != "")
                {
                    string path = fileDetail.Name;
                    path = Util.Util.ConvertToWinPath(path);
                    // A trailing slash marks a folder row, as the callers build them.
                    if (!name.EndsWith("/"))
                    {
                        // NA means the item was present at the last check, so a missing item is
                        // stamped with the time it was first found missing.
                        if (fileDetail.SyncDate.Contains("NA"))
                        {
                            // Paths of three characters or fewer, such as a drive root like C:\,
                            // are never stamped.
                            if ((!Util.Util.FileExists_Long(@"\\?\" + path)) && path.Length > 3)
                            {
                                DateTime dTime = DateTime.Now;
                                // Produces a zero-padded year/month/day hour:minute:second string.
                                // The age check below reads it back from fixed offsets 0, 5 and 8.
                                string sSyncDateTime = string.Format("{0:D4}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}", dTime.Year, dTime.Month, dTime.Day, dTime.Hour, dTime.Minute, dTime.Second);
                                DBPeriodicCleanup obj = new DBPeriodicCleanup(UserName, ProfileName, "Default BackupSet_" + ProfileName);
                                obj.filePath = fileDetail.Name;
                                obj.Sync_DateTime = sSyncDateTime;
                                ManageDBWrapper.Instance.EnqueueRequest(obj);
                            }
                        }
                        else
                        {
                            // An item that exists again has its sync date reset to NA, so its age
                            // starts over if it disappears later.
                            if (Util.Util.FileExists_Long(@"\\?\" + path))
                            {
                                DBPeriodicCleanup obj = new DBPeriodicCleanup(UserName, ProfileName, "Default BackupSet_" + ProfileName);
                                obj.filePath = fileDetail.Name;
                                obj.Sync_DateTime = "NA";

                                ManageDBWrapper.Instance.EnqueueRequest(obj);
                            }
                            else if (isAutoSync)
                            {
                                // Only the date part is used, so the age counts from midnight of
                                // the day the item was first found missing.
                                DateTime oldDate = new DateTime(int.Parse(Util.Util.ConvertToType("Int32", fileDetail.SyncDate.Substring(0, 4))),
                                    int.Parse(Util.Util.ConvertToType("Int32", fileDetail.SyncDate.Substring(5, 2))),
                                    int.Parse(Util.Util.ConvertToType("Int32", fileDetail.SyncDate.Substring(8, 2))));
                                TimeSpan timeSpan = DateTime.Now.Subtract(oldDate);
                                // Whole days are truncated: with nNoofDays 30, an age of 29.9 days
                                // gives 29 and the item is not listed yet; at 30.0 it is.
                                if ((int)timeSpan.TotalDays >= nNoofDays)
                                {
                                    nFileCount++;
                                    // The item is skipped when its parent folder (the name up to
                                    // and including its last slash) is already in the list since
                                    // the last flush.
                                    if (!lstOutput.Contains(name.Remove(name.LastIndexOf("/") + 1)))
                                    {
                                        if (!GarviNix.Utility.UtilDedup.Instance.IsDedupServerUser(UserName))
                                        {
                                            lstOutput.Add(@"/" + userName1 + @"/" + name);
                                        }
                                        else
                                        {
                                            lstOutput.Add(name);
                                        }
                                        if ((lstOutput.Count > 0) && ((lstOutput.Count % 1000) == 0) && (ArchiveCleanupItemsLoaded != null))
                                        {
                                            ArchiveCleanupItemsLoaded(this, new ArchiveCleanupItemsArgs(lstOutput));
                                            lstOutput.Clear();
                                        }
                                    }
                                }
                            }
                        }
                        // Every file row adds to tCount, whichever branch it took; folder rows
                        // below do not.
                        tCount++;
                    }
                    else//Folder Cases
                    {
                        // Folder rows follow the same NA and stamp rules, using the directory
                        // check.
                        if (fileDetail.SyncDate.Contains("NA"))
                        {
                            if ((!Util.Util.DirectoryExists_Long(@"\\?\" + path)) && path.Length > 3)
                            {
                                DateTime dTime = DateTime.Now;
                                string sSyncDateTime = string.Format("{0:D4}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}", dTime.Year, dTime.Month, dTime.Day, dTime.Hour, dTime.Minute, dTime.Second);
                                DBPeriodicCleanup obj = new DBPeriodicCleanup(UserName, ProfileName, "Default BackupSet_" + ProfileName);
                                obj.filePath = fileDetail.Name;
                                obj.Sync_DateTime = sSyncDateTime;
                                ManageDBWrapper.Instance.EnqueueRequest(obj);
                            }
                        }
                        else
                        {
                            if (Util.Util.DirectoryExists_Long(@"\\?\" + path))
                            {
                                DBPeriodicCleanup obj = new DBPeriodicCleanup(UserName, ProfileName, "Default BackupSet_" + ProfileName);
                                obj.filePath = fileDetail.Name;
                                obj.Sync_DateTime = "NA";
                                ManageDBWrapper.Instance.EnqueueRequest(obj);
                            }
                            else if (isAutoSync)
                            {
                                DateTime oldDate = new DateTime(int.Parse(Util.Util.ConvertToType("Int32", fileDetail.SyncDate.Substring(0, 4))),
                                    int.Parse(Util.Util.ConvertToType("Int32", fileDetail.SyncDate.Substring(5, 2))),
                                    int.Parse(Util.Util.ConvertToType("Int32", fileDetail.SyncDate.Substring(8, 2))));
                                TimeSpan timeSpan = DateTime.Now.Subtract(oldDate);
                                // Expired folders are always listed. They are not checked against
                                // the list and do not add to nFileCount.
                                if ((int)timeSpan.TotalDays >= nNoofDays)
                                {
                                    if (!GarviNix.Utility.UtilDedup.Instance.IsDedupServerUser(UserName))
                                    {
                                        lstOutput.Add(@"/" + userName1 + @"/" + name);
                                    }
                                    else
                                    {
                                        lstOutput.Add(name);
                                    }
                                    if ((lstOutput.Count > 0) && ((lstOutput.Count % 1000) == 0) && (ArchiveCleanupItemsLoaded != null))
                                    {
                                        ArchiveCleanupItemsLoaded(this, new ArchiveCleanupItemsArgs(lstOutput));
                                        lstOutput.Clear();
                                    }
                                }

                            }
                        }
                    }
                }
                return;
            }
            catch (Exception e)
            {
                // Errors are traced and swallowed, so a bad SyncDate on one row does not stop the
                // caller's loop.
                objUtil.Write_Trace("ERROR in ServerEVSLDBOPerations.AutoSyncCommonMethod. Reason:" + e.Message);
                return;
            }
            finally
            {
                // The list is flushed on every call while a handler is attached. So after each row
                // it is empty again, and the 1000-item batching and Contains checks only see
                // entries from the current call.
                if ((lstOutput.Count > 0) && (ArchiveCleanupItemsLoaded != null))
                {
                    ArchiveCleanupItemsLoaded(this, new ArchiveCleanupItemsArgs(lstOutput));
                    lstOutput.Clear();
                }
            }
        }

        #endregion ELMERA 9.0 Changes

        /// <summary>
        /// Looks for the user's local database under APPDATA_PATH\IBCOMMON\&lt;user&gt;, in this
        /// order: LDB\&lt;user&gt;.ibd, LDB\&lt;user&gt;.ibds, LDBNEW\&lt;user&gt;.ibds. It returns
        /// false when one is found or an error occurs, and true after tracing that none exists.
        /// </summary>
        public override Boolean DB_MigrateOldData(String UserName, String CompName, ref int offset)
        {
            String sIbdPath = String.Empty;
            String sLdbNewPath = String.Empty;
            Util.Util objUtil = null;

            try
            {
                objUtil = new Util.Util(APPDATA_PATH + "\\", EXEPATH);
                sLdbNewPath = APPDATA_PATH + "IBCOMMON\\" +UserName;
                if (File.Exists(sLdbNewPath+ "\\LDB\\" + UserName + ".ibd"))
                {
                    sIbdPath = sLdbNewPath + "\\LDB\\" + UserName + ".ibd";
                }
                else if (File.Exists(sLdbNewPath + "\\LDB\\" + UserName + ".ibds"))
                {
                    sIbdPath = sLdbNewPath + "\\LDB\\" + UserName + ".ibds";
                }
                else if (File.Exists(sLdbNewPath + "\\LDBNEW\\" + UserName + ".ibds"))
                {
                    sIbdPath = sLdbNewPath + "\\LDBNEW\\" + UserName + ".ibds";
                }

                // Finding any of the three files returns false before the not-found trace.
                if (!String.IsNullOrEmpty(sIbdPath))
                {
                    return false;
                }
                objUtil.Write_Trace("ibd file not found in.." + sLdbNewPath);
            }
            catch (Exception ee)
            {
                objUtil.Write_Trace("ERROR in DB_MigrateOldData. Reason: " + ee.Message);
                return false;
            }
            return true;
        }

        #region ELMERA 10.0
        /// <summary>
        /// Does nothing here, so calling it has no effect on this class.
        /// </summary>
        public override void StopMigration()
        {
           
        }
        #endregion ELMERA 10.0

    }
}
