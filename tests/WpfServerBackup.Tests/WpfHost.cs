using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BriveDor.ViewModels.ViewModelServices;
using ResourceDictionary = GarviNix.AppResource.ResourceDictionary;
using GarviNix.Utility;
using Xunit;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace WpfServerBackup.Tests
{
    [CollectionDefinition("Wpf")]
    public class WpfCollection : ICollectionFixture<WpfHost> { }

    /// <summary>
    /// The WPF program as its App starts it, headless: the resources, the application on a UI
    /// thread working its dispatcher, a signed-in account (as the sign-in leaves it) and the
    /// service's TCP server in this process. The popups shown are kept and answered with their
    /// first button (OK, Yes).
    /// </summary>
    public class WpfHost : IDisposable
    {
        public readonly string User = "wpfsrv" + Guid.NewGuid().ToString("N").Substring(0, 6);
        public readonly BlockingCollection<string> Popups = new BlockingCollection<string>();
        private readonly Thread ui;

        public WpfHost()
        {
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
            // A data folder of the tests' own (the program's folder name is a resource); the service
            // runs in this process, so the screens' check for the service's program looks for it.
            File.WriteAllText(overrideFile, "ELMERAIDRIVE=" + DataFolder + "\nStrPortable=" + DataFolder + "\n"
                + "SERVICEEXE=" + Path.GetFileName(Environment.GetCommandLineArgs()[0]) + "\n");
            ResourceDictionary.Resources.LoadResources(1);
            using (var started = new ManualResetEventSlim())
            {
                Exception failed = null;
                ui = new Thread(() =>
                {
                    try
                    {
                        new Application();
                        Application.Current.Dispatcher.InvokeAsync(() => ViewModelService.Instance.MainThread = SynchronizationContext.Current);
                    }
                    catch (Exception e)
                    {
                        failed = e;
                    }
                    started.Set();
                    if (failed == null)
                        System.Windows.Threading.Dispatcher.Run();
                }) { IsBackground = true };
                ui.SetApartmentState(ApartmentState.STA);
                ui.Start();
                started.Wait();
                if (failed != null)
                    throw new InvalidOperationException("UI thread", failed);
            }
            Window.DialogShown += (sender, e) =>
            {
                var panel = ((Window)sender).Content as Panel;
                string text = (panel?.Children.OfType<TextBlock>().FirstOrDefault()?.Text) ?? ((Window)sender).GetType().Name;
                // The service runs in this process, so the screens' 30 s watch of the service's
                // program finds it stopped and says so once: not a popup of the jobs under test.
                if (!text.EndsWith(GarviNix.AppResource.MKeys.MSG_SERVICE_STOPPED.Substring(GarviNix.AppResource.MKeys.MSG_SERVICE_STOPPED.IndexOf('}') + 1)))
                    Popups.Add(text);
                panel?.Children.OfType<Panel>().LastOrDefault()?.Children.OfType<Button>().FirstOrDefault()?.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            };
            Type current = typeof(ViewModelService).Assembly.GetType("BriveDor.ViewModels.Utility.CurrentUserData");
            current.GetProperty("Username").SetValue(null, User);
            // The program's folder ends in a separator when the program runs it (not in the runner's domain).
            current.GetProperty("ExePath").SetValue(null, AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/");
            Directory.CreateDirectory((Util.GetAppDataPath() + "IBCOMMON\\" + User).Replace('\\', '/'));
            new Util(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory).WriteUserProfile(Util.GetAppDataPath() + "IBCOMMON\\", R("IBWINIDRIVEINI"), R("ELMERAIDRIVE"), "UserName", User);
            GarviNix.TCPIP.Instance.Start();
            // The shell, as the program's start makes it before any screen.
            OnUi(() => BriveDor.ViewModels.ShellViewModel.Instance(new string[0]));
        }

        /// <summary>
        /// Tells the service who the profile's account is, as the sign-in does, and waits until
        /// the screens' client is registered with it (the client does that 5 s after it connects),
        /// as it is long before anyone clicks: the service hands results to registered screens only.
        /// </summary>
        public void SignInToService()
        {
            BriveDor.ViewModels.TCP.TCPClientOperations.Instance.SendMessage(new GarviNix.TCP.LoginCommand(true, User, string.Empty));
            Assert.True(GarviNix.TCPIP.Instance.ClientDictionaryReadyEvent.WaitOne(30000), "the screens' client did not register");
        }

        /// <summary>
        /// The drive image restore tab's view model, made once as its one view makes it (each one
        /// made answers every disk image result).
        /// </summary>
        public BriveDor.ViewModels.ServerBackup.DriveImageRestoreVieModel DriveImageRestore
        {
            get { return driveImageRestore ?? (driveImageRestore = OnUi(() => new BriveDor.ViewModels.ServerBackup.DriveImageRestoreVieModel(3))); }
        }

        private BriveDor.ViewModels.ServerBackup.DriveImageRestoreVieModel driveImageRestore;

        public const string DataFolder = "ElmeRaWpfServerTests";
        private readonly string overrideFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ResourceDictionary.Resources.OVERRIDE_FILE);

        /// <summary>
        /// Mono's own WindowsBase in its global cache would win over the WPF stand-in beside the
        /// tests: the stand-in is loaded before anything asks for WindowsBase.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void LoadWindowsBase()
        {
            Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(typeof(WpfHost).Assembly.Location), "WindowsBase.dll"));
        }

        public static string R(string key)
        {
            return ResourceDictionary.Resources.GetResource(key);
        }

        /// <summary>Runs on the UI thread, as the views' bindings and commands do.</summary>
        public void OnUi(Action action)
        {
            Application.Current.Dispatcher.Invoke(action);
        }

        public T OnUi<T>(Func<T> func)
        {
            return Application.Current.Dispatcher.Invoke(func);
        }

        /// <summary>Waits until the condition holds (checked on the UI thread).</summary>
        public void WaitFor(Func<bool> condition, int seconds = 60)
        {
            DateTime deadline = DateTime.Now.AddSeconds(seconds);
            while (!OnUi(condition))
            {
                Assert.True(DateTime.Now < deadline, "timed out");
                Thread.Sleep(200);
            }
        }

        /// <summary>The next popup shown (within seconds).</summary>
        public string NextPopup(int seconds = 60)
        {
            string text;
            Assert.True(Popups.TryTake(out text, seconds * 1000), "no popup");
            return text;
        }

        public void Dispose()
        {
            GarviNix.TCPIP.Instance.Stop();
            Application.Current.Dispatcher.InvokeShutdown();
            File.Delete(overrideFile);
        }
    }
}
