/*
 * Stand-in for the Windows host calls (user32) that the program makes and Mono lacks. It is not
 * Windows: each entry point answers plainly so the program's code runs on. Windows have no
 * extended styles here but the ones the program sets, there is no touch or pointer device, the
 * keyboard hook never calls back, and no other window can be found. A key is down from when its
 * press passes the hook chain (CallNextHookEx) until its release does, as Windows' key state
 * follows the input the hooks let through.
 * Built by src/ZenraNor.csproj with gcc; src/App.config maps user32.dll to it.
 */
#include <stdint.h>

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

HANDLE SetWindowsHookEx(int id, void *proc, HANDLE module, int thread) { return 1; }
int UnhookWindowsHookEx(HANDLE hook) { return 1; }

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
