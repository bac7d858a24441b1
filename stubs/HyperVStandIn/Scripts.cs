// Stand-in for the product's multi-line Hyper-V PowerShell scripts (param() blocks, loops,
// hashtables), which the PowerShell stand-in's reader cannot run: each is known by a piece of its
// text and does what the script does, on the in-memory host, with the script's param() values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Text.RegularExpressions;
using PowerShellStandIn;

namespace HyperVStandIn
{
    public sealed partial class HyperVCmdlets
    {
        private static void RegisterScripts(CmdletTable table)
        {
            void Add(string marker, CmdletHandler handler) => table.AddScript(marker, call =>
            {
                HyperVHost.EnsureServiceRunning();
                return handler(call);
            });
            // vmbackup.CheckPathHasSpace: the free space of the volume that holds $path.
            Add("Get-Volume -DriveLetter", VolumeSpace);
            // vmbackup.EnsureRequiredScsiControllers: adds SCSI controllers up to $controllerNumber.
            Add("Add-VMScsiController", EnsureScsiController);
            // vmbackup.RestoreGeneration2BootOrder: rebuilds the firmware boot order from $bootSources.
            Add("RESOLVING BACKED-UP BOOT ORDER", RestoreBootOrder);
            // vmbackup.WriteGeneration2BootOrder: the firmware boot order as flat objects.
            Add("DeviceObjectType =", ReadBootOrder);
            // vmbackup.GetHardDiskLayout: each hard disk drive and where it is attached.
            Add("ControllerLocation = [int]$_.ControllerLocation", call => VmNamed(call.GetString("vmName")).HardDrives.Select(d => Note(new Dictionary<string, object>
            {
                { "Path", d.Path }, { "ControllerType", d.ControllerType }, { "ControllerNumber", d.ControllerNumber }, { "ControllerLocation", d.ControllerLocation }
            })).ToList());
            // vmbackup removenetworkadapterandexecute: imports a copy with a new id after
            // disconnecting the adapters whose switch this host lacks; outputs the new id.
            Add("Import-VM -CompatibilityReport", ImportWithoutMissingSwitches);
        }

