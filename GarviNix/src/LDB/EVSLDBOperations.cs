/*
 * Keeps SQLite tables for backup sets: it marks IBFILE rows as considered or not yet backed up,
 * builds an IBCHECKSUM summary grouped by hash, answers count and size queries, records folders
 * with permission errors, and queues insert, delete and rename rows. Many statements are prepared,
 * run and finalized inside one method, but some are held in fields and span several calls, so call
 * order matters. DB_InitializeInsertUpdateDB must run before DB_InsertRecordDB and
 * DB_FinalizeInsertUpdateDB after it. DB_DeleteRecordDB and DB_RenameRecord share dbCommand until
 * DB_Commit. NAME values are stored wrapped in single quotes, so lookups by name add them too.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Data;

using SqliteWrapper;

using GarviNix.Utility;

namespace GarviNix.LDB
{
    public partial class EVSLDBOPerations
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal; for example,
        /// O'Neil becomes O''Neil. Null comes back as null, and "'" + null + "'" then yields an
        /// empty literal.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds one UPDATE with every id as a quoted, escaped literal in the IN list, so a list
        /// of ids {a, b} gives IN ('a','b'). It returns the statement's success flag, or false
        /// after logging any exception.
        /// </summary>
        public bool UpdateConsideredByFullPathSeekId(List<string> fullPathSeekIds, string bksetName)
        {
            DBCommand updatecommand = null;
            try
            {
                // The statement is built as text rather than bound, because the number of ids
                // varies, so both the set name and the ids must pass through EscapeSqlLiteral.
                updatecommand = (DBCommand)dbInterface.GetDBStatement(string.Format("UPDATE IBFILE SET CONSIDERED='1' WHERE BKSET_NAME={0} AND FULLPATH_SEEKID IN ({1})", "'" + EscapeSqlLiteral(bksetName) + "'", string.Join(",", fullPathSeekIds.Select(x => string.Format("'{0}'", EscapeSqlLiteral(x))))), false);
                return dbInterface.ExecuteNonQuery(updatecommand).IsSuccess;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Exception in EVSLDBOperations.UpdateConsideredByFullPathSeekId(): " + ex.ToString());
            }
            finally
            {
                // The command is finalized on both success and failure; the early return inside
                // try still runs this block first.
                if (updatecommand != null)
                {
                    updatecommand.Finalize();
                }
            }
            return false;
        }

        /// <summary>
        /// The dump file holds one record per line, with fields separated by '&gt;'. The fifth
        /// non-empty field of each line is the FULLPATH_SEEKID. The file is deleted afterwards when
        /// asked, even if parsing or the update failed.
        /// </summary>
        public bool UpdateConsideredByFullPathSeekId(string dumpfilepath, string bksetName, bool deletedumpfile)
        {
            DBCommand updatecommand = null;
            try
            {
                // RemoveEmptyEntries drops empty fields, so "a>>b>c>d>e>X" yields [a,b,c,d,e,X]
                // and index 4 is "e", not the fifth raw slot. A line with fewer than five
                // non-empty fields throws IndexOutOfRangeException, which is logged, and the
                // method returns false.
                string queryValues = string.Join(",", File.ReadAllLines(dumpfilepath, UTF8Encoding.UTF8).Select(item => string.Format("'{0}'", EscapeSqlLiteral(item.Split(new char[] { '>' }, StringSplitOptions.RemoveEmptyEntries)[4]))));

                updatecommand = (DBCommand)dbInterface.GetDBStatement(string.Format("UPDATE IBFILE SET CONSIDERED='1' WHERE BKSET_NAME={0} AND FULLPATH_SEEKID IN ({1})", "'" + EscapeSqlLiteral(bksetName) + "'", queryValues), false);
                return dbInterface.ExecuteNonQuery(updatecommand).IsSuccess;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Exception in EVSLDBOperations.UpdateConsideredByFullPathSeekId(): " + ex.ToString());
            }
            finally
            {
                if (updatecommand != null)
                {
                    updatecommand.Finalize();
                }

                // Deletion happens in finally, so the dump file is removed whether or not the
                // UPDATE succeeded.
                if (deletedumpfile)
                {
                    Util.DeleteFileEx(dumpfilepath);
                }

            }
            return false;
        }

        /// <summary>
        /// Same as the considered update, but it sets BACKUP_STATUS to '0' for the listed ids in
        /// the set. The count and size queries below read that flag.
        /// </summary>
        public bool UpdateFileBackupStatusFieldByFullPathSeekId(List<string> fullPathSeekIds, string bksetName)
        {
            DBCommand updatecommand = null;
            try
            {
                updatecommand = (DBCommand)dbInterface.GetDBStatement(string.Format("UPDATE IBFILE SET BACKUP_STATUS='0' WHERE BKSET_NAME={0} AND FULLPATH_SEEKID IN ({1})", "'" + EscapeSqlLiteral(bksetName) + "'", string.Join(",", fullPathSeekIds.Select(x => string.Format("'{0}'", EscapeSqlLiteral(x))))), false);
                return dbInterface.ExecuteNonQuery(updatecommand).IsSuccess;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Exception in EVSLDBOperations.UpdateFileBackupStatusFieldByFullPathSeekId(): " + ex.ToString());
            }
            finally
            {
                if (updatecommand != null)
                {
                    updatecommand.Finalize();
                }
            }
            return false;
        }

        /// <summary>
        /// Dump-file variant of the BACKUP_STATUS update, using the same '&gt;' parsing with field
        /// index 4 and the same optional deletion of the file in finally.
        /// </summary>
        public bool UpdateFileBackupStatusFieldByFullPathSeekId(string dumpfilepath, string bksetName, bool deleteDumpFile)
        {
            DBCommand updatecommand = null;
            try
            {
                // Each line contributes its fifth non-empty '>'-separated field; a short line
                // makes the whole call fail and return false.
                string queryValues = string.Join(",", File.ReadAllLines(dumpfilepath, UTF8Encoding.UTF8).Select(item => string.Format("'{0}'", EscapeSqlLiteral(item.Split(new char[] { '>' }, StringSplitOptions.RemoveEmptyEntries)[4]))));

                updatecommand = (DBCommand)dbInterface.GetDBStatement(string.Format("UPDATE IBFILE SET BACKUP_STATUS='0' WHERE BKSET_NAME={0} AND FULLPATH_SEEKID IN ({1})", "'" + EscapeSqlLiteral(bksetName) + "'", queryValues), false);
                return dbInterface.ExecuteNonQuery(updatecommand).IsSuccess;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Exception in EVSLDBOperations.UpdateFileBackupStatusFieldByFullPathSeekId(): " + ex.ToString());
            }
            finally
            {
                if (updatecommand != null)
                {
                    updatecommand.Finalize();
                }

                if (deleteDumpFile)
                {
                    Util.DeleteFileEx(dumpfilepath);
                }
            }
            return false;
        }

        /// <summary>
        /// Runs one update on the shared updateFileConsideredCmd, which the list overload below
        /// prepares. Calling this alone before that statement exists throws, and the exception is
        /// logged, returning false.
        /// </summary>
        public bool UpdateFileConsideredField(string filepath, string backupsetname)
        {
            try
            {

                // Splits at the last '/': "/home/u/a.txt" gives the name 'a.txt' and the folder
                // '/home/u/'. Both are bound with literal single quotes because stored NAME values
                // include them. With no '/', the name is the whole path and the folder is empty.
                updateFileConsideredCmd.BindParameter(1, "'" + filepath.Substring(filepath.LastIndexOf('/') + 1) + "'", typeof(string));
                // The backup set name is bound without added quotes, unlike the name and folder.
                updateFileConsideredCmd.BindParameter(2, backupsetname, typeof(string));
                updateFileConsideredCmd.BindParameter(3, "'" + filepath.Substring(0, filepath.LastIndexOf('/') + 1) + "'", typeof(string));
                DBResult result = dbInterface.ExecuteNonQuery(updateFileConsideredCmd);
                // Reset clears the executed state so the same prepared statement can be bound
                // again on the next loop pass.
                updateFileConsideredCmd.Reset();

                return result.IsSuccess;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Exception in EVSLDBOperations.UpdateConsideredField(): " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Takes an exclusive SQLite lock, so other connections cannot read or write until
        /// CommitTransaction runs.
        /// </summary>
        private void BeginTransaction()
        {
            if (dbInterface != null)
                dbInterface.ExecuteDML("BEGIN exclusive transaction;");
        }

        private void CommitTransaction()
        {
            if (dbInterface != null)
                dbInterface.ExecuteDML("COMMIT transaction;");
        }

        /// <summary>
        /// Prepares the shared statement, runs one exclusive transaction around all the per-file
        /// updates, then finalizes the statement before committing. Batching the updates this way
        /// avoids one commit per file.
        /// </summary>
        public void UpdateFileConsideredField(List<string> filepaths, string backupsetname)
        {
            try
            {
                updateFileConsideredCmd = (DBCommand)dbInterface.GetDBStatement("update ibfile set considered='1' where name=? and bkset_name=? and dirid=(select dirid from ibfolder where name=?)", false);
                BeginTransaction();
                foreach (string filepath in filepaths)
                {

                    // Each file's own result is not checked, so one failing path does not stop the
                    // rest of the batch.
                    UpdateFileConsideredField(filepath, backupsetname);

                }
                updateFileConsideredCmd.Finalize();
                CommitTransaction();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Exception in EVSLDBOperations.UpdateConsideredField(): " + ex.ToString());

            }

        }

        /// <summary>
        /// Rebuilds IBCHECKSUM from scratch inside one exclusive transaction: drop,
        /// create-as-select, then index the CHECKSUM column. GetUniqueChecksumsCount depends on
        /// this table.
        /// </summary>
        public void CreateChecksumTable(string backupsetname)
        {
            try
            {
                // The createChecksumTable field is reused for three successive statements, and
                // each one is finalized before the next is prepared.
                createChecksumTable = (DBCommand)dbInterface.GetDBStatement("DROP TABLE if exists IBCHECKSUM", false);
                BeginTransaction();
                dbInterface.ExecuteNonQuery(createChecksumTable);
                createChecksumTable.Finalize();
                // One row per HASH_VALUE group, with COUNT holding the group size; for example,
                // three eligible files sharing a hash give one row with COUNT 3. Only non-excluded
                // rows with BACKUP_STATUS '1' and a hash other than the given literal are
                // included.
                string query = @"create table ibchecksum as select distinct CHECKSUM,BKSET_NAME,CONSIDERED,count(CHECKSUM) as COUNT from ibfile where BKSET_NAME=? and excluded='0' and BACKUP_STATUS='1' and HASH_VALUE  != '000000000000000000000000000000NA' GROUP BY HASH_VALUE";
                createChecksumTable = (DBCommand)dbInterface.GetDBStatement(query, false);

                createChecksumTable.BindParameter(1, backupsetname, typeof(string));

                dbInterface.ExecuteNonQuery(createChecksumTable);
                createChecksumTable.Reset();

                createChecksumTable.Finalize();

                // The index on CHECKSUM is created after the data is loaded, so lookups by
                // checksum on the new table are indexed.
                createChecksumTable = (DBCommand)dbInterface.GetDBStatement("CREATE INDEX CHECKSUM_INDEX ON IBCHECKSUM(CHECKSUM)", false);
                dbInterface.ExecuteNonQuery(createChecksumTable);
                createChecksumTable.Finalize();

                CommitTransaction();


            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Exception in EVSLDBOperations.CreateChecksumTable(): " + ex);

            }

        }


        /// <summary>
        /// Marks every row of the set whose BACKUP_STATUS is '0' as considered, in one exclusive
        /// transaction with a bound set name.
        /// </summary>
        public void UpdateFileConsideredForSync(string backupsetname)
        {
            try
            {
                updateFileConsideredForSync = (DBCommand)dbInterface.GetDBStatement("update ibfile set considered='1' where bkset_name=? and backup_status='0'", false);
                BeginTransaction();

                updateFileConsideredForSync.BindParameter(1, backupsetname, typeof(string));

                dbInterface.ExecuteNonQuery(updateFileConsideredForSync);
                updateFileConsideredForSync.Reset();
                updateFileConsideredForSync.Finalize();

                CommitTransaction();

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Exception in EVSLDBOperations.UpdateConsideredField(): " + ex.ToString());

            }

        }
        /// <summary>
        /// Looks up a file's CHECKSUM by name and folder id and returns an empty string when the
        /// query fails or throws. The value comes from GetScalarValue on the result.
        /// </summary>
        public string GetChecksumFromFilePath(string filepath)
        {
            string checksum = string.Empty;
            try
            {
                // The name and folder are put inside double quotes that contain the stored single
                // quotes. Double quotes in the path are doubled for escaping. SQLite treats a
                // double-quoted token as a string when it matches no column.
                string query = string.Format("select CHECKSUM from ibfile where name =  \"'{0}'\" and dirid=(select dirid from ibfolder where name =  \"'{1}'\")", filepath.Substring(filepath.LastIndexOf("/") + 1).Replace("\"", "\"\""), filepath.Substring(0, filepath.LastIndexOf("/") + 1).Replace("\"", "\"\""));
                DBResult result = dbInterface.ExecuteQuery(query);
                if (result.IsSuccess)
                {
                    checksum = GetScalarValue(result);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Exception in EVSLDBOperations.CreateChecksumTable(): " + ex);
            }

            return checksum;
        }

        /// <summary>
        /// Counts rows of the set that are not yet considered, not excluded and have a non-empty
        /// checksum. It returns 0 if the query fails and -1 if it throws.
        /// </summary>
        public long GetConsideredCount(string backupsetname)
        {
            try
            {
                // Rows with a null or empty CHECKSUM are left out, so files still waiting for a
                // hash do not count as unconsidered; GetNullChecksumsCount counts those
                // separately.
                string query = string.Format("select count(*) from ibfile where bkset_name='{0}' and considered = '0' and Excluded='0' and CHECKSUM is not null and CHECKSUM <> ''", EscapeSqlLiteral(backupsetname));
                
                DBResult result = dbInterface.ExecuteQuery(query);
                if (result.IsSuccess)
                {

                    return GetScalarNumber(result);
                }
                return 0;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Exception in EVSLDBOperations.GetConsideredCount(): " + ex.ToString());
            }
            return -1;
        }

        /// <summary>
        /// Counts rows of the set whose CHECKSUM is null or empty. It follows the same
        /// 0-on-failure, -1-on-exception convention.
        /// </summary>
        public long GetNullChecksumsCount(string backupsetname)
        {
            try
            {
                string query = string.Format("Select count(*) from ibfile where BKSET_NAME = '{0}' and (CHECKSUM is null or CHECKSUM = '')", EscapeSqlLiteral(backupsetname));
                DBResult result = dbInterface.ExecuteQuery(query);
                if (result.IsSuccess)
                {

                    return GetScalarNumber(result);
                }
                return 0;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Exception in EVSLDBOperations.GetNullChecksumsCount(): " + ex.ToString());
            }
            return -1;
        }

        /// <summary>
        /// Sums FILE_SIZE over every non-excluded ibfile row; the query has no BKSET_NAME filter.
        /// It returns 0 on query failure and -1 on exception.
        /// </summary>
        public long GetTotalFilesSize(string backupsetname)
        {
            try
            {
                string query = string.Format("Select sum(FILE_SIZE) from ibfile where excluded='0'", backupsetname);
                DBResult result = dbInterface.ExecuteQuery(query);
                if (result.IsSuccess)
                {

                    return GetScalarNumber(result);
                }
                return 0;
            }
            catch (Exception ex)
            {

                objUtil.Write_Trace("Exception in EVSLDBOperations.GetTotalFilesSize(): " + ex.ToString());
            }
            return -1;
        }
        /// <summary>
        /// Like GetTotalFilesSize but limited to rows with BACKUP_STATUS '1'.
        /// </summary>
        public long GetTotalFilesSizeWithBackupStatus(string backupsetname)
        {
            try
            {
                string query = string.Format("Select sum(FILE_SIZE) from ibfile where BACKUP_STATUS='1' and excluded='0'", backupsetname);
                DBResult result = dbInterface.ExecuteQuery(query);
                if (result.IsSuccess)
                {

                    return GetScalarNumber(result);
                }
                return 0;
            }
            catch (Exception ex)
            {

                objUtil.Write_Trace("Exception in EVSLDBOperations.GetTotalFilesSize(): " + ex.ToString());
            }
            return -1;
        }

        /// <summary>
        /// Sums sizes over distinct (CHECKSUM, file_size) pairs, so duplicate content counts once.
        /// For example, two 10-byte files with the same checksum add 10, not 20.
        /// </summary>
        public long GetUniqueFilesSize(string backupsetname)
        {
            try
            {
                string query = string.Format("Select sum(FILE_SIZE) from " +

                " (select distinct CHECKSUM,file_size from ibfile where BKSET_NAME = '{0}' and excluded='0' and BACKUP_STATUS='1')",

                 EscapeSqlLiteral(backupsetname));
                DBResult result = dbInterface.ExecuteQuery(query);
                if (result.IsSuccess)
                {

                    return GetScalarNumber(result);
                }
                return 0;
            }
            catch (Exception ex)
            {

                objUtil.Write_Trace("Exception in EVSLDBOperations.GetUniqueFilesSize(): " + ex.ToString());
            }
            return -1;
        }

        /// <summary>
        /// Counts non-excluded rows of the set with BACKUP_STATUS '1'. It returns 0 on query
        /// failure and -1 on exception.
        /// </summary>
        public long GetTotalBackupFilesCount(string backupsetname)
        {
            try
            {
                string query = string.Format("Select count(*) from ibfile where BKSET_NAME = '{0}' and excluded='0' and BACKUP_STATUS='1'", EscapeSqlLiteral(backupsetname));
                DBResult result = dbInterface.ExecuteQuery(query);
                if (result.IsSuccess)
                {

                    return GetScalarNumber(result);
                }
                return 0;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Exception in EVSLDBOperations.GetTotalBackupFilesCount(): " + ex.ToString());
            }
            return -1;
        }

        /// <summary>
        /// Counts every row of the set, whatever its excluded or status flags.
        /// </summary>
        public long GetTotalFilesInsertedCount(string backupsetname)
        {
            try
            {
                string query = string.Format("Select COUNT(*) FROM IBFILE WHERE BKSET_NAME = '{0}'", EscapeSqlLiteral(backupsetname));
                DBResult result = dbInterface.ExecuteQuery(query);
                if (result.IsSuccess)
                {
                    return GetScalarNumber(result);
                }
                return 0;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Exception in EVSLDBOperations.GetTotalFilesInsertedCount(): " + ex.ToString());
            }
            return -1;
        }



        /// <summary>
        /// Counts all non-excluded rows in ibfile; the query has no BKSET_NAME filter.
        /// </summary>
        public long GetTotalBackupConsideredFilesCount(string backupsetname)
        {
            try
            {
                string query = string.Format("Select count(*) from ibfile where excluded='0'", backupsetname);
                DBResult result = dbInterface.ExecuteQuery(query);
                if (result.IsSuccess)
                {

                    return GetScalarNumber(result);
                }
                return 0;
            }
            catch (Exception ex)
            {

                objUtil.Write_Trace("Exception in EVSLDBOperations.GetTotalBackupConsideredFilesCount(): " + ex.ToString());
            }
            return -1;
        }
        /// <summary>
        /// Same count, limited to rows with BACKUP_STATUS '1'.
        /// </summary>
        public long GetTotalBackupConsideredFilesCountWithBackupStatus(string backupsetname)
        {
            try
            {
                string query = string.Format("Select count(*) from ibfile where excluded='0' and BACKUP_STATUS='1'", backupsetname);
                DBResult result = dbInterface.ExecuteQuery(query);
                if (result.IsSuccess)
                {

                    return GetScalarNumber(result);
                }
                return 0;
            }
            catch (Exception ex)
            {

                objUtil.Write_Trace("Exception in EVSLDBOperations.GetTotalBackupConsideredFilesCount(): " + ex.ToString());
            }
            return -1;
        }

        /// <summary>
        /// Counts rows of IBCHECKSUM, one per hash group as built by CreateChecksumTable. Unlike
        /// most counters here, it returns 0 on both query failure and exception, for example when
        /// the table does not exist.
        /// </summary>
        public long GetUniqueChecksumsCount(string backupsetname)
        {
            try
            {
                string query = string.Format("Select count(*) from ibchecksum", backupsetname);
                DBResult result = dbInterface.ExecuteQuery(query);
                if (result.IsSuccess)
                {

                    return GetScalarNumber(result);
                }
            }
            catch (Exception ex)
            {

                objUtil.Write_Trace("Exception in EVSLDBOperations.GetTotalActualConsideredCount(): " + ex.ToString());
            }
            return 0;
        }

        /// <summary>
        /// Counts set rows with BACKUP_STATUS '1' whose CHECKSUM differs from the given literal. It
        /// returns 0 on any failure.
        /// </summary>
        public long GetTotalFilesCountFromIbfile(string backupsetname)
        {
            try
            {
                string query = string.Format("Select count(*) from ibfile where BKSET_NAME = '{0}' and excluded='0' and BACKUP_STATUS='1' and CHECKSUM  != '000000000000000000000000000000NA'", EscapeSqlLiteral(backupsetname));
                DBResult result = dbInterface.ExecuteQuery(query);
                if (result.IsSuccess)
                {

                    return GetScalarNumber(result);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Exception in EVSLDBOperations.GetTotalFilesCountFromIbfile(): " + ex.ToString());
            }
            return 0;
        }
        /// <summary>
        /// Same filter as GetTotalFilesCountFromIbfile but without a BKSET_NAME condition. It
        /// returns -1 on exception.
        /// </summary>
        public long GetTotalActualConsideredCount(string backupsetname)
        {
            try
            {
                string query = string.Format("Select count(*) from ibfile where excluded='0' and BACKUP_STATUS = '1' and CHECKSUM  != '000000000000000000000000000000NA'", backupsetname);
                DBResult result = dbInterface.ExecuteQuery(query);
                if (result.IsSuccess)
                {

                    return GetScalarNumber(result);
                }
                return 0;
            }
            catch (Exception ex)
            {

                objUtil.Write_Trace("Exception in EVSLDBOperations.GetTotalActualConsideredCount(): " + ex.ToString());
            }
            return -1;
        }
        /// <summary>
        /// Counts non-excluded rows with BACKUP_STATUS '0', the rows UpdateFileConsideredForSync
        /// marks.
        /// </summary>
        public long GetTotalSyncFilesCount(string backupsetname)
        {
            try
            {
                string query = string.Format("Select count(*) from ibfile where excluded='0' and BACKUP_STATUS='0'", backupsetname);
                DBResult result = dbInterface.ExecuteQuery(query);
                if (result.IsSuccess)
                {

                    return GetScalarNumber(result);
                }
                return 0;
            }
            catch (Exception ex)
            {

                objUtil.Write_Trace("Exception in EVSLDBOperations.GetTotalSyncFilesCount(): " + ex.ToString());
            }
            return -1;
        }

        /// <summary>
        /// Counts rows with excluded '1'. It returns 0 on both failure and exception.
        /// </summary>
        public long GetTotalExcludedFilesCount(string backupsetname)
        {
            try
            {
                string query = string.Format("Select count(*) from ibfile where excluded='1'", backupsetname);
                DBResult result = dbInterface.ExecuteQuery(query);
                if (result.IsSuccess)
                {

                    return GetScalarNumber(result);
                }
            }
            catch (Exception ex)
            {

                objUtil.Write_Trace("Exception in EVSLDBOperations.GetTotalExcludedFilesCount(): " + ex.ToString());
            }
            return 0;
        }

        /// <summary>
        /// Returns, as Windows-style paths, the second column of every IBFOLDER row flagged with
        /// ERR_CODE 1 for the given MPC name. On failure the list is empty.
        /// </summary>
        public List<string> GetAllPermissionDeniedFiles(string mpcName)
        {
            List<string> errorDenied = new List<string>();
            try
            {
                string query = string.Format("Select * from ibfolder where ERR_CODE=1 and MPC_NAME='{0}'", EscapeSqlLiteral(mpcName));
                DBResult result = dbInterface.ExecuteQuery(query);
                if (result.IsSuccess)
                {
                    DataTable temp = (DataTable)result.Data;
                    DataRowCollection rows = temp.Rows;
                    result = null;
                    if (rows.Count > 0)
                    {
                        foreach (DataRow item in rows)
                        {
                            // Column index 1 is read by position from SELECT *, so a change to
                            // IBFOLDER's column order changes what is returned.
                            errorDenied.Add(Util.ConvertToWinPath(item[1].ToString()));
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                objUtil.Write_Trace("Exception in EVSLDBOperations.GetAllPermissionDeniedFiles(): " + ex.ToString());
            }
            return errorDenied;


        }
        /// <summary>
        /// Drops IBCHECKSUM if present and, in finally, finalizes the DeleteAllChecksums_Dedup
        /// command field when it is set.
        /// </summary>
        public void DropChecksumTable(string backupsetname)
        {

            try
            {
                dbInterface.ExecuteDML("DROP TABLE if exists IBCHECKSUM");

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(string.Format("Error in EVSLDBOperations.DeleteAllChecksums : {0}", ex.ToString()));
            }
            finally
            {
                if (DeleteAllChecksums_Dedup != null)
                {
                    DeleteAllChecksums_Dedup.Finalize();
                }
            }
        }

        /// <summary>
        /// Records a folder with ERR_CODE 1, FILE_SIZE 0 and the MPC name. The first character of
        /// the path is dropped and the rest is wrapped in single quotes, so "/data/x" is stored as
        /// 'data/x'.
        /// </summary>
        public void InsertPermissionDenied_IbFolder(string dirPath, string MPCName)
        {
            // The command is prepared before the try block, so the finally block can always reset
            // and finalize it.
            DBCommand cmd = (DBCommand)dbInterface.GetDBStatement("INSERT INTO ibfolder (NAME,FILE_SIZE,ERR_CODE,MPC_NAME) VALUES(?,?,?,?)", false);
            try
            {
                cmd.BindParameter(1, string.Format("'{0}'", dirPath.Substring(1)), typeof(string));
                cmd.BindParameter(2, 0, typeof(Int64));
                cmd.BindParameter(3, 1, typeof(int));
                cmd.BindParameter(4, MPCName, typeof(string));
                DBResult status = dbInterface.ExecuteNonQuery(cmd);
                // When the insert fails, the code falls back to setting ERR_CODE 1 on the row
                // matching name and MPC name.
                if (!status.IsSuccess) //Sometimes Err code being set in second iteration after executionreturns exception
                {
                    DBQuery updateCmd = (DBQuery)dbInterface.GetDBStatement("UPDATE IBFOLDER SET ERR_CODE=1 WHERE NAME=? AND MPC_NAME=?", true);
                    updateCmd.BindParameter(1, string.Format("'{0}'", dirPath.Substring(1)), typeof(string));
                    updateCmd.BindParameter(2, MPCName, typeof(string));
                    dbInterface.ExecuteQuery(updateCmd);
                }
                return;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Exception in InsertPermissionDenied_IbFolder" + ex.ToString());
            }
            finally
            {
                // Finally runs even after the early return, so the insert command is reset and
                // released in every path.
                cmd.Reset();
                cmd.Finalize();
            }
        }

        /// <summary>
        /// Prepares the five shared insert and update commands and opens a plain, non-exclusive
        /// transaction. It returns false and prepares nothing when there is no dbInterface.
        /// DB_FinalizeInsertUpdateDB must follow to commit.
        /// </summary>
        public bool DB_InitializeInsertUpdateDB()
        {
            if (dbInterface != null)
            {
                InsertFile_Dedup = (DBCommand)dbInterface.GetDBStatement(INSERT_FILE, false);
                InsertFolder_Dedup = (DBCommand)dbInterface.GetDBStatement("INSERT INTO ibfolder (NAME, FILE_LMD, FILE_SIZE,SYNC_DATE) VALUES(?,?,?,?)", false);
                UpdateFile_Dedup = (DBCommand)dbInterface.GetDBStatement(UPDATE_FILE, false);
                UpdateVerFile_Dedup = (DBCommand)dbInterface.GetDBStatement(UPDATE_VER_FILE, false);
                UpdateFolder_Dedup = (DBCommand)dbInterface.GetDBStatement("UPDATE ibfolder SET FILE_LMD=?,FILE_SIZE=?,SYNC_DATE=? WHERE NAME=?", false);

                dbInterface.ExecuteDML("BEGIN transaction;");
                return true;
            }
            return false;
        }

        /// <summary>
        /// This function used to Finalize DBCommand object
        /// </summary>
        public void DB_FinalizeInsertUpdateDB()
        {
            // Each command is finalized before COMMIT, matching the order used elsewhere here.
            if (InsertFile_Dedup != null)
                InsertFile_Dedup.Finalize();
            if (InsertFolder_Dedup != null)
                InsertFolder_Dedup.Finalize();
            if (UpdateFile_Dedup != null)
                UpdateFile_Dedup.Finalize();
            if (UpdateVerFile_Dedup != null)
                UpdateVerFile_Dedup.Finalize();
            if (UpdateFolder_Dedup != null)
                UpdateFolder_Dedup.Finalize();

            if (dbInterface != null)
                dbInterface.ExecuteDML("COMMIT transaction;");

        }

        /// <summary>
        /// Writes the parent folder, then the file, through the shared *_Dedup commands, so
        /// DB_InitializeInsertUpdateDB must have run. Only e.Message is logged on failure, and the
        /// method returns false.
        /// </summary>
        public virtual bool DB_InsertRecordDB(string sDBInsertPath, string sSize, int nFileVersion, string sFileMDT, string SyncDate, string bkpsetname, bool bThumbUpload, string FolderID, string MPCName, string EncFname, string bkpstatus, string OpType)
        {
            var sFolderPath = sDBInsertPath;
            var FileDetail = new FileDetail();

            int idx = -1;

            try
            {
                sFolderPath = sDBInsertPath;

                // For "/home/u/a.txt", idx is 7 and Substring(1, 7) gives "home/u/", the folder
                // without its leading slash but with the trailing one. With no '/', idx stays -1
                // and the folder stays the whole input.
                idx = sFolderPath.LastIndexOf("/");
                if (idx >= 0)
                    sFolderPath = sFolderPath.Substring(1, idx);

                if (string.IsNullOrEmpty(FileDetail.Path) || !FileDetail.Path.Equals(sFolderPath))
                {
                    FileDetail.Path = "/";
                    FileDetail.SyncDate = SyncDate;

                    // The root folder has no date lookup: it is stored with LastModifiedDate "NA"
                    // and size 0.
                    if (sFolderPath.Equals("/"))
                    {
                        FileDetail.LastModifiedDate = "NA";
                        FileDetail.Size = 0;
                        InsertDirToDB(InsertFolder_Dedup, UpdateFolder_Dedup, FileDetail, dbInterface);
                    }
                    else
                    {
                        FileDetail.Path = sFolderPath;
                        // Other folders take their date from GetLastModifiedDate on the folder
                        // path.
                        FileDetail.LastModifiedDate = GetLastModifiedDate(FileDetail.Path);
                        FileDetail.Size = 0;
                        InsertDirToDB(InsertFolder_Dedup, UpdateFolder_Dedup, FileDetail, dbInterface);
                    }

                }

                FileDetail.Version = nFileVersion;
                // idx is advanced past the slash and the file name is taken from there; with
                // "/home/u/a.txt", idx becomes 8 and the name is "a.txt". With no slash, idx
                // becomes 0 and the whole input is used.
                FileDetail.Name = sDBInsertPath.Substring(idx = idx + 1);
                // Trailing single quotes are trimmed so a quoted input does not leave a stray
                // quote on the name.
                FileDetail.Name = FileDetail.Name.TrimEnd('\'');
                FileDetail.LastModifiedDate = sFileMDT;
                // The size string goes through Util.ConvertToType before long.Parse; an
                // unparseable value throws, which is caught and returns false.
                FileDetail.Size = long.Parse(Util.ConvertToType("int64", sSize));
                FileDetail.BkSetLmd = string.Empty;
                FileDetail.BkSetStatus = bkpstatus;
                FileDetail.BkSetName = bkpsetname;
                FileDetail.Thumb = bThumbUpload ? "1" : "0";
                FileDetail.HashValue = string.Empty;
                FileDetail.StartCol = 6;
                // Version -2 pairs the insert with UpdateFile_Dedup; any other version uses
                // UpdateVerFile_Dedup as the update command.
                if (FileDetail.Version == -2)
                {
                    InsertFileToDB(InsertFile_Dedup, UpdateFile_Dedup, FileDetail, null, NUM_DB_COLS, dbInterface);
                }
                else
                {
                    InsertFileToDB(InsertFile_Dedup, UpdateVerFile_Dedup, FileDetail, null, NUM_DB_COLS, dbInterface);
                }

            }
            catch (Exception e)
            {
                objUtil.Write_Trace("ERROR in DB_InsertRecordDB. Reason:" + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// With nCommitTrans 1, queues a DELETE row into the temp table; any other value ends the
        /// batch through DB_Commit. The first queued row of a batch opens the transaction and
        /// prepares dbCommand, and later rows reuse both.
        /// </summary>
        public bool DB_DeleteRecordDB(string sDBInsertPath, bool nFileFolder, int nCommitTrans)
        {
            FileDetail FileDetail = null;

            try
            {
                if (nCommitTrans == 1)
                {
                    FileDetail = new FileDetail();
                    if (dbCommand == null)
                    {
                        dbInterface.ExecuteDML("BEGIN transaction;");
                        dbCommand = (DBCommand)dbInterface.GetDBStatement(GetInsertStatement(), false);
                    }

                    // The path is appended to Name and converted to Unix form before binding.
                    FileDetail.Name += sDBInsertPath;
                    FileDetail.Name = Util.ConvertToUnixPath(FileDetail.Name);
                    // Version carries the file or folder flag: 1 when nFileFolder is true,
                    // otherwise 0.
                    FileDetail.Version = nFileFolder ? 1 : 0;

                    BindParameters(FileDetail, false, "DELETE");
                    dbInterface.ExecuteNonQuery(dbCommand);
                    // Reset lets the same prepared dbCommand be bound again by the next queued
                    // row.
                    dbCommand.Reset();
                }
                else
                {
                    DB_Commit();
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("ERROR in EVSLDBOPerations.DeleteRecord. Reason:" + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Queues a RENAME row on the shared dbCommand, preparing it if needed. It does not open a
        /// transaction itself, so it joins whichever one DB_DeleteRecordDB began.
        /// </summary>
        public virtual bool DB_RenameRecord(string sNewname, string sOldname, bool isfile)
        {
            FileDetail FileDetail = null;

            try
            {
                FileDetail = new FileDetail();
                if (dbCommand == null)
                    dbCommand = (DBCommand)dbInterface.GetDBStatement(GetInsertStatement(), false);

                FileDetail.Name = sNewname;
                // The old name is carried in the LastModifiedDate slot, which binds to column 2 of
                // the temp row.
                FileDetail.LastModifiedDate = sOldname;
                FileDetail.Version = isfile ? 1 : 0;

                BindParameters(FileDetail, false, "RENAME");
                dbInterface.ExecuteNonQuery(dbCommand);
                dbCommand.Reset();
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("ERROR in EVSLDBOPerations.DB_RenameRecord. Reason:" + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Binds all 12 placeholders of GetInsertStatement in column order. When dbCommand is null
        /// it binds nothing and still returns true. An override of either method must keep the
        /// placeholder count and the order in step.
        /// </summary>
        protected virtual bool BindParameters(FileDetail fileDetail, bool bThumbUpload, string OpType)
        {
            try
            {
                if (dbCommand != null)
                {
                    // The name is wrapped in single quotes like other stored NAME values.
                    dbCommand.BindParameter(1, "'" + fileDetail.Name + "'", typeof(string));
                    dbCommand.BindParameter(2, fileDetail.LastModifiedDate, typeof(string));
                    dbCommand.BindParameter(3, fileDetail.Size, typeof(double));
                    dbCommand.BindParameter(4, "NA", typeof(string));
                    dbCommand.BindParameter(5, "NA", typeof(string));
                    dbCommand.BindParameter(6, fileDetail.Version, typeof(int));
                    dbCommand.BindParameter(7, OpType, typeof(string));
                    dbCommand.BindParameter(8, "NA", typeof(string));
                    dbCommand.BindParameter(9, fileDetail.SyncDate, typeof(string));
                    dbCommand.BindParameter(10, 1, typeof(int));
                    dbCommand.BindParameter(11, "Default Backupset", typeof(string));
                    dbCommand.BindParameter(12, bThumbUpload ? 1 : 0, typeof(int));
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("ERROR in EVSLDBOPerations.BindParameters. Reason:" + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The temp-table insert has 12 placeholders, which BindParameters fills one for one.
        /// </summary>
        protected virtual string GetInsertStatement()
        {
            return "INSERT INTO FILE_TABLE_TEMP VALUES(?,?,?,?,?,?,?,?,?,?,?,?)";
        }

        /// <summary>
        /// Finalizes dbCommand and sets it to null, then commits. The next DB_DeleteRecordDB call
        /// then sees null and opens a new transaction.
        /// </summary>
        public bool DB_Commit()
        {
            try
            {
                if (dbCommand != null)
                {
                    dbCommand.Finalize();
                    dbCommand = null;
                }

                if (dbInterface != null)
                    dbInterface.ExecuteDML("Commit Transaction");
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("ERROR in EVSLDBOPerations.DB_Commit. Reason:" + e.Message);
                // dbCommand is also cleared on error so a later call does not reuse a half-closed
                // statement.
                if (dbCommand != null)
                {
                    dbCommand.Finalize();
                    dbCommand = null;
                }

                return false;
            }
            return true;
        }
    }
}
