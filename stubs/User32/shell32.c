/* Stand-in for shell32.dll's SHGetSpecialFolderPath on Linux (not the maker's code): the folders
 * the client asks for, in the user's home as the desktop keeps them (the Unicode declaration, so
 * the path is written as UTF-16). A folder this machine does not have gives FALSE, as on Windows. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define CSIDL_MYVIDEO 0x000e

int SHGetSpecialFolderPath(void *hwnd, uint16_t *path, int csidl, int create)
{
    const char *home = getenv("HOME");
    const char *sub;
    char folder[1024];
    if (!home)
        return 0;
    switch (csidl & 0xff)
    {
    case CSIDL_MYVIDEO: sub = "/Videos"; break;
    default: return 0;
    }
    if (strlen(home) + strlen(sub) >= sizeof(folder) || strlen(home) + strlen(sub) >= 260)
        return 0;
    strcpy(folder, home);
    strcat(folder, sub);
    struct stat st;
    if (stat(folder, &st) != 0 && !(create && mkdir(folder, 0755) == 0))
        return 0;
    size_t i = 0;
    for (; folder[i]; i++)
        path[i] = (unsigned char)folder[i];
    path[i] = 0;
    return 1;
}
