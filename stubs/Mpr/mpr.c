/* Stand-in for mpr.dll (Windows networking: WNetOpenEnum, WNetEnumResource, WNetCloseEnum,
 * WNetUseConnection, WNetAddConnection2, WNetCancelConnection2, WNetGetConnection) on Linux (not
 * the maker's code). The network is the folder the setting (environment variable)
 * WINDOWS_NETWORK names: each folder in it is a server ("\\server"), each folder in a server a
 * share ("\\server\share"); names match in any case. A server with a file "<server>.users" beside
 * its folder (lines "user<TAB>password") asks for one of those accounts; without one it takes
 * anybody. Server and share lists answer anyone. A connection to a share (or a server) checks the
 * account; one with a local name "X:" also maps drive X to the share's folder: it sets
 * WINDOWS_DRIVE_X, which the other drive stand-ins (stubs/WindowsVolumes, stubs/Kernel32) read,
 * and which the programs this process starts inherit. A cancel removes it. Connections last as
 * long as the process. The A functions take UTF-8 text, the W functions UTF-16. */
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

typedef uint16_t wchar;

#define NO_ERROR 0
#define ERROR_ACCESS_DENIED 5
#define ERROR_BAD_NETPATH 53
#define ERROR_BAD_NET_NAME 67
#define ERROR_ALREADY_ASSIGNED 85
#define ERROR_INVALID_PARAMETER 87
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_BAD_DEVICE 1200
#define ERROR_NOT_CONTAINER 1207
#define ERROR_NO_NETWORK 1222
#define ERROR_LOGON_FAILURE 1326
#define ERROR_NOT_CONNECTED 2250

#define RESOURCETYPE_ANY 0
#define RESOURCETYPE_DISK 1
#define RESOURCE_GLOBALNET 2
#define RESOURCEDISPLAYTYPE_SERVER 2
#define RESOURCEDISPLAYTYPE_SHARE 3
#define RESOURCEUSAGE_CONNECTABLE 1
#define RESOURCEUSAGE_CONTAINER 2

typedef struct {
    uint32_t scope, type, display_type, usage;
    char *local_name, *remote_name, *comment, *provider;
} netresource_a;

typedef struct {
    uint32_t scope, type, display_type, usage;
    wchar *local_name, *remote_name, *comment, *provider;
} netresource_w;

/* A connection of this process: the server (and share, empty for the server itself) and the
 * drive it maps ("" for none). */
typedef struct connection {
    char server[256], share[256], drive[3];
    struct connection *next;
} connection;

static connection *connections;

/* An open enumeration: the remote names and whether they are servers (else shares). */
typedef struct {
    char **names;
    int count, index, servers;
} enumeration;

static const char PROVIDER[] = "Microsoft Windows Network";

static void narrow(const wchar *s, char *out, size_t size)
{
    size_t n = 0;
    for (; s && *s && n + 4 < size; s++) {
        wchar c = *s;
        if (c < 0x80) out[n++] = (char)c;
        else if (c < 0x800) { out[n++] = 0xC0 | (c >> 6); out[n++] = 0x80 | (c & 0x3F); }
        else { out[n++] = 0xE0 | (c >> 12); out[n++] = 0x80 | ((c >> 6) & 0x3F); out[n++] = 0x80 | (c & 0x3F); }
    }
    out[n] = 0;
}

/* The name in folder that matches name in any case, into out; 0 when there is none. */
static int find_folder(const char *folder, const char *name, char *out, size_t size)
{
    DIR *dir = opendir(folder);
    struct dirent *entry;
    int found = 0;
    if (!dir || !*name) {
        if (dir) closedir(dir);
        return 0;
    }
    while (!found && (entry = readdir(dir)) != NULL) {
        char path[4096];
        struct stat st;
        if (snprintf(path, sizeof(path), "%s/%s", folder, entry->d_name) >= (int)sizeof(path)) continue;
        if (entry->d_name[0] != '.' && strcasecmp(entry->d_name, name) == 0 && stat(path, &st) == 0 && S_ISDIR(st.st_mode)) {
            snprintf(out, size, "%s", path);
            found = 1;
        }
    }
    closedir(dir);
    return found;
}

/* Splits "\\server[\share]" (a trailing '\' aside); 0 when the name has another form. */
static int split_remote(const char *remote, char *server, char *share)
{
    char name[1024];
    if (!remote || strncmp(remote, "\\\\", 2) != 0)
        return 0;
    snprintf(name, sizeof(name), "%s", remote + 2);
    size_t n = strlen(name);
    if (n && name[n - 1] == '\\') name[n - 1] = 0;
    char *slash = strchr(name, '\\');
    if (slash) {
        *slash = 0;
        if (strchr(slash + 1, '\\')) return 0;
    }
    snprintf(server, 256, "%s", name);
    snprintf(share, 256, "%s", slash ? slash + 1 : "");
    return server[0] != 0;
}

