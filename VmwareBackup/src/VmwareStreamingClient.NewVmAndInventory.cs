/*
 * Queries a vSphere SOAP endpoint through VimService to list hosts, datastores and virtual
 * machines, to find a named VM on a chosen host, and to create a new VM for a restore. Four
 * connect methods build the endpoint URL, fetch ServiceContent, log in, run one inventory walk,
 * then log out, and report failures through a ref error string. The inventory walks start the same
 * way: a property collector query from the root folder returns every Datacenter, then the hosts
 * below each one are listed and their config is read to match or collect virtual NIC IP addresses.
 * create_NewVm_SplitBackup uses that walk to find a host, its resource pool and the datacenter's
 * vm folder, then submits CreateVM_Task. The walk methods take an already logged-in _service and
 * _sic, which the connect methods supply; logging in must happen before any of them runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Threading;
using Vim25Api;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services.Protocols;

namespace VmwareBackup
{
    public partial class VmwareStreamingClient
    {
        #region Build Server specific
        /// <summary>
        /// Creates a VM on the host that has a virtual NIC whose IP equals targetHost, and returns
        /// the new VM's managed object reference value. It returns an empty string when no host
        /// matches, when the spec cannot be built, when every create attempt fails, or when an
        /// exception is thrown. error_create is set only for a null spec or a failed task. A
        /// missing host or an exception is only traced, so callers should test the returned string,
        /// not error_create. mappedDisks goes straight to create_VirtualMachineConfigSpec.
        /// </summary>
        public string create_NewVm_SplitBackup(ref VimService _service, ref ServiceContent _sic,  string vmname, string BackedupVmName,string datastore, Dictionary<string, long> backedupDisks, ref Dictionary<string, string> mappedDisks, ref string error_create, string iniFilePath,string targetHost="")
        {
            // Stays empty unless a creation task reports success and its TaskInfo.result is read
            // below.
            string MoRef = string.Empty;
            try
            {
                writetrace("Entered create_vmspecific_splitBackup");
                ManagedObjectReference rootRef = _sic.rootFolder;
                // Asks only for Datacenter objects and their name. Combined with the full
                // traversal selectSet starting at the root folder, the collector returns one
                // ObjectContent per datacenter reachable from the root.
                string[][] typeInfo = new string[][] { new string[] { "Datacenter", "name" }, };
                ManagedObjectReference _propCollectorRef = _sic.propertyCollector;
                SelectionSpec[] resultfilterSpec = null;
                resultfilterSpec = this.buildFullTraversal();

                PropertySpec[] viewpropertyspecs = BuildPropertySpecArray(typeInfo);
                PropertyFilterSpec viewFilterSpec = new PropertyFilterSpec();
                viewFilterSpec.propSet = viewpropertyspecs;
                viewFilterSpec.objectSet = new ObjectSpec[] { new ObjectSpec() };
                viewFilterSpec.objectSet[0].obj = rootRef;
                viewFilterSpec.objectSet[0].skip = false;
                // The traversal specs let the collector walk down from the root folder. Without
                // them only the root object itself would be examined, and it is not a Datacenter,
                // so nothing would come back.
                viewFilterSpec.objectSet[0].selectSet = resultfilterSpec;
                ObjectContent[] objcontent = retrievePropertiesEx(ref _service, _propCollectorRef,
                    new PropertyFilterSpec[] { viewFilterSpec }, null);
                bool found = false;
                ManagedObjectReference vmFolderRef = null;
                // targetHostRef and resourcePoolRef must both be set before the three nested loops
                // stop. vmFolderRef and rootHostRef are overwritten for each datacenter visited,
                // so they end up belonging to the datacenter where the walk stopped.
                ManagedObjectReference targetHostRef = null;
                ManagedObjectReference rootHostRef = null;
                ManagedObjectReference resourcePoolRef = null;

                foreach (ObjectContent oc in objcontent)
                {
                    ManagedObjectReference dcref = oc.obj;
                    foreach (ObjectContent dcProp in GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector,
                        dcref, new string[] { "vmFolder" }))
                    {
                        foreach (DynamicProperty dcProperty in dcProp.propSet)
                        {
                            // Only vmFolder was requested, so this takes the one folder reference
                            // the datacenter reports.
                            vmFolderRef = (ManagedObjectReference)dcProperty.val;
                        }
                        foreach (ObjectContent hostFolderObject in GetObjectProperties(ref _service, ref _sic,
                           _sic.propertyCollector, dcref, new string[] { "hostFolder" }))
                        {
                            foreach (DynamicProperty dcProperty in hostFolderObject.propSet)
                            {
                                // The datacenter's host folder is the starting point for the
                                // ComputeResource search further down.
                                rootHostRef = (ManagedObjectReference)dcProperty.val;
                            }
                            // Lists the HostSystem objects below this datacenter. Each host's
                            // config is then fetched separately to reach its virtual NICs.
                            string[][] computeTypeInfo = new string[][] { new string[] { "HostSystem"}, };
                            ObjectContent[] rootobjs = GetContentsRecursively(ref _service, ref _sic, null,
                                dcref, computeTypeInfo, true);
                            foreach (ObjectContent rootOc in rootobjs)
                            {
                                foreach (ObjectContent oFolder in GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector,rootOc.obj, new string[] { "config"}))
                                {
                                    foreach (DynamicProperty dcProperty in oFolder.propSet)
                                    {
                                        HostConfigInfo config = (HostConfigInfo)dcProperty.val;
                                        foreach(HostVirtualNic nic in config.network.vnic)
                                        {
                                            // An exact string comparison between the NIC's
                                            // configured IP and targetHost. A value with
                                            // surrounding spaces, or a host name instead of an
                                            // address, will not match.
                                            if (nic.spec.ip.ipAddress == targetHost)
                                            {
                                                ManagedObjectReference hostRef = rootOc.obj;
                                                targetHostRef = hostRef;
                                                found = true;
                                                // This break only leaves the NIC loop. The found
                                                // checks that follow exit the config loop and then
                                                // the host loop in turn.
                                                break;
                                            }

                                        }
                                       
                                    }
                                    if (found)
                                    {
                                        break;
                                    }
                                }
                                if (found)
                                {
                                    break;
                                }
                            }

                            if (found)
                            {

                                // Searches the same datacenter's host folder for compute
                                // resources, so the pool found belongs to the resource that owns
                                // the matched host.
                                string[][] rootcomputeTypeInfo = new string[][] { new string[] { "ComputeResource" }, };
                                ObjectContent[] computeTypeInfoobjs = GetContentsRecursively(ref _service, ref _sic, null,
                                    rootHostRef, rootcomputeTypeInfo, true);
                                foreach (ObjectContent rootOc in computeTypeInfoobjs)
                                {

                                    // The host property is cast directly to an array. A null value
                                    // makes the foreach throw, and the outer catch turns that into
                                    // an empty result.
                                    ManagedObjectReference[] ComputeResourceHosts = (ManagedObjectReference[])this.GetDynamicProperty(ref _service,
                                        ref _sic,
                                        rootOc.obj,
                                        "host");
                                    foreach(ManagedObjectReference computeResourceHost in ComputeResourceHosts)
                                    {
                                        // Hosts are compared by the Value string of their managed
                                        // object reference, because two reference objects for the
                                        // same host are not the same instance.
                                        if (computeResourceHost.Value == targetHostRef.Value)
                                        {
                                            // ComputeResource.resourcePool is the root pool of
                                            // that resource, so the new VM is placed directly
                                            // under it.
                                            resourcePoolRef = (ManagedObjectReference)this.GetDynamicProperty(ref _service, ref _sic, rootOc.obj, "resourcePool");
                                            break;
                                        }
                                    }

                                    if (resourcePoolRef != null)
                                    {
                                        break;
                                    }
                                }


                                if (targetHostRef!=null &&resourcePoolRef!=null)
                                {
                                    break;
                                }
                            }


                        }
                        if (targetHostRef != null && resourcePoolRef != null)
                        {
                            break;
                        }

                    }
                    if (targetHostRef != null && resourcePoolRef != null)
                    {
                        break;
                    }
                }



                // found only means a host matched. resourcePoolRef can still be null here if no
                // compute resource listed that host.
                if (found)
                {
                    
                    // The spec is built from the backup inputs. A null spec stops the method
                    // before any task is submitted.
                    VirtualMachineConfigSpec vmSpec = create_VirtualMachineConfigSpec(vmname, BackedupVmName, datastore, backedupDisks, ref mappedDisks, iniFilePath);
                    if (vmSpec == null)
                    {
                        error_create = "Unable to create VM, its configuration could not be built";
                        return MoRef;
                    }
                    // The name is set after the spec is built, so vmname is the name used even if
                    // the builder chose another.
                    vmSpec.name = vmname;
                    ManagedObjectReference task = _service.CreateVM_Task(vmFolderRef, vmSpec, resourcePoolRef, targetHostRef);
                    string taskStatus = "";
                    // WaitForTask blocks until the task ends and writes the failure text into
                    // taskStatus. That text is reused both in error_create and in the guestid
                    // check below.
                    string result = this.WaitForTask(ref _service, ref _sic, task, ref taskStatus);
                    if (result.Equals("sucess"))
                    {
                        writetrace("Success in creating VM");
                        // CreateVM_Task stores a reference to the new VM in TaskInfo.result, and
                        // its Value becomes the returned MoRef.
                        foreach (ObjectContent verifyOc in GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector,
                            task, new string[] { "info" }))
                        {
                            foreach (DynamicProperty dcProperty in verifyOc.propSet)
                            {
                                MoRef = ((ManagedObjectReference)((TaskInfo)dcProperty.val).result).Value;
                            }
                        }
                    }
                    else
                    {
                        writetrace("Failure in creating VM ::" + taskStatus);
                        // This first failure text stays in error_create even if the fallback below
                        // succeeds, so a non-empty MoRef is the real success signal.
                        error_create = "Unable to create VM" + taskStatus;
                        // A single retry, made only when the failure text mentions guestid,
                        // matched case-insensitively. It reuses the same spec with 1024 MB of
                        // memory, one CPU and guest id otherGuest, and targets the same folder,
                        // pool and host. The Specified flags are required, otherwise the SOAP
                        // serializer leaves memoryMB and numCPUs out of the request.
                        if (taskStatus.ToLower().Contains("guestid"))
                        {
                            vmSpec.name = vmname;
                            vmSpec.memoryMB =  1024;
                            vmSpec.memoryMBSpecified = true;
                            vmSpec.numCPUs = 1;
                            vmSpec.numCPUsSpecified = true;
                            vmSpec.guestId = "otherGuest";
                            ManagedObjectReference task_fallback = _service.CreateVM_Task(vmFolderRef, vmSpec, resourcePoolRef, targetHostRef);
                            string taskStatus_fallBack = "";
                            result = this.WaitForTask(ref _service, ref _sic, task_fallback, ref taskStatus_fallBack);
                            if (result.Equals("sucess"))
                            {
                                writetrace("Vm successfully created for second time with otherguest");
                                foreach (ObjectContent verifyOc in GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector,
                                   task_fallback, new string[] { "info" }))
                                {
                                    foreach (DynamicProperty dcProperty in verifyOc.propSet)
                                    {
                                        MoRef = ((ManagedObjectReference)((TaskInfo)dcProperty.val).result).Value;
                                    }
                                }
                            }
                            else
                            {
                                // A second failure replaces the first message with the fallback
                                // task's status text.
                                error_create = "Unable to create VM" + taskStatus_fallBack;
                            }

                        }
                    }
                    
                }
                else
                {
                    writetrace("Host is not found to restore a vm");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only traced. error_create is left as it was, and MoRef is
                // normally still empty at this point.
                writetrace("Error create_vmspecific_splitBackup" + ex.ToString());
            }
            return MoRef;
        }
        /// <summary>
        /// Finds the host whose virtual NIC IP equals targetHost, then looks through that host's
        /// VMs for one named vmName. On a match it sets vmRef and returns true. If both config and
        /// runtime were read, it also adds a VmInfoRestore under vmName to the dictionary. A match
        /// that lacks config or runtime still returns true but adds nothing. No catch surrounds the
        /// walk, so failed calls and a duplicate dictionary key throw to the caller.
        /// </summary>
        protected bool CheckIfVmPresent(ref VimService _service, ref ServiceContent _sic, ref Dictionary<string, VmInfoRestore> virtualmachine, string vmName,string targetHost, ref ManagedObjectReference vmRef)
        {
            bool found = false;
            writetrace("Entered create_vmspecific_splitBackup");
            ManagedObjectReference rootRef = _sic.rootFolder;
            string[][] typeInfo = new string[][] { new string[] { "Datacenter", "name" }, };
            ManagedObjectReference _propCollectorRef = _sic.propertyCollector;
            SelectionSpec[] resultfilterSpec = null;
            resultfilterSpec = this.buildFullTraversal();

            PropertySpec[] viewpropertyspecs = BuildPropertySpecArray(typeInfo);
            PropertyFilterSpec viewFilterSpec = new PropertyFilterSpec();
            viewFilterSpec.propSet = viewpropertyspecs;
            viewFilterSpec.objectSet = new ObjectSpec[] { new ObjectSpec() };
            viewFilterSpec.objectSet[0].obj = rootRef;
            viewFilterSpec.objectSet[0].skip = false;
            viewFilterSpec.objectSet[0].selectSet = resultfilterSpec;
            // The same root-folder query as the VM creation method, returning one ObjectContent
            // per datacenter.
            ObjectContent[] objcontent = retrievePropertiesEx(ref _service, _propCollectorRef,
                new PropertyFilterSpec[] { viewFilterSpec }, null);
            bool targetHostFound = false;
            ManagedObjectReference targethostRef = null;
            foreach (ObjectContent oc in objcontent)
            {
                ManagedObjectReference dcref = oc.obj;
                string[][] computeTypeInfo = new string[][] { new string[] { "HostSystem" }, };
                ObjectContent[] rootobjs = GetContentsRecursively(ref _service, ref _sic, null,
                    dcref, computeTypeInfo, true);
                foreach (ObjectContent rootOc in rootobjs)
                {
                    foreach (ObjectContent oFolder in GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector, rootOc.obj, new string[] { "config" }))
                    {
                        foreach (DynamicProperty dcProperty in oFolder.propSet)
                        {
                            HostConfigInfo config = (HostConfigInfo)dcProperty.val;
                            foreach (HostVirtualNic nic in config.network.vnic)
                            {
                                // An exact IP string match. The first matching NIC on the first
                                // matching host wins.
                                if (nic.spec.ip.ipAddress == targetHost)
                                {
                                    targethostRef = rootOc.obj;
                                    targetHostFound = true;
                                    break;
                                }

                            }

                        }
                        if (targetHostFound)
                        {
                            break;
                        }
                    }
                    if (targetHostFound)
                    {
                        break;
                    }
                }
                // The datacenter loop stops once a host is found, so targethostRef points to the
                // first match across all datacenters.
                if (targetHostFound)
                {
                    if (targethostRef != null)
                    {
                        break;
                    }
                }
                


            }

            VirtualMachineConfigInfo config_info = null;
            VirtualMachineRuntimeInfo run_info = null;
            if (targetHostFound )
            {

                // A host's vm property lists the references of the VMs registered on it. Only
                // those VMs are searched, not every VM in the inventory.
                foreach (ObjectContent verifyOc in GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector,
                        targethostRef, new string[] { "vm" }))
                {

                    foreach (DynamicProperty dcProperty in verifyOc.propSet)
                    {
                        ManagedObjectReference[] vms = (ManagedObjectReference[])dcProperty.val;
                        foreach (ManagedObjectReference vmmor in vms)
                        {
                            // Reset for every VM so that config or runtime values from a previous
                            // VM cannot be attached to the match.
                            config_info = null;
                            run_info = null;
                            
                            foreach (ObjectContent oc1 in GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector,
                                vmmor, new string[] { "config", "runtime", "name" }))
                            {
                                // The whole propSet is read before the found check breaks out, so
                                // config and runtime are captured whatever order the collector
                                // returns the three properties in.
                                foreach (DynamicProperty opts in oc1.propSet)
                                {
                                    if (opts.name == "config")
                                    {
                                        config_info = (VirtualMachineConfigInfo)opts.val;
                                    }
                                    else if (opts.name == "runtime")
                                    {
                                        run_info = (VirtualMachineRuntimeInfo)opts.val;
                                    }
                                    else if (opts.name == "name")
                                    {
                                        // A case-sensitive, exact name comparison. With duplicate
                                        // names on one host, the first VM in the host's list is
                                        // taken.
                                        if ((string)opts.val == vmName)
                                        {
                                            found = true;
                                            vmRef = vmmor;
                                        }
                                        
                                       
                                    }


                                }
                                if (found)
                                {
                                    break;
                                }

                            }
                            if (found)
                            {
                                break;
                            }
                         }
                        if (found)
                        {
                            break;
                        }
                    }
                    if (found)
                    {
                        break;
                    }
                }
                if (found)
                {
                    if (config_info != null && run_info != null)
                    {
                        VirtualMachinePowerState power_state = run_info.powerState;
                        VirtualDevice[] devices = config_info.hardware.device;
                        // Collects path, power state, reference value and the list of .vmdk disks
                        // for the matched VM.
                        VmInfoRestore vminfovmware = new VmInfoRestore();
                        VirtualMachineFileInfo vmfi = config_info.files;
                        vminfovmware.vmName = vmName;
                        vminfovmware.vmPath = vmfi.vmPathName;
                        vminfovmware.powerstate = power_state.ToString();
                        vminfovmware.disks = new List<DiskInfo>();
                        vminfovmware.IsDeltaDiskPresent = false;
                        vminfovmware.Moref = vmRef.Value;
                        if (devices != null)
                        {
                            // Each device is handled inside its own try with an empty catch, so a
                            // device that fails a cast is skipped and the remaining devices are
                            // still read.
                            for (int i = 0; i < devices.Length; i++)
                            {
                                try
                                {
                                    VirtualDeviceBackingInfo backingInfo = devices[i].backing;
                                    if (backingInfo != null)
                                    {
                                        // Devices whose backing is not file-based throw
                                        // InvalidCastException on this cast and are skipped by the
                                        // catch.
                                        string filepath = ((VirtualDeviceFileBackingInfo)backingInfo).fileName;
                                        if (filepath.ToLower().EndsWith(".vmdk"))
                                        {
                                            DiskInfo d = new DiskInfo();
                                            // The as-cast yields null for devices that are not
                                            // VirtualDisk. Reading capacityInBytes then throws,
                                            // and the catch skips the device.
                                            long disksize = ((devices[i] as VirtualDisk).capacityInBytes);
                                            // A .vmdk backing that is not the flat version 2 type
                                            // throws here, so only flat version 2 disks are
                                            // recorded.
                                            VirtualDiskFlatVer2BackingInfo parentInfo = (VirtualDiskFlatVer2BackingInfo)backingInfo;
                                            if (parentInfo != null)
                                            {
                                                VirtualDeviceFileBackingInfo iinfo = parentInfo;
                                                filepath = iinfo.fileName;
                                                // A non-null parent backing marks the current file
                                                // as a delta disk layered on a parent, as a snapshot
                                                // creates. One such disk sets IsDeltaDiskPresent for
                                                // the whole VM.
                                                parentInfo = parentInfo.parent;
                                                if (parentInfo != null)
                                                {
                                                    vminfovmware.IsDeltaDiskPresent = true;
                                                }
                                                // The path recorded is the device's current top
                                                // file, and the size is the disk's virtual capacity,
                                                // not the space used on the datastore.
                                                d.diskPath = filepath;
                                                d.size = disksize;
                                                vminfovmware.disks.Add(d);

                                            }









                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }

                        }
                        // Dictionary.Add throws ArgumentException if vmName is already a key.
                        // Nothing here catches it.
                        virtualmachine.Add(vmName, vminfovmware);
                        found = true;

                    }
                    else
                    {
                        writetrace("vm is not found");
                    }



                }
                else
                {
                    writetrace("vm is not found");
                }



            }
            else
            {
                writetrace("Host is not found");
            }

            return found;
        }
        /// <summary>
        /// Appends the IP of every virtual NIC of every host in every datacenter to hostss. A host
        /// with two NICs adds two entries, and duplicates are not removed. An exception ends the
        /// walk with a trace only; addresses added before it stay in the list and no error is
        /// reported.
        /// </summary>
        public void GetVcenterHosts(ref VimService _service, ref ServiceContent _sic, ref List<string> hostss)
        {

            try
            {
                writetrace("Entered GetVcenterHosts");

                ManagedObjectReference rootRef = _sic.rootFolder;
                string[][] typeInfo = new string[][] { new string[] { "Datacenter", "name" }, };
                ManagedObjectReference _propCollectorRef = _sic.propertyCollector;
                SelectionSpec[] resultfilterSpec = null;
                resultfilterSpec = this.buildFullTraversal();

                PropertySpec[] viewpropertyspecs = BuildPropertySpecArray(typeInfo);
                PropertyFilterSpec viewFilterSpec = new PropertyFilterSpec();
                viewFilterSpec.propSet = viewpropertyspecs;
                viewFilterSpec.objectSet = new ObjectSpec[] { new ObjectSpec() };
                viewFilterSpec.objectSet[0].obj = rootRef;
                viewFilterSpec.objectSet[0].skip = false;
                viewFilterSpec.objectSet[0].selectSet = resultfilterSpec;
                ObjectContent[] objcontent = retrievePropertiesEx(ref _service, _propCollectorRef,
                    new PropertyFilterSpec[] { viewFilterSpec }, null);

                foreach (ObjectContent oc in objcontent)
                {
                    ManagedObjectReference dcref = oc.obj;
                    // The HostSystem listing under each datacenter is the same one the other walks
                    // use.
                    string[][] computeTypeInfo = new string[][] { new string[] { "HostSystem" }, };
                    ObjectContent[] rootobjs = GetContentsRecursively(ref _service, ref _sic, null,
                        dcref, computeTypeInfo, true);
                    foreach (ObjectContent rootOc in rootobjs)
                    {
                        foreach (ObjectContent oFolder in GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector, rootOc.obj, new string[] { "config" }))
                        {
                            foreach (DynamicProperty dcProperty in oFolder.propSet)
                            {
                                HostConfigInfo config = (HostConfigInfo)dcProperty.val;
                                // A host whose vnic array is null makes this foreach throw. The
                                // catch below then ends the walk for all remaining hosts and
                                // datacenters.
                                foreach (HostVirtualNic nic in config.network.vnic)
                                {
                                    {
                                        string ipaddress = nic.spec.ip.ipAddress;
                                        hostss.Add(ipaddress);
                                    }

                                }

                            }

                        }
                    }

                }

                writetrace("GetVcenterHosts completed");
            }
            catch (Exception ex)
            {
                writetrace("exception occurred in GetVcenterHosts::" + ex.ToString());
            }
        }
        /// <summary>
        /// Connects to the endpoint, logs in, fills datastoreList with host NIC addresses through
        /// GetVcenterHosts, and logs out. error receives the exception text from connecting or
        /// logging in. Failures inside GetVcenterHosts are swallowed there and do not reach error.
        /// </summary>
        public void GetVcenterHostList(string ipaddress, string username, string password, string port, ref List<string> datastoreList, ref string error)
        {
            try
            {
                writetrace("entered GetVcenterHostList");
                VimService _service = null;
                ServiceContent _sic = null;
                ManagedObjectReference _svcRef = new ManagedObjectReference();
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                                            AcceptAllCertifications);
                // ServicePointManager settings are static, so this limit applies to every HTTP
                // connection the process opens afterwards.
                ServicePointManager.DefaultConnectionLimit = 99;

                // https://learn.microsoft.com/en-us/answers/questions/1673124/operation-for-tls-1-1-or-tls-1-0-is-not-supported
                ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) => { return true; };
                // A process-wide setting: every later HTTPS request in the process offers these
                // protocol versions during the handshake.
                ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls12| System.Net.SecurityProtocolType.Tls11;
                // ServiceInstance is the fixed root managed object. RetrieveServiceContent needs a
                // reference to it before any session exists.
                _svcRef.type = "ServiceInstance";
                _svcRef.Value = "ServiceInstance";
                _service = new VimService();
                // SoapHttpClientProtocol.Timeout is in milliseconds, so 60000000 allows about
                // 60000 seconds, roughly 16.7 hours, per call.
                _service.Timeout = 60000000;
                _service.Url = "https://" + ipaddress.Trim() + ":" + port.Trim() + "/sdk";
                // The cookie container keeps the session cookie returned by Login. Later calls on
                // this VimService send it, which is what makes them authenticated.
                _service.CookieContainer = new CookieContainer();
                // This works without a login and supplies sessionManager, rootFolder,
                // propertyCollector and about, which every later step relies on.
                _sic = _service.RetrieveServiceContent(_svcRef);
                string version = _sic.about.version;
                // The product name is lowercased before the check. In this method the branch only
                // writes a trace.
                if (_sic.about.name.ToLower().Contains("esxi"))
                {

                    writetrace("the server is esxi");


                }
                else if (_sic.about.name.ToLower().Contains("vcenter"))
                {
                    writetrace("the server is vcenter");
                }
                try
                {
                    // Login must come first: the inventory walk fails without the session cookie
                    // it sets.
                    _service.Login(_sic.sessionManager, username, password, null);
                    GetVcenterHosts(ref _service,ref _sic, ref datastoreList);

                    _service.Logout(_sic.sessionManager);
                }
                catch (Exception ex)
                {
                    // Any failure in login, the walk or logout returns from here, and Logout is
                    // skipped when login or the walk threw.
                    error = ex.ToString();
                    writetrace("error in connect reconnecting GetVcenterHostList" + ex.ToString());


                    return;
                }


            }
            catch (Exception ex)
            {
                error=ex.ToString();
                writetrace("exception occurred in GetVcenterHostList" + ex.ToString());
            }
        }
        #endregion
        #region Public APIS 



        /// <summary>
        /// Connects, logs in and lets GetDataStoreList fill datastoreList for targetHost, then logs
        /// out. error receives the text of any exception from connecting or from the session.
        /// </summary>
        public void GetDataStore(string ipaddress, string username, string password, string port, ref List<SplitDataStoreInfo> datastoreList, ref string error,string targetHost="")
        {
            try
            {
                writetrace("entered GetDataStore");
                VimService _service = null;
                ServiceContent _sic = null;
                ManagedObjectReference _svcRef = new ManagedObjectReference();
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                                            AcceptAllCertifications);
                ServicePointManager.DefaultConnectionLimit = 99;

                // https://learn.microsoft.com/en-us/answers/questions/1673124/operation-for-tls-1-1-or-tls-1-0-is-not-supported
                ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) => { return true; };
                ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls11;
                _svcRef.type = "ServiceInstance";
                _svcRef.Value = "ServiceInstance";
                _service = new VimService();
                _service.Timeout = 60000000;
                _service.Url = "https://" + ipaddress.Trim() + ":" + port.Trim() + "/sdk";
                _service.CookieContainer = new CookieContainer();
                _sic = _service.RetrieveServiceContent(_svcRef);
                string version = _sic.about.version;
                if (_sic.about.name.ToLower().Contains("esxi"))
                {

                    writetrace("the server is esxi");

                    // A standalone ESXi server is itself the host, so the address used to connect
                    // replaces whatever targetHost the caller passed. For a name containing
                    // neither esxi nor vcenter, the caller's value is kept.
                    targetHost = ipaddress;
                }
                else if (_sic.about.name.ToLower().Contains("vcenter"))
                {
                    writetrace("the server is vcenter");
                }
                try
                {
                    _service.Login(_sic.sessionManager, username, password, null);
                    // targetHost is passed after the ESXi substitution above, so the datastore
                    // lookup sees the connected address on ESXi.
                    GetDataStoreList(ref _service, ref _sic, ref datastoreList, targetHost);

                    _service.Logout(_sic.sessionManager);
                }
                catch (Exception ex)
                {
                    error = ex.ToString();
                    writetrace("error in connect reconnecting GetDataStore" + ex.ToString());


                    return;
                }


            }
            catch (Exception ex)
            {
                error = ex.ToString();
                writetrace("exception occurred in GetDataStore" + ex.ToString());
            }
        }
        /// <summary>
        /// Does the same as GetDataStore but fills a plain list of strings through
        /// GetDataStoreNameList. Its trace messages reuse the GetDataStore wording.
        /// </summary>
        public void GetDataStoreNames(string ipaddress, string username, string password, string port, ref List<string> datastoreList, ref string error,string targetHost="")
        {
            try
            {
                writetrace("entered GetDataStore");
                VimService _service = null;
                ServiceContent _sic = null;
                ManagedObjectReference _svcRef = new ManagedObjectReference();
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                                            AcceptAllCertifications);
                ServicePointManager.DefaultConnectionLimit = 99;

                // https://learn.microsoft.com/en-us/answers/questions/1673124/operation-for-tls-1-1-or-tls-1-0-is-not-supported
                ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) => { return true; };
                ServicePointManager.SecurityProtocol =System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls11;
                _svcRef.type = "ServiceInstance";
                _svcRef.Value = "ServiceInstance";
                _service = new VimService();
                _service.Timeout = 60000000;
                _service.Url = "https://" + ipaddress.Trim() + ":" + port.Trim() + "/sdk";
                _service.CookieContainer = new CookieContainer();
                _sic = _service.RetrieveServiceContent(_svcRef);
                string version = _sic.about.version;
                if (_sic.about.name.ToLower().Contains("esxi"))
                {

                    writetrace("the server is esxi");
                    // The same ESXi substitution as in GetDataStore, so the name lookup targets
                    // the connected host.
                    targetHost = ipaddress;

                }
                else if (_sic.about.name.ToLower().Contains("vcenter"))
                {
                    writetrace("the server is vcenter");
                }
                try
                {
                    _service.Login(_sic.sessionManager, username, password, null);
                    GetDataStoreNameList(ref _service, ref _sic, ref datastoreList, targetHost);

                    _service.Logout(_sic.sessionManager);
                }
                catch (Exception ex)
                {
                    error = ex.ToString();
                    writetrace("error in connect reconnecting GetDataStore" + ex.ToString());


                    return;
                }


            }
            catch (Exception ex)
            {
                error = ex.ToString();
                writetrace("exception occurred in GetDataStore" + ex.ToString());
            }
        }
        /// <summary>
        /// Connects, reports the server version and type, then logs in and fills virtualmachineList
        /// through GetVMList. version is set before login, so it is returned even when login fails.
        /// </summary>
        public void GetVMwaremachines(string ipaddress, string username, string password, string port, ref List<VirtualMachineInfo> virtualmachineList, ref string error,ref string version,ref VMWARETYPE servewrType)
        {
            try
            {
                writetrace("entered GetvirtualMachine");
                VimService _service = null;
                ServiceContent _sic = null;
                ManagedObjectReference _svcRef = new ManagedObjectReference();
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                                            AcceptAllCertifications);
                ServicePointManager.DefaultConnectionLimit = 99;

                // https://learn.microsoft.com/en-us/answers/questions/1673124/operation-for-tls-1-1-or-tls-1-0-is-not-supported
                ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) => { return true; };
                ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls11 ;
                _svcRef.type = "ServiceInstance";
                _svcRef.Value = "ServiceInstance";
                _service = new VimService();
                _service.Timeout = 60000000;
                _service.Url = "https://" + ipaddress.Trim() + ":" + port.Trim() + "/sdk";
                _service.CookieContainer = new CookieContainer();
                _sic = _service.RetrieveServiceContent(_svcRef);
                version = _sic.about.version;
                if (_sic.about.name.ToLower().Contains("esxi"))
                {

                    writetrace("the server is esxi");

                    // servewrType changes only when the product name contains esxi or vcenter;
                    // otherwise the caller's value is left as it was.
                    servewrType = VMWARETYPE.ESXI;
                }
                else if (_sic.about.name.ToLower().Contains("vcenter"))
                {
                    writetrace("the server is vcenter");
                    servewrType = VMWARETYPE.VCENTER;
                }
                try
                {
                    _service.Login(_sic.sessionManager, username, password, null);
                    // GetVMList catches its own exceptions, so a partial listing still returns
                    // here without setting error.
                    GetVMList(ref _service,ref _sic, ref virtualmachineList);

                    _service.Logout(_sic.sessionManager);
                }
                catch (Exception ex)
                {
                    error = ex.ToString();
                    writetrace("error in connect reconnecting GetVMwaremachines" + ex.ToString());


                    return;
                }


            }
            catch (Exception ex)
            {
                error = ex.ToString();
                writetrace("exception occurred in GetvirtualMachines" + ex.ToString());
            }
        }
        #endregion

        #region internal calls
        /// <summary>
        /// Lists every VM on every host in every datacenter as a VirtualMachineInfo. Each record
        /// carries the datacenter name, the host's first NIC IP, the .vmdk capacity total, the
        /// power flag, the VMX path and the reference value. An exception stops the whole listing;
        /// records already added stay in the list.
        /// </summary>
        protected void GetVMList(ref VimService _service, ref ServiceContent _sic, ref List<VirtualMachineInfo> virtualmachineList)
        {
            try
            {
                writetrace("Entered create_vmspecific_splitBackup");
                ManagedObjectReference rootRef = _sic.rootFolder;
                string[][] typeInfo = new string[][] { new string[] { "Datacenter", "name" }, };
                ManagedObjectReference _propCollectorRef = _sic.propertyCollector;
                SelectionSpec[] resultfilterSpec = null;
                resultfilterSpec = this.buildFullTraversal();

                PropertySpec[] viewpropertyspecs = BuildPropertySpecArray(typeInfo);
                PropertyFilterSpec viewFilterSpec = new PropertyFilterSpec();
                viewFilterSpec.propSet = viewpropertyspecs;
                viewFilterSpec.objectSet = new ObjectSpec[] { new ObjectSpec() };
                viewFilterSpec.objectSet[0].obj = rootRef;
                viewFilterSpec.objectSet[0].skip = false;
                viewFilterSpec.objectSet[0].selectSet = resultfilterSpec;
                ObjectContent[] objcontent = retrievePropertiesEx(ref _service, _propCollectorRef,
                    new PropertyFilterSpec[] { viewFilterSpec }, null);

                foreach (ObjectContent oc in objcontent)
                {
                    ManagedObjectReference dcref = oc.obj;
                    // The first query asked for the datacenter name, so it is read from this
                    // ObjectContent and needs no second call.
                    DynamicProperty[] dcProp = oc.propSet;
                    string name = string.Empty;
                    foreach(DynamicProperty dp in dcProp)
                    {
                        if(dp.name=="name")
                        name = (string)dp.val;
                    }
                    string[][] computeTypeInfo = new string[][] { new string[] { "HostSystem" }, };
                    ObjectContent[] rootobjs = GetContentsRecursively(ref _service, ref _sic, null,
                        dcref, computeTypeInfo, true);
                    foreach (ObjectContent rootOc in rootobjs)
                    {
                        // Reset for each host, so a host without NICs reports an empty host string
                        // rather than the previous host's IP.
                        string ip = string.Empty;
                        foreach (ObjectContent oFolder in GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector, rootOc.obj, new string[] { "config" }))
                        {
                            foreach (DynamicProperty dcProperty in oFolder.propSet)
                            {
                                HostConfigInfo config = (HostConfigInfo)dcProperty.val;
                                HostVirtualNic[] nics = config.network.vnic;
                                foreach (HostVirtualNic nic in nics )
                                {
                                    ip = nic.spec.ip.ipAddress;
                                    // With several NICs the loop breaks after the first, so the
                                    // first NIC's address is used. For example, nics [a, b] gives
                                    // ip a.
                                    if (nics.Length > 1)
                                    {
                                        writetrace("Host Has multiple NIC, considering only one");
                                        break;
                                    }
                                    
                                }

                            }

                        }
                        foreach (ObjectContent vmFolder in GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector, rootOc.obj, new string[] { "vm" }))
                        {
                            foreach (DynamicProperty dcProperty in vmFolder.propSet)
                            {
                                if (dcProperty.name == "vm")
                                {
                                    ManagedObjectReference[] vmmors = (ManagedObjectReference[])dcProperty.val;
                                    // A fresh VirtualMachineInfo is created for each VM reference,
                                    // so fields never carry over between VMs.
                                    foreach (ManagedObjectReference vmmor in vmmors )
                                    {
                                        VirtualMachineInfo vminfovmware;
                                        vminfovmware = new VirtualMachineInfo();
                                        VirtualMachineRuntimeInfo run_info = null;
                                        foreach (ObjectContent vmobj in GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector, vmmor, new string[] { "config", "runtime", "name" }))
                                        {
                                            foreach (DynamicProperty vp in vmobj.propSet)
                                            {
                                                if (vp.name == "config")
                                                {
                                                    VirtualMachineConfigInfo vminfo = (VirtualMachineConfigInfo)vp.val;
                                                    VirtualMachineFileInfo vmfi = vminfo.files;
                                                    vminfovmware.strVMXPath = vmfi.vmPathName;

                                                    VirtualDevice[] devices = vminfo.hardware.device;

                                                    long totalVMSize = 0;
                                                    try
                                                    {
                                                        // The devices null check is inside the loop
                                                        // condition, so a VM without a device array keeps a
                                                        // size of zero.
                                                        for (int i = 0; devices != null && i < devices.Length; i++)
                                                        {
                                                            {
                                                                // An exact type match, so only plain VirtualDisk
                                                                // devices count and subclasses are excluded. A disk
                                                                // counts only if its file backing ends in .vmdk. For
                                                                // example, disks of 10 GiB and 20 GiB add up to
                                                                // 32212254720 bytes.
                                                                if (devices[i].GetType() == typeof(VirtualDisk))
                                                                {
                                                                    VirtualDeviceBackingInfo backingInfo = devices[i].backing;
                                                                    if (backingInfo != null)
                                                                    {
                                                                        if (((VirtualDeviceFileBackingInfo)backingInfo).fileName.ToLower().EndsWith(".vmdk"))
                                                                        {
                                                                            VirtualDisk vlab = (devices[i] as VirtualDisk);
                                                                            if (vlab != null)
                                                                            {
                                                                                totalVMSize += vlab.capacityInBytes;
                                                                            }
                                                                            else
                                                                            {
                                                                                writetrace("Vim25Api.VirtualDisk vd is null, please check");
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        writetrace("exception while getting vm size::" + ex.ToString());
                                                    }

                                                    // Assigned after the catch, so a failure partway
                                                    // through keeps the sum of the disks counted before
                                                    // it.
                                                    vminfovmware.strVMSize = totalVMSize;
                                                }
                                                else if (vp.name == "runtime")
                                                {
                                                    run_info = (VirtualMachineRuntimeInfo)vp.val;
                                                    // isVmOn is set only for poweredOn. Suspended and
                                                    // powered-off VMs keep the field's default.
                                                    if (run_info != null && run_info.powerState == VirtualMachinePowerState.poweredOn)
                                                    {

                                                        vminfovmware.isVmOn = true;

                                                    }
                                                }
                                                else if (vp.name == "name")
                                                {
                                                    // The reference, datacenter and host fields are
                                                    // filled only when the name is present. A VM without
                                                    // a name is still added below with those fields
                                                    // unset.
                                                    if (vp.val != null)
                                                    {
                                                        vminfovmware.strVMName = (string)vp.val;
                                                        vminfovmware.moRef = vmmor.Value;
                                                        vminfovmware.strDataCentre = name;
                                                        vminfovmware.host = ip;
                                                    }
                                                }



                                            }



                                        }
                                        // Added once per VM reference, whichever of the three
                                        // properties came back.
                                        virtualmachineList.Add(vminfovmware);
                                    }

                                }
                            }

                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Only traced; the caller sees whatever entries were added before the failure.
                writetrace("Exception occurred in GetVmList::" + ex.ToString());
            }

        }

        #endregion
    }
}
