// Stand-in for the f_in_box Flash-in-a-form library (namespace f_in_box__lib). It is not the
// real library and plays nothing: there is no Flash player here, so f_in_box__form is a plain
// Form. It takes a movie and variables without effect and never raises OnFSCommand by itself.
// It keeps whether the movie is asked to play. It holds only what frmFlvPlayer and
// frmMediaFlashSurface use.
using System;
using System.IO;
using System.Windows.Forms;

namespace f_in_box__lib
{
    public class f_in_box__form : Form
    {
        public delegate void OnFSCommandEventHandler(object sender, string command, string args);

        // Never raised: there is no movie to send commands.
        public event OnFSCommandEventHandler OnFSCommand;

        /// <summary>
        /// The licence context string given by the program; only kept.
        /// </summary>
        public string Context { get; set; }

        /// <summary>
        /// Loads a movie from a stream, which then plays. Nothing is read: the stream stays the
        /// caller's, and a null stream is accepted too.
        /// </summary>
        public void PutMovieFromStream(Stream stream)
        {
            FlashProperty_Playing = true;
        }

        /// <summary>
        /// Sets a variable of the movie; with no movie playing it has no effect.
        /// </summary>
        public void FlashMethod_SetVariable(string name, string value)
        {
        }

        /// <summary>
        /// Whether the movie plays; a movie put in starts playing.
        /// </summary>
        public bool FlashProperty_Playing { get; set; }

        public void FlashMethod_Play()
        {
            FlashProperty_Playing = true;
        }

        public void FlashMethod_StopPlay()
        {
            FlashProperty_Playing = false;
        }
    }
}
