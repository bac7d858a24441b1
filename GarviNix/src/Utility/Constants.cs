/*
 * Collects the fixed names the backup client's parts share: file names, INI section and key names,
 * registry value names, pipe names, command tokens, backup set names and path separators. Most
 * members are const, so each caller gets its own copy of the value when it is compiled, and a
 * changed value reaches another assembly only after that assembly is rebuilt. The static string
 * members are filled by AppResource.ResourceDictionary.Resources.GetResource when the type
 * initializes, in the order they are written, and a few later fields are built from earlier ones.
 * Several members are composite format strings whose {0} a caller fills, such as SyncReceiver{0},
 * which gives one pipe name per argument.
 */
using System.Windows.Forms;
using Microsoft.Win32;

#region BriveDor

namespace GarviNix.Utility
{
    /// <summary>
    /// Declared as an ordinary, non-static class: every member but CONTEXTMENU_IMMEDTBKPSET is
    /// const or static and is read through the type name, while that one field needs an instance.
    /// </summary>
    public class Constants
    {
        #region Constant variables

        //System state
        public const string SYSST_TRACEFILE = "sysbkptracefile.txt";
        /// <summary>
        /// The system-state backup's trace, error, status, launch-status, input and metadata files
        /// are named by plain literals; the Hyper-V group further down uses the same six roles with
        /// a hypv prefix.
        /// </summary>
        public const string SYSST_ERRORLOG = "sysbkperrorfile.txt";
        public const string SYSST_STATUSFILE = "sysbkpstatusfile.txt";
        public const string SYSST_LAUNCH_STATUSFILE = "SysLaunchStatus.txt";
        public const string SYSST_INPUTFILE = "SysStateInput.dat";
        public const string SYSST_METADATA_XML = "IBMetadata.xml";
        /// <summary>
        /// The first static field that reads a resource. The first access to any static field of
        /// Constants runs every such initializer, so if one lookup throws, that access fails with a
        /// TypeInitializationException and later accesses fail the same way. Reading a const does
        /// not trigger this, since its value is compiled into the caller.
        /// </summary>
        public static string SYSST_BKP_EXE = AppResource.ResourceDictionary.Resources.GetResource("IB_ID_SYSTEMBKPEXE");
        public static string SYSST_BKF = AppResource.ResourceDictionary.Resources.GetResource("IBIDSYSTEMSTATEBKF");
        public static string SYSST_BKPSET = AppResource.ResourceDictionary.Resources.GetResource("IBIDSYSTEMSTATEBKSET");
        public static string DISKIMG_BKPSET = AppResource.ResourceDictionary.Resources.GetResource("IBIDDISKIMGBKSET");
        /// <summary>The whole-disk (system) image set, as its progress and results name it.</summary>
        public const string DISKIMG_BKPSET_HDD = "IDSystemImageBkset";
        public static string SYSTEM_BKPSET = AppResource.ResourceDictionary.Resources.GetResource("IBIDMACHINEBKSET");

        //Exchange server
        public static string EXCH_2010_EXE = AppResource.ResourceDictionary.Resources.GetResource("IB_ID_EXCHBKP2010EXE");
        public static string EXCH_2013_EXE = AppResource.ResourceDictionary.Resources.GetResource("IB_ID_EXCHBKP2013EXE");
        public static string EXCH_2003_EXE = AppResource.ResourceDictionary.Resources.GetResource("IB_ID_EXCHBKPEXE");
        public static string EXCH_2007_EXE = AppResource.ResourceDictionary.Resources.GetResource("IB_ID_EXCHBKP64EXE");
        public static string EXCH_BRICK_EXE = AppResource.ResourceDictionary.Resources.GetResource("IB_ID_EXCHBRICKEXE");
        public static string EXCH_BACKUPREG_EXE = AppResource.ResourceDictionary.Resources.GetResource("ELMERA_BRIVEDOR_REGEXE");
        public const string EXCH_BKPSET_FILE = "TmpExchangeBackupSet.txt";
        public static string EXCH_BKPSET = AppResource.ResourceDictionary.Resources.GetResource("IBIDEXCHANGESERVERBKSET");
        public static string EXCH_BACKUP_FOLDER = AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVEEXCHBACKUPSET");

