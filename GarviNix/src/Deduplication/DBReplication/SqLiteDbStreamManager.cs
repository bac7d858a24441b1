/*
 * Streams file records into a SQLite database, either the account or the repository variant chosen
 * by the DbName passed in. It does this over one connection, one reused command and one
 * long-running transaction. The constructor opens the connection and starts the transaction;
 * CreateTables builds the folders table and the matching master table with its trigger.
 * InitializeInsertQuery prepares the insert, Insert binds and runs it per row, Update swaps
 * temporary folder paths for folder ids, Commit flushes the batch and Dispose commits and releases
 * everything. Because all methods share _command, Insert works only after InitializeInsertQuery
 * and until another method rewrites its CommandText.
 */
using System;
using System.Data.SQLite;

namespace GarviNix.Deduplication.DBReplication
{
    public class SqLiteDbStreamManager : SqLiteDb, IDisposable
    {
        /// <summary>
        /// These three live as long as the object; every method reuses this one command by swapping
        /// its CommandText.
        /// </summary>
        private SQLiteConnection _connection;
        private SQLiteCommand _command;
        private SQLiteTransaction _transaction;

        /// <summary>
        /// Parameter handles created once by CreateCommandParameters and refilled for each row;
        /// they stay null until InitializeInsertQuery runs.
        /// </summary>
        private SQLiteParameter _modTime;
        private SQLiteParameter _reponum;
        private SQLiteParameter _fileName;
        private SQLiteParameter _folderPath;
        private SQLiteParameter _seekId;
        private SQLiteParameter _checksum;
        private SQLiteParameter _ver;
        private SQLiteParameter _softLink;

