using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using GarviNix.Network;
using NetworkResourceEnumerator;

namespace GarviNix.Wifi
{
    /// <summary>
    /// The wireless network this computer is on and the ones in reach (from the system's WLAN
    /// service through netsh), and the storage device behind a Wi-Fi network: its shares are
    /// reached at the network's gateway and mapped to drive letters.
    /// </summary>
    public class WifiManager
    {
        private static readonly WifiManager instance = new WifiManager();

        public static WifiManager Instance
        {
            get { return instance; }
        }

        private WifiManager()
        {
        }

        /// <summary>
        /// The networks in reach by name, with the access point's MAC address and whether it asks
        /// for a key; empty when the computer has no wireless service.
        /// </summary>
        public Dictionary<string, WifiSSIDDetails> GetSSIDWithMacID()
        {
            Dictionary<string, WifiSSIDDetails> list = new Dictionary<string, WifiSSIDDetails>();
            WifiSSIDDetails current = null;
            foreach (string line in Netsh("wlan show networks mode=bssid"))
            {
                string name, value;
                if (!Split(line, out name, out value))
                    continue;
                if (name.StartsWith("SSID", StringComparison.OrdinalIgnoreCase) && value.Length > 0)
                {
                    current = new WifiSSIDDetails { SSID = value };
                    list[value] = current;
                }
                else if (current != null && name.Equals("Authentication", StringComparison.OrdinalIgnoreCase))
                    current.IsSecurityEnabled = !value.Equals("Open", StringComparison.OrdinalIgnoreCase);
                else if (current != null && name.StartsWith("BSSID", StringComparison.OrdinalIgnoreCase) && string.IsNullOrEmpty(current.MACID))
                    current.MACID = value;
            }
            return list;
        }

        /// <summary>
        /// The wireless network this computer is connected to, with its gateway address; null
        /// when it is on none.
        /// </summary>
        public WifiDetails GetConnectedWifiDetails()
        {
            WifiDetails details = null;
            foreach (string line in Netsh("wlan show interfaces"))
            {
                string name, value;
                if (!Split(line, out name, out value))
                    continue;
                if (name.Equals("SSID", StringComparison.OrdinalIgnoreCase))
                    details = new WifiDetails { SSID = value };
                else if (name.Equals("BSSID", StringComparison.OrdinalIgnoreCase) && details != null)
                    details.MACID = value;
            }
            if (details == null)
                return null;
            NetworkInterface wireless = NetworkInterface.GetAllNetworkInterfaces()
                .FirstOrDefault(n => n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 && n.OperationalStatus == OperationalStatus.Up);
            if (wireless != null)
            {
                GatewayIPAddressInformation gateway = wireless.GetIPProperties().GatewayAddresses.FirstOrDefault();
                if (gateway != null)
                    details.GatewayIP = gateway.Address.ToString();
            }
            return details;
        }

        /// <summary>
        /// Reaches the device at a server path (\\address) without signing in.
        /// </summary>
        public ConnectionStatus ConnectToWifiDevice(string serverPath)
        {
            return ToStatus(ConnectionManager.ConnectToUncPath(serverPath, null, null, ConnectionMode.Temporary));
        }

