/*
 * Represents one drawable, serializable board shape: its geometry lives in two corner points
 * exposed as Bound, its style in a pen and brush rebuilt by UpdatePen, and Table shapes also keep
 * per-cell colours, text and brushes. Freehand input flows from AddPoint to drawQuickPoint to
 * QuickEnd, and for Smart shapes AnalyzerShape renders the stroke and classifies it with AForge
 * Hough line and circle transforms. Draw, HitTest, PointInObject and RectangleInObject each
 * rebuild the same per-type outlines, so their vertex formulas must change together. Clone
 * round-trips through BinaryFormatter, and ExecuteCommand runs the ActionCommand script on a pool
 * thread through pv.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using C = ICSharpCode.SharpZipLib.Zip.Compression;

using AForge.Imaging.Filters;
using System.Drawing.Imaging;
using AForge.Imaging;


namespace ZenraNor
{
    /// <summary>
    /// Serializable so Clone can round-trip the object through BinaryFormatter. Fields marked
    /// NonSerialized come back with their type defaults, because deserialization runs neither
    /// constructors nor field initializers. Such fields must be rebuilt lazily, as Draw does by
    /// calling UpdatePen when DrawPen is null.
    /// </summary>
    [Serializable()]
    public class CShape : IObject, ICloneable
    {
		/// <summary>
		/// Pen width in pixels. Changing it through ShapeBold has no visible effect until UpdatePen
		/// rebuilds DrawPen.
		/// </summary>
		private int BorderBold = 2;
		/// <summary>
		/// Pen and brush are excluded from serialization and rebuilt by UpdatePen. UpdatePen
		/// disposes the old instances first, so code outside this class must not keep references to
		/// them.
		/// </summary>
		[NonSerialized]
		private Pen DrawPen = null;
		[NonSerialized]
		private Brush DrawBrush = null;
		private Color BorderColor = Color.Black;
		/// <summary>
		/// Color.Empty means no fill. UpdatePen then builds a transparent brush, and every Draw
		/// branch skips its Fill call.
		/// </summary>
		private Color FillColor = Color.Empty;
		public int ShapeBold
		{
			get { return BorderBold; }
			set { BorderBold = value; }
		}
		public Color ShapeBorderColor
		{
			get { return BorderColor; }
			set { BorderColor = value; }
		}
		public Color ShapeFillColor
		{
			get { return FillColor; }
			set { FillColor = value; }
		}
		private DashStyle Pattern = DashStyle.Solid;
		public DashStyle ShapeDashStyle
		{
			get { return Pattern; }
			set { Pattern = value; }
		}
		/// <summary>
		/// Explicit values matter because BinaryFormatter stores enums by their numeric value, so
		/// renumbering would change the type of saved or cloned shapes. Smart marks a freehand
		/// stroke that QuickEnd hands to AnalyzerShape for classification. Table draws a grid of
		/// cells.
		/// </summary>
		public enum ShapeType
		{
			Line = 0, Square = 1, Rectangle = 2, Circle = 3, Ellipse = 4, Triangle = 5, ETriangle = 6,
			Rhombus = 7, Pentagon = 8, Hexagon = 9, Star = 10, Table = 11, Smart = 12 
		};
		private CShape.ShapeType m_ShapeType;
		/// <summary>
		/// Freehand stroke samples collected by AddPoint and ge. The list stays null until the
		/// first point arrives, and clones start without it.
		/// </summary>
		[NonSerialized]
		private List<PointF> m_pointArrayx = null;

		public virtual int ExecScriptLine
		{
			get { return m_ExecScriptLine; }
			set { m_ExecScriptLine = value; }
		}
		private int m_ExecScriptLine = -1;
		/// <summary>
		/// Enables the link icon corner. It is checked by HitTest for handle 7 and by Draw before
		/// painting the link icon.
		/// </summary>
		private bool m_LinkCorner = true;
		public CShape.ShapeType MyShapeType
		{
			get { return m_ShapeType; }
			set { m_ShapeType = value; }
		}
		/// <summary>
		/// Record that the shape was drawn towards smaller X or Y. Bound itself is stored
		/// normalized, and NormalizeShape reapplies the swap. Example: a line dragged from (100,50)
		/// to (20,80) sets SwapX only. Bound becomes (20,50) with size 80x30, and NormalizeShape
		/// returns FromLTRB(100,50,20,80), so Draw runs the line from (100,50) to (20,80) again.
		/// </summary>
		bool SwapX = false;
		bool SwapY = false;
		/// <summary>
		/// Width counts grid columns and Height counts grid rows. All per-cell arrays are jagged as
		/// [Height][Width].
		/// </summary>
		private Size m_GridSize = new Size(2, 2);
		Point m_ShiftPoint = new Point(0,0);
        /// <summary>
        /// True while the shape is being drawn interactively. In that state Draw forces square,
        /// circle, star, pentagon and hexagon proportions and writes them back to Bound, and it
        /// skips HighQuality smoothing. QuickEnd clears the flag.
        /// </summary>
        public bool DrawQuick = true;
        [NonSerialized]
        private float m_beforeRotation = 0f;
        private Rectangle m_NewRectangle = Rectangle.Empty;
        private Rectangle m_NewRectangle2 = Rectangle.Empty;
		private bool m_Clone = false;
        /// <summary>
        /// Opacity from 0 to 1, which is multiplied by 255 for Color.FromArgb. Values outside that
        /// range make the alpha leave 0–255, and FromArgb throws.
        /// </summary>
        private float m_alphavalue = 1f;
        /// <summary>
        /// -1 means no resize handle is active.
        /// </summary>
        private int m_ResizePoint = -1;
        private bool m_IsEraser = false;
        private Rectangle m_firstBound = Rectangle.Empty;
        private Rectangle m_beforeBound = Rectangle.Empty;
        private List<EraseRectangle> m_ErasePath;
        private string m_LinkFunc = null;
        private string m_Name;
        private bool m_IsMedia = false;
        private string m_ID;
        private bool m_IsReadonly = false;
        private bool m_IsRunning = false;
        /// <summary>
        /// Stores the corners exactly as given, without normalizing them. Until QuickEnd runs,
        /// Bound can therefore have a negative width or height. No pen is created here; the first
        /// Draw creates it.
        /// </summary>
        public CShape(CShape.ShapeType type, Point start, Point end)
        {
            m_ShapeType = type;
			m_Start = start;
			m_End = end;
        }
        private string m_LinkSound;
        private string m_LinkPage;
        private string m_LinkScript;
        private bool m_Link = false;
        private bool m_Locked = false;
        private bool m_LockInRotate = false;
        private bool m_LockWithoutIcon = false;
        private string m_Data = "";
        private bool m_Magnetic = false;
        /// <summary>
        /// When set, HitTest no longer offers rotate handle 9.
        /// </summary>
        private IObject m_MagneticParent = null;
        private string m_RecoverPath = null;
		[NonSerialized]
		private string m_SourceFile = null;
        private bool m_IsFlick = false;
        private string m_LinkExam = null;
        private string m_LinkExamConfig_Answer = null;
        private bool m_LinkExamConfig_ShowButton = false;
        private bool m_LinkExamConfig_ShowGraphic = false;
        /// <summary>
        /// Clones start from the enum's default value, not from the NormalStatus initializer.
        /// </summary>
        [NonSerialized]
        private ButtonEffectType m_ButtonEffect = ButtonEffectType.NormalStatus;
		/// <summary>
		/// Disposes the previous pen and brush, then rebuilds both from the border and fill
		/// colours, Bold, DashStyle and Alpha. Empty colours become transparent. The style setters
		/// do not call this method; only Alpha's setter and the six-argument overload do, so any
		/// other style change needs an explicit call.
		/// </summary>
		public void UpdatePen()
        {
            if (DrawPen != null)
                DrawPen.Dispose();
            if (DrawBrush != null)
                DrawBrush.Dispose();
            // Example: an Alpha of 0.5 gives (int)127.5 = 127 as the alpha byte for both pen and
            // brush.
            int iaFuncBig = (int)(255 * Alpha);
			if (ShapeBorderColor == Color.Empty)
                DrawPen = new Pen(Color.Transparent, ShapeBold);
			else
                DrawPen = new Pen(Color.FromArgb(iaFuncBig, ShapeBorderColor), ShapeBold);
            DrawPen.DashStyle = ShapeDashStyle;
            if (ShapeFillColor == Color.Empty)
                DrawBrush = new SolidBrush(Color.Transparent);
            else
                DrawBrush = new SolidBrush(Color.FromArgb(iaFuncBig, ShapeFillColor));
            // Cell brushes carry the same alpha, so they are rebuilt here too. For non-table
            // shapes UpdateBrush returns immediately because its arrays are null.
            this.UpdateBrush();
        }
        /// <summary>
        /// Per-cell brush cache, indexed [row][column]. It is rebuilt by CheckBrush and filled
        /// lazily in Draw's Table branch.
        /// </summary>
        [NonSerialized]
        Brush[][] m_GridBrush;
        /// <summary>
        /// Ensures the grid arrays exist before the Table branch of Draw indexes them. With no
        /// colour array yet, a zero-width grid is bumped to 1x1 and all four arrays are allocated.
        /// With only the brush cache missing, which is the case after Clone, it allocates empty
        /// rows and lets Draw create brushes on demand.
        /// </summary>
        private void CheckBrush()
        {
            if (m_GridColor == null)
            {
                Size size = GridSize;
                // Assigning a new size runs the GridSize setter, which already calls NewBrush. The
                // following NewBrush call reallocates the arrays once more, which is harmless
                // because they are still empty.
                if (size.Width == 0)
                    GridSize = new Size(1, 1);
                NewBrush();
            }
            if (m_GridBrush == null)
            {
                m_GridBrush = new Brush[GridSize.Height][];
                for (int i = 0; i < m_GridSize.Height; i++)
                    m_GridBrush[i] = new SolidBrush[m_GridSize.Width];
            }
        }
        /// <summary>
        /// Cell fill colours. Color.Empty makes Draw fall back to DrawBrush for that cell. The
        /// colour, text and text-colour arrays are serialized, so cell contents survive Clone.
        /// </summary>
        private Color[][] m_GridColor;
        private string[][] m_GridString;
        private Color[][] m_GridStringColor;
        /// <summary>
        /// Disposes the existing brushes and allocates fresh colour, brush, text and text-colour
        /// arrays for the current GridSize. Every cell's colour and text are lost, so changing
        /// GridSize clears the table.
        /// </summary>
        private void NewBrush()
        {
            ClearBrush();
            m_GridColor = new Color[GridSize.Height][];
            m_GridBrush = new Brush[GridSize.Height][];
            m_GridString = new string[GridSize.Height][];
            m_GridStringColor = new Color[GridSize.Height][];
            for (int i = 0; i < m_GridSize.Height; i++)
            {
                m_GridColor[i] = new Color[m_GridSize.Width];
                m_GridBrush[i] = new SolidBrush[m_GridSize.Width];
                m_GridString[i] = new string[m_GridSize.Width];
                m_GridStringColor[i] = new Color[m_GridSize.Width];
            }
        }
        /// <summary>
        /// Rebuilds the brush of each cell that has a colour, so the cell uses the current Alpha.
        /// Cells with Color.Empty keep whatever their brush slot holds.
        /// </summary>
        private void UpdateBrush()
        {
            if (m_GridColor == null || m_GridBrush == null)
                return;
            int iaFuncBig = (int)(255 * Alpha);
            for (int i = 0; i < m_GridSize.Height; i++)
            {
                for (int j = 0; j < m_GridSize.Width; j++)
                {
                    if (m_GridColor[i][j] != Color.Empty)
                    {
                        if (m_GridBrush[i][j] != null)
                            m_GridBrush[i][j].Dispose();
                        m_GridBrush[i][j] = new SolidBrush(Color.FromArgb(iaFuncBig, m_GridColor[i][j]));
                    }
                }
            }
        }

        /// <summary>
        /// Disposes every cached cell brush. Each cell is wrapped in try/catch because a slot may
        /// still be null. Also, the GridSize setter changes m_GridSize before NewBrush runs, so the
        /// loop bounds can exceed the old arrays.
        /// </summary>
        private void ClearBrush()
        {
            if (m_GridBrush != null)
            {
                for (int i = 0; i < m_GridSize.Height; i++)
                {
                    for (int j = 0; j < m_GridSize.Width; j++)
                    {
                        try
                        {
                            m_GridBrush[i][j].Dispose();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a full style in one call and then rebuilds the pen. The Alpha setter already
        /// triggers one UpdatePen, so the pen is built twice. GridSize only reallocates the table
        /// when the size actually differs.
        /// </summary>
        public void UpdatePen(Color border, Color fill, int bold, float alpha, DashStyle pattern, Size gridsize)
		{
			ShapeBorderColor = border;
			ShapeFillColor = fill;
			ShapeBold = bold;
			Alpha = alpha;
			ShapeDashStyle = pattern;
            this.GridSize = gridsize;
			UpdatePen();
		}
        /// <summary>
        /// Appends one freehand sample, using the implicit conversion from Point to PointF. The
        /// list is created on the first call, and drawQuickPoint can then draw the newest segment.
        /// </summary>
        public void AddPoint(Point p)
        {
            if (this.m_pointArrayx == null)
				this.m_pointArrayx = new List<PointF>();
            this.m_pointArrayx.Add(p);
        }
		/// <summary>
		/// Evaluates one uniform cubic B-spline segment defined by p1 to p4. It returns divisions
		/// points spaced evenly in u from 0 to 1. With insert it also appends them to
		/// m_pointArrayx, which must already exist. A divisions value of 0 makes the assignment to
		/// pOut[0] throw.
		/// </summary>
		public PointF[] ge(Point p1, Point p2, Point p3, Point p4, int divisions, bool insert)
		{
			double[] ax = new double[4];
			double[] ay = new double[4];

			// Power-form coefficients, so that x(u) = ((ax0·u + ax1)·u + ax2)·u + ax3. Example
			// with X values 0, 6, 12 and 18: ax0 = 0, ax1 = 0, ax2 = 6 and ax3 = 6. That gives
			// x(u) = 6u + 6, running from p2 to p3 rather than through p1 and p4.
			ax[0] = (-p1.X + 3 * p2.X - 3 * p3.X + p4.X) / 6.0;
			ax[1] = ( 3 * p1.X - 6 * p2.X + 3 * p3.X) / 6.0;
			ax[2] = (-3 * p1.X + 3 * p3.X) / 6.0;
			ax[3] = ( p1.X + 4 * p2.X + p3.X) / 6.0;
			
			ay[0] = (-p1.Y + 3 * p2.Y - 3 * p3.Y + p4.Y) / 6.0;
			ay[1] = ( 3 * p1.Y - 6 * p2.Y + 3 * p3.Y) / 6.0;
			ay[2] = (-3 * p1.Y + 3 * p3.Y) / 6.0;
			ay[3] = ( p1.Y + 4 * p2.Y + p3.Y) / 6.0;

			PointF[] pOut = new PointF[divisions];
			// At u = 0 only ax3 remains, which is the weighted average (p1 + 4·p2 + p3)/6.
			pOut[0] = new PointF((float)ax[3],(float)ay[3] );
			if (insert)
                this.m_pointArrayx.Add(pOut[0]);	// First point at u = 0
			for (int i=1; i<divisions; i++) 
			{
				float u;
				// Example with divisions = 5: the values of u are 0, 0.25, 0.5, 0.75 and then
				// exactly 1.
				if (i != divisions-1)
				{
					u = Convert.ToSingle(i) / Convert.ToSingle((divisions-1));
				}
				else
				{
					u = 1;	// Ensure last point is at the original point
				}
				
				// Horner evaluation of the cubic, using the same nesting as the coefficient
				// comment above.
				pOut[i] = new PointF((float)((ax[2] + u*(ax[1]+u*ax[0]))*u + ax[3]),
									  (float)((ay[2] + u*(ay[1]+u*ay[0]))*u + ay[3]));
				if (insert)
                    this.m_pointArrayx.Add(pOut[i]);
			}
			return pOut;
		}
        /// <summary>
        /// With drawall it redraws the whole stroke as white 1-pixel round-capped lines, which
        /// AnalyzerShape uses on a black bitmap. Otherwise it draws only the last segment with the
        /// shape's own pen, for incremental feedback after each AddPoint. Fewer than two points
        /// draw nothing. DrawPen must already exist, because it is cloned so that the cap and
        /// colour changes never touch it.
        /// </summary>
        public void drawQuickPoint(System.Drawing.Graphics g, bool drawall)
        {
            if (this.m_pointArrayx == null || this.m_pointArrayx.Count < 2)
                return;
            if (drawall)
            {
                Pen pen = this.DrawPen.Clone() as Pen;
                pen.SetLineCap(LineCap.Round, LineCap.Round, DashCap.Flat);
                pen.Color = Color.White;
                pen.Width = 1;
                for (int i = 1; i < this.m_pointArrayx.Count; i++)
                {
                    PointF prp = this.m_pointArrayx[i - 1];
                    PointF cp = this.m_pointArrayx[i];
                    g.DrawLine(pen, prp, cp);
                }
                pen.Dispose();
            }
            else
            {
                Pen pen = this.DrawPen.Clone() as Pen;
                pen.SetLineCap(LineCap.Round, LineCap.Round, DashCap.Flat);
                PointF prp = this.m_pointArrayx[this.m_pointArrayx.Count - 2];
                PointF cp = this.m_pointArrayx[this.m_pointArrayx.Count - 1];
                g.DrawLine(pen, prp, cp);
                pen.Dispose();
            }
        }
        /// <summary>
        /// Ends interactive drawing. Smart shapes are classified by AnalyzerShape, which sets the
        /// type, Bound and swap flags. Other types record from the raw corners which axes were
        /// dragged backwards. Bound is normalized in both cases. The result is false only when a
        /// Smart analysis fails.
        /// </summary>
        public bool QuickEnd()
        {
            this.DrawQuick = false;
            bool itAnalized = true;
            if (this.MyShapeType == ShapeType.Smart)
                itAnalized = this.AnalyzerShape();
            else
            {
                Rectangle normBound = this.Bound;
                int x1 = normBound.Left;
                int y1 = normBound.Top;
                int x2 = normBound.Right;
                int y2 = normBound.Bottom;
                // Bound still comes from the raw start and end points, so Right equals the end's
                // X. A right edge left of the left edge therefore means the drag went leftward.
                if (x2 < x1)
                    SwapX = true;
                if (y2 < y1)
                    SwapY = true;
            }
            this.Bound = Utilities.GetNormalizedRectangle(this.Bound);
            return itAnalized;
        }
        /// <summary>
        /// Reverses the normalization, swapping edges back where SwapX or SwapY is set. The result
        /// then has a negative width or height. Draw and the hit tests use it for Line, Square,
        /// Ellipse, Triangle, ETriangle and Rhombus, so those shapes keep their drawn direction or
        /// mirror image (see the example at SwapX).
        /// </summary>
        public Rectangle NormalizeShape(Rectangle rect)
        {
            int x1 = rect.Left;
            int y1 = rect.Top;
            int x2 = rect.Right;
            int y2 = rect.Bottom;
            if (SwapX == true)
            {
                int tmp = x2;
                x2 = x1;
                x1 = tmp;
            }
            if (SwapY == true)
            {
                int tmp = y2;
                y2 = y1;
                y1 = tmp;
            }
            Rectangle normBound = Rectangle.FromLTRB(x1, y1, x2, y2);
            return normBound;
        }
        /// <summary>
        /// Classifies a freehand stroke. It renders the stroke, crops it around its extents,
        /// converts it to a binary image and runs Hough line and circle transforms. It then maps
        /// the counts of horizontal, vertical and oblique lines onto a ShapeType and Bound. It
        /// needs at least 4 points. Any exception is swallowed and the current result is returned,
        /// and all bitmaps are disposed at the end.
        /// </summary>
        private bool AnalyzerShape()
        {
            if (this.m_pointArrayx == null || this.m_pointArrayx.Count < 4)
                return false;
            bool itAnalized = false;
            Bitmap firstBitmap = null, secondBitmap = null;
            Bitmap fftFirstBitmap = null;
            Bitmap fftSecondBitmap = null;
            Bitmap circleBitmap = null;
            secondBitmap = null;
            fftSecondBitmap = null;
            firstBitmap = null;
            fftFirstBitmap = null;
            try
            {
                //1.create preview
                firstBitmap = new Bitmap(CV.s_frmDrawSurface.Width, CV.s_frmDrawSurface.Height);
                // The canvas matches CV.s_frmDrawSurface, so stroke coordinates map one-to-one
                // onto pixels, with a white stroke on a black background.
                Graphics g = Graphics.FromImage(firstBitmap);
                g.Clear(Color.Black);
                this.drawQuickPoint(g, true);
                g.Dispose();
                //2.get cutting and save
                int x1 = 0, y1 = 0, x2 = int.MaxValue, y2 = int.MaxValue;
                ArrayList vertexes = new ArrayList();
                PointF beforePoint = new PointF();
                // double.MaxValue serves as the "no direction yet" value. The check at the vertex
                // step uses it so that the zero-initialised beforePoint is never recorded as a
                // corner.
                double beforeSlope = double.MaxValue;
                PointF[] pts = this.m_pointArrayx.ToArray();
                // Bounding box of the stroke, with inverted names: x1 and y1 collect the maximum,
                // x2 and y2 the minimum. Example: points (30,40) and (90,120) give x1 = 90, y1 =
                // 120, x2 = 30 and y2 = 40.
                foreach (PointF pt in pts)
                {
                    if (pt.X > x1)
                        x1 = (int)pt.X;
                    if (pt.Y > y1)
                        y1 = (int)pt.Y;
                    if (pt.X < x2)
                        x2 = (int)pt.X;
                    if (pt.Y < y2)
                        y2 = (int)pt.Y;
                    // Each segment's direction is taken as atan(dy/dx) in degrees. A zero dx is
                    // replaced by float.MinValue so the division stays finite. A change of more
                    // than 15 degrees from the last recorded direction marks the previous point as
                    // a vertex and makes this segment the new reference.
                    float xdis = pt.X - beforePoint.X;
                    float ydis = pt.Y - beforePoint.Y;
                    if (xdis == 0)
                        xdis = float.MinValue;
                    double slopeOfTwoPoint = Math.Abs(beforeSlope - Math.Atan((double)ydis / xdis) * 180 / Math.PI);
                    // Folds differences between 180 and 360 degrees back below 180.
                    slopeOfTwoPoint = slopeOfTwoPoint > 180 && slopeOfTwoPoint <= 360 ? 360 - slopeOfTwoPoint : slopeOfTwoPoint;
                    if (slopeOfTwoPoint > 15)
                    {
                        if (beforeSlope < float.MaxValue)
                            vertexes.Add(beforePoint);
                        beforeSlope = Math.Atan((double)ydis / xdis) * 180 / Math.PI;
                    }
                    beforePoint = pt;
                }
                // Closes the outline. If the last point is within sqrt(1000), about 31.6 px, of
                // the first, the last point is added; otherwise the first is. Example: a gap of
                // (20,20) gives 800, which is below 1000.
                PointF firstPoint = pts[pts.Length - 1];
                PointF secondPoint = pts[0];
                float firstSecondDistance = (firstPoint.X - secondPoint.X) * (firstPoint.X - secondPoint.X) + (firstPoint.Y - secondPoint.Y) * (firstPoint.Y - secondPoint.Y);
                if (firstSecondDistance < 1000)
                    vertexes.Add(pts[pts.Length - 1]);
                else
                    vertexes.Add(pts[0]);
                // Grayscale followed by a default Threshold yields the binary single-channel image
                // that both Hough transforms below process.
                FiltersSequence filterseq = new FiltersSequence(
                    new IFilter[] { new GrayscaleBT709(), new Threshold() });
                // Exits with false and clears the stroke when either maximum lies below its
                // minimum. firstBitmap is disposed here because the early return skips the
                // disposal block at the end.
                if (x1 < x2 || y1 < y2)
                {
                    //too small
                    m_pointArrayx.Clear();
                    if (firstBitmap != null)
                        firstBitmap.Dispose();
                    return itAnalized;
                }
                // Crop with a 10 px margin on every side. Example: X from 30 to 90 gives a width
                // of 90 - 30 + 20 = 80.
                secondBitmap = new Bitmap(x1 - x2 + 20, y1 - y2 + 20);
                //3.before purse and extract features
                fftFirstBitmap = new Bitmap(secondBitmap.Width > secondBitmap.Height ? secondBitmap.Height : secondBitmap.Width, secondBitmap.Width > secondBitmap.Height ? secondBitmap.Height : secondBitmap.Width);
                Graphics g2 = Graphics.FromImage(secondBitmap);
                // Copies the canvas region starting at (min - 10, min - 10), which leaves the
                // stroke 10 px inside each border of the crop.
                g2.DrawImage(firstBitmap, 0, 0, new Rectangle(x2 - 10, y2 - 10, secondBitmap.Width, secondBitmap.Height), GraphicsUnit.Pixel);
                g2.Dispose();
                Graphics g3 = Graphics.FromImage(fftFirstBitmap);
                g3.DrawImage(secondBitmap, new Rectangle(0, 0, fftFirstBitmap.Width, fftFirstBitmap.Height),
                    new Rectangle(0, 0, secondBitmap.Width, secondBitmap.Height), GraphicsUnit.Pixel);
                g3.Dispose();
                fftSecondBitmap = filterseq.Apply(secondBitmap);
                // The crop is used for line detection and the squeezed square for circle
                // detection. The circle radius searched is (side - 20)/2, the square minus its
                // margins. An 80-pixel square gives a radius of 30.
                circleBitmap = filterseq.Apply(fftFirstBitmap);
                // circle detection
                HoughCircleTransformation circleTransform = new HoughCircleTransformation((fftFirstBitmap.Width - 20) / 2);
                // apply Hough circle transform
                circleTransform.ProcessImage(circleBitmap);
                // Hough line transformation
                HoughLineTransformation lineTransform = new HoughLineTransformation();
                // apply Hough line transofrm
                lineTransform.ProcessImage(fftSecondBitmap);

                //4.Has Line Properties
                int parallelDiff = 30;
                // Two lines are duplicates when their Hough angles differ by less than
                // parallelDiff (30 degrees) and their radii are close. Lines kept are sorted by
                // verticalDiff: theta 80–100 goes to hLines, theta ≤10 or ≥170 goes to vLines, and
                // everything else goes to oLines.
                int verticalDiff = 10;
                ArrayList lines = new ArrayList();
                ArrayList hLines = new ArrayList();
                ArrayList vLines = new ArrayList();
                ArrayList oLines = new ArrayList();
                // Only lines of at least 30% of the strongest line's intensity are considered.
                // Each is compared against the lines already kept.
                foreach (HoughLine l in lineTransform.GetLinesByRelativeIntensity(0.3))
                {
                    bool hasDeleted = false;
                    foreach (HoughLine line in lines.ToArray())
                    {
                        // newTheta and oldTheta hold the two lines' Radius values, not their
                        // angles.
                        double newTheta = l.Radius;
                        double oldTheta = line.Radius;
                        double difference = Math.Abs(l.Theta - line.Theta);
                        // Angles near 0 and near 180 describe the same orientation. The difference
                        // is folded (5 and 175 give 10), and the new radius is negated because in
                        // the Hough normal form (theta, r) and (theta ± 180, -r) are the same
                        // line.
                        if (difference > (180 - parallelDiff))
                        {
                            difference = 180 - difference;
                            newTheta = -newTheta;
                        }
                        // The radii count as close when they differ by less than 60 px or by less
                        // than 10% of the smaller magnitude. The 0.0001 avoids dividing by zero
                        // when a radius is 0. Example: radii 100 and 170 differ by 70 (ratio 0.7),
                        // so the line is kept, like the opposite sides of a rectangle.
                        if (difference < parallelDiff
                            &&
                                ((Math.Abs(newTheta - oldTheta) < 60)
                                    || ((Math.Abs(newTheta - oldTheta) / (Math.Min(Math.Abs(newTheta), Math.Abs(oldTheta)) + 0.0001) < 0.1))
                                )
                            )
                        {
                            hasDeleted = true;
                            break;
                        }
                    }
                    if (!hasDeleted)
                    {
                        lines.Add(l);
                        double th = l.Theta * Math.PI / 180;
                        double r = l.Radius;
                        if (l.Theta >= (90 - verticalDiff) && l.Theta <= (90 + verticalDiff))
                            hLines.Add(l);
                        else if (l.Theta >= (180 - verticalDiff) || l.Theta <= verticalDiff)
                            vLines.Add(l);
                        else
                            oLines.Add(l);
                    }
                }
                // ccount is the number of axis-aligned lines. The classification below is an
                // else-if chain, so the first match wins. Its order is: line, rectangle or square,
                // circle or ellipse, rectangle again, rhombus, the two-axis-line cases, then
                // triangle.
                int ccount = vLines.Count + hLines.Count;
                Console.WriteLine(vLines.Count + Environment.NewLine + hLines.Count + Environment.NewLine + oLines.Count);
                //5.Shape Analyzer
                if (vLines.Count + hLines.Count + oLines.Count == 1)
                {
                    //Line
                    Rectangle realBound = Rectangle.FromLTRB(x2, y2, x1, y1);
                    // Exactly one distinct line makes a Line across the stroke's extents. Its
                    // direction comes from comparing the first and last sampled points, as in the
                    // fallback below.
                    this.MyShapeType = ShapeType.Line;
                    this.Bound = realBound;
                    int minX = (int)this.m_pointArrayx[0].X;
                    int minY = (int)this.m_pointArrayx[0].Y;
                    int maxX = (int)this.m_pointArrayx[this.m_pointArrayx.Count - 1].X;
                    int maxY = (int)this.m_pointArrayx[this.m_pointArrayx.Count - 1].Y;
                    if (maxX < minX)
                        SwapX = true;
                    if (maxY < minY)
                        SwapY = true;
                    itAnalized = true;
                }
                else if (vLines.Count == 2 && hLines.Count == 2 && oLines.Count == 0
                    || vLines.Count == 1 && hLines.Count == 1 && oLines.Count == 0
                    )
                {
                    //Square or Rectangle
                    Rectangle realBound = Rectangle.FromLTRB(x2, y2, x1, y1);
                    // Shapes with |width - height| over 30 px become Rectangles; otherwise they
                    // become Squares whose side is the smaller dimension. Example: extents of
                    // 120x100 give a difference of 20, so the result is a 100x100 Square.
                    int widthHeightSub = realBound.Width - realBound.Height;
                    if (Math.Abs(widthHeightSub) > 30)
                    {
                        this.MyShapeType = ShapeType.Rectangle;
                        this.Bound = realBound;
                    }
                    else
                    {
                        this.MyShapeType = ShapeType.Square;
                        int width = widthHeightSub > 0 ? realBound.Height : realBound.Width;
                        realBound.Width = width;
                        realBound.Height = width;
                        this.Bound = realBound;
                    }
                    itAnalized = true;
                }
                else if (circleTransform.CirclesCount > 0
                    &&
                        (lineTransform.LinesCount < 3
                        || lineTransform.GetMostIntensiveLines(3)[2].Intensity < circleTransform.GetMostIntensiveCircles(1)[0].Intensity
                        )
                    )
                {
                    //circle or ellipse
                    Rectangle realBound = Rectangle.FromLTRB(x2, y2, x1, y1);
                    // Reached with at least one circle when there are fewer than 3 lines, or when
                    // the third-strongest line is weaker than the strongest circle. The count
                    // check guards the [2] index through short-circuit evaluation. The
                    // width/height rule then chooses Ellipse or Circle, as for squares.
                    int widthHeightSub = realBound.Width - realBound.Height;
                    if (Math.Abs(widthHeightSub) > 30)
                    {
                        this.MyShapeType = ShapeType.Ellipse;
                        this.Bound = realBound;
                    }
                    else
                    {
                        this.MyShapeType = ShapeType.Circle;
                        int width = widthHeightSub > 0 ? realBound.Height : realBound.Width;
                        realBound.Width = width;
                        realBound.Height = width;
                        this.Bound = realBound;
                    }
                    itAnalized = true;
                }
                else if (ccount == 3
                    && oLines.Count == 1
                    )
                {
                    // Three axis-aligned lines plus one oblique line are also accepted as a
                    // Rectangle.
                    Rectangle realBound = Rectangle.FromLTRB(x2, y2, x1, y1);
                    this.MyShapeType = ShapeType.Rectangle;
                    this.Bound = realBound;
                    itAnalized = true;
                }
                else if (ccount == 0
                    && oLines.Count == 4
                    )
                {
                    // Four oblique lines with no axis-aligned ones become a Rhombus.
                    Rectangle realBound = Rectangle.FromLTRB(x2, y2, x1, y1);
                    this.MyShapeType = ShapeType.Rhombus;
                    this.Bound = realBound;
                    itAnalized = true;
                }
                else if (ccount == 2
                    && (oLines.Count == 1 || oLines.Count == 2)
                    )
                {
                    // Within this branch, combinations matched by none of the inner tests (for
                    // example two horizontal lines and one oblique) leave itAnalized false. They
                    // then become a Line in the fallback below.
                    if (hLines.Count == 2 && oLines.Count == 2)
                    {
                        Rectangle realBound = Rectangle.FromLTRB(x2, y2, x1, y1);
                        this.MyShapeType = ShapeType.Rectangle;
                        this.Bound = realBound;
                        itAnalized = true;
                    }
                    else if (vLines.Count == 2 && oLines.Count == 2)
                    {
                        Rectangle realBound = Rectangle.FromLTRB(x2, y2, x1, y1);
                        this.MyShapeType = ShapeType.Rectangle;
                        this.Bound = realBound;
                        itAnalized = true;
                    }
                    else if (vLines.Count == 1 && oLines.Count == 1)
                    {
                        Rectangle realBound = Rectangle.FromLTRB(x2, y2, x1, y1);
                        this.Bound = realBound;
                        this.MyShapeType = ShapeType.ETriangle;
                        itAnalized = true;
                        // ccount == 2 with one vertical line implies exactly one horizontal line,
                        // so hLines[0] exists. The right triangle's legs are the vertical and
                        // horizontal lines, and the oblique line is its hypotenuse.
                        HoughLine lWidth = (HoughLine)vLines[0];
                        HoughLine lHeight = (HoughLine)hLines[0];
                        HoughLine lAngle = (HoughLine)oLines[0];

                        int[] p1X = new int[2], p2Y = new int[2];
                        // Hough radii are measured from the crop's centre, so each leg's
                        // coordinate is half the size plus or minus the radius. The side depends
                        // on whether the vertical line's theta sits near 0 or near 180.
                        p2Y[0] = realBound.Height / 2 - lHeight.Radius;
                        if (lWidth.Theta <= verticalDiff)
                        {
                            p1X[0] = realBound.Width / 2 + lWidth.Radius;
                        }
                        else
                            p1X[0] = realBound.Width / 2 - lWidth.Radius;
                        // Intersects the hypotenuse with the horizontal leg (giving an X) and with
                        // the vertical leg (giving a Y) using the normal form r = x·cos θ + y·sin
                        // θ. The results are shifted back to canvas coordinates by the crop origin
                        // realBound.X/Y - 10.
                        p1X[1] = realBound.X - 10 + realBound.Width / 2 + (int)((lAngle.Radius + (p2Y[0] - realBound.Height / 2) * Math.Sin(lAngle.Theta * Math.PI / 180)) / Math.Cos(lAngle.Theta * Math.PI / 180));
                        p2Y[1] = realBound.Y - 10 + realBound.Height / 2 - (int)((lAngle.Radius - (p1X[0] - realBound.Width / 2) * Math.Cos(lAngle.Theta * Math.PI / 180)) / Math.Sin(lAngle.Theta * Math.PI / 180));
                        p1X[0] = p1X[0] + realBound.X - 10;
                        p2Y[0] = p2Y[0] + realBound.Y - 10;
                        int x11 = p1X[0];
                        int y11 = p2Y[1];
                        int x21 = p1X[1];
                        int y21 = p2Y[0];
                        // Draw's ETriangle has its right angle at the bottom-left. A hypotenuse
                        // meeting the horizontal leg left of the vertical leg mirrors X, and a
                        // horizontal leg lying above the hypotenuse's end on the vertical leg
                        // mirrors Y.
                        if (x21 < x11)
                            SwapX = true;
                        if (y21 < y11)
                            SwapY = true;
                    }
                }
                else if (ccount == 1 && oLines.Count == 2
                    || vLines.Count == 0 && hLines.Count == 0 && oLines.Count == 3
                    || vLines.Count == 0 && hLines.Count == 1 && oLines.Count == 1
                    )
                {
                    // Several mixes of three or two lines are all treated as a Triangle, drawn as
                    // isosceles with its apex at the top.
                    Rectangle realBound = Rectangle.FromLTRB(x2, y2, x1, y1);
                    this.Bound = realBound;
                    this.MyShapeType = ShapeType.Triangle;
                    itAnalized = true;
                }
                // Any stroke still unclassified becomes a Line, so once the code reaches
                // classification the method returns true. A false result comes only from the early
                // exits or from an exception.
                if (!itAnalized)
                {
                    Rectangle realBound = Rectangle.FromLTRB(x2, y2, x1, y1);
                    this.MyShapeType = ShapeType.Line;
                    this.Bound = realBound;
                    int minX = (int)this.m_pointArrayx[0].X;
                    int minY = (int)this.m_pointArrayx[0].Y;
                    int maxX = (int)this.m_pointArrayx[this.m_pointArrayx.Count - 1].X;
                    int maxY = (int)this.m_pointArrayx[this.m_pointArrayx.Count - 1].Y;
                    if (maxX < minX)
                        SwapX = true;
                    if (maxY < minY)
                        SwapY = true;
                    itAnalized = true;
                }
            }
            catch
            {
            }
            // Runs after both success and a swallowed exception. It is not reached from the extent
            // exit above, which disposes its own bitmap.
            if (firstBitmap != null)
                firstBitmap.Dispose();
            if (secondBitmap != null)
                secondBitmap.Dispose();
            if (fftFirstBitmap != null)
                fftFirstBitmap.Dispose();
            if (fftSecondBitmap != null)
                fftSecondBitmap.Dispose();
            if (circleBitmap != null)
                circleBitmap.Dispose();
            return itAnalized;
        }
		/// <summary>
		/// Setting the current size again is a no-op that keeps cell contents. A different size
		/// reallocates all grid arrays through NewBrush and clears every cell.
		/// </summary>
		public Size GridSize 
		{ 
			get
			{
				return (m_GridSize);	
			}
			set
			{
				Size sz = GridSize;
				if( (sz.Width == value.Width) && (GridSize.Height == value.Height))
					return;
				m_GridSize = value;
                NewBrush();
			}
		}
		/// <summary>
		/// Returns the live jagged array, so callers edit cell text in place. It stays null until
		/// NewBrush first runs, which happens on a size change or on Draw's CheckBrush.
		/// </summary>
		public string[][] GridString{
			get{
				return(m_GridString);
			}
		}
		public Color[][] GridStringColor {
			get{
				return(m_GridStringColor);
			}
		}
		/// <summary>
		/// Initialisation is delegated entirely to ShapeEvent.
		/// </summary>
		public virtual void InitObject()
		{
			ShapeEvent.InitObject(this);
		}
        /// <summary>
        /// Overridable hooks: the base shape has no handle action and no button status.
        /// </summary>
        public virtual void HitFunction(int handle)
 		{

		}
		public virtual DrawButton HitStatus()
		{
			return null;
		}
        /// <summary>
        /// Returns the handle number under the point (1–9), 0 for the shape body, or -1 for a miss.
        /// The point is first mapped into the shape's unzoomed and unrotated frame so it can be
        /// compared with Bound.
        /// </summary>
        public virtual int HitTest(Point point, Point shiftValue, MouseButtons args)
        {
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                // Inverse of Draw's zoom mapping. Example: ZoomRate 2, TotalPoint (10,0) and a
                // click at (200,100) give (90,50), and Draw maps (90 + 10)·2 back to 200.
                point.X = (int)(point.X / CV.DrawVar.CurrentBoard.Zoom.ZoomRate) - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                point.Y = (int)(point.Y / CV.DrawVar.CurrentBoard.Zoom.ZoomRate) - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
            }
            Rectangle r = this.Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref r);
            // Handle rectangles and Bound are unrotated, so the mouse point is rotated into that
            // frame instead.
            if (this.Rotation != 0)
            {
                PointF pf = Utilities.RotateMousePointer(point, CV.s_frmDrawSurface.ClientRectangle, r, this.Rotation);
                point = Point.Ceiling(pf);
            }

            if (this.Selected)
            {
                // Counting down from 9 gives the rotate handle priority when handles overlap.
                for (int i = 9; i >= 1; i--)
                {
                    // && binds tighter than ||. Handle 3 is always tested, 9 only when rotation is
                    // allowed and there is no magnetic parent, 7 only with a shown link corner,
                    // and 5 only for non-eraser shapes.
                    if (i == 3
                        || (i == 9 && this.LockInRotate == false && this.MagneticParent == null
                            || (i == 7 && this.Link && this.LinkCorner
                                || this.IsEraser == false && i == 5)))
                    {
                        Rectangle rct = ShapeEvent.GetResizePointRectangle(this, i);
                        ShapeEvent.ShiftRectangle(this, shiftValue, ref rct);
                        // Each handle area moves up 10 px and grows by 20 px both ways. Only
                        // handle 9 also moves left 10 px; the others extend 20 px to the right of
                        // their handle.
                        if (i == 9)
                            rct.X -= 10;
                        rct.Y -= 10;
                        rct.Width += 20; rct.Height += 20;
                        if (rct.Contains(point))
                            return i;
                    }
                }

                // When a shape is selected, its whole shifted Bound counts as a body hit even
                // where the outline does not reach.
                if (r.Contains(point))
                    return 0;
            }
            else
            {
				// An unselected shape exposes only its link-corner handle, and only when Link and
				// LinkCorner are both set.
				Rectangle rct = ShapeEvent.GetResizePointRectangle(this, 7);
				ShapeEvent.ShiftRectangle(this, shiftValue, ref rct);
				rct.X -= 10;
				rct.Y -= 10;
				rct.Width += 20;
				rct.Height += 20;
				if (rct.Contains(point) && this.Link && this.LinkCorner)
					return 7;
            }
            // Types that PointInObject has no branch for (Line, Hexagon and Smart) can only be hit
            // through handles or, while selected, through Bound.
            if (PointInObject(point, shiftValue))
                return 0;
            return -1;
        }
		/// <summary>
		/// Tests the point against the same outline Draw builds for each type. It applies no
		/// rotation because HitTest has already rotated the point. Types without a branch return
		/// false.
		/// </summary>
		public virtual bool PointInObject(Point point, Point shiftValue)
		{
			// Rectangle-like types use a four-corner polygon built from the swap-aware rectangle.
			if (this.MyShapeType == ShapeType.Square || this.MyShapeType == ShapeType.Rectangle || this.MyShapeType == ShapeType.Table)
			{
				Rectangle r = NormalizeShape(this.Bound);
				ShapeEvent.ShiftRectangle(this, shiftValue, ref r);
				List<PointF> pl = new List<PointF>();
				pl.Add(new PointF(r.Left, r.Top));
				pl.Add(new PointF(r.Right, r.Top));
				pl.Add(new PointF(r.Right, r.Bottom));
				pl.Add(new PointF(r.Left, r.Bottom));
				PointF[] pa = pl.ToArray();
				return Utilities.PolygonInRegion(pa, point);
			}
            else if (this.MyShapeType == ShapeType.Circle || this.MyShapeType == ShapeType.Ellipse)
            {
				// Circles and ellipses are tested as the ellipse inscribed in the swap-aware
				// rectangle, from its first to its third corner.
				Rectangle r = NormalizeShape(this.Bound);
				ShapeEvent.ShiftRectangle(this, shiftValue, ref r);
				List<PointF> pl = new List<PointF>();
				pl.Add(new PointF(r.Left, r.Top));
				pl.Add(new PointF(r.Right, r.Top));
				pl.Add(new PointF(r.Right, r.Bottom));
				pl.Add(new PointF(r.Left, r.Bottom));
				PointF[] pa = pl.ToArray();
                RectangleF rr = Rectangle.Empty;
                rr.X = pa[0].X;
                rr.Y = pa[0].Y;
                rr.Width = pa[2].X - pa[0].X;
                rr.Height = pa[2].Y - pa[0].Y;
				return Utilities.CircleInRegion(rr, point);
            }
            else if (this.MyShapeType == ShapeType.Triangle)
            {
                // Isosceles triangle with its apex at the top centre and its base along the bottom
                // edge, matching Draw.
                Rectangle rect = NormalizeShape(this.Bound);
                ShapeEvent.ShiftRectangle(this, shiftValue, ref rect);
                PointF[] pa = new PointF[3];
                pa[0] = new Point(rect.X + rect.Width / 2, rect.Y);
                pa[1] = new Point(rect.X, rect.Y + rect.Height);
                pa[2] = new Point(rect.X + rect.Width, rect.Y + rect.Height);
                return Utilities.PolygonInRegion(pa, point);
            }
            else if (this.MyShapeType == ShapeType.ETriangle)
            {
                // Right triangle with its right angle at the bottom-left, mirrored through
                // NormalizeShape when the swap flags are set.
                Rectangle rect = NormalizeShape(this.Bound);
                ShapeEvent.ShiftRectangle(this, shiftValue, ref rect);
                PointF[] pa = new PointF[3];
                pa[0] = new Point(rect.X, rect.Y);
                pa[1] = new Point(rect.X + rect.Width, rect.Y + rect.Height);
                pa[2] = new Point(rect.X, rect.Y + rect.Height);
                return Utilities.PolygonInRegion(pa, point);
            }
            else if (this.MyShapeType == ShapeType.Rhombus)
            {
                // Diamond whose vertices are the midpoints of the four edges.
                Rectangle rect = NormalizeShape(this.Bound);
                ShapeEvent.ShiftRectangle(this, shiftValue, ref rect);
                int realX = rect.X;
                int realY = rect.Y;
                int realRight = rect.Right;
                int realBottom = rect.Bottom;
                int realWidth = rect.Width;
                int realHeight = rect.Height;
                PointF[] pa = new PointF[4];
                pa[0] = new PointF(realX + realWidth / 2, realY);
                pa[1] = new PointF(realRight, realY + realHeight / 2);
                pa[2] = new PointF(realX + realWidth / 2, realBottom);
                pa[3] = new PointF(realX, realY + realHeight / 2);
                return Utilities.PolygonInRegion(pa, point);
            }
            else if (this.MyShapeType == ShapeType.Star)
            {
                // The star uses only the width, so it fits a square whose top-left is the
                // rectangle's corner.
                Rectangle shapeRect = Utilities.GetNormalizedRectangle(this.Bound);
                ShapeEvent.ShiftRectangle(this, shiftValue, ref shapeRect);
                // Outer radius from integer division, so a width of 101 gives 50. The inner radius
                // is radius·cos72/cos36, about 0.382 of it. Example: width 100 gives an outer
                // radius of 50 and an inner length of about 19.1. The ten points alternate outer
                // and inner, starting at the top.
                float radius = shapeRect.Width / 2;
                float sin36 = (float)Math.Sin(Math.PI / 5);
                float sin72 = (float)Math.Sin((Math.PI / 5) * 2);
                float cos36 = (float)Math.Cos(Math.PI / 5);
                float cos72 = (float)Math.Cos((Math.PI / 5) * 2);
                float length = radius * cos72 / cos36;
                int centx = (int)Math.Ceiling(shapeRect.X + radius);
                int centy = (int)Math.Ceiling(shapeRect.Y + radius);
                PointF[] pa = new PointF[10];
                pa[0].X = centx;
                pa[0].Y = centy - radius;
                pa[1].X = centx + length * sin36;
                pa[1].Y = centy - length * cos36;
                pa[2].X = centx + radius * sin72;
                pa[2].Y = centy - radius * cos72;
                pa[3].X = centx + length * sin72;
                pa[3].Y = centy + length * cos72;
                pa[4].X = centx + radius * sin36;
                pa[4].Y = centy + radius * cos36;
                pa[5].X = centx;
                pa[5].Y = centy + length;
                pa[6].X = centx - radius * sin36;
                pa[6].Y = centy + radius * cos36;
                pa[7].X = centx - length * sin72;
                pa[7].Y = centy + length * cos72;
                pa[8].X = centx - radius * sin72;
                pa[8].Y = centy - radius * cos72;
                pa[9].X = centx - length * sin36;
                pa[9].Y = centy - length * cos36;
                return Utilities.PolygonInRegion(pa, point);
            }
            else if (this.MyShapeType == ShapeType.Pentagon)
            {
                Rectangle shapeRect = Utilities.GetNormalizedRectangle(this.Bound);
                ShapeEvent.ShiftRectangle(this, shiftValue, ref shapeRect);
                // The pentagon also uses only the width, for both axes and for the vertical
                // centre.
                int radiusMajor = shapeRect.Width;
                int radiusMinor = shapeRect.Width;
                float angle = 0.0f;
                PointF[] pa = new PointF[6];
                // Vertices at 72, 144, 216, 288 and 360 degrees, truncated to whole pixels around
                // the origin. Example: width 100 gives the first vertex (int)(50·cos72),
                // (int)(50·sin72) = (15,47).
                for (int i = 0; i < 5; ++i)
                {
                    angle += (float)(2 * Math.PI / 5);
                    pa[i] = new PointF((int)(radiusMajor / 2 * Math.Cos(angle)), (int)(radiusMinor / 2 * Math.Sin(angle)));
                }
                // A sixth point repeats the first to close the outline.
                pa[5] = pa[0];
                // Moves the points from the origin to the rectangle's centre, then turns them by a
                // fixed -18 degrees about the rectangle, the same as Draw.
                for (int i = 0; i < pa.Length; i++)
                {
                    pa[i].X += shapeRect.X + (shapeRect.Width / 2);
                    pa[i].Y += shapeRect.Y + (shapeRect.Width / 2);
                }
                pa = Utilities.RotatePoints(pa, shapeRect, -18);
                return Utilities.PolygonInRegion(pa, point);
            }
			return false;
		}
        /// <summary>
        /// Tests whether the shape touches a selection rectangle given in unrotated screen space.
        /// Unlike PointInObject, the outline itself is rotated by Rotation first. The Pentagon
        /// branch still turns only by its fixed -18 degrees.
        /// </summary>
        public virtual bool RectangleInObject(Rectangle selrect, Point shiftValue)
        {
            if (this.MyShapeType == ShapeType.Square || this.MyShapeType == ShapeType.Rectangle || this.MyShapeType == ShapeType.Table)
            {
                Rectangle r = NormalizeShape(this.Bound);
                ShapeEvent.ShiftRectangle(this, shiftValue, ref r);
                List<PointF> pl = new List<PointF>();
                pl.Add(new PointF(r.Left, r.Top));
                pl.Add(new PointF(r.Right, r.Top));
                pl.Add(new PointF(r.Right, r.Bottom));
                pl.Add(new PointF(r.Left, r.Bottom));
                PointF[] pa = pl.ToArray(); ;
                // The selection rectangle is not rotated, so the shape's corners are rotated into
                // screen orientation instead.
                pa = Utilities.RotatePoints(pa, r, this.Rotation);
                return Utilities.PolygonInRegion(pa, selrect);
            }
            else if (this.MyShapeType == ShapeType.Circle || this.MyShapeType == ShapeType.Ellipse)
            {
                Rectangle r = NormalizeShape(this.Bound);
                ShapeEvent.ShiftRectangle(this, shiftValue, ref r);
                List<PointF> pl = new List<PointF>();
                pl.Add(new PointF(r.Left, r.Top));
                pl.Add(new PointF(r.Right, r.Top));
                pl.Add(new PointF(r.Right, r.Bottom));
                pl.Add(new PointF(r.Left, r.Bottom));
                PointF[] pa = pl.ToArray();
                // The ellipse is taken between the first and third rotated corners. For rotated
                // shapes that only approximates the drawn ellipse.
                pa = Utilities.RotatePoints(pa, r, this.Rotation);
                RectangleF rr = Rectangle.Empty;
                rr.X = pa[0].X;
                rr.Y = pa[0].Y;
                rr.Width = pa[2].X - pa[0].X;
                rr.Height = pa[2].Y - pa[0].Y;
                return Utilities.CircleInRegion(rr, selrect);
            }
            else if (this.MyShapeType == ShapeType.Triangle)
            {
                Rectangle rect = NormalizeShape(this.Bound);
                ShapeEvent.ShiftRectangle(this, shiftValue, ref rect);
                PointF[] pa = new PointF[3];
                pa[0] = new Point(rect.X + rect.Width / 2, rect.Y);
                pa[1] = new Point(rect.X, rect.Y + rect.Height);
                pa[2] = new Point(rect.X + rect.Width, rect.Y + rect.Height);
                pa = Utilities.RotatePoints(pa, rect, this.Rotation);
                return Utilities.PolygonInRegion(pa, selrect);
            }
            else if (this.MyShapeType == ShapeType.ETriangle)
            {
                Rectangle rect = NormalizeShape(this.Bound);
                ShapeEvent.ShiftRectangle(this, shiftValue, ref rect);
                PointF[] pa = new PointF[3];
                pa[0] = new Point(rect.X, rect.Y);
                pa[1] = new Point(rect.X + rect.Width, rect.Y + rect.Height);
                pa[2] = new Point(rect.X, rect.Y + rect.Height);
                pa = Utilities.RotatePoints(pa, rect, this.Rotation);
                return Utilities.PolygonInRegion(pa, selrect);
            }
            else if (this.MyShapeType == ShapeType.Rhombus)
            {
                Rectangle rect = NormalizeShape(this.Bound);
                ShapeEvent.ShiftRectangle(this, shiftValue, ref rect);
                int realX = rect.X;
                int realY = rect.Y;
                int realRight = rect.Right;
                int realBottom = rect.Bottom;
                int realWidth = rect.Width;
                int realHeight = rect.Height;
                PointF[] pa = new PointF[4];
                pa[0] = new PointF(realX + realWidth / 2, realY);
                pa[1] = new PointF(realRight, realY + realHeight / 2);
                pa[2] = new PointF(realX + realWidth / 2, realBottom);
                pa[3] = new PointF(realX, realY + realHeight / 2);
                pa = Utilities.RotatePoints(pa, rect, this.Rotation);
                return Utilities.PolygonInRegion(pa, selrect);
            }
            else if (this.MyShapeType == ShapeType.Star)
            {
                Rectangle shapeRect = Utilities.GetNormalizedRectangle(this.Bound);
                ShapeEvent.ShiftRectangle(this, shiftValue, ref shapeRect);
                float radius = shapeRect.Width / 2;
                float sin36 = (float)Math.Sin(Math.PI / 5);
                float sin72 = (float)Math.Sin((Math.PI / 5) * 2);
                float cos36 = (float)Math.Cos(Math.PI / 5);
                float cos72 = (float)Math.Cos((Math.PI / 5) * 2);
                float length = radius * cos72 / cos36;
                int centx = (int)Math.Ceiling(shapeRect.X + radius);
                int centy = (int)Math.Ceiling(shapeRect.Y + radius);
                PointF[] pa = new PointF[10];
                pa[0].X = centx;
                pa[0].Y = centy - radius;
                pa[1].X = centx + length * sin36;
                pa[1].Y = centy - length * cos36;
                pa[2].X = centx + radius * sin72;
                pa[2].Y = centy - radius * cos72;
                pa[3].X = centx + length * sin72;
                pa[3].Y = centy + length * cos72;
                pa[4].X = centx + radius * sin36;
                pa[4].Y = centy + radius * cos36;
                pa[5].X = centx;
                pa[5].Y = centy + length;
                pa[6].X = centx - radius * sin36;
                pa[6].Y = centy + radius * cos36;
                pa[7].X = centx - length * sin72;
                pa[7].Y = centy + length * cos72;
                pa[8].X = centx - radius * sin72;
                pa[8].Y = centy - radius * cos72;
                pa[9].X = centx - length * sin36;
                pa[9].Y = centy - length * cos36;
                // Same ten star vertices as Draw, rotated into screen orientation before the
                // overlap test.
                pa = Utilities.RotatePoints(pa, shapeRect, this.Rotation);
                return Utilities.PolygonInRegion(pa, selrect);
            }
            else if (this.MyShapeType == ShapeType.Pentagon)
            {
                Rectangle shapeRect = Utilities.GetNormalizedRectangle(this.Bound);
                ShapeEvent.ShiftRectangle(this, shiftValue, ref shapeRect);
                int radiusMajor = shapeRect.Width;
                int radiusMinor = shapeRect.Width;
                float angle = 0.0f;
                PointF[] pa = new PointF[6];
                for (int i = 0; i < 5; ++i)
                {
                    angle += (float)(2 * Math.PI / 5);
                    pa[i] = new PointF((int)(radiusMajor / 2 * Math.Cos(angle)), (int)(radiusMinor / 2 * Math.Sin(angle)));
                }
                pa[5] = pa[0];
                for (int i = 0; i < pa.Length; i++)
                {
                    pa[i].X += shapeRect.X + (shapeRect.Width / 2);
                    pa[i].Y += shapeRect.Y + (shapeRect.Width / 2);
                }
                pa = Utilities.RotatePoints(pa, shapeRect, -18);
                return Utilities.PolygonInRegion(pa, selrect);
            }
            return false;
        }
        private bool m_Delete = false;
		/// <summary>
		/// The two stored corners behind Bound. They are kept in whatever order the setter
		/// received.
		/// </summary>
		private Point m_Start = new Point(0,0);
		private Point m_End = new Point(0,0);
		private bool m_IsSelected = false;
		private bool m_ShowBorder = false;
		/// <summary>
		/// Angle in degrees, as Matrix.RotateAt in Draw expects.
		/// </summary>
		private float m_currentRotation = 0;
		private float m_originalRotation = 0;
		private float m_startingRotation = 0.0f;
        /// <summary>
        /// Computes the rectangle that results from dragging a resize handle. The mouse point is
        /// rotated into the unrotated frame, and handle 1–8 (corners and edges clockwise from
        /// top-left) moves the matching edges. Any other handle leaves the edges as they were. The
        /// size limits come from CalcLimitSize.
        /// </summary>
        public virtual Rectangle GetRectangle(Point point, Rectangle rect, int handleNumber)
        {
            Rectangle r = rect;
			int x1 = r.Left;
			int y1 = r.Top;
			int x2 = r.Right;
			int y2 = r.Bottom;
			int width = x2 - x1;
			int height = y2 - y1;
			
            // Example: Bound (10,10) with size 100x50 has edges 10, 10, 110 and 60. If the rotated
            // point comes back as (150,80), handle 5 moves the right edge to 150 and the bottom
            // edge to 80, giving a proposed size of 140x70.
            PointF pf = Utilities.RotateMousePointer(point, CV.s_frmDrawSurface.ClientRectangle, r, this.Rotation);
            point = Point.Ceiling(pf);
			switch (handleNumber)
			{
				case 1:
					x1 = point.X;
					y1 = point.Y;
					break;
				case 2:
					y1 = point.Y;
					break;
				case 3:
					x2 = point.X;
					y1 = point.Y;
					break;
				case 4:
					x2 = point.X;
					break;
				case 5:
					x2 = point.X;
					y2 = point.Y;
					break;
				case 6:
					y2 = point.Y;
					break;
				case 7:
					x1 = point.X;
					y2 = point.Y;
					break;
				case 8:
					x1 = point.X;
					break;
			}
			int changeWidth = x2 - x1;
			int changeHeight = y2 - y1;
			return CalcLimitSize(width, height,x1,y1,changeWidth,changeHeight);
		}
        /// <summary>
        /// Checks a proposed resize where W and H are the old size and w and h the new size. A
        /// result of (0,0,1,1) means reject. Tables and Rectangles need at least 5 px per side.
        /// Other types keep their aspect ratio unless FreeRatio is set, and then need at least 40
        /// px.
        /// </summary>
        public Rectangle CalcLimitSize(int W, int H, int left, int top, int w, int h)
        {
            Rectangle r = Rectangle.Empty;
            double zoomVw = 0;
            // A negative size means the drag crossed the opposite edge, and it is rejected for
            // every type.
            if (w < 0 || h < 0)
                return new Rectangle(0, 0, 1, 1);
            if (this.MyShapeType == ShapeType.Table)
            {
                if (w < 5 || h < 5)
                    return new Rectangle(0, 0, 1, 1);
            }
            else if(this.MyShapeType == ShapeType.Rectangle)
            {
                if (w < 5 || h < 5)
                    return new Rectangle(0, 0, 1, 1);
            }
            else
            {
                try
                {
                    // Once the ratios differ by more than 0.7, FreeRatio stays true from then on.
                    // The current call still applies the ratio lock.
                    if (!FreeRatio)
                    {
                        double a, A;
                        if (W < H)
                        {
                            a = W * 1.0 / H;
                            A = w * 1.0 / h;
                        }
                        else
                        {
                            a = H * 1.0 / W;
                            A = h * 1.0 / w;
                        }
                        double zoom = Math.Abs(A - a);
                        if (zoom > 0.7)
                            FreeRatio = true;
                        // W / w is integer division, while H/h is floating point. Example: W =
                        // 100, H = 50, w = 120, h = 100 gives 0 against 0.5. The else branch then
                        // sets w to 100/0.5 = 200, keeping the 2:1 ratio at 200x100.
                        if ((W / w) > (zoomVw = (H * 1.0 / h)))
                        {
                            zoomVw = (W * 1.0 / w);
                            h = (int)(H / zoomVw);
                        }
                        else
                            w = (int)(W / zoomVw);
                    }
                }
                catch
                {
                    // A w of 0 makes the integer division throw, and FirstBound is returned
                    // instead of a resize.
                    return this.FirstBound;
                }
                if (w < 40 || h < 40)
                    return new Rectangle(0, 0, 1, 1);
            }
            r = new Rectangle(left, top, w, h);
            return r;
        }
        /// <summary>
        /// Finds the table cell under a point. The point is un-rotated about Bound, then each cell
        /// is scanned using the same layout as Draw's Table branch. It returns a dictionary with
        /// the shape, row, column, cell rectangle, text and text colour, or null for no hit. The
        /// cell text arrays must already exist.
        /// </summary>
        public Dictionary<string, object> HitGrid(Point pt)
        {
            Rectangle r = this.Bound;
            PointF[] pa = Utilities.RotatePoints(new PointF[] { pt }, r, -this.Rotation);
            pt = Point.Ceiling(pa[0]);
            Size gridSize = this.GridSize;
            int rows = gridSize.Height;
            int columns = this.GridSize.Width;
            // Matches Draw: the index i steps along X by Bound.Width / GridSize.Height, and j
            // steps along Y by Bound.Height / GridSize.Width. A grid size of 0 would divide by
            // zero.
            Size cellSize = new Size(r.Width / rows, r.Height / columns);
            Dictionary<string, object> d = null;
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    Point location = Point.Empty;
                    location.X = r.X + i * cellSize.Width;
                    location.Y = r.Y + j * cellSize.Height;
                    Rectangle currRect = new Rectangle(location, cellSize);
                    if (currRect.Contains(pt))
                    {
                        d = new Dictionary<string, object>();
                        d.Add("Shape", this);
                        d.Add("Row", i);
                        d.Add("Column", j);
                        d.Add("Grid", currRect);
                        d.Add("String", this.m_GridString[i][j]);
                        d.Add("StringColor", this.m_GridStringColor[i][j]);
                        break;
                    }
                }
                if (d != null)
                    break;
            }
            return d;
        }
        /// <summary>
        /// Uses the same cell scan as HitGrid, but colours the hit cell. It stores the colour and a
        /// new brush with the current alpha, then returns whether any cell was hit. The colour and
        /// brush arrays must already exist.
        /// </summary>
        public bool HitGridColor(Point pt, Color fill)
        {
            Rectangle r = this.Bound;
            PointF[] pa = Utilities.RotatePoints(new PointF[] { pt }, r, -this.Rotation);
            pt = Point.Ceiling(pa[0]);
            Size gridSize = this.GridSize;
            int rows = gridSize.Height;
            int columns = this.GridSize.Width;
            Size cellSize = new Size(r.Width / rows, r.Height / columns);
            int iaFuncBig = (int)(255 * Alpha);
            bool hit = false;
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    Point location = Point.Empty;
                    location.X = r.X + i * cellSize.Width;
                    location.Y = r.Y + j * cellSize.Height;
                    Rectangle currRect = new Rectangle(location, cellSize);
                    if (currRect.Contains(pt))
                    {
                        this.m_GridColor[i][j] = fill;
                        this.m_GridBrush[i][j] = new SolidBrush(System.Drawing.Color.FromArgb(iaFuncBig, fill));
                        hit = true;
                        break;
                    }
                }
                if (hit)
                    break;
            }
            return hit;
        }
		/// <summary>
		/// Script text run line by line by ExecuteCommandThread. A non-empty value, together with a
		/// Name, enables ShowExecuteIcon.
		/// </summary>
		private string m_ActionCommand;
        /// <summary>
        /// Renders the shape inside a GraphicsContainer, so the zoom, rotation and smoothing
        /// changes are undone by EndContainer. r is Bound offset by basePoint and the shift, and
        /// each type draws its outline from it. Button shapes add effect overlays, and a link icon
        /// can be painted at handle 7.
        /// </summary>
        public virtual void Draw(Graphics g, Point basePoint, Point shiftValue, bool DoRotation)
        {
            Rectangle r = this.Bound;
            Rectangle rr = ShapeEvent.GetResizePointRectangle(this, 7);
            r.X -= basePoint.X;
            r.Y -= basePoint.Y;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref r);
            // The transform is edited on a copy and assigned back. Everything between here and
            // EndContainer is drawn with it.
            GraphicsContainer containerState = g.BeginContainer();
            Matrix matrix = g.Transform;
            PointF cp = Point.Empty;
			if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
			{
                matrix.Scale(CV.DrawVar.CurrentBoard.Zoom.ZoomRate, CV.DrawVar.CurrentBoard.Zoom.ZoomRate);
                r.X = r.X + CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                r.Y = r.Y + CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
                rr.X = rr.X + CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                rr.Y = rr.Y + CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
                // matrix.Scale prepends, and the rotation below is appended after it, so the
                // rotation pivot has to be in already-scaled coordinates.
                cp = new PointF(r.X * CV.DrawVar.CurrentBoard.Zoom.ZoomRate + (r.Width * CV.DrawVar.CurrentBoard.Zoom.ZoomRate) / 2f, r.Y * CV.DrawVar.CurrentBoard.Zoom.ZoomRate + (r.Height * CV.DrawVar.CurrentBoard.Zoom.ZoomRate) / 2f);
			} else {
            	// Example: r at (10,20) with size 101x51 gives a centre of (60,45), because the
            	// half sizes use integer division.
            	cp = new PointF((float)r.X + ((float)(r.Width / 2)), (float)r.Y + ((float)(r.Height / 2)));
			}
            if (DoRotation)
                matrix.RotateAt((float)this.Rotation, cp, MatrixOrder.Append);
            g.Transform = matrix;
			// While DrawQuick is true the container keeps its default smoothing mode.
			if (this.DrawQuick==false)
				g.SmoothingMode = SmoothingMode.HighQuality;
			// Covers freshly constructed and deserialized shapes, whose pen has not been built
			// yet.
			if (this.DrawPen == null)
				this.UpdatePen();

			// NormalizeShape restores the drawn direction, so with swap flags set the end at
			// Right/Bottom lies before Location.
			if (this.MyShapeType == ShapeType.Line)
			{
				r = NormalizeShape(r);
				g.DrawLine(this.DrawPen, r.Location, new Point(r.Right, r.Bottom));
			}
            else if (this.MyShapeType == ShapeType.Table)
            {
                // CheckBrush must run first, because a new or cloned table may lack the colour or
                // brush arrays.
                r = Utilities.GetNormalizedRectangle(r);
                CheckBrush();
                int rows = this.GridSize.Height;
                int columns = this.GridSize.Width;
                // Example: a 200x100 Bound with GridSize 4x2 gives cells of 200/2 by 100/4 =
                // 100x25. The index i (0–1) steps across and j (0–3) steps down.
                Size cellSize = new Size(r.Width / rows, r.Height / columns);
                Brush currBrush = null;
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < columns; j++)
                    {
                        currBrush = this.DrawBrush;
                        // Cells without a colour use the shape's fill brush. A coloured cell whose
                        // cached brush is missing, for example after Clone, gets one created here
                        // with the current alpha.
                        if (this.m_GridColor[i][j] != Color.Empty)
                        {
                            if (this.m_GridBrush[i][j] == null)
                            {
                                int iaFuncBig = (int)(255 * Alpha);
                                this.m_GridBrush[i][j] = new SolidBrush(Color.FromArgb(iaFuncBig, this.m_GridColor[i][j]));
                            }
                            currBrush = this.m_GridBrush[i][j];
                        }
                        Point location = Point.Empty;
                        location.X = r.X + i * cellSize.Width;
                        location.Y = r.Y + j * cellSize.Height;
                        Rectangle currRect = new Rectangle(location, cellSize);
                        g.FillRectangle(currBrush, currRect);
                        g.DrawRectangle(this.DrawPen, currRect);
                        if (this.m_GridString != null)
                        {
                            string s = this.m_GridString[i][j];
                            Color sc = this.m_GridStringColor[i][j];
                            if (s != null && s.Length > 0)
                            {
                                Font f1 = new Font(FontFamily.GenericSerif, 15f);
                                SizeF sizeText;
                                // Picks a font between 5 and 200 points that fits the cell and
                                // reports the text size. That size is used to centre the text, and
                                // an empty text colour falls back to black.
                                Font f = Utilities.AppropriateFont(g, 5f, 200f, currRect.Size, s, f1, out sizeText);
                                PointF pt = new PointF(currRect.Left + (currRect.Width - sizeText.Width) / 2, currRect.Top + (currRect.Height - sizeText.Height) / 2);
                                if (sc == Color.Empty)
                                    sc = Color.Black;
                                using (SolidBrush sb = new SolidBrush(sc))
                                    g.DrawString(s, f, sb, pt);
                                // The helper may return f1 itself, so the font it returns is
                                // disposed separately only when it differs, and f1 is always
                                // disposed.
                                if (f != f1)
                                    f.Dispose();
                                f1.Dispose();
                            }
                        }
                    }
                }
            }
			else if (this.MyShapeType == ShapeType.Square)
			{
				r = NormalizeShape(r);
                // During interactive drawing the shorter side grows to the longer one, and the
                // result is written back to Bound. Example: 80x50 becomes 80x80.
                if (this.DrawQuick)
                {
                    if (r.Width > r.Height)
                    {
                        r.Height = r.Width;
                    }
                    else
                    {
                        r.Width = r.Height;
                    }
                    this.Bound = r;
                }
                // A button draws its own graphic only when LinkExamConfig_ShowGraphic is set.
                bool viewIt = true;
                if (this.IsButton == true)
                {
                    viewIt = this.LinkExamConfig_ShowGraphic;
                }
                if (viewIt == true)
                {
                    if (this.ShapeFillColor != Color.Empty)
                        g.FillRectangle(this.DrawBrush, r);
                    g.DrawRectangle(this.DrawPen, r);
                }
                // Button overlays: NormalStatus adds a black outline only when
                // LinkExamConfig_ShowButton is set. MoveEffect and DownEffect fill with different
                // CV.FontVar brushes and outline in white. The same pattern repeats in every
                // branch below.
                if (this.IsButton == true)
                {
                    if (this.ButtonEffect == ButtonEffectType.NormalStatus)
                    {
                        if(this.LinkExamConfig_ShowButton == true)
                            g.DrawRectangle(Pens.Black, r);
                    }
                    else if (this.ButtonEffect == ButtonEffectType.MoveEffect)
                    {
                        g.FillRectangle(CV.FontVar.Brushes_Black_Alpha75, r);
                        g.DrawRectangle(Pens.White, r);
                    }
                    else if (this.ButtonEffect == ButtonEffectType.DownEffect)
                    {
                        g.FillRectangle(CV.FontVar.Brushes_Black_Alpha128, r);
                        g.DrawRectangle(Pens.White, r);
                    }
                }
			}
			else if (this.MyShapeType == ShapeType.Rectangle)
			{
				r = Utilities.GetNormalizedRectangle(r);
                bool viewIt = true;
                if (this.IsButton == true)
                {
                    viewIt = this.LinkExamConfig_ShowGraphic;
                }
                if (viewIt == true)
                {
				    if (this.ShapeFillColor != Color.Empty)
                        g.FillRectangle(this.DrawBrush, r);
				    g.DrawRectangle(this.DrawPen, r);
                }
                if (this.IsButton == true)
                {
                    if (this.ButtonEffect == ButtonEffectType.NormalStatus)
                    {
                        if (this.LinkExamConfig_ShowButton == true)
                            g.DrawRectangle(Pens.Black, r);
                    }
                    else if (this.ButtonEffect == ButtonEffectType.MoveEffect)
                    {
                        g.FillRectangle(CV.FontVar.Brushes_Black_Alpha75, r);
                        g.DrawRectangle(Pens.White, r);
                    }
                    else if (this.ButtonEffect == ButtonEffectType.DownEffect)
                    {
                        g.FillRectangle(CV.FontVar.Brushes_Black_Alpha128, r);
                        g.DrawRectangle(Pens.White, r);
                    }
                }
			}
			else if (this.MyShapeType == ShapeType.Circle)
			{
				// Circles use GetNormalizedRectangle rather than NormalizeShape, so swap flags do
				// not affect them. The square fit below runs only when the graphic is shown.
				r = Utilities.GetNormalizedRectangle(r);
                bool viewIt = true;
                if (this.IsButton == true)
                {
                    viewIt = this.LinkExamConfig_ShowGraphic;
                }
                if (viewIt == true)
                {
                    if (this.DrawQuick)
                    {
						if (r.Width > r.Height) {
							r.Height = r.Width;
						} else {
							r.Width = r.Height;
						}
                        this.Bound = r;
                    }
					if (this.ShapeFillColor != Color.Empty)
                        g.FillEllipse(this.DrawBrush, r);
					g.DrawEllipse(this.DrawPen, r);
                }
                if (this.IsButton == true)
                {
                    if (this.ButtonEffect == ButtonEffectType.NormalStatus)
                    {
                        if (this.LinkExamConfig_ShowButton == true)
                            g.DrawEllipse(Pens.Black, r);
                    }
                    else if (this.ButtonEffect == ButtonEffectType.MoveEffect)
                    {
                        g.FillEllipse(CV.FontVar.Brushes_Black_Alpha75, r);
                        g.DrawEllipse(Pens.White, r);
                    }
                    else if (this.ButtonEffect == ButtonEffectType.DownEffect)
                    {
                        g.FillEllipse(CV.FontVar.Brushes_Black_Alpha128, r);
                        g.DrawEllipse(Pens.White, r);
                    }
                }
			}
			else if (this.MyShapeType == ShapeType.Ellipse)
			{
				// Ellipses go through NormalizeShape, so Flip and the swap flags do reach them.
				r = NormalizeShape(r);
                bool viewIt = true;
                if (this.IsButton == true)
                {
                    viewIt = this.LinkExamConfig_ShowGraphic;
                }
                if (viewIt == true)
                {
				    if (this.ShapeFillColor != Color.Empty)
                        g.FillEllipse(this.DrawBrush, r);
				    g.DrawEllipse(this.DrawPen, r);
                }
                if (this.IsButton == true)
                {
                    if (this.ButtonEffect == ButtonEffectType.NormalStatus)
                    {
                        if (this.LinkExamConfig_ShowButton == true)
                            g.DrawEllipse(Pens.Black, r);
                    }
                    else if (this.ButtonEffect == ButtonEffectType.MoveEffect)
                    {
                        g.FillEllipse(CV.FontVar.Brushes_Black_Alpha75, r);
                        g.DrawEllipse(Pens.White, r);
                    }
                    else if (this.ButtonEffect == ButtonEffectType.DownEffect)
                    {
                        g.FillEllipse(CV.FontVar.Brushes_Black_Alpha128, r);
                        g.DrawEllipse(Pens.White, r);
                    }
                }
			}
            else if (this.MyShapeType == ShapeType.Triangle)
            {
                // The apex sits at the top centre. A set SwapY gives a negative height, which puts
                // the apex at the bottom.
                r = NormalizeShape(r);
                Point[] pointArray = new Point[3];
                pointArray[0] = new Point(r.X + r.Width / 2, r.Y);
                pointArray[1] = new Point(r.X, r.Y + r.Height);
                pointArray[2] = new Point(r.X + r.Width, r.Y + r.Height);
                bool viewIt = true;
                if (this.IsButton == true)
                {
                    viewIt = this.LinkExamConfig_ShowGraphic;
                }
                if (viewIt == true)
                {
                    if (this.ShapeFillColor != Color.Empty)
                        g.FillPolygon(this.DrawBrush, pointArray);
                    g.DrawPolygon(this.DrawPen, pointArray);
                }
                if (this.IsButton == true)
                {
                    if (this.ButtonEffect == ButtonEffectType.NormalStatus)
                    {
                        if (this.LinkExamConfig_ShowButton == true)
                            g.DrawPolygon(Pens.Black, pointArray);
                    }
                    else if (this.ButtonEffect == ButtonEffectType.MoveEffect)
                    {
                        g.FillPolygon(CV.FontVar.Brushes_Black_Alpha75, pointArray);
                        g.DrawPolygon(Pens.White, pointArray);
                    }
                    else if (this.ButtonEffect == ButtonEffectType.DownEffect)
                    {
                        g.FillPolygon(CV.FontVar.Brushes_Black_Alpha128, pointArray);
                        g.DrawPolygon(Pens.White, pointArray);
                    }
                }
            }
            else if (this.MyShapeType == ShapeType.ETriangle)
            {
                // Right angle at the bottom-left by default. The swap flags mirror it, matching
                // AnalyzerShape's ETriangle orientation.
                r = NormalizeShape(r);
                Point[] pointArray = new Point[3];
                pointArray[0] = new Point(r.X, r.Y);
                pointArray[1] = new Point(r.X + r.Width, r.Y + r.Height);
                pointArray[2] = new Point(r.X, r.Y + r.Height);
                bool viewIt = true;
                if (this.IsButton == true)
                {
                    viewIt = this.LinkExamConfig_ShowGraphic;
                }
                if (viewIt == true)
                {
                    if (this.ShapeFillColor != Color.Empty)
                        g.FillPolygon(this.DrawBrush, pointArray);
                    g.DrawPolygon(this.DrawPen, pointArray);
                }
                if (this.IsButton == true)
                {
                    if (this.ButtonEffect == ButtonEffectType.NormalStatus)
                    {
                        if (this.LinkExamConfig_ShowButton == true)
                            g.DrawPolygon(Pens.Black, pointArray);
                    }
                    else if (this.ButtonEffect == ButtonEffectType.MoveEffect)
                    {
                        g.FillPolygon(CV.FontVar.Brushes_Black_Alpha75, pointArray);
                        g.DrawPolygon(Pens.White, pointArray);
                    }
                    else if (this.ButtonEffect == ButtonEffectType.DownEffect)
                    {
                        g.FillPolygon(CV.FontVar.Brushes_Black_Alpha128, pointArray);
                        g.DrawPolygon(Pens.White, pointArray);
                    }
                }
            }
			else if (this.MyShapeType == ShapeType.Rhombus)
			{
				// Rhombus vertices are the edge midpoints, computed with integer halves of the
				// width and height.
				r = NormalizeShape(r);
                int realX = r.X;
                int realY = r.Y;
                int realRight = r.Right;
                int realBottom = r.Bottom;
				int realWidth = r.Width;
				int realHeight = r.Height;
				PointF[] pa = new PointF[4];
				pa[0] = new PointF(realX + (realWidth / 2), realY);
				pa[1] = new PointF(realRight, realY + (realHeight / 2));
				pa[2] = new PointF(realX + (realWidth / 2), realBottom);
				pa[3] = new PointF(realX, realY + (realHeight / 2));
                bool viewIt = true;
                if (this.IsButton == true)
                {
                    viewIt = this.LinkExamConfig_ShowGraphic;
                }
                if (viewIt == true)
                {
				    if (this.ShapeFillColor != Color.Empty)
                        g.FillPolygon(this.DrawBrush, pa);
					g.DrawPolygon(this.DrawPen, pa);
                }
                if (this.IsButton == true)
                {
                    if (this.ButtonEffect == ButtonEffectType.NormalStatus)
                    {
                        if (this.LinkExamConfig_ShowButton == true)
                            g.DrawPolygon(Pens.Black, pa);
                    }
                    else if (this.ButtonEffect == ButtonEffectType.MoveEffect)
                    {
                        g.FillPolygon(CV.FontVar.Brushes_Black_Alpha75, pa);
                        g.DrawPolygon(Pens.White, pa);
                    }
                    else if (this.ButtonEffect == ButtonEffectType.DownEffect)
                    {
                        g.FillPolygon(CV.FontVar.Brushes_Black_Alpha128, pa);
                        g.DrawPolygon(Pens.White, pa);
                    }
                }
			}
			else if (this.MyShapeType == ShapeType.Star)
			{
				r = Utilities.GetNormalizedRectangle(r);
                // Star geometry uses only the width, so interactive drawing sets the height equal
                // to the width.
                if (this.DrawQuick)
                {
                    r.Height = r.Width;
                    this.Bound = r;
                }
                // Same vertex formulas as in PointInObject and RectangleInObject, which must stay
                // identical for hit testing to match what is drawn.
                float radius = r.Width / 2;
                float sin36 = (float)Math.Sin(Math.PI / 5);
                float sin72 = (float)Math.Sin((Math.PI / 5) * 2);
                float cos36 = (float)Math.Cos(Math.PI / 5);
                float cos72 = (float)Math.Cos((Math.PI / 5) * 2);
                float length = radius * cos72 / cos36;
                int centx = (int)Math.Ceiling(r.X + radius);
                int centy = (int)Math.Ceiling(r.Y + radius);
                PointF[] pa = new PointF[10];
                pa[0].X = centx;
                pa[0].Y = centy - radius;
                pa[1].X = centx + length * sin36;
                pa[1].Y = centy - length * cos36;
                pa[2].X = centx + radius * sin72;
                pa[2].Y = centy - radius * cos72;
                pa[3].X = centx + length * sin72;
                pa[3].Y = centy + length * cos72;
                pa[4].X = centx + radius * sin36;
                pa[4].Y = centy + radius * cos36;
                pa[5].X = centx;
                pa[5].Y = centy + length;
                pa[6].X = centx - radius * sin36;
                pa[6].Y = centy + radius * cos36;
                pa[7].X = centx - length * sin72;
                pa[7].Y = centy + length * cos72;
                pa[8].X = centx - radius * sin72;
                pa[8].Y = centy - radius * cos72;
                pa[9].X = centx - length * sin36;
                pa[9].Y = centy - length * cos36;
                bool viewIt = true;
                if (this.IsButton == true)
                {
                    viewIt = this.LinkExamConfig_ShowGraphic;
                }
                if (viewIt == true)
                {
                    if (this.ShapeFillColor != Color.Empty)
                        g.FillPolygon(this.DrawBrush, pa);
                    g.DrawPolygon(this.DrawPen, pa);
                }
                if (this.IsButton == true)
                {
                    if (this.ButtonEffect == ButtonEffectType.NormalStatus)
                    {
                        if (this.LinkExamConfig_ShowButton == true)
                            g.DrawPolygon(Pens.Black, pa);
                    }
                    else if (this.ButtonEffect == ButtonEffectType.MoveEffect)
                    {
                        g.FillPolygon(CV.FontVar.Brushes_Black_Alpha75, pa);
                        g.DrawPolygon(Pens.White, pa);
                    }
                    else if (this.ButtonEffect == ButtonEffectType.DownEffect)
                    {
                        g.FillPolygon(CV.FontVar.Brushes_Black_Alpha128, pa);
                        g.DrawPolygon(Pens.White, pa);
                    }
                }

			}
			else if (this.MyShapeType == ShapeType.Pentagon)
			{
				r = Utilities.GetNormalizedRectangle(r);
                // Same pentagon construction as the hit tests: a radius of width/2 on both axes,
                // centred by width, and turned -18 degrees.
                int radiusMajor = r.Width;
                int radiusMinor = r.Width;
                float angle = 0.0f;
                PointF[] pa = new PointF[6];
                for (int i = 0; i < 5; ++i)
                {
                    angle += (float)(2 * Math.PI / 5);
                    pa[i] = new PointF((int)(radiusMajor / 2 * Math.Cos(angle)), (int)(radiusMinor / 2 * Math.Sin(angle)));
                }
                pa[5] = pa[0];
                for (int i = 0; i < pa.Length; i++)
                {
                    pa[i].X += r.X + (r.Width / 2);
                    pa[i].Y += r.Y + (r.Width / 2);
                }
                pa = Utilities.RotatePoints(pa, r, -18);
                bool viewIt = true;
                if (this.IsButton == true)
                {
                    viewIt = this.LinkExamConfig_ShowGraphic;
                }
                if (viewIt == true)
                {
                    if (this.ShapeFillColor != Color.Empty)
                        g.FillPolygon(this.DrawBrush, pa);
                    g.DrawPolygon(this.DrawPen, pa);
                }
                if (this.IsButton == true)
                {
                    if (this.ButtonEffect == ButtonEffectType.NormalStatus)
                    {
                        if (this.LinkExamConfig_ShowButton == true)
                            g.DrawPolygon(Pens.Black, pa);
                    }
                    else if (this.ButtonEffect == ButtonEffectType.MoveEffect)
                    {
                        g.FillPolygon(CV.FontVar.Brushes_Black_Alpha75, pa);
                        g.DrawPolygon(Pens.White, pa);
                    }
                    else if (this.ButtonEffect == ButtonEffectType.DownEffect)
                    {
                        g.FillPolygon(CV.FontVar.Brushes_Black_Alpha128, pa);
                        g.DrawPolygon(Pens.White, pa);
                    }
                }
                // During interactive drawing Bound is refitted to the pentagon's drawn extents,
                // using vertices 2 and 4 for the horizontal span and vertex 1 for the height.
                if (this.DrawQuick)
                {
                    r.X = (int)pa[2].X;
                    r.Width = (int)pa[4].X - r.X;
                    r.Height = (int)pa[1].Y - r.Y;
                    this.Bound = r;
                }
			}
            else if (this.MyShapeType == ShapeType.Hexagon)
            {
                // Flat-topped hexagon sized from the height. The side is l = (H/2)/√3·2, the slant
                // offset is h = l·sin30 and the half-height is R = l·cos30. Example: H = 100 gives
                // l ≈ 57.74, h ≈ 28.87 and R = 50, for a width of about 115.47.
                r = Utilities.GetNormalizedRectangle(r);
                int dw = r.Height;
                float l = (float)(dw / 2 / 1.732050808 * 2);
                float h = (float)CalculateH(l);
                float R = (float)CalculateR(l);
                float xp = r.X + h;
                float yp = r.Y;
                PointF[] pa = new PointF[6];
                pa[0] = new PointF(xp, yp);
                pa[1] = new PointF(xp + l, yp);
                pa[2] = new PointF(xp + l + h, yp + R);
                pa[3] = new PointF(xp + l, yp + R + R);
                pa[4] = new PointF(xp, yp + R + R);
                pa[5] = new PointF(xp - h, yp + R);
                bool viewIt = true;
                if (this.IsButton == true)
                {
                    viewIt = this.LinkExamConfig_ShowGraphic;
                }
                if (viewIt == true)
                {
                    if (this.ShapeFillColor != Color.Empty)
                        g.FillPolygon(this.DrawBrush, pa);
                    g.DrawPolygon(this.DrawPen, pa);
                }
                // Unlike the other branches, the hexagon has no NormalStatus outline and shows
                // only the move and down overlays.
                if (this.IsButton == true)
                {
                    if (this.ButtonEffect == ButtonEffectType.MoveEffect)
                    {
                        g.FillPolygon(CV.FontVar.Brushes_Black_Alpha75, pa);
                        g.DrawPolygon(Pens.White, pa);
                    }
                    else if (this.ButtonEffect == ButtonEffectType.DownEffect)
                    {
                        g.FillPolygon(CV.FontVar.Brushes_Black_Alpha128, pa);
                        g.DrawPolygon(Pens.White, pa);
                    }
                }
                // During interactive drawing the width is set to ceil(l + 2h), for example 116 for
                // a height of 100, so Bound matches the hexagon.
                if (this.DrawQuick)
                {
                    r.Width = (int)Math.Ceiling(l + h + h);
                    this.Bound = r;
                }
            }
			// Only one icon is drawn, with the priority sound, then page, then script. It sits
			// 20x20 at handle 7's position and turns with the shape because it is drawn inside the
			// container.
			if (this.Link && this.LinkCorner)
			{
				if (this.LinkSound != null)
                    g.DrawImage(CImage.SoundIcon, new Rectangle(rr.X, rr.Y, 20, 20), new Rectangle(0, 0, CImage.SoundIcon.Width, CImage.SoundIcon.Height), GraphicsUnit.Pixel);
				else if (this.LinkPage != null)
					g.DrawImage(CImage.PageIcon, new Rectangle(rr.X, rr.Y,20,20),new Rectangle(0,0,CImage.PageIcon.Width,CImage.PageIcon.Height),GraphicsUnit.Pixel);
				else if (this.LinkScript != null)
                    g.DrawImage(CImage.ExecIcon, new Rectangle(rr.X, rr.Y, 20, 20), new Rectangle(0, 0, CImage.ExecIcon.Width, CImage.ExecIcon.Height), GraphicsUnit.Pixel);
			}
            g.EndContainer(containerState);
        }
        /// <summary>
        /// Horizontal offset of the hexagon's slanted vertices: side·sin30, which is half the side.
        /// </summary>
        public static double CalculateH(float side)
        {
            double hL = Math.Sin(DegreesToRadians(30)) * side;

            return hL;
        }

        /// <summary>
        /// Half the hexagon's height: side·cos30.
        /// </summary>
        public static double CalculateR(float side)
        {
            double rL = Math.Cos(DegreesToRadians(30)) * side;

            return rL;
        }

        public static double DegreesToRadians(double degrees)
        {
            return degrees * (Math.PI / 180);
        }
		/// <summary>
		/// Selection drawing is delegated to ShapeEvent, with the final argument set to true.
		/// </summary>
		public virtual void DrawSelected(Graphics g, Point shiftPoint)
		{
			ShapeEvent.DrawSelected(this,g,shiftPoint,true);
		}
		/// <summary>
		/// Does not release GDI objects. It stops any linked sound and marks the shape Deleted,
		/// which Recover can undo.
		/// </summary>
		public virtual void Dispose()
		{
            if (LinkSound != null)
                Utilities.StopSound(LinkSound);

			try
			{
				Deleted = true;
			}
			catch
			{
				
			}
		}
		public virtual void Recover()
		{
			try
			{
				Deleted = false;
			}
			catch
			{
			}
		}
        /// <summary>
        /// Deep copy through a BinaryFormatter round-trip. Serialized fields, including m_ID and
        /// m_MagneticParent, are copied, so the clone keeps the same ID. NonSerialized fields come
        /// back as type defaults, because deserialization skips field initializers, and are rebuilt
        /// lazily where shown.
        /// </summary>
        public object Clone()
        {
			BinaryFormatter binFormatter = new BinaryFormatter(null, 
				new StreamingContext(StreamingContextStates.Clone));
            MemoryStream memStream = new MemoryStream();
            binFormatter.Serialize(memStream, this);
			memStream.Position = 0;
			Object tmpObject = (Object)binFormatter.Deserialize(memStream);
            memStream.Close();
			return tmpObject;
		}

		/// <summary>
		/// Setting Alpha rebuilds the pen, fill brush and cell brushes immediately, so the value
		/// must stay between 0 and 1.
		/// </summary>
		public virtual float Alpha
		{
			get
			{
				return(this.m_alphavalue);
			}
			set
			{
				this.m_alphavalue = value;
                this.UpdatePen();
			}
		}
        /// <summary>
        /// The base shape never erases anything and reports false; RecoverEraser has nothing to
        /// undo.
        /// </summary>
        public bool DoEraser()
        {
            return false;
        }
        public void RecoverEraser()
        {
        }
		/// <summary>
		/// Deselecting also hides the border, while selecting leaves ShowBorder unchanged.
		/// </summary>
		public virtual bool Selected
		{
			get{return(this.m_IsSelected);}
			set
			{
				this.m_IsSelected = value;
				if (value == false)
				{
					this.ShowBorder = false;
				}
			}
		}
        /// <summary>
        /// Toggles SwapX for "FlipHorizontal" and SwapY for any other string, which must not be
        /// null. Bound keeps its extent. Because Bound is normalized, the swap runs only when the
        /// flag was false, so the flag simply inverts. Only shapes drawn through NormalizeShape
        /// show the change.
        /// </summary>
        public virtual void Flip(string type)
        {
            Rectangle r = this.Bound;
            int x1 = r.Left;
            int y1 = r.Top;
            int x2 = r.Right;
            int y2 = r.Bottom;
            if (type.Equals("FlipHorizontal"))
            {
                if (SwapX == false)
                {
                    int tmp = x1;
                    x1 = x2;
                    x2 = tmp;
                }
                if (x2 < x1)
                    SwapX = true;
                else
                    SwapX = false;
            }
            else
            {
                if (SwapY == false)
                {
                    int tmp = y1;
                    y1 = y2;
                    y2 = tmp;
                }
                if (y2 < y1)
                    SwapY = true;
                else
                    SwapY = false;
            }
            r = Rectangle.FromLTRB(x1, y1, x2, y2);
            r = Utilities.GetNormalizedRectangle(r);
            this.Bound = r;
        }
		public virtual bool ShowBorder
		{
			get{return(this.m_ShowBorder);}
			set{this.m_ShowBorder = value;}
		}
        /// <summary>
        /// True only when the shape has a Name and a non-empty ActionCommand. ExecuteCommand runs
        /// nothing otherwise.
        /// </summary>
        public bool ShowExecuteIcon
        {
            get
            {
                bool result = false;
                if (this.Name != null)
                    if (this.ActionCommand != null)
                        if (this.ActionCommand.Length > 0)
                            result = true;
                return result;
            }

        }
		/// <summary>
		/// Memory-image hooks that do nothing in the base shape. The getter returns null and
		/// MemoryStreamToDisk returns null.
		/// </summary>
		public virtual void SaveToMemoryStream()
		{
		}
		public virtual void DisposeMemoryStream()
		{
		}
		public virtual Bitmap MemoryImage
		{
			get
			{
				return(null);
			}
			set
			{
			}
		}
		public virtual string MemoryStreamToDisk()
		{
			return(null);
		}
		public virtual Point ShiftPoint
		{
			get
			{
				return(this.m_ShiftPoint);
			}
			set
			{
				this.m_ShiftPoint = value;
			}
		}
		public virtual float Rotation
		{
			get
			{
				return(this.m_currentRotation);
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
				return(this.m_beforeRotation);
			}
			set
			{
				this.m_beforeRotation = value;
			}
		}
		public virtual float OriginalRotation
		{
			get
			{
				return(this.m_originalRotation);
			}
			set
			{
				this.m_originalRotation = value;
			}
		}
		public virtual float StartingRotation
		{
			get {return(this.m_startingRotation);}
			set {this.m_startingRotation = value;}
		}
        public virtual int ResizePoint
        {
            get
            {
                return (this.m_ResizePoint);
            }
            set
            {
                this.m_ResizePoint = value;
            }
        }
		/// <summary>
		/// The getter rebuilds the rectangle from the stored corners, so a reversed drag reads back
		/// with a negative size. The setter stores Location and (Right, Bottom), which makes the
		/// pair round-trip unchanged.
		/// </summary>
		public virtual Rectangle Bound
		{
			set
			{
				Rectangle bound = this.Bound;

				this.m_Start = new Point(value.X,value.Y);
				this.m_End = new Point(value.Right,value.Bottom);
			}
			get
			{
				return(Rectangle.FromLTRB(this.m_Start.X, this.m_Start.Y, this.m_End.X, this.m_End.Y));
			}
		}
        /// <summary>
        /// Returned by CalcLimitSize when its ratio arithmetic throws.
        /// </summary>
        public virtual Rectangle FirstBound
        {
            get
            {
                return (m_firstBound);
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
                return (m_beforeBound);
            }
            set
            {
                m_beforeBound = value;
            }
        }
		public virtual bool CloneObject
		{
			get{return(this.m_Clone);}
			set{this.m_Clone = value;}
		}
        public virtual bool IsEraser
        {
            get
            {
                return (m_IsEraser);
            }
            set
            {
                m_IsEraser = value;
            }
        }
        /// <summary>
        /// Created on first read, so callers never see null.
        /// </summary>
        public virtual List<EraseRectangle> ErasePath
        {
            get
            {
                if (m_ErasePath == null)
                    m_ErasePath = new List<EraseRectangle>();
                return (m_ErasePath);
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
                return (m_LinkSound);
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
                return (m_LinkPage);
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
                return (m_LinkFunc);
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
                return (m_LinkScript);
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
                return (m_LinkCorner);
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
                return (m_Link);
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
                return (this.m_Name);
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
                return (this.m_IsMedia);
            }
            set
            {
                this.m_IsMedia = value;
            }
        }
        /// <summary>
        /// A new GUID string is assigned on first read and then kept. Because it is serialized,
        /// Clone copies it.
        /// </summary>
        public virtual string ID
        {
            get
            {
                if (this.m_ID == null)
                    this.m_ID = Utilities.NewGuid();
                return (this.m_ID);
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
                return (this.m_IsReadonly);
            }
            set
            {
                this.m_IsReadonly = value;
            }
        }
        /// <summary>
        /// The enum member's name, for example "ETriangle" or "Smart".
        /// </summary>
        public virtual string TypeName
        {
            get
            {
                return (this.MyShapeType.ToString());
            }
        }
        public virtual bool IsRunning
        {
            get
            {
                return (m_IsRunning);
            }
            set
            {
                m_IsRunning = value;
            }
        }
        public virtual bool LockInPlace
        {
            get
            {
                return (m_Locked);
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
                return (m_LockInRotate);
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
                return (m_LockWithoutIcon);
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
                return (m_Delete);
            }
            set
            {
                m_Delete = value;
            }
        }
        public virtual bool Magnetic
        {
            get
            {
                return (this.m_Magnetic);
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
                return (this.m_MagneticParent);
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
                return (this.m_RecoverPath);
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
				return(this.m_SourceFile);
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
                return (this.m_IsFlick);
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
                return (this.m_LinkExam);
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
                return (this.m_LinkExamConfig_Answer);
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
                return (this.m_LinkExamConfig_ShowButton);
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
                return (this.m_LinkExamConfig_ShowGraphic);
            }
            set
            {
                this.m_LinkExamConfig_ShowGraphic = value;
            }
        }
        /// <summary>
        /// Any non-null LinkExam turns the shape into a button. Draw then gates the graphic on
        /// LinkExamConfig_ShowGraphic and adds the effect overlays.
        /// </summary>
        public virtual bool IsButton
        {
            get
            {
                return (null == this.LinkExam ? false : true);
            }
        }
        public virtual ButtonEffectType ButtonEffect
        {
            get
            {
                return (m_ButtonEffect);
            }
            set
            {
                m_ButtonEffect = value;
            }
        }
        Point[] m_NewPoints;
        Point[] m_NewPoints2;

		[NonSerialized]
		private CParserVars m_parserVars;
		/// <summary>
		/// Created on first use with this shape as its argument. It is NonSerialized, so a clone
		/// gets a fresh CParserVars.
		/// </summary>
		public virtual CParserVars pv
		{
            get
            {
                if (m_parserVars == null)
                    m_parserVars = new CParserVars(this);
                return (m_parserVars);
            }
            set
            {
                m_parserVars = value;
            }
        }

        private bool m_ShowIcon = false;
        public virtual bool ShowIcon
        {
            get
            {
                return (m_ShowIcon);
            }
            set
            {
                m_ShowIcon = value;
            }
        }

        private bool m_Permanent = false;
        public virtual bool Permanent
        {
            get
            {
                return (m_Permanent);
            }
            set
            {
                m_Permanent = value;
            }
        }

        [NonSerialized]
        private Dictionary<string, CObjectAttr> m_states;
        /// <summary>
        /// Created on first read and excluded from serialization, so clones start with an empty
        /// dictionary.
        /// </summary>
        public virtual Dictionary<string, CObjectAttr> states
        {
            get
            {
                if (m_states == null)
                    m_states = new Dictionary<string, CObjectAttr>();
                return (m_states);
            }
            set
            {
                m_states = value;
            }
        }

        public virtual string Data
        {
            get
            {
                return (m_Data);
            }
            set
            {
                m_Data = value;
            }
        }
        public virtual string ActionCommand
        {
            get
            {
                return (m_ActionCommand);
            }
            set
            {
                m_ActionCommand = value;
            }
        }

        [NonSerialized]
        private bool m_FreeRatio;
        /// <summary>
        /// Latched by CalcLimitSize once a resize departs strongly from the original ratio. Clones
        /// start with ratio locking on again.
        /// </summary>
        public virtual bool FreeRatio
        {
            get
            {
                return (m_FreeRatio);
            }
            set
            {
                m_FreeRatio = value;
            }
        }
        /// <summary>
        /// Returns false only to refuse re-entry while a run is active and pv.staus is not
        /// interrupted. IsRunning is set before queueing, so a second call right after also
        /// refuses. Without a script nothing is queued and the result is still true.
        /// </summary>
        public bool ExecuteCommand()
        {
            bool result = true;
            if (this.ShowExecuteIcon)
            {
                if (this.IsRunning == true && pv.staus != state.interrupted)
                    return false;
                this.IsRunning = true;
                WaitCallback workItemDelegate = new WaitCallback(this.ExecuteCommandThread);
                // The script runs on a thread-pool thread. The "Thread1" state argument is not
                // read by ExecuteCommandThread.
                ThreadPool.QueueUserWorkItem(workItemDelegate, "Thread1");
            }
            return result;
        }
        /// <summary>
        /// Resets the parser's variable stores and rebuilds pv.MyShapes as a name-to-shape map of
        /// the current board. It then feeds each trimmed script line to pv.parseAction. Collected
        /// for and while blocks are replayed here. Any exception is shown in a message box, and
        /// IsRunning is cleared at the end either way.
        /// </summary>
        private void ExecuteCommandThread(Object status)
        {
            pv.Vars.Clear();
            pv.StrVars.Clear();
            pv.IntArray.Clear();
            pv.StrArray.Clear();
            pv.MyShapes.Clear();
            // Iterates over a snapshot array of the board's shape list. Deleted and unnamed shapes
            // are left out of the map.
            foreach (IObject io in CV.DrawVar.CurrentBoard.ShapeList.ToArray())
            {
                if (io.Deleted || io.Name == null)
                    continue;
                // A name that is already mapped is changed on the board shape itself, after a 100
                // ms pause, by appending a new GUID and a random number. Each map key then belongs
                // to one shape, but scripts cannot reach the renamed shape by its old name.
                if (pv.MyShapes.ContainsKey(io.Name))
                {
                    Thread.Sleep(100);
                    io.Name = io.Name + Utilities.NewGuid() +
						 new Random((int)DateTime.Now.Ticks + new Random().Next(10000))
								.Next(10000);
                }
                try
                {
                    if(!pv.MyShapes.ContainsKey(io.Name))
                        pv.MyShapes.Add(io.Name, io);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            try
            {
                this.IsRunning = true;
                // Lines are split on '\n' only. Trim removes a trailing '\r' and surrounding
                // spaces before parsing.
                string[] AL = this.ActionCommand.Split('\n');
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
                // Twenty script slots are allocated, but only the first 16 get lists; slots 16 to
                // 19 stay null.
                pv.script = new List<string>[20];
                for (int i = 0; i < 16; i++)
                {
                    pv.script[i] = new List<string>();
                }
                pv.actionListFor = new List<string>();
                pv.actionListWhile = new List<string>();
                pv.errorline = 0;
                foreach (String s in AL)
                {
                    string line = s.Trim();
                    // errorline keeps counting until pv.error is set, so it ends on the line
                    // number where parsing first failed.
                    if(!pv.error) pv.errorline++;
                    pv.parseAction(CV.DrawVar.CurrentBoard,line);
                    // When parseAction closes a for block, the collected actionListFor is replayed
                    // forStep - 1 more times, so a forStep of 3 gives 2 replays. The block list
                    // and flag are then cleared for the next loop.
                    if (pv.executeFor)
                    {
                        for (int i = 0; i < pv.forStep - 1; i++)
                        {
                            foreach (string lineFor in pv.actionListFor)
                            {
                                pv.parseAction(CV.DrawVar.CurrentBoard,lineFor.Trim());
                                // A while block that closes inside a for body is run to completion
                                // right there, before the next for line.
                                if (pv.executeWhile)
                                {
                                    // whileCond holds "condition,kind". The text "a<3,str"
                                    // evaluates "a<3" with checkCondStr, and any other kind uses
                                    // checkCond. Without a comma, arr[1] throws and the script
                                    // stops in the message box.
                                    string[] arr = pv.whileCond.Split(',');
                                    string result = arr[0].Trim();
                                    if (arr[1].Trim().Equals("str"))
                                        pv.whileResult = pv.checkCondStr(result);
                                    else
                                        pv.whileResult = pv.checkCond(result);
                                    // The condition is split and evaluated again after every pass,
                                    // with a 100 ms pause, so a condition that never turns false
                                    // keeps this pool thread looping.
                                    while (pv.whileResult)
                                    {
                                        foreach (string lineWhile in pv.actionListWhile)
                                        {
                                            pv.parseAction(CV.DrawVar.CurrentBoard,lineWhile.Trim());
                                        }
                                        arr = pv.whileCond.Split(',');
                                        result = arr[0].Trim();
                                        if (arr[1].Trim().Equals("str"))
                                            pv.whileResult = pv.checkCondStr(result);
                                        else
                                            pv.whileResult = pv.checkCond(result);
                                        System.Threading.Thread.Sleep(100);
                                    }
                                    pv.executeWhile = false;
                                    pv.actionListWhile.Clear();
                                }
                            }
                        }
                        pv.executeFor = false;
                        pv.actionListFor.Clear();
                    }	// for, while flag check
                    // A top-level while block is run the same way once parseAction reports it
                    // closed.
                    if (pv.executeWhile)
                    {
                        string[] arr = pv.whileCond.Split(',');
                        string result = arr[0].Trim();
                        if (arr[1].Trim().Equals("str"))
                            pv.whileResult = pv.checkCondStr(result);
                        else
                            pv.whileResult = pv.checkCond(result);
                        while (pv.whileResult)
                        {
                            foreach (string line1 in pv.actionListWhile)
                            {
                                pv.parseAction(CV.DrawVar.CurrentBoard,line1.Trim());
                            }
                            arr = pv.whileCond.Split(',');
                            result = arr[0].Trim();
                            if (arr[1].Trim().Equals("str"))
                                pv.whileResult = pv.checkCondStr(result);
                            else
                                pv.whileResult = pv.checkCond(result);
                            System.Threading.Thread.Sleep(100);
                        }
                        pv.executeWhile = false;
                        pv.actionListWhile.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                // The message box is raised from the pool thread with the full exception text.
                MessageBox.Show(ex.ToString());
            }
            // Cleared on both success and failure, so ExecuteCommand accepts the next run.
            this.IsRunning = false;
        }
    }
}
