using System;
using System.Linq;
using System.Threading;
using GarviNix;
using GarviNix.Scheduler;
using GarviNix.TCP;
using GarviNix.Utility;
using RemoteManagement.RemoteManageUtil;

namespace BrimeRel.RemoteManage
{
    /// <summary>
    /// Backups the console starts, and the scheduled ones (ScheduleRunner): the backup set's run
    /// goes to the service as the programs send it (an ApplicationCommand with the run's command
    /// XML), with the account's details from its schedule record.
    /// </summary>
    class BackupProcess
    {
        private readonly string APPPATH;
        private readonly string EXEPATH;

        public BackupProcess(string apppath, string exepath)
        {
            APPPATH = apppath;
            EXEPATH = exepath;
        }

        /// <summary>
        /// Starts the backup of the set the request names (JSON: Data holds the name; otherwise
        /// the backupsetname attribute of Data) unless one runs for the profile.
        /// </summary>
        public void StartBackup(WebManageDataDetails requestdetails, bool isWebsock)
        {
            string backupsetName = isWebsock ? requestdetails.Data : Util.GetAttributeValue("backupsetname=\"", requestdetails.Data);
            string username = requestdetails.Username;
            string profilename = requestdetails.ProfileName;
            if (string.IsNullOrEmpty(backupsetName) || ServerOperationsManager.Instance.IsBackupRunning(username, profilename, "backup"))
            {
                RemoteLog.Write_Trace("Remote backup not started: " + backupsetName);
                return;
            }
            new Thread(() =>
            {
                try
                {
                    GlobalType.Scheduledval record = new GlobalType.Scheduledval();
                    int count = 0;
                    SchBackup schedules = new SchBackup(APPPATH, EXEPATH);
                    schedules.LoadSchData(ref record, true, false, false, ref count);
                    record = schedules.m_schlist.FirstOrDefault(s => string.Equals(s.BackupsetName, backupsetName, StringComparison.OrdinalIgnoreCase) && string.Equals(s.username, username, StringComparison.OrdinalIgnoreCase));
                    if (string.IsNullOrEmpty(record.username))
                    {
                        record.username = username;
                        record.BackupsetName = backupsetName;
                    }
                    RemoteLog.Write_Trace("Remote backup of " + backupsetName + " for " + username);
                    RunBackup(record, profilename, false);
                }
                catch (Exception ex)
                {
                    RemoteLog.Write_Trace("BackupProcess.StartBackup: " + ex.Message);
                }
            }) { IsBackground = true, Name = "RemoteBackup" }.Start();
        }

        /// <summary>
        /// Runs the backup of a schedule record's set in the service, to its end: the console's
        /// (scheduled false) or the scheduled job (OpName schbackup, with the record's cut-off
        /// time and the schedule's terminate file, which the tray's stop writes).
        /// </summary>
        public void RunBackup(GlobalType.Scheduledval record, string profilename, bool scheduled)
        {
            Util util = new Util(APPPATH, EXEPATH, profilename);
            GlobalType.StructParams param = new GlobalType.StructParams();
            bool isLocal = record.BackupsetName.StartsWith("LocalBackupSet", StringComparison.OrdinalIgnoreCase);
            string calledFrom = scheduled ? "service" : "remote";
            util.ReadUserDetails(calledFrom, string.Empty, record, true, "backup", 3, true, isLocal, scheduled ? record.CuttOffTime : string.Empty, ref param);
            param.OpName = scheduled ? "schbackup" : "backup";
            // As the window's backup: the set's paths from the root, online to the account's root
            // (or the set's no-mirror folder).
            param.sSourcePath = "/";
            string encryption = string.Empty;
            if (!isLocal)
                param.sDestination = util.BuildBackupDestination(record.username, param.bRsync, ref encryption, util.GetCompName(record.username), param.sDestination);
            param.sBksetName = record.BackupsetName;
            param.sBksetFile = APPPATH + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\" + record.username + "\\" + util.GetBackupsetFilename(record.BackupsetName, record.username, false) + ".txt";
            if (scheduled)
                param.sCLUCloseFile = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("scheduletermfile");
            param.nAppID = Convert.ToInt32(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("Id"));
            TCPIP.Instance.ProcessApplicationCommands(profilename, new ApplicationCommand(calledFrom, ApplicationCommands.Backup, new CommandBuilder(param).ToString(), 0, profilename, record.BackupsetName) { ProfileName = profilename });
        }
    }
}
