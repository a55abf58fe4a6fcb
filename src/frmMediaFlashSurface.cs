using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The window that plays a CFlash: the embedded FLV player (frmFlvPlayer), which takes an .flv
    /// video in videoURL2 when it is shown and is started and paused through videoState, as
    /// CFlash.GoPlay does; a .swf file replaces the player as the movie. A click (a release that
    /// ends no drag) is passed on to the movie at its place.
    /// </summary>
    public class frmMediaFlashSurface : frmFlvPlayer, IMediaSurface
    {
        private readonly CFlash m_Flash;
        private Stream m_MovieStream;
        private TakeOver m_TakeOver;

        public frmMediaFlashSurface(CFlash flash) : base(flash.FlashPath)
        {
            m_Flash = flash;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            BackColor = Color.White;
            Name = "frmMediaFlashSurface";
            Text = "frmMediaFlashSurface";
            try
            {
                if (!flash.IsFlv)
                {
                    m_MovieStream = flash.FlashStream ?? File.OpenRead(flash.FlashPath);
                    PutMovieFromStream(m_MovieStream);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("frmMediaFlashSurface=" + ex.Message);
            }
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        public bool IsPlaying
        {
            get { return FlashProperty_Playing; }
        }

        public void Play()
        {
            if (m_Flash.IsFlv)
                FlashMethod_SetVariable("videoState", "play");
            FlashMethod_Play();
        }

        public new void Stop()
        {
            if (m_Flash.IsFlv)
                FlashMethod_SetVariable("videoState", "pause");
            FlashMethod_StopPlay();
        }

        /// <summary>The picture the movie shows now, the size of this window.</summary>
        public Bitmap GetBitmap()
        {
            return Utilities.CaptureControl(Handle, new Rectangle(Point.Empty, ClientSize));
        }

        public void SetMouseDown(MouseEventArgs e)
        {
            if (!frmMediaSurface.IsClick(e))
                return;
            if (m_TakeOver == null)
            {
                m_TakeOver = new TakeOver(Handle.ToInt32());
            }
            int x = e.X + CV.s_frmDrawSurface.Left - Left;
            int y = e.Y + CV.s_frmDrawSurface.Top - Top;
            m_TakeOver.SendMouseMove(x, y);
            m_TakeOver.SendLeftButtonDown(x, y);
            m_TakeOver.SendLeftButtonUp(x, y);
        }

        protected override void Dispose(bool disposing)
        {
            // A stream the object holds stays the object's (CFlash.Dispose closes it).
            if (disposing && m_MovieStream != null && m_MovieStream != m_Flash.FlashStream)
            {
                m_MovieStream.Dispose();
            }
            m_MovieStream = null;
            base.Dispose(disposing);
        }
    }
}
