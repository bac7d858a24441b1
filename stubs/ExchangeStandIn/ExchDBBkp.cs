// Part of the Exchange stand-in (not Microsoft's or the maker's code): what the WPF client's
// Exchange screens call beside the helper program, written from their callers, over the same
// stand-in server (Organization):
// - ExchDBBkp.Exch_db, the maker's in-process Exchange restore library: restores the databases of
//   a backup folder (EDB and logs, as the helper's mode 3 does) and finds a recovery database.
// - CDOEXM and ADODB, the COM objects that list the storage groups and stores of Exchange 2003 and
//   2007: the stand-in's databases form one storage group, "First Storage Group".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExchangeStandIn;

namespace ExchDBBkp
{
    public class Exch_db
    {
        /// <summary>
        /// Restores the databases listed in restoreFile (names ending in 0x08) from the backup
        /// folder (&lt;folder&gt;&lt;database&gt;\ holds the EDB, "Log Files" the logs) to the paths the
        /// folder's ExchBackupINI.ini records; a dismounted database must allow file restore.
        /// </summary>
        public bool ExchangeRestore(string backupFolder, string restoreFile, string recoveryDatabase, string sessionLog, string attachFile, bool toRecoveryDatabase)
        {
            Organization organization = Organization.Load();
            bool restored = true;
            foreach (string name in File.ReadAllText(restoreFile).Split(new[] { '\b' }, StringSplitOptions.RemoveEmptyEntries))
            {
                MailboxDatabase database = organization.FindDatabase(toRecoveryDatabase ? recoveryDatabase : name);
                if (database.Mounted || !database.AllowFileRestore)
                {
                    restored = false;
                    continue;
                }
                string folder = backupFolder + name + "\\";
                restored &= ExchangeApi.RestoreEDBFile(0, folder, name, backupFolder + "ExchBackupINI.ini", 2010, true)
                    & ExchangeApi.Exchange2010LogfileRestore(folder + "Log Files", name, backupFolder + "ExchBackupINI.ini", true);
            }
            return restored;
        }

        /// <summary>
        /// The recovery database of that name: its id, its server, its name and the server to
        /// restore to; false when there is none.
        /// </summary>
        public static bool getrecoverydatabaseguid(string recoveryDatabase, ref string guid, ref string machineName, ref string recoveryDatabaseName, ref string restoreToMachineName)
        {
            MailboxDatabase database = Organization.Load().Databases.FirstOrDefault(d => d.Recovery && string.Equals(d.Name, recoveryDatabase, StringComparison.OrdinalIgnoreCase));
            if (database == null)
                return false;
            guid = database.Guid.ToString();
            machineName = database.Server;
            recoveryDatabaseName = database.Name;
            restoreToMachineName = database.Server;
            return true;
        }
    }
}

namespace ADODB
{
    public enum ConnectModeEnum { adModeReadWrite = 3 }
    public enum RecordCreateOptionsEnum { adOpenIfExists = 33554432 }
    public enum RecordOpenOptionsEnum { adOpenSource = 8388608 }
}

namespace CDOEXM
{
    using ADODB;

    /// <summary>What an object opens (by its URL: the server, a storage group or a store).</summary>
    public class DataSource
    {
        private readonly Action<string> open;

        internal DataSource(Action<string> open)
        {
            this.open = open;
        }

        public void Open(string sourceURL, object activeConnection, ConnectModeEnum mode, RecordCreateOptionsEnum createOptions, RecordOpenOptionsEnum options, string userName, string password)
        {
            open(sourceURL);
        }
    }

    public class ExchangeServerClass
    {
        public const string StorageGroupName = "First Storage Group";

        public ExchangeServerClass()
        {
            StorageGroups = new object[0];
            DataSource = new DataSource(server =>
            {
                Organization organization = Organization.Load();
                if (!organization.Servers.Any(s => string.Equals(s, server, StringComparison.OrdinalIgnoreCase)))
                    throw new InvalidOperationException("The server " + server + " was not found.");
                StorageGroups = new object[] { StorageGroupName };
            });
        }

        public DataSource DataSource { get; private set; }
        public object StorageGroups { get; private set; }
    }

    public interface IStorageGroup
    {
        DataSource DataSource { get; }
        string Name { get; }
        string SystemFilePath { get; }
        object MailboxStoreDBs { get; }
        object PublicStoreDBs { get; }
    }

    public class StorageGroupClass : IStorageGroup
    {
        public StorageGroupClass()
        {
            MailboxStoreDBs = new string[0];
            PublicStoreDBs = new string[0];
            DataSource = new DataSource(url =>
            {
                List<MailboxDatabase> databases = Organization.Load().Databases.Where(d => !d.Recovery).ToList();
                Name = url;
                SystemFilePath = databases.Select(d => d.LogFolderPath).FirstOrDefault() ?? string.Empty;
                MailboxStoreDBs = databases.Where(d => !d.IsPublicFolderDatabase).Select(d => d.Name).ToArray();
                PublicStoreDBs = databases.Where(d => d.IsPublicFolderDatabase).Select(d => d.Name).ToArray();
            });
        }

        public DataSource DataSource { get; private set; }
        public string Name { get; private set; }
        public string SystemFilePath { get; private set; }
        public object MailboxStoreDBs { get; private set; }
        public object PublicStoreDBs { get; private set; }
    }

    /// <summary>Status 0: mounted, 1: dismounted (as CDOEXM reports a store).</summary>
    public class MailboxStoreDBClass
    {
        public MailboxStoreDBClass()
        {
            DataSource = new DataSource(url =>
            {
                MailboxDatabase database = Organization.Load().FindDatabase(url);
                Name = database.Name;
                Status = database.Mounted ? 0 : 1;
            });
        }

        public DataSource DataSource { get; private set; }
        public string Name { get; private set; }
        public int Status { get; private set; }
        public int StoreQuota { get { return -1; } }
        public int OverQuotaLimit { get { return -1; } }
        public int HardLimit { get { return -1; } }
    }

    public class PublicStoreDBClass : MailboxStoreDBClass
    {
    }
}
