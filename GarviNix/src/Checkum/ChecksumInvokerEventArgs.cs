/*
 * Carries the backup set and profile names from a checksum worker's finished events, which the
 * manager uses to find and stop that set's worker.
 */
using System;

namespace GarviNix.Checkum
{
    public class ChecksumInvokerEventArgs : EventArgs
    {
        public string BackupSetName { get; set; }

        public string ProfileName { get; set; }

        public ChecksumInvokerEventArgs(string backupsetName, string profileName)
        {
            this.BackupSetName = backupsetName;
            this.ProfileName = profileName;
        }
    }
}
