using System;
using System.IO;
using System.Management;
using Ionic.Zip;

namespace GarviNix.BackupRestore
{
    /// <summary>
    /// The archive of the entire-machine backup's metadata databases (IDMetadata.dat): each
    /// database is one entry at its root, named as its file.
    /// </summary>
    public class EntireMachineBackupProcessManager
    {
        /// <summary>
        /// Adds the file to the archive, replacing its earlier entry; creates the archive if missing.
        /// </summary>
        public void DotNetZipFile(string zipPath, string filePath)
        {
            zipPath = LocalPath(zipPath);
            using (ZipFile zip = File.Exists(zipPath) ? ZipFile.Read(zipPath) : new ZipFile(zipPath))
            {
                zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
                zip.UpdateFile(LocalPath(filePath), string.Empty);
                zip.Save();
            }
        }

        /// <summary>
        /// Extracts every entry into folder; with overwrite false, files already there stay.
        /// </summary>
        public void DotNetUnZipFile(string zipPath, string folder, bool overwrite = true)
        {
            using (ZipFile zip = ZipFile.Read(LocalPath(zipPath)))
            {
                zip.ExtractAll(LocalPath(folder), overwrite ? ExtractExistingFileAction.OverwriteSilently : ExtractExistingFileAction.DoNotOverwrite);
            }
        }

        /// <summary>
        /// Extracts the one entry entryName into folder, replacing the file there.
        /// </summary>
        public void UnzipMainDB(string entryName, string zipPath, string folder)
        {
            using (ZipFile zip = ZipFile.Read(LocalPath(zipPath)))
            {
                ZipEntry entry = zip[entryName];
                if (entry != null)
                {
                    entry.Extract(LocalPath(folder), ExtractExistingFileAction.OverwriteSilently);
                }
            }
        }

        /// <summary>
        /// Turns on the file system's compression for the folder (NTFS), so the databases kept in
        /// it take less room. False when the system can't.
        /// </summary>
        public bool Compress_Directory(string folder)
        {
            try
            {
                string name = folder.TrimEnd('\\').Replace("\\", "\\\\").Replace("'", "\\'");
                using (ManagementObject directory = new ManagementObject("Win32_Directory.Name='" + name + "'"))
                {
                    object result = directory.InvokeMethod("Compress", null);
                    return Convert.ToUInt32(result) == 0;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The callers build Windows paths; off Windows the zip library needs the native separator
        /// to tell an entry's name from its folder.
        /// </summary>
        private static string LocalPath(string path)
        {
            return Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', '/');
        }
    }
}
