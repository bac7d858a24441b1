/*
 * Small helper types for drives, devices and backup state. DriveDetails carries one drive's name,
 * path and connection type, and can be built from a backspace-separated name-and-type string.
 * Restoreoriginal and CurrentBackupInformation are lazily created single instances. The first
 * collects per-drive Windows folder paths and Program Files paths when it is created, and can
 * relaunch the program. The second holds the current user and backup-set kind and decides whether
 * a backup counts as running.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GarviNix.Utility;
using System.Windows.Forms;

namespace GarviNix.Utility
{
    public class DeviceInfo
    {
        public string ServerRoot { get; set; }
        public string DeviceID { get; set; }

        public DeviceInfo()
        {
            ServerRoot = string.Empty;
            DeviceID = string.Empty;
        }
    }

    public class DriveDetails
    {
        private string m_strDisplayName;
        private string m_strPath;
        private DriveConnectionType m_DriveConnectionType;

        public DriveDetails(string name, string path, DriveConnectionType type)
        {
            // Trims NUL characters from both ends of the name; a null name throws here.
            m_strDisplayName = name.Trim('\0');
            m_strPath = path;
            m_DriveConnectionType = type;
        }

        public string DisplayName
        {
            get { return m_strDisplayName; }
            set { m_strDisplayName = value; }
        }

        public string Path
        {
            get { return m_strPath; }
            set { m_strPath = value; }
        }

        public DriveConnectionType DriveConnectionType
        {
            get { return m_DriveConnectionType; }
            set { m_DriveConnectionType = value; }
        }

        /// <summary>
        /// Splits nameandtype on the backspace character and drops empty parts. The first part
        /// becomes the name, and a second part, if any, goes through a case-sensitive Enum.Parse.
        /// For example, Data, a backspace, then Default gives name Data and type Default. A leading
        /// backspace makes the type text become the name. A second part that is neither a member
        /// name nor a number leaves the type at Default, and null or empty input gives an empty
        /// name with type Default.
        /// </summary>
        public static DriveDetails ParseDriveString(string drive, string nameandtype)
        {
            try
            {
                string strName = string.Empty;
                DriveConnectionType type = DriveConnectionType.Default;

                if (!string.IsNullOrEmpty(nameandtype))
                {
                    string[] arrTemp = nameandtype.Split(new char[] { '\b' }, StringSplitOptions.RemoveEmptyEntries);
                    if (arrTemp.Length >= 1)
                    {
                        strName = arrTemp[0];

                        if (arrTemp.Length > 1)
                        {
                            try
                            {
                                type = (DriveConnectionType)Enum.Parse(typeof(DriveConnectionType), arrTemp[1].Trim());
                            }
                            catch { }
                        }
                    }
                }
                return new DriveDetails(strName, drive, type);
            }
            catch { }
            return null;
        }
    }

    public class Restoreoriginal
    {
        private List<string> lstWindowsPath;
        private static Restoreoriginal m_Restoreoriginal;
        #region Comman Fetures
        string sCompName = string.Empty;

        public string computer_name
        {
            get { return sCompName; }
            set { sCompName = value; }
        }

        public string sProgramFilesPath { get; set; }
        public string sProgramFilesPath32 { get; set; }
        public string sSessionFile { get; set; }

        #endregion

        /// <summary>
        /// Private, so Instance is the only way to get an object; FillDetails runs once, when that
        /// first object is built.
        /// </summary>
        private Restoreoriginal()
        {
            lstWindowsPath = new List<string>();
            FillDetails();
        }
        public static Restoreoriginal Instance
        {
            get
            {
                if (m_Restoreoriginal == null)
                {
                    m_Restoreoriginal = new Restoreoriginal();
                }
                return (m_Restoreoriginal);
            }
        }

        /// <summary>
        /// Returns the singleton's own list, not a copy, so changes a caller makes show up for
        /// every later caller.
        /// </summary>
        public List<string> GetwindowsExcludePath()
        {
            return lstWindowsPath;
        }
        public void SetSessionFile(string sFilename)
        {
            sSessionFile = sFilename;
        }

        /// <summary>
        /// Any exception stops the work silently and keeps whatever was filled so far; for example,
        /// a missing environment variable makes ToString throw on null, and the Program Files paths
        /// then stay null.
        /// </summary>
        private void FillDetails()
        {
            try
            {
                foreach (DriveInfo item in DriveInfo.GetDrives())
                {
                    lstWindowsPath.Add(Util.ConvertToUnixPath(item.Name + "Windows\\"));
                }
                sProgramFilesPath = Util.ConvertToUnixPath(Environment.GetEnvironmentVariable("programfiles").ToString()) + "/";
                // sProgramFilesPath32 is set only when the architecture check returns 64;
                // otherwise it stays null.
                if (Util.getOSArchitecture() == 64)
                    sProgramFilesPath32 = Util.ConvertToUnixPath(Environment.GetEnvironmentVariable("ProgramFiles(x86)").ToString()) + "/";
            }
            catch { }
        }
        /// <summary>
        /// Starts a hidden cmd.exe that pings the loopback address twice and then launches this
        /// executable, while the current process exits at once. The ping delay gives the old
        /// instance time to close before the new one starts.
        /// </summary>
        public void RestartApp()
        {
            ProcessStartInfo proStInfo = new ProcessStartInfo();
            proStInfo.Arguments = "/C ping 127.0.0.1 -n 2 && \"" + Application.ExecutablePath + "\"";
            proStInfo.WindowStyle = ProcessWindowStyle.Hidden;
            proStInfo.CreateNoWindow = true;
            proStInfo.FileName = "cmd.exe";
            Process.Start(proStInfo);
            Application.Exit();
        }
    }

    public class CurrentBackupInformation
    {
        public string UserName { get; set; }
        public bool IsOnlineBackupIsRunning { get; set; }
        public BackupSetType BackupsetType { get; set; }
        public bool IsMappedDriveBackup { get; set; }

        private CurrentBackupInformation(string username, bool isOnlineBackupRunning, BackupSetType bkstType, bool isMappedDriveBackup)
        {
            UserName = username;
            IsOnlineBackupIsRunning = isOnlineBackupRunning;
            BackupsetType = bkstType;
            IsMappedDriveBackup = isMappedDriveBackup;
        }

        private static CurrentBackupInformation _instance;
        /// <summary>
        /// Created on first read with an empty user name, both flags false and type Default.
        /// </summary>
        public static CurrentBackupInformation Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CurrentBackupInformation(string.Empty, false, BackupSetType.Default, false);
                    return _instance;
                }

                return _instance;
            }
        }

        /// <summary>
        /// True only when Util.IsBackupRunning reports a run for UserName, this is not a
        /// mapped-drive backup, and none of three exclusions applies. For example, type Files with
        /// IsOnlineBackupIsRunning true gives true. Files with it false, LocalBackup with it true,
        /// or either mapped-drive type gives false.
        /// </summary>
        public bool IsBackupGoingOn()
        {
            if (Util.IsBackupRunning(UserName) && !IsMappedDriveBackup)
            {
                if (BackupsetType == BackupSetType.LocalBackup && IsOnlineBackupIsRunning)
                    return false;

                if (BackupsetType == BackupSetType.Files && IsOnlineBackupIsRunning == false)
                    return false;

                if (BackupsetType == BackupSetType.MappedDriveLocal || BackupsetType == BackupSetType.MappedDriveOnline)
                    return false;

                return true;
            }

            return false;
        }
    }
}
