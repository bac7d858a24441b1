// Stand-in for the vSphere Web Services SDK proxy (Vim25Api), not the maker's code: the data
// objects the product reads and writes, with only the members it uses. Plain public fields as a
// SOAP proxy has them; the service itself is VimService.cs.
using System;

namespace Vim25Api
{
    public class ManagedObjectReference
    {
        public string type;
        public string Value;
    }

    public class AboutInfo
    {
        public string name;
        public string fullName;
        public string version;
    }

    public class ServiceContent
    {
        public AboutInfo about;
        public ManagedObjectReference rootFolder;
        public ManagedObjectReference propertyCollector;
        public ManagedObjectReference sessionManager;
        public ManagedObjectReference fileManager;
    }

    public class UserSession
    {
        public string key;
        public string userName;
    }

    public class MethodFault
    {
        public string message;
        public override string ToString() { return GetType().Name + ": " + message; }
    }

    public class LocalizedMethodFault
    {
        public MethodFault fault;
        public string localizedMessage;
    }

    // Property collector
    public class SelectionSpec
    {
        public string name;
    }

    public class TraversalSpec : SelectionSpec
    {
        public string type;
        public string path;
        public bool skip;
        public bool skipSpecified;
        public SelectionSpec[] selectSet;
    }

    public class PropertySpec
    {
        public string type;
        public bool all;
        public bool allSpecified;
        public string[] pathSet;
    }

    public class ObjectSpec
    {
        public ManagedObjectReference obj;
        public bool skip;
        public bool skipSpecified;
        public SelectionSpec[] selectSet;
    }

    public class PropertyFilterSpec
    {
        public PropertySpec[] propSet;
        public ObjectSpec[] objectSet;
    }

    public class DynamicProperty
    {
        public string name;
        public object val;
    }

    public class ObjectContent
    {
        public ManagedObjectReference obj;
        public DynamicProperty[] propSet;
    }

    public class RetrieveOptions
    {
        public int maxObjects;
        public bool maxObjectsSpecified;
    }

    public class RetrieveResult
    {
        public string token;
        public ObjectContent[] objects;
    }

    public enum PropertyChangeOp { add, remove, assign, indirectRemove }

    public enum ObjectUpdateKind { modify, enter, leave }

    public class PropertyChange
    {
        public string name;
        public PropertyChangeOp op;
        public object val;
    }

    public class ObjectUpdate
    {
        public ObjectUpdateKind kind;
        public ManagedObjectReference obj;
        public PropertyChange[] changeSet;
    }

    public class PropertyFilterUpdate
    {
        public ManagedObjectReference filter;
        public ObjectUpdate[] objectSet;
    }

    public class UpdateSet
    {
        public string version;
        public PropertyFilterUpdate[] filterSet;
    }

    // Tasks
    public enum TaskInfoState { queued, running, success, error }

    public class TaskInfo
    {
        public string key;
        public ManagedObjectReference task;
        public ManagedObjectReference entity;
        public TaskInfoState state;
        public LocalizedMethodFault error;
        public object result;
    }

    // Hosts, datastores, networks
    public class HostIpConfig
    {
        public string ipAddress;
    }

    public class HostVirtualNicSpec
    {
        public HostIpConfig ip;
    }

    public class HostVirtualNic
    {
        public string device;
        public HostVirtualNicSpec spec;
    }

    public class HostNetworkInfo
    {
        public HostVirtualNic[] vnic;
    }

    public class HostConfigInfo
    {
        public HostNetworkInfo network;
    }

    public class DatastoreSummary
    {
        public ManagedObjectReference datastore;
        public string name;
        public long capacity;
        public long freeSpace;
        public bool accessible;
    }

    public class NetworkSummary
    {
        public string name;
        public bool accessible;
    }

    public class VirtualMachineNetworkInfo
    {
        public NetworkSummary network;
    }

    public class VirtualMachineDatastoreInfo
    {
        public DatastoreSummary datastore;
    }

