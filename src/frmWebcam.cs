/*
 * Hosts a Flash control that plays Webcam.swf, filling a borderless black form. On first show the
 * movie is loaded and the camera is started by setting the Flash variables camindex and camstate.
 * On close it is stopped with camstate "stop" before the control is disposed. The movie reports
 * back through FSCommand; "cam" with "yes" sets isplay. Until then, SetMouseDown turns clicks on
 * the draw surface into mouse messages sent to the Flash window through TakeOver. CV.s_frmWebcam
 * is cleared when the form starts closing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace ZenraNor
{
    public class frmWebcam : Form
    {
        private AxShockwaveFlashObjects.AxShockwaveFlash axShockwaveFlash1;
        private IContainer components;
        bool isplay;

        bool init;

        TakeOver to;

        public frmWebcam()
        {
            InitializeComponent();

            // Makes the Flash control, created in code here, the form's only child.
            Controls.Clear();

            axShockwaveFlash1 = new AxShockwaveFlashObjects.AxShockwaveFlash();
            axShockwaveFlash1.Dock = DockStyle.Fill;
            Controls.Add(axShockwaveFlash1);
        }
        void csInit()
        {
            // Set before loading, so later OnShown calls do not reload the movie, even when
            // loading threw.
            init = true;
            try
            {
                axShockwaveFlash1.Movie = Application.StartupPath + "\\FlashPlayer\\Webcam.swf";
                // Subscribed after the movie is set so the movie's commands can update isplay.
                axShockwaveFlash1.FSCommand += axShockwaveFlash1_FSCommand;

                WebcamStart();
            }
            catch
            {
            }
        }

        void WebcamStart()
        {
            try
            {
                int devIdx = CV.WebcamVar.CaptureDeviceIndex;
                // The camera index comes from the shared settings and is passed as text, as
                // SetVariable expects.
                axShockwaveFlash1.SetVariable("camindex", devIdx.ToString());

                axShockwaveFlash1.SetVariable("camstate", "play");
            }
            catch
            {
            }
        }
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (!init)
            {
                csInit();
            }
            // Applied on every show, not just the first.
            axShockwaveFlash1.BackgroundColor = 0;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // Clears the owner and the global reference at closing time, before OnClosed disposes
            // the Flash control.
            Owner = null;
            CV.s_frmWebcam = null;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            try
            {
                axShockwaveFlash1.SetVariable("camstate", "stop");
                axShockwaveFlash1.Dispose();
            }
            catch
            {
            }
        }
        void axShockwaveFlash1_FSCommand(object sender, AxShockwaveFlashObjects._IShockwaveFlashEvents_FSCommandEvent e)
        {
            if (e.command.Equals("cam") && e.args.Equals("yes"))
            {
                // Never reset, so once the movie reports the camera, SetMouseDown stops forwarding
                // clicks.
                isplay = true;
            }
        }
        public void SetMouseDown(MouseEventArgs surfaceArgs)
        {
            if (isplay) return;

            if (to == null)
            {
                // Created once, bound to the Flash window handle, and reused for every later
                // click.
                to = new TakeOver(axShockwaveFlash1.Handle.ToInt32());
            }
            // Converts a surface-relative point to screen coordinates and then to this form. For
            // example, surface at (100,50) with click (10,20) gives (110,70); a webcam form at
            // (60,30) gives (50,40).
            int xx = surfaceArgs.X + CV.s_frmDrawSurface.Left;
            int yy = surfaceArgs.Y + CV.s_frmDrawSurface.Top;

            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, surfaceArgs.Clicks, xx - Left, yy - Top, surfaceArgs.Delta);

            to.SendMouseMove(e.X, e.Y);
            to.SendLeftButtonDown(e.X, e.Y);
            to.SendLeftButtonUp(e.X, e.Y);

            // The same click is repeated one pixel down-right and then one pixel up-left, three
            // clicks in all.
            to.SendMouseMove(e.X + 1, e.Y + 1);
            to.SendLeftButtonDown(e.X + 1, e.Y + 1);
            to.SendLeftButtonUp(e.X + 1, e.Y + 1);

            to.SendMouseMove(e.X - 1, e.Y - 1);
            to.SendLeftButtonDown(e.X - 1, e.Y - 1);
            to.SendLeftButtonUp(e.X - 1, e.Y - 1);

            Console.WriteLine("SetMouseDown=" + e.X + "," + e.Y);
        }
        void btn_close__doClick(object sender, EventArgs e)
        {
        }
        void btn_setting__doClick(object sender, EventArgs e)
        {
        }
        void frmWebcam_Resize(object sender, EventArgs e)
        {
            // Shows the current size in the title, e.g. "{Width=774, Height=471}".
            Text = Size.ToString();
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
            this.SuspendLayout();
            // 
            // frmWebcam
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(774, 471);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmWebcam";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "frmWebcam";
            this.ResumeLayout(false);

        }
    }
}
