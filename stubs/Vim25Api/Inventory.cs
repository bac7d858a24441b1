// Stand-in for a vSphere host's inventory (not the maker's code). The setting VIM_STANDIN_ROOT
// names a folder with inventory.xml (the server's address, product, version, login and its hosts
// with their datastores) and one subfolder per datastore: "[ds1] web01/web01.vmdk" is the file
// ds1/web01/web01.vmdk there, a flat disk image. Each VM is its .vmx file in its folder, kept as
// XML (config, power state, snapshots, change tracking), so every process sees the same VMs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace Vim25Api
{
    [XmlRoot("Inventory")]
    public class InventoryDefinition
    {
        [XmlAttribute] public string Address;
        [XmlAttribute] public int Port = 443;
        [XmlAttribute] public string Product = "VMware ESXi";
        [XmlAttribute] public string Version = "7.0.3";
        [XmlAttribute] public string User;
        [XmlAttribute] public string Password;
        [XmlElement("Host")] public List<HostDefinition> Hosts = new List<HostDefinition>();
    }

    public class HostDefinition
    {
        [XmlAttribute] public string Address;
        [XmlElement("Datastore")] public List<DatastoreDefinition> Datastores = new List<DatastoreDefinition>();
    }

    public class DatastoreDefinition
    {
        [XmlAttribute] public string Name;
        [XmlAttribute] public long Capacity;
    }

    public class VmRecord
    {
        public string Moref;
        public string Host;
        public VirtualMachinePowerState PowerState;
        public VirtualMachineConfigInfo Config;
        public List<SnapshotRecord> Snapshots = new List<SnapshotRecord>();
        public List<ChangeTrackingRecord> ChangeTracking = new List<ChangeTrackingRecord>();
        [XmlIgnore] public string File;
    }

    public class SnapshotRecord
    {
        public string Moref;
        public string Name;
        public VirtualMachineConfigInfo Config;
    }

    // The disk's block hashes at the moment a change id was handed out.
    public class ChangeTrackingRecord
    {
        public string DiskFile;
        public string ChangeId;
        public string[] Hashes;
    }

    internal class Inventory
    {
        internal const int BlockSize = 64 * 1024;

        private static readonly Type[] deviceTypes = typeof(VirtualDevice).Assembly.GetTypes()
            .Where(t => t.IsSubclassOf(typeof(VirtualDevice)) || t.IsSubclassOf(typeof(VirtualDeviceBackingInfo))).ToArray();
        private static readonly XmlSerializer definitionSerializer = new XmlSerializer(typeof(InventoryDefinition));
        private static readonly XmlSerializer vmSerializer = new XmlSerializer(typeof(VmRecord), deviceTypes);
        private static readonly XmlSerializer configSerializer = new XmlSerializer(typeof(VirtualMachineConfigInfo), deviceTypes);

        internal readonly string Root;
        internal readonly InventoryDefinition Definition;
        internal readonly List<VmRecord> Vms = new List<VmRecord>();

        private Inventory(string root)
        {
            Root = root;
            using (FileStream stream = System.IO.File.OpenRead(Path.Combine(root, "inventory.xml")))
                Definition = (InventoryDefinition)definitionSerializer.Deserialize(stream);
            foreach (DatastoreDefinition ds in Definition.Hosts.SelectMany(h => h.Datastores))
            {
                Directory.CreateDirectory(Path.Combine(root, ds.Name));
                foreach (string file in Directory.GetFiles(Path.Combine(root, ds.Name), "*.vmx", SearchOption.AllDirectories))
                {
                    using (FileStream stream = System.IO.File.OpenRead(file))
                    {
                        VmRecord vm = (VmRecord)vmSerializer.Deserialize(stream);
                        vm.File = file;
                        Vms.Add(vm);
                    }
                }
            }
        }

        internal static string RootSetting { get { return Environment.GetEnvironmentVariable("VIM_STANDIN_ROOT"); } }

        // The inventory as it is on disk now, or null when the setting names none.
        internal static Inventory Load()
        {
            string root = RootSetting;
            if (string.IsNullOrEmpty(root) || !System.IO.File.Exists(Path.Combine(root, "inventory.xml")))
                return null;
            return new Inventory(root);
        }

        internal void Save(VmRecord vm)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(vm.File));
            using (FileStream stream = System.IO.File.Create(vm.File))
                vmSerializer.Serialize(stream, vm);
        }

        internal static VirtualMachineConfigInfo Copy(VirtualMachineConfigInfo config)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                configSerializer.Serialize(stream, config);
                stream.Position = 0;
                return (VirtualMachineConfigInfo)configSerializer.Deserialize(stream);
            }
        }

        // "[ds1] web01/web01.vmdk" to the local file; a path without a folder names the datastore's folder.
        internal string LocalPath(string datastorePath)
        {
            int close = datastorePath.IndexOf(']');
            if (!datastorePath.StartsWith("[") || close < 0)
                throw Fault.Of("InvalidDatastorePath", "Invalid datastore path '" + datastorePath + "'.");
            string ds = datastorePath.Substring(1, close - 1);
            if (DatastoreIndex(ds) < 0)
                throw Fault.Of("InvalidDatastore", "Datastore '" + ds + "' not found.");
            return Path.Combine(Root, ds, datastorePath.Substring(close + 1).Trim());
        }

        internal static string DatastoreName(string datastorePath)
        {
            int close = datastorePath.IndexOf(']');
            return close > 0 ? datastorePath.Substring(1, close - 1) : string.Empty;
        }

        // Managed object references: one datacenter, per host a compute resource with its
        // resource pool and environment browser, datastores numbered across hosts, VMs by record.
        internal List<DatastoreDefinition> Datastores { get { return Definition.Hosts.SelectMany(h => h.Datastores).ToList(); } }

        internal int DatastoreIndex(string name) { return Datastores.FindIndex(d => d.Name == name); }

        internal static ManagedObjectReference Mor(string type, string value) { return new ManagedObjectReference { type = type, Value = value }; }

        internal ManagedObjectReference DatastoreMor(string name) { return Mor("Datastore", "datastore-" + (DatastoreIndex(name) + 1)); }

        internal ManagedObjectReference HostMor(string address) { return Mor("HostSystem", "host-" + (Definition.Hosts.FindIndex(h => h.Address == address) + 1)); }

        internal VmRecord Vm(string moref)
        {
            VmRecord vm = Vms.FirstOrDefault(v => v.Moref == moref);
            if (vm == null)
                throw Fault.Of("ManagedObjectNotFound", "The object 'vim.VirtualMachine:" + moref + "' has already been deleted or has not been completely created");
            return vm;
        }

        internal static int Number(string moref) { return int.Parse(System.Text.RegularExpressions.Regex.Match(moref, @"\d+$").Value); }

        internal HostDefinition HostOf(ManagedObjectReference mor) { return Definition.Hosts[Number(mor.Value) - 1]; }

        internal long FreeSpace(DatastoreDefinition ds)
        {
            long used = new DirectoryInfo(Path.Combine(Root, ds.Name)).GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
            return ds.Capacity - used;
        }

        internal DatastoreSummary Summary(DatastoreDefinition ds)
        {
            return new DatastoreSummary { datastore = DatastoreMor(ds.Name), name = ds.Name, capacity = ds.Capacity, freeSpace = FreeSpace(ds), accessible = true };
        }

        // The hash of each block of the disk file, to find the blocks that change between two change ids.
        internal static string[] BlockHashes(string file)
        {
            List<string> hashes = new List<string>();
            byte[] block = new byte[BlockSize];
            using (MD5 md5 = MD5.Create())
            using (FileStream stream = System.IO.File.OpenRead(file))
            {
                int read;
                while ((read = stream.Read(block, 0, BlockSize)) > 0)
                {
                    Array.Clear(block, read, BlockSize - read);
                    hashes.Add(Convert.ToBase64String(md5.ComputeHash(block)));
                }
            }
            return hashes.ToArray();
        }

        internal static readonly string ZeroBlockHash = Convert.ToBase64String(MD5.Create().ComputeHash(new byte[BlockSize]));
    }
}
