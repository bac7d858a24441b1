using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using Xunit;

namespace GarviNix.Tests
{
    /// <summary>
    /// The service program (BriveDorService.exe /console, beside the tests with the engine
    /// stand-in id_evs.exe) running as its own process, signed in to the cloud stand-in run
    /// here, and a client registered as the main window ("MAINUI") that sends the jobs and gets
    /// their progress and results. The engine keeps the accounts' storage under Storage.
    /// </summary>
    public sealed class ServiceHarness : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "sj" + Guid.NewGuid().ToString("N").Substring(0, 8));
        /// <summary>The profile the jobs run for (this process's messages carry it).</summary>
        public readonly string Profile = "sjobs";
        public readonly Util Util;
        public string Storage { get { return Path.Combine(Root, "storage"); } }
        /// <summary>The Wi-Fi storage device's volume (its web storage on the cloud stand-in).</summary>
        public string WifiDevice { get { return Path.Combine(Root, "wifidevice"); } }
        /// <summary>The home folder of the service's user (its profile).</summary>
        public string ServiceHome { get { return Path.Combine(Root, "home", Profile); } }
        public readonly CloudStandIn.Server Cloud = new CloudStandIn.Server();
        private readonly string overrideFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ResourceDictionary.Resources.OVERRIDE_FILE);
        private const string DataFolder = "ElmeRaGarviNixTests";
        private readonly Process serviceProcess;
        private readonly string serviceUser;

        private readonly BlockingCollection<TCPMessage> received = new BlockingCollection<TCPMessage>();
        private readonly TCPClient client;

        public ServiceHarness()
        {
            Directory.CreateDirectory(Root);
            Util.SetCurrentProfileUser(Profile);
            // The engine runs from the service and, for the clients' calls, from here; both keep
            // the accounts in one place.
            Environment.SetEnvironmentVariable("ENGINE_STANDIN_ROOT", Storage);

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int cloudPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Cloud.Start(cloudPort);
            // The cloud servers and the Wi-Fi storage device's fixed address, pointed at the stand-in,
            // and a data folder of the tests' own (the other suites on this machine sign their own
            // accounts in and out of theirs), cleared before the service starts.
            File.WriteAllText(overrideFile, "ServerName=http://127.0.0.1:" + cloudPort + "\nWifiDriveUri=http://127.0.0.1:" + cloudPort + "/data/UsbDisk1/Volume1/\n"
                + "ELMERAIDRIVE=" + DataFolder + "\nStrPortable=" + DataFolder + "\n");
            Environment.SetEnvironmentVariable("WIFIDRIVE_STANDIN_ROOT", WifiDevice);
            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), DataFolder);
            if (Directory.Exists(data))
                Directory.Delete(data, true);
            Util = new Util(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory, Profile);

            // The account signed in here, for the service's own sign-in.
            string common = Util.GetLocalPath() + "IBCOMMON\\";
            serviceUser = "sj" + Guid.NewGuid().ToString("N").Substring(0, 10);
            SignInHere(null);
            RemoteManageOff(serviceUser);
            Util.WriteUserProfile(common, "IBWinElmeRa.ini", Section, "Loggedin", "1");

            // No saved port: the service takes a free one and saves it.
            Util.WritePortToIni("0");
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BriveDorService.exe");
            bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            ProcessStartInfo start = new ProcessStartInfo(windows ? exe : "mono", (windows ? string.Empty : "\"" + exe + "\" ") + "/console")
            {
                UseShellExecute = false,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            start.EnvironmentVariables["HOME"] = ServiceHome;
            Directory.CreateDirectory(ServiceHome);
            serviceProcess = Process.Start(start);
            serviceProcess.OutputDataReceived += (sender, e) => { };
            serviceProcess.ErrorDataReceived += (sender, e) => { };
            serviceProcess.BeginOutputReadLine();
            serviceProcess.BeginErrorReadLine();

            try
            {
                // The service writes the port it listens on where the programs read it.
                DateTime deadline = DateTime.Now.AddSeconds(60);
                while (Util.ReadPortFromIni() == "0" && DateTime.Now < deadline)
                    Thread.Sleep(200);
                client = new TCPClient(int.Parse(Util.ReadPortFromIni()));
                client.MessageReceived += (sender, message) => received.Add(message);
                TCPMessage echo = null;
                while (echo == null && DateTime.Now < deadline)
                {
                    client.SendMessage(new TCPCommand(Commands.ServiceAlive, "ping"));
                    received.TryTake(out echo, 500);
                }
                Assert.NotNull(echo);
                client.SendMessage(new TCPCommand(Commands.REGISTERCLIENT, "MAINUI"));
            }
            catch
            {
                serviceProcess.Kill();
                throw;
            }
        }

        public void Dispose()
        {
            client.StopListening();
            serviceProcess.Kill();
            serviceProcess.WaitForExit(10000);
            // Engines the service left (a held job) end with it.
            foreach (int pid in EngineProcesses())
            {
                try { Process.GetProcessById(pid).Kill(); } catch (Exception) { }
            }
            // The data folder stays for a look at its trace until the next run.
            Cloud.Dispose();
            File.Delete(overrideFile);
            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
            Util.SetCurrentProfileUser(string.Empty);
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }

        /// <summary>The settings files' section (the data folder's name).</summary>
        public static string Section { get { return ResourceDictionary.Resources.GetResource("ELMERAIDRIVE"); } }

        /// <summary>The engine stand-ins started from this folder (Mono runs them as "mono ... id_evs.exe").</summary>
        public static List<int> EngineProcesses()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ResourceDictionary.Resources.GetResource("CmdLineEXEName"));
            List<int> pids = new List<int>();
            if (!Directory.Exists("/proc"))
                return pids;
            foreach (string folder in Directory.GetDirectories("/proc"))
            {
                int pid;
                try
                {
                    if (int.TryParse(Path.GetFileName(folder), out pid) && File.ReadAllText(Path.Combine(folder, "cmdline")).Replace('\\', '/').Contains(exe.Replace('\\', '/')))
                        pids.Add(pid);
                }
                catch (IOException)
                {
                }
            }
            return pids;
        }

        /// <summary>
        /// A new account signed in on this profile, with a folder of files to back up.
        /// </summary>
        public Account SignIn()
        {
            Account account = new Account(this, "sj" + Guid.NewGuid().ToString("N").Substring(0, 10));
            Util.WriteUserProfile(Util.GetLocalPath() + "IBCOMMON\\" + account.User + "\\", "IBWinServer.ini", Section, "ACCTYPE", "ibwin");
            Util.WriteUserProfile(Util.GetLocalPath() + "IBCOMMON\\" + account.User + "\\", "IBWinServer.ini", Section, "RSYNCSERVER", "127.0.0.1");
            Util.WriteUserProfile(Util.GetLocalPath() + "IBCOMMON\\" + account.User + "\\", "IBWinServer.ini", Section, "KEYTYPE", "DEFAULT");
            RemoteManageOff(account.User);
            Send(new LoginCommand(false, account.User, account.User));
            Thread.Sleep(300);
            return account;
        }

        /// <summary>
        /// Remote management off for the account (its setting): its server is not here, and each
        /// message the service relays to it would hold the service's messages to the client for
        /// the table server's retries.
        /// </summary>
        private void RemoteManageOff(string user)
        {
            Util.WriteUserProfile(Util.GetLocalPath() + "IBCOMMON\\" + user + "\\", "IBWinServer.ini", Section, "RemoteManage", "0");
        }

        /// <summary>
        /// Leaves the account signed in on this machine as the client's sign-in does (its stored
        /// password, the current account and profile); null puts the service's own account back.
        /// </summary>
        public void SignInHere(Account account)
        {
            string common = Util.GetLocalPath() + "IBCOMMON\\";
            string user = account == null ? serviceUser : account.User;
            Cloud.Get<Dictionary<string, string>>("accounts")[user] = "password";
            Util.WriteFile(common + user + "\\", user + ".txt", Util.EncryptPwd("password"), Encoding.Unicode);
            Util.WriteUserProfile(common, "IBWinElmeRa.ini", Section, "UserName", user);
            Util.WriteUserProfile(common, "IBWinElmeRa.ini", Section, "AppProfileUser", Profile);
        }

        public void Send(TCPMessage message)
        {
            client.SendMessage(message);
        }

        /// <summary>
        /// Sends the job and collects what the service sends back until its result.
        /// </summary>
        public List<TCPMessage> Run(ApplicationCommands command, GlobalType.StructParams job)
        {
            Drain();
            Send(new ApplicationCommand("MAINUI", command, new CommandBuilder(job).ToString(), Process.GetCurrentProcess().Id, job.sBksetName));
            return Collect(TimeSpan.FromSeconds(120));
        }

        public List<TCPMessage> Collect(TimeSpan timeout)
        {
            List<TCPMessage> messages = new List<TCPMessage>();
            DateTime deadline = DateTime.Now + timeout;
            TCPMessage message;
            while (DateTime.Now < deadline)
            {
                if (!received.TryTake(out message, 200))
                    continue;
                messages.Add(message);
                if (message is BackupRestoreResult)
                    return messages;
            }
            throw new TimeoutException("no result; got " + string.Join(", ", messages.Select(m => m.GetType().Name)));
        }

        /// <summary>What has come in so far.</summary>
        public List<TCPMessage> Take()
        {
            List<TCPMessage> messages = new List<TCPMessage>();
            TCPMessage message;
            while (received.TryTake(out message))
                messages.Add(message);
            return messages;
        }

        public void Drain()
        {
            TCPMessage message;
            while (received.TryTake(out message)) { }
        }
    }

    public sealed class Account
    {
        private readonly ServiceHarness service;
        public readonly string User;
        public readonly string Folder;
        public string Source { get { return Path.Combine(Folder, "src"); } }
        public string DefaultSet { get { return "Default BackupSet_" + service.Profile; } }

        public Account(ServiceHarness service, string user)
        {
            this.service = service;
            User = user;
            Folder = Path.Combine(service.Root, user);
            Directory.CreateDirectory(Source);
        }

        public string Write(string relative, string content)
        {
            string path = Path.Combine(Source, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        /// <summary>
        /// The account's stored copy of a local file.
        /// </summary>
        public string Stored(string localPath)
        {
            return Path.Combine(service.Storage, User, "home") + localPath;
        }

        public string SetFile(string set)
        {
            return Util.GetLocalPath() + "IBCOMMON\\" + User + "\\" + service.Util.GetBackupsetFilename(set, User, false) + ".txt";
        }

        public void DefineSet(string set, BackupSetType type, params string[] items)
        {
            service.Util.WriteBackupSetXML(set, User, service.Profile, type);
            service.Util.WriteBackupSetContent(set, User, items);
        }

        /// <summary>
        /// The job as the client's command XML carries it (CommandBuilder).
        /// </summary>
        public GlobalType.StructParams Job(string opType, string set, string itemFile, string destination)
        {
            GlobalType.StructParams job = new GlobalType.StructParams();
            job.sUsername = User;
            job.sPassword = "password";
            job.sPvtKey = "DEFAULTACCOUNT";
            job.sSourcePath = string.Empty;
            job.sDestination = destination;
            job.nRetryCnt = 3;
            job.sCLUTempPath = service.Profile + "\\IDTEMP";
            job.sOpType = opType;
            job.OpName = opType;
            job.sCLUCloseFile = service.Profile + "_term.txt";
            job.sAppDataPath = Util.GetLocalPath();
            job.sExePath = AppDomain.CurrentDomain.BaseDirectory;
            job.sBWFile = service.Profile + "_bw.txt";
            job.nAppID = 1;
            job.sPortablePath = string.Empty;
            job.sSessionFile = "LOGFILE_" + Guid.NewGuid().ToString("N") + ".txt";
            job.sPortNum = "443";
            job.sBksetFile = itemFile;
            job.sProfileUser = service.Profile;
            job.sBksetName = set;
            job.deviceId = string.Empty;
            job.DeviceName = string.Empty;
            return job;
        }

        /// <summary>
        /// A restore list: the account paths to fetch, one a line, as the restore screen writes it.
        /// </summary>
        public string RestoreList(params string[] accountPaths)
        {
            string file = Path.Combine(Folder, "restore" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".txt");
            File.WriteAllText(file, string.Join("\r\n", accountPaths), Encoding.Unicode);
            return file;
        }

        public string SessionLog(GlobalType.StructParams job)
        {
            return File.ReadAllText((Util.GetLocalPath() + "IBCOMMON\\" + service.Profile + "\\Session\\" + job.sOpType + "\\" + job.sSessionFile).Replace('\\', Path.DirectorySeparatorChar));
        }
    }

    [CollectionDefinition("Service")]
    public class ServiceCollection : ICollectionFixture<ServiceHarness>
    {
    }
}
