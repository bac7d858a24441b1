using System;
using Microsoft.Win32;

namespace LorsaRel.ViewModels.Utility
{
    /// <summary>
    /// The tray's common helpers.
    /// </summary>
    public static class ClsCommon
    {
        /// <summary>
        /// The system (Internet Explorer) proxy of this user: false when it is off or names no
        /// server. ProxyServer is "host:port", or per protocol ("http=host:port;https=...").
        /// </summary>
        public static bool GetProxyFromIE(ref string server, ref string port)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings"))
            {
                if (key == null || Convert.ToInt32(key.GetValue("ProxyEnable", 0)) != 1)
                {
                    return false;
                }
                string proxy = Convert.ToString(key.GetValue("ProxyServer", string.Empty));
                foreach (string entry in proxy.Split(';'))
                {
                    string address = entry.Substring(entry.IndexOf('=') + 1).Trim();
                    if (entry.Contains("=") && !entry.StartsWith("http=", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    int colon = address.LastIndexOf(':');
                    if (colon > 0)
                    {
                        server = address.Substring(0, colon);
                        port = address.Substring(colon + 1);
                        return true;
                    }
                }
                return false;
            }
        }
    }

    /// <summary>
    /// The tray's product versions (TrayViewModel.IDRIVEAPPLICATION).
    /// </summary>
    public enum ApplicationType
    {
        PORTABLE_BRIVEDOR = 1,
        PORTABLE_BRIVEDOR_EXPRESS = 2,
        BRIVEDOR_EXPRESS = 3,
        BRIVEDOR_EXPRESS_TEAM = 4
    }
}
