using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GarviNix.AppResource;
using GarviNix.Network;
using GarviNix.Utility;
using IDUserControlLib.ViewModels.Folder_Selection;
using IDUserControlLib.Views.Windows.NetworkPathBox;

namespace IDUserControlLib.ViewModels.Utility
{
    /// <summary>
    /// Mapped network drives and network paths: whether they are connected and open (reachable
    /// without credentials), the saved drive list (Util.ReadMapDriveEntries in IBCOMMON), and the
    /// credential windows that connect a drive or path the user has no access to yet.
    /// </summary>
    public static class CheckMapDrive
    {
        private static string Root(string driveLetter)
        {
            return driveLetter.Substring(0, 1) + ":\\";
        }

        private static string CommonFolder(Util util)
        {
            return util.APPDATA_PATH + ResourceDictionary.Resources.GetResource("IBCOMMON");
        }

        /// <summary>
        /// Whether the drive ("Z:" or "Z:\") is a network drive whose share answers.
        /// </summary>
        public static bool IsNetworkDriveConnected(string driveLetter)
        {
            if (string.IsNullOrEmpty(driveLetter))
                return false;
            try
            {
                DriveInfo drive = new DriveInfo(Root(driveLetter));
                return drive.DriveType == DriveType.Network && drive.IsReady;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Whether the mapped drive can be read as the current user, without saved credentials;
        /// the answer is saved with the drive.
        /// </summary>
        public static async Task<bool> IsOpenNetworkMapDrive(string driveLetter, Util util, string userName = "")
        {
            if (string.IsNullOrEmpty(driveLetter))
                return false;
            bool isOpen = await Task.Run(() =>
            {
                try
                {
                    Directory.GetFileSystemEntries(Root(driveLetter));
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            });
            util.Write_Trace("CheckMapDrive.IsOpenNetworkMapDrive: " + driveLetter + " open: " + isOpen);
            string unc = util.GetUNCPath(Root(driveLetter)).TrimEnd('\\');
            if (!string.IsNullOrEmpty(unc))
                SaveOpenNetworkMapDriveDetails(driveLetter, unc, util, isOpen);
            return isOpen;
        }

        /// <summary>
        /// Saves the drive with its share and whether it is open; an open drive needs no
        /// credentials (authenticate 1).
        /// </summary>
        public static void SaveOpenNetworkMapDriveDetails(string driveLetter, string uncPath, Util util, bool isOpen)
        {
            string drive = driveLetter.Substring(0, 1).ToUpperInvariant() + ":";
            List<MapDriveJsonEntry> entries = Util.ReadMapDriveEntries(util, CommonFolder(util));
            Util.UpsertMapDriveEntry(entries,
                e => !string.IsNullOrEmpty(e.Drive) && char.ToUpperInvariant(e.Drive[0]) == drive[0],
                e =>
                {
                    e.Unc = uncPath;
                    e.IsOpen = isOpen.ToString();
                    if (isOpen)
                        e.Authunticate = "1";
                },
                () => new MapDriveJsonEntry
                {
                    Drive = drive,
                    Unc = uncPath,
                    IsOpen = isOpen.ToString(),
                    Authunticate = "1",
                    Machine = string.Empty,
                    UserName = string.Empty,
                    Password = string.Empty
                }, false);
            Util.WriteMapDriveEntries(util, CommonFolder(util), entries);
        }

        /// <summary>
        /// Connects again the saved drives that are not connected and have saved credentials.
        /// </summary>
        public static void LoadMapDriveDetails(Util util)
        {
            foreach (MapDriveJsonEntry entry in Util.ReadMapDriveEntries(util, CommonFolder(util)))
            {
                if (string.IsNullOrEmpty(entry.Drive) || string.IsNullOrEmpty(entry.Unc) || string.IsNullOrEmpty(entry.UserName) || IsNetworkDriveConnected(entry.Drive))
                    continue;
                ConnectionResult result = ConnectionManager.MapNetworkDrive(entry.Unc, entry.Drive.Substring(0, 2), entry.UserName, Util.DecryptPwd(entry.Password), ConnectionMode.Temporary);
                util.Write_Trace("CheckMapDrive.LoadMapDriveDetails: " + entry.Drive + " " + result);
            }
        }

        /// <summary>
        /// A path on a mapped drive can be used when the drive answers; otherwise the user is asked
        /// for the share's credentials (MapDriveAuthWindow). False when it stays unusable.
        /// </summary>
        public static async Task<bool> CheckForNetworkDrive(string path, Util util)
        {
            if (string.IsNullOrEmpty(path))
                return false;
            if (path.StartsWith(@"\\"))
                return CheckForUNCPath(path, util);
            if (await IsOpenNetworkMapDrive(path, util))
                return true;
            string drive = path.Substring(0, 1) + ":";
            MapDriveAuthWindow window = new MapDriveAuthWindow(drive, util.GetUNCPath(Root(drive)).TrimEnd('\\'), true);
            window.ShowDialog();
            return ((MapDriveAuthWindowViewModel)window.DataContext).Result;
        }

        /// <summary>
        /// A UNC path can be used when it answers; otherwise the user is asked for its credentials
        /// (VerifyNetworkPathWindow). False when it stays unusable.
        /// </summary>
        public static bool CheckForUNCPath(string path, Util util)
        {
            if (Directory.Exists(path))
                return true;
            VerifyNetworkPathWindow window = new VerifyNetworkPathWindow(false, path);
            window.ShowDialog();
            return window.status;
        }

        /// <summary>
        /// Whether the folder exists; when it does not, Item2 says why.
        /// </summary>
        public static Task<Tuple<bool, string>> CheckDirectoryExistsAsync(string path)
        {
            return Task.Run(() =>
            {
                try
                {
                    Directory.GetFileSystemEntries(path);
                    return Tuple.Create(true, string.Empty);
                }
                catch (Exception ex)
                {
                    return Tuple.Create(false, ex.Message);
                }
            });
        }
    }
}
