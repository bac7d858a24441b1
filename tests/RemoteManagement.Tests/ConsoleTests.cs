using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web.Script.Serialization;
using CloudStandIn;
using GarviNix.TCP;
using GarviNix.Utility;
using Xunit;

namespace RemoteManagement.Tests
{
    /// <summary>
    /// The console's side: queries the computer answers, pushes it applies, what it reports.
    /// </summary>
    [Collection("Remote")]
    public class ConsoleTests
    {
        private readonly RemoteFixture remote;

        public ConsoleTests(RemoteFixture remote)
        {
            this.remote = remote;
        }

        private static object Content(Dictionary<string, object> frame)
        {
            return frame["content"];
        }

        private string LogFolder
        {
            get { return (remote.CommonFolder + remote.Profile + "\\Session\\LOGXML\\").Replace('\\', Path.DirectorySeparatorChar); }
        }

        /// <summary>A finished backup's summary record, as the engine driver leaves it.</summary>
        private string WriteLogRecord(DateTime start)
        {
            string session = "LOGFILE_" + Guid.NewGuid().ToString("N") + ".txt";
            remote.Settings.WriteToXMLFile(start, start.AddMinutes(1), remote.User, session, 1, 10, 10, 0, 0, "Backup", "Default BackupSet_" + remote.Profile);
            return session;
        }

        [Fact]
        public void TheConsoleAsksForTheLogsAndGetsTheRecordsOfTheProfile()
        {
            string session = WriteLogRecord(DateTime.Now.AddHours(-1));
            RemoteManageServer.Session link = remote.Session();

            link.Send("log", new Dictionary<string, object> { { "noofdays", "7" } }, "browser1");

            Dictionary<string, object> answer = link.WaitFor(f => (string)f["channel"] == "log" && f.ContainsKey("bid"), 20);
            Assert.NotNull(answer);
            Assert.Equal("browser1", answer["bid"]);
            Assert.Contains("logfile=\"" + session + "\"", (string)Content(answer));
        }

        [Fact]
        public void TheConsoleListsTheDefaultSetsFoldersAndItsPushChangesThem()
        {
            // The account's default set as the client makes it: "Default BackupSet_<profile>".
            string set = "Default BackupSet_" + Util.StripSpecialChars(remote.Profile);
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            string documents = Path.Combine(home, "Documents");
            remote.Settings.WriteBackupSetXML(set, remote.User, BackupSetType.BACKUP);
            remote.Settings.WriteBackupSetContent(set, remote.User, new[] { home });
            RemoteManageServer.Session link = remote.Session();

            link.Send("getdefaultbkpset", new Dictionary<string, object>(), "browser2");
            Dictionary<string, object> answer = link.WaitFor(f => (string)f["channel"] == "getdefaultbkpset", 20);
            Assert.NotNull(answer);
            Assert.Equal(new[] { home }, ((System.Collections.IEnumerable)Content(answer)).Cast<Dictionary<string, object>>().Select(item => (string)item["path"]));

            // The console's default-set push is what the client backs up next.
            link.Send("defaultbackupset", new[] { new Dictionary<string, object> { { "path", documents }, { "chk", "1" } } }, null);
            List<string> items = new List<string>();
            Assert.True(RemoteFixture.Eventually(() => remote.Settings.ReadBackupSetContent(set, remote.User, ref items) && items.SequenceEqual(new[] { documents }), 20));
        }

        [Fact]
        public void TheConsolesSettingsGoToTheLocalConfiguration()
        {
            RemoteManageServer.Session link = remote.Session();

            string before = remote.Read(remote.CommonFolder, RemoteFixture.R("IBWINIDRIVEINI"), RemoteFixture.R("ELMERAIDRIVE"), "CPUTHROTTLE");
            string throttle = before == "30" ? "70" : "30";
            string pattern = "*." + Guid.NewGuid().ToString("N").Substring(0, 6);

            link.Send("settings", new Dictionary<string, object> { { "slide_cputhrottle", throttle }, { "chk_bwlimit", throttle }, { "lst_exclude", new[] { pattern, "C:\\Temp\\" } } }, null);

            Assert.True(RemoteFixture.Eventually(() => remote.Read(remote.CommonFolder, RemoteFixture.R("IBWINIDRIVEINI"), RemoteFixture.R("ELMERAIDRIVE"), "CPUTHROTTLE") == throttle, 20));
            Assert.Equal(throttle, remote.Read(remote.UserFolder, RemoteFixture.R("IBWINSERVERINI"), RemoteFixture.R("ELMERAIDRIVE"), "chk_bwlimit"));
            string excludes = File.ReadAllText((remote.CommonFolder + "ExcludeItems.json").Replace('\\', Path.DirectorySeparatorChar));
            Assert.Contains(pattern, excludes);
        }

