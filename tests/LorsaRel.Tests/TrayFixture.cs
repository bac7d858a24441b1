using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Threading;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using LorsaRel.View_Models;
using LorsaRel.ViewModels.TCP;
using Xunit;

namespace LorsaRel.Tests
{
    [CollectionDefinition("Tray")]
    public class TrayCollection : ICollectionFixture<TrayFixture> { }

    /// <summary>
    /// The tray as its app starts it, in this process: signed in as User (also its profile), its helpers made on a UI
    /// thread whose dispatcher runs (the tray's), linked to the service's TCP server; the main
    /// program is a second client of that server (MainProgram). The cloud stand-in is the product's
    /// server (named by the resource override file).
    /// </summary>
    public class TrayFixture : IDisposable
    {
        public readonly CloudStandIn.Server Cloud = new CloudStandIn.Server();
        public readonly TCPServer Service;
        public readonly string User = "lorsarel" + Guid.NewGuid().ToString("N").Substring(0, 8);
        public readonly Util Settings;
        public readonly ServiceClient MainProgram;
        private readonly string overrideFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ResourceDictionary.Resources.OVERRIDE_FILE);
        private const string DataFolder = "ElmeRaLorsaRelTests";

        public TrayFixture()
        {
            // The tray runs for its Windows profile (TrayViewModel sets it); one of its own keeps the
            // service's clients of this test apart from other programs' on this machine.
            Util.SetCurrentProfileUser(User);
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Cloud.Start(port);
            // A data folder of the tests' own (the other suites on this machine sign their own
            // accounts in and out of theirs, and their services leave their ports there).
            File.WriteAllText(overrideFile, "ServerName=http://127.0.0.1:" + port + "\n"
                + "ELMERAIDRIVE=" + DataFolder + "\nStrPortable=" + DataFolder + "\n");
            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), DataFolder);
            if (Directory.Exists(data))
                Directory.Delete(data, true);

            Settings = new Util(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory);
            SetCommon("UserName", User);
            Service = new TCPServer(0);
            Service.Start();

            using (ManualResetEventSlim made = new ManualResetEventSlim())
            {
                new Thread(() =>
                {
                    TrayViewModelService.Instance.ToString();
                    made.Set();
                    Dispatcher.Run();
                }) { IsBackground = true }.Start();
                made.Wait();
            }
            MainProgram = new ServiceClient(int.Parse(Settings.ReadPortFromIni()), User);
            TCPTrayClientOperations.Instance.GetUserName += () => User;
            TCPTrayClientOperations.Instance.CreateClient();
            Assert.NotNull(MainProgram.WaitFor<TCPCommand>(c => c.Command == Commands.UPDATEUSERNAME && c.Contents == User));
        }

        public static string R(string key)
        {
            return ResourceDictionary.Resources.GetResource(key);
        }

        public string CommonFolder
        {
            get { return Util.GetLocalPath() + R("IBCOMMON") + "\\"; }
        }

        public string Common(string key, string section = null)
        {
            string value = string.Empty;
            Settings.ReadUserProfile(CommonFolder, R("IBWINIDRIVEINI"), section ?? R("ELMERAIDRIVE"), key, ref value);
            return value;
        }

        public void SetCommon(string key, string value)
        {
            Settings.WriteUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), key, value);
        }

        public static bool Eventually(Func<bool> condition, int seconds = 30)
        {
            for (DateTime deadline = DateTime.Now.AddSeconds(seconds); DateTime.Now < deadline; Thread.Sleep(100))
            {
                if (condition())
                    return true;
            }
            return condition();
        }

        public void Dispose()
        {
            MainProgram.Dispose();
            Service.Stop();
            Cloud.Dispose();
            File.Delete(overrideFile);
            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
        }
    }

    /// <summary>
    /// A client of the service as the main program is (MAINUI, signed in as the user): it sends and
    /// receives BinaryFormatter messages.
    /// </summary>
    public sealed class ServiceClient : IDisposable
    {
        private readonly TcpClient tcp = new TcpClient();
        private readonly BinaryFormatter formatter = new BinaryFormatter();
        private readonly BlockingCollection<TCPMessage> received = new BlockingCollection<TCPMessage>();

        public ServiceClient(int port, string user)
        {
            tcp.Connect(IPAddress.Loopback, port);
            Send(new TCPCommand(Commands.REGISTERCLIENT, "MAINUI"));
            Send(new TCPCommand(Commands.WM_LOGIN_CHANGE, user));
            new Thread(() =>
            {
                try
                {
                    while (true)
                        received.Add((TCPMessage)formatter.Deserialize(tcp.GetStream()));
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Send(TCPMessage message)
        {
            lock (formatter)
                formatter.Serialize(tcp.GetStream(), message);
        }

        /// <summary>The next message of type T that matches (earlier ones are passed over), or null.</summary>
        public T WaitFor<T>(Func<T, bool> match, int seconds = 30) where T : TCPMessage
        {
            for (DateTime deadline = DateTime.Now.AddSeconds(seconds); DateTime.Now < deadline;)
            {
                TCPMessage message;
                if (received.TryTake(out message, 200) && message is T && match((T)message))
                    return (T)message;
            }
            return null;
        }

        public void Dispose()
        {
            tcp.Close();
        }
    }
}
