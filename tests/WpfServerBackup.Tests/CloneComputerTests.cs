using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BriveDor.ViewModels;
using BriveDor.ViewModels.ServerBackup;
using BriveDor.ViewModels.ServerBackup.Clone_Computer_Backup;
using Xunit;

namespace WpfServerBackup.Tests
{
    /// <summary>
    /// Clone this computer: the shell's command opens the clone screen; while the service runs a
    /// drive image restore (id_diskimage held on an image that is a pipe), the screen's disk clone
    /// command opens on the restore tab, whose view model loads the volume stand-in's drives.
    /// </summary>
    [Collection("Wpf")]
    public class CloneComputerTests
    {
        private readonly WpfHost host;

        public CloneComputerTests(WpfHost host)
        {
            this.host = host;
        }

        [Fact]
        public void The_disk_clone_screen_opens_on_the_running_restore()
        {
            string work = Path.Combine(Path.GetTempPath(), "wpf-clone-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            string image = Path.Combine(work, "IDDriveImage", "E.img"), drive = Path.Combine(work, "e.img");
            Directory.CreateDirectory(Path.GetDirectoryName(image));
            File.WriteAllBytes(drive, new byte[4096]);
            Process.Start("mkfifo", image).WaitForExit();
            Environment.SetEnvironmentVariable("WINDOWS_DRIVE_E", drive);
            string tool = Path.Combine(System.Windows.Forms.Application.StartupPath, "id_diskimage.exe");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "id_diskimage.exe"), tool, true);
            // Opening the pipe to write waits for the tool to read it; its end lets the tool go on.
            Lazy<Task> opened = new Lazy<Task>(() => Task.Run(() => new FileStream(image, FileMode.Open, FileAccess.Write).Dispose()));
            try
            {
                host.SignInToService();
                // The view makes the restore tab's view model; the shell's command opens the screen.
                DriveImageRestoreVieModel restore = host.DriveImageRestore;
                CCBackupViewModel clone = host.OnUi(() =>
                {
                    ShellViewModel.Instance().CCbackupViewCommand.Execute(null);
                    return (CCBackupViewModel)ServerBackupViewModel.Instance.CurrentChildViewModel;
                });
                Assert.True(host.OnUi(() => clone.IsEntireMachineTabVisible));

                // Disk clone opens on the drive image tab; the user picks restore and starts one.
                host.OnUi(() => clone.DiskCloneCommand.Execute(null));
                Assert.True(host.OnUi(() => clone.IsDriveImageTab && clone.IsDiskCloneTabVisible));
                var shown = host.OnUi(() => restore.DriveImageItemSource);
                host.OnUi(() => { clone.IsDriveImageTab = false; clone.IsRestoreDriveImageTab = true; });
                host.WaitFor(() => restore.DriveImageItemSource != shown && restore.DriveImageItemSource.Any());
                host.OnUi(() =>
                {
                    restore.SelectedImageFile = image;
                    restore.SelectedRow = restore.DriveImageItemSource.ToList().FindIndex(d => d.Name.StartsWith("E"));
                    restore.RestoreNowCommand.Execute(null);
                });
                host.NextPopup();
                string ini = (GarviNix.Utility.Util.GetAppDataPath() + "IBCOMMON/" + WpfHost.R("IBWINIDRIVEINI")).Replace('\\', '/');
                host.WaitFor(() => File.ReadAllText(ini).Contains("DiskImageOpType=Restore"));

                // Back on the selection and on another tab: disk clone lands on the running restore.
                host.OnUi(() =>
                {
                    clone.IsRestoreDriveImageTab = false;
                    clone.IsDriveImageTab = true;
                    clone.GotoMainSelectionCommand.Execute(null);
                    clone.DiskCloneCommand.Execute(null);
                });
                Assert.True(host.OnUi(() => clone.IsRestoreDriveImageTab && clone.IsDiskCloneTabVisible));

                // The tool reads the pipe's end and the run ends (the restore flag: see DiskImageTests).
                Assert.True(opened.Value.Wait(30000));
                host.WaitFor(() => !BriveDor.ViewModels.ViewModelServices.ViewModelService.Instance.IsRestoreInProgress);
                Assert.Equal(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("DISKIMG_RST_SUCCESS"), host.NextPopup(5));
            }
            finally
            {
                // A tool left waiting on the pipe (a failed check) is let go.
                _ = opened.Value;
                Environment.SetEnvironmentVariable("WINDOWS_DRIVE_E", null);
                File.Delete(tool);
            }
        }
    }
}
