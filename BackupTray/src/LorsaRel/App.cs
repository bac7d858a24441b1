// The WPF tray's start (id_tray.exe):
// one tray per profile (TrayViewModel's mutex, under the key the WinForms tray takes), the theme
// manager (the tray serves the theme pipe, ThemeIPCOp) and the tray's view model made with the
// program's argument ("senderr", "proxytab", "mininstall" ...), which opens its window at once.
using System;
using System.Threading;
using System.Windows;
using GarviNix.Utility;
using LordeRex;
using LorsaRel.ViewModels;

namespace LorsaRel
{
    public class App : Application
    {
        private TrayViewModel tray;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            TrayViewModel.mutex = new Mutex(false, @"Global\" + TrayViewModel.appGuid + TrayViewModel.appId + Util.GetCurrentProfilename());
            if (!TrayViewModel.mutex.WaitOne(0, false))
            {
                Shutdown();
                return;
            }
            ThemeManager.Initialize();
            tray = new TrayViewModel(e.Args.Length > 0 ? e.Args[0].Trim() : string.Empty);
        }

        [STAThread]
        public static void Main()
        {
            App app = new App();
            app.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            app.Run();
        }
    }
}
