using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using GarviNix.Utility;

namespace GarviNix.Wimlib
{
    /// <summary>
    /// A version of a local image backup: its image file and the last image index it holds.
    /// </summary>
    public class WimFileConfigInfo
    {
        public string WimFilePath { get; set; }
        public string LastIndex { get; set; }
        public string BackupTime { get; set; }
    }

    /// <summary>
    /// The local image (WIM) backups of one computer, in its folder on the local destination
    /// (&lt;drive&gt;\BriveDorLocal\Local\&lt;user&gt;\&lt;device&gt;\): one subfolder a backup set type, in it one
    /// image a version, named by the backup's time in UTC ticks ("&lt;ticks&gt;.wim"), and
    /// "&lt;ticks&gt;.idx" holding its last image index (1 when missing). A version needs the older
    /// images of its folder (references). "enckey.hash" in the computer's folder is the SHA-256
    /// of the encoded account key (IBCOMMON\&lt;user&gt;\idwtemp) the images were made with.
    /// </summary>
    public class WimlibConfigHelper
    {
        public const string LOCAL_FOLDER = "BriveDorLocal";
        public const string KEY_HASH_FILE = "enckey.hash";

        private readonly string rootFolder;
        private readonly string typeFolder;
        private readonly Util objUtil;

        public WimlibConfigHelper(string rootFolder, Util objUtil, object backupSetType)
        {
            this.rootFolder = rootFolder ?? string.Empty;
            this.objUtil = objUtil;
            typeFolder = Path.Combine(this.rootFolder, Convert.ToString(backupSetType ?? BackupSetType.FILE));
        }

        /// <summary>
        /// The backup times of the versions (UTC ticks), oldest first.
        /// </summary>
        public List<string> GetAllWimFilesBackupTime()
        {
            if (!Directory.Exists(typeFolder))
                return new List<string>();
            return Directory.GetFiles(typeFolder, "*.wim").Select(Path.GetFileNameWithoutExtension)
                .Where(name => long.TryParse(name, out long ticks)).OrderBy(long.Parse).ToList();
        }

        /// <summary>
        /// The version by its backup time, in ticks or as shown (Util.UniversalTicksToDateTimeString).
        /// </summary>
        public WimFileConfigInfo GetSelectedWimFileInfo(string version)
        {
            string ticks = FindVersion(version);
            if (ticks == null)
                return new WimFileConfigInfo { WimFilePath = string.Empty, LastIndex = "1", BackupTime = version };
            string index = string.Empty;
            string indexFile = Path.Combine(typeFolder, ticks + ".idx");
            if (File.Exists(indexFile))
                index = File.ReadAllText(indexFile).Trim();
            return new WimFileConfigInfo { WimFilePath = Path.Combine(typeFolder, ticks + ".wim"), LastIndex = string.IsNullOrEmpty(index) ? "1" : index, BackupTime = ticks };
        }

        /// <summary>
        /// The images the version refers to: the older versions, oldest first.
        /// </summary>
        public List<string> GetRefWims(string version)
        {
            string ticks = FindVersion(version);
            if (ticks == null)
                return new List<string>();
            return GetAllWimFilesBackupTime().TakeWhile(t => t != ticks).Select(t => Path.Combine(typeFolder, t + ".wim")).ToList();
        }

        /// <summary>
        /// The images were made with the key in encFile (or with none recorded).
        /// </summary>
        public bool VerifyHashForEncKey(string encFile)
        {
            string hashFile = Path.Combine(rootFolder, KEY_HASH_FILE);
            if (!File.Exists(hashFile))
                return true;
            string key = File.Exists(encFile) ? File.ReadAllText(encFile, Encoding.UTF8) : string.Empty;
            using (SHA256 sha = SHA256.Create())
            {
                string hash = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(key))).Replace("-", string.Empty);
                bool match = string.Equals(hash, File.ReadAllText(hashFile).Trim(), StringComparison.OrdinalIgnoreCase);
                if (!match && objUtil != null)
                    objUtil.Write_Trace("WimlibConfigHelper: the local images were made with another key.");
                return match;
            }
        }

        private string FindVersion(string version)
        {
            return GetAllWimFilesBackupTime().FirstOrDefault(t => t == version || Util.UniversalTicksToDateTimeString(t) == version);
        }

        /// <summary>
        /// The computer's folder on the local destination the profile names (LocalPortableDrive).
        /// </summary>
        public static string GetDeviceFolder(Util util, string userName, string device)
        {
            string drive = string.Empty, nameAndType = string.Empty;
            util.ReadUserProfile(util.APPDATA_PATH + util.IBCOMMON + "\\", util.IBWINIDRIVEINI, util.ELMERAIDRIVE, "LocalPortableDrive", ref drive);
            util.ReadUserProfile(util.APPDATA_PATH + util.IBCOMMON + "\\", util.IBWINIDRIVEINI, util.ELMERAIDRIVE, "LocalPortableNameAndType", ref nameAndType);
            DriveDetails details = DriveDetails.ParseDriveString(drive, nameAndType);
            string root = details == null ? drive : details.Path;
            if (Util.IsDriveLocation(root.Trim('\\')))
                root = root.Trim('\\').TrimEnd(':') + ":\\";
            return Path.Combine(root, LOCAL_FOLDER, "Local", userName ?? string.Empty, device ?? string.Empty) + "\\";
        }

        /// <summary>
        /// The account signed in on this profile (its UserName).
        /// </summary>
        public static string AccountUser(Util util)
        {
            string user = string.Empty;
            util.ReadUserProfile(util.APPDATA_PATH + util.IBCOMMON + "\\", util.IBWINIDRIVEINI, util.ELMERAIDRIVE, "UserName", ref user);
            return user;
        }

        /// <summary>
        /// The backup set types the computer (device id or server root) has images of.
        /// </summary>
        public static List<BackupSetType> GetBackedupTypes(string device)
        {
            List<BackupSetType> types = new List<BackupSetType>();
            try
            {
                Util util = new Util(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory);
                string folder = GetDeviceFolder(util, AccountUser(util), device);
                if (!Directory.Exists(folder))
                    return types;
                foreach (string sub in Directory.GetDirectories(folder))
                {
                    BackupSetType type;
                    if (Enum.TryParse(Path.GetFileName(sub), out type) && Directory.GetFiles(sub, "*.wim").Any())
                        types.Add(type);
                }
            }
            catch (Exception)
            {
            }
            return types;
        }
    }
}
