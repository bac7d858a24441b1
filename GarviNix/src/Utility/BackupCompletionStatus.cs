/*
 * Declares status enums for backup and restore runs: how a backup finished, where a missing file
 * was found, whether backup runs during or after checksumming, and the stage at which a large-file
 * backup or restore stopped. In four of the five enums the first member, value 0 and so the
 * default of an unset field, means no outcome yet; for FileNotFoundLocation the default is
 * Enumeration.
 */
namespace GarviNix.Utility
{
    public enum BackupCompletionStatus
    {
        NotCompleted,
        CompletedSuccessfully,
        CompletedWithErrors,
        CompletedSuccessfullyWithConfigFile,
    }

    public enum FileNotFoundLocation
    {
        Enumeration,
        Backup,
    }

    public enum DedupBackupStrategy
    {
        None,
        BackupDuringChecksum,
        BackupAfterChecksum,
    }

    public enum LargeFileBackupFailureSpot
    {
        NotFailed,
        FailedAtSyncCheck,
        FailedAtFileSplitting,
        FailedAtEnumeration,
        FailedAtBackup,
        FailedAtSnapshotCreation,
    }

    public enum LargeFileRestoreFailureSpot
    {
        NotFailed,
        FailedAtMetadataReceive,
        FailedAtFileMerging,
        FailedAtEnumeration,
        FailedAtRestore,
        FailedAtIntegrityCheck,
        FailedAtEsxiRestore,
        FailedAtHyperManagerRestore,
    }
}
