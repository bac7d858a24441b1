using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using HyperVStandIn;
using Xunit;
using static Hyperv.Tests.HypervHostTests;

namespace Hyperv.Tests
{
    /// <summary>
    /// vmbackup's backup and restore jobs against the stand-in Hyper-V host, with the helpers it
    /// starts from its own folder (hypervdisk.exe stand-in, elralia.exe). The steps around
    /// vm_backup (checkpoint, configuration INI for a full backup, disk chains) are those its
    /// caller, the service, takes.
    /// </summary>
    public class HypervBackupRestoreTests
    {
        private static readonly string Work = HypervFileJobsTests.Work;
        private static readonly string ExeFolder = Path.GetDirectoryName(typeof(vmbackup).Assembly.Location);

        private static string Id(VirtualMachine vm) => vm.Id.ToString().ToUpperInvariant();

        /// <summary>The VM's folder in the backup set: vm_backup writes disks, configuration and backup.ini there.</summary>
        private static string MachineFolder(VirtualMachine vm) => Path.Combine(Work, "set", vm.Name + "_" + Id(vm));

        private static string Ini(VirtualMachine vm) => Path.Combine(MachineFolder(vm), "backup.ini");

        /// <summary>Backs up a VM as the service does; a streaming backup leaves its chunks in MachineFolder/vhd.</summary>
        private static HypervDiskData Backup(VirtualMachine vm, BackupType type, bool streaming = false)
        {
            string error = "", snapshot = "", id = Id(vm);
            Directory.CreateDirectory(MachineFolder(vm));
            vmbackup.CreateSnapshot_list(vm.Name, Ini(vm), ref snapshot);
            if (type == BackupType.FULL)
            {
                vmbackup.WriteVmBackupIniInfo(vm.Name, id, Ini(vm), ref error);
            }
            var disks = new Hashtable();
            vmbackup.GetVMMachinesvhdrecursive(vm.Name, id, ref disks);
            var data = new HypervDiskData { snapshotId = snapshot };
            new vmbackup().vm_backup(vm.Name, id, Path.Combine(MachineFolder(vm), "vhd") + "/", ref error, new List<string> { vm.Name + "\b\b" + id }, streaming, disks, data, type, vm.Name);
            Assert.Equal("", error);
            return data;
        }

        [Fact]
        public void Full_then_incremental_backup_copies_the_disk_then_its_changed_blocks()
        {
            VirtualMachine vm = AddVm("inc01");
            string disk = vm.HardDrives[0].Path, copy = Path.Combine(MachineFolder(vm), "inc01.vhd");

            Backup(vm, BackupType.FULL);

            Assert.Equal("success", vmbackup.readini(Ini(vm), Id(vm), "status", ""));
            Assert.Equal(ReadDisk(disk, 0), ReadDisk(copy, 0));
            Assert.Equal(ReadDisk(disk, 1L << 20), ReadDisk(copy, 1L << 20));
            Assert.True(File.Exists(Path.Combine(MachineFolder(vm), "configuration", "Virtual Machines", Id(vm) + ".vmcx")));
            Assert.Equal(("inc01", "1024"), (vmbackup.readini(Ini(vm), "VMDET", "Name", ""), vmbackup.readini(Ini(vm), "MEMORY", "StartupMemoryMB", "")));
            Assert.StartsWith("rctX:", vmbackup.readini(Ini(vm), Id(vm), disk.Replace("\\", ""), ""));
            Assert.Empty(vm.Checkpoints);
            Assert.Equal(disk, vm.HardDrives[0].Path);

            WriteDisk(disk, 8L << 20, 3);
            Backup(vm, BackupType.INCREMENTAL);

            Assert.Equal((8L << 20) + " " + (64 * 1024), File.ReadAllText(Path.Combine(ExeFolder, "changefile.txt")).Trim());
            Assert.Equal(("success", "1"), (vmbackup.readini(Ini(vm), Id(vm), "status", ""), vmbackup.readini(Ini(vm), Id(vm), "Backupcount", "")));
            Assert.Equal(ReadDisk(disk, 8L << 20), ReadDisk(copy, 8L << 20));
            Assert.Equal(ReadDisk(disk, 0), ReadDisk(copy, 0));
        }

