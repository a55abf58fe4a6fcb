using System;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The column of capture thumbnails (ImageViewer) of frmPrtSC, one under the other in capture
    /// order, scrolling when they do not fit.
    /// </summary>
    public class ThumbnailFlowLayoutPanel : FlowLayoutPanel
    {
        public ThumbnailFlowLayoutPanel()
        {
            FlowDirection = FlowDirection.TopDown;
            WrapContents = false;
            DoubleBuffered = true;
        }

        /// <summary>A new thumbnail is scrolled into view.</summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            ScrollControlIntoView(e.Control);
        }
    }
}
