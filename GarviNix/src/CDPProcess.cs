using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GarviNix.Checksum;
using GarviNix.Checkum;
using GarviNix.LDB;
using GarviNix.MFTEnumeration;
using GarviNix.TCP;
using GarviNix.Utility;

namespace GarviNix
{
    /// <summary>
    /// Continuous data protection for one profile: files that changed (a dump file, a list from
    /// the enumeration or a changed folder) get their checksums made on a worker thread, and the
    /// checksums go to the local database.
    /// </summary>
    public class CDPProcess
    {
        private class CDPWorkItem
        {
            public string BackupSetName;
            public List<RecordDetails> Records;
        }

        private string userName;
        private string profileName;
        private Util objUtil;
        private Queue<CDPWorkItem> cdpQueue = new Queue<CDPWorkItem>();
        private HashSet<string> runningSetIds = new HashSet<string>();
        private Thread workerThread = null;
        private bool isProcessing = false;
        private bool stopRequested = false;

        public bool IsTempMergeChecksumCalculationInQueue { get; set; }

        public CDPProcess(string userName, string profileName)
        {
            this.userName = userName;
            this.profileName = profileName;
            objUtil = new Util(Util.GetLocalPath(), System.Windows.Forms.Application.StartupPath, profileName);
        }

        private string DefaultBackupSetName
        {
            get { return "Default BackupSet_" + profileName; }
        }

        /// <summary>
        /// A dump file of changed files, one per line (the path is the first '>'-separated field).
        /// </summary>
        public void AddToCDPProcessQueue(CDPProcessArgs args)
        {
            List<RecordDetails> records = new List<RecordDetails>();
            if (File.Exists(args.DumpFileName))
            {
                foreach (string line in File.ReadAllLines(args.DumpFileName))
                {
                    if (!string.IsNullOrEmpty(line))
                        records.Add(new RecordDetails { FilePath = line.Split('>')[0] });
                }
            }
            Enqueue(string.IsNullOrEmpty(args.BackupsetName) ? DefaultBackupSetName : args.BackupsetName, records);
        }

        public void AddToCDPProcessQueue(FileFoundEventArgs args)
        {
            Enqueue(string.IsNullOrEmpty(args.BackupSetName) ? DefaultBackupSetName : args.BackupSetName, new List<RecordDetails>(args.ListFiles));
        }

        /// <summary>
        /// A folder whose content changed under the CDP set guid: its files are queued.
        /// </summary>
        public void AddToCDPEnumList(string guid, string folderPath)
        {
            List<RecordDetails> records = new List<RecordDetails>();
            string localFolder = Util.ConvertToWinPath(folderPath);
            if (Directory.Exists(localFolder))
            {
                foreach (string file in Directory.GetFiles(localFolder))
                    records.Add(new RecordDetails { FilePath = Util.ConvertToUnixPath(file) });
            }
            objUtil.Write_Trace("[CDP] " + guid + " : " + records.Count + " files queued from " + folderPath);
            Enqueue(DefaultBackupSetName, records);
        }

        public void AddSetId(string profileName, string setId)
        {
            lock (runningSetIds)
            {
                runningSetIds.Add(setId);
            }
        }

        public void RemoveSetID(string profileName, string setId)
        {
            lock (runningSetIds)
            {
                runningSetIds.Remove(setId);
            }
        }

        public bool IsCDPChecksumRunning()
        {
            lock (cdpQueue)
            {
                lock (runningSetIds)
                {
                    return isProcessing || cdpQueue.Count > 0 || runningSetIds.Count > 0;
                }
            }
        }

        public void StopCDPChecksumCreation()
        {
            lock (cdpQueue)
            {
                stopRequested = true;
                cdpQueue.Clear();
            }
        }

        public void WriteCDPChecksumTrace()
        {
            lock (cdpQueue)
            {
                objUtil.Write_Trace(string.Format("[CDP] Profile {0}: {1} batches queued, processing: {2}, sets running: {3}, temp merge queued: {4}",
                    profileName, cdpQueue.Count, isProcessing, runningSetIds.Count, IsTempMergeChecksumCalculationInQueue));
            }
        }

        private void Enqueue(string backupSetName, List<RecordDetails> records)
        {
            if (records.Count == 0)
                return;
            lock (cdpQueue)
            {
                stopRequested = false;
                cdpQueue.Enqueue(new CDPWorkItem { BackupSetName = backupSetName, Records = records });
                if (workerThread == null || !workerThread.IsAlive)
                {
                    isProcessing = true;
                    workerThread = new Thread(ProcessQueue);
                    workerThread.IsBackground = true;
                    workerThread.Start();
                }
            }
        }

        private void ProcessQueue()
        {
            while (true)
            {
                CDPWorkItem item;
                lock (cdpQueue)
                {
                    if (cdpQueue.Count == 0 || stopRequested)
                    {
                        isProcessing = false;
                        return;
                    }
                    item = cdpQueue.Dequeue();
                }
                try
                {
                    ChecksumInvoker.FillChecksums(item.Records);
                    ServerOperationsManager.Instance.InsertChecksums(new ChecksumEvenetArgs
                    {
                        UserName = userName,
                        ProfileName = profileName,
                        BackupSetName = item.BackupSetName,
                        Rows = item.Records
                    });
                }
                catch (Exception ex)
                {
                    objUtil.Write_Trace("Error in CDPProcess.ProcessQueue - " + ex.ToString());
                }
            }
        }
    }
}
