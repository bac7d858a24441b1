// Stand-in for the product's native ExchangeAPI64.dll, ExchangeRestore64.dll and (for the WPF
// client) ExchangeAPI.dll (not their code): the entry points the callers use, in managed code,
// written from their callers. A backup copies a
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

        // ExchangeAPI.dll (the WPF client's Exchange screens): which Exchange is installed, and the
        // backup API of Exchange 2003 and 2007, which an Exchange 2010 server does not have.

        /// <summary>2010 when the stand-in server is installed (its setup key), else 0.</summary>
        public static long IsExchangeInstalled()
        {
            return Organization.InstalledRoot() != null ? 2010 : 0;
        }

        public static bool LoadExchangeDll()
        {
            return IsExchangeInstalled() != 0;
        }

        public static bool FreeExchangeDll()
        {
            return true;
        }

        public static bool SetPrivilegeBkp()
        {
            return true;
        }

        public static bool ReleasePrivilege()
        {
            return true;
        }

        /// <summary>Exchange 2003/2007 backup API calls: not registered on an Exchange 2010 server (non-zero error).</summary>
        public static long GetServerName(string wszServername)
        {
            return 1;
        }

        public static long GetBackupRestoreRegistered(string wszServername, string wszRegisterApps)
        {
            return 1;
        }

        public static long GetInstanceNames(string wszServername, string wszAnnotation, string wszInstancenames)
        {
            return 1;
        }

        public static long GetDatabaseDisplaynames(string wszServername, string wszAnnotation, string wszInstancenames, string wszDatabasename)
        {
            return 1;
        }

        private static string Profile(string section, string key, string ini)
        {
            var value = new StringBuilder(1024);
            Kernel32.GetPrivateProfileString(section, key, "", value, value.Capacity, ini);
            return value.ToString();
        }
    }
}
