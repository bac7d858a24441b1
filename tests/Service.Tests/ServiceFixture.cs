using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BrimeRel;
using GarviNix.AppResource;
using GarviNix.Utility;
using Xunit;

namespace Service.Tests
{
    [CollectionDefinition("Service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture> { }

    /// <summary>
    /// The service started in this process, as its program starts it, against the cloud stand-in
    /// (named by the resource override file), with an account that the programs stored as signed
    /// in and that has the archive clean-up on.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        public const string Password = "secret";
        public readonly CloudStandIn.Server Cloud = new CloudStandIn.Server();
        public string AppPath { get { return Util.GetLocalPath(); } }
        public readonly string ExePath = Application.StartupPath;
        public readonly string User;
        /// <summary>The profile the programs run in, as the main window records it.</summary>
        public readonly string Profile = Util.StripSpecialChars(Util.GetCurrentProfilename());
        public readonly Util Settings;
        private readonly string overrideFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ResourceDictionary.Resources.OVERRIDE_FILE);

        public ServiceFixture()
        {
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Cloud.Start(port);
            // A data folder of the tests' own (the other suites on this machine sign their own
            // accounts in and out of theirs).
            File.WriteAllText(overrideFile, "ServerName=http://127.0.0.1:" + port + "\n"
                + "ELMERAIDRIVE=" + DataFolder + "\nStrPortable=" + DataFolder + "\n");
            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), DataFolder);
            if (Directory.Exists(data))
                Directory.Delete(data, true);

            Settings = new Util(AppPath, ExePath);
            User = NewAccount(null);
            StoreAccount(User, Password, "1");
            Settings.WriteUserProfile(UserFolder(User), R("IBWINSERVERINI"), R("ELMERAIDRIVE"), "AUTOSYNC", "1");
            Settings.WriteUserProfile(CommonFolder, R("IBWINIDRIVEINI"), "ProfileUsers", "ServiceTests", User);
            Started = DateTime.Now;
            BriveDorService.Start();
        }

        public DateTime Started { get; private set; }

        private const string DataFolder = "ElmeRaServiceTests";

        public static string R(string key)
        {
            return ResourceDictionary.Resources.GetResource(key);
        }

        public string CommonFolder
        {
            get { return AppPath + R("IBCOMMON") + "\\"; }
        }

        public string UserFolder(string user)
        {
            return CommonFolder + user + "\\";
        }

        /// <summary>An account the stand-in knows, with its state (null: active).</summary>
        public string NewAccount(string state)
        {
            string user = "svc" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Cloud.Get<Dictionary<string, string>>("accounts")[user] = Password;
            if (state != null)
                Cloud.Get<Dictionary<string, string>>("account.states")[user] = state;
            return user;
        }

        /// <summary>The account as the client's sign-in leaves it for the service.</summary>
        public void StoreAccount(string user, string password, string loggedIn)
        {
            Settings.WriteUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), "UserName", user);
            Settings.WriteUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), "Loggedin", loggedIn);
            Settings.WriteUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), "AppProfileUser", Profile);
            Settings.WriteFile(UserFolder(user), user + ".txt", Util.EncryptPwd(password), Encoding.Unicode);
        }

        public string Common(string key)
        {
            string value = string.Empty;
            Settings.ReadUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), key, ref value);
            return value;
        }

        /// <summary>Waits until the stand-in's list under key holds an entry that matches.</summary>
        public Dictionary<string, string> WaitFor(string key, Func<Dictionary<string, string>, bool> match, int seconds)
        {
            List<Dictionary<string, string>> list = Cloud.Get<List<Dictionary<string, string>>>(key);
            for (DateTime deadline = DateTime.Now.AddSeconds(seconds); DateTime.Now < deadline; Thread.Sleep(200))
            {
                lock (list)
                {
                    foreach (Dictionary<string, string> item in list)
                        if (match(item))
                            return item;
                }
            }
            return null;
        }

        public void Dispose()
        {
            BriveDorService.Stop();
            // The file writer pipe's stop ends its accept loop at the next caller; without one the
            // loop's thread stays in its wait and holds the test domain's unload.
            using (NamedPipeClientStream caller = new NamedPipeClientStream(".", "BriveDorFileWriter_", PipeDirection.InOut))
            {
                try { caller.Connect(2000); } catch (Exception) { }
            }
            Cloud.Dispose();
            // The data folder stays for a look at its trace until the next run.
            File.Delete(overrideFile);
            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
        }
    }
}
