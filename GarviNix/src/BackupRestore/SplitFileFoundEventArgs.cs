/*
 * Event data linking a split file to its master file: the manager looks up the controller by
 * MasterFilePath and queues SplitFilePath.
 */
using System;
namespace GarviNix.BackupRestore
{
    public class SplitFileFoundEventArgs : EventArgs
    {      
        public SplitFileFoundEventArgs(string masterFilePath, string splitFilePath)
        {
            SplitFilePath = splitFilePath;
            MasterFilePath = masterFilePath;
        }
        public string SplitFilePath { get; set; }
        public string MasterFilePath { get; set; }
    }
}
