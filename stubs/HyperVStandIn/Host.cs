// Stand-in for a Hyper-V host (none can be had here): an in-memory host holding virtual machines,
// their hard disks (real VHD files on this machine), checkpoints (real differencing disks) and
// reference points. Each VM's configuration is kept in a .vmcx file (this stand-in's own XML form)
// under its configuration folder, as the host keeps it on disk, so that export, import and a
// restart of the management service (vmms) work on files. The PowerShell stand-in reaches the host
// through the Hyper-V cmdlets, the System.Management stand-in through root\virtualization\v2, and
// the net.exe stand-in starts and stops vmms. Paths are reported as a Windows host reports them,
// with backslashes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DiscUtils.Streams;
using DiscUtils.Vhd;

namespace HyperVStandIn
{
    public sealed class HardDiskDrive
    {
        public string Path { get; set; }
        /// <summary>"SCSI" or "IDE".</summary>
        public string ControllerType { get; set; } = "SCSI";
        public int ControllerNumber { get; set; }
        public int ControllerLocation { get; set; }
    }

    public sealed class NetworkAdapter
    {
        public string Name { get; set; } = "Network Adapter";
        /// <summary>The virtual switch it is connected to; empty when disconnected.</summary>
        public string SwitchName { get; set; } = string.Empty;
    }

    /// <summary>One entry of a generation 2 VM's firmware boot order.</summary>
    public sealed class BootEntry
    {
        /// <summary>"Drive", "Network" or "File".</summary>
        public string BootType { get; set; }
        public string Description { get; set; }
        public string FirmwarePath { get; set; } = string.Empty;
        /// <summary>For a Drive entry: where the disk is attached.</summary>
        public string ControllerType { get; set; }
        public int ControllerNumber { get; set; }
        public int ControllerLocation { get; set; }
        /// <summary>For a Network entry: the adapter's name.</summary>
        public string AdapterName { get; set; }
    }

