/*
 * Restores a Hyper-V virtual machine's saved settings from a HyperVVMConfig by running cmdlets and
 * scripts through one PowerShell instance that the caller passes in. It covers SCSI controllers,
 * memory, Secure Boot and boot order, and it also maps a backup disk key back to its saved disk
 * layout entry. Each PowerShell step clears the pending commands, adds its own command or script,
 * invokes it and sends any output to writetrace. It then calls ThrowPowerShellError, which turns a
 * reported error into an InvalidOperationException and writes the same message into the caller's
 * error string.
 */
using Hyperv;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Management.Automation;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text.RegularExpressions;

namespace Hyperv
{
    public partial class vmbackup
    {
        /// <summary>
        /// Makes sure the VM has every SCSI controller that the saved disk layout refers to. The
        /// method collects the distinct SCSI controller numbers and runs a script once per number.
        /// For example, if the layout uses SCSI controllers 0 and 2 and the VM has only controller
        /// 0, the pass for 0 just reports that it exists. The pass for 2 adds controllers until
        /// there are three, giving 0, 1 and 2. Nothing runs for a null config, an empty layout or a
        /// layout with no SCSI entries.
        /// </summary>
        private void EnsureRequiredScsiControllers(
    System.Management.Automation.PowerShell powerShell,
    string vmName,
    HyperVVMConfig config,
    ref string error)
        {
            if (config == null)
                return;

            if (config.DiskLayout == null ||
                config.DiskLayout.Count == 0)
                return;

            // The controller type match ignores case, blank types are skipped and negative
            // controller numbers are dropped. Sorting in ascending order creates lower-numbered
            // controllers first, which the count-based loop in the script relies on.
            var scsiDisks =
                config.DiskLayout
                    .Where(d =>
                        !string.IsNullOrWhiteSpace(d.ControllerType) &&
                        string.Equals(
                            d.ControllerType,
                            "SCSI",
                            StringComparison.OrdinalIgnoreCase) &&
                        d.ControllerNumber >= 0)
                    .Select(d => d.ControllerNumber)
                    .Distinct()
                    .OrderBy(x => x)
                    .ToList();

            if (scsiDisks.Count == 0)
                return;

            foreach (int controllerNumber in scsiDisks)
            {
                // AddScript appends to the existing pipeline, so without this clear the previous
                // iteration's script would be invoked again together with the new one.
                powerShell.Commands.Clear();

                // The check for an existing controller goes by ControllerNumber, but the loop
                // counts controllers instead: it keeps adding the next controller until the count
                // is greater than the requested number. The final listing only produces trace
                // output.
                string script=@"
param($vmName, $controllerNumber)

$current =
    @(Get-VMScsiController -VMName $vmName)

$exists =
    $current |
    Where-Object {
        $_.ControllerNumber -eq $controllerNumber
    }

if ($null -eq $exists)
{
    Write-Output (
        ""ADDING SCSI Controller {0}"" -f
        $controllerNumber
    )

    #
    # Hyper-V creates the next available SCSI controller.
    #
    while (
        @(
            Get-VMScsiController -VMName $vmName
        ).Count -le $controllerNumber
    )
    {
        Add-VMScsiController `
            -VMName $vmName
    }
}
else
{
    Write-Output (
        ""SCSI Controller {0} already exists"" -f
        $controllerNumber
    )
}

Get-VMScsiController -VMName $vmName |
    ForEach-Object {
        Write-Output (
            ""SCSI Controller available: {0}"" -f
            $_.ControllerNumber
        )
    }
";

                powerShell
                    .AddScript(script)
                    .AddParameter(
                        "vmName",
                        vmName)
                    .AddParameter(
                        "controllerNumber",
                        controllerNumber);

                // Every output line is logged with the method tag, and null results are skipped.
                foreach (PSObject obj in powerShell.Invoke())
                {
                    if (obj == null)
                        continue;

                    writetrace(
                        "[EnsureRequiredScsiControllers] " +
                        obj.ToString());
                }

                // An error on any controller throws here, so controllers with higher numbers in
                // the list are not attempted.
                ThrowPowerShellError(
                    powerShell,
                    ref error,
                    string.Format(
                        "Error creating SCSI controller {0} for VM {1}",
                        controllerNumber,
                        vmName));
            }
        }

        /// <summary>
        /// Finds the saved disk layout entry for a disk key from a backup. It returns null for a
        /// null config, an empty layout, a blank key, or a key whose file name part is empty, such
        /// as one ending in a separator.
        /// </summary>
        private HyperVDiskLayout FindDiskLayout(
    HyperVVMConfig config,
    string backupDiskKey)
        {
            if (config == null)
                return null;

            if (config.DiskLayout == null ||
                config.DiskLayout.Count == 0)
                return null;

            if (string.IsNullOrWhiteSpace(backupDiskKey))
                return null;

            //
            // Normalize slash usage.
            //
            string normalizedKey =
                backupDiskKey.Replace('/', '\\');

            // For example, "D:/VMs/a.vhdx" becomes "D:\VMs\a.vhdx", so the file name is "a.vhdx".
            string backupFileName =
                Path.GetFileName(normalizedKey);

            if (string.IsNullOrWhiteSpace(backupFileName))
                return null;

            //
            // First try exact full path match.
            //
            HyperVDiskLayout match =
                config.DiskLayout
                    .FirstOrDefault(x =>
                        !string.IsNullOrWhiteSpace(x.OriginalPath) &&
                        string.Equals(
                            x.OriginalPath,
                            backupDiskKey,
                            StringComparison.OrdinalIgnoreCase));

            if (match != null)
                return match;

            //
            // Fallback to file-name only.
            //
            match =
                config.DiskLayout
                    .FirstOrDefault(x =>
                        !string.IsNullOrWhiteSpace(x.OriginalPath) &&
                        string.Equals(
                            Path.GetFileName(x.OriginalPath),
                            backupFileName,
                            StringComparison.OrdinalIgnoreCase));

            return match;
        }

        /// <summary>
        /// Applies the saved startup memory and the dynamic memory switch. Memory values are stored
        /// in MB and go through ConvertMemoryToandFromMB before they are passed as the cmdlet's
        /// byte parameters.
        /// </summary>
        private void SetVmMemory(PowerShell powerShell, string vmName, HyperVVMConfig config, ref string error)
        {
            powerShell.Commands.Clear();
            powerShell
                .AddCommand("Set-VMMemory")
                .AddParameter("VMName", vmName)
                .AddParameter("StartupBytes", ConvertMemoryToandFromMB(config.MemoryMB, true))
                .AddParameter("DynamicMemoryEnabled", config.DynamicMemoryEnabled);
            // Minimum and maximum are sent only when dynamic memory is on and the saved value is
            // positive. Otherwise they are left off the command, and Hyper-V keeps the VM's
            // current limits.
            if (config.DynamicMemoryEnabled)
            {
                if (config.MinimumMemoryMB > 0)
                    powerShell.AddParameter("MinimumBytes", ConvertMemoryToandFromMB(config.MinimumMemoryMB, true));

                if (config.MaximumMemoryMB > 0)
                    powerShell.AddParameter("MaximumBytes", ConvertMemoryToandFromMB(config.MaximumMemoryMB, true));
            }
            powerShell.Invoke();
            ThrowPowerShellError(powerShell, ref error, "Error while setting memory for VM " + vmName);
            // The trace line reports the saved minimum and maximum even when they were not sent to
            // the cmdlet.
            writetrace(
                "[SetVmMemory] VM=" + vmName + ", " +
                string.Format("Startup={0}MB, ", config.MemoryMB) +
                string.Format("Dynamic={0}, ", config.DynamicMemoryEnabled) +
                string.Format("Min={0}MB, ", config.MinimumMemoryMB) +
                string.Format("Max={0}MB", config.MaximumMemoryMB));
        }

        /// <summary>
        /// Sets firmware Secure Boot from the nullable flag. A missing value leaves the VM's
        /// current setting unchanged and makes no PowerShell call.
        /// </summary>
        private void SetVmSecureBoot(PowerShell powerShell, string vmName, HyperVVMConfig config, ref string error)
        {
            if (!config.SecureBootEnabled.HasValue)
            {
                writetrace("[SetVmSecureBoot] SecureBoot value not available. Keeping Hyper-V default. VM=" + vmName);
                return;
            }
            powerShell.Commands.Clear();
            powerShell
                .AddCommand("Set-VMFirmware")
                .AddParameter("VMName", vmName)
                .AddParameter("EnableSecureBoot", config.SecureBootEnabled.Value ? "On" : "Off");
            // A template is applied only when Secure Boot is being turned on. A template id that
            // does not parse as a GUID is logged and left out, and the cmdlet still runs to set
            // the on/off state.
            if (config.SecureBootEnabled.Value && !string.IsNullOrWhiteSpace(config.SecureBootTemplateId))
            {
                if (Guid.TryParse(config.SecureBootTemplateId, out Guid templateId))
                {
                    powerShell.AddParameter("SecureBootTemplateId", templateId);
                }
                else
                {
                    writetrace("[SetVmSecureBoot] Invalid SecureBootTemplateId: " + config.SecureBootTemplateId);
                }
            }
            powerShell.Invoke();
            ThrowPowerShellError(powerShell, ref error, "Error while setting Secure Boot for VM " + vmName);
            // string.Format shows the nullable flag's value, which is always present at this point
            // because of the early return above.
            writetrace("[SetVmSecureBoot] VM=" + vmName + ", " + string.Format("Enabled={0}, ", config.SecureBootEnabled) + "TemplateId=" + config.SecureBootTemplateId);
        }

        /// <summary>
        /// Shared error check after each Invoke, and it does nothing when the instance reports no
        /// errors. Otherwise it logs every record in the error stream, builds the message from the
        /// first record and stores it in error before throwing. Callers that catch the exception
        /// still receive the text through the ref parameter.
        /// </summary>
        private void ThrowPowerShellError(PowerShell powerShell, ref string error, string message)
        {
            if (!powerShell.HadErrors)
                return;

            foreach (var e in powerShell.Streams.Error)
                writetrace($"PowerShell Error: {e}");

            var ex = powerShell.Streams.Error.FirstOrDefault();
            // The fallback text covers the case where HadErrors is set but the error stream holds
            // no record.
            string details = ex != null ? ex.ToString() : "Unknown PowerShell error";
            error = message + " : " + details;
            throw new InvalidOperationException(error);
        }

        /// <summary>
        /// Picks the boot order restore by VM generation. Any generation other than 1 or 2 leaves
        /// the boot order unchanged.
        /// </summary>
        private void RestoreVmBootOrder(PowerShell powerShell, string vmName, HyperVVMConfig config, ref string error)
        {
            if (config.Generation == 1)
            {
                RestoreGeneration1BootOrder(powerShell, vmName, config, ref error);
                return;
            }
            if (config.Generation == 2)
            {
                RestoreGeneration2BootOrder(powerShell, vmName, config, ref error);
            }
        }
        /// <summary>
        /// Rebuilds a Generation 2 firmware boot order by resolving each saved boot source to a
        /// device on the restored VM. It then passes the resolved devices to Set-VMFirmware in
        /// priority order. With no saved boot sources it only writes a trace line.
        /// </summary>
        private void RestoreGeneration2BootOrder(PowerShell powerShell, string vmName, HyperVVMConfig config, ref string error)
        {
            if (config.BootSources == null || config.BootSources.Count == 0)
            {
                writetrace("[RestoreGeneration2BootOrder] No boot sources found. VM=" + vmName);
                return;
            }
            // The script reads the current firmware order, hard disks, DVD drives and network
            // adapters once, and lists them for the trace. Each source is matched by type. Boot
            // Manager is found by description in the current firmware, first by exact name and
            // then by wildcard. Hard disks must match controller type, number and location, with
            // no fallback. A network source prefers the adapter with the same name, otherwise the
            // first adapter. A DVD source prefers the same controller position, otherwise the
            // first drive. Any other type is matched by exact firmware description.
            string script = @"
param($vmName, $bootSources)

$firmware =
    Get-VMFirmware -VMName $vmName

$currentFirmwareBootOrder =
    @($firmware.BootOrder)

$hardDisks =
    @(Get-VMHardDiskDrive -VMName $vmName)

$dvdDrives =
    @(Get-VMDvdDrive -VMName $vmName)

$networkAdapters =
    @(Get-VMNetworkAdapter -VMName $vmName)

$resolvedBootOrder =
    New-Object System.Collections.ArrayList


Write-Output ""========================================""
Write-Output ""CURRENT VM HARD DISKS""
Write-Output ""========================================""

foreach ($disk in $hardDisks)
{
    Write-Output (
        ""DISK Path={0}, Controller={1} {2}:{3}"" -f
        $disk.Path,
        $disk.ControllerType,
        $disk.ControllerNumber,
        $disk.ControllerLocation
    )
}


Write-Output ""========================================""
Write-Output ""CURRENT FIRMWARE BOOT SOURCES""
Write-Output ""========================================""

for ($i = 0; $i -lt $currentFirmwareBootOrder.Count; $i++)
{
    $item =
        $currentFirmwareBootOrder[$i]

    Write-Output (
        ""CURRENT[{0}] Type={1}, Description={2}"" -f
        $i,
        $item.GetType().Name,
        $item.Description
    )
}


Write-Output ""========================================""
Write-Output ""RESOLVING BACKED-UP BOOT ORDER""
Write-Output ""========================================""


foreach ($source in ($bootSources | Sort-Object Priority))
{
    $device =
        $null


    Write-Output (
        ""SOURCE Priority={0}, DeviceType={1}, Description={2}, Controller={3} {4}:{5}"" -f
        $source.Priority,
        $source.DeviceType,
        $source.Description,
        $source.ControllerType,
        $source.ControllerNumber,
        $source.ControllerLocation
    )


    # =========================================================
    # WINDOWS BOOT MANAGER
    # =========================================================

    if ($source.DeviceType -eq 'BootManager')
    {
        #
        # Boot Manager belongs to the NEW VM firmware.
        # Never reuse old firmware object.
        #
        $device =
            $currentFirmwareBootOrder |
            Where-Object {
                $_.Description -eq
                    'Windows Boot Manager'
            } |
            Select-Object -First 1


        if ($null -eq $device)
        {
            #
            # Some machines expose slightly different description.
            #
            $device =
                $currentFirmwareBootOrder |
                Where-Object {
                    $_.Description -like
                        '*Windows Boot Manager*'
                } |
                Select-Object -First 1
        }


        if ($null -ne $device)
        {
            Write-Output (
                ""MATCH BootManager -> {0}"" -f
                $device.Description
            )
        }
        else
        {
            Write-Output (
                ""NOT MATCHED BootManager""
            )
        }
    }


    # =========================================================
    # HARD DISK
    # =========================================================

    elseif ($source.DeviceType -eq 'HardDisk')
    {
        #
        # THIS IS THE IMPORTANT FIX.
        #
        # Match by exact original controller location.
        #
        $device =
            $hardDisks |
            Where-Object {

                $_.ControllerNumber -eq
                    [int]$source.ControllerNumber -and

                $_.ControllerLocation -eq
                    [int]$source.ControllerLocation -and

                $_.ControllerType.ToString() -eq
                    [string]$source.ControllerType

            } |
            Select-Object -First 1


        if ($null -ne $device)
        {
            Write-Output (
                ""MATCH HardDisk Priority={0} -> {1}, Controller={2} {3}:{4}"" -f
                $source.Priority,
                $device.Path,
                $device.ControllerType,
                $device.ControllerNumber,
                $device.ControllerLocation
            )
        }
        else
        {
            Write-Output (
                ""NOT MATCHED HardDisk Priority={0}, Controller={1} {2}:{3}"" -f
                $source.Priority,
                $source.ControllerType,
                $source.ControllerNumber,
                $source.ControllerLocation
            )
        }
    }


    # =========================================================
    # NETWORK
    # =========================================================

    elseif ($source.DeviceType -eq 'Network')
    {
        if (-not [string]::IsNullOrWhiteSpace(
                $source.AdapterName))
        {
            $device =
                $networkAdapters |
                Where-Object {
                    $_.Name -eq
                        $source.AdapterName
                } |
                Select-Object -First 1
        }


        if ($null -eq $device -and
            $networkAdapters.Count -gt 0)
        {
            $device =
                $networkAdapters |
                Select-Object -First 1
        }


        if ($null -ne $device)
        {
            Write-Output (
                ""MATCH Network -> {0}"" -f
                $device.Name
            )
        }
    }


    # =========================================================
    # DVD
    # =========================================================

    elseif ($source.DeviceType -eq 'DVD')
    {
        if ($source.ControllerNumber -ge 0 -and
            $source.ControllerLocation -ge 0)
        {
            $device =
                $dvdDrives |
                Where-Object {

                    $_.ControllerNumber -eq
                        [int]$source.ControllerNumber -and

                    $_.ControllerLocation -eq
                        [int]$source.ControllerLocation

                } |
                Select-Object -First 1
        }


        if ($null -eq $device -and
            $dvdDrives.Count -gt 0)
        {
            $device =
                $dvdDrives |
                Select-Object -First 1
        }
    }


    # =========================================================
    # UNKNOWN / FILE
    # =========================================================

    else
    {
        #
        # Try description against current firmware.
        #
        if (-not [string]::IsNullOrWhiteSpace(
                $source.Description))
        {
            $device =
                $currentFirmwareBootOrder |
                Where-Object {
                    $_.Description -eq
                        $source.Description
                } |
                Select-Object -First 1
        }
    }


    # =========================================================
    # ADD RESOLVED DEVICE
    # =========================================================

    if ($null -ne $device)
    {
        [void]$resolvedBootOrder.Add(
            $device)
    }
    else
    {
        Write-Output (
            ""FAILED TO RESOLVE Priority={0}, DeviceType={1}"" -f
            $source.Priority,
            $source.DeviceType
        )
    }
}


Write-Output ""========================================""
Write-Output ""FINAL RESOLVED ORDER""
Write-Output ""========================================""

for ($i = 0; $i -lt $resolvedBootOrder.Count; $i++)
{
    $item =
        $resolvedBootOrder[$i]


    if ($item.PSObject.Properties['Path'])
    {
        Write-Output (
            ""FINAL[{0}] DISK={1}, Controller={2} {3}:{4}"" -f
            $i,
            $item.Path,
            $item.ControllerType,
            $item.ControllerNumber,
            $item.ControllerLocation
        )
    }
    elseif ($item.PSObject.Properties['Name'])
    {
        Write-Output (
            ""FINAL[{0}] DEVICE={1}"" -f
            $i,
            $item.Name
        )
    }
    elseif ($item.PSObject.Properties['Description'])
    {
        Write-Output (
            ""FINAL[{0}] FIRMWARE={1}"" -f
            $i,
            $item.Description
        )
    }
}


if ($resolvedBootOrder.Count -eq 0)
{
    throw ""No Generation 2 boot sources could be resolved.""
}


Set-VMFirmware `
    -VMName $vmName `
    -BootOrder $resolvedBootOrder.ToArray()
";

            // The clear is required because the instance may still hold commands from an earlier
            // step, and AddScript would append to them.
            powerShell.Commands.Clear();
            // The sources are sorted by Priority here, and the script sorts them again. An
            // unsorted input would therefore still be applied lowest priority value first.
            powerShell
                .AddScript(script)
                .AddParameter("vmName", vmName)
                .AddParameter(
                    "bootSources",
                    config.BootSources
                        .OrderBy(x => x.Priority)
                        .ToArray());

            // The script's diagnostic lines, including the current devices, each match or miss and
            // the final order, all end up in the trace.
            foreach (PSObject obj in powerShell.Invoke())
            {
                if (obj == null)
                    continue;

                writetrace(
                    "[RestoreGeneration2BootOrder] " +
                    obj.ToString());
            }

            // A failure from Set-VMFirmware or a cmdlet error inside the script is raised here
            // with the VM name.
            ThrowPowerShellError(
                powerShell,
                ref error,
                "Error while restoring Gen2 boot order for VM " +
                vmName);
        }

        /// <summary>
        /// Restores a Generation 1 BIOS startup order from the saved numeric boot codes. Codes 0 to
        /// 3 map to Floppy, CD, IDE and LegacyNetworkAdapter. Code 4 and unknown codes are logged
        /// and dropped. For example, a saved order of 2, 1, 4, 3 becomes IDE, CD,
        /// LegacyNetworkAdapter.
        /// </summary>
        private void RestoreGeneration1BootOrder(
            PowerShell powerShell,
            string vmName,
            HyperVVMConfig config,
            ref string error)
        {
            // A missing or empty saved order returns without a trace line and leaves the BIOS
            // order unchanged.
            if (config.BootOrder == null ||
                config.BootOrder.Count == 0)
            {
                return;
            }

            // The saved order of the codes is kept, so the position of each entry in the list
            // becomes its position in the startup order.
            var startupOrder = new List<string>();

            foreach (ushort bootValue in config.BootOrder)
            {
                switch (bootValue)
                {
                    case 0:
                        startupOrder.Add("Floppy");
                        break;

                    case 1:
                        startupOrder.Add("CD");
                        break;

                    case 2:
                        startupOrder.Add("IDE");
                        break;

                    case 3:
                        startupOrder.Add("LegacyNetworkAdapter");
                        break;

                    // A SCSI hard drive is not a Generation 1 startup device name, so this entry
                    // is dropped rather than passed to Set-VMBios.
                    case 4:
                        writetrace(
                            "[RestoreGeneration1BootOrder] Skipping SCSIHardDrive boot entry for Gen1.");
                        break;

                    default:
                        writetrace(
                            "[RestoreGeneration1BootOrder] " +
                            string.Format(
                                "Unknown boot value={0}",
                                bootValue));
                        break;
                }
            }

            // If every saved code was dropped, Set-VMBios is not called and the current order
            // stays as it is.
            if (startupOrder.Count == 0)
                return;

            powerShell.Commands.Clear();

            powerShell
                .AddCommand("Set-VMBios")
                .AddParameter(
                    "VMName",
                    vmName)
                .AddParameter(
                    "StartupOrder",
                    startupOrder.ToArray());

            // Errors from Set-VMBios are read from the instance's error stream by
            // ThrowPowerShellError, not from the result of Invoke.
            powerShell.Invoke();

            ThrowPowerShellError(
                powerShell,
                ref error,
                "Error while restoring Gen1 boot order for VM " +
                vmName);
        }
    }
}
