using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AdvanceBackup;
using GarviNix.Utility;
using UserControls;
using Xunit;

namespace SQLServer.Tests
{
    /// <summary>The SQL Server screen's jobs, from the client's server tab through the service.</summary>
    [Collection("SQL")]
    public class SqlServerJobsTests
    {
        private readonly SqlFixture fixture;

        public SqlServerJobsTests(SqlFixture fixture)
        {
            this.fixture = fixture;
        }

        private static string[] Rows(ListViewControl list, int column)
        {
            return list.m_ListViewControl.Items.Cast<ListViewItem>().Select(item => item.SubItems[column].Text).ToArray();
        }

        [Fact]
        public void Login_lists_the_servers_databases_with_their_size()
        {
            using (ServerTab tab = new ServerTab(fixture))
            {
                // The tab offers the screens it has: SQL Server's.
                Assert.Equal(new[] { "SQL Server", "SQL Server restore" }, tab.Tab.Controls.OfType<FlowLayoutPanel>().Single().Controls.Cast<Control>().Select(button => button.Text));
                tab.ExpectLogin();
                tab.Tab.CurrentScreen = AdvanceScreen.MsSqlBackup;

                ListViewControl databases = tab.Find<ListViewControl>("lvwBkpDatabases");
                Assert.Empty(tab.Unexpected);
                Assert.Equal(new[] { "crm", "hr", "sales" }, Rows(databases, 0));
                Assert.Equal(new[] { "32.00 KB", "24.00 KB", "48.00 KB" }, Rows(databases, 1));
            }
        }

        /// <summary>The backup screen after the SQL login, with these databases checked and this destination.</summary>
        private static void Choose(ServerTab tab, string kind, string destination, params string[] databases)
        {
            tab.Find<RadioButton>(kind).Checked = true;
            foreach (ListViewItem item in tab.Find<ListViewControl>("lvwBkpDatabases").m_ListViewControl.Items)
                item.Checked = databases.Contains(item.Text);
            tab.Find<TextBox>("txtBackupDest").Text = destination;
        }

        private string SetName(string suffix)
        {
            return Constants.SQL_BKPSET + "(" + fixture.Server + ")" + suffix;
        }

        private List<string> Sets()
        {
            List<string> sets = new List<string>();
            fixture.Settings.ReadXMLBackupset(fixture.User, ref sets, (int)BackupSetType.SQLServer);
            return sets;
        }

