using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZenraNor;

namespace ZenraNor.Tests
{
    [Collection("Program")]
    public class SurfaceTests
    {
        private readonly ProgramFixture program;

        public SurfaceTests(ProgramFixture program)
        {
            this.program = program;
            program.Run(() =>
            {
                CV.DrawVar.NewPage(true);
                CV.s_frmFishEyeMenu.ButtonBaseClick("Pointer");
            });
        }

        private void Command(string name)
        {
            program.Run(() => CV.s_frmFishEyeMenu.ButtonBaseClick(name));
        }

        private void Shot(string name)
        {
            program.Settle(500);
            program.Screenshot().Save("/tmp/st/" + name + ".png");
        }

        /// <summary>Calls a protected mouse handler (OnMouseDown ...) of a window.</summary>
        private static void Mouse(Control c, string handler, int x, int y, int clicks = 1)
        {
            c.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, clicks, x, y, 0) });
        }

        [Fact]
        public void WhiteboardAndDesktopModes()
        {
            CBoard board = program.Run(() => CV.DrawVar.CurrentBoard);
            bool wb = board.WBMode;
            Command("WB");
            Assert.Equal(!wb, board.WBMode);
            if (!board.WBMode) Command("WB");
            program.Drag(new Point(300, 300), new Point(400, 380));
            Shot("wb");
            Command("WB");
            Assert.False(board.WBMode);
            Shot("nowb");
            Command("Monitor");
            program.Run(() => Assert.False(CV.s_frmMouseSurface.Visible));
            Shot("monitor");
            Command("Monitor");
            program.Run(() => Assert.True(CV.s_frmMouseSurface.Visible));
            Command("Desktop");
            program.Run(() =>
            {
                Assert.False(CV.DrawVar.CaptureMode);
                Assert.False(CV.s_frmDrawSurface.Visible);
                Assert.True(CV.s_frmMinimum.Visible);
            });
            Shot("desktop");
            Command("Desktop");
            program.Run(() =>
            {
                Assert.True(CV.DrawVar.CaptureMode);
                Assert.True(CV.s_frmDrawSurface.Visible);
                Assert.False(CV.s_frmMinimum.Visible);
            });
            Command("WB");
        }

        [Fact]
        public void ZoomInOutAndMove()
        {
            CBoard board = program.Run(() => CV.DrawVar.CurrentBoard);
            program.Run(() =>
            {
                Bitmap bg = new Bitmap(Utilities.ScreenArea.Width, Utilities.ScreenArea.Height);
                using (Graphics g = Graphics.FromImage(bg))
                {
                    g.Clear(Color.White);
                    g.FillRectangle(Brushes.Red, 100, 100, 100, 100);
                }
                board.BgStyle = CBoard.BackgroundStyle.Custom;
                board.BgBitmap = bg;
                board.WBMode = true;
                CV.s_frmFishEyeMenu.ChangePage(true);
            });
            Command("Zoom");
            program.Run(() =>
            {
                Assert.Equal(DrawVariable.DrawingType.ZoomIn, board.EffectMode);
                Assert.Equal(DrawVariable.DrawingType.ZoomMove, CV.DrawVar.MyDrawType);
                Assert.Equal(1.6f, board.Zoom.ZoomRate);
                Bitmap face = CV.s_frmBackgroundSurface.EffectImage;
                Assert.Equal(Color.Red.ToArgb(), face.GetPixel(170, 170).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), face.GetPixel(310, 310).ToArgb());
                CV.s_frmStatusMenu.ZoomIn();
                Assert.Equal(1.8f, board.Zoom.ZoomRate, 3);
                CV.s_frmStatusMenu.ZoomOut();
                CV.s_frmStatusMenu.ZoomOut();
                Assert.Equal(1.4f, board.Zoom.ZoomRate, 3);
            });
            Shot("zoom");
            program.Drag(new Point(700, 600), new Point(600, 550), new Point(560, 530));
            program.Run(() =>
            {
                Assert.Equal(new Point(-100, -50), board.Zoom.TotalPoint);
            });
            Shot("zoommove");
        }

        [Fact]
        public void Spotlight()
        {
            CBoard board = program.Run(() => CV.DrawVar.CurrentBoard);
            Command("Spotlight");
            program.Run(() =>
            {
                Assert.Equal(DrawVariable.DrawingType.Spotlight, board.EffectMode);
                Assert.Equal(DrawVariable.DrawingType.SpotlightMove, CV.DrawVar.MyDrawType);
            });
            Point c = board.Spotlight.LastPoint;
            program.Drag(c, new Point(c.X - 100, c.Y - 50), new Point(c.X - 200, c.Y - 100));
            Assert.Equal(new Point(c.X - 200, c.Y - 100), board.Spotlight.LastPoint);
            Shot("spotlight");
        }

        [Fact]
        public void ScreenShade()
        {
            CBoard board = program.Run(() => CV.DrawVar.CurrentBoard);
            Command("ScreenShade");
            Assert.Equal(DrawVariable.DrawingType.ScreenShade, board.EffectMode);
            Shot("shade");
            program.Run(() =>
            {
                frmScreenShade shade = CV.s_frmScreenShade;
                Assert.Equal(new Rectangle(Point.Empty, shade.Size), shade.Shade.LTRBRectangle);
                Mouse(shade, "OnMouseDown", 5, shade.Height / 2);
                Mouse(shade, "OnMouseMove", 300, shade.Height / 2);
                Mouse(shade, "OnMouseUp", 300, shade.Height / 2);
                Assert.Equal(300, shade.Shade.LTRBRectangle.Left);
            });
            Shot("shadeopen");
            program.Run(() =>
            {
                frmScreenShade shade = CV.s_frmScreenShade;
                Mouse(shade, "OnMouseDown", shade.Width - 24, 24);
                Mouse(shade, "OnMouseUp", shade.Width - 24, 24);
            });
            Assert.Equal(DrawVariable.DrawingType.None, board.EffectMode);
        }
            /// <summary>A GIF of one pixel that turns from red to blue and back every 100 ms.</summary>
        private string WriteGif()
        {
            byte[] frame = { 0x21, 0xF9, 4, 0, 10, 0, 0, 0, 0x2C, 0, 0, 0, 0, 1, 0, 1, 0, 0, 2, 2, 0x44, 1, 0 };
            byte[] head = { 0x47, 0x49, 0x46, 0x38, 0x39, 0x61, 1, 0, 1, 0, 0x80, 0, 0, 255, 0, 0, 0, 0, 255,
                0x21, 0xFF, 11, 0x4E, 0x45, 0x54, 0x53, 0x43, 0x41, 0x50, 0x45, 0x32, 0x2E, 0x30, 3, 1, 0, 0, 0 };
            byte[] second = (byte[])frame.Clone();
            second[20] = 0x4C;
            string file = Path.Combine(program.Folder, "flag.gif");
            File.WriteAllBytes(file, head.Concat(frame).Concat(second).Concat(new byte[] { 0x3B }).ToArray());
            return file;
        }

        private static T AddMedia<T>(T media) where T : IObject
        {
            CV.DrawVar.CurrentBoard.ShapeList.Add(media);
            media.InitObject();
            CV.s_frmMediaSurface.NewMedia(media);
            CV.s_frmMediaSurface.UpdateMediaOwner();
            CV.s_frmDrawSurface.InvalidateEx();
            return media;
        }

        [Fact]
        public void MediaPlaysAndStops()
        {
            string gifFile = WriteGif();
            string avi = Path.Combine(program.Folder, "clip.avi");
            string swf = Path.Combine(program.Folder, "movie.swf");
            File.WriteAllBytes(avi, new byte[16]);
            File.WriteAllBytes(swf, new byte[16]);
            CBoard board = program.Run(() => CV.DrawVar.CurrentBoard);
            CGif gif = program.Run(() => AddMedia(new CGif(gifFile, new Point(100, 100), new Point(420, 340))));
            CVideo video = program.Run(() => AddMedia(new CVideo(avi, new Point(500, 100), new Point(820, 340))));
            CFlash flash = program.Run(() => AddMedia(new CFlash(swf, new Point(100, 500), new Point(420, 740))));
            program.Run(() =>
            {
                Assert.True(gif.GifSurfaceForm.Visible);
                Assert.Equal(new Rectangle(100, 100, 320, 240), gif.GifSurfaceForm.Bounds);
                Assert.True(gif.GifSurfaceForm.IsPlaying);
                Assert.True(video.VideoSurfaceForm.IsPlaying);
                Assert.True(flash.FlashSurfaceForm.IsPlaying);
            });
            Shot("media");
            program.Drag(new Point(200, 200));
            program.Run(() => Assert.False(gif.GifSurfaceForm.IsPlaying));
            program.Drag(new Point(600, 200));
            program.Run(() => Assert.False(video.VideoSurfaceForm.IsPlaying));
            program.Drag(new Point(600, 200));
            program.Run(() => Assert.True(video.VideoSurfaceForm.IsPlaying));
            Command("NewPage");
            program.Run(() =>
            {
                Assert.False(video.VideoSurfaceForm.Visible);
                Assert.False(video.VideoSurfaceForm.IsPlaying);
                Assert.False(flash.FlashSurfaceForm.IsPlaying);
            });
            Command("PrevPage");
            program.Run(() =>
            {
                Assert.True(gif.GifSurfaceForm.Visible);
                Assert.True(gif.GifSurfaceForm.IsPlaying);
                Assert.True(flash.FlashSurfaceForm.IsPlaying);
            });
            program.Run(() => CV.s_frmFishEyeMenu.ButtonBaseClick("ClearAll"));
        }

        [Fact]
        public void FilmSlide()
        {
            string gifFile = WriteGif();
            CBoard board = program.Run(() => CV.DrawVar.CurrentBoard);
            CGif gif = program.Run(() => AddMedia(new CGif(gifFile, new Point(300, 300), new Point(620, 540))));
            program.Run(() => Mouse(CV.s_frmMouseSurface, "OnMouseDoubleClick", 400, 400, 2));
            program.Run(() =>
            {
                Assert.Equal(DrawVariable.DrawingType.FilmSlide, board.EffectMode);
                Assert.Same(gif, CV.s_frmEffectSurface.FilmObject);
                Assert.False(CV.s_frmMouseSurface.Visible);
            });
            Shot("film");
            Command("FreeHand");
            program.Run(() =>
            {
                Assert.Equal(DrawVariable.DrawingType.None, board.EffectMode);
                Assert.Null(CV.s_frmEffectSurface.FilmObject);
                Assert.True(CV.s_frmMouseSurface.Visible);
            });
            program.Run(() => CV.s_frmFishEyeMenu.ButtonBaseClick("ClearAll"));
        }

        [Fact]
        public void TextBox()
        {
            CBoard board = program.Run(() => CV.DrawVar.CurrentBoard);
            Command("TextBox");
            program.Drag(new Point(200, 150));
            program.Run(() =>
            {
                Assert.True(CV.s_frmTextSurface.Visible);
                Assert.Equal(new Point(200, 150), CV.s_frmTextSurface.Location);
                RichTextBox box = CV.s_frmTextSurface.RichTextBox;
                box.SelectedText = "Hello";
            });
            Shot("typed");
            program.Run(() =>
            {
                RichTextBox box = CV.s_frmTextSurface.RichTextBox;
                Console.WriteLine("size " + CV.s_frmTextSurface.ClientSize + " box " + box.Size + " p0 " + box.GetPositionFromCharIndex(0) + " p4 " + box.GetPositionFromCharIndex(4) + " handle " + box.IsHandleCreated + " font " + box.Font + " fh " + box.Font.Height);
                box.SelectAll();
                uiQuickItem red = CV.s_frmFormatter.Controls.OfType<uiQuickItem>().First(i => Color.Red.Equals(i.Tag));
                red.GetType().GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(red, new object[] { EventArgs.Empty });
                Assert.Equal(Color.Red.ToArgb(), box.SelectionColor.ToArgb());
            });
            Shot("text");
            Command("Pointer");
            program.Run(() =>
            {
                Assert.False(CV.s_frmTextSurface.Visible);
                CTextBox text = board.ShapeList.OfType<CTextBox>().Single();
                Assert.Equal("Hello", text.TextMessage);
                Assert.Equal(new Point(200, 150), text.Bound.Location);
                Bitmap image = text.Image;
                bool red = false;
                for (int x = 0; x < image.Width; x++)
                    for (int y = 0; y < image.Height; y++)
                        red |= image.GetPixel(x, y).R > 200 && image.GetPixel(x, y).G < 80;
                Assert.True(red);
            });
            Shot("textkept");
        }

        [Fact]
        public void SelectionFrame()
        {
            CBoard board = program.Run(() => CV.DrawVar.CurrentBoard);
            Command("FreeHand");
            program.Drag(new Point(300, 300), new Point(350, 330), new Point(400, 360));
            Command("Pointer");
            program.Run(() =>
            {
                frmMouseSurface m = CV.s_frmMouseSurface;
                m.frmMouseSurface_MouseDown(m, new MouseEventArgs(MouseButtons.Left, 1, 450, 400, 0));
                m.frmMouseSurface_MouseMove(m, new MouseEventArgs(MouseButtons.Left, 0, 350, 330, 0));
                Assert.Equal(Rectangle.FromLTRB(350, 330, 450, 400), CV.s_frmSelectionSurface.FocusRectangle);
                m.frmMouseSurface_MouseMove(m, new MouseEventArgs(MouseButtons.Left, 0, 250, 250, 0));
                Assert.Equal(Rectangle.FromLTRB(250, 250, 450, 400), CV.s_frmSelectionSurface.FocusRectangle);
            });
            Shot("band");
            program.Run(() =>
            {
                frmMouseSurface m = CV.s_frmMouseSurface;
                m.frmMouseSurface_MouseUp(m, new MouseEventArgs(MouseButtons.Left, 1, 250, 250, 0));
                Assert.Equal(Rectangle.Empty, CV.s_frmSelectionSurface.FocusRectangle);
                Assert.True(board.ShapeList[0].Selected);
            });
            Shot("selected");
        }

        [Fact]
        public void SaveLoader()
        {
            string target = Path.Combine(program.Folder, "saved.nxb");
            frmScreenLoader loader = null;
            Timer watch = null;
            program.Run(() =>
            {
                watch = new Timer { Interval = 100 };
                watch.Tick += (s, e) =>
                {
                    loader = loader ?? Application.OpenForms.OfType<frmScreenLoader>().FirstOrDefault();
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm" && f.Visible);
                    if (dialog == null)
                        return;
                    object owner = dialog.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                    FieldInfo name = typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance);
                    ((ComboBox)name.GetValue(owner)).Text = target;
                    ((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner)).PerformClick();
                };
                watch.Start();
            });
            Command("Save");
            program.Run(() => watch.Dispose());
            Assert.True(File.Exists(target));
            Assert.NotNull(loader);
            Console.WriteLine("loader " + loader.CurrentCount + "/" + loader.TotalCount + " " + loader.FileName);
            Assert.True(loader.TotalCount > 1);
            Assert.Equal(loader.TotalCount, loader.CurrentCount);
        }

        [Fact]
        public void CaptureViewer()
        {
            Assert.Equal(1, Screen.AllScreens.Length);
            Command("dualscreen_add");
            Assert.Null(CV.s_frmPrtSC);
            program.Run(() =>
            {
                CV.s_frmPrtSC = new frmPrtSC();
                CV.s_frmPrtSC.Location = Screen.PrimaryScreen.Bounds.Location;
                CV.s_frmPrtSC.Show();
                CV.s_frmPrtSC.Capture();
                CV.s_frmPrtSC.Capture();
                CV.s_frmPrtSC.Capture();
            });
            Shot("prtsc");
            program.Run(() =>
            {
                ImageViewer[] views = CV.s_frmPrtSC.Controls.Find("thumbnailFlowLayoutPanel1", true)[0].Controls.OfType<ImageViewer>().ToArray();
                PictureBox picture = (PictureBox)CV.s_frmPrtSC.Controls.Find("pictureBox1", true)[0];
                Assert.Equal(3, views.Length);
                Assert.Equal(new[] { false, false, true }, views.Select(v => v.IsActive));
                Assert.Same(views[2].Tag, picture.Image);
                CV.s_frmFishEyeMenu.ButtonBaseClick("dualscreen_pgup");
                CV.s_frmFishEyeMenu.ButtonBaseClick("dualscreen_pgup");
                CV.s_frmFishEyeMenu.ButtonBaseClick("dualscreen_pgup");
                Assert.Equal(new[] { true, false, false }, views.Select(v => v.IsActive));
                Assert.Same(views[0].Tag, picture.Image);
                CV.s_frmFishEyeMenu.ButtonBaseClick("dualscreen_pgdown");
                Assert.Same(views[1].Tag, picture.Image);
                Mouse(views[2], "OnMouseDown", 10, 10);
                Assert.Equal(new[] { false, false, true }, views.Select(v => v.IsActive));
                Assert.Same(views[2].Tag, picture.Image);
            });
            Shot("prtsc2");
            program.Run(() =>
            {
                CV.s_frmPrtSC.Close();
                CV.s_frmPrtSC = null;
            });
        }
    }
}
