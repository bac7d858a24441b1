// Stand-in for a Hyper-V host (none can be had here): an in-memory host holding virtual machines,
// their hard disks (real VHD files on this machine) and checkpoints. The PowerShell stand-in reaches
// it through the Hyper-V cmdlets below, the System.Management stand-in through the
// root\virtualization\v2 classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace HyperVStandIn
{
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
        public string ConfigurationLocation { get; set; }
        /// <summary>The VHD files attached to the VM now, in controller order.</summary>
        public List<string> HardDisks { get; } = new List<string>();
        public List<Checkpoint> Checkpoints { get; } = new List<Checkpoint>();
    }

    public sealed class Checkpoint
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        /// <summary>"Standard" or "Recovery" (the kind a backup takes).</summary>
        public string SnapshotType { get; set; } = "Standard";
        public DateTime CreationTime { get; set; } = DateTime.Now;
        /// <summary>The disks as they were when the checkpoint was taken.</summary>
        public List<string> HardDisks { get; } = new List<string>();
    }

    /// <summary>The host: its VMs. All access goes through the lock.</summary>
    public static class HyperVHost
    {
        public static readonly object Sync = new object();

        public static List<VirtualMachine> VirtualMachines { get; } = new List<VirtualMachine>();

        public static VirtualMachine Find(string nameOrId)
        {
            lock (Sync)
            {
                return VirtualMachines.FirstOrDefault(vm => string.Equals(vm.Id.ToString(), nameOrId, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(vm.Name, nameOrId, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>The parent of each differencing disk the host made.</summary>
        private static readonly Dictionary<string, string> parents = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Takes a checkpoint as Hyper-V does: each disk is frozen and the VM goes on writing to a
        /// new differencing disk (.avhd) beside it, whose parent is the frozen disk. (The stand-in
        /// makes the .avhd as a full copy and keeps the parent link itself.)
        /// </summary>
        public static Checkpoint TakeCheckpoint(VirtualMachine vm, string name, string type)
        {
            lock (Sync)
            {
                var checkpoint = new Checkpoint { Name = name, SnapshotType = type };
                checkpoint.HardDisks.AddRange(vm.HardDisks);
                for (int i = 0; i < vm.HardDisks.Count; i++)
                {
                    string parent = vm.HardDisks[i];
                    string child = Path.Combine(Path.GetDirectoryName(parent), Path.GetFileNameWithoutExtension(parent).Split('_')[0] + "_" + checkpoint.Id.ToString("D").ToUpperInvariant() + ".avhd");
                    File.Copy(parent, child);
                    parents[child] = parent;
                    vm.HardDisks[i] = child;
                }
                vm.Checkpoints.Add(checkpoint);
                return checkpoint;
            }
        }

        /// <summary>Removes a checkpoint; its differencing disks are merged into their parents, as Hyper-V does.</summary>
        public static void RemoveCheckpoint(VirtualMachine vm, Checkpoint checkpoint)
        {
            lock (Sync)
            {
                for (int i = 0; i < vm.HardDisks.Count; i++)
                {
                    string child = vm.HardDisks[i];
                    string parent = ParentOf(child);
                    if (parent.Length == 0 || !checkpoint.HardDisks.Contains(parent, StringComparer.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    File.Copy(child, parent, true);
                    File.Delete(child);
                    parents.Remove(child);
                    vm.HardDisks[i] = parent;
                }
                vm.Checkpoints.Remove(checkpoint);
            }
        }

        /// <summary>The parent disk of a differencing disk; empty for a base disk.</summary>
        public static string ParentOf(string path)
        {
            lock (Sync)
            {
                return parents.TryGetValue(path, out string parent) ? parent : string.Empty;
            }
        }

        /// <summary>The virtual size of a disk file.</summary>
        public static long VirtualSize(string path)
        {
            using (var disk = new DiscUtils.Vhd.Disk(path, FileAccess.Read))
            {
                return disk.Capacity;
            }
        }
    }
}
