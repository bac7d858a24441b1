using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GarviNix.AppResource;
using GarviNix.Utility;

namespace GarviNix.Scheduler
{
    /// <summary>
    /// Writes the scheduled jobs to the schedule file that SchUtil reads (IBCOMMON under the
    /// path given), keeping its status lines.
    /// </summary>
    public class SchBackup
    {
        private readonly string appPath;
        private readonly Util objUtil;
        private readonly string IBCOMMON;

        /// <summary>
        /// The records last loaded (LoadSchData) or handed to the constructor.
        /// </summary>
        public List<GlobalType.Scheduledval> m_schlist = new List<GlobalType.Scheduledval>();

        public SchBackup(string appPath, string exePath)
        {
            this.appPath = appPath;
            objUtil = new Util(appPath, exePath);
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
        }

        public SchBackup(string appPath, string exePath, ref List<GlobalType.Scheduledval> schedules)
            : this(appPath, exePath)
        {
            m_schlist = schedules ?? new List<GlobalType.Scheduledval>();
        }

        /// <summary>
        /// Loads every record into m_schlist; firstRecord gets the first one.
        /// </summary>
        public void LoadSchData(ref GlobalType.Scheduledval firstRecord, bool loadAll, bool onlyCurrentUser, bool onlyCurrentProfile, ref int recordCount)
        {
            string currentUser = string.Empty, currentProfile = string.Empty;
            objUtil.ReadUserProfile(appPath + IBCOMMON + "\\", ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI"), ResourceDictionary.Resources.GetResource("ELMERAIDRIVE"), "UserName", ref currentUser);
            currentProfile = Util.StripSpecialChars(Util.GetCurrentProfilename());

            m_schlist = ReadRecords().Where(record => loadAll ||
                ((!onlyCurrentUser || string.Equals(record.username, currentUser, StringComparison.OrdinalIgnoreCase)) &&
                 (!onlyCurrentProfile || record.ProfileUser == currentProfile))).ToList();
            recordCount = m_schlist.Count;
            if (m_schlist.Count > 0)
                firstRecord = m_schlist[0];
        }

        public void WriteSchData(GlobalType.Scheduledval record, string userName)
        {
            WriteSchData(record, userName, false, false, false);
        }

        /// <summary>
        /// Replaces the user's record with the same record number, or removes it when
        /// stopSchedule is set. fromRemoteManage and keepNextTransfer only go to the trace.
        /// </summary>
        public void WriteSchData(GlobalType.Scheduledval record, string userName, bool stopSchedule, bool fromRemoteManage, bool keepNextTransfer)
        {
            if (string.IsNullOrEmpty(record.username))
                record.username = userName;
            List<string> lines = ReadLines();
            lines.RemoveAll(line => IsRecordLine(line, record.recordno, record.username));
            if (!stopSchedule)
            {
                string item = string.Empty;
                Util.BuildRemoteManageXMLOutput(record, ref item);
                lines.Add(item);
            }
            WriteLines(lines);

            m_schlist.RemoveAll(r => r.recordno == record.recordno && string.Equals(r.username, record.username, StringComparison.OrdinalIgnoreCase));
            if (!stopSchedule)
                m_schlist.Add(record);
            objUtil.Write_Scheduler_Trace("WriteSchData: record " + record.recordno + " of " + record.username + (stopSchedule ? " removed" : " written")
                + (fromRemoteManage ? " (remote)" : string.Empty) + (keepNextTransfer ? " (next run kept)" : string.Empty));
        }

        /// <summary>
        /// Drops the jobs that other users left on this profile.
        /// </summary>
        public void DeletePrevUserRecord(string userName, string profileName)
        {
            List<string> lines = ReadLines();
            int removed = lines.RemoveAll(line => line.TrimStart().StartsWith("<item")
                && Util.GetAttributeValue("ProfileUser=\"", line) == profileName
                && !string.Equals(Util.GetAttributeValue("uname=\"", line), userName, StringComparison.OrdinalIgnoreCase));
            if (removed > 0)
                WriteLines(lines);
        }

        /// <summary>
        /// True when another user has jobs on this profile.
        /// </summary>
        public bool IsMultiUserforProfile(string userName, string profileName)
        {
            return ReadRecords().Any(record => record.ProfileUser == profileName && !string.Equals(record.username, userName, StringComparison.OrdinalIgnoreCase));
        }

        private List<GlobalType.Scheduledval> ReadRecords()
        {
            List<GlobalType.Scheduledval> records = new List<GlobalType.Scheduledval>();
            foreach (string line in ReadLines().Where(l => l.TrimStart().StartsWith("<item")))
            {
                GlobalType.Scheduledval record = new GlobalType.Scheduledval();
                Util.LoadSchedulerStructure(line, ref record);
                records.Add(record);
            }
            return records;
        }

        private static bool IsRecordLine(string line, string recordNo, string userName)
        {
            return line.TrimStart().StartsWith("<item")
                && Util.GetAttributeValue("recno=\"", line) == recordNo
                && string.Equals(Util.GetAttributeValue("uname=\"", line), userName, StringComparison.OrdinalIgnoreCase);
        }

        private List<string> ReadLines()
        {
            string text = string.Empty;
            if (!objUtil.Read_File(appPath + IBCOMMON + "\\", ResourceDictionary.Resources.GetResource("schDataFile"), Encoding.Unicode, ref text) || text == null)
                return new List<string>();
            return text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        private void WriteLines(List<string> lines)
        {
            objUtil.WriteFile(appPath + IBCOMMON + "\\", ResourceDictionary.Resources.GetResource("schDataFile"), string.Join("\r\n", lines) + "\r\n", Encoding.Unicode, false);
        }
    }
}
