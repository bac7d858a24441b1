using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Vim25Api;

namespace VmwareBackup
{
    public partial class Vmware
    {
        /// <summary>First three characters of the host version ("6.7"), kept at connect.</summary>
        public static string sTraceinfo = string.Empty;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);

        /// <summary>The product's local data folder, named in IBLocalService.txt beside the assembly.</summary>
        public static string get_iblocalpath()
        {
            try
            {
                string file = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "IBLocalService.txt");
                if (File.Exists(file))
                    return File.ReadAllLines(file, Encoding.ASCII)[0];
            }
            catch
            {
            }
            return string.Empty;
        }

        public static void DeleteBackupsetfolder(string Folderpath)
        {
            // Split files may still be held open for a moment, so the delete is tried up to 7 times.
            for (int tries = 0; Directory.Exists(Folderpath); tries++)
            {
                try
                {
                    Directory.Delete(Folderpath, true);
                }
                catch
                {
                    if (tries == 6)
                        throw;
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>Writes the disk helper's configuration file (bin\config, its -initex argument).</summary>
        public void writeconfig()
        {
            try
            {
                string bin = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\bin";
                Directory.CreateDirectory(bin);
                File.WriteAllText(bin + "\\config", "tempDirectory=\"" + bin + "\"" + Environment.NewLine);
            }
            catch (Exception e)
            {
                writetrace("Error in writeconfig " + e.ToString());
            }
        }

        public bool VmwareLogin(string ipaddress, string username, string password, string port, ref VimService _service, ref ServiceContent _sic, ref ManagedObjectReference _rootFolder, ref UserSession _session, ref string error)
        {
            VMWARETYPE serverType = VMWARETYPE.NONE;
            if (!GetVmwareServiceInsance(ipaddress, username, password, port, ref _service, ref _sic, ref error, ref serverType))
                return false;
            _rootFolder = _sic.rootFolder;
            return true;
        }

        /// <summary>Every object of the given type below root, each as { reference, name }.</summary>
        public List<object[]> GetDecendentMoRefs(ref VimService service, ref ServiceContent sic, ManagedObjectReference root, string type)
        {
            List<object[]> result = new List<object[]>();
            ObjectContent[] ocary = GetContentsRecursively(ref service, ref sic, null, root, new string[][] { new string[] { type, "name" } }, true);
            foreach (ObjectContent oc in ocary ?? new ObjectContent[0])
            {
                if (oc == null)
                    continue;
                string name = string.Empty;
                foreach (DynamicProperty dp in oc.propSet ?? new DynamicProperty[0])
                {
                    if (dp.name == "name")
                        name = (string)dp.val;
                }
                result.Add(new object[] { oc.obj, name });
            }
            return result;
        }

        public ManagedObjectReference FindVirtualMachine(string vmName, VimService service, ServiceContent sic, ManagedObjectReference searchIndex)
        {
            foreach (object[] vm in GetDecendentMoRefs(ref service, ref sic, sic.rootFolder, "VirtualMachine"))
            {
                if (vmName.Equals(vm[1]))
                    return (ManagedObjectReference)vm[0];
            }
            writetrace("FindVirtualMachine: " + vmName + " not found");
            return null;
        }

        public ObjectContent[] getvirtualmachinesproperties(ref VimService _service, ref ServiceContent _sic)
        {
            return GetContentsRecursively(ref _service, ref _sic, null, null, new string[][] { new string[] { "VirtualMachine", "name" } }, true);
        }

        /// <summary>The VMs of each datacenter, or of the one named.</summary>
        public List<ObjectContent[]> getDCmachinesproperties(ref VimService _service, ref ServiceContent _sic, string datacenterName)
        {
            List<ObjectContent[]> result = new List<ObjectContent[]>();
            foreach (object[] dc in GetDecendentMoRefs(ref _service, ref _sic, _sic.rootFolder, "Datacenter"))
            {
                if (string.IsNullOrEmpty(datacenterName) || datacenterName.Equals(dc[1]))
                    result.Add(GetContentsRecursively(ref _service, ref _sic, null, (ManagedObjectReference)dc[0], new string[][] { new string[] { "VirtualMachine", "name" } }, true));
            }
            return result;
        }

        /// <summary>Adds one line per VM (see getvmfromdatacentre) for each datacenter, or the one named.</summary>
        public void GetVirtualMachines(ref VimService _service, ref ServiceContent _sic, ref List<string> virtualmachine, string dcname, string dcip)
        {
            try
            {
                foreach (object[] dc in GetDecendentMoRefs(ref _service, ref _sic, _sic.rootFolder, "Datacenter"))
                {
                    if (!string.IsNullOrEmpty(dcname) && !dcname.Equals(dc[1]))
                        continue;
                    ObjectContent[] ocary = GetContentsRecursively(ref _service, ref _sic, null, (ManagedObjectReference)dc[0], new string[][] { new string[] { "VirtualMachine", "name" } }, true);
                    getvmfromdatacentre((string)dc[1], dcip ?? new Uri(_service.Url).Host, ref _service, ref _sic, ocary, ref virtualmachine);
                }
            }
            catch (Exception ex)
            {
                writetrace("Error GetVirtualMachines " + ex.ToString());
            }
        }

        /// <summary>For each VM: its disk files joined by (char)6, and its power state.</summary>
        public void GetVirtualMachines_forvmcreation(ref VimService _service, ref ServiceContent _sic, ref Hashtable virtualmachine, ref Hashtable virtualmachine_powerstate, string dcname, string dcip)
        {
            try
            {
                foreach (ObjectContent oc in getvirtualmachinesproperties(ref _service, ref _sic))
                {
                    object[] props = getProperties(ref _sic, ref _service, oc.obj, new string[] { "name", "config", "runtime" });
                    List<string> disks = new List<string>();
                    foreach (VirtualDevice device in ((VirtualMachineConfigInfo)props[1]).hardware.device)
                    {
                        if (device is VirtualDisk && device.backing is VirtualDeviceFileBackingInfo)
                            disks.Add(((VirtualDeviceFileBackingInfo)device.backing).fileName);
                    }
                    virtualmachine[props[0]] = string.Join(((char)6).ToString(), disks.ToArray());
                    virtualmachine_powerstate[props[0]] = ((VirtualMachineRuntimeInfo)props[2]).powerState.ToString();
                }
            }
            catch (Exception ex)
            {
                writetrace("Error GetVirtualMachines_forvmcreation " + ex.ToString());
            }
        }

        /// <summary>True when every backed-up disk is one of the existing VM's disks.</summary>
        public bool find_vmdk(Hashtable backedupvmdk, Hashtable existingvmdk)
        {
            foreach (object vmdk in backedupvmdk.Keys)
            {
                if (!existingvmdk.ContainsKey(vmdk))
                    return false;
            }
            return backedupvmdk.Count > 0;
        }

        /// <summary>Datastores of the host with room for the disks, name to free space.</summary>
        public Hashtable get_datastorename(string ipaddress, string username, string password, string port, long vmdkbytes)
        {
            Hashtable datastores = new Hashtable();
            List<SplitDataStoreInfo> datastoreList = new List<SplitDataStoreInfo>();
            string error = string.Empty;
            GetDataStore(ipaddress, username, password, port, ref datastoreList, ref error, ipaddress);
            foreach (SplitDataStoreInfo ds in datastoreList)
            {
                if (ds.freeSpace >= vmdkbytes)
                    datastores[ds.dataStoreName] = ds.freeSpace;
            }
            return datastores;
        }

        /// <summary>Where create_vmspecific puts each backed-up disk: "[datastore] vmname/file.vmdk".</summary>
        public Hashtable replace_datasteore(string[] vmdk, string datastorename, string vmname)
        {
            Hashtable newvmdk = new Hashtable();
            foreach (string entry in vmdk)
            {
                string path = entry.Split((char)6)[0];
                newvmdk[path] = "[" + datastorename + "] " + vmname + "/" + path.Substring(path.LastIndexOf('/') + 1);
            }
            return newvmdk;
        }

        /// <summary>Creates a VM on the host at ipaddress with each disk of vmdk sized vmdkbytes.</summary>
        public string create_vmspecific(string ipaddress, string username, string password, string port, string vmname, string datastore, string[] vmdk, ref string error_create,
            Dictionary<string, string> scsiControllers, long vmdkbytes, string guestid, int memoryinmb, int numcpu, string network_adapter, string network_adapter1, string firmware,
            int videonumdisplay, long videoramsize, long videographicsmemory, bool bvideoramsizespecified, bool bvideo3dsupport, string svideo3drender, bool bCPUHotAddEnabled)
        {
            VimService service = null;
            ServiceContent sic = null;
            ManagedObjectReference root = null;
            UserSession session = null;
            if (!VmwareLogin(ipaddress, username, password, port, ref service, ref sic, ref root, ref session, ref error_create))
                return string.Empty;
            Dictionary<string, long> disks = new Dictionary<string, long>();
            foreach (string entry in vmdk)
                disks[entry.Split((char)6)[0]] = vmdkbytes;
            Dictionary<string, string> mappedDisks = new Dictionary<string, string>();
            string moref = create_vmspecific_splitBackup(ref service, ref sic, vmname, vmname, datastore, disks, ref mappedDisks, ref error_create, scsiControllers, vmdkbytes, guestid,
                memoryinmb, numcpu, network_adapter, network_adapter1, firmware, videonumdisplay, videoramsize, videographicsmemory, bvideoramsizespecified, bvideo3dsupport,
                svideo3drender, targetHost: ipaddress);
            CloseVmwareSession(service, sic);
            return moref;
        }

        /// <summary>The VM lines (as GetVMwaremachines gives them) of a vCenter's datacenters.</summary>
        public void GetVMdatastore(string ipaddress, string username, string password, string port, ref List<string> virtualmachine, ref string error, ref string version)
        {
            VimService _service = null;
            ServiceContent _sic = null;
            ManagedObjectReference root = null;
            UserSession session = null;
            if (!VmwareLogin(ipaddress, username, password, port, ref _service, ref _sic, ref root, ref session, ref error))
                return;
            version = _sic.about.version;
            GetVirtualMachines(ref _service, ref _sic, ref virtualmachine, null, null);
            CloseVmwareSession(_service, _sic);
        }

        /// <summary>VM name to managed object reference, for the host or a vCenter's datacenter.</summary>
        public Hashtable CLONE_MOREF_all(string ipaddress, string username, string password, string port, string vcenterip, string vmcentername)
        {
            Hashtable morefs = new Hashtable();
            VimService _service = null;
            ServiceContent _sic = null;
            ManagedObjectReference root = null;
            UserSession session = null;
            string error = string.Empty;
            if (!VmwareLogin(ipaddress, username, password, port, ref _service, ref _sic, ref root, ref session, ref error))
                return morefs;
            List<ObjectContent[]> ocsarray = vcenterip == null
                ? new List<ObjectContent[]> { getvirtualmachinesproperties(ref _service, ref _sic) }
                : getDCmachinesproperties(ref _service, ref _sic, vmcentername);
            foreach (ObjectContent[] ocs in ocsarray)
            {
                foreach (ObjectContent oc in ocs)
                {
                    foreach (DynamicProperty dp in oc.propSet)
                    {
                        if (dp.name == "name")
                            morefs[dp.val] = oc.obj.Value;
                    }
                }
            }
            CloseVmwareSession(_service, _sic);
            return morefs;
        }
    }
}