/* Whether the server's account file (if any) holds user with password. */
static int account_ok(const char *server_folder, const char *user, const char *password)
{
    char path[4096], line[1024];
    if (snprintf(path, sizeof(path), "%s.users", server_folder) >= (int)sizeof(path)) return 0;
    FILE *f = fopen(path, "r");
    if (!f) return 1;
    int ok = 0;
    while (!ok && fgets(line, sizeof(line), f)) {
        line[strcspn(line, "\r\n")] = 0;
        char *tab = strchr(line, '\t');
        if (!tab) continue;
        *tab = 0;
        ok = user && strcasecmp(line, user) == 0 && strcmp(tab + 1, password ? password : "") == 0;
    }
    fclose(f);
    return ok;
}

/* The connection that maps the drive ("X:"). */
static connection *find_mapping(const char *drive)
{
    for (connection *c = connections; c; c = c->next)
        if (strcasecmp(c->drive, drive) == 0) return c;
    return NULL;
}

/* "X:" (any case) as "X:", or NULL. */
static int drive_name(const char *local, char *drive)
{
    if (!local || !((local[0] | 0x20) >= 'a' && (local[0] | 0x20) <= 'z') || local[1] != ':' || local[2]) return 0;
    drive[0] = local[0] & ~0x20;
    drive[1] = ':';
    drive[2] = 0;
    return 1;
}

static uint32_t add_connection(const char *local, const char *remote, const char *password, const char *user)
{
    const char *root = getenv("WINDOWS_NETWORK");
    char server[256], share[256], server_folder[4096], share_folder[4096], drive[3] = "";
    if (!root) return ERROR_NO_NETWORK;
    if (!split_remote(remote, server, share)) return ERROR_BAD_NET_NAME;
    if (local && *local && !drive_name(local, drive)) return ERROR_BAD_DEVICE;
    if (!find_folder(root, server, server_folder, sizeof(server_folder))) return ERROR_BAD_NETPATH;
    if ((share[0] || drive[0]) && !find_folder(server_folder, share, share_folder, sizeof(share_folder))) return ERROR_BAD_NET_NAME;
    if (!account_ok(server_folder, user, password)) return user ? ERROR_LOGON_FAILURE : ERROR_ACCESS_DENIED;
    if (drive[0]) {
        char variable[] = "WINDOWS_DRIVE_X";
        variable[14] = drive[0];
        if (find_mapping(drive) || getenv(variable)) return ERROR_ALREADY_ASSIGNED;
        setenv(variable, share_folder, 1);
    }
    connection *c = calloc(1, sizeof(connection));
    snprintf(c->server, sizeof(c->server), "%s", server);
    snprintf(c->share, sizeof(c->share), "%s", share);
    snprintf(c->drive, sizeof(c->drive), "%s", drive);
    c->next = connections;
    connections = c;
    return NO_ERROR;
}

/* Removes the drive's mapping, or every connection to the server or share. */
static uint32_t cancel_connection(const char *name)
{
    char drive[3], server[256], share[256];
    int by_drive = drive_name(name, drive), found = 0;
    if (!by_drive && !split_remote(name, server, share)) return ERROR_NOT_CONNECTED;
    for (connection **p = &connections; *p;) {
        connection *c = *p;
        if (by_drive ? strcasecmp(c->drive, drive) == 0
                     : strcasecmp(c->server, server) == 0 && strcasecmp(c->share, share) == 0) {
            if (c->drive[0]) {
                char variable[] = "WINDOWS_DRIVE_X";
                variable[14] = c->drive[0];
                unsetenv(variable);
            }
            *p = c->next;
            free(c);
            found = 1;
        } else {
            p = &c->next;
        }
    }
    return found ? NO_ERROR : ERROR_NOT_CONNECTED;
}

/* The remote name a drive is mapped to ("\\server\share"), or NULL. */
static const char *mapped(const char *local, char *remote, size_t size)
{
    char drive[3];
    connection *c = drive_name(local, drive) ? find_mapping(drive) : NULL;
    if (!c) return NULL;
    snprintf(remote, size, "\\\\%s\\%s", c->server, c->share);
    return remote;
}

uint32_t WNetAddConnection2A(netresource_a *resource, const char *password, const char *user, uint32_t flags)
{
    return resource ? add_connection(resource->local_name, resource->remote_name, password, user) : ERROR_INVALID_PARAMETER;
}

uint32_t WNetAddConnection2W(netresource_w *resource, const wchar *password, const wchar *user, uint32_t flags)
{
    char local[16], remote[1024], pwd[1024], name[1024];
    if (!resource) return ERROR_INVALID_PARAMETER;
    narrow(resource->local_name, local, sizeof(local));
    narrow(resource->remote_name, remote, sizeof(remote));
    narrow(password, pwd, sizeof(pwd));
    narrow(user, name, sizeof(name));
    return add_connection(local, remote, password ? pwd : NULL, user ? name : NULL);
}

uint32_t WNetUseConnectionA(void *owner, netresource_a *resource, const char *password, const char *user, uint32_t flags,
                            char *access_name, uint32_t *size, uint32_t *result)
{
    return WNetAddConnection2A(resource, password, user, flags);
}

