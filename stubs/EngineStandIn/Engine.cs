// Engine stand-in: the operations, each done for real on the storage folder (Storage.cs) and
// reported in the lines the project's parsers read. Which operation runs follows from the switches
// the callers put in the command (Program.cs lists them).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace EngineStandIn
{
    internal sealed class Engine
    {
        private const long DefaultQuota = 10L * 1024 * 1024 * 1024;
        private static readonly Regex VersionSuffix = new Regex(@"_IBVER(\d+)$");
        private static readonly Regex SizeSuffix = new Regex(@"^(.+):(\d+)$");

        private readonly CommandLine cmd;
        private readonly Output output;

        public Engine(CommandLine cmd, Output output)
        {
            this.cmd = cmd;
            this.output = output;
        }

        public int Run()
        {
            if (cmd.Has("--string-encode"))
                return Encode();
            if (cmd.Has("--expressdb-recreate"))
                return NotServed("--expressdb-recreate (the local backup's database is the product's own format)");
            if (cmd.Has("--mdt-check"))
                return NotServed("--mdt-check");

            string remote = cmd.Positionals.FirstOrDefault(IsRemote);
            if (remote == null)
                return NotServed("a command without user@host::path");
            int remoteIndex = cmd.Positionals.IndexOf(remote);
            string local = cmd.Positionals.Where((p, i) => i != remoteIndex).FirstOrDefault() ?? string.Empty;
            Target target = new Target(cmd, remote);
            if (!target.Portable)
                output.Line("connection established");
            if (!target.Portable && !KeyMatches(target.Store))
            {
                output.Error("encryption verification failed");
                return 13;
            }

            if (cmd.Has("--emb-deletestatus") || cmd.Has("--emb-deleteindicator") || cmd.Has("--emb-verifypath"))
                return MachineBackupStatus(target);
            if (cmd.Has("--get-sys-fileid"))
                return MachineBackupSessions(target);
            if (cmd.Has("--list-device"))
                return Devices(target);
            if (cmd.Has("--fileindex-last"))
                return LastIndex(target);
            if (cmd.Has("--file-index64"))
                return Indexes(target);
            if (cmd.Has("--list-folder-size"))
                return FolderSizes(target);
            if (cmd.Has("--get-quota") || cmd.Has("--quota-fromfile"))
                return Quota(target);
            if (cmd.Has("--db-type2"))
            {
                output.Item("message", "SUCCESS", "db_type", "old db", "n_acc", "0", "fast_search", "0");
                return 0;
            }
            if (cmd.Has("--trf-uprate") || cmd.Has("--trf-downrate"))
                return Bandwidth(target);
            if (cmd.Has("--get-size") || cmd.Has("--properties"))
                return FolderSize(target);
            if (cmd.Has("--dedup-check"))
                return FileLinks(target);
            if (cmd.Has("--rename2"))
                return Rename(target);
            if (cmd.Has("--create-dir"))
                return CreateDir(target, local);
            if (cmd.Has("--delete-items") || cmd.Has("--moveto-original") || cmd.Has("--deletefrom-trash") || cmd.Has("--empty-trash"))
                return TrashOperation(target);
            if (cmd.Has("--version-info"))
                return Versions(target);
            if (cmd.Has("--search") || (cmd.Has("--snap-shot2") && cmd.Has("--all")))
                return Search(target);
            if (cmd.Has("--snap-shot2") || cmd.Has("--auth-list") || cmd.Has("-n"))
                return List(target);
            if (cmd.Has("--files-from"))
                // Only EVSLaunch's backup command carries the bandwidth file.
                return cmd.Has("--bw-file") ? Upload(target, local) : Download(target, local);
            return NotServed("this switch set (" + string.Join(" ", cmd.Options.Keys) + ")");
        }

        /// <summary>
        /// A private-key account takes only its key: .evs_key in its folder holds "PRIVATE" and
        /// the Base64 SHA-256 of the key (the cloud stand-in writes it when the key is set);
        /// default-key accounts are not checked.
        /// </summary>
        private bool KeyMatches(Store store)
        {
            string file = store.Meta(".evs_key");
            if (!File.Exists(file))
                return true;
            string[] record = File.ReadAllText(file).Trim().Split('\t');
            if (record[0] != "PRIVATE")
                return true;
            using (System.Security.Cryptography.SHA256 sha = System.Security.Cryptography.SHA256.Create())
                return record.Length > 1 && record[1] == Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(cmd.PrivateKey)));
        }

        private static bool IsRemote(string arg)
        {
            return arg.IndexOf("::", StringComparison.Ordinal) > 0;
        }

        private int NotServed(string what)
        {
            output.Error(what + " is not carried by the engine stand-in");
            return 1;
        }

        private int Result()
        {
            return output.ErrorCount == 0 ? 0 : 23;
        }

        private void Missing(string path)
        {
            output.Error("rsync: link_stat \"" + path + "\" failed: No such file or directory (2)");
        }

        // ---------------------------------------------------------------- transfer

        private int Upload(Target target, string localRoot)
        {
            Store store = target.Store;
            bool keepVersions = !cmd.Has("--no-versions");
            if (cmd.Has("--nick-name") && target.Device.Length > 0)
                File.WriteAllText(store.Meta(".evs_devices/" + target.Device).Replace('/', Path.DirectorySeparatorChar), cmd.Get("--nick-name"), Encoding.UTF8);

            List<string> items = ReadList();
            List<Tuple<string, string>> files = new List<Tuple<string, string>>();
            foreach (string item in items)
            {
                string source = LocalSource(localRoot, item);
                if (Directory.Exists(source))
                    Directory.CreateDirectory(store.Live(Paths.Join(target.Root, Paths.StoredName(item))));
                else if (File.Exists(source))
                    files.Add(Tuple.Create(item, source));
                else
                    Missing(item);
            }
            long total = files.Sum(f => new FileInfo(f.Item2).Length);
            long transferred = 0;
            foreach (Tuple<string, string> file in files)
            {
                if (!WaitWhilePaused())
                    break;
                string name = Paths.StoredName(file.Item1.Replace('\\', '/'));
                string rel = Paths.Join(target.Root, name);
                string dest = store.Live(rel);
                FileInfo src = new FileInfo(file.Item2);
                string type = "FULL";
                string rate = "0kB/s";
                try
                {
                    if (Same(src, dest))
                    {
                        type = "FILE IN SYNC";
                    }
                    else
                    {
                        if (File.Exists(dest))
                        {
                            type = "INCREMENTAL";
                            if (keepVersions)
                                store.KeepVersion(rel);
                            else
                                File.Delete(dest);
                        }
                        rate = Copy(src, dest, name, total, transferred);
                        if (rate == null)
                            break;
                        store.AddToIndex(rel, src.Length);
                        transferred += src.Length;
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    output.Error("rsync: send_files failed to open \"" + file.Item1 + "\": " + ex.Message);
                    continue;
                }
                // With masked names (a local backup) the file is named by its folder and its name there.
                output.Item("trf_type", type, "fname", name, "size", src.Length, "per", "100%", "rate_trf", rate,
                    "tot_sz", total, "tottrf_sz", transferred, "file_ver", store.VersionCount(rel), "mod_time", ServerTime(src.LastWriteTimeUtc),
                    "enc_name", Paths.Name(name), "folder_id", cmd.Has("--mask-name") ? Paths.Parent(name) : null);
            }
            return Result();
        }

        private int Download(Target target, string localDest)
        {
            Store store = target.Store;
            bool trash = cmd.Has("--trash");
            bool original = cmd.Has("--restore-orgloc");
            bool flat = cmd.Has("--no-relative");
            string computer = Paths.Clean(cmd.Get("--comp-name"));
            localDest = Paths.Native(localDest);

            // (path in the account, stored file, local file)
            List<Tuple<string, string, string>> files = new List<Tuple<string, string, string>>();
            foreach (string line in ReadList())
            {
                string item = line;
                Match size = SizeSuffix.Match(item);
                if (size.Success && size.Groups[1].Value.Length > 1)
                    item = size.Groups[1].Value;
                int version = 1;
                Match ver = VersionSuffix.Match(item);
                if (ver.Success)
                {
                    version = int.Parse(ver.Groups[1].Value, CultureInfo.InvariantCulture);
                    item = item.Substring(0, ver.Index);
                }
                string rel = Paths.Join(target.Root, item);
                string stored = store.Area(rel, trash);
                List<Tuple<string, FileInfo>> below = Store.FilesBelow(stored).ToList();
                if (version > 1 || below.Count == 0)
                {
                    string file = File.Exists(stored) || version > 1 ? store.VersionFile(rel, version, trash) : null;
                    if (file == null || !File.Exists(file))
                    {
                        if (!Directory.Exists(stored))
                            Missing(line);
                        continue;
                    }
                    below = new List<Tuple<string, FileInfo>> { Tuple.Create(string.Empty, new FileInfo(file)) };
                }
                foreach (Tuple<string, FileInfo> f in below)
                {
                    string itemPath = Paths.Clean(item);
                    string local;
                    if (original)
                    {
                        string path = itemPath;
                        if (computer.Length > 0 && path.StartsWith(computer + "/", StringComparison.Ordinal))
                            path = path.Substring(computer.Length + 1);
                        local = Paths.OriginalPath(Paths.Join(path, f.Item1));
                    }
                    else if (flat)
                        local = Path.Combine(localDest, Paths.Join(Paths.Name(itemPath), f.Item1).Replace('/', Path.DirectorySeparatorChar));
                    else
                        local = Path.Combine(localDest, Paths.Join(itemPath, f.Item1).Replace('/', Path.DirectorySeparatorChar));
                    files.Add(Tuple.Create(Paths.Join(itemPath, f.Item1), f.Item2.FullName, local));
                }
            }
            long total = files.Sum(f => new FileInfo(f.Item2).Length);
            long transferred = 0;
            foreach (Tuple<string, string, string> file in files)
            {
                if (!WaitWhilePaused())
                    break;
                FileInfo src = new FileInfo(file.Item2);
                string name = "/" + file.Item1;
                string type = "FULL";
                string rate = "0kB/s";
                try
                {
                    if (Same(src, file.Item3))
                        type = "FILE IN SYNC";
                    else
                    {
                        rate = Copy(src, file.Item3, name, total, transferred);
                        if (rate == null)
                            break;
                        transferred += src.Length;
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    output.Error("rsync: recv_generator: failed to write \"" + file.Item3 + "\": " + ex.Message);
                    continue;
                }
                output.Item("trf_type", type, "fname", name, "size", src.Length, "per", "100%", "rate_trf", rate,
                    "tot_sz", total, "tottrf_sz", transferred, "file_ver", "1", "mod_time", ServerTime(src.LastWriteTimeUtc));
            }
            return Result();
        }

        /// <summary>A file lists' paths (--files-from=), one a line, any BOM.</summary>
        private List<string> ReadList()
        {
            string path = Paths.Native(cmd.Get("--files-from"));
            if (path.Length == 0 || !File.Exists(path))
            {
                if (path.Length > 0)
                    Missing(path);
                return new List<string>();
            }
            using (StreamReader reader = new StreamReader(path, Encoding.UTF8, true))
                return reader.ReadToEnd().Split('\r', '\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
        }

        private static string LocalSource(string root, string item)
        {
            string native = Paths.Native(item);
            if (Path.IsPathRooted(native) && (File.Exists(native) || Directory.Exists(native)))
                return native;
            root = Paths.Native(root);
            return root.Length == 0 ? native : Path.Combine(root, native.TrimStart('/', '\\'));
        }

        private static bool Same(FileInfo src, string dest)
        {
            FileInfo d = new FileInfo(dest);
            return d.Exists && d.Length == src.Length && Math.Abs((d.LastWriteTimeUtc - src.LastWriteTimeUtc).TotalSeconds) < 1;
        }

        /// <summary>
        /// Copies with the file's time, reporting progress on large files; null when cancelled.
        /// </summary>
        private string Copy(FileInfo src, string dest, string name, long total, long before)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(dest));
            string part = dest + ".evs_part";
            Stopwatch watch = Stopwatch.StartNew();
            byte[] buffer = new byte[1 << 20];
            long done = 0;
            using (FileStream input = new FileStream(src.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (FileStream outFile = new FileStream(part, FileMode.Create, FileAccess.Write))
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    outFile.Write(buffer, 0, read);
                    done += read;
                    if (done % (16 << 20) == 0 && done < src.Length)
                    {
                        if (!WaitWhilePaused())
                        {
                            outFile.Dispose();
                            File.Delete(part);
                            return null;
                        }
                        output.Item("trf_type", "FULL", "fname", name, "size", src.Length, "per", (done * 100 / src.Length) + "%",
                            "rate_trf", Rate(done, watch), "tot_sz", total, "tottrf_sz", before + done);
                    }
                }
            }
            if (File.Exists(dest))
                File.Delete(dest);
            File.Move(part, dest);
            File.SetLastWriteTimeUtc(dest, src.LastWriteTimeUtc);
            return Rate(src.Length, watch);
        }

        private static string Rate(long bytes, Stopwatch watch)
        {
            double seconds = Math.Max(watch.Elapsed.TotalSeconds, 0.001);
            return (bytes / 1024.0 / seconds).ToString("0.00", CultureInfo.InvariantCulture) + "kB/s";
        }

        /// <summary>
        /// Holds while the bandwidth file says "-1" (paused); false once the cancel file says "3".
        /// </summary>
        private bool WaitWhilePaused()
        {
            while (true)
            {
                if (ReadSmallFile(cmd.Get("--chk-cancel")) == "3")
                    return false;
                if (ReadSmallFile(cmd.Get("--bw-file")) != "-1")
                    return true;
                Thread.Sleep(500);
            }
        }

        private static string ReadSmallFile(string path)
        {
            try
            {
                path = Paths.Native(path);
                return path.Length > 0 && File.Exists(path) ? File.ReadAllText(path).Trim().Trim('\0', '\uFEFF') : string.Empty;
            }
            catch (IOException)
            {
                return string.Empty;
            }
        }

        // ---------------------------------------------------------------- listings

        private int List(Target target)
        {
            Store store = target.Store;
            bool trash = cmd.Has("--trash");
            bool snapshot = cmd.Has("--snap-shot2");
            bool fnameStyle = target.Portable || cmd.Has("-n") || snapshot;
            DateTime? until = snapshot ? SnapshotDate("--snapshot-edate", true) : null;
            string folder = store.Area(target.Root, trash);
            if (!Directory.Exists(folder))
            {
                Missing("/" + target.PathBelowNamespace);
                output.Item("items_count", 0);
                return Result();
            }
            if (snapshot && cmd.Has("--folder-size"))
                return SizeLine(SnapshotFiles(store, target.Root, until, trash));

            int count = 0;
            DirectoryInfo dir = new DirectoryInfo(folder);
            IEnumerable<FileSystemInfo> entries = cmd.Has("-r")
                ? dir.EnumerateFileSystemInfos("*", SearchOption.AllDirectories)
                : dir.EnumerateFileSystemInfos();
            foreach (FileSystemInfo entry in entries.OrderBy(e => e.FullName, StringComparer.Ordinal))
            {
                string name = entry.FullName.Substring(dir.FullName.Length).Replace('\\', '/').Trim('/');
                if (name.Split('/').Any(Store.IsOwnFolder) || entry.Name.EndsWith(".evs_part", StringComparison.Ordinal))
                    continue;
                bool isDir = entry is DirectoryInfo;
                if (cmd.Has("--folder") && !isDir)
                    continue;
                string rel = Paths.Join(target.Root, name);
                long size = 0;
                DateTime time = entry.LastWriteTimeUtc;
                if (snapshot)
                {
                    List<FileInfo> files = SnapshotFiles(store, rel, until, trash);
                    if (files.Count == 0)
                        continue;
                    if (!isDir)
                    {
                        size = files[0].Length;
                        time = files[0].LastWriteTimeUtc;
                    }
                }
                else if (!isDir)
                    size = ((FileInfo)entry).Length;
                WriteEntry(name, isDir, size, time, isDir ? 0 : store.VersionCount(rel), fnameStyle, null);
                count++;
            }
            output.Item("items_count", count);
            return Result();
        }

        private void WriteEntry(string name, bool isDir, long size, DateTime time, int versions, bool fnameStyle, string refId)
        {
            if (fnameStyle || refId != null)
            {
                List<object> pairs = new List<object> { "restype", isDir ? "D" : "F", "size", size, "mod_time", ServerTime(time) };
                if (refId != null)
                    pairs.AddRange(new object[] { "ref_id", refId });
                pairs.AddRange(new object[] { "fname", name, "file_ver", versions, "wlib", "0" });
                output.Item(pairs.ToArray());
            }
            else
            {
                output.Item("resname", name, "name", name, "restype", isDir ? "0" : "1", "is_dir", isDir ? "true" : "false",
                    "size", size, "ver", versions, "lmd", ServerTime(time), "wlib", "0");
            }
        }

        /// <summary>
        /// For each file below rel, the newest version whose time is not after the date (all
        /// current files when there is no date); files that have none are left out.
        /// </summary>
        private List<FileInfo> SnapshotFiles(Store store, string rel, DateTime? until, bool trash)
        {
            DateTime? from = SnapshotDate("--snapshot-sdate", false);
            List<FileInfo> result = new List<FileInfo>();
            foreach (Tuple<string, FileInfo> f in Store.FilesBelow(store.Area(rel, trash)))
            {
                string fileRel = Paths.Join(rel, f.Item1);
                IEnumerable<FileInfo> versions = new[] { f.Item2 }.Concat(store.OlderVersions(fileRel));
                FileInfo pick = versions.FirstOrDefault(v => (until == null || v.LastWriteTime <= until) && (from == null || v.LastWriteTime >= from));
                if (pick != null)
                    result.Add(pick);
            }
            return result;
        }

        /// <summary>
        /// A snapshot bound: the caller's value with "000123" behind it, the value being seconds
        /// since 1970 or yyyyMMdd[HHmmss]. An end bound given as a day covers the whole day.
        /// </summary>
        private DateTime? SnapshotDate(string option, bool end)
        {
            string value = cmd.Get(option).Trim();
            if (value.EndsWith("000123", StringComparison.Ordinal))
                value = value.Substring(0, value.Length - 6);
            DateTime date;
            long seconds;
            if (value.Length == 8 && DateTime.TryParseExact(value, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date))
                return end ? date.AddDays(1).AddTicks(-1) : date;
            if (value.Length == 14 && DateTime.TryParseExact(value, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date))
                return date;
            if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out seconds))
                return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds).ToLocalTime();
            return null;
        }

        private int Search(Target target)
        {
            Store store = target.Store;
            bool trash = cmd.Has("--trash");
            bool snapshot = cmd.Has("--snap-shot2");
            // The text searched for is the last part of the path; none at the account's top.
            bool atTop = target.Root.Length <= target.Namespace.Length;
            string pattern = snapshot || atTop ? string.Empty : Paths.Name(target.Root);
            string within = snapshot || atTop ? target.Root : Paths.Parent(target.Root);
            DateTime? until = snapshot ? SnapshotDate("--snapshot-edate", true) : null;
            if (snapshot && cmd.Has("--folder-size"))
                return SizeLine(SnapshotFiles(store, within, until, trash));

            Regex match = Pattern(pattern, cmd.Has("--case"));
            long start = ParseLong(cmd.Get("--rowid"));
            long limit = cmd.Has("--limit") ? ParseLong(cmd.Get("--limit")) : long.MaxValue;
            string folder = store.Area(within, trash);
            if (!Directory.Exists(folder))
                return Result();
            DirectoryInfo dir = new DirectoryInfo(folder);
            long refId = 0;
            long written = 0;
            foreach (FileSystemInfo entry in dir.EnumerateFileSystemInfos("*", SearchOption.AllDirectories).OrderBy(e => e.FullName, StringComparer.Ordinal))
            {
                string below = entry.FullName.Substring(dir.FullName.Length).Replace('\\', '/').Trim('/');
                if (below.Split('/').Any(Store.IsOwnFolder) || entry.Name.EndsWith(".evs_part", StringComparison.Ordinal) || !match.IsMatch(entry.Name))
                    continue;
                bool isDir = entry is DirectoryInfo;
                // The trash keeps the folders above a deleted file; only what was deleted shows.
                if (isDir && trash)
                    continue;
                string rel = Paths.Join(within, below);
                long size = isDir ? 0 : ((FileInfo)entry).Length;
                DateTime time = entry.LastWriteTimeUtc;
                if (snapshot)
                {
                    if (isDir)
                        continue;
                    List<FileInfo> files = SnapshotFiles(store, rel, until, trash);
                    if (files.Count == 0)
                        continue;
                    size = files[0].Length;
                    time = files[0].LastWriteTimeUtc;
                }
                refId++;
                if (refId <= start)
                    continue;
                if (written++ >= limit)
                    break;
                WriteEntry("/" + target.BelowNamespace(rel), isDir, size, time, isDir ? 0 : store.VersionCount(rel), true, refId.ToString(CultureInfo.InvariantCulture));
            }
            return Result();
        }

        private static Regex Pattern(string text, bool caseSensitive)
        {
            RegexOptions options = caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase;
            if (text.Length == 0)
                return new Regex(".*");
            if (text.IndexOf('*') < 0 && text.IndexOf('?') < 0)
                return new Regex(Regex.Escape(text), options);
            return new Regex("^" + Regex.Escape(text).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", options);
        }

        private static long ParseLong(string text)
        {
            long value;
            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private int Versions(Target target)
        {
            Store store = target.Store;
            bool trash = cmd.Has("--trash");
            string rel = target.Root;
            if (!File.Exists(store.Area(rel, trash)))
            {
                Missing("/" + target.PathBelowNamespace);
                return Result();
            }
            List<FileInfo> all = new List<FileInfo> { new FileInfo(store.Area(rel, trash)) };
            all.AddRange(store.OlderVersions(rel));
            for (int n = 0; n < all.Count; n++)
                output.Item("fname", "/" + target.PathBelowNamespace, "size", all[n].Length, "ver", n + 1,
                    "mod_time", ServerTime(all[n].LastWriteTimeUtc), "wlib", "0");
            return Result();
        }

        // ---------------------------------------------------------------- sizes

        private int FolderSize(Target target)
        {
            string path = target.Store.Live(target.Root);
            if (!File.Exists(path) && !Directory.Exists(path))
            {
                Missing("/" + target.PathBelowNamespace);
                return Result();
            }
            List<FileInfo> files = Store.FilesBelow(path).Select(f => f.Item2).ToList();
            if (cmd.Has("--properties"))
            {
                DateTime created = Directory.Exists(path) ? Directory.GetCreationTimeUtc(path) : File.GetCreationTimeUtc(path);
                output.Item("create_time", ServerTime(created), "files_count", files.Count, "size", files.Sum(f => f.Length));
                return Result();
            }
            return SizeLine(files);
        }

        private int SizeLine(List<FileInfo> files)
        {
            output.Item("message", "SUCCESS", "folder_size", files.Sum(f => f.Length).ToString(CultureInfo.InvariantCulture) + " bytes", "files_count", files.Count);
            return Result();
        }

        private int FolderSizes(Target target)
        {
            foreach (string item in ReadList())
            {
                string rel = Paths.Join(target.Namespace, item);
                string path = target.Store.Live(rel);
                if (!Directory.Exists(path) && !File.Exists(path))
                {
                    Missing(item);
                    continue;
                }
                List<FileInfo> files = Store.FilesBelow(path).Select(f => f.Item2).ToList();
                output.Item("fname", item, "folder_size", files.Sum(f => f.Length), "files_count", files.Count);
            }
            return Result();
        }

        private int Quota(Target target)
        {
            Store store = target.Store;
            // Files, earlier versions and the trash count; the stand-in's own records do not.
            DirectoryInfo top = new DirectoryInfo(store.Base);
            List<FileInfo> all = top.EnumerateFiles("*", SearchOption.AllDirectories).Where(f =>
            {
                string first = f.FullName.Substring(top.FullName.Length).Replace('\\', '/').Trim('/').Split('/')[0];
                return !Store.IsOwnFolder(first) || first == ".evs_versions" || first == ".evs_trash";
            }).ToList();
            long used = all.Sum(f => f.Length);
            int files = Store.FilesBelow(store.Base).Count();
            if (cmd.Has("--quota-fromfile"))
            {
                output.Item("quota_used", used.ToString(CultureInfo.InvariantCulture) + " " + files.ToString(CultureInfo.InvariantCulture), "files_count", files);
                return Result();
            }
            long quota;
            if (!long.TryParse(Environment.GetEnvironmentVariable("ENGINE_STANDIN_QUOTA"), NumberStyles.Integer, CultureInfo.InvariantCulture, out quota))
                quota = DefaultQuota;
            output.Item("message", "SUCCESS", "totalquota", quota, "usedquota", used, "files_count", files);
            return Result();
        }

        private int Bandwidth(Target target)
        {
            string file = target.Store.Meta(".evs_bwtest");
            byte[] data = new byte[8 << 20];
            Stopwatch watch = Stopwatch.StartNew();
            if (cmd.Has("--trf-uprate") || !File.Exists(file))
            {
                new Random().NextBytes(data);
                watch.Restart();
                using (FileStream fs = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.None, 1 << 16, FileOptions.WriteThrough))
                    fs.Write(data, 0, data.Length);
            }
            if (cmd.Has("--trf-downrate"))
            {
                watch.Restart();
                data = File.ReadAllBytes(file);
            }
            output.Item("trf_rate", Rate(data.Length, watch));
            return Result();
        }

        // ---------------------------------------------------------------- changes

        private int CreateDir(Target target, string name)
        {
            string rel = Paths.Join(target.Root, name);
            Directory.CreateDirectory(target.Store.Live(rel));
            output.Item("op", "created", "fname", "/" + target.BelowNamespace(rel), "message", "SUCCESS");
            return Result();
        }

        private int Rename(Target target)
        {
            Store store = target.Store;
            List<string> lines = ReadList();
            for (int i = 0; i + 1 < lines.Count; i += 2)
            {
                string oldName = lines[i].StartsWith("--o=", StringComparison.Ordinal) ? lines[i].Substring(4) : lines[i];
                string newName = lines[i + 1].StartsWith("--n=", StringComparison.Ordinal) ? lines[i + 1].Substring(4) : lines[i + 1];
                string oldRel = Paths.Join(target.Root, oldName);
                string newRel = Paths.Join(target.Root, newName);
                string from = store.Live(oldRel);
                if (!File.Exists(from) && !Directory.Exists(from))
                {
                    // Thumbnails that were never uploaded have nothing to rename.
                    if (!Regex.IsMatch(oldName, "_TH(INT|SML|TIN|VID)$"))
                        Missing(oldName);
                    continue;
                }
                string to = store.Live(newRel);
                if (File.Exists(to) || Directory.Exists(to))
                {
                    output.Error("rsync: rename \"" + oldName + "\" -> \"" + newName + "\": File exists (17)");
                    continue;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                if (File.Exists(from))
                    File.Move(from, to);
                else
                    Directory.Move(from, to);
                store.MoveVersions(oldRel, newRel);
                output.Item("op", "renamed", "fname", "/" + target.BelowNamespace(newRel), "old_name", "/" + target.BelowNamespace(oldRel));
            }
            return Result();
        }

        /// <summary>Delete (to the trash), move back from the trash, purge from it, empty it.</summary>
        private int TrashOperation(Target target)
        {
            Store store = target.Store;
            bool moveBack = cmd.Has("--moveto-original");
            bool delete = cmd.Has("--delete-items");
            List<string> items = ReadList();
            if (items.Count == 0 && cmd.Has("--empty-trash"))
                items = Directory.Exists(store.Trash(target.Root))
                    ? new DirectoryInfo(store.Trash(target.Root)).GetFileSystemInfos().Select(e => e.Name).ToList()
                    : new List<string>();
            long count = 0;
            foreach (string item in items)
            {
                string rel = Paths.Join(target.Root, item);
                string from = delete ? store.Live(rel) : store.Trash(rel);
                List<Tuple<string, FileInfo>> files = Store.FilesBelow(from).ToList();
                if (!File.Exists(from) && !Directory.Exists(from))
                {
                    Missing(item);
                    continue;
                }
                if (delete)
                    Store.MoveInto(from, store.Trash(rel));
                else if (moveBack)
                    Store.MoveInto(from, store.Live(rel));
                else
                {
                    Store.Delete(from);
                    // Earlier versions go with a purged file, unless it is back in place.
                    foreach (Tuple<string, FileInfo> f in files)
                        if (!File.Exists(store.Live(Paths.Join(rel, f.Item1))))
                            store.DropVersions(Paths.Join(rel, f.Item1));
                }
                count += Math.Max(1, files.Count);
                output.Item("op", moveBack ? "moved" : "deleted", "fname", "/" + target.BelowNamespace(rel));
            }
            if (moveBack)
                output.Item("tot_items_moved", count);
            else
                output.Item("tot_items_deleted", count);
            return Result();
        }

        /// <summary>Dedup links: each file of the list gets the content of the file it names.</summary>
        private int FileLinks(Target target)
        {
            Store store = target.Store;
            foreach (string line in ReadList())
            {
                string[] parts = line.Split('\t');
                if (parts.Length < 2)
                    continue;
                string fileRel = Paths.Join(target.Namespace, parts[0]);
                string targetRel = Paths.Join(target.Namespace, parts[1]);
                if (!File.Exists(store.Live(targetRel)))
                {
                    Missing(parts[1]);
                    continue;
                }
                string dest = store.Live(fileRel);
                Directory.CreateDirectory(Path.GetDirectoryName(dest));
                File.Copy(store.Live(targetRel), dest, true);
                output.Item("fname", parts[0], "link", parts[1], "message", "SUCCESS");
            }
            return Result();
        }

        // ---------------------------------------------------------------- account details

        private int Devices(Target target)
        {
            string module = target.Store.Live(target.Module);
            if (!Directory.Exists(module))
                return Result();
            foreach (DirectoryInfo dir in new DirectoryInfo(module).GetDirectories().OrderBy(d => d.Name, StringComparer.Ordinal))
            {
                string nickFile = target.Store.Meta(".evs_devices/" + dir.Name).Replace('/', Path.DirectorySeparatorChar);
                string nick = File.Exists(nickFile) ? File.ReadAllText(nickFile, Encoding.UTF8).Trim() : dir.Name;
                long created = (long)(dir.CreationTimeUtc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                output.Item("device_id", dir.Name, "nick_name", nick, "server_root", dir.Name, "bucket_type", "D", "bucket_ctime", created,
                    "loc", "na", "uid", Path.GetFileName(target.Store.Base));
            }
            return Result();
        }

        private int LastIndex(Target target)
        {
            long last = target.Store.IndexEntries().Select(e => e.Item1).DefaultIfEmpty(0).Max();
            output.Item("index", last);
            return Result();
        }

        private int Indexes(Target target)
        {
            long from = ParseLong(cmd.Get("--file-index64"));
            string prefix = target.Namespace.Length == 0 ? string.Empty : target.Namespace + "/";
            foreach (Tuple<long, string, long> entry in target.Store.IndexEntries())
                if (entry.Item1 > from && entry.Item2.StartsWith(prefix, StringComparison.Ordinal))
                    output.Item("index", entry.Item1, "fname", "/" + entry.Item2.Substring(prefix.Length), "size", entry.Item3);
            return Result();
        }

        private int MachineBackupStatus(Target target)
        {
            string marker = target.Store.Meta(".evs_emb/" + Paths.Clean(cmd.Get("--sysid"))).Replace('/', Path.DirectorySeparatorChar);
            output.Line("<tree>");
            if (cmd.Has("--emb-deletestatus"))
                output.Item("emb_delete_status", File.Exists(marker) ? "yes" : "no");
            else if (cmd.Has("--emb-deleteindicator"))
            {
                if (File.Exists(marker))
                    File.Delete(marker);
                output.Item("emb_indicator_delete_status", "success");
            }
            else
            {
                string path = target.Store.Live(Paths.Join(target.Namespace, cmd.Get("--system-path")));
                output.Item("emb_system_backup_path_exists", Directory.Exists(path) ? "yes" : "no");
            }
            output.Line("</tree>");
            return Result();
        }

        /// <summary>Entire-machine backup sessions of the device, newest first.</summary>
        private int MachineBackupSessions(Target target)
        {
            string folder = target.Store.Live(Paths.Join(target.Namespace, "IBMachineBackup"));
            if (Directory.Exists(folder))
                foreach (DirectoryInfo session in new DirectoryInfo(folder).GetDirectories().OrderByDescending(d => d.LastWriteTimeUtc))
                    output.Item("ID", session.Name);
            return Result();
        }

        /// <summary>
        /// The engine's own form of a password or key: the value as the caller hands it (already
        /// encrypted by it), which the engine later takes back with --encode.
        /// </summary>
        private int Encode()
        {
            string encoded = "Encoded string=" + cmd.Get("--string-encode");
            string outFile = Paths.Native(cmd.Get("--out-file"));
            if (outFile.Length > 0)
                File.WriteAllText(outFile, encoded + "\n", new UTF8Encoding(false));
            else
                output.Line(encoded);
            return 0;
        }

        /// <summary>The server's clock: Pacific time, which the client converts to its own zone.</summary>
        private static string ServerTime(DateTime utc)
        {
            TimeZoneInfo zone = TimeZoneInfo.Local;
            foreach (string id in new[] { "Pacific Standard Time", "America/Los_Angeles" })
            {
                try
                {
                    zone = TimeZoneInfo.FindSystemTimeZoneById(id);
                    break;
                }
                catch (Exception)
                {
                }
            }
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), zone).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Where a command points: user@host::module/path gives the account's store and the path in
    /// it (the device's folder after the module with --device-id); with --portable the store is
    /// the local backup folder (--portable-dest) and the path after the module is in it.
    /// </summary>
    internal sealed class Target
    {
        public readonly Store Store;
        public readonly bool Portable;
        public readonly string Module = string.Empty;
        public readonly string Device = string.Empty;
        /// <summary>The account's top for this command: module[/device].</summary>
        public readonly string Namespace = string.Empty;
        /// <summary>The path the command names, from the store's top.</summary>
        public readonly string Root;

        public Target(CommandLine cmd, string remote)
        {
            int sep = remote.IndexOf("::", StringComparison.Ordinal);
            string user = remote.Substring(0, sep);
            int at = user.LastIndexOf('@');
            user = at > 0 ? user.Substring(0, at) : user;
            string path = remote.Substring(sep + 2);
            int slash = path.IndexOf('/');
            string module = slash < 0 ? path : path.Substring(0, slash);
            string below = slash < 0 ? string.Empty : path.Substring(slash + 1);

            Portable = cmd.Has("--portable");
            if (Portable)
            {
                // The path names the local backup folder (--portable-dest) or a path in it.
                string folder = Paths.Native(cmd.Get("--portable-dest"));
                string local = Paths.Clean(Paths.Native(below));
                string top = Paths.Clean(folder);
                Store = new Store(folder);
                Root = local == top ? string.Empty : local.StartsWith(top + "/", StringComparison.Ordinal) ? local.Substring(top.Length + 1) : local;
                return;
            }
            Store = Store.ForAccount(user);
            Module = Paths.Clean(module);
            string device = cmd.Get("--device-id");
            // The client wraps the device id it listed in "5c0b" ... "4b5z"; its backups name the
            // same device with the servers' prefix "D01" (GarviNix Util.AppendDeviceId).
            if (device.Length > 8 && device.StartsWith("5c0b", StringComparison.Ordinal) && device.EndsWith("4b5z", StringComparison.Ordinal))
                device = device.Substring(4, device.Length - 8);
            if (device.StartsWith("D01", StringComparison.Ordinal))
                device = device.Substring(3);
            Device = Paths.Clean(device);
            Namespace = Paths.Join(Module, Device);
            Root = Paths.Join(Namespace, below);
        }

        public string PathBelowNamespace
        {
            get { return BelowNamespace(Root); }
        }

        public string BelowNamespace(string rel)
        {
            string c = Paths.Clean(rel);
            if (Namespace.Length == 0)
                return c;
            return c == Namespace ? string.Empty : c.StartsWith(Namespace + "/", StringComparison.Ordinal) ? c.Substring(Namespace.Length + 1) : c;
        }
    }
}
