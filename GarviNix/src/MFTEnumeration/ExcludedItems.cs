using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GarviNix.AppResource;
using GarviNix.Utility;
using Newtonsoft.Json;

namespace GarviNix.MFTEnumeration
{
    /// <summary>
    /// The exclude lists the settings screens save in IBCOMMON\ExcludeItems.json (default,
    /// user and propagated groups). An item naming a full path excludes that file or folder and
    /// everything below it; any other item is a name (with * and ? wildcards) that excludes
    /// every file or folder of that name.
    /// </summary>
    public class ExcludedItems
    {
        private static readonly object _lock = new object();
        private static ExcludedItems _instance;
        private ExcludePlanItems _plan = new ExcludePlanItems { Folders = new List<string>(), PartialFilesRegex = new List<Regex>() };

        public static ExcludedItems Instance
        {
            get
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = new ExcludedItems();
                        _instance.RefreshExcludedItemsLists();
                    }
                    return _instance;
                }
            }
        }

        private ExcludedItems()
        {
        }

        public void RefreshExcludedItemsLists()
        {
            ExcludePlanItems plan = new ExcludePlanItems { Folders = new List<string>(), PartialFilesRegex = new List<Regex>() };
            try
            {
                string folder = Util.GetLocalPath() + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\";
                string file = folder + "ExcludeItems.json";
                List<string> items = new List<string>();
                if (File.Exists(file))
                {
                    Dictionary<string, HashSet<string>> groups = JsonConvert.DeserializeObject<Dictionary<string, HashSet<string>>>(File.ReadAllText(file, Encoding.UTF8));
                    items.AddRange((groups ?? new Dictionary<string, HashSet<string>>()).Values.Where(g => g != null).SelectMany(g => g));
                }
                // The WinForms client's and the tray's exclusion tab keep their lists one item a
                // line, the last character 1 for a checked (excluding) item.
                foreach (string list in new[] { "ExcludeOption.txt", "ExcludeFileFullpath.txt", "ExcludeWldFld.txt", "ExcludeWldFile.txt" })
                {
                    if (File.Exists(folder + list))
                        items.AddRange(File.ReadAllText(folder + list, Encoding.Unicode).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                            .Where(line => line.EndsWith("1")).Select(line => line.Substring(0, line.Length - 1)));
                }
                foreach (string item in items.Where(i => !string.IsNullOrWhiteSpace(i)))
                {
                    string entry = item.Trim();
                    if (entry.Contains(":") || entry.StartsWith("\\") || entry.StartsWith("/"))
                        plan.Folders.Add(entry.Replace('/', '\\').TrimEnd('\\'));
                    else
                        plan.PartialFilesRegex.Add(new Regex("^" + Regex.Escape(entry).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase));
                }
            }
            catch (Exception ex)
            {
                new Util(Util.GetLocalPath(), System.Windows.Forms.Application.StartupPath).Write_Trace("Error in ExcludedItems.RefreshExcludedItemsLists: " + ex.Message);
            }
            _plan = plan;
        }

        /// <summary>
        /// Whether a Windows path falls under the exclude lists.
        /// </summary>
        public bool IsExcluded(string path)
        {
            ExcludePlanItems plan = _plan;
            string normalized = path.Replace('/', '\\').TrimEnd('\\');
            foreach (string folder in plan.Folders)
            {
                if (normalized.Equals(folder, StringComparison.OrdinalIgnoreCase) || normalized.StartsWith(folder + "\\", StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            if (plan.PartialFilesRegex.Count == 0)
                return false;
            return normalized.Split('\\').Any(segment => plan.PartialFilesRegex.Any(regex => regex.IsMatch(segment)));
        }
    }
}