        private static IEnumerable<object> VolumeSpace(CommandCall call)
        {
            var volume = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(call.GetString("path"))));
            yield return Note(new Dictionary<string, object> { { "SizeRemaining", (ulong)volume.AvailableFreeSpace } });
        }

        private static IEnumerable<object> EnsureScsiController(CommandCall call)
        {
            VirtualMachine vm = VmNamed(call.GetString("vmName"));
            int number = Convert.ToInt32(call.Get("controllerNumber"), CultureInfo.InvariantCulture);
            var output = new List<object>();
            if (vm.ScsiControllerCount > number)
            {
                output.Add(string.Format(CultureInfo.InvariantCulture, "SCSI Controller {0} already exists", number));
            }
            else
            {
                output.Add(string.Format(CultureInfo.InvariantCulture, "ADDING SCSI Controller {0}", number));
                if (number >= 4)
                {
                    throw new InvalidOperationException("A virtual machine can have at most 4 SCSI controllers.");
                }
                vm.ScsiControllerCount = number + 1;
                HyperVHost.Save(vm);
            }
            output.AddRange(Enumerable.Range(0, vm.ScsiControllerCount).Select(i => (object)("SCSI Controller available: " + i)));
            return output;
        }

        private static HardDiskDrive DriveAt(VirtualMachine vm, string type, int number, int location)
        {
            return vm.HardDrives.FirstOrDefault(d => string.Equals(d.ControllerType, type, StringComparison.OrdinalIgnoreCase) && d.ControllerNumber == number && d.ControllerLocation == location);
        }

        /// <summary>The device kind a firmware entry's description names, as the script reads it.</summary>
        private static string KindOfDescription(string description)
        {
            return Regex.IsMatch(description, "Windows Boot Manager", RegexOptions.IgnoreCase) ? "BootManager"
                : Regex.IsMatch(description, "Network|PXE", RegexOptions.IgnoreCase) ? "Network"
                : Regex.IsMatch(description, "DVD|CD", RegexOptions.IgnoreCase) ? "DVD"
                : Regex.IsMatch(description, "Hard Drive|Hard Disk|SCSI Device", RegexOptions.IgnoreCase) ? "HardDisk" : "Unknown";
        }

        private static IEnumerable<object> ReadBootOrder(CommandCall call)
        {
            VirtualMachine vm = VmNamed(call.GetString("vmName"));
            if (vm.Generation != 2)
            {
                throw new InvalidOperationException("Get-VMFirmware applies to generation 2 virtual machines only.");
            }
            var result = new List<object>();
            foreach (BootEntry entry in vm.BootOrder)
            {
                var item = new Dictionary<string, object>
                {
                    { "Priority", result.Count }, { "EntryType", "VMBootSource" }, { "DeviceObjectType", "VMBootSource" }, { "DeviceType", KindOfDescription(entry.Description ?? string.Empty) },
                    { "Description", entry.Description ?? string.Empty }, { "FirmwarePath", entry.FirmwarePath ?? string.Empty }, { "DiskPath", string.Empty },
                    { "ControllerType", string.Empty }, { "ControllerNumber", -1 }, { "ControllerLocation", -1 }, { "AdapterName", string.Empty }, { "SwitchName", string.Empty }
                };
                HardDiskDrive drive = entry.BootType == "Drive" ? DriveAt(vm, entry.ControllerType, entry.ControllerNumber, entry.ControllerLocation) : null;
                NetworkAdapter adapter = entry.BootType == "Network" ? vm.NetworkAdapters.FirstOrDefault(a => a.Name == entry.AdapterName) : null;
                if (drive != null)
                {
                    item["DeviceObjectType"] = "HardDiskDrive";
                    item["DeviceType"] = "HardDisk";
                    item["DiskPath"] = drive.Path;
                    item["ControllerType"] = drive.ControllerType;
                    item["ControllerNumber"] = drive.ControllerNumber;
                    item["ControllerLocation"] = drive.ControllerLocation;
                }
                else if (adapter != null)
                {
                    item["DeviceObjectType"] = "VMNetworkAdapter";
                    item["DeviceType"] = "Network";
                    item["AdapterName"] = adapter.Name;
                    item["SwitchName"] = adapter.SwitchName;
                }
                result.Add(Note(item));
            }
            return result;
        }

        /// <summary>
        /// Matches each backed-up boot source to a device of the VM: the boot manager by its
        /// firmware entry, a hard disk by its exact controller position, a network source by
        /// adapter name or the first adapter, others by description; then sets that order.
        /// </summary>
        private static IEnumerable<object> RestoreBootOrder(CommandCall call)
        {
            VirtualMachine vm = VmNamed(call.GetString("vmName"));
            string Text(PSObject source, string name) => Convert.ToString(source.Properties[name]?.Value, CultureInfo.InvariantCulture) ?? string.Empty;
            int Number(PSObject source, string name) => int.TryParse(Text(source, name), out int value) ? value : -1;
            var output = new List<object> { "RESOLVING BACKED-UP BOOT ORDER" };
            var resolved = new List<BootEntry>();
            foreach (PSObject source in ((IEnumerable<object>)call.Get("bootSources")).Select(PSObject.AsPSObject).OrderBy(s => Number(s, "Priority")))
            {
                BootEntry device = null;
                switch (Text(source, "DeviceType"))
                {
                    case "BootManager":
                        device = vm.BootOrder.FirstOrDefault(e => e.BootType == "File" && e.Description == "Windows Boot Manager")
                            ?? vm.BootOrder.FirstOrDefault(e => e.BootType == "File" && (e.Description ?? string.Empty).Contains("Windows Boot Manager"));
                        break;
                    case "HardDisk":
                        HardDiskDrive drive = DriveAt(vm, Text(source, "ControllerType"), Number(source, "ControllerNumber"), Number(source, "ControllerLocation"));
                        device = drive == null ? null : new BootEntry
                        {
                            BootType = "Drive", Description = "EFI " + drive.ControllerType + " Device", ControllerType = drive.ControllerType, ControllerNumber = drive.ControllerNumber, ControllerLocation = drive.ControllerLocation
                        };
                        break;
                    case "Network":
                        NetworkAdapter adapter = vm.NetworkAdapters.FirstOrDefault(a => a.Name == Text(source, "AdapterName")) ?? vm.NetworkAdapters.FirstOrDefault();
                        device = adapter == null ? null : new BootEntry { BootType = "Network", Description = "EFI Network", AdapterName = adapter.Name };
                        break;
                    case "DVD":
                        break;
                    default:
                        device = vm.BootOrder.FirstOrDefault(e => Text(source, "Description").Length > 0 && e.Description == Text(source, "Description"));
                        break;
                }
                if (device != null)
                {
                    resolved.Add(device);
                    output.Add("MATCH " + Text(source, "DeviceType") + " -> " + device.Description);
                }
                else
                {
                    output.Add("FAILED TO RESOLVE Priority=" + Text(source, "Priority") + ", DeviceType=" + Text(source, "DeviceType"));
                }
            }
            if (resolved.Count == 0)
            {
                throw new InvalidOperationException("No Generation 2 boot sources could be resolved.");
            }
            lock (HyperVHost.Sync)
            {
                vm.BootOrder.Clear();
                vm.BootOrder.AddRange(resolved);
                HyperVHost.Save(vm);
            }
            return output;
        }

        private static IEnumerable<object> ImportWithoutMissingSwitches(CommandCall call)
        {
            VirtualMachine vm = HyperVHost.Load(call.GetString("path"));
            vm.Id = Guid.NewGuid();
            MissingSwitches(vm).ForEach(a => a.SwitchName = string.Empty);
            yield return ImportCopy(vm, call.GetString("vhdSource"), call.GetString("vhdDestination"), call.GetString("vmPath")).Id;
        }
    }
}
