using System.Collections.Generic;
using System.Linq;
using UserControls.Utility;

namespace BriveDor.ViewModels.Utility
{
    /// <summary>
    /// The languages the program offers (LocalizationLanguages), by their two-letter code.
    /// </summary>
    public static class LocalizationConstants
    {
        public static readonly Dictionary<string, string> SupportedCultures =
            LocalizationLanguages.dictLanguages.Keys.ToDictionary(culture => culture.Substring(0, 2), culture => culture);
    }
}
