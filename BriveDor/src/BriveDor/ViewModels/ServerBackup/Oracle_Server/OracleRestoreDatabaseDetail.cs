namespace BriveDor.Models.ServerBackup.Oracle_Server
{
    /// <summary>
    /// The database an Oracle backup folder holds: its name, id, log mode and when it was backed
    /// up.
    /// </summary>
    public class OracleRestoreDatabaseDetail
    {
        public string Name { get; set; }
        public string DBID { get; set; }
        public string LogMode { get; set; }
        public string Backup_Date { get; set; }
        public string Backup_Time { get; set; }
    }
}
