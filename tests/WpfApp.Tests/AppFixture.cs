using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using BriveDor.ViewModels;
using BriveDor.ViewModels.Utility;
using GarviNix.AppResource;
using GarviNix.Utility;
using Xunit;
using ResourceDictionary = GarviNix.AppResource.ResourceDictionary;

namespace WpfApp.Tests
{
    [CollectionDefinition("WpfApp")]
    public class AppCollection : ICollectionFixture<AppFixture> { }

    /// <summary>
    /// The WPF program's world: the service running as its own program (BriveDorService.exe
    /// /console, as the programs look for it), the cloud stand-in named by the resource override
    /// file, the engine stand-in over a folder of its own, and the program's UI thread (an
    /// application whose dispatcher works its queue), where the view models live.
    /// </summary>
    public class AppFixture : IDisposable
    {
        public const string Password = "Secret-123";
        public readonly CloudStandIn.Server Cloud = new CloudStandIn.Server();
        public readonly string EngineRoot = Path.Combine(Path.GetTempPath(), "WpfAppTests_engine_" + Guid.NewGuid().ToString("N"));
        public readonly string AppPath;
        public readonly Util Settings;
        private readonly string overrideFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ResourceDictionary.Resources.OVERRIDE_FILE);
        private readonly Process service;
        private readonly List<string> accounts = new List<string>();

