using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Xml;
using IDVirtualDiskConvert.Convertors;

namespace Hyperv
{
    /// <summary>vmbackup's shared helpers: INI writes, WMI reads, free space and disk sizes, empty disks and the cancel tool.</summary>
    public partial class vmbackup
    {
        /// <summary>Buffer size of the same-format raw disk copy: 1 MB.</summary>
        private const int MemoryinMB = 1024 * 1024;

        /// <summary>Set when a backup is aborted; reset at the start of each VM backup.</summary>
        public static bool abort;

        /// <summary>Set when a disk that the VM or one of its checkpoints uses is missing on the host.</summary>
        public static bool ndisknot_found;

        /// <summary>Bytes of the disks of the VM being backed up (getbackupsetsize adds them up).</summary>
        public static long backup_size_disk;

        public static string iblocalpath = string.Empty;

        /// <summary>Virtual size of each backed-up disk of an express restore, by file name.</summary>
        private readonly Dictionary<string, long> expressBackupDiskVirtualSize = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetProcessIoCounters(IntPtr hProcess, out IO_COUNTERS lpIoCounters);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool GetDiskFreeSpaceEx(string directoryName, out ulong freeBytesAvailable, out ulong totalBytes, out ulong totalFreeBytes);

        public static void WriteIni(string inipath, string section, string key, string value)
        {
            writeini(inipath, section, key, value);
        }

        private static void WriteIniIfNotEmpty(string inipath, string section, string key, string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                writeini(inipath, section, key, value);
            }
        }

        private static string BoolToIni(bool value) => value ? "true" : "false";

        /// <summary>"true" or "false" for a WMI boolean given as text ("True", "1" ...); anything else is "false".</summary>
        private static string NormalizeBooleanString(string value)
        {
            if (bool.TryParse(value?.Trim(), out bool parsed))
            {
                return BoolToIni(parsed);
            }
            return BoolToIni(value?.Trim() == "1");
        }

        private static void AppendWarning(ref string error, string warning)
        {
            error = string.IsNullOrEmpty(error) ? warning : error + " " + warning;
        }

        /// <summary>The property's value, or null when the object lacks it.</summary>
        private static object GetWmiValue(ManagementBaseObject wmiObject, string propertyName)
        {
            try
            {
                return wmiObject?[propertyName];
            }
            catch (ManagementException)
            {
                return null;
            }
        }

        private static string GetWmiString(ManagementBaseObject wmiObject, string propertyName)
        {
            return Convert.ToString(GetWmiValue(wmiObject, propertyName), CultureInfo.InvariantCulture) ?? string.Empty;
        }

        private static ManagementObject GetFirstRelatedObject(ManagementObject source, string relatedClass, string relationshipClass)
        {
            foreach (ManagementObject related in source.GetRelated(relatedClass, relationshipClass, null, null, null, null, false, null))
            {
                return related;
            }
            return null;
        }

        private static string EscapeWqlString(string value) => (value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");

        private static bool TryParseNonNegativeInt(string value, out int number)
        {
            return int.TryParse(value?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number) && number >= 0;
        }

        /// <summary>"IDE" or "SCSI" for a controller named by the INI, PowerShell or a WMI resource subtype.</summary>
        private static string NormalizeControllerType(string controllerType)
        {
            string value = (controllerType ?? string.Empty).Trim();
            if (value.IndexOf("SCSI", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return "SCSI";
            }
            if (value.IndexOf("IDE", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return "IDE";
            }
            return value;
        }

        /// <summary>IDE disks come before SCSI disks, and both before any other kind.</summary>
        private static int GetControllerTypeSortOrder(string controllerType)
        {
            switch (NormalizeControllerType(controllerType))
            {
                case "IDE": return 0;
                case "SCSI": return 1;
                default: return 2;
            }
        }

        /// <summary>Free bytes of the volume that holds folder; works for UNC paths. 0 when it cannot be read.</summary>
        public static long FreeSpace(string folder)
        {
            try
            {
                if (GetDiskFreeSpaceEx(folder, out ulong available, out ulong total, out ulong free))
                {
                    return (long)available;
                }
            }
            catch (Exception ex)
            {
                writetrace("Error in FreeSpace: " + ex.Message);
            }
            return 0;
        }

        private static long GetAvailableFreeSpace(string path)
        {
            if (path.StartsWith("\\\\"))
            {
                return FreeSpace(path);
            }
            return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path))).AvailableFreeSpace;
        }