        [Fact]
        public void Backup_sets_are_saved_and_deleted_online_local_and_both()
        {
            string destination = Path.Combine(fixture.Work, "sets", Constants.SQL_BKP_FOLDER);
            Directory.CreateDirectory(destination);
            using (ServerTab tab = new ServerTab(fixture))
            {
                tab.ExpectLogin();
                tab.Tab.CurrentScreen = AdvanceScreen.MsSqlBackup;
                Choose(tab, "rbOnlineBkp", destination, "sales");
                tab.Find<Button>("btnSqlBkpSchNow").PerformClick();
                Choose(tab, "rbLocalBkp", destination, "sales", "hr");
                tab.Find<ComboBox>("cmbLocalEncrypt").SelectedIndex = 1;
                tab.Find<TextBox>("txtBackupDest").Text = destination;
                List<string> asked = new List<string>();
                tab.ExpectMessage(DialogResult.Yes, asked);
                tab.Find<Button>("btnSqlBkpSchNow").PerformClick();
                Choose(tab, "rbBothBackup", destination, "hr");
                tab.Find<Button>("btnSqlBkpSchNow").PerformClick();

                Assert.Empty(tab.Unexpected);
                Assert.Equal(new[] { "Would you like to encrypt the local backup data?" }, asked);
                Assert.Equal(new[] { SetName(""), SetName("[Local]"), SetName("[Both]") }, tab.Scheduled.Select(e => e.BackupSet));
                Assert.Equal(new[] { false, true, false }, tab.Scheduled.Select(e => e.IsLocalBackup));
                Assert.Equal(new[] { SetName(""), SetName("[Local]"), SetName("[Both]") }.OrderBy(n => n), Sets().OrderBy(n => n));
                System.Collections.Hashtable local = fixture.Settings.GetSQLBackupsetContent(fixture.User, SetName("[Local]"));
                Assert.Equal(fixture.Server, local["Server"]);
                Assert.Equal(SqlFixture.Login, local["Username"]);
                Assert.Equal(SqlFixture.Password, Util.DecryptPwd((string)local["Password"]));
                Assert.Equal(destination, local["LocalPath"]);
                Assert.Equal("diff", local["BackupType"]);
                Assert.Equal(new[] { "hr", "sales" }, ((string[])local["Databases"]).OrderBy(n => n));
                string encrypted = string.Empty;
                fixture.Settings.ReadUserProfile(fixture.CommonFolder, SqlFixture.R("IBWINIDRIVEINI"), SqlFixture.R("ELMERAIDRIVE"), "SQLServerLocalEnc", ref encrypted);
                Assert.Equal("1", encrypted);
            }
            using (ServerTab tab = new ServerTab(fixture))
            {
                tab.ExpectLogin();
                tab.Tab.CurrentScreen = AdvanceScreen.MsSqlBackup;
                Assert.Equal(new[] { "sales" }, tab.Find<ListViewControl>("lvwBkpDatabases").m_ListViewControl.CheckedItems.Cast<ListViewItem>().Select(i => i.Text));
                foreach (string kind in new[] { "rbLocalBkp", "rbBothBackup", "rbOnlineBkp" })
                {
                    tab.Find<RadioButton>("rbOnlineBkp").Checked = false;
                    tab.Find<RadioButton>("rbOnlineBkp").Checked = true;
                    tab.Find<RadioButton>(kind).Checked = true;
                    tab.ExpectMessage(DialogResult.Yes);
                    tab.Find<Button>("btnDeleteBkpset").PerformClick();
                }
                Assert.Empty(tab.Unexpected);
                Assert.Empty(Sets());
            }
        }
            private static string[] Entries(string archive)
        {
            using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(archive))
                return zip.Entries.Select(e => e.FileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        /// <summary>Saves the online set from the screen, then has the service back it up.</summary>
        private string BackUp(ServerTab tab, string destination, bool log, params string[] databases)
        {
            Choose(tab, "rbOnlineBkp", destination, databases);
            tab.Find<RadioButton>(log ? "rbInc" : "rbDiff").Checked = true;
            tab.Find<Button>("btnSqlBkpSchNow").PerformClick();
            return fixture.RequestBackup(SetName(""));
        }

        private string Finish(ServerTab tab, string status)
        {
            string result = null;
            Assert.True(tab.WaitFor(() => (result = fixture.BackupStatus(status)) != null, 120), "the service did not end the backup");
            Assert.Empty(tab.Unexpected);
            return result;
        }

        [Fact]
        public void Databases_back_up_full_then_differential_or_log_by_recovery_model_with_pause_resume_and_stop()
        {
            string destination = Path.Combine(fixture.Work, "backup", Constants.SQL_BKP_FOLDER);
            string set = Path.Combine(destination, fixture.Server);
            Directory.CreateDirectory(destination);
            using (ServerTab tab = new ServerTab(fixture))
            {
                tab.ExpectLogin();
                tab.Tab.CurrentScreen = AdvanceScreen.MsSqlBackup;
                Label percent = tab.Find<Label>("lblBkpProgressPerc_BkpCtrl");

                // A first backup is full: each database's dump beside its set archive.
                Assert.Equal(Constants.ADMBKPRUNNING, Finish(tab, BackUp(tab, destination, false, "hr", "sales")));
                Assert.True(File.Exists(Path.Combine(set, "sales", "[sales].dmp")));
                Assert.True(File.Exists(Path.Combine(set, "hr", "[hr].dmp")));
                Assert.Equal(new[] { "Sqldb.ini" }, Entries(Path.Combine(set, "sales", "sales.linc")));
                Assert.True(tab.WaitFor(() => tab.Find<Panel>("pnlProgress").Visible && percent.Text == "100%", 10), percent.Text);
                // The command file, with the SQL password in it, is gone after the run.
                Assert.False(File.Exists(SqlFixture.Native(fixture.CommonFolder + "SQLcmd.txt")));

                // Then a differential, into the set archive, for full and simple recovery alike.
                Assert.Equal(Constants.ADMBKPRUNNING, Finish(tab, BackUp(tab, destination, false, "hr", "sales")));
                Assert.Equal(new[] { "Sqldb.ini", "[sales]_1.dmp" }, Entries(Path.Combine(set, "sales", "sales.linc")));
                Assert.Equal(new[] { "Sqldb.ini", "[hr]_1.dmp" }, Entries(Path.Combine(set, "hr", "hr.linc")));

                // A log backup is refused for a database in simple recovery; sales gets a full
                // backup for its new kind of set, then a log backup.
                List<string> refused = new List<string>();
                tab.ExpectMessage(DialogResult.OK, refused);
                Choose(tab, "rbOnlineBkp", destination, "hr", "sales");
                tab.Find<RadioButton>("rbInc").Checked = true;
                tab.Find<Button>("btnSqlBkpSchNow").PerformClick();
                Assert.Contains("Simple recovery model", refused.Single());
                Assert.Equal(Constants.ADMBKPRUNNING, Finish(tab, BackUp(tab, destination, true, "sales")));
                Assert.Equal(new[] { "Sqldb.ini" }, Entries(Path.Combine(set, "sales", "sales.linc")));
                Assert.Equal(Constants.ADMBKPRUNNING, Finish(tab, BackUp(tab, destination, true, "sales")));
                Assert.Equal(new[] { "Sqldb.ini", "[sales]_1.log" }, Entries(Path.Combine(set, "sales", "sales.linc")));
                // The log backup keeps its password out of the trace, and its database in the
                // server's list, which the restore screen reads.
                Assert.DoesNotContain(SqlFixture.Password, File.ReadAllText(SqlFixture.Native(fixture.CommonFolder + "SQLtrace.txt")));
                string listed = string.Empty;
                fixture.Settings.ReadUserProfile(destination + "\\", "Sqlbackup.ini", fixture.Server, "BackupDB", ref listed);
                Assert.Equal(new[] { "hr", "sales" }, listed.Split(new[] { (char)8 }, StringSplitOptions.RemoveEmptyEntries));

                // Paused after the first database, the next waits until resumed.
                string status = BackUp(tab, destination, false, "crm", "hr", "sales");
                PictureBox pause = tab.Find<PictureBox>("pictpauseresume");
                Assert.True(tab.WaitFor(() => pause.Visible && percent.Text == "66%", 60), "pause " + percent.Text);
                pause.GetType().GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(pause, new object[] { EventArgs.Empty });
                Assert.True(tab.WaitFor(() => percent.Text == "83%", 30), "paused at " + percent.Text);
                Assert.False(tab.WaitFor(() => fixture.BackupStatus(status) != null || percent.Text != "83%", 5));
                pause.GetType().GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(pause, new object[] { EventArgs.Empty });
                Assert.Equal(Constants.ADMBKPRUNNING, Finish(tab, status));
                Assert.True(tab.WaitFor(() => percent.Text == "100%", 10), percent.Text);

                // Stopped, the backup ends unfinished and the progress goes away; the next one runs.
                status = BackUp(tab, destination, false, "crm", "hr", "sales");
                Assert.True(tab.WaitFor(() => tab.Find<Panel>("pnlProgress").Visible && percent.Text == "0%", 60), "stop " + percent.Text);
                tab.Find<Button>("btnStop").PerformClick();
                Assert.False(tab.Find<Panel>("pnlProgress").Visible);
                Assert.Equal(Constants.ADMBKPFAILED, Finish(tab, status));
                Assert.Equal(Constants.ADMBKPRUNNING, Finish(tab, BackUp(tab, destination, false, "crm")));
                Assert.Empty(tab.Unexpected);
            }
        }

        /// <summary>crm's full and log backup, restored (the full dump, then the log) by a program whose data folder has a space in its name.</summary>
        [Fact]
        public void A_log_backup_restores_with_the_data_folder_named_with_a_space()
        {
            string localApp = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IBLocalAppPath.txt"), app = Path.Combine(fixture.Work, "app data");
            string backup = Path.Combine(fixture.Work, "log", Constants.SQL_BKP_FOLDER), set = Path.Combine(backup, fixture.Server, "crm"), files = string.Empty;
            Directory.CreateDirectory(Path.Combine(app, "IBCOMMON"));
            Directory.CreateDirectory(backup);
            fixture.ClearStop();
            File.WriteAllText(localApp, app);
            try
            {
                SQLWrapperdll.SQLDetails details = new SQLWrapperdll.SQLDetails();
                bool done = false;
                details.SQLDBbackup(fixture.Server, SqlFixture.Login, SqlFixture.Password, "crm", backup, "inc", ref done);
                details.SQLDBbackup(fixture.Server, SqlFixture.Login, SqlFixture.Password, "crm", backup, "inc", ref done);
                Assert.True(done);
                details.unzipfile(Path.Combine(set, "crm.linc"), set, ref files);
                details.restorediffdmpsame(fixture.Server, SqlFixture.Login, SqlFixture.Password, "crm", set + "\\", "", "", "", "crm", "No Recovery", false);
                details.restorelogdmpsame(fixture.Server, SqlFixture.Login, SqlFixture.Password, "crm", set + "\\", "", "", "1", "crm", "Recovery", false);
            }
            finally
            {
                File.WriteAllText(localApp, fixture.AppPath);
            }
            Assert.False(File.Exists(Path.Combine(app, "IBCOMMON", "SQLErrorAttachFile.txt")));
            Assert.Contains("state=ONLINE", File.ReadAllText(Path.Combine(fixture.Instance, "crm", "database.txt")));
        }

        /// <summary>A tool that writes more than a pipe holds runs to its end, for a backup and for a restore.</summary>
        [Fact]
        public void A_tool_with_much_output_runs_to_its_end()
        {
            SQLWrapperdll.SQLDetails details = new SQLWrapperdll.SQLDetails();
            Assert.True(System.Threading.Tasks.Task.Run(() => details.ExecuteShellforSQLExchange("seq", "1 100000")).Wait(TimeSpan.FromSeconds(60)), "backup tool blocked");
            Assert.True(System.Threading.Tasks.Task.Run(() => details.ExecuteShellforSQLExchangerestore("seq", "1 100000")).Wait(TimeSpan.FromSeconds(60)), "restore tool blocked");
        }

            /// <summary>A folder as the screen names it: '\\' between folders.</summary>
        private static string Windows(string path)
        {
            return path.Replace('/', '\\');
        }

        /// <summary>crm's full dump in the backup folder, as the screen lists it.</summary>
        private string Dump(string backup)
        {
            return backup + "\\" + fixture.Server + "\\crm\\[crm].dmp";
        }

        private string DataFile(string database)
        {
            return Path.Combine(fixture.Instance, database, database + ".mdf");
        }

        /// <summary>
        /// The restore screen after the SQL login, on a backup folder (IDSQLServer) holding a full
        /// backup of crm and a differential after its data changed; crm's data changes again after.
        /// Returns crm's data as the differential holds it.
        /// </summary>
        private byte[] OpenRestore(ServerTab tab, string backup)
        {
            Directory.CreateDirectory(backup);
            fixture.ClearStop();
            SQLWrapperdll.SQLDetails details = new SQLWrapperdll.SQLDetails();
            bool done = false;
            details.SQLDBbackup(fixture.Server, SqlFixture.Login, SqlFixture.Password, "crm", backup, "diff", ref done);
            Assert.True(done);
            File.WriteAllBytes(DataFile("crm"), Enumerable.Repeat((byte)1, 3 * 8192).ToArray());
            details.SQLDBbackup(fixture.Server, SqlFixture.Login, SqlFixture.Password, "crm", backup, "diff", ref done);
            Assert.True(done);
            byte[] differential = File.ReadAllBytes(DataFile("crm"));
            File.WriteAllBytes(DataFile("crm"), Enumerable.Repeat((byte)2, 3 * 8192).ToArray());

            tab.ExpectLogin();
            // The folder as the dialog gives it on this system.
            tab.ExpectBrowse(backup);
            tab.Tab.CurrentScreen = AdvanceScreen.MsSqlRestore;
            ListViewControl files = tab.Find<ListViewControl>("lvwRstDatabases");
            Assert.True(tab.WaitFor(() => files.m_ListViewControl.Items.Count == 1, 30));
            Assert.Equal(Dump(backup), files.m_ListViewControl.Items[0].Text);
            Assert.Equal("crm", tab.Find<TextBox>("txtDatabaseName").Text);
            Assert.Equal(Windows(DataFile("crm")), tab.Find<TextBox>("txtDataFileName").Text);
            files.m_ListViewControl.Items[0].Selected = true;
            return differential;
        }

        /// <summary>
        /// Restores the checked file and waits until the screen has the service's answer and the
        /// file's last status (each message of the service is handled on a thread of its own).
        /// </summary>
        private static string Restore(ServerTab tab)
        {
            ListViewControl files = tab.Find<ListViewControl>("lvwRstDatabases");
            Func<string> status = () => files.m_ListViewControl.Items[0].SubItems[3].Text;
            tab.Find<Button>("btnRestore").PerformClick();
            Assert.True(tab.WaitFor(() => tab.Find<Button>("btnRestore").Enabled && status() != string.Empty && status() != "Restoring", 120), status());
            return status();
        }

        /// <summary>
        /// The scheduler's run-now (an Immediate record) of the online set: the service dumps the
        /// databases through AdvMonitor and backs the dumps up to the account; its SQL progress
        /// starts with the progress type's number, as the tray and the window parse it.
        /// </summary>
        [Fact]
        public void A_scheduled_online_set_backs_its_dumps_up_to_the_account_with_progress_the_tray_parses()
        {
            string storage = Path.Combine(fixture.Work, "storage"), destination = Path.Combine(fixture.Work, "scheduled", Constants.SQL_BKP_FOLDER);
            Environment.SetEnvironmentVariable("ENGINE_STANDIN_ROOT", storage);
            Directory.CreateDirectory(destination);
            using (ServerTab tab = new ServerTab(fixture))
            {
                tab.ExpectLogin();
                tab.Tab.CurrentScreen = AdvanceScreen.MsSqlBackup;
                Choose(tab, "rbOnlineBkp", destination, "crm");
                tab.Find<Button>("btnSqlBkpSchNow").PerformClick();
                Assert.Empty(tab.Unexpected);
            }
            List<string> progress = new List<string>();
            GarviNix.TCP.TCPClientWrapper.Instance.MessageReceived += (sender, message) =>
            {
                GarviNix.TCP.ProgressResponse response = message as GarviNix.TCP.ProgressResponse;
                if (response != null && response.Contents.Contains("SQL Server backup"))
                    lock (progress) progress.Add(response.Contents);
            };
            string now = DateTime.Now.ToString("MM-dd-yyyy H:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            GlobalType.Scheduledval record = new GlobalType.Scheduledval { recordno = "1", BackupsetName = SetName(""), Nexttransfer = now, Actualtransfer = now, Frequency = "Immediate",
                Mirroring = "1", destination = "/", mailnoti = "0", username = fixture.User, ProfileUser = Util.StripSpecialChars(Util.GetCurrentProfilename()) };
            GarviNix.Scheduler.SchBackup schedule = new GarviNix.Scheduler.SchBackup(fixture.AppPath, fixture.ExePath);
            string engine = Path.Combine(fixture.ExePath, "id_evs.exe");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "id_evs.exe"), engine, true);
            string stored = Path.Combine(storage, fixture.User, "home") + Path.Combine(destination, fixture.Server, "crm", "[crm].dmp");
            GlobalType.Scheduledval first = new GlobalType.Scheduledval();
            int count = 1;
            try
            {
                schedule.WriteSchData(record, fixture.User);
                for (DateTime deadline = DateTime.Now.AddSeconds(150); DateTime.Now < deadline && (count > 0 || !File.Exists(stored)); System.Threading.Thread.Sleep(500))
                {
                    fixture.KeepSignedIn();
                    schedule.LoadSchData(ref first, true, false, false, ref count);
                }
            }
            finally
            {
                File.Delete(engine);
            }

