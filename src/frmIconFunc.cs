using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// A menu item dragged off its menu, floating on the screen as its own icon (an icon
    /// function). Clicking it runs the item's command; dragging it moves it, and letting it go
    /// over a menu puts the item back there, over the trash throws it away. The floating icons
    /// live in frmFishEyeMenu.IconFuncTable, which SaveIconFunc keeps for the next start.
    /// </summary>
    public class frmIconFunc : frmFaceForm
    {
        private bool m_Press;
        private bool m_Moved;
        private Point m_Down;
        private Point m_Origin;

        public frmIconFunc()
        {
            Name = "frmIconFunc";
            Text = Name;
        }

        public CFishEyeItem fItem { get; set; }

        public void SetFunc(CFishEyeItem item, Size size)
        {
            fItem = item;
            Size = size;
            Repaint();
        }

        private void Repaint()
        {
            Bitmap face = new Bitmap(Width, Height);
            using (Graphics g = Graphics.FromImage(face))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                fItem.DrawFace(g, new Rectangle(0, 0, Width - 1, Height - 1), false, m_Press);
            }
            ShowFace(face);
        }

        /// <summary>
        /// Puts the item where the icon's centre p (screen) was let go: over the trash the icon
        /// closes and the item stays out of the menus; over the bottom bar or a side menu the
        /// item goes back into that menu at that place and the icon closes; anywhere else the
        /// icon stays.
        /// </summary>
        public void CheckItemWhere(Point p)
        {
            if (CV.s_frmTrash != null && CV.s_frmTrash.Bounds.Contains(p))
            {
                Discard();
                return;
            }
            frmFishEyeMenu bar = CV.s_frmFishEyeMenu;
            frmFishEyeForm side = null;
            foreach (frmFishEyeForm menu in new frmFishEyeForm[] { CV.s_frmFishEyeRightMenu, CV.s_frmFishEyeLeftMenu })
            {
                if (menu != null && menu.Bounds.Contains(p))
                {
                    side = menu;
                }
            }
            if (side == null && !bar.Bounds.Contains(p))
            {
                return;
            }
            Form target = side ?? (Form)bar;
            // The lists whose saved layout may have left the item out (see LoadIconFunc).
            foreach (CFishEyeList list in new[] { bar.FuncList, CV.s_frmFishEyeRightMenu.FishPenList, CV.s_frmFishEyeRightMenu.FishShapeList })
            {
                list.NoUseItemList.Remove(fItem);
            }
            fItem.Refresh();
            (side == null ? bar.FishEyeList : side.FishEyeList).InsertAt(new Point(p.X - target.Left, p.Y - target.Top), fItem);
            Discard();
            if (side == null)
            {
                bar.PaintBackGround();
            }
            else
            {
                side.PaintBackGround();
            }
        }

        private void Discard()
        {
            CV.s_frmFishEyeMenu.IconFuncTable.Remove(fItem);
            Close();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            m_Press = true;
            m_Moved = false;
            m_Origin = Location;
            m_Down = new Point(Left + e.X, Top + e.Y);
            Repaint();
        }

        /// <summary>
        /// The icon follows the pointer once it has moved more than 4 px from the press.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!m_Press)
            {
                return;
            }
            int dx = Left + e.X - m_Down.X;
            int dy = Top + e.Y - m_Down.Y;
            m_Moved |= dx * dx + dy * dy > 16;
            if (m_Moved)
            {
                Location = new Point(m_Origin.X + dx, m_Origin.Y + dy);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!m_Press || e.Button != MouseButtons.Left)
            {
                return;
            }
            m_Press = false;
            Repaint();
            if (m_Moved)
            {
                CheckItemWhere(new Point(Left + Width / 2, Top + Height / 2));
            }
            else
            {
                CV.s_frmFishEyeMenu.ButtonBaseClick(fItem);
            }
        }
    }
}
