namespace GarviNix.AdvanceBackup.SQLUserDefinedTypes
{
    public class SQLRestoreStatus
    {
        public string DBName;
        public string Status;
    }
}
