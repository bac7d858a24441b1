using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using GarviNix.AppResource;
using GarviNix.Utility.UNC;
using Newtonsoft.Json;

namespace GarviNix.Utility
{
    /// <summary>
    /// This machine and its devices: machine id and computer name, the backup drive, mapped
    /// network drives and their saved credentials, host names and proxy settings.
    /// </summary>
    public partial class Util
    {
        private static bool IsWindows
        {
            get { return Path.DirectorySeparatorChar == '\\'; }
        }

        private string CommonFolder
        {
            get { return APPDATA_PATH + IBCOMMON + "\\"; }
        }

        /// <summary>
        /// A stable id of this machine: the system's machine id, or one generated and kept in the
        /// common settings. bFormatted gives it upper case.
        /// </summary>
        public string GetUUID(bool bFormatted)
        {
            string id = string.Empty;
            try
            {
                if (IsWindows)
                {
                    object guid = ReadFromRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\Microsoft\\Cryptography", "MachineGuid");
                    id = guid == null ? string.Empty : guid.ToString();
                }
                else
                {
                    foreach (string file in new string[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                    {
                        if (File.Exists(file))
                        {
                            id = File.ReadAllText(file).Trim();
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
            if (string.IsNullOrEmpty(id))
            {
                ReadUserProfile(CommonFolder, IBWINIDRIVEINI, ELMERAIDRIVE, "MachineUUID", ref id);
                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString();
                    WriteUserProfile(CommonFolder, IBWINIDRIVEINI, ELMERAIDRIVE, "MachineUUID", id);
                }
            }
            return bFormatted ? id.ToUpperInvariant() : id;
        }

        public static string GetHostName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// Host name and machine id, the name this machine's image backups are kept under.
        /// </summary>
        public static string GetHostNameWithUUID()
        {
            return GetHostName() + "_" + new Util(GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory).GetUUID(true);
        }

        private const string MPC_FILE = "IBMPC.txt";

        /// <summary>
        /// Name this computer has in the account (kept in IBMPC.txt of the account folder, then
        /// the NickName registry value); the machine name when none was set.
        /// </summary>
        public string GetCompName(string userName)
        {
            string name = string.Empty;
            if (!string.IsNullOrEmpty(userName))
            {
                Read_File(CommonFolder + userName.Trim() + "\\", MPC_FILE, ref name);
                name = name.Trim();
                if (string.IsNullOrEmpty(name))
                {
                    object value = ReadFromRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH + "\\" + userName.Trim() + "\\", "NickName")
                        ?? ReadFromRegistry("HKEY_CURRENT_USER", "SOFTWARE\\" + IDREGPATH + "\\" + userName.Trim() + "\\", "NickName");
                    name = value == null ? string.Empty : value.ToString();
                }
            }
            return string.IsNullOrEmpty(name) ? Environment.MachineName : name;
        }

        /// <summary>
        /// Stores this computer's name for the account; bMachineOnly false also keeps it in the
        /// registry of the current user.
        /// </summary>
        public bool SetCompName(string userName, string compName, bool bMachineOnly)
        {
            bool ok = WriteFile(CommonFolder + userName.Trim() + "\\", MPC_FILE, compName, Encoding.UTF8, false);
            WriteIntoRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH + "\\" + userName.Trim() + "\\", "NickName", compName, "String");
            if (!bMachineOnly)
            {
                WriteIntoRegistry("HKEY_CURRENT_USER", "SOFTWARE\\" + IDREGPATH + "\\" + userName.Trim() + "\\", "NickName", compName, "String");
            }
            return ok;
        }

        public bool SetCompName(string userName, string compName)
        {
            return SetCompName(userName, compName, false);
        }

        /// <summary>
        /// Gives the account a computer name when it has none yet.
        /// </summary>
        public void UpdateCompName(string userName)
        {
            string name = string.Empty;
            Read_File(CommonFolder + userName.Trim() + "\\", MPC_FILE, ref name);
            if (string.IsNullOrEmpty(name.Trim()))
            {
                SetCompName(userName, GetCompName(userName), false);
            }
        }

        /// <summary>
        /// The computer name as shown to the user: without surrounding spaces and characters
        /// that cannot stand in a folder name.
        /// </summary>
        public string ProcessCompName(string compName)
        {
            if (string.IsNullOrEmpty(compName))
            {
                return string.Empty;
            }
            return new string(compName.Trim().Where(c => Path.GetInvalidFileNameChars().Contains(c) == false).ToArray());
        }

        /// <summary>
        /// Computer name stored in IBMPC.txt of the folder given.
        /// </summary>
        public string GetMPCName(string folder)
        {
            string name = string.Empty;
            Read_File(folder, MPC_FILE, ref name);
            name = name.Trim();
            return string.IsNullOrEmpty(name) ? Environment.MachineName : name;
        }

        /// <summary>
        /// Device id and server root of the account: its settings (DeviceId, ServerRoot), else
        /// the D_ID and SR_ROOT registry values.
        /// </summary>
        public DeviceInfo GetDeviceInfo(string userName)
        {
            DeviceInfo info = new DeviceInfo();
            string deviceId = string.Empty, serverRoot = string.Empty;
            ReadUserServerProfile(userName, "DeviceId", ref deviceId);
            ReadUserServerProfile(userName, "ServerRoot", ref serverRoot);
            if (string.IsNullOrEmpty(deviceId) || string.IsNullOrEmpty(serverRoot))
            {
                string subKey = "Software\\" + IDREGPATH + "\\" + userName + "\\";
                object dID = ReadFromRegistry("HKEY_CURRENT_USER", subKey, "D_ID") ?? ReadFromRegistry("HKEY_LOCAL_MACHINE", subKey, "D_ID");
                object sRoot = ReadFromRegistry("HKEY_CURRENT_USER", subKey, "SR_ROOT") ?? ReadFromRegistry("HKEY_LOCAL_MACHINE", subKey, "SR_ROOT");
                if (dID != null && sRoot != null)
                {
                    deviceId = dID.ToString();
                    serverRoot = sRoot.ToString();
                }
            }
            info.DeviceID = deviceId ?? string.Empty;
            info.ServerRoot = serverRoot ?? string.Empty;
            return info;
        }

        /// <summary>
        /// Device id of the account in the form the engine takes (see AppendDeviceId);
        /// bTruncated gives the bare id.
        /// </summary>
        public string GetDeviceId(string userName, bool bTruncated)
        {
            bool found;
            return GetDeviceId(userName, bTruncated, out found);
        }

        public string GetDeviceId(string userName, bool bTruncated, out bool found)
        {
            string id = GetDeviceInfo(userName).DeviceID;
            found = !string.IsNullOrEmpty(id);
            if (!found)
            {
                return string.Empty;
            }
            return bTruncated ? TruncateDeviceId(id) : AppendDeviceId(id);
        }

        private const string DEVICEID_PREFIX = "D01";

        /// <summary>
        /// Adds the device-id prefix the servers expect ("D01"), once.
        /// </summary>
        public string AppendDeviceId(string deviceId)
        {
            if (string.IsNullOrEmpty(deviceId) || deviceId.StartsWith(DEVICEID_PREFIX))
            {
                return deviceId ?? string.Empty;
            }
            return DEVICEID_PREFIX + deviceId;
        }

        /// <summary>
        /// Removes what AppendDeviceId added.
        /// </summary>
        public string TruncateDeviceId(string deviceId)
        {
            if (string.IsNullOrEmpty(deviceId))
            {
                return string.Empty;
            }
            return deviceId.StartsWith(DEVICEID_PREFIX) ? deviceId.Substring(DEVICEID_PREFIX.Length) : deviceId;
        }

        /// <summary>
        /// Writes dbpaths.xml into the account's folder on the local backup drive: the device id,
        /// server root and name of this computer, which the local restore lists.
        /// </summary>
        public Task<bool> CreateLocalDBDeviceInfo(string userName, bool bOverwrite, BackupSetType backupSetType)
        {
            return Task.Run(() => WriteLocalDBDeviceInfo(GetPortableDrive(APPDATA_PATH, false, backupSetType) + ELMERAIDRIVE + "Local\\" + userName + "\\", userName, bOverwrite));
        }

        public Task<bool> CreateLocalDBDeviceInfo(string userName, bool bOverwrite)
        {
            return CreateLocalDBDeviceInfo(userName, bOverwrite, BackupSetType.Default);
        }

        public Task<bool> CreateLocalDBDeviceInfo(string userName)
        {
            return CreateLocalDBDeviceInfo(userName, false);
        }

        /// <summary>
        /// Same file for a backup on a network share (destination "\\server\share\").
        /// </summary>
        public bool CreateLocalDBDeviceInfoForNetworkUNC(string userName, string destination)
        {
            return WriteLocalDBDeviceInfo(destination.TrimEnd('\\') + "\\" + ELMERAIDRIVE + "Local\\" + userName + "\\", userName, false);
        }

        private bool WriteLocalDBDeviceInfo(string folder, string userName, bool bOverwrite)
        {
            try
            {
                string file = NativePath(folder + "dbpaths.xml");
                DeviceInfo info = GetDeviceInfo(userName);
                System.Xml.Linq.XElement root = File.Exists(file) && !bOverwrite ? System.Xml.Linq.XElement.Load(file) : new System.Xml.Linq.XElement("devices");
                System.Xml.Linq.XElement item = root.Elements("item").FirstOrDefault(e => (string)e.Attribute("device_id") == info.DeviceID);
                if (item == null)
                {
                    item = new System.Xml.Linq.XElement("item");
                    root.Add(item);
                }
                item.SetAttributeValue("device_id", info.DeviceID);
                item.SetAttributeValue("server_root", info.ServerRoot);
                item.SetAttributeValue("nick_name", GetCompName(userName));
                item.SetAttributeValue("uid", GetUUID(true));
                EnsureFolder(file);
                root.Save(file);
                return true;
            }
            catch (Exception ex)
            {
                Write_Trace("Error in CreateLocalDBDeviceInfo: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sets the computer name of this device (by server root) in dbpaths.xml of the folder.
        /// </summary>
        public bool UpdateMPCNameInLocalDBXML(string serverRoot, string folder, string userName, string compName)
        {
            try
            {
                string file = NativePath(folder.TrimEnd('\\') + "\\dbpaths.xml");
                if (!File.Exists(file))
                {
                    return false;
                }
                System.Xml.Linq.XElement root = System.Xml.Linq.XElement.Load(file);
                foreach (System.Xml.Linq.XElement item in root.Elements("item").Where(e => (string)e.Attribute("server_root") == serverRoot))
                {
                    item.SetAttributeValue("nick_name", compName);
                }
                root.Save(file);
                return true;
            }
            catch (Exception ex)
            {
                Write_Trace("Error in UpdateMPCNameInLocalDBXML: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Root of the local backup drive with a trailing separator: a drive letter ("E:\"), a
        /// share ("\\srv\share\") or, off Windows, a folder ("/media/usb\"). Local backup sets
        /// (bLocal or a local set type) use LocalPortableDrive when it is set.
        /// </summary>
        public string GetPortableDrive(string appPath, bool bLocal, BackupSetType backupSetType)
        {
            string drive = string.Empty;
            string nameAndType = string.Empty;
            string folder = (string.IsNullOrEmpty(appPath) ? APPDATA_PATH : appPath) + IBCOMMON + "\\";
            bool local = bLocal || backupSetType == BackupSetType.LocalBackup || backupSetType == BackupSetType.Local;
            if (local)
            {
                ReadUserProfile(folder, IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", ref drive);
                ReadUserProfile(folder, IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableNameAndType", ref nameAndType);
            }
            if (string.IsNullOrEmpty(drive))
            {
                ReadUserProfile(folder, IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref drive);
                ReadUserProfile(folder, IBWINIDRIVEINI, ELMERAIDRIVE, "PortableNameAndType", ref nameAndType);
            }
            if (string.IsNullOrEmpty(drive))
            {
                return string.Empty;
            }
            DriveDetails details = DriveDetails.ParseDriveString(drive, nameAndType);
            if (details != null)
            {
                PortableDriveType = details.DriveConnectionType;
            }
            if (drive.StartsWith("\\") || drive.StartsWith("/") || drive.Length > 2)
            {
                return drive.TrimEnd('\\', '/') + "\\";
            }
            return drive.TrimEnd('\\', ':') + ":\\";
        }

        public string GetPortableDrive(string appPath, bool bLocal)
        {
            return GetPortableDrive(appPath, bLocal, BackupSetType.Default);
        }

        /// <summary>
        /// The product's folder on the local backup drive ("E:\&lt;product&gt;Local\").
        /// </summary>
        public string GetPortablePath(string appPath, BackupSetType backupSetType)
        {
            string drive = GetPortableDrive(appPath, false, backupSetType);
            return string.IsNullOrEmpty(drive) ? string.Empty : drive + ELMERAIDRIVE + "Local\\";
        }

        public string GetPortablePath(string appPath)
        {
            return GetPortablePath(appPath, BackupSetType.Default);
        }

        private static DriveInfo DriveOf(string path)
        {
            string local = NativePath(path);
            if (IsWindows)
            {
                return new DriveInfo(local.Length == 1 ? local : Path.GetPathRoot(local));
            }
            // The drive holding a folder is the mount point with the longest matching prefix.
            string full = Path.GetFullPath(local);
            return DriveInfo.GetDrives().Where(d => full.StartsWith(d.Name, StringComparison.Ordinal)).OrderByDescending(d => d.Name.Length).FirstOrDefault();
        }

        /// <summary>
        /// File system of the drive holding path ("NTFS", "FAT32", "ext4" ...); sets
        /// PortableDriveType to Network for a network drive. "" when unknown.
        /// </summary>
        public string GetDriveFormat(string path)
        {
            try
            {
                if (!string.IsNullOrEmpty(path) && (path.StartsWith("\\\\") || path.StartsWith("//")))
                {
                    PortableDriveType = DriveConnectionType.Network;
                    return string.Empty;
                }
                // Off Windows a drive letter stands for the folder or image its setting names.
                string standIn = IsWindows ? null : WindowsVolumes.Volumes.GetDriveFormat(path);
                if (standIn != null)
                {
                    return standIn;
                }
                DriveInfo drive = DriveOf(path);
                if (drive == null)
                {
                    return string.Empty;
                }
                PortableDriveType = drive.DriveType == DriveType.Network ? DriveConnectionType.Network : DriveConnectionType.Default;
                if (IsWifiMapDrive(path))
                {
                    PortableDriveType = DriveConnectionType.WifiMap;
                }
                return drive.DriveFormat;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Whether path is on the local backup drive that was mapped from a Wi-Fi storage device
        /// (PortableType "WifiMap" with the drive in LocalPortableDrive). Off Windows the drive is a
        /// folder, and callers give the first characters of a path on it.
        /// </summary>
        private bool IsWifiMapDrive(string path)
        {
            string type = string.Empty, drive = string.Empty;
            ReadUserProfile(CommonFolder, IBWINIDRIVEINI, ELMERAIDRIVE, "PortableType", ref type);
            ReadUserProfile(CommonFolder, IBWINIDRIVEINI, ELMERAIDRIVE, "LocalPortableDrive", ref drive);
            string root = path.TrimEnd('\\', '/', ':');
            return type.Trim() == DriveConnectionType.WifiMap.ToString() && root.Length > 0 &&
                drive.TrimEnd('\\', '/', ':').StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsRemovableDrive(string path)
        {
            try
            {
                DriveInfo drive = DriveOf(path);
                return drive != null && drive.DriveType == DriveType.Removable;
            }
            catch
            {
                return false;
            }
        }

        public static bool IsDriveReady(string path)
        {
            try
            {
                if (!IsWindows)
                {
                    return Directory.Exists(NativePath(path)) || (DriveOf(path) != null && DriveOf(path).IsReady);
                }
                DriveInfo drive = DriveOf(path);
                return drive != null && drive.IsReady;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Free bytes where path lies; 0 when it cannot be read.
        /// </summary>
        public static ulong GetDriveFreeSpace(string path)
        {
            long free = FreeSpaceOf(path);
            return free < 0 ? 0 : (ulong)free;
        }

        /// <summary>
        /// Free bytes where path lies; -1 when it cannot be read.
        /// </summary>
        private static long FreeSpaceOf(string path)
        {
            ulong free = 0, total = 0, totalFree = 0;
            return GetDiskFreeSpaceEx(path, ref free, ref total, ref totalFree) ? (long)free : -1;
        }

        /// <summary>
        /// Free space for this user, total size and total free space of the drive holding path.
        /// </summary>
        public static bool GetDiskFreeSpaceEx(string path, ref ulong freeBytesAvailable, ref ulong totalNumberOfBytes, ref ulong totalNumberOfFreeBytes)
        {
            try
            {
                DriveInfo drive = DriveOf(path);
                if (drive == null || !drive.IsReady)
                {
                    return false;
                }
                freeBytesAvailable = (ulong)drive.AvailableFreeSpace;
                totalNumberOfBytes = (ulong)drive.TotalSize;
                totalNumberOfFreeBytes = (ulong)drive.TotalFreeSpace;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Free space at the disk-image cache path; -1 when the drive is not ready.
        /// </summary>
        public long GetExpressFreeSpace(string path, string userName, List<string> sourceDrives)
        {
            return FreeSpaceOf(path);
        }

        /// <summary>
        /// Whether the destination's drive has room for a restore (at least 100 MB free).
        /// </summary>
        public bool CheckDiskSpace(string userName, string destination)
        {
            long free = FreeSpaceOf(destination);
            return free < 0 || free > 100L * 1024 * 1024;
        }

        /// <summary>
        /// Drive letters D to Z that no drive uses (Windows only; empty elsewhere).
        /// </summary>
        public static List<char> GetFreeDriveLetters()
        {
            List<char> free = new List<char>();
            if (!IsWindows)
            {
                return free;
            }
            HashSet<char> used = new HashSet<char>(DriveInfo.GetDrives().Select(d => char.ToUpperInvariant(d.Name[0])));
            for (char c = 'D'; c <= 'Z'; c++)
            {
                if (!used.Contains(c))
                {
                    free.Add(c);
                }
            }
            return free;
        }

        /// <summary>
        /// The OneDrive folder of this user ("" without OneDrive).
        /// </summary>
        public static string GetOneDrivePath()
        {
            string path = Environment.GetEnvironmentVariable("OneDrive");
            if (string.IsNullOrEmpty(path))
            {
                object value = ReadFromRegistry("HKEY_CURRENT_USER", "Software\\Microsoft\\OneDrive", "UserFolder");
                path = value == null ? string.Empty : value.ToString();
            }
            return !string.IsNullOrEmpty(path) && Directory.Exists(NativePath(path)) ? path : string.Empty;
        }

        /// <summary>
        /// The OneDrive "Personal Vault" folder, which cannot be read while locked.
        /// </summary>
        public string GetOneDriveVaultPath()
        {
            string oneDrive = GetOneDrivePath();
            return string.IsNullOrEmpty(oneDrive) ? string.Empty : oneDrive.TrimEnd('\\') + "\\Personal Vault";
        }

        /// <summary>
        /// Drops OneDrive folders that older versions wrote into the partial-folder exclusions.
        /// </summary>
        public void RemoveOneDriveFoldersFromExclude()
        {
            try
            {
                string oneDrive = GetOneDrivePath();
                if (string.IsNullOrEmpty(oneDrive))
                {
                    return;
                }
                string fileName = ResourceDictionary.Resources.GetResource("ExclPartFldPath");
                string content = string.Empty;
                if (string.IsNullOrEmpty(fileName) || !Read_File(CommonFolder, fileName, Encoding.Unicode, ref content))
                {
                    return;
                }
                string[] kept = content.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries)
                    .Where(l => !l.StartsWith(oneDrive, StringComparison.OrdinalIgnoreCase)).ToArray();
                WriteFile(CommonFolder, fileName, string.Join("\r\n", kept), Encoding.Unicode, false);
            }
            catch (Exception ex)
            {
                Write_Trace("Error in RemoveOneDriveFoldersFromExclude: " + ex.Message);
            }
        }

        private const string MAPDRIVE_FILE = "IDMappedDrives.txt";

        /// <summary>
        /// Saved mapped drives (IDMappedDrives.txt, a JSON list, in folder).
        /// </summary>
        public static List<MapDriveJsonEntry> ReadMapDriveEntries(Util util, string folder)
        {
            try
            {
                string file = NativePath(folder.TrimEnd('\\') + "\\" + MAPDRIVE_FILE);
                if (!File.Exists(file))
                {
                    return new List<MapDriveJsonEntry>();
                }
                return JsonConvert.DeserializeObject<List<MapDriveJsonEntry>>(File.ReadAllText(file)) ?? new List<MapDriveJsonEntry>();
            }
            catch (Exception ex)
            {
                if (util != null)
                {
                    util.Write_Trace("Error in ReadMapDriveEntries: " + ex.Message);
                }
                return new List<MapDriveJsonEntry>();
            }
        }

        public static bool WriteMapDriveEntries(Util util, string folder, List<MapDriveJsonEntry> entries)
        {
            try
            {
                string file = NativePath(folder.TrimEnd('\\') + "\\" + MAPDRIVE_FILE);
                EnsureFolder(file);
                File.WriteAllText(file, JsonConvert.SerializeObject(entries ?? new List<MapDriveJsonEntry>(), Formatting.Indented));
                return true;
            }
            catch (Exception ex)
            {
                if (util != null)
                {
                    util.Write_Trace("Error in WriteMapDriveEntries: " + ex.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Updates the entries matching (only the first unless bUpdateAll) or adds the one create
        /// builds when none matches. Returns the list.
        /// </summary>
        public static List<MapDriveJsonEntry> UpsertMapDriveEntry(List<MapDriveJsonEntry> entries, Func<MapDriveJsonEntry, bool> match, Action<MapDriveJsonEntry> update, Func<MapDriveJsonEntry> create, bool bUpdateAll)
        {
            List<MapDriveJsonEntry> list = entries ?? new List<MapDriveJsonEntry>();
            bool found = false;
            foreach (MapDriveJsonEntry entry in list)
            {
                if (match(entry))
                {
                    update(entry);
                    found = true;
                    if (!bUpdateAll)
                    {
                        break;
                    }
                }
            }
            if (!found)
            {
                list.Add(create());
            }
            return list;
        }

        private static string PlainPassword(string stored)
        {
            string plain = DecryptPwd(stored);
            return string.IsNullOrEmpty(plain) ? stored ?? string.Empty : plain;
        }

        /// <summary>
        /// The saved mapped drives with their passwords decrypted.
        /// </summary>
        public List<MapDetails> GetMapDriveDetails()
        {
            return ReadMapDriveEntries(this, APPDATA_PATH + IBCOMMON).Select(e => new MapDetails(e.Drive, e.Unc, e.UserName, PlainPassword(e.Password), e.Authunticate == "1" ? 1 : 0)
            {
                isopen = e.IsOpen == "1"
            }).ToList();
        }

        /// <summary>
        /// Saves (or replaces, by drive) a mapped drive, the password encrypted.
        /// </summary>
        public bool SaveMapDriveDetails(MapDetails details)
        {
            List<MapDriveJsonEntry> entries = ReadMapDriveEntries(this, APPDATA_PATH + IBCOMMON);
            UpsertMapDriveEntry(entries,
                e => string.Equals(e.Drive, details.LocalPath, StringComparison.OrdinalIgnoreCase),
                e =>
                {
                    e.Unc = details.RemotePath;
                    e.UserName = details.UserName;
                    e.Password = EncryptPwd(details.Password);
                    e.Authunticate = details.Autenticate.ToString();
                },
                () => new MapDriveJsonEntry
                {
                    Drive = details.LocalPath,
                    Unc = details.RemotePath,
                    UserName = details.UserName,
                    Password = EncryptPwd(details.Password),
                    Authunticate = details.Autenticate.ToString(),
                    Machine = GetCurrentProfilename()
                }, false);
            return WriteMapDriveEntries(this, APPDATA_PATH + IBCOMMON, entries);
        }

        /// <summary>
        /// Saves the Wi-Fi storage device (SSID in LocalPath) and its credentials.
        /// </summary>
        public bool SaveWifiDetails(MapDetails details)
        {
            bool ok = WriteUserProfile(CommonFolder, IBWINIDRIVEINI, "WifiDevice", "SSID", details.LocalPath);
            ok &= WriteUserProfile(CommonFolder, IBWINIDRIVEINI, "WifiDevice", "RemotePath", details.RemotePath);
            ok &= WriteUserProfile(CommonFolder, IBWINIDRIVEINI, "WifiDevice", "UserName", details.UserName);
            ok &= WriteUserProfile(CommonFolder, IBWINIDRIVEINI, "WifiDevice", "Password", EncryptPwd(details.Password));
            return ok;
        }

        /// <summary>
        /// The saved Wi-Fi storage device, or null when none was saved.
        /// </summary>
        public MapDetails GetWifiDetails()
        {
            string ssid = string.Empty, remote = string.Empty, user = string.Empty, password = string.Empty;
            if (!ReadUserProfile(CommonFolder, IBWINIDRIVEINI, "WifiDevice", "SSID", ref ssid))
            {
                return null;
            }
            ReadUserProfile(CommonFolder, IBWINIDRIVEINI, "WifiDevice", "RemotePath", ref remote);
            ReadUserProfile(CommonFolder, IBWINIDRIVEINI, "WifiDevice", "UserName", ref user);
            ReadUserProfile(CommonFolder, IBWINIDRIVEINI, "WifiDevice", "Password", ref password);
            return new MapDetails(ssid, remote, user, PlainPassword(password), 1);
        }

        /// <summary>
        /// Saved credentials of a mapped drive, found by drive letter or by UNC path (bPrefix
        /// also accepts a saved path that starts with it). Null when none is saved.
        /// </summary>
        public MapDriveUNCInfo ReadMapInformation(string driveLetter, string uncPath, bool bPrefix, bool bDecrypt)
        {
            foreach (MapDriveJsonEntry entry in ReadMapDriveEntries(this, APPDATA_PATH + IBCOMMON))
            {
                bool byDrive = !string.IsNullOrEmpty(driveLetter) && !string.IsNullOrEmpty(entry.Drive)
                    && char.ToUpperInvariant(entry.Drive[0]) == char.ToUpperInvariant(driveLetter[0]);
                string saved = (entry.Unc ?? string.Empty).Trim('\\');
                string wanted = (uncPath ?? string.Empty).Trim('\\');
                bool byPath = wanted.Length > 0 && (string.Equals(saved, wanted, StringComparison.OrdinalIgnoreCase)
                    || (bPrefix && saved.StartsWith(wanted, StringComparison.OrdinalIgnoreCase))
                    || saved.Split('\\')[0].Equals(wanted, StringComparison.OrdinalIgnoreCase));
                if (byDrive || byPath)
                {
                    return new MapDriveUNCInfo
                    {
                        DriveLetter = entry.Drive,
                        UNCPath = entry.Unc,
                        UserName = entry.UserName,
                        Password = bDecrypt ? PlainPassword(entry.Password) : entry.Password
                    };
                }
            }
            return null;
        }

        public MapDriveUNCInfo ReadMapInformation(string driveLetter, string uncPath)
        {
            return ReadMapInformation(driveLetter, uncPath, false, true);
        }

        /// <summary>
        /// UNC path behind a path on a mapped drive ("Z:\x" gives "\\srv\share\x"): asked from
        /// the system, else from the saved mapped drives. Any other path is its own.
        /// </summary>
        public string GetUNCPath(string path)
        {
            string unc = string.Empty;
            if (IsWindows)
            {
                unc = new UncUtil(APPDATA_PATH, EXEPATH).GetUNCPath(path);
            }
            if (string.IsNullOrEmpty(unc) && !string.IsNullOrEmpty(path) && path.Length >= 2 && path[1] == ':')
            {
                MapDriveUNCInfo info = ReadMapInformation(path.Substring(0, 1), string.Empty, false, false);
                if (info != null && !string.IsNullOrEmpty(info.UNCPath))
                {
                    unc = info.UNCPath.TrimEnd('\\') + "\\" + path.Substring(2).TrimStart('\\');
                }
            }
            return string.IsNullOrEmpty(unc) ? path : unc;
        }

        /// <summary>
        /// Server and share of the UNC path behind path (bIPAddress gives the server's address).
        /// </summary>
        public bool GetUNCPath(string path, ref string server, ref string share, bool bIPAddress)
        {
            string unc = path != null && path.StartsWith("\\\\") ? path : GetUNCPath(path);
            if (unc == null || !unc.StartsWith("\\\\"))
            {
                return false;
            }
            string[] parts = (unc ?? string.Empty).TrimStart('\\').Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
            {
                return false;
            }
            server = bIPAddress ? DoGetHostIPFromName(parts[0]) : parts[0];
            share = parts[1];
            return true;
        }

        /// <summary>
        /// The UNC root behind a drive letter ("Z" or "Z:"), or "".
        /// </summary>
        public string LetterToUNCPath(string driveLetter)
        {
            if (string.IsNullOrEmpty(driveLetter))
            {
                return string.Empty;
            }
            string unc = GetUNCPath(driveLetter.Substring(0, 1) + ":\\");
            return unc.StartsWith("\\\\") ? unc.TrimEnd('\\') : string.Empty;
        }

        /// <summary>
        /// The drive ("Z:") a UNC path is mapped to, or "".
        /// </summary>
        public string UNCPathToMappedDrive(string uncPath)
        {
            MapDriveUNCInfo info = ReadMapInformation(string.Empty, uncPath, true, false);
            return info == null || string.IsNullOrEmpty(info.DriveLetter) ? string.Empty : info.DriveLetter.Substring(0, 1) + ":";
        }

        public string GetHostNameFromUNCPath(string uncPath)
        {
            string[] parts = (uncPath ?? string.Empty).Replace('/', '\\').TrimStart('\\').Split('\\');
            return parts.Length > 0 ? parts[0] : string.Empty;
        }

        public string GetHostNameFromIP(string ipAddress)
        {
            try
            {
                return Dns.GetHostEntry(ipAddress).HostName.Split('.')[0];
            }
            catch
            {
                return ipAddress;
            }
        }

        public string DoGetHostIPFromName(string hostName)
        {
            try
            {
                IPAddress address = Dns.GetHostAddresses(hostName).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                return address == null ? hostName : address.ToString();
            }
            catch
            {
                return hostName;
            }
        }

        /// <summary>
        /// Whether the server answers a ping within two seconds.
        /// </summary>
        public bool PingDrive(string server)
        {
            try
            {
                using (Ping ping = new Ping())
                {
                    return ping.Send(GetHostNameFromUNCPath(server), 2000).Status == IPStatus.Success;
                }
            }
            catch
            {
                return false;
            }
        }

        private static int RunNetUse(string arguments, out string output)
        {
            ProcessStartInfo info = new ProcessStartInfo("net", arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(info))
            {
                output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Connects a network share with credentials ("net use" on Windows; elsewhere mpr.dll's
        /// WNetAddConnection2). newUnc and newPathUNC get the share path;
        /// errors gets the failure text.
        /// </summary>
        public bool CheckNetUseCommand(string uncPath, string userName, string password, ref List<string> errors, ref string newUnc, string driveLetter, bool bPersistent)
        {
            if (errors == null)
            {
                errors = new List<string>();
            }
            try
            {
                bool ok;
                if (IsWindows)
                {
                    string output;
                    string args = "use " + (string.IsNullOrEmpty(driveLetter) ? string.Empty : driveLetter.TrimEnd('\\') + " ") + "\"" + uncPath.TrimEnd('\\') + "\""
                        + (string.IsNullOrEmpty(userName) ? string.Empty : " /user:\"" + userName + "\" \"" + password + "\"")
                        + (bPersistent ? " /persistent:yes" : " /persistent:no");
                    ok = RunNetUse(args, out output) == 0 || output.Contains("1219");
                    if (!ok)
                    {
                        errors.Add(output.Trim());
                    }
                }
                else
                {
                    int code = GarviNix.Network.ConnectionManager.ConnectToUncPath(uncPath.TrimEnd('\\'), userName, password,
                        bPersistent ? GarviNix.Network.ConnectionMode.Persistent : GarviNix.Network.ConnectionMode.Temporary).ErrorCode;
                    ok = code == 0 || code == 1219;
                    if (!ok)
                    {
                        errors.Add("The network path " + uncPath + " could not be connected: system error " + code + ", " + new System.ComponentModel.Win32Exception(code).Message);
                    }
                }
                if (ok)
                {
                    newUnc = uncPath.TrimEnd('\\');
                    newPathUNC = newUnc;
                }
                return ok;
            }
            catch (Exception ex)
            {
                errors.Add(ex.Message);
                return false;
            }
        }

        public bool CheckNetUseCommand(string uncPath, string userName, string password, ref List<string> errors, ref string newUnc, string driveLetter)
        {
            return CheckNetUseCommand(uncPath, userName, password, ref errors, ref newUnc, driveLetter, false);
        }

        /// <summary>
        /// Checks that a mapped drive's share (server and share name) is reachable; uncIp gets
        /// "\\address\share".
        /// </summary>
        public bool CheckNetUseCommand(string driveLetter, string server, string share, ref List<string> errors, ref string uncIp)
        {
            MapDriveUNCInfo info = ReadMapInformation(driveLetter, string.Empty, false, true);
            string unc = "\\\\" + server + "\\" + share;
            string user = info == null ? string.Empty : info.UserName;
            string password = info == null ? string.Empty : info.Password;
            string ignored = string.Empty;
            bool ok = CheckNetUseCommand(unc, user, password, ref errors, ref ignored, string.Empty, false);
            uncIp = "\\\\" + DoGetHostIPFromName(server) + "\\" + share;
            return ok;
        }

        /// <summary>
        /// Drops a network connection ("net use /delete"); errorMessage gets the failure text.
        /// </summary>
        public bool CheckNetUse_Delete(string uncPath, ref string errorMessage, string driveLetter)
        {
            if (!IsWindows)
            {
                return true;
            }
            try
            {
                string output;
                string target = string.IsNullOrEmpty(driveLetter) ? "\"" + uncPath.TrimEnd('\\') + "\"" : driveLetter;
                if (RunNetUse("use " + target + " /delete /y", out output) != 0)
                {
                    errorMessage = output.Trim();
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Whether a proxy is set in the [Proxy] settings (ProxyType other than "No Proxy").
        /// </summary>
        public bool GetProxyStatus()
        {
            string proxyType = string.Empty;
            ReadUserProfile(CommonFolder, IBWINIDRIVEINI, "Proxy", "ProxyType", ref proxyType);
            return !string.IsNullOrEmpty(proxyType) && !proxyType.Replace(" ", string.Empty).Equals("NoProxy", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The proxy saved in the preferences (the Proxy section's server, port and user, and the
        /// password file), as the engine gets it (--proxy=); the system's when no server is saved.
        /// </summary>
        public IWebProxy GetProxy()
        {
            string server = string.Empty, port = string.Empty, user = string.Empty, password = string.Empty;
            ReadUserProfile(CommonFolder, IBWINIDRIVEINI, "Proxy", "ProxyName", ref server);
            ReadUserProfile(CommonFolder, IBWINIDRIVEINI, "Proxy", "ProxyPort", ref port);
            ReadUserProfile(CommonFolder, IBWINIDRIVEINI, "Proxy", "ProxyUser", ref user);
            if (string.IsNullOrEmpty(server))
                return WebRequest.GetSystemWebProxy();
            WebProxy proxy = new WebProxy(server + (string.IsNullOrEmpty(port) ? string.Empty : ":" + port));
            if (!string.IsNullOrEmpty(user))
            {
                Read_File(CommonFolder, "ibpwtemptxt", ref password);
                proxy.Credentials = new NetworkCredential(user, DecryptPwd(password));
            }
            return proxy;
        }

        /// <summary>
        /// Connects to the product's server over TLS and reports whether that worked and which
        /// protocol version was agreed.
        /// </summary>
        public void UpdateTLSStatus(ref string connectedStatus, ref string protocolVersion)
        {
            try
            {
                string server = ResourceDictionary.Resources.GetResource("ServerName");
                using (TcpClient client = new TcpClient())
                {
                    if (!client.ConnectAsync(server, 443).Wait(5000))
                    {
                        connectedStatus = "Not connected";
                        return;
                    }
                    using (SslStream ssl = new SslStream(client.GetStream(), false, (s, c, ch, e) => true))
                    {
                        ssl.AuthenticateAsClient(server);
                        connectedStatus = "Connected";
                        protocolVersion = ssl.SslProtocol.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                connectedStatus = "Not connected: " + ex.Message;
            }
        }

        /// <summary>
        /// Opens and closes a listening socket once, so the system's firewall asks about this
        /// program at start rather than in the middle of an operation.
        /// </summary>
        public void DummyFirewallCall()
        {
            try
            {
                TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                listener.Stop();
            }
            catch (Exception ex)
            {
                Write_Trace("DummyFirewallCall: " + ex.Message);
            }
        }

        /// <summary>
        /// Copies a file to the Wi-Fi storage device (destination folder, mounted or a share).
        /// </summary>
        public bool CopyToWiFiDevice(string sourceFile, string fileName, string destination)
        {
            try
            {
                string target = NativePath(destination.TrimEnd('\\') + "\\" + fileName);
                EnsureFolder(target);
                File.Copy(NativePath(sourceFile), target, true);
                return true;
            }
            catch (Exception ex)
            {
                Write_Trace("Error in CopyToWiFiDevice: " + ex.Message);
                return false;
            }
        }
    }
}
