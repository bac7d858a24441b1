namespace BriveDor.Models.ServerBackup.Oracle_Server
{
    public class OracleRestoreDatabaseDetail {}
}
