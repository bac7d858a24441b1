using GarviNix.Localization;

namespace IDUserControlLib.ViewModels.Utility
{
    /// <summary>
    /// Texts of the WPF screens by key, in the chosen language (LocalizationResourceManager's
    /// table); a key without a text is returned as it is.
    /// </summary>
    public static class LocalizationUtility
    {
        /// <summary>
        /// The text of a message key.
        /// </summary>
        public static string GetLocalizedMessage(string key)
        {
            return LocalizationResourceManager.GetLocalizedMessage(key);
        }

        /// <summary>
        /// The text of a label, header or tooltip key; the same table as GetLocalizedMessage.
        /// </summary>
        public static string GetLocalizationString(string key)
        {
            return LocalizationResourceManager.GetLocalizedMessage(key);
        }
    }
}
