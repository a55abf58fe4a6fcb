/*
 * Each test drives the running program the way a user would and then checks the result. It picks a
 * tool or command through Click, draws with Drag or the fixture's own Drag, and reads the board's
 * Shapes through Get or program.Run. What is drawn is checked with Shows, which renders the draw
 * surface to a bitmap, or with a screenshot from program.Look, and undo and redo are walked step
 * by step. Every read or change of program state is passed to program.Run, and the tests share the
 * "Program" collection, so xUnit does not run them in parallel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Xunit;
using ZenraNor;
using static ZenraNor.Tests.ProgramFixture;

namespace ZenraNor.Tests
{
    /// <summary>
    /// The drawing jobs on the running program: tools chosen through the menus' ButtonBaseClick,
    /// drawn with presses and drags on the mouse surface, undone and redone through the menu.
    /// Each test starts on a new page with the pointer.
    /// </summary>
    [Collection("Program")]
    public class DrawingTests
    {
        /// <summary>
        /// The one running program, handed in by xUnit as the collection's shared fixture; every
        /// test in the collection works on it.
        /// </summary>
        private readonly ProgramFixture program;

        public DrawingTests(ProgramFixture program)
        {
            this.program = program;
            // xUnit builds a new instance for every test, so this runs before each one and keeps
            // one test's drawing off the next.
            program.NewPage();
        }

        /// <summary>A menu command, or the item of the right-hand menu with this name.</summary>
        private void Click(string command)
        {
            program.Run(() =>
            {
                frmFishEyeRightMenu menu = CV.s_frmFishEyeRightMenu;
                // The pen list is searched first, then the shape list; a name in neither passes
                // through as a plain string, which is how "Undo", "Redo", "ClearAll" or "Pointer"
                // reach ButtonBaseClick.
                CFishEyeItem item = menu.FishPenList.FindByName(command) ?? menu.FishShapeList.FindByName(command);
                // The cast to object lets the ?? join a CFishEyeItem and a string into one
                // argument.
                CV.s_frmFishEyeMenu.ButtonBaseClick(item ?? (object)command);
            });
        }

        /// <summary>
        /// Runs the read through the fixture and hands back the value the lambda returns.
        /// </summary>
        private T Get<T>(Func<T> value)
        {
            return program.Run(value);
        }

        private void Drag(int x, int y, int dx, int dy)
        {
            // Three points: the start, the halfway point and the end, with integer halves;
            // Drag(300, 200, -100, 80) gives 300,200 then 250,240 then 200,280, and zero offsets
            // give three equal points, a press and release in place.
            program.Drag(new Point(x, y), new Point(x + dx / 2, y + dy / 2), new Point(x + dx, y + dy));
        }

        /// <summary>Whether the draw surface's face shows anything at x from y down h pixels.</summary>
        private bool Shows(int x, int y, int h = 1)
        {
            return program.Run(() =>
            {
                frmDrawSurfaceBase surface = CV.s_frmDrawSurface;
                // The bitmap is the size of the surface's client area, so x and y are client
                // coordinates.
                using (Bitmap face = new Bitmap(surface.ClientSize.Width, surface.ClientSize.Height))
                {
                    surface.DrawToBitmap(face, new Rectangle(Point.Empty, face.Size));
                    // A pixel shows something when its ARGB differs from
                    // PerPixelAlphaForm.KeyColor; rows y to y+h-1 are checked, so Shows(700, 285,
                    // 20) looks at 285 to 304 in column 700.
                    return Enumerable.Range(y, h).Any(i => face.GetPixel(x, i).ToArgb() != PerPixelAlphaForm.KeyColor.ToArgb());
                }
            });
        }

        /// <summary>The centre of the object's handle, as ShapeEvent places it.</summary>
        private Point Handle(IObject o, int handle)
        {
            Rectangle r = Get(() => ShapeEvent.GetResizePointRectangle(o, handle));
            // Integer centre of the handle's rectangle: a rectangle at 10,20 of 8 x 8 gives 14,24.
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        [Fact]
        public void PensDrawStrokesInTheirWidthAndColourAndUndoRedoTakesTheLastOff()
        {
            // Pens 1 to 3 draw one stroke each, stroke i running from 100,60i through 200,60i+20
            // to 300,60i.
            for (int i = 1; i <= 3; i++)
            {
                Click("btn_pen" + i);
                // Only the third pen is given green, before its stroke.
                if (i == 3)
                    Click("btn_color_Green");
                // For i = 2 the stroke dips from y 120 to 140 at the middle, which is the band the
                // screenshot check below scans at x 150.
                program.Drag(new Point(100, 60 * i), new Point(200, 60 * i + 20), new Point(300, 60 * i));
            }
            // The strokes are seen as soon as the pen lifts, the second one red.
            using (Bitmap shot = program.Look())
                Assert.Contains(Enumerable.Range(120, 20), y => shot.GetPixel(150, y).R > 200 && shot.GetPixel(150, y).G < 80);
            // The third stroke, from 100,180 through 200,200 to 300,180, is the last step, so undo
            // takes it away along with its ink at 200,200.
            Click("Undo");
            Assert.Equal(2, Get(() => Shapes.Count));
            Assert.False(Shows(200, 200));
            Click("Redo");
            Assert.True(Shows(200, 200));
            program.Run(() =>
            {
                List<CStroke> strokes = Shapes.OfType<CStroke>().ToList();
                Assert.Equal(3, strokes.Count);
                for (int i = 0; i < 3; i++)
                {
                    // Stroke i takes its width from pen i+1 of PenList, in drawing order.
                    Assert.Equal(CV.DrawVar.PenList[i].PenBold, strokes[i].StrokeBold);
                    // Stroke i started at y 60i+60, and its bound's top is required to lie 20 to
                    // 25 px above that.
                    Assert.InRange(strokes[i].Bound.Top, 60 * i + 35, 60 * i + 40);
                }
                Assert.Equal(Color.Black, strokes[0].StrokeColor);
                Assert.Equal(Color.Red, strokes[1].StrokeColor);
                Assert.Equal(Color.Green, strokes[2].StrokeColor);
                // Leaves the third pen blue after the test, so the green chosen above does not
                // carry into later tests on the shared fixture.
                CV.DrawVar.PenList[2].PenColor = Color.Blue;
            });
        }

        [Fact]
        public void EraserCutsAGapOfItsWidthInAStrokeAndAWideOneTakesItAway()
        {
            Click("btn_pen1");
            // A level stroke at y 300 from x 100 to 500.
            program.Drag(new Point(100, 300), new Point(300, 300), new Point(500, 300));
            // The narrow eraser is 32 px wide: the stroke stays, with a gap from 284 to 316.
            Click("Eraser1");
            // A vertical pass from 300,250 to 300,350 crosses the stroke once.
            Drag(300, 250, 0, 100);
            // The erased stroke stays one CStroke, now flagged IsEraser, rather than splitting
            // into two objects.
            Assert.True(Get(() => Assert.IsType<CStroke>(Assert.Single(Shapes)).IsEraser));
            Assert.False(Shows(300, 300));
            // 320 lies just past the gap's right edge at 316, so the ink there is untouched.
            Assert.True(Shows(320, 300));
            Click("Undo");
            Assert.True(Shows(300, 300));
            Click("Redo");
            Assert.False(Shows(300, 300));
            Click("Eraser3");
            // The widest eraser runs along the stroke from 150 to 450, which removes it from the
            // board.
            Drag(150, 300, 300, 0);
            Assert.Equal(0, Get(() => Shapes.Count));
            // The stroke that went is one undo step, its last erasing another.
            Click("Undo");
            Click("Undo");
            // Two undos bring back the stroke with its first gap, so it shows at 200 but not at
            // 300.
            Assert.Single(Get(() => Shapes.ToList()));
            Assert.True(Shows(200, 300));
            Assert.False(Shows(300, 300));
        }

        [Fact]
        public void LineToolAddsALineAlongTheDragThatUndoAndRedoTakeOffAndPutBack()
        {
            Click("DrawLine");
            // From 100,100 by 200,50, so the line runs to 300,150.
            Drag(100, 100, 200, 50);
            program.Run(() =>
            {
                CLine line = Assert.IsType<CLine>(Assert.Single(Shapes));
                // The first and last line points are the press and the release of the drag.
                Assert.Equal(new PointF(100, 100), line.LinePoint[0]);
                Assert.Equal(new PointF(300, 150), line.LinePoint[line.LinePoint.Length - 1]);
            });
            Click("Undo");
            Assert.Equal(0, Get(() => Shapes.Count));
            Click("Redo");
            Assert.IsType<CLine>(Get(() => Assert.Single(Shapes)));
        }

        [Fact]
        public void ShapeToolAddsTheChosenShapeOverTheDragAndReturnsToThePointer()
        {
            Click("btn_Shape_Ellipse");
            // Dragged up and to the left from 300,200; the shape's bound is still given from its
            // top-left corner, 200,200 with size 100 x 80.
            Drag(300, 200, -100, 80);
            program.Run(() =>
            {
                CShape shape = Assert.IsType<CShape>(Assert.Single(Shapes));
                Assert.Equal(CShape.ShapeType.Ellipse, shape.MyShapeType);
                Assert.Equal(new Rectangle(200, 200, 100, 80), shape.Bound);
                // After one shape is drawn, the drawing type is back to Selection.
                Assert.Equal(DrawVariable.DrawingType.Selection, CV.DrawVar.MyDrawType);
            });
            Click("Undo");
            Assert.Equal(0, Get(() => Shapes.Count));
            Click("Redo");
            Assert.IsType<CShape>(Get(() => Assert.Single(Shapes)));
        }

        [Fact]
        public void TextBoxPutsTheTypedTextOnTheBoardWhenSavedOrWhenAnotherToolIsChosen()
        {
            Click("TextBox");
            // A press and release in place at 200,150 opens the text box there.
            Drag(200, 150, 0, 0);
            // The text goes straight into the text surface's RichTextBox, without typing.
            program.Run(() => CV.s_frmTextSurface.RichTextBox.Text = "Hello");
            // SaveTextBox commits the first box before the second one opens.
            program.Run(() => CV.s_frmDrawSurface.SaveTextBox());
            Click("TextBox");
            Drag(200, 350, 0, 0);
            program.Run(() => CV.s_frmTextSurface.RichTextBox.Text = "World");
            // The second box is never saved by hand; choosing Pointer commits it.
            Click("Pointer");
            program.Run(() =>
            {
                List<CTextBox> texts = Shapes.OfType<CTextBox>().ToList();
                Assert.Equal(new[] { "Hello", "World" }, texts.Select(t => t.TextMessage));
                Assert.Equal(new Point(200, 150), texts[0].Bound.Location);
                // The committed box has a real width and a rendered Image.
                Assert.True(texts[1].Bound.Width > 10 && texts[1].Image != null);
                Assert.False(CV.s_frmTextSurface.Visible);
            });
            // The second text box is the last undo step, so one undo leaves only "Hello".
            Click("Undo");
            Assert.Equal("Hello", Get(() => ((CTextBox)Assert.Single(Shapes)).TextMessage));
            Click("Redo");
            Assert.Equal(2, Get(() => Shapes.Count));
        }

        [Fact]
        public void PointerMovesResizesAndTurnsAShapeEachAsOneUndoStep()
        {
            Click("btn_Shape_Rectangle");
            // A 100 x 100 rectangle at 200,200.
            Drag(200, 200, 100, 100);
            // The object reference is kept, so later reads of shape.Bound follow the same object
            // through the edits.
            IObject shape = Get(() => Shapes[0]);
            // A drag from the centre by 50,30 moves the rectangle to 250,230.
            Drag(250, 250, 50, 30);
            Assert.Equal(new Rectangle(250, 230, 100, 100), Get(() => shape.Bound));
            // Handle 5 resizes from the bottom right corner.
            Point corner = Handle(shape, 5);
            // Dragging the corner handle by 50,20 grows the size from 100 x 100 to 150 x 120 and
            // leaves the top-left in place.
            Drag(corner.X, corner.Y, 50, 20);
            Assert.Equal(new Rectangle(250, 230, 150, 120), Get(() => shape.Bound));
            // Handle 9, above the top, turns round the centre: from above it to its right is 90 degrees.
            Point turn = Handle(shape, 9);
            // The drag ends at y 290, the centre's height for a bound of 250,230 and 150 x 120
            // (230 + 120/2), and 100 px to the right of where the handle was.
            Drag(turn.X, turn.Y, 100, 290 - turn.Y);
            Assert.InRange(Get(() => shape.Rotation), 89, 91);
            // Undo runs back through the steps one at a time: the turn, then the resize, then the
            // move.
            Click("Undo");
            Assert.Equal(0, Get(() => Shapes[0].Rotation));
            Click("Undo");
            Assert.Equal(new Rectangle(250, 230, 100, 100), Get(() => Shapes[0].Bound));
            Click("Undo");
            Assert.Equal(new Rectangle(200, 200, 100, 100), Get(() => Shapes[0].Bound));
            // Three redos replay all three steps, so the resized and turned rectangle comes back.
            Click("Redo");
            Click("Redo");
            Click("Redo");
            program.Run(() =>
            {
                Assert.Equal(new Rectangle(250, 230, 150, 120), Shapes[0].Bound);
                Assert.InRange(Shapes[0].Rotation, 89, 91);
            });
        }

        [Fact]
        public void AnAreaDragSelectsWhatItTouchesAndMovesItTogether()
        {
            Click("DrawLine");
            // A level line from 100,100 to 200,100, whose bound has no height.
            Drag(100, 100, 100, 0);
            Click("btn_Shape_Rectangle");
            Drag(100, 200, 100, 100);
            Click("btn_Shape_Circle");
            // The circle at 500,200 lies outside the area dragged below.
            Drag(500, 200, 100, 100);
            // The shape tool has handed back the pointer, so a drag on empty space from 50,50 to
            // 250,250 marks out an area; it touches the line and the rectangle.
            Drag(50, 50, 200, 200);
            program.Run(() => Assert.Equal(new[] { true, true, false }, Shapes.Select(o => o.Selected)));
            // A drag from inside the rectangle moves every selected object by 100: both X values
            // go from 100 to 200, and the circle stays at 500.
            Drag(150, 250, 100, 0);
            program.Run(() =>
            {
                Assert.Equal(new[] { 200, 200, 500 }, Shapes.Select(o => o.Bound.X));
                Assert.Equal(new PointF(200, 100), ((CLine)Shapes[0]).LinePoint[0]);
            });
            // One undo puts both moved objects back, so the move of the whole group was a single
            // step.
            Click("Undo");
            Assert.Equal(new[] { 100, 100, 500 }, Get(() => Shapes.Select(o => o.Bound.X).ToArray()));
        }

        [Fact]
        public void DeleteAllEmptiesTheBoardAndUndoPutsEverythingBackInOrder()
        {
            Click("btn_pen1");
            // A stroke, a line and a triangle, in that order, give three different object types to
            // check after the undo.
            program.Drag(new Point(100, 100), new Point(200, 150), new Point(300, 100));
            Click("DrawLine");
            Drag(100, 300, 100, 50);
            Click("btn_Shape_Triangle");
            Drag(400, 300, 100, 50);
            Click("ClearAll");
            Assert.Equal(0, Get(() => Shapes.Count));
            Click("Undo");
            // Undo of ClearAll restores the objects in their original order and types.
            program.Run(() => Assert.Equal(new[] { typeof(CStroke), typeof(CLine), typeof(CShape) }, Shapes.Select(o => o.GetType())));
            Click("Redo");
            Assert.Equal(0, Get(() => Shapes.Count));
        }

        /// <summary>
        /// A magnetic rectangle at 100,100 300 x 200 with a level line inside it (a bound with
        /// no height), which the line tool attaches to it.
        /// </summary>
        private void ParentWithChild()
        {
            // A 300 x 200 rectangle at 100,100.
            Click("btn_Shape_Rectangle");
            Drag(100, 100, 300, 200);
            // Magnetic is set directly on the object, not through a menu.
            program.Run(() => Shapes[0].Magnetic = true);
            Click("DrawLine");
            // A level line from 150,150 to 250,150, inside the rectangle; the line tool gives it
            // the rectangle as MagneticParent.
            Drag(150, 150, 100, 0);
            Assert.Same(Get(() => Shapes[0]), Get(() => Shapes[1].MagneticParent));
            Click("Pointer");
        }

        [Fact]
        public void MagneticChildrenMoveWithTheirParentUntilDraggedOffIt()
        {
            ParentWithChild();
            // The press at 350,250 is on the rectangle and off the line; parent and child move
            // together by 50, from 100 to 150 and from 150 to 200.
            Drag(350, 250, 50, 20);
            program.Run(() => Assert.Equal(new[] { 150, 200 }, Shapes.Select(o => o.Bound.X)));
            Click("Undo");
            program.Run(() => Assert.Equal(new[] { 100, 150 }, Shapes.Select(o => o.Bound.X)));
            // Dragging the line itself 400 px to the right, to X 550, takes it off the rectangle
            // and clears its MagneticParent.
            Drag(200, 150, 400, 0);
            Assert.Null(Get(() => Shapes[1].MagneticParent));
            Drag(350, 250, 50, 20);
            // Only the rectangle moves now; the freed line stays at 550.
            program.Run(() => Assert.Equal(new[] { 150, 550 }, Shapes.Select(o => o.Bound.X)));
        }

        [Fact]
        public void TheTrashAndTheDeleteHandleTakeChildrenAlongInOneUndoStep()
        {
            ParentWithChild();
            Point trash = Get(() => CV.s_frmTrash.Bounds.Location);
            // The parent is carried from 350,250 through 800,600 and released 20 px inside the
            // trash window's top-left corner.
            program.Drag(new Point(350, 250), new Point(800, 600), new Point(trash.X + 20, trash.Y + 20));
            // Dropping the parent in the trash takes the attached line with it.
            Assert.Equal(0, Get(() => Shapes.Count));
            Click("Undo");
            program.Run(() => Assert.Equal(new[] { 100, 150 }, Shapes.Select(o => o.Bound.X)));
            // Restored from their files, the child still follows the parent.
            Drag(350, 250, 50, 0);
            program.Run(() => Assert.Equal(new[] { 150, 200 }, Shapes.Select(o => o.Bound.X)));
            // Handle 3, at the top right corner of the selected parent, deletes.
            Point delete = Handle(Get(() => Shapes[0]), 3);
            // A press and release in place on the delete handle.
            Drag(delete.X, delete.Y, 0, 0);
            Assert.Equal(0, Get(() => Shapes.Count));
            Click("Undo");
            Assert.Equal(2, Get(() => Shapes.Count));
        }

        [Fact]
        public void APressThatMovesUnder5PxIsAClickThatFollowsTheLink()
        {
            CBoard first = Get(() => CV.DrawVar.CurrentBoard);
            // NewPage(true) adds the second board and makes it current, so GotoPage below returns
            // to the first.
            CBoard second = Get(() => { CV.DrawVar.NewPage(true); return CV.DrawVar.CurrentBoard; });
            program.Run(() => CV.DrawVar.GotoPage(first));
            Click("btn_Shape_Rectangle");
            Drag(100, 100, 100, 100);
            program.Run(() =>
            {
                // The link settings are set directly on the object.
                Shapes[0].Link = true;
                Shapes[0].LinkCorner = false;
                Shapes[0].LinkPage = second.BoardID;
            });
            // A 10 px move along x counts as a drag, so the link is not followed and the page
            // stays the first; the rectangle is now at 110,100.
            Drag(150, 150, 10, 0);
            Assert.Same(first, Get(() => CV.DrawVar.CurrentBoard));
            // A move of 3 across and 4 down is taken as a click, so the link to the second page is
            // followed.
            Drag(160, 150, 3, 4);
            Assert.Same(second, Get(() => CV.DrawVar.CurrentBoard));
            // The small move still shifts the object, from 110,100 to 113,104.
            Assert.Equal(new Point(113, 104), first.ShapeList[0].Bound.Location);
        }

        [Fact]
        public void ACloneObjectGivesACopyOnlyWhenDraggedAtLeast20Px()
        {
            Click("btn_Shape_Rectangle");
            Drag(100, 100, 100, 100);
            // CloneObject is set directly on the rectangle.
            program.Run(() => Shapes[0].CloneObject = true);
            // A press and release on empty space at 500,500 comes first.
            Drag(500, 500, 0, 0);
            // A 15,15 drag from the centre makes no copy and does not move the rectangle, which
            // ends up selected.
            Drag(150, 150, 15, 15);
            program.Run(() =>
            {
                Assert.Equal(100, Assert.Single(Shapes).Bound.X);
                Assert.True(Shapes[0].Selected);
            });
            // A 60 px drag leaves the original at 100 and puts a copy at 160; the copy does not
            // have CloneObject set and gets its own ID.
            Drag(150, 150, 60, 0);
            program.Run(() =>
            {
                Assert.Equal(new[] { 100, 160 }, Shapes.Select(o => o.Bound.X));
                Assert.Equal(new[] { true, false }, Shapes.Select(o => o.CloneObject));
                Assert.NotEqual(Shapes[0].ID, Shapes[1].ID);
            });
        }

        [Fact]
        public void TheEraserTurnsAShapeIntoAPictureInItsPlaceAndLeavesLockedObjectsAlone()
        {
            Click("btn_Shape_Rectangle");
            // A 200 x 200 rectangle at 100,100, a stroke below it, and a circle at 400,100 that is
            // locked in place.
            Drag(100, 100, 200, 200);
            Click("btn_pen1");
            program.Drag(new Point(50, 400), new Point(200, 420), new Point(300, 400));
            Click("btn_Shape_Circle");
            Drag(400, 100, 200, 200);
            program.Run(() => Shapes[1].LockInPlace = true);
            Click("Eraser2");
            // A vertical eraser pass at x 100, from y 200 to 500, along the rectangle's left edge.
            Drag(100, 200, 0, 300);
            program.Run(() =>
            {
                // The rectangle is replaced at the same list position by a CImage; the stroke and
                // the locked circle keep their types.
                Assert.Equal(new[] { typeof(CImage), typeof(CStroke), typeof(CShape) }, Shapes.Select(o => o.GetType()));
                Assert.Equal(new[] { true, false, false }, Shapes.Select(o => o.IsEraser));
                // The picture's bound is 10 px larger on every side than the drawn 100,100 and 200
                // x 200.
                Assert.Equal(new Rectangle(90, 90, 220, 220), Shapes[0].Bound);
            });
            Assert.False(Shows(100, 200));
            // The erased spot on the left edge is gone, while the top edge at 200,100 still shows.
            Assert.True(Shows(200, 100));
        }

        [Fact]
        public void TheEraserLeavesAResizedStrokeItsSize()
        {
            Click("btn_pen1");
            program.Drag(new Point(100, 300), new Point(300, 300), new Point(500, 300));
            Click("Pointer");
            // A press and release on the stroke selects it, so its handles exist.
            Drag(300, 300, 0, 0);
            IObject stroke = Get(() => Shapes[0]);
            Point corner = Handle(stroke, 5);
            // Stretched to twice its width, the stroke reaches past x 850; the eraser cuts it at 700.
            Drag(corner.X, corner.Y, 400, 0);
            Rectangle stretched = Get(() => stroke.Bound);
            Click("Eraser1");
            Drag(700, 250, 0, 100);
            // Erasing keeps the stretched bound rather than going back to the stroke's drawn size.
            Assert.Equal(stretched, Get(() => Shapes[0].Bound));
            // Each check covers rows 285 to 304, around the stroke's line at y 300.
            Assert.False(Shows(700, 285, 20));
            Assert.True(Shows(850, 285, 20));
            // Undo of the erasing also keeps the stretched bound, and brings back the ink at 700.
            Click("Undo");
            Assert.Equal(stretched, Get(() => Shapes[0].Bound));
            Assert.True(Shows(700, 285, 20));
        }
    }
}
