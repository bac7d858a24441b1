using System;
using System.Collections.Generic;
using GarviNix.Utility;

namespace GarviNix.Scheduler
{
    /// <summary>
    /// Two schedule records are the same job when they have the same user and record number.
    /// </summary>
    public class SchDataCompare : IEqualityComparer<GlobalType.Scheduledval>
    {
        public bool Equals(GlobalType.Scheduledval x, GlobalType.Scheduledval y)
        {
            return string.Equals(x.username, y.username, StringComparison.OrdinalIgnoreCase) && x.recordno == y.recordno;
        }

        public int GetHashCode(GlobalType.Scheduledval obj)
        {
            return ((obj.username ?? string.Empty).ToLowerInvariant() + "|" + obj.recordno).GetHashCode();
        }
    }
}
