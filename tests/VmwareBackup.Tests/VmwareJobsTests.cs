using System.Collections.Generic;
using System.IO;
using System.Linq;
using Vim25Api;
using Xunit;

namespace VmwareBackup.Tests
{
    public class VmwareJobsTests : IClassFixture<VmwareHost>
    {
        private readonly VmwareHost host;

        public VmwareJobsTests(VmwareHost host) { this.host = host; }

        [Fact]
        public void LogInAndListVmsHostsAndDatastores()
        {
            VmwareStreamingClient client = new VmwareStreamingClient();
            List<VmwareStreamingClient.VirtualMachineInfo> vms = new List<VmwareStreamingClient.VirtualMachineInfo>();
            string error = string.Empty, version = string.Empty;
            VMWARETYPE type = VMWARETYPE.NONE;
            client.GetVMwaremachines(VmwareHost.Address, VmwareHost.User, VmwareHost.Password, VmwareHost.Port, ref vms, ref error, ref version, ref type);
            Assert.Equal(string.Empty, error);
            Assert.Equal(VMWARETYPE.ESXI, type);
            Assert.Equal("7.0.3", version);
            VmwareStreamingClient.VirtualMachineInfo web01 = vms.Single(vm => vm.strVMName == "web01");
            Assert.Equal(VmwareHost.DiskSize, web01.strVMSize);
            Assert.Equal("[ds1] web01/web01.vmx", web01.strVMXPath);

            List<string> hosts = new List<string>();
            client.GetVcenterHostList(VmwareHost.Address, VmwareHost.User, VmwareHost.Password, VmwareHost.Port, ref hosts, ref error);
            Assert.Equal(new[] { VmwareHost.Address }, hosts);

            List<VmwareStreamingClient.SplitDataStoreInfo> datastores = new List<VmwareStreamingClient.SplitDataStoreInfo>();
            client.GetDataStore(VmwareHost.Address, VmwareHost.User, VmwareHost.Password, VmwareHost.Port, ref datastores, ref error);
            VmwareStreamingClient.SplitDataStoreInfo ds1 = datastores.Single();
            Assert.Equal("ds1", ds1.dataStoreName);
            Assert.True(ds1.freeSpace <= ds1.capacity - VmwareHost.DiskSize);

            List<VmwareStreamingClient.VirtualMachineInfo> none = new List<VmwareStreamingClient.VirtualMachineInfo>();
            client.GetVMwaremachines(VmwareHost.Address, VmwareHost.User, "wrong", VmwareHost.Port, ref none, ref error, ref version, ref type);
            Assert.Contains("incorrect user name or password", error);
            Assert.Empty(none);

            error = string.Empty;
            client.GetVMwaremachines(VmwareHost.Address, VmwareHost.User, VmwareHost.Password, "444", ref none, ref error, ref version, ref type);
            Assert.Contains("Unable to connect to the remote server", error);
        }
    

        [Fact]
        public void BackUpVmInSplitsThenChangedAreas()
        {
            BackupRun run = host.BackUpWeb01();

            Assert.True(run.FullBackedUp);
            Assert.False(run.PasswordFileLeft);
            Assert.True(run.FullSnapshot.isCbtEnabled);
            Assert.True(run.FullSnapshot.isSnapshotDeleted);
            string[] full = Enumerable.Range(0, 4).Select(n => Path.Combine(run.Full, "web01.vmdk_" + n)).ToArray();
            Assert.Equal(full.OrderBy(f => f), Directory.GetFiles(run.Full, "web01.vmdk_*").OrderBy(f => f));
            Assert.Equal(run.FullDisk, full.SelectMany(File.ReadAllBytes).ToArray());

            Assert.True(run.ChangesFound);
            Assert.Equal("\t2097152\t65536", run.ChangedAreas.Trim('\r', '\n'));
            Assert.True(run.IncrementalBackedUp);
            string changed = Path.Combine(run.Incremental, "web01.vmdk_2");
            Assert.Equal(new[] { changed }, Directory.GetFiles(run.Incremental));
            Assert.Equal(run.IncrementalDisk.Skip(2 * (int)VmwareHost.SplitSize).Take((int)VmwareHost.SplitSize), File.ReadAllBytes(changed));
        }

        [Fact]
        public void RestoreVmFromBackupIniAndPowerOn()
        {
            BackupRun run = host.BackUpWeb01();
            VmwareStreamingClient client = new VmwareStreamingClient();
            string backedUp = Path.Combine(run.Full, "web01.vmdk");
            Dictionary<string, string> mapped = new Dictionary<string, string>();
            string moref = string.Empty, error = string.Empty;
            Assert.True(client.Get_Vm_For_Restore(VmwareHost.Address, VmwareHost.User, VmwareHost.Password, VmwareHost.Port, "web01", Path.Combine(run.Full, "backup.ini"),
                "web01-restored", ref moref, new Dictionary<string, long> { { backedUp, VmwareHost.DiskSize } }, "ds1", ref error, ref mapped, new StreamingRestoreSettings()), error);
            Assert.Equal("[ds1] web01-restored/web01.vmdk", mapped[backedUp]);

            foreach (string split in Directory.GetFiles(run.Full, "web01.vmdk_*").Concat(Directory.GetFiles(run.Incremental)))
                Assert.False(client.Restorevm(VmwareHost.Address, VmwareHost.User, VmwareHost.Password, split, moref, mapped[backedUp], long.Parse(split.Substring(split.LastIndexOf('_') + 1)), VmwareHost.SplitSize));
            Assert.False(File.Exists(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "bin 6.5", "psd.txt")));
            VimService service = null;
            ServiceContent sic = null;
            VMWARETYPE type = VMWARETYPE.NONE;
            Assert.True(client.GetVmwareServiceInsance(VmwareHost.Address, VmwareHost.User, VmwareHost.Password, VmwareHost.Port, ref service, ref sic, ref error, ref type));
            Assert.True(client.PowerOnVm(ref service, sic, new ManagedObjectReference { type = "VirtualMachine", Value = moref }));
            client.CloseVmwareSession(service, sic);

