using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The ring of eight dots shown round the pointer while a press is held for the right-click
    /// menu: frame index (1 to 8) fills that many dots, so the ring closes as the time runs out.
    /// </summary>
    public class frmSpinnerSurface : PerPixelAlphaForm
    {
        private const int Side = 64;

        public frmSpinnerSurface()
        {
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            Name = "frmSpinnerSurface";
            Text = "frmSpinnerSurface";
            Size = new Size(Side, Side);
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        /// <summary>Shows frame index of the ring centred on the screen point p.</summary>
        public void DrawSpinner(Point p, int index)
        {
            Location = new Point(p.X - Side / 2, p.Y - Side / 2);
            using (Bitmap face = new Bitmap(Side, Side))
            {
                using (Graphics g = Graphics.FromImage(face))
                using (SolidBrush on = new SolidBrush(Color.FromArgb(230, 30, 144, 255)))
                using (SolidBrush off = new SolidBrush(Color.FromArgb(90, Color.Gray)))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    for (int i = 0; i < 8; i++)
                    {
                        double angle = Math.PI * 2 * i / 8 - Math.PI / 2;
                        float x = Side / 2 + (float)Math.Cos(angle) * 22 - 6;
                        float y = Side / 2 + (float)Math.Sin(angle) * 22 - 6;
                        g.FillEllipse(i < index ? on : off, x, y, 12, 12);
                    }
                }
                SetBitmap(face);
            }
            Show();
        }

        public void ClearSpinner()
        {
            Hide();
        }
    }
}
