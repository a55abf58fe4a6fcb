/*
 * Holds one drawable canvas object: a bitmap, which may be rendered text or a plain image, with
 * its RTF and EMF sources, a rectangle kept as two corner points, rotation, transparency, link
 * icons and an attached script. Draw renders the bitmap through a rotation and zoom transform on
 * the current board. HitTest maps a mouse position to a handle number or the body. GetRectangle
 * feeds CalcLimitSize to resize the box while keeping its aspect ratio. Clone deep-copies through
 * binary serialization, so fields marked NonSerialized come back at their defaults. ExecuteCommand
 * runs ActionCommand line by line on a thread-pool thread through the shared CParserVars instance.
 */
using System;
using System.IO;
using System.Drawing;
using System.Threading;
using ZenraNor;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// Text inforamtion include string, fontname, style, size and backgroud image
    /// </summary>
    [Serializable]
    public class CTextBox : IObject, ICloneable
    {
        #region Member Variables
        /// <summary>
        /// The bitmap that Draw paints, Flip mirrors and MemoryImage copies; Dispose sets it to
        /// null.
        /// </summary>
        private Bitmap m_Image;
        private bool m_AutoSize;
        private string m_TextRTF;
        private string m_EMFFile;
        private float m_EMFFactor;
        private Size m_EMFSize;
        private Size m_BMPSize;
        private string m_TextMessage;
        private Font m_TextFont;
        private HorizontalAlignment m_TextAlign;
        /// <summary>
        /// Default text colour, so a new object draws black until ForeColor is set.
        /// </summary>
        private Color m_ForeColor = Color.Black;
        /// <summary>
        /// Holds the EMF file's bytes between SaveToMemoryStream and MemoryStreamToDisk; it is the
        /// field behind the MemoryStream property.
        /// </summary>
        private System.IO.MemoryStream m_EMFMemory1;
        private Point m_ShiftPoint;
        /// <summary>
        /// NonSerialized, so clones and reloaded objects start with 0 here.
        /// </summary>
        [NonSerialized]
        private float m_beforeRotation;
        private bool m_Locked;
        private bool m_LockInRotate;
        private bool m_LockWithoutIcon;
        private bool m_Clone;
        private bool m_IsEraser;
        private List<EraseRectangle> m_ErasePath;
        private string m_LinkFunc;

        private string m_Name;
        private bool m_IsMedia;
        private string m_ID;
        private bool m_IsReadonly;
        private bool m_IsRunning;
        /// <summary>
        /// Starts at -1, the same value HitTest returns for "no hit".
        /// </summary>
        private int m_ExecScriptLine = -1;
        private bool m_Magnetic;
        private IObject m_MagneticParent;
        private string m_RecoverPath;
        [NonSerialized]
        private string m_SourceFile;
        private bool m_IsFlick;

        private string m_LinkExam;
        private string m_LinkExamConfig_Answer;
        private bool m_LinkExamConfig_ShowButton;
        private bool m_LinkExamConfig_ShowGraphic;
        /// <summary>
        /// NonSerialized, so a clone resets the button effect to the enum's default.
        /// </summary>
        [NonSerialized]
        private ButtonEffectType m_ButtonEffect;

        private string m_LinkSound;
        private string m_LinkPage;
        private string m_LinkScript;
        private bool m_Link;
        /// <summary>
        /// Defaults to true, so a linked object shows its corner icon and link handle unless this
        /// is turned off.
        /// </summary>
        private bool m_LinkCorner = true;

        private bool m_Delete;

        /// <summary>
        /// m_Start and m_End are the two drag corners in any order; Bound normalises them into a
        /// rectangle.
        /// </summary>
        private Point m_Start;
        private Point m_End;

        private bool m_IsSelected;

        private bool m_ShowBorder;
        /// <summary>
        /// 1.0 is fully opaque; Draw clamps values above 1 and blends only when the value differs
        /// from 1.
        /// </summary>
        private float m_alphavalue = 1.0f;
        /// <summary>
        /// -1 is the default, matching HitTest's "no hit" result.
        /// </summary>
        private int m_ResizePoint = -1;
        /// <summary>
        /// Empty until set; CalcLimitSize falls back to it when its arithmetic throws.
        /// </summary>
        private Rectangle m_firstBound = Rectangle.Empty;
        private Rectangle m_beforeBound = Rectangle.Empty;

        private float m_currentRotation;
        private float m_originalRotation;
        private float m_startingRotation;

        /// <summary>
        /// Created lazily by pv and not serialized, so each clone builds its own parser state.
        /// </summary>
        [NonSerialized]
        private CParserVars m_parserVars;
        private bool m_ShowIcon;
        private bool m_Permanent;
        /// <summary>
        /// Lazily created by states and not serialized, so a clone starts with an empty dictionary.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, CObjectAttr> m_states;
        private string m_Data = "";
        private string m_ActionCommand;

        /// <summary>
        /// NonSerialized, so every clone starts with ratio locking on until CalcLimitSize meets a
        /// large enough aspect change.
        /// </summary>
        [NonSerialized]
        private bool m_FreeRatio;
        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor for CText class
        /// </summary>
        public CTextBox() { }

        /// <summary>
        /// This constructor is used for CImageObject, Image Only
        /// </summary>
        /// <param name="img"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public CTextBox(Bitmap img, Point start, Point end)
        {
            // Start and End may be any two opposite corners, because Bound sorts them.
            this.m_Image = img;
            this.m_Start = start;
            this.m_End = end;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// EMF file
        /// </summary>
        public string EMFFile
        {
            set { m_EMFFile = value; }
            get { return m_EMFFile; }
        }

        /// <summary>
        /// factor of EMF file of text
        /// </summary>
        public float EMFFactor
        {
            set { m_EMFFactor = value; }
            get { return m_EMFFactor; }
        }

        /// <summary>
        /// size of EMF file of text
        /// </summary>
        public Size EMFSize
        {
            set { m_EMFSize = value; }
            get { return m_EMFSize; }
        }

        /// <summary>
        /// Reference size used by CalcTextFontSize whenever TextRTF is set.
        /// </summary>
        public Size BMPSize
        {
            set { m_BMPSize = value; }
            get { return m_BMPSize; }
        }

        /// <summary>
        /// RTF string of text
        /// </summary>
        public string TextRTF
        {
            set { m_TextRTF = value; }
            get { return m_TextRTF; }
        }
        public bool AutoSize
        {
            set { m_AutoSize = value; }
            get { return m_AutoSize; }
        }

        /// <summary>
        /// Message string of text
        /// </summary>
        public string TextMessage
        {
            set { m_TextMessage = value; }
            get { return m_TextMessage; }
        }

        /// <summary>
        /// Font variable of text
        /// </summary>
        public Font TextFont
        {
            set { m_TextFont = value; }
            get { return m_TextFont; }
        }

        /// <summary>
        /// image variable of text
        /// </summary>
        public Bitmap Image
        {
            set { m_Image = value; }
            get { return m_Image; }
        }

        /// <summary>
        /// alignement variable of text
        /// </summary>
        public HorizontalAlignment TextAlign
        {
            set { m_TextAlign = value; }
            get { return (m_TextAlign); }
        }

        /// <summary>
        /// foreColor variable of text
        /// </summary>
        public Color ForeColor
        {
            set { m_ForeColor = value; }
            get { return (m_ForeColor); }
        }
        #endregion

        /// <summary>
        /// Returns the larger of the two scale factors between the current Bound and a reference
        /// size. The reference is BMPSize when TextRTF is set, otherwise the Image size, otherwise
        /// Bound itself, which gives 1. Example: Bound 300x100 with BMPSize 150x100 gives 2.0
        /// across and 1.0 down, so the result is 2.0. The division is in float, so a zero reference
        /// side gives Infinity, or NaN if the bound side is also zero, instead of throwing.
        /// </summary>
        public float CalcTextFontSize()
        {
            float result = 1.0f;
            int width = 0;
            int height = 0;
            if (this.TextRTF != null)
            {
                width = this.BMPSize.Width;
                height = this.BMPSize.Height;
            }
            else if (this.Image != null)
            {
                width = this.Image.Width;
                height = this.Image.Height;
            }
            else
            {
                width = this.Bound.Width;
                height = this.Bound.Height;
            }
            float wFloat = 1f * this.Bound.Size.Width / (1f * width);
            float hFloat = 1f * this.Bound.Size.Height / (1f * height);
            if (wFloat > hFloat)
            {
                result = wFloat;
            }
            else
            {
                result = hFloat;
            }
            return result;
        }

        /// <summary>
        /// Lets ShapeEvent perform the shared setup for a new object.
        /// </summary>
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
        /// Returns the number of the grabbed handle, 0 for a hit inside the body, or -1 for a miss.
        /// In zoom mode the point is first mapped back to board coordinates: it is divided by
        /// ZoomRate and TotalPoint is subtracted, the inverse of what Draw applies. For a rotated
        /// object the point is then rotated into the object's unrotated frame, so axis-aligned
        /// rectangles can be tested.
        /// </summary>
        public virtual int HitTest(Point point, Point shiftValue, MouseButtons args)
        {
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                point.X = (int)(point.X / CV.DrawVar.CurrentBoard.Zoom.ZoomRate) - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                point.Y = (int)(point.Y / CV.DrawVar.CurrentBoard.Zoom.ZoomRate) - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
            }
            Rectangle bound = this.Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref bound);
            // The unrotated bound is passed to RotateMousePointer, so the point and the handle
            // rectangles below share one frame.
            if (this.Rotation != 0)
            {
                Point rpoint = Point.Ceiling(Utilities.RotateMousePointer(point, CV.s_frmDrawSurface.ClientRectangle, bound, this.Rotation));
                point = rpoint;
            }
            if (this.Selected)
            {
                // Counts down from 9, so where handle areas overlap the higher number wins. Only
                // handle 3, handle 9 (unless rotation is locked or the object has a magnetic
                // parent), handle 7 (when the link corner is shown) and handle 5 (when the object
                // is not an eraser) are tested.
                for (int i = 9; i >= 1; i--)
                {
                    if (i == 3 || (i == 9 && this.LockInRotate == false && this.MagneticParent == null) || (i == 7 && this.Link == true && this.LinkCorner == true) || (this.IsEraser == false && i == 5))
                    {
                        Rectangle r = ShapeEvent.GetResizePointRectangle(this, i);
                        ShapeEvent.ShiftRectangle(this, shiftValue, ref r);
                        if (i == 9)
                        {
                            r.X = r.X - 10;
                        }
                        // Enlarges the handle area by 20 pixels in each direction so it is easier
                        // to hit. Only handle 9 also moves left by 10; the others grow up by 10
                        // and extend to the right.
                        r.Y = r.Y - 10; r.Width = r.Width + 20; r.Height = r.Height + 20;
                        if (r.Contains(point) == true)
                        {
                            return i;//selected handle(resize, rotate, etc)
                        }
                    }
                }
            }
            else
            {
                // An unselected object can still be hit on its link corner, handle 7, so its link
                // can be clicked without selecting it first.
                Rectangle linkRect = ShapeEvent.GetResizePointRectangle(this, 7);
                ShapeEvent.ShiftRectangle(this, shiftValue, ref linkRect);
                linkRect.X = linkRect.X - 10; linkRect.Y = linkRect.Y - 10; linkRect.Width = linkRect.Width + 20; linkRect.Height = linkRect.Height + 20;
                if (linkRect.Contains(point) == true && this.Link == true && this.LinkCorner == true)
                {
                    return 7;
                }
            }
            // The body test uses the point after the rotation above, because PointInObject only
            // checks the unrotated bound.
            if (PointInObject(point, shiftValue) == true)
            {
                return 0; //image or text in object
            }
            return -1;//image or text outof object
        }

        /// <summary>
        /// Tests the point against the shifted, unrotated bound. Callers are expected to pass a
        /// point already mapped for zoom and rotation, as HitTest does.
        /// </summary>
        public virtual bool PointInObject(Point point, Point shiftValue)
        {
            Rectangle bound = this.Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref bound);
            return bound.Contains(point);
        }

        /// <summary>
        /// Any overlap with the rectangle counts, not only full containment, so a selection box
        /// that touches the object selects it.
        /// </summary>
        public virtual bool RectangleInObject(Rectangle rect, Point shiftValue)
        {
            Rectangle bound = this.Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref bound);
            return bound.IntersectsWith(rect);
        }

        /// <summary>
        /// Computes the new bound while a handle is dragged. The mouse is first rotated into the
        /// object's unrotated frame. The handle then decides which edges follow it: 1 top-left, 2
        /// top, 3 top-right, 4 right, 5 bottom-right, 6 bottom, 7 bottom-left, 8 left. Any other
        /// number leaves the edges where they were. W and H keep the old size, so CalcLimitSize can
        /// keep the proportions.
        /// </summary>
        public virtual Rectangle GetRectangle(Point point, Rectangle rect, int handleNumber)
        {
            Rectangle ori = rect;
            int left = ori.Left;
            int top = ori.Top;
            int right = ori.Right;
            int bottom = ori.Bottom;

            int W = right - left;
            int H = bottom - top;
            Point rpoint = Point.Ceiling(Utilities.RotateMousePointer(point, CV.s_frmDrawSurface.ClientRectangle, ori, this.Rotation));
            point = rpoint;
            switch (handleNumber)
            {
                case 1:
                    left = (int)point.X;
                    top = (int)point.Y;
                    break;
                case 2:
                    top = (int)point.Y;
                    break;
                case 3:
                    right = (int)point.X;
                    top = (int)point.Y;
                    break;
                case 4:
                    right = (int)point.X;
                    break;
                case 5:
                    right = (int)point.X;
                    bottom = (int)point.Y;
                    break;
                case 6:
                    bottom = (int)point.Y;
                    break;
                case 7:
                    left = (int)point.X;
                    bottom = (int)point.Y;
                    break;
                case 8:
                    left = (int)point.X;
                    break;
            }
            // Dragging past the opposite edge makes w or h negative, and CalcLimitSize then
            // returns a 1x1 rectangle.
            int w = right - left;
            int h = bottom - top;
            return CalcLimitSize(W, H, left, top, w, h);
        }
        /// <summary>
        /// Turns a proposed size w x h into the returned rectangle at (left, top). A negative size,
        /// or a side under 10 after adjustment, yields Rectangle(0, 0, 1, 1), which callers get in
        /// place of a real bound.
        /// </summary>
        public Rectangle CalcLimitSize(int W, int H, int left, int top, int w, int h)
        {
            Rectangle result = Rectangle.Empty;
            double rrr = 0.0;
            if (w < 0 || h < 0)
            {
                return new Rectangle(0, 0, 1, 1);
            }
            try
            {
                // While the ratio is locked, the proposed size is scaled to the original W:H
                // proportions. Example: W=200, H=100, w=100, h=80 gives a1=0.5 and a2=0.8, a
                // difference of 0.3. W / w in integer arithmetic is 2, which is greater than
                // 100/80 = 1.25, so rrr becomes 2.0 and h becomes 50. The result is 100x50.
                if (this.FreeRatio == false)
                {
                    double a1, a2;
                    if (W < H)
                    {
                        a1 = 1.0 * W / H;
                        a2 = 1.0 * w / h;
                    }
                    else
                    {
                        a1 = 1.0 * H / W;
                        a2 = 1.0 * h / w;
                    }
                    double r = Math.Abs(a2 - a1);
                    // An aspect change of more than 0.7 unlocks the ratio for later calls. This
                    // call still applies the proportional fit below.
                    if (r > 0.7)
                    {
                        this.FreeRatio = true;
                    }
                    // W / w is integer division, so w equal to 0 throws here and the catch returns
                    // FirstBound.
                    if (W / w > (rrr = 1.0 * H / h))
                    {
                        rrr = 1.0 * W / w;
                        h = (int)(1.0 * H / rrr);
                    }
                    else
                    {
                        w = (int)(1.0 * W / rrr);
                    }
                }
            }
            catch
            {
                return this.FirstBound;
            }
            // A side under 10 pixels is treated as too small and collapses to the 1x1 marker
            // rectangle.
            if (w < 10 || h < 10)
            {
                return new Rectangle(0, 0, 1, 1);
            }
            result = new Rectangle(left, top, w, h);
            return result;
        }

        /// <summary>
        /// Paints the bitmap into Bound, offset by basePoint and the shift value, with zoom,
        /// rotation about the centre, and optional transparency. It ends with the link-type icon in
        /// the corner. All transform changes happen inside a graphics container, which is ended at
        /// the close, so the caller's Graphics state is restored.
        /// </summary>
        public virtual void Draw(Graphics g, Point basePoint, Point shiftValue, bool DoRotation)
        {
            Rectangle rect = this.Bound;
            // The link icon is placed from the handle 7 rectangle, which is taken without the
            // basePoint offset applied to rect.
            Rectangle noneRotationRect = ShapeEvent.GetResizePointRectangle(this, 7);//noneRotationRect don't has shift value
            rect.X -= basePoint.X;
            rect.Y -= basePoint.Y;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref rect);
            ShapeEvent.ShiftRectangle(this, shiftValue, ref noneRotationRect);

            System.Drawing.Drawing2D.GraphicsContainer container = g.BeginContainer();
            System.Drawing.Drawing2D.Matrix matrix = g.Transform;
            PointF basePf = Point.Empty;
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                // Scaling comes first and the rotation is appended after it, so the rotation pivot
                // must be given in scaled coordinates. Hence basePf multiplies the offset rect by
                // ZoomRate.
                matrix.Scale(CV.DrawVar.CurrentBoard.Zoom.ZoomRate, CV.DrawVar.CurrentBoard.Zoom.ZoomRate);
                rect.X += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                rect.Y += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
                noneRotationRect.X += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                noneRotationRect.Y += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
                basePf = new PointF(rect.X * CV.DrawVar.CurrentBoard.Zoom.ZoomRate + rect.Width * CV.DrawVar.CurrentBoard.Zoom.ZoomRate / 2f, rect.Y * CV.DrawVar.CurrentBoard.Zoom.ZoomRate + rect.Height * CV.DrawVar.CurrentBoard.Zoom.ZoomRate / 2f);
            }
            else
            {
                // Integer halving, so the pivot may sit up to half a pixel left of or above the
                // exact centre.
                basePf = new PointF(rect.X + (rect.Width / 2), rect.Y + (rect.Height / 2));
            }
            matrix.RotateAt(this.Rotation, basePf, System.Drawing.Drawing2D.MatrixOrder.Append);
            g.Transform = matrix;

            // Clamps stored alpha above 1 back to 1, which writes the clamp into the object.
            if (this.Alpha > 1.0f)
            {
                this.Alpha = 1.0f;
            }
            //draw object using alpha blend
            if (this.Alpha != 1.0f)
            {
                // Identity colour matrix except that the alpha channel is multiplied by Alpha.
                // Example: 0.5 draws every pixel at half its own opacity.
                float[][] ptsArray ={ 
                    new float[]{1, 0, 0, 0, 0},
                    new float[]{0, 1, 0, 0, 0},
                    new float[]{0, 0, 1, 0, 0},
                    new float[]{0, 0, 0, this.Alpha, 0},
                    new float[]{0, 0, 0, 0, 1}};

                System.Drawing.Imaging.ColorMatrix clrMatrix = new System.Drawing.Imaging.ColorMatrix(ptsArray);
                System.Drawing.Imaging.ImageAttributes imgAttributes = new System.Drawing.Imaging.ImageAttributes();
                imgAttributes.SetColorMatrix(clrMatrix, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
                g.DrawImage(this.Image, rect, 0, 0, this.Image.Width, this.Image.Height, System.Drawing.GraphicsUnit.Pixel, imgAttributes);
            }
            else//draw object normaly
            {
                try
                {
                    // Any drawing error on this path is swallowed, so the object is simply not
                    // painted.
                    g.DrawImage(this.Image, rect.X, rect.Y, rect.Width, rect.Height);
                }
                catch
                {
                }
            }

            //Draw Sound mark on corner
            if (Link == true && LinkCorner == true)
            {
                // Only one icon is drawn. Sound takes priority over page, and page over script.
                if (LinkSound != null)
                {
                    g.DrawImage(CImage.SoundIcon, new Rectangle(noneRotationRect.X, noneRotationRect.Y, 20, 20), new Rectangle(0, 0, CImage.SoundIcon.Width, CImage.SoundIcon.Height), GraphicsUnit.Pixel);
                }
                else if (LinkPage != null)
                {
                    g.DrawImage(CImage.PageIcon, new Rectangle(noneRotationRect.X, noneRotationRect.Y, 20, 20), new Rectangle(0, 0, CImage.PageIcon.Width, CImage.PageIcon.Height), GraphicsUnit.Pixel);
                }
                else if (LinkScript != null)
                {
                    g.DrawImage(CImage.ExecIcon, new Rectangle(noneRotationRect.X, noneRotationRect.Y, 20, 20), new Rectangle(0, 0, CImage.ExecIcon.Width, CImage.ExecIcon.Height), GraphicsUnit.Pixel);
                }
            }

            g.EndContainer(container);

        }

        /// <summary>
        /// Selection handles and border are drawn entirely by ShapeEvent.
        /// </summary>
        public virtual void DrawSelected(Graphics g, Point shiftPoint)
        {
            ShapeEvent.DrawSelected(this, g, shiftPoint, true);
            return;
        }

        /// <summary>
        /// Stop the linked sound and dispose Image variable.
        /// </summary>
        public virtual void Dispose()
        {
            if (this.LinkSound != null)
            {
                Utilities.StopSound(this.LinkSound);
            }
            try
            {
                this.Image.Dispose();
            }
            catch
            {

            }
            this.Deleted = true;
            this.m_Image = null;
        }

        /// <summary>
        /// Restore the object after it was added into the undo Queue
        /// </summary>
        public virtual void Recover()
        {
            try
            {
                this.Deleted = false;
                CV.s_frmTextSurface.UpdateShape(this, true);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// clone a CTextBox class
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binFormatter =
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter(null,
                new System.Runtime.Serialization.StreamingContext(System.Runtime.Serialization.StreamingContextStates.Clone));
            MemoryStream mStream = new MemoryStream();
            binFormatter.Serialize(mStream, this);

            // The stream must be rewound, or Deserialize would start reading at its end.
            mStream.Position = 0;
            object objResult = binFormatter.Deserialize(mStream);
            mStream.Close();
            return objResult;
        }

        /// <summary>
        /// Always reports that no erasing took place.
        /// </summary>
        public bool DoEraser()
        {
            return false;
        }

        public void RecoverEraser()
        {
        }

        /// <summary>
        /// "FlipHorizontal" mirrors left to right. Any other string applies Rotate180FlipX, which
        /// equals a vertical mirror. The bitmap is changed in place and Bound is left unchanged.
        /// </summary>
        public virtual void Flip(string type)
        {
            if (type.Equals("FlipHorizontal"))
            {
                Image.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
            }
            else
            {
                Image.RotateFlip(RotateFlipType.Rotate180FlipX);
            }
        }
        #region Execute Command

        /// <summary>
        /// True if the object has a name and an action command
        /// </summary>
        public bool ShowExecuteIcon
        {
            // Requires a non-null Name and a non-empty ActionCommand. An unnamed object never runs
            // its script.
            get
            {
                bool result = false;
                if (this.Name != null && this.ActionCommand != null && this.ActionCommand.Length > 0)
                {
                    result = true;
                }

                return result;
            }
        }

        /// <summary>
        /// Starts the script on a thread-pool thread and returns without waiting. It returns false
        /// only when a run is already in progress and the parser state is not interrupted. It
        /// returns true when nothing runs because there is no command. IsRunning is set before
        /// queuing, so a second quick call is refused before the worker starts.
        /// </summary>
        public bool ExecuteCommand()
        {
            bool result = true;

            if (ShowExecuteIcon)
            {
                if (this.IsRunning && this.pv.staus != state.interrupted)//Script is executing and didn't interpute
                {
                    return false;
                }
                this.IsRunning = true;
                WaitCallback callbackMessage = new WaitCallback(ExecuteCommandThread);
                ThreadPool.QueueUserWorkItem(callbackMessage, "Thread1");
            }
            return result;
        }

        /// <summary>
        /// Builds the name-to-shape map for the script, resets the parser's control-flow state,
        /// then feeds each trimmed line of ActionCommand to pv.parseAction. After each line it runs
        /// any loop the parser has marked ready. Errors are shown in a message box, and IsRunning
        /// is cleared in every case.
        /// </summary>
        private void ExecuteCommandThread(object status)
        {
            pv.Vars.Clear();
            pv.StrVars.Clear();
            pv.IntArray.Clear();
            pv.StrArray.Clear();
            pv.MyShapes.Clear();

            // Iterates a ToArray snapshot, so changes made to the board's list by other threads
            // during the loop do not break the enumeration.
            foreach (IObject io in CV.DrawVar.CurrentBoard.ShapeList.ToArray())
            {
                if (io.Deleted == false && io.Name != null)
                {
                    // A second live shape with a name already in the map is renamed permanently by
                    // appending a GUID and a random number. The script then reaches it only by
                    // that new name.
                    if (pv.MyShapes.ContainsKey(io.Name))
                    {
                        // The 50 ms pause changes DateTime.Now.Ticks, which seeds the Random,
                        // between successive renames.
                        System.Threading.Thread.Sleep(50);
                        io.Name += Utilities.NewGuid() + new Random((int)DateTime.Now.Ticks + new Random().Next(10000)).Next(10000).ToString();
                    }
                    try
                    {
                        if (!pv.MyShapes.ContainsKey(io.Name))
                        {
                            pv.MyShapes.Add(io.Name, io);
                        }
                    }
                    catch (Exception ee) { Console.WriteLine(ee.Message); }
                }
            }

            try
            {
                IsRunning = true;

                string[] lines = this.ActionCommand.Split('\n');
                this.pv.ActionCommandSleepSecond = 0;

                this.pv.tweenMode = false;

                pv.ifMode = false;
                pv.ifResult = false;

                pv.forMode = false;
                pv.executeFor = false;

                pv.whileMode = false;
                pv.whileResult = false;
                pv.executeWhile = false;

                pv.step = 0; //for tag "if" ,support less than 16 levele nested if-else
                pv.forStep = 0;//for task "for" will not support nested for-loop.  
                pv.scnt = 0;//state of if

                // Allocates 20 lists, of which the loop creates the first 16.
                pv.script = new List<string>[20]; // script for if...else... statement support  less than 16 level nested If-else
                for (int i = 0; i < 16; i += 1)
                {
                    pv.script[i] = new List<string>();
                }

                pv.actionListFor = new List<string>();

                pv.actionListWhile = new List<string>();

                pv.errorline = 0;
                // errorline counts lines read until pv.error is set. It then stops advancing and
                // keeps the number of the failing line.
                foreach (string line in lines)
                {
                    string currentLine = line.Trim();
                    if (!pv.error)
                    {
                        pv.errorline += 1;
                    }
                    pv.parseAction(CV.DrawVar.CurrentBoard, currentLine);

                    // When the parser signals a completed for block, the collected body is
                    // replayed forStep - 1 times. Any while block finished inside that body runs
                    // in place. The body list is then cleared for the next loop.
                    if (pv.executeFor)
                    {
                        for (int j = 0; j < pv.forStep - 1; j += 1)
                        {
                            foreach (string actionLine in pv.actionListFor)
                            {
                                pv.parseAction(CV.DrawVar.CurrentBoard, actionLine.Trim());

                                if (pv.executeWhile)
                                {
                                    // whileCond holds "condition,kind". A kind of "str" selects
                                    // checkCondStr, and anything else selects checkCond. A value
                                    // without a comma makes index 1 throw, which ends up in the
                                    // outer catch.
                                    string[] whileCondTemp = pv.whileCond.Split(',');
                                    string whileCondTemp1 = whileCondTemp[0].Trim();
                                    if (whileCondTemp[1].Trim().Equals("str"))
                                    {
                                        pv.whileResult = pv.checkCondStr(whileCondTemp1);
                                    }
                                    else
                                    {
                                        pv.whileResult = pv.checkCond(whileCondTemp1);
                                    }
                                    while (pv.whileResult)
                                    {
                                        foreach (string actionLine1 in pv.actionListWhile)
                                        {
                                            pv.parseAction(CV.DrawVar.CurrentBoard, actionLine1.Trim());
                                        }
                                        whileCondTemp = pv.whileCond.Split(',');
                                        whileCondTemp1 = whileCondTemp[0].Trim();
                                        if (whileCondTemp[1].Trim().Equals("str"))
                                        {
                                            pv.whileResult = pv.checkCondStr(whileCondTemp1);
                                        }
                                        else
                                        {
                                            pv.whileResult = pv.checkCond(whileCondTemp1);
                                        }
                                        // The 100 ms pause between iterations keeps the loop from
                                        // spinning, so changes it makes can be seen while it runs.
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

                    // Handles a while block completed on a top-level line. The condition is
                    // evaluated before the first pass, so a false condition runs the body zero
                    // times. The body list is cleared afterwards.
                    if (pv.executeWhile)
                    {
                        string[] whileCondTemp = pv.whileCond.Split(',');
                        string whileCondTemp1 = whileCondTemp[0].Trim();
                        if (whileCondTemp[1].Trim().Equals("str"))
                        {
                            pv.whileResult = pv.checkCondStr(whileCondTemp1);
                        }
                        else
                        {
                            pv.whileResult = pv.checkCond(whileCondTemp1);
                        }
                        while (pv.whileResult)
                        {
                            foreach (string actionLine1 in pv.actionListWhile)
                            {
                                pv.parseAction(CV.DrawVar.CurrentBoard, actionLine1.Trim());
                            }
                            whileCondTemp = pv.whileCond.Split(',');
                            whileCondTemp1 = whileCondTemp[0].Trim();
                            if (whileCondTemp[1].Trim().Equals("str"))
                            {
                                pv.whileResult = pv.checkCondStr(whileCondTemp1);
                            }
                            else
                            {
                                pv.whileResult = pv.checkCond(whileCondTemp1);
                            }
                            System.Threading.Thread.Sleep(100);
                        }
                        pv.executeWhile = false;
                        pv.actionListWhile.Clear();
                    }
                }


            }
            catch (Exception ee)
            {

                // Shown from the worker thread, not the UI thread.
                MessageBox.Show(ee.ToString());
            }
            finally
            {
                IsRunning = false;
            }
        }

        #endregion

        /// <summary>
        /// Each read returns a new copy of the bitmap, which the caller owns. Assignments are
        /// ignored, and a null Image makes the read throw.
        /// </summary>
        public virtual Bitmap MemoryImage
        {
            set { }
            get { return (Bitmap)m_Image.Clone(); }
        }

        public MemoryStream MemoryStream
        {
            set { m_EMFMemory1 = value; }
            get { return m_EMFMemory1; }
        }
        /// <summary>
        /// Reads the whole EMF file into a new MemoryStream. If the file is missing, or any error
        /// occurs, the previous stream stays in place.
        /// </summary>
        public virtual void SaveToMemoryStream()
        {
            try//save Metafile of image into MemoryStream
            {
                if (EMFFile != null && File.Exists(EMFFile))
                {
                    FileStream emf = File.OpenRead(EMFFile);
                    byte[] bt = new byte[emf.Length];
                    emf.Read(bt, 0, bt.Length);
                    emf.Close();
                    MemoryStream = new MemoryStream(bt);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Writes the held EMF bytes to a new uniquely named file in the system temp folder and
        /// points EMFFile at it. CreateNew throws if that name already exists. The stream must be
        /// filled first, for example by SaveToMemoryStream. The return value is always null.
        /// </summary>
        public virtual string MemoryStreamToDisk()
        {
            if (this.EMFFile != null)
            {
                string emfPath = CV.RuntimeVar.SystemTempPath + "\\" + "CTextBox" + Utilities.NewGuid() + Path.GetExtension(this.EMFFile);
                FileStream fs1 = new FileStream(emfPath, FileMode.CreateNew);
                byte[] c1 = this.MemoryStream.ToArray();
                fs1.Write(c1, 0, c1.Length);
                fs1.Close();
                this.EMFFile = emfPath;
            }
            return null;
        }

        /// <summary>
        /// Disposal errors are ignored, and the property always ends up null.
        /// </summary>
        public virtual void DisposeMemoryStream()
        {
            try
            {
                if (MemoryStream != null)//Dispose MemoryStream
                {
                    MemoryStream.Dispose();
                }
            }
            catch { }
            MemoryStream = null;
        }

        public virtual Point ShiftPoint
        {
            set { m_ShiftPoint = value; }
            get { return m_ShiftPoint; }
        }

        public virtual bool Selected
        {
            // Deselecting also hides the border. Selecting leaves ShowBorder unchanged.
            set
            {
                m_IsSelected = value;
                if (value == false)
                {
                    this.ShowBorder = false;
                }
            }
            get
            {
                return (m_IsSelected);
            }
        }

        public virtual bool ShowBorder
        {
            set { m_ShowBorder = value; }
            get { return m_ShowBorder; }
        }

        public virtual float Rotation
        {
            set { m_currentRotation = value; }
            get { return m_currentRotation; }
        }

        public virtual float BeforeRotation
        {
            set { m_beforeRotation = value; }
            get { return (m_beforeRotation); }
        }

        public virtual float Alpha
        {
            set { m_alphavalue = value; }
            get { return m_alphavalue; }
        }

        public virtual float OriginalRotation
        {
            set { m_originalRotation = value; }
            get { return m_originalRotation; }
        }

        public virtual float StartingRotation
        {
            set { m_startingRotation = value; }
            get { return m_startingRotation; }
        }

        public virtual int ResizePoint
        {
            set { m_ResizePoint = value; }
            get { return m_ResizePoint; }
        }

        /// <summary>
        /// The setter stores the top-left corner in Start and the bottom-right corner in End. The
        /// getter sorts the two corners, so the width and height are never negative. Example: Start
        /// (50,80) and End (10,20) give Rectangle(10, 20, 40, 60).
        /// </summary>
        public virtual Rectangle Bound
        {
            set
            {
                m_Start.X = value.X; m_Start.Y = value.Y;
                m_End.X = value.Right; m_End.Y = value.Bottom;
            }
            get
            {
                int left = (m_Start.X < m_End.X) ? m_Start.X : m_End.X;
                int top = (m_Start.Y < m_End.Y) ? m_Start.Y : m_End.Y;
                int right = (m_Start.X < m_End.X) ? m_End.X : m_Start.X;
                int bottom = (m_Start.Y < m_End.Y) ? m_End.Y : m_Start.Y;
                return Rectangle.FromLTRB(left, top, right, bottom);
            }
        }

        /// <summary>
        /// Bound of object is first Draw.
        /// </summary>
        public virtual Rectangle FirstBound
        {
            set { m_firstBound = value; }
            get { return m_firstBound; }
        }

        public virtual Rectangle BeforeBound
        {
            set { m_beforeBound = value; }
            get { return m_beforeBound; }
        }

        public virtual bool LockInPlace
        {
            set { m_Locked = value; }
            get { return m_Locked; }
        }

        public virtual bool LockInRotate
        {
            set { m_LockInRotate = value; }
            get { return m_LockInRotate; }
        }

        public virtual bool LockWithoutIcon
        {
            set { m_LockWithoutIcon = value; }
            get { return m_LockWithoutIcon; }
        }

        public virtual bool Deleted
        {
            set { m_Delete = value; }
            get { return m_Delete; }
        }

        public virtual bool CloneObject
        {
            set { m_Clone = value; }
            get { return m_Clone; }
        }

        public virtual bool IsEraser
        {
            set { m_IsEraser = value; }
            get { return m_IsEraser; }
        }

        public virtual List<EraseRectangle> ErasePath
        {
            // Created on first read, so callers never get null.
            get { if (m_ErasePath == null) m_ErasePath = new List<EraseRectangle>(); return m_ErasePath; }
            set { m_ErasePath = value; }
        }

        public virtual string LinkSound
        {
            set { m_LinkSound = value; }
            get { return m_LinkSound; }
        }

        public virtual string LinkPage
        {
            set { m_LinkPage = value; }
            get { return m_LinkPage; }
        }

        public virtual string LinkFunc
        {
            set { m_LinkFunc = value; }
            get { return m_LinkFunc; }
        }

        public virtual string LinkScript
        {
            set { m_LinkScript = value; }
            get { return m_LinkScript; }
        }

        public virtual bool LinkCorner
        {
            set { m_LinkCorner = value; }
            get { return m_LinkCorner; }
        }

        public virtual bool Link
        {
            set { m_Link = value; }
            get { return m_Link; }
        }
        public virtual string Name
        {
            set
            {
                m_Name = value;
            }
            get { return m_Name; }
        }

        public virtual bool IsMedia
        {
            set { m_IsMedia = value; }
            get { return m_IsMedia; }
        }

        public virtual string ID
        {
            set { m_ID = value; }
            get
            {
                // A missing ID is created on first read and then stays fixed. Clones keep it
                // because m_ID is serialized.
                if (m_ID == null)
                    m_ID = Utilities.NewGuid();
                return m_ID;
            }
        }

        public virtual bool IsReadonly
        {
            set { m_IsReadonly = value; }
            get { return m_IsReadonly; }
        }

        /// <summary>
        /// Always "Text", even when the object was built from a plain image.
        /// </summary>
        public virtual string TypeName
        {
            get { return ("Text"); }
        }

        public virtual bool IsRunning
        {
            set { m_IsRunning = value; }
            get { return m_IsRunning; }
        }

        public virtual int ExecScriptLine
        {
            set { m_ExecScriptLine = value; }
            get { return m_ExecScriptLine; }
        }

        public virtual bool Magnetic
        {
            set { m_Magnetic = value; }
            get { return m_Magnetic; }
        }

        public virtual IObject MagneticParent
        {
            set { m_MagneticParent = value; }
            get { return m_MagneticParent; }
        }

        public virtual string RecoverPath
        {
            set { m_RecoverPath = value; }
            get { return m_RecoverPath; }
        }
        public virtual string SourceFile
        {
            set { m_SourceFile = value; }
            get { return m_SourceFile; }
        }

        public virtual bool IsFlick
        {
            set { m_IsFlick = value; }
            get { return m_IsFlick; }
        }

        public virtual string LinkExam
        {
            set { m_LinkExam = value; }
            get { return m_LinkExam; }
        }
        public virtual string LinkExamConfig_Answer
        {
            set { m_LinkExamConfig_Answer = value; }
            get { return m_LinkExamConfig_Answer; }
        }
        public virtual bool LinkExamConfig_ShowButton
        {
            set { m_LinkExamConfig_ShowButton = value; }
            get { return m_LinkExamConfig_ShowButton; }
        }
        public virtual bool LinkExamConfig_ShowGraphic
        {
            set { m_LinkExamConfig_ShowGraphic = value; }
            get { return m_LinkExamConfig_ShowGraphic; }
        }
        /// <summary>
        /// True whenever any LinkExam value is set, including an empty string.
        /// </summary>
        public virtual bool IsButton
        {
            get
            {
                return !(null == this.m_LinkExam);
            }
        }
        public virtual ButtonEffectType ButtonEffect
        {
            set { m_ButtonEffect = value; }
            get { return m_ButtonEffect; }
        }

        
        /// <summary>
        /// Created on first read and tied to this object. Being NonSerialized, each clone gets its
        /// own fresh parser state.
        /// </summary>
        public virtual CParserVars pv
        {
            set { m_parserVars = value; }
            get { if (m_parserVars == null) m_parserVars = new CParserVars(this); return m_parserVars; }
        }
        
        public virtual bool ShowIcon
        {
            set
            {

                m_ShowIcon = value;
            }
            get
            {
                return (m_ShowIcon);
            }
        }

        public virtual bool Permanent
        {
            set
            {
                m_Permanent = value;
            }
            get
            {
                return (m_Permanent);
            }
        }

        /// <summary>
        /// Created on first read, so callers can add entries without a null check.
        /// </summary>
        public virtual Dictionary<string, CObjectAttr> states
        {
            set
            {
                m_states = value;
            }
            get
            {
                if (m_states == null)
                {
                    m_states = new Dictionary<string, CObjectAttr>();
                }
                return m_states;
            }
        }

        public virtual string Data
        {
            set
            {
                m_Data = value;
            }
            get
            {
                return m_Data;
            }
        }

        public virtual string ActionCommand
        {
            set
            {
                m_ActionCommand = value;
            }
            get
            {
                return m_ActionCommand;
            }
        }

        /// <summary>
        /// Only CalcLimitSize sets this to true by itself, once a resize changes the aspect ratio
        /// by more than 0.7.
        /// </summary>
        public virtual bool FreeRatio
        {
            set
            {
                m_FreeRatio = value;
            }
            get
            {
                return m_FreeRatio;
            }
        }
    }
}
