/*
 * Finds which local process owns the other end of an accepted TCP connection by reading the IPv4
 * TCP table that Windows exposes through GetExtendedTcpTable. IsAllowedProcess takes the client's
 * remote port and asks GetPidForLocalPort for the owning PID of the row whose local port matches.
 * That PID is passed to BriveDorConst.IsCallingAssemblyValidByPid. An unresolved PID, a rejected
 * process or any exception all give false.
 */
using BriveDorExtras;
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;


namespace GarviNix.TCP
{
    internal static class ProcessValidator
    {
        /// <summary>
        /// AF_INET limits the table to IPv4 rows; TCP_TABLE_OWNER_PID_ALL asks for rows in every
        /// state, each with its owning PID.
        /// </summary>
        private const int AF_INET = 2;
        private const int TCP_TABLE_OWNER_PID_ALL = 5;

        /// <summary>
        /// Six sequential uints, 24 bytes, laid out like one row of the native table.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MIB_TCPROW_OWNER_PID
        {
            public uint dwState;
            public uint dwLocalAddr;
            public uint dwLocalPort;
            public uint dwRemoteAddr;
            public uint dwRemotePort;
            public uint dwOwningPid;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MIB_TCPTABLE_OWNER_PID
        {
            public uint dwNumEntries;
            // followed by variable-length array of MIB_TCPROW_OWNER_PID
        }

        [DllImport("iphlpapi.dll", SetLastError = true)]
        private static extern uint GetExtendedTcpTable(
            IntPtr pTcpTable,
            ref int dwOutBufLen,
            bool sort,
            int ipVersion,
            int tableClass,
            int reserved);

        /// <summary>
        /// Returns true if the TCP client's remote endpoint port maps to one of the allowed process names.
        /// Returns false if PID cannot be resolved or the process is not in the allowed list.
        /// </summary>
        public static bool IsAllowedProcess(TcpClient client, string[] allowedProcessNames)
        {
            try
            {
                var remoteEp = (System.Net.IPEndPoint)client.Client.RemoteEndPoint;
                // On a connection from this machine, the client's port appears as the local port
                // in the client process's own row of the system table, which is the row
                // GetPidForLocalPort looks for.
                int remotePort = remoteEp.Port;

                int pid = GetPidForLocalPort(remotePort);
                if (pid <= 0)
                {
                    TCPServer.WriteLog("ProcessValidator: could not resolve PID for port " + remotePort + "; allowing (token already validated)." + Environment.NewLine);
                    return false;
                }

                if (BriveDorConst.IsCallingAssemblyValidByPid(pid))
                    return true;

                TCPServer.WriteLog("ProcessValidator: process with PID " + pid + " is not in the allowed list." + Environment.NewLine);
                return false;
            }
            catch (Exception ex)
            {
                TCPServer.WriteLog("ProcessValidator: exception during process check, allowing: " + ex.Message + Environment.NewLine);
                return false;
            }
        }

        private static int GetPidForLocalPort(int port)
        {
            int buffSize = 0;
            // The first call, with a null buffer, only reports the needed size through buffSize.
            GetExtendedTcpTable(IntPtr.Zero, ref buffSize, false, AF_INET, TCP_TABLE_OWNER_PID_ALL, 0);

            var tcpTablePtr = Marshal.AllocHGlobal(buffSize);
            try
            {
                uint result = GetExtendedTcpTable(tcpTablePtr, ref buffSize, false, AF_INET, TCP_TABLE_OWNER_PID_ALL, 0);
                // Any non-zero result gives -1, which the caller treats as unresolved.
                if (result != 0)
                    return -1;

                uint numEntries = (uint)Marshal.ReadInt32(tcpTablePtr);
                int rowSize = Marshal.SizeOf(typeof(MIB_TCPROW_OWNER_PID));
                // Row entries start after dwNumEntries (4 bytes, naturally aligned)
                int tablePtrSize = Marshal.SizeOf(typeof(MIB_TCPTABLE_OWNER_PID));

                for (int i = 0; i < numEntries; i++)
                {
                    // Row i starts at 4 + 24·i bytes, so row 2 begins at byte 52.
                    var rowPtr = new IntPtr(tcpTablePtr.ToInt64() + tablePtrSize + (i * rowSize));
                    var row = (MIB_TCPROW_OWNER_PID)Marshal.PtrToStructure(rowPtr, typeof(MIB_TCPROW_OWNER_PID));

                    // dwLocalPort is stored in network byte order in the table
                    int rowPort = (int)(((row.dwLocalPort & 0xFF) << 8) | ((row.dwLocalPort >> 8) & 0xFF));

                    // Worked: port 50000 is 0xC350, the table holds 0x50C3 in its low two bytes,
                    // and the swap gives back 0xC350. Rows are unsorted, so the first row with a
                    // matching port wins.
                    if (rowPort == port)
                        return (int)row.dwOwningPid;
                }

                return -1;
            }
            finally
            {
                // Freed in finally, so the early return from inside the loop still releases the
                // buffer.
                Marshal.FreeHGlobal(tcpTablePtr);
            }
        }
    }
}
