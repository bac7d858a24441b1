using System;
using System.IO;
using System.Linq;
using BriveDor.ViewModels.ServerBackup;
using Xunit;

namespace WpfServerBackup.Tests
{
    /// <summary>
    /// The drive image restore screen (tab 3): the volume stand-in's drive E (an image file) is
    /// overwritten from an image through the service's disk image command and id_diskimage, and
    /// the service's progress and result reach the screen, which shows them and ends its run.
    /// </summary>
    [Collection("Wpf")]
    public class DiskImageTests
    {
        private readonly WpfHost host;

        public DiskImageTests(WpfHost host)
        {
            this.host = host;
        }

        [Fact]
        public void A_drive_is_restored_from_its_image_through_the_service()
        {
            string work = Path.Combine(Path.GetTempPath(), "wpf-dimg-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            string folder = Path.Combine(work, "f", "IDDriveImage"), drive = Path.Combine(work, "e.img");
            byte[] image = Enumerable.Range(0, 4096).Select(i => (byte)i).ToArray();
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(drive, new byte[4096]);
            File.WriteAllBytes(Path.Combine(folder, "E.img"), image);
            Environment.SetEnvironmentVariable("WINDOWS_DRIVE_E", drive);
            // The screen names the imaging program in its own program folder.
            string tool = Path.Combine(System.Windows.Forms.Application.StartupPath, "id_diskimage.exe");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "id_diskimage.exe"), tool, true);
            try
            {
                host.SignInToService();
                // The view makes the screen and loads its drive list.
                DriveImageRestoreVieModel restore = host.DriveImageRestore;
                host.OnUi(() => restore.LoadInitalizations());
                host.WaitFor(() => restore.DriveImageItemSource != null && restore.DriveImageItemSource.Any());
                host.OnUi(() =>
                {
                    restore.SelectedImageFile = Path.Combine(folder, "E.img");
                    restore.SelectedRow = restore.DriveImageItemSource.ToList().FindIndex(d => d.Name.StartsWith("E"));
                    restore.RestoreNowCommand.Execute(null);
                });
                // Yes to the overwrite warning; the service runs the imaging program on E's volume.
                Assert.Equal(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_DISKIMG_OVERWRITE_CNFRM"), host.NextPopup());
                host.WaitFor(() => File.ReadAllBytes(drive).SequenceEqual(image));
                // The service's result reaches the screen, which ends its run and tells of it by the
                // destination the result names. (The screens take each message of the service on a
                // pool thread of its own: its report may be taken after its result, and shows the
                // progress grid again; the run's end is the restore flag, which only the result clears.)
                host.WaitFor(() => !BriveDor.ViewModels.ViewModelServices.ViewModelService.Instance.IsRestoreInProgress);
                Assert.Equal(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("DISKIMG_RST_SUCCESS"), host.NextPopup(5));
                // The service's report at the start shows as the screen's progress.
                BriveDor.ViewModels.RestoreProgressViewModel progress = BriveDor.ViewModels.RestoreProgressViewModel.Instance;
                host.WaitFor(() => progress.FileInProgress == Path.Combine(folder, "E.img") + "  >  E:\\");
                Assert.Equal(new[] { "Drive image", "0%" }, new[] { progress.ProgressTitle, progress.ProgressPercentage });
            }
            finally
            {
                Environment.SetEnvironmentVariable("WINDOWS_DRIVE_E", null);
                File.Delete(tool);
            }
        }

        /// <summary>
        /// The disk restore screen (tab 4): the image of a disk (its Backup.ini and GPT table beside
        /// it) overwrites the stand-in's second disk, whose one drive is F.
        /// </summary>
        [Fact]
        public void A_disk_is_restored_from_its_image_through_the_service()
        {
            string work = Path.Combine(Path.GetTempPath(), "wpf-hdimg-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            string folder = Path.Combine(work, "IDHDImage", "PC", "Disk_1"), drive = Path.Combine(work, "f.img");
            byte[] image = Enumerable.Range(0, 4096).Select(i => (byte)(i * 7)).ToArray();
            Directory.CreateDirectory(folder);
            using (FileStream disk = File.Create(drive))
                disk.SetLength(32 << 20);
            File.WriteAllBytes(Path.Combine(folder, "Disk1.img"), image);
            File.WriteAllBytes(Path.Combine(folder, "GPT.img"), new byte[512]);
            File.WriteAllLines(Path.Combine(folder, "Backup.ini"), new[] { "[DiskBackup]", "BackupStatus=success", "DiskType=GPT", "IsSinglePartition=false", "GPT_BackupStatus=success", "GPT_Size=512 bytes", "DiskSize=4096 bytes" });
            Environment.SetEnvironmentVariable("WINDOWS_DRIVE_F", drive);
            Environment.SetEnvironmentVariable("WINDOWS_DISK_1", "F");
            string tool = Path.Combine(System.Windows.Forms.Application.StartupPath, "id_diskimage.exe");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "id_diskimage.exe"), tool, true);
            try
            {
                host.SignInToService();
                // The screen's views make the drive image tab's view model first, then this one.
                _ = host.DriveImageRestore;
                DriveImageRestoreVieModel restore = host.OnUi(() => new DriveImageRestoreVieModel(4));
                host.OnUi(() => restore.LoadInitalizations());
                Assert.Equal(new[] { "Disk 0", "Disk 1" }, restore.SystemImageItemSource.Select(d => d.DiskName));
                host.OnUi(() =>
                {
                    // The screen reads the image's folder up to its last backslash.
                    restore.SelectedImageFile = work + @"\IDHDImage\PC\Disk_1\Disk1.img";
                    restore.SelectedSyatemImageRestoreRow = 1;
                    restore.RestoreNowCommand.Execute(null);
                });
                Assert.Equal(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_DISKIMG_OVERWRITE_CNFRM"), host.NextPopup());
                host.WaitFor(() => File.ReadAllBytes(drive).Take(image.Length).SequenceEqual(image));
                // The result names the disk's drive F, which is ready: the summary tells of a GPT disk.
                host.WaitFor(() => !BriveDor.ViewModels.ViewModelServices.ViewModelService.Instance.IsRestoreInProgress);
                string success = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_RESTORE_SUCCESS_UEFI_MODE");
                Assert.Equal(success, host.NextPopup(5));
                // Every disk image screen made (the drive image one as well) answers the result.
                while (host.Popups.TryTake(out string other, 3000))
                    Assert.Equal(success, other);
            }
            finally
            {
                Environment.SetEnvironmentVariable("WINDOWS_DRIVE_F", null);
                Environment.SetEnvironmentVariable("WINDOWS_DISK_1", null);
                File.Delete(tool);
            }
        }
    }
}
