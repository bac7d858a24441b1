/*
 * Holds one backup set's total file count and total size, both zero until set.
 */
using System;

namespace GarviNix.TCP
{
    [Serializable]
    public class BackupSetEnumData
    {
        public  long TotalFileCount { get; set; }
        public long TotalFileSize { get; set; }

        public BackupSetEnumData()
        {
            TotalFileCount = 0;
            TotalFileSize = 0;
        }
    }
}
