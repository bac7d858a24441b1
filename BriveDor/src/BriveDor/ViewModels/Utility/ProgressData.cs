using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Client.Utility;
using GarviNix.AppResource;
using GarviNix.Utility;

namespace BriveDor.ViewModels.Utility
{
    /// <summary>
    /// The states of the scheduled backups CheckSchBkpStatus answers.
    /// </summary>
    public static class BkpSchedulerInstance
    {
        public enum AllSchedulerStatusTypes
        {
            Running = 1,
            Paused = 2,
            NotScheduled = 3,
            AllBKPSchedulerDisabled = 4
        }
    }

    /// <summary>
    /// The state of the scheduled backups, from the schedule file the service keeps (its
    /// &lt;status&gt; is 1 while a scheduled backup runs, &lt;cur_rec&gt; names the running job) and the
    /// profile's PAUSEBACKUP_SCH and DisableAllSchdulers flags.
    /// </summary>
    public static class ProgressData
    {
        /// <param name="backupSetNames">when given, a running scheduled backup counts only if it
        /// backs up one of these sets</param>
        /// <returns>1 running, 2 paused, 4 all schedules disabled, else 3</returns>
        public static int CheckSchBkpStatus(List<string> backupSetNames = null)
        {
            try
            {
                GlobalOperation globalOp = new GlobalOperation();
                Util util = new Util(globalOp.sAppPath, globalOp.sEXEPath);
                string folder = globalOp.sAppPath + util.IBCOMMON + "\\";
                string scheduleFile = ResourceDictionary.Resources.GetResource("schDataFile");
                string value = string.Empty;
                if (util.CustomXMLReadTagValue(folder, scheduleFile, "status") == "1" && IsRunningSet(util, folder, scheduleFile, backupSetNames))
                {
                    util.ReadUserProfile(folder, util.IBWINIDRIVEINI, util.ELMERAIDRIVE, "PAUSEBACKUP_SCH", ref value);
                    return value == "1" ? (int)BkpSchedulerInstance.AllSchedulerStatusTypes.Paused : (int)BkpSchedulerInstance.AllSchedulerStatusTypes.Running;
                }
                util.ReadUserProfile(folder, util.IBWINIDRIVEINI, util.ELMERAIDRIVE, "DisableAllSchdulers", ref value);
                return value == "1" ? (int)BkpSchedulerInstance.AllSchedulerStatusTypes.AllBKPSchedulerDisabled : (int)BkpSchedulerInstance.AllSchedulerStatusTypes.NotScheduled;
            }
            catch (Exception)
            {
                return (int)BkpSchedulerInstance.AllSchedulerStatusTypes.NotScheduled;
            }
        }

        private static bool IsRunningSet(Util util, string folder, string scheduleFile, List<string> backupSetNames)
        {
            if (backupSetNames == null)
                return true;
            string currentRecord = util.CustomXMLReadTagValue(folder, scheduleFile, "cur_rec");
            string text = string.Empty;
            util.Read_File(folder, scheduleFile, Encoding.Unicode, ref text);
            foreach (string line in (text ?? string.Empty).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Where(l => l.TrimStart().StartsWith("<item")))
            {
                GlobalType.Scheduledval record = new GlobalType.Scheduledval();
                Util.LoadSchedulerStructure(line, ref record);
                if (record.recordno == currentRecord)
                    return backupSetNames.Contains(record.BackupsetName);
            }
            return false;
        }
    }
}
