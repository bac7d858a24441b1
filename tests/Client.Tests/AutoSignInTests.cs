using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Backup.Controls;
using Client.Forms;
using Client.Utility;
using GarviNix.Utility;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The window's start with a saved account (Main_UI.AutoLogin): Remember me keeps the
    /// account signed in across starts, without it the sign-in panel comes back.
    /// </summary>
    [Collection("Client")]
    public class AutoSignInTests
    {
        private readonly ClientFixture client;

        public AutoSignInTests(ClientFixture client)
        {
            this.client = client;
            client.SetCommon("UserName", string.Empty);
            client.SetCommon("Loggedin", "0");
            UserDetails.GetUserDetailsObj().bLogedin = false;
        }

        [Fact]
        public void With_remember_me_the_next_start_signs_the_account_in_by_itself()
        {
            string user = client.NewAccount();
            SignInAndClose(user, true);
            Assert.Equal("1", client.Common("StatusKey"));
            // The account trusts this computer's address: the start's check finds it.
            lock (client.Cloud.State)
                client.Cloud.Get<Dictionary<string, string>>("trusted.ips")[user] = "127.0.0.1";
            Util.IS_WHITELISTED = false;

            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                Assert.True(ClientFixture.Pump(() => UserDetails.GetUserDetailsObj().bLogedin, 90), "not signed in by itself");
                Assert.Equal(user, UserDetails.GetUserDetailsObj().sUsername);
                Assert.Equal(ClientFixture.Password, UserDetails.GetUserDetailsObj().sPassword);
                Assert.Equal(user, ClientFixture.Field<Label>(window, "lbl_UserName").Tag);
                Assert.False(window.frmLogin.Visible);
                // The start's work for a signed-in account ran: the trusted-address check (which
                // restores need) and the quota.
                Assert.True(ClientFixture.Pump(() => Util.IS_WHITELISTED, 30), "trusted-address check");
                Label quota = ClientFixture.Field<Label>(window, "lbl_Quota");
                Assert.True(ClientFixture.Pump(() => quota.Text.EndsWith(" used") && char.IsDigit(quota.Text[0]), 30), quota.Text);
                // The account menu shows its items (not the sign-in panel's banner): a click where
                // Disconnect sits signs the account out, back to the sign-in panel.
                PictureBox arrow = ClientFixture.Field<PictureBox>(window, "pic_UsernameDownArrow");
                Call(arrow, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                Control disconnect = ClientFixture.Field<Control>(window.frmLogin, "pictDisconnectLgn");
                Point at = window.frmLogin.PointToClient(disconnect.PointToScreen(new Point(disconnect.Width / 2, disconnect.Height / 2)));
                Assert.Same(window.frmLogin.panel_DisConnect, window.frmLogin.GetChildAtPoint(at, GetChildAtPointSkip.Invisible));
                Call(disconnect, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                ClientFixture.Pump(() => false, 1);
                Assert.Equal("0", client.Common("Loggedin"));
                Assert.Same(ClientFixture.Field<Panel>(window, "dynamicPanel"), window.frmLogin.Parent);
            }
        }

        [Fact]
        public void Without_remember_me_the_next_start_stays_on_the_sign_in_panel_for_the_same_account()
        {
            string user = client.NewAccount();
            SignInAndClose(user, false);
            Assert.Equal("0", client.Common("StatusKey"));

            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                ClientFixture.Pump(() => UserDetails.GetUserDetailsObj().bLogedin, 5);
                Assert.False(UserDetails.GetUserDetailsObj().bLogedin);
                Assert.True(window.frmLogin.Visible);
                TextBox name = ClientFixture.Field<TextBox>(window.frmLogin, "textBox_Username");
                Assert.Equal(user, name.Text);
                Assert.False(name.Enabled);
                Assert.True(ClientFixture.Field<PictureBox>(window.frmLogin, "picSwitchUser").Visible);
                // Without Remember me the saved password is not put back, and the box stays unticked.
                Assert.Equal(string.Empty, window.frmLogin.textBox_Password.Text);
                Assert.False(ClientFixture.Field<CheckBox>(window.frmLogin, "checkBox_RememberMe_Lgn").Checked);
            }
        }

        private static void Call(object owner, string method, params object[] args)
        {
            owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
        }

        private void SignInAndClose(string user, bool remember)
        {
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                LoginControl login = window.frmLogin;
                ClientFixture.Field<TextBox>(login, "textBox_Username").Text = user;
                login.textBox_Password.Text = ClientFixture.Password;
                ClientFixture.Field<CheckBox>(login, "checkBox_RememberMe_Lgn").Checked = remember;
                login.Login_Click(LoginSource.FROM_LOGIN_BUTTON);
                Assert.True(ClientFixture.Pump(() => UserDetails.GetUserDetailsObj().bLogedin, 90), "first sign-in");
            }
            // The window is gone; the next start reads only what the profile keeps.
            UserDetails.GetUserDetailsObj().bLogedin = false;
        }
    }
}
