using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriveDor.ViewModels.ServerBackup;
using BriveDor.ViewModels.ServerBackup.VMWare;
using GarviNix.Utility;
using Vim25Api;
using VmwareBackup;
using Xunit;

namespace WpfServerBackup.Tests
{
    /// <summary>
    /// The VMware panel against the vSphere stand-in (an ESXi host at 127.0.0.1 holding web01):
    /// the saved credentials fill the login, and the login lists the host's machines.
    /// </summary>
    [Collection("Wpf")]
    public class VmwareTests : IDisposable
    {
        private const string Address = "127.0.0.1", User = "root", Password = "esx-standin";
        private readonly WpfHost host;
        private readonly string root = Path.Combine(Path.GetTempPath(), "wpf-vim-" + Guid.NewGuid().ToString("N"));

        public VmwareTests(WpfHost host)
        {
            this.host = host;
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, "inventory.xml"),
                "<Inventory Address='" + Address + "' Port='443' Product='VMware ESXi' Version='7.0.3' User='" + User + "' Password='" + Password + "'>" +
                "<Host Address='" + Address + "'><Datastore Name='ds1' Capacity='1073741824'/></Host></Inventory>");
            Environment.SetEnvironmentVariable("VIM_STANDIN_ROOT", root);
            // web01, with one disk, made on the host as the split restore makes a machine.
            VmwareStreamingClient client = new VmwareStreamingClient();
            VimService service = null;
            ServiceContent sic = null;
            string error = string.Empty;
            VMWARETYPE type = VMWARETYPE.NONE;
            Assert.True(client.GetVmwareServiceInsance(Address, User, Password, "443", ref service, ref sic, ref error, ref type), error);
            Dictionary<string, string> mapped = new Dictionary<string, string>();
            client.create_vmspecific_splitBackup(ref service, ref sic, "web01", "web01", "ds1", new Dictionary<string, long> { { "[ds1] src/web01.vmdk", 1 << 20 } },
                ref mapped, ref error, new Dictionary<string, string> { { "SCSI controller 0", "LSI Logic" } }, vm_guestid: "otherGuest64", memmoryinmb: 512, targetHost: Address);
            client.CloseVmwareSession(service, sic);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void The_saved_login_lists_the_hosts_machines()
        {
            var util = new Util(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory);
            util.Write_VMCredential("", true);
            util.Write_VMCredential("<item hosttype=\"esx\" ip=\"" + Address + "\" port=\"443\" username=\"" + User + "\" password=\"" + Util.EncryptPwd(Password) + "\"/>", false);

            host.OnUi(() => ServerBackupViewModel.Instance.VMWareViewCommand.Execute(null));
            VMWareViewModel login = VMWareViewModel.Instance;
            Assert.Equal(Address, host.OnUi(() => login.VMWareIPAdress));
            host.OnUi(() => login.LogintoELXiCommand.Execute(null));

            host.WaitFor(() => ServerBackupViewModel.Instance.IsVMwareLoginSuccess);
            Assert.Equal(new[] { "web01" }, host.OnUi(() => login.VMwareBackupVM.VMWareVirtualMachines.Select(vm => vm.strVMName).ToArray()));
        }
    }
}
