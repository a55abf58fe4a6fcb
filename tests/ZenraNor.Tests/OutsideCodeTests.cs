/*
 * Drives the running program through the shared fixture: each step runs on its UI thread through
 * Run, sketches go through Drag on the mouse surface, and modal dialogs are answered by
 * RunAnswering. One test draws jittered strokes with the smart-shape tool and checks which kind of
 * object comes out. Another saves a player file and checks that it is the loader's bytes followed
 * by a zip archive. A third drops a link on the board and checks that a web-page object is added.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;
using ZenraNor;

namespace ZenraNor.Tests
{
    /// <summary>
    /// The jobs that run through the stand-ins for outside code: shape recognition on the Hough
    /// transforms, the player package on the archive replacement, a web page on the browser.
    /// </summary>
    [Collection("Program")]
    public class OutsideCodeTests
    {
        /// <summary>
        /// Given by xUnit from the "Program" collection, so every test here shares one running
        /// program.
        /// </summary>
        private readonly ProgramFixture program;

        public OutsideCodeTests(ProgramFixture program)
        {
            this.program = program;
        }

        private IObject DrawSmartShape(IEnumerable<Point> sketch)
        {
            // Each sketch gets a fresh page and the smart-shape tool, so the last object on that
            // page is the recognised one.
            program.Run(() =>
            {
                CV.DrawVar.NewPage(true);
                CV.s_frmFishEyeMenu.ButtonBaseClick(CV.s_frmFishEyeRightMenu.FishShapeList.FindByName("btn_Shape_Smart"));
            });
            program.Drag(sketch.ToArray());
            // LastOrDefault gives null when nothing was added, so the caller's Assert.IsType fails
            // instead of throwing.
            return program.Run(() => CV.DrawVar.CurrentBoard.ShapeList.LastOrDefault());
        }

        [Fact]
        public void RoughLinesCirclesSquaresAndRectanglesAreRecognised()
        {
            // A fixed seed makes the jitter of -2 to 2 px the same on every run.
            Random wobble = new Random(7);
            // 40 points stepping by (10, 4), from (200, 300) to (590, 456): a slope of 0.4.
            IObject line = DrawSmartShape(Enumerable.Range(0, 40).Select(i => new Point(200 + i * 10, 300 + i * 4 + wobble.Next(-2, 3))));
            Assert.IsType<CLine>(line);

            // 73 points at 5° steps (π/36) make a full turn of radius 120 around (500, 400), and
            // the last point meets the first.
            IObject circle = DrawSmartShape(Enumerable.Range(0, 73).Select(i => new Point(
                (int)(500 + 120 * Math.Cos(i * Math.PI / 36)) + wobble.Next(-2, 3),
                (int)(400 + 120 * Math.Sin(i * Math.PI / 36)) + wobble.Next(-2, 3))));
            CShape shape = Assert.IsType<CShape>(circle);
            // Either round type is accepted.
            Assert.Contains(shape.MyShapeType, new[] { CShape.ShapeType.Circle, CShape.ShapeType.Ellipse });

            // A box whose sides differ by at most 30 px is a square cut to its shorter side; a
            // longer one stays a rectangle.
            shape = Assert.IsType<CShape>(DrawSmartShape(Box(300, 300, 200, 190, wobble)));
            // 200 by 190 differ by 10 px, within 30, so a square is expected.
            Assert.Equal(CShape.ShapeType.Square, shape.MyShapeType);
            Assert.Equal(shape.Bound.Width, shape.Bound.Height);
            shape = Assert.IsType<CShape>(DrawSmartShape(Box(300, 300, 400, 150, wobble)));
            Assert.Equal(CShape.ShapeType.Rectangle, shape.MyShapeType);
            // 400 by 150 stays wide: its width exceeds its height by more than 200.
            Assert.True(shape.Bound.Width > shape.Bound.Height + 200);
        }

        private static IEnumerable<Point> Box(int x, int y, int w, int h, Random wobble)
        {
            // The first corner is repeated so that corners[side + 1] exists for the last side.
            Point[] corners = { new Point(x, y), new Point(x + w, y), new Point(x + w, y + h), new Point(x, y + h), new Point(x, y) };
            for (int side = 0; side < 4; side++)
            {
                // Twenty points per side at fractions i/20, with integer division, give 80 points;
                // the closing corner makes 81.
                for (int i = 0; i < 20; i++)
                {
                    yield return new Point(corners[side].X + (corners[side + 1].X - corners[side].X) * i / 20 + wobble.Next(-2, 3),
                        corners[side].Y + (corners[side + 1].Y - corners[side].Y) * i / 20 + wobble.Next(-2, 3));
                }
            }
            yield return corners[4];
        }

        [Fact]
        public void SavingAsAPlayerWritesTheLoaderWithAnArchiveOfTheDocumentAndTheProgram()
        {
            string file = Path.Combine(program.Folder, "lesson.exe");
            Func<Form, bool> name = ProgramFixture.FileDialogAnswer(file);
            program.RunAnswering(() => CV.s_frmFishEyeMenu.ButtonBaseClick("Save"), f =>
            {
                // Only a dialog with the save-type combo gets a new selection; other forms go
                // straight to the file-name answer.
                ComboBox type = ProgramFixture.AllControls(f).OfType<ComboBox>().FirstOrDefault(c => c.Items.Contains("Project Player (*.exe)"));
                if (type != null)
                {
                    type.SelectedIndex = 1;
                }
                return name(f);
            });
            byte[] loader = File.ReadAllBytes(Path.Combine(Application.StartupPath, "SFX", "SFXLoader.exe"));
            byte[] player = File.ReadAllBytes(file);
            // The saved file must begin with the exact loader bytes.
            Assert.Equal(loader, player.Take(loader.Length));
            List<string> names = new List<string>();
            // The archive is read from the bytes that follow the loader.
            using (ZipInputStream archive = new ZipInputStream(new MemoryStream(player, loader.Length, player.Length - loader.Length)))
            {
                for (ZipEntry entry = archive.GetNextEntry(); entry != null; entry = archive.GetNextEntry())
                {
                    names.Add(entry.Name);
                }
            }
            Assert.Contains("ZenraNor.exe", names);
            Assert.Contains(names, n => n.EndsWith(".nxb"));
        }

        [Fact]
        public void ALinkDroppedOnTheBoardBecomesAWebPage()
        {
            // NewPage returns the new page, so this count is taken on the page that receives the
            // drop.
            int before = program.Run(() => CV.DrawVar.NewPage(true).ShapeList.Count);
            program.Run(() =>
            {
                DataObject link = new DataObject(DataFormats.Text, "<a>http://localhost/lesson.html</a>");
                CV.s_frmDrawSurface.frmSurface_DragDrop(CV.s_frmMouseSurface, new DragEventArgs(link, 0, 400, 300, DragDropEffects.Copy, DragDropEffects.Copy));
            });
            // Gives the UI thread two seconds to work off its queue before the page is checked.
            program.Settle(2000);
            program.Run(() =>
            {
                Assert.Equal(before + 1, CV.DrawVar.CurrentBoard.ShapeList.Count);
                Assert.IsType<CHttp>(CV.DrawVar.CurrentBoard.ShapeList.Last());
            });
        }
    }
}
