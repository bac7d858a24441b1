// Stand-in for a SQL Server instance (not Microsoft's code): the instance is a folder of this
// machine. logins.txt holds its SQL logins (user=password lines); each subfolder holding a
// database.txt is a database: recovery_model, state, the logical names and files of its data and
// log (key=value lines; the files default to <name>.mdf and <name>_log.ldf in that folder), and
// history.txt its backup history as msdb keeps it (type|finish|disk lines, D full, I
// differential, L log). The statements the product's code and its backup tool send are carried
// out on these files: the database lists it reads, BACKUP DATABASE/LOG to a dump file, RESTORE
// HEADERONLY/FILELISTONLY/DATABASE/LOG from one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    /// <summary>A statement's outcome: a result set (Columns, Rows) or a count of rows.</summary>
    public class Result
    {
        /// <summary>Column names; each name's type is 'S' text, 'I' bigint or 'D' datetime.</summary>
        public List<KeyValuePair<string, char>> Columns = new List<KeyValuePair<string, char>>();
        public List<object[]> Rows = new List<object[]>();
        public int RowsAffected;

        public Result Column(string name, char type)
        {
            Columns.Add(new KeyValuePair<string, char>(name, type));
            return this;
        }
    }

    /// <summary>A SQL Server error (number, severity class and text).</summary>
    public class SqlServerError : Exception
    {
        public readonly int Number;
        public readonly byte Class;

        public SqlServerError(int number, byte errorClass, string message) : base(message)
        {
            Number = number;
            Class = errorClass;
        }
    }

    public class Instance
    {
        private static readonly object Lock = new object();
        private readonly string folder;

        public Instance(string folder)
        {
            this.folder = folder;
        }

        public bool CheckLogin(string user, string password)
        {
            string logins = Path.Combine(folder, "logins.txt");
            string stored;
            return File.Exists(logins) && ReadPairs(logins).TryGetValue(user ?? string.Empty, out stored) && stored == password;
        }

        public Result Execute(string sql, Dictionary<string, string> parameters)
        {
            lock (Lock)
            {
                List<string> tokens = Regex.Matches(sql, @"\[[^\]]*\]|'(?:[^']|'')*'|@\w+|[A-Za-z_][\w.]*|\d+|\S").Cast<Match>().Select(m => m.Value).ToList();
                string first = tokens.Count > 0 ? tokens[0].ToUpperInvariant() : string.Empty;
                if (first == "SELECT")
                    return Select(sql);
                if (first == "BACKUP" && tokens.Count >= 6)
                    return Backup(tokens, parameters);
                if (first == "RESTORE" && tokens.Count >= 2)
                    return Restore(tokens, parameters);
                throw new SqlServerError(102, 15, "Incorrect syntax near '" + (tokens.Count > 0 ? tokens[0] : sql) + "' (the stand-in carries out no such statement).");
            }
        }

        #region SELECT

        private Result Select(string sql)
        {
            List<Database> databases = Databases();
            if (sql.IndexOf("msdb.dbo.backupset", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // Last full, differential and log backup of each database.
                Result result = new Result().Column("name", 'S').Column("recovery_model_desc", 'S').Column("state_desc", 'S')
                    .Column("Last Full Backup", 'D').Column("Last Differential Backup", 'D').Column("Last log Backup", 'D');
                foreach (Database db in databases)
                    result.Rows.Add(new object[] { db.Name, db["recovery_model"], db["state"], db.LastBackup('D'), db.LastBackup('I'), db.LastBackup('L') });
                return result;
            }
            if (sql.IndexOf("sys.master_files", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // Each database with its files' size in 8 KB pages, times the factor the query names.
                Match factor = Regex.Match(sql, @"\)\s*\*\s*(\d+)");
                long multiplier = factor.Success ? long.Parse(factor.Groups[1].Value) : 1;
                Result result = new Result().Column("name", 'S').Column("size", 'I');
                foreach (Database db in databases.Where(d => !d.Name.Equals("tempdb", StringComparison.OrdinalIgnoreCase)))
                    result.Rows.Add(new object[] { db.Name, db.Pages() * multiplier });
                return result;
            }
            Match model = Regex.Match(sql, @"recovery_model_desc\s*=\s*'(\w+)'", RegexOptions.IgnoreCase);
            if (sql.IndexOf("sys.databases", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                Result result = new Result().Column("name", 'S');
                foreach (Database db in databases.Where(d => !model.Success || d["recovery_model"].Equals(model.Groups[1].Value, StringComparison.OrdinalIgnoreCase)))
                    result.Rows.Add(new object[] { db.Name });
                return result;
            }
            throw new SqlServerError(208, 16, "Invalid object name (the stand-in answers queries of sys.databases, sys.master_files and msdb.dbo.backupset).");
        }

        #endregion

        #region BACKUP

        private Result Backup(List<string> tokens, Dictionary<string, string> parameters)
        {
            // BACKUP DATABASE|LOG <db> TO DISK = <file> [WITH DIFFERENTIAL]
            bool log = tokens[1].Equals("LOG", StringComparison.OrdinalIgnoreCase);
            Database db = Find(Value(tokens[2], parameters), true);
            string disk = Value(tokens[Index(tokens, "=", 3) + 1], parameters);
            bool differential = Options(tokens, parameters).ContainsKey("DIFFERENTIAL");
            char type = log ? 'L' : differential ? 'I' : 'D';
            if (!db["state"].Equals("ONLINE", StringComparison.OrdinalIgnoreCase))
                throw new SqlServerError(945, 14, "Database '" + db.Name + "' cannot be opened: it is " + db["state"] + ".");
            if (log && db["recovery_model"].Equals("SIMPLE", StringComparison.OrdinalIgnoreCase))
                throw new SqlServerError(4208, 16, "The statement BACKUP LOG is not allowed while the recovery model is SIMPLE. Use BACKUP DATABASE or change the recovery model using ALTER DATABASE.");
            if (type != 'D' && db.LastBackup('D') == null)
                throw new SqlServerError(log ? 4214 : 3035, 16, "Cannot perform a " + (log ? "log" : "differential") + " backup for database \"" + db.Name + "\", because a current database backup does not exist.");
            DateTime finish = DateTime.Now;
            using (BinaryWriter writer = new BinaryWriter(File.Create(Native(disk))))
            {
                writer.Write("SQL Server stand-in backup");
                writer.Write(db.Name);
                writer.Write(type);
                writer.Write(finish.Ticks);
                writer.Write(db["recovery_model"]);
                foreach (string kind in new[] { "data", "log" })
                {
                    writer.Write(db[kind + "_name"]);
                    writer.Write(db.File(kind));
                    byte[] content = File.Exists(db.File(kind)) ? File.ReadAllBytes(db.File(kind)) : new byte[0];
                    writer.Write(content.Length);
                    writer.Write(content);
                }
            }
            File.AppendAllText(Path.Combine(db.Folder, "history.txt"), type + "|" + finish.ToString("o", CultureInfo.InvariantCulture) + "|" + disk + Environment.NewLine);
            return new Result();
        }

        #endregion

        #region RESTORE

        private Result Restore(List<string> tokens, Dictionary<string, string> parameters)
        {
            string what = tokens[1].ToUpperInvariant();
            if (what == "HEADERONLY" || what == "FILELISTONLY")
            {
                Dump dump = Dump.Read(Native(Value(tokens[Index(tokens, "=", 2) + 1], parameters)));
                if (what == "HEADERONLY")
                {
                    Result header = new Result().Column("DatabaseName", 'S').Column("BackupType", 'I').Column("BackupFinishDate", 'D').Column("RecoveryModel", 'S');
                    header.Rows.Add(new object[] { dump.Database, (long)(dump.Type == 'D' ? 1 : dump.Type == 'I' ? 5 : 2), dump.Finish, dump.RecoveryModel });
                    return header;
                }
                Result files = new Result().Column("LogicalName", 'S').Column("PhysicalName", 'S').Column("Type", 'S').Column("Size", 'I');
                // The files are named as on the server's Windows: '\' between folders.
                files.Rows.Add(new object[] { dump.Names[0], dump.Files[0].Replace('/', '\\'), "D", (long)dump.Contents[0].Length });
                files.Rows.Add(new object[] { dump.Names[1], dump.Files[1].Replace('/', '\\'), "L", (long)dump.Contents[1].Length });
                return files;
            }
            // RESTORE DATABASE|LOG <db> [FROM DISK = <file>] [WITH REPLACE, RECOVERY|NORECOVERY, MOVE <name> TO <file> ...]
            string name = Value(tokens[2], parameters);
            Dictionary<string, string> options = Options(tokens, parameters);
            bool recovery = !options.ContainsKey("NORECOVERY");
            int from = Index(tokens, "FROM", 3);
            Database db = Find(name, false);
            if (from < 0)
            {
                if (db == null || !db["state"].Equals("RESTORING", StringComparison.OrdinalIgnoreCase))
                    throw new SqlServerError(3148, 16, "RESTORE WITH RECOVERY needs database '" + name + "' in the restoring state.");
                db["state"] = "ONLINE";
                db.Save();
                return new Result();
            }
            Dump backup = Dump.Read(Native(Value(tokens[Index(tokens, "=", from) + 1], parameters)));
            if (backup.Type != 'D')
            {
                if (db == null || !db["state"].Equals("RESTORING", StringComparison.OrdinalIgnoreCase))
                    throw new SqlServerError(3117, 16, "The log or differential backup cannot be restored because no files are ready to rollforward.");
            }
            else
            {
                if (db == null)
                {
                    db = new Database(Path.Combine(folder, name), name);
                    db["data_name"] = backup.Names[0];
                    db["log_name"] = backup.Names[1];
                }
                for (int i = 0; i < 2; i++)
                {
                    string kind = i == 0 ? "data" : "log";
                    string target;
                    if (!options.TryGetValue("MOVE " + backup.Names[i].ToUpperInvariant(), out target))
                        target = db.Has(kind + "_file") ? db[kind + "_file"] : backup.Files[i];
                    Database owner = Databases().FirstOrDefault(d => d.Name != db.Name && d.File(kind).Equals(Native(target)));
                    if (owner != null)
                        throw new SqlServerError(1834, 16, "The file '" + target + "' cannot be overwritten. It is being used by database '" + owner.Name + "'.");
                    db[kind + "_file"] = target;
                    db[kind + "_name"] = backup.Names[i];
                }
                db["recovery_model"] = backup.RecoveryModel;
            }
            for (int i = 0; i < 2; i++)
            {
                string file = db.File(i == 0 ? "data" : "log");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, backup.Contents[i]);
            }
            db["state"] = recovery ? "ONLINE" : "RESTORING";
            db.Save();
            return new Result();
        }

        #endregion

        #region Statement parts

        /// <summary>A name or value: @parameter, 'text', [name] or a bare word.</summary>
        private static string Value(string token, Dictionary<string, string> parameters)
        {
            if (token.StartsWith("@"))
            {
                string value;
                if (!parameters.TryGetValue(token, out value))
                    throw new SqlServerError(137, 15, "Must declare the scalar variable \"" + token + "\".");
                return value;
            }
            if (token.StartsWith("'"))
                return token.Substring(1, token.Length - 2).Replace("''", "'");
            if (token.StartsWith("["))
                return token.Substring(1, token.Length - 2);
            return token;
        }

        private static int Index(List<string> tokens, string word, int start)
        {
            for (int i = start; i < tokens.Count; i++)
                if (tokens[i].Equals(word, StringComparison.OrdinalIgnoreCase))
                    return i;
            return -1;
        }

        /// <summary>The WITH options: each keyword, and "MOVE &lt;logical name&gt;" with its file.</summary>
        private static Dictionary<string, string> Options(List<string> tokens, Dictionary<string, string> parameters)
        {
            Dictionary<string, string> options = new Dictionary<string, string>();
            int with = Index(tokens, "WITH", 0);
            for (int i = with + 1; with >= 0 && i < tokens.Count; i++)
            {
                string word = tokens[i].ToUpperInvariant();
                if (word == "," || word == ";")
                    continue;
                if (word == "MOVE" && i + 3 < tokens.Count)
                {
                    options["MOVE " + Value(tokens[i + 1], parameters).ToUpperInvariant()] = Value(tokens[i + 3], parameters);
                    i += 3;
                }
                else if (i + 2 < tokens.Count && tokens[i + 1] == "=")
                {
                    options[word] = Value(tokens[i + 2], parameters);
                    i += 2;
                }
                else
                    options[word] = string.Empty;
            }
            return options;
        }

        private List<Database> Databases()
        {
            return Directory.GetDirectories(folder).Where(d => File.Exists(Path.Combine(d, "database.txt")))
                .Select(d => new Database(d, Path.GetFileName(d))).OrderBy(d => d.Name, StringComparer.OrdinalIgnoreCase).ToList();
        }

        private Database Find(string name, bool required)
        {
            Database db = Databases().FirstOrDefault(d => d.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (db == null && required)
                throw new SqlServerError(911, 16, "Database '" + name + "' does not exist. Make sure that the name is entered correctly.");
            return db;
        }

        /// <summary>Paths come in the client's Windows form; off Windows '\' separates folders too.</summary>
        public static string Native(string path)
        {
            return Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', '/');
        }

        internal static Dictionary<string, string> ReadPairs(string file)
        {
            Dictionary<string, string> pairs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in File.ReadAllLines(file))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                    pairs[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return pairs;
        }

        #endregion
    }

    /// <summary>One database: its database.txt settings, files and backup history.</summary>
    internal class Database
    {
        public readonly string Folder, Name;
        private readonly Dictionary<string, string> settings;

        public Database(string folder, string name)
        {
            Folder = folder;
            Name = name;
            string file = Path.Combine(folder, "database.txt");
            settings = System.IO.File.Exists(file) ? Instance.ReadPairs(file) : new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var pair in new Dictionary<string, string> { { "recovery_model", "FULL" }, { "state", "ONLINE" }, { "data_name", name }, { "log_name", name + "_log" } })
                if (!settings.ContainsKey(pair.Key))
                    settings[pair.Key] = pair.Value;
        }

        public string this[string key]
        {
            get { return settings.ContainsKey(key) ? settings[key] : string.Empty; }
            set { settings[key] = value; }
        }

        public bool Has(string key)
        {
            return !string.IsNullOrEmpty(this[key]);
        }

        /// <summary>The data or log file ("data"/"log").</summary>
        public string File(string kind)
        {
            if (Has(kind + "_file"))
                return Instance.Native(this[kind + "_file"]);
            return Path.Combine(Folder, kind == "data" ? Name + ".mdf" : Name + "_log.ldf");
        }

        public long Pages()
        {
            return new[] { "data", "log" }.Sum(kind => System.IO.File.Exists(File(kind)) ? (new FileInfo(File(kind)).Length + 8191) / 8192 : 0);
        }

        public object LastBackup(char type)
        {
            string history = Path.Combine(Folder, "history.txt");
            if (!System.IO.File.Exists(history))
                return null;
            DateTime[] times = System.IO.File.ReadAllLines(history).Select(l => l.Split('|')).Where(f => f.Length >= 2 && f[0] == type.ToString())
                .Select(f => DateTime.Parse(f[1], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)).ToArray();
            return times.Length == 0 ? null : times.Max();
        }

        public void Save()
        {
            Directory.CreateDirectory(Folder);
            System.IO.File.WriteAllLines(Path.Combine(Folder, "database.txt"), settings.Select(p => p.Key + "=" + p.Value).ToArray(), Encoding.UTF8);
        }
    }

    /// <summary>A backup file the stand-in wrote: the database, its kind, and both files' content.</summary>
    internal class Dump
    {
        public string Database, RecoveryModel;
        public char Type;
        public DateTime Finish;
        public string[] Names = new string[2], Files = new string[2];
        public byte[][] Contents = new byte[2][];

        public static Dump Read(string file)
        {
            if (!System.IO.File.Exists(file))
                throw new SqlServerError(3201, 16, "Cannot open backup device '" + file + "'. Operating system error 2(The system cannot find the file specified.).");
            using (BinaryReader reader = new BinaryReader(System.IO.File.OpenRead(file)))
            {
                if (reader.BaseStream.Length < 4 || reader.ReadString() != "SQL Server stand-in backup")
                    throw new SqlServerError(3241, 16, "The media family on device '" + file + "' is incorrectly formed.");
                Dump dump = new Dump { Database = reader.ReadString(), Type = reader.ReadChar(), Finish = new DateTime(reader.ReadInt64()), RecoveryModel = reader.ReadString() };
                for (int i = 0; i < 2; i++)
                {
                    dump.Names[i] = reader.ReadString();
                    dump.Files[i] = reader.ReadString();
                    dump.Contents[i] = reader.ReadBytes(reader.ReadInt32());
                }
                return dump;
            }
        }
    }
}
