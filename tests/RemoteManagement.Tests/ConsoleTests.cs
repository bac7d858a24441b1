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

            Dictionary<string, object> answer = link.WaitFor(f => (string)f["channel"] == "log", 20);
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

            // The admin propagates a setting to the account's computers.
            string block = DateTime.Now.Ticks.ToString();
            remote.Remote.Push(remote.User + "_295A88EC_master_prop_grp", Util.CompressString("<item pusers=\"all\"/>\r\n<item type=\"noti\" key=\"alerts\" value=\"" + block + "\" id=\"1\"/>"));
            Assert.True(RemoteFixture.Eventually(() => remote.Read(remote.UserFolder, RemoteFixture.R("IBWINSERVERINI"), RemoteFixture.R("ELMERAIDRIVE"), "MSPALERTBLOCK") == block, 60));
        }

        [Fact]
        public void TheNewestLogJoinsTheStoredLogsCappedAt500()
        {
            RemoteManageServer.Session link = remote.Session();
            if (Directory.Exists(LogFolder))
                Directory.Delete(LogFolder, true);
            string newest = WriteLogRecord(DateTime.Now);
            string key = remote.User + "|" + remote.Settings.GetUUID(true) + "|logs";
            List<Dictionary<string, string>> old = Enumerable.Range(0, 500).Select(i => new Dictionary<string, string> { { "logfile", "old" + i }, { "mpc", "pc" } }).ToList();
            JavaScriptSerializer json = new JavaScriptSerializer();
            lock (remote.Remote.Store)
                remote.Remote.Store[key] = new object[] { new Dictionary<string, object> { { "logdata", json.Serialize(old) } } };

            remote.Tcp.SendMessage(new BackupRestoreResult(true, string.Empty, newest, "backup", false, false, remote.User) { ProfileName = remote.Profile });

            List<Dictionary<string, string>> stored = null;
            Assert.True(RemoteFixture.Eventually(() =>
            {
                lock (remote.Remote.Store)
                {
                    System.Collections.IList content = (System.Collections.IList)remote.Remote.Store[key];
                    stored = json.Deserialize<List<Dictionary<string, string>>>((string)((Dictionary<string, object>)content[0])["logdata"]);
                }
                return stored[0]["logfile"] == newest;
            }, 40));
            Assert.Equal(500, stored.Count);
            Assert.Equal("old0", stored[1]["logfile"]);
            Assert.Equal("old498", stored[499]["logfile"]);
        }
    }
}
