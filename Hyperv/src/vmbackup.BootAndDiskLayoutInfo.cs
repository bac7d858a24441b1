/*
 * Records a virtual machine's firmware generation, Secure Boot state, boot order, attached
 * hard-disk layout and virtual disk parent/child chains as section/key/value entries in the file
 * at iniPath. Boot and disk data come from two sources: WMI settings objects and Hyper-V
 * PowerShell cmdlets run in-process through PowerShell.Create. GetHardDiskLayout builds the disk
 * list, resolving each attached path back to its parent disk through the diskCollection map.
 * WriteHardDiskLayout writes that list as DISK_LAYOUT. The Generation 2 boot-order writer takes
 * the same list, so the layout must be gathered before boot order is written if boot disks are to
 * carry their original paths. Readers that fail append text to the shared ref error string and
 * write a trace line, instead of stopping the backup.
 */
using System;
using System.Text;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Management;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Globalization;
using System.Resources;
using System.Runtime.InteropServices;

namespace Hyperv
{
    public partial class vmbackup
    {
        
        /// <summary>
        /// Writes BOOT/Generation as "1" or "2". For Generation 2 it also writes SecureBootEnabled
        /// and, when one is reported, SecureBootTemplateId. If the Secure Boot value is missing or
        /// unparsable, a warning is appended and the SecureBootEnabled key is not written at all,
        /// so readers must allow for its absence on Generation 2.
        /// </summary>
        private static void WriteFirmwareInformation(
            string iniPath,
            ManagementObject vmSettings,
            ref string error)
        {
            string subType = GetWmiString(
                vmSettings,
                "VirtualSystemSubType");

            // Only the exact Generation 2 subtype string, compared without regard to case, counts
            // as Generation 2. A null, empty or different subtype falls through to Generation 1.
            bool isGeneration2 =
                string.Equals(
                    subType,
                    "Microsoft:Hyper-V:SubType:2",
                    StringComparison.OrdinalIgnoreCase);

            WriteIni(
                iniPath,
                "BOOT",
                "Generation",
                isGeneration2 ? "2" : "1");

            // Generation 1 firmware has no Secure Boot, so a fixed "false" is written and the
            // early return skips the template lookup.
            if (!isGeneration2)
            {
                WriteIni(
                    iniPath,
                    "BOOT",
                    "SecureBootEnabled",
                    "false");

                return;
            }

            object secureBootValue =
                GetWmiValue(
                    vmSettings,
                    "SecureBootEnabled");

            if (secureBootValue == null)
            {
                AppendWarning(
                    ref error,
                    "Generation 2 SecureBootEnabled could not be read.");
            }
            else
            {
                bool secureBootEnabled;

                // The WMI value is converted to its invariant string and then parsed, so a boxed
                // bool (which becomes "True") and a string such as "false" are both accepted.
                // bool.TryParse ignores case.
                if (bool.TryParse(
                    Convert.ToString(
                        secureBootValue,
                        CultureInfo.InvariantCulture),
                    out secureBootEnabled))
                {
                    WriteIni(
                        iniPath,
                        "BOOT",
                        "SecureBootEnabled",
                        BoolToIni(secureBootEnabled));
                }
                else
                {
                    AppendWarning(
                        ref error,
                        "Generation 2 SecureBootEnabled returned an invalid value.");
                }
            }

            string template =
                GetWmiString(
                    vmSettings,
                    "SecureBootTemplateId");

            // Whitespace-only or missing template ids are not written, so an absent key means no
            // template was reported.
            if (!string.IsNullOrWhiteSpace(template))
            {
                WriteIni(
                    iniPath,
                    "BOOT",
                    "SecureBootTemplateId",
                    template);
            }
        }

        /// <summary>
        /// Chooses the Generation 2 or Generation 1 boot-order writer with the same subtype test
        /// used in WriteFirmwareInformation. Only the Generation 2 path consults diskLayout, using
        /// it to map boot disks back to original paths and controller slots.
        /// </summary>
        private static void WriteBootOrderInformation(
            ManagementScope scope,
            string vmName,
            string iniPath,
            ManagementObject vmSettings,
            List<HyperVDiskLayout> diskLayout,
            ref string error)
        {
            string subType = GetWmiString(
                vmSettings,
                "VirtualSystemSubType");

            bool isGeneration2 =
                string.Equals(
                    subType,
                    "Microsoft:Hyper-V:SubType:2",
                    StringComparison.OrdinalIgnoreCase);

            if (isGeneration2)
            {
                WriteGeneration2BootOrder(
                    vmName,
                    iniPath,
                    diskLayout,
                    ref error);

                return;
            }

            WriteGeneration1BootOrder(
                iniPath,
                vmSettings,
                ref error);
        }

