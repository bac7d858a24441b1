using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Backup.Forms;
using GarviNix.Utility;
using UserControls;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The map details of a network drive (DiskImageMapDetails, as the disk image window opens it
    /// for a mapped drive): its share connected with credentials through the service's net use
    /// command and kept (password encrypted) in MapIMDet.txt; a share that is not there is refused
    /// with the service's message and nothing is kept.
    /// </summary>
    [Collection("Client")]
    public class MapDetailsTests
    {
        private readonly ClientFixture client;

        public MapDetailsTests(ClientFixture client)
        {
            this.client = client;
        }

        [Fact]
        public void A_drive_is_mapped_with_its_credentials_through_the_service()
        {
            string share = "share" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Directory.CreateDirectory(Path.Combine("/srv", share));
            string saved = (client.CommonFolder + "MapIMDet.txt").Replace('\\', '/');
            try
            {
                using (new SettingsWindow(client))
                {
                    File.Delete(saved);
                    string message = null;
                    SettingsWindow.Answer<MessageBoxForm>(box => { message = box.Controls.Find("lblMessage", true)[0].Text; box.DialogResult = DialogResult.OK; });
                    Assert.NotEqual(DialogResult.OK, Map("Y", @"\\srv\missing" + share, () => message != null));
                    Assert.Contains(@"\\srv\missing" + share, message);
                    Assert.False(File.Exists(saved));

                    Assert.Equal(DialogResult.OK, Map("Z", @"\\srv\" + share, () => false));
                    string entry = File.ReadAllText(saved, Encoding.Unicode);
                    Assert.StartsWith("<item drive=\"Z\" unc=\"\\\\srv\\" + share + "\" username=\"alice\" password=\"", entry);
                    Assert.DoesNotContain("Pa55word", entry);
                    Assert.Equal("Pa55word", Util.DecryptPwd(System.Xml.Linq.XElement.Parse(entry.Trim()).Attribute("password").Value));
                }
            }
            finally
            {
                Directory.Delete(Path.Combine("/srv", share), true);
            }
        }

        /// <summary>
        /// Opens the map details of the drive and connects it as alice; a refused share leaves the
        /// form open, which is closed as its close button does once refused says so (or after 15 seconds).
        /// </summary>
        private static DialogResult Map(string drive, string unc, Func<bool> refused)
        {
            using (DiskImageMapDetails details = new DiskImageMapDetails(drive, unc))
            {
                SettingsWindow.Answer<DiskImageMapDetails>(form =>
                {
                    ClientFixture.Field<TextBox>(form, "txtMapUserName").Text = "alice";
                    ClientFixture.Field<TextBox>(form, "txtMapPassword").Text = "Pa55word";
                    SettingsWindow.Call(form, "btnAuthenticate_Click", null, EventArgs.Empty);
                    DateTime end = DateTime.Now.AddSeconds(15);
                    Timer close = new Timer { Interval = 200 };
                    close.Tick += (sender, e) =>
                    {
                        if (!refused() && DateTime.Now < end && form.Visible)
                            return;
                        close.Dispose();
                        if (form.Visible)
                            SettingsWindow.Call(form, "pic_Close_Click", null, EventArgs.Empty);
                    };
                    close.Start();
                });
                return details.ShowDialog();
            }
        }
    }
}
