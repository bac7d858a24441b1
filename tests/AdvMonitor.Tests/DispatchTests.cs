using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GarviNix.Utility;
using HyperVStandIn;
using Vim25Api;
using VmwareBackup;
using Xunit;

namespace AdvMonitor.Tests
{
    /// <summary>
    /// An advanced backup asked through ADMIN_ADV_FILE is run by its kind. VMware and Hyper-V
    /// end to end against their host stand-ins; the other kinds to the step that shows they were reached.
    /// </summary>
    [Collection("Service")]
    public class DispatchTests
    {
        private const string Host = "localhost", Port = "443", User = "root", Password = "esx-standin";
        private const long DiskSize = 4 * 1024 * 1024, Piece = 512L * 1024 * 1024;
        private readonly ServiceFixture service;

        public DispatchTests(ServiceFixture service) { this.service = service; }

        [Fact]
        public void VMware_backup_dumps_the_vm_disk_writes_its_backup_ini_and_then_takes_only_the_changes()
        {
            byte[] disk;
            string backup = SaveVMwareSet("IDVMwareBkset(localhost)", out disk, Piece + DiskSize), dump = Path.Combine(backup, "app01", "web01.vmdk");

            string status = service.Request(backup, "IDVMwareBkset(localhost)", ServiceFixture.TermFile, "VMware", "esx");

            Assert.Equal(Constants.ADMBKPRUNNING, status);
            Assert.Equal(Hash(disk), Restored(dump));
            string ini = File.ReadAllText(Path.Combine(backup, "app01", "backup.ini"));
            Assert.Contains("[app01]", ini);
            Assert.Contains("filename=[ds1] app01/web01.vmdk", ini);
            Assert.Matches(@"\[cbt\]\r?\n\[ds1\] app01/web01.vmdk=\S+", ini);

            // The next run of the unchanged VM copies nothing; after a change it takes the incremental (-inc)
            // over the earlier pieces, and the set restores whole.
            string split = Path.Combine(dump, "web01.vmdk_1");
            string trace = Path.Combine(Path.GetDirectoryName(typeof(VmwareStreamingClient).Assembly.Location), "bin 6.5", "StreamingManagerTrace.txt");
            File.Delete(split);
            Assert.Equal(Constants.ADMBKPRUNNING, service.Request(backup, "IDVMwareBkset(localhost)", ServiceFixture.TermFile, "VMware", "esx"));
            Assert.False(File.Exists(split));
            disk[disk.Length - 1] ^= 0xff;
            File.WriteAllBytes(Path.Combine(Environment.GetEnvironmentVariable("VIM_STANDIN_ROOT"), "ds1", "app01", "web01.vmdk"), disk);
            Assert.Equal(Constants.ADMBKPRUNNING, service.Request(backup, "IDVMwareBkset(localhost)", ServiceFixture.TermFile, "VMware", "esx"));
            Assert.Equal(Hash(disk), Restored(dump));
            Assert.Contains(" -split -inc ", File.ReadLines(trace).Last(l => l.Contains("commandline operation for backup")));
        }

        /// <summary>
        /// The scheduler's run-now (an Immediate record) of an online VMware set: the service's
        /// runner hands it to AdvMonitor, backs the dump up to the account and removes the record.
        /// </summary>
        [Fact]
        public void An_immediate_record_of_a_VMware_set_runs_through_AdvMonitor_and_its_dump_reaches_the_account()
        {
            string storage = Path.Combine(service.Work, "storage");
            Environment.SetEnvironmentVariable("ENGINE_STANDIN_ROOT", storage);
            byte[] disk;
            string set = "IDVMwareBkset(localhost)", backup = SaveVMwareSet(set, out disk, Piece + DiskSize);
            string stored = Path.Combine(storage, service.User, "home") + backup + "/app01/web01.vmdk";

            // The service runs the engine from its program folder, here the test host's.
            Assert.True(service.RunRecord(set, BackupSetType.VMware, () => File.Exists(stored + "/web01.vmdk_1"), "id_evs.exe"));

            Assert.Equal(Hash(disk), Restored(stored));
            string last = string.Empty;
            service.Settings.ReadUserProfile(service.CommonFolder, ServiceFixture.R("IBWINIDRIVEINI"), ServiceFixture.R("ELMERAIDRIVE"), "LastSchBkpset", ref last);
            Assert.Equal(set, last);

            // After a change the incremental's piece reaches the account, and the set restores whole from there.
            disk[disk.Length - 1] ^= 0xff;
            File.WriteAllBytes(Path.Combine(Environment.GetEnvironmentVariable("VIM_STANDIN_ROOT"), "ds1", "app01", "web01.vmdk"), disk);
            Assert.True(service.RunRecord(set, BackupSetType.VMware, () => true, "id_evs.exe"));
            Assert.Equal(Hash(disk), Restored(stored));
        }

