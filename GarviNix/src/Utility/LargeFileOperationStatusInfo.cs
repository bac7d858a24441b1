namespace GarviNix.Utility
{
    /// <summary>
    /// To get detailed information about backup\restore failure and success in large file scenario
    /// </summary>
    public class LargeFileOperationStatusInfo
    {
        public bool IsFailed { get; private set; }

        public bool IsSucceded { get; private set; }

        /// <summary>
        /// To know where exactly the backup or restore cycle failed for large files
        /// </summary>
        public LargeFileBackupFailureSpot BackupFailureSpot { get; set; }

        public LargeFileRestoreFailureSpot RestoreFailureSpot { get; set; }

        public bool IsEnumerationCompleted { get; set; }
        public bool IsBackupCompleted { get; set; }
        public bool IsRestoreCompleted { get; set; }
        public bool IsSplittingCompleted { get; set; }
        public bool IsMergingCompleted { get; set; }
        public bool IsProcessed { get; set; }

        /// <summary>
        /// The backup cycle is complete only when enumeration, upload and splitting have all
        /// finished. Merging is not needed.
        /// </summary>
        public bool IsBackupCycleCompleted
        {
            get
            {
                return (IsEnumerationCompleted
                    && IsBackupCompleted
                    && IsSplittingCompleted);
            }
        }

        /// <summary>
        /// The restore cycle needs merging instead of splitting.
        /// </summary>
        public bool IsRestoreCycleCompleted
        {
            get
            {
                return (IsEnumerationCompleted
                    && IsMergingCompleted
                    && IsRestoreCompleted);
            }
        }

        public string FailureReason { get; private set; }

        /// <summary>
        /// Both outcomes start false. IsFailed and IsSucceded are set independently, so both can be
        /// true.
        /// </summary>
        public LargeFileOperationStatusInfo()
        {
            IsFailed = false;
            IsSucceded = false;

            BackupFailureSpot = LargeFileBackupFailureSpot.NotFailed;
            RestoreFailureSpot = LargeFileRestoreFailureSpot.NotFailed;
        }

        /// <summary>
        /// To set backup failure information
        /// </summary>
        /// <param name="failureSpot"></param>
        /// <param name="failureReason"></param>
        public void SetFailureInfo(LargeFileBackupFailureSpot failureSpot, string failureReason)
        {
            IsFailed = true;
            BackupFailureSpot = failureSpot;
            FailureReason = failureReason;
        }

        /// <summary>
        /// To set restore failure information
        /// </summary>
        /// <param name="failureSpot"></param>
        /// <param name="failureReason"></param>
        public void SetFailureInfo(LargeFileRestoreFailureSpot failureSpot, string failureReason)
        {
            IsFailed = true;
            RestoreFailureSpot = failureSpot;
            FailureReason = failureReason;
        }

        public void SetSuccess()
        {
            IsSucceded = true;
        }
    }
}
