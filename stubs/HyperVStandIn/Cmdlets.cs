// Stand-in for the Hyper-V PowerShell module: the cmdlets the product calls, acting on the
// in-memory host (HyperVHost). Added to the PowerShell stand-in's command table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using PowerShellStandIn;

namespace HyperVStandIn
{
    public sealed class HyperVCmdlets : ICmdletModule
    {
        public void Register(CmdletTable table)
        {
            table.Add("Get-VM", call => VmsOf(call).Select(VmObject));
            table.Add("Stop-VM", call => SetState(call, "Off"));
            table.Add("Start-VM", call => SetState(call, "Running"));
            table.Add("Remove-VM", RemoveVm);
            table.Add("Rename-VM", RenameVm);
            table.Add("Get-VMSnapshot", GetSnapshots);
            table.Add("Get-VMCheckpoint", GetSnapshots);
            table.Add("Checkpoint-VM", call => VmsOf(call).Select(vm => SnapshotObject(vm, HyperVHost.TakeCheckpoint(vm, call.GetString("SnapshotName") ?? vm.Name + " - " + DateTime.Now, "Standard"))));
            table.Add("Remove-VMSnapshot", RemoveSnapshots);
            table.Add("Remove-VMCheckpoint", RemoveSnapshots);
            table.Add("Rename-VMSnapshot", RenameSnapshot);
            table.Add("Get-VMHardDiskDrive", call => VmsOf(call).SelectMany(vm => vm.HardDisks.Select((disk, i) => DriveObject(vm, disk, i))));
            table.Add("Get-VHD", GetVhd);
        }

        /// <summary>The VMs named by -Name/-VMName/-Id/-VM, or piped in; all of them when none is named.</summary>
        private static List<VirtualMachine> VmsOf(CommandCall call)
        {
            var named = new List<object> { call.Get("Name", 0), call.Get("VMName"), call.Get("Id"), call.Get("VM") }.Where(v => v != null).ToList();
            named.AddRange(call.Input.Select(i => i.Properties["VMId"]?.Value ?? i.Properties["Id"]?.Value).Where(v => v != null));
            lock (HyperVHost.Sync)
            {
                if (named.Count == 0 && call.Input.Count == 0)
                {
                    return HyperVHost.VirtualMachines.ToList();
                }
                List<VirtualMachine> found = named.Select(v => HyperVHost.Find(v is PSObject ps ? Convert.ToString(ps.Properties["Id"].Value) : v.ToString())).Where(vm => vm != null).Distinct().ToList();
                if (found.Count == 0 && named.Count > 0 && call.Input.Count == 0)
                {
                    throw new InvalidOperationException("Hyper-V was unable to find a virtual machine with name \"" + named[0] + "\".");
                }
                return found;
            }
        }

        private static PSObject VmObject(VirtualMachine vm)
        {
            return Note(new Dictionary<string, object>
            {
                { "Name", vm.Name }, { "VMName", vm.Name }, { "Id", vm.Id }, { "VMId", vm.Id }, { "State", vm.State },
                { "Generation", vm.Generation }, { "Version", vm.Version }, { "ProcessorCount", vm.ProcessorCount },
                { "MemoryStartup", vm.MemoryStartupMB * 1024 * 1024 }, { "Path", vm.ConfigurationLocation }
            });
        }

        private static PSObject SnapshotObject(VirtualMachine vm, Checkpoint checkpoint)
        {
            return Note(new Dictionary<string, object>
            {
                { "Name", checkpoint.Name }, { "VMName", vm.Name }, { "VMId", vm.Id }, { "Id", checkpoint.Id },
                { "SnapshotType", checkpoint.SnapshotType }, { "CreationTime", checkpoint.CreationTime }, { "Path", vm.ConfigurationLocation }
            });
        }

        private static PSObject DriveObject(VirtualMachine vm, string disk, int index)
        {
            return Note(new Dictionary<string, object>
            {
                { "VMName", vm.Name }, { "VMId", vm.Id }, { "Path", disk }, { "ControllerType", "SCSI" }, { "ControllerNumber", 0 }, { "ControllerLocation", index }
            });
        }

        private static PSObject Note(Dictionary<string, object> values)
        {
            var result = new PSObject();
            foreach (var pair in values)
            {
                result.Properties.Add(new PSNoteProperty(pair.Key, pair.Value));
            }
            return result;
        }

        private static IEnumerable<object> SetState(CommandCall call, string state)
        {
            foreach (VirtualMachine vm in VmsOf(call))
            {
                vm.State = state;
            }
            return Enumerable.Empty<object>();
        }

        private static IEnumerable<object> RemoveVm(CommandCall call)
        {
            lock (HyperVHost.Sync)
            {
                foreach (VirtualMachine vm in VmsOf(call))
                {
                    HyperVHost.VirtualMachines.Remove(vm);
                }
            }
            return Enumerable.Empty<object>();
        }

        private static IEnumerable<object> RenameVm(CommandCall call)
        {
            foreach (VirtualMachine vm in VmsOf(call))
            {
                vm.Name = call.GetString("NewName");
            }
            return Enumerable.Empty<object>();
        }

        private static IEnumerable<Tuple<VirtualMachine, Checkpoint>> Snapshots(CommandCall call)
        {
            string name = call.Has("VMName") || call.Input.Count > 0 ? call.GetString("Name") : null;
            return VmsOf(call).SelectMany(vm => vm.Checkpoints.ToList().Select(c => Tuple.Create(vm, c)))
                .Where(s => name == null || string.Equals(s.Item2.Name, name, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        private static IEnumerable<object> GetSnapshots(CommandCall call) => Snapshots(call).Select(s => SnapshotObject(s.Item1, s.Item2));

        private static IEnumerable<object> RemoveSnapshots(CommandCall call)
        {
            foreach (var snapshot in Snapshots(call))
            {
                HyperVHost.RemoveCheckpoint(snapshot.Item1, snapshot.Item2);
            }
            return Enumerable.Empty<object>();
        }

        private static IEnumerable<object> RenameSnapshot(CommandCall call)
        {
            foreach (var snapshot in Snapshots(call))
            {
                snapshot.Item2.Name = call.GetString("NewName");
            }
            return Enumerable.Empty<object>();
        }

        private static IEnumerable<object> GetVhd(CommandCall call)
        {
            IEnumerable<string> paths = call.Input.Count > 0 ? call.Input.Select(i => Convert.ToString(i.Properties["Path"].Value)) : new[] { call.GetString("Path", 0) };
            foreach (string path in paths)
            {
                if (!File.Exists(path))
                {
                    throw new FileNotFoundException("The system cannot find the file specified: " + path);
                }
                string parent = HyperVHost.ParentOf(path);
                yield return Note(new Dictionary<string, object>
                {
                    { "Path", path }, { "ParentPath", parent }, { "Size", HyperVHost.VirtualSize(path) }, { "FileSize", new FileInfo(path).Length },
                    { "VhdFormat", "VHD" }, { "VhdType", parent.Length > 0 ? "Differencing" : "Dynamic" }
                });
            }
        }
    }
}
