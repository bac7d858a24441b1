using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GarviNix.LDB;
using GarviNix.Utility;
using GarviNix.Utility.CDP;

namespace GarviNix.MFTEnumeration
{
    /// <summary>
    /// Continuous data protection: watches the items of each signed-in profile's backup sets and
    /// hands the files created or changed there to the database as CDP records. The watched items
    /// follow CDPBkpsetUtil's dictionary, so they change whenever it is refreshed.
    /// </summary>
    public class CDPEnumerator
    {
        public event FileEnumHandler.FileFoundHandler EFTFileFound;

        private const int SETTLE_MILLISECONDS = 2000;
        private static readonly object _lock = new object();
        private static CDPEnumerator _instance;

        private readonly List<FileSystemWatcher> _watchers = new List<FileSystemWatcher>();
        private readonly Dictionary<string, BackupSetInformation> _changedFiles = new Dictionary<string, BackupSetInformation>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<BackupSetInformation, string> _profiles = new Dictionary<BackupSetInformation, string>();
        private readonly Timer _flushTimer;

        public static CDPEnumerator Instance
        {
            get
            {
                lock (_lock)
                {
                    if (_instance == null)
                        _instance = new CDPEnumerator();
                    return _instance;
                }
            }
        }

        private CDPEnumerator()
        {
            _flushTimer = new Timer(state => Flush(), null, Timeout.Infinite, Timeout.Infinite);
            CDPBkpsetUtil.Instance.RefreshCDPItems += Watch;
            Watch();
        }

        /// <summary>
        /// Rebuilds the watchers from the current backup sets.
        /// </summary>
        private void Watch()
        {
            // The sets' dictionary is locked as its other readers lock it, against a refresh that
            // rebuilds it meanwhile.
            lock (CDPBkpsetUtil.Instance.dictProfileUserAccountBkupSet)
            lock (_watchers)
            {
                foreach (FileSystemWatcher watcher in _watchers)
                    watcher.Dispose();
                _watchers.Clear();
                _profiles.Clear();
                foreach (KeyValuePair<string, List<BackupSetInformation>> profile in CDPBkpsetUtil.Instance.dictProfileUserAccountBkupSet)
                {
                    foreach (BackupSetInformation set in profile.Value)
                    {
                        _profiles[set] = profile.Key;
                        foreach (string item in set.BackupSetContent.Where(Directory.Exists))
                        {
                            FileSystemWatcher watcher = new FileSystemWatcher(item) { IncludeSubdirectories = true, NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite | NotifyFilters.Size };
                            BackupSetInformation owner = set;
                            watcher.Created += (sender, e) => Changed(owner, e.FullPath);
                            watcher.Changed += (sender, e) => Changed(owner, e.FullPath);
                            watcher.Renamed += (sender, e) => Changed(owner, e.FullPath);
                            watcher.EnableRaisingEvents = true;
                            _watchers.Add(watcher);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changes are gathered until the files have been quiet for a moment.
        /// </summary>
        private void Changed(BackupSetInformation set, string path)
        {
            if (ExcludedItems.Instance.IsExcluded(path))
                return;
            lock (_changedFiles)
                _changedFiles[path] = set;
            _flushTimer.Change(SETTLE_MILLISECONDS, Timeout.Infinite);
        }

        private void Flush()
        {
            List<KeyValuePair<string, BackupSetInformation>> changes;
            lock (_changedFiles)
            {
                changes = _changedFiles.ToList();
                _changedFiles.Clear();
            }
            Util util = new Util(Util.GetLocalPath(), System.Windows.Forms.Application.StartupPath);
            foreach (IGrouping<BackupSetInformation, KeyValuePair<string, BackupSetInformation>> set in changes.GroupBy(c => c.Value))
            {
                string profileName;
                lock (_watchers)
                    _profiles.TryGetValue(set.Key, out profileName);
                string mpcName = util.GetCompName(set.Key.UserAccount);
                List<RecordDetails> records = set.Select(c => new FileInfo(c.Key)).Where(f => f.Exists).Select(f => new RecordDetails
                {
                    FilePath = Util.ConvertToUnixPath(f.FullName),
                    Size = f.Length,
                    LastDateModified = f.LastWriteTime.ToString("yyyy/MM/dd HH:mm:ss"),
                    SyncDate = "NA",
                    MPCName = mpcName
                }).ToList();
                if (records.Count > 0 && EFTFileFound != null)
                    EFTFileFound(new FileFoundEventArgs
                    {
                        UserName = set.Key.UserAccount,
                        ProfileName = profileName,
                        BackupSetName = set.Key.BackupSetName,
                        BackupSetId = DedupUtility.GetBkpSetID(set.Key.BackupSetName),
                        MPCName = mpcName,
                        ListFiles = records,
                        IsFirstSet = true,
                        IsFinalSet = true,
                        IsCDPRequest = true
                    });
            }
        }
    }
}
