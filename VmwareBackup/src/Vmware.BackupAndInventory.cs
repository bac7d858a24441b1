using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.Threading;
using Microsoft.Win32;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;
using System.Management.Automation;
using System.Windows.Forms;
using Vim25Api;

namespace VmwareBackup
{
public partial class Vmware
{
    private List<string> getRecentsnap(ref ServiceContent _sic, ref VimService service,ManagedObjectReference moRef)
{
            // Reads the VM's "config" and returns the distinct file names, taken after the last
            // '/', of its .vmdk-backed virtual disks; for example "[ds] vm/vm-000001.vmdk" yields
            // "vm-000001.vmdk". Any exception makes the method return null rather than a partial
            // list.
            writetrace("entered getRecentsnap");
        List<string> filenames = new List<string>();

        try
        {
                
                VirtualMachineConfigInfo vmConfigInfo = (VirtualMachineConfigInfo)GetDynamicProperty(ref service, ref _sic,
            moRef, "config");
                
                    VirtualDevice[] devices = vmConfigInfo.hardware.device;
                    string longName = string.Empty ;
                    foreach (VirtualDevice device in devices)
                     {
                        // The exact type comparison matches only VirtualDisk itself, so
                        // controllers, network cards and other devices are skipped.
                        if (device.GetType() == typeof(VirtualDisk))
                        {
                            VirtualDeviceBackingInfo backingInfo = device.backing;
                            // The cast assumes every disk backing is file based; a backing of
                            // another type throws here, and the whole call falls to the catch and
                            // returns null.
                            if (backingInfo != null && ((VirtualDeviceFileBackingInfo)backingInfo).fileName.ToLower().EndsWith(".vmdk"))
                            {
                                VirtualDeviceFileBackingInfo vDiskbacking = (VirtualDeviceFileBackingInfo)backingInfo;
                                if (vDiskbacking != null && vDiskbacking.fileName != null)
                                {
                                    {
                                        longName = vDiskbacking.fileName;
                                        string tmp = "";
                                        // Datastore paths look like "[datastore]
                                        // folder/name.vmdk", so the file name follows the last
                                        // '/'; if no '/' appears past the first character, tmp
                                        // stays empty and that empty entry is what gets added.
                                        int k = longName.LastIndexOf('/');
                                        if (k > 0)
                                        {
                                            tmp = longName.Substring(k + 1);
                                        }
                                        // Names are compared without their folder, so two disks
                                        // with the same file name in different folders produce one
                                        // entry.
                                        if (!filenames.Contains(tmp))
                                        {
                                            filenames.Add(tmp);
                                        }
                                    }
                                    
                                }
                            }
                        }
                    }
                    if (filenames.Count > 0)
                    {
                        for (int i = 0; i < filenames.Count; i++)
                        {
                            writetrace("getRecentsnap ::" + filenames[i]);
                        }
                    }



                return filenames;
        }
        catch (Exception ex)
        {
            writetrace("getRecentsnap :: " + ex.ToString());
            return null;
        }
}
/// <summary>
/// Returns true if delta disk exists for Multisnap implementation
/// </summary>
private bool isDeltaDiskCase_diffimplementaionMultiplesnap(ref ServiceContent _sic, ref VimService service, ManagedObjectReference moRef, TaskInfo datastoreObj , int totalSnapCount = 0)
        {
            try
            {
                // Walks the disks of the VM named by datastoreObj.result, not moRef. The task
                // result must be an object reference; a null or other result throws and yields
                // false.
                ManagedObjectReference datastoreMororef = (ManagedObjectReference)datastoreObj.result;
                VirtualMachineConfigInfo vmConfigInfo = (VirtualMachineConfigInfo)GetDynamicProperty(ref service, ref _sic,
                datastoreMororef, "config");
                VirtualDevice[] devices = vmConfigInfo.hardware.device;
                int totalParents = 0;
                int totalDisks = 0;
                foreach (VirtualDevice device in devices)
                {
                    if (device.GetType() == typeof(VirtualDisk))
                    {
                        VirtualDeviceBackingInfo backingInfo = device.backing;
                        if (backingInfo != null && ((VirtualDeviceFileBackingInfo)backingInfo).fileName.ToLower().EndsWith(".vmdk"))
                        {
                            int parents = 0;

                            // The flat version 2 backing type is needed to reach parent; any other
                            // backing type throws, and the catch reports false, the same answer as
                            // having no delta disk.
                            VirtualDiskFlatVer2BackingInfo vDiskbacking = (VirtualDiskFlatVer2BackingInfo)backingInfo;

                            if (vDiskbacking != null)
                            {
                                // Counts the ancestors of this disk: a backing on a second delta,
                                // whose parents are the first delta and the base disk, counts 2.
                                // With totalSnapCount 1 the threshold is 2, so that disk returns
                                // true at once.
                                while (true)
                                {
                                    vDiskbacking = vDiskbacking.parent;
                                    if (vDiskbacking == null)
                                    {
                                        break;
                                    }
                                    parents++;
                                    totalParents++;
                                    if (parents >= totalSnapCount + 1)
                                    {
                                        return true;
                                    }
                                    // Walking parent only reads fields of the config already
                                    // fetched, so this loop makes no server calls.
                                    System.Threading.Thread.Sleep(1);
                                }
                            }
                            totalDisks++;
                        }
                    }
                }
                // Integer division truncates, so 3 parents over 2 disks gives 1. With no
                // qualifying disk, totalDisks is 0 and the division throws DivideByZeroException,
                // which the catch turns into false.
                if(totalParents / totalDisks >= totalSnapCount + 1)
                {
                    return true;
                }
                return false ;
            }
            catch (Exception e)
            {
                writetrace("Error isDeltaDiskCase:: " + e.ToString() + " , Failed to ascertain if delta disk exist, continuing assuming it's absent");
                return false;
            }


        }