            Assert.Equal(0, count);
            Assert.Equal(File.ReadAllBytes(Path.Combine(destination, fixture.Server, "crm", "[crm].dmp")), File.ReadAllBytes(stored));
            // Each message of the service is handled on a thread of its own: the last may come after the run's end.
            for (DateTime deadline = DateTime.Now.AddSeconds(10); DateTime.Now < deadline && progress.Count == 0; System.Threading.Thread.Sleep(100)) { }
            short type;
            lock (progress)
                Assert.All(progress, p => Assert.True(short.TryParse(p.Substring(0, p.IndexOf("::")), out type), p));
            Assert.NotEmpty(progress);
        }

        [Fact]
        public void A_dump_restores_to_its_database_or_to_a_new_name_and_place()
        {
            string backup = Path.Combine(fixture.Work, "restore", Constants.SQL_BKP_FOLDER);
            string place = Path.Combine(fixture.Work, "restore", "new place");
            Directory.CreateDirectory(place);
            using (ServerTab tab = new ServerTab(fixture))
            {
                byte[] differential = OpenRestore(tab, backup);

                Assert.Equal("Restored", Restore(tab));
                Assert.Equal(differential, File.ReadAllBytes(DataFile("crm")));

                tab.Find<TextBox>("txtDatabaseName").Text = "crm_copy";
                tab.Find<TextBox>("txtRstLogFileName").Text = Windows(place);
                tab.ExpectBrowse(Windows(place));
                tab.Find<Button>("btnDataBrowse").PerformClick();
                Assert.Equal("Restored", Restore(tab));
                Assert.Equal(differential, File.ReadAllBytes(Path.Combine(place, "crm_copy.mdf")));
                Assert.True(File.Exists(Path.Combine(place, "crm_copy_log.ldf")));
                Assert.Contains("state=ONLINE", File.ReadAllText(Path.Combine(fixture.Instance, "crm_copy", "database.txt")));
                Assert.False(tab.Find<Button>("BTNVIEWERRORLOG").Visible);
                Assert.Empty(tab.Unexpected);
            }
        }

