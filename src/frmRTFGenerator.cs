/*
 * Provides an off-screen-style, borderless form around a RichTextBoxEx that renders RTF through
 * RTFtoEMF. PrintEMF sets the sizing mode, loads the RTF and background colour, renders, and
 * returns the result. WndProc listens for the rich edit's EN_REQUESTRESIZE notifications and
 * resizes the form to fit the content, but only while CalcSize is true. The auto-resize mode also
 * switches word wrapping.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Image=System.Drawing.Image;
using SystemColor = System.Drawing.Color;
using TextBox = System.Windows.Forms.TextBox;

namespace ZenraNor
{
    public class frmRTFGenerator : Form
    {
        private IContainer components;

        /// <summary>
        /// When true, the form grows in both directions to fit the text; when false, the width is
        /// fixed and only the height follows.
        /// </summary>
        private bool m_autoResizeText = true;

        public RichTextBoxEx richTextBox1;

        /// <summary>
        /// While false, WndProc ignores resize requests, so a size set by hand stays in place.
        /// </summary>
        public bool CalcSize = true;

        public frmRTFGenerator()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.richTextBox1 = new RichTextBoxEx();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.Color.White;
            this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.Font = new System.Drawing.Font("標楷體", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.richTextBox1.Location = new System.Drawing.Point(0, 0);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.richTextBox1.Size = new System.Drawing.Size(255, 191);
            this.richTextBox1.TabIndex = 9;
            this.richTextBox1.Text = "";
            this.richTextBox1.WordWrap = false;
            // 
            // frmRTFGenerator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(255, 191);
            this.Controls.Add(this.richTextBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmRTFGenerator";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "frmRTFGenerator";
            this.ResumeLayout(false);

        }

        public bool AutoResizeText
        {
            get
            {
                return m_autoResizeText;
            }
            set
            {
                m_autoResizeText = value;
                // Auto-resize needs unwrapped text so that the requested width reflects the
                // longest line.
                richTextBox1.WordWrap = !m_autoResizeText;
            }
        }

        public string PrintEMF(string rtf, SystemColor alpha, bool auto, Size size)
        {
            AutoResizeText = auto;
            if (!AutoResizeText)
            {
                // In fixed mode, resizing is paused before the RTF is loaded, so requests raised
                // by the load cannot override the given size. CalcSize is turned back on after
                // rendering.
                CalcSize = false; Size = size;
            }
            richTextBox1.Rtf = rtf;
            richTextBox1.BackColor = alpha;
            string s = richTextBox1.RTFtoEMF(false);
            CalcSize = true;
            return s;
        }

        protected override void WndProc(ref Message m)
        {
            try
            {
                switch (m.Msg)
                {
                    case API.WM_NOTIFY:
                        {
                            // Reads only the header first; the same LParam is then re-read as
                            // REQSIZE, which begins with that header, once the code matches.
                            API.NMHDR nm = (API.NMHDR)Marshal.PtrToStructure(m.LParam, typeof(API.NMHDR));
                            if (nm.code == API.EN_REQUESTRESIZE)
                            {
                                API.REQSIZE reqSize = (API.REQSIZE)Marshal.PtrToStructure(m.LParam, typeof(API.REQSIZE));
                                if (CalcSize)
                                {
                                    if (AutoResizeText == true)
                                    {
                                        // Adds a 20 px margin to each side of the requested
                                        // content box, e.g. 200x40 becomes 220x60, with 20 as a
                                        // floor.
                                        int width = reqSize.rect.Width + 20;
                                        int height = reqSize.rect.Height + 20;
                                        if (width < 20) width = 20;
                                        if (height < 20) height = 20;
                                        SuspendLayout();
                                        // Assigns only on change, which avoids extra layout
                                        // passes.
                                        if (width != Width) Width = width;
                                        if (height != Height) Height = height;
                                        ResumeLayout();
                                    }
                                    else
                                    {
                                        // In fixed-width mode only the height is applied, and the
                                        // form keeps its current width.
                                        int width = reqSize.rect.Width;
                                        int height = reqSize.rect.Height + 20;
                                        if (width < 20) width = 20;
                                        if (height < 20) height = 20;
                                        SuspendLayout();
                                        if (height != Height) Height = height;
                                        ResumeLayout();
                                    }
                                }
                            }
                        }
                        break;
                }
                // Every message, handled or not, still goes to the base handler, and any exception
                // in this path is discarded.
                base.WndProc(ref m);
            }
            catch
            {
            }
        }
    }
}
