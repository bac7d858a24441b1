using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Backup.Controls;
using Client.Forms;
using Client.Utility;
using GarviNix.TCP;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The main window signed in to a new account and on the Settings tab (the tray's "settings"
    /// start), for the tests of the settings tabs and the forms the window opens.
    /// </summary>
    public sealed class SettingsWindow : IDisposable
    {
        public readonly Main_UI Window;
        public readonly string User;

        public SettingsWindow(ClientFixture client)
        {
            client.SetCommon("UserName", string.Empty);
            client.SetCommon("Loggedin", "0");
            UserDetails.GetUserDetailsObj().bLogedin = false;
            User = client.NewAccount();
            Window = client.OpenWindow("settings");
            ClientFixture.Field<TextBox>(Window.frmLogin, "textBox_Username").Text = User;
            Window.frmLogin.textBox_Password.Text = ClientFixture.Password;
            Window.frmLogin.Login_Click(LoginSource.FROM_LOGIN_BUTTON);
            Assert.True(ClientFixture.Pump(() => UserDetails.GetUserDetailsObj().bLogedin, 90), "signed in");
            TabControl tabs = ClientFixture.Field<TabControl>(Window, "tab_MainTabCntrl");
            Assert.True(ClientFixture.Pump(() => tabs.SelectedTab.Name == "Settingstabpage", 15), "settings tab");
        }

        public SettingsTabControl Settings
        {
            get { return ClientFixture.Field<SettingsTabControl>(Window, "settingsControl"); }
        }

        public T Tab<T>(string name) where T : Control
        {
            return ClientFixture.Field<T>(Settings, name);
        }

        /// <summary>Runs a handler of a control as its event would.</summary>
        public static object Call(object owner, string method, params object[] args)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (info != null)
                    return info.Invoke(owner, args);
            }
            throw new MissingMethodException(owner.GetType().Name, method);
        }

        /// <summary>
        /// Answers the next modal window of type T (found among the open forms while it shows)
        /// that opens within 30 seconds.
        /// </summary>
        public static void Answer<T>(Action<T> answer) where T : Form
        {
            Timer timer = new Timer { Interval = 100 };
            DateTime end = DateTime.Now.AddSeconds(30);
            timer.Tick += (sender, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null && DateTime.Now > end)
                    timer.Dispose();
                if (form == null)
                    return;
                timer.Dispose();
                answer(form);
            };
            timer.Start();
        }

        /// <summary>
        /// The window and the forms it opened are closed; the program has one window, so their
        /// controls also stop listening to the one TCP client (some never let go of it).
        /// </summary>
        public void Dispose()
        {
            Window.Dispose();
            Form diskImage = Application.OpenForms["DiskImageForm"];
            if (diskImage != null)
                diskImage.Dispose();
            TCPClient tcp = TCPClientWrapper.Instance;
            FieldInfo field = typeof(TCPClient).GetField("MessageReceived", BindingFlags.Instance | BindingFlags.NonPublic);
            Delegate handlers = (Delegate)field.GetValue(tcp);
            foreach (Delegate handler in handlers == null ? new Delegate[0] : handlers.GetInvocationList())
            {
                Control control = handler.Target as Control;
                if (control != null && control.IsDisposed)
                    field.SetValue(tcp, Delegate.Remove((Delegate)field.GetValue(tcp), handler));
            }
        }
    }
}
