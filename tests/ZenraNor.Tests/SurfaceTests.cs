/*
 * Drives the board's surfaces and effects as a user would, through menu command names, mouse
 * handlers raised or called directly, and one real pointer click. Each result is checked both in
 * the program's state and in screen captures. All facts share the running program through the
 * "Program" collection. The constructor snapshots the existing pages, opens a new page and makes
 * sure it is in whiteboard mode. Dispose deletes every page outside that snapshot and reselects
 * the first pen, so each fact starts from the same state. Pixel checks use colour predicates with
 * wide bounds, so antialiased edges still match.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZenraNor;

namespace ZenraNor.Tests
{
    /// <summary>
    /// The surfaces and effects over the screen, through the program's commands and the mouse
    /// surface, each checked on the screen as well (Xvfb, the desktop's root window black).
    /// </summary>
    [Collection("Program")]
    public class SurfaceTests : IDisposable
    {
        private readonly ProgramFixture program;
        /// <summary>
        /// Pages that existed before this test. Dispose deletes every board that is not in this
        /// array.
        /// </summary>
        private readonly CBoard[] m_Pages;

        public SurfaceTests(ProgramFixture program)
        {
            this.program = program;
            // The snapshot is taken before NewPage, so the new page counts as the test's own and
            // is deleted afterwards.
            m_Pages = program.Run(() => CV.DrawVar.BoardList.ToArray());
            program.NewPage();
            program.Run(() =>
            {
                // WB toggles whiteboard mode, so it is clicked only when the new page is not
                // already in that mode. An unconditional click would turn the mode off for a page
                // that started with it on.
                if (!CV.DrawVar.CurrentBoard.WBMode)
                    CV.s_frmFishEyeMenu.ButtonBaseClick("WB");
            });
        }

        /// <summary>The pages a test made go again, and the first pen is the tool, as at the start.</summary>
        public void Dispose()
        {
            program.Run(() =>
            {
                // ToArray finishes the lazy Except before any page is deleted, so the deletions do
                // not disturb the list being read.
                foreach (CBoard board in CV.DrawVar.BoardList.Except(m_Pages).ToArray())
                    CV.DrawVar.DelPage(board, true);
                // Tests switch to the second pen, the pointer, cut or text tools, so the first pen
                // is chosen again for the next test.
                CV.s_frmFishEyeMenu.ButtonBaseClick("FreeHand");
            });
        }

        private CBoard Board
        {
            // Each access reads the current board afresh. A test keeps the result in a local when
            // it needs the page it started on.
            get { return program.Run(() => CV.DrawVar.CurrentBoard); }
        }

        private void Command(string name)
        {
            // The name is a menu command key, such as "WB", "Undo", "Cut" or "NewPage".
            program.Run(() => CV.s_frmFishEyeMenu.ButtonBaseClick(name));
        }

        private static bool Red(Color c)
        {
            // Loose bounds let antialiased edges of a red stroke count: (255, 0, 0) passes, but
            // (255, 128, 128) does not.
            return c.R > 200 && c.G < 80 && c.B < 80;
        }

        private static bool Dark(Color c)
        {
            // Matches the black desktop and the darkened areas of effects. All three channels must
            // be under 40.
            return c.R < 40 && c.G < 40 && c.B < 40;
        }

        /// <summary>The green of a cut's band or outline.</summary>
        private static bool Green(Color c)
        {
            return c.G > 150 && c.R < 80 && c.B < 80;
        }

        private static int Count(Bitmap shot, Rectangle area, Func<Color, bool> match)
        {
            // Counts matching pixels with Right and Bottom exclusive. A rectangle one pixel wide
            // samples a single column, as the zoom checks do.
            int n = 0;
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    n += match(shot.GetPixel(x, y)) ? 1 : 0;
            return n;
        }

        /// <summary>Calls a protected mouse handler of a control (OnMouseDown ...) with the left button.</summary>
        private static void Mouse(Control c, string handler, Point p, int clicks = 1)
        {
            // Every caller here makes this call inside program.Run. The clicks value is 2 for the
            // double-click tests.
            ProgramFixture.Raise(c, handler, new MouseEventArgs(MouseButtons.Left, clicks, p.X, p.Y, 0));
        }

        private static void Click(Control c, Point p)
        {
            // A click here is a press and a release at the same point, with no move in between.
            Mouse(c, "OnMouseDown", p);
            Mouse(c, "OnMouseUp", p);
        }

        /// <summary>A click on the status menu's button with the tag (ZoomIn, ZoomOut, Close).</summary>
        private void Status(string tag)
        {
            program.Run(() =>
            {
                // Only a visible item with the tag is taken, and its centre is clicked. For
                // example, bounds (40, 0, 32, 32) give (56, 16).
                Rectangle r = CV.s_frmStatusMenu.FishEyeList.First(i => i.Tag == tag && i.Visible).Bounds;
                Click(CV.s_frmStatusMenu, new Point(r.X + r.Width / 2, r.Y + r.Height / 2));
            });
        }

        /// <summary>A red line on the board with the second pen, from (300, 300) to (500, 300).</summary>
        private void RedLine()
        {
            Command("FreeHand2");
            // The middle point adds a move between the press and the release, so this is a stroke
            // rather than a click.
            program.Drag(new Point(300, 300), new Point(400, 300), new Point(500, 300));
        }

        [Fact]
        public void WhiteboardShowsTheBoardOnWhiteAndDesktopModesOverTheDesktop()
        {
            // Kept so the page's mode can be read after commands change the screen.
            CBoard board = Board;
            RedLine();
            Bitmap shot = program.Look();
            // (400, 300) lies on the stroke, and (400, 500) lies well below it on the white board.
            Assert.True(Red(shot.GetPixel(400, 300)));
            Assert.Equal(Color.White.ToArgb(), shot.GetPixel(400, 500).ToArgb());

            Command("WB");
            // The constructor turned whiteboard mode on, so this WB turns it off. Black desktop
            // now shows under the stroke.
            Assert.False(board.WBMode);
            shot = program.Look();
            Assert.True(Red(shot.GetPixel(400, 300)));
            Assert.Equal(Color.Black.ToArgb(), shot.GetPixel(400, 500).ToArgb());
            // What is taken off the board goes from the screen too.
            Command("Undo");
            Assert.Equal(Color.Black.ToArgb(), program.Look().GetPixel(400, 300).ToArgb());
            // Redo puts the stroke back for the checks on the other modes.
            Command("Redo");

            // Desktop mode: the clicks go to the desktop, the board stays on the screen.
            Command("Monitor");
            // Monitor hides the mouse surface so that clicks fall through to the desktop. The
            // stroke is still drawn.
            program.Run(() => Assert.False(CV.s_frmMouseSurface.Visible));
            Assert.True(Red(program.Look().GetPixel(400, 300)));
            Command("Monitor");
            program.Run(() => Assert.True(CV.s_frmMouseSurface.Visible));

            // Out of capture mode only the button that brings the board back is left; the gallery
            // panel goes with the board and comes back with it.
            Command("Shape");
            // Shape opens the gallery panel. A strip of it is sampled as a fingerprint before it
            // is hidden and after it returns.
            Rectangle art = program.Run(() => CV.s_frmArt.Bounds);
            Func<Bitmap, Color[]> panel = b => Enumerable.Range(0, 100).Select(i => b.GetPixel(art.X + i * art.Width / 100, art.Y + 10)).ToArray();
            Color[] seen = panel(program.Look());
            // At least one sample must differ from black, which shows the panel was really drawn
            // before Desktop hides it.
            Assert.Contains(seen, c => c.ToArgb() != Color.Black.ToArgb());
            Command("Desktop");
            program.Run(() =>
            {
                Assert.False(CV.DrawVar.CaptureMode);
                Assert.False(CV.s_frmDrawSurface.Visible);
                Assert.True(CV.s_frmMinimum.Visible);
            });
            // That button is seen, and a click on it with the pointer brings the board back.
            Point button = program.Run(() => CV.s_frmMinimum.PointToScreen(new Point(20, 20)));
            // The stroke's pixel must now be black while the button's is not, so the board has
            // gone and only the button is drawn.
            shot = program.Look();
            Assert.Equal(Color.Black.ToArgb(), shot.GetPixel(400, 300).ToArgb());
            Assert.NotEqual(Color.Black.ToArgb(), shot.GetPixel(button.X, button.Y).ToArgb());
            // xdotool moves the real pointer and clicks, so this click goes through the window
            // system rather than a raised handler. The pointer is then moved away to (640, 512).
            System.Diagnostics.Process.Start("xdotool", "mousemove " + button.X + " " + button.Y + " click 1 mousemove 640 512").WaitForExit();
            program.Settle();
            program.Run(() =>
            {
                Assert.True(CV.DrawVar.CaptureMode);
                Assert.False(CV.s_frmMinimum.Visible);
            });
            shot = program.Look();
            Assert.True(Red(shot.GetPixel(400, 300)));
            // The strip must match the earlier samples pixel for pixel, so the gallery comes back
            // as it was.
            Assert.Equal(seen, panel(shot));
            // The gallery is closed and WB is clicked again, so the page ends this test in
            // whiteboard mode.
            program.Run(() => CV.s_frmArt.Close());
            Command("WB");
            Assert.Equal(Color.White.ToArgb(), program.Look().GetPixel(400, 500).ToArgb());
        }

        [Fact]
        public void ZoomMagnifiesTheBoardStepsInAndOutAndADragMovesIt()
        {
            CBoard board = Board;
            program.Run(() =>
            {
                // A white background the size of the screen area, with a red square from 100 to
                // 200. Magnification then shows as the square's edges moving.
                Bitmap bg = new Bitmap(Utilities.ScreenArea.Width, Utilities.ScreenArea.Height);
                using (Graphics g = Graphics.FromImage(bg))
                {
                    g.Clear(Color.White);
                    g.FillRectangle(Brushes.Red, 100, 100, 100, 100);
                }
                board.BgStyle = CBoard.BackgroundStyle.Custom;
                board.BgBitmap = bg;
                CV.s_frmFishEyeMenu.ChangePage(true);
            });
            RedLine();
            // Zoom sets the board's effect to ZoomIn and the tool to ZoomMove, which makes the
            // later drag move the picture instead of drawing.
            Command("Zoom");
            Assert.Equal(DrawVariable.DrawingType.ZoomIn, board.EffectMode);
            Assert.Equal(DrawVariable.DrawingType.ZoomMove, program.Run(() => CV.DrawVar.MyDrawType));
            // Rate 1.6: the square lies from 160 to 320, the line at 480 from 480 to 800.
            Bitmap shot = program.Look();
            // 310 lies inside the scaled square (160 to 320) and 330 lies just outside. Column 700
            // crosses the scaled stroke at y 480.
            Assert.True(Red(shot.GetPixel(310, 310)));
            Assert.False(Red(shot.GetPixel(330, 330)));
            Assert.True(Count(shot, new Rectangle(700, 470, 1, 20), Red) > 0);

            // Each ZoomIn step adds 0.2: 1.6 becomes 1.8, and two ZoomOut steps then bring it to
            // 1.4. Rates are compared to three decimals.
            Status("ZoomIn");
            Assert.Equal(1.8f, board.Zoom.ZoomRate, 3);
            // At 1.8 the square reaches 360, so (350, 350) is now red.
            Assert.True(Red(program.Look().GetPixel(350, 350)));
            Status("ZoomOut");
            Status("ZoomOut");
            Assert.Equal(1.4f, board.Zoom.ZoomRate, 3);

            // A drag of (-140, -70) screen pixels moves the picture by (-100, -50) of its own.
            program.Drag(new Point(700, 600), new Point(600, 550), new Point(560, 530));
            // At rate 1.4, -140 / 1.4 = -100 and -70 / 1.4 = -50, so the offset is kept in the
            // picture's own pixels.
            Assert.Equal(new Point(-100, -50), board.Zoom.TotalPoint);
            shot = program.Look();
            // This is consistent with screen = (picture + offset) × rate. The square then spans x
            // 0 to 140 and y 70 to 210. The stroke at y 300 lands at y 350 and spans x 280 to 560,
            // so column 420 crosses it.
            Assert.True(Red(shot.GetPixel(100, 150)));
            Assert.False(Red(shot.GetPixel(250, 250)));
            Assert.True(Count(shot, new Rectangle(420, 340, 1, 20), Red) > 0);

            // Close ends the zoom. The effect is None, the tool is Selection, and the square is
            // back at 100 to 200 unscaled.
            Status("Close");
            Assert.Equal(DrawVariable.DrawingType.None, board.EffectMode);
            Assert.Equal(DrawVariable.DrawingType.Selection, program.Run(() => CV.DrawVar.MyDrawType));
            shot = program.Look();
            Assert.True(Red(shot.GetPixel(150, 150)));
            Assert.False(Red(shot.GetPixel(250, 250)));
        }

        [Fact]
        public void SpotlightLightsACircleThatADragMovesOrFromItsRimResizes()
        {
            CBoard board = Board;
            Command("Spotlight");
            Assert.Equal(DrawVariable.DrawingType.Spotlight, board.EffectMode);
            // The light is centred on LastPoint, so its centre is white and a far part of the
            // screen is dark.
            Point c = board.Spotlight.LastPoint;
            Bitmap shot = program.Look();
            Assert.Equal(Color.White.ToArgb(), shot.GetPixel(c.X, c.Y).ToArgb());
            Assert.True(Dark(shot.GetPixel(100, 500)));

            // A drag that starts inside the light moves its centre by the whole drag, here (-200,
            // -100).
            program.Drag(c, new Point(c.X - 100, c.Y - 50), new Point(c.X - 200, c.Y - 100));
            Point moved = new Point(c.X - 200, c.Y - 100);
            Assert.Equal(moved, board.Spotlight.LastPoint);
            shot = program.Look();
            Assert.Equal(Color.White.ToArgb(), shot.GetPixel(moved.X, moved.Y).ToArgb());
            Assert.True(Dark(shot.GetPixel(c.X, c.Y)));

            // A press on the grip at the bottom right drags it: the light grows by the drag, its
            // centre by half.
            Size size = board.Spotlight.Size;
            // Size is centred on LastPoint, so the left edge is X − W/2 and the grip is at left +
            // W. For example, a 200 × 200 light at (500, 400) has its grip at (600, 500).
            Point grip = new Point(moved.X - size.Width / 2 + size.Width, moved.Y - size.Height / 2 + size.Height);
            program.Drag(grip, new Point(grip.X + 60, grip.Y));
            Assert.Equal(new Size(size.Width + 60, size.Height), board.Spotlight.Size);
            Assert.Equal(new Point(moved.X + 30, moved.Y), board.Spotlight.LastPoint);
            // The right edge is now at moved.X + 30 + (W + 60)/2 = moved.X + W/2 + 60, so moved.X
            // + W/2 + 50 lies inside the light.
            Assert.Equal(Color.White.ToArgb(), program.Look().GetPixel(moved.X + size.Width / 2 + 50, moved.Y).ToArgb());

            Status("Close");
            Assert.Equal(DrawVariable.DrawingType.None, board.EffectMode);
            // With the spotlight closed, the whiteboard's white returns where the screen was dark.
            Assert.Equal(Color.White.ToArgb(), program.Look().GetPixel(100, 500).ToArgb());
        }

        [Fact]
        public void ScreenShadeCoversTheScreenOpensByItsGripsAndClosesByItsBox()
        {
            CBoard board = Board;
            Command("ScreenShade");
            Assert.Equal(DrawVariable.DrawingType.ScreenShade, board.EffectMode);
            // At first the shade's grey covers the whole screen, at the left and in the centre
            // alike.
            Color shade = Color.FromArgb(112, 112, 112);
            Bitmap shot = program.Look();
            Assert.Equal(shade.ToArgb(), shot.GetPixel(100, 500).ToArgb());
            Assert.Equal(shade.ToArgb(), shot.GetPixel(640, 500).ToArgb());

            program.Run(() =>
            {
                frmScreenShade s = CV.s_frmScreenShade;
                // A press near the left edge at half height grabs the left grip. Dragging it to x
                // 300 uncovers the left part, so (100, 500) is white while the centre stays
                // shaded.
                Mouse(s, "OnMouseDown", new Point(5, s.Height / 2));
                Mouse(s, "OnMouseMove", new Point(300, s.Height / 2));
                Mouse(s, "OnMouseUp", new Point(300, s.Height / 2));
            });
            shot = program.Look();
            Assert.Equal(Color.White.ToArgb(), shot.GetPixel(100, 500).ToArgb());
            Assert.Equal(shade.ToArgb(), shot.GetPixel(640, 500).ToArgb());

            // A click 24 pixels in from the top-right corner lands on the close box and ends the
            // effect.
            program.Run(() => Click(CV.s_frmScreenShade, new Point(CV.s_frmScreenShade.Width - 24, 24)));
            Assert.Equal(DrawVariable.DrawingType.None, board.EffectMode);
            Assert.Equal(Color.White.ToArgb(), program.Look().GetPixel(640, 500).ToArgb());
        }

        /// <summary>A GIF of one pixel that is red and blue by turns, 100 ms each.</summary>
        private string WriteGif()
        {
            byte[] head = { 0x47, 0x49, 0x46, 0x38, 0x39, 0x61, 1, 0, 1, 0, 0x80, 0, 0, 255, 0, 0, 0, 0, 255,
                0x21, 0xFF, 11, 0x4E, 0x45, 0x54, 0x53, 0x43, 0x41, 0x50, 0x45, 0x32, 0x2E, 0x30, 3, 1, 0, 0, 0 };
            byte[] red = { 0x21, 0xF9, 4, 0, 10, 0, 0, 0, 0x2C, 0, 0, 0, 0, 1, 0, 1, 0, 0, 2, 2, 0x44, 1, 0 };
            // Cloned, so changing the copy leaves the first frame's bytes as they are.
            byte[] blue = (byte[])red.Clone();
            blue[20] = 0x4C;
            // The name is fixed, so each call overwrites the same file in the fixture's folder.
            string file = Path.Combine(program.Folder, "flag.gif");
            File.WriteAllBytes(file, head.Concat(red).Concat(blue).Concat(new byte[] { 0x3B }).ToArray());
            return file;
        }

        /// <summary>Puts a media object on the board as a drop does and hands it to the media surface.</summary>
        private T AddMedia<T>(T media) where T : IObject
        {
            // Generic, so each caller gets back its own CGif, CVideo or CFlash and can reach that
            // object's surface form.
            return program.Run(() =>
            {
                CV.DrawVar.CurrentBoard.ShapeList.Add(media);
                media.InitObject();
                media.Selected = false;
                CV.s_frmMediaSurface.NewMedia(media);
                CV.s_frmMediaSurface.UpdateMediaOwner();
                CV.s_frmDrawSurface.InvalidateEx();
                return media;
            });
        }

        /// <summary>The colours seen at p over about two seconds, at uneven times.</summary>
        private Color[] Watch(Point p)
        {
            // After a first 200 ms, eight shots follow with gaps of 40, 75, 110 … 285 ms, which
            // makes 1500 ms of waiting in all. The gaps differ, so the samples fall at varied
            // points of the 100 ms frame cycle.
            program.Settle(200);
            return Enumerable.Range(0, 8).Select(i =>
            {
                program.Settle(40 + 35 * i);
                return program.Screenshot().GetPixel(p.X, p.Y);
            }).ToArray();
        }

        [Fact]
        public void TheSplashShowsOverTheBoardForThreeSeconds()
        {
            // frmPenService shows it at the start and again once the menus are made, owned by them.
            program.Run(() => CV.s_frmSplashScreen.Show());
            // The bounds are read while the splash shows, because the same area is checked again
            // after it hides.
            Rectangle face = program.Run(() => CV.s_frmSplashScreen.Bounds);
            // Black also passes this test. The empty count below therefore relies on the
            // whiteboard's white lying behind the splash.
            Func<Color, bool> grey = c => c.R < 200 && c.R == c.G && c.G == c.B;
            // While the splash shows, a 40-pixel strip 150 pixels below its top must hold more
            // than 100 such grey pixels.
            Assert.True(Count(program.Look(), new Rectangle(face.X, face.Y + 150, face.Width, 40), grey) > 100);
            // After 3000 ms the splash must be hidden, and none of its grey is left in that strip.
            program.Settle(3000);
            program.Run(() => Assert.False(CV.s_frmSplashScreen.Visible));
            Assert.Equal(0, Count(program.Look(), new Rectangle(face.X, face.Y + 150, face.Width, 40), grey));
        }

        [Fact]
        public void MediaPlaysOnItsSurfaceAClickStopsOrStartsItAndThePageStopsIt()
        {
            // Only the GIF has real frames, written by WriteGif. The clip and movie files come
            // from the fixture.
            string avi = program.EmptyFile("clip.avi");
            string swf = program.EmptyFile("movie.swf");
            CGif gif = AddMedia(new CGif(WriteGif(), new Point(100, 100), new Point(420, 340)));
            CVideo video = AddMedia(new CVideo(avi, new Point(500, 100), new Point(820, 340)));
            CFlash flash = AddMedia(new CFlash(swf, new Point(100, 500), new Point(420, 740)));
            program.Run(() =>
            {
                // Corners (100, 100) and (420, 340) give a surface of 320 × 240 at the first
                // corner.
                Assert.Equal(new Rectangle(100, 100, 320, 240), gif.GifSurfaceForm.Bounds);
                Assert.Equal(new Rectangle(500, 100, 320, 240), video.VideoSurfaceForm.Bounds);
                Assert.True(gif.GifSurfaceForm.IsPlaying && video.VideoSurfaceForm.IsPlaying && flash.FlashSurfaceForm.IsPlaying);
            });
            Point middle = new Point(260, 220);
            Color[] seen = Watch(middle);
            // The GIF's middle must be red in one sample and blue in another, which shows the GIF
            // is animating.
            Assert.Contains(seen, c => Red(c));
            Assert.Contains(seen, c => c.B > 200 && c.R < 80);
            // (660, 220) lies in the video's area and shows black.
            Assert.Equal(Color.Black.ToArgb(), program.Look().GetPixel(660, 220).ToArgb());

            // A click stops or starts a video or GIF; a drag moves it (and its surface) instead.
            program.Drag(middle);
            // A drag given a single point is a press and a release in place, which counts as a
            // click and stops the GIF.
            program.Run(() => Assert.False(gif.GifSurfaceForm.IsPlaying));
            // Once the GIF is stopped, all eight samples have the same colour.
            Assert.Single(Watch(middle).Distinct());
            program.Drag(new Point(660, 220));
            program.Run(() => Assert.False(video.VideoSurfaceForm.IsPlaying));
            // A drag of (40, 40) moves the video's surface from (500, 100) to (540, 140) and does
            // not restart playback.
            program.Drag(new Point(660, 220), new Point(680, 240), new Point(700, 260));
            program.Run(() =>
            {
                Assert.False(video.VideoSurfaceForm.IsPlaying);
                Assert.Equal(new Rectangle(540, 140, 320, 240), video.VideoSurfaceForm.Bounds);
            });
            // The moved video now covers (700, 260), and a click there starts it again.
            program.Drag(new Point(700, 260));
            program.Run(() => Assert.True(video.VideoSurfaceForm.IsPlaying));

            // Going to a new page hides every media surface and stops the video and the Flash. The
            // area then shows the new page's white.
            Command("NewPage");
            program.Run(() =>
            {
                Assert.False(gif.GifSurfaceForm.Visible || video.VideoSurfaceForm.Visible || flash.FlashSurfaceForm.Visible);
                Assert.False(video.VideoSurfaceForm.IsPlaying || flash.FlashSurfaceForm.IsPlaying);
            });
            Assert.Equal(Color.White.ToArgb(), program.Look().GetPixel(660, 220).ToArgb());
            Command("PrevPage");
            // Back on the page, the GIF and the Flash play again, and the GIF's red shows once
            // more.
            program.Run(() => Assert.True(gif.GifSurfaceForm.IsPlaying && flash.FlashSurfaceForm.IsPlaying));
            Assert.Contains(Watch(middle), c => Red(c));
            // ClearAll removes the media objects from the page.
            Command("ClearAll");
        }

        [Fact]
        public void DoubleClickOnMediaDarkensAllButItUntilTheNextCommand()
        {
            CBoard board = Board;
            CGif gif = AddMedia(new CGif(WriteGif(), new Point(300, 300), new Point(620, 540)));
            // (400, 400) lies inside the GIF's area from (300, 300) to (620, 540). A click count
            // of 2 makes the event a double click.
            program.Run(() => Mouse(CV.s_frmMouseSurface, "OnMouseDoubleClick", new Point(400, 400), 2));
            // FilmSlide darkens everything except the media and hides the mouse surface. (100,
            // 100) is therefore dark, and the GIF's (460, 420) is not.
            Assert.Equal(DrawVariable.DrawingType.FilmSlide, board.EffectMode);
            program.Run(() => Assert.False(CV.s_frmMouseSurface.Visible));
            Bitmap shot = program.Look();
            Assert.True(Dark(shot.GetPixel(100, 100)));
            Assert.False(Dark(shot.GetPixel(460, 420)));

            // A command, here the first pen, ends the effect and shows the mouse surface again.
            Command("FreeHand");
            Assert.Equal(DrawVariable.DrawingType.None, board.EffectMode);
            program.Run(() => Assert.True(CV.s_frmMouseSurface.Visible));
            Assert.Equal(Color.White.ToArgb(), program.Look().GetPixel(100, 100).ToArgb());
            Command("ClearAll");
        }

        [Fact]
        public void TextTypedInTheBoxIsColouredAndKeptOnTheBoard()
        {
            CBoard board = Board;
            Command("TextBox");
            // With the TextBox tool, a click at (200, 150) opens the text surface at that point.
            program.Drag(new Point(200, 150));
            program.Settle();
            program.Run(() =>
            {
                Assert.True(CV.s_frmTextSurface.Visible);
                Assert.Equal(new Point(200, 150), CV.s_frmTextSurface.Location);
                RichTextBox box = CV.s_frmTextSurface.RichTextBox;
                // The keys go to the box, not to the hidden renderer shown after it; so after a
                // click into the box.
                Assert.True(box.Focused);
                // Focus is moved to the renderer's box first, so the press that follows has to
                // take it back.
                CV.s_frmTextSurface.RtfGenerator.richTextBox1.Focus();
                Mouse(box, "OnMouseDown", new Point(5, 5));
                Assert.True(box.Focused);
                // SelectedText inserts the word at the caret, and SelectAll then selects it for
                // the colour.
                box.SelectedText = "Hello";
                box.SelectAll();
                // The red of the formatter's colour row.
                uiQuickItem red = CV.s_frmFormatter.Controls.OfType<uiQuickItem>().First(i => Color.Red.Equals(i.Tag));
                // Raise calls the item's OnClick directly, and the pixel checks below expect the
                // text to come out red.
                ProgramFixture.Raise(red, "OnClick", EventArgs.Empty);
                // The selection is cleared before the screenshot, leaving the caret after the
                // fifth letter.
                box.Select(5, 0);
            });
            Rectangle text = new Rectangle(200, 150, 120, 50);
            // All of the text is seen in the box: its first letter too.
            Assert.True(Count(program.Look(), new Rectangle(200, 150, 30, 50), Red) > 10);

            // Pointer closes the box. The text stays on the board as one CTextBox at the box's
            // location and is still drawn in red.
            Command("Pointer");
            program.Run(() =>
            {
                Assert.False(CV.s_frmTextSurface.Visible);
                CTextBox kept = board.ShapeList.OfType<CTextBox>().Single();
                Assert.Equal("Hello", kept.TextMessage);
                Assert.Equal(new Point(200, 150), kept.Bound.Location);
            });
            Assert.True(Count(program.Look(), text, Red) > 50);
        }

        [Fact]
        public void DoubleClickOnATextOpensItWhereItIsAndTheEditStaysInIt()
        {
            CBoard board = Board;
            Command("TextBox");
            program.Drag(new Point(200, 150));
            // SelectedText inserts the word without any key input.
            program.Run(() => CV.s_frmTextSurface.RichTextBox.SelectedText = "Hello");
            Command("Pointer");
            CTextBox text = program.Run(() => board.ShapeList.OfType<CTextBox>().Single());
            // Kept so the bound can be shown to grow with the longer text.
            int width = text.Bound.Width;
            // (215, 165) lies inside the text placed at (200, 150).
            program.Run(() => Mouse(CV.s_frmMouseSurface, "OnMouseDoubleClick", new Point(215, 165), 2));
            program.Settle();
            program.Run(() =>
            {
                RichTextBox box = CV.s_frmTextSurface.RichTextBox;
                Assert.True(CV.s_frmTextSurface.Visible);
                Assert.True(box.Focused);
                Assert.Equal(new Point(200, 150), CV.s_frmTextSurface.Location);
                Assert.Equal("Hello", box.Text);
                // The caret is moved to the end, so the added words follow the existing text.
                box.Select(box.TextLength, 0);
                box.SelectedText = " world";
            });
            Command("Pointer");
            program.Run(() =>
            {
                // Same object: the edit changes the existing CTextBox instead of adding a second
                // one.
                Assert.Same(text, board.ShapeList.OfType<CTextBox>().Single());
                Assert.Equal("Hello world", text.TextMessage);
                Assert.True(text.Bound.Width > width);
            });
        }

        [Fact]
        public void TheSelectionFrameFollowsADragAndSelectsWhatItEncloses()
        {
            CBoard board = Board;
            RedLine();
            Command("Pointer");
            Func<Color, bool> green = c => c.G > 150 && c.R < 80 && c.B < 80;
            program.Run(() =>
            {
                frmMouseSurface m = CV.s_frmMouseSurface;
                // The handlers are called directly with made-up events. The frame spans from the
                // press to the current point in any direction, so (550, 350) to (350, 250) gives
                // left 350 and top 250.
                m.frmMouseSurface_MouseDown(m, new MouseEventArgs(MouseButtons.Left, 1, 550, 350, 0));
                m.frmMouseSurface_MouseMove(m, new MouseEventArgs(MouseButtons.Left, 0, 350, 250, 0));
                Assert.Equal(Rectangle.FromLTRB(350, 250, 550, 350), CV.s_frmSelectionSurface.FocusRectangle);
                // The frame follows the latest point: at (250, 200) its left edge moves to 250.
                m.frmMouseSurface_MouseMove(m, new MouseEventArgs(MouseButtons.Left, 0, 250, 200, 0));
                Assert.Equal(Rectangle.FromLTRB(250, 200, 550, 350), CV.s_frmSelectionSurface.FocusRectangle);
            });
            Bitmap shot = program.Look();
            // The frame's edge at 250 is drawn green, and the old edge at 350 shows none.
            Assert.True(Count(shot, new Rectangle(248, 210, 5, 130), green) > 20);
            Assert.Equal(0, Count(shot, new Rectangle(348, 260, 5, 80), green));
            program.Run(() =>
            {
                frmMouseSurface m = CV.s_frmMouseSurface;
                // The release clears the frame. The stroke, from x 300 to 500 at y 300, lies
                // inside 250–550 by 200–350 and is selected.
                m.frmMouseSurface_MouseUp(m, new MouseEventArgs(MouseButtons.Left, 1, 250, 200, 0));
                Assert.Equal(Rectangle.Empty, CV.s_frmSelectionSurface.FocusRectangle);
                Assert.True(board.ShapeList[0].Selected);
            });
            // The frame's edge is also gone from the screen after the release.
            Assert.Equal(0, Count(program.Look(), new Rectangle(248, 210, 5, 130), green));
        }

        [Fact]
        public void ACutTakesTheDraggedAreaAsAPictureAndLeavesNoBand()
        {
            CBoard board = Board;
            RedLine();
            Command("Cut");
            frmMouseSurface m = program.Run(() => CV.s_frmMouseSurface);
            program.Run(() =>
            {
                // The band is dragged from (350, 250) to (450, 350), a square 100 pixels wide
                // across the stroke.
                m.frmMouseSurface_MouseDown(m, new MouseEventArgs(MouseButtons.Left, 1, 350, 250, 0));
                m.frmMouseSurface_MouseMove(m, new MouseEventArgs(MouseButtons.Left, 0, 450, 350, 0));
            });
            // The band's left edge, just outside the picture to be.
            Rectangle edge = new Rectangle(346, 255, 4, 90);
            Assert.True(Count(program.Look(), edge, Green) > 20);
            program.Run(() =>
            {
                m.frmMouseSurface_MouseUp(m, new MouseEventArgs(MouseButtons.Left, 1, 450, 350, 0));
                CImage cut = board.ShapeList.OfType<CImage>().Single();
                // The cut becomes one CImage with the band's bounds, and the picture holds none of
                // the band's green.
                Assert.Equal(new Rectangle(350, 250, 100, 100), cut.Bound);
                Assert.Equal(0, Count(cut.Image, new Rectangle(Point.Empty, cut.Image.Size), Green));
                // The tool is Selection after a cut.
                Assert.Equal(DrawVariable.DrawingType.Selection, CV.DrawVar.MyDrawType);
            });
            // The band is also gone from the screen.
            Assert.Equal(0, Count(program.Look(), edge, Green));
        }

        [Fact]
        public void APolygonCutTakesWhatLiesInsideItsOutline()
        {
            CBoard board = Board;
            RedLine();
            Command("Cut");
            frmMouseSurface m = program.Run(() => CV.s_frmMouseSurface);
            program.Run(() =>
            {
                // CutMode is program-wide state, so the finally below sets it back to Rectangle
                // for the other tests.
                CV.DrawVar.CutMode = DrawVariable.CutType.Polygon;
                // A diamond around the middle of the stroke.
                m.frmMouseSurface_MouseDown(m, new MouseEventArgs(MouseButtons.Left, 1, 400, 250, 0));
                m.frmMouseSurface_MouseMove(m, new MouseEventArgs(MouseButtons.Left, 0, 450, 300, 0));
                m.frmMouseSurface_MouseMove(m, new MouseEventArgs(MouseButtons.Left, 0, 400, 350, 0));
                m.frmMouseSurface_MouseMove(m, new MouseEventArgs(MouseButtons.Left, 0, 350, 300, 0));
            });
            try
            {
                // The outline's upper right side is seen.
                Assert.True(Count(program.Look(), new Rectangle(415, 265, 20, 20), Green) > 10);
                program.Run(() =>
                {
                    // The release closes the outline. The cut's bounds are the diamond's box,
                    // 350–450 by 250–350.
                    m.frmMouseSurface_MouseUp(m, new MouseEventArgs(MouseButtons.Left, 1, 350, 300, 0));
                    CImage cut = board.ShapeList.OfType<CImage>().Single();
                    Assert.Equal(new Rectangle(350, 250, 100, 100), cut.Bound);
                    // (10, 10) lies outside the diamond and is transparent. (50, 50), the
                    // diamond's centre, falls on the stroke at y 300.
                    Assert.Equal(0, cut.Image.GetPixel(10, 10).A);
                    Assert.True(Red(cut.Image.GetPixel(50, 50)));
                    Assert.Equal(0, Count(cut.Image, new Rectangle(Point.Empty, cut.Image.Size), Green));
                });
            }
            finally
            {
                program.Run(() => CV.DrawVar.CutMode = DrawVariable.CutType.Rectangle);
            }
        }

        /// <summary>
        /// Saves the document to target through the Save command, its dialogs answered; returns
        /// the progress dialog that showed, if any.
        /// </summary>
        private frmScreenLoader Save(string target, params Func<Form, bool>[] answers)
        {
            // The first progress dialog the timer sees visible is kept, and later ones do not
            // replace it.
            frmScreenLoader loader = null;
            // The timer is made inside program.Run and is only enabled once the file dialog has
            // been given the name.
            Timer watch = program.Run(() => new Timer { Interval = 10 });
            // Once the name is given the progress dialog is looked for often, as it may be quick
            // (a failed save leaves the last one in s_frmPreLoader, hidden). The name is given
            // again on each look until the file dialog goes: a click before it is ready is lost.
            watch.Tick += (s, e) =>
            {
                if (CV.s_frmPreLoader != null && CV.s_frmPreLoader.Visible)
                    loader = loader ?? CV.s_frmPreLoader;
            };
            Func<Form, bool> file = ProgramFixture.FileDialogAnswer(target);
            Func<Form, bool> name = f =>
            {
                // file(f) answers the file dialog, and a true result starts the watch for the
                // progress dialog.
                if (file(f))
                    watch.Enabled = true;
                // Returns false whatever file(f) did.
                return false;
            };
            try
            {
                // The caller's answers come before the file-name answer in the array handed to
                // RunAnswering.
                program.RunAnswering(() => CV.s_frmFishEyeMenu.ButtonBaseClick("Save"), answers.Concat(new[] { name }).ToArray());
            }
            finally
            {
                // The timer is disposed inside program.Run even when the save throws.
                program.Run(() => watch.Dispose());
            }
            return loader;
        }

        [Fact]
        public void SaveShowsTheLoaderCountingTheFilesOfTheDocument()
        {
            RedLine();
            string target = Path.Combine(program.Folder, "saved.nxb");
            frmScreenLoader loader = Save(target);
            Assert.True(File.Exists(target));
            // The loader counted more than one file, and its final counts equal the total. Its
            // file name starts with that count pair, e.g. "(3/3) ".
            Assert.True(loader.TotalCount > 1);
            Assert.Equal(loader.TotalCount, loader.CurrentCount);
            Assert.StartsWith("(" + loader.TotalCount + "/" + loader.TotalCount + ") ", loader.FileName);
            // After a good save no loader is left in s_frmPreLoader, and the document is no longer
            // dirty.
            Assert.Null(CV.s_frmPreLoader);
            Assert.False(program.Run(() => CV.DrawVar.IsDirty));
        }

        [Fact]
        public void ASaveThatFailsInTheLoaderIsReportedAndLeavesTheDocumentUnsaved()
        {
            RedLine();
            // The work folder lies under a file, so the work cannot write it.
            string data = CV.RuntimeVar.ObneVexData;
            string file = Path.Combine(program.Folder, "file");
            File.WriteAllText(file, "");
            // The work-folder setting now points under a plain file. It is changed outside
            // program.Run, so the finally restores it.
            CV.RuntimeVar.ObneVexData = Path.Combine(file, "data");
            string target = Path.Combine(program.Folder, "failed.nxb");
            Func<Form, bool> cancel = ProgramFixture.MessageBoxAnswer("Cancel");
            bool message = false;
            try
            {
                // The message box is answered with Cancel, and message records that it appeared.
                Save(target, f => cancel(f) && (message = true));
            }
            finally
            {
                CV.RuntimeVar.ObneVexData = data;
            }
            Assert.True(message);
            // The failure sets IsSaveError, no file is written, and the document stays dirty.
            Assert.True(CV.ProjectVar.IsSaveError);
            Assert.False(File.Exists(target));
            Assert.True(program.Run(() => CV.DrawVar.IsDirty));
        }

        [Fact]
        public void TheCaptureViewerListsTheCapturesAndShowsTheChosenOne()
        {
            // With two screens dualscreen_add opens the viewer on the second screen and adds a
            // capture. Xvfb has one screen here, where the command does nothing, so the viewer is
            // made as the command makes it.
            Action add = () =>
            {
                CV.s_frmFishEyeMenu.ButtonBaseClick("dualscreen_add");
                if (Screen.AllScreens.Length > 1)
                    return;
                // The viewer is made once and reused, so the second and third adds only capture.
                if (CV.s_frmPrtSC == null)
                {
                    CV.s_frmPrtSC = new frmPrtSC();
                    CV.s_frmPrtSC.Location = Screen.PrimaryScreen.Bounds.Location;
                    CV.s_frmPrtSC.Show();
                }
                CV.s_frmPrtSC.Capture();
            };
            // The first capture holds the red line. After ClearAll, the next two captures do not.
            RedLine();
            program.Settle();
            program.Run(add);
            Command("ClearAll");
            program.Settle();
            program.Run(add);
            program.Run(add);
            try
            {
                program.Run(() =>
                {
                    ImageViewer[] views = CV.s_frmPrtSC.Controls.Find("thumbnailFlowLayoutPanel1", true)[0].Controls.OfType<ImageViewer>().ToArray();
                    PictureBox picture = (PictureBox)CV.s_frmPrtSC.Controls.Find("pictureBox1", true)[0];
                    Func<bool[]> active = () => views.Select(v => v.IsActive).ToArray();
                    // Captures are named in order, 1.png to 3.png. The latest one is active and
                    // shown in the picture box.
                    Assert.Equal(new[] { "1.png", "2.png", "3.png" }, views.Select(v => v.MediaFile.Name));
                    Assert.Equal(new[] { false, false, true }, active());
                    Assert.Same(views[2].Tag, picture.Image);
                    // Each thumbnail's Tag is its bitmap. The third, taken after ClearAll, has no
                    // red at (400, 300), while the first has the line there.
                    Assert.False(Red(((Bitmap)views[2].Tag).GetPixel(400, 300)));
                    Assert.True(Red(((Bitmap)views[0].Tag).GetPixel(400, 300)));
                    // Page-up stops at the first capture: three presses from the third leave the
                    // first active.
                    CV.s_frmFishEyeMenu.ButtonBaseClick("dualscreen_pgup");
                    CV.s_frmFishEyeMenu.ButtonBaseClick("dualscreen_pgup");
                    CV.s_frmFishEyeMenu.ButtonBaseClick("dualscreen_pgup");
                    Assert.Equal(new[] { true, false, false }, active());
                    Assert.Same(views[0].Tag, picture.Image);
                    // Page-down moves one capture on, to the second.
                    CV.s_frmFishEyeMenu.ButtonBaseClick("dualscreen_pgdown");
                    Assert.Equal(new[] { false, true, false }, active());
                    // A press on a thumbnail makes it active and shows it in the picture box.
                    Mouse(views[0], "OnMouseDown", new Point(10, 10));
                    Assert.Equal(new[] { true, false, false }, active());
                    Assert.Same(views[0].Tag, picture.Image);
                });
                // The chosen capture, with its red line, fills the picture beside the thumbnails.
                Assert.True(Count(program.Look(), new Rectangle(120, 0, 570, 448), Red) > 20);
            }
            finally
            {
                program.Run(() =>
                {
                    // The viewer is closed and its static reference cleared, so a later add builds
                    // a new viewer.
                    CV.s_frmPrtSC.Close();
                    CV.s_frmPrtSC = null;
                });
            }
        }
    }
}
