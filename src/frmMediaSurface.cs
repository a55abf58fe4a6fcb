using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// What the media surface asks of the window that plays one media object.
    /// </summary>
    public interface IMediaSurface
    {
        void Play();
        void Stop();
    }

    /// <summary>
    /// Full-screen clear window between the background and the drawing surface. It owns the
    /// windows that play the media objects of the boards (frmMediaVideoSurface for CVideo,
    /// frmMediaGifSurface for CGif, frmMediaFlashSurface for CFlash, frmMediaHttpSurface for
    /// CHttp), keeps each over its object's place on the screen and starts and stops them with the
    /// page. Being owned by it keeps them above the background and, once the drawing surface is
    /// raised again, below the drawing surface and the layers above it.
    /// </summary>
    public class frmMediaSurface : Form
    {
        /// <summary>The objects that have a window made by NewMedia and not yet removed.</summary>
        private readonly List<IObject> m_Media = new List<IObject>();

        public frmMediaSurface()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            Name = "frmMediaSurface";
            Text = "frmMediaSurface";
            BackColor = PerPixelAlphaForm.KeyColor;
            TransparencyKey = PerPixelAlphaForm.KeyColor;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            PerPixelAlphaForm.MakeToolWindow(this);
        }

        /// <summary>Without a colour key nothing of the surface itself is seen (XShape).</summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            XShape.SetBounding(this, new Rectangle[0]);
        }

        /// <summary>The current board's media windows are shown and hidden with this surface.</summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            foreach (IObject obj in MediaOf(CV.DrawVar.CurrentBoard))
            {
                Form surface = SurfaceOf(obj);
                if (surface != null && !surface.IsDisposed)
                    surface.Visible = Visible;
            }
        }

        /// <summary>The window that plays obj, null when it has none.</summary>
        private static Form SurfaceOf(IObject obj)
        {
            if (obj is CVideo) return ((CVideo)obj).VideoSurfaceForm;
            if (obj is CGif) return ((CGif)obj).GifSurfaceForm;
            if (obj is CFlash) return ((CFlash)obj).FlashSurfaceForm;
            if (obj is CHttp) return ((CHttp)obj).HttpSurfaceForm;
            return null;
        }

        /// <summary>
        /// True when the release in e (drawing-surface coordinates) ends a press less than 10
        /// pixels away, so it counts as a click on the media and not the end of a drag.
        /// </summary>
        public static bool IsClick(MouseEventArgs e)
        {
            Point start = CV.s_frmDrawSurface.StartPoint;
            return Utilities.CalcDistant(start, e.Location) < 10;
        }

        /// <summary>Where obj is on the screen: its bound moved by the board's shift and zoom.</summary>
        private static Rectangle ScreenBounds(IObject obj)
        {
            Rectangle r = obj.Bound;
            ShapeEvent.ShiftRectangle(obj, ObneVexCore.GetShiftValue(), ref r);
            CBoard board = CV.DrawVar.CurrentBoard;
            if (board != null && board.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                float rate = board.Zoom.ZoomRate;
                Point tp = board.Zoom.TotalPoint;
                r = new Rectangle((int)((r.X + tp.X) * rate), (int)((r.Y + tp.Y) * rate), (int)(r.Width * rate), (int)(r.Height * rate));
            }
            r.Offset(CV.s_frmDrawSurface.Left, CV.s_frmDrawSurface.Top);
            return r;
        }

        /// <summary>
        /// Makes the window that plays a media object just put on the current board, shows it
        /// over the object and starts it.
        /// </summary>
        public void NewMedia(IObject obj)
        {
            Form surface = SurfaceOf(obj);
            if (surface == null)
            {
                if (obj is CVideo)
                    surface = ((CVideo)obj).VideoSurfaceForm = new frmMediaVideoSurface((CVideo)obj);
                else if (obj is CGif)
                    surface = ((CGif)obj).GifSurfaceForm = new frmMediaGifSurface((CGif)obj);
                else if (obj is CFlash)
                    surface = ((CFlash)obj).FlashSurfaceForm = new frmMediaFlashSurface((CFlash)obj);
                else if (obj is CHttp)
                {
                    frmMediaHttpSurface http = new frmMediaHttpSurface((CHttp)obj);
                    ((CHttp)obj).HttpSurfaceForm = http;
                    http.AddHttp((CHttp)obj, false);
                    surface = http;
                }
                else
                    return;
            }
            if (!m_Media.Contains(obj))
            {
                m_Media.Add(obj);
            }
            ShowMedia(obj, surface);
            if (surface is IMediaSurface)
            {
                ((IMediaSurface)surface).Play();
            }
        }

        private void ShowMedia(IObject obj, Form surface)
        {
            surface.Owner = this;
            surface.Bounds = ScreenBounds(obj);
            if (Visible && !surface.Visible)
            {
                surface.Show();
            }
        }

        private static IEnumerable<IObject> MediaOf(CBoard board)
        {
            if (board == null)
                yield break;
            foreach (IObject obj in board.ShapeList.ToArray())
            {
                if (obj.IsMedia && !obj.Deleted)
                    yield return obj;
            }
        }

        /// <summary>Shows and starts the media of a board that is being opened.</summary>
        public void StartMedia(CBoard board)
        {
            foreach (IObject obj in MediaOf(board))
            {
                NewMedia(obj);
            }
        }

        /// <summary>Stops and hides the media of a board that is being left.</summary>
        public void StopMedia(CBoard board)
        {
            foreach (IObject obj in MediaOf(board))
            {
                Form surface = SurfaceOf(obj);
                if (surface == null)
                    continue;
                if (surface is IMediaSurface)
                {
                    ((IMediaSurface)surface).Stop();
                }
                surface.Hide();
            }
        }

        /// <summary>Lets go of the media windows of a board that is being left.</summary>
        public void ClearMediaOwner(CBoard board)
        {
            foreach (IObject obj in MediaOf(board))
            {
                Form surface = SurfaceOf(obj);
                if (surface != null)
                {
                    surface.Owner = null;
                    XShape.KeepOnRoot(surface);
                }
            }
        }

        /// <summary>
        /// Brings the media windows in line with the current board after objects were added,
        /// restored or taken away: each media object of the board gets its window (made if
        /// missing), owned by this surface and over the object; windows of objects no longer on
        /// the board are hidden. The drawing surface and the layers it owns are then raised above
        /// them again.
        /// </summary>
        public void UpdateMediaOwner()
        {
            List<IObject> current = new List<IObject>(MediaOf(CV.DrawVar.CurrentBoard));
            foreach (IObject obj in m_Media.ToArray())
            {
                Form surface = SurfaceOf(obj);
                if (surface != null && !current.Contains(obj))
                {
                    surface.Hide();
                }
            }
            foreach (IObject obj in current)
            {
                if (SurfaceOf(obj) == null)
                    NewMedia(obj);
                else
                    ShowMedia(obj, SurfaceOf(obj));
            }
            if (CV.s_frmDrawSurface != null && CV.s_frmDrawSurface.Visible)
            {
                CV.s_frmDrawSurface.BringToFront();
                PerPixelAlphaForm.RaiseOwned(CV.s_frmDrawSurface);
            }
        }

        /// <summary>Moves the window of a media object over the object's place on the screen.</summary>
        public void ResizeFlash(IObject obj)
        {
            Form surface = SurfaceOf(obj);
            if (surface != null && !surface.IsDisposed)
            {
                surface.Bounds = ScreenBounds(obj);
            }
        }

        public void ResizeFlash(List<IObject> list)
        {
            foreach (IObject obj in list)
            {
                ResizeFlash(obj);
            }
        }

        /// <summary>Closes the window of a media object that is being disposed.</summary>
        public void RemoveFlash(IObject obj)
        {
            m_Media.Remove(obj);
            Form surface = SurfaceOf(obj);
            if (obj is CHttp)
            {
                if (surface != null)
                    ((frmMediaHttpSurface)surface).RemoveHttp();
                ((CHttp)obj).HttpSurfaceForm = null;
                return;
            }
            if (obj is CVideo) ((CVideo)obj).VideoSurfaceForm = null;
            else if (obj is CGif) ((CGif)obj).GifSurfaceForm = null;
            else if (obj is CFlash) ((CFlash)obj).FlashSurfaceForm = null;
            if (surface != null)
            {
                surface.Owner = null;
                surface.Close();
                surface.Dispose();
            }
        }
    }
}
