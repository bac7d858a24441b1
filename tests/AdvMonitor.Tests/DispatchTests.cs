using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GarviNix.Utility;
using Vim25Api;
using VmwareBackup;
using Xunit;

namespace AdvMonitor.Tests
{
    /// <summary>
    /// Job 1: an advanced backup asked through ADMIN_ADV_FILE is run by its kind. VMware end to end
    /// against the vSphere stand-in; the other kinds to the step that shows they were reached.
    /// </summary>
    [Collection("Service")]
    public class DispatchTests
    {
        private const string Host = "localhost", Port = "443", User = "root", Password = "esx-standin";
        private const long DiskSize = 4 * 1024 * 1024;
        private readonly ServiceFixture service;

        public DispatchTests(ServiceFixture service) { this.service = service; }

        [Fact]
        public void VMware_backup_dumps_the_vm_disk_and_writes_its_backup_ini()
        {
            byte[] disk;
            string backup = SaveVMwareSet("IDVMwareBkset(localhost)", out disk);

            string status = service.Request(backup, "IDVMwareBkset(localhost)", ServiceFixture.TermFile, "VMware", "esx");

            Assert.Equal(Constants.ADMBKPRUNNING, status);
            Assert.Equal(disk, File.ReadAllBytes(Path.Combine(backup, "app01", "web01.vmdk", "web01.vmdk_0")));
            string ini = File.ReadAllText(Path.Combine(backup, "app01", "backup.ini"));
            Assert.Contains("[app01]", ini);
            Assert.Contains("filename=[ds1] app01/web01.vmdk", ini);
            Assert.Matches(@"\[cbt\]\r?\n\[ds1\] app01/web01.vmdk=\S+", ini);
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
            string set = "IDVMwareBkset(localhost)", backup = SaveVMwareSet(set, out disk);
            service.Settings.WriteBackupSetXML(set, service.User, BackupSetType.VMware);
            string now = DateTime.Now.ToString("MM-dd-yyyy H:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            GlobalType.Scheduledval record = new GlobalType.Scheduledval { recordno = "1", BackupsetName = set, Nexttransfer = now, Actualtransfer = now, Frequency = "Immediate",
                Mirroring = "1", destination = "/", mailnoti = "0", username = service.User, ProfileUser = Util.StripSpecialChars(Util.GetCurrentProfilename()) };
            GarviNix.Scheduler.SchBackup schedule = new GarviNix.Scheduler.SchBackup(service.AppPath, service.ExePath);
            // The service runs the engine from its program folder, here the test host's.
            string engine = Path.Combine(service.ExePath, "id_evs.exe");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "id_evs.exe"), engine, true);
            string stored = Path.Combine(storage, service.User, "home") + backup + "/app01/web01.vmdk/web01.vmdk_0";
            GlobalType.Scheduledval first = new GlobalType.Scheduledval();
            int count = 1;
            try
            {
                schedule.WriteSchData(record, service.User);
                for (DateTime deadline = DateTime.Now.AddSeconds(150); DateTime.Now < deadline && (count > 0 || !File.Exists(stored)); System.Threading.Thread.Sleep(500))
                    schedule.LoadSchData(ref first, true, false, false, ref count);
            }
            finally
            {
                File.Delete(engine);
            }

