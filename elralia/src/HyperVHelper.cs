/*
 * Creates and inspects Hyper-V snapshots, turns matching snapshots into reference points to read
 * their resilient change-tracking ids, and gathers the virtual disk files of a VM. It does this
 * through the root\virtualization\v2 WMI namespace and, for recovery checkpoints, the
 * Get-VMSnapshot PowerShell cmdlet. Most methods build a fresh ManagementScope and fetch a service
 * object through the statically imported WmiUtilities helpers. They then call a method with
 * GetMethodParameters and InvokeMethod, treating a ReturnValue of 4096 as a job to check with
 * ValidateOutput. Disk chains are built by GetVMMachinesVHDRecursive, which asks
 * GetVirtualHardDiskInfo_recursive for each parent and files results in a caller-owned Hashtable
 * through modifyhash and add_childpaths. GetVMDiskPaths is the only public method here that
 * rethrows; the rest log through writetrace and return defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Management.Automation;
using System.Reflection;
using System.Xml;
using static Hyperv.WmiUtilities;
using IDVirtualDiskConvert;
using System.Threading;
using IDVirtualDiskConvert.Convertors;
using IDVirtualDiskConvert.Streams;


namespace elralia
{
    /// <summary>
    /// WMI and PowerShell helpers over the Hyper-V virtualization namespace, for snapshots,
    /// reference points, change-tracking ids and disk chains.
    /// </summary>
    public static class HyperVHelper
    {
        /// <summary>
        /// Separator used when disk chain paths are joined into one string.
        /// </summary>
        public static char ch_6 = (char)6;
        public static string iblocalpath = "";
        /// <summary>
        /// Requests a snapshot of vmName. When the job reports one, its ElementName is returned
        /// through snapshotname. All errors are logged, never thrown.
        /// </summary>
        public static void CreateSnapshot_list(string vmName, string inipath, ref string snapshotname)
        {
            // Any exception, including a VM that cannot be found or a ReturnValue that fails the
            // uint cast, is logged, and snapshotname keeps whatever value the caller passed in.
            try
            {
                writetrace("Entered CreateSnapshot_list");
                // This local v2 scope is used for every lookup below and is handed to
                // ValidateOutput when the job is checked.
                ManagementScope scope = new ManagementScope(@"root\virtualization\v2", null);
                ManagementScope newscope = new ManagementScope(@"\\.\root\virtualization\v2", null);
                // GetVirtualMachineSnapshotService, GetVirtualMachine and
                // GetVirtualSystemSettingData resolve to the statically imported
                // Hyperv.WmiUtilities.
                ManagementObject virtualSystemSnapshotService = GetVirtualMachineSnapshotService(scope);
                ManagementObject snapshotSettings = null;

                // The settings instance exists only in memory. It is never written to WMI, only
                // serialized into the CreateSnapshot call below.
                snapshotSettings = new ManagementClass(
                    scope, new ManagementPath("Msvm_VirtualSystemSnapshotSettingData"),
                    null).CreateInstance();

                // CreateInstance normally returns an object. Line 276 still dereferences
                // snapshotSettings whether or not this check passes.
                if (snapshotSettings != null)
                {
                    snapshotSettings["ConsistencyLevel"] = 2;
                    snapshotSettings["IgnoreNonSnapshottableDisks"] = true;
                }

                // The returned parameter object is filled with AffectedSystem, SnapshotSettings
                // and SnapshotType before it is invoked.
                ManagementBaseObject inParams = virtualSystemSnapshotService.GetMethodParameters("CreateSnapshot");
                ManagementObject virtualMachine = GetVirtualMachine(vmName, scope);
                ManagementObject vmSettings = GetVirtualSystemSettingData(virtualMachine);

                ManagementObjectCollection resourceSettingsData = vmSettings.GetRelated("Msvm_ResourceAllocationSettingData");

                foreach (ManagementObject resourceSettingData in resourceSettingsData)
                {
                    string caption = (string)resourceSettingData["Caption"];
                    string elementName = (string)resourceSettingData["ElementName"];
                    ushort resourceType = (ushort)resourceSettingData["ResourceType"];
                    string resourceSubType = (string)resourceSettingData["ResourceSubType"];
                    string instanceID = (string)resourceSettingData["InstanceID"];

                    if (caption.ToLower().Contains("ide") || caption.ToLower().Contains("scsi"))
                    {
                    }
                }

                // AffectedSystem takes the VM's WMI path as a string rather than the object
                // itself.
                inParams["AffectedSystem"] = virtualMachine.Path.Path;
                // The settings are passed as embedded CIM-DTD 2.0 text, not as an object
                // reference.
                inParams["SnapshotSettings"] = snapshotSettings.GetText(TextFormat.CimDtd20);
                inParams["SnapshotType"] = 32768;

                ManagementBaseObject outParams = virtualSystemSnapshotService.InvokeMethod(
                    "CreateSnapshot", inParams, null);

                // 4096 means the call started an asynchronous job. The settings data is read only
                // after ValidateOutput accepts that job.
                if ((uint)outParams["ReturnValue"] == 4096)
                {
                    if (WmiUtilities.ValidateOutput(outParams, scope))
                    {
                        // Job holds a WMI object path. Binding a ManagementObject to it lets its
                        // associations be followed to the settings data that the job produced.
                        ManagementObject job = new ManagementObject((string)outParams["Job"]);
                        ManagementObjectCollection relateds = job.GetRelated("Msvm_VirtualSystemSettingData");

                        foreach (ManagementObject related in relateds)
                        {
                            List<string> propertynames = new List<string>();
                            List<string> propertyvalues = new List<string>();
                            Hashtable systemproperties = new Hashtable();
                            PropertyDataCollection relpropcol = related.Properties;
                            foreach (PropertyData relatedProperty in relpropcol)
                            {
                                // The property scan stops at ElementName. If
                                // VirtualSystemIdentifier comes later, it is never logged.
                                if (relatedProperty.Name.ToLower().ToString() == "elementname")
                                {
                                    string name = (string)related["ElementName"];
                                    writetrace("snapshot created successfully + elementname" + name);
                                    // snapshotname is overwritten for each related settings object
                                    // that has an ElementName, so when several are related, the
                                    // last one enumerated wins.
                                    snapshotname = name;
                                    break;
                                }
                                else if (relatedProperty.Name == "VirtualSystemIdentifier")
                                {
                                    string vsuid = (string)related["VirtualSystemIdentifier"];
                                    writetrace("snapshot created successfully + vid" + vsuid);
                                }
                            }
                        }
                        // This is logged even when no related settings were found, and in that
                        // case snapshotname is left unchanged.
                        writetrace("Snapshot was created successfully.");
                    }
                    else writetrace("Failed to create snapshot VM");
                }
                else if ((uint)outParams["ReturnValue"] == 7)
                {
                    // A ReturnValue of 7 is logged as success, but no job is read, so snapshotname
                    // is not set on this path.
                    writetrace("Snapshot was created successfully.");
                }
                else
                {
                    writetrace("Create virtual system snapshot failed");
                }
                // These Dispose calls run only when no exception was raised above.
                inParams.Dispose();
                outParams.Dispose();
                virtualMachine.Dispose();
                virtualSystemSnapshotService.Dispose();
            }
            catch (Exception ex)
            {
                writetrace("Create virtual system snapshot faied 1" + ex.ToString());
            }
        }

        /// <summary>
        /// Returns true when any snapshot of vmname has a matching VM id (compared
        /// case-insensitively), a non-empty name and a type containing "recovery". Errors give
        /// false.
        /// </summary>
        public static bool IsRecoveryCheckPointExist(string vmname, string vmid)
        {
            // res starts false and is only ever set to true, so a match anywhere in the results
            // decides the answer.
            bool res = false;
            try
            {
                writetrace("Entered IsRecoveryCheckPointExist function");
                // A new in-process PowerShell instance is created for each call and disposed by
                // the using block.
                using (PowerShell powerShellInstance = PowerShell.Create())
                {
                    powerShellInstance.AddCommand("Get-VMSnapshot");
                    powerShellInstance.AddParameter("VMName", vmname);

                    // Errors that the cmdlet writes to its error stream rather than throwing do
                    // not raise here. They just leave fewer results, which also ends in false.
                    foreach (PSObject result in powerShellInstance.Invoke())
                    {
                        // Convert.ToString maps a null property value to an empty string, so the
                        // comparisons below see "" rather than null.
                        string vmguid = Convert.ToString(result.Properties["VMId"].Value);
                        string snapshotname = Convert.ToString(result.Properties["Name"].Value);
                        // The ids are lower-cased on both sides, so "ABC-1" and "abc-1" match. A
                        // SnapshotType whose text is Recovery becomes "recovery" and passes the
                        // Contains test.
                        if (vmid.ToLower().ToString() == vmguid.ToLower().ToString() && snapshotname != "" && Convert.ToString(result.Properties["SnapshotType"].Value).ToLower().ToString().Contains("recovery"))
                        {
                            writetrace(" Recovery checkPoint name" + snapshotname);
                            string f = Convert.ToString(result.Properties["Path"].Value);
                            string id = Convert.ToString(result.Properties["Id"].Value);
                            writetrace(" Recovery checkPoint Path " + f + "\\" + id);
                            // The loop keeps going after a match, so every matching checkpoint is
                            // logged, not just the first.
                            res = true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                writetrace("error in IsRecoveryCheckPointExist " + ex.ToString());
            }
            return res;

        }

        /// <summary>
        /// Returns the Name of the last hosted system whose ElementName equals vName exactly. It
        /// returns an empty string when none matches or on error.
        /// </summary>
        public static string GetVMIdByVhdxPath(string vName)
        {
            string v_id = string.Empty;
            try
            {
                ManagementScope ms = new ManagementScope(@"root\virtualization\v2");
                // Connect throws a ManagementException when the namespace can't be reached, and
                // the first catch below reports it.
                ms.Connect();

                // This selects the Msvm_ComputerSystem whose Name equals this machine's name, and
                // the next query follows its Msvm_HostedDependency associations to the systems it
                // hosts.
                string queryStr = "SELECT * FROM Msvm_ComputerSystem WHERE Name = '" + System.Environment.MachineName + "'";

                ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"\root\virtualization\v2", queryStr);
                foreach (ManagementObject system in searcher.Get())
                {
                    // ASSOCIATORS OF returns the objects linked to the host path through the named
                    // association class.
                    queryStr = "ASSOCIATORS OF {" + system.Path + "} WHERE AssocClass = Msvm_HostedDependency";
                    ManagementObjectSearcher resourceSearcher = new ManagementObjectSearcher(@"\root\virtualization\v2", queryStr);

                    foreach (ManagementObject resource in resourceSearcher.Get())
                    {
                        // The comparison is exact and case-sensitive. A null ElementName throws,
                        // and the general catch then returns whatever v_id had been set so far.
                        if (resource["ElementName"].ToString() == vName)
                        {
                            // Scanning continues after a match, so a later hosted system with the
                            // same ElementName overwrites an earlier one.
                            v_id = (string)resource["Name"];
                        }
                    }
                }
            }
            catch (ManagementException ex)
            {
                // Errors here go to standard error, not to the trace file used elsewhere in this
                // class.
                System.Console.Error.WriteLine("WMI error: " + ex.Message);
            }
            catch (Exception ex)
            {
                System.Console.Error.WriteLine("Error: " + ex.Message);
            }

            return v_id;
        }

        /// <summary>
        /// Starts exepath with strcmdline in a hidden window, waits for it to exit and logs its
        /// exit code. Failures to start or wait are logged, and the caller learns nothing of the
        /// outcome.
        /// </summary>
        public static void ExecuteProcess(string exepath, string strcmdline)
        {
            try
            {
                ProcessStartInfo pinfo = new ProcessStartInfo(exepath, strcmdline);
                // Output redirection below requires UseShellExecute to be false, otherwise
                // Process.Start rejects the settings.
                pinfo.UseShellExecute = false;
                pinfo.ErrorDialog = false;
                pinfo.CreateNoWindow = true;
                pinfo.Verb = "runas";
                pinfo.RedirectStandardOutput = true;
                Process process = Process.Start(pinfo);
                // Asynchronous reading drains the child's stdout so it can't stall on a full pipe.
                // No OutputDataReceived handler is attached, so the lines are not kept.
                process.BeginOutputReadLine();

                // Polls every 100 ms with no timeout, so this blocks until the process exits.
                do
                {
                    Thread.Sleep(100);
                }
                while (!process.HasExited);
                // ExitCode can be read here because the loop above only ends once HasExited is
                // true.
                writetrace("New Process:" + exepath + " value: " + Convert.ToString(process.ExitCode));
            }
            catch (Exception ex)
            {
                writetrace("Error in executeprocess" + ex.ToString());
            }
        }

        /// <summary>
        /// Converts each snapshot matching element and vid (case-insensitive) into a reference
        /// point, collects its non-empty change-tracking ids, then destroys the point. The
        /// collected ids are returned even if a later step fails.
        /// </summary>
        public static List<string> ConvertReferencePoint(string element,string vid)
        {
            // The list is created outside the try, so ids gathered before an exception are still
            // returned to the caller.
            List<string> virtualSystemIdentifiers = new List<string>();
            try
            {
                
                writetrace("Entered convert_referencepoint element :: " + element);
                writetrace("Entered convert_referencepoint vid " + vid);
                // This scope is passed to ValidateOutput for each conversion job.
                ManagementScope scope = new ManagementScope(@"root\virtualization\v2", null);
                ManagementScope newscope = new ManagementScope(@"\\.\root\virtualization\v2", null);
                ManagementObject virtualSystemSnapshotService = GetVirtualMachineSnapshotService(scope);
                // WMI class names are case-insensitive, so the lower-case s still names
                // Msvm_VirtualSystemSettingData. The related settings are the snapshots reachable
                // from the snapshot service.
                ManagementObjectCollection vmSettings = virtualSystemSnapshotService.GetRelated("Msvm_VirtualSystemsettingData");
                foreach (ManagementObject vmSetting in vmSettings)
                {
                    PropertyDataCollection related = vmSetting.Properties;
                    string value = (string)vmSetting["ElementName"];
                    ManagementObject job = null;
                    string originalString = (string)vmSetting["VirtualSystemIdentifier"];

                    // Both sides are lower-cased, so element "Backup1" with vid "1A2B" matches a
                    // snapshot named "backup1" with identifier "1a2b". A null ElementName or
                    // VirtualSystemIdentifier throws and ends the whole scan through the catch.
                    if (element.ToLower().ToString() == value.ToLower().ToString() && originalString.ToLower().ToString()==vid.ToLower().ToString())
                    {
                        ManagementObjectCollection vmSettings2 = vmSetting.GetRelated("Msvm_VirtualSystemSettingData");

                        writetrace("Getting MethodParameters for ConvertToReferencePoint");
                        ManagementBaseObject inParms = virtualSystemSnapshotService.GetMethodParameters("ConvertToReferencePoint");
                        // The matching settings object itself is passed as the snapshot to
                        // convert.
                        inParms["AffectedSnapshot"] = vmSetting;
                        ManagementBaseObject outParms = virtualSystemSnapshotService.InvokeMethod("ConvertToReferencePoint", inParms, null);
                        // Only 4096 is handled. Any other ReturnValue collects no ids and leaves
                        // job null, so nothing is destroyed for this snapshot.
                        if ((uint)outParms["ReturnValue"] == 4096)
                        {
                            writetrace("convert_referencepoint is returned 4096");

                            if (WmiUtilities.ValidateOutput(outParms, scope))
                            {
                                ManagementObject outJob = new ManagementObject((string)outParms["Job"]);
                                // The reference point created by the conversion is reached through
                                // the job's associations rather than returned directly.
                                ManagementObjectCollection points = outJob.GetRelated("Msvm_VirtualSystemReferencePoint");
                                foreach(ManagementBaseObject point in points)
                                {
                                    // Only the last related reference point stays in job, so only
                                    // that one is destroyed.
                                    job = (ManagementObject)point;
                                    PropertyDataCollection relatedProperties = job.Properties;
                                    // A null identifier array makes the loop below throw, which
                                    // ends the scan, but ids already added are kept.
                                    string[] changeTrackingIds = (string[])job["ResilientChangeTrackingIdentifiers"];
                                    
                                    // Empty entries are skipped, so an array of "" and "X" adds
                                    // only "X".
                                    for (int i = 0; i < changeTrackingIds.Length; i++)
                                    {
                                        if (changeTrackingIds[i].Length > 0)
                                        {
                                            writetrace("Entered resilence_changeid element "+element);
                                            virtualSystemIdentifiers.Add(changeTrackingIds[i]);
                                            writetrace("Enetered resilence_changeid vid " + changeTrackingIds[i]);
                                        }
                                    }
                                }

                                

                            }
                        }

                        // job is still null when the conversion did not return 4096, validation
                        // failed, or no reference point was related to the job.
                        if (job != null)
                        {
                            writetrace("Entered destroy_referencepoint element "+element);
                            writetrace("Entered destroy_referencepoint  "+ job);
                            // DestroyReferencePoint logs its own errors instead of throwing, so
                            // the scan moves on to the next snapshot either way.
                            DestroyReferencePoint(job);
                        }
                    }
                }
               
            }
            catch (Exception ex)
            {
                writetrace("Error in convert_referencepoint  " + ex.ToString());
            }
            return virtualSystemIdentifiers;
        }

        /// <summary>
        /// Adds every vhd/vhdx of the VM to diskCollection, keyed by the base disk of its chain.
        /// Errors are logged and the collection is left partly filled.
        /// </summary>
        public static void GetVMMachinesVHDRecursive(string strVirtualString, string ID, ref Hashtable diskCollection)
        {
            try
            {
                ManagementScope scope = new ManagementScope(@"root\virtualization\v2", null);
                // The VM is looked up by ID, and the Msvm_SettingsDefineState association limits
                // the related settings to those linked to it that way.
                ManagementObject virtualMachine = GetVirtualMachine(ID, scope);
                ManagementObjectCollection ManagementObjectCollfromVM = virtualMachine.GetRelated("Msvm_VirtualSystemSettingData", "Msvm_SettingsDefineState", null, null, null, null, false, null);
                List<string> vhdcollection = new List<string>();
                foreach (ManagementObject vssd in ManagementObjectCollfromVM)
                {
                    foreach (ManagementObject sasd in vssd.GetRelated("Msvm_StorageAllocationSettingData"))
                    {
                        // A null HostResource makes the foreach throw, and the catch then ends the
                        // whole scan.
                        string[] hostarray = (string[])sasd["HostResource"];

                        foreach (string hostarrayvalue in hostarray)
                        {
                            writetrace("hostarray: " + hostarrayvalue);
                            // The test matches the ending letters with no dot check, so "d.avhdx"
                            // ends with "vhdx" and "d.avhd" ends with "vhd", which means
                            // differencing disks are collected too.
                            if (hostarrayvalue.ToLower().EndsWith("vhd") || (hostarrayvalue.ToLower().EndsWith("vhdx")))
                            {
                                vhdcollection.Add(hostarrayvalue);
                            }
                        }


                        PropertyDataCollection procollection = sasd.Properties;
                        Hashtable hash = new Hashtable();
                        List<string> propertynames = new List<string>();
                        List<string> propertyvalues = new List<string>();
                        foreach (PropertyData pro in procollection)
                        {
                            var proname = pro.Name;

                            propertynames.Add(proname);
                            if (pro.Value != null)
                            {
                                propertyvalues.Add(pro.Value.ToString());
                                hash.Add(pro.Name, pro.Value);
                            }
                        }

                    }


                }
                if (vhdcollection.Count > 0)
                {
                    Dictionary<string, string> completepath = new Dictionary<string, string>();
                    // Each collected disk is walked to its chain root separately, so two disks
                    // sharing a base both reach it and are merged in modifyhash.
                    for (int j = 0; j < vhdcollection.Count; j++)
                    {
                        string hostvhd = vhdcollection[j].ToString();
                        string hierarchyvhds = "";
                        // Walks parent links to the chain root. For A.avhdx to B.avhdx to
                        // base.vhdx this ends with hostvhd = base.vhdx and hierarchyvhds = "B␆A␆",
                        // where ␆ is ch_6.
                        while (true)
                        {
                            string hierarchyoutput = GetVirtualHardDiskInfo_recursive(hostvhd, "", "");
                            // GetVirtualHardDiskInfo_recursive also returns "" on failure, so an
                            // error partway up the chain makes the current disk act as the root.
                            if (hierarchyoutput == "" || hierarchyoutput == null)
                            {
                                break;
                            }
                            else
                            {
                                // Both paths are trimmed, which means a key may differ from the
                                // untrimmed vhdcollection entry it started from.
                                hierarchyvhds = hostvhd.Trim() + ch_6 + hierarchyvhds;
                                hostvhd = hierarchyoutput.Trim();
                            }
                        }
                        // A disk with no parent is keyed by itself. Hashtable.Add throws if it is
                        // already present, and the catch then ends the whole scan.
                        if (hostvhd == vhdcollection[j].ToString())
                        {
                            diskCollection.Add(hostvhd, hostvhd);
                        }
                        else
                        {
                            // For example, base is first stored with the value "B␆A␆". A later
                            // disk C whose parent is base then yields "C␆", and because base is
                            // already a key, add_childpaths adds key C with an empty value.
                            modifyhash(ref diskCollection, hostvhd, hierarchyvhds);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace("Exception in GetVMMachinesvhdrecursive Message: " + ex.Message + ", StackTrace: " + ex.StackTrace + " ");
            }
        }

        /// <summary>
        /// Adds keyoutput to value when the key is absent, comparing keys case-insensitively. When
        /// the key exists, the chain is handed to add_childpaths instead. Exceptions are dropped.
        /// </summary>
        public static void modifyhash(ref System.Collections.Hashtable modify, string keyoutput, string value)
        {
            try
            {
                Hashtable readonlyhash = new Hashtable();
                // Iterates a clone, so add_childpaths can add to modify during the scan.
                Hashtable updcopyhash = (Hashtable)modify.Clone();
                bool itemfound = false;
                foreach (DictionaryEntry v2item in updcopyhash)
                {
                    int length = v2item.Key.ToString().Length;
                    int length1 = keyoutput.Length;
                    // Keys match case-insensitively, so "C:\Base.vhdx" and "c:\base.vhdx" count as
                    // the same root, while the Hashtable itself compares keys as stored.
                    if (v2item.Key.ToString().ToLower() == keyoutput.ToLower())
                    {
                        itemfound = true;
                        // The matched key's stored value is left untouched. The new chain becomes
                        // a separate entry keyed by its own first path.
                        add_childpaths(value, ref modify); break;
                    }
                }
                if (itemfound == false)
                {
                    // A null keyoutput throws at ToLower above, and the empty catch drops it with
                    // nothing added.
                    modify.Add(keyoutput, value);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Uses the first path as the key and the rest in reversed order as the value. "B␆A␆" gives
        /// key B and value "A␆". Add throws on an existing key, and the exception is dropped.
        /// </summary>
        public static void add_childpaths(string completepath, ref System.Collections.Hashtable modify)
        {
            try
            {
                // The separator is passed as a regex pattern, and character 6 is not a regex
                // metacharacter, so the split is literal. "B␆A␆" splits into "B", "A" and a
                // trailing "".
                string[] splits = System.Text.RegularExpressions.Regex.Split(completepath, ch_6.ToString());
                string key = "";
                if (splits.Length > 0)
                {

                    {
                        key = splits[0];
                    }
                    string value = "";
                    for (int j = 0; j < splits.Length; j++)
                    {

                        {
                            if (j > 0)
                            {
                                if (splits[j] != "")
                                {
                                    // Prepending reverses the order. For "C␆B␆A␆" the key is C,
                                    // the value becomes "B␆" and then "A␆B␆", and the trailing
                                    // empty part is skipped.
                                    value = splits[j] + ch_6.ToString() + value;
                                }
                            }
                        }
                    }
                    modify.Add(key, value);
                }

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Returns the ParentPath of the disk at path. It returns an empty string for a disk with
        /// no parent, or on any failure, which is what ends the chain walk.
        /// </summary>
        private static string GetVirtualHardDiskInfo_recursive(string path, string filesize, string physicalsize)
        {
            try
            {
                writetrace("Enetered GetVirtualHardDiskInfo_recursive");
                ManagementScope scope = new ManagementScope(@"root\virtualization\v2", null);
                // GetServiceObject returns null on failure, and the GetMethodParameters call then
                // throws into the catch, giving "".
                ManagementObject imageManagementService = GetServiceObject(scope, "Msvm_ImageManagementService");

                ManagementBaseObject inParams = imageManagementService.GetMethodParameters("GetVirtualHardDiskSettingData");
                inParams["Path"] = path;
                // GetVirtualHardDiskSettingData returns the disk's settings as embedded XML text
                // in SettingData once ValidateOutput accepts the call.
                ManagementBaseObject outParams = imageManagementService.InvokeMethod("GetVirtualHardDiskSettingData", inParams, null);
                if (outParams != null)
                {

                    if (WmiUtilities.ValidateOutput(outParams, scope))
                    {
                        String vhdSettings = (String)outParams["SettingData"];
                        XmlDocument doc = new XmlDocument();
                        // A null resolver stops the settings XML from loading external resources.
                        doc.XmlResolver = null;
                        doc.LoadXml(vhdSettings);

                        // The Format and Path counts are only logged when unexpected. Neither one
                        // alters the result.
                        XmlNodeList list = doc.SelectNodes("//PROPERTY[@NAME = 'Format']/VALUE/child::text()");
                        if (list.Count != 1)
                        {
                            writetrace("Error in FormatGetVirtualHardDiskInfo_recursive");
                        }
                        list = doc.SelectNodes("//PROPERTY[@NAME = 'Path']/VALUE/child::text()");
                        if (list.Count != 1)
                        {

                            writetrace("Error in PathGetVirtualHardDiskInfo_recursive");
                        }
                        // When the Path count is zero, list[0] throws and the method returns an
                        // empty string.
                        path = list[0].Value;
                        list = doc.SelectNodes("//PROPERTY[@NAME = 'ParentPath']/VALUE/child::text()");
                        // A differencing disk A.avhdx whose parent is B.avhdx returns "B.avhdx"
                        // here. Returning early also skips the Dispose calls below.
                        if (list.Count == 1)
                        {
                            return list[0].Value;
                        }
                        // A disk without a parent has no ParentPath text node, so the count is 0
                        // and control falls through to return "".
                        if (list.Count != 0)
                        {
                            writetrace("Error in ParentPathGetVirtualHardDiskInfo_recursive");
                        }

                    }
                    inParams.Dispose();
                    outParams.Dispose();
                    imageManagementService.Dispose();

                }
            }
            catch (Exception ex)
            {
                writetrace("Error in GetVirtualHardDiskInfo_recursive " + ex.ToString());
            }
            return "";
        }

        /// <summary>
        /// Returns the last instance of serviceName in scope. It returns null when there is none or
        /// when connecting fails.
        /// </summary>
        public static ManagementObject GetServiceObject(ManagementScope scope, string serviceName)
        {
            try
            {
                writetrace("Enetered GetServiceObject");
                // Connect throws when the namespace can't be reached, and the catch turns that
                // into a null result.
                scope.Connect();
                ManagementPath path = new ManagementPath(serviceName);
                ManagementClass cls = new ManagementClass(scope, path, null);

                //// Get Msvm_VirtualSystemManagementService
                ManagementObjectCollection instances = cls.GetInstances();
                ManagementObject instance = null;
                // Every instance is visited and the last one is kept, so with several instances
                // only the final one enumerated is returned.
                foreach (ManagementBaseObject obj in instances)
                {
                    instance = (ManagementObject)obj;
                }

                return instance;
            }
            catch (Exception ex)
            {
                writetrace("Error GetServiceObject" + ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Destroys one reference point. When a job is started, it is only validated and its result
        /// is not awaited further.
        /// </summary>
        public static void DestroyReferencePoint(ManagementObject referencepoint)
        {
            try
            {
                ManagementScope scope = new ManagementScope(@"root\virtualization\v2", null);
                // GetVirtualSystemReferencePointService resolves to the imported WmiUtilities. A
                // null result throws at GetMethodParameters and is logged.
                ManagementObject virtualSystemReferencePointService = GetVirtualSystemReferencePointService(scope);


                ManagementBaseObject inParams = virtualSystemReferencePointService.GetMethodParameters("DestroyReferencePoint");
                // The reference point object is passed directly, as ConvertReferencePoint obtained
                // it from the conversion job.
                inParams["AffectedReferencePoint"] = referencepoint;

                ManagementBaseObject outParams = virtualSystemReferencePointService.InvokeMethod("DestroyReferencePoint", inParams, null);

                if ((uint)outParams["ReturnValue"] == 4096)
                {
                    if (WmiUtilities.ValidateOutput(outParams, scope))
                    {
                        ManagementObject job = new ManagementObject((string)outParams["Job"]);
                    }
                }

            }
            catch (Exception ex)
            {
                writetrace("Error in destroy_referencepoint " + ex.ToString());
            }
        }
        /// <summary>
        /// Appends to bin\hypervbkptrace.txt beside the assembly, creating the folder first.
        /// Failures are dropped.
        /// </summary>
        public static void writetrace(string tracecontent)
        {
            try
            {
                StreamWriter streamWriter = null;

                // The log lives beside the assembly that holds this class, not the process working
                // directory.
                string assemblyFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (!Directory.Exists(assemblyFolder + "\\bin"))
                {
                    Directory.CreateDirectory(assemblyFolder + "\\bin");
                }
                // Opening in append mode creates the file when it is missing. Each call opens and
                // closes it, so a concurrent writer holding it makes this call throw, and the line
                // is lost.
                streamWriter = new StreamWriter(assemblyFolder + "\\bin\\hypervbkptrace.txt", true);

                if (streamWriter != null)
                {
                    DateTime datetime = DateTime.Now;
                    // The stamp has minute resolution and uses a 24-hour clock without a leading
                    // zero, so 7:05 in the evening prints as 19:05.
                    string formateddate = datetime.ToString("MM/dd/yyyy H:mm");
                    streamWriter.WriteLine(formateddate + " :: " + tracecontent);
                    streamWriter.Close();
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Gets all disk paths associated with a Hyper-V VM by name
        /// </summary>
        /// <param name="vmName">Name of the virtual machine</param>
        /// <returns>List of disk paths (VHD/VHDX)</returns>
        /// <exception cref="ManagementException">Thrown when VM not found or WMI error occurs</exception>
        public static List<string> GetVMDiskPaths(string vmName)
        {
            var diskPaths = new List<string>();
            ManagementScope scope = null;

            try
            {
                writetrace($"Starting GetVMDiskPaths for VM: {vmName}");

                // Try both the v2 and the non-v2 namespaces
                var namespaces = new[] { @"root\virtualization\v2", @"root\virtualization" };
                foreach (var ns in namespaces)
                {
                    try
                    {
                        scope = new ManagementScope(ns);
                        scope.Connect();
                        writetrace($"Connected to WMI namespace: {ns}");

                        // Get VM with name validation
                        var vm = GetVirtualMachineWithValidation(vmName, scope);

                        // Get virtual system settings
                        var vmSettings = WmiUtilities.GetVirtualSystemSettingData(vm);

                        // Get storage allocation settings for each disk
                        var storageAllocationSettings = vmSettings.GetRelated(
                            "Msvm_StorageAllocationSettingData",
                            "Msvm_VirtualSystemSettingDataComponent", null, null, null, null, false, null);

                        try
                        {
                            foreach (ManagementObject storageAllocation in storageAllocationSettings)
                            {
                                if ((ushort)storageAllocation["ResourceType"] == 31 && storageAllocation["HostResource"] != null) // Disk resource type
                                {
                                    string[] hostResources = (string[])storageAllocation["HostResource"];
                                    foreach (string path in hostResources)
                                    {
                                        // This check keeps only .vhd, .vhdx and .avhdx,
                                        // case-insensitively, and adds no duplicate check, so a
                                        // path listed twice is added twice.
                                        if (path.EndsWith(".vhd", StringComparison.OrdinalIgnoreCase) ||
                                            path.EndsWith(".vhdx", StringComparison.OrdinalIgnoreCase) ||
                                            path.EndsWith(".avhdx", StringComparison.OrdinalIgnoreCase))
                                        {
                                            diskPaths.Add(path);
                                            writetrace($"Found disk path: {path}");
                                        }
                                    }
                                }
                                // Each allocation is disposed after reading, and the collection
                                // itself is disposed in the finally block even if a cast throws.
                                storageAllocation.Dispose();
                            }
                        }
                        finally
                        {
                            storageAllocationSettings?.Dispose();
                        }

                        // Check for snapshot disks
                        CheckSnapshotDisks(vm, scope, ref diskPaths);

                        vm.Dispose();
                        vmSettings.Dispose();
                        // The first namespace that finds the VM ends the search. If neither finds
                        // it, an empty list is returned.
                        break; // Exit loop if successful
                    }
                    catch (ManagementException ex) when (ex.Message.Contains("not found"))
                    {
                        writetrace($"VM not found in namespace {ns}: {ex.Message}");
                        continue;
                    }
                    catch (Exception ex)
                    {
                        writetrace($"Error in namespace {ns}: {ex}");
                        // A bare throw keeps the original stack trace. The outer catch then logs
                        // it again before rethrowing to the caller.
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace($"Error in GetVMDiskPaths: {ex}");
                throw;
            }
            finally
            {
                scope = null;
            }

            return diskPaths;
        }

        /// <summary>
        /// Checks for and adds snapshot disk paths if they exist
        /// </summary>
        private static void CheckSnapshotDisks(ManagementObject vm, ManagementScope scope, ref List<string> diskPaths)
        {
            try
            {
                // Check for snapshots (differencing disks)
                writetrace("Checking for snapshot disks...");
                // The Msvm_SnapshotOfVirtualSystem association links the VM to its snapshot
                // settings. The using block disposes the collection.
                using (var snapshots = vm.GetRelated(
                    "Msvm_VirtualSystemSettingData",
                    "Msvm_SnapshotOfVirtualSystem", null, null, null, null, false, null))
                {
                    foreach (ManagementObject snapshot in snapshots)
                    {
                        using (var snapshotDisks = snapshot.GetRelated(
                            "Msvm_StorageAllocationSettingData",
                            "Msvm_VirtualSystemSettingDataComponent", null, null, null, null, false, null))
                        {
                            foreach (ManagementObject disk in snapshotDisks)
                            {
                                if ((ushort)disk["ResourceType"] == 31 && disk["HostResource"] != null)
                                {
                                    string[] hostResources = (string[])disk["HostResource"];
                                    foreach (string path in hostResources)
                                    {
                                        // Snapshot paths may repeat ones found on the live VM, so
                                        // duplicates are skipped.
                                        if (path.EndsWith(".avhd", StringComparison.OrdinalIgnoreCase) ||
                                            path.EndsWith(".avhdx", StringComparison.OrdinalIgnoreCase) ||
                                            path.EndsWith(".vhd", StringComparison.OrdinalIgnoreCase) ||
                                            path.EndsWith(".vhdx", StringComparison.OrdinalIgnoreCase))
                                        {
                                            // List.Contains compares ordinally, so the same file
                                            // written with different letter case is added twice.
                                            if (!diskPaths.Contains(path))
                                            {
                                                diskPaths.Add(path);
                                                writetrace($"Found snapshot disk path: {path}");
                                            }
                                        }
                                    }
                                }
                                disk.Dispose();
                            }
                        }
                        snapshot.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace($"Error checking snapshot disks: {ex}");
                // Don't throw here as snapshots might not exist
            }
        }

        /// <summary>
        /// Gets VM with proper name validation
        /// </summary>
        private static ManagementObject GetVirtualMachineWithValidation(string vmName, ManagementScope scope)
        {
            try
            {
                // Use ElementName first (friendly name)
                string query = $"SELECT * FROM Msvm_ComputerSystem WHERE ElementName='{vmName.Replace("\\", "\\\\").Replace("'", "\\'")}'";
                return GetFirstVmFromQuery(scope, query, vmName);
            }
            catch (ManagementException)
            {
                // Fall back to Name if ElementName fails
                string query = $"SELECT * FROM Msvm_ComputerSystem WHERE Name='{vmName.Replace("\\", "\\\\").Replace("'", "\\'")}'";
                return GetFirstVmFromQuery(scope, query, vmName);
            }
        }

        /// <summary>
        /// Runs query in scope and returns the first result, or throws a ManagementException that
        /// carries vmName when nothing matches.
        /// </summary>
        private static ManagementObject GetFirstVmFromQuery(ManagementScope scope, string query, string vmName)
        {
            using (var searcher = new ManagementObjectSearcher(scope, new ObjectQuery(query)))
            {
                // Count walks the results once, and the foreach below walks them again, which the
                // searcher's default rewindable results allow.
                var results = searcher.Get();
                // An empty result is raised as a ManagementException whose message contains "not
                // found", which GetVMDiskPaths relies on.
                if (results.Count == 0)
                    throw new ManagementException($"No Msvm_ComputerSystem could be found with name '{vmName}'");

                // Return first matching VM
                foreach (ManagementBaseObject vm in results)
                {
                    // Only the first result is used, so when several VMs share an ElementName,
                    // whichever the query yields first is returned.
                    return (ManagementObject)vm;
                }
            }

            // This throw is reached only if the results were counted above but the second pass
            // yielded nothing.
            throw new ManagementException($"No Msvm_ComputerSystem could be found with name '{vmName}'");
        }
    }
}
