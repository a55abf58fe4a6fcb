namespace ZenraNor
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Forms;
    using Microsoft.Office.Core;

    /// <summary>
    /// Mouse-down and mouse-move start and carry on what frmSurface_MouseUp finishes for each
    /// tool. Also here: the surface's picture (InvalidateEx), the commands of its menu and keys,
    /// the text box hand-over, and the undo commands for lists of objects.
    /// </summary>
    public partial class frmDrawSurfaceBase : PerPixelAlphaForm
    {
        /// <summary>
        /// The mouse position before the last move of a drag. Mouse-up hands it to FlickObject
        /// together with EndPoint.
        /// </summary>
        public Point BeforePoint;
        /// <summary>Set while a dropped link or picture is still being placed.</summary>
        public bool DropWaiting;
        /// <summary>Set by a left press in capture mode and cleared by the mouse-up that ends it.</summary>
        public bool IsMouseDown;
        /// <summary>Set when an area drag or Select All chose the selection.</summary>
        public bool MultiSelectShape;
        /// <summary>Set when a selection is dropped on a fish-eye item.</summary>
        public bool autopaste;
        /// <summary>The pen colour dialog of the fish-eye colour item.</summary>
        public ColorDialog ColorDialog = new ColorDialog();

        /// <summary>
        /// The objects the current drag changes; the one being drawn or cloned is painted from
        /// here while it is not on the board yet.
        /// </summary>
        private List<IObject> m_Moving = new List<IObject>();
        private bool m_OverTrash;
        private PopupControl.Popup m_Menu;

        public frmDrawSurfaceBase()
        {
            StartPosition = FormStartPosition.Manual;
        }

        #region Picture

        /// <summary>
        /// Paints the current board's objects into a 32-bit face and shows it with SetBitmap. The
        /// slide shapes come first, then the shape list in order. The object being drawn or cloned
        /// is painted too while it is not in the list. Selection frames go on top. The objects zoom
        /// themselves when EffectMode is ZoomIn. A call from another thread is passed to the UI
        /// thread.
        /// </summary>
        public void InvalidateEx()
        {
            if (InvokeRequired)
            {
                Invoke(new MyAction0(InvalidateEx));
                return;
            }
            CBoard b = CV.DrawVar.CurrentBoard;
            if (b == null || Width <= 0 || Height <= 0)
                return;
            Point shift = ObneVexCore.GetShiftValue();
            List<IObject> all = new List<IObject>();
            if (b.ShapeList.PPShapeList != null)
                all.AddRange(b.ShapeList.PPShapeList);
            all.AddRange(b.ShapeList);
            if (b.Shape != null && m_Moving.Contains(b.Shape) && !all.Contains(b.Shape))
                all.Add(b.Shape);
            all.RemoveAll(o => o.Deleted);
            using (Bitmap face = new Bitmap(Width, Height, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(face))
                {
                    foreach (IObject o in all)
                        o.Draw(g, Point.Empty, shift, true);
                    foreach (IObject o in all)
                        if (o.Selected)
                            o.DrawSelected(g, shift);
                }
                SetBitmap(face, 255);
            }
        }

        #endregion

        #region Mouse

        /// <summary>
        /// Starts the current tool's action. Nothing happens without a board or outside capture
        /// mode. A right press, including the long press that the fish-eye monitor turns into one,
        /// opens the surface menu. A left press first ends an open text surface and commits the
        /// buffered strokes, unless the pen is the tool.
        /// </summary>
        public void frmSurface_MouseDown(object sender, MouseEventArgs e)
        {
            CBoard b = CV.DrawVar.CurrentBoard;
            if (b == null || !CV.DrawVar.CaptureMode)
                return;
            Point p = e.Location;
            if (e.Button == MouseButtons.Right)
            {
                ShowMenu(p);
                return;
            }
            DrawVariable.DrawingType tool = CV.DrawVar.MyDrawType;
            // With multi-touch on, the touch handlers draw and mouse-up returns early.
            if (e.Button != MouseButtons.Left || (tool == DrawVariable.DrawingType.FreeHand && TouchManager.MultiTouchOnOff))
                return;
            SaveTextBox();
            if (tool != DrawVariable.DrawingType.FreeHand)
                ObneVexCore.FreeHandCore();
            IsMouseDown = true;
            StartPoint = EndPoint = BeforePoint = p;
            CV.PopupMenuVar.Ticks = Environment.TickCount;
            m_Moving = new List<IObject>();
            m_OverTrash = false;
            frmFormatter f = CV.s_frmFormatter;
            switch (tool)
            {
                case DrawVariable.DrawingType.Selection:
                    SelectDown(b, p, e.Button);
                    break;
                case DrawVariable.DrawingType.FreeHand:
                    {
                        CStroke s = new CStroke(CV.DrawVar.CurrentPen);
                        b.Stroke = s;
                        b.ShapeList.SkipDraw = true;
                        CV.BezierVar.bz_tmpPt = p;
                        CV.BezierVar.bz_Ticks = Environment.TickCount;
                        // As for a touch: a pattern or picture pen starts with one point 1 px left of
                        // the press, a plain pen with x-1, x, x and x+1 so that a tap leaves a dot.
                        foreach (int dx in s.UsePattern || s.UseIdeaPen ? new[] { -1 } : new[] { -1, 0, 0, 1 })
                        {
                            s.AddPoint(new CPoint(p.X + dx, p.Y));
                            s.drawQuickPoint(CV.s_frmSelectionSurface.bz_drawingSurface, null, null);
                        }
                        bool flu = CV.DrawVar.CurrentPen.PenStyle == CPen.PenStyles.FluPen;
                        if (CV.s_frmSelectionSurface.Opacity != (flu ? 0.5 : 1.0))
                        {
                            CV.s_frmSelectionSurface.SetDoubleBuffer(!flu);
                            CV.s_frmSelectionSurface.Opacity = flu ? 0.5 : 1.0;
                        }
                        break;
                    }
                case DrawVariable.DrawingType.Eraser:
                    CV.DrawVar.CurrentEraser.EraserPath.Clear();
                    AddEraser(p);
                    break;
                case DrawVariable.DrawingType.DrawLine:
                    {
                        CLine line = new CLine(CLine.LineType.Line, p, p);
                        line.UpdatePen(f.ShapeBorderColor, f.ShapeFillColor, f.ShapeBold, f.ShapeAlpha, f.ShapeDashStyle, f.ShapeLineCapStart, f.ShapeLineCapEnd);
                        line.UpdateLinePoint();
                        Begin(b, line);
                        break;
                    }
                case DrawVariable.DrawingType.DrawShape:
                    {
                        CShape shape = new CShape(CV.DrawVar.MyShapeType, p, p);
                        shape.UpdatePen(f.ShapeBorderColor, f.ShapeFillColor, f.ShapeBold, f.ShapeAlpha, f.ShapeDashStyle, shape.GridSize);
                        shape.AddPoint(p);
                        Begin(b, shape);
                        break;
                    }
                case DrawVariable.DrawingType.Textbox:
                    // The text surface opens at the press; SaveTextBox puts the text on the board.
                    CV.s_frmTextSurface.Location = p;
                    CV.s_frmTextSurface.NewTextShape();
                    CV.s_frmTextSurface.ShowSurface();
                    CV.s_frmTextSurface.RichTextBox.ImeMode = ImeMode.On;
                    CV.s_frmTextSurface.RtfGenerator = new frmRTFGenerator();
                    CV.s_frmTextSurface.RtfGenerator.Opacity = 0;
                    CV.s_frmTextSurface.RtfGenerator.Show();
                    f.ChangeFormatter(frmFormatter.FormatterType.Text);
                    f.SetRichTextBox(CV.s_frmTextSurface.RichTextBox);
                    f.ShowSurface();
                    break;
                case DrawVariable.DrawingType.FloodFill:
                    Fill(b, p, e.Button);
                    break;
                case DrawVariable.DrawingType.Cut:
                    CV.DrawVar.CutPoints.Clear();
                    CV.DrawVar.CutPoints.Add(p);
                    CV.s_frmSelectionSurface.FocusRectangle = Rectangle.Empty;
                    break;
                case DrawVariable.DrawingType.ZoomMove:
                    // The background surface pans from TotalPointOld by the drag (EndPoint - StartPoint).
                    b.Zoom.TotalPointOld = b.Zoom.TotalPoint;
                    CV.s_frmMouseSurface.Cursor = CV.CursorVar.HandCursor;
                    break;
                case DrawVariable.DrawingType.SpotlightMove:
                    // A press on the grip at the bottom right of the light resizes it: mouse-up
                    // adds the drag to Size and moves the centre (LastPoint) by half of it. Any
                    // other press moves the light.
                    b.Spotlight.Resize = CV.s_frmEffectSurface.SpotlightGrip().Contains(p);
                    b.Spotlight.ResizePoint = b.Spotlight.LastPoint;
                    break;
            }
        }

        /// <summary>
        /// Carries on a left drag for the current tool and keeps EndPoint and BeforePoint. Without a
        /// press, the selection tool shows the resize, rotate or link cursor over a handle of a
        /// framed object.
        /// </summary>
        public void frmSurface_MouseMove(object sender, MouseEventArgs e)
        {
            CBoard b = CV.DrawVar.CurrentBoard;
            if (b == null || !CV.DrawVar.CaptureMode)
                return;
            Point p = e.Location;
            DrawVariable.DrawingType tool = CV.DrawVar.MyDrawType;
            if (!IsMouseDown || e.Button != MouseButtons.Left)
            {
                if (!IsMouseDown && tool == DrawVariable.DrawingType.Selection)
                    HoverCursor(b, p, e.Button);
                return;
            }
            Point last = EndPoint;
            BeforePoint = EndPoint;
            EndPoint = p;
            switch (tool)
            {
                case DrawVariable.DrawingType.Selection:
                    SelectMove(b, p);
                    break;
                case DrawVariable.DrawingType.FreeHand:
                    {
                        CStroke s = b.Stroke;
                        if (s == null || TouchManager.MultiTouchOnOff)
                            break;
                        // A picture pen takes a point only one stamp (twice the pen width) away.
                        double d = Utilities.CalcDistant(s.StrokePoints[s.Count - 1].Point, p);
                        if (d == 0 || (s.UseIdeaPen && d < 2 * s.StrokeBold))
                            break;
                        s.AddPoint(new CPoint(p.X, p.Y));
                        s.drawQuickPoint(CV.s_frmSelectionSurface.bz_drawingSurface, null, null);
                        break;
                    }
                case DrawVariable.DrawingType.Eraser:
                    {
                        // The points between the last position and this one, without the last
                        // position (added before) but with this one.
                        List<Point> points = CV.DrawVar.CurrentEraser.CheckEraserPoint(last, p);
                        points[0] = p;
                        foreach (Point q in points)
                            AddEraser(q);
                        break;
                    }
                case DrawVariable.DrawingType.DrawLine:
                    if (b.Shape is CLine)
                    {
                        b.Shape.Bound = Rectangle.FromLTRB(StartPoint.X, StartPoint.Y, p.X, p.Y);
                        ((CLine)b.Shape).UpdateLinePoint();
                        InvalidateEx();
                    }
                    break;
                case DrawVariable.DrawingType.DrawShape:
                    {
                        CShape s = b.Shape as CShape;
                        if (s == null)
                            break;
                        // A smart shape is a freehand sketch until QuickEnd recognises it.
                        if (s.MyShapeType == CShape.ShapeType.Smart)
                        {
                            s.AddPoint(p);
                            s.drawQuickPoint(CV.s_frmSelectionSurface.bz_drawingSurface, false);
                        }
                        else
                        {
                            s.Bound = Rectangle.FromLTRB(StartPoint.X, StartPoint.Y, p.X, p.Y);
                            InvalidateEx();
                        }
                        break;
                    }
                case DrawVariable.DrawingType.Cut:
                    if (CV.DrawVar.CutMode == DrawVariable.CutType.Rectangle)
                        SetFocusRectangle(p);
                    else
                    {
                        CV.DrawVar.CutPoints.Add(p);
                        CV.s_frmSelectionSurface.bz_drawingSurface.DrawLine(Pens.Lime, last, p);
                        // Its repaint draws the outline, which alone is seen without layered windows.
                        CV.s_frmSelectionSurface.Invalidate();
                    }
                    break;
                case DrawVariable.DrawingType.ZoomMove:
                    // The background surface pans and, in ZoomMove, repaints this surface.
                    CV.s_frmBackgroundSurface.InvalidateEx();
                    break;
                case DrawVariable.DrawingType.SpotlightMove:
                    if (!b.Spotlight.Resize)
                        b.Spotlight.LastPoint = p;
                    CV.s_frmEffectSurface.InvalidateEx();
                    break;
            }
        }

        /// <summary>
        /// Picks the selection sub-mode from what the press hits (HitTest): nothing starts an area
        /// selection (Pointer), the body a move, handle 9 a rotation, a resize handle (a line's end
        /// point 100, 200 or 300) a resize. Handle 7 follows the corner link, handle 3 deletes the
        /// object, and a number above 9 goes to HitFunction. A locked object is only selected or
        /// starts an area selection; pressing a clone object drags a copy of it. Every selected
        /// object and its magnetic children keep their bound, rotation and line points from here
        /// on (FirstBound, BeforeRotation, FirstLinePoint): mouse-up and the undo commands compare
        /// against them.
        /// </summary>
        private void SelectDown(CBoard b, Point p, MouseButtons button)
        {
            IObject o = b.ShapeList.GetShape(p, button);
            int hit = o == null ? -1 : o.HitTest(p, ObneVexCore.GetShiftValue(), button);
            CV.DrawVar.SelectMode = SelectionShapeMode.Pointer;
            CV.s_frmSelectionSurface.FocusRectangle = Rectangle.Empty;
            if (hit < 0)
            {
                b.ShapeList.UnSelectedAll();
                b.Shape = null;
                MultiSelectShape = false;
                InvalidateEx();
                return;
            }
            bool held = o.LockInPlace || o.CloneObject;
            if (hit == 7 || (hit == 3 && !held) || (hit > 9 && !(o is CLine)))
            {
                CV.DrawVar.SelectMode = SelectionShapeMode.None;
                if (hit == 7)
                    ObneVexCore.DoLink(o);
                else if (hit == 3)
                    Delete(b, new List<IObject> { o });
                else
                    o.HitFunction(hit);
                return;
            }
            if (!o.Selected)
            {
                b.ShapeList.UnSelectedAll();
                MultiSelectShape = false;
                o.Selected = !held;
            }
            b.Shape = o;
            o.ResizePoint = hit;
            List<IObject> selected = b.ShapeList.GetSelectedShape();
            if (!selected.Contains(o))
                selected.Add(o);
            List<IObject> family = Family(selected);
            Prepare(family);
            if (o.CloneObject)
            {
                IObject copy = (IObject)o.Clone();
                copy.ID = Utilities.NewGuid();
                copy.CloneObject = false;
                copy.Selected = false;
                copy.MagneticParent = null;
                Prepare(new List<IObject> { copy });
                b.CloneShape = o;
                b.Shape = copy;
                m_Moving.Add(copy);
                CV.DrawVar.SelectMode = SelectionShapeMode.Clone;
            }
            else if (!o.LockInPlace)
            {
                if (hit == 0)
                    m_Moving = family.FindAll(x => !x.LockInPlace);
                else if (hit == 9)
                    m_Moving = selected.FindAll(x => !x.LockInPlace && !x.LockInRotate);
                else
                    m_Moving.Add(o);
                CV.DrawVar.SelectMode = hit == 0 ? SelectionShapeMode.Move : hit == 9 ? SelectionShapeMode.Rotate : SelectionShapeMode.Resize;
            }
            // A slide shape is drawn by the board while it is dragged; mouse-up shows it again.
            foreach (IObject x in m_Moving)
            {
                CPPShape pp = x as CPPShape;
                if (pp != null && pp.PowerPointShape != null)
                {
                    pp.PowerPointShapeDisplay = true;
                    pp.PowerPointShape.Visible = MsoTriState.msoFalse;
                }
            }
            b.ShapeList.SkipDraw = m_Moving.Count > 0;
            InvalidateEx();
        }

        /// <summary>
        /// Move and Clone shift the dragged objects from where they were pressed (lines with their
        /// points), and the trash shows whether a drop would throw them away. Resize takes the
        /// object's GetRectangle for the handle (a 1 x 1 rectangle at the origin means refused).
        /// Rotate turns every dragged object by the angle the pointer swept round the pressed
        /// object's centre. Pointer stretches the area rectangle.
        /// </summary>
        private void SelectMove(CBoard b, Point p)
        {
            IObject shape = b.Shape;
            switch (CV.DrawVar.SelectMode)
            {
                case SelectionShapeMode.Pointer:
                    SetFocusRectangle(p);
                    return;
                case SelectionShapeMode.Move:
                case SelectionShapeMode.Clone:
                    {
                        Point a = ObjPoint(shape, StartPoint), c = ObjPoint(shape, p);
                        MoveBy(m_Moving, c.X - a.X, c.Y - a.Y);
                        bool over = CV.DrawVar.SelectMode == SelectionShapeMode.Move && CV.s_frmTrash.Bounds.Contains(p);
                        if (over != m_OverTrash)
                            CV.s_frmTrash.ChangeFace(m_OverTrash = over);
                        break;
                    }
                case SelectionShapeMode.Resize:
                    {
                        // A line's end point moves alone; the bound then grows from the end that stays.
                        CLine line = shape as CLine;
                        Rectangle from = line == null ? shape.FirstBound : new Rectangle(Point.Round(line.LinePoint[shape.ResizePoint == 100 ? 1 : 0]), Size.Empty);
                        Rectangle r = shape.GetRectangle(ObjPoint(shape, p), from, shape.ResizePoint);
                        if (r != new Rectangle(0, 0, 1, 1))
                            shape.Bound = r;
                        SlideBound(shape);
                        break;
                    }
                case SelectionShapeMode.Rotate:
                    {
                        Rectangle fb = shape.FirstBound;
                        PointF c = new PointF(fb.X + fb.Width / 2, fb.Y + fb.Height / 2);
                        double turn = Utilities.PointToAngle(c, ObjPoint(shape, p)) - Utilities.PointToAngle(c, ObjPoint(shape, StartPoint));
                        foreach (IObject o in m_Moving)
                            o.Rotation = (float)(((o.BeforeRotation + turn) % 360 + 360) % 360);
                        break;
                    }
                default:
                    return;
            }
            InvalidateEx();
        }

        private void HoverCursor(CBoard b, Point p, MouseButtons button)
        {
            Cursor cursor = CV.CursorVar.ArrowCursor;
            Point shift = ObneVexCore.GetShiftValue();
            foreach (IObject o in b.ShapeList.GetSelectedShape())
            {
                int hit = o.ShowBorder ? o.HitTest(p, shift, button) : -1;
                if (hit > 0)
                {
                    cursor = ShapeEvent.GetResizeCursor(o, hit);
                    break;
                }
            }
            if (cursor != null && CV.s_frmMouseSurface.Cursor != cursor)
                CV.s_frmMouseSurface.Cursor = cursor;
        }

        /// <summary>The fill tool: a table cell or a shape takes the pen colour as its fill.</summary>
        private void Fill(CBoard b, Point p, MouseButtons button)
        {
            CShape s = b.ShapeList.GetShape(p, button) as CShape;
            if (s == null)
                return;
            Color color = CV.DrawVar.CurrentPen.PenColor;
            if (s.MyShapeType == CShape.ShapeType.Table)
            {
                if (s.HitGridColor(ObjPoint(s, p), color))
                    InvalidateEx();
                return;
            }
            Dictionary<string, object> tags = new Dictionary<string, object>();
            tags["SelectionShape"] = s;
            foreach (string k in new[] { "Old_", "New_" })
            {
                tags[k + "ShapeBorderColor"] = s.ShapeBorderColor;
                tags[k + "ShapeFillColor"] = k == "New_" ? color : s.ShapeFillColor;
                tags[k + "ShapeBold"] = s.ShapeBold;
                tags[k + "Alpha"] = s.Alpha;
                tags[k + "ShapeDashStyle"] = s.ShapeDashStyle;
                tags[k + "GridSize"] = s.GridSize;
            }
            ActionCommand(ActionType.ShapeProperty, s, tags).Do(true);
        }

        private void Begin(CBoard b, IObject shape)
        {
            b.Shape = shape;
            m_Moving.Add(shape);
            b.ShapeList.SkipDraw = true;
        }

        private void AddEraser(Point p)
        {
            int w = CV.DrawVar.CurrentEraser.EraserWidth;
            CV.DrawVar.CurrentEraser.EraserPath.Add(new Rectangle(p.X - w / 2, p.Y - w / 2, w, w));
        }

        private void SetFocusRectangle(Point p)
        {
            CV.s_frmSelectionSurface.FocusRectangle = Utilities.GetNormalizedRectangle(Rectangle.FromLTRB(StartPoint.X, StartPoint.Y, p.X, p.Y));
            CV.s_frmSelectionSurface.Invalidate();
        }

        /// <summary>Moves the objects by dx, dy from where they were pressed (FirstBound).</summary>
        private static void MoveBy(List<IObject> list, int dx, int dy)
        {
            foreach (IObject o in list)
            {
                Rectangle r = o.FirstBound;
                r.Offset(dx, dy);
                o.Bound = r;
                if (o is CLine)
                    ((CLine)o).MoveLinePoint();
                SlideBound(o);
            }
        }

        /// <summary>A dragged slide shape keeps its slide bound (PowerPointBound) in step.</summary>
        private static void SlideBound(IObject o)
        {
            CPPShape pp = o as CPPShape;
            if (pp != null && CV.ProjectVar.DocumentObject != null)
                CV.ProjectVar.DocumentObject.RestorePPTShape(pp);
        }

        /// <summary>
        /// A surface point in the object's own frame, as its HitTest sees it: out of the zoom, then
        /// moved by the difference between the board's shift and the object's.
        /// </summary>
        private static Point ObjPoint(IObject o, Point p)
        {
            CBoard b = CV.DrawVar.CurrentBoard;
            if (b.EffectMode == DrawVariable.DrawingType.ZoomIn)
                p = new Point((int)(p.X / b.Zoom.ZoomRate) - b.Zoom.TotalPoint.X, (int)(p.Y / b.Zoom.ZoomRate) - b.Zoom.TotalPoint.Y);
            Point shift = ObneVexCore.GetShiftValue();
            return new Point(p.X - shift.X + o.ShiftPoint.X, p.Y - shift.Y + o.ShiftPoint.Y);
        }

        #endregion

        #region Menu and keys

        /// <summary>
        /// The surface menu: a uiNXTutor list in a popup, one item a command (its Tag).
        /// </summary>
        private void ShowMenu(Point p)
        {
            if (m_Menu == null)
            {
                uiNXTutor list = new uiNXTutor();
                string[] items = { "Delete", "DeleteSelected", "SelectAll", "SelectAll", "Merge", "Merge", "ClearAll", "DeleteAll", "RefreshScreen", "BackgroundStyle.Screen", "ImportVideo", "ImportVideo" };
                for (int i = 0; i < items.Length; i += 2)
                {
                    list.AddItem(uiQuickItem.QuickItemType.String, CV.LanguageVar.GetString("frmDrawSurfaceBase." + items[i]), items[i + 1]);
                }
                list.Height = list.GetHeight();
                list.OnItemClickEvent += (s, a) => MenuItemClick(CV.DrawVar.CurrentBoard.Shape, (string)((uiQuickItem)s).Tag, null);
                m_Menu = new PopupControl.Popup(list);
                Disposed += (s, a) => m_Menu.Dispose();
            }
            m_Menu.Show(p);
        }

        /// <summary>
        /// The surface commands. DeleteSelected and DeleteAll delete through one undo step, taking
        /// the magnetic children along. SelectAll frames every object that is neither locked nor a
        /// clone. Merge groups the selected objects into one CGroup (one undo step).
        /// BackgroundStyle.Screen makes a snapshot of the screen the page background. ImportVideo
        /// puts a video on the board.
        /// </summary>
        public void MenuItemClick(IObject obj, string command, object arg)
        {
            CBoard b = CV.DrawVar.CurrentBoard;
            if (b == null)
                return;
            ObneVexCore.FreeHandCore();
            switch (command)
            {
                case "DeleteSelected":
                    Delete(b, b.ShapeList.GetSelectedShape());
                    break;
                case "DeleteAll":
                    Delete(b, b.ShapeList.GetAllShape());
                    break;
                case "SelectAll":
                    foreach (IObject o in b.ShapeList)
                    {
                        if (o.Deleted || o.LockInPlace || o.CloneObject)
                            continue;
                        o.Selected = true;
                        o.ShowBorder = true;
                        if (b.Shape == null || !b.Shape.Selected)
                            b.Shape = o;
                    }
                    MultiSelectShape = true;
                    InvalidateEx();
                    break;
                case "Merge":
                    Merge(b);
                    break;
                case "BackgroundStyle.Screen":
                    b.BgBitmap = Utilities.CaptureWindow(false);
                    b.BgStyle = CBoard.BackgroundStyle.Screen;
                    b.WBMode = true;
                    CV.s_frmFishEyeMenu.ChangePage(true);
                    break;
                case "ImportVideo":
                    ImportVideo();
                    break;
            }
        }

        /// <summary>
        /// Puts a chosen video on the board through the drop code. Any video but an FLV is first
        /// converted to one (frmConvert) for the Flash player; a failed conversion adds nothing.
        /// </summary>
        private void ImportVideo()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = CV.LanguageVar.GetString("frmDrawSurfaceBase.ImportVideo") + "|*.flv;*.avi;*.mpg;*.mp4;*.wmv;*.asf;*.rmvb";
            if (dialog.ShowDialog(this) != DialogResult.OK)
                return;
            string file = dialog.FileName;
            if (!file.ToLower().EndsWith(".flv"))
            {
                using (frmConvert convert = new frmConvert(new FileInfo(file)))
                {
                    convert.TopMost = true;
                    convert.ShowDialog(this);
                    file = convert.FlvFile;
                }
            }
            if (file != null)
                frmSurface_DragDrop(this, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { file }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
        }

        /// <summary>
        /// Arrow keys: moves the selection (with its magnetic children, without locked objects) by
        /// left and top, as one undo step.
        /// </summary>
        public void ShapeMove(int left, int top)
        {
            CBoard b = CV.DrawVar.CurrentBoard;
            if (b == null)
                return;
            List<IObject> selected = b.ShapeList.GetSelectedShape();
            if (selected.Count == 0)
                return;
            List<IObject> all = Family(selected);
            Prepare(all);
            MoveBy(all.FindAll(o => !o.LockInPlace), left, top);
            ActionCommand(ActionType.MoveShape, selected, null);
            InvalidateEx();
            CV.s_frmMediaSurface.ResizeFlash(all);
        }

        /// <summary>
        /// Closes an open text surface and puts a new text on the board as an undo step. An edited
        /// text box is changed in place by the surface.
        /// </summary>
        public void SaveTextBox()
        {
            frmTextSurface surface = CV.s_frmTextSurface;
            if (surface == null || !surface.IsShowSurface)
                return;
            IObject text = surface.GetTextShape();
            surface.IsShowSurface = false;
            CBoard b = CV.DrawVar.CurrentBoard;
            if (b == null)
                return;
            if (text != null && surface.IsNew)
            {
                ObneVexCore.ShiftObject(text);
                b.ShapeList.Add(text);
                b.ShapeList.DoMagnetic(text);
                ActionCommand(ActionType.AddShape, text, null);
            }
            InvalidateEx();
        }

        private void Delete(CBoard b, List<IObject> list)
        {
            list = Family(list.FindAll(o => !o.Deleted));
            if (list.Count == 0)
                return;
            ActionCommand(ActionType.DeleteShape, list, null).Do(true);
            if (list.Contains(b.Shape))
                b.Shape = null;
        }

        /// <summary>
        /// The selected objects of the shape list leave it for a new group on top; undo puts them
        /// back where they were.
        /// </summary>
        private void Merge(CBoard b)
        {
            ShapeList shapes = b.ShapeList;
            List<IObject> list = shapes.GetSelectedShape().FindAll(o => !o.Deleted && shapes.Contains(o));
            if (list.Count < 2)
                return;
            list.Sort((x, y) => shapes.IndexOf(x).CompareTo(shapes.IndexOf(y)));
            List<int> at = list.ConvertAll(shapes.IndexOf);
            Point shift = ObneVexCore.GetShiftValue();
            CGroup group = new CGroup(list);
            group.UpdateImage(shift);
            group.ShiftPoint = shift;
            group.InitBound = group.Bound;
            CCommand command = new CCommand();
            command.DoOperation = repaint =>
            {
                list.ForEach(o => shapes.Remove(o));
                shapes.Add(group);
                group.InitObject();
                group.Selected = group.ShowBorder = true;
                b.Shape = group;
                if (repaint)
                    InvalidateEx();
            };
            command.UndoOperation = repaint =>
            {
                shapes.Remove(group);
                for (int i = 0; i < list.Count; i++)
                    shapes.Insert(Math.Min(at[i], shapes.Count), list[i]);
                if (repaint)
                    InvalidateEx();
            };
            b.CommandManager.AddNewCommand(command);
            command.Do(true);
        }

        #endregion

        #region Undo commands

        /// <summary>
        /// Builds the undo command for a list of objects, registers it with the current board's
        /// CommandManager (unless the list is empty) and returns it. It does not run it: the
        /// caller runs Do for a delete or trash, while move, resize and rotate are recorded after
        /// the fact. Delete and trash keep each object in its recover file (RecoverPath)
        /// and its list place, so undo brings it back there. Trash first puts the object back
        /// where the drag started. Move, resize and rotate swap between the state taken at the
        /// press (FirstBound, BeforeRotation, FirstLinePoint) and the state at the call; a move
        /// takes the magnetic children along. The objects are found again by ID when the command
        /// runs. Returns null for other action types.
        /// </summary>
        public CCommand ActionCommand(ActionType type, List<IObject> list, Dictionary<string, object> myhashtable)
        {
            List<IObject> objs = type == ActionType.MoveShape ? Family(list) : new List<IObject>(list);
            CCommand command = new CCommand();
            command.Tag = myhashtable;
            switch (type)
            {
                case ActionType.DeleteShape:
                case ActionType.TrashShape:
                    {
                        int[] at = new int[objs.Count];
                        object[][] back = type == ActionType.TrashShape ? objs.ConvertAll(o => State(o, true)).ToArray() : null;
                        command.DoOperation = repaint => Remove(objs, at, back, repaint);
                        command.UndoOperation = repaint => Restore(objs, at, repaint);
                        break;
                    }
                case ActionType.MoveShape:
                case ActionType.ResizeShape:
                case ActionType.RotateShape:
                    {
                        object[][] before = objs.ConvertAll(o => State(o, true)).ToArray();
                        object[][] after = objs.ConvertAll(o => State(o, false)).ToArray();
                        command.DoOperation = repaint => Apply(objs, after, repaint);
                        command.UndoOperation = repaint => Apply(objs, before, repaint);
                        break;
                    }
                default:
                    return null;
            }
            if (objs.Count > 0)
                CV.DrawVar.CurrentBoard.CommandManager.AddNewCommand(command);
            return command;
        }

        private void Remove(List<IObject> objs, int[] at, object[][] back, bool repaint)
        {
            ShapeList shapes = CV.DrawVar.CurrentBoard.ShapeList;
            for (int i = 0; i < objs.Count; i++)
            {
                IObject o = shapes[objs[i].ID];
                at[i] = o == null ? -1 : shapes.IndexOf(o);
                if (o == null)
                    continue;
                if (back != null && (Rectangle)back[i][0] != Rectangle.Empty)
                    SetState(o, back[i]);
                o.RecoverPath = RecoverFile(o);
                ObneVexCore.SerializeObject_To_File(o, o.RecoverPath, false);
                shapes.DeleteShape(o);
            }
            Done(objs, repaint, false);
        }

        private void Restore(List<IObject> objs, int[] at, bool repaint)
        {
            ShapeList shapes = CV.DrawVar.CurrentBoard.ShapeList;
            for (int i = objs.Count - 1; i >= 0; i--)
            {
                string file = RecoverFile(objs[i]);
                if (at[i] < 0 || shapes[objs[i].ID] != null || !File.Exists(file))
                    continue;
                IObject o = ObneVexCore.RestoreObject_From_File(file, false);
                if (o == null)
                    continue;
                shapes.Insert(Math.Min(at[i], shapes.Count), o);
                o.InitObject();
            }
            // A restored object is a new instance; magnetic children find their parent by ID.
            foreach (IObject o in shapes)
                if (o.MagneticParent != null)
                    o.MagneticParent = shapes[o.MagneticParent.ID] ?? o.MagneticParent;
            Done(objs, repaint, false);
        }

        private void Apply(List<IObject> objs, object[][] states, bool repaint)
        {
            List<IObject> live = new List<IObject>();
            for (int i = 0; i < objs.Count; i++)
            {
                IObject o = CV.DrawVar.CurrentBoard.ShapeList[objs[i].ID];
                if (o == null)
                    continue;
                SetState(o, states[i]);
                live.Add(o);
            }
            Done(live, repaint, true);
        }

        private void Done(List<IObject> objs, bool repaint, bool resized)
        {
            if (!repaint)
                return;
            InvalidateEx();
            if (!objs.Exists(o => o.IsMedia))
                return;
            if (resized)
                CV.s_frmMediaSurface.ResizeFlash(objs);
            CV.s_frmMediaSurface.UpdateMediaOwner();
        }

        private static string RecoverFile(IObject o)
        {
            return CV.RuntimeVar.SystemTempPath + @"\" + o.ID;
        }

        /// <summary>
        /// Keeps bound, rotation and line points from the press (FirstBound, BeforeRotation,
        /// FirstLinePoint) for the drag and its undo step.
        /// </summary>
        private static void Prepare(List<IObject> list)
        {
            foreach (IObject o in list)
            {
                o.FirstBound = o.Bound;
                o.BeforeRotation = o.Rotation;
                CLine line = o as CLine;
                if (line != null && line.LinePoint != null)
                    line.SetFirstLinePoint();
            }
        }

        /// <summary>Bound, rotation and line points: as at the press, or as now.</summary>
        private static object[] State(IObject o, bool before)
        {
            CLine line = o as CLine;
            PointF[] points = line == null ? null : before ? line.FirstLinePoint : line.LinePoint;
            return new object[] { before ? o.FirstBound : o.Bound, before ? o.BeforeRotation : o.Rotation, points == null ? null : points.Clone() };
        }

        private static void SetState(IObject o, object[] state)
        {
            o.Bound = (Rectangle)state[0];
            o.Rotation = (float)state[1];
            CLine line = o as CLine;
            if (line != null && state[2] != null)
                line.LinePoint = (PointF[])((PointF[])state[2]).Clone();
        }

        /// <summary>The objects with, after them, everything magnetically attached to them.</summary>
        private static List<IObject> Family(List<IObject> list)
        {
            List<IObject> all = new List<IObject>(list);
            for (int i = 0; i < all.Count; i++)
                foreach (IObject o in CV.DrawVar.CurrentBoard.ShapeList)
                    if (o.MagneticParent == all[i] && !all.Contains(o))
                        all.Add(o);
            return all;
        }

        #endregion
    }
}
