using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// A borderless, always-on-top window off the taskbar that shows one picture, its face, with
    /// per-pixel alpha and at the face's size.
    /// </summary>
    public class frmFaceForm : PerPixelAlphaForm
    {
        public frmFaceForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
        }

        private Bitmap m_Face;

        /// <summary>
        /// The window takes the size of the face given to it.
        /// </summary>
        protected Bitmap Face
        {
            get { return m_Face; }
            set
            {
                m_Face = value;
                Size = value.Size;
            }
        }

        public void InvalidateEx()
        {
            if (Face != null)
            {
                SetBitmap(Face);
            }
        }

        /// <summary>
        /// Shows a new face and disposes the one it replaces.
        /// </summary>
        protected void ShowFace(Bitmap face)
        {
            Bitmap old = Face;
            Face = face;
            InvalidateEx();
            if (old != null && old != face)
            {
                old.Dispose();
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            InvalidateEx();
        }
    }
}
