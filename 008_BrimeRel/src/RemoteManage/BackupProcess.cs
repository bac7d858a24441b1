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
    /// Backups the console starts: the backup set's run goes to the service as the programs send
    /// it (an ApplicationCommand with the run's command XML), with the account's details from its
    /// schedule record.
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
                    Util util = new Util(APPPATH, EXEPATH, profilename);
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
                    GlobalType.StructParams param = new GlobalType.StructParams();
                    bool isLocal = backupsetName.StartsWith("LocalBackupSet", StringComparison.OrdinalIgnoreCase);
                    util.ReadUserDetails("remote", string.Empty, record, true, "backup", 3, true, isLocal, string.Empty, ref param);
                    param.OpName = "backup";
                    param.sBksetName = backupsetName;
                    param.sBksetFile = APPPATH + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\" + username + "\\" + util.GetBackupsetFilename(backupsetName, username, false) + ".txt";
                    param.nAppID = Convert.ToInt32(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("Id"));
                    RemoteLog.Write_Trace("Remote backup of " + backupsetName + " for " + username);
                    TCPIP.Instance.ProcessApplicationCommands(profilename, new ApplicationCommand("remote", ApplicationCommands.Backup, new CommandBuilder(param).ToString(), 0, profilename, backupsetName) { ProfileName = profilename });
                }
                catch (Exception ex)
                {
                    RemoteLog.Write_Trace("BackupProcess.StartBackup: " + ex.Message);
                }
            }) { IsBackground = true, Name = "RemoteBackup" }.Start();
        }
    }
}