    public List<string> Vm_backupNew(string ipaddress, string username, string password, string port,string vmname,string vmxpath, string vcenterip = null, string vmcentername = null)
    {
        // Returns the .vmdk names, from getRecentsnap, of the VM whose vmPathName equals vmxpath.
        // An empty list means login failed, no VM matched or an error was traced, and null passes
        // through when getRecentsnap fails. If several VMs match, the last one's names are
        // returned.
        List<string> vmdknames = new List<string>();

        try
        {
                writetrace("Entered Vm_backupNew");
            // These ServicePointManager settings are static and apply to every HTTPS connection in
            // the process, not only this service. AcceptAllCertifications and the added lambda
            // both return true for every certificate, and up to 99 concurrent connections per
            // endpoint are allowed.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(AcceptAllCertifications);
            
            ServicePointManager.DefaultConnectionLimit = 99;
            ServicePointManager.ServerCertificateValidationCallback +=
            (((Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) => true));
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 |
                                                      SecurityProtocolType.Tls12;
            ServicePointManager.CertificatePolicy = new CertPolicy();
            try
            {
                // Writes VerifySSLCertificates = 0 under the Wow6432Node view of the VMware
                // Virtual Disk Development Kit key in HKLM. This needs write access to HKLM, and a
                // failure here skips the whole connection and leaves the returned list empty.
                RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Wow6432Node\VMware, Inc.\VMware Virtual Disk Development Kit");
                key.SetValue("VerifySSLCertificates", 0);
                key.Close();
                ManagedObjectReference _sioRef = new ManagedObjectReference();
                    VimService _service;
                    ServiceContent _sic;
                    
                    writetrace("Connection started");
                    _sioRef.type = "ServiceInstance";
                    _sioRef.Value = "ServiceInstance";

                    _service = new VimService();


                   
                    // Timeout is in milliseconds, so 60000000 lets a single call run for about
                    // 16.7 hours.
                    _service.Timeout = 60000000;

                    _service.Url = "https://" + ipaddress.Trim() + ":" + port.Trim() + "/sdk";

                    // keep a cookie
                    _service.CookieContainer = new System.Net.CookieContainer();
                    // RetrieveServiceContent needs only the fixed "ServiceInstance" reference and
                    // no login; it supplies the session manager, property collector and about data
                    // that later calls use.
                    _sic = _service.RetrieveServiceContent(_sioRef);

                    
                    try
                    {
                        // A login failure returns the still empty list without raising an
                        // exception to the caller.
                        _service.Login(_sic.sessionManager, username, password, null);

                    }
                    catch(Exception e)
                    {
                        writetrace("Vm_backupNew : error in Login " + e.ToString());
                        return vmdknames;
                    }
                    
                writetrace("Connected");
                string version = _sic.about.version;

                // Keeps the first three characters of the version in the shared sTraceinfo before
                // writeconfig runs; for example "6.7.0" gives "6.7". A version of three or fewer
                // characters leaves sTraceinfo unchanged.
                if ((version.Length > 3))
                {
                    sTraceinfo = version.Substring(0, 3);
                }
                    writeconfig();
                writetrace("Stared vmware Backup operation version number " + version);

                

                writetrace("Stared vmware Backup operation wint new power implementation");

                writetrace("Stared vmware Backup operation");
                try
                {
                        // Any non-null vcenterip, even an empty one, switches to the
                        // per-datacenter listing for vmcentername.
                        bool vcenter = false;
                        
                        if (vcenterip != null)
                        {
                            writetrace(vcenterip);
                           vcenter = true;
                            
                        

                        }
                        ObjectContent[] ocs = null;
                        List<ObjectContent[]> ocsarray = new List<ObjectContent[]>();
                        
                        if(!vcenter)
                        {
                            writetrace("vmxpath in vm_backup vcentre is false");
                            ocs = getvirtualmachinesproperties(ref _service, ref _sic);
                        }
                        else
                        {
                            writetrace("listing  in vm_backup vcentre true");
                            writetrace("listing  in vm_backup vcentre name true" + vmcentername);
                            ocsarray = getDCmachinesproperties(ref _service, ref _sic, vmcentername);

                        }

                    // The host path wraps its single array in the list so that one loop handles
                    // both cases; a null ocs makes that loop throw, and the catch around each
                    // array swallows it.
                    if (!vcenter)
                    {
                        ocsarray.Add(ocs);
                        int count = ocsarray.Count;
                        writetrace(count.ToString());
                    }
                    foreach (ObjectContent[] Ntmpoc in ocsarray)
                    {
                        try
                        {
                            foreach (ObjectContent tmpoc in Ntmpoc)
                            {
                                try {
                                    ManagedObjectReference vm = tmpoc.obj;
                                    // A full "config" fetch is done for each VM just to read
                                    // vmPathName; a VM whose config cannot be read is skipped
                                    // silently by the empty catch.
                                    string vmpathname = ((VirtualMachineConfigInfo)GetDynamicProperty(ref _service, ref _sic, vm, "config")).files.vmPathName;
                                    writetrace("vmpathname in vm_backup" + vmpathname);
                                        // The comparison is ordinal and case sensitive, so vmxpath
                                        // must match the datastore path exactly, for example
                                        // "[ds1] vm/vm.vmx".
                                        if (vmpathname == vmxpath)
                                        {
                                            writetrace("vmpathname compared vmpathname:: " + vmpathname + " vmxpath ::" + vmxpath);
                                            vmdknames = getRecentsnap(ref _sic, ref _service, vm);

                                        }
                                }

                                catch (System.Exception ex)
                                {

                                }
                            }
                        }
                        catch (System.Exception ex)
                        {

                        }
                    }

                }
                catch (Exception ex)
                {

                    writetrace("Exception in Vmbacku_New :: " + ex.ToString());
                }
            }
            catch (Exception ex)
            {
                writetrace("Exception in Vm_backupNew connection :: " + ex.ToString());
            }
        }
        catch (Exception ex)
        {

            writetrace("Exception in Vm_backupNew :: " + ex.ToString());

        }
            return vmdknames;
        
    }
    private int GetCountofSnapsInSnapTree(ObjectContent[] snapshot)
    {
        // Counts the depth of the snapshot tree along its first branch. It starts at the first
        // root and repeatedly moves to the first child, so siblings and other roots are not
        // counted: root A with child B, where B has children C and D, gives 3. The snapshot info
        // is read as the first property value of the first ObjectContent. An empty input returns
        // 0, and an exception returns the count reached so far.
        int countTrees = 0;
        try {
            VirtualMachineSnapshotInfo vmSnapshotInfo = null;
            VirtualMachineSnapshotTree[] treeInfo = null;



            if (snapshot != null && snapshot.Length > 0)
            {
                DynamicProperty[] snapInfo = snapshot[0].propSet;
                if (snapInfo != null && snapInfo.Length > 0)
                {

                    vmSnapshotInfo = (VirtualMachineSnapshotInfo)snapInfo[0].val;
                    treeInfo = vmSnapshotInfo.rootSnapshotList;

                    while (treeInfo != null && treeInfo.Length > 0)
                    {
                        countTrees++;
                        VirtualMachineSnapshotTree info = treeInfo[0];

                        treeInfo = info.childSnapshotList;
                    }


                }

            }
            return countTrees;

        }
        catch (System.Exception ex)
        {
            writetrace("Exception while iterating snaptree: " + ex.ToString());
            return countTrees;
        }
        }

