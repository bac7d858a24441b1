using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BackupTray;
using BackupTray.Forms;
using GarviNix.TCP;
using GarviNix.Utility;
using UserControls;
using UserControls.Utility;
using Xunit;
using GarviNix.Log;
using ProgressBar = System.Windows.Forms.ProgressBar;

namespace BackupTray.Tests
{
    /// <summary>
    /// The tray's jobs, each from its menu, window or a message of the service, as the tray runs
    /// against the running service.
    /// </summary>
    [Collection("Tray")]
    public class TrayJobsTests
    {
        private readonly TrayFixture f;

        public TrayJobsTests(TrayFixture fixture)
        {
            f = fixture;
            f.Client.Forget();
        }

        private static string Text(string key)
        {
            return LocalizationUtility.GetLocalizedMessage(key);
        }

        private string Read(string dataFile)
        {
            string path = f.DataFile(dataFile);
            return File.Exists(path) ? File.ReadAllText(path).Trim('\uFEFF', ' ', '\r', '\n') : null;
        }

        private string[] ClientStarts()
        {
            string path = Path.Combine(f.BinPath, "client-starts.txt");
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        private void RunningScheduledJob()
        {
            f.Client.Send(new ProgressResponse("", "1::<item fname=\"report.docx\" bckstart=\"0\" totpers=\"42\" cumsize=\"1 MB\" trfrate=\"2 MB/s\" telapse=\"00:00:10\" tleft=\"00:00:14\"/>", OpType.ScheduleBackup, f.User, "engine"));
            Assert.True(TrayFixture.WaitUntil(() => f.Field<Dictionary<string, string>>("IniParams")["SCHJOBSTARTED"] == "1", 20), "the scheduled job's progress reaches the tray");
        }

        private void JobStopped()
        {
            f.Client.Send(new ProgressResponse("", "1::stop", OpType.ScheduleBackup, f.User, "engine"));
            Assert.True(TrayFixture.WaitUntil(() => f.Field<Dictionary<string, string>>("IniParams")["SCHJOBSTARTED"] == "0", 20));
        }

        [Fact]
        public void StartsInEachModeAndASecondStartInTheProfileExits()
        {
            try
            {
                // Modes without a window: "remote" as the second argument closes the tray once it
                // has loaded.
                string trace = f.DataFile(TrayFixture.R("IBCOMMON") + "\\Trace\\Trace.txt");
                Func<int> loaded = () => File.Exists(trace) ? File.ReadAllLines(trace).Count(l => l.Contains("Closing preference in   preference load")) : 0;
                int before = loaded();
                // One after the other: a tray of this profile ends at its start while another runs.
                string[] hidden = { "min", "mini", "mininstall", "minremotepc", "senderr" };
                foreach (string mode in hidden)
                {
                    Process tray = f.StartProgram("BriveDorTray.exe", mode + " remote");
                    try
                    {
                        Assert.True(tray.WaitForExit(120000), "the tray started in a mode loads and closes itself");
                    }
                    finally
                    {
                        if (!tray.HasExited)
                            tray.Kill();
                    }
                }
                Assert.Equal(hidden.Length, loaded() - before);

                // As the main window starts it at each start: while a tray of the profile runs, a
                // second one ends at its start.
                f.Client.Forget();
                Process first = f.StartProgram("BriveDorTray.exe", "min");
                try
                {
                    Assert.NotNull(f.Client.WaitFor<TCPCommand>(c => c.Command == Commands.ChangeTrayLogo, 60));
                    Process again = f.StartProgram("BriveDorTray.exe", "min");
                    Assert.True(again.WaitForExit(60000), "the profile's second tray ends");
                    Assert.False(first.HasExited);
                }
                finally
                {
                    first.Kill();
                    first.WaitForExit();
                }

                // Modes that open the window (the proxy settings) before it loads.
                // (Other programs on the display may show windows of the same title.)
                int others = X11Windows.Shown(Util.ProductName);
                foreach (string mode in new[] { "pref", "proxytab", "excltab" })
                {
                    Process tray = f.StartProgram("BriveDorTray.exe", mode);
                    try
                    {
                        Assert.True(TrayFixture.WaitUntil(() => X11Windows.Shown(Util.ProductName) == others + 1, 60), "the tray's window shows in mode " + mode);
                    }
                    finally
                    {
                        tray.Kill();
                        tray.WaitForExit();
                    }
                    Assert.True(TrayFixture.WaitUntil(() => X11Windows.Shown(Util.ProductName) == others, 30));
                }
            }
            finally
            {
                // The trays started here took this profile's place at the service: the tray here
                // registers again, as after a reconnection.
                f.Run("client_clientConnected", null, EventArgs.Empty);
            }

            // The tray of this profile runs here (it holds the profile's mutex): a second start ends
            // at once and opens no window.
            MethodInfo main = typeof(Preferences).Assembly.GetType("BackupTray.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            Thread second = new Thread(() => main.Invoke(null, new object[] { new string[] { "min" } }));
            second.SetApartmentState(ApartmentState.STA);
            second.Start();
            Assert.True(second.Join(20000), "the second start exits");
            Assert.Equal(1, f.UI(() => Application.OpenForms.OfType<Preferences>().Count()));
        }

        [Fact]
        public void StaysConnectedShowsProgressAndTheStatusTooltip()
        {
            // The 120 s ping: the service answers it, so nothing stays pending.
            f.Run("servicetestertimer_Elapsed", null, null);
            Assert.True(TrayFixture.WaitUntil(() => f.UI(() => f.Field<List<string>>("serveractivecalls").Count == 0), 20), "the service answers the ping");
            Assert.False(f.Field<bool>("ServiceStopped"));

            // A scheduled backup's progress from the engine, through the service.
            RunningScheduledJob();
            frmbkpProgress progress = f.Field<frmbkpProgress>("frmProgress");
            Assert.True(TrayFixture.WaitUntil(() => f.UI(() => TrayFixture.Member<ProgressBar>(progress, "prgBackup").Value == 42), 20), "the progress reaches the window");
            Assert.Equal("report.docx", f.UI(() => TrayFixture.Member<Label>(progress, "lblFile").Text));
            Assert.Contains("42%", f.Field<string>("strBalloonTipText"));

            // Show Progress opens the tray's window; while a main window runs for this profile the
            // item is off (that window shows the progress).
            bool mainWindow = Util.IsExeRunning(TrayFixture.R("GUI_EXE_NAME"), Util.GetCurrentProfilename());
            f.Click("mnu_ViewProgress_1");
            Assert.Equal(!mainWindow, f.UI(() => progress.Visible));
            f.UI(() => progress.Hide());

            // The status tooltip while the job runs.
            f.Run("notifyIconTray_MouseMove", null, null);
            Assert.Equal(Text("MSG_SCHJOB_PRGS"), f.UI(() => f.Field<NotifyIcon>("notifyIconTray").Text));

            // A balloon when the service reports the computer registered.
            f.Client.Send(new TCPCommand(Commands.SuccessfulRegistration, string.Empty));
            Assert.True(TrayFixture.WaitUntil(() => f.UI(() => f.Field<NotifyIcon>("notifyIconTray").BalloonTipText).StartsWith("Encryption key has been configured"), 20), "the balloon shows");
            JobStopped();

            // During an interactive backup Show Progress starts the main window and waits for it;
            // one that never runs under this profile (the recorder ends at once) ends the wait.
            f.Client.Send(new TCPCommand(Commands.InteractiveStarted, "1"));
            Assert.True(TrayFixture.WaitUntil(() => f.Field<Dictionary<string, string>>("IniParams")["InteractiveRunning"] == "1", 20));
            Assert.True(f.Tray.BeginInvoke(new Action(() => f.Click("mnu_ViewProgress_1"))).AsyncWaitHandle.WaitOne(30000), "the click returns");
            Assert.Null(f.Client.WaitFor(Commands.SHOWPROGRESS, 1));
            f.Client.Send(new TCPCommand(Commands.InteractiveStarted, "0"));
        }

        [Fact]
        public void OpensTheMainWindowItsSchedulerTabAndSettings()
        {
            File.Delete(Path.Combine(f.BinPath, "client-starts.txt"));
            f.Click("mnuLaunchBriveDor");
            Assert.True(TrayFixture.WaitUntil(() => ClientStarts().Length == 1, 30), "the main window starts");
            f.Click("mnuEditScheduler");
            Assert.True(TrayFixture.WaitUntil(() => ClientStarts().Length == 2, 30));
            f.Click("mnuSettings");
            Assert.True(TrayFixture.WaitUntil(() => ClientStarts().Length == 3, 30));
            Assert.Equal(new[] { "", "schtab", "settings" }, ClientStarts().Select(l => l.Trim()).OrderBy(l => l).ToArray());
            Assert.NotNull(f.Client.WaitFor(Commands.ShowSettings));
        }

        [Fact]
        public void PausesStopsDisablesAndStopsAllBackups()
        {
            RunningScheduledJob();
            f.Common("PAUSEBACKUP_SCH", "0");
            f.Click("mnuPauseBackup");
            Assert.Equal("1", f.Common("PAUSEBACKUP_SCH"));
            Assert.Equal(PauseType.Backup, f.Client.WaitFor<PauseCommand>(p => p.Contents == "1").Pausetype);
            f.Click("mnuPauseBackup");
            Assert.Equal("0", f.Common("PAUSEBACKUP_SCH"));
            Assert.NotNull(f.Client.WaitFor<PauseCommand>(p => p.Contents == "0"));

            // Stop the running job: the term files tell the engine.
            File.Delete(f.DataFile(TrayFixture.R("scheduletermfile")));
            f.Click("mnuStopSchBackup");
            Assert.Equal("3", Read(TrayFixture.R("scheduletermfile")));
            Assert.Equal("3", Read(TrayFixture.R("schedulerestoretermfile")));
            JobStopped();

            f.Common("DisableAllSchdulers", "0");
            f.Click("mnuDisableBackupSch");
            Assert.Equal("1", f.Common("DisableAllSchdulers"));
            Assert.NotNull(f.Client.WaitFor<TCPCommand>(c => c.Command == Commands.CMD_DISABLE_ALL_SCHEDULERS && c.Contents == "1"));
            f.Click("mnuDisableBackupSch");
            Assert.Equal("0", f.Common("DisableAllSchdulers"));
            Assert.NotNull(f.Client.WaitFor<TCPCommand>(c => c.Command == Commands.CMD_DISABLE_ALL_SCHEDULERS && c.Contents == "0"));

            // Stop all backups for 1 h, 12 h, 1 day, then resume.
            f.Common("EnableStopAllBackupsInTray", "1");
            foreach (KeyValuePair<string, int> item in new Dictionary<string, int> { { "mnuSkipBackup1hour", 1 }, { "mnuSkipBackup12hour", 12 }, { "mnuSkipBackup1day", 24 } })
            {
                File.Delete(f.DataFile("backup_term_" + f.User + ".txt"));
                f.Click(item.Key);
                DateTime until = Util.LongtoDatetime(f.Settings.GetBackupStopTime(BackupStopTimeCategory.StopAllBackup)).Value;
                Assert.InRange(until, DateTime.Now.AddHours(item.Value).AddMinutes(-2), DateTime.Now.AddHours(item.Value));
                Assert.Equal("3", Read("backup_term_" + f.User + ".txt"));
                Assert.Equal("3", Read("Localbackup_term_" + f.User + ".txt"));
                Assert.True(f.UI(() => f.Field<ToolStripMenuItem>("mnuResumeBackup").Available), "the menu offers Resume");
            }
            f.Click("mnuResumeBackup");
            Assert.True(f.Settings.IsBackupStopExpired(BackupStopTimeCategory.StopAllBackup));
            f.UI(() => f.Field<ContextMenuStrip>("mnuTray").Hide());
            f.Click("mnuResumeBackup");
            Assert.True(f.UI(() => f.Field<ToolStripMenuItem>("mnuSkipBackup").Available), "the menu offers Stop again");
            // A translated caption stops backups for the item's own hours too.
            f.UI(() => f.Field<ToolStripMenuItem>("mnuSkipBackup12hour").Text = "Pendant 12 heures");
            f.Click("mnuSkipBackup12hour");
            Assert.InRange(Util.LongtoDatetime(f.Settings.GetBackupStopTime(BackupStopTimeCategory.StopAllBackup)).Value, DateTime.Now.AddHours(12).AddMinutes(-2), DateTime.Now.AddHours(12));
            f.Click("mnuResumeBackup");
            f.Common("EnableStopAllBackupsInTray", "0");
        }

        /// <summary>
        /// The service's runner leaves a due job alone while the tray has all schedules disabled,
        /// and runs it (telling the tray) once they are enabled again.
        /// </summary>
        [Fact]
        public void DisablingAllSchedulesKeepsADueJobFromRunning()
        {
            GarviNix.Scheduler.SchBackup schedule = new GarviNix.Scheduler.SchBackup(f.AppPath, f.BinPath);
            Func<GlobalType.Scheduledval> job = () =>
            {
                GlobalType.Scheduledval first = new GlobalType.Scheduledval();
                int count = 0;
                schedule.LoadSchData(ref first, true, false, false, ref count);
                return schedule.m_schlist.First(r => r.username == f.User);
            };
            f.Common("DisableAllSchdulers", "0");
            f.Click("mnuDisableBackupSch");
            Assert.Equal("1", f.Common("DisableAllSchdulers"));
            // The first sign-in's daily job, due now.
            GlobalType.Scheduledval record = job();
            record.Nexttransfer = DateTime.Now.AddSeconds(-1).ToString("MM-dd-yyyy H:mm:ss", CultureInfo.InvariantCulture);
            schedule.WriteSchData(record, f.User);

            // Two of the runner's passes.
            Assert.Null(f.Client.WaitFor<TCPCommand>(c => c.Command == Commands.SCHJOBSTARTED && c.Contents == "1", 45));
            Assert.Equal(record.Nexttransfer, job().Nexttransfer);

            f.Click("mnuDisableBackupSch");
            Assert.Equal("0", f.Common("DisableAllSchdulers"));
            Assert.NotNull(f.Client.WaitFor<TCPCommand>(c => c.Command == Commands.SCHJOBSTARTED && c.Contents == "1", 60));
            Assert.True(TrayFixture.WaitUntil(() => job().Nexttransfer != record.Nexttransfer, 60), "the next run is written back");
            Assert.Equal(record.BackupsetName, f.Common("LastSchBkpset"));
        }

        [Fact]
        public void ManagesTheScheduledJobs()
        {
            // The main window's Manage Scheduled Jobs (the service's command) with the main window,
            // another program's, on the display: the manager opens centred on it, a job chosen.
            Action closeMain = X11Windows.Open(Util.ProductName, 40, 30, 700, 500);
            try
            {
                f.Client.Send(new TCPCommand(Commands.MANAGE_SCHEDULED_JOBS, string.Empty));
                ManageScheduler shown = f.OpenForm<ManageScheduler>();
                Assert.NotNull(shown);
                Assert.Equal("390,280", f.UI(() => (shown.Left + shown.Width / 2) + "," + (shown.Top + shown.Height / 2)));
                Assert.Equal(f.UI(() => shown.ManageSch.Sch_list_lv.Items[0].Text), f.UI(() => shown.ManageSch.Sch_list_lv.SelectedItems[0].Text));
                f.UI(() => shown.Close());
            }
            finally
            {
                closeMain();
            }

            f.Click("mnuManageAllSchJob");
            ManageScheduler manager = f.OpenForm<ManageScheduler>();
            Assert.NotNull(manager);
            Assert.True(f.UI(() => manager.ManageSch.Sch_list_lv.Items.Count) > 0, "the account's scheduled jobs are listed");
            string set = f.UI(() => manager.ManageSch.CurrentBackupsetName);
            Assert.Equal(f.UI(() => manager.ManageSch.Sch_list_lv.Items[0].Text), set);

            DateTime time = DateTime.Today.AddHours(21).AddMinutes(17);
            f.UI(() =>
            {
                manager.ManageSch.SchDateTime = time;
                ((Button)manager.Controls["btnSave"]).PerformClick();
            });
            GlobalType.Scheduledval record = new GlobalType.Scheduledval();
            int count = 0;
            GarviNix.Scheduler.SchBackup schedule = new GarviNix.Scheduler.SchBackup(f.AppPath, f.BinPath);
            schedule.LoadSchData(ref record, true, false, false, ref count);
            Assert.Contains(schedule.m_schlist, r => r.BackupsetName == set && r.Actualtransfer.EndsWith(" 21:17:00"));
            Assert.NotNull(f.Client.WaitFor<RemoteManageSchCommand>(c => true));
            f.UI(() => manager.Close());
            Assert.False(f.UI(() => manager.Visible));
        }

        [Fact]
        public void TurnsContinuousProtectionAndRemoteManagementOnAndOff()
        {
            f.Common("CDPCHECKED", "0");
            f.UI(() => f.Field<ToolStripMenuItem>("mnuCDP").Checked = false);
            Assert.Equal(Util.GetMsg(Text("MSG_ENABLECDPOPTION"), TrayFixture.R("CDPLimit")), f.Answer(() => f.Run("mnuCDP_Click", null, null), DialogResult.Yes));
            Assert.Equal("1", f.Common("CDPCHECKED"));
            Assert.NotNull(f.Client.WaitFor<TCPCommand>(c => c.Command == Commands.SERVICE_CDP && c.Contents == "1"));
            Assert.NotNull(f.Client.WaitFor<RemoteManageSettingsCommand>(c => true));
            Assert.Equal(Text("MSG_DISABLECDPOPTION"), f.Answer(() => f.Run("mnuCDP_Click", null, null), DialogResult.Yes));
            Assert.Equal("0", f.Common("CDPCHECKED"));
            Assert.NotNull(f.Client.WaitFor<TCPCommand>(c => c.Command == Commands.SERVICE_CDP && c.Contents == "0"));

            // An account of the web console (not the engine's own "ibwin" kind).
            string type = f.Account("ACCTYPE");
            f.Account("ACCTYPE", "IBSYNC");
            f.UI(() => f.Field<ToolStripMenuItem>("mnuWebManagement").Checked = false);
            f.Run("mnuWebManagement_Click", null, null);
            Assert.Equal("1", f.Account("RemoteManage"));
            Assert.NotNull(f.Client.WaitFor<RemoteManageStatusCommand>(c => c.Contents == "0"));
            Assert.Equal(Text("MSG_REMOTEMANAGE"), f.Answer(() => f.Run("mnuWebManagement_Click", null, null), DialogResult.Yes));
            Assert.Equal("0", f.Account("RemoteManage"));
            Assert.NotNull(f.Client.WaitFor<RemoteManageStatusCommand>(c => c.Contents == "1"));
            f.Account("ACCTYPE", type);
        }

        [Fact]
        public void ViewsTheLogsByPeriodAndDeletesOne()
        {
            string folder = f.DataFile(TrayFixture.R("IBCOMMON") + "\\" + Util.CurrentUser(f.AppPath) + "\\Session\\LOGXML\\");
            Directory.CreateDirectory(folder);
            List<string> files = new List<string>();
            foreach (int daysAgo in new[] { 2, 10, 20, 60, 400 })
            {
                string file = Path.Combine(folder, "tray_" + f.User + "_" + daysAgo + ".xml");
                File.WriteAllText(file, "<record><username>" + f.User + "</username><optype>backup</optype><DateTime>"
                    + DateTime.Now.AddDays(-daysAgo).ToString("MM-dd-yyyy H:mm:ss", CultureInfo.InvariantCulture)
                    + "</DateTime><duration>00:01:00</duration><status>1</status><files>3</files></record>");
                files.Add(file);
            }
            try
            {
                f.Click("mnuViewLogs_TrayCMItem");
                ViewLogsThin viewer = f.OpenForm<ViewLogsThin>();
                Assert.NotNull(viewer);
                LogViewer logs = TrayFixture.Member<LogViewer>(viewer, "logViewer");
                ListView list = TrayFixture.Member<ListView>(logs, "lvwLogs");
                ComboBox filter = TrayFixture.Member<ComboBox>(viewer, "FilterLogFiles_LV");
                Func<int> mine = () => f.UI(() => list.Items.Cast<ListViewItem>().Count(i => files.Contains(((KeyValuePair<string, XmlLogRecord>)i.Tag).Key)));
                // 1 week, 2 weeks, 1 month, all.
                int[] expected = { 1, 2, 3, 5 };
                for (int index = 0; index < expected.Length; index++)
                {
                    f.UI(() => filter.SelectedIndex = index);
                    Assert.Equal(expected[index], mine());
                }

                f.UI(() => list.Items.Cast<ListViewItem>().First(i => ((KeyValuePair<string, XmlLogRecord>)i.Tag).Key == files[0]).Selected = true);
                Assert.Equal(Text("MSG_DELETE_RECORD_CONFIRM"), f.Answer(() => TrayFixture.Member<ToolStripMenuItem>(logs, "mnuDelete").PerformClick(), DialogResult.Yes));
                Assert.False(File.Exists(files[0]));
                Assert.Equal(4, mine());
                Assert.NotNull(f.Client.WaitFor<RemoteManageLogCommand>(c => true));
                f.UI(() => viewer.Hide());
            }
            finally
            {
                files.ForEach(File.Delete);
            }
        }

        [Fact]
        public void SendsAnErrorReport()
        {
            f.Click("mnuSendErrReport");
            SendErrorReport report = f.OpenForm<SendErrorReport>();
            Assert.NotNull(report);
            Func<string, TextBox> box = name => (TextBox)report.Controls[name];
            Button send = (Button)f.UI(() => report.Controls["btnSend"]);
            f.UI(() => box("txtEmail").Text = string.Empty);
            Assert.Equal(Text("MSG_ENTER_EMAIL"), f.Answer(() => send.PerformClick(), DialogResult.OK));
            f.UI(() => box("txtEmail").Text = "not an address");
            Assert.Equal(Text("MSG_VALID_EMAIL"), f.Answer(() => send.PerformClick(), DialogResult.OK));
            f.UI(() =>
            {
                box("txtEmail").Text = "owner@mail.example";
                box("txtTicketNo").Text = "4711";
                box("txtMessage").Text = "The scheduled backup did not run.";
            });
            Assert.Equal(Text("MSG_ERR_REPORT_SENT"), f.Answer(() => send.PerformClick(), DialogResult.OK));
            Dictionary<string, string> sent = f.Cloud.Get<List<Dictionary<string, string>>>("mail.reports").Last();
            Assert.Equal(f.User, sent["uid"]);
            Assert.Equal("The scheduled backup did not run.", sent["message"]);
            Assert.Contains("[#4711]", sent.Values.First(v => v.Contains("error report")));
            Assert.Equal("owner@mail.example", f.Account("EmailSendErrRep"));
        }

        [Fact]
        public void SetsTheEncryptionKeyAndPromptsAnEmptyPlan()
        {
            f.Account("KEYSTATUS", "NOT SET");
            f.Account("KEYTYPE", string.Empty);
            f.Account("QUOTASERVER", "http://127.0.0.1:" + f.CloudPort);
            Dictionary<string, string> states = f.Cloud.Get<Dictionary<string, string>>("account.states");
            lock (states) states[f.User] = "newkey";
            File.Delete(CloudStandIn.AccountKeys.File(f.User));
            try
            {
                f.Tray.BeginInvoke(() => f.Click("mnuEncryptionForm"));
                EncryptionForm form = f.OpenForm<EncryptionForm>();
                Assert.NotNull(form);
                f.UI(() =>
                {
                    ((RadioButton)form.Controls["rbPrivateKey"]).Checked = true;
                    form.Controls["txtPvtKey"].Text = "trayKey42";
                    form.Controls["txtPvtKeyCnf"].Text = "trayKey42";
                    ((Button)form.Controls["btnContinue"]).PerformClick();
                });
                Assert.True(TrayFixture.WaitUntil(() => !f.UI(() => form.Visible), 20), "the form closes once the key is set");
                Assert.Equal("PRIVATE", CloudStandIn.AccountKeys.Kind(f.User));
                Assert.Equal("SET", f.Account("KEYSTATUS"));
                Assert.Equal("PRIVATE", f.Account("KEYTYPE"));
                Assert.Equal("trayKey42", f.Client.WaitFor(Commands.LoginContinue).Contents);
                string key = string.Empty;
                Assert.Equal(0, f.Tray.SetGetPvtKey(f.Settings, ref key));
                Assert.Equal("trayKey42", key);
            }
            finally
            {
                f.Account("KEYSTATUS", "SET");
                f.Account("KEYTYPE", "DEFAULT");
                lock (states) states.Remove(f.User);
                File.Delete(CloudStandIn.AccountKeys.File(f.User));
            }

            // The service finds the backup plan empty.
            f.Client.Send(new TCPCommand(Commands.EmptyPlan, string.Empty));
            NotifyEmptyPlan prompt = f.OpenForm<NotifyEmptyPlan>();
            Assert.NotNull(prompt);
            f.UI(() => ((Button)prompt.Controls["btnOk"]).PerformClick());
            Assert.True(TrayFixture.WaitUntil(() => !f.UI(() => prompt.Visible), 20));
            Assert.Equal("0", f.Common("ShowEmptyBackupPlanForm"));
        }

        [Fact]
        public void ChecksForUpdatesAndOpensTheAccountLinks()
        {
            Dictionary<string, string> release = f.Cloud.Get<Dictionary<string, string>>("release");
            lock (release) release.Clear();
            Assert.Equal(Util.GetMsg(Text("MSG_LATESTVERSION"), Util.ProductName), f.Answer(() => f.Click("mnuCheckForUpdate"), DialogResult.OK));
            lock (release)
            {
                release["version"] = "99.0.0.0";
                release["link"] = "http://127.0.0.1:" + f.CloudPort + "/setup.exe";
            }
            Assert.Equal(Util.GetMsg(Text("MSG_UPGRADETOLATEST"), Util.ProductName), f.Answer(() => f.Click("mnuCheckForUpdate"), DialogResult.No));
            lock (release) release.Clear();

            // Each link signs in on the web with the account and gets a token for the page.
            f.Common("StatusKey", "1");
            List<Dictionary<string, string>> tokens = f.Cloud.Get<List<Dictionary<string, string>>>("web.tokens");
            f.Click("mnuBriveDorWebsite");
            f.Click("mnuReferral");
            f.UI(() => f.Field<CustomButton>("btnUpgrade").PerformClick());
            f.Run("lblChangePswd_Click", null, EventArgs.Empty);
            lock (tokens)
            {
                string[] pages = tokens.Where(t => t["user"] == f.User).Select(t => t["op_type"]).ToArray();
                Assert.Equal(new[] { "home", "pwd_chng", "referral", "upgrade" }, pages.OrderBy(p => p).ToArray());
            }
        }

        [Fact]
        public void SavesTheProxySettingsAndChangesTheLanguage()
        {
            f.Click("mnuProxySettings");
            Assert.True(f.UI(() => f.Tray.Visible), "the proxy settings show");
            f.UI(() =>
            {
                f.Field<RadioButton>("rbManual").Checked = true;
                f.Field<TextBox>("txtProxyServer").Text = "proxy.example";
                f.Field<TextBox>("txtProxyPort").Text = "31a8";
            });
            Button ok = f.Field<CustomButton>("btnProxyOk");
            Assert.Equal(Text("MSG_ENTERPROXYPORT"), f.Answer(() => ok.PerformClick(), DialogResult.OK));
            Assert.True(f.UI(() => f.Tray.Visible), "a wrong port keeps the window open");
            f.UI(() => f.Field<TextBox>("txtProxyPort").Text = "3128");
            f.UI(() => ok.PerformClick());
            Assert.False(f.UI(() => f.Tray.Visible));
            string name = string.Empty, port = string.Empty, type = string.Empty, servers = string.Empty;
            string common = f.CommonFolder;
            f.Settings.ReadUserProfile(common, TrayFixture.R("IBWINIDRIVEINI"), "Proxy", "ProxyName", ref name);
            f.Settings.ReadUserProfile(common, TrayFixture.R("IBWINIDRIVEINI"), "Proxy", "ProxyPort", ref port);
            f.Settings.ReadUserProfile(common, TrayFixture.R("IBWINIDRIVEINI"), "Proxy", "ProxyType", ref type);
            f.Settings.ReadFromIni(common, "AutoComp.ini", "ProxySettings", "Server", ref servers);
            Assert.Equal(new[] { "proxy.example", "3128", "Manual" }, new[] { name, port, type });
            Assert.Contains("proxy.example", servers.Split(','));
            f.UI(() => f.Field<RadioButton>("rbNoProxy").Checked = true);

            // The main window changed the language: the tray takes it (its own chooser is on a
            // panel the window does not show).
            f.Client.Send(new TCPCommand(Commands.CHANGELANGUAGE, "fr-FR"));
            Assert.True(TrayFixture.WaitUntil(() => f.Common("CurrentLanguage") == "fr-FR", 20), "the tray takes the language");
            Assert.Equal("fr-FR", GarviNix.Localization.LocalizationResourceManager.Instance.UserChosenLanguage);
            f.Client.Send(new TCPCommand(Commands.CHANGELANGUAGE, "en-US"));
            Assert.True(TrayFixture.WaitUntil(() => f.Common("CurrentLanguage") == "en-US", 20));
        }

        [Fact]
        public void ShowsTheExclusionsOfTheMainWindowAndSavesAChange()
        {
            // The lists as the main window's Exclusions settings write them: a line an item ending
            // in its tick, full path names ending in a new line, partial names in CR.
            string nl = Environment.NewLine;
            string[] files = { "ExcludeOption.txt", "ExcludeFileFullpath.txt", "ExcludeWldFld.txt", "ExcludeWldFile.txt" };
            string[] lists = { "C:\\Temp1" + nl + "C:\\Old0" + nl, "C:\\pagefile.sys1" + nl, "cache1\r", "*.tmp0\r" };
            Func<string, string> path = name => f.DataFile(TrayFixture.R("IBCOMMON") + "\\" + name);
            for (int i = 0; i < files.Length; i++)
                File.WriteAllText(path(files[i]), lists[i], System.Text.Encoding.Unicode);
            try
            {
                // View Exclusions of the main window while the tray runs (as "excltab" at a start)
                // opens the window on them.
                f.Client.Send(new TCPCommand(Commands.LOAD_WINDOW, "WM_PREF_EXCL"));
                Assert.True(TrayFixture.WaitUntil(() => f.UI(() => f.Tray.Visible), 20), "the window shows");
                ListView full = f.Field<ListView>("lvwExclFullPath"), partial = f.Field<ListView>("lvwExclPartPath");
                Func<ListView, string[]> rows = list => f.UI(() => list.Items.Cast<ListViewItem>().Select(i => i.Text + (i.Checked ? "1" : "0")).ToArray());
                Assert.Equal("Exclusions", f.UI(() => f.Field<Label>("lblTitleProxy").Text));
                // The built-in folders (ticked) come first.
                Assert.Equal(new[] { "C:\\Temp1", "C:\\Old0", "C:\\pagefile.sys1" }, rows(full).Skip(rows(full).Length - 3));
                Assert.Contains("\\My Music1", rows(full));
                Assert.Equal(new[] { "cache1", "*.tmp0" }, rows(partial));

                // A changed tick goes back to its list with OK.
                f.UI(() =>
                {
                    full.Items["C:\\Temp"].Checked = false;
                    partial.Items[1].Checked = true;
                    f.Field<CustomButton>("btnProxyOk").PerformClick();
                });
                Assert.False(f.UI(() => f.Tray.Visible));
                string[] saved = files.Select(file => File.ReadAllText(path(file), System.Text.Encoding.Unicode)).ToArray();
                Assert.Contains("\\My Music1" + nl, saved[0]);
                Assert.EndsWith("C:\\Temp0" + nl + "C:\\Old0" + nl, saved[0]);
                Assert.Equal(new[] { lists[1], lists[2], "*.tmp1\r" }, saved.Skip(1));
            }
            finally
            {
                foreach (string file in files)
                    File.Delete(path(file));
                f.Run("OpenSelectedTab", 3);
            }
        }

        [Fact]
        public void NotifiesBackupErrorsPerUserAndCleansUpWhenTheServiceStops()
        {
            // Backups have failed for three days, the last success five days ago; one more fails
            // (no engine beside the service): the service records it, the tray shows the notice.
            string other = "someone.else";
            string failedSince = DateTime.Now.AddDays(-3).ToString("yyyyMMddHHmmss");
            f.Common("NotifyUsers", "<<" + other);
            f.Account("Notify_Err", "1");
            f.Account("Notifymsg", "MISSEDBACKUP");
            f.Account("DateFailed", failedSince);
            f.Account("LastSuccBkp_Noti", DateTime.Now.AddDays(-5).ToString("yyyyMMddHHmmss"));
            f.Account("Popup_Time", string.Empty);
            f.UI(() => f.SetField("bShowDesktopNotification", true));
            string set = "TrayErrorSet", folder = f.UserFolder.Replace('\\', '/') + "traydata";
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "a.txt"), "a");
            string profile = Util.StripSpecialChars(Util.GetCurrentProfilename());
            f.Settings.WriteBackupSetXML(set, f.User, profile, BackupSetType.Default);
            f.Settings.WriteBackupSetContent(set, f.User, new[] { folder });
            GlobalType.StructParams job = new GlobalType.StructParams
            {
                sUsername = f.User, sPassword = TrayFixture.Password, sPvtKey = "DEFAULTACCOUNT", sOpType = "backup", OpName = "backup", sDestination = "/",
                sAppDataPath = f.AppPath, sExePath = f.BinPath, sProfileUser = profile, sBksetName = set, sSessionFile = "LOGFILE_tray.txt",
                sBksetFile = f.UserFolder + f.Settings.GetBackupsetFilename(set, f.User, false) + ".txt", sCLUTempPath = profile + "\\IDTEMP",
                sCLUCloseFile = "backup_term_" + f.User + ".txt", sBWFile = profile + "_bw.txt", nRetryCnt = 1
            };
            f.Client.Send(new ApplicationCommand("MAINUI", ApplicationCommands.Backup, new CommandBuilder(job).ToString(), Process.GetCurrentProcess().Id, set));
            Assert.False(f.Client.WaitFor<BackupRestoreResult>(r => true, 120).Result);
            Assert.True(TrayFixture.WaitUntil(() => !f.Field<bool>("bShowDesktopNotification"), 30), "the user's backup error is notified");
            Assert.EndsWith("5" + Text("MSG_SCHBKP_NOT_TAKEN_FOR_PAST_DAYS_FOR_ASSIST"), f.UI(() => f.Field<NotifyIcon>("notifyIconTray").BalloonTipText));
            Assert.Equal(failedSince, f.Account("DateFailed"));
            Assert.Equal("<<" + other + "<<" + f.User, f.Common("NotifyUsers"));
            Assert.StartsWith(DateTime.Now.ToString("yyyyMMdd"), f.Account("Popup_Time"));

            // Without an error the user leaves the list; the other user's entry stays.
            f.Account("Notify_Err", "0");
            f.Account("DateFailed", string.Empty);
            f.Account("LastSuccBkp_Noti", string.Empty);
            f.Account("Popup_Time", string.Empty);
            f.Run("ShowBackupNotification");
            Assert.Equal("<<" + other, f.Common("NotifyUsers"));
            f.Common("NotifyUsers", string.Empty);

            // The service stops (Ctrl+C in its console): the tray hears it and tells the running
            // jobs to stop; it connects again once the service runs again.
            string[] terms = { TrayFixture.R("scheduletermfile"), "backup_term_" + f.User + ".txt", "Localbackup_term_" + f.User + ".txt", "restore_term_" + f.User + ".txt" };
            foreach (string term in terms)
                File.Delete(f.DataFile(term));
            f.StopService();
            try
            {
                Assert.True(TrayFixture.WaitUntil(() => f.Field<bool>("ServiceStopped") && terms.All(term => File.Exists(f.DataFile(term))), 30), "the tray's clean-up runs");
                foreach (string term in terms)
                    Assert.Equal("3", Read(term));
            }
            finally
            {
                f.StartService();
                Assert.True(TrayFixture.WaitUntil(() => !f.Field<bool>("ServiceStopped"), 60), "the tray connects again");
            }
        }

