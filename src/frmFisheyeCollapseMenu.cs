using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The 23 px handle in a screen corner that pushes a menu off the screen and brings it back:
    /// corner 0 (bottom left) slides the bottom fish-eye bar out to the left, corner 1 (top
    /// right) slides the right menu out at the top. Its arrow points the way a click moves the
    /// menu.
    /// </summary>
    public class frmFisheyeCollapseMenu : frmPinnedFace
    {
        private const int Side = 23;
        private readonly int m_Corner;

        public frmFisheyeCollapseMenu(int corner)
        {
            m_Corner = corner;
            Name = "frmFisheyeCollapseMenu";
            Text = Name;
            Face = MakeFace();
        }

        public bool IsCollapse { get; set; }

        /// <summary>
        /// Where the last collapse or expand put the menu: its Left (corner 0) or Top (corner 1).
        /// </summary>
        public int LastValue { get; set; }

        private Form Target
        {
            get { return m_Corner == 0 ? (Form)CV.s_frmFishEyeMenu : CV.s_frmFishEyeRightMenu; }
        }

        private int MenuValue
        {
            get { return m_Corner == 0 ? Target.Left : Target.Top; }
            set
            {
                if (m_Corner == 0)
                {
                    Target.Left = value;
                }
                else
                {
                    Target.Top = value;
                }
            }
        }

        /// <summary>
        /// Collapses an open menu or opens a collapsed one; with animate it slides there in a few
        /// steps, otherwise it jumps.
        /// </summary>
        public void doCollapse(bool animate)
        {
            IsCollapse = !IsCollapse;
            LastValue = IsCollapse ? -(m_Corner == 0 ? Target.Width : Target.Height) : 0;
            if (animate)
            {
                int from = MenuValue;
                for (int i = 1; i < 6; i++)
                {
                    MenuValue = from + (LastValue - from) * i / 6;
                    Target.Update();
                    Thread.Sleep(15);
                }
            }
            MenuValue = LastValue;
            ShowFace(MakeFace());
        }

        /// <summary>
        /// A collapsed menu that something moved back (a display change lays all menus out
        /// anew) is out of place too.
        /// </summary>
        protected override bool Displaced
        {
            get { return base.Displaced || IsCollapse && Target != null && MenuValue != LastValue; }
        }

        protected override void Replace()
        {
            base.Replace();
            if (IsCollapse)
            {
                MenuValue = LastValue;
            }
        }

        private Bitmap MakeFace()
        {
            Bitmap face = new Bitmap(Side, Side);
            using (Graphics g = Graphics.FromImage(face))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                CFishEyeItem.DrawPlate(g, new Rectangle(0, 0, Side - 1, Side - 1), 5, Color.FromArgb(150, 20, 20, 20));
                // Open: the arrow points off the screen, where the menu will go; collapsed: back.
                bool toStart = !IsCollapse;
                PointF[] arrow = m_Corner == 0
                    ? new[] { new PointF(toStart ? 7 : 15, 11.5f), new PointF(toStart ? 15 : 7, 6), new PointF(toStart ? 15 : 7, 17) }
                    : new[] { new PointF(11.5f, toStart ? 7 : 15), new PointF(6, toStart ? 15 : 7), new PointF(17, toStart ? 15 : 7) };
                g.FillPolygon(Brushes.White, arrow);
            }
            return face;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                doCollapse(true);
            }
        }
    }
}