    public UInt64 GetSizeinKiloBytesWithCulture(string formattedSize)
    {
        // Converts a size string to kilobytes using 1024-based units. The number is parsed with
        // en-US rules (thousands separators and a decimal point allowed), scaled to bytes by its
        // suffix and divided by 1024 at the end; for example "1.5 GB" gives 1.5 × 1024³ =
        // 1610612736 bytes, then 1572864 KB.
        UInt64 sizeInkb = 0;
        try
        {



            double dInputSize = 0;


            // Branch order matters because "TB", "GB", "MB" and "KB" all end in "B", so the plain
            // "B" check must come last. The suffix checks are case sensitive: "2 gb" matches no
            // branch and returns 0.
            if (formattedSize.EndsWith("TB"))
            {
                // A failed TryParse leaves dInputSize at 0, so text that is not a number gives 0
                // rather than an error. Without AllowLeadingSign, a negative value also fails to
                // parse and gives 0.
                double.TryParse(formattedSize.Substring(0, formattedSize.IndexOf("TB")).Trim(), NumberStyles.AllowThousands | NumberStyles.AllowDecimalPoint, new CultureInfo("en-US"), out dInputSize);
                sizeInkb = System.Convert.ToUInt64(dInputSize * 1024 * 1024 * 1024 * 1024);
            }
            else if (formattedSize.EndsWith("GB"))
            {
                double.TryParse(formattedSize.Substring(0, formattedSize.IndexOf("GB")).Trim(), NumberStyles.AllowThousands | NumberStyles.AllowDecimalPoint, new CultureInfo("en-US"), out dInputSize);
                sizeInkb = System.Convert.ToUInt64(dInputSize * 1024 * 1024 * 1024);
            }
            else if (formattedSize.EndsWith("MB"))
            {
                double.TryParse(formattedSize.Substring(0, formattedSize.IndexOf("MB")).Trim(), NumberStyles.AllowThousands | NumberStyles.AllowDecimalPoint, new CultureInfo("en-US"), out dInputSize);
                sizeInkb = System.Convert.ToUInt64(dInputSize * 1024 * 1024);
            }
            else if (formattedSize.EndsWith("KB"))
            {
                double.TryParse(formattedSize.Substring(0, formattedSize.IndexOf("KB")).Trim(), NumberStyles.AllowThousands | NumberStyles.AllowDecimalPoint, new CultureInfo("en-US"), out dInputSize);
                sizeInkb = System.Convert.ToUInt64(dInputSize * 1024);
            }
            else if (formattedSize.EndsWith("B"))
            {
                // Byte values are divided by 1024 like the others, so anything under 1024 B
                // truncates; for example "512 B" gives 0.
                double.TryParse(formattedSize.Substring(0, formattedSize.IndexOf("B")).Trim(), NumberStyles.AllowThousands | NumberStyles.AllowDecimalPoint, new CultureInfo("en-US"), out dInputSize);
                sizeInkb = System.Convert.ToUInt64(dInputSize);
            }
        }

        catch (Exception exception)
        {
            // Conversion errors, such as a value too large for UInt64 or a null input, are written
            // to a fixed file and reported as 0.
            System.IO.File.WriteAllLines(@"D:\RestoreIssue.txt", new string[] { (exception.Message + Environment.NewLine + exception.StackTrace) });
            return 0;
        }
        return sizeInkb / 1024;

    }

