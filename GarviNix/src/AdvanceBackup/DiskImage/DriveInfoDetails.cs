using System;

namespace GarviNix.AdvanceBackup.DiskImage
{
    /// <summary>
    /// One drive offered for a disk image backup.
    /// </summary>
    [Serializable]
    public class DriveInfoDetails
    {
        public string DriveName { get; set; }
        public string VolumeLabel { get; set; }
        public string DriveFormat { get; set; }
        public long TotalSize { get; set; }
        public long FreeSpace { get; set; }
        public bool IsSystemDrive { get; set; }
    }
}
