using System.ComponentModel;
using System.Drawing;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using System.Windows.Forms;

namespace BriviZa.NXTeach.cscomponet
{
    /// <summary>
    /// Panel that paints itself entirely in its own paint handler; with double buffering on, the
    /// slide sorter can redraw every thumbnail on each mouse move without flicker.
    /// </summary>
    public class CapturePanel : Panel
    {

        public CapturePanel()
        {

            InitializeComponent();
            // UserPaint and AllPaintingInWmPaint must be set along with OptimizedDoubleBuffer for
            // double buffering to apply; both constructors set the same styles.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public CapturePanel(IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }


        #region "Override Code Region"

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region "Component Designer Code Region"

        private System.ComponentModel.IContainer components;

        //NOTE: The following procedure is required by the Component Designer
        //It can be modified using the Component Designer.  
        //Do not modify it using the code editor.
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

    }
}
