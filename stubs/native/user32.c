/* Stand-in for user32's window functions over the stand-in desktop, for Mono on Linux. The desktop's windows
   (handle, parent, class name) are added by the Window-Eyes stand-in with DesktopAddWindow; win-event hooks are
   called by NotifyWinEvent, as Windows calls them when a window raises an event. GetWindowRect is that of a real
   X11 window (Mono's Control.Handle is its X11 id). */
#include <stdint.h>
#include <string.h>
#include <X11/Xlib.h>

typedef void (*WINEVENTPROC)(void *hook, uint32_t event, void *hwnd, int32_t idObject, int32_t idChild, uint32_t thread, uint32_t time);

#define MAX_WINDOWS 256
#define MAX_HOOKS 16
#define GW_HWNDFIRST 0

static struct { void *hwnd, *parent; char className[256]; } windows[MAX_WINDOWS];
static int windowCount;
static struct { uint32_t min, max; WINEVENTPROC proc; } hooks[MAX_HOOKS];

void DesktopAddWindow(void *hwnd, void *parent, const char *className)
{
    if (windowCount == MAX_WINDOWS) return;
    windows[windowCount].hwnd = hwnd;
    windows[windowCount].parent = parent;
    strncpy(windows[windowCount].className, className, sizeof windows[0].className - 1);
    windowCount++;
}

static int Find(void *hwnd)
{
    for (int i = 0; i < windowCount; i++)
        if (windows[i].hwnd == hwnd) return i;
    return -1;
}

/* the class name as UTF-8 (Mono marshals CharSet.Auto as UTF-8 on Linux); the length copied, 0 for no window */
int GetClassName(void *hwnd, char *className, int maxCount)
{
    int i = Find(hwnd);
    if (i < 0 || maxCount <= 0) return 0;
    strncpy(className, windows[i].className, maxCount - 1);
    className[maxCount - 1] = 0;
    return (int)strlen(className);
}

void *GetParent(void *hwnd)
{
    int i = Find(hwnd);
    return i < 0 ? 0 : windows[i].parent;
}

/* GW_HWNDFIRST: the first window that has the same parent */
void *GetWindow(void *hwnd, uint32_t cmd)
{
    int i = Find(hwnd);
    if (i < 0 || cmd != GW_HWNDFIRST) return 0;
    for (int j = 0; j < windowCount; j++)
        if (windows[j].parent == windows[i].parent) return windows[j].hwnd;
    return 0;
}

void *SetWinEventHook(uint32_t eventMin, uint32_t eventMax, void *hmod, WINEVENTPROC proc, uint32_t idProcess, uint32_t idThread, uint32_t flags)
{
    for (int i = 0; i < MAX_HOOKS; i++)
        if (!hooks[i].proc) {
            hooks[i].min = eventMin;
            hooks[i].max = eventMax;
            hooks[i].proc = proc;
            return (void *)(intptr_t)(i + 1);
        }
    return 0;
}

int UnhookWinEvent(void *hook)
{
    intptr_t i = (intptr_t)hook - 1;
    if (i < 0 || i >= MAX_HOOKS || !hooks[i].proc) return 0;
    hooks[i].proc = 0;
    return 1;
}

void NotifyWinEvent(uint32_t event, void *hwnd, int32_t idObject, int32_t idChild)
{
    for (int i = 0; i < MAX_HOOKS; i++)
        if (hooks[i].proc && event >= hooks[i].min && event <= hooks[i].max)
            hooks[i].proc((void *)(intptr_t)(i + 1), event, hwnd, idObject, idChild, 0, 0);
}

static int IgnoreXError(Display *display, XErrorEvent *error) { return 0; }

/* the window's rectangle on the screen: left, top, right, bottom; 0 when it is no X11 window */
int GetWindowRect(void *hwnd, int32_t *rect)
{
    Display *display = XOpenDisplay(NULL);
    XWindowAttributes attributes;
    Window child;
    int x, y, ok = 0;
    if (!display) return 0;
    XErrorHandler old = XSetErrorHandler(IgnoreXError);
    if (XGetWindowAttributes(display, (Window)hwnd, &attributes)
        && XTranslateCoordinates(display, (Window)hwnd, attributes.root, 0, 0, &x, &y, &child)) {
        rect[0] = x;
        rect[1] = y;
        rect[2] = x + attributes.width;
        rect[3] = y + attributes.height;
        ok = 1;
    }
    XSync(display, False);
    XSetErrorHandler(old);
    XCloseDisplay(display);
    return ok;
}
