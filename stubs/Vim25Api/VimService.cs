// Stand-in for the vSphere Web Services SDK's VimService (not the maker's code): the calls the
// product makes, done on the inventory of Inventory.cs. An instance is one session: Url names
// the server, Login opens the session (a wrong password is refused with a SOAP fault, as a
// server does), Logout ends it. Tasks finish before the call returns; their TaskInfo stays
// readable through the property collector.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Web.Services.Protocols;

namespace Vim25Api
{
    internal static class Tasks
    {
        private static readonly Dictionary<string, TaskInfo> infos = new Dictionary<string, TaskInfo>();
        private static int count;

        internal static ManagedObjectReference Run(Inventory inventory, ManagedObjectReference entity, Func<Inventory, object> work)
        {
            TaskInfo info = new TaskInfo { key = "task-" + Interlocked.Increment(ref count), entity = entity };
            info.task = Inventory.Mor("Task", info.key);
            try
            {
                info.result = work(inventory);
                info.state = TaskInfoState.success;
            }
            catch (Exception e)
            {
                SoapException fault = e as SoapException;
                info.state = TaskInfoState.error;
                info.error = new LocalizedMethodFault { fault = new MethodFault { message = fault != null ? fault.Code.Name : e.GetType().Name }, localizedMessage = e.Message };
            }
            lock (infos)
                infos[info.key] = info;
            return info.task;
        }

        internal static TaskInfo Info(string key)
        {
            lock (infos)
            {
                TaskInfo info;
                if (!infos.TryGetValue(key, out info))
                    throw Fault.Of("ManagedObjectNotFound", "The object 'vim.Task:" + key + "' has already been deleted or has not been completely created");
                return info;
            }
        }
    }

    public class VimService
    {
        public string Url;
        public int Timeout;
        public CookieContainer CookieContainer;

        private bool loggedIn;
        private readonly Dictionary<string, PropertyFilterSpec> filters = new Dictionary<string, PropertyFilterSpec>();

        // The inventory for a call of the open session.
        private Inventory Session()
        {
            if (!loggedIn)
                throw Fault.Of("NotAuthenticated", "The session is not authenticated.");
            Inventory inventory = Inventory.Load();
            if (inventory == null)
                throw new WebException("Unable to connect to the remote server", WebExceptionStatus.ConnectFailure);
            return inventory;
        }

        private static ManagedObjectReference Mor(string type, string value) { return Inventory.Mor(type, value); }

        public ServiceContent RetrieveServiceContent(ManagedObjectReference _this)
        {
            Uri uri = new Uri(Url);
            Inventory inventory = Inventory.Load();
            Endpoint.Connect(inventory, uri.Host, uri.Port);
            InventoryDefinition server = inventory.Definition;
            return new ServiceContent
            {
                about = new AboutInfo { name = server.Product, fullName = server.Product + " " + server.Version, version = server.Version },
                rootFolder = Mor("Folder", "group-d1"),
                propertyCollector = Mor("PropertyCollector", "propertyCollector"),
                sessionManager = Mor("SessionManager", "SessionManager"),
                fileManager = Mor("FileManager", "FileManager"),
            };
        }

        public UserSession Login(ManagedObjectReference _this, string userName, string password, string locale)
        {
            Inventory inventory = Inventory.Load();
            if (inventory == null || userName != inventory.Definition.User || password != inventory.Definition.Password)
                throw Fault.Of("InvalidLogin", "Cannot complete login: incorrect user name or password.");
            loggedIn = true;
            return new UserSession { key = Guid.NewGuid().ToString(), userName = userName };
        }

        public void Logout(ManagedObjectReference _this)
        {
            Session();
            loggedIn = false;
        }

        public RetrieveResult RetrievePropertiesEx(ManagedObjectReference _this, PropertyFilterSpec[] specSet, RetrieveOptions options)
        {
            Inventory inventory = Session();
            List<ObjectContent> objects = specSet.SelectMany(spec => Properties.Collect(inventory, spec)).ToList();
            return objects.Count == 0 ? null : new RetrieveResult { objects = objects.ToArray() };
        }

        public RetrieveResult ContinueRetrievePropertiesEx(ManagedObjectReference _this, string token)
        {
            Session();
            throw Fault.Of("InvalidArgument", "The retrieval token is not valid.");
        }

