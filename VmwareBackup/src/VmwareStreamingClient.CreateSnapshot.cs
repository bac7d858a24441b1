/*
 * Connects to a vSphere SOAP endpoint, logs in and makes a quiesced snapshot of one virtual
 * machine. It then reads that snapshot's configuration to fill a VmDiskData. Each method resets
 * the VmDiskData and sets process-wide TLS and registry settings. It then connects, skips VMs
 * flagged by UnicodeVmdkCheck, turns on change tracking if it is off, creates the backup snapshot
 * and walks the snapshot's devices into a per-disk map keyed by vmdk path plus a string map of VM
 * settings. Both return a bool with the message in error. CreateSnapshot_oldMethod also records
 * controller, network and video details. CreateSnapshot keeps every device in a list and removes
 * the snapshot when a later step throws.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Vim25Api;
using System.Xml.XPath;
using System.Linq;

namespace VmwareBackup
{
    public partial class VmwareStreamingClient
    {
        ///<summary>
        ///Creates a snapshot of the VM and collects its disk and configuration details.
        ///</summary>
        public bool CreateSnapshot_oldMethod(string ipaddress, string username, string password, string port, string vmname, string vmRef, ref string error, ref VmDiskData vmDiskData)
        {
            // flag is the return value and becomes true only after every step down to the final
            // assignments completes. status turns false when the main snapshot task fails or
            // throws.
            bool flag = false; bool status = true; string cbtid = string.Empty;
            try
            {
                writetrace("Entered CreateSnapshot");
                // Every output field of vmDiskData is reset first, so a VmDiskData reused from an
                // earlier call never carries an old snapshot reference, session or disk map into
                // this run. Callers can tell the outcomes apart by isSnapshotCreated and
                // isSnapshotCreationFailed.
                vmDiskData.diskCbtInfo = new Dictionary<String, CbtDiskInfo>();
                vmDiskData.vmConfig = new Dictionary<string, string>();
                vmDiskData.vmVersion = string.Empty;
                vmDiskData._service = null;
                vmDiskData._sic = null;
                vmDiskData.objConfig = null;
                vmDiskData.isSnapshotCreated = false;
                vmDiskData.isSnapshotDeleted = false;
                vmDiskData.isCbtEnabled = false;
                vmDiskData.snapshotName = string.Empty;
                vmDiskData.snapshotreference = null;
                vmDiskData.entityreference = null;
                vmDiskData.isSnapshotCreationFailed = false;
                // The connection details are copied in before any network call, so they are
                // present even when the method returns false.
                vmDiskData.ipadress = ipaddress;
                vmDiskData.username = username;
                vmDiskData.password = password;
                vmDiskData.port = port;
                vmDiskData.vmname = vmname;
                // ServicePointManager settings are static and apply to every HTTP connection the
                // process makes, not only this client. The added lambda returns true for any
                // certificate, so the handshake with the SDK endpoint does not stop on certificate
                // errors. DefaultConnectionLimit 99 allows that many concurrent connections per
                // host.
                ServicePointManager.ServerCertificateValidationCallback = AcceptAllCertifications;
                System.Net.ServicePointManager.DefaultConnectionLimit = 99;
                ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) => true;
                // The protocol set is the union of TLS 1.0, 1.1 and 1.2, so the handshake can use
                // whichever of these the server offers.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                try
                {
                    // VerifySSLCertificates is set to 0 under the Virtual Disk Development Kit
                    // key. CreateSubKey opens the key if it exists or creates it. Writing under
                    // HKLM needs write access. Any exception, for example when that access is
                    // missing, is swallowed and the run continues.
                    RegistryKey hklm = Registry.LocalMachine;
                    RegistryKey regVixDiskLib = hklm.CreateSubKey(@"SOFTWARE\Wow6432Node\VMware, Inc.\VMware Virtual Disk Development Kit");
                    regVixDiskLib.SetValue("VerifySSLCertificates", 0);
                    regVixDiskLib.Close();
                }
                catch (Exception ex)
                {
                }
                // A reference whose type and value are both "ServiceInstance" is the fixed root
                // object of the vSphere API. RetrieveServiceContent on it returns the session
                // manager, property collector and about data that the rest of the method uses.
                ManagedObjectReference SIC = new ManagedObjectReference();
                writetrace("CreateSnapshot Connection started");
                SIC.type = "ServiceInstance";
                SIC.Value = "ServiceInstance";
                VimService service = new Vim25Api.VimService();
                // Timeout is in milliseconds. 60000000 ms is 60000 s, about 16.7 hours, so long
                // task waits are not cut off by the SOAP client.
                service.Timeout = 60000000;
                service.Url = "https://" + ipaddress.Trim() + ":" + port.Trim() + "/sdk";
                // The cookie container keeps the session cookie returned by Login, so later calls
                // on this VimService run inside the logged-in session.
                service.CookieContainer = new System.Net.CookieContainer();
                ServiceContent sic = service.RetrieveServiceContent(SIC);
                try
                {
                    // An exception from Login is discarded and execution goes on. Later calls that
                    // need a session then fail into one of the outer handlers.
                    service.Login(sic.sessionManager, username, password, null);
                }
                catch (Exception WSEx)
                {
                    WSEx.ToString();
                }
                writetrace("Connected");
                String vcthv = sic.about.version;
                // Example: version "6.7.0" has length 5, so Vmware.sTraceinfo becomes "6.7". A
                // version of three characters or fewer leaves sTraceinfo unchanged.
                if (vcthv.Length > 3)
                {
                    Vmware.sTraceinfo = vcthv.Substring(0, 3);
                }
                // The full version string is copied again into vmConfig under "HostVersion" at the
                // end.
                vmDiskData.vmVersion = vcthv;
                writetrace("Stared vmware CreateSnapshot operation version number " + vcthv);
                writetrace("Version of vmware/Vcenter + " + vcthv);
                try
                {
                    // The VM reference is built straight from vmRef with type VirtualMachine.
                    // Nothing looks it up first, so an unknown vmRef first fails at the config
                    // read below and ends in the catch for ex3.
                    ManagedObjectReference objConfig = new ManagedObjectReference();
                    objConfig.Value = vmRef;
                    objConfig.type = "VirtualMachine";
                    string cbtId = string.Empty; bool ssCreated = true;
                    // GetDynamicProperty reads the live VM's config property. This method uses its
                    // change-tracking flag, and the vmx path is only traced.
                    VirtualMachineConfigInfo vmconfigInfo = (VirtualMachineConfigInfo)GetDynamicProperty(ref service, ref sic, objConfig, "config");
                    string vmpathname = vmconfigInfo.files.vmPathName;
                    writetrace("vmpathname in vm_backup" + vmpathname);
                    ManagedObjectReference entityref = null;
                    ManagedObjectReference snapshotref = null;
                    // objConfig and moRef are stored before any check, so they are set even when
                    // the unicode check returns early.
                    vmDiskData.objConfig = objConfig;
                    vmDiskData.moRef = objConfig.Value;

                    //check if unicode is present in vmdk file of vm
                    if (UnicodeVmdkCheck(ref sic, ref service, objConfig))
                    {
                        writetrace("Vmdk file contains unicode characters for this VM ::" + vmname);
                        writetrace("Unable to continue the Backup operation since vmdk contains unicode characters :: " + vmname);
                        error = "Unicode characters present in vmdk file of VM : " + vmname + " :: skipping the backup";
                        return false;
                    }

                    // Tracking is switched on only when the live config reports it off. A VM that
                    // already has it goes straight to the backup snapshot.
                    if (vmconfigInfo.changeTrackingEnabled == false)
                    {
                        try
                        {
                            // changeTrackingEnabledSpecified must be true for the serialized spec
                            // to carry the boolean. Without it the reconfigure would send no
                            // change.
                            VirtualMachineConfigSpec configSpec = new VirtualMachineConfigSpec();
                            configSpec.changeTrackingEnabled = true;
                            configSpec.changeTrackingEnabledSpecified = true;
                            ManagedObjectReference taskMoref = service.ReconfigVM_Task(objConfig, configSpec);
                            // The task counts as done only when WaitForTask returns that word in
                            // any letter case. Any other result, with error filled by WaitForTask,
                            // takes the else branch.
                            if (WaitForTask(ref service, ref sic, taskMoref, ref error).ToLower().Equals("sucess"))
                            {
                                writetrace("Successfully Enabled CBT Technology");
                                vmconfigInfo = (VirtualMachineConfigInfo)GetDynamicProperty(ref service, ref sic, objConfig, "config");
                                try
                                {
                                    // A temporary snapshot named EnableCBT is created right after
                                    // the reconfigure and removed below; it is taken with memory
                                    // false and quiesce false. Only the backup snapshot made later
                                    // is kept.
                                    ManagedObjectReference cbtSnapShotTaskMor = service.CreateSnapshot_Task(objConfig, "EnableCBT", "EnableCBT", false, false);
                                    if (WaitForTask(ref service, ref sic, cbtSnapShotTaskMor, ref error).ToLower().Equals("sucess"))
                                    {
                                        writetrace("Create Snapshot success for CBT");
                                        // getProperties returns the task's requested property
                                        // values, and the foreach casts each to TaskInfo. The
                                        // snapshot reference comes from TaskInfo.result. A failed
                                        // cast is swallowed, and with several values the last
                                        // successful cast wins.
                                        ArrayList cbtPropertyList = new ArrayList(getProperties(ref sic, ref service, cbtSnapShotTaskMor, new string[] { "info" }));
                                        ManagedObjectReference snapMor = null;
                                        foreach (TaskInfo info in cbtPropertyList)
                                        {
                                            try
                                            {
                                                snapMor = (ManagedObjectReference)info.result;
                                            }
                                            catch (Exception ex1)
                                            {

                                            }
                                        }
                                        // If no reference could be read, the EnableCBT snapshot
                                        // stays on the VM and only a trace line records it. The
                                        // backup still continues.
                                        if (snapMor != null)
                                        {
                                            RemoveSnapshot(ref service, ref sic, snapMor);
                                        }
                                        else
                                        {
                                            writetrace("error occured while deleting enable cbt snaphot");
                                        }
                                    }
                                    else
                                    {
                                        writetrace("Create Snapshot failed for CBT");
                                        // A failed or throwing EnableCBT snapshot ends the whole
                                        // run with false. This includes a throw from
                                        // RemoveSnapshot, because it sits inside the same inner
                                        // try. A failed reconfigure, by contrast, only logs and
                                        // continues.
                                        error = "Create Snapshot failed for CBT";
                                        return false;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    writetrace("Snapshot creation failed for CBT " + ex.ToString());
                                    error = "Snapshot creation failed for CBT::" + ex.Message;
                                    return false;
                                }
                            }
                            else
                            {
                                // The run continues without tracking. isCbtEnabled later reads
                                // false from the snapshot's config.
                                writetrace("Failed to enable CBT Technology");
                            }
                        }
                        catch (Exception ex)
                        {
                            // Exceptions from ReconfigVM_Task, its wait or the config re-read are
                            // only logged, so the backup goes ahead without tracking.
                            writetrace("Failed to reconfigure CBT::" + ex.ToString());
                        }
                    }
                    string vmName = objConfig.Value;
                    // The name is "ID_" followed by the decimal tick count of the local clock, in
                    // 100-nanosecond units. The same text is the description and is stored in
                    // snapshotName on success.
                    string snapshotName = "ID_" + DateTime.Now.Ticks.ToString();
                    ManagedObjectReference taskmor1 = null;
                    try
                    {
                        // memory false leaves the VM's memory out of the snapshot. quiesce true
                        // asks the guest to quiesce its file systems before the disks are frozen.
                        taskmor1 = service.CreateSnapshot_Task(objConfig, snapshotName, snapshotName, false, true);
                        if (WaitForTask(ref service, ref sic, taskmor1, ref error).ToLower().Equals("sucess"))
                        {
                            writetrace("Successful creation of Snapshot ");
                        }
                        else
                        {
                            writetrace("Unable to continue the Backup operation due to snapshot creation failure:: " + error);
                            // error first holds WaitForTask's message, which is traced. It is then
                            // replaced by a general message for the caller.
                            error = "Unable to create the snapshot, Please check the configuration settings of vmware ";
                            status = false;
                        }
                        // The task-failure path is the only one that sets
                        // isSnapshotCreationFailed. It returns before any task info is read.
                        if (!status || taskmor1 == null)
                        {
                            flag = false;
                            vmDiskData.isSnapshotCreated = false;
                            vmDiskData.isSnapshotCreationFailed = true;
                            return false;
                        }
                        // TaskInfo.entity is the VM the task ran on and TaskInfo.result is the new
                        // snapshot's reference. A failed cast is swallowed, and the last value
                        // read wins.
                        ArrayList entities = new ArrayList(getProperties(ref sic, ref service, taskmor1, new string[] { "info" }));
                        foreach (TaskInfo info1 in entities)
                        {
                            try
                            {
                                entityref = info1.entity;
                                snapshotref = (ManagedObjectReference)info1.result;
                            }
                            catch (Exception ex4)
                            {

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        writetrace("Snapshot creation failed:: " + ex.ToString());
                        writetrace("Unable to continue the Backup operation:: ");
                        status = false;
                        flag = false;
                        // The exception text is searched, ignoring case, for "current license" to
                        // choose a licensing message. Any other exception gets the configuration
                        // message. Both leave isSnapshotCreationFailed false.
                        if (ex.ToString().ToLower().Contains("current license"))
                        {
                            error = "Snapshot creation failed, Please check the license of vmware for creation of snapshot";
                        }
                        else
                        {
                            error = "Snapshot creation failed, Please check configuration settings of vmware";
                        }
                    }
                    // This check covers the catch path above, where status was set false. The
                    // task-failure path already returned inside the try.
                    if (!status || taskmor1 == null)
                    {
                        return false;
                    }
                    //Walk the tree of disks for the snapshot
                    VirtualMachineConfigInfo vmconfigSnap = (VirtualMachineConfigInfo)GetDynamicProperty(ref service, ref sic, snapshotref, "config");
                    var taskProperty = getProperties(ref sic, ref service, taskmor1, new string[] { "info" });
                    // The loop guard also tests a for null. A config with no device array gives an
                    // empty disk map and goes on to the VM settings.
                    VirtualDevice[] a = vmconfigSnap.hardware.device;
                    for (int i = 0; a != null && i < a.Length; i++)
                    {
                        try
                        {
                            try
                            {
                                // Only the device labelled "SCSI controller 0", in any case, is
                                // recorded, as its summary and label. A duplicate key from
                                // Dictionary.Add is caught here and only traced.
                                if (a[i].deviceInfo.label.ToLower().Equals("scsi controller 0"))
                                {
                                    string _type = a[i].deviceInfo.summary;
                                    writetrace("scsicontroller value " + _type);
                                    vmDiskData.vmConfig.Add("scsicontroller", _type);
                                    vmDiskData.vmConfig.Add("scsicontroller_label", a[i].deviceInfo.label);
                                }
                            }
                            catch (Exception ex)
                            {
                                writetrace("scsicontroller Error" + ex.ToString());
                            }
                            String label = a[i].deviceInfo.label;
                            // Contains is used, not equality, so a label such as "Network adapter
                            // 10" also matches. Add then throws for the repeated "network_adapter"
                            // key, and the outer catch drops that device because it is not a
                            // VirtualDisk. The value stored is the device's .NET type name.
                            if (label.ToLower().Contains("network adapter 1"))
                            {
                                string mactype = a[i].GetType().Name.ToString();
                                writetrace("network adapter 1 " + mactype);
                                vmDiskData.vmConfig.Add("network_adapter", mactype);
                            }
                            if (label.ToLower().Contains("network adapter 2"))
                            {
                                string mactype = a[i].GetType().Name.ToString();
                                writetrace("network adapter 2 " + mactype);
                                vmDiskData.vmConfig.Add("network_adapter1", mactype);
                            }
                            // A device whose label contains "video card" is cast to
                            // VirtualMachineVideoCard. A failed cast falls to the outer catch and
                            // is dropped. Booleans are stored as "True" or "False", and a null
                            // use3dRenderer is kept as a null value, which the dictionary allows.
                            if (a[i].deviceInfo.label.ToLower().Contains("video card"))
                            {
                                string _type = a[i].GetType().Name;
                                VirtualMachineVideoCard videocard = (VirtualMachineVideoCard)a[i];
                                int n_displays = videocard.numDisplays;
                                long videoramsize = videocard.videoRamSizeInKB;
                                long graphicsmemory = videocard.graphicsMemorySizeInKB;
                                bool videoramsizespecified = videocard.videoRamSizeInKBSpecified;
                                bool enable3dsupport = videocard.enable3DSupport;
                                string video3drender = videocard.use3dRenderer;
                                bool graphicsmemoryspecified = videocard.graphicsMemorySizeInKBSpecified;
                                vmDiskData.vmConfig.Add("VideonumDisplays", n_displays.ToString());
                                vmDiskData.vmConfig.Add("videoramsize", videoramsize.ToString());
                                vmDiskData.vmConfig.Add("videographicsmemory", graphicsmemory.ToString());
                                vmDiskData.vmConfig.Add("videoramsizespecified", videoramsizespecified.ToString());
                                vmDiskData.vmConfig.Add("graphicsMemorySizeInKBSpecified", graphicsmemoryspecified.ToString());
                                vmDiskData.vmConfig.Add("video3drender", video3drender);
                                vmDiskData.vmConfig.Add("enable3DSupport", enable3dsupport.ToString());
                            }
                            // Devices without a backing skip disk handling. For any other backing,
                            // the cast below throws InvalidCastException when the backing is not
                            // file-based. The outer catch swallows that for non-disk devices and
                            // rethrows it for a VirtualDisk.
                            VirtualDeviceBackingInfo vdbi = a[i].backing;
                            if (!(vdbi == null))
                            {
                                string fn = ((VirtualDeviceFileBackingInfo)vdbi).fileName;
                                // Only backing files ending in ".vmdk", in any letter case, enter
                                // the disk map. A CD-ROM backed by an ISO file, for example, has a
                                // file backing but is skipped here.
                                if (fn.ToLower().EndsWith(".vmdk"))
                                {
                                    // A device that has a .vmdk backing but is not a VirtualDisk
                                    // is still added, with size 0 and a trace line.
                                    VirtualDisk vd = a[i] as VirtualDisk;
                                    long size = 0;
                                    if (vd != null)
                                    {
                                        size = vd.capacityInBytes;
                                    }
                                    else
                                    {
                                        writetrace("Vim25Api.VirtualDisk vd is null, please check");
                                    }
                                    VirtualDeviceFileBackingInfo vdfbi = (VirtualDeviceFileBackingInfo)vdbi;
                                    // Only flat version 2 backings supply changeId here. Other
                                    // backing types give a null key, which is stored as an empty
                                    // cbtId.
                                    VirtualDiskFlatVer2BackingInfo vdfv2bi = vdbi as VirtualDiskFlatVer2BackingInfo;

                                    // The VM's datastore property is read again for each disk.
                                    // Element 0 holds the first requested property value, the
                                    // array of datastore references.
                                    var objConfigPropertyList = getProperties(ref sic, ref service, objConfig, new[] { "datastore" });
                                    string _dtstoreName = "";
                                    // Datastores other than the disk's are skipped, and the
                                    // summary name of the match is fetched. Example: with a VM on
                                    // datastore-11 and datastore-12 and the disk on datastore-12,
                                    // only datastore-12 is queried. A backing with no datastore
                                    // reference queries every datastore and keeps the last name,
                                    // and no match leaves an empty string.
                                    foreach (ManagedObjectReference objDatastoreName in ((ManagedObjectReference[])objConfigPropertyList[0]))
                                    {
                                        if (vdfbi.datastore != null && objDatastoreName.Value != vdfbi.datastore.Value)
                                        {
                                            continue;
                                        }
                                        _dtstoreName = ((DatastoreSummary)(GetObjectProperties(ref service, ref sic, sic.propertyCollector, objDatastoreName, new[] { "summary" })[0].propSet[0].val)).name;
                                    }
                                    string dataStore = _dtstoreName;
                                    cbtId = vdfv2bi != null ? vdfv2bi.changeId : null;
                                    writetrace("change id " + cbtId);
                                    string key = vdfv2bi != null ? vdfv2bi.changeId : null;

                                    if (vdfv2bi != null)
                                    {
                                        // For flat version 2 backings the path is read from that
                                        // backing. The backing is the same object as vdfbi, so the
                                        // map key remains the backing's file name.
                                        fn = vdfv2bi.fileName;
                                    }
                                    string fname = string.Empty;
                                    // Example: "[ds1] vm/vm.vmdk" gives fname "vm.vmdk". A path
                                    // with no '/', or with '/' at index 0, leaves fname empty.
                                    // fname only reaches trace output.
                                    int index = fn.LastIndexOf('/');
                                    if (index > 0)
                                    {
                                        fname = fn.Substring(index + 1);
                                    }
                                    string _disktype = a[i].deviceInfo.summary;

                                    writetrace("fn= " + fn + "size" + _disktype);
                                    string vmdkName = fname;
                                    string valueview = key;
                                    writetrace("fn= " + vmdkName + "size" + _disktype);
                                    CbtDiskInfo diskInfo = new CbtDiskInfo();
                                    // DeviceKey is the device's key within the VM config. size is
                                    // the capacity in bytes, or 0 from above.
                                    diskInfo.DeviceKey = a[i].key; diskInfo.size = size;
                                    diskInfo.dataStore = dataStore;
                                    if (key != null)
                                    {
                                        writetrace("change id fn " + fn + "####" + key);
                                        diskInfo.cbtId = key;
                                    }
                                    else
                                    {
                                        diskInfo.cbtId = string.Empty;
                                    }
                                    // The disk map is keyed by the full datastore path. A second
                                    // disk with the same path makes Add throw, which for a
                                    // VirtualDisk is rethrown and ends the run in the catch for
                                    // ex3.
                                    vmDiskData.diskCbtInfo.Add(fn, diskInfo);
                                }
                            }
                        }
                        catch
                        {
                            if (a[i] is VirtualDisk)
                            {
                                throw;
                            }
                        }
                    }
                    // The VM-level settings come from the snapshot's config. Each key here is
                    // added once per run into the fresh dictionary. If bootOptions or flags were
                    // null, the member access would throw into the catch for ex3.
                    bool changeTrackingEnabled = vmconfigSnap.changeTrackingEnabled;
                    vmDiskData.vmConfig.Add("changeTrackingEnabled", changeTrackingEnabled.ToString());
                    vmDiskData.vmConfig.Add("ipaddress", ipaddress);
                    vmDiskData.vmConfig.Add("firmware", vmconfigSnap.firmware);
                    int memory = vmconfigSnap.hardware.memoryMB;
                    vmDiskData.vmConfig.Add("memoryMB", memory.ToString());
                    int numcpu = vmconfigSnap.hardware.numCPU;
                    vmDiskData.vmConfig.Add("numcpu", numcpu.ToString());
                    vmDiskData.vmConfig.Add("uuid", vmconfigSnap.uuid);
                    vmDiskData.vmConfig.Add("config_version", vmconfigSnap.version);
                    // DateTime.ToString() formats the modified time in the current culture, so the
                    // stored text depends on the machine's regional settings.
                    vmDiskData.vmConfig.Add("Date", vmconfigSnap.modified.ToString());
                    vmDiskData.vmConfig.Add("locationId", vmconfigSnap.locationId);
                    vmDiskData.vmConfig.Add("flags", vmconfigSnap.flags.ToString());
                    vmDiskData.vmConfig.Add("alternateGuestName", vmconfigSnap.alternateGuestName);
                    vmDiskData.vmConfig.Add("efiSecureBootEnabled", vmconfigSnap.bootOptions.efiSecureBootEnabled.ToString());
                    vmDiskData.vmConfig.Add("networkBootProtocol", vmconfigSnap.bootOptions.networkBootProtocol);
                    vmDiskData.vmConfig.Add("guestId", vmconfigSnap.guestId);
                    vmDiskData.vmConfig.Add("guestFullName", vmconfigSnap.guestFullName);
                    vmDiskData.vmConfig.Add("HostVersion", vmDiskData.vmVersion);

                    // isCbtEnabled mirrors the snapshot's config. It is false when the reconfigure
                    // above failed, and true when tracking was already on or was just enabled.
                    vmDiskData.isCbtEnabled = changeTrackingEnabled;
                    // This is the only place flag becomes true. The connected VimService and
                    // ServiceContent are kept in vmDiskData together with the snapshot and entity
                    // references, and isSnapshotCreated is set last.
                    flag = true;
                    vmDiskData.snapshotName = snapshotName;
                    vmDiskData.entityreference = entityref;
                    vmDiskData.snapshotreference = snapshotref;
                    vmDiskData._service = service; vmDiskData._sic = sic;
                    vmDiskData.isSnapshotCreated = true;
                    vmDiskData.vmname = vmname;
                }
                catch (Exception ex3)
                {
                    // Any exception after connecting ends here: the config read, snapshot task
                    // info, the disk walk or the settings map. error receives the full exception
                    // text.
                    error = ex3.ToString();
                    writetrace("Error in CreateSnapshot::inside virtaul machine:: " + ex3.ToString());
                    flag = false;
                }
            }
            catch (Exception ex)
            {
                // This handler covers connection setup, such as RetrieveServiceContent and reading
                // sic.about, and anything else thrown before the inner try.
                flag = false;
                error = ex.ToString();
                writetrace("Error in CreateSnapshot:: " + ex.ToString());
            }
            // Both the success and failure paths that leave the try blocks reach this trace. Early
            // returns inside the try skip it.
            writetrace("Completed vmware CreateSnapshot operation");
            return flag;
        }




        ///<summary>
        ///Creates a snapshot of the VM and collects its devices, disk and configuration details.
        ///</summary>
        public bool CreateSnapshot(string ipaddress, string username, string password, string port, string vmname, string vmRef, ref string error, ref VmDiskData vmDiskData)
        {
            // flag becomes true only after the whole sequence completes. status turns false when
            // the backup snapshot task fails or throws.
            bool flag = false; bool status = true; string cbtid = string.Empty;
            try
            {
                writetrace("Entered CreateSnapshot");
                // The output fields are reset as in CreateSnapshot_oldMethod. A null
                // snapshotreference here is also what the cleanup in the catch for ex3 relies on.
                vmDiskData.diskCbtInfo = new Dictionary<String, CbtDiskInfo>();
                vmDiskData.vmConfig = new Dictionary<string, string>();
                vmDiskData.vmVersion = string.Empty;
                vmDiskData._service = null;
                vmDiskData._sic = null;
                vmDiskData.objConfig = null;
                vmDiskData.isSnapshotCreated = false;
                vmDiskData.isSnapshotDeleted = false;
                vmDiskData.isCbtEnabled = false;
                vmDiskData.snapshotName = string.Empty;
                vmDiskData.snapshotreference = null;
                vmDiskData.entityreference = null;
                vmDiskData.isSnapshotCreationFailed = false;
                vmDiskData.ipadress = ipaddress;
                vmDiskData.username = username;
                vmDiskData.password = password;
                vmDiskData.port = port;
                vmDiskData.vmname = vmname;
                // The device list is recreated empty. It later receives every device of the
                // snapshot's config, in config order.
                vmDiskData.virtaulDevices = new List<VirtualDevice>();
                // These ServicePointManager settings are process-wide. The added lambda returns
                // true for any certificate. TLS 1.0, 1.1 and 1.2 are all allowed, and
                // DefaultConnectionLimit allows 99 connections per host.
                ServicePointManager.ServerCertificateValidationCallback = AcceptAllCertifications;
                System.Net.ServicePointManager.DefaultConnectionLimit = 99;
                ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) => true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                try
                {
                    // VerifySSLCertificates is set to 0 under the Virtual Disk Development Kit
                    // key, creating the key if needed. Any exception, such as missing write access
                    // to HKLM, is swallowed.
                    RegistryKey hklm = Registry.LocalMachine;
                    RegistryKey regVixDiskLib = hklm.CreateSubKey(@"SOFTWARE\Wow6432Node\VMware, Inc.\VMware Virtual Disk Development Kit");
                    regVixDiskLib.SetValue("VerifySSLCertificates", 0);
                    regVixDiskLib.Close();
                }
                catch (Exception ex)
                {
                }
                // The fixed root object of the vSphere API. Its service content provides the
                // session manager, property collector and about data used below.
                ManagedObjectReference SIC = new ManagedObjectReference();
                writetrace("CreateSnapshot Connection started");
                SIC.type = "ServiceInstance";
                SIC.Value = "ServiceInstance";
                VimService service = new Vim25Api.VimService();
                // 60000000 ms is about 16.7 hours, so long task waits are not cut off by the SOAP
                // client. The cookie container keeps the login session for later calls.
                service.Timeout = 60000000;
                service.Url = "https://" + ipaddress.Trim() + ":" + port.Trim() + "/sdk";
                service.CookieContainer = new System.Net.CookieContainer();
                ServiceContent sic = service.RetrieveServiceContent(SIC);
                try
                {
                    // A Login exception is discarded. Later calls that need a session then fail
                    // into one of the outer handlers.
                    service.Login(sic.sessionManager, username, password, null);
                }
                catch (Exception WSEx)
                {
                    WSEx.ToString();
                }
                writetrace("Connected");
                String vcthv = sic.about.version;
                // Example: "7.0.3" sets Vmware.sTraceinfo to "7.0". Three or fewer characters
                // leave it unchanged.
                if (vcthv.Length > 3)
                {
                    Vmware.sTraceinfo = vcthv.Substring(0, 3);
                }
                vmDiskData.vmVersion = vcthv;
                writetrace("Stared vmware CreateSnapshot operation version number " + vcthv);
                writetrace("Version of vmware/Vcenter + " + vcthv);
                try
                {
                    // The reference is built from vmRef without a lookup. An unknown vmRef fails
                    // at the config read and ends in the catch for ex3 with nothing to remove.
                    ManagedObjectReference objConfig = new ManagedObjectReference();
                    objConfig.Value = vmRef;
                    objConfig.type = "VirtualMachine";
                    string cbtId = string.Empty; bool ssCreated = true;
                    VirtualMachineConfigInfo vmconfigInfo = (VirtualMachineConfigInfo)GetDynamicProperty(ref service, ref sic, objConfig, "config");
                    string vmpathname = vmconfigInfo.files.vmPathName;
                    writetrace("vmpathname in vm_backup" + vmpathname);
                    ManagedObjectReference entityref = null;
                    ManagedObjectReference snapshotref = null;
                    vmDiskData.objConfig = objConfig;
                    vmDiskData.moRef = objConfig.Value;

                    //check if unicode is present in vmdk file of vm
                    if (UnicodeVmdkCheck(ref sic, ref service, objConfig))
                    {
                        writetrace("Vmdk file contains unicode characters for this VM ::" + vmname);
                        writetrace("Unable to continue the Backup operation since vmdk contains unicode characters :: " + vmname);
                        error = "Unicode characters present in vmdk file of VM : " + vmname + " :: skipping the backup";
                        return false;
                    }

                    // If tracking is off, it is switched on and a temporary EnableCBT snapshot is
                    // created and removed. A failed reconfigure only logs, while a failed
                    // EnableCBT snapshot ends the run.
                    if (vmconfigInfo.changeTrackingEnabled == false)
                    {
                        try
                        {
                            VirtualMachineConfigSpec configSpec = new VirtualMachineConfigSpec();
                            configSpec.changeTrackingEnabled = true;
                            // Without the Specified flag the serialized spec would not carry
                            // changeTrackingEnabled.
                            configSpec.changeTrackingEnabledSpecified = true;
                            ManagedObjectReference taskMoref = service.ReconfigVM_Task(objConfig, configSpec);
                            if (WaitForTask(ref service, ref sic, taskMoref, ref error).ToLower().Equals("sucess"))
                            {
                                writetrace("Successfully Enabled CBT Technology");
                                vmconfigInfo = (VirtualMachineConfigInfo)GetDynamicProperty(ref service, ref sic, objConfig, "config");
                                try
                                {
                                    // The EnableCBT snapshot is taken with memory false and
                                    // quiesce false. It is removed below only if its reference can
                                    // be read from the task info.
                                    ManagedObjectReference cbtSnapShotTaskMor = service.CreateSnapshot_Task(objConfig, "EnableCBT", "EnableCBT", false, false);
                                    if (WaitForTask(ref service, ref sic, cbtSnapShotTaskMor, ref error).ToLower().Equals("sucess"))
                                    {
                                        writetrace("Create Snapshot success for CBT");
                                        // Each returned property value is cast to TaskInfo. Failed
                                        // result casts are swallowed, and the last successful one
                                        // wins.
                                        ArrayList cbtPropertyList = new ArrayList(getProperties(ref sic, ref service, cbtSnapShotTaskMor, new string[] { "info" }));
                                        ManagedObjectReference snapMor = null;
                                        foreach (TaskInfo info in cbtPropertyList)
                                        {
                                            try
                                            {
                                                snapMor = (ManagedObjectReference)info.result;
                                            }
                                            catch (Exception ex1)
                                            {

                                            }
                                        }
                                        if (snapMor != null)
                                        {
                                            RemoveSnapshot(ref service, ref sic, snapMor);
                                        }
                                        else
                                        {
                                            writetrace("error occured while deleting enable cbt snaphot");
                                        }
                                    }
                                    else
                                    {
                                        // Any failure or exception in the EnableCBT steps,
                                        // including RemoveSnapshot, returns false here or in the
                                        // handler below.
                                        writetrace("Create Snapshot failed for CBT");
                                        error = "Create Snapshot failed for CBT";
                                        return false;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    writetrace("Snapshot creation failed for CBT " + ex.ToString());
                                    error = "Snapshot creation failed for CBT::" + ex.Message;
                                    return false;
                                }
                            }
                            else
                            {
                                writetrace("Failed to enable CBT Technology");
                            }
                        }
                        catch (Exception ex)
                        {
                            // Only exceptions from the reconfigure, its wait or the config re-read
                            // reach here. They are logged and the backup proceeds without
                            // tracking.
                            writetrace("Failed to reconfigure CBT::" + ex.ToString());
                        }
                    }
                    string vmName = objConfig.Value;
                    // The name is "ID_" followed by the local clock's tick count in 100-nanosecond
                    // units. It is used as name and description and is saved in snapshotName on
                    // success.
                    string snapshotName = "ID_" + DateTime.Now.Ticks.ToString();
                    ManagedObjectReference taskmor1 = null;
                    try
                    {
                        // The backup snapshot leaves out memory (false) and asks the guest to
                        // quiesce (true).
                        taskmor1 = service.CreateSnapshot_Task(objConfig, snapshotName, snapshotName, false, true);
                        if (WaitForTask(ref service, ref sic, taskmor1, ref error).ToLower().Equals("sucess"))
                        {
                            writetrace("Successful creation of Snapshot ");
                        }
                        else
                        {
                            writetrace("Unable to continue the Backup operation due to snapshot creation failure:: " + error);
                            error = "Unable to create the snapshot, Please check the configuration settings of vmware ";
                            status = false;
                        }
                        // Only the task-failure path marks isSnapshotCreationFailed. The exception
                        // path below leaves it false.
                        if (!status || taskmor1 == null)
                        {
                            flag = false;
                            vmDiskData.isSnapshotCreated = false;
                            vmDiskData.isSnapshotCreationFailed = true;
                            return false;
                        }
                        // TaskInfo.entity gives the VM reference and TaskInfo.result the new
                        // snapshot's reference. Cast failures are swallowed.
                        ArrayList entities = new ArrayList(getProperties(ref sic, ref service, taskmor1, new string[] { "info" }));
                        foreach (TaskInfo info1 in entities)
                        {
                            try
                            {
                                entityref = info1.entity;
                                snapshotref = (ManagedObjectReference)info1.result;
                            }
                            catch (Exception ex4)
                            {

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        writetrace("Snapshot creation failed:: " + ex.ToString());
                        writetrace("Unable to continue the Backup operation:: ");
                        status = false;
                        flag = false;
                        // Exception text containing "current license", in any case, selects the
                        // licensing message. Any other text gets the configuration message.
                        if (ex.ToString().ToLower().Contains("current license"))
                        {
                            error = "Snapshot creation failed, Please check the license of vmware for creation of snapshot";
                        }
                        else
                        {
                            error = "Snapshot creation failed, Please check configuration settings of vmware";
                        }
                    }
                    // This check catches the exception path, where status was set false in the
                    // handler above.
                    if (!status || taskmor1 == null)
                    {
                        return false;
                    }
                    // The reference is stored as soon as the snapshot exists, before the disk
                    // walk. The catch for ex3 can then find and remove it if a later step throws.
                    vmDiskData.snapshotreference = snapshotref;
                    //Walk the tree of disks for the snapshot
                    VirtualMachineConfigInfo vmconfigSnap = (VirtualMachineConfigInfo)GetDynamicProperty(ref service, ref sic, snapshotref, "config");
                    var taskProperty = getProperties(ref sic, ref service, taskmor1, new string[] { "info" });
                    VirtualDevice[] a = vmconfigSnap.hardware.device;
                    for (int i = 0; a != null && i < a.Length; i++)
                    {
                        // Every device goes into virtaulDevices before the disk test. The list
                        // therefore also holds controllers, adapters and other devices that never
                        // enter the disk map.
                        vmDiskData.virtaulDevices.Add(a[i]);
                        //Checking whether current device is disk
                        if (a[i].GetType() == typeof(VirtualDisk))
                        {
                            VirtualDeviceBackingInfo vdbi = a[i].backing;
                            if (!(vdbi == null))
                            {
                                // The cast throws InvalidCastException for a backing that is not
                                // file-based. Here nothing catches it per device, so the run ends
                                // in the catch for ex3 and the snapshot is removed.
                                string fn = ((VirtualDeviceFileBackingInfo)vdbi).fileName;
                                if (fn.ToLower().EndsWith(".vmdk"))
                                {
                                    VirtualDisk vd = a[i] as VirtualDisk;
                                    long size = 0;
                                    if (vd != null)
                                    {
                                        size = vd.capacityInBytes;
                                    }
                                    else
                                    {
                                        writetrace("Vim25Api.VirtualDisk vd is null, please check");
                                    }
                                    VirtualDeviceFileBackingInfo vdfbi = (VirtualDeviceFileBackingInfo)vdbi;
                                    // Only flat version 2 backings supply changeId. Other backings
                                    // give a null key and an empty cbtId.
                                    VirtualDiskFlatVer2BackingInfo vdfv2bi = vdbi as VirtualDiskFlatVer2BackingInfo;

                                    // The VM's datastores are read again for each disk. Element 0
                                    // is the array of datastore references.
                                    var objConfigPropertyList = getProperties(ref sic, ref service, objConfig, new[] { "datastore" });
                                    string _dtstoreName = "";
                                    // Only the datastore matching the disk backing is queried for
                                    // its summary name. A backing without a datastore reference
                                    // visits every datastore and keeps the last name, and no match
                                    // leaves an empty string.
                                    foreach (ManagedObjectReference objDatastoreName in ((ManagedObjectReference[])objConfigPropertyList[0]))
                                    {
                                        if (vdfbi.datastore != null && objDatastoreName.Value != vdfbi.datastore.Value)
                                        {
                                            continue;
                                        }
                                        _dtstoreName = ((DatastoreSummary)(GetObjectProperties(ref service, ref sic, sic.propertyCollector, objDatastoreName, new[] { "summary" })[0].propSet[0].val)).name;
                                    }
                                    string dataStore = _dtstoreName;
                                    cbtId = vdfv2bi != null ? vdfv2bi.changeId : null;
                                    writetrace("change id " + cbtId);
                                    string key = vdfv2bi != null ? vdfv2bi.changeId : null;

                                    if (vdfv2bi != null)
                                    {
                                        // For flat version 2 backings the map key is taken from
                                        // that backing's file name.
                                        fn = vdfv2bi.fileName;
                                    }
                                    string fname = string.Empty;
                                    // Example: "[ds1] vm/vm.vmdk" gives fname "vm.vmdk", which is
                                    // only traced. Without a '/' past index 0, fname stays empty.
                                    int index = fn.LastIndexOf('/');
                                    if (index > 0)
                                    {
                                        fname = fn.Substring(index + 1);
                                    }
                                    string _disktype = a[i].deviceInfo.summary;

                                    writetrace("fn= " + fn + "size" + _disktype);
                                    string vmdkName = fname;
                                    string valueview = key;
                                    writetrace("fn= " + vmdkName + "size" + _disktype);
                                    CbtDiskInfo diskInfo = new CbtDiskInfo();
                                    // DeviceKey is the device's key within the VM config. size is
                                    // the disk capacity in bytes.
                                    diskInfo.DeviceKey = a[i].key; diskInfo.size = size;
                                    diskInfo.dataStore = dataStore;
                                    if (key != null)
                                    {
                                        writetrace("change id fn " + fn + "####" + key);
                                        diskInfo.cbtId = key;
                                    }
                                    else
                                    {
                                        diskInfo.cbtId = string.Empty;
                                    }
                                    // The map is keyed by full datastore path. A duplicate path
                                    // makes Add throw, which ends the run in the catch for ex3 and
                                    // removes the snapshot.
                                    vmDiskData.diskCbtInfo.Add(fn, diskInfo);
                                }
                            }
                        }
                    }
                    // The VM-level settings come from the snapshot's config and are added once per
                    // run into the fresh dictionary. Date is formatted in the current culture.
                    bool changeTrackingEnabled = vmconfigSnap.changeTrackingEnabled;
                    vmDiskData.vmConfig.Add("changeTrackingEnabled", changeTrackingEnabled.ToString());
                    vmDiskData.vmConfig.Add("ipaddress", ipaddress);
                    vmDiskData.vmConfig.Add("firmware", vmconfigSnap.firmware);
                    int memory = vmconfigSnap.hardware.memoryMB;
                    vmDiskData.vmConfig.Add("memoryMB", memory.ToString());
                    int numcpu = vmconfigSnap.hardware.numCPU;
                    vmDiskData.vmConfig.Add("numcpu", numcpu.ToString());
                    vmDiskData.vmConfig.Add("uuid", vmconfigSnap.uuid);
                    vmDiskData.vmConfig.Add("config_version", vmconfigSnap.version);
                    vmDiskData.vmConfig.Add("Date", vmconfigSnap.modified.ToString());
                    vmDiskData.vmConfig.Add("locationId", vmconfigSnap.locationId);
                    vmDiskData.vmConfig.Add("flags", vmconfigSnap.flags.ToString());
                    vmDiskData.vmConfig.Add("alternateGuestName", vmconfigSnap.alternateGuestName);
                    vmDiskData.vmConfig.Add("efiSecureBootEnabled", vmconfigSnap.bootOptions.efiSecureBootEnabled.ToString());
                    vmDiskData.vmConfig.Add("networkBootProtocol", vmconfigSnap.bootOptions.networkBootProtocol);
                    vmDiskData.vmConfig.Add("guestId", vmconfigSnap.guestId);
                    vmDiskData.vmConfig.Add("guestFullName", vmconfigSnap.guestFullName);
                    vmDiskData.vmConfig.Add("HostVersion", vmDiskData.vmVersion);

                    // isCbtEnabled mirrors the snapshot's config, so it stays false when enabling
                    // tracking failed above.
                    vmDiskData.isCbtEnabled = changeTrackingEnabled;
                    // This is the only place flag becomes true. The live session objects and both
                    // references are kept in vmDiskData, and isSnapshotCreated is set last.
                    flag = true;
                    vmDiskData.snapshotName = snapshotName;
                    vmDiskData.entityreference = entityref;
                    vmDiskData.snapshotreference = snapshotref;
                    vmDiskData._service = service; vmDiskData._sic = sic;
                    vmDiskData.isSnapshotCreated = true;
                    vmDiskData.vmname = vmname;
                }
                catch (Exception ex3)
                {
                    // Any exception after connecting ends here with the full exception text in
                    // error.
                    error = ex3.ToString();
                    writetrace("Error in CreateSnapshot::inside virtaul machine:: " + ex3.ToString());
                    flag = false;
                    // If the backup snapshot was already made, it is removed. A removal failure is
                    // only traced. The reference is cleared either way, and isSnapshotCreated
                    // stays false from the reset.
                    if (vmDiskData.snapshotreference != null)
                    {
                        try
                        {
                            RemoveSnapshot(ref service, ref sic, vmDiskData.snapshotreference);
                        }
                        catch (Exception ex5)
                        {
                            writetrace("Error removing snapshot in CreateSnapshot:: " + ex5.ToString());
                        }
                        vmDiskData.snapshotreference = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // This handler covers connection setup and anything thrown before the inner try.
                // No snapshot exists yet at that stage.
                flag = false;
                error = ex.ToString();
                writetrace("Error in CreateSnapshot:: " + ex.ToString());
            }
            // Paths that leave the try blocks reach this trace, while early returns inside them
            // skip it.
            writetrace("Completed vmware CreateSnapshot operation");
            return flag;
        }
    }
}
