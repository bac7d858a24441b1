using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Vim25Api;

namespace VmwareBackup
{
    /// <summary>
    /// State of one VM backup, from CreateSnapshot through DoBackup and GetIncrementalChanges to
    /// Session_logout: the open session, the snapshot, the disks with their change ids and the VM
    /// settings to keep with the backup.
    /// </summary>
    public class VmDiskData
    {
        public string ipadress;
        public string username;
        public string password;
        public string port;
        public string vmname;
        public string moRef;
        public string vmVersion;
        public VimService _service;
        public ServiceContent _sic;
        public ManagedObjectReference objConfig;
        public ManagedObjectReference snapshotreference;
        public ManagedObjectReference entityreference;
        public string snapshotName;
        public bool isSnapshotCreated;
        public bool isSnapshotDeleted;
        public bool isSnapshotCreationFailed;
        public bool isCbtEnabled;
        public Dictionary<string, CbtDiskInfo> diskCbtInfo;
        public Dictionary<string, string> vmConfig;
        public List<VirtualDevice> virtaulDevices;
    }

    /// <summary>One disk of a snapshot: device key, capacity, datastore and change id.</summary>
    public class CbtDiskInfo
    {
        public int DeviceKey;
        public long size;
        public string dataStore;
        public string cbtId;
    }

    /// <summary>A VM found on the target host when restoring over an existing VM.</summary>
    public class VmInfoRestore
    {
        public string vmName;
        public string vmPath;
        public string powerstate;
        public string Moref;
        public bool IsDeltaDiskPresent;
        public List<DiskInfo> disks;
    }

    public class DiskInfo
    {
        public string diskPath;
        public long size;
    }

    /// <summary>What FindAndRemoveVM deletes from the datastore once the VM is destroyed.</summary>
    public class VmDeletionInfo
    {
        public string VmPathName = string.Empty;
        public string DatastoreName = string.Empty;
        public string FolderPath = string.Empty;
        public List<string> FilesToDelete = new List<string>();
        public ManagedObjectReference DatastoreMor;
        public ManagedObjectReference HostMor;
        public ManagedObjectReference DatacenterMor;
    }

    /// <summary>Choices for restoring onto a VM that already exists on the host.</summary>
    public class StreamingRestoreSettings
    {
        public bool overWriteExistingVM;
        public bool powerOffAndContinue;
        public bool ignoreAndContinuePoweredOnVM;
        public bool powerOnAfterRestore;
    }

    /// <summary>
    /// Signals shared between the disk helper runs (split generation and consumption) and the
    /// code that uploads or downloads the splits.
    /// </summary>
    public class VmwareSplit
    {
        public static readonly VmwareSplit Instance = new VmwareSplit();

        public volatile bool isSplitStarted;
        public volatile bool isSplitOperationCompleted;
        public volatile bool isSplitGenerationCompleted;
        public volatile bool isSplitGenerationFailed;
        public volatile bool isSplitConsumptionFailed;
        public volatile bool cancelSplitOp;
    }

    /// <summary>Accepts the host's certificate, as the callbacks set beside it do.</summary>
    public class CertPolicy : ICertificatePolicy
    {
        public bool CheckValidationResult(ServicePoint srvPoint, X509Certificate certificate, WebRequest request, int certificateProblem)
        {
            return true;
        }
    }
}