        //ex backup
        public const string IBIDDISKIMAGEDATA_DEDUP = "IBDriveImage";
        public const string EXCH_STATUS_FILE = "ExchBackupStatus.txt";
        public const string EXCH_SUCC_ERR_FILE = "exchange_bkpstatus.txt";
        /// <summary>
        /// Holds the same file name as EXCH_BKPSET_FILE, so the two constants name one file;
        /// changing only one of them would make them refer to different files.
        /// </summary>
        public const string EXCH_BKSET_FILENAME = "TmpExchangeBackupSet.txt";
        public const string EXCH_BKPINI = "ExchBackupINI.ini";
        public static string EXCH_BRICK_STATUS = AppResource.ResourceDictionary.Resources.GetResource("IBIDEXCHBRICKSTATUSTXT");
        public static string EXCH_BRICK_BKPSET = AppResource.ResourceDictionary.Resources.GetResource("IBIDEXCHBRICK");
        public static string EXCH_BRICK_BKPSET_FOLDER = AppResource.ResourceDictionary.Resources.GetResource("IBIDEXCHBRICKBKSET");
        public static string HYPERV_BKPSET = AppResource.ResourceDictionary.Resources.GetResource("IBIDHYPERVBKSET");
        public static string EXCH_BRICK_NOW_BKPSET = AppResource.ResourceDictionary.Resources.GetResource("IBIDEXCHBRICKNOW");

        //Sharepoint
        public static string SHP_BACKUP_FOLDER = AppResource.ResourceDictionary.Resources.GetResource("IBIDSHAREPOINTBKSET");
        public static string SHP_BACKUP_INI = AppResource.ResourceDictionary.Resources.GetResource("IBIDSHAREPOINTBKUPSETINI");
        public const string SHP_STATUS_FILE = "IBShpstatus.txt";
        public static string SHP_EXENAME = AppResource.ResourceDictionary.Resources.GetResource("IB_ID_SHAREPOINTEXE");
        public static string SHP_BKPSET = AppResource.ResourceDictionary.Resources.GetResource("IBIDSHAREPOINTSERVERBKSET");

