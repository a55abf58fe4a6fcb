/*
 * Tests that open windows and menus through the paths the program uses, and then check what those
 * windows do. They reach private fields (the popup menu, panels, labels, thumbnail lists) by
 * reflection with the Hidden flags, and fire protected handlers with Raise, imported from
 * ProgramFixture. Modal dialogs are handled with program.RunAnswering: the action opens the
 * dialog, and the answer callbacks act on the form that appears. Each instance starts a new page
 * in its constructor, so each test begins on an empty board.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZenraNor;
using static ZenraNor.Tests.ProgramFixture;

namespace ZenraNor.Tests
{
    /// <summary>
    /// The first commit's classes joined where the code implies them: the surface menu (a
    /// uiNXTutor in a popup), the video import through frmConvert into the FLV player
    /// (frmFlvPlayer), the wizard's folder chooser (CFolderDialog) and the page sorter's slide
    /// viewer (CapturePanel). Each test starts on a new page with the pointer.
    /// </summary>
    [Collection("Program")]
    public class JoinTests
    {
        /// <summary>
        /// Flags for reading private and protected instance fields of the program's forms.
        /// </summary>
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly ProgramFixture program;

        public JoinTests(ProgramFixture program)
        {
            this.program = program;
            program.NewPage();
        }

        /// <summary>
        /// A right press on the mouse surface opens the surface menu; returns its list, shown.
        /// </summary>
        private uiNXTutor OpenMenu(Point at)
        {
            return program.Run(() =>
            {
                // The mouse surface's MouseDown handler is called directly, with a right button at
                // the given point.
                CV.s_frmMouseSurface.frmMouseSurface_MouseDown(CV.s_frmMouseSurface, new MouseEventArgs(MouseButtons.Right, 1, at.X, at.Y, 0));
                // The draw surface keeps the popup in its private m_Menu field.
                PopupControl.Popup popup = (PopupControl.Popup)typeof(frmDrawSurfaceBase).GetField("m_Menu", Hidden).GetValue(CV.s_frmDrawSurface);
                Assert.True(popup.Visible);
                // The menu list is the control hosted by the popup's first item.
                return (uiNXTutor)((ToolStripControlHost)popup.Items[0]).Control;
            });
        }

        /// <summary>Clicks the menu item of the command, after the pointer has entered it.</summary>
        private static void Choose(uiNXTutor menu, string command)
        {
            uiQuickItem item = menu.FindItem(command);
            Raise(item, "OnMouseEnter", EventArgs.Empty);
            Raise(item, "OnClick", EventArgs.Empty);
        }

        [Fact]
        public void ARightPressOpensTheSurfaceMenuAndItsItemsRunTheirCommands()
        {
            // Two 100 x 100 rectangles, at 200,200 and 500,200, so Select All and Delete All have
            // something to act on.
            foreach (int x in new[] { 200, 500 })
            {
                program.Run(() => CV.s_frmFishEyeMenu.ButtonBaseClick(CV.s_frmFishEyeRightMenu.FishShapeList.FindByName("btn_Shape_Rectangle")));
                program.Drag(new Point(x, 200), new Point(x + 50, 250), new Point(x + 100, 300));
            }
            // The pointer tool is chosen before the right press, so the press opens the menu
            // instead of drawing.
            program.Run(() => CV.s_frmFishEyeMenu.ButtonBaseClick("Pointer"));
            uiNXTutor menu = OpenMenu(new Point(700, 400));
            Rectangle face = program.Run(() => menu.Parent.Bounds);
            // The popup opens with its top-left corner at the press.
            Assert.Equal(new Point(700, 400), face.Location);
            using (Bitmap shot = program.Look())
            {
                // The first item's light grey face, left of its caption.
                Assert.Equal(Color.FromArgb(230, 230, 230).ToArgb(), shot.GetPixel(720, 415).ToArgb());
            }
            program.Run(() =>
            {
                // The list holds six items, and its height is what GetHeight works out.
                Assert.Equal(6, menu.IPAddressList.Count);
                Assert.Equal(menu.GetHeight(), menu.Height);
                // Choosing an item hides the popup and runs the command, so every object ends up
                // selected.
                Choose(menu, "SelectAll");
                Assert.False(menu.Parent.Visible);
                Assert.True(Shapes.All(o => o.Selected));
            });
            // The menu is opened again because choosing an item closed it.
            menu = OpenMenu(new Point(700, 400));
            program.Run(() =>
            {
                Choose(menu, "DeleteAll");
                Assert.True(Shapes.All(o => o.Deleted));
            });
        }

        [Fact]
        public void ImportVideoPutsAnFlvInThePlayerAndSendsOtherVideosThroughTheConverter()
        {
            // An empty .flv file is enough for the import path.
            string flv = program.EmptyFile("clip.flv");
            uiNXTutor menu = OpenMenu(new Point(600, 400));
            // RunAnswering runs the menu choice and answers the file dialog it opens with the .flv
            // path.
            program.RunAnswering(() => Choose(menu, "ImportVideo"), ProgramFixture.FileDialogAnswer(flv));
            program.Run(() =>
            {
                CFlash flash = Assert.Single(Shapes.OfType<CFlash>());
                Assert.Equal(flv, flash.FlashPath);
                // An .flv goes straight into an frmFlvPlayer, which shows it and plays it.
                frmFlvPlayer player = Assert.IsAssignableFrom<frmFlvPlayer>(flash.FlashSurfaceForm);
                Assert.True(player.Visible && flash.FlashSurfaceForm.IsPlaying);
            });
            // A one-second AVI from ffmpeg's test source goes through the converter (stubs/ffmpeg.exe).
            string avi = Path.Combine(program.Folder, "clip.avi");
            // ffmpeg's lavfi test source writes a one-second 64 x 48 AVI; the test waits for it to
            // finish before importing.
            System.Diagnostics.Process.Start("ffmpeg", "-v quiet -f lavfi -i testsrc=duration=1:size=64x48 -y \"" + avi + "\"").WaitForExit();
            menu = OpenMenu(new Point(600, 400));
            program.RunAnswering(() => Choose(menu, "ImportVideo"), ProgramFixture.FileDialogAnswer(avi));
            program.Run(() =>
            {
                // Once the conversion is done, the converter form is gone.
                Assert.Null(CV.s_frmConvert);
                // The second CFlash is the one whose path is not the first .flv; it points to an
                // .flv file that the conversion wrote.
                CFlash converted = Assert.Single(Shapes.OfType<CFlash>(), f => f.FlashPath != flv);
                Assert.EndsWith(".flv", converted.FlashPath);
                Assert.True(File.Exists(converted.FlashPath));
                // ClearAll clears both videos from the board.
                CV.s_frmFishEyeMenu.ButtonBaseClick("ClearAll");
            });
        }

        [Fact]
        public void PngExportWritesThePagesIntoTheFolderChosen()
        {
            string folder = Path.Combine(program.Folder, "chosen");
            Directory.CreateDirectory(folder);
            // The page count is read first, because the export should write one file per page.
            int pages = program.Run(() => CV.DrawVar.BoardList.Count);
            program.RunAnswering(() =>
            {
                CV.s_frmFishEyeMenu.ButtonBaseClick("Printer");
                // The second control of the wizard's private pnl_printer panel is pressed and
                // released through its protected handlers.
                Control button = ((Panel)typeof(frmWizard).GetField("pnl_printer", Hidden).GetValue(CV.s_frmWizard)).Controls[1];
                foreach (string name in new[] { "OnMouseDown", "OnMouseUp" })
                {
                    Raise(button, name, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                }
                CV.s_frmWizard.Close();
            }, form =>
            {
                // Only a dialog form that holds a FolderBrowserDialog in a private "owner" field
                // is answered here; returning false passes on other forms.
                FolderBrowserDialog dialog = form.GetType().GetField("owner", Hidden)?.GetValue(form) as FolderBrowserDialog;
                if (dialog == null)
                {
                    return false;
                }
                // The chosen folder is set on the dialog and then accepted with the form's
                // AcceptButton.
                dialog.SelectedPath = folder;
                ((Button)form.AcceptButton).PerformClick();
                return true;
            });
            // One Page*.png per board in BoardList.
            Assert.Equal(pages, Directory.GetFiles(folder, "Page*.png").Length);
        }

        [Fact]
        public void ThePageSortersTitleOpensTheSlideViewerWhereAClickSelectsAThumbnail()
        {
            // The page sorter opens as an frmPageScreen, and the callback works on it while it is
            // open.
            program.RunAnswering<frmPageScreen>(() => CV.s_frmFishEyeMenu.ButtonBaseClick("PageSorter"), sorter =>
            {
                Rectangle title = ((DrawButton)typeof(frmPageScreen).GetField("lbl_Title", Hidden).GetValue(sorter)).Bounds;
                // A left press at the centre of the private lbl_Title opens the slide viewer.
                Point at = new Point(title.X + title.Width / 2, title.Y + title.Height / 2);
                program.RunAnswering<frmSlideViewer>(() => Raise(sorter, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0)), viewer =>
                {
                    Control panel = (Control)typeof(frmSlideViewer).GetField("capturePanel1", Hidden).GetValue(viewer);
                    IList screens = (IList)typeof(frmSlideViewer).GetField("ScreenList", Hidden).GetValue(viewer);
                    // The viewer's private ScreenList holds ten screens.
                    Assert.Equal(10, screens.Count);
                    // The panel is painted before the release at 50,200.
                    panel.Refresh();
                    Raise(panel, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 50, 200, 0));
                    // The release at 50,200 marks the second screen as Selected.
                    Assert.True((bool)screens[1].GetType().GetField("Selected").GetValue(screens[1]));
                    // The viewer is closed inside its callback, before the sorter is closed.
                    viewer.Close();
                });
                sorter.Close();
            });
        }
    }
}
