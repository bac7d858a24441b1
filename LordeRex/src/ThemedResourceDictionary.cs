/*
 * A ResourceDictionary tagged with one concrete theme that refuses lookups while a different theme
 * is active. ThemeManager pools these from embedded XAML and merges or removes them by their
 * Theme.
 */
namespace LordeRex
{
    using System.ComponentModel;
    using System.IO;
    using System.Windows;

    public class ThemedResourceDictionary : ResourceDictionary
    {
        private Themes _theme;
        public Themes Theme
        {
            get => this._theme;
            set
            {
                // Only Light or Dark can be assigned, and None or System throws.
                if (value == Themes.None || value == Themes.System)
                {
                    throw new InvalidEnumArgumentException("The resource dictionary must belong to a theme that is not None or System", (int)value, typeof(Themes));
                }
                this._theme = value;
            }
        }

        protected override void OnGettingValue(object key, ref object value, out bool canCache)
        {
            // A dictionary whose Theme was never set is still None, so it throws on its first
            // lookup.
            if (this._theme == Themes.None || this._theme == Themes.System)
            {
                throw new InvalidEnumArgumentException("The resource dictionary must belong to a theme that is not None or System", (int)this._theme, typeof(Themes));
            }
            // System resolves to the system theme, as in ThemeManager.ChangeTheme.
            var curTheme = ThemeManager.Instance.CurrentTheme == Themes.System ? ThemeManager.Instance.CurrentSystemTheme : ThemeManager.Instance.CurrentTheme;
            // Other-theme lookups are allowed only during a swap. For example, a Dark dictionary
            // read while Light is current throws InvalidDataException.
            if (this._theme != curTheme && !(ThemeManager.Instance.ThemeChangeInProgress))
            {
                throw new InvalidDataException("Current theme is " + curTheme.ExtractThemeDisplayName() + " theme, but the resources are being requested for " + this._theme.ExtractThemeDisplayName() + " theme.");
            }
            base.OnGettingValue(key, ref value, out canCache);
        }
    }
}
