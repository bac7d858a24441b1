using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Timer = System.Windows.Forms.Timer;
using System.Windows.Forms;
using Backup.Controls;
using Client.Forms;
using Client.Utility;
using UserControls;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The borderless window's own buttons: minimise, maximise and back (button and a double
    /// click on the title), the visual help over the backup tab, and closing, which asks first
    /// unless the user said not to ask again.
    /// </summary>
    [Collection("Client")]
    public class WindowChromeTests
    {
        private readonly ClientFixture client;

        public WindowChromeTests(ClientFixture client)
        {
            this.client = client;
            client.SetCommon("UserName", string.Empty);
            client.SetCommon("Loggedin", "0");
            UserDetails.GetUserDetailsObj().bLogedin = false;
        }

        [Fact]
        public void Maximise_restore_and_minimise_follow_the_buttons_and_the_title()
        {
            // Without a window manager (as under Xvfb) the system keeps the window as it is and
            // reports it so; the window goes by that report, so the way back is checked only
            // where a window manager has maximised it.
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                System.Drawing.Rectangle before = window.Bounds;
                Call(window, "pic_Maximize_Click", null, EventArgs.Empty);
                ClientFixture.Pump(() => window.WindowState == FormWindowState.Maximized, 1);
                Assert.True(ClientFixture.Field<bool>(window, "m_WindowMaximized"));
                Assert.Equal(before, ClientFixture.Field<System.Drawing.Rectangle>(window, "m_prvFormPosition"));
                if (window.WindowState == FormWindowState.Maximized)
                {
                    Call(window, "lbl_Maximize_MouseDoubleClick", null, new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0));
                    Assert.False(ClientFixture.Field<bool>(window, "m_WindowMaximized"));
                    Assert.Equal(FormWindowState.Normal, window.WindowState);
                }

                Call(window, "pic_Minimize_Click", null, EventArgs.Empty);
                Assert.False(window.IsDisposed);
            }

            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                // A double click on the title maximises as the button does.
                Call(window, "lbl_Maximize_MouseDoubleClick", null, new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0));
                Assert.True(ClientFixture.Field<bool>(window, "m_WindowMaximized"));
            }
        }

        [Fact]
        public void Visual_help_shows_over_the_backup_tab_and_a_click_on_it_hides_it()
        {
            string user = client.NewAccount();
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                LoginControl login = window.frmLogin;
                ClientFixture.Field<TextBox>(login, "textBox_Username").Text = user;
                login.textBox_Password.Text = ClientFixture.Password;
                login.Login_Click(LoginSource.FROM_LOGIN_BUTTON);
                Assert.True(ClientFixture.Pump(() => UserDetails.GetUserDetailsObj().bLogedin, 90), "sign-in");
                TabControl tabs = ClientFixture.Field<TabControl>(window, "tab_MainTabCntrl");
                tabs.SelectedTab = ClientFixture.Field<TabPage>(window, "Backuptabpage");
                ClientFixture.Pump(() => false, 1);
                PictureBox cue = ClientFixture.Field<PictureBox>(window, "pict_VisualBkp1");
                window.ShowHideVisualImg(false, "backup", false);
                Assert.False(cue.Visible);

                Call(window, "lbl_VisualHelp_Click", null, EventArgs.Empty);
                Assert.True(cue.Visible);
                Assert.True(ClientFixture.Field<PictureBox>(window, "pict_VisualBkp3").Visible);

                // On the backup tab a second click on the help leaves it up; a click on it ends it.
                Call(window, "lbl_VisualHelp_Click", null, EventArgs.Empty);
                Assert.True(cue.Visible);
                Call(window, "timer_Demo_Tick", cue, EventArgs.Empty);
                ClientFixture.Pump(() => false, 1);
                Assert.False(cue.Visible);
                Assert.False(ClientFixture.Field<PictureBox>(window, "pict_VisualBkp3").Visible);
            }
        }

        [Fact]
        public void Closing_asks_first_and_stays_open_on_no_then_closes_without_asking_when_told()
        {
            client.SetCommon("APPCLOSEMSG", string.Empty);
            Main_UI window = client.OpenWindow(string.Empty);
            try
            {
                string asked = null;
                Answer(form => { asked = Field<Label>(form, "lblMessage").Text; return DialogResult.No; });
                Call(window, "pic_Close_Click", null, EventArgs.Empty);
                Assert.Equal(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_LIKE_QUIT_APP"), asked);
                Assert.False(window.IsDisposed);
                Assert.True(window.Visible);
                Assert.Equal("0", client.Common("APPCLOSEMSG"));

                // "Do not show this message again" and Yes: the window closes, and keeps its place.
                Answer(form => { Field<CheckBox>(form, "chkDoNotShow").Checked = true; return DialogResult.Yes; });
                Call(window, "pic_Close_Click", null, EventArgs.Empty);
                ClientFixture.Pump(() => window.IsDisposed, 5);
                Assert.True(window.IsDisposed);
                Assert.Equal("1", client.Common("APPCLOSEMSG"));
                Assert.Equal(window.Left.ToString(), client.Common("MAINUI_X"));
                Assert.Equal(window.Width.ToString(), client.Common("MAINUI_W"));

                // The next close goes without the question.
                window = client.OpenWindow(string.Empty);
                Call(window, "pic_Close_Click", null, EventArgs.Empty);
                ClientFixture.Pump(() => window.IsDisposed, 5);
                Assert.True(window.IsDisposed);

                // The program ends with its window: the threads of the link's server, which the
                // window reaches through TCPIP.Instance, do not hold it.
                List<Thread> started = new List<Thread>();
                AsyncLocal<bool> mark = new AsyncLocal<bool>(e => { if (e.ThreadContextChanged && e.CurrentValue) lock (started) started.Add(Thread.CurrentThread); });
                mark.Value = true;
                new GarviNix.TCP.TCPServer(0);
                mark.Value = false;
                Assert.True(ClientFixture.Pump(() => { lock (started) return started.Count > 0; }, 5), "the server's threads");
                lock (started)
                    Assert.All(started, thread => Assert.True(thread.IsBackground));
            }
            finally
            {
                window.Dispose();
                client.SetCommon("APPCLOSEMSG", string.Empty);
            }
        }

        /// <summary>Answers the next message window that opens, as the user would.</summary>
        private static void Answer(Func<MessageBoxForm, DialogResult> answer)
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    MessageBoxForm box = form as MessageBoxForm;
                    if (box != null && box.Visible)
                    {
                        timer.Stop();
                        box.DialogResult = answer(box);
                        return;
                    }
                }
            };
            timer.Start();
        }

        private static T Field<T>(object owner, string name)
        {
            return ClientFixture.Field<T>(owner, name);
        }

        private static void Call(object owner, string method, params object[] args)
        {
            owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
        }
    }
}
