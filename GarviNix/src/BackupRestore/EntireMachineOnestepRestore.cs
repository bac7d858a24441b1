/*
 * Holds one process-wide set of state for a whole-machine restore: paths, chosen disks and drives,
 * the restore kind, file counters, error and cancel flags, and two events for signalling between
 * worker threads. Instance creates the object lazily and always returns that same object. The
 * private constructor allocates every collection, and initialise() later resets values between
 * runs by clearing those collections in place. A WIM version is chosen by storing a key in
 * SelectedWimVersion. Reading it back goes through GetWimVersionTicks, which returns the value
 * mapped to that key in WimVersions rather than the key itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace GarviNix.BackupRestore
{
    public class EntireMachineOnestepRestore
    {
        public enum RestoreType
        {
            NONE,
            DATA,
            METADATA,
            BCD
        }

        /// <summary>
        /// Key into WimVersions set by callers; it is only read back through SelectedWimVersion's
        /// getter, which maps it instead of returning it.
        /// </summary>
        private string selectedWimVersion = string.Empty;

        private List<string> wimlibVersionList = new List<string>();

        public bool isACLApplied = false;

        /// <summary>
        /// Created on the first read of Instance; lockObj guards only that creation.
        /// </summary>
        private static EntireMachineOnestepRestore _instance = null;
        private static object lockObj = new object();
        
        public bool isWimLibBackUp = false;

        public bool isJunctionDirectory = false;

        public bool fallbacklogic;

        public string metadataPath { get; set; }

        public string stateFilePath { get; set; }

        public string MachineName { get; set; }

        public string EmbRootPath { get; set; }

        public string currentRestoringDrive { get; set; }

        public RestoreType restoreType { get; set; }

        public bool isDbEnumCompleted { get; set; }

        public string gptMbrDrive { get; set; }

        public string osDrive { get; set; }

        public string errorOutput { get; set; }

        public string intextindex { get; set; }

        public bool isEncryptedLocalBackup { get; set; }

        public long dataSize { get; set; }

        public long TotalFileCnt { get; set; }

        public long TotalFileCnt_Succ { get; set; }

        public long TotalFileCnt_Err { get; set; }

        
        public BriveDor.DiskImageBackup.RestoreUtil.DiskType bcdtype { get; set; }

        public List<string> restoreDumpfilesList { get; set; }

        public List<string> MachineNames { get; set; }


        public List<string> RootFolderItems { get; set; }

        public List<string> fatDrives { get; set; }

        public Dictionary<string, string> mappedDrives { get; set; }

        public Dictionary<string, string> snapShotMetadaInfo { get; set; }


        /// <summary>
        /// Maps a version key to the string that SelectedWimVersion returns; a key missing here
        /// reads back as an empty string.
        /// </summary>
        public Dictionary<string, string> WimVersions = new Dictionary<string, string>();

        /// <summary>
        /// The getter and setter do not round-trip. Setting "a" while WimVersions["a"] is "b" makes
        /// the getter return "b", and an unknown, null or empty key makes it return an empty
        /// string.
        /// </summary>
        public string SelectedWimVersion
        {
            get
            {
                return GetWimVersionTicks(selectedWimVersion);
            }
            set
            {
                if (selectedWimVersion == value)
                {
                    return;
                }

                selectedWimVersion = value;
            }
        }

        /// <summary>
        /// The setter keeps the caller's list reference itself, not a copy, so later changes made
        /// through either reference are seen by both.
        /// </summary>
        public List<string> WimlibVersionList
        {
            get { return wimlibVersionList; }
            set
            {
                if (wimlibVersionList != value)
                {
                    wimlibVersionList = value;
                }
            }
        }

        public Dictionary<string, string> selectedDisks { get; set; }

        public Dictionary<string, string> userSelectedDisks { get; set; }

        public Dictionary<string, string> disk_status { get; set; }

        public bool isFbRestore { get; set; }

        public bool issingledisk { get; set; }

        public bool isRestoreErrorExist { get; set; }

        public bool isCancelled { get; set; }

        public bool isAborted { get; set; }

        public bool isDbErrorExist { get; set; }

        public bool isEmBauthList { get; set; }

        public string localRestorePath { get; set; }

        public string databaseEMBPath { get; set; }

        public string incremtaldatabaseEMBPATH_FAT { get; set; }

        public string incremtaldatabaseEMBPATH_NTFS { get; set; }

        public bool isFullDbRestore { get; set; }

        public bool bSnapshotrestore { get; set; }

        public string snapshotCurrentDrive { get; set; }

        public List<string> notAvailableInEncDBFiles { get; set; }

        public bool bIsRestoreEnd { get; set; }

        public Hashtable Dir_Index_Mapping_Local = new Hashtable();

        public Hashtable ACLdircollection = new Hashtable();

        /// <summary>
        /// Both events start unsignalled. Each Set releases a single waiting thread and then resets
        /// on its own. A Set made with no thread waiting stays pending until the next wait.
        /// </summary>
        public AutoResetEvent signalEmumWorker = new AutoResetEvent(initialState:false);

        public AutoResetEvent signalDBWorker = new AutoResetEvent(initialState:false);

        /// <summary>
        /// Private so that Instance is the only way to get the object. Every collection property is
        /// allocated here, which initialise depends on because it clears them instead of creating
        /// new ones.
        /// </summary>
        private EntireMachineOnestepRestore()
        {
            isDbEnumCompleted = false;
            isEncryptedLocalBackup = false;
            isACLApplied = false;
            metadataPath = String.Empty;
            ACLdircollection.Clear();
            stateFilePath = String.Empty;
            currentRestoringDrive = String.Empty;
            MachineName = String.Empty;
            EmbRootPath = "/TalveVio/";
            restoreDumpfilesList = new List<string>();
            mappedDrives = new Dictionary<string, string>();
            gptMbrDrive = String.Empty;
            osDrive = String.Empty;
            errorOutput = String.Empty;
            dataSize = 0;
            bcdtype = BriveDor.DiskImageBackup.RestoreUtil.DiskType.RAW;
            isFbRestore = false;
            issingledisk = false;
            selectedDisks = new Dictionary<string, string>();
            disk_status = new Dictionary<string, string>();
            intextindex = String.Empty;
            isRestoreErrorExist = false;
            isCancelled = false;
            bSnapshotrestore = false;
            isAborted = false;
            userSelectedDisks = new Dictionary<string, string>();
            restoreType = RestoreType.NONE;
            isDbErrorExist = false;
            MachineNames = new List<string>();
            isEmBauthList = false;
            snapShotMetadaInfo = new Dictionary<string, string>();
            fatDrives = new List<string>();
            isFullDbRestore = false;
            notAvailableInEncDBFiles = new List<string>();
            snapshotCurrentDrive = String.Empty;
            isJunctionDirectory = false;
            isWimLibBackUp=false;
            fallbacklogic = false;
            RootFolderItems = new List<string>();
            TotalFileCnt =0;
            TotalFileCnt_Err = 0;
            TotalFileCnt_Succ = 0;
        }

        /// <summary>
        /// Resets state for a new restore, clearing collections in place so references held
        /// elsewhere stay valid and show the emptied contents. It throws if a caller has set any
        /// cleared collection property to null. userSelectedDisks, disk_status, MachineNames,
        /// notAvailableInEncDBFiles, WimVersions, the WIM key and list, Dir_Index_Mapping_Local and
        /// both events keep their contents across the call.
        /// </summary>
        public void initialise()
        {
            isDbEnumCompleted = false;
            isEncryptedLocalBackup = false;
            isEmBauthList = false;
            bSnapshotrestore = false;
            isACLApplied = false;
            isWimLibBackUp = false;
            fallbacklogic = false;
            ACLdircollection.Clear();
            metadataPath = String.Empty;
            stateFilePath = String.Empty;
            currentRestoringDrive = String.Empty;
            MachineName = String.Empty;
            EmbRootPath = "/TalveVio/";
            restoreDumpfilesList.Clear();
            mappedDrives.Clear();
            gptMbrDrive = String.Empty;
            osDrive = String.Empty;
            errorOutput = String.Empty;
            dataSize = 0;
            bcdtype = BriveDor.DiskImageBackup.RestoreUtil.DiskType.RAW;
            isFbRestore = false;
            issingledisk = false;
            intextindex = String.Empty;
            isRestoreErrorExist = false;
            isCancelled = false;
            isAborted = false;
            selectedDisks.Clear();
            restoreType = RestoreType.NONE;
            isDbErrorExist = false;
            snapShotMetadaInfo.Clear();
            fatDrives.Clear();
            isFullDbRestore = false;
            snapshotCurrentDrive = String.Empty;
            isJunctionDirectory = false;
            fallbacklogic = false;
            bIsRestoreEnd = false;
            // These four paths go back to null, unlike the other path properties, which reset to
            // String.Empty.
            localRestorePath = null;
            databaseEMBPath = null;
            incremtaldatabaseEMBPATH_FAT = null;
            incremtaldatabaseEMBPATH_NTFS = null;
            RootFolderItems.Clear();
            TotalFileCnt = 0;
            TotalFileCnt_Err = 0;
            TotalFileCnt_Succ = 0;

        }

        /// <summary>
        /// The outer null check skips the lock once the instance exists. The inner check, made
        /// while holding the lock, stops two first callers racing in from each creating an
        /// instance.
        /// </summary>
        public static EntireMachineOnestepRestore Instance {
            get {
                if (_instance == null) {
                    lock (lockObj) {
                        if (_instance == null) {
                            _instance = new EntireMachineOnestepRestore();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returns the value mapped to the key, or an empty string for a null, empty or unknown
        /// key. The emptiness test comes first because ContainsKey throws on a null key. Any other
        /// exception is swallowed into the same empty result.
        /// </summary>
        public string GetWimVersionTicks(string dateTime)
        {
            try
            {
                if (string.IsNullOrEmpty(dateTime))
                {
                    return string.Empty;
                }
                if (WimVersions.ContainsKey(dateTime))
                {
                    return WimVersions[dateTime];
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }
    }
}
