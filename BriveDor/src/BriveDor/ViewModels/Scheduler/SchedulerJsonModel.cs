/*
 * Holds the scheduler's saved state as a current-record string plus a string-keyed map of
 * SchedulerRecord entries, and decides when two records count as the same schedule.
 * SchedulerRecord.Equals picks its test by ScheduleFrequency. For "Immediate" and "Hourly" pairs
 * it compares the backup set, notification and cutoff settings. Any other frequency also compares
 * the clock time of NextTransferTime and the day digits in any order, through
 * GetSortedScheduleFrequency. RecordNo, ScheduleTime, DestinationPath, EncryptOption,
 * MirrorOption, UserName, ProfileUser and DriveName take no part in equality.
 */
using BriveDor.ViewModels.Utility;
using GarviNix.Utility;
using IDUserControlLib.ViewModels.Utility;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BriveDor.ViewModels.Scheduler
{
    public class SchedulerJsonModel
    {
        public string CurrentRecord { get; set; }

        /// <summary>
        /// Starts as an empty Dictionary, so a new model can take records at once without a null
        /// check.
        /// </summary>
        public IDictionary<string,SchedulerRecord> SchedulerRecords { get; set; } = new Dictionary<string, SchedulerRecord>();
    }

    public class SchedulerRecord : IEquatable<SchedulerRecord>
    {
        public SchedulerRecord()
        {
        }

        public string RecordNo { get; set; }
        public string BackupSetName { get; set; }
        /// <summary>
        /// Equals turns this double into text for Util.LongtoDatetime and keeps only the time of
        /// day, so transfers on different dates at the same clock time still match.
        /// </summary>
        public double NextTransferTime { get; set; }
        public double ScheduleTime { get; set; }
        public string DestinationPath { get; set; }
        public string EncryptOption { get; set; }
        public string MirrorOption { get; set; }
        public string MailNotification { get; set; }
        public string EmailIds { get; set; }
        public string UserName { get; set; }
        public string ScheduleFrequency { get; set; }
        public string CutoffTime { get; set; }
        public string ProfileUser { get; set; }
        public string DriveName { get; set; }
        public string DeskTopNotification { get; set; }
        public string StartMissedBackup { get; set; }

        public bool Equals(SchedulerRecord other)
        {
            var newRecord = this;
            var oldRecord = other;

            var equals = false;

            // The Immediate and Hourly branches apply the same test and need both records to share
            // that frequency. A pair where only one side is "Immediate" goes to the last branch,
            // where "Immediate" sorts to an empty string and so cannot equal a digit frequency.
            if (newRecord.ScheduleFrequency == "Immediate" &&
                oldRecord.ScheduleFrequency == "Immediate")
                equals = newRecord.BackupSetName == oldRecord.BackupSetName
                         && newRecord.MailNotification == oldRecord.MailNotification
                         && (newRecord.MailNotification == "0" || newRecord.EmailIds == oldRecord.EmailIds)
                         && newRecord.CutoffTime == oldRecord.CutoffTime
                         && newRecord.DeskTopNotification == oldRecord.DeskTopNotification
                         && newRecord.StartMissedBackup == oldRecord.StartMissedBackup;
            else if (newRecord.ScheduleFrequency == "Hourly" &&
                     oldRecord.ScheduleFrequency == "Hourly")
                equals = newRecord.BackupSetName == oldRecord.BackupSetName
                         && newRecord.MailNotification == oldRecord.MailNotification
                         && (newRecord.MailNotification == "0" || newRecord.EmailIds == oldRecord.EmailIds)
                         && newRecord.CutoffTime == oldRecord.CutoffTime
                         && newRecord.DeskTopNotification == oldRecord.DeskTopNotification
                         && newRecord.StartMissedBackup == oldRecord.StartMissedBackup;
            else
                equals = newRecord.BackupSetName == oldRecord.BackupSetName
                         && Util.LongtoDatetime(newRecord.NextTransferTime.ToString()).Value.TimeOfDay ==
                         Util.LongtoDatetime(oldRecord.NextTransferTime.ToString()).Value.TimeOfDay
                         && newRecord.MailNotification == oldRecord.MailNotification
                         && (newRecord.MailNotification == "0" || newRecord.EmailIds == oldRecord.EmailIds)
                         && GetSortedScheduleFrequency(newRecord.ScheduleFrequency) == GetSortedScheduleFrequency(oldRecord.ScheduleFrequency)
                         && newRecord.CutoffTime == oldRecord.CutoffTime
                         && newRecord.DeskTopNotification == oldRecord.DeskTopNotification
                         && newRecord.StartMissedBackup == oldRecord.StartMissedBackup;

            return equals;
        }

        /// <summary>
        /// Parses each character as a number and orders the characters by it, so "531" and "153"
        /// both give "135" and compare equal. Any non-digit character, or a null input, makes the
        /// parse throw, and the catch returns an empty string.
        /// </summary>
        private string GetSortedScheduleFrequency(string SchFrequency)
        {
            try
            {
                var sortedDays = SchFrequency.ToArray().OrderBy(day =>
                {
                   char d = day;
                    return short.Parse(d.ToString());
                }).Cast<char>().Select(day => { char d = day; return d.ToString(); }).ToArray();
                return string.Join("", sortedDays);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }


    public class SchedulerDataModel
    {
        public string Status { get; set; }
        public DateTime? NextTransferTime { get; set; }
        public string BackupSetName { get; set; }
        public string UserName { get; set; }
    }
}
