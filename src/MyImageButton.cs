/*
 * Builds a clickable image button from a centred picture box above a bottom-docked caption label.
 * The control and both children route mouse enter, leave, down and up to the same four handlers.
 * Those handlers record hover or press in MouseEvt and repaint. OnPaint turns that state, or
 * Locked, into a one-pixel bevelled border. A click is raised on mouse-up only when the button is
 * enabled, was pressed first and the pointer lies inside rect.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ZenraNor
{
    public class MyImageButton :  System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;

        private System.Windows.Forms.PictureBox pictureBox1;

        /// <summary>
        /// Static key shared by every instance for its own Events list; the handlers actually
        /// invoked on click are the ones kept in m_myevent.
        /// </summary>
        private static object m_Key = new object();

        private EventHandler m_myevent;

        private bool m_mousedown;

        private static object m_Key2 = new object();

        /// <summary>
        /// Hover and press state read by OnPaint; None draws no border.
        /// </summary>
        public MouseType MouseEvt;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The control is 115x59: the label takes the bottom 21 pixels (y 38 to 58) and the picture
        /// box fills the remaining 115x38. Handlers are attached to both children as well as the
        /// control, because a child receives the mouse messages over its own area and the parent
        /// does not.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.label1.Location = new System.Drawing.Point(0, 38);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(115, 21);
            this.label1.TabIndex = 1;
            this.label1.Text = "label1";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label1.MouseLeave += new System.EventHandler(this.MyImageButton_MouseLeave);
            this.label1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MyImageButton_MouseDown);
            this.label1.MouseEnter += new System.EventHandler(this.MyImageButton_MouseEnter);
            this.label1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MyImageButton_MouseUp);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(115, 38);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseLeave += new System.EventHandler(this.MyImageButton_MouseLeave);
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MyImageButton_MouseDown);
            this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MyImageButton_MouseUp);
            this.pictureBox1.MouseEnter += new System.EventHandler(this.MyImageButton_MouseEnter);
            // 
            // MyImageButton
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.Name = "MyImageButton";
            this.Size = new System.Drawing.Size(115, 59);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MyImageButton_MouseDown);
            this.MouseEnter += new System.EventHandler(this.MyImageButton_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.MyImageButton_MouseLeave);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MyImageButton_MouseUp);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        public enum MouseType
        {
            None,
            MouseMove,
            MouseDown,
            Disable
        }

        /// <summary>
        /// Adds each subscriber both to the component Events list and to m_myevent; MouseUp invokes
        /// m_myevent, passing the MouseEventArgs as the EventArgs.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Click事件")]
        public event EventHandler _doClick
        {
            add
            {
                base.Events.AddHandler(m_Key, value);
                m_myevent += value;
            }
            remove
            {
                base.Events.RemoveHandler(m_Key, value);
                m_myevent -= value;
            }
        }

        /// <summary>
        /// Backs _Enable. While it is false, down, enter and leave are ignored and no click is
        /// raised, though MouseUp still resets the state and repaints. rect keeps origin (0,0) and
        /// takes its size from OnResize, and MouseUp tests the pointer against it.
        /// </summary>
        private bool m_endable = true;
        Rectangle rect = Rectangle.Empty;

        private string m_Text = "";
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Text")]
        public string _Text
        {
            get
            {
                return m_Text;
            }
            set
            {
                m_Text = value;
                label1.Text = value;
            }
        }


        private bool m_ShowText = true;
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("Text")]
        public bool _ShowText
        {
            get
            {
                return m_ShowText;
            }
            // Hiding the label removes it from docking, so the picture box then fills the whole
            // control.
            set
            {
                m_ShowText = value;
                label1.Visible = m_ShowText;
            }
        }


        private Bitmap m_Picture;
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("Picture")]
        public Bitmap _Picture
        {
            get
            {
                return m_Picture;
            }
            // Stores the same Bitmap reference in the picture box; CenterImage shows it unscaled
            // and centred, clipping it if it is larger.
            set
            {
                m_Picture = value;
                pictureBox1.Image = value;

            }
        }


        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("使之無作用")]
        public bool _Enable
        {
            get
            {
                return m_endable;
            }
            set
            {
                m_endable = value;
            }
        }

        private bool m_locked = false;

        public bool Locked
        {
            get
            {
                return m_locked;
            }
            // Repaints at once because OnPaint checks Locked before MouseEvt and draws the pressed
            // bevel whatever the mouse does.
            set
            {
                m_locked = value;
                InvalidateEx();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            rect.Size = this.Size;
        }
       
        public MyImageButton()
        {
            InitializeComponent();
            // Set after InitializeComponent: user painting plus double buffering lets OnPaint draw
            // the border without background flicker.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public void InvalidateEx()
        {
            Invalidate();
        }

        /// <summary>
        /// Static, so one set of colours and pens serves every button.
        /// </summary>
        static Color c245 = Color.FromArgb(245, 245, 245);
        static Color c230 = Color.FromArgb(230, 230, 230);
        static Color c206 = Color.FromArgb(206, 206, 206);
        static Color c92 = Color.FromArgb(92, 92, 92);

        static Pen pen1 = new Pen(c92, 1f);
        static Pen pen2 = new Pen(Color.White, 1f);
        static Pen pen3 = new Pen(c206, 1f);

        /// <summary>
        /// The outer rectangle uses Width-1 and Height-1 because DrawRectangle includes its right
        /// and bottom edge. For a 115x59 control it spans x 0 to 114 and y 0 to 58, and the inner
        /// lines run at x 1 and 113 and at y 1 and 57. Hover draws white top and left edges with
        /// grey bottom and right edges, a raised look. Press and Locked swap them for a sunken
        /// look.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            if (Locked)
            {
                g.DrawRectangle(pen1,
                    new Rectangle(0, 0, this.Width - 1, this.Height - 1));
                g.DrawLine(pen3, new Point(1, 1), new Point(this.Width - 2, 1));
                g.DrawLine(pen3, new Point(1, 1), new Point(1, this.Height - 2));
                g.DrawLine(pen2, new Point(this.Width - 2, 1), new Point(this.Width - 2, this.Height - 2));
                g.DrawLine(pen2, new Point(1, this.Height - 2), new Point(this.Width - 2, this.Height - 2));
                return;
            }
            if (MouseEvt == MouseType.MouseMove)
            {
                g.DrawRectangle(pen1,
                    new Rectangle(0, 0, this.Width - 1, this.Height - 1));
                g.DrawLine(pen2, new Point(1, 1), new Point(this.Width - 2, 1));
                g.DrawLine(pen2, new Point(1, 1), new Point(1, this.Height - 2));
                g.DrawLine(pen3, new Point(this.Width - 2, 1), new Point(this.Width - 2, this.Height - 2));
                g.DrawLine(pen3, new Point(1, this.Height - 2), new Point(this.Width - 2, this.Height - 2));
                return;
            }
            if (MouseEvt == MouseType.MouseDown)
            {
                g.DrawRectangle(pen1,
                    new Rectangle(0, 0, this.Width - 1, this.Height - 1));
                g.DrawLine(pen3, new Point(1, 1), new Point(this.Width - 2, 1));
                g.DrawLine(pen3, new Point(1, 1), new Point(1, this.Height - 2));
                g.DrawLine(pen2, new Point(this.Width - 2, 1), new Point(this.Width - 2, this.Height - 2));
                g.DrawLine(pen2, new Point(1, this.Height - 2), new Point(this.Width - 2, this.Height - 2));
                return;
            }

        }

        private void MyImageButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_endable)
            {
                m_mousedown = true;
                MouseEvt = MouseType.MouseDown;
                InvalidateEx();
            }
        }

        private void MyImageButton_MouseLeave(object sender, EventArgs e)
        {
            if (m_endable)
            {
                MouseEvt = MouseType.None;
                InvalidateEx();
            }
        }

        private void MyImageButton_MouseEnter(object sender, EventArgs e)
        {
            if (m_endable)
            {
                MouseEvt = MouseType.MouseMove;
                InvalidateEx();
            }
        }

        private void MyImageButton_MouseUp(object sender, MouseEventArgs e)
        {
          
            // Every release returns to the hover look; m_mousedown is cleared last so the click
            // test below still sees the press.
            MouseEvt = MouseType.MouseMove;
            if (m_endable && m_mousedown)
            {
                // Example: with rect sized 115x59, a release at (50,20) raises the click and one
                // at (130,20) does not.
                if (m_myevent != null && rect.Contains(e.Location))
                {
                    m_myevent(this, e);
                }
            }
            InvalidateEx();
            m_mousedown = false;
        }

    }

}
