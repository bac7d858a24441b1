using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Vim25Api;
using VmwareBackup;

namespace VmwareBackup.Tests
{
    /// <summary>
    /// An ESXi host of the Vim25Api stand-in, reached as "localhost" (the setting VIM_STANDIN_ROOT
    /// names its folder), with datastore ds1 and the VM web01: one 4 MB disk holding data.
    /// </summary>
    public class VmwareHost : IDisposable
    {
        public const string Address = "localhost";
        public const string Port = "443";
        public const string User = "root";
        public const string Password = "esx-standin";
        public const long DiskSize = 4 * 1024 * 1024;
        public const long SplitSize = 1024 * 1024;
        public const string Disk = "[ds1] web01/web01.vmdk";

        public readonly string Web01;
        public readonly string Root = Path.Combine(Path.GetTempPath(), "vim-standin-" + Guid.NewGuid().ToString("N"));

        public VmwareHost()
        {
            Directory.CreateDirectory(Root);
            File.WriteAllText(Path.Combine(Root, "inventory.xml"),
                "<Inventory Address='" + Address + "' Port='" + Port + "' Product='VMware ESXi' Version='7.0.3' User='" + User + "' Password='" + Password + "'>" +
                "<Host Address='" + Address + "'><Datastore Name='ds1' Capacity='1073741824'/></Host></Inventory>");
            Environment.SetEnvironmentVariable("VIM_STANDIN_ROOT", Root);
            Web01 = CreateVm("web01");
            byte[] data = new byte[DiskSize];
            new Random(1).NextBytes(data);
            Array.Clear(data, 1024 * 1024, 512 * 1024);
            File.WriteAllBytes(DiskFile("web01"), data);
        }

        public void Dispose() { Directory.Delete(Root, true); }

        public string DiskFile(string vm) { return Path.Combine(Root, "ds1", vm, "web01.vmdk"); }

        // A VM with one disk, made as the split restore makes one (with a second network adapter of the type given).
        public string CreateVm(string name, string secondAdapter = "")
        {
            VmwareStreamingClient client = new VmwareStreamingClient();
            VimService service = null;
            ServiceContent sic = null;
            string error = string.Empty;
            VMWARETYPE type = VMWARETYPE.NONE;
            if (!client.GetVmwareServiceInsance(Address, User, Password, Port, ref service, ref sic, ref error, ref type))
                throw new InvalidOperationException(error);
            Dictionary<string, string> mapped = new Dictionary<string, string>();
            string moref = client.create_vmspecific_splitBackup(ref service, ref sic, name, name, "ds1", new Dictionary<string, long> { { "[ds1] src/web01.vmdk", DiskSize } },
                ref mapped, ref error, new Dictionary<string, string> { { "SCSI controller 0", "LSI Logic" } }, vm_guestid: "otherGuest64", memmoryinmb: 512, network_adapter1: secondAdapter, targetHost: Address);
            client.CloseVmwareSession(service, sic);
            if (moref == string.Empty)
                throw new InvalidOperationException(error);
            return moref;
        }
    

        private BackupRun backup;

