/*
 * Finishes whatever gesture a left-button release ends on the drawing surface, and chooses the
 * work by the drawing type and selection mode held in CV.DrawVar. It completes moves, resizes,
 * rotations, clones and rubber-band selections, finishes freehand strokes, applies the eraser,
 * adds new lines and shapes, cuts part of the screen into an image, and resizes the spotlight. It
 * reads the board's ShapeList and the StartPoint, BeforePoint and EndPoint fields the form keeps
 * between mouse events. Most edits are recorded through ActionCommand or a hand-built CCommand so
 * they can be undone. The tail of the handler resets IsMouseDown and those points, but several
 * early returns leave that reset out.
 */
namespace ZenraNor
{    
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.Drawing.Drawing2D;

    public partial class frmDrawSurfaceBase : PerPixelAlphaForm
    {
        /// <summary>
        /// Every branch below reads CV.DrawVar.CurrentBoard, so the guards come first. The outer
        /// work runs only in CaptureMode with the left button. The DrawShape branch can call this
        /// method again for the same event after switching the draw type to DrawLine.
        /// </summary>
        public void frmSurface_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {            
            // With no board there is nothing to finish, and every later step dereferences
            // CurrentBoard.
            if (CV.DrawVar.CurrentBoard == null)
                return;

            // When the PBForm instance exists and holds two or more MyCursor entries, the release
            // is ignored, and IsMouseDown and the point fields keep their values.
            if (IXDEVIO.WIB.PBForm.Instance != null && IXDEVIO.WIB.PBForm.Instance.MyCursor.Count >= 2)
                return;
            //Mouse Location
            Point MouseLocation = e.Location;
            // SkipDraw is cleared on every release that passes the guards, even when the button or
            // mode check below then does nothing.
            CV.DrawVar.CurrentBoard.ShapeList.SkipDraw = false;                        
            // Only a left release in capture mode finishes a gesture. The reset of IsMouseDown and
            // the points at the end sits inside this block, so other buttons leave that state
            // untouched.
            if (CV.DrawVar.CaptureMode && e.Button == MouseButtons.Left)
            {                              
                #region Select
                // The selection path branches on SelectMode, then resets it to None. For Flash,
                // video, HTTP and GIF shapes it also passes the release to the shape's own surface
                // form, whatever the mode was.
                if (CV.DrawVar.MyDrawType == DrawVariable.DrawingType.Selection && CV.DrawVar.CaptureMode)
                {
                    // Move mode covers every selected object, not only the current shape, because
                    // a drag moves the whole selection.
                    if (CV.DrawVar.SelectMode == SelectionShapeMode.Move)
                    {
                        // IsDirty is set before the null check, so a move release with no current
                        // shape still marks the board as changed.
                        CV.DrawVar.IsDirty = true;

                        if (CV.DrawVar.CurrentBoard.Shape == null)
                            return;

                        // Moved becomes true when any selected object of unchanged size ends up
                        // away from its FirstBound. It decides whether a MoveShape command is
                        // recorded.
                        bool Moved = false;

                        //Magnetic
                        List<IObject> MagneticList = CV.DrawVar.CurrentBoard.ShapeList.GetMagneticShape();
                        // One offset is taken here and passed to every RectangleInObject test in
                        // the loop, so all objects are tested against the same shift.
                        List<IObject> SelectedList = CV.DrawVar.CurrentBoard.ShapeList.GetSelectedShape();
                        Point MoveVector = ObneVexCore.GetShiftValue();
                        foreach (IObject obj in SelectedList)
                        {
                            // For Office-interop shapes, the live shape is placed at
                            // PowerPointBound, made visible and given the object's rotation.
                            // PowerPointShapeDisplay is switched off.
                            if (obj is CPPShape)
                            {
                                CPPShape shp = (CPPShape)obj;
                                shp.PowerPointShapeDisplay = false;
                                shp.PowerPointShape.Left = shp.PowerPointBound.Left;
                                shp.PowerPointShape.Top = shp.PowerPointBound.Top;
                                shp.PowerPointShape.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;
                                shp.PowerPointShape.Rotation = shp.Rotation;
                            }
                            // Only objects whose size matches FirstBound are treated as moved or
                            // clicked. A resized object skips the click and magnetic steps but
                            // still has ResizePoint cleared and FlickObject called below.
                            if (obj.Bound.Size == obj.FirstBound.Size)
                            {
                                int DeltaX = Math.Abs(obj.Bound.X - obj.FirstBound.X);
                                int DeltaY = Math.Abs(obj.Bound.Y - obj.FirstBound.Y);
                                // Example: an object moved from (100,100) to (103,98) gives DeltaX
                                // 3 and DeltaY 2. Both are under 5, so the release counts as a
                                // click. At (106,100), DeltaX is 6, and the magnetic re-parenting
                                // below runs instead.
                                if (DeltaX < 5 && DeltaY < 5)
                                {
                                    // The border is shown only on the board's current shape, and
                                    // only when it is neither locked in place nor a clone object.
                                    if (!obj.LockInPlace && !obj.CloneObject && CV.DrawVar.CurrentBoard.Shape == obj)
                                        obj.ShowBorder = true;
                                    // The click runs DoLink when the object has Link set without
                                    // LinkCorner, or when both its Name and its ActionCommand are
                                    // non-empty.
                                    if (obj == CV.DrawVar.CurrentBoard.Shape)
                                        if ((obj.Link && !obj.LinkCorner) || (obj.Name != null && obj.Name.Length > 0 && obj.ActionCommand != null && obj.ActionCommand.Length > 0))
                                            ObneVexCore.DoLink(obj);
                                }
                                else
                                {
                                    // An existing magnetic parent is checked first. A deleted
                                    // parent is dropped so no link to a removed shape remains.
                                    if (obj.MagneticParent != null)
                                    {
                                        if (obj.MagneticParent.Deleted)
                                            obj.MagneticParent = null;
                                        else
                                        {
                                            IObject checkobj = obj.MagneticParent;
                                            // The centre uses integer halves. A bound of
                                            // (10,20,50,31) gives the centre (35,35), with the odd
                                            // height truncated.
                                            Point newp = new Point(checkobj.Bound.X + checkobj.Bound.Width / 2, checkobj.Bound.Y + checkobj.Bound.Height / 2);
                                            Rectangle r = Utilities.GetRotatedBounds(checkobj.Bound, newp, checkobj.Rotation);
                                            if (checkobj.RectangleInObject(r, MoveVector))
                                                obj.MagneticParent = null;
                                        }
                                    }
                                    // The first magnetic shape, in GetMagneticShape order, that
                                    // accepts the object's rotated bounds and sits at a lower
                                    // ShapeList index becomes the new parent. The break stops the
                                    // search there. If none matches, the parent kept from the step
                                    // above stays.
                                    foreach (IObject SourceObject in MagneticList)
                                    {
                                        if (SourceObject != obj)
                                        {
                                            Point newp = new Point(obj.Bound.X + obj.Bound.Width / 2, obj.Bound.Y + obj.Bound.Height / 2);
                                            Rectangle ro = Utilities.GetRotatedBounds(obj.Bound, newp, obj.Rotation);

                                            if (SourceObject.RectangleInObject(ro, MoveVector))
                                            {
                                                // Example: a source at index 2 and the moving object
                                                // at index 5 pass the IDChild > IDParent test. With
                                                // the object at index 1, that source is skipped and
                                                // the search goes on.
                                                int IDParent = CV.DrawVar.CurrentBoard.ShapeList.GetShapeIndex(SourceObject);
                                                int IDChild = CV.DrawVar.CurrentBoard.ShapeList.GetShapeIndex(obj);
                                                if (IDChild > IDParent)
                                                {
                                                    obj.MagneticParent = SourceObject;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                // Any nonzero displacement counts, including the under-5 click
                                // case. A 3-pixel nudge still records a MoveShape command below.
                                if (DeltaX != 0 || DeltaY != 0)
                                    Moved = true;
                           }
                           // This runs for every selected object, resized or not. FlickObject gets
                           // the current shape, the mode and the BeforePoint and EndPoint saved
                           // during the drag.
                           obj.ResizePoint = 0;
                           ObneVexCore.FlickObject(CV.DrawVar.CurrentBoard.Shape, obj, CV.DrawVar.SelectMode, BeforePoint, EndPoint);
                        }                        

                        // When the static collision flag on RFReceiveForm is set, the selection
                        // goes to DragDropObject together with the current shape.
                        if (RFReceiveForm.collision)
                            CV.DrawVar.CurrentBoard.ShapeList.DragDropObject(CV.DrawVar.CurrentBoard.Shape, SelectedList);
                     
                        // When the left-bottom menu is expanded, a drop on a fish-eye item hands
                        // off to DragObject and returns at once. That return skips the trash test,
                        // the move command, the SelectMode reset and the point reset.
                        if (!CV.s_frmLeftBottomMenu.IsCollapse)
                        {
                            Point FEMouse = MouseLocation;
                            // The shift maps the menu's top edge to Y = 0. With a screen area 1080
                            // high and a menu 200 high, Y drops by 880, so a release at Y 950
                            // becomes 70 inside the menu.
                            FEMouse.Y -= (Utilities.ScreenArea.Height - CV.s_frmFishEyeMenu.Height);
                            CFishEyeItem feItem = CV.s_frmFishEyeMenu.FishEyeList.GetFishEyeItem(FEMouse);
                            // DragItem is assigned even when no item is hit, so a miss clears any
                            // earlier drag item.
                            CV.DragVar.DragItem = feItem;
                            if (feItem != null)
                            {
                                autopaste = true;
                                ObneVexCore.DragObject(); //in board area
                                return;
                            }                            
                        }
                    
                        // A release inside the trash form's bounds deletes the selection instead
                        // of moving it, and changes the trash face back.
                        if (CV.s_frmTrash.Bounds.Contains(MouseLocation))
                        {
                            CV.s_frmTrash.ChangeFace(false);

                            #region Filter Child Shape

                            SelectedList = CV.DrawVar.CurrentBoard.ShapeList.GetFilterShape(SelectedList, true, true); 

                            // The loop tests Count on every pass, so children appended here are
                            // visited in turn. A magnetic child pulls in its own children, to any
                            // depth. The Contains check stops duplicates and keeps the list from
                            // growing without end.
                            for (int i = 0; i < SelectedList.Count; i++)
                            {
                                IObject obj = SelectedList[i];
                                if (obj.Magnetic)
                                {
                                    foreach (IObject child in CV.DrawVar.CurrentBoard.ShapeList)
                                    {
                                        if (child.MagneticParent == obj)
                                            if (!SelectedList.Contains(child))
                                                SelectedList.Add(child);
                                    }
                                }
                            }

                            #endregion

                            // The trash command is run here with Do(true). The MoveShape branch
                            // below only records its command.
                            CCommand command = ActionCommand(ActionType.TrashShape, SelectedList, null);
                            command.Do(true);
                        }
                        else
                        {
                            // The move command is not run, because the objects' Bound values
                            // already differ from FirstBound. Recording the command makes the move
                            // undoable.
                            if (Moved)
                            {
                                SelectedList = CV.DrawVar.CurrentBoard.ShapeList.GetFilterShape(SelectedList, true, true);                                
                                ActionCommand(ActionType.MoveShape, SelectedList, null);
                            }
                            InvalidateEx();
                            // ResizeFlash gets the selection, filtered only when Moved was true.
                            CV.s_frmMediaSurface.ResizeFlash(SelectedList);
                        }
                    }
                    else if (CV.DrawVar.SelectMode == SelectionShapeMode.Resize)
                    {
                        // Resize mode acts on the board's current shape only. Any other selected
                        // objects are not recorded.
                        CV.DrawVar.IsDirty = true;
                        if (CV.DrawVar.CurrentBoard.Shape == null)
                            return;

                        //Update PowerPoint
                        if (CV.DrawVar.CurrentBoard.Shape is CPPShape)
                        {
                            CPPShape ppShape = (CPPShape)CV.DrawVar.CurrentBoard.Shape;
                            ppShape.PowerPointShapeDisplay = false;
                            ppShape.PowerPointShape.Width = ppShape.PowerPointBound.Width;
                            ppShape.PowerPointShape.Height = ppShape.PowerPointBound.Height;
                            ppShape.PowerPointShape.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;

                            if (CV.ProjectVar.DocumentObject != null)
                                CV.ProjectVar.DocumentObject.CheckTextBox(ppShape);

                            ppShape.PowerPointShape.Rotation = ppShape.Rotation;

                            InvalidateEx();
                        }
                            
                            // ResizeShape is recorded for every shape type, before the
                            // type-specific fix-ups below. A text-box refresh or a line nudge
                            // happens after the command has captured the shape.
                            List<IObject> list = new List<IObject>();
                            list.Add(CV.DrawVar.CurrentBoard.Shape);
                            ActionCommand(ActionType.ResizeShape, list, null);                                                
                      

                        // A resized text box is refreshed on the text surface without the flag
                        // set, and the board is repainted.
                        if (CV.DrawVar.CurrentBoard.Shape is CTextBox)
                        {
                            CTextBox tb = (CTextBox)CV.DrawVar.CurrentBoard.Shape;
                            CV.s_frmTextSurface.UpdateShape(tb, false);
                            InvalidateEx();
                        }
                        else if (CV.DrawVar.CurrentBoard.Shape is CLine)
                        {                            
                            // A line resized to zero length gets its second point moved 1 pixel
                            // right. Both ends at (40,60) become (40,60) and (41,60), so the line
                            // never has equal end points.
                            CLine line = CV.DrawVar.CurrentBoard.Shape as CLine;
                            if (line.LinePoint[0] == line.LinePoint[1])
                                line.LinePoint[1].X += 1;
                        }
                    }
                    else if (CV.DrawVar.SelectMode == SelectionShapeMode.Rotate)
                    {
                        // Rotate mode records one RotateShape command for the whole selection,
                        // then updates each object. An Office-interop object is shown again with
                        // its new rotation, and FlickObject runs for every object.
                        CV.DrawVar.IsDirty = true;
                        List<IObject> list = CV.DrawVar.CurrentBoard.ShapeList.GetSelectedShape();                        
                        ActionCommand(ActionType.RotateShape, list, null);                            
                        foreach(IObject obj in list)
                        {
                            if (obj is CPPShape)
                            {
                                CPPShape ppShape = (CPPShape)obj;
                                ppShape.PowerPointShapeDisplay = false;                                
                                ppShape.PowerPointShape.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;
                                ppShape.PowerPointShape.Rotation = ppShape.Rotation;                                
                            }
                            ObneVexCore.FlickObject(CV.DrawVar.CurrentBoard.Shape, obj, CV.DrawVar.SelectMode, BeforePoint, EndPoint);                            
                        }
                        // The null check comes after the loop. With no current shape, the loop
                        // still runs FlickObject, but the repaint is skipped, along with the
                        // SelectMode and point resets.
                        if (CV.DrawVar.CurrentBoard.Shape == null)
                            return;

                        InvalidateEx();
                    }
                    else if (CV.DrawVar.SelectMode == SelectionShapeMode.Clone)
                    {
                        // In clone mode the current shape is the dragged copy, and CloneShape is
                        // the object it was copied from.
                        CV.DrawVar.IsDirty = true;
                        if (CV.DrawVar.CurrentBoard.Shape == null)
                            return;

                        IObject obj = CV.DrawVar.CurrentBoard.Shape;

                        int DeltaX = Math.Abs(obj.Bound.X - obj.FirstBound.X);
                        int DeltaY = Math.Abs(obj.Bound.Y - obj.FirstBound.Y);
                        // The clone threshold is 20 pixels, larger than the 5 used for moves. A
                        // copy dragged 15 right and 5 down is thrown away: it is disposed and the
                        // source is selected instead. A copy dragged 25 right is kept.
                        if (DeltaX < 20 && DeltaY < 20)
                        {
                            CV.DrawVar.CurrentBoard.CloneShape.Selected = true;
                            CV.DrawVar.CurrentBoard.CloneShape.ShowBorder = true;
                            CV.DrawVar.CurrentBoard.Shape.Dispose();                            
                            CV.DrawVar.CurrentBoard.Shape = null;                            
                        }
                        else
                        {                            
                            // The copy is added to ShapeList before the magnetic search, so
                            // GetShapeIndex can find it for the index comparison.
                            CV.DrawVar.CurrentBoard.ShapeList.Add(obj);

                            //Magnetic
                            Point MoveVector = ObneVexCore.GetShiftValue();
                            List<IObject> MagneticList = CV.DrawVar.CurrentBoard.ShapeList.GetMagneticShape();
                            // This search runs from last to first, unlike the move branch. Among
                            // several matching magnetic shapes, the latest one in GetMagneticShape
                            // order becomes the parent, provided its index is below the copy's.
                            for (int i = MagneticList.Count - 1; i >= 0; i--)
                            {
                                IObject SourceObject = MagneticList[i];
                                if (SourceObject != obj)
                                {                                    
                                    Point newp = new Point(obj.Bound.X + obj.Bound.Width / 2, obj.Bound.Y + obj.Bound.Height / 2);
                                    Rectangle ro = Utilities.GetRotatedBounds(obj.Bound, newp, obj.Rotation);
                                    if (SourceObject.RectangleInObject(ro, MoveVector))
                                    {
                                        int IDParent = CV.DrawVar.CurrentBoard.ShapeList.GetShapeIndex(SourceObject);
                                        int IDChild = CV.DrawVar.CurrentBoard.ShapeList.GetShapeIndex(obj);
                                        if (IDChild > IDParent)
                                        {
                                            obj.MagneticParent = SourceObject;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        InvalidateEx();
                    }
                    else if (CV.DrawVar.SelectMode == SelectionShapeMode.Pointer)
                    {
                        // Pointer mode with no current shape is a rubber-band selection. The band
                        // is copied, then cleared and repainted away before the copy is used.
                        if (CV.DrawVar.CurrentBoard.Shape == null)
                        {
                            //Area Select
                            Rectangle newRectangle = CV.s_frmSelectionSurface.FocusRectangle;
                            CV.s_frmSelectionSurface.FocusRectangle = Rectangle.Empty;
                            CV.s_frmSelectionSurface.Invalidate();//The green outline surface is cleared
                            if (newRectangle != Rectangle.Empty)
                            {
                                List<IObject> list = CV.DrawVar.CurrentBoard.ShapeList.SelectInRectangle(newRectangle, ObneVexCore.GetShiftValue());
                                foreach (IObject obj in list)
                                {
                                    // A band under 30 pixels in both width and height counts as a
                                    // click, so it selects even objects locked in place. Larger
                                    // bands skip locked ones. A 20×40 band is not a click, because
                                    // its height reaches 30.
                                    if (newRectangle.Width < 30 && newRectangle.Height < 30)/*It is really selected object serving as the single selection and click the select from the GIF object is selected, then move
                                        desired to move the GIF when the lock is set to may not be applied to the cloning properly and blocked from failing to locked*/
                                    {
                                        obj.Selected = true;
                                        obj.ShowBorder = true;
                                    }
                                    else if (!obj.LockInPlace)
                                    {
                                            obj.Selected = true;
                                            obj.ShowBorder = true;
                                    }
                                }
                                // The first hit becomes the current shape, and MultiSelectShape is
                                // set, whenever the list is non-empty. This happens even when
                                // every hit was locked and left unselected.
                                if (list.Count > 0)
                                {
                                    CV.DrawVar.CurrentBoard.Shape = list[0];
                                    MultiSelectShape = true;
                                }

                                // Two or more hits show the quick-group form at the first hit's
                                // location. The form is created on first use and owned by the
                                // right fish-eye menu, and it is shown only when
                                // CheckVersionMethod allows it. Fewer hits, or an empty band, hide
                                // it.
                                if (list.Count > 1)
                                {
                                    if (CV.s_frmQuickGroup == null)
                                    {
                                        CV.s_frmQuickGroup = new frmQuickGroup();
                                        CV.s_frmQuickGroup.Owner = CV.s_frmFishEyeRightMenu;
                                    }

                                    CV.s_frmQuickGroup.Location = list[0].Bound.Location;
                                    if (Utilities.CheckVersionMethod("frmQuickGroup"))
                                        CV.s_frmQuickGroup.Show();
                                }
                                else
                                {
                                    if (CV.s_frmQuickGroup != null)
                                        CV.s_frmQuickGroup.Hide();                                    
                                }
                                InvalidateEx();
                            }
                            else
                            {
                                if (CV.s_frmQuickGroup != null)
                                    CV.s_frmQuickGroup.Hide();                                    
                            }
                        }
                        else
                        {
                            // Pointer mode with a current shape handles a band the same way. The
                            // band is cleared and repainted away before the saved copy is used.
                            Rectangle newRectangle = CV.s_frmSelectionSurface.FocusRectangle;
                            CV.s_frmSelectionSurface.FocusRectangle = Rectangle.Empty;
                            CV.s_frmSelectionSurface.Invalidate();//The green outline surface is cleared
                            if (newRectangle != Rectangle.Empty)
                            {
                                int SelectLength = 0;
                                List<IObject> list = CV.DrawVar.CurrentBoard.ShapeList.SelectInRectangle(newRectangle, ObneVexCore.GetShiftValue());                                
                                foreach (IObject obj in list)
                                {
                                    // In a click-sized band, the current shape can run its link
                                    // before being selected, and locked objects are selected too.
                                    // In a larger band, locked and clone objects are skipped with
                                    // continue, so SelectLength counts only the objects actually
                                    // selected.
                                    if (newRectangle.Width < 30 && newRectangle.Height < 30)/*It is really selected object serving as the single selection and click the select from the GIF object is selected, then move
                                        desired to move the GIF when the lock is set to may not be applied to the cloning properly and blocked from failing to locked*/
                                    {
                                        if (obj == CV.DrawVar.CurrentBoard.Shape)
                                        {
                                            if ((obj.Link && !obj.LinkCorner) || (obj.Name != null && obj.Name.Length > 0 && obj.ActionCommand != null && obj.ActionCommand.Length > 0))
                                                ObneVexCore.DoLink(CV.DrawVar.CurrentBoard.Shape);
                                        }
                                    }
                                    else if (obj.LockInPlace || obj.CloneObject)
                                        continue;

                                    obj.Selected = true;
                                    obj.ShowBorder = true;
                                    SelectLength++;
                                }
                                // Unlike the branch above, the current shape and MultiSelectShape
                                // change only when at least one object was selected.
                                if (SelectLength > 0)
                                {
                                    CV.DrawVar.CurrentBoard.Shape = list[0];
                                    MultiSelectShape = true;
                                }
                                InvalidateEx();
                            }
                            else
                            {
                                // No band means a plain click on the current shape. Math.Abs makes
                                // DeltaX non-negative, so the test passes only when the shape did
                                // not move at all. This is stricter than the 5-pixel tolerance in
                                // move mode.
                                int DeltaX = Math.Abs(CV.DrawVar.CurrentBoard.Shape.Bound.X - CV.DrawVar.CurrentBoard.Shape.FirstBound.X);
                                int DeltaY = Math.Abs(CV.DrawVar.CurrentBoard.Shape.Bound.Y - CV.DrawVar.CurrentBoard.Shape.FirstBound.Y);
                                if (DeltaX <= 0 && DeltaY == 0)
                                {
                                    CV.DrawVar.CurrentBoard.Shape.Selected = true;
                                    CV.DrawVar.CurrentBoard.Shape.ShowBorder = true;

                                    IObject obj = CV.DrawVar.CurrentBoard.Shape;
                                    if (obj == CV.DrawVar.CurrentBoard.Shape)
                                    {
                                        if ((obj.Link && !obj.LinkCorner) || (obj.Name != null && obj.Name.Length > 0 && obj.ActionCommand != null && obj.ActionCommand.Length > 0))
                                            ObneVexCore.DoLink(CV.DrawVar.CurrentBoard.Shape);
                                    }

                                    InvalidateEx();
                                }
                            }
                        }                        
                    }                    
                    // SelectMode returns to None after any selection branch that did not return
                    // early. The early returns for a missing shape, and the fish-eye drop, leave
                    // the mode as it was.
                    CV.DrawVar.SelectMode = SelectionShapeMode.None;

                    // The release is passed to the surface form of Flash, video, HTTP or GIF
                    // shapes that are not deleted. Any exception from these calls is caught and
                    // ignored, so the formatter update and point reset below still run.
                    if (CV.DrawVar.CurrentBoard.Shape != null && !CV.DrawVar.CurrentBoard.Shape.Deleted)
                    {
                        try
                        {
                            if (CV.DrawVar.CurrentBoard.Shape is CFlash)
                            {
                                CFlash Flash = (CFlash)CV.DrawVar.CurrentBoard.Shape;
                                if (Flash.FlashSurfaceForm != null)
                                    Flash.FlashSurfaceForm.SetMouseDown(e);
                            }
                            else if (CV.DrawVar.CurrentBoard.Shape is CVideo)
                            {
                                CVideo Video = (CVideo)CV.DrawVar.CurrentBoard.Shape;
                                if (Video.VideoSurfaceForm != null)
                                    Video.VideoSurfaceForm.SetMouseDown(e);
                            }
                            else if (CV.DrawVar.CurrentBoard.Shape is CHttp)
                            {
                                // An HTTP shape gets the release only when CalcDistant between
                                // StartPoint and the release point is under 10. A longer drag is
                                // not passed on as a click.
                                double dist = Utilities.CalcDistant(StartPoint, MouseLocation);
                                if (dist < 10)
                                {
                                    CHttp Http = (CHttp)CV.DrawVar.CurrentBoard.Shape;
                                    if (Http.HttpSurfaceForm != null)
                                    {                                        
                                        Http.HttpSurfaceForm.SetMouseDown(e);
                                    }
                                }
                            }
                            else if (CV.DrawVar.CurrentBoard.Shape is CGif)
                            {
                                CGif Gif = (CGif)CV.DrawVar.CurrentBoard.Shape;
                                if (Gif.GifSurfaceForm != null)
                                    Gif.GifSurfaceForm.SetMouseDown(e);
                            }
                        }
                        catch
                        {

                        }
                    }
                }
                #endregion              
                #region FreeHand
                // This is a new if, not an else if, so the Eraser, DrawLine, DrawShape and Cut
                // branches below hang off this FreeHand test. The multi-touch and missing-stroke
                // returns skip the final reset.
                if (CV.DrawVar.MyDrawType == DrawVariable.DrawingType.FreeHand)
                {
                    if (TouchManager.MultiTouchOnOff)
                        return;

                    if (CV.DrawVar.CurrentBoard.Stroke == null)
                        return;

                        CV.DrawVar.IsDirty = true;
                       
                        // The stroke is shifted before its end is drawn and before it is buffered,
                        // so the buffered copy holds the shifted points.
                        ObneVexCore.ShiftObject(CV.DrawVar.CurrentBoard.Stroke);

                        #region Normal
                        // A normal stroke with a single point gets a second point 1 pixel down and
                        // right of it, so a tap leaves a visible dot. A last point of (50,50) adds
                        // (51,51).
                        if (!CV.DrawVar.CurrentBoard.Stroke.UsePattern)
                        {
                            if (CV.DrawVar.CurrentBoard.Stroke.Count < 2)
                            {
                                PointF p = CV.DrawVar.CurrentBoard.Stroke.StrokePoints[CV.DrawVar.CurrentBoard.Stroke.Count - 1].Point;
                                CPoint last = new CPoint(p.X + 1, p.Y + 1);
                                CV.DrawVar.CurrentBoard.Stroke.AddPoint(last);

                                CV.DrawVar.CurrentBoard.Stroke.drawQuickPoint(CV.s_frmSelectionSurface.bz_drawingSurface, null, null);
                            }
                            else
                            {
                                // Strokes longer than two points, when the idea pen is off, get a
                                // final point just past the release position. A release at
                                // (200,120) adds (201,121). A stroke of exactly two points gets no
                                // extra point.
                                if (CV.DrawVar.CurrentBoard.Stroke.Count > 2 && !CV.DrawVar.CurrentBoard.Stroke.UseIdeaPen)
                                {
                                    CPoint last = new CPoint(MouseLocation.X + 1, MouseLocation.Y + 1);
                                    CV.DrawVar.CurrentBoard.Stroke.AddPoint(last);
                                    CV.DrawVar.CurrentBoard.Stroke.drawQuickPoint(CV.s_frmSelectionSurface.bz_drawingSurface, null, null);
                                }
                            }

                            // The stroke is stamped with Environment.TickCount, its end cap is
                            // drawn at the last index, and it moves from the board into
                            // StrokeBuffer. Clearing Board.Stroke makes the next press start a new
                            // stroke.
                            CV.DrawVar.CurrentBoard.Stroke.ticks = Environment.TickCount;                            
                            CV.DrawVar.CurrentBoard.Stroke.drawQuickEndPoint(CV.s_frmSelectionSurface.bz_drawingSurface, CV.DrawVar.CurrentBoard.Stroke.Count - 1);
                            CV.DrawVar.CurrentBoard.ShapeList.StrokeBuffer.Add(CV.DrawVar.CurrentBoard.Stroke);                            
                            CV.DrawVar.CurrentBoard.Stroke = null;                            
                            // Without layered windows the live ink is not seen, so the stroke goes on the board now.
                            if (!PerPixelAlphaForm.Layered)
                                ObneVexCore.FreeHandCore();
                        }
                        #endregion
                        #region UsePattern
                        else
                        {
                            // A pattern stroke gets the same single-point padding. UpdateImage
                            // then decides its fate: on success the stroke is buffered and
                            // FreeHandCore runs whatever the window mode, and on failure the
                            // stroke is disposed. In both cases Board.Stroke is cleared.
                            if (CV.DrawVar.CurrentBoard.Stroke.Count < 2)
                            {
                                PointF p = CV.DrawVar.CurrentBoard.Stroke.StrokePoints[CV.DrawVar.CurrentBoard.Stroke.Count - 1].Point;
                                CPoint last = new CPoint(p.X + 1, p.Y + 1);
                                CV.DrawVar.CurrentBoard.Stroke.AddPoint(last);
                            }

                            CV.DrawVar.CurrentBoard.Stroke.drawQuickEndPoint(CV.s_frmSelectionSurface.bz_drawingSurface);                            
                            if (CV.DrawVar.CurrentBoard.Stroke.UpdateImage(Rectangle.Empty))
                            {
                                CV.DrawVar.CurrentBoard.ShapeList.StrokeBuffer.Add(CV.DrawVar.CurrentBoard.Stroke);
                                ObneVexCore.FreeHandCore();                            
                            }
                            else
                                CV.DrawVar.CurrentBoard.Stroke.Dispose();

                            CV.DrawVar.CurrentBoard.Stroke = null;
                        }
                        #endregion
                }
                #endregion
                #region Eraser
                else if (CV.DrawVar.MyDrawType == DrawVariable.DrawingType.Eraser)
                {
                    // The eraser builds, for each object it touched, a list of erase rectangles in
                    // that object's own coordinates. Deleted, locked and clone objects are never
                    // erased.
                    CV.DrawVar.IsDirty = true;
                    List<IObject> SelectList = new List<IObject>();
                    List<List<EraseRectangle>> NewList = new List<List<EraseRectangle>>();
                    List<List<EraseRectangle>> OldList = new List<List<EraseRectangle>>();
                    
                    Point Offset = ObneVexCore.GetShiftValue();                    
                    Rectangle MyBound = CV.s_frmDrawSurface.ClientRectangle;
                    foreach (IObject obj in CV.DrawVar.CurrentBoard.ShapeList.GetAllShape())
                    {
                        if (!obj.Deleted && !obj.LockInPlace && !obj.CloneObject)
                        {
                            List<EraseRectangle> ErasePath = new List<EraseRectangle>();
                            foreach (Rectangle rectangle in CV.DrawVar.CurrentEraser.EraserPath)
                            {
                                if (obj.RectangleInObject(rectangle, Offset))
                                {                                    
                                    // Each eraser sample's centre is rotated into the object's
                                    // frame and made relative to its bound. If RotateMousePointer
                                    // returns (100,100) for a sample at (90,90,20,20), and the
                                    // bound starts at (80,70), the local centre is (20,30). With a
                                    // radius of 10, the local rectangle is (10,20,20,20).
                                    Point p = rectangle.Location;
                                    p.X = p.X + (rectangle.Width / 2);
                                    p.Y = p.Y + (rectangle.Height / 2);
                                    PointF newpoint = Utilities.RotateMousePointer(p, MyBound, (RectangleF)obj.Bound, obj.Rotation);
                                    p = Point.Ceiling(newpoint);
                                    p.X = p.X - obj.Bound.X;
                                    p.Y = p.Y - obj.Bound.Y;
                                    
                                    int Radius = rectangle.Width / 2;
                                    Rectangle SelectRectangle = new Rectangle(p.X - Radius, p.Y - Radius, Radius * 2, Radius * 2);
                                    EraseRectangle er;
                                    er.Bound = SelectRectangle;
                                    er.Rotation = obj.Rotation;

                                    // EraseRectangle is a struct, so Contains compares values.
                                    // Samples that land on the same local rectangle with the same
                                    // rotation are stored once.
                                    if(!ErasePath.Contains(er))
                                        ErasePath.Add(er);
                                }
                            }
                            if (ErasePath.Count > 0)
                            {
                                IObject AddObject = obj;

                                // A CShape is turned into a bitmap CImage at the same list index
                                // before it is erased. The image's corner is set 10 pixels above
                                // and left of the shape's bound, and every erase rectangle moves
                                // 10 right and down to match. A shape at (200,150) gives an image
                                // at (190,140), and a local rect at (30,40) becomes (40,50).
                                if (AddObject is CShape)
                                {
                                    Bitmap bmp = ObneVexCore.ObjectToBitmap(AddObject, false);
                                    Point cpos = AddObject.Bound.Location;
                                    cpos.X -= 10;
                                    cpos.Y -= 10;
                                    CImage img = new CImage(bmp, cpos, new Point(cpos.X + bmp.Width, cpos.Y + bmp.Height));
                                    img.Rotation = AddObject.Rotation;
                                    int index = CV.DrawVar.CurrentBoard.ShapeList.FindIndex(AddObject);
                                    CV.DrawVar.CurrentBoard.ShapeList.DeleteShape(AddObject);
                                    CV.DrawVar.CurrentBoard.ShapeList.Insert(index, img);
                                    // Replacing the shape clears the board's whole undo history,
                                    // so earlier commands cannot be undone after a shape has been
                                    // converted.
                                    CV.DrawVar.CurrentBoard.CommandManager.ClearAll();

                                    AddObject = img;

                                    for (int i = 0; i < ErasePath.Count; i++)
                                    {
                                        EraseRectangle rectangle = ErasePath[i];
                                        rectangle.Bound.X += 10;
                                        rectangle.Bound.Y += 10;
                                        ErasePath[i] = rectangle;
                                    }
                                }

                                SelectList.Add(AddObject);
                                NewList.Add(ErasePath);
                                // The object's current ErasePath is copied for undo, because the
                                // redo step appends to the live list.
                                List<EraseRectangle> CopyErasePath = new List<EraseRectangle>(AddObject.ErasePath);
                                OldList.Add(CopyErasePath);
                            }
                        }
                    }
                    if (SelectList.Count > 0)
                    {
                        // The three lists are kept in the command's Tag in parallel: entry i of
                        // each new and old list belongs to the i-th object. Objects are found
                        // again by ID in the current ShapeList each time the command runs.
                        CCommand command = new CCommand();
                        Dictionary<string, object> Tags = new Dictionary<string, object>();
                        Tags.Add("SelectionShape", SelectList);
                        Tags.Add("New_EraserPath_List", NewList);
                        Tags.Add("Old_EraserPath_List", OldList);
                        command.Tag = Tags;
                        // Redo appends the stored rectangles to the object's ErasePath, rebuilds
                        // it with RecoverEraser, then applies DoEraser. Objects that DoEraser
                        // reports as deleted are removed through a DeleteShape command, which runs
                        // at once.
                        command.DoOperation = delegate(bool repaint)
                        {
                            Dictionary<string, object> tags = (Dictionary<string, object>)command.Tag;
                            List<IObject> SelecteList = (List<IObject>)tags["SelectionShape"];
                            List<List<EraseRectangle>> NewErasePathList = (List<List<EraseRectangle>>)tags["New_EraserPath_List"];
                            List<List<EraseRectangle>> OldErasePathList = (List<List<EraseRectangle>>)tags["Old_EraserPath_List"];

                            int index = 0;
                            List<IObject> delList = new List<IObject>();
                            foreach (IObject obj in SelecteList)
                            {
                                IObject My_Obj = CV.DrawVar.CurrentBoard.ShapeList[obj.ID];
                                if (My_Obj != null)
                                {
                                    List<EraseRectangle> NewErasePath = new List<EraseRectangle>(NewErasePathList[index]);
                                    My_Obj.ErasePath.AddRange(NewErasePath);
                                    My_Obj.RecoverEraser();
                                    bool Deleted = My_Obj.DoEraser();
                                    if (Deleted)
                                        delList.Add(My_Obj);
                                    index++;
                                }
                            }
                            if (delList.Count > 0)
                            {
                                CCommand cmd = ActionCommand(ActionType.DeleteShape, delList, null);
                                cmd.Do(true);
                            }
                        };
                        // Undo replaces ErasePath with a fresh copy of the saved path, so repeated
                        // undo and redo never share a list with the Tag. It reapplies the eraser
                        // and deletes any object left empty in the same way.
                        command.UndoOperation = delegate(bool repaint)
                        {
                            Dictionary<string, object> tags = (Dictionary<string, object>)command.Tag;
                            List<IObject> SelecteList = (List<IObject>)tags["SelectionShape"];
                            List<List<EraseRectangle>> NewErasePathList = (List<List<EraseRectangle>>)tags["New_EraserPath_List"];
                            List<List<EraseRectangle>> OldErasePathList = (List<List<EraseRectangle>>)tags["Old_EraserPath_List"];

                            int index = 0;
                            List<IObject> delList = new List<IObject>();
                            foreach (IObject obj in SelecteList)
                            {
                                IObject My_Obj = CV.DrawVar.CurrentBoard.ShapeList[obj.ID];
                                if (My_Obj != null)
                                {
                                    List<EraseRectangle> OldErasePath = new List<EraseRectangle>(OldErasePathList[index]);
                                    My_Obj.ErasePath = OldErasePath;
                                    My_Obj.RecoverEraser();
                                    bool Deleted = My_Obj.DoEraser();
                                    if (Deleted)
                                        delList.Add(My_Obj);
                                    index++;
                                }
                            }
                            if (delList.Count > 0)
                            {
                                CCommand cmd = ActionCommand(ActionType.DeleteShape, delList, null);
                                cmd.Do(true);
                            }
                        };
                        // The command is registered before Do(false) applies the erasing, so the
                        // step is already undoable once it takes effect.
                        CV.DrawVar.CurrentBoard.CommandManager.AddNewCommand(command);
                        command.Do(false);
                    }
                    InvalidateEx();
                }
                #endregion
                #region DrawLine
                else if (CV.DrawVar.MyDrawType == DrawVariable.DrawingType.DrawLine)
                {
                    // DrawLine expects the current shape to be a CLine, and the cast fails on
                    // anything else. A line with at least two points is kept. Otherwise the
                    // unfinished shape is disposed and cleared.
                    CV.DrawVar.IsDirty = true;
                    if (CV.DrawVar.CurrentBoard.Shape == null)
                        return;
                    CLine line = (CLine)CV.DrawVar.CurrentBoard.Shape;
                    if (line.LinePoint != null && line.LinePoint.Length >= 2)
                    {
                        // A zero-length line gets a 1-pixel horizontal length, as in resize mode.
                        // The new line is then shifted, added and magnetised, and selected as the
                        // only shape before AddShape is recorded.
                        if (line.LinePoint[0] == line.LinePoint[1])
                            line.LinePoint[1].X += 1;

                        ObneVexCore.ShiftObject(line);
                        CV.DrawVar.CurrentBoard.ShapeList.Add(line);
                        CV.DrawVar.CurrentBoard.ShapeList.DoMagnetic(line);
                        CV.DrawVar.CurrentBoard.ShapeList.UnSelectedAll();                        
                        CV.DrawVar.CurrentBoard.Shape = line;
                        CV.DrawVar.CurrentBoard.Shape.Selected = true;
                        CV.DrawVar.CurrentBoard.Shape.ShowBorder = true;                        
                        InvalidateEx();
                        ActionCommand(ActionType.AddShape, line, null);
                    }
                    else
                    {
                        CV.DrawVar.CurrentBoard.Shape.Dispose();
                        CV.DrawVar.CurrentBoard.Shape = null;
                    }
                }
                #endregion
                #region DrawShape
                else if (CV.DrawVar.MyDrawType == DrawVariable.DrawingType.DrawShape)
                {
                    CV.DrawVar.IsDirty = true;
                    if (CV.DrawVar.CurrentBoard.Shape == null)
                        return;

                    // QuickEnd decides whether the drawn shape is kept. A failed shape is
                    // disposed, and the toolbar returns to Pointer either way.
                    if ((CV.DrawVar.CurrentBoard.Shape as CShape).QuickEnd())
                    {
                        // A Line-type shape is rebuilt as a CLine from StartPoint to EndPoint with
                        // the formatter's pen. The draw type switches to DrawLine and this handler
                        // runs again, so the DrawLine branch adds the line. The return avoids a
                        // second reset here, because the inner call does it.
                        if ((CV.DrawVar.CurrentBoard.Shape as CShape).MyShapeType == CShape.ShapeType.Line)
                        {
                            CLine line = new CLine(CLine.LineType.Line, Point.Empty, Point.Empty);
                            line.UpdatePen(CV.s_frmFormatter.ShapeBorderColor, CV.s_frmFormatter.ShapeFillColor,
                                CV.s_frmFormatter.ShapeBold, CV.s_frmFormatter.ShapeAlpha, CV.s_frmFormatter.ShapeDashStyle,
                                CV.s_frmFormatter.ShapeLineCapStart, CV.s_frmFormatter.ShapeLineCapEnd);
                            int x = StartPoint.X;
                            int y = StartPoint.Y;
                            int x1 = EndPoint.X;
                            int y1 = EndPoint.Y;
                            // FromLTRB keeps the drag direction as a signed size. A start of
                            // (50,80) and an end of (20,30) give X 50, Y 80, width -30 and height
                            // -50.
                            Rectangle ShapeBound = Rectangle.FromLTRB(x, y, x1, y1);
                            line.Bound = ShapeBound;
                            line.UpdateLinePoint();
                            CV.DrawVar.CurrentBoard.Shape = line;
                            CV.DrawVar.MyDrawType = DrawVariable.DrawingType.DrawLine;
                            frmSurface_MouseUp(sender, e);
                            return;
                        }

                        // Other shapes are shifted, added, magnetised and initialised, then
                        // selected as the only shape. The toolbar switches back to Pointer before
                        // AddShape is recorded.
                        ObneVexCore.ShiftObject(CV.DrawVar.CurrentBoard.Shape);
                        CV.DrawVar.CurrentBoard.ShapeList.Add(CV.DrawVar.CurrentBoard.Shape);                        
                        CV.DrawVar.CurrentBoard.ShapeList.DoMagnetic(CV.DrawVar.CurrentBoard.Shape);
                        CV.DrawVar.CurrentBoard.Shape.InitObject();
                        CV.DrawVar.CurrentBoard.ShapeList.UnSelectedAll();
                        CV.DrawVar.CurrentBoard.Shape.Selected = true;
                        CV.DrawVar.CurrentBoard.Shape.ShowBorder = true;
                        CV.s_frmFishEyeMenu.ButtonBaseClick("Pointer");
                        InvalidateEx();
                        ActionCommand(ActionType.AddShape, CV.DrawVar.CurrentBoard.Shape, null);
                    }
                    else
                    {
                        CV.DrawVar.CurrentBoard.Shape.Dispose();
                        CV.DrawVar.CurrentBoard.Shape = null;
                        CV.s_frmFishEyeMenu.ButtonBaseClick("Pointer");
                    }
                }
                #endregion
                #region Cut
                else if (CV.DrawVar.MyDrawType == DrawVariable.DrawingType.Cut)
                {
                    // Cut stores the release point as EndPoint and saves the selection surface's
                    // opacity. That opacity is restored after either cut mode.
                    CV.DrawVar.IsDirty = true;
                    EndPoint.X = MouseLocation.X;
                    EndPoint.Y = MouseLocation.Y;
                        
                    double save = CV.s_frmSelectionSurface.Opacity;
                    CImage Image = null;
                    // Rectangle mode captures the band's screen area, but it places the image
                    // using StartPoint and EndPoint, not the band's rectangle.
                    if (CV.DrawVar.CutMode == DrawVariable.CutType.Rectangle)
                    {
                        Rectangle newRectangle = CV.s_frmSelectionSurface.FocusRectangle;
                        CV.s_frmSelectionSurface.FocusRectangle = Rectangle.Empty;
                        CV.s_frmSelectionSurface.InvalidateEx();
                        // The selection surface is made transparent before the capture so its
                        // outline is not copied into the cutout. Its opacity is restored at the
                        // end of this branch. Without layered windows Opacity hides nothing: the
                        // band is taken off, and the windows under it paint again first.
                        if (!PerPixelAlphaForm.Layered)
                            Application.DoEvents();
                        CV.s_frmSelectionSurface.Opacity = 0;
                           
                            Bitmap bmp = Utilities.CaptureWindow(true, newRectangle);
                            Image = new CImage(bmp, StartPoint, EndPoint);
                    }
                    else if (CV.DrawVar.CutPoints.Count > 3)
                    {                        
                        CV.s_frmSelectionSurface.Opacity = 0;
                        CV.DrawVar.CutPoints.Add(CV.DrawVar.CutPoints[0]);
                        try
                        {
                            Point[] points = CV.DrawVar.CutPoints.ToArray();
                            // As above: without layered windows the outline is taken off first.
                            if (!PerPixelAlphaForm.Layered)
                            {
                                CV.DrawVar.CutPoints.Clear();
                                CV.s_frmSelectionSurface.InvalidateEx();
                                Application.DoEvents();
                            }
                            GraphicsPath TempShapePath = new GraphicsPath();
                            TempShapePath.AddPolygon(points);
                            TempShapePath.GetBounds();
                            // The polygon's float bounds are rounded up to whole pixels. The
                            // points are then shifted into bitmap space: with bounds starting at
                            // (120,80), a point at (150,100) becomes (30,20).
                            Rectangle newRectangle = Rectangle.Ceiling(TempShapePath.GetBounds());

                            TempShapePath.Dispose();

                            if (newRectangle.Width > 0 && newRectangle.Height > 0)
                            {
                                for (int i = 0; i < points.Length; i++)
                                {
                                    points[i].X -= newRectangle.X;
                                    points[i].Y -= newRectangle.Y;
                                }

                                TempShapePath = new GraphicsPath();
                                TempShapePath.AddPolygon(points);
                                Bitmap bmp = Utilities.CaptureWindow(true, newRectangle);
                                Graphics g = Graphics.FromImage(bmp);

                                g.SmoothingMode = SmoothingMode.HighQuality;
                                // libgdiplus cannot Xor with a bitmap's infinite clip.
                                g.SetClip(new Rectangle(Point.Empty, bmp.Size));
                                // The polygon region XOR the bitmap's full clip is the area
                                // outside the polygon. That area is filled with the transparency
                                // brush's colour, and MakeTransparent then clears it, leaving the
                                // cut shape.
                                Region myRegion = new Region(TempShapePath);
                                myRegion.Xor(g.Clip);
                                g.FillRegion(CV.FontVar.TransBrush, myRegion);
                                myRegion.Dispose();
                                g.Dispose();

                                bmp.MakeTransparent(CV.FontVar.TransBrush.Color);
                                Image = new CImage(bmp, newRectangle.Location, new Point(newRectangle.Right, newRectangle.Bottom));
                                TempShapePath.Dispose();
                            }
                        }
                        catch
                        {
                        }
                    }
                    // A successful cut adds the image as the only selected shape and returns the
                    // toolbar to Pointer. A failed or empty capture leaves Image null, and nothing
                    // is added.
                    if (Image != null)
                    {
                        CV.DrawVar.CurrentBoard.ShapeList.UnSelectedAll();
                        CV.DrawVar.CurrentBoard.ShapeList.Add(Image);                        
                        Image.InitObject();
                        Image.Selected = true;
                        Image.ShowBorder = true;
                        CV.DrawVar.CurrentBoard.Shape = Image;
                        CV.s_frmFishEyeMenu.ButtonBaseClick("Pointer");
                                
                    }
                    // CutPoints are cleared in both cut modes, and the surface's opacity goes back
                    // to the value saved before the capture.
                    CV.DrawVar.CutPoints.Clear();
                    InvalidateEx();
                    CV.s_frmSelectionSurface.Opacity = save;
                }
                #endregion
                #region ZoomMove
                // After a zoom-move or document-move drag, the mouse surface shows the move cursor
                // again.
                if (CV.DrawVar.MyDrawType == DrawVariable.DrawingType.ZoomMove)
                {
                    CV.s_frmMouseSurface.Cursor = CV.CursorVar.MoveCursor;
                } 
                #endregion
                #region DocumentMove
                if (CV.DrawVar.MyDrawType == DrawVariable.DrawingType.DocumentMove)
                {
                    CV.s_frmMouseSurface.Cursor = CV.CursorVar.MoveCursor;
                }
                #endregion
                #region SpotlightMove
                else if (CV.DrawVar.MyDrawType == DrawVariable.DrawingType.SpotlightMove)
                {
                    // A spotlight resize grows the spotlight by the drag distance and moves its
                    // centre by half of it. Start (300,200) and release (340,180) give a delta of
                    // (40,-20). A 200×150 spotlight becomes 240×130, and a ResizePoint of
                    // (400,300) gives a LastPoint of (420,290).
                    if (CV.DrawVar.CurrentBoard.Spotlight.Resize)
                    {
                        int DeltaX = MouseLocation.X - StartPoint.X;
                        int DeltaY = MouseLocation.Y - StartPoint.Y;

                        CV.DrawVar.CurrentBoard.Spotlight.Size = new Size(CV.DrawVar.CurrentBoard.Spotlight.Size.Width + DeltaX, CV.DrawVar.CurrentBoard.Spotlight.Size.Height + DeltaY);
                        CV.DrawVar.CurrentBoard.Spotlight.Resize = false;
                        CV.DrawVar.CurrentBoard.Spotlight.LastPoint = new Point(CV.DrawVar.CurrentBoard.Spotlight.ResizePoint.X + DeltaX / 2, CV.DrawVar.CurrentBoard.Spotlight.ResizePoint.Y + DeltaY / 2);
                    }
                }
                #endregion
                // While the formatter surface is showing in Selection mode, it is pointed at the
                // current shape, or cleared when there is none.
                if (CV.DrawVar.MyDrawType == DrawVariable.DrawingType.Selection && CV.s_frmFormatter.IsShowSurface)
                {
                    if (CV.DrawVar.CurrentBoard.Shape != null)
                        CV.s_frmFormatter.SetObject(CV.DrawVar.CurrentBoard.Shape);
                    else
                        CV.s_frmFormatter.ClearObject();
                }
                            
                // Clearing IsMouseDown and setting the points to -1 marks them as unset until the
                // next press records them again.
                IsMouseDown = false;                
                StartPoint.X = -1;
                StartPoint.Y = -1;
                BeforePoint.X = -1;
                BeforePoint.X = -1;
                EndPoint.X = -1;
                EndPoint.Y = -1;
            }
        }
    }
}
