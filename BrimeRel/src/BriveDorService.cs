// The backup service's program start (BrimeRel holds the service's pieces, GarviNix its classes): the
// local TCP server the programs talk to, the file writer pipe for their privileged writes, the
// account's sign-in with the setup after a first sign-in, the daily archive clean-up, the
// advanced-backup dispatcher and the runner of scheduled jobs.
using System;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Login;
using GarviNix.NamedPipes;
using GarviNix.Utility;
using BrimeRel.RemoteManage;

namespace BrimeRel
{
    public class BriveDorService : ServiceBase
    {
        private static FileWriterPipeServer pipeServer;

        public BriveDorService()
        {
            ServiceName = System.IO.Path.GetFileNameWithoutExtension(ResourceDictionary.Resources.GetResource("SERVICEEXE"));
        }

        /// <summary>
        /// "/console" runs the service in this console until the process ends; otherwise the
        /// service control manager runs it.
        /// </summary>
        public static void Main(string[] args)
        {
            if (args.Length > 0 && string.Equals(args[0], "/console", StringComparison.OrdinalIgnoreCase))
            {
                // Ctrl+C in the console stops the service, as the service control manager does.
                Console.CancelKeyPress += (sender, e) => Stop();
                Start();
                Console.WriteLine(ResourceDictionary.Resources.GetResource("ServiceDisplayName") + " started");
                Thread.Sleep(Timeout.Infinite);
            }
            ServiceBase.Run(new BriveDorService());
        }

        protected override void OnStart(string[] args)
        {
            new Thread(Start) { IsBackground = true }.Start();
        }

        protected override void OnStop()
        {
            Stop();
        }

        /// <summary>
        /// Starts listening on TCP (the port goes to the settings the clients read) and on the
        /// file writer pipe, signs the account in, starts the remote management of the profiles
        /// logged in with an account, then leaves the archive clean-up, the advanced-backup
        /// dispatcher and the scheduled jobs' runner running.
        /// </summary>
        public static void Start()
        {
            string appPath = Util.GetLocalPath();
            string exePath = Application.StartupPath;
            TCPIP.Instance.Start();
            pipeServer = new FileWriterPipeServer(appPath, exePath);
            pipeServer.Start();
            SignIn();
            CloudManagement.Instance.StartAll();
            AutoSync autoSync = new AutoSync(appPath, exePath);
            new Thread(() => autoSync.StartAutoCleanup(Guid.NewGuid().ToString())) { IsBackground = true, Name = "AutoCleanup" }.Start();
            AdvMonitor advMonitor = new AdvMonitor(appPath, exePath);
            advMonitor.StartMonitorAdv();
            new ScheduleRunner(appPath, exePath, advMonitor).Start();
        }

        public static void Stop()
        {
            CloudManagement.Instance.StopAll();
            if (pipeServer != null)
                pipeServer.Stop();
            TCPIP.Instance.Stop();
        }

        /// <summary>
        /// Signs in the account the programs stored, unless it was signed out (or registers the
        /// device when a token waits).
        /// When that account was not signed in here before, it gets its default backup set and
        /// schedule, and the previous account's sets go.
        /// </summary>
        public static bool SignIn()
        {
            string appPath = Util.GetLocalPath();
            string exePath = Application.StartupPath;
            Util util = new Util(appPath, exePath);
            string settings = appPath + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\";
            string iniFile = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            string section = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            string previousUser = string.Empty, loggedIn = string.Empty, user = string.Empty;
            util.ReadUserProfile(settings, iniFile, section, "UserName", ref previousUser);
            util.ReadUserProfile(settings, iniFile, section, "Loggedin", ref loggedIn);

            Login login = new Login(appPath, exePath, string.Empty) { prevuser = previousUser };
            if ((loggedIn == "0" && !login.IsFreshLogin(util)) || !login.LoginToBrivedor360(string.Empty).IsLoginSuccess)
                return false;

            util.ReadUserProfile(settings, iniFile, section, "UserName", ref user);
            bool sameUser = string.Equals(user, previousUser, StringComparison.OrdinalIgnoreCase);
            if (loggedIn != "1" || !sameUser)
            {
                PostLoginOperations postLogin = new PostLoginOperations(appPath, exePath);
                if (!sameUser && !string.IsNullOrEmpty(previousUser))
                    postLogin.DeleteOldData(previousUser);
                postLogin.CreateDefaultBackupset();
                postLogin.CreateDefaultSchedulerData();
                postLogin.CreateChecksumfiles();
            }
            return true;
        }
    }
}