        public ManagedObjectReference CreateFilter(ManagedObjectReference _this, PropertyFilterSpec spec, bool partialUpdates)
        {
            Session();
            string key = "session-filter-" + (filters.Count + 1);
            filters[key] = spec;
            return Mor("PropertyFilter", key);
        }

        public void DestroyPropertyFilter(ManagedObjectReference _this)
        {
            Session();
            filters.Remove(_this.Value);
        }

        // Nothing changes between calls (tasks are done when created), so each call reports the
        // current values of every filter: as new objects first, as modified ones after that.
        public UpdateSet WaitForUpdates(ManagedObjectReference _this, string version)
        {
            Inventory inventory = Session();
            int number;
            int.TryParse(version, out number);
            return new UpdateSet
            {
                version = (number + 1).ToString(),
                filterSet = filters.Select(f => new PropertyFilterUpdate
                {
                    filter = Mor("PropertyFilter", f.Key),
                    objectSet = Properties.Collect(inventory, f.Value).Select(oc => new ObjectUpdate
                    {
                        kind = number == 0 ? ObjectUpdateKind.enter : ObjectUpdateKind.modify,
                        obj = oc.obj,
                        changeSet = (oc.propSet ?? new DynamicProperty[0]).Select(p => new PropertyChange { name = p.name, op = PropertyChangeOp.assign, val = p.val }).ToArray(),
                    }).ToArray(),
                }).ToArray(),
            };
        }

        public ManagedObjectReference CreateSnapshot_Task(ManagedObjectReference _this, string name, string description, bool memory, bool quiesce)
        {
            return Tasks.Run(Session(), _this, inventory =>
            {
                VmRecord vm = inventory.Vm(_this.Value);
                if (vm.Config.changeTrackingEnabled)
                {
                    // New change ids: the block hashes of each disk as the snapshot freezes it.
                    foreach (VirtualDisk disk in vm.Config.hardware.device.OfType<VirtualDisk>())
                    {
                        VirtualDiskFlatVer2BackingInfo backing = (VirtualDiskFlatVer2BackingInfo)disk.backing;
                        backing.changeId = Guid.NewGuid().ToString() + "/" + (vm.ChangeTracking.Count + 1);
                        vm.ChangeTracking.Add(new ChangeTrackingRecord { DiskFile = backing.fileName, ChangeId = backing.changeId, Hashes = Inventory.BlockHashes(inventory.LocalPath(backing.fileName)) });
                    }
                }
                SnapshotRecord snapshot = new SnapshotRecord
                {
                    Moref = "snapshot-" + Inventory.Number(vm.Moref) + "-" + (vm.Snapshots.Select(s => Inventory.Number(s.Moref)).DefaultIfEmpty(0).Max() + 1),
                    Name = name,
                    Config = Inventory.Copy(vm.Config),
                };
                vm.Snapshots.Add(snapshot);
                inventory.Save(vm);
                return Mor("VirtualMachineSnapshot", snapshot.Moref);
            });
        }

        public ManagedObjectReference RemoveSnapshot_Task(ManagedObjectReference _this, bool removeChildren, bool consolidate, bool consolidateSpecified)
        {
            return Tasks.Run(Session(), null, inventory =>
            {
                VmRecord vm = inventory.Vms.FirstOrDefault(v => v.Snapshots.Any(s => s.Moref == _this.Value));
                if (vm == null)
                    throw Fault.Of("ManagedObjectNotFound", "The object 'vim.vm.Snapshot:" + _this.Value + "' has already been deleted or has not been completely created");
                int index = vm.Snapshots.FindIndex(s => s.Moref == _this.Value);
                vm.Snapshots.RemoveRange(index, removeChildren ? vm.Snapshots.Count - index : 1);
                inventory.Save(vm);
                return null;
            });
        }

