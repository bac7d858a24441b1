using System.Collections.Generic;

namespace GarviNix.Utility
{
    /// <summary>
    /// One backup set of a user account as read from the backup set file.
    /// </summary>
    public class BackupSetInformation
    {
        public string BackupSetName { get; set; }
        public string UserAccount { get; set; }
        public List<string> BackupSetContent { get; set; }
        public bool isBackupButtonEnabled { get; set; }
        public string ProfileName { get; set; }
        public BackupSetType BackupSetType { get; set; }
        /// <summary>
        /// Name (without ".txt") of the file in the account folder that holds the items.
        /// </summary>
        public string BakupsetFileName { get; set; }

        public BackupSetInformation()
        {
            BackupSetContent = new List<string>();
        }
    }
}
