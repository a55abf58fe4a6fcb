using System.Drawing;

namespace ZenraNor
{
    /// <summary>
    /// The wastebasket at a screen corner: objects dragged onto it are deleted (frmDrawSurfaceBase
    /// tests its Bounds) and icon functions dropped on it go away. Its face turns red while
    /// something is held over it.
    /// </summary>
    public class frmTrash : frmPinnedFace
    {
        private readonly Bitmap m_Normal;
        private readonly Bitmap m_Over;

        public frmTrash()
        {
            Name = "frmTrash";
            Text = Name;
            m_Normal = MakeFace("btn_trash1", Color.FromArgb(110, 20, 20, 20));
            m_Over = MakeFace("btn_trash2", Color.FromArgb(170, 200, 30, 30));
            Face = m_Normal;
        }

        public Bitmap CurrentBitmap
        {
            get { return Face; }
        }

        /// <summary>
        /// A plate of the given colour, ItemWidth + 16 px square, with the icon on it.
        /// </summary>
        private static Bitmap MakeFace(string icon, Color plate)
        {
            int side = CV.FisheyeVar.ItemWidth + 16;
            Bitmap face = new Bitmap(side, side);
            using (Graphics g = Graphics.FromImage(face))
            using (Bitmap picture = CV.FisheyeVar.GetIcon(icon))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                CFishEyeItem.DrawPlate(g, new Rectangle(0, 0, side - 1, side - 1), side / 5f, plate);
                g.DrawImage(picture, new Rectangle(8, 8, side - 16, side - 16));
            }
            return face;
        }

        /// <summary>
        /// over: something is held over the trash. Repaints only on a change.
        /// </summary>
        public void ChangeFace(bool over)
        {
            Bitmap face = over ? m_Over : m_Normal;
            if (Face != face)
            {
                Face = face;
                InvalidateEx();
            }
        }
    }
}
