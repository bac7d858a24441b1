namespace GarviNix.SplitfileSnapshotBackup
{
    /// <summary>
    /// Volume and VSS work of the split-file snapshot backup: the same volume scan, VSS start and
    /// SystemBackUp.exe launch as the default backup snapshot.
    /// </summary>
    public class SnapshotUtility : GarviNix.DefaultBackupSnapshot.Utility
    {
        public SnapshotUtility(string startupPath, string localPath)
            : base(startupPath, localPath)
        {
        }

        /// <summary>First attempt: the helper with the selected volumes.</summary>
        public void LaunchSystemBkpProcess_New(string sExePathAndName, string cmdline, string termfile, string strAdmStatus)
        {
            LaunchSystemBkpProcess(sExePathAndName, cmdline, termfile, strAdmStatus);
        }

        /// <summary>Fallback attempt: the helper with one volume at a time.</summary>
        public new void LaunchSystemBkpProcess(string sExePathAndName, string cmdline, string termfile, string strAdmStatus)
        {
            base.LaunchSystemBkpProcess(sExePathAndName, cmdline, termfile, strAdmStatus);
        }
    }
}