        /// <summary>
        /// The disk image panel's Schedule Now of a local set (drive E to target drive F, as the
        /// panel saves it): at its time the service's runner has the drive imaged through AdvMonitor;
        /// then the HDD tab's system image set (disk 1, whose drive is E) has the disk imaged, and
        /// fails once its disk 2's drive is gone; with drive F gone the drive's set fails too.
        /// </summary>
        [Fact]
        public void A_disk_image_record_makes_the_image_and_its_backup_ini_on_the_target_drive()
        {
            string drive = Path.Combine(service.Work, "sch-e.vol"), target = Path.Combine(service.Work, "sch-f"), folder = Path.Combine(target, "IDDriveImage");
            byte[] data = new byte[64 * 1024];
            new Random(9).NextBytes(data);
            File.WriteAllBytes(drive, data);
            Directory.CreateDirectory(target);
            Environment.SetEnvironmentVariable("WINDOWS_DRIVE_E", drive);
            Environment.SetEnvironmentVariable("WINDOWS_DRIVE_F", target);
            string set = Constants.DISKIMG_BKPSET + "[Local]";
            service.Settings.WriteBackupSetContent(set, service.User, new[] { "E:\\|\\\\?\\Volume{0e5b1f6c-9d3a-4f6e-8a51-3c2b7d4e9f10}\\" });
            service.SaveSet(set, "LocalPath=F:\\\r\nTargetPath=\r\nEncrypt=0");

            Assert.True(service.RunRecord(set, BackupSetType.Drive, () => File.Exists(Path.Combine(folder, "Backup.ini")), "id_diskimage.exe"));

            Assert.Equal(data, File.ReadAllBytes(Path.Combine(folder, "E.img")));
            Assert.Contains("BackupStatus=Success", File.ReadAllText(Path.Combine(folder, "Backup.ini")));

            Environment.SetEnvironmentVariable("WINDOWS_DISK_1", "E");
            set = Constants.DISKIMG_BKPSET_HDD + "[Local]";
            service.Settings.WriteBackupSetContent(set, service.User, new[] { "1" });
            service.SaveSet(set, "LocalPath=F:\\\r\nTargetPath=\r\nEncrypt=0");
            Assert.True(service.RunRecord(set, BackupSetType.Drive, () => File.Exists(Path.Combine(folder, "DiskImage[1].img")), "id_diskimage.exe"));
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(folder, "DiskImage[1].img")));
            Assert.Contains("SystemImageBackup=true", File.ReadAllText(Path.Combine(folder, "Backup.ini")));

            // Disks 1 and 2 after disk 2's drive is gone, an earlier file set's counts left: the run is
            // recorded failed, and its report reads an unexpected error (its Failed tag) and no counts.
            Environment.SetEnvironmentVariable("WINDOWS_DISK_2", "G");
            service.Settings.WriteBackupSetContent(set, service.User, new[] { "1", "2" });
            string ini = ServiceFixture.R("IBWINIDRIVEINI"), section = ServiceFixture.R("ELMERAIDRIVE"), trace = ServiceFixture.Native(service.CommonFolder + "Trace/SchedulerTrace.txt");
            foreach (string key in new[] { "CONSIDERCNT", "BACKEDUPCNT" })
                service.Settings.WriteUserProfile(service.CommonFolder, ini, section, key, "8");
            Func<string[]> ends = () => File.Exists(trace) ? File.ReadAllLines(trace).Where(l => l.Contains("ScheduleRunner: record 1 ended")).ToArray() : new string[0];
            int before = ends().Length;
            Assert.True(service.RunRecord(set, BackupSetType.Drive, () => ends().Length > before, "id_diskimage.exe"));
            Assert.Contains("ended failed,", ends().Last());
            Func<string, string> common = key => { string value = string.Empty; service.Settings.ReadUserProfile(service.CommonFolder, ini, section, key, ref value); return value; };
            Assert.Equal(new[] { "3", "", "" }, new[] { common("ABORT_REASON_sch"), common("CONSIDERCNT"), common("BACKEDUPCNT") });

