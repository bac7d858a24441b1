using System;
using System.IO;
using System.Linq;
using CloudDriveUtility;
using CloudDriveUtility.Configuration;
using CloudDriveUtility.Services;
using Microsoft.Win32;
using Xunit;

namespace CloudDriveUtility.Tests
{
    /// <summary>
    /// The SyncInstall jobs against the stand-ins: the sync root is the test's base folder (no entry assembly),
    /// the downloads go to the in-process cloud stand-in (App.config), regsvr32 is the stand-in found through PATH,
    /// VC++ runtime and COM registrations land in Mono's registry and are removed after each test.
    /// </summary>
    public class SyncInstallTests : IDisposable
    {
        private const string UninstallKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
        private static readonly string SyncRoot = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
        private static readonly string Architecture = Environment.Is64BitOperatingSystem ? "64bit" : "32bit";
        private readonly string _programData = Path.Combine(Path.GetTempPath(), "clouddrive-" + Guid.NewGuid().ToString("N"));
        private readonly AppSettings _settings = new AppSettings();
        private readonly CloudStandIn.Server _cloud = new CloudStandIn.Server();
        private readonly int _logStart = LogText().Length;

        public SyncInstallTests()
        {
            Environment.SetEnvironmentVariable("PATH", SyncRoot + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            _settings.ProgramDataPath = _programData;
            RemoveRegistrations();
            foreach (string architecture in new[] { "32bit", "64bit" })
            {
                string[] names = architecture == "32bit"
                    ? SyncDependencyFileResolver.Get32BitDependencyFileNames()
                    : SyncDependencyFileResolver.GetOs64With64BitVcDependencyFileNames();
                string source = Path.Combine(SyncRoot, "Syncexe_latest", architecture);
                Directory.CreateDirectory(source);
                foreach (string name in names)
                    File.WriteAllText(Path.Combine(source, name), architecture + " " + name);
            }
            File.WriteAllText(Path.Combine(SyncRoot, "SyncShellExtension.dll"), "com32");
            File.WriteAllText(Path.Combine(SyncRoot, "SyncShellExtension64.dll"), "com64");
        }

        public void Dispose()
        {
            _cloud.Dispose();
            RemoveRegistrations();
            Directory.Delete(Path.Combine(SyncRoot, "Syncexe_latest"), true);
            foreach (string name in SyncDependencyFileResolver.Get32BitDependencyFileNames()
                .Concat(SyncDependencyFileResolver.GetOs64With64BitVcDependencyFileNames())
                .Concat(new[] { "SyncShellExtension.dll", "SyncShellExtension64.dll" }))
                File.Delete(Path.Combine(SyncRoot, name));
            if (Directory.Exists(_programData)) Directory.Delete(_programData, true);
        }

        private static void RemoveRegistrations()
        {
            foreach (string architecture in new[] { "x64", "x86" })
                Registry.LocalMachine.DeleteSubKeyTree(UninstallKey + "\\VC_redist." + architecture, false);
            using (RegistryKey clsid = Registry.ClassesRoot.OpenSubKey("CLSID", true))
            {
                if (clsid == null) return;
                foreach (string name in clsid.GetSubKeyNames())
                {
                    string server;
                    using (RegistryKey key = clsid.OpenSubKey(name + "\\InprocServer32"))
                        server = key?.GetValue(null) as string;
                    if (server != null && server.StartsWith(SyncRoot)) clsid.DeleteSubKeyTree(name);
                }
            }
        }

        private static void RecordVcRuntime(string architecture)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UninstallKey + "\\VC_redist." + architecture))
                key.SetValue("DisplayName", "Microsoft Visual C++ 2015-2022 Redistributable (" + architecture + ") - 14.40.33810");
        }

        private static string LogText()
        {
            string path = new AppSettings().LogFilePath;
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        private string LogSinceStart()
        {
            return LogText().Substring(_logStart);
        }

        private static void AssertCopied(string architecture)
        {
            string source = Path.Combine(SyncRoot, "Syncexe_latest", architecture);
            string[] names = architecture == "32bit"
                ? SyncDependencyFileResolver.Get32BitDependencyFileNames()
                : SyncDependencyFileResolver.GetOs64With64BitVcDependencyFileNames();
            foreach (string name in names)
                Assert.Equal(architecture + " " + name, File.ReadAllText(Path.Combine(SyncRoot, name)));
        }

        [Fact]
        public void CopiesTheEngineFilesForTheMachineArchitectureNextToTheProgram()
        {
            RecordVcRuntime(Environment.Is64BitOperatingSystem ? "x64" : "x86");

            SyncInstallCompletionMode mode = Program.CreateRunner(_settings).Run();

            Assert.Equal(SyncInstallCompletionMode.ExitApplication, mode);
            AssertCopied(Architecture);
        }

        [Fact]
        public void DetectsAMissingVcRuntimeDownloadsAndInstallsIt_AndLogsAFailedDownload()
        {
            var detector = new VcRuntimeDetector();
            var service = new VcPackageInstallService(_settings, new FileDownloader(), new ArchiveExtractor(), new VcRedistributableInstaller(), detector);
            bool use64 = Environment.Is64BitOperatingSystem;

            detector.RefreshInstallState(_settings);
            Assert.False(use64 ? _settings.Vc64Installed : _settings.Vc32Installed);

            Assert.False(service.InstallBlocking(use64));
            Assert.Contains("Download failed [" + (use64 ? _settings.VcRedist64Url : _settings.VcRedist32Url) + "]", LogSinceStart());

            _cloud.Start(18316);
            Assert.True(service.InstallBlocking(use64));
            Assert.True(use64 ? _settings.Vc64Installed : _settings.Vc32Installed);
            Assert.True(use64 ? detector.IsX64Installed() : detector.IsX86Installed());
            Assert.False(Directory.Exists(Path.Combine(_programData, _settings.TempFolderName)));
        }

        [Fact]
        public void RegistersTheComDllOnceAndReportsTheStatus()
        {
            var registration = new ComRegistrationService();
            string dll = Path.Combine(SyncRoot, "SyncShellExtension64.dll");

            Assert.Equal(ComRegistrationStatus.FreshlyRegistered, registration.EnsureRegistered(dll));
            Assert.Equal(ComRegistrationStatus.AlreadyRegistered, registration.EnsureRegistered(dll));
            Assert.Equal(ComRegistrationStatus.Failed, registration.EnsureRegistered(Path.Combine(SyncRoot, "Missing.dll")));
        }

        [Fact]
        public void ExistingUserRunCopies32BitInstallsVc64InTheBackgroundThenSwitchesTo64Bit()
        {
            if (!Environment.Is64BitOperatingSystem) return;
            RecordVcRuntime("x86");
            _cloud.Start(18316);

            SyncInstallRunner runner = Program.CreateRunner(_settings);
            SyncInstallCompletionMode mode = runner.Run();
            runner.WaitForBackgroundInstall();

            Assert.Equal(SyncInstallCompletionMode.BackgroundVcInstallStarted, mode);
            Assert.True(runner.Succeeded);
            Assert.True(new VcRuntimeDetector().IsX64Installed());
            Assert.Equal("32bit libssl-3.dll", File.ReadAllText(Path.Combine(SyncRoot, "libssl-3.dll")));
            AssertCopied("64bit");
            Assert.False(Directory.Exists(Path.Combine(SyncRoot, "Syncexe_latest", "32bit")));
            Assert.Contains("COM registration summary. Already registered=[0] Freshly registered=[1] Failed=[0] Skipped=[0]", LogSinceStart());
            var registration = new ComRegistrationService();
            Assert.Equal(ComRegistrationStatus.AlreadyRegistered, registration.EnsureRegistered(Path.Combine(SyncRoot, "SyncShellExtension.dll")));
            Assert.Equal(ComRegistrationStatus.AlreadyRegistered, registration.EnsureRegistered(Path.Combine(SyncRoot, "SyncShellExtension64.dll")));
        }
    }
}
