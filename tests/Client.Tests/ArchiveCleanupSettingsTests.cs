using System;
using System.Windows.Forms;
using Backup.Controls.SettingsTabControls;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The archive clean-up tab: periodic clean-up with its days and percentage is kept in the
    /// user's server settings, where the service's clean-up pass reads it, and shown again by a
    /// later settings window.
    /// </summary>
    [Collection("Client")]
    public class ArchiveCleanupSettingsTests
    {
        private readonly ClientFixture client;

        public ArchiveCleanupSettingsTests(ClientFixture client)
        {
            this.client = client;
        }

        [Fact]
        public void Periodic_cleanup_is_saved_for_the_service_and_shown_again()
        {
            using (SettingsWindow settings = new SettingsWindow(client))
            {
                SettingsWindow.Call(settings.Settings, "pictArchive_Click", null, EventArgs.Empty);
                ArchiveCleanupControl tab = settings.Tab<ArchiveCleanupControl>("archiveCleanupSetting");
                Assert.True(tab.Visible);
                ClientFixture.Field<CheckBox>(tab, "chkPeriodicCleanup").Checked = true;
                ClientFixture.Field<ComboBox>(tab, "cmbDays").SelectedItem = "7";
                ClientFixture.Field<ComboBox>(tab, "cmbPerc").SelectedItem = "12%";
                Assert.True(settings.Settings.bSettingsChanged);

                SettingsWindow.Call(settings.Settings, "BtnSaveSettings_Click", null, EventArgs.Empty);

                Assert.Equal("1", client.Common("AUTOSYNC", settings.User));
                Assert.Equal("7", client.Common("AutoSyncDays", settings.User));
                Assert.Equal("12", client.Common("AutoSyncPercent", settings.User));
                Assert.False(tab.bSettingsChanged);

                ArchiveCleanupControl shown = new ArchiveCleanupControl();
                shown.LoadArchiveCleanupDetails();
                Assert.True(ClientFixture.Field<CheckBox>(shown, "chkPeriodicCleanup").Checked);
                Assert.Equal("7", ClientFixture.Field<ComboBox>(shown, "cmbDays").SelectedItem);
                Assert.Equal("12%", ClientFixture.Field<ComboBox>(shown, "cmbPerc").SelectedItem);
            }
        }
    }
}
