/*
 * Tests that work the menus through their own input handlers rather than through commands. Bar
 * feeds an item's centre to frmFishEyeMenu.HitTest as a hover, a press and a release. Right calls
 * the right menu's protected mouse handlers on an item of the list it shows at the time. Choose
 * walks the formatter's controls row by row. Keys go through xdotool to the X keyboard, and the
 * tests wait until GlobalKeyboardHook reports the same state. Tests that change shared state put
 * it back in finally blocks: the first pen, the icon layout, and the held Ctrl and Alt keys.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZenraNor;
using DT = ZenraNor.DrawVariable.DrawingType;

namespace ZenraNor.Tests
{
    /// <summary>
    /// The menus as the user works them: clicks on the bottom bar (frmFishEyeMenu.HitTest) and on
    /// the right menu (its mouse handlers) reach ButtonBaseClick; the formatter, the eraser item,
    /// the saved layout, icons dragged off the bar, the trash and the Ctrl+Alt hotkeys.
    /// </summary>
    [Collection("Program")]
    public class MenuTests
    {
        private readonly ProgramFixture program;

        public MenuTests(ProgramFixture program)
        {
            this.program = program;
            // A new page is made through DrawVar before each test, so each test starts on an empty
            // board.
            program.Run(() => CV.DrawVar.NewPage(true));
        }

        /// <summary>
        /// Clicks the bar item while the modal window it opens, the one which picks, is closed;
        /// whether one opened.
        /// </summary>
        private bool Closes(string item, Func<Form, bool> which)
        {
            bool opened = false;
            // Forms that the picker rejects get false, so the fixture does not take them as
            // answered; the first one it accepts is closed.
            program.RunAnswering(Bar(item), f =>
            {
                if (!which(f))
                {
                    return false;
                }
                opened = true;
                f.Close();
                return true;
            });
            return opened;
        }

        private static Point Centre(Rectangle r)
        {
            // An item with an empty rectangle fails here instead of being clicked at 0,0. A
            // rectangle at 10,20 of 48 x 48 gives the centre 34,44.
            Assert.False(r.IsEmpty);
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        private static void Mouse(Control c, string handler, Point p, MouseButtons button = MouseButtons.Left)
        {
            // Finds the protected handler that takes exactly one MouseEventArgs and calls it with
            // one click of the given button at the point.
            c.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(c, new object[] { new MouseEventArgs(button, 1, p.X, p.Y, 0) });
        }

        /// <summary>
        /// The pointer comes onto a bottom-bar item, presses and lets go, through the bar's hit test.
        /// </summary>
        private static Action Bar(string name)
        {
            // An Action is returned so it can be run inside program.Run, called directly, or
            // passed to RunAnswering.
            return () =>
            {
                frmFishEyeMenu bar = CV.s_frmFishEyeMenu;
                Point p = Centre(bar.FishEyeList.FindByName(name).Bounds);
                // The third argument goes 0, 1, 2 over the hover, the press and the release.
                bar.HitTest(p, MouseButtons.None, 0);
                bar.HitTest(p, MouseButtons.Left, 1);
                bar.HitTest(p, MouseButtons.Left, 2);
            };
        }

        /// <summary>
        /// A press and release on an item of the list the right menu shows.
        /// </summary>
        private static void Right(string name)
        {
            frmFishEyeRightMenu menu = CV.s_frmFishEyeRightMenu;
            // FishEyeList is the list shown at the moment; it changes between the pen list and the
            // shape list, so a name works only while its list is showing.
            Point p = Centre(menu.FishEyeList.FindByName(name).Bounds);
            Mouse(menu, "OnMouseDown", p);
            Mouse(menu, "OnMouseUp", p);
        }

        private static void Click(Control c)
        {
            // Raises the control's protected OnClick directly.
            c.GetType().GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Opens the formatter's row (counted from the top) by its head and clicks the choice
        /// whose value fits. A row's choices come before its head among the panel's controls.
        /// </summary>
        private static void Choose(int row, Func<object, bool> value)
        {
            // Holds the choices seen since the last head passed over.
            List<uiQuickItem> choices = new List<uiQuickItem>();
            foreach (uiQuickItem item in CV.s_frmFormatter.Controls.OfType<uiQuickItem>().ToList())
            {
                // An item with a Tag, or a "..." item, is a choice; any other item is a row head.
                if (item.Tag != null || item.StringData == "...")
                {
                    choices.Add(item);
                }
                else if (row-- == 0)
                {
                    Click(item);
                    // Only the choices just before this head are searched, and only those with a
                    // Tag, so a "..." item is never picked.
                    uiQuickItem choice = choices.First(c => c.Tag != null && value(c.Tag));
                    // The head's click must have shown the row's choices.
                    Assert.True(choice.Visible);
                    Click(choice);
                    return;
                }
                else
                {
                    choices.Clear();
                }
            }
            // Reached only when there are fewer heads than the row asked for.
            Assert.True(false, "no such row");
        }

        /// <summary>
        /// Draws with the shape item of the right menu's shape list, then selects the new object
        /// with a click and gives it back.
        /// </summary>
        private IObject DrawAndSelect(string item, Point from, Point to)
        {
            program.Run(() =>
            {
                // btn_pensetting shows the shape list, the item chooses the tool, and btn_return
                // goes back to the pen list.
                Right("btn_pensetting");
                Right(item);
                Right("btn_return");
            });
            // The draw passes through the midpoint of the two corners.
            program.Drag(from, new Point((from.X + to.X) / 2, (from.Y + to.Y) / 2), to);
            program.Run(() => Right("btn_pointer"));
            Point mid = new Point((from.X + to.X) / 2, (from.Y + to.Y) / 2);
            // A press and release at the midpoint, with the pointer, selects what was just drawn.
            program.Drag(mid, mid);
            // Read back as CurrentBoard.Shape.
            return program.Run(() => CV.DrawVar.CurrentBoard.Shape);
        }

        private static int Shapes
        {
            // Reads program state directly, so it is used only inside program.Run.
            get { return CV.DrawVar.CurrentBoard.ShapeList.Count; }
        }

        [Fact]
        public void RightMenuToolItemsReachTheirCommands()
        {
            program.Run(() => Right("btn_pen2"));
            program.Drag(new Point(300, 300), new Point(360, 340), new Point(420, 380));
            program.Run(() =>
            {
                frmFishEyeRightMenu menu = CV.s_frmFishEyeRightMenu;
                Assert.Equal(1, Shapes);
                // The clear-all item empties the board of the stroke drawn above.
                Right("btn_clearall");
                Assert.Equal(0, Shapes);
                // Tool items and their drawing types, paired by position; Eraser finds whichever
                // eraser item is shown at the time.
                string[] tools = { "btn_pointer", "btn_fill", "btn_textbox", "btn_stamp", "btn_cutting", Eraser };
                DT[] types = { DT.Selection, DT.FloodFill, DT.Textbox, DT.Stamp, DT.Cut, DT.Eraser };
                for (int i = 0; i < tools.Length; i++)
                {
                    Right(tools[i]);
                    Assert.Equal(types[i], CV.DrawVar.MyDrawType);
                }
                for (int i = 1; i <= 3; i++)
                {
                    Right("btn_pen" + i);
                    Assert.Equal(DT.FreeHand, CV.DrawVar.MyDrawType);
                    // Pen items 1 to 3 select PenList entries 0 to 2.
                    Assert.Same(CV.DrawVar.PenList[i - 1], CV.DrawVar.CurrentPen);
                }
                foreach (string colour in new[] { "Red", "Black" })
                {
                    Right("btn_color_" + colour);
                    // A colour item switches back to the first pen, even after pen 3 was chosen,
                    // and colours it.
                    Assert.Equal(Color.FromName(colour).ToArgb(), CV.DrawVar.CurrentPen.PenColor.ToArgb());
                    // Black is chosen last, so the first pen ends this test black.
                    Assert.Same(CV.DrawVar.PenList[0], CV.DrawVar.CurrentPen);
                }

                Right("btn_pensetting");
                // The pen-setting item swaps the shown list to the shape list.
                Assert.Same(menu.FishShapeList, menu.FishEyeList);
                Right("btn_line");
                Assert.Equal(DT.DrawLine, CV.DrawVar.MyDrawType);
                // The line item sets the formatter to its line style.
                Assert.Equal(frmFormatter.FormatterType.Line, CV.s_frmFormatter.FormatterStyle);
                // Each ShapeType except Line has an item named btn_Shape_ followed by the type's
                // name.
                foreach (CShape.ShapeType type in Enum.GetValues(typeof(CShape.ShapeType)).Cast<CShape.ShapeType>().Where(t => t != CShape.ShapeType.Line))
                {
                    Right("btn_Shape_" + type);
                    Assert.Equal(DT.DrawShape, CV.DrawVar.MyDrawType);
                    Assert.Equal(type, CV.DrawVar.MyShapeType);
                }
                Right("btn_return");
                Assert.Same(menu.FishPenList, menu.FishEyeList);
                Right("btn_pensetting");
                Right("btn_penpattens");
                // btn_penpattens, shown in the shape list, also brings the pen list back.
                Assert.Same(menu.FishPenList, menu.FishEyeList);
            });
        }

        [Fact]
        public void BottomBarCommandsTakeEffect()
        {
            program.Run(() =>
            {
                frmFishEyeMenu bar = CV.s_frmFishEyeMenu;
                // The desktop item leaves capture mode, hides the bar and shows the small
                // frmMinimum window.
                Bar("btn_desktop1")();
                Assert.False(CV.DrawVar.CaptureMode);
                Assert.False(bar.Visible);
                Assert.True(CV.s_frmMinimum.Visible);
                // A press and release on frmMinimum at 5,5 brings back capture mode and the bar.
                Mouse(CV.s_frmMinimum, "OnMouseDown", new Point(5, 5));
                Mouse(CV.s_frmMinimum, "OnMouseUp", new Point(5, 5));
                Assert.True(CV.DrawVar.CaptureMode);
                Assert.True(bar.Visible);

                Bar("btn_monitor")();
                Assert.True(bar.IsDesktopMode);
                // In desktop mode the whiteboard item is disabled.
                Assert.False(bar.FishEyeList.FindByName("btn_wb").Enable);
                Bar("btn_monitor2")();
                Assert.False(bar.IsDesktopMode);

                bool wb = CV.DrawVar.CurrentBoard.WBMode;
                Bar("btn_wb")();
                // The whiteboard item toggles WBMode on the current board.
                Assert.NotEqual(wb, CV.DrawVar.CurrentBoard.WBMode);
                Bar("btn_cut")();
                Assert.Equal(DT.Cut, CV.DrawVar.MyDrawType);

                // Zoom and spotlight end through the status menu's close item, the shade through its own box.
                string[] effects = { "btn_zoom", "btn_spotlight", "btn_screenshade" };
                DT[] modes = { DT.ZoomIn, DT.Spotlight, DT.ScreenShade };
                for (int i = 0; i < effects.Length; i++)
                {
                    Bar(effects[i])();
                    Assert.Equal(modes[i], CV.DrawVar.CurrentBoard.EffectMode);
                    // The first two effects are ended through the status menu, and the screen
                    // shade through its own form.
                    Form closer = i < 2 ? (Form)CV.s_frmStatusMenu : CV.s_frmScreenShade;
                    // The shade's close box is taken to be 24 px in from its right edge and 24 px
                    // down.
                    Point p = i < 2 ? Centre(CV.s_frmStatusMenu.FishEyeList.FindByName("btn_effectclose").Bounds) : new Point(closer.Width - 24, 24);
                    Mouse(closer, "OnMouseDown", p);
                    Mouse(closer, "OnMouseUp", p);
                    Assert.Equal(DT.None, CV.DrawVar.CurrentBoard.EffectMode);
                }

                int pages = CV.DrawVar.BoardList.Count;
                Bar("btn_newpage")();
                // A new page is added and becomes current; previous and next move off it and back
                // to it.
                Assert.Equal(pages + 1, CV.DrawVar.BoardList.Count);
                CBoard added = CV.DrawVar.CurrentBoard;
                Bar("btn_prevpage")();
                Assert.NotSame(added, CV.DrawVar.CurrentBoard);
                Bar("btn_nextpage")();
                Assert.Same(added, CV.DrawVar.CurrentBoard);
            });
            // The command FreeHand chooses the pen, so the bar's undo and redo have a stroke to
            // work on.
            program.Run(() => CV.s_frmFishEyeMenu.ButtonBaseClick("FreeHand"));
            program.Drag(new Point(300, 300), new Point(360, 340), new Point(420, 380));
            program.Run(() =>
            {
                Assert.Equal(1, Shapes);
                Bar("btn_undo")();
                Assert.Equal(0, Shapes);
                Bar("btn_redo")();
                Assert.Equal(1, Shapes);
            });
        }

        [Fact]
        public void FormatterSetsThePenAndASelectedShapeOrLine()
        {
            // The first pen is held by reference, with its colour and width saved, so the finally
            // block restores them even if an assertion fails.
            CPen pen = program.Run(() => CV.DrawVar.PenList[0]);
            Color colour = pen.PenColor;
            int bold = pen.PenBold;
            try
            {
                program.Run(() =>
                {
                    Right("btn_pen1");
                    Assert.Equal(frmFormatter.FormatterType.Pen, CV.s_frmFormatter.FormatterStyle);
                    // Rows are counted from 0: row 1 sets the pen's colour and row 2 its width.
                    Choose(1, v => v.Equals(Color.Red));
                    Choose(2, v => v.Equals(8));
                    Assert.Equal(Color.Red.ToArgb(), pen.PenColor.ToArgb());
                    Assert.Equal(8, pen.PenBold);
                });
            }
            finally
            {
                pen.PenColor = colour;
                pen.PenBold = bold;
            }

            // The rectangle is drawn with the right menu and left selected, so the formatter
            // switches to its shape style.
            CShape shape = Assert.IsType<CShape>(DrawAndSelect("btn_Shape_Rectangle", new Point(200, 200), new Point(400, 350)));
            program.Run(() =>
            {
                Assert.Equal(frmFormatter.FormatterType.Shape, CV.s_frmFormatter.FormatterStyle);
                // The dash style is read first so it can be checked after the undo.
                DashStyle dash = shape.ShapeDashStyle;
                // Rows 0, 1 and 3 set the border colour, the fill colour and the dash style.
                Choose(0, v => v.Equals(Color.Blue));
                Choose(1, v => v.Equals(Color.Red));
                Choose(3, v => v.Equals(DashStyle.Dot));
                Assert.Equal(Color.Blue.ToArgb(), shape.ShapeBorderColor.ToArgb());
                Assert.Equal(Color.Red.ToArgb(), shape.ShapeFillColor.ToArgb());
                Assert.Equal(DashStyle.Dot, shape.ShapeDashStyle);
                // One undo takes back only the last change, the dash; the fill stays red.
                CV.s_frmFishEyeMenu.ButtonBaseClick("Undo");
                Assert.Equal(dash, shape.ShapeDashStyle);
                Assert.Equal(Color.Red.ToArgb(), shape.ShapeFillColor.ToArgb());
            });

            CLine line = Assert.IsType<CLine>(DrawAndSelect("btn_line", new Point(200, 500), new Point(500, 600)));
            program.Run(() =>
            {
                Assert.Equal(frmFormatter.FormatterType.Line, CV.s_frmFormatter.FormatterStyle);
                // The row 3 choices of the line style carry a LineCap pair for the start and the
                // end; the one with arrows at both ends is picked.
                Choose(3, v => ((LineCap[])v)[0] == LineCap.ArrowAnchor && ((LineCap[])v)[1] == LineCap.ArrowAnchor);
                Assert.Equal(LineCap.ArrowAnchor, line.ShapeLineCapStart);
                Assert.Equal(LineCap.ArrowAnchor, line.ShapeLineCapEnd);
                CV.s_frmFishEyeMenu.ButtonBaseClick("Undo");
                // After the undo the end cap is Round again.
                Assert.Equal(LineCap.Round, line.ShapeLineCapEnd);
            });
        }

        [Fact]
        public void BottomBarItemsOpenTheirWindows()
        {
            program.Run(() =>
            {
                Bar("btn_shape")();
                Assert.True(CV.s_frmArt.Visible);
                CV.s_frmArt.Close();
                // Closing frmArt clears its static reference.
                Assert.Null(CV.s_frmArt);
                foreach (string item in new[] { "btn_printer", "btn_wizard" })
                {
                    Bar(item)();
                    Assert.True(CV.s_frmWizard.Visible);
                    // Both items open frmWizard, on the Printer tab and the Service tab.
                    Assert.Equal(item == "btn_printer" ? frmWizard.TabCategorys.Printer : frmWizard.TabCategorys.Service, CV.s_frmWizard.TabMode);
                    CV.s_frmWizard.Close();
                    Assert.Null(CV.s_frmWizard);
                }
            });
            // The webcam and page sorter items open modal windows, which Closes shuts.
            Assert.True(Closes("btn_webcam", f => f is frmWebcamDialog));
            Assert.True(Closes("btn_pagesorter", f => f is frmPageScreen));
            // Closing the page sorter also clears its static reference.
            Assert.Null(program.Run(() => CV.s_frmPageScreen));
            // The save dialog is Mono's own form.
            Assert.True(Closes("btn_save", f => f.GetType().Name == "DialogForm"));
            // The record item starts the recorder, a program of its own (stubs/ScreenRecord).
            program.Run(Bar("btn_record1"));
            // xdotool waits for a window named exactly ScreenRecord, and timeout ends the search
            // after 30 s; an exit code of 0 means the window was found.
            System.Diagnostics.Process search = System.Diagnostics.Process.Start("timeout", "30 xdotool search --sync --name ^ScreenRecord$");
            search.WaitForExit();
            // The recorder is ended before the assertion, so it does not stay running when the
            // search failed.
            System.Diagnostics.Process.Start("pkill", "-f ScreenRecord.exe").WaitForExit();
            Assert.Equal(0, search.ExitCode);
        }

        /// <summary>
        /// The one eraser item shown, btn_Eraser1 to 3.
        /// </summary>
        private static string Eraser
        {
            // Single throws unless exactly one item tagged "Eraser" is visible.
            get { return CV.s_frmFishEyeRightMenu.FishPenList.Single(t => t.Tag == "Eraser" && t.Visible).Name; }
        }

        [Fact]
        public void EraserItemCyclesItsWidth()
        {
            program.Run(() =>
            {
                // Entering the eraser from the pointer keeps the current width; only a click while
                // the eraser is already on changes it.
                int bold = CV.DrawVar.CurrentEraser.EraserBold;
                Right("btn_pointer");
                Right(Eraser);
                Assert.Equal(DT.Eraser, CV.DrawVar.MyDrawType);
                Assert.Equal(bold, CV.DrawVar.CurrentEraser.EraserBold);
                for (int i = 0; i < 3; i++)
                {
                    // Substring(10) drops "btn_Eraser" and leaves the digit; n % 3 + 1 gives 2
                    // after 1, 3 after 2 and 1 after 3.
                    int next = int.Parse(Eraser.Substring(10)) % 3 + 1;
                    Right(Eraser);
                    Assert.Equal(next, CV.DrawVar.CurrentEraser.EraserBold);
                    // The shown item changes along with the width.
                    Assert.Equal("btn_Eraser" + next, Eraser);
                }
            });
        }

        [Fact]
        public void IconDraggedOffTheBarFloatsAndIsSavedAndLoadedWithTheLayout()
        {
            // The real icon folder is saved so the finally block can put it back.
            string folder = program.Run(() => CV.RuntimeVar.IconFuncPath);
            // SaveIconFunc and LoadIconFunc are private, so they are called by reflection.
            MethodInfo save = typeof(frmFishEyeMenu).GetMethod("SaveIconFunc", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo load = typeof(frmFishEyeMenu).GetMethod("LoadIconFunc", BindingFlags.NonPublic | BindingFlags.Instance);
            program.Run(() =>
            {
                // Icons are switched on, and the layout goes to a folder inside the fixture's own
                // folder.
                CV.ProjectVar.UsingIconFunc = true;
                CV.RuntimeVar.IconFuncPath = Path.Combine(program.Folder, "icons");
            });
            try
            {
                // Pressed on the zoom item, held and pulled 300 px away: the monitor timer, which
                // follows the real pointer, makes the icon. The pointer keeps off the bar, whose own
                // hover would take another item under the magnified icons.
                Point p = program.Run(() => Centre(CV.s_frmFishEyeMenu.FishEyeList.FindByName("btn_zoom").Bounds));
                program.Run(() =>
                {
                    frmFishEyeMenu bar = CV.s_frmFishEyeMenu;
                    // The real pointer is placed off the bar before the hover and the press.
                    Cursor.Position = new Point(400, 700);
                    bar.HitTest(p, MouseButtons.None, 0);
                    bar.HitTest(p, MouseButtons.Left, 1);
                });
                // The wait is real time, for the monitor timer, which watches Cursor.Position.
                Thread.Sleep(600);
                // The pointer moves 300 px up, off the bar, and Settle gives the program time to
                // handle it.
                program.Run(() => Cursor.Position = new Point(400, 400));
                program.Settle(600);
                program.Run(() =>
                {
                    frmFishEyeMenu bar = CV.s_frmFishEyeMenu;
                    // The release ends the pull; the floating icon is the only entry in
                    // IconFuncTable.
                    bar.HitTest(p, MouseButtons.Left, 2);
                    frmIconFunc icon = bar.IconFuncTable.Values.Single();
                    Assert.Equal("btn_zoom", icon.fItem.Name);
                    Assert.True(icon.Visible);
                    // The icon is 48 x 48 and centred on the pointer at 400,400, so its corner is
                    // 400 − 24 = 376.
                    Assert.Equal(new Rectangle(376, 376, 48, 48), icon.Bounds);
                    // The item that became an icon is gone from the bar's FuncList.
                    Assert.Null(bar.FuncList.FindByName("btn_zoom"));
                    save.Invoke(bar, null);
                    icon.Close();
                    // The icon is closed and the table cleared after saving, so only the saved
                    // file can bring it back.
                    bar.IconFuncTable.Clear();
                    // The ini line holds the item's name and its position as 376_376.
                    Assert.Contains("btn_zoom,|376_376,", File.ReadAllText(Path.Combine(CV.RuntimeVar.IconFuncPath, "IconFunc.ini")));

                    // The next start: the menus are built anew and take the saved layout and icons.
                    bar.InitMenu();
                    bar.FuncList.LoadConfig(bar.FuncList, CV.s_frmFishEyeRightMenu.FishPenList, CV.s_frmFishEyeRightMenu.FishShapeList);
                    load.Invoke(bar, null);
                    bar.PaintBackGround();
                    Assert.Null(bar.FuncList.FindByName("btn_zoom"));
                    // The loaded layout keeps the zoom item off the bar, in NoUseItemList.
                    Assert.Equal(new[] { "btn_zoom" }, bar.FuncList.NoUseItemList.Select(i => i.Name));
                    icon = bar.IconFuncTable.Values.Single();
                    Assert.Equal(new Rectangle(376, 376, 48, 48), icon.Bounds);

                    // A click on the icon runs its command; dragged onto the bar it goes back there.
                    Mouse(icon, "OnMouseDown", new Point(24, 24));
                    Mouse(icon, "OnMouseUp", new Point(24, 24));
                    Assert.Equal(DT.ZoomIn, CV.DrawVar.CurrentBoard.EffectMode);
                    CV.s_frmBackgroundSurface.FreeEffect();
                    Mouse(icon, "OnMouseDown", new Point(24, 24));
                    // The move is given relative to the icon, so it moves the pointer by (200 −
                    // 376, bar.Top + 100 − 376); this carries the icon's corner from 376,376 to
                    // 200, bar.Top + 100, onto the bar.
                    Mouse(icon, "OnMouseMove", new Point(24 + 200 - 376, 24 + bar.Top + 100 - 376));
                    Mouse(icon, "OnMouseUp", new Point(24 + 200 - 376, 24 + bar.Top + 100 - 376));
                    // Dropped on the bar, the icon is hidden and dropped from the table, and its
                    // item goes back into FuncList.
                    Assert.Empty(bar.IconFuncTable);
                    Assert.False(icon.Visible);
                    Assert.NotNull(bar.FuncList.FindByName("btn_zoom"));
                    Assert.Empty(bar.FuncList.NoUseItemList);
                });
            }
            finally
            {
                program.Run(() =>
                {
                    // The icon setting and folder are restored, and the bar is rebuilt and
                    // repainted so later tests get the normal layout.
                    CV.ProjectVar.UsingIconFunc = false;
                    CV.RuntimeVar.IconFuncPath = folder;
                    CV.s_frmFishEyeMenu.InitMenu();
                    CV.s_frmFishEyeMenu.PaintBackGround();
                });
            }
        }

        [Fact]
        public void ObjectDroppedOnTheTrashIsDeletedAndUndoBringsItBack()
        {
            // A 200 x 150 rectangle at 200,200, left selected.
            IObject shape = DrawAndSelect("btn_Shape_Rectangle", new Point(200, 200), new Point(400, 350));
            Point trash = program.Run(() => Centre(CV.s_frmTrash.Bounds));
            // The press at 300,275 is on the rectangle; the drag passes 700,600 and is released at
            // the trash window's centre.
            program.Drag(new Point(300, 275), new Point(700, 600), trash);
            program.Run(() =>
            {
                Assert.Equal(0, Shapes);
                // Undo puts back a copy read from the file the delete wrote, where it was picked up.
                CV.s_frmFishEyeMenu.ButtonBaseClick("Undo");
                IObject back = CV.DrawVar.CurrentBoard.ShapeList.Single();
                // The restored object keeps its ID and the bound it had when it was picked up.
                Assert.Equal(shape.ID, back.ID);
                Assert.Equal(new Rectangle(200, 200, 200, 150), back.Bound);
            });
        }

        /// <summary>
        /// A key pressed (or let go) on the X keyboard, as the user does (xdotool), then the wait
        /// until it has passed the keyboard hook: the key state follows what the hook lets through.
        /// </summary>
        private void Key(int vk, bool down = true)
        {
            // Virtual-key codes mapped to X keysym names: 0xA2 and 0xA4 are the left Control and
            // Alt; any other code throws here.
            string name = new Dictionary<int, string> { { 0xA2, "Control_L" }, { 0xA4, "Alt_L" }, { 186, "semicolon" },
                { 191, "slash" }, { 219, "bracketleft" }, { 220, "backslash" }, { 221, "bracketright" }, { 222, "apostrophe" } }[vk];
            System.Diagnostics.Process.Start("xdotool", (down ? "keydown " : "keyup ") + name).WaitForExit();
            // Polls the hook's key state up to 50 times, 100 ms apart (about 5 s), until it
            // matches the key sent.
            for (int i = 0; i < 50 && program.Run(() => GlobalKeyboardHook.KeyboardInfo.GetKeyState((Keys)vk).IsPressed) != down; i++)
            {
                Thread.Sleep(100);
            }
            // Fails if the hook never reported the key within the polling time.
            Assert.Equal(down, program.Run(() => GlobalKeyboardHook.KeyboardInfo.GetKeyState((Keys)vk).IsPressed));
        }

        /// <summary>A key pressed and let go, then 210 ms, past the hotkeys' repeat guard.</summary>
        private void Press(int vk)
        {
            Key(vk);
            Key(vk, false);
            Thread.Sleep(210);
        }

        [Fact]
        public void CtrlAltHotkeysThroughTheKeyboardHookReachTheCommands()
        {
            Func<bool> wb = () => program.Run(() => CV.DrawVar.CurrentBoard.WBMode);
            bool before = wb();
            // Without Control and Alt held, key 220 leaves WBMode as it was.
            Press(220);
            Assert.Equal(before, wb());
            // Control and then Alt are held down for the hotkeys that follow, and the finally
            // block lets them go.
            Key(0xA2);
            Key(0xA4);
            try
            {
                // With both held, key 220 toggles WBMode.
                Press(220);
                Assert.NotEqual(before, wb());
                // Outside capture mode (the board put away) the hotkeys do nothing.
                program.Run(() => CV.DrawVar.CaptureMode = false);
                Press(220);
                program.Run(() => CV.DrawVar.CaptureMode = true);
                Assert.NotEqual(before, wb());
                // With capture mode back on, a second press toggles WBMode back to its first
                // value.
                Press(220);
                Assert.Equal(before, wb());

                // Key 186 toggles desktop mode on and off.
                Press(186);
                Assert.True(program.Run(() => CV.s_frmFishEyeMenu.IsDesktopMode));
                Press(186);
                Assert.False(program.Run(() => CV.s_frmFishEyeMenu.IsDesktopMode));
                program.Run(() => Right("btn_pen2"));
                // Key 219 goes to the pointer, and 221 then gives back the pen in use before it,
                // pen 2.
                Press(219);
                Assert.Equal(DT.Selection, program.Run(() => CV.DrawVar.MyDrawType));
                Press(221);
                program.Run(() =>
                {
                    Assert.Equal(DT.FreeHand, CV.DrawVar.MyDrawType);
                    Assert.Same(CV.DrawVar.PenList[1], CV.DrawVar.CurrentPen);
                });
                Press(191);
                // Key 191 sets the zoom rate to 1.8, key 222 then to 1.6 and the drawing type to
                // ZoomMove; the rates are compared to 3 decimal places.
                Assert.Equal(1.8f, program.Run(() => CV.DrawVar.CurrentBoard.Zoom.ZoomRate), 3);
                Press(222);
                Assert.Equal(1.6f, program.Run(() => CV.DrawVar.CurrentBoard.Zoom.ZoomRate), 3);
                Assert.Equal(DT.ZoomMove, program.Run(() => CV.DrawVar.MyDrawType));
            }
            finally
            {
                // Alt and Control are let go in reverse order, and the zoom is ended, so no held
                // key or effect reaches the next test.
                Key(0xA4, false);
                Key(0xA2, false);
                program.Run(() => CV.s_frmBackgroundSurface.FreeEffect());
            }
            // With the keys let go, key 220 again leaves WBMode unchanged.
            Press(220);
            Assert.Equal(before, wb());
        }

        [Fact]
        public void CornerHandlesPushTheMenusOffTheScreenAndKeepThemThere()
        {
            program.Run(() =>
            {
                // Each menu is paired with its corner handle by index: the bottom bar with the
                // lower-left handle, the right menu with the upper-right one.
                Form[] menus = { CV.s_frmFishEyeMenu, CV.s_frmFishEyeRightMenu };
                frmFisheyeCollapseMenu[] handles = { CV.s_frmLeftBottomMenu, CV.s_frmRightUpMenu };
                for (int i = 0; i < 2; i++)
                {
                    // A release at 11,11 on a handle collapses it: the bottom bar moves left to
                    // −Width, and the right menu moves up to −Height.
                    Mouse(handles[i], "OnMouseUp", new Point(11, 11));
                    Assert.True(handles[i].IsCollapse);
                    Assert.Equal(i == 0 ? new Point(-menus[i].Width, menus[i].Top) : new Point(menus[i].Left, -menus[i].Height), menus[i].Location);
                }
                // A new screen layout puts the menus back; the monitor thread's next look pushes them out again.
                CV.s_frmFishEyeMenu.ResizeDrawSurface();
                Assert.Equal(0, menus[0].Left);
                for (int i = 0; i < 2; i++)
                {
                    // ChangeLocation pushes a collapsed menu out again.
                    handles[i].ChangeLocation();
                    Assert.Equal(i == 0 ? -menus[i].Width : -menus[i].Height, i == 0 ? menus[i].Left : menus[i].Top);
                    // A second release expands the handle and brings its menu back to 0.
                    Mouse(handles[i], "OnMouseUp", new Point(11, 11));
                    Assert.False(handles[i].IsCollapse);
                    Assert.Equal(0, i == 0 ? menus[i].Left : menus[i].Top);
                }
            });
        }
    }
}
