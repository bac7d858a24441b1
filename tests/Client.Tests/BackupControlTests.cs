using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Client.Forms;
using GarviNix.AppResource;
using Client.Utility;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// A running online backup paused, resumed and stopped from the main window,
    /// with the service and the engine stand-in on many files made here.
    /// </summary>
    [Collection("Client")]
    public class BackupControlTests : IDisposable
    {
        private readonly ClientFixture client;
        private readonly string data = "/tmp/ClientTests/data/" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private const int Files = 4000;

        public BackupControlTests(ClientFixture client)
        {
            this.client = client;
            client.SetCommon("UserName", string.Empty);
            client.SetCommon("Loggedin", "0");
            UserDetails.GetUserDetailsObj().bLogedin = false;
            Directory.CreateDirectory(data + "/many");
            for (int i = 0; i < Files; i++)
                File.WriteAllText(data + "/many/f" + i + ".txt", new string('x', 20000));
        }

        public void Dispose()
        {
            FileJobsTests.StopAnswering();
        }

        private static int Stored(string user)
        {
            string root = Environment.GetEnvironmentVariable("ENGINE_STANDIN_ROOT");
            root = Path.Combine(string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "EngineStandIn") : root, user.ToLowerInvariant());
            return Directory.Exists(root) ? Directory.GetFiles(root, "f*.txt", SearchOption.AllDirectories).Count(f => !f.Contains("/.evs_")) : 0;
        }

        /// <summary>The count of stored files once it holds still for three seconds.</summary>
        private static int Settled(string user)
        {
            int count = -1;
            for (int tries = 0; tries < 20; tries++)
            {
                int before = Stored(user);
                ClientFixture.Pump(() => false, 3);
                count = Stored(user);
                if (count == before)
                    break;
            }
            return count;
        }

        [Fact]
        public void A_running_backup_is_paused_resumed_and_stopped_from_the_window()
        {
            string user = client.NewAccount();
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                FirstSignInTests.SignIn(window, user);
                client.Settings.WriteBackupSetContent(ClientFixture.Field<string>(window, "DEFAULT_BKPSET"), user, new[] { data + "/many" });
                List<string> said = FileJobsTests.Answer(DialogResult.Yes);
                FileJobsTests.Click(window, "btnBackupNow_Click");
                FileJobsTests.Click(window, "pictBkpPauseRes_Click");
                Assert.True(ClientFixture.Field<bool>(window, "bPauseBackup"));
                Assert.Equal("1", client.Common("PAUSEBACKUP", user));
                // Paused: the engine holds between files.
                ClientFixture.Pump(() => false, 5);
                int paused = Settled(user);
                Assert.True(paused < Files, "paused at " + paused);
                Assert.True(ClientFixture.Field<bool>(window, "bBackupIsRunning"));

                FileJobsTests.Click(window, "pictBkpPauseRes_Click");
                Assert.False(ClientFixture.Field<bool>(window, "bPauseBackup"));
                Assert.True(ClientFixture.Pump(() => Stored(user) > paused, 30), "resumed");

                FileJobsTests.Click(window, "pictBkpstop_Click");
                Assert.False(ClientFixture.Field<bool>(window, "bBackupIsRunning"));
                int stopped = Settled(user);
                Assert.True(stopped < Files, "stopped at " + stopped + ": " + string.Join(" | ", said));
                Assert.True(ClientFixture.Field<Control>(window, "btnBackupNow_Mainfrm").Enabled);
                // The summary of the stopped run, as its log ends: the end time and the counts.
                Assert.True(ClientFixture.Pump(() => said.Any(text => text.Contains(MKeys.BKP_OPSUMMARY)), 60), string.Join(" | ", said));
                string summary = said.First(text => text.Contains(MKeys.BKP_OPSUMMARY));
                Assert.Contains(MKeys.MSG_LOG_END_TIME, summary);
                Assert.Contains(MKeys.MSG_LOG_FILES_BKDUP_NOW + " ", summary);
                Assert.DoesNotContain(MKeys.MSG_BACKUP_COMPLETED, summary);
            }
        }
    }
}
