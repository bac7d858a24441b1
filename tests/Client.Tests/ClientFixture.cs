using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BrimeRel;
using Client.Forms;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using Xunit;

namespace Client.Tests
{
    [CollectionDefinition("Client")]
    public class ClientCollection : ICollectionFixture<ClientFixture> { }

    /// <summary>
    /// The client's main window in this process, with the service started here as its program
    /// starts it and the cloud stand-in (named by the resource override file); the engine
    /// stand-in sits beside the program as id_evs.exe.
    /// </summary>
    public class ClientFixture : IDisposable
    {
        public const string Password = "Secret123";
        public readonly CloudStandIn.Server Cloud = new CloudStandIn.Server();
        public string AppPath { get { return Util.GetLocalPath(); } }
        public readonly string ExePath = Application.StartupPath;
        public readonly Util Settings;
        private readonly string overrideFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ResourceDictionary.Resources.OVERRIDE_FILE);

        public ClientFixture()
        {
            // The user's folders as a profile has them (the default backup set is made of them).
            foreach (Environment.SpecialFolder folder in new[] { Environment.SpecialFolder.UserProfile, Environment.SpecialFolder.Desktop,
                Environment.SpecialFolder.MyDocuments, Environment.SpecialFolder.MyMusic, Environment.SpecialFolder.MyPictures, Environment.SpecialFolder.MyVideos })
            {
                string path = Environment.GetFolderPath(folder);
                if (path.Length > 0)
                    Directory.CreateDirectory(path);
            }
            // mpr.dll's stand-in network: \\server\share is /server/share, as Mono reads it.
            Environment.SetEnvironmentVariable("WINDOWS_NETWORK", "/");
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Cloud.Start(port);
            // A data folder of the tests' own (the program's folder name is a resource): the
            // other suites on this machine sign their own accounts in and out of the shared one.
            // The sign-in's servers that the code names by fixed names are pointed at it too.
            string cloud = "http://127.0.0.1:" + port;
            File.WriteAllText(overrideFile, "ServerName=" + cloud + "\nTomcatServerName=" + cloud + "\n"
                + "ELMERAIDRIVE=" + DataFolder + "\nStrPortable=" + DataFolder + "\n"
                // The service runs in this process: the window's check for its program finds this one.
                + "SERVICEEXE=" + Path.GetFileName(Environment.GetCommandLineArgs()[0]) + "\n"
                + string.Concat(new[] { "www.backup-service.example", "www.backupservice.example", "www.cloudbackup.example", "www.cloudvendor.example" }
                    .Select(name => name + "=" + cloud + "\n")));
            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
            DeleteDataFolder();
            Settings = new Util(AppPath, ExePath);
            BriveDorService.Start();
            // What ends the test host, if anything does, is told in its output.
            AppDomain.CurrentDomain.UnhandledException += (s, e) => Console.Error.WriteLine("client tests: unhandled " + e.ExceptionObject);
        }

        // CLIENT_TESTS_DATA names another one, for runs of several worktrees on one machine.
        public static readonly string DataFolder = Environment.GetEnvironmentVariable("CLIENT_TESTS_DATA") ?? "ElmeRaClientTests";

        private void DeleteDataFolder()
        {
            string folder = AppPath.Replace('\\', '/').Replace("//", "/");
            if (!folder.TrimEnd('/').EndsWith("/" + DataFolder))
                throw new InvalidOperationException("not the tests' data folder: " + folder);
            try { Directory.Delete(folder, true); }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }

        public static string R(string key)
        {
            return ResourceDictionary.Resources.GetResource(key);
        }

        public string CommonFolder
        {
            get { return AppPath + R("IBCOMMON") + "\\"; }
        }

        /// <summary>An account the stand-in knows, as an e-mail address.</summary>
        public string NewAccount()
        {
            string user = "wf" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            lock (Cloud.State)
                Cloud.Get<Dictionary<string, string>>("accounts")[user] = Password;
            return user;
        }

