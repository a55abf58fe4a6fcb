using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using f_in_box__lib;

namespace ZenraNor
{
    /// <summary>
    /// The window that plays a CFlash: a Flash movie in the form. A .swf file is the movie itself;
    /// an .flv video plays in the program's embedded FLV player movie, which takes the file in
    /// videoURL2 and is started and paused through videoState, as CFlash.GoPlay does. A click
    /// (a release that ends no drag) is passed on to the movie at its place.
    /// </summary>
    public class frmMediaFlashSurface : f_in_box__form, IMediaSurface
    {
        private readonly CFlash m_Flash;
        private Stream m_MovieStream;
        private TakeOver m_TakeOver;

        public frmMediaFlashSurface(CFlash flash)
        {
            m_Flash = flash;
            this.Context = "90eb2a6c-4fc6-4d10-9d68-63b6cf2e3927";
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            BackColor = Color.White;
            Name = "frmMediaFlashSurface";
            Text = "frmMediaFlashSurface";
            try
            {
                if (flash.IsFlv)
                {
                    m_MovieStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ZenraNor.EmbeddedPlayer.FlvPlayer.swf");
                    PutMovieFromStream(m_MovieStream);
                    FlashMethod_SetVariable("videoURL2", flash.FlashPath);
                    FlashMethod_SetVariable("skinURL2", "Show");
                }
                else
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

        public void Stop()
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
