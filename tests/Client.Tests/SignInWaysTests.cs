using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Backup.Controls;
using Client.Forms;
using Client.Utility;
using GarviNix.Utility;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The other ways in: an account with a private encryption key (set at its first sign-in,
    /// asked for on a computer that does not keep it, checked by the engine), single sign-on and
    /// Google, whose browser step opens the cloud stand-in's page.
    /// </summary>
    [Collection("Client")]
    public class SignInWaysTests
    {
        private const string Key = "my-own-key-42";
        private readonly ClientFixture client;

        public SignInWaysTests(ClientFixture client)
        {
            this.client = client;
            client.SetCommon("UserName", string.Empty);
            client.SetCommon("Loggedin", "0");
            UserDetails.GetUserDetailsObj().bLogedin = false;
        }

        [Fact]
        public void A_private_key_set_at_the_first_sign_in_is_asked_for_where_it_is_not_kept_and_the_engine_refuses_a_wrong_one()
        {
            string user = client.NewAccount();
            lock (client.Cloud.State)
                client.Cloud.Get<Dictionary<string, string>>("account.states")[user] = "newkey";
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                LoginControl login = window.frmLogin;
                SignIn(login, user);
                Panel keyPanel = ClientFixture.Field<Panel>(login, "panel_PrivateKey");
                Assert.True(ClientFixture.Pump(() => keyPanel.Visible, 30), "key set-up");
                Assert.False(UserDetails.GetUserDetailsObj().bLogedin);

                ClientFixture.Field<RadioButton>(login, "rbPrivateKey_Lgn").Checked = true;
                ClientFixture.Field<TextBox>(login, "textBox_PvtKey").Text = Key;
                ClientFixture.Field<TextBox>(login, "textBox_PvtKeyCnf").Text = Key;
                // No answer from the account server: the key is not set, which the window says, and
                // the key's set-up stays.
                string folder = client.CommonFolder + user + "\\", server = string.Empty;
                client.Settings.ReadUserProfile(folder, ClientFixture.R("IBWINSERVERINI"), ClientFixture.R("ELMERAIDRIVE"), "QUOTASERVER", ref server);
                client.Settings.WriteUserProfile(folder, ClientFixture.R("IBWINSERVERINI"), ClientFixture.R("ELMERAIDRIVE"), "QUOTASERVER", "http://127.0.0.1:1");
                List<string> said = FileJobsTests.Answer(DialogResult.OK);
                Call(login, "btnContinue_Click", null, EventArgs.Empty);
                FileJobsTests.StopAnswering();
                Assert.Contains(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLESETPVTKEY"), Assert.Single(said));
                Assert.True(keyPanel.Visible, "key set-up after no answer");
                Assert.False(UserDetails.GetUserDetailsObj().bLogedin);
                client.Settings.WriteUserProfile(folder, ClientFixture.R("IBWINSERVERINI"), ClientFixture.R("ELMERAIDRIVE"), "QUOTASERVER", server);

                Call(login, "btnContinue_Click", null, EventArgs.Empty);
                Assert.True(ClientFixture.Pump(() => UserDetails.GetUserDetailsObj().bLogedin, 30), "signed in with the new key");
                Assert.Equal("PRIVATE", client.Common("KEYTYPE", user));
                Assert.True(ClientFixture.Pump(() => BackupPanelShown(window), 5), "the backup panel after the key's set-up");
            }

            // A computer that does not keep the key: it is asked for; the engine refuses a wrong one.
            UserDetails.GetUserDetailsObj().bLogedin = false;
            client.SetCommon("Loggedin", "0");
            File.Delete(client.CommonFolder + user + "/" + ClientFixture.R("PvtKeyFile"));
            Util.DeleteValueFromRegistry("SOFTWARE\\" + ClientFixture.R("IDREGPATH"), user + "encw", null);
            client.Settings.WriteUserProfile(client.CommonFolder + user + "\\", ClientFixture.R("IBWINSERVERINI"), ClientFixture.R("ELMERAIDRIVE"), "TQUOTA", string.Empty);
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                LoginControl login = window.frmLogin;
                Panel keyPanel = ClientFixture.Field<Panel>(login, "panel_PrivateKey");
                SignIn(login, user);
                Assert.True(ClientFixture.Pump(() => keyPanel.Visible, 30), "key prompt");

                ClientFixture.Field<TextBox>(login, "textBox_PvtKey").Text = "not-" + Key;
                Call(login, "btnContinue_Click", null, EventArgs.Empty);
                Assert.True(ClientFixture.Pump(() => keyPanel.Visible && client.Common("PTRY_" + user) != string.Empty, 60), "wrong key refused");
                CloseMessages();
                // The wrong key's later engine calls (the quota) are refused too, and ask again.
                ClientFixture.Pump(() => false, 10);

                ClientFixture.Field<TextBox>(login, "textBox_PvtKey").Text = Key;
                Call(login, "btnContinue_Click", null, EventArgs.Empty);
                Assert.True(ClientFixture.Pump(() => client.Common("TQUOTA", user) != string.Empty, 60), "the engine's quota with the right key");
                Assert.True(ClientFixture.Pump(() => BackupPanelShown(window), 5), "the backup panel after the key");
                string kept = string.Empty;
                client.Settings.GetPvtKey(user, ref kept);
                Assert.Equal(Key, kept);
                CloseMessages();
            }
        }

        [Fact]
        public void Single_sign_on_signs_in_once_the_user_signed_in_on_the_identity_providers_page()
        {
            string user = client.NewAccount();
            lock (client.Cloud.State)
                client.Cloud.Get<Dictionary<string, string>>("sso.accounts")[user] = "at-the-provider";
            using (Browser browser = new Browser())
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                LoginControl login = window.frmLogin;
                Call(login, "lbl_SSO_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                ClientFixture.Field<TextBox>(login, "sso_UserName").Text = user;
                string address = null;
                Task page = Task.Run(() =>
                {
                    address = browser.Opened(60);
                    Assert.Contains("password", new WebClient().DownloadString(address));
                    Post(address + "/signin", "password=at-the-provider");
                });
                Call(login, "btnLogin_Click", null, EventArgs.Empty);
                page.Wait();

                Assert.True(ClientFixture.Pump(() => UserDetails.GetUserDetailsObj().bLogedin, 30), "signed in " + address + " " + ClientFixture.Field<Panel>(window.frmLogin, "ssoPanel").Visible + ClientFixture.Field<LinkLabel>(window.frmLogin, "lblMessage_Loginfrm").Text);
                Assert.Equal(user, UserDetails.GetUserDetailsObj().sUsername);
                Assert.Equal("1", client.Common("ISSSOACCOUNT", user));
            }
        }

        [Fact]
        public void Single_sign_on_that_takes_over_three_minutes_can_still_be_cancelled()
        {
            string user = client.NewAccount();
            lock (client.Cloud.State)
                client.Cloud.Get<Dictionary<string, string>>("sso.accounts")[user] = "at-the-provider";
            using (Browser browser = new Browser())
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                LoginControl login = window.frmLogin;
                Call(login, "lbl_SSO_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                ClientFixture.Field<TextBox>(login, "sso_UserName").Text = user;
                Stopwatch clock = Stopwatch.StartNew();
                bool answered = false;
                // The user signs in on the page late, and the stand-in (its state held) keeps the
                // secret from the client's polls until past the three minutes.
                Task page = Task.Run(() =>
                {
                    string address = browser.Opened(60);
                    Thread.Sleep(TimeSpan.FromSeconds(95) - clock.Elapsed);
                    Post(address + "/signin", "password=at-the-provider");
                    lock (client.Cloud.State)
                        Thread.Sleep(TimeSpan.FromSeconds(205) - clock.Elapsed);
                    answered = true;
                });
                using (System.Windows.Forms.Timer cancel = new System.Windows.Forms.Timer { Interval = 1000 })
                {
                    cancel.Tick += (s, e) =>
                    {
                        if (clock.Elapsed > TimeSpan.FromSeconds(190))
                            Call(login, "button_CancelSSOSignIN_Click", null, EventArgs.Empty);
                    };
                    cancel.Start();
                    Call(login, "btnLogin_Click", null, EventArgs.Empty);
                }
                bool cancelled = !answered;
                page.Wait();
                Assert.True(cancelled, "cancelled while the sign-in went on");
            }
        }

        [Fact]
        public void Google_signs_in_the_account_of_the_address_the_user_chose_on_the_page()
        {
            string user = client.NewAccount();
            lock (client.Cloud.State)
                client.Cloud.Get<Dictionary<string, string>>("google.accounts")[user] = "at-google";
            using (Browser browser = new Browser())
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                Task page = Task.Run(() => Post(browser.Opened(60) + "/signin", "email=" + Uri.EscapeDataString(user) + "&password=at-google"));
                Call(window.frmLogin, "googleSignButton_Click", null, EventArgs.Empty);
                page.Wait();

                Assert.True(ClientFixture.Pump(() => UserDetails.GetUserDetailsObj().bLogedin, 30), "signed in");
                Assert.Equal(user, UserDetails.GetUserDetailsObj().sUsername);
                Assert.Equal("1", client.Common("ISGOOGLEACCOUNT", user));
            }
        }

        /// <summary>The sign-in panel gone and the backup tab shown, as after a password sign-in.</summary>
        private static bool BackupPanelShown(Main_UI window)
        {
            return !ClientFixture.Field<Panel>(window, "dynamicPanel").Visible && ClientFixture.Field<TabControl>(window, "tab_MainTabCntrl").SelectedIndex == 1;
        }

        private static void Post(string address, string form)
        {
            using (WebClient web = new WebClient())
            {
                web.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                web.UploadString(address, form);
            }
        }

        /// <summary>
        /// The desktop's browser: xdg-open, which Mono runs for a web address, on the PATH; it
        /// notes the address it is asked to open.
        /// </summary>
        internal sealed class Browser : IDisposable
        {
            private readonly string folder = Path.Combine(Path.GetTempPath(), "browser-" + Guid.NewGuid().ToString("N"));
            private readonly string path = Environment.GetEnvironmentVariable("PATH");

            public Browser()
            {
                Directory.CreateDirectory(folder);
                string opener = Path.Combine(folder, "xdg-open");
                File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" >> \"" + folder + "/opened\"\n");
                Process.Start("chmod", "+x " + opener).WaitForExit();
                Environment.SetEnvironmentVariable("PATH", folder + ":" + path);
            }

            public string Opened(int seconds)
            {
                string file = Path.Combine(folder, "opened");
                for (DateTime end = DateTime.Now.AddSeconds(seconds); !File.Exists(file) || File.ReadAllText(file).Trim().Length == 0; Thread.Sleep(100))
                    if (DateTime.Now > end)
                        throw new TimeoutException("no page opened");
                return File.ReadAllText(file).Trim();
            }

            public void Dispose()
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(folder, true);
            }
        }

        private static void SignIn(LoginControl login, string user)
        {
            ClientFixture.Field<TextBox>(login, "textBox_Username").Text = user;
            login.textBox_Password.Text = ClientFixture.Password;
            login.Login_Click(LoginSource.FROM_LOGIN_BUTTON);
        }

        /// <summary>Closes the message boxes the window's background work opened.</summary>
        private static void CloseMessages()
        {
            foreach (Form form in new List<Form>(ToList(Application.OpenForms)))
                if (form is UserControls.MessageBoxForm)
                    form.Invoke(new MethodInvoker(form.Close));
        }

        private static IEnumerable<Form> ToList(FormCollection forms)
        {
            foreach (Form form in forms)
                yield return form;
        }

        private static void Call(object owner, string method, params object[] args)
        {
            owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
        }
    }
}