            Assert.Equal(run.IncrementalDisk, File.ReadAllBytes(host.DiskFile("web01-restored")));
            // With the disk already in the map the configuration can't be built, and no VM is made.
            Assert.False(client.Get_Vm_For_Restore(VmwareHost.Address, VmwareHost.User, VmwareHost.Password, VmwareHost.Port, "web01", Path.Combine(run.Full, "backup.ini"),
                "web01-again", ref moref, new Dictionary<string, long> { { backedUp, VmwareHost.DiskSize } }, "ds1", ref error, ref mapped, new StreamingRestoreSettings()));
            List<VmwareStreamingClient.VirtualMachineInfo> vms = new List<VmwareStreamingClient.VirtualMachineInfo>();
            string version = string.Empty;
            client.GetVMwaremachines(VmwareHost.Address, VmwareHost.User, VmwareHost.Password, VmwareHost.Port, ref vms, ref error, ref version, ref type);
            Assert.True(vms.Single(vm => vm.strVMName == "web01-restored").isVmOn);
            Assert.DoesNotContain(vms, vm => vm.strVMName == "web01-again");
        }

        [Fact]
        public void RemoveVmAndItsFiles()
        {
            string scratch = host.CreateVm("scratch", "VirtualVmxnet3");
            VmwareStreamingClient client = new VmwareStreamingClient();
            VimService service = null;
            ServiceContent sic = null;
            string error = string.Empty;
            VMWARETYPE type = VMWARETYPE.NONE;
            Assert.True(client.GetVmwareServiceInsance(VmwareHost.Address, VmwareHost.User, VmwareHost.Password, VmwareHost.Port, ref service, ref sic, ref error, ref type));
            VirtualMachineConfigInfo config = (VirtualMachineConfigInfo)client.GetDynamicProperty(ref service, ref sic, new ManagedObjectReference { type = "VirtualMachine", Value = scratch }, "config");
            client.CloseVmwareSession(service, sic);
            Assert.Equal(new[] { typeof(VirtualE1000), typeof(VirtualVmxnet3) }, config.hardware.device.OfType<VirtualEthernetCard>().Select(card => card.GetType()));
            Vmware vmware = new Vmware();
            vmware.VMPowerState("scratch", VmwareHost.Address, VmwareHost.User, VmwareHost.Password, VmwareHost.Port, false);
            vmware.VMPowerState("scratch", VmwareHost.Address, VmwareHost.User, VmwareHost.Password, VmwareHost.Port, true);
            Assert.True(File.Exists(Path.Combine(host.Root, "ds1", "scratch", "vmware.log")));

            Assert.True(vmware.FindAndRemoveVM(VmwareHost.Address, VmwareHost.User, VmwareHost.Password, VmwareHost.Port, "scratch", string.Empty));

            Assert.False(Directory.Exists(Path.Combine(host.Root, "ds1", "scratch")));
            Assert.False(vmware.CLONE_MOREF_all(VmwareHost.Address, VmwareHost.User, VmwareHost.Password, VmwareHost.Port, null, null).ContainsKey("scratch"));
        }
    

        [Fact]
        public void RestoreOntoExistingVmFollowsTheSettings()
        {
            string target = host.CreateVm("target");
            Vmware vmware = new Vmware();
            vmware.VMPowerState("target", VmwareHost.Address, VmwareHost.User, VmwareHost.Password, VmwareHost.Port, false);
            VmwareStreamingClient client = new VmwareStreamingClient();
            Dictionary<string, long> backedUp = new Dictionary<string, long> { { "backup/target/web01.vmdk", VmwareHost.DiskSize } };
            StreamingRestoreSettings settings = new StreamingRestoreSettings();
            Dictionary<string, string> mapped = new Dictionary<string, string>();
            string moref = string.Empty, error = string.Empty;

            Assert.False(client.Get_Vm_For_Restore(VmwareHost.Address, VmwareHost.User, VmwareHost.Password, VmwareHost.Port, "target", "unused.ini", "target", ref moref, backedUp, "ds1", ref error, ref mapped, settings));
            Assert.Equal("Restoring to existing virtual machine is failed, as overwriting virtual machine is disabled", error);

            settings.overWriteExistingVM = true;
            Assert.False(client.Get_Vm_For_Restore(VmwareHost.Address, VmwareHost.User, VmwareHost.Password, VmwareHost.Port, "target", "unused.ini", "target", ref moref, backedUp, "ds1", ref error, ref mapped, settings));
            Assert.Equal("Restoring to powered on virtual machine failed", error);

            settings.powerOffAndContinue = true;
            error = string.Empty;
            Assert.True(client.Get_Vm_For_Restore(VmwareHost.Address, VmwareHost.User, VmwareHost.Password, VmwareHost.Port, "target", "unused.ini", "target", ref moref, backedUp, "ds1", ref error, ref mapped, settings), error);
            Assert.Equal(target, moref);
            Assert.Equal("[ds1] target/web01.vmdk", mapped["backup/target/web01.vmdk"]);
            Assert.True(vmware.FindAndRemoveVM(VmwareHost.Address, VmwareHost.User, VmwareHost.Password, VmwareHost.Port, "target", target));
        }
    }
}
