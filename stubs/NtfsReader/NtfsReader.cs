// Stand-in for the NTFS file-table reader that NtfsReaderSample uses (System.IO.Filesystem.Ntfs; outside code
// no package serves; not the maker's code). It reads the master file table of a drive's snapshot,
// here an NTFS image (see stubs/WindowsVolumes), through LTRData.DiscUtils.Ntfs, and writes the
// drive's files and folders into the entire-machine backup's metadata database.
using System.Collections.Generic;
using System.Linq;
using DiscUtils.Ntfs;
using DiscUtils.Ntfs.Internals;
using GarviNix.BackupRestore;

namespace System.IO.Filesystem.Ntfs
{
    public enum RetrieveMode
    {
        Minimal
    }

    public class NtfsReader
    {
        private readonly string drive;
        /// <summary>Each in-use file and folder of the volume: path inside it, and whether a folder.</summary>
        private readonly List<KeyValuePair<string, bool>> nodes = new List<KeyValuePair<string, bool>>();

        /// <summary>
        /// Reads the file table of the drive's snapshot. With checkBitmap the table's bitmap (which
        /// records are in use) must be readable, else it throws.
        /// </summary>
        public NtfsReader(string drive, string snapshot, RetrieveMode retrieveMode, bool checkBitmap)
        {
            this.drive = drive;
            string inner;
            Stream image;
            NtfsFileSystem ntfs = WindowsVolumes.Volumes.OpenNtfs(snapshot, out inner, out image);
            if (ntfs == null)
                throw new IOException("Snapshot volume not found: " + snapshot);
            using (image)
            using (ntfs)
            {
                if (checkBitmap)
                {
                    using (Stream bitmap = ntfs.OpenRawStream("$MFT", AttributeType.Bitmap, null, FileAccess.Read))
                    {
                        if (bitmap == null || bitmap.Length == 0 || bitmap.ReadByte() < 0)
                            throw new InvalidDataException("No bitmap data in the file table of " + snapshot);
                    }
                }
                ReadFileTable(ntfs.GetMasterFileTable());
            }
        }

        /// <summary>
        /// Writes the nodes into the database at dbPath: with fullBackup each item's access rules
        /// (read from the snapshot), else each item's path into the bitmap list.
        /// </summary>
        public void GetNodes(string snapshot, string dbPath, bool fullBackup)
        {
            SystemBackupACL sysDB = SystemBackupACL.GetInstance(dbPath, string.Empty);
            sysDB.BeginTransaction();
            foreach (KeyValuePair<string, bool> node in nodes)
            {
                string livePath = drive + ":\\" + node.Key;
                string snapshotPath = snapshot.TrimEnd('\\') + "\\" + node.Key;
                if (!fullBackup)
                    sysDB.InsertRecordForNTFSInc_BitMap(livePath);
                else if (node.Value)
                    sysDB.AddAcl_directory(snapshotPath, livePath, 1);
                else
                    sysDB.AddAcl_forfile(snapshotPath, livePath, 1);
            }
            sysDB.CommitAll();
        }

        /// <summary>
        /// Joins each in-use record's name to its parent folder's path, from the root down; the
        /// volume's own files (the $ names and what lies below them) are left out.
        /// </summary>
        private void ReadFileTable(MasterFileTable mft)
        {
            Dictionary<long, KeyValuePair<long, string>> names = new Dictionary<long, KeyValuePair<long, string>>();
            Dictionary<long, bool> folders = new Dictionary<long, bool>();
            // Records are keyed by the number each holds (SelfIndex), which the parents' references use.
            foreach (MasterFileTableEntry entry in mft.GetEntries(EntryStates.InUse))
            {
                FileNameAttribute name = entry.EnumerateAttributes(AttributeType.FileName).OfType<FileNameAttribute>()
                    .OrderBy(n => n.FileNameNamespace == NtfsNamespace.Dos ? 1 : 0).FirstOrDefault();
                if (name == null || entry.BaseRecordReference.RecordIndex != 0 && entry.BaseRecordReference.RecordIndex != entry.SelfIndex)
                    continue;
                names[entry.SelfIndex] = new KeyValuePair<long, string>(name.ParentDirectory.RecordIndex, name.FileName);
                folders[entry.SelfIndex] = (entry.Flags & MasterFileTableEntryFlags.IsDirectory) != 0;
            }
            Dictionary<long, string> paths = new Dictionary<long, string> { { MasterFileTable.RootDirectoryIndex, string.Empty } };
            nodes.Add(new KeyValuePair<string, bool>(string.Empty, true));
            foreach (long index in names.Keys.OrderBy(i => i))
            {
                string path = PathOf(index, names, paths);
                if (path != null && index != MasterFileTable.RootDirectoryIndex)
                    nodes.Add(new KeyValuePair<string, bool>(path, folders[index]));
            }
        }

        private static string PathOf(long index, Dictionary<long, KeyValuePair<long, string>> names, Dictionary<long, string> paths)
        {
            string path;
            if (paths.TryGetValue(index, out path))
                return path;
            KeyValuePair<long, string> name;
            if (!names.TryGetValue(index, out name) || name.Value.StartsWith("$") || name.Key == index)
                return null;
            string parent = PathOf(name.Key, names, paths);
            path = parent == null ? null : (parent.Length == 0 ? name.Value : parent + "\\" + name.Value);
            paths[index] = path;
            return path;
        }
    }
}
