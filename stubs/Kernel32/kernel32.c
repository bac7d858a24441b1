/* Stand-in for kernel32.dll's GetPrivateProfileString on Linux (not the maker's code): the
 * product reads INI files through [DllImport("kernel32.dll", CharSet = CharSet.Unicode)], and
 * Mono loads this library for that name. Strings are UTF-16, as the Unicode declaration passes
 * them; the file may be UTF-16 (with its byte order mark) or UTF-8. Sections and keys match
 * without regard to case; a null key name lists the section's keys, each ending in a null. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t wchar;

static size_t wlen(const wchar *s) { size_t n = 0; while (s[n]) n++; return n; }

static wchar lower(wchar c) { return (c >= 'A' && c <= 'Z') ? c + 32 : c; }

static int wsame(const wchar *a, size_t an, const wchar *b, size_t bn)
{
    if (an != bn) return 0;
    for (size_t i = 0; i < an; i++)
        if (lower(a[i]) != lower(b[i])) return 0;
    return 1;
}

/* The file's text as UTF-16 (UTF-8 is widened; characters past the BMP are not needed). */
static wchar *read_text(const wchar *name, size_t *count)
{
    char path[4096];
    size_t n = 0;
    for (; name[n] && n < sizeof(path) - 1; n++)
        path[n] = name[n] == '\\' ? '/' : (char)name[n];
    path[n] = 0;
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fseek(f, 0, SEEK_SET);
    unsigned char *bytes = malloc(size + 2);
    size = (long)fread(bytes, 1, size, f);
    fclose(f);
    wchar *text = malloc((size + 1) * sizeof(wchar));
    size_t t = 0;
    if (size >= 2 && bytes[0] == 0xFF && bytes[1] == 0xFE) {
        for (long i = 2; i + 1 < size; i += 2) text[t++] = bytes[i] | (bytes[i + 1] << 8);
    } else {
        long i = (size >= 3 && bytes[0] == 0xEF && bytes[1] == 0xBB && bytes[2] == 0xBF) ? 3 : 0;
        while (i < size) {
            unsigned char c = bytes[i];
            if (c < 0x80) { text[t++] = c; i += 1; }
            else if ((c & 0xE0) == 0xC0 && i + 1 < size) { text[t++] = ((c & 0x1F) << 6) | (bytes[i + 1] & 0x3F); i += 2; }
            else if (i + 2 < size) { text[t++] = ((c & 0x0F) << 12) | ((bytes[i + 1] & 0x3F) << 6) | (bytes[i + 2] & 0x3F); i += 3; }
            else i++;
        }
    }
    free(bytes);
    *count = t;
    return text;
}

static void trim(const wchar **s, size_t *n)
{
    while (*n && ((*s)[0] == ' ' || (*s)[0] == '\t')) { (*s)++; (*n)--; }
    while (*n && ((*s)[*n - 1] == ' ' || (*s)[*n - 1] == '\t' || (*s)[*n - 1] == '\r')) (*n)--;
}

/* Copies n characters to the buffer and a null, cut to fit; returns the count copied. */
static uint32_t put(wchar *buf, int size, size_t at, const wchar *s, size_t n)
{
    if (size <= 0 || at >= (size_t)size - 1) return 0;
    if (n > (size_t)size - 1 - at) n = (size_t)size - 1 - at;
    memcpy(buf + at, s, n * sizeof(wchar));
    buf[at + n] = 0;
    return (uint32_t)n;
}

uint32_t GetPrivateProfileString(const wchar *app, const wchar *key, const wchar *def,
                                 wchar *buf, int size, const wchar *file)
{
    size_t count = 0, listed = 0;
    wchar *text = (app && file) ? read_text(file, &count) : NULL;
    int in_section = 0;
    for (size_t start = 0; text && start < count;) {
        size_t end = start;
        while (end < count && text[end] != '\n') end++;
        const wchar *line = text + start;
        size_t n = end - start;
        start = end + 1;
        trim(&line, &n);
        if (n >= 2 && line[0] == '[' && line[n - 1] == ']') {
            in_section = wsame(line + 1, n - 2, app, wlen(app));
            continue;
        }
        size_t eq = 0;
        while (eq < n && line[eq] != '=') eq++;
        if (!in_section || n == 0 || line[0] == ';' || eq == n) continue;
        const wchar *name = line, *value = line + eq + 1;
        size_t name_n = eq, value_n = n - eq - 1;
        trim(&name, &name_n);
        trim(&value, &value_n);
        if (!key) {
            /* the key list: each name and its null, then a final null */
            listed += put(buf, size - 1, listed, name, name_n) + 1;
            if (listed < (size_t)size) buf[listed] = 0;
            continue;
        }
        if (wsame(name, name_n, key, wlen(key))) {
            if (value_n >= 2 && value[0] == value[value_n - 1] && (value[0] == '"' || value[0] == '\'')) { value++; value_n -= 2; }
            uint32_t copied = put(buf, size, 0, value, value_n);
            free(text);
            return copied;
        }
    }
    free(text);
    if (!key && app) {
        if (listed == 0 && size > 1) buf[0] = buf[1] = 0;
        return (uint32_t)listed;
    }
    static const wchar empty[1] = { 0 };
    return put(buf, size, 0, def ? def : empty, def ? wlen(def) : 0);
}
