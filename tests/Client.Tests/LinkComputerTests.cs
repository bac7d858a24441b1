using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Backup.Controls;
using Client.Forms;
using Client.Utility;
using GarviNix.Utility;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The first sign-in of a computer to an account on a dedup server: it links to a backup
    /// location of its own (Main_UI.LinkComputer).
    /// </summary>
    [Collection("Client")]
    public class LinkComputerTests
    {
        private readonly ClientFixture client;

        public LinkComputerTests(ClientFixture client)
        {
            this.client = client;
            client.SetCommon("UserName", string.Empty);
            client.SetCommon("Loggedin", "0");
            UserDetails.GetUserDetailsObj().bLogedin = false;
        }

        [Fact]
        public void A_first_sign_in_to_an_account_with_no_computer_makes_this_computers_backup_location()
        {
            string user = client.NewAccount();
            lock (client.Cloud.State)
                client.Cloud.Get<Dictionary<string, string>>("account.states")[user] = "dedup";
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                LoginControl login = window.frmLogin;
                ClientFixture.Field<TextBox>(login, "textBox_Username").Text = user;
                login.textBox_Password.Text = ClientFixture.Password;
                login.Login_Click(LoginSource.FROM_LOGIN_BUTTON);
                Assert.True(ClientFixture.Pump(() => UserDetails.GetUserDetailsObj().bLogedin, 90), "sign-in");

                Util util = new Util(client.AppPath, client.ExePath);
                Assert.True(ClientFixture.Pump(() => util.GetDeviceInfo(user).DeviceID.Length > 0, 60), "linked");
                string device = util.GetDeviceId(user, true);
                string storage = Path.Combine(Path.GetTempPath(), "EngineStandIn", user.ToLowerInvariant());
                Assert.True(Directory.Exists(Path.Combine(storage, "home", device)), "the location at the cloud");
                Assert.Equal(util.GetCompName(user), File.ReadAllText(Path.Combine(storage, ".evs_devices", device)));
                ComboBox computers = ClientFixture.Field<ComboBox>(window, "cmbbox_DeviceList");
                Assert.True(ClientFixture.Pump(() => computers.Items.Count == 1, 30), "the computer listed");
            }
        }
    }
}
