using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace GarviNix.Utility
{
    /// <summary>
    /// kernel32 directory search used by the enumeration. Off Windows the same calls walk the
    /// directory with System.IO, so a handle stands for a list of entries starting with "." and "..".
    /// </summary>
    public static class UtilDeclare
    {
        public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
        public const uint INVALID_FILE_ATTRIBUTES = 0xFFFFFFFF;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct WIN32_FIND_DATA
        {
            public FileAttributes dwFileAttributes;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftCreationTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastAccessTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastWriteTime;
            public uint nFileSizeHigh;
            public uint nFileSizeLow;
            public uint dwReserved0;
            public uint dwReserved1;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string cFileName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
            public string cAlternateFileName;
        }

        private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
        private static readonly Dictionary<long, Queue<WIN32_FIND_DATA>> searches = new Dictionary<long, Queue<WIN32_FIND_DATA>>();
        private static long lastHandle;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "FindFirstFileW", SetLastError = true)]
        private static extern IntPtr NativeFindFirstFile(string lpFileName, out WIN32_FIND_DATA lpFindFileData);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "FindNextFileW", SetLastError = true)]
        private static extern bool NativeFindNextFile(IntPtr hFindFile, out WIN32_FIND_DATA lpFindFileData);

        [DllImport("kernel32.dll", EntryPoint = "FindClose", SetLastError = true)]
        private static extern bool NativeFindClose(IntPtr hFindFile);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetFileAttributesW", SetLastError = true)]
        private static extern uint NativeGetFileAttributes(string lpFileName);

        /// <summary>
        /// The folder of a CSIDL id (14: My Videos).
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHGetSpecialFolderPath", CharSet = CharSet.Unicode)]
        public static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, [Out] System.Text.StringBuilder lpszPath, int nFolder, bool fCreate);

        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        private static extern int NativeFindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool NativeSetForegroundWindow(int hWnd);

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
        private static extern bool NativeGetWindowRect(HandleRef hWnd, ref RECT lpRect);

        /// <summary>
        /// The window's screen rectangle.
        /// </summary>
        public static bool GetWindowRect(HandleRef hWnd, ref RECT lpRect)
        {
            return NativeGetWindowRect(hWnd, ref lpRect);
        }

        /// <summary>
        /// The window's handle, or 0 when none has that title.
        /// </summary>
        public static int FindWindow(string lpClassName, string lpWindowName)
        {
            return NativeFindWindow(lpClassName, lpWindowName);
        }

        public static bool SetForegroundWindow(int hWnd)
        {
            return NativeSetForegroundWindow(hWnd);
        }

        public static IntPtr FindFirstFile(string lpFileName, out WIN32_FIND_DATA lpFindFileData)
        {
            if (IsWindows)
                return NativeFindFirstFile(lpFileName, out lpFindFileData);

            lpFindFileData = new WIN32_FIND_DATA();
            string path = StripLongPathPrefix(lpFileName).TrimEnd('\0');
            string directory = Path.GetDirectoryName(path);
            string pattern = Path.GetFileName(path);
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
                return INVALID_HANDLE_VALUE;

            Queue<WIN32_FIND_DATA> entries = new Queue<WIN32_FIND_DATA>();
            if (pattern == "*" || pattern == "*.*")
            {
                entries.Enqueue(ToFindData(new DirectoryInfo(directory), "."));
                entries.Enqueue(ToFindData(new DirectoryInfo(directory), ".."));
            }
            foreach (FileSystemInfo info in new DirectoryInfo(directory).EnumerateFileSystemInfos(string.IsNullOrEmpty(pattern) ? "*" : pattern)
                .OrderBy(i => i.Name, StringComparer.OrdinalIgnoreCase))
                entries.Enqueue(ToFindData(info, info.Name));
            if (entries.Count == 0)
                return INVALID_HANDLE_VALUE;

            lpFindFileData = entries.Dequeue();
            lock (searches)
            {
                IntPtr handle = new IntPtr(++lastHandle);
                searches[handle.ToInt64()] = entries;
                return handle;
            }
        }

        public static bool FindNextFile(IntPtr hFindFile, out WIN32_FIND_DATA lpFindFileData)
        {
            if (IsWindows)
                return NativeFindNextFile(hFindFile, out lpFindFileData);

            lpFindFileData = new WIN32_FIND_DATA();
            lock (searches)
            {
                Queue<WIN32_FIND_DATA> entries;
                if (!searches.TryGetValue(hFindFile.ToInt64(), out entries) || entries.Count == 0)
                    return false;
                lpFindFileData = entries.Dequeue();
                return true;
            }
        }

        public static bool FindClose(IntPtr hFindFile)
        {
            if (IsWindows)
                return NativeFindClose(hFindFile);
            lock (searches)
                return searches.Remove(hFindFile.ToInt64());
        }

        public static uint GetFileAttributes(string lpFileName)
        {
            if (IsWindows)
                return NativeGetFileAttributes(lpFileName);
            string path = StripLongPathPrefix(lpFileName).TrimEnd('\0');
            if (!File.Exists(path) && !Directory.Exists(path))
                return INVALID_FILE_ATTRIBUTES;
            return (uint)File.GetAttributes(path);
        }

        private static string StripLongPathPrefix(string path)
        {
            if (path.StartsWith(@"\\?\"))
                path = path.Substring(4);
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        private static WIN32_FIND_DATA ToFindData(FileSystemInfo info, string name)
        {
            WIN32_FIND_DATA data = new WIN32_FIND_DATA();
            data.dwFileAttributes = info.Attributes;
            data.cFileName = name;
            data.ftCreationTime = ToFileTime(info.CreationTimeUtc);
            data.ftLastAccessTime = ToFileTime(info.LastAccessTimeUtc);
            data.ftLastWriteTime = ToFileTime(info.LastWriteTimeUtc);
            FileInfo file = info as FileInfo;
            if (file != null)
            {
                data.nFileSizeHigh = (uint)((ulong)file.Length >> 32);
                data.nFileSizeLow = (uint)((ulong)file.Length & 0xFFFFFFFF);
            }
            return data;
        }

        private static System.Runtime.InteropServices.ComTypes.FILETIME ToFileTime(DateTime utc)
        {
            long value = utc.ToFileTimeUtc();
            System.Runtime.InteropServices.ComTypes.FILETIME time = new System.Runtime.InteropServices.ComTypes.FILETIME();
            time.dwLowDateTime = (int)(value & 0xFFFFFFFF);
            time.dwHighDateTime = (int)(value >> 32);
            return time;
        }
    }
}
