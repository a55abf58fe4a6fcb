using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The screen shade: while the current board's EffectMode is ScreenShade, curtains cover the
    /// screen and are dragged open by grips on their inner edges to uncover it bit by bit. Its
    /// settings are a CScreenShade: the style (LTRB one curtain whose four sides move, LR a left
    /// and a right curtain, TB a top and a bottom one, kept in LRectangle and RRectangle), the
    /// curtain colour or picture, and the alpha the curtains are shown with. A right click on a
    /// curtain offers the styles and colours; the box at the top right ends the shade.
    /// </summary>
    public class frmScreenShade : PerPixelAlphaForm
    {
        private const int Grip = 12;
        private const int GripLength = 60;

        private enum Edge { None, Left, Top, Right, Bottom }

        private readonly CScreenShade m_Shade = new CScreenShade();
        private readonly ContextMenuStrip m_Menu = new ContextMenuStrip();
        private int m_DragRect = -1;
        private Edge m_DragEdge = Edge.None;
        private bool m_Showing;

        public frmScreenShade()
        {
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            Name = "frmScreenShade";
            Text = "frmScreenShade";
            AddMenu("ScreenShadeLTRB", delegate { ChangeStyle(CScreenShade.HideScreenStyles.LTRB); });
            AddMenu("ScreenShadeLR", delegate { ChangeStyle(CScreenShade.HideScreenStyles.LR); });
            AddMenu("ScreenShadeTB", delegate { ChangeStyle(CScreenShade.HideScreenStyles.TB); });
            m_Menu.Items.Add(new ToolStripSeparator());
            AddMenu("BackgroundColor", delegate
            {
                using (ColorDialog dialog = new ColorDialog())
                {
                    dialog.Color = m_Shade.BackgroundColor;
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        m_Shade.BackgroundColor = dialog.Color;
                        m_Shade.BackgroundImage = null;
                    }
                }
            });
            AddMenu("CustomBackground", delegate
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    dialog.Filter = "Image Files|*.bmp;*.jpg;*.jpeg;*.png;*.gif";
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        m_Shade.BackgroundImage = new Bitmap(dialog.FileName);
                    }
                }
            });
            AddMenu("Transparent", delegate { m_Shade.Alpha = (byte)(m_Shade.Alpha == 255 ? 128 : 255); });
            AddMenu("Default", delegate
            {
                m_Shade.BackgroundColor = Color.Empty;
                m_Shade.BackgroundImage = null;
                m_Shade.Alpha = 255;
            });
        }

        private void AddMenu(string key, EventHandler click)
        {
            m_Menu.Items.Add(CV.LanguageVar.LanguageManager.GetString("frmScreenShade." + key), null, delegate(object sender, EventArgs e)
            {
                click(sender, e);
                InvalidateEx();
            });
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            MakeToolWindow(this);
        }

        private bool IsOn
        {
            get { return CV.DrawVar.CurrentBoard != null && CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ScreenShade; }
        }

        /// <summary>Shows the shade, closed again, if the board just opened has it on.</summary>
        public void PageInit()
        {
            m_Showing = false;
            InvalidateEx();
        }

        private void ChangeStyle(CScreenShade.HideScreenStyles style)
        {
            m_Shade.HideScreenStyle = style;
            ResetCurtains();
        }

        /// <summary>Closes the curtains over the whole screen.</summary>
        private void ResetCurtains()
        {
            int w = Width, h = Height;
            m_Shade.LTRBRectangle = new Rectangle(0, 0, w, h);
            if (m_Shade.HideScreenStyle == CScreenShade.HideScreenStyles.TB)
            {
                m_Shade.LRectangle = new Rectangle(0, 0, w, h / 2);
                m_Shade.RRectangle = Rectangle.FromLTRB(0, h / 2, w, h);
            }
            else
            {
                m_Shade.LRectangle = new Rectangle(0, 0, w / 2, h);
                m_Shade.RRectangle = Rectangle.FromLTRB(w / 2, 0, w, h);
            }
        }

        private Rectangle[] Curtains()
        {
            if (m_Shade.HideScreenStyle == CScreenShade.HideScreenStyles.LTRB)
            {
                return new Rectangle[] { m_Shade.LTRBRectangle };
            }
            return new Rectangle[] { m_Shade.LRectangle, m_Shade.RRectangle };
        }

        private void SetCurtain(int index, Rectangle r)
        {
            if (m_Shade.HideScreenStyle == CScreenShade.HideScreenStyles.LTRB)
                m_Shade.LTRBRectangle = r;
            else if (index == 0)
                m_Shade.LRectangle = r;
            else
                m_Shade.RRectangle = r;
        }

        /// <summary>The edges of curtain index that can be dragged.</summary>
        private Edge[] Edges(int index)
        {
            switch (m_Shade.HideScreenStyle)
            {
                case CScreenShade.HideScreenStyles.LR:
                    return new Edge[] { index == 0 ? Edge.Right : Edge.Left };
                case CScreenShade.HideScreenStyles.TB:
                    return new Edge[] { index == 0 ? Edge.Bottom : Edge.Top };
                default:
                    return new Edge[] { Edge.Left, Edge.Top, Edge.Right, Edge.Bottom };
            }
        }

        private static Rectangle GripBounds(Rectangle r, Edge edge)
        {
            switch (edge)
            {
                case Edge.Left: return new Rectangle(r.Left, r.Top + r.Height / 2 - GripLength / 2, Grip, GripLength);
                case Edge.Right: return new Rectangle(r.Right - Grip, r.Top + r.Height / 2 - GripLength / 2, Grip, GripLength);
                case Edge.Top: return new Rectangle(r.Left + r.Width / 2 - GripLength / 2, r.Top, GripLength, Grip);
                default: return new Rectangle(r.Left + r.Width / 2 - GripLength / 2, r.Bottom - Grip, GripLength, Grip);
            }
        }

        /// <summary>The box that ends the shade, at the top right of the screen.</summary>
        private Rectangle CloseBox
        {
            get { return new Rectangle(Width - 40, 8, 32, 32); }
        }

        /// <summary>
        /// Draws the curtains while the shade is on, or nothing; a shade just switched on starts
        /// closed.
        /// </summary>
        public void InvalidateEx()
        {
            if (IsOn && !m_Showing)
            {
                ResetCurtains();
            }
            m_Showing = IsOn;
            Size size = new Size(Math.Max(1, Width), Math.Max(1, Height));
            using (Bitmap face = new Bitmap(size.Width, size.Height))
            {
                if (IsOn)
                {
                    using (Graphics g = Graphics.FromImage(face))
                    using (SolidBrush brush = new SolidBrush(m_Shade.BackgroundColor))
                    {
                        Rectangle[] curtains = Curtains();
                        for (int i = 0; i < curtains.Length; i++)
                        {
                            Rectangle r = curtains[i];
                            if (r.Width <= 0 || r.Height <= 0)
                                continue;
                            if (m_Shade.BackgroundImage != null)
                            {
                                g.SetClip(r);
                                g.DrawImage(m_Shade.BackgroundImage, new Rectangle(Point.Empty, size));
                                g.ResetClip();
                            }
                            else
                            {
                                g.FillRectangle(brush, r);
                            }
                            foreach (Edge edge in Edges(i))
                            {
                                Rectangle grip = GripBounds(r, edge);
                                g.FillRectangle(Brushes.White, grip);
                                g.DrawRectangle(Pens.DimGray, grip);
                            }
                        }
                        Rectangle box = CloseBox;
                        g.FillRectangle(Brushes.White, box);
                        g.DrawRectangle(Pens.DimGray, box);
                        using (Pen pen = new Pen(Color.DimGray, 3f))
                        {
                            box.Inflate(-8, -8);
                            g.DrawLine(pen, box.Left, box.Top, box.Right, box.Bottom);
                            g.DrawLine(pen, box.Left, box.Bottom, box.Right, box.Top);
                        }
                    }
                }
                SetBitmap(face, m_Shade.Alpha);
            }
        }

        private bool HitGrip(Point p, out int index, out Edge edge)
        {
            Rectangle[] curtains = Curtains();
            for (index = 0; index < curtains.Length; index++)
            {
                foreach (Edge e in Edges(index))
                {
                    Rectangle grip = GripBounds(curtains[index], e);
                    grip.Inflate(6, 6);
                    if (grip.Contains(p))
                    {
                        edge = e;
                        return true;
                    }
                }
            }
            edge = Edge.None;
            return false;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!IsOn)
                return;
            if (e.Button == MouseButtons.Right)
            {
                m_Menu.Show(this, e.Location);
            }
            else if (e.Button == MouseButtons.Left)
            {
                if (CloseBox.Contains(e.Location))
                {
                    CV.DrawVar.CurrentBoard.EffectMode = DrawVariable.DrawingType.None;
                    InvalidateEx();
                    if (CV.s_frmStatusMenu != null)
                        CV.s_frmStatusMenu.InvalidateEx(true);
                    return;
                }
                HitGrip(e.Location, out m_DragRect, out m_DragEdge);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_DragEdge == Edge.None)
            {
                int index;
                Edge edge;
                HitGrip(e.Location, out index, out edge);
                Cursor = edge == Edge.Left || edge == Edge.Right ? Cursors.SizeWE
                    : edge == Edge.None ? Cursors.Default : Cursors.SizeNS;
                return;
            }
            Rectangle r = Curtains()[m_DragRect];
            int x = Math.Max(0, Math.Min(Width, e.X));
            int y = Math.Max(0, Math.Min(Height, e.Y));
            switch (m_DragEdge)
            {
                case Edge.Left: r = Rectangle.FromLTRB(Math.Min(x, r.Right), r.Top, r.Right, r.Bottom); break;
                case Edge.Right: r = Rectangle.FromLTRB(r.Left, r.Top, Math.Max(x, r.Left), r.Bottom); break;
                case Edge.Top: r = Rectangle.FromLTRB(r.Left, Math.Min(y, r.Bottom), r.Right, r.Bottom); break;
                case Edge.Bottom: r = Rectangle.FromLTRB(r.Left, r.Top, r.Right, Math.Max(y, r.Top)); break;
            }
            SetCurtain(m_DragRect, r);
            InvalidateEx();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            m_DragEdge = Edge.None;
        }
    }
}
