using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using GarviNix.AppResource;
using Newtonsoft.Json.Linq;

namespace GarviNix.Utility
{
    /// <summary>
    /// Product facts, messages and formats, values read from server replies, processes and the
    /// service, and small rules the jobs share.
    /// </summary>
    public partial class Util
    {
        #region Product

        public static string ProductName
        {
            get { return ResourceDictionary.Resources.GetResource(RKeys.SAPPNAME); }
        }

        public static string HelpURL
        {
            get { return ResourceDictionary.Resources.GetResource(RKeys.HELPURL); }
        }

        public static string ProductSignUpLink
        {
            get { return ResourceDictionary.Resources.GetResource(RKeys.SIGNUPLINK); }
        }

        /// <summary>
        /// A co-branded build names a different product than the base one in its resources.
        /// </summary>
        public static bool IsCoBrandProduct
        {
            get { return !string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("CheckForUpdateLinkCoBrand")); }
        }

        public static bool IsCustomBuildSetup
        {
            get { return !string.IsNullOrEmpty(ResourceDictionary.Resources.GetResource("CheckForUpdateLinkCustom")); }
        }

        /// <summary>
        /// Thin-client (managed service provider) installs record IsMSP=1 in the common settings.
        /// </summary>
        public static bool IsThinClient
        {
            get
            {
                string value = string.Empty;
                new Util(GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory).ReadUserProfile(GetLocalPath() + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\", ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI"), ResourceDictionary.Resources.GetResource("ELMERAIDRIVE"), "IsMSP", ref value);
                return value == "1";
            }
        }

        /// <summary>
        /// Whether this machine's address is on the account's allow list (set by the login).
        /// </summary>
        public static bool IS_WHITELISTED = false;

        /// <summary>
        /// Setup name of a co-branded build: the application name without spaces.
        /// </summary>
        public static string GetCoBrandSetupName(string appName)
        {
            return (appName ?? string.Empty).Replace(" ", string.Empty);
        }

        public static string GetAppVersion()
        {
            string version = ResourceDictionary.Resources.GetResource(RKeys.VERSION);
            if (!string.IsNullOrEmpty(version))
            {
                return version;
            }
            Version v = (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(Util).Assembly).GetName().Version;
            return v.ToString();
        }

        public static string GetReleaseDate()
        {
            return ResourceDictionary.Resources.GetResource(RKeys.VERSIONTEXTDATE);
        }

        public static bool Is64BitOperatingSystem
        {
            get { return Environment.Is64BitOperatingSystem; }
        }

        public static int getOSArchitecture()
        {
            return Environment.Is64BitOperatingSystem ? 64 : 32;
        }

        public static string GetOperatingSystem()
        {
            return Environment.OSVersion.VersionString + (Environment.Is64BitOperatingSystem ? " 64-bit" : " 32-bit");
        }

        /// <summary>
        /// Version of the operating system as major + minor / 10 (6.1); osName gets its name.
        /// </summary>
        public double GetOsVersionEMB(ref string osName)
        {
            osName = Environment.OSVersion.VersionString;
            return Environment.OSVersion.Version.Major + Environment.OSVersion.Version.Minor / 10.0;
        }

        /// <summary>
        /// Version of the .NET Framework 4 release (the Release value of its setup key), else
        /// the runtime version.
        /// </summary>
        public static string GeDotNetVersion()
        {
            object release = ReadFromRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full", "Release");
            if (release != null)
            {
                int r = Convert.ToInt32(release);
                return r >= 528040 ? "4.8" : r >= 461808 ? "4.7.2" : r >= 460798 ? "4.7" : r >= 394802 ? "4.6.2" : r >= 393295 ? "4.6" : r >= 379893 ? "4.5.2" : "4.5";
            }
            return Environment.Version.ToString();
        }

        private static int DotNetRelease()
        {
            object release = ReadFromRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full", "Release");
            // Without the setup key (Mono), the running runtime serves the 4.x profile.
            return release == null ? int.MaxValue : Convert.ToInt32(release);
        }

        public static bool CheckNet4OrHigh(bool bFull)
        {
            return Environment.Version.Major >= 4;
        }

        public static bool CheckNet45OrHigh()
        {
            return DotNetRelease() >= 378389;
        }

        public static bool CheckNet47OrHigh()
        {
            return DotNetRelease() >= 460798;
        }

        /// <summary>
        /// Whether the Microsoft identity client library the Office 365 backup needs is beside
        /// the program.
        /// </summary>
        public bool CheckIdentityClientDLLExist()
        {
            return File.Exists(NativePath(EXEPATH.TrimEnd('\\') + "\\Microsoft.Identity.Client.dll"));
        }

        /// <summary>
        /// Name of the font the system uses for message boxes.
        /// </summary>
        public static string GetSysFont()
        {
            try
            {
                return System.Drawing.SystemFonts.MessageBoxFont.Name;
            }
            catch
            {
                return "Microsoft Sans Serif";
            }
        }

        #endregion

        #region Messages and formats

        /// <summary>
        /// Fills a message: each argument replaces the next "%s" (or "%d"); without those, "{0}",
        /// "{1}" ... take them in turn.
        /// </summary>
        public static string GetMsg(string message, params object[] args)
        {
            if (message == null)
            {
                return string.Empty;
            }
            string result = message;
            for (int i = 0; args != null && i < args.Length; i++)
            {
                string value = Convert.ToString(args[i]);
                int pos = result.IndexOf("%s", StringComparison.Ordinal);
                if (pos < 0)
                {
                    pos = result.IndexOf("%d", StringComparison.Ordinal);
                }
                if (pos >= 0)
                {
                    result = result.Substring(0, pos) + value + result.Substring(pos + 2);
                }
                else
                {
                    result = result.Replace("{" + i + "}", value);
                }
            }
            return result;
        }

        private static readonly string[] SizeUnits = { "bytes", "KB", "MB", "GB", "TB", "PB" };

        private static string FormatSize(long bytes, CultureInfo culture, string format)
        {
            double value = bytes;
            int unit = 0;
            while (Math.Abs(value) >= 1024 && unit < SizeUnits.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            return unit == 0 ? bytes.ToString(culture) + " " + SizeUnits[0] : value.ToString(format, culture) + " " + SizeUnits[unit];
        }

        /// <summary>
        /// "1536" gives "1.50 KB"; below 1 KB "512 bytes".
        /// </summary>
        public static string FormatSize(long bytes)
        {
            return FormatSize(bytes, CultureInfo.InvariantCulture, "0.00");
        }

        public static string FormatSizeWithCulture(long bytes)
        {
            return FormatSize(bytes, CultureInfo.CurrentCulture, "0.00");
        }

        public static string FormatSizeDiskImg2Digit(long bytes)
        {
            return FormatSize(bytes, CultureInfo.InvariantCulture, "0.##");
        }

        private static long GetSizeinBytes(string formatted, CultureInfo culture)
        {
            if (string.IsNullOrWhiteSpace(formatted))
            {
                return 0;
            }
            Match m = Regex.Match(formatted.Trim(), @"^([\d.,]+)\s*([A-Za-z]*)$");
            double value;
            if (!m.Success || !double.TryParse(m.Groups[1].Value, NumberStyles.Number, culture, out value))
            {
                return 0;
            }
            string unit = m.Groups[2].Value.ToUpperInvariant();
            int power = unit.StartsWith("K") ? 1 : unit.StartsWith("M") ? 2 : unit.StartsWith("G") ? 3 : unit.StartsWith("T") ? 4 : unit.StartsWith("P") ? 5 : 0;
            return (long)(value * Math.Pow(1024, power));
        }

        /// <summary>
        /// Reverses FormatSize: "1.50 KB" gives 1536; 0 when it cannot be read.
        /// </summary>
        public static long GetSizeinBytes(string formatted)
        {
            return GetSizeinBytes(formatted, CultureInfo.InvariantCulture);
        }

        public static long GetSizeinBytesWithCulture(string formatted)
        {
            return GetSizeinBytes(formatted, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Byte count of a size as listed ("1.50 KB" or "1536"), as text.
        /// </summary>
        public static string GetProperBytes(string size)
        {
            long bytes;
            if (long.TryParse((size ?? string.Empty).Trim(), out bytes))
            {
                return bytes.ToString();
            }
            return GetSizeinBytes(size).ToString();
        }

        /// <summary>
        /// The number in a text such as "1.25 MB/s" (1.25); 0 without one.
        /// </summary>
        public static double KeepOnlyNumbers(string text)
        {
            Match m = Regex.Match(text ?? string.Empty, @"\d+(\.\d+)?");
            double value;
            return m.Success && double.TryParse(m.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        /// <summary>
        /// Seconds still needed for remainingBytes at the rate so far (transferredBytes in
        /// secondsTaken); 0 before anything was transferred.
        /// </summary>
        public static double CalculateEstimatedTime(long remainingBytes, double secondsTaken, long transferredBytes)
        {
            if (transferredBytes <= 0 || secondsTaken <= 0 || remainingBytes <= 0)
            {
                return 0;
            }
            return remainingBytes * (secondsTaken / transferredBytes);
        }

        /// <summary>
        /// Windows Server release matching a Hyper-V virtual machine configuration version.
        /// </summary>
        public static string GetVersionText(double configVersion)
        {
            if (configVersion >= 10.0) return "Windows Server 2022";
            if (configVersion >= 9.0) return "Windows Server 2019";
            if (configVersion >= 8.0) return "Windows Server 2016";
            if (configVersion >= 5.0) return "Windows Server 2012 R2";
            return "Windows Server 2012";
        }

        /// <summary>
        /// Local time as the seconds since 1970-01-01 (UTC).
        /// </summary>
        public static long DatetimeToLong(DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>
        /// Reverses DatetimeToLong, in local time; null for text that is not a number.
        /// </summary>
        public static DateTime? LongtoDatetime(string seconds)
        {
            long value;
            if (!long.TryParse((seconds ?? string.Empty).Trim(), out value))
            {
                return null;
            }
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(value).ToLocalTime();
        }

        public static long ConvertToUnixSeconds(DateTime dateTime)
        {
            return DatetimeToLong(dateTime);
        }

        public static long ConvertToUnixSeconds(string dateTime)
        {
            DateTime value;
            return DateTime.TryParse(dateTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out value) ? DatetimeToLong(value) : 0;
        }

        /// <summary>
        /// UTC ticks (as text or number) as a local "MM/dd/yyyy HH:mm:ss".
        /// </summary>
        public static string UniversalTicksToDateTimeString(object ticks)
        {
            long value;
            if (!long.TryParse(Convert.ToString(ticks), out value))
            {
                return Convert.ToString(ticks);
            }
            return new DateTime(value, DateTimeKind.Utc).ToLocalTime().ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value as text of the named integer type ("Int16", "int32", "Int64", "Double");
        /// "0" for empty or unreadable values, so the callers' Parse never fails.
        /// </summary>
        public static string ConvertToType(string typeName, object value)
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            text = text == null ? string.Empty : text.Trim();
            switch ((typeName ?? string.Empty).ToLowerInvariant())
            {
                case "int16":
                    short s;
                    return short.TryParse(text, out s) ? s.ToString() : "0";
                case "int32":
                    int i;
                    return int.TryParse(text, out i) ? i.ToString() : "0";
                case "int64":
                    long l;
                    return long.TryParse(text, out l) ? l.ToString() : "0";
                case "double":
                    double d;
                    return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d.ToString(CultureInfo.InvariantCulture) : "0";
                default:
                    return text;
            }
        }

        /// <summary>
        /// Value of an attribute in a reply line: attribute is the name with its opening
        /// ("size=\""); the value ends at the next quote. "" when absent.
        /// </summary>
        public static string GetAttributeValue(string attribute, string content)
        {
            if (string.IsNullOrEmpty(attribute) || string.IsNullOrEmpty(content))
            {
                return string.Empty;
            }
            int pos = -1;
            for (int from = 0; (pos = content.IndexOf(attribute, from, StringComparison.Ordinal)) > 0; from = pos + 1)
            {
                // A match inside a longer name ("folder_size=\"" for "size=\"") does not count.
                char before = content[pos - 1];
                if (!char.IsLetterOrDigit(before) && before != '_')
                {
                    break;
                }
            }
            if (pos < 0)
            {
                return string.Empty;
            }
            int start = pos + attribute.Length;
            char quote = attribute[attribute.Length - 1] == '\'' ? '\'' : '"';
            int end = content.IndexOf(quote, start);
            return end < 0 ? content.Substring(start) : content.Substring(start, end - start);
        }

        /// <summary>
        /// Value of key at the top of a JSON reply, as text; "" when absent or not JSON.
        /// </summary>
        public static string GetJsonAttribValue(string key, string json)
        {
            try
            {
                JToken token = JObject.Parse(json)[key];
                return token == null ? string.Empty : (token.Type == JTokenType.String ? (string)token : token.ToString(Newtonsoft.Json.Formatting.None));
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Value of key inside the object parent of a JSON reply.
        /// </summary>
        public static string GetJsonAttribValue(string parent, string key, string json)
        {
            return GetJsonAttribValue(key, GetJsonAttribValue(parent, json));
        }

        /// <summary>
        /// Escapes the XML special characters (bDecode false) or turns the escapes back.
        /// </summary>
        public static string xmlCharConversion(string text, bool bDecode)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text ?? string.Empty;
            }
            if (bDecode)
            {
                return text.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
            }
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
        }

        /// <summary>
        /// Removes every occurrence of part (e.g. the version extension) from text.
        /// </summary>
        public static string RemoveSepcificString(string text, string part)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(part))
            {
                return text ?? string.Empty;
            }
            return text.Replace(part, string.Empty);
        }

        /// <summary>
        /// Adds item to the set; true when it was not there yet (so it is counted once).
        /// </summary>
        public static bool CheckDupListHshSet(ref HashSet<string> set, string item)
        {
            if (set == null)
            {
                set = new HashSet<string>();
            }
            return set.Add(item);
        }

        /// <summary>
        /// Folder of the account currently listed by the remote tree, kept for the listing
        /// requests that follow.
        /// </summary>
        public static string ModuleString { get; private set; } = string.Empty;

        public static void UpdateModuleString(string module)
        {
            ModuleString = module ?? string.Empty;
        }

        /// <summary>
        /// A virtual machine's name as a folder name: characters a file name cannot hold become
        /// "_".
        /// </summary>
        public static string ConvertMachineNameForHyperVStatic(string machineName)
        {
            if (string.IsNullOrEmpty(machineName))
            {
                return string.Empty;
            }
            char[] invalid = Path.GetInvalidFileNameChars().Concat(new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }).ToArray();
            return new string(machineName.Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        }

        public static bool ValidateMailid(string mail)
        {
            return !string.IsNullOrWhiteSpace(mail) && Regex.IsMatch(mail.Trim(), @"^[^@\s;,]+@[^@\s;,]+\.[^@\s;,]+$");
        }

        /// <summary>
        /// The error that matters most among several: access and space problems first, then
        /// network ones, then the first one given.
        /// </summary>
        public string GetErrorByPriority(List<string> errors)
        {
            List<string> list = (errors ?? new List<string>()).Where(e => !string.IsNullOrWhiteSpace(e)).ToList();
            string[] order = { "access is denied", "password", "logon failure", "not enough space", "disk full", "network path", "not found" };
            foreach (string key in order)
            {
                string match = list.FirstOrDefault(e => e.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0);
                if (match != null)
                {
                    return match;
                }
            }
            return list.FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// Whether path matches the wildcard pattern ('*' and '?'), ignoring case; a pattern
        /// ending in '\' also matches everything below that folder.
        /// </summary>
        public bool IsItemMatchingWithRegEx(string path, string pattern)
        {
            Regex regex = BuildCombinedRegex(new List<string> { pattern });
            return regex != null && !string.IsNullOrEmpty(path) && regex.IsMatch(path);
        }

        #endregion

        #region Snapshots

        private static Regex SnapshotFolder(string userName)
        {
            return new Regex("BackUp_nightly\\.(\\d+)_" + Regex.Escape(userName ?? string.Empty) + "/", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Index of the snapshot folder ("BackUp_nightly.&lt;index&gt;_&lt;user&gt;/") in path,
        /// or "".
        /// </summary>
        public static string ParseSnapShotFoldersIndex(string path, string userName)
        {
            Match m = SnapshotFolder(userName).Match(path ?? string.Empty);
            return m.Success ? m.Groups[1].Value : string.Empty;
        }

        /// <summary>
        /// The path inside the snapshot: what follows the snapshot folder, from its "/".
        /// </summary>
        public static string GetSnapShotSubFolders(string path, string userName)
        {
            Match m = SnapshotFolder(userName).Match(path ?? string.Empty);
            return m.Success ? "/" + path.Substring(m.Index + m.Length) : path;
        }

        /// <summary>
        /// The text with the snapshot folder taken out of every path in it.
        /// </summary>
        public static string ParseSnapShotFolders(string data, string userName)
        {
            return SnapshotFolder(userName).Replace(data ?? string.Empty, string.Empty);
        }

        /// <summary>
        /// Snapshot path of each folder ("drive#snapshot" list of the snapshot program); the
        /// folders without one go to missing (folder to reason).
        /// </summary>
        public Dictionary<string, string> GetSnapshotPathsForFolderPaths(List<string> folders, out Dictionary<string, string> missing)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            missing = new Dictionary<string, string>();
            Dictionary<string, string> snapshots = GetDrivesWithSnapshot(EXEPATH.TrimEnd('\\') + "\\globalpath.txt");
            foreach (string folder in folders ?? new List<string>())
            {
                string drive = folder.Length > 1 && folder[1] == ':' ? folder.Substring(0, 2) : Path.GetPathRoot(folder);
                string snapshot;
                if (drive != null && (snapshots.TryGetValue(drive, out snapshot) || snapshots.TryGetValue(drive + "\\", out snapshot)))
                {
                    result[folder] = snapshot.TrimEnd('\\') + "\\" + folder.Substring(drive.Length).TrimStart('\\');
                }
                else
                {
                    missing[folder] = "No snapshot of " + drive;
                }
            }
            return result;
        }

        /// <summary>
        /// Size of everything below a snapshot folder; 0 when it cannot be read.
        /// </summary>
        public long GetSnapshotFolderSize(string path)
        {
            long size;
            string dir;
            GetFileFolderDetails(true, path, string.Empty, out size, out dir);
            return size;
        }

        #endregion

        #region Default items

        /// <summary>
        /// Folders a new default backup set starts with: the user's documents, desktop, pictures,
        /// music, videos and favorites that exist.
        /// </summary>
        public static List<string> GetDefaultBackupset()
        {
            Environment.SpecialFolder[] folders =
            {
                Environment.SpecialFolder.MyDocuments, Environment.SpecialFolder.Desktop, Environment.SpecialFolder.MyPictures,
                Environment.SpecialFolder.MyMusic, Environment.SpecialFolder.MyVideos, Environment.SpecialFolder.Favorites
            };
            return folders.Select(f => Environment.GetFolderPath(f)).Where(p => !string.IsNullOrEmpty(p) && Directory.Exists(p)).Distinct().ToList();
        }

        /// <summary>
        /// Exclusions every install starts with: "NonEditableDefaultItems" (system and program
        /// folders), "EditableDefaultItems" (temporary and cache folders the user may keep), and
        /// both together under "DefaultExcludedItems".
        /// </summary>
        public Dictionary<string, HashSet<string>> GetDefaultExcludeItems()
        {
            HashSet<string> fixedItems = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string path in new string[]
            {
                Environment.GetFolderPath(Environment.SpecialFolder.Windows),
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
            })
            {
                if (!string.IsNullOrEmpty(path))
                {
                    fixedItems.Add(path.TrimEnd('\\') + "\\");
                }
            }
            fixedItems.Add("*\\$Recycle.Bin\\");
            fixedItems.Add("*\\System Volume Information\\");
            fixedItems.Add("*\\pagefile.sys");
            fixedItems.Add("*\\hiberfil.sys");
            HashSet<string> editable = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                Path.GetTempPath().TrimEnd('\\', '/') + "\\",
                "*\\Temporary Internet Files\\",
                "*.tmp"
            };
            return new Dictionary<string, HashSet<string>>
            {
                { "NonEditableDefaultItems", fixedItems },
                { "EditableDefaultItems", editable },
                { "DefaultExcludedItems", new HashSet<string>(fixedItems.Concat(editable), StringComparer.OrdinalIgnoreCase) }
            };
        }

        public Dictionary<string, HashSet<string>> ReadExcludeItems()
        {
            return GetDefaultExcludeItems();
        }

        /// <summary>
        /// Paths of an exclusion list file of older versions (one per line, IBCOMMON).
        /// </summary>
        public List<string> FetchOldExcludedPaths(string fileName)
        {
            string text = string.Empty;
            if (!Read_File(APPDATA_PATH + IBCOMMON + "\\", fileName, ref text))
            {
                return new List<string>();
            }
            return text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
        }

        #endregion

        #region Processes and the service

        private static string ProcessName(string exeName)
        {
            return Path.GetFileNameWithoutExtension((exeName ?? string.Empty).Trim());
        }

        /// <summary>
        /// Whether a program runs: by process name (with or without ".exe"); under Mono also by
        /// the assembly a "mono" process runs. bCurrentSession limits it to this session.
        /// </summary>
        public static bool IsExeRunning(string exeName, bool bCurrentSession)
        {
            return FindProcesses(exeName).Any(p =>
            {
                try
                {
                    return !bCurrentSession || p.SessionId == Process.GetCurrentProcess().SessionId;
                }
                catch
                {
                    return false;
                }
            });
        }

        public static bool IsExeRunning(string exeName)
        {
            return IsExeRunning(exeName, false);
        }

        /// <summary>
        /// Whether the program runs under the given profile (its process owner) in a process other
        /// than this one.
        /// </summary>
        public static bool IsExeRunning(string exeName, string profileName)
        {
            int self = Process.GetCurrentProcess().Id;
            return FindProcesses(exeName).Any(p => p.Id != self && string.Equals(OwnerOf(p), profileName, StringComparison.OrdinalIgnoreCase));
        }

        private static List<Process> FindProcesses(string exeName)
        {
            string name = ProcessName(exeName);
            List<Process> found = new List<Process>();
            if (string.IsNullOrEmpty(name))
            {
                return found;
            }
            found.AddRange(Process.GetProcessesByName(name));
            if (!IsWindows)
            {
                foreach (Process p in Process.GetProcessesByName("mono").Concat(Process.GetProcessesByName("mono-sgen")))
                {
                    try
                    {
                        string[] cmdline = File.ReadAllText("/proc/" + p.Id + "/cmdline").Split('\0');
                        if (cmdline.Any(arg => string.Equals(Path.GetFileName(arg), name + ".exe", StringComparison.OrdinalIgnoreCase)))
                        {
                            found.Add(p);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Whether the product's service is not running: on Windows its service state; elsewhere
        /// whether its program runs.
        /// </summary>
        public static bool IsServiceStopped()
        {
            string serviceName = ResourceDictionary.Resources.GetResource(RKeys.SERVICE_NAME);
            if (IsWindows && !string.IsNullOrEmpty(serviceName))
            {
                try
                {
                    using (System.ServiceProcess.ServiceController sc = new System.ServiceProcess.ServiceController(serviceName))
                    {
                        return sc.Status != System.ServiceProcess.ServiceControllerStatus.Running;
                    }
                }
                catch
                {
                    return true;
                }
            }
            return !IsExeRunning(ResourceDictionary.Resources.GetResource("SERVICEEXE"), false);
        }

        /// <summary>
        /// Whether a backup of the account is running (ISBACKUPRUNNING=1 in its settings).
        /// </summary>
        public static bool IsBackupRunning(string userName)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return false;
            }
            string value = string.Empty;
            new Util(GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory).ReadUserServerProfile(userName, "ISBACKUPRUNNING", ref value);
            return value == "1";
        }

        /// <summary>
        /// Starts a program with its arguments (e.g. the tray's mode "min"). The path's
        /// backslashes become this system's separators: Mono takes the program's folder from it.
        /// </summary>
        public static bool StartProcess(string path, string arguments)
        {
            try
            {
                Process.Start(new ProcessStartInfo(path.Replace('\\', Path.DirectorySeparatorChar), arguments) { UseShellExecute = IsWindows });
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool CreateProcess(string path)
        {
            return StartProcess(path, string.Empty);
        }

        /// <summary>
        /// Starts this program again and ends the current one.
        /// </summary>
        public static void RestartApp()
        {
            Restoreoriginal.Instance.RestartApp();
        }

        /// <summary>
        /// Users who run the program (process owners; on Windows by the process token, elsewhere
        /// by the owner of the process folder).
        /// </summary>
        public static List<string> GetProcessOwners(string exeName)
        {
            List<string> owners = new List<string>();
            foreach (Process p in FindProcesses(exeName))
            {
                string owner = OwnerOf(p);
                if (!string.IsNullOrEmpty(owner) && !owners.Contains(owner))
                {
                    owners.Add(owner);
                }
            }
            return owners;
        }

        private static string OwnerOf(Process process)
        {
            try
            {
                if (IsWindows)
                {
                    using (System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_Process WHERE ProcessId = " + process.Id))
                    {
                        foreach (System.Management.ManagementObject mo in searcher.Get())
                        {
                            object[] args = new object[] { string.Empty, string.Empty };
                            if (Convert.ToInt32(mo.InvokeMethod("GetOwner", args)) == 0)
                            {
                                return (string)args[0];
                            }
                        }
                    }
                    return string.Empty;
                }
                // /proc/<pid>/status holds "Uid:" with the real user id; the name comes from passwd.
                string uid = File.ReadAllLines("/proc/" + process.Id + "/status").First(l => l.StartsWith("Uid:")).Split(new char[] { '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries)[1];
                string line = File.ReadAllLines("/etc/passwd").FirstOrDefault(l => l.Split(':').Length > 2 && l.Split(':')[2] == uid);
                return line == null ? uid : line.Split(':')[0];
            }
            catch
            {
                return string.Empty;
            }
        }

        public static string GetProcessOwner(string exeName)
        {
            return GetProcessOwners(exeName).FirstOrDefault() ?? string.Empty;
        }

        public static bool IsProcessRunningFromCurrentProfile(string exeName)
        {
            return GetProcessOwners(exeName).Any(o => string.Equals(o, GetCurrentProfilename(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The tray may start for this profile unless another profile already runs it;
        /// loggedOnUser gets that profile.
        /// </summary>
        public static bool CheckProfileAndStartTrayExe(ref string loggedOnUser)
        {
            string tray = ResourceDictionary.Resources.GetResource("StrTrayExeName");
            List<string> owners = GetProcessOwners(tray).Where(o => !string.Equals(o, GetCurrentProfilename(), StringComparison.OrdinalIgnoreCase)).ToList();
            if (owners.Count > 0)
            {
                loggedOnUser = owners[0];
                return false;
            }
            return true;
        }

        /// <summary>
        /// Whether the background program holds its named mutex (it is running).
        /// </summary>
        public bool IsBackGroundRunning(string mutexName)
        {
            try
            {
                Mutex mutex;
                if (Mutex.TryOpenExisting(mutexName, out mutex))
                {
                    mutex.Dispose();
                    return true;
                }
            }
            catch
            {
            }
            return IsExeRunning(ResourceDictionary.Resources.GetResource("BackgroundExe"), false);
        }

        /// <summary>
        /// The tray shows unless the settings hide it (HIDETRAY=1).
        /// </summary>
        public bool IsTrayVisible()
        {
            string value = string.Empty;
            ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "HIDETRAY", ref value);
            return value != "1";
        }

        /// <summary>
        /// Shuts the computer down (after a backup set to do so).
        /// </summary>
        public void ShutdownSystem()
        {
            try
            {
                Process.Start(IsWindows ? new ProcessStartInfo("shutdown", "/s /t 0") { CreateNoWindow = true, UseShellExecute = false }
                    : new ProcessStartInfo("shutdown", "-h now") { UseShellExecute = false });
            }
            catch (Exception ex)
            {
                Write_Trace("ShutdownSystem: " + ex.Message);
            }
        }

        /// <summary>
        /// Link of a message box: opens the Run dialog with the link text (a command).
        /// </summary>
        public static void DisplayRunDialog(object sender, EventArgs e)
        {
            try
            {
                if (IsWindows)
                {
                    Process.Start("explorer.exe", "shell:::{2559a1f3-21d7-11d4-bdaf-00c04f60b9f0}");
                }
            }
            catch
            {
            }
        }

        public static void OpenHelpUrl(string url)
        {
            OpenServerUrl(url);
        }

        /// <summary>
        /// Opens a web address in the default browser.
        /// </summary>
        public static void OpenServerUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            try
            {
                Process.Start(IsWindows ? new ProcessStartInfo(url) : new ProcessStartInfo("xdg-open", url) { UseShellExecute = false });
            }
            catch
            {
            }
        }

        /// <summary>
        /// File paths on the clipboard (copied in a file manager).
        /// </summary>
        public static List<string> CopyFromClipboard()
        {
            List<string> files = new List<string>();
            try
            {
                if (System.Windows.Forms.Clipboard.ContainsFileDropList())
                {
                    foreach (string file in System.Windows.Forms.Clipboard.GetFileDropList())
                    {
                        files.Add(file);
                    }
                }
            }
            catch
            {
            }
            return files;
        }

        /// <summary>
        /// Mail program to its data folder, for the mail programs found on this machine.
        /// </summary>
        public static Hashtable GetMailPaths()
        {
            Hashtable paths = new Hashtable();
            string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string roaming = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string[][] candidates =
            {
                new string[] { "Outlook", Path.Combine(local, "Microsoft", "Outlook") },
                new string[] { "Thunderbird", Path.Combine(roaming, "Thunderbird", "Profiles") },
                new string[] { "Windows Live Mail", Path.Combine(local, "Microsoft", "Windows Live Mail") }
            };
            foreach (string[] c in candidates)
            {
                if (Directory.Exists(c[1]))
                {
                    paths[c[0]] = c[1];
                }
            }
            return paths;
        }

        /// <summary>
        /// Whether the operation was cancelled: the close file holds cancelValue. The engine
        /// process (when given) is ended then.
        /// </summary>
        public bool VerifyForCancel(Process engineProcess, string closeFile, string cancelValue, ref bool bCancel)
        {
            string value = string.Empty;
            if (!string.IsNullOrEmpty(closeFile))
            {
                string path = Path.IsPathRooted(NativePath(closeFile)) ? closeFile : APPDATA_PATH + closeFile;
                ReadUTF8file(Path.GetDirectoryName(NativePath(path)), Path.GetFileName(NativePath(path)), ref value, 1);
            }
            if (value.Trim() == cancelValue)
            {
                bCancel = true;
                try
                {
                    if (engineProcess != null && !engineProcess.HasExited && engineProcess.Id != Process.GetCurrentProcess().Id)
                    {
                        engineProcess.Kill();
                    }
                }
                catch
                {
                }
            }
            return bCancel;
        }

        /// <summary>
        /// Whether the set's cut-off time ("HH:mm", from cutoffTime or the account's
        /// "&lt;set&gt;_Cutoff" setting) has passed today; cutoffTime gets the time used.
        /// </summary>
        public bool VerifyForCutoffTime(ref string cutoffTime, string userName, string backupSetName)
        {
            if (string.IsNullOrEmpty(cutoffTime))
            {
                ReadUserServerProfile(userName, backupSetName + "_Cutoff", ref cutoffTime);
            }
            DateTime cutoff;
            if (string.IsNullOrEmpty(cutoffTime) || !DateTime.TryParseExact(cutoffTime.Trim(), new string[] { "HH:mm", "H:mm", "HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out cutoff))
            {
                return false;
            }
            return DateTime.Now.TimeOfDay >= cutoff.TimeOfDay;
        }

        #endregion
    }
}
