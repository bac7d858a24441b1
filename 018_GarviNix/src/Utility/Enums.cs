namespace GarviNix.Utility
{
    public enum BackupSetType
    {
        Default,
        Regular,
        Simple,
        Standard,
        Backup,
        BACKUP,
        BackupNow,
        File,
        FILE,
        Files,
        Drive,
        Local,
        LocalBackup,
        LOCALBACKUP,
        LocalBackupset,
        LocalFullBackup,
        LocalSync,
        LOCALDRIVE,
        Mapped,
        MappedDrive,
        MappedDriveLocal,
        MappedDriveOnline,
        NAS,
        Online,
        // The main window names its online panel's set type so; the panel reads Online.
        OnlineBackup = Online,
        Portable,
        Server,
        Sync,
        IDMachine,
        Exchange_mailbox,
        ExchangeDBBackupSet,
        HypervBackupSet,
        HyperVBackupSet,
        VMware,
        VMWareBackupSet,
        MySQL,
        SQLServer,
        Sharepoint,
        OFFICE365,
        None,
        Null
    }

    public enum DriveConnectionType
    {
        Default,
        Local,
        LOCAL,
        LocalDrive,
        Fixed,
        FIXED,
        InternalHardDisk,
        EXTERNAL,
        Removable,
        RemovableDisk,
        SDCard,
        drive,
        FILESYSTEM,
        Network,
        NETWORK,
        NetworkDrive,
        NetworkShare,
        NAS,
        SHARE,
        Shared,
        UNC,
        UNC_PATH,
        UncPath,
        UNCPath,
        WiFi,
        Wifi,
        WifiDevice,
        WifiDrive,
        WifiFileSharingDevice,
        WifiMap,
        Wireless,
        Cloud
    }

    public enum EnumOperationType
    {
        None,
        Pending,
        Started,
        InProgress,
        Scanning,
        ChangingBackupset,
        ChkcsumCreation
    }

    public enum ErrorLevel
    {
        DETAILED
    }
}
