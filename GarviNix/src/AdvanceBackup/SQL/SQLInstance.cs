/*
 * Talks to SQL Server through ADO.NET for the SQL backup feature and returns most results through
 * files: database lists and dump contents go to OutputLog, failures to ErrorLog and trace lines to
 * TraceFile, all resolved against AppPath by PathOf. Callers set ServerName, Username, Password
 * and the three file names before calling an instance method. GetConnectionString uses a SQL login
 * when Username is set and Windows integrated security otherwise. The restore serializes its
 * inputs and per-file statuses into the common folder and reports each step over TCPIP as an item
 * string, and the static helpers do the same for backup progress and for waiting out a pause.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Microsoft.Win32;
using GarviNix.AdvanceBackup.SQLUserDefinedTypes;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using SQLWrapperdll;

namespace GarviNix.AdvanceBackup.SQL
{
    /// <summary>
    /// The SQL Server the user logged in to from the SQL backup screen: its instances, its
    /// databases, the content of a .dmp (backup) file and the restore of the screen's files; the
    /// SQL backup's progress and pause for the service. Results go to the output log and failures
    /// to the error log (both under AppPath), which the service reads.
    /// </summary>
    public class SQLInstance
    {
        /// <summary>
        /// Separates fields both in the database list written to the output log and in the
        /// restore's command parameters.
        /// </summary>
        private const char FIELD_SEPARATOR = '\b';

        public string ServerName { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string OriginalUncPath { get; set; }
        public string AppPath { get; set; }
        public string TraceFile { get; set; }
        public string ErrorLog { get; set; }
        public string OutputLog { get; set; }
        /// <summary>
        /// Read by callers after a call, but nothing in this class assigns it; SetError records
        /// failures only in the trace and the error log.
        /// </summary>
        public string Error { get; set; }
        /// <summary>The .dmp file to read or restore.</summary>
        public string Database { get; set; }

        /// <summary>Folder of the SQL logs: the common folder of the local data path.</summary>
        public string LocalAppPath
        {
            // The common folder name is appended to GetLocalPath's result with no separator added.
            get { return Util.GetLocalPath() + ResourceDictionary.Resources.GetResource("IBCOMMON"); }
        }

        /// <summary>
        /// Instances installed on this machine ("MACHINE" for the default one, "MACHINE\NAME"
        /// otherwise).
        /// </summary>
        public string[] GetSQLInstances()
        {
            List<string> instances = new List<string>();
            try
            {
                // The value names under this key are the installed instance names; a missing key
                // gives an empty array.
                using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL"))
                {
                    if (key != null)
                    {
                        foreach (string name in key.GetValueNames())
                        {
                            // The default instance is addressed by the machine name alone, e.g. on
                            // PC1 "MSSQLSERVER" gives "PC1" and "SQLEXPRESS" gives
                            // "PC1\SQLEXPRESS".
                            instances.Add(name.Equals("MSSQLSERVER", StringComparison.OrdinalIgnoreCase)
                                ? Environment.MachineName : Environment.MachineName + "\\" + name);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteTrace("GetSQLInstances: " + ex.Message);
            }
            return instances.ToArray();
        }

        /// <summary>
        /// Connects and writes the user databases with their size in KB, one "name\bsize" line each,
        /// to the output log.
        /// </summary>
        public void GetDatabaseFromDLL()
        {
            try
            {
                StringBuilder sbDatabases = new StringBuilder();
                using (SqlConnection connection = new SqlConnection(GetConnectionString()))
                {
                    connection.Open();
                    // sys.master_files sizes are counted in 8 KB pages, so the sum over a
                    // database's data and log files times 8 gives KB, e.g. 1280 pages gives 10240;
                    // the bigint cast keeps large sums from overflowing int, and tempdb is left
                    // out.
                    string query = "SELECT d.name, SUM(CAST(mf.size AS bigint)) * 8 FROM sys.databases d " +
                                   "JOIN sys.master_files mf ON d.database_id = mf.database_id WHERE d.name <> 'tempdb' GROUP BY d.name ORDER BY d.name";
                    using (SqlCommand command = new SqlCommand(query, connection))
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            sbDatabases.AppendLine(reader.GetString(0) + FIELD_SEPARATOR + reader.GetInt64(1).ToString());
                    }
                }
                // The whole file is rewritten, so a server with no matching databases yields an
                // empty file.
                File.WriteAllText(PathOf(OutputLog), sbDatabases.ToString(), Encoding.UTF8);
            }
            catch (Exception ex)
            {
                // On failure the output log is not written, and the error log is what callers
                // check.
                SetError("Unable to connect to SQL Server '" + ServerName + "'. " + ex.Message);
            }
        }

        public List<DatabaseDetail> GetDatabaseList()
        {
            List<DatabaseDetail> databases = new List<DatabaseDetail>();
            try
            {
                // A missing or unreadable output log is only traced and yields an empty list.
                foreach (string line in File.ReadAllLines(PathOf(OutputLog), Encoding.UTF8))
                {
                    string[] fields = line.Split(FIELD_SEPARATOR);
                    // Lines with fewer than two fields are skipped; the size stays text in KB.
                    if (fields.Length >= 2)
                        databases.Add(new DatabaseDetail { Name = fields[0], Size = fields[1] });
                }
            }
            catch (Exception ex)
            {
                WriteTrace("GetDatabaseList: " + ex.Message);
            }
            return databases;
        }

        /// <summary>
        /// Reads the database and files held in the .dmp file named by Database. The restore
        /// targets start as the original names and places.
        /// </summary>
        public DMPDetails GetFilelistfromfile()
        {
            try
            {
                DMPDetails details = new DMPDetails();
                details.sDMPName = Database;
                details.sOriginalUncPath = OriginalUncPath;
                using (SqlConnection connection = new SqlConnection(GetConnectionString()))
                {
                    connection.Open();
                    using (SqlCommand header = new SqlCommand("RESTORE HEADERONLY FROM DISK = @dmp", connection))
                    {
                        // The server opens the file itself, using the UNC path when one was given
                        // and Database otherwise.
                        header.Parameters.AddWithValue("@dmp", GetDiskPath(OriginalUncPath));
                        using (SqlDataReader reader = header.ExecuteReader())
                        {
                            if (reader.Read())
                                details.sRstDataBaseName = "[" + Convert.ToString(reader["DatabaseName"]) + "]";
                        }
                    }
                    using (SqlCommand filelist = new SqlCommand("RESTORE FILELISTONLY FROM DISK = @dmp", connection))
                    {
                        filelist.Parameters.AddWithValue("@dmp", GetDiskPath(OriginalUncPath));
                        using (SqlDataReader reader = filelist.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string logicalName = Convert.ToString(reader["LogicalName"]);
                                string physicalName = Convert.ToString(reader["PhysicalName"]);
                                // Type "L" marks a log file, and a later log row overwrites an
                                // earlier one; of the other rows, only the first is kept as the
                                // data file.
                                if (Convert.ToString(reader["Type"]) == "L")
                                {
                                    details.sDMPLogName = details.sRstLogName = logicalName;
                                    details.sDMPLogPath = details.sRstLogPath = physicalName;
                                }
                                else if (string.IsNullOrEmpty(details.sDMPDataName))
                                {
                                    details.sDMPDataName = details.sRstDataName = logicalName;
                                    details.sDMPDataPath = details.sRstDataPath = physicalName;
                                }
                            }
                        }
                    }
                }
                // The output log gets five lines: the bracketed database name, then the data
                // file's logical name and path, then the log file's logical name and path.
                File.WriteAllText(PathOf(OutputLog), string.Join(Environment.NewLine, new string[] { details.sRstDataBaseName, details.sDMPDataName,
                    details.sDMPDataPath, details.sDMPLogName, details.sDMPLogPath }), Encoding.UTF8);
                return details;
            }
            catch (Exception ex)
            {
                SetError("Unable to read the backup file '" + Database + "'. " + ex.Message);
                // Any failure, from connecting or from either RESTORE query, returns null after
                // the error log is written.
                return null;
            }
        }

        /// <summary>
        /// Restores the checked .dmp files (selected, by file name) of the ones the screen loaded
        /// (dmpDetails, with the name and folders each goes to) through SQLDetails: the full dump,
        /// with the differential its set holds, to its database, or to a new name and place.
        /// commandParams: server, user, password, local flag, separated by '\b'. While it runs,
        /// IBCOMMON holds sqlrst.txt and the restore's files and statuses (dmpDetailsList.bin,
        /// DbCollection.bin), and each file's status goes to the screen; a file's failure is
        /// added to IBCOMMON\SQLRestoreError.txt. True when every file was restored.
        /// </summary>
        public bool ResotreSQLDB(string commandParams, string originalUncPath, List<DMPDetails> dmpDetails, List<string> selected)
        {
            // IBCOMMON in the local data path, with a trailing separator, is where the restore's
            // marker, state and error files are written.
            string common = LocalAppPath + "\\";
            Util util = new Util(Util.GetLocalPath(), System.Windows.Forms.Application.StartupPath);
            try
            {
                // For example, "srv\bsa\bpw\b1" sets server srv, user sa and password pw; fields
                // after the third are not read here, and fewer than three fields keep the current
                // values.
                string[] fields = (commandParams ?? string.Empty).Split(FIELD_SEPARATOR);
                if (fields.Length >= 3)
                {
                    ServerName = fields[0];
                    Username = fields[1];
                    Password = fields[2];
                }
                // An empty selection fails before anything is written, though the finally block
                // still runs.
                if (dmpDetails == null || selected == null || selected.Count == 0)
                {
                    SetError("No backup file has been selected for the restore.");
                    return false;
                }
                string userName = string.Empty;
                util.ReadUserProfile(common, ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI"), ResourceDictionary.Resources.GetResource("ELMERAIDRIVE"), "UserName", ref userName);
                // One status per selected file, in selection order, starting with no status text.
                List<SQLRestoreStatus> statuses = selected.ConvertAll(dmp => new SQLRestoreStatus { DBName = dmp, Status = string.Empty });
                // sqlrst.txt holds the start time in ticks while the restore runs, and the finally
                // block removes it.
                File.WriteAllText(common + "sqlrst.txt", DateTime.Now.Ticks.ToString());
                Save(common + "dmpDetailsList.bin", dmpDetails);
                SQLDetails sqlDetails = new SQLDetails();
                // Existence of this file after a Restoredatabase call is what marks that file's
                // restore as failed.
                string toolError = sqlDetails.getlocalapp() + "\\IBCOMMON\\SQLErrorAttachFile.txt";
                DateTime started = DateTime.Now;
                bool restored = true;
                for (int i = 0; i < statuses.Count; i++)
                {
                    // Matched by file name, and null when the screen's list has no entry for it;
                    // the ?. uses below then fall back to the folder's database name and empty
                    // folders.
                    DMPDetails details = dmpDetails.Find(dmp => dmp.sDMPName == statuses[i].DBName);
                    statuses[i].Status = "Restoring";
                    // The statuses are saved and sent both before and after each file, so readers
                    // see "Restoring" and then the final state.
                    Save(common + "DbCollection.bin", statuses);
                    SendRestoreProgress(userName, statuses[i], i, statuses.Count, started);
                    // The backup folder holds <server>\<database>\[<database>].dmp.
                    string setFolder = statuses[i].DBName.Substring(0, statuses[i].DBName.LastIndexOf('\\'));
                    // For "\\B\srv\Sales\[Sales].dmp", setFolder is "\\B\srv\Sales", database is
                    // "Sales" and the folder passed on as the backup root is "\\B\srv"; a name
                    // without '\' makes Substring throw, and the catch returns false for the whole
                    // restore.
                    string database = setFolder.Substring(setFolder.LastIndexOf('\\') + 1);
                    // The target name is the loaded restore name without its brackets, or the
                    // folder's database name when none was loaded.
                    string newName = string.IsNullOrEmpty(details?.sRstDataBaseName) ? database : details.sRstDataBaseName.TrimStart('[').TrimEnd(']');
                    string dataFolder = FolderOf(details?.sRstDataPath), logFolder = FolderOf(details?.sRstLogPath);
                    // True when the name or either folder differs from what the dump recorded,
                    // e.g. same name but the data file moved to another folder.
                    bool otherPlace = newName != database || dataFolder != FolderOf(details?.sDMPDataPath) || logFolder != FolderOf(details?.sDMPLogPath);
                    sqlDetails.Restoredatabase(ServerName, Username, Password, database, setFolder.Substring(0, setFolder.LastIndexOf('\\')), dataFolder, logFolder, newName, otherPlace);
                    if (File.Exists(toolError))
                    {
                        restored = false;
                        statuses[i].Status = "Failed";
                        File.AppendAllText(common + "SQLRestoreError.txt", statuses[i].DBName + ": " + File.ReadAllText(toolError) + Environment.NewLine);
                    }
                    else
                    {
                        statuses[i].Status = "Restored";
                    }
                    Save(common + "DbCollection.bin", statuses);
                    SendRestoreProgress(userName, statuses[i], i + 1, statuses.Count, started);
                    WriteTrace("Restore of " + statuses[i].DBName + " to database " + newName + ": " + statuses[i].Status);
                }
                // False when any file failed, even if the rest were restored.
                return restored;
            }
            catch (Exception ex)
            {
                SetError("Error while restoring SQL database. " + ex.Message);
                return false;
            }
            finally
            {
                // Runs on every exit, including the early return and exceptions.
                Util.Delete(false, common + "sqlrst.txt");
            }
        }

        /// <summary>A file's restore status and the restore's progress, as the SQL Server screen reads them.</summary>
        private static void SendRestoreProgress(string userName, SQLRestoreStatus status, int done, int count, DateTime started)
        {
            // totpers uses integer division, e.g. 1 of 3 done gives 33; count is above zero here
            // because ResotreSQLDB returns before its loop when nothing is selected.
            TimeSpan elapsed = DateTime.Now - started;
            string item = string.Format("<item desc=\"SQLProgress\" dmpname=\"{0}\" restorestatus=\"{1}\" totpers=\"{2}\" telapse=\"{3:hh\\:mm\\:ss}\" tleft=\"\" " +
                "completedfiles=\"{4}\" remainingfiles=\"{5}\" fname=\"{6}\"/>", status.DBName, status.Status, done * 100 / count, elapsed, done, count - done, status.DBName);
            // The sent text is the DatabaseProgres value as an int, "::", then the item.
            TCPIP.Instance.SendMessage(new ProgressResponse(string.Empty, (int)ProgressType.DatabaseProgres + "::" + item, OpType.SQLProgress, userName, string.Empty));
        }

        /// <summary>
        /// A SQL backup set's progress as the SQL Server screen reads it: the start ("MSG_ADV_SQL_BKPPROG",
        /// done 0), then the database being dumped and how many of the set's are done. A local set's
        /// backup is SQLLocal; others are SQLBoth (their dumps go on to the cloud).
        /// </summary>
        public static void SendBackupProgress(string userName, string setName, string database, int done, int count, DateTime started)
        {
            // A zero count gives 0 percent instead of dividing by zero.
            TimeSpan elapsed = DateTime.Now - started;
            string item = string.Format("<item desc=\"{0}\" bkset=\"{1}\" fname=\"{2}\" totpers=\"{3}\" telapse=\"{4:hh\\:mm\\:ss}\" tleft=\"\" " +
                "backedupFilesCount=\"{5}\" remainingFilesCount=\"{6}\"/>", done == 0 && database == null ? "MSG_ADV_SQL_BKPPROG" : "SQL Server backup",
                setName, database, count == 0 ? 0 : done * 100 / count, elapsed, done, count - done);
            // A set name ending in "[Local]", in any case, is reported as SQLLocal.
            OpType type = setName.EndsWith("[Local]", StringComparison.OrdinalIgnoreCase) ? OpType.SQLLocal : OpType.SQLBoth;
            TCPIP.Instance.SendMessage(new ProgressResponse(string.Empty, (int)ProgressType.DatabaseProgres + "::" + item, type, userName, string.Empty));
        }

        /// <summary>
        /// Waits while the SQL Server screen has the backup paused (PAUSEBACKUP_SCH, or the user's
        /// PAUSEBACKUP), until it is resumed or cancelled says stop.
        /// </summary>
        public static void WaitWhilePaused(string userName, Func<bool> cancelled)
        {
            // Polls every 500 ms and returns as soon as neither PAUSEBACKUP_SCH in the main INI
            // nor the user's PAUSEBACKUP in their own folder is "1".
            Util util = new Util(Util.GetLocalPath(), System.Windows.Forms.Application.StartupPath);
            string common = Util.GetLocalPath() + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\";
            string ini = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI"), section = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            // cancelled is checked before each poll, so a call that is already cancelled returns
            // without reading either INI.
            while (!cancelled())
            {
                string scheduled = string.Empty, user = string.Empty;
                util.ReadUserProfile(common, ini, section, "PAUSEBACKUP_SCH", ref scheduled);
                util.ReadUserProfile(common + userName + "\\", ResourceDictionary.Resources.GetResource("IBWINSERVERINI"), section, "PAUSEBACKUP", ref user);
                if (scheduled != "1" && user != "1")
                    return;
                System.Threading.Thread.Sleep(500);
            }
        }

        private static void Save(string file, object value)
        {
            // File.Create replaces any earlier content; BinaryFormatter needs the saved types to
            // be [Serializable], as DMPDetails is.
            using (Stream stream = File.Create(file))
                new BinaryFormatter().Serialize(stream, value);
        }

        /// <summary>The folder of a file path, or the path itself when it ends in '\'.</summary>
        private static string FolderOf(string path)
        {
            if (string.IsNullOrEmpty(path))
                return string.Empty;
            // For example "C:\Data\db.mdf" and "C:\Data\" both give "C:\Data", and a name with no
            // '\' gives an empty string through the Math.Max guard.
            return path.EndsWith("\\") ? path.TrimEnd('\\') : path.Substring(0, Math.Max(0, path.LastIndexOf('\\')));
        }

        /// <summary>
        /// The server reads the file itself, so a file on a mapped drive is given by its UNC path.
        /// </summary>
        private string GetDiskPath(string uncPath)
        {
            return string.IsNullOrEmpty(uncPath) ? Database : uncPath;
        }

        private string GetConnectionString()
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = ServerName;
            // An empty user name switches to Windows integrated security, and Password is then
            // ignored.
            if (!string.IsNullOrEmpty(Username))
            {
                builder.UserID = Username;
                builder.Password = Password;
            }
            else
            {
                builder.IntegratedSecurity = true;
            }
            return builder.ConnectionString;
        }

        private void SetError(string message)
        {
            WriteTrace(message);
            try
            {
                // Each error replaces the previous content of the error log, and failures to write
                // it are ignored.
                File.WriteAllText(PathOf(ErrorLog), message, Encoding.UTF8);
            }
            catch
            {
            }
        }

        private void WriteTrace(string message)
        {
            try
            {
                // No trace is written when TraceFile is empty; each line starts with the local
                // time.
                if (!string.IsNullOrEmpty(TraceFile))
                    File.AppendAllText(PathOf(TraceFile), DateTime.Now.ToString() + " " + message + Environment.NewLine, Encoding.UTF8);
            }
            catch
            {
            }
        }

        private string PathOf(string fileName)
        {
            string folder = AppPath ?? string.Empty;
            // For example, AppPath "C:\A" and "x.txt" give "C:\A\x.txt", and a null AppPath gives
            // "\x.txt".
            return folder.EndsWith("\\") ? folder + fileName : folder + "\\" + fileName;
        }
    }
}