    public class ConfigTarget
    {
        public VirtualMachineNetworkInfo[] network;
        public VirtualMachineDatastoreInfo[] datastore;
    }

    public class VirtualMachineConfigOption
    {
        public VirtualDevice[] defaultDevice;
    }

    public class DiskChangeInfoDiskChange
    {
        public long start;
        public long length;
    }

    public class DiskChangeInfo
    {
        public long startOffset;
        public long length;
        public DiskChangeInfoDiskChange[] changedArea;
    }

    // Virtual machines
    public enum VirtualMachinePowerState { poweredOff, poweredOn, suspended }

    public class VirtualMachineRuntimeInfo
    {
        public ManagedObjectReference host;
        public VirtualMachinePowerState powerState;
    }

    public class VirtualMachineSnapshotTree
    {
        public ManagedObjectReference snapshot;
        public ManagedObjectReference vm;
        public string name;
        public VirtualMachineSnapshotTree[] childSnapshotList;
    }

    public class VirtualMachineSnapshotInfo
    {
        public ManagedObjectReference currentSnapshot;
        public VirtualMachineSnapshotTree[] rootSnapshotList;
    }

    public class VirtualMachineFileInfo
    {
        public string vmPathName;
        public string snapshotDirectory;
        public string suspendDirectory;
        public string logDirectory;
    }

    public class VirtualMachineFlagInfo
    {
        public bool enableLogging;
    }

    public class VirtualMachineBootOptions
    {
        public bool efiSecureBootEnabled;
        public string networkBootProtocol;
    }

    public class VirtualHardware
    {
        public int numCPU;
        public int memoryMB;
        public VirtualDevice[] device;
    }

    public class VirtualMachineConfigInfo
    {
        public string name;
        public string guestId;
        public string guestFullName;
        public string alternateGuestName;
        public string uuid;
        public string version;
        public string locationId;
        public string firmware;
        public DateTime modified;
        public bool changeTrackingEnabled;
        public VirtualMachineFileInfo files;
        public VirtualMachineFlagInfo flags;
        public VirtualMachineBootOptions bootOptions;
        public VirtualHardware hardware;
    }

    public enum VirtualDeviceConfigSpecOperation { add, remove, edit }

    public enum VirtualDeviceConfigSpecFileOperation { create, destroy, replace }

    public class VirtualDeviceConfigSpec
    {
        public VirtualDeviceConfigSpecOperation operation;
        public bool operationSpecified;
        public VirtualDeviceConfigSpecFileOperation fileOperation;
        public bool fileOperationSpecified;
        public VirtualDevice device;
    }

    public class VirtualMachineConfigSpec
    {
        public string name;
        public string annotation;
        public string guestId;
        public string firmware;
        public long memoryMB;
        public bool memoryMBSpecified;
        public int numCPUs;
        public bool numCPUsSpecified;
        public bool changeTrackingEnabled;
        public bool changeTrackingEnabledSpecified;
        public VirtualMachineFileInfo files;
        public VirtualDeviceConfigSpec[] deviceChange;
    }

    // Devices and their backings, with the SDK's inheritance
    public class Description
    {
        public string label;
        public string summary;
    }

    public class VirtualDeviceConnectInfo
    {
        public bool startConnected;
        public bool allowGuestControl;
        public bool connected;
    }

    public class VirtualDeviceBackingInfo { }

    public class VirtualDeviceFileBackingInfo : VirtualDeviceBackingInfo
    {
        public string fileName;
        public ManagedObjectReference datastore;
    }

    public class VirtualDiskFlatVer2BackingInfo : VirtualDeviceFileBackingInfo
    {
        public string diskMode;
        public string changeId;
        public VirtualDiskFlatVer2BackingInfo parent;
    }

    public class VirtualCdromIsoBackingInfo : VirtualDeviceFileBackingInfo { }

    public class VirtualDeviceDeviceBackingInfo : VirtualDeviceBackingInfo
    {
        public string deviceName;
        public bool useAutoDetect;
        public bool useAutoDetectSpecified;
    }

