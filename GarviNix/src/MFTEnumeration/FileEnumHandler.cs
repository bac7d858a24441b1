using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GarviNix.LDB;
using GarviNix.TCP;
using GarviNix.Utility;

namespace GarviNix.MFTEnumeration
{
    /// <summary>
    /// Scans the items of a backup set in the service and hands the files found to the local
    /// database in batches, reporting progress and totals on the way. Requests are run one at a
    /// time, in the order queued.
    /// </summary>
    public class FileEnumHandler
    {
        public delegate void FileFoundHandler(FileFoundEventArgs args);
        public delegate void FileStatisticsDelegate(BackupStatisticsEventArgs args);
        public delegate void BackupSetEnumStatusChanged(object sender, BackupSetEnumStatusChangedArgs e);
        public delegate void DatabaseDeleteRequestHandler(object sender, DeleteDatabaseRequestArgs args);
        public delegate void DatabaseRenameRequestHandler(object sender, RenameDatabaseRequestArgs args);

        public event FileFoundHandler FileFound;
        public event FileStatisticsDelegate FileStatisticsReported;
        public event BackupSetEnumStatusChanged BackupSetEnumerationStatusChanged;
        public event DatabaseDeleteRequestHandler DatabaseDeleteRequested;
        public event DatabaseRenameRequestHandler DatabaseRenameRequested;

        private const int BATCH_SIZE = 1000;
        private const string DATE_FORMAT = "yyyy/MM/dd HH:mm:ss";

        private static readonly object _lock = new object();
        private static FileEnumHandler _instance;

        private readonly BlockingCollection<FileEnumRequest> _requests = new BlockingCollection<FileEnumRequest>();
        private readonly ConcurrentDictionary<string, bool> _enumInProgress = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, HashSet<string>> _pendingSetIds = new ConcurrentDictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, BackupSetEnumData> _enumData = new ConcurrentDictionary<string, BackupSetEnumData>(StringComparer.OrdinalIgnoreCase);
        private readonly Util _util;

        public static FileEnumHandler Instance
        {
            get
            {
                lock (_lock)
                {
                    if (_instance == null)
                        _instance = new FileEnumHandler();
                    return _instance;
                }
            }
        }

        private FileEnumHandler()
        {
            _util = new Util(Util.GetLocalPath(), Application.StartupPath);
            Thread worker = new Thread(Run) { IsBackground = true, Name = "FileEnumHandler" };
            worker.Start();
        }

        /// <summary>
        /// Queues a request; a full scan of a set that is already waiting is not queued twice.
        /// </summary>
        public void EnqueueRequest(FileEnumRequest request)
        {
            lock (_requests)
            {
                bool isFullScan = request.ListItemsChanged == null || request.ListItemsChanged.Count == 0;
                if (isFullScan && request.BkpSetChangeType != BackupSetChangeType.REMOVE
                    && _requests.Any(r => r.Equals(request) && (r.ListItemsChanged == null || r.ListItemsChanged.Count == 0)))
                    return;
                _requests.Add(request);
            }
        }

        public bool IsEnumInProgress(string backupSetName)
        {
            bool running;
            return backupSetName != null && _enumInProgress.TryGetValue(backupSetName, out running) && running;
        }

        /// <summary>
        /// True while files found for the set are still on their way into the database.
        /// </summary>
        public bool IsDBMergeInProgress(string backupSetName)
        {
            HashSet<string> ids;
            if (backupSetName == null || !_pendingSetIds.TryGetValue(backupSetName, out ids))
                return false;
            lock (ids)
                return ids.Count > 0;
        }

        public void AddSetId(string backupSetName, string setId)
        {
            HashSet<string> ids = _pendingSetIds.GetOrAdd(backupSetName, name => new HashSet<string>());
            lock (ids)
                ids.Add(setId);
        }

        /// <summary>
        /// Called by the database worker once the last request of a set id is written.
        /// </summary>
        public void DBRequestCompleted(string backupSetName, string setId)
        {
            HashSet<string> ids;
            if (backupSetName != null && setId != null && _pendingSetIds.TryGetValue(backupSetName, out ids))
            {
                lock (ids)
                    ids.Remove(setId);
            }
        }

        public void UpdateEnumDataDictionary(string backupSetName, long totalFileCount, long totalFileSize)
        {
            _enumData[backupSetName] = new BackupSetEnumData { TotalFileCount = totalFileCount, TotalFileSize = totalFileSize };
        }

        public void ClearAllBackupsetsEnumData()
        {
            _enumData.Clear();
        }

        public void ClearAllBackupsetsEnumData(string backupSetName)
        {
            if (string.IsNullOrEmpty(backupSetName))
            {
                ClearAllBackupsetsEnumData();
                return;
            }
            BackupSetEnumData removed;
            _enumData.TryRemove(backupSetName, out removed);
        }

        private void Run()
        {
            foreach (FileEnumRequest request in _requests.GetConsumingEnumerable())
            {
                _enumInProgress[request.BackupSetName] = true;
                try
                {
                    RaiseStatusChanged(request.BackupSetName, true);
                    if (request.BkpSetChangeType == BackupSetChangeType.REMOVE)
                        RequestDelete(request);
                    else
                        Enumerate(request);
                }
                catch (Exception ex)
                {
                    _util.Write_Trace("[Enumeration]: Error in FileEnumHandler for " + request.BackupSetName + ": " + ex);
                }
                finally
                {
                    _enumInProgress[request.BackupSetName] = false;
                    RaiseStatusChanged(request.BackupSetName, false);
                }
            }
        }

        private void RaiseStatusChanged(string backupSetName, bool isStarted)
        {
            if (BackupSetEnumerationStatusChanged != null)
                BackupSetEnumerationStatusChanged(this, new BackupSetEnumStatusChangedArgs { BackupSetName = backupSetName, IsStarted = isStarted });
        }

