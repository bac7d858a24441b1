using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BriveDor.ViewModels.Backup;
using BriveDor.ViewModels.Settings;
using BriveDor.ViewModels.ViewModelServices;
using GarviNix.Network;
using GarviNix.Utility;
using IDUserControlLib;
using IDUserControlLib.ViewModels.Folder_Selection;
using IDUserControlLib.ViewModels.FolderSelection;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.Views.Windows.NetworkPathBox;
using Xunit;
using BackupControlType = GarviNix.Utility.Util.BackupControlType;

namespace WpfApp.Tests
{
    /// <summary>
    /// Jobs 9 and 10 over the network (mpr.dll, here stubs/Mpr): the network is a folder of
    /// servers and their shares (WINDOWS_NETWORK); a server with "&lt;server&gt;.users" asks for an
    /// account. Picking a share for the backup set, verifying a settings network path, mapping a
    /// drive.
    /// </summary>
    [Collection("WpfApp")]
    public class NetworkTests : IDisposable
    {
        private readonly AppFixture app;
        private readonly string network = Path.Combine(Path.GetTempPath(), "WpfAppTests_network_" + Guid.NewGuid().ToString("N"));
        private readonly string server = "nas" + Guid.NewGuid().ToString("N").Substring(0, 6);

        public NetworkTests(AppFixture app)
        {
            this.app = app;
            Directory.CreateDirectory(Path.Combine(network, server, "docs"));
            Directory.CreateDirectory(Path.Combine(network, server, "media"));
            File.WriteAllText(Path.Combine(network, server + ".users"), "alice\tPa55word\n");
            Environment.SetEnvironmentVariable("WINDOWS_NETWORK", network);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("WINDOWS_NETWORK", null);
            Directory.Delete(network, true);
        }

        [Fact]
        public void A_share_picked_under_the_network_is_connected_with_its_account_and_joins_the_set()
        {
            object signedIn = app.Shell;
            string set = "Network BackupSet_" + server;
            app.Settings.WriteBackupSetXML(set, app.User, BackupSetType.Regular);
            app.Settings.WriteBackupSetContent(set, app.User, new[] { app.Data + "\\" });
            // The program lists the network's computers when it starts (ViewModelService), before
            // this network was made: listed again the same way.
            DirectoryNodeViewModel.AllNetworkDevices = new NetworkListModel(app.Settings).allNetworkdrivers.Result;
            List<string> shares = new List<string>();
            List<string> refusals = new List<string>();
            EventHandler user = (sender, e) =>
            {
                if (sender is TreeViewWindow picker)
                {
                    DirectoryNodeViewModel networkNode = picker.TreeNodes[0].Children.Single(node => node.IsNetworkRoot);
                    networkNode.IsExpanded = true;
                    DirectoryNodeViewModel nas = networkNode.Children.Single(node => node.Name == server);
                    nas.IsExpanded = true;
                    shares.AddRange(nas.Children.Select(node => node.Name));
                    nas.Children.Single(node => node.Name == "docs").IsChecked = true;
                    StackPanel buttons = (StackPanel)((DockPanel)picker.Content).Children[0];
                    buttons.Children.OfType<Button>().Single(b => b.IsDefault).RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                }
                else if (sender is VerifyNetworkPathWindow verify)
                {
                    VerifyNetworkPathWindowViewModel credentials = verify.VerifyNetworkPathWindowVM;
                    credentials.Username = "alice";
                    credentials.Password = "wrong";
                    credentials.VerifyCommand.Execute(null);
                    refusals.Add(credentials.ErrorMessage);
                    credentials.Password = "Pa55word";
                    credentials.VerifyCommand.Execute(null);
                }
            };
            Window.DialogShown += user;
            try
            {
                BackupGridViewModel grid = app.OnUi(() => new BackupGridViewModel(BackupControlType.ONLINE, set));
                app.OnUi(() => grid.ModifyBackupSetCommand.Execute(new Window { Content = new UserControl() }.Content));
                Assert.Equal(new[] { "docs", "media" }, shares.OrderBy(s => s));
                Assert.Equal(new[] { LocalizationUtility.GetLocalizedMessage("MSG_WIFI_INVALID_CREDENTIALS") }, refusals);
                List<string> content = new List<string>();
                app.Settings.GetBackupSetContent(set, app.User, ref content);
                Assert.Contains(@"\\" + server + @"\docs", content);
                Assert.Contains(app.Data + "\\", content);
            }
            finally
            {
                Window.DialogShown -= user;
                DirectoryHelper.RemoveNetworkPath(@"\\" + server + @"\docs");
            }
        }

