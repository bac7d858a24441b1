/*
 * Connects and disconnects network shares through ConnectionManager and reports each outcome as a
 * bool, with the ConnectionManager error code or exception message returned through the ref error
 * argument. When a drive letter is passed, the share is mapped to that letter; otherwise the
 * connection goes straight to the UNC path. The two connect methods differ only in ConnectionMode
 * (Persistent or Temporary) and in how much of their work sits inside the try block. The UNC path,
 * user name and password are written to the Util trace only in masked form, and the
 * ConnectionManager result goes to the TCP server trace.
 */
using System;
using GarviNix.Network;
using GarviNix.Utility;
using System.Security.Cryptography;
using GarviNix.Utility.UNC;

namespace GarviNix
{
    public class NetworkConnectionHelper
    {        

        public bool ConnectNetworkDrive(string strUNCPath, string strMapUserName, string strMapPassword, ref string error, Util objUtil, string drive = "")
        {
            // Cleared first so that, on every path, the caller gets either the result's error code
            // or the exception message.
            error = string.Empty;
            try
            {
                objUtil.Write_Trace("ConnectNetworkDrive using Windows API");
                objUtil.Write_Trace("UNC Path: " + objUtil.GetMaskedString(strUNCPath));
                objUtil.Write_Trace("Username: " + objUtil.GetMaskedString(strMapUserName));
                objUtil.Write_Trace("Password: " + objUtil.GetMaskedString(strMapPassword));

                ConnectionResult result = null;

                // An empty or null drive selects a plain UNC connection, so no drive letter is
                // taken.
                if (!string.IsNullOrEmpty(drive))
                {
                    result = ConnectionManager.MapNetworkDrive(strUNCPath, drive, strMapUserName, strMapPassword, ConnectionMode.Persistent);
                }
                else
                {
                   result = ConnectionManager.ConnectToUncPath(strUNCPath, strMapUserName, strMapPassword, ConnectionMode.Persistent);
                }

                // This is set even on success, so a non-empty error string does not mean failure;
                // callers must use the bool return.
                error = result.ErrorCode.ToString();

                TCP.TCPServer.WriteTrace("Connection Manager: " + result.ToString());

                // Only NetConnectionStatus.Connected counts as success; every other status returns
                // false while still passing back the error code.
                return result.Status == NetConnectionStatus.Connected ? true : false;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                objUtil.Write_Trace("Error in CheckNetUseStartExecution: " + ex.ToString());
                return false;
            }
        }

        public bool DisconnectNetworkDrive(string driveOrUNC, ref string error, Util objUtil)
        {
            try
            {
                error = string.Empty;
                ConnectionResult result = null;

                // A drive location is resolved back to its UNC path before disconnecting; anything
                // else is treated as the UNC path itself.
                if (Util.IsDriveLocation(driveOrUNC))
                {
                    UncUtil _uncUtil = new UncUtil(objUtil.APPDATA_PATH, objUtil.EXEPATH);
                    // Only the first character is kept and a colon appended, so for example
                    // "Z:\\data" is looked up as "Z:".
                    string _uncPath = _uncUtil.GetUNCPath(driveOrUNC[0] + ":");
                    result = ConnectionManager.DisconnectMapDrive(driveOrUNC, _uncPath, true);
                }
                else
                {
                    result = ConnectionManager.DisconnectFromUncPath(driveOrUNC, true);
                }

                error = result.ErrorCode.ToString();
                TCP.TCPServer.WriteTrace("Connection Manager: " + result.ToString());

                // Success here means the result reports Disconnected; any other status gives
                // false.
                return result.Status == NetConnectionStatus.Disconnected ? true : false;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                objUtil.Write_Trace("Disconnect exception: " + ex.ToString());
                return false;
            }
        }

        public bool DeleteAllSessionAndConnectionforUNC(string strUNCPath, ref string error, Util util)
        {
            // Drops all inbound and then all outbound sessions through ConnectionManager, and
            // returns true without inspecting any result.
            ConnectionManager.DisconnectAllInboundSessions();
            ConnectionManager.DisconnectAllOutboundSessions();
            return true;
        }

        public bool ConnectNetworkDriveTemperory(string strUNCPath, string strMapUserName, string strMapPassword, ref string error, Util objUtil, string drive = "")
        {
            error = string.Empty;
            try
            {
                objUtil.Write_Trace("ConnectNetworkDrive using Windows API");
                objUtil.Write_Trace("UNC Path: " + objUtil.GetMaskedString(strUNCPath));
                objUtil.Write_Trace("Username: " + objUtil.GetMaskedString(strMapUserName));
                objUtil.Write_Trace("Password: " + objUtil.GetMaskedString(strMapPassword));
            }
            catch (Exception ex)
            {
                error = ex.Message;
                objUtil.Write_Trace("Error in CheckNetUseStartExecution: " + ex.ToString());
                return false;
            }

            // Only the logging above is inside the try, so an exception thrown by
            // ConnectionManager from here on reaches the caller rather than being turned into a
            // false return.
            ConnectionResult result = null;
            if (!string.IsNullOrEmpty(drive))
            {
                result = ConnectionManager.MapNetworkDrive(strUNCPath, drive, strMapUserName, strMapPassword, ConnectionMode.Temporary);
            }
            else
            {
               result = ConnectionManager.ConnectToUncPath(strUNCPath, strMapUserName, strMapPassword, ConnectionMode.Temporary);
            }

            error = result.ErrorCode.ToString();
            TCP.TCPServer.WriteTrace("Connection Manager: " + result.ToString());

            return result.Status == NetConnectionStatus.Connected ? true : false;
        }
    }
}
