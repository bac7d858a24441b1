using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using GarviNix.Checksum;
using GarviNix.LDB;
using GarviNix.TCP;
using GarviNix.Utility;

namespace GarviNix.Checkum
{
    /// <summary>
    /// Makes the checksums of the files of one backup set (dedup accounts store files by
    /// checksum) and hands them, in batches, to the local database. Each batch has an id until
    /// the database has taken it (RemoveChecksumId). Setting StopChecksumCreation ends the run.
    /// </summary>
    public class ChecksumInvoker
    {
        public event EventHandler<ChecksumInvokerEventArgs> ChecksumCreationFinishedSignal;
        public event EventHandler<ChecksumInvokerEventArgs> OnlyChecksumCreationFinishedSignal;

        public const string CHECKSUM_NA = "000000000000000000000000000000NA";
        private const int CHECKSUM_BATCH_SIZE = 1000;
        private static readonly TimeSpan DB_INSERTION_WAIT = TimeSpan.FromSeconds(30);

        private BackupSetInfo backupSetInfo;
        private bool isBackgroundRequest;
        private Util objUtil;
        private HashSet<string> pendingChecksumIds = new HashSet<string>();
        private Thread checksumThread = null;

        public string Sync_GUID { get; private set; }

        public bool StopChecksumCreation { get; set; }

        public bool IsChecksumCreationFinished { get; private set; }

        /// <summary>
        /// Reset while new records of the set are being queued for the local database (and set
        /// again when their insertion has started); a checksum batch waits for it, at most
        /// DB_INSERTION_WAIT, so that it updates records that are already there.
        /// </summary>
        public ManualResetEvent DBInsertionStartedEvent { get; private set; }

        public int ChecksumsCount
        {
            get { lock (pendingChecksumIds) { return pendingChecksumIds.Count; } }
        }

        public ChecksumInvoker(BackupSetInfo bkpSetInfo, bool isBackgroundRequest)
        {
            backupSetInfo = bkpSetInfo;
            this.isBackgroundRequest = isBackgroundRequest;
            objUtil = new Util(Util.GetLocalPath(), System.Windows.Forms.Application.StartupPath, bkpSetInfo.ProfileName);
            Sync_GUID = Guid.NewGuid().ToString();
            DBInsertionStartedEvent = new ManualResetEvent(true);
            IsChecksumCreationFinished = true;
        }

        public void RunChecksumCreation()
        {
            IsChecksumCreationFinished = false;
            StopChecksumCreation = false;
            checksumThread = new Thread(CreateChecksums);
            checksumThread.IsBackground = true;
            checksumThread.Start();
        }

        public void RemoveChecksumId(string checksumId)
        {
            lock (pendingChecksumIds)
            {
                pendingChecksumIds.Remove(checksumId);
            }
        }

        public void ClearChecksums()
        {
            lock (pendingChecksumIds)
            {
                pendingChecksumIds.Clear();
            }
        }

        /// <summary>
        /// Lower-case hex MD5 of a file's content, the checksum the dedup store keys files by.
        /// </summary>
        public static string ComputeChecksum(string filePath)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                StringBuilder sb = new StringBuilder(32);
                foreach (byte b in md5.ComputeHash(stream))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>
        /// Fills Checksum (and size and time) of the given records from the files on disk; a file
        /// that cannot be read gets the NA checksum.
        /// </summary>
        public static void FillChecksums(List<RecordDetails> records)
        {
            foreach (RecordDetails record in records)
            {
                string localPath = Util.ConvertToWinPath(record.FilePath);
                try
                {
                    FileInfo fi = new FileInfo(localPath);
                    record.Size = fi.Length;
                    if (string.IsNullOrEmpty(record.LastDateModified))
                        record.LastDateModified = fi.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                    record.Checksum = ComputeChecksum(localPath);
                }
                catch
                {
                    record.Checksum = CHECKSUM_NA;
                }
            }
        }

        private void CreateChecksums()
        {
            try
            {
                List<string> lstContent = new List<string>();
                objUtil.GetBackupSetContent(backupSetInfo.BackupsetName, backupSetInfo.UserName, ref lstContent);
                List<RecordDetails> batch = new List<RecordDetails>();
                foreach (string item in lstContent)
                {
                    IEnumerable<string> files;
                    if (Directory.Exists(item))
                        files = Directory.EnumerateFiles(item, "*", SearchOption.AllDirectories);
                    else if (File.Exists(item))
                        files = new string[] { item };
                    else
                        continue;

                    foreach (string file in files)
                    {
                        if (StopChecksumCreation)
                            return;
                        batch.Add(new RecordDetails { FilePath = Util.ConvertToUnixPath(file) });
                        if (batch.Count >= CHECKSUM_BATCH_SIZE)
                        {
                            SendBatch(batch);
                            batch = new List<RecordDetails>();
                        }
                    }
                }
                if (batch.Count > 0 && !StopChecksumCreation)
                    SendBatch(batch);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ChecksumInvoker.CreateChecksums - " + ex.ToString());
            }
            finally
            {
                IsChecksumCreationFinished = true;
                ChecksumInvokerEventArgs args = new ChecksumInvokerEventArgs(backupSetInfo.BackupsetName, backupSetInfo.ProfileName);
                if (OnlyChecksumCreationFinishedSignal != null)
                    OnlyChecksumCreationFinishedSignal(this, args);
                if (ChecksumCreationFinishedSignal != null)
                    ChecksumCreationFinishedSignal(this, args);
            }
        }

        private void SendBatch(List<RecordDetails> batch)
        {
            FillChecksums(batch);
            DBInsertionStartedEvent.WaitOne(DB_INSERTION_WAIT);
            string checksumId = Guid.NewGuid().ToString();
            lock (pendingChecksumIds)
            {
                pendingChecksumIds.Add(checksumId);
            }
            ServerOperationsManager.Instance.InsertChecksums(new ChecksumEvenetArgs
            {
                UserName = backupSetInfo.UserName,
                ProfileName = backupSetInfo.ProfileName,
                BackupSetName = backupSetInfo.BackupsetName,
                Rows = batch
            });
        }
    }
}
