using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The tool window CV.s_frmVirtualTools keeps a place for. Nothing in the program opens it or
    /// uses a member of it.
    /// </summary>
    public class frmVirtualTools : Form
    {
    }
}
