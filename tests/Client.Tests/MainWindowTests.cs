using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Backup.Controls;
using Client.Forms;
using Client.Utility;
using TreeView.Controls.Tree;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using UserControls.Utility;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The main window's start and its sign-in, as a user runs them: the program's arguments,
    /// e-mail and password, the code's messages for empty fields and a wrong password, and the
    /// block after ten failed tries.
    /// </summary>
    [Collection("Client")]
    public class MainWindowTests
    {
        private readonly ClientFixture client;

        public MainWindowTests(ClientFixture client)
        {
            this.client = client;
            client.SetCommon("UserName", string.Empty);
            client.SetCommon("Loggedin", "0");
            UserDetails.GetUserDetailsObj().bLogedin = false;
        }

        [Fact]
        public void The_window_opens_on_the_sign_in_panel_and_an_install_start_marks_the_install()
        {
            client.SetCommon("Install", string.Empty);
            client.SetCommon("ShowLocalBkpDemo", string.Empty);
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                Assert.True(window.frmLogin.Visible);
                Assert.Same(ClientFixture.Field<Panel>(window, "dynamicPanel"), window.frmLogin.Parent);
                Assert.Equal(string.Empty, client.Common("Install"));
            }

            // The install start warns first (OK).
            SettingsWindow.Answer<UserControls.MessageBoxForm>(box => box.DialogResult = DialogResult.OK);
            using (Main_UI window = client.OpenWindow("1"))
            {
                Assert.True(window.frmLogin.Visible);
                Assert.Equal("1", client.Common("ShowLocalBkpDemo"));
                Assert.Equal(Util.StripSpecialChars(Util.GetCurrentProfilename()), client.Common("Install"));
                Assert.Equal(new Util().FormatDate(), client.Common("INSTALLEDDATE"));
            }

            // "mono Client.exe" while the profile's window runs (a second start, the tray's Start)
            // ends at once: one window a profile.
            client.SetCommon("MAINUI_LOADING", string.Empty);
            ProcessStartInfo start = new ProcessStartInfo("mono", "Client.exe") { UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory };
            Process first = Process.Start(start);
            try
            {
                Assert.True(ClientFixture.Pump(() => client.Common("MAINUI_LOADING") == "0", 90), "the first window loads");
                Process second = Process.Start(start);
                Assert.True(second.WaitForExit(60000), "the profile's second window ends");
                Assert.False(first.HasExited);
            }
            finally
            {
                first.Kill();
                first.WaitForExit();
            }
        }

        private static int PipeConnections()
        {
            string trace = (Util.GetAppDataPath() + "LANRONOR\\PipeTrace.txt").Replace('\\', '/');
            return File.Exists(trace) ? File.ReadAllLines(trace).Count(line => line.Contains("client connected")) : 0;
        }

        /// <summary>
        /// The tray as the build places it beside the client, beside the window's program here;
        /// returns the files placed.
        /// </summary>
        private static List<string> PlaceTray()
        {
            DirectoryInfo bin = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            string programs = Path.Combine(bin.Parent.Parent.Parent.Parent.Parent.FullName, "BriveDor", "bin", bin.Parent.Name, bin.Name);
            List<string> placed = new List<string>();
            foreach (string file in Directory.GetFiles(programs, "BriveDorTray.*").Concat(Directory.GetFiles(programs, "*.dll")))
            {
                string copy = Path.Combine(bin.FullName, Path.GetFileName(file));
                if (!File.Exists(copy))
                {
                    File.Copy(file, copy);
                    placed.Add(copy);
                }
            }
            return placed;
        }

        /// <summary>The tray the window started from its folder, once it is linked to the service.</summary>
        private static Process RunningTray()
        {
            try
            {
                if (!ClientFixture.Field<Dictionary<string, List<ClientObject>>>(GarviNix.TCPIP.Instance, "_clientsDictionary").Values.SelectMany(c => c).Any(c => c.ClientName == "TRAY"))
                    return null;
                return Process.GetProcesses().FirstOrDefault(p => File.ReadAllText("/proc/" + p.Id + "/cmdline") is string line
                    && line.Contains(AppDomain.CurrentDomain.BaseDirectory) && line.Contains("BriveDorTray.exe\0min"));
            }
            catch (Exception)
            {
                return null;
            }
        }

        [Fact]
        public void Signing_in_with_email_and_password_shows_the_account_and_the_settings_tab_asked_for()
        {
            string user = client.NewAccount();
            int pipeConnections = PipeConnections();
            List<string> placed = PlaceTray();
            Process tray = null;
            try
            {
                using (Main_UI window = client.OpenWindow("settings"))
                {
                    Assert.True(ClientFixture.Pump(() => (tray = RunningTray()) != null, 90), "the window starts the tray");
                    SignIn(window.frmLogin, user, ClientFixture.Password);
                    Assert.True(ClientFixture.Pump(() => UserDetails.GetUserDetailsObj().bLogedin, 90));

                    Assert.Equal(user, UserDetails.GetUserDetailsObj().sUsername);
                    Assert.Equal(user, client.Common("UserName"));
                    Assert.Equal("1", client.Common("Loggedin"));
                    Assert.Equal(user, ClientFixture.Field<Label>(window, "lbl_UserName").Tag);
                    TabControl tabs = ClientFixture.Field<TabControl>(window, "tab_MainTabCntrl");
                    Assert.True(ClientFixture.Pump(() => tabs.SelectedTab == ClientFixture.Field<TabPage>(window, "Settingstabpage"), 15), "selected: " + tabs.SelectedTab.Name);
                    string stored = string.Empty;
                    client.Settings.Read_File(client.CommonFolder + user + "\\", user + ".txt", ref stored);
                    Assert.Equal(ClientFixture.Password, Util.DecryptPwd(stored));
                    // The account's new folders' grant requests went to the service through the file
                    // writer pipe (which takes them from the product's programs only, not this host).
                    Assert.True(PipeConnections() > pipeConnections, "the sign-in's grant requests reach the file writer pipe");
                    // The sign-in's close request to the tray leaves it running.
                    ClientFixture.Pump(() => false, 5);
                    Assert.False(tray.HasExited, "the tray runs after the sign-in");

                    // View Exclusions finds the running tray's window: the service hands the tray
                    // the request for its exclusions page instead of a second tray starting.
                    List<TCPMessage> heard = new List<TCPMessage>();
                    MessageReceivedEventHandler hear = (sender, message) => { lock (heard) heard.Add(message); };
                    GarviNix.TCPIP.Instance.MessageReceived += hear;
                    try
                    {
                        ClientFixture.Field<ToolStripMenuItem>(window, "mnuViewExclusions").PerformClick();
                        Assert.True(ClientFixture.Pump(() => { lock (heard) return heard.OfType<TCPCommand>().Any(c => c.Command == Commands.LOAD_WINDOW && c.Contents == "WM_PREF_EXCL"); }, 20), "the tray is asked for its exclusions page");

                        // So do the account menu's Proxy Settings and Send Error Report (the arrow
                        // by the user name, then the link): its proxy page, its error report.
                        Action<Control> click = c => c.GetType().GetMethod("OnMouseUp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                        foreach (Tuple<string, Commands, string> link in new[] { Tuple.Create("lblProxySettings_Lgn", Commands.NEWSUSER, "WM_PREF"), Tuple.Create("lblSendErrReport_Lgn", Commands.SENDERRREP, "WM_ERR_REP") })
                        {
                            click(ClientFixture.Field<PictureBox>(window, "pic_UsernameDownArrow"));
                            click(ClientFixture.Field<Label>(window.frmLogin, link.Item1));
                            Assert.True(ClientFixture.Pump(() => { lock (heard) return heard.OfType<TCPCommand>().Any(c => c.Command == link.Item2 && c.Contents == link.Item3); }, 20), "the tray is asked by " + link.Item1);
                        }
                    }
                    finally
                    {
                        GarviNix.TCPIP.Instance.MessageReceived -= hear;
                    }
                }
            }
            finally
            {
                if (tray != null && !tray.HasExited)
                    tray.Kill();
                placed.ForEach(File.Delete);
            }
        }

        [Fact]
        public void Empty_fields_a_wrong_password_and_too_many_tries_give_the_codes_messages()
        {
            string user = client.NewAccount();
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                LoginControl login = window.frmLogin;
                LinkLabel message = ClientFixture.Field<LinkLabel>(login, "lblMessage_Loginfrm");

                SignIn(login, string.Empty, string.Empty);
                Assert.False(string.IsNullOrEmpty(message.Text));
                Assert.False(UserDetails.GetUserDetailsObj().bLogedin);

                SignIn(login, user, "not-the-password");
                Assert.Equal(MKeys.MSG_UNABLE_CON + MKeys.MSG_EVS_LOGIN_ERR_USER_PWD, message.Text);
                // The window's labels and the restore tree's headers show texts, not the table's keys.
                Func<Control, IEnumerable<Control>> all = null;
                all = control => new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(all));
                IEnumerable<string> texts = all(window).Select(c => c.Text)
                    .Concat(ClientFixture.Field<TreeViewAdv>(window, "_treeView_Remote").Columns.Select(c => c.Header));
                Assert.Empty(texts.Where(text => Regex.IsMatch(text ?? string.Empty, @"\b[A-Z]+_[A-Z0-9_]+\b")));
                Assert.Equal("1", client.Common("LTRY_" + user));
                Assert.False(UserDetails.GetUserDetailsObj().bLogedin);

                // The tenth failure a minute ago: the account is blocked for five minutes,
                // whatever the password.
                client.SetCommon("LTRY_" + user, "10");
                DateTime stamp = DateTime.Now.AddMinutes(-1);
                client.SetCommon("LTRYTIME_" + user, stamp.ToString("MM/dd/yyyy") + "/" + stamp.Hour + "/" + stamp.Minute + "/" + stamp.Second);
                SignIn(login, user, ClientFixture.Password);
                Assert.Contains(LocalizationUtility.GetLocalizedMessage("MSG_TOO_MANY_SIGNIN_ATTEMPTS"), message.Text);
                Assert.False(UserDetails.GetUserDetailsObj().bLogedin);
            }
        }

        private static void SignIn(LoginControl login, string user, string password)
        {
            ClientFixture.Field<TextBox>(login, "textBox_Username").Text = user;
            login.textBox_Password.Text = password;
            login.Login_Click(Client.Forms.LoginSource.FROM_LOGIN_BUTTON);
            ClientFixture.Pump(() => false, 1);
        }
    }
}
