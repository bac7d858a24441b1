using System;
using System.IO;
using System.Linq;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using Xunit;

namespace GarviNix.Tests
{
    /// <summary>
    /// A local backup whose drive is mapped from a Wi-Fi storage device: the small files go in
    /// batches to the device's web storage (its fixed address reached through the WifiDriveUri
    /// setting, here the cloud stand-in), the large ones straight onto the drive.
    /// </summary>
    [Collection("Service")]
    public class WifiDriveJobTests
    {
        private readonly ServiceHarness service;

        public WifiDriveJobTests(ServiceHarness service)
        {
            this.service = service;
        }

        [Fact]
        public void SmallFilesReachTheDevicesWebStorageAndLargeOnesTheDrive()
        {
            Account account = service.SignIn();
            string note = account.Write("notes/todo.txt", "milk, bread");
            string letter = account.Write("notes/letter.txt", "dear reader");
            string big = Path.Combine(account.Source, "video.bin");
            File.WriteAllBytes(big, Enumerable.Range(0, 3500000).Select(i => (byte)(i % 251)).ToArray());
            account.DefineSet("Wi-Fi set", BackupSetType.LocalBackup, account.Source);

            // The drive the Wi-Fi device is mapped to, as the client saves it.
            string drive = Path.Combine(account.Folder, "wifidrive");
            Directory.CreateDirectory(drive);
            string common = Util.GetLocalPath() + "IBCOMMON\\";
            string[] keys = { "PortableType", "LocalPortableDrive" };
            string[] previous = keys.Select(k => { string v = string.Empty; service.Util.ReadUserProfile(common, "IBWinElmeRa.ini", ServiceHarness.Section, k, ref v); return v; }).ToArray();
            service.Util.WriteUserProfile(common, "IBWinElmeRa.ini", ServiceHarness.Section, "PortableType", "WifiMap");
            service.Util.WriteUserProfile(common, "IBWinElmeRa.ini", ServiceHarness.Section, "LocalPortableDrive", drive);
            service.Util.SaveWifiDetails(new MapDetails("Office Wi-Fi", "\\\\10.10.10.254\\UsbDisk1", "admin", string.Empty, 1));
            try
            {
                string portable = Path.Combine(drive, "ElmeRaLocal", account.User) + "/";
                string computer = service.Util.GetCompName(account.User);
                GlobalType.StructParams job = account.Job("Backup", "Wi-Fi set", account.SetFile("Wi-Fi set"), portable + computer + "/");
                job.bIsLocalBackup = true;
                job.sPortablePath = portable;

                BackupRestoreResult result = (BackupRestoreResult)service.Run(ApplicationCommands.Backup, job).Last();

                Assert.True(result.Result, result.Errors);
                string uploaded = Path.Combine(service.WifiDevice, "BriveDorLocal", account.User, computer);
                foreach (string file in new[] { note, letter })
                    Assert.Equal(File.ReadAllText(file), File.ReadAllText(uploaded + file));
                Assert.False(File.Exists(uploaded + big));
                Assert.Equal(File.ReadAllBytes(big), File.ReadAllBytes(portable + computer + big));

                // A file the device refuses (the saved password is not its own) is not counted as backed up.
                service.Util.SaveWifiDetails(new MapDetails("Office Wi-Fi", "\\\\10.10.10.254\\UsbDisk1", "admin", "not its own", 1));
                string refused = account.Write("notes/refused.txt", "not taken");
                job = account.Job("Backup", "Wi-Fi set", account.SetFile("Wi-Fi set"), portable + computer + "/");
                job.bIsLocalBackup = true;
                job.sPortablePath = portable;
                service.Run(ApplicationCommands.Backup, job).Last();
                Assert.False(File.Exists(uploaded + refused));
                Assert.Contains(MKeys.MSG_LOG_FILES_BKDUP_NOW + " 0", account.SessionLog(job));
            }
            finally
            {
                for (int i = 0; i < keys.Length; i++)
                    service.Util.WriteUserProfile(common, "IBWinElmeRa.ini", ServiceHarness.Section, keys[i], previous[i]);
            }
        }
    }
}
