using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GarviNix.AppResource;
using GarviNix.Utility;

namespace GarviNix.Scheduler
{
    /// <summary>
    /// Reads the schedule file (schDataFile under IBCOMMON of the path given): one
    /// "&lt;item recno=.. bksetname=.. .../&gt;" line per scheduled job, as
    /// Util.BuildRemoteManageXMLOutput writes and Util.LoadSchedulerStructure reads them.
    /// </summary>
    public class SchUtil
    {
        /// <summary>
        /// Time of day a new daily schedule runs at.
        /// </summary>
        public static readonly TimeSpan RecommendedTimeOfDay = new TimeSpan(21, 0, 0);

        private readonly string appPath;
        private readonly Util objUtil;

        public SchUtil(string appPath)
        {
            this.appPath = appPath;
            objUtil = new Util(appPath, Application.StartupPath);
        }

        public List<string> GetSchListItems(string ibcommon)
        {
            string text = string.Empty;
            if (!objUtil.Read_File(appPath + ibcommon + "\\", ResourceDictionary.Resources.GetResource("schDataFile"), Encoding.Unicode, ref text) || text == null)
                return new List<string>();
            return text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(line => line.TrimStart().StartsWith("<item")).ToList();
        }

        /// <summary>
        /// One more than the highest record number in use; 1 for an empty schedule.
        /// </summary>
        public int GetNewSchRecordNo(string ibcommon)
        {
            int highest = 0;
            foreach (string item in GetSchListItems(ibcommon))
            {
                int recordNo;
                if (int.TryParse(Util.GetAttributeValue("recno=\"", item), out recordNo) && recordNo > highest)
                    highest = recordNo;
            }
            return highest + 1;
        }

        public DateTime RecommendedTimeDefault()
        {
            return DateTime.Today + RecommendedTimeOfDay;
        }

        /// <summary>
        /// The next run of a schedule on the given week days ("1,2,..,7", 1 = Sunday) at the
        /// time of day of timeOfDay, from start on: today when that time is still ahead. The
        /// result reads "MM-dd-yyyy H:mm:ss"; "" when no day is given.
        /// </summary>
        public string pSch_Build_Date(string days, DateTime start, DateTime timeOfDay)
        {
            HashSet<int> weekDays = new HashSet<int>();
            foreach (string day in (days ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int value;
                if (int.TryParse(day.Trim(), out value) && value >= 1 && value <= 7)
                    weekDays.Add(value);
            }
            if (weekDays.Count == 0)
                return string.Empty;

            for (int offset = 0; offset <= 7; offset++)
            {
                DateTime candidate = start.Date.AddDays(offset) + timeOfDay.TimeOfDay;
                if (candidate > start && weekDays.Contains((int)candidate.DayOfWeek + 1))
                    return candidate.ToString("MM-dd-yyyy H:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            }
            return string.Empty;
        }

        /// <summary>
        /// One address, or several separated by ',' or ';', each of the form name@domain.tld.
        /// </summary>
        public bool ValidateMailid(string mailIds)
        {
            if (string.IsNullOrWhiteSpace(mailIds))
                return false;
            return mailIds.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .All(id => Regex.IsMatch(id.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$"));
        }
    }
}
