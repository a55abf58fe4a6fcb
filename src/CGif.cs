/*
 * Represents an animated GIF on the drawing board as a serializable IObject whose box is the span
 * between two stored corner points. HitTest, PointInObject, RectangleInObject and Draw all shift
 * that box by the caller's shiftValue through ShapeEvent before testing or painting. HitTest also
 * maps the mouse point back through zoom and rotation. GetRectangle turns a dragged handle into a
 * new box, and CalcLimitSize holds it to the old aspect ratio and a size range. ExecuteCommand
 * runs the ActionCommand script on a pool thread through the CParserVars from pv, guarded by
 * IsRunning, while the MemoryStream methods keep the GIF file's bytes and a bitmap in memory and
 * write them back to a temp file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Threading;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;


namespace ZenraNor
{
    /// <summary>
    /// Serializable because Clone copies the object by a BinaryFormatter round trip; fields marked
    /// NonSerialized come back as null, zero or false in the copy.
    /// </summary>
    [Serializable()]
    public class CGif : IObject, ICloneable
    {
        /// <summary>
        /// Not serialized, so a clone starts with no surface form, and Dispose on it skips
        /// RemoveFlash.
        /// </summary>
        [NonSerialized]
        private frmMediaGifSurface m_GifSurfaceForm;
        private string m_GifPath;
        /// <summary>
        /// Filled by SaveToMemoryStream from the surface form and released by DisposeMemoryStream.
        /// </summary>
        private System.Drawing.Bitmap m_MovieImage;
        /// <summary>
        /// Holds the full bytes of the file at GifPath once SaveToMemoryStream succeeds;
        /// MemoryStreamToDisk writes them back out.
        /// </summary>
        private System.IO.MemoryStream m_MovieStream;
        [NonSerialized]
        private float m_beforeRotation;

        private Point m_ShiftPoint;
        private bool m_Locked;
        private bool m_LockInRotate;
        private bool m_LockWithoutIcon;
        private bool m_Clone;
        private bool m_IsEraser;
        private List<EraseRectangle> m_ErasePath;

        private string m_LinkFunc;
        private string m_Name;
        private string m_ID;
        private bool m_IsReadonly;
        private bool m_IsMedia = true;
        private bool m_IsRunning = false;
        private int m_ExecScriptLine = -1;
        private bool m_Magnetic = false;
        private IObject m_MagneticParent = null;
        private string m_RecoverPath;
        [NonSerialized]
        private string m_SourceFile;
        private bool m_IsFlick;
        private string m_LinkExam = null;        
        private string m_LinkExamConfig_Answer = null;
        private bool m_LinkExamConfig_ShowButton = false;
        private bool m_LinkExamConfig_ShowGraphic = false;
        [NonSerialized]
        private ButtonEffectType m_ButtonEffect;

        private string m_LinkSound = null;
        private string m_LinkPage = null;
        private string m_LinkScript = null;
        private bool m_Link = false;
        /// <summary>
        /// Starts true, so a linked object shows its corner icon and answers hits on handle 7
        /// unless this is turned off.
        /// </summary>
        private bool m_LinkCorner = true;
        private bool m_Delete = false;

        /// <summary>
        /// m_Start and m_End are opposite corners in either order; Bound takes the min and max of
        /// each axis.
        /// </summary>
        private Point m_Start;
        private Point m_End;
        private float m_alphavalue = 255f;
        /// <summary>
        /// Starts at -1, the same value HitTest returns for a miss.
        /// </summary>
        private int m_ResizePoint = -1;
        /// <summary>
        /// Stays Empty until assigned; CalcLimitSize returns it when its division throws, so an
        /// unset value gives Rectangle.Empty.
        /// </summary>
        private Rectangle m_firstBound = Rectangle.Empty;
        private Rectangle m_beforeBound = Rectangle.Empty;
        private bool m_IsSelected = false;
        private bool m_ShowBorder = false;
        private float m_currentRotation = 0;
        private float m_originalRotation = 0;
        private float m_startingRotation = 0;
        [NonSerialized]
        private CParserVars m_parserVars = null;
        private bool m_ShowIcon;
        private bool m_Permanent = false;
        [NonSerialized]
        private Dictionary<string, CObjectAttr> m_states = null;
        private string m_Data = "";
        private string m_ActionCommand = null;
        [NonSerialized]
        private bool m_FreeRatio = false;
        
        /// <summary>
        /// Leaves the path null and both corners at the origin, so Bound is an empty rectangle
        /// until they are set.
        /// </summary>
        public CGif()
        {

        }
        /// <summary>
        /// Corners are stored as given; they need not be ordered because Bound normalizes them.
        /// </summary>
        public CGif(string path, Point start, Point end)
        {
            m_GifPath = path;
            m_Start = start;
            m_End = end;
        }

        public frmMediaGifSurface GifSurfaceForm
        {
            get { return m_GifSurfaceForm; }
            set { m_GifSurfaceForm = value; }
        }
        public string GifPath
        {
            get { return m_GifPath; }
            set { m_GifPath = value; }
        }


        public virtual void InitObject()
        {
            ShapeEvent.InitObject(this);
        }

        public virtual void HitFunction(int handle)
        {
            
        }

        public virtual DrawButton HitStatus()
        {
            return null;
        }

        /// <summary>
        /// Returns a handle number from 1 to 9 for a handle hit while selected, 7 for the link
        /// corner while not selected, 0 for a point inside the box, and -1 for a miss.
        /// </summary>
        public virtual int HitTest(Point point, Point shiftValue, MouseButtons args)
        {
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                // In zoom mode the screen point is scaled and panned back to board space; with
                // ZoomRate 2 and TotalPoint (50,20), a click at (300,100) becomes (150-50, 50-20)
                // = (100,30).
                point.X = (int)((float)point.X / CV.DrawVar.CurrentBoard.Zoom.ZoomRate) - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                point.Y = (int)((float)point.Y / CV.DrawVar.CurrentBoard.Zoom.ZoomRate) - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;

            }
            Rectangle bound = Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref bound);
            
            // The point is turned back by the object's rotation so the unrotated box and handle
            // rectangles below can be tested directly.
            if (Rotation != 0f)
            {
                PointF rotatePoint = Utilities.RotateMousePointer(point, CV.s_frmDrawSurface.ClientRectangle, bound, Rotation);
                point = Point.Ceiling(rotatePoint);
            }
            if (Selected)
            {
                // Handles are tried from 1 upward, so where hit areas overlap the lower number
                // wins.
                for (int i = 1; i <= 9; i++)
                {
                    // Only handles 3 and 5 are always live. Handle 9 needs rotation unlocked and
                    // no magnetic parent, and handle 7 needs an active link with its corner shown.
                    if (i == 3 || (i == 9 && !LockInRotate && MagneticParent == null) || i == 5 || (i == 7 && Link && LinkCorner))
                    {
                        Rectangle resizePointRect = ShapeEvent.GetResizePointRectangle(this, i);
                        ShapeEvent.ShiftRectangle(this, shiftValue, ref resizePointRect);
                        // Hit areas are enlarged: 10 px above and below, and 20 px to the right.
                        // Only handle 9 is also moved 10 px left, so it is centred; a handle at
                        // (100,100,8,8) tests (100,90,28,28), or (90,90,28,28) for handle 9.
                        if (i == 9)
                        {
                            resizePointRect.X -= 10;
                        }
                        resizePointRect.Y -= 10;
                        resizePointRect.Width += 20;
                        resizePointRect.Height += 20;
                        
                        if (resizePointRect.Contains(point))
                        {
                            return i;
                        }
                    }
                }
            }
            else
            {
                // When not selected, only the link-corner handle can be hit, padded 10 px on every
                // side.
                Rectangle rectangle = ShapeEvent.GetResizePointRectangle(this, 7);
                ShapeEvent.ShiftRectangle(this, shiftValue, ref rectangle);
                rectangle.X -= 10;
                rectangle.Y -= 10;
                rectangle.Width += 20;
                rectangle.Height += 20;
                
                if (rectangle.Contains(point) && Link && LinkCorner)
                {
                    return 7;
                }
            }
            // PointInObject gets the point already mapped for zoom and rotation above.
            if (PointInObject(point, shiftValue))
            {
                return 0;
            }
            return -1;

        }

        /// <summary>
        /// Tests the shifted but unrotated box, doing no zoom or rotation mapping of its own.
        /// </summary>
        public virtual bool PointInObject(Point point, Point shiftValue)
        {
            Rectangle bound = this.Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref bound);
            if (bound.Contains(point))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Any overlap counts, so a selection rectangle that covers only part of the object still
        /// picks it.
        /// </summary>
        public virtual bool RectangleInObject(Rectangle rect, Point shiftValue)
        {
            Rectangle bound = this.Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref bound);
            return bound.IntersectsWith(rect);
        }

        /// <summary>
        /// Moves the box edges that belong to the handle: 1 top-left, 2 top, 3 top-right, 4 right,
        /// 5 bottom-right, 6 bottom, 7 bottom-left, 8 left. Any other number leaves every edge in
        /// place. The point is first turned back by the rotation around the old box; the old and
        /// new sizes then go to CalcLimitSize. For example, box (10,10,100,50) with handle 5
        /// dragged to (210,110) gives a new size of 200x100.
        /// </summary>
        public virtual Rectangle GetRectangle(Point point, Rectangle rect, int handleNumber)
        {
            Rectangle rectangle = rect;
            int left = rectangle.Left;
            int top = rectangle.Top;
            int right = rectangle.Right;
            int bottom = rectangle.Bottom;
            int width = right - left;
            int height = bottom - top;
            PointF rotatedPoint = Utilities.RotateMousePointer(point, CV.s_frmDrawSurface.ClientRectangle, rectangle, this.Rotation);
            point = Point.Ceiling(rotatedPoint);
            switch (handleNumber)
            {
                case 1:
                    left = point.X;
                    top = point.Y;
                    break;

                case 2:
                    top = point.Y;
                    break;

                case 3:
                    right = point.X;
                    top = point.Y;
                    break;

                case 4:
                    right = point.X;
                    break;

                case 5:
                    right = point.X;
                    bottom = point.Y;
                    break;

                case 6:
                    bottom = point.Y;
                    break;

                case 7:
                    left = point.X;
                    bottom = point.Y;
                    break;

                case 8:
                    left = point.X;
                    break;
            }
            int newWidth = right - left;
            int newHeight = bottom - top;
            return this.CalcLimitSize(width, height, left, top, newWidth, newHeight);
        }

        /// <summary>
        /// W and H are the old size, w and h the new one. The result keeps the old aspect ratio by
        /// letting the smaller scale factor win. With old 100x50 and new 200x100, W/w is 0 and the
        /// ratio is 0.5, so w = 100/0.5 = 200 and the 2:1 box is kept. With new 200x50 the ratio is
        /// 1.0, so w becomes 100 and the width snaps back.
        /// </summary>
        public Rectangle CalcLimitSize(int W, int H, int left, int top, int w, int h)
        {
            Rectangle ret = Rectangle.Empty;
            double ratio = 0.0;
            // A negative size means a handle was dragged past the opposite edge; a 1x1 box at the
            // origin is returned instead.
            if (w < 0 || h < 0) { return new Rectangle(0, 0, 1, 1); }
            try
            {
                // W / w is integer division, so it is 0 whenever the new width exceeds the old. A
                // new width of 0 throws DivideByZeroException and lands in the catch. A new height
                // of 0 gives an infinite ratio, which drives w to 0 and fails the minimum check.
                if (W / w > (ratio = (double)H / h))
                {
                    ratio = (double)W / w;
                    h = (int)(H / ratio);
                }
                else
                {
                    w = (int)(W / ratio);
                }
            }
            catch { return FirstBound; }
            // The kept size must lie between 20 and 600 wide and between 20 and 430 tall; outside
            // that range the 1x1 box at the origin is returned.
            if (w < 20 || h < 20) { return new Rectangle(0, 0, 1, 1); }
            if (w > 600 || h > 430) { return new Rectangle(0, 0, 1, 1); }

            ret = new Rectangle(left, top, w, h);
            return ret;
        }

        /// <summary>
        /// Paints only the 20x20 link icon at the handle 7 position when the link corner is on. The
        /// icon is the sound one first, then the page one, then the script one, by whichever link
        /// is set.
        /// </summary>
        public virtual void Draw(Graphics g, Point basePoint, Point shiftValue, bool DoRotation)
        {
            Rectangle bound = this.Bound;
            Rectangle rectangle = ShapeEvent.GetResizePointRectangle(this, 7);
            ShapeEvent.ShiftRectangle(this, shiftValue, ref bound);
            ShapeEvent.ShiftRectangle(this, shiftValue, ref rectangle);
            if (Link && LinkCorner)
            {
                if (LinkSound != null)
                {
                    g.DrawImage(CImage.SoundIcon, new Rectangle(rectangle.X, rectangle.Y, 20, 20), new Rectangle(0, 0, CImage.SoundIcon.Width, CImage.SoundIcon.Height), GraphicsUnit.Pixel);
                }
                else if (LinkPage != null)
                {
                    g.DrawImage(CImage.PageIcon, new Rectangle(rectangle.X, rectangle.Y, 20, 20), new Rectangle(0, 0, CImage.PageIcon.Width, CImage.PageIcon.Height), GraphicsUnit.Pixel);
                }
                else if (LinkScript != null)
                {
                    g.DrawImage(CImage.ExecIcon, new Rectangle(rectangle.X, rectangle.Y, 20, 20), new Rectangle(0, 0, CImage.ExecIcon.Width, CImage.ExecIcon.Height), GraphicsUnit.Pixel);
                }
            }
        }

        public virtual void DrawSelected(Graphics g, Point shiftPoint)
        {
            ShapeEvent.DrawSelected(this, g, shiftPoint, false);
        }

        /// <summary>
        /// Stops a linked sound and, when a GIF surface form is attached, removes the object from
        /// the media surface.
        /// </summary>
        public virtual void Dispose()
        {   
            if (LinkSound != null)
            {
                Utilities.StopSound(LinkSound);
            }
            if (GifSurfaceForm != null)
            {
                CV.s_frmMediaSurface.RemoveFlash(this);
            }
        }

        public virtual void Recover()
        {
        }

        /// <summary>
        /// Makes a deep copy by serializing and deserializing with a Clone streaming context. The
        /// copy keeps the same ID and Name, but NonSerialized members such as the surface form,
        /// parser vars and states come back empty.
        /// </summary>
        public object Clone()
        {
            BinaryFormatter formatter = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Clone));
            MemoryStream serializationStream = new MemoryStream();
            formatter.Serialize(serializationStream, this);
            serializationStream.Position = 0L;
            object copy = formatter.Deserialize(serializationStream);
            serializationStream.Close();
            return copy;
        }
        public bool DoEraser()
        {
            return false;
        }

        public void RecoverEraser()
        {
        }

        public virtual void Flip(string type)
        {
        }

        /// <summary>
        /// True only when the object has a Name and a non-empty ActionCommand; ExecuteCommand does
        /// nothing otherwise.
        /// </summary>
        public bool ShowExecuteIcon
        {
            get
            {
                bool b = false;
                if (Name != null && ActionCommand != null && ActionCommand.Length > 0)
                {
                    b = true;
                }
                return b;
            }
        }

        /// <summary>
        /// Returns false only when a script is already running and the parser status is not
        /// interrupted; in every other case it returns true, even when nothing was queued.
        /// </summary>
        public bool ExecuteCommand()
        {
            bool b = true;
            if (ShowExecuteIcon)
            {
                if (IsRunning && pv.staus != state.interrupted)
                {
                    return false;
                }
                // IsRunning is set before queuing, so a second call made before the worker starts
                // is still refused.
                IsRunning = true;
                // Queue the task.
                ThreadPool.QueueUserWorkItem(new WaitCallback(ExecuteCommandThread), "Thread1");
            }
            return b;
        }


        // This thread procedure performs the task.
        private void ExecuteCommandThread(Object status)
        {
            /// Parser 집합들 초기화
            pv.Vars.Clear();
            // These parser collections are shared through pv, so each run starts from empty
            // variable, array and shape tables.
            pv.StrVars.Clear();
            pv.IntArray.Clear();
            pv.StrArray.Clear();
            pv.MyShapes.Clear();

            // Iterates a snapshot of the board's shape list, so changes made to the board during
            // this loop do not break the enumeration.
            foreach (IObject io in CV.DrawVar.CurrentBoard.ShapeList.ToArray())
            {
                if (!io.Deleted && io.Name != null)
                {
                    // A duplicate name is made unique by appending a GUID and a random number.
                    // This renames the shape on the board itself, not just in the parser's table.
                    if (pv.MyShapes.ContainsKey(io.Name))
                    {
                        // The short sleep lets DateTime.Now.Ticks move on before it seeds the
                        // Random used for the suffix.
                        Thread.Sleep(50);
                        io.Name += Utilities.NewGuid() + new Random((int)DateTime.Now.Ticks + new Random().Next(10000)).Next(10000);
                    }
                    try
                    {
                        if (!pv.MyShapes.ContainsKey(io.Name))
                        {
                            pv.MyShapes.Add(io.Name, io);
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
                // The script is run one line at a time in the order written.
                string[] stmpar = ActionCommand.Split('\n');
                ///// 변수 초기화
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
                    pv.script[i] = new List<string>();
                pv.actionListFor = new List<string>();
                pv.actionListWhile = new List<string>();
                pv.errorline = 0;
                foreach (string s in stmpar)
                {
                    string stmp = s.Trim();

                    // errorline counts lines only until pv.error is set, so it stays on the line
                    // that failed.
                    if (!pv.error)
                        pv.errorline++;

                    // parseAction gathers loop bodies into actionListFor and actionListWhile and
                    // raises executeFor or executeWhile once a loop is ready to run.
                    pv.parseAction(CV.DrawVar.CurrentBoard, stmp);

                    if (pv.executeFor)
                    {
                        // The collected for-body is replayed forStep - 1 times; with forStep 3 it
                        // runs twice here.
                        for (int k = 0; k < pv.forStep - 1; k++)
                        {
                            foreach (string st in pv.actionListFor)
                            {
                                pv.parseAction(CV.DrawVar.CurrentBoard, st.Trim());
                                // A while loop that is completed by a line inside the for-body
                                // runs at once, inside that replay.
                                if (pv.executeWhile)
                                {
                                    // whileCond holds the condition, a comma, then a type; "str"
                                    // selects checkCondStr and anything else checkCond. A
                                    // condition with no comma makes temp[1] throw, and the outer
                                    // catch shows it.
                                    string[] temp = pv.whileCond.Split(',');
                                    string val = temp[0].Trim();
                                    if (temp[1].Trim().Equals("str"))
                                        pv.whileResult = pv.checkCondStr(val);
                                    else
                                        pv.whileResult = pv.checkCond(val);

                                    while (pv.whileResult)
                                    {
                                        foreach (string st2 in pv.actionListWhile)
                                        {
                                            pv.parseAction(CV.DrawVar.CurrentBoard, st2.Trim());
                                        }
                                        temp = pv.whileCond.Split(',');
                                        val = temp[0].Trim();
                                        if (temp[1].Trim().Equals("str"))
                                            pv.whileResult = pv.checkCondStr(val);
                                        else
                                            pv.whileResult = pv.checkCond(val);
                                        // The condition is checked again after each pass; the 100
                                        // ms pause keeps a long-running while from spinning the
                                        // CPU.
                                        Thread.Sleep(100);
                                    }
                                    pv.executeWhile = false;
                                    pv.actionListWhile.Clear();
                                }
                            }//foreach
                        }
                        // Resetting the flag and clearing the body keeps the next line from
                        // replaying this loop again.
                        pv.executeFor = false;
                        pv.actionListFor.Clear();
                    }//if



                    // A top-level while runs once parseAction signals it, with the same condition
                    // format and pacing as the nested one.
                    if (pv.executeWhile)
                    {
                        string[] temp = pv.whileCond.Split(',');
                        string val = temp[0].Trim();
                        if (temp[1].Trim().Equals("str"))
                            pv.whileResult = pv.checkCondStr(val);
                        else
                            pv.whileResult = pv.checkCond(val);
                        while (pv.whileResult)
                        {
                            foreach (string st in pv.actionListWhile)
                            {
                                pv.parseAction(CV.DrawVar.CurrentBoard, st.Trim());
                            }
                            temp = pv.whileCond.Split(',');
                            val = temp[0].Trim();
                            if (temp[1].Trim().Equals("str"))
                                pv.whileResult = pv.checkCondStr(val);
                            else
                                pv.whileResult = pv.checkCond(val);

                            Thread.Sleep(100);
                        }
                        pv.executeWhile = false;
                        pv.actionListWhile.Clear();
                    }

                }

            }
            catch (Exception e)
            {
                // Any exception ends the script and is shown to the user; IsRunning is reset below
                // in both cases.
                MessageBox.Show(e.ToString());
            }
            IsRunning = false;
        }
        public System.Drawing.Bitmap MemoryImage
        {
            get { return m_MovieImage; }
            set { m_MovieImage = value; }
        }
        public System.IO.MemoryStream MemoryStream
        {
            get { return m_MovieStream; }
            set { m_MovieStream = value; }
        }

        /// <summary>
        /// Frees the previous image and stream, then takes a bitmap from the surface form and reads
        /// the whole GIF file into a new stream. Failures are swallowed: with no surface form both
        /// stay null, and if the file read fails the bitmap is set but the stream stays null.
        /// </summary>
        public virtual void SaveToMemoryStream()
        {
            try
            {
                DisposeMemoryStream();
                MemoryImage = GifSurfaceForm.GetBitmap();

                FileStream fs = File.OpenRead(GifPath);
                byte[] ba = new byte[fs.Length];
                fs.Read(ba, 0, ba.Length);
                fs.Close();

                MemoryStream = new MemoryStream(ba);
            }
            catch { }

        }
        /// <summary>
        /// Returns null when there is no stream or the write fails, otherwise the path of a new
        /// temp file. The file is named "CGif" plus a GUID, with the extension of GifPath.
        /// </summary>
        public virtual string MemoryStreamToDisk()
        {
            if (MemoryStream == null)
                return null;

            string res = CV.RuntimeVar.SystemTempPath + "\\CGif" + Utilities.NewGuid() + Path.GetExtension(GifPath);
            try
            {
                // FileMode.CreateNew throws if the file already exists, which also yields null.
                FileStream fs = new FileStream(res, FileMode.CreateNew);
                // ToArray copies the whole stream content regardless of its current Position.
                byte[] ba = MemoryStream.ToArray();
                fs.Write(ba, 0, ba.Length);
                fs.Close();
            }
            catch { res = null; }
            return res;
        }
        /// <summary>
        /// Each Dispose has its own try, so a failure on the stream does not stop the bitmap from
        /// being released; both references are cleared afterwards.
        /// </summary>
        public void DisposeMemoryStream()
        {
            try
            {
                if (MemoryStream != null) MemoryStream.Dispose();
            }
            catch { }
            try
            {
                if (MemoryImage != null) MemoryImage.Dispose();
            }
            catch { }
            MemoryStream = null;
            MemoryImage = null;

        }
        #region Properties
        public virtual bool Selected
        {
            get { return m_IsSelected; }
            // Deselecting also hides the border; selecting leaves ShowBorder as it was.
            set
            {
                m_IsSelected = value;
                if (!value) ShowBorder = false;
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
            // Normalizes the corners: Start (50,80) and End (10,20) give left 10, top 20, right
            // 50, bottom 80, that is (10,20,40,60).
            get
            {
                int left = m_Start.X < m_End.X ? m_Start.X : m_End.X;
                int top = m_Start.Y < m_End.Y ? m_Start.Y : m_End.Y;
                int right = m_Start.X >= m_End.X ? m_Start.X : m_End.X;
                int bottom = m_Start.Y >= m_End.Y ? m_Start.Y : m_End.Y;
                return Rectangle.FromLTRB(left, top, right, bottom);
            }
            // Stores the top-left and bottom-right corners; a rectangle with negative size is
            // normalized again on the next read.
            set
            {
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
        public virtual Point ShiftPoint
        {
            get { return m_ShiftPoint; }
            set { m_ShiftPoint = value; }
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
            // Created on first read, so this never returns null.
            get
            {
                if (m_ErasePath == null) m_ErasePath = new List<EraseRectangle>();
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
        {   get { return m_LinkFunc; }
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
        public virtual string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public virtual bool IsMedia
        {
            get { return m_IsMedia; }
            set { m_IsMedia = value; }
        }
        public virtual string ID
        {
            // A GUID is assigned on first read and then serialized with the object, so it persists
            // and is shared by clones.
            get
            {
                if (m_ID == null)
                    m_ID = Utilities.NewGuid();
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
            get { return "Gif"; }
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
        public virtual string RecoverPath
        {
            get { return m_RecoverPath; }
            set { m_RecoverPath = value; }
        }
        public virtual string SourceFile
        {
            get { return m_SourceFile; }
            set { m_SourceFile = value; }
        }
        public virtual bool IsFlick
        {
            get { return m_IsFlick; }
            set { m_IsFlick = value; }
        }
        public virtual string LinkExam
        {
            get { return m_LinkExam; }
            set { m_LinkExam = value; }
        }
        public virtual string LinkExamConfig_Answer
        {
            get { return m_LinkExamConfig_Answer; }
            set { m_LinkExamConfig_Answer = value; }
        }
        public virtual bool LinkExamConfig_ShowButton
        {
            get { return m_LinkExamConfig_ShowButton; }
            set { m_LinkExamConfig_ShowButton = value; }
        }
        public virtual bool LinkExamConfig_ShowGraphic
        {
            get { return m_LinkExamConfig_ShowGraphic; }
            set { m_LinkExamConfig_ShowGraphic = value; }
        }
        /// <summary>
        /// True whenever LinkExam is set, whatever its value.
        /// </summary>
        public virtual bool IsButton
        {
            get { return !(null == LinkExam); }
        }
        public virtual ButtonEffectType ButtonEffect
        {
            get { return m_ButtonEffect; }
            set { m_ButtonEffect = value; }
        }
        public virtual CParserVars pv
        {
            // Created on first access and bound to this object. The field is not serialized, so
            // each clone or loaded copy gets its own new parser state.
            get
            {
                if (m_parserVars == null)
                    m_parserVars = new CParserVars(this);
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
        public virtual Dictionary<string, CObjectAttr> states
        {
            // Created on first access; because the field is not serialized, a clone starts with an
            // empty table.
            get
            {
                if (m_states == null)
                    m_states = new Dictionary<string, CObjectAttr>();
                return m_states;
            }
            set
            {
                m_states = value;
            }
        }
        public virtual string Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }

        public virtual string ActionCommand
        {
            get { return m_ActionCommand; }
            set { m_ActionCommand = value; }
        }
        /// <summary>
        /// Not serialized, so a clone or loaded copy reads false here.
        /// </summary>
        public virtual bool FreeRatio
        {
            get { return m_FreeRatio; }
            set { m_FreeRatio = value; }
        }
        #endregion
    }
}
