/*
 * Lists, creates and removes virtual machines on a vSphere server through the Vim25 web service.
 * GetAllVMNames collects every VM name through a property collector that walks down from the root
 * folder. create_vm reads optional settings from an ordered dictionary and looks at the machines
 * already on the server. It then creates a VM under the requested name, under a timestamped name,
 * or not at all, and remaps the disk paths onto the chosen datastore. FindAndRemoveVM logs in and
 * gathers the VM's files, datastore, host and datacenter before Destroy_Task, since the VM object
 * is gone once destroyed. After that it deletes the VM folder, or each file in turn. Failures are
 * caught, traced through writetrace and reported through return values or ref strings rather than
 * thrown.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Security.Authentication;
using System.Windows.Forms;
using Vim25Api;
using System.Web.Services.Protocols;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;





using System.Linq;

namespace VmwareBackup
{
    public partial class Vmware : VmwareStreamingClient
    {
        #region
        /// <summary>
        /// Returns the name of every VM reachable from the root folder, in the order the collector
        /// returns them, with duplicates kept. The result is never null: if the call yields nothing
        /// or throws, the list is empty or partly filled, and the exception is only traced.
        /// </summary>
        public List<string> GetAllVMNames(VimService _service, ServiceContent _sic)
        {
           
            List<string> result =  new List<string>();
			
			try
			{
				// Each inner array holds a managed object type followed by the property paths to
				// fetch for it. BuildPropertySpecArray turns it into the PropertySpec set, here
				// the "name" property of VirtualMachine objects only.
				String[][] typeinfo = new String[][] { new String[] {"VirtualMachine", "name" } };    
				ManagedObjectReference propCollector = _sic.propertyCollector;

			
						// The full traversal selection set lets the collector follow folders,
						// datacenters and the like from the root folder down to every VM. Without
						// it only the root folder itself would be examined.
						SelectionSpec[] selectionSpecs = buildFullTraversal();
						PropertySpec[] propertyspecs = BuildPropertySpecArray(typeinfo);
						PropertyFilterSpec propertyFilterSpec;
						propertyFilterSpec = new PropertyFilterSpec();
						propertyFilterSpec.propSet = propertyspecs;
						// skip = false also examines the root folder itself. It adds no name
						// because the property spec asks only for VirtualMachine names.
						propertyFilterSpec.objectSet = new ObjectSpec[] { new ObjectSpec() { obj = _sic.rootFolder, skip = false, selectSet = selectionSpecs } };

						PropertyFilterSpec[] objectset = new PropertyFilterSpec[] { propertyFilterSpec };
						// One filter is sent in a single request. A null reply means nothing
						// matched and leaves the list empty.
						ObjectContent[] ocary = retrievePropertiesEx(ref _service, propCollector, objectset);
						if (ocary != null)
						{
							
							foreach (ObjectContent oc in ocary)
							{
								
									if (oc.propSet != null)
									{
										foreach (DynamicProperty ValueDP in oc.propSet)
										{
											// A VM whose name comes back as null is skipped rather
											// than added as an empty entry.
											if (ValueDP.name.Equals("name") && ValueDP.val != null)
											{
												result.Add((ValueDP.val).ToString());
											}
										}
									}
							}
						}
			}
			catch (Exception e)
			{
				writetrace("Exception in GetAllVMNames : " + e.Message);
			}
            return result;
        }
		#endregion


        #region
      
        /// <summary>
        /// Prepares a VM to receive restored disks and reports the outcome only through its ref
        /// parameters. error_create receives a message on failure, new_vmname and newvmdk describe
        /// the created machine, datastore is set on the non-IssNewVM path, and poweron is set to
        /// "poweredon" when the existing VM was running. With IssNewVM the machine MachineNew is
        /// always created. Otherwise no VM is created when a VM named vmname already holds the
        /// requested disks, as judged by find_vmdk.
        /// </summary>
        public void create_vm(string ipaddress,string username,string password,string port,string vmname,string[] vmdk,bool IssNewVM,string MachineNew,ref string datastore,ref Hashtable newvmdk,ref string new_vmname,ref string poweron,ref string error_create, ref OrderedDictionary arguments)
        {
            // Filled from the "SCSI controller n" entries in arguments and passed unchanged to
            // create_vmspecific.
            Dictionary<string, string> scsiControllers = new Dictionary<string, string>();

            try
            {
                writetrace("Entered create_vm");
                long Totalvmdkbytes = 0;

                string guestid = "";
                int memeory_inmb = 0;
                int numcpus = 1;
                string networkadapter = "virtuale1000";
                string networkadapter1 = "";
                string firmware = "";
                int videonumdisplay = 0;
                long videoramsize = 0;
                long videographicsmemory = 0;
                bool bvideoramsizespecified = false;
                bool bvideo3dsupport = false;
                string svideo3drender = "";
                // numcpus stays 1 and bCPUHotAddEnabled stays false, because neither is read from
                // arguments.
                bool bCPUHotAddEnabled = false;



                // Each optional setting is read in its own try so one bad entry does not stop the
                // others. For value types, a missing key unboxes null and throws, and a value of
                // another boxed type throws InvalidCastException. Either way the default in the
                // catch is used: an int stored under "vmdkbytes" cannot unbox to long, so
                // Totalvmdkbytes becomes 0.
                try { Totalvmdkbytes = (long)arguments["vmdkbytes"]; } catch (Exception ex) { Totalvmdkbytes = 0; }
                try { guestid = (string)arguments["guestid"]; } catch (Exception ex) { guestid = ""; }
                try { memeory_inmb = (int)arguments["memeory_inmb"]; } catch (Exception ex) { memeory_inmb = 0; }
                try { networkadapter = (string)arguments["network_adapter"]; } catch (Exception ex) { networkadapter = "virtuale1000"; }
                try { networkadapter1 = (string)arguments["network_adapter1"]; } catch (Exception ex) { networkadapter1 = ""; }
                try { firmware = (string)arguments["firmware"]; } catch (Exception ex) { firmware = ""; }
                try { videonumdisplay = (int)arguments["videonumdisplay"]; } catch (Exception) { videonumdisplay = 0; }
                try { videoramsize = (long)arguments["videoramsize"]; } catch (Exception) { videoramsize = 0; }
                try { videographicsmemory = (long)arguments["videographicsmemory"]; } catch (Exception) { videographicsmemory = 0; }
                try { bvideoramsizespecified = (bool)arguments["bvideoramsizespecified"]; } catch (Exception) { bvideoramsizespecified = false; }
                try { bvideo3dsupport = (bool)arguments["bvideo3dsupport"]; } catch (Exception) { bvideo3dsupport = false; }
                try { svideo3drender = (string)arguments["svideo3drender"]; } catch (Exception) { svideo3drender = ""; }
                try
                {
                    foreach (DictionaryEntry entry in arguments)
                    {
                        string key = entry.Key.ToString();
                        // The prefix match is ordinal and case-sensitive, so "scsi controller 0"
                        // is ignored. The value is stored as its ToString form.
                        if (key.StartsWith("SCSI controller "))
                        {
                            // Store as "SCSI controller n"
                            scsiControllers[key] = entry.Value.ToString();
                        }
                    }

                    foreach (var ctrl in scsiControllers)
                    {
                        writetrace($"SCSI Controller: {ctrl.Key} = {ctrl.Value}");
                    }
                }
                catch (Exception) { }



                // ServicePointManager settings are static and process-wide. They take effect for
                // every later web request in this process, not only for the calls below, and are
                // set before any server call here so that the helpers' connections use them.
                System.Net.ServicePointManager.ServerCertificateValidationCallback =
new System.Net.Security.RemoteCertificateValidationCallback(AcceptAllCertifications);
                // Allows up to 99 concurrent connections per endpoint instead of the framework's
                // small default.
                System.Net.ServicePointManager.DefaultConnectionLimit = 99;
                System.Net.ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) => true;
                // Limits negotiation to TLS 1.0, 1.1 and 1.2.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                writeconfig();
                try
                {
                    Hashtable vmname_vmdk = new Hashtable();
                    Hashtable vmname_powerstate = new Hashtable();
                    Hashtable existingvmdk = new Hashtable();
                    Hashtable finalvmdk = new Hashtable();
                    string moref = "";
                    string powerstate = "";
                    bool result = false;
                    bool bCreateNewVm = false;
                    string vmdkexisting = "";
                    // Fills vmname_vmdk with each VM's disk list joined by the (char)6 separator,
                    // and vmname_powerstate with each VM's power state, both keyed by VM name.
                    GetVMwaremachines_forvmcreation(ipaddress, username, password, port, ref vmname_vmdk, ref vmname_powerstate, ref moref, ref powerstate);
                    try
                    {
                        // The Hashtable indexer returns null for a missing key, so a VM that does
                        // not exist lands in the first branch. There result false marks that no
                        // disks can match, and bCreateNewVm false marks the name as free.
                        vmdkexisting = (string)vmname_vmdk[vmname];//gets the value for that key.
                        if (vmdkexisting == null)
                        {
                            result = false;
                            bCreateNewVm = false;
                        }
                        else
                        {

                            // The name is taken. bCreateNewVm true makes any VM created later use
                            // a timestamped name instead of vmname.
                            result = true;
                            bCreateNewVm = true;
                            string vmpowerstate = (string)vmname_powerstate[vmname];
                            // If vmname has disks but no power-state entry, vmpowerstate is null
                            // and Length throws. The catch then sets result false while
                            // bCreateNewVm stays true, so a timestamped VM is created further
                            // down.
                            if (vmpowerstate.Length > 0 && vmpowerstate.ToLower().ToString() == "poweredon")
                            {
                                poweron = "poweredon";
                                VMPowerState(vmname, ipaddress, username, password, port, true);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        result = false;
                    }
                    // Both disk lists go into Hashtables keyed by path. Hashtable.Add throws on a
                    // duplicate key, so a path repeated in either list aborts creation through the
                    // outer catch, which sets error_create.
                    if (result && vmdkexisting.Length > 0)
                    {

                        char c = (char)6;
                        String[] existing_vmdks = vmdkexisting.Split(c);
                        if (existing_vmdks.Length > 0)
                        {
                            writetrace("VMDK SPLIT 1");
                            for (int s = 0; s < existing_vmdks.Length; s++)
                            {
                                writetrace("VMDK SPLIT 1" + existing_vmdks[s]);
                                existingvmdk.Add(existing_vmdks[s], existing_vmdks[s]);
                            }
                        }

                        if (vmdk.Length > 0)
                        {
                            for (int s = 0; s < vmdk.Length; s++)
                            {
                                // Only the text before the first (char)6 separator in each
                                // requested entry is compared. For "disk1.vmdk" followed by the
                                // separator and more text, the key is "disk1.vmdk".
                                String[] vmdks = vmdk[s].Split((char)6);
                                if (vmdks.Length >= 1)
                                {
                                    writetrace("VMDK SPLIT 2" + vmdks[0]);
                                    finalvmdk.Add(vmdks[0], vmdks[0]);
                                }
                                else
                                {
                                    writetrace("VMDK SPLIT 2 ELSE" + vmdk[s]);
                                    finalvmdk.Add(vmdk[s], vmdk[s]);
                                }
                            }
                        }
                        // From here on, result true means the existing VM already has the
                        // requested disks, so the non-IssNewVM path creates nothing.
                        result = find_vmdk(finalvmdk, existingvmdk);

                    }

                    // The new-VM path ignores whether vmname exists or which disks it holds, and
                    // it does not set the datastore ref parameter.
                    if (IssNewVM)
                    {
                        writetrace("User opted to create new VM: " + MachineNew);
                        Hashtable dsidname = get_datastorename(ipaddress, username, password, port, Totalvmdkbytes);
                        string datastorename = "";
                        // Only the first key that enumeration returns is used. Hashtable order is
                        // not defined, so when several datastores qualify the choice among them is
                        // not fixed.
                        foreach (string key in dsidname.Keys)
                        {
                            datastorename = key.ToString();
                            break;
                        }
                        // An empty choice means get_datastorename offered no datastore, for
                        // example for lack of space or permissions. The method returns without
                        // creating anything.
                        if (String.IsNullOrEmpty(datastorename))
                        {
                            writetrace("Unable to find the datastore to create the vm");
                            error_create = "Unable to find the datastore to create the vm,Please check for permissions and freespace";
                            return;
                        }

                        // new_vmname and newvmdk are assigned after this call whether or not
                        // create_vmspecific wrote a message into error_create. Callers should
                        // check error_create before using them.
                        create_vmspecific(ipaddress, username, password, port, MachineNew, datastorename, vmdk, ref error_create, scsiControllers, Totalvmdkbytes, guestid, memeory_inmb, numcpus, networkadapter, networkadapter1, firmware, videonumdisplay, videoramsize, videographicsmemory, bvideoramsizespecified, bvideo3dsupport, svideo3drender, bCPUHotAddEnabled);
                        new_vmname = MachineNew;
                        // The requested disk list is remapped onto the chosen datastore and
                        // machine name, and the resulting table is handed back through newvmdk.
                        newvmdk = replace_datasteore(vmdk, datastorename, MachineNew);
                    }
                    else
                    {
                        // result is false when no VM is named vmname, when it exists without the
                        // requested disks, or when the lookup threw.
                        if (result == false)
                        {
                            writetrace(" find_vmdk false creating new vm");
                            Hashtable dsidname = get_datastorename(ipaddress, username, password, port, Totalvmdkbytes);
                            string datastorename = "";
                            // The loop has no break, so datastorename ends up as the last key
                            // enumerated.
                            foreach (string key in dsidname.Keys)
                            {
                                datastorename = key.ToString();
                            }

                            datastore = datastorename;


                            if (datastorename == "")
                            {
                                writetrace("Unable to find the datastore to create the vm");
                                error_create = "Unable to find the datastore to create the vm,Please check for permissions and freespace";
                                return;
                            }
                            string newmachinename = "";
                            // If the name is free, the VM is created as vmname. Otherwise
                            // DateTime.Now.Ticks is appended: "web01" becomes "web01_" followed by
                            // the tick count, which avoids clashing with the existing VM.
                            if (bCreateNewVm == false)
                            {
                                create_vmspecific(ipaddress, username, password, port, vmname, datastorename, vmdk, ref error_create, scsiControllers, Totalvmdkbytes, guestid, memeory_inmb, numcpus, networkadapter, networkadapter1, firmware, videonumdisplay, videoramsize, videographicsmemory, bvideoramsizespecified, bvideo3dsupport, svideo3drender, bCPUHotAddEnabled);
                                new_vmname = vmname;
                                newmachinename = vmname;
                            }
                            else
                            {
                                string vmnamenew = vmname + "_" + DateTime.Now.Ticks;
                                create_vmspecific(ipaddress, username, password, port, vmnamenew, datastorename, vmdk, ref error_create, scsiControllers, Totalvmdkbytes, guestid, memeory_inmb, numcpus, networkadapter, networkadapter1, firmware, videonumdisplay, videoramsize, videographicsmemory, bvideoramsizespecified, bvideo3dsupport, svideo3drender, bCPUHotAddEnabled);
                                new_vmname = vmnamenew;
                                newmachinename = vmnamenew;
                            }
                            // Disk paths are remapped to the machine name actually created, so
                            // they follow the timestamped name when one was used.
                            newvmdk = replace_datasteore(vmdk, datastorename, newmachinename);



                        }
                    }

                }
                catch (Exception ex)
                {
                    // Catches failures in the lookup, comparison and creation steps. The full
                    // exception goes to the trace and only its message goes to the caller.
                    writetrace("Error create_vm 1" + ex.ToString());
                    error_create = "Error creating the vm: " + ex.Message;
                }

            }
            catch (Exception e)
            {
                // Catches failures in the argument reading and connection setup before the inner
                // try.
                writetrace("Error create_vm" + e.ToString());
                error_create = "Error creating the vm: " + e.Message;
            }

        }

        // VMware Removal function
        public bool FindAndRemoveVM(string VMWareIPAdress, string VMWareUserName, string VMWarePassword, string VMWarePort, string VMName, string VMMoref)
        {
            // Stays false unless DestroyVm confirms the removal. Datastore cleanup afterwards is
            // best effort and never turns a successful removal into false. Each call logs in with
            // its own service, session and ServiceContent objects.
            bool outputFlag = false;

            try
            {
                writetrace("Entered FindAndRemoveVM:: " + VMName + " , " + VMMoref);

                VimService _service;
                UserSession _session;
                ManagedObjectReference _rootFolder = new ManagedObjectReference();
                ServiceContent _sic;
                ManagedObjectReference VMMoRef = null;
                ManagedObjectReference _searchIndex = null;
                string errorMessage = string.Empty;

                // Always create ServiceContent object (Login expects it)
                _sic = new ServiceContent();
                _session = new UserSession();
                _service = new VimService();

                // Try login for this VM's specific host
                bool _status = VmwareLogin(
                    VMWareIPAdress,
                    VMWareUserName,
                    VMWarePassword,
                    VMWarePort,
                    ref _service,
                    ref _sic,
                    ref _rootFolder,
                    ref _session,
                    ref errorMessage
                );

                if (!_status)
                {
                    writetrace("Failed to check VM existance as Login failed, Removal Failed");
                    return outputFlag;
                }

                // A non-blank VMMoref takes precedence and VMName is then used only in trace text.
                // The name lookup runs only when the moref is blank, and it passes a null search
                // index.
                if (VMMoref == null || VMMoref.Trim() == string.Empty)
                {
                    if (VMName != null && VMName.Trim() != string.Empty)
                    {
                        VMMoRef = FindVirtualMachine(VMName, _service, _sic, _searchIndex);
                    }
                    else
                    {
                        writetrace("Failed to check for VM Existance as Moref and VM name are both Empty.");
                        return false;
                    }
                }

                // When a moref was supplied, the reference is built directly from it with type
                // VirtualMachine, without checking that such a VM exists. Destroy_Task will fail
                // if it does not.
                if (VMMoRef == null)
                {
                    VMMoRef = new ManagedObjectReference()
                    {
                        type = "VirtualMachine",
                        Value = VMMoref
                    };
                }

                // The deletion info must be read now: the VM's config, devices and host can no
                // longer be queried once the VM is destroyed.
                VmDeletionInfo deletionInfo = GetVmDeletionInfo(ref _service, ref _sic, VMMoRef);

                if (DestroyVm(ref _service, ref _sic, VMMoRef))
                {
                    // After successful removal, attempt to remove leftover files and folder from VMware datastore
                    try
                    {
                        // The cleanup uses the paths and datacenter captured before the destroy,
                        // not fresh lookups.
                        if (!DeleteVmFilesAndFolder(ref _service, ref _sic, deletionInfo))
                        {
                            writetrace("Warning: VM was removed from inventory but automatic datastore cleanup failed for VM " + VMName + " / " + VMMoref + ".");
                        }
                        else
                        {
                            writetrace("Datastore files and folder cleanup succeeded for VM " + VMName + " / " + VMMoref + ".");
                        }
                    }
                    catch (Exception ex)
                    {
                        writetrace("Exception during post-delete cleanup: " + ex.Message);
                        // Do not set outputFlag = false here because the VM was successfully removed from inventory.
                    }

                    outputFlag = true;
                }

            }
            catch (Exception ex)
            {
                writetrace("Exception in FindAndRemoveVM:: " + ex.Message);
            }

            return outputFlag;
        }

        /// <summary>
        /// Deletes one datastore path such as "[ds1] vm1" or "[ds1] vm1/vm1.vmdk" and returns true
        /// on the first method that works. It tries DeleteDatastoreFile_Task first and
        /// DeleteDirectory second, both only when a file manager and a datacenter are known.
        /// DeleteFile comes last, with just the file manager. A blank path counts as already done
        /// and returns true. With no file manager it returns false.
        /// </summary>
        private bool TryDeleteDatastorePath(ref VimService service, ref ServiceContent sic, string datastorePath, ManagedObjectReference datacenterMor)
        {
            if (string.IsNullOrWhiteSpace(datastorePath))
                return true;

            try
            {
                ManagedObjectReference fm = sic?.fileManager;
                if (fm != null && datacenterMor != null)
                {
                    // Try DeleteDatastoreFile_Task
                    try
                    {
                        writetrace("TryDeleteDatastorePath: calling DeleteDatastoreFile_Task(fileManager, '" + datastorePath + "', datacenter=" + datacenterMor?.Value + ")");
                        var task = service.DeleteDatastoreFile_Task(fm, datastorePath, datacenterMor);
                        if (task != null)
                        {
                            string retToken = "";
                            // WaitForTask's result is searched for "success" or "sucess" as a
                            // substring, ignoring case. Any other result, or a null task, falls
                            // through to the DeleteDirectory attempt instead of returning.
                            string result = WaitForTask(ref service, ref sic, task, ref retToken);
                            if (!string.IsNullOrEmpty(result))
                            {
                                if (result.IndexOf("success", StringComparison.OrdinalIgnoreCase) >= 0 ||
                                    result.IndexOf("sucess", StringComparison.OrdinalIgnoreCase) >= 0)
                                {
                                    writetrace("TryDeleteDatastorePath: DeleteDatastoreFile_Task succeeded for '" + datastorePath + "'");
                                    return true;
                                }
                                else
                                {
                                    writetrace("TryDeleteDatastorePath: DeleteDatastoreFile_Task returned '" + result + "' / '" + retToken + "' for '" + datastorePath + "'");
                                }
                            }
                        }
                    }
                    catch (Exception exTask)
                    {
                        writetrace("TryDeleteDatastorePath: DeleteDatastoreFile_Task threw for '" + datastorePath + "': " + exTask.Message);
                    }

                    // Try DeleteDirectory
                    try
                    {
                        writetrace("TryDeleteDatastorePath: falling back to DeleteDirectory(fileManager, datacenter, '" + datastorePath + "')");
                        // DeleteDirectory is a synchronous call, so finishing without an exception
                        // is taken as success.
                        service.DeleteDirectory(fm, datacenterMor, datastorePath);
                        writetrace("TryDeleteDatastorePath: DeleteDirectory succeeded for '" + datastorePath + "'");
                        return true;
                    }
                    catch (Exception exDir)
                    {
                        writetrace("TryDeleteDatastorePath: DeleteDirectory fallback failed for '" + datastorePath + "': " + exDir.Message);
                    }
                }

                // Reached when no datacenter is known, or after both datacenter-based attempts
                // failed, so DeleteFile is the last resort in either case.
                if (fm != null)
                {
                    try
                    {
                        writetrace("TryDeleteDatastorePath: falling back to DeleteFile(fileManager, '" + datastorePath + "')");
                        service.DeleteFile(fm, datastorePath);
                        writetrace("TryDeleteDatastorePath: DeleteFile succeeded for '" + datastorePath + "'");
                        return true;
                    }
                    catch (Exception exFile)
                    {
                        writetrace("TryDeleteDatastorePath: DeleteFile fallback failed for '" + datastorePath + "': " + exFile.Message);
                    }
                }

                writetrace("TryDeleteDatastorePath: no delete method succeeded for '" + datastorePath + "'");
                return false;
            }
            catch (Exception ex)
            {
                writetrace(string.Format("TryDeleteDatastorePath: unexpected error for '{0}': {1}", datastorePath, ex));
                return false;
            }
        }

        // Destroys the VM
        public bool DestroyVm(ref VimService service, ref ServiceContent sic, ManagedObjectReference vmMor)
        {
            // Destroy_Task removes the VM from inventory and also deletes its files. Callers still
            // run their own cleanup for anything left over.
            writetrace("Entered DestroyVm");
            string methodResult = "";
            try
            {
                ManagedObjectReference taskMor = service.Destroy_Task(vmMor);
                string taskResult = WaitForTask(ref service, ref sic, taskMor, ref methodResult);

                // Unlike the substring test in TryDeleteDatastorePath, the task result must equal
                // "sucess" or "success" exactly, ignoring case. methodResult carries the detail
                // that WaitForTask filled in, which is traced on failure.
                if (!string.Equals(taskResult, "sucess", StringComparison.OrdinalIgnoreCase) && !string.Equals(taskResult, "success", StringComparison.OrdinalIgnoreCase))
                {
                    writetrace("Failed to destroy VM: " + methodResult);
                    return false;
                }

                writetrace("VM destroyed successfully.");
                return true;
            }
            catch (Exception ex)
            {
                writetrace("Exception during VM destroy: " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Looks a datastore up by name and returns the first datacenter that lists one of that
        /// name, compared without case. When the host running vmMor can be read, the datastore must
        /// also be in that host's datastore list. Returns null for a blank name, when no datacenter
        /// matches, or on error.
        /// </summary>
        private ManagedObjectReference FindDatacenterForDatastore(ref VimService service, ref ServiceContent sic, string datastoreName, ManagedObjectReference vmMor = null)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(datastoreName))
                    return null;

                ManagedObjectReference hostMor = null;
                
                // STEP 1: If we have VM MOR, find which host it's registered on
                if (vmMor != null)
                {
                    try
                    {
                        // The VM's runtime.host gives the host it is registered on. If the read
                        // fails, hostMor stays null and the search falls back to matching by name
                        // alone.
                        var hostProps = GetObjectProperties(ref service, ref sic, sic.propertyCollector, vmMor, new[] { "runtime.host" });
                        if (hostProps != null && hostProps.Length > 0 && hostProps[0].propSet != null && hostProps[0].propSet.Length > 0)
                        {
                            hostMor = hostProps[0].propSet[0].val as ManagedObjectReference;
                        }
                    }
                    catch
                    {
                        // ignore
                    }
                }

                // STEP 2: Get all datacenters
                var datacenters = GetDecendentMoRefs(ref service, ref sic, sic.rootFolder, "Datacenter");
                if (datacenters == null || datacenters.Count == 0)
                    return null;

                // STEP 3: For each datacenter, check if datastore is present AND accessible from the host
                foreach (object[] dcObj in datacenters)
                {
                    // Each entry from GetDecendentMoRefs is an object array with the datacenter
                    // reference at index 0. Entries that are null or hold fewer than two elements
                    // are skipped.
                    if (dcObj == null || dcObj.Length < 2) continue;
                    var dcMor = dcObj[0] as ManagedObjectReference;
                    if (dcMor == null) continue;

                    try
                    {
                        var dsProps = GetObjectProperties(ref service, ref sic, sic.propertyCollector, dcMor, new[] { "datastore" });
                        if (dsProps == null || dsProps.Length == 0)
                            continue;

                        foreach (var p in dsProps[0].propSet)
                        {
                            if (p.name != "datastore") continue;
                            
                            var hdsArray = p.val as ManagedObjectReference[];
                            if (hdsArray == null)
                                continue;

                            // For each datastore in this datacenter, get its name and check if it matches
                            foreach (var dsRef in hdsArray)
                            {
                                try
                                {
                                    // A separate summary request is made for every datastore of
                                    // every datacenter, so the number of round trips grows with
                                    // the total datastore count.
                                    var summaryProps = GetObjectProperties(ref service, ref sic, sic.propertyCollector, dsRef, new[] { "summary" });
                                    if (summaryProps == null || summaryProps.Length == 0)
                                        continue;

                                    var props = summaryProps[0].propSet;
                                    if (props == null || props.Length == 0)
                                        continue;

                                    var summary = props[0].val as DatastoreSummary;
                                    if (summary != null && string.Equals(summary.name, datastoreName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        // Found a datastore with matching name in this datacenter
                                        // Now verify if this datastore is accessible from the VM's host
                                        if (hostMor != null)
                                        {
                                            // Check if this datastore is accessible from this host
                                            var hostDsProps = GetObjectProperties(ref service, ref sic, sic.propertyCollector, hostMor, new[] { "datastore" });
                                            if (hostDsProps != null && hostDsProps.Length > 0)
                                            {
                                                var hostDsArray = hostDsProps[0].propSet;
                                                if (hostDsArray != null && hostDsArray.Length > 0)
                                                {
                                                    var accessibleDatastores = hostDsArray[0].val as ManagedObjectReference[];
                                                    // References are compared by their Value alone,
                                                    // ignoring their type field.
                                                    if (accessibleDatastores != null && accessibleDatastores.Any(hds => hds.Value == dsRef.Value))
                                                    {
                                                        // This datastore is accessible from the host where VM is registered
                                                        writetrace($"FindDatacenterForDatastore: Found datastore '{datastoreName}' in Datacenter {dcMor.Value} accessible from host {hostMor.Value}");
                                                        return dcMor;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // If we don't have host info, fall back to just checking if datastore exists in datacenter
                                            writetrace($"FindDatacenterForDatastore: Found datastore '{datastoreName}' in Datacenter {dcMor.Value}");
                                            return dcMor;
                                        }
                                    }
                                }
                                catch
                                {
                                    // Skip
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Skip this datacenter
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace("FindDatacenterForDatastore error: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Collects everything needed to delete a VM's files while the VM still exists. It gathers
        /// the .vmx path, the datastore name and folder parsed from it, every file-backed device
        /// path with its disk parent chain, and the VM's datastore, host and datacenter. Each
        /// section has its own catch, so one failed read leaves the rest filled. An empty info is
        /// returned for a null reference.
        /// </summary>
        private VmDeletionInfo GetVmDeletionInfo(ref VimService service, ref ServiceContent sic, ManagedObjectReference vmMor)
        {
            var info = new VmDeletionInfo();

            try
            {
                if (vmMor == null)
                    return info;

                // A config of another type throws InvalidCastException, which is caught below with
                // everything left empty. A null config gives an empty VmPathName and skips the
                // path parsing.
                var cfg = (VirtualMachineConfigInfo)GetDynamicProperty(ref service, ref sic, vmMor, "config");
                info.VmPathName = cfg?.files?.vmPathName ?? string.Empty;

                if (!string.IsNullOrEmpty(info.VmPathName))
                {
                    // Parses a datastore path of the form "[datastore] relative/path". "[ds1]
                    // vm1/vm1.vmx" gives DatastoreName "ds1", relativePath "vm1/vm1.vmx",
                    // lastSlash 3, folder "vm1" and FolderPath "[ds1] vm1". With no slash, as in
                    // "[ds1] vm1.vmx", lastSlash is -1 and the whole relative path becomes the
                    // folder.
                    int openBracket = info.VmPathName.IndexOf('[');
                    int closeBracket = info.VmPathName.IndexOf(']');

                    if (openBracket >= 0 && closeBracket > openBracket)
                    {
                        info.DatastoreName = info.VmPathName.Substring(openBracket + 1, closeBracket - openBracket - 1);
                        string relativePath = info.VmPathName.Substring(closeBracket + 1).Trim();
                        int lastSlash = relativePath.LastIndexOf('/');
                        string folder = lastSlash > 0 ? relativePath.Substring(0, lastSlash) : relativePath;

                        if (!string.IsNullOrWhiteSpace(folder))
                        {
                            info.FolderPath = $"[{info.DatastoreName}] {folder}";
                        }
                    }
                }

                // The .vmx path goes in first, ahead of the device files.
                if (!string.IsNullOrEmpty(info.VmPathName))
                    info.FilesToDelete.Add(info.VmPathName);

                try
                {
                    var hw = cfg?.hardware;
                    if (hw != null && hw.device != null)
                    {
                        foreach (var dev in hw.device)
                        {
                            try
                            {
                                var backing = dev.backing;
                                // Every file-backed device contributes its file, not only disks.
                                // Text after a (char)6 separator is cut off, as create_vm does
                                // when it compares disks.
                                if (backing is VirtualDeviceFileBackingInfo)
                                {
                                    var vdev = (VirtualDeviceFileBackingInfo)backing;
                                    var fileName = vdev.fileName;
                                    if (!string.IsNullOrWhiteSpace(fileName))
                                    {
                                        if (fileName.Contains('\u0006'))
                                            fileName = fileName.Split('\u0006')[0];
                                        info.FilesToDelete.Add(fileName);
                                    }

                                    // For flat version 2 disks, the parent backings are followed
                                    // to the root, so each ancestor disk file in the chain is also
                                    // queued for deletion.
                                    var diskBack = backing as VirtualDiskFlatVer2BackingInfo;
                                    var parent = diskBack?.parent;
                                    while (parent != null)
                                    {
                                        if (!string.IsNullOrWhiteSpace(parent.fileName))
                                            info.FilesToDelete.Add(parent.fileName);
                                        parent = parent.parent;
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                }
                catch { }

                try
                {
                    // getProperties returns the property values themselves, so index 0 holds the
                    // datastore reference array and not an ObjectContent.
                    var dsProps = getProperties(ref sic, ref service, vmMor, new[] { "datastore" });
                    if (dsProps != null && dsProps.Length > 0)
                    {
                        var dsArray = dsProps[0] as ManagedObjectReference[];
                        if (dsArray != null && dsArray.Length > 0)
                        {
                            foreach (var dsRef in dsArray)
                            {
                                try
                                {
                                    var dsInfoArr = GetObjectProperties(ref service, ref sic, sic.propertyCollector, dsRef, new[] { "summary" });
                                    if (dsInfoArr != null && dsInfoArr.Length > 0 && dsInfoArr[0].propSet != null && dsInfoArr[0].propSet.Length > 0)
                                    {
                                        var summary = dsInfoArr[0].propSet[0].val as DatastoreSummary;
                                        if (summary != null)
                                        {
                                            // A datastore whose name matches the one parsed from
                                            // the .vmx path wins and ends the search. Until then,
                                            // the first datastore with a readable summary is kept
                                            // as a fallback.
                                            if (!string.IsNullOrEmpty(info.DatastoreName) && string.Equals(summary.name, info.DatastoreName, StringComparison.OrdinalIgnoreCase))
                                            {
                                                info.DatastoreMor = dsRef;
                                                break;
                                            }
                                            if (info.DatastoreMor == null)
                                            {
                                                info.DatastoreMor = dsRef;
                                            }
                                        }
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                }
                catch { }

                try
                {
                    var hostProps = getProperties(ref sic, ref service, vmMor, new[] { "runtime.host" });
                    if (hostProps != null && hostProps.Length > 0)
                    {
                        info.HostMor = hostProps[0] as ManagedObjectReference;
                    }
                }
                catch { }

                // The lookup by reference is preferred because it matches an exact object. The
                // name lookup is used only when no datastore reference was found but a name was
                // parsed.
                if (info.DatastoreMor != null)
                {
                    info.DatacenterMor = FindDatacenterForDatastoreByRef(ref service, ref sic, info.DatastoreMor, info.HostMor);
                }
                else if (!string.IsNullOrEmpty(info.DatastoreName))
                {
                    info.DatacenterMor = FindDatacenterForDatastore(ref service, ref sic, info.DatastoreName, vmMor);
                }
            }
            catch (Exception ex)
            {
                writetrace("GetVmDeletionInfo: " + ex.ToString());
            }

            // Duplicates are removed ignoring case, keeping the first occurrence in order. The
            // .vmx path therefore stays first, and a disk shared by several chains appears once.
            info.FilesToDelete = info.FilesToDelete.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            return info;
        }

        /// <summary>
        /// Finds the datacenter whose datastore list contains the given reference, compared by
        /// Value. When hostMor is given, the host's datastore list must contain it too, and
        /// otherwise the search moves on. Returns null for a null reference, when nothing matches,
        /// or on error.
        /// </summary>
        private ManagedObjectReference FindDatacenterForDatastoreByRef(ref VimService service, ref ServiceContent sic, ManagedObjectReference datastoreMor, ManagedObjectReference hostMor = null)
        {
            try
            {
                if (datastoreMor == null)
                    return null;

                var datacenters = GetDecendentMoRefs(ref service, ref sic, sic.rootFolder, "Datacenter");
                if (datacenters == null || datacenters.Count == 0)
                    return null;

                foreach (object[] dcObj in datacenters)
                {
                    try
                    {
                        // A null entry throws here, and the per-datacenter catch skips it.
                        var dc = dcObj[0] as ManagedObjectReference;
                        if (dc == null) continue;

                        var dsProps = GetObjectProperties(ref service, ref sic, sic.propertyCollector, dc, new[] { "datastore" });
                        if (dsProps == null || dsProps.Length == 0) continue;

                        foreach (var p in dsProps[0].propSet)
                        {
                            if (p.name != "datastore") continue;
                            var hdsArray = p.val as ManagedObjectReference[];
                            if (hdsArray == null) continue;

                            foreach (var dsRef in hdsArray)
                            {
                                if (dsRef == null) continue;
                                if (dsRef.Value == datastoreMor.Value)
                                {
                                    if (hostMor != null)
                                    {
                                        try
                                        {
                                            var hostProps = getProperties(ref sic, ref service, hostMor, new[] { "datastore" });
                                            if (hostProps != null && hostProps.Length > 0)
                                            {
                                                var hostDsArray = hostProps[0] as ManagedObjectReference[];
                                                if (hostDsArray != null && hostDsArray.Any(h => h.Value == dsRef.Value))
                                                {
                                                    return dc;
                                                }
                                            }
                                        }
                                        catch { }
                                        // When the host does not list this datastore, or its
                                        // lookup threw, the search continues instead of returning
                                        // this datacenter.
                                        continue;
                                    }
                                    return dc;
                                }
                            }
                        }
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                writetrace("FindDatacenterForDatastoreByRef: " + ex.ToString());
            }

            return null;
        }

        /// <summary>
        /// Removes the VM's leftover datastore files using the prepared info. When no datacenter
        /// was stored, it is resolved first, by reference and then by name. A successful delete of
        /// the whole folder returns true at once. Otherwise each file is deleted and the folder is
        /// tried once more. Exceptions return false. With no folder path and no files, it returns
        /// true.
        /// </summary>
        private bool DeleteVmFilesAndFolder(ref VimService service, ref ServiceContent sic, VmDeletionInfo info)
        {
            if (info == null)
            {
                writetrace("DeleteVmFilesAndFolder: info is null");
                return false;
            }

            writetrace("Entered DeleteVmFilesAndFolder");
            bool overallSuccess = true;

            try
            {
                ManagedObjectReference dc = info.DatacenterMor;

                if (dc == null && info.DatastoreMor != null)
                {
                    dc = FindDatacenterForDatastoreByRef(ref service, ref sic, info.DatastoreMor, info.HostMor);
                }
                
                if (dc == null && !string.IsNullOrWhiteSpace(info.DatastoreName))
                {
                    dc = FindDatacenterForDatastore(ref service, ref sic, info.DatastoreName, info.HostMor);
                }

                if (!string.IsNullOrWhiteSpace(info.FolderPath))
                {
                    // Deleting the folder removes all its contents in one step, so success here
                    // makes the per-file pass unnecessary.
                    bool folderSuccess = TryDeleteDatastorePath(ref service, ref sic, info.FolderPath, dc);
                    if (folderSuccess)
                    {
                        writetrace("DeleteVmFilesAndFolder: folder '" + info.FolderPath + "' removed.");
                        return true;
                    }
                    else
                    {
                        writetrace("DeleteVmFilesAndFolder: folder delete failed for '" + info.FolderPath + "', will attempt per-file deletes.");
                    }
                }

                if (info.FilesToDelete != null && info.FilesToDelete.Count > 0)
                {
                    foreach (var path in info.FilesToDelete)
                    {
                        if (string.IsNullOrWhiteSpace(path))
                            continue;

                        // Paths are trimmed at the (char)6 separator again, because FilesToDelete
                        // may also come from callers other than GetVmDeletionInfo.
                        var toDelete = path;
                        if (toDelete.Contains('\u0006'))
                            toDelete = toDelete.Split('\u0006')[0];

                        // When dc is still null, TryDeleteDatastorePath can only use DeleteFile.
                        // One failed file is traced and marks the overall result false, but the
                        // loop goes on with the rest.
                        bool ok = TryDeleteDatastorePath(ref service, ref sic, toDelete, dc);
                        if (!ok)
                        {
                            overallSuccess = false;
                            writetrace("DeleteVmFilesAndFolder: failed to delete file '" + toDelete + "'");
                        }
                        else
                        {
                            writetrace("DeleteVmFilesAndFolder: deleted '" + toDelete + "'");
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(info.FolderPath))
                    {
                        // The folder is tried again after the per-file pass. If it succeeds, the
                        // result still reflects any file that failed; if it fails, the result is
                        // false.
                        bool folderSuccess = TryDeleteDatastorePath(ref service, ref sic, info.FolderPath, dc);
                        if (folderSuccess)
                        {
                            writetrace("DeleteVmFilesAndFolder: final folder delete succeeded for '" + info.FolderPath + "'");
                            return overallSuccess;
                        }
                        else
                        {
                            writetrace("DeleteVmFilesAndFolder: final folder delete still failed for '" + info.FolderPath + "'");
                            overallSuccess = false;
                        }
                    }
                }
                else
                {
                    writetrace("DeleteVmFilesAndFolder: no files collected to delete.");
                }
            }
            catch (Exception ex)
            {
                writetrace("DeleteVmFilesAndFolder: unexpected exception: " + ex.ToString());
                return false;
            }

            // false means at least one file, or the final folder, could not be removed. The VM
            // itself is already gone from inventory at this point.
            if (!overallSuccess)
            {
                writetrace("DeleteVmFilesAndFolder: some files/folders could not be removed.");
            }

            return overallSuccess;
        }
        #endregion
    }
}
