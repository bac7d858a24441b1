// Part of the Exchange stand-in (not Microsoft's code): one Exchange 2010 server on this machine,
// its databases (files on stand-in volumes: drive X: is the folder <root>/Volumes/X), mailboxes
// with their items, role assignments and mailbox export/import requests. The state is kept in
// <root>/ExchangeStandIn.xml; the root is recorded at install where Exchange setup records its
// path (HKLM\SOFTWARE\Microsoft\ExchangeServer\v14\Setup, MsiInstallPath).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace ExchangeStandIn
{
    public class MailboxDatabase
    {
        public string Name;
        public string Server;
        public bool IsPublicFolderDatabase;
        public bool Recovery;
        public bool Mounted;
        public bool AllowFileRestore;
        public string EdbFilePath;
        public string LogFolderPath;
        public string LogFilePrefix;
        public Guid Guid;
    }

    public class Mailbox
    {
        public string Name;
        public string OrganizationalUnit;
        public string Database;
        public List<string> Items = new List<string>();

        public string Identity => OrganizationalUnit + "/" + Name;

        public long Size => Items.Sum(i => (long)System.Text.Encoding.UTF8.GetByteCount(i));
    }

    public class RoleAssignment
    {
        public string Name;
        public string Role;
        public string User;
    }

    public class MailboxRequest
    {
        public bool Import;
        public string Name;
        public string Mailbox;
        public string FilePath;
        public string Status;
        public int PercentComplete;
        public string Database;

        public override string ToString() { return Mailbox + "\\" + Name; }
    }

    public class Organization
    {
        public const string SetupKey = "SOFTWARE\\Microsoft\\ExchangeServer\\v14\\Setup";
        public List<string> Servers = new List<string>();
        public List<MailboxDatabase> Databases = new List<MailboxDatabase>();
        public List<Mailbox> Mailboxes = new List<Mailbox>();
        public List<RoleAssignment> RoleAssignments = new List<RoleAssignment>();
        public List<MailboxRequest> Requests = new List<MailboxRequest>();

        [XmlIgnore]
        public string Root;

        public static string InstalledRoot()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SetupKey))
                return key?.GetValue("MsiInstallPath") as string;
        }

        public static Organization Load()
        {
            string root = InstalledRoot();
            if (root == null) throw new InvalidOperationException("Exchange Server is not installed on this computer.");
            Organization organization;
            using (var stream = File.OpenRead(Path.Combine(root, "ExchangeStandIn.xml")))
                organization = (Organization)new XmlSerializer(typeof(Organization)).Deserialize(stream);
            organization.Root = root;
            return organization;
        }

        public void Save()
        {
            string file = Path.Combine(Root, "ExchangeStandIn.xml");
            using (var stream = File.Create(file + ".tmp"))
                new XmlSerializer(typeof(Organization)).Serialize(stream, this);
            File.Copy(file + ".tmp", file, true);
            File.Delete(file + ".tmp");
        }

        /// <summary>"D:\DB\a.edb" → &lt;root&gt;/Volumes/D/DB/a.edb; other paths stay.</summary>
        public static string LocalPath(string root, string windowsPath)
        {
            Match m = Regex.Match(windowsPath ?? "", @"^([A-Za-z]):[\\/]?(.*)$");
            if (!m.Success) return windowsPath;
            return Path.Combine(root, "Volumes", m.Groups[1].Value.ToUpperInvariant(), m.Groups[2].Value.Replace('\\', '/'));
        }

        public string LocalPath(string windowsPath) { return LocalPath(Root, windowsPath); }

        /// <summary>A path as the server sees it: "//HOST//D$/Bk/x.pst" (this host's admin share) or a local path.</summary>
        public string ServerPath(string path)
        {
            Match m = Regex.Match(path, @"^[\\/]{2}([^\\/]+)[\\/]+(.*)$");
            if (!m.Success) return LocalPath(path);
            string host = m.Groups[1].Value;
            if (!host.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase) && !host.Equals("localhost", StringComparison.OrdinalIgnoreCase))
                throw new IOException("The network path " + path + " was not found.");
            string rest = m.Groups[2].Value;
            Match drive = Regex.Match(rest, @"^([A-Za-z])\$[\\/]*(.*)$");
            return drive.Success ? LocalPath(drive.Groups[1].Value + ":\\" + drive.Groups[2].Value) : "/" + rest.Replace('\\', '/');
        }

        public Mailbox FindMailbox(string identity)
        {
            return Mailboxes.FirstOrDefault(m => string.Equals(m.Name, identity, StringComparison.OrdinalIgnoreCase)
                                              || string.Equals(m.Identity, identity, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("The operation couldn't be performed because object '" + identity + "' couldn't be found.");
        }

        public MailboxDatabase FindDatabase(string identity)
        {
            return Databases.FirstOrDefault(d => string.Equals(d.Name, identity, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("The operation couldn't be performed because object '" + identity + "' couldn't be found.");
        }

        /// <summary>
        /// Installs the stand-in server under root: its state, the database, log and checkpoint files on
        /// the volumes, eseutil in Bin (registered under BackupRestore\DllPaths as Exchange does),
        /// diskshadow/vssadmin in System32 and, on Linux, the host's admin share. An existing organisation is kept.
        /// </summary>
        public static void Install(string root, string standInExe)
        {
            root = Path.GetFullPath(root);
            Directory.CreateDirectory(root);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SetupKey))
                key.SetValue("MsiInstallPath", root);
            if (!File.Exists(Path.Combine(root, "ExchangeStandIn.xml")))
                Seed(root).Save();
            InstallTool(standInExe, Path.Combine(root, "Bin"), "eseutil.exe");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey("SYSTEM\\CurrentControlSet\\Control\\BackupRestore\\DllPaths"))
                key.SetValue("esebcli2", Path.Combine(root, "Bin", "esebcli2.dll"));
            InstallTool(standInExe, Path.Combine(root, "System32"), "diskshadow.exe");
            InstallTool(standInExe, Path.Combine(root, "System32"), "vssadmin.exe");
            // The helper reaches its backup folder as this host's admin share, "//HOST//D$/..." on Windows and
            // "//HOST///local/path" here: /HOST pointing at / makes that the same folder, as the share is there.
            string share = "/" + Environment.MachineName;
            if (Path.DirectorySeparatorChar == '/' && !Directory.Exists(share))
                Run("/", "ln", "-s / " + share);
        }

        /// <summary>
        /// The program starts System32 tools as SystemDirectory + "\name.exe"; Mono's SystemDirectory is empty,
        /// so it looks for "\name.exe" on PATH: a link of that name beside the tool lets it be found.
        /// </summary>
        private static void InstallTool(string standInExe, string folder, string name)
        {
            Directory.CreateDirectory(folder);
            File.Copy(standInExe, Path.Combine(folder, name), true);
            if (Path.DirectorySeparatorChar == '/')
            {
                Run(folder, "chmod", "+x " + name);
                Run(folder, "ln", "-sf " + name + " '\\" + name + "'");
            }
        }

        private static void Run(string folder, string program, string arguments)
        {
            using (var process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(program, arguments) { WorkingDirectory = folder, UseShellExecute = false }))
                process.WaitForExit();
        }

        private static Organization Seed(string root)
        {
            string server = Environment.MachineName;
            var organization = new Organization { Root = root };
            organization.Servers.Add(server);
            string[][] databases =
            {
                new[] { "DB01", "E00", "" }, new[] { "DB02", "E01", "" }, new[] { "PF01", "E02", "public" }, new[] { "RDB01", "E03", "recovery" }
            };
            foreach (string[] d in databases)
            {
                var database = new MailboxDatabase
                {
                    Name = d[0], Server = server, LogFilePrefix = d[1], Mounted = d[2] != "recovery",
                    IsPublicFolderDatabase = d[2] == "public", Recovery = d[2] == "recovery", Guid = Guid.NewGuid(),
                    EdbFilePath = "D:\\ExchangeDatabases\\" + d[0] + "\\" + d[0] + ".edb",
                    LogFolderPath = "E:\\ExchangeLogs\\" + d[0]
                };
                organization.Databases.Add(database);
                Directory.CreateDirectory(Path.GetDirectoryName(organization.LocalPath(database.EdbFilePath)));
                File.WriteAllText(organization.LocalPath(database.EdbFilePath), "EDB " + database.Name + " " + database.Guid + "\n" + new string('.', 4096));
                string logs = organization.LocalPath(database.LogFolderPath);
                Directory.CreateDirectory(logs);
                for (int generation = 1; generation <= 3; generation++)
                    File.WriteAllText(Path.Combine(logs, database.LogFilePrefix + generation.ToString("X8") + ".log"), database.Name + " log generation " + generation);
                File.WriteAllText(Path.Combine(logs, database.LogFilePrefix + ".log"), database.Name + " current log");
                File.WriteAllText(Path.Combine(logs, database.LogFilePrefix + ".chk"), "generation=0x3");
            }
            string[][] mailboxes =
            {
                new[] { "Administrator", "DB01" }, new[] { "Alice", "DB01" }, new[] { "Bob", "DB02" }
            };
            foreach (string[] m in mailboxes)
                organization.Mailboxes.Add(new Mailbox
                {
                    Name = m[0], OrganizationalUnit = "corp.local/Users", Database = m[1],
                    Items = { "Inbox/Welcome to Exchange, " + m[0], "Inbox/Quarterly report", "Sent Items/Re: Budget " + m[0] }
                });
            return organization;
        }
    }
}
