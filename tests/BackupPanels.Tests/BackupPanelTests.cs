using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Backup.Controls;
using Backup.Controls.SettingsTabControls;
using Client.Utility;
using GarviNix.AppResource;
using GarviNix.Utility;
using UserControls;
using Xunit;

namespace BackupPanels.Tests
{
    /// <summary>
    /// The WinForms client's backup panels as the main window uses them, for a user of their
    /// own whose files live in a temporary program data folder.
    /// </summary>
    public class BackupPanelTests : IDisposable
    {
        private readonly string appPath;
        private readonly string userName = "bptest" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string savedAppPath;
        private readonly string savedUserName;

        public BackupPanelTests()
        {
            appPath = Path.Combine(Path.GetTempPath(), "BackupPanelsTests_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(appPath);
            UserDetails details = UserDetails.GetUserDetailsObj();
            savedAppPath = details.sAppPath;
            savedUserName = details.sUsername;
            details.sAppPath = appPath;
            details.sUsername = userName;
        }

        public void Dispose()
        {
            UserDetails details = UserDetails.GetUserDetailsObj();
            details.sAppPath = savedAppPath;
            details.sUsername = savedUserName;
            try { Directory.Delete(appPath, true); } catch (IOException) { }
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void Backup_panel_lists_the_items_of_the_users_backup_set()
        {
            Util util = new Util(appPath, AppDomain.CurrentDomain.BaseDirectory);
            BackupCntrl panel = new BackupCntrl { BackupControlType = Util.BackupControlType.MappedDriveBackup };
            string setName = "MappedDriveBackupSet_Online_" + Util.GetCurrentProfilename();

            panel.LoadBackupSet(userName);
            Assert.Empty(Find<CustomDataGrid>(panel, "cstmdtgdBkpSetContent").Items);

            util.WriteBackupSetContent(setName, userName, new[] { @"C:\Users\bp\Documents", @"C:\Users\bp\Pictures\a.jpg" });
            panel.LoadBackupSet(userName);
            Assert.Equal(new[] { @"C:\Users\bp\Documents", @"C:\Users\bp\Pictures\a.jpg" }, Find<CustomDataGrid>(panel, "cstmdtgdBkpSetContent").Items.ToArray());
        }

        [Fact]
        public void Archive_cleanup_tab_stores_what_the_periodic_cleanup_reads()
        {
            ArchiveCleanupControl tab = new ArchiveCleanupControl();
            tab.LoadArchiveCleanupDetails();
            CheckBox periodic = Find<CheckBox>(tab, "chkPeriodicCleanup");
            ComboBox days = Find<ComboBox>(tab, "cmbDays");
            ComboBox percent = Find<ComboBox>(tab, "cmbPerc");
            Assert.False(periodic.Checked);
            Assert.Equal("30", days.Text);
            Assert.Equal("5%", percent.Text);
            Assert.False(tab.bSettingsChanged);

            periodic.Checked = true;
            days.SelectedItem = "10";
            percent.SelectedItem = "15%";
            Assert.True(tab.bSettingsChanged);
            tab.SaveSettings();
            Assert.False(tab.bSettingsChanged);

            // The cleanup reads the user's server profile: whole days and a plain number.
            Util util = new Util(appPath, AppDomain.CurrentDomain.BaseDirectory);
            string folder = appPath + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\" + userName + "\\";
            Func<string, string> read = key =>
            {
                string value = string.Empty;
                util.ReadUserProfile(folder, ResourceDictionary.Resources.GetResource("IBWINSERVERINI"), ResourceDictionary.Resources.GetResource("ELMERAIDRIVE"), key, ref value);
                return value;
            };
            Assert.Equal("1", read("AUTOSYNC"));
            Assert.Equal("10", read("AutoSyncDays"));
            Assert.Equal("15", read("AutoSyncPercent"));

            ArchiveCleanupControl reopened = new ArchiveCleanupControl();
            reopened.LoadArchiveCleanupDetails();
            Assert.True(Find<CheckBox>(reopened, "chkPeriodicCleanup").Checked);
            Assert.Equal("10", Find<ComboBox>(reopened, "cmbDays").Text);
            Assert.Equal("15%", Find<ComboBox>(reopened, "cmbPerc").Text);
        }
    }
}
