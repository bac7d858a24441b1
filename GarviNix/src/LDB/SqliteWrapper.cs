using System;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace SqliteWrapper
{
    /// <summary>
    /// Outcome of one database call. Data holds a DataTable for queries and the number of rows
    /// changed (int) for non-queries.
    /// </summary>
    public class DBResult
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public object Data { get; set; }

        public DBResult()
        {
            Message = string.Empty;
        }

        internal static DBResult Failure(Exception ex)
        {
            return new DBResult { IsSuccess = false, Message = ex.Message };
        }
    }

    /// <summary>
    /// A statement prepared on an open database, with positional '?' parameters numbered from 1.
    /// A parameter that is not bound is NULL; a bind beyond the statement's parameters is ignored.
    /// </summary>
    public abstract class DBStatement
    {
        private readonly object[] _values;
        internal SQLiteCommand Command { get; private set; }

        protected DBStatement(SQLiteConnection connection, string sql)
        {
            Command = connection.CreateCommand();
            Command.CommandText = sql;
            _values = new object[CountParameters(sql)];
        }

        public void BindParameter(int index, object value, Type type)
        {
            if (index < 1 || index > _values.Length)
                return;
            if (value != null && type != null && value is IConvertible && value.GetType() != type)
                value = Convert.ChangeType(value, type);
            _values[index - 1] = value;
        }

        /// <summary>
        /// Clears the bindings so the statement can be bound again.
        /// </summary>
        public void Reset()
        {
            Array.Clear(_values, 0, _values.Length);
        }

        public void Finalize()
        {
            if (Command != null)
            {
                Command.Dispose();
                Command = null;
            }
        }

        internal SQLiteCommand Bind()
        {
            Command.Parameters.Clear();
            foreach (object value in _values)
                Command.Parameters.Add(new SQLiteParameter { Value = value ?? DBNull.Value });
            return Command;
        }

        private static int CountParameters(string sql)
        {
            int count = 0;
            char quote = '\0';
            foreach (char c in sql)
            {
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                }
                else if (c == '\'' || c == '"')
                    quote = c;
                else if (c == '?')
                    count++;
            }
            return count;
        }
    }

    public class DBCommand : DBStatement
    {
        internal DBCommand(SQLiteConnection connection, string sql) : base(connection, sql) { }
    }

    public class DBQuery : DBStatement
    {
        internal DBQuery(SQLiteConnection connection, string sql) : base(connection, sql) { }
    }

    /// <summary>
    /// One open SQLite database file. Transactions are plain SQL sent through ExecuteDML.
    /// </summary>
    public class DBInterface
    {
        private SQLiteConnection _connection;

        public DBResult OpenDataBase(string path)
        {
            try
            {
                CloseDatabase();
                // The callers build Windows paths; the native library opens the file itself.
                path = path.Replace('\\', Path.DirectorySeparatorChar);
                string folder = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);
                _connection = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = path, FailIfMissing = false }.ToString());
                _connection.Open();
                return new DBResult { IsSuccess = true };
            }
            catch (Exception ex)
            {
                _connection = null;
                return DBResult.Failure(ex);
            }
        }

        public DBResult CloseDatabase()
        {
            if (_connection != null)
            {
                _connection.Dispose();
                _connection = null;
            }
            return new DBResult { IsSuccess = true };
        }

        /// <summary>
        /// Prepares sql as a DBQuery when isQuery is true, else as a DBCommand.
        /// </summary>
        public DBStatement GetDBStatement(string sql, bool isQuery)
        {
            if (_connection == null)
                throw new InvalidOperationException("Database is not open");
            if (isQuery)
                return new DBQuery(_connection, sql);
            return new DBCommand(_connection, sql);
        }

        public DBResult ExecuteDML(string sql)
        {
            try
            {
                using (SQLiteCommand cmd = NewCommand(sql))
                    return new DBResult { IsSuccess = true, Data = cmd.ExecuteNonQuery() };
            }
            catch (Exception ex)
            {
                return DBResult.Failure(ex);
            }
        }

        public DBResult ExecuteNonQuery(DBStatement statement)
        {
            try
            {
                return new DBResult { IsSuccess = true, Data = statement.Bind().ExecuteNonQuery() };
            }
            catch (Exception ex)
            {
                return DBResult.Failure(ex);
            }
        }

        public DBResult ExecuteQuery(string sql)
        {
            try
            {
                using (SQLiteCommand cmd = NewCommand(sql))
                    return Read(cmd);
            }
            catch (Exception ex)
            {
                return DBResult.Failure(ex);
            }
        }

        public DBResult ExecuteQuery(DBStatement statement)
        {
            try
            {
                return Read(statement.Bind());
            }
            catch (Exception ex)
            {
                return DBResult.Failure(ex);
            }
        }

        private SQLiteCommand NewCommand(string sql)
        {
            if (_connection == null)
                throw new InvalidOperationException("Database is not open");
            SQLiteCommand cmd = _connection.CreateCommand();
            cmd.CommandText = sql;
            return cmd;
        }

        private static DBResult Read(SQLiteCommand cmd)
        {
            DataTable table = new DataTable();
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    string name = reader.GetName(i);
                    table.Columns.Add(table.Columns.Contains(name) ? name + "_" + i : name, typeof(object));
                }
                object[] row = new object[reader.FieldCount];
                while (reader.Read())
                {
                    for (int i = 0; i < row.Length; i++)
                        row[i] = reader.GetValue(i);
                    table.Rows.Add(row);
                }
            }
            return new DBResult { IsSuccess = true, Data = table };
        }
    }
}
