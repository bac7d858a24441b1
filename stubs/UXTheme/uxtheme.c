/* Stand-in for UXTheme.dll's ShouldSystemUseDarkMode (ordinal 138) on Linux (not the maker's
 * code): the theme library imports it by ordinal, and uxtheme.dll.config maps that ordinal to
 * this function. The desktop's dark preference here is the GTK one: a GTK_THEME variant ":dark"
 * (for example "Adwaita:dark"). Returns a Win32 BOOL. */
#include <stdlib.h>
#include <string.h>

int ShouldSystemUseDarkMode(void)
{
    const char *theme = getenv("GTK_THEME");
    return theme != NULL && strstr(theme, ":dark") != NULL;
}
