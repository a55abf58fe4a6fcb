// Stand-in for SharpDX's raw input module (namespace SharpDX.RawInput). It is not the real
// library: raw input comes from devices such as the pen board, and there are none here, so
// MouseInput is never raised. It holds only what PBTouch uses.
using System;

namespace SharpDX.RawInput
{
    /// <summary>
    /// The buttons' state changes of a raw mouse report. PBTouch reads it only as raw bits
    /// (0x1 pressed, 0x2 released), so no names are given here.
    /// </summary>
    [Flags]
    public enum MouseButtonFlags
    {
    }

    /// <summary>
    /// Raw input from the devices; with no device present nothing ever arrives.
    /// </summary>
    public static class Device
    {
        // Never raised: there is no device to report.
        public static event EventHandler<MouseInputEventArgs> MouseInput;
    }

    /// <summary>
    /// One raw mouse report: the reporting device's handle and name, absolute X and Y in 0 to
    /// 65535, and the button changes.
    /// </summary>
    public class MouseInputEventArgs : EventArgs
    {
        public MouseButtonFlags ButtonFlags { get; private set; }

        public IntPtr Device { get; private set; }

        public string Name { get; private set; }

        public int X { get; private set; }

        public int Y { get; private set; }
    }
}
