using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Client.Forms;
using TreeView.Controls.Tree;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The restore tree's rename, create folder, folder size and share on the account's
    /// backed-up files.
    /// </summary>
    public partial class FileJobsTests
    {
        /// <summary>
        /// Types a name in the menu's box and presses Enter as Mono hands it on: the open menu
        /// takes its key down and key press, the box gets its key up.
        /// </summary>
        private static void Type(Main_UI window, string box, string text)
        {
            ToolStripTextBox textBox = ClientFixture.Field<ToolStripTextBox>(window, box);
            textBox.Text = text;
            window.GetType().GetMethod("mnu_TextBox_KeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { textBox, new KeyEventArgs(Keys.Enter) });
        }

        [Fact]
        public void A_backed_up_file_is_renamed_a_folder_made_beside_it_and_the_file_shared_by_a_link()
        {
            string user = client.NewAccount();
            List<string> said = Answer(DialogResult.Yes);
            using (Main_UI window = BackedUp(user, said))
            {
                ClientFixture.Field<TabControl>(window, "tab_MainTabCntrl").SelectedTab = ClientFixture.Field<TabPage>(window, "Restoretabpage");
                TreeViewAdv tree = ClientFixture.Field<TreeViewAdv>(window, "_treeView_Remote");
                TreeNodeAdv file = tree.SelectedNode = Open(window, data + "/docs/a.txt");
                Shot(() => true);
                Type(window, "mnu_RenameTextbox", "c.txt");
                Assert.Null(Stored(user, "a.txt"));
                Assert.Equal("first file", File.ReadAllText(Stored(user, "c.txt")));
                Assert.Equal(data + "/docs/c.txt", file.Tag.ToString());

                // A folder made in docs stands at the storage and in the tree.
                TreeNodeAdv docs = tree.SelectedNode = file.Parent;
                Type(window, "mnu_CreateDirTextbox", "new");
                Assert.True(Directory.Exists(Path.GetDirectoryName(Stored(user, "c.txt")) + "/new"), "folder at the storage");
                Assert.True(ClientFixture.Pump(() => docs.Children.Any(c => c.Tag.ToString() == data + "/docs/new"), 20), "folder in the tree");

                // The folder's size and file count, as the engine counts them.
                said.Clear();
                Click(window, "mnu_GetFolderSize_Click");
                Assert.True(ClientFixture.Pump(() => said.Count > 0, 20), "folder size");
                Assert.Contains("Folder Size: " + GarviNix.Utility.Util.FormatSize(3000010), said[0]);
                Assert.Contains("File Count: 2", said[0]);

                // The share link is the cloud's token for the file, opened in the browser.
                tree.SelectedNode = docs.Children.First(c => c.Tag.ToString() == data + "/docs/c.txt");
                using (SignInWaysTests.Browser browser = new SignInWaysTests.Browser())
                {
                    Click(window, "shareToolStripMenuItem_Click");
                    List<Dictionary<string, string>> tokens = client.Cloud.Get<List<Dictionary<string, string>>>("web.tokens");
                    Dictionary<string, string> token;
                    lock (tokens)
                        token = Assert.Single(tokens, t => t["user"] == user);
                    Assert.Equal("share", token["op_type"]);
                    Assert.EndsWith(data + "/docs/c.txt", token["filePaths"]);
                    Assert.Contains("token=" + token["token"], browser.Opened(10));
                }
            }
        }
    }
}
