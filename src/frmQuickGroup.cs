using System.Drawing;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The little button that frmDrawSurfaceBase shows over a selection of two or more objects:
    /// a click merges them into one group, as Ctrl+G does.
    /// </summary>
    public class frmQuickGroup : Form
    {
        public frmQuickGroup()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            Name = "frmQuickGroup";
            Text = Name;
            ClientSize = new Size(120, 30);
            uiQuickItem merge = new uiQuickItem(uiQuickItem.QuickItemType.String, CV.LanguageVar.LanguageManager.GetString("frmDrawSurfaceBase.Merge"));
            merge.Dock = DockStyle.Fill;
            merge.Click += (sender, e) =>
            {
                Hide();
                CV.s_frmDrawSurface.MenuItemClick(CV.DrawVar.CurrentBoard.Shape, "Merge", null);
            };
            Controls.Add(merge);
        }
    }
}
