using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using GarviNix.AppResource;

namespace GarviNix.Utility
{
    /// <summary>
    /// Backup sets of an account. The backup-set XML in the account folder
    /// (IBCOMMON\&lt;user&gt;\&lt;BackupsetXMLFileName&gt;) lists each set:
    /// &lt;BackupSet name="" type="" profile="" file=""/&gt;; the items of a set are the lines of
    /// "&lt;file&gt;.txt" beside it (UTF-16), its settings "&lt;file&gt;_bkpdata.txt" (key=value).
    /// </summary>
    public partial class Util
    {
        private static readonly object m_BackupSetLock = new object();

        private string AccountFolder(string userName)
        {
            return APPDATA_PATH + IBCOMMON + "\\" + (userName ?? string.Empty).Trim() + "\\";
        }

        private string BackupSetXmlPath(string userName)
        {
            string name = ResourceDictionary.Resources.GetResource("BackupsetXMLFileName");
            return NativePath(AccountFolder(userName) + (string.IsNullOrEmpty(name) ? "BackupSet.xml" : name));
        }

        private XElement LoadBackupSetXml(string userName)
        {
            string path = BackupSetXmlPath(userName);
            if (File.Exists(path))
            {
                try
                {
                    return XElement.Load(path);
                }
                catch (Exception ex)
                {
                    Write_Trace("Error reading the backup set list of " + userName + ": " + ex.Message);
                }
            }
            return new XElement("BackupSets");
        }

        private void SaveBackupSetXml(string userName, XElement root)
        {
            string path = BackupSetXmlPath(userName);
            EnsureFolder(path);
            root.Save(path);
        }

