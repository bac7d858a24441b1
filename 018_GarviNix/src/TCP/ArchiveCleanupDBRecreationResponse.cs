using System;

namespace GarviNix.TCP
{
    [Serializable]
    public class ArchiveCleanupDBRecreationResponse
    {
    }
}
