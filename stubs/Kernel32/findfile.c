/* Stand-in for kernel32.dll's FindFirstFile, FindNextFile and FindClose (the Unicode
 * declarations) on Linux (not the maker's code). A path "X:\dir\*" names the folder that the
 * setting (environment variable) WINDOWS_DRIVE_X gives, as stubs/WindowsVolumes does (a letter
 * without one is no drive); other paths are taken as they are, with '\' as '/'. The last part
 * of the path is a pattern with '*' and '?' ("*.*" is everything). Entries come as readdir
 * gives them, "." and ".." included. */
#include <dirent.h>
#include <fnmatch.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef uint16_t wchar;

typedef struct { uint32_t low, high; } filetime;

typedef struct {
    uint32_t attributes;
    filetime created, accessed, written;
    uint32_t size_high, size_low, reserved0, reserved1;
    wchar name[260];
    wchar short_name[14];
} find_data;

typedef struct {
    DIR *dir;
    char folder[4096];
    char pattern[1024];
} search;

/* UTF-16 to UTF-8 (characters of the basic plane). */
static void narrow(const wchar *s, char *out, size_t size)
{
    size_t n = 0;
    for (; *s && n + 4 < size; s++) {
        wchar c = *s == '\\' ? '/' : *s;
        if (c < 0x80) out[n++] = (char)c;
        else if (c < 0x800) { out[n++] = 0xC0 | (c >> 6); out[n++] = 0x80 | (c & 0x3F); }
        else { out[n++] = 0xE0 | (c >> 12); out[n++] = 0x80 | ((c >> 6) & 0x3F); out[n++] = 0x80 | (c & 0x3F); }
    }
    out[n] = 0;
}

/* UTF-8 to UTF-16; characters past the basic plane become surrogate pairs. */
static void widen(const char *s, wchar *out, size_t size)
{
    const unsigned char *p = (const unsigned char *)s;
    size_t n = 0;
    while (*p && n + 2 < size) {
        uint32_t c = *p++;
        if (c >= 0xF0) { c = (c & 0x07) << 18; c |= (*p++ & 0x3F) << 12; c |= (*p++ & 0x3F) << 6; c |= *p++ & 0x3F; }
        else if (c >= 0xE0) { c = (c & 0x0F) << 12; c |= (*p++ & 0x3F) << 6; c |= *p++ & 0x3F; }
        else if (c >= 0xC0) { c = (c & 0x1F) << 6; c |= *p++ & 0x3F; }
        if (c >= 0x10000) { c -= 0x10000; out[n++] = 0xD800 | (c >> 10); out[n++] = 0xDC00 | (c & 0x3FF); }
        else out[n++] = (wchar)c;
    }
    out[n] = 0;
}

static filetime to_filetime(time_t t)
{
    uint64_t v = (uint64_t)t * 10000000ULL + 116444736000000000ULL;
    filetime f = { (uint32_t)v, (uint32_t)(v >> 32) };
    return f;
}

/* Fills data with the next entry of the search that matches its pattern; 0 at the end. */
static int next(search *s, find_data *data)
{
    struct dirent *e;
    while ((e = readdir(s->dir)) != NULL) {
        if (strcmp(s->pattern, "*.*") != 0 && fnmatch(s->pattern, e->d_name, 0) != 0)
            continue;
        char path[8192];
        snprintf(path, sizeof(path), "%s/%s", s->folder, e->d_name);
        struct stat st, link;
        if (stat(path, &st) != 0 && lstat(path, &st) != 0)
            continue;
        memset(data, 0, sizeof(*data));
        data->attributes = S_ISDIR(st.st_mode) ? 0x10 : 0x20;
        if (!(st.st_mode & S_IWUSR)) data->attributes |= 0x01;
        if (lstat(path, &link) == 0 && S_ISLNK(link.st_mode)) data->attributes |= 0x400;
        data->created = to_filetime(st.st_ctime);
        data->accessed = to_filetime(st.st_atime);
        data->written = to_filetime(st.st_mtime);
        if (!S_ISDIR(st.st_mode)) {
            data->size_high = (uint32_t)((uint64_t)st.st_size >> 32);
            data->size_low = (uint32_t)st.st_size;
        }
        widen(e->d_name, data->name, 260);
        return 1;
    }
    return 0;
}

void *FindFirstFile(const wchar *file_name, find_data *data)
{
    char path[4096], full[4096];
    narrow(file_name, path, sizeof(path));
    const char *rest = path;
    full[0] = 0;
    if (((path[0] | 0x20) >= 'a' && (path[0] | 0x20) <= 'z') && path[1] == ':') {
        char name[] = "WINDOWS_DRIVE_X";
        name[14] = path[0] & ~0x20;
        const char *root = getenv(name);
        if (!root) return (void *)-1;
        snprintf(full, sizeof(full), "%s", root);
        rest = path + 2;
    }
    strncat(full, rest, sizeof(full) - strlen(full) - 1);
    char *slash = strrchr(full, '/');
    if (!slash) return (void *)-1;
    search *s = calloc(1, sizeof(search));
    snprintf(s->pattern, sizeof(s->pattern), "%s", slash + 1);
    *slash = 0;
    snprintf(s->folder, sizeof(s->folder), "%s", full[0] ? full : "/");
    s->dir = opendir(s->folder);
    if (!s->dir || !next(s, data)) {
        if (s->dir) closedir(s->dir);
        free(s);
        return (void *)-1;
    }
    return s;
}

int FindNextFile(void *handle, find_data *data)
{
    return next((search *)handle, data);
}

int FindClose(void *handle)
{
    search *s = handle;
    closedir(s->dir);
    free(s);
    return 1;
}
