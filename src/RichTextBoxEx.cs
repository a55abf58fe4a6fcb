using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// A rich text box that can render its text to a picture file, the face of a CTextBox.
    /// </summary>
    public class RichTextBoxEx : RichTextBox
    {
        private const int WM_USER = 0x400;
        private const int EM_FORMATRANGE = WM_USER + 57;

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct FORMATRANGE
        {
            public IntPtr hdc;
            public IntPtr hdcTarget;
            public RECT rc;
            public RECT rcPage;
            public int cpMin;
            public int cpMax;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref FORMATRANGE lParam);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Renders the text as it is laid out here and saves it as a PNG file in the temp folder,
        /// cropped to the text with a 4-pixel margin; returns the file's path, or null for no text.
        /// Without word wrap (auto size) the text is as wide as its longest line; with word wrap it
        /// wraps at this box's width. Unless keepBackground, the BackColor around the letters is
        /// made transparent.
        /// </summary>
        public string RTFtoEMF(bool keepBackground)
        {
            using (Bitmap bmp = RenderText(keepBackground))
            {
                if (bmp == null)
                    return null;
                string path = Path.Combine(Path.GetTempPath(), "RTF" + Guid.NewGuid().ToString("N") + ".png");
                bmp.Save(path, ImageFormat.Png);
                return path;
            }
        }

        /// <summary>The text rendered and cropped as RTFtoEMF saves it, or null for no text.</summary>
        private Bitmap RenderText(bool keepBackground)
        {
            if (TextLength == 0)
                return null;
            using (RichTextBoxEx box = new RichTextBoxEx())
            {
                box.BorderStyle = BorderStyle.None;
                box.ScrollBars = RichTextBoxScrollBars.None;
                box.WordWrap = WordWrap;
                box.BackColor = BackColor;
                box.Font = Font;
                box.Size = new Size(WordWrap ? Math.Max(20, Width) : 10000, 10000);
                box.CreateControl();
                IntPtr handle = box.Handle;
                box.Rtf = Rtf;
                // The laid-out text ends before the furthest character; a margin covers its own
                // width and height, and the picture is cropped to the letters below.
                int right = 0, bottom = 0;
                for (int i = 0; i < box.TextLength; i++)
                {
                    Point p = box.GetPositionFromCharIndex(i);
                    right = Math.Max(right, p.X);
                    bottom = Math.Max(bottom, p.Y);
                }
                int margin = Math.Max(200, Font.Height * 4);
                Size size = new Size(WordWrap ? box.Width : Math.Min(10000, right + margin), Math.Min(10000, bottom + margin));
                box.Size = size;
                Bitmap full = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(full))
                {
                    g.Clear(BackColor);
                }
                if (!FormatRange(box, full))
                {
                    box.DrawToBitmap(full, new Rectangle(Point.Empty, size));
                }
                Bitmap cropped = Crop(full, BackColor);
                full.Dispose();
                if (cropped != null && !keepBackground)
                {
                    cropped.MakeTransparent(BackColor);
                }
                return cropped;
            }
        }

        /// <summary>
        /// Lets the rich edit control draw its text onto the bitmap (EM_FORMATRANGE). False where
        /// the host does not draw it that way, e.g. where SendMessage answers 0.
        /// </summary>
        private static bool FormatRange(RichTextBox box, Bitmap bmp)
        {
            try
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    IntPtr hdc = g.GetHdc();
                    try
                    {
                        FORMATRANGE fr = new FORMATRANGE();
                        fr.hdc = hdc;
                        fr.hdcTarget = hdc;
                        // The rectangles are in twips: 1440 to the inch.
                        fr.rc.Right = (int)(bmp.Width * 1440 / g.DpiX);
                        fr.rc.Bottom = (int)(bmp.Height * 1440 / g.DpiY);
                        fr.rcPage = fr.rc;
                        fr.cpMin = 0;
                        fr.cpMax = -1;
                        IntPtr done = SendMessage(box.Handle, EM_FORMATRANGE, new IntPtr(1), ref fr);
                        SendMessage(box.Handle, EM_FORMATRANGE, IntPtr.Zero, IntPtr.Zero);
                        return done != IntPtr.Zero;
                    }
                    finally
                    {
                        g.ReleaseHdc(hdc);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The part of the bitmap that is not the background colour, with a 4-pixel margin; null
        /// when it is all background.
        /// </summary>
        private static Bitmap Crop(Bitmap bmp, Color background)
        {
            Rectangle all = new Rectangle(Point.Empty, bmp.Size);
            BitmapData data = bmp.LockBits(all, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int stride = data.Stride / 4;
            int[] pixels = new int[stride * data.Height];
            Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            bmp.UnlockBits(data);
            int back = background.ToArgb() | unchecked((int)0xFF000000);
            int left = bmp.Width, top = bmp.Height, right = -1, bottom = -1;
            for (int y = 0; y < bmp.Height; y++)
            {
                for (int x = 0; x < bmp.Width; x++)
                {
                    if ((pixels[y * stride + x] | unchecked((int)0xFF000000)) != back)
                    {
                        left = Math.Min(left, x);
                        right = Math.Max(right, x);
                        top = Math.Min(top, y);
                        bottom = Math.Max(bottom, y);
                    }
                }
            }
            if (right < 0)
                return null;
            Rectangle r = Rectangle.FromLTRB(left - 4, top - 4, right + 5, bottom + 5);
            r.Intersect(all);
            return bmp.Clone(r, PixelFormat.Format32bppArgb);
        }
    }
}
