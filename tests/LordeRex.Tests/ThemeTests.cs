using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using GarviNix.Utility;
using LordeRex;
using Xunit;

namespace LordeRex.Tests
{
    /// <summary>
    /// The theme manager as the programs use it: this test process plays the main program (it
    /// runs in the test host's own domain, which has an entry assembly as a program has), the tray
    /// is IdTray (id_tray.exe, a second process with a light and a dark themed dictionary). Both
    /// keep the theme in user.config under the local folder.
    /// </summary>
    public class ThemeTests
    {
        private static readonly string SettingsFile = (Util.GetLocalPath() + "user.config").Replace('\\', Path.DirectorySeparatorChar);

        public ThemeTests()
        {
            if (Application.Current == null)
            {
                new Application();
            }
        }

        [Fact]
        public void ChosenThemeIsSavedAndAppliedAtTheNextStart()
        {
            File.Delete(SettingsFile);
            ThemeManager.Instance.ChangeTheme("Dark");
            Assert.Contains("ThemeName=Dark", File.ReadAllLines(SettingsFile));

            using (Process tray = StartTray())
            {
                try
                {
                    Assert.Equal("Dark #2B2B2B", ReadLine(tray));
                }
                finally
                {
                    tray.Kill();
                }
            }
        }

        [Fact]
        public void ThemeChangeReachesTheTrayProcess()
        {
            using (Process tray = StartTray())
            {
                try
                {
                    ReadLine(tray);
                    ThemeManager.Instance.ChangeTheme(Themes.Light);
                    Assert.Equal("Light #FFFFFF", ReadLine(tray));
                    ThemeManager.Instance.ChangeTheme(Themes.Dark);
                    Assert.Equal("Dark #2B2B2B", ReadLine(tray));
                }
                finally
                {
                    tray.Kill();
                }
            }
        }

        /// <summary>
        /// The main program finds the tray by its process name, id_tray; under Mono that is the name
        /// of the runtime's file, so the tray runs from a copy of the runtime named id_tray.
        /// </summary>
        private static Process StartTray()
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(ThemeTests).Assembly.Location), "id_tray.exe");
            if (Type.GetType("Mono.Runtime") == null)
            {
                return Process.Start(new ProcessStartInfo(exe) { UseShellExecute = false, RedirectStandardOutput = true });
            }
            string runtime = Path.Combine(Path.GetDirectoryName(exe), "id_tray");
            if (!File.Exists(runtime))
            {
                File.Copy(Process.GetCurrentProcess().MainModule.FileName, runtime);
            }
            return Process.Start(new ProcessStartInfo(runtime, "\"" + exe + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
        }

        private static string ReadLine(Process process)
        {
            Task<string> line = process.StandardOutput.ReadLineAsync();
            Assert.True(line.Wait(20000), "no line from the tray");
            return line.Result;
        }
    }
}
