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
        /// <summary>
        /// A generation 2 VM on the stand-in host, in its own folder (paths as a Windows host
        /// shows them): a 64 MB VHD with data at 0 and 1 MB, a network adapter on the default
        /// switch, and the firmware boot order Windows Boot Manager, disk, network.
        /// </summary>
        internal static VirtualMachine AddVm(string name)
        {
            var vm = new VirtualMachine { Name = name };
            vm.ConfigurationLocation = HyperVHost.Normalize(Path.Combine(HypervFileJobsTests.Work, name + "-" + vm.Id.ToString("N").Substring(0, 8)));
            Directory.CreateDirectory(vm.ConfigurationLocation);
            string disk = vm.ConfigurationLocation + "\\" + name + ".vhd";
            using (var fs = File.Create(disk))
            using (DiscUtils.Vhd.Disk.InitializeDynamic(fs, Ownership.None, 64L << 20))
            {
            }
            WriteDisk(disk, 0, 1);
            WriteDisk(disk, 1L << 20, 2);
            vm.BootOrder.Add(new BootEntry { BootType = "File", Description = "Windows Boot Manager", FirmwarePath = @"\EFI\Microsoft\Boot\bootmgfw.efi" });
            vm.AddHardDisk(disk);
            vm.NetworkAdapters.Add(new NetworkAdapter { SwitchName = "Default Switch" });
            vm.BootOrder.Add(new BootEntry { BootType = "Network", Description = "EFI Network", AdapterName = vm.NetworkAdapters[0].Name });
            HyperVHost.Register(vm);
            return vm;
        }

        /// <summary>Writes 4 KB made from seed into a disk (through its parents, as the guest sees it).</summary>
        internal static void WriteDisk(string vhd, long at, byte seed)
        {
            using (var disk = new DiscUtils.Vhd.Disk(vhd, FileAccess.ReadWrite))
            {
                disk.Content.Position = at;
                disk.Content.Write(Enumerable.Range(0, 4096).Select(i => (byte)(i * seed + seed)).ToArray(), 0, 4096);
            }
        }

        internal static byte[] ReadDisk(string vhd, long at, int length = 4096)
        {
            using (var disk = new DiscUtils.Vhd.Disk(vhd, FileAccess.Read))
            {
                byte[] data = new byte[length];
                disk.Content.Position = at;
                for (int read = 0; read < length;)
                {
                    read += disk.Content.Read(data, read, length - read);
                }
                return data;
            }
        }

        [Fact]
        public void Backup_checkpoint_is_listed_with_its_disk_chain_and_removed()
        {
            VirtualMachine vm = AddVm("web01");
            string baseDisk = vm.HardDrives[0].Path;
            string vmid = vm.Id.ToString().ToUpperInvariant();
            string snapshotName = "";

            vmbackup.CreateSnapshot_list(vm.Name, Path.Combine(HypervFileJobsTests.Work, "web01.ini"), ref snapshotName);

            Assert.StartsWith("BRIVEDOR_web01", snapshotName);
            Assert.Equal("Recovery", vm.Checkpoints.Single().SnapshotType);
            var disks = new Hashtable();
            vmbackup.GetVMMachinesvhdrecursive(vm.Name, vmid, ref disks);
            Assert.Equal(vm.HardDrives[0].Path + "\u0006", disks[baseDisk]);
            Assert.Equal("9.0", GetVersion(vmid));

            Assert.True(vmbackup.IsRecoveryCheckPointExist(vm.Name, vmid, true));

            Assert.Empty(vm.Checkpoints);
            Assert.Equal(new[] { baseDisk }, vm.HardDrives.Select(d => d.Path));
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