        [Fact]
        public void A_failed_restore_leaves_the_servers_error_in_the_error_log_the_screen_opens()
        {
            string backup = Path.Combine(fixture.Work, "failed", Constants.SQL_BKP_FOLDER);
            string notAFolder = Path.Combine(fixture.Work, "failed", "file");
            using (ServerTab tab = new ServerTab(fixture))
            {
                OpenRestore(tab, backup);
                File.WriteAllText(notAFolder, string.Empty);
                tab.Find<TextBox>("txtDatabaseName").Text = "crm_elsewhere";
                tab.Find<TextBox>("txtRstLogFileName").Text = Windows(Path.Combine(notAFolder, "log"));
                tab.ExpectBrowse(Windows(Path.Combine(notAFolder, "data")));
                tab.Find<Button>("btnDataBrowse").PerformClick();

                Assert.Equal("Failed", Restore(tab));
                Button viewErrorLog = tab.Find<Button>("BTNVIEWERRORLOG");
                Assert.True(viewErrorLog.Visible);
                string log = File.ReadAllText(SqlFixture.Native(fixture.CommonFolder + "SQLRestoreError.txt"));
                Assert.StartsWith(Dump(backup) + ": ", log);
                Assert.Contains(notAFolder, log);

                // The desktop's opener (xdg-open on the PATH, which Mono runs for a file) notes what it opens.
                string opener = Path.Combine(fixture.Work, "opener"), opened = Path.Combine(opener, "opened"), path = Environment.GetEnvironmentVariable("PATH");
                Directory.CreateDirectory(opener);
                File.WriteAllText(Path.Combine(opener, "xdg-open"), "#!/bin/sh\necho \"$1\" > \"" + opened + "\"\n");
                System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(opener, "xdg-open")).WaitForExit();
                Environment.SetEnvironmentVariable("PATH", opener + ":" + path);
                try
                {
                    viewErrorLog.PerformClick();
                    Assert.True(tab.WaitFor(() => File.Exists(opened), 10), "nothing opened");
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", path);
                }
                string file = File.ReadAllText(opened).Trim();
                Assert.DoesNotContain("\\", file);
                Assert.Equal(log, File.ReadAllText(file));
                Assert.Empty(tab.Unexpected);
            }
        }
    }
}
