/*
 * Event data object that carries one file path, set through its constructor and changeable
 * afterwards.
 */
using System;

namespace GarviNix.BackupRestore
{
    public class StreamFileMergingSuccededEventArgs : EventArgs
    {
        public string FilePath { get; set; }
        public StreamFileMergingSuccededEventArgs(string filepath) 
        {
            FilePath = filepath;
        }
    }
}
