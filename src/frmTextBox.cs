using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// A small borderless editor for one line or cell of text, laid over what it edits. In Title
    /// mode it renames a page of frmPageScreen (its Owner), whose item is in Tag; in Other mode it
    /// edits a table cell, Tag being CShape.HitGrid's answer, and the text and the colour chosen
    /// on its colour label go back into the cell. Enter (Ctrl+Enter when multiline) or leaving it
    /// keeps the text, Escape drops the change.
    /// </summary>
    public class frmTextBox : Form
    {
        public enum TextBoxMode { Title, Other }

        private readonly TextBox m_TextBox = new TextBox();
        private readonly Label m_ColorLabel = new Label();
        private string m_Original = "";
        private bool m_Done;

        public frmTextBox()
        {
            SuspendLayout();
            m_TextBox.BorderStyle = BorderStyle.FixedSingle;
            m_TextBox.BackColor = Color.White;
            m_TextBox.Dock = DockStyle.Fill;
            m_TextBox.Font = new Font("Arial", 18f);
            m_TextBox.KeyDown += TextBox_KeyDown;
            m_ColorLabel.Dock = DockStyle.Left;
            m_ColorLabel.Width = 24;
            m_ColorLabel.Visible = false;
            m_ColorLabel.BorderStyle = BorderStyle.FixedSingle;
            m_ColorLabel.Cursor = Cursors.Hand;
            m_ColorLabel.Click += ColorLabel_Click;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Color.White;
            ClientSize = new Size(240, 36);
            Name = "frmTextBox";
            Text = "frmTextBox";
            Controls.Add(m_TextBox);
            Controls.Add(m_ColorLabel);
            ResumeLayout(false);
        }

        public TextBoxMode TMode { get; set; }

        /// <summary>The text; what is set first is also what Escape goes back to.</summary>
        public string Title
        {
            get { return m_TextBox.Text; }
            set
            {
                m_TextBox.Text = value ?? "";
                m_Original = m_TextBox.Text;
                m_TextBox.SelectAll();
            }
        }

        /// <summary>Shows the colour label, which picks the text colour.</summary>
        public void SetColorLabel()
        {
            m_ColorLabel.Visible = true;
        }

        /// <summary>Sets the text colour; the label shows it with the given alpha (0 to 255).</summary>
        public void SetForeColor(Color color, int alpha)
        {
            m_TextBox.ForeColor = Color.FromArgb(255, color);
            m_ColorLabel.BackColor = Color.FromArgb(Math.Max(0, Math.Min(255, alpha)), color);
        }

        public void SetMultiline()
        {
            m_TextBox.Multiline = true;
            m_TextBox.AcceptsReturn = true;
        }

        /// <summary>A smaller font, for table cells.</summary>
        public void SetSmall()
        {
            m_TextBox.Font = new Font("Arial", 11f);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Activate();
            m_TextBox.Focus();
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            Commit(true);
        }

        private void ColorLabel_Click(object sender, EventArgs e)
        {
            using (ColorDialog dialog = new ColorDialog())
            {
                dialog.Color = m_TextBox.ForeColor;
                m_Done = true;
                DialogResult result = dialog.ShowDialog(this);
                m_Done = false;
                if (result == DialogResult.OK)
                {
                    SetForeColor(dialog.Color, m_ColorLabel.BackColor.A);
                }
            }
            m_TextBox.Focus();
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                Commit(false);
            }
            else if (e.KeyCode == Keys.Enter && (!m_TextBox.Multiline || e.Control))
            {
                e.SuppressKeyPress = true;
                Commit(true);
            }
        }

        /// <summary>Ends the edit, keeping the text or not, and closes the editor.</summary>
        public void Commit(bool keep)
        {
            if (m_Done)
                return;
            m_Done = true;
            if (!keep)
            {
                m_TextBox.Text = m_Original;
            }
            if (TMode == TextBoxMode.Title)
            {
                frmPageScreen screen = Owner as frmPageScreen;
                if (screen != null)
                {
                    screen.SetTitle(Title, Tag);
                    return;
                }
            }
            else
            {
                Dictionary<string, object> cell = Tag as Dictionary<string, object>;
                if (keep && cell != null)
                {
                    CShape shape = (CShape)cell["Shape"];
                    int row = (int)cell["Row"];
                    int column = (int)cell["Column"];
                    shape.GridString[row][column] = Title;
                    shape.GridStringColor[row][column] = m_TextBox.ForeColor;
                    CV.DrawVar.IsDirty = true;
                }
                if (CV.s_frmTextBox == this)
                {
                    CV.s_frmTextBox = null;
                }
                if (CV.s_frmDrawSurface != null)
                {
                    CV.s_frmDrawSurface.InvalidateEx();
                }
            }
            Close();
        }
    }
}
