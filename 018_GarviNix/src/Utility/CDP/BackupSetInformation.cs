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

        public BackupSetInformation()
        {
            BackupSetContent = new List<string>();
        }
    }
}