        [Fact]
        public void Full_backup_whose_configuration_export_fails_copies_no_disk_and_is_marked_failed()
        {
            VirtualMachine vm = AddVm("exf01");
            string copy = Path.Combine(MachineFolder(vm), "exf01.vhd");
            Backup(vm, BackupType.FULL);
            File.Delete(copy);
            // The host no longer exports the VM's configuration; the last backup's export is still in the set.
            vm.ConfigurationLocation = null;

            Backup(vm, BackupType.FULL);

            Assert.Equal("failure", vmbackup.readini(Ini(vm), Id(vm), "status", ""));
            Assert.False(File.Exists(copy));
        }

        [Fact]
        public void Streaming_backup_splits_the_disk_into_chunks_for_upload()
        {
            VirtualMachine vm = AddVm("str01");
            string chunks = Path.Combine(MachineFolder(vm), "vhd"), uploaded = Path.Combine(Work, "uploaded-str01");
            Directory.CreateDirectory(uploaded);
            HypervDiskData data;
            using (var done = new CancellationTokenSource())
            {
                // The uploader takes each chunk elralia finishes; elralia waits for that.
                Task uploader = Task.Run(() =>
                {
                    while (!done.IsCancellationRequested)
                    {
                        foreach (string chunk in Directory.Exists(chunks) ? Directory.GetFiles(chunks, "str01_*") : new string[0])
                        {
                            File.Move(chunk, Path.Combine(uploaded, Path.GetFileName(chunk)));
                        }
                        Thread.Sleep(100);
                    }
                });
                data = Backup(vm, BackupType.FULL, streaming: true);
                done.Cancel();
                uploader.Wait();
            }

            Assert.Equal("success", vmbackup.readini(Ini(vm), Id(vm), "status", ""));
            using (var chunk = File.OpenRead(Path.Combine(uploaded, "str01_0000")))
            {
                foreach (long at in new[] { 0L, 1L << 20 })
                {
                    byte[] read = new byte[4096];
                    chunk.Position = at;
                    chunk.Read(read, 0, read.Length);
                    Assert.Equal(ReadDisk(vm.HardDrives[0].Path, at), read);
                }
            }
            // Once the chunks are uploaded the service turns the backup's checkpoint into a reference point.
            Assert.StartsWith("rctX:", vmbackup.convert_referencepoint(data, Id(vm)).Single());
            Assert.Empty(vm.Checkpoints);
        }

        [Fact]
        public void Restore_in_place_brings_back_the_backed_up_disk_and_configuration()
        {
            VirtualMachine vm = AddVm("rest01");
            Backup(vm, BackupType.FULL);
            byte[] backedUp = ReadDisk(vm.HardDrives[0].Path, 0);
            WriteDisk(vm.HardDrives[0].Path, 0, 9);
            // vm_restore reads the backup INI under the name the restore download gives it.
            File.Copy(Ini(vm), Path.Combine(MachineFolder(vm), "Hypervbackup.ini"));

            Assert.True(new vmbackup().vm_restore(vm.Name, Id(vm), MachineFolder(vm)));

            Assert.Equal("success", File.ReadAllText(Path.Combine(Work, "IBCOMMON", "hypvrest.txt")));
            VirtualMachine restored = HyperVHost.Find(Id(vm));
            Assert.NotSame(vm, restored);
            Assert.Equal(backedUp, ReadDisk(restored.HardDrives[0].Path, 0));
        }

