using System;
using System.Collections.Generic;
using System.IO;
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

        public readonly string Root = Path.Combine(Path.GetTempPath(), "vim-standin-" + Guid.NewGuid().ToString("N"));

        public VmwareHost()
        {
            Directory.CreateDirectory(Root);
            File.WriteAllText(Path.Combine(Root, "inventory.xml"),
                "<Inventory Address='" + Address + "' Port='" + Port + "' Product='VMware ESXi' Version='7.0.3' User='" + User + "' Password='" + Password + "'>" +
                "<Host Address='" + Address + "'><Datastore Name='ds1' Capacity='1073741824'/></Host></Inventory>");
            Environment.SetEnvironmentVariable("VIM_STANDIN_ROOT", Root);
            CreateVm("web01");
            byte[] data = new byte[DiskSize];
            new Random(1).NextBytes(data);
            Array.Clear(data, 1024 * 1024, 512 * 1024);
            File.WriteAllBytes(DiskFile("web01"), data);
        }

        public void Dispose() { Directory.Delete(Root, true); }

        public string DiskFile(string vm) { return Path.Combine(Root, "ds1", vm, "web01.vmdk"); }

        // A VM with one disk, made as the split restore makes one.
        public string CreateVm(string name)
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
                ref mapped, ref error, new Dictionary<string, string> { { "SCSI controller 0", "LSI Logic" } }, vm_guestid: "otherGuest64", memmoryinmb: 512, targetHost: Address);
            client.CloseVmwareSession(service, sic);
            if (moref == string.Empty)
                throw new InvalidOperationException(error);
            return moref;
        }
    }
}
