/*
 * Carries one progress report as settable properties: status, percentage, elapsed and remaining
 * time, file counts, cumulative size, transfer rate and current file name, all strings except the
 * incremental-backup flag.
 */
using GarviNix.TCP;

namespace GarviNix.AdvanceBackup.SQL
{
    public class SQLParserResponse
    {
        public string ProgressStatus { get; set; }
        public string ProgressPercentage { get; set; }
        public string TotElapsedTime { get; set; }
        public string TotTimeLeft { get; set; }
        public bool IsIncrementalBackup { get; set; }
        public string CompletedFiles { get; set; }
        public string RemainingFiles { get; set; }
        public string fCumSize { get; set; }
        public string fTottrfrate { get; set; }
        public string fileName { get; set; }
    }
}
