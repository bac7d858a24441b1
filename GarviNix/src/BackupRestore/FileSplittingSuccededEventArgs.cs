/*
 * Event data holding a single file path, set by the constructor and settable afterwards.
 */
using System;

namespace GarviNix.BackupRestore
{
    public class FileSplittingSuccededEventArgs : EventArgs
    {
        public FileSplittingSuccededEventArgs(string filepath)
        {
            FilePath = filepath;
        }
        public string FilePath { get; set; }
    }
}
