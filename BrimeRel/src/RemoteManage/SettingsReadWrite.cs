using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using GarviNix.AppResource;
using GarviNix.MFTEnumeration;
using GarviNix.Utility;
using Newtonsoft.Json;

namespace BrimeRel.RemoteManage
{
    /// <summary>
    /// The settings the console reads and sets, by the console's names. Three have a home the
    /// programs read: lst_exclude (the exclude lists, IBCOMMON\ExcludeItems.json), slide_cputhrottle
    /// (CPUTHROTTLE) and txt_mpc (the computer's name for the account, IBMPC.txt); the others are
    /// kept under their own names in the account's server settings, listed in RemoteSettingKeys.
    /// </summary>
    class SettingsReadWrite
    {
        private const string KEYLIST = "RemoteSettingKeys";

        private readonly string APPPATH;
        private readonly Util objUtil;
        private readonly string IBCOMMON;
        private readonly string IBWINIDRIVEINI;
        private readonly string IBWINSERVERINI;
        private readonly string ELMERAIDRIVE;

        public SettingsReadWrite(string apppath, string exepath)
        {
            APPPATH = apppath;
            objUtil = new Util(apppath, exepath);
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
        }

        private string UserFolder(string username)
        {
            return APPPATH + IBCOMMON + "\\" + username.Trim() + "\\";
        }

        private string ExcludeFile
        {
            get { return (APPPATH + IBCOMMON + "\\ExcludeItems.json").Replace('\\', Path.DirectorySeparatorChar); }
        }

        /// <summary>
        /// Settings from the console's JSON (one value a key). Propagated exclusions go to the
        /// propagated exclude group.
        /// </summary>
        public void WriteJsontoINI(Dictionary<string, string> data, string username, string profilename, bool isPropData, bool isPropagatedExclude, bool isAdoptionData)
        {
            foreach (KeyValuePair<string, string> setting in data)
            {
                Write(username, setting.Key, setting.Value, isPropagatedExclude);
            }
        }

        /// <summary>
        /// Settings as the attributes of &lt;item .../&gt; text (the polling channels and the
        /// propagation), exclusions one a line.
        /// </summary>
        public void WritetoINI(string settings, string username, string profilename, bool fromConsole, bool isPropagatedExclude)
        {
            int start = settings.IndexOf("<item", StringComparison.Ordinal);
            string item = start < 0 ? settings : settings.Substring(start);
            foreach (System.Text.RegularExpressions.Match attribute in System.Text.RegularExpressions.Regex.Matches(item, "([A-Za-z_0-9]+)=\"([^\"]*)\""))
            {
                string value = attribute.Groups[2].Value;
                if (attribute.Groups[1].Value == "lst_exclude" && !value.TrimStart().StartsWith("{"))
                {
                    value = JsonConvert.SerializeObject(new Dictionary<string, List<string>> { { isPropagatedExclude ? "PropagatedExcludedItems" : "UserExcludedItems", value.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList() } });
                }
                Write(username, attribute.Groups[1].Value, System.Net.WebUtility.HtmlDecode(value), isPropagatedExclude);
            }
        }

        private void Write(string username, string key, string value, bool isPropagatedExclude)
        {
            switch (key)
            {
                case "lst_exclude":
                    WriteExcludeItems(value, isPropagatedExclude);
                    return;
                case "slide_cputhrottle":
                    objUtil.WriteUserProfile(APPPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CPUTHROTTLE", value);
                    return;
                case "txt_mpc":
                    objUtil.WriteFile(UserFolder(username), "IBMPC.txt", value, Encoding.UTF8, false);
                    return;
            }
            objUtil.WriteUserProfile(UserFolder(username), IBWINSERVERINI, ELMERAIDRIVE, key, value);
            string keys = string.Empty;
            objUtil.ReadUserProfile(UserFolder(username), IBWINSERVERINI, ELMERAIDRIVE, KEYLIST, ref keys);
            if (!keys.Split(',').Contains(key))
            {
                objUtil.WriteUserProfile(UserFolder(username), IBWINSERVERINI, ELMERAIDRIVE, KEYLIST, string.IsNullOrEmpty(keys) ? key : keys + "," + key);
            }
        }

        /// <summary>
        /// The groups the console sends replace the stored ones; a plain list (not grouped) is
        /// the user's group, or the propagated group.
        /// </summary>
        private void WriteExcludeItems(string value, bool isPropagated)
        {
            Dictionary<string, HashSet<string>> groups = File.Exists(ExcludeFile)
                ? JsonConvert.DeserializeObject<Dictionary<string, HashSet<string>>>(File.ReadAllText(ExcludeFile, Encoding.UTF8)) ?? new Dictionary<string, HashSet<string>>()
                : new Dictionary<string, HashSet<string>>();
            string json = System.Net.WebUtility.HtmlDecode(value ?? string.Empty).Trim();
            if (json.StartsWith("{"))
            {
                foreach (KeyValuePair<string, HashSet<string>> group in JsonConvert.DeserializeObject<Dictionary<string, HashSet<string>>>(json))
                {
                    groups[group.Key] = group.Value ?? new HashSet<string>();
                }
            }
            else
            {
                groups[isPropagated ? "PropagatedExcludedItems" : "UserExcludedItems"] = new HashSet<string>(json.Split(new[] { "\r\n", "\n", "|" }, StringSplitOptions.RemoveEmptyEntries));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(ExcludeFile));
            File.WriteAllText(ExcludeFile, JsonConvert.SerializeObject(groups), Encoding.UTF8);
            ExcludedItems.Instance.RefreshExcludedItemsLists();
        }

        /// <summary>
        /// Every setting as one &lt;item .../&gt; line.
        /// </summary>
        public string ReadAllINIvalue(string username, string profilename)
        {
            Dictionary<string, string> settings = new Dictionary<string, string>();
            string keys = string.Empty;
            objUtil.ReadUserProfile(UserFolder(username), IBWINSERVERINI, ELMERAIDRIVE, KEYLIST, ref keys);
            foreach (string key in keys.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string value = string.Empty;
                objUtil.ReadUserProfile(UserFolder(username), IBWINSERVERINI, ELMERAIDRIVE, key, ref value);
                settings[key] = value;
            }
            settings["slide_cputhrottle"] = objUtil.GetCPUThrottleValue().ToString();
            settings["txt_mpc"] = objUtil.GetCompName(username);
            settings["lst_exclude"] = File.Exists(ExcludeFile) ? File.ReadAllText(ExcludeFile, Encoding.UTF8) : JsonConvert.SerializeObject(objUtil.ReadExcludeItems());
            return "<item " + string.Join(" ", settings.Select(s => s.Key + "=\"" + SecurityElement.Escape(s.Value) + "\"")) + "/>";
        }
    }
}
