// The service's runner of scheduled jobs: it reads the schedule file against the clock. The service starts it beside the archive clean-up and AdvMonitor; it
// runs the default sets itself and holds AdvMonitor's parameters, so no program of its own
// (BGLauncher.exe) is needed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using BrimeRel.RemoteManage;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Scheduler;
using GarviNix.TCP;
using GarviNix.Utility;
using GarviNix.Utility.SendMail;

namespace BrimeRel
{
    /// <summary>
    /// Runs the jobs of the schedule file (SchBackup) at their time: every 20 s, each record of a
    /// profile signed in here whose next run has come, or that says Immediate, unless the tray
    /// disabled all schedules, paused the scheduled backups or stopped all backups until a time,
    /// or a backup of the profile runs. A file set is backed up in the service as the console's
    /// backup is (BackupProcess.RunBackup); a server set goes to AdvMonitor as it reads its work
    /// (AdvanceCmdParameters and the admadv file), and the dump of an online or both set is then
    /// backed up to the account. The run is marked where the programs look for it (the schedule
    /// file's status and cur_rec, LastSchBkpset, SCHJOBSTARTED); then the record's next run is
    /// written back (an Immediate record is removed) and the report mailed when it asks for one.
    /// </summary>
    class ScheduleRunner
    {
        private const string RunFormat = "MM-dd-yyyy H:mm:ss";
        private static readonly Dictionary<BackupSetType, string> ServerKinds = new Dictionary<BackupSetType, string>
        {
            { BackupSetType.VMware, "VMware" }, { BackupSetType.VMWareBackupSet, "VMware" },
            { BackupSetType.HyperVBackupSet, "Hyper-V" }, { BackupSetType.HypervBackupSet, "Hyper-V" },
            { BackupSetType.SQLServer, "SQL Server" }, { BackupSetType.OFFICE365, "Office 365" },
            { BackupSetType.Drive, "DiskImage" }, { BackupSetType.IDMachine, "MachineBackup" },
            { BackupSetType.Exchange_mailbox, "Exchange Server" }, { BackupSetType.ExchangeDBBackupSet, "Exchange Server" }
        };
        private readonly string APPPATH, EXEPATH, IBCOMMON, IBWINIDRIVEINI, ELMERAIDRIVE, SCH_TERM_FILE;
        private readonly Util objUtil;
        private readonly AdvMonitor advMonitor;

        public ScheduleRunner(string appPath, string exePath, AdvMonitor monitor)
        {
            APPPATH = appPath;
            EXEPATH = exePath;
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            SCH_TERM_FILE = ResourceDictionary.Resources.GetResource("scheduletermfile");
            objUtil = new Util(appPath, exePath);
            advMonitor = monitor;
        }

