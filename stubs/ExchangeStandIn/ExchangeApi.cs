// Stand-in for the product's native ExchangeAPI64.dll and ExchangeRestore64.dll (not their code):
// the entry points the helper calls, in managed code, written from their callers. A backup copies a
// database's EDB out of the shadow copy into <backup>\<database>\ and its logs into
// <backup>\<database>\Log Files\; a restore copies them back to the paths ExchBackupINI.ini holds
// for the database (drive letters are the Exchange stand-in's volumes).
using System;
using System.IO;
using System.Text;
using Kernel32StandIn;

namespace ExchangeStandIn
{
    public static class ExchangeApi
    {
        public static bool Filexists(string pzPath)
        {
            return File.Exists(pzPath);
        }

        public static bool Directoryexists(string pzpath)
        {
            return Directory.Exists(pzpath);
        }

        /// <summary>The database is the last one ExchBackupINI.ini lists under [BACKEDUP Databases] (DB&lt;NODB&gt;).</summary>
        public static bool DoEdbBackup(long Handle, string Edbpath, string backuppath, bool vssbackup)
        {
            try
            {
                string ini = backuppath + "ExchBackupINI.ini";
                string database = Profile("BACKEDUP Databases", "DB" + Profile("BACKEDUP Databases", "NODB", ini), ini);
                string folder = Path.Combine(backuppath + database);
                Directory.CreateDirectory(folder);
                File.Copy(Edbpath, Path.Combine(folder, Path.GetFileName(Edbpath.Replace('\\', '/'))), true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Copies the log files of the shadow's log folder into backuppath\Log Files.</summary>
        public static bool DoLogBackup(string backuppath, string logpath, string database, bool vssbackup)
        {
            try
            {
                string target = backuppath + "Log Files";
                Directory.CreateDirectory(target);
                foreach (string log in Directory.GetFiles(logpath, "*.log"))
                    File.Copy(log, Path.Combine(target, Path.GetFileName(log)), true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool RestoreEDBFile(long Handle, string cEdbFilePath, string database, string cBackupINIPath, int g_nVersion, bool vssbackup)
        {
            try
            {
                database = database.TrimEnd('\\');
                string original = Profile(database, database + "->Database File Path", cBackupINIPath.TrimEnd('\\'));
                string target = Organization.LocalPath(Organization.InstalledRoot(), original);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(cEdbFilePath + Path.GetFileName(original.Replace('\\', '/')), target, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Copies the backed-up logs and checkpoint back into the database's log folder.</summary>
        public static bool Exchange2010LogfileRestore(string logfile, string database, string cBkpINIFilePath, bool vssbackup)
        {
            try
            {
                database = database.TrimEnd('\\');
                string original = Profile(database, database + "->Database LogFolder Path", cBkpINIFilePath.TrimEnd('\\'));
                string target = Organization.LocalPath(Organization.InstalledRoot(), original);
                Directory.CreateDirectory(target);
                string[] files = Directory.GetFiles(logfile);
                foreach (string file in files)
                    File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
                return files.Length > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string Profile(string section, string key, string ini)
        {
            var value = new StringBuilder(1024);
            Kernel32.GetPrivateProfileString(section, key, "", value, value.Capacity, ini);
            return value.ToString();
        }
    }
}