        public string Common(string key)
        {
            string value = string.Empty;
            Settings.ReadUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), key, ref value);
            return value;
        }

        /// <summary>A key of the account's own settings (IBWinServer.ini in its folder).</summary>
        public string Common(string key, string user)
        {
            string value = string.Empty;
            Settings.ReadUserProfile(CommonFolder + user + "\\", R("IBWINSERVERINI"), R("ELMERAIDRIVE"), key, ref value);
            return value;
        }

        public void SetCommon(string key, string value)
        {
            Settings.WriteUserProfile(CommonFolder, R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), key, value);
        }

        /// <summary>
        /// The main window as the program opens it (Client.Program: the file writer pipe, the
        /// argument and the one-per-profile mutex), shown, with nobody signed in unless the profile says so.
        /// </summary>
        public Main_UI OpenWindow(string argument)
        {
            if (unanswered == null)
            {
                // A message box that no test answers would hold the run: after 20 seconds it is
                // closed and named in the output (each test answers its own boxes).
                Dictionary<Form, DateTime> seen = new Dictionary<Form, DateTime>();
                unanswered = new System.Windows.Forms.Timer { Interval = 1000 };
                unanswered.Tick += (s, e) =>
                {
                    foreach (UserControls.MessageBoxForm box in Application.OpenForms.OfType<UserControls.MessageBoxForm>().ToList())
                    {
                        if (!box.Visible || box.DialogResult != DialogResult.None)
                            continue;
                        if (!seen.ContainsKey(box))
                            seen[box] = DateTime.Now;
                        else if (DateTime.Now - seen[box] > TimeSpan.FromSeconds(20))
                        {
                            Console.Error.WriteLine("client tests: unanswered message box closed: " + box.Controls.Find("lblMessage", true).Select(c => c.Text).FirstOrDefault());
                            box.DialogResult = DialogResult.OK;
                        }
                    }
                    foreach (Form gone in seen.Keys.Where(f => f.IsDisposed || !f.Visible).ToList())
                        seen.Remove(gone);
                };
                unanswered.Start();
            }
            GarviNix.NamedPipes.FileWriterPipeClient.Instance.Initialize(Util.GetCurrentProfilename());
            Main_UI window = new Main_UI(argument, new Mutex(false));
            // A program has one window: a closed one's service probes, its disk image form and
            // their handlers on the one link to the service go with it (a handler of a closed
            // window would stop the others; the disk image forms of earlier windows, never shown,
            // took every message of the service before the open window).
            window.Disposed += (s, e) =>
            {
                Field<System.Timers.Timer>(window, "servicetestertimer").Stop();
                Field<System.Timers.Timer>(window, "waittimer").Stop();
                Field<Form>(window, "diskImageForm")?.Dispose();
                object link = TCPClientWrapper.Instance;
                foreach (FieldInfo field in link.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType) && field.GetValue(link) != null)
                        field.SetValue(link, ((Delegate)field.GetValue(link)).GetInvocationList()
                            .Where(h => h.Target != window && !(h.Target is Control && ((Control)h.Target).IsDisposed))
                            .Aggregate((Delegate)null, Delegate.Combine));
            };
            window.Show();
            Pump(() => false, 3);
            // The service hands the window its messages once the window's link is registered
            // (the link's start waits five seconds for its programs).
            Pump(() => Registered("MAINUI"), 30);
            return window;
        }

        /// <summary>Whether a program of this profile is registered at the service under the name.</summary>
        public static bool Registered(string name)
        {
            try
            {
                List<ClientObject> programs;
                return Field<Dictionary<string, List<ClientObject>>>(GarviNix.TCPIP.Instance, "_clientsDictionary")
                    .TryGetValue(Util.CurrentUser(Util.GetLocalPath()), out programs) && programs.ToList().Any(c => c.ClientName == name);
            }
            catch (Exception)  // read while the service's threads change the dictionary: asked again
            {
                return false;
            }
        }

        private static System.Windows.Forms.Timer unanswered;

        /// <summary>Runs the window's messages until the condition holds or the time is up.</summary>
        public static bool Pump(Func<bool> until, int seconds)
        {
            for (DateTime deadline = DateTime.Now.AddSeconds(seconds); DateTime.Now < deadline; Thread.Sleep(20))
            {
                Application.DoEvents();
                if (until())
                    return true;
            }
            return until();
        }

        public static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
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
            Cloud.Dispose();
            // The data folder stays for a look at its trace until the next run.
            File.Delete(overrideFile);
            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
        }
    }
}