            Assert.Equal(0, count);
            Assert.Equal(disk, File.ReadAllBytes(Path.Combine(backup, "app01", "web01.vmdk", "web01.vmdk_0")));
            Assert.Equal(disk, File.ReadAllBytes(stored));
            string last = string.Empty;
            service.Settings.ReadUserProfile(service.CommonFolder, ServiceFixture.R("IBWINIDRIVEINI"), ServiceFixture.R("ELMERAIDRIVE"), "LastSchBkpset", ref last);
            Assert.Equal(set, last);
        }

        [Theory]
        [InlineData("Exchange Server", "2010", "AdvMonitor.StartExchangeBackup: /bin\\true -", "RUNNING")]
        [InlineData("Exchange Server", "2007", "AdvMonitor.LaunchAdvacnceProcess: /bin\\true", "1")]
        [InlineData("SQL Server", null, "AdvMonitor.StartSQLBackup: IDSQLBkset(SRV01) (2019) 1 database(s)", "FAILED")]
        [InlineData("Hyper-V", null, "AdvMonitor.StartHyperVBackup: IDHyperVBkset (10.0) 1 VM(s)", "FAILED")]
        public void Each_kind_reaches_its_backup(string kind, string exchangeVersion, string traced, string expected)
        {
            service.Common["ExchVersion"] = exchangeVersion ?? string.Empty;
            service.SaveSet("IDSQLBkset(SRV01)", "Server=127.0.0.1,1\r\nUsername=sa\r\nPassword=" + Util.EncryptPwd("pw") + "\r\nLocalPath=" + service.Work + "/sql\r\nBackupType=inc\r\nSelectAll=0\r\nsales");
            service.SaveSet("IDHyperVBkset", service.Work + "/hyperv\r\n0\r\n0\r\nweb01\b\b" + Guid.Empty + "\b1024");
            string source = kind == "SQL Server" ? "IDSQLBkset(SRV01)" : kind == "Hyper-V" ? "IDHyperVBkset" : "-";
            string value = kind == "SQL Server" ? "2019" : kind == "Hyper-V" ? "10.0" : "0";

            string status = service.Request("/bin\\true", source, ServiceFixture.TermFile, kind, value);

            Assert.Equal(expected, status);
            Assert.Contains(traced, service.Trace());
        }

        /// <summary>
        /// A VMware set of one VM with one disk on a vSphere stand-in of its own, saved as its
        /// screen saves it; its backup folder.
        /// </summary>
        private string SaveVMwareSet(string set, out byte[] disk)
        {
            string run = Guid.NewGuid().ToString("N").Substring(0, 6), root = Path.Combine(service.Work, "vim" + run);
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, "inventory.xml"),
                "<Inventory Address='" + Host + "' Port='" + Port + "' Product='VMware ESXi' Version='7.0.3' User='" + User + "' Password='" + Password + "'>" +
                "<Host Address='" + Host + "'><Datastore Name='ds1' Capacity='1073741824'/></Host></Inventory>");
            Environment.SetEnvironmentVariable("VIM_STANDIN_ROOT", root);
            string moref = CreateVm("app01");
            disk = new byte[DiskSize];
            new Random(7).NextBytes(disk);
            File.WriteAllBytes(Path.Combine(root, "ds1", "app01", "web01.vmdk"), disk);
            string backup = Path.Combine(service.Work, "vmbackup" + run);
            service.SaveSet(set, "Server=" + Host + "\r\nPort=" + Port + "\r\nUsername=" + User + "\r\nPassword=\"" + Util.EncryptPwd(Password) +
                "\"\r\nBackupPath=" + backup + "\r\nLoginType=esx\r\nvmcount=1\r\nvm1_datacentre=\r\nvm1_ip=" + Host + "\r\nvm1_name=app01\r\nvm1_vmxpath=[ds1] app01/app01.vmx\r\nvm1_vmref=" + moref +
                "\r\nvm1_size=" + DiskSize + "\r\nVMVersion=7.0.3");
            return backup;
        }

        // A VM made as the split restore makes one, with one disk.
        private static string CreateVm(string name)
        {
            VmwareStreamingClient client = new VmwareStreamingClient();
            VimService vim = null;
            ServiceContent content = null;
            string error = string.Empty;
            VMWARETYPE type = VMWARETYPE.NONE;
            Assert.True(client.GetVmwareServiceInsance(Host, User, Password, Port, ref vim, ref content, ref error, ref type), error);
            Dictionary<string, string> mapped = new Dictionary<string, string>();
            string moref = client.create_vmspecific_splitBackup(ref vim, ref content, name, name, "ds1", new Dictionary<string, long> { { "[ds1] src/web01.vmdk", DiskSize } },
                ref mapped, ref error, new Dictionary<string, string> { { "SCSI controller 0", "LSI Logic" } }, vm_guestid: "otherGuest64", memmoryinmb: 512, targetHost: Host);
            client.CloseVmwareSession(vim, content);
            Assert.NotEqual(string.Empty, moref);
            return moref;
        }
    }
}
