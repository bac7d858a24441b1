using GarviNix.LDB;

namespace GarviNix.MFTEnumeration
{
    /// <summary>
    /// Looks up the ids of backup sets.
    /// </summary>
    public class BackupSetManager
    {
        private static readonly BackupSetManager _instance = new BackupSetManager();

        public static BackupSetManager Instance
        {
            get { return _instance; }
        }

        private BackupSetManager()
        {
        }

        public string GetBkpsetID(string backupSetName)
        {
            return DedupUtility.GetBkpSetID(backupSetName);
        }
    }
}
