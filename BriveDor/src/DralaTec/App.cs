using GarviNix.AppResource;
using GarviNix.Utility;
using BriveDor.ViewModels.ViewModelServices;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Resources;
using System.Xaml;

namespace DralaTec
{
  public class App : Application
  {
    private static Mutex _mutex;

    private bool _contentLoaded;

    public static string[] CommandLineArgs { get; set; }

    protected override void OnStartup(StartupEventArgs e)
    {
      bool createdNew;
      App._mutex = new Mutex(true, "Global\\" + "104ed8f7-62d4-451b-bc19-fdf5b5c4fd75" + Util.StripSpecialChars(Environment.UserName), out createdNew);
      if (!createdNew)
        Current.Shutdown();
      App.CommandLineArgs = e.Args;
      GarviNix.AppResource.ResourceDictionary.Resources.LoadResources(1);
      GarviNix.NamedPipes.FileWriterPipeClient.Instance.Initialize(Util.GetCurrentProfilename());
      string currentCulture = ViewModelService.Instance.CurrentCulture;
      if (string.IsNullOrEmpty(currentCulture))
        Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
      else
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(currentCulture);
      ViewModelService.Instance.MainThread = SynchronizationContext.Current;
      base.OnStartup(e);
      if (App.CommandLineArgs == null || App.CommandLineArgs.Length == 0 || (string.IsNullOrEmpty(App.CommandLineArgs[0].ToString()) || !(App.CommandLineArgs[0].ToString().ToLowerInvariant() == "settings")))
        return;
      ViewModelService.Instance.IsSettingsLaunchedFromTray = true;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public void InitializeComponent()
    {
      if (this._contentLoaded)
        return;
      this._contentLoaded = true;
      StartupUri = new Uri("Shell.xaml", UriKind.Relative);
      Uri resourceLocator = new Uri("/id_win;component/app.xaml", UriKind.Relative);
      Application.LoadComponent(this, resourceLocator);
    }

    [STAThread]
    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public static void Main()
    {
      App app = new App();
      app.InitializeComponent();
      app.Run();
    }
  }
}
