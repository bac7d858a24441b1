using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GarviNix.Utility;

namespace GarviNix.Scheduler
{
    /// <summary>
    /// The next scheduled job of a user, for the programs that show it, and the next run date of
    /// a weekly schedule. Reads the schedule file through SchUtil.
    /// </summary>
    public class Scheduler
    {
        private readonly string appPath;

        public Scheduler(string appPath)
        {
            this.appPath = appPath;
        }

        /// <summary>
        /// The next run on one of the week days in days (digits 1..7, 1 = Sunday, separators
        /// allowed) at time's time of day, counting from date; with fromNow a run earlier than now
        /// moves on to the next such day. The text is in the current culture's short date and
        /// long time patterns; "" when days names no day.
        /// </summary>
        public string DaysAdd(string days, DateTime date, DateTime time, bool fromNow)
        {
            HashSet<int> weekDays = new HashSet<int>((days ?? string.Empty).Where(c => c >= '1' && c <= '7').Select(c => c - '0'));
            if (weekDays.Count == 0)
                return string.Empty;

            DateTime earliest = fromNow ? DateTime.Now : DateTime.MinValue;
            for (int offset = 0; offset <= 7; offset++)
            {
                DateTime candidate = date.Date.AddDays(offset) + time.TimeOfDay;
                if (candidate >= earliest && weekDays.Contains((int)candidate.DayOfWeek + 1))
                {
                    DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;
                    return candidate.ToString(format.ShortDatePattern + " " + format.LongTimePattern, CultureInfo.CurrentCulture);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The user's job that runs next: its stored next run, that date alone, its backup set and
        /// its profile; immediately is set for a job that runs now. The values are left as they
        /// are when the user has no job.
        /// </summary>
        public void GetImmediateSchedulerData(string userName, Util objUtil, string ibcommon, ref string nextRun, ref string nextRunDate,
            ref string backupSetName, ref string profileName, ref bool immediately)
        {
            GlobalType.Scheduledval? record = NextRecord(userName, ibcommon, null);
            if (record == null)
                return;
            DateTime next;
            nextRun = record.Value.Nexttransfer;
            nextRunDate = TryParseRun(record.Value.Nexttransfer, out next) ? next.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture) : string.Empty;
            backupSetName = record.Value.BackupsetName;
            profileName = record.Value.ProfileUser;
            immediately = string.Equals(record.Value.ScheduledForDay, "immediate", StringComparison.OrdinalIgnoreCase) || string.Equals(record.Value.Frequency, "immediate", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// As GetImmediateSchedulerData, among the jobs of the given backup sets: the set's name,
        /// its next run, the status text shown for it, the set's type and whether it runs now.
        /// </summary>
        public void GetImmediateSchedulerDataForAdvanceBackup(string userName, Util objUtil, string ibcommon, out string backupSetName, out string nextRun,
            out string progressStatus, out string backupType, out bool runNow, List<string> backupSets)
        {
            backupSetName = nextRun = progressStatus = backupType = string.Empty;
            runNow = false;
            GlobalType.Scheduledval? record = NextRecord(userName, ibcommon, backupSets);
            if (record == null)
                return;
            backupSetName = record.Value.BackupsetName;
            nextRun = record.Value.Nexttransfer;
            backupType = record.Value.Type ?? string.Empty;
            runNow = string.Equals(record.Value.Frequency, "immediate", StringComparison.OrdinalIgnoreCase);
            progressStatus = nextRun;
        }

        private GlobalType.Scheduledval? NextRecord(string userName, string ibcommon, List<string> backupSets)
        {
            GlobalType.Scheduledval? best = null;
            DateTime bestRun = DateTime.MaxValue;
            foreach (string item in new SchUtil(appPath).GetSchListItems(ibcommon))
            {
                GlobalType.Scheduledval record = new GlobalType.Scheduledval();
                Util.LoadSchedulerStructure(item, ref record);
                if (!string.Equals(record.username, userName, StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(record.Nexttransfer)
                    || (backupSets != null && !backupSets.Contains(record.BackupsetName)))
                    continue;
                DateTime run;
                if (!TryParseRun(record.Nexttransfer, out run))
                    run = DateTime.MaxValue.AddDays(-1);
                if (best == null || run < bestRun)
                {
                    best = record;
                    bestRun = run;
                }
            }
            return best;
        }

        /// <summary>
        /// A stored run is "MM-dd-yyyy H:mm:ss" or a date in this machine's format.
        /// </summary>
        public static bool TryParseRun(string text, out DateTime run)
        {
            return DateTime.TryParseExact(text, "MM-dd-yyyy H:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out run)
                || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out run);
        }
    }
}
