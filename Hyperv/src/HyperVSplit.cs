namespace Hyperv
{
    /// <summary>
    /// The state of the disk split that runs beside a Hyper-V backup, shared by the threads of one
    /// process: whether it started, was cancelled, failed or finished.
    /// </summary>
    public sealed class HyperVSplit
    {
        public static HyperVSplit Instance { get; } = new HyperVSplit();

        private HyperVSplit()
        {
        }

        public volatile bool isSplitStarted;
        public volatile bool cancelSplitOp;
        public volatile bool isSplitGenerationFailed;
        public volatile bool isSplitGenerationCompleted;
        public volatile bool isSplitOperationCompleted;
        public volatile bool isBackupOperationCompleted;
    }

    /// <summary>A changed range of a virtual disk: Length bytes from byte Start.</summary>
    public class ChangeData
    {
        public long Start { get; set; }

        public long Length { get; set; }
    }
}
