using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The red frame round the part of the screen being recorded: a clear window whose bounds are
    /// that part, with only its border drawn.
    /// </summary>
    public class frmRecordRect : Form
    {
        private static readonly Pen FramePen = new Pen(Color.Red, 3f) { DashStyle = DashStyle.Dash };

        public frmRecordRect()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            Name = "frmRecordRect";
            Text = "frmRecordRect";
            BackColor = PerPixelAlphaForm.KeyColor;
            TransparencyKey = PerPixelAlphaForm.KeyColor;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (GraphicsPath frame = new GraphicsPath())
            {
                frame.AddRectangle(new Rectangle(1, 1, ClientSize.Width - 3, ClientSize.Height - 3));
                e.Graphics.DrawPath(FramePen, frame);
                // Without a colour key only the frame is seen.
                XShape.SetBounding(this, frame, FramePen);
            }
        }
    }
}
