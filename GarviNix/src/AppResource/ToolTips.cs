using GarviNix.Localization;

namespace GarviNix.AppResource
{
    /// <summary>
    /// Tooltip texts by key (the TT_ keys), in the chosen language; a key without a text is
    /// returned as it is.
    /// </summary>
    public static class ToolTips
    {
        public static string GetLocalizationString(string key)
        {
            return LocalizationResourceManager.GetLocalizedMessage(key);
        }
    }
}
