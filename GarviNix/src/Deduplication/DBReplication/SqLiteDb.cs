/*
 * Builds a SQLite connection string for one of two database files, chosen by the DbName passed in,
 * and hands out connections that use write-ahead-log journaling. The constructor stores the token
 * and database choice, then builds the string. If no user name can be found, the string stays
 * empty and GetSQLiteConnectionObj throws.
 */
using System;
using System.Threading;
using System.Data.SQLite;

namespace GarviNix.Deduplication.DBReplication
{
    public class SqLiteDb : DedupBaseClass
    {
        private SQLiteConnectionStringBuilder _connectionStringBuilder;
		private string _connString = string.Empty;
        protected DbName db;
        protected CancellationToken token;


        public SqLiteDb(DbName db, CancellationToken token = default(CancellationToken))
        {
            this.token = token;
            this.db = db;
            InitializeConnectionStr();
        }

        private void InitializeConnectionStr()
        {
            // The user info is loaded only when the user name is missing; if it is still empty
            // afterwards, the builder is left null.
            if (String.IsNullOrEmpty(UserName))
            {
                InitializeUserInfo();

                if (String.IsNullOrEmpty(UserName))
                {
                    WriteTrace("Username is empty.", LogMessageType.Error, "SqLiteDbManager");
                    return;
                }
            }

            // Every DbName other than AccountDb selects RepoDbPath.
            if (db.Equals(DbName.AccountDb))
            {
                _connString = "Data Source=" + AccDbPath;
            }
            else
            {
                _connString = "Data Source=" + RepoDbPath;
            }

            this._connectionStringBuilder = new SQLiteConnectionStringBuilder();
            this._connectionStringBuilder.ConnectionString = _connString;
            this._connectionStringBuilder.JournalMode = SQLiteJournalModeEnum.Wal;
        }

        public SQLiteConnection GetSQLiteConnectionObj()
        {
            if (String.IsNullOrEmpty(_connString))
            {
                throw new Exception("Connection string is empty. Cannot execute query.");
            }

            // Each call returns a new, unopened connection, which the caller must open and
            // dispose.
            return new SQLiteConnection(this._connectionStringBuilder.ToString());
        }

        public void CheckForTaskCancellation()
        {
            // The default token is never cancelled, so this is a no-op when none was given;
            // otherwise it throws OperationCanceledException.
            if (token.IsCancellationRequested)
            {
                token.ThrowIfCancellationRequested();
            }
        }

    }
}
