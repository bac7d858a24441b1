using System;
using System.Collections;
using System.IO;
using System.Security.AccessControl;
using System.Text;
using System.Threading;

namespace BriveDor.DiskImageBackup
{
    /// <summary>
    /// Restores a system backup that carries its security metadata (SystemMetadata.dat beside the
    /// drive folders): every item is copied from its drive folder to the new partition and gets
    /// back its access rules. Each line of the metadata is "original path" TAB "SDDL"; the
    /// backed-up copy of "C:\x" is in "C\x" beside the metadata file.
    /// </summary>
    public class SystemRestoreACL
    {
        /// <summary>
        /// partitionlist maps an original drive letter to the letter of its new partition;
        /// drives of partitionlistwithsize are nearly full and get their files compressed.
        /// </summary>
        public void Deserialise(string metadataFile, Hashtable partitionlist, Hashtable partitionlistwithsize, ref RestoreUtil restoreUtil)
        {
            string backupFolder = Path.GetDirectoryName(metadataFile);
            foreach (string line in File.ReadAllLines(metadataFile, Encoding.UTF8))
            {
                string[] fields = line.Split('\t');
                if (fields.Length < 2 || fields[0].Length < 3)
                    continue;
                string originalPath = fields[0];
                string driveLetter = originalPath.Substring(0, 1).ToLowerInvariant();
                if (!partitionlist.ContainsKey(driveLetter))
                    continue;
                string newDrive = (string)partitionlist[driveLetter];
                string source = backupFolder + "\\" + originalPath.Substring(0, 1) + originalPath.Substring(2);
                string target = newDrive + ":" + originalPath.Substring(2);
                restoreUtil.filepathforprogress = originalPath;
                try
                {
                    if (Directory.Exists(source))
                    {
                        Directory.CreateDirectory(target);
                        Interlocked.Increment(ref restoreUtil.CopieddirCount);
                        DirectorySecurity security = new DirectorySecurity();
                        security.SetSecurityDescriptorSddlForm(fields[1], AccessControlSections.Access);
                        Directory.SetAccessControl(target, security);
                    }
                    else if (File.Exists(source))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        File.Copy(source, target, true);
                        Interlocked.Increment(ref restoreUtil.CopiedFileCount);
                        Interlocked.Add(ref restoreUtil.filesize, new FileInfo(target).Length);
                        if (partitionlistwithsize.ContainsKey(newDrive))
                            File.SetAttributes(target, File.GetAttributes(target) | FileAttributes.Compressed);
                        FileSecurity security = new FileSecurity();
                        security.SetSecurityDescriptorSddlForm(fields[1], AccessControlSections.Access);
                        File.SetAccessControl(target, security);
                    }
                }
                catch (Exception)
                {
                    if (Directory.Exists(source))
                        Interlocked.Increment(ref restoreUtil.failedDirectoryCount);
                    else
                        Interlocked.Increment(ref restoreUtil.failedFileCount);
                }
            }
        }
    }
}
