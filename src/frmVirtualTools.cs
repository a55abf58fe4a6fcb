using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The tool window CV.s_frmVirtualTools keeps a place for. Nothing in the program opens it:
    /// it is a plain borderless, always-on-top window off the taskbar.
    /// </summary>
    public class frmVirtualTools : Form
    {
        public frmVirtualTools()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            Name = "frmVirtualTools";
            Text = Name;
        }
    }
}