        public void Start()
        {
            new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(20000);
                    RunDueJobs();
                }
            }) { IsBackground = true, Name = "ScheduleRunner" }.Start();
        }

        private string Common(string key)
        {
            string value = string.Empty;
            objUtil.ReadUserProfile(APPPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, key, ref value);
            return (value ?? string.Empty).Trim();
        }

        /// <summary>
        /// One pass: the due records, one after the other.
        /// </summary>
        private void RunDueJobs()
        {
            try
            {
                if (Common("DisableAllSchdulers") == "1" || Common("PAUSEBACKUP_SCH") == "1" || !objUtil.IsBackupStopExpired(BackupStopTimeCategory.StopAllBackup))
                    return;
                Util.ProfileUserList profiles = objUtil.GetLoggedInProfileUsers();
                GlobalType.Scheduledval first = new GlobalType.Scheduledval();
                int count = 0;
                SchBackup schedule = new SchBackup(APPPATH, EXEPATH);
                schedule.LoadSchData(ref first, true, false, false, ref count);
                foreach (GlobalType.Scheduledval record in schedule.m_schlist.ToList())
                {
                    string profile = profiles.Where(p => string.Equals(p.Value, record.username, StringComparison.OrdinalIgnoreCase)
                        && (string.IsNullOrEmpty(record.ProfileUser) || p.Key == record.ProfileUser)).Select(p => p.Key).FirstOrDefault();
                    bool immediate = string.Equals(record.Frequency, "immediate", StringComparison.OrdinalIgnoreCase);
                    DateTime next;
                    if (profile != null && (immediate || (Scheduler.TryParseRun(record.Nexttransfer, out next) && next <= DateTime.Now))
                        && !ServerOperationsManager.Instance.IsBackupRunning(record.username, profile, "backup"))
                        Run(schedule, record, profile, immediate);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Scheduler_Trace("ScheduleRunner: " + ex.ToString());
            }
        }

        private void Run(SchBackup schedule, GlobalType.Scheduledval record, string profile, bool immediate)
        {
            Util util = new Util(APPPATH, EXEPATH, profile);
            string started = DateTime.Now.ToString();
            objUtil.Write_Scheduler_Trace("ScheduleRunner: record " + record.recordno + " (" + record.BackupsetName + ") of " + record.username + " starts");
            util.ChangeSchFileData("1", record.recordno);
            util.WriteUserProfile(APPPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LastSchBkpset", record.BackupsetName);
            foreach (string key in new[] { "ABORT_REASON_sch", "CONSIDERCNT", "SYNCCNT", "BACKEDUPCNT", "ERRORCNT" })
                util.WriteUserProfile(APPPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, key, string.Empty);
            util.WriteintoUTF8file(APPPATH, SCH_TERM_FILE, "0", true);
            TCPIP.Instance.SendMessage(new TCPCommand(Commands.SCHJOBSTARTED, "1") { IsProfileSpecific = false, ProfileName = profile });

            bool done;
            string kind;
            BackupSetType? type = util.GetBackupsetType(record.BackupsetName, record.username);
            BackupProcess backup = new BackupProcess(APPPATH, EXEPATH);
            if (type.HasValue && ServerKinds.TryGetValue(type.Value, out kind))
            {
                List<string> dump, items = new List<string>();
                done = RunServerBackup(record, kind, out dump);
                if (!done)
                    util.WriteAbortReason("schbackup", "3");
                if (done && !record.BackupsetName.EndsWith("[Local]", StringComparison.OrdinalIgnoreCase))
                {
                    // The set keeps its own items (a disk image set's drives) for its next run.
                    util.ReadBackupSetContent(record.BackupsetName, record.username, ref items);
                    util.WriteBackupSetContent(record.BackupsetName, record.username, dump);
                    backup.RunBackup(record, profile, true);
                    util.WriteBackupSetContent(record.BackupsetName, record.username, items);
                    done = Common("ErrMsg") == string.Empty && Common("ERRORCNT") == "0";
                }
                else
                    TCPIP.Instance.SendMessage(new BackupRestoreResult(done, string.Empty, string.Empty, "Backup", true, true, record.username) { ProfileName = profile });
            }
            else
            {
                backup.RunBackup(record, profile, true);
                done = Common("ErrMsg") == string.Empty && Common("ERRORCNT") == "0";
            }

            // The next run: an hour on, or the next of the record's days at the time of day of
            // this run.
            DateTime time;
            if (string.Equals(record.Frequency, "hourly", StringComparison.OrdinalIgnoreCase))
                record.Nexttransfer = DateTime.Now.AddHours(1).ToString(RunFormat, CultureInfo.InvariantCulture);
            else if (Scheduler.TryParseRun(record.Nexttransfer, out time))
                record.Nexttransfer = new SchUtil(APPPATH).pSch_Build_Date(string.Join(",", (record.Frequency ?? string.Empty).Where(char.IsDigit)), DateTime.Now, time);
            schedule.WriteSchData(record, record.username, immediate, false, false);
            util.ChangeSchFileData("0", string.Empty);
            TCPIP.Instance.SendMessage(new TCPCommand(Commands.SCHJOBSTARTED, "0") { IsProfileSpecific = false, ProfileName = profile });
            objUtil.Write_Scheduler_Trace("ScheduleRunner: record " + record.recordno + " ended " + (done ? "done" : "failed") + ", next run " + record.Nexttransfer);

            // mailnoti: "3" always, "2" on failure.
            if (!string.IsNullOrEmpty(record.Mailto) && (record.mailnoti == "3" || (record.mailnoti == "2" && !done)))
                new SendMail(APPPATH, EXEPATH).SendEMail(record.Mailto, record.username, record.BackupsetName, record.Actualtransfer, record.CuttOffTime, done,
                    started, DateTime.Now.ToString(), "backup", record.BackupsetName.EndsWith("[Local]", StringComparison.OrdinalIgnoreCase) || type == BackupSetType.LocalBackup);
        }

        /// <summary>
        /// Asks AdvMonitor for the set's backup as a program asks it (the command's lines: path,
        /// source, terminate file, kind, kind's value; then the admadv file) and waits for its
        /// outcome in admstatus: a disk image set a request per drive (as the disk image screen
        /// asks it), an entire-machine set its snapshots, an Exchange set the helper's database
        /// backup to the screen's destination. dump is what the set's backup then sends to the account
        /// (an entire-machine run that left no snapshot is not done).
        /// </summary>
        private bool RunServerBackup(GlobalType.Scheduledval record, string kind, out List<string> dump)
        {
            List<string> items = new List<string>();
            Hashtable set = advMonitor.ReadBackupSetData(record.username, record.BackupsetName, items);
            string path = new[] { set["BackupPath"] as string, set["LocalPath"] as string, kind == "Hyper-V" ? items.FirstOrDefault() : null }.FirstOrDefault(p => !string.IsNullOrEmpty(p))
                ?? APPPATH + IBCOMMON + "\\" + record.username + "\\" + record.BackupsetName;
            List<string[]> requests = new List<string[]>();
            if (kind == "DiskImage")
            {
                List<string> drives = new List<string>();
                objUtil.ReadBackupSetContent(record.BackupsetName, record.username, ref drives);
                foreach (string[] fields in drives.Select(d => d.Split('|')).Select(d => GarviNix.BackupRestore.DiskImageBackup.BackupRequest(EXEPATH, path, d[0], d.Length > 1 ? d[1] : string.Empty,
                    record.BackupsetName.StartsWith(Constants.DISKIMG_BKPSET_HDD, StringComparison.OrdinalIgnoreCase))))
                    requests.Add(new[] { path, string.Join("\b", fields.Take(8)), fields[8] });
                // The image folder as the imaging job resolves it (off Windows a drive letter is the drive's stand-in folder).
                path = path.TrimEnd('\\') + "\\" + ResourceDictionary.Resources.GetResource("IBIDDISKIMAGEDATA");
                path = System.IO.Path.DirectorySeparatorChar == '\\' ? path : WindowsVolumes.Volumes.Resolve(path) ?? path;
            }
            else if (kind == "MachineBackup")
                requests.Add(new[] { path, string.Join("\b", record.BackupsetName, path, EXEPATH, record.username), string.Empty });
            else if (kind == "Exchange Server")
            {
                // The Exchange screen's destination and database list of the set's mode (Local, Express or Online),
                // the destination with its trailing '\' and every '\' doubled, as the screen's own call has them.
                string mode = record.BackupsetName.EndsWith("[Local]", StringComparison.OrdinalIgnoreCase) ? "Local" : record.BackupsetName.EndsWith("[Express]", StringComparison.OrdinalIgnoreCase) ? "Express" : "Online";
                path = Common("APIEXCHANGE_" + mode.ToUpperInvariant());
                requests.Add(new[] { EXEPATH + "\\" + (Common("ExchVersion") == "2013" ? Constants.EXCH_2013_EXE : Constants.EXCH_2010_EXE),
                    ("1 \"" + APPPATH + IBCOMMON + "\\" + mode + "_" + Constants.EXCH_BKPSET_FILE + "\" \"" + path + "\\\"").Replace("\\", "\\\\"),
                    record.BackupsetName.StartsWith(Constants.EXCH_BRICK_BKPSET, StringComparison.OrdinalIgnoreCase) ? "1" : "0" });
            }
            else
                requests.Add(new[] { path, record.BackupsetName, kind == "VMware" ? set["LoginType"] as string : string.Empty });
            bool done = requests.Count > 0 && requests.All(r => RunServerRequest(r[0], r[1], kind, r[2]));
            dump = kind == "MachineBackup" ? Util.GetDrivesWithSnapshot(EXEPATH.TrimEnd('\\') + "\\globalpath.txt").Values.ToList() : new List<string> { path };
            return done && dump.Count > 0;
        }

        private bool RunServerRequest(string path, string source, string kind, string value)
        {
            string folder = APPPATH + IBCOMMON + "\\";
            string trigger = ResourceDictionary.Resources.GetResource(RKeys.ADMIN_ADV_FILE), status = ResourceDictionary.Resources.GetResource(RKeys.ADMSTATUS);
            Util.DeleteFileEx(folder + status);
            AdvanceBackup.AdvanceBackupInterface.AdvanceCmdParameters = string.Join("\n", path, source, SCH_TERM_FILE, kind, value);
            objUtil.WriteFile(folder, trigger, "1", Encoding.ASCII, false);
            while (!string.IsNullOrEmpty(AdvanceBackup.AdvanceBackupInterface.AdvanceCmdParameters))
                Thread.Sleep(1000);
            Util.DeleteFileEx(folder + trigger);
            string outcome = string.Empty;
            objUtil.Read_File(folder, status, ref outcome);
            return (outcome ?? string.Empty).Trim() == Constants.ADMBKPRUNNING || (outcome ?? string.Empty).Trim() == "1";
        }
    }
}