        //Oracle
        public static string ORC_BACKUP_FOLDER = AppResource.ResourceDictionary.Resources.GetResource("IBIDORACLEBACKUP");
        /// <summary>
        /// NOARCHIVELOG is Oracle's own name for the log mode in which redo logs are not archived,
        /// kept here in Oracle's upper-case spelling.
        /// </summary>
        public const string ORACLE_NO_ARCH_LOG = "NOARCHIVELOG";
        public const string ORC_RMAN_EXE = "RMAN.exe";
        /// <summary>
        /// Two spellings of the same Windows tool, bare and with the .exe extension.
        /// </summary>
        public const string ORC_DISKSHADOW_EXE = "diskshadow";
        public const string ORC_DISKSHADOW_EXE1 = "diskshadow.exe";
        public static string ORACLE_BKPSET_NAME = AppResource.ResourceDictionary.Resources.GetResource("IBIDORACLEBKSET");
        public static string ORACLE_LOG_FILE = AppResource.ResourceDictionary.Resources.GetResource("IBIDORACLELOG");
        /// <summary>
        /// Composite format: string.Format(ORC_INI_NAME, "SALES") gives IBOracleSALESDB.ini, so
        /// each value of {0} yields its own file name.
        /// </summary>
        public const string ORC_INI_NAME = "IBOracle{0}DB.ini";
        public const string ORC_INI_SECTION = "BackupOracle";
        /// <summary>
        /// ORC_Backup_Status and ORC_Cancel are key names, each followed by the value texts that
        /// pair with it; the cancel flag is kept as the lowercase strings "true" and "false", not
        /// as a bool.
        /// </summary>
        public const string ORC_Backup_Status = "status";
        public const string ORC_Backup_Success = "Success";
        public const string ORC_Backup_Failure = "Failure";
        public const string ORC_Database_Folder = "DATABASE";
        public const string ORC_Cancel = "Cancel";
        public const string ORC_Cancel_True = "true";
        public const string ORC_Cancel_False = "false";
        /// <summary>
        /// Reads the same resource key as ORC_BACKUP_FOLDER, so both fields start with equal
        /// values.
        /// </summary>
        public static string ORACLE_BACKUP_FOLDER = AppResource.ResourceDictionary.Resources.GetResource("IBIDORACLEBACKUP");
        public static string OFFICE365_BKPSET = AppResource.ResourceDictionary.Resources.GetResource("IBIDOFFICE365BKSET");
        /// <summary>The product's name, as the message boxes title it.</summary>
        public static string PRODUCT_NAME = AppResource.ResourceDictionary.Resources.GetResource(AppResource.RKeys.SAPPNAME);
        public static string SQL_BKPSET = AppResource.ResourceDictionary.Resources.GetResource("IBIDSQLSERVERBKSET");
        public static string SQL_BKP_FOLDER = AppResource.ResourceDictionary.Resources.GetResource("IBIDSQLBACKUP");
        public static string OFFICE365_BKP_FOLDER = AppResource.ResourceDictionary.Resources.GetResource("IBIDOFFICE365BACKUP");
        public static string VMWARE_BKP_FOLDER = AppResource.ResourceDictionary.Resources.GetResource("IBIDVMWAREBACKUP");
        // The folders a VMware backup set is kept in: its backup, and its two-step copy.
        public static string VMWARE_BKP_FOLDER_BKP = VMWARE_BKP_FOLDER + "BKP";
        /// <summary>
        /// This field and VMWARE_BKP_FOLDER_BKP are concatenated from VMWARE_BKP_FOLDER when the
        /// type initializes, and static initializers run in textual order, so both must stay below
        /// it. If they were moved above it, VMWARE_BKP_FOLDER would still be null and, because
        /// concatenation treats null as empty, they would hold only "BKP" and "TwoStep".
        /// </summary>
        public static string VMWARE_BKP_FOLDER_TWO_STEP = VMWARE_BKP_FOLDER + "TwoStep";
        public static string SYS_BACKUP_FOLDER = AppResource.ResourceDictionary.Resources.GetResource("IBIDSYSTEMSTATEDATA");

        //BriveDor Windows service named pipe name
        public const string IBWIN_PIPE_NAME = "IBServicePipe";

        //Sync pipe name
        public const string SYNC_PIPE_NAME = "SyncReceiver{0}";

        // VMware Files
        public const string VMwareRestoreIniFile = "vmwrst.ini";
        public const string VMwareRestoreFile = "vmwrst.txt";
        public const string VMwareBackupFile = "vmwbkp.txt";
        public const string Office365BackupFile = "ofc365bkp.txt";
        public const string Office365RestoreFile = "ofc365rst.txt";
        public static string office365AppID = "00000000-0000-0000-0000-000000000000";
        public static string office365ClientSecret = "<CLIENT_SECRET>";

        // Particular
        public const string SYNC_PAUSE = "TBIPC101";

        /// <summary>
        /// The sync commands TBIPC101 to TBIPC105 share one prefix and differ only in their final
        /// digit, so each command is identified by its whole string.
        /// </summary>
        public const string SYNC_RESUME = "TBIPC102";

        public const string SYNC_LOGOUT = "TBIPC103";

        public const string SYNC_EXIT = "TBIPC104";

        public const string SYNC_STATUS_CHECK = "TBIPC105";

