using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The floating tool box that stands in for the bottom bar when CV.FisheyeVar.ShowFloating is
    /// on (the bar then shows no face): the bar's visible items in two columns under a grip by
    /// which the box is dragged. A click on an item runs it as the bar would. The items keep
    /// their Bounds on the bar; the box lays them out for itself.
    /// </summary>
    public class frmFloatingTool : frmFaceForm
    {
        private const int Grip = 14;
        private const int Columns = 2;
        private const int Gap = 4;
        private readonly List<CFishEyeItem> m_Items = new List<CFishEyeItem>();
        private readonly List<Rectangle> m_Places = new List<Rectangle>();
        private CFishEyeItem m_Over;
        private CFishEyeItem m_Pressed;
        private Point m_Down = new Point(-1, -1);

        public frmFloatingTool()
        {
            Name = "frmFloatingTool";
            Text = Name;
            Location = new Point(20, Utilities.ScreenArea.Height / 4);
        }

        /// <summary>
        /// Takes the bar's visible items anew (not the empty place, which has no hint), sizes
        /// the box to them and draws it.
        /// </summary>
        private void Repaint()
        {
            int side = CV.FisheyeVar.ItemWidth * 3 / 4;
            m_Items.Clear();
            m_Places.Clear();
            foreach (CFishEyeItem item in CV.s_frmFishEyeMenu.FishEyeList)
            {
                if (item.Visible && item.ShowHint)
                {
                    m_Places.Add(new Rectangle(Gap + m_Items.Count % Columns * (side + Gap), Grip + m_Items.Count / Columns * (side + Gap), side, side));
                    m_Items.Add(item);
                }
            }
            int rows = (m_Items.Count + Columns - 1) / Columns;
            Size = new Size(Gap + Columns * (side + Gap), Grip + rows * (side + Gap) + Gap);
            Bitmap face = new Bitmap(Width, Height);
            using (Graphics g = Graphics.FromImage(face))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                CFishEyeItem.DrawPlate(g, new Rectangle(0, 0, Width - 1, Height - 1), 8, Color.FromArgb(130, 20, 20, 20));
                g.FillRectangle(Brushes.White, Width / 2 - 12, Grip / 2 - 1, 24, 3);
                for (int i = 0; i < m_Items.Count; i++)
                {
                    m_Items[i].DrawFace(g, m_Places[i], m_Items[i] == m_Over, m_Items[i] == m_Pressed);
                }
            }
            ShowFace(face);
        }

        private CFishEyeItem ItemAt(Point p)
        {
            int i = m_Places.FindIndex(r => r.Contains(p));
            return i >= 0 && m_Items[i].Enable ? m_Items[i] : null;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Repaint();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            Repaint();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            m_Pressed = ItemAt(e.Location);
            m_Down = m_Pressed == null ? e.Location : new Point(-1, -1);
            Repaint();
        }

        /// <summary>
        /// Dragging from anywhere but an item moves the box.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_Down.X >= 0)
            {
                Location = new Point(Left + e.X - m_Down.X, Top + e.Y - m_Down.Y);
                return;
            }
            CFishEyeItem over = ItemAt(e.Location);
            if (over != m_Over)
            {
                m_Over = over;
                Repaint();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            CFishEyeItem pressed = m_Pressed;
            m_Pressed = null;
            m_Down = new Point(-1, -1);
            if (pressed != null && pressed == ItemAt(e.Location))
            {
                CV.s_frmFishEyeMenu.ButtonBaseClick(pressed);
            }
            Repaint();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            m_Over = null;
            Repaint();
        }
    }
}