        /// <summary>
        /// Joins a wireless network: a WLAN profile with its name and key (WPA2 personal, or open
        /// without a key) is stored first.
        /// </summary>
        public bool ConnectToWifiNetwork(string ssid, string key)
        {
            string profile = Path.Combine(Path.GetTempPath(), "wlan_" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                string security = string.IsNullOrEmpty(key)
                    ? "<authEncryption><authentication>open</authentication><encryption>none</encryption><useOneX>false</useOneX></authEncryption>"
                    : "<authEncryption><authentication>WPA2PSK</authentication><encryption>AES</encryption><useOneX>false</useOneX></authEncryption>"
                      + "<sharedKey><keyType>passPhrase</keyType><protected>false</protected><keyMaterial>" + System.Security.SecurityElement.Escape(key) + "</keyMaterial></sharedKey>";
                File.WriteAllText(profile, "<?xml version=\"1.0\"?><WLANProfile xmlns=\"http://www.microsoft.com/networking/WLAN/profile/v1\"><name>" + System.Security.SecurityElement.Escape(ssid)
                    + "</name><SSIDConfig><SSID><name>" + System.Security.SecurityElement.Escape(ssid) + "</name></SSID></SSIDConfig><connectionType>ESS</connectionType><connectionMode>manual</connectionMode><MSM><security>"
                    + security + "</security></MSM></WLANProfile>");
                Netsh("wlan add profile filename=\"" + profile + "\"");
                return Netsh("wlan connect name=\"" + ssid + "\"").Any(l => l.IndexOf("success", StringComparison.OrdinalIgnoreCase) >= 0);
            }
            finally
            {
                try { File.Delete(profile); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Signs in to the device at a server path (\\address) and lists its shares.
        /// </summary>
        public ConnectionStatus AuthenicateWifiDevice(string serverPath, string userName, string password, out List<string> sharedFolders)
        {
            sharedFolders = new List<string>();
            ConnectionResult result = ConnectionManager.ConnectToUncPath(serverPath, userName, password, ConnectionMode.Temporary);
            ConnectionStatus status = ToStatus(result);
            if (status != ConnectionStatus.SUCCESS)
                return status;
            try
            {
                foreach (object share in new NetResourceEnum(serverPath, ResourceScope.RESOURCE_GLOBALNET, ResourceType.RESOURCETYPE_DISK, ResourceUsage.RESOURCEUSAGE_ALL, ResourceDisplayType.RESOURCEDISPLAYTYPE_SHARE))
                    sharedFolders.Add(share.ToString());
            }
            catch (Exception)
            {
                return ConnectionStatus.CANNOT_ACCESS;
            }
            return sharedFolders.Count > 0 ? ConnectionStatus.SUCCESS : ConnectionStatus.NOT_A_STORAGE_DEVICE;
        }

        /// <summary>
        /// Maps a share of the device to a drive letter ("Z:"); with no letter, connects only.
        /// </summary>
        public ConnectionStatus MountWifiDevice(string drive, string sharePath, string userName, string password)
        {
            ConnectionResult result = string.IsNullOrEmpty(drive)
                ? ConnectionManager.ConnectToUncPath(sharePath, userName, password, ConnectionMode.Temporary)
                : ConnectionManager.MapNetworkDrive(sharePath, drive, userName, password, ConnectionMode.Persistent);
            return ToStatus(result);
        }

        private static ConnectionStatus ToStatus(ConnectionResult result)
        {
            switch (result.ErrorCode)
            {
                case 0: return ConnectionStatus.SUCCESS;
                case 85: return ConnectionStatus.ALREADY_MAPPED;                 // ERROR_ALREADY_ASSIGNED
                case 1219: return ConnectionStatus.ALREADY_CONNECTED;            // ERROR_SESSION_CREDENTIAL_CONFLICT
                case 5:
                case 86:
                case 1326: return ConnectionStatus.WRONG_USERNAME_OR_PASSWORD;  // denied, bad password, logon failure
                case 53:
                case 67:
                case 1203: return ConnectionStatus.CANNOT_ACCESS;                // no such path
                default: return ConnectionStatus.FAILED;
            }
        }

        private static bool Split(string line, out string name, out string value)
        {
            int colon = line.IndexOf(':');
            name = colon > 0 ? line.Substring(0, colon).Trim() : string.Empty;
            value = colon > 0 ? line.Substring(colon + 1).Trim() : string.Empty;
            return colon > 0;
        }

        private static List<string> Netsh(string arguments)
        {
            List<string> lines = new List<string>();
            try
            {
                ProcessStartInfo info = new ProcessStartInfo("netsh", arguments)
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                };
                using (Process process = Process.Start(info))
                {
                    string line;
                    while ((line = process.StandardOutput.ReadLine()) != null)
                        lines.Add(line);
                    process.WaitForExit(30000);
                }
            }
            catch (Exception)
            {
                // No WLAN service on this machine: no wireless networks.
            }
            return lines;
        }
    }

    /// <summary>The wireless network the computer is connected to.</summary>
    public class WifiDetails
    {
        public string SSID { get; set; }
        public string MACID { get; set; }
        public string GatewayIP { get; set; }
    }

    /// <summary>A wireless network in reach.</summary>
    public class WifiSSIDDetails
    {
        public string SSID { get; set; }
        public string MACID { get; set; }
        public bool IsSecurityEnabled { get; set; }

        public override string ToString()
        {
            return SSID;
        }
    }
}
