using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CloudStandIn;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using Xunit;

namespace RemoteManagement.Tests
{
    [CollectionDefinition("Remote")]
    public class RemoteCollection : ICollectionFixture<RemoteFixture> { }

    /// <summary>
    /// The service (its program, /console) with an account signed in on this profile, and the
    /// cloud stand-in as the remote-management server (the resource override file points the
    /// programs at it: websocket and relay over TLS on a free port; the tables, the group names and
    /// sign-in over plain HTTP). The stand-in's certificate is trusted for this HOME.
    /// </summary>
    public class RemoteFixture : IDisposable
    {
        public const string Password = "secret";
        public readonly Server Cloud = new Server();
        public readonly RemoteManageServer Remote;
        public string AppPath { get { return Util.GetLocalPath(); } }
        public readonly string ExePath = Application.StartupPath;
        public readonly string User = "rm" + Guid.NewGuid().ToString("N").Substring(0, 8);
        public readonly string Profile = Environment.UserName;
        public readonly Util Settings;
        private readonly string overrideFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ResourceDictionary.Resources.OVERRIDE_FILE);

        public RemoteFixture()
        {
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
            Process.Start(new ProcessStartInfo("cert-sync", "--quiet --user \"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RemoteManageServer.pem") + "\"") { UseShellExecute = false }).WaitForExit();
            int port = FreePort(), tlsPort = FreePort();
            Cloud.Start(port);
            Remote = Cloud.Get<RemoteManageServer>("remotemanage");
            Remote.LongPollSeconds = 2;
            Remote.TimeoutSeconds = 4;
            RemoteManageServer.ProductFolder = DataFolder;
            Remote.StartFront(tlsPort);
            Cloud.Get<Dictionary<string, string>>("accounts")[User] = Password;
            File.WriteAllText(overrideFile, "ServerName=http://127.0.0.1:" + port + "\nTomcatServerName=http://127.0.0.1:" + port +
                "\nRemoteManageServer=localhost\nRemoteManagePort=" + tlsPort + "\nRemoteManageDBServer=http://127.0.0.1:" + port + "/tables\n"
                + "ELMERAIDRIVE=" + DataFolder + "\nStrPortable=" + DataFolder + "\n");
            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
            // A data folder of the tests' own (the other suites on this machine sign their own
            // accounts in and out of theirs), cleared before the service starts.
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), DataFolder);
            if (Directory.Exists(data))
                Directory.Delete(data, true);

            Settings = new Util(AppPath, ExePath);
            // The account's backups go to the engine stand-in beside the service.
            Environment.SetEnvironmentVariable("ENGINE_STANDIN_ROOT", Storage);
            Settings.WriteUserProfile(UserFolder, R("IBWINSERVERINI"), R("ELMERAIDRIVE"), "ACCTYPE", "ibwin");
            Settings.WriteUserProfile(UserFolder, R("IBWINSERVERINI"), R("ELMERAIDRIVE"), "KEYTYPE", "DEFAULT");
            Settings.WriteUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), "UserName", User);
            Settings.WriteUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), "Loggedin", "1");
            Settings.WriteFile(UserFolder, User + ".txt", Util.EncryptPwd(Password), Encoding.Unicode);
            Settings.WriteProfileNames();
            service = Process.Start(new ProcessStartInfo("mono", "BriveDorService.exe /console") { UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory });
        }

        private readonly Process service;
        private const string DataFolder = "ElmeRaRemoteManagementTests";

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public static string R(string key)
        {
            return ResourceDictionary.Resources.GetResource(key);
        }

        public string CommonFolder
        {
            get { return AppPath + R("IBCOMMON") + "\\"; }
        }

        public string UserFolder
        {
            get { return CommonFolder + User + "\\"; }
        }

        /// <summary>The engine stand-in's storage of the accounts, and a folder of the tests' files.</summary>
        public readonly string Storage = Path.Combine(Path.GetTempPath(), "rmstorage"), Files = Path.Combine(Path.GetTempPath(), "rmfiles");

        /// <summary>The account's stored copy of a local file.</summary>
        public string Stored(string localPath)
        {
            return Path.Combine(Storage, User, "home") + localPath;
        }

        /// <summary>A backup set of the account: count files in a folder of its own.</summary>
        public string DefineSet(string set, int count)
        {
            string folder = Path.Combine(Files, Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(folder);
            for (int i = 0; i < count; i++)
                File.WriteAllText(Path.Combine(folder, "file" + i + ".txt"), "content " + i);
            Settings.WriteBackupSetXML(set, User, Profile, BackupSetType.Default);
            Settings.WriteBackupSetContent(set, User, new List<string> { folder });
            return folder;
        }

        /// <summary>A backup of the set as the client's window starts it (its command XML).</summary>
        public void ClientBackup(string set)
        {
            GlobalType.StructParams job = new GlobalType.StructParams();
            job.sUsername = User;
            job.sPassword = Password;
            job.sPvtKey = "DEFAULTACCOUNT";
            job.sDestination = "/";
            job.nRetryCnt = 3;
            job.sCLUTempPath = Profile + "\\IDTEMP";
            job.sOpType = job.OpName = "Backup";
            job.sCLUCloseFile = Profile + "_term.txt";
            job.sAppDataPath = AppPath;
            job.sExePath = AppDomain.CurrentDomain.BaseDirectory;
            job.sBWFile = Profile + "_bw.txt";
            job.nAppID = 1;
            job.sSessionFile = "LOGFILE_" + Guid.NewGuid().ToString("N") + ".txt";
            job.sBksetFile = UserFolder + Settings.GetBackupsetFilename(set, User, false) + ".txt";
            job.sProfileUser = Profile;
            job.sBksetName = set;
            Tcp.SendMessage(new ApplicationCommand("MAINUI", ApplicationCommands.Backup, new CommandBuilder(job).ToString(), Process.GetCurrentProcess().Id, set));
        }

        public string Read(string folder, string file, string section, string key)
        {
            string value = string.Empty;
            Settings.ReadUserProfile(folder, file, section, key, ref value);
            return value;
        }

        /// <summary>The computer's websocket, once it is open.</summary>
        public RemoteManageServer.Session Session(string user = null)
        {
            RemoteManageServer.Session session = Remote.WaitForSession(user ?? User, 60);
            Assert.NotNull(session);
            return session;
        }

        /// <summary>
        /// This process as a program of the computer on the service's TCP link (the background
        /// program, the tray), once the service answers it.
        /// </summary>
        public TCPClient Tcp
        {
            get
            {
                lock (tcpLock)
                {
                    if (!tcpReady)
                    {
                        TCPClient client = TCPClientWrapper.Instance;
                        bool answered = false;
                        client.MessageReceived += (sender, message) => answered |= message is TCPCommand && ((TCPCommand)message).Command == Commands.SERVERTEST;
                        for (DateTime deadline = DateTime.Now.AddSeconds(60); !answered && DateTime.Now < deadline;)
                        {
                            client.SendMessage(new TCPCommand(Commands.PROCESSNAME, "MAINUI"));
                            client.SendMessage(new LoginCommand(false, User, User));
                            client.SendMessage(new TCPCommand(Commands.SERVERTEST, "remote tests"));
                            Eventually(() => answered, 1);
                        }
                        Assert.True(answered);
                        tcpReady = true;
                    }
                    return TCPClientWrapper.Instance;
                }
            }
        }

        private readonly object tcpLock = new object();
        private bool tcpReady;

        /// <summary>What the computer reported to the admin console so far.</summary>
        public List<Dictionary<string, string>> StatusPushes()
        {
            lock (Remote.StatusPushes)
                return new List<Dictionary<string, string>>(Remote.StatusPushes);
        }

        /// <summary>Waits until a condition holds.</summary>
        public static bool Eventually(Func<bool> condition, int seconds)
        {
            for (DateTime deadline = DateTime.Now.AddSeconds(seconds); DateTime.Now < deadline; Thread.Sleep(200))
            {
                if (condition())
                    return true;
            }
            return condition();
        }

        public void Dispose()
        {
            service.Kill();
            service.WaitForExit();
            Remote.StopFronts();
            Cloud.Dispose();
            File.Delete(overrideFile);
            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
        }
    }
}
