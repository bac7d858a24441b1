using System;
using System.Diagnostics;
using System.Linq;
using System.Security.Principal;
using GarviNix.Utility;

namespace GarviNix.Impersonation
{
    /// <summary>
    /// Runs code as the user of a Windows profile (the owner of that profile's desktop shell), so
    /// that drives and folders resolve as that user sees them. Where no such process runs, or off
    /// Windows, the code runs as the service's own account.
    /// </summary>
    public static class ImpersonationUtil
    {
        public static IDisposable ImpersonateAsUser(string profileName)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                foreach (Process shell in Process.GetProcessesByName("explorer"))
                {
                    try
                    {
                        WindowsIdentity identity = shell.WindowsIdentity();
                        string name = identity.Name.Substring(identity.Name.LastIndexOf('\\') + 1);
                        if (string.Equals(name, profileName, StringComparison.OrdinalIgnoreCase))
                        {
                            return identity.Impersonate();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return new NoImpersonation();
        }

        private class NoImpersonation : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
