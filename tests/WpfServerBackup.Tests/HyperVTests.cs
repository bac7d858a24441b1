using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriveDor.ViewModels.ServerBackup.Hyperv;
using DiscUtils.Streams;
using GarviNix.Utility;
using HyperVStandIn;
using TreeControls.Tree;
using Xunit;

namespace WpfServerBackup.Tests
{
    /// <summary>
    /// The Hyper-V panel: the host's machines listed through the service, the checked ones saved
    /// as the Hyper-V backup set, and a machine restored from a backup folder (vmbackup against
    /// the Hyper-V stand-in, which vmbackup finds through IBLocalService.txt beside Hyperv.dll).
    /// </summary>
    [Collection("Wpf")]
    public class HyperVTests
    {
        private readonly WpfHost host;

        public HyperVTests(WpfHost host)
        {
            this.host = host;
            string folder = Path.GetDirectoryName(typeof(Hyperv.vmbackup).Assembly.Location);
            Directory.CreateDirectory(Util.GetAppDataPath() + "IBCOMMON");
            File.WriteAllText(Path.Combine(folder, "IBLocalService.txt"), Util.GetAppDataPath());
            Environment.SetEnvironmentVariable("MONO_PATH", folder);
            Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        /// <summary>A machine on the stand-in host with a 64 MB VHD holding data at 0.</summary>
        private static VirtualMachine AddVm(string name)
        {
            var vm = new VirtualMachine { Name = name };
            vm.ConfigurationLocation = HyperVHost.Normalize(Path.Combine(Path.GetTempPath(), "wpf-hyperv-" + vm.Id.ToString("N")));
            Directory.CreateDirectory(vm.ConfigurationLocation);
            string disk = vm.ConfigurationLocation + "\\" + name + ".vhd";
            using (var fs = File.Create(disk))
            using (DiscUtils.Vhd.Disk.InitializeDynamic(fs, Ownership.None, 64L << 20))
            {
            }
            WriteDisk(disk, 1);
            vm.AddHardDisk(disk);
            HyperVHost.Register(vm);
            return vm;
        }

        private static void WriteDisk(string vhd, byte seed)
        {
            using (var disk = new DiscUtils.Vhd.Disk(vhd, FileAccess.ReadWrite))
                disk.Content.Write(Enumerable.Repeat(seed, 4096).ToArray(), 0, 4096);
        }

        private static byte ReadDisk(string vhd)
        {
            using (var disk = new DiscUtils.Vhd.Disk(vhd, FileAccess.Read))
                return (byte)disk.Content.ReadByte();
        }

        [Fact]
        public void Host_machines_are_listed_and_the_checked_one_saved_as_the_backup_set()
        {
            VirtualMachine vm = AddVm("wpfvm01");
            HyperVControlViewModel control = HyperVControlViewModel.Instance;
            HyperVBackupViewModel backup = host.OnUi(() => control.HyperVBackupVM);

            // The list's view: a tree list on the view model, filled again when the model says so.
            TreeList tree = host.OnUi(() => new TreeList { Model = backup });
            backup.AddChildrenToTreeView += () =>
            {
                backup.GetChildren(tree.Root, tree, true);
                tree.Nodes[0].IsExpanded = true;
            };
            host.OnUi(() => control.IsHyperVBackupTabChecked = true);
            host.WaitFor(() => backup.HyperVVMDetails != null && backup.HyperVVMDetails.Any(m => m.VMName == "wpfvm01"));

            HyperVVMDBDetails row = host.OnUi(() => backup.HyperVVMDetails.Single(m => m.VMName == "wpfvm01"));
            long size = new FileInfo(vm.HardDrives[0].Path.Replace('\\', '/')).Length;
            Assert.Equal(size, row.SizeInBytes);
            Assert.Single(row.Items);
            string temp = Path.Combine(Path.GetTempPath(), "wpf-hyperv-temp");
            host.OnUi(() =>
            {
                tree.Nodes[0].Children.Single(n => n.Tag.Name == "wpfvm01").IsChecked = true;
                backup.HyperVTempPath = temp;
                backup.HyperVSaveBackupsetCommand.Execute(null);
            });
            Assert.Equal(LocalizationUtility("MSG_BKPSET_SAVE_SUCCESS"), host.NextPopup());

            var util = new Util(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory);
            string set = util.GetBackupsetFilename(WpfHost.R("IBIDHYPERVBKSET"), host.User, false);
            string[] lines = File.ReadAllLines(Util.GetAppDataPath() + "IBCOMMON\\" + host.User + "\\" + set + "_bkpdata.txt");
            Assert.Equal(temp + "\\", lines[0]);
            Assert.Contains("wpfvm01\b\b" + vm.Id.ToString().ToUpperInvariant() + "\b" + size, lines);
        }

        [Fact]
        public void A_machine_checked_in_a_backup_folder_is_restored_over_the_host_one()
        {
            VirtualMachine vm = AddVm("wpfvm02");
            string id = vm.Id.ToString().ToUpperInvariant(), error = "", snapshot = "";
            string set = Path.Combine(Path.GetTempPath(), "wpf-hyperv-set-" + Guid.NewGuid().ToString("N"));
            string folder = Path.Combine(set, "wpfvm02_" + id), ini = Path.Combine(folder, "backup.ini");
            // The backup as the service takes it (checkpoint, configuration INI, disks), with the
            // set's list of machines.
            Directory.CreateDirectory(folder);
            Hyperv.vmbackup.CreateSnapshot_list(vm.Name, ini, ref snapshot);
            Hyperv.vmbackup.WriteVmBackupIniInfo(vm.Name, id, ini, ref error);
            var disks = new Hashtable();
            Hyperv.vmbackup.GetVMMachinesvhdrecursive(vm.Name, id, ref disks);
            new Hyperv.vmbackup().vm_backup(vm.Name, id, Path.Combine(folder, "vhd") + "/", ref error, new List<string> { vm.Name + "\b\b" + id }, false, disks, new Hyperv.HypervDiskData { snapshotId = snapshot }, Hyperv.BackupType.FULL, vm.Name);
            Assert.Equal("", error);
            File.Copy(ini, Path.Combine(folder, "Hypervbackup.ini"));
            File.WriteAllText(Path.Combine(set, "HyperVMetadata.xml"), "<?xml version=\"1.0\"?><Machine Name=\"wpfvm02\"><VMID>" + id + "</VMID></Machine>");
            WriteDisk(vm.HardDrives[0].Path, 9);

            HyperVRestoreViewModel restore = host.OnUi(() => HyperVControlViewModel.Instance.HyperVRestoreVM);
            host.OnUi(() =>
            {
                restore.IsStreamingExpressRestore = false;
                restore.HyperVBackupSetFolder = set;
                restore.HyperVRestoreVMDetails.Single(m => m.VMID == id).Ischecked = true;
                restore.HyperVRestoreNowCommand.Execute(null);
            });

            string summary = host.NextPopup(120);
            Assert.StartsWith(LocalizationUtility("HYPERV_RESTORE_SUMMARY1"), summary);
            Assert.Contains("wpfvm02 : " + IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("HDR_HYPERV_RESTORE_SUCC"), summary);
            Assert.Equal(1, ReadDisk(HyperVHost.Find(id).HardDrives[0].Path));
        }

        [Fact]
        public void An_express_backup_is_listed_by_its_machine_id_and_its_disk_restored_to_a_folder()
        {
            VirtualMachine vm = AddVm("wpfvm03");
            string id = vm.Id.ToString().ToUpperInvariant(), error = "", snapshot = "";
            string set = Path.Combine(Path.GetTempPath(), "wpf-hyperv-express-" + Guid.NewGuid().ToString("N"));
            string folder = Path.Combine(set, "wpfvm03"), ini = Path.Combine(folder, "backup.ini"), target = Path.Combine(set, "out");
            // An express backup: a folder named for the machine with its backup.ini and disks.
            Directory.CreateDirectory(folder);
            Directory.CreateDirectory(target);
            Hyperv.vmbackup.CreateSnapshot_list(vm.Name, ini, ref snapshot);
            Hyperv.vmbackup.WriteVmBackupIniInfo(vm.Name, id, ini, ref error);
            var disks = new Hashtable();
            Hyperv.vmbackup.GetVMMachinesvhdrecursive(vm.Name, id, ref disks);
            new Hyperv.vmbackup().vm_backup(vm.Name, id, Path.Combine(folder, "vhd") + "/", ref error, new List<string> { vm.Name + "\b\b" + id }, false, disks, new Hyperv.HypervDiskData { snapshotId = snapshot }, Hyperv.BackupType.FULL, vm.Name);
            Assert.Equal("", error);

            HyperVRestoreViewModel restore = host.OnUi(() => HyperVControlViewModel.Instance.HyperVRestoreVM);
            host.OnUi(() =>
            {
                restore.IsStreamingExpressRestore = true;
                restore.HyperVBackupSetFolder = set;
                restore.HyperVRestoreVMDetails.Single(m => m.Name == "wpfvm03" && m.VMID == id).Ischecked = true;
                restore.RestoreMode = RestoreTargetMode.VirtualDisk;
                restore.RestoreDiskPath = target;
                restore.RestoreDiskExtension = ".vhd";
                restore.HyperVRestoreNowCommand.Execute(null);
            });

            string summary = host.NextPopup(120);
            Assert.Contains("wpfvm03", summary);
            Assert.Equal(1, ReadDisk(Path.Combine(target, "wpfvm03.vhd")));
        }

        private static string LocalizationUtility(string key)
        {
            return IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage(key);
        }
    }
}
