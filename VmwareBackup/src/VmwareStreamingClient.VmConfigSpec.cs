/*
 * Rebuilds a virtual machine definition from saved settings and creates the VM on a host through
 * the Vim25 web service. create_VirtualMachineConfigSpec reads an INI-style file with
 * GetPrivateProfileString: the [devices] section lists one key per device, each key names its own
 * section of properties, and a section named after the backed-up VM holds firmware, memory, CPU
 * count and guest id. Disk devices are paired with entries of the backed-up disk list by file name
 * and size, and each pairing is written to mappedDisks. create_vmspecific_splitBackup finds the
 * host whose virtual NIC carries the target IP, finds that host's resource pool, then submits
 * CreateVM_Task and waits for it. A failure that mentions the guest id triggers one retry with a
 * generic guest.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Data;
using System.Text;
using System.Linq;
using System.IO;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

using VmwareBackup;
using System.Windows;

namespace VmwareBackup
{
    public partial class VmwareStreamingClient
    {
        /// <summary>
        /// Builds a VM config spec from the saved settings file at iniPath. Each device section
        /// becomes one "add" entry; the disks it attaches are recorded in mappedDisks as backed-up
        /// file name to new datastore path. Any exception is logged and null is returned.
        /// </summary>
        public Vim25Api.VirtualMachineConfigSpec create_VirtualMachineConfigSpec(string NewVmName, string BackedVmName, string datastoreName, Dictionary<string, long> vmdkList, ref Dictionary<string, string> mappedDisks, string iniPath)
        {
            // Built up piece by piece inside the try; the catch sets it to null, so callers get
            // either a full spec or null, never a partial one.
            Vim25Api.VirtualMachineConfigSpec r = new Vim25Api.VirtualMachineConfigSpec();
            try
            {
                writetrace("entered create VirtualMachineConfigSpec");

                // The VM's path is taken from the datastore's volume name alone, without a folder
                // or file name.
                string vmPathName = getVolumeName(datastoreName);
                Vim25Api.VirtualMachineFileInfo machineFileInfo = new Vim25Api.VirtualMachineFileInfo();
                machineFileInfo.vmPathName = vmPathName;
                r.files = machineFileInfo;

                // Working copy of the backed-up disk names; a name is removed once a disk claims
                // it, so no two disks map to the same backed-up file.
                List<String> vmdkDisknames = vmdkList.Keys.ToList();

                List<Vim25Api.VirtualDeviceConfigSpec> deviceChange = new List<Vim25Api.VirtualDeviceConfigSpec>();

                FileInfo iniFileInfo = new FileInfo(iniPath);
                // The key-name buffer is sized from the settings file's length in bytes, which is
                // an upper bound on how much text any one section can return; an empty file still
                // gets 2048 bytes.
                int buffersize = (int)iniFileInfo.Length;
                if (buffersize == 0)
                {
                    buffersize = 2048;
                }
                Byte[] configFileData = new Byte[buffersize];
                // One reusable buffer for all single-value reads below; each read clears it first
                // and decodes only the characters that call returned.
                Byte[] devices = new Byte[2048];
                // With a null key name the call returns every key name in the [devices] section,
                // each ended by a null character, and the return value counts characters, not
                // bytes.
                UInt32 size = GetPrivateProfileString("devices", null, "", configFileData, configFileData.Length, iniPath);

                // Encoding.Unicode is two bytes per character, so size * 2 bytes covers exactly
                // the returned text. For keys "d0" and "d1" the buffer holds "d0\0d1\0\0", size is
                // 6, and 12 bytes decode to "d0\0d1\0".
                string config_text = Encoding.Unicode.GetString(configFileData, 0, (int)size * 2);
                // Splitting on the null character and dropping empty entries turns the example
                // above into ["d0", "d1"]; a section with no keys gives an empty array and so no
                // devices.
                string[] configData = config_text.Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);

                // Set by the first network adapter and never reset, so every later device also
                // goes through the NIC step; the "as VirtualEthernetCard" cast there keeps
                // non-adapters untouched.
                bool bAddnicconfig = false;

                // Each key names a section of its own holding that device's properties; one device
                // config spec with operation "add" is built per key.
                foreach (string devicecontrollerName in configData)
                {

                    Vim25Api.VirtualDevice virtualdevice = null;
                    Vim25Api.VirtualDeviceConfigSpec deviceconfigspec = new Vim25Api.VirtualDeviceConfigSpec();
                    deviceconfigspec.operation = Vim25Api.VirtualDeviceConfigSpecOperation.add;
                    deviceconfigspec.operationSpecified = true;
                    Array.Clear(devices, 0, devices.Length);

                    // Read from the device's own section; only the exact text "true", in any case,
                    // marks the device as a controller whose bus number is applied after the type
                    // switch.
                    size = GetPrivateProfileString(devicecontrollerName, "isControllerDevice", "", devices, devices.Length, iniPath);
                    config_text = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                    Boolean bisControllerDevice = false;



                    if (config_text.ToLower() == "true")
                    {
                        bisControllerDevice = true;

                    }



                    Array.Clear(devices, 0, devices.Length);
                    // Win32 INI section names are matched without regard to case, so "Devices"
                    // here is the same section as "devices" above; the value under this device's
                    // key is its type name.
                    size = GetPrivateProfileString("Devices", devicecontrollerName, "", devices, devices.Length, iniPath);
                    string devicename = Encoding.Unicode.GetString(devices, 0, (int)size * 2);

                    // Type names are compared exactly and with case. A name that matches no branch
                    // leaves virtualdevice null, and that device is then skipped without error.
                    if ("VirtualIDEController" == devicename)
                    {
                        writetrace("creating VirtualIDEController");
                        virtualdevice = new Vim25Api.VirtualIDEController();
                    }
                    else if ("VirtualPS2Controller" == devicename)
                    {
                        writetrace("creating VirtualPS2Controller");
                        virtualdevice = new Vim25Api.VirtualPS2Controller();

                    }
                    else if ("VirtualPCIController" == devicename)
                    {
                        writetrace("creating VirtualPCIController");
                        virtualdevice = new Vim25Api.VirtualPCIController();

                    }
                    else if ("VirtualSIOController" == devicename)
                    {
                        writetrace("creating VirtualSIOController");
                        virtualdevice = new Vim25Api.VirtualSIOController();

                    }
                    else if ("VirtualKeyboard" == devicename)
                    {
                        writetrace("creating VirtualKeyboard");
                        virtualdevice = new Vim25Api.VirtualKeyboard();

                    }
                    else if ("VirtualPointingDevice" == devicename)
                    {
                        writetrace("creating VirtualPointingDevice");
                        virtualdevice = new Vim25Api.VirtualPointingDevice();
                    }
                    else if ("VirtualMachineVideoCard" == devicename)
                    {
                        writetrace("creating VirtualMachineVideoCard");
                        // The video card is the only device whose display and memory settings are
                        // copied from its section; each setting is applied only when present and
                        // parseable.
                        Vim25Api.VirtualMachineVideoCard videoCard = new Vim25Api.VirtualMachineVideoCard();
                        virtualdevice = videoCard;

                        Array.Clear(devices, 0, devices.Length);
                        size = GetPrivateProfileString(devicecontrollerName, "numDisplays", "", devices, devices.Length, iniPath);
                        string snumDisplays = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                        int numoflocal_displays = 1;
                        // int.TryParse writes 0 to its out value on failure, so numDisplays is
                        // assigned only when the text parses; otherwise the field keeps its
                        // default.
                        if (int.TryParse(snumDisplays, out numoflocal_displays))
                        {
                            videoCard.numDisplays = numoflocal_displays;
                        }

                        Array.Clear(devices, 0, devices.Length);
                        size = GetPrivateProfileString(devicecontrollerName, "enable3DSupport", "", devices, devices.Length, iniPath);
                        snumDisplays = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                        if (snumDisplays.ToLower() == "true")
                        {
                            videoCard.enable3DSupport = true;
                        }
                        else
                        {
                            videoCard.enable3DSupport = false;
                        }
                        // enable3DSupport is always sent: true only for the text "true", false for
                        // anything else, including a missing key.
                        videoCard.enable3DSupportSpecified = true;

                        Array.Clear(devices, 0, devices.Length);
                        // Video RAM is read only when its companion "Specified" key says "true",
                        // and is flagged as specified only if the number parses, e.g. "16384"
                        // gives 16384 KB.
                        size = GetPrivateProfileString(devicecontrollerName, "videoRamSizeInKBSpecified", "", devices, devices.Length, iniPath);
                        snumDisplays = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                        if (snumDisplays.ToLower() == "true")
                        {
                            Array.Clear(devices, 0, devices.Length);
                            size = GetPrivateProfileString(devicecontrollerName, "videoRamSizeInKB", "", devices, devices.Length, iniPath);
                            snumDisplays = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                            int videoramsize = 16384;

                            if (int.TryParse(snumDisplays, out videoramsize))
                            {
                                videoCard.videoRamSizeInKB = videoramsize;
                                videoCard.videoRamSizeInKBSpecified = true;
                            }
                        }

                        Array.Clear(devices, 0, devices.Length);
                        // Same two-key pattern as video RAM: the size is used only when the flag
                        // is "true" and the value parses as an int.
                        size = GetPrivateProfileString(devicecontrollerName, "graphicsMemorySizeInKBSpecified", "", devices, devices.Length, iniPath);
                        snumDisplays = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                        if (snumDisplays.ToLower() == "true")
                        {
                            Array.Clear(devices, 0, devices.Length);
                            size = GetPrivateProfileString(devicecontrollerName, "graphicsMemorySizeInKB", "", devices, devices.Length, iniPath);
                            snumDisplays = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                            int videoramsize = 262144;

                            if (int.TryParse(snumDisplays, out videoramsize))
                            {
                                videoCard.graphicsMemorySizeInKB = videoramsize;
                                videoCard.graphicsMemorySizeInKBSpecified = true;
                            }
                        }

                        Array.Clear(devices, 0, devices.Length);
                        size = GetPrivateProfileString(devicecontrollerName, "use3dRenderer", "", devices, devices.Length, iniPath);
                        snumDisplays = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                        // An empty renderer string means the key was missing, so use3dRenderer is
                        // left unset.
                        if (snumDisplays != string.Empty)
                        {
                            videoCard.use3dRenderer = snumDisplays;
                        }

                    }
                    else if ("VirtualMachineVMCIDevice" == devicename)
                    {
                        writetrace("creating VirtualMachineVMCIDevice");

                        virtualdevice = new Vim25Api.VirtualMachineVMCIDevice();
                    }
                    else if ("VirtualUSBXHCIController" == devicename)
                    {
                        writetrace("creating VirtualUSBXHCIController");

                        virtualdevice = new Vim25Api.VirtualUSBXHCIController();
                    }
                    else if ("VirtualBusLogicController" == devicename)
                    {
                        writetrace("creating VirtualBusLogicController");

                        // All four SCSI controller types are built with the same bus-sharing
                        // setting, noSharing; nothing else about them is read from the file here.
                        Vim25Api.VirtualBusLogicController BusLogicController = new Vim25Api.VirtualBusLogicController();
                        BusLogicController.sharedBus = Vim25Api.VirtualSCSISharing.noSharing;
                        virtualdevice = BusLogicController;

                    }
                    else if ("VirtualLsiLogicController" == devicename)
                    {
                        writetrace("creating VirtualLsiLogicController");

                        Vim25Api.VirtualLsiLogicController LsiLogicController = new Vim25Api.VirtualLsiLogicController();
                        LsiLogicController.sharedBus = Vim25Api.VirtualSCSISharing.noSharing;
                        virtualdevice = LsiLogicController;

                    }
                    else if ("VirtualLsiLogicSASController" == devicename)
                    {
                        writetrace("creating VirtualLsiLogicSASController");

                        Vim25Api.VirtualLsiLogicSASController LsiLogicSASController = new Vim25Api.VirtualLsiLogicSASController();
                        LsiLogicSASController.sharedBus = Vim25Api.VirtualSCSISharing.noSharing;
                        virtualdevice = LsiLogicSASController;
                    }
                    else if ("ParaVirtualSCSIController" == devicename)
                    {
                        writetrace("creating ParaVirtualSCSIController");

                        Vim25Api.ParaVirtualSCSIController ParaVirtualSCSIController = new Vim25Api.ParaVirtualSCSIController();
                        ParaVirtualSCSIController.sharedBus = Vim25Api.VirtualSCSISharing.noSharing;
                        virtualdevice = ParaVirtualSCSIController;
                    }

                    else if ("VirtualSerialPort" == devicename)
                    {
                        writetrace("creating VirtualSerialPort");

                        virtualdevice = new Vim25Api.VirtualSerialPort();
                    }
                    else if ("VirtualParallelPort" == devicename)
                    {
                        writetrace("creating VirtualParallelPort");

                        virtualdevice = new Vim25Api.VirtualParallelPort();
                    }
                    else if ("VirtualAHCIController" == devicename)
                    {
                        writetrace("creating VirtualAHCIController");

                        virtualdevice = new Vim25Api.VirtualAHCIController();
                    }
                    else if ("VirtualCdrom" == devicename)
                    {
                        writetrace("creating VirtualCdrom");

                        Vim25Api.VirtualCdrom cdrom = new Vim25Api.VirtualCdrom();


                        Array.Clear(devices, 0, devices.Length);
                        size = GetPrivateProfileString(devicecontrollerName, "backingtype", "", devices, devices.Length, iniPath);
                        string backingtype = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                        // The backing type string picks one of four CD-ROM backings; any other
                        // value leaves the drive with no backing set.
                        if ("VirtualCdromAtapiBackingInfo" == backingtype)
                        {
                            Vim25Api.VirtualCdromAtapiBackingInfo backingInfo = new Vim25Api.VirtualCdromAtapiBackingInfo();
                            // Host-device backings get an empty device name; the ATAPI one also
                            // asks for auto-detection.
                            backingInfo.deviceName = "";
                            backingInfo.useAutoDetect = true;
                            backingInfo.useAutoDetectSpecified = true;
                            cdrom.backing = backingInfo;

                        }
                        else if ("VirtualCdromRemoteAtapiBackingInfo" == backingtype)
                        {
                            Vim25Api.VirtualCdromRemoteAtapiBackingInfo backingInfo = new Vim25Api.VirtualCdromRemoteAtapiBackingInfo();
                            backingInfo.deviceName = "";

                            cdrom.backing = backingInfo;
                        }
                        else if ("VirtualCdromIsoBackingInfo" == backingtype)
                        {
                            Vim25Api.VirtualCdromIsoBackingInfo backingInfo = new Vim25Api.VirtualCdromIsoBackingInfo();

                            Array.Clear(devices, 0, devices.Length);
                            size = GetPrivateProfileString(devicecontrollerName, "backingDeviceInfo", "", devices, devices.Length, iniPath);
                            string backingdeviceinfo = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                            if (backingdeviceinfo == string.Empty)
                            {
                                // With no stored image path the ISO file name falls back to the
                                // datastore volume name followed by " os.iso".
                                backingInfo.fileName = getVolumeName(datastoreName) + " os.iso";
                            }
                            else
                            {
                                backingInfo.fileName = backingdeviceinfo;
                            }
                            cdrom.backing = backingInfo;
                        }
                        else if ("VirtualCdromRemotePassthroughBackingInfo" == backingtype)
                        {
                            Vim25Api.VirtualCdromRemotePassthroughBackingInfo backingInfo = new Vim25Api.VirtualCdromRemotePassthroughBackingInfo();

                            backingInfo.deviceName = "";
                            cdrom.backing = backingInfo;
                        }

                        // Every restored CD-ROM starts disconnected and is not connected at
                        // power-on, whatever backing it has.
                        cdrom.connectable = new Vim25Api.VirtualDeviceConnectInfo { connected = false };
                        cdrom.connectable.startConnected = false;

                        virtualdevice = cdrom;
                    }
                    else if ("VirtualDisk" == devicename)
                    {

                        writetrace("creating VirtualDisk");

                        Vim25Api.VirtualDisk disk = new Vim25Api.VirtualDisk();


                        Array.Clear(devices, 0, devices.Length);
                        size = GetPrivateProfileString(devicecontrollerName, "filename", "", devices, devices.Length, iniPath);
                        string diskFileName = Encoding.Unicode.GetString(devices, 0, (int)size * 2);

                        // The new disk path keeps the backed-up file name but moves it under the
                        // new VM's folder. For "[ds1] OldVm/OldVm_1.vmdk" the last '/' gives
                        // newvmdk "NewVm/OldVm_1.vmdk" and vmdk "OldVm_1.vmdk".
                        Int32 index = diskFileName.LastIndexOf('/');
                        string newvmdk = string.Empty;
                        string vmdk = string.Empty;
                        if (index > 0)
                        {
                            newvmdk = NewVmName + diskFileName.Substring(index);
                            vmdk = diskFileName.Substring(index + 1);
                        }
                        else
                        {
                            newvmdk = NewVmName + "/" + BackedVmName + ".vmdk";
                            vmdk = BackedVmName + ".vmdk";
                        }

                        writetrace("Adding newvmdk" + newvmdk);

                        string foundItem = string.Empty;
                        // The first remaining backed-up name that contains the file name, as
                        // stored or in lower case, wins, so list order decides between names that
                        // both contain it.
                        foreach (string item in vmdkDisknames)
                        {
                            if (item.Contains(vmdk) || item.Contains(vmdk.ToLower()))
                            {
                                foundItem = item;
                                break;
                            }
                        }

                        // When no name matched or the lookup fails, TryGetValue sets vmdkFilesize
                        // to 0 while iniDiskSize stays -1, so the sizes differ and the disk is
                        // left unmapped.
                        long vmdkFilesize = 0;
                        long iniDiskSize = -1;
                        if (vmdkList.TryGetValue(foundItem, out vmdkFilesize))
                        {
                            Array.Clear(devices, 0, devices.Length);
                            size = GetPrivateProfileString(devicecontrollerName, "size", "", devices, devices.Length, iniPath);
                            // The ini size must equal the backed-up file's byte count for the
                            // pairing to stand. A parse failure sets iniDiskSize to 0, which
                            // matches only a zero-length backed-up file.
                            if (!long.TryParse(Encoding.Unicode.GetString(devices, 0, (int)size * 2), out iniDiskSize))
                            {
                                writetrace("error while,parsing disk size from ini file");
                            }

                        }



                        if (iniDiskSize == vmdkFilesize)
                        {
                            // Removing the name keeps a later disk from claiming the same
                            // backed-up file.
                            vmdkDisknames.Remove(foundItem);
                            string ds_newvmdk = getVolumeName(datastoreName) + " " + newvmdk;
                            // Dictionary.Add throws if mappedDisks already holds this backed-up
                            // name, and the catch below then returns null for the whole spec.
                            mappedDisks.Add(foundItem, ds_newvmdk);
                            // fileOperation "create" has the new disk file made on the datastore
                            // along with the VM, at the path recorded in mappedDisks.
                            deviceconfigspec.fileOperation = Vim25Api.VirtualDeviceConfigSpecFileOperation.create;
                            deviceconfigspec.fileOperationSpecified = true;

                            Vim25Api.VirtualDiskFlatVer2BackingInfo diskfileBacking = new Vim25Api.VirtualDiskFlatVer2BackingInfo();
                            diskfileBacking.fileName = ds_newvmdk;
                            diskfileBacking.diskMode = "persistent";
                            disk.backing = diskfileBacking;
                            disk.capacityInBytes = vmdkFilesize;
                            disk.capacityInBytesSpecified = true;
                            // Capacity in KB is rounded up so the disk is never smaller than the
                            // data. 1,000,000 bytes gives 976 KB with 576 bytes left over, so 977
                            // KB; 10,737,418,240 bytes divides exactly into 10,485,760 KB.
                            long diskSize = (vmdkFilesize / (1024));
                            writetrace("diskfileBacking.fileName disk size in kb::" + diskSize.ToString());
                            if (vmdkFilesize % (1024) != 0)
                            {
                                diskSize = diskSize + 1;
                                writetrace("diskSize % 1024 != 0 ,after padding diskfileBacking.fileName disk size in kb::" + diskSize.ToString());
                            }


                            disk.capacityInKB = diskSize;

                        }
                        else
                        {
                            writetrace("diskFileName is not mapped:: " + diskFileName);
                        }


                        // An unmatched disk is still added, but with no backing, capacity or file
                        // operation set.
                        virtualdevice = disk;
                    }


                    else if ("VirtualE1000e" == devicename)
                    {
                        writetrace("creating VirtualE1000e");

                        Vim25Api.VirtualE1000e E1000eAdapter = new Vim25Api.VirtualE1000e();
                        // Sets the flag that sends this adapter, and every device after it,
                        // through the network-backing step below.
                        bAddnicconfig = true;
                        virtualdevice = E1000eAdapter;

                    }
                    else if ("VirtualE1000" == devicename)
                    {
                        writetrace("creating VirtualE1000");

                        Vim25Api.VirtualE1000 E1000Adapter = new Vim25Api.VirtualE1000();
                        bAddnicconfig = true;
                        virtualdevice = E1000Adapter;
                    }
                    else if ("VirtualPCNet32" == devicename)
                    {
                        writetrace("creating VirtualPCNet32");

                        Vim25Api.VirtualPCNet32 PCNet32Adapter = new Vim25Api.VirtualPCNet32();
                        bAddnicconfig = true;
                        virtualdevice = PCNet32Adapter;


                    }
                    else if ("VirtualVmxnet" == devicename)
                    {
                        writetrace("creating VirtualVmxnet");

                        Vim25Api.VirtualVmxnet vmxnetAdapter = new Vim25Api.VirtualVmxnet();
                        bAddnicconfig = true;
                        virtualdevice = vmxnetAdapter;

                    }
                    else if ("VirtualVmxnet2" == devicename)
                    {
                        writetrace("creating VirtualVmxnet2");

                        Vim25Api.VirtualVmxnet2 vmxnet2Adapter = new Vim25Api.VirtualVmxnet2();
                        bAddnicconfig = true;
                        virtualdevice = vmxnet2Adapter;

                    }
                    else if ("VirtualVmxnet3" == devicename)
                    {
                        writetrace("creating VirtualVmxnet3");

                        Vim25Api.VirtualVmxnet3 vmxnet3Adapter = new Vim25Api.VirtualVmxnet3();
                        bAddnicconfig = true;
                        virtualdevice = vmxnet3Adapter;

                    }

                    // The bus number is applied only when the section says the device is a
                    // controller and the object really is a VirtualController; an unparseable
                    // number leaves it unset.
                    if (bisControllerDevice == true)
                    {
                        Vim25Api.VirtualController virtualController = virtualdevice as Vim25Api.VirtualController;
                        if (virtualController != null)
                        {
                            Array.Clear(devices, 0, devices.Length);
                            size = GetPrivateProfileString(devicecontrollerName, "busNumber", "", devices, devices.Length, iniPath);
                            string busNumber = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                            int busNumbers = 0;
                            if (int.TryParse(busNumber, out busNumbers))
                            {
                                virtualController.busNumber = busNumbers;
                            }
                        }
                    }

                    if (bAddnicconfig)
                    {
                        // The cast returns null for devices that are not Ethernet cards, so the
                        // flag left set by an earlier adapter does not touch controllers or disks.
                        Vim25Api.VirtualEthernetCard VirtualEthernetCardAdapter = virtualdevice as Vim25Api.VirtualEthernetCard;
                        if (VirtualEthernetCardAdapter != null)
                        {
                            Array.Clear(devices, 0, devices.Length);
                            size = GetPrivateProfileString(devicecontrollerName, "networkname", "", devices, devices.Length, iniPath);
                            string networkname = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                            if (networkname == string.Empty)
                            {
                                // A missing network name falls back to "VM Network".
                                networkname = "VM Network";
                            }
                            // Adapters, unlike CD-ROMs, are connected now, connected at power-on
                            // and open to guest control.
                            Vim25Api.VirtualDeviceConnectInfo virtualDeviceConnectInfo_Adapter = new Vim25Api.VirtualDeviceConnectInfo { startConnected = true, allowGuestControl = true, connected = true };

                            Vim25Api.VirtualEthernetCardNetworkBackingInfo VirtualEthernetCardNetworkBackingInfo_Adapter = new Vim25Api.VirtualEthernetCardNetworkBackingInfo();
                            VirtualEthernetCardNetworkBackingInfo_Adapter.deviceName = networkname;
                            VirtualEthernetCardAdapter.backing = VirtualEthernetCardNetworkBackingInfo_Adapter;
                            VirtualEthernetCardAdapter.connectable = virtualDeviceConnectInfo_Adapter;
                            // "generated" address type means the saved MAC address is not reused.
                            VirtualEthernetCardAdapter.addressType = "generated";
                            VirtualEthernetCardAdapter.wakeOnLanEnabled = true;

                        }

                    }

                    // Device key, controller key and unit number are copied from the same section,
                    // so saved devices keep their links to their controllers.
                    if (virtualdevice != null)
                    {
                        Array.Clear(devices, 0, devices.Length);
                        size = GetPrivateProfileString(devicecontrollerName, "key", "", devices, devices.Length, iniPath);
                        string key = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                        int keys = 0;

                        // The key is set only when it parses; otherwise it keeps the default of
                        // the generated type.
                        if (int.TryParse(key, out keys))
                        {
                            virtualdevice.key = keys;
                        }

                        Array.Clear(devices, 0, devices.Length);
                        size = GetPrivateProfileString(devicecontrollerName, "controllerKeySpecified", "", devices, devices.Length, iniPath);
                        key = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                        // The controller key is applied only when its flag is "true" and the
                        // number parses; only then is controllerKeySpecified set.
                        if (key.ToLower() == "true")
                        {
                            Array.Clear(devices, 0, devices.Length);
                            size = GetPrivateProfileString(devicecontrollerName, "controllerKey", "", devices, devices.Length, iniPath);
                            key = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                            int controllerKey = 0;
                            if (int.TryParse(key, out controllerKey))
                            {
                                virtualdevice.controllerKey = controllerKey;
                                virtualdevice.controllerKeySpecified = true;
                            }
                        }

                        Array.Clear(devices, 0, devices.Length);
                        size = GetPrivateProfileString(devicecontrollerName, "unitNumberSpecified", "", devices, devices.Length, iniPath);
                        key = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                        // Unit number follows the same rule: both the "true" flag and a parseable
                        // value are needed.
                        if (key.ToLower() == "true")
                        {
                            Array.Clear(devices, 0, devices.Length);
                            size = GetPrivateProfileString(devicecontrollerName, "unitNumber", "", devices, devices.Length, iniPath);
                            key = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                            int unitnumber = 0;
                            if (int.TryParse(key, out unitnumber))
                            {
                                virtualdevice.unitNumber = unitnumber;
                                virtualdevice.unitNumberSpecified = true;
                            }
                        }

                        // Only recognised devices reach the change list, in the order their keys
                        // appear in the [devices] section.
                        deviceconfigspec.device = virtualdevice;
                        deviceChange.Add(deviceconfigspec);
                    }

                }
                Array.Clear(devices, 0, devices.Length);
                // VM-wide settings sit in a section named after the backed-up VM, not after the
                // new one.
                size = GetPrivateProfileString(BackedVmName, "firmware", "", devices, devices.Length, iniPath);
                config_text = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                if (config_text == string.Empty)
                {
                    writetrace("firware value is empty, setting explicitly as BIOS");
                    // A missing firmware value becomes "bios".
                    config_text = "bios";
                }
                r.firmware = config_text;

                Array.Clear(devices, 0, devices.Length);
                size = GetPrivateProfileString(BackedVmName, "memoryMB", "", devices, devices.Length, iniPath);
                config_text = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                long memory = 1024;
                // A missing memory value is replaced with "1024" before parsing.
                if (config_text == string.Empty)
                {
                    writetrace("firware value is empty, setting explicitly as BIOS");
                    config_text = "1024";
                }
                // TryParse writes 0 on failure, so text that is not a number ends up as 0 and then
                // as 1024 MB below.
                long.TryParse(config_text, out memory);
                if (memory == 0)
                {
                    memory = 1024;
                }
                r.memoryMBSpecified = true;
                r.memoryMB = memory;


                Array.Clear(devices, 0, devices.Length);
                size = GetPrivateProfileString(BackedVmName, "numcpu", "", devices, devices.Length, iniPath);
                config_text = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                // The CPU count follows the memory pattern: missing text becomes "1", and text
                // that does not parse becomes 0 and then 1.
                int cpu = 1;
                if (config_text == string.Empty)
                {
                    writetrace("firware value is empty, setting explicitly as BIOS");
                    config_text = "1";
                }
                int.TryParse(config_text, out cpu);
                if (cpu == 0)
                {
                    cpu = 1;
                }
                r.numCPUsSpecified = true;
                r.numCPUs = cpu;


                Array.Clear(devices, 0, devices.Length);
                size = GetPrivateProfileString(BackedVmName, "guestId", "", devices, devices.Length, iniPath);
                config_text = Encoding.Unicode.GetString(devices, 0, (int)size * 2);
                // A missing guest id becomes "otherGuest".
                if (config_text == string.Empty)
                {
                    writetrace("guest id is empty, setting as otherguest");
                    config_text = "otherGuest";
                }
                r.guestId = config_text;
                // The device list is attached last, after all sections have been read.
                r.deviceChange = deviceChange.ToArray();

                writetrace("create VirtualMachineConfigSpec completed successfully");
            }
            catch (Exception ex)
            {
                // Errors from file access or from building the spec are only logged; the caller
                // sees null.
                writetrace("Error in create VirtualMachineConfigSpec " + ex.ToString());
                r = null;
            }

            return r;
        }


        /// <summary>
        /// Finds the host whose virtual NIC has the IP address targetHost, builds a config spec
        /// with createVmConfigSpec_splitBackup, applies name, memory, CPU, guest and firmware
        /// overrides, and runs CreateVM_Task. Returns the new VM's managed object reference value,
        /// or an empty string on failure; error_create holds a message for some failures but not
        /// for exceptions or a missing host.
        /// </summary>
        public string create_vmspecific_splitBackup(ref Vim25Api.VimService _service, ref Vim25Api.ServiceContent _sic,
                                                   string vmname, string RealVmName, string datastore, Dictionary<string, long> backedupDisks, ref Dictionary<string, string> mappedDisks,
                                                   ref string error_create, Dictionary<string, string> scscicontrollers, long vmdkbytes = 0, string vm_guestid = "", long memmoryinmb = 0, int numcpu = 1,
                                                   string network_adapter = "virtuale1000", string network_adapter1 = "", string firmware = "", int videonumdisplay = 0,
                                                   long videoramsize = 0, long videographicsmemory = 0, bool bvideoramsizespecified = false, bool bvideo3dsupport = false, string svideo3drender = "",
                                                   bool bvideo3graphicsmemory = false, string config_version = "", string alternateGuestName = "", string guestfullname = "", string targetHost = "")
        {
            // Stays empty unless a create task succeeds and its result is read, so an empty return
            // means no VM was created.
            string reference_value = string.Empty;
            try
            {
                writetrace("Entered create_vmspecific_splitBackup");

                Vim25Api.ManagedObjectReference rootFolder = _sic.rootFolder;
                // The property request asks only for the name of each Datacenter, found by a full
                // traversal from the root folder.
                string[][] typeInfo = new String[][]
                {
                    new String[]{"Datacenter", "name"}
                };

                Vim25Api.ManagedObjectReference propertyCollector = _sic.propertyCollector;
                Vim25Api.SelectionSpec[] selectionSpecs = buildFullTraversal();
                Vim25Api.PropertySpec[] propertySpecs = BuildPropertySpecArray(typeInfo);

                Vim25Api.PropertyFilterSpec propertyFilterSpec = new Vim25Api.PropertyFilterSpec();
                propertyFilterSpec.propSet = propertySpecs;
                propertyFilterSpec.objectSet = new Vim25Api.ObjectSpec[] { new Vim25Api.ObjectSpec() };
                propertyFilterSpec.objectSet[0].obj = rootFolder;
                propertyFilterSpec.objectSet[0].skip = false;
                propertyFilterSpec.objectSet[0].selectSet = selectionSpecs;

                // One ObjectContent comes back per datacenter; each is searched in turn until a
                // host and its resource pool are found.
                Vim25Api.ObjectContent[] objects = retrievePropertiesEx(ref _service, propertyCollector, new Vim25Api.PropertyFilterSpec[] { propertyFilterSpec }, null);

                bool bfoundhost = false;
                Vim25Api.ManagedObjectReference vmfolder = null, hostFolder = null;
                Vim25Api.ManagedObjectReference host = null;
                Vim25Api.ManagedObjectReference resourcepool = null;
                Vim25Api.ManagedObjectReference computeresource = null;

                foreach (Vim25Api.ObjectContent objectitem in objects)
                {
                    Vim25Api.ManagedObjectReference mr = objectitem.obj;

                    // The VM folder of the current datacenter becomes the parent folder for the
                    // new VM; if a property set holds several values, the last one assigned is
                    // kept.
                    foreach (Vim25Api.ObjectContent object_vmfolder in GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector, mr, new string[] { "vmFolder" }))
                    {
                        foreach (Vim25Api.DynamicProperty dp in object_vmfolder.propSet)
                        {
                            vmfolder = (Vim25Api.ManagedObjectReference)dp.val;

                        }
                        // The host folder is read next, because the compute resources searched
                        // below are looked up under it.
                        foreach (Vim25Api.ObjectContent object_hostfolder in GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector, mr, new string[] { "hostFolder" }))
                        {
                            foreach (Vim25Api.DynamicProperty dp in object_hostfolder.propSet)
                            {
                                hostFolder = (Vim25Api.ManagedObjectReference)dp.val;
                            }


                            string[][] typeInfo_2 = new String[][]
                        {
                         new String[]{"HostSystem"},
                        };

                            // Every HostSystem under the datacenter is checked, and its config is
                            // read to see its virtual NICs.
                            foreach (Vim25Api.ObjectContent objectdetails in GetContentsRecursively(ref _service, ref _sic, null, mr, typeInfo_2, true))
                            {
                                foreach (Vim25Api.ObjectContent object_config in GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector, objectdetails.obj, new string[] { "config" }))
                                {
                                    foreach (Vim25Api.DynamicProperty dp in object_config.propSet)
                                    {
                                        Vim25Api.HostConfigInfo hostconfigInfo = (Vim25Api.HostConfigInfo)dp.val;
                                        foreach (Vim25Api.HostVirtualNic nicitem in hostconfigInfo.network.vnic)
                                        {
                                            // A host is chosen by exact string match between a
                                            // virtual NIC's IP address and targetHost; the first
                                            // match ends all three search loops through
                                            // bfoundhost.
                                            if (nicitem.spec.ip.ipAddress == targetHost)
                                            {
                                                host = objectdetails.obj;
                                                bfoundhost = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (bfoundhost)
                                        break;
                                }
                                if (bfoundhost)
                                    break;
                            }
                            if (bfoundhost)
                            {
                                string[][] typeInfo_1 = new String[][]
                                {
                                 new String[]{"ComputeResource"}
                                };
                                // With the host known, the compute resource whose "host" list
                                // contains it supplies the resource pool for the new VM.
                                foreach (Vim25Api.ObjectContent objectdetails in GetContentsRecursively(ref _service, ref _sic, null, hostFolder, typeInfo_1, true))
                                {
                                    foreach (Vim25Api.ManagedObjectReference property_val in (Vim25Api.ManagedObjectReference[])GetDynamicProperty(ref _service, ref _sic, objectdetails.obj, "host"))
                                    {
                                        // Managed object references are compared by their Value
                                        // strings; the first compute resource that lists the host
                                        // wins.
                                        if (property_val.Value == host.Value)
                                        {
                                            resourcepool = (Vim25Api.ManagedObjectReference)GetDynamicProperty(ref _service, ref _sic, objectdetails.obj, "resourcePool");
                                            computeresource = objectdetails.obj;
                                            break;
                                        }
                                    }
                                    if (resourcepool != null)
                                        break;
                                }
                                // Once both host and pool are known, this break and the ones after
                                // it leave every enclosing loop.
                                if (host != null && resourcepool != null)
                                    break;
                            }
                        }

                        if (host != null && resourcepool != null)
                            break;

                    }
                    if (host != null && resourcepool != null)
                        break;
                }

                if (bfoundhost)
                {
                    // The spec is built with a memory argument of 1024; memory is overridden below
                    // from memmoryinmb anyway.
                    Vim25Api.VirtualMachineConfigSpec virtualMachineConfigSpec =
                             createVmConfigSpec_splitBackup(ref _service, ref _sic, vmname, RealVmName, datastore, 1024,
                                                    computeresource, host, backedupDisks, ref mappedDisks, scscicontrollers, numcpu, network_adapter, network_adapter1,
                                                    firmware, videonumdisplay, videoramsize, videographicsmemory, bvideoramsizespecified, bvideo3dsupport, svideo3drender, bvideo3graphicsmemory);
                    if (virtualMachineConfigSpec == null)
                    {
                        // A null spec stops creation at once; the empty reference value tells the
                        // caller that nothing was made.
                        error_create = "Unable to create virtual machine, its configuration could not be built";
                        return reference_value;
                    }

                    virtualMachineConfigSpec.name = vmname;
                    virtualMachineConfigSpec.annotation = "VirtualMachine Annotation";

                    // Memory of 0 or less falls back to 1024 MB.
                    if (memmoryinmb > 0)
                    {
                        virtualMachineConfigSpec.memoryMB = memmoryinmb;
                    }
                    else
                    {
                        virtualMachineConfigSpec.memoryMB = 1024;
                    }
                    virtualMachineConfigSpec.memoryMBSpecified = true;
                    // Any CPU count below 2 (0 or negative included) becomes 1.
                    if (numcpu > 1)
                    {
                        virtualMachineConfigSpec.numCPUs = numcpu;

                    }
                    else
                    {
                        virtualMachineConfigSpec.numCPUs = 1;
                    }
                    virtualMachineConfigSpec.numCPUsSpecified = true;
                    if (vm_guestid.Length > 0)
                    {
                        virtualMachineConfigSpec.guestId = vm_guestid;
                    }
                    else
                    {
                        virtualMachineConfigSpec.guestId = "otherGuest";
                    }
                    // Firmware is overridden only when given; otherwise the value set while
                    // building the spec is kept.
                    if (firmware.Length > 0)
                    {
                        virtualMachineConfigSpec.firmware = firmware;
                    }

                    // The VM is created in the datacenter's VM folder, in the found resource pool
                    // and on the found host.
                    Vim25Api.ManagedObjectReference taskMor = _service.CreateVM_Task(vmfolder, virtualMachineConfigSpec, resourcepool, host);
                    writetrace("after create_VM_Task");
                    string input = "";
                    // WaitForTask fills input with the text used in the failure message; the call
                    // counts as a success only when it returns "sucess".
                    string msg = WaitForTask(ref _service, ref _sic, taskMor, ref input);
                    if (msg.Equals("sucess"))
                    {
                        writetrace("Success in creating VM");
                        // The finished task's "info" property carries the new VM's reference in
                        // its result field; its Value string is returned.
                        foreach (Vim25Api.ObjectContent object_taskinfo in GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector, taskMor, new string[] { "info" }))
                        {
                            foreach (Vim25Api.DynamicProperty dp in object_taskinfo.propSet)
                            {
                                Vim25Api.ManagedObjectReference mrs = (Vim25Api.ManagedObjectReference)((Vim25Api.TaskInfo)dp.val).result;
                                reference_value = mrs.Value;

                            }
                        }
                    }
                    else
                    {
                        writetrace("Failure in creating VM ::" + input);
                        error_create = "Unable to create virtual Machine," + input;
                        // Only a failure whose text mentions "guestid", in any case, gets a second
                        // attempt; any other failure returns empty with error_create set.
                        if (input.ToLower().Contains("guestid"))
                        {
                            virtualMachineConfigSpec.name = vmname;
                            virtualMachineConfigSpec.annotation = "VirtualMachine Annotation";
                            if (memmoryinmb > 0)
                            {
                                virtualMachineConfigSpec.memoryMB = memmoryinmb;
                            }
                            else
                            {
                                virtualMachineConfigSpec.memoryMB = 1024;
                            }
                            virtualMachineConfigSpec.memoryMBSpecified = true;
                            // The retry keeps the built devices but uses a generic guest and a
                            // single CPU, to get past a guest id the host rejected.
                            virtualMachineConfigSpec.numCPUs = 1;
                            virtualMachineConfigSpec.numCPUsSpecified = true;
                            virtualMachineConfigSpec.guestId = "otherGuest";
                            Vim25Api.ManagedObjectReference guesttaskMor = _service.CreateVM_Task(vmfolder, virtualMachineConfigSpec, resourcepool, host);
                            string guestinput = "";
                            msg = WaitForTask(ref _service, ref _sic, guesttaskMor, ref guestinput);
                            if (msg.Equals("sucess"))
                            {
                                writetrace("Vm successfully created for second time with otherguest");
                                foreach (Vim25Api.ObjectContent object_taskinfo in GetObjectProperties(ref _service, ref _sic, _sic.propertyCollector, guesttaskMor, new string[] { "info" }))
                                {
                                    foreach (Vim25Api.DynamicProperty dp in object_taskinfo.propSet)
                                    {
                                        Vim25Api.ManagedObjectReference mrs = (Vim25Api.ManagedObjectReference)((Vim25Api.TaskInfo)dp.val).result;
                                        reference_value = mrs.Value;

                                    }
                                }
                            }
                            else
                            {
                                // When the retry fails too, error_create is replaced with the
                                // second task's error text.
                                error_create = "Unable to create virtual machine," + guestinput;
                            }
                        }
                    }
                }
                else
                {
                    // No matching host means no VM is created; error_create is left unchanged, and
                    // the empty return is the only sign of failure.
                    writetrace("Host is not found to restore a vm");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged; error_create is not set, so the caller sees just an
                // empty reference value.
                writetrace("Error create_vmspecific_splitBackup" + ex.ToString());
            }

            return reference_value;
        }
    }
}
