using System;
using System.Collections.Generic;

namespace BrimeRel.RemoteManage
{
    /// <summary>
    /// One line of a master-propagation message: &lt;item type="" key="" value="" bksetname="" id=""/&gt;.
    /// </summary>
    class MasterPropInfo
    {
        public string ID { get; set; }
        public string Type { get; set; }
        public string AttributeName { get; set; }
        public string BkpsetName { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// One entry of a backup set as the console sends it: the path and whether it is selected
    /// (chk "0" is not).
    /// </summary>
    class BackupsetStats
    {
        public string path { get; set; }
        public string chk { get; set; }
    }

    /// <summary>
    /// Paths compared as Windows compares them, ignoring case.
    /// </summary>
    class HashsetStringComparer : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            return string.Equals(x, y, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(string obj)
        {
            return obj == null ? 0 : obj.ToLowerInvariant().GetHashCode();
        }
    }
}
