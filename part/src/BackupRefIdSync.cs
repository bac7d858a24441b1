using System;
using System.Threading;

/// <summary>
/// Post-processing sync handler for backup engine.
/// Runs sync operations after batch uploads.
/// </summary>
public partial class CBackupRefIdSyncHandler : ElmeRaPostProcessor
{
    private string m_localSerialNumber;
    private bool m_isSerialInitialized;
    private object m_syncLock;

    public CBackupRefIdSyncHandler ()
    {
        m_localSerialNumber = "0";
        m_isSerialInitialized = false;
        m_syncLock = new object ();
    }

    /// <summary>
    /// Initialize local serial number at startup.
    /// Ensures serial is loaded before any sync operations.
    /// </summary>
    public void PrimeLocalSerialNumber()
    {
        lock (m_syncLock)
        {
            InitializeSerialNumber();
        }
        GC.KeepAlive (this);
    }

    /// <summary>
    /// Sync refIds and serial numbers for uploaded files.
    /// Runs asynchronously without blocking backup operations.
    /// </summary>
    public void SyncRefIdsForUploadedFiles(int delayMs)
    {
        CBackupRefIdSyncWorkItem workItem = new CBackupRefIdSyncWorkItem();
        workItem.Handler = this;
        workItem.DelayMs = delayMs;
        // Returns as soon as the item is queued. The sync itself runs later on a pool thread, so
        // the caller never waits for it.
        ThreadPool.QueueUserWorkItem(new WaitCallback(BackupRefIdSyncWorker), workItem);
        GC.KeepAlive (this);
    }

    /// <summary>
    /// Called after batch upload completes, triggers async sync.
    /// </summary>
    public virtual void OnBatchUploaded()
    {
        // Every batch queues its own worker with a one-second delay, so several quick batches
        // produce several pending syncs.
        SyncRefIdsForUploadedFiles(1000);
    }

    /// <summary>
    /// Worker callback for backup refId sync.
    /// Runs on threadpool, no blocking of backup operations.
    /// </summary>
    private void BackupRefIdSyncWorker(object state)
    {
        CBackupRefIdSyncWorkItem workItem = (CBackupRefIdSyncWorkItem)state;
        // Handler must be set, which line 82 always does. Otherwise the worker does nothing.
        if (workItem != null && workItem.Handler != null)
        {
            int delayMs = workItem.DelayMs;
            // A zero or negative delay skips the sleep and the sync starts at once.
            if (delayMs > 0)
            {
                Thread.Sleep(delayMs);
            }
            
            // This is the same lock PrimeLocalSerialNumber takes, so priming and queued workers
            // run one at a time and never interleave serial loading with syncing.
            lock(m_syncLock)
            {
                InitializeSerialNumber();
                ProcessSyncForUploadedFiles();
            }
            GC.KeepAlive (this);
        }
    }
}

/// <summary>
/// Work item for backup refId sync callback.
/// </summary>
internal class CBackupRefIdSyncWorkItem
{
    public CBackupRefIdSyncHandler Handler;
    public int DelayMs;
    
    public CBackupRefIdSyncWorkItem ()
    {
    }
}
