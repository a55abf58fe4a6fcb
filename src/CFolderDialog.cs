/*
 * Wraps a FolderBrowser shell dialog. Callers show it with a description and then read the chosen
 * directory through Path.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ZenraNor
{
    public class CFolderDialog : FolderNameEditor
    {
        // Shell Interface.
        FolderBrowser fDialog = new FolderBrowser();

        public CFolderDialog()
        {
        }

        public DialogResult DisplayDialog()
        {
            // Without an argument, the dialog's description defaults to "Open Folder".
            return this.DisplayDialog("Open Folder");
        }

        public DialogResult DisplayDialog(string description)
        {
            fDialog.Description = description;
            return fDialog.ShowDialog();
        }

        public string Path
        {
            get
            {
                return fDialog.DirectoryPath;
            }
        }

        ~CFolderDialog()
        {
            fDialog.Dispose();
        }
    }
}
