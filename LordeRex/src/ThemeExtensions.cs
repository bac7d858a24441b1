/*
 * Reads ThemeDescriptionAttribute from the fields of the Themes enum by reflection, giving display
 * names, the list of describable themes and resource paths.
 */
namespace LordeRex
{
    using System.Collections.Generic;
    using System.Reflection;

    public static class ThemeExtensions
    {
        public static string ExtractThemeDisplayName(this Themes theme)
        {
            var name = theme.ToString();
            // A value with no named field, such as a cast integer, gets no field here, so the raw
            // ToString text is returned.
            var fieldInfo = typeof(Themes).GetField(name);
            var attrs = fieldInfo?.GetCustomAttribute<ThemeDescriptionAttribute>();
            if (attrs != null)
            {
                name = attrs.DisplayName;
            }
            return name;
        }

        public static List<string> ExtractAllThemeAndNames()
        {
            List<string> allThemeNames = new List<string>();
            // Fields without the attribute, such as None, are skipped, so the list holds the
            // display names of Light, Dark and System.
            FieldInfo[] fieldInfos = typeof(Themes).GetFields();
            foreach (FieldInfo fi in fieldInfos)
            {
                ThemeDescriptionAttribute attrs = fi.GetCustomAttribute<ThemeDescriptionAttribute>();
                if (attrs != null)
                    allThemeNames.Add(attrs.DisplayName);
            }
            return allThemeNames;
        }

        public static bool ExtractThemePath(this Themes theme, out string path)
        {
            path = string.Empty;
            var fieldInfo = typeof(Themes).GetField(theme.ToString());
            var attrs = fieldInfo?.GetCustomAttribute<ThemeDescriptionAttribute>();
            // Returns false only when there is no attribute. System has one with no path, so it
            // returns true with an empty path.
            if (attrs == null) return false;
            path = attrs.Path;
            return true;
        }
    }
}
