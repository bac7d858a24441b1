using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GarviNix.AppResource;
using Client.Forms;
using Client.Utility;
using UserControls;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// A search with more hits than a page holds (1000): the next page shows the rest, the
    /// previous one the first page again.
    /// </summary>
    [Collection("Client")]
    public class SearchPagingTests : IDisposable
    {
        private readonly ClientFixture client;
        private readonly string data = "/tmp/ClientTests/data/" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public SearchPagingTests(ClientFixture client)
        {
            this.client = client;
            client.SetCommon("UserName", string.Empty);
            client.SetCommon("Loggedin", "0");
            UserDetails.GetUserDetailsObj().bLogedin = false;
            Directory.CreateDirectory(data + "/many");
            for (int i = 0; i < 1005; i++)
                File.WriteAllText(data + "/many/f" + i.ToString("0000") + ".txt", "file " + i);
        }

        public void Dispose()
        {
            FileJobsTests.StopAnswering();
        }

        [Fact]
        public void A_search_of_more_hits_than_a_page_is_paged_forward_and_back()
        {
            string user = client.NewAccount();
            List<string> said = FileJobsTests.Answer(DialogResult.Yes);
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                FirstSignInTests.SignIn(window, user);
                client.Settings.WriteBackupSetContent(ClientFixture.Field<string>(window, "DEFAULT_BKPSET"), user, new[] { data + "/many" });
                FileJobsTests.Click(window, "btnBackupNow_Click");
                Assert.True(ClientFixture.Pump(() => said.Any(text => text.Contains(MKeys.BKP_OPSUMMARY)), 300), "backup end: " + string.Join(" | ", said));

                ClientFixture.Field<TabControl>(window, "tab_MainTabCntrl").SelectedTab = ClientFixture.Field<TabPage>(window, "Restoretabpage");
                ListView hits = ClientFixture.Field<ListViewControl>(window, "listView_Search").m_ListViewControl;
                ClientFixture.Field<SearchBar>(window, "SearchBar").m_RoundTextbox.Text = ".txt";
                window.GetType().GetMethod("Search_MouseUp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(window, new object[] { window, null });
                Assert.True(ClientFixture.Pump(() => hits.Items.Count == 1000, 60), "first page: " + hits.Items.Count);
                string first = hits.Items[0].Text;
                Assert.Equal(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_OF_MANY"), window.SearchTotalCount);

                FileJobsTests.Click(window, "pictSearchNext_Click");
                Assert.True(ClientFixture.Pump(() => hits.Items.Count == 5, 60), "next page: " + hits.Items.Count);
                Assert.DoesNotContain(hits.Items.Cast<ListViewItem>(), item => item.Text == first);
                Assert.Equal("1005", window.SearchTotalCount.Split(' ').Last());
                Assert.False(ClientFixture.Field<PictureBox>(window, "pictSearchNext").Enabled);
                FileJobsTests.Shot(() => true);

                FileJobsTests.Click(window, "pictSearchPrev_Click");
                Assert.True(ClientFixture.Pump(() => hits.Items.Count == 1000, 60), "previous page: " + hits.Items.Count);
                Assert.Equal(first, hits.Items[0].Text);
                Assert.Equal("1", window.SearchStartCount);
            }
        }
    }
}
