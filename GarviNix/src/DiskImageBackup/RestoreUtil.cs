using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GarviNix.Utility;

namespace BriveDor.DiskImageBackup
{
    /// <summary>
    /// Disk work of a disk image (bare-metal) restore: the disks of this machine (WMI), the
    /// diskpart scripts that clean a disk and lay out its partitions, the copy of a backed-up
    /// volume folder onto a new partition (six copy tasks), and bcdboot for the boot files.
    /// diskpart runs with its commands on standard input, so its output carries one
    /// "DISKPART> " prompt per command, which SystemRestore splits on.
    /// </summary>
    public class RestoreUtil
    {
        public enum DiskType
        {
            MBR,
            GPT,
            RAW
        }

        public enum EntryType
        {
            All,
            Files,
            Directories
        }

        [Serializable]
        public class DiskData
        {
            public string Index { get; set; }
            public string DeviceID { get; set; }
            public string Size { get; set; }
            public string MediaType { get; set; }
        }

        private const int COPY_TASK_COUNT = 6;

        private string userName;
        private string profileName;
        private Util objUtil;

        public Task<int>[] tasks;
        public int taskCount;
        public long filesize;
        public bool isSpaceNotAvailable;
        public string filepathforprogress = string.Empty;
        /// <summary>The backed-up folder being copied, without its drive ("C:\").</summary>
        public string originalpath = string.Empty;
        public int CopiedFileCount;
        public int CopieddirCount;
        public int failedFileCount;
        public int failedDirectoryCount;

        public RestoreUtil(string userName, string profileName)
        {
            this.userName = userName;
            this.profileName = profileName;
            objUtil = new Util(Util.GetLocalPath(), System.Windows.Forms.Application.StartupPath);
        }

        #region Disks

