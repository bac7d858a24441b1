// Stand-in for Hyper-V's WMI namespace root\virtualization\v2: the classes, associations and
// methods the product uses (checkpoints, reference points, export of a VM's configuration, power
// state, disk settings), answered from the in-memory host (HyperVHost) through the
// System.Management stand-in. Method calls that Hyper-V runs as jobs report a finished
// Msvm_ConcreteJob.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management;
using WmiStandIn;

namespace HyperVStandIn
{
    public sealed class HyperVWmiProvider : IWmiProvider
    {
        private const string Ns = @"root\virtualization\v2";
        private static readonly string[] Services =
        {
            "Msvm_VirtualSystemManagementService", "Msvm_VirtualSystemSnapshotService", "Msvm_VirtualSystemReferencePointService", "Msvm_ImageManagementService"
        };

        public bool Serves(string wmiNamespace) => string.Equals(wmiNamespace, Ns, StringComparison.OrdinalIgnoreCase);

        public IEnumerable<ManagementBaseObject> Instances(string className)
        {
            HyperVHost.EnsureServiceRunning();
            lock (HyperVHost.Sync)
            {
                switch (className.ToLowerInvariant())
                {
                    case "msvm_computersystem":
                        return new[] { Host() }.Concat(HyperVHost.VirtualMachines.Select(System)).ToList();
                    case "msvm_virtualsystemsettingdata":
                        return HyperVHost.VirtualMachines.SelectMany(vm => new[] { Settings(vm, null) }.Concat(vm.Checkpoints.Select(c => Settings(vm, c)))).ToList();
                    case "msvm_virtualsystemreferencepoint":
                        return HyperVHost.ReferencePoints.Select(ReferencePointObject).ToList();
                    default:
                        return Services.Contains(className, StringComparer.OrdinalIgnoreCase)
                            ? new[] { WmiObjects.Create(Ns, className, "Name", className, new Dictionary<string, object> { { "Name", className } }) }
                            : new ManagementBaseObject[0];
                }
            }
        }

