using System;
using System.Linq;
using System.Management;
using System.Net;

namespace AgentDynamicSetup
{
    /// <summary>
    /// Installs the agent on another computer through WMI: the integrator values into its registry
    /// (StdRegProv), then msiexec with the MSI's address (Win32_Process.Create).
    /// </summary>
    static class RemoteInstallHandler
    {
        private const uint HKEY_LOCAL_MACHINE = 0x80000002;

        public static bool IsLocalhost(string ipAddress)
        {
            IPAddress address;
            if (!IPAddress.TryParse(ipAddress, out address))
                return string.Equals(ipAddress, "localhost", StringComparison.OrdinalIgnoreCase) || string.Equals(ipAddress, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
            return IPAddress.IsLoopback(address) || Dns.GetHostAddresses(Dns.GetHostName()).Contains(address);
        }

        /// <summary>Returns Win32_Process.Create's result: 0 when msiexec started on the computer.</summary>
        public static uint Install(string hostname, string ipAddress, string domain, string user, string pass, string msiUrl, string customerId, string environmentStatus)
        {
            ConnectionOptions co = new ConnectionOptions();
            if (!IsLocalhost(ipAddress))
            {
                co.Username = (String.IsNullOrEmpty(domain) ? hostname : domain) + "\\" + user;
                co.Password = pass;
                co.Impersonation = ImpersonationLevel.Impersonate;
                co.Authentication = AuthenticationLevel.PacketPrivacy;
                co.EnablePrivileges = true;
            }

            ManagementClass registry = new ManagementClass(new ManagementScope("\\\\" + ipAddress + "\\root\\default", co), new ManagementPath("StdRegProv"), null);
            registry.InvokeMethod("CreateKey", new object[] { HKEY_LOCAL_MACHINE, LocalInsaller.AgentRegistryKey });
            registry.InvokeMethod("SetStringValue", new object[] { HKEY_LOCAL_MACHINE, LocalInsaller.AgentRegistryKey, "IntegratorLogin", Program.customizedIntegratorLogin ?? "" });
            registry.InvokeMethod("SetStringValue", new object[] { HKEY_LOCAL_MACHINE, LocalInsaller.AgentRegistryKey, "CustomerId", customerId ?? "" });
            registry.InvokeMethod("SetStringValue", new object[] { HKEY_LOCAL_MACHINE, LocalInsaller.AgentRegistryKey, "EnvironmentStatus", environmentStatus ?? "" });

            ManagementClass process = new ManagementClass(new ManagementScope("\\\\" + ipAddress + "\\root\\cimv2", co), new ManagementPath("Win32_Process"), null);
            return Convert.ToUInt32(process.InvokeMethod("Create", new object[] { "msiexec.exe /i \"" + msiUrl + "\" /qn", null, null, null }));
        }
    }
}
