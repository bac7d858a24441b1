/*
 * Provides the shared machinery for the pipe servers. It stores the pipe name, folders and access
 * list, and it runs the subclass's AcceptLoop on a background thread between Start and Stop.
 * Before a subclass serves a client, VerifyClientProcess identifies the client's executable. On
 * Windows it gets the client's process id from the pipe and the image path from the process;
 * elsewhere it uses the socket's peer credentials and /proc. It then passes that path to
 * BriveDorConst.IsCallingAssemblyValid. WriteTrace appends diagnostic lines through one Util
 * instance.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;
using GarviNix.Utility;
using BriveDorExtras;

namespace GarviNix.NamedPipes
{
    public abstract class NamedPipeServerBase
    {
        protected readonly string _pipeName;
        protected readonly string _localPath;
        protected readonly string _exePath;
        /// <summary>
        /// This instance is used only by WriteTrace; connection handlers build their own.
        /// </summary>
        private readonly Util _objUtil;
        protected readonly PipeSecurity _pipeSecurity;

        /// <summary>
        /// The field is volatile so the accept thread sees the write from Stop without a lock.
        /// </summary>
        protected volatile bool _running;

        protected NamedPipeServerBase(
            string pipeName, string localPath, string exePath)
        {
            // A null or empty localPath throws before any field is set.
            if (string.IsNullOrEmpty(localPath))
                throw new ArgumentNullException("localPath");

            _pipeName = pipeName;
            _localPath = localPath;
            _exePath = exePath;
            _objUtil = new Util(localPath, exePath);
            // Off Windows the pipe is a local socket, which takes no access list.
            _pipeSecurity = IsWindows ? BuildPipeSecurity() : null;
        }

        protected abstract string ServerName { get; }

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        /// <summary>
        /// The accept thread is a background thread, so a running server does not keep the process
        /// alive. Calling Start twice starts two accept loops on the same pipe name.
        /// </summary>
        public void Start()
        {
            _running = true;
            Thread acceptThread = new Thread(AcceptLoop);
            acceptThread.IsBackground = true;
            acceptThread.Name = ServerName + "_" + _pipeName;
            acceptThread.Start();
        }

        /// <summary>
        /// Only the flag is cleared: no pipe instance is closed, and connected clients are served
        /// until they leave.
        /// </summary>
        public void Stop()
        {
            _running = false;
        }

        protected abstract void AcceptLoop();

        // Returns true if the client process is allowed to connect.
        //   1. Resolve the client's executable path from its PID.
        //   2. Validate that executable as a calling assembly.
        protected bool VerifyClientProcess(NamedPipeServerStream stream, Util util)
        {
            string senderPath;
            if (!TryGetClientExePath(stream, out senderPath))
            {
                WriteTrace("could not resolve client exe path — rejecting connection.");
                return false;
            }

            return BriveDorConst.IsCallingAssemblyValid(senderPath);
        }

        /// <summary>
        /// Every handler thread traces through the one shared _objUtil, writing one timestamped
        /// line per call to PipeTrace.txt.
        /// </summary>
        public void WriteTrace(string message)
        {
            _objUtil.WriteFile_Append(
                Util.GetAppDataPath() + @"LANRONOR\",
                "PipeTrace.txt",
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " - " + ServerName + ": " + message + "\n",
                Encoding.UTF8,
                true);
        }

        /// <summary>
        /// On Windows, this asks the pipe for the client's process id, opens that process with
        /// limited query rights and reads its full image path. Any failed step returns false with
        /// exePath null.
        /// </summary>
        protected static bool TryGetClientExePath(NamedPipeServerStream stream, out string exePath)
        {
            exePath = null;
            if (!IsWindows)
                return TryGetUnixClientExePath(stream, out exePath);

            uint clientPid;
            if (!NativeMethods.GetNamedPipeClientProcessId(stream.SafePipeHandle, out clientPid))
                return false;

            IntPtr hProcess = NativeMethods.OpenProcess(
                NativeMethods.PROCESS_QUERY_LIMITED_INFORMATION,
                false,
                clientPid);
            if (hProcess == IntPtr.Zero)
                return false;

            try
            {
                StringBuilder sb = new StringBuilder(1024);
                // size goes in as the buffer capacity in characters and comes back as the length
                // written, which bounds the ToString.
                uint size = (uint)sb.Capacity;
                if (!NativeMethods.QueryFullProcessImageName(hProcess, 0, sb, ref size))
                    return false;

                exePath = sb.ToString(0, (int)size);
                return true;
            }
            finally
            {
                // The process handle is closed whether the query succeeds or fails.
                NativeMethods.CloseHandle(hProcess);
            }
        }

        // Off Windows the pipe is a Unix socket: its peer credentials give the client's process id.
        // A program that the runtime runs ("mono BriveDor.exe") is the first argument of the
        // runtime's command line that is no runtime option.
        private static bool TryGetUnixClientExePath(NamedPipeServerStream stream, out string exePath)
        {
            exePath = null;
            // The peer-credential record holds the process id, user id and group id as three
            // 4-byte integers, and only the first is read.
            byte[] credentials = new byte[12];
            int length = credentials.Length;
            if (NativeMethods.getsockopt((int)stream.SafePipeHandle.DangerousGetHandle(), NativeMethods.SOL_SOCKET, NativeMethods.SO_PEERCRED, credentials, ref length) != 0)
                return false;
            int clientPid = BitConverter.ToInt32(credentials, 0);
            using (Process self = Process.GetCurrentProcess())
            using (Process client = Process.GetProcessById(clientPid))
            {
                exePath = client.MainModule.FileName;
                // When the client's main module is the same host program as this server, the
                // program comes from the command line. For "mono\0--debug\0Client.exe" the first
                // entry is skipped, "--debug" is passed over and "Client.exe" is chosen.
                if (exePath == self.MainModule.FileName)
                    exePath = File.ReadAllText("/proc/" + clientPid + "/cmdline").Split('\0').Skip(1).FirstOrDefault(arg => arg.Length > 0 && !arg.StartsWith("-"));
            }
            // A relative path ("mono Client.exe") is the client's, from its own working folder.
            if (exePath != null && !Path.IsPathRooted(exePath))
            {
                byte[] cwd = new byte[4096];
                // readlink returns a byte count with no terminator, or -1 on failure. On failure
                // exePath becomes null and the client is rejected.
                length = (int)NativeMethods.readlink("/proc/" + clientPid + "/cwd", cwd, (IntPtr)cwd.Length);
                exePath = length > 0 ? Path.Combine(Encoding.UTF8.GetString(cwd, 0, length), exePath) : null;
            }
            return exePath != null;
        }

        // Collect Access Controls:
        protected static PipeSecurity BuildPipeSecurity()
        {
            PipeSecurity ps = new PipeSecurity();
            ps.AddAccessRule(new PipeAccessRule(
                new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null),
                PipeAccessRights.FullControl,
                AccessControlType.Allow));
            ps.AddAccessRule(new PipeAccessRule(
                new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null),
                PipeAccessRights.FullControl,
                AccessControlType.Allow));
            ps.AddAccessRule(new PipeAccessRule(
                new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null),
                PipeAccessRights.ReadWrite,
                AccessControlType.Allow));
            return ps;
        }

        protected static class NativeMethods
        {
            /// <summary>
            /// This is the access right requested from OpenProcess, and QueryFullProcessImageName
            /// needs no more than it.
            /// </summary>
            internal const uint PROCESS_QUERY_LIMITED_INFORMATION = 0x1000;

            [DllImport("kernel32.dll", SetLastError = true)]
            internal static extern bool GetNamedPipeClientProcessId(
                [In] SafeHandle Pipe,
                out uint ClientProcessId);

            [DllImport("kernel32.dll", SetLastError = true)]
            internal static extern IntPtr OpenProcess(
                uint dwDesiredAccess, bool bInheritHandle, uint dwProcessId);

            [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
            internal static extern bool QueryFullProcessImageName(
                IntPtr hProcess, uint dwFlags, StringBuilder lpExeName, ref uint lpdwSize);

            [DllImport("kernel32.dll", SetLastError = true)]
            internal static extern bool CloseHandle(IntPtr hObject);

            internal const int SOL_SOCKET = 1;
            internal const int SO_PEERCRED = 17;

            [DllImport("libc", SetLastError = true)]
            internal static extern int getsockopt(int socket, int level, int optionName, byte[] optionValue, ref int optionLength);

            [DllImport("libc", SetLastError = true)]
            internal static extern IntPtr readlink(string path, byte[] buffer, IntPtr bufferSize);
        }
    }
}
