// Stand-in (not the maker's code): the properties of the inventory's managed objects, as the
// property collector hands them out, and the traversal of a property filter spec.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Vim25Api
{
    internal static class Properties
    {
        private static readonly Dictionary<string, string[]> names = new Dictionary<string, string[]>
        {
            { "Folder", new[] { "name", "childEntity" } },
            { "Datacenter", new[] { "name", "vmFolder", "hostFolder", "networkFolder", "datastore" } },
            { "ComputeResource", new[] { "name", "host", "resourcePool", "environmentBrowser", "datastore" } },
            { "ResourcePool", new[] { "name", "vm", "resourcePool" } },
            { "HostSystem", new[] { "name", "config", "vm", "datastore" } },
            { "Datastore", new[] { "name", "summary" } },
            { "VirtualMachine", new[] { "name", "config", "runtime", "datastore", "snapshot" } },
            { "VirtualMachineSnapshot", new[] { "name", "config" } },
            { "Task", new[] { "info" } },
        };

        private static ManagedObjectReference Mor(string type, string value) { return Inventory.Mor(type, value); }

        // The objects the filter spec selects, with the properties it asks for (unset ones left out).
        internal static List<ObjectContent> Collect(Inventory inventory, PropertyFilterSpec spec)
        {
            List<ManagedObjectReference> found = new List<ManagedObjectReference>();
            foreach (ObjectSpec os in spec.objectSet)
            {
                Dictionary<string, TraversalSpec> named = new Dictionary<string, TraversalSpec>();
                Name(os.selectSet, named);
                Visit(inventory, os.obj, os.selectSet, !os.skip, named, found, new HashSet<string>());
            }
            List<ObjectContent> result = new List<ObjectContent>();
            foreach (ManagedObjectReference mor in found)
            {
                PropertySpec ps = spec.propSet.FirstOrDefault(p => p.type == mor.type);
                if (ps == null)
                    continue;
                List<DynamicProperty> props = new List<DynamicProperty>();
                foreach (string path in ps.all ? Names(mor.type) : (ps.pathSet ?? new string[0]))
                {
                    object value = Get(inventory, mor, path);
                    if (value != null)
                        props.Add(new DynamicProperty { name = path, val = value });
                }
                result.Add(new ObjectContent { obj = mor, propSet = props.Count == 0 ? null : props.ToArray() });
            }
            return result;
        }

        private static void Name(SelectionSpec[] selectSet, Dictionary<string, TraversalSpec> named)
        {
            foreach (TraversalSpec ts in (selectSet ?? new SelectionSpec[0]).OfType<TraversalSpec>())
            {
                if (ts.name != null && !named.ContainsKey(ts.name))
                {
                    named[ts.name] = ts;
                    Name(ts.selectSet, named);
                }
            }
        }

        private static void Visit(Inventory inventory, ManagedObjectReference mor, SelectionSpec[] selectSet, bool include,
            Dictionary<string, TraversalSpec> named, List<ManagedObjectReference> found, HashSet<string> seen)
        {
            if (include && !found.Any(m => m.type == mor.type && m.Value == mor.Value))
                found.Add(mor);
            foreach (SelectionSpec s in selectSet ?? new SelectionSpec[0])
            {
                TraversalSpec ts = s as TraversalSpec;
                if (ts == null)
                    named.TryGetValue(s.name ?? string.Empty, out ts);
                if (ts == null || ts.type != mor.type || !seen.Add(mor.Value + "/" + (ts.name ?? ts.type + "." + ts.path)))
                    continue;
                object children = Get(inventory, mor, ts.path);
                foreach (ManagedObjectReference child in children as ManagedObjectReference[] ?? (children == null ? new ManagedObjectReference[0] : new[] { (ManagedObjectReference)children }))
                    Visit(inventory, child, ts.selectSet, !ts.skip, named, found, seen);
            }
        }

        internal static string[] Names(string type)
        {
            string[] result;
            return names.TryGetValue(type, out result) ? result : new string[0];
        }

        // A property by its path, such as "runtime.host".
        internal static object Get(Inventory inventory, ManagedObjectReference mor, string path)
        {
            string[] parts = path.Split('.');
            object value = Top(inventory, mor, parts[0]);
            for (int i = 1; i < parts.Length && value != null; i++)
            {
                FieldInfo field = value.GetType().GetField(parts[i]);
                value = field == null ? null : field.GetValue(value);
            }
            return value;
        }

        private static object Top(Inventory inventory, ManagedObjectReference mor, string name)
        {
            switch (mor.type)
            {
                case "Folder":
                    return Folder(inventory, mor.Value, name);
                case "Datacenter":
                    switch (name)
                    {
                        case "name": return inventory.Definition.Product.Contains("ESXi") ? "ha-datacenter" : "Datacenter";
                        case "vmFolder": return Mor("Folder", "group-v3");
                        case "hostFolder": return Mor("Folder", "group-h4");
                        case "networkFolder": return Mor("Folder", "group-n5");
                        case "datastore": return inventory.Datastores.Select(d => inventory.DatastoreMor(d.Name)).ToArray();
                    }
                    return null;
                case "ComputeResource":
                case "ResourcePool":
                case "HostSystem":
                    return Host(inventory, mor, name);
                case "Datastore":
                    DatastoreDefinition ds = inventory.Datastores[Inventory.Number(mor.Value) - 1];
                    return name == "name" ? ds.Name : name == "summary" ? inventory.Summary(ds) : null;
                case "VirtualMachine":
                    return Vm(inventory, inventory.Vm(mor.Value), name);
                case "VirtualMachineSnapshot":
                    SnapshotRecord snapshot = inventory.Vms.SelectMany(v => v.Snapshots).FirstOrDefault(s => s.Moref == mor.Value);
                    if (snapshot == null)
                        throw Fault.Of("ManagedObjectNotFound", "The object 'vim.vm.Snapshot:" + mor.Value + "' has already been deleted or has not been completely created");
                    return name == "name" ? snapshot.Name : name == "config" ? (object)snapshot.Config : null;
                case "Task":
                    return name == "info" ? Tasks.Info(mor.Value) : null;
            }
            return null;
        }

        private static object Folder(Inventory inventory, string folder, string name)
        {
            if (name == "name")
                return folder == "group-d1" ? "Datacenters" : folder == "group-v3" ? "vm" : folder == "group-h4" ? "host" : "network";
            if (name != "childEntity")
                return null;
            switch (folder)
            {
                case "group-d1": return new[] { Mor("Datacenter", "datacenter-2") };
                case "group-v3": return inventory.Vms.Select(v => Mor("VirtualMachine", v.Moref)).ToArray();
                case "group-h4": return inventory.Definition.Hosts.Select((h, i) => Mor("ComputeResource", "domain-s" + (i + 1))).ToArray();
            }
            return new ManagedObjectReference[0];
        }

        // A host with its compute resource and resource pool share the number in their references.
        private static object Host(Inventory inventory, ManagedObjectReference mor, string name)
        {
            int n = Inventory.Number(mor.Value);
            HostDefinition host = inventory.HostOf(mor);
            ManagedObjectReference[] vms = inventory.Vms.Where(v => v.Host == host.Address).Select(v => Mor("VirtualMachine", v.Moref)).ToArray();
            switch (mor.type + "." + name)
            {
                case "ComputeResource.name":
                case "HostSystem.name": return host.Address;
                case "ComputeResource.host": return new[] { Mor("HostSystem", "host-" + n) };
                case "ComputeResource.resourcePool": return Mor("ResourcePool", "resgroup-" + n);
                case "ComputeResource.environmentBrowser": return Mor("EnvironmentBrowser", "envbrowser-" + n);
                case "ComputeResource.datastore":
                case "HostSystem.datastore": return host.Datastores.Select(d => inventory.DatastoreMor(d.Name)).ToArray();
                case "ResourcePool.name": return "Resources";
                case "ResourcePool.resourcePool": return new ManagedObjectReference[0];
                case "ResourcePool.vm":
                case "HostSystem.vm": return vms;
                case "HostSystem.config":
                    return new HostConfigInfo
                    {
                        network = new HostNetworkInfo
                        {
                            vnic = new[] { new HostVirtualNic { device = "vmk0", spec = new HostVirtualNicSpec { ip = new HostIpConfig { ipAddress = host.Address } } } }
                        }
                    };
            }
            return null;
        }

        private static object Vm(Inventory inventory, VmRecord vm, string name)
        {
            switch (name)
            {
                case "name": return vm.Config.name;
                case "config": return vm.Config;
                case "runtime": return new VirtualMachineRuntimeInfo { host = inventory.HostMor(vm.Host), powerState = vm.PowerState };
                case "datastore": return new[] { inventory.DatastoreMor(Inventory.DatastoreName(vm.Config.files.vmPathName)) };
                case "snapshot":
                    if (vm.Snapshots.Count == 0)
                        return null;
                    VirtualMachineSnapshotTree[] chain = null;
                    for (int i = vm.Snapshots.Count - 1; i >= 0; i--)
                    {
                        chain = new[] { new VirtualMachineSnapshotTree { snapshot = Mor("VirtualMachineSnapshot", vm.Snapshots[i].Moref), vm = Mor("VirtualMachine", vm.Moref), name = vm.Snapshots[i].Name, childSnapshotList = chain } };
                    }
                    return new VirtualMachineSnapshotInfo { currentSnapshot = Mor("VirtualMachineSnapshot", vm.Snapshots.Last().Moref), rootSnapshotList = chain };
            }
            return null;
        }
    }
}
