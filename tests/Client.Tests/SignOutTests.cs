using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Backup.Controls;
using Client.Forms;
using Client.Utility;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Leaving the account: the sign-out button under the user name, a computer deleted from
    /// the account, and a sign-out asked for from the web (RemoteLogout).
    /// </summary>
    [Collection("Client")]
    public class SignOutTests
    {
        private readonly ClientFixture client;

        public SignOutTests(ClientFixture client)
        {
            this.client = client;
            client.SetCommon("UserName", string.Empty);
            client.SetCommon("Loggedin", "0");
            UserDetails.GetUserDetailsObj().bLogedin = false;
        }

        [Fact]
        public void Sign_out_under_the_user_name_brings_back_the_sign_in_panel()
        {
            string user = client.NewAccount();
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                SignIn(window, user, true);

                // The arrow beside the user name opens the small window with the sign-out button.
                PictureBox arrow = ClientFixture.Field<PictureBox>(window, "pic_UsernameDownArrow");
                Assert.True(arrow.Visible);
                Call(arrow, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                Assert.IsType<DisconnectForm>(window.frmLogin.Parent);
                Assert.True(window.frmLogin.panel_DisConnect.Visible);

                Control disconnect = ClientFixture.Field<Control>(window.frmLogin, "pictDisconnectLgn");
                Assert.True(disconnect.Visible);
                Call(disconnect, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                ClientFixture.Pump(() => false, 1);

                Assert.False(UserDetails.GetUserDetailsObj().bLogedin);
                Assert.Equal("0", client.Common("Loggedin"));
                Assert.True(window.frmLogin.Visible);
                Assert.Same(ClientFixture.Field<Panel>(window, "dynamicPanel"), window.frmLogin.Parent);
                Assert.False(window.frmLogin.panel_DisConnect.Visible);
                // The account stays named on the panel; signing in again needs only the password.
                Assert.Equal(user, ClientFixture.Field<TextBox>(window.frmLogin, "textBox_Username").Text);
            }

            // Signed out (here or by the tray's Switch User), the next start does not sign the
            // remembered account in again: it opens on the sign-in panel.
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                ClientFixture.Pump(() => UserDetails.GetUserDetailsObj().bLogedin, 5);
                Assert.False(UserDetails.GetUserDetailsObj().bLogedin);
                Assert.True(window.frmLogin.Visible);
                Assert.True(ClientFixture.Field<PictureBox>(window.frmLogin, "picSwitchUser").Visible);
            }
        }

        [Fact]
        public void A_computer_deleted_from_the_account_is_signed_out_at_the_next_start()
        {
            string user = client.NewAccount();
            using (Main_UI window = client.OpenWindow(string.Empty))
                SignIn(window, user, true);
            UserDetails.GetUserDetailsObj().bLogedin = false;

            client.Settings.WriteUserProfile(client.CommonFolder + user + "\\", ClientFixture.R("IBWINSERVERINI"), ClientFixture.R("ELMERAIDRIVE"), "IsComputerDeleted", "1");
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                ClientFixture.Pump(() => UserDetails.GetUserDetailsObj().bLogedin, 5);
                Assert.False(UserDetails.GetUserDetailsObj().bLogedin);
                Assert.True(window.frmLogin.Visible);
                Assert.Equal("You have been logged out as this computer has been deleted.",
                    ClientFixture.Field<LinkLabel>(window.frmLogin, "lblMessage_Loginfrm").Text);
                Assert.Equal(string.Empty, window.frmLogin.textBox_Password.Text);
            }
        }

        [Fact]
        public void A_sign_out_asked_for_from_the_web_ends_the_saved_sign_in()
        {
            string user = client.NewAccount();
            using (Main_UI window = client.OpenWindow(string.Empty))
                SignIn(window, user, true);
            UserDetails.GetUserDetailsObj().bLogedin = false;

            client.Settings.WriteUserProfile(client.CommonFolder + user + "\\", ClientFixture.R("IBWINSERVERINI"), ClientFixture.R("ELMERAIDRIVE"), "RemoteLogout", "1");
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                ClientFixture.Pump(() => UserDetails.GetUserDetailsObj().bLogedin, 5);
                Assert.False(UserDetails.GetUserDetailsObj().bLogedin);
                Assert.True(window.frmLogin.Visible);
                Assert.Equal(user, ClientFixture.Field<TextBox>(window.frmLogin, "textBox_Username").Text);
                // No password is offered after a remote sign-out: it has to be typed again.
                Assert.Equal(string.Empty, window.frmLogin.textBox_Password.Text);
            }
        }

        [Fact]
        public void A_computer_deleted_from_the_web_dashboard_while_signed_in_is_signed_out()
        {
            string user = client.NewAccount();
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                SignIn(window, user);
                // The service's remote management deletes this computer as the dashboard asks
                // and tells the window.
                string profile = UserDetails.GetUserDetailsObj().sProfilename;
                System.Threading.Tasks.Task<bool> deletion = System.Threading.Tasks.Task.Run(() => GarviNix.Utility.DeleteComputerUtil.DeleteComputer(user, profile));
                Assert.True(ClientFixture.Pump(() => !UserDetails.GetUserDetailsObj().bLogedin, 60), "still signed in");
                Assert.True(deletion.Result);
                Assert.True(window.frmLogin.Visible);
                Assert.Equal("You have been logged out as this computer has been deleted or replaced by another computer.",
                    ClientFixture.Field<LinkLabel>(window.frmLogin, "lblMessage_Loginfrm").Text);
                Assert.Equal("1", client.Common("IsComputerDeleted", user));

                // A new sign-in takes the computer back and starts its link to the web console again.
                Func<int> links = () => RemoteManageTrace().Split('\n').Count(l => l.Contains("Remote management started for " + user + " on " + profile));
                int before = links();
                SignIn(window, user);
                Assert.False(GarviNix.Utility.DeleteComputerUtil.IsComputerDeleted(user, profile));
                Assert.True(ClientFixture.Pump(() => links() > before, 30), "no new link");
            }
        }

        private string RemoteManageTrace()
        {
            string trace = (client.CommonFolder + "Trace\\RemoteManageTrace.txt").Replace('\\', System.IO.Path.DirectorySeparatorChar);
            return System.IO.File.Exists(trace) ? System.IO.File.ReadAllText(trace) : string.Empty;
        }

        private static void SignIn(Main_UI window, string user, bool remember = false)
        {
            LoginControl login = window.frmLogin;
            ClientFixture.Field<TextBox>(login, "textBox_Username").Text = user;
            login.textBox_Password.Text = ClientFixture.Password;
            ClientFixture.Field<CheckBox>(login, "checkBox_RememberMe_Lgn").Checked = remember;
            login.Login_Click(LoginSource.FROM_LOGIN_BUTTON);
            Assert.True(ClientFixture.Pump(() => UserDetails.GetUserDetailsObj().bLogedin, 90), "sign-in");
        }

        private static void Call(object owner, string method, params object[] args)
        {
            owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
        }
    }
}
