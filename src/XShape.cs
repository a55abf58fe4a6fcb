using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// Stands in for layered and colour-keyed windows where there are none (Mono on X11) with the
    /// X11 SHAPE extension: a window's bounding shape is the part of it that is seen, and also the
    /// part that takes the mouse, so the windows below show and take the clicks everywhere else.
    /// The X display and window come from Mono's X11 driver. Where there is no such driver or
    /// library, the first failure turns it off and the windows stay as they are.
    /// </summary>
    internal static class XShape
    {
        private const int ShapeBounding = 0;
        private const int ShapeInput = 2;
        private const int ShapeSet = 0;
        private const int WS_EX_TRANSPARENT = 0x20;
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        private static bool s_failed;

        /// <summary>True where there is nothing to do (layered windows) or it has failed.</summary>
        private static bool Off
        {
            get { return s_failed || PerPixelAlphaForm.Layered; }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct XRectangle
        {
            public short X, Y;
            public ushort Width, Height;
        }

        /// <summary>
        /// Shows only rects of the form (client coordinates; none hides all of it), and lets the
        /// mouse through everywhere else.
        /// </summary>
        public static void SetBounding(Form form, IList<Rectangle> rects)
        {
            Combine(form, ShapeBounding, rects);
        }

        /// <summary>
        /// Shows only the lines a clear form draws: lines drawn with pen, found by drawing them on a
        /// clear picture of their extent (libgdiplus cannot widen a path).
        /// </summary>
        public static void SetBounding(Form form, GraphicsPath lines, Pen pen)
        {
            if (Off)
            {
                return;
            }
            List<Rectangle> rects = new List<Rectangle>();
            if (lines.PointCount > 0)
            {
                Rectangle box = Rectangle.Ceiling(lines.GetBounds());
                box.Inflate((int)pen.Width + 2, (int)pen.Width + 2);
                using (Bitmap mask = new Bitmap(box.Width, box.Height, PixelFormat.Format32bppArgb))
                {
                    using (Graphics g = Graphics.FromImage(mask))
                    {
                        g.TranslateTransform(-box.X, -box.Y);
                        g.DrawPath(pen, lines);
                    }
                    BitmapData data = mask.LockBits(new Rectangle(Point.Empty, box.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    int[] pixels = new int[data.Stride / 4 * box.Height];
                    Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
                    mask.UnlockBits(data);
                    foreach (Rectangle r in Runs(pixels, data.Stride / 4, box.Width, box.Height, 0))
                    {
                        rects.Add(new Rectangle(r.X + box.X, r.Y + box.Y, r.Width, r.Height));
                    }
                }
            }
            SetBounding(form, rects);
        }

        /// <summary>
        /// Rectangles covering the pixels that are not key, row by row; a run of pixels just under
        /// one of the same columns in the row above lengthens that rectangle.
        /// </summary>
        public static List<Rectangle> Runs(int[] pixels, int stride, int width, int height, int key)
        {
            List<Rectangle> done = new List<Rectangle>();
            Dictionary<long, Rectangle> open = new Dictionary<long, Rectangle>();
            for (int y = 0; y < height; y++)
            {
                Dictionary<long, Rectangle> next = new Dictionary<long, Rectangle>();
                for (int x = 0, row = y * stride; x < width; x++)
                {
                    if (pixels[row + x] == key)
                    {
                        continue;
                    }
                    int x0 = x;
                    while (x + 1 < width && pixels[row + x + 1] != key)
                    {
                        x++;
                    }
                    long columns = ((long)x0 << 32) | (uint)x;
                    Rectangle above;
                    next[columns] = open.TryGetValue(columns, out above) ? new Rectangle(above.X, above.Y, above.Width, above.Height + 1) : new Rectangle(x0, y, x + 1 - x0, 1);
                    open.Remove(columns);
                }
                done.AddRange(open.Values);
                open = next;
            }
            done.AddRange(open.Values);
            return done;
        }

        /// <summary>
        /// A window that Windows shows clear and yet gives all the mouse input to (WS_EX_TRANSPARENT
        /// and not layered: the mouse surface) cannot be had on X11, where a window takes the mouse
        /// only where it is seen. So while it is visible it lies under the windows that own it (the
        /// layers it covers on Windows), and they let the mouse through to it; hidden, it gives them
        /// back their clicks, as on Windows. Other forms are left alone.
        /// </summary>
        public static void CatchInput(Form form)
        {
            if (Off || form is PerPixelAlphaForm)
            {
                return;
            }
            CreateParams cp = (CreateParams)typeof(Control).GetProperty("CreateParams", Any).GetValue(form, null);
            if ((cp.ExStyle & WS_EX_TRANSPARENT) != 0)
            {
                // Hooked once: a handler not yet added is removed without error.
                form.VisibleChanged -= OnCatcherVisibleChanged;
                form.VisibleChanged += OnCatcherVisibleChanged;
                ShowDesktop(form);
                PutUnder(form);
            }
        }

        /// <summary>
        /// Mono takes a form that leaves its owner (its Owner changed or cleared) off the screen:
        /// it puts the form's window under its hidden foster parent, as for a control taken out of
        /// its parent. A top-level form's window is put back on the root window where it was.
        /// </summary>
        public static void KeepOnRoot(Form form)
        {
            if (Off || !form.IsHandleCreated || form.IsDisposed || !form.TopLevel || form.Parent != null)
            {
                return;
            }
            Run(display => XReparentWindow(display, WindowOf(form), XDefaultRootWindow(display), form.Left, form.Top));
        }

        /// <summary>
        /// On Windows the catcher paints nothing and shows what is under it. An X11 window that
        /// paints nothing keeps whatever was last drawn where it is seen (a cleared board would
        /// still show its strokes there), so the X server fills it with the desktop's own
        /// background instead (the root window's: ParentRelative for it and its client window).
        /// </summary>
        private static void ShowDesktop(Form catcher)
        {
            Run(display =>
            {
                foreach (string name in new[] { "WholeWindow", "ClientWindow" })
                {
                    IntPtr window = WindowOf(catcher, name);
                    XSetWindowBackgroundPixmap(display, window, (IntPtr)1);
                    XClearWindow(display, window);
                }
            });
        }

        private static void OnCatcherVisibleChanged(object sender, EventArgs e)
        {
            // Mono maps a TopMost window raised after this event, so this waits for that.
            Form catcher = (Form)sender;
            catcher.BeginInvoke((MethodInvoker)delegate { PutUnder(catcher); });
        }

        private static void PutUnder(Form catcher)
        {
            Form root = catcher;
            while (root.Owner != null)
            {
                root = root.Owner;
            }
            SetUnderInput(root, catcher);
            if (catcher.Visible && root != catcher && root.IsHandleCreated && catcher.IsHandleCreated)
            {
                Run(display => XRestackWindows(display, new[] { WindowOf(root), WindowOf(catcher) }, 2));
            }
        }

        /// <summary>
        /// The windows under the catcher on Windows: its owners and what they own (media windows),
        /// but not the catcher with its own windows nor a dialog. While the catcher is seen they
        /// take no mouse input (no rectangles); else it follows their bounding shape again (null).
        /// </summary>
        private static void SetUnderInput(Form layer, Form catcher)
        {
            if (layer == catcher || layer.Modal)
            {
                return;
            }
            Combine(layer, ShapeInput, catcher.Visible ? new Rectangle[0] : null);
            foreach (Form owned in layer.OwnedForms)
            {
                SetUnderInput(owned, catcher);
            }
        }

        /// <summary>Sets one shape of the form's window to rects; null removes that shape.</summary>
        private static void Combine(Form form, int kind, IList<Rectangle> rects)
        {
            if (Off || !form.IsHandleCreated || form.IsDisposed)
            {
                return;
            }
            if (rects == null)
            {
                Run(display => XShapeCombineMask(display, WindowOf(form), kind, 0, 0, IntPtr.Zero, ShapeSet));
                return;
            }
            XRectangle[] xr = new XRectangle[rects.Count];
            for (int i = 0; i < xr.Length; i++)
            {
                xr[i] = new XRectangle { X = (short)rects[i].X, Y = (short)rects[i].Y, Width = (ushort)rects[i].Width, Height = (ushort)rects[i].Height };
            }
            Run(display => XShapeCombineRectangles(display, WindowOf(form), kind, 0, 0, xr, xr.Length, ShapeSet, 0));
        }

        /// <summary>
        /// An X window Mono made for the form: by default its whole window, frame included;
        /// "ClientWindow" is the one inside it.
        /// </summary>
        private static IntPtr WindowOf(Form form, string name = "WholeWindow")
        {
            object hwnd = typeof(Control).Assembly.GetType("System.Windows.Forms.Hwnd", true).GetMethod("ObjectFromHandle", Any).Invoke(null, new object[] { form.Handle });
            IntPtr window = (IntPtr)hwnd.GetType().GetProperty(name, Any).GetValue(hwnd, null);
            if (window == IntPtr.Zero)
            {
                throw new PlatformNotSupportedException();
            }
            return window;
        }

        /// <summary>
        /// Runs Xlib calls on Mono's display under Mono's Xlib lock, then waits until the server
        /// has done them, so the Expose events they cause are queued; any failure turns this class off.
        /// </summary>
        private static void Run(Action<IntPtr> call)
        {
            try
            {
                Type x11 = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11", true);
                IntPtr display = (IntPtr)x11.GetField("DisplayHandle", Any).GetValue(null);
                if (display == IntPtr.Zero)
                {
                    throw new PlatformNotSupportedException();
                }
                lock (x11.GetField("XlibLock", Any).GetValue(null))
                {
                    call(display);
                    XSync(display, false);
                }
            }
            catch (Exception)
            {
                s_failed = true;
            }
        }

        [DllImport("libXext.so.6")]
        private static extern void XShapeCombineRectangles(IntPtr display, IntPtr window, int kind, int x, int y, XRectangle[] rectangles, int count, int op, int ordering);

        [DllImport("libXext.so.6")]
        private static extern void XShapeCombineMask(IntPtr display, IntPtr window, int kind, int x, int y, IntPtr pixmap, int op);

        [DllImport("libX11.so.6")]
        private static extern int XRestackWindows(IntPtr display, IntPtr[] windows, int count);

        [DllImport("libX11.so.6")]
        private static extern int XSync(IntPtr display, bool discard);

        [DllImport("libX11.so.6")]
        private static extern int XReparentWindow(IntPtr display, IntPtr window, IntPtr parent, int x, int y);

        [DllImport("libX11.so.6")]
        private static extern IntPtr XDefaultRootWindow(IntPtr display);

        [DllImport("libX11.so.6")]
        private static extern int XSetWindowBackgroundPixmap(IntPtr display, IntPtr window, IntPtr pixmap);

        [DllImport("libX11.so.6")]
        private static extern int XClearWindow(IntPtr display, IntPtr window);
    }
}
