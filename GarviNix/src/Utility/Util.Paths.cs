using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GarviNix.AppResource;

namespace GarviNix.Utility
{
    /// <summary>
    /// Construction, the data and program folders, the profile (operating-system user) the
    /// instance works for, and path conversions.
    /// </summary>
    public partial class Util
    {
        /// <summary>
        /// Data folder the instance works in; callers append IBCOMMON to it, so it ends with a
        /// separator when it comes from GetLocalPath.
        /// </summary>
        public string APPDATA_PATH = string.Empty;
        public string EXEPATH = string.Empty;
        public string IBCOMMON = string.Empty;
        public string IBWINIDRIVEINI = string.Empty;
        public string IBWINSERVERINI = string.Empty;
        public string ELMERAIDRIVE = string.Empty;
        private string IDREGPATH = string.Empty;

        /// <summary>
        /// Profile (operating-system user) whose folders under IBCOMMON this instance writes.
        /// </summary>
        private string ProfileUser = string.Empty;

        /// <summary>
        /// UNC path resolved by the last net use check (CheckNetUseCommand).
        /// </summary>
        public string newPathUNC = string.Empty;

        /// <summary>
        /// Kind of the drive given to the last GetDriveFormat call.
        /// </summary>
        public DriveConnectionType PortableDriveType = DriveConnectionType.Default;

        /// <summary>
        /// Profile set by SetCurrentProfileUser; empty means the operating-system user.
        /// </summary>
        private static string m_CurrentProfileUser = string.Empty;

        public Util()
            : this(GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory)
        {
        }

        public Util(string sAppDataPath, string sExePath)
            : this(sAppDataPath, sExePath, null)
        {
        }

        public Util(string sAppDataPath, string sExePath, string sProfileUser)
        {
            APPDATA_PATH = sAppDataPath ?? string.Empty;
            EXEPATH = sExePath ?? string.Empty;
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IDREGPATH = ResourceDictionary.Resources.GetResource("IDREGPATH");
            ProfileUser = string.IsNullOrEmpty(sProfileUser) ? CurrentUser(APPDATA_PATH) : sProfileUser;
        }

        /// <summary>
        /// The shared data folder with a trailing separator: the common application data folder
        /// plus the product folder (under Mono on Linux that is /usr/share/&lt;folder&gt;/). Systems
        /// before major version 6 use the program folder. Empty if the lookup throws.
        /// </summary>
        public static string GetLocalPath()
        {
            try
            {
                if (Environment.OSVersion.Version.Major > 5)
                {
                    return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + ResourceDictionary.Resources.GetResource("ELMERAIDRIVE") + "\\";
                }
                return AppDomain.CurrentDomain.BaseDirectory + "\\";
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same folder as GetLocalPath: logs and settings of every program sit together.
        /// </summary>
        public static string GetAppDataPath()
        {
            return GetLocalPath();
        }

        /// <summary>
        /// Name of the operating-system user running this process.
        /// </summary>
        public static string GetCurrentProfilename()
        {
            return Environment.UserName;
        }

        /// <summary>
        /// Sets the profile that CurrentUser reports; an empty name goes back to the
        /// operating-system user.
        /// </summary>
        public static void SetCurrentProfileUser(string profileUser)
        {
            m_CurrentProfileUser = profileUser ?? string.Empty;
        }

        /// <summary>
        /// The profile folder name under IBCOMMON for the data folder sAppPath: the profile set by
        /// SetCurrentProfileUser, else the operating-system user, with special characters removed.
        /// </summary>
        public static string CurrentUser(string sAppPath)
        {
            string user = string.IsNullOrEmpty(m_CurrentProfileUser) ? GetCurrentProfilename() : m_CurrentProfileUser;
            return StripSpecialChars(user);
        }

        /// <summary>
        /// Keeps letters, digits and "_-. " so the name can be a folder or file name part.
        /// Example: "CORP\john.doe" gives "CORPjohn.doe". Null gives "".
        /// </summary>
        public static string StripSpecialChars(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (char.IsLetterOrDigit(c) || c == '_' || c == '-' || c == '.' || c == ' ')
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Profile name as the system knows it: a name without domain gets the user domain,
        /// "DOMAIN\user" is kept.
        /// </summary>
        public static string GetUpdatedProfileName(string profileName)
        {
            if (string.IsNullOrEmpty(profileName) || profileName.Contains("\\"))
            {
                return profileName;
            }
            string domain = Environment.UserDomainName;
            return string.IsNullOrEmpty(domain) ? profileName : domain + "\\" + profileName;
        }

        /// <summary>
        /// File name of the sync configuration kept in each user's folder.
        /// </summary>
        public static string SyncConfigFile(string sAppPath)
        {
            return "SyncConfig.ini";
        }

        /// <summary>
        /// "C:\a\b" gives "C:/a/b": every backslash becomes a slash, nothing else changes.
        /// </summary>
        public static string ConvertToUnixPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path ?? string.Empty;
            }
            return path.Replace("\\", "/");
        }

        /// <summary>
        /// "/C:/a/b" gives "\C:\a\b": every slash becomes a backslash.
        /// </summary>
        public static string ConvertToWinPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path ?? string.Empty;
            }
            return path.Replace("/", "\\");
        }

