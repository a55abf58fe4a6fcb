using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZenraNor
{
    /// <summary>
    /// What the surfaces do with objects beyond a single tool: finishing pen and touch strokes
    /// onto the current board, the shift of the board under a scrolled document, dragging
    /// objects to another page, flicking, following links, and objects as pictures and files.
    /// </summary>
    public class ObneVexCore
    {
        /// <summary>
        /// Puts the finished strokes waiting in the current board's stroke buffer, and those of
        /// the touch pens, on the current board, each as an undoable new object.
        /// </summary>
        public static void FreeHandCore()
        {
            if (CV.DrawVar.CurrentBoard != null)
            {
                Commit(CV.DrawVar.CurrentBoard.ShapeList.StrokeBuffer);
            }
            for (int i = 0; i < TouchManager.TouchPenList.Count; i++)
            {
                Commit(TouchManager.TouchPenList[i].StrokeBuffer);
            }
        }

        /// <summary>
        /// Puts the finished strokes of a touch pen on the current board, like FreeHandCore.
        /// </summary>
        public static void TouchFreeHandCore(CTouchPen pen)
        {
            Commit(pen.StrokeBuffer);
        }

        /// <summary>
        /// Continues the touch pen's stroke to its EndPoint and draws the new part live on the
        /// selection surface (a patterned stroke is drawn whole, so its pattern runs on).
        /// </summary>
        public static void TouchFreeHandMove(CTouchPen pen)
        {
            CStroke stroke = pen._Stroke;
            if (stroke == null || pen.EndPoint == pen.StartPoint)
            {
                return;
            }
            stroke.AddPoint(new CPoint(pen.EndPoint.X, pen.EndPoint.Y));
            if (stroke.UsePattern)
            {
                stroke.drawQuickPoint(CV.s_frmSelectionSurface.bz_drawingSurface);
            }
            else
            {
                stroke.drawQuickPoint(CV.s_frmSelectionSurface.bz_drawingSurface, null, null);
            }
            pen.StartPoint = pen.EndPoint;
        }

        /// <summary>
        /// Each stroke gets its picture (a patterned one has it already), joins the board and is
        /// recorded with ActionType.NewObject; then the board is redrawn and the live ink on the
        /// selection surface cleared. A stroke with no extent is dropped.
        /// </summary>
        private static void Commit(List<CStroke> buffer)
        {
            CBoard board = CV.DrawVar.CurrentBoard;
            if (board == null || buffer.Count == 0)
            {
                return;
            }
            foreach (CStroke stroke in buffer.ToArray())
            {
                if (stroke.Image == null && !stroke.UpdateImage(Rectangle.Empty))
                {
                    stroke.Dispose();
                    continue;
                }
                board.ShapeList.Add(stroke);
                board.ShapeList.DoMagnetic(stroke);
                stroke.InitObject();
                CV.s_frmDrawSurface.ActionCommand(ActionType.NewObject, stroke, null);
            }
            buffer.Clear();
            CV.s_frmDrawSurface.InvalidateEx();
            CV.s_frmSelectionSurface.InvalidateEx();
        }

        /// <summary>
        /// Records that the object was drawn where it is under the current shift, so it keeps its
        /// place on the page when the shift changes.
        /// </summary>
        public static void ShiftObject(IObject obj)
        {
            obj.ShiftPoint = GetShiftValue();
        }

        /// <summary>
        /// How far the board is moved on the screen: a full-screen PDF, Word or Excel document
        /// scrolls the page and the objects on it by its scroll bar's value; otherwise nothing.
        /// </summary>
        public static Point GetShiftValue()
        {
            CDoc doc = CV.ProjectVar.DocumentObject;
            if (CV.ProjectVar.IsFullScreen && doc != null && doc.ScrollBar != null)
            {
                return new Point(0, (int)doc.ScrollBar.Value);
            }
            return Point.Empty;
        }

        /// <summary>
        /// The selected objects were dropped on the fish-eye item in CV.DragVar.DragItem: on the
        /// next, previous or new page item they move to that page, where they lie where the drag
        /// began. Dropped elsewhere, or where there is no such page, they go back there. The page
        /// they leave starts its undo history anew, as its old steps would put them back there too.
        /// </summary>
        public static void DragObject()
        {
            CBoard from = CV.DrawVar.CurrentBoard;
            List<IObject> list = from.ShapeList.GetSelectedShape();
            CFishEyeItem item = CV.DragVar.DragItem;
            CV.DragVar.DragItem = null;
            if (item == CV.s_frmFishEyeMenu.NextPageItem)
            {
                CV.DrawVar.NextPage();
            }
            else if (item == CV.s_frmFishEyeMenu.PrevPageItem)
            {
                CV.DrawVar.PrevPage();
            }
            else if (item == CV.s_frmFishEyeMenu.NewPageItem)
            {
                CV.DrawVar.NewPage(true);
            }
            CBoard to = CV.DrawVar.CurrentBoard;
            foreach (IObject obj in list)
            {
                obj.Bound = obj.FirstBound;
                if (to != from)
                {
                    from.ShapeList.Remove(obj);
                    to.ShapeList.Add(obj);
                    from.CommandManager.ClearAll();
                }
            }
            CV.s_frmDrawSurface.InvalidateEx();
        }

        /// <summary>
        /// With the flick effect on, an object that may be flicked glides on after a move in the
        /// direction and speed of the last pointer step (before to end), slowing down each tick,
        /// until it stops, is deleted or the page changes.
        /// </summary>
        public static void FlickObject(IObject current, IObject obj, SelectionShapeMode mode, Point before, Point end)
        {
            if (!CV.FlickVar.FlickEffect || !obj.IsFlick || current == null || mode != SelectionShapeMode.Move || before.X < 0 || end.X < 0)
            {
                return;
            }
            PointF speed = new PointF(end.X - before.X, end.Y - before.Y);
            CBoard board = CV.DrawVar.CurrentBoard;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 30;
            timer.Tick += delegate
            {
                speed = new PointF(speed.X * 0.8f, speed.Y * 0.8f);
                if (obj.Deleted || board != CV.DrawVar.CurrentBoard || Math.Abs(speed.X) + Math.Abs(speed.Y) < 1)
                {
                    timer.Dispose();
                    return;
                }
                Rectangle bound = obj.Bound;
                bound.Offset((int)speed.X, (int)speed.Y);
                obj.Bound = bound;
                CV.s_frmDrawSurface.InvalidateEx();
            };
            timer.Start();
        }

        /// <summary>
        /// Follows the object's link (its sound, else the page with that BoardID or number, else
        /// the menu command LinkFunc, else the program or file LinkScript) and runs its action
        /// script.
        /// </summary>
        public static void DoLink(IObject obj)
        {
            if (obj.Link)
            {
                if (obj.LinkSound != null && File.Exists(obj.LinkSound))
                {
                    try
                    {
                        Utilities.PlaySound(obj.LinkSound);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("DoLink=" + ex.Message);
                    }
                }
                else if (obj.LinkPage != null)
                {
                    CV.DrawVar.GotoPage(CV.DrawVar.BoardList.Find(b => b.BoardID == obj.LinkPage || b.ScreenNumber.ToString() == obj.LinkPage));
                }
                else if (obj.LinkFunc != null)
                {
                    CV.s_frmFishEyeMenu.ButtonBaseClick(obj.LinkFunc);
                }
                else if (obj.LinkScript != null)
                {
                    Utilities.ProcessStart(obj.LinkScript, "");
                }
            }
            obj.ExecuteCommand();
        }

        /// <summary>
        /// The object alone as a picture of its bounds; a CShape gets 10 pixels more on each
        /// side for its border. rotation draws it turned (a stroke is always drawn turned).
        /// </summary>
        public static Bitmap ObjectToBitmap(IObject obj, bool rotation)
        {
            int margin = obj is CShape ? 10 : 0;
            Rectangle bound = obj.Bound;
            Bitmap bmp = new Bitmap(Math.Max(1, bound.Width + 2 * margin), Math.Max(1, bound.Height + 2 * margin));
            using (Graphics g = Graphics.FromImage(bmp))
            {
                obj.Draw(g, new Point(bound.X - margin, bound.Y - margin), obj.ShiftPoint, rotation);
            }
            return bmp;
        }

        /// <summary>
        /// Writes the object to the file with a BinaryFormatter, GZip-compressed with compress.
        /// </summary>
        public static void SerializeObject_To_File(IObject obj, string path, bool compress)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (Stream file = File.Create(path))
            using (Stream stream = compress ? new GZipStream(file, CompressionMode.Compress) : file)
            {
                new BinaryFormatter().Serialize(stream, obj);
            }
        }

        /// <summary>
        /// Reads an object written by SerializeObject_To_File (compressed as it was written). Null
        /// when the file is missing or holds no object; context is not used.
        /// </summary>
        public static IObject RestoreObject_From_File(string path, bool compressed, object context = null)
        {
            try
            {
                using (Stream file = File.OpenRead(path))
                using (Stream stream = compressed ? new GZipStream(file, CompressionMode.Decompress) : file)
                {
                    return new BinaryFormatter().Deserialize(stream) as IObject;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("RestoreObject_From_File=" + ex.Message);
                return null;
            }
        }
    }
}
