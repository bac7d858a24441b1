using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace GarviNix.LDB
{
    public static partial class DedupUtility
    {
        /// <summary>
        /// The id of a backup set is the lowercase hex MD5 of its name, so the same name always
        /// gives the same id.
        /// </summary>
        public static string GetBkpSetID(string backupSetName)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder id = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(backupSetName ?? string.Empty)))
                    id.Append(b.ToString("x2"));
                return id.ToString();
            }
        }
    }

    /// <summary>
    /// One row as the insert and enumeration code builds it: Path is the folder, Name the file.
    /// </summary>
    public class FileDetail
    {
        public string Path { get; set; }
        public string Name { get; set; }
        public long Size { get; set; }
        public string LastModifiedDate { get; set; }
        public string SyncDate { get; set; }
        public int Version { get; set; }
        public string BkSetLmd { get; set; }
        public string BkSetStatus { get; set; }
        public string BkSetName { get; set; }
        public string Thumb { get; set; }
        public string HashValue { get; set; }
        public int StartCol { get; set; }
        public string MPC { get; set; }

        public FileDetail()
        {
            Path = string.Empty;
            Name = string.Empty;
            SyncDate = "NA";
        }
    }

    /// <summary>
    /// A file found by enumeration or reported by the engine, on its way to the database.
    /// </summary>
    [Serializable]
    public class RecordDetails
    {
        public string FilePath { get; set; }
        public long Size { get; set; }
        public int FileVersion { get; set; }
        public string LastDateModified { get; set; }
        public string SyncDate { get; set; }
        public bool IsImageFile { get; set; }
        public string FolderID { get; set; }
        public string MPCName { get; set; }
        public string EncFileName { get; set; }
        public string Checksum { get; set; }
        public string FullPathSeekId { get; set; }
        public string FolderSeekId { get; set; }
        public string FileSeekId { get; set; }

        private const char Separator = '>';

        /// <summary>
        /// One dump-file line. The seek id of the full path is the fifth field, which
        /// EVSLDBOPerations.UpdateConsideredByFullPathSeekId reads back.
        /// </summary>
        public string GetFormatString()
        {
            return string.Join(Separator.ToString(), new string[] { FilePath, Size.ToString(), LastDateModified, FileVersion.ToString(),
                FullPathSeekId, FolderSeekId, FileSeekId, Checksum, SyncDate, MPCName, IsImageFile ? "1" : "0" });
        }

        public static RecordDetails Parse(string line)
        {
            string[] f = line.Split(Separator);
            long size;
            int version;
            long.TryParse(f[1], out size);
            int.TryParse(f[3], out version);
            return new RecordDetails
            {
                FilePath = f[0], Size = size, LastDateModified = f[2], FileVersion = version, FullPathSeekId = f[4],
                FolderSeekId = f[5], FileSeekId = f[6], Checksum = f[7], SyncDate = f[8], MPCName = f[9], IsImageFile = f[10] == "1"
            };
        }
    }

    public class ArchiveCleanupItemsArgs : EventArgs
    {
        public List<string> archiveCleanupLst { get; private set; }

        /// <summary>
        /// Copies the list, since the sender clears it after raising the event.
        /// </summary>
        public ArchiveCleanupItemsArgs(List<string> items)
        {
            archiveCleanupLst = new List<string>(items);
        }
    }
}
