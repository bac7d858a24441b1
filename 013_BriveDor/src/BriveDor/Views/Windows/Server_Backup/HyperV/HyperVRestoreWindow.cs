namespace BriveDor.Views.Windows.Server_Backup.HyperV
{
    public class HyperVRestoreWindow : System.Windows.Window {}
}