            // Target drive F moved away: the run is recorded failed, and nothing lands in the service's folder.
            Environment.SetEnvironmentVariable("WINDOWS_DRIVE_F", target + "-moved");
            before = ends().Length;
            Assert.True(service.RunRecord(Constants.DISKIMG_BKPSET + "[Local]", BackupSetType.Drive, () => ends().Length > before, "id_diskimage.exe"));
            Assert.Contains("ended failed,", ends().Last());
            Assert.False(Directory.Exists(Path.Combine(Environment.CurrentDirectory, "F:")));
        }

        /// <summary>
        /// An online disk image set whose dump holds a file the engine refuses (a name with a line
        /// break, which the engine's file list splits): the image reaches the account, and the run
        /// is recorded failed.
        /// </summary>
        [Fact]
        public void A_server_set_run_whose_files_the_engine_refuses_is_recorded_failed()
        {
            Environment.SetEnvironmentVariable("ENGINE_STANDIN_ROOT", Path.Combine(service.Work, "storage"));
            string drive = Path.Combine(service.Work, "ref-e.vol"), target = Path.Combine(service.Work, "ref-f");
            File.WriteAllBytes(drive, new byte[4096]);
            Directory.CreateDirectory(Path.Combine(target, "IDDriveImage"));
            File.WriteAllText(Path.Combine(target, "IDDriveImage", "old\nimage.img"), "a name the engine's list splits");
            Environment.SetEnvironmentVariable("WINDOWS_DRIVE_E", drive);
            service.Settings.WriteBackupSetContent(Constants.DISKIMG_BKPSET, service.User, new[] { "E:\\|" });
            Environment.SetEnvironmentVariable("WINDOWS_DRIVE_F", target);
            service.SaveSet(Constants.DISKIMG_BKPSET, "LocalPath=F:\\");
            string trace = ServiceFixture.Native(service.CommonFolder + "Trace/SchedulerTrace.txt");
            Func<string[]> ends = () => File.Exists(trace) ? File.ReadAllLines(trace).Where(l => l.Contains("ScheduleRunner: record 1 ended")).ToArray() : new string[0];
            int before = ends().Length;

            Assert.True(service.RunRecord(Constants.DISKIMG_BKPSET, BackupSetType.Drive, () => ends().Length > before, "id_diskimage.exe", "id_evs.exe"));

            Assert.True(File.Exists(Path.Combine(target, "IDDriveImage", "E.img")));
            Assert.True(File.Exists(Path.Combine(service.Work, "storage", service.User, "home") + target + "/IDDriveImage/E.img"));
            Assert.Contains("ended failed,", ends().Last());
        }

        /// <summary>
        /// An online Exchange set's record (the Exchange screen's destination and database list): the
        /// helper beside the service dumps the database into the destination, and the dump reaches the account.
        /// </summary>
        [Fact]
        public void An_exchange_record_dumps_its_databases_into_its_destination_and_the_account()
        {
            string ini = ServiceFixture.R("IBWINIDRIVEINI"), section = ServiceFixture.R("ELMERAIDRIVE"), destination = Path.Combine(service.Work, "exbackup"), root = Path.Combine(service.Work, "exchange");
            string stored = Path.Combine(service.Work, "storage", service.User, "home") + destination + "/DB01/DB01.edb";
            Environment.SetEnvironmentVariable("ENGINE_STANDIN_ROOT", Path.Combine(service.Work, "storage"));
            ExchangeStandIn.Organization.Install(root, typeof(ExchangeStandIn.Organization).Assembly.Location);
            Environment.SetEnvironmentVariable("PATH", Path.Combine(root, "System32") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WindowsApplication4.exe"), Path.Combine(service.ExePath, Constants.EXCH_2010_EXE), true);
            File.WriteAllText(Path.Combine(service.ExePath, "IBLocalAppPath.txt"), ServiceFixture.Native(service.AppPath));
            service.Settings.WriteUserProfile(service.CommonFolder, ini, section, "ExchVersion", "2010");
            service.Settings.WriteUserProfile(service.CommonFolder, ini, section, "APIEXCHANGE_ONLINE", destination);
            File.WriteAllText(ServiceFixture.Native(service.CommonFolder + "Online_TmpExchangeBackupSet.txt"), "DB01");

            Assert.True(service.RunRecord(Constants.EXCH_BKPSET, BackupSetType.Exchange_mailbox, () => File.Exists(stored),
                "id_evs.exe", "ExchangeStandIn.exe", "Kernel32StandIn.dll", "System.Management.Automation.dll"));

            string edb = File.ReadAllText(ExchangeStandIn.Organization.LocalPath(root, "D:\\ExchangeDatabases\\DB01\\DB01.edb"));
            Assert.Equal(edb, File.ReadAllText(Path.Combine(destination, "DB01", "DB01.edb")));
            Assert.Equal(edb, File.ReadAllText(stored));
        }

        [Theory]
        [InlineData("Exchange Server", "2010", "AdvMonitor.StartExchangeBackup: /bin\\true -", "RUNNING")]
        [InlineData("Exchange Server", "2007", "AdvMonitor.LaunchAdvacnceProcess: /bin\\true", "1")]
        [InlineData("SQL Server", null, "AdvMonitor.StartSQLBackup: IDSQLBkset(SRV01) (2019) 1 database(s)", "FAILED")]
        public void Each_kind_reaches_its_backup(string kind, string exchangeVersion, string traced, string expected)
        {
            service.Common["ExchVersion"] = exchangeVersion ?? string.Empty;
            service.SaveSet("IDSQLBkset(SRV01)", "Server=127.0.0.1,1\r\nUsername=sa\r\nPassword=" + Util.EncryptPwd("pw") + "\r\nLocalPath=" + service.Work + "/sql\r\nBackupType=inc\r\nSelectAll=0\r\nsales");
            string source = kind == "SQL Server" ? "IDSQLBkset(SRV01)" : "-";
            string value = kind == "SQL Server" ? "2019" : "0";

            string status = service.Request("/bin\\true", source, ServiceFixture.TermFile, kind, value);

            Assert.Equal(expected, status);
            Assert.Contains(traced, service.Trace());
        }

        [Fact]
        public void HyperV_full_then_incremental_backup_holds_each_change_and_restores_in_place_and_as_a_new_vm()
        {
            string hyperv = typeof(Hyperv.vmbackup).Assembly.Location, exeFolder = Path.GetDirectoryName(hyperv);
            // vmbackup's data folder (IBLocalService.txt beside Hyperv.dll, as the client writes
            // it beside the programs); its helpers by MONO_PATH and net.exe on the PATH.
            File.WriteAllText(Path.Combine(exeFolder, "IBLocalService.txt"), ServiceFixture.Native(service.AppPath));
            Environment.SetEnvironmentVariable("MONO_PATH", exeFolder);
            Environment.SetEnvironmentVariable("PATH", exeFolder + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            // A VM with two disks: the first 64 MB (its file some 4 MB), the second 32 MB.
            var vm = new VirtualMachine { Name = "hv01" };
            vm.ConfigurationLocation = HyperVHost.Normalize(Path.Combine(service.Work, "hv01-host"));
            Directory.CreateDirectory(vm.ConfigurationLocation);
            string[] disks = { vm.ConfigurationLocation + "\\hv01.vhd", vm.ConfigurationLocation + "\\hv01data.vhd" };
            HyperVHost.CreateDisk(disks[0], 64L << 20);
            HyperVHost.CreateDisk(disks[1], 32L << 20);
            WriteDisk(disks[0], 0, 1);
            WriteDisk(disks[1], 1L << 20, 2);
            vm.AddHardDisk(disks[0]);
            vm.AddHardDisk(disks[1]);
            HyperVHost.Register(vm);
            string id = vm.Id.ToString().ToUpperInvariant(), backup = Path.Combine(service.Work, "hvbackup"), folder = Path.Combine(backup, "hv01_" + id);
            service.SaveSet("IDHyperVBkset", backup + "\r\n0\r\n0\r\nhv01\b\b" + id + "\b" + (96L << 20));
            // The VM list's version text (configuration 9.0) where the decimal separator is a comma.
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try { Assert.Equal("Windows Server 2019", GarviNix.AdvanceBackup.HyperV.HyperVUtil.GetVMMachines(@"\root\virtualization\v2").Single(v => v.VMID == id).Config); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }

            Assert.Equal(Constants.ADMBKPRUNNING, service.Request(backup, "IDHyperVBkset", ServiceFixture.TermFile, "Hyper-V", "10.0"));
            Assert.True(new FileInfo(disks[0]).Length < (20L << 20));
            WriteDisk(disks[0], 20L << 20, 3);
            WriteDisk(disks[1], 8L << 20, 4);
            Assert.Equal(Constants.ADMBKPRUNNING, service.Request(backup, "IDHyperVBkset", ServiceFixture.TermFile, "Hyper-V", "10.0"));

            Assert.Equal("1", Hyperv.vmbackup.readini(Path.Combine(folder, "Hypervbackup.ini"), id, "Backupcount", ""));
            long[] at = { 0, 20L << 20, 1L << 20, 8L << 20 };
            byte[][] host = { ReadDisk(disks[0], at[0]), ReadDisk(disks[0], at[1]), ReadDisk(disks[1], at[2]), ReadDisk(disks[1], at[3]) };
            Assert.Equal(host, new[] { ReadDisk(Path.Combine(folder, "hv01.vhd"), at[0]), ReadDisk(Path.Combine(folder, "hv01.vhd"), at[1]),
                ReadDisk(Path.Combine(folder, "hv01data.vhd"), at[2]), ReadDisk(Path.Combine(folder, "hv01data.vhd"), at[3]) });

            // Restore in place, as the restore screen asks it (RestoreHyperV), over later changes.
            WriteDisk(disks[0], 20L << 20, 5);
            WriteDisk(disks[1], 8L << 20, 6);
            Assert.True(new Hyperv.vmbackup().vm_restore("hv01", id, folder));
            VirtualMachine restored = HyperVHost.Find(id);
            Assert.Equal(host, new[] { ReadDisk(restored.HardDrives[0].Path, at[0]), ReadDisk(restored.HardDrives[0].Path, at[1]),
                ReadDisk(restored.HardDrives[1].Path, at[2]), ReadDisk(restored.HardDrives[1].Path, at[3]) });

            // Express restore as a new VM, with the wizard's choices as the screen writes them
            // (RestoreHyperVExpress): the machine by the name of the folder the backup wrote.
            HyperVHost.VirtualHardDiskPath = HyperVHost.Normalize(Path.Combine(service.Work, "hv-storage")) + "\\";
            Directory.CreateDirectory(HyperVHost.VirtualHardDiskPath);
            string wizard = Path.Combine(service.Work, "HyperVRestoreWizard.ini");
            File.WriteAllText(wizard, "[Streaming]\r\nrestoreType=VirtualEnvironment\r\nBehaviourOptions=PowerOffAndRestore\r\nPowerOnAfterRestore=False\r\n" +
                "OverwriteExistingVMs=False\r\n[SelectedVM]\r\nhv01_" + id + "=hv01-copy\r\n");
            Assert.True(new Hyperv.vmbackup().ExpressVMRestore("hv01_" + id, id, folder, wizard));
            VirtualMachine copy = HyperVHost.Find("hv01-copy");
            string[] copies = copy.HardDrives.Select(d => d.Path).OrderBy(p => p.Contains("data")).ToArray();
            Assert.Equal(host, new[] { ReadDisk(copies[0], at[0]), ReadDisk(copies[0], at[1]), ReadDisk(copies[1], at[2]), ReadDisk(copies[1], at[3]) });
        }

        /// <summary>Writes 4 KB made from seed into a disk (through its parents, as the guest sees it).</summary>
        private static void WriteDisk(string vhd, long at, byte seed)
        {
            using (var disk = new DiscUtils.Vhd.Disk(vhd, FileAccess.ReadWrite))
            {
                disk.Content.Position = at;
                disk.Content.Write(Enumerable.Range(0, 4096).Select(i => (byte)(i * seed + seed)).ToArray(), 0, 4096);
            }
        }

        private static byte[] ReadDisk(string vhd, long at)
        {
            using (var disk = new DiscUtils.Vhd.Disk(vhd, FileAccess.Read))
            {
                byte[] data = new byte[4096];
                disk.Content.Position = at;
                for (int read = 0; read < data.Length;)
                    read += disk.Content.Read(data, read, data.Length - read);
                return data;
            }
        }

        /// <summary>
        /// A VMware set of one VM with one disk on a vSphere stand-in of its own, saved as its
        /// screen saves it; its backup folder.
        /// </summary>
        private string SaveVMwareSet(string set, out byte[] disk, long size)
        {
            string run = Guid.NewGuid().ToString("N").Substring(0, 6), root = Path.Combine(service.Work, "vim" + run);
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, "inventory.xml"),
                "<Inventory Address='" + Host + "' Port='" + Port + "' Product='VMware ESXi' Version='7.0.3' User='" + User + "' Password='" + Password + "'>" +
                "<Host Address='" + Host + "'><Datastore Name='ds1' Capacity='1073741824'/></Host></Inventory>");
            Environment.SetEnvironmentVariable("VIM_STANDIN_ROOT", root);
            string moref = CreateVm("app01", size);
            disk = new byte[size];
            new Random(7).NextBytes(disk);
            File.WriteAllBytes(Path.Combine(root, "ds1", "app01", "web01.vmdk"), disk);
            string backup = Path.Combine(service.Work, "vmbackup" + run);
            service.SaveSet(set, "Server=" + Host + "\r\nPort=" + Port + "\r\nUsername=" + User + "\r\nPassword=\"" + Util.EncryptPwd(Password) +
                "\"\r\nBackupPath=" + backup + "\r\nLoginType=esx\r\nvmcount=1\r\nvm1_datacentre=\r\nvm1_ip=" + Host + "\r\nvm1_name=app01\r\nvm1_vmxpath=[ds1] app01/app01.vmx\r\nvm1_vmref=" + moref +
                "\r\nvm1_size=" + size + "\r\nVMVersion=7.0.3");
            return backup;
        }

        /// <summary>The disk restored from a folder of pieces into a new VM (piece n at n splits), hashed.</summary>
        private static string Restored(string pieces)
        {
            string vm = "restored" + Guid.NewGuid().ToString("N").Substring(0, 6), moref = CreateVm(vm, DiskSize);
            foreach (string piece in Directory.GetFiles(pieces))
                Assert.False(new VmwareStreamingClient().Restorevm(Host, User, Password, piece, moref, "[ds1] " + vm + "/web01.vmdk", long.Parse(piece.Substring(piece.LastIndexOf('_') + 1)), Piece));
            return Hash(File.ReadAllBytes(Path.Combine(Environment.GetEnvironmentVariable("VIM_STANDIN_ROOT"), "ds1", vm, "web01.vmdk")));
        }

        private static string Hash(byte[] data) { return Convert.ToBase64String(System.Security.Cryptography.MD5.Create().ComputeHash(data)); }

        // A VM made as the split restore makes one, with one disk.
        private static string CreateVm(string name, long size)
        {
            VmwareStreamingClient client = new VmwareStreamingClient();
            VimService vim = null;
            ServiceContent content = null;
            string error = string.Empty;
            VMWARETYPE type = VMWARETYPE.NONE;
            Assert.True(client.GetVmwareServiceInsance(Host, User, Password, Port, ref vim, ref content, ref error, ref type), error);
            Dictionary<string, string> mapped = new Dictionary<string, string>();
            string moref = client.create_vmspecific_splitBackup(ref vim, ref content, name, name, "ds1", new Dictionary<string, long> { { "[ds1] src/web01.vmdk", size } },
                ref mapped, ref error, new Dictionary<string, string> { { "SCSI controller 0", "LSI Logic" } }, vm_guestid: "otherGuest64", memmoryinmb: 512, targetHost: Host);
            client.CloseVmwareSession(vim, content);
            Assert.NotEqual(string.Empty, moref);
            return moref;
        }
    }
}
