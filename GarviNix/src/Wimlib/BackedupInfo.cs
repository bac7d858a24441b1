/*
 * A mutable holder of file counts, byte sizes, start and end times and an integer status for one
 * backup; it has no logic, so callers must keep the values consistent.
 */
using System;

namespace GarviNix.Wimlib
{
    /// <summary>
    /// Single Backup Info holder
    /// </summary>
    public class BackedupInfo
    {
        public long TotalFilesCount { get; set; }
        public long SuccessCount { get; set; }
        public  long FailedCount { get; set; }
        public  long SyncFilesCount { get; set; }
        public  long BackedupSize { get; set; }
        public long TotalBackedupSize { get; set; }
        public  long ProcessedSize { get; set; }
        public long DuplicateFilesCount { get; set; }
        public DateTime StartTime { get; set; }
        public  DateTime EndTime { get; set; }
        public int Status { get; set; }
    }

}