        public ManagedObjectReference CreateVM_Task(ManagedObjectReference _this, VirtualMachineConfigSpec config, ManagedObjectReference pool, ManagedObjectReference host)
        {
            return Tasks.Run(Session(), null, inventory =>
            {
                HostDefinition target = inventory.HostOf(host ?? pool);
                string ds = Inventory.DatastoreName(config.files.vmPathName);
                if (!target.Datastores.Any(d => d.Name == ds))
                    throw Fault.Of("InvalidDatastore", "Datastore '" + ds + "' is not accessible from the host.");
                if (inventory.Vms.Any(v => v.Config.name == config.name))
                    throw Fault.Of("DuplicateName", "The name '" + config.name + "' already exists.");
                string folder = "[" + ds + "] " + config.name + "/";
                VmRecord vm = new VmRecord
                {
                    Moref = "vm-" + (inventory.Vms.Select(v => Inventory.Number(v.Moref)).DefaultIfEmpty(0).Max() + 1),
                    Host = target.Address,
                    PowerState = VirtualMachinePowerState.poweredOff,
                    File = inventory.LocalPath(folder + config.name + ".vmx"),
                    Config = new VirtualMachineConfigInfo
                    {
                        name = config.name,
                        guestId = config.guestId ?? "otherGuest",
                        guestFullName = config.guestId ?? "otherGuest",
                        uuid = Guid.NewGuid().ToString(),
                        version = "vmx-14",
                        firmware = string.IsNullOrEmpty(config.firmware) ? "bios" : config.firmware,
                        modified = DateTime.Now,
                        changeTrackingEnabled = config.changeTrackingEnabled,
                        files = new VirtualMachineFileInfo { vmPathName = folder + config.name + ".vmx", snapshotDirectory = folder, suspendDirectory = folder, logDirectory = folder },
                        flags = new VirtualMachineFlagInfo(),
                        bootOptions = new VirtualMachineBootOptions(),
                        hardware = new VirtualHardware { memoryMB = (int)config.memoryMB, numCPU = config.numCPUs },
                    },
                };
                if (File.Exists(vm.File))
                    throw Fault.Of("FileAlreadyExists", "Cannot complete the operation because the file or folder " + config.files.vmPathName + " already exists");
                List<VirtualDevice> devices = new List<VirtualDevice>();
                foreach (VirtualDeviceConfigSpec change in config.deviceChange ?? new VirtualDeviceConfigSpec[0])
                {
                    if (change.device != null)
                        devices.Add(AddDevice(inventory, change, devices));
                }
                // The host adds its default IDE controllers, which CD drives attach to.
                for (int bus = 0; bus < 2; bus++)
                {
                    if (!devices.Any(d => d.key == 200 + bus))
                        devices.Add(new VirtualIDEController { key = 200 + bus, busNumber = bus });
                }
                Label(devices);
                vm.Config.hardware.device = devices.ToArray();
                inventory.Save(vm);
                return Mor("VirtualMachine", vm.Moref);
            });
        }

        // A device of a new VM; a disk with the create file operation gets its file, as large as its capacity.
        private static VirtualDevice AddDevice(Inventory inventory, VirtualDeviceConfigSpec change, List<VirtualDevice> devices)
        {
            VirtualDevice device = change.device;
            if (devices.Any(d => d.key == device.key))
                device.key = devices.Max(d => d.key) + 1;
            VirtualDisk disk = device as VirtualDisk;
            if (disk == null)
                return device;
            VirtualDiskFlatVer2BackingInfo backing = disk.backing as VirtualDiskFlatVer2BackingInfo;
            if (backing == null || string.IsNullOrEmpty(backing.fileName))
                throw Fault.Of("InvalidDeviceSpec", "Invalid configuration for device '" + devices.Count + "'.");
            string file = inventory.LocalPath(backing.fileName);
            if (change.fileOperationSpecified && change.fileOperation == VirtualDeviceConfigSpecFileOperation.create)
            {
                if (File.Exists(file))
                    throw Fault.Of("FileAlreadyExists", "Cannot complete the operation because the file or folder " + backing.fileName + " already exists");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                using (FileStream stream = File.Create(file))
                    stream.SetLength(disk.capacityInBytesSpecified ? disk.capacityInBytes : disk.capacityInKB * 1024);
            }
            else if (!File.Exists(file))
            {
                throw Fault.Of("FileNotFound", "File " + backing.fileName + " was not found");
            }
            disk.capacityInBytes = new FileInfo(file).Length;
            disk.capacityInKB = (disk.capacityInBytes + 1023) / 1024;
            backing.datastore = inventory.DatastoreMor(Inventory.DatastoreName(backing.fileName));
            backing.diskMode = backing.diskMode ?? "persistent";
            return device;
        }

