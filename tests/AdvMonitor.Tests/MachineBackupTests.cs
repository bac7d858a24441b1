using System;
using System.IO;
using System.Linq;
using System.Xml;
using DiscUtils;
using DiscUtils.Ntfs;
using GarviNix.BackupRestore;
using GarviNix.Utility;
using Microsoft.Win32;
using Xunit;

namespace AdvMonitor.Tests
{
    /// <summary>
    /// The entire-machine backup of this machine's volume list (drive C a folder, drive E
    /// an NTFS image), asked as an earlier backup of the default set left things: its status,
    /// its count at the server, its metadata archive.
    /// </summary>
    [Collection("Service")]
    public class MachineBackupTests
    {
        private readonly ServiceFixture service;

        public MachineBackupTests(ServiceFixture service) { this.service = service; }

        [Fact]
        public void Volumes_are_snapshotted_checked_and_recorded_for_a_full_backup()
        {
            string c = Path.Combine(service.Work, "c"), e = Path.Combine(service.Work, "e.img");
            Directory.CreateDirectory(Path.Combine(c, "Users"));
            File.WriteAllText(Path.Combine(c, "Users", "notes.txt"), "notes");
            using (FileStream stream = File.Create(e))
            {
                long size = 16 * 1024 * 1024;
                stream.SetLength(size);
                using (NtfsFileSystem ntfs = NtfsFileSystem.Format(stream, "E", Geometry.FromCapacity(size), 0, size / 512))
                using (Stream file = ntfs.OpenFile("data.txt", FileMode.Create, FileAccess.ReadWrite))
                    file.WriteByte(1);
            }
            Environment.SetEnvironmentVariable("WINDOWS_DRIVE_C", c);
            Environment.SetEnvironmentVariable("WINDOWS_DRIVE_E", e);
            Environment.SetEnvironmentVariable("SystemDrive", "/");
            foreach (string name in new[] { "VSS", "swprv" })
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\" + name))
                    key.SetValue("StandInState", name == "VSS" ? "Stopped" : "Running");
            // The last backup of this dedup account: done here, counted at the server, its metadata
            // archive kept.
            service.Settings.WriteUserProfile(service.UserFolder, ServiceFixture.R("IBWINSERVERINI"), ServiceFixture.R("ELMERAIDRIVE"), "IsDedupServer", "1");
            string regPath = @"HKEY_LOCAL_MACHINE", userKey = @"SOFTWARE\" + ServiceFixture.R("IDREGPATH") + "\\" + service.User + "\\";
            Util.WriteIntoRegistry(regPath, userKey, "ENTIRE_MACHINE_BACKUP_STATUS", "1");
            Util.WriteIntoRegistry(regPath, userKey, "DEFAULT_ENTIRE_MACHINE_BACKUP_COUNT", "1");
            string compName = service.Settings.GetCompName(service.User);
            string archive = ServiceFixture.Native(service.UserFolder + "IDACLUpload\\" + compName + "\\IDMachineBackup\\" + Util.GetHostName() + "\\IDMetadata.dat");
            Directory.CreateDirectory(Path.GetDirectoryName(archive));
            using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(archive))
                zip.Save();
            string session = "\\" + service.User + "\\Session\\Backup\\LOGFILE_emb.txt";

            string status = service.Request("-", "IDMachineBkset\b-\b" + AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "\b" + service.User, ServiceFixture.TermFile, "MachineBackup", session);

            // Recorded as a success.
            Assert.Equal(Constants.ADMBKPRUNNING, status);

            // Snapshots of both drives, and the state file with the disk layout and computer.
            string[] snapshots = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'), "globalpath.txt"));
            Assert.Equal(new[] { "C", "E" }, snapshots.Select(l => l.Split('#')[1]));
            Assert.Equal("notes", File.ReadAllText(Path.Combine(snapshots[0].Split('#')[0].TrimEnd('\\'), "Users", "notes.txt")));
            XmlDocument state = new XmlDocument();
            state.Load(ServiceFixture.Native(service.CommonFolder + "state.xml"));
            XmlElement disk = (XmlElement)state.SelectSingleNode("/BriveDorCopyState/Disk");
            Assert.Equal("GPT", disk.GetAttribute("PartitionType"));
            Assert.Equal(new[] { "System", "C:\\", "E:\\" }, disk.SelectNodes("Partition").Cast<XmlElement>().Select(p => p.GetAttribute("PartitionName")));
            Assert.Equal(Util.GetHostName(), state.DocumentElement.GetAttribute("ComputerName"));
            Assert.Equal("Running", Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\VSS").GetValue("StandInState"));
            // The database checks: room for it, and the NTFS volume's file table read (no bitmap
            // error); without a change journal here the backup is full, so the archive goes.
            Assert.Contains("IsEnoughSpaceAvailableForDB:YES", File.ReadAllText(ServiceFixture.Native(service.CommonFolder + "Trace/SystemBackupRestoreTrace.txt")));
            Assert.Equal("SUCCESS", File.ReadAllText(ServiceFixture.Native(EntireMachineBackup.Instance.EnumerationFolderPath + "ntfsReaderProcessError.txt")));
            Assert.Equal(EntireMachineBackupType.Full, EntireMachineBackup.Instance.OperationType);
            Assert.False(File.Exists(archive));
            // Until this backup completes, the next one finds no completed one to follow.
            Assert.Equal("0", Util.ReadFromRegistry(regPath, userKey, "ENTIRE_MACHINE_BACKUP_STATUS").ToString());
            Assert.StartsWith("[HEADER:]", File.ReadAllText(ServiceFixture.Native(service.CommonFolder + session.TrimStart('\\'))));
        }

