/*
 * Hosts an embedded Flash movie player in a hidden form. The constructor loads the player movie
 * from a manifest resource, Start hands it the clip name once the form is shown, and an FSCommand
 * reporting that the video stopped hides the form. Closing the form disposes the resource stream.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using f_in_box__lib;

// 目的：變更為嵌入資源檔
namespace ZenraNor
{
    /// <summary>
    /// 嵌入式播放元件
    /// </summary>
    public class frmFlvPlayer : f_in_box__form
    {
        Stream MovieStream;
        string MovieClip = "";

        //要播放的影片名稱
        public frmFlvPlayer(string flv)
        {
            MovieClip = flv;
            this.Context = "90eb2a6c-4fc6-4d10-9d68-63b6cf2e3927";
            InitializeComponent();
            csInit();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // frmFlvPlayer
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 15);
            this.ClientSize = new System.Drawing.Size(300, 300);
            this.Name = "frmFlvPlayer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "frmFlvPlayer";
            this.Visible = false;
            this.OnFSCommand += new f_in_box__lib.f_in_box__form.OnFSCommandEventHandler(this.frmFlvPlayer_OnFSCommand);
            this.ResumeLayout(false);
        }

        private void csInit()
        {//frmFlvPlayer.swf Embedded resource
            // The stream stays open in MovieStream until the form closes, where csFree disposes
            // it.
            MovieStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ZenraNor.EmbeddedPlayer.FlvPlayer.swf");
            this.PutMovieFromStream(MovieStream);
        }

        private void csFree()
        {
            try
            {
                if (MovieStream != null)
                    MovieStream.Dispose();
            }
            catch
            {
            }
        }

        private void frmFlvPlayer_OnFSCommand(object sender, string command, string args)
        {
            // Only the videostate/stopped pair is handled; other commands are ignored.
            if (command.Equals("videostate") && args.Equals("stopped"))
            {
                Stop();
            }
        }

        public void Start()
        {
            this.FlashMethod_SetVariable("videoURL2", MovieClip);
            this.FlashMethod_SetVariable("skinURL2", "Show");
        }

        /// <summary>
        /// Hides instead of closing, so Stop leaves the form and its stream alive for another
        /// Start.
        /// </summary>
        public void Close()
        {
            this.Hide();
        }

        public void Stop()
        {
            Close();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Start();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            csFree();
        }
    }
}
