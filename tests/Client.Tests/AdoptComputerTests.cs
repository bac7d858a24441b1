using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Backup.Controls;
using Client.Forms;
using Client.Utility;
using GarviNix.Utility;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The first sign-in of a computer to a dedup account that has computers already: AdoptPCHome
    /// (Main_UI.LinkComputer) lets it replace one of them (AdoptPC) or keep it as a new location.
    /// </summary>
    [Collection("Client")]
    public class AdoptComputerTests
    {
        private readonly ClientFixture client;

        public AdoptComputerTests(ClientFixture client)
        {
            this.client = client;
            client.SetCommon("UserName", string.Empty);
            client.SetCommon("Loggedin", "0");
            UserDetails.GetUserDetailsObj().bLogedin = false;
        }

        [Fact]
        public void Replacing_a_computer_hands_its_location_to_this_one()
        {
            string other;
            string user = AccountWithComputer(out other);
            string device = SignInAnswering(user, "btnLinkComputer_Click", "btnOk_Click");
            Assert.Equal(other, device);
            Util util = new Util(client.AppPath, client.ExePath);
            Assert.Equal(util.GetCompName(user), File.ReadAllText(Path.Combine(Storage(user), ".evs_devices", other)));
            Assert.Single(Directory.GetDirectories(Path.Combine(Storage(user), "home")));
        }

        [Fact]
        public void Keeping_this_computer_makes_a_new_location_beside_the_others()
        {
            string other;
            string user = AccountWithComputer(out other);
            string device = SignInAnswering(user, "btnCreateNewLocation_Click");
            Assert.NotEqual(other, device);
            Assert.True(Directory.Exists(Path.Combine(Storage(user, "home", device))), "the new location at the cloud");
            Assert.Equal("OLD-PC", File.ReadAllText(Path.Combine(Storage(user), ".evs_devices", other)));
        }

        private string Storage(string user, params string[] parts)
        {
            return Path.Combine(new[] { Path.GetTempPath(), "EngineStandIn", user.ToLowerInvariant() }.Concat(parts).ToArray());
        }

        /// <summary>A dedup account with one computer, "OLD-PC", at the cloud.</summary>
        private string AccountWithComputer(out string other)
        {
            string user = client.NewAccount();
            lock (client.Cloud.State)
                client.Cloud.Get<Dictionary<string, string>>("account.states")[user] = "dedup";
            other = "1000" + new Random().Next(1000, 9999);
            Directory.CreateDirectory(Storage(user, "home", other));
            Directory.CreateDirectory(Storage(user, ".evs_devices"));
            File.WriteAllText(Storage(user, ".evs_devices", other), "OLD-PC");
            return user;
        }

        /// <summary>
        /// Signs the account in; each adoption form that shows gets the next click in turn, a
        /// result form its OK (the flow ends at AdoptPCResult). The location this computer got, as its settings keep it.
        /// </summary>
        private string SignInAnswering(string user, params string[] clicks)
        {
            bool answered = false;
            DateTime giveUp = DateTime.Now.AddSeconds(60);
            Queue<string> steps = new Queue<string>(clicks);
            System.Windows.Forms.Timer driver = new System.Windows.Forms.Timer { Interval = 300 };
            driver.Tick += (sender, e) =>
            {
                Form shown = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Name.StartsWith("AdoptPC"));
                if (shown == null)
                    return;
                if (shown.Name == "AdoptPCResult" || shown.Name == "AdoptPCRename")
                {
                    answered |= shown.Name == "AdoptPCResult";
                    shown.DialogResult = DialogResult.Yes;
                }
                else if (DateTime.Now > giveUp)
                {
                    // The flow is stuck: its forms are closed, so that the test fails instead of
                    // waiting in the dialog for ever.
                    FieldInfo closable = shown.GetType().GetField("isValidClosing", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (closable != null)
                        closable.SetValue(shown, true);
                    shown.Close();
                }
                else if (steps.Count > 0)
                {
                    // The click runs after this tick: one that opens a dialog would hold the tick (Mono runs no tick within a tick).
                    MethodInfo click = shown.GetType().GetMethod(steps.Dequeue(), BindingFlags.Instance | BindingFlags.NonPublic);
                    shown.BeginInvoke(new MethodInvoker(() => click.Invoke(shown, new object[] { shown, EventArgs.Empty })));
                }
            };
            driver.Start();
            // The forms' background work reports back through the thread's context, which
            // Application.Run makes the window's in the program (xunit puts its own here).
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                using (Main_UI window = client.OpenWindow(string.Empty))
                {
                    LoginControl login = window.frmLogin;
                    ClientFixture.Field<TextBox>(login, "textBox_Username").Text = user;
                    login.textBox_Password.Text = ClientFixture.Password;
                    login.Login_Click(LoginSource.FROM_LOGIN_BUTTON);
                    Assert.True(ClientFixture.Pump(() => UserDetails.GetUserDetailsObj().bLogedin, 90), "sign-in");
                    Util util = new Util(client.AppPath, client.ExePath);
                    Assert.True(ClientFixture.Pump(() => util.GetDeviceInfo(user).DeviceID.Length > 0 && steps.Count == 0
                        && !Application.OpenForms.Cast<Form>().Any(f => f.Visible && f.Name.StartsWith("AdoptPC")), 60), "adopted");
                    Assert.True(answered, "the result shown");
                    ComboBox computers = ClientFixture.Field<ComboBox>(window, "cmbbox_DeviceList");
                    Assert.True(ClientFixture.Pump(() => computers.Items.Count > 0, 30), "the computers listed");
                    return util.GetDeviceId(user, true);
                }
            }
            finally
            {
                driver.Dispose();
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }
    }
}
