using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The objects of one board in drawing order: the first is drawn first, the last lies on
    /// top, so the hit tests search from the end. Undo commands find an object by its ID, which
    /// reaches the live object even after it was rebuilt from a file. A deleted object leaves the
    /// list.
    /// </summary>
    public class ShapeList : List<IObject>
    {
        /// <summary>
        /// Set while a stroke is drawn live on the selection surface, so the board is not redrawn
        /// meanwhile.
        /// </summary>
        public bool SkipDraw { get; set; }

        /// <summary>
        /// Finished strokes not yet on the board; ObneVexCore.FreeHandCore puts them there.
        /// </summary>
        public List<CStroke> StrokeBuffer { get; } = new List<CStroke>();

        /// <summary>
        /// The shapes of the PowerPoint slide shown on this board, in slide order; null until a
        /// slide is shown.
        /// </summary>
        public List<IObject> PPShapeList { get; set; }

        /// <summary>
        /// The object with this ID, or null.
        /// </summary>
        public IObject this[string id]
        {
            get { return Find(o => o.ID == id); }
        }

        /// <summary>
        /// Takes the object off the board and disposes it.
        /// </summary>
        public void DeleteShape(IObject obj)
        {
            Remove(obj);
            obj.Dispose();
        }

        public void UnSelectedAll()
        {
            foreach (IObject obj in this)
            {
                obj.Selected = false;
                obj.ShowBorder = false;
            }
        }

        public List<IObject> GetSelectedShape()
        {
            return FindAll(o => o.Selected && !o.Deleted);
        }

        /// <summary>
        /// The objects touching rect (screen coordinates, drawn with shiftValue), topmost first.
        /// </summary>
        public List<IObject> SelectInRectangle(Rectangle rect, Point shiftValue)
        {
            List<IObject> list = FindAll(o => !o.Deleted && o.RectangleInObject(rect, shiftValue));
            list.Reverse();
            return list;
        }

        /// <summary>
        /// The topmost object whose body or handles are under point, or null.
        /// </summary>
        public IObject GetShape(Point point, MouseButtons button)
        {
            Point shift = ObneVexCore.GetShiftValue();
            for (int i = Count - 1; i >= 0; i--)
            {
                if (!this[i].Deleted && this[i].HitTest(point, shift, button) >= 0)
                {
                    return this[i];
                }
            }
            return null;
        }

        public int GetShapeIndex(IObject obj)
        {
            return IndexOf(obj);
        }

        public int FindIndex(IObject obj)
        {
            return IndexOf(obj);
        }

        /// <summary>
        /// Attaches the object to the first magnetic object, lower in the list, that its rotated
        /// bounds fall into, or to none; a magnetic parent carries its children along.
        /// </summary>
        public void DoMagnetic(IObject obj)
        {
            obj.MagneticParent = null;
            Point shift = ObneVexCore.GetShiftValue();
            Rectangle bound = obj.Bound;
            Rectangle rotated = Utilities.GetRotatedBounds(bound, new Point(bound.X + bound.Width / 2, bound.Y + bound.Height / 2), obj.Rotation);
            int child = IndexOf(obj);
            foreach (IObject parent in GetMagneticShape())
            {
                if (parent != obj && IndexOf(parent) < child && parent.RectangleInObject(rotated, shift))
                {
                    obj.MagneticParent = parent;
                    return;
                }
            }
        }

        public List<IObject> GetMagneticShape()
        {
            return FindAll(o => o.Magnetic && !o.Deleted);
        }

        /// <summary>
        /// The objects of list to act on: withoutChild leaves out those whose magnetic parent is
        /// in the list too (the parent carries them), withoutLocked those locked in place.
        /// </summary>
        public List<IObject> GetFilterShape(List<IObject> list, bool withoutChild, bool withoutLocked)
        {
            return list.FindAll(o => !(withoutChild && o.MagneticParent != null && list.Contains(o.MagneticParent)) && !(withoutLocked && o.LockInPlace));
        }

        /// <summary>
        /// A copy of the list without deleted objects, which may be changed while it is walked.
        /// </summary>
        public List<IObject> GetAllShape()
        {
            return FindAll(o => !o.Deleted);
        }

        public void DoReadonly(bool value)
        {
            foreach (IObject obj in this)
            {
                obj.IsReadonly = value;
            }
        }

        /// <summary>
        /// Objects dragged onto another object hand it the drop: the topmost object outside list
        /// under the centre of target runs its action script.
        /// </summary>
        public void DragDropObject(IObject target, List<IObject> list)
        {
            if (target == null)
            {
                return;
            }
            Point shift = ObneVexCore.GetShiftValue();
            Rectangle centre = new Rectangle(target.Bound.X + target.Bound.Width / 2, target.Bound.Y + target.Bound.Height / 2, 1, 1);
            ShapeEvent.ShiftRectangle(target, shift, ref centre);
            IObject drop = FindLast(o => !o.Deleted && !list.Contains(o) && o.RectangleInObject(centre, shift));
            if (drop != null)
            {
                drop.ExecuteCommand();
            }
        }

        /// <summary>
        /// The page board is left: its linked sounds stop and its running scripts are
        /// interrupted. arg is the page event's argument; the page change passes "".
        /// </summary>
        public void OnLeave(CBoard board, string arg)
        {
            if (board == null)
            {
                return;
            }
            foreach (IObject obj in board.ShapeList)
            {
                if (obj.LinkSound != null)
                {
                    Utilities.StopSound(obj.LinkSound);
                }
                if (obj.IsRunning)
                {
                    obj.pv.staus = state.interrupted;
                }
            }
        }

        /// <summary>
        /// The page board is shown: its objects start again from their initial state.
        /// </summary>
        public void OnLoad(CBoard board, string arg)
        {
            foreach (IObject obj in board.ShapeList)
            {
                obj.InitObject();
            }
        }
    }
}
