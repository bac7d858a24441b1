namespace BriveDor.ViewModels.ServerBackup
{
    /// <summary>
    /// The end of a server backup or restore job as its summary record stores it (Util.WriteToXMLFile;
    /// the log viewer reads 1 as success, 0 as failure, 2 as cancelled by the user).
    /// </summary>
    public class BackupSummary
    {
        public enum ResultType
        {
            JOB_FAILED = 0,
            JOB_SUCCESS = 1,
            JOB_TERMINATION = 2
        }
    }

    public enum EndStatus
    {
        Failed = 0,
        Sucess = 1,
        Cancelled = 2
    }

    /// <summary>
    /// Characters the Exchange helper's files separate their entries with.
    /// </summary>
    public static class SpecialCharacters
    {
        public const char Backspace = '\b';
    }
}
