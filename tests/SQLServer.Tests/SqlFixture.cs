using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using BrimeRel;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using Xunit;

namespace SQLServer.Tests
{
    [CollectionDefinition("SQL")]
    public class SqlCollection : ICollectionFixture<SqlFixture> { }

    /// <summary>
    /// A SQL Server (the stand-in, on a port of this machine) with the databases crm and sales
    /// (full recovery) and hr (simple), the service started in this process as its program starts it,
    /// for a signed-in account, and the client's link to the service as the main window makes it.
    /// </summary>
    public class SqlFixture : IDisposable
    {
        public const string Login = "sa", Password = "Stand-in1";
        public string AppPath { get { return Util.GetLocalPath(); } }
        public readonly string ExePath = Application.StartupPath;
        public readonly string User = "sql" + Guid.NewGuid().ToString("N").Substring(0, 8);
        public readonly string Work = Path.Combine(Path.GetTempPath(), "SQLServerTests", Guid.NewGuid().ToString("N"));
        public readonly string Instance;
        public readonly int Port;
        public readonly Util Settings;
        private const string DataFolder = "ElmeRaSQLServerTests";
        private readonly string overrideFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ResourceDictionary.Resources.OVERRIDE_FILE);
        private readonly string localAppFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IBLocalAppPath.txt");

        public SqlFixture()
        {
            // A data folder of the tests' own (the other suites on this machine sign their own
            // accounts in and out of theirs), cleared before the service starts.
            File.WriteAllText(overrideFile, "ELMERAIDRIVE=" + DataFolder + "\nStrPortable=" + DataFolder + "\n");
            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), DataFolder);
            if (Directory.Exists(data))
                Directory.Delete(data, true);
            Instance = Path.Combine(Work, "instance");
            Directory.CreateDirectory(Instance);
            File.WriteAllText(Path.Combine(Instance, "logins.txt"), Login + "=" + Password + "\n");
            Database("crm", "FULL", 3);
            Database("hr", "SIMPLE", 2);
            Database("sales", "FULL", 5);
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            SqlServerStandIn.Program.Start(Instance, Port);

            // The program data folder, named beside the programs as the installer leaves it.
            File.WriteAllText(localAppFile, AppPath);
            Settings = new Util(AppPath, ExePath);
            Settings.WriteUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), "UserName", User);
            Directory.CreateDirectory(Native(UserFolder));
            BriveDorService.Start();

            // The main window's link: registered as MAINUI of the signed-in user.
            ManualResetEvent connected = new ManualResetEvent(false);
            TCPClient client = TCPClientWrapper.Instance;
            client.clientConnected += (s, e) =>
            {
                client.SendMessage(new TCPCommand(Commands.PROCESSNAME, "MAINUI"));
                client.SendMessage(new LoginCommand(false, User, User));
                connected.Set();
            };
            Assert.True(connected.WaitOne(TimeSpan.FromSeconds(30)), "no link to the service");
        }

        public string Server
        {
            get { return "localhost," + Port; }
        }

        public static string R(string key)
        {
            return ResourceDictionary.Resources.GetResource(key);
        }

        public static string Native(string path)
        {
            return path.Replace('\\', '/');
        }

        public string CommonFolder
        {
            get { return AppPath + R("IBCOMMON") + "\\"; }
        }

        public string UserFolder
        {
            get { return CommonFolder + User + "\\"; }
        }

        /// <summary>A database of the instance, its data file of so many 8 KB pages (and a one-page log).</summary>
        public void Database(string name, string recoveryModel, int pages)
        {
            string folder = Path.Combine(Instance, name);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "database.txt"), "recovery_model=" + recoveryModel + "\nstate=ONLINE\n");
            byte[] data = new byte[pages * 8192];
            new Random(name.GetHashCode()).NextBytes(data);
            File.WriteAllBytes(Path.Combine(folder, name + ".mdf"), data);
            File.WriteAllBytes(Path.Combine(folder, name + "_log.ldf"), new byte[8192]);
        }

        /// <summary>
        /// Asks the service for the backup of an advanced backup set, as a program asks it (the
        /// command in AdvanceBackupInterface.AdvanceCmdParameters, the trigger IBCOMMON\admadv),
        /// and returns the status file it will write.
        /// </summary>
        public string RequestBackup(string setName)
        {
            string status = Native(CommonFolder + R("admstatus"));
            File.Delete(status);
            // Other programs of this machine may have signed another account in meanwhile.
            Settings.WriteUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), "UserName", User);
            AdvanceBackup.AdvanceBackupInterface.AdvanceCmdParameters = string.Join("\n", "-", setName, R("scheduletermfile"), "SQL Server", "2019");
            File.WriteAllText(Native(CommonFolder + R("admadv")), "1");
            return status;
        }

        /// <summary>Takes back a stop ("3" in the terminate file) before the tool is run by itself.</summary>
        public void ClearStop()
        {
            File.Delete(Native(AppPath + R("scheduletermfile")));
        }

        /// <summary>The status the service left for the request, once it is done with it.</summary>
        public string BackupStatus(string status)
        {
            if (!File.Exists(status) || !string.IsNullOrEmpty(AdvanceBackup.AdvanceBackupInterface.AdvanceCmdParameters))
                return null;
            File.Delete(Native(CommonFolder + R("admadv")));
            return File.ReadAllText(status).Trim();
        }

        /// <summary>
        /// Signs this account in again when another program of this machine signed another in (the
        /// service reads the signed-in account from the shared settings).
        /// </summary>
        public void KeepSignedIn()
        {
            string signedIn = string.Empty;
            Settings.ReadUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), "UserName", ref signedIn);
            if (signedIn != User)
                Settings.WriteUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), "UserName", User);
        }

        public void Dispose()
        {
            BriveDorService.Stop();
            // The file writer pipe's stop ends its accept loop at the next caller; without one the
            // loop's thread stays in its wait and holds the test domain's unload.
            using (System.IO.Pipes.NamedPipeClientStream caller = new System.IO.Pipes.NamedPipeClientStream(".", "BriveDorFileWriter_", System.IO.Pipes.PipeDirection.InOut))
            {
                try { caller.Connect(2000); } catch (Exception) { }
            }
            SqlServerStandIn.Program.Stop();
            File.Delete(localAppFile);
            // The data folder stays for a look at its trace until the next run.
            try { Directory.Delete(Work, true); } catch (IOException) { }
            File.Delete(overrideFile);
            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
        }
    }
}
