// Stand-in for WPF's application object and resources (PresentationFramework), not Microsoft's
// code: only the members the product calls (its windows are in Controls.cs). The application holds its resource
// dictionary; a dictionary looks a key up in itself, then in its merged dictionaries (the last
// merged first) and lets a derived dictionary see each value it gives out. XAML is read through
// System.Xaml. This host has no high-contrast scheme and a primary screen of 1920 x 1080.
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Threading;
using System.Xaml;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    public class Application : DispatcherObject
    {
        internal readonly WindowCollection windows = new WindowCollection();

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        public event ExitEventHandler Exit;

        /// <summary>
        /// The first window shown, unless set.
        /// </summary>
        public Window MainWindow { get; set; }

        /// <summary>
        /// The windows shown and not closed.
        /// </summary>
        public WindowCollection Windows => this.windows;

        public Uri StartupUri { get; set; }

        /// <summary>
        /// Kept only: this stand-in ends on Shutdown alone (as OnExplicitShutdown), whatever is set.
        /// </summary>
        public ShutdownMode ShutdownMode { get; set; }

        protected virtual void OnStartup(StartupEventArgs e)
        {
        }

        /// <summary>
        /// Starts the application and works its dispatcher's queue until Shutdown: OnStartup,
        /// with the program's arguments, is the queue's first work (so it runs with the
        /// dispatcher's synchronization context, as in WPF).
        /// </summary>
        public int Run()
        {
            string[] args = Environment.GetCommandLineArgs();
            Threading.Dispatcher.CurrentDispatcher.BeginInvoke(Threading.DispatcherPriority.Normal, (Action)(() => this.OnStartup(new StartupEventArgs(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Skip(args, 1))))));
            Threading.Dispatcher.Run();
            return 0;
        }

        public void Shutdown()
        {
            this.Exit?.Invoke(this, new ExitEventArgs());
            this.Dispatcher.InvokeShutdown();
        }
    }

    public class StartupEventArgs : EventArgs
    {
        public StartupEventArgs(string[] args)
        {
            this.Args = args;
        }

        public string[] Args { get; }
    }

    public enum ShutdownMode { OnLastWindowClose, OnMainWindowClose, OnExplicitShutdown }

    public delegate void ExitEventHandler(object sender, ExitEventArgs e);

    public class ExitEventArgs : EventArgs
    {
    }

    public class ResourceDictionary : Hashtable
    {
        public Collection<ResourceDictionary> MergedDictionaries { get; } = new Collection<ResourceDictionary>();

        public override object this[object key]
        {
            get
            {
                if (this.ContainsKey(key))
                {
                    object value = base[key];
                    this.OnGettingValue(key, ref value, out bool canCache);
                    return value;
                }
                for (int i = this.MergedDictionaries.Count - 1; i >= 0; i--)
                {
                    object value = this.MergedDictionaries[i][key];
                    if (value != null)
                    {
                        return value;
                    }
                }
                return null;
            }
            set => base[key] = value;
        }

        protected virtual void OnGettingValue(object key, ref object value, out bool canCache)
        {
            canCache = true;
        }
    }

    public static class SystemParameters
    {
        public static bool HighContrast => false;

        /// <summary>
        /// This host shows no windows: its primary screen is taken as 1920 x 1080.
        /// </summary>
        public static double PrimaryScreenWidth => 1920;

        public static double PrimaryScreenHeight => 1080;

        public static event PropertyChangedEventHandler StaticPropertyChanged;
    }
}

namespace System.Windows.Markup
{
    public class XamlReader
    {
        public static object Load(Stream stream) => XamlServices.Load(stream);
    }
}
