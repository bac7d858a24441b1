using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GarviNix.AppResource;
using GarviNix.Utility;
using Newtonsoft.Json;

namespace GarviNix
{
    /// <summary>
    /// File count and size of a backup set, or of one item of it.
    /// </summary>
    [Serializable]
    public class Statistics
    {
        public string Count { get; set; }
        public string Size { get; set; }
        public bool IsEnumCompleted { get; set; }
    }
}

namespace GarviNix.MFTEnumeration
{
    /// <summary>
    /// Enumeration totals of each backup set, kept in a file under the user's folder so the
    /// service writes them and the UI and tray processes read them.
    /// </summary>
    public class EnumerationStatistics
    {
        private static readonly object _lock = new object();
        private static EnumerationStatistics _instance;

        private class SetStatistics
        {
            public Statistics Total { get; set; }
            public List<Statistics> Items { get; set; }
        }

        public static EnumerationStatistics Instance
        {
            get
            {
                lock (_lock)
                {
                    if (_instance == null)
                        _instance = new EnumerationStatistics();
                    return _instance;
                }
            }
        }

        private EnumerationStatistics()
        {
        }

        private static string StatisticsFile(string userName)
        {
            return (Util.GetLocalPath() + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\" + userName + "\\EnumerationStatistics.json")
                .Replace('\\', Path.DirectorySeparatorChar);
        }

        private Dictionary<string, SetStatistics> Load(string userName)
        {
            try
            {
                string file = StatisticsFile(userName);
                if (File.Exists(file))
                    return JsonConvert.DeserializeObject<Dictionary<string, SetStatistics>>(File.ReadAllText(file, Encoding.UTF8))
                        ?? new Dictionary<string, SetStatistics>();
            }
            catch (IOException)
            {
            }
            catch (JsonException)
            {
            }
            return new Dictionary<string, SetStatistics>();
        }

        private void Save(string userName, Dictionary<string, SetStatistics> statistics)
        {
            string file = StatisticsFile(userName);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonConvert.SerializeObject(statistics), Encoding.UTF8);
        }

        /// <summary>
        /// Stores the totals of a set and, when given, the totals of each of its items.
        /// </summary>
        public void UpdateStatistics(string userName, string backupSetName, Statistics total, List<Statistics> items)
        {
            lock (_lock)
            {
                Dictionary<string, SetStatistics> statistics = Load(userName);
                SetStatistics set;
                if (!statistics.TryGetValue(backupSetName, out set))
                    statistics[backupSetName] = set = new SetStatistics { Items = new List<Statistics>() };
                set.Total = total;
                if (items != null)
                    set.Items = items;
                Save(userName, statistics);
            }
        }

        public void UpdateTotalStatistics(string userName, string backupSetName, Statistics total)
        {
            UpdateStatistics(userName, backupSetName, total, null);
        }

        /// <summary>
        /// Totals of the items of the set, in backup set order.
        /// </summary>
        public List<Statistics> GetStatistics(string userName, string backupSetName, ref bool isEnumCompleted)
        {
            lock (_lock)
            {
                SetStatistics set;
                if (!Load(userName).TryGetValue(backupSetName, out set))
                    return new List<Statistics>();
                isEnumCompleted = set.Total != null && set.Total.IsEnumCompleted;
                return set.Items ?? new List<Statistics>();
            }
        }

        /// <summary>
        /// Totals of the set; Count and Size are null when it was never enumerated.
        /// </summary>
        public Statistics GetTotalStatistics(string userName, string backupSetName)
        {
            lock (_lock)
            {
                SetStatistics set;
                if (Load(userName).TryGetValue(backupSetName, out set) && set.Total != null)
                    return set.Total;
                return new Statistics();
            }
        }
    }

    public static class EnumerationStatisticsExtensions
    {
        /// <summary>
        /// Tells whether the set still waits for its first enumeration (no totals stored).
        /// </summary>
        public static void GetStatistics(this EnumerationStatistics statistics, string userName, string backupSetName, out bool isFirstEnumerationDue)
        {
            Statistics total = statistics.GetTotalStatistics(userName, backupSetName);
            isFirstEnumerationDue = total.Count == null && total.Size == null;
        }
    }
}
