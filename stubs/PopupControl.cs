// Stand-in for the PopupControl library (namespace PopupControl). It is not the real library:
// a small drop-down made of Windows Forms' own ToolStripDropDown and ToolStripControlHost that
// shows one control as its whole content. It holds only what uiNXTutor and the draw surface's
// menu use (besides what ToolStripDropDown already has, such as Show and Close).
using System.Drawing;
using System.Windows.Forms;

namespace PopupControl
{
    public class Popup : ToolStripDropDown
    {
        private Control m_Content;

        /// <summary>
        /// Makes a popup whose only item is content, at content's size. The content's Parent
        /// becomes the popup once it is shown.
        /// </summary>
        public Popup(Control content)
        {
            m_Content = content;
            AutoSize = false;
            Padding = Padding.Empty;
            Margin = Padding.Empty;
            ToolStripControlHost host = new ToolStripControlHost(content);
            host.AutoSize = false;
            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;
            Size size = content.Size;
            host.Size = size;
            Items.Add(host);
            Size = size;
        }

        /// <summary>
        /// Disposes the content first, while the popup is still its parent (its window procedure
        /// may ask for it to the last message).
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_Content != null)
            {
                m_Content.Dispose();
                m_Content = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gives the popup the first look at a message of its content's window procedure and
        /// tells whether it was handled there. This popup cannot be resized by the user, so it
        /// handles none and the content processes every message itself.
        /// </summary>
        public bool ProcessResizing(ref Message m)
        {
            return false;
        }
    }
}
