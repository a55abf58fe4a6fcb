/*
 * A drawing-board object that bundles several IObject shapes into one unit. It renders them once
 * into a cached bitmap, then treats that bitmap as a single image for hit testing, resizing,
 * drawing, erasing and flipping. UpdateImage must run before Draw, DoEraser or Flip, since all of
 * them work on the Image it creates. Erasing paints erase rectangles in a marker colour onto Image
 * and makes that colour transparent; RecoverEraser snapshots and restores the drawing.
 * ExecuteCommand runs the ActionCommand text line by line on a thread-pool thread through the
 * parser state in pv, and BinaryFormatter serialization gives a deep Clone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace ZenraNor
{
    /// <summary>
    /// Serializable so Clone can deep-copy through BinaryFormatter; fields marked NonSerialized
    /// come back at their default values (null, false, zero) in every copy.
    /// </summary>
    [Serializable]
    public class CGroup : IObject, ICloneable
    {
        #region constructor destructor

        /// <summary>
        /// Keeps the caller's list reference itself, so later changes to slist are seen by the
        /// group; Bound and Image stay empty until UpdateImage runs.
        /// </summary>
        public CGroup(List<IObject> slist)
        {

            GroupList = slist;
        }

        public List<IObject> GroupList
        {
            get { return m_GroupList; }
            set { m_GroupList = value; }
        }

        #endregion

        #region Public members

        float m_initRotation;
        public float InitRotation
        {
            get { return m_initRotation; }
            set { m_initRotation = value; }
        }

        public Rectangle InitBound
        {
            get { return m_initBound; }
            set { m_initBound = value; }
        }

        /// <summary>
        /// Replaced wholesale by UpdateImage and RecoverEraser, which dispose the previous bitmap
        /// first; DoEraser and Flip change it in place.
        /// </summary>
        public Bitmap Image //구성 object들을 그려놓은 Image
        {
            get { return m_Image; }
            set { m_Image = value; }
        }

        //그룹 오브젝트 이미지 갱신
        public void UpdateImage(Point shiftValue)
        {
            // One slot per member for each edge, filled in list order so index i matches the i-th
            // member.
            int[] rectLeft = new int[GroupList.Count];
            int[] rectTop = new int[GroupList.Count];
            int[] rectRight = new int[GroupList.Count];
            int[] rectBottom = new int[GroupList.Count];

            int i = 0;

            foreach (IObject obj in GroupList)
            {
                // Side effect: every member loses its selection whenever the group image is
                // rebuilt.
                obj.Selected = false;
                Rectangle rect = obj.Bound;
                // Each member's bound is moved by the view shift, so all edges are measured in the
                // same shifted space that the members are drawn in below.
                ShapeEvent.ShiftRectangle(obj, shiftValue, ref rect);

                // Rotation is about the member's own centre with integer halving, so a 101x40 rect
                // at (0,0) turns around (50,20); the rotated box, not the raw rectangle, feeds the
                // edge arrays.
                Point rotateMid = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                rect = Utilities.GetRotatedBounds(rect, rotateMid, obj.Rotation);

                rectLeft[i] = rect.Left;
                rectTop[i] = rect.Top;
                rectRight[i] = rect.Right;
                rectBottom[i] = rect.Bottom;

                i++;
            }

            // The four edge arrays go to a Utilities helper whose rectangle is then widened by 10
            // on every side: X 50 with Width 100 becomes X 40 with Width 120.
            Rectangle r = Utilities.GetFuckBounds(rectLeft, rectTop, rectRight, rectBottom);
            r.X -= 10;
            r.Y -= 10;
            r.Width += 20;
            r.Height += 20;
            // Bound is set from the same rectangle the bitmap is sized from, so after this call
            // Bound and Image have matching sizes.
            Bound = r;


            // The old bitmap is released before replacement because GDI+ bitmaps hold unmanaged
            // memory.
            if (Image != null)
            {
                Image.Dispose();
            }
            Image = new Bitmap(r.Width, r.Height);

            Graphics g = Graphics.FromImage(Image);

            // Members draw with r.Location as base point and rotation on, which matches how Draw
            // in this class subtracts basePoint to place content relative to a bitmap origin.
            foreach (IObject obj in GroupList)
            {
                obj.Draw(g, r.Location, shiftValue, true);
            }
            g.Dispose();
        }

        /// <summary>
        /// Initial setup is left entirely to ShapeEvent, with the group itself passed in.
        /// </summary>
        public virtual void InitObject()
        {
            ShapeEvent.InitObject(this);
        }

        /// <summary>
        /// Groups define no handle action here; the body is empty.
        /// </summary>
        public virtual void HitFunction(int handle)
        {
        }

        /// <summary>
        /// Groups report no button status; callers always get null.
        /// </summary>
        public virtual DrawButton HitStatus()
        {
            return null;
        }

        /// <summary>
        /// Returns a handle number from 1 to 9, 0 for a hit on the body, or -1 for a miss.
        /// </summary>
        public virtual int HitTest(Point point, Point shiftValue, MouseButtons args)//오브젝트의 핸들을 확인하는 함수
        {
            // Under zoom the screen point is mapped back to board space by dividing by ZoomRate
            // and then subtracting TotalPoint: with rate 2 and TotalPoint (10,0), the point
            // (100,40) becomes (40,20).
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                point.X = (int)(point.X / CV.DrawVar.CurrentBoard.Zoom.ZoomRate) - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                point.Y = (int)(point.Y / CV.DrawVar.CurrentBoard.Zoom.ZoomRate) - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
            }

            // Handle geometry is measured against the bound shifted by the view offset, the same
            // space that PointInObject uses.
            Rectangle RT = this.Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref RT);

            // For a rotated group, the point is passed through Utilities.RotateMousePointer with
            // the shifted bound and the rotation, then rounded up by Point.Ceiling, before any
            // rectangle test.
            if (this.Rotation != 0)
            {
                PointF newpt = Utilities.RotateMousePointer(
                   point,
                   CV.s_frmDrawSurface.ClientRectangle,
                   RT,
                   this.Rotation);
                point = Point.Ceiling(newpt);
            }
            if (Selected)
            {
                // Handles are checked from 9 down to 1, so where padded areas overlap the higher
                // number wins. Handle 3 is always tested; 9 needs rotation unlocked and no
                // magnetic parent, 7 needs Link and LinkCorner, and 5 is skipped in eraser mode.
                for (int i = 9; i >= 1; i--)
                {
                    if (i == 3 ||
                        i == 9 && !LockInRotate && null == MagneticParent  ||
                        i == 7 && this.Link && LinkCorner ||
                        !this.IsEraser && i == 5)
                    {
                        Rectangle tmpRT = ShapeEvent.GetResizePointRectangle(this, i);
                        ShapeEvent.ShiftRectangle(this, shiftValue, ref tmpRT);

                        // Every handle area grows by 20 in both directions. The -10 on Y centres
                        // it vertically, but X moves by -10 only for handle 9, so the other areas
                        // extend 20 pixels to the right of the handle.
                        if (i == 9)
                        {
                            tmpRT.X -= 10;
                        }
                        tmpRT.Y -= 10;
                        tmpRT.Width += 20;
                        tmpRT.Height += 20;

                        if (tmpRT.Contains(point))
                        {
                            return i;
                        }
                    }
                }
            }
            else
            {
                // When the group is not selected, only the link-corner handle 7 can be hit, padded
                // 10 on every side and only if Link and LinkCorner are both set.
                Rectangle tmpRT = ShapeEvent.GetResizePointRectangle(this, 7);
                ShapeEvent.ShiftRectangle(this, shiftValue, ref tmpRT);
                tmpRT.X -= 10;
                tmpRT.Y -= 10;
                tmpRT.Width += 20;
                tmpRT.Height += 20;
                if (tmpRT.Contains(point) && Link && LinkCorner)
                {
                    return 7;
                }
            }
            // The body test uses the point after the zoom and rotation mapping above.
            if (PointInObject(point, shiftValue))
            {
                return 0;
            }

            return -1;
        }

        /// <summary>
        /// An axis-aligned test on the shifted bound; Rectangle.Contains excludes the right and
        /// bottom edges, so a bound at X 0 with width 100 holds X 0 through 99.
        /// </summary>
        public virtual bool PointInObject(Point point, Point shiftValue)
        {
            Rectangle RT = Bound;

            ShapeEvent.ShiftRectangle(this, shiftValue, ref RT);

            if (RT.Contains(point))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True if the shifted bound shares any area with rect; IntersectsWith counts rectangles
        /// that only touch along an edge as not overlapping.
        /// </summary>
        public virtual bool RectangleInObject(System.Drawing.Rectangle rect, Point shiftValue)
        {
            Rectangle RT = Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref RT);

            return RT.IntersectsWith(rect);
        }

        /// <summary>
        /// Computes the new bound while handle handleNumber is dragged to point, starting from rect
        /// and fitting the result to rect's width-to-height ratio.
        /// </summary>
        public virtual Rectangle GetRectangle(Point point, Rectangle rect, int handleNumber)
        {
            Rectangle newrect = rect;

            int tmpleft = newrect.Left;
            int tmptop = newrect.Top;
            int tmpright = newrect.Right;
            int tmpbottom = newrect.Bottom;
            int ooldw = tmpright - tmpleft;
            int ooldh = tmpbottom - tmptop;

            // The mouse point goes through the same rotation mapping as in HitTest, here measured
            // against rect, before any edge moves.
            PointF newpt = Utilities.RotateMousePointer(
                    point,
                    CV.s_frmDrawSurface.ClientRectangle,
                    newrect,
                    Rotation);

            point = Point.Ceiling(newpt);

            // Handles run clockwise from the top-left: 1 top-left, 2 top, 3 top-right, 4 right, 5
            // bottom-right, 6 bottom, 7 bottom-left, 8 left. Each moves only the edges it touches,
            // and any other number leaves all four.
            switch (handleNumber)
            {
                case 1:
                    tmpleft = point.X;
                    tmptop = point.Y;
                    break;
                case 2:
                    tmptop = point.Y;
                    break;
                case 3:
                    tmpright = point.X;
                    tmptop = point.Y;
                    break;
                case 4:
                    tmpright = point.X;
                    break;
                case 5:
                    tmpright = point.X;
                    tmpbottom = point.Y;
                    break;
                case 6:
                    tmpbottom = point.Y;
                    break;
                case 7:
                    tmpleft = point.X;
                    tmpbottom = point.Y;
                    break;
                case 8:
                    tmpleft = point.X;
                    break;
            }
            double scale = 0;
            int ww = tmpright - tmpleft;
            int hh = tmpbottom - tmptop;
            // A drag past the opposite edge gives a negative size and returns a 1x1 rectangle at
            // the origin, the same result used below for sizes under 40 pixels.
            if (ww < 0 || hh < 0)
            {
                return new Rectangle(0, 0, 1, 1);
            }

            try
            {
                // Scale picks which side to keep so the old ratio holds. Old 200x100 dragged to
                // 100x100: 200/100 = 2 beats 100/100 = 1, so scale becomes 2 and hh becomes 50,
                // giving 100x50.
                if ((ooldw / ww) > (scale = 1d * ooldh / hh))
                {
                    scale = 1d * ooldw / ww;
                    hh = (int)(ooldh / scale);
                }
                else
                {
                    ww = (int)(ooldw / scale);
                }
            }
            catch
            {
                // A zero ww throws on the integer division, and the group falls back to
                // FirstBound.
                return FirstBound;
            }

            // Below 40 pixels on either side gives the 1x1 result; otherwise the moved left and
            // top edges carry the fitted size.
            if (ww < 40 || hh < 40)
            {
                return new Rectangle(0, 0, 1, 1);
            }
            else
            {
                return new Rectangle(tmpleft, tmptop, ww, hh);
            }
        }

        //그룹 오브젝트 그리기
        public virtual void Draw(Graphics g, Point basePoint, Point shiftValue, bool DoRotation)
        {
            // rbound is the bound made relative to basePoint and then view-shifted; icobound is
            // the handle-7 rectangle where a link icon is drawn.
            Rectangle rbound = this.Bound;
            Rectangle icobound = ShapeEvent.GetResizePointRectangle(this, 7);
            rbound.X -= basePoint.X;
            rbound.Y -= basePoint.Y;

            ShapeEvent.ShiftRectangle(this, shiftValue, ref rbound);
            ShapeEvent.ShiftRectangle(this, shiftValue, ref icobound);

            // The container keeps the transform changes below local, and EndContainer restores the
            // caller's Graphics state.
            GraphicsContainer grContainer = g.BeginContainer();
            // Graphics.Transform hands back a copy, so mat is edited and then assigned back to g.
            Matrix mat = g.Transform;

            PointF midPoint = Point.Empty;
            // Under zoom the matrix scales by ZoomRate, and the rectangles move by TotalPoint in
            // unscaled units. The rotation centre is computed in scaled units because the rotation
            // is appended after the scale: with rate 2, zero TotalPoint and rbound (10,10,40,20),
            // the centre is (60,40).
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                mat.Scale(CV.DrawVar.CurrentBoard.Zoom.ZoomRate, CV.DrawVar.CurrentBoard.Zoom.ZoomRate);
                rbound.X += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                rbound.Y += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
                icobound.X += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                icobound.Y += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;

                midPoint = new PointF(rbound.X * CV.DrawVar.CurrentBoard.Zoom.ZoomRate + rbound.Width * CV.DrawVar.CurrentBoard.Zoom.ZoomRate / 2,
                            rbound.Y * CV.DrawVar.CurrentBoard.Zoom.ZoomRate + rbound.Height * CV.DrawVar.CurrentBoard.Zoom.ZoomRate / 2);
            }
            else
            {
                // Without zoom the centre uses integer halving, so a width of 41 gives an offset
                // of 20.
                midPoint = new PointF(rbound.X + rbound.Width / 2, rbound.Y + rbound.Height / 2);
            }


            // With DoRotation false the group is drawn unrotated, as RecoverEraser does when it
            // takes its snapshot.
            if (DoRotation)
            {
                mat.RotateAt((float)Rotation, midPoint, MatrixOrder.Append);
            }
            g.Transform = mat;

            // An Alpha other than 1 draws through a colour matrix whose fourth diagonal entry
            // scales each pixel's alpha, e.g. 0.5 halves it; exactly 1 uses plain DrawImage.
            if (Alpha != 1.0f)
            {
                float[][] matrixItems ={ 
                   new float[] {1,0,0,0,0},
                   new float[] {0,1,0,0,0},
                   new float[] {0,0,1,0,0},
                   new float[] {0,0,0,Alpha,0},
                   new float[] {0,0,0,0,1}};

                ColorMatrix colorMatrix = new ColorMatrix(matrixItems);

                ImageAttributes imageAtt = new ImageAttributes();
                imageAtt.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                // The source is the whole bitmap and the destination is rbound, so the image is
                // stretched whenever Bound and the Image size differ.
                g.DrawImage(Image,
                    new Rectangle(new Point(rbound.X, rbound.Y), new Size(rbound.Width, rbound.Height)), 0, 0, Image.Width, Image.Height,
                        GraphicsUnit.Pixel, imageAtt);
            }
            else
            {
                g.DrawImage(Image, rbound.X, rbound.Y, rbound.Width, rbound.Height);
            }

            // At most one icon is drawn, chosen in the order sound, page, script, and scaled to
            // 20x20 at the handle-7 corner.
            if (Link && LinkCorner)
            {
                if (LinkSound != null)
                {
                    g.DrawImage(CImage.SoundIcon,
                          new Rectangle(icobound.X, icobound.Y, 20, 20),
                          new Rectangle(0, 0, CImage.SoundIcon.Width, CImage.SoundIcon.Height),
                          GraphicsUnit.Pixel);
                }
                else if (LinkPage != null)
                {
                    g.DrawImage(CImage.PageIcon,
                          new Rectangle(icobound.X, icobound.Y, 20, 20),
                          new Rectangle(0, 0, CImage.PageIcon.Width, CImage.PageIcon.Height),
                          GraphicsUnit.Pixel);
                }
                else if (LinkScript != null)
                {
                    g.DrawImage(CImage.ExecIcon,
                          new Rectangle(icobound.X, icobound.Y, 20, 20),
                          new Rectangle(0, 0, CImage.ExecIcon.Width, CImage.ExecIcon.Height),
                          GraphicsUnit.Pixel);
                }
            }
            // Restores the transform that was in force before BeginContainer.
            g.EndContainer(grContainer);
        }

        public virtual void DrawSelected(Graphics g, Point shiftPoint)
        {
            // Outline and handles come from ShapeEvent, with the group passed in.
            ShapeEvent.DrawSelected(this, g, shiftPoint, true);
            return;
        }


        public virtual void Dispose()
        {
            // Any link sound is stopped, and the group is only marked deleted so that Recover can
            // bring it back.
            if (LinkSound != null)
            {
                Utilities.StopSound(LinkSound);
            }
            // If Image is already null, the exception is swallowed, with Deleted already set.
            try
            {
                Deleted = true;
                Image.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Clears Deleted and rebuilds Image from the members with zero shift, since Dispose
        /// released the old bitmap; failures are ignored.
        /// </summary>
        public virtual void Recover()
        {
            try
            {
                Deleted = false;
                UpdateImage(new Point());
            }
            catch { }
        }

        #region ICloneable 멤버

        public object Clone()
        {
            // Deep copy by serializing to memory and reading back. Everything reachable from
            // serializable fields is copied, including GroupList members, Image, RecoverImage and
            // the erase path, while pv, states, SourceFile, ButtonEffect, FreeRatio and
            // BeforeRotation restart at defaults.
            BinaryFormatter formatter = new BinaryFormatter(
               null, new StreamingContext(StreamingContextStates.Clone));
            MemoryStream memoryStream = new MemoryStream();
            formatter.Serialize(memoryStream, this);
            // Rewinds the stream so Deserialize reads from the start.
            memoryStream.Position = 0;

            object newObject = formatter.Deserialize(memoryStream);
            memoryStream.Close();
            return newObject;
        }

        #endregion

        public bool DoEraser()
        {
            // An empty erase path ends eraser mode and releases the saved RecoverImage; the image
            // is left untouched and false is returned.
            if (ErasePath.Count == 0)
            {
                IsEraser = false;
                if (RecoverImage != null)
                {
                    RecoverImage.Dispose();
                    RecoverImage = null;
                }
                return false;
            }
            try
            {
                IsEraser = true;
                // Erasing edits Image in place, so any later UpdateImage discards the effect until
                // DoEraser runs again.
                Graphics g = Graphics.FromImage(Image);

                GraphicsContainer grContainer = g.BeginContainer();

                foreach (EraseRectangle eRect in ErasePath)
                {
                    var rt = eRect.Bound;


                    var rotate = eRect.Rotation;

                    // Corners go clockwise from the top-left and are turned by the negative of the
                    // erase rectangle's rotation through Utilities.RotatePoints around rt.
                    PointF[] p = new PointF[]{
                        new PointF(rt.X,rt.Y),
                        new PointF(rt.Right,rt.Y),
                        new PointF(rt.Right,rt.Bottom),
                        new PointF(rt.X,rt.Bottom)
                    };
                    p = Utilities.RotatePoints(p, rt, -rotate);

                    // This marker colour must match the one given to MakeTransparent below; any
                    // group pixel that already has exactly this colour becomes transparent too.
                    g.FillPolygon(new SolidBrush(Color.FromArgb(33, 0, 33)), p);
                }

                g.EndContainer(grContainer);
                g.Dispose();

                Image.MakeTransparent(Color.FromArgb(33, 0, 33));

                // The result is the negation of Utilities.FindEmtpyColor on the erased image; any
                // exception inside the block gives false.
                if (Utilities.FindEmtpyColor(Image) == false)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch { }
            return false;
        }

        public void RecoverEraser()
        {
            // The first call snapshots the current unrotated drawing into RecoverImage. Later
            // calls replace Image with a copy of it, so the snapshot stays usable for further
            // restores.
            if (RecoverImage == null)
            {
                var rect = Bound;
                Bitmap btmp = new Bitmap(rect.Width, rect.Height);
                Graphics g = Graphics.FromImage(btmp);
                // Passing the bound's own location as base point puts the group at the bitmap
                // origin, with no view shift and no rotation.
                Draw(g, Point.Ceiling(rect.Location), Point.Empty, false);
                g.Dispose();
                RecoverImage = btmp;
            }
            else
            {
                if (Image != null)
                {
                    Image.Dispose();
                }
                Image = (Bitmap)RecoverImage.Clone();
            }
        }

        public virtual void Flip(string type)
        {
            // Any type other than FlipHorizontal flips vertically, since Rotate180FlipX equals a
            // flip across the horizontal axis. Only the cached image changes, so the next
            // UpdateImage discards the flip.
            if (type.Equals("FlipHorizontal"))
            {
                Image.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }
            else
            {
                Image.RotateFlip(RotateFlipType.Rotate180FlipX);
            }

        }

        public bool ShowExecuteIcon
        {
            get
            {
                bool b = false;
                // True only when the group has a Name and a non-empty ActionCommand.
                if (Name != null && ActionCommand != null && ActionCommand.Length > 0)
                {
                    b = true;
                }

                return b;
            }
        }

        public bool ExecuteCommand()
        {
            bool result = true;

            if (ShowExecuteIcon)
            {
                 // Returns false only while a script is running and the parser status is not
                 // interrupted; otherwise it returns true, even when there is nothing to run.
                 if (IsRunning && !(pv.staus == state.interrupted))
                {
                    return false;
                }

                // IsRunning is set before queueing, so a second call made before the worker starts
                // is refused by the check above.
                IsRunning = true;
                WaitCallback w = new WaitCallback(ExecuteCommandThread);

                // The following line of code calls a method to execute on 
                // another thread.
                ThreadPool.QueueUserWorkItem(w, "Thread1");

            }

            return result;
        }

        private void ExecuteCommandThread(Object status)
        {
            // Runs on a pool thread. It clears the parser's variables and rebuilds its
            // name-to-shape map, then replays collected for and while bodies whenever parseAction
            // flags them.
            pv.Vars.Clear();
            pv.StrVars.Clear();

            pv.IntArray.Clear();
            pv.StrArray.Clear();

            pv.MyShapes.Clear();

            // Iterates over a ToArray copy of the board's shape list.
            foreach (IObject obj in CV.DrawVar.CurrentBoard.ShapeList.ToArray())
            {
                // Deleted and unnamed shapes are left out of the map.
                if (!obj.Deleted && null!= obj.Name)
                {
                    // A duplicate name is made distinct by appending a new GUID string and a
                    // random number after a 50 ms pause; this renames the shape itself, not only
                    // its key.
                    if (pv.MyShapes.ContainsKey(obj.Name))
                    {
                        Thread.Sleep(50);
                        obj.Name = obj.Name + Utilities.NewGuid() + new Random((int)DateTime.Now.Ticks + new Random().Next(10000)).Next(10000);    
                    }


                    try
                    {
                        if (!pv.MyShapes.ContainsKey(obj.Name))
                        {
                            pv.MyShapes.Add(obj.Name, obj);
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
            }

            try
            {


                IsRunning = true;



                // Lines are split on newline only; a carriage return left over from CRLF text is
                // removed by the Trim below.
                string[] actions = ActionCommand.Split('\n');


                // Every block flag, counter and body list in pv is reset, so state from an earlier
                // run does not carry into this one.
                pv.ActionCommandSleepSecond = 0;
                pv.tweenMode = false;


                pv.ifMode = false;
                pv.ifResult = false;

                pv.forMode = false;
                pv.executeFor = false;


                pv.whileMode = false;
                pv.whileResult = false;
                pv.executeWhile = false;


                pv.step = 0;
                pv.forStep = 0;
                pv.scnt = 0;

                pv.script = new List<string>[20];
                for (int i = 0; i < 16; i++)
                {
                    pv.script[i] = new List<string>();
                }
                pv.actionListFor = new List<string>();
                pv.actionListWhile=new List<string>();

                // errorline counts parsed lines and stops advancing once pv.error is set, so it
                // stays at the line that raised the error.
                pv.errorline = 0;


                foreach (string a in actions)
                {
                    string action = a.Trim();

                    if (!pv.error)
                        pv.errorline += 1;


                    // Every line, including block headers, goes through parseAction first; the
                    // flags it sets decide whether a block is replayed below.
                    pv.parseAction(CV.DrawVar.CurrentBoard, action);


                    if (pv.executeFor)
                    {
                        // The for body is replayed forStep-1 times, e.g. forStep 3 gives two
                        // passes. A while block that closes inside the body is run to completion
                        // within that pass and then cleared.
                        for (int fornum = 0; fornum < pv.forStep-1; fornum++)
                        {
                            foreach (string forstr in pv.actionListFor)
                            {
                                
                                pv.parseAction(CV.DrawVar.CurrentBoard, forstr.Trim());

                                
                                if (pv.executeWhile)
                                {
                                    // whileCond holds the condition, a comma and a type: type str
                                    // selects checkCondStr, and anything else selects checkCond. A
                                    // whileCond without a comma throws and ends the run through
                                    // the catch below.
                                    string[] strCond = pv.whileCond.Split(',');
                                    string cond = strCond[0].Trim();
                                    if (strCond[1].Trim().Equals("str"))
                                    {
                                        pv.whileResult = pv.checkCondStr(cond);
                                    }
                                    else
                                    {
                                        pv.whileResult = pv.checkCond(cond);
                                    }

                                    while (pv.whileResult)
                                    {
                                        foreach (string whilestr in pv.actionListWhile)
                                        {

                                            pv.parseAction(CV.DrawVar.CurrentBoard, whilestr.Trim());
                                        }

                                        strCond = pv.whileCond.Split(',');
                                        cond = strCond[0].Trim();
                                        if (strCond[1].Trim().Equals("str"))
                                        {
                                            pv.whileResult = pv.checkCondStr(cond);
                                        }
                                        else
                                        {
                                            pv.whileResult = pv.checkCond(cond);
                                        }

                                        // Each while pass ends with a 100 ms pause before the next
                                        // condition check takes effect.
                                        Thread.Sleep(100);
                                    }
                                    pv.executeWhile = false;
                                    pv.actionListWhile.Clear();

                                }
                            }
                            
                        }
                        // for state is cleared so the next script line starts outside any loop.
                        pv.executeFor = false;
                        pv.actionListFor.Clear();

                    }

                    // The same while handling as above, for a while block closed at top level.
                    if (pv.executeWhile)
                    {
                        string[] strCond = pv.whileCond.Split(',');
                        string cond = strCond[0].Trim();
                        if (strCond[1].Trim().Equals("str"))
                        {
                            pv.whileResult = pv.checkCondStr(cond);
                        }
                        else
                        {
                            pv.whileResult = pv.checkCond(cond);
                        }

                        while (pv.whileResult)
                        {
                            foreach (string whilestr in pv.actionListWhile)
                            {

                                pv.parseAction(CV.DrawVar.CurrentBoard, whilestr.Trim());
                            }

                            strCond = pv.whileCond.Split(',');
                            cond = strCond[0].Trim();
                            if (strCond[1].Trim().Equals("str"))
                            {
                                pv.whileResult = pv.checkCondStr(cond);
                            }
                            else
                            {
                                pv.whileResult = pv.checkCond(cond);
                            }

                            Thread.Sleep(100);
                        }
                        pv.executeWhile = false;
                        pv.actionListWhile.Clear();

                    }

                }
            }
            catch (Exception e)
            {
                // Any script failure is reported in a message box raised from the pool thread.
                MessageBox.Show(e.ToString());
            }

            // Cleared after every run, so ExecuteCommand accepts a new start.
            IsRunning = false;
        }

        public virtual Point ShiftPoint
        {
            get { return m_ShiftPoint; }
            set { m_ShiftPoint = value; }
        }

        public virtual bool Selected
        {
            get
            {
                return m_IsSelected;
            }
            set
            {
                m_IsSelected = value;
                // Deselecting also hides the border; selecting leaves ShowBorder as it was.
                if (!value)
                {
                    ShowBorder = false;
                }
            }
        }

        public virtual bool ShowBorder
        {
            get { return m_ShowBorder; }
            set { m_ShowBorder = value; }
        }

        public virtual float Rotation
        {
            get { return m_currentRotation; }
            set { m_currentRotation = value; }
        }

        public virtual float BeforeRotation
        {
            get { return m_beforeRotation; }
            set { m_beforeRotation = value; }
        }

        public virtual float Alpha
        {
            get { return m_alphavalue; }
            set { m_alphavalue = value; }
        }


        public virtual float OriginalRotation
        {
            get { return m_originalRotation; }
            set { m_originalRotation = value; }
        }

        public virtual float StartingRotation
        {
            get { return m_startingRotation; }
            set { m_startingRotation = value; }
        }


        public virtual int ResizePoint
        {
            get { return m_ResizePoint; }
            set { m_ResizePoint = value; }
        }


        public virtual Rectangle Bound
        {
            get
            {
                // The two corners are normalised on read, so Start and End may be in any order:
                // Start (50,20) and End (10,40) give X 10, Y 20, Width 40, Height 20.
                int left = (m_Start.X < m_End.X) ? m_Start.X : m_End.X;
                int top = (m_Start.Y < m_End.Y) ? m_Start.Y : m_End.Y;
                int right = (m_Start.X < m_End.X) ? m_End.X : m_Start.X;
                int bottom = (m_Start.Y < m_End.Y) ? m_End.Y : m_Start.Y;
                return Rectangle.FromLTRB(left, top, right, bottom);
            }
            set
            {
                // The setter stores the top-left and bottom-right corners of the value passed in.
                m_Start = new Point(value.X, value.Y);
                m_End = new Point(value.Right, value.Bottom);
            }
        }

        public virtual Rectangle FirstBound
        {
            get { return m_firstBound; }
            set { m_firstBound = value; }
        }

        public virtual Rectangle BeforeBound
        {
            get { return m_beforeBound; }
            set { m_beforeBound = value; }
        }

        public virtual Bitmap MemoryImage
        {
            // Groups keep no memory image: reads give null and writes are ignored. The stream
            // methods below do nothing, and MemoryStreamToDisk returns null.
            get { return null; }
            set { }
        }

        public virtual void SaveToMemoryStream()
        {
        }

        public virtual string MemoryStreamToDisk()
        {
            return null;
        }

        public virtual void DisposeMemoryStream()
        {
        }

        public virtual bool LockInPlace
        {
            get { return m_Locked; }
            set { m_Locked = value; }
        }

        public virtual bool LockInRotate    
        {
            get { return m_LockInRotate; }
            set { m_LockInRotate = value; }
        }

        public virtual bool LockWithoutIcon
        {
            get { return m_LockWithoutIcon; }
            set { m_LockWithoutIcon = value; }
        }


        public virtual bool Deleted
        {
            get { return m_Delete; }
            set { m_Delete = value; }
        }

        public virtual bool CloneObject
        {
            get { return m_Clone; }
            set { m_Clone = value; }
        }


        public virtual bool IsEraser
        {
            get { return m_IsEraser; }
            set { m_IsEraser = value; }
        }

        public virtual List<EraseRectangle> ErasePath
        {
            get
            {
                // Created on first read, so callers and DoEraser get an empty list instead of
                // null.
                if (m_ErasePath == null)
                {
                    m_ErasePath = new List<EraseRectangle>();
                }
                return m_ErasePath;
            }
            set { m_ErasePath = value; }
        }

        public virtual string LinkSound
        {
            get { return m_LinkSound; }
            set { m_LinkSound = value; }
        }

        public virtual string LinkPage
        {
            get { return m_LinkPage; }
            set { m_LinkPage = value; }
        }

        public virtual string LinkFunc
        {
            get { return m_LinkFunc; }
            set { m_LinkFunc = value; }
        }

        public virtual string LinkScript
        {
            get { return m_LinkScript; }
            set { m_LinkScript = value; }
        }

        public virtual bool LinkCorner
        {
            get { return m_LinkCorner; }
            set { m_LinkCorner = value; }
        }

        public virtual bool Link
        {
            get { return m_Link; }
            set { m_Link = value; }
        }

        public virtual String Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public virtual bool IsMedia
        {
            get { return m_IsMedia; }
            set { m_IsMedia = value; }
        }

        public virtual String ID
        {
            get
            {
                // A GUID string is assigned on first read and then kept; setting null makes the
                // next read generate a new one.
                if (m_ID == null)
                {
                    m_ID = Utilities.NewGuid();
                }
                return m_ID;
            }
            set
            {
                m_ID = value;
            }
        }

        public virtual bool IsReadonly
        {
            get { return m_IsReadonly; }
            set { m_IsReadonly = value; }
        }


        public virtual string TypeName
        {
            get { return "Group"; }
        }

        public virtual bool IsRunning
        {
            get { return m_IsRunning; }
            set { m_IsRunning = value; }
        }

        public virtual int ExecScriptLine
        {
            get { return m_ExecScriptLine; }
            set { m_ExecScriptLine = value; }
        }

        public virtual bool Magnetic
        {
            get { return m_Magnetic; }
            set { m_Magnetic = value; }
        }

        public virtual IObject MagneticParent
        {
            get { return m_MagneticParent; }
            set { m_MagneticParent = value; }
        }


        public virtual String RecoverPath
        {
            get { return m_RecoverPath; }
            set { m_RecoverPath = value; }
        }

        public virtual String SourceFile
        {
            get { return m_SourceFile; }
            set { m_SourceFile = value; }
        }

        public virtual bool IsFlick
        {
            get { return m_IsFlick; }
            set { m_IsFlick = value; }
        }



        public virtual String LinkExam
        {
            get { return m_LinkExam; }

            set { m_LinkExam = value; }
        }

        public virtual String LinkExamConfig_Answer
        {
            get
            {
                return m_LinkExamConfig_Answer;
            }
            set
            {
                m_LinkExamConfig_Answer = value;
            }
        }

        public virtual bool LinkExamConfig_ShowButton
        {
            get
            {
                return m_LinkExamConfig_ShowButton;
            }
            set
            {
                m_LinkExamConfig_ShowButton = value;
            }
        }

        public virtual bool LinkExamConfig_ShowGraphic
        {
            get
            {
                return m_LinkExamConfig_ShowGraphic;
            }
            set
            {
                m_LinkExamConfig_ShowGraphic = value;
            }
        }

        public virtual bool IsButton
        {
            // True whenever LinkExam is non-null, even if it is empty.
            get { return (null == LinkExam) ? false : true; }
        }

        public virtual ButtonEffectType ButtonEffect
        {
            get { return m_ButtonEffect; }
            set { m_ButtonEffect = value; }
        }

        /// <summary>
        /// Parser state is not serialized. A clone or loaded group makes a fresh CParserVars on
        /// first use, passing itself to the constructor.
        /// </summary>
        [NonSerialized]
        CParserVars m_parserVars;
        public virtual CParserVars pv
        {
            get
            {
                if (m_parserVars == null)
                {
                    m_parserVars = new CParserVars(this);
                }
                return m_parserVars;
            }
            set
            {
                m_parserVars = value;
            }
        }

        public virtual bool ShowIcon
        {
            get { return m_ShowIcon; }
            set { m_ShowIcon = value; }
        }

        public virtual bool Permanent
        {
            get { return m_Permanent; }
            set { m_Permanent = value; }
        }

        /// <summary>
        /// Not serialized either, and recreated empty on first read.
        /// </summary>
        [NonSerialized]
        Dictionary<string, CObjectAttr> m_states;
        public virtual Dictionary<string, CObjectAttr> states
        {
            get
            {
                if (m_states == null)
                {
                    m_states = new Dictionary<string, CObjectAttr>();
                }
                return m_states;
            }
            set { m_states = value; }
        }

        string m_Data = "";
        public virtual string Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }


        string m_ActionCommand;
        /// <summary>
        /// Script text run by ExecuteCommand, one statement per line.
        /// </summary>
        public virtual string ActionCommand
        {
            get { return m_ActionCommand; }
            set { m_ActionCommand = value; }
        }
        #endregion

        #region Private members

        List<IObject> m_GroupList;
        Bitmap m_Image; //내가 IsEraser모드일때 작업하는장소이다(그룹 오브젝트 그리기)

        /// <summary>
        /// Snapshot made by RecoverEraser; it is disposed and set to null when DoEraser sees an
        /// empty erase path.
        /// </summary>
        private Bitmap RecoverImage;

        Rectangle m_initBound = Rectangle.Empty;

        int m_ExecScriptLine = -1;

        Point m_ShiftPoint;

        /// <summary>
        /// On by default, so a linked group draws its corner icon and can be hit on handle 7 until
        /// this is turned off.
        /// </summary>
        bool m_LinkCorner = true;

        /// <summary>
        /// Not serialized, so clones and loaded groups start at zero.
        /// </summary>
        [NonSerialized]
        float m_beforeRotation;

        bool m_Locked = false;
        bool m_LockInRotate = false;

        bool m_LockWithoutIcon = false;

        bool m_Clone = false;

        bool m_IsEraser = false;
        List<EraseRectangle> m_ErasePath;

        string m_LinkFunc;

        string m_Name;
        bool m_IsMedia = false;
        string m_ID = null;

        bool m_IsReadonly = false;
        bool m_IsRunning = false;

        bool m_Magnetic = false;
        IObject m_MagneticParent = null;

        String m_RecoverPath = null;

        [NonSerialized]
        String m_SourceFile = null;
        bool m_IsFlick = false;

        string m_LinkExam;
        string m_LinkExamConfig_Answer;
        bool m_LinkExamConfig_ShowButton;
        bool m_LinkExamConfig_ShowGraphic;
        [NonSerialized]
        ButtonEffectType m_ButtonEffect;
        string m_LinkSound;
        string m_LinkPage;
        string m_LinkScript;
        bool m_Link;

        bool m_Delete = false;
        Point m_Start;
        Point m_End;
        bool m_IsSelected = false;
        bool m_ShowBorder = false;
        float m_currentRotation;
        float m_originalRotation;
        float m_startingRotation;

        bool m_ShowIcon;
        bool m_Permanent = false;

        /// <summary>
        /// 1 means fully opaque, which makes Draw skip the colour matrix.
        /// </summary>
        float m_alphavalue = 1;
        int m_ResizePoint = -1;
        Rectangle m_firstBound = Rectangle.Empty;
        Rectangle m_beforeBound = Rectangle.Empty;

       
        #endregion




        public virtual bool FreeRatio
        {
            get
            {
                return m_FreeRatio;
            }
            set
            {
                m_FreeRatio = value;
            }
        }

        /// <summary>
        /// Not serialized, so clones and loaded groups start with false.
        /// </summary>
        [NonSerialized]
        bool m_FreeRatio = false;
    }
}
