using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using GarviNix.AdvanceBackup.DiskImage;
using GarviNix.Utility;
using static BriveDor.DiskImageBackup.RestoreUtil;

namespace BriveDorModels.DiskImage
{
    /// <summary>
    /// The drives and disks of this computer as the disk and system image screens list them:
    /// the drives (DiskImageUtil) with their volume ids, and the hard disks (RestoreUtil) as
    /// restore targets.
    /// </summary>
    public class DiskImageBackupModel
    {
        private readonly Util objUtil;

        public DiskImageBackupModel(Util util)
        {
            objUtil = util;
        }

        /// <summary>The drives of this computer, as rows of the drive image list.</summary>
        public Task<IEnumerable<DiskImgListViewDetails>> GetDriveImageDetails()
        {
            return Task.Run(() => (IEnumerable<DiskImgListViewDetails>)new DiskImageUtil().FillDrivesListView().Select(drive => new DiskImgListViewDetails
            {
                Name = drive.DriveName,
                Type = drive.DriveFormat,
                TotalSize = Util.FormatSize(drive.TotalSize),
                FreeSpace = Util.FormatSize(drive.FreeSpace),
                DiskId = GetDriveID(drive.DriveName)
            }).ToList());
        }

        /// <summary>
        /// The volume id ("\\?\Volume{...}\") of a drive given by its letter; empty when unknown.
        /// </summary>
        public string GetDriveID(string driveLetter)
        {
            try
            {
                var storage = new System.Management.ManagementScope(@"\\.\root\Microsoft\Windows\Storage");
                using (var searcher = new System.Management.ManagementObjectSearcher(storage, new System.Management.ObjectQuery("SELECT Path FROM MSFT_Volume WHERE DriveLetter = '" + driveLetter.Substring(0, 1) + "'")))
                {
                    foreach (System.Management.ManagementObject volume in searcher.Get())
                        return Convert.ToString(volume["Path"]);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in DiskImageBackupModel.GetDriveID: " + ex.Message);
            }
            return string.Empty;
        }

        /// <summary>The hard disks, as rows of the system image restore list ("Disk n", size in GB).</summary>
        public IEnumerable<SystemImgListViewDetails> UpdateHDDBackupListView(IEnumerable<DiskData> disks)
        {
            return disks.OrderBy(d => d.Index).Select(d =>
            {
                long size;
                long.TryParse(d.Size, out size);
                return new SystemImgListViewDetails
                {
                    DiskName = "Disk " + d.Index,
                    Index = d.Index,
                    DiskDeviceId = d.DeviceID,
                    DiskSize = (size / 1073741824.0).ToString("0.00", CultureInfo.InvariantCulture) + " GB",
                    MediaType = d.MediaType
                };
            }).ToList();
        }
    }

    /// <summary>A drive of the drive image list.</summary>
    public class DiskImgListViewDetails
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string TotalSize { get; set; }
        public string FreeSpace { get; set; }
        public string DiskId { get; set; }

        /// <summary>The drive is BitLocker-locked: its size is BitlockedSize.</summary>
        public bool Bitlocked { get; set; }
        public long BitlockedSize { get; set; }
    }

    /// <summary>A hard disk of the system image restore list.</summary>
    public class SystemImgListViewDetails
    {
        public string DiskName { get; set; }
        public string Index { get; set; }
        public string DiskDeviceId { get; set; }
        public string DiskSize { get; set; }
        public string MediaType { get; set; }
    }
}
