using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Backup.Controls;
using Client.Forms;
using Client.Utility;
using GarviNix.AppResource;
using GarviNix.Utility;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// A local backup to a drive from the local panel, to a folder chosen as the
    /// Change button's drive list hands one (under Mono its mount points: see README).
    /// </summary>
    [Collection("Client")]
    public class LocalBackupTests : IDisposable
    {
        private readonly ClientFixture client;
        private readonly string data = "/tmp/ClientTests/data/" + Guid.NewGuid().ToString("N").Substring(0, 8);
        // The folder as the drive list's path has it.
        private const string Drive = "/tmp/ClientTests/usb";

        public LocalBackupTests(ClientFixture client)
        {
            this.client = client;
            client.SetCommon("UserName", string.Empty);
            client.SetCommon("Loggedin", "0");
            UserDetails.GetUserDetailsObj().bLogedin = false;
            Directory.CreateDirectory(data + "/docs/sub");
            File.WriteAllText(data + "/docs/a.txt", "first file");
            File.WriteAllText(data + "/docs/sub/b.txt", new string('b', 300000));
        }

        public void Dispose()
        {
            FileJobsTests.StopAnswering();
        }

        [Fact]
        public void Back_up_now_on_the_local_panel_copies_the_set_to_the_saved_drive()
        {
            string user = client.NewAccount();
            try
            {
                using (Main_UI window = client.OpenWindow(string.Empty))
                {
                    FirstSignInTests.SignIn(window, user);
                    BackupCntrl local = ClientFixture.Field<BackupCntrl>(window, "LocalBackupControl");
                    // The drive as the panel keeps a chosen one: its setter saves PortableDrive,
                    // PortableNameAndType and PortableType, as after the Change button's drive list.
                    local.SelectedDrive = new DriveDetails("Local Disk [" + Drive + "]", Drive, DriveConnectionType.Fixed);
                    // Choosing the local backup takes the saved drive and shows the Change button.
                    ClientFixture.Field<RadioButton>(window, "rdbLocalBackup").Checked = true;
                    Assert.True(local.Visible, "local panel");
                    Assert.True(ClientFixture.Field<Control>(local, "cstbtnDriveBrowse").Visible, "Change button");
                    Assert.Equal(Drive, client.Common("PortableDrive"));
                    Assert.Equal(Drive, local.SelectedDrive.Path);
                    // The write check before the backup looks at the drive's product folder.
                    Directory.CreateDirectory(Drive + "/" + UserDetails.strPortablePath);
                    client.Settings.WriteBackupSetContent(ClientFixture.Field<string>(window, "LOCALBKPSET_NAME"), user, new[] { data + "/docs" });
                    // The panel sizes the set it loaded when it was chosen; Backup now waits for that.
                    ClientFixture.Pump(() => !ClientFixture.Field<UserControls.CustomDataGrid>(local, "cstmdtgdBkpSetContent").IsBusy, 60);
                    List<string> said = FileJobsTests.Answer(DialogResult.Yes);
                    local.GetType().GetMethod("cstbtnBackupNow_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(local, new object[] { local, EventArgs.Empty });
                    bool shot = false;
                    Assert.True(ClientFixture.Pump(() =>
                    {
                        shot = shot || FileJobsTests.Shot(() => said.Count > 0);
                        return said.Any(text => text.Contains(MKeys.BKP_OPSUMMARY));
                    }, 120), "backup end: " + string.Join(" | ", said));
                }
                // The set under <folder>/BriveDorLocal/<user>/<computer>/, at its own path.
                string[] files = Directory.GetFiles(Drive, "*.txt", SearchOption.AllDirectories);
                string a = Assert.Single(files, f => f.EndsWith(data + "/docs/a.txt"));
                string userFolder = Drive + "/BriveDorLocal/" + user + "/";
                Assert.StartsWith(userFolder, a);
                // One folder, the computer's, between the user's folder and the file's own path.
                Assert.Equal(data + "/docs/a.txt", a.Substring(a.IndexOf('/', userFolder.Length)));
                Assert.Equal("first file", File.ReadAllText(a));
                Assert.Equal(300000, new FileInfo(Assert.Single(files, f => f.EndsWith(data + "/docs/sub/b.txt"))).Length);
            }
            finally
            {
                // The folder, with the device table the setter writes in it.
                if (Directory.Exists(Drive))
                    Directory.Delete(Drive, true);
            }
        }

        [Fact]
        public void A_file_changed_in_a_local_set_is_recorded_in_the_data_folder()
        {
            string user = client.NewAccount(), set = "Mine";
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                FirstSignInTests.SignIn(window, user);
                // A set added on the local panel (its type LocalBackup), with no drive chosen yet.
                client.Settings.WriteBackupSetXML(set, user, BackupSetType.LocalBackup);
                string profile = Util.GetCurrentProfilename();
                // A change in it as the CDP watcher hands it to the service (CDPEnumerator.EFTFileFound).
                GarviNix.TCP.ServerOperationsManager.Instance.Instance_FileFound(new GarviNix.MFTEnumeration.FileFoundEventArgs
                {
                    UserName = user, ProfileName = profile, BackupSetName = set, BackupSetId = GarviNix.LDB.DedupUtility.GetBkpSetID(set),
                    ListFiles = new List<GarviNix.LDB.RecordDetails> { new GarviNix.LDB.RecordDetails { FilePath = data + "/docs/a.txt", Size = 10, LastDateModified = "2026/01/02 03:04:05", SyncDate = "NA" } },
                    IsFirstSet = true, IsFinalSet = true, IsCDPRequest = true
                });
                string records = client.CommonFolder + user + "/LDBNEW/" + profile + "/" + user + "_CDPTemp.ibds";
                Assert.True(ClientFixture.Pump(() => File.Exists(records), 30), "the set's CDP records in " + records);
                Assert.False(Directory.Exists(ClientFixture.DataFolder + "Local"), "CDP records beside the program");
            }
        }
    }
}