        [Fact]
        public void AFinishedBackupGoesToTheConsoleAndTheAdminAndTheAdminsSettingsComeBack()
        {
            RemoteManageServer.Session link = remote.Session();
            Assert.True(RemoteFixture.Eventually(() => remote.StatusPushes().Any(p => p.ContainsKey("at") && !p.ContainsKey("lbs")), 20));

            // As the background program reports a scheduled backup that ended.
            remote.Tcp.SendMessage(new BackupRestoreResult(true, string.Empty, "LOGFILE_x.txt", "schbackup", false, true, remote.User) { ProfileName = remote.Profile });

            Dictionary<string, object> status = link.WaitFor(f => (string)f["channel"] == "backupstatus", 30);
            Assert.NotNull(status);
            Assert.EndsWith("_0_0", (string)((Dictionary<string, object>)Content(status))["lbs"]);
            Dictionary<string, object> stop = link.WaitFor(f => (string)f["channel"] == "progress", 10);
            Assert.Equal("?stop", ((Dictionary<string, object>)Content(stop))["desc"]);
            Assert.True(RemoteFixture.Eventually(() => remote.StatusPushes().Any(p => p.ContainsKey("lbs") && p["lbs"].EndsWith("_0")), 20));

            // The admin propagates a setting and the default set to the account's computers. The set's
            // file can't be written the first time, so the set is applied when the same push comes again.
            string block = DateTime.Now.Ticks.ToString();
            string set = "Default BackupSet_" + remote.Profile;
            string setFile = (remote.UserFolder + remote.Settings.GetBackupsetFilename(set, remote.User, false) + ".txt").Replace('\\', Path.DirectorySeparatorChar);
            string documents = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents");
            File.Delete(setFile);
            Directory.CreateDirectory(setFile);
            string push = Util.CompressString("<item pusers=\"all\"/>\r\n<item type=\"bkpset\" key=\"Default BackupSet\" value=\"" + documents + "0\" id=\"" + block + "\"/>\r\n<item type=\"noti\" key=\"alerts\" value=\"" + block + "\" id=\"1\"/>");
            remote.Remote.Push(remote.User + "_295A88EC_master_prop_grp", push);
            Assert.True(RemoteFixture.Eventually(() => remote.Read(remote.UserFolder, RemoteFixture.R("IBWINSERVERINI"), RemoteFixture.R("ELMERAIDRIVE"), "MSPALERTBLOCK") == block, 60));
            Directory.Delete(setFile);
            remote.Remote.Push(remote.User + "_295A88EC_master_prop_grp", push);
            List<string> items = new List<string>();
            Assert.True(RemoteFixture.Eventually(() => remote.Settings.ReadBackupSetContent(set, remote.User, ref items) && items.SequenceEqual(new[] { documents }), 60));
        }

        /// <summary>The remote logs table of this computer, as the tables hold it.</summary>
        private List<Dictionary<string, string>> StoredLogs(string key)
        {
            lock (remote.Remote.Store)
            {
                object content;
                if (!remote.Remote.Store.TryGetValue(key, out content))
                    return new List<Dictionary<string, string>>();
                return new JavaScriptSerializer().Deserialize<List<Dictionary<string, string>>>((string)((Dictionary<string, object>)((System.Collections.IList)content)[0])["logdata"]);
            }
        }

