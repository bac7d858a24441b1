/*
 * Declares three processing states whose implicit values run 0, 1 and 2, with UnInitialized as the
 * default.
 */
using GarviNix.BackupRestore;

namespace GarviNix.BackupRestore
{
    public enum LinkQueueProcessingStatus
    {
        UnInitialized,
        Initialized,
        Completed,
    }
}
