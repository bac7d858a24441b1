using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AdvanceBackup;
using GarviNix.Utility;
using UserControls;
using Xunit;

namespace SQLServer.Tests
{
    /// <summary>The SQL Server screen's jobs, from the client's server tab through the service.</summary>
    [Collection("SQL")]
    public class SqlServerJobsTests
    {
        private readonly SqlFixture fixture;

        public SqlServerJobsTests(SqlFixture fixture)
        {
            this.fixture = fixture;
        }

        private static string[] Rows(ListViewControl list, int column)
        {
            return list.m_ListViewControl.Items.Cast<ListViewItem>().Select(item => item.SubItems[column].Text).ToArray();
        }

        [Fact]
        public void Login_lists_the_servers_databases_with_their_size()
        {
            using (ServerTab tab = new ServerTab(fixture))
            {
                tab.ExpectLogin();
                tab.Tab.CurrentScreen = AdvanceScreen.MsSqlBackup;

                ListViewControl databases = tab.Find<ListViewControl>("lvwBkpDatabases");
                Assert.Empty(tab.Unexpected);
                Assert.Equal(new[] { "hr", "sales" }, Rows(databases, 0));
                Assert.Equal(new[] { "24.00 KB", "48.00 KB" }, Rows(databases, 1));
            }
        }

        /// <summary>The backup screen after the SQL login, with these databases checked and this destination.</summary>
        private static void Choose(ServerTab tab, string kind, string destination, params string[] databases)
        {
            tab.Find<RadioButton>(kind).Checked = true;
            foreach (ListViewItem item in tab.Find<ListViewControl>("lvwBkpDatabases").m_ListViewControl.Items)
                item.Checked = databases.Contains(item.Text);
            tab.Find<TextBox>("txtBackupDest").Text = destination;
        }

        private string SetName(string suffix)
        {
            return Constants.SQL_BKPSET + "(" + fixture.Server + ")" + suffix;
        }

        private List<string> Sets()
        {
            List<string> sets = new List<string>();
            fixture.Settings.ReadXMLBackupset(fixture.User, ref sets, (int)BackupSetType.SQLServer);
            return sets;
        }

        [Fact]
        public void Backup_sets_are_saved_and_deleted_online_local_and_both()
        {
            string destination = Path.Combine(fixture.Work, "sets", Constants.SQL_BKP_FOLDER);
            Directory.CreateDirectory(destination);
            using (ServerTab tab = new ServerTab(fixture))
            {
                tab.ExpectLogin();
                tab.Tab.CurrentScreen = AdvanceScreen.MsSqlBackup;
                Choose(tab, "rbOnlineBkp", destination, "sales");
                tab.Find<Button>("btnSqlBkpSchNow").PerformClick();
                Choose(tab, "rbLocalBkp", destination, "sales", "hr");
                tab.Find<ComboBox>("cmbLocalEncrypt").SelectedIndex = 1;
                tab.Find<TextBox>("txtBackupDest").Text = destination;
                List<string> asked = new List<string>();
                tab.ExpectMessage(DialogResult.Yes, asked);
                tab.Find<Button>("btnSqlBkpSchNow").PerformClick();
                Choose(tab, "rbBothBackup", destination, "hr");
                tab.Find<Button>("btnSqlBkpSchNow").PerformClick();

                Assert.Empty(tab.Unexpected);
                Assert.Equal(new[] { "Would you like to encrypt the local backup data?" }, asked);
                Assert.Equal(new[] { SetName(""), SetName("[Local]"), SetName("[Both]") }, tab.Scheduled.Select(e => e.BackupSet));
                Assert.Equal(new[] { false, true, false }, tab.Scheduled.Select(e => e.IsLocalBackup));
                Assert.Equal(new[] { SetName(""), SetName("[Local]"), SetName("[Both]") }.OrderBy(n => n), Sets().OrderBy(n => n));
                System.Collections.Hashtable local = fixture.Settings.GetSQLBackupsetContent(fixture.User, SetName("[Local]"));
                Assert.Equal(fixture.Server, local["Server"]);
                Assert.Equal(SqlFixture.Login, local["Username"]);
                Assert.Equal(SqlFixture.Password, Util.DecryptPwd((string)local["Password"]));
                Assert.Equal(destination, local["LocalPath"]);
                Assert.Equal("diff", local["BackupType"]);
                Assert.Equal(new[] { "hr", "sales" }, ((string[])local["Databases"]).OrderBy(n => n));
                string encrypted = string.Empty;
                fixture.Settings.ReadUserProfile(fixture.CommonFolder, SqlFixture.R("IBWINIDRIVEINI"), SqlFixture.R("ELMERAIDRIVE"), "SQLServerLocalEnc", ref encrypted);
                Assert.Equal("1", encrypted);
            }
            using (ServerTab tab = new ServerTab(fixture))
            {
                tab.ExpectLogin();
                tab.Tab.CurrentScreen = AdvanceScreen.MsSqlBackup;
                Assert.Equal(new[] { "sales" }, tab.Find<ListViewControl>("lvwBkpDatabases").m_ListViewControl.CheckedItems.Cast<ListViewItem>().Select(i => i.Text));
                foreach (string kind in new[] { "rbLocalBkp", "rbBothBackup", "rbOnlineBkp" })
                {
                    tab.Find<RadioButton>("rbOnlineBkp").Checked = false;
                    tab.Find<RadioButton>("rbOnlineBkp").Checked = true;
                    tab.Find<RadioButton>(kind).Checked = true;
                    tab.ExpectMessage(DialogResult.Yes);
                    tab.Find<Button>("btnDeleteBkpset").PerformClick();
                }
                Assert.Empty(tab.Unexpected);
                Assert.Empty(Sets());
            }
        }
    }
}