        /// <summary>
        /// Holds the digits 2000 as a string, not a number, so it only equals other text.
        /// </summary>
        public const string SELECTIVE_SYNC = "2000";

        public const string DefaultAccountValue = "DEFAULTACCOUNT";
        public const string MappedDrive = "MappedDrive";
        public static string SELECTALLTRUE = "selectalltrue";
        public static string SELECTALLFALSE = "selectallfalse";
        public static string ALLMAILBOXFILE = "allmbxofc.txt";
        public static string ALLVMHYPVFILE = "allvmhypv.txt";


        //Sync exe path
        public const string SYNC_EXE_NAME = "id_sync.exe";

        // AI assistant backup sets
        public const string CLAUDE_BKSET = "IDClaudeBkset";
        /// <summary>
        /// The four AI assistant set names follow the ID...Bkset pattern of DISKIMG_BKPSET_HDD and,
        /// as const literals, do not depend on the resource lookup.
        /// </summary>
        public const string CODEX_BKSET = "IDCodexBkset";
        public const string CLINE_BKSET = "IDClineBkset";
        public const string CURSOR_BKSET = "IDCursorBkset";
        public static string VMWARE_BKPSET = AppResource.ResourceDictionary.Resources.GetResource("IBIDVMWAREBKSET");
        /// <summary>
        /// Hyper-V backup files, in the same roles as the SYSST_ files at the top plus a paths
        /// file; the RST variants repeat the trace, error, status and launch-status roles for
        /// restore.
        /// </summary>
        public const string HYPV_TRACEFILE = "hypvbkptracefile.txt";
        public const string HYPV_ERRORLOG = "hypvbkperrorfile.txt";
        public const string HYPV_STATUSFILE = "hypvbkpstatusfile.txt";
        public const string HYPV_LAUNCH_STATUSFILE = "hypvLaunchStatus.txt";
        public const string HYPV_INPUTFILE = "HypervInput.dat";
        public const string HYPV_PATHS_FILE = "HypervPaths.txt";
        public const string HYPV_METADATA_XML = "IBHypMetadata.xml";
        public const string HYPV_RST_TRACEFILE = "hypvrsttracefile.txt";
        public const string HYPV_RST_ERRORLOG = "hypvrsterrorfile.txt";
        public const string HYPV_RST_STATUSFILE = "hypvrststatusfile.txt";
        public const string HYPV_RST_LAUNCH_STATUSFILE = "hypvrstLaunchStatus.txt";
        public const string BRICK_BKP_STATUSFILE = "brickstats.txt";
        /// <summary>
        /// tempdb is SQL Server's temporary system database, written in lower case as SQL Server
        /// names it.
        /// </summary>
        public const string TEMPDB_STRING = "tempdb";
        public static string HYPV_BKP_EXE = AppResource.ResourceDictionary.Resources.GetResource("IB_ID_HYPERVBKPEXE");
        /// <summary>
        /// HYPV_BKP_LOCAL_FOLDER is concatenated from this field, so it must stay below it. With a
        /// lookup result F it holds F + "Local"; if its initializer ran first, it would hold only
        /// "Local".
        /// </summary>
        public static string HYPV_BKP_FOLDER = AppResource.ResourceDictionary.Resources.GetResource("IBIDHYPERVDATA");
        // The Hyper-V backups of a local (disk-image) destination, beside the online folder.
        public static string HYPV_BKP_LOCAL_FOLDER = HYPV_BKP_FOLDER + "Local";

        // Installation
        public const string NTBKP_EXE = "NTBACKUP ";
        /// <summary>
        /// NTBKP_EXE above keeps a trailing space so arguments can follow directly, e.g. NTBKP_EXE
        /// + "backup" gives "NTBACKUP backup". NT_BACKUP_LOG is a registry subkey path without a
        /// hive and ends in a backslash, and NT_BACKUP_DATA both starts and ends with one, so each
        /// joins onto a root or a name without adding separators.
        /// </summary>
        public const string NT_BACKUP_LOG = @"Software\Microsoft\Ntbackup\Log Files\";
        public const string NT_LOGFILECOUNT = "Log File Count";
        public const string NT_LOGNUM = "Log#";
        public const string NT_JOBNAME = "Job Name";
        public const string NT_BACKUP_DATA = @"\Microsoft\Windows NT\NTBackup\data\";