    public sealed class Checkpoint
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        /// <summary>"Standard" or "Recovery" (the kind a backup takes).</summary>
        public string SnapshotType { get; set; } = "Standard";
        public DateTime CreationTime { get; set; } = DateTime.Now;
        /// <summary>The disks as they were when the checkpoint was taken (frozen since).</summary>
        public List<string> HardDisks { get; } = new List<string>();
    }

    public sealed class VirtualMachine
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        /// <summary>"Off" or "Running".</summary>
        public string State { get; set; } = "Off";
        public int Generation { get; set; } = 2;
        public string Version { get; set; } = "9.0";
        public int ProcessorCount { get; set; } = 1;
        public long MemoryStartupMB { get; set; } = 1024;
        public bool DynamicMemoryEnabled { get; set; }
        public long MemoryMinimumMB { get; set; } = 512;
        public long MemoryMaximumMB { get; set; } = 1048576;
        public bool SecureBootEnabled { get; set; } = true;
        public string SecureBootTemplateId { get; set; } = "1734c6e8-3154-4dda-ba5f-a874cc483422";
        /// <summary>The folder holding "Virtual Machines" and "Snapshots"; null for a VM kept in memory only.</summary>
        public string ConfigurationLocation { get; set; }
        public int ScsiControllerCount { get; set; } = 1;
        public List<HardDiskDrive> HardDrives { get; } = new List<HardDiskDrive>();
        public List<NetworkAdapter> NetworkAdapters { get; } = new List<NetworkAdapter>();
        /// <summary>Generation 2: the firmware boot order.</summary>
        public List<BootEntry> BootOrder { get; } = new List<BootEntry>();
        /// <summary>Generation 1: the BIOS startup order (Floppy, CD, IDE, LegacyNetworkAdapter).</summary>
        public List<string> BiosStartupOrder { get; } = new List<string> { "CD", "IDE", "LegacyNetworkAdapter", "Floppy" };
        public List<Checkpoint> Checkpoints { get; } = new List<Checkpoint>();

        public HardDiskDrive AddHardDisk(string path, string controllerType = "SCSI", int controllerNumber = 0, int controllerLocation = -1)
        {
            var drive = new HardDiskDrive
            {
                Path = HyperVHost.Normalize(path), ControllerType = controllerType, ControllerNumber = controllerNumber,
                ControllerLocation = controllerLocation >= 0 ? controllerLocation
                    : HardDrives.Count(d => d.ControllerType == controllerType && d.ControllerNumber == controllerNumber)
            };
            HardDrives.Add(drive);
            if (Generation == 2)
            {
                BootOrder.Add(new BootEntry { BootType = "Drive", Description = "EFI " + controllerType + " Device", ControllerType = drive.ControllerType, ControllerNumber = drive.ControllerNumber, ControllerLocation = drive.ControllerLocation });
            }
            return drive;
        }
    }

    /// <summary>A reference point: what a converted checkpoint leaves, the change tracking ids of its disks.</summary>
    public sealed class ReferencePoint
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public Guid VmId { get; set; }
        public List<string> ChangeTrackingIds { get; } = new List<string>();
    }

    public sealed class VirtualSwitch
    {
        public string Name { get; set; }
        /// <summary>"External", "Internal" or "Private".</summary>
        public string SwitchType { get; set; } = "Internal";
    }

    /// <summary>The host: its VMs, switches and reference points. All access goes through the lock.</summary>
    public static class HyperVHost
    {
        public static readonly object Sync = new object();

        public static List<VirtualMachine> VirtualMachines { get; } = new List<VirtualMachine>();

        public static List<VirtualSwitch> Switches { get; } = new List<VirtualSwitch> { new VirtualSwitch { Name = "Default Switch", SwitchType = "Internal" } };

        public static List<ReferencePoint> ReferencePoints { get; } = new List<ReferencePoint>();

        /// <summary>Where new virtual hard disks go by default (Get-VMHost VirtualHardDiskPath).</summary>
        public static string VirtualHardDiskPath { get; set; } = Normalize(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Hyper-V", "Virtual Hard Disks")) + "\\";

        /// <summary>Where new VMs' configuration goes by default (Get-VMHost VirtualMachinePath).</summary>
        public static string VirtualMachinePath { get; set; } = Normalize(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Hyper-V")) + "\\";

        /// <summary>The configuration versions this host supports.</summary>
        public static readonly string[] SupportedVersions = { "5.0", "8.0", "9.0", "10.0" };

        /// <summary>A path as a Windows host shows it: backslashes only.</summary>
        public static string Normalize(string path) => path?.Replace('/', '\\');

        public static VirtualMachine Find(string nameOrId)
        {
            lock (Sync)
            {
                return VirtualMachines.FirstOrDefault(vm => string.Equals(vm.Id.ToString(), nameOrId, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(vm.Name, nameOrId, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>Adds a VM to the host and writes its configuration.</summary>
        public static void Register(VirtualMachine vm)
        {
            lock (Sync)
            {
                VirtualMachines.Add(vm);
                Save(vm);
            }
        }

        /// <summary>Removes a VM and deletes its configuration files; its disks stay, as on Hyper-V.</summary>
        public static void Unregister(VirtualMachine vm)
        {
            lock (Sync)
            {
                VirtualMachines.Remove(vm);
                if (vm.ConfigurationLocation != null)
                {
                    File.Delete(ConfigFile(vm.ConfigurationLocation, "Virtual Machines", vm.Id));
                    vm.Checkpoints.ForEach(c => File.Delete(ConfigFile(vm.ConfigurationLocation, "Snapshots", c.Id)));
                }
            }
        }

        public static string ConfigFile(string location, string folder, Guid id) => Normalize(location).TrimEnd('\\') + "\\" + folder + "\\" + id.ToString().ToUpperInvariant() + ".vmcx";

        private static readonly XmlSerializer VmcxVm = new XmlSerializer(typeof(VirtualMachine));
        private static readonly XmlSerializer VmcxCheckpoint = new XmlSerializer(typeof(Checkpoint));

        /// <summary>Writes the VM's configuration file and one file per checkpoint.</summary>
        public static void Save(VirtualMachine vm)
        {
            if (vm.ConfigurationLocation == null)
            {
                return;
            }
            lock (Sync)
            {
                Write(ConfigFile(vm.ConfigurationLocation, "Virtual Machines", vm.Id), VmcxVm, vm);
                foreach (Checkpoint checkpoint in vm.Checkpoints)
                {
                    Write(ConfigFile(vm.ConfigurationLocation, "Snapshots", checkpoint.Id), VmcxCheckpoint, checkpoint);
                }
            }
        }

        private static void Write(string path, XmlSerializer serializer, object value)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            using (var stream = File.Create(path))
            {
                serializer.Serialize(stream, value);
            }
        }

        /// <summary>Reads a VM's configuration file.</summary>
        public static VirtualMachine Load(string vmcx)
        {
            using (var stream = File.OpenRead(vmcx))
            {
                return (VirtualMachine)VmcxVm.Deserialize(stream);
            }
        }

        /// <summary>
        /// Takes a checkpoint as Hyper-V does: each disk is frozen and the VM goes on writing to a
        /// new differencing disk (.avhd) beside it, whose parent is the frozen disk.
        /// </summary>
        public static Checkpoint TakeCheckpoint(VirtualMachine vm, string name, string type)
        {
            lock (Sync)
            {
                var checkpoint = new Checkpoint { Name = name, SnapshotType = type };
                foreach (HardDiskDrive drive in vm.HardDrives)
                {
                    string parent = drive.Path;
                    checkpoint.HardDisks.Add(parent);
                    string child = System.IO.Path.GetDirectoryName(parent) + "\\" + System.IO.Path.GetFileNameWithoutExtension(parent).Split('_')[0] + "_" + checkpoint.Id.ToString("D").ToUpperInvariant() + ".avhd";
                    CreateDifferencingDisk(child, parent);
                    drive.Path = Normalize(child);
                }
                vm.Checkpoints.Add(checkpoint);
                Save(vm);
                return checkpoint;
            }
        }

        /// <summary>
        /// Removes a checkpoint; the differencing disks made by it are merged into their parents
        /// (the checkpoint's disks) and deleted, as Hyper-V does.
        /// </summary>
        public static void RemoveCheckpoint(VirtualMachine vm, Checkpoint checkpoint)
        {
            lock (Sync)
            {
                foreach (HardDiskDrive drive in vm.HardDrives)
                {
                    string parent = ParentOf(drive.Path);
                    if (parent.Length == 0 || !checkpoint.HardDisks.Contains(parent, StringComparer.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    MergeIntoParent(drive.Path, parent);
                    File.Delete(drive.Path);
                    File.Delete(drive.Path + ChangeTracking.Extension);
                    drive.Path = parent;
                }
                vm.Checkpoints.Remove(checkpoint);
                if (vm.ConfigurationLocation != null)
                {
                    File.Delete(ConfigFile(vm.ConfigurationLocation, "Snapshots", checkpoint.Id));
                }
                Save(vm);
            }
        }

        /// <summary>Creates a dynamic VHD of the given virtual size.</summary>
        public static void CreateDisk(string path, long size)
        {
            using (var stream = File.Create(path))
            using (Disk.InitializeDynamic(stream, Ownership.None, size))
            {
            }
        }

        /// <summary>Creates a differencing VHD whose parent is parentPath.</summary>
        public static void CreateDifferencingDisk(string path, string parentPath)
        {
            using (var parent = new DiskImageFile(parentPath, FileAccess.Read, false))
            using (var stream = File.Create(path))
            {
                try
                {
                    DiskImageFile.InitializeDifferencing(stream, Ownership.None, parent, Normalize(parentPath), System.IO.Path.GetFileName(parentPath), File.GetLastWriteTimeUtc(parentPath)).Dispose();
                }
                catch (ArgumentNullException)
                {
                    // DiscUtils 1.0.54 returns a buffer it never rented to the array pool after it
                    // has written the whole disk, when the block table is small (disks up to 512 MB).
                }
            }
        }

        /// <summary>Writes the data a differencing disk holds itself into its parent.</summary>
        private static void MergeIntoParent(string child, string parent)
        {
            using (var childImage = new DiskImageFile(child, FileAccess.Read, false))
            using (SparseStream own = childImage.OpenContent(null, Ownership.None))
            using (var parentDisk = new Disk(parent, FileAccess.ReadWrite))
            {
                byte[] buffer = new byte[1 << 20];
                foreach (StreamExtent extent in own.Extents)
                {
                    for (long done = 0; done < extent.Length;)
                    {
                        int count = (int)Math.Min(buffer.Length, extent.Length - done);
                        own.Position = extent.Start + done;
                        count = own.Read(buffer, 0, count);
                        parentDisk.Content.Position = extent.Start + done;
                        parentDisk.Content.Write(buffer, 0, count);
                        done += count;
                    }
                }
            }
        }

        /// <summary>The parent disk of a differencing disk (as recorded in the file); empty for a base disk.</summary>
        public static string ParentOf(string path)
        {
            using (var image = new DiskImageFile(path, FileAccess.Read, false))
            {
                return image.NeedsParent ? Normalize(image.GetParentLocations().FirstOrDefault(File.Exists) ?? image.GetParentLocations().First()) : string.Empty;
            }
        }

        /// <summary>The virtual size of a disk file.</summary>
        public static long VirtualSize(string path)
        {
            using (var image = new DiskImageFile(path, FileAccess.Read, false))
            {
                return image.Capacity;
            }
        }

        /// <summary>The management service (vmms) state, shared with the net.exe stand-in: a file beside this assembly.</summary>
        private static string ServiceStateFile => System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(HyperVHost).Assembly.Location), "vmms.state");

        /// <summary>The state text read last: "Running n" or "Stopped n", n counting the starts.</summary>
        private static string serviceStateSeen;

        private static string ServiceState() => File.Exists(ServiceStateFile) ? File.ReadAllText(ServiceStateFile).Trim() : "Running 0";

        /// <summary>
        /// Throws while vmms is stopped. After it was started again, the host reads its VMs anew
        /// from their configuration files, as vmms does when it starts: a VM whose file is gone
        /// is no longer registered.
        /// </summary>
        public static void EnsureServiceRunning()
        {
            string state = ServiceState();
            lock (Sync)
            {
                string seen = serviceStateSeen;
                serviceStateSeen = state;
                if (!state.StartsWith("Running"))
                {
                    throw new InvalidOperationException("The Hyper-V Virtual Machine Management service is not running.");
                }
                if (seen != null && seen != state)
                {
                    foreach (VirtualMachine vm in VirtualMachines.Where(v => v.ConfigurationLocation != null).ToList())
                    {
                        string file = ConfigFile(vm.ConfigurationLocation, "Virtual Machines", vm.Id);
                        VirtualMachines[VirtualMachines.IndexOf(vm)] = File.Exists(file) ? Load(file) : null;
                    }
                    VirtualMachines.RemoveAll(vm => vm == null);
                }
            }
        }

        /// <summary>net start/stop: writes the service state; returns net.exe's exit code (2 when it is already in that state).</summary>
        public static int ControlService(string service, bool start, TextWriter output)
        {
            if (!string.Equals(service, "vmms", StringComparison.OrdinalIgnoreCase))
            {
                output.WriteLine("The service name is invalid.");
                return 2;
            }
            const string display = "Hyper-V Virtual Machine Management";
            string[] state = ServiceState().Split(' ');
            int starts = int.Parse(state[1]);
            if ((state[0] == "Running") == start)
            {
                output.WriteLine(start ? "The requested service has already been started." : "The " + display + " service is not started.");
                return 2;
            }
            File.WriteAllText(ServiceStateFile, start ? "Running " + (starts + 1) : "Stopped " + starts);
            output.WriteLine("The " + display + " service was " + (start ? "started" : "stopped") + " successfully.");
            return 0;
        }
    }
}
