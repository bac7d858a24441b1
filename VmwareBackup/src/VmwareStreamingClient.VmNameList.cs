using System;
using System.Collections.Generic;
using System.Linq;
using Vim25Api;

namespace VmwareBackup
{
    public partial class VmwareStreamingClient
    {
        /// <summary>Adds the names of the VMs on the host whose address is targetHost.</summary>
        public void GetVMNameList(ref VimService _service, ref ServiceContent _sic, ref List<string> vmNameList, string targetHost)
        {
            try
            {
                writetrace("Entered GetVMNameList");
                foreach (ObjectContent hostOc in GetContentsRecursively(ref _service, ref _sic, null, null, new string[][] { new string[] { "HostSystem", "config", "vm" } }, true))
                {
                    HostConfigInfo config = null;
                    ManagedObjectReference[] vms = null;
                    foreach (DynamicProperty dp in hostOc.propSet)
                    {
                        if (dp.name == "config")
                            config = (HostConfigInfo)dp.val;
                        else if (dp.name == "vm")
                            vms = (ManagedObjectReference[])dp.val;
                    }
                    if (config == null || vms == null || !config.network.vnic.Any(nic => nic.spec.ip.ipAddress == targetHost))
                        continue;
                    foreach (ManagedObjectReference vm in vms)
                        vmNameList.Add((string)GetDynamicProperty(ref _service, ref _sic, vm, "name"));
                }
            }
            catch (Exception ex)
            {
                writetrace("Exception occurred in GetVMNameList::" + ex.ToString());
            }
        }
    }
}
