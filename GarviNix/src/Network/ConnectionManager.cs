using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace GarviNix.Network
{
    /// <summary>
    /// Connects this machine to network shares through mpr.dll (WNetAddConnection2 /
    /// WNetCancelConnection2). A Persistent connection is restored at the next logon.
    /// </summary>
    public static class ConnectionManager
    {
        private const int RESOURCETYPE_DISK = 1;
        private const int CONNECT_UPDATE_PROFILE = 0x1;
        private const int NO_ERROR = 0;
        private const int ERROR_NOT_CONNECTED = 2250;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class NETRESOURCE
        {
            public int dwScope;
            public int dwType;
            public int dwDisplayType;
            public int dwUsage;
            public string lpLocalName;
            public string lpRemoteName;
            public string lpComment;
            public string lpProvider;
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetAddConnection2(NETRESOURCE lpNetResource, string lpPassword, string lpUsername, int dwFlags);

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetCancelConnection2(string lpName, int dwFlags, bool fForce);

        public static ConnectionResult MapNetworkDrive(string uncPath, string drive, string userName, string password, ConnectionMode mode)
        {
            return Connect(uncPath, drive.TrimEnd('\\'), userName, password, mode);
        }

        public static ConnectionResult ConnectToUncPath(string uncPath, string userName, string password, ConnectionMode mode)
        {
            return Connect(uncPath, null, userName, password, mode);
        }

        /// <summary>
        /// Removes the drive letter's mapping and the connection to its share.
        /// </summary>
        public static ConnectionResult DisconnectMapDrive(string drive, string uncPath, bool force)
        {
            ConnectionResult result = Disconnect(drive.Substring(0, Math.Min(2, drive.Length)), force);
            if (!string.IsNullOrEmpty(uncPath))
                Disconnect(uncPath, force);
            return result;
        }

        public static ConnectionResult DisconnectFromUncPath(string uncPath, bool force)
        {
            return Disconnect(uncPath, force);
        }

        /// <summary>
        /// Ends the sessions other machines hold on this one.
        /// </summary>
        public static void DisconnectAllInboundSessions()
        {
            RunNet("session /delete /y");
        }

        /// <summary>
        /// Ends this machine's connections to shares.
        /// </summary>
        public static void DisconnectAllOutboundSessions()
        {
            RunNet("use * /delete /y");
        }

        private static ConnectionResult Connect(string uncPath, string localName, string userName, string password, ConnectionMode mode)
        {
            ConnectionResult result = new ConnectionResult();
            try
            {
                NETRESOURCE resource = new NETRESOURCE { dwType = RESOURCETYPE_DISK, lpLocalName = localName, lpRemoteName = uncPath };
                result.ErrorCode = WNetAddConnection2(resource, password, string.IsNullOrEmpty(userName) ? null : userName,
                    mode == ConnectionMode.Persistent ? CONNECT_UPDATE_PROFILE : 0);
                result.Status = result.ErrorCode == NO_ERROR ? NetConnectionStatus.Connected : NetConnectionStatus.Disconnected;
            }
            catch (Exception ex)
            {
                result.ErrorCode = -1;
                result.Message = ex.Message;
            }
            return result;
        }

        private static ConnectionResult Disconnect(string name, bool force)
        {
            ConnectionResult result = new ConnectionResult { Status = NetConnectionStatus.Connected };
            try
            {
                result.ErrorCode = WNetCancelConnection2(name, CONNECT_UPDATE_PROFILE, force);
                if (result.ErrorCode == NO_ERROR || result.ErrorCode == ERROR_NOT_CONNECTED)
                    result.Status = NetConnectionStatus.Disconnected;
            }
            catch (Exception ex)
            {
                result.ErrorCode = -1;
                result.Message = ex.Message;
            }
            return result;
        }

        private static void RunNet(string arguments)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo("net.exe", arguments) { CreateNoWindow = true, UseShellExecute = false };
                using (Process process = Process.Start(info))
                {
                    process.WaitForExit(60000);
                }
            }
            catch (Exception)
            {
                // No net command on this machine: nothing is connected through it.
            }
        }
    }

    public class ConnectionResult
    {
        public NetConnectionStatus Status { get; set; }
        /// <summary>
        /// The Win32 error code of the call; -1 when it could not be made.
        /// </summary>
        public int ErrorCode { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            return "Status=" + Status + ", ErrorCode=" + ErrorCode + (string.IsNullOrEmpty(Message) ? "" : ", " + Message);
        }
    }
}
