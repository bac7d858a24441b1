using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BrimeRel;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using Xunit;

namespace AdvMonitor.Tests
{
    [CollectionDefinition("Service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture> { }

    /// <summary>
    /// The service started in this process as its program starts it, for an account the programs
    /// stored; advanced backups are asked of it as a program asks them: the command in
    /// AdvanceBackupInterface.AdvanceCmdParameters and the trigger file IBCOMMON\admadv.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        /// <summary>The terminate file the requests name ("3" in it stops the backup).</summary>
        public const string TermFile = "advmonitor_term.txt";
        public string AppPath { get { return Util.GetLocalPath(); } }
        public readonly string ExePath = Application.StartupPath;
        public readonly string User = "adv" + Guid.NewGuid().ToString("N").Substring(0, 8);
        public readonly string Work = Path.Combine(Path.GetTempPath(), "AdvMonitorTests", Guid.NewGuid().ToString("N"));
        public readonly Util Settings;
        private const string DataFolder = "ElmeRaAdvMonitorTests";
        // The resource override files beside the programs: the service (this folder) and the Graph helper.
        private readonly string[] overrideFiles = { AppDomain.CurrentDomain.BaseDirectory, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Package_graph") };

        public ServiceFixture()
        {
            Directory.CreateDirectory(Work);
            // A data folder of the tests' own (the other suites on this machine sign their own
            // accounts in and out of theirs), cleared before the service starts.
            foreach (string folder in overrideFiles)
                File.WriteAllText(Path.Combine(folder, ResourceDictionary.Resources.OVERRIDE_FILE), "ELMERAIDRIVE=" + DataFolder + "\nStrPortable=" + DataFolder + "\n");
            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), DataFolder);
            if (Directory.Exists(data))
                Directory.Delete(data, true);
            Settings = new Util(AppPath, ExePath);
            Settings.WriteUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), "UserName", User);
            Directory.CreateDirectory(Native(UserFolder));
            BriveDorService.Start();
            Port = int.Parse(Settings.ReadPortFromIni());
        }

        /// <summary>Values of the common settings file (IBWinElmeRa.ini) the next requests read.</summary>
        public readonly Dictionary<string, string> Common = new Dictionary<string, string>();

        /// <summary>The port of this service's TCP server.</summary>
        public int Port { get; private set; }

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

        /// <summary>An advanced backup set's settings file (_bkpdata.txt), as its screen saves it.</summary>
        public void SaveSet(string setName, string content)
        {
            Settings.WriteFile(UserFolder, Settings.GetBackupsetFilename(setName, User, false) + "_bkpdata.txt", content, Encoding.Unicode, false);
        }

        /// <summary>
        /// Asks the service for an advanced backup (the command's lines: path, source, terminate
        /// file, kind, kind's value) and waits for the status it leaves in IBCOMMON\admstatus.
        /// </summary>
        public string Request(params string[] lines)
        {
            string trigger = Native(CommonFolder + R("admadv")), status = Native(CommonFolder + R("admstatus"));
            File.Delete(status);
            File.Delete(Native(AppPath + TermFile));
            AdvanceBackup.AdvanceBackupInterface.AdvanceCmdParameters = string.Join("\n", lines);
            File.WriteAllText(trigger, "1");
            try
            {
                for (DateTime deadline = DateTime.Now.AddSeconds(90); DateTime.Now < deadline; Thread.Sleep(50))
                {
                    // Test programs of this machine may sign other accounts in meanwhile, and rewrite
                    // the settings file.
                    Settings.WriteUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), "UserName", User);
                    foreach (KeyValuePair<string, string> setting in Common)
                        Settings.WriteUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), setting.Key, setting.Value);
                    if (File.Exists(status) && string.IsNullOrEmpty(AdvanceBackup.AdvanceBackupInterface.AdvanceCmdParameters))
                    {
                        Thread.Sleep(300);
                        return File.ReadAllText(status).Trim();
                    }
                }
                return null;
            }
            finally
            {
                File.Delete(trigger);
            }
        }

        /// <summary>
        /// The scheduler's run-now of a set (an Immediate record) as the service's runner takes it,
        /// with the given programs in the service's program folder; true once the record is done
        /// and removed and ended() holds.
        /// </summary>
        public bool RunRecord(string set, BackupSetType type, Func<bool> ended, params string[] programs)
        {
            Settings.WriteBackupSetXML(set, User, type);
            string now = DateTime.Now.ToString("MM-dd-yyyy H:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            GarviNix.Scheduler.SchBackup schedule = new GarviNix.Scheduler.SchBackup(AppPath, ExePath);
            GlobalType.Scheduledval first = new GlobalType.Scheduledval();
            int count = 1;
            foreach (string program in programs)
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, program), Path.Combine(ExePath, program), true);
            try
            {
                schedule.WriteSchData(new GlobalType.Scheduledval { recordno = "1", BackupsetName = set, Nexttransfer = now, Actualtransfer = now, Frequency = "Immediate",
                    Mirroring = "1", destination = "/", mailnoti = "0", username = User, ProfileUser = Util.StripSpecialChars(Util.GetCurrentProfilename()) }, User);
                for (DateTime deadline = DateTime.Now.AddSeconds(150); DateTime.Now < deadline && (count > 0 || !ended()); Thread.Sleep(500))
                    schedule.LoadSchData(ref first, true, false, false, ref count);
                return count == 0 && ended();
            }
            finally
            {
                foreach (string program in programs)
                    File.Delete(Path.Combine(ExePath, program));
            }
        }

        /// <summary>
        /// A client of the service on the port, once the service answers it (the client reads
        /// what comes only some seconds after it connects).
        /// </summary>
        public static TCPClient Connect(int port)
        {
            TCPClient client = new TCPClient(port);
            ManualResetEvent answered = new ManualResetEvent(false);
            MessageReceivedEventHandler echo = (sender, message) => answered.Set();
            client.MessageReceived += echo;
            for (DateTime deadline = DateTime.Now.AddSeconds(30); !answered.WaitOne(500) && DateTime.Now < deadline; )
                client.SendMessage(new TCPCommand(Commands.ServiceAlive, "ping"));
            client.MessageReceived -= echo;
            return client;
        }

        public string Trace()
        {
            string trace = Native(CommonFolder + "Trace/Trace.txt");
            return File.Exists(trace) ? File.ReadAllText(trace) : string.Empty;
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
            // The data folder stays for a look at its trace until the next run.
            try { Directory.Delete(Work, true); } catch (IOException) { }
            foreach (string folder in overrideFiles)
                File.Delete(Path.Combine(folder, ResourceDictionary.Resources.OVERRIDE_FILE));
            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
        }
    }
}
