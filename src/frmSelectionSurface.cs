using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// Full-screen clear window above the drawing surface. Live strokes are drawn straight onto it
    /// through bz_drawingSurface (a Graphics of the window that InitDrawSurface makes) while the pen
    /// moves, and it shows the rubber band of a drag: the green FocusRectangle of an area selection
    /// or a rectangular cut, and the outline of a polygon cut. A repaint (Invalidate, InvalidateEx)
    /// wipes the live strokes and draws the rubber band again.
    /// </summary>
    public class frmSelectionSurface : Form
    {
        private static readonly Pen FocusPen = new Pen(Color.FromArgb(0, 200, 0), 2f) { DashStyle = DashStyle.Dash };

        /// <summary>Graphics of this window that live strokes are drawn on.</summary>
        public Graphics bz_drawingSurface;

        public frmSelectionSurface()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            Name = "frmSelectionSurface";
            Text = "frmSelectionSurface";
            BackColor = PerPixelAlphaForm.KeyColor;
            TransparencyKey = PerPixelAlphaForm.KeyColor;
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            SetDoubleBuffer(true);
        }

        /// <summary>
        /// The rubber band of the drag in screen coordinates, Rectangle.Empty for none. Setting it
        /// does not repaint; the caller invalidates.
        /// </summary>
        public Rectangle FocusRectangle { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            PerPixelAlphaForm.MakeToolWindow(this);
        }

        /// <summary>Wipes the live strokes and draws the rubber band at once.</summary>
        public void InvalidateEx()
        {
            Invalidate();
            Update();
        }

        /// <summary>
        /// The half-transparent highlighter draws with double buffering off, so what is drawn on
        /// bz_drawingSurface is not painted over by a buffered repaint.
        /// </summary>
        public void SetDoubleBuffer(bool value)
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer, value);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (GraphicsPath band = new GraphicsPath())
            {
                if (FocusRectangle.Width > 0 || FocusRectangle.Height > 0)
                {
                    band.AddRectangle(FocusRectangle);
                }
                DrawVariable dv = CV.DrawVar;
                if (dv.MyDrawType == DrawVariable.DrawingType.Cut && dv.CutMode == DrawVariable.CutType.Polygon
                    && dv.CutPoints != null && dv.CutPoints.Count > 1)
                {
                    band.AddLines(dv.CutPoints.ToArray());
                }
                if (band.PointCount > 0)
                {
                    e.Graphics.DrawPath(FocusPen, band);
                }
                // Without a colour key only the band is seen (the live strokes are not).
                XShape.SetBounding(this, band, FocusPen);
            }
        }
    }
}
