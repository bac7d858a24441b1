using System.Collections.Generic;
using System.Linq;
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
        }
    }
}
