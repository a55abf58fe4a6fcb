using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The window that plays a CVideo: a media player filling it, on the video's file, without its
    /// own controls. A click on the video (a release that ends no drag) toggles play and pause.
    /// </summary>
    public class frmMediaVideoSurface : Form, IMediaSurface
    {
        private readonly CVideo m_Video;
        private readonly AxWMPLib.AxWindowsMediaPlayer m_Player;

        public frmMediaVideoSurface(CVideo video)
        {
            m_Video = video;
            m_Player = new AxWMPLib.AxWindowsMediaPlayer();
            ((System.ComponentModel.ISupportInitialize)m_Player).BeginInit();
            SuspendLayout();
            m_Player.Dock = DockStyle.Fill;
            m_Player.Name = "axWindowsMediaPlayer1";
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            BackColor = Color.Black;
            Name = "frmMediaVideoSurface";
            Text = "frmMediaVideoSurface";
            Controls.Add(m_Player);
            ((System.ComponentModel.ISupportInitialize)m_Player).EndInit();
            ResumeLayout(false);
            m_Player.uiMode = "none";
            m_Player.stretchToFit = true;
            m_Player.enableContextMenu = false;
            m_Player.settings.autoStart = false;
            m_Player.URL = video.VideoPath;
        }

        /// <summary>Shown without taking the focus from the surfaces above.</summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        public bool IsPlaying
        {
            get { return m_Player.playState == WMPLib.WMPPlayState.wmppsPlaying; }
        }

        public void Play()
        {
            m_Player.Ctlcontrols.play();
            m_Player.Invalidate();
        }

        public void Stop()
        {
            m_Player.Ctlcontrols.pause();
            m_Player.Invalidate();
        }

        /// <summary>The picture the player shows now, the size of this window.</summary>
        public Bitmap GetBitmap()
        {
            return Utilities.CaptureControl(m_Player.Handle, new Rectangle(Point.Empty, m_Player.Size));
        }

        public void SetMouseDown(MouseEventArgs e)
        {
            if (!frmMediaSurface.IsClick(e))
                return;
            if (IsPlaying)
                Stop();
            else
                Play();
        }
    }
}
