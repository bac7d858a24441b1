/*
 * Two EventArgs types carry the engine settings, the batch of backup items and the global state to
 * handlers of EFS backup events; the backup variant adds an open-file flag and the failure variant
 * adds a Util instance.
 */
using GarviNix.Utility;
using System;
using System.Collections.Generic;
using static GarviNix.Utility.GlobalType;

namespace GarviNix.EFS
{
    public class EFSBackupEventArgs : EventArgs
    {
        public ENGINE objengine { get; set; }
        public List<LDB.BackupItem> FilesList { get; set; }
        public EVSGlobals objglobal { get; set; }
        public bool isOpenFile { get; set; }
    }

    public class EFSFailedEventArgs : EventArgs
    {
        public ENGINE objengine { get; set; }
        public List<LDB.BackupItem> FilesList { get; set; }
        public EVSGlobals objglobal { get; set; }
        public Util utilobj { get; set; }
    }
}