        // Session file
        public const string SESSION = "session";
        public const string PID_ABU_DATFILE = "ABUPIDFile.dat";
        public const string PID_NTB_DATFILE = "NTBPIDFile.dat";

        /// <summary>
        /// Operation names kept as literal tokens; their spellings mix hyphenated and joined forms,
        /// so none can be derived from another and each must be used exactly as written.
        /// </summary>
        public const string IndexesOperation = "getindexes";
        public const string DevicesListOperation = "getdevicelist";
        public const string SyncCheck = "mdt-check";
        public const string SnapshotRestore = "snap-shot";
        public const string LastIndex = "fileindex-last";
        public const string DBType = "getdbtype";
        /// <summary>
        /// The text "-1", not an int, so it stands for the number only where it is parsed or sent
        /// as text.
        /// </summary>
        public const string CleanAccountIndexValue = "-1";
        public const string ErrorPrefix = "@ERROR";

        //IDPC backuup set prefix
        public const string LocalBackupSetPrefix = "LocalBackupSet_";
        public const string OnlineBackupSetPrefix = "Default BackupSet_";
        /// <summary>
        /// MappedDriveBackupPrefix has no trailing underscore and is itself the start of both the
        /// Online and Local prefixes below, so a StartsWith test against it matches names built
        /// from any of the three. The other prefixes end in an underscore, so a suffix can be
        /// appended directly.
        /// </summary>
        public const string MappedDriveBackupPrefix = "MappedDriveBackupSet";
        public const string MappedDriveBackupPrefix_Online = "MappedDriveBackupSet_Online_";
        public const string MappedDriveBackupPrefix_Local = "MappedDriveBackupSet_Local_";

        // Metadata
        public const string FileIndexNumber = "FileIndexNumber";
        /// <summary>
        /// Metadata key names; each value is spelled exactly as its constant's name.
        /// </summary>
        public const string ServerDBRecreationTime = "ServerDBRecreationTime";
        public const string DeviceId = "DeviceId";
        public const string IsFirstBackup = "IsFirstBackup";
        public const string ServerRoot = "ServerRoot";

        // Verify selection duration
        public const string VerifySelectionDuration = "VerifySelectionDuration";
        /// <summary>
        /// Both durations are the text 1:00:00, which TimeSpan.Parse reads as one hour, so the
        /// default sits exactly at the minimum.
        /// </summary>
        public const string DefaultVerifySelectionDuration = "1:00:00";
        public const string MinimumVerifySelectionDuration = "1:00:00";
        public const string BackupFrequency = "BackupFrequency";

        /// <summary>
        /// The port is kept as the string "443", the standard HTTPS port; Port_Num_NonDedup further
        /// down holds the same text.
        /// </summary>
        public const string Dedup_Port_Num = "443";
        public const string DeviceInfoCmd = "--device-user";
        /// <summary>
        /// A single backslash: "\\" in a regular C# literal is one escaped character.
        /// </summary>
        public const string DirectorySeparatorString = "\\";

        //CLU Backup And Restore Binaries
        public const string CLU_Dedup_FolderName = "cmd_sdutil";
        /// <summary>
        /// Folder names of the command-line backup and restore tools, split into dedup and
        /// non-dedup; only the letters after cmd_ tell the four apart (sdutil, sutil, dutil, util).
        /// </summary>
        public const string CLU_NonDedup_FolderName = "cmd_sutil";
        public const string CLU_RESTORE_Dedup_FolderName = "cmd_dutil";
        public const string CLU_RESTORE_NonDedup_FolderName = "cmd_util";
        public const string Port_Num_NonDedup = "443";

