/* Stand-in for Windows' user32.dll: a window is an X window on the X server that DISPLAY names,
   and its handle is the X window ID. */
#include <X11/Xlib.h>
#include <X11/extensions/XRes.h>
#include <stdint.h>

static int quiet(Display *d, XErrorEvent *e) { return 0; }

static Display *display(void) {
    static Display *d;
    if (!d) {
        XSetErrorHandler(quiet);
        d = XOpenDisplay(0);
    }
    return d;
}

int IsWindow(void *hwnd) {
    XWindowAttributes a;
    Display *d = display();
    return d && XGetWindowAttributes(d, (Window)(uintptr_t)hwnd, &a) != 0;
}

unsigned GetWindowThreadProcessId(void *hwnd, unsigned *pid) {
    XResClientIdSpec spec = { (XID)(uintptr_t)hwnd, XRES_CLIENT_ID_PID_MASK };
    XResClientIdValue *ids = 0;
    long n = 0, i;
    Display *d = display();
    *pid = 0;
    if (d && XResQueryClientIds(d, 1, &spec, &n, &ids) == Success)
        for (i = 0; i < n; i++)
            if (XResGetClientIdType(&ids[i]) == XRES_CLIENT_ID_PID)
                *pid = XResGetClientPid(&ids[i]);
    XResClientIdsDestroy(n, ids);
    return *pid;
}
