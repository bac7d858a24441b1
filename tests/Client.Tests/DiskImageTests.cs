using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Backup.Controls;
using GarviNix.Utility;
using UserControls;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The disk image window: the drives of this machine (the volume stand-in's E, an image file,
    /// and F, a folder), a drive image set with its destination handed to the scheduler, the
    /// drive imaged and restored from that image through the service's disk image command.
    /// </summary>
    [Collection("Client")]
    public class DiskImageTests
    {
        private readonly ClientFixture client;

        public DiskImageTests(ClientFixture client)
        {
            this.client = client;
        }

        [Fact]
        public void Drives_are_imaged_through_the_scheduler_and_restored_through_the_service()
        {
            string work = Path.Combine(Path.GetTempPath(), "dimg" + Guid.NewGuid().ToString("N").Substring(0, 8));
            string folder = Path.Combine(work, "f", "IDDriveImage");
            Directory.CreateDirectory(Path.Combine(work, "f"));
            byte[] data = Enumerable.Range(0, 4096).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(Path.Combine(work, "e.img"), data);
            Environment.SetEnvironmentVariable("WINDOWS_DRIVE_E", Path.Combine(work, "e.img"));
            Environment.SetEnvironmentVariable("WINDOWS_DRIVE_F", Path.Combine(work, "f"));
            // The window names the imaging program in its own program folder.
            string tool = Path.Combine(Application.StartupPath, "id_diskimage.exe");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "id_diskimage.exe"), tool, true);
            try
            {
                using (SettingsWindow settings = new SettingsWindow(client))
                {
                    SettingsWindow.Call(settings.Window, "pic_DiskImage_Click", null, EventArgs.Empty);
                    Form form = Application.OpenForms["DiskImageForm"];
                    DiskImageControl image = ClientFixture.Field<DiskImageControl>(form, "diskImageControl");
                    ListView drives = ClientFixture.Field<ListViewControl>(image, "listView_DrivesList").m_ListViewControl;
                    Assert.Equal(new[] { @"E:\", @"F:\" }, drives.Items.Cast<ListViewItem>().Select(item => item.Text));

                    drives.Items[0].Checked = true;
                    ComboBox destination = ClientFixture.Field<ComboBox>(image, "cmbbox_Drives");
                    destination.SelectedItem = "F";
                    SettingsWindow.Call(image, "btnCreateDiskImg_Click", null, EventArgs.Empty);

                    Assert.Equal("Schtabpage", ClientFixture.Field<TabControl>(settings.Window, "tab_MainTabCntrl").SelectedTab.Name);
                    Assert.False(form.Visible);
                    List<string> set = new List<string>();
                    Assert.True(client.Settings.ReadBackupSetContent(Constants.DISKIMG_BKPSET, settings.User, ref set));
                    Assert.Matches(@"^E:\\\|\\\\\?\\Volume\{[0-9a-f-]+\}\\$", set.Single());
                    Assert.Equal(@"F:\", client.Settings.GetSQLBackupsetContent(settings.User, Constants.DISKIMG_BKPSET)["LocalPath"]);

                    // The image made by the service from the panel's request (as the panel asks it
                    // again once the service was busy), with its Backup.ini beside it.
                    SettingsWindow.Call(image, "DoDiskImageBackup", Path.Combine(work, "f"), drives.Items[0].Text, drives.Items[0].SubItems[4].Text, false);
                    Assert.True(ClientFixture.Pump(() => File.Exists(Path.Combine(folder, "Backup.ini")) && image.bDiskImageRunning == DiskImageOpType.None, 20), "backup ended");
                    Assert.Equal(data, File.ReadAllBytes(Path.Combine(folder, "E.img")));
                    string ini = File.ReadAllText(Path.Combine(folder, "Backup.ini"));
                    Assert.Contains("BackupStatus=Success", ini);
                    Assert.Contains("ImageSize=4096", ini);
                    File.WriteAllBytes(Path.Combine(work, "e.img"), new byte[4096]);

                    // The restore: the image, the drive to overwrite, Yes to the warning.
                    SettingsWindow.Call(settings.Window, "pic_DiskImage_Click", null, EventArgs.Empty);
                    SettingsWindow.Call(image, "pictRestoreTab_Click", null, EventArgs.Empty);
                    // The image by its path on this system (a path starting with a backslash is a network one).
                    ClientFixture.Field<TextBox>(image, "txtDiskImgFilePath").Text = Path.Combine(folder, "E.img");
                    drives.Items[0].Selected = true;
                    SettingsWindow.Answer<MessageBoxForm>(box => box.DialogResult = DialogResult.Yes);
                    SettingsWindow.Call(image, "btnResore_Click", null, EventArgs.Empty);

                    // The service runs the imaging program on the drive's volume; its result
                    // ends the restore on the window.
                    Assert.True(ClientFixture.Pump(() => Traced("Contents: DiskRestore"), 20), "restore asked");
                    string request = File.ReadAllText(TraceFile);
                    Assert.Matches(@"if=""/tmp/[^""]+/E\.img"" iflag=coe of=\\\\\.\\Volume\{[0-9a-f-]+\} oflag=coe bs=4096 count=4096", request);
                    SettingsWindow.Answer<MessageBoxForm>(box => box.DialogResult = DialogResult.OK);
                    Assert.True(ClientFixture.Pump(() => image.bDiskImageRunning == DiskImageOpType.None && ClientFixture.Field<Button>(image, "btnResore").Enabled, 20), "restore ended");
                    Assert.Equal(data, File.ReadAllBytes(Path.Combine(work, "e.img")));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("WINDOWS_DRIVE_E", null);
                Environment.SetEnvironmentVariable("WINDOWS_DRIVE_F", null);
                File.Delete(tool);
            }
        }

        private string TraceFile
        {
            get { return (client.CommonFolder + "Trace\\Trace.txt").Replace('\\', '/'); }
        }

        private bool Traced(string text)
        {
            return File.Exists(TraceFile) && File.ReadAllText(TraceFile).Contains(text);
        }
    }
}