        private static XElement FindBackupSet(XElement root, string name)
        {
            return root.Elements("BackupSet").FirstOrDefault(e => string.Equals((string)e.Attribute("name"), name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// File name (without extension) of a set: "BS_" and 16 hex digits of the MD5 of the
        /// lower-case name; or the name in the list. bReverse turns a file name back into the
        /// set's name ("" when the account has no such set).
        /// </summary>
        public string GetBackupsetFilename(string name, string userName, bool bReverse)
        {
            if (bReverse)
            {
                XElement set = LoadBackupSetXml(userName).Elements("BackupSet").FirstOrDefault(e => string.Equals((string)e.Attribute("file"), name, StringComparison.OrdinalIgnoreCase));
                return set == null ? string.Empty : (string)set.Attribute("name");
            }
            XElement entry = FindBackupSet(LoadBackupSetXml(userName), name);
            if (entry != null && !string.IsNullOrEmpty((string)entry.Attribute("file")))
            {
                return (string)entry.Attribute("file");
            }
            return "BS_" + CreateChecksumForString((name ?? string.Empty).Trim().ToLowerInvariant()).Substring(0, 16);
        }

        /// <summary>
        /// Adds a set to the account's list (profile: the operating-system user it belongs to).
        /// True when it is listed afterwards, also when it was already.
        /// </summary>
        public bool WriteBackupSetXML(string name, string userName, string profileName, BackupSetType type)
        {
            try
            {
                lock (m_BackupSetLock)
                {
                    XElement root = LoadBackupSetXml(userName);
                    if (FindBackupSet(root, name) == null)
                    {
                        root.Add(new XElement("BackupSet",
                            new XAttribute("name", name),
                            new XAttribute("type", type.ToString()),
                            new XAttribute("profile", profileName ?? string.Empty),
                            new XAttribute("file", GetBackupsetFilename(name, userName, false))));
                        SaveBackupSetXml(userName, root);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Write_Trace("Error in WriteBackupSetXML: " + ex.Message);
                return false;
            }
        }

        public bool WriteBackupSetXML(string name, string userName, BackupSetType type)
        {
            return WriteBackupSetXML(name, userName, ProfileUser, type);
        }

        /// <summary>
        /// Renames a set; its files keep their name.
        /// </summary>
        public bool UpdateBackupSetXML(string oldName, string newName, string userName)
        {
            lock (m_BackupSetLock)
            {
                XElement root = LoadBackupSetXml(userName);
                XElement set = FindBackupSet(root, oldName);
                if (set == null)
                {
                    return false;
                }
                set.SetAttributeValue("name", newName);
                SaveBackupSetXml(userName, root);
                return true;
            }
        }

        private static BackupSetType ParseSetType(XElement set)
        {
            BackupSetType type;
            // The type stands as its name was written: the names differ at times in case only
            // (Backup, BACKUP).
            return Enum.TryParse((string)set.Attribute("type"), false, out type) || Enum.TryParse((string)set.Attribute("type"), true, out type) ? type : BackupSetType.Default;
        }

        /// <summary>
        /// Type of a set, or null when the account has no such set.
        /// </summary>
        public BackupSetType? GetBackupsetType(string name, string userName)
        {
            XElement set = FindBackupSet(LoadBackupSetXml(userName), name);
            return set == null ? null : ParseSetType(set);
        }

        private List<string> GetBackupSetNames(string userName)
        {
            return LoadBackupSetXml(userName).Elements("BackupSet").Select(e => (string)e.Attribute("name")).ToList();
        }

        /// <summary>
        /// Adds to names the sets of type nType ((int)BackupSetType; -1 any type) that are not in it yet.
        /// </summary>
        public bool ReadXMLBackupset(string userName, ref List<string> names, int nType)
        {
            return ReadXMLBackupsetWithProfile(userName, ref names, nType, null);
        }

        /// <summary>
        /// As ReadXMLBackupset, only sets of the profile (all profiles when null).
        /// </summary>
        public bool ReadXMLBackupsetWithProfile(string userName, ref List<string> names, int nType, string profileName)
        {
            if (names == null)
            {
                names = new List<string>();
            }
            foreach (XElement set in LoadBackupSetXml(userName).Elements("BackupSet"))
            {
                if (nType != -1 && (int)ParseSetType(set) != nType)
                {
                    continue;
                }
                if (profileName != null && !string.Equals((string)set.Attribute("profile"), profileName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string name = (string)set.Attribute("name");
                if (!names.Contains(name))
                {
                    names.Add(name);
                }
            }
            return true;
        }

        /// <summary>
        /// Every set of the account with its file name, type and profile (items not read).
        /// </summary>
        public List<BackupSetInformation> GetBackupsetFilenameBasedOnType(string userName)
        {
            return LoadBackupSetXml(userName).Elements("BackupSet").Select(e => new BackupSetInformation
            {
                BackupSetName = (string)e.Attribute("name"),
                UserAccount = userName,
                ProfileName = (string)e.Attribute("profile"),
                BackupSetType = ParseSetType(e),
                BakupsetFileName = (string)e.Attribute("file")
            }).ToList();
        }

        /// <summary>
        /// Removes a set from the list and deletes its item and settings files.
        /// </summary>
        public bool RemoveBackupSet(string name, BackupSetType type, string userName, string profileName)
        {
            try
            {
                lock (m_BackupSetLock)
                {
                    XElement root = LoadBackupSetXml(userName);
                    XElement set = FindBackupSet(root, name);
                    if (set == null)
                    {
                        return false;
                    }
                    if (profileName != null && !string.IsNullOrEmpty((string)set.Attribute("profile"))
                        && !string.Equals((string)set.Attribute("profile"), profileName, StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }
                    string file = (string)set.Attribute("file");
                    set.Remove();
                    SaveBackupSetXml(userName, root);
                    DeleteFileEx(AccountFolder(userName) + file + ".txt");
                    DeleteFileEx(AccountFolder(userName) + file + "_bkpdata.txt");
                }
                return true;
            }
            catch (Exception ex)
            {
                Write_Trace("Error in RemoveBackupSet: " + ex.Message);
                return false;
            }
        }

        public bool RemoveBackupSet(string name, BackupSetType type, string userName)
        {
            return RemoveBackupSet(name, type, userName, null);
        }

        /// <summary>
        /// Removes a set and its schedule entries.
        /// </summary>
        public bool RemoveBackupJob(string name, BackupSetType type, string userName)
        {
            bool removed = RemoveBackupSet(name, type, userName, null);
            RemoveScheduleEntries(name, userName);
            return removed;
        }

        /// <summary>
        /// Replaces the items of a set (lines of content).
        /// </summary>
        public bool WriteBackupSetContent(string name, string userName, string content)
        {
            return WriteFile(AccountFolder(userName), GetBackupsetFilename(name, userName, false) + ".txt", content ?? string.Empty, Encoding.Unicode, false);
        }

        /// <summary>
        /// Replaces the items of a set; nMode 1 adds them to those already there.
        /// </summary>
        public bool WriteBackupSetContent(string name, string userName, IEnumerable<string> items, int nMode = 0)
        {
            List<string> all = new List<string>();
            if (nMode == 1)
            {
                ReadBackupSetContent(name, userName, ref all);
            }
            all.AddRange((items ?? new string[0]).Where(i => !all.Contains(i)));
            return WriteBackupSetContent(name, userName, string.Join("\r\n", all));
        }

        /// <summary>
        /// The items of a set, one per non-empty line; false when it has no item file.
        /// </summary>
        public bool ReadBackupSetContent(string name, string userName, ref List<string> items)
        {
            string text = null;
            if (!Read_File(AccountFolder(userName), GetBackupsetFilename(name, userName, false) + ".txt", Encoding.Unicode, ref text))
            {
                items = new List<string>();
                return false;
            }
            items = text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).Where(l => l.Trim().Length > 0).ToList();
            return true;
        }

        public bool GetBackupSetContent(string name, string userName, ref List<string> items)
        {
            return ReadBackupSetContent(name, userName, ref items);
        }

        /// <summary>
        /// Items of the item file at filePath (or of the set file when filePath is empty).
        /// </summary>
        public bool ReadBackupSetData(string userName, string name, ref List<string> items, string filePath, bool bTrim)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return ReadBackupSetContent(name, userName, ref items);
            }
            string text = null;
            if (!Read_File(string.Empty, filePath, Encoding.Unicode, ref text))
            {
                return false;
            }
            items = text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Select(l => bTrim ? l.Trim() : l).Where(l => l.Length > 0).ToList();
            return true;
        }

        /// <summary>
        /// Items of the set after adding added and taking out removed, as lines.
        /// </summary>
        public string UpdatedBackupSetContent(string name, string userName, string profileName, List<string> added, List<string> removed)
        {
            List<string> items = new List<string>();
            ReadBackupSetContent(name, userName, ref items);
            items = items.Except(removed ?? new List<string>(), StringComparer.OrdinalIgnoreCase).ToList();
            foreach (string item in added ?? new List<string>())
            {
                if (!items.Contains(item, StringComparer.OrdinalIgnoreCase))
                {
                    items.Add(item);
                }
            }
            return string.Join(Environment.NewLine, items);
        }

        /// <summary>
        /// Applies added and removed items to the set (listing it if needed).
        /// </summary>
        public bool UpdateBackupSet(string name, string userName, string profileName, List<string> added, List<string> removed)
        {
            string content = UpdatedBackupSetContent(name, userName, profileName, added, removed);
            if (GetBackupsetType(name, userName) == null)
            {
                WriteBackupSetXML(name, userName, profileName, BackupSetType.Default);
            }
            return WriteBackupSetContent(name, userName, content);
        }

        /// <summary>
        /// Splits items into those on mapped network drives (BackupSetType.MappedDrive) and the
        /// rest (type).
        /// </summary>
        public Dictionary<BackupSetType, List<string>> ParseDefaultAndMappedDriveBkpSets(List<string> items, BackupSetType type)
        {
            HashSet<char> mapped = new HashSet<char>(GetMapDriveDetails().Where(m => !string.IsNullOrEmpty(m.LocalPath)).Select(m => char.ToUpperInvariant(m.LocalPath[0])));
            Dictionary<BackupSetType, List<string>> result = new Dictionary<BackupSetType, List<string>>();
            result[type] = new List<string>();
            foreach (string item in items ?? new List<string>())
            {
                bool onMapped = item.StartsWith("\\\\") || (item.Length > 1 && item[1] == ':' && mapped.Contains(char.ToUpperInvariant(item[0])));
                BackupSetType key = onMapped ? BackupSetType.MappedDrive : type;
                if (!result.ContainsKey(key))
                {
                    result[key] = new List<string>();
                }
                result[key].Add(item);
            }
            return result;
        }

        /// <summary>
        /// Sets of profileName for the account userName with their items, added to dict under
        /// the profile.
        /// </summary>
        public bool ReadBackupSetFileContent(string profileName, string userName, ref Dictionary<string, List<BackupSetInformation>> dict)
        {
            if (dict == null)
            {
                dict = new Dictionary<string, List<BackupSetInformation>>();
            }
            List<BackupSetInformation> sets = GetBackupsetFilenameBasedOnType(userName)
                .Where(s => string.IsNullOrEmpty(s.ProfileName) || string.Equals(s.ProfileName, profileName, StringComparison.OrdinalIgnoreCase)).ToList();
            foreach (BackupSetInformation set in sets)
            {
                List<string> items = new List<string>();
                ReadBackupSetContent(set.BackupSetName, userName, ref items);
                set.BackupSetContent = items;
            }
            dict[profileName] = sets;
            return sets.Count > 0;
        }

        /// <summary>
        /// key=value settings of an advanced backup set (its "_bkpdata.txt"); its other lines (a SQL
        /// Server set's databases) under "Databases", as a string[].
        /// </summary>
        public Hashtable GetSQLBackupsetContent(string userName, string name)
        {
            Hashtable result = new Hashtable();
            string text = null;
            if (!Read_File(AccountFolder(userName), GetBackupsetFilename(name, userName, false) + "_bkpdata.txt", Encoding.Unicode, ref text))
            {
                return result;
            }
            List<string> items = new List<string>();
            foreach (string line in text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                int pos = line.IndexOf('=');
                if (pos > 0)
                {
                    result[line.Substring(0, pos).Trim()] = line.Substring(pos + 1).Trim();
                }
                else
                {
                    items.Add(line.Trim());
                }
            }
            result["Databases"] = items.ToArray();
            return result;
        }

        /// <summary>
        /// The virtual machines of a VMware set (vmN_ip, vmN_name, vmN_vmxpath, vmN_size ... in
        /// its settings).
        /// </summary>
        public List<VMListDetails> GetVMwareBackupsetContent(string userName, string name)
        {
            Hashtable settings = GetSQLBackupsetContent(userName, name);
            List<VMListDetails> result = new List<VMListDetails>();
            int count;
            int.TryParse(settings["vmcount"] as string, out count);
            Func<string, string> setting = key => settings[key] as string ?? string.Empty;
            VMServerDetails server = new VMServerDetails
            {
                Server = setting("Server"),
                Port = setting("Port"),
                Username = setting("Username"),
                Password = setting("Password").Trim('"'),
                BackupPath = setting("BackupPath"),
                LoginType = setting("LoginType"),
                VMVersion = setting("VMVersion")
            };
            for (int i = 1; i <= count; i++)
            {
                Func<string, string> get = key => settings["vm" + i + "_" + key] as string ?? string.Empty;
                result.Add(new VMListDetails
                {
                    VMServerDetails = server,
                    VMDataCentre = get("datacentre"),
                    VMIP = get("ip"),
                    VMName = get("name"),
                    VMXPath = get("vmxpath"),
                    VMSize = get("size")
                });
            }
            return result;
        }

        /// <summary>
        /// A virtual machine saved in a VMware backup set.
        /// </summary>
        public struct VMListDetails
        {
            /// <summary>The set's server, its login (password encrypted) and backup path.</summary>
            public VMServerDetails VMServerDetails { get; set; }
            public string VMDataCentre { get; set; }
            public string VMIP { get; set; }
            public string VMName { get; set; }
            public string VMXPath { get; set; }
            public string VMSize { get; set; }
        }

        /// <summary>
        /// The VMware set's server line ("Server=..." of its settings) for the current account.
        /// </summary>
        public bool Read_VMwareBkpSetInfo(ref string info)
        {
            string userName = string.Empty;
            ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref userName);
            foreach (BackupSetInformation set in GetBackupsetFilenameBasedOnType(userName).Where(s => s.BackupSetType == BackupSetType.VMware || s.BackupSetType == BackupSetType.VMWareBackupSet))
            {
                Hashtable settings = GetSQLBackupsetContent(userName, set.BackupSetName);
                if (settings["Server"] != null)
                {
                    info = set.BackupSetName + " (" + settings["Server"] + ")";
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Whether path is the folder of a large file that was backed up in slices: the folder
        /// holds "&lt;name&gt;_config.xml" beside the slices.
        /// </summary>
        public bool IsLargeFileFolderSelected(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            string folder = path.Replace('/', '\\').TrimEnd('\\');
            string name = folder.Substring(folder.LastIndexOf('\\') + 1);
            return name.Length > 0 && FileExists(folder + "\\" + name + "_config.xml");
        }

        /// <summary>
        /// Size and number of files below the account's folder on the local backup drive at
        /// relativePath ("/root/IDMachineBackup/").
        /// </summary>
        public void GetLocalBkpSetSizeAndCount(string userName, string relativePath, out long size, out long count)
        {
            size = 0;
            count = 0;
            try
            {
                string folder = NativePath(GetPortablePath(APPDATA_PATH, BackupSetType.LocalBackup) + userName + "\\" + relativePath.Replace('/', '\\').Trim('\\'));
                if (Directory.Exists(folder))
                {
                    FileInfo[] files = new DirectoryInfo(folder).GetFiles("*", SearchOption.AllDirectories);
                    count = files.Length;
                    size = files.Sum(f => f.Length);
                }
            }
            catch (Exception ex)
            {
                Write_Trace("Error in GetLocalBkpSetSizeAndCount: " + ex.Message);
            }
        }

        /// <summary>
        /// Deletes the sets' data of an account as cfg says: their entries, item and exclusion
        /// files, schedules, and the set list, schedule file and log folder themselves.
        /// </summary>
        public void DeleteDataForBackupSet(List<string> backupSets, string userName, DeleteDataConfig cfg)
        {
            foreach (string name in backupSets ?? new List<string>())
            {
                string file = GetBackupsetFilename(name, userName, false);
                if (cfg.deleteBackupsetEntry)
                {
                    RemoveBackupSet(name, BackupSetType.Default, userName, null);
                }
                DeleteFileEx(AccountFolder(userName) + file + ".txt");
                if (cfg.deleteExcludeJsonFile)
                {
                    DeleteFileEx(AccountFolder(userName) + "Excluded_" + name + ".json");
                }
                if (cfg.deleteScheduleEntry)
                {
                    RemoveScheduleEntries(name, userName);
                }
            }
            if (cfg.deleteBackupsetXmlFile)
            {
                DeleteFileEx(BackupSetXmlPath(userName));
            }
            if (cfg.deleteSchedulerXmlFile)
            {
                DeleteFileEx(APPDATA_PATH + IBCOMMON + "\\" + ScheduleFileName());
            }
            if (cfg.deleteLogFolder)
            {
                ForceDeleteDirectory(APPDATA_PATH + IBCOMMON + "\\" + ProfileUser + "\\Session");
            }
        }
    }
}
