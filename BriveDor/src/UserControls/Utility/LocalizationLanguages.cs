using System.Collections.Generic;

namespace UserControls.Utility
{
    /// <summary>
    /// The languages a user can choose: culture name and the language's own name, in the order
    /// the language lists show them.
    /// </summary>
    public static class LocalizationLanguages
    {
        public static readonly Dictionary<string, string> dictLanguages = new Dictionary<string, string>
        {
            { "en-US", "English" },
            { "fr-FR", "Français" },
            { "de-DE", "Deutsch" },
            { "es-ES", "Español" },
            { "ja-JP", "日本語" },
            { "it-IT", "Italiano" },
            { "pt-PT", "Português" },
            { "nl-NL", "Nederlands" },
            { "pl-PL", "Polski" },
            { "tr-TR", "Türkçe" },
            { "id-ID", "Bahasa Indonesia" },
            { "vi-VN", "Tiếng Việt" },
            { "ko-KR", "한국어" },
            { "uk-UA", "Українська" },
            { "ar-SA", "العربية" },
            { "hu-HU", "Magyar" },
            { "sv-SE", "Svenska" },
            { "ro-RO", "Română" },
            { "el-GR", "Ελληνικά" },
            { "da-DK", "Dansk" },
            { "he-IL", "עברית" },
            { "sk-SK", "Slovenčina" },
            { "th-TH", "ไทย" },
            { "bg-BG", "Български" },
            { "nb-NO", "Norsk Bokmål" },
            { "ms-MY", "Bahasa Melayu" },
            { "cs-CZ", "Čeština" },
        };
    }
}
