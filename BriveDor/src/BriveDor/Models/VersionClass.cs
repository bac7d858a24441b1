namespace BriveDorModels.RestoreModel
{
    /// <summary>
    /// One version of a backed-up file in its version list.
    /// </summary>
    public class VersionClass
    {
        public int Version { get; set; }
        public string Size { get; set; }
        public string dttime { get; set; }
        public string Wlib { get; set; }
    }
}
