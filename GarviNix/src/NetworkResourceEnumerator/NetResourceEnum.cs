/*
 * Wraps the Windows networking functions in mpr.dll to list a server's shared disk resources and
 * to open, map and cancel connections to them. Enumeration walks the network tree recursively and
 * appends matching remote names to the aData list. The constructor fills that list at creation,
 * GetNetworkSharedPathsofServer clears and refills it, and GetEnumerator hands it out for foreach.
 * The connection methods build a NETRESOURCE for the path, call the native function and turn its
 * return code into a ConnectionStatus through GetConnectionStatus. Apart from the constructor, the
 * public methods wrap their native calls in catch-all blocks, so such failures surface as
 * ConnectionStatus.None or an empty string or list, or are dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace NetworkResourceEnumerator
{
    public class NetResourceEnum : IEnumerable
    {
        #region Win32Code

        /// <summary>
        /// Opens an enumeration under pRsrc and reads entries one per WNetEnumResource call into a
        /// 16 KB unmanaged buffer. Each entry's lpRemoteName goes into aData when its display type
        /// equals displayType, and any entry flagged as a container is descended into. An open
        /// failure of NO_NET_OR_BAD_PATH throws; any other open failure returns with nothing added.
        /// </summary>
        private void EnumerateSharedResources(NETRESOURCE pRsrc, ResourceScope scope, ResourceType type, ResourceUsage usage, ResourceDisplayType displayType)
        {
            // create a buffer for the enumerated resources
            uint dwSizeOfStruct = 16384;
            IntPtr pBuffer = Marshal.AllocHGlobal((int)dwSizeOfStruct);
            IntPtr pEnum = IntPtr.Zero;
            ErrorCodes nRet;
            // Saved up front because PtrToStructure below overwrites pRsrc, including
            // lpRemoteName, with each enumerated entry; the cancel at the end must use the name
            // this call started from.
            string rootName = pRsrc.lpRemoteName;
            // Requests at most one entry per call, so the start of the buffer is read as a single
            // NETRESOURCE.
            uint Count = 1;
            nRet = WNetOpenEnum(scope, type, usage, pRsrc, out pEnum);
            if (nRet == ErrorCodes.NO_ERROR)
            {
                do
                {
                    // The loop ends on NO_MORE_ITEMS, or on the first other error through the
                    // break below, leaving any entries already added in aData.
                    nRet = WNetEnumResource(pEnum, ref Count, pBuffer, ref dwSizeOfStruct);
                    // Each entry is copied into the same pRsrc instance, which is also handed to
                    // the recursive call and overwritten there; the next iteration reloads it from
                    // this call's own buffer before reading it.
                    if (nRet == ErrorCodes.NO_ERROR)
                    {
                        // copy the resource out of the buffer
                        Marshal.PtrToStructure(pBuffer, pRsrc);
                        // if the display type matches the requested one, then add it to the
                        // list
                        if (pRsrc.dwDisplayType == displayType)
                            aData.Add(pRsrc.lpRemoteName);

                        // if the resource is a container, then call this function
                        // recursively
                        if ((pRsrc.dwUsage & ResourceUsage.RESOURCEUSAGE_CONTAINER) == ResourceUsage.RESOURCEUSAGE_CONTAINER)
                            EnumerateSharedResources(pRsrc, scope, type, usage, displayType);

                    }
                    else if (nRet != ErrorCodes.NO_MORE_ITEMS) break;
                } while (nRet != ErrorCodes.NO_MORE_ITEMS);

                WNetCloseEnum(pEnum);

                // Cancels the connection to the starting name with CONNECT_UPDATE_PROFILE and
                // fForce set, so it is dropped even when files are open; the result is ignored.
                WNetCancelConnection2(rootName, CONNECT_UPDATE_PROFILE, true);

            }
            else if (nRet == ErrorCodes.NO_NET_OR_BAD_PATH)
            {

                // Only this open failure reaches callers as an exception; the constructor lets it
                // propagate while GetNetworkSharedPathsofServer swallows it.
                throw new Exception("Cannot access destination");

            }
            Marshal.FreeHGlobal(pBuffer);

        }

        /// <summary>
        /// The A entry points take ANSI strings, which matches the default ANSI marshalling of the
        /// string parameters and NETRESOURCE string fields used here.
        /// </summary>
        [DllImport("Mpr.dll", EntryPoint = "WNetOpenEnumA")]
        private static extern ErrorCodes
        WNetOpenEnum(ResourceScope dwScope, ResourceType dwType, ResourceUsage dwUsage, NETRESOURCE p, out IntPtr lphEnum);

        [DllImport("Mpr.dll", EntryPoint = "WNetCloseEnum")]
        private static extern ErrorCodes
        WNetCloseEnum(IntPtr hEnum);

        [DllImport("Mpr.dll", EntryPoint = "WNetEnumResourceA")]
        private static extern ErrorCodes
        WNetEnumResource(IntPtr hEnum, ref uint lpcCount, IntPtr buffer, ref uint lpBufferSize);

        [DllImport("Mpr.dll", EntryPoint = "WNetUseConnection")]
        private static extern ErrorCodes
        WNetUseConnection(IntPtr hwndOwner, NETRESOURCE lpNetResource, string lpPassword, string lpUserID, int dwFlags, string lpAccessName, string lpBufferSize, string lpResult);

        /// <summary>
        /// Declared with an int result rather than ErrorCodes; every caller in this class ignores
        /// the value.
        /// </summary>
        [DllImport("mpr.dll")]
        private static extern int WNetCancelConnection2(string lpName, int dwFlags, bool fForce);

        /// <summary>
        /// lpnLength passes the capacity of the StringBuilder that receives the remote name.
        /// </summary>
        [DllImport("mpr.dll")]
        private static extern ErrorCodes WNetGetConnection(string lpLocalName, StringBuilder lpRemoteName, ref int lpnLength);

        [DllImport("mpr.dll")]
        private static extern ErrorCodes WNetAddConnection2(NETRESOURCE lpNetResource, string lpPassword, string lpUsername, uint dwFlags);

        /// <summary>
        /// A class rather than a struct so it marshals as a pointer to the native structure and
        /// PtrToStructure can fill an existing instance; the eight fields must stay in this order
        /// for the layout to match.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class NETRESOURCE
        {
            public ResourceScope dwScope;
            public ResourceType dwType;
            public ResourceDisplayType dwDisplayType;
            public ResourceUsage dwUsage;
            public string lpLocalName;
            public string lpRemoteName;
            public string lpComment;
            public string lpProvider;
        }
        #endregion
        #region privates
        /// <summary>
        /// Passed as dwFlags to every WNetCancelConnection2 call in this class.
        /// </summary>
        private const int CONNECT_UPDATE_PROFILE = 0x00000001;

        /// <summary>
        /// Shared result list of remote names: EnumerateSharedResources appends, GetEnumerator
        /// exposes it, and only GetNetworkSharedPathsofServer clears it, so results from the
        /// constructor remain until that call.
        /// </summary>
        private ArrayList aData = new ArrayList();

        #endregion

        /// <summary>
        /// Enumerates at once under path so the instance is ready for foreach; unlike
        /// GetNetworkSharedPathsofServer it lets the Cannot access destination exception escape.
        /// </summary>
        public NetResourceEnum(string path, ResourceScope scope, ResourceType type, ResourceUsage usage, ResourceDisplayType displayType)
        {
            NETRESOURCE pServer = new NETRESOURCE();
            pServer.lpRemoteName = path;
            pServer.dwType = ResourceType.RESOURCETYPE_DISK;
            EnumerateSharedResources(pServer, scope, type, usage, displayType);
        }

        /// <summary>
        /// Leaves aData empty, for callers that only use the connection methods or fill the list
        /// later through GetNetworkSharedPathsofServer.
        /// </summary>
        public NetResourceEnum()
        {

        }

        /// <summary>
        /// Named Win32 return codes of the imported functions; GetConnectionStatus maps only some
        /// of them and the rest become ConnectionStatus.None.
        /// </summary>
        private enum ErrorCodes
        {
            NO_ERROR = 0,
            ACCESS_DENIED = 5,
            ALREADY_ASSIGNED = 85,
            ERROR_INVALID_PASSWORD = 86,
            BAD_DEVICE = 1200,
            BAD_NET_NAME = 67,
            BAD_PROVIDER = 1204,
            CANCELLED = 1223,
            EXTENDED_ERROR = 1208,
            INVALID_ADDRESS = 487,
            INVALID_PARAMETER = 87,
            ERROR_INVALID_PASSWORDNAME = 1216,
            MORE_DATA = 234,
            NO_MORE_ITEMS = 259,
            NO_NET_OR_BAD_PATH = 1203,
            NO_NETWORK = 1222,
            BAD_PROFILE = 1206,
            CANNOT_OPEN_PROFILE = 1205,
            ERROR_CANT_ACCESS_FILE = 1920,
            DEVICE_IN_USE = 2404,
            NOT_CONNECTED = 2250,
            OPEN_FILES = 2401,
            ERROR_LOGON_FAILURE = 1326,
            ERROR_BAD_NETPATH = 53,
            ERROR_SESSION_CREDENTIAL_CONFLICT = 1219,
        }



        /// <summary>
        /// Trims backslashes from both ends, so Z:\ becomes Z:, then asks for the remote name
        /// behind that local device. The return code is not checked, so the caller gets whatever
        /// text the builder holds, which is empty if the native call throws.
        /// </summary>
        public static string GetNetworkSharePathofDrive(string driveName)
        {
            driveName = driveName.Trim(new char[] { '\\' });

            // Serves both as the builder's capacity and as the buffer length passed to the native
            // call, so the two stay equal.
            int drLength = 256;
            StringBuilder sb = new StringBuilder(drLength);
            try
            {
                WNetGetConnection(driveName, sb, ref drLength);
            }
            catch
            {

            }
            return sb.ToString();
        }

        /// <summary>
        /// Clears aData, enumerates global disk resources under server keeping only share entries,
        /// and copies them into a new list. If the enumeration throws, the exception is swallowed
        /// and the returned list is empty, though aData may still hold partial results.
        /// </summary>
        public List<string> GetNetworkSharedPathsofServer(string server)
        {
            NETRESOURCE pServer = new NETRESOURCE();
            List<string> SharedPaths = new List<string>();
            try
            {
                pServer.lpRemoteName = server;
                aData.Clear();
                EnumerateSharedResources(pServer, ResourceScope.RESOURCE_GLOBALNET, ResourceType.RESOURCETYPE_DISK, ResourceUsage.RESOURCEUSAGE_ALL, ResourceDisplayType.RESOURCEDISPLAYTYPE_SHARE);
                foreach (string s in aData)
                {
                    SharedPaths.Add(s);
                }
            }
            catch (Exception ex)
            {

            }
            return SharedPaths;
        }


        /// <summary>
        /// Probes the path without credentials by opening an enumeration on it and reporting the
        /// open result; for example ACCESS_DENIED yields AuthenticationRequired. The handle is
        /// closed only when the open succeeded, and the connection to the path is cancelled either
        /// way.
        /// </summary>
        public ConnectionStatus ConnectToSharedPath(string path)
        {
            IntPtr pBuffer = Marshal.AllocHGlobal(16384);
            IntPtr pEnum = IntPtr.Zero;
            ErrorCodes nRet = ErrorCodes.NO_ERROR;
            ConnectionStatus status = ConnectionStatus.None;
            NETRESOURCE pRsrc = new NETRESOURCE();
            try
            {
                pRsrc.lpRemoteName = path;
                pRsrc.dwType = ResourceType.RESOURCETYPE_DISK;
                nRet = WNetOpenEnum(ResourceScope.RESOURCE_GLOBALNET, ResourceType.RESOURCETYPE_DISK,
                    ResourceUsage.RESOURCEUSAGE_ALL, pRsrc, out pEnum);
                status = GetConnectionStatus(nRet);
                if (nRet == ErrorCodes.NO_ERROR) WNetCloseEnum(pEnum);
                WNetCancelConnection2(pRsrc.lpRemoteName, CONNECT_UPDATE_PROFILE, true);
            }
            catch (Exception e)
            {

            }

            Marshal.FreeHGlobal(pBuffer);
            return status;
        }


        /// <summary>
        /// Connects with the given credentials and, on success, lists the server's shares before
        /// cancelling that connection. sharedfolders is set to an empty list first and only ever
        /// replaced by another list, so it is never null on return.
        /// </summary>
        public ConnectionStatus AuthenticateSharedPath(string path, string username, string password, out  List<string> sharedfolders)
        {
            ConnectionStatus status = ConnectionStatus.None;
            NETRESOURCE pRsrc = new NETRESOURCE();
            sharedfolders = new List<string>();
            try
            {
                pRsrc.lpRemoteName = path;
                pRsrc.dwType = ResourceType.RESOURCETYPE_DISK;
                // Password precedes the user name, matching the native parameter order; no local
                // device name is given, so no drive letter is assigned.
                ErrorCodes nRet = WNetUseConnection(
                                    IntPtr.Zero,
                                    pRsrc,
                                    password,
                                    username,
                                    0, null, null, null);
                if (nRet == ErrorCodes.NO_ERROR)
                {
                    sharedfolders = GetNetworkSharedPathsofServer(path);
                }
                status = GetConnectionStatus(nRet);
                WNetCancelConnection2(pRsrc.lpRemoteName, CONNECT_UPDATE_PROFILE, true);
               
            }
            catch (Exception e)
            {
            }

            return status;
        }


        /// <summary>
        /// Maps localname, such as Z:, to remotepath with WNetAddConnection2 and no flags. On
        /// ERROR_SESSION_CREDENTIAL_CONFLICT it cancels the connection to remotepath and retries
        /// once, returning the second result whatever it is; None comes back when an exception is
        /// caught.
        /// </summary>
        public ConnectionStatus MapNetworkDrive(string localname, string remotepath, string username, string password)
        {
            try
            {
                NETRESOURCE NetRes = new NETRESOURCE();
                IntPtr pBuffer = IntPtr.Zero;
                NetRes.lpRemoteName = remotepath;
                NetRes.lpLocalName = localname;
                NetRes.dwType = ResourceType.RESOURCETYPE_DISK;

                NetRes.dwScope = ResourceScope.RESOURCE_GLOBALNET;
                NetRes.dwDisplayType = ResourceDisplayType.RESOURCEDISPLAYTYPE_SHARE;
                NetRes.dwUsage = ResourceUsage.RESOURCEUSAGE_ALL;
                ErrorCodes nRet = WNetAddConnection2(NetRes, password, username, 0);
                if (nRet == ErrorCodes.ERROR_SESSION_CREDENTIAL_CONFLICT)
                {
                    CloseSharedPathConnection(NetRes.lpRemoteName);
                    nRet = WNetAddConnection2(NetRes, password, username, 0);
                }
                return GetConnectionStatus(nRet);
            }
            catch (Exception e)
            {
            }
            return ConnectionStatus.None;
        }

        /// <summary>
        /// Returns ConnectionStatus.None and makes no native call.
        /// </summary>
        public ConnectionStatus DisconnectNetworkPath()
        {
            return ConnectionStatus.None;
        }

        /// <summary>
        /// Makes the same credentialed connection as AuthenticateSharedPath but leaves it open;
        /// CloseSharedPathConnection with the same path removes it.
        /// </summary>
        public ConnectionStatus OpenSharedPathConnection(string path, string username, string password)
        {
            ConnectionStatus status = ConnectionStatus.None;
            NETRESOURCE pRsrc = new NETRESOURCE();
            try
            {
                pRsrc.lpRemoteName = path;
                pRsrc.dwType = ResourceType.RESOURCETYPE_DISK;
                ErrorCodes nRet = WNetUseConnection(
                                    IntPtr.Zero,
                                    pRsrc,
                                    password,
                                    username,
                                    0, null, null, null);
                status = GetConnectionStatus(nRet);
            }
            catch (Exception e)
            {
            }
            return status;
        }


        /// <summary>
        /// Cancels the connection by remote name, forced and with CONNECT_UPDATE_PROFILE; the
        /// native result and any exception are discarded, so the caller cannot tell whether
        /// anything was closed.
        /// </summary>
        public void CloseSharedPathConnection(string path)
        {
            NETRESOURCE pRsrc = new NETRESOURCE();
            try
            {
                pRsrc.lpRemoteName = path;
                pRsrc.dwType = ResourceType.RESOURCETYPE_DISK;
                WNetCancelConnection2(pRsrc.lpRemoteName, CONNECT_UPDATE_PROFILE, true);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Normalizes the drive to the colon form before cancelling: Z:\ trims to Z: and Z becomes
        /// Z:. The cancel is forced, so it proceeds even with open files.
        /// </summary>
        public void DisconnectMappedDrive(string drivename)
        {
            try
            {
                drivename = drivename.TrimEnd(new char[] { '\\' });
                if (!drivename.EndsWith(":")) drivename = drivename + ":";
                WNetCancelConnection2(drivename, CONNECT_UPDATE_PROFILE, true);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Translates a native return code into the caller-facing status, with several codes
        /// sharing one status. Any code not listed, such as MORE_DATA or NO_NETWORK, gives None,
        /// the same value the connection methods return when an exception is caught before a status
        /// is set.
        /// </summary>
        private ConnectionStatus GetConnectionStatus(ErrorCodes errorcode)
        {
            ConnectionStatus status = ConnectionStatus.None;
            switch (errorcode)
            {
                case ErrorCodes.ERROR_SESSION_CREDENTIAL_CONFLICT:
                case ErrorCodes.ACCESS_DENIED:
                    status = ConnectionStatus.AuthenticationRequired;
                    break;
                case ErrorCodes.ERROR_LOGON_FAILURE:
                case ErrorCodes.ERROR_INVALID_PASSWORD:
                case ErrorCodes.ERROR_INVALID_PASSWORDNAME:
                    status = ConnectionStatus.InvalidCredentials;
                    break;
                case ErrorCodes.BAD_NET_NAME:
                case ErrorCodes.NO_NET_OR_BAD_PATH:
                case ErrorCodes.ERROR_BAD_NETPATH:
                    status = ConnectionStatus.NotaStorage;
                    break;
                case ErrorCodes.ALREADY_ASSIGNED:
                    status = ConnectionStatus.PathAlreadyMapped;
                    break;
                case ErrorCodes.NO_ERROR:
                    status = ConnectionStatus.Connected;
                    break;
                case ErrorCodes.ERROR_CANT_ACCESS_FILE:
                    status = ConnectionStatus.CannotAccessWifiShare;
                    break;
                default:
                    break;
            }

            return status;
        }



        /// <summary>
        /// Enumerates the remote names currently in aData; calling GetNetworkSharedPathsofServer
        /// during iteration modifies the list, which invalidates this ArrayList enumerator.
        /// </summary>
        public IEnumerator GetEnumerator()
        { return aData.GetEnumerator(); }


    }
}
