/*
 * Represents one freehand pen stroke on a drawing board. It collects input points, paints them
 * live onto a caller's Graphics, and caches a rendered Bitmap that Draw later paints with
 * position, rotation, zoom and transparency. Points arrive through AddPoint, which also feeds a
 * four-point sliding window used for Bezier smoothing. The drawQuick methods paint the stroke
 * while it is being drawn, and UpdateImage turns the point list into the cached image and then
 * cuts out erased areas with DoEraser. Bound, held in m_Start and m_End, places the stroke:
 * setting it either moves the points or re-renders them scaled through GetResizeStrokePoint, and
 * ExecuteCommand runs the attached ActionCommand script on a thread-pool thread through the lazily
 * created pv parser state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using ZenraNor.zhtw;

namespace ZenraNor
{
    [Serializable]
    public class CStroke: IObject , ICloneable
    {
        /// <summary>
        /// Private copy of the pen passed to the constructor; every style, colour, width and cap
        /// property below reads and writes it.
        /// </summary>
        CPen m_Pen;
        /// <summary>
        /// When true, UpdateImage draws all points as one curve through DrawPen instead of segment
        /// by segment; CheckPattern sets it.
        /// </summary>
        bool m_UsePattern;
        /// <summary>
        /// Cached rendering of the stroke, sized to the bounds it was rendered for; UpdateImage
        /// replaces and disposes it, DoEraser cuts holes into it and Draw paints it.
        /// </summary>
        private Bitmap m_Image;
        /// <summary>
        /// GDI+ pen built from m_Pen; it is not serialized, so after Clone it stays null until the
        /// StrokePen getter or UpdateImage rebuilds it.
        /// </summary>
        [NonSerialized]
        private Pen m_StrokePen;
        [NonSerialized]
        public int ticks;
        private Point m_ShiftPoint = new Point();
        [NonSerialized]
        private float m_beforeRotation = 0;
        private bool m_Locked = false;
        private bool m_LockInRotate = false;
        private bool m_LockWithoutIcon = false;
        private bool m_Clone = false;
        private bool m_IsEraser = false;
        /// <summary>
        /// Rectangles that DoEraser cuts out of the image; created on the first read of ErasePath.
        /// </summary>
        private List<EraseRectangle> m_ErasePath = null;
        private string m_LinkFunc = null;
        private string m_Name = null;
        private bool m_IsMedia = false;
        private string m_ID = null;
        private bool m_IsReadonly = false;
        private bool m_IsRunning = false;
        private bool m_Magnetic = false;
        private IObject m_MagneticParent = null;
        private string m_RecoverPath = null;
        [NonSerialized]
        private string m_SourceFile = null;
        private bool m_IsFlick = false;
        private string m_LinkExam = null;
        private string m_LinkExamConfig_Answer = null;
        private bool m_LinkExamConfig_ShowButton = false;
        private bool m_LinkExamConfig_ShowGraphic = false;
        [NonSerialized]
        private ButtonEffectType m_ButtonEffect = ButtonEffectType.None;
        /// <summary>
        /// BzDraw draws segments shorter than this many pixels as straight lines.
        /// </summary>
        int bzLL = 5;
        /// <summary>
        /// Divisor in BzDraw's control-point formula; with direction vectors scaled by 1024, a
        /// control point lands about 1024/5632, roughly 0.18, of the segment length away from its
        /// end point.
        /// </summary>
        double bzPa = 5632;
        /// <summary>
        /// Scratch points reused by each BzDraw call; their values only matter during that call.
        /// </summary>
        PointF pt1 = PointF.Empty, pt2 = PointF.Empty, pt3 = PointF.Empty, pt4 = PointF.Empty;
        /// <summary>
        /// Sliding window of the last four points, oldest first; AddPoint and UpdateImage shift it
        /// left and put the newest point in slot 3.
        /// </summary>
        CPoint[] ptBzArr = new CPoint[4];
        Point v1 = Point.Empty, v2 = Point.Empty;
        /// <summary>
        /// Start of the next stamped image for StarPen, SmilePen and FlowerPen; DrawPen leaves it
        /// at the last stamp centre, so spacing carries over from one segment to the next.
        /// </summary>
        public PointF PreLocation = Point.Empty;

        string m_LinkSound = null;
        string m_LinkPage = null;
        string m_LinkScript = null;

        bool m_Link = false;
        bool m_Delete = false;
        /// <summary>
        /// Two opposite corners of the stroke's placement; Bound sorts them into a rectangle, so
        /// either one may be the larger.
        /// </summary>
        Point m_Start;
        Point m_End;

        bool m_IsSelected = false;
        bool m_ShowBorder = false;

        private float m_currentRotation = 1;
        private float m_originalRotation = 0;
        private float m_startingRotation = 0;

        [NonSerialized]
        private CParserVars m_parserVars = null;
        private bool m_ShowIcon = false;
        private bool m_Permanent = false;
        [NonSerialized]
        private Dictionary<string, CObjectAttr> m_states = null;
        private string m_ActionCommand = null;
        [NonSerialized]
        private bool m_FreeRatio = false;
        /// <summary>
        /// Recorded points in drawing order, exposed as StrokePoints.
        /// </summary>
        private List<CPoint> m_pointArrayx = new List<CPoint>();

        private int m_ExecScriptLine = -1;
        private bool m_LinkCorner = true;
        private float m_alphavalue = 1;

        private int m_ResizePoint = -1;
        private Rectangle m_firstBound = Rectangle.Empty;
        private Rectangle m_beforeBound = Rectangle.Empty;

        private string m_Data = "";
        /// <summary>
        /// Clones the pen so later changes to the caller's pen leave this stroke unchanged, builds
        /// the GDI+ pen, gives FluPen strokes half opacity and then decides UsePattern.
        /// </summary>
        public CStroke(CPen p)
        {
            m_Pen = (CPen)p.Clone();
            m_StrokePen = m_Pen.NewPen();

            if (this.StrokePenStyle == CPen.PenStyles.FluPen)
                this.Alpha = 0.5f;

            CheckPattern();
        }

        #region "Properities"
        public Bitmap Image
        {
            get
            {
                return m_Image;
            }
            set
            {
                m_Image = value;
            }
        }
        public CPen MyPen
        {
            get
            {
                return m_Pen;
            }
        }
        /// <summary>
        /// Rebuilds the GDI+ pen on demand, because the field is not serialized and is null after
        /// Clone or deserialization.
        /// </summary>
        public Pen StrokePen
        {
            get
            {
                if (m_StrokePen == null)
                {
                    m_StrokePen = MyPen.NewPen();
                }
                return m_StrokePen;
            }
        }
        /// <summary>
        /// Returns 400, or 50 for RainbowPen and StarPen.
        /// </summary>
        public int MinDistance
        {
            get
            {                
                int iMinDistance = 400;
                if (StrokePenStyle == CPen.PenStyles.RainbowPen ||
                        StrokePenStyle == CPen.PenStyles.StarPen)
                {
                    iMinDistance = 50;
                }
                return iMinDistance;               
            }
        }
        /// <summary>
        /// These properties read and write MyPen only; the cached GDI+ pen picks up a change when
        /// UpdateImage rebuilds it or when StrokePen first creates it.
        /// </summary>
        public Color StrokeColor { get { return MyPen.PenColor; } set { MyPen.PenColor = value; } }
        public int StrokeBold { get { return MyPen.PenBold; } set { MyPen.PenBold = value; } }

        public CPen.PenStyles StrokePenStyle { get { return MyPen.PenStyle; } set { MyPen.PenStyle = value; } }

        public DashStyle StrokeDashStyle { get { return MyPen.DashStylePattern; } set { MyPen.DashStylePattern = value; } }

        public LineCap StrokeLineCapStart { get { return MyPen.StartCapPattern; } set { MyPen.StartCapPattern = value; } }

        public LineCap StrokeLineCapEnd { get { return MyPen.EndCapPattern; } set { MyPen.EndCapPattern = value; } }

        public bool UsePattern { get { return m_UsePattern; } set { m_UsePattern = value; } }

        /// <summary>
        /// True for the three image-stamping styles, whose segments DrawPen renders as repeated
        /// Star, Smile or Flower bitmaps rather than lines.
        /// </summary>
        public bool UseIdeaPen
        {
            get
            {
                bool iUseIdeaPen = false;

                if (StrokePenStyle == CPen.PenStyles.StarPen ||
                    StrokePenStyle == CPen.PenStyles.SmilePen ||
                    StrokePenStyle == CPen.PenStyles.FlowerPen)
                {
                    iUseIdeaPen = true;
                }
                return iUseIdeaPen;
            }
        }

        /// <summary>
        /// Any non-solid dash style or RainbowPen turns UsePattern on, and StarPen turns it off
        /// even when it has a dash. Style 0 or FluPen turns it on when either cap is not round. The
        /// checks run in this order, so StarPen's reset wins over the dash check, and nothing here
        /// turns UsePattern off for any other style.
        /// </summary>
        public void CheckPattern()
        {
            if ((int)this.StrokeDashStyle != 0) UsePattern = true;

            if (this.StrokePenStyle == CPen.PenStyles.RainbowPen) UsePattern = true;

            if (this.StrokePenStyle == CPen.PenStyles.StarPen) UsePattern = false;

            if ((int)this.StrokePenStyle == 0 || this.StrokePenStyle == CPen.PenStyles.FluPen)
            {
                if (this.MyPen.StartCapPattern != LineCap.Round || this.MyPen.EndCapPattern != LineCap.Round) UsePattern = true;
            }
        }

        public int Count
        {
            get
            {
                return this.StrokePoints.Count;
            }
        }

        /// <summary>
        /// Builds a new array on each read; PointF is a struct, so changing the array never changes
        /// StrokePoints.
        /// </summary>
        public PointF[] PointArray
        {
            get
            {
                PointF[] pts = new PointF[this.Count];
                for (int i = 0; i < pts.Length; i++)
                    pts[i] = this.StrokePoints[i].Point;
                return pts;
            }
        }

        public List<CPoint> StrokePoints
        {
            get
            {
                return m_pointArrayx;
            }
            set
            {
                m_pointArrayx = value;
            }
        }

        #endregion
        /// <summary>
        /// Same copy as PointArray but for any point list, such as the scaled copy from
        /// GetResizeStrokePoint.
        /// </summary>
        public PointF[] ConvertPointArray(List<CPoint> cpts)
        {
            PointF[] pts = new PointF[cpts.Count];
            for (int i = 0; i < cpts.Count; i++)
                pts[i] = cpts[i].Point;
            return pts;
        }
        #region "Save"
        /// <summary>
        /// Writes one "X,Y" line per point in the system default encoding, overwriting any existing
        /// file.
        /// </summary>
        public void SavePoints(string filename)
        {
            StringBuilder sb = new StringBuilder();
            foreach (CPoint cp in this.StrokePoints)
            {
                sb.Append(cp.X + "," + cp.Y + Environment.NewLine);
            }
            StreamWriter sw = new StreamWriter(filename, false, Encoding.Default);
            sw.Write(sb.ToString());
            sw.Close();
            sw = null;
        }
        /// <summary>
        /// Saves the cached bitmap as PNG; it throws when no image has been rendered yet.
        /// </summary>
        public void SaveImage(string filename)
        {
            this.m_Image.Save(filename, ImageFormat.Png);
        }
        #endregion
        #region "Draw"
        /// <summary>
        /// Appends the point and slides ptBzArr one slot left, so after four calls the window holds
        /// the last four points, which the Bezier branch of DrawPen reads.
        /// </summary>
        public void AddPoint(CPoint newPoint)
        {
            this.StrokePoints.Add(newPoint);

            for (int i = 0; i < 4 - 1; i++)
            {
                ptBzArr[i] = ptBzArr[i + 1];
            }
            ptBzArr[3] = newPoint;
        }
        //20110629-用來作最後的一個Point-會在左鍵或橡皮擦或游標移動時執行
        public void drawQuickEndPoint(Graphics g)
        {
            // Used when a stroke ends in zoom mode. It divides every point by the zoom rate,
            // redraws the stroke as one curve under a matching scale transform, and writes each
            // point back into StrokePoints shifted by Zoom.TotalPoint into board coordinates.
            // Example with rate 2 and TotalPoint (30,10): screen point (200,100) becomes (100,50)
            // for drawing and is stored as (70,40). Outside zoom mode nothing happens, and since
            // StrokePoints is changed, a second call would divide the stored points again.
            PointF[] pts = PointArray;
            // A curve needs at least two points; with fewer the method returns before anything is
            // converted.
            if (pts.Length < 2) return;
            #region "Zoom"
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                GraphicsContainer container = g.BeginContainer();
                g.ScaleTransform(CV.DrawVar.CurrentBoard.Zoom.ZoomRate, CV.DrawVar.CurrentBoard.Zoom.ZoomRate);

                for (int i = 1; i < pts.Length; i++)
                {
                    float x1 = pts[i - 1].X;
                    float y1 = pts[i - 1].Y;
                    float x2 = pts[i].X;
                    float y2 = pts[i].Y;

                    x1 /= CV.DrawVar.CurrentBoard.Zoom.ZoomRate;
                    y1 /= CV.DrawVar.CurrentBoard.Zoom.ZoomRate;

                    x2 /= CV.DrawVar.CurrentBoard.Zoom.ZoomRate;
                    y2 /= CV.DrawVar.CurrentBoard.Zoom.ZoomRate;

                    pts[i - 1].X = x1;
                    pts[i - 1].Y = y1;

                    StrokePoints[i - 1].Point.X = x1 - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                    StrokePoints[i - 1].Point.Y = y1 - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;

                    // Each pass writes only point i-1, so the last point is written on the final
                    // pass.
                    if (i == pts.Length - 1)
                    {
                        pts[i].X = x2;
                        pts[i].Y = y2;

                        StrokePoints[i].Point.X = x2 - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                        StrokePoints[i].Point.Y = y2 - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
                    }
                }
                g.DrawCurve(this.StrokePen, pts);
                g.EndContainer(container);
            }
            #endregion
        }
        //20110629-用來作畫線的主程式-筆跡執行緒會執行
        public void drawQuickPoint(Graphics g)
        {
            // Redraws the whole live stroke through DrawPen on each call. In zoom mode the copied
            // points are divided by the zoom rate and the Graphics is scaled by the same rate, so
            // each point lands where it was on screen while the pen width is scaled; StrokePoints
            // is left unchanged.
            PointF[] pts = PointArray;

            if (pts.Length < 2) return;
            #region "Zoom"
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                GraphicsContainer container = g.BeginContainer();
                g.ScaleTransform(CV.DrawVar.CurrentBoard.Zoom.ZoomRate, CV.DrawVar.CurrentBoard.Zoom.ZoomRate);

                for (int i = 1; i < pts.Length; i++)
                {
                    float x1 = pts[i - 1].X;
                    float y1 = pts[i - 1].Y;
                    float x2 = pts[i].X;
                    float y2 = pts[i].Y;

                    x1 /= CV.DrawVar.CurrentBoard.Zoom.ZoomRate;
                    y1 /= CV.DrawVar.CurrentBoard.Zoom.ZoomRate;

                    x2 /= CV.DrawVar.CurrentBoard.Zoom.ZoomRate;
                    y2 /= CV.DrawVar.CurrentBoard.Zoom.ZoomRate;

                    pts[i - 1].X = x1;
                    pts[i - 1].Y = y1;

                    if (i == pts.Length - 1)
                    {
                        pts[i].X = x2;
                        pts[i].Y = y2;
                    }
                }
                DrawPen(g, pts);

                g.EndContainer(container);
            }
            else
            {
                DrawPen(g, pts);
            }
            #endregion
        }
        //20110629-只在擦掉最後一條線才會使用
        public void drawQuickPoint(Graphics g, CPoint x, CPoint y)
        {
            // Draws one segment; x and y default to the last two recorded points when null, and
            // with fewer than two points nothing is drawn. In zoom mode the first point is divided
            // by the zoom rate and written back in place, shifted by Zoom.TotalPoint into board
            // coordinates, whether it came from x or from the list.
            if (this.StrokePoints.Count < 2) return;
            CPoint pt1 = x;
            if (pt1 == null)
                pt1 = this.StrokePoints[this.StrokePoints.Count - 2];
            CPoint pt2 = y;
            if (pt2 == null)
                pt2 = this.StrokePoints[this.StrokePoints.Count - 1];

            float x1 = pt1.X;
            float y1 = pt1.Y;
            float x2 = pt2.X;
            float y2 = pt2.Y;
            #region "Zoom"
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                GraphicsContainer container = g.BeginContainer();

                g.ScaleTransform(CV.DrawVar.CurrentBoard.Zoom.ZoomRate, CV.DrawVar.CurrentBoard.Zoom.ZoomRate);

                x1 /= CV.DrawVar.CurrentBoard.Zoom.ZoomRate;
                y1 /= CV.DrawVar.CurrentBoard.Zoom.ZoomRate;

                x2 /= CV.DrawVar.CurrentBoard.Zoom.ZoomRate;
                y2 /= CV.DrawVar.CurrentBoard.Zoom.ZoomRate;

                pt1.Point.X = x1 - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                pt1.Point.Y = y1 - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;

                DrawPen(g, x1, y1, x2, y2, Point.Empty);

                g.EndContainer(container);
            }
            else
                DrawPen(g, x1, y1, x2, y2, Point.Empty);
            #endregion
        }
        //20110629-用來作拉橡皮擦捨掉第一和最後一個Point-會在橡皮擦硬執行
        public void drawQuickEndPoint(Graphics g, int latest)
        {
            #region "Zoom"
            // In zoom mode this converts only StrokePoints[latest] from screen to board
            // coordinates, as the single-argument overload does; latest must be at least 1 because
            // the point before it is read too. A container is opened and closed but nothing is
            // drawn, and outside zoom mode the method does nothing.
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                CPoint pt1 = StrokePoints[latest - 1];
                CPoint pt2 = StrokePoints[latest];

                float x1 = pt1.X;
                float y1 = pt1.Y;
                float x2 = pt2.X;
                float y2 = pt2.Y;

                GraphicsContainer container = g.BeginContainer();

                g.ScaleTransform(CV.DrawVar.CurrentBoard.Zoom.ZoomRate, CV.DrawVar.CurrentBoard.Zoom.ZoomRate);

                x1 /= CV.DrawVar.CurrentBoard.Zoom.ZoomRate;
                y1 /= CV.DrawVar.CurrentBoard.Zoom.ZoomRate;

                x2 /= CV.DrawVar.CurrentBoard.Zoom.ZoomRate;
                y2 /= CV.DrawVar.CurrentBoard.Zoom.ZoomRate;

                pt2.Point.X = x2 - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                pt2.Point.Y = y2 - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;

                g.EndContainer(container);
            }
            #endregion
        }

        private void DrawPen(Graphics g, PointF[] fuckpt)
        {
            // Draws the points as one cardinal curve with StrokePen. RainbowPen draws three curves
            // on top of each other, blue, yellow and red, at 2, 1.4 and 0.8 times StrokeBold; with
            // StrokeBold 10 the widths are 20, 14 and 8. These writes change the shared StrokePen,
            // which stays red at the last width until it is rebuilt.
            Pen p = this.StrokePen;
            PointF[] pts = fuckpt;

            if (StrokePenStyle == CPen.PenStyles.RainbowPen)
            {
                p.Width = StrokeBold * 2;
                p.Color = Color.Blue;
                g.DrawCurve(p, pts);

                p.Width = StrokeBold * 2 * 0.7f;
                p.Color = Color.Yellow;
                g.DrawCurve(p, pts);

                p.Width = StrokeBold * 2 * 0.4f;
                p.Color = Color.Red;
                g.DrawCurve(p, pts);
            }
            else
            {
                g.DrawCurve(p, pts);
            }
        }

        /// <summary>
        /// Half the spacing and half the side of each stamp drawn by the image pens; equal to
        /// StrokeBold.
        /// </summary>
        int Radius
        {
            get
            {
                return StrokeBold;
            }
        }
        private void DrawPen(Graphics g, float x1, float y1, float x2, float y2, Point bpt)
        {
            // Draws one segment from (x1,y1) to (x2,y2); bpt is not read. Zoom mode always draws a
            // plain line, even for image pens.
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                DrawLine(g, this.StrokePen, x1, y1, x2, y2);
                return;
            }
            #region "IdeaPen"
            if (UseIdeaPen)
            {
                // Image pens stamp a square of side 2*Radius every 2*Radius along the segment,
                // starting at (x1,y1). With Radius 5 from (0,0) to (25,0), number is 25/10+1 =
                // 3.5, cut to 3, so the stamps centre on x = 0, 10 and 20.
                Vector va = new Vector(x1, y1);
                Vector vb = new Vector(x2, y2);
                Vector vc = vb - va;
                // A zero-length segment keeps a zero direction and gives number 1, so exactly one
                // stamp lands on the start point.
                if (vc.Length > 0)
                    vc.Normalize();

                vc = 2 * Radius * vc;
                int number = (int)((vb - va).Length / (2 * Radius) + 1);

                for (int i = 0; i < number; i++)
                {
                    Vector vt = va + i * vc;
                    // Any exception from DrawImage is swallowed, so a failing stamp is skipped and
                    // the loop goes on.
                    try
                    {
                        if (StrokePenStyle == CPen.PenStyles.StarPen) //星星
                        {
                            g.DrawImage(utils.Star, new RectangleF((float)vt.X - Radius, (float)vt.Y - Radius, 2 * Radius, 2 * Radius));
                        }
                        else if (StrokePenStyle == CPen.PenStyles.SmilePen) //微笑
                        {
                            g.DrawImage(utils.Smile, new RectangleF((float)vt.X - Radius, (float)vt.Y - Radius, 2 * Radius, 2 * Radius));
                        }
                        else if (StrokePenStyle == CPen.PenStyles.FlowerPen) //花朵
                        {
                            g.DrawImage(utils.Flower, new RectangleF((float)vt.X - Radius, (float)vt.Y - Radius, 2 * Radius, 2 * Radius));
                        }
                    }
                    catch { }
                }
                // PreLocation moves to the last stamp centre, (20,0) in the example above, so
                // UpdateImage starts the next segment there and keeps the spacing even across
                // segments.
                Vector vend = va + (number - 1) * vc;
                PreLocation.X = (float)vend.X;
                PreLocation.Y = (float)vend.Y;
            }
            #endregion
            else
            {
                Point pt1T, pt2T, pt3T, pt4T;
                // Bezier mode ignores the given end points and draws from the ptBzArr window
                // filled by AddPoint, and only once more than three points are recorded; slots 1
                // and 2 become the segment drawn.
                if (CV.BezierVar.UsingBezier)
                {
                    if (StrokePoints.Count > 3)
                    {
                        pt1T = Point.Ceiling(ptBzArr[0].Point);
                        pt2T = Point.Ceiling(ptBzArr[1].Point);
                        pt3T = Point.Ceiling(ptBzArr[2].Point);
                        pt4T = Point.Ceiling(ptBzArr[3].Point);
                        BzDraw(g, pt1T, pt2T, pt3T, pt4T);
                    }
                }
                else
                {
                    DrawLine(g, this.StrokePen, x1, y1, x2, y2);
                }
            }
        }
        /// <summary>
        /// Draws the middle segment of the current ptBzArr window in absolute coordinates; all four
        /// slots must hold points.
        /// </summary>
        private void DrawBzPen(Graphics g)
        {
            Point pt1T, pt2T, pt3T, pt4T;
            pt1T = Point.Ceiling(ptBzArr[0].Point);
            pt2T = Point.Ceiling(ptBzArr[1].Point);
            pt3T = Point.Ceiling(ptBzArr[2].Point);
            pt4T = Point.Ceiling(ptBzArr[3].Point);
            BzDraw(g, pt1T, pt2T, pt3T, pt4T);
        }

        /// <summary>
        /// Euclidean distance between the two points.
        /// </summary>
        private double length(PointF pt1, PointF pt2)
        {
            double disx = pt1.X - pt2.X;
            double disy = pt1.Y - pt2.Y;
            double l = Math.Pow(Math.Pow(disx, 2) + Math.Pow(disy, 2), 0.5);
            return l;
        }

        /// <summary>
        /// Returns pte minus pts, with each coordinate cut to int first and then shifted left 10
        /// bits, which multiplies it by 1024, so BzDraw can divide by a length and keep precision.
        /// Example: from (10.7,0) to (20.2,0) gives (20-10)*1024 = (10240,0).
        /// </summary>
        private Point vectorX1024(PointF pts, PointF pte)
        {
            Point v = Point.Empty;

            v.X = ((int)pte.X - (int)pts.X) << 10; //放大1024倍
            v.Y = ((int)pte.Y - (int)pts.Y) << 10;
            return v;
        }

        private void DrawLine(Graphics g, Pen pen, float x1, float y1, float x2, float y2)
        {
            g.DrawLine(pen, x1, y1, x2, y2);
        }
        private void DrawLine(Graphics g, Pen pen, PointF pts, PointF pte)
        {
            g.DrawLine(pen, pts, pte);
        }

        /// <summary>
        /// Draws the segment from pts to pte as a cubic Bezier whose control points follow the
        /// neighbour ptrs before it and the neighbour ptae after it. Each control point sits off
        /// its end point along the sum of two unit directions (1024-scaled vectors divided by their
        /// lengths), times l1 / bzPa. For points (0,0),(10,0),(20,0),(30,0): l1 = l2 = 10, pt2.X =
        /// 10 + (int)(2048*10/5632) = 13 and pt3.X = 20 - 3 = 17, giving the straight curve
        /// (10,0),(13,0),(17,0),(20,0).
        /// </summary>
        private void BzDraw(Graphics g, PointF ptrs, PointF pts, PointF pte, PointF ptae)
        {
            double l1 = this.length(pts, pte);
            Pen p = this.StrokePen;

            if (l1 < bzLL)  //线条足够短,就直接画线
            {
                DrawLine(g, p, pts, pte); //圆端线条
                return;
            }
            //线条够长就分3段画

            double l2 = this.length(pts, ptrs);
            // Lengths are clamped to 1 so repeated points never divide by zero; l1 is already at
            // least bzLL here, but l2 can be 0.
            if (l1 < 1)
                l1 = 1;
            if (l2 < 1)
                l2 = 1;

            this.v1 = vectorX1024(ptrs, pts);
            this.v2 = vectorX1024(pts, pte);
            pt2.X = pts.X + (int)(((double)this.v1.X / l2 + (double)this.v2.X / l1) * l1 / this.bzPa);
            pt2.Y = pts.Y + (int)(((double)this.v1.Y / l2 + (double)this.v2.Y / l1) * l1 / this.bzPa);

            // The distance from pte to ptae sets the control point near the end of the segment.
            l2 = this.length(pte, ptae);
            if (l2 < 1)
                l2 = 1;

            this.v1 = vectorX1024(ptae, pte);
            this.v2 = vectorX1024(pte, pts);
            pt3.X = pte.X + (int)(((double)this.v1.X / l2 + (double)this.v2.X / l1) * l1 / this.bzPa);
            pt3.Y = pte.Y + (int)(((double)this.v1.Y / l2 + (double)this.v2.Y / l1) * l1 / this.bzPa);

            this.pt1 = pts;
            this.pt4 = pte;
            g.DrawBezier(p, this.pt1, this.pt2, this.pt3, this.pt4);
        }
        #endregion
        /// <summary>
        /// Renders the stroke into a new cached Image and returns true; with empty bounds it
        /// returns false and keeps the old image. An empty prevBound means a first render: the
        /// points are drawn at StrokeBound, and m_Start and m_End are set to it. Any other
        /// prevBound means a resize, where GetResizeStrokePoint scales the points into the current
        /// Bound. Every path subtracts the bounds' top-left so that drawing starts at (0,0) in the
        /// bitmap.
        /// </summary>
        public bool UpdateImage(Rectangle prevBound)
        {
            bool flag = false;

            Rectangle bounds = Rectangle.Empty;
            List<CPoint> points = null;
            if (prevBound == Rectangle.Empty)
            {
                points = this.StrokePoints;
                Rectangle myBound = this.StrokeBound;
                bounds = myBound;

                m_Start = myBound.Location;
                m_End = new Point(myBound.Right, myBound.Bottom);
            }
            else
            {
                Rectangle mybound = this.Bound;
                points = GetResizeStrokePoint();
                bounds = mybound;
            }

            if (bounds != Rectangle.Empty)
            {
                flag = true;
                if (Image != null)
                {
                    Image.Dispose();
                    Image = null;
                }

                Image = new Bitmap(bounds.Width, bounds.Height);
                Graphics og = Graphics.FromImage(Image);
                og.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                // The GDI+ pen is rebuilt from MyPen so that any width or colour written into it
                // earlier, for example by RainbowPen drawing, is reset.
                if (m_StrokePen != null)
                    m_StrokePen.Dispose();

                m_StrokePen = MyPen.NewPen();

                if (!this.UsePattern)
                {
                    if (UseIdeaPen)
                    {
                        // In zoom mode image pens fall through to DrawPen's plain-line branch, so
                        // each segment is a line between consecutive points.
                        if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
                        {
                            for (int i = 1; i < points.Count; i++)
                            {
                                PointF pt1 = points[i - 1].Point;
                                PointF pt2 = points[i].Point;
                                DrawPen(og, pt1.X - bounds.X, pt1.Y - bounds.Y, pt2.X - bounds.X, pt2.Y - bounds.Y, Point.Empty);
                            }
                        }
                        else
                        {
                            // Outside zoom mode the stamps chain from PreLocation, which DrawPen
                            // moves to the last stamp after each segment, so the first point
                            // serves only as the start.
                            PreLocation = points[0].Point;
                            PreLocation.X -= bounds.X;
                            PreLocation.Y -= bounds.Y;
                            for (int i = 1; i < points.Count; i++)
                            {
                                PointF pt2 = points[i].Point;

                                DrawPen(og, PreLocation.X, PreLocation.Y, pt2.X - bounds.X, pt2.Y - bounds.Y, Point.Empty);
                            }
                        }
                    }
                    else
                    {
                        #region "Bezier"
                        if (CV.BezierVar.UsingBezier)
                        {
                            #region "Fixed"
                            // Restores the window slots and the Bezier constants when they are
                            // null or zero, so BzDraw never reads a null slot or divides by a zero
                            // bzPa.
                            if (ptBzArr == null)
                                ptBzArr = new CPoint[4];

                            if (ptBzArr[0] == null)
                                ptBzArr[0] = new CPoint(PointF.Empty);

                            if (ptBzArr[1] == null)
                                ptBzArr[1] = new CPoint(PointF.Empty);

                            if (ptBzArr[2] == null)
                                ptBzArr[2] = new CPoint(PointF.Empty);

                            if (ptBzArr[3] == null)
                                ptBzArr[3] = new CPoint(PointF.Empty);

                            if (bzPa == 0)
                                bzPa = 5632;

                            if (bzLL == 0)
                                bzLL = 5;
                            #endregion
                            PointF[] Pts = this.ConvertPointArray(points);
                            Point pt1T, pt2T, pt3T, pt4T;
                            // Points pass through the same four-slot window that AddPoint uses;
                            // drawing starts at i == 3, when every slot holds a point from this
                            // pass, and each call draws the segment between slots 1 and 2. The
                            // segments from the first to the second point and from the
                            // second-to-last to the last point are therefore not drawn by this
                            // loop.
                            for (int i = 0; i < Pts.Length; i++)
                            {
                                ptBzArr[0] = ptBzArr[1];
                                ptBzArr[1] = ptBzArr[2];
                                ptBzArr[2] = ptBzArr[3];
                                ptBzArr[3] = new CPoint(Pts[i]);

                                pt1T = Point.Ceiling(ptBzArr[0].Point); //终点的默认点(4个中的第一个点)
                                pt1T.X -= bounds.X;
                                pt1T.Y -= bounds.Y;

                                pt2T = Point.Ceiling(ptBzArr[1].Point); //起始点(4个中的第二个点)
                                pt2T.X -= bounds.X;
                                pt2T.Y -= bounds.Y;

                                pt3T = Point.Ceiling(ptBzArr[2].Point); //最后面到头部的默认点(4个中的第三个点)
                                pt3T.X -= bounds.X;
                                pt3T.Y -= bounds.Y;

                                pt4T = Point.Ceiling(ptBzArr[3].Point); //1/4点(4个中的第四个点,算是重点)
                                pt4T.X -= bounds.X;
                                pt4T.Y -= bounds.Y;
                                if (i >= 3)
                                    BzDraw(og, pt1T, pt2T, pt3T, pt4T);
                            }
                        }
                        #endregion
                        else
                        {
                            // Plain pens draw each consecutive pair of points as a straight line.
                            for (int i = 1; i < points.Count; i++)
                            {
                                PointF pt1 = points[i - 1].Point;
                                PointF pt2 = points[i].Point;
                                DrawPen(og, pt1.X - bounds.X, pt1.Y - bounds.Y, pt2.X - bounds.X, pt2.Y - bounds.Y, Point.Empty);
                            }
                        }
                    }
                }
                else
                {
                    // Pattern strokes are drawn as one curve so that dashes and caps run
                    // continuously along the whole stroke.
                    Pen p = this.StrokePen;
                    PointF[] pts = this.ConvertPointArray(points);
                    for (int i = 0; i < pts.Length; i++)
                    {
                        pts[i].X = pts[i].X - bounds.X;
                        pts[i].Y = pts[i].Y - bounds.Y;
                    }

                    DrawPen(og, pts);
                }
                og.Dispose();

                // Erasing is applied again after each render, so erased areas survive resizing and
                // recovery for as long as ErasePath keeps them.
                DoEraser();
            }
            return flag;
        }
        /// <summary>
        /// Returns a scaled copy of the points for the current Bound and leaves StrokePoints
        /// unchanged. The scale factors are Bound's size over StrokeBound's size, and each point is
        /// scaled about Bound's top-left. Example: StrokeBound 100 wide and Bound at X 50 with
        /// width 200 give rate 2, so a point at X 80 maps to (80-50)*2+50 = 110.
        /// </summary>
        public List<CPoint> GetResizeStrokePoint()
        {
            List<CPoint> points = new List<CPoint>();

            Rectangle oldRect = this.StrokeBound;
            Rectangle newRect = this.Bound;

            float rateX = 1.0f * newRect.Width / oldRect.Width;
            float rateY = 1.0f * newRect.Height / oldRect.Height;

            foreach (CPoint item in this.StrokePoints)
            {
                PointF pt = item.Point;
                pt.X = (pt.X - newRect.X) * rateX + newRect.X;
                pt.Y = (pt.Y - newRect.Y) * rateY + newRect.Y;
                points.Add(new CPoint(pt));
            }
            return points;
        }

        /// <summary>
        /// Measures the stroke's painted area: the point polyline is widened by StrokePen, measured
        /// as a Region and padded by 20 pixels on every side. A widened outline spanning (100,100)
        /// to (200,150) gives (80,80,140,90). On any exception it logs the points and returns
        /// Rectangle.Empty, which UpdateImage treats as nothing to render.
        /// </summary>
        public Rectangle StrokeBound
        {
            get
            {
                RectangleF rect = RectangleF.Empty;
                Rectangle rectInt = Rectangle.Empty;
                try
                {
                    GraphicsPath path = new GraphicsPath();

                    path.AddLines(this.PointArray);
                    path.Widen(this.StrokePen);

                    Region region = new Region(path);

                    using (Graphics g = CV.s_frmDrawSurface.CreateGraphics())
                        rect = region.GetBounds(g);

                    rectInt = Rectangle.Empty;

                    rectInt.X = (int)Math.Floor(rect.X) - 20;
                    rectInt.Y = (int)Math.Floor(rect.Y) - 20;

                    rectInt.Width = (int)Math.Ceiling(rect.Width) + 40;
                    rectInt.Height = (int)Math.Ceiling(rect.Height) + 40;

                    region.Dispose();

                    path.Dispose();
                }
                catch (Exception e)
                {
                    Console.WriteLine("Test Message:Out of Memory by CStroke StrokeBound=" + Environment.NewLine + e.ToString());
                    foreach (PointF item in this.PointArray)
                    {
                        Console.WriteLine(item.ToString());
                    }
                }
                return rectInt;
            }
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
        /// Returns -999 for an empty Bound, a handle number from 1 to 9 when the point is on an
        /// active handle, 0 inside the bound or on the stroke, and -1 otherwise. In zoom mode the
        /// mouse point is first taken to board coordinates by dividing by the zoom rate and
        /// subtracting Zoom.TotalPoint, the inverse of what Draw applies. A rotated stroke then has
        /// the point rotated back into its unrotated frame.
        /// </summary>
        public virtual int HitTest(System.Drawing.Point point, System.Drawing.Point shiftValue, System.Windows.Forms.MouseButtons args)
        {
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                point.X = (int)Math.Ceiling(point.X / CV.DrawVar.CurrentBoard.Zoom.ZoomRate - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X);

                point.Y = (int)Math.Ceiling(point.Y / CV.DrawVar.CurrentBoard.Zoom.ZoomRate - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y);
            }

            Rectangle rect = Bound;

            if (rect == Rectangle.Empty)
                return -999;

            ShapeEvent.ShiftRectangle(this, shiftValue, ref rect);
            if (Rotation != 0)
            {
                PointF rotptF = Utilities.RotateMousePointer(point, CV.s_frmDrawSurface.ClientRectangle, rect, Rotation);
                point = Point.Ceiling(rotptF);
            }

            if (this.Selected)
            {
                // Handles are tried from 9 down to 1, so where anchors overlap the higher number
                // wins. Handle 3 is always active; 9 needs the stroke to be unlocked in rotation
                // and to have no magnetic parent, 7 needs Link and LinkCorner, and 5 is skipped
                // while the stroke has erased areas.
                for (int i = 9; i >= 1; i--)
                {
                    if (!(i == 3 ||
                          (i == 9 && !this.LockInRotate && MagneticParent == null) ||
                          (i == 7 && Link && LinkCorner) ||
                          (!this.IsEraser && i == 5)))
                        continue;

                    Rectangle rectAnchor = ShapeEvent.GetResizePointRectangle(this, i);

                    ShapeEvent.ShiftRectangle(this, shiftValue, ref rectAnchor);
                    // Each anchor grows 20 pixels in both directions and moves up 10, so it
                    // reaches 10 above and 10 below; only handle 9 also moves left 10, while the
                    // others reach 20 to the right.
                    if (i == 9)
                    {
                        rectAnchor.X -= 10;
                    }
                    rectAnchor.Y -= 10;
                    rectAnchor.Width += 20;
                    rectAnchor.Height += 20;

                    if (rectAnchor.Contains(point))
                        return i;
                }
                // A point inside the selected bound counts as a hit on the body even away from the
                // ink.
                if (rect.Contains(point))
                    return 0;
            }
            else
            {
                // An unselected stroke reacts only to the link icon corner, grown 10 pixels on
                // every side.
                Rectangle rectAnchor = ShapeEvent.GetResizePointRectangle(this, 7);
                rectAnchor.X -= 10;
                rectAnchor.Y -= 10;
                rectAnchor.Width += 20;
                rectAnchor.Height += 20;
                ShapeEvent.ShiftRectangle(this, shiftValue, ref rectAnchor);
                if (rectAnchor.Contains(point) && Link && LinkCorner)
                    return 7;
            }


            // The ink itself is tested last, so an unselected stroke is hit only near its line.
            if (PointInObject(point, shiftValue))
                return 0;

            return -1;
        }
        /// <summary>
        /// Tests the mouse point against the stroke as scaled to Bound and shifted by shiftValue.
        /// The pen is widened to at least 50 for the test so that thin strokes are easy to hit, and
        /// is then set back: width 4 is tested as 50 and restored to 4.
        /// </summary>
        public virtual bool PointInObject(Point point, Point shiftValue)
        {
            List<CPoint> ptList = this.GetResizeStrokePoint();
            PointF[] pts = this.ConvertPointArray(ptList);
            for (int i = 0; i < pts.Length; i++)
                ShapeEvent.ShiftRectangle(this, shiftValue, ref pts[i]);

            float setWidth = this.StrokePen.Width;
            if (this.StrokePen.Width < 50)
            {
                this.StrokePen.Width = 50;
            }
            bool fg = Utilities.LineInRegion(pts, point, this.StrokePen);
            this.StrokePen.Width = setWidth;
            return fg;
        }
        /// <summary>
        /// Rubber-band test; unlike PointInObject, the points are rotated with the stroke and the
        /// pen keeps its real width.
        /// </summary>
        public virtual bool RectangleInObject(Rectangle rect, Point shiftValue)
        {
            List<CPoint> ptList = this.GetResizeStrokePoint();
            PointF[] pts = this.ConvertPointArray(ptList);
            for (int i = 0; i < pts.Length; i++)
                ShapeEvent.ShiftRectangle(this, shiftValue, ref pts[i]);

            pts = Utilities.RotatePoints(pts, Bound, Rotation);
            return Utilities.LineInRegion(pts, rect, this.StrokePen);
        }
        /// <summary>
        /// Moves the edges named by a handle to the mouse point, after rotating the point into the
        /// stroke's unrotated frame. Handles run clockwise from 1 at the top-left: 2 top, 3
        /// top-right, 4 right, 5 bottom-right, 6 bottom, 7 bottom-left, 8 left; any other number
        /// leaves the edges as they were. Example: rect (10,10,100,50), handle 5 and point
        /// (150,80), with the point unchanged by rotation, give (10,10,140,70).
        /// </summary>
        public virtual Rectangle GetRectangle(Point point, Rectangle rect, int handleNumber)
        {
            Rectangle newRect = rect;
            int left = newRect.Left;
            int top = newRect.Top;
            int right = newRect.Right;
            int bottom = newRect.Bottom;

            PointF rotptF = Utilities.RotateMousePointer(point, CV.s_frmDrawSurface.ClientRectangle, newRect, Rotation);
            point = Point.Ceiling(rotptF);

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

            int wid = right - left;
            int hgt = bottom - top;

            // Dragging an edge past its opposite edge gives a negative size, which collapses the
            // result to a 1 by 1 rectangle at the origin.
            if (wid < 0 || hgt < 0) return new Rectangle(0, 0, 1, 1);

            return new Rectangle(left, top, wid, hgt);
        }
        /// <summary>
        /// Paints the cached Image into Bound, moved by basePoint and shiftValue, rotated about its
        /// centre and faded when Alpha is not 1. The container restores the Graphics transform
        /// afterwards.
        /// </summary>
        public virtual void Draw(Graphics g, Point basePoint, Point shiftValue, bool DoRotation)
        {
            Rectangle rect = this.Bound;
            Rectangle miniRect = ShapeEvent.GetResizePointRectangle(this, 7);

            rect.X -= basePoint.X;
            rect.Y -= basePoint.Y;

            ShapeEvent.ShiftRectangle(this, shiftValue, ref rect);

            GraphicsContainer container = g.BeginContainer();
            Matrix myMatrix = g.Transform;
            PointF center = Point.Empty;
            #region "Zoom"

            // In zoom mode the rectangle moves by Zoom.TotalPoint and the matrix is scaled; the
            // rotation centre is then computed in scaled coordinates, because RotateAt with Append
            // applies after the scale. With rate 2 and rect (10,10,100,50), the centre is (20+100,
            // 20+50) = (120,70).
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                myMatrix.Scale(CV.DrawVar.CurrentBoard.Zoom.ZoomRate, CV.DrawVar.CurrentBoard.Zoom.ZoomRate);

                rect.X += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                rect.Y += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;

                miniRect.X += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                miniRect.Y += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;

                center = new PointF(
                        rect.X * CV.DrawVar.CurrentBoard.Zoom.ZoomRate + rect.Width * CV.DrawVar.CurrentBoard.Zoom.ZoomRate / 2,
                        rect.Y * CV.DrawVar.CurrentBoard.Zoom.ZoomRate + rect.Height * CV.DrawVar.CurrentBoard.Zoom.ZoomRate / 2);
            }
            else
            {
                // Width / 2 and Height / 2 use integer division, so an odd size puts the centre
                // half a pixel left or up.
                center = new PointF(
                        (float)rect.X + (float)(rect.Width / 2),
                        (float)rect.Y + (float)(rect.Height / 2));
            }
            #endregion
            myMatrix.RotateAt(Rotation, center, System.Drawing.Drawing2D.MatrixOrder.Append);
            g.Transform = myMatrix;
            // The colour matrix keeps RGB and multiplies each pixel's alpha by Alpha; an Alpha of
            // 0.5 draws the image at half its own opacity.
            if (this.Alpha != 1)
            {
                //建立色彩矩阵对象 
                //加上透明度
                float[][] colorArray = {
                                        new float[]{1,0,0,0,0},
                                        new float[]{0,1,0,0,0},
                                        new float[]{0,0,1,0,0},
                                        new float[]{0,0,0,Alpha,0},
                                        new float[]{0,0,0,0,1}
                                    };
                ColorMatrix colorMatrix = new ColorMatrix(colorArray);
                ImageAttributes imageAttributes = new ImageAttributes();
                imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                // The whole bitmap, in pixels, is stretched into rect.
                g.DrawImage(this.Image, rect, 0, 0, this.Image.Width, this.Image.Height, GraphicsUnit.Pixel, imageAttributes); 
            }
            else
                g.DrawImage(this.Image, rect.X, rect.Y, rect.Width, rect.Height);

            
            // A linked stroke with LinkCorner shows one 20 by 20 icon at the handle 7 anchor,
            // preferring sound, then page, then script.
            if (Link && LinkCorner)
            {
                if (this.LinkSound != null)
                {
                    g.DrawImage(CImage.SoundIcon,
                        new Rectangle(miniRect.X, miniRect.Y, 20, 20)
                        , new Rectangle(0, 0, CImage.SoundIcon.Width, CImage.SoundIcon.Height)
                        , GraphicsUnit.Pixel);
                }
                else if (this.LinkPage != null)
                {
                    g.DrawImage(CImage.PageIcon,
                        new Rectangle(miniRect.X, miniRect.Y, 20, 20)
                        , new Rectangle(0, 0, CImage.PageIcon.Width, CImage.PageIcon.Height)
                        , GraphicsUnit.Pixel);
                }
                else if (this.LinkScript != null)
                {
                    g.DrawImage(CImage.ExecIcon,
                        new Rectangle(miniRect.X, miniRect.Y, 20, 20)
                        , new Rectangle(0, 0, CImage.ExecIcon.Width, CImage.ExecIcon.Height)
                        , GraphicsUnit.Pixel);
                }

            }
            g.EndContainer(container);
        }
        public virtual void DrawSelected(Graphics g, Point shiftPoint)
        {
            ShapeEvent.DrawSelected(this, g, shiftPoint, true);
        }
        /// <summary>
        /// Stops any linked sound, marks the stroke Deleted and frees the image. Deleted is set
        /// before the image is touched, so it stays set even when Image is already null and the
        /// exception is swallowed.
        /// </summary>
        public virtual void Dispose()
        {
            if (this.LinkSound != null)
                Utilities.StopSound(this.LinkSound);

            try
            {
                Deleted = true;
                this.Image.Dispose();
                this.Image = null;
            }
            catch { }
        }
        /// <summary>
        /// Clears Deleted and renders again through UpdateImage with a non-empty bound, so the
        /// points are rescaled to the current Bound and erasing is applied again; errors are
        /// swallowed.
        /// </summary>
        public virtual void Recover()
        {
            try
            {
                Deleted = false;
                UpdateImage(this.Bound);
            }
            catch { }
        }

        /// <summary>
        /// Makes a deep copy through a binary serialization round trip. Every serialized field is
        /// copied, including the point list, the cached bitmap and the object graph behind
        /// m_MagneticParent, while NonSerialized fields come back with their type's default values.
        /// StrokePen, pv and states are rebuilt lazily on first use.
        /// </summary>
        public object Clone()
        {
            BinaryFormatter formatter = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Clone));
            MemoryStream stream = new MemoryStream();
            formatter.Serialize(stream, this);
            stream.Position = 0;
            object obj = formatter.Deserialize(stream);
            stream.Close();

            return obj;
        }
        /// <summary>
        /// Fills each ErasePath rectangle in one fixed colour and then makes that colour
        /// transparent in Image; any stroke pixel that already had exactly that colour turns
        /// transparent too. An empty ErasePath clears IsEraser and returns false. Otherwise
        /// IsEraser is set, and the result is the negation of Utilities.FindEmtpyColor on the
        /// erased image, or false if anything throws.
        /// </summary>
        public bool DoEraser()
        {
            if (ErasePath.Count == 0)
            {
                IsEraser = false;
                return false;
            }

            Rectangle bound = Bound;
            try
            {
                IsEraser = true;
                Graphics g = Graphics.FromImage(Image);
                GraphicsContainer container = g.BeginContainer();
                foreach (EraseRectangle item in ErasePath)
                {
                    Rectangle myBound = item.Bound;
                    // This local hides the Rotation property; each rectangle's corners are rotated
                    // by its own angle negated, about its own bound, to form the polygon that gets
                    // filled.
                    float Rotation = item.Rotation;
                    PointF[] ptRotationList = new PointF[]{
                                    new PointF(myBound.X , myBound.Y), 
                                    new PointF(myBound.Right , myBound.Y), 
                                    new PointF(myBound.Right  , myBound.Bottom),
                                    new PointF(myBound.X , myBound.Bottom) 
                                };
                    ptRotationList = Utilities.RotatePoints(ptRotationList, myBound, -Rotation);

                    g.FillPolygon(new SolidBrush(Color.FromArgb(33, 0, 33)), ptRotationList);
                }

                g.EndContainer(container);
                g.Dispose();
                // Only pixels of exactly the fill colour become transparent, so the fill colour
                // must match the one passed here.
                Image.MakeTransparent(Color.FromArgb(33, 0, 33));

                return !Utilities.FindEmtpyColor(this.Image);
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Draws the stroke again, unerased, in its current bound: a resized stroke keeps its size.
        /// </summary>
        public void RecoverEraser()
        {
            // UpdateImage ends with DoEraser, so rectangles still in ErasePath are cut out again;
            // the stroke shows unerased only when ErasePath is empty.
            UpdateImage(Bound);
            return;
        }
        /// <summary>
        /// Mirrors only the cached bitmap: "FlipHorizontal" flips along X, and any other string
        /// gives Rotate180FlipX, which equals a vertical flip. StrokePoints are not changed, so the
        /// next UpdateImage draws the stroke unflipped.
        /// </summary>
        public virtual void Flip(string type)
        {
            if (type.Equals("FlipHorizontal"))
                this.Image.RotateFlip(RotateFlipType.RotateNoneFlipX);
            else
                this.Image.RotateFlip(RotateFlipType.Rotate180FlipX);
        }

        /// <summary>
        /// True only when the stroke has a Name and a non-empty ActionCommand; otherwise
        /// ExecuteCommand runs nothing.
        /// </summary>
        public bool ShowExecuteIcon
        {
            get
            {
                bool fg = false;
                if (this.Name != null && this.ActionCommand != null && this.ActionCommand.Length > 0)
                {
                    fg = true;
                }
                return fg;
            }
        }
        //20160818
        public bool ExecuteCommand()
        {
            // Starts the script on a thread-pool thread and returns at once. It returns false only
            // when a run is in progress and pv.staus is not state.interrupted, and true otherwise,
            // even when there is no script. IsRunning is set before queueing, so a second call
            // made before the worker starts is refused.
            bool fg = true;
            if (this.ShowExecuteIcon)
            {
                if (this.IsRunning && pv.staus != state.interrupted)
                    return false;

                this.IsRunning = true;
                WaitCallback cb = new WaitCallback(ExecuteCommandThread);
                // The "Thread1" argument reaches ExecuteCommandThread as status, which does not
                // read it.
                ThreadPool.QueueUserWorkItem(cb, "Thread1");
            }
            return fg;
        }
        /// <summary>
        /// Resets the shared parser state, rebuilds the name-to-shape map from the current board
        /// and feeds each line of ActionCommand to pv.parseAction. For and while blocks run here,
        /// using actionListFor, actionListWhile, executeFor and executeWhile as parseAction leaves
        /// them in pv. Any exception ends the run with a message box, and IsRunning is cleared
        /// after the catch, so it is cleared on both paths.
        /// </summary>
        private void ExecuteCommandThread(object status)
        {
            pv.Vars.Clear();
            pv.StrVars.Clear();
            pv.IntArray.Clear();
            pv.StrArray.Clear();
            pv.MyShapes.Clear();
            // Works on a snapshot of ShapeList and skips deleted and unnamed shapes.
            foreach (IObject item in CV.DrawVar.CurrentBoard.ShapeList.ToArray())
            {
                if (item.Deleted || item.Name == null) continue;
                // A shape whose Name is already in the map is renamed in place by appending a new
                // GUID and a random number, so every named shape gets its own key; the 50 ms sleep
                // comes before the rename.
                if (pv.MyShapes.ContainsKey(item.Name))
                {
                    System.Threading.Thread.Sleep(50);
                    item.Name += Utilities.NewGuid() + new Random((int)DateTime.Now.Ticks + new Random().Next(10000)).Next(10000);
                }
                try
                {
                    if (!pv.MyShapes.ContainsKey(item.Name)) pv.MyShapes.Add(item.Name, item);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
            try
            {
                this.IsRunning = true;    //20160818
                string cont = this.ActionCommand;
                // Lines are split on newline characters and trimmed, so a trailing carriage return
                // is removed too.
                string[] lines = cont.Split('\n');

                pv.ActionCommandSleepSecond = 0;

                pv.tweenMode = false;

                pv.ifMode = false;
                pv.ifResult = false;
                pv.forMode = false;
                pv.executeFor = false;
                pv.whileMode = false;
                pv.whileResult = false;
                pv.executeWhile = false;

                pv.step = 0; //for if
                pv.forStep = 0; //for for
                pv.scnt = 0; //script count index for NEXT

                pv.script = new List<string>[20];
                for (int j = 0; j < 16; j++)
                    pv.script[j] = new List<string>();

                pv.actionListFor = new List<string>();
                pv.actionListWhile = new List<string>();

                pv.errorline = 0;

                foreach (string item in lines)
                {
                    string mystr = item.Trim();
                    // errorline counts lines until pv.error is set, so it stops at the line where
                    // the error was first seen.
                    if (!pv.error) pv.errorline++;
                    pv.parseAction(CV.DrawVar.CurrentBoard, mystr);
                    //20161218 for For2Do
                    if (pv.executeFor)
                    {
                        // The for body runs forStep - 1 more times here; with forStep 3 it runs
                        // twice. A while block met inside the body runs to completion before the
                        // next body line.
                        for (int j = 0; j < pv.forStep - 1; j++)
                        {
                            foreach (string str in pv.actionListFor)
                            {
                                pv.parseAction(CV.DrawVar.CurrentBoard, str.Trim());
                                if (pv.executeWhile)
                                {
                                    // whileCond holds the condition, a comma and a type; "str"
                                    // selects checkCondStr and anything else selects checkCond. A
                                    // condition without a comma throws, which ends the script
                                    // through the outer catch.
                                    string[] cond = pv.whileCond.Split(',');
                                    string mycond = cond[0].Trim();
                                    if (cond[1].Trim().Equals("str"))
                                        pv.whileResult = pv.checkCondStr(mycond);
                                    else
                                        pv.whileResult = pv.checkCond(mycond);

                                    while (pv.whileResult)
                                    {
                                        foreach (string str2 in pv.actionListWhile)
                                        {
                                            pv.parseAction(CV.DrawVar.CurrentBoard, str2.Trim());
                                        }
                                        cond = pv.whileCond.Split(',');
                                        mycond = cond[0].Trim();
                                        if (cond[1].Trim().Equals("str"))
                                            pv.whileResult = pv.checkCondStr(mycond);
                                        else
                                            pv.whileResult = pv.checkCond(mycond);

                                        // The condition is checked again after each pass, with a
                                        // 100 ms pause, until it is false.
                                        System.Threading.Thread.Sleep(100);
                                    }
                                    pv.executeWhile = false;
                                    pv.actionListWhile.Clear();
                                }
                            }
                        }
                        pv.executeFor = false;
                        pv.actionListFor.Clear();
                    }
                    // Top-level while blocks run the same way, right after the line that set
                    // executeWhile.
                    if (pv.executeWhile)
                    {
                        string[] cond = pv.whileCond.Split(',');
                        string mycond = cond[0].Trim();
                        if (cond[1].Trim().Equals("str"))
                            pv.whileResult = pv.checkCondStr(mycond);
                        else
                            pv.whileResult = pv.checkCond(mycond);

                        while (pv.whileResult)
                        {
                            foreach (string item2 in pv.actionListWhile)
                            {
                                pv.parseAction(CV.DrawVar.CurrentBoard, item2.Trim());
                            }
                            cond = pv.whileCond.Split(',');
                            mycond = cond[0].Trim();
                            if (cond[1].Trim().Equals("str"))
                                pv.whileResult = pv.checkCondStr(mycond);
                            else
                                pv.whileResult = pv.checkCond(mycond);

                            System.Threading.Thread.Sleep(100);
                        }
                        pv.executeWhile = false;
                        pv.actionListWhile.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                // The message box is shown from the thread-pool thread.
                MessageBox.Show(ex.ToString());
            }
            this.IsRunning = false;
        }

        #region IObject 成員

        /// <summary>
        /// No memory image is kept: the getter returns null and the setter discards its value, and
        /// the three memory-stream methods below do nothing either.
        /// </summary>
        public virtual Bitmap MemoryImage
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public virtual void SaveToMemoryStream()
        {
            return;
        }

        public virtual string MemoryStreamToDisk()
        {
            return null;
        }

        public virtual void DisposeMemoryStream()
        {
            return;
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

        /// <summary>
        /// Deselecting also hides the border; selecting leaves ShowBorder as it is.
        /// </summary>
        public virtual bool Selected
        {
            get
            {
                return m_IsSelected;
            }
            set
            {
                m_IsSelected = value;
                if (!value) ShowBorder = false;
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
        /// <summary>
        /// Builds the rectangle from m_Start and m_End whichever corner is larger, so reversed
        /// corners still give a positive size.
        /// </summary>
        public virtual Rectangle Bound
        {
            get
            {
                int left = m_Start.X < m_End.X ? m_Start.X : m_End.X;
                int top = m_Start.Y < m_End.Y ? m_Start.Y : m_End.Y;
                int right = m_Start.X < m_End.X ? m_End.X : m_Start.X;
                int bottom = m_Start.Y < m_End.Y ? m_End.Y : m_Start.Y;

                return Rectangle.FromLTRB(left, top, right, bottom);
            }
            // A changed top-left moves every point by the offset and leaves the image as it is,
            // even if the size also changed; only a pure size change re-renders through
            // UpdateImage(old), which scales the points into the new Bound. Example: going from
            // (10,10,100,50) to (15,10,100,50) shifts every point 5 to the right.
            set
            {
                Rectangle old = this.Bound;
                Rectangle news = value;
                m_Start = new Point(value.X, value.Y);
                m_End = new Point(value.Right, value.Bottom);
                int diffx = news.X - old.X;
                int diffy = news.Y - old.Y;

                if (diffx != 0 || diffy != 0)
                {
                    PointF pt;
                    foreach (CPoint item in this.StrokePoints)
                    {
                        pt = item.Point;
                        pt.X += diffx;
                        pt.Y += diffy;
                        item.Point = pt;
                    }
                }
                else
                {
                    if (news.Width != old.Width ||
                        news.Height != old.Height)
                        UpdateImage(old);
                }
            }
        }
        public virtual Rectangle FirstBound
        {
            get
            {
                return m_firstBound;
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
                return m_beforeBound;
            }
            set
            {
                m_beforeBound = value;
            }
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
                return m_LockInRotate;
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
            get
            {
                return m_IsEraser;
            }
            set
            {
                m_IsEraser = value;
            }
        }

        /// <summary>
        /// Created on first read, so callers never see null; after a null set, the next read
        /// creates an empty list.
        /// </summary>
        public virtual List<EraseRectangle> ErasePath
        {
            get
            {
                if (m_ErasePath == null)
                    m_ErasePath = new List<EraseRectangle>();
                return m_ErasePath;
            }
            set
            {
                m_ErasePath = value;
            }
        }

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
            get
            {
                return m_LinkCorner;
            }
            set
            {
                m_LinkCorner = value;
            }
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
            get
            {
                return m_IsMedia;
            }
            set
            {
                m_IsMedia = value;
            }
        }

        /// <summary>
        /// Generates a GUID on first read and keeps it; the field is serialized, so a clone made
        /// after that read reports the same ID.
        /// </summary>
        public virtual string ID
        {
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
            get
            {
                return m_IsReadonly;
            }
            set
            {
                m_IsReadonly = value;
            }
        }

        /// <summary>
        /// Returns "Pen".
        /// </summary>
        public virtual string TypeName
        {
            get
            {
                return "Pen";
            }
        }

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
        #region "20160725"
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
        #endregion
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

        /// <summary>
        /// True whenever LinkExam is set, even to an empty string.
        /// </summary>
        public virtual bool IsButton
        {
            get
            {
                return !(null == LinkExam);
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

        /// <summary>
        /// Parser state for ExecuteCommand, created for this stroke on first read; it is not
        /// serialized, so a clone starts with a fresh one.
        /// </summary>
        public virtual CParserVars pv
        {
            get
            {
                if (this.m_parserVars == null)
                    this.m_parserVars = new CParserVars(this);
                return this.m_parserVars;
            }
            set
            {
                this.m_parserVars = value;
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

        /// <summary>
        /// Created on first read; it is not serialized, so a clone starts with an empty dictionary.
        /// </summary>
        public virtual Dictionary<string, CObjectAttr> states
        {
            get
            {
                if (this.m_states == null) m_states = new Dictionary<string, CObjectAttr>();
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
                return m_Data;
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
                return this.m_FreeRatio;
            }
            set
            {
                this.m_FreeRatio = value;
            }
        }
        #endregion
    }
}
