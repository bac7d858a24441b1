using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using GarviNix.Utility;
using IDUserControlLib.ViewModels.BaseViewModels;

namespace IDUserControlLib
{
    /// <summary>
    /// Saves a network path the user connected with its credentials: in the mapped drives (by
    /// path), in the list of network paths (IBCOMMON\UncPath.txt, separated by ';') and with its
    /// encrypted password in IBCOMMON\UNCIMDet.txt, the two files the settings' network list reads.
    /// </summary>
    public class NetworkWindowViewModel : BaseViewModel
    {
        public const string UNC_PATHS_FILE = "UncPath.txt";
        public const string UNC_DETAILS_FILE = "UNCIMDet.txt";

        /// <param name="driveLetter">the drive letter the path is mapped to; empty (or "Network") for a path alone</param>
        /// <param name="isMappedDrive">the path is a mapped drive (its line names the drive letter)</param>
        public bool SaveMapDetails(string uncPath, string userName, string password, string driveLetter, bool isMappedDrive)
        {
            try
            {
                string path = (uncPath ?? string.Empty).Trim().TrimEnd('\\');
                string folder = ObjUtil.APPDATA_PATH + IBCOMMON;
                string drive = isMappedDrive ? driveLetter : string.Empty;
                List<MapDriveJsonEntry> entries = Util.ReadMapDriveEntries(ObjUtil, folder);
                Util.UpsertMapDriveEntry(entries,
                    e => (e.Drive ?? string.Empty) == drive && string.Equals((e.Unc ?? string.Empty).TrimEnd('\\'), path, StringComparison.OrdinalIgnoreCase),
                    e =>
                    {
                        e.UserName = userName;
                        e.Password = Util.EncryptPwd(password);
                    },
                    () => new MapDriveJsonEntry
                    {
                        Drive = drive,
                        Unc = path,
                        Authunticate = "1",
                        Machine = string.Empty,
                        UserName = userName,
                        Password = Util.EncryptPwd(password)
                    }, false);
                Util.WriteMapDriveEntries(ObjUtil, folder, entries);

                string paths = string.Empty;
                ObjUtil.Read_File(folder + "\\", UNC_PATHS_FILE, ref paths);
                List<string> list = (paths ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                if (!list.Any(p => string.Equals(p.TrimEnd('\\'), path, StringComparison.OrdinalIgnoreCase)))
                    list.Add(path);
                ObjUtil.WriteFile(folder + "\\", UNC_PATHS_FILE, string.Join(";", list), Encoding.Unicode, false);

                string details = string.Empty;
                ObjUtil.Read_File(folder + "\\", UNC_DETAILS_FILE, ref details);
                List<string> lines = (details ?? string.Empty).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Where(l => !string.Equals(Util.GetAttributeValue("unc=\"", l).TrimEnd('\\'), SecurityElement.Escape(path), StringComparison.OrdinalIgnoreCase)).ToList();
                lines.Add("<item drive=\"" + (isMappedDrive ? drive : (path.Trim('\\').Split('\\').Length > 1 ? "\\\\" : "*")) + "\" unc=\"" + SecurityElement.Escape(path) + "\" username=\"" + SecurityElement.Escape((userName ?? string.Empty).Trim())
                    + "\" password=\"" + SecurityElement.Escape(Util.EncryptPwd(password)) + "\" currentuse=\"0\"/>");
                return ObjUtil.WriteFile(folder + "\\", UNC_DETAILS_FILE, string.Join(Environment.NewLine, lines) + Environment.NewLine, Encoding.Unicode, false);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_Trace("Error in NetworkWindowViewModel.SaveMapDetails: " + ex.Message);
                return false;
            }
        }
    }

    /// <summary>
    /// The network paths kept for the settings (IBCOMMON\UncPath.txt).
    /// </summary>
    public static class DirectoryHelper
    {
        /// <summary>
        /// Takes a path off the list of network paths (its credentials stay until the settings
        /// are saved).
        /// </summary>
        public static void RemoveNetworkPath(string uncPath)
        {
            Util util = new Util(Util.GetAppDataPath(), AppDomain.CurrentDomain.BaseDirectory);
            string folder = util.APPDATA_PATH + util.IBCOMMON + "\\";
            string paths = string.Empty;
            util.Read_File(folder, NetworkWindowViewModel.UNC_PATHS_FILE, ref paths);
            string path = (uncPath ?? string.Empty).TrimEnd('\\');
            List<string> list = (paths ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(p => !string.Equals(p.TrimEnd('\\'), path, StringComparison.OrdinalIgnoreCase)).ToList();
            util.WriteFile(folder, NetworkWindowViewModel.UNC_PATHS_FILE, string.Join(";", list), Encoding.Unicode, false);
        }
    }
}
