/*
 * Turns Windows pointer messages into touch calls on the draw surface, but only while the drawing
 * type is FreeHand. CreateInstance builds one shared instance on first use. DecodeTouch takes a
 * window message and reads the pointer's details. It maps the screen position into the mouse
 * surface's client coordinates and forwards down, move and up events to the draw surface, passing
 * the device and pointer ids as strings. A count of pointers that are down turns
 * TouchManager.MultiTouchOnOff on at each down and off when the count falls back to zero.
 */
using System.Windows.Forms;
using System;
using System.Drawing;

namespace ZenraNor
{
    public class WinPointer
    {
        public static WinPointer Instance;
        public bool IsAvailable = false;
        public bool Running = false;

        int n = 0;
        int touchCount = 0;

        /// <summary>
        /// Only the first call creates the instance and runs Init; later calls return the same
        /// object.
        /// </summary>
        public static WinPointer CreateInstance()
        {
            if (Instance == null)
            {
                Instance = new WinPointer();
                Instance.Init();
            }
            return Instance;
        }

        private void Init()
        {
        }

        public void Start()
        {
            if (Running) return;
            Running = true;
        }

        public void Stop()
        {
            Running = false;
        }

        /// <summary>
        /// Returns false on every path, including handled pointer messages. For the four pointer
        /// messages, m.Result is set to zero.
        /// </summary>
        public bool DecodeTouch(ref Message m)
        {
            if (CV.DrawVar.MyDrawType != DrawVariable.DrawingType.FreeHand)
                return false;
            n++;
            switch (m.Msg)
            {
                case Win32.WM_POINTERUPDATE:
                case Win32.WM_POINTERDOWN:
                case Win32.WM_POINTERUP:
                case Win32.WM_POINTERLEAVE:
                    // GET_POINTER_ID takes the pointer id from WParam. GetPointerInfo then fills
                    // pinfo with that pointer's position, source device and id.
                    int pointerId = Win32.GET_POINTER_ID(m.WParam);
                    Win32.POINTER_INFO pinfo = new Win32.POINTER_INFO { };
                    if (!Win32.GetPointerInfo(pointerId, ref pinfo))
                        Win32.CheckLastError();
                    switch (m.Msg)
                    {
                        case Win32.WM_POINTERDOWN:
                            OnTouchDownHandler(m.HWnd, pinfo);
                            break;
                        case Win32.WM_POINTERUP:
                            OnTouchUpHandler(m.HWnd, pinfo);
                            break;
                        case Win32.WM_POINTERUPDATE:
                            OnTouchMoveHandler(m.HWnd, pinfo);
                            break;
                        // Leave is accepted with the other pointer messages but forwards nothing.
                        case Win32.WM_POINTERLEAVE:
                            break;
                    }
                    m.Result = IntPtr.Zero;
                    break;
                default:
                    break;
            }
            return false;
        }

        private void OnTouchDownHandler(IntPtr hWnd, Win32.POINTER_INFO pi)
        {
            TouchManager.MultiTouchOnOff = true;
            touchCount++;
            // The pixel location is in screen coordinates, so it is converted to the mouse
            // surface's client space before the draw surface gets it.
            Point pdwn = CV.s_frmMouseSurface.PointToClient(pi.PtPixelLocation.ToPoint());
            CV.s_frmDrawSurface.OnTouchDownHandler(pi.SourceDevice.ToString(), pi.PointerID.ToString(), pdwn.X, pdwn.Y);
        }

        private void OnTouchMoveHandler(IntPtr hWnd, Win32.POINTER_INFO pi)
        {
            Point pmove = CV.s_frmMouseSurface.PointToClient(pi.PtPixelLocation.ToPoint());
            CV.s_frmDrawSurface.OnTouchMoveHandler(pi.SourceDevice.ToString(), pi.PointerID.ToString(), pmove.X, pmove.Y);
        }

        private void OnTouchUpHandler(IntPtr hWnd, Win32.POINTER_INFO pi)
        {
            Point pup = CV.s_frmMouseSurface.PointToClient(pi.PtPixelLocation.ToPoint());
            CV.s_frmDrawSurface.OnTouchUpHandler(pi.SourceDevice.ToString(), pi.PointerID.ToString(), pup.X, pup.Y);
            // An up with no matching down would push the count below zero. Resetting it to zero
            // keeps the next down counting from 1, e.g. 0 → -1 → 0.
            touchCount--;
            if (touchCount <= 0)
            {
                touchCount = 0;
                TouchManager.MultiTouchOnOff = false;
            }
        }

        public override string ToString()
        {
            string s;
            s = ("WinPointer.IsAvailable=" + IsAvailable);
            return s;
        }
    }
}
