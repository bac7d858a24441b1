using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GarviNix.TCP;
using GarviNix.Utility;
using Newtonsoft.Json;
using Xunit;

namespace AdvMonitor.Tests
{
    /// <summary>
    /// A drive (E, a disk image file here) imaged by the service's disk image backup, asked
    /// through ADMIN_ADV_FILE, then written back from the image by the disk image restore the
    /// restore screen asks of the service over TCP; a disk's image written back onto the disk. The
    /// screens (DiskImageControl) show the service's report at the job's start and end the run on
    /// its result.
    /// </summary>
    [Collection("Service")]
    public class DiskImageTests
    {
        private readonly ServiceFixture service;

        public DiskImageTests(ServiceFixture service) { this.service = service; }

        [Fact]
        public void Drive_is_imaged_and_restored_from_its_image()
        {
            string drive = Path.Combine(service.Work, "e.vol"), folder = Path.Combine(service.Work, "images"), image = Path.Combine(folder, "DiskImage[1].img");
            byte[] data = new byte[1024 * 1024];
            new Random(3).NextBytes(data);
            File.WriteAllBytes(drive, data);
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("WINDOWS_DRIVE_E", drive);
            string tool = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "id_diskimage.exe");
            // The drive by its letter: Mono hands a program its arguments by shell rules, which
            // would take the backslashes of \.\E: for escapes.

            string status = service.Request("-", string.Join("\b", "DiskBackup", tool, "if=E: iflag=coe of=\"" + image + "\" oflag=coe bs=4096", image, "0", "GPT", folder, "false"),
                ServiceFixture.TermFile, "DiskImage", "\\\\.\\E:");

            Assert.Equal(Constants.ADMBKPRUNNING, status);
            Assert.Equal(data, File.ReadAllBytes(image));
            string ini = File.ReadAllText(Path.Combine(folder, "Backup.ini"));
            Assert.Contains("DiskType=GPT", ini);
            Assert.Contains("ImageSize=" + data.Length, ini);
            Assert.Contains("BackupStatus=Success", ini);

            File.WriteAllBytes(drive, new byte[data.Length]);
            var (report, result) = Restore(string.Join("\r\n", "DiskRestore", tool,
                "if=\"" + image + "\" iflag=coe of=E: oflag=coe bs=4096 count=" + data.Length, image, "E:", "\\\\.\\E:", image));

            Assert.Equal(data, File.ReadAllBytes(drive));
            Assert.True(result.Result, result.Errors);
            Assert.Equal(OpType.Restore.ToString(), result.OpType);
            Assert.Equal(OpType.Restore, report.OpType);
            Dictionary<string, string> progress = JsonConvert.DeserializeObject<Dictionary<string, string>>(report.Contents.Split(new[] { "::" }, StringSplitOptions.None)[1]);
            Assert.Equal(new[] { "Disk image restore in progress...", "0", image, "E:" },
                new[] { progress["ProgressStatus"], progress["ProgressPercentage"], progress["SourceDrive"], progress["DestinationDrive"] });
        }

        [Fact]
        public void Disk_is_restored_from_its_image()
        {
            // Disk 1 of the WMI stand-in: its one drive F.
            string disk = Path.Combine(service.Work, "f.vol"), image = Path.Combine(service.Work, "Disk1.img");
            byte[] data = new byte[64 * 1024];
            new Random(5).NextBytes(data);
            File.WriteAllBytes(disk, new byte[data.Length * 2]);
            File.WriteAllBytes(image, data);
            Environment.SetEnvironmentVariable("WINDOWS_DRIVE_F", disk);
            Environment.SetEnvironmentVariable("WINDOWS_DISK_1", "F");
            try
            {
                // As the restore screen's disk tab asks it: no arguments, the tool gets the image, the disk and its type.
                var (report, result) = Restore(string.Join("\r\n", "DiskRestoreHDD", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "id_diskimage.exe"), "", image, "1", "GPT", image, "false", ""));

                Assert.Equal(data, File.ReadAllBytes(disk).Take(data.Length));
                Assert.True(result.Result, result.Errors);
                Assert.Equal(OpType.RestoreHDD.ToString(), result.OpType);
                Assert.Equal(OpType.RestoreHDD, report.OpType);
                Assert.Contains("disk image", report.Contents.ToLowerInvariant());
            }
            finally
            {
                Environment.SetEnvironmentVariable("WINDOWS_DRIVE_F", null);
                Environment.SetEnvironmentVariable("WINDOWS_DISK_1", null);
            }
        }

        /// <summary>
        /// A disk image restore asked of the service over TCP as the restore screen asks it: the
        /// service's report at its start and its result, as the screen gets them.
        /// </summary>
        private (ProgressResponse, BackupRestoreResult) Restore(string request)
        {
            // The client takes the service's port from the settings, as the programs do.
            service.Settings.WritePortToIni(service.Port.ToString());
            TCPClient client = ServiceFixture.Connect(service.Port);
            BlockingCollection<TCPMessage> received = new BlockingCollection<TCPMessage>();
            client.MessageReceived += (sender, message) => received.Add(message);
            ProgressResponse report = null;
            BackupRestoreResult result = null;
            try
            {
                // Registered as the main window, which the service hands disk image reports and results.
                client.SendMessage(new TCPCommand(Commands.PROCESSNAME, "MAINUI"));
                client.SendMessage(new LoginCommand(false, service.User, service.User));
                client.SendMessage(new ApplicationCommand("MAINUI", ApplicationCommands.DiskImage, request, Process.GetCurrentProcess().Id));
                // The client hands on each message on a pool thread: the report may come after the result.
                for (DateTime deadline = DateTime.Now.AddSeconds(60); (report == null || result == null) && received.TryTake(out TCPMessage message, Math.Max(0, (int)(deadline - DateTime.Now).TotalMilliseconds));)
                {
                    if (message is ProgressResponse progress && progress.Contents.StartsWith((int)ProgressType.DiskImageConsoleOutput + "::"))
                        report = progress;
                    result = result ?? message as BackupRestoreResult;
                }
            }
            finally
            {
                client.StopListening();
            }
            Assert.NotNull(report);
            Assert.NotNull(result);
            return (report, result);
        }
    }
}
