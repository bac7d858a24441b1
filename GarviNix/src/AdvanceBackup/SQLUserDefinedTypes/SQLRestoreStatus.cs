/*
 * Pairs a database name with a restore status text, as a serializable record.
 */
namespace GarviNix.AdvanceBackup.SQLUserDefinedTypes
{
    [System.Serializable]
    public class SQLRestoreStatus
    {
        public string DBName;
        public string Status;
    }
}
