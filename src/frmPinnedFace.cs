using System.Drawing;

namespace ZenraNor
{
    /// <summary>
    /// A face window that stays where the program put it: while CheckLocation is on,
    /// ChangeLocation (which frmFishEyeMenu's monitor thread calls every 500 ms) moves it back to
    /// LastLocation.
    /// </summary>
    public class frmPinnedFace : frmFaceForm
    {
        public bool CheckLocation { get; set; }

        public Point LastLocation { get; set; }

        /// <summary>
        /// Whether anything is out of place; read on the calling thread before asking the
        /// window's own thread to mend it.
        /// </summary>
        protected virtual bool Displaced
        {
            get { return Location != LastLocation; }
        }

        /// <summary>
        /// May be called from any thread.
        /// </summary>
        public void ChangeLocation()
        {
            if (!CheckLocation || IsDisposed || !Displaced)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new MyAction0(ChangeLocation));
                return;
            }
            Replace();
        }

        protected virtual void Replace()
        {
            Location = LastLocation;
        }
    }
}
