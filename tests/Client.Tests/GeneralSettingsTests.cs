using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Backup.Controls.SettingsTabControls;
using Client.Forms;
using GarviNix.Utility;
using TreeView.Controls.Tree;
using UserControls;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The general settings and the settings menu of the window: notifications kept for the
    /// service's alerts, the local database asked of the service, the exclusion list
    /// opened in the tray, and a new language (asked first; Yes saves it and restarts the
    /// program through cmd).
    /// </summary>
    [Collection("Client")]
    public class GeneralSettingsTests
    {
        private readonly ClientFixture client;

        public GeneralSettingsTests(ClientFixture client)
        {
            this.client = client;
        }

        [Fact]
        public void Notifications_database_exclusions_and_language()
        {
            string tray = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ClientFixture.R("StrTrayExeName"));
            string programs = Path.Combine(Path.GetTempPath(), "gen" + Guid.NewGuid().ToString("N").Substring(0, 8));
            string started = Path.Combine(programs, "started.txt");
            Directory.CreateDirectory(programs);
            // The tray and cmd record how they were started; cmd stands in the working directory
            // (the program's folder), where the client's build places the cmd stand-in.
            string cmd = Path.Combine(Environment.CurrentDirectory, "cmd.exe");
            File.WriteAllText(tray, "#!/bin/sh\necho tray \"$@\" >> " + started + "\n");
            File.WriteAllText(cmd, "#!/bin/sh\necho cmd \"$@\" >> " + started + "\n");
            Process("chmod", "+x " + tray + " " + cmd);
            string user = null;
            try
            {
                using (SettingsWindow settings = new SettingsWindow(client))
                {
                    user = settings.User;
                    GeneralSettingsControl general = settings.Tab<GeneralSettingsControl>("generalSettings");
                    NumericUpDown days = ClientFixture.Field<NumericUpDown>(general, "UpDnNotify");
                    days.Value = 7;
                    SettingsWindow.Call(settings.Settings, "BtnSaveSettings_Click", null, EventArgs.Empty);
                    Assert.Equal("7", Server(settings.User, "NoofDays"));
                    // Saved while a backup runs (the computer name not editable), the name
                    // shown is kept as the account's backup location.
                    settings.Settings.IsMPCEditable = false;
                    SettingsWindow.Call(settings.Settings, "BtnSaveSettings_Click", null, EventArgs.Empty);
                    settings.Settings.IsMPCEditable = true;
                    string location = (client.CommonFolder + settings.User + "\\" + ClientFixture.R("BackupLocation")).Replace('\\', '/');
                    Assert.Equal(ClientFixture.Field<TextBox>(settings.Settings, "txtMPCName").Text, File.Exists(location) ? File.ReadAllText(location) : "(none)");
                    // Single profile, saved, is read back ticked.
                    CheckBox single = ClientFixture.Field<CheckBox>(general, "chkMultiProfile");
                    single.Checked = true;
                    SettingsWindow.Call(settings.Settings, "BtnSaveSettings_Click", null, EventArgs.Empty);
                    general.LoadPreferences();
                    Assert.True(single.Checked, client.Common("SingleProfile"));
                    single.Checked = false;
                    SettingsWindow.Call(settings.Settings, "BtnSaveSettings_Click", null, EventArgs.Empty);

                    // A CDP change told by the tray keeps the frequency list shut while the account locks CDP.
                    string cdp = client.Common("CDPCHECKED");
                    ComboBox frequency = ClientFixture.Field<ComboBox>(general, "cmbCDPFreq");
                    client.SetCommon("CDPCHECKED", "1");
                    general.SaveCDPSettings();
                    Assert.True(frequency.Enabled);
                    general.prefLockSettings_Instance.IsCDPLocked = true;
                    general.SaveCDPSettings();
                    Assert.False(frequency.Enabled);
                    general.prefLockSettings_Instance.IsCDPLocked = false;
                    client.SetCommon("CDPCHECKED", cdp);
                    general.SaveCDPSettings();

                    // The service starts building the database again (from the server's listing).
                    // Recreate DB is an item of the restore tree's menu.
                    ToolStripMenuItem recreate = ClientFixture.Field<ToolStripMenuItem>(settings.Window, "mnu_RecreateDB");
                    Assert.Contains(recreate, ClientFixture.Field<ContextMenuStrip>(settings.Window, "Menu_Restore").Items.Cast<ToolStripItem>());
                    recreate.PerformClick();
                    Assert.True(ClientFixture.Pump(() => ArchiveCleanupDBRecreation.Instance.GetStatus(settings.User).IsInProgress, 10), "recreation started");
                    // It ends with the listing of the account (nothing backed up), and a later one runs.
                    List<string> said = FileJobsTests.Answer(DialogResult.OK);
                    Assert.True(ClientFixture.Pump(() => said.Any(text => text.Contains("Recreation Completed")), 90), "recreation ended");
                    Assert.False(ArchiveCleanupDBRecreation.Instance.GetStatus(settings.User).IsInProgress);
                    // The restore tree lists none of the user's files then (the server's listing is none of them).
                    TreeViewAdv tree = ClientFixture.Field<TreeViewAdv>(settings.Window, "_treeView_Remote");
                    SettingsWindow.Call(settings.Window, "InitializeRemoteTree");
                    Assert.True(ClientFixture.Pump(() => tree.Root.Children.Count > 0, 20), "tree");
                    tree.Root.Children[0].Expand();
                    Assert.False(ClientFixture.Pump(() => tree.Root.Children[0].Children.Count > 0, 10), "listed: " + string.Join(" ", tree.Root.Children[0].Children.Select(n => n.Tag)));
                    recreate.PerformClick();
                    Assert.True(ClientFixture.Pump(() => ArchiveCleanupDBRecreation.Instance.GetStatus(settings.User).IsInProgress, 10), "recreation started again");
                    FileJobsTests.StopAnswering();

                    // View Exclusions: the online backup set grid's menu.
                    Control grid = ClientFixture.Field<Control>(settings.Window, "OnlineBackupControl").Controls.Find("cstmdtgdBkpSetContent", true)[0];
                    Assert.Same(ClientFixture.Field<ContextMenuStrip>(settings.Window, "Menu_BkpSet"), grid.ContextMenuStrip);
                    ClientFixture.Field<ToolStripMenuItem>(settings.Window, "mnuViewExclusions").PerformClick();
                    Assert.True(ClientFixture.Pump(() => File.Exists(started) && File.ReadAllText(started).Contains("tray excltab"), 10), "tray started");

                    ComboBox languages = ClientFixture.Field<ComboBox>(general, "cmbChooseLanguages");
                    Assert.Equal("en-US", languages.SelectedValue);
                    SettingsWindow.Answer<MessageBoxForm>(box => box.DialogResult = DialogResult.No);
                    languages.SelectedValue = "fr-FR";
                    Assert.Equal("en-US", languages.SelectedValue);
                    Assert.Equal(string.Empty, client.Common("CurrentLanguage"));

                    SettingsWindow.Answer<MessageBoxForm>(box => box.DialogResult = DialogResult.Yes);
                    languages.SelectedValue = "de-DE";
                    Assert.Equal("de-DE", client.Common("CurrentLanguage"));
                    Assert.True(ClientFixture.Pump(() => File.ReadAllText(started).Contains("cmd /C ping 127.0.0.1 -n 2 && " + Application.ExecutablePath), 10), File.ReadAllText(started));
                    Assert.False(settings.Window.Visible);
                }
                // The restarted program reads the saved language back at its start, and its window
                // takes it.
                GarviNix.Localization.LocalizationResourceManager.Instance.UserChosenLanguage = "en-US";
                typeof(Main_UI).Assembly.GetType("Client.Program").GetMethod("LoadLanguage", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
                using (Main_UI window = client.OpenWindow(string.Empty))
                    Assert.Equal("de-DE", GarviNix.Localization.LocalizationResourceManager.Instance.CurrentCulture.Name);
            }
            finally
            {
                File.Delete(cmd);
                File.Delete(tray);
                GarviNix.Localization.LocalizationResourceManager.Instance.UserChosenLanguage = "en-US";
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
                client.SetCommon("CurrentLanguage", string.Empty);
                // The second recreation waits for the server's listing while the account is the
                // profile's user: with nobody signed in it ends at its next look (every 30 seconds),
                // here and not in a later test's window (its end's message box took that test's answers).
                FileJobsTests.StopAnswering();
                client.SetCommon("UserName", string.Empty);
                ClientFixture.Pump(() => user == null || !ArchiveCleanupDBRecreation.Instance.GetStatus(user).IsInProgress, 45);
            }
        }

        private string Server(string user, string key)
        {
            string value = string.Empty;
            client.Settings.ReadUserProfile(client.CommonFolder + user + "\\", ClientFixture.R("IBWINSERVERINI"), ClientFixture.R("ELMERAIDRIVE"), key, ref value);
            return value;
        }

        private static void Process(string program, string arguments)
        {
            using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(program, arguments))
                process.WaitForExit();
        }
    }
}
