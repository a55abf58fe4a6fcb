/*
 * This partial form does two jobs: it builds undoable commands for adding objects and for changing
 * stroke, line or shape properties, and it turns multitouch events into freehand ink.
 * ActionCommand stores each command's state in a dictionary held in the command's Tag. The Do and
 * Undo closures read that dictionary when they run, and they look the object up again by ID on the
 * current board so they act on the live instance. For each touch pen, touch down creates a stroke
 * and draws its first points on the selection surface, touch move extends it unless Bezier drawing
 * is active, and touch up finishes it and hands it to the pen's StrokeBuffer. Touch down sets the
 * shape list's SkipDraw flag and touch up clears it, so the two are meant to come in pairs per
 * gesture. OnLoad changes the window's extended style, and OnClosing logs out the fish-eye menu.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
namespace ZenraNor
{
	public partial class frmDrawSurfaceBase : PerPixelAlphaForm
	{
		#region Constant
		/// <summary>
		/// Index passed to GetWindowLong and SetWindowLong to read or write the window's extended
		/// style bits.
		/// </summary>
		private const Int32 GWL_EXSTYLE = -20;
		/// <summary>
		/// Extended-style bit for a tool window; OnLoad ORs it into the current style.
		/// </summary>
		private const Int32 WS_EX_TOOLWINDOW = 128;
		#endregion
		public Point StartPoint;
		public Point EndPoint;
		/// <summary>
		/// Builds an undoable command for the given action, registers it with the current board's
		/// CommandManager and returns it. AddShape, a new object already on the board, shares the
		/// NewObject command. Returns null, with nothing registered, for other action types or for
		/// a ShapeProperty on an object that is not a stroke, line or shape.
		/// </summary>
		public CCommand ActionCommand(ActionType type, IObject obj, System.Collections.Generic.Dictionary<string,object> myhashtable)
		{
			// Only the AddShape and NewObject branch uses this; the ShapeProperty branches take
			// the caller's dictionary instead.
			Dictionary<string, object> Hashtable;
			switch(type)
			{
				case ActionType.AddShape:
				case ActionType.NewObject:
					// A new object gets a fresh dictionary whose only key is "SelectionShape". Do
					// and Undo share this dictionary, and Do may replace the entry with a restored
					// copy.
					Hashtable = new Dictionary<string,object>();
					Hashtable.Add("SelectionShape", obj);
					// The recovery file is named after the object's ID inside the system temp
					// folder. Undo writes the object to this file before deleting it, and Do reads
					// it back on redo.
					obj.RecoverPath = CV.RuntimeVar.SystemTempPath + @"\" + obj.ID;
					CCommand Command_New = new CCommand();
					Command_New.Tag = Hashtable;
					// The order of checks decides what redo restores. It prefers the live board
					// instance, then the object saved by Undo, and it skips re-adding an object
					// marked Deleted that has no recovery file.
					Command_New.DoOperation = new MyAction1<bool>((repaint) => {
                        
						System.Collections.Generic.Dictionary<string, object> MyTag = (System.Collections.Generic.Dictionary<string, object>)Command_New.Tag;
						IObject SelectionShape = (IObject)MyTag["SelectionShape"];
						IObject LiveObject = CV.DrawVar.CurrentBoard.ShapeList[SelectionShape.ID];
						if (LiveObject != null)
							SelectionShape = LiveObject;
						// Guard against a null object. The ID lookup above already reads
						// SelectionShape.ID, so a null tag entry fails there first.
						if (SelectionShape == null)
							return;
						if (System.IO.File.Exists(SelectionShape.RecoverPath))
						{
							// Restoring from the file creates a new instance. Writing it back into
							// MyTag makes later Undo and Do calls work on this instance and not on
							// the stale one.
							SelectionShape = ObneVexCore.RestoreObject_From_File(SelectionShape.RecoverPath, false);
							if (SelectionShape == null)
								return;
							MyTag["SelectionShape"] = SelectionShape;
						}
						else if (SelectionShape.Deleted)
							return;
                        
						// The object is added before DoMagnetic and InitObject run, so both see it
						// as a member of the board.
						CV.DrawVar.CurrentBoard.ShapeList.Add(SelectionShape);
						CV.DrawVar.CurrentBoard.ShapeList.DoMagnetic(SelectionShape);
						SelectionShape.InitObject();
						// Media objects also need the media surface to update its owner after a
						// repaint, because they are shown there as well.
						if (repaint)
						{
							CV.s_frmDrawSurface.InvalidateEx();
							if (SelectionShape.IsMedia)
								CV.s_frmMediaSurface.UpdateMediaOwner();
						}
					}
					);
					// Undo only acts when the object is still on the board. If it is already gone,
					// nothing is saved or deleted, and a later redo then depends on any earlier
					// recovery file or the Deleted flag.
					Command_New.UndoOperation = new MyAction1<bool>((repaint) => {
						Dictionary<string, object> MyTag = (Dictionary<string, object>)Command_New.Tag;
						IObject SelectionShape = (IObject)MyTag["SelectionShape"];
						IObject LiveObject = CV.DrawVar.CurrentBoard.ShapeList[SelectionShape.ID];
						if (LiveObject != null)
						{
							SelectionShape = LiveObject;
							// The object must be serialized before DeleteShape runs. Otherwise the
							// redo path at File.Exists finds no file and falls back to the Deleted
							// check.
							ObneVexCore.SerializeObject_To_File(SelectionShape, SelectionShape.RecoverPath, false);
							CV.DrawVar.CurrentBoard.ShapeList.DeleteShape(SelectionShape);
							if (repaint)
							{
								CV.s_frmDrawSurface.InvalidateEx();
								if (SelectionShape.IsMedia)
									CV.s_frmMediaSurface.UpdateMediaOwner();
							}
						}
					}
					);
					CV.DrawVar.CurrentBoard.CommandManager.AddNewCommand(Command_New);
					return Command_New;
				// The caller's dictionary becomes the Tag. It must hold "SelectionShape" plus
				// matching Old_ and New_ keys for the object's type. A missing key throws
				// KeyNotFoundException only when Do or Undo runs, not here. A wrongly boxed value
				// throws InvalidCastException when it is unboxed, for example a double stored
				// under Alpha, because the code casts to float.
				case ActionType.ShapeProperty:
					// The type tests run in order CStroke, CLine, CShape, and the first match
					// picks the set of keys that is read.
					if (obj is CStroke)
					{
						CCommand Command_Stroke = new CCommand();
						Command_Stroke.Tag = myhashtable;
						// Applies the New_ stroke color, width, dash style and both line caps. It
						// then runs CheckPattern and redraws the stroke image over its own bounds.
						Command_Stroke.DoOperation = new MyAction1<bool>((repaint) => {
                            
							Dictionary<string, object> MyTag = (Dictionary<string, object>)Command_Stroke.Tag;
							CStroke SelectionShape = (CStroke)MyTag["SelectionShape"];
							IObject LiveObject = CV.DrawVar.CurrentBoard.ShapeList[SelectionShape.ID];
							if (LiveObject != null)
								SelectionShape = (CStroke)LiveObject;
							SelectionShape.StrokeColor = (Color)MyTag["New_StrokeColor"];
							SelectionShape.StrokeBold = (int)MyTag["New_StrokeBold"];
							SelectionShape.StrokeDashStyle = (System.Drawing.Drawing2D.DashStyle)MyTag["New_StrokeDashStyle"];
							SelectionShape.StrokeLineCapStart = (System.Drawing.Drawing2D.LineCap)MyTag["New_StrokeLineCapStart"];
							SelectionShape.StrokeLineCapEnd = (System.Drawing.Drawing2D.LineCap)MyTag["New_StrokeLineCapEnd"];
							SelectionShape.CheckPattern();
							// To avoid ShapeColor error   
							SelectionShape.UpdateImage(SelectionShape.Bound);
							if (repaint)
								CV.s_frmDrawSurface.InvalidateEx();
						}
						);
						// Mirror of Do that writes the Old_ values back, followed by the same
						// pattern check and image refresh.
						Command_Stroke.UndoOperation = new MyAction1<bool>((repaint) => {
							Dictionary<string, object> MyTag = (Dictionary<string, object>)Command_Stroke.Tag;
							CStroke SelectionShape = (CStroke)MyTag["SelectionShape"];
							IObject LiveObject = CV.DrawVar.CurrentBoard.ShapeList[SelectionShape.ID];
							if (LiveObject != null)
								SelectionShape = (CStroke)LiveObject;
							SelectionShape.StrokeColor = (Color)MyTag["Old_StrokeColor"];
							SelectionShape.StrokeBold = (int)MyTag["Old_StrokeBold"];
							SelectionShape.StrokeDashStyle = (System.Drawing.Drawing2D.DashStyle)MyTag["Old_StrokeDashStyle"];
							SelectionShape.StrokeLineCapStart = (System.Drawing.Drawing2D.LineCap)MyTag["Old_StrokeLineCapStart"];
							SelectionShape.StrokeLineCapEnd = (System.Drawing.Drawing2D.LineCap)MyTag["Old_StrokeLineCapEnd"];
							SelectionShape.CheckPattern();
							// To avoid ShapeColor error   
							SelectionShape.UpdateImage(SelectionShape.Bound);
							if (repaint)
								CV.s_frmDrawSurface.InvalidateEx();
						}
						);
						CV.DrawVar.CurrentBoard.CommandManager.AddNewCommand(Command_Stroke);
						return Command_Stroke;
					}
					else if (obj is CLine)
					{
						CCommand Command_Line = new CCommand();
						Command_Line.Tag = myhashtable;
						// Line properties include both line caps and the Alpha value, and the pen
						// is rebuilt by UpdatePen after they are set.
						Command_Line.DoOperation = new MyAction1<bool>((repaint) => {
                            
							Dictionary<string, object> MyTag = (Dictionary<string,object>)Command_Line.Tag;
							CLine SelectionShape = (CLine)MyTag["SelectionShape"];
							IObject LiveObject = CV.DrawVar.CurrentBoard.ShapeList[SelectionShape.ID];
							if (LiveObject != null)
								SelectionShape = (CLine)LiveObject;
							SelectionShape.ShapeBorderColor = (Color)MyTag["New_ShapeBorderColor"];
							SelectionShape.ShapeFillColor = (Color)MyTag["New_ShapeFillColor"];
							SelectionShape.ShapeBold = (int)MyTag["New_ShapeBold"];
							SelectionShape.Alpha = (float)MyTag["New_Alpha"];
							SelectionShape.ShapeDashStyle = (System.Drawing.Drawing2D.DashStyle)MyTag["New_ShapeDashStyle"];
							SelectionShape.ShapeLineCapStart = (System.Drawing.Drawing2D.LineCap)MyTag["New_ShapeLineCapStart"];
							SelectionShape.ShapeLineCapEnd = (System.Drawing.Drawing2D.LineCap)MyTag["New_ShapeLineCapEnd"];
							SelectionShape.UpdatePen();
							if (repaint)
								CV.s_frmDrawSurface.InvalidateEx();
						}
						);
						// Restores the Old_ line values and then rebuilds the pen so drawing uses
						// them.
						Command_Line.UndoOperation = new MyAction1<bool>((repaint) => {
							Dictionary<string, object> MyTag = (Dictionary<string,object>)Command_Line.Tag;
							CLine SelectionShape = (CLine)MyTag["SelectionShape"];
							IObject LiveObject = CV.DrawVar.CurrentBoard.ShapeList[SelectionShape.ID];
							if (LiveObject != null)
								SelectionShape = (CLine)LiveObject;
							SelectionShape.ShapeBorderColor = (Color)MyTag["Old_ShapeBorderColor"];
							SelectionShape.ShapeFillColor = (Color)MyTag["Old_ShapeFillColor"];
							SelectionShape.ShapeBold = (int)MyTag["Old_ShapeBold"];
							SelectionShape.Alpha = (float)MyTag["Old_Alpha"];
							SelectionShape.ShapeDashStyle = (System.Drawing.Drawing2D.DashStyle)MyTag["Old_ShapeDashStyle"];
							SelectionShape.ShapeLineCapStart = (System.Drawing.Drawing2D.LineCap)MyTag["Old_ShapeLineCapStart"];
							SelectionShape.ShapeLineCapEnd = (System.Drawing.Drawing2D.LineCap)MyTag["Old_ShapeLineCapEnd"];
							SelectionShape.UpdatePen();
							if (repaint)
								CV.s_frmDrawSurface.InvalidateEx();
						}
						);
						CV.DrawVar.CurrentBoard.CommandManager.AddNewCommand(Command_Line);
						return Command_Line;
					}
					else if (obj is CShape)
					{
						CCommand Command_Shape = new CCommand();
						Command_Shape.Tag = myhashtable;
						// For a generic shape the keys are the same as for a line except that
						// GridSize replaces the two line caps.
						Command_Shape.DoOperation = new MyAction1<bool>((repaint) => {
                            
							Dictionary<string, object> MyTag = (Dictionary<string,object>)Command_Shape.Tag;
							CShape SelectionShape = (CShape)MyTag["SelectionShape"];
							IObject LiveObject = CV.DrawVar.CurrentBoard.ShapeList[SelectionShape.ID];
							if (LiveObject != null)
								SelectionShape = (CShape)LiveObject;
							SelectionShape.ShapeBorderColor = (Color)MyTag["New_ShapeBorderColor"];
							SelectionShape.ShapeFillColor = (Color)MyTag["New_ShapeFillColor"];
							SelectionShape.ShapeBold = (int)MyTag["New_ShapeBold"];
							SelectionShape.Alpha = (float)MyTag["New_Alpha"];
							SelectionShape.ShapeDashStyle = (System.Drawing.Drawing2D.DashStyle)MyTag["New_ShapeDashStyle"];
							SelectionShape.GridSize = (Size)MyTag["New_GridSize"];
							SelectionShape.UpdatePen();
							if (repaint)
								CV.s_frmDrawSurface.InvalidateEx();
						}
						);
						// Restores the Old_ shape values, GridSize included, and then rebuilds the
						// pen.
						Command_Shape.UndoOperation = new MyAction1<bool>((repaint) => {
							Dictionary<string, object> MyTag = (Dictionary<string,object>)Command_Shape.Tag;
							CShape SelectionShape = (CShape)MyTag["SelectionShape"];
							IObject LiveObject = CV.DrawVar.CurrentBoard.ShapeList[SelectionShape.ID];
							if (LiveObject != null)
								SelectionShape = (CShape)LiveObject;
							SelectionShape.ShapeBorderColor = (Color)MyTag["Old_ShapeBorderColor"];
							SelectionShape.ShapeFillColor = (Color)MyTag["Old_ShapeFillColor"];
							SelectionShape.ShapeBold = (int)MyTag["Old_ShapeBold"];
							SelectionShape.Alpha = (float)MyTag["Old_Alpha"];
							SelectionShape.ShapeDashStyle = (System.Drawing.Drawing2D.DashStyle)MyTag["Old_ShapeDashStyle"];
							SelectionShape.GridSize = (Size)MyTag["Old_GridSize"];
							SelectionShape.UpdatePen();
							if (repaint)
								CV.s_frmDrawSurface.InvalidateEx();
						}
						);
						CV.DrawVar.CurrentBoard.CommandManager.AddNewCommand(Command_Shape);
						return Command_Shape;
					}
					else
						return null;
			}
			// Reached for any action type other than AddShape, NewObject or ShapeProperty, with no
			// command registered.
			return null;
		}
		#region Init
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			// Hide from Alt+Tab with Style WS_EX_TOOLWINDOW
			API.SetWindowLong(this.Handle, GWL_EXSTYLE, (API.GetWindowLong(this.Handle, GWL_EXSTYLE) | WS_EX_TOOLWINDOW) & ~(262144));
		}
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);
			// This runs after base.OnClosing and does not check e.Cancel, so the logout also
			// happens when a handler cancels the close.
			CV.s_frmFishEyeMenu.Logout(true);
		}
		#region Multitouch Event Handler
		/// <summary>
		/// Touch input only becomes ink in FreeHand mode; in other modes all three handlers do
		/// nothing.
		/// </summary>
		public void OnTouchDownHandler(string source, string dwID, int TouchX, int TouchY)
		{
			if (ZenraNor.CV.DrawVar.MyDrawType == DrawVariable.DrawingType.FreeHand)
			{
				// The pen is looked up by source and touch ID, and its own _ID is then used as the
				// key for every later access in this handler.
				var TouchPenID = TouchManager.TouchPenList[source, dwID]._ID;
				Point MousePt = new Point(TouchX, TouchY);
                // Start and end both begin at the touch point; the move handler updates only the
                // end.
                TouchManager.TouchPenList[TouchPenID].StartPoint.X = MousePt.X;
				TouchManager.TouchPenList[TouchPenID].StartPoint.Y = MousePt.Y;
				TouchManager.TouchPenList[TouchPenID].EndPoint.X = MousePt.X;
				TouchManager.TouchPenList[TouchPenID].EndPoint.Y = MousePt.Y;
				
				// Stops normal board drawing while the stroke is being inked live. Touch up sets
				// it back to false.
				ZenraNor.CV.DrawVar.CurrentBoard.ShapeList.SkipDraw = true;
                // Each touch down starts a new stroke from that pen's own CPen, so several touches
                // can ink at once.
                TouchManager.TouchPenList[TouchPenID]._Stroke = new CStroke(TouchManager.TouchPenList[TouchPenID]._Pen);
                TouchManager.TouchPenList[TouchPenID].BezierVar.bz_tmpPt = MousePt;
                // Pattern strokes and idea-pen strokes are seeded with a single point one pixel to
                // the left. Plain strokes get four points drawn one by one, so a bare tap leaves a
                // visible dot. For a touch at (50, 20) the four points are (49,20), (50,20),
                // (50,20) and (51,20).
                if (!TouchManager.TouchPenList[TouchPenID]._Stroke.UsePattern)
                {
                    if (TouchManager.TouchPenList[TouchPenID]._Stroke.UseIdeaPen)
                    {
                        TouchManager.TouchPenList[TouchPenID]._Stroke.PreLocation = MousePt;
                        CPoint P1 = new CPoint(MousePt.X - 1 , MousePt.Y);
                        TouchManager.TouchPenList[TouchPenID]._Stroke.AddPoint(P1);
                        TouchManager.TouchPenList[TouchPenID]._Stroke.drawQuickPoint(CV.s_frmSelectionSurface.bz_drawingSurface, null, null);
                    }
                    else
                    {
                        CPoint P1 = new CPoint(MousePt.X - 1, MousePt.Y);
                        CPoint P2 = new CPoint(MousePt.X  , MousePt.Y);
                        CPoint P3 = new CPoint(MousePt.X  , MousePt.Y);
                        CPoint P4 = new CPoint(MousePt.X + 1, MousePt.Y);
                        TouchManager.TouchPenList[TouchPenID]._Stroke.AddPoint(P1);
                        TouchManager.TouchPenList[TouchPenID]._Stroke.drawQuickPoint(CV.s_frmSelectionSurface.bz_drawingSurface, null, null);
                        TouchManager.TouchPenList[TouchPenID]._Stroke.AddPoint(P2);
                        TouchManager.TouchPenList[TouchPenID]._Stroke.drawQuickPoint(CV.s_frmSelectionSurface.bz_drawingSurface, null, null);
                        TouchManager.TouchPenList[TouchPenID]._Stroke.AddPoint(P3);
                        TouchManager.TouchPenList[TouchPenID]._Stroke.drawQuickPoint(CV.s_frmSelectionSurface.bz_drawingSurface, null, null);
                        TouchManager.TouchPenList[TouchPenID]._Stroke.AddPoint(P4);
                        TouchManager.TouchPenList[TouchPenID]._Stroke.drawQuickPoint(CV.s_frmSelectionSurface.bz_drawingSurface, null, null);
                    }
                }
                else
                {
                    CPoint P1 = new CPoint(MousePt.X -1, MousePt.Y);
                    TouchManager.TouchPenList[TouchPenID]._Stroke.AddPoint(P1);
                    TouchManager.TouchPenList[TouchPenID]._Stroke.drawQuickPoint(CV.s_frmSelectionSurface.bz_drawingSurface, null, null);
                }
                // Records when the stroke started in the pen's Bezier state.
                TouchManager.TouchPenList[TouchPenID].BezierVar.bz_Ticks = Environment.TickCount;
                // With the FluPen style the selection surface is drawn at half opacity without
                // double buffering; other styles use full opacity with double buffering. Each
                // setting is only applied when the opacity differs, which avoids resetting the
                // surface on every touch.
                if (CV.DrawVar.CurrentPen.PenStyle == CPen.PenStyles.FluPen)
                {
                    if (CV.s_frmSelectionSurface.Opacity != 0.5)
                    {
                        CV.s_frmSelectionSurface.SetDoubleBuffer(false);
                        CV.s_frmSelectionSurface.Opacity = 0.5;
                    }
                }
                else if (CV.s_frmSelectionSurface.Opacity != 1.0)
                {
                    CV.s_frmSelectionSurface.SetDoubleBuffer(true);
                    CV.s_frmSelectionSurface.Opacity = 1.0;
                }
			}
		}
		public void OnTouchMoveHandler(string source, string dwID, int TouchX, int TouchY)
		{
			if (ZenraNor.CV.DrawVar.MyDrawType == DrawVariable.DrawingType.FreeHand)
			{
				// The ID is built from source and touch ID rather than through the indexer used on
				// touch down.
				String TouchPenID = CTouchPen.toID(source, dwID);
				Point MousePt = new Point(TouchX, TouchY);
                TouchManager.TouchPenList[TouchPenID].EndPoint.X = TouchX;
                TouchManager.TouchPenList[TouchPenID].EndPoint.Y = TouchY;
                // While the pen is in Bezier mode, moves only update the end point and no segment
                // is added here.
                if (!TouchManager.TouchPenList[TouchPenID].BezierVar.UsingBezier)
					ObneVexCore.TouchFreeHandMove(TouchManager.TouchPenList[TouchPenID]); 
			}
		}
		public void OnTouchUpHandler(string source, string dwID, int TouchX, int TouchY)
		{
			if (ZenraNor.CV.DrawVar.MyDrawType == DrawVariable.DrawingType.FreeHand)
			{
				String TouchPenID = CTouchPen.toID(source, dwID);
				// SkipDraw is cleared before the null check, so board drawing resumes even for a
				// pen that has no stroke in progress.
				CV.DrawVar.CurrentBoard.ShapeList.SkipDraw = false;
				Point MousePt = new Point(TouchX, TouchY);
                if (TouchManager.TouchPenList[TouchPenID]._Stroke == null)
					return;
				CV.DrawVar.IsDirty = true;
                // The finished stroke is shifted by ShiftObject before padding and end drawing, so
                // those steps work on the shifted points.
                ObneVexCore.ShiftObject(TouchManager.TouchPenList[TouchPenID]._Stroke);
                if (!TouchManager.TouchPenList[TouchPenID]._Stroke.UsePattern)
				{
                    try
                    {
                        // A one-point stroke gets a copy of its last point moved by (1,1), for
                        // example an idea-pen tap seeded at (49,20) gains (50,21). A stroke with
                        // no points indexes at -1 and throws, which the catch below reports.
                        if (TouchManager.TouchPenList[TouchPenID]._Stroke.Count < 2)
                        {
                            PointF PrePt = TouchManager.TouchPenList[TouchPenID]._Stroke.StrokePoints[TouchManager.TouchPenList[TouchPenID]._Stroke.Count - 1].Point;
                            CPoint P1 = new CPoint(PrePt.X + 1, PrePt.Y + 1);
                            TouchManager.TouchPenList[TouchPenID]._Stroke.AddPoint(P1);
                            TouchManager.TouchPenList[TouchPenID]._Stroke.drawQuickPoint(CV.s_frmSelectionSurface.bz_drawingSurface, null, null);
                        }
                        else if (TouchManager.TouchPenList[TouchPenID]._Stroke.Count > 2 && !TouchManager.TouchPenList[TouchPenID]._Stroke.UseIdeaPen)
                        {
                            CPoint P1 = new CPoint(MousePt.X + 1, MousePt.Y + 1);
                            TouchManager.TouchPenList[TouchPenID]._Stroke.AddPoint(P1);
                            TouchManager.TouchPenList[TouchPenID]._Stroke.drawQuickPoint(CV.s_frmSelectionSurface.bz_drawingSurface, null, null);
                        }
                        TouchManager.TouchPenList[TouchPenID]._Stroke.ticks = Environment.TickCount;
            
                        // The end of the stroke is drawn at its last index, then the stroke is
                        // moved into the pen's buffer and the pen no longer holds it.
                        TouchManager.TouchPenList[TouchPenID]._Stroke.drawQuickEndPoint(CV.s_frmSelectionSurface.bz_drawingSurface, TouchManager.TouchPenList[TouchPenID]._Stroke.Count - 1);
                        TouchManager.TouchPenList[TouchPenID].StrokeBuffer.Add(TouchManager.TouchPenList[TouchPenID]._Stroke);
                        TouchManager.TouchPenList[TouchPenID]._Stroke = null; 
                        // Without layered windows the live ink is not seen, so the stroke goes on the board now.
                        if (!PerPixelAlphaForm.Layered)
                            ObneVexCore.TouchFreeHandCore(TouchManager.TouchPenList[TouchPenID]);
                    }
                    catch (Exception ex) 
                    {
                        // If an exception is thrown before the stroke is buffered, the pen keeps
                        // its _Stroke reference. The error is written to the console and shown in
                        // a message box owned by this form.
                        Console.WriteLine("OnTouchUpHandler=" + ex.ToString());
                        MessageBox.Show(this,"OnTouchUpHandler =" + ex.Message);
                    }                 
				}
				else
				{
                    // Pattern strokes are padded the same way to at least two points. This branch
                    // has no exception handler.
                    if (TouchManager.TouchPenList[TouchPenID]._Stroke.Count < 2)
                    {
                        PointF PrePt = TouchManager.TouchPenList[TouchPenID]._Stroke.StrokePoints[TouchManager.TouchPenList[TouchPenID]._Stroke.Count - 1].Point;
                        CPoint P1 = new CPoint(PrePt.X + 1, PrePt.Y + 1);
                        TouchManager.TouchPenList[TouchPenID]._Stroke.AddPoint(P1);
                    }					
                    TouchManager.TouchPenList[TouchPenID]._Stroke.drawQuickEndPoint(CV.s_frmSelectionSurface.bz_drawingSurface);
                    // The pattern stroke is only buffered and committed when UpdateImage returns
                    // true; otherwise it is disposed. Either way the pen's stroke reference is
                    // cleared afterwards.
                    if (TouchManager.TouchPenList[TouchPenID]._Stroke.UpdateImage(Rectangle.Empty))
					{
                        TouchManager.TouchPenList[TouchPenID].StrokeBuffer.Add(TouchManager.TouchPenList[TouchPenID]._Stroke);
                        ObneVexCore.TouchFreeHandCore(TouchManager.TouchPenList[TouchPenID]);
					}
					else
                        TouchManager.TouchPenList[TouchPenID]._Stroke.Dispose();
                    TouchManager.TouchPenList[TouchPenID]._Stroke = null;
				}
			}
		}
		#endregion
		#endregion
	}
}
