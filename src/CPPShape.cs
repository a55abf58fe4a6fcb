/*
 * Defines a serializable board object that pairs a PowerPoint shape with a cached bitmap and keeps
 * its geometry as two corner points, which Bound normalizes into a rectangle. HitTest maps a mouse
 * position into board space, undoing zoom and then rotation, and tests selected handles before the
 * body. Draw reverses that mapping: it scales, offsets and rotates the graphics transform before
 * painting the bitmap and any link icon. ExecuteCommand queues ExecuteCommandThread on the thread
 * pool, which resets the parser state in pv, maps board shapes by name and feeds each
 * ActionCommand line to pv.parseAction, replaying collected for and while bodies. Clone makes deep
 * copies through a binary serialization round trip.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.Office.Interop.PowerPoint;
using System.Threading;
using Excel = Microsoft.Office.Interop.Excel;
using System.IO;
using System.Windows.Forms;

namespace ZenraNor {
    /// <summary>
    /// Clone relies on this attribute. Fields marked NonSerialized come back in a clone with their
    /// type's default value, because deserialization runs no constructors or field initializers. So
    /// IsVisible comes back false, not true, and the lazily built pv and states are created fresh
    /// on first use.
    /// </summary>
    [Serializable]
    public class CPPShape : IObject , ICloneable {
        /// <summary>
        /// The interop shape is not serialized, so a clone has no PowerPoint shape until one is
        /// assigned.
        /// </summary>
        [NonSerialized]
        public Shape PowerPointShape;
        [NonSerialized]
        public RectangleF PowerPointBound = RectangleF.Empty;
        [NonSerialized]
        public Bitmap m_Image;
        /// <summary>
        /// Its initializer applies only to objects created with new; a deserialized clone holds
        /// false here.
        /// </summary>
        [NonSerialized]
        public bool IsVisible = true;
        /// <summary>
        /// Draw paints nothing while this is false, and it starts false.
        /// </summary>
        [NonSerialized]
        public bool PowerPointShapeDisplay;
        /// <summary>
        /// This holds -1 until something assigns it, and it is serialized with the object.
        /// </summary>
        private int m_ExecScriptLine = -1;
        /// <summary>
        /// The two points may be given in any order, because Bound orders them by coordinate.
        /// </summary>
        public CPPShape(Shape shape, Point start, Point end) {
            PowerPointShape = shape;
            m_Start = start;
            m_End = end;
        }
        public CPPShape() : base() { }

        public virtual void InitObject() {
            ShapeEvent.InitObject(this);
        }

        public virtual void HitFunction(int handle) {
        }

        public virtual DrawButton HitStatus() {
            return null;
        }

        /// <summary>
        /// The result is the hit handle number (9 rotate, 1 to 8 resize, 7 also the link corner), 0
        /// for the body or -1 for a miss. The loop counts down so that higher-numbered handles win,
        /// but it tests only handles 3, 5, 7 and 9.
        /// </summary>
        public virtual int HitTest(Point point, Point shiftValue, MouseButtons args) { //우선순위 : ScaleRotateHandle > ResizePoint > Area
            // Under zoom, the screen point is turned into board coordinates by dividing by the
            // rate and then removing the pan offset. With rate 2, TotalPoint (50,0) and a point at
            // (300,100), this gives (150-50, 50) = (100,50). The int casts truncate.
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn) {
                point.X = (int)(point.X / CV.DrawVar.CurrentBoard.Zoom.ZoomRate) - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                point.Y = (int)(point.Y / CV.DrawVar.CurrentBoard.Zoom.ZoomRate) - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
            }
            // The pointer is rotated back by the shape's angle around Bound, so that every later
            // test can use unrotated rectangles. Point.Ceiling rounds each coordinate up.
            if (Rotation != 0f) {
                var temp = Utilities.RotateMousePointer(point, CV.s_frmDrawSurface.ClientRectangle, Bound, Rotation);
                point = Point.Ceiling(temp);
            }

            if (Selected) { 
                for (int i = 9; i >= 1; i--) { //우선순위가 제일 높은것은 Rotate, 그 다음이 ResizePoint(8개의 핸들중 declinePosition에서 가까운 핸들), 그리고 Area
                    
                    // Handle 3 is always tested. Handle 9 is tested only if rotation is not locked
                    // and there is no magnetic parent, handle 7 only for a linked shape with its
                    // corner shown, and handle 5 only when IsEraser is false.
                    if ((i == 3) || (i == 9 && !LockInRotate && this.MagneticParent == null) || (i == 7 && Link && LinkCorner) || (!IsEraser && i == 5)) { //5:IsEraser:DrawPage객체, LinkCorner:상단의 파란점 객체
                        var rect = ShapeEvent.GetResizePointRectangle(this, i);
                        // Only the X shift depends on i == 9, so handle 9 grows by 10 on every
                        // side. The other handles grow 10 up and down but 20 only to the right: a
                        // (100,100,10,10) handle becomes (100,90,30,30).
                        if (i == 9)
                            rect.X -= 10;
                        rect.Y -= 10;
                        rect.Width += 20;
                        rect.Height += 20;

                        if (rect.Contains(point))
                            return i;
                    }
                }
            } else {
                // An unselected shape only answers to the link-corner handle, which is padded by
                // 10 on every side, and only when Link and LinkCorner are both set.
                Rectangle rect = ShapeEvent.GetResizePointRectangle(this, 7);
                rect.X -= 10;
                rect.Y -= 10;
                rect.Width += 20;
                rect.Height += 20;
                if (rect.Contains(point) && Link && LinkCorner){
                    return 7;
                }
            }

            // The point has already been unzoomed and unrotated here, which lets PointInObject
            // test an unrotated rectangle.
            if (PointInObject(point, shiftValue)) {
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Determines if the specified point is inside this Rectangle object
        /// </summary>
        /// <param name="point"></param>
        /// <param name="shiftValue">Distance of the current board move from original position</param>
        public virtual bool PointInObject(Point point, Point shiftValue) {
            // Unlike RectangleInObject, the corners are not rotated. Callers must pass a point
            // that has already been rotated into shape space, as HitTest does.
            Rectangle displayRect = Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref displayRect);
            PointF[] poly = new List<PointF>() { new PointF(displayRect.Left, displayRect.Top), new PointF(displayRect.Right, displayRect.Top), new PointF(displayRect.Right, displayRect.Bottom), new PointF(displayRect.Left, displayRect.Bottom) }.ToArray();
            return Utilities.PolygonInRegion(poly, point);
        }

        /// <summary>
        /// Determines if any portion of the rectangle is found within this IObject 
        /// </summary>
        public virtual bool RectangleInObject(Rectangle selrect, Point shiftValue) {
            Rectangle displayRect = Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref displayRect);
            // The selection rectangle is in unrotated space, so the shape's corners are rotated
            // about displayRect's own bounds by Rotation before the overlap test.
            PointF[] poly = Utilities.RotatePoints(new List<PointF>() { new PointF(displayRect.Left, displayRect.Top), new PointF(displayRect.Right, displayRect.Top), new PointF(displayRect.Right, displayRect.Bottom), new PointF(displayRect.Left, displayRect.Bottom) }.ToArray(), displayRect, this.Rotation);
            return Utilities.PolygonInRegion(poly, selrect);
        }

        /// <summary>
        /// Returns the bounds that result from dragging a handle to point. Handles run clockwise
        /// from 1 top-left: 2 top, 3 top-right, 4 right, 5 bottom-right, 6 bottom, 7 bottom-left, 8
        /// left. Each handle moves only its own edges. Example: rect (100,100,200,100) with handle
        /// 5 moved to an unrotated (350,260) gives right 350 and bottom 260, so the result is
        /// (100,100,250,160).
        /// </summary>
        public virtual Rectangle GetRectangle(Point point, Rectangle rect, int handleNumber) {
            Rectangle r = rect;

            //입력된 Rectangle 에서 left top width height length 정보를 추출한다
            int left = r.Left;
            int top = r.Top;
            int right = r.Right;
            int bottom = r.Bottom;

            int originalWidth = right - left;
            int originalHeight = bottom - top;

            // The pointer is mapped into the shape's unrotated frame, so that edges follow the
            // drag even when the shape is turned.
            var temp = Utilities.RotateMousePointer(point, CV.s_frmDrawSurface.ClientRectangle, r, Rotation);
            point = Point.Ceiling(temp);

            switch (handleNumber) {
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

            // Dragging an edge past the opposite one makes w or h negative, and CalcLimitSize
            // rejects that.
            int w = right - left;
            int h = bottom - top;

            return CalcLimitSize(originalWidth, originalHeight, left, top, w, h);
        }

        /// <summary>
        /// Any width or height under 20, negatives included, yields the marker rectangle (0,0,1,1)
        /// instead of a real bound. So w 19 is rejected, and w 20 with h 20 at (5,5) returns
        /// (5,5,20,20). W and H do not affect the result.
        /// </summary>
        public Rectangle CalcLimitSize(int W, int H, int left, int top, int w, int h) {
            Rectangle r = Rectangle.Empty;

            if (w < 0 || h < 0) {
                return new Rectangle(0, 0, 1, 1);
            }

            if (w < 20 || h < 20) {
                return new Rectangle(0, 0, 1, 1);
            }

            r = new Rectangle(left, top, w, h);
            return r;
        }


        /// <summary>
        /// Bitmap을 화면에 출력할때 위치조정해야 하는 경우, 이 곳에서 위치를 조정해줌으로서, Bitmap을 취급하는 곳에서는 어떤 경우라도 출력의 위치조정을 신경쓰지 않아도 되도록 한다.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="shiftValue"></param>
        public virtual void Draw(Graphics g, Point basePoint, Point shiftValue, bool DoRotation) {
            // Drawing needs both a cached bitmap and the display flag. Without either, nothing is
            // drawn, not even the link icon.
            if (Image == null || PowerPointShapeDisplay == false)
                return;
            Rectangle r = Bound;
            // The link icon is anchored at the top-left of the handle 7 rectangle.
            Rectangle fr = ShapeEvent.GetResizePointRectangle(this, 7);

            // basePoint is subtracted to move the bounds into the caller's drawing origin.
            r.X -= basePoint.X;
            r.Y -= basePoint.Y;

            // The container confines the changed transform. EndContainer restores the caller's
            // transform, so later drawing on g is not scaled or rotated.
            System.Drawing.Drawing2D.GraphicsContainer containerState = g.BeginContainer();

            System.Drawing.Drawing2D.Matrix m = g.Transform;
            PointF centerPoint = Point.Empty;

            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn) {
                // Scale prepends by default, so the board coordinates drawn below are multiplied
                // by the rate. The pan offset is added in unscaled units, which is the inverse of
                // HitTest's mapping.
                m.Scale(CV.DrawVar.CurrentBoard.Zoom.ZoomRate, CV.DrawVar.CurrentBoard.Zoom.ZoomRate);
                r.X += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                r.Y += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
                fr.X += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                fr.Y += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
                // RotateAt is appended after the scale, so the center must be in scaled device
                // units. For r (100,50,40,20) at rate 2 with no pan, the center is (240,120).
                centerPoint = new PointF(r.X * CV.DrawVar.CurrentBoard.Zoom.ZoomRate + (r.Width * CV.DrawVar.CurrentBoard.Zoom.ZoomRate / 2f), r.Y * CV.DrawVar.CurrentBoard.Zoom.ZoomRate + (r.Height * CV.DrawVar.CurrentBoard.Zoom.ZoomRate / 2f));
            } else {
                // Integer halves: a width of 41 puts the center 20 pixels in.
                centerPoint = new PointF(r.X + (r.Width / 2), r.Y + (r.Height / 2));
            }

            // With DoRotation false, the bitmap is drawn axis-aligned whatever Rotation holds.
            if (DoRotation)
                m.RotateAt(Rotation, centerPoint, System.Drawing.Drawing2D.MatrixOrder.Append);

            g.Transform = m;
            // The bitmap is stretched to fill the bounds, whatever its own size.
            g.DrawImage(Image, r.X, r.Y, r.Width, r.Height);

            // Only one icon is drawn, in the order sound, page, script. A shape linked only by
            // LinkFunc or LinkExam shows none. The icon is 20 by 20 and turns with the shape,
            // because it is drawn under the same transform.
            if (Link && LinkCorner) {
                if (LinkSound != null)
                    g.DrawImage(CImage.SoundIcon, new Rectangle(fr.X, fr.Y, 20, 20), new Rectangle(0, 0, CImage.SoundIcon.Width, CImage.SoundIcon.Height), GraphicsUnit.Pixel);
                else if (LinkPage != null)
                    g.DrawImage(CImage.PageIcon, new Rectangle(fr.X, fr.Y, 20, 20), new Rectangle(0, 0, CImage.PageIcon.Width, CImage.PageIcon.Height), GraphicsUnit.Pixel);
                else if (LinkScript != null)
                    g.DrawImage(CImage.ExecIcon, new Rectangle(fr.X, fr.Y, 20, 20), new Rectangle(0, 0, CImage.ExecIcon.Width, CImage.ExecIcon.Height), GraphicsUnit.Pixel);

            }
            g.EndContainer(containerState);
        }

        public virtual void DrawSelected(Graphics g, Point shiftPoint) {
            ShapeEvent.DrawSelected(this, g, shiftPoint, false);
        }

        public virtual void Dispose() {
        }

        public virtual void Recover() {
        }

        #region Property
        /// <summary>
        /// This wraps the public m_Image field, so writes through either one are the same.
        /// </summary>
        public Bitmap Image
        {
            get { return m_Image; }
            set { m_Image = value; }
        }
        /// <summary>
        /// Bitmap을 화면에 출력할때 위치조정해야 하는 경우, 이 곳에서 위치를 조정해줌으로서, Bitmap을 취급하는 곳에서는 어떤 경우라도 출력의 위치조정을 신경쓰지 않아도 되도록 한다.
        /// </summary>
        private Point m_ShiftPoint = new Point(0, 0);
        public virtual Point ShiftPoint {
            get { return m_ShiftPoint; }
            set { m_ShiftPoint = value; }
        }
        /// <summary>
        /// Unlike the current, original and starting angles, this one is not carried into clones.
        /// </summary>
        [NonSerialized]
        private float m_beforeRotation = 0;

        /// <summary>
        /// Deselecting also hides the border. Selecting leaves ShowBorder as it was.
        /// </summary>
        public virtual bool Selected {
            get { return m_IsSelected; }
            set {
                m_IsSelected = value;
                if (value == false)
                    ShowBorder = false;
                }
            }

        public virtual bool ShowBorder {
            get { return m_ShowBorder; }
            set { m_ShowBorder = value; }
        }

        public virtual float Rotation {
            get { return m_currentRotation; }
            set { m_currentRotation = value; }
        }

        public virtual float BeforeRotation {
            get { return m_beforeRotation; }
            set { m_beforeRotation = value; }
        }

        private float m_alphavalue = 255.0f;
        public virtual float Alpha {
            get { return m_alphavalue; }
            set { m_alphavalue = value; }
        }

        public virtual float OriginalRotation {
            get { return m_originalRotation; }
            set { m_originalRotation = value; }
        }

        public virtual float StartingRotation {
            get { return m_startingRotation; }
            set { m_startingRotation = value; }
        }

        /// <summary>
        /// This stays at -1 until a handle number is assigned.
        /// </summary>
        private int m_ResizePoint = -1; //선택된 핸들포인트번호
        public virtual int ResizePoint {
            get {
                return m_ResizePoint;
            }
            set {
                m_ResizePoint = value;
            }
        }

        /// <summary>
        /// The corners are ordered on every read. Start (50,80) and end (10,20) give (10,20,40,60).
        /// The setter stores top-left and bottom-right, so a rectangle with negative width set here
        /// is reordered on the next read.
        /// </summary>
        public virtual Rectangle Bound {
            get {
                int left = m_Start.X < m_End.X ? m_Start.X : m_End.X;
                int top = m_Start.Y < m_End.Y ? m_Start.Y : m_End.Y;
                int right = m_Start.X < m_End.X ? m_End.X : m_Start.X;
                int bottom = m_Start.Y < m_End.Y ? m_End.Y : m_Start.Y;
                return Rectangle.FromLTRB(left, top, right, bottom);
            }

            set {
                m_Start = new Point(value.X, value.Y);
                m_End = new Point(value.Right, value.Bottom);
            }
        }

        private Rectangle m_firstBound = Rectangle.Empty;
        public virtual Rectangle FirstBound {
            get {
                return m_firstBound;
            }
            set {
                m_firstBound = value;
            }
        }
        /// <summary>
        /// This is not serialized, so a clone reads Rectangle.Empty here.
        /// </summary>
        [NonSerialized]
        private Rectangle m_beforeBound = Rectangle.Empty;
        public virtual Rectangle BeforeBound {
            get {
                return m_beforeBound;
            }
            set {
                m_beforeBound = value;
            }
        }

        private bool m_Locked = false;
        public virtual bool LockInPlace {
            get { return m_Locked; }
            set { m_Locked = value; }
        }

        private bool m_LockInRotate = false;
        public virtual bool LockInRotate {
            get { return m_LockInRotate; }
            set { m_LockInRotate = value; }
        }

        private bool m_LockWithoutIcon = false;
        public virtual bool LockWithoutIcon {
            get { return m_LockWithoutIcon; }
            set { m_LockWithoutIcon = value; }
        }

        private bool m_Delete = false;
        public virtual bool Deleted {
            get { return m_Delete; }
            set { m_Delete = value; }
        }

        private bool m_Clone = false;
        public virtual bool CloneObject {
            get { return m_Clone; }
            set { m_Clone = value; }
        }

        private bool m_IsEraser = false;
        public virtual bool IsEraser {
            get { return m_IsEraser; }
            set { m_IsEraser = value; }
        }

        /// <summary>
        /// The getter never returns null. Setting null makes the next read create an empty list.
        /// </summary>
        private List<EraseRectangle> m_ErasePath = null;
        public virtual List<EraseRectangle> ErasePath {
            get {
                if (m_ErasePath == null)
                    m_ErasePath = new List<EraseRectangle>();
                return m_ErasePath; 
            }
            set { m_ErasePath = value; }
        }
        #region LinkType
        private string m_LinkSound = null;
        public virtual string LinkSound {
            get { return m_LinkSound; }
            set { m_LinkSound = value; }
        }

        private string m_LinkPage = null;
        public virtual string LinkPage {
            get { return m_LinkPage; }
            set { m_LinkPage = value; }
        }

        private string m_LinkFunc = null;
        public virtual string LinkFunc {
            get { return m_LinkFunc; }
            set { m_LinkFunc = value; }
        }

        private string m_LinkScript = null;
        public virtual string LinkScript {
            get { return m_LinkScript; }
            set { m_LinkScript = value; }
        }

        private bool m_LinkCorner = true;
        public virtual bool LinkCorner {
            get { return m_LinkCorner; }
            set { m_LinkCorner = value; }
        }

        private bool m_Link = false;
        public virtual bool Link {
            get { return m_Link; }
            set { m_Link = value; }
        }
        #endregion

        public virtual int ExecScriptLine {
            get {
                return m_ExecScriptLine;
            }
            set {
                m_ExecScriptLine = value;
            }
        }
        private bool m_IsMedia = false;
        public virtual bool IsMedia {
            get { return m_IsMedia; }
            set { m_IsMedia = value; }
        }
        /// <summary>
        /// A GUID is created on first read and then kept. m_ID is serialized, so a clone made after
        /// that read carries the same ID.
        /// </summary>
        private string m_ID = null;
        public virtual string ID {
            get {
                if (m_ID == null)
                    m_ID = Utilities.NewGuid();
                return m_ID;
            }

            set { m_ID = value; }
        }

        /// <summary>
        /// This is a fixed string, the same for every instance.
        /// </summary>
        public virtual string TypeName {
            get { return "PPShape"; }
        }

        private bool m_IsReadonly = false;
        public virtual bool IsReadonly {
            get { return m_IsReadonly; }
            set { m_IsReadonly = value; }
        }
        private bool m_IsRunning = false;
        public virtual bool IsRunning {
            get { return m_IsRunning; }
            set { m_IsRunning = value; }
        }
        private bool m_Magnetic = false;
        public virtual bool Magnetic {
            get { return m_Magnetic; }
            set { m_Magnetic = value; }
        }

        private IObject m_MagneticParent = null;
        public virtual IObject MagneticParent {
            get { return m_MagneticParent; }
            set { m_MagneticParent = value; }
        }

        private string m_RecoverPath = null;
        public virtual string RecoverPath {
            get { return m_RecoverPath; }
            set { m_RecoverPath = value; }
        }

        [NonSerialized]
        private string m_SourceFile = null;
        public virtual string SourceFile {
            get { return m_SourceFile; }
            set { m_SourceFile = value; }
        }

        private bool m_IsFlick;
        public virtual bool IsFlick {
            get { return m_IsFlick; }
            set { m_IsFlick = value; }
        }

        private string m_LinkExam = null;
        public virtual string LinkExam {
            get { return m_LinkExam; }
            set { m_LinkExam = value; }
        }

        private string m_LinkExamConfig_Answer = null;
        public virtual string LinkExamConfig_Answer
        {
            get { return m_LinkExamConfig_Answer; }
            set { m_LinkExamConfig_Answer = value; }
        }

        private bool m_LinkExamConfig_ShowButton = false;
        public virtual bool LinkExamConfig_ShowButton
        {
            get { return m_LinkExamConfig_ShowButton; }
            set { m_LinkExamConfig_ShowButton = value; }
        }

        private bool m_LinkExamConfig_ShowGraphic = false;
        public virtual bool LinkExamConfig_ShowGraphic
        {
            get { return m_LinkExamConfig_ShowGraphic; }
            set { m_LinkExamConfig_ShowGraphic = value; }
        }

        /// <summary>
        /// Any non-null LinkExam makes the shape a button, an empty string included.
        /// </summary>
        public virtual bool IsButton {
            get { return !(null == LinkExam);}
        }

        [NonSerialized]
        private ButtonEffectType m_ButtonEffect = ButtonEffectType.None;
        public virtual ButtonEffectType ButtonEffect {
            get { return m_ButtonEffect; }
            set { m_ButtonEffect = value; }
        }

        private string m_Name = null;
        public virtual string Name {
            get {
                return m_Name;
            }

            set { m_Name = value; }
        }

        private Point m_Start = new Point(0, 0);
        private Point m_End = new Point(0, 0);
        private bool m_IsSelected = false;
        private bool m_ShowBorder = false;

        private float m_currentRotation = 0;
        private float m_originalRotation = 0;
        private float m_startingRotation = 0;

        /// <summary>
        /// The parser state is created on demand and tied to this shape. It is not serialized, so a
        /// clone starts with its own fresh parser state.
        /// </summary>
        [NonSerialized]
        private CParserVars m_parserVars = null;
        public virtual CParserVars pv {
            get {
                if (m_parserVars == null)
                    m_parserVars = new CParserVars(this);
                return m_parserVars;
            }
            set { m_parserVars = value; }
        }
        private bool m_ShowIcon = false;
        public virtual bool ShowIcon {
            get { return m_ShowIcon; }
            set { m_ShowIcon = value; }
        }
        private bool m_Permanent = false;

        public virtual bool Permanent {
            get { return m_Permanent; }
            set { m_Permanent = value; }
        }

        /// <summary>
        /// This is rebuilt empty after cloning, because it is not serialized.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, CObjectAttr> m_states = null;
        public virtual Dictionary<string, CObjectAttr> states {
            get {
                if (m_states == null)
                    m_states = new Dictionary<string, CObjectAttr>();
                return m_states;
            }
            set { m_states = value; }
        }

        private string m_Data = "";
        public virtual string Data {
            get { return m_Data; }
            set { m_Data = value; }
        }

        private string m_ActionCommand = null;
        public virtual string ActionCommand {
            get { return m_ActionCommand; }
            set { m_ActionCommand = value; }
        }

        [NonSerialized]
        private bool m_FreeRatio = false;
        public virtual bool FreeRatio {
            get { return m_FreeRatio; }
            set { m_FreeRatio = value; }
        }

        /// <summary>
        /// Both a non-null Name and a non-empty ActionCommand are required. ExecuteCommand queues
        /// nothing without them.
        /// </summary>
        public bool ShowExecuteIcon {
            get {
                bool showicon = false;
                if (Name != null) {
                    if (ActionCommand != null && ActionCommand.Length > 0) {
                        showicon = true;
                    }
                }
                return showicon;
            }
        }

        /// <summary>
        /// Returns false only when a run is active and the parser status is not interrupted.
        /// Otherwise it returns true, even when nothing is queued. IsRunning is set before queuing,
        /// so a second call made before the worker starts is also refused.
        /// </summary>
        public bool ExecuteCommand() {
            bool err = true;
            if (ShowExecuteIcon) {
                if (IsRunning)
                {
                    if (pv.staus != state.interrupted)
                    {
                        return false;
                    }
                }

                IsRunning = true;
                System.Threading.WaitCallback wcb = new WaitCallback(ExecuteCommandThread);
                ThreadPool.QueueUserWorkItem(wcb, "Thread1");
            }
            return err;
        }

        /// <summary>
        /// This runs on a thread pool thread and reads the current board's shape list as a ToArray
        /// snapshot.
        /// </summary>
        private void ExecuteCommandThread(object status) {
            ////////// for custom action //////////
            pv.Vars.Clear();
            pv.StrVars.Clear();
            pv.IntArray.Clear();
            pv.StrArray.Clear();
            pv.MyShapes.Clear();

            foreach (IObject obj in CV.DrawVar.CurrentBoard.ShapeList.ToArray()) {
                if (!obj.Deleted && obj.Name != null) {
                    // A duplicate name is made unique by appending a GUID and a random number to
                    // the other object's Name. This permanently renames that shape on the board.
                    if (pv.MyShapes.ContainsKey(obj.Name)) {
                        Thread.Sleep(50);
                        obj.Name += Utilities.NewGuid() + new Random((int)DateTime.Now.Ticks + new Random().Next(10000)).Next(10000);
                    }

                    // A failed Add is only written to the console, and that shape is left out of
                    // the map.
                    try {
                        if (!pv.MyShapes.ContainsKey(obj.Name))
                        {
                            pv.MyShapes.Add(obj.Name, obj);
                        }
                       
                    } catch (Exception ex) {
                        Console.WriteLine(ex.Message);
                    }
                }
            }
            /////////////////////////////////////
            try {
                IsRunning = true;
                // Lines are split on '\n' only. Trim later removes any trailing '\r'.
                string[] s = ActionCommand.Split('\n');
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
                // The array has 20 slots. The loop fills slots 0 to 15 with empty lists, and 16 to
                // 19 stay null.
                pv.script = new List<string>[20]; // 스크립트 20개 지원
                for (int i = 0; i < 16; i++) {
                    pv.script[i] = new List<string>();
                }
                pv.actionListFor = new List<string>();
                pv.actionListWhile = new List<string>();
                pv.errorline = 0;
                foreach (string ss in s) {
                    string line = ss.Trim();
                    // The counter stops once pv.error is set, so it keeps the 1-based number of
                    // the line that first failed. An error on the third line leaves 3.
                    if(!pv.error) {
                        pv.errorline++;
                    }
                    // parseAction may set executeFor or executeWhile and fill the matching body
                    // list. Those bodies are replayed just below.
                    pv.parseAction(CV.DrawVar.CurrentBoard,line);
                    if (pv.executeFor) {
                        // The collected body runs forStep - 1 more times. With forStep 3 that is
                        // two passes, and with 0 or 1 there are none.
                        for (int j=0; j < pv.forStep-1; j++) {
                            foreach (string ll in pv.actionListFor) {
                                line = ll;
                                pv.parseAction(CV.DrawVar.CurrentBoard,line.Trim());
                                if (pv.executeWhile) {
                                    // whileCond is split on a comma into a variable and a kind. A
                                    // kind of "str" picks checkCondStr, and anything else picks
                                    // checkCond. Without a comma, x[1] throws, and the outer catch
                                    // ends the run.
                                    string[] x = pv.whileCond.Split(',');
                                    string variable = x[0].Trim();
                                    if (x[1].Trim().Equals("str")) {
                                        pv.whileResult = pv.checkCondStr(variable);
                                    } else {
                                        pv.whileResult = pv.checkCond(variable);
                                    }

                                    // The condition is checked again after each pass, with a 100
                                    // ms pause. The loop only ends when the condition turns false.
                                    while (pv.whileResult) {
                                        foreach (string m in pv.actionListWhile) { 
                                            string TdotL = m.Trim();

                                            pv.parseAction(CV.DrawVar.CurrentBoard,TdotL);
                                        }
                                        
                                        x = pv.whileCond.Split(',');
                                        variable = x[0].Trim();
                                        if (x[1].Trim().Equals("str")) {
                                            pv.whileResult = pv.checkCondStr(variable);
                                        } else {
                                            pv.whileResult = pv.checkCond(variable);
                                        }

                                        Thread.Sleep(100);
                                    }
                                    // The flag and the body are cleared, so the next line does not
                                    // replay this while block.
                                    pv.executeWhile = false;
                                    pv.actionListWhile.Clear();
                                }
                            }
                        }
                        pv.executeFor = false;
                        pv.actionListFor.Clear();
                    } 

                    // A while block found outside a for loop is run the same way, right after the
                    // line that closed it.
                    if (pv.executeWhile) {                    
                        string[] x = pv.whileCond.Split(',');
                        string variable = x[0].Trim();
                        if (x[1].Trim().Equals("str")) {                        
                            pv.whileResult = pv.checkCondStr(variable);
                        } else {
                            pv.whileResult = pv.checkCond(variable);
                        }

                        while (pv.whileResult) {
                            foreach (string m in pv.actionListWhile) { 
                                string TdotL = m.Trim();

                                pv.parseAction(CV.DrawVar.CurrentBoard,TdotL);
                            }
                            
                            x = pv.whileCond.Split(',');
                            variable = x[0].Trim();
                            if (x[1].Trim().Equals("str")) {
                                pv.whileResult = pv.checkCondStr(variable);
                            } else {
                                pv.whileResult = pv.checkCond(variable);
                            }

                            Thread.Sleep(100);
                        }
                        pv.executeWhile = false;
                        pv.actionListWhile.Clear();
                    }
                }
                
            } catch (Exception ex) {
                // Any error stops the remaining lines and is shown in a message box from the
                // worker thread. IsRunning is cleared afterwards in either case.
                MessageBox.Show(ex.ToString());
            }
            IsRunning = false;
        }

        #region BufferedImage
        /// <summary>
        /// This class keeps no buffered image. These members return null or do nothing unless a
        /// subclass overrides them.
        /// </summary>
        public virtual Bitmap MemoryImage
        {
            get { return null; }
            set {}
        }
        public virtual void SaveToMemoryStream() {
        }
        public virtual string MemoryStreamToDisk() {
            return null;
        }
        public virtual void DisposeMemoryStream() {
        }
        #endregion

        #endregion Property

        #region ICloneable members
        /// <summary>
        /// Makes a deep copy through a BinaryFormatter round trip. Every serialized reference,
        /// MagneticParent included, is copied rather than shared, and any referenced type that is
        /// not serializable makes the call throw.
        /// </summary>
        public object Clone()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter(null, new System.Runtime.Serialization.StreamingContext(System.Runtime.Serialization.StreamingContextStates.Clone));
                formatter.Serialize(ms, this);
                ms.Position = 0;
                object obj = formatter.Deserialize(ms);
                ms.Close();
                return obj;
            }
        }
        #endregion


        #region 지우개효과
        /// <summary>
        /// No erase effect is done here, and the result is always false.
        /// </summary>
        public bool DoEraser() {
            return false;
        }

        public void RecoverEraser() {
        }
        #endregion

        /// <summary>
        /// Flipping has no effect in this class.
        /// </summary>
        public virtual void Flip(string type) {
        }

    }
}
