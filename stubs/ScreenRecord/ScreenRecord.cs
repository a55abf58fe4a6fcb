// Stand-in for ScreenRecord.exe, the screen recorder: a program of its own that the record item
// starts from the ScreenRecord folder beside ZenraNor.exe (not compiled into the program). It
// records nothing: its window shows the frame rate and video type of the ScreenRecord.xml beside
// it, which the wizard's recorder page writes, and it ends when the window closes.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

static class ScreenRecord
{
    [STAThread]
    static void Main()
    {
        XmlDocument settings = new XmlDocument();
        settings.Load(Path.Combine(Application.StartupPath, "ScreenRecord.xml"));
        Form form = new Form { Text = "ScreenRecord", ClientSize = new Size(300, 90) };
        form.Controls.Add(new Label
        {
            Dock = DockStyle.Fill,
            Text = "Frame rate: " + settings.SelectSingleNode("//QuanoRex/Settings/FrameRate").InnerText +
                "\nVideo type: " + settings.SelectSingleNode("//QuanoRex/Settings/VideoType").InnerText +
                "\nThis stand-in records nothing."
        });
        Application.Run(form);
    }
}
