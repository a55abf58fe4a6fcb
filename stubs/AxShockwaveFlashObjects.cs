// Stand-in for the Shockwave Flash ActiveX wrapper (namespace AxShockwaveFlashObjects). It is
// not the real library and plays nothing: Mono has no ActiveX and there is no Flash player, so
// AxShockwaveFlash is a plain Control with a blank face in the movie's background colour. It
// keeps the movie's name and takes variables without effect. The only FSCommand it raises is the
// camera list of the camera-list movie, which names one camera, "Stand-in camera (no device)": a
// camera is a device and is not rebuilt, so the webcam movie shows the blank face. It holds
// only what frmWebcam and frmWebcamDialog use.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AxShockwaveFlashObjects
{
    public delegate void _IShockwaveFlashEvents_FSCommandEventHandler(object sender, _IShockwaveFlashEvents_FSCommandEvent e);

    /// <summary>
    /// A command that the movie sends to its host, with its arguments.
    /// </summary>
    public class _IShockwaveFlashEvents_FSCommandEvent
    {
        public string command;

        public string args;
    }

    public class AxShockwaveFlash : Control, ISupportInitialize
    {
        private int backgroundColor = 0xFFFFFF;

        public AxShockwaveFlash()
        {
            BackColor = Color.White;
        }

        // Raised only with the camera list of WebcamList.swf (see Movie).
        public event _IShockwaveFlashEvents_FSCommandEventHandler FSCommand;

        /// <summary>
        /// The saved state of the ActiveX control from the designer's resources; only kept.
        /// </summary>
        public AxHost.State OcxState { get; set; }

        private string movie;

        /// <summary>
        /// Path or address of the movie. The camera-list movie (WebcamList.swf) reports the names
        /// of the machine's cameras, one a line, through FSCommand; here, at the first idle moment
        /// after it is loaded, it reports the stand-in camera alone. Other movies are only kept.
        /// </summary>
        public string Movie
        {
            get { return movie; }
            set
            {
                movie = value;
                if (value != null && value.Replace('\\', '/').EndsWith("/WebcamList.swf", StringComparison.OrdinalIgnoreCase))
                {
                    Application.Idle += ReportCameras;
                }
            }
        }

        private void ReportCameras(object sender, EventArgs e)
        {
            Application.Idle -= ReportCameras;
            _IShockwaveFlashEvents_FSCommandEventHandler handler = FSCommand;
            if (handler != null && !IsDisposed)
            {
                _IShockwaveFlashEvents_FSCommandEvent report = new _IShockwaveFlashEvents_FSCommandEvent();
                report.command = "camlist";
                report.args = "Stand-in camera (no device)";
                handler(this, report);
            }
        }

        /// <summary>
        /// The movie's background colour as 0xRRGGBB; the control's face takes it.
        /// </summary>
        public int BackgroundColor
        {
            get { return backgroundColor; }
            set
            {
                backgroundColor = value;
                BackColor = Color.FromArgb(255, Color.FromArgb(value & 0xFFFFFF));
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// Sets a variable of the movie; with no movie playing it has no effect.
        /// </summary>
        public void SetVariable(string name, string value)
        {
        }
    }
}
