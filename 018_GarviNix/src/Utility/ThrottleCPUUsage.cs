using System;

namespace GarviNix.Utility
{
    public static class ThrottleCPUUsage
    {
    }
}
