/*
 * Shows a scrollable vertical column of numbered screen thumbnails in a top-most "Page Sorter"
 * window, with selection and a drop marker while dragging. On load, csInit captures ten images
 * into ScreenList. The panel's Paint handler lays out every thumbnail from the scroll offset and
 * stores each one's Bound, and the mouse handlers hit-test against those stored bounds. MouseDown
 * arms dragging when something is selected, MouseMove records the thumbnail under the cursor,
 * Paint draws a red bar for it, and MouseUp applies the click selection and ends the drag.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using ZenraNor.zhtw;

namespace ZenraNor
{
    public class frmSlideViewer : System.Windows.Forms.Form
    {
        /// <summary>
        /// Draw order is list order; each item's Bound is rewritten on every paint.
        /// </summary>
        List<MyScreen> ScreenList = new List<MyScreen>();
        /// <summary>
        /// Filled on a left MouseDown with the thumbnails selected at that moment.
        /// </summary>
        List<MyScreen> DropList = new List<MyScreen>();
        /// <summary>
        /// Negative of the panel's scroll value, added to every thumbnail's Y so content moves up
        /// as the user scrolls down.
        /// </summary>
        int ScrollY = 0;
        bool IsMouseDown = false;
        /// <summary>
        /// Thumbnail under the cursor during a drag, with the cursor point below; Paint uses both
        /// for the red marker, and MouseUp clears the thumbnail.
        /// </summary>
        MyScreen CurrentScreen = null;
        Point CurrentPosistion = Point.Empty;

        /// <summary>
        /// Bound starts at (0,0) with the bitmap's size and gets its position only from the panel's
        /// Paint, so hit tests before the first paint see every item at the origin.
        /// </summary>
        internal class MyScreen
        {
            public int Number = 0;
            public bool Selected = false;
            public Bitmap Screen = null;
            public Rectangle Bound = Rectangle.Empty;

            public MyScreen(Bitmap bmp)
            {
                Screen = bmp;
                Bound.Width = bmp.Width;
                Bound.Height = bmp.Height;
            }

            public int X { get { return Bound.Left; } }
            public int Y { get { return Bound.Top; } }
            public int Width { get { return Bound.Width; } }
            public int Height { get { return Bound.Height; } }

            public void Paint(Graphics g)
            {
                g.DrawImage(Screen, X, Y);
                g.DrawRectangle(Pens.Black, Bound);

                // Number badge: a 25x25 square inset 5 pixels from the top and right edges.
                Rectangle r1 = new Rectangle(this.X + this.Width - 30, this.Y + 5, 25, 25);
                g.FillRectangle(Brushes.White, r1);
                g.DrawRectangle(Pens.Black, r1);

                Font font = new Font("Arial", 12.75f, FontStyle.Bold);
                SizeF size = g.MeasureString(Number.ToString(), font);
                // Centres the number in the badge, nudged 2 pixels down.
                PointF p = new PointF(r1.X + (r1.Width - size.Width) / 2, 2 + r1.Y + (r1.Height - size.Height) / 2);
                g.DrawString(Number.ToString(), font, Brushes.Black, p);

                // Selection is shown as a semi-transparent black layer (alpha 155) over the whole
                // thumbnail.
                if (this.Selected)
                {
                    g.FillRectangle(new SolidBrush(Color.FromArgb(155, Color.Black)), Bound);
                }
            }
        }

        #region Windows Form Copon

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private BriviZa.NXTeach.cscomponet.CapturePanel capturePanel1;
        private System.Windows.Forms.Panel panel2;

        #endregion

        public frmSlideViewer()
        {
            InitializeComponent();
        }

        #region Form Passive method

        private void csInit()
        {
            for (int i = 0; i < 10; i++)
            {
                // Each of the ten entries gets its own capture of the same 240x160 region; numbers
                // run 1 to 10.
                Bitmap bmp = Utilities.CaptureWindow(true, new Rectangle(0, 0, 240, 160));

                MyScreen ms = new MyScreen(bmp);
                ms.Number = i + 1;

                ScreenList.Add(ms);
            }
            this.InvalidateEx();
        }

        private void csFree()
        {

        }

        private void InvalidateEx()
        {
            this.capturePanel1.Invalidate();
        }

        #endregion

        #region Management Interface event handling

        private void capturePanel1_Scroll(object sender, ScrollEventArgs e)
        {
            ScrollY = -e.NewValue;
            this.InvalidateEx();
        }

        #endregion
        #region Override @Form method

        /// <summary>
        /// @Form is triggered when the binding event, you can do some initialization work in this
        /// </summary>
        /// <param name="e">status quo</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            csInit();
        }

        /// <summary>
        /// @Form closes the event, you can release some used resources
        /// </summary>
        /// <param name="e">status quo</param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            csFree();
        }

        #endregion

        #region CapturePanel event handling

        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Dragging starts only if at least one thumbnail is already selected; clicking an
        /// unselected item selects it later, in MouseUp.
        /// </summary>
        private void capturePanel1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                DropList.Clear();
                foreach (MyScreen ms in ScreenList)
                {
                    if (ms.Selected)
                    {
                        DropList.Add(ms);
                    }
                }

                IsMouseDown = DropList.Count > 0;
            }
        }

        private void capturePanel1_MouseUp(object sender, MouseEventArgs e)
        {
            this.HitTest(e);
            IsMouseDown = false;
            CurrentScreen = null;
        }

        /// <summary>
        /// Only the first thumbnail containing the cursor is recorded; moving over gaps keeps the
        /// last one recorded.
        /// </summary>
        private void capturePanel1_MouseMove(object sender, MouseEventArgs e)
        {

            if (IsMouseDown)
            {
                foreach (MyScreen ms in ScreenList)
                {
                    if (ms.Bound.Contains(e.Location))
                    {
                        CurrentScreen = ms;
                        CurrentPosistion = e.Location;

                        this.InvalidateEx();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Handles left clicks only. With Ctrl held, the first hit thumbnail toggles and the others
        /// keep their state. Without Ctrl, every thumbnail is deselected and the hit one becomes
        /// selected, so a plain click picks a single item.
        /// </summary>
        private void HitTest(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                bool bIsPressCtrl = false;
                if ((ModifierKeys & Keys.Control) == Keys.Control)
                {
                    bIsPressCtrl = true;
                }

                bool bRedraw = false;
                if (bIsPressCtrl)
                {
                    foreach (MyScreen ms in ScreenList)
                    {
                        if (ms.Bound.Contains(e.Location))
                        {
                            ms.Selected = !ms.Selected;
                            bRedraw = true;
                            break;
                        }
                    }
                }
                else
                {
                    foreach (MyScreen ms in ScreenList)
                    {
                        ms.Selected = false;
                        if (ms.Bound.Contains(e.Location))
                        {
                            ms.Selected = true;
                            bRedraw = true;
                        }
                    }
                }

                if (bRedraw)
                {
                    this.InvalidateEx();
                }
            }
        }

        private void capturePanel1_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            int x = 10;
            int y = 10;
            int gap = 15;

            int _x = 0;
            int _y = 0;

            int i = 0;
            MyScreen msCurrent = null;
            foreach (MyScreen ms in ScreenList)
            {
                msCurrent = ms;

                _x = x;
                // Stacks thumbnails at x = 10 with a 15-pixel gap. For 160-pixel-high images and
                // no scroll, item 0 sits at y = 10 and item 1 at 10 + 160 + 15 = 185.
                _y = y + i * ms.Height + i * gap + ScrollY;

                ms.Bound = new Rectangle(_x, _y, ms.Width, ms.Height);
                ms.Paint(g);

                i++;
            }

            // Moves the label to where one more thumbnail would go, past the last one, so the
            // AutoScroll panel's scroll range, which follows its child controls, covers the whole
            // list.
            _x = x;
            _y = y + i * msCurrent.Height + i * gap + ScrollY;

            if (label1.Top != _y)
            {
                label1.Top = _y;

            }

            Rectangle rc = Rectangle.Empty;
            Rectangle rc2 = Rectangle.Empty;

            if (CurrentScreen != null)
            {
                rc = CurrentScreen.Bound;

                // Only the first thumbnail can take a marker above it. If the cursor is in its
                // upper half, a 2-pixel bar goes 2 pixels above its top; otherwise, and for every
                // other thumbnail, the bar sits 2 pixels below its bottom. Example: Bound Y 10 and
                // height 160 place the bar at y 8 or y 172.
                if (CurrentScreen == ScreenList[0])
                {
                    rc2 = ScreenList[0].Bound;
                    rc2.Height = rc2.Height / 2;
                    if (rc2.Contains(CurrentPosistion))
                    {
                        rc.Y -= 2;
                        rc.Height = 2;
                    }
                    else
                    {
                        rc.Y += rc.Height + 2;
                        rc.Height = 2;
                    }
                }
                else
                {
                    rc.Y += rc.Height + 2;
                    rc.Height = 2;
                }

                g.FillRectangle(Brushes.Red, rc);
            }
        }

        #endregion
        #region Component Designer generated code

        /// <summary>
        /// Clean up all used resources.
        /// </summary>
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.capturePanel1 = new BriviZa.NXTeach.cscomponet.CapturePanel(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.capturePanel1.SuspendLayout();
            this.SuspendLayout();
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.capturePanel1);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(292, 533);
            this.panel1.TabIndex = 0;
            this.panel2.BackgroundImage = global::ZenraNor.zhtw.utils.SlideViewBar;
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(288, 76);
            this.panel2.TabIndex = 0;
            this.capturePanel1.AllowDrop = true;
            this.capturePanel1.AutoScroll = true;
            this.capturePanel1.BackColor = System.Drawing.Color.White;
            this.capturePanel1.Controls.Add(this.label1);
            this.capturePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.capturePanel1.Location = new System.Drawing.Point(0, 76);
            this.capturePanel1.Name = "capturePanel1";
            this.capturePanel1.Size = new System.Drawing.Size(288, 453);
            this.capturePanel1.TabIndex = 1;
            this.capturePanel1.MouseDown += new System.Windows.Forms.MouseEventHandler(capturePanel1_MouseDown);
            this.capturePanel1.MouseMove += new System.Windows.Forms.MouseEventHandler(capturePanel1_MouseMove);
            this.capturePanel1.Scroll += new System.Windows.Forms.ScrollEventHandler(capturePanel1_Scroll);
            this.capturePanel1.Paint += new System.Windows.Forms.PaintEventHandler(capturePanel1_Paint);
            this.capturePanel1.MouseUp += new System.Windows.Forms.MouseEventHandler(capturePanel1_MouseUp);
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(62, 159);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(8, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = ".";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 533);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSlideViewer";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Page Sorter";
            this.TopMost = true;
            this.panel1.ResumeLayout(false);
            this.capturePanel1.ResumeLayout(false);
            this.capturePanel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
