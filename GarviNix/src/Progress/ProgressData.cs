/*
 * Holds running byte totals, a percentage and a transfer time for an operation, with every
 * property guarded by one lock object. Because that lock is static, it is shared by every
 * ProgressData instance. Each instance also owns its own DummyProgress, created in the
 * constructor.
 */
using System;

namespace GarviNix.Progress
{
    public class ProgressData
    {
        #region Singleton implementation
        private static readonly object _syncLock = new object();

        public ProgressData()
        {
            dummyprogress = new DummyProgress();
        }

        public DummyProgress DummyProgressInstance
        {
            get
            {
                return dummyprogress;
            }
        }
        private DummyProgress dummyprogress;
        #endregion

        public long TotalSyncFileSize
        {
            get { lock (_syncLock) { return _totalSyncFileSize; } }
            set { lock (_syncLock) { _totalSyncFileSize = value; } }
        }
        private long _totalSyncFileSize;

        public long TotalBackedUpFileSize
        {
            get { lock (_syncLock) { return _totalBackedUpFileSize; } }
            set { lock (_syncLock) { _totalBackedUpFileSize = value; } }
        }
        private long _totalBackedUpFileSize;

        public long TotalLinkedFileSize
        {
            get { lock (_syncLock) { return _totalLinkedFileSize; } }
            set { lock (_syncLock) { _totalLinkedFileSize = value; } }
        }
        private long _totalLinkedFileSize;

        public double TotalPercentageCompleted
        {
            get { lock (_syncLock) { return _totalPercentageCompleted; } }
            set { lock (_syncLock) { _totalPercentageCompleted = value; } }
        }
        private double _totalPercentageCompleted;

        public DateTime TOTAL_TRF_TIME
        {
            get { lock (_syncLock) { return _TOTAL_TRF_TIME; } }
            set { lock (_syncLock) { _TOTAL_TRF_TIME = value; } }
        }
        private DateTime _TOTAL_TRF_TIME;

        /// <summary>
        /// Resets the four numeric counters through their locked setters; TOTAL_TRF_TIME keeps its
        /// value.
        /// </summary>
        public void ClearProgressData()
        {
            TotalLinkedFileSize = 0;
            TotalBackedUpFileSize = 0;
            TotalPercentageCompleted = 0;
            TotalSyncFileSize = 0;
        }

        /// <summary>
        /// Adds the backed-up, linked and synced sizes by reading the backing fields directly,
        /// outside the lock. For example, 100 + 20 + 30 gives 150.
        /// </summary>
        public long GetTotalBackedUpSize()
        {
            return _totalBackedUpFileSize + _totalLinkedFileSize + _totalSyncFileSize;
        }

    }
}
