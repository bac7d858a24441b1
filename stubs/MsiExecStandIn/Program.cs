// Stand-in for Windows Installer's msiexec.exe, not Microsoft's code: "msiexec.exe /i <package path
// or URL> [/qn] [PROPERTY=value ...]". It cannot run an MSI's tables; it takes the package (downloading
// an address first), copies it into "Installed" beside this exe and appends what it did to
// installs.txt there. Exit codes as msiexec: 0 done, 1619 package not found, 1639 bad command line.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;

namespace MsiExecStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int i = Array.FindIndex(args, a => a.Equals("/i", StringComparison.OrdinalIgnoreCase));
            if (i < 0 || i + 1 >= args.Length)
                return Say("msiexec stand-in: usage: msiexec.exe /i <package> [/qn] [PROPERTY=value ...]", 1639);

            string package = args[i + 1];
            string options = string.Join(" ", args.Where((a, n) => n != i && n != i + 1));
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            string installed = Path.Combine(folder, "Installed");
            Directory.CreateDirectory(installed);
            try
            {
                string target = Path.Combine(installed, Path.GetFileName(package.Replace('\\', '/')));
                Uri uri;
                if (Uri.TryCreate(package, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
                {
                    target = Path.Combine(installed, Path.GetFileName(uri.LocalPath));
                    using (var wc = new WebClient())
                        wc.DownloadFile(uri, target);
                }
                else
                    File.Copy(package, target, true);

                string sha256;
                using (var sha = SHA256.Create())
                using (var stream = File.OpenRead(target))
                    sha256 = BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", "");
                string record = string.Format("{0:s} installed {1} ({2} bytes, sha256 {3}) with \"{4}\" as {5}",
                    DateTime.Now, package, new FileInfo(target).Length, sha256, options, Environment.UserName);
                File.AppendAllText(Path.Combine(folder, "installs.txt"), record + Environment.NewLine);
                return Say("msiexec stand-in: " + record, 0);
            }
            catch (Exception ex)
            {
                File.AppendAllText(Path.Combine(folder, "installs.txt"), string.Format("{0:s} failed {1}: {2}", DateTime.Now, package, ex.Message) + Environment.NewLine);
                return Say("msiexec stand-in: " + package + ": " + ex.Message, 1619);
            }
        }

        private static int Say(string text, int exitCode)
        {
            Console.Error.WriteLine(text);
            return exitCode;
        }
    }
}