    private Tuple<UInt64, Hashtable> CalculateTotalVmdkSize(VimService _service, Hashtable m_diskcollection, Hashtable m_datastorecollection, string vmname,string backupapth, String backuploc, ManagedObjectReference entityreference, ManagedObjectReference snapshotreference)
    {
        // Sums the bytes changed since each disk's recorded change id and returns the total plus a
        // per-disk table, both counted in units of 65536 bytes. For each entry of m_diskcollection
        // the key is normalized and looked up in section vmname of backup.ini under backupapth.
        // The stored value then drives a QueryChangedDiskAreas call for the given VM and snapshot
        // from offset 0. Disks whose query fails or reports no changed areas are left out of the
        // table.
        Hashtable changes = new Hashtable();
        DiskChangeInfo diskareascurrent = null;
        UInt64 size = 0;
        foreach (DictionaryEntry entry in m_diskcollection)
        {
            writetrace("CalculateTotalVmdkSize for Incremental operation started ");
            string id = entry.Key.ToString();
            string longName = entry.Value.ToString();
            StringBuilder returntring = new StringBuilder(255);
            string FileName = id;
            // The brackets become '#' to form the INI key; for example "[ds1] vm/vm-000002.vmdk"
            // becomes "#ds1# vm/vm-000002.vmdk".
            FileName = FileName.Replace('[', '#');

                FileName = FileName.Replace(']', '#');
            string idnew = string.Empty;
            // Snapshot delta names ending in -00000 plus digits are mapped back to the base disk
            // name, so "#ds1# vm/vm-000002.vmdk" is looked up as "#ds1# vm/vm.vmdk".
            if (Regex.IsMatch(FileName, @"-00000\d+\.vmdk", RegexOptions.IgnoreCase))
            {
                int lastindex = FileName.LastIndexOf('/');
                if (lastindex != -1)
                {
                    string filePath = FileName.Substring(0, lastindex + 1);
                    string fileName = Regex.Replace(FileName.Substring(lastindex + 1), @"-00000\d+\.vmdk", ".vmdk", RegexOptions.IgnoreCase);
                    idnew = filePath + fileName;
                }
            }
            else
            {
                idnew = FileName;
            }
            
            // GetPrivateProfileString copies at most 255 characters and falls back to the empty
            // default when the key is missing.
            GetPrivateProfileString(vmname, idnew, "", returntring, 255, backupapth + "\\backup.ini");
            string value = returntring.ToString();
            writetrace("Incremental operation started before split");
            bool Validsplit = false;
            string[] values = null;
            try
            {
                values = value.Split('\u0006');
                Validsplit = true;
            }
            catch (Exception ex)
            {

                Validsplit = false;
            }

            bool error_query = false;
            if (Validsplit)
            {
                if (values.Length > 1)
                {
                    // The second field must be an integer; Convert.ToInt32 sits outside the inner
                    // try, and the method has no outer one, so a non-numeric field throws to the
                    // caller.
                    int sequenceNo = Convert.ToInt32(values[1].ToString());
                    try
                    {
                        diskareascurrent = _service.QueryChangedDiskAreas(entityreference, snapshotreference, sequenceNo, 0, values[0].ToString());
                    }
                    catch (Exception ex)
                    {
                        writetrace("Incremental operation error_query reached");
                        error_query = true;
                    }
                }
                else
                {
                    writetrace("Incremental operation else");
                    try
                    {
                        // A value without a separator is used whole as the change id and queried
                        // with the fixed device key 2000.
                        diskareascurrent = _service.QueryChangedDiskAreas(entityreference, snapshotreference, 2000, 0, value);
                    }
                    catch (Exception ex)
                    {
                        writetrace("Incremental operation else error_query reached");
                        error_query = true;
                    }

                }
            }
            // Reading changedArea.Length catches both a null result and a null area list; either
            // one marks the disk as unchanged.
            bool res = true;
            try
            {
                long lenght = diskareascurrent.changedArea.Length;
            }
            catch (Exception ex)
            {
                writetrace("No changes to incremental backup");
                res = false;
            }

            if (!error_query)
            {
                if (res)
                {
                    try
                    {
                        UInt64 changesize = 0;
                        // Area lengths are in bytes; for example, areas of 65536 and 131072 bytes
                        // sum to 196608, which is stored for this disk as 3.
                        for (long j = 0; j < diskareascurrent.changedArea.Length; ++j)
                        {
                            long dlength = diskareascurrent.changedArea[j].length;
                            changesize = changesize + Convert.ToUInt64(dlength);
                        }
                        size = size + changesize;


                        // The per-disk value is keyed by the original id, brackets included, not
                        // by the normalized INI key.
                        changes.Add(id, (changesize / 65536));
                        writetrace("Incremental changes size : " + size.ToString());
                    }
                    catch (Exception ex)
                    {
                        writetrace("Incremental changes error" + ex.ToString());
                    }
                }

            }

        }
        // The total is divided only once, after summing, so the per-disk entries can add up to
        // less than it: 98304 bytes on each of two disks stores 1 and 1 but returns 3.
        size = size / 65536;

        return new Tuple<UInt64, Hashtable>(size, changes);
    }