        public SqLiteDbStreamManager(DbName db, System.Threading.CancellationToken token = default(System.Threading.CancellationToken)) : base(db, token)
        {
            Initialize();
        }
        public void Dispose()
        {
            try
            {
                // Flushes pending inserts; if the commit throws, the finally block still releases
                // the transaction, command and connection, and the exception reaches the caller.
                Commit();
            }
            finally
            {
                // This is the empty transaction Commit just opened, or whichever was current if
                // Commit threw.
                _transaction?.Dispose();
                _command?.Dispose();
                _connection?.Dispose();
            }
        }
        private void Initialize()
        {
            try
            {
                // Any failure here is traced and passed to the caller.
                _connection = GetSQLiteConnectionObj();
                _connection.Open();
                _command = new SQLiteCommand(_connection);
                // Everything written afterwards runs inside this transaction until Commit replaces
                // it.
                _transaction = _connection.BeginTransaction();
            }
            catch (Exception ex)
            {
                WriteTrace(ex.Message, LogMessageType.Error, nameof(Initialize));
                throw;
            }
        }
        public void CreateTables()
        {
            CheckForTaskCancellation();
            CreateTable("folders");

            // Only the master table matching this database is created; its trigger writes into the
            // folders table made just above.
            if (db.Equals(DbName.AccountDb))
                CreateTable("accountdb_master");
            else CreateTable("repodb_master");
        }
        private void CreateTable(string tableName)
        {
            try
            {
                string query = GenerateCreateQuery(tableName);
                _command.CommandText = query;
                _command.ExecuteNonQuery();

                // Only the master tables get the trigger that fills folders.
                if (tableName != "folders")
                    CreateTrigger();
            }
            catch (Exception ex)
            {
                // Errors, including the unknown-name exception from GenerateCreateQuery, are
                // traced and swallowed, so CreateTables does not report a table that failed.
                WriteTrace(ex.Message, LogMessageType.Error, nameof(CreateTable));
            }
        }
        private void CreateTrigger()
        {
            // The trigger copies each new row's folderpath_temp into folders; with OR IGNORE and
            // the UNIQUE folder column, two files in the same folder share one folders row and its
            // pk_fid.
            if (db == DbName.AccountDb)
                _command.CommandText = @"CREATE TRIGGER IF NOT EXISTS before_insert_account BEFORE INSERT ON accountdb_master
                                                               BEGIN
                                                                   INSERT OR IGNORE INTO folders (folder) VALUES (NEW.folderpath_temp);
                                                               END;";
            else _command.CommandText = @"CREATE TRIGGER IF NOT EXISTS before_insert_repo BEFORE INSERT ON repodb_master
                                                            BEGIN
                                                                INSERT OR IGNORE INTO folders (folder) VALUES (NEW.folderpath_temp);
                                                            END;";

            _command.ExecuteNonQuery();
        }
        private string GenerateCreateQuery(string tableName)
        {
            string query = string.Empty;

            switch (tableName)
            {
                case "folders":
                    query = @"CREATE TABLE IF NOT EXISTS folders ( pk_fid INTEGER PRIMARY KEY, folder TEXT NOT NULL UNIQUE);";
                    break;
                // The insert statements give no column names, so their VALUES order depends on the
                // column order written here.
                case "accountdb_master":
                    query = @"CREATE TABLE IF NOT EXISTS accountdb_master (fullpath_seekid TEXT NOT NULL PRIMARY KEY, filename TEXT, fk_fid INTEGER, folderpath_temp TEXT, mod_time TEXT, checksum TEXT, soft_link TEXT, repo_number TEXT, version TEXT );";
                    break;
                case "repodb_master":
                    query = @"CREATE TABLE IF NOT EXISTS repodb_master (checksum TEXT NOT NULL PRIMARY KEY, fullpath_seekid TEXT, filename TEXT, fk_fid INTEGER, folderpath_temp TEXT, mod_time TEXT, repo_number TEXT, soft_link TEXT, version TEXT );";
                    break;
                default:
                    throw new Exception($"'{tableName}' is not a valid table name for creation.");
            }
            return query;
        }
        public void InitializeInsertQuery()
        {
            // Account rows are keyed by fullpath_seekid: inserting the same key again updates
            // time, checksum, link, repo number and version, but leaves filename and folder
            // columns as first written. Repository rows are keyed by checksum with OR IGNORE, so
            // the first row for a checksum stays and later ones are dropped. fk_fid starts at 0
            // until Update resolves it.
            if (db.Equals(DbName.AccountDb))
                _command.CommandText = @"INSERT INTO accountdb_master VALUES ($seekId, $fileName, 0, $folderPath, $modTime, $checksum, $softLink, $reponum, $ver) 
                                                            ON CONFLICT(fullpath_seekid) DO UPDATE SET mod_time=$modTime, checksum=$checksum, soft_link=$softLink, repo_number=$reponum, version=$ver;";
            else
                _command.CommandText = @"INSERT OR IGNORE INTO repodb_master VALUES ($checksum, $seekId, $fileName, 0, $folderPath, $modTime, $reponum, $softLink, $ver);";
            // Parameters are bound by name, so one $modTime parameter serves both the VALUES list
            // and the DO UPDATE clause of the account upsert.
            CreateCommandParameters();
        }
        private void CreateCommandParameters()
        {
            _modTime = _command.CreateParameter();
            _modTime.ParameterName = "$modTime";
            _command.Parameters.Add(_modTime);
            _reponum = _command.CreateParameter();
            _reponum.ParameterName = "$reponum";
            _command.Parameters.Add(_reponum);
            _fileName = _command.CreateParameter();
            _fileName.ParameterName = "$fileName";
            _command.Parameters.Add(_fileName);
            _folderPath = _command.CreateParameter();
            _folderPath.ParameterName = "$folderPath";
            _command.Parameters.Add(_folderPath);
            _seekId = _command.CreateParameter();
            _seekId.ParameterName = "$seekId";
            _command.Parameters.Add(_seekId);
            _checksum = _command.CreateParameter();
            _checksum.ParameterName = "$checksum";
            _command.Parameters.Add(_checksum);
            _ver = _command.CreateParameter();
            _ver.ParameterName = "$ver";
            _command.Parameters.Add(_ver);
            _softLink = _command.CreateParameter();
            _softLink.ParameterName = "$softLink";
            _command.Parameters.Add(_softLink);
        }
        public void Insert(FilesInfo row)
        {
            try
            {
                // Rows without a PathSeekId are skipped without a trace.
                if (row == null) return;
                if (row.PathSeekId == null) return;
                // Checked per row so a long stream stops soon after the token is cancelled.
                CheckForTaskCancellation();
                InitializeCommandParameters(row);
                _command.ExecuteNonQuery();
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown so the caller stops; any other failure, such as a
                // constraint error, is traced and only that row is lost.
                throw;
            }
            catch (Exception ex)
            {
                WriteTrace(ex.Message, LogMessageType.Error, nameof(Insert));
            }
        }
        private void InitializeCommandParameters(FilesInfo row)
        {
            // Every parameter is set for each row, so no value carries over from the previous row.
            _softLink.Value = row.SoftLink;
            _ver.Value = row.Version;
            _checksum.Value = row.Checksum;
            _seekId.Value = row.PathSeekId;
            _folderPath.Value = row.FolderPath;
            _fileName.Value = row.FileName;
            _reponum.Value = row.RepoNum;
            _modTime.Value = row.ModifiedTime;
        }
        public void Update()
        {
            try
            {
                // Meant to run after the inserts: each row still holding a folderpath_temp gets
                // fk_fid from the folders row with that path, then the path is cleared, so
                // resolved rows are skipped next time. For example, a row with folderpath_temp
                // '/a' and a folders row (7, '/a') ends with fk_fid 7 and folderpath_temp NULL.
                // This replaces the insert text, so InitializeInsertQuery is needed again before
                // more inserts.
                if (db == DbName.AccountDb)
                    _command.CommandText = "UPDATE accountdb_master SET fk_fid = (select pk_fid from folders where folders.folder = accountdb_master.folderpath_temp), folderpath_temp = NULL WHERE folderpath_temp IS NOT NULL;";
                else
                    _command.CommandText = "UPDATE repodb_master SET fk_fid = (select pk_fid from folders where folders.folder = repodb_master.folderpath_temp), folderpath_temp = NULL WHERE folderpath_temp IS NOT NULL;";
                _command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                WriteTrace(ex.Message, LogMessageType.Error, nameof(Update));
            }
        }
        public void DropMasterTable()
        {
            try
            {
                if (db == DbName.AccountDb)
                    _command.CommandText = "DROP TABLE IF EXISTS accountdb_master;";
                else
                    _command.CommandText = "DROP TABLE IF EXISTS repodb_master;";
                // The master table is dropped before folders; IF EXISTS lets this run on a
                // database that lacks either table.
                _command.ExecuteNonQuery();

                _command.CommandText = "DROP TABLE IF EXISTS folders;";
                _command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                WriteTrace(ex.Message, LogMessageType.Error, nameof(DropMasterTable));
            }
        }
        public void Commit()
        {
            try
            {
                // Commits the current batch and opens the next one at once, so later inserts
                // always run inside a transaction. A failure is traced and passed to the caller.
                _transaction.Commit();
                _transaction = _connection.BeginTransaction();
            }
            catch (Exception ex)
            {
                WriteTrace(ex.Message, LogMessageType.Error, nameof(Commit));
                throw;
            }
        }
    }
}
