using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BriveDor.ViewModels.Settings;
using BriveDor.ViewModels.ViewModelServices;
using GarviNix.Utility;
using IDUserControlLib.ViewModels.Utility;
using Microsoft.Win32;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>
    /// Job 9, mapped drives: the screen lists the drives Windows keeps mapped (HKCU\Network), the
    /// service verifies a drive's share with its credentials (off Windows the share \\srv\x is the
    /// folder /srv/x, as for the WinForms tab), which are then kept; a mapping gone leaves the list.
    /// </summary>
    [Collection("WpfApp")]
    public class MapDriveTests
    {
        private readonly AppFixture app;

        public MapDriveTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void A_mapped_drive_is_verified_by_the_service_and_its_credentials_kept()
        {
            object shell = app.Shell;
            string share = "share" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The drives the screen keeps (a drive kept there keeps its share).
            string saved = (app.CommonFolder + "IDMappedDrives.txt").Replace('\\', '/');
            File.Delete(saved);
            List<string> shown = new List<string>();
            EventHandler note = (sender, e) => { lock (shown) shown.Add(((TextBlock)((Panel)((Window)sender).Content).Children[0]).Text); };
            Window.DialogShown += note;
            using (RegistryKey mapping = Registry.CurrentUser.CreateSubKey(@"Network\Q"))
                mapping.SetValue("RemotePath", @"\\srv\" + share);
            try
            {
                SettingsViewModel settings = Open();
                AppFixture.WaitUntil(() => app.OnUi(() => settings.Drives != null && settings.Drives.Any(Q)), 30);
                Verify(settings, 1);
                Assert.NotEqual(LocalizationUtility.GetLocalizationString("MSG_POPUP_SETTINGS_MAPDRIVE_CONNECTED"), shown.Last());
                Assert.Equal(string.Empty, app.OnUi(() => settings.Password));

                Directory.CreateDirectory(Path.Combine("/srv", share));
                Verify(settings, 2);
                Assert.Equal(LocalizationUtility.GetLocalizationString("MSG_POPUP_SETTINGS_MAPDRIVE_CONNECTED"), shown.Last());
                MapDriveJsonEntry kept = Util.ReadMapDriveEntries(null, app.CommonFolder).Single(e => Q(e.Drive));
                Assert.Equal("alice", kept.UserName);
                Assert.Equal("Pa55word", Util.DecryptPwd(kept.Password));

                Registry.CurrentUser.DeleteSubKeyTree(@"Network\Q");
                SettingsViewModel again = Open();
                // With no drive left, the screen's load ends by clearing the user name.
                AppFixture.WaitUntil(() => app.OnUi(() => again.UserName == string.Empty), 30);
                Assert.DoesNotContain(app.OnUi(() => again.Drives.ToList()), Q);
            }
            finally
            {
                Window.DialogShown -= note;
                File.Delete(saved);
                Registry.CurrentUser.DeleteSubKeyTree(@"Network\Q", false);
                if (Directory.Exists(Path.Combine("/srv", share)))
                    Directory.Delete(Path.Combine("/srv", share), true);
                app.OnUi(() => ViewModelService.Instance.IsSettingsTabSelected = false);
            }

            // Mono's registry gives the key's name in small letters ("q:").
            bool Q(string drive) => string.Equals(drive, "Q:", StringComparison.OrdinalIgnoreCase);

            SettingsViewModel Open()
            {
                app.OnUi(() => ViewModelService.Instance.IsSettingsTabSelected = false);
                SettingsViewModel screen = app.OnUi(() => new SettingsViewModel());
                app.OnUi(() => ViewModelService.Instance.IsSettingsTabSelected = true);
                return screen;
            }

            // The user's entries (the view hands the password box's text to the field), then Verify.
            void Verify(SettingsViewModel settings, int answers)
            {
                app.OnUi(() =>
                {
                    settings.SelectedDrive = settings.Drives.First(Q);
                    settings.UserName = "alice";
                    settings.password = "Pa55word";
                    settings.VerifyConnectionCommand.Execute(null);
                });
                AppFixture.WaitUntil(() => { lock (shown) return shown.Count >= answers; }, 60);
                Assert.Equal(answers, shown.Count);
            }
        }
    }
}
