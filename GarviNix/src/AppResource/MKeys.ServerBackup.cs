namespace GarviNix.AppResource
{
    /// <summary>
    /// Texts of the WPF server backup screens (Hyper-V, VMware, Exchange, Microsoft 365) that the
    /// message table lacked.
    /// </summary>
    public partial class MKeys
    {
        public const string MSG_SERVERBACKUPEXPRESSPROGRESS = "Express backup is in progress...";
        public const string MSG_SERVERBACKUPLOCALPROGRESS = "Local backup is in progress...";
        public const string MSG_SERVERBACKUPONLINEPROGRESS = "Online backup is in progress...";
        public const string MSG_SERVERBACKUPTEMPPROGRESS = "Backing up to the temporary folder...";
        public const string MSG_VM_NO_VMS_IN_SERVER = "There are no virtual machines in this server.";
        public const string MSG_SCHEDULE_FAILED_SS = "The backup set was saved, but it could not be scheduled.";
        public const string MSG_POPUP_OFFICE365_BACKUP_GET_TOKEN = "Sign in to Microsoft 365 again to back up the mailboxes.";
        public const string NETWORK_LICENSE_ISSUE = "Check the network connection and the host's license.";
        public const string UPDATED_VMNAME = "restored as ";
        public const string VMDK_UPLOAD_COMPLETED = "Restored virtual machine ";
        public const string VMDK_UPLOAD_COMPLETED_ORGNAME = "Restored virtual machine ";
        public const string VMDK_UPLOAD_FAILED = "Unable to restore virtual machine ";
        public const string VMDK_UPLOAD_FAILED_ORGNAME = "Unable to restore virtual machine ";
        public const string VMWARE_VMDK_NOT_FOUND = "The virtual disk was not found in the backup folder:";
        public const string VMW_REST_STARTED = "Started restore of ";
    }
}
