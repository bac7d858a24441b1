using System;
using System.Collections.Generic;
using System.Management;

namespace BriveDor.ViewModels
{
    /// <summary>
    /// The disks behind this computer's drive letters (WMI Win32_DiskDrive, by partition and
    /// logical disk), read once: the backup tree leaves out drives on external or USB disks.
    /// </summary>
    public class DiskInformation
    {
        /// <summary>
        /// A drive letter ("c:") with its disk's media and interface type, in lower case.
        /// </summary>
        public class DiskInfo
        {
            public string DeviceID { get; set; }
            public string MediaType { get; set; }
            public string InterfaceType { get; set; }
        }

        private static readonly Lazy<DiskInformation> instance = new Lazy<DiskInformation>(() => new DiskInformation());

        public static DiskInformation Instance
        {
            get { return instance.Value; }
        }

        public List<DiskInfo> info { get; private set; }

        private DiskInformation()
        {
            info = new List<DiskInfo>();
            try
            {
                using (ManagementObjectSearcher disks = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive"))
                {
                    foreach (ManagementObject disk in disks.Get())
                    {
                        string mediaType = Convert.ToString(disk["MediaType"]).ToLowerInvariant();
                        string interfaceType = Convert.ToString(disk["InterfaceType"]).ToLowerInvariant();
                        foreach (ManagementObject partition in disk.GetRelated("Win32_DiskPartition"))
                        {
                            foreach (ManagementObject logical in partition.GetRelated("Win32_LogicalDisk"))
                                info.Add(new DiskInfo { DeviceID = Convert.ToString(logical["DeviceID"]).ToLowerInvariant(), MediaType = mediaType, InterfaceType = interfaceType });
                        }
                    }
                }
            }
            catch (Exception)
            {
                // No disk information: no drive counts as external.
            }
        }
    }
}