    public class VirtualCdromAtapiBackingInfo : VirtualDeviceDeviceBackingInfo { }

    public class VirtualFloppyDeviceBackingInfo : VirtualDeviceDeviceBackingInfo { }

    public class VirtualEthernetCardNetworkBackingInfo : VirtualDeviceDeviceBackingInfo { }

    public class VirtualSoundCardDeviceBackingInfo : VirtualDeviceDeviceBackingInfo { }

    public class VirtualDeviceRemoteDeviceBackingInfo : VirtualDeviceBackingInfo
    {
        public string deviceName;
    }

    public class VirtualCdromRemoteAtapiBackingInfo : VirtualDeviceRemoteDeviceBackingInfo { }

    public class VirtualCdromRemotePassthroughBackingInfo : VirtualDeviceRemoteDeviceBackingInfo { }

    public class VirtualDevice
    {
        public int key;
        public Description deviceInfo;
        public VirtualDeviceBackingInfo backing;
        public VirtualDeviceConnectInfo connectable;
        public int controllerKey;
        public bool controllerKeySpecified;
        public int unitNumber;
        public bool unitNumberSpecified;
    }

    public class VirtualController : VirtualDevice
    {
        public int busNumber;
        public int[] device;
    }

    public class VirtualIDEController : VirtualController { }
    public class VirtualPS2Controller : VirtualController { }
    public class VirtualPCIController : VirtualController { }
    public class VirtualSIOController : VirtualController { }
    public class VirtualAHCIController : VirtualController { }
    public class VirtualUSBXHCIController : VirtualController { }

    public class VirtualUSBController : VirtualController
    {
        public bool autoConnectDevices;
        public bool autoConnectDevicesSpecified;
        public bool ehciEnabled;
    }

    public enum VirtualSCSISharing { noSharing, virtualSharing, physicalSharing }

    public class VirtualSCSIController : VirtualController
    {
        public VirtualSCSISharing sharedBus;
        public int scsiCtlrUnitNumber;
    }

    public class ParaVirtualSCSIController : VirtualSCSIController { }
    public class VirtualBusLogicController : VirtualSCSIController { }
    public class VirtualLsiLogicController : VirtualSCSIController { }
    public class VirtualLsiLogicSASController : VirtualSCSIController { }

    public class VirtualDisk : VirtualDevice
    {
        public long capacityInKB;
        public long capacityInBytes;
        public bool capacityInBytesSpecified;
    }

    public class VirtualEthernetCard : VirtualDevice
    {
        public string addressType;
        public bool wakeOnLanEnabled;
        public bool wakeOnLanEnabledSpecified;
    }

    public class VirtualE1000 : VirtualEthernetCard { }
    public class VirtualE1000e : VirtualEthernetCard { }
    public class VirtualPCNet32 : VirtualEthernetCard { }
    public class VirtualVmxnet : VirtualEthernetCard { }
    public class VirtualVmxnet2 : VirtualVmxnet { }
    public class VirtualVmxnet3 : VirtualVmxnet { }

    public class VirtualMachineVideoCard : VirtualDevice
    {
        public long videoRamSizeInKB;
        public bool videoRamSizeInKBSpecified;
        public int numDisplays;
        public bool enable3DSupport;
        public bool enable3DSupportSpecified;
        public string use3dRenderer;
        public long graphicsMemorySizeInKB;
        public bool graphicsMemorySizeInKBSpecified;
    }

    public class VirtualCdrom : VirtualDevice { }
    public class VirtualFloppy : VirtualDevice { }
    public class VirtualKeyboard : VirtualDevice { }
    public class VirtualPointingDevice : VirtualDevice { }
    public class VirtualMachineVMCIDevice : VirtualDevice { }
    public class VirtualSerialPort : VirtualDevice { }
    public class VirtualParallelPort : VirtualDevice { }
    public class VirtualHdAudioCard : VirtualDevice { }
}
