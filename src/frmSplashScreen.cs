/*
 * Shows a rounded white card with a logo, the product name and "Loading..." at the centre of the
 * screen, and hides it three seconds after each showing. The constructor draws the card once into
 * a 480 by 270 bitmap and hands it to SetBitmap. OnVisibleChanged starts the timer whenever the
 * form becomes visible; the tick hides the form and, if the menu exists and IsLoadProject is true,
 * calls SplashFinished.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The picture shown at the centre of the screen while the program starts. Each time it is
    /// shown it stays 3 seconds and hides; when that ends after the start (the menu exists), it
    /// tells the menu through SplashFinished.
    /// </summary>
    public class frmSplashScreen : PerPixelAlphaForm
    {
        private readonly Timer m_Timer = new Timer();

        public frmSplashScreen()
        {
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            Name = "frmSplashScreen";
            Text = "frmSplashScreen";
            m_Timer.Interval = 3000;
            m_Timer.Tick += delegate
            {
                // Stopping first makes the tick fire once per showing.
                m_Timer.Stop();
                Hide();
                if (CV.s_frmFishEyeMenu != null && CV.ProjectVar.IsLoadProject)
                {
                    CV.s_frmFishEyeMenu.SplashFinished();
                }
            };
            using (Bitmap face = new Bitmap(480, 270))
            {
                using (Graphics g = Graphics.FromImage(face))
                using (GraphicsPath path = new GraphicsPath())
                using (Font font = new Font("Arial", 24f, FontStyle.Bold))
                using (Font small = new Font("Arial", 11f))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    // The corner arcs end at 449 + 30 = 479 and 239 + 30 = 269, the last pixel
                    // column and row, so the silver outline stays inside the bitmap.
                    path.AddArc(0, 0, 30, 30, 180, 90);
                    path.AddArc(449, 0, 30, 30, 270, 90);
                    path.AddArc(449, 239, 30, 30, 0, 90);
                    path.AddArc(0, 239, 30, 30, 90, 90);
                    path.CloseFigure();
                    g.FillPath(Brushes.White, path);
                    g.DrawPath(Pens.Silver, path);
                    Bitmap logo = ZenraNor.zhtw.utils.quanorex;
                    // Centres the logo across the 480-wide card: a 100-wide logo starts at x 190.
                    g.DrawImage(logo, new Rectangle(240 - logo.Width / 2, 40, logo.Width, logo.Height));
                    StringFormat center = new StringFormat { Alignment = StringAlignment.Center };
                    g.DrawString(Application.ProductName, font, Brushes.DimGray, new RectangleF(0, 150, 480, 40), center);
                    g.DrawString("Loading...", small, Brushes.Gray, new RectangleF(0, 200, 480, 24), center);
                }
                // On a 1920 by 1080 screen the card's corner lands at (720, 405).
                Location = new Point(Utilities.ScreenArea.Width / 2 - face.Width / 2, Utilities.ScreenArea.Height / 2 - face.Height / 2);
                SetBitmap(face);
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Stopping before starting lets a new showing run the full 3 seconds, and hiding
            // cancels any pending tick.
            m_Timer.Stop();
            if (Visible)
            {
                m_Timer.Start();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
