/* Stand-in for kernel32.dll's GetPrivateProfileStringA and WritePrivateProfileStringA on Linux
 * (not the maker's code): the ANSI declarations ([DllImport("kernel32.dll")] without CharSet),
 * whose strings Mono passes as UTF-8. A dllmap's dllentry sends a declaration named
 * GetPrivateProfileString/WritePrivateProfileString here. Sections and keys match without
 * regard to case; '\' in the file name is '/'. A write adds the file, the section or the key
 * when missing; a null value removes the key, a null key the section. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

static void native_path(const char *name, char *path, size_t size)
{
    size_t n = 0;
    for (; name[n] && n < size - 1; n++)
        path[n] = name[n] == '\\' ? '/' : name[n];
    path[n] = 0;
}

/* The file's lines (without line ends), or none when it is missing. */
static char **read_lines(const char *file, size_t *count)
{
    char path[4096];
    native_path(file, path, sizeof(path));
    *count = 0;
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *text = malloc(size + 1);
    size = (long)fread(text, 1, size, f);
    fclose(f);
    text[size] = 0;
    char **lines = malloc(sizeof(char *) * (size + 2));
    char *start = text;
    if (size >= 3 && (unsigned char)text[0] == 0xEF && (unsigned char)text[1] == 0xBB && (unsigned char)text[2] == 0xBF) start += 3;
    while (*start) {
        char *end = strchr(start, '\n');
        size_t n = end ? (size_t)(end - start) : strlen(start);
        char *line = malloc(n + 1);
        memcpy(line, start, n);
        line[n] = 0;
        if (n && line[n - 1] == '\r') line[n - 1] = 0;
        lines[(*count)++] = line;
        if (!end) break;
        start = end + 1;
    }
    free(text);
    return lines;
}

static void free_lines(char **lines, size_t count)
{
    for (size_t i = 0; i < count; i++) free(lines[i]);
    free(lines);
}

/* Whether the trimmed text s[0..n) equals name, without regard to case. */
static int same(const char *s, size_t n, const char *name)
{
    while (n && (*s == ' ' || *s == '\t')) { s++; n--; }
    while (n && (s[n - 1] == ' ' || s[n - 1] == '\t')) n--;
    return strlen(name) == n && strncasecmp(s, name, n) == 0;
}

static int is_section(const char *line, const char *app)
{
    const char *open = strchr(line, '['), *close = strrchr(line, ']');
    if (!open || !close || close < open) return 0;
    return !app || same(open + 1, (size_t)(close - open - 1), app);
}

/* The index of key's line in the section starting after line `from`, or -1. */
static long find_key(char **lines, size_t count, size_t from, const char *key)
{
    for (size_t i = from; i < count && !is_section(lines[i], NULL); i++) {
        char *eq = strchr(lines[i], '=');
        if (eq && lines[i][0] != ';' && same(lines[i], (size_t)(eq - lines[i]), key)) return (long)i;
    }
    return -1;
}

static long find_section(char **lines, size_t count, const char *app)
{
    for (size_t i = 0; i < count; i++)
        if (is_section(lines[i], app)) return (long)i;
    return -1;
}

uint32_t GetPrivateProfileStringA(const char *app, const char *key, const char *def, char *buf, int size, const char *file)
{
    size_t count = 0;
    char **lines = (app && key && file) ? read_lines(file, &count) : NULL;
    long section = lines ? find_section(lines, count, app) : -1;
    long at = section >= 0 ? find_key(lines, count, section + 1, key) : -1;
    const char *value = def ? def : "";
    if (at >= 0) {
        value = strchr(lines[at], '=') + 1;
        while (*value == ' ' || *value == '\t') value++;
    }
    size_t n = strlen(value);
    while (n && (value[n - 1] == ' ' || value[n - 1] == '\t')) n--;
    if (size <= 0) n = 0;
    else if (n > (size_t)size - 1) n = size - 1;
    if (size > 0) {
        memcpy(buf, value, n);
        buf[n] = 0;
    }
    if (lines) free_lines(lines, count);
    return (uint32_t)n;
}

int64_t WritePrivateProfileStringA(const char *app, const char *key, const char *val, const char *file)
{
    if (!app || !file) return 0;
    size_t count = 0;
    char **lines = read_lines(file, &count);
    if (!lines) lines = malloc(sizeof(char *) * 2);
    lines = realloc(lines, sizeof(char *) * (count + 2));
    long section = find_section(lines, count, app);
    char *added = NULL;
    long skip_from = -1, skip_to = -1, insert_at = -1;
    if (!key) {
        if (section >= 0) {
            skip_from = section;
            for (skip_to = section + 1; (size_t)skip_to < count && !is_section(lines[skip_to], NULL); skip_to++) ;
        }
    } else {
        long at = section >= 0 ? find_key(lines, count, section + 1, key) : -1;
        if (val) {
            added = malloc(strlen(key) + strlen(val) + 2);
            sprintf(added, "%s=%s", key, val);
        }
        if (at >= 0) {
            skip_from = at;
            skip_to = at + 1;
            insert_at = at;
        } else if (val) {
            if (section < 0) {
                char *header = malloc(strlen(app) + 3);
                sprintf(header, "[%s]", app);
                lines[count++] = header;
                section = (long)count - 1;
            }
            for (insert_at = section + 1; (size_t)insert_at < count && !is_section(lines[insert_at], NULL); insert_at++) ;
            while (insert_at > section + 1 && lines[insert_at - 1][0] == 0) insert_at--;
        }
    }
    char path[4096], temp[4200];
    native_path(file, path, sizeof(path));
    /* Written beside it and renamed over it, so a reader in another process never sees it half written. */
    snprintf(temp, sizeof(temp), "%s.%d.tmp", path, (int)getpid());
    FILE *f = fopen(temp, "wb");
    if (!f) { free_lines(lines, count); free(added); return 0; }
    for (long i = 0; i <= (long)count; i++) {
        if (i == insert_at && added) fprintf(f, "%s\r\n", added);
        if (i == (long)count) break;
        if (i >= skip_from && i < skip_to) continue;
        fprintf(f, "%s\r\n", lines[i]);
    }
    fclose(f);
    free_lines(lines, count);
    free(added);
    return rename(temp, path) == 0;
}
