/*
 * Drives the menu's dialogs through the forms that CV holds and checks what they show and store:
 * the wizard's tabs, printing and PNG export, the recorder settings, the gallery's listing and
 * drops, PowerPoint import, the grading book and the webcam view. Menu commands and form calls run
 * inside program.Run; Field reads private controls by reflection, and Click replays a left press,
 * release and click through Control's protected handlers. Each test closes the forms it opens and
 * puts back the settings it changes, such as the recorder's file and the webcam show mode, so the
 * tests that follow start from the same state.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZenraNor;

namespace ZenraNor.Tests
{
    /// <summary>
    /// The wizard (service and printer tabs), the gallery and the dialogs joined to the menus.
    /// </summary>
    [Collection("Program")]
    public class DialogTests
    {
        /// <summary>
        /// The fixture xUnit hands to every class in the "Program" collection; Run, Drag,
        /// RunAnswering, Settle and Folder all come from it.
        /// </summary>
        private readonly ProgramFixture program;

        public DialogTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>
        /// Looks the field up on owner's runtime type, so private fields declared only in a base
        /// class are not found. A wrong name gives a null FieldInfo and so a
        /// NullReferenceException, and a wrong T gives an InvalidCastException.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// A left press and release in the control's corner, and its click, as the user gives them.
        /// </summary>
        private static void Click(Control control)
        {
            // Point (5, 5) falls inside any control at least 6 pixels wide and high. The same
            // MouseEventArgs also serves OnClick, which takes plain EventArgs.
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
            foreach (string name in new[] { "OnMouseDown", "OnMouseUp", "OnClick" })
            {
                // The handlers are called through MethodInfo.Invoke, which dispatches virtually,
                // so the control's overrides and subscribed events run as they would for real
                // input, and the cursor is never moved.
                typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
            }
        }

        [Fact]
        public void WizardOpensOnEitherTabSwitchesTabsAndClosesThroughItsCloseTab()
        {
            program.Run(() =>
            {
                // The Wizard command opens the form on the service tab, with the service panel
                // shown.
                CV.s_frmFishEyeMenu.ButtonBaseClick("Wizard");
                frmWizard wizard = CV.s_frmWizard;
                Assert.True(wizard.Visible);
                Assert.Equal(frmWizard.TabCategorys.Service, wizard.TabMode);
                Assert.True(Field<Panel>(wizard, "pnl_service").Visible);
                // While it is open, the printer command opens no second one.
                CV.s_frmFishEyeMenu.ButtonBaseClick("Printer");
                Assert.Same(wizard, CV.s_frmWizard);
                // A click on the printer tab label changes TabMode and swaps which panel is
                // visible.
                Click(Field<Label>(wizard, "tab_printer"));
                Assert.Equal(frmWizard.TabCategorys.Printer, wizard.TabMode);
                Assert.True(Field<Panel>(wizard, "pnl_printer").Visible);
                Assert.False(Field<Panel>(wizard, "pnl_service").Visible);
                // The close tab both disposes the form and clears CV.s_frmWizard, so the next
                // command builds a new form.
                Click(Field<Label>(wizard, "tab_close"));
                Assert.Null(CV.s_frmWizard);
                Assert.True(wizard.IsDisposed);

                // A wizard opened anew by the printer command starts on the printer tab.
                CV.s_frmFishEyeMenu.ButtonBaseClick("Printer");
                Assert.Equal(frmWizard.TabCategorys.Printer, CV.s_frmWizard.TabMode);
                CV.s_frmWizard.Close();
            });
        }

        [Fact]
        public void PrintingAndPngExportGiveEveryPageInOrder()
        {
            program.Run(() =>
            {
                // After InitPage(null) there is a single page. NewPage(true) adds a second page
                // and makes it current, so the stroke below lands on page two only.
                CV.s_frmFishEyeMenu.InitPage(null);
                CV.DrawVar.NewPage(true);
                CV.s_frmFishEyeMenu.ButtonBaseClick("FreeHand");
            });
            // The stroke passes through (400, 350), the point checked on each PNG below.
            program.Drag(new Point(300, 300), new Point(400, 350), new Point(500, 420));
            string folder = Path.Combine(program.Folder, "png");
            Directory.CreateDirectory(folder);
            int pages = program.Run(() =>
            {
                CV.s_frmFishEyeMenu.ButtonBaseClick("Printer");
                frmWizard wizard = CV.s_frmWizard;
                // PreviewPrintController renders the pages into memory instead of sending them to
                // a printer, so GetPreviewPageInfo counts the pages the document printed.
                PrintDocument document = wizard.CreatePrintDocument();
                PreviewPrintController preview = new PreviewPrintController();
                document.PrintController = preview;
                document.Print();
                // ExportPng writes one file for each page into folder; here that gives Page01.png
                // and Page02.png.
                wizard.ExportPng(folder);
                wizard.Close();
                // Run hands the lambda's value back to the test, here the count of printed pages.
                return preview.GetPreviewPageInfo().Length;
            });
            Assert.Equal(2, pages);
            Assert.Equal(new[] { "Page01.png", "Page02.png" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));
            using (Bitmap first = new Bitmap(Path.Combine(folder, "Page01.png")))
            using (Bitmap second = new Bitmap(Path.Combine(folder, "Page02.png")))
            {
                // Page one has no stroke, so its PNG is transparent at (400, 350), while page
                // two's is covered there. This shows that the pages come out in order and that no
                // opaque background fills page one.
                Assert.Equal(0, first.GetPixel(400, 350).A);
                Assert.NotEqual(0, second.GetPixel(400, 350).A);
            }
        }

        [Fact]
        public void AboutAndRecordingSettingsShowAndTheFrameRateIsSavedForTheRecorder()
        {
            // The recorder's settings file ships beside the program; its text is put back afterwards.
            string file = Path.Combine(Application.StartupPath, "ScreenRecord", "ScreenRecord.xml");
            // The shipped text is read before the try block, so the finally block can write it
            // back even when an assert fails.
            string shipped = File.ReadAllText(file);
            try
            {
                program.Run(() =>
                {
                    // The wizard opens on its service tab with the about view shown. The second
                    // image button of the service panel hides the about view and shows the
                    // recorder settings.
                    CV.s_frmFishEyeMenu.ButtonBaseClick("Wizard");
                    frmWizard wizard = CV.s_frmWizard;
                    MyImageButton[] buttons = Field<Panel>(wizard, "pnl_service").Controls.OfType<MyImageButton>().ToArray();
                    Assert.True(Field<Control>(wizard, "ui_about").Visible);
                    Click(buttons[1]);
                    Assert.False(Field<Control>(wizard, "ui_about").Visible);
                    uiSettingRecorder recorder = Field<uiSettingRecorder>(wizard, "ui_recorder");
                    Assert.True(recorder.Visible);
                    // With a custom rate of 45 typed in, CV.RuntimeVar.VideoFPS still reads 30.
                    // Choosing FLV, by contrast, changes VideoType at once.
                    Field<CheckBox>(recorder, "chk_custom").Checked = true;
                    Field<TextBox>(recorder, "txt_VideoFPS").Text = "45";
                    Assert.Equal(30, CV.RuntimeVar.VideoFPS);
                    Click(Field<RadioButton>(recorder, "rdoFLV"));
                    Assert.Equal(RuntimeVariable.VideoTypeFlag.FLV, CV.RuntimeVar.VideoType);
                });
                // After the FLV click the file holds a frame rate of 30 and the type flv.
                string saved = File.ReadAllText(file);
                Assert.Contains("<FrameRate>30</FrameRate>", saved);
                Assert.Contains("<VideoType>flv</VideoType>", saved);
            }
            finally
            {
                // Closing the wizard is in the finally block, so it runs even when an assert
                // fails, and it comes before the shipped text is written back.
                program.Run(() => CV.s_frmWizard.Close());
                File.WriteAllText(file, shipped);
            }
        }

        /// <summary>
        /// Drops the data on the board the way the mouse surface hands a drop on.
        /// </summary>
        private static IObject Drop(IDataObject data)
        {
            // The count taken before the drop is the index where a new shape lands. A drop that
            // adds no shape, such as a background, gives null. The surface's drop handler is
            // called directly, with the mouse surface as sender and Copy as both the allowed and
            // the chosen effect.
            int before = CV.DrawVar.CurrentBoard.ShapeList.Count;
            CV.s_frmDrawSurface.frmSurface_DragDrop(CV.s_frmMouseSurface, new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
            return CV.DrawVar.CurrentBoard.ShapeList.Count > before ? CV.DrawVar.CurrentBoard.ShapeList[before] : null;
        }

        /// <summary>
        /// The gallery folders under the fixture's folder: pictures with a red picture and a text
        /// file, backgrounds with a red picture.
        /// </summary>
        private string[] GalleryFolders()
        {
            // Graphics becomes ThumbnailPath and Backgrounds becomes BackgroundPath; the gallery
            // tree lists them in that order.
            string[] folders = { Path.Combine(program.Folder, "Graphics"), Path.Combine(program.Folder, "Backgrounds") };
            foreach (string folder in folders)
            {
                Directory.CreateDirectory(folder);
                using (Bitmap red = new Bitmap(40, 30))
                {
                    // Each folder gets a 40 by 30 red picture; the background check later expects
                    // that size.
                    Graphics.FromImage(red).Clear(Color.Red);
                    red.Save(Path.Combine(folder, "red.png"));
                }
            }
            // The text file checks that the gallery lists only pictures.
            File.WriteAllText(Path.Combine(folders[0], "notes.txt"), "not a picture");
            program.Run(() =>
            {
                CV.RuntimeVar.ThumbnailPath = folders[0];
                CV.RuntimeVar.BackgroundPath = folders[1];
                CV.RuntimeVar.StampPath = Path.Combine(program.Folder, "Stamps");
                // This gives a new current page with no shapes, which the stored-object test needs
                // when it reads ShapeList[0].
                CV.DrawVar.NewPage(true);
            });
            return folders;
        }

        [Fact]
        public void GalleryListsAFoldersPicturesAndADraggedOneLandsOnTheBoardOrAsTheBackground()
        {
            string[] folders = GalleryFolders();
            program.Run(() =>
            {
                // The Shape command opens the gallery and sets CV.s_frmArt.
                CV.s_frmFishEyeMenu.ButtonBaseClick("Shape");
                frmArt art = CV.s_frmArt;
                Assert.True(art.Visible);
                TreeView tree = Field<TreeView>(art, "tv_folder");
                // From Graphics only red is listed: notes.txt is left out, and the name shows
                // without its extension.
                Assert.Equal(new[] { "Graphics", "Backgrounds" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                ListView items = Field<ListView>(art, "lv_item");
                Assert.Equal(new[] { "red" }, items.Items.Cast<ListViewItem>().Select(i => i.Text));
                items.Items[0].Selected = true;
                // GetDragData builds the drag data for the selected item; dropped while the
                // Graphics node is selected, it adds a CImage.
                Assert.IsType<CImage>(Drop(art.GetDragData()));

                // From the backgrounds the picture becomes the page's background.
                tree.SelectedNode = tree.Nodes[1];
                // With the Backgrounds node selected, the same kind of drop adds no shape. It sets
                // a custom background the size of the picture, 40 by 30.
                Assert.True(art.IsBackgroundNode);
                items.Items[0].Selected = true;
                Assert.Null(Drop(art.GetDragData()));
                Assert.Equal(CBoard.BackgroundStyle.Custom, CV.DrawVar.CurrentBoard.BgStyle);
                Assert.Equal(new Size(40, 30), CV.DrawVar.CurrentBoard.BgBitmap.Size);
                // Closing the gallery clears CV.s_frmArt.
                art.Close();
                Assert.Null(CV.s_frmArt);
            });
            // A picture dragged from elsewhere while the gallery is closed is a picture too.
            program.Run(() => Assert.IsType<CImage>(Drop(new DataObject(DataFormats.FileDrop, new[] { Path.Combine(folders[1], "red.png") }))));
        }

        [Fact]
        public void AnObjectDraggedOntoTheGalleryIsStoredThereAndDropsBackAsItWas()
        {
            string[] folders = GalleryFolders();
            // One file drop puts a single picture on the empty page. The gallery's screen bounds
            // give the drag target.
            Rectangle gallery = program.Run(() =>
            {
                CV.s_frmFishEyeMenu.ButtonBaseClick("Shape");
                Drop(new DataObject(DataFormats.FileDrop, new[] { Path.Combine(folders[0], "red.png") }));
                return CV.s_frmArt.Bounds;
            });
            Rectangle bound = program.Run(() => CV.DrawVar.CurrentBoard.ShapeList[0].Bound);
            // The drag starts at the picture's centre, passes the halfway point and ends at the
            // gallery's centre. For example, bound (100, 100, 40, 30) gives a middle point of
            // (120, 115).
            Point middle = new Point(bound.X + bound.Width / 2, bound.Y + bound.Height / 2);
            Point target = new Point(gallery.X + gallery.Width / 2, gallery.Y + gallery.Height / 2);
            program.Drag(middle, new Point((middle.X + target.X) / 2, (middle.Y + target.Y) / 2), target);
            program.Run(() =>
            {
                // The object leaves the board and is stored as one .dat file in the Graphics
                // folder. The list then shows it beside red, which makes two items.
                Assert.Equal(0, CV.DrawVar.CurrentBoard.ShapeList.Count);
                string[] stored = Directory.GetFiles(folders[0], "*.dat");
                Assert.Single(stored);
                Assert.Equal(2, Field<ListView>(CV.s_frmArt, "lv_item").Items.Count);
                // The gallery is closed before the stored file is dropped, so the .dat file
                // arrives as a plain file drop. It comes back as a CImage with the size it had on
                // the board.
                CV.s_frmArt.Close();
                IObject back = Drop(new DataObject(DataFormats.FileDrop, stored));
                Assert.IsType<CImage>(back);
                Assert.Equal(bound.Size, back.Bound.Size);
            });
        }

        [Fact]
        public void PowerPointImportAddsTheSlidesAsPages()
        {
            // ImportPowerPoint is given a file with the .pptx extension that holds a few bytes of
            // text.
            string file = Path.Combine(program.Folder, "talk.pptx");
            File.WriteAllText(file, "slides");
            program.Run(() =>
            {
                // Starting from a single page, the import leaves two pages, and the second has a
                // custom background. CV.s_frmImportPPT is already cleared once the wizard has
                // closed.
                CV.s_frmFishEyeMenu.InitPage(null);
                CV.s_frmFishEyeMenu.ButtonBaseClick("Wizard");
                CV.s_frmWizard.ImportPowerPoint(new FileInfo(file));
                CV.s_frmWizard.Close();
                Assert.Equal(2, CV.DrawVar.BoardList.Count);
                Assert.Equal(CBoard.BackgroundStyle.Custom, CV.DrawVar.BoardList[1].BgStyle);
                Assert.Null(CV.s_frmImportPPT);
            });
            // The import's thread goes back to the first imported page after the dialog closes.
            program.Settle();
        }

        [Fact]
        public void GradingBookOpensFromItsMenuCommand()
        {
            bool shown = false;
            // RunAnswering hands the callback the frmGradingBook opened by the command. The flag
            // records that the form came at all.
            program.RunAnswering<frmGradingBook>(() => CV.s_frmFishEyeMenu.ButtonBaseClick("Grading"), book =>
            {
                shown = true;
                book.Close();
            });
            Assert.True(shown);
        }

        [Fact]
        public void WebcamDialogSavesTheListedCameraAndOkOpensItsViewFullScreenUntilTheItemClosesIt()
        {
            string[] listed = null;
            // The mode is kept here and put back at the end, because the dialog saves VR.
            string mode = CV.WebcamVar.ShowMode;
            // The camera list comes at an idle moment after the dialog shows: it is answered once the list is there.
            program.RunAnswering(() => CV.s_frmFishEyeMenu.ButtonBaseClick("Webcam"), form =>
            {
                // The callback returns false while the form is not the webcam dialog or its camera
                // list is still empty, and true once it has answered.
                ComboBox cameras = form is frmWebcamDialog ? Field<ComboBox>(form, "comboBox1") : null;
                if (cameras == null || cameras.Items.Count == 0)
                {
                    return false;
                }
                listed = cameras.Items.Cast<object>().Select(o => o.ToString()).ToArray();
                // VR is chosen before OK. OK then saves the device name, its index 0 and the mode
                // to the ini file.
                Field<RadioButton>(form, "rdo_vr").Checked = true;
                Field<Button>(form, "btn_ok").PerformClick();
                // Left open only when OK could not be pressed.
                form.Close();
                return true;
            });
            Assert.Equal(new[] { "Stand-in camera (no device)" }, listed);
            program.Run(() =>
            {
                frmWebcam view = CV.s_frmWebcam;
                Assert.True(view.Visible);
                // The view covers the screen area from (0, 0), and whiteboard mode stays off while
                // the view shows.
                Assert.Equal(new Rectangle(Point.Empty, Utilities.ScreenArea.Size), view.Bounds);
                Assert.False(CV.DrawVar.CurrentBoard.WBMode);
                // A new CINI reads the values back from the ini file itself, not from memory.
                CINI saved = new CINI(CV.RuntimeVar.RuntimeSetting.IniFile);
                Assert.Equal("Stand-in camera (no device)", saved.ReadValue("Webcam", "CaptureDevice"));
                Assert.Equal("0", saved.ReadValue("Webcam", "CaptureDeviceIndex"));
                Assert.Equal("VR", saved.ReadValue("Webcam", "ShowMode"));
                // The item again closes the view and turns whiteboard mode back on.
                CV.s_frmFishEyeMenu.ButtonBaseClick("Webcam");
                Assert.Null(CV.s_frmWebcam);
                Assert.True(view.IsDisposed);
                Assert.True(CV.DrawVar.CurrentBoard.WBMode);
                // The show mode read before the test is put back.
                CV.WebcamVar.ShowMode = mode;
            });
        }
    }
}
