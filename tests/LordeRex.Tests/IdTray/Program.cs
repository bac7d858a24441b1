using System;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using LordeRex;

// ThemeManager takes themed dictionaries only from assemblies of this company (Theme/*.xaml here).
[assembly: AssemblyCompany("BriveDor")]

namespace IdTray
{
    /// <summary>
    /// Starts the theme manager as the tray does and writes the applied theme with its window
    /// background, at start and after each change, then works its dispatcher until it is stopped.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            new Application();
            ThemeManager.Initialize();
            ThemeManager.Instance.ThemeChanged += theme => Show();
            Show();
            Dispatcher.Run();
        }

        private static void Show()
        {
            Console.WriteLine(ThemeManager.Instance.CurrentTheme + " " + Application.Current.Resources["WindowBackground"]);
        }
    }
}
