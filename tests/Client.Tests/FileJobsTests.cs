using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Backup.Controls;
using Client.Forms;
using Client.TreeViews;
using Client.Utility;
using TreeView.Controls.Tree;
using UserControls;
using GarviNix.AppResource;
using GarviNix.Utility;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The main window's file jobs as a user runs them, with the service, the cloud
    /// stand-in and the engine stand-in (the account's storage in its folder) on files made here.
    /// </summary>
    [Collection("Client")]
    public partial class FileJobsTests : IDisposable
    {
        private readonly ClientFixture client;
        private readonly string data = "/tmp/ClientTests/data/" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public FileJobsTests(ClientFixture client)
        {
            this.client = client;
            client.SetCommon("UserName", string.Empty);
            client.SetCommon("Loggedin", "0");
            UserDetails.GetUserDetailsObj().bLogedin = false;
            Directory.CreateDirectory(data + "/docs/sub");
            File.WriteAllText(data + "/docs/a.txt", "first file");
            File.WriteAllText(data + "/docs/sub/b.txt", new string('b', 3000000));
        }

        internal static string Stored(string user, string name)
        {
            string root = Environment.GetEnvironmentVariable("ENGINE_STANDIN_ROOT");
            root = Path.Combine(string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "EngineStandIn") : root, user.ToLowerInvariant());
            return Directory.Exists(root) ? Directory.GetFiles(root, name, SearchOption.AllDirectories).FirstOrDefault(f => !f.Contains("/.evs_")) : null;
        }

        private static string Found(string folder, string name)
        {
            return Directory.Exists(folder) ? Directory.GetFiles(folder, name, SearchOption.AllDirectories).FirstOrDefault() : null;
        }

        internal static void Click(Main_UI window, string handler)
        {
            window.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Invoke(window, new object[] { window, EventArgs.Empty });
        }

        /// <summary>
        /// Answers every message window of the window while the test runs, as the user would
        /// (the log after a backup is not opened), and keeps what they said.
        /// </summary>
        private static Timer answering;

        internal static List<string> Answer(DialogResult answer)
        {
            List<string> said = new List<string>();
            // One answerer at a time: an earlier test's would take this one's messages.
            if (answering != null)
                answering.Dispose();
            Timer timer = answering = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    MessageBoxForm box = form as MessageBoxForm;
                    if (box != null && box.Visible && box.DialogResult == DialogResult.None)
                    {
                        string text = string.Join(" ", box.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.Cast<Control>())).Select(c => c.Text));
                        said.Add(text);
                        box.DialogResult = text.Contains(MKeys.MSG_VIEW_LOG) ? DialogResult.No : answer;
                    }
                }
            };
            timer.Start();
            return said;
        }

        /// <summary>
        /// The answerer ends with its test: left on, it answered the message boxes of the tests
        /// after it before their own answerers (Yes to a new language, OK to a drive's check).
        /// </summary>
        internal static void StopAnswering()
        {
            if (answering != null)
                answering.Dispose();
            answering = null;
        }

        public void Dispose()
        {
            StopAnswering();
        }

        /// <summary>One look at the screen while a job runs (CLIENT_TESTS_SHOT names the file).</summary>
        internal static bool Shot(Func<bool> when)
        {
            string file = Environment.GetEnvironmentVariable("CLIENT_TESTS_SHOT");
            if (file == null || !when())
                return false;
            Process.Start("import", "-window root -display " + Environment.GetEnvironmentVariable("DISPLAY") + " " + file).WaitForExit();
            return true;
        }

        [Fact]
        public void Back_up_now_sends_the_set_to_the_storage_with_its_progress_and_end()
        {
            string user = client.NewAccount();
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                FirstSignInTests.SignIn(window, user);
                string set = ClientFixture.Field<string>(window, "DEFAULT_BKPSET");
                client.Settings.WriteBackupSetContent(set, user, new[] { data + "/docs" });
                List<string> said = Answer(DialogResult.Yes);
                Click(window, "btnBackupNow_Click");
                Assert.True(ClientFixture.Field<bool>(window, "bBackupIsRunning"), "running");
                bool shot = false;
                Assert.True(ClientFixture.Pump(() =>
                {
                    shot = shot || Shot(() => ClientFixture.Field<Panel>(window, "panelBackupProg").Visible);
                    return said.Count > 0;
                }, 120), "backup end");
                Assert.False(ClientFixture.Field<bool>(window, "bBackupIsRunning"));
                // The summary the run's log ends with: its two files backed up now.
                Assert.Contains(MKeys.BKP_OPSUMMARY, said[0]);
                Assert.Contains(MKeys.MSG_LOG_FILES_BKDUP_NOW + " 2", said[0]);
            }
            Assert.Equal("first file", File.ReadAllText(Stored(user, "a.txt")));
            Assert.Equal(3000000, new FileInfo(Stored(user, "b.txt")).Length);
        }
    
        /// <summary>Signs the account in (a trusted computer) and backs the test's folder up from the window.</summary>
        private Main_UI BackedUp(string user, List<string> said)
        {
            // The account trusts this computer's address: restores ask for no two-step code.
            lock (client.Cloud.State)
                client.Cloud.Get<Dictionary<string, string>>("trusted.ips")[user] = "127.0.0.1";
            Main_UI window = client.OpenWindow(string.Empty);
            FirstSignInTests.SignIn(window, user);
            string set = ClientFixture.Field<string>(window, "DEFAULT_BKPSET");
            client.Settings.WriteBackupSetContent(set, user, new[] { data + "/docs" });
            Click(window, "btnBackupNow_Click");
            Assert.True(ClientFixture.Pump(() => said.Any(text => text.Contains(MKeys.BKP_OPSUMMARY)), 120), "backup end: " + string.Join(" | ", said));
            said.Clear();
            return window;
        }

        /// <summary>
        /// Opens the restore tree down to a backed-up path, as the user clicks through it (again
        /// when the window lists the tree anew meanwhile, as after the sign-in's device list).
        /// </summary>
        internal static TreeNodeAdv Open(Main_UI window, string path)
        {
            TreeViewAdv tree = ClientFixture.Field<TreeViewAdv>(window, "_treeView_Remote");
            if (tree.Root.Children.Count == 0)
                window.GetType().GetMethod("InitializeRemoteTree", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, null);
            for (int tries = 0; ; tries++)
            {
                Assert.True(ClientFixture.Pump(() => tree.Root.Children.Count > 0, 20), "tree");
                TreeNodeAdv top = tree.Root.Children[0], node = top;
                while (node.Tag.ToString() != path)
                {
                    node.Expand();
                    TreeNodeAdv parent = node;
                    Assert.True(ClientFixture.Pump(() => (node = parent.Children.FirstOrDefault(c => path.StartsWith(c.Tag.ToString().TrimEnd('/') + "/") || c.Tag.ToString() == path)) != null, 20), path + " under " + parent.Tag);
                }
                ClientFixture.Pump(() => false, 2);
                if (tree.Root.Children.Count > 0 && tree.Root.Children[0] == top || tries == 3)
                    return node;
            }
        }

        [Fact]
        public void The_backed_up_files_are_browsed_and_restored_to_a_folder_not_made_yet_with_the_codes_message_without_a_choice()
        {
            string user = client.NewAccount();
            List<string> said = Answer(DialogResult.Yes);
            // The last restore went to the original place: the window starts with the box ticked.
            client.SetCommon("RestoreOrigLoc", "1");
            using (Main_UI window = BackedUp(user, said))
            {
                ClientFixture.Field<TabControl>(window, "tab_MainTabCntrl").SelectedTab = ClientFixture.Field<TabPage>(window, "Restoretabpage");
                // Browsing: the tree opens the backed-up folders down to their files.
                TreeNodeAdv file = Open(window, data + "/docs/sub/b.txt");
                Assert.True(((BaseItem)file.Tag).IsFile);
                TreeNodeAdv docs = file.Parent.Parent;
                Assert.Equal(new[] { data + "/docs/a.txt", data + "/docs/sub" }, docs.Children.Select(c => c.Tag.ToString()).OrderBy(p => p));
                Click(window, "btnRestoreNow_Click");
                Assert.True(ClientFixture.Pump(() => said.Count > 0, 10), "nothing chosen");
                Assert.Contains(MKeys.MSG_NO_FILES_SEL_RESTORE, said[0]);

                ((BaseItem)docs.Tag).IsChecked = CheckState.Checked;
                window.GetType().GetMethod("NodeCheck", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { null, new TreeNodeAdvMouseEventArgs(docs, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)) });
                // The restore set beside the tree: the folder, or the top one that holds only it.
                Assert.StartsWith(Assert.Single(ClientFixture.Field<ListView>(window, "Sch_LV_Restoreset").Items.Cast<ListViewItem>()).Text, data + "/docs/");
                // Unticked, the box shows the destination.
                CheckBox original = ClientFixture.Field<CheckBox>(window, "chkRestoreOrigLoc");
                Assert.True(original.Checked && !ClientFixture.Field<Panel>(window, "pnl_RestoreDestSelect").Visible);
                original.Checked = false;
                Click(window, "chkRestoreOrigLoc_Click");
                Assert.True(ClientFixture.Field<Panel>(window, "pnl_RestoreDestSelect").Visible);
                // A folder not made yet: the restore makes it.
                ClientFixture.Field<TextBox>(window, "txtbox_RestoreDestination").Text = data + "/elsewhere";
                said.Clear();
                Click(window, "btnRestoreNow_Click");
                Assert.True(ClientFixture.Pump(() => Found(data + "/elsewhere", "b.txt") != null && !ClientFixture.Field<bool>(window, "bRestoreIsRunning"), 120), "restore end: " + string.Join(" | ", said));
                Assert.True(ClientFixture.Pump(() => said.Any(text => text.Contains(MKeys.MSG_LOG_FILES_CONSIDERED_FOR_REST + " 2") && text.Contains(MKeys.MSG_LOG_FILES_REST_NOW + " 2")), 20), "restore summary: " + string.Join(" | ", said));
                // The next restore may go to the original place again.
                Assert.True(ClientFixture.Field<CheckBox>(window, "chkRestoreOrigLoc").Enabled);
            }
            Assert.Equal("first file", File.ReadAllText(Found(data + "/elsewhere", "a.txt")));
            Assert.Equal(3000000, new FileInfo(Found(data + "/elsewhere", "b.txt")).Length);
        }
    }
}
