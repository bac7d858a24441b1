// Stand-in for the Oracle client library OracleLib (outside code, not in the repo; not Oracle's
// or the maker's code), written from the WPF client's Oracle screens. The Oracle home is a local
// folder, the setting ORACLE_STANDIN_HOME (an environment variable; else oracle-standin in the
// temp folder): "version" holds the release ("11g"), "users" the accounts (user<TAB>password a
// line), oradata\<DATABASE>\ a database's data files with its "dbid" and "logmode" files.
// A backup folder (as the service's Oracle backup leaves it) holds IBOracle<DATABASE>DB.ini
// ([BackupOracle] name, dbid, logmode, date, time) and the data files under DATABASE\. A restore
// copies them back into the database's folder and writes RMAN's log to
// <local data>\IBCOMMON\IBOracle\LOGS\restore_log.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace OracleLib
{
    public class oraclass
    {
        public enum OracleVersion
        {
            NONE,
            ORACLE8i,
            ORACLE9i,
            ORACLE10g,
            ORACLE11g
        }

        public static string Home
        {
            get
            {
                string home = Environment.GetEnvironmentVariable("ORACLE_STANDIN_HOME");
                return string.IsNullOrEmpty(home) ? Path.Combine(Path.GetTempPath(), "oracle-standin") : home;
            }
        }

        public OracleVersion GetOracleVersion()
        {
            string file = Path.Combine(Home, "version");
            if (!File.Exists(file))
                return OracleVersion.NONE;
            OracleVersion version;
            return Enum.TryParse("ORACLE" + File.ReadAllText(file).Trim(), true, out version) ? version : OracleVersion.NONE;
        }

        /// <summary>The Oracle home; empty when Oracle is not installed.</summary>
        public string GetOraclehomepath()
        {
            return GetOracleVersion() == OracleVersion.NONE ? string.Empty : Home;
        }

        /// <summary>
        /// The account may sign in and the backup folder holds a database of this server.
        /// </summary>
        public bool ValidateDBName(string user, string password, string host, string backupFolder, ref string error)
        {
            if (!SignIn(user, password, host, ref error))
                return false;
            string name = Backup(backupFolder, "name");
            if (string.IsNullOrEmpty(name))
            {
                error = "The folder " + backupFolder + " holds no Oracle backup.";
                return false;
            }
            if (!Directory.Exists(DatabaseFolder(name)))
            {
                error = "The database " + name + " is not on this server.";
                return false;
            }
            return true;
        }

        /// <summary>What the backup folder holds: the database, its id and log mode, when it was taken.</summary>
        public void OracleRestoreDetails(string user, string password, string host, string backupFolder, ref string name, ref string dbid, ref string logMode, ref string backupDate, ref string backupTime, ref string otherDetail, ref string error)
        {
            if (!SignIn(user, password, host, ref error))
                return;
            name = Backup(backupFolder, "name");
            dbid = Backup(backupFolder, "dbid");
            logMode = Backup(backupFolder, "logmode");
            backupDate = Backup(backupFolder, "date");
            backupTime = Backup(backupFolder, "time");
        }

        /// <summary>Restores the database's data files from the backup folder (recovery to the backup's end).</summary>
        public void Database_Complete_Recovery(string localPath, string user, string password, string database, string backupFolder, ref string error)
        {
            Recover(localPath, user, password, database, backupFolder, null, ref error);
        }

        /// <summary>
        /// Recovery until the backup's date and time: a backup taken later than that is refused
        /// (RMAN-20207) unless forced.
        /// </summary>
        public void Database_InComplete_Recovery(string localPath, string user, string password, string database, string backupFolder, string untilDate, string untilTime, bool force, ref string error)
        {
            DateTime until;
            DateTime taken;
            string stop = null;
            if (!force && DateTime.TryParse(untilDate + " " + untilTime, out until) && DateTime.TryParse(Backup(backupFolder, "date") + " " + Backup(backupFolder, "time"), out taken) && taken > until)
                stop = "RMAN-00569: =============== ERROR MESSAGE STACK FOLLOWS ===============\nRMAN-20207: UNTIL TIME is before RESETLOGS time";
            Recover(localPath, user, password, database, backupFolder, stop, ref error);
        }

        private void Recover(string localPath, string user, string password, string database, string backupFolder, string stop, ref string error)
        {
            List<string> log = new List<string> { "Recovery Manager: Release " + GetOracleVersion(), "connected to target database: " + database };
            try
            {
                if (!SignIn(user, password, Environment.MachineName, ref error))
                    return;
                if (stop != null)
                {
                    log.Add(stop);
                    error = "RMAN-20207";
                    return;
                }
                string source = Path.Combine(backupFolder, "DATABASE");
                string target = DatabaseFolder(database);
                Directory.CreateDirectory(target);
                foreach (string file in Directory.GetFiles(source))
                {
                    File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
                    log.Add("restoring datafile " + Path.GetFileName(file));
                }
                log.Add("media recovery complete");
            }
            catch (Exception ex)
            {
                error = ex.Message;
                log.Add("RMAN-00569: " + ex.Message);
            }
            finally
            {
                string logs = Path.Combine(localPath, "IBCOMMON", "IBOracle", "LOGS");
                Directory.CreateDirectory(logs);
                File.WriteAllLines(Path.Combine(logs, "restore_log.txt"), log);
            }
        }

        private static bool SignIn(string user, string password, string host, ref string error)
        {
            string users = Path.Combine(Home, "users");
            if (File.Exists(users) && File.ReadAllLines(users).Any(l => l == user + "\t" + password))
                return true;
            error = "ORA-01017: invalid username/password; logon denied";
            return false;
        }

        private static string DatabaseFolder(string database)
        {
            return Path.Combine(Home, "oradata", database);
        }

        private static string Backup(string backupFolder, string key)
        {
            string ini = Directory.Exists(backupFolder) ? Directory.GetFiles(backupFolder, "IBOracle*DB.ini").FirstOrDefault() : null;
            if (ini == null)
                return string.Empty;
            string line = File.ReadAllLines(ini).FirstOrDefault(l => l.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase));
            return line == null ? string.Empty : line.Substring(key.Length + 1).Trim();
        }
    }
}
