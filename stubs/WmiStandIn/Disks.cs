// Stand-in for the disk and volume classes of WMI (not Microsoft's code): the Windows drives this
// machine stands in for are the settings (environment variables) WINDOWS_DRIVE_X, as in
// stubs/WindowsVolumes: drive X is the folder or the disk image file the setting names. They are
// shown as the volumes of one fixed GPT disk (number 0): an EFI system partition without a drive
// letter, then one basic data partition a drive in letter order; the drive C, or else the first,
// is the boot volume. A further disk n (in root\cimv2 only) holds the drives whose letters the
// setting WINDOWS_DISK_n names (such as "F"), one basic data partition each. A drive's size is
// its image file's length or the size of its folder's files; its file system NTFS when the image
// holds an NTFS boot sector, else that of the folder's mount. Root\cimv2's Win32_DiskDrive, Win32_DiskPartition and
// Win32_LogicalDisk (with their associations) are answered through LocalMachineProvider;
// Root\Microsoft\Windows\Storage (MSFT_Disk, MSFT_Partition, MSFT_Volume) and the BitLocker
// namespace (no volume encrypted) here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace WmiStandIn
{
    internal static class MachineDisks
    {
        private const string SystemGpt = "{c12a7328-f81f-11d2-ba4b-00a0c93ec93b}";
        private const string BasicGpt = "{ebd0a0a2-b9e5-4433-87c0-68b6b72699c7}";
        private const ulong SystemPartitionSize = 100UL * 1024 * 1024;

        /// <summary>The drive letters set, in order, with the folder or image each stands for.</summary>
        internal static List<KeyValuePair<char, string>> Drives()
        {
            var drives = new List<KeyValuePair<char, string>>();
            for (char letter = 'A'; letter <= 'Z'; letter++)
            {
                string local = Environment.GetEnvironmentVariable("WINDOWS_DRIVE_" + letter);
                if (!string.IsNullOrEmpty(local))
                {
                    drives.Add(new KeyValuePair<char, string>(letter, local));
                }
            }
            return drives;
        }

        private static char BootLetter => Drives().Any(d => d.Key == 'C') ? 'C' : Drives().Select(d => d.Key).FirstOrDefault();

        internal static string BootDevice => @"\Device\HarddiskVolume2";

        internal static ulong Size(string local)
        {
            if (File.Exists(local))
            {
                return (ulong)new FileInfo(local).Length;
            }
            return Directory.Exists(local) ? (ulong)Directory.EnumerateFiles(local, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length) : 0UL;
        }

        internal static string FileSystem(string local)
        {
            if (File.Exists(local))
            {
                var oem = new byte[8];
                using (var stream = new FileStream(local, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    stream.Position = 3;
                    stream.Read(oem, 0, oem.Length);
                }
                return Encoding.ASCII.GetString(oem) == "NTFS    " ? "NTFS" : "RAW";
            }
            string full = Path.GetFullPath(local);
            DriveInfo mount = DriveInfo.GetDrives().Where(d => full.StartsWith(d.Name, StringComparison.Ordinal)).OrderByDescending(d => d.Name.Length).FirstOrDefault();
            return mount == null ? string.Empty : mount.DriveFormat;
        }

        /// <summary>The volume's GUID path: the same for the same drive letter and place.</summary>
        internal static string VolumePath(string local)
        {
            using (var md5 = MD5.Create())
            {
                return @"\\?\Volume{" + new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(Path.GetFullPath(local)))) + @"}\";
            }
        }

        /// <summary>The disk's number (0, or n of the WINDOWS_DISK_n that names the drive) and its drives.</summary>
        private static int DiskOf(char letter) => Enumerable.Range(1, 9).FirstOrDefault(n => (Environment.GetEnvironmentVariable("WINDOWS_DISK_" + n) ?? string.Empty).IndexOf(letter) >= 0);

        private static List<KeyValuePair<char, string>> DrivesOf(int disk) => Drives().Where(d => DiskOf(d.Key) == disk).ToList();

        private static ulong DiskSize => SystemPartitionSize + Drives().Aggregate(0UL, (total, d) => total + Size(d.Value));

        internal static IEnumerable<ManagementBaseObject> Instances(string className)
        {
            List<KeyValuePair<char, string>> drives = Drives();
            switch (className.ToLowerInvariant())
            {
                case "win32_diskdrive":
                    return new[] { 0 }.Concat(Enumerable.Range(1, 9).Where(n => DrivesOf(n).Count > 0)).Select(n => WmiObjects.Create(@"root\cimv2", "Win32_DiskDrive", "DeviceID", @"\\.\PHYSICALDRIVE" + n, new Dictionary<string, object>
                    {
                        { "DeviceID", @"\\.\PHYSICALDRIVE" + n }, { "Index", (uint)n }, { "MediaType", "Fixed hard disk media" }, { "Size", n == 0 ? SystemPartitionSize + DrivesOf(0).Aggregate(0UL, (total, d) => total + Size(d.Value)) : DrivesOf(n).Aggregate(0UL, (total, d) => total + Size(d.Value)) }, { "BytesPerSector", 512u }
                    })).ToList();
                case "win32_diskpartition":
                    var partitions = new List<ManagementBaseObject> { DiskPartition(0, 0, "GPT: System", SystemPartitionSize, false) };
                    foreach (int n in drives.Select(d => DiskOf(d.Key)).Distinct())
                    {
                        List<KeyValuePair<char, string>> onDisk = DrivesOf(n);
                        for (int i = 0; i < onDisk.Count; i++)
                        {
                            partitions.Add(DiskPartition((uint)n, (uint)(n == 0 ? i + 1 : i), "GPT: Basic Data", Size(onDisk[i].Value), onDisk[i].Key == BootLetter));
                        }
                    }
                    return partitions;
                case "win32_logicaldisk":
                    return drives.Select(d => WmiObjects.Create(@"root\cimv2", "Win32_LogicalDisk", "DeviceID", d.Key + ":", new Dictionary<string, object>
                    {
                        { "DeviceID", d.Key + ":" }, { "Name", d.Key + ":" }, { "FileSystem", FileSystem(d.Value) }, { "Size", Size(d.Value) }
                    })).ToList();
                default:
                    throw new ManagementException("Invalid class " + className);
            }
        }

        private static ManagementObject DiskPartition(uint disk, uint index, string type, ulong size, bool boot)
        {
            return WmiObjects.Create(@"root\cimv2", "Win32_DiskPartition", "DeviceID", "Disk #" + disk + ", Partition #" + index, new Dictionary<string, object>
            {
                { "DeviceID", "Disk #" + disk + ", Partition #" + index }, { "DiskIndex", disk }, { "Index", index }, { "Type", type }, { "PrimaryPartition", true }, { "Bootable", disk == 0 && index == 0 }, { "BootPartition", (disk == 0 && index == 0) || boot }, { "Size", size }
            });
        }

        /// <summary>Win32_DiskDriveToDiskPartition (the disk's partitions) and Win32_LogicalDiskToPartition (a partition's drive).</summary>
        internal static IEnumerable<ManagementBaseObject> Related(ManagementObject source, string relationshipClass)
        {
            string relation = relationshipClass ?? string.Empty;
            if (relation.Equals("Win32_DiskDriveToDiskPartition", StringComparison.OrdinalIgnoreCase) && source.Path.ClassName.Equals("Win32_DiskDrive", StringComparison.OrdinalIgnoreCase))
            {
                return Instances("Win32_DiskPartition").Where(p => Convert.ToUInt32(p["DiskIndex"]) == Convert.ToUInt32(source["Index"]));
            }
            if (relation.Equals("Win32_LogicalDiskToPartition", StringComparison.OrdinalIgnoreCase) && source.Path.ClassName.Equals("Win32_DiskPartition", StringComparison.OrdinalIgnoreCase))
            {
                int disk = Convert.ToInt32(source["DiskIndex"]), index = Convert.ToInt32(source["Index"]) - (disk == 0 ? 1 : 0);
                List<KeyValuePair<char, string>> onDisk = DrivesOf(disk);
                return index >= 0 && index < onDisk.Count ? Instances("Win32_LogicalDisk").Where(l => (string)l["DeviceID"] == onDisk[index].Key + ":").ToList() : new List<ManagementBaseObject>();
            }
            return new ManagementBaseObject[0];
        }

        internal static IEnumerable<ManagementBaseObject> StorageInstances(string className)
        {
            List<KeyValuePair<char, string>> drives = Drives();
            switch (className.ToLowerInvariant())
            {
                case "msft_disk":
                    return new[] { WmiObjects.Create(@"root\Microsoft\Windows\Storage", "MSFT_Disk", "ObjectId", "disk0", new Dictionary<string, object>
                    {
                        { "Number", 0u }, { "BootFromDisk", drives.Count > 0 }, { "Size", DiskSize }, { "PartitionStyle", (ushort)2 }
                    }) };
                case "msft_partition":
                    var partitions = new List<ManagementBaseObject> { StoragePartition(1, SystemGpt, SystemPartitionSize, null, true, false) };
                    for (int i = 0; i < drives.Count; i++)
                    {
                        partitions.Add(StoragePartition((uint)i + 2, BasicGpt, Size(drives[i].Value), new[] { drives[i].Key + @":\", VolumePath(drives[i].Value) }, false, drives[i].Key == BootLetter));
                    }
                    return partitions;
                case "msft_volume":
                    return drives.Select(d => WmiObjects.Create(@"root\Microsoft\Windows\Storage", "MSFT_Volume", "ObjectId", VolumePath(d.Value), new Dictionary<string, object>
                    {
                        { "DriveLetter", d.Key }, { "Path", VolumePath(d.Value) }, { "FileSystem", FileSystem(d.Value) }, { "Size", Size(d.Value) }
                    })).ToList();
                case "win32_encryptablevolume":
                    return new ManagementBaseObject[0];
                default:
                    throw new ManagementException("Invalid class " + className);
            }
        }

        private static ManagementObject StoragePartition(uint number, string gptType, ulong size, string[] accessPaths, bool system, bool boot)
        {
            return WmiObjects.Create(@"root\Microsoft\Windows\Storage", "MSFT_Partition", "ObjectId", "disk0-part" + number, new Dictionary<string, object>
            {
                { "DiskNumber", 0u }, { "PartitionNumber", number }, { "GptType", gptType }, { "MbrType", null }, { "Size", size },
                { "IsSystem", system }, { "IsBoot", boot }, { "AccessPaths", accessPaths }
            });
        }
    }

    /// <summary>Root\Microsoft\Windows\Storage and the BitLocker namespace, over MachineDisks.</summary>
    public sealed class StorageProvider : IWmiProvider
    {
        public bool Serves(string wmiNamespace) =>
            string.Equals(wmiNamespace, @"Root\Microsoft\Windows\Storage", StringComparison.OrdinalIgnoreCase)
            || string.Equals(wmiNamespace, @"Root\CIMV2\Security\MicrosoftVolumeEncryption", StringComparison.OrdinalIgnoreCase);

        public IEnumerable<ManagementBaseObject> Instances(string className) => MachineDisks.StorageInstances(className);

        public ManagementBaseObject Get(string path) =>
            Instances(new ManagementPath(path).ClassName).FirstOrDefault(o => string.Equals((string)o["__PATH"], path, StringComparison.OrdinalIgnoreCase));

        public IEnumerable<ManagementBaseObject> Related(ManagementObject source, string relatedClass, string relationshipClass) => new ManagementBaseObject[0];

        public IEnumerable<ManagementBaseObject> Relationships(ManagementObject source, string relationshipClass) => new ManagementBaseObject[0];

        public ManagementBaseObject Invoke(ManagementObject target, string methodName, ManagementBaseObject inParameters)
        {
            throw new ManagementException("Invalid method " + target.Path.ClassName + "." + methodName);
        }
    }
}
