using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Client.Forms;
using UserControls;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The main window's search and trash jobs on the account's backed-up files.
    /// </summary>
    public partial class FileJobsTests
    {
        private static string[] Listed(Main_UI window)
        {
            return ClientFixture.Field<ListViewControl>(window, "listView_Search").m_ListViewControl.Items.Cast<ListViewItem>()
                .Select(item => item.Tag != null ? item.Tag.ToString() : item.Text).ToArray();
        }

        private static void Run(Main_UI window, string handler)
        {
            window.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { window, null });
        }

        /// <summary>Searches the account as the user does from the search bar, waiting for the hits.</summary>
        internal static string[] Searched(Main_UI window, string text)
        {
            ClientFixture.Field<SearchBar>(window, "SearchBar").m_RoundTextbox.Text = text;
            Run(window, "Search_MouseUp");
            ClientFixture.Pump(() => Listed(window).Length > 0, 30);
            return Listed(window);
        }

        /// <summary>Whether a control of the window shows within it, where the user can click it.</summary>
        private static bool Shown(Main_UI window, string name)
        {
            Control control = ClientFixture.Field<Control>(window, name);
            Rectangle bounds = window.RectangleToClient(control.RectangleToScreen(control.ClientRectangle));
            return control.Visible && window.ClientRectangle.Contains(bounds);
        }

        internal static void CheckAll(Main_UI window)
        {
            foreach (ListViewItem item in ClientFixture.Field<ListViewControl>(window, "listView_Search").m_ListViewControl.Items)
                item.Checked = true;
        }

        internal static string Trashed(string user, string name)
        {
            string root = Environment.GetEnvironmentVariable("ENGINE_STANDIN_ROOT");
            root = Path.Combine(string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "EngineStandIn") : root, user.ToLowerInvariant(), ".evs_trash");
            return Directory.Exists(root) ? Directory.GetFiles(root, name, SearchOption.AllDirectories).FirstOrDefault() : null;
        }

        [Fact]
        public void Trash_takes_a_deleted_file_which_is_put_back_or_deleted_for_good()
        {
            string user = client.NewAccount();
            List<string> said = Answer(DialogResult.Yes);
            using (Main_UI window = BackedUp(user, said))
            {
                ClientFixture.Field<TabControl>(window, "tab_MainTabCntrl").SelectedTab = ClientFixture.Field<TabPage>(window, "Restoretabpage");
                Assert.Equal(2, Searched(window, ".txt").Length);
                Assert.True(Shown(window, "pic_SearchDelete"), "the hits' delete");
                CheckAll(window);
                Run(window, "DeleteClickFromRestoreSerachResultTabHeader");
                Assert.Contains("remove the selected", Assert.Single(said));
                Assert.Null(Stored(user, "b.txt"));
                Assert.NotNull(Trashed(user, "a.txt"));
                Assert.NotNull(Trashed(user, "b.txt"));

                // The trash lists them (its button in the window); b.txt put back stands where it was.
                Assert.True(Shown(window, "pic_Trash"), "View Trash");
                Run(window, "pictureBox1_Click");
                Assert.True(Shown(window, "label_Empty_Trash") && Shown(window, "pic_TrashPutBack"), "Empty Trash, put back");
                Assert.True(ClientFixture.Pump(() => Listed(window).Length == 2, 30), "trash");
                ListViewControl list = ClientFixture.Field<ListViewControl>(window, "listView_Search");
                list.m_ListViewControl.Items.Cast<ListViewItem>().Single(item => item.Text.EndsWith("b.txt")).Checked = true;
                Run(window, "MoveToOriginalClick");
                Assert.True(ClientFixture.Pump(() => Stored(user, "b.txt") != null, 30), "put back: " + string.Join(" | ", said));
                Assert.Null(Trashed(user, "b.txt"));

                // a.txt deleted from the trash is gone.
                Assert.True(ClientFixture.Pump(() => Listed(window).Length == 1, 30), "left in the trash");
                CheckAll(window);
                said.Clear();
                Run(window, "TrashDeleteClick");
                Assert.Contains("permanently", Assert.Single(said));
                Assert.Null(Trashed(user, "a.txt"));
                Assert.Null(Stored(user, "a.txt"));
                Assert.NotNull(Stored(user, "b.txt"));

                // The restore tab chosen again shows the tree in place of the trash.
                TabControl tabs = ClientFixture.Field<TabControl>(window, "tab_MainTabCntrl");
                tabs.SelectedTab = ClientFixture.Field<TabPage>(window, "Backuptabpage");
                tabs.SelectedTab = ClientFixture.Field<TabPage>(window, "Restoretabpage");
                Assert.True(Shown(window, "_treeView_Remote") && !Shown(window, "listView_Search") && !Shown(window, "label_Empty_Trash"), "the tree back");
            }
        }

        [Fact]
        public void Search_lists_the_backed_up_files_that_match()
        {
            string user = client.NewAccount();
            List<string> said = Answer(DialogResult.Yes);
            using (Main_UI window = BackedUp(user, said))
            {
                ClientFixture.Field<TabControl>(window, "tab_MainTabCntrl").SelectedTab = ClientFixture.Field<TabPage>(window, "Restoretabpage");
                Assert.Equal((data + "/docs/sub/b.txt").TrimStart('/').Replace('/', '\\'), Assert.Single(Searched(window, "b.txt")));
                // Its version, size and date stand in the list's columns, the count of hits below.
                ListView hits = ClientFixture.Field<ListViewControl>(window, "listView_Search").m_ListViewControl;
                Assert.Equal(4, hits.Columns.Count);
                Assert.Equal(new[] { "1", GarviNix.Utility.Util.FormatSize(3000000) }, hits.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Take(2).Select(c => c.Text));
                Assert.Equal("1", window.SearchTotalCount.Split(' ').Last());

                // The search box's X brings the tree back, and Restore Now without the hits' page counter.
                Run(window, "SearchBar_clearIcon_mouseUp");
                Assert.True(Shown(window, "_treeView_Remote") && !Shown(window, "listView_Search"), "the tree back");
                Assert.True(Shown(window, "btnRestoreNow_MainUI_Rstfrm") && !Shown(window, "pnl_SearchPage"), "Restore Now whole");
            }
        }
    }
}
