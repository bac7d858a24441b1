using System;

namespace GarviNix.TCP
{
    /// <summary>
    /// Whether the user may ask for the archive clean-up database to be built again.
    /// </summary>
    [Serializable]
    public class ArchiveCleanupDBRecreationResponse
    {
        public string UserName { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsInProgress { get; set; }
    }
}
