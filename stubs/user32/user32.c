/*
 * Stands in for user32.dll's SendInput (Windows) for the foot-mouse plug-in under Mono on Linux.
 * Replays the mouse button presses and releases into the X display through XTest; libX11.so.6 and
 * libXtst.so.6 are opened with dlopen, so no -dev packages are needed.
 *
 * Build (the plug-in's csproj does this after each build on Linux):
 *     gcc -shared -fPIC -O2 -o libuser32.so user32.c -ldl
 * Place libuser32.so BESIDE the plug-in DLL only: Mono probes the folder of the assembly that declares
 * the import. Never put it on the library path: Mono's own Windows Forms imports the name user32.
 * If USER32_STANDIN_LOG names a file, every mouse input is appended to it.
 */
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define INPUT_MOUSE 0
#define MOUSEEVENTF_LEFTDOWN 0x0002
#define MOUSEEVENTF_LEFTUP 0x0004
#define MOUSEEVENTF_RIGHTDOWN 0x0008
#define MOUSEEVENTF_RIGHTUP 0x0010

typedef void *(*XOpenDisplayFn)(const char *);
typedef int (*XFlushFn)(void *);
typedef int (*XTestFakeButtonEventFn)(void *, unsigned int, int, unsigned long);

static void *display;
static XFlushFn xFlush;
static XTestFakeButtonEventFn xTestFakeButtonEvent;

static int open_display(void)
{
    void *x11, *xtst;
    XOpenDisplayFn xOpenDisplay;

    if (display != NULL)
        return 1;
    x11 = dlopen("libX11.so.6", RTLD_NOW | RTLD_GLOBAL);
    xtst = dlopen("libXtst.so.6", RTLD_NOW | RTLD_GLOBAL);
    if (x11 == NULL || xtst == NULL)
        return 0;
    xOpenDisplay = (XOpenDisplayFn)dlsym(x11, "XOpenDisplay");
    xFlush = (XFlushFn)dlsym(x11, "XFlush");
    xTestFakeButtonEvent = (XTestFakeButtonEventFn)dlsym(xtst, "XTestFakeButtonEvent");
    if (xOpenDisplay == NULL || xFlush == NULL || xTestFakeButtonEvent == NULL)
        return 0;
    display = xOpenDisplay(NULL);
    return display != NULL;
}

static void log_input(unsigned int flags, int dx, int dy)
{
    const char *path = getenv("USER32_STANDIN_LOG");
    FILE *file;

    if (path == NULL || *path == '\0')
        return;
    file = fopen(path, "a");
    if (file == NULL)
        return;
    fprintf(file, "SendInput mouse flags=0x%04x dx=%d dy=%d\n", flags, dx, dy);
    fclose(file);
}

/* INPUT as winuser.h lays it out: the union follows the type at its own alignment, after 4 bytes
   in a 32-bit process and after 8 in a 64-bit one, where ULONG_PTR is 8 bytes wide. */
typedef struct { int dx, dy; unsigned int mouseData, dwFlags, time; uintptr_t dwExtraInfo; } MOUSEINPUT;
typedef struct { unsigned short wVk, wScan; unsigned int dwFlags, time; uintptr_t dwExtraInfo; } KEYBDINPUT;
typedef struct { unsigned int uMsg; unsigned short wParamL, wParamH; } HARDWAREINPUT;
typedef struct { unsigned int type; union { MOUSEINPUT mi; KEYBDINPUT ki; HARDWAREINPUT hi; } u; } INPUT;

/* Returns the count injected; as SendInput, none when cbSize is not the size of INPUT. */
unsigned int SendInput(unsigned int nInputs, const INPUT *pInputs, int cbSize)
{
    unsigned int i, sent = 0;

    if (cbSize != (int)sizeof(INPUT))
        return 0;
    for (i = 0; i < nInputs; i++)
    {
        const MOUSEINPUT *mouse = &pInputs[i].u.mi;
        unsigned int flags = mouse->dwFlags;

        if (pInputs[i].type != INPUT_MOUSE)
            continue;
        log_input(flags, mouse->dx, mouse->dy);
        if (!open_display())
            continue;
        if (flags & MOUSEEVENTF_LEFTDOWN) xTestFakeButtonEvent(display, 1, 1, 0);
        if (flags & MOUSEEVENTF_LEFTUP) xTestFakeButtonEvent(display, 1, 0, 0);
        if (flags & MOUSEEVENTF_RIGHTDOWN) xTestFakeButtonEvent(display, 3, 1, 0);
        if (flags & MOUSEEVENTF_RIGHTUP) xTestFakeButtonEvent(display, 3, 0, 0);
        xFlush(display);
        sent++;
    }
    return sent;
}
