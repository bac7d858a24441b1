// Stand-in for the product's volume snapshot program SystemBackUp.exe (not the maker's code),
// which the entire-machine backup starts from its program folder (GarviNix
// DefaultBackupSnapshot.Utility.LaunchSystemBkpProcess) as
//   SystemBackUp.exe /statefile="<state.xml>" /verbosity=3 /r /skipdenied #C:\#E:\\
// A Windows drive X is the folder or disk image the setting WINDOWS_DRIVE_X names (as in
// stubs/WindowsVolumes). Each listed drive gets a snapshot: a copy of its folder (files it may not
// read are left out with /skipdenied) or of its image, in Snapshots\ beside the state file. The
// result goes where the backup waits for it: globalpath.txt beside this program, one
// "<snapshot path>#<letter>" line a drive (an image's path ends in '\'), or "3" when a drive has
// no snapshot; and the state file, <BriveDorCopyState> with the snapshot set's total size and its
// volumes, to which the backup adds the disk layout.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace SystemBackUp
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Started by a path with '\' (as the backup names it), Mono takes the folder before the
            // last '/' for the program's base folder: the program's own path gives the right one.
            string result = Path.Combine(Path.GetDirectoryName(Local(Assembly.GetEntryAssembly().Location)), "globalpath.txt");
            try
            {
                string stateFile = Local(args.First(a => a.StartsWith("/statefile=", StringComparison.OrdinalIgnoreCase)).Substring(11).Trim('"'));
                bool skipDenied = args.Any(a => a.Equals("/skipdenied", StringComparison.OrdinalIgnoreCase));
                List<string> volumes = args.Where(a => a.StartsWith("#")).SelectMany(a => a.Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries))
                    .Select(v => v.Trim()).Where(v => v.Length > 0).ToList();
                string snapshots = Path.Combine(Path.GetDirectoryName(stateFile), "Snapshots");
                if (Directory.Exists(snapshots))
                {
                    Directory.Delete(snapshots, true);
                }
                Directory.CreateDirectory(snapshots);

                XmlDocument state = new XmlDocument();
                XmlElement root = state.CreateElement("BriveDorCopyState");
                root.SetAttribute("Time", DateTime.Now.ToString("o"));
                state.AppendChild(root);
                XmlElement set = state.CreateElement("SystemBackUp");
                root.AppendChild(set);
                List<string> lines = new List<string>();
                long total = 0;
                foreach (string volume in volumes)
                {
                    char letter = char.ToUpperInvariant(volume[0]);
                    string drive = volume.Length > 1 && volume[1] == ':' ? Environment.GetEnvironmentVariable("WINDOWS_DRIVE_" + letter) : null;
                    if (string.IsNullOrEmpty(drive) || !(File.Exists(drive) || Directory.Exists(drive)))
                    {
                        throw new IOException("No volume " + volume);
                    }
                    string snapshot;
                    long size;
                    if (File.Exists(drive))
                    {
                        snapshot = Path.Combine(snapshots, letter + ".img");
                        File.Copy(drive, snapshot);
                        size = new FileInfo(snapshot).Length;
                        lines.Add(snapshot + "\\#" + letter);
                    }
                    else
                    {
                        snapshot = Path.Combine(snapshots, letter.ToString());
                        size = CopyFolder(drive, snapshot, skipDenied);
                        lines.Add(snapshot + "\\#" + letter);
                    }
                    total += size;
                    XmlElement entry = state.CreateElement("Volume");
                    entry.SetAttribute("Name", letter + ":\\");
                    entry.SetAttribute("Snapshot", snapshot);
                    entry.SetAttribute("Size", size.ToString());
                    root.AppendChild(entry);
                    Console.WriteLine("Snapshot of " + letter + ": " + snapshot);
                }
                set.SetAttribute("TotalSize", total.ToString());
                state.Save(stateFile);
                File.WriteAllLines(result, lines);
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("SystemBackUp stand-in: " + ex.Message);
                File.WriteAllText(result, "3");
                return 0;
            }
        }

        private static long CopyFolder(string source, string target, bool skipDenied)
        {
            long size = 0;
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
            {
                try
                {
                    File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
                    size += new FileInfo(file).Length;
                }
                catch (UnauthorizedAccessException) when (skipDenied)
                {
                }
            }
            foreach (string folder in Directory.GetDirectories(source))
            {
                size += CopyFolder(folder, Path.Combine(target, Path.GetFileName(folder)), skipDenied);
            }
            return size;
        }

        private static string Local(string path)
        {
            return Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', '/');
        }
    }
}