        private static void Label(List<VirtualDevice> devices)
        {
            foreach (VirtualDevice device in devices)
            {
                string type = device.GetType().Name;
                string label = type.StartsWith("Virtual") ? type.Substring(7) : type;
                if (device is VirtualSCSIController)
                    label = "SCSI controller " + ((VirtualController)device).busNumber;
                else if (device is VirtualIDEController)
                    label = "IDE " + ((VirtualController)device).busNumber;
                else if (device is VirtualDisk)
                    label = "Hard disk " + (devices.OfType<VirtualDisk>().ToList().IndexOf((VirtualDisk)device) + 1);
                else if (device is VirtualEthernetCard)
                    label = "Network adapter " + (devices.OfType<VirtualEthernetCard>().ToList().IndexOf((VirtualEthernetCard)device) + 1);
                else if (device is VirtualMachineVideoCard)
                    label = "Video card ";
                VirtualDisk disk = device as VirtualDisk;
                device.deviceInfo = new Description { label = label, summary = disk != null ? disk.capacityInKB + " KB" : type };
                // A host reports every setting of a device, so all the "...Specified" flags are set.
                foreach (object part in new object[] { device, device.backing, device.connectable })
                {
                    foreach (FieldInfo flag in part == null ? new FieldInfo[0] : part.GetType().GetFields().Where(f => f.Name.EndsWith("Specified")))
                        flag.SetValue(part, true);
                }
            }
        }

        public ManagedObjectReference ReconfigVM_Task(ManagedObjectReference _this, VirtualMachineConfigSpec spec)
        {
            return Tasks.Run(Session(), _this, inventory =>
            {
                VmRecord vm = inventory.Vm(_this.Value);
                if (spec.changeTrackingEnabledSpecified)
                    vm.Config.changeTrackingEnabled = spec.changeTrackingEnabled;
                if (spec.memoryMBSpecified)
                    vm.Config.hardware.memoryMB = (int)spec.memoryMB;
                if (spec.numCPUsSpecified)
                    vm.Config.hardware.numCPU = spec.numCPUs;
                vm.Config.modified = DateTime.Now;
                inventory.Save(vm);
                return null;
            });
        }

        public ManagedObjectReference PowerOnVM_Task(ManagedObjectReference _this, ManagedObjectReference host)
        {
            return Power(_this, VirtualMachinePowerState.poweredOn);
        }

        public ManagedObjectReference PowerOffVM_Task(ManagedObjectReference _this)
        {
            return Power(_this, VirtualMachinePowerState.poweredOff);
        }

        private ManagedObjectReference Power(ManagedObjectReference vmRef, VirtualMachinePowerState state)
        {
            return Tasks.Run(Session(), vmRef, inventory =>
            {
                VmRecord vm = inventory.Vm(vmRef.Value);
                if (vm.PowerState == state)
                    throw Fault.Of("InvalidPowerState", "The attempted operation cannot be performed in the current state (" + vm.PowerState + ").");
                vm.PowerState = state;
                inventory.Save(vm);
                File.AppendAllText(Path.Combine(Path.GetDirectoryName(vm.File), "vmware.log"), DateTime.Now.ToString("s") + " " + vm.Config.name + " " + state + Environment.NewLine);
                return null;
            });
        }

        // Removes the VM and the files it names (its .vmx and disks); other files stay in its folder.
        public ManagedObjectReference Destroy_Task(ManagedObjectReference _this)
        {
            return Tasks.Run(Session(), _this, inventory =>
            {
                VmRecord vm = inventory.Vm(_this.Value);
                if (vm.PowerState == VirtualMachinePowerState.poweredOn)
                    throw Fault.Of("InvalidPowerState", "The attempted operation cannot be performed in the current state (Powered on).");
                foreach (VirtualDisk disk in vm.Config.hardware.device.OfType<VirtualDisk>())
                    File.Delete(inventory.LocalPath(((VirtualDeviceFileBackingInfo)disk.backing).fileName));
                File.Delete(vm.File);
                if (!Directory.EnumerateFileSystemEntries(Path.GetDirectoryName(vm.File)).Any())
                    Directory.Delete(Path.GetDirectoryName(vm.File));
                return null;
            });
        }

