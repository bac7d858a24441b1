namespace BriveDor.DiskImageBackup
{
    /// <summary>
    /// Result slot of a command a disk image restore runs; the restore reads each command's
    /// output from RestoreUtil instead.
    /// </summary>
    public class ProcessExecutionResult
    {
    }
}
