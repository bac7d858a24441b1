using GarviNix.AppResource;
using ResourceDictionary = GarviNix.AppResource.ResourceDictionary;
using LordeRex;
using System;
using System.Threading;
using System.Windows;
using GarviNix.TCP;
using System.Windows.Threading;

namespace RemoteManageReadWrite
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                // With explicit shutdown the process stays alive when no window is open, so
                // something must call Shutdown to end it.
                Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
                ResourceDictionary.Resources.LoadResources(1);
                ThemeManager.Initialize();
                // Pins the UI culture to en-US so resource lookups never follow the machine's
                // language.
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
                // Handlers are attached only after resources and theme load; a failure before this
                // point falls to the catch below.
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                Application.Current.DispatcherUnhandledException += ApplicationDispatcher_ThreadException;
                // Command-line arguments are handed on unchanged; any exception from launch is
                // logged by the catch below, which ends the process.
                RemoteManage.Launch(e.Args);
            }
            catch (Exception ex)
            {
                TCPServer.WriteLog("RemoteManageReadWrite startup exception " + ex.ToString() + Environment.NewLine);
                Shutdown();
            }
        }

        void ApplicationDispatcher_ThreadException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                TCPServer.WriteLog("RemoteManageReadWrite dispatcher unhandled thread exception " + e.Exception.ToString() + Environment.NewLine);
                // Marking the exception handled keeps the dispatcher running instead of ending the
                // process.
                e.Handled = true;
            }
            catch
            {

            }
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // This only logs; the runtime may still terminate the process after this event.
                TCPServer.WriteLog("RemoteManageReadWrite unhandled exception " + e.ExceptionObject.ToString() + Environment.NewLine);
            }
            catch
            {

            }
        }
    }
}