        [Fact]
        public void A_settings_network_path_is_verified_with_its_account()
        {
            object shell = app.Shell;
            string path = @"\\" + server + @"\media";
            List<string> shown = new List<string>();
            EventHandler note = (sender, e) => { lock (shown) shown.Add(((TextBlock)((Panel)((Window)sender).Content).Children[0]).Text); };
            // The paths as the network path window keeps them once connected (the password since
            // changed); the list holds both.
            new NetworkWindowViewModel().SaveMapDetails(@"\\" + server + @"\docs", "alice", "old", string.Empty, false);
            new NetworkWindowViewModel().SaveMapDetails(path, "alice", "old", string.Empty, false);
            Window.DialogShown += note;
            try
            {
                app.OnUi(() => ViewModelService.Instance.IsSettingsTabSelected = false);
                SettingsViewModel settings = app.OnUi(() => new SettingsViewModel());
                app.OnUi(() => ViewModelService.Instance.IsSettingsTabSelected = true);
                AppFixture.WaitUntil(() => app.OnUi(() => settings.SharePaths != null && settings.SharePaths.Contains(path)), 30);
                Verify("wrong");
                Assert.NotEqual(LocalizationUtility.GetLocalizationString("MSG_POPUP_SETTINGS_MAPDRIVE_CONNECTED"), shown.Last());
                Verify("Pa55word");
                Assert.Equal(LocalizationUtility.GetLocalizationString("MSG_POPUP_SETTINGS_MAPDRIVE_CONNECTED"), shown.Last());
                MapDriveJsonEntry kept = Util.ReadMapDriveEntries(null, app.CommonFolder).Single(e => e.Unc == path);
                Assert.Equal("Pa55word", Util.DecryptPwd(kept.Password));

                // The user's entries (the view hands the password box's text to the field).
                void Verify(string password)
                {
                    int before = shown.Count;
                    app.OnUi(() =>
                    {
                        settings.SelectedUNCPath = path;
                        settings.NetworkUserName = "alice";
                        settings.NetworkPassword = settings.networkpassword = password;
                        settings.NetworkVerifyConnectionCommand.Execute(null);
                    });
                    Assert.Equal(before + 1, shown.Count);
                }
            }
            finally
            {
                Window.DialogShown -= note;
                DirectoryHelper.RemoveNetworkPath(path);
                DirectoryHelper.RemoveNetworkPath(@"\\" + server + @"\docs");
                app.OnUi(() => ViewModelService.Instance.IsSettingsTabSelected = false);
            }
        }

        [Fact]
        public void A_drive_mapped_with_its_account_reaches_the_share_and_is_mapped_again_at_sign_in()
        {
            object shell = app.Shell;
            string share = @"\\" + server + @"\media";
            string saved = (app.CommonFolder + "IDMappedDrives.txt").Replace('\\', '/');
            File.Delete(saved);
            try
            {
                // The window a backup or restore screen opens for a drive that does not answer.
                MapDriveAuthWindowViewModel credentials = null;
                EventHandler user = (sender, e) =>
                {
                    credentials = (MapDriveAuthWindowViewModel)((Window)sender).DataContext;
                    credentials.Username = "alice";
                    credentials.Password = "wrong";
                    credentials.ConnectCommand.Execute(null);
                    Assert.Null(Environment.GetEnvironmentVariable("WINDOWS_DRIVE_M"));
                    credentials.Password = "Pa55word";
                    credentials.ConnectCommand.Execute(null);
                };
                Window.DialogShown += user;
                try
                {
                    app.OnUi(() => new MapDriveAuthWindow("M:", share, true).ShowDialog());
                }
                finally
                {
                    Window.DialogShown -= user;
                }
                Assert.True(credentials.Result);
                Assert.Equal(Path.Combine(network, server, "media"), Environment.GetEnvironmentVariable("WINDOWS_DRIVE_M"));
                MapDriveUNCInfo kept = app.Settings.ReadMapInformation("M", string.Empty);
                Assert.Equal(share, kept.UNCPath);
                Assert.Equal("Pa55word", kept.Password);

                // Signed out of Windows: the mapping is gone; the sign-in maps the kept drive again.
                ConnectionManager.DisconnectMapDrive("M:", null, true);
                Assert.Null(Environment.GetEnvironmentVariable("WINDOWS_DRIVE_M"));
                CheckMapDrive.LoadMapDriveDetails(app.Settings);
                Assert.Equal(Path.Combine(network, server, "media"), Environment.GetEnvironmentVariable("WINDOWS_DRIVE_M"));
            }
            finally
            {
                ConnectionManager.DisconnectMapDrive("M:", null, true);
                File.Delete(saved);
            }
        }
    }
}