    bool AcceptAllCertifications(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certification, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
    {
        // Returns true for every certificate and every policy error, so the TLS handshake accepts
        // any server certificate; the entry points install it as the ServicePointManager callback.
        return true;
    }

    public void GetVMwaremachines_forvmcreation(string ipaddress, string username, string password, string port, ref Hashtable virtualmachine, ref Hashtable virtualmachine_powerstate, ref string error, ref string version)
    {
        try
        {
            // Connects with the shared setup, fills virtualmachine and virtualmachine_powerstate
            // through GetVirtualMachines_forvmcreation, then logs out. version is read before
            // login, so the caller receives it even when login fails. error is set only on a login
            // failure; other exceptions are only traced.
            writetrace("Entered GetVMwaremachines_forvmcreation");
            VimService _service;
            ManagedObjectReference _sioRef = new ManagedObjectReference();
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(AcceptAllCertifications);

            ServicePointManager.DefaultConnectionLimit = 99;
            ServicePointManager.ServerCertificateValidationCallback +=
            (((Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) => true));
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 |
                                                   SecurityProtocolType.Tls12;
            ServicePointManager.CertificatePolicy = new CertPolicy();
            _sioRef.type = "ServiceInstance";
            _sioRef.Value = "ServiceInstance";

            _service = new VimService();
            
            

            _service.Timeout = 60000000;
            
            _service.Url = "https://" + ipaddress.Trim() + ":" + port.Trim() + "/sdk";

            // keep a cookie
            _service.CookieContainer = new System.Net.CookieContainer();

            ServiceContent _sic = _service.RetrieveServiceContent(_sioRef);
            version = _sic.about.version;
            try
            {
                _service.Login(_sic.sessionManager, username, password, null);

            }
            catch (Exception ex)
            {
                error = ex.ToString();
                writetrace("error in connect reconnecting GetVMwaremachines" + ex.ToString());
                return;
            }

            GetVirtualMachines_forvmcreation(ref _service, ref _sic, ref virtualmachine, ref virtualmachine_powerstate, null, null);


            try
            {
                _service.Logout(_sic.sessionManager);
            }
            catch (Exception ex)
            {
                writetrace("Error in Logout" + ex.ToString());
            }

            return;

        }
        catch (Exception ex)
        {
            writetrace("Error GetVMwaremachines_forvmcreation" + ex.ToString());
            return;
        }
    }
    public void GetVMwaremachines(string ipaddress, string username, string password, string port, ref List<string> virtualmachine,ref string error, ref string version)
    {
        try
        {
            // Lists machines into virtualmachine through GetVirtualMachines and reports problems
            // as a short message in error rather than as an exception.
            writetrace("Eentered GetVMwaremachines");
            VimService _service;
            ManagedObjectReference _sioRef = new ManagedObjectReference();
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(AcceptAllCertifications);

            ServicePointManager.DefaultConnectionLimit = 99;
            ServicePointManager.ServerCertificateValidationCallback +=
            (((Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) => true));
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 |
                                                   SecurityProtocolType.Tls12;
            ServicePointManager.CertificatePolicy = new CertPolicy();
            _sioRef.type = "ServiceInstance";
            _sioRef.Value = "ServiceInstance";


            _service = new VimService();

            _service.Timeout = 60000000;
            writetrace("Entered GetVMwaremachines ");
            _service.Url = "https://" + ipaddress.Trim() + ":" + port.Trim() + "/sdk";

            // keep a cookie
            _service.CookieContainer = new System.Net.CookieContainer();
            ServiceContent _sic ;
            try
            {
                // A failure to reach the endpoint or parse its reply returns the exception message
                // in error before any login is tried.
                _sic = _service.RetrieveServiceContent(_sioRef);
            }
            catch (Exception ex)
            {
                error =ex.Message;
                return;
            }

               
                
            // Only an endpoint whose about.name contains "esxi", in any letter case, is accepted;
            // any other product name is refused before login, and version stays unset.
            if (!_sic.about.name.ToLower().Contains("esxi"))
            {
                error = "Please enter ESXi Username/Password";
                return;
            }
            
                // version is set only after that check passes, while login can still fail
                // afterward.
                version = _sic.about.version;
            try
            {
                _service.Login(_sic.sessionManager, username, password, null);

            }
            catch (Exception ex)
            {
                error = ex.Message;
                return;
            }


            GetVirtualMachines(ref _service, ref _sic, ref virtualmachine, null, null);


            // A logout failure is traced and does not change error.
            try
            {
                _service.Logout(_sic.sessionManager);
            }
            catch (Exception ex)
            {
                writetrace("Error in Logout" + ex.ToString());
            }
            
            return;

        }
        catch (Exception ex)
        {
            writetrace("Error GetVMwaremachines" + ex.ToString());
            return;
        }
    }

    public void VMPowerState(string vmName,string ipaddress, string username, string password, string port,
    Boolean powerOff = true)
    {
        // Powers the named VM off, or on when powerOff is false, after the shared connection
        // setup. It has no outer try, so failing to reach the endpoint, the lookup or the power
        // call itself throws to the caller; only login and logout failures are caught.
        VimService _service;
        ManagedObjectReference _sioRef = new ManagedObjectReference();
        ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(AcceptAllCertifications);

        ServicePointManager.DefaultConnectionLimit = 99;
        ServicePointManager.ServerCertificateValidationCallback +=
        (((Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) => true));
        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 |
                                               SecurityProtocolType.Tls12;
        ServicePointManager.CertificatePolicy = new CertPolicy();
        _sioRef.type = "ServiceInstance";
        _sioRef.Value = "ServiceInstance";


        _service = new VimService();

        _service.Timeout = 60000000;

        _service.Url = "https://" + ipaddress.Trim() + ":" + port.Trim() + "/sdk";

        // keep a cookie
        _service.CookieContainer = new System.Net.CookieContainer();
        ServiceContent _sic = _service.RetrieveServiceContent(_sioRef);

        {
            try
            {
                _service.Login(_sic.sessionManager, username, password, null);

            }
            catch (Exception ex)
            {
                writetrace("VMPowerState : error in Login" + ex.ToString());

                return;
            }
            ManagedObjectReference machine = null;
            // Looks the VM up by name; null means no match and leads only to a trace entry.
            machine = FindVirtualMachine(vmName, _service, _sic, null);

            if (machine != null)
            {
                if (powerOff)
                {
                    // The returned task is not waited on, so the trace entry is written once the
                    // request is accepted, not when the VM has changed state; the power-on call
                    // passes null for the host.
                    _service.PowerOffVM_Task(machine);
                    writetrace("Virtual machine '" + vmName + "' turned off successfully.");
                }
                else
                {
                    _service.PowerOnVM_Task(machine, null);
                    writetrace("Virtual machine '" + vmName + "' turned on successfully.");
                }
            }
            else
            {
                writetrace("Virtual machine '" + vmName + "' not found.");
            }
            try
            {
                _service.Logout(_sic.sessionManager);
            }
            catch (Exception ex)
            {
                writetrace("VMPowerState : error in Logout" + ex.ToString());
            }
        }


    }
    public void connect(string ipaddress, string username, string password, string port, ref string success, ref string error, ref string version)
    {

    }

    public void getvmfromdatacentre(string dcname, string dcip, ref VimService service, ref ServiceContent _sic, ObjectContent[] ocary,ref List<string> vmamachines)
    {
        try
        {
            // Appends one inventory string to vmamachines for each machine of one datacenter, and
            // errors on one VM are traced and skip only that VM. An empty ocary instead adds a
            // single record with fixed marker text in the VM fields, but only when dcname and dcip
            // are both non-empty.
            writetrace("Entered getvmfromdatacentre");
                try
                {
                    // A null ocary throws here and the empty catch swallows it; the foreach below
                    // then throws into the outer catch, so the list is left unchanged.
                    if(ocary.Length == 0)
                    {
                        if(!string.IsNullOrEmpty(dcname)&& !string.IsNullOrEmpty(dcip))
                        {
                            vmamachines.Add(dcname + '\u0006' + dcip  + '\u0006' + "!!)*&%test!!)*&%" + '\u0006' + "!!)*&%test!!)*&%" + '\u0006' + '\u0008' + "!!)*&%test!!)*&%");
                        }
                    return;   
                    }
                }
                catch
                {

                }
                foreach (ObjectContent oc in ocary)
                {
                    
                    ManagedObjectReference mr = oc.obj;
                    VirtualMachineConfigInfo vmConfigInfo;
                    try
                    {
                        vmConfigInfo = (VirtualMachineConfigInfo)GetDynamicProperty(ref service, ref _sic,
                            mr, "config");

                        DynamicProperty[] dynamicProperties = oc.propSet;
                        string name = "";
                        foreach (DynamicProperty dp in dynamicProperties)
                        {
                            if (dp.name.Equals("name"))
                            {
                                // The VM name comes from the "name" entry of this ObjectContent's
                                // own property set; without one, the record carries an empty name.
                                name = (System.String)dp.val;
                            }
                        }
                        string[] paths = new string[4];
                        if (vmConfigInfo != null)
                        {
                            paths[0] = vmConfigInfo.files.vmPathName;
                            paths[1] = vmConfigInfo.files.snapshotDirectory;
                            paths[2] = vmConfigInfo.files.suspendDirectory;
                            paths[3] = vmConfigInfo.files.logDirectory;
                        }

                        string path = vmConfigInfo.files.vmPathName;

                        VirtualHardware hardware = vmConfigInfo.hardware;
                        ManagedObjectReference[] datastoreName = getProperties(ref _sic, ref service, mr, new string[] { "datastore" })[0] as ManagedObjectReference[];
                        for (int i = 0; i < datastoreName.Length; i++)
                        {
                            try
                            {
                                string tmpdataname = (GetObjectProperties(ref service, ref _sic, _sic.propertyCollector, datastoreName[i], new string[] { "summary" })[0].propSet[0].val as DatastoreSummary).name;
                            }
                            catch (Exception ex)
                            {

                                writetrace("Error in getvmfromdatacentre " + ex.ToString());
                            }
                        }

                        VirtualDevice[] devices = hardware.device;
                        string properties = "";
                        if (devices != null)
                        {
                            for (int i = 0; i < devices.Length; i++)
                            {
                                try
                                {
                                    VirtualDeviceBackingInfo backing = devices[i].backing;
                                    String fileName_q = ((VirtualDeviceFileBackingInfo)backing).fileName;
                                    // Only devices with a file backing ending in .vmdk contribute;
                                    // devices without a file backing throw on the cast and are
                                    // skipped by the empty catch.
                                    if (fileName_q.ToLower().EndsWith(".vmdk"))
                                    {
                                        string q = ((VirtualDiskFlatVer2BackingInfo)backing).changeId;
                                        string s = devices[i].deviceInfo.summary;

                                        // The summary is appended before the later lookups in this
                                        // block, so it stays in the record even when those lookups
                                        // throw.
                                        properties = properties + '\u0006' + s;
                                        VirtualDiskFlatVer2BackingInfo vDiskbackingnew = (VirtualDiskFlatVer2BackingInfo)backing;
                                        ManagedObjectReference qtwet = vDiskbackingnew.datastore;
                                        VirtualMachineConfigInfo vmConfigInfoasr = (VirtualMachineConfigInfo)GetDynamicProperty(ref service, ref _sic,
                                            qtwet, "datastore");
                                        string tmp1 = vDiskbackingnew.datastore.ToString();

                                        if (vDiskbackingnew != null)
                                        {
                                            while (true)
                                            {
                                                vDiskbackingnew = vDiskbackingnew.parent;
                                                if (vDiskbackingnew == null)
                                                {
                                                    break;
                                                }
                                                fileName_q = (fileName_q + '\u0006' + vDiskbackingnew.fileName);
                                            }
                                        }
                                    }

                                }
                                catch (Exception ex)
                                {

                                }
                            }
                        }

                        // The record is added only when dcname contains none of \ / : * ? < > |;
                        // otherwise it is only traced. A null dcname throws here and skips the VM
                        // through the catch.
                        if (!new string[] { @"\", "/", ":", "*", "?", "<", ">", "|" }.Any(t => dcname.Contains(t)))
                        {
                            writetrace("check and added characters");
                            writetrace("checked for special characters " + dcname + '\u0006' + dcip + '\u0006' + name + '\u0006' + path + '\u0006' + '\u0008' + properties);
                            vmamachines.Add(dcname + '\u0006' + dcip + '\u0006' + name + '\u0006' + path + '\u0006' + '\u0008' + properties);
                        }
                        else
                        {
                            writetrace("checked for special characters " + dcname + '\u0006' + dcip + '\u0006' + name + '\u0006' + path + '\u0006' + '\u0008' + properties);

                        }
                    }
                    catch (Exception ex)
                    {
                        writetrace("Error getvmfromdatacentre forloop " + ex.ToString());
                    }

                }
        }
        catch (Exception ex)
        {
            writetrace("Error getvmfromdatacentre " + ex.ToString());
        }
    }
    /// <summary>
    /// Returns true if any vmdk file name contains non-ASCII characters
    /// </summary>

    private bool UnicodeVmdkCheck(ref ServiceContent _sic, ref VimService service,
            ManagedObjectReference moRef)
    {
        writetrace("entered UnicodeVmdkCheck");
        try
        {
            // Scans the VM's VirtualDisk devices in order and stops at the first .vmdk file name
            // that ContainsUnicode accepts.
            VirtualMachineConfigInfo vmConfigInfo = (VirtualMachineConfigInfo)GetDynamicProperty(ref service, ref _sic, moRef, "config");

            VirtualDevice[] devices = vmConfigInfo.hardware.device;

            foreach (VirtualDevice device in devices)
            {
                if (device.GetType() == typeof(VirtualDisk))
                {
                    VirtualDeviceBackingInfo backingInfo = device.backing;
                    if (backingInfo != null)
                    {
                        // A backing that is not file based gives a null name here; the ToLower
                        // call then throws, so the scan ends with false from the catch, the same
                        // answer as finding no such name.
                        string vmdkFileName = (backingInfo as VirtualDeviceFileBackingInfo)?.fileName;
                        if (vmdkFileName.ToLower().EndsWith(".vmdk") && ContainsUnicode(vmdkFileName))
                        {
                            writetrace("Unicode characters detected in VMDK file: " + vmdkFileName);
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        catch (Exception ex)
        {
            writetrace("Error UnicodeVmdkCheck:: " + ex.ToString());
            return false;
        }
    }

    private bool ContainsUnicode(string input)
    {
        try
        {
            // A null or empty name is traced and reported as false through the ArgumentException
            // handler.
            if (string.IsNullOrEmpty(input))
            {
                throw new ArgumentException("Input cannot be null or empty.");
            }

            // Any character code above 127 lies outside 7-bit ASCII; for example "vm-é.vmdk"
            // returns true because 'é' is 233. Both halves of a surrogate pair are also above 127.
            return input.Any(c => c > 127);
        }
        catch (ArgumentException ae)
        {
            writetrace("Argument exception in ContainsUnicode : " + ae.Message);
            return false;
        }
        catch (Exception ex)
        {
            writetrace("An error occurred in ContainsUnicode : " + ex.Message);
            return false;
        }
    }
}
}
