/* Stand-in for user32.dll on Linux (not the maker's code). Under Mono the windows are Mono's own
 * (System.Windows.Forms draws them on X11 and names each by its Text). FindWindow (FindWindowA: the
 * name in UTF-8, as Mono passes an ANSI string; FindWindowW: UTF-16) finds a top-level window of the
 * program's display (DISPLAY) whose title (_NET_WM_NAME, else WM_NAME) equals the name: topmost
 * first, the windows the window manager keeps (WM_STATE) before the other children of the root
 * (hidden ones, or all with no window manager); the class name is not compared (X11 windows have
 * no Win32 class). It returns the X window id, 0 when there is none. SetForegroundWindow asks the
 * window manager to activate such a window, GetWindowRect gives its rectangle on the screen (the
 * window's own area, without the window manager's frame). libX11.so.6 is loaded with dlopen, so
 * the build needs no X headers. The other window calls have no native window to act on: reparenting (SetParent),
 * the caption drag (ReleaseCapture and SendMessage), window procedure subclassing (SetWindowLong,
 * CallWindowProc), the foreground window, raising and showing (GetForegroundWindow,
 * BringWindowToTop, ShowWindow). Each returns what Win32 returns when there is nothing to act on,
 * so the program goes on; the managed side does the visible work (Controls.Add, Activate, Show). */
#include <dlfcn.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef intptr_t HWND;

HWND SetParent(HWND child, HWND parent) { return 0; }
int ReleaseCapture(void) { return 1; }
intptr_t SendMessage(HWND hwnd, uint32_t msg, intptr_t wparam, intptr_t lparam) { return 0; }
intptr_t SendMessageW(HWND hwnd, uint32_t msg, intptr_t wparam, intptr_t lparam) { return 0; }
intptr_t SendMessageA(HWND hwnd, uint32_t msg, intptr_t wparam, intptr_t lparam) { return 0; }
intptr_t SetWindowLong(HWND hwnd, int index, intptr_t value) { return 0; }
intptr_t SetWindowLongW(HWND hwnd, int index, intptr_t value) { return 0; }
intptr_t CallWindowProc(intptr_t proc, HWND hwnd, uint32_t msg, intptr_t wparam, intptr_t lparam) { return 0; }
intptr_t CallWindowProcW(intptr_t proc, HWND hwnd, uint32_t msg, intptr_t wparam, intptr_t lparam) { return 0; }

typedef unsigned long XID;
typedef struct { int type; void *display; } XErrorEvent;
typedef int (*XErrorHandler)(void *, XErrorEvent *);
static struct
{
    void *(*OpenDisplay)(const char *);
    XID (*DefaultRootWindow)(void *);
    int (*QueryTree)(void *, XID, XID *, XID *, XID **, unsigned int *);
    XID (*InternAtom)(void *, const char *, int);
    int (*GetWindowProperty)(void *, XID, XID, long, long, int, XID, XID *, int *, unsigned long *, unsigned long *, unsigned char **);
    int (*Free)(void *);
    int (*SendEvent)(void *, XID, int, long, void *);
    int (*Flush)(void *);
    XErrorHandler (*SetErrorHandler)(XErrorHandler);
    int (*GetGeometry)(void *, XID, XID *, int *, int *, unsigned int *, unsigned int *, unsigned int *, unsigned int *);
    int (*TranslateCoordinates)(void *, XID, XID, int, int, int *, int *, XID *);
} x;
static void *display;
static XErrorHandler previous;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* A window that goes away while it is looked at is no error of the program's; others go on. */
static int ignore(void *d, XErrorEvent *e) { return d == display || !previous ? 0 : previous(d, e); }

static int opened(void)
{
    void *lib;
    if (display)
        return 1;
    if (!(lib = dlopen("libX11.so.6", RTLD_NOW)))
        return 0;
    *(void **)&x.OpenDisplay = dlsym(lib, "XOpenDisplay");
    *(void **)&x.DefaultRootWindow = dlsym(lib, "XDefaultRootWindow");
    *(void **)&x.QueryTree = dlsym(lib, "XQueryTree");
    *(void **)&x.InternAtom = dlsym(lib, "XInternAtom");
    *(void **)&x.GetWindowProperty = dlsym(lib, "XGetWindowProperty");
    *(void **)&x.Free = dlsym(lib, "XFree");
    *(void **)&x.SendEvent = dlsym(lib, "XSendEvent");
    *(void **)&x.Flush = dlsym(lib, "XFlush");
    *(void **)&x.SetErrorHandler = dlsym(lib, "XSetErrorHandler");
    *(void **)&x.GetGeometry = dlsym(lib, "XGetGeometry");
    *(void **)&x.TranslateCoordinates = dlsym(lib, "XTranslateCoordinates");
    if (!(display = x.OpenDisplay(NULL)))
        return 0;
    previous = x.SetErrorHandler(ignore);
    return 1;
}