        /// <summary>Sets drive to the root of the first fixed drive with at least size bytes free; leaves it empty when none has.</summary>
        public void getdrivefreespace(long size, ref string drive)
        {
            DriveInfo found = GetFixedLogicalDrive(size);
            drive = found == null ? string.Empty : found.RootDirectory.FullName;
        }

        /// <summary>The virtual size of a VHD/VHDX disk file; fallback when it cannot be read.</summary>
        private static long GetVirtualDiskCapacity(string path, long fallback)
        {
            try
            {
                string extension = Path.GetExtension(path).ToLowerInvariant();
                IDVirtualDiskConvert.VirtualDisk disk = extension == ".vhd" || extension == ".avhd"
                    ? new IDVirtualDiskConvert.Vhd.Disk(path, FileAccess.Read)
                    : extension == ".vhdx" || extension == ".avhdx" ? (IDVirtualDiskConvert.VirtualDisk)new IDVirtualDiskConvert.Vhdx.Disk(path, FileAccess.Read) : null;
                if (disk != null)
                {
                    using (disk)
                    {
                        return disk.Capacity;
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace("GetVirtualDiskCapacity: " + path + " :: " + ex.Message);
            }
            return fallback;
        }

        /// <summary>Creates an empty dynamic VHD or VHDX (chosen by the file's extension) of the given virtual size.</summary>
        public static bool CreateEmptyHyperVDiskByFileExtension(string path, long size)
        {
            try
            {
                string extension = Path.GetExtension(path).TrimStart('.').ToLowerInvariant();
                if (extension == "avhd" || extension == "avhdx")
                {
                    extension = extension.Substring(1);
                }
                var option = DiskConversonOptionSelector.GetSpecificDiskConversion(extension, true);
                using (FileStream stream = File.Create(path))
                using (option.CreateEmptyDisk(stream, size).Content)
                {
                }
                return true;
            }
            catch (Exception ex)
            {
                writetrace("CreateEmptyHyperVDiskByFileExtension: " + path + " :: " + ex.Message);
                try
                {
                    File.Delete(path);
                }
                catch (Exception)
                {
                }
                return false;
            }
        }

        /// <summary>Runs a helper (net.exe to start or stop vmms) hidden, waiting for it when wait is set.</summary>
        public static void executecancel_restore(string exepath, string arguments, bool wait)
        {
            try
            {
                var info = new ProcessStartInfo(exepath, arguments) { UseShellExecute = false, CreateNoWindow = true, ErrorDialog = false };
                using (Process process = Process.Start(info))
                {
                    if (wait)
                    {
                        process.WaitForExit();
                    }
                    writetrace("executecancel_restore: " + exepath + " " + arguments);
                }
            }
            catch (Exception ex)
            {
                writetrace("Error in executecancel_restore: " + ex.Message);
            }
        }

        /// <summary>Gives the VM's account (NT VIRTUAL MACHINE\id) full control of a file it uses.</summary>
        public static void GrantVmAccessToFile(string vmId, string path)
        {
            try
            {
                FileSecurity security = File.GetAccessControl(path);
                security.AddAccessRule(new FileSystemAccessRule("NT VIRTUAL MACHINE\\" + vmId, FileSystemRights.FullControl, AccessControlType.Allow));
                File.SetAccessControl(path, security);
            }
            catch (Exception ex)
            {
                writetrace("GrantVmAccessToFile: " + path + " :: " + ex.Message);
            }
        }

        /// <summary>Records a backed-up disk file of the VM in the INI (section vmid, key backupvhd).</summary>
        public static void writebackupvhd(string filename, string vmid, string inipath)
        {
            writeini_append(inipath, vmid, "backupvhd", filename);
        }

        /// <summary>
        /// Version of the VM's configuration (e.g. 9.0), from its current settings; errmsg tells
        /// why it is empty.
        /// </summary>
        public static string get_VmConfigurationVersion(string vmid, ref string errmsg)
        {
            try
            {
                ManagementScope scope = new ManagementScope(@"root\virtualization\v2");
                using (ManagementObject vm = WmiUtilities.GetVirtualMachine(vmid, scope))
                {
                    if (vm == null)
                    {
                        errmsg = "Virtual machine not found: " + vmid;
                        return string.Empty;
                    }
                    using (ManagementObject settings = WmiUtilities.GetVirtualSystemSettingData(vm))
                    {
                        return GetWmiString(settings, "Version");
                    }
                }
            }
            catch (Exception ex)
            {
                errmsg = ex.Message;
                return string.Empty;
            }
        }

        /// <summary>True when the VM exists on this host; vmStatus is its EnabledState (2 running, 3 off).</summary>
        public bool checkvmid(string vmid, ref ushort vmStatus)
        {
            try
            {
                using (ManagementObject vm = WmiUtilities.GetVirtualMachine(vmid, new ManagementScope(@"root\virtualization\v2")))
                {
                    if (vm == null || !string.Equals((string)vm["Name"], vmid, StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }
                    vmStatus = Convert.ToUInt16(vm["EnabledState"]);
                    return true;
                }
            }
            catch (Exception ex)
            {
                writetrace("Error in checkvmid: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// True when the VM has a recovery checkpoint (the kind a backup leaves); with remove set,
        /// removes those checkpoints.
        /// </summary>
        public static bool IsRecoveryCheckPointExist(string vmname, string vmid, bool remove)
        {
            bool found = false;
            try
            {
                using (PowerShell ps = PowerShell.Create())
                {
                    ps.AddCommand("Get-VMSnapshot").AddParameter("VMName", vmname);
                    foreach (PSObject snapshot in ps.Invoke())
                    {
                        string snapshotVmId = Convert.ToString(snapshot.Properties["VMId"].Value);
                        string name = Convert.ToString(snapshot.Properties["Name"].Value);
                        if (!string.Equals(snapshotVmId, vmid, StringComparison.OrdinalIgnoreCase) || name == "" ||
                            !Convert.ToString(snapshot.Properties["SnapshotType"].Value).ToLower().Contains("recovery"))
                        {
                            continue;
                        }
                        found = true;
                        writetrace("Recovery checkpoint: " + name);
                        if (remove)
                        {
                            using (PowerShell removal = PowerShell.Create())
                            {
                                removal.AddCommand("Remove-VMSnapshot").AddParameter("VMName", vmname).AddParameter("Name", name).Invoke();
                                foreach (ErrorRecord error in removal.Streams.Error)
                                {
                                    writetrace("Remove-VMSnapshot: " + error);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace("Error in IsRecoveryCheckPointExist: " + ex);
            }
            return found;
        }

        /// <summary>Gives the newest checkpoint of the VM the name elementName.</summary>
        public static bool RenameSnapshot(string vmName, string elementName)
        {
            try
            {
                PSObject newest;
                using (PowerShell ps = PowerShell.Create())
                {
                    newest = ps.AddCommand("Get-VMSnapshot").AddParameter("VMName", vmName).Invoke()
                        .OrderBy(s => Convert.ToDateTime(s.Properties["CreationTime"].Value, CultureInfo.InvariantCulture)).LastOrDefault();
                }
                if (newest == null)
                {
                    return false;
                }
                using (PowerShell ps = PowerShell.Create())
                {
                    ps.AddCommand("Rename-VMSnapshot").AddParameter("VMName", vmName)
                        .AddParameter("Name", Convert.ToString(newest.Properties["Name"].Value)).AddParameter("NewName", elementName).Invoke();
                    return !ps.HadErrors;
                }
            }
            catch (Exception ex)
            {
                writetrace("Error in RenameSnapshot: " + ex.Message);
                return false;
            }
        }

        /// <summary>The hard disk paths (HostResource) attached to the VM's current settings and its checkpoints.</summary>
        private static List<string> GetAttachedDiskPaths(ManagementScope scope, string vmid)
        {
            var paths = new List<string>();
            using (ManagementObject vm = WmiUtilities.GetVirtualMachine(vmid, scope))
            {
                if (vm == null)
                {
                    return paths;
                }
                foreach (ManagementObject settings in vm.GetRelated("Msvm_VirtualSystemSettingData"))
                {
                    foreach (ManagementObject disk in settings.GetRelated("Msvm_StorageAllocationSettingData", "Msvm_VirtualSystemSettingDataComponent", null, null, null, null, false, null))
                    {
                        string[] hostResource = disk["HostResource"] as string[];
                        if (Convert.ToUInt16(disk["ResourceType"]) == 31 && hostResource != null && hostResource.Length > 0 && hostResource[0].Length > 3 &&
                            !paths.Contains(hostResource[0], StringComparer.OrdinalIgnoreCase))
                        {
                            paths.Add(hostResource[0]);
                        }
                    }
                }
            }
            return paths;
        }

        /// <summary>
        /// The disk paths of the VM (current settings and checkpoints). A path that the disk table
        /// does not hold yet is added under its own name; one whose file is missing sets
        /// ndisknot_found.
        /// </summary>
        public static List<string> GetVMMachines_Path(string strVirtualString, string vmid, ref Hashtable hard_disk)
        {
            List<string> paths = new List<string>();
            try
            {
                paths = GetAttachedDiskPaths(new ManagementScope(strVirtualString.TrimStart('\\')), vmid);
                foreach (string path in paths)
                {
                    if (!File.Exists(path))
                    {
                        writetrace("GetVMMachines_Path: disk not found " + path);
                        ndisknot_found = true;
                    }
                    bool known = hard_disk.Keys.Cast<object>().Any(k => string.Equals(k.ToString(), path, StringComparison.OrdinalIgnoreCase)) ||
                        hard_disk.Values.Cast<object>().Any(v => v.ToString().Split(ch_6).Contains(path, StringComparer.OrdinalIgnoreCase));
                    if (!known)
                    {
                        hard_disk.Add(path, path);
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace("Error in GetVMMachines_Path: " + ex);
            }
            return paths;
        }

        /// <summary>
        /// Adds each disk chain of the VM to diskCollection: the key is the chain's base disk, the
        /// value the base disk itself (no children) or its children from the base up, each
        /// followed by ch_6.
        /// </summary>
        public static void GetVMMachinesvhdrecursive(string vmname, string vmid, ref Hashtable diskCollection)
        {
            try
            {
                ManagementScope scope = new ManagementScope(@"root\virtualization\v2");
                using (ManagementObject vm = WmiUtilities.GetVirtualMachine(vmid, scope))
                using (ManagementObject settings = WmiUtilities.GetVirtualSystemSettingData(vm))
                {
                    foreach (ManagementObject disk in settings.GetRelated("Msvm_StorageAllocationSettingData", "Msvm_VirtualSystemSettingDataComponent", null, null, null, null, false, null))
                    {
                        string[] hostResource = disk["HostResource"] as string[];
                        if (Convert.ToUInt16(disk["ResourceType"]) != 31 || hostResource == null || hostResource.Length == 0)
                        {
                            continue;
                        }
                        string baseDisk = hostResource[0];
                        string children = string.Empty;
                        for (string parent = GetParentDiskPath(scope, baseDisk); parent.Length > 0; parent = GetParentDiskPath(scope, baseDisk))
                        {
                            children = baseDisk + ch_6 + children;
                            baseDisk = parent;
                        }
                        string existing = diskCollection.Keys.Cast<object>().Select(k => k.ToString())
                            .FirstOrDefault(k => string.Equals(k, baseDisk, StringComparison.OrdinalIgnoreCase));
                        if (existing == null)
                        {
                            diskCollection.Add(baseDisk, children.Length == 0 ? baseDisk : children);
                        }
                        else if (children.Length > 0)
                        {
                            writetrace("GetVMMachinesvhdrecursive: second chain on " + baseDisk + ": " + children);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace("Exception in GetVMMachinesvhdrecursive: " + ex);
            }
        }

        /// <summary>The XML settings of a virtual hard disk, from the image management service; null on failure.</summary>
        private static XmlDocument GetVirtualHardDiskSettings(ManagementScope scope, string path)
        {
            using (ManagementObject imageService = GetServiceObject(scope, "Msvm_ImageManagementService"))
            {
                ManagementBaseObject inParams = imageService.GetMethodParameters("GetVirtualHardDiskSettingData");
                inParams["Path"] = path;
                ManagementBaseObject outParams = imageService.InvokeMethod("GetVirtualHardDiskSettingData", inParams, null);
                if (!WmiUtilities.ValidateOutput(outParams, scope))
                {
                    return null;
                }
                var settings = new XmlDocument { XmlResolver = null };
                settings.LoadXml((string)outParams["SettingData"]);
                return settings;
            }
        }

        private static string GetDiskSetting(XmlDocument settings, string name)
        {
            return settings?.SelectSingleNode("//PROPERTY[@NAME = '" + name + "']/VALUE/child::text()")?.Value ?? string.Empty;
        }

        private static string GetParentDiskPath(ManagementScope scope, string path)
        {
            return GetDiskSetting(GetVirtualHardDiskSettings(scope, path), "ParentPath");
        }

        /// <summary>Virtual size (bytes, as text) and format (VHD/VHDX) of a disk; left empty when they cannot be read.</summary>
        public static void GetVirtualHardDiskInfo_ForBackup(string path, ref string virtualSize, ref string format)
        {
            try
            {
                XmlDocument settings = GetVirtualHardDiskSettings(new ManagementScope(@"root\virtualization\v2"), path);
                virtualSize = GetDiskSetting(settings, "MaxInternalSize");
                string formatValue = GetDiskSetting(settings, "Format");
                format = formatValue == "2" ? "VHD" : formatValue == "3" ? "VHDX" : formatValue;
            }
            catch (Exception ex)
            {
                writetrace("Error in GetVirtualHardDiskInfo_ForBackup: " + ex.Message);
            }
        }

        /// <summary>Export settings that copy the VM's configuration only: no disks, no runtime state.</summary>
        private string GetConfigOnlyVirtualSystemExportSettingDataInstance(ManagementScope scope)
        {
            using (ManagementClass settingsClass = new ManagementClass(scope, new ManagementPath("Msvm_VirtualSystemExportSettingData"), null))
            using (ManagementObject settings = settingsClass.CreateInstance())
            {
                settings["CopySnapshotConfiguration"] = 0;
                settings["CopyVmRuntimeInformation"] = false;
                settings["CopyVmStorage"] = false;
                settings["CreateVmExportSubdirectory"] = false;
                return settings.GetText(TextFormat.CimDtd20);
            }
        }

        /// <summary>Exports the VM's configuration into exportFolder; false (with errmsg) when the export failed or wrote nothing.</summary>
        public bool exportsnapshot(string vmname, string vmid, string exportFolder, string inipath, ref string errmsg)
        {
            bool exported = exportsnapshot_new(vmname, vmid, exportFolder, inipath) && Directory.Exists(exportFolder) && Directory.EnumerateFiles(exportFolder, "*", SearchOption.AllDirectories).Any();
            if (!exported)
            {
                errmsg = "Configuration of " + vmname + " could not be exported";
            }
            return exported;
        }

        /// <summary>
        /// Records the exported configuration files in the INI: the file names of the copies in the
        /// backup ([Virtual Machines]/[Snapshots] configfile, the folders in [Config_dir] Path_dir,
        /// the VM's own .vmcx in [Config] ConfigurationFile) and where each came from on the host
        /// ([Source Config] VirtualMachineFiles/SnapshotFiles); lists are joined by ch_6.
        /// </summary>
        public void Write_Configfile(string configFolder, string inipath)
        {
            try
            {
                var folders = new List<string>();
                foreach (var part in new[] { new { Folder = "Virtual Machines", Key = "VirtualMachineFiles" }, new { Folder = "Snapshots", Key = "SnapshotFiles" } })
                {
                    string folder = Path.Combine(configFolder, part.Folder);
                    if (!Directory.Exists(folder))
                    {
                        continue;
                    }
                    folders.Add(part.Folder);
                    string[] names = Directory.GetFiles(folder).Select(Path.GetFileName).ToArray();
                    string sources = string.Join(ch_6.ToString(), names.Select(n => GetConfigurationDataRoot(Path.GetFileNameWithoutExtension(n)).TrimEnd('\\') + "\\" + part.Folder + "\\" + n));
                    writeini(inipath, part.Folder, "configfile", string.Join(ch_6.ToString(), names));
                    writeini(inipath, "Source Config", part.Key, sources);
                    string vmcx = names.FirstOrDefault(n => n.EndsWith(".vmcx", StringComparison.OrdinalIgnoreCase));
                    if (part.Folder == "Virtual Machines" && vmcx != null)
                    {
                        writeini(inipath, "Config", "ConfigurationFile", part.Folder + "\\" + vmcx);
                    }
                }
                writeini(inipath, "Config_dir", "Path_dir", string.Join(ch_6.ToString(), folders));
            }
            catch (Exception ex)
            {
                writetrace("Error in Write_Configfile: " + ex);
            }
        }

        /// <summary>The folder that holds the configuration of the VM (or checkpoint) with this id.</summary>
        private static string GetConfigurationDataRoot(string id)
        {
            ManagementScope scope = new ManagementScope(@"root\virtualization\v2");
            using (var searcher = new ManagementObjectSearcher(scope, new ObjectQuery("SELECT * FROM Msvm_VirtualSystemSettingData WHERE VirtualSystemIdentifier = '"
                + EscapeWqlString(id) + "' OR InstanceID = 'Microsoft:" + EscapeWqlString(id) + "'")))
            {
                foreach (ManagementObject settings in searcher.Get())
                {
                    return GetWmiString(settings, "ConfigurationDataRoot");
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Imports the VM from its configuration after disconnecting the network adapters that
        /// Compare-VM reports as incompatible; newvmid gets the imported VM's id.
        /// </summary>
        public bool removenetworkadapterandexecute(string vhdsource, string vhddestination, string configpath, string virtualmachinepath, ref string newvmid, ref string error)
        {
            try
            {
                using (PowerShell ps = PowerShell.Create())
                {
                    ps.AddScript(@"param($path, $vhdSource, $vhdDestination, $vmPath)
$report = Compare-VM -Path $path -Copy -GenerateNewId -VhdSourcePath $vhdSource -VhdDestinationPath $vhdDestination -VirtualMachinePath $vmPath
$report.Incompatibilities | Where-Object { $_.Source -is [Microsoft.HyperV.PowerShell.VMNetworkAdapter] } | ForEach-Object { $_.Source | Disconnect-VMNetworkAdapter }
(Import-VM -CompatibilityReport $report).Id")
                        .AddParameter("path", configpath).AddParameter("vhdSource", vhdsource).AddParameter("vhdDestination", vhddestination).AddParameter("vmPath", virtualmachinepath);
                    PSObject id = ps.Invoke().FirstOrDefault();
                    foreach (ErrorRecord record in ps.Streams.Error)
                    {
                        error += record.ToString();
                    }
                    if (id == null)
                    {
                        return false;
                    }
                    newvmid = id.ToString();
                    string importedId = newvmid;
                    rollbackManager.Register("Remove: " + importedId, () => remove_vm_new(importedId, string.Empty));
                    return true;
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                writetrace("Error in removenetworkadapterandexecute: " + ex);
                return false;
            }
        }

        /// <summary>Attaches a restored disk to the VM with id newvmid (controller entry id of the INI).</summary>
        public void attach_IDE_CONTROLLER_newvm(string newvmid, string id, string diskPath)
        {
            try
            {
                using (PowerShell ps = PowerShell.Create())
                {
                    ps.AddCommand("Get-VM").AddParameter("Id", new Guid(newvmid)).AddCommand("Add-VMHardDiskDrive").AddParameter("Path", diskPath).Invoke();
                    foreach (ErrorRecord record in ps.Streams.Error)
                    {
                        writetrace("attach_IDE_CONTROLLER_newvm " + id + ": " + record);
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace("Error in attach_IDE_CONTROLLER_newvm: " + ex);
            }
        }

        /// <summary>
        /// Attaches the backed-up disks (INI [Allvhds] list), restored into vhddestinationpath,
        /// to the new VM; true when each one that is not attached yet could be attached.
        /// </summary>
        public bool attachidescscicontroller(string backupfolder, string inipath, string newvmid, string vmid, string vhddestinationpath, string vmname)
        {
            bool attachedAll = true;
            List<string> attached = GetAttachedDiskPaths(new ManagementScope(@"root\virtualization\v2"), newvmid);
            foreach (string disk in readini(inipath, "Allvhds", "list", "").Split(ch_6).Where(d => d.Trim().Length > 0))
            {
                string restored = Path.Combine(vhddestinationpath, getlastindexvhd(disk));
                if (!File.Exists(restored) || attached.Any(a => string.Equals(Path.GetFileName(a), Path.GetFileName(restored), StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }
                using (PowerShell ps = PowerShell.Create())
                {
                    ps.AddCommand("Get-VM").AddParameter("Id", new Guid(newvmid)).AddCommand("Add-VMHardDiskDrive").AddParameter("Path", restored).Invoke();
                    foreach (ErrorRecord record in ps.Streams.Error)
                    {
                        writetrace("attachidescscicontroller " + restored + ": " + record);
                        attachedAll = false;
                    }
                }
            }
            return attachedAll;
        }

        /// <summary>
        /// For a backup whose disks share names (each stored under a folder named after its host
        /// path), maps each controller entry of the INI ([Attach_controller] ID) to the backed-up
        /// disk file to attach; false when one is missing.
        /// </summary>
        public bool Multiple_disk_child_merge(string vmname, string vmid, string backupfolder, ref Hashtable controllerDisks)
        {
            string inipath = Path.Combine(backupfolder, "backup.ini");
            bool allFound = true;
            foreach (string id in readini(inipath, "Attach_controller", "ID", "").Split('#').Where(i => i.Length > 0))
            {
                string disk = readini(inipath, "Attach_disk", id, "").Replace(":", "");
                string file = Path.Combine(backupfolder, disk);
                if (disk.Length > 0 && File.Exists(file))
                {
                    controllerDisks[id] = file;
                }
                else
                {
                    writetrace("Multiple_disk_child_merge: no backed-up disk for controller " + id + " (" + disk + ")");
                    allFound = false;
                }
            }
            return allFound && controllerDisks.Count > 0;
        }

        /// <summary>Undoes an express restore that failed: removes the VM it created and the disks it wrote.</summary>
        private void RollbackFailedExpressRestore(ExpressCreateVMDetails details)
        {
            rollbackManager.Rollback();
            if (rollbackManager.HasErrors)
            {
                writetrace(string.Format("Error while rolling back:: {0}", rollbackManager.RollbackErrors));
            }
            rollbackManager.Clear(false);
            if (details.IsRestoreAsVM && !details.IsOverWrite && !string.IsNullOrEmpty(details.VMID_CreatedVM))
            {
                remove_vm_new(details.VMID_CreatedVM, details.CreatedVMName);
                details.VMID_CreatedVM = string.Empty;
            }
        }
    }
}
