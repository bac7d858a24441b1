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
using GarviNix.AppResource;
using GarviNix.Utility;
using TreeView.Controls.Tree;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Another computer of the account chosen in the restore tab's computer list: the restore tree
    /// browses that computer's backed-up files and gives a folder's size; a dedup
    /// account's backup is browsed and searched under this computer, its search hits
    /// deleted, and its trash listed in the restore tree, put back and emptied.
    /// </summary>
    [Collection("Client")]
    public class SwitchComputerTests : IDisposable
    {
        private readonly ClientFixture client;

        public SwitchComputerTests(ClientFixture client)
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

        [Fact]
        public void Choosing_another_computer_browses_its_backed_up_files()
        {
            string user = client.NewAccount();
            lock (client.Cloud.State)
                client.Cloud.Get<Dictionary<string, string>>("account.states")[user] = "dedup";
            List<string> said = FileJobsTests.Answer(DialogResult.Yes);
            string data = "/tmp/ClientTests/data/" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Directory.CreateDirectory(data);
            File.WriteAllText(data + "/mine.txt", "this computer's");
            File.WriteAllText(data + "/gone1.txt", "deleted");
            File.WriteAllText(data + "/gone2.txt", "deleted");
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                FirstSignInTests.SignIn(window, user);
                ComboBox computers = ClientFixture.Field<ComboBox>(window, "cmbbox_DeviceList");
                Assert.True(ClientFixture.Pump(() => computers.Items.Count == 1, 60), "this computer listed");

                // This computer's backup is browsed and searched under this computer.
                client.Settings.WriteBackupSetContent(ClientFixture.Field<string>(window, "DEFAULT_BKPSET"), user, new[] { data });
                FileJobsTests.Click(window, "btnBackupNow_Click");
                Assert.True(ClientFixture.Pump(() => said.Any(text => text.Contains(MKeys.BKP_OPSUMMARY)), 120), "backup end: " + string.Join(" | ", said));
                Assert.True(((BaseItem)FileJobsTests.Open(window, data + "/mine.txt").Tag).IsFile);
                Assert.Equal(data.Replace('/', '\\') + "\\mine.txt", Assert.Single(FileJobsTests.Searched(window, "mine.txt")));

                // Search hits deleted; View Trash lists them (not mine.txt) in the tree, one is put back, Empty Trash takes the other.
                Assert.Equal(2, FileJobsTests.Searched(window, "gone").Length);
                FileJobsTests.CheckAll(window);
                FileJobsTests.Click(window, "DeleteClickFromRestoreSerachResultTabHeader");
                Assert.True(ClientFixture.Pump(() => FileJobsTests.Trashed(user, "gone2.txt") != null, 30), "deleted: " + string.Join(" | ", said));
                FileJobsTests.Click(window, "pictureBox1_Click");
                TreeNodeAdv trashed = FileJobsTests.Open(window, data + "/gone1.txt");
                Assert.Equal(new[] { data + "/gone1.txt", data + "/gone2.txt" }, trashed.Parent.Children.Select(c => c.Tag.ToString()));
                ((BaseItem)trashed.Tag).IsChecked = CheckState.Checked;
                window.GetType().GetMethod("NodeCheck", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { null, new TreeNodeAdvMouseEventArgs(trashed, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)) });
                FileJobsTests.Click(window, "MoveToOriginalClick");
                Assert.True(ClientFixture.Pump(() => FileJobsTests.Stored(user, "gone1.txt") != null, 30), "put back: " + string.Join(" | ", said));
                FileJobsTests.Click(window, "TrashDeleteClick");
                Assert.True(ClientFixture.Pump(() => FileJobsTests.Trashed(user, "gone2.txt") == null, 30), "emptied: " + string.Join(" | ", said));
                Assert.Null(FileJobsTests.Stored(user, "gone2.txt"));
                ClientFixture.Field<TabControl>(window, "tab_MainTabCntrl").SelectedTab = ClientFixture.Field<TabPage>(window, "Backuptabpage");
                ClientFixture.Field<TabControl>(window, "tab_MainTabCntrl").SelectedTab = ClientFixture.Field<TabPage>(window, "Restoretabpage");
                Assert.True(((BaseItem)FileJobsTests.Open(window, data + "/mine.txt").Tag).IsFile);

                // Another computer's backup at the cloud, listed again from the refresh button.
                string storage = Path.Combine(Path.GetTempPath(), "EngineStandIn", user.ToLowerInvariant());
                Directory.CreateDirectory(Path.Combine(storage, "home", "20001234", "D", "work"));
                File.WriteAllText(Path.Combine(storage, "home", "20001234", "D", "work", "old.txt"), "from the old computer");
                File.WriteAllText(Path.Combine(storage, ".evs_devices", "20001234"), "OLD-PC");
                ClientFixture.Field<TabControl>(window, "tab_MainTabCntrl").SelectedTab = ClientFixture.Field<TabPage>(window, "Restoretabpage");
                FileJobsTests.Click(window, "RefreshClickFromRestoreTabHeader");
                Assert.True(ClientFixture.Pump(() => computers.Items.Count == 2, 60), "the computers: " + computers.Items.Count);
                // A second refresh works too (the dedup refresh lock is gone): a computer backed up since is listed.
                Assert.True(ClientFixture.Pump(() => !ClientFixture.Field<Panel>(window, "pnl_OpMessage").Visible, 10), "the first refresh's end");
                Directory.CreateDirectory(Path.Combine(storage, "home", "20005678"));
                FileJobsTests.Click(window, "RefreshClickFromRestoreTabHeader");
                Assert.True(ClientFixture.Pump(() => computers.Items.Count == 3, 60), "listed again: " + computers.Items.Count);
                // The refresh's message ends: the restore location is back in its place.
                Assert.True(ClientFixture.Pump(() => !ClientFixture.Field<Panel>(window, "pnl_OpMessage").Visible && ClientFixture.Field<Panel>(window, "pnl_RestoreDestSelect").Visible, 10), "the restore location");
                Assert.True(computers.Visible && computers.Enabled, "the computer list on screen");

                // This computer is the one chosen, and its backup is the one listed.
                TreeViewAdv tree = ClientFixture.Field<TreeViewAdv>(window, "_treeView_Remote");
                Assert.NotEqual("OLD-PC", ((ComboBoxItemDeviceID)computers.SelectedItem).NickName);
                Assert.Equal(((ComboBoxItemDeviceID)computers.SelectedItem).DeviceID, tree.DeviceID);

                ITreeModel listed = tree.Model;
                computers.SelectedItem = computers.Items.Cast<ComboBoxItemDeviceID>().Single(c => c.NickName == "OLD-PC");
                Assert.True(ClientFixture.Pump(() => tree.Model != listed, 20), "listed anew");
                Assert.Equal("5c0b200012344b5z", tree.DeviceID);
                TreeNodeAdv file = FileJobsTests.Open(window, "/D/work/old.txt");
                Assert.True(((BaseItem)file.Tag).IsFile);

                // The size of that computer's folder.
                tree.SelectedNode = file.Parent;
                said.Clear();
                FileJobsTests.Click(window, "mnu_GetFolderSize_Click");
                Assert.True(ClientFixture.Pump(() => said.Count > 0, 20), "folder size");
                Assert.Contains("Folder Size: " + GarviNix.Utility.Util.FormatSize(21), said[0]);
                FileJobsTests.Shot(() => true);
            }
        }
    }
}
