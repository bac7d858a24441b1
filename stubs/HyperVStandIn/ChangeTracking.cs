// Stand-in for Hyper-V's resilient change tracking (RCT) of virtual disks: a tracking file
// "<disk>.rct" beside each disk holds the disk's tracking id and, for each recorded point (made when
// a checkpoint becomes a reference point), a hash of every 64 KB block that holds data. The changes
// since a point are the blocks whose content differs now. Ids read "rctX:<disk guid>:<point>".
// Used by the host (reference points) and by the hypervdisk.exe stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using DiscUtils.Streams;

namespace HyperVStandIn
{
    public static class ChangeTracking
    {
        public const string Extension = ".rct";
        public const int BlockSize = 64 * 1024;

        /// <summary>The disk's tracking id now: its latest point (0 before the first one).</summary>
        public static string CurrentId(string disk)
        {
            List<string> lines = Lines(disk);
            return Id(lines[0], lines.Count - 1);
        }

        /// <summary>Records the disk's content as a new point and returns that point's id.</summary>
        public static string Record(string disk)
        {
            List<string> lines = Lines(disk);
            lines.Add(string.Join(",", Hashes(disk).Select(h => h.Key.ToString(CultureInfo.InvariantCulture) + "=" + h.Value)));
            File.WriteAllLines(disk + Extension, lines);
            return Id(lines[0], lines.Count - 1);
        }

        /// <summary>The byte ranges (start, length) whose content changed since the point with the given id.</summary>
        public static List<KeyValuePair<long, long>> ChangesSince(string disk, string id)
        {
            string[] parts = (id ?? string.Empty).Split(':');
            List<string> lines = Lines(disk);
            if (parts.Length != 3 || parts[0] != "rctX" || !string.Equals(parts[1], lines[0], StringComparison.OrdinalIgnoreCase) ||
                !int.TryParse(parts[2], out int point) || point < 1 || point >= lines.Count)
            {
                throw new InvalidDataException("The change tracking id " + id + " is not valid for " + disk);
            }
            Dictionary<long, string> then = lines[point].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(e => e.Split('=')).ToDictionary(e => long.Parse(e[0], CultureInfo.InvariantCulture), e => e[1]);
            Dictionary<long, string> now = Hashes(disk);
            long capacity = HyperVHost.VirtualSize(disk);
            var changes = new List<KeyValuePair<long, long>>();
            foreach (long block in now.Keys.Union(then.Keys).OrderBy(b => b))
            {
                now.TryGetValue(block, out string current);
                then.TryGetValue(block, out string recorded);
                if (current == recorded)
                {
                    continue;
                }
                long start = block * BlockSize;
                long length = Math.Min(BlockSize, capacity - start);
                if (changes.Count > 0 && changes[changes.Count - 1].Key + changes[changes.Count - 1].Value == start)
                {
                    changes[changes.Count - 1] = new KeyValuePair<long, long>(changes[changes.Count - 1].Key, changes[changes.Count - 1].Value + length);
                }
                else
                {
                    changes.Add(new KeyValuePair<long, long>(start, length));
                }
            }
            return changes;
        }

        private static string Id(string guid, int point) => "rctX:" + guid + ":" + point.ToString(CultureInfo.InvariantCulture);

        /// <summary>The tracking file's lines; made with a new disk guid when the disk has none yet.</summary>
        private static List<string> Lines(string disk)
        {
            string file = disk + Extension;
            if (!File.Exists(file))
            {
                File.WriteAllText(file, Guid.NewGuid().ToString().ToUpperInvariant() + Environment.NewLine);
            }
            return File.ReadAllLines(file).Where(l => l.Length > 0).ToList();
        }

        /// <summary>A hash of each block that holds data, by block number.</summary>
        private static Dictionary<long, string> Hashes(string disk)
        {
            var hashes = new Dictionary<long, string>();
            using (var vhd = new DiscUtils.Vhd.Disk(disk, FileAccess.Read))
            using (MD5 md5 = MD5.Create())
            {
                SparseStream content = vhd.Content;
                byte[] buffer = new byte[BlockSize];
                foreach (long block in content.Extents.SelectMany(e => Enumerable.Range(0, (int)((e.Start + e.Length - 1) / BlockSize - e.Start / BlockSize + 1)).Select(i => e.Start / BlockSize + i)).Distinct())
                {
                    content.Position = block * BlockSize;
                    int read = 0;
                    for (int n; read < buffer.Length && (n = content.Read(buffer, read, buffer.Length - read)) > 0;)
                    {
                        read += n;
                    }
                    hashes[block] = BitConverter.ToString(md5.ComputeHash(buffer, 0, read), 0, 8).Replace("-", string.Empty);
                }
            }
            return hashes;
        }
    }
}
