// Stand-in for the Windows Wi-Fi layer of GarviNix.Wifi. There is no Wi-Fi radio to ask here, so
// the networks this machine sees and the Wi-Fi storage devices are read from WifiStandIn.txt
// beside the program (tab separated, one a line):
//   network  <SSID> <MAC> <secured 0|1> <gateway IP> <connected 0|1>
//   device   <\\gateway IP> <user> <password> <folder whose subfolders are the device's shares>
// With no file, no network is in range and no device answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NetworkResourceEnumerator;

namespace GarviNix.Wifi
{
    /// <summary>
    /// A Wi-Fi network in range.
    /// </summary>
    public class WifiSSIDDetails
    {
        public string SSID { get; set; }
        public string MACID { get; set; }
        public bool IsSecurityEnabled { get; set; }
    }

    /// <summary>
    /// The network this machine is connected to.
    /// </summary>
    public class WifiDetails
    {
        public string SSID { get; set; }
        public string GatewayIP { get; set; }
    }

    public class WifiManager
    {
        private static readonly WifiManager instance = new WifiManager();
        private readonly Dictionary<string, string> mountedDrives = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static WifiManager Instance
        {
            get { return instance; }
        }

        private static List<string[]> Entries(string kind, int fieldCount)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WifiStandIn.txt");
            if (!File.Exists(file))
                return new List<string[]>();
            return File.ReadAllLines(file)
                .Select(line => line.Split('\t'))
                .Where(fields => fields.Length >= fieldCount && fields[0] == kind)
                .ToList();
        }

        public Dictionary<string, WifiSSIDDetails> GetSSIDWithMacID()
        {
            Dictionary<string, WifiSSIDDetails> networks = new Dictionary<string, WifiSSIDDetails>();
            foreach (string[] network in Entries("network", 6))
            {
                networks[network[1]] = new WifiSSIDDetails { SSID = network[1], MACID = network[2], IsSecurityEnabled = network[3] == "1" };
            }
            return networks;
        }

        /// <summary>
        /// The connected network, or null when none is.
        /// </summary>
        public WifiDetails GetConnectedWifiDetails()
        {
            string[] network = Entries("network", 6).FirstOrDefault(fields => fields[5] == "1");
            return network == null ? null : new WifiDetails { SSID = network[1], GatewayIP = network[4] };
        }

        private static string[] Device(string serverIP)
        {
            string server = serverIP.TrimEnd('\\');
            return Entries("device", 5).FirstOrDefault(fields => string.Equals(fields[1].TrimEnd('\\'), server, StringComparison.OrdinalIgnoreCase)
                || server.StartsWith(fields[1].TrimEnd('\\') + "\\", StringComparison.OrdinalIgnoreCase));
        }

        public ConnectionStatus ConnectToWifiDevice(string serverIP)
        {
            return Device(serverIP) == null ? ConnectionStatus.NOT_A_STORAGE_DEVICE : ConnectionStatus.SUCCESS;
        }

        /// <summary>
        /// Signs in to the device at serverIP; its shares come back as \\server\share.
        /// </summary>
        public ConnectionStatus AuthenicateWifiDevice(string serverIP, string userName, string password, out List<string> remoteFolders)
        {
            remoteFolders = new List<string>();
            string[] device = Device(serverIP);
            if (device == null)
                return ConnectionStatus.NOT_A_STORAGE_DEVICE;
            if (!Directory.Exists(device[4]))
                return ConnectionStatus.CANNOT_ACCESS;
            if (!string.Equals(device[2], userName ?? string.Empty, StringComparison.OrdinalIgnoreCase) || device[3] != (password ?? string.Empty))
                return ConnectionStatus.WRONG_USERNAME_OR_PASSWORD;
            foreach (string share in Directory.GetDirectories(device[4]))
                remoteFolders.Add(device[1].TrimEnd('\\') + "\\" + Path.GetFileName(share));
            return ConnectionStatus.SUCCESS;
        }

        /// <summary>
        /// Maps a device share to a drive letter; an empty letter only checks the share.
        /// </summary>
        public ConnectionStatus MountWifiDevice(string driveLetter, string remotePath, string userName, string password)
        {
            List<string> shares;
            ConnectionStatus status = AuthenicateWifiDevice(remotePath, userName, password, out shares);
            if (status != ConnectionStatus.SUCCESS)
                return status;
            if (!shares.Contains(remotePath.TrimEnd('\\'), StringComparer.OrdinalIgnoreCase))
                return ConnectionStatus.CANNOT_ACCESS;
            if (string.IsNullOrEmpty(driveLetter))
                return ConnectionStatus.SUCCESS;
            lock (mountedDrives)
            {
                string mapped;
                if (mountedDrives.TryGetValue(driveLetter, out mapped))
                    return string.Equals(mapped, remotePath, StringComparison.OrdinalIgnoreCase) ? ConnectionStatus.ALREADY_MAPPED : ConnectionStatus.FAILED;
                mountedDrives[driveLetter] = remotePath;
            }
            return ConnectionStatus.SUCCESS;
        }
    }
}
