using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BriveDor.ViewModels.Utility;
using GarviNix.AppResource;
using GarviNix.MFTEnumeration;
using GarviNix.Scheduler;
using GarviNix.Utility;
using UserControls;
using UserControls.Utility;
using Xunit;

namespace UserControls.Tests
{
    /// <summary>
    /// The widget library's jobs as the client and the tray use them: the activity log, the
    /// scheduler tab, the backup set grid and the localized texts of a window.
    /// </summary>
    public class WidgetTests : IDisposable
    {
        private readonly string appPath;
        private readonly string exePath = AppDomain.CurrentDomain.BaseDirectory;

        public WidgetTests()
        {
            appPath = Path.Combine(Path.GetTempPath(), "UserControlsTests_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(appPath);
        }

        public void Dispose()
        {
            try { Directory.Delete(appPath, true); } catch (IOException) { }
        }

        [Fact]
        public void Activity_log_lists_the_account_operations_of_the_chosen_period_newest_first()
        {
            Util util = new Util(appPath, exePath);
            util.WriteToXMLFile(DateTime.Now.AddDays(-3), DateTime.Now.AddDays(-3).AddMinutes(2), "alice", "LOGFILE_a.txt", 0, 4, 1, 0, 3, "restore");
            util.WriteToXMLFile(DateTime.Now.AddHours(-1), DateTime.Now.AddHours(-1).AddMinutes(5), "alice", "LOGFILE_b.txt", 1, 10, 10, 0, 0, "backup");
            util.WriteToXMLFile(DateTime.Now.AddDays(-20), DateTime.Now.AddDays(-20), "alice", "LOGFILE_c.txt", 2, 1, 0, 0, 0, "backup");
            util.WriteToXMLFile(DateTime.Now.AddHours(-2), DateTime.Now.AddHours(-2), "bob", "LOGFILE_d.txt", 1, 1, 1, 0, 0, "backup");

            LogViewer viewer = new LogViewer { AppPath = appPath, ExePath = exePath, UserName = "alice" };
            ListView list = viewer.Controls.OfType<ListView>().Single();

            viewer.LoadLogs(7);
            Assert.Equal(new[] { "Backup", "Restore" }, list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
            Assert.Equal(new[] { "Success", "Failure" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[3].Text).ToArray());
            Assert.Equal("00:05:00", list.Items[0].SubItems[2].Text);

            viewer.LoadLogs(31);
            Assert.Equal(3, list.Items.Count);
            Assert.Equal("Cancelled", list.Items[2].SubItems[3].Text);
        }

        [Fact]
        public void Scheduler_shows_the_next_run_and_drops_the_schedule_of_a_deleted_set()
        {
            DateTime run = DateTime.Today.AddDays(2).AddHours(21);
            SchBackup schedule = new SchBackup(appPath, exePath);
            schedule.WriteSchData(Record("1", "Documents", "1234567", run), "alice");
            schedule.WriteSchData(Record("2", "Pictures", "1", run.AddDays(1)), "alice");
            schedule.WriteSchData(Record("3", "Music", "1", run.AddDays(-1)), "bob");

            SchControl control = new SchControl();
            control.SetUserDetails("alice", appPath, exePath);
            Assert.EndsWith(run.ToString("g"), control.GetNextScheduleTime(false));
            Assert.True(control.IsSchDataAvailable("alice", "Pictures"));

            List<string> deleted = new List<string>();
            control.ScheduleDataChanged += (content, saved, removed) => deleted.Add(removed);
            control.RemoveSchRecord("Documents");
            control.RemoveSchRecord("Pictures");

            Assert.Equal(2, deleted.Count);
            Assert.Contains("bksetname=\"Documents\"", deleted[0]);
            Assert.False(control.IsSchDataAvailable("alice", "Pictures"));
            Assert.True(control.IsSchDataAvailable("bob", "Music"));
            Assert.Equal(LocalizationUtility.GetLocalizedMessage("MSG_NO_EVENT"), control.GetNextScheduleTime(false));
        }

        private static GlobalType.Scheduledval Record(string number, string set, string days, DateTime next)
        {
            return new GlobalType.Scheduledval
            {
                recordno = number,
                BackupsetName = set,
                Frequency = days,
                Nexttransfer = next.ToString("MM-dd-yyyy H:mm:ss", System.Globalization.CultureInfo.InvariantCulture),
                Actualtransfer = next.ToString("MM-dd-yyyy H:mm:ss", System.Globalization.CultureInfo.InvariantCulture),
            };
        }

        [Fact]
        public void Backup_set_grid_reports_added_and_removed_items_and_the_set_size()
        {
            string folder = Path.Combine(appPath, "Documents");
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllBytes(Path.Combine(folder, "a.bin"), new byte[1024]);
            File.WriteAllBytes(Path.Combine(folder, "sub", "b.bin"), new byte[1024]);

            CustomDataGrid grid = new CustomDataGrid { BACKUPSET_NAME = "Default Backupset" };
            grid.Items = new ExtendedList<string>();
            List<BackupSetGridChangedEventArgs> changes = new List<BackupSetGridChangedEventArgs>();
            grid.BackupSetGridChanged += (s, e) => changes.Add(e);
            ManualResetEventSlim sized = new ManualResetEventSlim();
            string size = null;
            grid.BackupSetSizeChanged += (s, e) => { size = e.Size; if (e.Size != "0.00 B") sized.Set(); };

            grid.Items.AddRange(new List<string> { folder });
            Assert.Equal(BackupSetChangeType.Added, changes[0].GridChangeType);
            Assert.Equal(new[] { folder }, changes[0].ModifiedItems);
            // The sizes are worked out in the background and reported on the window's thread.
            DateTime until = DateTime.Now.AddSeconds(10);
            while (!sized.IsSet && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(sized.IsSet);
            Assert.Equal("2.00 KB", size);
            Assert.Equal("2", grid.PathCollection[0].Count);

            grid.Items.RemoveRange(new List<string> { folder });
            Assert.Equal(BackupSetChangeType.Removed, changes[1].GridChangeType);
            Assert.Empty(grid.PathCollection);
        }

        [Fact]
        public void A_window_control_named_after_a_message_key_takes_its_text()
        {
            Form form = new Form();
            Label named = new Label { Name = "rdbOnlineBackup", Text = "designer text" };
            Label other = new Label { Name = "lblSomethingElse", Text = "kept" };
            Panel panel = new Panel();
            panel.Controls.Add(named);
            form.Controls.Add(panel);
            form.Controls.Add(other);

            LocalizationUtility.RenderControls(form);

            Assert.Equal(string.Format(MKeys.RDBONLINEBACKUP, Util.ProductName), named.Text);
            Assert.Equal("kept", other.Text);
        }
    }
}
