/*
 * Represents a video placed on the current drawing board as a serializable board object. It holds
 * its bounds as two corner points, along with rotation, link settings and a per-object script. Hit
 * testing and resizing map the mouse point through the board zoom and the object's rotation before
 * checking the corner handles and the bound. Draw paints only the link icon, while the video frame
 * lives in a separate surface form that SaveToMemoryStream snapshots into MemoryImage.
 * ExecuteCommand queues ExecuteCommandThread on the thread pool, which registers named shapes in
 * the parser state pv and feeds ActionCommand to it line by line, expanding the for and while
 * bodies the parser collects. Clone deep-copies by a binary serialize and deserialize round trip,
 * so NonSerialized fields are not carried into the copy.
 */
using System;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZenraNor
{
    [Serializable]
    public class CVideo : ZenraNor.IObject, ICloneable
    {
        #region 멤버 변수
        /// <summary>
        /// MemoryStreamToDisk reuses the extension of this path for the temporary file it writes.
        /// </summary>
        private string m_VideoPath;

        private string m_Data = "";

        /// <summary>
        /// 트랜지션효과를 위해 프레임에 멤버로 소유하고 있는 대상
        /// </summary>
        [NonSerialized]
        private frmMediaVideoSurface m_VideoSurfaceForm;

        #endregion

        #region 상수
        private bool m_IsMedia = true;
        /// <summary>
        /// MovieImage and MemoryImage both share this field, so disposing through one affects the
        /// other.
        /// </summary>
        Bitmap m_MovieImage; //비디오의 특정 장면 이미지
        /// <summary>
        /// Read by MemoryStreamToDisk, and disposed and nulled by DisposeMemoryStream.
        /// </summary>
        MemoryStream m_MovieStream; //플래쉬가 리플레이되고 나서 갖을 Stream
        Point m_ShiftPoint;
        /// <summary>
        /// Because this field is NonSerialized, a cloned or reloaded object has BeforeRotation at
        /// 0.
        /// </summary>
        [NonSerialized]
        float m_beforeRotation;
        /// <summary>
        /// A value of -1 means no script line is being executed.
        /// </summary>
        int m_ExecScriptLine = -1;     // 스크립트 파싱중 현재 라인줄 번호.
        private bool m_Locked = false;
        private bool m_LockInRotate = false;
        private bool m_LockWithoutIcon = false;
        private bool m_LinkCorner = true;
        private bool m_Clone = false;
        private float m_alphavalue = 255.0F;
        #endregion

        #region 생성자
        /// <summary>
        /// open file 용
        /// </summary>
        public CVideo()
        {
        }

        /// <summary>
        /// open file 용
        /// </summary>
        public CVideo(string path, Point start, Point end)
        {
            // The two points may be any pair of opposite corners in any order, because Bound sorts
            // them into left, top, right and bottom.
            VideoPath = path;
            m_Start = start;
            m_End = end;
        }
        #endregion

        #region 사용자 정의 본문
        

        public Bitmap MovieImage
        {
            get { return m_MovieImage; }
        }

        public frmMediaVideoSurface VideoSurfaceForm
        {
            get { return m_VideoSurfaceForm; }
            set { m_VideoSurfaceForm = value; }
        }

        public string VideoPath
        {
            get { return m_VideoPath; }
            set { m_VideoPath = value; }
        }

        #endregion


        #region Drawing 가상 메서드
        /// <summary>FirstBound = Bound : SetObjectBound 전에 처리해야 하는 처리부</summary>
        public virtual void InitObject() { ShapeEvent.InitObject(this); }
        public virtual void HitFunction(int handle)
        {
            // Override for different objects
        }

        public virtual DrawButton HitStatus()
        {
            // Override for different objects
            return null;
        }
        public virtual int HitTest(System.Drawing.Point point, System.Drawing.Point shiftValue, MouseButtons args)
        {
            // In zoom-in mode the screen point is turned into board coordinates by dividing by the
            // zoom rate and then subtracting the zoom offset. For example, X 300 at rate 2 with
            // TotalPoint.X 50 gives 150 - 50 = 100.
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                point.X = (int)(point.X / CV.DrawVar.CurrentBoard.Zoom.ZoomRate) - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                point.Y = (int)(point.Y / CV.DrawVar.CurrentBoard.Zoom.ZoomRate) - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
            }

            // The bound is shifted by the same shiftValue used for drawing, so the hit area
            // matches what is on screen.
            Rectangle boundrect = this.Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref boundrect);
            // For a rotated object the pointer is rotated back into the object's unrotated frame,
            // so the handles and bound can be tested as plain axis-aligned rectangles.
            if (Rotation != 0)
            {
                PointF transferpoint = Utilities.RotateMousePointer(point, CV.s_frmDrawSurface.ClientRectangle, boundrect, Rotation);
                point = Point.Ceiling(transferpoint);
            }

            if (this.Selected)
            {
                // The loop walks every handle from TOPLEFT to LEFT, but the condition skips all
                // except TOPRIGHT and BOTTOMRIGHT, plus BOTTOMLEFT when the link corner is active.
                // The first handle that contains the point is returned.
                for (int i = (int)DrawVariable.ResizeNode.CBO_RGN_SIZE_TOPLEFT; i <= (int)DrawVariable.ResizeNode.CBO_RGN_SIZE_LEFT; ++i)
                {
                    if (i != (int)DrawVariable.ResizeNode.CBO_RGN_SIZE_TOPRIGHT &&
                        i != (int)DrawVariable.ResizeNode.CBO_RGN_SIZE_BOTTOMRIGHT &&
                        !(i == (int)DrawVariable.ResizeNode.CBO_RGN_SIZE_BOTTOMLEFT && this.Link && LinkCorner))
                    {
                        continue;
                    }

                    Rectangle rect = ShapeEvent.GetResizePointRectangle(this, i);
                    ShapeEvent.ShiftRectangle(this, shiftValue, ref rect);

                    // The handle rectangle is moved up 10 pixels and grown by 20 in each
                    // dimension, so the grab zone reaches beyond the drawn handle.
                    rect.Y -= 10;
                    rect.Width += 20;
                    rect.Height += 20;

                    if (rect.Contains(point))
                        return i;
                }
            }
            else
            {
                // When the object is not selected, only the link-icon corner can be hit, padded 10
                // pixels on each side. It counts only when both Link and LinkCorner are set.
                Rectangle rect = ShapeEvent.GetResizePointRectangle(this, (int)DrawVariable.ResizeNode.CBO_RGN_SIZE_BOTTOMLEFT);
                ShapeEvent.ShiftRectangle(this, shiftValue, ref rect);
                rect.X -= 10;
                rect.Y -= 10;
                rect.Width += 20;
                rect.Height += 20;
                if (rect.Contains(point) && this.Link && this.LinkCorner)
                    return (int)DrawVariable.ResizeNode.CBO_RGN_SIZE_BOTTOMLEFT;
            }
            // The result is 0 for a point inside the body and -1 for a miss; positive handle
            // numbers come only from the checks above.
            return PointInObject(point, shiftValue) ? 0 : -1;
        }

        /// <summary>
        /// Unlike HitTest, this applies no zoom or rotation mapping, so the point must already be
        /// in the same coordinates as the shifted bound.
        /// </summary>
        public virtual bool PointInObject(Point point, Point shiftValue)
        {
            Rectangle rect = Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref rect);

            return rect.Contains(point);
        }

        /// <summary>
        /// Returns true on any overlap with the shifted bound, not only when the object lies fully
        /// inside rect.
        /// </summary>
        public virtual bool RectangleInObject(Rectangle rect, Point shiftValue)
        {
            Rectangle objectRect = Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref objectRect);

            return objectRect.IntersectsWith(rect);
        }

        /// <summary>
        /// Computes the new bound while a handle is dragged. The pointer is rotated into the
        /// object's frame, then only the edges that belong to the chosen handle move. For example,
        /// rect (100,100,200,150) dragged by RIGHT to X 250 gives right 250 and width 150 before
        /// the size check.
        /// </summary>
        public virtual Rectangle GetRectangle(Point point, Rectangle rect, int handleNumber)
        {
            Rectangle resizable = rect;
            int left = resizable.Left, top = resizable.Top, right = resizable.Right, bottom = resizable.Bottom;
            int tempWidth = right - left;
            int tempHeight = bottom - top;
            PointF transferpoint = Utilities.RotateMousePointer(point, CV.s_frmDrawSurface.ClientRectangle, resizable, Rotation);
            point = Point.Ceiling(transferpoint);

            switch (handleNumber)
            {
                case (int)DrawVariable.ResizeNode.CBO_RGN_SIZE_TOPLEFT:
                    left = point.X;
                    top = point.Y;
                    break;
                case (int)DrawVariable.ResizeNode.CBO_RGN_SIZE_TOP:
                    top = point.Y;
                    break;
                case (int)DrawVariable.ResizeNode.CBO_RGN_SIZE_TOPRIGHT:
                    right = point.X;
                    top = point.Y;
                    break;
                case (int)DrawVariable.ResizeNode.CBO_RGN_SIZE_RIGHT:
                    right = point.X;
                    break;
                case (int)DrawVariable.ResizeNode.CBO_RGN_SIZE_BOTTOMRIGHT:
                    right = point.X;
                    bottom = point.Y;
                    break;
                case (int)DrawVariable.ResizeNode.CBO_RGN_SIZE_BOTTOM:
                    bottom = point.Y;
                    break;
                case (int)DrawVariable.ResizeNode.CBO_RGN_SIZE_BOTTOMLEFT:
                    left = point.X;
                    bottom = point.Y;
                    break;
                case (int)DrawVariable.ResizeNode.CBO_RGN_SIZE_LEFT:
                    left = point.X;
                    break;
            }

            // A negative width or height here means the dragged edge crossed the opposite edge.
            int tmpWidth = right - left;
            int tmpHeight = bottom - top;
            return CalcLimitSize(tempWidth, tempHeight, left, top, tmpWidth, tmpHeight);
        }

        /// <summary>
        /// Returns the rectangle from left, top, w and h, or the 1x1 rectangle at the origin when
        /// either new dimension is negative or below 20. For example, w 15 and h 40 give (0,0,1,1),
        /// while w 20 and h 20 pass unchanged.
        /// </summary>
        public Rectangle CalcLimitSize(int W, int H, int left, int top, int w, int h)
        {
            Rectangle ret = Rectangle.Empty;

            if (w < 0 || h < 0)
            {
                return new Rectangle(0, 0, 1, 1);
            }

            if (w < 20 || h < 20)
            {
                return new Rectangle(0, 0, 1, 1);
            }

            ret = new Rectangle(left, top, w, h);
            return ret;
        }

        /// <summary>
        /// Only the link icon is painted here, as a 20x20 image at the shifted bottom-left handle
        /// position, and only when Link and LinkCorner are both set.
        /// </summary>
        public virtual void Draw(Graphics g, Point basePoint, Point shiftValue, bool DoRotation)
        {
            Rectangle boundrect = Bound;
            Rectangle icon = ShapeEvent.GetResizePointRectangle(this, (int)DrawVariable.ResizeNode.CBO_RGN_SIZE_BOTTOMLEFT);

            ShapeEvent.ShiftRectangle(this, shiftValue, ref boundrect);
            ShapeEvent.ShiftRectangle(this, shiftValue, ref icon);

            if (Link && LinkCorner)
            {
                // At most one icon is drawn: a sound link wins over a page link, which wins over a
                // script link.
                if (LinkSound != null)
                {
                    g.DrawImage(CImage.SoundIcon, new Rectangle(icon.X, icon.Y, 20, 20), new Rectangle(0, 0, CImage.SoundIcon.Width, CImage.SoundIcon.Height), GraphicsUnit.Pixel);
                }
                else if (LinkPage != null)
                {
                    g.DrawImage(CImage.PageIcon, new Rectangle(icon.X, icon.Y, 20, 20), new Rectangle(0, 0, CImage.PageIcon.Width, CImage.PageIcon.Height), GraphicsUnit.Pixel);
                }
                else if (LinkScript != null)
                {
                    g.DrawImage(CImage.ExecIcon, new Rectangle(icon.X, icon.Y, 20, 20), new Rectangle(0, 0, CImage.ExecIcon.Width, CImage.ExecIcon.Height), GraphicsUnit.Pixel);
                }
            }
        }

        public virtual void DrawSelected(Graphics g, Point shiftPoint)
        {
            ShapeEvent.DrawSelected(this, g, shiftPoint, false);
        }
        /// <summary>
        /// Stops the linked sound, if any. When a surface form is attached, the object is also
        /// removed from the shared media surface.
        /// </summary>
        public virtual void Dispose()
        {
            if (LinkSound != null)
            {
                Utilities.StopSound(LinkSound);
            }

            if (null != VideoSurfaceForm)
            {
                CV.s_frmMediaSurface.RemoveFlash(this);
            }
        }
        #endregion

        #region Recover 메서드
        public virtual void Recover()
        {
            // override for different objects
        }
        #endregion

        /// <summary>
        /// The copy is made by a binary round trip with a Clone streaming context. m_ID is
        /// serialized, so once an ID has been generated the clone carries the same ID and name as
        /// the source.
        /// </summary>
        public object Clone()
        {
            CVideo clone = null;

            // init clone used to serialize and deserialize
            BinaryFormatter binary = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Clone));
            MemoryStream memory = new MemoryStream();
            // serialize object to memory
            binary.Serialize(memory, this);
            // The stream is rewound so Deserialize reads from the bytes just written rather than
            // from the end.
            memory.Position = 0;
            // unserialize cloned object from memory
            clone = (CVideo)binary.Deserialize(memory);
            memory.Close();

            return clone;
        }

        /// <summary>
        /// Always returns false, and RecoverEraser below does nothing, so erasing has no effect on
        /// this object.
        /// </summary>
        public bool DoEraser()
        {
            return false;
        }

        public void RecoverEraser()
        {
        }

        public virtual void Flip(string type)
        {
            // Nothing here
        }

        #region 실행 파일 연결
        /// <summary>
        /// True only when Name is non-null and ActionCommand holds at least one character. Name
        /// starts as an empty string, so an empty Name still passes.
        /// </summary>
        public bool ShowExecuteIcon
        {
            get
            {
                bool show = false;

                if (Name != null && ActionCommand != null && ActionCommand.Length > 0)
                {
                    show = true;
                }

                return show;
            }
        }

        /// <summary>
        /// Returns false only when a run is already active and the parser state is not interrupted,
        /// so an interrupted run can be restarted. In every other case it returns true, even when
        /// nothing is queued. IsRunning is set before queueing, so a second call made before the
        /// thread starts is rejected.
        /// </summary>
        public bool ExecuteCommand()
        {
            bool result = true;

            if (ShowExecuteIcon)
            {
                if (IsRunning && pv.staus != state.interrupted)
                {
                    return false;
                }

                IsRunning = true;
                WaitCallback sleepCallBack = new WaitCallback(ExecuteCommandThread);
                // ExecuteCommandThread does not read the state argument.
                ThreadPool.QueueUserWorkItem(sleepCallBack, "Thread1");
            }

            return result;
        }

        /// <summary>
        /// Runs on a pool thread. It rebuilds the parser's shape table and variables, then executes
        /// ActionCommand line by line. It clears IsRunning when it ends, whether the script
        /// finishes or fails.
        /// </summary>
        private void ExecuteCommandThread(object status)
        {
            // Variables and arrays from the previous run are cleared so they cannot leak into this
            // one.
            pv.Vars.Clear();
            pv.StrVars.Clear();
            pv.IntArray.Clear();
            pv.StrArray.Clear();

            pv.MyShapes.Clear();

            // ToArray takes a snapshot, so changes to the board's shape list during registration
            // do not break the enumeration.
            foreach (IObject shape in CV.DrawVar.CurrentBoard.ShapeList.ToArray())
            {
                if ((!shape.Deleted) && (shape.Name != null))
                {
                    // A shape whose name is already registered is renamed on the board itself by
                    // appending a GUID and a random number, giving it a distinct key.
                    if (pv.MyShapes.ContainsKey(shape.Name))
                    {
                        Thread.Sleep(50);
                        shape.Name = shape.Name + Utilities.NewGuid() + new Random((int)DateTime.Now.Ticks + new Random().Next(10000)).Next(10000);
                    }

                    try
                    {
                        // The key is checked again before Add, and any exception from Add is only
                        // written to the console, so one bad shape does not stop the run.
                        if (!pv.MyShapes.ContainsKey(shape.Name))
                            pv.MyShapes.Add(shape.Name, shape);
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
                String Command = ActionCommand;
                // The script is split on line feeds; the Trim below removes a trailing carriage
                // return from CRLF text.
                string[] data = Command.Split('\n');
                String line;
                // All loop and condition flags of the parser are reset so a new run never starts
                // inside a block left open by an earlier one.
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

                for (int i = 0; i < 16; ++i)
                    pv.script[i] = new List<string>();

                pv.actionListFor = new List<string>();
                pv.actionListWhile = new List<string>();

                pv.errorline = 0;

                foreach (String str in data)
                {
                    line = str.Trim();
                    if (!pv.error)
                        pv.errorline++;

                    // parseAction runs the line. It may instead collect the line into a for or
                    // while body and raise executeFor or executeWhile when the block ends.
                    pv.parseAction(CV.DrawVar.CurrentBoard, line);

                    if (pv.executeFor)
                    {
                        // The collected for body is replayed forStep - 1 times, so a forStep of 5
                        // gives 4 replays and a forStep of 0 or 1 gives none.
                        for (int i = 0; i < pv.forStep - 1; i++)
                        {
                            foreach (String strin in pv.actionListFor)
                            {
                                pv.parseAction(CV.DrawVar.CurrentBoard, strin.Trim());

                                if (pv.executeWhile)
                                {
                                    // whileCond is expected as "condition,kind". A kind of "str"
                                    // selects string comparison and any other kind selects
                                    // checkCond. Without a comma, the index access throws and the
                                    // outer catch ends the run.
                                    string[] whilecond = pv.whileCond.Split(','); ;
                                    string cond = whilecond[0].Trim();
                                    if (whilecond[1].Trim().Equals("str"))
                                        pv.whileResult = pv.checkCondStr(cond);
                                    else
                                        pv.whileResult = pv.checkCond(cond);

                                    // The condition is re-evaluated after each pass, with a 100 ms
                                    // pause between passes; the loop runs until the body makes it
                                    // false.
                                    while (pv.whileResult)
                                    {
                                        foreach (String strwhile in pv.actionListWhile)
                                        {
                                            pv.parseAction(CV.DrawVar.CurrentBoard, strwhile.Trim());
                                        }

                                        whilecond = pv.whileCond.Split(','); ;
                                        cond = whilecond[0].Trim();
                                        if (whilecond[1].Trim().Equals("str"))
                                            pv.whileResult = pv.checkCondStr(cond);
                                        else
                                            pv.whileResult = pv.checkCond(cond);

                                        System.Threading.Thread.Sleep(100);
                                    }

                                    // The while body is cleared and its flag reset so the next
                                    // replay of the for body does not run it again.
                                    pv.executeWhile = false;
                                    pv.actionListWhile.Clear();
                                }
                            }
                        }

                        // The flag is reset so later lines do not trigger the same for block
                        // again.
                        pv.executeFor = false;
                        pv.actionListFor.Clear();
                    }

                    // This handles a top-level while block with the same condition format and
                    // pacing as the nested case above.
                    if (pv.executeWhile)
                    {
                        // Execute While Loop
                        string[] whilecond = pv.whileCond.Split(',');
                        string cond = whilecond[0].Trim();
                        if (whilecond[1].Trim().Equals("str"))
                            pv.whileResult = pv.checkCondStr(cond);
                        else
                            pv.whileResult = pv.checkCond(cond);

                        while (pv.whileResult)
                        {
                            foreach (String strwhile in pv.actionListWhile)
                            {
                                pv.parseAction(CV.DrawVar.CurrentBoard, strwhile.Trim());
                            }

                            whilecond = pv.whileCond.Split(',');
                            cond = whilecond[0].Trim();
                            if (whilecond[1].Trim().Equals("str"))
                                pv.whileResult = pv.checkCondStr(cond);
                            else
                                pv.whileResult = pv.checkCond(cond);

                            System.Threading.Thread.Sleep(100);
                        }

                        pv.executeWhile = false;
                        pv.actionListWhile.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception stops the remaining lines and shows the full exception text in a
                // message box raised from the pool thread.
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }
            IsRunning = false;
        }
        #endregion

        #region 속성 및 이벤트 핸들러
        public Bitmap MemoryImage
        {
            get { return m_MovieImage; }
            set { m_MovieImage = value; }
        }

        public MemoryStream MemoryStream
        {
            get { return m_MovieStream; }
            set { m_MovieStream = value; }
        }

        /// <summary>
        /// Disposes the old stream and image first, then takes the current frame from the surface
        /// form. Any failure, such as a missing form, is swallowed and leaves both fields null.
        /// </summary>
        public virtual void SaveToMemoryStream()
        {
            try
            {
                DisposeMemoryStream();

                MemoryImage = VideoSurfaceForm.GetBitmap();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the stream bytes to a new file in the system temp path named with a GUID and the
        /// video's extension. For example, "clip.avi" gives "...\CVideo&lt;guid&gt;.avi". Returns
        /// null when there is no stream or the write fails; CreateNew fails if the file already
        /// exists.
        /// </summary>
        public virtual string MemoryStreamToDisk()
        {
            if (MemoryStream == null) return (null);

            string temp_path = CV.RuntimeVar.SystemTempPath + "\\CVideo" + Utilities.NewGuid() + System.IO.Path.GetExtension(VideoPath);

            try
            {
                FileStream file = new FileStream(temp_path, FileMode.CreateNew);
                byte[] bytes = MemoryStream.ToArray();

                file.Write(bytes, 0, bytes.Length);
                file.Close();
            }
            catch
            {
                temp_path = null;
            }

            return (temp_path);
        }

        /// <summary>
        /// Each dispose has its own try block, so a failure in one does not skip the other. Both
        /// fields end up null either way.
        /// </summary>
        public virtual void DisposeMemoryStream()
        {
            try
            {
                if (MemoryStream != null)
                {
                    MemoryStream.Dispose();
                }
            }
            catch
            {
            }

            try
            {
                if (MemoryImage != null)
                {
                    MemoryImage.Dispose();
                }
            }
            catch
            {
            }

            MemoryStream = null;
            MemoryImage = null;
        }

        public virtual Point ShiftPoint
        {
            get
            {
                return m_ShiftPoint;
            }
            set
            {
                m_ShiftPoint = value;
            }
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

                // Deselecting also hides the border, but selecting does not show it.
                if (value == false)
                    ShowBorder = false;
            }
        }

        public virtual bool ShowBorder
        {
            get
            {
                return m_ShowBorder;
            }
            set
            {
                m_ShowBorder = value;
            }
        }

        public virtual float Rotation
        {
            get
            {
                return m_currentRotation;
            }
            set
            {
                m_currentRotation = value;
            }
        }

        public virtual float BeforeRotation
        {
            get
            {
                return m_beforeRotation;
            }
            set
            {
                m_beforeRotation = value;
            }
        }

        public virtual float Alpha
        {
            get
            {
                return m_alphavalue;
            }
            set
            {
                m_alphavalue = value;
            }
        }

        public virtual float OriginalRotation
        {
            get
            {
                return m_originalRotation;
            }
            set
            {
                m_originalRotation = value;
            }
        }

        public virtual float StartingRotation
        {
            get
            {
                return m_startingRotation;
            }
            set
            {
                m_startingRotation = value;
            }
        }

        public virtual int ResizePoint
        {
            get
            {
                return m_ResizePoint;
            }
            set
            {
                m_ResizePoint = value;
            }
        }

        public virtual Rectangle Bound
        {
            get
            {
                // Corners are sorted so the rectangle is valid in any drag direction. Start
                // (200,50) and end (100,150) give left 100, top 50, right 200 and bottom 150,
                // which is (100,50,100,100).
                int left = (m_Start.X < m_End.X) ? m_Start.X : m_End.X;
                int top = (m_Start.Y < m_End.Y) ? m_Start.Y : m_End.Y;
                int right = (m_Start.X < m_End.X) ? m_End.X : m_Start.X;
                int bottom = (m_Start.Y < m_End.Y) ? m_End.Y : m_Start.Y;

                return Rectangle.FromLTRB(left, top, right, bottom);
            }
            set
            {
                // After setting, Start is always the top-left corner and End the bottom-right.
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

        public virtual bool LockInPlace
        {
            get
            {
                return m_Locked;
            }
            set
            {
                m_Locked = value;
            }
        }

        public virtual bool LockInRotate
        {
            get
            {
                return true;
            }
            set
            {
                m_LockInRotate = value;
            }
        }

        public virtual bool LockWithoutIcon
        {
            get
            {
                return m_LockWithoutIcon;
            }
            set
            {
                m_LockWithoutIcon = value;
            }
        }

        public virtual bool Deleted
        {
            get
            {
                return m_Delete;
            }
            set
            {
                m_Delete = value;
            }
        }

        public virtual bool CloneObject
        {
            get
            {
                return m_Clone;
            }
            set
            {
                m_Clone = value;
            }
        }

        public virtual bool IsEraser
        {
            get { return m_IsEraser; }
            set { m_IsEraser = value; }
        }
        private bool m_IsEraser = false;

        public virtual List<EraseRectangle> ErasePath
        {
            get
            {
                // Created lazily, so a null assigned through the setter becomes a fresh empty list
                // on the next read.
                if (m_ErasePath == null)
                    m_ErasePath = new List<EraseRectangle>();

                return m_ErasePath;
            }
            set { m_ErasePath = value; }
        }
        private List<EraseRectangle> m_ErasePath = null;

        public virtual string LinkSound
        {
            get
            {
                return m_LinkSound;
            }
            set
            {
                m_LinkSound = value;
            }
        }

        public virtual string LinkPage
        {
            get
            {
                return m_LinkPage;
            }
            set
            {
                m_LinkPage = value;
            }
        }

        public virtual string LinkFunc
        {
            get
            {
                return m_LinkFunc;
            }
            set
            {
                m_LinkFunc = value;
            }
        }

        public virtual string LinkScript
        {
            get
            {
                return m_LinkScript;
            }
            set
            {
                m_LinkScript = value;
            }
        }

        public virtual bool LinkCorner
        {
            get { return m_LinkCorner; }
            set { m_LinkCorner = value; }
        }

        public virtual bool Link
        {
            get
            {
                return m_Link;
            }
            set
            {
                m_Link = value;
            }
        }

        public virtual string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        public virtual bool IsMedia
        {
            get { return m_IsMedia; }
            set { m_IsMedia = value; }
        }

        public virtual string ID
        {
            get
            {
                // A GUID is generated on first read. Because m_ID is serialized, the ID survives
                // saving and Clone.
                if (m_ID == null)
                    m_ID = Utilities.NewGuid();

                return m_ID;
            }
            set { m_ID = value; }
        }

        public virtual string TypeName { get { return "Video"; } }

        public virtual bool IsReadonly
        {
            get
            {
                return m_IsReadonly;
            }
            set
            {
                m_IsReadonly = value;
            }
        }

        public virtual bool IsRunning
        {
            get
            {
                return m_IsRunning;
            }
            set
            {
                m_IsRunning = value;
            }
        }

        public virtual int ExecScriptLine
        {
            get { return m_ExecScriptLine; }
            set { m_ExecScriptLine = value; }
        }
        public virtual bool Magnetic
        {
            get
            {
                return m_Magnetic;
            }
            set
            {
                m_Magnetic = value;
            }
        }

        public virtual IObject MagneticParent
        {
            get
            {
                return m_MagneticParent;
            }
            set
            {
                m_MagneticParent = value;
            }
        }

        public virtual string RecoverPath
        {
            get
            {
                return m_RecoverPath;
            }
            set
            {
                m_RecoverPath = value;
            }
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

        public virtual bool IsButton
        {
            // True whenever LinkExam is non-null, including an empty string.
            get { return !(null == LinkExam); }
        }

        public virtual ButtonEffectType ButtonEffect
        {
            get { return m_ButtonEffect; }
            set { m_ButtonEffect = value; }
        }

        public virtual CParserVars pv
        {
            get
            {
                // Created lazily and bound to this object. Being NonSerialized, a cloned or
                // reloaded object builds a fresh parser state on first use.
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
            get
            {
                return m_ShowIcon;
            }
            set
            {
                m_ShowIcon = value;
            }
        }

        public virtual bool Permanent
        {
            get
            {
                return m_Permanent;
            }
            set
            {
                m_Permanent = value;
            }
        }

        public virtual Dictionary<string, CObjectAttr> states
        {
            get
            {
                // Created lazily. This field is NonSerialized, so a clone starts with an empty
                // dictionary.
                if (m_states == null)
                    m_states = new Dictionary<string, CObjectAttr>();

                return m_states;
            }
            set { m_states = value; }
        }

        public virtual string Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }

        public virtual string ActionCommand
        {
            get
            {
                return m_ActionCommand;
            }
            set
            {
                m_ActionCommand = value;
            }
        }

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

        #endregion

        #region Hitting 상수
        /// <summary>
        /// A value of -1 means no resize handle is grabbed.
        /// </summary>
        int m_ResizePoint = -1;
        Rectangle m_firstBound = Rectangle.Empty, m_beforeBound = Rectangle.Empty;
        #endregion

        #region 멤버 변수
        private bool m_Delete = false;
        private Point m_Start;
        private Point m_End;
        private bool m_IsSelected;
        private bool m_ShowBorder;
        private float m_currentRotation = 0;
        private float m_originalRotation = 0;
        float m_startingRotation = 0;
        private string m_LinkSound = null;
        private string m_LinkPage = null;
        private string m_LinkScript = null;
        private string m_LinkFunc = null;
        private bool m_Link = false;
        /// <summary>
        /// Starts as an empty string rather than null, which matters for ShowExecuteIcon and the
        /// shape registration in ExecuteCommandThread.
        /// </summary>
        private string m_Name = "";
        private string m_ID;
        private bool m_IsReadonly = false;
        private bool m_IsRunning = false;
        [NonSerialized]
        private CParserVars m_parserVars;
        private bool m_Magnetic = false;
        private IObject m_MagneticParent;
        private string m_RecoverPath = null;
        private bool m_ShowIcon = false;
        private bool m_Permanent = false;

        /// <summary>
        /// The source file name is not persisted with the object.
        /// </summary>
        [NonSerialized]
        private string m_SourceFile;

        private bool m_IsFlick = false;
        private string m_LinkExam;
        private string m_LinkExamConfig_Answer;
        private bool m_LinkExamConfig_ShowButton = false;
        private bool m_LinkExamConfig_ShowGraphic = false;
        /// <summary>
        /// The button effect is not persisted, so a reloaded object has the enum's default value,
        /// not necessarily None.
        /// </summary>
        [NonSerialized]
        private ButtonEffectType m_ButtonEffect = ButtonEffectType.None;

        [NonSerialized]
        private System.Collections.Generic.Dictionary<string, CObjectAttr> m_states;

        private string m_ActionCommand;

        /// <summary>
        /// FreeRatio is not persisted; a reloaded or cloned object has it false.
        /// </summary>
        [NonSerialized]
        private bool m_FreeRatio = false;
        #endregion
    }
}
