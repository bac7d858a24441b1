/*
 * Plain data holder that pairs a checksum string with a path identifier string.
 */
namespace GarviNix.BackupRestore
{
    public class SyncCheckDBInfo
    {
        public string Checksum { get; set; }
        public string FullPathSeekID { get; set; }

    }
}
