using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// Full-screen layer above the drawing and selection surfaces that shows the current board's
    /// effect (CBoard.EffectMode). Spotlight darkens the screen but for an ellipse of
    /// CBoard.Spotlight.Size centred on Spotlight.LastPoint, with the grip that resizes it at the
    /// bottom right of its bounds. FilmSlide darkens the screen but for the media object given to
    /// UpdateScreen, so it can be used directly while the mouse surface is hidden. Zoom is drawn
    /// by the background and drawing surfaces; this layer stays clear then, as with no effect.
    /// </summary>
    public class frmEffectSurface : PerPixelAlphaForm
    {
        /// <summary>Side of the square grip that resizes the spotlight.</summary>
        private const int GripSize = 16;

        private static readonly SolidBrush ShadeBrush = new SolidBrush(Color.FromArgb(204, Color.Black));
        private static readonly SolidBrush ClearBrush = new SolidBrush(Color.Transparent);

        private IObject m_FilmObject;

        public frmEffectSurface()
        {
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            Name = "frmEffectSurface";
            Text = "frmEffectSurface";
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            MakeToolWindow(this);
        }

        /// <summary>Shows the effect of the board just opened.</summary>
        public void PageInit()
        {
            if (CV.DrawVar.CurrentBoard.EffectMode != DrawVariable.DrawingType.FilmSlide)
            {
                m_FilmObject = null;
            }
            InvalidateEx();
        }

        /// <summary>
        /// Starts the film-slide view of a media object; the caller has set EffectMode to
        /// FilmSlide.
        /// </summary>
        public void UpdateScreen(IObject obj)
        {
            m_FilmObject = obj;
            InvalidateEx();
        }

        /// <summary>Clears the layer once the caller has ended the spotlight or film slide.</summary>
        public void FreeEffect()
        {
            m_FilmObject = null;
            InvalidateEx();
        }

        /// <summary>
        /// The spotlight's ellipse bounds on the screen; a size dragged down to nothing starts
        /// again. While its grip is dragged it is shown as the release will leave it
        /// (frmDrawSurfaceBase's mouse-up): grown by the drag, its centre moved by half of it.
        /// </summary>
        private Rectangle SpotlightBounds()
        {
            CSpotlight spot = CV.DrawVar.CurrentBoard.Spotlight;
            if (spot.Size.Width <= 0 || spot.Size.Height <= 0)
            {
                int side = Math.Max(100, Height / 3);
                spot.Size = new Size(side, side);
            }
            Size size = spot.Size;
            Point centre = spot.LastPoint;
            frmDrawSurfaceBase surface = CV.s_frmDrawSurface;
            if (spot.Resize && surface != null && surface.IsMouseDown)
            {
                int dx = surface.EndPoint.X - surface.StartPoint.X, dy = surface.EndPoint.Y - surface.StartPoint.Y;
                size = new Size(size.Width + dx, size.Height + dy);
                centre = new Point(spot.ResizePoint.X + dx / 2, spot.ResizePoint.Y + dy / 2);
            }
            return new Rectangle(centre.X - size.Width / 2, centre.Y - size.Height / 2, size.Width, size.Height);
        }

        /// <summary>The grip at the bottom right of the spotlight bounds that resizes it.</summary>
        public Rectangle SpotlightGrip()
        {
            Rectangle r = SpotlightBounds();
            return new Rectangle(r.Right - GripSize / 2, r.Bottom - GripSize / 2, GripSize, GripSize);
        }

        /// <summary>Draws the layer for the current board's effect.</summary>
        public void InvalidateEx()
        {
            Size size = new Size(Math.Max(1, Width), Math.Max(1, Height));
            using (Bitmap face = new Bitmap(size.Width, size.Height))
            {
                CBoard board = CV.DrawVar.CurrentBoard;
                if (board != null)
                {
                    using (Graphics g = Graphics.FromImage(face))
                    {
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        if (board.EffectMode == DrawVariable.DrawingType.Spotlight)
                        {
                            Rectangle r = SpotlightBounds();
                            g.FillRectangle(ShadeBrush, 0, 0, size.Width, size.Height);
                            g.CompositingMode = CompositingMode.SourceCopy;
                            g.FillEllipse(ClearBrush, r);
                            g.CompositingMode = CompositingMode.SourceOver;
                            g.DrawEllipse(Pens.White, r);
                            Rectangle grip = SpotlightGrip();
                            g.FillRectangle(Brushes.White, grip);
                            g.DrawRectangle(Pens.Gray, grip);
                        }
                        else if (board.EffectMode == DrawVariable.DrawingType.FilmSlide && m_FilmObject != null)
                        {
                            Rectangle r = m_FilmObject.Bound;
                            ShapeEvent.ShiftRectangle(m_FilmObject, ObneVexCore.GetShiftValue(), ref r);
                            g.FillRectangle(ShadeBrush, 0, 0, size.Width, size.Height);
                            g.CompositingMode = CompositingMode.SourceCopy;
                            g.FillRectangle(ClearBrush, r);
                            g.CompositingMode = CompositingMode.SourceOver;
                            r.Inflate(2, 2);
                            g.DrawRectangle(Pens.White, r);
                        }
                    }
                }
                SetBitmap(face);
            }
        }
    }
}