        public IEnumerable<DiskData> GetDiskInformation()
        {
            List<DiskData> disks = new List<DiskData>();
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Index, DeviceID, Size, MediaType FROM Win32_DiskDrive"))
                {
                    foreach (ManagementObject disk in searcher.Get())
                    {
                        disks.Add(new DiskData
                        {
                            Index = Convert.ToString(disk["Index"]),
                            DeviceID = Convert.ToString(disk["DeviceID"]),
                            Size = Convert.ToString(disk["Size"]),
                            MediaType = Convert.ToString(disk["MediaType"])
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("RestoreUtil.GetDiskInformation: " + ex.Message);
            }
            return disks;
        }

        /// <summary>Drive letters ("C:") of the volumes on the disk with this index.</summary>
        public List<string> GetVolumesOfDisk(string diskIndex)
        {
            List<string> volumes = new List<string>();
            try
            {
                foreach (ManagementObject partition in QueryPartitionsOfDisk(diskIndex))
                {
                    using (ManagementObjectSearcher logical = new ManagementObjectSearcher("ASSOCIATORS OF {Win32_DiskPartition.DeviceID='" + partition["DeviceID"] + "'} WHERE AssocClass = Win32_LogicalDiskToPartition"))
                    {
                        foreach (ManagementObject volume in logical.Get())
                            volumes.Add(Convert.ToString(volume["DeviceID"]));
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("RestoreUtil.GetVolumesOfDisk: " + ex.Message);
            }
            return volumes;
        }

        /// <summary>Index of the disk that holds the drive ("C:"), or "" when unknown.</summary>
        public string GetDrivePartitionIndex(string drive)
        {
            try
            {
                foreach (DiskData disk in GetDiskInformation())
                {
                    if (GetVolumesOfDisk(disk.Index).Any(volume => string.Equals(volume, drive.Substring(0, 2), StringComparison.OrdinalIgnoreCase)))
                        return disk.Index;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("RestoreUtil.GetDrivePartitionIndex: " + ex.Message);
            }
            return string.Empty;
        }

        public bool IsUSBRemovableDisk(string diskIndex)
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT InterfaceType, MediaType FROM Win32_DiskDrive WHERE Index = " + int.Parse(diskIndex)))
                {
                    foreach (ManagementObject disk in searcher.Get())
                    {
                        if (string.Equals(Convert.ToString(disk["InterfaceType"]), "USB", StringComparison.OrdinalIgnoreCase) ||
                            Convert.ToString(disk["MediaType"]).IndexOf("Removable", StringComparison.OrdinalIgnoreCase) >= 0)
                            return true;
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("RestoreUtil.IsUSBRemovableDisk: " + ex.Message);
            }
            return false;
        }

        private IEnumerable<ManagementObject> QueryPartitionsOfDisk(string diskIndex)
        {
            List<ManagementObject> partitions = new List<ManagementObject>();
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT DeviceID FROM Win32_DiskDrive WHERE Index = " + int.Parse(diskIndex)))
            {
                foreach (ManagementObject disk in searcher.Get())
                {
                    using (ManagementObjectSearcher parts = new ManagementObjectSearcher("ASSOCIATORS OF {Win32_DiskDrive.DeviceID='" + Convert.ToString(disk["DeviceID"]).Replace("\\", "\\\\") + "'} WHERE AssocClass = Win32_DiskDriveToDiskPartition"))
                    {
                        foreach (ManagementObject partition in parts.Get())
                            partitions.Add(partition);
                    }
                }
            }
            return partitions;
        }

        /// <summary>A drive letter no volume uses yet, from D to Z ("" when none is free).</summary>
        public string GetAvailableDriveLetter2()
        {
            HashSet<char> used = new HashSet<char>(DriveInfo.GetDrives().Select(drive => char.ToUpperInvariant(drive.Name[0])));
            for (char letter = 'D'; letter <= 'Z'; letter++)
            {
                if (!used.Contains(letter))
                    return letter.ToString();
            }
            return string.Empty;
        }

        #endregion

        #region diskpart and bcdboot

        public string CleanDisk(string diskname, ref StringBuilder sbCommands)
        {
            return RunDiskPart(new List<string> { "select disk " + diskname, "clean" }, ref sbCommands);
        }

        /// <summary>
        /// System (boot) partition: MBR gets an active NTFS partition, GPT an EFI partition.
        /// </summary>
        public List<string> PrepareSystemPartitionCommand(string diskname, string drivename, DiskType diskType, string sizeInMB)
        {
            List<string> commands = new List<string> { "select disk " + diskname };
            if (diskType == DiskType.GPT)
            {
                commands.Add("convert gpt");
                commands.Add("create partition efi" + SizeOption(sizeInMB));
                commands.Add("format quick fs=fat32 label=\"System\"");
            }
            else
            {
                commands.Add("convert mbr");
                commands.Add("create partition primary" + SizeOption(sizeInMB));
                commands.Add("format quick fs=ntfs label=\"System Reserved\"");
                commands.Add("active");
            }
            commands.Add("assign letter=" + drivename);
            return commands;
        }

        public string CreateSystemPartition(List<string> commands, ref StringBuilder sbCommands)
        {
            return RunDiskPart(commands, ref sbCommands);
        }

        public List<string> PrepareDriveextendedPartitionCommand(string diskname, string sizeInMB)
        {
            return new List<string> { "select disk " + diskname, "create partition extended" + SizeOption(sizeInMB) };
        }

        public List<string> PrepareDrivePartitionCommand2(string diskname, string drivename, DiskType diskType, string sizeInMB, string filesystem)
        {
            return PrepareDataPartition(diskname, drivename, "primary", sizeInMB, filesystem);
        }

        public List<string> PrepareDrivePartitionCommand_forextlogical(string diskname, string drivename, DiskType diskType, string sizeInMB, string filesystem)
        {
            return PrepareDataPartition(diskname, drivename, "logical", sizeInMB, filesystem);
        }

        public string CreateDrivePartition(List<string> commands, ref StringBuilder sbCommands)
        {
            return RunDiskPart(commands, ref sbCommands);
        }

        /// <summary>
        /// Writes the boot files of the restored Windows (on oldsystemdrive) to the system
        /// partition (changeddrive).
        /// </summary>
        public string RunBCDBootCommand(DiskType diskType, string changeddrive, string oldsystemdrive, ref StringBuilder sbCommands)
        {
            string arguments = string.Format("{0}:\\Windows /s {1}: /f {2}", oldsystemdrive.TrimEnd(':', '\\'), changeddrive.TrimEnd(':', '\\'), diskType == DiskType.GPT ? "UEFI" : "BIOS");
            sbCommands.AppendLine("bcdboot " + arguments);
            return RunProcess("bcdboot.exe", arguments, null);
        }

        private static List<string> PrepareDataPartition(string diskname, string drivename, string partitionKind, string sizeInMB, string filesystem)
        {
            return new List<string>
            {
                "select disk " + diskname,
                "create partition " + partitionKind + SizeOption(sizeInMB),
                "format quick fs=" + (string.IsNullOrEmpty(filesystem) ? "ntfs" : filesystem.ToLowerInvariant()),
                "assign letter=" + drivename
            };
        }

        private static string SizeOption(string sizeInMB)
        {
            return string.IsNullOrEmpty(sizeInMB) ? string.Empty : " size=" + sizeInMB;
        }

        private string RunDiskPart(List<string> commands, ref StringBuilder sbCommands)
        {
            foreach (string command in commands)
                sbCommands.AppendLine(command);
            return RunProcess("diskpart.exe", string.Empty, commands.Concat(new string[] { "exit" }));
        }

        private string RunProcess(string fileName, string arguments, IEnumerable<string> input)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(fileName, arguments);
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                info.RedirectStandardOutput = true;
                info.RedirectStandardError = true;
                info.RedirectStandardInput = input != null;
                using (Process process = Process.Start(info))
                {
                    if (input != null)
                    {
                        foreach (string line in input)
                            process.StandardInput.WriteLine(line);
                        process.StandardInput.Close();
                    }
                    Task<string> error = process.StandardError.ReadToEndAsync();
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    return output + error.Result;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("RestoreUtil: " + fileName + " failed - " + ex.Message);
                return string.Empty;
            }
        }

        #endregion

        #region Copy

        /// <summary>
        /// Copies the folder sourcePath onto destRoot ("E:"): the folders first, then the files
        /// in six tasks (tasks/taskCount, which the caller waits for). A file that does not fit on
        /// the destination stops the copy with isSpaceNotAvailable.
        /// </summary>
        public void Enumerate(string sourcePath, string searchPattern, SearchOption searchOption, string destRoot, EntryType entryType)
        {
            string root = sourcePath.TrimEnd('\\');
            string destination = destRoot.TrimEnd('\\');
            if (entryType != EntryType.Files)
            {
                foreach (string directory in Directory.EnumerateDirectories(root, searchPattern, searchOption))
                {
                    try
                    {
                        Directory.CreateDirectory(destination + directory.Substring(root.Length));
                        Interlocked.Increment(ref CopieddirCount);
                    }
                    catch (Exception ex)
                    {
                        Interlocked.Increment(ref failedDirectoryCount);
                        objUtil.Write_Trace("RestoreUtil.Enumerate: " + directory + " - " + ex.Message);
                    }
                }
            }
            if (entryType == EntryType.Directories)
                return;

            List<string> files = Directory.EnumerateFiles(root, searchPattern, searchOption).ToList();
            if (files.Count == 0)
                return;
            long needed = files.Sum(file => new FileInfo(file).Length);
            DriveInfo destDrive = new DriveInfo(destination.Substring(0, 1));
            if (destDrive.IsReady && destDrive.AvailableFreeSpace < needed)
            {
                isSpaceNotAvailable = true;
                return;
            }

            tasks = new Task<int>[COPY_TASK_COUNT];
            for (int i = 0; i < COPY_TASK_COUNT; i++)
            {
                List<string> share = files.Where((file, index) => index % COPY_TASK_COUNT == i).ToList();
                tasks[i] = Task.Run(() => CopyFiles(share, root, destination));
            }
            taskCount = COPY_TASK_COUNT;
        }

        private int CopyFiles(List<string> files, string root, string destination)
        {
            int copied = 0;
            foreach (string file in files)
            {
                string relative = file.Substring(root.Length);
                filepathforprogress = originalpath + relative;
                try
                {
                    string target = destination + relative;
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target, true);
                    Interlocked.Add(ref filesize, new FileInfo(target).Length);
                    Interlocked.Increment(ref CopiedFileCount);
                    copied++;
                }
                catch (Exception ex)
                {
                    Interlocked.Increment(ref failedFileCount);
                    objUtil.Write_Trace("RestoreUtil.CopyFiles: " + file + " - " + ex.Message);
                }
            }
            return copied;
        }

        #endregion
    }
}
