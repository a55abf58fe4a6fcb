/*
 * Holds one drawable shape whose vertices live in LinePoint: two points for a plain line, or three
 * for the triangle types, along with pen settings, rotation and many link, lock and state flags
 * exposed as IObject properties. The constructor stores two corner points, UpdateLinePoint turns
 * them into line vertices, and UpdatePen builds the GDI+ pen and brush from colour, width, alpha,
 * dash style and caps. Draw, DrawSelected and the hit tests each work on a shifted copy of the
 * vertices, so the stored vertices are changed only by UpdateLinePoint, MoveLinePoint and
 * GetRectangle. ExecuteCommand runs the ActionCommand text on a thread-pool thread through the
 * lazily created pv parser state. Clone copies the object by a BinaryFormatter round trip, so
 * every NonSerialized field starts out at its default in the copy.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// 3角形 線分クラス
    /// </summary>
    /// <remarks>時計回りに起点を設定</remarks>
    [Serializable]
    public class CLine : IObject, ICloneable
    {
        #region Field
        /// 線分の太さ
        private int m_ShapeBold = 2;
        /// 線分の色
        private Color m_ShapeBorderColor = Color.Black;
        /// 塗りつぶしの色
        private Color m_ShapeFillColor = Color.Empty;
        /// <summary>
        /// Rebuilt by UpdatePen and excluded from serialization, so after Clone it is null until
        /// UpdatePen runs; Draw rebuilds it on demand for the Line type, but the hit tests pass it
        /// on as it is.
        /// </summary>
        [NonSerialized]
        private Pen DrawPen;
        /// <summary>
        /// Built by UpdatePen with the same alpha as the pen, and not serialized either.
        /// </summary>
        [NonSerialized]
        private Brush DrawBrush;
        /// 線のパターン
        private DashStyle m_ShapeDashStyle;
        /// <summary>
        /// Both caps default to Round; ArrowAnchor is handled separately in UpdatePen, which
        /// replaces it with a custom arrow cap.
        /// </summary>
        private LineCap m_ShapeLineCapStart = LineCap.Round;
        private LineCap m_ShapeLineCapEnd = LineCap.Round;
        /// <summary>
        /// 線の単位表示
        /// </summary>
        public int UnitNumber = 50;
        public bool IsShowUnit = false;
        /// <summary>
        /// 線分の各頂点
        /// </summary>
        public PointF[] LinePoint;
        /// <summary>
        /// 線分の各頂点(初期値)
        /// </summary>
        public PointF[] FirstLinePoint;
        /// <summary>
        /// 線分の種別
        /// </summary>
        private LineType m_LineType;
        /// <summary>
        /// Offset that DrawSelected subtracts from the current shift value when it places the
        /// vertex handles.
        /// </summary>
        private Point m_ShiftPoint = new Point(0, 0);
        [NonSerialized]
        private float m_beforeRotation;
        private bool m_Clone = false;
        private bool m_IsEraser = false;
        private List<EraseRectangle> m_ErasePath = null;
        private String m_LinkFunc = null;
        private String m_Name = null;
        private bool m_IsMedia = false;
        private String m_ID = null;
        private bool m_IsReadonly = false;
        private bool m_IsRunning = false;
        int m_ExecScriptLine = -1;
        private String m_LinkSound = null;
        private String m_LinkPage = null;
        private String m_LinkScript = null;
        private bool m_LinkCorner = true;
        private bool m_Link = false;
        private bool m_Locked = false;
        private bool m_LockInRotate = false;
        private bool m_LockWithoutIcon = false;
        private bool m_Magnetic = false;
        private IObject m_MagneticParent;
        private String m_RecoverPath = null;
        [NonSerialized]
        private String m_SourceFile = null;
        private bool m_IsFlick = false;
        private String m_LinkExam = null;
        private String m_LinkExamConfig_Answer = null;
        private bool m_LinkExamConfig_ShowButton = false;
        private bool m_LinkExamConfig_ShowGraphic = false;
        [NonSerialized]
        private ButtonEffectType m_ButtonEffect;
        Rectangle m_NewRectangle = Rectangle.Empty;
        private Point[] m_NewPoints;
        Rectangle m_NewRectangle2 = Rectangle.Empty;
        private Point[] m_NewPoints2;
        private bool m_Delete;
        private Point m_Start;
        private Point m_End;
        private bool m_IsSelected = false;
        private bool m_ShowBorder = false;
        private float m_currentRotation;
        private float m_originalRotation;
        private float m_startingRotation;
        /// 線の透過度
        private float m_alphavalue = 1f;
        /// <summary>
        /// Parser state for ActionCommand; not serialized and created lazily by the pv property, so
        /// each clone gets its own fresh parser state.
        /// </summary>
        [NonSerialized]
        private CParserVars m_parserVars = null;
        /// <summary>
        /// -1 is the starting value; this class only stores it for callers.
        /// </summary>
        int m_ResizePoint = -1;
        private bool m_ShowIcon = false;
        private bool m_Permanent;
        /// <summary>
        /// Origin of the FirstLinePoint snapshot; MoveLinePoint measures how far m_Start has moved
        /// from this rectangle's corner.
        /// </summary>
        Rectangle m_firstBound = Rectangle.Empty;
        Rectangle m_beforeBound = Rectangle.Empty;
        /// <summary>
        /// Not serialized; the states property recreates an empty dictionary on first access, so a
        /// clone starts with no states.
        /// </summary>
        [NonSerialized]
        Dictionary<String, CObjectAttr> m_states = null;
        private String m_Data = "";
        private String m_ActionCommand;
        /// <summary>
        /// Not serialized, so a clone reads false here whatever the original held.
        /// </summary>
        [NonSerialized]
        private bool m_FreeRatio = false;
        #endregion
        #region プロパティ
        /// <summary>
        /// 線の太さ
        /// </summary>
        public int ShapeBold
        {
            get { return m_ShapeBold; }
            // Like the other pen setters, this only stores the value; the existing pen keeps its
            // old width until UpdatePen runs.
            set { m_ShapeBold = value; }
        }

        /// <summary>
        /// 線の色
        /// </summary>
        public Color ShapeBorderColor
        {
            get { return m_ShapeBorderColor; }
            set { m_ShapeBorderColor = value; }
        }

        /// <summary>
        /// 塗りつぶしの色
        /// </summary>
        public Color ShapeFillColor
        {
            get { return m_ShapeFillColor; }
            set { m_ShapeFillColor = value; }
        }

        /// <summary>
        /// 線のパターン
        /// </summary>
        public DashStyle ShapeDashStyle
        {
            get { return m_ShapeDashStyle; }
            set { m_ShapeDashStyle = value; }
        }

        /// <summary>
        /// A value of ArrowAnchor is turned into an AdjustableArrowCap in UpdatePen instead of
        /// being passed to the pen directly.
        /// </summary>
        public LineCap ShapeLineCapStart
        {
            get { return m_ShapeLineCapStart; }
            set { m_ShapeLineCapStart = value; }
        }

        public LineCap ShapeLineCapEnd
        {
            get { return m_ShapeLineCapEnd; }
            set { m_ShapeLineCapEnd = value; }
        }

        /// <summary>
        /// 線分の種別
        /// </summary>
        public LineType MyLineType
        {
            // Chooses the branch taken in UpdateLinePoint, Draw, DrawSelected and the hit tests;
            // Triangle and ETriangle are treated as closed three-vertex shapes.
            get { return m_LineType; }
            set { m_LineType = value; }
        }

        #endregion
        #region コンストラクタ
        /// <summary>
        /// Stores only the two corners that Bound is built from; LinePoint stays null until
        /// UpdateLinePoint or other code fills it, and every drawing and hit-test method reads
        /// LinePoint.Length, so it must be filled first.
        /// </summary>
        public CLine(LineType type, Point start, Point end)
        {
            this.m_Start = start;
            this.m_End = end;
            this.MyLineType = type;
        }
        #endregion
        #region UpdatePenメソッド

        /// 線の太さ、色、線の種類、塗りつぶし色を更新する
        public void UpdatePen(Color border, Color fill,
          int bold, float alpha,
          DashStyle pattern, LineCap start, LineCap end)
        {
            // Assigns through the properties so any override of Alpha or the other setters takes
            // part before the pen is rebuilt.
            ShapeBorderColor = border;
            ShapeFillColor = fill;
            ShapeBold = bold;
            Alpha = alpha;
            ShapeDashStyle = pattern;
            ShapeLineCapStart = start;
            ShapeLineCapEnd = end;

            // Needed because the setters above only store values; without this call the old pen
            // and brush would remain in use.
            UpdatePen();
        }

        public void UpdatePen()
        {
            // Disposes the previous GDI+ objects before replacing them, so repeated calls release
            // the old handles.
            if (null != DrawPen) {
                DrawPen.Dispose();
            }
            if (null != DrawBrush) {
                DrawBrush.Dispose();
            }

            // Converts Alpha in 0..1 to a byte-range alpha, e.g. 0.5 gives (int)127.5 = 127 and 1
            // gives 255; Color.FromArgb throws for results outside 0..255, so Alpha must stay
            // between 0 and 1.
            int alpha = (int)(255f * Alpha);

            //ペンの作成
            if (ShapeBorderColor == Color.Empty)
            {
                // An empty border colour gives a fully transparent pen that still has the
                // ShapeBold width.
                DrawPen = new Pen(Color.Transparent, ShapeBold);
            }
            else
            {
                // The border colour's own alpha is replaced by the computed alpha, so transparency
                // comes only from Alpha.
                DrawPen = new Pen(Color.FromArgb(alpha,ShapeBorderColor), ShapeBold);
            }

            //レイアウトを設定
            if (null != DrawPen)
            {
                // AdjustableArrowCap sizes are in multiples of the pen width, so a width-2 pen
                // gets an arrow head about 6 units wide and tall, filled because the last argument
                // is true.
                if (this.ShapeLineCapStart == LineCap.ArrowAnchor)
                {
                    DrawPen.CustomStartCap = new AdjustableArrowCap(3f, 3f, true);
                }
                else
                {
                    DrawPen.StartCap = ShapeLineCapStart;
                }
                if (this.ShapeLineCapEnd == LineCap.ArrowAnchor)
                {
                    DrawPen.CustomEndCap = new AdjustableArrowCap(3f, 3f, true);
                }
                else
                {
                    DrawPen.EndCap = ShapeLineCapEnd;
                }
            }
            // Applied after the caps; both arrow and plain caps keep this dash pattern.
            DrawPen.DashStyle = ShapeDashStyle;

            //塗りつぶし色を作成
            if (ShapeFillColor == Color.Empty)
            {
                // An empty fill colour gives a transparent brush, so a brush object always exists
                // after this method.
                DrawBrush = new SolidBrush(Color.Transparent);
            }
            else
            {
                DrawBrush = new SolidBrush(Color.FromArgb(alpha,ShapeFillColor));
            }
        }

        #endregion

        #region ラインポイント
        /// <summary>
        /// ラインポイントの初期化
        /// </summary>
        public void SetFirstLinePoint()
        {
            // Takes a value copy of the current vertices (PointF is a struct), so later edits to
            // LinePoint leave the snapshot intact; LinePoint must not be null here.
            FirstLinePoint = new PointF[LinePoint.Length];
            for (int i = 0; i < FirstLinePoint.Length; i++)
            {
                FirstLinePoint[i] = new PointF(LinePoint[i].X, LinePoint[i].Y);
            }
        }

        public void MoveLinePoint()
        {
            // Without a snapshot from SetFirstLinePoint there is nothing to move from, so the call
            // does nothing.
            if (null == FirstLinePoint) return;

            // The offset is m_Start minus the FirstBound corner, e.g. FirstBound.X 100 and
            // m_Start.X 130 give 30, so a snapshot vertex at X 110 moves to 140; working from the
            // snapshot keeps repeated calls from piling up offsets.
            int locationX = m_Start.X;
            int locationY = m_Start.Y;
            locationX -= FirstBound.X;
            locationY -= FirstBound.Y;
            int i;
            // Writes into LinePoint by the snapshot's indices, so LinePoint must be at least as
            // long as FirstLinePoint.
            for (i = 0; i < FirstLinePoint.Length; i++)
            {
                LinePoint[i].X = FirstLinePoint[i].X + locationX;
                LinePoint[i].Y = FirstLinePoint[i].Y + locationY;
            }

        }

        /// <summary>
        /// ラインポイントのオブジェクト情報を更新する
        /// </summary>
        public void UpdateLinePoint()
        {
            // Only the Line type is derived from m_Start and m_End; triangle vertices are left
            // exactly as they are.
            switch (MyLineType)
            {
                case CLine.LineType.Line:
                    // The array is created once and then overwritten in place on later calls.
                    if (null == LinePoint) LinePoint = new PointF[2];

                    LinePoint[0] = (PointF)m_Start;
                    LinePoint[1] = (PointF)m_End;

                    break;
            }

        }

        #endregion

        #region InitObjectメソッド

        /// <summary>
        /// Runs the shared ShapeEvent initialisation first and then builds the pen and brush, so
        /// Draw and the hit tests have a pen to use.
        /// </summary>
        public virtual void InitObject()
        {
            ShapeEvent.InitObject(this);
            UpdatePen();
        }

        #endregion

        #region HitFunctionメソッド

        /// <summary>
        /// Handle clicks have no effect on this shape.
        /// </summary>
        public virtual void HitFunction(int handle)
        {

        }

        #endregion

        #region HitStatusメソッド

        /// <summary>
        /// No button state is reported for a line shape.
        /// </summary>
        public virtual DrawButton HitStatus()
        {
            return null;
        }

        #endregion

        #region HitTestメソッド

        /// <summary>
        /// Returns 100, 200 or 300 when a vertex handle of the selected shape is hit (k grows by
        /// 100 per vertex, so index 0 gives 100), 0 when the line or triangle body is hit, and -1
        /// otherwise; GetRectangle reads the same handle codes.
        /// </summary>
        public virtual int HitTest(Point point, Point shiftValue, MouseButtons args)
        {
            // In zoom mode the screen point is mapped back to board coordinates: with ZoomRate 2,
            // TotalPoint (50,0) and point (300,100) the result is (300/2-50, 100/2-0) = (100,50),
            // with the int cast dropping fractions.
            if(CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                point.X = (int)(point.X / CV.DrawVar.CurrentBoard.Zoom.ZoomRate) - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                point.Y = (int)(point.Y / CV.DrawVar.CurrentBoard.Zoom.ZoomRate) - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
            }
            // When rotated, the pointer is first passed through Utilities.RotateMousePointer with
            // Bound and Rotation before it is compared with the stored, unrotated vertices;
            // Point.Ceiling rounds the result up to whole pixels.
            if (Rotation != 0)
            {
                PointF newPoint = Utilities.RotateMousePointer(point, CV.s_frmDrawSurface.ClientRectangle, Bound, Rotation);
                point = Point.Ceiling(newPoint);
            }
            //頂点への接触判定
            if (Selected)
            {
                // Handles are tested only while selected, in LinePoint order, and the first vertex
                // whose box contains the point wins.
                int k = 0;
                foreach (PointF c in LinePoint)
                {
                    k += 100;
                    // Starts as a 16x16 box at the shifted vertex and then grows by 10 on every
                    // side, e.g. a vertex at (100,100) with no shift gives the box (90,90,36,36),
                    // covering 90 to 126 on each axis.
                    RectangleF bounds = new RectangleF(c.X, c.Y, 16, 16);
                    ShapeEvent.ShiftRectangle(this, shiftValue, ref bounds);
                    bounds.X -= 10;
                    bounds.Y -= 10;
                    bounds.Width += 20;
                    bounds.Height += 20;
                    if (bounds.Contains(point))
                    {
                        return k;
                    }
                }
            }
            //線分の内部に接触しているか
            if (PointInObject(point, shiftValue))
            {
                // Body hits are checked only after all handles, so a point near a vertex reports
                // the handle code instead.
                return 0;
            }

            return -1;
        }

        #endregion

        #region PointInObjectメソッド

        /// <summary>
        /// Works on a shifted copy so the stored vertices stay in board coordinates; lines are
        /// tested with LineInRegion using DrawPen, so UpdatePen or InitObject must have run first.
        /// </summary>
        public virtual bool PointInObject(Point point, Point shiftValue)
        {
            PointF[] tmpLinePoint = new PointF[LinePoint.Length];
            int i;
            for (i = 0; i < tmpLinePoint.Length; i++)
            {
                tmpLinePoint[i] = new PointF(LinePoint[i].X, LinePoint[i].Y);
                ShapeEvent.ShiftRectangle(this, shiftValue, ref tmpLinePoint[i]);
            }

            // Both triangle types are tested as a closed polygon containing the point rather than
            // against its edges.
            if (MyLineType == CLine.LineType.Triangle || MyLineType == CLine.LineType.ETriangle)
            {
                return Utilities.PolygonInRegion(tmpLinePoint, point);
            }
            bool ret = false;
            ret = Utilities.LineInRegion(tmpLinePoint, point, DrawPen);
            return ret;
        }

        #endregion

        #region RectangleInObjectメソッド

        /// <summary>
        /// Same shifting and shape choice as PointInObject, but it tests a rectangle instead of a
        /// point.
        /// </summary>
        public virtual bool RectangleInObject(Rectangle rect, Point shiftValue)
        {
            PointF[] tmpLinePoint = new PointF[LinePoint.Length];
            for (int i = 0; i < tmpLinePoint.Length; i++)
            {
                tmpLinePoint[i] = new PointF(LinePoint[i].X, LinePoint[i].Y);
                ShapeEvent.ShiftRectangle(this, shiftValue, ref tmpLinePoint[i]);
            }
            if (MyLineType == CLine.LineType.Triangle || MyLineType == CLine.LineType.ETriangle)
            {
                return Utilities.PolygonInRegion(tmpLinePoint, rect);
            }
            return Utilities.LineInRegion(tmpLinePoint, rect, DrawPen);
        }

        #endregion

        #region GetRectangleメソッド

        /// <summary>
        /// Moves the vertex chosen by the handle code to the pointer and returns the box that
        /// covers both rect and every vertex, e.g. rect (0,0,100,50) with vertex 1 moved to
        /// (120.4,30) gives xmax Ceiling(120.4) = 121 and the result (0,0,121,50).
        /// </summary>
        public virtual Rectangle GetRectangle(Point point, Rectangle rect, int handleNumber)
        {

            Rectangle bounds_size = rect;
            int xmin = bounds_size.Left;
            int ymin = bounds_size.Top;
            int xmax = bounds_size.Right;
            int ymax = bounds_size.Bottom;
            // The pointer is rotated around the passed rect rather than around Bound.
            PointF newPoint = Utilities.RotateMousePointer(point, CV.s_frmDrawSurface.ClientRectangle, bounds_size, Rotation);
            point = Point.Ceiling(newPoint);
            //位置の修正

            if (handleNumber == 100)
            {
                // Handle codes 100, 200 and 300 map to vertex indices 0, 1 and 2; code 300 needs a
                // three-element LinePoint, as the triangle types have, and any other code moves
                // nothing.
                LinePoint[0].X = point.X;
                LinePoint[0].Y = point.Y;
            }
            else if (handleNumber == 200)
            {
                LinePoint[1].X = point.X;
                LinePoint[1].Y = point.Y;
            }
            else if (handleNumber == 300)
            {
                LinePoint[2].X = point.X;
                LinePoint[2].Y = point.Y;
            }
            // Floor for the minimums and Ceiling for the maximums keep fractional vertices inside
            // the integer rectangle.
            foreach (PointF c in LinePoint)
            {
                if (c.X < xmin) { xmin = (int)Math.Floor(c.X); }
                if (c.Y < ymin) { ymin = (int)Math.Floor(c.Y); }
                if (c.X > xmax) { xmax = (int)Math.Ceiling(c.X); }
                if (c.Y > ymax) { ymax = (int)Math.Ceiling(c.Y); }
            }

            {
                // Because the extremes start from rect, the result never becomes smaller than the
                // rectangle passed in.
                int width = (xmax - xmin);
                {
                    int height = (ymax - ymin);
                    {
                        Rectangle rect2 = new Rectangle(xmin, ymin, width, height);
                        return rect2;
                    }
                }
            }
        }

        #endregion

        #region Drawメソッド

        /// <summary>
        /// Paints the shape from shifted copies of the vertices inside a graphics container,
        /// rotated about the centre of Bound, and in zoom mode also scaled by the zoom rate.
        /// </summary>
        public virtual void Draw(Graphics g, Point basePoint, Point shiftValue, bool DoRotation)
        {
            // Get center point.
            Rectangle tmppoint = Bound;

            // basePoint is taken off both Bound and every vertex so the rotation centre and the
            // vertices share one coordinate space.
            tmppoint.X -= basePoint.X;
            tmppoint.Y -= basePoint.Y;

            PointF[] tmpLinePoint = new PointF[LinePoint.Length];
            int i;
            for (i = 0; i < tmpLinePoint.Length; i++)
            {
                tmpLinePoint[i] = new PointF(LinePoint[i].X, LinePoint[i].Y);
                tmpLinePoint[i].X -= basePoint.X;
                tmpLinePoint[i].Y -= basePoint.Y;
                ShapeEvent.ShiftRectangle(this, shiftValue, ref tmpLinePoint[i]);
            }
            // Transform and SmoothingMode changes made after this stay inside the container and
            // are undone by EndContainer, leaving g as it was for the next shape.
            GraphicsContainer gCon = g.BeginContainer();

            // Initialize transformation matrix.
            Matrix m = g.Transform;
            PointF point = Point.Empty;
            // In zoom mode the matrix is scaled and the centre is computed in scaled units, e.g.
            // Bound copy (40,20,100,60), TotalPoint (10,10) and rate 2 give (50,30) and then a
            // centre of (50*2+100*2/2, 30*2+60*2/2) = (200,120).
            if(CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                m.Scale(CV.DrawVar.CurrentBoard.Zoom.ZoomRate, CV.DrawVar.CurrentBoard.Zoom.ZoomRate);
                tmppoint.X = tmppoint.X + CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                tmppoint.Y = tmppoint.Y + CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
                for (int j = 0; j < tmpLinePoint.Length; j++)
                {
                    tmpLinePoint[j].X -= CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                    tmpLinePoint[j].Y -= CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
                }
                point = new PointF((tmppoint.X * CV.DrawVar.CurrentBoard.Zoom.ZoomRate) + tmppoint.Width * CV.DrawVar.CurrentBoard.Zoom.ZoomRate / 2, (tmppoint.Y * CV.DrawVar.CurrentBoard.Zoom.ZoomRate) + tmppoint.Height * CV.DrawVar.CurrentBoard.Zoom.ZoomRate / 2);
            }
            else
            {
                // Width / 2 is integer division before the cast, so a width of 101 gives an offset
                // of 50.
                point = new PointF(tmppoint.X + (float)(tmppoint.Width / 2), tmppoint.Y + (float)(tmppoint.Height / 2));
            }
            // Append applies the rotation after any scale already in the matrix; positive degrees
            // turn clockwise on a y-down surface.
            m.RotateAt(Rotation, point, MatrixOrder.Append);
            // Graphics.Transform returns a copy, so the edited matrix takes effect only once it is
            // assigned back here.
            g.Transform = m;


            // Antialiasing for the line and the angle label; it is reset when the container ends.
            g.SmoothingMode = SmoothingMode.HighQuality;
            switch (MyLineType)
            {
                case CLine.LineType.Line:
                    // The pen is not serialized, so a cloned line gets its pen rebuilt here on its
                    // first draw.
                    if (null == DrawPen)
                    {
                        UpdatePen();
                    }
                    g.DrawLine(DrawPen, tmpLinePoint[0], tmpLinePoint[1]);
                    if (Selected)
                    {
                        // The label is the PointToAngle result plus 90, wrapped into the positive
                        // range, e.g. -120 becomes -30 and then 330; it is drawn at the first
                        // vertex inside the rotated transform, so the text turns with the line.
                        int angle = (int)(Utilities.PointToAngle(tmpLinePoint[0], tmpLinePoint[1]));
                        angle = angle + 90;
                        if (angle < 0) angle = angle + 360;
                        g.DrawString(angle.ToString() + "°", CV.FontVar.Arial18, Brushes.Blue, tmpLinePoint[0]);

                    }
                    break;
                // Triangle, ETriangle and any other type paint nothing in this method.
                case CLine.LineType.Triangle:
                default:
                    break;
            }



            // Restores the transform and smoothing mode that were active before BeginContainer.
            g.EndContainer(gCon);
        }

        #endregion

        #region DrawSelectedメソッド

        /// <summary>
        /// Draws round vertex handles only while ShowBorder is on; since setting Selected to false
        /// clears ShowBorder, a deselected shape shows no handles.
        /// </summary>
        public virtual void DrawSelected(Graphics g, Point shiftValue)
        {
            if (!ShowBorder) return;
            Rectangle tmppoint = Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref tmppoint);

            PointF[] tmpLinePoint = new PointF[LinePoint.Length];
            int i;
            for (i = 0; i < tmpLinePoint.Length; i++)
            {
                tmpLinePoint[i] = new PointF(LinePoint[i].X, LinePoint[i].Y);
                // Vertices move by shiftValue minus ShiftPoint, e.g. shiftValue (20,0) with
                // ShiftPoint (5,0) moves each handle 15 to the right.
                tmpLinePoint[i].X += (shiftValue.X - ShiftPoint.X);
                tmpLinePoint[i].Y += (shiftValue.Y - ShiftPoint.Y);
            }
            GraphicsContainer gCon = g.BeginContainer();

            // Initialize transformation matrix.
            Matrix m = g.Transform;
            PointF point = Point.Empty;
            if(CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                m.Scale(CV.DrawVar.CurrentBoard.Zoom.ZoomRate, CV.DrawVar.CurrentBoard.Zoom.ZoomRate);
                tmppoint.X = tmppoint.X + CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                tmppoint.Y = tmppoint.Y + CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
                for (int j = 0; j < tmpLinePoint.Length; j++)
                {
                    tmpLinePoint[j].X -= CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                    tmpLinePoint[j].Y -= CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
                }
                point = new PointF((tmppoint.X * CV.DrawVar.CurrentBoard.Zoom.ZoomRate) + tmppoint.Width * CV.DrawVar.CurrentBoard.Zoom.ZoomRate / 2, (tmppoint.Y * CV.DrawVar.CurrentBoard.Zoom.ZoomRate) + tmppoint.Height * CV.DrawVar.CurrentBoard.Zoom.ZoomRate / 2);
            }
            else
            {
                point = new PointF(tmppoint.X + (float)(tmppoint.Width / 2), tmppoint.Y + (float)(tmppoint.Height / 2));
            }
            // Uses the same rotation about the bound's centre as Draw, so the handles turn
            // together with the shape.
            m.RotateAt(Rotation, point,MatrixOrder.Append);

            g.Transform = m;

            switch (MyLineType)
            {
                case CLine.LineType.Line:
                    // Each handle is a 16x16 white circle with a black outline centred on its
                    // vertex (offset 8); HitTest accepts a larger box around it.
                    RectangleF rect1 = new RectangleF(tmpLinePoint[0].X - 8, tmpLinePoint[0].Y - 8, 16, 16);
                    RectangleF rect2 = new RectangleF(tmpLinePoint[1].X - 8, tmpLinePoint[1].Y - 8, 16, 16);
                    g.FillEllipse(Brushes.White, rect1);
                    g.DrawEllipse(Pens.Black, rect1);
                    g.FillEllipse(Brushes.White, rect2);
                    g.DrawEllipse(Pens.Black, rect2);

                    break;
                // Both triangle types get three handles, so LinePoint must hold at least three
                // vertices for them.
                case CLine.LineType.Triangle:
                case CLine.LineType.ETriangle:
                    RectangleF rectt1 = new RectangleF(tmpLinePoint[0].X - 8, tmpLinePoint[0].Y - 8, 16, 16);
                    RectangleF rectt2 = new RectangleF(tmpLinePoint[1].X - 8, tmpLinePoint[1].Y - 8, 16, 16);
                    RectangleF rectt3 = new RectangleF(tmpLinePoint[2].X - 8, tmpLinePoint[2].Y - 8, 16, 16);
                    g.FillEllipse(Brushes.White, rectt1);
                    g.DrawEllipse(Pens.Black, rectt1);
                    g.FillEllipse(Brushes.White, rectt2);
                    g.DrawEllipse(Pens.Black, rectt2);
                    g.FillEllipse(Brushes.White, rectt3);
                    g.DrawEllipse(Pens.Black, rectt3);

                    break;
            }
            g.EndContainer(gCon);
        }

        #endregion

        #region Disposeメソッド

        /// <summary>
        /// Stops any linked sound and then only marks the shape as deleted, so Recover can bring it
        /// back; the pen and brush are not released here.
        /// </summary>
        public virtual void Dispose()
        {
            if (null != LinkSound)
            {
                Utilities.StopSound(LinkSound);
            }
            // Any exception thrown while setting Deleted is swallowed so that Dispose always
            // returns normally.
            try
            {
                Deleted = true;
            }
            catch { }
        }

        #endregion

        #region Recoverメソッド

        /// <summary>
        /// Clears the deleted mark that Dispose set; a sound stopped by Dispose is not restarted.
        /// </summary>
        public virtual void Recover()
        {
            try
            {
                Deleted = false;
            }
            catch { }
        }

        #endregion

        #region Cloneメソッド

        /// オブジェクトの複製
        public object Clone()
        {
            // The Clone streaming context marks this as a copy; every object reachable from
            // serialized fields, such as MagneticParent and the ErasePath entries, must be
            // serializable or Serialize throws.
            BinaryFormatter binFormatter =
                new BinaryFormatter(null,
                new StreamingContext(StreamingContextStates.Clone));
            MemoryStream memStream =
                new MemoryStream();

            //オブジェクトのシリアル化と逆シリアル化を行い、オブジェクトを複製
            binFormatter.Serialize(memStream, this);
            // The stream must be rewound because Deserialize reads from the current position,
            // which is at the end right after Serialize.
            memStream.Position = 0;
            object obj = binFormatter.Deserialize(memStream);
            memStream.Close();

            // The copy shares the original's ID once that ID has been generated, and its pen stays
            // null until UpdatePen runs or Draw rebuilds it.
            return obj;
        }

        #endregion


        #region DoEraserメソッド

        /// <summary>
        /// Erasing is not supported for this shape, so it always reports false.
        /// </summary>
        public bool DoEraser()
        {

            return false;
        }

        #endregion

        #region RecoverEraserメソッド

        public void RecoverEraser()
        {
        }

        #endregion

        #region Flipメソッド

        /// <summary>
        /// Flipping has no effect on this shape.
        /// </summary>
        public virtual void Flip(string type)
        {
        }


        #endregion

        #region ExecuteCommandメソッド
        /// <summary>
        /// True only when the shape has a Name and a non-empty ActionCommand; ExecuteCommand starts
        /// nothing otherwise.
        /// </summary>
        public bool ShowExecuteIcon
        {
            get
            {
                bool show = false;
                if (null != Name && null != ActionCommand && 0 < ActionCommand.Length)
                {
                    show = true;
                }
                return show;
            }
        }
        /// <summary>
        /// Returns false only when a run is already active and the parser status is not
        /// interrupted; in every other case it returns true, even when no script was started.
        /// </summary>
        public bool ExecuteCommand()
        {
            bool ret = true;
            if (ShowExecuteIcon)
            {
                // An interrupted run may be restarted even though IsRunning is still true.
                if (IsRunning && (pv.staus != state.interrupted))
                {
                    return false;
                }
                // アクションコマンド実行処理
                this.IsRunning = true;
                // IsRunning is set before queuing so a second call arriving before the worker
                // starts is turned away; the script then runs on a thread-pool thread, off the UI
                // thread.
                WaitCallback callBackInstance = new WaitCallback(ExecuteCommandThread);
                ThreadPool.QueueUserWorkItem(callBackInstance, "Thread1");
            }
            return ret;
        }

        /// <summary>
        /// Resets the parser variables, maps each live named shape on the current board by name,
        /// then feeds the script to pv.parseAction line by line and replays any for or while block
        /// the parser has collected.
        /// </summary>
        private void ExecuteCommandThread(Object status)
        {
            // 変数初期化
            pv.Vars.Clear();
            pv.StrVars.Clear();
            pv.IntArray.Clear();
            pv.StrArray.Clear();
            pv.MyShapes.Clear();
            // Iterates over an array copy of ShapeList and skips shapes marked deleted.
            foreach(IObject obj in CV.DrawVar.CurrentBoard.ShapeList.ToArray())
            {
                if (!obj.Deleted)
                {
                    if (null != obj.Name)
                    {
                        // A name already in the map is changed by appending a GUID and a random
                        // number; this rename is written back to the shape itself, not only to the
                        // map.
                        if (pv.MyShapes.ContainsKey(obj.Name))
                        {
                            System.Threading.Thread.Sleep(50);
                            obj.Name = obj.Name + Utilities.NewGuid() + new Random((int)DateTime.Now.Ticks + new System.Random().Next(10000)).Next(10000).ToString();
                        }
                        // If the add fails, the error is written to the console and the shape is
                        // left out of the map.
                        try
                        {
                            if (!pv.MyShapes.ContainsKey(obj.Name))
                            {
                                pv.MyShapes.Add(obj.Name, obj);
                            }
                        }
                        catch(Exception ex)
                        {
                            Console.WriteLine (ex.Message);
                        }
                    }
                }
            }
            // アクションコマンド実行

            try
            {
                this.IsRunning = true;
                // アクションコマンドの解析
                string[] sLines = this.ActionCommand.Split('\n');
                // アクションコマンドを１行ずつ実行
                pv.ActionCommandSleepSecond = 0;
                // Every block and condition flag is reset so that state left over from an earlier
                // run does not carry into this one.
                pv.tweenMode = false;
                pv.ifMode = false;
                pv.ifResult = false;
                pv.forMode = false;
                pv.executeFor = false;
                pv.whileMode = false;
                pv.whileResult = false;
                pv.executeWhile = false;

                // Resets the step and loop counters in the parser state before the first line is
                // parsed.
                pv.step = 0;
                pv.forStep = 0;
                pv.scnt = 0;
                pv.script = new List<string>[20];
                for (int i = 0; i < 16; i++)
                {
                    pv.script[i] = new List<string>();
                }
                pv.actionListFor = new List<string>();
                pv.actionListWhile = new List<string>();
                // errorline is incremented before each line is parsed only while no error is set,
                // so after a failure it holds the 1-based number of the line that failed.
                pv.errorline = 0;

                foreach (string sLine in sLines)
                {
                    // The script is split on '\n' alone; Trim also strips the trailing '\r' that
                    // CRLF text leaves on each line.
                    string s = sLine.Trim();         // 文字列の前後から空白を除く
                    if (!pv.error)
                    {
                        pv.errorline++;
                    }

                    // parseAction signals a finished block by setting executeFor or executeWhile,
                    // which the code right after this call acts on.
                    pv.parseAction(CV.DrawVar.CurrentBoard, s);

                    // The collected for body is replayed forStep - 1 more times, e.g. forStep 3
                    // gives two replays and forStep 1 or less gives none.
                    if (pv.executeFor)
                    {
                        for (int i = 0; i < pv.forStep - 1; i++)
                        {

                            foreach (string cmdLine in pv.actionListFor)
                            {
                                pv.parseAction(CV.DrawVar.CurrentBoard, cmdLine.Trim());

                                // A while block that finishes inside the for body is run to
                                // completion before the next body line is parsed.
                                if (pv.executeWhile)
                                {
                                    // whileCond holds a condition and a kind separated by a comma;
                                    // "str" selects checkCondStr and any other kind selects
                                    // checkCond, and a value without a comma makes vals[1] throw.
                                    string[] vals = pv.whileCond.Split(',');
                                    string cond = vals[0].Trim();
                                    if (vals[1].Trim().Equals("str"))
                                    {
                                        pv.whileResult = pv.checkCondStr(cond);
                                    }
                                    else
                                    {
                                        pv.whileResult = pv.checkCond(cond);
                                    }
                                    // The condition is checked again after each pass, with a 100
                                    // ms pause, so the loop continues until the condition turns
                                    // false and a condition that never does keeps the worker
                                    // thread in this loop.
                                    while (pv.whileResult)
                                    {
                                        foreach (string whileLine in pv.actionListWhile)
                                        {
                                            pv.parseAction(CV.DrawVar.CurrentBoard, whileLine.Trim());
                                        }
                                        vals = pv.whileCond.Split(',');
                                        cond = vals[0].Trim();
                                        if (vals[1].Trim().Equals("str"))
                                        {
                                            pv.whileResult = pv.checkCondStr(cond);
                                        }
                                        else
                                        {
                                            pv.whileResult = pv.checkCond(cond);
                                        }
                                        System.Threading.Thread.Sleep(100);
                                    }
                                    // Clearing the flag and body makes the same while block run
                                    // only once.
                                    pv.executeWhile = false;
                                    pv.actionListWhile.Clear();
                                }
                            }
                        }
                        // Clearing the for state leaves the next collected block starting from an
                        // empty body.
                        pv.executeFor = false;
                        pv.actionListFor.Clear();
                    }
                    // A while block finished at top level runs the same way as one nested inside a
                    // for body.
                    if (pv.executeWhile)
                    {
                        string[] vals = pv.whileCond.Split(',');
                        string cond = vals[0].Trim();
                        if (vals[1].Trim().Equals("str"))
                        {
                            pv.whileResult = pv.checkCondStr(cond);
                        }
                        else
                        {
                            pv.whileResult = pv.checkCond(cond);
                        }
                        while (pv.whileResult)
                        {
                            foreach (string whileLine in pv.actionListWhile)
                            {
                                pv.parseAction(CV.DrawVar.CurrentBoard, whileLine.Trim());
                            }
                            vals = pv.whileCond.Split(',');
                            cond = vals[0].Trim();
                            if (vals[1].Trim().Equals("str"))
                            {
                                pv.whileResult = pv.checkCondStr(cond);
                            }
                            else
                            {
                                pv.whileResult = pv.checkCond(cond);
                            }
                            System.Threading.Thread.Sleep(100);
                        }
                        pv.executeWhile = false;
                        pv.actionListWhile.Clear();
                    }


                }
            }
            catch (Exception ex)
            {
                // Any exception stops the remaining lines and is shown in a message box raised
                // from the worker thread.
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }
            // Cleared after both normal completion and an error, so ExecuteCommand can start the
            // script again.
            this.IsRunning = false; ;
        }

        #endregion

        #region MemoryStreamToDiskメソッド

        /// <summary>
        /// This shape holds no bitmap; the getter returns null and the setter discards the value.
        /// </summary>
        public virtual System.Drawing.Bitmap MemoryImage
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// The memory stream methods below have no effect for this shape.
        /// </summary>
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


        #endregion

        #region プロパティ
        /// <summary>
        /// Read by DrawSelected to offset the handles against the current shift value.
        /// </summary>
        public virtual Point ShiftPoint
        {
            get { return m_ShiftPoint; }
            set { m_ShiftPoint = value; }
        }
        /// <summary>
        /// 選択状態
        /// </summary>
        public virtual bool Selected
        {
            get { return m_IsSelected; }
            // Deselecting also turns off the border, so the handles disappear with the selection.
            set
            {
                m_IsSelected = value;
                if (!value)
                {
                    ShowBorder = false;
                }
            }
        }

        /// <summary>
        /// 枠の表示
        /// </summary>
        public virtual bool ShowBorder
        {
            get { return m_ShowBorder; }
            set { m_ShowBorder = value; }
        }
        /// <summary>
        /// 回転角度プロパティ
        /// </summary>
        public virtual float Rotation
        {
            get
            {
                // Degrees used by Draw and DrawSelected for RotateAt, and by HitTest and
                // GetRectangle to map the pointer.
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

        /// <summary>
        /// 色変更プロパティ
        /// </summary>
        public virtual float Alpha
        {
            // Read by UpdatePen as a 0..1 factor; changing it takes effect only after UpdatePen
            // runs.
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
            get { return m_ResizePoint; }
            set { m_ResizePoint = value; }
        }

        public virtual Rectangle Bound
        {
            get
            {
                // FromLTRB keeps the corner order, so an end point left of the start gives a
                // negative width, e.g. start (50,10) and end (20,40) give X 50 and Width -30.
                return Rectangle.FromLTRB(m_Start.X, m_Start.Y, m_End.X, m_End.Y);
            }
            set
            {
                // Setting the bound moves only the corners; LinePoint follows only after
                // UpdateLinePoint or MoveLinePoint.
                m_Start = new Point(value.X, value.Y);
                m_End = new Point(value.Right, value.Bottom);
            }
        }

        /// <summary>
        /// 枠ずれ防止用変数
        /// </summary>
        public virtual Rectangle FirstBound
        {
            get
            {
                // Serves as the reference corner in MoveLinePoint and should be set together with
                // the FirstLinePoint snapshot.
                return m_firstBound;
            }
            set
            {
                m_firstBound = value;
            }
        }

        /// <summary>
        /// 枠ずれ防止用変数
        /// </summary>
        public virtual Rectangle BeforeBound
        {
            get
            {
                return m_beforeBound;
            }
            set
            {
                m_beforeBound = value;
            }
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
            // Created on first access, so callers always receive a list and never null.
            get
            {
                if (m_ErasePath == null)
                {
                    m_ErasePath = new List<EraseRectangle>();
                }
                return m_ErasePath;
            }
            set { m_ErasePath = value; }
        }

        public virtual String LinkSound
        {
            get { return m_LinkSound; }
            set { m_LinkSound = value; }
        }

        public virtual String LinkPage
        {
            get { return m_LinkPage; }
            set { m_LinkPage = value; }
        }

        public virtual String LinkFunc
        {
            get { return m_LinkFunc; }
            set { m_LinkFunc = value; }
        }

        public virtual String LinkScript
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
                // A GUID is generated on first read and kept; it is serialized, so a clone made
                // afterwards carries the same ID.
                if (m_ID == null)
                {
                    m_ID = Utilities.NewGuid();
                }
                return m_ID;
            }
            set { m_ID = value; }
        }

        public virtual bool IsReadonly
        {
            get { return m_IsReadonly; }
            set { m_IsReadonly = value; }
        }

        public virtual String TypeName
        {
            // The enum member name, e.g. "Line" or "ETriangle".
            get { return MyLineType.ToString(); }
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
            get{return m_IsFlick;}
            set{m_IsFlick = value;}
        }
        /// <summary>
        /// 試験機能用
        /// </summary>
        public virtual String LinkExam
        {
            get { return m_LinkExam; }
            set { m_LinkExam = value; }
        }

        public virtual String LinkExamConfig_Answer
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
            get
            {
                // Any non-null LinkExam, even an empty string, makes this true.
                return (null == LinkExam) ? false : true;
            }
        }

        public virtual ButtonEffectType ButtonEffect
        {
            get { return m_ButtonEffect; }
            set { m_ButtonEffect = value; }
        }
        /// <summary>
        /// ActionCommand解析用のデータ格納領域
        /// </summary>
        public virtual CParserVars pv
        {
            get
            {
                // Created on first use and tied to this shape; it is not serialized, and the
                // UI-thread call in ExecuteCommand and the worker thread both use the same
                // instance.
                if (m_parserVars == null)
                {
                    m_parserVars = new CParserVars(this);
                }
                return m_parserVars;
            }
            set { m_parserVars = value; }
        }
        public virtual bool ShowIcon
        {
            get { return m_ShowIcon; }
            set { m_ShowIcon = value; }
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

        /// <summary>
        /// 状態管理格納変数
        /// </summary>
        /// <remarks>
        /// ハッシュに用意された表示状態を設定する。ＵＩ上はＡ→Ｂ→Ａ→Ｂ→…と切り替える模様。
        /// ハッシュに状態を追加することができ、StateA→StateB→StateC→StateA→StateB→StateC→…
        /// </remarks>
        public virtual Dictionary<String, CObjectAttr> states
        {
            get
            {
                // Created empty on first access, which also covers clones, since the field is not
                // serialized.
                if (m_states == null)
                {
                    m_states = new Dictionary<String, CObjectAttr>();
                }
                return m_states;
            }
            set { m_states = value; }
        }

        /// <summary>
        /// オブジェクトデータ格納変数
        /// </summary>
        /// <remarks>初回は背景色を格納し、リソースにて状態追加時にはリソースファイルを格納</remarks>
        public virtual String Data
        {
            get
            {
                return m_Data;
            }
            // Stored without any check; this class does not read the value itself.
            set
            {
                m_Data = value;
            }
        }

        public virtual String ActionCommand
        {
            get{return m_ActionCommand;}
            set { m_ActionCommand = value; }
        }
        
        public virtual bool FreeRatio
        {
            get
            {
                return m_FreeRatio;
            }
            set
            {
                // Not serialized, so clones always come back with false here.
                m_FreeRatio = value;
            }
        }
        #endregion



        /// <summary>
        /// 線分の種別
        /// </summary>
        public enum LineType
        {
            /// 線分
            Line,
            /// 3角形
            Triangle,
            /// えんぴつ3角
            ETriangle,
        }
    }
}
