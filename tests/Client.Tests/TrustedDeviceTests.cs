using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Backup.Controls;
using Backup.Forms;
using Client.Forms;
using Client.Utility;
using GarviNix.Utility;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The first sign-in's checks of this computer: the two-step code (OTPVerifyWindow) with
    /// "trust this computer", and the account's trusted addresses (the white-list).
    /// </summary>
    [Collection("Client")]
    public class TrustedDeviceTests
    {
        private readonly ClientFixture client;

        public TrustedDeviceTests(ClientFixture client)
        {
            this.client = client;
            client.SetCommon("UserName", string.Empty);
            client.SetCommon("Loggedin", "0");
            UserDetails.GetUserDetailsObj().bLogedin = false;
        }

        [Fact]
        public void The_two_step_code_is_asked_for_a_wrong_one_refused_and_a_trusted_computer_is_not_asked_again()
        {
            string user = client.NewAccount();
            lock (client.Cloud.State)
                client.Cloud.Get<Dictionary<string, string>>("twofa.accounts")[user] = "owner@example.com";
            int asked = 0;
            bool wrongRefused = false;
            OTPVerifyWindow shown = null;
            using (Timer answer = new Timer { Interval = 200 })
            {
                answer.Tick += (s, e) =>
                {
                    OTPVerifyWindow window = Open<OTPVerifyWindow>();
                    Form question = Open<Form>(f => f.GetType().Name.Contains("MessageBox"));
                    if (question != null)
                    {
                        question.DialogResult = DialogResult.Yes;   // trust this computer
                        return;
                    }
                    if (window == null || !window.Visible)
                        return;
                    shown = window;
                    TextBox code = ClientFixture.Field<TextBox>(window, "txtCode");
                    if (!wrongRefused)
                    {
                        asked++;
                        code.Text = "000000";
                        Call(window, "btnVerify_Click", null, EventArgs.Empty);
                        wrongRefused = window.Visible && !window.validationSucess;
                        return;
                    }
                    CheckBox trust = ClientFixture.Field<CheckBox>(window, "chkTrust");
                    if (!trust.Checked)
                    {
                        // Outside this tick: the question it asks waits for the next ticks.
                        window.BeginInvoke(new MethodInvoker(() => trust.Checked = true));
                        return;
                    }
                    lock (client.Cloud.State)
                        code.Text = client.Cloud.Get<Dictionary<string, string>>("twofa.codes")[user];
                    Call(window, "btnVerify_Click", null, EventArgs.Empty);
                };
                answer.Start();

                using (Main_UI window = client.OpenWindow(string.Empty))
                    SignIn(window, user);
                Assert.Equal(1, asked);
                Assert.True(wrongRefused, "a wrong code refused");
                Assert.Equal("0", new Util(client.AppPath, client.ExePath).Get2FAValue(user));
                // Left to the finalizer, the closed window's disposal would end the program.
                Assert.True(shown.IsDisposed, "the code's window disposed");

                // The trusted computer signs in again without a code.
                UserDetails.GetUserDetailsObj().bLogedin = false;
                client.SetCommon("Loggedin", "0");
                wrongRefused = false;
                using (Main_UI window = client.OpenWindow(string.Empty))
                    SignIn(window, user);
                Assert.Equal(1, asked);
            }
        }

        [Fact]
        public void After_sign_in_an_address_the_account_trusts_white_lists_this_computer()
        {
            string user = client.NewAccount();
            lock (client.Cloud.State)
                client.Cloud.Get<Dictionary<string, string>>("trusted.ips")[user] = "10.0.0.9,127.0.0.1";
            Util.IS_WHITELISTED = false;
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                SignIn(window, user);
                Assert.True(ClientFixture.Pump(() => Util.IS_WHITELISTED, 30), "white-listed");
            }
        }

        [Fact]
        public void A_success_reply_that_does_not_trust_the_address_leaves_this_computer_off_the_white_list()
        {
            Util.IS_WHITELISTED = false;
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                Call(window, "ParseIsWhitelistApi", "{\"message\":\"SUCCESS\",\"desc\":{\"ip\":\"127.0.0.1\",\"is_trusted\":false}}");
                Assert.False(Util.IS_WHITELISTED, "white-listed");
            }
        }

        private static T Open<T>(Func<T, bool> which = null) where T : Form
        {
            foreach (Form form in Application.OpenForms)
                if (form is T && (which == null || which((T)form)))
                    return (T)form;
            return null;
        }

        private static void SignIn(Main_UI window, string user)
        {
            LoginControl login = window.frmLogin;
            ClientFixture.Field<TextBox>(login, "textBox_Username").Text = user;
            login.textBox_Password.Text = ClientFixture.Password;
            login.Login_Click(LoginSource.FROM_LOGIN_BUTTON);
            Assert.True(ClientFixture.Pump(() => UserDetails.GetUserDetailsObj().bLogedin, 90), "sign-in");
        }

        private static void Call(object owner, string method, params object[] args)
        {
            owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
        }
    }
}
