using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using ExchangeStandIn;
using Kernel32StandIn;
using Xunit;

namespace ExchangeHelper.Tests
{
    /// <summary>
    /// The Exchange helper's jobs, each run as the program is started (WindowsApplication4.exe &lt;mode&gt; ..., under
    /// Mono on the X display) against the Exchange stand-in installed in a temporary folder, its output files checked.
    /// </summary>
    public class ExchangeHelperTests : IDisposable
    {
        private const char Sep = '\b';
        private static readonly string Host = Environment.MachineName;
        private readonly string _temp = Path.Combine(Path.GetTempPath(), "exchhelper-" + Guid.NewGuid().ToString("N"));
        private readonly string _app;
        private readonly string _root;

        public ExchangeHelperTests()
        {
            _app = Path.Combine(_temp, "app");
            _root = Path.Combine(_temp, "exchange");
            Directory.CreateDirectory(Path.Combine(_app, "IBCOMMON"));
            foreach (string file in new[] { "WindowsApplication4.exe", "ExchangeStandIn.exe", "Kernel32StandIn.dll", "System.Management.Automation.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(_app, file));
            Organization.Install(_root, typeof(Organization).Assembly.Location);
        }

        public void Dispose()
        {
            Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(Organization.SetupKey, false);
            Directory.Delete(_temp, true);
        }

        private void Run(params string[] args)
        {
            var info = new ProcessStartInfo(Path.Combine(_app, "WindowsApplication4.exe"), string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false, WorkingDirectory = _app, RedirectStandardError = true
            };
            info.EnvironmentVariables["PATH"] = Path.Combine(_root, "System32") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["DISPLAY"] = Environment.GetEnvironmentVariable("DISPLAY") ?? ":99";
            using (Process process = Process.Start(info))
            {
                string errors = process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(180000), "the helper did not end");
                Assert.True(process.ExitCode == 0, errors);
            }
        }

        private static string Ini(string file, string section, string key)
        {
            var value = new StringBuilder(4096);
            Kernel32.GetPrivateProfileString(section, key, "", value, value.Capacity, file);
            return value.ToString();
        }

        private string Common(string name) => Path.Combine(_app, "IBCOMMON", name);

        private string Volume(string windowsPath) => Organization.LocalPath(_root, windowsPath);

        private void Change(Action<Organization> change)
        {
            Organization organization = Organization.Load();
            change(organization);
            organization.Save();
        }

        private string WriteList(string name, params string[] values)
        {
            string path = Path.Combine(_temp, name);
            File.WriteAllText(path, string.Join(Sep.ToString(), values) + Sep);
            return path;
        }

        [Fact]
        public void ListsServersAndDatabases_ThenMailboxes()
        {
            string tree = Path.Combine(_app, "ExchTreeInfo.ini");

            Run("0");
            Assert.Equal(Host, Ini(tree, "IBEXCHINFO", "EXCHServer"));
            Assert.Equal("1", Ini(tree, "IBEXCHINFO", "EXCHANGE"));
            Assert.Equal("PF01\bDB02\bDB01\b", Ini(tree, "IBEXCHINFO", "EXCHDatabaseNames"));

            Run("4");
            Assert.Equal("corp.local/Users/Administrator\bcorp.local/Users/Alice\b", Ini(tree, Host, "DB01"));
            Assert.Equal("corp.local/Users/Bob\b", Ini(tree, Host, "DB02"));
            Assert.Equal("\bDB01\bDB02", Ini(tree, Host, "Exchdatabase"));
            Assert.Equal("", Ini(tree, Host, "RDB01"));
        }

        [Fact]
        public void BacksUpDatabaseAndLogsThroughVss_ThenRestoresAndMountsIt()
        {
            string backup = Path.Combine(_temp, "backup") + "/";
            string edb = Volume("D:\\ExchangeDatabases\\DB01\\DB01.edb");
            string logs = Volume("E:\\ExchangeLogs\\DB01");
            string original = File.ReadAllText(edb);
            string[] logNames = Directory.GetFiles(logs).Select(Path.GetFileName).OrderBy(n => n).ToArray();

            Run("1", WriteList("backup.txt", "DB01"), backup);

            Assert.Equal(original, File.ReadAllText(Path.Combine(backup, "DB01", "DB01.edb")));
            Assert.Equal(logNames, Directory.GetFiles(Path.Combine(backup, "DB01", "Log Files")).Select(Path.GetFileName).OrderBy(n => n).ToArray());
            string ini = Path.Combine(backup, "ExchBackupINI.ini");
            Assert.Equal("DB01", Ini(ini, "BACKEDUP Databases", "DB1"));
            Assert.Equal("1", Ini(ini, "BACKEDUP Databases", "NODB"));
            Assert.Equal("E00.chk", Ini(ini, "BKP INFO OF->DB01", "CHKFILEPATH"));
            Assert.True(File.Exists(Path.Combine(backup, "ib-data.cab")));
            Assert.Equal("2", File.ReadAllText(Common("VSS_status.txt")));
            Assert.Empty(Directory.GetDirectories(Path.Combine(_root, "Shadows")));

            Change(o => { o.FindDatabase("DB01").Mounted = false; o.FindDatabase("DB01").AllowFileRestore = true; });
            File.Delete(edb);
            Directory.Delete(logs, true);

            Run("3", backup, WriteList("restore.txt", "DB01"));

            Assert.Equal(original, File.ReadAllText(edb));
            Assert.Equal(logNames, Directory.GetFiles(logs).Select(Path.GetFileName).OrderBy(n => n).ToArray());
            Assert.Equal("DB01", File.ReadAllText(Common("mount.txt")).Trim());
            Assert.True(Organization.Load().FindDatabase("DB01").Mounted);
            Assert.False(File.Exists(Common("Restorefailure.txt")));
        }

        [Fact]
        public void Backup_LeavesOutADatabaseWhoseFileWasNotCopied()
        {
            string backup = Path.Combine(_temp, "backup") + "/";
            File.Delete(Volume("D:\\ExchangeDatabases\\DB02\\DB02.edb"));

            Run("1", WriteList("backup.txt", "DB02", "DB01"), backup);

            string ini = Path.Combine(backup, "ExchBackupINI.ini");
            Assert.Equal("DB01", Ini(ini, "BACKEDUP Databases", "DB1"));
            Assert.Equal("1", Ini(ini, "BACKEDUP Databases", "NODB"));
            Assert.True(File.Exists(Path.Combine(backup, "DB01", "DB01.edb")));
        }

        [Fact]
        public void Restore_RefusesADatabaseThatIsStillMounted()
        {
            Run("3", Path.Combine(_temp, "backup") + "/", WriteList("restore.txt", "DB02"));

            Assert.Equal("2", File.ReadAllText(Common("Restorefailure.txt")));
            Assert.False(File.Exists(Common("VSS_restore.dsh")));
        }

        [Fact]
        public void GrantsTheRole_BacksUpMailboxesToPst_AndRestoresOneWithProgress()
        {
            string pstFolder = Path.Combine(_temp, "pst") + "/";
            string settings = Path.Combine(_temp, "settings.txt");
            string[] fields = { "", Host, "corp.local", "", "", "", "", "", "", "", "", "US_corp.local\\Alice;MB_DB02", pstFolder };
            File.WriteAllText(settings, string.Join("\b\b", fields));

            Run("InitiateBkRs");
            Run("ClusterBackup", settings);

            string[] stats = File.ReadAllLines(Common("brickstats.txt"));
            Assert.Equal(new[] { "success\bAlice\b\\Alice.pst", "success\bcorp.local/Users/Bob\b\\corp.local\\Users\\Bob.pst" }, stats);
            Assert.Contains("Inbox/Quarterly report", File.ReadAllLines(Path.Combine(pstFolder, "Alice.pst")));
            Assert.Contains("Sent Items/Re: Budget Bob", File.ReadAllLines(Path.Combine(pstFolder, "corp.local", "Users", "Bob.pst")));
            Assert.StartsWith("DB02|100|", File.ReadAllText(Common("ExchBrickBackupProgress.txt")));
            Assert.Empty(Organization.Load().Requests.Where(r => !r.Import));

            Change(o => o.FindMailbox("Alice").Items.Clear());
            Run("ClusterRestore", "Alice", Path.Combine(pstFolder, "Alice.pst"));

            Assert.Contains("Inbox/Quarterly report", Organization.Load().FindMailbox("Alice").Items);
            Assert.Matches(@"^DB01\|100\|\d+\|\d+\|0\|1$", File.ReadAllText(Common("ExchBrickRestoreProgress.txt")));
        }

        [Fact]
        public void CancelStopsARunningMailboxExport_AndTheDatabaseBackup()
        {
            string pstFolder = Path.Combine(_temp, "pst") + "/";
            string settings = Path.Combine(_temp, "settings.txt");
            File.WriteAllText(settings, string.Join("\b\b", new[] { "", Host, "corp.local", "", "", "", "", "", "", "", "", "US_corp.local\\Alice", pstFolder }));
            Run("InitiateBkRs");

            var export = System.Threading.Tasks.Task.Run(() => Run("ClusterBackup", settings));
            var watch = Stopwatch.StartNew();
            while (!File.Exists(Common("ExchBrickBackupProgress.txt")) && watch.Elapsed.TotalSeconds < 60)
                System.Threading.Thread.Sleep(20);
            File.WriteAllText(Common("ExchBackupStatus.txt"), "3");
            File.WriteAllText(Common("sch_term.txt"), "");
            export.Wait();

            Assert.False(File.Exists(Path.Combine(pstFolder, "Alice.pst")));
            Assert.False(File.Exists(Common("brickstats.txt")));
            Assert.Empty(Organization.Load().Requests);

            string backup = Path.Combine(_temp, "backup") + "/";
            File.WriteAllText(Common("ExchBackupStatus.txt"), "2");

            Run("1", WriteList("backup.txt", "DB01"), backup);

            Assert.False(Directory.Exists(Path.Combine(backup, "DB01")));
            Assert.False(File.Exists(Path.Combine(backup, "Status.txt")));
        }
    }
}
