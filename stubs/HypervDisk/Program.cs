// Stand-in for hypervdisk.exe, the maker's Hyper-V disk helper (not in the repository), written
// from how Hyperv vmbackup runs it. It works on VHD files through DiscUtils and on the Hyper-V
// stand-in's change tracking (HyperVStandIn.ChangeTracking). Commands:
//   RawIO "<disk>" "<copy>" <buffer> "<changefile>"   copy the disk file; with a change file, write
//                                                      only the listed ranges into the existing copy
//   MyCopy "<source>" "<destination>"                  copy a file (restore)
//   GetVirtualDiskInformation "<disk>" "" "" ""        write the disk's change tracking id to hyperguid.txt
//   GetVirtualDiskInformation "<disk>" <id> <size> "<changefile>"
//                                                      list the ranges changed since id within the first
//                                                      size bytes, one "start length" a line
// Results go beside the exe, as the caller reads them: hyperop.txt ("success" or "failure") and
// hyperguid.txt; copy progress (bytes) goes to IBCOMMON\HypervProgress.txt of the folder named in
// IBLocalService.txt beside the exe, and the trace to IBCOMMON\hypervdisk.txt there.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using HyperVStandIn;

namespace HypervDisk
{
    internal static class Program
    {
        /// <summary>The exe's folder (vmbackup starts it by a path with backslashes, which Mono's AppDomain base folder misreads).</summary>
        private static readonly string ExeFolder = Path.GetDirectoryName(typeof(Program).Assembly.Location);

        private static int Main(string[] args)
        {
            bool done = false;
            try
            {
                Trace("hypervdisk " + string.Join(" ", args.Select(a => "\"" + a + "\"")));
                switch (args.Length > 0 ? args[0] : string.Empty)
                {
                    case "RawIO":
                        if (args.Length > 4 && args[4].Length > 0)
                        {
                            CopyChanges(args[1], args[2], args[4]);
                        }
                        else
                        {
                            CopyFile(args[1], args[2]);
                        }
                        break;
                    case "MyCopy":
                        CopyFile(args[1], args[2]);
                        break;
                    case "GetVirtualDiskInformation":
                        if (args.Length < 3 || args[2].Length == 0)
                        {
                            File.WriteAllText(Path.Combine(ExeFolder, "hyperguid.txt"), ChangeTracking.CurrentId(args[1]));
                        }
                        else
                        {
                            // Only the ranges within the size asked for, as the host's query of a byte range gives them.
                            long size = long.Parse(args[3], CultureInfo.InvariantCulture);
                            File.WriteAllLines(args[4], ChangeTracking.ChangesSince(args[1], args[2]).Where(c => c.Key < size)
                                .Select(c => c.Key.ToString(CultureInfo.InvariantCulture) + " " + Math.Min(c.Value, size - c.Key).ToString(CultureInfo.InvariantCulture)));
                        }
                        break;
                    default:
                        throw new ArgumentException("Unknown command: " + string.Join(" ", args));
                }
                done = true;
            }
            catch (Exception ex)
            {
                Trace("Error: " + ex);
            }
            File.WriteAllText(Path.Combine(ExeFolder, "hyperop.txt"), done ? "success" : "failure");
            return done ? 0 : 1;
        }

        private static void CopyFile(string source, string destination)
        {
            byte[] buffer = new byte[1 << 20];
            long copied = 0;
            using (var input = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var output = new FileStream(destination, FileMode.Create, FileAccess.Write))
            {
                for (int read; (read = input.Read(buffer, 0, buffer.Length)) > 0;)
                {
                    output.Write(buffer, 0, read);
                    Progress(copied += read);
                }
            }
        }

        /// <summary>Writes the changed ranges of the disk's content into the copy made by an earlier full RawIO.</summary>
        private static void CopyChanges(string disk, string copy, string changeFile)
        {
            List<long[]> changes = File.ReadAllLines(changeFile).Where(l => l.Trim().Length > 0)
                .Select(l => l.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Select(n => long.Parse(n, CultureInfo.InvariantCulture)).ToArray()).ToList();
            byte[] buffer = new byte[1 << 20];
            long copied = 0;
            using (var source = new DiscUtils.Vhd.Disk(disk, FileAccess.Read))
            using (var target = new DiscUtils.Vhd.Disk(copy, FileAccess.ReadWrite))
            {
                foreach (long[] change in changes)
                {
                    for (long offset = change[0], end = Math.Min(change[0] + change[1], source.Capacity); offset < end;)
                    {
                        source.Content.Position = offset;
                        int read = source.Content.Read(buffer, 0, (int)Math.Min(buffer.Length, end - offset));
                        target.Content.Position = offset;
                        target.Content.Write(buffer, 0, read);
                        offset += read;
                        Progress(copied += read);
                    }
                }
            }
        }

        private static string CommonFolder()
        {
            string config = Path.Combine(ExeFolder, "IBLocalService.txt");
            return File.Exists(config) ? Path.Combine(File.ReadAllLines(config).FirstOrDefault() ?? string.Empty, "IBCOMMON") : null;
        }

        private static void Progress(long bytes)
        {
            string folder = CommonFolder();
            if (folder != null && Directory.Exists(folder))
            {
                File.WriteAllText(Path.Combine(folder, "HypervProgress.txt"), bytes.ToString(CultureInfo.InvariantCulture));
            }
        }

        private static void Trace(string text)
        {
            string folder = CommonFolder();
            if (folder != null && Directory.Exists(folder))
            {
                File.AppendAllText(Path.Combine(folder, "hypervdisk.txt"), DateTime.Now.ToString("MM/dd/yyyy H:mm:ss", CultureInfo.InvariantCulture) + " :: " + text + Environment.NewLine);
            }
        }
    }
}
