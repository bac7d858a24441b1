/*
 * Wraps vSphere SOAP calls made through the Vim25Api proxy. These calls find the datastores of a
 * host picked by one of its virtual NIC addresses, read a datastore's free space or details, open
 * and close sessions, list a VM's VMDK files with their base disks, power VMs on and off, and
 * remove a snapshot at logout. GetVmwareServiceInsance logs in and hands back the VimService and
 * ServiceContent pair that most other methods take as parameters, and CloseVmwareSession or
 * Session_logout ends that session; GetDatastoreInformation opens and closes a session of its own.
 * Beside the API sit getThumbprint, which obtains the server's certificate thumbprint by
 * generating and running a PowerShell script, and checkforcancel, which uses small text files as a
 * cancel signal. Most methods catch their exceptions and report them through writetrace or an
 * error string rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Management;
using System.Security.Cryptography;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace VmwareBackup
{
    public partial class VmwareStreamingClient
    {        
        /*** 
        * Get the DataStore list 
        * This method will add zero or more datastores mounted 
        * on an ESXi server to the given list
        * @param targetHost 
        */
        public void GetDataStoreList(ref Vim25Api.VimService _service,ref Vim25Api.ServiceContent _sic, ref List<SplitDataStoreInfo> datastoreList,string targetHost)
        {
           
            // Starts at the inventory root, visits every datacenter, and in each one looks for the
            // host whose virtual NIC carries the address in targetHost; that host's datastores are
            // then appended to datastoreList with name, capacity and free space. The list is not
            // cleared first, so entries add to whatever the caller passed in. Any exception stops
            // the walk and is only traced, leaving the list with the entries added up to that
            // point.
            try
            {
                writetrace("Entered GetDataStoreList");                
                Vim25Api.ManagedObjectReference rootFolder = _sic.rootFolder;
                Vim25Api.ManagedObjectReference propCollectorRef = _sic.propertyCollector;
                Vim25Api.SelectionSpec[] selectionSpecs = null;
                // The full traversal set lets the property collector walk from rootFolder down
                // through folders to every Datacenter, which the Datacenter/name property spec
                // then selects.
                selectionSpecs = buildFullTraversal();
                string[][] dataCenterInfo = new string[][] { new string[] { "Datacenter", "name" } };
                Vim25Api.PropertySpec[] dcProps = BuildPropertySpecArray(dataCenterInfo);
                // Create Property Filter Spec 
                Vim25Api.PropertyFilterSpec propertyFilterSpec = new Vim25Api.PropertyFilterSpec();
                propertyFilterSpec.propSet = dcProps;
                propertyFilterSpec.objectSet = new Vim25Api.ObjectSpec[1];
                propertyFilterSpec.objectSet[0] = new Vim25Api.ObjectSpec();
                propertyFilterSpec.objectSet[0].obj = rootFolder;
                propertyFilterSpec.objectSet[0].skip = false;
                propertyFilterSpec.objectSet[0].selectSet = selectionSpecs;
                Vim25Api.PropertyFilterSpec[] propertyFilterSpecs = new Vim25Api.PropertyFilterSpec[] { propertyFilterSpec };
                // One ObjectContent comes back per datacenter reachable from the root; with none,
                // the loop body never runs and the list stays unchanged.
                Vim25Api.ObjectContent[] dcOcary = retrievePropertiesEx(ref _service, propCollectorRef, propertyFilterSpecs);
                foreach (Vim25Api.ObjectContent dcOc in dcOcary)
                {
                    Vim25Api.ManagedObjectReference dcref = dcOc.obj;
                    Vim25Api.DynamicProperty[] dcPropAry = dcOc.propSet;
                    string dcname = string.Empty;
                    foreach(Vim25Api.DynamicProperty dcProp in dcPropAry)
                    {
                        if (dcProp.name.Equals("name"))
                        {
                            dcname = (string)(dcProp.val);
                        }
                    }
                    // We retrieve managedobject ref based on target name here.
                    string[][] hostsystemInfo = new string[][] { new string[] { "HostSystem" } };
                    // Collects every HostSystem beneath this datacenter; hostMorefn and
                    // hostfoundin are reset per datacenter, so a match is sought again in each
                    // one.
                    Vim25Api.ObjectContent[] hostSystemtos = GetContentsRecursively(ref _service, ref _sic, null, dcref, hostsystemInfo, true);

                    Vim25Api.ManagedObjectReference hostMorefn = null;
                    bool hostfoundin = false;
                    foreach (Vim25Api.ObjectContent ochost in hostSystemtos)
                    {
                        Vim25Api.ObjectContent[] hpoc = GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector, ochost.obj, new String[] { "config" });

                        string ipaddress = string.Empty;
                        foreach (Vim25Api.ObjectContent oc in hpoc)
                        {
                            // oc is a host system 
                            foreach (Vim25Api.DynamicProperty dy in oc.propSet)
                            {
                                // Only the config property was requested, so each DynamicProperty
                                // holds a HostConfigInfo; a host whose network or vnic array is
                                // null throws here, which ends the whole method through the outer
                                // catch.
                                Vim25Api.HostVirtualNic[] hvn = ((Vim25Api.HostConfigInfo)dy.val).network.vnic;
                                for (int tmIndx = 0; tmIndx < hvn.Length; tmIndx++)
                                {
                                    ipaddress = hvn[tmIndx].spec.ip.ipAddress;
                                    // Matching is plain string equality against the NIC's
                                    // configured IP, so a host name or an address with extra
                                    // spaces never matches; if targetHost equals the second vnic's
                                    // address, that host is picked and scanning stops.
                                    if (targetHost == ipaddress)
                                    {
                                        hostMorefn = ochost.obj;
                                        hostfoundin = true;
                                        break;
                                    }
                                }
                                // These repeated checks carry the inner break out through each
                                // nested loop, so the first matching host wins and no further
                                // hosts are queried.
                                if (hostfoundin) break;
                            }


                            if (hostfoundin) break;
                        }
                        if (hostfoundin) break;
                    }

                    if (hostfoundin&&hostMorefn!= null)
                    {
                        // The host's datastore property is an array of Datastore references, one
                        // per datastore mounted on that host.
                        Vim25Api.ObjectContent[] dsos = GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector, hostMorefn, new String[] { "datastore" });
                        foreach (Vim25Api.ObjectContent dsoc in dsos)
                        {
                            foreach (Vim25Api.DynamicProperty val2 in dsoc.propSet)
                            {
                                Vim25Api.ManagedObjectReference[] dsmor = (Vim25Api.ManagedObjectReference[])val2.val;
                                foreach (Vim25Api.ManagedObjectReference ds in dsmor)
                                {
                                    SplitDataStoreInfo tSplitInfo = new SplitDataStoreInfo();
                                    // hostName records the address the caller searched by, not a
                                    // name read from the host.
                                    tSplitInfo.hostName = targetHost;
                                    tSplitInfo.moRef = ds.Value;

                                    // A separate property call per datastore fetches its display
                                    // name and summary.
                                    Vim25Api.ObjectContent[] dsos1 = GetObjectProperties(ref _service,ref _sic, _sic.propertyCollector, ds, new String[] { "name", "summary" });

                                    foreach (Vim25Api.ObjectContent dsoc1 in dsos1)
                                    {
                                        foreach (Vim25Api.DynamicProperty oc3 in dsoc1.propSet)
                                        {
                                            if (oc3.name.Equals("name"))
                                            {
                                                string temp = (String)oc3.val;
                                                tSplitInfo.dataStoreName = temp;
                                            }
                                            else if (oc3.name.Equals("summary"))
                                            {
                                                Vim25Api.DatastoreSummary tdoi = (Vim25Api.DatastoreSummary)oc3.val;
                                                if (tdoi != null)
                                                {
                                                    // DatastoreSummary reports capacity and freeSpace in
                                                    // bytes; when summary is null both keep the
                                                    // SplitDataStoreInfo defaults.
                                                    tSplitInfo.capacity = tdoi.capacity;
                                                    tSplitInfo.freeSpace = tdoi.freeSpace;
                                                }
                                            }
                                        }
                                    }
                                    // The entry is added even if its name or summary could not be
                                    // read; a host found again in another datacenter adds its
                                    // datastores again.
                                    datastoreList.Add(tSplitInfo);
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception e)
            {
                writetrace("Exception occurred in GetDataStoreList::" + e.ToString());                
            }
        }

        /*** 
         * This method will return the free space of the 
         * given databsestore. 
         * @param datastoreName 
         * @param targetHost 
         * @return long value that shows the free space 
         */
        public long GetDataStoreFreeSpace(ref Vim25Api.VimService _service, ref Vim25Api.ServiceContent _sic, string datastoreName,string targetHost,ref  Vim25Api.ManagedObjectReference dataStoreRef)
        {
            // Returns 0 when the host or datastore is not found, when the matched summary is null,
            // or when any call throws, as well as for a datastore that really has no free space.
            long datastorefreespace=0;
            try
            {
                writetrace("Entered GetDataStoreFreeSpace");
                Vim25Api.ManagedObjectReference rootFolder = _sic.rootFolder;
                Vim25Api.ManagedObjectReference propCollectorRef = _sic.propertyCollector;
                Vim25Api.SelectionSpec[] selectionSpecs = null;
                selectionSpecs = buildFullTraversal();
                string[][] dataCenterInfo = new string[][] { new string[] { "Datacenter", "name" } };
                Vim25Api.PropertySpec[] dcProps = BuildPropertySpecArray(dataCenterInfo);
                // Create Property Filter Spec 
                Vim25Api.PropertyFilterSpec propertyFilterSpec = new Vim25Api.PropertyFilterSpec();
                propertyFilterSpec.propSet = dcProps;
                propertyFilterSpec.objectSet = new Vim25Api.ObjectSpec[1];
                propertyFilterSpec.objectSet[0] = new Vim25Api.ObjectSpec();
                propertyFilterSpec.objectSet[0].obj = rootFolder;
                propertyFilterSpec.objectSet[0].skip = false;
                propertyFilterSpec.objectSet[0].selectSet = selectionSpecs;
                Vim25Api.PropertyFilterSpec[] propertyFilterSpecs = new Vim25Api.PropertyFilterSpec[] { propertyFilterSpec };
                Vim25Api.ObjectContent[] dcOcary = retrievePropertiesEx(ref _service, propCollectorRef, propertyFilterSpecs);
                
                // The datacenter and host search repeats the one in GetDataStoreList step by step;
                // only the handling after the host match differs.
                foreach (Vim25Api.ObjectContent dcOc in dcOcary)
                {
                    Vim25Api.ManagedObjectReference dcref = dcOc.obj;
                    Vim25Api.DynamicProperty[] dcPropAry = dcOc.propSet;
                    string dcname = string.Empty;
                    foreach (Vim25Api.DynamicProperty dcProp in dcPropAry)
                    {
                        if (dcProp.name.Equals("name"))
                        {
                            dcname = (string)(dcProp.val);
                        }
                    }
                    // We retrieve managedobject ref based on target name here.
                    string[][] hostsystemInfo = new string[][] { new string[] { "HostSystem" } };
                    Vim25Api.ObjectContent[] hostSystemtos =GetContentsRecursively(ref _service, ref _sic, null, dcref, hostsystemInfo, true);

                    Vim25Api.ManagedObjectReference hostMorefn = null;
                    bool hostfoundin = false;
                    foreach (Vim25Api.ObjectContent ochost in hostSystemtos)
                    {
                        Vim25Api.ObjectContent[] hpoc = GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector, ochost.obj, new String[] { "config" });

                        string ipaddress = string.Empty;
                        foreach (Vim25Api.ObjectContent oc in hpoc)
                        {
                            // oc is a host system 
                            foreach (Vim25Api.DynamicProperty dy in oc.propSet)
                            {
                                Vim25Api.HostVirtualNic[] hvn = ((Vim25Api.HostConfigInfo)dy.val).network.vnic;
                                for (int tmIndx = 0; tmIndx < hvn.Length; tmIndx++)
                                {
                                    ipaddress = hvn[tmIndx].spec.ip.ipAddress;
                                    if (targetHost == ipaddress)
                                    {
                                        hostMorefn = ochost.obj;
                                        hostfoundin = true;
                                        break;
                                    }
                                }
                                if (hostfoundin) break;
                            }


                            if (hostfoundin) break;
                        }
                        if (hostfoundin) break;
                    }

                    if (hostfoundin && hostMorefn != null)
                    {
                        Vim25Api.ObjectContent[] dsos = GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector, hostMorefn, new String[] { "datastore" });
                        // dsfound is shared across all datastores of the matched host; once set,
                        // every loop level breaks, so the first datastore whose name equals
                        // datastoreName is the one reported.
                        bool dsfound = false;
                        foreach (Vim25Api.ObjectContent dsoc in dsos)
                        {
                            foreach(Vim25Api.DynamicProperty val2 in dsoc.propSet)
                            {
                                Vim25Api.ManagedObjectReference[] dsmor = (Vim25Api.ManagedObjectReference[])val2.val;
                                foreach (Vim25Api.ManagedObjectReference ds in dsmor)
                                {
                                    Vim25Api.ObjectContent[] dsos1 = GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector, ds, new String[] { "name", "summary" });

                                    foreach (Vim25Api.ObjectContent dsoc1 in dsos1)
                                    {
                                        foreach(Vim25Api.DynamicProperty oc3 in dsoc1.propSet)
                                        {
                                            if (oc3.name.Equals("name"))
                                            {                                        
                                                string temp = (String)oc3.val;
                                                // The comparison is exact and case-sensitive.
                                                if (datastoreName == temp)
                                                {
                                                    dsfound = true;
                                                }
                                            }
                                            else if (oc3.name.Equals("summary"))
                                            {
                                                // Free space is taken only when the matching name
                                                // has already set dsfound while walking this
                                                // datastore's propSet, so the name must be processed
                                                // before the summary.
                                                if (dsfound)
                                                {
                                                    // dataStoreRef is written before the null check, so
                                                    // a matched datastore with a null summary still
                                                    // hands back its reference while the return value
                                                    // stays 0.
                                                    dataStoreRef = ds;
                                                    Vim25Api.DatastoreSummary tdoi = (Vim25Api.DatastoreSummary)oc3.val;
                                                    if (tdoi == null) break;
                                                    datastorefreespace = tdoi.freeSpace;
                                                    break;
                                                }
                                            }                                       
                                        }

                                        if (dsfound) break;
                                    }

                                    if (dsfound) break;
                                }
                                if (dsfound) break;
                            }
                            if (dsfound) break;
                        }

                    }
                }
            }
            catch (Exception e)
            {
               writetrace("Exception occurred in GetDataStoreFreeSpace::" + e.ToString());                
            }
            // The value is DatastoreSummary.freeSpace, in bytes.
            return datastorefreespace;
        }

        /// <summary>
        /// Performs the same datacenter and host search as GetDataStoreList but appends only each
        /// datastore's display name to datastoreList; exceptions end the search and are traced,
        /// keeping names already added.
        /// </summary>
        protected void GetDataStoreNameList(ref Vim25Api.VimService _service, ref Vim25Api.ServiceContent _sic, ref List<string> datastoreList,string targetHost)
        {
            try
            {
                writetrace("Entered GetDataStoreList");
                Vim25Api.ManagedObjectReference rootFolder = _sic.rootFolder;
                Vim25Api.ManagedObjectReference propCollectorRef = _sic.propertyCollector;
                Vim25Api.SelectionSpec[] selectionSpecs = null;
                selectionSpecs = buildFullTraversal();
                string[][] dataCenterInfo = new string[][] { new string[] { "Datacenter", "name" } };
                Vim25Api.PropertySpec[] dcProps = BuildPropertySpecArray(dataCenterInfo);
                // Create Property Filter Spec 
                Vim25Api.PropertyFilterSpec propertyFilterSpec = new Vim25Api.PropertyFilterSpec();
                propertyFilterSpec.propSet = dcProps;
                propertyFilterSpec.objectSet = new Vim25Api.ObjectSpec[1];
                propertyFilterSpec.objectSet[0] = new Vim25Api.ObjectSpec();
                propertyFilterSpec.objectSet[0].obj = rootFolder;
                propertyFilterSpec.objectSet[0].skip = false;
                propertyFilterSpec.objectSet[0].selectSet = selectionSpecs;
                Vim25Api.PropertyFilterSpec[] propertyFilterSpecs = new Vim25Api.PropertyFilterSpec[] { propertyFilterSpec };
                Vim25Api.ObjectContent[] dcOcary = retrievePropertiesEx(ref _service, propCollectorRef, propertyFilterSpecs);
                foreach (Vim25Api.ObjectContent dcOc in dcOcary)
                {
                    Vim25Api.ManagedObjectReference dcref = dcOc.obj;
                    Vim25Api.DynamicProperty[] dcPropAry = dcOc.propSet;
                    string dcname = string.Empty;
                    foreach (Vim25Api.DynamicProperty dcProp in dcPropAry)
                    {
                        if (dcProp.name.Equals("name"))
                        {
                            dcname = (string)(dcProp.val);
                        }
                    }
                    // We retrieve managedobject ref based on target name here.
                    string[][] hostsystemInfo = new string[][] { new string[] { "HostSystem" } };
                    Vim25Api.ObjectContent[] hostSystemtos = GetContentsRecursively(ref _service, ref _sic, null, dcref, hostsystemInfo, true);

                    Vim25Api.ManagedObjectReference hostMorefn = null;
                    bool hostfoundin = false;
                    foreach (Vim25Api.ObjectContent ochost in hostSystemtos)
                    {
                        Vim25Api.ObjectContent[] hpoc = GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector, ochost.obj, new String[] { "config" });

                        string ipaddress = string.Empty;
                        foreach (Vim25Api.ObjectContent oc in hpoc)
                        {
                            // oc is a host system 
                            foreach (Vim25Api.DynamicProperty dy in oc.propSet)
                            {
                                Vim25Api.HostVirtualNic[] hvn = ((Vim25Api.HostConfigInfo)dy.val).network.vnic;
                                for (int tmIndx = 0; tmIndx < hvn.Length; tmIndx++)
                                {
                                    ipaddress = hvn[tmIndx].spec.ip.ipAddress;
                                    if (targetHost == ipaddress)
                                    {
                                        hostMorefn = ochost.obj;
                                        hostfoundin = true;
                                        break;
                                    }
                                }
                                if (hostfoundin) break;
                            }


                            if (hostfoundin) break;
                        }
                        if (hostfoundin) break;
                    }

                    if (hostfoundin && hostMorefn != null)
                    {
                        Vim25Api.ObjectContent[] dsos = GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector, hostMorefn, new String[] { "datastore" });
                        foreach (Vim25Api.ObjectContent dsoc in dsos)
                        {
                            foreach (Vim25Api.DynamicProperty val2 in dsoc.propSet)
                            {
                                Vim25Api.ManagedObjectReference[] dsmor = (Vim25Api.ManagedObjectReference[])val2.val;
                                foreach (Vim25Api.ManagedObjectReference ds in dsmor)
                                {
                                    Vim25Api.ObjectContent[] dsos1 = GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector, ds, new String[] { "name", "summary" });

                                    foreach (Vim25Api.ObjectContent dsoc1 in dsos1)
                                    {
                                        foreach (Vim25Api.DynamicProperty oc3 in dsoc1.propSet)
                                        {
                                            if (oc3.name.Equals("name"))
                                            {
                                                string temp = (String)oc3.val;
                                                // Names are appended without a duplicate check, so a
                                                // name already in the caller's list, or one reached
                                                // again through another datacenter, appears twice.
                                                datastoreList.Add(temp);
                                            }                                    
                                        }
                                    }

                                }

                            }
                        }

                    }
                }
            }
            catch (Exception e)
            {
                writetrace("Exception occurred in GetDataStoreList::" + e.ToString());                
            }
        }

        /*************
        *Gets the DS information
        * @param ipaddress esxi ip address in string format
        *  @param username esxi username in string format
        *  @param password esxi password in string format
        *  @param port esxi port in string format
        *  @param datastoreRef  datastore reference id like datastore-213 in string format
        *  @param error exception if any will be ruturned with errors string
        *  @return SplitDataStoreInfo object
        */
        public SplitDataStoreInfo GetDatastoreInformation(string ipaddress,string username,string password,string port, string datastoreRef,ref string error)
        {
            // Opens a session of its own, looks up one datastore by its managed-object id, logs
            // out, and returns the filled SplitDataStoreInfo. On any failure the returned object
            // is still non-null but left at its defaults, and error carries the exception message;
            // that error is not traced here.
            SplitDataStoreInfo splitDataStoreInfo = new SplitDataStoreInfo();
            try
            {
                writetrace("entered GetDatastoreInformation");
                Vim25Api.VimService _service = null;
                Vim25Api.ServiceContent _sic = null;
                Vim25Api.ManagedObjectReference SVC_INST_REF = new Vim25Api.ManagedObjectReference();
                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(AcceptAllCertifications);
                // DefaultConnectionLimit and SecurityProtocol are process-wide ServicePointManager
                // settings, so they also apply to every other web request this process makes after
                // this call.
                System.Net.ServicePointManager.DefaultConnectionLimit = 99;               
                System.Net.ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) => true;
                // Allows TLS 1.0, 1.1 and 1.2 for the SOAP connection.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;

                // A reference with type and value both "ServiceInstance" is the fixed entry point
                // of the vSphere API; RetrieveServiceContent on it yields the session manager,
                // property collector, root folder and about data that later calls use.
                SVC_INST_REF.type = "ServiceInstance";
                SVC_INST_REF.Value = "ServiceInstance";

                _service = new Vim25Api.VimService();
                // Timeout is in milliseconds, so 60,000,000 allows each SOAP call about 1,000
                // minutes, roughly 16.7 hours.
                _service.Timeout = 60000000;
                // ipaddress and port are trimmed before being joined into the /sdk endpoint, so a
                // port of " 443 " still yields ":443/sdk"; a null argument throws here and ends in
                // error.
                _service.Url = "https://" + ipaddress.Trim() + ":" + port.Trim() + "/sdk";
                // The cookie container keeps the session cookie set by Login; without it, later
                // calls on this VimService would not be recognised as logged in.
                _service.CookieContainer = new System.Net.CookieContainer();

                _sic = _service.RetrieveServiceContent(SVC_INST_REF);

                _service.Login(_sic.sessionManager, username, password, null);
                // GetDatastoreInfo catches its own exceptions, so Logout still runs when the
                // lookup fails.
                GetDatastoreInfo(datastoreRef, ref _service, ref _sic, ref splitDataStoreInfo);
                _service.Logout(_sic.sessionManager);
                writetrace(" GetDatastoreInformation completed");
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            return splitDataStoreInfo;
        }

        /***
         * Gets the service insance
         * @ia_ipaddress esxi/vcenter ipaddress 
         * @ia_username esxi/vcenter username
         * @ia_password esxi/vcenter password
         * @io__service  esxi/vcenter service reference
         * @io__sic esxi/vcenter service content reference
         * @error exceptions if any will be returned as error cstring
         */
        public bool GetVmwareServiceInsance(string ipaddress, string username, string password, string port, ref Vim25Api.VimService _service,ref Vim25Api.ServiceContent _sic,ref string error,ref VMWARETYPE serverType)
        {
            // Connects and logs in, returning the live VimService and ServiceContent through the
            // ref parameters so that the other methods here can use the authenticated session. On
            // any exception it returns false and sets error; _service may already hold the newly
            // created proxy at that point.
            bool retval = true;
            try
            {
                writetrace("entered GetVmwareServiceInsance");                
                Vim25Api.ManagedObjectReference SVC_INST_REF = new Vim25Api.ManagedObjectReference();

                System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(AcceptAllCertifications);
                System.Net.ServicePointManager.DefaultConnectionLimit = 99;
                System.Net.ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) => true;
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                SVC_INST_REF.type = "ServiceInstance";
                SVC_INST_REF.Value = "ServiceInstance";

                _service = new Vim25Api.VimService();
                _service.Timeout = 60000000;

                _service.Url = "https://" + ipaddress.Trim() + ":" + port.Trim() + "/sdk";
                _service.CookieContainer = new System.Net.CookieContainer();

                _sic = _service.RetrieveServiceContent(SVC_INST_REF);

                // A wrong user name or password makes Login throw, which leads to the false
                // return.
                _service.Login(_sic.sessionManager, username, password, null);
              
                // The product name in about decides the type; "esxi" is tested first, and a name
                // containing neither word leaves serverType as the caller passed it.
                if (_sic.about.name.ToLower().Contains("esxi"))
                {
                    writetrace("the server is esxi");
                    serverType = VMWARETYPE.ESXI;
                }
                else if(_sic.about.name.ToLower().Contains("vcenter"))
                {
                    writetrace("the server is vcenter");
                    serverType = VMWARETYPE.VCENTER;
                }
                writetrace(" GetVmwareServiceInsance completed");
            }
            catch (Exception e)
            {
                error = e.Message;
                retval = false;
                writetrace("exception in GetVmwareServiceInsance::" + e.ToString());
            }
            return retval;
        }

        /***
         * Closes the vm session and logout
         * @iVimService service reference
         * @ServiceContent sic service content
         */
        public void CloseVmwareSession(Vim25Api.VimService _service, Vim25Api.ServiceContent _sic)
        {
            // Ends the session whose cookie _service holds; a null argument or a failed Logout is
            // only traced, never thrown.
            try
            {
                writetrace("entered CloseVmwareSession");
                _service.Logout(_sic.sessionManager);
                writetrace(" CloseVmwareSession completed");
            }
            catch (Exception e)
            {
                writetrace("exception in CloseVmwareSession::" + e.ToString());                
            }
        }

        /// <summary>
        /// Reads the config of the VM with managed-object id refId and adds one entry to VmDiskList
        /// per VMDK-backed virtual disk. Each entry is keyed by the file the disk device points at
        /// and records the root file of its backing chain and the disk capacity in bytes.
        /// </summary>
        public void GetVmDiskList(string refId, ref Vim25Api.VimService _service, ref Vim25Api.ServiceContent _sic, ref Dictionary<string, DiskInfoForEvs> VmDiskList)
        {
            try
            {
                writetrace("entered GeVmDiskList");
                // The reference is built from the id alone with type VirtualMachine, so refId must
                // be the VM's moref value, not its display name.
                Vim25Api.ManagedObjectReference lood = new Vim25Api.ManagedObjectReference();
                lood.type = "VirtualMachine";
                lood.Value = refId;
                Vim25Api.VirtualMachineConfigInfo vm1Config = (Vim25Api.VirtualMachineConfigInfo)GetDynamicProperty(ref _service, ref _sic, lood, "config");

                Vim25Api.VirtualDevice[] vds = vm1Config.hardware.device;
                // vds may be null for a VM without devices, and the condition then ends the loop
                // at once.
                for (int i = 0; vds != null && i < vds.Length; i++)
                {
                    // The type comparison is exact: only objects whose runtime type is VirtualDisk
                    // itself are handled.
                    if (vds[i].GetType() == typeof(Vim25Api.VirtualDisk))
                    {
                        Vim25Api.VirtualDeviceBackingInfo vdbs = vds[i].backing;

                        if (vdbs != null)
                        {
                            // A disk whose backing is not a VirtualDeviceFileBackingInfo makes
                            // this cast throw, which ends the scan through the outer catch with
                            // the entries added so far.
                            string fname = ((Vim25Api.VirtualDeviceFileBackingInfo)vdbs).fileName;

                            // The .vmdk suffix is matched case-insensitively.
                            if (fname.ToLower().EndsWith(".vmdk"))
                            {
                                Vim25Api.VirtualDisk label = vds[i] as Vim25Api.VirtualDisk;
                                long capacity = 0;
                                if (label != null)
                                {
                                    capacity = label.capacityInBytes;
                                }
                                else
                                {
                                    writetrace("Vim25Api.VirtualDisk vd is null, please check");
                                }

                                // Only flat version 2 backings are recorded; other VMDK backing
                                // types add nothing.
                                Vim25Api.VirtualDiskFlatVer2BackingInfo vdiskflatver2info = vdbs as Vim25Api.VirtualDiskFlatVer2BackingInfo;
                                if (vdiskflatver2info != null)
                                {
                                    DiskInfoForEvs tempDiskInfo = new DiskInfoForEvs();
                                    // zuid keeps the file the device is attached to before the
                                    // walk below follows the parent links.
                                    string zuid = vdiskflatver2info.fileName;

                                    // Follows parent backings to the end of the chain, leaving
                                    // fname as the root file: vm-000002.vmdk -> vm-000001.vmdk ->
                                    // vm.vmdk gives parent vm.vmdk, while a disk with no parent
                                    // gives its own file name.
                                    do
                                    {
                                        fname = vdiskflatver2info.fileName;
                                        vdiskflatver2info = vdiskflatver2info.parent;
                                    }
                                    while (vdiskflatver2info != null);
                                    
                                    tempDiskInfo.parent= fname;
                                    tempDiskInfo.size=capacity; 
                                    // Dictionary.Add throws on a key already present, for example
                                    // when the caller passes a dictionary that already has this
                                    // disk; the catch then stops adding further disks.
                                    VmDiskList.Add(zuid, tempDiskInfo);
                                }
                            }
                        }
                    }
                }


            }
            catch (Exception e)
            {
                writetrace("Exception occurred in GeVmDiskList::" + e.ToString());
            }
        }

        /// <summary>
        /// Fills splitDataStoreInfo from the name and summary of the datastore whose moref value is
        /// refId, using a session the caller already opened. Fields not returned keep their
        /// previous values, and errors are traced without being passed on.
        /// </summary>
        protected void GetDatastoreInfo(string refId, ref Vim25Api.VimService _service,ref Vim25Api.ServiceContent _sic,ref SplitDataStoreInfo splitDataStoreInfo)
        {
            try
            {
                writetrace("entered GetDatastoreInfo");
                Vim25Api.ManagedObjectReference datastoreref = new Vim25Api.ManagedObjectReference();
                datastoreref.type = "Datastore";
                datastoreref.Value = refId;
                Vim25Api.ObjectContent[] dsos1 = GetObjectProperties(ref _service,ref _sic, _sic.propertyCollector, datastoreref, new String[] { "name", "summary"});

                foreach (Vim25Api.ObjectContent dsoc1 in dsos1)
                {
                    foreach (Vim25Api.DynamicProperty oc3 in dsoc1.propSet)
                    {
                        if (oc3.name.Equals("name"))
                        {
                            string temp = (String)oc3.val;
                            splitDataStoreInfo.dataStoreName = temp;
                        }
                        else if (oc3.name.Equals("summary"))
                        {
                            Vim25Api.DatastoreSummary tdoi = (Vim25Api.DatastoreSummary)oc3.val;
                            if (tdoi != null)
                            {
                                splitDataStoreInfo.capacity = tdoi.capacity;
                                splitDataStoreInfo.freeSpace = tdoi.freeSpace;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                writetrace("Exception occurred in GetDatastoreInfo::" + e.ToString());
            }
        }
        /***
         * Power off the Vm.
         * @iVimService service reference
         * @iServiceContent sic service content 
         * @iVm_mor managed object reference
         * @returns true/false
         */
        public bool PowerOffVm(ref Vim25Api.VimService _service, Vim25Api.ServiceContent _sic, Vim25Api.ManagedObjectReference managedObject)
        {
            // Starts the power-off task and blocks in WaitForTask until it ends; the result is
            // true only when WaitForTask returns the exact string "sucess". statusUpdate receives
            // the task message, which goes only to the trace, and an exception while starting the
            // task also gives false.
            bool statusofjob=false;
            try
            {
                Vim25Api.ManagedObjectReference mor=_service.PowerOffVM_Task(managedObject);
                string statusUpdate = "";

                string status = WaitForTask(ref _service,ref _sic, mor,ref statusUpdate);

                if (status.Equals("sucess"))
                {
                    statusofjob = true;
                    writetrace("PowerOffVm exceuted succeFully," + statusUpdate);
                }
                else
                {
                    writetrace("power off vm failed with error::" + statusUpdate);
                }
            }
            catch(Exception e)
            {
                writetrace("exception inPowerOffVm::"+e.ToString());
                
            }
           
            return statusofjob;
        }
        /***
         * Power on the Vm.
         * @iVimService service reference
         * @iServiceContent sic service content 
         * @iVm_mor managed object reference
         * @returns true/false
         */
        public bool PowerOnVm(ref Vim25Api.VimService _service, Vim25Api.ServiceContent _sic, Vim25Api.ManagedObjectReference managedObject)
        {
            bool statusofjob = false;
            try
            {
                // Same flow as PowerOffVm; the second argument passes no target host for the
                // power-on.
                Vim25Api.ManagedObjectReference mor = _service.PowerOnVM_Task(managedObject, null);
                string statusUpdate = "";

                string status = WaitForTask(ref _service, ref _sic, mor, ref statusUpdate);

                if (status.Equals("sucess"))
                {
                    statusofjob = true;
                    writetrace("PowerOnVm exceuted succeFully," + statusUpdate);
                }
                else
                {
                    writetrace("PowerOnVm failed with error::" + statusUpdate);
                }
            }
            catch(Exception e)
            {
                writetrace("exception PowerOnVm::" + e.ToString());
                
            }
           
            return statusofjob;
        }

        /***************
         * Logout of the session and, if the snapshot was created, remove it 
         * @iVmleanUpData object with snapshot data if snapshot was created.
         */
        public void Session_logout(VmDiskData vmDiskData)
        {
            // When isSnapshotCreated is set, removes the snapshot recorded in vmDiskData, makes
            // one more attempt if the first fails, and then logs the stored session out.
            try
            {
                writetrace("entered Session_logout for the vm::" + vmDiskData.vmname+" ,snapshot::"+vmDiskData.snapshotName);
                if(vmDiskData.isSnapshotCreated)
                {
                    // isSnapshotDeleted reflects this first attempt only; the return value of the
                    // retry below is not stored.
                    bool snapshotdeletesuccessfull = RemoveSnapshot(ref vmDiskData._service, ref vmDiskData._sic, vmDiskData.snapshotreference);
                    if(snapshotdeletesuccessfull)
                    {
                        vmDiskData.isSnapshotDeleted = true;
                    }
                    else
                    {
                        vmDiskData.isSnapshotDeleted = false;
                        writetrace("snapshot deletion faild for the vm::" + vmDiskData.vmname + " ,snapshot::" + vmDiskData.snapshotName);
                    }

                    //retry once if we had failed
                    if(!vmDiskData.isSnapshotDeleted)
                    {
                        writetrace("retrying snapshot deletion::" + vmDiskData.snapshotName);
                        RemoveSnapshot(ref vmDiskData._service, ref vmDiskData._sic, vmDiskData.snapshotreference);
                    }
                }
                // Logout runs whether or not deletion succeeded, but an exception raised anywhere
                // above skips it and is only traced.
                vmDiskData._service.Logout(vmDiskData._sic.sessionManager);
            }catch(Exception e)
            {
                writetrace("error while logging out the session::" + e.ToString());                
            }
        }

        /***
         * Gets the thumbprint of the ESXi\VCENTER
         * @Serverip esxi\vcenter ip address in string format
         * returns thumbprint string
         */
        public string getThumbprint(string Serverip)
        {
            // Writes a PowerShell script to Thumbprint.ps1 beside the executing assembly, runs it
            // in a new runspace, and returns what the script prints. That output is the hash of
            // the server's TLS certificate as colon-separated hex pairs. The method returns an
            // empty string if the script cannot be written or run, or prints nothing.
            string certhumbprint ="";
            try
            {
                writetrace("Entered getThumbprint");
                // These preferences make the script suppress non-terminating errors and warnings
                // instead of emitting them.
                string ErrorActionPreference = "$ErrorActionPreference =\"SilentlyContinue\"";                
                string WarningActionPreference = "$WarningActionPreference =\"SilentlyContinue\"";
                string getThumbprinttwick = @"Function Get-SSLThumbprint {
                param(
                [Parameter(
                Position=0,
                Mandatory=$true,
                ValueFromPipeline=$true,
                ValueFromPipelineByPropertyName=$true)
                ]
                [Alias('FullName')]
                [String]$URL
                )";
                // add-type compiles the C# text that follows; the here-string opened by @" is
                // closed by the "@ line written separately.
                string add_type = "add-type -ignorewarnings @\"";
                string delgatecreation =
                @"
                using System.Net;
                using System.Security.Cryptography.X509Certificates;

                    public class IDontCarePolicy : ICertificatePolicy {
                    public IDontCarePolicy() {}
                    public bool CheckValidationResult(
                        ServicePoint sPoint, X509Certificate cert,
                        WebRequest wRequest, int certProb) {
                        return true;
                    }
                }";

                string getThumbprint2 =
                @"

                [System.Net.ServicePointManager]::CertificatePolicy = new-object IDontCarePolicy

                # Need to connect using simple GET operation for this to work
                #Invoke-RestMethod -Uri $URL -Method Get | Out-Null
                 $ENDPOINT_REQUEST = [System.Net.WebRequest]::Create(";
                string url = "\"$URL\")";
                // GetResponse performs the request, and only after it does
                // ServicePoint.Certificate hold the certificate that pbv reads.
                string thumbprintcalc = "$ENDPOINT_REQUEST.GetResponse()";
                // The regex '(..(?!$))' matches each two-character pair not at the end and appends
                // a colon to it, so AB12CD becomes AB:12:CD.
                string pbv = @"
                $SSL_THUMBPRINT = $ENDPOINT_REQUEST.ServicePoint.Certificate.GetCertHashString()

                return $SSL_THUMBPRINT -replace '(..(?!$))','$1:'
                }";

                // The address is placed inside a double-quoted script string, so only letters,
                // digits and . - : [ ] are kept: a value such as esx 01" becomes esx01, and null
                // becomes empty.
                string safeServerip = new string((Serverip ?? string.Empty).Where(ch => char.IsLetterOrDigit(ch) || ch == '.' || ch == '-' || ch == ':' || ch == '[' || ch == ']').ToArray());

                // The script sits next to the assembly, so the process needs write access to that
                // directory.
                string getthumbprintfile = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Thumbprint.ps1";

                // A delete failure is ignored, because the StreamWriter below overwrites an
                // existing file anyway.
                if (System.IO.File.Exists(getthumbprintfile))
                {
                    try { System.IO.File.Delete(getthumbprintfile); }
                    catch (Exception e) { }
                }
                System.IO.StreamWriter sw = new System.IO.StreamWriter(getthumbprintfile);
                if (sw != null)
                {
                    sw.WriteLine(ErrorActionPreference);
                    sw.WriteLine(WarningActionPreference);
                    sw.WriteLine(getThumbprinttwick);
                    sw.WriteLine(add_type + delgatecreation);
                    // PowerShell ends a here-string only when "@ starts a line, which is why it is
                    // written with its own WriteLine.
                    sw.WriteLine("\"@");

                    // getThumbprint2 ends in WebRequest::Create( and url supplies "$URL"), so the
                    // joined line reads Create("$URL") with the function parameter expanded by
                    // PowerShell.
                    sw.WriteLine(getThumbprint2 + url);                    
                    sw.WriteLine(thumbprintcalc);
                    sw.WriteLine(pbv);
                    // The URL names no port, so https uses its default port 443.
                    sw.WriteLine("$vcurl =\"https://" + safeServerip + "\"");
                    sw.WriteLine("Get-SSLThumbprint $vcurl");                    
                    sw.Close();
                }

                Runspace getservicedatastore = RunspaceFactory.CreateRunspace(RunspaceConfiguration.Create());
                getservicedatastore.Open();
                
                try
                {
                    RunspaceInvoke scriptInvoker = new RunspaceInvoke(getservicedatastore);

                    // Set-ExecutionPolicy lets this runspace run the local script file; a failure
                    // is only traced and execution still proceeds.
                    scriptInvoker.Invoke("Set-ExecutionPolicy RemoteSigned");
                }
                catch (Exception e1)
                {
                    writetrace("Exception in runspace scriptInvoker " + e1.ToString());
                }
                Pipeline pipeline1 = getservicedatastore.CreatePipeline();
                // A Command built from a file path runs that script file.
                Command command2 = new Command(getthumbprintfile);
                command2.Parameters.Add("-Force", "");
                command2.Parameters.Add("ErrorAction", "SilentlyContinue");
                pipeline1.Commands.Add(command2);
                pipeline1.Commands.Add(command2);
                try
                {
                    // Each output object overwrites certhumbprint, so the last value printed is
                    // the one returned.
                    foreach (PSObject m in pipeline1.Invoke())
                    {
                        certhumbprint = m.ToString();
                        writetrace("Exception in runspace sThumbprint " + certhumbprint);
                    }
                }catch(Exception e)
                {
                    writetrace("errorline1 in get_thumbprint ::" + e.ToString());
                }
            }catch(Exception e)
            {
                writetrace("errorline2 in get_thumbprint ::" + e.ToString());
            }
            
            return certhumbprint;
        }

        /***
         * find wether to cancel nad do cancel activity
         * @ame filename what file to check
         * @termcomp this flag is to know wether the backup competed without failure and need cleanup later must to delete it
         * */
        public bool checkforcancel(string filename,bool termcomp)
        {
            // With termcomp false, reports whether the first line of sch_term_vmware.txt in the
            // path from Vmware.get_iblocalpath() is exactly "3"; a missing or unreadable file
            // means no cancel. With termcomp true, it instead writes "3" to
            // sch_term_vmware_cmp.txt in that path and returns false in every case.
            bool cancel = false;
            String ib_path = Vmware.get_iblocalpath();
            if (!termcomp)
            {
                ib_path = ib_path + "\\sch_term_vmware.txt";
                try
                {
                    StreamReader srt = new StreamReader(ib_path,
                                                        System.Text.Encoding.ASCII);
                    if (srt != null)
                    {

                        // Only the first line is compared, so a first line of "3 " with a trailing
                        // space, or any other text, counts as not cancelled.
                        if (srt.ReadLine() == "3")
                        {
                            cancel = true;
                        }
                        else
                        {
                            cancel = false;
                        }
                        srt.Close();
                    }

                }
                catch
                {
                    cancel = false;
                }

                return cancel;
            }
            ib_path = ib_path + "\\sch_term_vmware_cmp.txt";
            try
            {
                StreamWriter swrt = new StreamWriter(ib_path, false,
                                                            System.Text.Encoding.ASCII);
                if (swrt != null)
                {
                    swrt.WriteLine("3");
                    swrt.Close();
                }

            }
            catch

            {
                cancel = false;

            }
            return cancel;
           


        }
    }
}
