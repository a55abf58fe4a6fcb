/*
 * Stand-in for the Windows host calls (user32) that the program makes and Mono lacks. It is not
 * Windows: each entry point answers plainly so the program's code runs on. Windows have no
 * extended styles here but the ones the program sets, there is no touch or pointer device, and
 * no other window can be found. The low-level keyboard hook is called for the X server's keyboard
 * (the X RECORD extension, on a thread of its own), with the keys the hotkeys read. A key is down
 * from when its press passes the hook chain (CallNextHookEx) until its release does, as Windows'
 * key state follows the input the hooks let through.
 * Built by src/ZenraNor.csproj with gcc (-lX11 -lXtst -lpthread); src/App.config maps user32.dll
 * to it.
 */
#include <stdint.h>
#include <pthread.h>
#include <X11/Xlib.h>
#include <X11/Xproto.h>
#include <X11/keysym.h>
#include <X11/extensions/record.h>

typedef intptr_t HANDLE;

#define STYLE_SLOTS 256
static HANDLE style_window[STYLE_SLOTS];
static int style_index[STYLE_SLOTS];
static int style_value[STYLE_SLOTS];

static int find_style(HANDLE hwnd, int index)
{
    for (int i = 0; i < STYLE_SLOTS; i++)
        if (style_window[i] == hwnd && style_index[i] == index)
            return i;
    return -1;
}

/* No digitizer and no other metric the program asks for. */
int GetSystemMetrics(int index) { return 0; }

int GetWindowLong(HANDLE hwnd, int index)
{
    int i = find_style(hwnd, index);
    return i < 0 ? 0 : style_value[i];
}

/* Keeps the value for GetWindowLong and answers the previous one, as Windows does. */
int SetWindowLong(HANDLE hwnd, int index, int value)
{
    int i = find_style(hwnd, index);
    if (i < 0)
        for (i = 0; i < STYLE_SLOTS && style_window[i] != 0; i++)
            ;
    if (i >= STYLE_SLOTS)
        return 0;
    int old = style_window[i] == hwnd ? style_value[i] : 0;
    style_window[i] = hwnd;
    style_index[i] = index;
    style_value[i] = value;
    return old;
}

int SetCursorPos(int x, int y) { return 1; }
int RegisterTouchWindow(HANDLE hwnd, unsigned int flags) { return 0; }
int UnregisterTouchWindow(HANDLE hwnd) { return 1; }
int GetTouchInputInfo(HANDLE input, int count, void *inputs, int size) { return 0; }
void CloseTouchInputHandle(HANDLE input) { }
int GetPointerInfo(int id, void *info) { return 0; }
HANDLE SendMessage(HANDLE hwnd, int msg, HANDLE wparam, HANDLE lparam) { return 0; }
HANDLE GetWindow(HANDLE hwnd, unsigned int cmd) { return 0; }

int GetClassName(HANDLE hwnd, char *name, int max)
{
    if (max > 0)
        name[0] = 0;
    return 0;
}

static unsigned char key_down[256];

/* The high bit tells a key that is down. */
short GetKeyState(int key) { return key >= 0 && key < 256 && key_down[key] ? (short)0x8000 : 0; }

typedef int (*HOOKPROC)(int code, HANDLE wparam, HANDLE lparam);
typedef struct { uint32_t vkCode, scanCode, flags, time; uintptr_t dwExtraInfo; } KBDLLHOOKSTRUCT;

/* The keys passed on, by X keysym: Escape, PrintScreen, ; / [ \ ] ' and the left and right
 * Shift, Ctrl and Alt. */
static const struct { KeySym sym; int vk; } hook_keys[] = {
    { XK_Escape, 0x1B }, { XK_Print, 0x2C }, { XK_semicolon, 0xBA }, { XK_slash, 0xBF },
    { XK_bracketleft, 0xDB }, { XK_backslash, 0xDC }, { XK_bracketright, 0xDD },
    { XK_apostrophe, 0xDE }, { XK_Shift_L, 0xA0 }, { XK_Shift_R, 0xA1 }, { XK_Control_L, 0xA2 },
    { XK_Control_R, 0xA3 }, { XK_Alt_L, 0xA4 }, { XK_Alt_R, 0xA5 } };
static int hook_vk[256], hook_alt;
static HOOKPROC volatile hook_proc;
static Display *hook_ctrl;
static XRecordContext hook_context;

