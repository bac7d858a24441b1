using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Backup.Controls;
using Client.Forms;
using Client.TreeViews;
using Client.Utility;
using GarviNix.Utility;
using TreeView.Controls.Tree;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// A dedup account's snapshot (the restore tab's Snapshots, a day chosen): the restore tree lists
    /// the computer's files as they were that day, and one of them is restored elsewhere.
    /// </summary>
    [Collection("Client")]
    public class SnapshotRestoreTests : IDisposable
    {
        private readonly ClientFixture client;
        private readonly string data = "/tmp/ClientTests/data/" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public SnapshotRestoreTests(ClientFixture client)
        {
            this.client = client;
            client.SetCommon("UserName", string.Empty);
            client.SetCommon("Loggedin", "0");
            UserDetails.GetUserDetailsObj().bLogedin = false;
            Directory.CreateDirectory(data + "/elsewhere");
        }

        public void Dispose()
        {
            FileJobsTests.StopAnswering();
        }

        [Fact]
        public void A_snapshot_lists_the_files_of_its_day_and_restores_one()
        {
            string user = client.NewAccount();
            lock (client.Cloud.State)
            {
                client.Cloud.Get<Dictionary<string, string>>("account.states")[user] = "dedup";
                client.Cloud.Get<Dictionary<string, string>>("trusted.ips")[user] = "127.0.0.1";
            }
            List<string> said = FileJobsTests.Answer(DialogResult.Yes);
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                FirstSignInTests.SignIn(window, user);
                ComboBox computers = ClientFixture.Field<ComboBox>(window, "cmbbox_DeviceList");
                Assert.True(ClientFixture.Pump(() => computers.Items.Count == 1, 60), "this computer listed");

                // A computer's backup at the cloud: one file backed up three days ago, one today.
                string storage = Path.Combine(Path.GetTempPath(), "EngineStandIn", user.ToLowerInvariant());
                string work = Path.Combine(storage, "home", "20001234", "D", "work");
                Directory.CreateDirectory(work);
                File.WriteAllText(Path.Combine(work, "old.txt"), "kept three days");
                File.SetLastWriteTime(Path.Combine(work, "old.txt"), DateTime.Now.AddDays(-3));
                File.WriteAllText(Path.Combine(work, "new.txt"), "today's");
                File.WriteAllText(Path.Combine(storage, ".evs_devices", "20001234"), "OLD-PC");
                ClientFixture.Field<TabControl>(window, "tab_MainTabCntrl").SelectedTab = ClientFixture.Field<TabPage>(window, "Restoretabpage");
                FileJobsTests.Click(window, "pictRefreshDeviceList_Click");
                Assert.True(ClientFixture.Pump(() => computers.Items.Count == 2, 60), "the computers: " + computers.Items.Count);
                TreeViewAdv tree = ClientFixture.Field<TreeViewAdv>(window, "_treeView_Remote");
                ITreeModel listed = tree.Model;
                computers.SelectedItem = computers.Items.Cast<ComboBoxItemDeviceID>().Single(c => c.NickName == "OLD-PC");
                Assert.True(ClientFixture.Pump(() => tree.Model != listed, 20), "listed anew");

                // Snapshots, yesterday chosen.
                using (Timer day = new Timer { Interval = 200 })
                {
                    day.Tick += (s, e) =>
                    {
                        Form pick = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Controls.OfType<MonthCalendar>().Any());
                        if (pick == null || !pick.Visible)
                            return;
                        day.Stop();
                        pick.Controls.OfType<MonthCalendar>().Single().SetDate(DateTime.Today.AddDays(-1));
                        pick.DialogResult = DialogResult.OK;
                    };
                    day.Start();
                    window.GetType().GetMethod("pic_Snapshots_MouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { window, null });
                }
                Assert.True(window.IsSnapshotSearch);
                TreeNodeAdv file = FileJobsTests.Open(window, "/D/work/old.txt");
                Assert.Equal(new[] { "/D/work/old.txt" }, file.Parent.Children.Select(c => c.Tag.ToString()));
                FileJobsTests.Shot(() => true);

                ((BaseItem)file.Tag).IsChecked = CheckState.Checked;
                window.GetType().GetMethod("NodeCheck", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { null, new TreeNodeAdvMouseEventArgs(file, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)) });
                ClientFixture.Field<CheckBox>(window, "chkRestoreOrigLoc").Checked = false;
                ClientFixture.Field<TextBox>(window, "txtbox_RestoreDestination").Text = data + "/elsewhere";
                FileJobsTests.Click(window, "btnRestoreNow_Click");
                Assert.True(ClientFixture.Pump(() => Directory.GetFiles(data + "/elsewhere", "old.txt", SearchOption.AllDirectories).Any() && !ClientFixture.Field<bool>(window, "bRestoreIsRunning"), 120), "restore: " + string.Join(" | ", said));
            }
            Assert.Equal("kept three days", File.ReadAllText(Directory.GetFiles(data + "/elsewhere", "old.txt", SearchOption.AllDirectories).Single()));
        }
    }
}
