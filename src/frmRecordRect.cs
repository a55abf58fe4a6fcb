using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The window CV.s_frmRecordRect keeps a place for; recording is the separate ScreenRecord.exe,
    /// and nothing in the program opens this window or uses a member of it.
    /// </summary>
    public class frmRecordRect : Form
    {
    }
}
