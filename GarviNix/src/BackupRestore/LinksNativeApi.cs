/*
 * Declares the Win32 DeviceIoControl import, used to send control codes to an open device handle.
 */
namespace GarviNix.BackupRestore
{
    using System;
    using System.Runtime.InteropServices;

    public static class LinksNativeApi
    {
        /// <summary>
        /// SetLastError makes the failure code readable through Marshal.GetLastWin32Error after a
        /// false return.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "DeviceIoControl", SetLastError = true,
             CharSet = CharSet.Auto)]
        public static extern bool DeviceIoControl(
            IntPtr hDevice,
            uint dwIoControlCode,
            IntPtr InBuffer,
            int nInBufferSize,
            IntPtr OutBuffer,
            int nOutBufferSize,
            out int pBytesReturned,
            IntPtr lpOverlapped);
    }
}