        [Fact]
        public void Express_restore_creates_a_new_vm_from_the_backup_ini_and_disks()
        {
            VirtualMachine vm = AddVm("exp01");
            vm.ProcessorCount = 2;
            vm.MemoryStartupMB = 2048;
            vm.SecureBootEnabled = false;
            HyperVHost.Save(vm);
            Backup(vm, BackupType.FULL);
            HyperVHost.VirtualHardDiskPath = HyperVHost.Normalize(Path.Combine(Work, "storage")) + "\\";
            Directory.CreateDirectory(HyperVHost.VirtualHardDiskPath);
            string wizard = Path.Combine(Work, "express.ini");
            File.WriteAllText(wizard, "[Streaming]\r\nrestoreType=VirtualEnvironment\r\nBehaviourOptions=PowerOffAndRestore\r\nPowerOnAfterRestore=True\r\n" +
                "OverwriteExistingVMs=False\r\n[SelectedVM]\r\n" + Path.GetFileName(MachineFolder(vm)) + "=exp01-copy\r\n");

            Assert.True(new vmbackup().ExpressVMRestore(vm.Name, Id(vm), MachineFolder(vm), wizard));

            Assert.Equal("success", File.ReadAllText(Path.Combine(Work, "IBCOMMON", "hypvrest.txt")));
            VirtualMachine copy = HyperVHost.Find("exp01-copy");
            Assert.NotEqual(vm.Id, copy.Id);
            Assert.Equal((2, 2048L, 2, false, "Running"), (copy.ProcessorCount, copy.MemoryStartupMB, copy.Generation, copy.SecureBootEnabled, copy.State));
            HardDiskDrive drive = copy.HardDrives.Single();
            Assert.Equal(("SCSI", 0, 0), (drive.ControllerType, drive.ControllerNumber, drive.ControllerLocation));
            Assert.StartsWith(HyperVHost.VirtualHardDiskPath, drive.Path);
            Assert.Equal(ReadDisk(vm.HardDrives[0].Path, 1L << 20), ReadDisk(drive.Path, 1L << 20));
            Assert.Equal(new[] { "Drive", "Network" }, copy.BootOrder.Select(b => b.BootType));
        }

        [Fact]
        public void Create_vm_takes_generation_and_startup_memory_from_the_backup_ini()
        {
            string folder = Path.Combine(Work, "newvm01"), vmid = Guid.NewGuid().ToString().ToUpperInvariant();
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Hypervbackup.ini"), "[" + vmid + "]\r\nGeneration=2\r\nMemoryStartup=" + (4L << 30) + "\r\n");

            Assert.True(new vmbackup().create_vm("newvm01", folder, ref vmid));

            VirtualMachine vm = HyperVHost.Find(vmid);
            Assert.Equal((2, 4096L), (vm.Generation, vm.MemoryStartupMB));
        }

        [Fact]
        public void Vms_of_the_same_name_are_listed_and_the_given_one_renamed()
        {
            VirtualMachine first = AddVm("dup01"), second = AddVm("dup01");
            string newName = "";

            Assert.True(new vmbackup().CheckVMWithSameNameExistsandRename(Id(second), "dup01", ref newName));

            Assert.StartsWith("dup01_", newName);
            Assert.Equal(("dup01", newName), (first.Name, second.Name));
        }

        [Fact]
        public void Cancel_stops_a_running_streaming_backup_and_marks_it_failed()
        {
            VirtualMachine vm = AddVm("stop01");
            string cancel = Path.Combine(Work, "sch_term.txt");
            // Nobody takes the chunks, so elralia keeps running until the backup is cancelled.
            Task backup = Task.Run(() => Backup(vm, BackupType.FULL, streaming: true));
            try
            {
                SpinWait.SpinUntil(() => File.Exists(Path.Combine(MachineFolder(vm), "vhd", "stop01_0000")), TimeSpan.FromSeconds(60));
                File.WriteAllText(cancel, "3");
                Assert.True(backup.Wait(TimeSpan.FromSeconds(30)));
            }
            finally
            {
                File.Delete(cancel);
            }

            Assert.Equal("failure", vmbackup.readini(Ini(vm), Id(vm), "status", ""));
            Assert.True(HyperVSplit.Instance.cancelSplitOp);
            Assert.True(vmbackup.IsRecoveryCheckPointExist(vm.Name, Id(vm), true));
        }
    }
}