        //Backup/Restore operation

        public const string DiskBackup = "DiskBackup";
        public const string DiskRestore = "DiskRestore";
        public const string DiskRestoreHDD = "DiskRestoreHDD";
        /// <summary>
        /// Typed short rather than int. In arithmetic with an int it widens automatically, but
        /// storing a result back into a short needs a cast.
        /// </summary>
        public const short MaxDiskBackupIncrementCounter = 7;
        /// <summary>
        /// By the names below, this file has a DiskBackup section with a BackupCount key; that
        /// section name equals the DiskBackup operation constant above, so the two strings match by
        /// value.
        /// </summary>
        public const string DiskBackupCounterFileName = "Backup.ini";
        public const string CounterFileSectionName = "DiskBackup";
        public const string CounterFileKeyName = "BackupCount";
        public const string DiskTypeKeyName = "DiskType";
        public const string OEMKeyName = "OEM";
        public const string CountKeyName = "count";
        public const string DiskSizeKeyName = "DiskSize";
        public const string ImageSizeKeyName = "ImageSize";
        public const string OSNameKeyName = "OSName";
        public const string OSBitsKeyName = "OSBits";
        public const string BackupStatusKeyName = "BackupStatus";
        public const string SpaceAvailableKeyName = "BackupDiskSpaceAvailable";
        public const string SinglePartitionKeyName = "IsSinglePartition";
        public const string MBRBlockSizeKeyName = "MBR_BlockSize";
        public const string GPTBlockSizeKeyName = "GPT_BlockSize";
        public const string OEMString = "OEM";
        public const string MBRGPTDIFFTDISK = "MBR_GPT_DifferentDrive";
        public const string DiskImageCompleted = "Completed";
        /// <summary>
        /// Composite format: string.Format(DiskBackupImageName, 2) gives DiskImage[2].img; the
        /// square brackets are literal text, not format syntax.
        /// </summary>
        public const string DiskBackupImageName = "DiskImage[{0}].img";
        public const string SCH_TERM_FILE_DISKIMG = "sch_term_diskimg.txt";
        /// <summary>What the service leaves in the advanced-backup status file (admstatus) after a request.</summary>
        public const string ADMBKPRUNNING = "RUNNING";
        public const string ADMBKPFAILED = "FAILED";
        public const string DiskImageOperationTypeKeyName = "DiskImageOpType";
        public const string DiskImageRestoreImagePathKeyName = "DiskImageRestoreImagePath";

        public const string Backup = "Backup";
        public const string DummyProgressBackup = "DummyProgressBackup";
        public const string Restore = "Restore";
        public const string RestoreHDD = "RestoreHDD";
        public const string RestoreSystemPartition = "RestoreSystemPartition";
        public const string RestoreHDDClicked = "RestoreHDDClicked";
        /// <summary>
        /// Takes one argument: string.Format(SystemPartitionSizeFormat, "Recovery") gives
        /// Recovery_Size.
        /// </summary>
        public const string SystemPartitionSizeFormat = "{0}_Size";
        public const string DiskImageTraceFileName = "DiskImageTrace.txt";
        public const string DiskImageRestoreCommandsOutputFile = "DiskImageRstCmds.txt";
        /// <summary>
        /// The tag ends with a colon and a space so message text can be appended straight after it.
        /// </summary>
        public const string HDDRestoreLogTag = "[HDD Restore]: ";
        public const string CheckDiskExeName = "chkdsk.exe";
        public const string Map_Perm = "map_perm.txt";
        public const string DiskImageMapDetails = "MapIMDet.txt";
        public const string MapTerminationFile = "MapTrmn.txt";