uint32_t WNetCancelConnection2A(const char *name, uint32_t flags, int force)
{
    return cancel_connection(name);
}

uint32_t WNetCancelConnection2W(const wchar *name, uint32_t flags, int force)
{
    char text[1024];
    narrow(name, text, sizeof(text));
    return cancel_connection(name ? text : NULL);
}

uint32_t WNetGetConnectionA(const char *local, char *remote, uint32_t *length)
{
    char name[600];
    if (!mapped(local, name, sizeof(name))) return ERROR_NOT_CONNECTED;
    if (strlen(name) + 1 > *length) {
        *length = strlen(name) + 1;
        return ERROR_MORE_DATA;
    }
    strcpy(remote, name);
    return NO_ERROR;
}

uint32_t WNetGetConnectionW(const wchar *local, wchar *remote, uint32_t *length)
{
    char drive[16], name[600];
    narrow(local, drive, sizeof(drive));
    if (!mapped(drive, name, sizeof(name))) return ERROR_NOT_CONNECTED;
    size_t n = strlen(name);
    if (n + 1 > *length) {
        *length = n + 1;
        return ERROR_MORE_DATA;
    }
    for (size_t i = 0; i <= n; i++) remote[i] = (unsigned char)name[i];
    return NO_ERROR;
}

/* The root (no remote name) lists the servers; a server lists its shares. */
uint32_t WNetOpenEnumA(uint32_t scope, uint32_t type, uint32_t usage, netresource_a *container, void **handle)
{
    const char *root = getenv("WINDOWS_NETWORK");
    char server[256], share[256], folder[4096];
    int servers = !container || !container->remote_name || !*container->remote_name;
    if (!root) return ERROR_NO_NETWORK;
    if (servers) {
        snprintf(folder, sizeof(folder), "%s", root);
    } else {
        if (!split_remote(container->remote_name, server, share)) return ERROR_BAD_NET_NAME;
        if (!find_folder(root, server, folder, sizeof(folder))) return ERROR_BAD_NETPATH;
        if (share[0]) return ERROR_NOT_CONTAINER;
    }
    DIR *dir = opendir(folder);
    if (!dir) return ERROR_BAD_NETPATH;
    enumeration *e = calloc(1, sizeof(enumeration));
    e->servers = servers;
    struct dirent *entry;
    while ((entry = readdir(dir)) != NULL) {
        char path[4096], name[1024];
        struct stat st;
        if (snprintf(path, sizeof(path), "%s/%s", folder, entry->d_name) >= (int)sizeof(path)) continue;
        if (entry->d_name[0] == '.' || stat(path, &st) != 0 || !S_ISDIR(st.st_mode)) continue;
        if (servers) snprintf(name, sizeof(name), "\\\\%s", entry->d_name);
        else snprintf(name, sizeof(name), "\\\\%s\\%s", server, entry->d_name);
        e->names = realloc(e->names, (e->count + 1) * sizeof(char *));
        e->names[e->count++] = strdup(name);
    }
    closedir(dir);
    *handle = e;
    return NO_ERROR;
}

/* Entries from the start of the buffer, their texts from its end. */
uint32_t WNetEnumResourceA(void *handle, uint32_t *count, void *buffer, uint32_t *size)
{
    enumeration *e = handle;
    uint32_t wanted = *count, done = 0;
    char *low = buffer, *high = (char *)buffer + *size;
    if (!e) return ERROR_INVALID_PARAMETER;
    if (e->index >= e->count) return ERROR_NO_MORE_ITEMS;
    while (done < wanted && e->index < e->count) {
        const char *name = e->names[e->index];
        size_t need = sizeof(netresource_a) + strlen(name) + 1 + sizeof(PROVIDER) + 1;
        if ((size_t)(high - low) < need) {
            if (done == 0) {
                *size = (uint32_t)need;
                return ERROR_MORE_DATA;
            }
            break;
        }
        netresource_a *r = (netresource_a *)low;
        low += sizeof(netresource_a);
        high -= strlen(name) + 1;
        strcpy(high, name);
        r->remote_name = high;
        high -= sizeof(PROVIDER);
        strcpy(high, PROVIDER);
        r->provider = high;
        high -= 1;
        *high = 0;
        r->comment = high;
        r->local_name = NULL;
        r->scope = RESOURCE_GLOBALNET;
        r->type = e->servers ? RESOURCETYPE_ANY : RESOURCETYPE_DISK;
        r->display_type = e->servers ? RESOURCEDISPLAYTYPE_SERVER : RESOURCEDISPLAYTYPE_SHARE;
        r->usage = e->servers ? RESOURCEUSAGE_CONTAINER : RESOURCEUSAGE_CONNECTABLE;
        e->index++;
        done++;
    }
    *count = done;
    return NO_ERROR;
}

uint32_t WNetCloseEnum(void *handle)
{
    enumeration *e = handle;
    if (!e) return ERROR_INVALID_PARAMETER;
    for (int i = 0; i < e->count; i++) free(e->names[i]);
    free(e->names);
    free(e);
    return NO_ERROR;
}
