using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using DiscUtils.Streams;
using Xunit;

namespace Elralia.Tests
{
    /// <summary>
    /// Runs elralia.exe as its caller does: split a VHD while taking away (moving) each chunk it
    /// writes, then restore a disk from the chunks. One class, so no two runs share the exe folder
    /// (hyperop.txt and changefile.txt stand beside the exe) at once.
    /// </summary>
    public class ElraliaTests : IDisposable
    {
        private const long Chunk = 512L * 1024 * 1024;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "elralia-" + Guid.NewGuid().ToString("N"));
        private readonly string exeDir = AppDomain.CurrentDomain.BaseDirectory;

        public ElraliaTests()
        {
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(exeDir, "IBLocalService.txt"), dir);
            File.Delete(Path.Combine(exeDir, "hyperop.txt"));
        }

        public void Dispose()
        {
            File.Delete(Path.Combine(exeDir, "changefile.txt"));
            Directory.Delete(dir, true);
        }

        /// <summary>A dynamic VHD of 600 MB (two chunks) with data at 1 MB, 300 MB and in its last sector.</summary>
        private string MakeDisk(string name)
        {
            string path = Path.Combine(dir, name);
            using (var fs = File.Create(path))
            using (var disk = DiscUtils.Vhd.Disk.InitializeDynamic(fs, Ownership.None, 600L * 1024 * 1024))
            {
                Write(disk.Content, 1 << 20, 1);
                Write(disk.Content, 300L << 20, 2);
                Write(disk.Content, disk.Capacity - 512, 3);
            }
            return path;
        }

        private static void Write(Stream content, long at, byte seed)
        {
            byte[] data = Enumerable.Range(0, 512).Select(i => (byte)(i * seed + 7)).ToArray();
            content.Position = at;
            content.Write(data, 0, data.Length);
        }

        private static byte[] Read(string vhd, long at, int length)
        {
            using (var disk = new DiscUtils.Vhd.Disk(vhd, FileAccess.Read))
            {
                byte[] data = new byte[length];
                disk.Content.Position = at;
                int read = 0;
                while (read < length)
                    read += disk.Content.Read(data, read, length - read);
                return data;
            }
        }

        /// <summary>Starts elralia; while it runs, moves each finished chunk (and its cbt_ file) into taken.</summary>
        private void Run(string args, string outFolder = null, string taken = null)
        {
            string exe = Path.Combine(exeDir, "elralia.exe");
            bool mono = Type.GetType("Mono.Runtime") != null;
            var info = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + args) { UseShellExecute = false, RedirectStandardError = true };
            using (Process p = Process.Start(info))
            {
                while (!p.WaitForExit(200))
                {
                    if (taken == null || !Directory.Exists(outFolder))
                        continue;
                    Directory.CreateDirectory(taken);
                    foreach (string chunk in Directory.GetFiles(outFolder, "disk0_*"))
                    {
                        string cbt = Path.Combine(outFolder, "cbt_" + Path.GetFileName(chunk));
                        if (File.Exists(cbt))
                            File.Move(cbt, Path.Combine(taken, Path.GetFileName(cbt)));
                        File.Move(chunk, Path.Combine(taken, Path.GetFileName(chunk)));
                    }
                }
                Assert.True(p.ExitCode == 0, p.StandardError.ReadToEnd());
            }
        }

        [Fact]
        public void Split_writes_chunks_and_restore_rebuilds_the_disk()
        {
            string source = MakeDisk("source.vhd");
            string outFolder = Path.Combine(dir, "out");
            string taken = Path.Combine(dir, "backup", "disk0.vhd");

            Run($"split \"{outFolder}\" \"{source}\" disk0", outFolder, taken);

            Assert.Equal("success", File.ReadAllText(Path.Combine(exeDir, "hyperop.txt")));
            long capacity = long.Parse(File.ReadAllText(Path.Combine(outFolder, "DiskSize.txt")));
            Assert.Equal(new DiscUtils.Vhd.Disk(source, FileAccess.Read).Capacity, capacity);
            Assert.Equal(new[] { "disk0_0000", "disk0_0001" }, Directory.GetFiles(taken).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal(Chunk, new FileInfo(Path.Combine(taken, "disk0_0000")).Length);

            File.Copy(Path.Combine(outFolder, "DiskSize.txt"), Path.Combine(taken, "DiskSize.txt"));
            string restored = Path.Combine(dir, "restored");
            Run($"restore \"{Path.Combine(dir, "backup")}\" \"{restored}\"");

            string disk = Path.Combine(restored, "disk0.vhd");
            Assert.Equal(capacity, new DiscUtils.Vhd.Disk(disk, FileAccess.Read).Capacity);
            foreach (long at in new[] { 1L << 20, 300L << 20, capacity - 512 })
                Assert.Equal(Read(source, at, 512), Read(disk, at, 512));
            Assert.Equal(new byte[512], Read(disk, 100L << 20, 512));
        }

        [Fact]
        public void Incremental_split_copies_only_the_changed_blocks()
        {
            string source = MakeDisk("source.vhd");
            string outFolder = Path.Combine(dir, "out");
            string taken = Path.Combine(dir, "taken");
            // One change in chunk 0 (block 9 of 32 KB), none in chunk 1.
            File.WriteAllText(Path.Combine(exeDir, "changefile.txt"), (300L << 20) + " 512\n");

            Run($"split \"{outFolder}\" \"{source}\" disk0 inc", outFolder, taken);

            Assert.Equal("success", File.ReadAllText(Path.Combine(exeDir, "hyperop.txt")));
            Assert.Equal(new[] { (300L << 20) / 32768 }, File.ReadAllLines(Path.Combine(taken, "cbt_disk0_0000")).Select(long.Parse));
            byte[] chunk = new byte[512];
            using (var fs = File.OpenRead(Path.Combine(taken, "disk0_0000")))
            {
                fs.Position = 300L << 20;
                fs.Read(chunk, 0, chunk.Length);
            }
            Assert.Equal(Read(source, 300L << 20, 512), chunk);
            // The unchanged chunk is only marked present, with no data.
            Assert.Equal(0, new FileInfo(Path.Combine(taken, "disk0_0001")).Length);
        }

        [Fact]
        public void Fulltransfer_writes_the_one_chunk_asked_for()
        {
            string source = MakeDisk("source.vhd");
            string outFolder = Path.Combine(dir, "out");

            Run($"fulltransfer \"{outFolder}\" \"{source}\" disk0 1");

            Assert.Equal(new[] { "disk0_0001" }, Directory.GetFiles(outFolder).Select(Path.GetFileName));
            long capacity = new DiscUtils.Vhd.Disk(source, FileAccess.Read).Capacity;
            byte[] tail = new byte[512];
            using (var fs = File.OpenRead(Path.Combine(outFolder, "disk0_0001")))
            {
                fs.Position = capacity - 512 - Chunk;
                fs.Read(tail, 0, tail.Length);
            }
            Assert.Equal(Read(source, capacity - 512, 512), tail);
        }
    }
}
