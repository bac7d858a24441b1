namespace GarviNix.BackupRestore
{
    /// <summary>
    /// Where the dedup store already holds the content with a given checksum (a repository entry
    /// or another file of the account), as the replicated server database tells it.
    /// </summary>
    public class LinkFileInfo
    {
        public string TargetFilePath { get; set; }
        public string Version { get; set; }
        public string RepoNumber { get; set; }
        public string TargetFullPathSeekdID { get; set; }
        public string Checksum { get; set; }
        public string IsRepoLink { get; set; }
    }
}
