/*
 * Draws one small slide button showing an index number, optionally over a thumbnail image, and
 * re-raises its Click and DoubleClick through the _doClick and _doDoubleClick events. Setting
 * _Selected, _ScreenIndex or ThumbnailImage invalidates the control, so the Paint handler redraws
 * it from those fields. The control owns the thumbnail image and disposes it when it is replaced
 * or cleared.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace ZenraNor
{
    /// <summary>
    /// User control items used to manage slides
    /// </summary>
    public class uiScreenItem : System.Windows.Forms.UserControl
    {
        #region Windows Form copon
        private System.ComponentModel.IContainer components;


        #endregion

        #region Constructors

        public uiScreenItem()
        {
            InitializeComponent();
        }

        #endregion

        #region System.Windows.Forms.UserControl override

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Add click event handling
        private static object m_Key = new object();
        /// <summary>
        /// Each handler is stored both in the component's Events list and in the private m_myevent
        /// delegate; UScreenItem_Click invokes only the private delegate, passing on its own sender
        /// and arguments.
        /// </summary>
        [Description("Click事件")]
        [DefaultValue("")]
        [Browsable(true)]
        public event EventHandler _doClick
        {
            add
            {
                this.Events.AddHandler(m_Key, value);
                m_myevent += value;
            }

            remove
            {
                this.Events.RemoveHandler(m_Key, value);
                m_myevent -= value;
            }
        }

        private EventHandler m_myevent;

        #endregion
        #region Add DoubleClick event handling
        private static object m_Key2 = new object();
        /// <summary>
        /// Same scheme as _doClick, raised from uiScreenItem_DoubleClick through m_myevent2.
        /// </summary>
        [Browsable(true), Description("DoubleClick事件"), DefaultValue("")]
        public event EventHandler _doDoubleClick
        {
            add
            {
                this.Events.AddHandler(m_Key2, value);
                m_myevent2 += value;
            }

            remove
            {
                this.Events.RemoveHandler(m_Key2, value);
                m_myevent2 -= value;
            }
        }

        private EventHandler m_myevent2;
        #endregion

        #region Event Handling

        private bool m_selected;

        /// <summary>
        /// Switches painting between the thumbnail look and the plain gray look.
        /// </summary>
        [Browsable(true), Description("ScreenFocus"), DefaultValue("")]
        public bool _Selected
        {
            get
            {
                return m_selected;
            }

            set
            {
                m_selected = value;
                this.Invalidate();
            }
        }

        private int m_index = 0;

        /// <summary>
        /// Drawn as the centred number; when not selected, a value of 0 or below draws no number.
        /// </summary>
        [Browsable(true), Description("ScreenIndex"), DefaultValue("")]
        public int _ScreenIndex
        {
            get
            {
                return m_index;
            }

            set
            {
                m_index = value;
                this.Invalidate();
            }
        }

        #endregion

        #region
        private static SolidBrush S_BRUSH = new SolidBrush(Color.FromArgb(82, 85, 91));
        private static Font S_FONT = new Font("Arial", 18, FontStyle.Regular);
        /// <summary>
        /// One point shared by all instances, recalculated before each DrawString.
        /// </summary>
        private static PointF S_POINT = PointF.Empty;

        /// <summary>
        /// Match the 35x27 size set in InitializeComponent.
        /// </summary>
        public static int S_WIDTH = 35;
        public static int S_HEIGHT = 27;

        /// <summary>
        /// Write-only: true disposes and drops the current thumbnail, and false does nothing.
        /// </summary>
        public bool ThumbnailImageClear
        {
            set
            {
                if (value && m_ThumbnailImage != null)
                {
                    m_ThumbnailImage.Dispose();
                    m_ThumbnailImage = null;
                }
            }
        }
        /// <summary>
        /// The setter disposes the previously held image before storing the new one, so callers
        /// hand over ownership and must not use the old image afterwards.
        /// </summary>
        public Image ThumbnailImage
        {
            get
            {
                return m_ThumbnailImage;
            }
            set
            {
                if (m_ThumbnailImage != null)
                {
                    m_ThumbnailImage.Dispose();
                    m_ThumbnailImage = null;
                }
                m_ThumbnailImage = value;
                this.Invalidate();
            }
        }
        private Image m_ThumbnailImage;

        /// <summary>
        /// Selected: the thumbnail at (0,0), or a white box with a gray border when there is none,
        /// then always the index. Not selected: a light gray box with a darker border, with the
        /// index only when above zero.
        /// </summary>
        private void UScreenItem_Paint(object sender, PaintEventArgs e)
        {
            if (m_selected)
            {
                Graphics g = this.CreateGraphics();

                if (m_ThumbnailImage != null)
                {
                    g.DrawImage(m_ThumbnailImage, 0, 0);
                }
                else
                {
                    g.FillRectangle(Brushes.White, new Rectangle(0, 0, this.Width - 1, this.Height - 1));
                    g.DrawRectangle(Pens.Gray, new Rectangle(0, 0, this.Width - 1, this.Height - 1));
                }

                SizeF size = g.MeasureString(m_index + "", S_FONT);
                // Integer halves of the control size minus half the text size. With width 35 and
                // text 13 pixels wide, X is 17 - 6.5 = 10.5; Y gets 1 extra pixel down.
                S_POINT.X = this.Size.Width / 2 - size.Width / 2;
                S_POINT.Y = this.Size.Height / 2 - size.Height / 2 + 1;

                g.DrawString(m_index + "", S_FONT, Brushes.Black, S_POINT);
                g.Dispose();
            }
            else
            {
                Graphics g = this.CreateGraphics();

                g.FillRectangle(new SolidBrush(Color.FromArgb(212, 211, 209)), new Rectangle(0, 0, this.Width - 1, this.Height - 1));
                g.DrawRectangle(new Pen(Color.FromArgb(151, 150, 149)), new Rectangle(0, 0, this.Width - 1, this.Height - 1));

                if (m_index > 0)
                {
                    SizeF size = g.MeasureString(m_index + "", S_FONT);
                    S_POINT.X = this.Size.Width / 2 - size.Width / 2;
                    S_POINT.Y = this.Size.Height / 2 - size.Height / 2 + 1;

                    g.DrawString(m_index + "", S_FONT, Brushes.Black, S_POINT);
                }

                g.Dispose();
            }
        }
        #endregion

        #region Event handling Members UI Control Event Handling

        /// <summary>
        /// Forwards the click only when a _doClick handler is attached.
        /// </summary>
        private void UScreenItem_Click(object sender, EventArgs e)
        {
            if (m_myevent != null)
            {
                m_myevent(sender, e);
            }
        }

        private void uiScreenItem_DoubleClick(object sender, EventArgs e)
        {
            if (m_myevent2 != null)
            {
                m_myevent2(sender, e);
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // uiScreenItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "uiScreenItem";
            this.Size = new System.Drawing.Size(35, 27);
            this.DoubleClick += new System.EventHandler(this.uiScreenItem_DoubleClick);
            this.Click += new System.EventHandler(this.UScreenItem_Click);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.UScreenItem_Paint);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
