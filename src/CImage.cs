/*
 * Represents a bitmap picture placed on a drawing board. It keeps the picture with its bounds,
 * rotation, opacity and link settings, hit-tests the mouse pointer against its handles, and draws
 * itself under the board's zoom and its own rotation. It also supports erasing, flipping and a
 * delete-and-restore cycle. Bound is derived from two corner points, and hit-testing and drawing
 * read the shared zoom state through CV.DrawVar.CurrentBoard. Resizing goes through GetRectangle
 * and then CalcLimitSize, which keeps the aspect ratio until FreeRatio is set. Copies are made by
 * serializing the object graph, and a script in ActionCommand runs on a thread-pool thread against
 * the parser state held in pv.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Threading;
using System.IO;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ZenraNor.zhtw;


namespace ZenraNor
{
    /// <summary>
    /// Serializable so that Clone can copy it with BinaryFormatter. Fields marked NonSerialized
    /// come back as their defaults in a copy, and the lazily built ones (pv, states) are recreated
    /// on first use.
    /// </summary>
    [Serializable]
    public class CImage : IObject, ICloneable
    {
        #region global variables
        public const int ROTATESIZE = 16;
        public const int ROTATELINELENGHT = 30;
        public const int FLASHPLAYERWIDTH = 420;
        public const int FLASHPLAYERHEIGHT = 420;

        /// <summary>
        /// Path of the temporary file that Dispose writes the bitmap to and Recover reads it back
        /// from. It is not serialized, so Recover on a copy finds it null and only clears Deleted.
        /// </summary>
        [NonSerialized]
        private string TempFileName = null;

        private int m_ExecScriptLine = -1;

        private Bitmap m_Image = null;
        private Metafile m_MetaImageFile = null;
        private string m_Sound = null;
        /// <summary>
        /// Snapshot that RecoverEraser takes on its first call and copies back into Image on later
        /// calls. DoEraser disposes it once the erase path is empty.
        /// </summary>
        private Bitmap RecoverImage = null;

        private Point m_ShiftPoint = Point.Empty;
        [NonSerialized]
        private float m_beforeRotation = 0f;
        
        private bool m_Clone = false;

        private bool m_IsEraser = false;
        /// <summary>
        /// Rectangles that DoEraser wipes out of the bitmap. It is read through ErasePath, which
        /// creates the list on first access, so callers never receive null.
        /// </summary>
        private List<EraseRectangle> m_ErasePath = null;

        private bool m_LinkCorner = true;
        private string m_LinkFunc = null;

        private string m_Name = null;
        private bool m_IsMedia = false;
        private string m_ID = null;
        private bool m_IsReadonly = false;
        private bool m_IsRunning = false;

        private string m_LinkSound = null;
        private string m_LinkPage = null;
        private string m_LinkScript = null;
        private bool m_Link = false;

        private bool m_Locked = false;
        private bool m_LockInRotate = false;
        private bool m_LockWithoutIcon = false;

        private bool m_Magnetic = false;
        private IObject m_MagneticParent = null;

        private string m_RecoverPath = null;
        [NonSerialized]
        private string m_SourceFile = null;

        //flick
        private bool m_IsFlick = false;


        private string m_LinkExam = null;
        private string m_LinkExamConfig_Answer = null;
        private bool m_LinkExamConfig_ShowButton = false;
        private bool m_LinkExamConfig_ShowGraphic = false;

        [NonSerialized]
        private ButtonEffectType m_ButtonEffect = ButtonEffectType.No;
        private bool m_Delete = false;

        private Point m_Start = Point.Empty;
        private Point m_End = Point.Empty;

        private bool m_IsSelected = false;
        private bool m_ShowBorder = false;

        private float m_alphavalue = (float)1;
        private float m_currentRotation = 0;
        private float m_originalRotation = 0;
        private float m_startingRotation= 0;

        private int m_ResizePoint = -1; // -1:default, 0:move obj, ~9:resize direction
        /// <summary>
        /// Fallback bound that CalcLimitSize returns when its ratio arithmetic throws.
        /// </summary>
        private Rectangle m_firstBound = Rectangle.Empty;
        private Rectangle m_beforeBound = Rectangle.Empty;

        /// <summary>
        /// Script interpreter state used by ExecuteCommandThread. It is built lazily by pv and is
        /// not serialized, so each copy gets its own.
        /// </summary>
        [NonSerialized]
        private CParserVars m_parserVars = null;

        private bool m_ShowIcon = false;

        private bool m_Permanent = false;

        [NonSerialized]
        private Dictionary<String, CObjectAttr> m_states = null;

        private string m_ActionCommand = null;
        /// <summary>
        /// Not serialized, so a copied object starts with ratio locking on again, even if the
        /// source had switched to free ratio.
        /// </summary>
        [NonSerialized]
        private bool m_FreeRatio = false;

        private string m_Data = "";

        #endregion

        public static Font font_arial_12 = new Font("Arial", 12);
        public static Font font_arial_9 = new Font("Arial", 9);
        public static Brush Brush_color000000_alpha128 = new SolidBrush(Color.FromArgb(128, Color.Black));

        #region create

        public CImage()
        {
        }

        /// <summary>
        /// Keeps a reference to the given bitmap. The two points become opposite corners of Bound
        /// in either order.
        /// </summary>
        public CImage(Bitmap img, Point start, Point end)
        {
            this.m_Image = img;
            this.m_Start = start;
            this.m_End = end;
        }

        /// <summary>
        /// Renders the whole metafile once into a bitmap the size of Bound. Start and End are
        /// assigned before the bitmap is created because its size is read from Bound. A zero-width
        /// or zero-height bound makes the Bitmap constructor throw.
        /// </summary>
        public CImage(Metafile meta, Point start, Point end)
        {
            this.MetaImageFile  = meta;
            this.m_Start = start;
            this.m_End = end;

            m_Image = new Bitmap(Bound.Width, Bound.Height);
            if (MetaImageFile != null)
            {
                Rectangle pscr = Bound;
                Graphics grp = Graphics.FromImage(m_Image);
                grp.DrawImage(MetaImageFile, new Rectangle(0, 0, pscr.Width, pscr.Height), new Rectangle(0, 0, MetaImageFile.Width, MetaImageFile.Height), GraphicsUnit.Pixel);
                grp.Dispose();
            }
        }        

        #endregion

        #region property

        public Metafile MetaImageFile
        {
            get
            {
                return m_MetaImageFile;
            }
            set
            {
                this.m_MetaImageFile = value;
            }
        }

        public Bitmap Image
        {
            get
            {
                return this.m_Image;
            }
            set
            {
                this.m_Image = value;
            }
        }

        public static Bitmap SoundIcon
        {
            get
            {
                return utils.sound;
            }
        }

        public static Bitmap PageIcon
        {
            get
            {
                return utils.page;
            }
        }

        public static Bitmap ExecIcon
        {
            get
            {
                return utils.exec;
            }
        }

        #endregion

        #region Draw & HitTest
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

        // 마우스 포인터가 도형위에 있는지 검사
        public virtual int HitTest(Point point, Point shiftValue, System.Windows.Forms.MouseButtons args)
        {
            // Returns the number of the handle under the pointer, 0 when the pointer is inside the
            // picture, or -1 otherwise. Under zoom, the screen point is first mapped back to board
            // coordinates by dividing by the zoom rate and removing the zoom offset. For example,
            // at rate 2 with offset (10,0), screen point (100,40) becomes (40,20).
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {//ZOOM
                point.X = (int)(point.X /CV.DrawVar.CurrentBoard.Zoom.ZoomRate) - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                point.Y = (int)(point.Y /CV.DrawVar.CurrentBoard.Zoom.ZoomRate) - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
            }
            // The pointer is turned into the picture's unrotated frame, so the handle rectangles
            // and the bound below can be tested as axis-aligned boxes.
            if (this.Rotation != 0)
            {
                PointF rotated = Utilities.RotateMousePointer(point, CV.s_frmDrawSurface.ClientRectangle, Bound, this.Rotation);
                point = Point.Ceiling(rotated);
            }

            if (Selected == true)
            {
                // Handles are tried from 9 down to 1 and the first hit wins, so where enlarged
                // areas overlap, the higher number takes precedence. Only four handles can be hit:
                // handle 3, handle 9 (when rotation is not locked and there is no magnetic
                // parent), handle 7 (when a link corner is shown) and handle 5 (when not erasing).
                // Because && binds tighter than ||, the lock and parent checks apply to handle 9
                // alone.
                for (int handleNumber = 9; handleNumber >= 1; handleNumber--)
                {
                    if (handleNumber == 3 ||      //delete
                        handleNumber == 9 && LockInRotate == false && MagneticParent == null
                        || ((handleNumber == 7 && Link == true && LinkCorner == true)
                        || (IsEraser == false && handleNumber == 5)))
                    {
                        Rectangle handle = ShapeEvent.GetResizePointRectangle(this, handleNumber);
                        // Each hit area grows by 20 pixels in width and height and moves up by 10,
                        // so it spreads 10 pixels above and below the handle. Only handle 9 is
                        // also moved left by 10, which centres it horizontally; the other handles
                        // extend 20 pixels to the right.
                        if (handleNumber == 9)
                            handle.X -= 10;
                        handle.Y -= 10;
                        handle.Width += 20;
                        handle.Height += 20;
                        if (handle.Contains(point))
                        {
                            return handleNumber;
                        }
                    }
                }
            }
            else
            {
                // An unselected picture still reacts to its link corner, handle 7, with the same
                // enlarged area, but only when Link and LinkCorner are both true.
                Rectangle handle = ShapeEvent.GetResizePointRectangle(this, 7);
                handle.X -= 10;
                handle.Y -= 10;
                handle.Width += 20;
                handle.Height += 20;
                if (handle.Contains(point) && Link == true && LinkCorner == true)
                {
                    return 7;
                }
            }
            // 도형내부에 있는지?
            if (PointInObject(point, shiftValue))
            {
                return 0;
            }
            else
            {
                return -1;
            } 
        }

        /// <summary>
        /// Tests the pointer against the bound after ShapeEvent.ShiftRectangle has moved it. The
        /// box is not rotated here because HitTest has already turned the pointer into the
        /// picture's unrotated frame.
        /// </summary>
        public virtual bool PointInObject(Point point, Point shiftValue)
        {
            Rectangle boundbox = Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref boundbox);

            PointF[] polygon ={
                                    new PointF(boundbox.Left, boundbox.Top), 
                                    new PointF(boundbox.Right, boundbox.Top), 
                                    new PointF(boundbox.Right, boundbox.Bottom), 
                                    new PointF(boundbox.Left, boundbox.Bottom)  
                             };

            return Utilities.PolygonInRegion(polygon, point);
        }

        /// <summary>
        /// Tests the picture against a selection rectangle. Unlike in PointInObject, the rectangle
        /// stays in screen space, so the bound's corners are rotated about the bound by the current
        /// rotation before the test.
        /// </summary>
        public virtual bool RectangleInObject(Rectangle selrect, Point shiftValue)
        {
            Rectangle boundbox = Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref boundbox);

            PointF[] polygon ={
                                    new PointF(boundbox.Left, boundbox.Top), 
                                    new PointF(boundbox.Right, boundbox.Top), 
                                    new PointF(boundbox.Right, boundbox.Bottom), 
                                    new PointF(boundbox.Left, boundbox.Bottom)  
                             };

            polygon = Utilities.RotatePoints(polygon, boundbox, this.Rotation);

            return Utilities.PolygonInRegion(polygon, selrect);
        }

        // 리사이징 가능한 사각영역 계산 : 마우스움직임에따라 이동된 사각영역을 구함
        public virtual Rectangle GetRectangle(Point point, Rectangle rect, int handleNumber)
        {
            // W and H keep the size before the drag, so CalcLimitSize can compare the new shape
            // with the old aspect ratio.
            Rectangle boundbox = rect;
            int l = boundbox.Left;
            int t = boundbox.Top;
            int r = boundbox.Right;
            int b = boundbox.Bottom;
            int W = r - l;
            int H = b - t;

            // The mouse point is mapped into the unrotated frame first, so dragging a handle of a
            // rotated picture moves the matching edge.
            PointF p = Utilities.RotateMousePointer(point, CV.s_frmDrawSurface.ClientRectangle, boundbox, this.Rotation);
            point = Point.Ceiling(p);

            // Handles run clockwise from the top-left corner: 1 top-left, 2 top, 3 top-right, 4
            // right, 5 bottom-right, 6 bottom, 7 bottom-left, 8 left. Each handle moves only the
            // edges it touches. Any other number, such as 0 or 9, leaves the box unchanged.
            switch (handleNumber)
            {
                case 1:
                    l = point.X;
                    t = point.Y;
                    break;
                case 2:
                    t = point.Y;
                    break;
                case 3:
                    r = point.X;
                    t = point.Y;
                    break;
                case 4:
                    r = point.X;
                    break;
                case 5:
                    r = point.X;
                    b = point.Y;
                    break;
                case 6:
                    b = point.Y;
                    break;
                case 7:
                    l = point.X;
                    b = point.Y;
                    break;
                case 8:
                    l = point.X;
                    break;
            }
            // Dragging an edge past the opposite one gives a negative width or height, which
            // CalcLimitSize turns into the 1 by 1 result.
            int w = r - l;
            int h = b - t;

            return CalcLimitSize(W, H, l, t, w, h);
        }
        
        /// <summary>
        /// Returns the new bound for a resize. It returns a 1 by 1 rectangle at the origin when the
        /// requested size is negative or the result is under 40 pixels on either side, and
        /// FirstBound if the ratio arithmetic throws. A 1 by 1 result therefore marks a rejected
        /// size.
        /// </summary>
        public Rectangle CalcLimitSize(int W, int H, int left, int top, int w, int h)
        {
            Rectangle rt = Rectangle.Empty;
            double r = 0; // ratio

            if (w < 0 || h < 0)
                return new Rectangle(0, 0, 1, 1);
            try
            {
                // 이미지 원본 비율을 유지한채 리사이징
                if (FreeRatio == false)
                {
                    double ratio = 0;
                    double next = 0;
                    // Both ratios are taken as the same side over the other side, chosen by which
                    // side of the old size is shorter, so the two values are comparable. When they
                    // differ by more than 0.7, the object switches to free ratio for later
                    // resizes, but this call still keeps the ratio.
                    if (W < H)
                    {
                        ratio = 1.0 * W / H;
                        next = 1.0 * w / h;
                    }
                    else
                    {
                        ratio = 1.0 * H / W;
                        next = 1.0 * h / w;
                    }
                    double ra = Math.Abs((next - ratio));
                    if (ra > 0.7)
                    {
                        this.FreeRatio = true;
                    }
                    // W / w is integer division, while r first holds H / h as a double. The larger
                    // shrink factor wins and the other side is recomputed from it. Example: W 200,
                    // H 100, w 100, h 80 compares 2 against 1.25, so r becomes 2 and h becomes 50,
                    // giving 100 by 50. A zero w throws in this step, which yields FirstBound.
                    if (W / w > (r = (1.0 * H / h)))
                    {
                        r = (1.0 * W / w);
                        h = (int)(H / r);
                    }
                    else
                    {
                        w = (int)(W / r);
                    }
                }
            }
            catch
            {
                return FirstBound;
            }
            // The 40-pixel minimum per side applies in both ratio modes.
            if (w < 40 || h < 40) return new Rectangle(0, 0, 1, 1);
            rt = new Rectangle(left, top, w, h);
            return rt;
        }

        /// <summary>
        /// 도형을화면에그려줌
        /// </summary>
        public virtual void Draw(System.Drawing.Graphics g, Point basePoint, Point shiftValue, bool DoRotation)
        {
            // Positions are relative to basePoint, so passing the bound's own location draws the
            // picture at the origin, as RecoverEraser does.
            Rectangle rect = Bound;
            Rectangle linkPoint = ShapeEvent.GetResizePointRectangle(this, 7); //Lend  Link 이미지 보여주기 위해서 사용.
            rect.X -= basePoint.X;
            rect.Y -= basePoint.Y;

            // The container confines the zoom and rotation transform set below, and EndContainer
            // at the end restores the caller's transform.
            GraphicsContainer gct = g.BeginContainer();

            System.Drawing.Drawing2D.Matrix config = g.Transform;
            PointF centerPoint = Point.Empty;
            // Under zoom, Matrix.Scale prepends the scale while the rotation below is appended
            // after it, so the rotation centre must be given in already scaled coordinates. For
            // example, with no zoom offset, a rect at (10,10) of size 40 by 20 at rate 2 has its
            // centre at (60,40).
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {//ZOOM           
                config.Scale(CV.DrawVar.CurrentBoard.Zoom.ZoomRate, CV.DrawVar.CurrentBoard.Zoom.ZoomRate);
                rect.X += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                rect.Y += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;

                linkPoint.X += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                linkPoint.Y += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;

                centerPoint = new PointF((rect.X * CV.DrawVar.CurrentBoard.Zoom.ZoomRate)
                                             + (rect.Width * CV.DrawVar.CurrentBoard.Zoom.ZoomRate) / 2,
                                             (rect.Y * CV.DrawVar.CurrentBoard.Zoom.ZoomRate)
                                             + (rect.Height * CV.DrawVar.CurrentBoard.Zoom.ZoomRate) / 2);
            }            
            else
            {
                centerPoint = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
            }

            // DoRotation false draws the picture unrotated. RecoverEraser relies on this to
            // capture the plain bitmap.
            if (DoRotation == true)
            {
                config.RotateAt(this.Rotation, centerPoint, System.Drawing.Drawing2D.MatrixOrder.Append);
            } 
            g.Transform = config;

            bool graphicDraw = true;
            // A picture acting as an exam button draws its bitmap only when
            // LinkExamConfig_ShowGraphic is set. Link icons are still drawn either way.
            if (IsButton)
            {
                graphicDraw = LinkExamConfig_ShowGraphic;
            }

            if (graphicDraw)
            {
                // When opacity is not exactly 1, the picture is drawn through a colour matrix
                // whose only change is scaling each pixel's alpha by Alpha. At exactly 1, plain
                // DrawImage is used.
                if (Alpha != 1f)
                {
                    float[][] ptsArray ={
                           new float[] {1, 0, 0, 0, 0},
                           new float[] {0, 1, 0, 0, 0},
                           new float[] {0, 0, 1, 0, 0},
                           new float[] {0, 0, 0, Alpha, 0},
                           new float[] {0, 0, 0, 0, 1}
                    };
                    System.Drawing.Imaging.ColorMatrix clrMatrix = new ColorMatrix(ptsArray);
                    System.Drawing.Imaging.ImageAttributes imgAttributes = new ImageAttributes();
                    imgAttributes.SetColorMatrix(clrMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                    g.DrawImage(Image, rect, 0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel, imgAttributes);
                }
                else
                {
                    g.DrawImage(Image, rect.X, rect.Y, rect.Width, rect.Height);
                }
            }

            // 링크가 있으면 표시
            if (Link == true && LinkCorner == true)
            {
                if (LinkSound != null)
                {
                    g.DrawImage(SoundIcon, new Rectangle(linkPoint.X, linkPoint.Y, 20, 20),
                        new Rectangle(0, 0, SoundIcon.Width, SoundIcon.Height), GraphicsUnit.Pixel);
                }
                else if (LinkPage != null)
                {
                    g.DrawImage(PageIcon, new Rectangle(linkPoint.X, linkPoint.Y, 20, 20),
                        new Rectangle(0, 0, PageIcon.Width, PageIcon.Height), GraphicsUnit.Pixel);
                }
                else if (LinkScript != null)
                {
                    g.DrawImage(ExecIcon, new Rectangle(linkPoint.X, linkPoint.Y, 20, 20),
                        new Rectangle(0, 0, ExecIcon.Width, ExecIcon.Height), GraphicsUnit.Pixel);
                }
            }
            g.EndContainer(gct);
        }

        public virtual void DrawSelected(System.Drawing.Graphics g, Point shiftPoint)
        {
            ShapeEvent.DrawSelected(this, g, shiftPoint, true);
        }


        /// <summary>
        /// Soft delete: stops any linked sound, marks the picture Deleted, writes the bitmap to a
        /// new temporary file and frees it, so Recover can reload it. Any exception is swallowed,
        /// and Deleted stays set even if saving failed.
        /// </summary>
        public virtual void Dispose()
        {
            if (LinkSound != null)
                Utilities.StopSound(LinkSound);

            try
            {
                this.Deleted = true;
                TempFileName = Path.GetTempFileName();
                Image.Save(TempFileName, ImageFormat.MemoryBmp);
                Image.Dispose();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Clears Deleted and reloads the bitmap from the file that Dispose wrote. Without that
        /// file only the flag is cleared, and any failure is ignored.
        /// </summary>
        public virtual void Recover()
        {
            try
            {
                this.Deleted = false;
                if (TempFileName != null)
                {
                    Image = new Bitmap(TempFileName);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Deep copy made by serializing the object into memory and reading it back, so the bitmap,
        /// erase path and other serialized fields are duplicated. A set MagneticParent is
        /// serialized with it and must be serializable too. NonSerialized fields reset to their
        /// defaults in the copy.
        /// </summary>
        public object Clone()
        {
            BinaryFormatter bf = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Clone));
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, this);
            ms.Position = 0;
            object obj = bf.Deserialize(ms);
            ms.Close();
            return obj;
        }

        /// <summary>
        /// Burns the whole erase path into the bitmap. With an empty path it switches eraser mode
        /// off, frees the recovery snapshot and returns false. Otherwise the result is the negation
        /// of Utilities.FindEmtpyColor on the erased bitmap, and any exception gives false.
        /// </summary>
        public bool DoEraser()
        {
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
                Rectangle rt = Bound;
                IsEraser = true;
                Graphics eg = Graphics.FromImage(Image);

                GraphicsContainer gct = eg.BeginContainer();
                foreach (EraseRectangle er in ErasePath)
                {
                    Rectangle rect = er.Bound;
                    float angle = er.Rotation;

                    PointF[] p ={
                            new PointF(rect.X, rect.Y), 
                            new PointF(rect.Right, rect.Y), 
                            new PointF(rect.Right, rect.Bottom), 
                            new PointF(rect.X, rect.Bottom)};
                    // Each erase rectangle is rotated about itself by the negative of its own
                    // rotation before it is filled.
                    p = Utilities.RotatePoints(p, rect, -angle);
                    // Erased areas are first painted in a marker colour that MakeTransparent then
                    // clears. Pixels that already had that exact colour in the image become
                    // transparent as well.
                    eg.FillPolygon(new SolidBrush(Color.FromArgb(33, 0, 33)), p);
                }
                eg.EndContainer(gct);
                eg.Dispose();
                Image.MakeTransparent(Color.FromArgb(33, 0, 33));
                return !Utilities.FindEmtpyColor(Image);
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// The first call takes a snapshot of the picture as currently drawn, unrotated and placed
        /// at the origin, into RecoverImage. Because the snapshot goes through Draw, the current
        /// Alpha is baked into it. Every later call discards the current bitmap and replaces it
        /// with a copy of the snapshot, undoing erasing done since. The snapshot lasts until
        /// DoEraser runs with an empty path.
        /// </summary>
        public void RecoverEraser()
        {
            if (RecoverImage == null)
            {
                Rectangle rt = Bound;
                Bitmap ivr = new Bitmap(rt.Width, rt.Height);
                Graphics gg = Graphics.FromImage(ivr);
                Draw(gg, Point.Ceiling(rt.Location), Point.Empty, false);
                gg.Dispose();
                RecoverImage = ivr;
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

        /// <summary>
        /// Flips the bitmap in place. "FlipHorizontal" mirrors it left to right, and any other
        /// value, including an unknown one, applies Rotate180FlipX, which equals a vertical flip. A
        /// null type throws.
        /// </summary>
        public virtual void Flip(string type)
        {
            if (type.Equals("FlipHorizontal"))
            {          
                Image.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }
            else
            {
                Image.RotateFlip(RotateFlipType.Rotate180FlipX);
            }
        }
        #endregion

        #region Datavariable

        /// <summary>
        /// True only when the picture has a name and a non-empty script. ExecuteCommand starts
        /// nothing without it.
        /// </summary>
        public bool ShowExecuteIcon
        {
            get
            {
                bool retval = false;
                if (Name != null && ActionCommand != null && ActionCommand.Length > 0)
                    retval = true;

                return retval;
            }
        }

        //Datavariable
        public bool ExecuteCommand()
        {
            
            // Starts the script on a thread-pool thread and returns at once. It returns false only
            // when a run is already in progress and the parser status is not interrupted. With no
            // script it still returns true without running anything. IsRunning is set before
            // queuing, so a second call made right after sees the run as busy.
            bool ret_val = true;
            if (ShowExecuteIcon)
            {
                if (IsRunning == true &&
                    pv.staus != state.interrupted)
                {
                    return false;
                }
                this.IsRunning = true;
                WaitCallback w = new WaitCallback(ExecuteCommandThread);
                ThreadPool.QueueUserWorkItem(w, "Thread1");
            }
            return ret_val;
        }

        /// <summary>
        /// Runs ActionCommand line by line through the parser in pv against the current board.
        /// Variables and arrays from any earlier run are cleared first.
        /// </summary>
        private void ExecuteCommandThread(object status)
        {
            pv.Vars.Clear();
            pv.StrVars.Clear();
            pv.IntArray.Clear();
            pv.StrArray.Clear();

            // Rebuilds the name-to-shape map from the board's live, named shapes, iterating over a
            // copy of the list. A name already taken is made unique by appending a new GUID and a
            // random number to the shape's own Name, which renames that shape on the board as
            // well. The short sleep changes the tick count used to seed the random number.
            pv.MyShapes.Clear();
            foreach (IObject io_temp in CV.DrawVar.CurrentBoard.ShapeList.ToArray())
            {
                if (io_temp.Deleted == false && io_temp.Name != null)
                {
                    if (pv.MyShapes.ContainsKey(io_temp.Name))
                    {
                        System.Threading.Thread.Sleep(50);
                        io_temp.Name += Utilities.NewGuid() + new Random((int)DateTime.Now.Ticks + new Random().Next(10000)).Next(10000);
                    }

                    try
                    {
                        if (!pv.MyShapes.ContainsKey(io_temp.Name))
                        {
                            pv.MyShapes.Add(io_temp.Name ,io_temp);
                        }
                    }
                    catch (Exception expts)
                    {
                        Console.WriteLine( expts.Message);
                    }
                }
            }

            // 버튼을 누르면 오브젝트 스크립트를 실행한다.
            try
            {
                // Parser flags and counters are reset so that loop and if state from an earlier
                // run does not carry into this one. The script array has 20 slots, and only the
                // first 16 get empty lists.
                this.IsRunning = true;
                string[] cmdlist = ActionCommand.Split('\n');
                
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
                for(int i=0; i<16; i++)
                {
                    pv.script[i] = new List<string>();
                }
                pv.actionListFor = new List<string>();
                pv.actionListWhile = new List<string>();
                pv.errorline = 0;

                foreach (string cmd in cmdlist)
                {
                    string action = cmd.Trim();
                    // errorline counts the lines read until the parser reports an error, so it
                    // stops at the line where the first error occurred.
                    if (!pv.error) pv.errorline++;   
                    pv.parseAction(CV.DrawVar.CurrentBoard, action);

                    // When a line completes a for block, the parser has collected the body in
                    // actionListFor and the count in forStep. The body is replayed forStep - 1
                    // times here; for example, a count of 3 replays it twice. A while block
                    // finished inside that body runs at once, nested.
                    if (pv.executeFor == true)
                    {
                        
                        for(int j=0; j<pv.forStep - 1; j++)
                        {
                            foreach (string cmd2 in pv.actionListFor)
                            {
                                pv.parseAction(CV.DrawVar.CurrentBoard, cmd2.Trim());
                                if (pv.executeWhile == true)
                                {
                                    // whileCond holds the condition and a type, separated by a
                                    // comma. The type "str" selects string comparison and anything
                                    // else selects numeric comparison. A condition without a comma
                                    // makes cond[1] throw, which ends the whole run through the
                                    // catch below.
                                    string[] cond = pv.whileCond.Split(',');
                                    string str = cond[0].Trim();
                                    if (cond[1].Trim().Equals("str"))
                                    {
                                        pv.whileResult = pv.checkCondStr(str);
                                    }
                                    else
                                    {
                                        pv.whileResult = pv.checkCond(str);
                                    }

                                    // The body is re-run until the condition is false, re-reading
                                    // whileCond and pausing 100 ms on each pass. A condition that
                                    // never becomes false keeps this thread busy and IsRunning
                                    // set.
                                    while(pv.whileResult)
                                    {
                                        foreach(string cmd3 in pv.actionListWhile)
                                        {
                                            pv.parseAction(CV.DrawVar.CurrentBoard, cmd3.Trim() );
                                        }
                                        cond = pv.whileCond.Split(',');
                                        str = cond[0].Trim();
                                        if (cond[1].Trim().Equals("str"))
                                        {
                                            pv.whileResult = pv.checkCondStr(str);
                                        }
                                        else
                                        {
                                            pv.whileResult = pv.checkCond(str);
                                        }

                                        Thread.Sleep(100);
                                    }

                                    // Clearing the flag and the body lets the parser collect the
                                    // next while block from scratch.
                                    pv.executeWhile = false;
                                    pv.actionListWhile.Clear();
                                }
                            }
                        }
                        
                        pv.executeFor = false;
                        pv.actionListFor.Clear();
                    }

                    // Same while handling for a block finished at the top level of the script
                    // rather than inside a for body.
                    if (pv.executeWhile == true)
                    {
                        string[] cond = pv.whileCond.Split(',');
                        string str = cond[0].Trim();
                        if (cond[1].Trim().Equals("str"))
                        {
                            pv.whileResult = pv.checkCondStr(str);
                        }
                        else
                        {
                            pv.whileResult = pv.checkCond(str);
                        }

                        while (pv.whileResult)
                        {
                            foreach (string cmd3 in pv.actionListWhile)
                            {
                                pv.parseAction(CV.DrawVar.CurrentBoard, cmd3.Trim());
                            }
                            cond = pv.whileCond.Split(',');
                            str = cond[0].Trim();
                            if (cond[1].Trim().Equals("str"))
                            {
                                pv.whileResult = pv.checkCondStr(str);
                            }
                            else
                            {
                                pv.whileResult = pv.checkCond(str);
                            }

                            Thread.Sleep(100);
                        }

                        pv.executeWhile = false;
                        pv.actionListWhile.Clear();
                    }

                }
            }
            catch (Exception ee)
            {
                // Any failure ends the run and is shown in a message box raised from the worker
                // thread. IsRunning is then cleared so the script can be started again.
                MessageBox.Show(ee.ToString());
            }
            this.IsRunning = false;
        }
        #endregion

        #region Virtual
        /// <summary>
        /// Overridable hooks that have no effect in this class.
        /// </summary>
        public virtual Bitmap MemoryImage { get { return null; } set { } }
        public virtual void SaveToMemoryStream() { }
        public virtual string MemoryStreamToDisk() { return null; }
        public virtual void DisposeMemoryStream() { }
        #endregion

        #region IObject 멤버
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
                // Deselecting also turns ShowBorder off; selecting leaves ShowBorder as it was.
                m_IsSelected = value;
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
                return this.m_currentRotation;
            }
            set
            {
                this.m_currentRotation = value;
            }
        }

        public virtual float BeforeRotation
        {
            get
            {
                return this.m_beforeRotation;
            }
            set
            {
                this.m_beforeRotation = value;
            }
        }

        public virtual float Alpha
        {
            get
            {
                return this.m_alphavalue;
            }
            set
            {
                this.m_alphavalue = value;
            }
        }

        public virtual float OriginalRotation
        {
            get
            {
                return this.m_originalRotation;
            }
            set
            {
                this.m_originalRotation = value;
            }
        }

        public virtual float StartingRotation
        {
            get
            {
                return this.m_startingRotation;
            }
            set
            {
                this.m_startingRotation = value;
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
                // Normalises the two corner points so the bound has a non-negative size whichever
                // way it was drawn. For example, Start (50,80) and End (10,20) give X 10, Y 20,
                // width 40 and height 60.
                int fX = (this.m_Start.X < this.m_End.X) ? this.m_Start.X : this.m_End.X;
                int fY = (this.m_Start.Y < this.m_End.Y) ? this.m_Start.Y : this.m_End.Y;
                int bX = (this.m_Start.X < this.m_End.X) ? this.m_End.X : this.m_Start.X;
                int bY = (this.m_Start.Y < this.m_End.Y) ? this.m_End.Y : this.m_Start.Y;

                return Rectangle.FromLTRB(fX, fY, bX, bY);
            }
            set
            {
                // Stores the rectangle as its top-left and bottom-right corners. For a metafile
                // picture, the bitmap is re-rendered only when the width or height changed. A pure
                // move therefore keeps the existing bitmap, including any erasing done to it,
                // while a resize replaces it with a fresh render of the metafile.
                Rectangle rct = Bound;

                this.m_Start = new Point(value.X, value.Y);
                this.m_End = new Point(value.Right, value.Bottom);

                if (MetaImageFile != null)
                {
                    Rectangle pscr = Bound;
                    if (rct.Width != pscr.Width || rct.Height != pscr.Height)
                    {
                        Rectangle rectScr = Bound;
                        if (Image != null)
                        {
                            Image.Dispose();
                        }
                        Image = new Bitmap(rectScr.Width, rectScr.Height);
                        Graphics grp = Graphics.FromImage(m_Image);                        
                        grp.DrawImage(MetaImageFile, new Rectangle(0, 0, rectScr.Width, rectScr.Height), new Rectangle(0, 0, MetaImageFile.Width, MetaImageFile.Height), GraphicsUnit.Pixel);
                        grp.Dispose();
                    }

                }
            }
        }

        public virtual Rectangle FirstBound
        {
            get
            {
                return this.m_firstBound;
            }
            set
            {
                m_firstBound = value;
            }
        }

        public virtual Rectangle BeforeBound
        {
            get
            {
                return this.m_beforeBound;
            }
            set
            {
                this.m_beforeBound = value;
            }
        }

        public virtual bool CloneObject
        {
            get
            {
                return this.m_Clone;
            }
            set
            {
                this.m_Clone = value;
            }
        }

        /// <summary>
        /// While true, HitTest does not offer handle 5. DoEraser sets it for a non-empty path and
        /// clears it for an empty one.
        /// </summary>
        public virtual bool IsEraser
        {
            get
            {
                return this.m_IsEraser;
            }
            set
            {
                this.m_IsEraser = value;
            }
        }

        public virtual List<EraseRectangle> ErasePath
        {
            get
            {
                if (m_ErasePath == null)
                {
                    m_ErasePath = new List<EraseRectangle>();
                }
                return this.m_ErasePath;
            }
            set
            {
                this.m_ErasePath = value;
            }
        }

        public virtual string LinkSound
        {
            get
            {
                return this.m_LinkSound;
            }
            set
            {
                this.m_LinkSound = value;
            }
        }

        public virtual string LinkPage
        {
            get
            {
                return this.m_LinkPage;
            }
            set
            {
                this.m_LinkPage = value;
            }
        }

        public virtual string LinkFunc
        {
            get
            {
                return this.m_LinkFunc;
            }
            set
            {
                this.m_LinkFunc = value;
            }
        }

        public virtual string LinkScript
        {
            get
            {
                return this.m_LinkScript;
            }
            set
            {
                this.m_LinkScript = value;
            }
        }

        /// <summary>
        /// Together with Link, decides both whether Draw shows the link icon and whether HitTest
        /// reports handle 7.
        /// </summary>
        public virtual bool LinkCorner
        {
            get
            {
                return this.m_LinkCorner;
            }
            set
            {
                this.m_LinkCorner = value;
            }
        }

        public virtual bool Link
        {
            get
            {
                return this.m_Link;
            }
            set
            {
                this.m_Link = value;
            }
        }

        /// <summary>
        /// Used as this shape's key in the script name map. ExecuteCommandThread may append text to
        /// it to make it unique.
        /// </summary>
        public virtual string Name 
        { 
            get
            {
                return this.m_Name;
            }
            set
            {
                this.m_Name = value;
            }
        }

        public virtual bool IsMedia
        {
            get
            {
                return this.m_IsMedia;
            }
            set
            {
                this.m_IsMedia = value;
            }
        }

        

        public virtual string ID
        {
            get
            {
                // A new GUID is assigned on first read. Once generated, it is serialized, so a
                // Clone made afterwards carries the same ID as its source.
                if (m_ID == null)
                {
                    m_ID = Utilities.NewGuid();
                }
                return this.m_ID;
            }
            set
            {
                this.m_ID = value;
            }
        }

        public virtual bool IsReadonly
        {
            get
            {
                return this.m_IsReadonly;
            }
            set
            {
                this.m_IsReadonly = value;
            }
        }

        public virtual string TypeName
        {
            get
            {
                return "Image";
            }
        }

        /// <summary>
        /// Set by ExecuteCommand before queuing and cleared when the script thread finishes. While
        /// it is true, further ExecuteCommand calls are refused unless the parser status is
        /// interrupted.
        /// </summary>
        public virtual bool IsRunning
        {
            get
            {
                return this.m_IsRunning;
            }
            set
            {
                this.m_IsRunning = value;
            }
        }

        public virtual int ExecScriptLine
        {
            get
            {
                return this.m_ExecScriptLine;
            }
            set
            {
                this.m_ExecScriptLine = value;
            }
        }

        // 크기 변환 잠그기
        public virtual bool LockInPlace
        {
            get
            {
                return this.m_Locked;
            }
            set
            {
                this.m_Locked = value;
            }
        }

        // 회전 잠그기
        public virtual bool LockInRotate
        {
            // While true, HitTest does not offer handle 9.
            get
            {
                return this.m_LockInRotate;
            }
            set
            {
                this.m_LockInRotate = value;
            }
        }

        // 아이콘 숨기기
        public virtual bool LockWithoutIcon
        {
            get
            {
                return this.m_LockWithoutIcon;
            }
            set
            {
                this.m_LockWithoutIcon = value;
            }
        }

        /// <summary>
        /// Set by Dispose and cleared by Recover. ExecuteCommandThread leaves deleted shapes out of
        /// the script name map.
        /// </summary>
        public virtual bool Deleted
        {
            get
            {
                return this.m_Delete;
            }
            set
            {
                this.m_Delete = value;
            }
        }

        public virtual bool Magnetic
        {
            get
            {
                return this.m_Magnetic;
            }
            set
            {
                this.m_Magnetic = value;
            }
        }

        /// <summary>
        /// While set, HitTest does not offer handle 9.
        /// </summary>
        public virtual IObject MagneticParent
        {
            get
            {
                return this.m_MagneticParent;
            }
            set
            {
                this.m_MagneticParent = value;
            }
        }

        public virtual string RecoverPath
        {
            get
            {
                return this.m_RecoverPath;
            }
            set
            {
                this.m_RecoverPath = value;
            }
        }

        public virtual string SourceFile
        {
            get
            {
                return this.m_SourceFile;
            }
            set
            {
                this.m_SourceFile = value;
            }
        }

        //flick
        public virtual bool IsFlick
        {
            get
            {
                return this.m_IsFlick;
            }
            set
            {
                this.m_IsFlick = value;
            }
        }

        public virtual string LinkExam
        {
            get
            {
                return this.m_LinkExam;
            }
            set
            {
                this.m_LinkExam = value;
            }
        }

        public virtual string LinkExamConfig_Answer
        {
            get
            {
                return this.m_LinkExamConfig_Answer;
            }
            set
            {
                this.m_LinkExamConfig_Answer = value;
            }
        }

        public virtual bool LinkExamConfig_ShowButton
        {
            get
            {
                return this.m_LinkExamConfig_ShowButton;
            }
            set
            {
                this.m_LinkExamConfig_ShowButton = value;
            }
        }

        public virtual bool LinkExamConfig_ShowGraphic
        {
            get
            {
                return this.m_LinkExamConfig_ShowGraphic;
            }
            set
            {
                this.m_LinkExamConfig_ShowGraphic = value;
            }
        }

        public virtual bool IsButton
        {
            get
            {
                // Any non-null LinkExam, even an empty one, makes the picture a button. Draw then
                // hides the bitmap unless LinkExamConfig_ShowGraphic is set.
                return (null != LinkExam);
            }
        }
        
        public virtual ButtonEffectType ButtonEffect
        {
            get
            {
                return m_ButtonEffect;
            }
            set
            {
                m_ButtonEffect = value;
            }
        }

        public virtual CParserVars pv
        {
            get
            {
                // Created on first use with this picture passed to it. Because the field is not
                // serialized, a clone builds its own parser state.
                if (m_parserVars == null)
                {
                    m_parserVars = new CParserVars(this);
                }
                return this.m_parserVars;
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
                return this.m_ShowIcon;
            }
            set
            {
                this.m_ShowIcon = value;
            }
        }

        public virtual bool Permanent
        {
            get
            {
                return this.m_Permanent;
            }
            set
            {
                this.m_Permanent = value;
            }
        }
        //datavariable
        public virtual Dictionary<String, CObjectAttr> states
        {
            get
            {
                // Created empty on first use. It is not serialized, so a copy starts with no saved
                // states.
                if (m_states == null)
                {
                    m_states = new Dictionary<string, CObjectAttr>();
                }
                return this.m_states;
            }
            set
            {
                this.m_states = value;
            }
        }

        public virtual string Data
        {
            get
            {
                return this.m_Data;
            }
            set
            {
                this.m_Data = value;
            }
        }

        public virtual string ActionCommand
        {
            get
            {
                return this.m_ActionCommand;
            }
            set
            {
                this.m_ActionCommand = value;
            }
        }

        public virtual bool FreeRatio
        {
            get
            {
                // Read by CalcLimitSize; once it is true, resizes no longer keep the aspect ratio.
                // CalcLimitSize can set it when a drag distorts the shape strongly.
                return this.m_FreeRatio;
            }
            set
            {
                this.m_FreeRatio = value;
            }
        }
        #endregion IObject멤버
    }
}