        // Disk image restore
        public const string DiskRestoreIniFileName = "diskrestore.ini";
        public const string DiskRestoreChkDskOutputFileName = "diskrstchkdsk.txt";
        public const string RestoreFileSectionName = "DiskRestore";
        /// <summary>
        /// RestoreStatusKeyName and Restorestatus further down hold the same text, RestoreStatus.
        /// </summary>
        public const string RestoreStatusKeyName = "RestoreStatus";
        public const string BcdbootStatusKeyName = "BcdBootStatus";
        public const string DiskCleanStatusKeyName = "DiskCleanStatus";
        public const string NoBcdbootKeyName = "nobcdboot";
        public const string SystemPartitionTypeKeyName = "SystemPartitionType";
        public const string SystemPartitionRestoreStatusKeyName = "SystemPartitionRestoreStatus";
        public const string IsExternalDiskKeyName = "IsExternalDrive";

        /// <summary>
        /// These status values are the lowercase success and failure, unlike ORC_Backup_Success and
        /// ORC_Backup_Failure, which are capitalised, so the two pairs do not match in a
        /// case-sensitive comparison.
        /// </summary>
        public const string RestoreSuccessValue = "success";
        public const string RestoreFailureValue = "failure";
        public const string RestoreMBRValue = "MBR";
        public const string RestoreGPTValue = "GPT";
        /// <summary>
        /// Declared long, so adding it to another long needs no cast; multiplied by 1024 × 1024 it
        /// gives 52,428,800.
        /// </summary>
        public const long ExtraSpaceForRestorePartitionInMB = 50;

        //diskpart  messages for hdd restore
        public const string Diskpart_CleanDisk_Output = "succeeded in cleaning";
        /// <summary>
        /// Each diskpart text is a fragment of a message, not a whole line, so it can be found in
        /// output only by a substring search, and only while diskpart prints its messages in
        /// English.
        /// </summary>
        public const string Diskpart_SelectDisk_Output = "is now the selected disk.";
        public const string Diskpart_Convert_Output = "successfully converted";
        public const string Diskpart_CreatePartition_Output = "succeeded in creating";
        public const string Diskpart_Format_Output = "successfully formatted";
        public const string Diskpart_Partition_Active_Output = "current partition as active";
        public const string Diskpart_Assign_Letter_Output = "successfully assigned the drive letter";
        public const string ExternalHardDiskValue = "external hard disk media";

        public const string FormClosedErrorMessage = "Operation Cancelled by User. Form was closed while operation was in progress.";
        public const string CPU_THROTTLE_PERCENTAGE = "CPUTHROTTLE";
        public const string ISCPUTHROTTLE_ENABLED = "ISCPUTHROTTLE";
        public const string ISNTWRK_OPTIMISED = "ISNETWORKRESOURCEOPTIMISED";
        /// <summary>
        /// The only instance field: its resource lookup runs each time a Constants object is
        /// created, and it can be read only through such an object.
        /// </summary>
        public string CONTEXTMENU_IMMEDTBKPSET = AppResource.ResourceDictionary.Resources.GetResource("BackupNowSetName");

