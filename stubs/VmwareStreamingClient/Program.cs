// Stand-in for the product's disk helper (bin 6.5\VmwareStreamingClient.exe and bin\vmdisk.exe,
// not in the repository; not the product's code). It copies disks of the vSphere stand-in's
// datastores (the folder the setting VIM_STANDIN_ROOT names: "[ds1] vm/vm.vmdk" is
// ds1/vm/vm.vmdk there) to split files and back:
//   -backup -split -SplitSize S [-inc] -dumplocal DIR [-evsfile NAME] DISK
//       writes the disk in pieces of S bytes, DIR\NAME_n for piece n (NAME defaults to the disk's
//       file name); with -inc only the pieces holding the areas listed in changefile.txt (beside
//       this program, lines "\tstart\tlength" in bytes).
//   -dumpSpecifiedSplit n ... DISK   writes piece n only.
//   -restore -split -SplitSize S -chunkcount n -dumplocal FILE DISK
//       writes FILE into the disk at n * S.
// With -thumb it first checks the server's certificate thumbprint at -host, as the disk library
// does. It writes "success" or "failure" to status.txt beside itself and exits 0 or 1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;

namespace VmwareStreamingClientStandIn
{
    public static class Program
    {
        private static readonly string[] flags = { "-getallocatedblocks", "-backup", "-restore", "-split", "-inc" };

        public static int Main(string[] args)
        {
            // Started as "...\bin 6.5\VmwareStreamingClient.exe", its own folder is the one after the last separator of either kind.
            string home = Path.GetDirectoryName(typeof(Program).Assembly.Location.Replace('\\', '/'));
            string status = "failure";
            try
            {
                Dictionary<string, string> options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                string disk = null;
                for (int i = 0; i < args.Length; i++)
                {
                    if (flags.Contains(args[i], StringComparer.OrdinalIgnoreCase))
                        options[args[i]] = string.Empty;
                    else if (args[i].StartsWith("-") && i + 1 < args.Length)
                        options[args[i]] = args[++i];
                    else
                        disk = args[i];
                }
                string thumbprint;
                if (options.TryGetValue("-thumb", out thumbprint) && thumbprint != Thumbprint(options["-host"]))
                    throw new InvalidOperationException("The host's certificate does not match the thumbprint " + thumbprint);
                string file = LocalPath(disk);
                long splitSize = long.Parse(options["-SplitSize"]);
                if (options.ContainsKey("-restore"))
                {
                    using (FileStream source = File.OpenRead(options["-dumplocal"]))
                    using (FileStream target = new FileStream(file, FileMode.Open, FileAccess.Write))
                    {
                        target.Position = long.Parse(options["-chunkcount"]) * splitSize;
                        source.CopyTo(target);
                    }
                }
                else
                {
                    long length = new FileInfo(file).Length;
                    IEnumerable<long> pieces;
                    string piece;
                    if (options.TryGetValue("-dumpSpecifiedSplit", out piece))
                        pieces = new[] { long.Parse(piece) };
                    else if (options.ContainsKey("-inc"))
                        pieces = File.ReadAllLines(Path.Combine(home, "changefile.txt"))
                            .Select(line => line.Split(new[] { '\t' }, StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToArray())
                            .Where(area => area.Length == 2 && area[1] > 0)
                            .SelectMany(area => Range(area[0] / splitSize, (area[0] + area[1] - 1) / splitSize))
                            .Distinct().OrderBy(n => n);
                    else
                        pieces = Range(0, (length - 1) / splitSize);
                    string name;
                    if (!options.TryGetValue("-evsfile", out name))
                        name = Path.GetFileName(file);
                    Directory.CreateDirectory(options["-dumplocal"]);
                    byte[] buffer = new byte[splitSize];
                    using (FileStream source = File.OpenRead(file))
                    {
                        foreach (long n in pieces)
                        {
                            source.Position = n * splitSize;
                            int read = source.Read(buffer, 0, (int)Math.Min(splitSize, length - source.Position));
                            using (FileStream target = File.Create(Path.Combine(options["-dumplocal"], name + "_" + n)))
                                target.Write(buffer, 0, read);
                        }
                    }
                }
                status = "success";
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
            File.WriteAllText(Path.Combine(home, "status.txt"), status);
            return status == "success" ? 0 : 1;
        }

        private static IEnumerable<long> Range(long first, long last)
        {
            for (long n = first; n <= last; n++)
                yield return n;
        }

        private static string LocalPath(string datastorePath)
        {
            Match m = Regex.Match(datastorePath ?? string.Empty, @"^\[([^\]]+)\]\s*(.+)$");
            if (!m.Success)
                throw new ArgumentException("Not a datastore path: " + datastorePath);
            return Path.Combine(Environment.GetEnvironmentVariable("VIM_STANDIN_ROOT"), m.Groups[1].Value, m.Groups[2].Value);
        }

        private static string Thumbprint(string host)
        {
            using (TcpClient client = new TcpClient(host, 443))
            using (SslStream ssl = new SslStream(client.GetStream(), false, (s, c, ch, e) => true))
            {
                ssl.AuthenticateAsClient(host);
                return Regex.Replace(new X509Certificate2(ssl.RemoteCertificate).Thumbprint, "(..(?!$))", "$1:");
            }
        }
    }
}