        /// <summary>An entire-machine set's record (IDMachine): at its time AdvMonitor's entire-machine backup snapshots the volumes; a run without snapshots is recorded failed.</summary>
        [Fact]
        public void An_entire_machine_record_makes_the_snapshots_through_AdvMonitor()
        {
            string c = Path.Combine(service.Work, "sch-c");
            Directory.CreateDirectory(c);
            File.WriteAllText(Path.Combine(c, "plan.txt"), "plan");
            Environment.SetEnvironmentVariable("WINDOWS_DRIVE_C", c);
            Environment.SetEnvironmentVariable("WINDOWS_DRIVE_E", null);
            Environment.SetEnvironmentVariable("WINDOWS_DRIVE_F", null);
            Environment.SetEnvironmentVariable("SystemDrive", "/");
            string list = Path.Combine(service.ExePath, "globalpath.txt");
            File.Delete(list);
            // Without the VSS service no snapshot is made: the run is recorded failed.
            Registry.LocalMachine.DeleteSubKeyTree(@"SYSTEM\CurrentControlSet\Services\VSS", false);
            string trace = ServiceFixture.Native(service.CommonFolder + "Trace/SchedulerTrace.txt");
            Func<string[]> ends = () => File.Exists(trace) ? File.ReadAllLines(trace).Where(l => l.Contains("ScheduleRunner: record 1 ended")).ToArray() : new string[0];
            int before = ends().Length;
            Assert.True(service.RunRecord("IDMachineBkset[Local]", BackupSetType.IDMachine, () => ends().Length > before, "SystemBackUp.exe"));
            Assert.Contains("ended failed,", ends().Last());
            foreach (string name in new[] { "VSS", "swprv" })
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\" + name))
                    key.SetValue("StandInState", "Running");
            File.Delete(list);

            Assert.True(service.RunRecord("IDMachineBkset[Local]", BackupSetType.IDMachine, () => ends().Length > before + 1, "SystemBackUp.exe"));
            Assert.Contains("ended done,", ends().Last());

            string snapshot = File.ReadAllLines(list).Single(l => l.EndsWith("#C")).Split('#')[0];
            Assert.Equal("plan", File.ReadAllText(Path.Combine(snapshot.TrimEnd('\\'), "plan.txt")));
        }

        /// <summary>The snapshot program is not in the folder the command names: the snapshot step ends without snapshots, not waiting on for a result that never comes.</summary>
        [Fact]
        public void Snapshots_end_when_the_snapshot_program_ends_without_a_result()
        {
            string c = Path.Combine(service.Work, "nohelper-c"), folder = Path.Combine(service.Work, "nohelper");
            Directory.CreateDirectory(c);
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("WINDOWS_DRIVE_C", c);
            Environment.SetEnvironmentVariable("WINDOWS_DRIVE_E", null);
            Environment.SetEnvironmentVariable("WINDOWS_DRIVE_F", null);
            Environment.SetEnvironmentVariable("SystemDrive", "/");
            foreach (string name in new[] { "VSS", "swprv" })
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\" + name))
                    key.SetValue("StandInState", "Running");
            GarviNix.DefaultBackupSnapshot.Utility utility = new GarviNix.DefaultBackupSnapshot.Utility(service.AppPath, service.ExePath);
            System.Collections.Generic.Dictionary<string, string> snapshots = null;

            System.Threading.Tasks.Task<bool> run = System.Threading.Tasks.Task.Run(() => utility.CreatSnapshots("IDMachineBkset\b-\b" + folder + "\b" + service.User, "nohelper_term.txt", "nohelper_status.txt", null, out snapshots));

            Assert.True(run.Wait(TimeSpan.FromSeconds(60)));
            Assert.Empty(snapshots);
            Assert.False(File.Exists(Path.Combine(folder, "globalpath.txt")));

            // The service's entire-machine backup from the same folder answers, its snapshots recorded failed.
            Assert.Equal(Constants.ADMBKPRUNNING, service.Request("-", "IDMachineBkset\b-\b" + folder + "\b" + service.User, ServiceFixture.TermFile, "MachineBackup", "\\" + service.User + "\\Session\\Backup\\LOGFILE_emb.txt"));
            Assert.Equal("3", File.ReadAllText(Path.Combine(folder, "globalpath.txt")).Trim());
        }
    }
}
