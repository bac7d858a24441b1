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
    }
}
