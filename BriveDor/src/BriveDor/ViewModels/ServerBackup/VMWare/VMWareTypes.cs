namespace BriveDor.ViewModels.ServerBackup.VMWare
{
    /// <summary>
    /// An entry of the VMware login's server list: a saved server's address.
    /// </summary>
    public class ComboBoxItem
    {
        public string item { get; set; }

        public override string ToString()
        {
            return item;
        }
    }

    /// <summary>
    /// The kind of a progress message, its first field ("kind::content"): the service sends
    /// the ProgressType of the totals there (TOTAL online, TOTALLOCAL local). It sends no kind of
    /// its own for an express backup, which its set name tells.
    /// </summary>
    public enum MessageIndex : short
    {
        BackupInProgress = GarviNix.TCP.ProgressType.TOTAL,
        LocalBackupInProgress = GarviNix.TCP.ProgressType.TOTALLOCAL,
        ExpressBackupOnlineInProgress = -1
    }

    /// <summary>
    /// Separators of the paths a VMware backup folder's entries are written with.
    /// </summary>
    public static class Separators
    {
        public const char Backslash = '\\';
    }
}
