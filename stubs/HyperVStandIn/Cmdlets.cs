// Stand-in for the Hyper-V PowerShell module: the cmdlets the product calls, acting on the
// in-memory host (HyperVHost), added to the PowerShell stand-in's command table. They fail while
// the management service (vmms) is stopped. The product's multi-line param() scripts, which the
// PowerShell stand-in cannot read, are in Scripts.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management.Automation;
using PowerShellStandIn;

namespace HyperVStandIn
{
    public sealed partial class HyperVCmdlets : ICmdletModule
    {
        public void Register(CmdletTable table)
        {
            void Add(string name, CmdletHandler handler) => table.Add(name, call =>
            {
                HyperVHost.EnsureServiceRunning();
                return handler(call);
            });
            Add("Get-VM", call => VmsOf(call).Select(VmObject));
            Add("New-VM", NewVm);
            Add("Import-VM", ImportVm);
            Add("Compare-VM", call => new[] { CompareVm(call) });
            Add("Stop-VM", call => Change(call, vm => vm.State = "Off"));
            Add("Start-VM", call => Change(call, vm => vm.State = "Running"));
            Add("Remove-VM", call => Change(call, HyperVHost.Unregister));
            Add("Rename-VM", call => Change(call, vm => vm.Name = call.GetString("NewName")));
            Add("Set-VMProcessor", call => Change(call, vm => vm.ProcessorCount = Convert.ToInt32(call.Get("Count"), CultureInfo.InvariantCulture)));
            Add("Set-VMMemory", SetMemory);
            Add("Set-VMFirmware", SetFirmware);
            Add("Set-VMBios", call => Change(call, vm =>
            {
                vm.BiosStartupOrder.Clear();
                vm.BiosStartupOrder.AddRange(((IEnumerable<object>)call.Get("StartupOrder")).Select(o => o.ToString()));
            }));
            Add("Get-VMSnapshot", GetSnapshots);
            Add("Get-VMCheckpoint", GetSnapshots);
            Add("Checkpoint-VM", call => VmsOf(call).Select(vm => SnapshotObject(vm, HyperVHost.TakeCheckpoint(vm, call.GetString("SnapshotName") ?? vm.Name + " - " + DateTime.Now, "Standard"))));
            Add("Remove-VMSnapshot", RemoveSnapshots);
            Add("Remove-VMCheckpoint", RemoveSnapshots);
            Add("Rename-VMSnapshot", RenameSnapshot);
            Add("Get-VMHardDiskDrive", call => VmsOf(call).SelectMany(vm => vm.HardDrives.Select(d => DriveObject(vm, d))));
            Add("Add-VMHardDiskDrive", AddHardDiskDrive);
            Add("Get-VHD", GetVhd);
            Add("New-VHD", NewVhd);
            Add("Get-VMSwitch", call => HyperVHost.Switches.Select(s => Note(new Dictionary<string, object> { { "Name", s.Name }, { "SwitchType", s.SwitchType } })));
            Add("Get-VMHost", call => new[] { Note(new Dictionary<string, object>
            {
                { "Name", Environment.MachineName }, { "VirtualHardDiskPath", HyperVHost.VirtualHardDiskPath }, { "VirtualMachinePath", HyperVHost.VirtualMachinePath }
            }) });
            Add("Get-VMHostSupportedVersion", call => HyperVHost.SupportedVersions.Select(v => Note(new Dictionary<string, object>
            {
                { "Name", "Hyper-V configuration version " + v }, { "Version", new Version(v) }, { "IsDefault", v == "9.0" }
            })));
            RegisterScripts(table);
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
                List<string> keys = named.Select(v => v is PSObject ps ? Convert.ToString(ps.Properties["Id"].Value) : v.ToString()).ToList();
                List<VirtualMachine> found = HyperVHost.VirtualMachines.Where(vm => keys.Any(k => string.Equals(vm.Id.ToString(), k, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(vm.Name, k, StringComparison.OrdinalIgnoreCase))).ToList();
                if (found.Count == 0 && named.Count > 0 && call.Input.Count == 0)
                {
                    throw new InvalidOperationException("Hyper-V was unable to find a virtual machine with name \"" + named[0] + "\".");
                }
                return found;
            }
        }