        public ManagedObjectReference DeleteDatastoreFile_Task(ManagedObjectReference _this, string name, ManagedObjectReference datacenter)
        {
            return Tasks.Run(Session(), null, inventory =>
            {
                Delete(inventory, name, true);
                return null;
            });
        }

        public void DeleteFile(ManagedObjectReference _this, string datastorePath)
        {
            Delete(Session(), datastorePath, true);
        }

        public void DeleteDirectory(ManagedObjectReference _this, ManagedObjectReference datacenter, string datastorePath)
        {
            Delete(Session(), datastorePath, false);
        }

        private static void Delete(Inventory inventory, string datastorePath, bool fileToo)
        {
            string path = inventory.LocalPath(datastorePath);
            if (Directory.Exists(path))
                Directory.Delete(path, true);
            else if (fileToo && File.Exists(path))
                File.Delete(path);
            else
                throw Fault.Of("FileNotFound", "File " + datastorePath + " was not found");
        }

        // The disk areas whose blocks differ between the change id given ("*": the whole disk,
        // its blocks that hold data) and the change id the snapshot froze.
        public DiskChangeInfo QueryChangedDiskAreas(ManagedObjectReference _this, ManagedObjectReference snapshot, int deviceKey, long startOffset, string changeId)
        {
            Inventory inventory = Session();
            VmRecord vm = inventory.Vm(_this.Value);
            SnapshotRecord frozen = vm.Snapshots.FirstOrDefault(s => snapshot != null && s.Moref == snapshot.Value);
            VirtualDisk disk = frozen == null ? null : frozen.Config.hardware.device.OfType<VirtualDisk>().FirstOrDefault(d => d.key == deviceKey);
            if (disk == null)
                throw Fault.Of("InvalidArgument", "A specified parameter was not correct: snapshot, deviceKey");
            VirtualDiskFlatVer2BackingInfo backing = (VirtualDiskFlatVer2BackingInfo)disk.backing;
            ChangeTrackingRecord now = vm.ChangeTracking.FirstOrDefault(c => c.ChangeId == backing.changeId);
            ChangeTrackingRecord before = vm.ChangeTracking.FirstOrDefault(c => c.ChangeId == changeId && c.DiskFile == backing.fileName);
            if (now == null || (changeId != "*" && before == null))
                throw Fault.Of("FileFault", "Error caused by file " + backing.fileName);
            List<DiskChangeInfoDiskChange> areas = new List<DiskChangeInfoDiskChange>();
            for (int i = (int)(startOffset / Inventory.BlockSize); i < now.Hashes.Length; i++)
            {
                bool changed = before == null ? now.Hashes[i] != Inventory.ZeroBlockHash : i >= before.Hashes.Length || before.Hashes[i] != now.Hashes[i];
                if (!changed)
                    continue;
                long start = (long)i * Inventory.BlockSize;
                long length = Math.Min(Inventory.BlockSize, disk.capacityInBytes - start);
                DiskChangeInfoDiskChange last = areas.LastOrDefault();
                if (last != null && last.start + last.length == start)
                    last.length += length;
                else
                    areas.Add(new DiskChangeInfoDiskChange { start = start, length = length });
            }
            return new DiskChangeInfo { startOffset = startOffset, length = disk.capacityInBytes - startOffset, changedArea = areas.Count == 0 ? null : areas.ToArray() };
        }

        public ConfigTarget QueryConfigTarget(ManagedObjectReference _this, ManagedObjectReference host)
        {
            Inventory inventory = Session();
            HostDefinition target = inventory.HostOf(host ?? _this);
            return new ConfigTarget
            {
                network = new[] { new VirtualMachineNetworkInfo { network = new NetworkSummary { name = "VM Network", accessible = true } } },
                datastore = target.Datastores.Select(d => new VirtualMachineDatastoreInfo { datastore = inventory.Summary(d) }).ToArray(),
            };
        }

        public VirtualMachineConfigOption QueryConfigOption(ManagedObjectReference _this, string key, ManagedObjectReference host)
        {
            Session();
            return new VirtualMachineConfigOption
            {
                defaultDevice = new VirtualDevice[] { new VirtualIDEController { key = 200, busNumber = 0 }, new VirtualIDEController { key = 201, busNumber = 1 } },
            };
        }
    }
}
