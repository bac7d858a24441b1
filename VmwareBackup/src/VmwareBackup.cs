/*
 * Restores a virtual machine onto a VMware server reached through the vSphere SOAP SDK.
 * Get_Vm_For_Restore_working logs in and then takes one of two paths. If a machine with the
 * requested name already exists, it checks that machine's disks against the backup. Otherwise it
 * reads the backed-up machine's settings from an INI file and hands them to
 * create_vmspecific_splitBackup to build a new machine. Results come back through ref parameters:
 * Moref holds the machine reference, mappedDisk pairs each backup disk with a target disk path,
 * and error holds a message on failure. The enums and structs alongside are plain value types for
 * host kinds, backup kinds and records of machines, disks and datastores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Threading;
using Vim25Api;

namespace VmwareBackup
{
    /// <summary>
    /// The three base values are 0, 1 and 2, and every alias below shares one of them. Turning an
    /// aliased value back into text may therefore give any of the names that share it, so compare
    /// these values as enum values, not as strings.
    /// </summary>
    public enum VMWARETYPE
    {
        NONE,
        ESXI,
        VCENTER,
        // The names the WPF client's VMware screens give the same values.
        Unknown = NONE,
        DEFAULT = NONE,
        ESX = ESXI,
        Esx = ESXI,
        Vcenter = VCENTER,
        // Also named there: the login saved from the restore screen's backup step, and the
        // value a caller sets before GetVmwareServiceInsance answers the host type.
        BACKUP = 3,
        VMWARE = 4
    }

    public partial class VmwareStreamingClient
    {
        /// <summary>
        /// Returns true when a machine is ready for the restore. That is either an existing machine
        /// named NewVmName whose disks all pair with backupDisks (keyed by backup disk path, valued
        /// by size), or a newly created one on datastoreName. Vmname is the INI section for the
        /// backed-up machine and is read only on the new-machine path. mappedDisk must arrive
        /// empty, because pairs are added to it and its count is then compared with backupDisks.
        /// Failures set error and return false, and exceptions raised inside the body are caught.
        /// </summary>
        public bool Get_Vm_For_Restore_working(string ipAdress, string userName, string password, string port, string Vmname, string iniFilePath, string NewVmName, ref string Moref, Dictionary<string, long> backupDisks, string datastoreName, ref string error, ref Dictionary<string, string> mappedDisk, string targetHost = "")
        {
            bool response = false;
            VimService _service = null;
            ServiceContent _sic = null;
            Dictionary<string, string> disks = new Dictionary<string, string>();
            try
            {
                writetrace("entered Create_Vm_splitBackup");
                ManagedObjectReference _svcRef = new ManagedObjectReference();
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(AcceptAllCertifications);
                ServicePointManager.DefaultConnectionLimit = 99;
                ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) => true; // for trusting all certificates
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                _svcRef.type = "ServiceInstance";
                _svcRef.Value = "ServiceInstance";
                _service = new VimService();
                // Timeout is in milliseconds: 6000 * 10000 = 60,000,000 ms, about 16.7 hours, so
                // long-running SDK calls are not cut off.
                _service.Timeout = 6000 * 10000;
                _service.Url = "https://" + ipAdress.Trim() + ":" + port.Trim() + "/sdk";
                // The cookie container keeps the session cookie that Login returns. Later calls on
                // this _service then run inside that session.
                _service.CookieContainer = new CookieContainer();
                // ServiceContent can be fetched before login through the fixed ServiceInstance
                // reference. It supplies the sessionManager needed for Login and Logout, and the
                // about data used to detect an ESXi server.
                _sic = _service.RetrieveServiceContent(_svcRef);
                string info = _sic.about.version;
                // A server whose product name contains "esxi" in any case is itself the host.
                // targetHost is then overwritten with ipAdress, whatever the caller passed.
                if (_sic.about.name.ToLower().Contains("esxi"))
                    targetHost = ipAdress;
                try
                {
                    // A failed login returns at once, but the finally block below still runs and
                    // attempts a Logout; any error from it is only traced.
                    _service.Login(_sic.sessionManager, userName, password, null);
                }
                catch (Exception ex)
                {
                    error = ex.ToString();
                    writetrace("error in connect reconnecting GetVMwaremachines" + ex.ToString());
                    return false;
                }
                Dictionary<string, VmInfoRestore> vMachinesFromServer = new Dictionary<string, VmInfoRestore>();
                ManagedObjectReference virtualMachRef = null;

                // CheckIfVmPresent fills vMachinesFromServer and virtualMachRef. When it returns
                // true, every outcome returns from this branch, so an existing machine is never
                // recreated.
                if (CheckIfVmPresent(ref _service, ref _sic, ref vMachinesFromServer, NewVmName, targetHost, ref virtualMachRef))
                {
                    VmInfoRestore machInfo;
                    if (vMachinesFromServer.TryGetValue(NewVmName, out machInfo))
                    {
                        string removedString = machInfo.powerstate;
                        // An empty power state, or "poweredOff" in any case, skips the power-off.
                        // Any other state, such as "poweredOn", turns the machine off first.
                        if (removedString.Length > 0 && removedString.ToLower().ToString() != "poweredoff")
                        {
                            writetrace(NewVmName + " is in " + removedString);
                            PowerOffVm(ref _service, _sic, virtualMachRef);
                        }
                        // These three checks run before any pairing, so on these failures
                        // mappedDisk is left untouched.
                        if (backupDisks.Count == 0)
                        {
                            writetrace("Backedup disk count is zero ");
                            error = "Backedup disk count is zero ";
                            return false;
                        }
                        if (backupDisks.Count != machInfo.disks.Count)
                        {
                            writetrace("Number of disks in the backedup virtual machine and selected virtual machines are not Matching");
                            error = "Number of disks in the backedup virtual machine and selected virtual machines are not Matching";
                            return false;
                        }
                        if (machInfo.IsDeltaDiskPresent)
                        {
                            writetrace("Selected virtual machine has a delta disk, please try after consolidating the disk");
                            error = "Selected virtual machine has a delta disk, please try after consolidating the disk";
                            return false;
                        }
                        foreach (var entry in backupDisks)
                        {
                            // Only the file name after the last '/' is compared, lowercased; a key
                            // with no '/' is used whole. For example, "store/vm1/Disk1.vmdk"
                            // becomes "disk1.vmdk".
                            string tempDiskName = entry.Key.Substring(entry.Key.LastIndexOf("/") + 1).ToLower();
                            // A target disk matches only with an exactly equal size and a path
                            // ending in that name, ignoring case. A matched disk is removed from
                            // the candidates, so two backup disks with the same name and size pair
                            // with two different target disks.
                            DiskInfo disk = machInfo.disks.Find(item => item.size == entry.Value && item.diskPath.ToLower().EndsWith(tempDiskName));
                            if (disk != null)
                            {
                                mappedDisk.Add(entry.Key, disk.diskPath);
                                machInfo.disks.Remove(disk);
                            }
                        }
                        // Any backup disk left unmatched makes the counts differ. The pairs
                        // already added stay in mappedDisk when false is returned.
                        if (mappedDisk.Count != backupDisks.Count)
                        {
                            writetrace("Size of selected virtual machine is not matching with size of the backedup virtual machine.Please try restoring as new virtual machine");
                            error = "Size of selected virtual machine is not matching with size of the backedup virtual machine.Please try restoring as newvirtual machine";
                            return false;
                        }
                        // Returning here still runs the finally block, so the session is logged
                        // out before the caller gets the result.
                        Moref = machInfo.Moref;

                        return true;
                    }
                    else
                    {
                        writetrace("Selected virtual machine has not found,please try restoring as diffrent vm");
                        error = "Selected virtual machine has not found,please try restoring as diffrent vm";
                        return false;
                    }
                }
                writetrace("creating new vm ");

                // New-machine path: the summed size of all backup disks is passed to the creation
                // call.
                long totalDiskUUsed = 0;
                if (backupDisks.Count == 0)
                {
                    writetrace("backedup disk count is zero, please check");
                    error = "backedup disk count is zero, please check";
                    return false;
                }
                foreach (var entry in backupDisks)
                {
                    // Sizes are summed as long. If every entry is 0, the total stays 0 and the
                    // check below stops the restore.
                    totalDiskUUsed += entry.Value;
                    writetrace(string.Format("disk {0} size is {1}", entry.Key, entry.Value));
                }
                if (totalDiskUUsed == 0)
                {
                    writetrace("backedup disk size is zero, please check");
                    error = "backedup disk size is zero, please check";
                    return false;
                }
                writetrace(string.Format("Total disk size is {0}", totalDiskUUsed));

                // Only an exactly empty name is rejected here.
                if (datastoreName == String.Empty)
                {
                    writetrace("Unable to find the datastore to create the vm");
                    error = "Unable to find the datastore to create the vm,Please check for permissions and freespace";
                    return false;
                }

                string en_restore_vmname = NewVmName;
                Byte[] returnStringCookedASCII = new Byte[1024];
                string guestID = string.Empty;

                uint filledBufferSize;

                // Each read takes one key from the Vmname section, with "" as the default when the
                // key is absent. The returned count is taken as characters of two bytes each and
                // decoded as UTF-16. For example, "2048" gives a count of 4, so 8 bytes are
                // decoded.
                filledBufferSize = GetPrivateProfileString(Vmname, "guestid", "", returnStringCookedASCII, 1024, iniFilePath);
                guestID = Encoding.Unicode.GetString(returnStringCookedASCII, 0, (int)filledBufferSize * 2);

                Array.Clear(returnStringCookedASCII, 0, returnStringCookedASCII.Length);

                filledBufferSize = GetPrivateProfileString(Vmname, "memoryMB", "", returnStringCookedASCII, 1024, iniFilePath);
                string memInText = Encoding.Unicode.GetString(returnStringCookedASCII, 0, (int)filledBufferSize * 2);
                long memoryInmb = 0;
                try
                {
                    // An empty or non-numeric value throws FormatException, and a too-large one
                    // throws OverflowException. Either is caught here and memory falls back to
                    // 1024.
                    memoryInmb = Convert.ToInt64(memInText);
                }
                catch (Exception e)
                {
                    writetrace("exception while getting memoryMB::" + memInText);
                    memoryInmb = 1024;
                }
                Array.Clear(returnStringCookedASCII, 0, returnStringCookedASCII.Length);
                Dictionary<string, string> ctrlsexp = new Dictionary<string, string>();
                int i = 0;
                // Reads "SCSI controller 0", "SCSI controller 1" and so on until the first empty
                // value. A gap ends the scan, so controllers 0 and 2 without 1 yield only
                // controller 0.
                while (true)
                {
                    string key = string.Format("SCSI controller {0}", i);
                    string tempSCSICtrControl = string.Empty;
                    Array.Clear(returnStringCookedASCII, 0, returnStringCookedASCII.Length);
                    filledBufferSize = GetPrivateProfileString(Vmname, key, "", returnStringCookedASCII, 1024, iniFilePath);

                    string scsiCrtlVal = Encoding.Unicode.GetString(returnStringCookedASCII, 0, (int)filledBufferSize * 2);
                    if (String.IsNullOrEmpty(scsiCrtlVal))
                        break;
                    ctrlsexp[key] = scsiCrtlVal;
                    ++i;
                }
                // If no numbered controller key exists, the single "scsicontroller" key is stored
                // as controller 0. If that is also absent, disks stays empty.
                if (ctrlsexp.Count == 0)
                {
                    string scsiCrtlVal = string.Empty;
                    Array.Clear(returnStringCookedASCII, 0, returnStringCookedASCII.Length);
                    filledBufferSize = GetPrivateProfileString(Vmname, "scsicontroller", "", returnStringCookedASCII, 1024, iniFilePath);
                    scsiCrtlVal = Encoding.Unicode.GetString(returnStringCookedASCII, 0, (int)filledBufferSize * 2);
                    if (!string.IsNullOrEmpty(scsiCrtlVal))
                        ctrlsexp["SCSI controller 0"] = scsiCrtlVal;
                }

                // Keys are ordered as text. For single-digit indices this matches numeric order,
                // and the ordered pairs are copied into disks for the creation call.
                var sortedCtrlsexp = ctrlsexp.Keys.Cast<string>().ToList().OrderBy(key => key);
                foreach (var key in sortedCtrlsexp)
                {
                    disks.Add(key, ctrlsexp[key]);
                }

                int numcpu = 1;
                Array.Clear(returnStringCookedASCII, 0, returnStringCookedASCII.Length);
                string numCpuinText = string.Empty;
                filledBufferSize = GetPrivateProfileString(Vmname, "numcpu", "", returnStringCookedASCII, 1024, iniFilePath);
                numCpuinText = Encoding.Unicode.GetString(returnStringCookedASCII, 0, (int)filledBufferSize * 2);
                // There is no local catch here. An empty or non-numeric numcpu throws, the outer
                // catch sets error to the exception message, and the method returns false.
                // VideonumDisplays below behaves the same way.
                numcpu = Convert.ToInt32(numCpuinText);

                Array.Clear(returnStringCookedASCII, 0, returnStringCookedASCII.Length);
                string network_adapter = "virtuale1000";
                filledBufferSize = GetPrivateProfileString(Vmname, "network_adapter", "", returnStringCookedASCII, 1024, iniFilePath);
                // The starting value is replaced by whatever the read returns, which is empty when
                // the key is absent. network_adapter1 is read the same way.
                network_adapter = Encoding.Unicode.GetString(returnStringCookedASCII, 0, (int)filledBufferSize * 2);

                Array.Clear(returnStringCookedASCII, 0, returnStringCookedASCII.Length);
                string network_adapter1 = String.Empty;
                filledBufferSize = GetPrivateProfileString(Vmname, "network_adapter1", "", returnStringCookedASCII, 1024, iniFilePath);
                network_adapter1 = Encoding.Unicode.GetString(returnStringCookedASCII, 0, (int)filledBufferSize * 2);
                Array.Clear(returnStringCookedASCII, 0, returnStringCookedASCII.Length);


                string firmware = String.Empty;
                filledBufferSize = GetPrivateProfileString(Vmname, "firmware", "", returnStringCookedASCII, 1024, iniFilePath);
                firmware = Encoding.Unicode.GetString(returnStringCookedASCII, 0, (int)filledBufferSize * 2);
                int numDisplays = 0;

                Array.Clear(returnStringCookedASCII, 0, returnStringCookedASCII.Length);
                string numDisplaysInText = string.Empty;
                filledBufferSize = GetPrivateProfileString(Vmname, "VideonumDisplays", "", returnStringCookedASCII, 1024, iniFilePath);
                numDisplaysInText = Encoding.Unicode.GetString(returnStringCookedASCII, 0, (int)filledBufferSize * 2);
                numDisplays = Convert.ToInt32(numDisplaysInText);

                long videoramsize = 0;
                Array.Clear(returnStringCookedASCII, 0, returnStringCookedASCII.Length);
                string strvideoramSInText = String.Empty;
                filledBufferSize = GetPrivateProfileString(Vmname, "videoramsize", "", returnStringCookedASCII, 1024, iniFilePath);
                strvideoramSInText = Encoding.Unicode.GetString(returnStringCookedASCII, 0, (int)filledBufferSize * 2);
                try
                {
                    // An unparsable value falls back to 16384.
                    videoramsize = Convert.ToInt64(strvideoramSInText);
                }
                catch (Exception e)
                {
                    writetrace("exception while getting videoramsize::" + strvideoramSInText);
                    videoramsize = 16384;
                }


                long videographicsmemory = 0;
                Array.Clear(returnStringCookedASCII, 0, returnStringCookedASCII.Length);
                string strvideoGraphicsmemoryInText = String.Empty;
                filledBufferSize = GetPrivateProfileString(Vmname, "videographicsmemory", "", returnStringCookedASCII, 1024, iniFilePath);
                strvideoGraphicsmemoryInText = Encoding.Unicode.GetString(returnStringCookedASCII, 0, (int)filledBufferSize * 2);
                try
                {
                    // An unparsable value falls back to 262144.
                    videographicsmemory = Convert.ToInt64(strvideoGraphicsmemoryInText);
                }
                catch (Exception e)
                {
                    writetrace("exception while getting videographicsmemory::" + strvideoGraphicsmemoryInText);
                    videographicsmemory = 262144;
                }

                bool videoramsizespecified = false;
                Array.Clear(returnStringCookedASCII, 0, returnStringCookedASCII.Length);
                string strisvideoramsizespecified = string.Empty;
                filledBufferSize = GetPrivateProfileString(Vmname, "videoramsizespecified", "", returnStringCookedASCII, 1024, iniFilePath);
                // Convert.ToBoolean accepts "True" or "False" in any case. An empty or other value
                // throws into the outer catch, and the two flags below do the same.
                videoramsizespecified = Convert.ToBoolean(Encoding.Unicode.GetString(returnStringCookedASCII, 0, (int)filledBufferSize * 2));



                bool graphicsMemorySizeInKBSpecified = false;
                Array.Clear(returnStringCookedASCII, 0, returnStringCookedASCII.Length);
                string strgmskb = string.Empty;
                filledBufferSize = GetPrivateProfileString(Vmname, "graphicsMemorySizeInKBSpecified", "", returnStringCookedASCII, 1024, iniFilePath);
                graphicsMemorySizeInKBSpecified = Convert.ToBoolean(Encoding.Unicode.GetString(returnStringCookedASCII, 0, (int)filledBufferSize * 2));

                bool enable3DSupport = false;
                Array.Clear(returnStringCookedASCII, 0, returnStringCookedASCII.Length);
                string strenable3DSupport = string.Empty;
                filledBufferSize = GetPrivateProfileString(Vmname, "enable3DSupport", "", returnStringCookedASCII, 1024, iniFilePath);
                enable3DSupport = Convert.ToBoolean(Encoding.Unicode.GetString(returnStringCookedASCII, 0, (int)filledBufferSize * 2));




                string video3drender = String.Empty;
                Array.Clear(returnStringCookedASCII, 0, returnStringCookedASCII.Length);
                filledBufferSize = GetPrivateProfileString(Vmname, "video3drender", "", returnStringCookedASCII, 1024, iniFilePath);
                video3drender = Encoding.Unicode.GetString(returnStringCookedASCII, 0, (int)filledBufferSize * 2);




                string config_version = string.Empty;
                Array.Clear(returnStringCookedASCII, 0, returnStringCookedASCII.Length);
                filledBufferSize = GetPrivateProfileString(Vmname, "config_version", "", returnStringCookedASCII, 1024, iniFilePath);
                config_version = Encoding.Unicode.GetString(returnStringCookedASCII, 0, (int)filledBufferSize * 2);

                string alternateGuestName = string.Empty;
                Array.Clear(returnStringCookedASCII, 0, returnStringCookedASCII.Length);
                filledBufferSize = GetPrivateProfileString(Vmname, "alternateGuestName", "", returnStringCookedASCII, 1024, iniFilePath);
                alternateGuestName = Encoding.Unicode.GetString(returnStringCookedASCII, 0, (int)filledBufferSize * 2);

                // vFlashModule has no INI key and is always passed as empty.
                string vFlashModule = string.Empty;

                // The creation call receives every setting read above, and through ref parameters
                // it also fills mappedDisk and error. An empty returned reference means it failed.
                Moref = create_vmspecific_splitBackup(ref _service, ref _sic, en_restore_vmname, Vmname, datastoreName,
                backupDisks, ref mappedDisk, ref error, disks,
                        totalDiskUUsed, guestID, memoryInmb, numcpu,
                        network_adapter, network_adapter1, firmware, numDisplays,
                        videoramsize, videographicsmemory, videoramsizespecified,
                        enable3DSupport, video3drender, graphicsMemorySizeInKBSpecified, config_version, alternateGuestName, vFlashModule, targetHost);

                // On an empty reference, error keeps whatever the creation call set.
                if (Moref == string.Empty)
                {
                    response = false;
                }
                else
                {
                    writetrace("new vm has created successFully::moref:" + Moref);
                    response = true;
                }
            }
            catch (Exception e)
            {
                writetrace("Exception in Create_Vm_splitBackup::" + e.ToString());
                // The caller gets only the exception message, while the trace line above keeps the
                // full text with the stack.
                error = e.Message;
                response = false;
            }
            finally
            {

                try
                {
                    // Logout is attempted only when both objects exist. A failure before
                    // RetrieveServiceContent returned leaves no session, and Logout is skipped.
                    if (_service != null && _sic != null)
                    {
                        _service.Logout(_sic.sessionManager);
                    }
                }
                catch (Exception e)
                {
                    writetrace("Error in Logout" + e.ToString());
                }
            }
            return response;
        }
        /// <summary>
        /// These are structs, so assignment copies them. Changing a field on a copy taken from a
        /// list or dictionary does not change the stored entry.
        /// </summary>
        public struct VirtualMachineInfo
        {
            public string strDataCentre;
            public string host;
            public string strVMName;
            public string strVMXPath;
            public string moRef;
            public long strVMSize;
            public bool isVmOn;
        }
        public struct DiskInfoForEvs
        {
            public string parent;
            public long size;
        }


        public struct SplitDataStoreInfo
        {
            public string dataStoreName;
            public string moRef;
            public string hostName;
            public long capacity;
            public long freeSpace;
        }
    }
    /// <summary>
    /// NONE is 0, so the backupType field of a new or default SplitBackupSyncInfo reads NONE, not
    /// FULL.
    /// </summary>
    public enum BackupType
    {
        NONE,
        FULL,
        INCREMENTAL
    }
    /// <summary>
    /// A default instance has isSync false, sessionId null and mdt 0.
    /// </summary>
    public struct SplitBackupSyncInfo
    {
        public BackupType backupType;
        public bool isSync;
        public string sessionId;
        public long mdt;

    }
}
