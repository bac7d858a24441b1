using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Backup.Controls.SettingsTabControls;
using GarviNix.Utility;
using UserControls;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The mapped drives tab: a drive's credentials verified by the service (its share connected
    /// with them) and then kept, password encrypted, in IDMappedDrives.txt; a share that does not
    /// answer is refused with the service's reason and its password dropped. Mono has no network
    /// drive letters, so the tab's list is given the drive as Windows' drive list would.
    /// </summary>
    [Collection("Client")]
    public class MapDriveSettingsTests
    {
        private readonly ClientFixture client;

        public MapDriveSettingsTests(ClientFixture client)
        {
            this.client = client;
        }

        [Fact]
        public void Credentials_are_verified_by_the_service_and_kept()
        {
            string share = "share" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string saved = (client.CommonFolder + "IDMappedDrives.txt").Replace('\\', '/');
            try
            {
                using (SettingsWindow settings = new SettingsWindow(client))
                {
                    File.Delete(saved);
                    SettingsWindow.Call(settings.Settings, "pictmapdrive_Click", null, EventArgs.Empty);
                    MapDriveSettingsControl tab = settings.Tab<MapDriveSettingsControl>("mapDriveSettings");
                    ClientFixture.Field<List<MapDriveSettingsControl.MapDetails>>(tab, "arrMapDetails").Add(
                        new MapDriveSettingsControl.MapDetails { driveletter = "Z:", sharepath = @"\\srv\" + share, username = "alice", Password = string.Empty, authenticate = 1 });
                    ComboBox drives = ClientFixture.Field<ComboBox>(tab, "cmbMapDriveList");
                    drives.Items.Add("Z:");
                    drives.SelectedIndex = 0;
                    TextBox password = ClientFixture.Field<TextBox>(tab, "txtMapPassword");

                    password.Text = "Pa55word";
                    Assert.Contains("could not be established", Verify(tab));
                    Assert.Equal(string.Empty, password.Text);
                    Assert.False(File.Exists(saved));

                    Directory.CreateDirectory(Path.Combine("/srv", share));
                    password.Text = "Pa55word";
                    Assert.Equal("Connected to mapped drive.", Verify(tab));
                    string entry = File.ReadAllText(saved, Encoding.Unicode);
                    Assert.StartsWith("<item drive=\"Z:\" unc=\"\\\\srv\\" + share + "\" authunticate=\"1\" machine=\"srv\\\" username=\"alice\" password=\"", entry);
                    Assert.Equal("Pa55word", Util.DecryptPwd(System.Xml.Linq.XElement.Parse(entry.Trim()).Attribute("password").Value));
                }
            }
            finally
            {
                if (Directory.Exists(Path.Combine("/srv", share)))
                    Directory.Delete(Path.Combine("/srv", share), true);
            }
        }

        /// <summary>Verify clicked: the message the tab shows for the service's answer.</summary>
        private static string Verify(MapDriveSettingsControl tab)
        {
            string message = null;
            SettingsWindow.Answer<MessageBoxForm>(box => { message = box.Controls.Find("lblMessage", true)[0].Text; box.DialogResult = DialogResult.OK; });
            SettingsWindow.Call(tab, "BtnVerifyConnection_Click", null, EventArgs.Empty);
            Assert.True(ClientFixture.Pump(() => message != null, 20), "no answer");
            return message;
        }
    }
}
