using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using Microsoft.Win32;
using GarviNix.AdvanceBackup.SQLUserDefinedTypes;
using GarviNix.AppResource;
using GarviNix.Utility;

namespace GarviNix.AdvanceBackup.SQL
{
    /// <summary>
    /// The SQL Server the user logged in to from the SQL backup screen: its instances, its
    /// databases, the content of a .dmp (backup) file and the restore of one. Results go to the
    /// output log and failures to the error log (both under AppPath), which the screen reads.
    /// </summary>
    public class SQLInstance
    {
        private const char FIELD_SEPARATOR = '\b';
        private DMPDetails lastDmpDetails = null;

        public string ServerName { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string OriginalUncPath { get; set; }
        public string AppPath { get; set; }
        public string TraceFile { get; set; }
        public string ErrorLog { get; set; }
        public string OutputLog { get; set; }
        public string Error { get; set; }
        /// <summary>The .dmp file to read or restore.</summary>
        public string Database { get; set; }

        /// <summary>Folder of the SQL logs: the common folder of the local data path.</summary>
        public string LocalAppPath
        {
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
                using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL"))
                {
                    if (key != null)
                    {
                        foreach (string name in key.GetValueNames())
                        {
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
        /// Connects and writes the user databases with their size, one "name\bsize" line each, to
        /// the output log.
        /// </summary>
        public void GetDatabaseFromDLL()
        {
            try
            {
                StringBuilder sbDatabases = new StringBuilder();
                using (SqlConnection connection = new SqlConnection(GetConnectionString()))
                {
                    connection.Open();
                    string query = "SELECT d.name, SUM(CAST(mf.size AS bigint)) * 8192 FROM sys.databases d " +
                                   "JOIN sys.master_files mf ON d.database_id = mf.database_id WHERE d.name <> 'tempdb' GROUP BY d.name ORDER BY d.name";
                    using (SqlCommand command = new SqlCommand(query, connection))
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            sbDatabases.AppendLine(reader.GetString(0) + FIELD_SEPARATOR + reader.GetInt64(1).ToString());
                    }
                }
                File.WriteAllText(PathOf(OutputLog), sbDatabases.ToString(), Encoding.UTF8);
            }
            catch (Exception ex)
            {
                SetError("Unable to connect to SQL Server '" + ServerName + "'. " + ex.Message);
            }
        }

        public List<DatabaseDetail> GetDatabaseList()
        {
            List<DatabaseDetail> databases = new List<DatabaseDetail>();
            try
            {
                foreach (string line in File.ReadAllLines(PathOf(OutputLog), Encoding.UTF8))
                {
                    string[] fields = line.Split(FIELD_SEPARATOR);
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
                        header.Parameters.AddWithValue("@dmp", GetDiskPath(OriginalUncPath));
                        using (SqlDataReader reader = header.ExecuteReader())
                        {
                            if (reader.Read())
                                details.sRstDataBaseName = Convert.ToString(reader["DatabaseName"]);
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
                lastDmpDetails = details;
                File.WriteAllText(PathOf(OutputLog), string.Join(Environment.NewLine, new string[] { details.sRstDataBaseName, details.sDMPDataName,
                    details.sDMPDataPath, details.sDMPLogName, details.sDMPLogPath }), Encoding.UTF8);
                return details;
            }
            catch (Exception ex)
            {
                SetError("Unable to read the backup file '" + Database + "'. " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Restores the .dmp file read last. commandParams: server, user, password, local flag, then
        /// optionally the new database name, data file path and log file path, separated by '\b';
        /// empty ones keep the values read from the file.
        /// </summary>
        public bool ResotreSQLDB(string commandParams, string originalUncPath)
        {
            try
            {
                string[] fields = (commandParams ?? string.Empty).Split(FIELD_SEPARATOR);
                if (fields.Length >= 3)
                {
                    ServerName = fields[0];
                    Username = fields[1];
                    Password = fields[2];
                }
                DMPDetails details = lastDmpDetails;
                if (details == null)
                {
                    SetError("No backup file has been selected for the restore.");
                    return false;
                }
                string databaseName = GetField(fields, 4, details.sRstDataBaseName);
                string dataPath = GetField(fields, 5, details.sRstDataPath);
                string logPath = GetField(fields, 6, details.sRstLogPath);

                using (SqlConnection connection = new SqlConnection(GetConnectionString()))
                {
                    connection.Open();
                    string query = "RESTORE DATABASE @db FROM DISK = @dmp WITH REPLACE";
                    if (!string.IsNullOrEmpty(details.sDMPDataName) && !string.IsNullOrEmpty(dataPath))
                        query += ", MOVE @dataName TO @dataPath";
                    if (!string.IsNullOrEmpty(details.sDMPLogName) && !string.IsNullOrEmpty(logPath))
                        query += ", MOVE @logName TO @logPath";
                    using (SqlCommand restore = new SqlCommand(query, connection))
                    {
                        restore.CommandTimeout = 0;
                        restore.Parameters.AddWithValue("@db", databaseName);
                        restore.Parameters.AddWithValue("@dmp", GetDiskPath(string.IsNullOrEmpty(originalUncPath) ? details.sOriginalUncPath : originalUncPath));
                        restore.Parameters.AddWithValue("@dataName", details.sDMPDataName ?? string.Empty);
                        restore.Parameters.AddWithValue("@dataPath", dataPath ?? string.Empty);
                        restore.Parameters.AddWithValue("@logName", details.sDMPLogName ?? string.Empty);
                        restore.Parameters.AddWithValue("@logPath", logPath ?? string.Empty);
                        restore.ExecuteNonQuery();
                    }
                }
                WriteTrace("Restored " + Database + " to database " + databaseName);
                return true;
            }
            catch (Exception ex)
            {
                SetError("Error while restoring SQL database. " + ex.Message);
                return false;
            }
        }

        private static string GetField(string[] fields, int index, string defaultValue)
        {
            return fields.Length > index && !string.IsNullOrEmpty(fields[index]) ? fields[index] : defaultValue;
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
            Error = message;
            WriteTrace(message);
            try
            {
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
            return folder.EndsWith("\\") ? folder + fileName : folder + "\\" + fileName;
        }
    }
}
