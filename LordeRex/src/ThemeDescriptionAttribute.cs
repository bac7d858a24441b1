/*
 * Attaches a display name, and optionally a resource path, to an enum field. ThemeExtensions reads
 * it by reflection, and the one-argument form leaves Path empty.
 */
namespace LordeRex
{
    using System;

    public class ThemeDescriptionAttribute : Attribute
    {
        public string DisplayName { get; }

        public string Path { get; }

        public ThemeDescriptionAttribute(string displayName, string path)
        {
            this.DisplayName = displayName;
            this.Path = path;

        }

        public ThemeDescriptionAttribute(string displayName)
        {
            this.DisplayName = displayName;
            this.Path = string.Empty;
        }
    }
}
