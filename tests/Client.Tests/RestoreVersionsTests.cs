using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GarviNix.AppResource;
using Client.Forms;
using Client.Utility;
using Client.TreeViews;
using TreeView.Controls.Tree;
using UserControls;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// A backed-up file's versions listed from the restore tree and an older one restored to its original place, with the service and the engine stand-in.
    /// </summary>
    [Collection("Client")]
    public class RestoreVersionsTests : IDisposable
    {
        private readonly ClientFixture client;
        private readonly string data = "/tmp/ClientTests/data/" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public RestoreVersionsTests(ClientFixture client)
        {
            this.client = client;
            client.SetCommon("UserName", string.Empty);
            client.SetCommon("Loggedin", "0");
            UserDetails.GetUserDetailsObj().bLogedin = false;
            Directory.CreateDirectory(data + "/docs");
            File.WriteAllText(data + "/docs/a.txt", "first file");
        }

        public void Dispose()
        {
            FileJobsTests.StopAnswering();
        }

        private static void BackUp(Main_UI window, List<string> said)
        {
            said.Clear();
            FileJobsTests.Click(window, "btnBackupNow_Click");
            Assert.True(ClientFixture.Pump(() => said.Any(text => text.Contains(MKeys.BKP_OPSUMMARY)), 120), "backup end: " + string.Join(" | ", said));
            said.Clear();
        }

        [Fact]
        public void A_files_versions_are_listed_and_an_older_one_is_restored_to_its_original_place()
        {
            string user = client.NewAccount();
            lock (client.Cloud.State)
                client.Cloud.Get<Dictionary<string, string>>("trusted.ips")[user] = "127.0.0.1";
            List<string> said = FileJobsTests.Answer(DialogResult.Yes);
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                FirstSignInTests.SignIn(window, user);
                client.Settings.WriteBackupSetContent(ClientFixture.Field<string>(window, "DEFAULT_BKPSET"), user, new[] { data + "/docs" });
                BackUp(window, said);
                File.WriteAllText(data + "/docs/a.txt", "the second version");
                BackUp(window, said);

                ClientFixture.Field<TabControl>(window, "tab_MainTabCntrl").SelectedTab = ClientFixture.Field<TabPage>(window, "Restoretabpage");
                TreeNodeAdv file = FileJobsTests.Open(window, data + "/docs/a.txt");
                ClientFixture.Field<TreeViewAdv>(window, "_treeView_Remote").SelectedNode = file;
                FileJobsTests.Click(window, "mnu_Version_Click");
                ListView versions = ClientFixture.Field<ListViewControl>(window, "listview_VersionHistory").m_ListViewControl;
                Assert.True(ClientFixture.Pump(() => versions.Items.Count == 2, 30), "versions: " + versions.Items.Count);
                Assert.Equal(new[] { "2", "1" }, versions.Items.Cast<ListViewItem>().Select(item => item.Text));

                // The older version, back in the file's own place (the window asks about the
                // original place: Yes).
                versions.Items[1].Selected = true;
                ClientFixture.Field<CheckBox>(window, "chkRestoreOrigLoc").Checked = true;
                Form place = ClientFixture.Field<Form>(window, "m_RestoreOrigLoc");
                using (Timer yes = new Timer { Interval = 200 })
                {
                    yes.Tick += (s, e) => { if (place.Visible && place.DialogResult == DialogResult.None) place.DialogResult = DialogResult.Yes; };
                    yes.Start();
                    FileJobsTests.Click(window, "btnRestoreNow_Click");
                    Assert.True(ClientFixture.Pump(() => File.ReadAllText(data + "/docs/a.txt") == "first file" && !ClientFixture.Field<bool>(window, "bRestoreIsRunning"), 90), "restore: " + string.Join(" | ", said));
                }

                // Unticked then, the box shows the destination and its chooser; the restore goes to the folder chosen there.
                ClientFixture.Field<CheckBox>(window, "chkRestoreOrigLoc").Checked = false;
                FileJobsTests.Click(window, "chkRestoreOrigLoc_Click");
                Assert.True(ClientFixture.Field<Panel>(window, "pnl_RestoreDestSelect").Visible && ClientFixture.Field<Control>(window, "btnRestoreLocal").Visible);
                ClientFixture.Field<TextBox>(window, "txtbox_RestoreDestination").Text = data + "/chosen";
                file = FileJobsTests.Open(window, data + "/docs/a.txt");
                ((BaseItem)file.Tag).IsChecked = CheckState.Checked;
                window.GetType().GetMethod("NodeCheck", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { null, new TreeNodeAdvMouseEventArgs(file, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)) });
                FileJobsTests.Click(window, "btnRestoreNow_Click");
                Assert.True(ClientFixture.Pump(() => Directory.Exists(data + "/chosen") && Directory.GetFiles(data + "/chosen", "a.txt", SearchOption.AllDirectories).Any() && !ClientFixture.Field<bool>(window, "bRestoreIsRunning"), 90), "restore there: " + string.Join(" | ", said));

                // The list closed with nothing chosen in it: the first version is written.
                Assert.False(ClientFixture.Field<Panel>(window, "pnl_VersionHistory").Visible);
                versions.SelectedItems.Clear();
                Assert.True((bool)window.GetType().GetMethod("WriteVersionFileToFile", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, null));
                string set = Directory.GetFiles(client.CommonFolder, "ListViewRestoreSet.txt", SearchOption.AllDirectories).OrderBy(File.GetLastWriteTime).Last();
                Assert.EndsWith("a.txt_IBVER001:0", File.ReadAllText(set));
            }
            Assert.Equal("the second version", File.ReadAllText(Directory.GetFiles(data + "/chosen", "a.txt", SearchOption.AllDirectories).Single()));
        }
    }
}
