using System;
using System.Configuration;
using System.IO;
using System.Linq;
using BriveDor.ViewModels.Settings;
using BriveDor.ViewModels.ViewModelServices;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>Job 9: the settings screen saves what the user changed.</summary>
    [Collection("WpfApp")]
    public class SettingsTests
    {
        private readonly AppFixture app;

        public SettingsTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void Turning_continuous_data_protection_over_is_saved_for_the_service()
        {
            object shell = app.Shell;
            bool before = app.OnUi(() =>
            {
                SettingsViewModel settings = new SettingsViewModel();
                ViewModelService.Instance.IsSettingsTabSelected = true;
                bool was = settings.CDPChecked;
                settings.CDPChecked = !was;
                settings.SaveSettings.Execute(null);
                ViewModelService.Instance.IsSettingsTabSelected = false;
                return was;
            });
            Assert.Equal(before ? "0" : "1", app.Common("CDPCHECKED"));
            bool shown = app.OnUi(() =>
            {
                SettingsViewModel again = new SettingsViewModel();
                ViewModelService.Instance.IsSettingsTabSelected = true;
                bool loaded = again.CDPChecked;
                ViewModelService.Instance.IsSettingsTabSelected = false;
                return loaded;
            });
            Assert.Equal(!before, shown);
        }

        [Fact]
        public void Exclusions_cpu_battery_lock_language_and_theme_are_saved_and_shown_again()
        {
            object shell = app.Shell;
            string skip = "/tmp/WpfAppTests_skip_" + Guid.NewGuid().ToString("N");
            string adminAll = (app.CommonFolder + app.User + "\\adminall").Replace('\\', '/');
            string excludes = (app.CommonFolder + "ExcludeItems.json").Replace('\\', '/');
            string excluded = File.Exists(excludes) ? File.ReadAllText(excludes) : null;
            // The web dashboard's preferences lock, as remote management stores it: a '1' leaves
            // the setting editable (here the exclusions, position 9).
            File.WriteAllText(adminAll, "0000000001");
            try
            {
                SettingsViewModel settings = app.OnUi(() => new SettingsViewModel());
                app.OnUi(() => ViewModelService.Instance.IsSettingsTabSelected = true);
                AppFixture.WaitUntil(() => app.OnUi(() => settings.ExcludeItems != null && settings.ExcludeItems.Count > 0), 30);
                Assert.False(settings.prefLockSettings_Instance.IsExcludeLocked);
                Assert.True(settings.prefLockSettings_Instance.IsCDPLocked);
                string theme = null;
                int cpu = app.OnUi(() =>
                {
                    settings.AddExcludeItemCommand.Execute(null);
                    settings.ExcludeItems.Last().FileName = skip;
                    settings.CPUThrottleValue = settings.CPUThrottleValue == 40 ? 60 : 40;
                    settings.IsBatteryStopScheduledJobs = true;
                    settings.BatteryPercentage = 35;
                    settings.SaveSettings.Execute(null);
                    settings.SelectedLanguage = "Deutsch";
                    settings.SelectedTheme = theme = settings.SelectedTheme == "Dark" ? "Light" : "Dark";
                    ViewModelService.Instance.IsSettingsTabSelected = false;
                    return settings.CPUThrottleValue;
                });
                Assert.Equal(cpu.ToString(), app.Common("CPUTHROTTLE"));
                Assert.Equal("1", app.Common("ConsiderBatteryLevel"));
                Assert.Equal("35", app.Common("Power"));
                Assert.Equal("de-DE", app.Common("CurrentLanguage"));
                Assert.Equal(theme, new LordeRex.CustomSettingsProvider().LoadValue(new SettingsProperty("ThemeName")));

                SettingsViewModel shown = app.OnUi(() => new SettingsViewModel());
                app.OnUi(() => ViewModelService.Instance.IsSettingsTabSelected = true);
                AppFixture.WaitUntil(() => app.OnUi(() => shown.ExcludeItems != null && shown.ExcludeItems.Any(item => item.FileName == skip)), 30);
                Assert.Equal(cpu, shown.CPUThrottleValue);
                Assert.Equal("Deutsch", shown.SelectedLanguage);
            }
            finally
            {
                File.Delete(adminAll);
                if (excluded == null)
                    File.Delete(excludes);
                else
                    File.WriteAllText(excludes, excluded);
                app.OnUi(() =>
                {
                    new SettingsViewModel().SelectedLanguage = "English";
                    ViewModelService.Instance.IsSettingsTabSelected = false;
                });
            }
        }
    }
}
