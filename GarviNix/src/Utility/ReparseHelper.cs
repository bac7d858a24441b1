/*
 * Decides whether a path should be skipped during processing. ShouldSkip first reads the file
 * attributes; a path that is not a reparse point is processed without further work. For reparse
 * points, GetReparseTag opens the entry itself with CreateFile and reads its tag through
 * DeviceIoControl, returning 0 on any failure. Symbolic links, mount points, unreadable paths and
 * unknown tags are skipped. Cloud-tagged files are skipped only while marked Offline, and other
 * tags are processed.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace GarviNix.Utility
{
    public static class ReparseHelper
    {
        private const uint FSCTL_GET_REPARSE_POINT = 0x900A8;
        private const int FILE_FLAG_OPEN_REPARSE_POINT = 0x200000;
        private const int FILE_FLAG_BACKUP_SEMANTICS = 0x02000000;

        private const uint IO_REPARSE_TAG_SYMLINK = 0xA000000C;
        private const uint IO_REPARSE_TAG_MOUNT_POINT = 0xA0000003;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern Microsoft.Win32.SafeHandles.SafeFileHandle CreateFile(
            string lpFileName,
            int dwDesiredAccess,
            FileShare dwShareMode,
            IntPtr lpSecurityAttributes,
            FileMode dwCreationDisposition,
            int dwFlagsAndAttributes,
            IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(
            Microsoft.Win32.SafeHandles.SafeFileHandle hDevice,
            uint dwIoControlCode,
            IntPtr lpInBuffer,
            int nInBufferSize,
            IntPtr lpOutBuffer,
            int nOutBufferSize,
            out int lpBytesReturned,
            IntPtr lpOverlapped);

        public static bool ShouldSkip(string path)
        {
            IDLogger.WriteTrace("[ReparseHelper] Checking: " + path);

            if (string.IsNullOrWhiteSpace(path))
            {
                IDLogger.WriteTrace("[ReparseHelper] Path is null/empty → SKIP");
                return true;
            }

            FileAttributes attributes;
            try
            {
                // File.GetAttributes throws for missing or inaccessible paths, and such paths are
                // then skipped rather than processed.
                attributes = File.GetAttributes(path);
                IDLogger.WriteTrace($"[ReparseHelper] Attributes: {attributes}");
            }
            catch (Exception ex)
            {
                IDLogger.WriteTrace("[ReparseHelper] Failed to get attributes. Exception: " + ex.Message + " → SKIP");
                return true;
            }

            if ((attributes & FileAttributes.ReparsePoint) == 0)
            {
                IDLogger.WriteTrace("[ReparseHelper] Not a reparse point → PROCESS");
                return false;
            }

            IDLogger.WriteTrace("[ReparseHelper] ReparsePoint detected. Fetching tag...");

            uint tag = GetReparseTag(path);
            IDLogger.WriteTrace($"[ReparseHelper] Reparse tag: 0x{tag:X}");

            // GetReparseTag returns 0 for every failure, so a tag that could not be read leads to
            // a skip.
            if (tag == 0)
            {
                System.Diagnostics.Trace.WriteLine("[ReparseHelper] Could not determine tag → SKIP (safe fallback)");
                return true;
            }

            // Always skip symlinks and mount points.
            if (tag == IO_REPARSE_TAG_SYMLINK)
            {
                IDLogger.WriteTrace("[ReparseHelper] Symbolic link detected → SKIP");
                return true;
            }
            if (tag == IO_REPARSE_TAG_MOUNT_POINT)
            {
                IDLogger.WriteTrace("[ReparseHelper] Mount point detected → SKIP");
                return true;
            }

            // Cloud file handling:
            // Use FileAttributes.Offline to distinguish online-only (placeholder)
            // from already-hydrated (local) cloud files.
            if (IsCloudTag(tag))
            {
                if ((attributes & FileAttributes.Offline) != 0)
                {
                    IDLogger.WriteTrace("[ReparseHelper] Online-only cloud file " + path + " → SKIP");
                    return true;
                }
                IDLogger.WriteTrace("[ReparseHelper] Local cloud file " + path + " → PROCESS");
                return false;
            }

            // Other reparse points (likely cloud)
            IDLogger.WriteTrace("[ReparseHelper] Non-dangerous reparse point (likely cloud) → PROCESS");
            // Any tag that is not a symlink, a mount point or cloud-tagged ends here and is
            // processed.
            return false;
        }

        /// <summary>
        /// Compares only the high 16 bits with 0x9000: 0x9000001A and 0x9000F01A match, while
        /// 0x9001001A and 0xA000000C do not.
        /// </summary>
        private static bool IsCloudTag(uint tag)
        {
            return (tag & 0xFFFF0000) == 0x90000000;
        }

        private static uint GetReparseTag(string path)
        {
            Microsoft.Win32.SafeHandles.SafeFileHandle handle = null;
            IntPtr buffer = IntPtr.Zero;

            try
            {
                // Desired access 0 opens the entry without data access.
                // FILE_FLAG_OPEN_REPARSE_POINT opens the reparse point itself rather than its
                // target, and BACKUP_SEMANTICS allows directories to be opened. Full sharing
                // avoids blocking other users of the file.
                handle = CreateFile(
                    path,
                    0,
                    FileShare.Read | FileShare.Write | FileShare.Delete,
                    IntPtr.Zero,
                    FileMode.Open,
                    FILE_FLAG_BACKUP_SEMANTICS | FILE_FLAG_OPEN_REPARSE_POINT,
                    IntPtr.Zero);

                // An invalid handle, for example when the path is gone or access is denied, gives
                // 0, so ShouldSkip skips the path.
                if (handle.IsInvalid)
                {
                    IDLogger.WriteTrace( $"[ReparseHelper] CreateFile failed. Win32Error: {Marshal.GetLastWin32Error()}");
                    return 0;
                }

                // A buffer of the maximum reparse data size (16 KB) is used. The tag is the first
                // 4 bytes of the returned data, so only the start of the buffer is read.
                int bufferSize = 16 * 1024;
                // Unmanaged buffer, released in the finally block on every path.
                buffer = Marshal.AllocHGlobal(bufferSize);

                int bytesReturned;
                bool success = DeviceIoControl(
                    handle,
                    FSCTL_GET_REPARSE_POINT,
                    IntPtr.Zero,
                    0,
                    buffer,
                    bufferSize,
                    out bytesReturned,
                    IntPtr.Zero);

                if (!success)
                {
                    IDLogger.WriteTrace($"[ReparseHelper] DeviceIoControl failed. Win32Error: {Marshal.GetLastWin32Error()}");
                    return 0;
                }

                // The signed value read is cast to uint, keeping its bits, so -1610612724 becomes
                // 0xA000000C and matches IO_REPARSE_TAG_SYMLINK.
                return (uint)Marshal.ReadInt32(buffer);
            }
            catch (Exception ex)
            {
                IDLogger.WriteTrace("[ReparseHelper] Exception in GetReparseTag: " + ex.Message);
                return 0;
            }
            finally
            {
                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(buffer);
                }

                // Both resources are released even after the early returns above; the handle is
                // closed only if CreateFile produced a valid one.
                if (handle != null && !handle.IsInvalid)
                {
                    handle.Close();
                }
            }
        }
    }
}
