using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GarviNix.TCP;
using GarviNix.Utility;
using Xunit;

namespace AdvMonitor.Tests
{
    /// <summary>
    /// Job 4: a drive (E, a disk image file here) imaged by the service's disk image backup, asked
    /// through ADMIN_ADV_FILE, then written back from the image by the disk image restore the
    /// restore screen asks of the service over TCP.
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
            // The client takes the service's port from the settings, as the programs do.
            service.Settings.WritePortToIni(service.Port.ToString());
            TCPClient client = ServiceFixture.Connect(service.Port);
            try
            {
                client.SendMessage(new LoginCommand(false, service.User, service.User));
                client.SendMessage(new ApplicationCommand("MAINUI", ApplicationCommands.DiskImage, string.Join("\r\n", "DiskRestore", tool,
                    "if=\"" + image + "\" iflag=coe of=E: oflag=coe bs=4096 count=" + data.Length, image, "E:", "\\\\.\\E:", image), Process.GetCurrentProcess().Id));

                for (DateTime deadline = DateTime.Now.AddSeconds(60); DateTime.Now < deadline && !File.ReadAllBytes(drive).SequenceEqual(data); Thread.Sleep(500)) { }
            }
            finally
            {
                client.StopListening();
            }
            Assert.Equal(data, File.ReadAllBytes(drive));
        }
    }
}
