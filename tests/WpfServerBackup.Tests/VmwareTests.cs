using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriveDor.ViewModels.ServerBackup;
using BriveDor.ViewModels.ServerBackup.VMWare;
using BriveDor.ViewModels.ViewModelServices;
using GarviNix.Utility;
using TreeControls.Tree;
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

        /// <summary>Logs in with the saved credentials; the view's tree list is on the backup view model.</summary>
        private VMWareViewModel LogIn(TreeList tree = null)
        {
            var util = new Util(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory);
            util.Write_VMCredential("", true);
            util.Write_VMCredential("<item hosttype=\"esx\" ip=\"" + Address + "\" port=\"443\" username=\"" + User + "\" password=\"" + Util.EncryptPwd(Password) + "\"/>", false);

            host.OnUi(() => ServerBackupViewModel.Instance.VMWareViewCommand.Execute(null));
            VMWareViewModel login = VMWareViewModel.Instance;
            if (tree != null)
            {
                // The list's view: filled again from the root when the model says so, every level open.
                VMwareBackupViewModel backup = host.OnUi(() => login.VMwareBackupVM);
                host.OnUi(() => tree.Model = backup);
                backup.AddChildrenToTreeView += () =>
                {
                    backup.GetChildren(tree.Root, tree, true);
                    tree.Nodes[0].IsExpanded = true;
                    foreach (TreeNode node in tree.Nodes[0].Children)
                        node.IsExpanded = true;
                };
            }
            Assert.Equal(Address, host.OnUi(() => login.VMWareIPAdress));
            host.OnUi(() => login.LogintoELXiCommand.Execute(null));
            host.WaitFor(() => ServerBackupViewModel.Instance.IsVMwareLoginSuccess);
            if (tree != null)
                host.WaitFor(() => tree.Nodes.Count > 0 && tree.Nodes[0].Children.Count > 0);
            return login;
        }

        [Fact]
        public void The_saved_login_lists_the_hosts_machines()
        {
            VMWareViewModel login = LogIn();
            Assert.Equal(new[] { "web01" }, host.OnUi(() => login.VMwareBackupVM.VMWareVirtualMachines.Select(vm => vm.strVMName).ToArray()));
        }

        [Fact]
        public void The_checked_machine_is_saved_as_the_hosts_backup_set()
        {
            TreeList tree = host.OnUi(() => new TreeList());
            VMwareBackupViewModel backup = LogIn(tree).VMwareBackupVM;
            host.OnUi(() =>
            {
                tree.Nodes[0].Children.Single().Children.Single(n => n.Tag.Name == "web01").IsChecked = true;
                backup.VMWareScheduleNowCommand.Execute(null);
            });
            host.WaitFor(() => ViewModelService.Instance.IsSchedulerVisible);

            var util = new Util(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory);
            string set = util.GetBackupsetFilename(string.Format("{0}({1})", Constants.VMWARE_BKPSET, Address), host.User, false);
            string[] lines = File.ReadAllLines(Util.GetAppDataPath() + "IBCOMMON\\" + host.User + "\\" + set + "_bkpdata.txt");
            Assert.Contains("vmcount=1", lines);
            Assert.Contains("vm1_name=web01", lines);
            Assert.Contains("vm1_vmxpath=[ds1] web01/web01.vmx", lines);
        }
            [Fact]
        public void A_machine_checked_in_a_backup_folder_is_restored_to_the_host_as_a_new_machine()
        {
            // A backup folder as the restore reads it: <folder>\<host>\<machine> with the
            // machine's backup.ini (its disks and sizes, settings and devices) and a folder per
            // datastore holding the disks.
            string folder = Path.Combine(root, Constants.VMWARE_BKP_FOLDER_BKP), machine = Path.Combine(folder, Address, "web01");
            Directory.CreateDirectory(Path.Combine(machine, "ds1"));
            byte[] disk = new byte[1 << 20];
            new Random(3).NextBytes(disk);
            File.WriteAllBytes(Path.Combine(machine, "ds1", "web01.vmdk"), disk);
            File.WriteAllText(Path.Combine(machine, "backup.ini"), "Disks=[ds1] web01/web01.vmdk\r\n[ds1] web01/web01.vmdk=" + disk.Length +
                "\r\n[web01]\r\nmemoryMB=512\r\nnumcpu=1\r\nguestId=otherGuest64\r\n[devices]\r\nSCSI controller 0=VirtualLsiLogicController\r\nHard disk 1=VirtualDisk\r\n" +
                "[SCSI controller 0]\r\nisControllerDevice=True\r\nkey=1000\r\nbusNumber=0\r\n[Hard disk 1]\r\nisControllerDevice=False\r\nkey=2000\r\ncontrollerKeySpecified=True\r\n" +
                "controllerKey=1000\r\nunitNumberSpecified=True\r\nunitNumber=0\r\nfilename=[ds1] web01/web01.vmdk\r\nsize=" + disk.Length + "\r\n");

            host.OnUi(() => ServerBackupViewModel.Instance.VMWareViewCommand.Execute(null));
            // The disk helper in the service's program folder (the service runs in this process),
            // where the service looks before the restore.
            string helper = Path.Combine(System.Windows.Forms.Application.StartupPath, "bin 6.5");
            Directory.CreateDirectory(helper);
            if (!File.Exists(Path.Combine(helper, "VmwareStreamingClient.exe")))
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin 6.5", "VmwareStreamingClient.exe"), Path.Combine(helper, "VmwareStreamingClient.exe"));
            VMwareRestoreViewModel restore = host.OnUi(() => VMWareViewModel.Instance.VMwareRestoreVM);
            host.OnUi(() =>
            {
                ServerBackupViewModel.Instance.IsVMWareBackupRadioButton = false;
                restore.IsRestoreFromLocal = true;
                restore.IsRestoreFromBKPFolder = true;
                restore.VMWareBackupSetFolder = folder;
                restore.VMWareTreeRestoreData.Single().Children.Single(n => n.VMName == "web01").IsChecked = true;
                restore.IsVSphereRestoreSelected = true;
                restore.VMWareIPAdress = Address;
                restore.VMWarePort = "443";
                restore.VMWareUserName = User;
                restore.VMWarePassword = Password;
                restore.LogintoELXiCommand.Execute(null);
            });
            host.WaitFor(() => restore.SelectedDataStoreForRestore == "ds1" && restore.SelectedVMs.Count == 1);
            host.OnUi(() =>
            {
                restore.SelectedVMs.Single().NewVMName = "web01r";
                restore.VMWareRestoreNowCommand.Execute(null);
            });

            Assert.StartsWith(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("LBLMSG1"), host.NextPopup());
            string summary = host.NextPopup(180);
            Assert.Contains("web01r", summary);
            Assert.Equal(disk, File.ReadAllBytes(Path.Combine(root, "ds1", "web01r", "web01.vmdk")));
        }
    }
}
