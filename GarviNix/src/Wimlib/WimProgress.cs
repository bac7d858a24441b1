/*
 * A mutable value type: assigning it or passing it by value copies all twelve fields, so updating
 * a copy leaves the original counters unchanged; sizes and counts are 64-bit.
 */
namespace GarviNix.Wimlib
{
    //progress structure to store Windows Imaging progress information
    public struct WimProgress
    {
        public long CurrentTransferredSize;
        public long TotalSize;
        public long SuccessCount;
        public long FailCount;
        public long TotalCount;
        public long CurrentFileSize;
        public string CurrentFileName;
        public long TotalCumulativeTransferredSize;
        public long TotalCumulativeCount;
        public long SyncCount;
        public long SyncSize;
        public long FailureSize;
    }

}
