using System;
using System.Collections.Generic;
using System.IO;

namespace GarviNix.AdvanceBackup.DiskImage
{
    /// <summary>
    /// Drives that a disk image backup can take: the fixed drives that are ready.
    /// </summary>
    public class DiskImageUtil
    {
        public List<DriveInfoDetails> FillDrivesListView()
        {
            List<DriveInfoDetails> drives = new List<DriveInfoDetails>();
            try
            {
                string systemDrive = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.System));
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    if (drive.DriveType != DriveType.Fixed || !drive.IsReady)
                        continue;
                    drives.Add(new DriveInfoDetails
                    {
                        DriveName = drive.Name,
                        VolumeLabel = drive.VolumeLabel,
                        DriveFormat = drive.DriveFormat,
                        TotalSize = drive.TotalSize,
                        FreeSpace = drive.AvailableFreeSpace,
                        IsSystemDrive = string.Equals(drive.Name, systemDrive, StringComparison.OrdinalIgnoreCase)
                    });
                }
            }
            catch (Exception)
            {
                return null;
            }
            return drives;
        }
    }
}
