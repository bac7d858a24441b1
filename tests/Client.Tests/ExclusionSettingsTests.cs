using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Backup.Controls.SettingsTabControls;
using GarviNix.MFTEnumeration;
using UserControls;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The exclusion tab: a folder picked with the file browser (full path) and a name typed in
    /// (partial) are saved and leave the service's enumeration; removed again, they are backed
    /// up again.
    /// </summary>
    [Collection("Client")]
    public class ExclusionSettingsTests
    {
        private readonly ClientFixture client;

        public ExclusionSettingsTests(ClientFixture client)
        {
            this.client = client;
        }

        [Fact]
        public void Full_and_partial_exclusions_are_added_and_removed()
        {
            string folder = Path.Combine(Path.GetTempPath(), "excl" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(folder);
            using (SettingsWindow settings = new SettingsWindow(client))
            {
                SettingsWindow.Call(settings.Settings, "pictExclude_Click", null, EventArgs.Empty);
                ExclusionSettingControl tab = settings.Tab<ExclusionSettingControl>("exclusionSetting");
                ListView full = ClientFixture.Field<ListView>(tab, "lvwExclFullPath");
                ListView partial = ClientFixture.Field<ListView>(tab, "lvwExclPartPath");

                SettingsWindow.Answer<LocalFileBrowseDialog>(dialog =>
                {
                    dialog.SelectedPaths.Add(folder);
                    dialog.DialogResult = DialogResult.OK;
                });
                SettingsWindow.Call(tab, "mnuExclInsertFullPathFile_Click", null, EventArgs.Empty);
                Assert.True(full.Items.ContainsKey(folder) && full.Items[folder].Checked, "folder listed");
                // Sorted by the column header, then picked again: the folder is not listed twice.
                SettingsWindow.Call(tab, "lvwExclFullPath_ColumnClick", null, new ColumnClickEventArgs(0));
                int rows = full.Items.Count;
                SettingsWindow.Answer<LocalFileBrowseDialog>(dialog =>
                {
                    dialog.SelectedPaths.Add(folder);
                    dialog.DialogResult = DialogResult.OK;
                });
                SettingsWindow.Call(tab, "mnuExclInsertFullPathFile_Click", null, EventArgs.Empty);
                Assert.Equal(rows, full.Items.Count);

                ClientFixture.Field<RadioButton>(tab, "PREF_EXCLUDE_LSTVIEW_HEADER2").Checked = true;
                Assert.True(partial.Visible);
                SettingsWindow.Call(tab, "mnuExclInserPartPathFile_Click", null, EventArgs.Empty);
                partial.Items[partial.Items.Count - 1].Text = "*.bak";
                Assert.True(tab.bSettingsChanged);
                SettingsWindow.Call(settings.Settings, "BtnSaveSettings_Click", null, EventArgs.Empty);

                Assert.Contains(folder + "1", Lines("ExcludeOption.txt"));
                Assert.Contains("*.bak1", Lines("ExcludeWldFile.txt"));
                Assert.True(ExcludedItems.Instance.IsExcluded(Path.Combine(folder, "a.txt")));
                Assert.True(ExcludedItems.Instance.IsExcluded("/home/x/old.bak"));

                ClientFixture.Field<RadioButton>(tab, "PREF_EXCLUDE_LSTVIEW_HEADER1").Checked = true;
                full.SelectedItems.Clear();
                full.Items[folder].Selected = true;
                SettingsWindow.Call(tab, "mnuExclDeleteFullPath_Click", null, EventArgs.Empty);
                ClientFixture.Field<RadioButton>(tab, "PREF_EXCLUDE_LSTVIEW_HEADER2").Checked = true;
                partial.SelectedItems.Clear();
                partial.Items.Cast<ListViewItem>().Single(item => item.Text == "*.bak").Selected = true;
                SettingsWindow.Call(tab, "mnuExclDeletePartPath_Click", null, EventArgs.Empty);
                SettingsWindow.Call(settings.Settings, "BtnSaveSettings_Click", null, EventArgs.Empty);

                Assert.DoesNotContain(folder + "1", Lines("ExcludeOption.txt"));
                Assert.DoesNotContain("*.bak1", Lines("ExcludeWldFile.txt"));
                Assert.False(ExcludedItems.Instance.IsExcluded(Path.Combine(folder, "a.txt")));
                Assert.False(ExcludedItems.Instance.IsExcluded("/home/x/old.bak"));
            }
        }

        private List<string> Lines(string file)
        {
            string text = string.Empty;
            client.Settings.Read_File(client.CommonFolder, file, ref text);
            return text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }
    }
}
