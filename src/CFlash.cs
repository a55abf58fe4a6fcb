/*
 * Represents a Flash or FLV media item placed on the drawing board between two corner points, and
 * keeps its geometry, link settings and playback state. Hit testing, resizing and drawing all
 * start from the normalized Bound, shift it by the caller's offset through ShapeEvent, and undo
 * zoom and rotation on the mouse point before testing. Playback is a local play/pause flag that is
 * pushed to the attached FlashSurfaceForm as the "videoState" variable, so that form must be set
 * before any playback call. ExecuteCommand runs the ActionCommand text line by line on a
 * thread-pool thread through the lazily created parser state pv, and replays any for and while
 * bodies that the parser collects. Clone makes a deep copy through a BinaryFormatter round trip,
 * so fields marked NonSerialized come back at their defaults in the copy.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using ZenraNor.zhtw;



namespace ZenraNor
{
    /// <summary>
    /// Clone depends on this attribute, because it serializes the whole object. Every field not
    /// marked NonSerialized, including the Bitmap, the MemoryStream and the magnetic parent object,
    /// is part of that copy, so each of their types must also be serializable.
    /// </summary>
    [Serializable]
    public class CFlash : IObject, ICloneable
    {
        public const int FLASHPLAYERWIDTH = 420;
        public const int FLASHPLAYERHEIGHT = 420;
        /// <summary>
        /// Set to true by GoPlay and false by GoPause, and toggled by PlayFLV. The player is never
        /// queried, so this flag alone decides which icon ExecuteIcon shows.
        /// </summary>
        private bool m_FlashDoPlay;
        /// <summary>
        /// This size, scale and shift value and the ones after it start at -1 and keep that value
        /// until something assigns them through their properties.
        /// </summary>
        private double m_FlashRealWidth = -1;
        private double m_FlashRealHeight = -1;
        private double m_FlashTrueWidth = -1;
        private double m_FlashTrueHeight = -1;
        private double m_FlashScaleWidth = -1;
        private double m_FlashScaleHeight = -1;
        private double m_FlashShiftX = -1;
        private double m_FlashShiftY = -1;
        private double m_FlashShiftWidth = -1;
        private double m_FlashShiftHeight = -1;
        /// <summary>
        /// Not serialized, so a clone or a deserialized copy has no surface form. GoPlay, GoPause,
        /// PlayFLV and SetVariable dereference it directly and throw until it is assigned again.
        /// </summary>
        [NonSerialized()] private frmMediaFlashSurface m_FlashSurfaceForm;
        [NonSerialized()] private Stream m_FlashStream;
        private string m_FlashPath;
        private bool m_IsMedia = true;
        private int m_ExecScriptLine = -1;
        private Bitmap m_MovieImage;
        private MemoryStream m_MovieStream;
        private Point m_ShiftPoint;

        /// <summary>
        /// Not serialized, so it resets to 0 in a clone, while the other rotation fields are
        /// copied.
        /// </summary>
        [NonSerialized()]
        private float m_beforeRotation;

        private bool m_Locked;
        private bool m_LockInRotate;
        private bool m_LockWithoutIcon;
        private bool m_Clone;
        private bool m_IsEraser;
        /// <summary>
        /// Left null here; the ErasePath getter creates the list the first time it is read.
        /// </summary>
        private List<EraseRectangle> m_ErasePath;
        private String m_LinkFunc;

        #region Members of IObject

        private string m_Name;
        private string m_ID;
        private bool m_IsReadonly;
        private bool m_IsRunning = false;
        private bool m_Magnetic = false;
        private IObject m_MagneticParent;
        private string m_RecoverPath;
        [NonSerialized()] private string m_SourceFile;
        private bool m_IsFlick = false;

        // for link exam
        private string m_LinkExam;
        private string m_LinkExamConfig_Answer;
        private bool m_LinkExamConfig_ShowButton;
        private bool m_LinkExamConfig_ShowGraphic;

        /// <summary>
        /// Not serialized, so a clone starts with the enum's default value.
        /// </summary>
        [NonSerialized()] private ButtonEffectType m_ButtonEffect;

        /// <summary>
        /// Starts true. Together with Link, it decides whether the link icon is drawn and whether
        /// handle 7 can be hit.
        /// </summary>
        private bool m_LinkCorner = true;
        private string m_LinkSound;
        private string m_LinkPage;
        private string m_LinkScript;
        #endregion

        private bool m_Link;
        private bool m_Delete;
        private Point m_Start;
        private Point m_End;
        private bool m_IsSelected;
        private bool m_ShowBorder;

        private float m_alphavalue = 255;
        private float m_currentRotation;
        private float m_originalRotation;
        private float m_startingRotation;
        /// <summary>
        /// Starts at -1, the same value HitTest returns when nothing is hit.
        /// </summary>
        private int m_ResizePoint = -1;
        /// <summary>
        /// CalcLimitSize returns this rectangle when its ratio arithmetic throws, so until it is
        /// assigned that fallback is an empty rectangle.
        /// </summary>
        private Rectangle m_firstBound = Rectangle.Empty;
        private Rectangle m_beforeBound = Rectangle.Empty;

        /// <summary>
        /// Not serialized. The pv getter rebuilds it for this object on demand, so each clone gets
        /// fresh parser state.
        /// </summary>
        [NonSerialized()] private CParserVars m_parserVars;

        // 링크 아이콘 및 실행커맨드 buddies
        #region Members of IObject2

        private bool m_ShowIcon;
        private string m_ActionCommandIcon;

        #endregion

        // 영구도형
        #region Members of IObject3

        private bool m_Permanent;

        #endregion

        // QnA 2006-9-18
        #region Members of IObject4

        [NonSerialized()] private Dictionary<string, CObjectAttr> m_states;

        private string m_ActionCommand;

        #endregion

        private bool m_NoPlayer;
        /// <summary>
        /// Not serialized, so it reads false after Clone, whatever the source object held.
        /// </summary>
        [NonSerialized()] private bool m_FreeRatio;
        /// <summary>
        /// Starts as an empty string, so Data returns non-null unless null is assigned to it
        /// explicitly.
        /// </summary>
        private string m_Data = "";

        public virtual string Data
        {
            // OBJECT_DATA_STRING in objects
            get { return m_Data; }
            set { m_Data = value; }
        }

        public CFlash()
        {
        }

        /// <summary>
        /// The two corners may be given in any order, because Bound sorts them into left, top,
        /// right and bottom.
        /// </summary>
        public CFlash(string flashpath, Point start, Point end)
        {
            this.m_FlashPath = flashpath;
            this.m_Start = start;
            this.m_End = end;
        }

        public frmMediaFlashSurface FlashSurfaceForm
        {
            get { return m_FlashSurfaceForm; }
            set { m_FlashSurfaceForm = value; }
        }

        public Stream FlashStream
        {
            get { return m_FlashStream; }
            set { m_FlashStream = value; }
        }

        /// <summary>
        /// The extension check ignores case: "clip.FLV" gives true and "clip.swf" gives false.
        /// FlashPath must be set before this is read, because ToLower is called on the result of
        /// Path.GetExtension, which is null for a null path.
        /// </summary>
        public bool IsFlv
        {
            get { return (Path.GetExtension(this.FlashPath).ToLower().Equals(".flv")); }
        }

        public string FlashPath
        {
            get { return m_FlashPath; }
            set { m_FlashPath = value; }
        }

        /// <summary>
        /// Returns the height value, so both center properties report the fixed 210. That is half
        /// the 420 constants, but it is not computed from them.
        /// </summary>
        public int FlashPlayerCenterWidth
        {
            get { return FlashPlayerCenterHeight; }
        }

        public int FlashPlayerCenterHeight
        {
            get { return 210; }
        }

        public double FlashRealWidth
        {
            // 원본 너비
            get { return m_FlashRealWidth; }
            set { m_FlashRealWidth = value; }
        }

        public double FlashRealHeight
        {
            // 원본 높이
            get { return m_FlashRealHeight; }
            set { m_FlashRealHeight = value; }
        }

        public double FlashTrueWidth
        {
            // 편집된 너비
            get { return m_FlashTrueWidth; }
            set { m_FlashTrueWidth = value; }
        }

        public double FlashTrueHeight
        {
            // 편집된 높이
            get { return m_FlashTrueHeight; }
            set { m_FlashTrueHeight = value; }
        }

        public double FlashScaleWidth
        {
            // 원본 너비 대비 편집된 너비의 비율
            get { return m_FlashScaleWidth; }
            set { m_FlashScaleWidth = value; }
        }

        public double FlashScaleHeight
        {
            // 원본 높이 대비 편집된 높이의 비율
            get { return m_FlashScaleHeight; }
            set { m_FlashScaleHeight = value; }
        }

        public double FlashShiftX
        {
            get { return m_FlashShiftX; }
            set { m_FlashShiftX = value; }
        }

        public double FlashShiftY
        {
            get { return m_FlashShiftY; }
            set { m_FlashShiftY = value; }
        }

        public double FlashShiftWidth
        {
            get { return m_FlashShiftWidth; }
            set { m_FlashShiftWidth = value; }
        }

        public double FlashShiftHeight
        {
            get { return m_FlashShiftHeight; }
            set { m_FlashShiftHeight = value; }
        }

        #region Memeber of CObject2

        // QnA 2006-9-18
        public virtual void InitObject()
        {
            // All initialization is handed to ShapeEvent, so this class adds no setup of its own.
            ShapeEvent.InitObject(this);
        }

        public virtual void HitFunction(int handle)
        {
        }

        public virtual DrawButton HitStatus()
        {
            return null;
        }

        #endregion

        #region Members of IObject3

        /// <summary>
        /// Returns 3, 5, 7 or 9 when a handle is hit, 0 for the body and -1 for a miss. Handles 1,
        /// 2, 4, 6 and 8 are skipped by the default branch and are never returned.
        /// </summary>
        public virtual int HitTest(Point point, Point shiftValue, MouseButtons args)
        {
            // Converts screen coordinates into board coordinates under zoom. For example, with
            // ZoomRate 2, TotalPoint (10, 0) and a mouse at (100, 50), the result is (40, 25).
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                point.X = (int) (point.X/CV.DrawVar.CurrentBoard.Zoom.ZoomRate) -
                          CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                point.Y = (int) (point.Y/CV.DrawVar.CurrentBoard.Zoom.ZoomRate) -
                          CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
            }

            Rectangle r = Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref r);

            // Maps the mouse into the object's unrotated frame, so that the axis-aligned handle
            // and bound rectangles can still be used for testing.
            if (this.Rotation != 0)
            {
                PointF tempPoint = Utilities.RotateMousePointer(point, CV.s_frmDrawSurface.ClientRectangle, r,
                    this.Rotation);
                point = Point.Ceiling(tempPoint);
            }

            if (this.Selected)
            {
                for (int i = 1; i <= 9; i++)
                {
                    switch (i)
                    {
                        case 3:
                        case 5:
                            break;
                        case 7:
                            // The link-icon handle counts only while a link exists and its corner
                            // icon is enabled.
                            if (!this.Link || !this.LinkCorner)
                                continue;
                            break;
                        case 9:

                            // The rotate handle is disabled while rotation is locked or while the
                            // object is attached to a magnetic parent.
                            if (this.LockInRotate || this.MagneticParent != null)
                                continue;
                            break;
                        default:
                            continue;
                    }

                    Rectangle hitArea = ShapeEvent.GetResizePointRectangle(this, i);
                    ShapeEvent.ShiftRectangle(this, shiftValue, ref hitArea);
                    // The if covers only the X adjustment. Handle 9 is padded 10 pixels on every
                    // side, while handles 3, 5 and 7 keep their X and grow 20 pixels to the right
                    // only.
                    if (i == 9) hitArea.X -= 10;
                    hitArea.Y -= 10;
                    hitArea.Width += 20;
                    hitArea.Height += 20;
                    if (hitArea.Contains(point)) return i;
                }
            }
            else
            {
                // When the object is not selected, only the link icon can be hit, padded 10 pixels
                // on every side, and only if Link and LinkCorner are both set.
                Rectangle hitArea = ShapeEvent.GetResizePointRectangle(this, 7);
                ShapeEvent.ShiftRectangle(this, shiftValue, ref hitArea);
                hitArea.X -= 10;
                hitArea.Y -= 10;
                hitArea.Width += 20;
                hitArea.Height += 20;
                if (hitArea.Contains(point) && this.Link && this.LinkCorner)
                    return 7;
            }
            // The body test uses the same zoom- and rotation-adjusted point as the handle tests.
            if (PointInObject(point, shiftValue)) return 0;
            return -1;
        }

        // wb7 - find objects
        public virtual bool PointInObject(Point point, Point shiftValue)
        {
            // Tests only the shifted, axis-aligned bound. Any zoom or rotation adjustment must
            // already be applied to the point, as HitTest does.
            Rectangle r = Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref r);

            if (r.Contains(point)) return true;
            return false;
        }

        public virtual bool RectangleInObject(Rectangle rect, Point shiftValue)
        {
            Rectangle r = Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref r);

            // Only the bound is shifted; rect is compared as given. Any overlap counts, not just
            // full containment.
            return r.IntersectsWith(rect);
        }

        /// <summary>
        /// From the switch, handles 1 to 8 run clockwise from the top-left corner: 1 is top-left, 2
        /// top, 3 top-right, 4 right, 5 bottom-right, 6 bottom, 7 bottom-left and 8 left. Any other
        /// number leaves every edge unchanged but still passes through CalcLimitSize.
        /// </summary>
        public virtual Rectangle GetRectangle(Point point, Rectangle rect, int handleNumber)
        {
            Rectangle tempRect = rect;
            int left = tempRect.Left;
            int top = tempRect.Top;
            int right = tempRect.Right;
            int bottom = tempRect.Bottom;
            int currentWidth = right - left;
            int currentHeight = bottom - top;

            // The drag point is un-rotated about the current rectangle, so each edge moves along
            // the object's own axes.
            PointF tempPoint = Utilities.RotateMousePointer(point, CV.s_frmDrawSurface.ClientRectangle, tempRect,
                this.Rotation);
            point = Point.Ceiling(tempPoint);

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

            // For example, with rect (0, 0, 100, 50) unrotated and handle 5 dragged to (150, 80),
            // CalcLimitSize(100, 50, 0, 0, 150, 80) returns (0, 0, 160, 80), which keeps the 2:1
            // ratio.
            return CalcLimitSize(currentWidth, currentHeight, left, top, newWidth, newHeight);
        }

        /// <summary>
        /// Keeps the W:H aspect ratio for the new size. It returns the 1x1 rectangle at the origin
        /// to reject a size that is negative or below 20 pixels, or, under LockInRotate, one larger
        /// than the screen area.
        /// </summary>
        public Rectangle CalcLimitSize(int W, int H, int left, int top, int w, int h)
        {
            Rectangle rectWork = Rectangle.Empty;

            double dRatio = 0;

            // A negative size means the drag crossed the opposite edge, and it is rejected before
            // any division.
            if (w < 0 || h < 0)
            {
                return new Rectangle(0, 0, 1, 1);
            }

            try
            {
                // The ratio H/h is assigned inside the condition, so the else branch reuses it.
                // W/w uses integer division first: W=100, H=50, w=40, h=40 gives 2 > 1.25, so
                // dRatio becomes 2.5 and h becomes 20, a result of 40x20.
                if ((int) (W/w) > (dRatio = ((double) H)/h))
                {
                    dRatio = ((double) W)/w;
                    h = (int) (H/dRatio);
                }
                // 화면 비율 유지를 위한 계산
                else
                {
                    w = (int) (W/dRatio);
                }
            }
            catch (Exception)
            {
                // A w of 0 throws in the integer division and lands here. An h of 0 with a
                // positive H does not throw: it gives an infinite ratio, which makes w 0 and leads
                // to the 1x1 result below.
                return FirstBound;
            }
                // 0으로 나누기 -> 초기값 지정

            if (w < 20 || h < 20)
            {
                return new Rectangle(0, 0, 1, 1);
            }

            if (this.LockInRotate)
            {
                // Only objects locked against rotation are also capped at the screen area.
                if (w > Utilities.ScreenArea.Width || h > Utilities.ScreenArea.Height)
                {
                    return new Rectangle(0, 0, 1, 1);
                }
            }

            rectWork = new Rectangle(left, top, w, h);

            return rectWork;
        }

        /// <summary>
        /// Paints only the link icon, as a 20x20 image at the top-left of the handle-7 rectangle.
        /// The sound icon wins over the page icon, and the page icon over the script icon.
        /// </summary>
        public virtual void Draw(Graphics g, Point basePoint, Point shiftValue, bool DoRotation)
        {
            Rectangle r = Bound;

            Rectangle linkIconArea = ShapeEvent.GetResizePointRectangle(this, 7);

            ShapeEvent.ShiftRectangle(this, shiftValue, ref r);
            ShapeEvent.ShiftRectangle(this, shiftValue, ref linkIconArea);

            if (this.Link && this.LinkCorner)
            {
                if (this.LinkSound != null)
                    g.DrawImage(CImage.SoundIcon,
                        new Rectangle(linkIconArea.X, linkIconArea.Y, 20, 20),
                        new Rectangle(0, 0,
                            CImage.SoundIcon.Width,
                            CImage.SoundIcon.Height),
                        GraphicsUnit.Pixel);
                else if (this.LinkPage != null)
                    g.DrawImage(CImage.PageIcon,
                        new Rectangle(linkIconArea.X, linkIconArea.Y, 20, 20),
                        new Rectangle(0, 0,
                            CImage.PageIcon.Width,
                            CImage.PageIcon.Height),
                        GraphicsUnit.Pixel);
                else if (this.LinkScript != null)
                    g.DrawImage(CImage.ExecIcon,
                        new Rectangle(linkIconArea.X, linkIconArea.Y, 20, 20),
                        new Rectangle(0, 0, CImage.ExecIcon.Width, CImage.ExecIcon.Height),
                        GraphicsUnit.Pixel);
            }
        }

        public virtual void DrawSelected(Graphics g, Point shiftPoint)
        {
            // Selection drawing is fully handed to ShapeEvent, with false as its flag.
            ShapeEvent.DrawSelected(this, g, shiftPoint, false);
        }

        /// <summary>
        /// Stops the link sound first, then detaches the object from the media surface if a form is
        /// attached. Last it disposes FlashStream, and any error from that is ignored.
        /// </summary>
        public virtual void Dispose()
        {
            if (LinkSound != null)
            {
                Utilities.StopSound(LinkSound);
            }
            if (FlashSurfaceForm != null)
            {
                CV.s_frmMediaSurface.RemoveFlash(this);
            }
            try
            {
                if (FlashStream != null) FlashStream.Dispose();
            }
            catch
            {
            }
        }

        public virtual void Recover()
        {
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// The Clone streaming context marks this as a copy operation for the formatter. Serialized
        /// fields, including the ID and name, carry over unchanged, so the copy shares the source's
        /// ID.
        /// </summary>
        public object Clone()
        {
            BinaryFormatter formatter =
                new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Clone));
            MemoryStream stream = new MemoryStream();


            formatter.Serialize(stream, this);
            stream.Position = 0;
            object clonedObject = formatter.Deserialize(stream);
            stream.Close();
            return clonedObject;
        }

        #endregion

        #region Members of IObject8

        public bool DoEraser()
        {
            return false;
        }

        public void RecoverEraser()
        {
        }

        #endregion

        #region Members of CObject11

        public virtual void Flip(String type)
        {
        }

        #endregion

        /// <summary>
        /// The flag is set before the player is told to play, so ExecuteIcon switches to the pause
        /// icon at once.
        /// </summary>
        public void GoPlay()
        {
            m_FlashDoPlay = true;
            this.FlashSurfaceForm.FlashMethod_SetVariable("videoState", "play");
        }

        public void GoPause()
        {
            m_FlashDoPlay = false;
            this.FlashSurfaceForm.FlashMethod_SetVariable("videoState", "pause");
        }

        public void SetVariable(string name, string val)
        {
            // Writes the name and value run together to the console before forwarding them.
            Console.WriteLine(name + val);
            this.FlashSurfaceForm.FlashMethod_SetVariable(name, val);
        }

        /// <summary>
        /// Toggles on the local flag rather than reading the player's state, so the flag and the
        /// player can only stay in step if every state change goes through these methods.
        /// </summary>
        public void PlayFLV()
        {
            if (m_FlashDoPlay)
            {
                m_FlashDoPlay = false;
                this.FlashSurfaceForm.FlashMethod_SetVariable("videoState", "pause");
            }
            else
            {
                m_FlashDoPlay = true;
                this.FlashSurfaceForm.FlashMethod_SetVariable("videoState", "play");
            }
        }


        public Bitmap ExecuteIcon
        {
            get
            {
                // For FLV it returns the pause image while playing and the play image otherwise.
                // Any other media type always shows the run image.
                if (this.IsFlv)
                {
                    // 링크로 추가된 플래시의 이미지

                    if (m_FlashDoPlay)
                        return utils.pause;
                    else
                        return utils.play;
                }
                else
                {
                    // 액션 커맨드 이미지
                    return utils.run;
                }
            }
        }

        public bool ShowExecuteIcon
        {
            get
            {
                bool tempShow = false;

                // Shown for a named object with a non-empty ActionCommand, and for any FLV
                // regardless of name or command.
                if (Name != null &&
                    (ActionCommand != null && ActionCommand.Length > 0))
                {
                    tempShow = true;
                }

                if (this.IsFlv)
                    tempShow = true;

                return tempShow;
            }
        }

        /// <summary>
        /// Returns false only when a run is already in progress and the parser is not in the
        /// interrupted state. Otherwise it returns true, including when nothing is queued.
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
                // IsRunning is set before the work item is queued, so a second call made before
                // the thread starts is refused.
                IsRunning = true;
                WaitCallback task = new WaitCallback(ExecuteCommandThread);
                System.Threading.ThreadPool.QueueUserWorkItem(task, "Thread1");
            }

            return result;
        }

        /// <summary>
        /// Runs on a thread-pool thread. It rebuilds the parser's name-to-shape map from the board,
        /// then feeds each ActionCommand line to pv.parseAction and expands any for and while
        /// blocks that the parser reports.
        /// </summary>
        private void ExecuteCommandThread(Object status)
        {
            pv.Vars.Clear();
            pv.StrVars.Clear();
            pv.IntArray.Clear();
            pv.StrArray.Clear();

            pv.MyShapes.Clear();

            // objects
            foreach (IObject o in CV.DrawVar.CurrentBoard.ShapeList.ToArray())
            {
                if (o.Deleted == false)
                {
                    if (o.Name != null)
                    {
                        // A duplicate name is changed in place by appending a GUID and a random
                        // number, so other shapes on the board can be renamed as a side effect of
                        // running a command.
                        if (pv.MyShapes.ContainsKey(o.Name))
                        {
                            Thread.Sleep(50);
                            o.Name = o.Name + Utilities.NewGuid() + new Random((int) DateTime.Now.Ticks + new Random().Next(10000)).Next(10000);
                        }
                        try
                        {
                            if (!pv.MyShapes.ContainsKey(o.Name))
                                pv.MyShapes.Add(o.Name, o);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }
                }
            }

            string[] code;

            try
            {
                this.IsRunning = true;

                // Splitting on '\n' leaves any '\r' at the end of a line; the Trim call below
                // removes it.
                code = this.ActionCommand.Split('\n');

                // 문장 실행시 변수를 초기화한다.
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
                pv.actionListFor = new List<String>();
                pv.actionListWhile = new List<String>();

                pv.errorline = 0;
                // errorline is incremented only while no error is set, so once an error occurs it
                // stays at the 1-based number of the line that raised it.
                foreach (string s in code)
                {
                    string sWord = (s ?? "").Trim();

                    // 임의의 변수 조정들 구현
                    if (!pv.error)
                        pv.errorline++;

                    // action command를 실행한다.
                    pv.parseAction(CV.DrawVar.CurrentBoard, sWord);

                    // When the parser reports a finished for block, its collected body is replayed
                    // forStep − 1 times. A forStep of 3 gives two passes, and 1 or less gives
                    // none.
                    if (pv.executeFor)
                    {
                        for (int f = 0; f < pv.forStep - 1; f++)
                        {
                            foreach (string sForAction in pv.actionListFor)
                            {
                                pv.parseAction(CV.DrawVar.CurrentBoard, sForAction.Trim());
                                if (pv.executeWhile)
                                {
                                    // whileCond takes the form "condition, type". A type of "str"
                                    // selects a string comparison and anything else a numeric one.
                                    // A condition without a comma makes index 1 throw, which ends
                                    // up in the outer catch.
                                    string[] tempArrayWhileCond = pv.whileCond.Split(',');
                                    string whileCond = tempArrayWhileCond[0].Trim();
                                    if (tempArrayWhileCond[1].Trim().Equals("str"))
                                    {
                                        pv.whileResult = pv.checkCondStr(whileCond);
                                    }
                                    else
                                    {
                                        pv.whileResult = pv.checkCond(whileCond);
                                    }
                                    // whileCond is split again on every pass, so an action in the
                                    // body that changes it takes effect. Each pass waits 100 ms.
                                    while (pv.whileResult)
                                    {
                                        foreach (string sWhileAction in pv.actionListWhile)
                                            pv.parseAction(CV.DrawVar.CurrentBoard, sWhileAction.Trim());

                                        tempArrayWhileCond = pv.whileCond.Split(',');
                                        whileCond = tempArrayWhileCond[0].Trim();

                                        if (tempArrayWhileCond[1].Trim().Equals("str"))
                                        {
                                            pv.whileResult = pv.checkCondStr(whileCond);
                                        }
                                        else
                                        {
                                            pv.whileResult = pv.checkCond(whileCond);
                                        }

                                        Thread.Sleep(100);
                                    }
                                    pv.executeWhile = false;
                                    pv.actionListWhile.Clear();
                                }
                            }
                        }
                        // Clearing the for state here keeps the next script line from replaying
                        // this block again.
                        pv.executeFor = false;
                        pv.actionListFor.Clear();
                    }

                    // A while block at the top level is evaluated the same way as one nested in a
                    // for body.
                    if (pv.executeWhile)
                    {
                        string[] tempArrayWhileCond = pv.whileCond.Split(',');
                        string whileCond = tempArrayWhileCond[0].Trim();
                        if (tempArrayWhileCond[1].Trim().Equals("str"))
                        {
                            pv.whileResult = pv.checkCondStr(whileCond);
                        }
                        else
                        {
                            pv.whileResult = pv.checkCond(whileCond);
                        }
                        while (pv.whileResult)
                        {
                            foreach (string sWhileAction in pv.actionListWhile)
                                pv.parseAction(CV.DrawVar.CurrentBoard, sWhileAction.Trim());

                            tempArrayWhileCond = pv.whileCond.Split(',');
                            whileCond = tempArrayWhileCond[0].Trim();

                            if (tempArrayWhileCond[1].Trim().Equals("str"))
                            {
                                pv.whileResult = pv.checkCondStr(whileCond);
                            }
                            else
                            {
                                pv.whileResult = pv.checkCond(whileCond);
                            }

                            Thread.Sleep(100);

                        }
                        pv.executeWhile = false;
                        pv.actionListWhile.Clear();
                    }
                }
            }
            catch (Exception exc )
            {
                // Any exception skips the remaining lines and is shown in a message box raised
                // from the pool thread.
                MessageBox.Show( exc.ToString());
            }
            
            // IsRunning is reset whether the run succeeded or failed, so ExecuteCommand can start
            // again.
            this.IsRunning = false;
        }

        public virtual Bitmap MemoryImage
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
        /// Disposes the previous image and stream, then captures a bitmap from the surface form.
        /// Only MemoryImage is refilled, so MemoryStream stays null after this call. A failure,
        /// such as a missing form, is ignored and leaves MemoryImage null.
        /// </summary>
        public virtual void SaveToMemoryStream()
        {
            try
            {
                this.DisposeMemoryStream();
                this.MemoryImage = this.FlashSurfaceForm.GetBitmap();
            }
            catch
            {
            }

            return;
        }

        public virtual string MemoryStreamToDisk()
        {
            if (this.MemoryStream == null) return null;
            // The file name is "CFlash" plus a new GUID plus the extension of FlashPath, placed in
            // the system temp path.
            string path = CV.RuntimeVar.SystemTempPath + "\\" + "CFlash" + Utilities.NewGuid() + Path.GetExtension(this.FlashPath);

            try
            {
                // CreateNew fails if the file already exists. Any write error makes the method
                // return null, as it does when there is no stream.
                FileStream fs = new FileStream(path, FileMode.CreateNew);
                byte[] b = MemoryStream.ToArray();
                fs.Write(b, 0, b.Length);
                fs.Close();
            }
            catch
            {
                path = null;
            }

            return path;
        }

        /// <summary>
        /// Errors from either Dispose call are ignored, and both references are nulled afterwards
        /// in every case.
        /// </summary>
        public virtual void DisposeMemoryStream()
        {
            try
            {
                if (this.MemoryStream != null)
                    this.MemoryStream.Dispose();
            }
            catch
            {
            }

            try
            {
                if (this.MemoryImage != null)
                    this.MemoryImage.Dispose();
            }
            catch
            {
            }

            this.MemoryStream = null;
            this.MemoryImage = null;
            return;
        }

        #region Members of IObject2

        public virtual Point ShiftPoint
        {
            get { return m_ShiftPoint; }
            set { m_ShiftPoint = value; }
        }

        public virtual bool Selected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                // Deselecting also hides the border, but selecting does not show it.
                if (!value) this.ShowBorder = false;
            }
        }

        public virtual bool ShowBorder
        {
            get { return m_ShowBorder; }
            set { m_ShowBorder = value; }
        }

        public virtual float Rotation
        {
            get { return this.m_currentRotation; }
            set { this.m_currentRotation = value; }
        }

        public virtual float BeforeRotation
        {
            get { return this.m_beforeRotation; }
            set { this.m_beforeRotation = value; }
        }

        public virtual float Alpha
        {
            get { return this.m_alphavalue; }
            set { this.m_alphavalue = value; }
        }

        public virtual float OriginalRotation
        {
            get { return this.m_originalRotation; }
            set { this.m_originalRotation = value; }
        }

        public virtual float StartingRotation
        {
            get { return this.m_startingRotation; }
            set { this.m_startingRotation = value; }
        }

        public virtual int ResizePoint
        {
            get { return this.m_ResizePoint; }
            set { this.m_ResizePoint = value; }
        }

        public virtual Rectangle Bound
        {
            get
            {
                // The corners are normalized: a start of (50, 80) and an end of (10, 20) give a
                // Bound of (10, 20, 40, 60). The setter stores the top-left and bottom-right
                // corners.
                int left = (m_Start.X < m_End.X) ? m_Start.X : m_End.X;
                int top = (m_Start.Y < m_End.Y) ? m_Start.Y : m_End.Y;
                int right = (m_Start.X < m_End.X) ? m_End.X : m_Start.X;
                int bottom = (m_Start.Y < m_End.Y) ? m_End.Y : m_Start.Y;
                return Rectangle.FromLTRB(left, top, right, bottom);
            }
            set
            {
                m_Start = new Point(value.X, value.Y);
                m_End = new Point(value.Right, value.Bottom);
            }
        }

        public virtual Rectangle FirstBound
        {
            get { return this.m_firstBound; }
            set { this.m_firstBound = value; }
        }

        public virtual Rectangle BeforeBound
        {
            get { return this.m_beforeBound; }
            set { this.m_beforeBound = value; }
        }

        public virtual bool LockInPlace
        {
            get { return this.m_Locked; }
            set { this.m_Locked = value; }
        }

        public virtual bool LockInRotate
        {
            get { return this.m_LockInRotate; }
            set { this.m_LockInRotate = value; }
        }

        public virtual bool LockWithoutIcon
        {
            get { return this.m_LockWithoutIcon; }
            set { this.m_LockWithoutIcon = value; }
        }

        public virtual bool Deleted
        {
            get { return this.m_Delete; }
            set { this.m_Delete = value; }
        }

        public virtual bool CloneObject
        {
            get { return this.m_Clone; }
            set { this.m_Clone = value; }
        }

        public virtual bool IsEraser
        {
            get { return this.m_IsEraser; }
            set { this.m_IsEraser = value; }
        }

        public virtual List<EraseRectangle> ErasePath
        {
            get
            {
                // Created on first read, so the getter never returns null.
                if (this.m_ErasePath == null)
                {
                    this.m_ErasePath = new List<EraseRectangle>();
                }

                return m_ErasePath;
            }
            set { m_ErasePath = value; }
        }

        public virtual string LinkSound
        {
            get { return this.m_LinkSound; }
            set { this.m_LinkSound = value; }
        }

        public virtual string LinkPage
        {
            get { return this.m_LinkPage; }
            set { this.m_LinkPage = value; }
        }

        public virtual string LinkFunc
        {
            get { return this.m_LinkFunc; }
            set { this.m_LinkFunc = value; }
        }

        public virtual string LinkScript
        {
            get { return this.m_LinkScript; }
            set { this.m_LinkScript = value; }
        }

        public virtual bool LinkCorner
        {
            get { return this.m_LinkCorner; }
            set { this.m_LinkCorner = value; }
        }

        public virtual bool Link
        {
            get { return this.m_Link; }
            set { this.m_Link = value; }
        }

        public virtual string Name
        {
            get { return this.m_Name; }
            set { this.m_Name = value; }
        }

        public virtual bool IsMedia
        {
            get { return this.m_IsMedia; }
            set { this.m_IsMedia = value; }
        }

        public virtual string ID
        {
            get
            {
                // A GUID is assigned on first read. Because the ID is serialized, Clone keeps the
                // same value.
                if (this.m_ID == null)
                {
                    this.m_ID = Utilities.NewGuid();
                }

                return m_ID;
            }
            set { m_ID = value; }
        }

        public virtual bool IsReadonly
        {
            get { return this.m_IsReadonly; }
            set { this.m_IsReadonly = value; }
        }

        public virtual string TypeName
        {
            get
            {
                // Any extension other than .flv is reported as "SWF".
                if (IsFlv)
                    return "FLV";
                else
                    return "SWF";
            }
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
            get { return this.m_LinkExam; }
            set { this.m_LinkExam = value; }
        }
        public virtual string LinkExamConfig_Answer
        {
            get { return this.m_LinkExamConfig_Answer; }
            set { this.m_LinkExamConfig_Answer = value; }
        }
        public virtual bool LinkExamConfig_ShowButton
        {
            get { return this.m_LinkExamConfig_ShowButton; }
            set { this.m_LinkExamConfig_ShowButton = value; }
        }
        public virtual bool LinkExamConfig_ShowGraphic
        {
            get { return this.m_LinkExamConfig_ShowGraphic; }
            set { this.m_LinkExamConfig_ShowGraphic = value; }
        }

        public virtual bool IsButton
        {// true for link exam
            // True whenever LinkExam is non-null, including an empty string.
            get { return !(null == this.LinkExam); }
        }

        public virtual ButtonEffectType ButtonEffect
        {
            get { return m_ButtonEffect; }
            set { m_ButtonEffect = value; }
        }

        #endregion

        #region Members of IObject3

        public virtual CParserVars pv
        {
            get
            {
                // Created on first use with this object as owner. It is not serialized, so it is
                // recreated after Clone.
                if (m_parserVars == null)
                {
                    m_parserVars = new CParserVars(this);
                }

                return m_parserVars;
            }
            set { m_parserVars = value; }
        }

        #endregion

        #region Members of IObject11

        public virtual bool ShowIcon
        {
            get { return m_ShowIcon; }
            set { m_ShowIcon = value; }
        }

        public virtual String ActionCommandIcon
        {
            get { return m_ActionCommandIcon; }
            set { m_ActionCommandIcon = value; }
        }

        #endregion

        #region Members of IObject12

        public virtual bool Permanent
        {
            get { return m_Permanent; }
            set { m_Permanent = value; }
        }

        #endregion

        #region Members of IObject14

        public virtual Dictionary<string, CObjectAttr> states
        {
            get
            {
                // Created on first read. It is not serialized, so any stored states are dropped in
                // a clone.
                if (m_states == null)
                {
                    m_states = new Dictionary<string, CObjectAttr>();
                }

                return m_states;
            }
            set { m_states = value; }
        }

        public virtual String ActionCommand
        {
            get { return m_ActionCommand; }
            set { m_ActionCommand = value; }
        }

        #endregion

        public bool FlashFLV
        {
            get { return IsFlv; }
        }

        public bool NoPlayer
        {
            get { return m_NoPlayer; }
            set { m_NoPlayer = value; }
        }

        #region Members of IObject

        public virtual bool FreeRatio
        {
            get { return m_FreeRatio; }
            set { m_FreeRatio = value; }
        }

        #endregion
    }
}
