using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The low-level keyboard hook that hands every key press to frmFishEyeMenu.HotKey while the
    /// program runs, so the hotkeys work whichever window has the focus.
    /// </summary>
    public class GlobalKeyboardHook
    {
        private const int WH_KEYBOARD_LL = 13;
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;

        public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential)]
        public struct KeyboardHookStruct
        {
            public int vkCode;
            public int scanCode;
            public int flags;
            public int time;
            public int dwExtraInfo;
        }

        public struct KeyStateInfo
        {
            public bool IsPressed;
        }

        public class KeyboardInfo
        {
            [DllImport("user32.dll")]
            private static extern short GetKeyState(int vKey);

            /// <summary>
            /// The high bit of the state tells a pressed key.
            /// </summary>
            public static KeyStateInfo GetKeyState(Keys key)
            {
                int vkey = key == Keys.Alt ? 0x12 : (int)key;    // VK_MENU
                return new KeyStateInfo { IsPressed = (GetKeyState(vkey) & 0x8000) != 0 };
            }
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);

        [DllImport("user32.dll")]
        private static extern bool UnhookWindowsHookEx(IntPtr idHook);

        [DllImport("user32.dll")]
        private static extern int CallNextHookEx(IntPtr idHook, int nCode, IntPtr wParam, IntPtr lParam);

        private static IntPtr m_HookHandle = IntPtr.Zero;
        // Kept in a field so the garbage collector does not free the callback while it is hooked.
        private static HookProc m_HookProc = null;
        private static Thread m_HookThread;

        public static void InstallHook()
        {
            if (m_HookHandle != IntPtr.Zero)
            {
                return;
            }
            m_HookProc = new HookProc(KeyboardHookProc);
            m_HookThread = Thread.CurrentThread;
            IntPtr module = Marshal.GetHINSTANCE(typeof(GlobalKeyboardHook).Module);
            m_HookHandle = SetWindowsHookEx(WH_KEYBOARD_LL, m_HookProc, module, 0);
        }

        public static void UnInstallHook()
        {
            if (m_HookHandle != IntPtr.Zero)
            {
                UnhookWindowsHookEx(m_HookHandle);
                m_HookHandle = IntPtr.Zero;
            }
        }

        public static int KeyboardHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // The host's stand-in (stubs/winhost.c) calls from a thread of its own, Windows never
            // does: the call runs on the menus' thread, which installed the hook, and a key pressed
            // while the menus are not there (or close) is lost.
            if (Thread.CurrentThread != m_HookThread)
            {
                frmFishEyeMenu menu = CV.s_frmFishEyeMenu;
                try
                {
                    return menu == null ? 0 : (int)menu.Invoke(new HookProc(KeyboardHookProc), nCode, wParam, lParam);
                }
                catch (InvalidOperationException)
                {
                    return 0;
                }
            }
            if (nCode >= 0 && ((int)wParam == WM_KEYDOWN || (int)wParam == WM_SYSKEYDOWN))
            {
                KeyboardHookStruct hookStruct = (KeyboardHookStruct)Marshal.PtrToStructure(lParam, typeof(KeyboardHookStruct));
                if (CV.s_frmFishEyeMenu != null)
                {
                    CV.s_frmFishEyeMenu.HotKey(hookStruct);
                }
            }
            return CallNextHookEx(m_HookHandle, nCode, wParam, lParam);
        }
    }

    /// <summary>
    /// Sends mouse messages to a child window, so a click on a board object reaches the page or
    /// movie that plays inside it.
    /// </summary>
    public class TakeOver
    {
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;
        private const int MK_LBUTTON = 0x0001;

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        private IntPtr m_Handle;

        public TakeOver(int handle)
        {
            m_Handle = new IntPtr(handle);
        }

        private static IntPtr MakeLParam(int x, int y)
        {
            return new IntPtr((y << 16) | (x & 0xFFFF));
        }

        public void SendMouseMove(int x, int y)
        {
            SendMessage(m_Handle, WM_MOUSEMOVE, IntPtr.Zero, MakeLParam(x, y));
        }

        public void SendLeftButtonDown(int x, int y)
        {
            SendMessage(m_Handle, WM_LBUTTONDOWN, new IntPtr(MK_LBUTTON), MakeLParam(x, y));
        }

        public void SendLeftButtonUp(int x, int y)
        {
            SendMessage(m_Handle, WM_LBUTTONUP, IntPtr.Zero, MakeLParam(x, y));
        }
    }
}
