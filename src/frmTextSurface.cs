using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The box a CTextBox's text is typed and edited in: a borderless window holding a rich text
    /// box, put over the text's place on the screen. NewTextShape starts a new text, OpenTextShape
    /// an existing one; ShowSurface shows the box and IsShowSurface = false puts it away (it does
    /// not show otherwise, also when the overlays are shown together). GetTextShape renders the
    /// typed text, through RtfGenerator when one is open, into the text's picture and returns the
    /// CTextBox: a new one (IsNew, not yet on any board, placed where the box is on the screen) or
    /// the opened one. With AutoResizeText the box grows with the text and lines do not wrap;
    /// otherwise text wraps at the box's width.
    /// </summary>
    public class frmTextSurface : Form
    {
        private static readonly Size MinBoxSize = new Size(120, 50);

        private readonly RichTextBoxEx m_RichTextBox;
        private bool m_IsShowSurface;
        private bool m_AutoResizeText = true;
        /// <summary>The text being edited, null for a new one.</summary>
        private CTextBox m_TextShape;
        private frmRTFGenerator m_RtfGenerator;

        public frmTextSurface()
        {
            m_RichTextBox = new RichTextBoxEx();
            SuspendLayout();
            m_RichTextBox.BackColor = Color.White;
            m_RichTextBox.BorderStyle = BorderStyle.FixedSingle;
            m_RichTextBox.Dock = DockStyle.Fill;
            m_RichTextBox.Font = new Font("標楷體", 20.25F, FontStyle.Regular, GraphicsUnit.Point, 136);
            m_RichTextBox.ScrollBars = RichTextBoxScrollBars.None;
            m_RichTextBox.WordWrap = false;
            m_RichTextBox.Name = "richTextBox1";
            m_RichTextBox.TextChanged += delegate { FitText(); };
            m_RichTextBox.MouseDown += delegate { m_RichTextBox.Focus(); };
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            BackColor = Color.White;
            ClientSize = MinBoxSize;
            Name = "frmTextSurface";
            Text = "frmTextSurface";
            Controls.Add(m_RichTextBox);
            ResumeLayout(false);
        }

        public RichTextBox RichTextBox
        {
            get { return m_RichTextBox; }
        }

        /// <summary>
        /// The form that renders the text, opened by the callers around an edit or an import;
        /// without it the box renders the text itself. The callers show it at opacity 0; where
        /// a window has no opacity (X11 without a compositor) it is shaped to nothing instead, so
        /// it hides no part of the box.
        /// </summary>
        public frmRTFGenerator RtfGenerator
        {
            get { return m_RtfGenerator; }
            set
            {
                m_RtfGenerator = value;
                if (value != null)
                {
                    value.HandleCreated += delegate { XShape.SetBounding(value, new Rectangle[0]); };
                    // Shown after the box, it takes the keyboard: the box takes it back.
                    value.Shown += delegate { value.BeginInvoke((MethodInvoker)delegate { m_RichTextBox.Focus(); }); };
                }
            }
        }

        /// <summary>True while the text is new, from NewTextShape until OpenTextShape.</summary>
        public bool IsNew { get; private set; }

        public bool AutoResizeText
        {
            get { return m_AutoResizeText; }
            set
            {
                m_AutoResizeText = value;
                m_RichTextBox.WordWrap = !value;
            }
        }

        /// <summary>
        /// Whether the box is up. Setting it false hides the box and closes the render form.
        /// </summary>
        public bool IsShowSurface
        {
            get { return m_IsShowSurface; }
            set
            {
                if (value)
                {
                    ShowSurface();
                    return;
                }
                m_IsShowSurface = false;
                Hide();
                if (RtfGenerator != null)
                {
                    RtfGenerator.Close();
                    RtfGenerator = null;
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            PerPixelAlphaForm.MakeToolWindow(this);
        }

        /// <summary>The box is seen only while a text is being typed.</summary>
        protected override void SetVisibleCore(bool value)
        {
            base.SetVisibleCore(value && m_IsShowSurface);
        }

        /// <summary>Starts a new, empty text in the default font, growing with what is typed.</summary>
        public void NewTextShape()
        {
            m_TextShape = null;
            IsNew = true;
            AutoResizeText = true;
            m_RichTextBox.Clear();
            m_RichTextBox.SelectionColor = m_RichTextBox.ForeColor;
            ClientSize = MinBoxSize;
        }

        /// <summary>
        /// Opens a text for editing: its RTF in the box, the box over the text's place on the
        /// screen, the text moved by shift as the board is.
        /// </summary>
        public void OpenTextShape(CTextBox textBox, Point shift)
        {
            m_TextShape = textBox;
            IsNew = false;
            AutoResizeText = textBox.AutoSize || textBox.TextRTF == null;
            Rectangle r = textBox.Bound;
            ShapeEvent.ShiftRectangle(textBox, shift, ref r);
            Location = new Point(r.X + CV.s_frmDrawSurface.Left, r.Y + CV.s_frmDrawSurface.Top);
            ClientSize = new Size(Math.Max(MinBoxSize.Width, r.Width), Math.Max(MinBoxSize.Height, r.Height));
            if (textBox.TextRTF != null)
            {
                m_RichTextBox.Rtf = textBox.TextRTF;
                // Mono's rich text box reads the RTF's closing paragraph mark as one more line.
                if (m_RichTextBox.Text == textBox.TextMessage + "\n")
                {
                    m_RichTextBox.Select(m_RichTextBox.TextLength - 1, 1);
                    m_RichTextBox.SelectedText = "";
                }
            }
            else
                m_RichTextBox.Text = textBox.TextMessage ?? "";
            FitText();
        }

        /// <summary>Shows the box on top and gives it the keyboard.</summary>
        public void ShowSurface()
        {
            m_IsShowSurface = true;
            Show();
            BringToFront();
            m_RichTextBox.Focus();
        }

        /// <summary>With AutoResizeText, makes the box as large as its text.</summary>
        private void FitText()
        {
            if (!m_AutoResizeText || !m_RichTextBox.IsHandleCreated)
                return;
            int right = 0, bottom = 0;
            for (int i = 0; i < m_RichTextBox.TextLength; i++)
            {
                Point p = m_RichTextBox.GetPositionFromCharIndex(i);
                right = Math.Max(right, p.X);
                bottom = Math.Max(bottom, p.Y);
            }
            int line = m_RichTextBox.Font.Height * 2;
            ClientSize = new Size(Math.Max(MinBoxSize.Width, right + line), Math.Max(MinBoxSize.Height, bottom + line));
        }

        /// <summary>
        /// Renders the rtf as the text's picture: the path of its file and the picture, or null for
        /// no text. Without wrap the text keeps its lines; with wrap it wraps at width.
        /// </summary>
        private Bitmap Render(string rtf, bool auto, int width, out string path)
        {
            path = null;
            if (RtfGenerator != null && !RtfGenerator.IsDisposed)
            {
                path = RtfGenerator.PrintEMF(rtf, Color.White, auto, new Size(width, Math.Max(MinBoxSize.Height, Height)));
            }
            else
            {
                using (RichTextBoxEx box = new RichTextBoxEx())
                {
                    box.BackColor = Color.White;
                    box.WordWrap = !auto;
                    box.Width = width;
                    box.Rtf = rtf;
                    path = box.RTFtoEMF(false);
                }
            }
            if (path == null || !File.Exists(path))
                return null;
            using (Bitmap file = new Bitmap(path))
            {
                return new Bitmap(file);
            }
        }

        /// <summary>
        /// The typed text as a CTextBox, its picture rendered anew, or null when nothing is typed.
        /// A new text is placed where the box is, in drawing-surface coordinates; an opened one
        /// keeps its place and takes the picture's size.
        /// </summary>
        public IObject GetTextShape()
        {
            string rtf = m_RichTextBox.Rtf;
            string path = null;
            Bitmap picture = m_RichTextBox.TextLength == 0 ? null : Render(rtf, m_AutoResizeText, ClientSize.Width, out path);
            if (picture == null)
                return null;
            Point location = m_TextShape != null ? m_TextShape.Bound.Location
                : new Point(Left - CV.s_frmDrawSurface.Left, Top - CV.s_frmDrawSurface.Top);
            CTextBox textBox = m_TextShape ?? new CTextBox(picture, location, location);
            SetPicture(textBox, picture, path);
            textBox.TextRTF = rtf;
            textBox.TextMessage = m_RichTextBox.Text;
            textBox.TextFont = m_RichTextBox.Font;
            textBox.ForeColor = m_RichTextBox.ForeColor;
            textBox.AutoSize = m_AutoResizeText;
            textBox.Bound = new Rectangle(location, picture.Size);
            if (m_TextShape == null)
            {
                textBox.InitObject();
            }
            return textBox;
        }

        private static void SetPicture(CTextBox textBox, Bitmap picture, string path)
        {
            Bitmap old = textBox.Image;
            textBox.Image = picture;
            textBox.BMPSize = picture.Size;
            textBox.EMFFile = path;
            if (old != null && old != picture)
                old.Dispose();
        }

        /// <summary>
        /// Renders a text's RTF into its picture again (after it was restored or resized); its
        /// bound stays, and the picture is drawn into it. repaint redraws the drawing surface.
        /// </summary>
        public void UpdateShape(CTextBox textBox, bool repaint)
        {
            if (textBox.TextRTF == null)
                return;
            string path;
            Bitmap picture = Render(textBox.TextRTF, textBox.AutoSize, Math.Max(20, textBox.Bound.Width), out path);
            if (picture == null)
                return;
            SetPicture(textBox, picture, path);
            if (repaint)
                CV.s_frmDrawSurface.InvalidateEx();
        }
    }
}
