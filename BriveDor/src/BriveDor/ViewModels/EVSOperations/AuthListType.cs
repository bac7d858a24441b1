namespace BriveDor.ViewModels.EVSOperations
{
    /// <summary>
    /// The listing a restore tree (or a listing request) is for. The default, OnlineTreeview,
    /// is the account's online listing (RestorePCDetails lists the online devices for it).
    /// </summary>
    public enum AuthListType
    {
        OnlineTreeview,
        LocalTreeview,
        WimlibLocalTreeview,
        TrashTreeview,
        SnaphotTreeview,
        RestoreTreeview,
        SelectiveSyncTreeview,
        BackupsetOnlineTreeview,
        GetSelectedVM,
        USER_RESTORE_LIST,
        Folder,
        Filters,
        Device
    }
}