        [Fact]
        public void EachNewLogJoinsTheStoredLogsOnceCappedAt500()
        {
            remote.Session();
            if (Directory.Exists(LogFolder))
                Directory.Delete(LogFolder, true);
            string key = remote.User + "|" + remote.Settings.GetUUID(true) + "|logs";
            // A long stored list (the whole list goes back with each new entry).
            string detail = new string('x', 200);
            List<Dictionary<string, string>> old = Enumerable.Range(0, 500).Select(i => new Dictionary<string, string> { { "logfile", "old" + i }, { "mpc", "pc" }, { "detail", detail } }).ToList();
            lock (remote.Remote.Store)
                remote.Remote.Store[key] = new object[] { new Dictionary<string, object> { { "logdata", new JavaScriptSerializer().Serialize(old) } } };

            List<string> sessions = new List<string>();
            for (int run = 0; run < 2; run++)
            {
                sessions.Insert(0, WriteLogRecord(DateTime.Now.AddMinutes(run - 10)));
                remote.Tcp.SendMessage(new BackupRestoreResult(true, string.Empty, sessions[0], "backup", false, false, remote.User) { ProfileName = remote.Profile });
                Assert.True(RemoteFixture.Eventually(() => StoredLogs(key)[0]["logfile"] == sessions[0], 40));
            }

            List<Dictionary<string, string>> stored = StoredLogs(key);
            Assert.Equal(500, stored.Count);
            Assert.Equal(sessions, stored.Take(2).Select(l => l["logfile"]));
            Assert.Equal(500, stored.Select(l => l["logfile"]).Distinct().Count());
            Assert.Equal("old0", stored[2]["logfile"]);
        }

        private static Dictionary<string, object> Progress(Dictionary<string, object> frame)
        {
            return (string)frame["channel"] == "progress" ? frame["content"] as Dictionary<string, object> : null;
        }

        /// <summary>A browser of the console opened on this computer.</summary>
        private RemoteManageServer.Session Browser()
        {
            RemoteManageServer.Session link = remote.Session();
            link.Send("list", new[] { new Dictionary<string, object> { { "path", "/ws/evsnotify/unit/" + remote.User + "/" + remote.Profile + "/browser1" } } }, null);
            return link;
        }

        [Fact]
        public void AClientBackupsProgressGoesToTheConsole()
        {
            RemoteManageServer.Session link = Browser();
            string set = "Progress set " + Guid.NewGuid().ToString("N").Substring(0, 6);
            remote.DefineSet(set, 20);

            remote.ClientBackup(set);

            Dictionary<string, object> file = link.WaitFor(f => Progress(f) != null && Progress(f).ContainsKey("fname") && ((string)Progress(f)["fname"]).Contains("file"), 60);
            Assert.NotNull(file);
            Assert.Equal("1", Progress(file)["prgtype"]);
            Assert.Equal(set, Progress(file)["bkpSetName"]);
            Assert.NotNull(link.WaitFor(f => (string)f["channel"] == "backupstatus", 60));
        }

        [Fact]
        public void TheConsolesBackupBacksUpTheSetsFiles()
        {
            RemoteManageServer.Session link = Browser();
            string set = "Console set " + Guid.NewGuid().ToString("N").Substring(0, 6);
            string folder = remote.DefineSet(set, 3);

            link.Send("backup", new Dictionary<string, object> { { "backupsetname", set } }, null);

            Assert.NotNull(link.WaitFor(f => Progress(f) != null && (string)Progress(f)["desc"] == "MSG_PREP_FILE_LIST" && (string)Progress(f)["bkpSetName"] == set, 20));
            Assert.NotNull(link.WaitFor(f => (string)f["channel"] == "backupstatus", 60));
            for (int i = 0; i < 3; i++)
                Assert.Equal("content " + i, File.ReadAllText(remote.Stored(Path.Combine(folder, "file" + i + ".txt"))));
        }

        [Fact]
        public void TheConsolesStopOfAllBackupsStopsTheRunningOneAndTellsTheConsole()
        {
            RemoteManageServer.Session link = remote.Session();
            // No browser looks on, so the run's progress does not go out (ahead of the stop).
            link.Send("list", new object[0], null);
            string set = "Long set " + Guid.NewGuid().ToString("N").Substring(0, 6);
            remote.DefineSet(set, 3000);
            remote.ClientBackup(set);
            Assert.NotNull(link.WaitFor(f => Progress(f) != null && (string)Progress(f)["desc"] == "?start", 60));

            link.Send("stopallbackup", string.Empty, "browser1");

            // The stop of each kind of run (scheduled backup, backup, restore), where the console
            // reads progress.
            foreach (string kind in new[] { "2", "1", "3" })
                Assert.NotNull(link.WaitFor(f => Progress(f) != null && (string)Progress(f)["desc"] == "?stop" && (string)Progress(f)["prgtype"] == kind, 20));
            Assert.NotNull(link.WaitFor(f => (string)f["channel"] == "backupstatus", 60));
        }

