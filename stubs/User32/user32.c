/* Stand-in for user32.dll's window calls on Linux (not the maker's code): the programs find each
 * other's windows by title, bring them forward and show them through [DllImport("user32.dll")],
 * and Mono loads this library for that name (user32.dll.config). Windows are the X11 windows of
 * the display in DISPLAY (libX11 is opened at run time); a handle is an X window id. A WinForms
 * window under Mono is a child of its top-level window, which carries the title: calls on a
 * handle act on its top-level window. X11 windows have no window procedure to replace and no
 * messages to send, so SetWindowLong keeps nothing and SendMessage and CallWindowProc answer 0. */
#include <dlfcn.h>
#include <stdlib.h>
#include <string.h>

typedef unsigned long XID;
typedef struct _Display Display;
typedef struct { int type; unsigned long serial; int send_event; Display *display; XID window; long pad[20]; } XEvent;
typedef int (*ErrorHandler)(Display *, void *);

static struct
{
    void *lib;
    Display *(*OpenDisplay)(const char *);
    int (*CloseDisplay)(Display *);
    XID (*DefaultRootWindow)(Display *);
    int (*QueryTree)(Display *, XID, XID *, XID *, XID **, unsigned int *);
    int (*FetchName)(Display *, XID, char **);
    int (*Free)(void *);
    int (*MapRaised)(Display *, XID);
    int (*UnmapWindow)(Display *, XID);
    int (*RaiseWindow)(Display *, XID);
    int (*SetInputFocus)(Display *, XID, int, unsigned long);
    int (*Sync)(Display *, int);
    ErrorHandler (*SetErrorHandler)(ErrorHandler);
} x;

static int load(void)
{
    if (x.lib) return 1;
    void *lib = dlopen("libX11.so.6", RTLD_NOW | RTLD_GLOBAL);
    if (!lib) return 0;
    x.OpenDisplay = dlsym(lib, "XOpenDisplay");
    x.CloseDisplay = dlsym(lib, "XCloseDisplay");
    x.DefaultRootWindow = dlsym(lib, "XDefaultRootWindow");
    x.QueryTree = dlsym(lib, "XQueryTree");
    x.FetchName = dlsym(lib, "XFetchName");
    x.Free = dlsym(lib, "XFree");
    x.MapRaised = dlsym(lib, "XMapRaised");
    x.UnmapWindow = dlsym(lib, "XUnmapWindow");
    x.RaiseWindow = dlsym(lib, "XRaiseWindow");
    x.SetInputFocus = dlsym(lib, "XSetInputFocus");
    x.Sync = dlsym(lib, "XSync");
    x.SetErrorHandler = dlsym(lib, "XSetErrorHandler");
    x.lib = lib;
    return 1;
}

/* A handle that is no window any more must not end the process (Xlib's default on an error). */
static int ignore_error(Display *d, void *e) { (void)d; (void)e; return 0; }

static Display *open_display(ErrorHandler *previous)
{
    if (!load() || !getenv("DISPLAY")) return NULL;
    Display *d = x.OpenDisplay(NULL);
    if (d) *previous = x.SetErrorHandler(ignore_error);
    return d;
}

static void close_display(Display *d, ErrorHandler previous)
{
    x.Sync(d, 0);
    x.SetErrorHandler(previous);
    x.CloseDisplay(d);
}

/* The window among the top-level windows (children of the root) whose title is title. */
static XID find_top(Display *d, const char *title)
{
    XID root, parent, *children = NULL, found = 0;
    unsigned int count = 0;
    if (!x.QueryTree(d, x.DefaultRootWindow(d), &root, &parent, &children, &count)) return 0;
    for (unsigned int i = count; i-- > 0 && !found;)
    {
        char *name = NULL;
        if (x.FetchName(d, children[i], &name) && name)
        {
            if (strcmp(name, title) == 0) found = children[i];
            x.Free(name);
        }
    }
    if (children) x.Free(children);
    return found;
}

/* The top-level window that holds the window w. */
static XID top_of(Display *d, XID w)
{
    XID rootwin = x.DefaultRootWindow(d);
    for (int depth = 0; depth < 32; depth++)
    {
        XID root, parent, *children = NULL;
        unsigned int count = 0;
        if (!x.QueryTree(d, w, &root, &parent, &children, &count)) return 0;
        if (children) x.Free(children);
        if (parent == rootwin || parent == 0) return w;
        w = parent;
    }
    return w;
}

int FindWindow(const char *className, const char *windowName)
{
    (void)className;
    if (!windowName) return 0;
    ErrorHandler previous;
    Display *d = open_display(&previous);
    if (!d) return 0;
    XID w = find_top(d, windowName);
    close_display(d, previous);
    return (int)w;
}

int SetForegroundWindow(int hWnd)
{
    ErrorHandler previous;
    Display *d = open_display(&previous);
    if (!d) return 0;
    XID w = top_of(d, (XID)(unsigned int)hWnd);
    if (w)
    {
        x.RaiseWindow(d, w);
        x.SetInputFocus(d, w, 1 /* RevertToPointerRoot */, 0 /* CurrentTime */);
    }
    close_display(d, previous);
    return w != 0;
}

/* SW_HIDE (0) unmaps the window; any other command shows and raises it. Returns whether it was
 * found. */
int ShowWindow(int hWnd, int nCmdShow)
{
    ErrorHandler previous;
    Display *d = open_display(&previous);
    if (!d) return 0;
    XID w = top_of(d, (XID)(unsigned int)hWnd);
    if (w)
    {
        if (nCmdShow == 0) x.UnmapWindow(d, w);
        else x.MapRaised(d, w);
    }
    close_display(d, previous);
    return w != 0;
}

int SetWindowLong(void *hWnd, int nIndex, int dwNewLong) { (void)hWnd; (void)nIndex; (void)dwNewLong; return 0; }

int CallWindowProc(int lpPrevWndFunc, int hWnd, int msg, void *wParam, void *lParam)
{
    (void)lpPrevWndFunc; (void)hWnd; (void)msg; (void)wParam; (void)lParam;
    return 0;
}

int SendMessage(void *hWnd, int msg, int wParam, int lParam) { (void)hWnd; (void)msg; (void)wParam; (void)lParam; return 0; }

int ReleaseCapture(void) { return 1; }