        /// <summary>
        /// Writes BOOT/BootSourceCount and BOOT/BootOrder as a comma list of raw device codes, then
        /// one BOOT_SOURCE_n section per entry, where n is both the section index and the Priority
        /// value.
        /// </summary>
        private static void WriteGeneration1BootOrder(
            string iniPath,
            ManagementObject vmSettings,
            ref string error)
        {
            // The `as` cast yields null both when the property is absent and when it holds
            // anything other than a ushort array, and either case takes the fallback branch below.
            ushort[] bootOrder =
                GetWmiValue(
                    vmSettings,
                    "BootOrder") as ushort[];

            // On failure the BOOT keys are still written, with a count of 0 and an empty order, so
            // readers always find both keys, and a warning is appended.
            if (bootOrder == null)
            {
                WriteIni(
                    iniPath,
                    "BOOT",
                    "BootSourceCount",
                    "0");

                WriteIni(
                    iniPath,
                    "BOOT",
                    "BootOrder",
                    string.Empty);

                AppendWarning(
                    ref error,
                    "Generation 1 boot order could not be read.");

                return;
            }

            WriteIni(
                iniPath,
                "BOOT",
                "BootSourceCount",
                bootOrder.Length.ToString(
                    CultureInfo.InvariantCulture));

            WriteIni(
                iniPath,
                "BOOT",
                "BootOrder",
                string.Join(
                    ",",
                    bootOrder.Select(x =>
                        x.ToString(
                            CultureInfo.InvariantCulture))));

            // Example: a BootOrder of {2,1,3,0} writes BootOrder "2,1,3,0", then BOOT_SOURCE_0
            // with Priority 0, TypeValue 2, Type IDEHardDrive; BOOT_SOURCE_1 with CDROM;
            // BOOT_SOURCE_2 with PXE; BOOT_SOURCE_3 with Floppy.
            for (int i = 0; i < bootOrder.Length; i++)
            {
                string sectionName =
                    "BOOT_SOURCE_" +
                    i.ToString(
                        CultureInfo.InvariantCulture);

                WriteIni(
                    iniPath,
                    sectionName,
                    "Priority",
                    i.ToString(
                        CultureInfo.InvariantCulture));

                WriteIni(
                    iniPath,
                    sectionName,
                    "TypeValue",
                    bootOrder[i].ToString(
                        CultureInfo.InvariantCulture));

                WriteIni(
                    iniPath,
                    sectionName,
                    "Type",
                    GetGeneration1BootDeviceName(
                        bootOrder[i]));
            }
        }

