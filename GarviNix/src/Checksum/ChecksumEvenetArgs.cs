using System;
using System.Collections.Generic;
using GarviNix.LDB;

namespace GarviNix.Checksum
{
    /// <summary>
    /// A batch of files of one backup set with their newly made checksums, on its way to the
    /// local database (ServerOperationsManager.InsertChecksums).
    /// </summary>
    public class ChecksumEvenetArgs : EventArgs
    {
        public string UserName { get; set; }

        public string ProfileName { get; set; }

        public string BackupSetName { get; set; }

        public List<RecordDetails> Rows { get; set; }

        public ChecksumEvenetArgs()
        {
            Rows = new List<RecordDetails>();
        }
    }
}
