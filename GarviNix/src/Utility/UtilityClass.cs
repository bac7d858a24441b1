/*
 * Plain data holders used by the utility code. StopAllBackups groups stop times for the tray, the
 * CDP client and the scheduler, and SchedulerStopTime splits the scheduler's time into default,
 * local and mapped-drive sets. DeleteDataConfig is the set of switches handed to
 * DeleteDataForBackupSet, as DeleteOldData does. ExcludePlan keeps a backup set's excluded paths
 * with two flags. UserFolders stores five folder paths and expands them against UserPath when they
 * are read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using ACE = Ionic.Zip.ExtractExistingFileAction;
using Ionic.Zip;
using System.ServiceProcess;
using System.Resources;
using GarviNix.AppResource;
using Microsoft.Win32;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Data.SQLite;
using System.Xml.Schema;
using System.Management;
using System.Web.Util;
using System.Security;
using System.Net.NetworkInformation;

namespace GarviNix.Utility
{
    public class StopAllBackups
    {

        /// <summary>
        /// Leaves all three properties null.
        /// </summary>
        public StopAllBackups()
        {

        }

        /// <summary>
        /// Sets only SchedulerStopTime. The tray and CDP times stay null.
        /// </summary>
        public StopAllBackups(SchedulerStopTime obj)
        {
            this.SchedulerStopTime = obj;
        }

        /// <summary>
        /// To stop the IbOne
        /// </summary>
        public string TrayStopTime
        {
            get;
            set;
        }

        /// <summary>
        /// To stop the CdpClient.exe
        /// </summary>
        public string CdpStopTime
        {
            get;
            set;
        }

        /// <summary>
        /// To Stop Scheduler.Exe
        /// </summary>
        public SchedulerStopTime SchedulerStopTime
        {
            get;
            set;
        }
    }

    public class SchedulerStopTime
    {
        /// <summary>
        /// All three times are stored as strings, with no parsing or validation here.
        /// </summary>
        public string DefaultBackupStopTime
        {
            get;
            set;
        }

        public string LocalBackupStopTime
        {
            get;
            set;
        }

        public string MappedBackupStopTime
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Field defaults differ: the first three switches start false and the last four start true. A
    /// new instance with nothing assigned therefore requests only removal of the ini plan id, the
    /// exclude JSON, the backup set entry and the schedule entry.
    /// </summary>
    public class DeleteDataConfig
    {
        /// <summary>
        /// Scheduler.xml file: C:\ProgramData\ElmeRa\system\administrator\Backup Set Schedule.xml
        /// </summary>
        public bool deleteSchedulerXmlFile;

        /// <summary>
        /// Backupsetxml file: C:\ProgramData\ElmeRa\system\username\BackupsetXml.xml
        /// </summary>
        public bool deleteBackupsetXmlFile;

        /// <summary>
        /// Logs folder: C:\ProgramData\ElmeRa\system\administrator\Logs
        /// </summary>
        public bool deleteLogFolder;

        /// <summary>
        /// Remove back planid from  backupscript.ini files; Eg. adbackup1= 0
        /// </summary>
        public bool deleteBackupPlanIdFromIni = true;

        /// <summary>
        /// Excluded json file; Eg. C:\ProgramData\ElmeRa\system\user\Excluded_Local_Backup Set.json
        /// </summary>
        public bool deleteExcludeJsonFile = true;

        /// <summary>
        /// Deletes the entry from backupset xml
        /// </summary>
        public bool deleteBackupsetEntry = true;

        /// <summary>
        /// Deletes the entry from schedule xml
        /// </summary>
        public bool deleteScheduleEntry = true;
    }





    /// <summary>
    /// Exclude plan for a particular backupset
    /// </summary>
    public class ExcludePlan
    {
        public List<string> Paths { get; set; }
        public bool IsSystemExcluded { get; set; }
        public bool IsHiddenExcluded { get; set; }

        /// <summary>
        /// Paths starts as an empty list, so items can be added without a null check. Both flags
        /// start false.
        /// </summary>
        public ExcludePlan()
        {
            Paths = new List<string>();
        }
    }


    public class UserFolders
    {
        private string _desktopPath;
        private string _musicpPath;
        private string _videosPath;
        private string _documentsPath;
        private string _picturesPath;

        /// <summary>
        /// This is the base for expanding %USERPROFILE%. While it is null or empty, the getters
        /// return the stored paths unchanged.
        /// </summary>
        public string UserPath { get; set; }

        public string DesktopPath
        {
            get
            {
                return ParsePath(_desktopPath);
            }
            set
            {
                _desktopPath = value;
            }
        }

        public string MusicPath
        {
            get
            {
                return ParsePath(_musicpPath);
            }
            set
            {
                _musicpPath = value;
            }
        }

        public string VideosPath
        {
            get
            {
                return ParsePath(_videosPath);
            }
            set
            {
                _videosPath = value;
            }
        }

        public string DocumentsPath
        {
            get
            {
                return ParsePath(_documentsPath);
            }
            set
            {
                _documentsPath = value;
            }
        }

        public string PicturesPath
        {
            get
            {
                return ParsePath(_picturesPath);
            }
            set
            {
                _picturesPath = value;
            }
        }

        /// <summary>
        /// Returns the five expanded paths in a fixed order: desktop, music, videos, documents,
        /// pictures. Entries are not filtered, so a folder that was never set contributes an empty
        /// string.
        /// </summary>
        public IEnumerable<string> GetPathsList()
        {
            var list = new List<string>();
            try
            {
                list.Add(DesktopPath);
                list.Add(MusicPath);
                list.Add(VideosPath);
                list.Add(DocumentsPath);
                list.Add(PicturesPath);
            }
            catch { }

            return list;
        }

        private string ParsePath(string path)
        {
            try
            {
                if (path.StartsWith("%USERPROFILE%") && !string.IsNullOrEmpty(UserPath))
                {
                    return Path.Combine(UserPath, path.Replace(@"%USERPROFILE%\", ""));
                }

                return path;
            }
            catch { return string.Empty; }
        }
    }
}