        public ManagementBaseObject Get(string path)
        {
            string className = new ManagementPath(path).ClassName;
            string key = WmiObjects.KeyOf(path);
            if (className.Equals("Msvm_ConcreteJob", StringComparison.OrdinalIgnoreCase))
            {
                return Job(key);
            }
            string keyName = className.Equals("Msvm_VirtualSystemSettingData", StringComparison.OrdinalIgnoreCase) || className.Equals("Msvm_VirtualSystemReferencePoint", StringComparison.OrdinalIgnoreCase) ? "InstanceID" : "Name";
            return Instances(className).FirstOrDefault(o => string.Equals((string)o["__PATH"], path, StringComparison.OrdinalIgnoreCase))
                ?? Instances(className).FirstOrDefault(o => string.Equals(Convert.ToString(o[keyName]), key, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerable<ManagementBaseObject> Related(ManagementObject asked, string relatedClass, string relationshipClass)
        {
            lock (HyperVHost.Sync)
            {
                // Read afresh: an object made from a path alone holds no values yet.
                if (!(Get(asked.Path.Path) is ManagementObject source))
                {
                    return new ManagementBaseObject[0];
                }
                string related = (relatedClass ?? string.Empty).ToLowerInvariant();
                string relationship = (relationshipClass ?? string.Empty).ToLowerInvariant();
                switch (source.Path.ClassName.ToLowerInvariant())
                {
                    case "msvm_computersystem":
                        if ((string)source["Caption"] != "Virtual Machine")
                        {
                            return relationship == "msvm_hosteddependency" ? HyperVHost.VirtualMachines.Select(System).ToList() : new List<ManagementBaseObject>();
                        }
                        VirtualMachine vm = HyperVHost.Find((string)source["Name"]);
                        if (vm == null || (related != "msvm_virtualsystemsettingdata" && related.Length > 0))
                        {
                            return new ManagementBaseObject[0];
                        }
                        var settings = new List<ManagementBaseObject>();
                        if (relationship != "msvm_snapshotofvirtualsystem" && relationship != "msvm_mostcurrentsnapshotinbranch")
                        {
                            settings.Add(Settings(vm, null));
                        }
                        if (relationship != "msvm_settingsdefinestate")
                        {
                            IEnumerable<Checkpoint> checkpoints = relationship == "msvm_mostcurrentsnapshotinbranch" ? vm.Checkpoints.Skip(vm.Checkpoints.Count - 1) : vm.Checkpoints;
                            settings.AddRange(checkpoints.Select(c => Settings(vm, c)));
                        }
                        return settings;
                    case "msvm_virtualsystemsettingdata":
                        return Components(source, related);
                    case "msvm_virtualsystemsnapshotservice":
                        return Instances("Msvm_VirtualSystemSettingData").ToList();
                    case "msvm_concretejob":
                        string resultId = (string)source["ResultInstanceID"];
                        return Instances(related == "msvm_virtualsystemreferencepoint" ? "Msvm_VirtualSystemReferencePoint" : "Msvm_VirtualSystemSettingData")
                            .Where(s => (string)s["InstanceID"] == resultId).ToList();
                    default:
                        return new ManagementBaseObject[0];
                }
            }
        }

        public IEnumerable<ManagementBaseObject> Relationships(ManagementObject source, string relationshipClass) => new ManagementBaseObject[0];

        public ManagementBaseObject Invoke(ManagementObject target, string methodName, ManagementBaseObject inParameters)
        {
            HyperVHost.EnsureServiceRunning();
            switch (methodName)
            {
                case "GetVirtualHardDiskSettingData":
                    return DiskSettings((string)inParameters["Path"]);
                case "CreateSnapshot":
                    return CreateSnapshot(inParameters);
                case "ConvertToReferencePoint":
                    return ConvertToReferencePoint(inParameters);
                case "DestroyReferencePoint":
                    return DestroyReferencePoint(inParameters);
                case "ExportSystemDefinition":
                    return ExportSystemDefinition(inParameters);
                case "RequestStateChange":
                    return RequestStateChange(target, inParameters);
                default:
                    return WmiObjects.Output(new Dictionary<string, object> { { "ReturnValue", 32770u } });
            }
        }

        private static ManagementObject Host()
        {
            return WmiObjects.Create(Ns, "Msvm_ComputerSystem", "Name", Environment.MachineName, new Dictionary<string, object>
            {
                { "Name", Environment.MachineName }, { "ElementName", Environment.MachineName }, { "Caption", "Hosting Computer System" }, { "EnabledState", (ushort)2 }
            });
        }

        private static ManagementObject System(VirtualMachine vm)
        {
            return WmiObjects.Create(Ns, "Msvm_ComputerSystem", "Name", vm.Id.ToString().ToUpperInvariant(), new Dictionary<string, object>
            {
                { "Name", vm.Id.ToString().ToUpperInvariant() }, { "ElementName", vm.Name }, { "Caption", "Virtual Machine" },
                { "EnabledState", vm.State == "Running" ? (ushort)2 : (ushort)3 }
            });
        }

        private static ManagementObject Settings(VirtualMachine vm, Checkpoint checkpoint)
        {
            string id = "Microsoft:" + (checkpoint?.Id ?? vm.Id).ToString().ToUpperInvariant();
            string type = checkpoint == null ? "Microsoft:Hyper-V:System:Realized"
                : checkpoint.SnapshotType == "Recovery" ? "Microsoft:Hyper-V:Snapshot:Recovery" : "Microsoft:Hyper-V:Snapshot:Realized";
            return WmiObjects.Create(Ns, "Msvm_VirtualSystemSettingData", "InstanceID", id, new Dictionary<string, object>
            {
                { "InstanceID", id }, { "VirtualSystemIdentifier", vm.Id.ToString().ToUpperInvariant() }, { "ElementName", checkpoint?.Name ?? vm.Name },
                { "VirtualSystemType", type }, { "VirtualSystemSubType", "Microsoft:Hyper-V:SubType:" + vm.Generation }, { "Version", vm.Version },
                { "ConfigurationDataRoot", vm.ConfigurationLocation ?? string.Empty }, { "CreationTime", (checkpoint?.CreationTime ?? DateTime.Now).ToString("yyyyMMddHHmmss.ffffff", CultureInfo.InvariantCulture) + "+000" },
                { "SecureBootEnabled", vm.Generation == 2 ? vm.SecureBootEnabled : null }, { "SecureBootTemplateId", vm.Generation == 2 ? vm.SecureBootTemplateId : null },
                { "BootOrder", vm.Generation == 1 ? vm.BiosStartupOrder.Select(d => (ushort)Array.IndexOf(BiosDevices, d)).ToArray() : null }
            });
        }

        /// <summary>The BIOS boot devices by their WMI number.</summary>
        internal static readonly string[] BiosDevices = { "Floppy", "CD", "IDE", "LegacyNetworkAdapter" };

        /// <summary>The resources of one settings object (the VM's or a checkpoint's): disks, processor, memory.</summary>
        private static IEnumerable<ManagementBaseObject> Components(ManagementObject settings, string related)
        {
            string instance = (string)settings["InstanceID"];
            VirtualMachine vm = HyperVHost.Find((string)settings["VirtualSystemIdentifier"]);
            if (vm == null)
            {
                return new ManagementBaseObject[0];
            }
            Checkpoint checkpoint = vm.Checkpoints.FirstOrDefault(c => "Microsoft:" + c.Id.ToString().ToUpperInvariant() == instance);
            List<string> disks = checkpoint?.HardDisks ?? vm.HardDrives.Select(d => d.Path).ToList();
            var result = new List<ManagementBaseObject>();
            if (related == "msvm_storageallocationsettingdata" || related == "msvm_resourceallocationsettingdata")
            {
                result.AddRange(disks.Select((disk, i) => WmiObjects.Create(Ns, "Msvm_StorageAllocationSettingData", "InstanceID", instance + "\\disk" + i, new Dictionary<string, object>
                {
                    { "InstanceID", instance + "\\disk" + i }, { "Caption", "Hard Disk Image" }, { "ElementName", "Hard Disk Image" },
                    { "ResourceType", (ushort)31 }, { "ResourceSubType", "Microsoft:Hyper-V:Virtual Hard Disk" }, { "HostResource", new[] { disk } }
                })));
            }
            if (related == "msvm_processorsettingdata")
            {
                result.Add(WmiObjects.Create(Ns, "Msvm_ProcessorSettingData", "InstanceID", instance + "\\processor", new Dictionary<string, object>
                {
                    { "InstanceID", instance + "\\processor" }, { "VirtualQuantity", (ulong)vm.ProcessorCount }
                }));
            }
            if (related == "msvm_memorysettingdata")
            {
                result.Add(WmiObjects.Create(Ns, "Msvm_MemorySettingData", "InstanceID", instance + "\\memory", new Dictionary<string, object>
                {
                    { "InstanceID", instance + "\\memory" }, { "VirtualQuantity", (ulong)vm.MemoryStartupMB }, { "Reservation", (ulong)vm.MemoryStartupMB },
                    { "Limit", (ulong)vm.MemoryStartupMB }, { "DynamicMemoryEnabled", false }
                }));
            }
            return result;
        }

        /// <summary>Path, format (2 = VHD), virtual size and parent of a disk file, as embedded CIM-XML.</summary>
        private static ManagementBaseObject DiskSettings(string path)
        {
            if (!global::System.IO.File.Exists(path))
            {
                return WmiObjects.Output(new Dictionary<string, object> { { "ReturnValue", 32773u } });
            }
            var settings = new ManagementBaseObject();
            var values = WmiObjects.Create(Ns, "Msvm_VirtualHardDiskSettingData", "Path", path, new Dictionary<string, object>
            {
                { "Path", path }, { "Format", (ushort)2 }, { "Type", HyperVHost.ParentOf(path).Length > 0 ? (ushort)4 : (ushort)3 },
                { "MaxInternalSize", (ulong)HyperVHost.VirtualSize(path) }, { "ParentPath", HyperVHost.ParentOf(path) }
            });
            values.Properties["__PATH"].Value = null;
            return WmiObjects.Output(new Dictionary<string, object> { { "ReturnValue", 0u }, { "SettingData", values.GetText(TextFormat.CimDtd20) } });
        }

        private static readonly Dictionary<string, string> jobs = new Dictionary<string, string>();

        /// <summary>Takes a checkpoint (type 32768 = recovery, as backups take) and reports it through a finished job.</summary>
        private static ManagementBaseObject CreateSnapshot(ManagementBaseObject inParameters)
        {
            VirtualMachine vm = HyperVHost.Find(WmiObjects.KeyOf((string)inParameters["AffectedSystem"]));
            if (vm == null)
            {
                return WmiObjects.Output(new Dictionary<string, object> { { "ReturnValue", 32773u } });
            }
            Dictionary<string, string> requested = WmiObjects.ParseEmbedded(inParameters["SnapshotSettings"] as string);
            string type = Convert.ToUInt16(inParameters["SnapshotType"]) == 32768 ? "Recovery" : "Standard";
            Checkpoint checkpoint = HyperVHost.TakeCheckpoint(vm, vm.Name + " - (" + DateTime.Now.ToString("dd-MM-yyyy - HH:mm:ss", CultureInfo.InvariantCulture) + ")", type);
            return Finished("Microsoft:" + checkpoint.Id.ToString().ToUpperInvariant());
        }

        /// <summary>
        /// Turns a checkpoint into a reference point, as Hyper-V does for a backup: the change
        /// tracking of each of its (frozen) disks records a point, then the checkpoint is removed
        /// and its differencing disks merged.
        /// </summary>
        private static ManagementBaseObject ConvertToReferencePoint(ManagementBaseObject inParameters)
        {
            string instance = Convert.ToString(((ManagementBaseObject)inParameters["AffectedSnapshot"])["InstanceID"]);
            lock (HyperVHost.Sync)
            {
                foreach (VirtualMachine vm in HyperVHost.VirtualMachines)
                {
                    Checkpoint checkpoint = vm.Checkpoints.FirstOrDefault(c => "Microsoft:" + c.Id.ToString().ToUpperInvariant() == instance);
                    if (checkpoint == null)
                    {
                        continue;
                    }
                    var point = new ReferencePoint { VmId = vm.Id };
                    point.ChangeTrackingIds.AddRange(checkpoint.HardDisks.Select(ChangeTracking.Record));
                    HyperVHost.RemoveCheckpoint(vm, checkpoint);
                    HyperVHost.ReferencePoints.Add(point);
                    return Finished("Microsoft:" + point.Id.ToString().ToUpperInvariant());
                }
            }
            return WmiObjects.Output(new Dictionary<string, object> { { "ReturnValue", 32773u } });
        }

        private static ManagementBaseObject DestroyReferencePoint(ManagementBaseObject inParameters)
        {
            string instance = Convert.ToString(((ManagementBaseObject)inParameters["AffectedReferencePoint"])["InstanceID"]);
            lock (HyperVHost.Sync)
            {
                return HyperVHost.ReferencePoints.RemoveAll(p => "Microsoft:" + p.Id.ToString().ToUpperInvariant() == instance) > 0
                    ? Finished(string.Empty)
                    : WmiObjects.Output(new Dictionary<string, object> { { "ReturnValue", 32773u } });
            }
        }

        /// <summary>
        /// Exports a VM's definition into ExportDirectory: "Virtual Machines" gets its configuration
        /// file and "Snapshots" those of its checkpoints (unless CopySnapshotConfiguration is 1, no
        /// checkpoints); disks only with CopyVmStorage, into "Virtual Hard Disks".
        /// </summary>
        private static ManagementBaseObject ExportSystemDefinition(ManagementBaseObject inParameters)
        {
            VirtualMachine vm = HyperVHost.Find(WmiObjects.KeyOf((string)inParameters["ComputerSystem"]));
            if (vm?.ConfigurationLocation == null)
            {
                return WmiObjects.Output(new Dictionary<string, object> { { "ReturnValue", 32773u } });
            }
            Dictionary<string, string> settings = WmiObjects.ParseEmbedded(inParameters["ExportSettingData"] as string);
            string folder = HyperVHost.Normalize((string)inParameters["ExportDirectory"]).TrimEnd('\\');
            if (settings.TryGetValue("CreateVmExportSubdirectory", out string subdirectory) && subdirectory == "TRUE")
            {
                folder += "\\" + vm.Name;
            }
            lock (HyperVHost.Sync)
            {
                HyperVHost.Save(vm);
                Copy(HyperVHost.ConfigFile(vm.ConfigurationLocation, "Virtual Machines", vm.Id), HyperVHost.ConfigFile(folder, "Virtual Machines", vm.Id));
                if (!settings.TryGetValue("CopySnapshotConfiguration", out string snapshots) || snapshots != "1")
                {
                    vm.Checkpoints.ForEach(c => Copy(HyperVHost.ConfigFile(vm.ConfigurationLocation, "Snapshots", c.Id), HyperVHost.ConfigFile(folder, "Snapshots", c.Id)));
                }
                if (settings.TryGetValue("CopyVmStorage", out string storage) && storage == "TRUE")
                {
                    vm.HardDrives.ForEach(d => Copy(d.Path, folder + "\\Virtual Hard Disks\\" + global::System.IO.Path.GetFileName(d.Path)));
                }
            }
            return Finished(string.Empty);
        }

        private static void Copy(string source, string destination)
        {
            global::System.IO.Directory.CreateDirectory(global::System.IO.Path.GetDirectoryName(destination));
            global::System.IO.File.Copy(source, destination, true);
        }

        /// <summary>Turns the VM on (2) or off (3).</summary>
        private static ManagementBaseObject RequestStateChange(ManagementObject target, ManagementBaseObject inParameters)
        {
            VirtualMachine vm = HyperVHost.Find(WmiObjects.KeyOf(target.Path.Path));
            ushort requested = Convert.ToUInt16(inParameters["RequestedState"]);
            if (vm == null || (requested != 2 && requested != 3))
            {
                return WmiObjects.Output(new Dictionary<string, object> { { "ReturnValue", 32773u } });
            }
            vm.State = requested == 2 ? "Running" : "Off";
            HyperVHost.Save(vm);
            return WmiObjects.Output(new Dictionary<string, object> { { "ReturnValue", 0u } });
        }

        private static ManagementObject ReferencePointObject(ReferencePoint point)
        {
            string id = "Microsoft:" + point.Id.ToString().ToUpperInvariant();
            return WmiObjects.Create(Ns, "Msvm_VirtualSystemReferencePoint", "InstanceID", id, new Dictionary<string, object>
            {
                { "InstanceID", id }, { "VirtualSystemIdentifier", point.VmId.ToString().ToUpperInvariant() },
                { "ResilientChangeTrackingIdentifiers", point.ChangeTrackingIds.ToArray() }
            });
        }

        /// <summary>A job that has finished; resultInstance is what it made (a checkpoint's or a reference point's InstanceID).</summary>
        private static ManagementBaseObject Finished(string resultInstance)
        {
            string jobId = Guid.NewGuid().ToString().ToUpperInvariant();
            lock (jobs)
            {
                jobs[jobId] = resultInstance;
            }
            return WmiObjects.Output(new Dictionary<string, object> { { "ReturnValue", 4096u }, { "Job", Job(jobId)["__PATH"] } });
        }

        private static ManagementObject Job(string jobId)
        {
            string result;
            lock (jobs)
            {
                jobs.TryGetValue(jobId, out result);
            }
            return WmiObjects.Create(Ns, "Msvm_ConcreteJob", "InstanceID", jobId, new Dictionary<string, object>
            {
                { "InstanceID", jobId }, { "JobState", (ushort)7 }, { "ErrorCode", (ushort)0 }, { "ResultInstanceID", result }
            });
        }
    }
}