        /// <summary>
        /// Items taken out of the set leave the database (folders end with '/').
        /// </summary>
        private void RequestDelete(FileEnumRequest request)
        {
            if (DatabaseDeleteRequested == null)
                return;
            DeleteDatabaseRequestArgs args = new DeleteDatabaseRequestArgs
            {
                DeletionInfo = new DeletionData { UserName = request.UserName, ProfileName = request.ProfileName, BackupSetName = request.BackupSetName },
                FolderPathList = request.ListItemsChanged.Select(item => Util.ConvertToUnixPath(item.TrimEnd('\\')) + (Directory.Exists(item) ? "/" : string.Empty)).ToList(),
                IsCDPRequest = request.IsCDPRequest
            };
            DatabaseDeleteRequested(this, args);
        }

        private void Enumerate(FileEnumRequest request)
        {
            List<string> items = new List<string>();
            _util.GetBackupSetContent(request.BackupSetName, request.UserName, ref items);
            List<string> roots = request.ListItemsChanged != null && request.ListItemsChanged.Count > 0 ? request.ListItemsChanged : items;

            string setId = Guid.NewGuid().ToString();
            string mpcName = _util.GetCompName(request.UserName);
            AddSetId(request.BackupSetName, setId);

            List<RecordDetails> batch = new List<RecordDetails>();
            List<Statistics> itemStatistics = new List<Statistics>();
            long totalCount = 0, totalSize = 0;
            bool isFirstSet = true;
            foreach (string root in roots.Where(r => !string.IsNullOrWhiteSpace(r)))
            {
                long count = 0, size = 0;
                foreach (FileInfo file in EnumerateFiles(root.Trim(), request))
                {
                    batch.Add(new RecordDetails
                    {
                        FilePath = file.FullName,
                        Size = file.Length,
                        LastDateModified = file.LastWriteTime.ToString(DATE_FORMAT),
                        SyncDate = "NA",
                        MPCName = mpcName
                    });
                    count++;
                    size += file.Length;
                    if (batch.Count == BATCH_SIZE)
                    {
                        RaiseFileFound(request, setId, mpcName, batch, isFirstSet, false);
                        batch = new List<RecordDetails>();
                        isFirstSet = false;
                        RaiseStatistics(request, totalCount + count, totalSize + size);
                    }
                }
                itemStatistics.Add(new Statistics { Count = count.ToString(), Size = size.ToString(), IsEnumCompleted = true });
                totalCount += count;
                totalSize += size;
            }
            RaiseFileFound(request, setId, mpcName, batch, isFirstSet, true);
            RaiseStatistics(request, totalCount, totalSize);
            UpdateEnumDataDictionary(request.BackupSetName, totalCount, totalSize);
            if (request.ListItemsChanged == null || request.ListItemsChanged.Count == 0)
                EnumerationStatistics.Instance.UpdateStatistics(request.UserName, request.BackupSetName,
                    new Statistics { Count = totalCount.ToString(), Size = totalSize.ToString(), IsEnumCompleted = true }, itemStatistics);
        }

        /// <summary>
        /// The files under one backup set item that are not excluded. A folder that cannot be read
        /// is recorded as permission denied and skipped.
        /// </summary>
        private IEnumerable<FileInfo> EnumerateFiles(string root, FileEnumRequest request)
        {
            if (ExcludedItems.Instance.IsExcluded(root))
                yield break;
            if (File.Exists(root))
            {
                yield return new FileInfo(root);
                yield break;
            }
            Stack<string> folders = new Stack<string>();
            if (Directory.Exists(root))
                folders.Push(root);
            while (folders.Count > 0)
            {
                string folder = folders.Pop();
                string[] files, subFolders;
                try
                {
                    files = Directory.GetFiles(folder);
                    subFolders = Directory.GetDirectories(folder);
                }
                catch (UnauthorizedAccessException)
                {
                    ServerOperationsManager.Instance.Folder_PermissionDenied(Util.ConvertToUnixPath(folder.TrimEnd('\\', '/')) + "/", request.UserName,
                        request.ProfileName, request.BackupSetName, _util.GetCompName(request.UserName));
                    continue;
                }
                catch (IOException)
                {
                    continue;
                }
                foreach (string file in files.Where(f => !ExcludedItems.Instance.IsExcluded(f)))
                    yield return new FileInfo(file);
                foreach (string subFolder in subFolders.Where(d => !ExcludedItems.Instance.IsExcluded(d)))
                    folders.Push(subFolder);
            }
        }

        private void RaiseFileFound(FileEnumRequest request, string setId, string mpcName, List<RecordDetails> batch, bool isFirstSet, bool isFinalSet)
        {
            if (FileFound == null)
                return;
            FileFound(new FileFoundEventArgs
            {
                UserName = request.UserName,
                ProfileName = request.ProfileName,
                BackupSetName = request.BackupSetName,
                BackupSetId = DedupUtility.GetBkpSetID(request.BackupSetName),
                SetID = setId,
                MPCName = mpcName,
                ListFiles = batch,
                IsFirstSet = isFirstSet,
                IsFinalSet = isFinalSet,
                IsCDPRequest = request.IsCDPRequest
            });
        }

        private void RaiseStatistics(FileEnumRequest request, long totalCount, long totalSize)
        {
            if (FileStatisticsReported != null)
                FileStatisticsReported(new BackupStatisticsEventArgs
                {
                    Source = StatisticsSource.MainProcess,
                    BackupSetName = request.BackupSetName,
                    ProfileName = request.ProfileName,
                    TotalFileCount = totalCount,
                    TotalFileSize = totalSize
                });
        }
    }
}