        /// <summary>
        /// Translates a Generation 1 device code into the name stored as Type. Codes outside 0 to 4
        /// become "Unknown", while TypeValue still keeps the raw number.
        /// </summary>
        private static string GetGeneration1BootDeviceName(
            ushort value)
        {
            switch (value)
            {
                case 0:
                    return "Floppy";

                case 1:
                    return "CDROM";

                case 2:
                    return "IDEHardDrive";

                case 3:
                    return "PXE";

                case 4:
                    return "SCSIHardDrive";

                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Runs an embedded script against the named VM and writes one BOOT_SOURCE_i section per
        /// object it returns. Hard-disk entries are cross-checked against diskLayout to add
        /// OriginalDiskPath and fill in controller positions. This path writes BootSourceCount but
        /// no comma-separated BootOrder key. Errors become warnings in error rather than
        /// exceptions.
        /// </summary>
        private static void WriteGeneration2BootOrder(
            string vmName,
            string iniPath,
            List<HyperVDiskLayout> diskLayout,
            ref string error)
        {
            try
            {
                using (PowerShell ps =
                    PowerShell.Create())
                {
                    // The script wraps the firmware BootOrder in @() so a single entry still has a
                    // Count. It uses an entry's Device property when present, otherwise the entry
                    // itself, and classifies by the device object's type name or, failing that, by
                    // description text. PowerShell's -match ignores case, and the first matching
                    // branch wins. Every output object carries every property, with '' or -1 as
                    // defaults, so the C# side can read them all the same way.
                    string script = @"
param($vmName)

$firmware =
    Get-VMFirmware -VMName $vmName

$bootOrder =
    @($firmware.BootOrder)

$result = @()

for ($i = 0; $i -lt $bootOrder.Count; $i++)
{
    $entry =
        $bootOrder[$i]

    $device =
        $null

    if ($entry.PSObject.Properties['Device'])
    {
        $device =
            $entry.Device
    }

    if ($null -eq $device)
    {
        $device =
            $entry
    }

    $entryType =
        $entry.GetType().Name

    $deviceObjectType =
        ''

    if ($null -ne $device)
    {
        $deviceObjectType =
            $device.GetType().Name
    }

    $item =
        [ordered]@{

            Priority =
                $i

            EntryType =
                [string]$entryType

            DeviceObjectType =
                [string]$deviceObjectType

            DeviceType =
                ''

            Description =
                ''

            FirmwarePath =
                ''

            DiskPath =
                ''

            ControllerType =
                ''

            ControllerNumber =
                -1

            ControllerLocation =
                -1

            AdapterName =
                ''

            SwitchName =
                ''
        }


    if ($entry.PSObject.Properties['Description'])
    {
        $item.Description =
            [string]$entry.Description
    }


    if ($entry.PSObject.Properties['FirmwarePath'])
    {
        $item.FirmwarePath =
            [string]$entry.FirmwarePath
    }


    # ==========================================================
    # HARD DISK
    # ==========================================================

    if ($deviceObjectType -match 'HardDiskDrive')
    {
        $item.DeviceType =
            'HardDisk'

        if ($device.PSObject.Properties['Path'])
        {
            $item.DiskPath =
                [string]$device.Path
        }

        if ($device.PSObject.Properties['ControllerType'])
        {
            $item.ControllerType =
                [string]$device.ControllerType
        }

        if ($device.PSObject.Properties['ControllerNumber'])
        {
            $item.ControllerNumber =
                [int]$device.ControllerNumber
        }

        if ($device.PSObject.Properties['ControllerLocation'])
        {
            $item.ControllerLocation =
                [int]$device.ControllerLocation
        }
    }


    # ==========================================================
    # DVD
    # ==========================================================

    elseif ($deviceObjectType -match 'DVDDrive')
    {
        $item.DeviceType =
            'DVD'

        if ($device.PSObject.Properties['ControllerType'])
        {
            $item.ControllerType =
                [string]$device.ControllerType
        }

        if ($device.PSObject.Properties['ControllerNumber'])
        {
            $item.ControllerNumber =
                [int]$device.ControllerNumber
        }

        if ($device.PSObject.Properties['ControllerLocation'])
        {
            $item.ControllerLocation =
                [int]$device.ControllerLocation
        }
    }


    # ==========================================================
    # NETWORK
    # ==========================================================

    elseif ($deviceObjectType -match 'NetworkAdapter')
    {
        $item.DeviceType =
            'Network'

        if ($device.PSObject.Properties['Name'])
        {
            $item.AdapterName =
                [string]$device.Name
        }

        if ($device.PSObject.Properties['SwitchName'])
        {
            $item.SwitchName =
                [string]$device.SwitchName
        }
    }


    # ==========================================================
    # VMBootSource / firmware entry
    # ==========================================================

    else
    {
        $description =
            [string]$item.Description

        if ($description -match 'Windows Boot Manager')
        {
            $item.DeviceType =
                'BootManager'
        }
        elseif ($description -match 'Network|PXE')
        {
            $item.DeviceType =
                'Network'
        }
        elseif ($description -match 'DVD|CD')
        {
            $item.DeviceType =
                'DVD'
        }
        elseif ($description -match 'Hard Drive|Hard Disk|SCSI Device')
        {
            $item.DeviceType =
                'HardDisk'
        }
        else
        {
            $item.DeviceType =
                'Unknown'
        }
    }


    $result +=
        [PSCustomObject]$item
}

$result
";

                    // The VM name is bound to the script's param block rather than spliced into
                    // the script text, so quotes or spaces in a name are not parsed as script.
                    ps.AddScript(script)
                        .AddParameter(
                            "vmName",
                            vmName);

                    Collection<PSObject> results =
                        ps.Invoke();

                    // HadErrors is also set by non-terminating errors. Any error therefore
                    // discards the whole result and returns before any Generation 2 BOOT key is
                    // written, leaving only the warning and the traced error records.
                    if (ps.HadErrors)
                    {
                        foreach (
                            ErrorRecord err in
                            ps.Streams.Error)
                        {
                            writetrace(
                                "[WriteGeneration2BootOrder] PowerShell Error: " +
                                err.ToString());
                        }

                        AppendWarning(
                            ref error,
                            "Generation 2 boot order could not be read.");

                        return;
                    }

                    // The count is written before the loop. If an exception stops the loop part
                    // way, BootSourceCount can name more sections than were written.
                    WriteIni(
                        iniPath,
                        "BOOT",
                        "BootSourceCount",
                        results.Count.ToString(
                            CultureInfo.InvariantCulture));

                    for (int i = 0; i < results.Count; i++)
                    {
                        PSObject item =
                            results[i];

                        string sectionName =
                            "BOOT_SOURCE_" +
                            i.ToString(
                                CultureInfo.InvariantCulture);

                        string deviceType =
                            GetPsString(
                                item,
                                "DeviceType");

                        string diskPath =
                            GetPsString(
                                item,
                                "DiskPath");

                        string controllerType =
                            GetPsString(
                                item,
                                "ControllerType");

                        // Missing or non-numeric controller values come back as -1, which later
                        // decides both whether the keys are written and whether a warning is
                        // raised.
                        int controllerNumber =
                            GetPsInt(
                                item,
                                "ControllerNumber",
                                -1);

                        int controllerLocation =
                            GetPsInt(
                                item,
                                "ControllerLocation",
                                -1);

                        string originalDiskPath =
                            string.Empty;

                        // Only hard-disk entries with a path are looked up in the layout. DVD,
                        // network and firmware entries keep whatever the script reported.
                        if (
                            string.Equals(
                                deviceType,
                                "HardDisk",
                                StringComparison.OrdinalIgnoreCase) &&
                            !string.IsNullOrWhiteSpace(diskPath))
                        {
                            // The first layout disk whose AttachedPath equals the boot entry's
                            // DiskPath, ignoring case, is taken. A null diskLayout simply means no
                            // match.
                            HyperVDiskLayout matchingDisk =
                                diskLayout == null
                                    ? null
                                    : diskLayout.FirstOrDefault(d =>
                                        !string.IsNullOrWhiteSpace(d.AttachedPath) &&
                                        string.Equals(
                                            d.AttachedPath,
                                            diskPath,
                                            StringComparison.OrdinalIgnoreCase));

                            if (matchingDisk != null)
                            {
                                originalDiskPath =
                                    matchingDisk.OriginalPath;

                                // Layout values replace script values only when they are usable: a
                                // non-blank type and non-negative numbers. Example: the script
                                // gives SCSI 0:-1 and the layout gives SCSI 0:1, so the entry is
                                // written as 0:1 and no warning follows.
                                if (
                                    !string.IsNullOrWhiteSpace(
                                        matchingDisk.ControllerType))
                                {
                                    controllerType =
                                        matchingDisk.ControllerType;
                                }

                                if (matchingDisk.ControllerNumber >= 0)
                                {
                                    controllerNumber =
                                        matchingDisk.ControllerNumber;
                                }

                                if (matchingDisk.ControllerLocation >= 0)
                                {
                                    controllerLocation =
                                        matchingDisk.ControllerLocation;
                                }

                                writetrace(
                                    "[WriteGeneration2BootOrder] " +
                                    "Matched boot disk. " +
                                    "Attached=" + diskPath + ", " +
                                    "Original=" + originalDiskPath + ", " +
                                    "Controller=" + controllerType + " " +
                                    controllerNumber + ":" +
                                    controllerLocation);
                            }
                            else
                            {
                                // Without a match, OriginalDiskPath stays empty and the controller
                                // fields keep the script's values, which may still be -1.
                                writetrace(
                                    "[WriteGeneration2BootOrder] " +
                                    "Could not match boot disk against DISK_LAYOUT. " +
                                    "AttachedPath=" + diskPath);
                            }
                        }

                        WriteIni(
                            iniPath,
                            sectionName,
                            "Priority",
                            i.ToString(
                                CultureInfo.InvariantCulture));

                        WriteIniIfNotEmpty(
                            iniPath,
                            sectionName,
                            "DeviceType",
                            deviceType);

                        WriteIniIfNotEmpty(
                            iniPath,
                            sectionName,
                            "Description",
                            GetPsString(
                                item,
                                "Description"));

                        WriteIniIfNotEmpty(
                            iniPath,
                            sectionName,
                            "FirmwarePath",
                            GetPsString(
                                item,
                                "FirmwarePath"));

                        WriteIniIfNotEmpty(
                            iniPath,
                            sectionName,
                            "EntryType",
                            GetPsString(
                                item,
                                "EntryType"));

                        WriteIniIfNotEmpty(
                            iniPath,
                            sectionName,
                            "DeviceObjectType",
                            GetPsString(
                                item,
                                "DeviceObjectType"));

                        // The TypeValue/Type pairs written in this chain follow the same numbering
                        // as GetGeneration2BootSourceTypeName: 3 File, 1 Drive, 2 Network, and 0
                        // falling to Unknown.
                        if (
                            string.Equals(
                                deviceType,
                                "BootManager",
                                StringComparison.OrdinalIgnoreCase))
                        {
                            WriteIni(
                                iniPath,
                                sectionName,
                                "TypeValue",
                                "3");

                            WriteIni(
                                iniPath,
                                sectionName,
                                "Type",
                                "File");

                            writetrace(
                                "[WriteGeneration2BootOrder] " +
                                "BootManager " +
                                "Priority=" + i + ", " +
                                "Description=" +
                                GetPsString(
                                    item,
                                    "Description") + ", " +
                                "FirmwarePath=" +
                                GetPsString(
                                    item,
                                    "FirmwarePath"));
                        }
                        else if (
                            string.Equals(
                                deviceType,
                                "HardDisk",
                                StringComparison.OrdinalIgnoreCase))
                        {
                            WriteIni(
                                iniPath,
                                sectionName,
                                "TypeValue",
                                "1");

                            WriteIni(
                                iniPath,
                                sectionName,
                                "Type",
                                "Drive");

                            WriteIniIfNotEmpty(
                                iniPath,
                                sectionName,
                                "DiskPath",
                                diskPath);

                            WriteIniIfNotEmpty(
                                iniPath,
                                sectionName,
                                "OriginalDiskPath",
                                originalDiskPath);
                                    
                            WriteIniIfNotEmpty(
                                iniPath,
                                sectionName,
                                "ControllerType",
                                controllerType);

                            // Negative controller numbers and locations are not written, so an
                            // unresolved position shows up as a missing key together with the
                            // warning below.
                            if (controllerNumber >= 0)
                            {
                                WriteIni(
                                    iniPath,
                                    sectionName,
                                    "ControllerNumber",
                                    controllerNumber.ToString(
                                        CultureInfo.InvariantCulture));
                            }

                            if (controllerLocation >= 0)
                            {
                                WriteIni(
                                    iniPath,
                                    sectionName,
                                    "ControllerLocation",
                                    controllerLocation.ToString(
                                        CultureInfo.InvariantCulture));
                            }

                            // Example: a hard-disk entry at priority 2 whose location the script
                            // could not read, and which matched no layout disk, keeps location -1
                            // and appends "Gen2 hard-disk boot source at priority 2 could not be
                            // mapped...".
                            if (
                                controllerNumber < 0 ||
                                controllerLocation < 0)
                            {
                                AppendWarning(
                                    ref error,
                                    "Gen2 hard-disk boot source at priority " +
                                    i + " could not be mapped to " +
                                    "an exact controller position.");

                                writetrace(
                                    "[WriteGeneration2BootOrder] " +
                                    "WARNING :: HardDisk boot source unresolved. " +
                                    "Priority=" + i + ", " +
                                    "DiskPath=" + diskPath + ", " +
                                    "Description=" +
                                    GetPsString(
                                        item,
                                        "Description"));
                            }

                            writetrace(
                                "[WriteGeneration2BootOrder] " +
                                "HARD DISK :: " +
                                "Priority=" + i + ", " +
                                "Attached=" + diskPath + ", " +
                                "Original=" + originalDiskPath + ", " +
                                "Controller=" +
                                controllerType + " " +
                                controllerNumber + ":" +
                                controllerLocation);
                        }
                        else if (
                            string.Equals(
                                deviceType,
                                "DVD",
                                StringComparison.OrdinalIgnoreCase))
                        {
                            // DVD entries share TypeValue 1 and Type "Drive" with hard disks. They
                            // get no layout lookup and no warning when their controller position
                            // is unknown.
                            WriteIni(
                                iniPath,
                                sectionName,
                                "TypeValue",
                                "1");

                            WriteIni(
                                iniPath,
                                sectionName,
                                "Type",
                                "Drive");

                            WriteIniIfNotEmpty(
                                iniPath,
                                sectionName,
                                "ControllerType",
                                controllerType);

                            if (controllerNumber >= 0)
                            {
                                WriteIni(
                                    iniPath,
                                    sectionName,
                                    "ControllerNumber",
                                    controllerNumber.ToString(
                                        CultureInfo.InvariantCulture));
                            }

                            if (controllerLocation >= 0)
                            {
                                WriteIni(
                                    iniPath,
                                    sectionName,
                                    "ControllerLocation",
                                    controllerLocation.ToString(
                                        CultureInfo.InvariantCulture));
                            }
                        }
                        else if (
                            string.Equals(
                                deviceType,
                                "Network",
                                StringComparison.OrdinalIgnoreCase))
                        {
                            // Network entries carry the adapter and switch names reported by the
                            // script instead of controller fields.
                            WriteIni(
                                iniPath,
                                sectionName,
                                "TypeValue",
                                "2");

                            WriteIni(
                                iniPath,
                                sectionName,
                                "Type",
                                "Network");

                            WriteIniIfNotEmpty(
                                iniPath,
                                sectionName,
                                "AdapterName",
                                GetPsString(
                                    item,
                                    "AdapterName"));

                            WriteIniIfNotEmpty(
                                iniPath,
                                sectionName,
                                "SwitchName",
                                GetPsString(
                                    item,
                                    "SwitchName"));
                        }
                        else
                        {
                            // Any DeviceType not handled above, including the script's 'Unknown'
                            // and an empty value, is written as TypeValue 0 and traced with its
                            // raw description and type names for diagnosis.
                            WriteIni(
                                iniPath,
                                sectionName,
                                "TypeValue",
                                "0");

                            WriteIni(
                                iniPath,
                                sectionName,
                                "Type",
                                "Unknown");

                            writetrace(
                                "[WriteGeneration2BootOrder] " +
                                "UNKNOWN :: " +
                                "Priority=" + i + ", " +
                                "Description=" +
                                GetPsString(
                                    item,
                                    "Description") + ", " +
                                "EntryType=" +
                                GetPsString(
                                    item,
                                    "EntryType") + ", " +
                                "DeviceObjectType=" +
                                GetPsString(
                                    item,
                                    "DeviceObjectType"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Keys written before the exception stay in the file. The warning carries only the
                // message, while the trace keeps the full exception.
                AppendWarning(
                    ref error,
                    "Unable to read Generation 2 boot order: " +
                    ex.Message);

                writetrace(
                    "[WriteGeneration2BootOrder] Error: " +
                    ex);
            }
        }

        /// <summary>
        /// Returns the property's value as an invariant-culture string, or empty when the object,
        /// name, property or value is missing. Callers therefore never receive null. Example: a
        /// boxed int 3 gives "3", and a boxed true gives "True".
        /// </summary>
        private static string GetPsString(
            PSObject obj,
            string propertyName)
        {
            if (obj == null ||
                string.IsNullOrWhiteSpace(propertyName))
            {
                return string.Empty;
            }

            PSPropertyInfo property =
                obj.Properties[propertyName];

            if (property == null ||
                property.Value == null)
            {
                return string.Empty;
            }

            return Convert.ToString(
                property.Value,
                CultureInfo.InvariantCulture) ?? string.Empty;
        }

        /// <summary>
        /// Parses through GetPsString, so missing, null and non-integer values all return
        /// defaultValue. Example: "2" gives 2, "" gives -1 with a default of -1, and "1.5" also
        /// gives the default.
        /// </summary>
        private static int GetPsInt(
            PSObject obj,
            string propertyName,
            int defaultValue)
        {
            int value;

            if (int.TryParse(
                GetPsString(
                    obj,
                    propertyName),
                NumberStyles.Integer,
                CultureInfo.InvariantCulture,
                out value))
            {
                return value;
            }

            return defaultValue;
        }

        /// <summary>
        /// Maps a numeric Generation 2 boot-source type to its name. Values other than 1, 2 and 3
        /// become "Unknown".
        /// </summary>
        private static string GetGeneration2BootSourceTypeName(
            uint value)
        {
            switch (value)
            {
                case 1:
                    return "Drive";

                case 2:
                    return "Network";

                case 3:
                    return "File";

                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Expects diskCollection to map each parent disk path to its child paths joined by U+0006.
        /// It must not be null, because foreach throws on null. Under the vmId section it writes
        /// one key per parent, then parent_disk, vhdpath, Snapshot_found, Duplicate_pfound and
        /// Duplicate_parent. It also writes one section per distinct disk and the Allvhds list of
        /// those section names.
        /// </summary>
        private static void WriteVmDiskChainInformation(
        string iniPath,
        string vmId,
        Hashtable diskCollection)
        {
            StringBuilder parentDisk = new StringBuilder();
            List<string> vhdPaths = new List<string>();
            // Deduplicates paths across all chains, ignoring case, so a disk shared by two chains
            // is listed once and counted once for file-name clashes.
            HashSet<string> uniqueVhdPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Counts how many distinct full paths share each file name. A count above 1 later
            // forces path-based section names.
            Dictionary<string, int> fileNameCounts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            bool snapshotFound = false;

            foreach (DictionaryEntry entry in diskCollection)
            {
                string parentPath = Convert.ToString(entry.Key, CultureInfo.InvariantCulture);
                string childPaths = Convert.ToString(entry.Value, CultureInfo.InvariantCulture);

                if (string.IsNullOrWhiteSpace(parentPath))
                {
                    continue;
                }

                // Backslashes in the key name are replaced with spaces. Example: parent
                // C:\VMs\a.vhdx is stored under key "C: VMs a.vhdx" with the raw child string as
                // its value.
                WriteIni(iniPath, vmId, parentPath.Replace("\\", " "), childPaths);
                parentDisk.Append(parentPath).Append("\u0006");

                List<string> vmChain = BuildVhdChain(parentPath, childPaths);
                // A chain longer than one entry means the parent has at least one distinct child,
                // which is what Snapshot_found reports.
                if (vmChain.Count > 1)
                {
                    snapshotFound = true;
                }

                foreach (string vhdPath in vmChain)
                {
                    if (!uniqueVhdPaths.Add(vhdPath))
                    {
                        continue;
                    }

                    vhdPaths.Add(vhdPath);

                    string fileName = Path.GetFileName(vhdPath) ?? string.Empty;
                    if (fileNameCounts.ContainsKey(fileName))
                    {
                        fileNameCounts[fileName]++;
                    }
                    else
                    {
                        fileNameCounts[fileName] = 1;
                    }
                }
            }

            WriteIni(iniPath, vmId, "parent_disk", parentDisk.ToString());

            // The trailing separator makes vhdpath end the same way as parent_disk. With no disks
            // both values are empty strings.
            string allVhdPaths = string.Join("\u0006", vhdPaths);
            if (vhdPaths.Count > 0)
            {
                allVhdPaths += "\u0006";
            }

            WriteIni(iniPath, vmId, "vhdpath", allVhdPaths);
            WriteIni(iniPath, vmId, "Snapshot_found", BoolToIni(snapshotFound));

            bool duplicateFileNames = false;
            StringBuilder sectionList = new StringBuilder();
            StringBuilder duplicateParent = new StringBuilder();

            // A second pass is needed because whether a file name is duplicated is known only
            // after every chain has been counted.
            foreach (string vhdPath in vhdPaths)
            {
                string fileName = Path.GetFileName(vhdPath) ?? string.Empty;
                bool isDuplicate = fileNameCounts.ContainsKey(fileName) && fileNameCounts[fileName] > 1;

                string sectionName = fileName;
                if (isDuplicate)
                {
                    duplicateFileNames = true;
                    // Example: C:\A\disk.vhdx and D:\B\disk.vhdx share a name, so their sections
                    // become "C\A\disk.vhdx" and "D\B\disk.vhdx", and both full paths are appended
                    // to Duplicate_parent.
                    sectionName = vhdPath.Replace(":", string.Empty);
                    duplicateParent.Append("\u0006").Append(vhdPath);
                }

                WriteIni(iniPath, sectionName, "path", vhdPath);
                // Each section name is preceded by a separator, so the list starts with one,
                // unlike the trailing-separator format of vhdpath.
                sectionList.Append("\u0006").Append(sectionName);
            }

            WriteIni(iniPath, "Allvhds", "list", sectionList.ToString());
            WriteIni(iniPath, vmId, "Duplicate_pfound", BoolToIni(duplicateFileNames));
            WriteIni(iniPath, vmId, "Duplicate_parent", duplicateParent.ToString());
        }

        private static List<string> BuildVhdChain(string parentPath, string childPaths)
        {
            List<string> result = new List<string>();
            HashSet<string> unique = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            AddUniquePath(result, unique, parentPath);

            // A blank child string, or one equal to the parent, yields a single-entry chain, which
            // WriteVmDiskChainInformation reads as no snapshot.
            if (string.IsNullOrWhiteSpace(childPaths) ||
                string.Equals(parentPath, childPaths, StringComparison.OrdinalIgnoreCase))
            {
                return result;
            }

            string[] components = childPaths.Split(
                new char[] { '\u0006' },
                StringSplitOptions.RemoveEmptyEntries);

            foreach (string component in components)
            {
                AddUniquePath(result, unique, component.Trim());
            }

            return result;
        }

        /// <summary>
        /// Appends value only the first time it is seen in unique, so list keeps first-seen order.
        /// Blank values are ignored.
        /// </summary>
        private static void AddUniquePath(
            List<string> list,
            HashSet<string> unique,
            string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }

            if (unique.Add(value))
            {
                list.Add(value);
            }
        }

        /// <summary>
        /// Loads the controller WMI object at parentControllerPath and reports its type and number.
        /// It returns true only when a non-negative number was parsed and the normalized type is
        /// IDE or SCSI. On false the out values may be partly filled, so they are meaningful only
        /// on success.
        /// </summary>
        private static bool TryReadController(
            ManagementScope scope,
            string parentControllerPath,
            out string controllerType,
            out int controllerNumber)
        {
            controllerType = string.Empty;
            controllerNumber = -1;

            if (string.IsNullOrWhiteSpace(parentControllerPath))
            {
                return false;
            }

            try
            {
                using (ManagementObject controller = new ManagementObject(scope, new ManagementPath(parentControllerPath), null))
                {
                    // Get fetches the object's properties from WMI. A bad path or missing object
                    // throws here and is reported as false by the catch.
                    controller.Get();

                    controllerType = NormalizeControllerType(GetWmiString(controller, "ResourceSubType"));

                    string rawNumber = GetWmiString(controller, "Address");
                    // Address is tried first and AddressOnParent is used only when Address does
                    // not parse. If Address parsed, the second check below re-parses the same
                    // string and succeeds again.
                    if (!TryParseNonNegativeInt(rawNumber, out controllerNumber))
                    {
                        rawNumber = GetWmiString(controller, "AddressOnParent");
                    }

                    if (!TryParseNonNegativeInt(rawNumber, out controllerNumber))
                    {
                        writetrace("[TryReadController] Invalid controller number. Parent=" + parentControllerPath + ", Raw='" + rawNumber + "'");
                        return false;
                    }

                    if (!string.Equals(controllerType, "IDE", StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(controllerType, "SCSI", StringComparison.OrdinalIgnoreCase))
                    {
                        writetrace("[TryReadController] Unsupported controller type '" + controllerType + "'. Parent=" + parentControllerPath);
                        return false;
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                writetrace("[TryReadController] Error reading controller. Parent=" + parentControllerPath + ", Error=" + ex);
                return false;
            }
        }

        /// <summary>
        /// Lists the VM's attached hard drives through Get-VMHardDiskDrive, resolves each attached
        /// path to its original disk through diskCollection, and returns the list sorted by
        /// controller-type order, controller number and location. That sorted order becomes the
        /// DISK_n numbering in WriteHardDiskLayout.
        /// </summary>
        private static List<HyperVDiskLayout> GetHardDiskLayout(
            string vmName,
            Hashtable diskCollection,
            ref string error)
        {
            List<HyperVDiskLayout> disks =
                new List<HyperVDiskLayout>();

            try
            {
                using (PowerShell ps =
                    PowerShell.Create())
                {
                    string script = @"
param($vmName)

Get-VMHardDiskDrive -VMName $vmName |
    ForEach-Object {

        [PSCustomObject]@{
            Path               = [string]$_.Path
            ControllerType     = [string]$_.ControllerType
            ControllerNumber   = [int]$_.ControllerNumber
            ControllerLocation = [int]$_.ControllerLocation
        }
    }
";

                    ps.AddScript(script)
                        .AddParameter(
                            "vmName",
                            vmName);

                    Collection<PSObject> results =
                        ps.Invoke();

                    // The HadErrors check runs before any result is read, so this branch returns
                    // an empty list and nothing is sorted.
                    if (ps.HadErrors)
                    {
                        foreach (
                            ErrorRecord err in
                            ps.Streams.Error)
                        {
                            writetrace(
                                "[GetHardDiskLayout] PowerShell Error: " +
                                err.ToString());
                        }

                        AppendWarning(
                            ref error,
                            "Unable to read VM hard disk topology.");

                        return disks;
                    }

                    foreach (
                        PSObject result in
                        results)
                    {
                        string attachedPath =
                            GetPsString(
                                result,
                                "Path");

                        // Drives that report no path are left out, so they appear neither in
                        // DISK_LAYOUT nor as boot-disk matches.
                        if (string.IsNullOrWhiteSpace(
                            attachedPath))
                        {
                            continue;
                        }

                        string controllerType =
                            GetPsString(
                                result,
                                "ControllerType");

                        int controllerNumber =
                            GetPsInt(
                                result,
                                "ControllerNumber",
                                -1);

                        int controllerLocation =
                            GetPsInt(
                                result,
                                "ControllerLocation",
                                -1);

                        // For a drive attached to a checkpoint disk this yields the base disk
                        // whose child list contains it. Otherwise it yields the attached path
                        // itself.
                        string originalPath =
                            ResolveOriginalDiskPath(
                                attachedPath,
                                diskCollection,
                                vmName);

                        HyperVDiskLayout disk =
                            new HyperVDiskLayout
                            {
                                OriginalPath =
                                    originalPath,

                                AttachedPath =
                                    attachedPath,

                                ControllerType =
                                    controllerType,

                                ControllerNumber =
                                    controllerNumber,

                                ControllerLocation =
                                    controllerLocation
                            };

                        disks.Add(disk);

                        writetrace(
                            "[GetHardDiskLayout] " +
                            "OriginalPath=" +
                            disk.OriginalPath +
                            ", AttachedPath=" +
                            disk.AttachedPath +
                            ", Controller=" +
                            disk.ControllerType +
                            " " +
                            disk.ControllerNumber +
                            ":" +
                            disk.ControllerLocation);
                    }
                }
            }
            catch (Exception ex)
            {
                AppendWarning(
                    ref error,
                    "Unable to read VM disk topology: " +
                    ex.Message);

                writetrace(
                    "[GetHardDiskLayout] Error: " +
                    ex);
            }

            // Sorting also applies after an exception, so any disks read before the failure are
            // still returned in order.
            return disks
                .OrderBy(d =>
                    GetControllerTypeSortOrder(
                        d.ControllerType))
                .ThenBy(d =>
                    d.ControllerNumber)
                .ThenBy(d =>
                    d.ControllerLocation)
                .ToList();
        }

        /// <summary>
        /// Maps an attached disk path to the parent key in diskCollection that equals it or lists
        /// it among its U+0006-separated children, comparing without case. It returns the first
        /// such parent in the Hashtable's enumeration order. When nothing matches, it returns
        /// attachedPath unchanged and traces why.
        /// </summary>
        private static string ResolveOriginalDiskPath(
            string attachedPath,
            Hashtable diskCollection,
            string vmName = "")
        {
            if (string.IsNullOrWhiteSpace(attachedPath))
            {
                return string.Empty;
            }

            if (diskCollection == null ||
                diskCollection.Count == 0)
            {
                // No disk parents were collected for this VM, so there is nothing to walk back through.
                TraceUnresolvedDiskChain(vmName, attachedPath, "the disk collection was empty");
                return attachedPath;
            }

            foreach (DictionaryEntry entry in diskCollection)
            {
                string parentPath = Convert.ToString(
                    entry.Key,
                    CultureInfo.InvariantCulture);

                string childPaths = Convert.ToString(
                    entry.Value,
                    CultureInfo.InvariantCulture);

                if (string.IsNullOrWhiteSpace(parentPath))
                {
                    continue;
                }

                if (string.Equals(
                    parentPath,
                    attachedPath,
                    StringComparison.OrdinalIgnoreCase))
                {
                    // A disk that is itself a parent key resolves to itself, so base disks
                    // attached directly keep their own path.
                    return parentPath;
                }

                if (string.IsNullOrWhiteSpace(childPaths))
                {
                    continue;
                }

                string[] components =
                    childPaths.Split(
                        new char[] { '\u0006' },
                        StringSplitOptions.RemoveEmptyEntries);

                foreach (string component in components)
                {
                    string path =
                        component.Trim();

                    if (string.Equals(
                        path,
                        attachedPath,
                        StringComparison.OrdinalIgnoreCase))
                    {
                        return parentPath;
                    }
                }
            }

            TraceUnresolvedDiskChain(vmName, attachedPath, "no parent in the disk collection matched it");
            return attachedPath;
        }

        /// <summary>
        /// Writes the unresolved-parent trace. A checkpoint disk, recognised by its .avhdx or .avhd
        /// extension, gets a warning-tagged message. Any other disk gets a plain note, since using
        /// its attached path as the original is expected.
        /// </summary>
        private static void TraceUnresolvedDiskChain(
            string vmName,
            string attachedPath,
            string reason)
        {
            string extension = Path.GetExtension(attachedPath);
            bool isSnapshotDisk =
                ".avhdx".Equals(extension, StringComparison.OrdinalIgnoreCase) ||
                ".avhd".Equals(extension, StringComparison.OrdinalIgnoreCase);

            if (isSnapshotDisk)
            {
                writetrace(
                    "[WARNING] [ResolveOriginalDiskPath] VM=" + vmName +
                    ", could not resolve the parent of checkpoint disk " + attachedPath +
                    " because " + reason +
                    ". Recording the checkpoint disk as the original path, restore will have to fall back " +
                    "to the parent name.");
                return;
            }

            writetrace(
                "[ResolveOriginalDiskPath] VM=" + vmName +
                ", using attached path " + attachedPath + " as the original path because " + reason + ".");
        }

        /// <summary>
        /// Writes DISK_LAYOUT/DiskCount and one DISK_i section per disk in list order, so the
        /// numbering follows GetHardDiskLayout's sort. A null list writes a count of 0.
        /// </summary>
        private static void WriteHardDiskLayout(
            string iniPath,
            List<HyperVDiskLayout> disks)
        {
            if (disks == null)
            {
                disks =
                    new List<HyperVDiskLayout>();
            }

            WriteIni(
                iniPath,
                "DISK_LAYOUT",
                "DiskCount",
                disks.Count.ToString(
                    CultureInfo.InvariantCulture));

            for (int i = 0; i < disks.Count; i++)
            {
                HyperVDiskLayout disk =
                    disks[i];

                string sectionName =
                    "DISK_" +
                    i.ToString(
                        CultureInfo.InvariantCulture);

                WriteIni(
                    iniPath,
                    sectionName,
                    "OriginalPath",
                    disk.OriginalPath);

                WriteIni(
                    iniPath,
                    sectionName,
                    "AttachedPath",
                    disk.AttachedPath);

                WriteIni(
                    iniPath,
                    sectionName,
                    "ControllerType",
                    disk.ControllerType);

                // Unlike the boot-source sections, unknown controller numbers and locations are
                // written here as "-1" rather than left out.
                WriteIni(
                    iniPath,
                    sectionName,
                    "ControllerNumber",
                    disk.ControllerNumber.ToString(
                        CultureInfo.InvariantCulture));

                WriteIni(
                    iniPath,
                    sectionName,
                    "ControllerLocation",
                    disk.ControllerLocation.ToString(
                        CultureInfo.InvariantCulture));

                writetrace(
                    "[WriteHardDiskLayout] " +
                    "Section=" +
                    sectionName +
                    ", Original=" +
                    disk.OriginalPath +
                    ", Attached=" +
                    disk.AttachedPath +
                    ", Controller=" +
                    disk.ControllerType +
                    " " +
                    disk.ControllerNumber +
                    ":" +
                    disk.ControllerLocation);
            }
        }
    }
}
