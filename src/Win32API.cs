/*
 * P/Invoke declarations and helpers for user32 and dwmapi: window styles, cursor position, system
 * metrics, DWM composition, Windows 7 touch input and Windows 8 pointer messages, plus Windows
 * version checks. Each struct is laid out sequentially so its fields line up with the native
 * structure it is passed as or read from. A touch handler reads a WM_TOUCH handle with
 * GetTouchInputInfo and then releases it with CloseTouchInputHandle. A pointer handler takes the
 * id from wParam with GET_POINTER_ID, calls GetPointerInfo, and then CheckLastError turns a
 * recorded Win32 error into an exception. The classes hold no state.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// Window, cursor, metrics and composition calls of user32 and dwmapi.
    /// </summary>
    public class API
    {
        public const int WM_NOTIFY = 0x004E;
        public const int EN_REQUESTRESIZE = 0x0701;

        public enum SystemMetrics
        {
            /// <summary>
            /// GetSystemMetrics with this index returns digitizer bit flags rather than a size;
            /// test the result against DigitizerState values with a bitwise AND.
            /// </summary>
            SM_DIGITIZER = 94
        }

        [Flags]
        public enum DigitizerState
        {
            NID_MULTI_INPUT = 0x40
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            /// <summary>
            /// For WM_COPYDATA, cbData counts the bytes at lpData, and dwData is a value the sender
            /// chooses.
            /// </summary>
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct NMHDR
        {
            public IntPtr hwndFrom;
            public IntPtr idFrom;
            /// <summary>
            /// The notification code, compared with values such as EN_REQUESTRESIZE after a
            /// WM_NOTIFY.
            /// </summary>
            public int code;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            public int Width
            {
                // Right and bottom are exclusive, so left 10 and right 110 give a width of 100; a
                // rectangle with right less than left gives a negative width.
                get { return right - left; }
            }

            public int Height
            {
                get { return bottom - top; }
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct REQSIZE
        {
            /// <summary>
            /// NMHDR comes first, so a WM_NOTIFY lParam can be read as NMHDR to check the code
            /// before reading it as REQSIZE.
            /// </summary>
            public NMHDR nmhdr;
            public RECT rect;
        }

        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(int nIndex);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        public static extern bool SetCursorPos(int X, int Y);

        [DllImport("dwmapi.dll", EntryPoint = "DwmIsCompositionEnabled")]
        private static extern int DwmIsCompositionEnabled(out bool enabled);

        /// <summary>
        /// Returns the flag that the native call writes, so callers get a plain bool rather than an
        /// HRESULT.
        /// </summary>
        public static bool DwmIsCompositionEnabled()
        {
            bool enabled;
            DwmIsCompositionEnabled(out enabled);
            return enabled;
        }
    }

    /// <summary>
    /// Windows 7 touch messages (WM_TOUCH).
    /// </summary>
    public class User32
    {
        [Flags]
        public enum TouchWindowFlag : uint
        {
            /// <summary>
            /// TWF_FINETOUCH: asks for touch input without coalescing.
            /// </summary>
            FineTouch = 0x1
        }

        [DllImport("user32.dll")]
        public static extern bool RegisterTouchWindow(IntPtr hWnd, TouchWindowFlag flags);

        [DllImport("user32.dll")]
        public static extern bool UnregisterTouchWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool GetTouchInputInfo(IntPtr hTouchInput, int cInputs, [In, Out] TOUCHINPUT[] pInputs, int cbSize);

        /// <summary>
        /// Pass the WM_TOUCH lParam here once its inputs have been read with GetTouchInputInfo.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern void CloseTouchInputHandle(IntPtr lParam);
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct TOUCHINPUT
    {
        /// <summary>
        /// Touch coordinates are in hundredths of a screen pixel, so 12345 is pixel 123.
        /// </summary>
        public int x;
        public int y;
        public IntPtr hSource;
        public int dwID;
        public int dwFlags;
        public int dwMask;
        public int dwTime;
        public IntPtr dwExtraInfo;
        public int cxContact;
        public int cyContact;
    }

    public class TouchInputMask
    {
        /// <summary>
        /// Bits of dwFlags; test them with a bitwise AND, since more than one can be set.
        /// </summary>
        public const int TOUCHEVENTF_MOVE = 0x0001;
        public const int TOUCHEVENTF_DOWN = 0x0002;
        public const int TOUCHEVENTF_UP = 0x0004;
    }

    /// <summary>
    /// Windows 8 pointer messages and the interaction context.
    /// </summary>
    public class Win32
    {
        public const int WM_POINTERUPDATE = 0x0245;
        public const int WM_POINTERDOWN = 0x0246;
        public const int WM_POINTERUP = 0x0247;
        public const int WM_POINTERLEAVE = 0x024A;

        public static int GET_POINTER_ID(IntPtr wParam)
        {
            // The pointer id is the low 16 bits of wParam, so 0x40050003 gives 3.
            return (int)((long)wParam & 0xFFFF);
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;

            public Point ToPoint()
            {
                return new Point(X, Y);
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINTER_INFO
        {
            public int pointerType;
            public int PointerID;
            public int FrameID;
            public int PointerFlags;
            public IntPtr SourceDevice;
            public IntPtr WindowTarget;
            public POINT PtPixelLocation;
            public POINT PtHimetricLocation;
            public POINT PtPixelLocationRaw;
            public POINT PtHimetricLocationRaw;
            public int Time;
            public int HistoryCount;
            public int InputData;
            public int KeyStates;
            public long PerformanceCount;
            public int ButtonChangeType;
        }

        [Flags]
        public enum INTERACTION_FLAGS
        {
            NONE = 0x00000000,
            /// <summary>
            /// Bit flags that can combine, such as BEGIN with END for an interaction that starts
            /// and ends in one output.
            /// </summary>
            BEGIN = 0x00000001,
            END = 0x00000002,
            INERTIA = 0x00000008
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct INTERACTION_CONTEXT_OUTPUT
        {
            public int Interaction;
            public INTERACTION_FLAGS InteractionFlags;
            public int InputType;
            public float X;
            public float Y;
        }

        /// <summary>
        /// SetLastError lets CheckLastError read the error this call records.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool GetPointerInfo(int pointerId, ref POINTER_INFO pointerInfo);

        public static void CheckLastError()
        {
            // Zero returns without throwing; any other code is thrown as a Win32Exception that
            // carries that code.
            int error = Marshal.GetLastWin32Error();
            if (error != 0)
            {
                throw new System.ComponentModel.Win32Exception(error);
            }
        }
    }

    /// <summary>
    /// The running Windows version.
    /// </summary>
    public class OSInfo
    {
        public static bool IsWindows7
        {
            get
            {
                OperatingSystem os = Environment.OSVersion;
                // Only version 6.1 matches, so Vista (6.0) and Windows 8 (6.2) are both false.
                return os.Platform == PlatformID.Win32NT && os.Version.Major == 6 && os.Version.Minor == 1;
            }
        }

        public static bool IsWindows8
        {
            get
            {
                OperatingSystem os = Environment.OSVersion;
                // True for 6.2 and above, including 6.3 and major versions above 6; a process
                // without a compatibility manifest may see later Windows reported as 6.2, which
                // still counts here.
                return os.Platform == PlatformID.Win32NT && (os.Version.Major > 6 || (os.Version.Major == 6 && os.Version.Minor >= 2));
            }
        }
    }
}

namespace PriviRix
{
    public class GetOSInfo
    {
        public static bool getISWin2000()
        {
            OperatingSystem os = Environment.OSVersion;
            // Only 5.0 matches, so XP (5.1) is false.
            return os.Platform == PlatformID.Win32NT && os.Version.Major == 5 && os.Version.Minor == 0;
        }
    }
}