        [Fact]
        public void AnOnlineRestoreFromTheConsoleRestoresTheFiles()
        {
            // Files a backup stored for the account.
            string folder = Path.Combine(remote.Files, Guid.NewGuid().ToString("N").Substring(0, 8));
            foreach (string name in new[] { "a.txt", "sub/b.txt" })
            {
                string stored = remote.Stored(Path.Combine(folder, name));
                Directory.CreateDirectory(Path.GetDirectoryName(stored));
                File.WriteAllText(stored, "stored " + name);
            }
            string destination = Path.Combine(remote.Files, "restored" + Guid.NewGuid().ToString("N").Substring(0, 6)) + "/";
            RemoteManageServer.Session link = Browser();

            link.Send("restore", new Dictionary<string, object> { { "files", folder + "/a.txt\r\n" + folder + "/sub/" }, { "destination", destination } }, "browser1");

            Dictionary<string, object> answer = link.WaitFor(f => (string)f["channel"] == "restore", 20);
            Assert.NotNull(answer);
            Assert.Equal("success", answer["content"]);
            Assert.True(RemoteFixture.Eventually(() => File.Exists(Path.Combine(destination, "a.txt")) && File.Exists(Path.Combine(destination, "sub", "b.txt")), 60));
            Assert.Equal("stored a.txt", File.ReadAllText(Path.Combine(destination, "a.txt")));
        }

        [Fact]
        public void APushedScheduleKeepsItsDays()
        {
            RemoteManageServer.Session link = remote.Session();
            string set = "Default BackupSet_" + remote.Profile;
            // The daily schedule the client saved.
            GarviNix.Scheduler.SchBackup schedules = new GarviNix.Scheduler.SchBackup(remote.AppPath, remote.ExePath);
            GlobalType.Scheduledval record = new GlobalType.Scheduledval { recordno = "7", BackupsetName = set, username = remote.User, Frequency = "1234567", Nexttransfer = DateTime.Now.AddHours(1).ToString("MM-dd-yyyy H:mm:ss", System.Globalization.CultureInfo.InvariantCulture), ProfileUser = remote.Profile };
            schedules.WriteSchData(record, remote.User);

            link.Send("scheduler", new[] { new Dictionary<string, object> { { "bksetname", set }, { "freq", "135" }, { "nxttrftime", "10:30:00" } } }, null);

            Func<GlobalType.Scheduledval> stored = () =>
            {
                GarviNix.Scheduler.SchBackup reader = new GarviNix.Scheduler.SchBackup(remote.AppPath, remote.ExePath);
                GlobalType.Scheduledval first = new GlobalType.Scheduledval();
                int count = 0;
                reader.LoadSchData(ref first, true, false, false, ref count);
                return reader.m_schlist.FirstOrDefault(s => s.BackupsetName == set && s.username == remote.User);
            };
            Assert.True(RemoteFixture.Eventually(() => stored().Nexttransfer != record.Nexttransfer, 20));
            Assert.Equal("135", stored().Frequency);
            Assert.Equal("135", stored().ScheduledForDay);

            // A stop of one set leaves the next set of the same request scheduled.
            schedules.WriteSchData(record, remote.User);
            link.Send("scheduler", new[] { new Dictionary<string, object> { { "bksetname", "LocalBackupSet_" + remote.Profile }, { "freq", "" } }, new Dictionary<string, object> { { "bksetname", set }, { "freq", "246" } } }, null);
            Assert.True(RemoteFixture.Eventually(() => stored().Frequency == "246", 20));
        }

        [Fact]
        public void TheConsolesDisableClosesTheLink()
        {
            RemoteManageServer.Session link = remote.Session();
            try
            {
                link.Send("unitstatus", new Dictionary<string, object> { { "dk", "1" } }, null);

                Assert.True(RemoteFixture.Eventually(() => !link.IsOpen, 30));
                Assert.Equal("0", remote.Read(remote.UserFolder, RemoteFixture.R("IBWINSERVERINI"), RemoteFixture.R("ELMERAIDRIVE"), "RemoteManage"));
            }
            finally
            {
                // Turned on again, as the tray does.
                remote.Settings.WriteUserProfile(remote.UserFolder, RemoteFixture.R("IBWINSERVERINI"), RemoteFixture.R("ELMERAIDRIVE"), "RemoteManage", string.Empty);
                remote.Tcp.SendMessage(new RemoteManageStatusCommand(remote.User, "1"));
                Thread.Sleep(1000);
                remote.Tcp.SendMessage(new RemoteManageStatusCommand(remote.User, "0"));
            }
            Assert.NotSame(link, remote.Session());
        }
    }
}