typedef struct { HOOKPROC proc; HANDLE wparam; KBDLLHOOKSTRUCT key; } HOOKCALL;

static void *hook_call(void *data)
{
    HOOKCALL *call = data;
    call->proc(0, call->wparam, (HANDLE)&call->key);
    return NULL;
}

/* A key press or release from any client: the hook gets WM_KEYDOWN or WM_KEYUP, the SYS ones
 * while Alt is down. Each call runs on a thread that ends with it, as Mono waits at its end for
 * a thread that has called into it, and this one waits for the X server. */
static void hook_event(XPointer unused, XRecordInterceptData *d)
{
    xEvent *ev = (xEvent *)d->data;
    HOOKCALL call = { hook_proc };
    pthread_t run;
    int vk = d->category == XRecordFromServer ? hook_vk[ev->u.u.detail] : 0;
    int down = vk && ev->u.u.type == KeyPress;
    if (vk == 0xA4 || vk == 0xA5)
        hook_alt = down ? hook_alt | 1 << (vk & 1) : hook_alt & ~(1 << (vk & 1));
    if (vk && call.proc) {
        call.wparam = (down ? 0x100 : 0x101) | (hook_alt ? 4 : 0);
        call.key = (KBDLLHOOKSTRUCT){ vk, ev->u.u.detail - 8, 0, ev->u.keyButtonPointer.time, 0 };
        if (!pthread_create(&run, NULL, hook_call, &call))
            pthread_join(run, NULL);
    }
    XRecordFreeData(d);
}

static void *hook_run(void *data)
{
    XRecordEnableContext(data, hook_context, hook_event, NULL);
    XCloseDisplay(data);
    return NULL;
}

/* Ends the recording; the thread ends when the call it may be in returns. */
int UnhookWindowsHookEx(HANDLE hook)
{
    if (!hook_ctrl)
        return 0;
    hook_proc = NULL;
    if (hook_context) {
        XRecordDisableContext(hook_ctrl, hook_context);
        XRecordFreeContext(hook_ctrl, hook_context);
    }
    XCloseDisplay(hook_ctrl);
    hook_ctrl = NULL;
    hook_context = 0;
    return 1;
}

/* Only the low-level keyboard hook (13), and one at a time. */
HANDLE SetWindowsHookEx(int id, void *proc, HANDLE module, int thread)
{
    XRecordClientSpec all = XRecordAllClients;
    XRecordRange *range;
    Display *data;
    pthread_t run;
    if (id != 13 || hook_ctrl || !(hook_ctrl = XOpenDisplay(NULL)))
        return 0;
    if ((data = XOpenDisplay(NULL)) && (range = XRecordAllocRange())) {
        range->device_events.first = KeyPress;
        range->device_events.last = KeyRelease;
        hook_context = XRecordCreateContext(hook_ctrl, 0, &all, 1, &range, 1);
        XFree(range);
    }
    for (int i = 0; i < sizeof hook_keys / sizeof *hook_keys; i++)
        hook_vk[XKeysymToKeycode(hook_ctrl, hook_keys[i].sym)] = hook_keys[i].vk;
    XSync(hook_ctrl, False);
    hook_proc = proc;
    if (hook_context && !pthread_create(&run, NULL, hook_run, data))
        return pthread_detach(run), 1;
    if (data)
        XCloseDisplay(data);
    UnhookWindowsHookEx(1);
    return 0;
}

/* lparam is the low-level hook's KBDLLHOOKSTRUCT, whose first field is the virtual key. The left
 * and right Shift, Ctrl and Alt (0xA0..0xA5) also hold the plain key (0x10..0x12) down. */
int CallNextHookEx(HANDLE hook, int code, HANDLE wparam, HANDLE lparam)
{
    int down = wparam == 0x100 || wparam == 0x104, up = wparam == 0x101 || wparam == 0x105;
    if (code < 0 || !lparam || !(down || up))
        return 0;
    int vk = *(int *)lparam & 0xFF;
    key_down[vk] = down;
    if (vk >= 0xA0 && vk <= 0xA5)
        key_down[0x10 + (vk - 0xA0) / 2] = down || key_down[vk ^ 1];
    return 0;
}

HANDLE FindWindow(const void *klass, const void *name) { return 0; }
int ShowWindow(HANDLE hwnd, int cmd) { return 0; }
