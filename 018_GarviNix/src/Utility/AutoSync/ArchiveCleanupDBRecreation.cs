using System;

namespace GarviNix.Utility
{
    public class ArchiveCleanupDBRecreation
    {
    }
}
