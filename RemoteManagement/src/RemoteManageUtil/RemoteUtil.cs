using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GarviNix.AppResource;
using GarviNix.Utility;
using Newtonsoft.Json.Linq;

namespace RemoteManagement.RemoteManageUtil
{
    /// <summary>
    /// The websocket frame format, JSON conversions of console content, the lock table of the
    /// settings the console can lock, and the API switches of the remote-management link.
    /// A frame is one JSON object: {"channel": name, "content": JSON, "bid": browser id,
    /// "bckpid": backup plan id}.
    /// </summary>
    public static class RemoteUtil
    {
        /// <summary>
        /// The old API (a path per command); set for good once the server answers reset.
        /// </summary>
        public static bool RunOldAPI { get; set; }

        /// <summary>
        /// The server takes requests as POST (true) or GET.
        /// </summary>
        public static bool UseHttps { get; set; } = true;

        /// <summary>
        /// Propagated settings were applied since the service started.
        /// </summary>
        public static bool IsDataPropagated { get; set; }

        /// <summary>
        /// Position in the lock string (IBCOMMON\&lt;user&gt;\adminall, one '0'/'1' a setting) of each
        /// setting the console can lock. Schedule settings are per backup set: "d" (default set) or
        /// "l" (local set) before the key.
        /// </summary>
        public static readonly Dictionary<string, int> LockBitInfo = new Dictionary<string, int>(StringComparer.Ordinal)
        {
            { "defaultbkpset", 0 }, { "localbkpset", 1 },
            { "dfreq", 2 }, { "dnxttrftime", 3 }, { "dcutoff", 4 }, { "demail", 5 }, { "ddesknoti", 6 }, { "dmisssch", 7 }, { "dmailnoti", 8 },
            { "lfreq", 9 }, { "lnxttrftime", 10 }, { "lcutoff", 11 }, { "lemail", 12 }, { "ldesknoti", 13 }, { "lmisssch", 14 }, { "lmailnoti", 15 },
            { "lst_exclude", 16 }, { "lst_fullexclude", 17 }, { "lst_partexclude", 18 }, { "chk_proxy", 19 }, { "cpu_throttle", 20 },
            { "txt_mpc", 21 }, { "chk_bandwidth", 22 }, { "arch_cleanup_checked", 23 }, { "freq_days", 24 }, { "freq_percent", 25 }
        };

        /// <summary>
        /// The id under which the new API addresses a command: the command's name.
        /// </summary>
        public static string GetAPICommand(string command)
        {
            return command;
        }

