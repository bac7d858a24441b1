using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using BriveDor.ViewModels.ViewModelServices;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>
    /// Job 1, the program's start (App.OnStartup as Application.Run calls it, on the UI thread's
    /// dispatcher): each start is a program of its own, here an application domain of its own (its
    /// application, view-model services and App's mutex), in this process, where the user's mutex
    /// is shared as between programs.
    /// </summary>
    [Collection("WpfApp")]
    public class StartTests
    {
        private readonly AppFixture app;

        public StartTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void Start_from_the_tray_opens_settings_in_the_chosen_language_and_a_second_start_ends()
        {
            string language = app.Common("CurrentLanguage");
            app.Settings.WriteUserProfile(app.CommonFolder, AppFixture.R("IBWINIDRIVEINI"), AppFixture.R("ELMERAIDRIVE"), "CurrentLanguage", "de-DE");
            AppDomain first = AppDomain.CreateDomain("first", null, AppDomain.CurrentDomain.SetupInformation);
            AppDomain second = AppDomain.CreateDomain("second", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                StartProbe running = Probe(first);
                Assert.Equal("started settings | settings from tray True | de-DE | UI thread noted True", running.Start(new[] { "settings" }));
                Assert.Equal("ended", Probe(second).Start(new string[0]));
                running.Stop();
            }
            finally
            {
                app.Settings.WriteUserProfile(app.CommonFolder, AppFixture.R("IBWINIDRIVEINI"), AppFixture.R("ELMERAIDRIVE"), "CurrentLanguage", language);
                AppDomain.Unload(second);
                AppDomain.Unload(first);
            }
        }

        private static StartProbe Probe(AppDomain program)
        {
            return (StartProbe)program.CreateInstanceFromAndUnwrap(typeof(StartProbe).Assembly.Location, typeof(StartProbe).FullName);
        }
    }

    /// <summary>
    /// Runs the program's App in its application domain on a UI thread of its own as Run does
    /// (OnStartup with the given arguments as the dispatcher's first work) and tells what its
    /// start left.
    /// </summary>
    public class StartProbe : MarshalByRefObject
    {
        private Application program;

        public string Start(string[] args)
        {
            string result = null;
            using (ManualResetEventSlim started = new ManualResetEventSlim())
            {
                new Thread(() =>
                {
                    try
                    {
                        program = new DralaTec.App();
                        bool ended = false;
                        program.Exit += (sender, e) => ended = true;
                        Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                        {
                            try
                            {
                                typeof(DralaTec.App).GetMethod("OnStartup", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(program, new object[] { new StartupEventArgs(args) });
                                result = ended ? "ended" : "started " + string.Join(" ", DralaTec.App.CommandLineArgs)
                                    + " | settings from tray " + ViewModelService.Instance.IsSettingsLaunchedFromTray
                                    + " | " + Thread.CurrentThread.CurrentUICulture.Name
                                    + " | UI thread noted " + (ViewModelService.Instance.MainThread != null && ViewModelService.Instance.MainThread == SynchronizationContext.Current);
                            }
                            catch (Exception ex)
                            {
                                result = ex.ToString();
                            }
                            started.Set();
                        }));
                        Dispatcher.Run();
                    }
                    catch (Exception ex)
                    {
                        result = ex.ToString();
                        started.Set();
                    }
                }) { IsBackground = true }.Start();
                if (!started.Wait(TimeSpan.FromSeconds(60)))
                    return "no start in a minute";
            }
            return result;
        }

        public void Stop()
        {
            program.Dispatcher.Invoke(() => program.Shutdown());
        }
    }
}
