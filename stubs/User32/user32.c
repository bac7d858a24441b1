/* Stand-in for user32.dll on Linux (not the maker's code). Under Mono the windows are Mono's own
 * (System.Windows.Forms draws them on X11), so the Win32 window calls the client makes have no
 * native window to act on: reparenting (SetParent), the caption drag (ReleaseCapture and
 * SendMessage), window procedure subclassing (SetWindowLong, CallWindowProc), finding, raising
 * and showing windows. Each returns what Win32 returns when there is nothing to act on, so the
 * program goes on; the managed side does the visible work (Controls.Add, Activate, Show). */
#include <stdint.h>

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
HWND FindWindow(const void *cls, const void *name) { return 0; }
HWND FindWindowW(const void *cls, const void *name) { return 0; }
HWND FindWindowA(const void *cls, const void *name) { return 0; }
HWND GetForegroundWindow(void) { return 0; }
int SetForegroundWindow(HWND hwnd) { return 0; }
int BringWindowToTop(HWND hwnd) { return 0; }
int ShowWindow(HWND hwnd, int cmd) { return 0; }
int ShowWindowAsync(HWND hwnd, int cmd) { return 0; }
int GetWindowText(HWND hwnd, void *text, int max) { return 0; }
int GetWindowTextW(HWND hwnd, void *text, int max) { return 0; }
int GetWindowTextA(HWND hwnd, void *text, int max) { return 0; }
