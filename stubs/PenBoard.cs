// Stand-in for the pen board's cursor form (namespace IXDEVIO.WIB) and for the RF receiver's
// form. It is not the real library: both stand for devices, and there are none here. PBForm
// keeps the cursors it is told about and draws nothing; RFReceiveForm never reports a
// collision. They hold only what PBTouch and frmDrawSurfaceBase use.
using System.Collections.Generic;
using System.Windows.Forms;
using ZenraNor;

namespace IXDEVIO.WIB
{
    /// <summary>
    /// The form that shows one cursor per pen on the board. Instance stays null until
    /// CreateInstance is first read.
    /// </summary>
    public class PBForm : Form
    {
        private readonly List<PointStatus> cursors = new List<PointStatus>();

        public PBForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
        }

        public static PBForm Instance { get; private set; }

        public static PBForm CreateInstance
        {
            get
            {
                if (Instance == null)
                {
                    Instance = new PBForm();
                }
                return Instance;
            }
        }

        /// <summary>
        /// The pens' points that have been shown, one entry per pen.
        /// </summary>
        public List<PointStatus> MyCursor
        {
            get { return cursors; }
        }

        /// <summary>
        /// Takes the newest screen position (x, y) of a pen's point, which draws nothing here; a
        /// point not yet known is added to MyCursor.
        /// </summary>
        public void UpdateCursor(PointStatus point, int x, int y)
        {
            if (!cursors.Contains(point))
            {
                cursors.Add(point);
            }
        }
    }
}

namespace ZenraNor
{
    /// <summary>
    /// The RF receiver's form; collision tells whether two pens' signals collided, and with no
    /// receiver here it stays false.
    /// </summary>
    public class RFReceiveForm : Form
    {
        public static bool collision;
    }
}
