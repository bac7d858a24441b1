namespace GarviNix.Checksum
{
    /// <summary>
    /// Used to pass backup set information
    /// </summary>
    public struct BackupSetInfo
    {
        public string BackupsetName { get; set; }
        public string UserName { get; set; }
        public string ProfileName { get; set; }
    }
}
