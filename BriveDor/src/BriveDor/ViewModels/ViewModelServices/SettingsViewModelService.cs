using BriveDor.ViewModels.Settings;

namespace BriveDor.ViewModels.ViewModelServices
{
    /// <summary>
    /// Holds the settings screen's view model (the one built last) for the other screens.
    /// </summary>
    public class SettingsViewModelService
    {
        public static SettingsViewModelService Instance { get; } = new SettingsViewModelService();

        public SettingsViewModel settingsViewModel { get; set; }
    }
}
