using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BackupTray;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using UserControls;
using Xunit;

namespace BackupTray.Tests
{
    [CollectionDefinition("Tray")]
    public class TrayCollection : ICollectionFixture<TrayFixture> { }

    /// <summary>
    /// The running service (BriveDorService.exe /console, beside the tests) against the cloud
    /// stand-in, with a signed-in account; the tray started in this process on a window thread,
    /// in "min" mode as the program starts it; and a program connected to the service like the
    /// main window, which sees what the tray sends and sends what the service and the other
    /// programs send the tray.
    /// </summary>
    public class TrayFixture : IDisposable
    {
        public const string Password = "secret";
        public readonly CloudStandIn.Server Cloud = new CloudStandIn.Server();
        public readonly string AppPath;
        public readonly string BinPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        public readonly string User;
        public readonly Util Settings;
        public readonly int CloudPort;
        public Preferences Tray { get; private set; }
        public Observer Client { get; private set; }
        private Process service;
        private readonly Thread window;
        private readonly string overrideFile;
        private readonly string previousUser = string.Empty, previousLoggedIn = string.Empty;

        public TrayFixture()
        {
            if (Environment.GetEnvironmentVariable("DISPLAY") == null)
                Environment.SetEnvironmentVariable("DISPLAY", ":99");
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            CloudPort = FreePort();
            Cloud.Start(CloudPort);
            overrideFile = Path.Combine(BinPath, ResourceDictionary.Resources.OVERRIDE_FILE);
            // A data folder of the tests' own (the program's folder name is a resource): the
            // other suites on this machine sign their own accounts in and out of the shared one.
            File.WriteAllText(overrideFile, "ServerName=http://127.0.0.1:" + CloudPort + "\nTomcatServerName=http://127.0.0.1:" + CloudPort + "\n"
                + "ELMERAIDRIVE=" + DataFolder + "\nStrPortable=" + DataFolder + "\n");
            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
            AppPath = Util.GetLocalPath();

            Settings = new Util(AppPath, BinPath);
            Settings.ReadUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), "UserName", ref previousUser);
            Settings.ReadUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), "Loggedin", ref previousLoggedIn);
            User = "tray" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Cloud.Get<Dictionary<string, string>>("accounts")[User] = Password;
            // Stored by the main window's sign-in, not yet signed in here: the service's first
            // sign-in makes the default backup set and schedule.
            Common("UserName", User);
            Common("Loggedin", string.Empty);
            Settings.WriteFile(UserFolder, User + ".txt", Util.EncryptPwd(Password), Encoding.Unicode);
            Account("KEYSTATUS", "SET");
            Account("KEYTYPE", "DEFAULT");
            // Remote management off (its server is not reachable here; the service's start would
            // wait on it).
            Account("RemoteManage", "0");

            StartService();

            // The tray's program start ("min", as the system starts it) on a window thread of this
            // process; it becomes the process's program, as in its own process.
            window = new Thread(() => AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(BinPath, "BriveDorTray.exe"), new string[] { "min" }));
            window.SetApartmentState(ApartmentState.STA);
            window.IsBackground = true;
            window.Start();
            Assert.True(WaitUntil(() => (Tray = Application.OpenForms.OfType<Preferences>().FirstOrDefault()) != null && Tray.IsHandleCreated && !Field<bool>("ServiceStopped"), 60), "the tray connects to the service");
            // The tray finds its programs in the folder of the process's program, here the test
            // host's: they sit beside the tests.
            SetField("FILEPATHNAME", BinPath);
            // The tests send the tray's 120 s ping themselves: its own timer stays off. Its answer
            // waits for the tray's window thread; while that is busy (a web link's request may
            // hold it for two minutes here) the tray takes the service for gone and connects
            // again, and a later test's message is lost meanwhile.
            Field<System.Timers.Timer>("servicetestertimer").Stop();
            Assert.True(WaitUntil(() =>
            {
                GlobalType.Scheduledval record = new GlobalType.Scheduledval();
                int count = 0;
                GarviNix.Scheduler.SchBackup schedule = new GarviNix.Scheduler.SchBackup(AppPath, BinPath);
                schedule.LoadSchData(ref record, true, false, false, ref count);
                return schedule.m_schlist.Count > 0;
            }, 60), "the service's first sign-in makes the default schedule");
        }

        public const string DataFolder = "ElmeRaTrayTests";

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

        public string Common(string key)
        {
            string value = string.Empty;
            Settings.ReadUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), key, ref value);
            return value;
        }

        public void Common(string key, string value)
        {
            Settings.WriteUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), key, value);
        }

        public string Account(string key)
        {
            string value = string.Empty;
            Settings.ReadUserProfile(UserFolder, R("IBWINSERVERINI"), R("ELMERAIDRIVE"), key, ref value);
            return value;
        }

        public void Account(string key, string value)
        {
            Settings.WriteUserProfile(UserFolder, R("IBWINSERVERINI"), R("ELMERAIDRIVE"), key, value);
        }

        /// <summary>A file under the data folder (as the programs name it, with backslashes).</summary>
        public string DataFile(string name)
        {
            return (AppPath + name).Replace('\\', Path.DirectorySeparatorChar);
        }

        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// The service as a user runs it in a terminal (script gives its console one, where Ctrl+C
        /// stops it), and the program standing for the main window connected to it.
        /// </summary>
        public void StartService()
        {
            ProcessStartInfo info = new ProcessStartInfo("script", "-qfc \"mono BriveDorService.exe /console\" /dev/null")
            {
                WorkingDirectory = BinPath,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            service = Process.Start(info);
            string line;
            while ((line = service.StandardOutput.ReadLine()) != null && !line.EndsWith(" started")) { }
            Client = new Observer(int.Parse(Settings.ReadPortFromIni()), User);
        }

        /// <summary>Ctrl+C in the service's console.</summary>
        public void StopService()
        {
            service.StandardInput.Write("\u0003");
            service.StandardInput.Flush();
            Assert.True(service.WaitForExit(60000), "the service stops");
            Client.Dispose();
        }

        /// <summary>A program beside the tests, under Mono, on the display.</summary>
        public Process StartProgram(string exe, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(BinPath, exe) + "\" " + arguments)
            {
                WorkingDirectory = BinPath,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["DISPLAY"] = Environment.GetEnvironmentVariable("DISPLAY");
            Process process = Process.Start(info);
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
            return process;
        }

        public static bool WaitUntil(Func<bool> condition, int seconds)
        {
            for (DateTime deadline = DateTime.Now.AddSeconds(seconds); DateTime.Now < deadline; Thread.Sleep(100))
            {
                try
                {
                    if (condition())
                        return true;
                }
                catch (Exception)
                {
                }
            }
            return condition();
        }

        #region The tray's window thread

        private static readonly BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

        public T Field<T>(string name)
        {
            return (T)typeof(Preferences).GetField(name, Members).GetValue(Tray);
        }

        public void SetField(string name, object value)
        {
            typeof(Preferences).GetField(name, Members).SetValue(Tray, value);
        }

        public static T Member<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Members).GetValue(owner);
        }

        public T UI<T>(Func<T> function)
        {
            return (T)Tray.Invoke(function);
        }

        public void UI(Action action)
        {
            Tray.Invoke(action);
        }

        /// <summary>Runs one of the tray's methods (a handler of its menu or window) on its thread.</summary>
        public void Run(string method, params object[] arguments)
        {
            UI(() => { typeof(Preferences).GetMethod(method, Members).Invoke(Tray, arguments); });
        }

        /// <summary>Opens the tray menu (its Opening runs) and clicks an item of it.</summary>
        public void Click(string item)
        {
            UI(() =>
            {
                typeof(Preferences).GetMethod("mnuTray_Opening", Members).Invoke(Tray, new object[] { null, new System.ComponentModel.CancelEventArgs() });
                Field<ToolStripMenuItem>(item).PerformClick();
            });
        }

        /// <summary>
        /// Runs action on the tray's thread and answers the message box it shows (then or later);
        /// returns the message (null when none came within 30 s).
        /// </summary>
        public string Answer(Action action, DialogResult answer)
        {
            IAsyncResult running = Tray.BeginInvoke(action);
            string text = null;
            for (DateTime deadline = DateTime.Now.AddSeconds(30); text == null && DateTime.Now < deadline; Thread.Sleep(100))
            {
                text = UI(() =>
                {
                    MessageBoxForm box = Application.OpenForms.OfType<MessageBoxForm>().FirstOrDefault(f => f.Visible);
                    if (box == null)
                        return null;
                    string message = box.Controls["lblMessage"].Text;
                    box.DialogResult = answer;
                    return message;
                });
            }
            Tray.EndInvoke(running);
            return text;
        }

        /// <summary>A window of the tray by its type, once it shows.</summary>
        public T OpenForm<T>() where T : Form
        {
            T form = null;
            WaitUntil(() => (form = UI(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible))) != null, 30);
            return form;
        }

        #endregion

        public void Dispose()
        {
            try
            {
                UI(() => Field<NotifyIcon>("notifyIconTray").Visible = false);
            }
            catch (Exception)
            {
            }
            Client.Dispose();
            try
            {
                service.Kill();
            }
            catch (Exception)
            {
            }
            Common("UserName", previousUser);
            Common("Loggedin", previousLoggedIn);
            try
            {
                Directory.Delete(UserFolder.Replace('\\', Path.DirectorySeparatorChar), true);
            }
            catch (Exception)
            {
            }
            File.Delete(overrideFile);
            Cloud.Dispose();
        }
    }

    /// <summary>
    /// A program connected to the service as the main window is ("MAINUI", signed in with the
    /// account): the service hands it what the tray sends, and hands the tray what it sends.
    /// </summary>
    public class Observer : IDisposable
    {
        private readonly TcpClient client = new TcpClient();
        private readonly BinaryFormatter formatter = new BinaryFormatter();
        public readonly BlockingCollection<TCPMessage> Received = new BlockingCollection<TCPMessage>();
        private readonly List<TCPMessage> seen = new List<TCPMessage>();

        public Observer(int port, string user)
        {
            client.Connect(IPAddress.Loopback, port);
            Send(new TCPCommand(Commands.REGISTERCLIENT, "MAINUI"));
            Send(new TCPCommand(Commands.WM_LOGIN_CHANGE, user));
            new Thread(() =>
            {
                try
                {
                    while (true)
                        Received.Add((TCPMessage)formatter.Deserialize(client.GetStream()));
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Send(TCPMessage message)
        {
            lock (formatter)
                formatter.Serialize(client.GetStream(), message);
        }

        /// <summary>The first message (since the last Forget) that matches, waiting for it.</summary>
        public T WaitFor<T>(Func<T, bool> match, int seconds = 20) where T : TCPMessage
        {
            DateTime deadline = DateTime.Now.AddSeconds(seconds);
            while (true)
            {
                T found = seen.OfType<T>().FirstOrDefault(match);
                if (found != null)
                    return found;
                TCPMessage message;
                if (!Received.TryTake(out message, (int)Math.Max(0, (deadline - DateTime.Now).TotalMilliseconds)))
                    return null;
                seen.Add(message);
            }
        }

        public TCPCommand WaitFor(Commands command, int seconds = 20)
        {
            return WaitFor<TCPCommand>(c => c.Command == command, seconds);
        }

        public void Forget()
        {
            TCPMessage message;
            while (Received.TryTake(out message)) { }
            seen.Clear();
        }

        public void Dispose()
        {
            client.Close();
        }
    }
}
