/*
 * Keeps an application-wide cache of INI key/value settings and the text of a schedule data file,
 * refreshed as a FileSystemWatcher reports changes under the common folder. The single instance's
 * constructor makes sure the folder exists, starts the watcher and reads the schedule file. The
 * INI dictionaries are filled on first lookup. User profile values come from an INI in the common
 * folder. Server profile values come from an INI inside a subfolder named by the user profile's
 * UserName value, so the user INI is read before the server one. Watcher events run on thread-pool
 * threads and replace the cached dictionaries and schedule text wholesale.
 */
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Linq;

using GarviNix.AppResource;

namespace GarviNix.Utility
{
    public enum IniName
    {
        IBWINIDRIVEINI,
        IBWINSERVERINI
    }

    public class ConfigurationManager
    {
        #region "Private Members"
        /// <summary>
        /// Created by the static initializer; the private constructor keeps it the only instance.
        /// </summary>
        private static ConfigurationManager instance = new ConfigurationManager();

        string IBWINIDRIVEINI = string.Empty;
        string IBWINSERVERINI = string.Empty;
        string IBCOMMON = string.Empty;

        string m_SchedulerData = string.Empty;
        string SCHDATAFILE = string.Empty;

        string APPPATH = Util.GetLocalPath();

        Dictionary<string, string> userProfileValues;
        Dictionary<string, string> serverProfileValues;

        FileSystemWatcher fileWatcher;
        #endregion

        public bool ShowDesktopNotification { get; set; }

        public static ConfigurationManager Instance
        {
            get
            {
                return instance;
            }
        }

        public string ScheduleData
        {
            get
            {
                return m_SchedulerData;
            }
        }

        private ConfigurationManager()
        {
            // Any failure here is swallowed, so Instance still returns an object, possibly with
            // empty names and no watcher.
            try
            {
                this.userProfileValues = new Dictionary<string, string>();
                this.serverProfileValues = new Dictionary<string, string>();

                IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
                IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
                IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");

                SCHDATAFILE = AppResource.ResourceDictionary.Resources.GetResource("schDataFile");

                if (!System.IO.Directory.Exists(APPPATH + @"\" + IBCOMMON)) System.IO.Directory.CreateDirectory(APPPATH + @"\" + IBCOMMON);

                // IncludeSubdirectories lets the watcher also see the server INI in the per-user
                // subfolder.
                fileWatcher = new FileSystemWatcher(APPPATH + @"\" + IBCOMMON);
                fileWatcher.IncludeSubdirectories = true;
                fileWatcher.Changed += new FileSystemEventHandler(fileWatcher_Changed);
                fileWatcher.Created += new FileSystemEventHandler(fileWatcher_Created);
                fileWatcher.Deleted += new FileSystemEventHandler(fileWatcher_Deleted);
                fileWatcher.EnableRaisingEvents = true;

                LoadScheduleData();

                
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Returns an empty dictionary when the file can't be read, since lines stays empty. Lines
        /// without '=' are dropped. Keys and values are not trimmed, and keys are case-sensitive.
        /// Example: 'Port=80\r\nx\r\nPort=81' gives a single entry, Port mapped to 80.
        /// </summary>
        private Dictionary<string, string> GetINIValues(string inifile)
        {
            string lines = string.Empty;
            try
            {
                using (StreamReader sr = new StreamReader(inifile, Encoding.ASCII))
                {
                    lines = sr.ReadToEnd();
                    sr.Close();
                }
            }
            catch (System.Exception)
            {
            }

            // Only the text before the first '=' is the key, and everything after it is the
            // value, so "a=b=c" gives "b=c". When a key repeats, its first occurrence is kept.
            return lines.Split('\r', '\n').Cast<string>().Where(keyvalue => keyvalue.Contains("=")).ToList().GroupBy(k => k.Split('=')[0]).ToDictionary(g => g.Key, g => g.First().Split(new[] { '=' }, 2)[1]);
        }

        public string GetUserProfileValue(string key)
        {
            try
            {
                // An empty cache counts as not loaded, so an empty or unreadable INI is read again
                // on every call.
                if (this.userProfileValues == null || this.userProfileValues.Count == 0)
                {
                    // This path uses the literal folder name IBCOMMON rather than the IBCOMMON
                    // resource value that the watcher and constructor use.
                    this.userProfileValues = GetINIValues(APPPATH + @"\IBCOMMON\" + IBWINIDRIVEINI);
                }

                if (this.userProfileValues.ContainsKey(key))
                {
                    return this.userProfileValues[key];
                }
                else
                    return string.Empty;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        public string GetServerProfileValue(string key)
        {
            try
            {
                if (this.serverProfileValues == null || this.serverProfileValues.Count == 0)
                {
                    // Loads the user profile if needed; a missing UserName key gives an empty name.
                    this.serverProfileValues = GetINIValues(APPPATH + @"\IBCOMMON\" + GetUserProfileValue("UserName") + @"\" + IBWINSERVERINI);
                }

                if (this.serverProfileValues.ContainsKey(key))
                {
                    return this.serverProfileValues[key];
                }
                else
                    return string.Empty;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        private void fileWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            try
            {
                // e.Name is relative to the watched folder, so this matches only the user INI
                // sitting directly in the common folder.
                if (e.Name == IBWINIDRIVEINI)
                {
                    this.userProfileValues = this.GetINIValues(e.FullPath);
                }
                else if (e.FullPath == APPPATH + @"\" + IBCOMMON + @"\" + this.userProfileValues["UserName"] + @"\" + IBWINSERVERINI)
                {
                    // Reached when the full path matches the server INI for the cached UserName.
                    // If UserName is absent from the cache, the dictionary lookup in the condition
                    // throws and the catch ignores the event.
                    this.serverProfileValues = this.GetINIValues(e.FullPath);
                }
                else if (e.Name == SCHDATAFILE)
                {
                    LoadScheduleData();
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void fileWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            if (e.Name == SCHDATAFILE)
            {
                // When the schedule file is removed, LoadScheduleData finds no file and clears
                // ScheduleData.
                LoadScheduleData();
            }
        }

        private void fileWatcher_Created(object sender, FileSystemEventArgs e)
        {
            // A case-insensitive match on the current user's job-name file. Nothing in this class
            // sets the flag back to false.
            if (string.Compare(e.Name, "ibwincurjobname_" + Util.CurrentUser(APPPATH) + ".txt", true) == 0)
            {
                this.ShowDesktopNotification = true;
            }
            else if (e.Name == SCHDATAFILE)
            {
                // LoadScheduleData rethrows read errors, so they are caught here.
                try
                {
                    LoadScheduleData();
                }
                catch (System.Exception)
                {
                }
            }
        }

        private void LoadScheduleData()
        {
            try
            {
                // A missing file yields an empty ScheduleData instead of an error.
                if (File.Exists(APPPATH + IBCOMMON + @"\" + SCHDATAFILE))
                {
                    // The file is read as UTF-16 (Encoding.Unicode).
                    using (StreamReader sr = new StreamReader(APPPATH + IBCOMMON + @"\" + SCHDATAFILE, Encoding.Unicode))
                    {
                        m_SchedulerData = sr.ReadToEnd();
                        sr.Close();
                    }
                }
                else
                    m_SchedulerData = string.Empty;
            }
            catch (System.Exception)
            {
                // Rethrown to the caller. The constructor, the Created handler and the Changed
                // handler each catch it.
                throw;
            }
        }

    }
}
