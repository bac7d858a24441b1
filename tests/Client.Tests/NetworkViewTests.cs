using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Backup.Controls;
using UserControls;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The network forms of the disk image window: a share connected by its path
    /// (NetworkPathForBrowser; off Windows a share \\host\share is the folder /host/share) and
    /// browsed (NetworkView) down to a drive image, which becomes the image to restore.
    /// </summary>
    [Collection("Client")]
    public class NetworkViewTests
    {
        private readonly ClientFixture client;

        public NetworkViewTests(ClientFixture client)
        {
            this.client = client;
        }

        [Fact]
        public void A_share_is_browsed_to_the_image_to_restore()
        {
            string share = "share" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string set = Path.Combine("/srv", share, "IDDriveImage", "PC", "Set");
            Directory.CreateDirectory(set);
            File.WriteAllBytes(Path.Combine(set, "E.img"), new byte[16]);
            // The network of mpr.dll's stand-in: the server srv (this /srv) takes bob's account only.
            string network = Path.Combine(Path.GetTempPath(), "net" + share);
            Directory.CreateDirectory(network);
            File.WriteAllText(Path.Combine(network, "srv.users"), "bob\tS3cret\n");
            Process.Start("ln", "-s /srv " + Path.Combine(network, "srv")).WaitForExit();
            Environment.SetEnvironmentVariable("WINDOWS_NETWORK", network);
            try
            {
                using (SettingsWindow settings = new SettingsWindow(client))
                {
                    SettingsWindow.Call(settings.Window, "pic_DiskImage_Click", null, EventArgs.Empty);
                    DiskImageControl image = ClientFixture.Field<DiskImageControl>(Application.OpenForms["DiskImageForm"], "diskImageControl");
                    SettingsWindow.Call(image, "pictRestoreTab_Click", null, EventArgs.Empty);
                    // The link the restore tab shows under the path box.
                    LinkLabel link = ClientFixture.Field<LinkLabel>(image, "linkLabelRestore");
                    Assert.True(link.Visible && link.Parent.ClientRectangle.Contains(link.Bounds), link.Bounds + " in " + link.Parent.Size);

                    SettingsWindow.Answer<NetworkPathForBrowser>(form =>
                    {
                        ClientFixture.Field<TextBox>(form, "txtPath").Text = @"\\srv\" + share;
                        ClientFixture.Field<TextBox>(form, "txtUserName").Text = "bob";
                        ClientFixture.Field<TextBox>(form, "txtPassword").Text = "wrong";
                        SettingsWindow.Call(form, "btnOk_Click", null, EventArgs.Empty);
                        Assert.Contains("1326", ClientFixture.Field<Label>(form, "lblError").Text);
                        ClientFixture.Field<TextBox>(form, "txtPassword").Text = "S3cret";
                        SettingsWindow.Call(form, "btnOk_Click", null, EventArgs.Empty);
                        if (form.DialogResult != DialogResult.OK)
                            form.DialogResult = DialogResult.Cancel;
                    });
                    SettingsWindow.Answer<NetworkView>(view =>
                    {
                        try
                        {
                            TreeNode node = ClientFixture.Field<System.Windows.Forms.TreeView>(view, "treeView1").Nodes[0];
                            foreach (string name in new[] { "IDDriveImage", "PC", "Set", "E.img" })
                            {
                                node.Expand();
                                node = node.Nodes.Cast<TreeNode>().Single(child => child.Text == name);
                            }
                            node.TreeView.SelectedNode = node;
                            SettingsWindow.Call(view, "btnSelect_Click", null, EventArgs.Empty);
                        }
                        finally
                        {
                            if (view.DialogResult != DialogResult.OK)
                                view.DialogResult = DialogResult.Cancel;
                        }
                    });
                    SettingsWindow.Call(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0]));

                    // The image as this system names it (Mono gives /srv/share/... for \\srv\share\...).
                    Assert.Equal(new DirectoryInfo(@"\\srv\" + share + @"\IDDriveImage\PC\Set\E.img").FullName, ClientFixture.Field<TextBox>(image, "txtDiskImgFilePath").Text);
                }
            }
            finally
            {
                Directory.Delete(Path.Combine("/srv", share), true);
                Directory.Delete(network, true);
                Environment.SetEnvironmentVariable("WINDOWS_NETWORK", "/");
            }
        }
    }
}
