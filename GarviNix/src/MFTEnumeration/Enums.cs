namespace GarviNix.MFTEnumeration
{
    public enum BackupSetChangeType
    {
        ADD,
        REMOVE,
        ADDORREMOVE,
        ADD_AND_REMOVE,
        Add,
        Added,
        Removed,
        Modified,
        CreateBackupSet,
        BackupSetCreated,
        InNoContentDidChanged,
        NewDevice
    }

    public enum EnumRequestSource
    {
        Others,
        NORMAL,
        UI,
        HOME,
        USERSIGNIN,
        FORCEBACKUP,
        RESTORE,
        TASKMANAGER,
        BACKUPWISE_CLIENT
    }

    public enum StatisticsSource
    {
        MainProcess,
        BackgroundProcess
    }
}
