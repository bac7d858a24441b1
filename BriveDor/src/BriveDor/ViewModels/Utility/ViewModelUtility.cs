using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GarviNix.Utility;

namespace BriveDor.ViewModels.Utility
{
    /// <summary>
    /// Names of the profile's own backup sets, the restore-set files the restore trees and the
    /// engine share (one path a line, UTF-16, under IBCOMMON\&lt;user&gt;), and small helpers the
    /// view models share.
    /// </summary>
    public static class ViewModelUtility
    {
        private static string Profile
        {
            get { return Util.StripSpecialChars(CurrentUserData.ProfileName); }
        }

        public static string DefaultBackupSetName
        {
            get { return Constants.OnlineBackupSetPrefix + Profile; }
        }

        public static string LocalBackupSetName
        {
            get { return Constants.LocalBackupSetPrefix + Profile; }
        }

        public static string MappedDriveBackupSetName
        {
            get { return Constants.MappedDriveBackupPrefix_Online + Profile; }
        }

        public static string ExpressBackupSetName
        {
            get { return "ExpressBackupSet_" + Profile; }
        }

        private static string UserFolder
        {
            get { return CurrentUserData.AppPath + ClientConstants.IBCOMMON + "\\" + CurrentUserData.Username + "\\"; }
        }

        /// <summary>
        /// The restore-set file of a tree ("RestoreSetData", "LocalRestoreSet", "WLocalRestoreSet",
        /// "ListViewRestoreSet").
        /// </summary>
        public static string GetRestoreSetDataFileName(string name)
        {
            return UserFolder + name + ".txt";
        }

        /// <summary>
        /// Writes the paths as the restore set name, one a line.
        /// </summary>
        public static void WriteRestoreSetData(List<string> paths, string name)
        {
            StringBuilder content = new StringBuilder();
            foreach (string path in paths)
                content.Append(path + Environment.NewLine);
            string file = GetRestoreSetDataFileName(name);
            Directory.CreateDirectory(UserFolder);
            SecureFile.WriteAllText(file, content.ToString(), Encoding.Unicode);
        }

        /// <summary>
        /// Where a streaming restore keeps its state file.
        /// </summary>
        public static string GetStreamingFilePath(string fileName)
        {
            return UserFolder + fileName;
        }

        /// <summary>
        /// Part of the operating system's version: 1 the platform, 2 the major, 3 the minor number.
        /// </summary>
        public static long GetVersion(int verInfo)
        {
            OperatingSystem os = Environment.OSVersion;
            if (verInfo == 1)
                return (int)os.Platform;
            if (verInfo == 2)
                return os.Version.Major;
            if (verInfo == 3)
                return os.Version.Minor;
            return 0;
        }

        /// <summary>
        /// A set's name as shown: the profile suffix of the profile's own sets left out.
        /// </summary>
        public static string FormatBackupsetName(string backupSetName)
        {
            string suffix = "_" + Profile;
            return !string.IsNullOrEmpty(backupSetName) && backupSetName.EndsWith(suffix) ? backupSetName.Substring(0, backupSetName.Length - suffix.Length) : backupSetName;
        }

        /// <summary>
        /// The account's backup set file, read through GarviNix's Util.
        /// </summary>
        public static class GarviNixUtility
        {
            /// <summary>
            /// Adds the account's file backup sets to names.
            /// </summary>
            public static bool ReadXMLBackupset(string userName, ref List<string> names)
            {
                return new Util(CurrentUserData.AppPath, CurrentUserData.ExePath, CurrentUserData.ProfileName).ReadXMLBackupset(userName, ref names, (int)BackupSetType.FILE);
            }
        }
    }
}
