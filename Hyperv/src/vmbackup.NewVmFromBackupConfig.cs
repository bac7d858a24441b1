/*
 * Rebuilds a Hyper-V virtual machine from a backed-up INI description and a set of captured disks,
 * running Hyper-V cmdlets through a runspace the caller supplies. ReadVMConfigFromIni turns the
 * INI into a HyperVVMConfig through repeated ReadIniFile lookups, using fallback keys and defaults
 * where values are missing. GetStoragePathWithSpace picks a destination folder, first the host's
 * default disk path and then a folder on a fixed local drive. CreateNewVM creates the VM, attaches
 * one new dynamic disk per matched disk-layout entry and fills mappedDisk, with FindBackupDisk and
 * GetParentDiskFileName pairing layout entries with captured disks, including checkpoint names.
 * Most failures are traced through writetrace and reported as null returns or ref error strings
 * rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security.Principal;

namespace Hyperv
{
    public partial class vmbackup
    {
        /// <summary>
        /// Diagnostic only: reads the first Get-VHD result for the path and traces its MergeState
        /// and PercentComplete, and any exception is traced and swallowed, so a failed query never
        /// interrupts the caller.
        /// </summary>
        private void LogMergeProgress(Runspace runspace, string path)
        {
            try
            {
                // Each query gets a fresh PowerShell instance bound to the shared runspace, so
                // commands from other methods never end up in this pipeline.
                using (var ps = PowerShell.Create())
                {
                    ps.Runspace = runspace;
                    ps.AddCommand("Get-VHD").AddParameter("Path", path);
                    var result = ps.Invoke();

                    if (result.Count > 0)
                    {
                        // A property missing from the result yields null through the
                        // null-conditional chain, so the trace shows an empty value rather than
                        // throwing.
                        var state = result[0].Properties["MergeState"]?.Value?.ToString();
                        var progress = result[0].Properties["PercentComplete"]?.Value?.ToString();
                        writetrace($"Merging {path}: State={state}, Progress={progress}%");
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace($"Unable to read merge progress for {path}: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns the host's VirtualHardDiskPath when its volume has at least requiredSize bytes
        /// free. Otherwise it returns a Hyper-V folder at the root of the first fixed drive with
        /// enough room, or null when neither exists.
        /// </summary>
        private string GetStoragePathWithSpace(Runspace runspace, long requiredSize)
        {
            using (var ps = PowerShell.Create())
            {
                ps.Runspace = runspace;
                // The two AddCommand calls build the pipeline Get-VMHost | Select-Object, and the
                // Property parameter attaches to Select-Object, the last command added.
                ps.AddCommand("Get-VMHost")
                  .AddCommand("Select-Object")
                  .AddParameter("Property", "VirtualHardDiskPath");
                var res = ps.Invoke();

                var vmPath = res.FirstOrDefault()?.Properties["VirtualHardDiskPath"]?.Value?.ToString();
                // A failed query (null path) and a full volume are treated alike: both fall
                // through to the local-drive search.
                if (vmPath != null && CheckPathHasSpace(runspace, vmPath, requiredSize))
                {
                    return vmPath;
                }
                else
                {
                    writetrace("Attempting Alternative path as Default Path either returned insufficient space or query failed");
                }

                var drive = GetFixedLogicalDrive(requiredSize);
                if (drive != null)
                {
                    //Directory may not exist hence creating a folder like the VMPath present.             
                    var potentialPath = drive.Name + @"Hyper-V\";

                    // The folder is created and registered for rollback only when it did not
                    // already exist, so rollback never deletes a pre-existing Hyper-V folder.
                    if (!Directory.Exists(potentialPath))
                    {
                        Directory.CreateDirectory(potentialPath);

                        // The rollback action deletes recursively, so anything written under this
                        // folder after its creation is removed with it.
                        rollbackManager.Register($"FallbackFolderDelete: {potentialPath}",
                        () => {
                            Directory.Delete(potentialPath, true);
                        });
                    }
                    return potentialPath;
                }
                writetrace("No suitable drive found with enough space for VM storage.");
                return null;
            }
        }

        /// <summary>
        /// Walks the logical drives in the order the OS reports them and returns the first fixed
        /// drive whose free space covers requiredSize. Any exception, for example from a drive that
        /// cannot be queried, ends the whole search with null.
        /// </summary>
        private DriveInfo GetFixedLogicalDrive(long requiredSize)
        {
            try
            {
                foreach (var driveLetter in Environment.GetLogicalDrives())
                {
                    // Drive strings come back like "C:\", so dropping the last two characters
                    // leaves just the letter: "C:\" has length 3, Substring(0, 1) gives "C".
                    var drive = new DriveInfo(driveLetter.Substring(0, driveLetter.Length - 2));
                    if (drive.DriveType == DriveType.Fixed && drive.AvailableFreeSpace >= requiredSize)
                    {
                        return drive;
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace("Attempting Alternative path has insufficient space or query failed: " + ex.Message);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Takes the first character of the path as the drive letter, asks Get-Volume for that
        /// volume's SizeRemaining and compares it with requiredSize; for "D:\VMs" the letter is
        /// "D".
        /// </summary>
        private bool CheckPathHasSpace(Runspace runspace, string path, long requiredSize)
        {
            using (var ps = PowerShell.Create())
            {
                ps.Runspace = runspace;
                ps.AddScript(@"
                param($path)
                $drive = $path.Substring(0,1)
                Get-Volume -DriveLetter $drive | Select-Object -Property SizeRemaining
            ").AddParameter("path", path);
                var res = ps.Invoke();
                // No volume returned (for example a letter Get-Volume does not know) counts as not
                // enough space.
                if (res.FirstOrDefault() != null)
                {
                    long availableSpace = Convert.ToInt64(res.FirstOrDefault().Properties["SizeRemaining"].Value);
                    return availableSpace >= requiredSize;
                }

                return false;
            }
        }

        /// <summary>
        /// With convertTobytes true the value is treated as MB and multiplied by 1048576 (4096
        /// gives 4294967296); otherwise it is treated as bytes and integer-divided, so 2147483648
        /// gives 2048 and 1500000 truncates to 1. Zero returns 0 in both directions.
        /// </summary>
        private long ConvertMemoryToandFromMB(long Memory, bool convertTobytes = false)
        {
            long memoryMB = 0;
            try
            {
                if (Memory != 0)
                {
                    if (convertTobytes)
                    {
                        memoryMB = Memory * 1024 * 1024;
                    }
                    else
                    {
                        memoryMB = Memory / (1024 * 1024);
                    }
                }

                return memoryMB;
            }
            catch (Exception ex)
            {
                writetrace("Exception during Memory conversion: " + ex.Message);
            }

            return memoryMB;
        }

        /// <summary>
        /// Re-reads the whole file on every call and returns the value of the first matching key in
        /// the matching section, or string.Empty when the file, section or key is missing or
        /// reading fails.
        /// </summary>
        public string ReadIniFile(string filePath, string section, string key)
        {          
            string value = string.Empty;

            try
            {
                var lines = File.ReadAllLines(filePath, System.Text.Encoding.UTF8);
                bool inSection = false;

                foreach (var line in lines)
                {
                    // A trimmed line wrapped in brackets is a section header, and it switches
                    // inSection on only for the requested section, compared case-insensitively. A
                    // later header turns it off again, and a repeated matching header turns it
                    // back on.
                    if (line.Trim().StartsWith("[") && line.Trim().EndsWith("]"))
                    {
                        inSection = line.Trim().Equals("[" + section + "]", StringComparison.OrdinalIgnoreCase);
                        continue;
                    }

                    // Lines before the first header are never read, because inSection starts
                    // false.
                    if (inSection && line.Contains("="))
                    {
                        // Splitting into at most two parts keeps any further '=' inside the value,
                        // so "Path=a=b" yields "a=b".
                        var parts = line.Split(new[] { '=' }, 2);
                        if (parts[0].Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                        {
                            // The key is trimmed but the value is returned as written, so "Name =
                            // VM1" yields " VM1" with its leading space.
                            value = parts[1];
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace("Encountered Exception in ReadIniFile for: " + filePath + ":" + section + "::" + key + ". Exception:: " + ex.Message);
            }

            return value;
        }

        /// <summary>
        /// Builds a HyperVVMConfig from the backup INI. It returns null when the VM name or VM id
        /// is missing, or when any exception occurs. Missing optional values get defaults, and
        /// older files are read through sections named after the VM or its id.
        /// </summary>
        private HyperVVMConfig ReadVMConfigFromIni(string iniFilePath, string vmName, ref string sourcevmName, string defaultSwitchName)
        {
            HyperVVMConfig config = new HyperVVMConfig();

            try
            {
                // VM Details
                // sourcevmName will be set here.
                string backedUpVM = ReadIniFile(iniFilePath, "VMDET", "Name");
                // sourcevmName is assigned before the validity check, so the caller sees an empty
                // string even when null is returned.
                sourcevmName = !string.IsNullOrWhiteSpace(backedUpVM) ? backedUpVM : string.Empty;

                if (string.IsNullOrWhiteSpace(backedUpVM))
                {
                    // Invalid ini
                    return null;
                }

                config.BackedupVM = backedUpVM;

                // The id comes from VMDET.VID, or else from a GUID key in a section named after
                // the backed-up VM.
                string backedUpVMID = ReadIniFile(iniFilePath, "VMDET", "VID");
                if (string.IsNullOrWhiteSpace(backedUpVMID))
                {
                    // backward compatibility
                    backedUpVMID = ReadIniFile(iniFilePath, backedUpVM, "GUID");
                }

                if (string.IsNullOrWhiteSpace(backedUpVMID))
                {
                    // Invalid ini
                    return null;
                }

                config.BackedUpVMID = backedUpVMID;

                config.ConfigVersion = ReadIniFile(iniFilePath, "VMDET", "Configversion");

                // A missing, unparsable, zero or negative count becomes 1.
                if (!int.TryParse(ReadIniFile(iniFilePath, "VMDET", "ProcessorCount"), out int count) || count <= 0)
                {
                    count = 1;
                }
                config.ProcessorCount = count;

                // Memory (look everywhere)
                long memoryMB = 0;

                // Startup memory is taken first from MEMORY.StartupMemoryMB in MB, then from
                // MemoryStartup in bytes under the VM-id section. For example,
                // MemoryStartup=2147483648 converts to 2048 MB.
                if (!long.TryParse(ReadIniFile(iniFilePath, "MEMORY", "StartupMemoryMB"),
                    out memoryMB) || memoryMB <= 0)
                {
                    if (long.TryParse(ReadIniFile(iniFilePath, backedUpVMID, "MemoryStartup"),
                        out long memoryBytes) && memoryBytes > 0)
                    {
                        memoryMB = ConvertMemoryToandFromMB(memoryBytes, false);
                    }
                }

                // Anything still not positive, including a byte value under 1 MB that truncated to
                // 0, becomes 1024 MB.
                config.MemoryMB = memoryMB > 0 ? memoryMB : 1024;

                // Dynamic memory
                if (bool.TryParse(ReadIniFile(iniFilePath, "MEMORY", "DynamicMemoryEnabled"),
                    out bool dynamicMem))
                {
                    config.DynamicMemoryEnabled = dynamicMem;
                }

                if (long.TryParse(ReadIniFile(iniFilePath, "MEMORY", "MinimumMemoryMB"),
                    out long minMem))
                {
                    config.MinimumMemoryMB = minMem;
                }

                if (long.TryParse(ReadIniFile(iniFilePath, "MEMORY", "MaximumMemoryMB"),
                    out long maxMem))
                {
                    config.MaximumMemoryMB = maxMem;
                }

                // Generation (boot level → VM level → default Gen2)
                if (!int.TryParse(ReadIniFile(iniFilePath, "BOOT", "Generation"),
                    out int generation) || (generation != 1 && generation != 2))
                {
                    if (!int.TryParse(ReadIniFile(iniFilePath, backedUpVMID, "Generation"),
                        out generation) || (generation != 1 && generation != 2))
                    {
                        generation = 2;
                    }
                }

                config.Generation = generation;

                // Secure Boot
                if (bool.TryParse(ReadIniFile(iniFilePath, "BOOT", "SecureBootEnabled"),
                    out bool secureBoot))
                {
                    config.SecureBootEnabled = secureBoot;
                }
                else
                {
                    config.SecureBootEnabled = null;
                }

                config.SecureBootTemplateId = ReadIniFile(
                    iniFilePath, "BOOT", "SecureBootTemplateId");

                // A missing count becomes 0, which makes the Gen2 loop below read no boot-source
                // sections.
                if (!int.TryParse(ReadIniFile(iniFilePath, "BOOT", "BootSourceCount"), out int bootCount))
                {
                    bootCount = 0;
                }

                if (config.Generation == 1)
                {
                    // Gen1: boot order is a comma-separated list of numbers in BOOT.BootOrder.
                    config.BootOrder = new List<ushort>();

                    string bootOrder = ReadIniFile(iniFilePath, "BOOT", "BootOrder");
                    if (!string.IsNullOrWhiteSpace(bootOrder))
                    {
                        foreach (var item in bootOrder.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            // Entries that do not parse as ushort are dropped silently, so "2,
                            // 0,x,1" yields [2, 0, 1].
                            if (ushort.TryParse(item.Trim(), out ushort position))
                            {
                                config.BootOrder.Add(position);
                            }
                        }
                    }
                }
                else
                {
                    // Gen2: boot order is the numbered BOOT_SOURCE_<n> sections.
                    for (int idx = 0; idx < bootCount; idx++)
                    {
                        // Sections are read as BOOT_SOURCE_0 through BOOT_SOURCE_{bootCount-1},
                        // and every key lookup re-reads the file.
                        string section = "BOOT_SOURCE_" + idx;
                        var src = new HyperVBootSource();

                        if (int.TryParse(ReadIniFile(iniFilePath, section, "Priority"), out int priority))
                        {
                            src.Priority = priority;
                        }
                        else
                        {
                            // No Priority recorded falls back to the numbered position.
                            src.Priority = idx;
                        }

                        if (uint.TryParse(ReadIniFile(iniFilePath, section, "TypeValue"), out uint typeValue))
                        {
                            src.TypeValue = typeValue;
                        }

                        src.Type = ReadIniFile(iniFilePath, section, "Type");
                        src.DeviceType = ReadIniFile(iniFilePath, section, "DeviceType");
                        src.Description = ReadIniFile(iniFilePath, section, "Description");
                        src.FirmwarePath = ReadIniFile(iniFilePath, section, "FirmwarePath");
                        src.DiskPath = ReadIniFile(iniFilePath, section, "DiskPath");

                        src.OriginalDiskPath = ReadIniFile(iniFilePath, section, "OriginalDiskPath");
                        src.ControllerType = ReadIniFile(iniFilePath, section, "ControllerType");

                        if (int.TryParse(ReadIniFile(iniFilePath, section, "ControllerNumber"), out int controllerNumber))
                        {
                            src.ControllerNumber = controllerNumber;
                        }
                        else
                        {
                            // -1 is stored when no controller number is recorded or it does not
                            // parse; the location below follows the same rule.
                            src.ControllerNumber = -1;
                        }

                        if (int.TryParse(ReadIniFile(iniFilePath, section, "ControllerLocation"), out int controllerLocation))
                        {
                            src.ControllerLocation = controllerLocation;
                        }
                        else
                        {
                            src.ControllerLocation = -1;
                        }

                        src.AdapterName = ReadIniFile(iniFilePath, section, "AdapterName");
                        src.SwitchName = ReadIniFile(iniFilePath, section, "SwitchName");

                        config.BootSources.Add(src);
                    }

                    // OrderBy is stable, so sources with equal priority keep their section order.
                    // For example, sections 0, 1, 2 with Priority 5, missing and 0 get priorities
                    // 5, 1, 0 and end up ordered 2, 1, 0.
                    config.BootSources = config.BootSources.OrderBy(x => x.Priority).ToList();
                }

                config.NetworkAdapter = ReadIniFile(iniFilePath, backedUpVMID, "network_adapter");

                // Backward compatibility with older ini files
                if (string.IsNullOrWhiteSpace(config.NetworkAdapter))
                {
                    // When the VM-id section has no adapter entry, the switch chosen by the caller
                    // is used, and only a null caller value falls back to the literal "Default
                    // Switch".
                    config.NetworkAdapter = defaultSwitchName ?? "Default Switch";
                }

                // Without a parsable DiskCount no disk layout is recorded. CreateNewVM then
                // attaches no disks and does not report an error, because its none-matched check
                // requires at least one layout.
                if (int.TryParse(ReadIniFile(iniFilePath, "DISK_LAYOUT", "DiskCount"), out int diskCount))
                {
                    for (int i = 0; i < diskCount; i++)
                    {
                        string section = "DISK_" + i;
                        var disk = new HyperVDiskLayout();

                        disk.OriginalPath =
                            ReadIniFile(iniFilePath, section, "OriginalPath");
                        disk.AttachedPath =
                            ReadIniFile(iniFilePath, section, "AttachedPath");

                        string diskType = ReadIniFile(iniFilePath, section, "ControllerType");
                        disk.ControllerType = NormalizeControllerType(diskType);

                        // The controller number and location are assigned only when they parse,
                        // otherwise the HyperVDiskLayout values stay as constructed.
                        if (int.TryParse(ReadIniFile(iniFilePath, section, "ControllerNumber"), out int number))
                        {
                            disk.ControllerNumber = number;
                        }

                        if (int.TryParse(ReadIniFile(iniFilePath, section, "ControllerLocation"), out int location))
                        {
                            disk.ControllerLocation = location;
                        }

                        config.DiskLayout.Add(disk);

                        writetrace(
                            "[ReadVMConfigFromIni] DiskLayout :: " +
                            $"Original={disk.OriginalPath}, " +
                            $"Attached={disk.AttachedPath}, " +
                            $"Controller=" +
                            $"{disk.ControllerType} {disk.ControllerNumber}:{disk.ControllerLocation}");
                    }
                }

                return config;
            }
            catch (Exception ex)
            {
                // The whole exception is traced, not only its message.
                writetrace("[ReadVMConfigFromIni] Error: " + ex);
                return null;
            }
        }

        /// <summary>
        /// Chooses the first switch whose name starts with "Backup_", else the first whose
        /// SwitchType contains "External", else the first switch of all. The name is returned and
        /// also written to defaultSwitchName. With no switches, reading Properties on the null
        /// selection throws, so the catch sets error and returns null.
        /// </summary>
        private string GetExistingVMSwitchName(Runspace runspace, ref string error, ref string defaultSwitchName)
        {
            try
            {
                using (var ps = PowerShell.Create())
                {
                    ps.Runspace = runspace;
                    ps.AddCommand("Get-VMSwitch");
                    var switches = ps.Invoke();

                    writetrace($"Total switches found: {switches.Count}");
                    switches.ToList().ForEach(s => writetrace($"Switch found: {s.Properties["Name"]}, SwitchType: {s.Properties["SwitchType"]}"));

                    var selectedSwitchObj = switches.FirstOrDefault(s =>
                        s.Properties["Name"]?.Value?.ToString()?.StartsWith("Backup_") == true) ??
                            switches.FirstOrDefault(s =>
                                s.Properties["SwitchType"]?.Value?.ToString()?.Contains("External") == true) ??
                                    switches.FirstOrDefault();

                    defaultSwitchName = selectedSwitchObj.Properties["Name"]?.Value?.ToString();
                    writetrace($"Selected Switch: '{defaultSwitchName}'");

                    return defaultSwitchName;
                }
            }
            catch (Exception ex)
            {
                error = "GetExistingVMSwitchName Error: " + ex.Message;
                writetrace(error);
                return null;
            }
        }

        /// <summary>
        /// Returns the new VM's VMId on success, or null with error set. It checks path length,
        /// creates the VM, then sets processor and memory, adds controllers and attaches one new
        /// dynamic disk per matched layout entry. Last come the secure boot and boot order
        /// settings. mappedDisk is rebuilt to map each matched captured-disk key to its new disk
        /// path, and backupDisks values are used as sizes in bytes.
        /// </summary>
        private string CreateNewVM(
                                    Runspace runspace,
                                    string vmName,
                                    string storagePath,
                                    HyperVVMConfig config,
                                    Dictionary<string, long> backupDisks,
                                    ref Dictionary<string, string> mappedDisk,
                                    ref string error,
                                    string sourcevmName = "")
        {
            try
            {
                string vmFolder = Path.Combine(storagePath, vmName);
                string vhdFolder = Path.Combine(vmFolder, "Virtual Hard Disks");

                // Rejects names whose configuration path would exceed the limit. For example, with
                // storagePath "D:\Hyper-V\" (11 chars) and a 100-char name, vmFolder\vmName is 212
                // chars, and 212 + 59 = 271 > 259, so the method returns null before creating
                // anything.
                int estimatedConfigLength = Path.Combine(vmFolder, vmName).Length + 59;
                if (estimatedConfigLength > 259)
                {
                    error = "The virtual machine name is too long for the restore location. Its configuration file path would be " +
                            estimatedConfigLength + " characters and Windows allows " + 259 + ". " +
                            "Restore it as a new virtual machine with a shorter name, or pick a shorter destination folder.";
                    writetrace("error :: " + error);
                    return null;
                }

                if (!Directory.Exists(vhdFolder))
                {
                    // CreateDirectory also creates the VM folder above it when needed.
                    Directory.CreateDirectory(vhdFolder);
                }

                using (var ps = PowerShell.Create())
                {
                    ps.Runspace = runspace;

                    // ============================================================
                    // Create VM
                    // ============================================================
                    ps.AddCommand("New-VM")
                      .AddParameter("Name", vmName)
                      .AddParameter("MemoryStartupBytes", ConvertMemoryToandFromMB(config.MemoryMB, true))
                      .AddParameter("Path", vmFolder)
                      .AddParameter("Generation", config.Generation);
                    // ReadVMConfigFromIni always fills NetworkAdapter with some switch name, so
                    // this is skipped only when that name is itself blank, leaving New-VM without
                    // a switch.
                    if (!string.IsNullOrWhiteSpace(config.NetworkAdapter))
                    {
                        ps.AddParameter("SwitchName", config.NetworkAdapter);
                    }

                    // MemoryStartupBytes is the config's MB value converted to bytes, so 1024
                    // becomes 1073741824.
                    var result = ps.Invoke();
                    ThrowPowerShellError(ps, ref error, "Error while creating New VM " + vmName);

                    var createdVm = result.FirstOrDefault();
                    if (createdVm == null)
                    {
                        error = "New-VM returned null for VM '" + vmName + "'.";
                        return null;
                    }

                    // This VMId is what the method returns on success.
                    string vmId = Convert.ToString(createdVm.Properties["VMId"].Value);

                    writetrace(
                        "[CreateNewVM] VM created. " +
                        $"Name={vmName}, VMId={vmId}, Generation={config.Generation}");

                    // ============================================================
                    // Configure VM Memory & CPU
                    // ============================================================
                    if (config.ProcessorCount > 0)
                    {
                        // Commands are cleared before every reuse of the same PowerShell instance,
                        // because AddCommand would otherwise append to the previous pipeline and
                        // re-run earlier commands on Invoke.
                        ps.Commands.Clear();
                        ps.AddCommand("Set-VMProcessor")
                          .AddParameter("VMName", vmName)
                          .AddParameter("Count", config.ProcessorCount);
                        ps.Invoke();
                        ThrowPowerShellError(ps, ref error, "Error while setting processor count for VM " + vmName);

                        writetrace($"[CreateNewVM] ProcessorCount={config.ProcessorCount}");
                    }

                    SetVmMemory(ps, vmName, config, ref error);

                    // ============================================================
                    // Restore Disks
                    // ============================================================
                    mappedDisk.Clear();

                    // This runs before any disk is attached, because each attach below names a
                    // specific controller number and location.
                    EnsureRequiredScsiControllers(ps, vmName, config, ref error);

                    // Drive the restore from the latest INI disk layout, not just whatever
                    // disks were detected in the captured folder.
                    var sortedDiskLayouts = config.DiskLayout
                        .OrderBy(x => GetControllerTypeSortOrder(x.ControllerType))
                        .ThenBy(x => x.ControllerNumber)
                        .ThenBy(x => x.ControllerLocation)
                        .ToList();

                    // Layouts are sorted by controller type rank, then controller number, then
                    // location, so disks are attached in controller order.
                    writetrace("[CreateNewVM] Final disk count from INI = " + sortedDiskLayouts.Count);

                    foreach (var diskLayout in sortedDiskLayouts)
                    {
                        // A layout entry with no matching captured disk is traced and skipped;
                        // only the case where none match at all is treated as an error below.
                        var backupDisk = FindBackupDisk(backupDisks, diskLayout.OriginalPath, sourcevmName);

                        if (backupDisk == null)
                        {
                            writetrace(
                                "[CreateNewVM] Disk exists in latest INI but not found in backupDisks :: " +
                                $"OriginalPath={diskLayout.OriginalPath}");

                            continue;
                        }

                        var matchedBackupDisk = backupDisk.Value;

                        writetrace(
                            "[CreateNewVM] FINAL RESTORE DISK :: " +
                            $"Original={diskLayout.OriginalPath}, " +
                            $"Controller={diskLayout.ControllerType} " +
                            $"{diskLayout.ControllerNumber}:{diskLayout.ControllerLocation}, " +
                            $"Size={matchedBackupDisk.Value}");

                        // The new file is named after the recorded original. For example, a
                        // checkpoint original of the form data_{GUID}.avhdx is restored as
                        // data.vhdx in the VM's Virtual Hard Disks folder.
                        string newDiskName = Path.GetFileNameWithoutExtension(diskLayout.OriginalPath);
                        string newDiskExtension = Path.GetExtension(diskLayout.OriginalPath);

                        // The original path may itself point at a checkpoint file (captured
                        // when a checkpoint was active at backup time). Restore the disk
                        // under its parent's name instead, so the VM is left with a valid
                        // base disk rather than a stray parentless .avhd/.avhdx.
                        string originalParent = GetParentDiskFileName(
                            Path.GetFileName(diskLayout.OriginalPath));

                        if (!string.IsNullOrEmpty(originalParent))
                        {
                            writetrace(
                                "[CreateNewVM] checkpoint disk recorded as original :: " +
                                Path.GetFileName(diskLayout.OriginalPath) +
                                " -> " + originalParent);

                            newDiskName = Path.GetFileNameWithoutExtension(originalParent);
                            newDiskExtension = Path.GetExtension(originalParent);
                        }

                        string newDiskPath = Path.Combine(vhdFolder, newDiskName + newDiskExtension);

                        ps.Commands.Clear();
                        // New-VHD picks the format from the extension (.vhd or .vhdx) and creates
                        // a dynamic disk whose maximum size is the captured disk's recorded byte
                        // count.
                        ps.AddCommand("New-VHD")
                          .AddParameter("Path", newDiskPath)
                          .AddParameter("SizeBytes", matchedBackupDisk.Value)
                          .AddParameter("Dynamic", true);
                        ps.Invoke();
                        ThrowPowerShellError(ps, ref error, "Error while creating disk for VM " + vmName);

                        ps.Commands.Clear();
                        ps.AddCommand("Add-VMHardDiskDrive")
                          .AddParameter("VMName", vmName)
                          .AddParameter("Path", newDiskPath)
                          .AddParameter("ControllerType", diskLayout.ControllerType)
                          .AddParameter("ControllerNumber", diskLayout.ControllerNumber)
                          .AddParameter("ControllerLocation", diskLayout.ControllerLocation);
                        ps.Invoke();
                        ThrowPowerShellError(ps, ref error, "Error while attaching disk to VM " + vmName);

                        // Only the first layout matched to a given captured disk is recorded; a
                        // later layout matching the same key still gets its disk created and
                        // attached but leaves the mapping unchanged.
                        string originalDiskSubfolderKey = matchedBackupDisk.Key;

                        if (!mappedDisk.ContainsKey(originalDiskSubfolderKey))
                        {
                            mappedDisk.Add(originalDiskSubfolderKey, newDiskPath);
                            writetrace(
                                "[CreateNewVM] mappedItem:: " +
                                "key:" + originalDiskSubfolderKey +
                                ", Val:" + newDiskPath);
                        }
                    }

                    // Partial matches succeed; failure is reported only when layouts exist and not
                    // one was mapped.
                    if (sortedDiskLayouts.Count > 0 && mappedDisk.Count == 0)
                    {
                        error = "None of the " + sortedDiskLayouts.Count +
                                " disk(s) in the backed up configuration could be matched to the backed up disks, " +
                                "so no disk was restored for " + vmName + ".";
                        writetrace("error :: " + error);
                        return null;
                    }

                    // ============================================================
                    // Generation specific settings
                    // ============================================================
                    if (config.Generation == 2)
                    {
                        // Secure boot settings are applied to Generation 2 VMs only, while boot
                        // order is restored for both generations.
                        SetVmSecureBoot(ps, vmName, config, ref error);
                    }

                    RestoreVmBootOrder(ps, vmName, config, ref error);

                    writetrace("[CreateNewVM] Completed successfully. VM=" + vmName);

                    return vmId;
                }
            }
            catch (Exception ex)
            {
                writetrace($"Error in CreateNewVM:: {ex}");
                // The exception message replaces any error text set earlier in the method.
                error = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Compares captured-disk file names, minus any _IBVER suffix, with the original file name
        /// or, for a checkpoint original, its parent name. A name match whose key contains the
        /// source VM folder is returned at once, otherwise the first name match is kept. The result
        /// is null for null or blank input, or when nothing matches.
        /// </summary>
        private KeyValuePair<string, long>? FindBackupDisk(
                                    Dictionary<string, long> backupDisks,
                                    string originalPath,
                                    string sourcevmName = null)
        {
            if (backupDisks == null || string.IsNullOrWhiteSpace(originalPath))
                return null;

            string originalFileName = Path.GetFileName(originalPath);

            // If original disk is a checkpoint disk, also allow parent disk match.
            string parentFileName = GetParentDiskFileName(originalFileName);

            KeyValuePair<string, long>? fallbackMatch = null;

            foreach (var backupDisk in backupDisks)
            {
                // Forward slashes are normalised so that both Path.GetFileName and the
                // folder-segment split below work on keys recorded with '/'.
                string backupKey = backupDisk.Key.Replace('/', '\\');

                // Extract actual VHD file name from captured disk folder key.
                // Example:
                // VMName_IBVER_20260604080657750\VMName.avhdx
                // becomes:
                // VMName.avhdx
                string backupFileName = Path.GetFileName(backupKey);

                // Everything from the last "_IBVER" onward is cut off the file name; names without
                // it are compared whole.
                int ibverIndex = backupFileName.LastIndexOf(
                    "_IBVER",
                    StringComparison.OrdinalIgnoreCase);

                if (ibverIndex >= 0)
                {
                    backupFileName = backupFileName.Substring(0, ibverIndex);
                }

                // Priority 1:
                // exact disk match
                bool isDiskMatch =
                    string.Equals(
                        backupFileName,
                        originalFileName,
                        StringComparison.OrdinalIgnoreCase);

                // Priority 2:
                // checkpoint disk fallback to parent disk
                if (!isDiskMatch &&
                    !string.IsNullOrEmpty(parentFileName))
                {
                    // Within one entry the exact name is tried first. Across entries, a
                    // parent-name match is accepted as readily as an exact one, so the first
                    // qualifying entry in dictionary order wins.
                    isDiskMatch =
                        string.Equals(
                            backupFileName,
                            parentFileName,
                            StringComparison.OrdinalIgnoreCase);

                    if (isDiskMatch)
                    {
                        writetrace(
                            "[FindBackupDisk] matched checkpoint disk " +
                            originalFileName +
                            " against parent " +
                            parentFileName);
                    }
                }

                if (!isDiskMatch)
                    continue;

                // Priority 1:
                // source VM matches the captured path
                if (string.IsNullOrWhiteSpace(sourcevmName) ||
                    backupKey.Split('\\')
                             .Any(seg => string.Equals(
                                            seg,
                                            sourcevmName,
                                            StringComparison.OrdinalIgnoreCase)))
                {
                    // A blank sourcevmName accepts the first name match outright. Otherwise one
                    // path segment must equal the VM name exactly, ignoring case, so "web" matches
                    // "web\Virtual Hard Disks\web.vhdx" but not "web01\...".
                    return backupDisk;
                }

                // Priority 2:
                // fallback match (source VM folder name may be different)
                if (!fallbackMatch.HasValue)
                {
                    // Only the first folder-mismatched match is kept as the fallback.
                    fallbackMatch = backupDisk;
                }
            }

            return fallbackMatch;
        }

        /// <summary>
        /// Derives a parent disk name purely from the checkpoint naming pattern, without checking
        /// that the file exists. It returns string.Empty for non-checkpoint extensions, for names
        /// without a usable underscore or GUID suffix, and for a null name, whose null extension
        /// throws into the catch.
        /// </summary>
        private string GetParentDiskFileName(string fileName)
        {
            try
            {
                string extension = Path.GetExtension(fileName);

                if (!extension.Equals(".avhdx", StringComparison.OrdinalIgnoreCase) &&
                    !extension.Equals(".avhd", StringComparison.OrdinalIgnoreCase))
                {
                    return string.Empty;
                }

                string nameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);

                // Example:
                // VMName_7DFDBA57-5518-41FF-BD39-69185AF52970.avhdx
                int guidSeparatorIndex = nameWithoutExtension.LastIndexOf('_');

                // An underscore at index 0 is rejected as well, since it would leave an empty
                // parent base name.
                if (guidSeparatorIndex <= 0)
                {
                    return string.Empty;
                }

                string guidPart = nameWithoutExtension.Substring(guidSeparatorIndex + 1);

                // Checkpoint disk names end in a GUID after the parent disk's name.
                if (!Guid.TryParse(guidPart, out Guid parentGuid))
                {
                    return string.Empty;
                }

                // The base name keeps any earlier underscores, so a name of the form
                // my_disk_{GUID}.avhd yields my_disk.vhd.
                string parentBaseName = nameWithoutExtension.Substring(0, guidSeparatorIndex);

                string parentExtension =
                    extension.Equals(".avhdx", StringComparison.OrdinalIgnoreCase)
                        ? ".vhdx"
                        : ".vhd";

                return parentBaseName + parentExtension;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

    }
}
