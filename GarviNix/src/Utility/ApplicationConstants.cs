namespace GarviNix.Utility
{
    /// <summary>
    /// Names the VMware restore of a backup folder uses: the disk helper and the files beside it
    /// (bin 6.5\VmwareStreamingClient.exe, its psd.txt, status.txt and traces), the restore's log
    /// and the parts of its messages.
    /// </summary>
    public static class ApplicationConstants
    {
        public const string IBCOMMON = "IBCOMMON";
        public const string IBCOMMON_PATH = "IBCOMMON\\";
        public const string TEXT = ".txt";
        public const string BACKUPINI = "backup.ini";
        public const string SIZE_VMDK = "Size";
        public const string VMWARE90 = "9.0";

        /// <summary>The disk helper the restore runs, under the program folder.</summary>
        public const string VMW_REST_MAIN_TRACE_FOLDER = "bin 6.5\\VmwareStreamingClient.exe";
        /// <summary>The helper's folder (its trace and status files).</summary>
        public const string VMW_REST_VM_EXE_PATH = "bin 6.5\\";
        /// <summary>The helper's folder for hosts 6.5 and later (its password file).</summary>
        public const string VMW_REST_VMDISK_EXE_PATH65ABOVE = "bin 6.5\\";
        public const string VMDK_EXE = "vmdisk.exe";
        public const string VMDK65_EXE = "VmwareStreamingClient.exe";
        public const string PSD_TEXT_FILE = "psd.txt";
        /// <summary>The file the helper writes when it has written the disk (status.txt).</summary>
        public const string INC_FILE_ENDING = "status.txt";
        public const string VMRESTORE6_5PROGRESS_TXT = "VMRestoreProgress.txt";
        public const string VMWARE65_TRACE_PATH = "VMwareRestoreTrace.txt";
        public const string VERIFICATIONINFOTRACE = "VerificationInfo.txt";
        public const string VMWARERESTORE_LOGFILE = "VMwareRestoreLog.txt";

        public const string STARTED_VMWARE_RESTORE = "Started VMware restore for ";
        public const string NEW_VMW_RESTORE_COMMANDS = "VMware restore command: ";
        public const string VMW_REST_REM_COMMANDS = "Restore command: ";
        public const string VMRESTORE = "VMware restore: ";
        public const string VMDK_WORD = " Vmdk:";
        public const string SOURCE_IP = " SourceIP";
        public const string DEST_IP = " DestinationIP";
    }

    /// <summary>
    /// Texts and names of the VMware restore's trace, the host versions the helper for 6.5 and
    /// later serves, and the helper's arguments.
    /// </summary>
    public static class GarviNixConstants
    {
        public const string IBCOMMON = "IBCOMMON";
        public const string NEW_LINE = "\n";
        public const string UNDERSCORE = "_";
        public const string VALUE_ZERO = "0";
        /// <summary>The saved copy of a VM's backup.ini is IBCOMMON\backup_&lt;vm&gt;.txt.</summary>
        public const string BKUPINI_PREFIX = "backup";
        public const string VMDK_EQUAL_TO = "vmdk=";

        public const string VMWARE65 = "6.5";
        public const string VMWARE67 = "6.7";
        public const string VMWARE70 = "7.0";
        public const string VMWARE80 = "8.0";
        public const string VMWARE90 = "9.0";

        public const string MOREF_PAMETER = " moref=";
        public const string THUMB_PARAMETER = " -thumb ";
        public const string THREEELEMENTS = "{0} = {1}";

        public const string ENTERED_DO_VMW_REST = "Entered DoVMwareRestore";
        public const string EXITED_DO_VMW_REST = "Exited DoVMwareRestore";
        public const string DO_VMW_REST_ERROR = "Error in DoVMwareRestore: ";
        public const string NREMAINING_FILES = "Remaining disks: ";
        public const string ORIGINALVMNAME = "Original VM name: ";
        public const string VMWARE_RESTORE_65_67 = "VMware restore through the helper for hosts 6.5 and later";
        public const string VMWARE_RESTORE_HASHVMRESTORE = "Virtual machines of the host (name = moref):";
    }
}
