/*
 * Draws one entry of a quick-pick list: a stroke width, a dash pattern, a pair of line caps, a
 * pen-style picture, a faded image, a stamp, a text label or a separator line. Each constructor
 * fills only the fields its kind needs. OnPaint then branches on TypeItem and reads those fields,
 * so the style passed in must match the constructor used; the Alpha and Stamp kinds, for example,
 * need ImageItem to be set. Setting Checked draws a blue fill behind the content, and setting
 * Selected draws a thick border over it. Both setters repaint at once, and pointer hover raises
 * OnItemSelected.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System;

namespace ZenraNor
{

    public class uiQuickItem : UserControl
    {

        /// <summary>
        /// Backed by the private delegate dr. It is raised from OnMouseEnter, so subscribers hear
        /// about hover, not clicks.
        /// </summary>
        public event EventHandler OnItemSelected {
            add { this.dr += value; }
            remove { this.dr -= value; }
        }
        private IContainer components = null;
        /// <summary>
        /// Used as both the source and the destination rectangle for pen-style pictures, so the
        /// top-left 150x40 pixels of the bitmap are copied unscaled to the top-left of the control.
        /// </summary>
        private Rectangle itembound = new Rectangle(0, 0, 150, 40);

        /// <summary>
        /// For Bold items. The same number is shown as the "Npt" label and used as the sample pen's
        /// width, and round caps give the sample line rounded ends.
        /// </summary>
        public uiQuickItem(QuickItemType style, int bold)
        {
            this.InitializeComponent();
            // User painting, painting only in WM_PAINT and double buffering avoid flicker, because
            // every Invalidate redraws the whole item.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.TypeItem = style;
            this.BoldItem = bold;
            this.QuickItemPen = new Pen(Color.Black, bold);
            this.QuickItemPen.StartCap = LineCap.Round;
            this.QuickItemPen.EndCap = LineCap.Round;

        }
        /// <summary>
        /// For String items. StringData must not be null, because OnPaint calls Equals on it, and
        /// the value "-" turns the item into a separator.
        /// </summary>
        public uiQuickItem(QuickItemType style, string n)
        {
            this.InitializeComponent();
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.TypeItem = style;
            this.StringData = n;
        }
        /// <summary>
        /// For PenStyle items. p chooses which of the five pen bitmaps OnPaint draws.
        /// </summary>
        public uiQuickItem(QuickItemType style, CPen.PenStyles p, string n)
        {
            this.InitializeComponent();
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.TypeItem = style;
            this.MyPenStyle = p;
            this.MyPenStyleName = n;
        }

        /// <summary>
        /// For Alpha and Stamp items. It builds image attributes that multiply every pixel's alpha
        /// by a. For example, with a = 0.5 a pixel of alpha 200 is drawn at 100, and a = 1 leaves
        /// the image unchanged.
        /// </summary>
        public uiQuickItem(QuickItemType style, Bitmap image, float a)
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.TypeItem = style;
            this.ImageItem = image;
            this.AlphaItem = a;

            // This is the identity matrix except the fourth diagonal entry, which scales alpha
            // only and leaves RGB as it is.
            float[][] matrixItems =
      {
          new float[] {1f,  0f,  0f,  0f, 0f},
          new float[] {0f, 1f,  0f,  0f, 0f},
          new float[] {0f,  0f, 1f,  0f, 0f},
          new float[] {0f,  0f,  0f, this.AlphaItem, 0f},
          new float[] {0f,  0f,  0f,  0f, 1f}
    };
            ColorMatrix colorMatrix = new ColorMatrix(matrixItems);
            m_ImageAttributes = new ImageAttributes();
            m_ImageAttributes.SetColorMatrix(colorMatrix,
        ColorMatrixFlag.Default, ColorAdjustType.Bitmap);


        }
        /// <summary>
        /// For DashStyle items. The pen's own DashStyle is left at its default of solid, and
        /// OnPaint draws the chosen pattern as separate segments.
        /// </summary>
        public uiQuickItem(QuickItemType style, DashStyle type)
        {
            this.InitializeComponent();
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.TypeItem = style;
            this.DashStyleItem = type;
            this.QuickItemPen = new Pen(Color.Black, 10);
            this.QuickItemPen.StartCap = LineCap.Round;
            this.QuickItemPen.EndCap = LineCap.Round;
        }

        /// <summary>
        /// For LineStyle items. An ArrowAnchor cap becomes a filled AdjustableArrowCap whose 3x3
        /// size is measured in pen widths, so on this 10px pen the arrowhead is about 30px. Any
        /// other cap is applied directly.
        /// </summary>
        public uiQuickItem(QuickItemType style, LineCap start, LineCap end)
        {
            this.InitializeComponent();
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.TypeItem = style;
            this.StartCapItem = start;
            this.EndCapItem = end;
            this.QuickItemPen = new Pen(Color.Black, 10);
            if (this.StartCapItem == LineCap.ArrowAnchor) {
                this.QuickItemPen.CustomStartCap = new AdjustableArrowCap(3, 3, true);
            } else {
                this.QuickItemPen.StartCap = this.StartCapItem;
            }

            if (this.EndCapItem == LineCap.ArrowAnchor) {
                this.QuickItemPen.CustomEndCap = new AdjustableArrowCap(3, 3, true);
            } else {
                this.QuickItemPen.EndCap = this.EndCapItem;
            }
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // uiQuickItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.Name = "uiQuickItem";
            this.Size = new System.Drawing.Size(185, 40);
            this.ResumeLayout(false);
        }
        #endregion

        #region 定义和访问属性
        /// <summary>
        /// Selects the OnPaint branch and the constructor to use. Bold goes with the int
        /// constructor, DashStyle with the DashStyle one, LineStyle with the caps one, PenStyle
        /// with the CPen one, Alpha and Stamp with the Bitmap one, and String with the string one.
        /// </summary>
        public enum QuickItemType
        {
            // 粗细
            Bold = 0,
            // 虚线
            DashStyle = 1,
            // 线端
            LineStyle = 2,
            // 画笔图形
            PenStyle = 3,
            // 透明度
            Alpha = 4,
            // 图章
            Stamp = 5,
            // 字符
            String = 6
        }


        private System.EventHandler dr;

        // 透明尺寸和设置
        private ImageAttributes m_ImageAttributes;
        private string m_StringData;
        private Pen m_ItemPen;
        private string m_MyPenStyleName;
        private Bitmap m_Image;
        private QuickItemType m_TypeItem;
        private DashStyle m_QuickItemPatternStyle;
        /// <summary>
        /// These defaults apply when a constructor does not set the field: MoPen picture, width 10,
        /// fully opaque alpha and round caps.
        /// </summary>
        private CPen.PenStyles m_MyPenStyle = CPen.PenStyles.MoPen;
        private bool m_Selected;
        private bool m_Checked;
        private int m_BoldItem = 10;
        private float m_alpha = 1.0F;
        private LineCap m_StartCapItem = LineCap.Round;
        private LineCap m_EndCapItem = LineCap.Round;
        public string StringData {
            get { return this.m_StringData; }
            set { this.m_StringData = value; }
        }


        public Pen QuickItemPen {
            get { return this.m_ItemPen; }
            set { this.m_ItemPen = value; }
        }

        public string MyPenStyleName {
            get { return this.m_MyPenStyleName; }
            set { this.m_MyPenStyleName = value; }
        }

        public CPen.PenStyles MyPenStyle {
            get { return this.m_MyPenStyle; }
            set { this.m_MyPenStyle = value; }
        }

        public int BoldItem {
            get { return this.m_BoldItem; }
            set { this.m_BoldItem = value; }
        }

        public float AlphaItem {
            get { return this.m_alpha; }
            set { this.m_alpha = value; }
        }

        public Bitmap ImageItem {
            get { return this.m_Image; }
            set { this.m_Image = value; }
        }

        public QuickItemType TypeItem {
            get { return this.m_TypeItem; }
            set { this.m_TypeItem = value; }
        }
        public DashStyle DashStyleItem {
            get { return this.m_QuickItemPatternStyle; }
            set { this.m_QuickItemPatternStyle = value; }
        }
        public LineCap StartCapItem {
            get { return this.m_StartCapItem; }
            set { this.m_StartCapItem = value; }
        }
        public LineCap EndCapItem {
            get { return this.m_EndCapItem; }
            set { this.m_EndCapItem = value; }
        }
        #endregion

        #region 内部方法

        /// <summary>
        /// The setter repaints even when the value does not change.
        /// </summary>
        public bool Selected {
            get {
                return this.m_Selected;
            }
            set {
                this.m_Selected = value;
                this.InvalidateEx();
            }
        }

        public bool Checked {
            get {
                return this.m_Checked;
            }
            set {
                this.m_Checked = value;
                this.InvalidateEx();
            }
        }

        /// <summary>
        /// Invalidates the whole client area, since OnPaint always redraws every layer.
        /// </summary>
        public void InvalidateEx()
        {
            this.Invalidate();
        }
        /// <summary>
        /// Paints in three layers: the checked fill, then the content for TypeItem, then the
        /// selection border last so that it stays on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.HighQuality;
            if (this.Checked) {
                // The fill is inset 5px on each side. On the default 185x40 item it covers (5,5)
                // with size 175x30.
                g.FillRectangle(new SolidBrush(Color.FromArgb(68, 100, 172)), new Rectangle(new Point(5, 5), new Size(this.Width - 10, this.Height - 10)));
            }
            // 画组件
            if (TypeItem == QuickItemType.String) {
                // 话字符，通常指先线
                if (this.StringData.Equals("-")) {
                    // A dim gray line with a white line one pixel below it gives an etched
                    // separator running from x=3 to Width-4.
                    int iHeinght = this.Height / 2;
                    g.DrawLines(new Pen(Color.DimGray, 1), new Point[] { new Point(3, iHeinght), new Point(this.Width - 4, iHeinght) });
                    g.DrawLines(new Pen(Color.White, 1), new Point[] { new Point(3, iHeinght + 1), new Point(this.Width - 4, iHeinght + 1) });
                } else {
                    // 画字符
                    SizeF s = g.MeasureString(this.StringData, CV.FontVar.QuickItemFont);
                    // The text is centered from its measured size. For example, text 45px wide on
                    // a 185px item starts at x = (185-45)/2 = 70.
                    if (this.Enabled) {
                        g.DrawString(this.StringData, CV.FontVar.QuickItemFont, Brushes.Black, (this.Width - s.Width) / 2, (this.Height - s.Height) / 2);
                    } else {
                        // When disabled, the text is drawn in white offset by 1px to the lower
                        // right, then in dim gray on top, which gives an embossed look. The
                        // coordinates are truncated to int so the two copies stay exactly one
                        // pixel apart.
                        int iX = (int)((this.Width - s.Width) / 2);
                        int iY = (int)((this.Height - s.Height) / 2);
                        g.DrawString(this.StringData, CV.FontVar.QuickItemFont, new SolidBrush(Color.White), iX + 1, iY + 1);
                        g.DrawString(this.StringData, CV.FontVar.QuickItemFont, new SolidBrush(Color.DimGray), iX, iY);
                    }
                }
            } else if (TypeItem == QuickItemType.PenStyle) {
                // Only these five pen styles have pictures, and any other value draws nothing.
                if (MyPenStyle == CPen.PenStyles.StarPen) {
                    g.DrawImage(zhtw_frmFormatter.StarPen, this.itembound, this.itembound, GraphicsUnit.Pixel);
                } else if (MyPenStyle == CPen.PenStyles.SmilePen) {
                    g.DrawImage(zhtw_frmFormatter.SmilePen, this.itembound, this.itembound, GraphicsUnit.Pixel);
                } else if (MyPenStyle == CPen.PenStyles.FlowerPen) {
                    g.DrawImage(zhtw_frmFormatter.FlowerPen, this.itembound, this.itembound, GraphicsUnit.Pixel);
                } else if (MyPenStyle == CPen.PenStyles.RainbowPen) {
                    g.DrawImage(zhtw_frmFormatter.RainbowPen, this.itembound, this.itembound, GraphicsUnit.Pixel);
                } else if (MyPenStyle == CPen.PenStyles.MoPen) {
                    g.DrawImage(zhtw_frmFormatter.MoPen, this.itembound, this.itembound, GraphicsUnit.Pixel);
                }
            } else if (TypeItem == QuickItemType.Bold) {
                // 画粗细
                int iHeinght = this.Height / 2;
                // On a 40px-high item, iHeinght is 20, so the label sits at (5,12). The sample
                // line then runs from x=50 to Width-20 at the pen's width.
                g.DrawString(this.BoldItem + "pt", new Font(new System.Drawing.FontFamily("Times New Roman"), 10.0F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular))), new SolidBrush(Color.Black), 5, iHeinght - 8);
                g.DrawLine(this.QuickItemPen, new Point(50, iHeinght), new Point(this.Width - 20, iHeinght));
            } else if (TypeItem == QuickItemType.Alpha) {
                // 画透明度
                int iWidth = this.ImageItem.Width;
                int iHeight = this.ImageItem.Height;
                // The image is centered at its own size. A 32x32 image on a 185x40 item lands at
                // left 92-16=76 and top 20-16=4.
                int iTop = this.Height / 2 - iHeight / 2;
                int iLeft = this.Width / 2 - iWidth / 2;
                g.DrawImage(this.ImageItem, new Rectangle(iLeft, iTop, iWidth, iHeight), 0, 0, iWidth, iHeight, GraphicsUnit.Pixel, m_ImageAttributes);
            } else if (TypeItem == QuickItemType.Stamp) {
                // 画图章
                int iWidth = this.ImageItem.Width;
                int iHeight = this.ImageItem.Height;
                // Stamps are always scaled into a 32x32 square centered on the item, whatever the
                // source size. The alpha attributes from the constructor still apply.
                int iTop = this.Height / 2 - 16;
                int iLeft = this.Width / 2 - 16;
                g.DrawImage(this.ImageItem, new Rectangle(iLeft, iTop, 32, 32), 0, 0, iWidth, iHeight, GraphicsUnit.Pixel, m_ImageAttributes);
            } else if (TypeItem == QuickItemType.DashStyle) {
                // 虚线
                int iHeinght = this.Height / 2;
                // Only the solid sample follows the item width. The patterned samples use fixed x
                // positions between 20 and 121, and any other DashStyle value draws no line.
                if (DashStyleItem == DashStyle.Solid) {
                    g.DrawLine(this.QuickItemPen, new Point(20, iHeinght), new Point(this.Width - 20, iHeinght));
                } else if (DashStyleItem == DashStyle.Dash) {
                    // Dashes are 20px long with 20px gaps.
                    g.DrawLine(this.QuickItemPen, new Point(20, iHeinght), new Point(40, iHeinght));
                    g.DrawLine(this.QuickItemPen, new Point(60, iHeinght), new Point(80, iHeinght));
                    g.DrawLine(this.QuickItemPen, new Point(100, iHeinght), new Point(120, iHeinght));
                } else if (DashStyleItem == DashStyle.Dot) {
                    // Each dot is a 1px segment, but the round caps on the 10px pen make it a
                    // round dot about 10px across.
                    g.DrawLine(this.QuickItemPen, new Point(20, iHeinght), new Point(21, iHeinght));
                    g.DrawLine(this.QuickItemPen, new Point(40, iHeinght), new Point(41, iHeinght));
                    g.DrawLine(this.QuickItemPen, new Point(60, iHeinght), new Point(61, iHeinght));
                    g.DrawLine(this.QuickItemPen, new Point(80, iHeinght), new Point(81, iHeinght));
                    g.DrawLine(this.QuickItemPen, new Point(100, iHeinght), new Point(101, iHeinght));
                    g.DrawLine(this.QuickItemPen, new Point(120, iHeinght), new Point(121, iHeinght));
                } else if (DashStyleItem == DashStyle.DashDot) {
                    g.DrawLine(this.QuickItemPen, new Point(20, iHeinght), new Point(40, iHeinght));
                    g.DrawLine(this.QuickItemPen, new Point(60, iHeinght), new Point(61, iHeinght));
                    g.DrawLine(this.QuickItemPen, new Point(80, iHeinght), new Point(100, iHeinght));
                    g.DrawLine(this.QuickItemPen, new Point(120, iHeinght), new Point(121, iHeinght));
                } else if (DashStyleItem == DashStyle.DashDotDot) {
                    g.DrawLine(this.QuickItemPen, new Point(20, iHeinght), new Point(40, iHeinght));
                    g.DrawLine(this.QuickItemPen, new Point(60, iHeinght), new Point(61, iHeinght));
                    g.DrawLine(this.QuickItemPen, new Point(80, iHeinght), new Point(81, iHeinght));
                    g.DrawLine(this.QuickItemPen, new Point(100, iHeinght), new Point(121, iHeinght));
                }
            } else if (TypeItem == QuickItemType.LineStyle) {
                // The line is inset 20px at both ends so that the caps, including the larger
                // arrowheads, stay inside the item.
                int iHeinght = this.Height / 2;
                g.DrawLine(this.QuickItemPen, new Point(20, iHeinght), new Point(this.Width - 20, iHeinght));
            }

            if (Selected) {
                // The 10px pen is centered on the control's edge, so the half outside is clipped.
                // About 5px stays visible, the same band the checked fill leaves empty.
                g.DrawRectangle(new Pen(Color.FromArgb(10, 36, 106), 10), new Rectangle(Point.Empty, this.Size));
            }

        }

        /// <summary>
        /// Raises OnItemSelected with this item as the sender, passing on the mouse-enter event
        /// arguments.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (dr != null)
                dr(this, e);
        }

        #endregion

    }

}
