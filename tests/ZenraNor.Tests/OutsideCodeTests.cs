using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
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
        private readonly ProgramFixture program;

        public OutsideCodeTests(ProgramFixture program)
        {
            this.program = program;
        }

        private IObject DrawSmartShape(IEnumerable<Point> sketch)
        {
            program.Run(() =>
            {
                CV.DrawVar.NewPage(true);
                CV.s_frmFishEyeMenu.ButtonBaseClick(CV.s_frmFishEyeRightMenu.FishShapeList.FindByName("btn_Shape_Smart"));
            });
            program.Drag(sketch.ToArray());
            return program.Run(() => CV.DrawVar.CurrentBoard.ShapeList.LastOrDefault());
        }

        [Fact]
        public void RoughLinesAndCirclesAreRecognised()
        {
            Random wobble = new Random(7);
            IObject line = DrawSmartShape(Enumerable.Range(0, 40).Select(i => new Point(200 + i * 10, 300 + i * 4 + wobble.Next(-2, 3))));
            Assert.IsType<CLine>(line);

            IObject circle = DrawSmartShape(Enumerable.Range(0, 73).Select(i => new Point(
                (int)(500 + 120 * Math.Cos(i * Math.PI / 36)) + wobble.Next(-2, 3),
                (int)(400 + 120 * Math.Sin(i * Math.PI / 36)) + wobble.Next(-2, 3))));
            CShape shape = Assert.IsType<CShape>(circle);
            Assert.Contains(shape.MyShapeType, new[] { CShape.ShapeType.Circle, CShape.ShapeType.Ellipse });
        }

        [Fact]
        public void ThePlayerPackageHoldsTheLoaderAndAnArchiveThatReadsBack()
        {
            string folder = Path.Combine(program.Folder, "package");
            Directory.CreateDirectory(folder);
            string loader = Path.Combine(folder, "loader.exe");
            File.WriteAllBytes(loader, new byte[] { 77, 90, 1, 2, 3 });
            string document = Path.Combine(folder, "lesson.nxb");
            File.WriteAllText(document, "pages");
            string package = Path.Combine(folder, "lesson.exe");

            using (SFXWrapper sfx = new SFXWrapper(Path.Combine(folder, "SFXLib.dll")))
            {
                sfx.SetOutputFile(package);
                sfx.SetSFXLoader(loader);
                sfx.AddFile(document, "", "");
                sfx.DoZip();
            }

            byte[] written = File.ReadAllBytes(package);
            Assert.Equal(new byte[] { 77, 90, 1, 2, 3 }, written.Take(5).ToArray());
            using (FileStream stream = File.OpenRead(package))
            {
                stream.Position = 5;
                new SevenZip.SevenZipExtractor(stream).ExtractArchive(Path.Combine(folder, "out"));
            }
            Assert.Equal("pages", File.ReadAllText(Path.Combine(folder, "out", "lesson.nxb")));
        }

        [Fact]
        public void ALinkDroppedOnTheBoardBecomesAWebPage()
        {
            int before = program.Run(() => CV.DrawVar.NewPage(true).ShapeList.Count);
            program.Run(() =>
            {
                DataObject link = new DataObject(DataFormats.Text, "<a>http://localhost/lesson.html</a>");
                CV.s_frmDrawSurface.frmSurface_DragDrop(CV.s_frmMouseSurface, new DragEventArgs(link, 0, 400, 300, DragDropEffects.Copy, DragDropEffects.Copy));
            });
            program.Settle(2000);
            program.Run(() =>
            {
                Assert.Equal(before + 1, CV.DrawVar.CurrentBoard.ShapeList.Count);
                Assert.IsType<CHttp>(CV.DrawVar.CurrentBoard.ShapeList.Last());
            });
        }
    }
}
