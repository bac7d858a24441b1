using System;
using System.Collections;
using System.IO;
using System.Linq;
using DiscUtils.Streams;
using HyperVStandIn;
using Xunit;

namespace Hyperv.Tests
{
    /// <summary>
    /// vmbackup against the stand-in Hyper-V host (WMI and PowerShell stand-ins beside the test):
    /// a VM with a real VHD, checkpointed and listed as the backup does.
    /// </summary>
    public class HypervHostTests
    {
        private static VirtualMachine AddVm(string name)
        {
            string folder = Path.Combine(HypervFileJobsTests.Work, name);
            Directory.CreateDirectory(folder);
            string disk = Path.Combine(folder, name + ".vhd");
            using (var fs = File.Create(disk))
            using (var vhd = DiscUtils.Vhd.Disk.InitializeDynamic(fs, Ownership.None, 64L << 20))
            {
                vhd.Content.Write(new byte[] { 1, 2, 3, 4 }, 0, 4);
            }
            var vm = new VirtualMachine { Name = name, ConfigurationLocation = folder };
            vm.HardDisks.Add(disk);
            lock (HyperVHost.Sync)
            {
                HyperVHost.VirtualMachines.Add(vm);
            }
            return vm;
        }

        [Fact]
        public void Backup_checkpoint_is_listed_with_its_disk_chain_and_removed()
        {
            VirtualMachine vm = AddVm("web01");
            string baseDisk = vm.HardDisks[0];
            string vmid = vm.Id.ToString().ToUpperInvariant();
            string snapshotName = "";

            vmbackup.CreateSnapshot_list(vm.Name, Path.Combine(HypervFileJobsTests.Work, "web01.ini"), ref snapshotName);

            Assert.StartsWith("BRIVEDOR_web01", snapshotName);
            Assert.Equal("Recovery", vm.Checkpoints.Single().SnapshotType);
            var disks = new Hashtable();
            vmbackup.GetVMMachinesvhdrecursive(vm.Name, vmid, ref disks);
            Assert.Equal(vm.HardDisks[0] + "\u0006", disks[baseDisk]);
            Assert.Equal("9.0", GetVersion(vmid));

            Assert.True(vmbackup.IsRecoveryCheckPointExist(vm.Name, vmid, true));

            Assert.Empty(vm.Checkpoints);
            Assert.Equal(new[] { baseDisk }, vm.HardDisks);
            Assert.False(vmbackup.IsRecoveryCheckPointExist(vm.Name, vmid, false));
        }

        private static string GetVersion(string vmid)
        {
            string error = "";
            string version = vmbackup.get_VmConfigurationVersion(vmid, ref error);
            Assert.Equal("", error);
            return version;
        }
    }
}