        [Fact]
        public void SwitchesTheUserAndOpensTheMainWindowFromItsFolder()
        {
            File.Delete(Path.Combine(f.BinPath, "client-starts.txt"));
            File.Delete(f.DataFile(TrayFixture.R("scheduletermfile")));
            f.Common("Loggedin", "1");
            try
            {
                Assert.Equal(string.Format(Text("MSG_USER_SWITCH_WARNING"), Util.ProductName), f.Answer(() => f.Click("mnuLogout"), DialogResult.Yes));
                Assert.Equal("0", f.Common("Loggedin"));
                Assert.Equal("3", Read(TrayFixture.R("scheduletermfile")));
                Assert.True(TrayFixture.WaitUntil(() => ClientStarts().Length == 1, 30), "the main window starts to sign in");
            }
            finally
            {
                f.Common("Loggedin", "1");
            }

            // A tray started as the system starts it (in its own folder, beside the main window):
            // the main window's sign-in asks it to close its progress, and it stays; it opens the
            // main window from its folder. This one stays deaf meanwhile.
            File.Delete(Path.Combine(f.BinPath, "client-starts.txt"));
            Process tray = f.StartProgram("BriveDorTray.exe", "min");
            try
            {
                Assert.NotNull(f.Client.WaitFor<TCPCommand>(c => c.Command == Commands.ChangeTrayLogo, 60));
                MessageReceivedEventHandler handler = (MessageReceivedEventHandler)Delegate.CreateDelegate(typeof(MessageReceivedEventHandler), f.Tray,
                    typeof(Preferences).GetMethod("client_MessageReceived", BindingFlags.NonPublic | BindingFlags.Instance));
                TCPClientWrapper.Instance.MessageReceived -= handler;
                try
                {
                    // Sent until that tray has settled at the service (it may connect again once).
                    for (DateTime deadline = DateTime.Now.AddSeconds(60); ClientStarts().Length == 0 && DateTime.Now < deadline; TrayFixture.WaitUntil(() => ClientStarts().Length > 0, 5))
                    {
                        f.Client.Send(new TCPCommand(Commands.COMMAND_CLOSE_TRAY, "CloseTray"));
                        f.Client.Send(new TCPCommand(Commands.DISPLAY_MAINUI, string.Empty));
                    }
                    Assert.NotEmpty(ClientStarts());
                    Assert.False(tray.HasExited, "the tray stays");
                }
                finally
                {
                    TCPClientWrapper.Instance.MessageReceived += handler;
                }
            }
            finally
            {
                if (!tray.HasExited)
                    tray.Kill();
                f.Run("client_clientConnected", null, EventArgs.Empty);
            }
        }
    }
}
