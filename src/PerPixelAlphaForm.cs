using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// A borderless window whose whole face is a 32-bit picture with per-pixel alpha. Where the host
    /// has layered windows (Windows), SetBitmap hands the picture to UpdateLayeredWindow, which also
    /// sizes the window to it and lets clicks through fully transparent pixels. Where it has none
    /// (Mono: user32 goes to the stand-in, which lacks UpdateLayeredWindow), the picture is painted
    /// as the form's face over the transparency key colour, and pixels that are (nearly) fully
    /// transparent become that key, so the form is still seen; on X11 the window is then shaped to
    /// the other pixels (XShape), so the key shows what lies below and lets clicks through there.
    /// </summary>
    public class PerPixelAlphaForm : Form
    {
        /// <summary>
        /// The colour that stands for "no pixel": the program's own transparent colour (see
        /// FontVariable.TransBrush). Overlay forms that are not layered use it as BackColor and
        /// TransparencyKey.
        /// </summary>
        public static readonly Color KeyColor = Color.FromArgb(33, 0, 33);

        private static int s_layered = -1;

        /// <summary>The picture painted as the face where there are no layered windows.</summary>
        private Bitmap m_face;

        /// <summary>The face's visible pixels as rectangles, the window's shape on X11.</summary>
        private List<Rectangle> m_shape = new List<Rectangle>();

        public PerPixelAlphaForm()
        {
            // A layered window shows only its picture; a border would be drawn over it.
            FormBorderStyle = FormBorderStyle.None;
            if (!Layered)
            {
                SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
                BackColor = KeyColor;
                TransparencyKey = KeyColor;
            }
        }

        /// <summary>
        /// True when the host has layered windows. Asked once: a call with no window fails quietly
        /// on Windows and throws where user32 has no such entry point.
        /// </summary>
        public static bool Layered
        {
            get
            {
                if (s_layered < 0)
                {
                    try
                    {
                        int blend = 0;
                        UpdateLayeredWindow(IntPtr.Zero, IntPtr.Zero, null, null, IntPtr.Zero, null, 0, ref blend, 0);
                        s_layered = 1;
                    }
                    catch (Exception)
                    {
                        s_layered = 0;
                    }
                }
                return s_layered == 1;
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                if (Layered)
                {
                    cp.ExStyle |= WS_EX_LAYERED;
                }
                return cp;
            }
        }

        public void SetBitmap(Bitmap bitmap)
        {
            SetBitmap(bitmap, 255);
        }

        /// <summary>
        /// Puts the picture on the window as its face, at the window's location and with the
        /// picture's size; opacity scales every pixel's alpha (0 shows nothing). The caller keeps
        /// the bitmap and may change or dispose it afterwards.
        /// </summary>
        public void SetBitmap(Bitmap bitmap, byte opacity)
        {
            if (Layered)
            {
                SetLayeredBitmap(bitmap, opacity);
                return;
            }
            Bitmap face = MakeFace(bitmap, opacity, out m_shape);
            Bitmap old = m_face;
            m_face = face;
            if (ClientSize != face.Size)
            {
                ClientSize = face.Size;
            }
            XShape.SetBounding(this, m_shape);
            Invalidate();
            if (old != null)
            {
                old.Dispose();
            }
        }

        private void SetLayeredBitmap(Bitmap bitmap, byte opacity)
        {
            IntPtr screenDc = GetDC(IntPtr.Zero);
            IntPtr memDc = CreateCompatibleDC(screenDc);
            IntPtr hBitmap = IntPtr.Zero;
            IntPtr oldBitmap = IntPtr.Zero;
            try
            {
                hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));
                oldBitmap = SelectObject(memDc, hBitmap);
                int[] size = { bitmap.Width, bitmap.Height };
                int[] source = { 0, 0 };
                int[] topPos = { Left, Top };
                // BLENDFUNCTION: AC_SRC_OVER, no flags, the constant alpha, AC_SRC_ALPHA.
                int blend = (opacity << 16) | (1 << 24);
                UpdateLayeredWindow(Handle, screenDc, topPos, size, memDc, source, 0, ref blend, ULW_ALPHA);
            }
            finally
            {
                ReleaseDC(IntPtr.Zero, screenDc);
                if (hBitmap != IntPtr.Zero)
                {
                    SelectObject(memDc, oldBitmap);
                    DeleteObject(hBitmap);
                }
                DeleteDC(memDc);
            }
        }

        /// <summary>
        /// The face without layered windows: each pixel blended over the key colour, and those whose
        /// alpha after opacity is under 16 (about 6%) left as the key. So a layer drawn at opacity
        /// 0 or 1 only to catch the mouse shows nothing (on X11 it lets the mouse through as well,
        /// as a window there takes the mouse only where it is seen). shape gets the other pixels.
        /// </summary>
        private static Bitmap MakeFace(Bitmap bitmap, byte opacity, out List<Rectangle> shape)
        {
            Bitmap face = new Bitmap(Math.Max(1, bitmap.Width), Math.Max(1, bitmap.Height), PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(face))
            {
                g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                g.DrawImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height), 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel);
            }
            Rectangle rect = new Rectangle(Point.Empty, face.Size);
            BitmapData data = face.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            int[] pixels = new int[data.Stride / 4 * data.Height];
            Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            int key = KeyColor.ToArgb();
            for (int i = 0; i < pixels.Length; i++)
            {
                int p = pixels[i];
                int a = ((p >> 24) & 0xFF) * opacity / 255;
                if (a < 16)
                {
                    pixels[i] = key;
                    continue;
                }
                int r = (((p >> 16) & 0xFF) * a + KeyColor.R * (255 - a)) / 255;
                int gr = (((p >> 8) & 0xFF) * a + KeyColor.G * (255 - a)) / 255;
                int b = ((p & 0xFF) * a + KeyColor.B * (255 - a)) / 255;
                int c = unchecked((int)0xFF000000) | (r << 16) | (gr << 8) | b;
                // A blended pixel that lands on the key by chance must stay visible.
                pixels[i] = c == key ? c + 1 : c;
            }
            Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            face.UnlockBits(data);
            shape = XShape.Runs(pixels, data.Stride / 4, face.Width, face.Height, key);
            return face;
        }

        /// <summary>
        /// Without layered windows the host may also not keep owned windows above their owner
        /// (X11 stacks by the order windows are shown), so a face shown after the layers it owns
        /// would hide them: they are raised above it again, in the order they own each other.
        /// Mono maps a TopMost window raised after this event, so the raising waits for that.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Layered && Visible)
            {
                BeginInvoke((MethodInvoker)delegate
                {
                    if (!IsDisposed && Visible)
                    {
                        RaiseOwned(this);
                    }
                });
            }
        }

        /// <summary>
        /// Raises the visible windows owner owns, each followed by the visible ones those own; a
        /// clear window that takes the mouse then goes under its owners again (XShape.CatchInput).
        /// </summary>
        internal static void RaiseOwned(Form owner)
        {
            foreach (Form owned in owner.OwnedForms)
            {
                if (owned.Visible)
                {
                    owned.BringToFront();
                    XShape.CatchInput(owned);
                }
                // A hidden window's own windows still go above the layers under it.
                RaiseOwned(owned);
            }
        }

        /// <summary>
        /// Keeps an overlay window off the taskbar and out of Alt+Tab, as the first commit's
        /// surfaces do in OnLoad: a tool window, not an app window.
        /// </summary>
        internal static void MakeToolWindow(Form form)
        {
            API.SetWindowLong(form.Handle, GWL_EXSTYLE, (API.GetWindowLong(form.Handle, GWL_EXSTYLE) | WS_EX_TOOLWINDOW) & ~WS_EX_APPWINDOW);
        }

        /// <summary>Mono raises this when the form leaves its owner (see XShape.KeepOnRoot).</summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            XShape.KeepOnRoot(this);
        }

        /// <summary>Like a layered window, the window shows nothing before its first face.</summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!Layered)
            {
                XShape.SetBounding(this, m_shape);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_face != null)
            {
                e.Graphics.DrawImageUnscaled(m_face, 0, 0);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_face != null)
            {
                m_face.Dispose();
                m_face = null;
            }
            base.Dispose(disposing);
        }

        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_TOOLWINDOW = 0x80;
        private const int WS_EX_APPWINDOW = 0x40000;
        private const int WS_EX_LAYERED = 0x80000;
        private const int ULW_ALPHA = 2;

        [DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
        private static extern bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, int[] pptDst, int[] psize, IntPtr hdcSrc, int[] pptSrc, int crKey, ref int pblend, int dwFlags);

        [DllImport("user32.dll", ExactSpelling = true)]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll", ExactSpelling = true)]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll", ExactSpelling = true)]
        private static extern IntPtr CreateCompatibleDC(IntPtr hDC);

        [DllImport("gdi32.dll", ExactSpelling = true)]
        private static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll", ExactSpelling = true)]
        private static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

        [DllImport("gdi32.dll", ExactSpelling = true)]
        private static extern bool DeleteObject(IntPtr hObject);
    }
}
