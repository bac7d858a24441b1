using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using GarviNix.AppResource;

namespace GarviNix.Localization
{
    /// <summary>
    /// Message texts by key (the LocalizationKeys names), and the language the user chose. The
    /// texts are the MKeys constants of the same name; a key without one is returned as it is.
    /// </summary>
    public class LocalizationResourceManager
    {
        private static readonly LocalizationResourceManager instance = new LocalizationResourceManager();

        public static LocalizationResourceManager Instance
        {
            get { return instance; }
        }

        public event Action LanguageChanged;

        public string UserChosenLanguage { get; set; }
        public string UserChosenPrevLanguage { get; set; }
        public bool IsFormLoaded { get; set; }
        public CultureInfo CurrentCulture { get; private set; }
        public ResourceManager resourceManager { get; private set; }

        private LocalizationResourceManager()
        {
            UserChosenLanguage = "en-US";
            UserChosenPrevLanguage = string.Empty;
            resourceManager = new MessageResourceManager();
        }

        /// <summary>
        /// Makes the chosen language the current one, for this thread's UI culture too, and tells
        /// the listeners when it differs from the previous choice.
        /// </summary>
        public void ConfigureLocalizationLanguage()
        {
            CultureInfo culture;
            try
            {
                culture = new CultureInfo(string.IsNullOrEmpty(UserChosenLanguage) ? "en" : UserChosenLanguage);
            }
            catch (CultureNotFoundException)
            {
                culture = new CultureInfo("en");
            }
            CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            if (UserChosenLanguage != UserChosenPrevLanguage)
            {
                LanguageChanged?.Invoke();
            }
        }

        public static string GetLocalizedMessage(string key)
        {
            if (string.IsNullOrEmpty(key))
                return string.Empty;
            return instance.resourceManager.GetString(key, instance.CurrentCulture) ?? key;
        }

        /// <summary>
        /// Serves the MKeys texts; there are no images or other resources.
        /// </summary>
        private class MessageResourceManager : ResourceManager
        {
            private readonly Dictionary<string, string> messages = new Dictionary<string, string>(StringComparer.Ordinal);

            public MessageResourceManager()
            {
                foreach (FieldInfo field in typeof(MKeys).GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.FieldType == typeof(string))
                        messages[field.Name] = (string)field.GetValue(null);
                }
            }

            public override string GetString(string name, CultureInfo culture)
            {
                string value;
                return name != null && messages.TryGetValue(name, out value) ? value : null;
            }

            public override object GetObject(string name, CultureInfo culture)
            {
                return GetString(name, culture);
            }
        }
    }
}
