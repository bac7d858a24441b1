/*
 * Theme choices. None carries no description and System carries no path.
 */
namespace LordeRex
{
    public enum Themes
    {
        None,
        [ThemeDescription("Light", "/Theme/Light/")]
        Light,
        [ThemeDescription("Dark", "/Theme/Dark/")]
        Dark,
        [ThemeDescription("System")]
        System
    }
}