        private static VirtualMachine VmNamed(string name) => HyperVHost.Find(name) ?? throw new InvalidOperationException("Hyper-V was unable to find a virtual machine with name \"" + name + "\".");

        /// <summary>Applies a change to each VM named or piped in and writes its configuration.</summary>
        private static IEnumerable<object> Change(CommandCall call, Action<VirtualMachine> change)
        {
            lock (HyperVHost.Sync)
            {
                foreach (VirtualMachine vm in VmsOf(call))
                {
                    change(vm);
                    HyperVHost.Save(vm);
                }
            }
            return Enumerable.Empty<object>();
        }

        private static PSObject VmObject(VirtualMachine vm)
        {
            return Note(new Dictionary<string, object>
            {
                { "Name", vm.Name }, { "VMName", vm.Name }, { "Id", vm.Id }, { "VMId", vm.Id }, { "State", vm.State },
                { "Generation", vm.Generation }, { "Version", vm.Version }, { "ProcessorCount", vm.ProcessorCount },
                { "MemoryStartup", vm.MemoryStartupMB * 1024 * 1024 }, { "DynamicMemoryEnabled", vm.DynamicMemoryEnabled },
                { "Path", vm.ConfigurationLocation }, { "ConfigurationLocation", vm.ConfigurationLocation }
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

        private static PSObject DriveObject(VirtualMachine vm, HardDiskDrive drive)
        {
            return Note(new Dictionary<string, object>
            {
                { "VMName", vm.Name }, { "VMId", vm.Id }, { "Path", drive.Path }, { "ControllerType", drive.ControllerType },
                { "ControllerNumber", drive.ControllerNumber }, { "ControllerLocation", drive.ControllerLocation }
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

        /// <summary>
        /// New-VM: a generation 1 VM gets two IDE controllers, a generation 2 VM one SCSI
        /// controller; both get a network adapter, connected to -SwitchName when it is given.
        /// </summary>
        private static IEnumerable<object> NewVm(CommandCall call)
        {
            string name = call.GetString("Name") ?? call.GetString("VMName");
            string switchName = call.GetString("SwitchName") ?? string.Empty;
            if (switchName.Length > 0 && !HyperVHost.Switches.Any(s => string.Equals(s.Name, switchName, StringComparison.OrdinalIgnoreCase)))
            {
                throw new InvalidOperationException("Hyper-V was unable to find a virtual switch with name \"" + switchName + "\".");
            }
            int generation = call.Has("Generation") ? Convert.ToInt32(call.Get("Generation"), CultureInfo.InvariantCulture) : 1;
            object memory = call.Get("MemoryStartupBytes") ?? call.Get("MemoryStartup");
            var vm = new VirtualMachine
            {
                Name = name, Generation = generation, SecureBootEnabled = generation == 2, ScsiControllerCount = generation == 2 ? 1 : 0,
                MemoryStartupMB = memory == null ? 512 : Convert.ToInt64(memory, CultureInfo.InvariantCulture) / (1024 * 1024),
                ConfigurationLocation = HyperVHost.Normalize(call.GetString("Path") ?? HyperVHost.VirtualMachinePath).TrimEnd('\\') + "\\" + name
            };
            vm.NetworkAdapters.Add(new NetworkAdapter { SwitchName = switchName });
            if (generation == 2)
            {
                vm.BootOrder.Add(new BootEntry { BootType = "Network", Description = "EFI Network", AdapterName = vm.NetworkAdapters[0].Name });
            }
            HyperVHost.Register(vm);
            yield return VmObject(vm);
        }

        private static IEnumerable<object> SetMemory(CommandCall call)
        {
            return Change(call, vm =>
            {
                if (call.Has("StartupBytes"))
                {
                    vm.MemoryStartupMB = Convert.ToInt64(call.Get("StartupBytes"), CultureInfo.InvariantCulture) / (1024 * 1024);
                }
                if (call.Has("DynamicMemoryEnabled"))
                {
                    vm.DynamicMemoryEnabled = Convert.ToBoolean(call.Get("DynamicMemoryEnabled"), CultureInfo.InvariantCulture);
                }
                if (call.Has("MinimumBytes"))
                {
                    vm.MemoryMinimumMB = Convert.ToInt64(call.Get("MinimumBytes"), CultureInfo.InvariantCulture) / (1024 * 1024);
                }
                if (call.Has("MaximumBytes"))
                {
                    vm.MemoryMaximumMB = Convert.ToInt64(call.Get("MaximumBytes"), CultureInfo.InvariantCulture) / (1024 * 1024);
                }
            });
        }

        private static IEnumerable<object> SetFirmware(CommandCall call)
        {
            return Change(call, vm =>
            {
                if (vm.Generation != 2)
                {
                    throw new InvalidOperationException("Set-VMFirmware applies to generation 2 virtual machines only.");
                }
                if (call.Has("EnableSecureBoot"))
                {
                    vm.SecureBootEnabled = string.Equals(call.GetString("EnableSecureBoot"), "On", StringComparison.OrdinalIgnoreCase);
                }
                if (call.Has("SecureBootTemplateId"))
                {
                    vm.SecureBootTemplateId = call.GetString("SecureBootTemplateId");
                }
            });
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
                HyperVHost.Save(snapshot.Item1);
            }
            return Enumerable.Empty<object>();
        }

        /// <summary>Attaches a disk file at a controller position (the next free location when none is given).</summary>
        private static IEnumerable<object> AddHardDiskDrive(CommandCall call)
        {
            string path = call.GetString("Path");
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("The system cannot find the file specified: " + path);
            }
            return Change(call, vm =>
            {
                string type = call.GetString("ControllerType") ?? (vm.Generation == 2 ? "SCSI" : "IDE");
                int number = call.Has("ControllerNumber") ? Convert.ToInt32(call.Get("ControllerNumber"), CultureInfo.InvariantCulture) : 0;
                int location = call.Has("ControllerLocation") ? Convert.ToInt32(call.Get("ControllerLocation"), CultureInfo.InvariantCulture) : -1;
                if (type.Equals("SCSI", StringComparison.OrdinalIgnoreCase) ? number >= vm.ScsiControllerCount : vm.Generation == 2 || number > 1)
                {
                    throw new InvalidOperationException("The virtual machine " + vm.Name + " has no " + type + " controller " + number + ".");
                }
                if (vm.HardDrives.Any(d => d.ControllerType.Equals(type, StringComparison.OrdinalIgnoreCase) && d.ControllerNumber == number && d.ControllerLocation == location))
                {
                    throw new InvalidOperationException("The " + type + " location " + number + ":" + location + " of " + vm.Name + " is in use.");
                }
                vm.AddHardDisk(path, type.ToUpperInvariant(), number, location);
            });
        }

        private static IEnumerable<object> GetVhd(CommandCall call)
        {
            IEnumerable<string> paths = call.Input.Count > 0 ? call.Input.Select(i => Convert.ToString(i.Properties["Path"].Value)) : new[] { call.GetString("Path", 0) };
            return paths.Select(VhdObject).ToList();
        }

        private static PSObject VhdObject(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("The system cannot find the file specified: " + path);
            }
            string parent = HyperVHost.ParentOf(path);
            return Note(new Dictionary<string, object>
            {
                { "Path", HyperVHost.Normalize(path) }, { "ParentPath", parent }, { "Size", HyperVHost.VirtualSize(path) }, { "FileSize", new FileInfo(path).Length },
                { "VhdFormat", "VHD" }, { "VhdType", parent.Length > 0 ? "Differencing" : "Dynamic" }
            });
        }

        /// <summary>New-VHD: a dynamic VHD of -SizeBytes, or a differencing one of -ParentPath. VHDX is not made by this stand-in.</summary>
        private static IEnumerable<object> NewVhd(CommandCall call)
        {
            string path = call.GetString("Path");
            if (!string.Equals(Path.GetExtension(path), ".vhd", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("This Hyper-V stand-in makes VHD disks only: " + path);
            }
            if (File.Exists(path))
            {
                throw new IOException("The file exists: " + path);
            }
            if (call.Has("ParentPath"))
            {
                HyperVHost.CreateDifferencingDisk(path, call.GetString("ParentPath"));
            }
            else
            {
                HyperVHost.CreateDisk(path, Convert.ToInt64(call.Get("SizeBytes"), CultureInfo.InvariantCulture));
            }
            yield return VhdObject(path);
        }

        /// <summary>Adapters connected to a switch this host lacks (Hyper-V's message 33012).</summary>
        private static List<NetworkAdapter> MissingSwitches(VirtualMachine vm)
        {
            return vm.NetworkAdapters.Where(a => a.SwitchName.Length > 0 && !HyperVHost.Switches.Any(s => string.Equals(s.Name, a.SwitchName, StringComparison.OrdinalIgnoreCase))).ToList();
        }

        /// <summary>Compare-VM: the configuration file read, with what would keep it from being imported here.</summary>
        private static PSObject CompareVm(CommandCall call)
        {
            VirtualMachine vm = HyperVHost.Load(call.GetString("Path"));
            object[] incompatibilities = MissingSwitches(vm).Select(a => (object)Note(new Dictionary<string, object>
            {
                { "Message", "Could not find Ethernet switch '" + a.SwitchName + "'." }, { "MessageId", 33012L },
                { "Source", Note(new Dictionary<string, object> { { "VMName", vm.Name }, { "Name", a.Name }, { "SwitchName", a.SwitchName } }) }
            })).ToArray();
            return Note(new Dictionary<string, object> { { "Path", call.GetString("Path") }, { "VM", VmObject(vm) }, { "Incompatibilities", incompatibilities } });
        }

        /// <summary>
        /// Import-VM -Path: registers the VM of a configuration file where it is (same id). With
        /// -Copy, the VM's disks are copied from -VhdSourcePath to -VhdDestinationPath and its
        /// configuration goes to -VirtualMachinePath; -GenerateNewId gives it a new id.
        /// </summary>
        private static IEnumerable<object> ImportVm(CommandCall call)
        {
            string path = call.GetString("Path");
            VirtualMachine vm = HyperVHost.Load(path);
            if (!call.Has("Copy"))
            {
                vm.ConfigurationLocation = HyperVHost.Normalize(Path.GetDirectoryName(Path.GetDirectoryName(path)));
                yield return VmObject(Import(vm));
                yield break;
            }
            if (call.Has("GenerateNewId"))
            {
                vm.Id = Guid.NewGuid();
            }
            yield return VmObject(ImportCopy(vm, call.GetString("VhdSourcePath"), call.GetString("VhdDestinationPath") ?? call.GetString("vhddestination"), call.GetString("VirtualMachinePath")));
        }

        private static VirtualMachine Import(VirtualMachine vm)
        {
            lock (HyperVHost.Sync)
            {
                if (HyperVHost.VirtualMachines.Any(v => v.Id == vm.Id))
                {
                    throw new InvalidOperationException("Failed to import a virtual machine: a virtual machine with the identifier " + vm.Id + " already exists.");
                }
                List<NetworkAdapter> missing = MissingSwitches(vm);
                if (missing.Count > 0)
                {
                    throw new InvalidOperationException("Could not find Ethernet switch '" + missing[0].SwitchName + "'.");
                }
                foreach (string disk in vm.HardDrives.Select(d => d.Path).Concat(vm.Checkpoints.SelectMany(c => c.HardDisks)).Where(d => !File.Exists(d)))
                {
                    throw new FileNotFoundException("Failed to import a virtual machine: the disk " + disk + " was not found.");
                }
                HyperVHost.Register(vm);
                return vm;
            }
        }

        private static VirtualMachine ImportCopy(VirtualMachine vm, string vhdSource, string vhdDestination, string vmPath)
        {
            Directory.CreateDirectory(vhdDestination);
            foreach (HardDiskDrive drive in vm.HardDrives)
            {
                drive.Path = CopyDisk(drive.Path, vhdSource, vhdDestination);
            }
            foreach (Checkpoint checkpoint in vm.Checkpoints)
            {
                for (int i = 0; i < checkpoint.HardDisks.Count; i++)
                {
                    checkpoint.HardDisks[i] = CopyDisk(checkpoint.HardDisks[i], vhdSource, vhdDestination);
                }
            }
            vm.ConfigurationLocation = HyperVHost.Normalize(vmPath);
            return Import(vm);
        }

        private static string CopyDisk(string disk, string vhdSource, string vhdDestination)
        {
            string name = Path.GetFileName(HyperVHost.Normalize(disk).Replace('\\', '/'));
            string target = HyperVHost.Normalize(vhdDestination).TrimEnd('\\') + "\\" + name;
            if (!File.Exists(target))
            {
                File.Copy(HyperVHost.Normalize(vhdSource).TrimEnd('\\') + "\\" + name, target);
            }
            return target;
        }
    }
}