/* The property's bytes (freed by the caller with XFree), or NULL when the window has none. */
static unsigned char *property(XID w, const char *name, unsigned long *length)
{
    XID type;
    int format;
    unsigned long after;
    unsigned char *data = NULL;
    if (x.GetWindowProperty(display, w, x.InternAtom(display, name, 0), 0, 4096, 0, 0, &type, &format, length, &after, &data) != 0 || !type)
        return NULL;
    return data;
}

static int titled(XID w, const char *name)
{
    unsigned long length;
    unsigned char *title = property(w, "_NET_WM_NAME", &length);
    int same;
    if (!title && !(title = property(w, "WM_NAME", &length)))
        return 0;
    same = length == strlen(name) && !memcmp(title, name, length);
    x.Free(title);
    return same;
}

static XID find(XID parent, const char *name, int top, int depth)
{
    XID root, up, *children, found = 0;
    unsigned int count, i;
    unsigned long length;
    unsigned char *state;
    if (!x.QueryTree(display, parent, &root, &up, &children, &count))
        return 0;
    for (i = count; i-- > 0 && !found;)
    {
        int kept = top || (state = property(children[i], "WM_STATE", &length)) != NULL;
        if (!top && kept)
            x.Free(state);
        if (kept && titled(children[i], name))
            found = children[i];
        else if (depth > 0 && !kept)
            found = find(children[i], name, 0, depth - 1);
    }
    if (children)
        x.Free(children);
    return found;
}

HWND FindWindowA(const void *cls, const void *name)
{
    XID found = 0;
    pthread_mutex_lock(&lock);
    if (name && opened() && !(found = find(x.DefaultRootWindow(display), name, 0, 3)))
        found = find(x.DefaultRootWindow(display), name, 1, 0);
    pthread_mutex_unlock(&lock);
    return (HWND)found;
}

HWND FindWindow(const void *cls, const void *name) { return FindWindowA(cls, name); }

HWND FindWindowW(const void *cls, const void *name)
{
    const uint16_t *s = name;
    size_t n = 0, i;
    unsigned char *text, *p;
    HWND found;
    if (!s)
        return 0;
    while (s[n])
        n++;
    p = text = malloc(n * 3 + 1);
    for (i = 0; i < n; i++)
    {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80)
            *p++ = c;
        else if (c < 0x800)
            *p++ = 0xC0 | c >> 6, *p++ = 0x80 | (c & 63);
        else if (c < 0x10000)
            *p++ = 0xE0 | c >> 12, *p++ = 0x80 | (c >> 6 & 63), *p++ = 0x80 | (c & 63);
        else
            *p++ = 0xF0 | c >> 18, *p++ = 0x80 | (c >> 12 & 63), *p++ = 0x80 | (c >> 6 & 63), *p++ = 0x80 | (c & 63);
    }
    *p = 0;
    found = FindWindowA(cls, text);
    free(text);
    return found;
}
HWND GetForegroundWindow(void) { return 0; }

/* Asks the window manager to activate the window (_NET_ACTIVE_WINDOW, as a pager does). */
int SetForegroundWindow(HWND hwnd)
{
    struct { int type; unsigned long serial; int sent; void *display; XID window, atom; int format; long data[5]; long pad[12]; } e = { 33 };
    int sent = 0;
    pthread_mutex_lock(&lock);
    if (hwnd && opened())
    {
        e.window = hwnd;
        e.atom = x.InternAtom(display, "_NET_ACTIVE_WINDOW", 0);
        e.format = 32;
        e.data[0] = 2;
        sent = x.SendEvent(display, x.DefaultRootWindow(display), 0, (1L << 19) | (1L << 20), &e) != 0;
        x.Flush(display);
    }
    pthread_mutex_unlock(&lock);
    return sent;
}

/* RECT: left, top, right, bottom. FALSE when there is no such window, as Win32 gives. */
int GetWindowRect(HWND hwnd, int *rect)
{
    XID root, child;
    int left, top, ok = 0;
    unsigned int width, height, border, depth;
    pthread_mutex_lock(&lock);
    if (hwnd && opened() && x.GetGeometry(display, hwnd, &root, &left, &top, &width, &height, &border, &depth)
        && x.TranslateCoordinates(display, hwnd, root, 0, 0, &left, &top, &child))
    {
        rect[0] = left, rect[1] = top, rect[2] = left + (int)width, rect[3] = top + (int)height;
        ok = 1;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}
int BringWindowToTop(HWND hwnd) { return 0; }
int ShowWindow(HWND hwnd, int cmd) { return 0; }
int ShowWindowAsync(HWND hwnd, int cmd) { return 0; }
int GetWindowText(HWND hwnd, void *text, int max) { return 0; }
int GetWindowTextW(HWND hwnd, void *text, int max) { return 0; }
int GetWindowTextA(HWND hwnd, void *text, int max) { return 0; }
