// Stand-in for Windows' drive letters, volume snapshot devices and file security reads
// (GetAccessControl) off Windows (not the maker's code), where Mono has none of them.
// - A drive letter X stands for the folder or NTFS image file named by the setting (environment
//   variable) WINDOWS_DRIVE_X; the kernel32 stand-in (stubs/Kernel32) reads the same setting.
// - A snapshot path is a folder, or an NTFS image file: "<image>\dir\file" names dir\file inside
//   the image, which LTRData.DiscUtils.Ntfs reads.
// - Security: inside an NTFS image, the file's own security descriptor; on a folder of this
//   machine, which has no Windows ACL, a DACL made from what it allows (read-only or full).
using System;
using System.IO;
using System.Linq;
using DiscUtils.Core.WindowsSecurity.AccessControl;
using DiscUtils.Ntfs;

namespace WindowsVolumes
{
    public static class Volumes
    {
        /// <summary>
        /// The local path a Windows path ("X", "X:", "X:\dir") stands for: the WINDOWS_DRIVE_X
        /// setting plus the rest of the path; null when the path has no drive letter or no setting.
        /// </summary>
        public static string Resolve(string path)
        {
            if (string.IsNullOrEmpty(path) || !char.IsLetter(path[0]) || (path.Length > 1 && path[1] != ':'))
                return null;
            string root = Environment.GetEnvironmentVariable("WINDOWS_DRIVE_" + char.ToUpperInvariant(path[0]));
            if (string.IsNullOrEmpty(root))
                return null;
            string rest = path.Length > 2 ? path.Substring(2).Replace('\\', '/').TrimStart('/') : string.Empty;
            return rest.Length == 0 ? root : root.TrimEnd('/') + "/" + rest;
        }

        /// <summary>
        /// File system of a drive letter's volume: "NTFS" for an NTFS image, else that of the
        /// folder's mount; null when the letter has no setting.
        /// </summary>
        public static string GetDriveFormat(string drive)
        {
            string local = Resolve(drive);
            if (local == null)
                return null;
            if (File.Exists(local))
            {
                using (FileStream stream = new FileStream(local, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    return NtfsFileSystem.Detect(stream) ? "NTFS" : string.Empty;
            }
            string full = Path.GetFullPath(local);
            DriveInfo mount = DriveInfo.GetDrives().Where(d => full.StartsWith(d.Name, StringComparison.Ordinal)).OrderByDescending(d => d.Name.Length).FirstOrDefault();
            return mount == null ? string.Empty : mount.DriveFormat;
        }

        /// <summary>
        /// Opens the NTFS image that a snapshot path starts with; innerPath gets the path inside it
        /// ("" for the root), image the open file (the caller closes both). Null when no part of
        /// the path is a file.
        /// </summary>
        public static NtfsFileSystem OpenNtfs(string snapshotPath, out string innerPath, out Stream image)
        {
            string[] parts = snapshotPath.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            string file = snapshotPath.StartsWith("/") || snapshotPath.StartsWith("\\") ? "/" : string.Empty;
            for (int i = 0; i < parts.Length; i++)
            {
                file += (i == 0 ? string.Empty : "/") + parts[i];
                if (File.Exists(file))
                {
                    innerPath = string.Join("\\", parts.Skip(i + 1));
                    image = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    return new NtfsFileSystem(image);
                }
            }
            innerPath = null;
            image = null;
            return null;
        }

        /// <summary>
        /// The access part of a file's or folder's security descriptor in SDDL form.
        /// </summary>
        public static string GetSddl(string path, bool isDirectory)
        {
            string local = path.Replace('\\', '/');
            if (File.Exists(local) || Directory.Exists(local))
            {
                bool readOnly = (File.GetAttributes(local) & FileAttributes.ReadOnly) != 0;
                return "D:(A;" + (isDirectory ? "OICI" : string.Empty) + ";" + (readOnly ? "FRFX" : "FA") + ";;;WD)";
            }
            string inner;
            Stream image;
            NtfsFileSystem ntfs = OpenNtfs(path, out inner, out image);
            if (ntfs == null)
                throw new FileNotFoundException("Not found: " + path, path);
            using (image)
            using (ntfs)
            {
                if (!ntfs.Exists(inner))
                    throw new FileNotFoundException("Not found: " + path, path);
                return ntfs.GetSecurity(inner).GetSddlForm(AccessControlSections.Access);
            }
        }
    }
}
