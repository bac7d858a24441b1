// Engine stand-in: the account's storage as a local folder. Per user, under the storage root
// (ENGINE_STANDIN_ROOT, else "EngineStandIn" in the temp folder):
//   <root>/<user>/<module>/...                 the files ("home" for backups, "elmera" for sync);
//                                              with --device-id the device's folder comes first:
//                                              <module>/<device>/...
//   <root>/<user>/.evs_versions/<path>/<n>     earlier versions of <path>, n counting up
//   <root>/<user>/.evs_trash/<path>            deleted items, until moved back or purged
//   <root>/<user>/.evs_index                   file index: "<index>\t<path>\t<size>" per stored file
//   <root>/<user>/.evs_devices/<device>        a device's nick name
//   <root>/<user>/.evs_emb/<system id>         an entire-machine backup marked deleted
// A local backup (--portable) keeps the same layout in its own folder on the backup drive.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace EngineStandIn
{
    internal static class Paths
    {
        private static bool OnWindows
        {
            get { return Path.DirectorySeparatorChar == '\\'; }
        }

        /// <summary>
        /// A local path as the callers write it ("C:/x", "/C/x" or "/cygdrive/c/x" on Windows) in
        /// the form this machine opens.
        /// </summary>
        public static string Native(string path)
        {
            path = (path ?? string.Empty).Trim();
            if (OnWindows)
            {
                if (path.StartsWith("/cygdrive/", StringComparison.OrdinalIgnoreCase))
                    path = path.Substring(9);
                if (path.Length >= 2 && path[0] == '/' && char.IsLetter(path[1]) && (path.Length == 2 || path[2] == '/'))
                    path = path[1] + ":" + path.Substring(2);
            }
            return path;
        }

        /// <summary>"a//b/./c/" gives "a/b/c"; ".." is dropped so no path leaves the storage.</summary>
        public static string Clean(string path)
        {
            IEnumerable<string> parts = (path ?? string.Empty).Replace('\\', '/').Split('/')
                .Where(p => p.Length > 0 && p != "." && p != "..");
            return string.Join("/", parts);
        }

        public static string Join(params string[] parts)
        {
            return Clean(string.Join("/", parts));
        }

        /// <summary>
        /// Name under which a local file is kept: a drive path "C:/a/b" as "C/a/b" (the form the
        /// backup parser turns back into "C:\a\b"), any other path as it is.
        /// </summary>
        public static string StoredName(string localPath)
        {
            string p = localPath.Replace('\\', '/');
            if (p.Length >= 2 && char.IsLetter(p[0]) && p[1] == ':')
                return p[0] + p.Substring(2);
            return p;
        }

        /// <summary>Reverses StoredName for a restore to the original place.</summary>
        public static string OriginalPath(string stored)
        {
            string p = "/" + Clean(stored);
            return Native(p);
        }

        public static string Name(string rel)
        {
            string c = Clean(rel);
            int i = c.LastIndexOf('/');
            return i < 0 ? c : c.Substring(i + 1);
        }

        public static string Parent(string rel)
        {
            string c = Clean(rel);
            int i = c.LastIndexOf('/');
            return i < 0 ? string.Empty : c.Substring(0, i);
        }
    }

    internal sealed class Store
    {
        private const string VersionsFolder = ".evs_versions";
        private const string TrashFolder = ".evs_trash";
        private const string IndexFile = ".evs_index";

        public readonly string Base;

        public Store(string baseFolder)
        {
            Base = baseFolder;
            Directory.CreateDirectory(Base);
        }

        public static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("ENGINE_STANDIN_ROOT");
                return string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "EngineStandIn") : root;
            }
        }

        public static Store ForAccount(string user)
        {
            return new Store(Path.Combine(Root, Paths.Clean(user.Trim().ToLowerInvariant())));
        }

        /// <summary>The stand-in's records, and the storage server's listing (the cloud stand-in's), which are none of the account's files.</summary>
        public static bool IsOwnFolder(string name)
        {
            return name.StartsWith(".evs_", StringComparison.Ordinal) || name == "filelist_final.ldb";
        }

        public string Live(string rel)
        {
            return Full(rel);
        }

        public string Trash(string rel)
        {
            return Full(TrashFolder + "/" + rel);
        }

        public string Area(string rel, bool trash)
        {
            return trash ? Trash(rel) : Live(rel);
        }

        public string Meta(string name)
        {
            return Path.Combine(Base, name);
        }

        private string Full(string rel)
        {
            string c = Paths.Clean(rel);
            return c.Length == 0 ? Base : Path.Combine(Base, c.Replace('/', Path.DirectorySeparatorChar));
        }

        // ---- versions: 1 is the current file, 2 the one before it, and so on ----

        private string VersionFolder(string rel)
        {
            return Full(VersionsFolder + "/" + rel);
        }

        /// <summary>Earlier versions of rel, newest first.</summary>
        public List<FileInfo> OlderVersions(string rel)
        {
            string folder = VersionFolder(rel);
            if (!Directory.Exists(folder))
                return new List<FileInfo>();
            return new DirectoryInfo(folder).GetFiles()
                .Where(f => f.Name.All(char.IsDigit))
                .OrderByDescending(f => long.Parse(f.Name, CultureInfo.InvariantCulture)).ToList();
        }

        public int VersionCount(string rel)
        {
            return OlderVersions(rel).Count + (File.Exists(Live(rel)) || File.Exists(Trash(rel)) ? 1 : 0);
        }

        /// <summary>Moves the stored file aside as the newest earlier version.</summary>
        public void KeepVersion(string rel)
        {
            string folder = VersionFolder(rel);
            Directory.CreateDirectory(folder);
            long next = OlderVersions(rel).Select(f => long.Parse(f.Name, CultureInfo.InvariantCulture)).DefaultIfEmpty(0).Max() + 1;
            File.Move(Live(rel), Path.Combine(folder, next.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>The file holding version n of rel (1 = current, in place or in the trash).</summary>
        public string VersionFile(string rel, int n, bool trash)
        {
            if (n <= 1)
                return Area(rel, trash);
            List<FileInfo> older = OlderVersions(rel);
            return n - 2 < older.Count ? older[n - 2].FullName : null;
        }

        public void DropVersions(string rel)
        {
            string folder = VersionFolder(rel);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        public void MoveVersions(string fromRel, string toRel)
        {
            string from = VersionFolder(fromRel);
            if (!Directory.Exists(from))
                return;
            string to = VersionFolder(toRel);
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            Directory.Move(from, to);
        }

        // ---- file index: one number per stored file version, counting up per account ----

        public long AddToIndex(string rel, long size)
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    // Two engine processes of one backup write here at once: the open is exclusive.
                    using (FileStream fs = new FileStream(Meta(IndexFile), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
                    {
                        long last = 0;
                        StreamReader reader = new StreamReader(fs, Encoding.UTF8);
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            string[] parts = line.Split('\t');
                            long n;
                            if (long.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
                                last = n;
                        }
                        fs.Seek(0, SeekOrigin.End);
                        byte[] entry = Encoding.UTF8.GetBytes((last + 1).ToString(CultureInfo.InvariantCulture) + "\t" + Paths.Clean(rel) + "\t" + size.ToString(CultureInfo.InvariantCulture) + "\n");
                        fs.Write(entry, 0, entry.Length);
                        return last + 1;
                    }
                }
                catch (IOException) when (attempt < 200)
                {
                    Thread.Sleep(25);
                }
            }
        }

        /// <summary>Index entries as (index, path, size), oldest first.</summary>
        public IEnumerable<Tuple<long, string, long>> IndexEntries()
        {
            string file = Meta(IndexFile);
            if (!File.Exists(file))
                yield break;
            string[] lines;
            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(fs, Encoding.UTF8))
                lines = reader.ReadToEnd().Split('\n');
            foreach (string line in lines)
            {
                string[] parts = line.Split('\t');
                long n, size;
                if (parts.Length == 3 && long.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out n)
                    && long.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out size))
                    yield return Tuple.Create(n, parts[1], size);
            }
        }

        // ---- whole tree helpers ----

        /// <summary>Files below folder (or the file itself), with their path relative to it.</summary>
        public static IEnumerable<Tuple<string, FileInfo>> FilesBelow(string path)
        {
            if (File.Exists(path))
            {
                yield return Tuple.Create(string.Empty, new FileInfo(path));
                yield break;
            }
            if (!Directory.Exists(path))
                yield break;
            DirectoryInfo root = new DirectoryInfo(path);
            foreach (FileInfo f in root.EnumerateFiles("*", SearchOption.AllDirectories).OrderBy(f => f.FullName, StringComparer.Ordinal))
            {
                string rel = f.FullName.Substring(root.FullName.Length).Replace('\\', '/').Trim('/');
                if (!rel.Split('/').Any(IsOwnFolder) && !rel.EndsWith(".evs_part", StringComparison.Ordinal))
                    yield return Tuple.Create(rel, f);
            }
        }

        /// <summary>Moves a file or folder, merging into a folder that is already there.</summary>
        public static void MoveInto(string from, string to)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            if (File.Exists(from))
            {
                if (File.Exists(to))
                    File.Delete(to);
                File.Move(from, to);
                return;
            }
            if (!Directory.Exists(to))
            {
                Directory.Move(from, to);
                return;
            }
            foreach (string entry in Directory.GetFileSystemEntries(from))
                MoveInto(entry, Path.Combine(to, Path.GetFileName(entry)));
            Directory.Delete(from, true);
        }

        public static void Delete(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
            else if (Directory.Exists(path))
                Directory.Delete(path, true);
        }
    }
}