        /// <summary>
        /// The short (8.3) form exists only on Windows volumes; the full path serves everywhere.
        /// </summary>
        public static string GetShortPath(string path)
        {
            try
            {
                return Path.GetFullPath(path).TrimEnd('\\', '/');
            }
            catch
            {
                return path;
            }
        }

        /// <summary>
        /// True for a path on a drive ("C:\x", "C:") or a rooted local path ("/x"); false for a
        /// UNC path ("\\server\share") or a bare server name.
        /// </summary>
        public static bool IsDriveLocation(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            if (path.StartsWith("\\\\") || path.StartsWith("//"))
            {
                return false;
            }
            if (path.Length >= 2 && char.IsLetter(path[0]) && path[1] == ':')
            {
                return true;
            }
            return path.StartsWith("/") && Path.DirectorySeparatorChar == '/';
        }

        /// <summary>
        /// Path of a special folder of the given profile, by SpecialFolder name ("Personal",
        /// "Desktop", ...). "ProfilesDirectory" gives the folder that holds the profiles. Empty
        /// when the name is unknown.
        /// </summary>
        public string GetSpecialFolder(string profileName, string folderName)
        {
            try
            {
                Environment.SpecialFolder folder;
                if (!Enum.TryParse(folderName, true, out folder))
                {
                    return string.Empty;
                }
                string path = Environment.GetFolderPath(folder);
                string ownProfile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                if (!string.IsNullOrEmpty(profileName) && !string.IsNullOrEmpty(ownProfile)
                    && !string.Equals(StripSpecialChars(profileName), StripSpecialChars(GetCurrentProfilename()), StringComparison.OrdinalIgnoreCase)
                    && path.StartsWith(ownProfile, StringComparison.OrdinalIgnoreCase))
                {
                    // Another profile's folder sits at the same place below that profile's root.
                    path = Path.Combine(Path.GetDirectoryName(ownProfile.TrimEnd('\\', '/')), profileName) + path.Substring(ownProfile.Length);
                }
                return path;
            }
            catch (Exception ex)
            {
                Write_Trace("Error in GetSpecialFolder: " + ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// "ProfilesDirectory" gives the folder holding the user profiles; other names as in
        /// GetSpecialFolder(profile, name) for the current profile.
        /// </summary>
        public string GetSpecialFolder(string folderName)
        {
            if (string.Equals(folderName, "ProfilesDirectory", StringComparison.OrdinalIgnoreCase))
            {
                string profile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                return string.IsNullOrEmpty(profile) ? string.Empty : Path.GetDirectoryName(profile.TrimEnd('\\', '/'));
            }
            return GetSpecialFolder(GetCurrentProfilename(), folderName);
        }

        /// <summary>
        /// Profiles that logged in on this machine and the account each one uses: key profile,
        /// value account user name. Read from the ProfileUsers section of the common settings file
        /// (written by WriteProfileNames), plus the current profile with the account stored under
        /// UserName.
        /// </summary>
        public ProfileUserList GetLoggedInProfileUsers()
        {
            ProfileUserList result = new ProfileUserList();
            try
            {
                string commonPath = APPDATA_PATH + IBCOMMON + "\\";
                foreach (KeyValuePair<string, string> item in ReadIniSection(commonPath + IBWINIDRIVEINI, PROFILEUSERS_SECTION))
                {
                    if (!string.IsNullOrEmpty(item.Value))
                    {
                        result[item.Key] = item.Value;
                    }
                }
                string userName = string.Empty;
                ReadUserProfile(commonPath, IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref userName);
                if (!string.IsNullOrEmpty(userName) && !result.ContainsKey(ProfileUser))
                {
                    result[ProfileUser] = userName;
                }
            }
            catch (Exception ex)
            {
                Write_Trace("Error in GetLoggedInProfileUsers: " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Records this profile and the account it is logged in with (UserName of the common
        /// settings) in the ProfileUsers section, which GetLoggedInProfileUsers reads.
        /// </summary>
        public void WriteProfileNames()
        {
            string commonPath = APPDATA_PATH + IBCOMMON + "\\";
            string userName = string.Empty;
            ReadUserProfile(commonPath, IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref userName);
            WriteUserProfile(commonPath, IBWINIDRIVEINI, PROFILEUSERS_SECTION, ProfileUser, userName);
        }

        private const string PROFILEUSERS_SECTION = "ProfileUsers";

        /// <summary>
        /// Profile name to account user name. Callers take it as a dictionary, an array or a list
        /// of pairs.
        /// </summary>
        public class ProfileUserList : Dictionary<string, string>
        {
            public static implicit operator KeyValuePair<string, string>[](ProfileUserList list)
            {
                return list.ToArray();
            }

            public static implicit operator List<KeyValuePair<string, string>>(ProfileUserList list)
            {
                return list.ToList();
            }
        }

        /// <summary>
        /// Replaces a leading profileRoot in each entry with the literal {ProfileRoot}, so the
        /// list no longer depends on this machine: "C:\Users\x\.codex\auth.json" with root
        /// "C:\Users\x" gives "{ProfileRoot}\.codex\auth.json". Other entries stay as they are.
        /// </summary>
        public static List<string> ApplyProfileRootPlaceholder(List<string> items, string profileRoot)
        {
            List<string> result = new List<string>();
            if (items == null)
            {
                return result;
            }
            foreach (string item in items)
            {
                if (!string.IsNullOrEmpty(item) && !string.IsNullOrEmpty(profileRoot)
                    && item.StartsWith(profileRoot, StringComparison.OrdinalIgnoreCase))
                {
                    result.Add("{ProfileRoot}" + item.Substring(profileRoot.Length));
                }
                else
                {
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// One case-insensitive Regex for a list of exclusion globs. '*' matches any run of
        /// characters, '?' one character; a pattern ending in '\' is a folder and matches the
        /// folder and everything below it. Null or empty lists give null.
        /// </summary>
        public static Regex BuildCombinedRegex(List<string> items)
        {
            if (items == null || items.Count == 0)
            {
                return null;
            }
            List<string> parts = new List<string>();
            foreach (string item in items)
            {
                if (string.IsNullOrWhiteSpace(item))
                {
                    continue;
                }
                string glob = item;
                bool isFolder = glob.EndsWith("\\");
                if (isFolder)
                {
                    glob = glob.TrimEnd('\\');
                }
                string pattern = Regex.Escape(glob).Replace("\\*", ".*").Replace("\\?", ".");
                parts.Add("^" + pattern + (isFolder ? "(\\\\.*)?$" : "$"));
            }
            if (parts.Count == 0)
            {
                return null;
            }
            return new Regex(string.Join("|", parts), RegexOptions.IgnoreCase | RegexOptions.Compiled);
        }
    }
}