        /// <summary>
        /// One received frame; null when the text is not a frame.
        /// </summary>
        public static ReadChannelDetails ParseReadData(string message)
        {
            try
            {
                JObject frame = JObject.Parse(message);
                ReadChannelDetails details = new ReadChannelDetails();
                details.channeltype = GetChannelType((string)frame[WebManageConstants.CHANNEL]);
                JToken content = frame[WebManageConstants.CONTENT];
                details.content = content is JValue ? ((JValue)content).Value : content;
                details.bid = (string)frame["bid"];
                details.bckpid = (string)frame["bckpid"];
                return details;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The frame for msg on channel ctype, addressed to the browser bid when given.
        /// </summary>
        public static string ParseDataToWrite(object msg, ChannelType ctype, string bid)
        {
            JObject frame = new JObject();
            frame[WebManageConstants.CHANNEL] = ChannelName(ctype);
            frame[WebManageConstants.CONTENT] = msg == null ? JValue.CreateNull() : (msg as JToken ?? JToken.FromObject(msg));
            if (!string.IsNullOrEmpty(bid))
            {
                frame["bid"] = bid;
            }
            return frame.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// The server's name of a channel: the first declared of the names it has.
        /// </summary>
        public static string ChannelName(ChannelType ctype)
        {
            FieldInfo field = typeof(ChannelType).GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => (ChannelType)f.GetValue(null) == ctype);
            return field == null ? ctype.ToString() : field.Name;
        }

        /// <summary>
        /// The channel of that name (any case); all for a name that is none.
        /// </summary>
        public static ChannelType GetChannelType(string name)
        {
            ChannelType type;
            if (!string.IsNullOrEmpty(name) && (Enum.TryParse(name, false, out type) || Enum.TryParse(name, true, out type)) && !name.All(char.IsDigit))
            {
                return type;
            }
            return ChannelType.all;
        }

        /// <summary>
        /// The properties of a JSON object (or of the first object of an array) as text: strings as
        /// they are, other values as their JSON.
        /// </summary>
        public static Dictionary<string, string> ConvertFromJObject(object content)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            JToken token = content as JToken ?? (content is string ? JToken.Parse((string)content) : JToken.FromObject(content));
            JObject obj = token is JArray ? ((JArray)token).OfType<JObject>().FirstOrDefault() : token as JObject;
            if (obj != null)
            {
                foreach (JProperty property in obj.Properties())
                {
                    data[property.Name] = property.Value.Type == JTokenType.String ? (string)property.Value : (property.Value.Type == JTokenType.Null ? string.Empty : property.Value.ToString(Newtonsoft.Json.Formatting.None));
                }
            }
            return data;
        }

        public static IDictionary<string, string> ConvertFromJson(string json)
        {
            return ConvertFromJObject(JToken.Parse(json));
        }

        /// <summary>
        /// Settings from the console: as ConvertFromJObject, with a list value (the exclusions)
        /// turned into one entry a line, as the settings files keep it.
        /// </summary>
        public static Dictionary<string, string> ConvertSettingsDataFromJson(object content)
        {
            Dictionary<string, string> data = ConvertFromJObject(content);
            foreach (string key in data.Keys.ToList())
            {
                string value = data[key];
                if (value.StartsWith("["))
                {
                    try
                    {
                        data[key] = string.Join(Environment.NewLine, JArray.Parse(value).Select(item => item.Type == JTokenType.String ? (string)item : item.ToString(Newtonsoft.Json.Formatting.None)));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Whether two log entries are the same entry: equal values for every field of the newer.
        /// </summary>
        public static bool CompareLatestLogs(Dictionary<string, string> storedLog, Dictionary<string, string> newLog)
        {
            string value;
            return storedLog != null && newLog != null && newLog.All(field => storedLog.TryGetValue(field.Key, out value) && value == field.Value);
        }

        /// <summary>
        /// The lock string padded with '0' so that the position of key is in it.
        /// </summary>
        public static string CheckLockBitIndex(string settingsLockValues, string key)
        {
            string locks = settingsLockValues ?? string.Empty;
            int index;
            if (LockBitInfo.TryGetValue(key, out index) && locks.Length <= index)
            {
                locks = locks.PadRight(index + 1, '0');
            }
            return locks;
        }

        /// <summary>
        /// The lock key of a backup set (the profile's default or local set), with true when the
        /// set has one.
        /// </summary>
        public static Tuple<bool, string> GetBkpsetNameForLockBitInfo(string backupsetName, string profileName)
        {
            string key = string.Empty;
            string name = backupsetName ?? string.Empty;
            if (name.StartsWith("Default BackupSet", StringComparison.OrdinalIgnoreCase))
            {
                key = "defaultbkpset";
            }
            else if (name.StartsWith("LocalBackupSet", StringComparison.OrdinalIgnoreCase))
            {
                key = "localbkpset";
            }
            return LockKey(key);
        }

        /// <summary>
        /// The lock key of a schedule setting of a backup set ("d" or "l" before the setting).
        /// </summary>
        public static Tuple<bool, string> GetSchBkpsetNameForLockBitInfo(string backupsetName, string settingsKey)
        {
            string head = (backupsetName ?? string.Empty).StartsWith("Default", StringComparison.OrdinalIgnoreCase) ? "d" : "l";
            return LockKey(head + settingsKey);
        }

        private static Tuple<bool, string> LockKey(string key)
        {
            return new Tuple<bool, string>(LockBitInfo.ContainsKey(key), key);
        }

        /// <summary>
        /// The account's state from its last sign-in (AccErr: C, E, M or empty).
        /// </summary>
        public static string GetAccStatus(string appPath, string exePath, string userName, string profileName)
        {
            string accErr = string.Empty;
            new Util(appPath, exePath, profileName).ReadUserProfile(appPath + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\", ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI"), ResourceDictionary.Resources.GetResource("ELMERAIDRIVE"), "AccErr", ref accErr);
            return accErr;
        }

        /// <summary>
        /// The states of the account on this computer an administrator is alerted to, comma
        /// separated: "blocked" (the account is blocked) and "disabled" (remote management off).
        /// </summary>
        public static string GetAlerts(string appPath, string exePath, string userName, string profileName)
        {
            Util util = new Util(appPath, exePath, profileName);
            string userFolder = appPath + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\" + userName + "\\";
            string serverIni = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            string section = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            string blocked = string.Empty, remoteManage = string.Empty;
            util.ReadUserProfile(userFolder, serverIni, section, "ACCBLOCKED", ref blocked);
            util.ReadUserProfile(userFolder, serverIni, section, "RemoteManage", ref remoteManage);
            List<string> alerts = new List<string>();
            if (blocked == "y")
            {
                alerts.Add("blocked");
            }
            if (remoteManage == "0")
            {
                alerts.Add("disabled");
            }
            return string.Join(",", alerts);
        }
    }
}