        /// <summary>
        /// Backs web01 up as the VMware backup service does: a snapshot (with change tracking),
        /// the disk dumped in splits, the session closed (removing the snapshot); the backup INI
        /// written from the snapshot's settings; then, after a write to the disk, an incremental
        /// backup of the changed areas.
        /// </summary>
        public BackupRun BackUpWeb01()
        {
            if (backup != null)
                return backup;
            BackupRun run = new BackupRun { Full = Path.Combine(Root, "backup", "full"), Incremental = Path.Combine(Root, "backup", "inc") };
            VmwareStreamingClient client = new VmwareStreamingClient();
            string error = string.Empty;
            run.FullSnapshot = new VmDiskData();
            if (!client.CreateSnapshot(Address, User, Password, Port, "web01", Web01, ref error, ref run.FullSnapshot))
                throw new InvalidOperationException(error);
            CbtDiskInfo disk = run.FullSnapshot.diskCbtInfo[Disk];
            run.FullBackedUp = client.DoBackup(User, Password, Address, run.Full, Disk, string.Empty, Web01, BackupType.FULL, run.FullSnapshot.vmVersion, disk.dataStore, SplitSize, false, string.Empty, "web01.vmdk");
            run.PasswordFileLeft = File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin 6.5", "psd.txt"));
            client.Session_logout(run.FullSnapshot);
            run.FullDisk = File.ReadAllBytes(DiskFile("web01"));
            WriteIni(run.FullSnapshot, Path.Combine(run.Full, "backup.ini"));

            // The guest writes into the third split.
            using (FileStream stream = new FileStream(DiskFile("web01"), FileMode.Open))
            {
                stream.Position = 2 * SplitSize + 1000;
                stream.Write(Enumerable.Repeat((byte)0x5A, 3000).ToArray(), 0, 3000);
            }
            run.IncrementalSnapshot = new VmDiskData();
            if (!client.CreateSnapshot(Address, User, Password, Port, "web01", Web01, ref error, ref run.IncrementalSnapshot))
                throw new InvalidOperationException(error);
            bool noChanges = true;
            run.ChangesFound = client.GetIncrementalChanges(run.IncrementalSnapshot, disk.DeviceKey, disk.size, disk.cbtId, ref noChanges) && !noChanges;
            run.ChangedAreas = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin 6.5", "changefile.txt"));
            run.IncrementalBackedUp = client.DoBackup(User, Password, Address, run.Incremental, Disk, string.Empty, Web01, BackupType.INCREMENTAL, run.IncrementalSnapshot.vmVersion, disk.dataStore, SplitSize, false, string.Empty, "web01.vmdk");
            client.Session_logout(run.IncrementalSnapshot);
            run.IncrementalDisk = File.ReadAllBytes(DiskFile("web01"));
            return backup = run;
        }

        // The backup INI as the restore reads it: the VM's settings in a section named after it,
        // the devices listed in [devices], one section each.
        private static void WriteIni(VmDiskData snapshot, string file)
        {
            StringBuilder ini = new StringBuilder();
            ini.AppendLine("[" + snapshot.vmname + "]");
            foreach (string key in new[] { "firmware", "memoryMB", "numcpu", "guestId" })
                ini.AppendLine(key + "=" + snapshot.vmConfig[key]);
            ini.AppendLine("[devices]");
            foreach (VirtualDevice device in snapshot.virtaulDevices)
                ini.AppendLine(device.deviceInfo.label.Trim() + "=" + device.GetType().Name);
            foreach (VirtualDevice device in snapshot.virtaulDevices)
            {
                ini.AppendLine("[" + device.deviceInfo.label.Trim() + "]");
                ini.AppendLine("isControllerDevice=" + (device is VirtualController));
                ini.AppendLine("key=" + device.key);
                ini.AppendLine("controllerKeySpecified=" + device.controllerKeySpecified);
                ini.AppendLine("controllerKey=" + device.controllerKey);
                ini.AppendLine("unitNumberSpecified=" + device.unitNumberSpecified);
                ini.AppendLine("unitNumber=" + device.unitNumber);
                if (device is VirtualController)
                    ini.AppendLine("busNumber=" + ((VirtualController)device).busNumber);
                if (device is VirtualDisk)
                {
                    ini.AppendLine("filename=" + ((VirtualDeviceFileBackingInfo)device.backing).fileName);
                    ini.AppendLine("size=" + ((VirtualDisk)device).capacityInBytes);
                }
            }
            File.WriteAllText(file, ini.ToString());
        }
    }

    public class BackupRun
    {
        public string Full, Incremental, ChangedAreas;
        public VmDiskData FullSnapshot, IncrementalSnapshot;
        public bool FullBackedUp, PasswordFileLeft, ChangesFound, IncrementalBackedUp;
        public byte[] FullDisk, IncrementalDisk;
    }
}
