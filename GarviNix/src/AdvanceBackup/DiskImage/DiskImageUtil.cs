using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GarviNix.AdvanceBackup.DiskImage
{
    /// <summary>
    /// Drives that a disk image backup can take: the fixed drives that are ready (off Windows,
    /// the drive letters the volume stand-in names: an image file's drive has its length, a
    /// folder's drive the size of the folder's mount).
    /// </summary>
    public class DiskImageUtil
    {
        public List<DriveInfoDetails> FillDrivesListView()
        {
            List<DriveInfoDetails> drives = new List<DriveInfoDetails>();
            try
            {
                if (Path.DirectorySeparatorChar != '\\')
                    return StandInDrives();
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

        private static List<DriveInfoDetails> StandInDrives()
        {
            List<DriveInfoDetails> drives = new List<DriveInfoDetails>();
            for (char letter = 'A'; letter <= 'Z'; letter++)
            {
                string local = WindowsVolumes.Volumes.Resolve(letter + ":");
                if (local == null || !(File.Exists(local) || Directory.Exists(local)))
                    continue;
                DriveInfo mount = DriveInfo.GetDrives().Where(d => Path.GetFullPath(local).StartsWith(d.Name, StringComparison.Ordinal)).OrderByDescending(d => d.Name.Length).FirstOrDefault();
                bool image = File.Exists(local);
                drives.Add(new DriveInfoDetails
                {
                    DriveName = letter + ":\\",
                    VolumeLabel = Path.GetFileNameWithoutExtension(local),
                    DriveFormat = WindowsVolumes.Volumes.GetDriveFormat(letter + ":"),
                    TotalSize = image ? new FileInfo(local).Length : (mount == null ? 0 : mount.TotalSize),
                    FreeSpace = image || mount == null ? 0 : mount.AvailableFreeSpace,
                    IsSystemDrive = letter == 'C'
                });
            }
            return drives;
        }
    }
}
