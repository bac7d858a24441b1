// Stand-in for the product's SQL backup tool id_sqlbackup.exe (not the maker's code). SQLWrapperdll
// SQLDetails hands it its task as lines, in the file IBCOMMON\SQLcmd.txt named by the one
// argument, or as the arguments themselves: method, server, [database], user, password, dump
// folder, common folder, output, error, status and trace file names, new database name, data
// folder, log folder, file number, "Recovery" or "No Recovery". It asks the server for the
// backup or restore in T-SQL (SqlClient) and leaves the error file in the common folder when
// the server refuses.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;

namespace IdSqlBackup
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            List<string> task = args.Length == 1 ? File.ReadAllLines(Native(args[0])).ToList() : args.ToList();
            while (task.Count < 17)
                task.Add(string.Empty);
            string method = task[0].Trim(), server = task[1], database = Unbracket(task[2]), folder = task[5].TrimEnd('\\', '/');
            string common = task[6];
            // The file number stands just before the recovery option (a log backup's arguments
            // carry one more empty field before them).
            int recoveryAt = task.FindIndex(5, l => l == "Recovery" || l == "No Recovery");
            string number = recoveryAt > 0 ? task[recoveryAt - 1] : string.Empty;
            bool recovery = recoveryAt > 0 && task[recoveryAt] == "Recovery";
            string target = string.IsNullOrEmpty(task[11]) ? database : Unbracket(task[11]);
            Trace(common, task[10], "method " + method + " " + server + " [" + database + "] " + folder);
            try
            {
                SqlConnectionStringBuilder connection = new SqlConnectionStringBuilder { DataSource = server };
                if (string.IsNullOrEmpty(task[3]))
                    connection.IntegratedSecurity = true;
                else
                {
                    connection.UserID = task[3];
                    connection.Password = task[4];
                }
                using (SqlConnection sql = new SqlConnection(connection.ConnectionString))
                {
                    sql.Open();
                    string dump = folder + "\\[" + database + "]" + (string.IsNullOrEmpty(number) ? string.Empty : "_" + number);
                    switch (method)
                    {
                        case "1": // full backup
                            Run(sql, "BACKUP DATABASE @db TO DISK = @disk", "@db", database, "@disk", dump + ".dmp");
                            break;
                        case "6": // differential backup
                            Run(sql, "BACKUP DATABASE @db TO DISK = @disk WITH DIFFERENTIAL", "@db", database, "@disk", dump + ".dmp");
                            break;
                        case "7": // log backup
                            Run(sql, "BACKUP LOG @db TO DISK = @disk", "@db", database, "@disk", dump + ".log");
                            break;
                        case "2": // full dump to its database
                        case "9": // full or differential dump, same database
                        case "15": // log, same database
                            Restore(sql, method == "15" ? "LOG" : "DATABASE", target, dump + (method == "15" ? ".log" : ".dmp"), recovery, null, null);
                            break;
                        case "5": // full dump to a new name and place
                        case "12": // full or differential dump, new name and place
                        case "16": // log, new name and place
                            Restore(sql, method == "16" ? "LOG" : "DATABASE", target, dump + (method == "16" ? ".log" : ".dmp"), recovery, task[12], task[13]);
                            break;
                        case "18": // end a restore chain
                            Run(sql, "RESTORE DATABASE @db WITH RECOVERY", "@db", database);
                            break;
                        default:
                            throw new ArgumentException("Unknown method " + method);
                    }
                }
                Write(common, task[9], "Success");
                Trace(common, task[10], "method " + method + " done");
                return 0;
            }
            catch (Exception ex)
            {
                Write(common, task[8], ex.Message);
                Write(common, task[9], "Failure");
                Trace(common, task[10], "method " + method + " failed: " + ex.Message);
                return 1;
            }
        }

        /// <summary>Restores a dump; with data and log folders, its files go there under the target's name.</summary>
        private static void Restore(SqlConnection sql, string kind, string target, string disk, bool recovery, string dataFolder, string logFolder)
        {
            List<string> parameters = new List<string> { "@db", target, "@disk", disk };
            string statement = "RESTORE " + kind + " @db FROM DISK = @disk WITH " + (recovery ? "RECOVERY" : "NORECOVERY");
            if (kind == "DATABASE")
                statement += ", REPLACE";
            if (kind == "DATABASE" && !string.IsNullOrEmpty(dataFolder))
            {
                using (SqlCommand files = Command(sql, "RESTORE FILELISTONLY FROM DISK = @disk", "@disk", disk))
                using (SqlDataReader reader = files.ExecuteReader())
                {
                    for (int i = 0; reader.Read(); i++)
                    {
                        bool log = Convert.ToString(reader["Type"]) == "L";
                        statement += ", MOVE @name" + i + " TO @file" + i;
                        parameters.AddRange(new[] { "@name" + i, Convert.ToString(reader["LogicalName"]),
                            "@file" + i, (log ? logFolder : dataFolder).TrimEnd('\\', '/') + "\\" + target + (log ? "_log.ldf" : ".mdf") });
                    }
                }
            }
            Run(sql, statement, parameters.ToArray());
        }

        private static void Run(SqlConnection sql, string statement, params string[] parameters)
        {
            using (SqlCommand command = Command(sql, statement, parameters))
                command.ExecuteNonQuery();
        }

        private static SqlCommand Command(SqlConnection sql, string statement, params string[] parameters)
        {
            SqlCommand command = new SqlCommand(statement, sql) { CommandTimeout = 0 };
            for (int i = 0; i + 1 < parameters.Length; i += 2)
                command.Parameters.AddWithValue(parameters[i], parameters[i + 1]);
            return command;
        }

        private static string Unbracket(string name)
        {
            name = name.Trim();
            return name.StartsWith("[") && name.EndsWith("]") ? name.Substring(1, name.Length - 2) : name;
        }

        private static void Write(string common, string file, string text)
        {
            if (!string.IsNullOrEmpty(file))
                File.WriteAllText(Native(common + "\\" + file), text);
        }

        private static void Trace(string common, string file, string text)
        {
            if (!string.IsNullOrEmpty(file))
                File.AppendAllText(Native(common + "\\" + file), DateTime.Now + " " + text + Environment.NewLine);
        }

        private static string Native(string path)
        {
            return Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', '/');
        }
    }
}
