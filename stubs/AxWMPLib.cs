// Stand-in for the Windows Media Player ActiveX wrapper (namespaces AxWMPLib and WMPLib). It is
// not the real library and plays nothing: Mono has no ActiveX and there is no media player here,
// so AxWindowsMediaPlayer is a plain Control with a black face. It keeps its URL and the play
// state that play and pause ask for. It holds only what frmMediaVideoSurface uses.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WMPLib
{
    public enum WMPPlayState
    {
        wmppsUndefined = 0,
        wmppsStopped = 1,
        wmppsPaused = 2,
        wmppsPlaying = 3
    }

    /// <summary>
    /// The player's transport controls; each sets the play state it stands for.
    /// </summary>
    public class IWMPControls
    {
        internal WMPPlayState State = WMPPlayState.wmppsUndefined;

        public void play()
        {
            State = WMPPlayState.wmppsPlaying;
        }

        public void pause()
        {
            State = WMPPlayState.wmppsPaused;
        }
    }

    public class IWMPSettings
    {
        /// <summary>Whether a new URL starts playing at once; only kept.</summary>
        public bool autoStart = true;
    }
}

namespace AxWMPLib
{
    public class AxWindowsMediaPlayer : Control, ISupportInitialize
    {
        private readonly WMPLib.IWMPControls m_controls = new WMPLib.IWMPControls();
        private readonly WMPLib.IWMPSettings m_settings = new WMPLib.IWMPSettings();
        private string url = "";

        public AxWindowsMediaPlayer()
        {
            BackColor = Color.Black;
        }

        /// <summary>
        /// The saved state of the ActiveX control from the designer's resources; only kept.
        /// </summary>
        public AxHost.State OcxState { get; set; }

        /// <summary>"none", "mini" or "full": which controls the player shows; only kept.</summary>
        public string uiMode { get; set; }

        public bool stretchToFit { get; set; }

        public bool enableContextMenu { get; set; }

        public WMPLib.IWMPControls Ctlcontrols
        {
            get { return m_controls; }
        }

        public WMPLib.IWMPSettings settings
        {
            get { return m_settings; }
        }

        /// <summary>
        /// The media to play. Setting it stops what played before and, with autoStart, plays the
        /// new one.
        /// </summary>
        public string URL
        {
            get { return url; }
            set
            {
                url = value ?? "";
                m_controls.State = url.Length == 0 ? WMPLib.WMPPlayState.wmppsUndefined
                    : m_settings.autoStart ? WMPLib.WMPPlayState.wmppsPlaying : WMPLib.WMPPlayState.wmppsStopped;
            }
        }

        public WMPLib.WMPPlayState playState
        {
            get { return m_controls.State; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
