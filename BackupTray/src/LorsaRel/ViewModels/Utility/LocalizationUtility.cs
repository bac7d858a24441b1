namespace LorsaRel.ViewModels.Utility
{
    /// <summary>
    /// The tray's name for the texts by key (the view models name it LorsaRel.ViewModels.Utility's):
    /// the WPF library's table.
    /// </summary>
    public static class LocalizationUtility
    {
        public static string GetLocalizedMessage(string key)
        {
            return IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage(key);
        }

        public static string GetLocalizationString(string key)
        {
            return IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString(key);
        }
    }
}
