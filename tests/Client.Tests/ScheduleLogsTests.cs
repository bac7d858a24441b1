using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Backup.Controls;
using Client.Forms;
using Client.Utility;
using GarviNix.TCP;
using GarviNix.Utility;
using UserControls;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The main window's schedule, logs, quota, backup sets, local backup and the service's
    /// pushed commands, with the service and the stand-ins.
    /// </summary>
    [Collection("Client")]
    public class ScheduleLogsTests : IDisposable
    {
        private readonly ClientFixture client;

        public ScheduleLogsTests(ClientFixture client)
        {
            this.client = client;
            client.SetCommon("UserName", string.Empty);
            client.SetCommon("Loggedin", "0");
            UserDetails.GetUserDetailsObj().bLogedin = false;
        }

        public void Dispose()
        {
            FileJobsTests.StopAnswering();
        }

        private static void Click(object control, string handler)
        {
            control.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Invoke(control, new object[] { control, EventArgs.Empty });
        }

        [Fact]
        public void A_backup_set_scheduled_from_its_panel_is_saved_on_leaving_the_tab_shown_as_the_next_run_and_stopped()
        {
            string user = client.NewAccount();
            List<string> said = FileJobsTests.Answer(DialogResult.Yes);
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                FirstSignInTests.SignIn(window, user);
                TabControl tabs = ClientFixture.Field<TabControl>(window, "tab_MainTabCntrl");
                Click(ClientFixture.Field<BackupCntrl>(window, "OnlineBackupControl"), "pictBoxSchedule_Click");
                Assert.Equal("Schtabpage", tabs.SelectedTab.Name);
                SchControl schedule = ClientFixture.Field<SchControl>(window, "schControl");
                ((CheckBox)schedule.Controls.Find("chkDay3", true).Single()).Checked = true;
                tabs.SelectedTab = ClientFixture.Field<TabPage>(window, "Backuptabpage");
                Assert.Contains("save the changes", Assert.Single(said));
                string set = ClientFixture.Field<string>(window, "DEFAULT_BKPSET");
                Assert.True(schedule.IsSchDataAvailable(user, set), File.ReadAllText(client.CommonFolder + "schedule.xml"));

                Click(window, "timer_SchStatus_Tick");
                Assert.StartsWith("Your next scheduled backup will start on ", ClientFixture.Field<Label>(window, "lbl_NxtSchTime").Text);

                window.GetType().GetMethod("pic_SchStop_MouseUp", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(window, new object[] { window, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
                Assert.Equal("3", File.ReadAllText(client.AppPath + "sch_term.txt").Trim('\uFEFF', ' ', '\r', '\n'));
            }
        }

        /// <summary>
        /// The Schedule tab opened maximised from the server tab (as the SQL Server screen's
        /// Schedule opens it): nothing of the window's header strip lies over its rows, and the
        /// day ticked is saved for the server's set.
        /// </summary>
        [Fact]
        public void Days_ticked_on_the_Schedule_tab_opened_maximised_from_the_server_tab_are_saved()
        {
            string user = client.NewAccount();
            List<string> said = FileJobsTests.Answer(DialogResult.Yes);
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                FirstSignInTests.SignIn(window, user);
                window.WindowState = FormWindowState.Maximized;
                Application.DoEvents();
                string set = "IDSQLServerBkset(localhost)";
                ClientFixture.Field<AdvanceBackup.AdvancedBackup>(window, "advancedBackup1").ScheduleBackupSet(set, false);
                TabControl tabs = ClientFixture.Field<TabControl>(window, "tab_MainTabCntrl");
                Assert.Equal("Schtabpage", tabs.SelectedTab.Name);
                SchControl schedule = ClientFixture.Field<SchControl>(window, "schControl");
                CheckBox monday = (CheckBox)schedule.Controls.Find("chkDay2", true).Single();
                // No control of the window (its header strip) lies over the tab's rows.
                Func<Control, Rectangle> bounds = c => window.RectangleToClient(c.RectangleToScreen(c.ClientRectangle));
                foreach (Control row in ClientFixture.Field<FlowLayoutPanel>(schedule, "pnlMain").Controls.Cast<Control>().Where(c => c.Visible))
                    Assert.Empty(window.Controls.Cast<Control>().Where(c => c.Visible && !c.Contains(row) && bounds(c).IntersectsWith(bounds(row))).Select(c => c.Name));
                monday.Checked = true;
                tabs.SelectedTab = ClientFixture.Field<TabPage>(window, "Backuptabpage");
                Assert.Contains("save the changes", Assert.Single(said));
                Assert.True(schedule.IsSchDataAvailable(user, set), File.ReadAllText(client.CommonFolder + "schedule.xml"));
            }
        }

        /// <summary>
        /// The daily schedule the service writes at the first sign-in (its run in Nexttransfer,
        /// the sign-in's time in Actualtransfer) shows at the time it runs.
        /// </summary>
        [Fact]
        public void The_first_sign_ins_daily_schedule_shows_the_time_it_runs_at()
        {
            string user = client.NewAccount();
            FileJobsTests.Answer(DialogResult.OK);
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                FirstSignInTests.SignIn(window, user);
                new GarviNix.PostLoginOperations(client.AppPath, client.ExePath).CreateDefaultSchedulerData();
                SchControl schedule = ClientFixture.Field<SchControl>(window, "schControl");
                schedule.SchDateTime = DateTime.Today.AddHours(23.75);   // the time the tab showed (its designer's)
                Click(window, "NextScheduleClick");
                GlobalType.Scheduledval first = new GlobalType.Scheduledval();
                int count = 0;
                GarviNix.Scheduler.SchBackup file = new GarviNix.Scheduler.SchBackup(client.AppPath, client.ExePath);
                file.LoadSchData(ref first, true, false, false, ref count);
                string runs = file.m_schlist.Single(r => r.username == user).Nexttransfer;
                Assert.Equal(DateTime.ParseExact(runs, "MM-dd-yyyy H:mm:ss", System.Globalization.CultureInfo.InvariantCulture).TimeOfDay,
                    schedule.SchDateTime.TimeOfDay);
            }
        }

        /// <summary>
        /// The Schedule tab's schedule of today some seconds ahead, with the report always mailed:
        /// the service's runner backs the set up at that time and writes the next run (a week on);
        /// after a failed run (no files to back up) the report tells of this run's success.
        /// </summary>
        [Fact]
        public void A_schedule_saved_on_the_Schedule_tab_backs_the_set_up_at_its_time_writes_its_next_run_and_mails_the_report()
        {
            string user = client.NewAccount();
            string data = "/tmp/ClientTests/data/" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Directory.CreateDirectory(data);
            File.WriteAllText(data + "/plan.txt", "scheduled file");
            List<string> said = FileJobsTests.Answer(DialogResult.Yes);
            // The service (in this process) runs the engine from its program folder, the test host's.
            string engine = Path.Combine(Application.StartupPath, "id_evs.exe");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "id_evs.exe"), engine, true);
            try
            {
                using (Main_UI window = client.OpenWindow(string.Empty))
                {
                    FirstSignInTests.SignIn(window, user);
                    string set = ClientFixture.Field<string>(window, "DEFAULT_BKPSET");
                    client.Settings.WriteBackupSetContent(set, user, new[] { data });
                    TabControl tabs = ClientFixture.Field<TabControl>(window, "tab_MainTabCntrl");
                    tabs.SelectedTab = ClientFixture.Field<TabPage>(window, "Schtabpage");
                    SchControl schedule = ClientFixture.Field<SchControl>(window, "schControl");
                    DateTime at = DateTime.Now.AddSeconds(40);
                    ((CheckBox)schedule.Controls.Find("chkDay" + ((int)at.DayOfWeek + 1), true).Single()).Checked = true;
                    schedule.SchDateTime = at;
                    ClientFixture.Field<CheckBox>(schedule, "chkEmail").Checked = true;
                    schedule.EmailNotification = "owner@example.com";
                    ((RadioButton)schedule.Controls.Find("rbnNotifyAlways_SchCtrl", true).Single()).Checked = true;
                    tabs.SelectedTab = ClientFixture.Field<TabPage>(window, "Backuptabpage");
                    Assert.Contains("save the changes", Assert.Single(said));
                    client.SetCommon("ABORT_REASON_sch", "10");

                    string next = at.AddDays(7).ToString("MM-dd-yyyy H:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    // The service rewrites the file while it runs the job: a read in between finds no record.
                    Func<GlobalType.Scheduledval> record = () =>
                    {
                        GlobalType.Scheduledval first = new GlobalType.Scheduledval();
                        int count = 0;
                        GarviNix.Scheduler.SchBackup file = new GarviNix.Scheduler.SchBackup(client.AppPath, client.ExePath);
                        file.LoadSchData(ref first, true, false, false, ref count);
                        return file.m_schlist.SingleOrDefault(r => r.username == user);
                    };
                    Assert.Equal(set, record().BackupsetName);
                    List<Dictionary<string, string>> reports = client.Cloud.Get<List<Dictionary<string, string>>>("mail.reports");
                    Func<bool> mailed = () => { lock (reports) return reports.Any(r => r.ContainsKey("EMAIL") && r["EMAIL"] == "owner@example.com" && r["CONTENT"].Contains("'" + set + "'")); };
                    Assert.True(ClientFixture.Pump(() => record().Nexttransfer == next && mailed(), 150), record().Nexttransfer);
                    // The backup report: the files backed up and the set's size.
                    Dictionary<string, string> report;
                    lock (reports)
                        report = reports.Last(r => r.ContainsKey("EMAIL") && r["EMAIL"] == "owner@example.com");
                    Assert.Matches("Files backed up now: 1 file\\(s\\), Size: 14 bytes", report["CONTENT"]);
                    Assert.DoesNotContain("Could not be completed", report["CONTENT"]);
                    Assert.EndsWith("Successful Backup]", report["SUBJECT"]);
                }
                string root = Environment.GetEnvironmentVariable("ENGINE_STANDIN_ROOT") ?? Path.Combine(Path.GetTempPath(), "EngineStandIn");
                Assert.Equal("scheduled file", File.ReadAllText(Path.Combine(root, user.ToLowerInvariant(), "home") + data + "/plan.txt"));
                string session = client.CommonFolder.Replace('\\', '/') + Util.StripSpecialChars(Util.GetCurrentProfilename()) + "/Session/backup";
                Assert.Contains("[Scheduled Backup]", File.ReadAllText(new DirectoryInfo(session).GetFiles().OrderBy(f => f.LastWriteTime).Last().FullName));
            }
            finally
            {
                File.Delete(engine);
            }
        }

        [Fact]
        public void View_logs_opens_the_newest_session_log_within_the_chosen_days()
        {
            string user = client.NewAccount();
            List<string> said = FileJobsTests.Answer(DialogResult.OK);
            using (SignInWaysTests.Browser opener = new SignInWaysTests.Browser())
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                FirstSignInTests.SignIn(window, user);
                // This profile's session logs: one of ten days ago only.
                string session = client.CommonFolder.Replace('\\', '/') + Util.StripSpecialChars(Util.GetCurrentProfilename()) + "/Session";
                if (Directory.Exists(session))
                    Directory.Delete(session, true);
                Directory.CreateDirectory(session + "/backup");
                string log = session + "/backup/LOGFILE_old.txt";
                File.WriteAllText(log, "backup log");
                File.SetLastWriteTime(log, DateTime.Now.AddDays(-10));
                MouseEventArgs mouse = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
                MethodInfo view = window.GetType().GetMethod("pic_ViewLogs_MouseUp", BindingFlags.Instance | BindingFlags.NonPublic);
                ComboBox days = ClientFixture.Field<ComboBox>(window, "FilterLogFiles");
                // The button and the filter stand where the designer puts them.
                Assert.True(ClientFixture.Field<Control>(window, "pic_ViewLogs").Visible);
                Assert.Equal(new Point(139, 4), ClientFixture.Field<Label>(window, "lbl_LogFilter").Location);
                Assert.Equal(new Rectangle(481, 86, 434, 27), ClientFixture.Field<Control>(window, "pnl_LogFilter").Bounds);
                days.SelectedIndex = 0;
                view.Invoke(window, new object[] { window, mouse });
                Assert.Contains(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_NO_LOGS"), Assert.Single(said));
                days.SelectedIndex = 1;
                view.Invoke(window, new object[] { window, mouse });
                Assert.Equal(log, opener.Opened(10).Replace('\\', '/'));
                // "the beginning of time" takes a log of more than a year ago too.
                File.SetLastWriteTime(log, DateTime.Now.AddDays(-400));
                using (SignInWaysTests.Browser older = new SignInWaysTests.Browser())
                {
                    days.SelectedIndex = 3;
                    view.Invoke(window, new object[] { window, mouse });
                    Assert.Equal(log, older.Opened(10).Replace('\\', '/'));
                }
            }
        }

        [Fact]
        public void The_quota_bar_shows_the_storage_used_of_the_accounts_space_and_upgrade_signs_in_to_its_page()
        {
            string user = client.NewAccount();
            lock (client.Cloud.State)
                client.Cloud.Get<Dictionary<string, string>>("account.states")[user] = "paid";
            FileJobsTests.Answer(DialogResult.OK);
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                FirstSignInTests.SignIn(window, user);
                // A paid plan's account is offered the upgrade.
                Assert.True(ClientFixture.Pump(() => ClientFixture.Field<Control>(window, "btnUpgrade_Mainfrm").Visible, 20), "Upgrade shown");
                string root = Environment.GetEnvironmentVariable("ENGINE_STANDIN_ROOT") ?? Path.Combine(Path.GetTempPath(), "EngineStandIn");
                Directory.CreateDirectory(Path.Combine(root, user.ToLowerInvariant(), "docs"));
                File.WriteAllBytes(Path.Combine(root, user.ToLowerInvariant(), "docs", "big.bin"), new byte[3 * 1024 * 1024]);
                window.GetType().GetMethod("CalculateQuota", BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(window, null);
                Label quota = ClientFixture.Field<Label>(window, "lbl_Quota");
                Assert.True(ClientFixture.Pump(() => quota.Text == "3.00 MB of 10.00 GB used", 20), quota.Text);
                Assert.Equal((3 * 1024 * 1024).ToString(), client.Common("USPACEBYTES", user));

                // Upgrade: the account's web sign-in for the upgrade page, which opens with its token.
                using (SignInWaysTests.Browser browser = new SignInWaysTests.Browser())
                {
                    Click(window, "btnUpgrade_Click");
                    List<Dictionary<string, string>> tokens = client.Cloud.Get<List<Dictionary<string, string>>>("web.tokens");
                    Dictionary<string, string> token;
                    lock (tokens)
                        token = Assert.Single(tokens, t => t["user"] == user);
                    Assert.Equal("upgrade", token["op_type"]);
                    Assert.Contains("token=" + token["token"], browser.Opened(10));
                }
            }
        }

        [Fact]
        public void A_backup_set_added_from_the_panel_by_name_is_chosen_given_folders_and_removed_after_the_user_agrees()
        {
            string user = client.NewAccount();
            List<string> said = FileJobsTests.Answer(DialogResult.Yes);
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                FirstSignInTests.SignIn(window, user);
                BackupCntrl online = ClientFixture.Field<BackupCntrl>(window, "OnlineBackupControl");
                string defaultSet = online.BackupSetName;
                ComboBox sets = ClientFixture.Field<ComboBox>(online, "cmbbox_BackupsetName");
                Assert.Equal(new[] { defaultSet }, sets.Items.Cast<string>());
                Click(online, "cstbtnMultiBkpset_Click");
                // The name dialog, answered as the user types a name and presses OK.
                using (Timer naming = new Timer { Interval = 100 })
                {
                    naming.Tick += (s, e) =>
                    {
                        frmMultipleBackupset form = Application.OpenForms.OfType<frmMultipleBackupset>().FirstOrDefault(f => f.Visible);
                        if (form == null)
                            return;
                        ClientFixture.Field<TextBox>(form, "txtBackupsetName").Text = "Work";
                        Click(form, "btnOk_Click");
                    };
                    naming.Start();
                    Click(online, "pic_BkpsetAdd_Click");
                }
                Assert.Equal("Work", sets.Text);
                Assert.Equal(BackupSetType.BACKUP, client.Settings.GetBackupsetType("Work", user));

                // The chosen set is the panel's: folders added go to it, the default keeps its own.
                Assert.Equal("Work", online.BackupSetName);
                CustomDataGrid grid = ClientFixture.Field<CustomDataGrid>(online, "cstmdtgdBkpSetContent");
                Assert.Empty(grid.Items);
                grid.Items.Add("/tmp/ClientTests/work");
                List<string> kept = new List<string>();
                Assert.True(ClientFixture.Pump(() => { kept.Clear(); client.Settings.ReadBackupSetContent("Work", user, ref kept); return kept.Count > 0; }, 10), "Work's items");
                Assert.Equal(new[] { "/tmp/ClientTests/work" }, kept);
                Assert.True(ClientFixture.Field<Control>(online, "cstbtnChangeBkpSet_BkpCtrl").Enabled, "Change after the add");
                sets.SelectedItem = defaultSet;
                Assert.DoesNotContain("/tmp/ClientTests/work", grid.Items);
                sets.SelectedItem = "Work";
                Assert.Equal(new[] { "/tmp/ClientTests/work" }, grid.Items);
                // Its schedule is the one the Schedule button opens (the service's runner backs it up then).
                Click(online, "pictBoxSchedule_Click");
                Assert.Equal("Work", ClientFixture.Field<SchControl>(window, "schControl").CurrentBackupsetName);

                Click(online, "pic_BkpsetRemove_Click");
                Assert.Contains("Work", Assert.Single(said));
                Assert.DoesNotContain("Work", sets.Items.Cast<string>());
                kept.Clear();
                client.Settings.ReadXMLBackupset(user, ref kept, -1);
                Assert.DoesNotContain("Work", kept);
            }
        }

        [Fact]
        public void Files_and_folders_chosen_in_the_browse_dialog_join_the_backup_set()
        {
            string user = client.NewAccount();
            string data = "/tmp/ClientTests/data/" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Directory.CreateDirectory(data + "/docs");
            File.WriteAllText(data + "/docs/a.txt", "a");
            File.WriteAllText(data + "/notes.txt", "n");
            FileJobsTests.Answer(DialogResult.OK);
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                FirstSignInTests.SignIn(window, user);
                BackupCntrl online = ClientFixture.Field<BackupCntrl>(window, "OnlineBackupControl");
                // The user opens the folders down to the test's and checks a folder and a file.
                using (Timer choosing = new Timer { Interval = 100 })
                {
                    choosing.Tick += (s, e) =>
                    {
                        LocalFileBrowseDialog dialog = Application.OpenForms.OfType<LocalFileBrowseDialog>().FirstOrDefault(f => f.Visible);
                        if (dialog == null)
                            return;
                        choosing.Stop();
                        TreeNode node = ClientFixture.Field<System.Windows.Forms.TreeView>(dialog, "treeBrowse").Nodes.Cast<TreeNode>().First(n => (string)n.Tag == "/");
                        foreach (string part in data.Trim('/').Split('/'))
                        {
                            node.Expand();
                            node = node.Nodes.Cast<TreeNode>().First(n => Path.GetFileName((string)n.Tag) == part);
                        }
                        node.Expand();
                        foreach (TreeNode item in node.Nodes)
                            item.Checked = true;
                        typeof(SystemBrowseDialog).GetMethod("btnOk_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { dialog, EventArgs.Empty });
                    };
                    choosing.Start();
                    Click(online, "cstbtnChangeBkpSet_Click");
                }
                string set = ClientFixture.Field<string>(window, "DEFAULT_BKPSET");
                List<string> items = new List<string>();
                Assert.True(ClientFixture.Pump(() =>
                {
                    items.Clear();
                    client.Settings.ReadBackupSetContent(set, user, ref items);
                    return items.Count >= 2;
                }, 10), string.Join(" | ", items));
                Assert.Contains(data + "/docs", items);
                Assert.Contains(data + "/notes.txt", items);
            }
        }

        [Fact]
        public void The_commands_pushed_through_the_service_schedule_lock_and_block_reach_the_window()
        {
            string user = client.NewAccount();
            FileJobsTests.Answer(DialogResult.OK);
            using (Main_UI window = client.OpenWindow(string.Empty))
            using (TcpClient program = new TcpClient())
            {
                FirstSignInTests.SignIn(window, user);
                string profile = UserDetails.GetUserDetailsObj().sProfilename;
                // Another program of the profile (as the remote-management helper is) on the
                // service's port: the service hands its commands on to the profile's other programs.
                program.Connect(IPAddress.Loopback, int.Parse(client.Settings.ReadPortFromIni()));
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(program.GetStream(), new TCPCommand(Commands.REGISTERCLIENT, "REMOTEMANAGE"));
                Assert.True(ClientFixture.Pump(() => ClientFixture.Registered("REMOTEMANAGE"), 10), "the program's link");
                Func<TCPMessage, Func<bool>, bool> push = (message, done) =>
                {
                    formatter.Serialize(program.GetStream(), message);
                    return ClientFixture.Pump(done, 20);
                };

                // The schedule of the set the tab shows, set at the dashboard (written as the
                // service writes it).
                SchControl schedule = ClientFixture.Field<SchControl>(window, "schControl");
                string shown = schedule.CurrentBackupsetName;
                new GarviNix.Scheduler.SchBackup(client.AppPath, client.ExePath).WriteSchData(new GarviNix.Utility.GlobalType.Scheduledval
                {
                    recordno = "1", BackupsetName = shown, username = user, Frequency = "5", Actualtransfer = "12-14-2026 9:30:00",
                    Nexttransfer = "12-17-2026 9:30:00", mailnoti = "0", ProfileUser = profile
                }, user, false, true, false);
                CheckBox thursday = (CheckBox)schedule.Controls.Find("chkDay5", true).Single();
                Assert.True(push(new RemoteManageSchCommand(user, shown, string.Empty, profile, "SchCmdtoMainUI") { ProfileName = profile }, () => thursday.Checked), "schedule");

                // The settings lock (CDP first), in the account's lock file.
                File.WriteAllText(client.CommonFolder.Replace('\\', '/') + user + "/adminall", "1" + new string('0', 39));
                PreferencesLockSettings locks = ClientFixture.Field<PreferencesLockSettings>(ClientFixture.Field<object>(window, "settingsControl"), "prefLockSettings_Instance");
                Assert.True(push(new RemoteManageLockCommand(user, "lockcmd") { ProfileName = profile }, () => locks.IsCDPLocked), "lock");

                // The account blocked at the dashboard: the window signs out.
                Assert.True(push(new RemoteManageStatusCommand(user, "<status block value=\"1\"/>") { ProfileName = profile }, () => !UserDetails.GetUserDetailsObj().bLogedin), "signed out");
                Assert.Equal("1", client.Common("TWOFA", user));
            }
        }
    }
}
