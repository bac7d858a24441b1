using System.Collections.Generic;

namespace GarviNix.Utility
{
    /// <summary>
    /// One backup set of an account as the backup-set XML lists it, with its items.
    /// </summary>
    public class BackupSetInformation
    {
        public string BackupSetName { get; set; }
        public string UserAccount { get; set; }
        public string ProfileName { get; set; }
        public BackupSetType BackupSetType { get; set; }
        /// <summary>
        /// Name (without ".txt") of the file in the account folder that holds the items.
        /// </summary>
        public string BakupsetFileName { get; set; }
        public List<string> BackupSetContent { get; set; }

        public BackupSetInformation()
        {
            BackupSetContent = new List<string>();
        }
    }
}