        /// <summary>
        /// Registry value names for the entire-machine backup's default and local counts, its
        /// status, and the size and count of its local files.
        /// </summary>
        public const string REG_DEFAULT_ENTIRE_MACHINE_BACKUP_COUNT = "DEFAULT_ENTIRE_MACHINE_BACKUP_COUNT";
        public const string REG_LOCAL_ENTIRE_MACHINE_BACKUP_COUNT = "LOCAL_ENTIRE_MACHINE_BACKUP_COUNT";
        public const string REG_ENTIRE_MACHINE_BACKUP_STATUS = "ENTIRE_MACHINE_BACKUP_STATUS";
        public const string ACL_UPLOAD_FAILED = "ACL metadata upload failed.";
        public const string REG_LOCAL_ENTIRE_MACHINE_BACKUP_FILES_SIZE = "LOCAL_ENTIRE_MACHINE_BACKUP_FILES_SIZE";
        public const string REG_LOCAL_ENTIRE_MACHINE_BACKUP_FILES_COUNT = "LOCAL_ENTIRE_MACHINE_BACKUP_FILES_COUNT";
        public const string SystemRestoreCommandsOutputFile = "SystemRestoreCmds.txt";
        public const string SystemRestoreIniFileName = "systemrestore.ini";
        public const string RestoreDiskType = "RestoreDiskType";
        public const string Restorestatus = "RestoreStatus";
        /// <summary>
        /// Both paths begin with a colon and no drive letter, so prefixing a letter completes them:
        /// "C" + SYSTEMBKP_RECYCLEBIN_FOLDER_PATH gives C:\$recycle.bin. Both are in lower case.
        /// </summary>
        public const string SYSTEMBKP_RECYCLEBIN_FOLDER_PATH = @":\$recycle.bin";
        public const string SYSTEMBKP_SYSVOLUMEINFO_FOLDER_PATH = @":\system volume information";
        /// <summary>
        /// The span between strtlimit and endlimit is 86399 − 82800 = 3599 seconds, from 23:00:00
        /// to 23:59:59 counted from midnight.
        /// </summary>
        public const int  strtlimit = 82800;   //23 hours (in sec)
        public const int  endlimit = 86399;     //23 hrs 59 mins 59 sec     
        public const int   NumberOfValuesForAverage = 100;
        public const string SYSTEMBKP_ACL_UPLOAD_MSG = "Uploading final Machine Backup metadata...";
        public const string IBIDSYSTEMIMAGEDATA_DEDUP = "IBHDImage";
        public const string DELETE_NOTIF_PENDING_KEY = "IS_DELETE_NOTIF_PENDING";
        public const string DiskMediaTypeKeyName = "DiskMediaType";
        public const string DrivesListKeyName = "DrivesList";
        public const string OSdriveKeyName = "OSDrive";
        public const string TotalDiskSizeKeyName = "TotalDiskSize";

        //Fast Restore Search
        public const string IS_FAST_RESTORE_SEARCH = "IS_FAST_RESTORE_SEARCH";
        public const string FAST_RESTORE_DB_SIZE = "FAST_RESTORE_DB_SIZE";
        /// <summary>
        /// 1073741824 is 1024 × 1024 × 1024, one GiB when read as bytes. It is typed long, so it
        /// compares with a long size without a cast.
        /// </summary>
        public const long FAST_RESTORE_DEFAULT_DB_SIZE = 1073741824;
        #endregion

        #region Separators the server backup screens build paths and texts with
        /// <summary>
        /// BACK_SLASH, DOUBLE_BACKSLASH and DirectorySeparatorString all hold the same
        /// one-character string, since "\\" is an escaped single backslash; SPACE and WHITE_SPACE
        /// likewise both hold one space.
        /// </summary>
        public const string BACK_SLASH = "\\";
        /// <summary>The separator of a VMware tree path (host\vm\disk).</summary>
        public const string DOUBLE_BACKSLASH = "\\";
        public const string COLON = ":";
        public const string SPACE = " ";
        public const string WHITE_SPACE = " ";
        /// <summary>
        /// In Windows file searches the *.* pattern matches every file name, with or without an
        /// extension.
        /// </summary>
        public const string STAR_DOT_STAR = "*.*";
        /// <summary>
        /// Separators of the VMware backup set's viminfo.ini: the older sets join names with "#"
        /// and "-", those written with New_power=yes with the control characters 0x06 and 0x07.
        /// </summary>
        public const string SEPERATOR_OLD_POWER = "#";
        public const string SEPERATOR_OLD_POWER_HYPEN = "-";
        /// <summary>
        /// The new-power separators are char while the old ones are string, so code splitting on
        /// both needs both the char and string overloads of Split, or a conversion.
        /// </summary>
        public const char SEPERATOR_NEW_POWER = '\u0006';
        public const char SEPERATOR_NEW_POWER_HYPEN = '\u0007';
        #endregion

    }
    #endregion
}
