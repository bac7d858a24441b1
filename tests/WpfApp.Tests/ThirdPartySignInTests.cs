using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BriveDor.ViewModels;
using BriveDor.ViewModels.LoginProcess.AdoptPC;
using GarviNix.Utility;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>
    /// Job 2: third-party (Google) sign-in through the account server's page; job 3: adopting
    /// another computer's backup location at that sign-in.
    /// </summary>
    [Collection("WpfApp")]
    public class ThirdPartySignInTests
    {
        private readonly AppFixture app;

        public ThirdPartySignInTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void Google_signs_in_the_account_the_user_chose_on_the_page()
        {
            string user = app.NewAccount();
            ShellViewModel shell = SignInWithGoogle(user, () => { });
            Assert.Equal(user, app.Common("UserName"));
            string google = string.Empty;
            app.Settings.ReadUserProfile(app.CommonFolder + user + "\\", AppFixture.R("IBWINSERVERINI"), AppFixture.R("ELMERAIDRIVE"), "ISGOOGLEACCOUNT", ref google);
            Assert.Equal("1", google);
        }

        [Fact]
        public void Signing_in_on_a_new_computer_adopts_the_backup_location_of_the_one_it_replaces()
        {
            string user = app.NewAccount();
            lock (app.Cloud.State)
                app.Cloud.Get<Dictionary<string, string>>("account.states")[user] = "dedup";
            string storage = Path.Combine(app.EngineRoot, user);
            Directory.CreateDirectory(Path.Combine(storage, "home", "OLDPC1"));
            Directory.CreateDirectory(Path.Combine(storage, ".evs_devices"));
            File.WriteAllText(Path.Combine(storage, ".evs_devices", "OLDPC1"), "OLD-DESKTOP");
            string nameFile = Path.Combine(storage, ".evs_devices", "OLDPC1");
            List<string> offered = null;
            ShellViewModel.LaunchWindowHandler adoptWindow = window =>
            {
                AdoptPCWindowViewModel adopt = (AdoptPCWindowViewModel)window;
                adopt.Close = () => { };
                app.OnUi(() => ((AdoptPCHomeViewModel)adopt.CurrentVM).ContinueCommand.Execute(null));
                AdoptPCViewModel computers = (AdoptPCViewModel)adopt.CurrentVM;
                offered = computers.ModelObj.DeviceIDs.Select(d => d.NickName).ToList();
                app.OnUi(() => computers.ReplaceDevice(computers.ModelObj.DeviceIDs[0]));
                AppFixture.WaitUntil(() => File.ReadAllText(nameFile) != "OLD-DESKTOP", 60);
            };
            ShellViewModel shell = app.OnUi(() => ShellViewModel.Instance(new string[0]));
            shell.LaunchAdoptPC += adoptWindow;
            try
            {
                SignInWithGoogle(user, () => AppFixture.WaitUntil(() => offered != null && File.ReadAllText(nameFile) != "OLD-DESKTOP", 90));
                Assert.Equal(new[] { "OLD-DESKTOP" }, offered);
                Assert.Equal(new Util(app.AppPath, AppDomain.CurrentDomain.BaseDirectory).GetCompName(user), File.ReadAllText(nameFile));
            }
            finally
            {
                shell.LaunchAdoptPC -= adoptWindow;
            }
        }

        /// <summary>
        /// Signs the account in with Google from the login screen (signed out first), then runs
        /// <paramref name="signedIn"/> before signing out again.
        /// </summary>
        private ShellViewModel SignInWithGoogle(string user, Action signedIn)
        {
            ShellViewModel shell = app.Shell;
            app.OnUi(() => shell.LogoutCommand.Execute(null));
            app.SignedOut();
            Dictionary<string, string> google = app.Cloud.Get<Dictionary<string, string>>("google.accounts");
            lock (google)
                google[user] = "at-google";
            // The desktop's browser (xdg-open, which the program starts with the page) notes the
            // page; the test signs in on it, then wakes the program as its web launch does.
            string browser = Path.Combine(Path.GetTempPath(), "browser-" + Guid.NewGuid().ToString("N"));
            string path = Environment.GetEnvironmentVariable("PATH");
            Directory.CreateDirectory(browser);
            File.WriteAllText(Path.Combine(browser, "xdg-open"), "#!/bin/sh\necho \"$1\" >> \"" + browser + "/opened\"\n");
            Process.Start("chmod", "+x " + Path.Combine(browser, "xdg-open")).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", browser + ":" + path);
            // Signed out, the login screen asks before it switches the user: Yes.
            EventHandler yes = (sender, e) => (((Window)sender).Content as Panel)?.Children.OfType<Panel>().LastOrDefault()?
                .Children.OfType<Button>().FirstOrDefault()?.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            Window.DialogShown += yes;
            try
            {
                Task page = Task.Run(() =>
                {
                    string opened = Path.Combine(browser, "opened");
                    AppFixture.WaitUntil(() => File.Exists(opened) && File.ReadAllText(opened).Trim().Length > 0, 60);
                    using (WebClient web = new WebClient())
                    {
                        web.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                        web.UploadString(File.ReadAllText(opened).Trim() + "/signin", "email=" + Uri.EscapeDataString(user) + "&password=at-google");
                    }
                    new EventWaitHandle(false, EventResetMode.ManualReset, "Global\\104ed8f7-62d4-451b-bc19-fdf5b5c4fd75" + Util.StripSpecialChars(Environment.UserName) + "WebLaunch").Set();
                });
                app.OnUi(() => shell.ThirdPartySignIn.Execute("0"));
                page.Wait();
                AppFixture.WaitUntil(() => shell.IsLoginSuccessful || !string.IsNullOrEmpty(shell.ErrorMessage), 60);
                Assert.True(shell.IsLoginSuccessful, shell.ErrorMessage);
                signedIn();
                return shell;
            }
            finally
            {
                Window.DialogShown -= yes;
                Environment.SetEnvironmentVariable("PATH", path);
                app.OnUi(() => shell.LogoutCommand.Execute(null));
                try { Directory.Delete(browser, true); } catch (IOException) { }
            }
        }
    }
}
