using System;
using System.Net;
using GarviNix.Connect;
using GarviNix.Utility;
using GarviNix.Wifi;

namespace Backup.Utility
{
    /// <summary>
    /// A Wi-Fi storage device as the way to the internet: the computer is on the device's own
    /// network; the device is signed in to (its administrator), then asked to join a nearby
    /// network, after which it passes the computer's traffic on. The device answers at the
    /// gateway of the network the computer is on.
    /// </summary>
    public class WifiPassThrough
    {
        private readonly Util objUtil;
        private readonly string appPath;
        private readonly string exePath;
        private string deviceUser = string.Empty;
        private string devicePassword = string.Empty;

        public WifiPassThrough(string sExePath, string sAppPath)
        {
            exePath = sExePath;
            appPath = sAppPath;
            objUtil = new Util(sAppPath, sExePath);
        }

        private string Gateway
        {
            get
            {
                WifiDetails details = WifiManager.Instance.GetConnectedWifiDetails();
                return details == null ? string.Empty : details.GatewayIP ?? string.Empty;
            }
        }

        /// <summary>Signs in to the device; its name and password are kept for the next steps.</summary>
        public bool AuthenticateWifiDevice(string userName, string password)
        {
            string reply;
            bool ok = Call("/api/login", "user=" + WebUtility.UrlEncode(userName) + "&pwd=" + WebUtility.UrlEncode(password), out reply);
            if (ok)
            {
                deviceUser = userName;
                devicePassword = password;
            }
            return ok;
        }

        /// <summary>
        /// Has the device join a network (by name and access point); the address the device got
        /// there, or empty when it could not join.
        /// </summary>
        public string AuthenticateWifiNetwork(string ssid, string macId, string networkPassword)
        {
            string reply;
            if (!Call("/api/wifi/join", "ssid=" + WebUtility.UrlEncode(ssid) + "&bssid=" + WebUtility.UrlEncode(macId ?? string.Empty) + "&key=" + WebUtility.UrlEncode(networkPassword ?? string.Empty), out reply))
                return string.Empty;
            return Util.GetAttributeValue("ip=\"", reply) ?? string.Empty;
        }

        /// <summary>Joins this computer itself to the chosen network.</summary>
        public bool ConnectToSelectedWifiNetwork(string ssid, string networkPassword)
        {
            return WifiManager.Instance.GetSSIDWithMacID().ContainsKey(ssid) && WifiManager.Instance.ConnectToWifiNetwork(ssid, networkPassword);
        }

        private bool Call(string page, string parameters, out string reply)
        {
            reply = string.Empty;
            string gateway = Gateway;
            if (gateway.Length == 0)
                return false;
            string auth = deviceUser.Length == 0 ? string.Empty : "&auth_user=" + WebUtility.UrlEncode(deviceUser) + "&auth_pwd=" + WebUtility.UrlEncode(devicePassword);
            bool ok = new HttpConnect(appPath, exePath).HttpPost(gateway, page, parameters + auth, false, "http://", "POST", out reply, "application/x-www-form-urlencoded", true);
            if (!ok)
                objUtil.Write_Trace("WifiPassThrough " + page + ": " + reply);
            return ok;
        }
    }
}