        public AppFixture()
        {
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
            Directory.CreateDirectory(EngineRoot);
            Environment.SetEnvironmentVariable("ENGINE_STANDIN_ROOT", EngineRoot);
            // The restore screen watches every drive's root with its subfolders (WatcherSystem):
            // Mono's watcher over "/" brings the process down, so file watching is off here.
            Environment.SetEnvironmentVariable("MONO_MANAGED_WATCHER", "disabled");
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Cloud.Start(port);
            // A data folder of the tests' own (the program's folder name is a resource): the
            // other suites on this machine sign their own accounts in and out of the shared one.
            File.WriteAllText(overrideFile, "ServerName=http://127.0.0.1:" + port + "\n"
                + "www.cloudbackup.example=http://127.0.0.1:" + port + "\n"
                + "www.brivedor.com=http://127.0.0.1:" + port + "\n"
                + "www.backupvendor.example=http://127.0.0.1:" + port + "\n"
                + "ELMERAIDRIVE=" + DataFolder + "\nStrPortable=" + DataFolder + "\n");
            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
            AppPath = Util.GetLocalPath();
            Settings = new Util(AppPath, AppDomain.CurrentDomain.BaseDirectory);

            service = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BriveDorService.exe") + "\" /console")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            });
            string line;
            while ((line = service.StandardOutput.ReadLine()) != null && !line.EndsWith(" started"))
            {
            }
            Assert.NotNull(line);

            using (ManualResetEventSlim started = new ManualResetEventSlim())
            {
                new Thread(() =>
                {
                    new Application();
                    started.Set();
                    System.Windows.Threading.Dispatcher.Run();
                }) { IsBackground = true, Name = "UI" }.Start();
                started.Wait();
            }
        }

        public const string DataFolder = "ElmeRaWpfAppTests";

        public static string R(string key)
        {
            return ResourceDictionary.Resources.GetResource(key);
        }

        public string CommonFolder
        {
            get { return AppPath + R("IBCOMMON") + "\\"; }
        }

        /// <summary>
        /// An account the cloud stand-in knows, configured with the default encryption key, as a
        /// sign-in on this computer left it (its key is set), with this computer's address trusted
        /// (the sign-in's trusted-computer check, which the restore button reads).
        /// </summary>
        public string NewAccount()
        {
            string user = "wpf" + Guid.NewGuid().ToString("N").Substring(0, 8);
            accounts.Add(user);
            Dictionary<string, string> known = Cloud.Get<Dictionary<string, string>>("accounts");
            lock (known)
                known[user] = Password;
            Dictionary<string, string> keyTypes = Cloud.Get<Dictionary<string, string>>("account.keytypes");
            lock (keyTypes)
                keyTypes[user] = "DEFAULT";
            Dictionary<string, string> trusted = Cloud.Get<Dictionary<string, string>>("trusted.ips");
            lock (trusted)
                trusted[user] = "127.0.0.1";
            Settings.WriteUserProfile(CommonFolder + user + "\\", R("IBWINSERVERINI"), R("ELMERAIDRIVE"), "KEYSTATUS", "SET");
            return user;
        }

        /// <summary>A value of the profile's settings (IBCOMMON\IBWinIDrive.ini).</summary>
        public string Common(string key)
        {
            string value = string.Empty;
            Settings.ReadUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), key, ref value);
            return value;
        }

        /// <summary>Runs on the program's UI thread.</summary>
        public T OnUi<T>(Func<T> work)
        {
            return Application.Current.Dispatcher.Invoke(work);
        }

        public void OnUi(Action work)
        {
            Application.Current.Dispatcher.Invoke(work);
        }

        public static void WaitUntil(Func<bool> condition, int seconds)
        {
            for (DateTime deadline = DateTime.Now.AddSeconds(seconds); !condition(); Thread.Sleep(200))
            {
                if (DateTime.Now > deadline)
                    throw new TimeoutException("Still waiting after " + seconds + " s.");
            }
        }

        private ShellViewModel shell;

        /// <summary>The account signed in (Shell).</summary>
        public string User { get; private set; }

        /// <summary>
        /// The shell, with a new account signed in through its login command as the login screen
        /// does (once for all the tests).
        /// </summary>
        public ShellViewModel Shell
        {
            get
            {
                if (shell != null)
                    return shell;
                string account = NewAccount();
                ShellViewModel signingIn = SignIn(account);
                Assert.Equal(string.Empty, signingIn.ErrorMessage ?? string.Empty);
                User = account;
                return shell = signingIn;
            }
        }

        /// <summary>The account signed in through the login command, as the login screen does.</summary>
        public ShellViewModel SignIn(string account)
        {
            ShellViewModel signingIn = OnUi(() => ShellViewModel.Instance(new string[0]));
            OnUi(() =>
            {
                signingIn.UserName = account;
                signingIn.PassWord = Password;
                signingIn.LoginCommand.Execute(null);
            });
            WaitUntil(() => signingIn.IsLoginSuccessful || !string.IsNullOrEmpty(signingIn.ErrorMessage), 60);
            return signingIn;
        }

        private BriveDor.ViewModels.Restore.RestoreViewModel restoreScreen;

        /// <summary>
        /// The program's one restore screen (RestoreMainControl makes it): every screen made
        /// answers the trash and search events, and their listings would run side by side.
        /// </summary>
        public BriveDor.ViewModels.Restore.RestoreViewModel RestoreScreen
        {
            get
            {
                OnUi(() => BriveDor.ViewModels.ViewModelServices.ViewModelService.Instance.authlistType = BriveDor.ViewModels.EVSOperations.AuthListType.OnlineTreeview);
                return restoreScreen ?? (restoreScreen = OnUi(() => new BriveDor.ViewModels.Restore.RestoreViewModel()));
            }
        }

        private string backupSet;

        /// <summary>
        /// The folder the account's backup set holds (one file, report.txt); beside the tests, as
        /// the backup leaves out the temporary folder.
        /// </summary>
        public readonly string Data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WpfAppTests_data_" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The signed-in account's default backup set of this profile, holding one folder, as the
        /// first sign-in writes it (PostLoginOperations: type Default, whose online backups fill the
        /// archive clean-up's table); the folder ends in '\', as the clean-up reads a folder.
        /// </summary>
        public string BackupSet
        {
            get
            {
                if (backupSet != null)
                    return backupSet;
                object signedIn = Shell;
                Directory.CreateDirectory(Data);
                File.WriteAllText(Path.Combine(Data, "report.txt"), "quarterly figures");
                string name = "Default BackupSet_" + Util.StripSpecialChars(Util.GetCurrentProfilename());
                Settings.WriteBackupSetXML(name, User, BackupSetType.Default);
                Settings.WriteBackupSetContent(name, User, new[] { Data + "\\" });
                return backupSet = name;
            }
        }

        /// <summary>The account was signed out: the next test signs a new one in.</summary>
        public void SignedOut()
        {
            shell = null;
            backupSet = null;
        }

        public void Dispose()
        {
            try { service.Kill(); } catch (InvalidOperationException) { }
            service.Dispose();
            Cloud.Dispose();
            File.Delete(overrideFile);
            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
            foreach (string user in accounts)
                try { Directory.Delete((CommonFolder + user).Replace('\\', '/'), true); } catch (IOException) { }
            try { Directory.Delete(EngineRoot, true); } catch (IOException) { }
            try { Directory.Delete(Data, true); } catch (IOException) { }
        }
    }
}
