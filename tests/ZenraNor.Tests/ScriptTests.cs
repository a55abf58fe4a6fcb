/*
 * Tests that an object's script runs to its end and moves, turns or hides a target box as its
 * branches and loops decide. Each test places shapes on the page the constructor opens, gives one
 * a script, starts it by a click or by ExecuteCommand, waits, and then checks the box's bounds,
 * rotation and alpha. Place and AssertBox do their work inside program.Run, while WaitForRun polls
 * from the test thread. Execute resets staus to ready before each start, because WaitForRun reads
 * ready as a run that has not begun.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using Xunit;
using ZenraNor;

namespace ZenraNor.Tests
{
    /// <summary>
    /// Action scripts: a named object runs its ActionCommand through CParserVars when clicked.
    /// Each test starts on a new page with a target rectangle named "box" at (500, 300), and
    /// leaves the program as it started: its first page only, and the pen.
    /// </summary>
    [Collection("Program")]
    public class ScriptTests : IDisposable
    {
        private readonly ProgramFixture program;
        private readonly CShape box;

        public ScriptTests(ProgramFixture program)
        {
            this.program = program;
            program.Run(() =>
            {
                CV.DrawVar.NewPage(true);
                CV.s_frmFishEyeMenu.ButtonBaseClick("Selection");
            });
            // The box has no script of its own, and its corners make it 100 by 80, the size
            // AssertBox expects.
            box = Place(new CShape(CShape.ShapeType.Rectangle, new Point(500, 300), new Point(600, 380)), "box", null);
        }

        public void Dispose()
        {
            program.Run(() =>
            {
                // Deletes at index 1 while more than one page remains, so the first page is kept
                // and every page a test made is removed.
                while (CV.DrawVar.BoardList.Count > 1)
                    CV.DrawVar.DelPage(CV.DrawVar.BoardList[1], true);
                CV.s_frmFishEyeMenu.ButtonBaseClick("FreeHand");
            });
        }

        /// <summary>Puts the object on the current page with its name and script.</summary>
        private T Place<T>(T obj, string name, string script) where T : IObject
        {
            return program.Run(() =>
            {
                CShape shape = obj as CShape;
                if (shape != null)
                    shape.UpdatePen(Color.Black, Color.Yellow, 3, 1f, DashStyle.Solid, shape.GridSize);
                obj.Name = name;
                obj.ActionCommand = script;
                CV.DrawVar.CurrentBoard.ShapeList.Add(obj);
                obj.InitObject();
                CV.s_frmDrawSurface.InvalidateEx();
                return obj;
            });
        }

        /// <summary>
        /// Runs the object's script through its ExecuteCommand and waits until it has started
        /// (the run sets staus to running) and stopped again.
        /// </summary>
        private void Execute(IObject obj)
        {
            // Without this reset, a status left from an earlier run, such as interrupted, would
            // end WaitForRun's wait at once.
            obj.pv.staus = state.ready;
            Assert.True(program.Run(() => obj.ExecuteCommand()));
            WaitForRun(obj);
        }

        private void WaitForRun(IObject obj)
        {
            // Polls up to 300 times at 50 ms, about 15 seconds, while the run has not started or
            // still runs; if time runs out, the next assert fails.
            for (int i = 0; i < 300 && (obj.pv.staus == state.ready || obj.IsRunning); i++)
                Thread.Sleep(50);
            Assert.False(obj.IsRunning, "the script still runs");
            program.Settle();
        }

        /// <summary>Runs the script through a rectangle's own ExecuteCommand.</summary>
        private CShape Run(string script)
        {
            CShape runner = Place(new CShape(CShape.ShapeType.Rectangle, new Point(100, 100), new Point(160, 160)), "runner", script);
            Execute(runner);
            return runner;
        }

        /// <summary>Where the box stands and how it turns; it is never hidden.</summary>
        private void AssertBox(int x, int y, float rotation)
        {
            program.Run(() =>
            {
                // Move sets the top-left corner, so "move box, 600, 400" gives (600, 400, 100,
                // 80). An alpha of 1 shows that no hide ran.
                Assert.Equal(new Rectangle(x, y, 100, 80), box.Bound);
                Assert.Equal(rotation, box.Rotation);
                Assert.Equal(1f, box.Alpha);
            });
        }

        [Fact]
        public void ClickingANamedObjectWithTheSelectionToolRunsItsScriptOnTheBoard()
        {
            CShape button = Place(new CShape(CShape.ShapeType.Ellipse, new Point(200, 200), new Point(320, 280)), "button",
                "n = 0\r\nfor i = 1 to 4\r\nn = n + i\r\nnext\r\nif n == 10 then\r\nmove box, n * 60, 400\r\nelse\r\nhide box\r\nend if");
            // The selection tool is active, so this hits the ellipse's centre and starts its
            // script: 1+2+3+4 gives n = 10, which moves the box to 600, 400.
            program.Drag(new Point(260, 240));
            WaitForRun(button);
            // An ExecScriptLine of -1 means the run ended with no failing line.
            Assert.Equal(-1, button.ExecScriptLine);
            Assert.Equal(10, button.pv.Vars["n"]);
            Assert.Same(button, program.Run(() => CV.DrawVar.CurrentBoard.Shape));
            AssertBox(600, 400, 0);
        }

        [Fact]
        public void IfRunsOnlyTheBranchItsConditionChoosesAtEveryDepth()
        {
            // Here s$ becomes "a1", so the first if skips its nested hide and moves the box to 10,
            // 20. Because 2 <= 1 is false, the second if rotates by 45 and skips the resize. The
            // lower-case and capitalised third if is false. An if without "then" is accepted.
            Run("s$ = \"a\" + 1\r\n" +
                "if s$ = \"a1\" then\r\nif 2 > 3 then\r\nhide box\r\nend if\r\nmove box, 10, 20\r\nelse\r\nrotate box, 90\r\nend if\r\n" +
                "if 2 <= 1\r\nif 1 = 1\r\nelse\r\nhide box\r\nend if\r\nresize box, 5, 5\r\nelse\r\nrotate box, 45\r\nend if\r\n" +
                "IF s$ != \"a1\"\r\nhide box\r\nEnd If");
            AssertBox(10, 20, 45);
        }

        [Fact]
        public void ForRunsItsBodyOnEveryStepAndAWhileInsideItOnEveryPass()
        {
            // Here a holds 0, 1, 4, 9, 16. Stepping k by -2 sums a[4]+a[2]+a[0] to give t = 20.
            // The inner while runs 1+2+3 times to give c = 6. "for z = 3 to 1" runs no pass.
            CShape runner = Run("dim a[5]\r\nfor i = 0 to 4\r\na[i] = i * i\r\nnext\r\n" +
                "t = 0\r\nfor k = 4 to 0 step -2\r\nt = t + a[k]\r\nnext\r\n" +
                "c = 0\r\nfor j = 1 to 3\r\nw = 0\r\nwhile w < j\r\nw = w + 1\r\nc = c + 1\r\nend while\r\nnext\r\n" +
                "for z = 3 to 1\r\nhide box\r\nnext\r\n" +
                "move box, t, c");
            Assert.Equal(-1, runner.ExecScriptLine);
            Assert.Equal(new[] { 0.0, 1, 4, 9, 16 }, runner.pv.IntArray["a"]);
            // After its last pass at 0, k is stepped once more to -2 before the loop ends.
            Assert.Equal(-2, runner.pv.Vars["k"]);
            AssertBox(20, 6, 0);
        }

        [Fact]
        public void WhileRepeatsItsBodyUntilTheConditionFailsOrThePageIsLeft()
        {
            Run("s$ = \"\"\r\nwhile s$ <> \"xxx\"\r\ns$ = s$ + \"x\"\r\nend while\r\n" +
                "n = 3\r\nwhile n > 0\r\nn = n - 1\r\nrotate box, n * 10 + 5\r\nend while\r\n" +
                "while 1 > 2\r\nhide box\r\nend while\r\n" +
                "if s$ == \"xxx\" then\r\nmove box, n, 30\r\nend if");
            // Rotate sets the angle rather than adding to it: the passes set 25, 15 and then 5,
            // and the first loop ends with s$ = "xxx" and n at 0.
            AssertBox(0, 30, 5);

            // A while that never ends stops when its page is left.
            CShape spinner = Place(new CShape(CShape.ShapeType.Rectangle, new Point(100, 300), new Point(160, 360)), "spinner",
                "while 1 = 1\r\nrotate box, 30\r\nend while");
            // Status is not reset here, and the check below confirms the endless loop is still
            // running half a second later.
            program.Run(() => spinner.ExecuteCommand());
            Thread.Sleep(500);
            Assert.True(spinner.IsRunning);
            program.Run(() => CV.DrawVar.NewPage(true));
            WaitForRun(spinner);
            Assert.Equal(-1, spinner.ExecScriptLine);
        }

        [Fact]
        public void ObjectsAddedWhileAScriptGathersTheNamesOnTheBoardLeaveTheRunAndTheProgramWhole()
        {
            // Each repeated name makes the worker pause while it walks the board's objects.
            for (int i = 0; i < 5; i++)
                Place(new CShape(CShape.ShapeType.Rectangle, new Point(100 + i * 70, 500), new Point(150 + i * 70, 550)), "twin", null);
            // A text box is not a CShape, so Place gives it no pen.
            CTextBox text = Place(new CTextBox(new Bitmap(40, 40), new Point(700, 200), new Point(740, 240)), "text", "move box, 10, 10");
            text.pv.staus = state.ready;
            // Started by hand rather than through Execute, so the loop below can add objects while
            // the run is in progress.
            Assert.True(program.Run(() => text.ExecuteCommand()));
            for (int i = 0; i < 10; i++)
            {
                // Unnamed ellipses are added every 20 ms during the run.
                Place(new CShape(CShape.ShapeType.Ellipse, new Point(100 + i * 40, 650), new Point(130 + i * 40, 680)), null, null);
                Thread.Sleep(20);
            }
            WaitForRun(text);
            Assert.Equal(-1, text.ExecScriptLine);
            AssertBox(10, 10, 0);
        }

        [Fact]
        public void ABadLineStopsTheRunAtThatLineAndTheNextRunStartsAfresh()
        {
            CImage picture = Place(new CImage(new Bitmap(40, 40), new Point(700, 100), new Point(740, 140)), "picture",
                "move box, 10, 10\r\nx = 1\r\njump box\r\nmove box, 50, 50");
            Execute(picture);
            Assert.Equal(3, picture.ExecScriptLine);
            Assert.Equal(state.interrupted, picture.pv.staus);
            AssertBox(10, 10, 0);

            // An index past the array on the third pass is reported at the loop's next line.
            picture.ActionCommand = "dim a[2]\r\nfor i = 0 to 2\r\na[i] = i\r\nnext\r\nmove box, 50, 50";
            Execute(picture);
            // Since dim a[2] allows only indexes 0 and 1, i = 2 fails, and the move after the loop
            // never runs.
            Assert.Equal(4, picture.ExecScriptLine);
            AssertBox(10, 10, 0);

            picture.ActionCommand = "move box, 50, 50";
            Execute(picture);
            // No status or failing line from the earlier interrupted runs carries into this one.
            Assert.Equal(-1, picture.ExecScriptLine);
            AssertBox(50, 50, 0);
        }
    }
}
