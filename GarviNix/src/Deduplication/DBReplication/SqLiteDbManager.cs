/*
 * Maintains the SQLite index for one database, either the account or the repository one chosen by
 * the constructor's DbName. Each database has a shared folders table and its own master table of
 * file rows. Callers create the tables first. A master insert stores each row's folder path in
 * folderpath_temp, a trigger copies that path into folders, and a follow-up update swaps the path
 * for the folder's pk_fid and clears the column. Dedup checks attach the repository file to an
 * account connection and match rows by checksum. Every public method opens its own connection,
 * logs any exception through WriteTrace and returns instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using System.Threading;
using GarviNix.BackupRestore;
using GarviNix.Utility;
using static GarviNix.Utility.GlobalType;

namespace GarviNix.Deduplication.DBReplication
{
    /// <summary>
    /// db and the connection come from the base class; nearly every method branches on db to pick
    /// accountdb_master or repodb_master along with the matching trigger and query text.
    /// </summary>
    public class SqLiteDbManager : SqLiteDb
    {
        public SqLiteDbManager(DbName db, CancellationToken token = default(CancellationToken)) : base(db, token) { }

        /// <summary>
        /// folders is created before the master table, so the trigger's target exists before any
        /// insert can fire it. Every CREATE uses IF NOT EXISTS, so calling this again on an
        /// existing database adds nothing.
        /// </summary>
        public void CreateTables()
        {
            CreateTable("folders");
            if (db.Equals(DbName.AccountDb))
                CreateTable("accountdb_master");
            else
                CreateTable("repodb_master");
        }

        /// <summary>
        /// Builds the statement, runs it, and for a master table also installs its insert trigger
        /// on the same command. Any failure, including the exception GenerateCreateQuery raises for
        /// an unknown name, is only logged, so the caller sees no error and later inserts fail
        /// instead.
        /// </summary>
        private void CreateTable(string tableName)
        {
            //brief : function to create table with name
            try
            {
                var queryStr = GenerateCreateQuery(tableName);
                //then create triggers
                using var cnn = GetSQLiteConnectionObj();
                cnn.Open();
                using var cmd = new SQLiteCommand(cnn);
                CheckForTaskCancellation();
                cmd.CommandText = queryStr;
                cmd.ExecuteNonQuery();

                // folders gets no trigger; any other name that reached here passed
                // GenerateCreateQuery and is a master table.
                if (tableName != "folders")
                    CreateTrigger(cmd);

                cnn.Close();
            }
            catch (Exception ex)
            {
                WriteTrace(ex.Message, LogMessageType.Error, nameof(CreateTable));
            }
        }


        /// <summary>
        /// The BEFORE INSERT trigger puts NEW.folderpath_temp into folders. Because folder is
        /// UNIQUE, INSERT OR IGNORE leaves a path that is already present with its existing pk_fid.
        /// </summary>
        private void CreateTrigger(SQLiteCommand cmd)
        {
            //insert data to folders table before inserting data to master table
            if (db == DbName.AccountDb)
                cmd.CommandText = "CREATE TRIGGER IF NOT EXISTS before_insert_account BEFORE INSERT ON accountdb_master\r\n                                                               BEGIN\r\n                                                                   INSERT OR IGNORE INTO folders (folder) VALUES (NEW.folderpath_temp);\r\n                                                               END;";
            else
                cmd.CommandText = "CREATE TRIGGER IF NOT EXISTS before_insert_repo BEFORE INSERT ON repodb_master\r\n                                                            BEGIN\r\n                                                                INSERT OR IGNORE INTO folders (folder) VALUES (NEW.folderpath_temp);\r\n                                                            END;";
            cmd.ExecuteNonQuery();
        }

        private string GenerateCreateQuery(string tableName)
        {
            var queryStr = string.Empty;

            // Only the three known names produce a statement; anything else throws. The column
            // order here is what the positional VALUES lists in InsertDataToMasterTable rely on,
            // so reordering columns means reordering those lists.
            switch (tableName)
            {
                case "folders":
                    // pk_fid is an INTEGER PRIMARY KEY, so SQLite assigns it; the UNIQUE folder
                    // column is what the OR IGNORE inserts depend on.
                    queryStr = $"CREATE TABLE IF NOT EXISTS {tableName} ( pk_fid INTEGER PRIMARY KEY, folder TEXT NOT NULL UNIQUE);";
                    break;
                case "accountdb_master":
                    // Account rows are keyed by fullpath_seekid, one row per file path;
                    // folderpath_temp holds the raw folder until fk_fid is filled in.
                    queryStr = "CREATE TABLE IF NOT EXISTS accountdb_master (fullpath_seekid TEXT NOT NULL PRIMARY KEY, filename TEXT, fk_fid INTEGER, folderpath_temp TEXT, mod_time TEXT, checksum TEXT, soft_link TEXT, repo_number TEXT, version TEXT );";
                    break;
                case "repodb_master":
                    // Repository rows are keyed by checksum, so each content checksum appears at
                    // most once, whatever its path.
                    queryStr = "CREATE TABLE IF NOT EXISTS repodb_master (checksum TEXT NOT NULL PRIMARY KEY, fullpath_seekid TEXT, filename TEXT, fk_fid INTEGER, folderpath_temp TEXT, mod_time TEXT, repo_number TEXT, soft_link TEXT, version TEXT );";
                    break;
                default:
                    throw new Exception($"'{tableName}' is not a valid table name for creation.");
            }

            return queryStr;
        }

        /// <summary>
        /// Writes all rows in one transaction through one prepared command whose parameter values
        /// are swapped per row, then resolves fk_fid before committing. If any row throws, Commit
        /// is skipped and disposing the transaction rolls the whole batch back.
        /// </summary>
        public void InsertDataToMasterTable(List<FilesInfo> rows)
        {
            // creating insert query and updating temp folderid value
            try
            {
                using var cnn = GetSQLiteConnectionObj();
                cnn.Open();
                using var cmd = new SQLiteCommand(cnn);
                // Account inserts are upserts on fullpath_seekid: an existing path gets new
                // mod_time, checksum, soft_link, repo_number and version, while filename and
                // folderpath_temp keep their old values. Repository inserts skip any checksum
                // already stored, so the first row seen for a checksum wins. fk_fid is written as
                // 0 in both cases and is fixed by UpdateServerDb.
                if (db.Equals(DbName.AccountDb))
                    cmd.CommandText = "INSERT INTO accountdb_master VALUES ($seekId, $fileName, 0, $folderPath, $modTime, $checksum, $softLink, $reponum, $ver) \r\n                                                            ON CONFLICT(fullpath_seekid) DO UPDATE SET mod_time=$modTime, checksum=$checksum, soft_link=$softLink, repo_number=$reponum, version=$ver;";
                else
                    cmd.CommandText = "INSERT OR IGNORE INTO repodb_master VALUES ($checksum, $seekId, $fileName, 0, $folderPath, $modTime, $reponum, $softLink, $ver);";

                // The out values are the very parameter objects bound to the command, so setting
                // their Value later changes what the next ExecuteNonQuery sends without rebuilding
                // the statement.
                CreateCommandParameters(cmd, out var modTime, out var reponum, out var fileName, out var folderPath, out var seekId, out var checksum, out var ver, out var softLink);

                // The transaction starts before the loop so that all inserts and the fk_fid update
                // commit together.
                using var trans = cnn.BeginTransaction();
                CheckForTaskCancellation();
                foreach (var row in rows)
                {
                    //initialize command fields with values
                    InitializeCommandParameters(modTime, reponum, fileName, folderPath, seekId, checksum, ver, softLink, row);

                    cmd.ExecuteNonQuery();
                }

                // Runs on the same command and transaction, so it sees the rows just inserted and
                // not yet committed.
                UpdateServerDb(cmd);

                trans.Commit();
                cnn.Close();
            }
            catch (Exception ex)
            {
                WriteTrace(ex.Message, LogMessageType.Error, nameof(InsertDataToMasterTable));
            }
        }

        /// <summary>
        /// Sets each row's fk_fid to the pk_fid of the folders row whose folder equals
        /// folderpath_temp, then clears folderpath_temp; only rows where it is still set are
        /// touched. Example: a row inserted with folder '/data/a' that the trigger stored as pk_fid
        /// 7 ends with fk_fid 7 and folderpath_temp NULL. A path with no folders row gets fk_fid
        /// NULL.
        /// </summary>
        private void UpdateServerDb(SQLiteCommand cmd)
        {
            if (db == DbName.AccountDb)
                cmd.CommandText = "UPDATE accountdb_master SET fk_fid = (select pk_fid from folders where folders.folder = accountdb_master.folderpath_temp), folderpath_temp = NULL WHERE folderpath_temp IS NOT NULL;";
            else
                cmd.CommandText = "UPDATE repodb_master SET fk_fid = (select pk_fid from folders where folders.folder = repodb_master.folderpath_temp), folderpath_temp = NULL WHERE folderpath_temp IS NOT NULL;";

            cmd.ExecuteNonQuery();
        }

        #region common private methods
        /// <summary>
        /// The names match the $ placeholders in both master INSERT texts, so one set serves either
        /// database.
        /// </summary>
        private void CreateCommandParameters(SQLiteCommand cmd, out SQLiteParameter modTime, out SQLiteParameter reponum, out SQLiteParameter fileName, out SQLiteParameter folderPath, out SQLiteParameter seekId, out SQLiteParameter checksum, out SQLiteParameter ver, out SQLiteParameter softLink)
        {
            modTime = cmd.CreateParameter();
            modTime.ParameterName = "$modTime";
            cmd.Parameters.Add(modTime);

            reponum = cmd.CreateParameter();
            reponum.ParameterName = "$reponum";
            cmd.Parameters.Add(reponum);

            fileName = cmd.CreateParameter();
            fileName.ParameterName = "$fileName";
            cmd.Parameters.Add(fileName);

            folderPath = cmd.CreateParameter();
            folderPath.ParameterName = "$folderPath";
            cmd.Parameters.Add(folderPath);

            seekId = cmd.CreateParameter();
            seekId.ParameterName = "$seekId";
            cmd.Parameters.Add(seekId);

            checksum = cmd.CreateParameter();
            checksum.ParameterName = "$checksum";
            cmd.Parameters.Add(checksum);

            ver = cmd.CreateParameter();
            ver.ParameterName = "$ver";
            cmd.Parameters.Add(ver);

            softLink = cmd.CreateParameter();
            softLink.ParameterName = "$softLink";
            cmd.Parameters.Add(softLink);
        }

        /// <summary>
        /// Copies one FilesInfo into the shared parameters. Every parameter is overwritten on each
        /// call, so no value carries over from the previous row.
        /// </summary>
        private void InitializeCommandParameters(SQLiteParameter modTime, SQLiteParameter reponum, SQLiteParameter fileName, SQLiteParameter folderPath, SQLiteParameter seekId, SQLiteParameter checksum, SQLiteParameter ver, SQLiteParameter softLink, FilesInfo row)
        {
            softLink.Value = row.SoftLink;
            ver.Value = row.Version;
            checksum.Value = row.Checksum;
            seekId.Value = row.PathSeekId;
            folderPath.Value = row.FolderPath;
            fileName.Value = row.FileName;
            reponum.Value = row.RepoNum;
            modTime.Value = row.ModifiedTime;
        }
        #endregion

        /// <summary>
        /// Adds each row's FolderPath to folders in one transaction, and OR IGNORE skips paths
        /// already present. A failing row is logged and the loop goes on, so one bad path does not
        /// drop the rest of the batch.
        /// </summary>
        public void InsertDataToFolderTable(List<FilesInfo> rows)
        {
            // insert folders to folders table
            try
            {
                using var cnn = GetSQLiteConnectionObj();
                cnn.Open();
                using var cmd = new SQLiteCommand(cnn);
                cmd.CommandText = "INSERT OR IGNORE INTO folders (folder) VALUES ($folder);";
                SQLiteParameter parameter = cmd.CreateParameter();
                parameter.ParameterName = "$folder";
                cmd.Parameters.Add(parameter);

                using var trans = cnn.BeginTransaction();
                CheckForTaskCancellation();
                foreach (var row in rows)
                {
                    try
                    {
                        //initialize command fields with values
                        parameter.Value = row.FolderPath;

                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        WriteTrace(ex.Message, LogMessageType.Error, "UpdateFolderIdInMasterTable");
                    }
                }

                trans.Commit();
                cnn.Close();
            }
            catch (Exception ex)
            {
                WriteTrace(ex.Message, LogMessageType.Error, "UpdateFolderIdInMasterTable");
            }
        }

        /// <summary>
        /// files and folders are placed into the SQL as given, so each must already be a
        /// comma-separated list of quoted literals such as 'a','b'; an empty string skips that
        /// delete. Both deletes share one transaction and only touch accountdb_master, whatever db
        /// is.
        /// </summary>
        public void DeleteIndexData(string files, string folders)
        {
            //brief : public function deletes the index data to corresponging constraints
            try
            {
                using var cnn = GetSQLiteConnectionObj();
                cnn.Open();
                using var cmd = new SQLiteCommand(cnn);
                using var trans = cnn.BeginTransaction();
                CheckForTaskCancellation();
                //delete files case
                DeleteIndexDataFromAccountTable(files, cmd);

                //delete folders case
                DeleteIndexDataFromAccountUsingFolderTable(folders, cmd);

                trans.Commit();
                cnn.Close();
            }
            catch (Exception ex)
            {
                WriteTrace(ex.Message, LogMessageType.Error, nameof(DeleteIndexData));
            }
        }

        /// <summary>
        /// Removes account rows whose fk_fid points at one of the listed folder paths. Rows whose
        /// fk_fid was never resolved are not matched, and the folders rows themselves stay.
        /// </summary>
        private void DeleteIndexDataFromAccountUsingFolderTable(string folders, SQLiteCommand cmd)
        {
            if (folders.Length > 0)
            {
                cmd.CommandText = $"DELETE FROM accountdb_master WHERE fk_fid IN (SELECT pk_fid FROM folders WHERE folder IN ({folders}));";
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Removes account rows whose fullpath_seekid is one of the listed values.
        /// </summary>
        private void DeleteIndexDataFromAccountTable(string files, SQLiteCommand cmd)
        {
            if (files.Length > 0)
            {
                cmd.CommandText = $"DELETE FROM accountdb_master WHERE fullpath_seekid IN ({files});";
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// For each requested checksum held by some account row with soft_link '0', returns one
        /// link target. It is the repository copy when the repository has that checksum, otherwise
        /// the account file. Checksums missing from the account table yield nothing, and a failure
        /// returns the links gathered so far.
        /// </summary>
        public List<LinkFileInfo> ClientDedupCheck(List<string> checksums)
        {
            //brief : public function to check and either upload file or return repodb entry
            List<LinkFileInfo> result = new List<LinkFileInfo>();

            try
            {
                LinkFileInfo link = new LinkFileInfo();

                using var cnn = GetSQLiteConnectionObj();
                cnn.Open();
                using var cmd = new SQLiteCommand(cnn);
                CheckForTaskCancellation();
                //attaching repodb to account db
                AttachRepoDbToAccDb(cmd);

                // Account rows join their folder and left-join the repository row and its folder
                // on checksum, so repository columns are NULL when there is no match. The inner
                // join drops account rows whose fk_fid matches no folder. GROUP BY checksum keeps
                // one row per checksum. Each checksum is single-quoted with embedded quotes
                // doubled, so a'b becomes 'a''b'.
                var query = $"Select " +
                            $"folders.folder," +
                            $"repodb.filename," +
                            $"serverdb.filename," +
                            $"repodb.version," +
                            $"serverdb.version," +
                            $"repodb.repo_number," +
                            $"serverdb.repo_number," +
                            $"repodb.fullpath_seekid," +
                            $"serverdb.fullpath_seekid," +
                            $"repodb.checksum," +
                            $"serverdb.checksum, " +
                            $"CASE WHEN repodb.checksum is NULL THEN 0 ELSE 1 END as repodb_checksum," +
                            $"folders_repodb.folder " +
                            $"from (accountdb_master serverdb inner join folders on folders.pk_fid = serverdb.fk_fid) left join (repo.repodb_master repodb inner join repo.folders folders_repodb on folders_repodb.pk_fid = repodb.fk_fid) on serverdb.checksum = repodb.checksum " +
                            $"where serverdb.soft_link='0' and serverdb.checksum in ({string.Join(",", checksums.Select(x => $"'{x?.Replace("'", "''")}'"))}) group by serverdb.checksum";
                cmd.CommandText = query;
                using var reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    var repo_folderpath = "";
                    link = new LinkFileInfo();
                    // Column 11 is the computed flag, 1 when the repository had the checksum. Odd
                    // indices 1 to 9 are repository columns, even indices 2 to 10 the matching
                    // account columns, and 12 is the repository folder. Example: folder '/repo/x'
                    // with filename 'f.bin' gives TargetFilePath '/repo/x/f.bin'.
                    if (reader[11].ToString() == "1")
                    {
                        //folder is got from folder case
                        repo_folderpath = reader[12].ToString();

                        //case : when file present in repodb directly link the repodbfile
                        link.TargetFilePath = repo_folderpath + "/" + reader[1];
                        link.Version = reader[3].ToString();
                        link.RepoNumber = reader[5].ToString();
                        link.TargetFullPathSeekdID = reader[7].ToString();
                        link.Checksum = reader[9].ToString();
                        link.IsRepoLink = reader[11].ToString();
                    }
                    else
                    {
                        //folder is got from file_path case
                        repo_folderpath = reader[0].ToString();
                        //case : when file present in account db and not in repodb link to file present in the accdb
                        link.TargetFilePath = repo_folderpath + "/" + reader[2];
                        // These are the same fields taken from the account row, and IsRepoLink
                        // carries '0' here.
                        link.Version = reader[4].ToString();
                        link.RepoNumber = reader[6].ToString();
                        link.TargetFullPathSeekdID = reader[8].ToString();
                        link.Checksum = reader[10].ToString();
                        link.IsRepoLink = reader[11].ToString();
                    }

                    result.Add(link);
                }

                cnn.Close();
            }
            catch (Exception ex)
            {
                WriteTrace(ex.Message, LogMessageType.Error, nameof(ClientDedupCheck));
            }

            return result;
        }

        /// <summary>
        /// The path goes into a single-quoted literal with embedded quotes doubled. An attachment
        /// lasts only as long as its connection, and each method opens a new connection.
        /// </summary>
        private void AttachRepoDbToAccDb(SQLiteCommand cmd)
        {
            // attaching the repository to account databse
            try
            {
                cmd.CommandText = $"ATTACH DATABASE '{RepoDbPath?.Replace("'", "''")}' as repo;";
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                WriteTrace(ex.Message, LogMessageType.Error, nameof(AttachRepoDbToAccDb));
            }
        }

        /// <summary>
        /// Returns checksum and fullpath_seekid for the given paths from the account table, and the
        /// query is only set for an account database. Any exception, including GetString meeting a
        /// NULL checksum, is logged and the rows read so far are returned.
        /// </summary>
        public List<SyncCheckDBInfo> ReadAccountDBForFullPathId(List<string> fullpathId)
        {
            List<SyncCheckDBInfo> syncData = new List<SyncCheckDBInfo>();
            try
            {
                using var cnn = GetSQLiteConnectionObj();
                cnn.Open();
                using var cmd = new SQLiteCommand(cnn);
                CheckForTaskCancellation();
                if (db == DbName.AccountDb)
                    cmd.CommandText = $"SELECT  checksum,fullpath_seekid from accountdb_master where fullpath_seekid in ({string.Join(",", fullpathId.Select(item => "'" + item?.Replace("'", "''") + "'").ToList())});";

                using var reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    syncData.Add(new SyncCheckDBInfo() { Checksum = reader.GetString(0), FullPathSeekID = reader.GetString(1) });
                }

                cnn.Close();
                return syncData;
            }
            catch (Exception ex)
            {
                WriteTrace(ex.Message, LogMessageType.Error, nameof(ReadAccountDBForFullPathId));
                return syncData;
            }
        }

        /// <summary>
        /// Drops this database's master table, which in SQLite also removes its trigger, and then
        /// folders. IF EXISTS makes repeated calls do nothing further.
        /// </summary>
        public void DropMasterTable()
        {
            try
            {
                using var cnn = GetSQLiteConnectionObj();
                cnn.Open();
                using var cmd = new SQLiteCommand(cnn);
                if (db == DbName.AccountDb)
                    cmd.CommandText = "DROP TABLE IF EXISTS accountdb_master;";
                else
                    cmd.CommandText = "DROP TABLE IF EXISTS repodb_master;";

                cmd.ExecuteNonQuery();

                //delete folders temp table
                cmd.CommandText = "DROP TABLE IF EXISTS folders;";
                cmd.ExecuteNonQuery();

                cnn.Close();
            }
            catch (Exception ex)
            {
                WriteTrace(ex.Message, LogMessageType.Error, nameof(DropMasterTable));
            }
        }

        /// <summary>
        /// Rebuilds the master table without folderpath_temp in one transaction: rename, copy, then
        /// drop. fk_fid must be resolved before this runs, since the path column is gone
        /// afterwards. CREATE TABLE AS gives a table of eight columns with no primary key or
        /// trigger, so the nine-value inserts of InsertDataToMasterTable no longer fit it.
        /// </summary>
        public void DropTempColFromMasterTable() // overwrite table with select statement from the account
        {
            // function will overwrite the folderpath_temp field, and create the table again excluding the temp col

            try
            {
                using var cnn = GetSQLiteConnectionObj();
                cnn.Open();
                using var cmd = new SQLiteCommand(cnn);
                using var trans = cnn.BeginTransaction();
                // The order matters: the rename frees the original name for the copy, and the
                // renamed table must exist until the copy has read it.
                RenameTable(cmd);
                InsertDataFromTempTable(cmd);
                DropTempTable(cmd);
                trans.Commit();
                cnn.Close();
            }
            catch (Exception ex)
            {
                WriteTrace(ex.Message, LogMessageType.Error, nameof(DropTempColFromMasterTable));
            }
        }

        /// <summary>
        /// SQLite moves the table's insert trigger along with the rename, so DropTempTable later
        /// removes that trigger too.
        /// </summary>
        private void RenameTable(SQLiteCommand cmd)
        {
            //rename table (table name will be fileTable_temp)
            if (db == DbName.AccountDb)
                cmd.CommandText = "ALTER TABLE accountdb_master RENAME TO accountdb_master_temp;";
            else
                cmd.CommandText = "ALTER TABLE repodb_master RENAME TO repodb_master_temp;";
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// The column lists leave out folderpath_temp and keep the remaining columns in their table
        /// order.
        /// </summary>
        private void InsertDataFromTempTable(SQLiteCommand cmd)
        {
            //select all the folders fields and creat table with the data in query
            if (db == DbName.AccountDb)
                cmd.CommandText = "CREATE TABLE accountdb_master AS SELECT  fullpath_seekid, filename, fk_fid, mod_time, checksum, soft_link, repo_number, version from accountdb_master_temp;";
            else
                cmd.CommandText = "CREATE TABLE repodb_master AS SELECT  checksum, fullpath_seekid, filename, fk_fid, mod_time, repo_number, soft_link, version from repodb_master_temp;";
            cmd.ExecuteNonQuery();
        }

        private void DropTempTable(SQLiteCommand cmd)
        {
            //function is to drop temp filetable
            if (db == DbName.AccountDb)
                cmd.CommandText = "DROP TABLE IF EXISTS accountdb_master_temp;";
            else
                cmd.CommandText = "DROP TABLE IF EXISTS repodb_master_temp;";
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Runs the same fk_fid resolution as UpdateServerDb as its own committed step. Rows whose
        /// folder is not yet in folders get fk_fid NULL and lose folderpath_temp, so folders must
        /// be filled first.
        /// </summary>
        public void UpdateFolderIdInMasterTable()
        {
            //update foldeid in masterdb
            try
            {
                using var cnn = GetSQLiteConnectionObj();
                cnn.Open();
                using var cmd = new SQLiteCommand(cnn);
                if (db == DbName.AccountDb)
                    cmd.CommandText = "UPDATE accountdb_master SET fk_fid = (select pk_fid from folders where folders.folder = accountdb_master.folderpath_temp), folderpath_temp = NULL WHERE folderpath_temp IS NOT NULL;";
                else
                    cmd.CommandText = "UPDATE repodb_master SET fk_fid = (select pk_fid from folders where folders.folder = repodb_master.folderpath_temp), folderpath_temp = NULL WHERE folderpath_temp IS NOT NULL;";
                using var trans = cnn.BeginTransaction();
                CheckForTaskCancellation();
                cmd.ExecuteNonQuery();

                trans.Commit();
                cnn.Close();
            }
            catch (Exception ex)
            {
                WriteTrace(ex.Message, LogMessageType.Error, nameof(UpdateFolderIdInMasterTable));
            }
        }
    }
}
