/*
 * Event data for a failed split: the manager records FailureReason as the file's failure and sets
 * the global abort flag when IsAbortRequired is true.
 */
using System;

namespace GarviNix.BackupRestore
{
    public class FileSplittingFailedEventArgs : EventArgs
    {
        public FileSplittingFailedEventArgs(string filepath, string failureReason, bool isAbortRequired)
        {
            FilePath = filepath;
            FailureReason = failureReason;
            IsAbortRequired = isAbortRequired;
        }
        public string FilePath { get; set; }
        public string FailureReason { get; set; }
        public bool IsAbortRequired { get; set; }
    }
}
