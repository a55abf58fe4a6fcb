/*
 * Checks pages, the page sorter, undo kept for each page, board printing, and documents saved and
 * opened again. Pen strokes are replayed through ProgramFixture.Drag, and menu commands are run
 * inside program.Run. Each test starts from the constructor's state: a single empty page with the
 * FreeHand1 pen. Pages gives a text signature of every page, so a test can compare a document
 * before and after a save and reopen. Save answers the save dialog, and Send hands a WM_COPYDATA
 * message to frmPenService's WndProc, just as another program would.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;
using ZenraNor;

namespace ZenraNor.Tests
{
    /// <summary>
    /// Pages, the page sorter, undo per page, printing a page, and documents saved through the
    /// save dialog and opened again (by the menu's InitPage and by another program's WM_COPYDATA).
    /// </summary>
    [Collection("Program")]
    public class DocumentTests
    {
        /// <summary>
        /// These flags reach private instance members, here frmPenService.WndProc and
        /// frmPageScreen's fields.
        /// </summary>
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly ProgramFixture program;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test begins with a single empty page
        /// and the FreeHand1 pen.
        /// </summary>
        public DocumentTests(ProgramFixture program)
        {
            this.program = program;
            program.Run(() => CV.s_frmFishEyeMenu.InitPage(null));
            Click("FreeHand1");
        }

        private void Click(string button)
        {
            program.Run(() => CV.s_frmFishEyeMenu.ButtonBaseClick(button));
        }

        /// <summary>A pen stroke.</summary>
        private void Stroke(int y)
        {
            // Five points lie 50 pixels apart along row y, from x 200 to x 400.
            program.Drag(new Point(200, y), new Point(250, y), new Point(300, y), new Point(350, y), new Point(400, y));
        }

        private CBoard Current
        {
            get { return program.Run(() => CV.DrawVar.CurrentBoard); }
        }

        private int Index
        {
            // IndexOf gives -1 if the current board is not in the list.
            get { return program.Run(() => CV.DrawVar.BoardList.IndexOf(CV.DrawVar.CurrentBoard)); }
        }

        /// <summary>
        /// Each page, visited in turn, as its objects' types, bounds, rotations and erased parts.
        /// </summary>
        private string[] Pages()
        {
            // The list is copied before the loop, and GotoPage makes each board current before it
            // is read. As a result the last page is left current afterwards. Each entry holds the
            // whiteboard mode, the background style and whether a background bitmap exists. Then,
            // for each object, it holds its type name, bound, rotation and erase path count.
            return program.Run(() => CV.DrawVar.BoardList.ToArray().Select(b =>
            {
                CV.DrawVar.GotoPage(b);
                return b.WBMode + " " + b.BgStyle + (b.BgBitmap != null) + ":" + string.Join(";", b.ShapeList.Select(o => o.GetType().Name + o.Bound + o.Rotation + "/" + o.ErasePath.Count));
            }).ToArray());
        }

        /// <summary>
        /// The Save button, with the file name typed into the save dialog (a managed form under Mono).
        /// </summary>
        private void Save(string file)
        {
            // FileDialogAnswer types file into the save dialog the Save command opens.
            program.RunAnswering(() => CV.s_frmFishEyeMenu.ButtonBaseClick("Save"), ProgramFixture.FileDialogAnswer(file));
            Assert.True(File.Exists(file));
        }

        /// <summary>
        /// How much of each pixel is covered (a stored picture may come back a colour level off).
        /// </summary>
        private static byte[] Alpha(Bitmap bitmap)
        {
            // In 32bpp ARGB each pixel is four bytes in B, G, R, A order, so every fourth byte
            // from index 3 is alpha. With four bytes a pixel the rows carry no padding, so the
            // bytes line up with pixels.
            BitmapData data = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] bytes = new byte[data.Stride * data.Height];
            Marshal.Copy(data.Scan0, bytes, 0, bytes.Length);
            bitmap.UnlockBits(data);
            return bytes.Where((b, i) => i % 4 == 3).ToArray();
        }

        private void Open(string file)
        {
            program.Run(() => CV.s_frmFishEyeMenu.InitPage(new[] { file }));
        }

        /// <summary>
        /// Sends text as another program does: WM_COPYDATA with a COPYDATASTRUCT to the service window.
        /// </summary>
        private void Send(string text)
        {
            // StringToHGlobalAnsi writes one byte for each character plus a terminator. cbData is
            // text.Length, so the terminator is not counted; a caller that wants a NUL counted
            // adds "\0" itself.
            IntPtr data = Marshal.StringToHGlobalAnsi(text);
            IntPtr cds = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(API.COPYDATASTRUCT)));
            try
            {
                Marshal.StructureToPtr(new API.COPYDATASTRUCT { cbData = text.Length, lpData = data }, cds, false);
                program.Run(() =>
                {
                    // 0x004A is WM_COPYDATA, and lParam points at the COPYDATASTRUCT. WndProc is
                    // called directly, so the message is handled before Run returns and before the
                    // finally block frees both blocks.
                    object[] args = { Message.Create(CV.s_frmPenService.Handle, 0x004A, IntPtr.Zero, cds) };
                    typeof(frmPenService).GetMethod("WndProc", Hidden).Invoke(CV.s_frmPenService, args);
                });
            }
            finally
            {
                Marshal.FreeHGlobal(cds);
                Marshal.FreeHGlobal(data);
            }
        }

        /// <summary>
        /// Opens the page sorter and presses the link (go to) or delete button of a thumbnail,
        /// answering the delete question with OK; the sorter is closed if it stays open.
        /// </summary>
        private void Sorter(int item, bool delete)
        {
            program.RunAnswering<frmPageScreen>(() => CV.s_frmFishEyeMenu.ButtonBaseClick("PageSorter"), sorter =>
            {
                object screen = ((IList)typeof(frmPageScreen).GetField("m_itemList", Hidden).GetValue(sorter))[item];
                // Bounds is a public field of the sorter's item type, in the sorter's own
                // coordinates.
                Rectangle bounds = (Rectangle)screen.GetType().GetField("Bounds").GetValue(screen);
                DrawButton link = (DrawButton)typeof(frmPageScreen).GetField("btn_Link", Hidden).GetValue(sorter);
                DrawButton del = (DrawButton)typeof(frmPageScreen).GetField("btn_DelPage", Hidden).GetValue(sorter);
                // The link button is centred on the thumbnail's top-right corner, and delete lies
                // 10 pixels plus its own height lower. For example, right 300, top 100, a 20 by 20
                // link and a 20-high delete give (290, 90) for link and (290, 120) for delete.
                Point at = new Point(bounds.Right - link.Width / 2, bounds.Top - link.Height / 2 + (delete ? 10 + del.Height : 0));
                MethodInfo press = typeof(Control).GetMethod("OnMouseDown", Hidden);
                // Only OnMouseDown is sent; the press alone is what the test relies on to act.
                Action step = () => press.Invoke(sorter, new object[] { new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0) });
                if (!delete)
                {
                    step();
                    return;
                }
                // Delete asks a question first, so the press runs under RunAnswering with OK as
                // the answer.
                program.RunAnswering(step, ProgramFixture.MessageBoxAnswer("OK"));
                // The sorter is closed only if the delete did not dispose it already.
                if (!sorter.IsDisposed)
                {
                    sorter.Close();
                }
            });
        }

        [Fact]
        public void PageButtonsAddAPageAfterTheCurrentOneAndTurnNoFurtherThanTheEnds()
        {
            Stroke(200);
            CBoard first = Current;
            // NewPage puts the new page after the current one and makes it current, here at index
            // 1.
            Click("NewPage");
            CBoard last = Current;
            Assert.Equal(1, Index);
            Assert.Empty(last.ShapeList);
            // NextPage on the last page and PrevPage on the first leave the current page as it is.
            Click("NextPage");
            Assert.Same(last, Current);
            Click("PrevPage");
            Click("PrevPage");
            Assert.Same(first, Current);
            Assert.Single(first.ShapeList);
            // From page one, the new page goes in at index 1 and pushes last to index 2, and
            // ScreenNumber is renumbered 1, 2, 3.
            Click("NewPage");
            Assert.Equal(1, Index);
            program.Run(() =>
            {
                Assert.Same(last, CV.DrawVar.BoardList[2]);
                Assert.Equal(new[] { 1, 2, 3 }, CV.DrawVar.BoardList.Select(b => b.ScreenNumber));
            });
        }

        [Fact]
        public void PageSorterGoesToAPageAndDeletesPagesAndTheLastPageMakesWayForAnEmptyOne()
        {
            Stroke(200);
            Click("NewPage");
            Click("NewPage");
            CBoard third = Current;
            // Going to thumbnail 1 makes index 1 current. Deleting that page moves to third, and
            // the two pages left are renumbered 1, 2.
            Sorter(1, false);
            Assert.Equal(1, Index);
            Sorter(1, true);
            Assert.Same(third, Current);
            program.Run(() => Assert.Equal(new[] { 1, 2 }, CV.DrawVar.BoardList.Select(b => b.ScreenNumber)));
            // Deleting thumbnail 0 leaves only third, which is renumbered 1.
            Sorter(0, true);
            program.Run(() => Assert.Equal(new[] { third }, CV.DrawVar.BoardList));
            Assert.Equal(1, third.ScreenNumber);

            Stroke(300);
            // Deleting the only page marks it IsDelete and puts a new empty board in its place, so
            // the list never goes empty.
            Sorter(0, true);
            program.Run(() => Assert.Single(CV.DrawVar.BoardList));
            Assert.NotSame(third, Current);
            Assert.Empty(Current.ShapeList);
            Assert.True(third.IsDelete);
        }

        [Fact]
        public void ObjectDroppedOnTheNewPageItemMovesToANewPageAndLeavesTheOldPagesHistory()
        {
            Stroke(200);
            Click("Selection");
            Rectangle bound = Current.ShapeList[0].Bound;
            Point item = program.Run(() =>
            {
                // The item's bounds are relative to the menu, so adding the menu's Left and Top
                // gives the screen point of its centre.
                Rectangle r = CV.s_frmFishEyeMenu.NewPageItem.Bounds;
                return new Point(CV.s_frmFishEyeMenu.Left + r.X + r.Width / 2, CV.s_frmFishEyeMenu.Top + r.Y + r.Height / 2);
            });
            // With Selection on, the drag starts on the stroke at (300, 200) and ends on the new
            // page item.
            program.Drag(new Point(300, 200), new Point(320, 400), item);
            Assert.Equal(1, Index);
            // The object arrives on a new page at index 1 with its bound unchanged.
            Assert.Equal(bound, Current.ShapeList.Single().Bound);
            // Back on page one, Undo then Redo leaves the page empty, so the move cannot be undone
            // from that page.
            Click("PrevPage");
            Click("Undo");
            Click("Redo");
            Assert.Empty(Current.ShapeList);
        }

        [Fact]
        public void UndoAndRedoKeepAHistoryForEachPage()
        {
            Stroke(200);
            Click("NewPage");
            Stroke(300);
            Stroke(400);
            // Undo on page two removes only its second stroke.
            Click("Undo");
            Assert.Single(Current.ShapeList);
            Click("PrevPage");
            Assert.Single(Current.ShapeList);
            // Page one's own history undoes and redoes its stroke apart from page two's.
            Click("Undo");
            Assert.Empty(Current.ShapeList);
            Click("Redo");
            Assert.Single(Current.ShapeList);
            Click("NextPage");
            // Back on page two, Redo still brings back the stroke undone there earlier.
            Click("Redo");
            Assert.Equal(2, Current.ShapeList.Count);
        }

        [Fact]
        public void PrintBoardShowsTheStrokesOverTheBackground()
        {
            // With FreeHand2 the stroke is red. (300, 400) lies off the stroke, so it is
            // transparent without the white background flag and white with it.
            Click("FreeHand2");
            Stroke(200);
            using (Bitmap bare = program.Run(() => Current.PrintBoard(CV.s_frmDrawSurface, false, false)))
            using (Bitmap white = program.Run(() => Current.PrintBoard(CV.s_frmDrawSurface, true, false)))
            {
                Assert.Equal(Color.Red.ToArgb(), bare.GetPixel(300, 200).ToArgb());
                Assert.Equal(0, bare.GetPixel(300, 400).A);
                Assert.Equal(Color.Red.ToArgb(), white.GetPixel(300, 200).ToArgb());
                Assert.Equal(Color.White.ToArgb(), white.GetPixel(300, 400).ToArgb());
            }
        }

        /// <summary>
        /// The archive holds a folder for each page and the ini with the page count. Opened, and
        /// saved again before its second page was visited, it keeps the pages' objects, erased
        /// parts, rotations, whiteboard modes and backgrounds.
        /// </summary>
        [Fact]
        public void SavedDocumentOpensAgainWithItsPagesObjectsAndErasedParts()
        {
            Click("FreeHand2");
            Stroke(200);
            Stroke(400);
            // The eraser goes down x 300 from y 150 to y 250, so it crosses only the stroke at y
            // 200; the ErasePath check below shows this.
            Click("Eraser3");
            program.Drag(new Point(300, 150), new Point(300, 200), new Point(300, 250));
            // The rotation on the second stroke and the line as a second object type let the round
            // trip check both.
            program.Run(() => Current.ShapeList[1].Rotation = 30);
            Click("DrawLine");
            program.Drag(new Point(200, 500), new Point(300, 550), new Point(500, 600));
            program.Run(() => Assert.Equal(new[] { true, false, false }, Current.ShapeList.Select(o => o.ErasePath.Count > 0)));
            // Page one gets the screen background. The WB command then turns whiteboard mode off
            // on page two, which the signatures show as True on page one and False on page two.
            program.Run(() => CV.s_frmDrawSurface.MenuItemClick(null, "BackgroundStyle.Screen", null));
            Click("NewPage");
            Click("WB");
            Click("FreeHand3");
            Stroke(300);
            string[] pages = Pages();
            // The line just drawn is selected, which its picture shows; a page opens unselected.
            program.Run(() => CV.DrawVar.BoardList[0].ShapeList.UnSelectedAll());
            // The first page's picture before saving, compared by alpha after the round trip.
            Bitmap before = program.Run(() => CV.DrawVar.BoardList[0].PrintBoard(CV.s_frmDrawSurface, false, false));
            string file = Path.Combine(program.Folder, "pages.nxb");
            // Drawing leaves the document dirty, and saving clears it.
            Assert.True(program.Run(() => CV.DrawVar.IsDirty));
            Save(file);
            Assert.False(program.Run(() => CV.DrawVar.IsDirty));
            using (ZipFile zip = new ZipFile(file))
            {
                string[] names = zip.Cast<ZipEntry>().Select(e => e.Name).ToArray();
                // Entry names are grouped by their first path part, one Board folder for each
                // page, and ObneVex.ini holds BoardCount=2.
                Assert.Equal(new[] { "Board1", "Board2" }, names.Where(n => n.StartsWith("Board")).Select(n => n.Split('/')[0]).Distinct().OrderBy(n => n));
                Assert.Contains("Board2/Shapes.dat", names);
                using (StreamReader ini = new StreamReader(zip.GetInputStream(zip.GetEntry("ObneVex.ini"))))
                {
                    Assert.Contains("BoardCount=2", ini.ReadToEnd());
                }
            }
            Open(file);
            // Opening a document makes page 0 current.
            Assert.Equal(0, Index);
            string again = Path.Combine(program.Folder, "again.nxb");
            Save(again);
            Open(again);
            Bitmap after = program.Run(() => CV.DrawVar.BoardList[0].PrintBoard(CV.s_frmDrawSurface, false, false));
            // (300, 200) was erased from the first stroke, so it stays transparent after both
            // round trips.
            Assert.Equal(0, after.GetPixel(300, 200).A);
            Assert.True(Alpha(before).SequenceEqual(Alpha(after)));
            Assert.Equal(pages, Pages());
            Assert.StartsWith("True ScreenTrue:CStroke", pages[0]);
            Assert.Contains("CLine", pages[0]);
            Assert.StartsWith("False WhiteFalse:CStroke", pages[1]);
        }

        [Fact]
        public void DocumentSentByAnotherProgramOpensAsNxbOrMybInCapitals()
        {
            Stroke(200);
            Click("NewPage");
            Stroke(300);
            // Pages leaves the last page current, and the document is saved from there.
            string[] pages = Pages();
            string file = Path.Combine(program.Folder, "sent.nxb");
            Save(file);
            File.Copy(file, Path.Combine(program.Folder, "SENT.MYB"));
            foreach (string name in new[] { file, Path.Combine(program.Folder, "SENT.MYB") })
            {
                // Each name is opened from a new document. The NUL added to the text is counted in
                // cbData.
                program.Run(() => CV.s_frmFishEyeMenu.InitPage(null));
                Send(name + "\0");
                // NxbPath keeps the sent path as it was given, upper-case extension included.
                Assert.Equal(name, program.Run(() => CV.ProjectVar.NxbPath));
                Assert.Equal(pages, Pages());
            }
            CBoard board = Current;
            string text = Path.Combine(program.Folder, "sent.txt");
            File.WriteAllText(text, "");
            // A text file, and an .nxb name that does not exist, both leave the current board as
            // it was.
            Send(text);
            Send(file + ".missing.nxb");
            Assert.Same(board, Current);
        }
    }
}
