namespace GarviNix.AppResource
{
    /// <summary>
    /// Keys of the WPF server backup screens' texts (their texts: MKeys of the same names).
    /// </summary>
    public partial class LocalizationKeys
    {
        public const string MSG_POPUP_OFFICE365_BACKUP_GET_TOKEN = "MSG_POPUP_OFFICE365_BACKUP_GET_TOKEN";
        public const string MSG_SCHEDULE_FAILED_SS = "MSG_SCHEDULE_FAILED_SS";
        public const string MSG_SERVERBACKUPONLINEPROGRESS = "MSG_SERVERBACKUPONLINEPROGRESS";
        public const string MSG_SERVERBACKUPTEMPPROGRESS = "MSG_SERVERBACKUPTEMPPROGRESS";
        public const string NETWORK_LICENSE_ISSUE = "NETWORK_LICENSE_ISSUE";
        public const string UPDATED_VMNAME = "UPDATED_VMNAME";
        public const string VMDK_UPLOAD_COMPLETED = "VMDK_UPLOAD_COMPLETED";
        public const string VMDK_UPLOAD_COMPLETED_ORGNAME = "VMDK_UPLOAD_COMPLETED_ORGNAME";
        public const string VMDK_UPLOAD_FAILED = "VMDK_UPLOAD_FAILED";
        public const string VMDK_UPLOAD_FAILED_ORGNAME = "VMDK_UPLOAD_FAILED_ORGNAME";
        public const string VMWARE_VMDK_NOT_FOUND = "VMWARE_VMDK_NOT_FOUND";
        public const string VMW_REST_STARTED = "VMW_REST_STARTED";
    }
}
