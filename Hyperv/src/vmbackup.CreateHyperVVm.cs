/*
 * Gets a Hyper-V virtual machine ready to receive restored disks. It either checks and reuses an
 * existing VM or creates a new one, and reports the outcome through ref parameters. Both methods
 * open one PowerShell runspace, pass it to every helper (GetVM, GetVMState, GetVMDiskInfo,
 * CreateNewVM and the rest) and dispose it in finally, so the runspace lasts for one call only.
 * For an existing VM the steps are: check the power state against behavioursOption, read the INI
 * config, compare configuration versions with the host, delete checkpoints, then map each backup
 * disk key to a host disk path in mappedDisk and require a one-to-one match. For a new VM the
 * steps are: sum the backup sizes, find storage with room, read the INI config, check versions and
 * call CreateNewVM, whose non-empty return becomes vmId.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using Microsoft.Win32;
using System.Security.Principal;
using Hyperv;

using System.Management.Automation.Runspaces;
using System.Management.Automation;
using System.Text.RegularExpressions;
using System.Linq;


namespace Hyperv
{
    public partial class vmbackup
    {
        /// <summary>
        /// Restores into an existing VM when one named vmName is found and isRestoreAsNew is false,
        /// and creates a new VM otherwise. Returns true only when the end of either branch is
        /// reached, with vmId set. Every other exit returns false with a message in error. isIgnore
        /// is true only when the VM was not Off and behavioursOption is IgnoreAndContinue.
        /// mappedDisk gets backup-key-to-host-path pairs on the existing-VM branch and is passed by
        /// ref to CreateNewVM on the other.
        /// </summary>
        public bool Create_HyperV_VM(string vmName, string iniFilePath, ref string vmId,
           Dictionary<string, long> backupDisks, ref string error, ref Dictionary<string, string> mappedDisk, ref bool isIgnore, string behavioursOption, bool isRestoreAsNew = false)
        {
            // Reset first, so that only the IgnoreAndContinue path below can report true.
            isIgnore = false;
            // Result flag returned at the end: it is set true only at the end of either branch,
            // and the catch sets it back to false.
            bool Vm_NotExists = false;
            // Declared outside try so that finally can dispose it even when Open or a later call
            // throws.
            Runspace runspace = null;
            writetrace("[Create_HyperV_VM] : Entered in Create_HyperV_VM");
            // Checked before any runspace is opened, so an empty or whitespace name returns false
            // without touching Hyper-V; this return sits outside try and writes no RetStats trace.
            if (string.IsNullOrWhiteSpace(vmName))
            {
                error = "VM name is not valid or empty";
                writetrace("error: " + error);
                return Vm_NotExists;
            }
    
            try
            {
                // One local runspace serves every helper call below; each early return inside try
                // still passes through finally, which disposes it.
                runspace = RunspaceFactory.CreateRunspace();
                runspace.Open();
                writetrace(string.Format("[Create_HyperV_VM] : isRestoreAsNew :: {0}", isRestoreAsNew));
                // Looked up once. Null means no VM of this name, which sends the call to the
                // create branch even when isRestoreAsNew is false.
                PSObject existingVM = GetVM(runspace, vmName);

                // Example: isRestoreAsNew false and a VM found leads to an in-place restore.
                // isRestoreAsNew true, whether or not a VM was found, leads to a new VM; this
                // branch makes no name clash check.
                if (!isRestoreAsNew && existingVM != null)
                {
                    // The state is compared as the exact string "Off"; any other value goes
                    // through behavioursOption.
                    string vmState = GetVMState(runspace, vmName);
                    writetrace("vmState :: " + vmState);
                    writetrace("behavioursOption :: " + behavioursOption);
                    if (vmState != "Off")
                    {
                        // PowerOffAndRestore stops the VM and carries on; the state is not read
                        // again afterwards.
                        if (behavioursOption == "PowerOffAndRestore")
                        {
                            VmTurnedOff(runspace, vmName);
                            writetrace(vmName + " is turned Off.");
                        }
                        else if (behavioursOption == "IgnoreAndContinue")
                        {
                            // The only path that sets isIgnore to true; the message tells the
                            // caller this machine is being skipped.
                            error = "Virtual machine is in " + vmState + " state. It must be powered off. Skipping this machine.";
                            isIgnore = true;
                            return false;
                        }
                        else
                        {
                            // Any other option, including null or an unknown value, fails the
                            // restore while the VM is not Off.
                            error = "Virtual machine is in " + vmState + " state. It must be powered off.";
                            writetrace("error :: " + error);
                            return false;
                        }
                    }
                    // Cleared so that only pairs built by the loop below are counted when
                    // mappedDisk.Count is compared with matchedDisks.Count.
                    mappedDisk.Clear();
                    // Keeps only backup entries whose key, split on '/', has a segment equal to
                    // vmName ignoring case, then strips a trailing _IBVER plus three digits from
                    // each key. Example: "store/VM1/data.vhdx_IBVER002" with vmName "vm1" becomes
                    // "store/VM1/data.vhdx", while a segment "VM10" would not match. Two keys that
                    // reduce to the same text make ToDictionary throw, and the catch reports that
                    // as the error.
                    Dictionary<string, long> matchedDisks = backupDisks
                   .Where(kvp => kvp.Key.Split('/').Any(seg => seg.Equals(vmName, StringComparison.OrdinalIgnoreCase)))
                   .ToDictionary(kvp => Regex.Replace(kvp.Key, @"_IBVER\d{3}$", ""), kvp => kvp.Value);
                    // An empty result means no backup entry belongs to this VM, so there is
                    // nothing to map.
                    if (matchedDisks.Count == 0)
                    {
                        error = "Backup disk count is zero";
                        writetrace("error :: " + error);
                        return false;
                    }

                    string storageLocation = string.Empty;
                    string vmswitchName = string.Empty;
                    // The switch name found here is handed to ReadVMConfigFromIni, so this call
                    // must come first.
                    GetExistingVMSwitchName(runspace, ref error, ref vmswitchName);
                    // storageLocation is filled by ref here; on this branch only vmConfig's null
                    // check, ConfigVersion and Generation are used afterwards.
                    HyperVVMConfig vmConfig = ReadVMConfigFromIni(iniFilePath, vmName, ref storageLocation, vmswitchName);
                    if (vmConfig == null)
                    {
                        error = "Failed to read VM configuration from INI file";
                        writetrace("error :: " + error);
                        return false;
                    }
                    // An empty result skips the version comparison and only logs a warning.
                    string hostSupportedVersions = GetHostSupportedVersions(runspace);
                    if (!string.IsNullOrEmpty(hostSupportedVersions))
                    {
                        writetrace("Maxmimum SupportedConfig ByHost :: " + hostSupportedVersions + ",  vmConfig:: " + vmConfig.ConfigVersion);
                        // Version.Parse needs at least major.minor; a single number or other text
                        // it cannot parse throws, and the catch turns that into the error.
                        Version requiredVersion = Version.Parse(vmConfig.ConfigVersion);
                        Version hostMaxVersion = Version.Parse(hostSupportedVersions);
                        // Only major and minor are compared. Example: host 9.0 with backup 10.0,
                        // or host 8.0 with backup 8.3, counts as too new; host 9.0 with backup
                        // 9.0.1 does not.
                        if (hostMaxVersion.Major < requiredVersion.Major ||
                            (hostMaxVersion.Major == requiredVersion.Major && hostMaxVersion.Minor < requiredVersion.Minor))
                        {
                            // A too-new config is fatal only for generation 2 on a host whose
                            // major is below 5. Example: host 4.0 with backup 5.0 fails, while
                            // host 8.0 with backup 9.0 only warns.
                            if (vmConfig.Generation == 2 && hostMaxVersion.Major < 5)
                            {
                                error = "Generation 2 virtual machine needs host configuration version 5.0 or above, this host supports only " + hostSupportedVersions;
                                writetrace("error :: " + error);
                                return false;
                            }
                            // configuration version of the VM exceeds the max of the target host - this doesn't necessarily mean that the VM cannot be created
                            // and hence moving it to a warning
                            writetrace("[WARNING] Backed up configuration version " + vmConfig.ConfigVersion + " is above the host maximum " + hostSupportedVersions + ". The VM will be created at the host version, continuing.");
                        }

                    }
                    else
                    {
                        writetrace("[WARNING] Unable to determine the Host supported version, continuing...");
                    }
                    // Disks attached to the existing VM; each entry's Path and Size feed the
                    // matching below.
                    List<HyperVDiskInfo> hostDisks = GetVMDiskInfo(runspace, vmName);
                    if (hostDisks.Count == 0)
                    {
                        error = "No disks found attached to the VM";
                        writetrace("error :: " + error);
                        return false;
                    }

                    // Checkpoints are removed before disks are mapped. As in the express path,
                    // the restore stops if deletion failed.
                    bool snapshotsDeleted = DeleteExistingSnapshotsPreRestore(runspace, vmName, null);
                    writetrace("Snapshot deletion result: " + snapshotsDeleted.ToString());
                    // On failure the cancel state picks the message: isCancelinProgress is read
                    // first, and checkforRestorecancel is called only when it is false.
                    if (!snapshotsDeleted)
                    {
                        if (isCancelinProgress || checkforRestorecancel())
                        {
                            error = "User cancelled the restore operation";
                        }
                        else
                        {
                            error = "The existing checkpoints of the virtual machine could not be removed and merged. Remove them manually and run the restore again.";
                        }
                        writetrace("error :: " + error);
                        return false;
                    }

                    // mapped refers to the same dictionary as mappedDisk, so entries added inside
                    // the loop are seen at once by the already-mapped test in the lambda.
                    Dictionary<string, string> mapped = mappedDisk;
                    foreach (var entry in matchedDisks)
                    {
                        // Only the file-name part of the stripped key is compared with host disk
                        // file names; folders play no part.
                        string diskName = Path.GetFileName(entry.Key);
                        writetrace(string.Format("diskname :: {0}, disksize:: {1}", diskName, entry.Value));

                        // The match is by exact file name. Only the first host disk whose size is
                        // at least the backup size is taken, and a host disk already mapped to
                        // another backup entry is skipped.
                        HyperVDiskInfo matchedDisk = hostDisks.FirstOrDefault(d =>
                            string.Equals(Path.GetFileName(d.Path), diskName, StringComparison.OrdinalIgnoreCase) &&
                            d.Size >= entry.Value &&
                            !mapped.Values.Any(p => string.Equals(p, d.Path, StringComparison.OrdinalIgnoreCase)));

                        // A backup entry with no match is skipped here and caught by the count
                        // check after the loop. Example: a backup data.vhdx of 40 GB against a
                        // host data.vhdx of 30 GB stays unmapped.
                        if (matchedDisk != null)
                        {
                            writetrace("diskpath :: " + matchedDisk.Path);
                            // Keys are unique because matchedDisks is a dictionary, and the Clear
                            // above removed earlier entries, so Add meets no duplicate here.
                            mappedDisk.Add(entry.Key, matchedDisk.Path);
                            writetrace(string.Format("mappedDiskCount :: {0}", mappedDisk.Count));
                        }
                    }

                    // Every backup disk must have found its own host disk. One miss fails the
                    // whole restore, after the checkpoints above were already deleted.
                    if (mappedDisk.Count != matchedDisks.Count)
                    {
                        error = "Not all disks could be mapped. Size mismatch or disks not found.";
                        writetrace("error :: " + error);
                        return false;
                    }
                    List<string> mappedDiskPaths = mappedDisk.Values.ToList();

                    // The reverse check lists, by file name, host disks that no mapping uses.
                    // Example: the host has os.vhdx and data.vhdx but the backup has only os.vhdx,
                    // so data.vhdx is reported and the VM must be restored as new.
                    List<string> missingDisks = hostDisks
                    .Where(d => !mappedDiskPaths.Any(mapped => string.Equals(mapped, d.Path, StringComparison.OrdinalIgnoreCase)))
                    .Select(d => Path.GetFileName(d.Path))
                    .ToList();

                    if (missingDisks.Count > 0)
                    {
                        error = "Disk mismatch, the virtual machine has " + hostDisks.Count + " disk(s) and this backup has " + matchedDisks.Count + ". " + string.Join(", ", missingDisks) + " is not part of the backup. Restore it as a new virtual machine.";
                        writetrace("error :: " + error);
                        return false;
                    }
                    // The VMId property of the object GetVM returned becomes vmId; the existing VM
                    // is reused, not created.
                    vmId = existingVM.Properties["VMId"].Value.ToString();
                    Vm_NotExists = true;
                }
                else
                {
                    // The space asked for is the total of every backupDisks value, not only this
                    // VM's. Example: 20 and 40 give 60. Enumerable.Sum on long throws on overflow,
                    // which the catch reports.
                    long totalDiskSize = backupDisks.Sum(d => d.Value);
                    if (totalDiskSize == 0)
                    {
                        error = "Total backup disk size is zero";
                        writetrace("error :: " + error);
                        return false;
                    }

                    // Yields a path with room for totalDiskSize, or an empty string when nothing
                    // fits.
                    string storageLocationPath = GetStoragePathWithSpace(runspace, totalDiskSize);
                    if (string.IsNullOrEmpty(storageLocationPath))
                    {
                        error = "No suitable storage location found with enough space";
                        writetrace("error :: " + error);
                        return false;
                    }

                    // storageLocation read from the INI goes to CreateNewVM as its last argument,
                    // separate from the path chosen by free space.
                    string storageLocation = string.Empty;
                    string vmswitchName = string.Empty;
                    GetExistingVMSwitchName(runspace, ref error, ref vmswitchName);
                    HyperVVMConfig vmConfig = ReadVMConfigFromIni(iniFilePath, vmName, ref storageLocation, vmswitchName);
                    if (vmConfig == null)
                    {
                        error = "Failed to read VM configuration from INI file";
                        writetrace("error :: " + error);
                        return false;
                    }
                    string hostSupportedVersions = GetHostSupportedVersions(runspace);
                    if (!string.IsNullOrEmpty(hostSupportedVersions))
                    {
                        writetrace("Maxmimum SupportedConfig ByHost :: " + hostSupportedVersions + ",  vmConfig:: " + vmConfig.ConfigVersion);
                        Version requiredVersion = Version.Parse(vmConfig.ConfigVersion);
                        Version hostMaxVersion = Version.Parse(hostSupportedVersions);
                        if (hostMaxVersion.Major < requiredVersion.Major ||
                            (hostMaxVersion.Major == requiredVersion.Major && hostMaxVersion.Minor < requiredVersion.Minor))
                        {
                            if (vmConfig.Generation == 2 && hostMaxVersion.Major < 5)
                            {
                                error = "Generation 2 virtual machine needs host configuration version 5.0 or above, this host supports only " + hostSupportedVersions;
                                writetrace("error :: " + error);
                                return false;
                            }
                            // configuration version of the VM exceeds the max of the target host - this doesn't necessarily mean that the VM cannot be created
                            // and hence moving it to a warning
                            writetrace("[WARNING] Backed up configuration version " + vmConfig.ConfigVersion + " is above the host maximum " + hostSupportedVersions + ". The VM will be created at the host version, continuing.");
                        }

                    }
                    else
                    {
                        writetrace("[WARNING] Unable to determine the Host supported version, going forth with the maximum supported version available to create VM");
                    }

                    string restorevmName = vmName ?? "";
                    // A non-empty return is taken as the new VM's id; an empty one means failure,
                    // with the reason left in error. mappedDisk and error are passed by ref.
                    string createVMRet = CreateNewVM(runspace, restorevmName, storageLocationPath, vmConfig, backupDisks, ref mappedDisk, ref error, storageLocation);
                    if (string.IsNullOrEmpty(createVMRet))
                    {
                        // The raw error is traced before it is prefixed, so the trace and the
                        // returned message differ.
                        writetrace("error creating vm :: " + error);
                        error = "Failed to create new VM " + error;
                        return false;
                    }
                    vmId = createVMRet;
                    Vm_NotExists = true;
                }
            }

            catch (Exception ex)
            {
                // Any exception ends here, including ones from Version.Parse, ToDictionary, Add or
                // Sum; the message replaces whatever error held, and false is returned.
                error = "Error in Create_HyperV_VM: " + ex.Message;
                Vm_NotExists = false;
            }
            finally
            {
                // Runs on every exit from try, including early returns.
                if (runspace != null)
                    runspace.Dispose();
            }
            // Reached only after the catch or the end of a branch; early returns skip this trace.
            writetrace(string.Format("RetStats:: {0}", Vm_NotExists));
            return Vm_NotExists;
        }

        /// <summary>
        /// Express counterpart. With isRestoreAsNew false the VM must already exist, and disks are
        /// matched against sizes from expressBackupDiskVirtualSize when present. With
        /// isRestoreAsNew true, a VM of the same name must not exist, and the chosen storage path
        /// is returned through DestinationPath. The result, error and isIgnore follow the same
        /// rules as Create_HyperV_VM.
        /// </summary>
        public bool Create_HyperV_VM_Express(string vmName, string iniFilePath, ref string vmId,
           Dictionary<string, long> backupDisks, ref string error, ref Dictionary<string, string> mappedDisk, ref string DestinationPath, ref bool isIgnore, string behavioursOption, bool isRestoreAsNew = false)
        {
            isIgnore = false;
            bool Vm_NotExists = false;
            Runspace runspace = null;
            // The trace text names Create_HyperV_VM, so entries from both methods look the same in
            // the log.
            writetrace("[Create_HyperV_VM] : Entered in Create_HyperV_VM");
            if (string.IsNullOrWhiteSpace(vmName))
            {
                error = "VM name is not valid or empty";
                writetrace("error: " + error);
                return Vm_NotExists;
            }

            try
            {
                runspace = RunspaceFactory.CreateRunspace();
                runspace.Open();
                writetrace(string.Format("[Create_HyperV_VM] : isRestoreAsNew :: {0}", isRestoreAsNew));
                // Here the caller's flag alone picks the branch; a missing VM is an error rather
                // than a switch to creation.
                if (!isRestoreAsNew)
                {
                    PSObject existingVM = GetVM(runspace, vmName);

                    if (existingVM == null)
                    {
                        error = "Virtual machine '" + vmName + "' not found";
                        writetrace("error :: " + error);
                        return false;
                    }
                    // From here to the snapshot step, the checks match Create_HyperV_VM: power
                    // state against behavioursOption, INI config, host version and attached disks.
                    string vmState = GetVMState(runspace, vmName);
                    writetrace("vmState :: " + vmState);
                    writetrace("behavioursOption :: " + behavioursOption);
                    if (vmState != "Off")
                    {
                        if (behavioursOption == "PowerOffAndRestore")
                        {
                            VmTurnedOff(runspace, vmName);
                            writetrace(vmName + " is turned Off.");
                        }
                        else if (behavioursOption == "IgnoreAndContinue")
                        {
                            error = "Virtual machine is in " + vmState + " state. It must be powered off. Skipping this machine.";
                            isIgnore = true;
                            return false;
                        }
                        else
                        {
                            error = "Virtual machine is in " + vmState + " state. It must be powered off.";
                            writetrace("error :: " + error);
                            return false;
                        }
                    }
                    // No filtering by vmName and no _IBVER stripping: every backup entry must map
                    // to a disk of this VM.
                    Dictionary<string, long> matchedDisks = backupDisks;
                    if (matchedDisks.Count == 0)
                    {
                        error = "Backup disk count is zero";
                        writetrace("error :: " + error);
                        return false;
                    }

                    string storageLocation = string.Empty;
                    string vmswitchName = string.Empty;
                    GetExistingVMSwitchName(runspace, ref error, ref vmswitchName);
                    HyperVVMConfig vmConfig = ReadVMConfigFromIni(iniFilePath, vmName, ref storageLocation, vmswitchName);
                    if (vmConfig == null)
                    {
                        error = "Failed to read VM configuration from INI file";
                        writetrace("error :: " + error);
                        return false;
                    }
                    string hostSupportedVersions = GetHostSupportedVersions(runspace);
                    if (!string.IsNullOrEmpty(hostSupportedVersions))
                    {
                        writetrace("Maxmimum SupportedConfig ByHost :: " + hostSupportedVersions + ",  vmConfig:: " + vmConfig.ConfigVersion);
                        Version requiredVersion = Version.Parse(vmConfig.ConfigVersion);
                        Version hostMaxVersion = Version.Parse(hostSupportedVersions);
                        if (hostMaxVersion.Major < requiredVersion.Major ||
                            (hostMaxVersion.Major == requiredVersion.Major && hostMaxVersion.Minor < requiredVersion.Minor))
                        {
                            if (vmConfig.Generation == 2 && hostMaxVersion.Major < 5)
                            {
                                error = "Generation 2 virtual machine needs host configuration version 5.0 or above, this host supports only " + hostSupportedVersions;
                                writetrace("error :: " + error);
                                return false;
                            }
                            // configuration version of the VM exceeds the max of the target host - this doesn't necessarily mean that the VM cannot be created
                            // and hence moving it to a warning
                            writetrace("[WARNING] Backed up configuration version " + vmConfig.ConfigVersion + " is above the host maximum " + hostSupportedVersions + ". The VM will be created at the host version, continuing.");
                        }

                    }
                    else
                    {
                        writetrace("[WARNING] Unable to determine the Host supported version, continuing...");
                    }
                    List<HyperVDiskInfo> hostDisks = GetVMDiskInfo(runspace, vmName);
                    if (hostDisks.Count == 0)
                    {
                        error = "No disks found attached to the VM";
                        writetrace("error :: " + error);
                        return false;
                    }

                    // Checkpoints are removed before mapping, and a failure stops the restore, as
                    // in Create_HyperV_VM.
                    bool snapshotsDeleted = DeleteExistingSnapshotsPreRestore(runspace, vmName, null);
                    writetrace("Snapshot deletion result: " + snapshotsDeleted.ToString());
                    if (!snapshotsDeleted)
                    {
                        if (isCancelinProgress || checkforRestorecancel())
                        {
                            error = "User cancelled the restore operation";
                        }
                        else
                        {
                            error = "The existing checkpoints of the virtual machine could not be removed and merged. Remove them manually and run the restore again.";
                        }
                        writetrace("error :: " + error);
                        return false;
                    }

                    // Records host paths already taken, ignoring case, so two backup entries with
                    // the same file name cannot claim one host disk.
                    HashSet<string> mappedVmDiskPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var entry in matchedDisks)
                    {
                        string diskName = Path.GetFileName(entry.Key);
                        long requiredDiskSize;
                        // The virtual size recorded for the key takes precedence, and the
                        // backupDisks value is the fallback. Example: an entry value of 10 GB with
                        // a recorded virtual size of 60 GB means the host disk must hold at least
                        // 60 GB.
                        if (!expressBackupDiskVirtualSize.TryGetValue(entry.Key, out requiredDiskSize))
                        {
                            requiredDiskSize = entry.Value;
                        }
                        writetrace(string.Format("diskname :: {0}, disksize:: {1}, virtualsize:: {2}", diskName, entry.Value, requiredDiskSize));

                        // A host disk qualifies when its file name matches ignoring case, its size
                        // reaches requiredDiskSize and it is not yet in mappedVmDiskPaths; the
                        // first such disk is taken.
                        HyperVDiskInfo matchedDisk = hostDisks.FirstOrDefault(d =>
                            string.Equals(Path.GetFileName(d.Path), diskName, StringComparison.OrdinalIgnoreCase) &&
                            d.Size >= requiredDiskSize &&
                            !mappedVmDiskPaths.Contains(d.Path));
                        if (matchedDisk != null)
                        {
                            writetrace("diskpath :: " + matchedDisk.Path);
                            // mappedDisk is not cleared in this method, so it must arrive without
                            // these keys, or Add throws and the catch reports it.
                            mappedDisk.Add(entry.Key, matchedDisk.Path);
                            mappedVmDiskPaths.Add(matchedDisk.Path);
                            writetrace(string.Format("mappedDiskCount :: {0}", mappedDisk.Count));
                        }
                    }

                    // The same one-to-one rule as Create_HyperV_VM applies: every backup entry
                    // needs a host disk.
                    if (mappedDisk.Count != matchedDisks.Count)
                    {
                        error = "Not all disks could be mapped. Size mismatch or disks not found.";
                        writetrace("error :: " + error);
                        return false;
                    }

                    // Host disks absent from mappedVmDiskPaths are disks the backup does not
                    // cover.
                    List<string> missingDisks = hostDisks
                    .Where(d => !mappedVmDiskPaths.Contains(d.Path))
                    .Select(d => Path.GetFileName(d.Path))
                    .ToList();

                    if (missingDisks.Count > 0)
                    {
                        error = "Disk mismatch, the virtual machine has " + hostDisks.Count + " disk(s) and this backup has " + matchedDisks.Count + ". " + string.Join(", ", missingDisks) + " is not part of the backup. Restore it as a new virtual machine.";
                        writetrace("error :: " + error);
                        return false;
                    }
                    // The existing VM's VMId becomes vmId; no VM is created on this branch.
                    vmId = existingVM.Properties["VMId"].Value.ToString();
                    Vm_NotExists = true;

                }
                else
                {
                    // The size check comes before the name check, so an empty backup reports zero
                    // size even when the name is taken.
                    long totalDiskSize = backupDisks.Sum(d => d.Value);
                    if (totalDiskSize == 0)
                    {
                        error = "Total backup disk size is zero";
                        writetrace("error :: " + error);
                        return false;
                    }

                    // Restoring as new refuses a name that already exists, so no second VM with
                    // the same name is created.
                    PSObject existingVM = GetVM(runspace, vmName);
                    if (existingVM != null)
                    {
                        error = "A virtual machine named '" + vmName + "' already exists. Restore it with a different name or choose to overwrite the existing virtual machine.";
                        writetrace("error :: " + error);
                        return false;
                    }

                    string storageLocationPath = GetStoragePathWithSpace(runspace, totalDiskSize);
                    if (string.IsNullOrEmpty(storageLocationPath))
                    {
                        error = "No suitable storage location found with enough space";
                        writetrace("error :: " + error);
                        return false;
                    }
                    // Set only on this branch and only once storage is found; the in-place branch
                    // leaves DestinationPath as it was passed in.
                    DestinationPath = storageLocationPath;

                    string storageLocation = string.Empty;
                    string vmswitchName = string.Empty;
                    GetExistingVMSwitchName(runspace, ref error, ref vmswitchName);
                    // storageLocation from the INI goes to CreateNewVM alongside
                    // storageLocationPath.
                    HyperVVMConfig vmConfig = ReadVMConfigFromIni(iniFilePath, vmName, ref storageLocation, vmswitchName);
                    if (vmConfig == null)
                    {
                        error = "Failed to read VM configuration from INI file";
                        writetrace("error :: " + error);
                        return false;
                    }
                    string hostSupportedVersions = GetHostSupportedVersions(runspace);
                    if (!string.IsNullOrEmpty(hostSupportedVersions))
                    {
                        writetrace("Maxmimum SupportedConfig ByHost :: " + hostSupportedVersions + ",  vmConfig:: " + vmConfig.ConfigVersion);
                        Version requiredVersion = Version.Parse(vmConfig.ConfigVersion);
                        Version hostMaxVersion = Version.Parse(hostSupportedVersions);
                        if (hostMaxVersion.Major < requiredVersion.Major ||
                            (hostMaxVersion.Major == requiredVersion.Major && hostMaxVersion.Minor < requiredVersion.Minor))
                        {
                            if (vmConfig.Generation == 2 && hostMaxVersion.Major < 5)
                            {
                                error = "Generation 2 virtual machine needs host configuration version 5.0 or above, this host supports only " + hostSupportedVersions;
                                writetrace("error :: " + error);
                                return false;
                            }
                            // configuration version of the VM exceeds the max of the target host - this doesn't necessarily mean that the VM cannot be created
                            // and hence moving it to a warning
                            writetrace("[WARNING] Backed up configuration version " + vmConfig.ConfigVersion + " is above the host maximum " + hostSupportedVersions + ". The VM will be created at the host version, continuing.");
                        }

                    }
                    else
                    {
                        writetrace("[WARNING] Unable to determine the Host supported version, going forth with the maximum supported version available to create VM");
                    }

                    string restorevmName = vmName ?? "";
                    // As in Create_HyperV_VM, a non-empty return is the new VM's id, and an empty
                    // one leaves the reason in error.
                    string createVMRet = CreateNewVM(runspace, restorevmName, storageLocationPath, vmConfig, backupDisks, ref mappedDisk, ref error, storageLocation);
                    if (string.IsNullOrEmpty(createVMRet))
                    {
                        writetrace("error creating vm :: " + error);
                        error = "Failed to create new VM " + error;
                        return false;
                    }
                    vmId = createVMRet;
                    Vm_NotExists = true;
                }
            }

            catch (Exception ex)
            {
                // Catches every exception from the try block, replaces error with the exception
                // message and returns false.
                error = "Error in Create_HyperV_VM: " + ex.Message;
                Vm_NotExists = false;
            }
            finally
            {
                // Disposes the runspace on every exit from try, early returns included.
                if (runspace != null)
                    runspace.Dispose();
            }
            // Early returns skip this trace; only the catch or the end of a branch reaches it.
            writetrace(string.Format("RetStats:: {0}", Vm_NotExists));
            return Vm_NotExists;
        }


    }
}
