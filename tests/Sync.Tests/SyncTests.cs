using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using CloudStandIn;
using Sync;
using Xunit;

namespace Sync.Tests
{
    /// <summary>
    /// The account service on the cloud stand-in (plain HTTP on this machine, through the
    /// SYNC_ACCOUNT_ADDRESS setting), the engine stand-in as cmd_sutil\idevsutil.exe beside the
    /// tests, and the sync files under a temporary data folder.
    /// </summary>
    public class SyncFixture : IDisposable
    {
        public const string SyncUser = "sync.user@example.com";
        public const string SyncPassword = "Secret 1";
        public readonly string Root = Path.Combine(Path.GetTempPath(), "SyncTests-" + Guid.NewGuid().ToString("N"));
        public readonly Server Cloud = new Server();

        public SyncFixture()
        {
            PathEngine.PathEngineValues.AppDataPath = Path.Combine(Root, "data");
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Cloud.Start(port);
            Cloud.Get<SyncAccounts>("sync.accounts")[SyncUser] = new SyncAccount { Password = SyncPassword };
            Environment.SetEnvironmentVariable("SYNC_ACCOUNT_ADDRESS", "http://127.0.0.1:" + port);
            Environment.SetEnvironmentVariable("ENGINE_STANDIN_ROOT", Path.Combine(Root, "storage"));
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
        }

        public void Dispose()
        {
            Cloud.Dispose();
            try { Directory.Delete(Root, true); } catch (Exception) { }
        }
    }

    public class SyncTests : IClassFixture<SyncFixture>
    {
        private readonly SyncFixture fixture;

        public SyncTests(SyncFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>The sync account as the client's log-in stores it for a BriveDor user.</summary>
        private static void StoreSyncAccount(string briveDorUser, string syncUser, string password)
        {
            string config = PathEngine.GetSyncConfigFullFilePath(briveDorUser);
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.Syncusername, syncUser);
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.SyncPassword, password);
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.EncryptionKey, ConfigurationValue.Default.ToString());
        }

        [Fact]
        public void AccountCheckAcceptsTheStoredPasswordAndRefusesAWrongOne()
        {
            string user = SyncFixture.SyncUser;
            Assert.Equal("Error : password is missing.", BriveDorAccountInfo.GetBriveDorAccountInfo(user));

            StoreSyncAccount(user, user, SyncFixture.SyncPassword);
            string reply = BriveDorAccountInfo.GetBriveDorAccountInfo(user);
            Assert.Contains("\"message\":\"SUCCESS\"", reply);

            UserSettingsReaderWriter.SetConfigurationValue(PathEngine.GetSyncConfigFullFilePath(user), ConfigurationKey.SPassword, "wrong");
            reply = BriveDorAccountInfo.GetBriveDorAccountInfo(user);
            Assert.Contains("\"message\":\"ERROR\"", reply);
        }

        [Fact]
        public void RemoteFoldersAreListedWithAndWithoutSizes()
        {
            string account = Path.Combine(fixture.Root, "storage", SyncFixture.SyncUser, "elmera");
            Directory.CreateDirectory(Path.Combine(account, "Documents"));
            File.WriteAllText(Path.Combine(account, "Documents", "report.txt"), "12345");
            Directory.CreateDirectory(Path.Combine(account, "Photos", "2024"));
            File.WriteAllText(Path.Combine(account, "Photos", "2024", "a.jpg"), "abc");
            File.WriteAllText(Path.Combine(account, "notes.txt"), "n");
            StoreSyncAccount("bd.list@example.com", SyncFixture.SyncUser, SyncFixture.SyncPassword);

            string root = FolderListExplorer.GetFolderList("bd.list@example.com", "/");
            Assert.Contains("\"Documents\"", root);
            Assert.Contains("\"Photos\"", root);
            Assert.DoesNotContain("notes.txt", root);
            Assert.DoesNotContain("connection established", root);
            Assert.Contains("\"2024\"", FolderListExplorer.GetFolderList("bd.list@example.com", "Photos"));

            string list = Path.Combine(fixture.Root, "folders.txt");
            File.WriteAllLines(list, new[] { "Documents", "Photos" });
            string sizes = FolderListExplorer.GetFolderListWithSize("bd.list@example.com", list);
            Assert.Contains("fname=\"Documents\" folder_size=\"5\" files_count=\"1\"", sizes);
            Assert.Contains("fname=\"Photos\" folder_size=\"3\" files_count=\"1\"", sizes);
            // The argument files and their credential files are gone once the engine has run.
            Assert.Equal(new[] { "SyncConfig.ini" }, Directory.GetFiles(PathEngine.GetUserIDFolderPath("bd.list@example.com")).Select(Path.GetFileName));
        }

        [Fact]
        public void ListingIsRefusedForAWrongSyncPassword()
        {
            StoreSyncAccount("bd.wrong@example.com", SyncFixture.SyncUser, "not the password");
            Assert.Equal("Error : Invalid login Details", FolderListExplorer.GetFolderList("bd.wrong@example.com", "/"));
        }

        [Fact]
        public void ProxySetByTheTrayOrTheClientIsTheOneTheEngineCommandTakes()
        {
            string user = "bd.proxy@example.com";
            string config = PathEngine.GetSyncConfigFullFilePath(user);
            Assert.Equal(Path.Combine(PathEngine.PathEngineValues.AppDataPath, "IBCOMMON", user, "SyncConfig.ini"), config);
            Assert.Equal(Path.GetDirectoryName(config), Path.GetDirectoryName(PathEngine.GetSyncAppDataFullFilePath(user)));
            Assert.NotEqual(config, PathEngine.GetSyncAppDataFullFilePath(user));
            Assert.Equal(string.Empty, PathEngine.GetSyncConfigFullFilePath(""));
            Assert.Equal("NoFileorKey", UserSettingsReaderWriter.GetConfigurationValue(config, ConfigurationKey.ProxySettings));
            MethodInfo makeProxyString = typeof(FolderListExplorer).GetMethod("MakeProxyString", BindingFlags.NonPublic | BindingFlags.Static);
            Func<string> proxy = () => (string)makeProxyString.Invoke(null, new object[] { config });

            // The tray's preferences (LorsaRel PreferencesViewModel.SaveProxyDetails).
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.ProxyName, "proxy.local");
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.ProxyUser, "pu");
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.ProxyPort, "3128");
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.ProxyType, ConfigurationValue.proxymanual.ToString());
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.IBDecPwd, "pp");
            Assert.Equal("pu:pp@proxy.local:3128", proxy());

            // The WinForms client's log-in (LoginThinClient.SetUserDetails), an automatic proxy.
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.SMTP_SERVER_NAME, "auto.local");
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.PROXY_TYPE, ConfigurationValue.PROXY_TYPE_AUTO.ToString());
            Assert.Equal("pu:pp@auto.local:3128", proxy());

            // The WPF client's log-in (LoginBase), no proxy.
            UserSettingsReaderWriter.SetConfigurationValue(config, ConfigurationKey.ProxyType, ConfigurationValue.NoProxy.ToString());
            Assert.Equal(string.Empty, proxy());
        }
    }
}
