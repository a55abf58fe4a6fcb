/*
 * Represents a web page or YouTube item placed on the drawing board. It stores two corner points
 * as its bounds, detects a YouTube video id in its path, and can write a small HTML page that
 * embeds that video for a surface form to show. While content loads, LoadingStart runs a
 * background thread that advances a spinner frame and repaints the board, and Draw reads those
 * shared flags to paint a spinner or an error overlay. Hit testing and resizing map the mouse
 * through zoom and rotation before comparing it with ShapeEvent's handle rectangles.
 * ExecuteCommand runs the ActionCommand script on a thread-pool thread through the CParserVars
 * runtime.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Media;
using System.Drawing.Imaging;
using System.Collections.Generic;
using SevenZip;
using System.Management;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ZenraNor.zhtw;

namespace ZenraNor
{
    /// <summary>
    /// Serializable lets BinaryFormatter copy every field not marked NonSerialized, and Clone
    /// depends on that round trip, so a new field of a non-serializable type needs NonSerialized or
    /// Serialize will throw.
    /// </summary>
    [Serializable]
    public class CHttp : IObject, ICloneable
    {
        private string m_HttpPath;//輸入的路徑
        /// <summary>
        /// ParseYoutube only ever sets this to true when it finds a v parameter; it never clears
        /// it.
        /// </summary>
        private bool m_IsYoutube;//是否為YoutubeURL
        /// <summary>
        /// Holds the raw value of the v parameter as parsed, before any URL escaping.
        /// </summary>
        private string m_YoutubeID;//youtubeID
        [NonSerialized]
        private int SpinnerCount = 1;
        [NonSerialized]
        private bool IsError    = false;
        [NonSerialized]
        public bool IsLoading  = false;
        [NonSerialized]
        private frmMediaHttpSurface m_HttpSurfaceForm;
        /// <summary>
        /// Snapshot bitmap taken by SaveToMemoryStream and released by DisposeMemoryStream.
        /// </summary>
        private Bitmap m_MovieImage;
        private MemoryStream m_MovieStream;
        private bool m_IsMedia = true;          //顯示環境
        /// <summary>
        /// -1 means no script line is recorded.
        /// </summary>
        private int m_ExecScriptLine = -1;      //last lineNumber of scripting
        private Point m_ShiftPoint;              //轉換坐標參數
        [NonSerialized]
        private float m_beforeRotation;            //Before rotated
        private bool m_Locked = false;           //委託給ShapeEvent
        private bool m_LockInRotate = false;     //委託給ShapeEvent
        private bool m_LockWithoutIcon = false;  //委託給ShapeEvent
        private bool m_Linkcorner = true;        //委託給ShapeEvent
        private bool m_Clone;                    //重複物件
        private bool m_IsEraser;                 //Polyline Eraser
        /// <summary>
        /// Created lazily by the ErasePath getter, so readers of the property never see null.
        /// </summary>
        private List<EraseRectangle> m_ErasePath;//Eraser Path
        private string m_LinkFunc;               //委派給ShapeEvent
        private string m_Name;                   //委派給ShapeEvent
        private string m_ID;                     //委派給ShapeEvent
        private bool m_IsReadonly;                 //委派給ShapeEvent
        private bool m_IsRunning = false;
        private bool m_Magnetic = false;
        private IObject m_MagneticParent;
        private string m_RecoverPath;
        [NonSerialized]
        private string m_SourceFile;
        private bool m_IsFlick;
        private string m_LinkExam;
        private string m_LinkExamConfig_Answer;
        private bool m_LinkExamConfig_ShowButton;
        private bool m_LinkExamConfig_ShowGraphic;
        [NonSerialized]
        private ButtonEffectType m_ButtonEffect;
        private string m_LinkSound;
        private string m_LinkPage;
        private string m_LinkScript;
        private bool m_Link;
        private bool m_Delete;
        private Point m_Start;                  //起始點
        private Point m_End;                    //終點
        private bool m_IsSelected;              //被選取
        private bool m_ShowBorder;              //顯示框框
        private float m_currentRotation;           //轉的角度
        private float m_originalRotation;          //原本就已經有的角度
        private float m_startingRotation;          //一開始轉的角度
        /// <summary>
        /// -1 means no handle is being dragged; other values follow the handle numbers that HitTest
        /// and GetRectangle use.
        /// </summary>
        private int m_ResizePoint = -1;            //現在正在被拖曳的是哪個控制點
        private Rectangle m_firstBound = Rectangle.Empty;          //原始圖片大小的比例
        private Rectangle m_beforeBound = Rectangle.Empty;         //原始還沒旋轉的大小比例
        [NonSerialized]
        private CParserVars m_parserVars;//parse及執行動作結果    
        private string m_Data = "";        //go tween
        private bool m_ShowIcon;
        private bool m_Permanent;
        [NonSerialized]
        private Dictionary<string, CObjectAttr> m_states;
        private string m_ActionCommand;
        [NonSerialized]
        private bool m_FreeRatio = false;        //是否為任意比例貼圖
        /// <summary>
        /// Starts at 255.
        /// </summary>
        private float m_alphavalue = 255;//透明度

        #region CHttp()
        /// <summary>
        /// Leaves HttpPath null and both corners at (0,0), and does not call ParseYoutube, so
        /// IsYoutube stays false unless set directly.
        /// </summary>
        public CHttp()
        {

        }

        /// <summary>
        /// Stores the path and the two drag corners, which may be given in any order because Bound
        /// normalises them, then checks the path for a YouTube id.
        /// </summary>
        public CHttp(string path, Point start, Point end)
        {
            HttpPath = path;
            m_Start = start;
            m_End = end;
            // Must run after HttpPath is assigned because it reads it; its bool result is dropped,
            // since IsYoutube and YoutubeID already carry the outcome.
            ParseYoutube();
        }
        #endregion

        #region LoadingOK() -- 處理元件 Loading OK
        /// <summary>
        /// 處理CHttp Loading OK
        /// </summary>
        public void LoadingOK()
        {
            // Clearing IsLoading makes the spinner thread leave its loop on its next wake-up,
            // within about 333 ms, and repaint once more.
            IsLoading = false;
            IsError = false;
        }
        #endregion

        #region LoadingError() -- 處理CHttp Loading Error
        /// <summary>
        /// 處理CHttp Loading Error
        /// </summary>
        public void LoadingError()
        {
            // Setting both flags makes Draw stop painting the spinner and paint the error overlay
            // instead.
            IsLoading = false;
            IsError = true;
        }
        #endregion

        #region LoadingStart() -- 處理CHttp Loading Start
        /// <summary>
        /// 處理CHttp Loading Start
        /// </summary>
        public void LoadingStart()
        {
            // Set before the thread starts so its while loop does not exit at once; each call
            // starts its own thread.
            IsLoading = true;

            Thread t = new System.Threading.Thread(new ThreadStart(delegate()
            {
                try
                {
                    // Counts 333 ms ticks. On the 61st tick IsLoading is cleared, so the spinner
                    // stops after roughly 20 seconds even if neither LoadingOK nor LoadingError is
                    // called.
                    int timeout = 0;
                    while (IsLoading)
                    {
                        // Deletion or project close leaves the loop without touching IsLoading.
                        if (Deleted || CV.ProjectVar.IsClose) break;

                        // A timeout clears IsLoading without setting IsError, so Draw then shows
                        // neither the spinner nor the error overlay, only the border.
                        if (++timeout > 60)
                        {
                            IsLoading = false;
                        }

                        // Pre-increment then wrap: starting at 1 the values run 2, 3 ... 11, and
                        // when the increment reaches 12 the count is reset to 1, giving an
                        // 11-frame cycle.
                        if (++SpinnerCount % 12 == 0)
                        {
                            SpinnerCount = 1;
                        }

                        // Repaints the board from this worker thread so Draw picks up the new
                        // SpinnerCount.
                        CV.s_frmDrawSurface.InvalidateEx();
                        Thread.Sleep(333);
                    }
                    // One last repaint after the loop so the final spinner frame is replaced by
                    // the loaded or error view.
                    CV.s_frmDrawSurface.InvalidateEx();
                }
                catch (Exception ex)
                {
                    // Any exception ends loading so Draw stops showing the spinner; the error is
                    // only written to the console.
                    IsLoading = false;
                    Console.WriteLine(ex.ToString());
                }
            }));

            // Lowest priority keeps this repaint loop from competing with other work.
            t.Priority = ThreadPriority.Lowest;
            t.Start();
        }
        #endregion

        #region ParseYoutube() -- 分析是否為YoutubeURL，如果是則分析取得YoutubeID
        /// <summary>
        /// 分析是否為YoutubeURL，如果是則分析取得YoutubeID
        /// </summary>
        private bool ParseYoutube()
        {
            Console.WriteLine("ParseYoutube=" + HttpPath);
            bool ret = false;
            // Any exception, for example from calling ToLower on a null HttpPath, is swallowed and
            // the method reports false.
            try
            {
                // Only paths containing "youtube.com" in any letter case are inspected; for any
                // other path the flags are left as they were.
                if (HttpPath.ToLower().Contains("youtube.com"))
                {
                    // Splitting on both '?' and '&' separates the query pairs. For example
                    // "watch?v=abc12&t=5" gives "watch", "v=abc12" and "t=5", and the middle
                    // segment sets YoutubeID to "abc12".
                    string[] ary1 = HttpPath.Split(new char[] { '?', '&' });
                    foreach (string li in ary1)
                    {
                        string[] ary2 = li.Split('=');
                        // A segment with no '=' or with more than one '=' does not split into
                        // exactly two parts and is skipped.
                        if (ary2.Length == 2)
                        {
                            string key = ary2[0].Trim();
                            string value = ary2[1].Trim();
                            // The key comparison ignores case, so "V=" also matches, and the break
                            // means the first matching segment wins.
                            if (key.ToLower().Equals("v"))
                            {
                                YoutubeID = value;
                                IsYoutube = true;
                                ret = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch { }
            return ret;
        }
        #endregion

        #region GeneratorYoutubeHTML() -- 建立Youtube專用的HTML檔
        /// <summary>
        /// Builds a page whose only content is a full-window iframe embedding the video, fills in
        /// the $YoutubeID placeholder, and writes the result to path, replacing any existing file.
        /// </summary>
        public void GeneratorYoutubeHTML(string path)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<html>");
            sb.Append("<body topmargin=\"0\" leftmargin=\"0\" SCROLL=\"NO\">");
            sb.Append("<iframe class=\"youtube-player\" type=\"text/html\" width=\"100%\" height=\"100%\" src=\"http://www.youtube.com/embed/$YoutubeID?modestbranding=1&autohide=0&fs=0&hd=1&showinfo=0&showsearch=0&rel=0\"  frameborder=\"0\"></iframe>");
            //Youtube参数列表：http://code.google.com/intl/zh-TW/apis/youtube/player_parameters.html
            //rel=0 不顯示相關影片   
            sb.Append("</body>");
            sb.Append("</html>");
            string strHTML = sb.ToString();
            // EscapeDataString percent-encodes characters such as & or # in the id before it is
            // inserted into the src query. A null id makes Replace remove the placeholder, leaving
            // the embed address without an id.
            strHTML = strHTML.Replace("$YoutubeID", YoutubeID == null ? null : Uri.EscapeDataString(YoutubeID));
            // The StreamWriter(path) constructor writes UTF-8 and truncates an existing file.
            StreamWriter sw = new StreamWriter(path);
            sw.WriteLine(strHTML);
            sw.Close();
            Console.WriteLine("GeneratorYoutubeHTML=" + path);
        }
        #endregion

        //////////公開-CHttp


        #region HttpSurfaceForm -- HttpSurfaceForm
        /// <summary>
        /// HttpSurfaceForm
        /// </summary>
        public frmMediaHttpSurface HttpSurfaceForm
        {
            get { return m_HttpSurfaceForm; }
            set { m_HttpSurfaceForm = value; }
        }
        #endregion

        #region HttpPath -- HttpPath
        /// <summary>
        /// HttpPath
        /// </summary>
        public string HttpPath
        {
            // Assigning a new path does not run ParseYoutube again, so IsYoutube and YoutubeID
            // still describe the path given to the constructor.
            get { return m_HttpPath; }
            set { m_HttpPath = value; }
        }
        #endregion

        #region IsYoutube -- IsYoutube
        /// <summary>
        /// IsYoutubeURL
        /// </summary>
        public bool IsYoutube
        {
            get { return m_IsYoutube; }
            set { m_IsYoutube = value; }
        }
        #endregion

        #region YoutubeID -- YoutubeID
        /// <summary>
        /// YoutubeID
        /// </summary>
        public string YoutubeID
        {
            get { return m_YoutubeID; }
            set { m_YoutubeID = value; }
        }
        #endregion

        #region InitObject() -- 初始化某些控制項的參數
        /// <summary>
        /// 初始化某些控制項的參數
        /// </summary>
        public virtual void InitObject()
        {
            // Hands shared shape setup to ShapeEvent with this item as the target.
            ShapeEvent.InitObject(this);
        }
        #endregion

        #region HitFunction(int handle) -- 被觸控後，取得一物件
        /// <summary>
        /// 被觸控後，取得一物件
        /// </summary>
        public virtual void HitFunction(int handle)
        {
        }
        #endregion

        #region HitStatus() -- 傳回一物件，該物件中的狀態部分為使用者所觸控到的head
        /// <summary>
        /// 傳回一物件，該物件中的狀態部分為使用者所觸控到的head
        /// </summary>
        public virtual DrawButton HitStatus()
        {
            // This item has no status button, so null is returned.
            return null;
        }
        #endregion

        #region HitTest(Point point, Point shiftValue, MouseButtons args) -- 測試是否有觸控到物件
        /// <summary>
        /// 測試是否有觸控到物件
        /// </summary>
        public virtual int HitTest(Point point, Point shiftValue, MouseButtons args)
        {
            // In zoom-in mode the screen point is mapped back to board coordinates by dividing by
            // ZoomRate and subtracting the pan offset TotalPoint. Example: point (300,200), rate
            // 2, TotalPoint (50,40) gives (100,60).
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                point.X = (int)((float)point.X / CV.DrawVar.CurrentBoard.Zoom.ZoomRate) - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                point.Y = (int)((float)point.Y / CV.DrawVar.CurrentBoard.Zoom.ZoomRate) - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
            }

            // The bound is shifted by the same offset used for drawing, so the hit areas line up
            // with what is on screen.
            Rectangle rect = this.Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref rect);

            // For a rotated item the point goes through Utilities.RotateMousePointer and is
            // rounded up with Point.Ceiling before being compared with the axis-aligned rectangles
            // below; at 0 degrees it is used as is.
            if (Rotation != 0)
            {
                PointF pointF = Utilities.RotateMousePointer(point,
                                    CV.s_frmDrawSurface.ClientRectangle, rect, Rotation);
                point = Point.Ceiling(pointF);
            }

            // When selected, the switch lets only handles 3 and 5 through, plus handle 7 when both
            // Link and LinkCorner are on; every other index continues. Lower numbers are tested
            // first, so 3 wins over 5 where they overlap.
            if (Selected)
            {
                for (int i = 1; i <= 9; i++)
                {
                    switch (i)
                    {
                        case 3:
                        case 5:
                            break;
                        default:
                            if (i != 7 || !Link || !LinkCorner)
                            {
                                continue;
                            }
                            break;
                    }

                    Rectangle rect2 = ShapeEvent.GetResizePointRectangle(this, i);
                    ShapeEvent.ShiftRectangle(this, shiftValue, ref rect2);
                    if (i == 9)
                    {
                        rect2.X -= 10;
                    }
                    // Each handle rectangle is moved up 10 and grown by 20 in both directions, so
                    // a 10x10 handle at (100,100) becomes a 30x30 grab area at (100,90).
                    rect2.Y -= 10;
                    rect2.Width += 20;
                    rect2.Height += 20;
                    if (rect2.Contains(point) == true)
                    {
                        return i;
                    }
                }
            }
            else
            {
                // An unselected item can still be hit on its link corner icon (handle 7), whose
                // rectangle is grown by 10 on every side, but only when Link and LinkCorner are
                // both on.
                Rectangle rect3 = ShapeEvent.GetResizePointRectangle(this, 7);
                ShapeEvent.ShiftRectangle(this, shiftValue, ref rect3);
                rect3.X -= 10;
                rect3.Y -= 10;
                rect3.Width += 20;
                rect3.Height += 20;
                if (rect3.Contains(point) && Link && LinkCorner)
                {
                    return 7;
                }
            }

            // Handle hits return their number before this check; 0 means the body was hit and -1
            // means a miss.
            if (PointInObject(point, shiftValue))
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        #endregion

        #region PointInObject(Point point, Point shiftValue) -- 測試點是否在物件內部
        /// <summary>
        /// 測試點是否在物件內部
        /// </summary>
        public virtual bool PointInObject(Point point, Point shiftValue)
        {
            // Uses the shifted, unrotated bound. Rectangle.Contains excludes the right and bottom
            // edges, so a point exactly on them is outside.
            Rectangle r = this.Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref r);

            if (r.Contains(point))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region RectangleInObject(Rectangle rect, Point shiftValue) -- 測試指定的矩型是否交集到物件
        /// <summary>
        /// 測試指定的矩型是否交集到物件
        /// </summary>
        public virtual bool RectangleInObject(Rectangle rect, Point shiftValue)
        {
            // Ignores Rotation and tests the shifted, axis-aligned bound for any overlap with
            // rect.
            Rectangle r = this.Bound;
            ShapeEvent.ShiftRectangle(this, shiftValue, ref r);
            return r.IntersectsWith(rect);
        }
        #endregion

        #region GetRectangle(Point point, Rectangle rect, int handleNumber) -- 調整rect大小
        /// <summary>
        /// 調整rect大小
        /// </summary>
        public virtual Rectangle GetRectangle(Point point, Rectangle rect, int handleNumber)
        {
            // W and H record the size before the drag and are passed to CalcLimitSize together
            // with the new edges.
            Rectangle r = rect;
            int left = r.Left;
            int top = r.Top;
            int right = r.Right;
            int bottom = r.Bottom;
            int W = right - left;
            int H = bottom - top;

            // Unlike HitTest, the point is always passed through RotateMousePointer, even at 0
            // degrees, and no zoom mapping is done here.
            PointF pointF = Utilities.RotateMousePointer(point,
                                CV.s_frmDrawSurface.ClientRectangle, r, Rotation);
            point = Point.Ceiling(pointF);

            // Handles run clockwise from 1 at the top left to 8 at the middle left, and each moves
            // only its own edges. Any other number leaves the rectangle unchanged. Example: rect
            // (100,100,200,100) dragged by handle 5 to (350,260) gives right 350 and bottom 260.
            switch (handleNumber)
            {
                case 1: // Top Left
                    left = point.X;
                    top = point.Y;
                    break;

                case 2: // Top Middle
                    top = point.Y;
                    break;

                case 3: // Top Right
                    right = point.X;
                    top = point.Y;
                    break;

                case 4: // Middle Right
                    right = point.X;
                    break;

                case 5: // Bottom Right
                    right = point.X;
                    bottom = point.Y;
                    break;

                case 6: // Bottom Middle
                    bottom = point.Y;
                    break;

                case 7: // Bottom Left
                    left = point.X;
                    bottom = point.Y;
                    break;

                case 8: // Middle Left
                    left = point.X;
                    break;
            }


            // Continuing the example, w = 350 - 100 = 250 and h = 260 - 100 = 160. Dragging an
            // edge past the opposite one makes w or h negative.
            int w = right - left;
            int h = bottom - top;

            return CalcLimitSize(W, H, left, top, w, h);
        }

        /// <summary>
        /// 限制其縮放大小
        /// </summary>
        public Rectangle CalcLimitSize(int W, int H, int left, int top, int w, int h)
        {
            // Returns either the requested rectangle or the fixed 1x1 rectangle at the origin, so
            // callers receive one marker value for every rejected size.
            Rectangle rectangle = Rectangle.Empty;

            // A negative size, from dragging past the opposite edge, is rejected rather than
            // turned into a flipped rectangle.
            if (w < 0 || h < 0)
            {
                return new Rectangle(0, 0, 1, 1);
            }

            // Sides under 20 are also rejected: w 15 with h 80 gives (0,0,1,1).
            if (w < 20 || h < 20)
            {
                return new Rectangle(0, 0, 1, 1);
            }

            // Exactly 20 passes, so w 20 and h 20 give (left, top, 20, 20); the example above
            // gives (100,100,250,160).
            rectangle = new Rectangle(left, top, w, h);
            return rectangle;
        }
        #endregion

        #region Draw(Graphics g, Point basePoint, Point shiftValue, bool DoRotation) -- 繪製該物件
        /// <summary>
        /// 繪製該物件
        /// </summary>
        public virtual void Draw(Graphics g, Point basePoint, Point shiftValue, bool DoRotation)
        {
            // rect2 is the handle-7 rectangle where the link icon sits; both rectangles receive
            // the same shift so the icon follows the item.
            Rectangle rect = this.Bound;
            Rectangle rect2 = ShapeEvent.GetResizePointRectangle(this, 7);
            ShapeEvent.ShiftRectangle(this, shiftValue, ref rect);
            ShapeEvent.ShiftRectangle(this, shiftValue, ref rect2);
            // At most one icon is drawn, chosen in the order sound, page, script, and each is
            // scaled from its full image into a 20x20 box.
            if (Link && LinkCorner)
            {
                if (LinkSound != null)
                {
                    g.DrawImage(CImage.SoundIcon, new Rectangle(rect2.X, rect2.Y, 20, 20), new Rectangle(0, 0, CImage.SoundIcon.Width, CImage.SoundIcon.Height), GraphicsUnit.Pixel);
                }
                else if (LinkPage != null)
                {
                    g.DrawImage(CImage.PageIcon, new Rectangle(rect2.X, rect2.Y, 20, 20), new Rectangle(0, 0, CImage.PageIcon.Width, CImage.PageIcon.Height), GraphicsUnit.Pixel);
                }
                else if (LinkScript != null)
                {
                    g.DrawImage(CImage.ExecIcon, new Rectangle(rect2.X, rect2.Y, 20, 20), new Rectangle(0, 0, CImage.ExecIcon.Width, CImage.ExecIcon.Height), GraphicsUnit.Pixel);
                }
            }


            // Exceptions while drawing the overlays and border are swallowed; the link icon
            // drawing above sits outside this try.
            try
            {
                Rectangle r = rect;
                // Loading overlay: a white fill, then one 48x48 frame from the spinner strip
                // centred in the item. For a 200x100 rect at (0,0) the frame is drawn at (76,26).
                if (IsLoading)
                {
                    g.FillRectangle(Brushes.White, r);
                    int SpinnerWidth = 48;
                    Rectangle s = new Rectangle((SpinnerCount - 1) * SpinnerWidth, 0, SpinnerWidth, SpinnerWidth);
                    Rectangle t = new Rectangle(r.Left + (r.Width - SpinnerWidth) / 2, r.Top + (r.Height - SpinnerWidth) / 2, SpinnerWidth, SpinnerWidth);
                    g.DrawImage(utils.spinner, t, s, GraphicsUnit.Pixel);
                
                }

                // Drawn after the spinner, so it would cover it if both flags were set. The
                // message is measured with CImage.font_arial_12 and centred using its width and
                // height.
                if (IsError)
                {
                    
                    g.FillRectangle(CImage.Brush_color000000_alpha128, r);
                    string msg = "Connection Error!";
                    SizeF sizef = g.MeasureString(msg, CImage.font_arial_12);
                    RectangleF rectf = Rectangle.Empty;
                    rectf.Width = sizef.Width;
                    rectf.Height = sizef.Height;
                    rectf.X = r.X + (r.Width - rectf.Width) / 2;
                    rectf.Y = r.Top + (r.Height - rectf.Height) / 2;
                    Utilities.DrawStringShodow(g, msg, CImage.font_arial_12, Brushes.White, Brushes.Black, rectf.Location);

                }

                // The gray border is drawn in every state, loading, error or loaded.
                g.DrawRectangle(Pens.Gray, r);
            }
            catch { }

        }
        #endregion

        #region DrawSelected(Graphics g) -- 被選取時，所繪製的方式
        /// <summary>
        /// 被選取時，所繪製的方式
        /// </summary>
        public virtual void DrawSelected(Graphics g, Point shiftPoint)
        {
            // Selection handles and frame come entirely from ShapeEvent.
            ShapeEvent.DrawSelected(this, g, shiftPoint, false);
        }
        #endregion

        #region Dispose() -- 將此控制項記憶體中的遺留清除
        /// <summary>
        /// 將此控制項記憶體中的遺留清除
        /// </summary>
        public virtual void Dispose()
        {
            // Stops the linked sound by its path and, when a surface form exists, asks the media
            // surface to remove this item; snapshot bitmaps are released separately by
            // DisposeMemoryStream.
            if (LinkSound != null)
            {
                Utilities.StopSound(LinkSound);
            }

            if (HttpSurfaceForm != null)
            {
                CV.s_frmMediaSurface.RemoveFlash(this);
            }
        }
        #endregion

        #region Recover() -- 執行還原動作
        /// <summary>
        /// 執行還原動作
        /// </summary>
        public virtual void Recover()
        {

        }
        #endregion

        #region Clone() -- clone this object
        /// <summary>
        /// clone this object
        /// </summary>
        public Object Clone()
        {
            // Deep copy through a BinaryFormatter round trip in the Clone streaming context.
            // Deserialization runs no constructors or field initialisers, so NonSerialized fields
            // come back as defaults: SpinnerCount 0, FreeRatio false, surface form and runtime
            // null.
            BinaryFormatter bf = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Clone));
            MemoryStream result = new MemoryStream();
            bf.Serialize(result, this);
            result.Position = 0;
            object obj = bf.Deserialize(result);
            result.Close();
            return obj;
        }
        #endregion

        #region DoEraser() -- 套用至一個control上面
        public bool DoEraser()
        {
            // Erasing never applies to this item type, so it always reports false.
            return false;
        }
        #endregion

        #region RecoverEraser() -- restore eraser mode to original
        public void RecoverEraser()
        {
        }
        #endregion

        #region Flip(string type) -- 翻轉
        public virtual void Flip(string type)
        {
        }
        #endregion

        #region ShowExecuteIcon -- 是否顯示執行圖示
        /// <summary>
        /// 是否顯示執行圖示
        /// </summary>
        public bool ShowExecuteIcon
        {
            get
            {
                bool ret = false;
                // Both a Name and a non-empty ActionCommand are needed; a named item with an empty
                // script shows no icon, and ExecuteCommand then does nothing.
                if (Name != null && ActionCommand != null
                    && ActionCommand.Length > 0)
                {
                    ret = true;
                }
                return ret;
            }
        }
        #endregion

        #region ExecuteCommand() -- 執行此物件指令
        /// <summary>
        /// 執行此物件指令
        /// </summary>
        public bool ExecuteCommand()
        {
            // Returns true both when nothing is run because there is no script and when a run is
            // queued; it returns false only when a run is still active and the runtime's staus is
            // not interrupted.
            bool ret = true;
            if (ShowExecuteIcon)
            {
                if (IsRunning && pv.staus != state.interrupted)
                {
                    return false;
                }

                // Set before queuing so a second call that arrives before the worker starts is
                // refused.
                IsRunning = true;
                WaitCallback callBack = new WaitCallback(ExecuteCommandThread);
                // The script runs on a thread-pool thread; "Thread1" arrives in
                // ExecuteCommandThread as its status argument.
                ThreadPool.QueueUserWorkItem(callBack, "Thread1");
            }
            return ret;
        }

        private void ExecuteCommandThread(object status)
        {
            // Empties the runtime's variables, arrays and name table so nothing carries over from
            // the previous run.
            pv.Vars.Clear();
            pv.StrVars.Clear();
            pv.IntArray.Clear();
            pv.StrArray.Clear();
            pv.MyShapes.Clear();
            // Builds the name-to-shape table from a snapshot array of the board's shape list, so
            // changes to the list during the loop do not affect iteration; deleted and unnamed
            // shapes are left out.
            foreach (IObject ci in CV.DrawVar.CurrentBoard.ShapeList.ToArray())
            {

                if (!ci.Deleted && ci.Name != null)
                {
                    // A duplicate name renames the shape itself by appending a GUID and a random
                    // number, so every table key is unique; the 50 ms sleep and the tick-based
                    // seed vary that number between renames.
                    if (pv.MyShapes.ContainsKey(ci.Name))
                    {
                        Thread.Sleep(50);
                        ci.Name = ci.Name + Utilities.NewGuid() + new Random((int)DateTime.Now.Ticks + new Random().Next(10000)).Next(10000);
                    }

                    // A failing Add is only written to the console and the loop moves on to the
                    // next shape.
                    try
                    {
                        if (!pv.MyShapes.ContainsKey(ci.Name))
                        {
                            pv.MyShapes.Add(ci.Name, ci);
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.Message);
                    }
                }
            }

            try
            {
                IsRunning = true;
                // The script is split on '\n' only; a trailing '\r' from Windows line endings is
                // removed by the Trim applied to each line below.
                string[] cmds = ActionCommand.Split('\n');

                // Clears every tween, if, for and while flag and counter so the new run starts
                // outside any block.
                pv.ActionCommandSleepSecond = 0;        //動作間隔時間 -- reset
                pv.tweenMode = false;                              //go tween MODE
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

                // Allocates 20 script slots and fills the first 16 with empty lists.
                pv.script = new List<String>[20];
                for (int h = 0; h < 16; h++)
                {
                    pv.script[h] = new List<String>();
                }

                pv.actionListFor = new List<String>();
                pv.actionListWhile = new List<String>();

                // Counts lines until pv.error is set, so it stops on the 1-based number of the
                // line that raised the error.
                pv.errorline = 0;

                foreach (string li in cmds)
                {
                    string li2 = li.Trim();

                    if (!pv.error)
                        pv.errorline = pv.errorline + 1;

                    // After each line is parsed, executeFor and executeWhile decide whether a
                    // recorded loop body is replayed here before the next line is read.
                    pv.parseAction(CV.DrawVar.CurrentBoard, li2);
                    #region For loop條件
                    // The recorded for body is replayed forStep - 1 more times, so forStep 3
                    // replays it twice. A while loop completed inside that body is run to the end
                    // as soon as it is detected, then its recording is cleared.
                    if (pv.executeFor)
                    {
                        for (int i = 0; i < pv.forStep - 1; i++)
                        {
                            foreach (string li3 in pv.actionListFor)
                            {
                                pv.parseAction(CV.DrawVar.CurrentBoard, li3.Trim());   //執行迴圈記錄中的程式
                                if (pv.executeWhile)
                                {
                                    // whileCond holds a condition and a type separated by a comma.
                                    // Type "str" selects checkCondStr, anything else checkCond; a
                                    // condition without a comma makes condSplit[1] throw, which
                                    // ends the whole script through the outer catch.
                                    string[] condSplit = pv.whileCond.Split(',');
                                    string condX = condSplit[0].Trim();
                                    if (condSplit[1].Trim().Equals("str"))
                                        pv.whileResult = pv.checkCondStr(condX);
                                    else
                                        pv.whileResult = pv.checkCond(condX);

                                    // The condition is re-checked after each pass with a 100 ms
                                    // pause; there is no pass limit, so the loop ends only when
                                    // the condition becomes false or an exception is thrown.
                                    while (pv.whileResult)
                                    {
                                        foreach (string li4 in pv.actionListWhile)
                                        {
                                            pv.parseAction(CV.DrawVar.CurrentBoard, li4.Trim());   //執行迴圈記錄中的程式
                                        }
                                        condSplit = pv.whileCond.Split(',');
                                        condX = condSplit[0].Trim();
                                        if (condSplit[1].Trim().Equals("str"))
                                            pv.whileResult = pv.checkCondStr(condX);
                                        else
                                            pv.whileResult = pv.checkCond(condX);

                                        System.Threading.Thread.Sleep(100);
                                    }
                                    // Clearing the flag and the recording keeps the same while
                                    // body from being replayed again on the next for pass.
                                    pv.executeWhile = false;
                                    pv.actionListWhile.Clear();
                                }
                            }
                        }
                        // Reset so the next script line does not replay this for body again.
                        pv.executeFor = false;
                        pv.actionListFor.Clear();
                    }

                    #endregion

                    #region While loop條件
                    // A top-level while block follows the same rules as the nested one: the
                    // condition is checked first, so a false condition skips the body entirely.
                    if (pv.executeWhile)
                    {
                        string[] condSplit = pv.whileCond.Split(',');
                        string condX = condSplit[0].Trim();
                        if (condSplit[1].Trim().Equals("str"))
                            pv.whileResult = pv.checkCondStr(condX);
                        else
                            pv.whileResult = pv.checkCond(condX);

                        while (pv.whileResult)
                        {
                            foreach (string li3 in pv.actionListWhile)
                            {
                                pv.parseAction(CV.DrawVar.CurrentBoard, li3.Trim());   //執行迴圈記錄中的程式
                            }
                            condSplit = pv.whileCond.Split(',');
                            condX = condSplit[0].Trim();
                            if (condSplit[1].Trim().Equals("str"))
                                pv.whileResult = pv.checkCondStr(condX);
                            else
                                pv.whileResult = pv.checkCond(condX);

                            System.Threading.Thread.Sleep(100);
                        }
                        pv.executeWhile = false;
                        pv.actionListWhile.Clear();
                    }

                    #endregion
                }

            }
            catch (Exception ex)
            {
                // Any exception stops the remaining lines and shows the full exception text in a
                // message box raised from the worker thread.
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                // Cleared on every exit path so ExecuteCommand can start a new run.
                IsRunning = false;
            }
        }

        #endregion

        public Bitmap MemoryImage
        {
            get
            {
                // Holds the snapshot taken by SaveToMemoryStream; null after DisposeMemoryStream.
                return m_MovieImage;
            }
            set
            {
                m_MovieImage = value;
            }
        }

        public MemoryStream MemoryStream
        {
            get
            {
                // Released and cleared together with MemoryImage by DisposeMemoryStream.
                return m_MovieStream;
            }
            set
            {
                m_MovieStream = value;
            }
        }

        /// <summary>
        /// 把此畫面儲存在記憶體中
        /// </summary>
        public virtual void SaveToMemoryStream()
        {
            try
            {
                // The old snapshot is released first. If HttpSurfaceForm is null or GetBitmap
                // throws, the exception is swallowed and MemoryImage stays null.
                DisposeMemoryStream();
                MemoryImage = HttpSurfaceForm.GetBitmap();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 回傳路徑
        /// </summary>
        public string MemoryStreamToDisk()
        {
            // Nothing is written to disk; the page path itself is returned.
            return HttpPath;
        }

        /// <summary>
        /// 釋放記憶體
        /// </summary>
        public void DisposeMemoryStream()
        {
            // Each release is guarded separately, so a failure on the stream still lets the bitmap
            // be disposed; both references are then nulled, so repeated calls do nothing.
            try
            {
                if (MemoryStream != null)
                {
                    MemoryStream.Dispose();
                }
            }
            catch { }

            try
            {
                if (MemoryImage != null)
                {
                    MemoryImage.Dispose();
                }
            }
            catch { }

            MemoryStream = null;
            MemoryImage = null;
        }

        #region ShiftPoint -- 轉換坐標參數
        /// <summary>
        /// ShiftPoint
        /// </summary>
        public virtual Point ShiftPoint
        {
            get { return m_ShiftPoint; }
            set { m_ShiftPoint = value; }
        }
        #endregion

        #region Selected -- 被選取
        /// <summary>
        /// Selected
        /// </summary>
        public virtual bool Selected
        {
            get
            {
                return m_IsSelected;
            }
            set
            {
                m_IsSelected = value;	// Marca la forma como seleccionada
                // Deselecting also hides the border; selecting leaves ShowBorder as it was.
                if (value == false)
                {
                    ShowBorder = false;	// Nota la forma como no seleccionada
                }
            }
        }
        #endregion

        #region ShowBorder -- 顯示框框
        /// <summary>
        /// ShowBorder
        /// </summary>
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
        #endregion

        #region Rotation -- 轉的角度
        /// <summary>
        /// Rotation
        /// </summary>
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
        #endregion

        #region BeforeRotation -- 轉之前的角度
        /// <summary>
        /// BeforeRotation
        /// </summary>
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
        #endregion

        #region Alpha -- 透明度
        /// <summary>
        /// Alpha
        /// </summary>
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
        #endregion

        #region OriginalRotation -- 原本角度
        /// <summary>
        /// OriginalRotation
        /// </summary>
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
        #endregion

        #region StartingRotation -- 一開始的角度
        /// <summary>
        /// StartingRotation
        /// </summary>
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
        #endregion

        #region ResizePoint -- 拖曳位置
        /// <summary>
        /// ResizePoint
        /// </summary>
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
        #endregion

        #region Bound -- 矩型大小
        /// <summary>
        /// Bound
        /// </summary>
        public virtual Rectangle Bound
        {
            get
            {
                // Normalises the corners so the size is never negative, whichever way the item was
                // dragged: Start (300,50) and End (100,200) give left 100, top 50, right 300,
                // bottom 200.
                int left = m_Start.X < m_End.X ? m_Start.X : m_End.X;
                int top = m_Start.Y < m_End.Y ? m_Start.Y : m_End.Y;
                int right = m_Start.X < m_End.X ? m_End.X : m_Start.X;
                int bottom = m_Start.Y < m_End.Y ? m_End.Y : m_Start.Y;

                return Rectangle.FromLTRB(left, top, right, bottom);
            }
            set
            {
                // The setter stores top-left as Start and bottom-right as End, so after a set both
                // corners are in normal order.
                m_Start = new Point(value.X, value.Y);
                m_End = new Point(value.Right, value.Bottom);
            }
        }
        #endregion

        #region FirstBound -- 原始長寬比
        /// <summary>
        /// FirstBound
        /// </summary>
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
        #endregion

        #region BeforeBound -- 原始未轉之前的長寬比
        /// <summary>
        /// BeforeBound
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
        #endregion

        #region LockInPlace -- 是否鎖定
        /// <summary>
        /// LockInPlace
        /// </summary>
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
        #endregion

        #region LockInRotate -- 是否鎖定
        /// <summary>
        /// LockInRotate
        /// </summary>
        public virtual bool LockInRotate
        {
            get
            {
                // The getter reports true whatever the setter stored.
                return true;
            }
            set
            {
                m_LockInRotate = value;
            }
        }
        #endregion

        #region LockWithoutIcon -- 是否隱藏已鎖定Icon
        /// <summary>
        /// LockWithoutIcon
        /// </summary>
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
        #endregion

        #region Deleted -- 是否被刪除
        /// <summary>
        /// Deleted
        /// </summary>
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
        #endregion

        #region CloneObject -- 是否為重複物件
        /// <summary>
        /// CloneObject
        /// </summary>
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
        #endregion

        #region IsEraser -- Eraser時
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
        #endregion

        #region ErasePath -- Eraser的路徑
        /// <summary>
        /// Eraser的路徑
        /// </summary>
        public virtual List<EraseRectangle> ErasePath
        {
            get
            {
                // Created on first read, so the getter never returns null unless null is assigned
                // through the setter.
                if (m_ErasePath == null)
                {
                    m_ErasePath = new List<EraseRectangle>();
                }
                return m_ErasePath;
            }
            set
            {
                m_ErasePath = value;
            }
        }
        #endregion

        #region LinkSound -- 音效檔位置
        /// <summary>
        /// 音效檔位置
        /// </summary>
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
        #endregion

        #region LinkPage -- 頁面
        /// <summary>
        /// LinkPage
        /// </summary>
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
        #endregion

        #region LinkFunc -- 執行該功能
        /// <summary>
        /// 執行該功能
        /// </summary>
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
        #endregion

        #region LinkScript -- Script執行檔
        /// <summary>
        /// LinkScript
        /// </summary>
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
        #endregion

        #region LinkCorner -- 顯示或隱藏左下角的連結圖示
        /// <summary>
        /// LinkCorner
        /// </summary>
        public virtual bool LinkCorner
        {
            get
            {
                return m_Linkcorner;
            }
            set
            {
                m_Linkcorner = value;
            }
        }
        #endregion

        #region Link -- 連結到其他頁面
        /// <summary>
        /// 是否連結到其他頁面
        /// </summary>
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
        #endregion

        #region Name -- 路徑名稱
        /// <summary>
        /// 路徑名稱
        /// <remarks>用來辨識用的，路徑名稱不能有重複的狀況</remarks>
        /// </summary>
        public virtual string Name
        {
            // The remark asks for unique names, but the setter does not check;
            // ExecuteCommandThread renames duplicates when it builds its table.
            set
            {
                m_Name = value;
            }
            get
            {
                return m_Name;
            }
        }
        #endregion

        #region IsMedia -- MovieClip子類別
        /// <summary>
        /// IsMedia
        /// </summary>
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
        #endregion

        #region ID -- 系統分派的唯一值
        /// <summary>
        /// 系統分派的唯一值
        /// </summary>
        public virtual string ID
        {
            get
            {
                // A new GUID is assigned on first read. m_ID is serialized, so Clone copies the
                // same ID into the copy.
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
        #endregion

        #region IsReadonly -- 唯讀
        /// <summary>
        /// 唯讀
        /// </summary>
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
        #endregion

        #region TypeName -- 類別名稱
        /// <summary>
        /// 類別名稱
        /// </summary>
        public virtual string TypeName
        {
            get
            {
                // Constant label for this item type.
                return "URL";
            }
        }
        #endregion

        #region IsRunning -- 是否在執行中
        /// <summary>
        /// 是否在執行中
        /// </summary>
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
        #endregion

        #region ExecScriptLine -- 指定Script哪一行有錯誤
        /// <summary>
        /// 指定Script哪一行有錯誤
        /// </summary>
        public virtual int ExecScriptLine
        {
            get
            {
                return m_ExecScriptLine;
            }
            set
            {
                m_ExecScriptLine = value;
            }
        }
        #endregion

        #region Magnetic 磁鐵模式
        /// <summary>
        /// Magnetic 磁鐵模式
        /// </summary>
        public virtual bool Magnetic
        {
            get { return m_Magnetic; }
            set { m_Magnetic = value; }
        }
        #endregion

        #region MagneticParent 產生此磁鐵的object
        /// <summary>
        /// MagneticParent 產生此磁鐵的object
        /// </summary>
        public virtual IObject MagneticParent
        {
            get { return m_MagneticParent; }
            set { m_MagneticParent = value; }
        }
        #endregion

        #region RecoverPath 還原Path
        /// <summary>
        /// RecoverPath 還原Path
        /// </summary>
        public virtual string RecoverPath
        {
            get { return m_RecoverPath; }
            set { m_RecoverPath = value; }
        }
        #endregion

        #region SourceFile
        /// <summary>
        /// SourceFile
        /// </summary>
        public virtual string SourceFile
        {
            get { return m_SourceFile; }
            set { m_SourceFile = value; }
        }
        #endregion

        #region 按鈕功能--是否為FlickMode
        /// <summary>
        /// 是否為FlickMode
        /// </summary>
        public virtual bool IsFlick
        {
            get { return m_IsFlick; }
            set { m_IsFlick = value; }
        }
        #endregion

        #region 按鈕功能-設定答案
        /// <summary>
        /// LinkExam
        /// </summary>
        public virtual string LinkExam
        {
            get
            {
                return m_LinkExam;
            }
            set
            {
                m_LinkExam = value;
            }
        }
        #endregion

        #region 按鈕功能-Config 設定答案
        /// <summary>
        /// LinkExamConfig_Answer
        /// </summary>
        public virtual string LinkExamConfig_Answer
        {
            get { return m_LinkExamConfig_Answer; }
            set { m_LinkExamConfig_Answer = value; }
        }
        #endregion

        #region 按鈕功能-Config 顯示按鈕
        /// <summary>
        /// LinkExamConfig_ShowButton
        /// </summary>
        public virtual bool LinkExamConfig_ShowButton
        {
            get { return m_LinkExamConfig_ShowButton; }
            set { m_LinkExamConfig_ShowButton = value; }
        }
        #endregion

        #region 按鈕功能-Config 顯示圖示
        /// <summary>
        /// LinkExamConfig_ShowGraphic
        /// </summary>
        public virtual bool LinkExamConfig_ShowGraphic
        {
            get { return m_LinkExamConfig_ShowGraphic; }
            set { m_LinkExamConfig_ShowGraphic = value; }
        }
        #endregion

        //判斷是否為按鈕

        #region 按鈕功能-判斷是否為按鈕
        /// <summary>
        /// IsButton
        /// </summary>
        public virtual bool IsButton
        {
            // True whenever LinkExam is non-null, including an empty string.
            get { return (null != LinkExam); }
        }
        #endregion

        #region 按鈕功能-Config 按下的效果
        /// <summary>
        /// ButtonEffect
        /// </summary>
        public virtual ButtonEffectType ButtonEffect
        {
            get { return m_ButtonEffect; }
            set { m_ButtonEffect = value; }
        }
        #endregion

        #region 指令功能-actionScript runtime環境
        /// <summary>
        /// actionScript runtime環境
        /// </summary>
        public virtual CParserVars pv
        {
            get
            {
                // Created on first use with this item as owner and then reused across runs, so
                // ExecuteCommandThread has to reset its state at the start of each run.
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
        #endregion

        #region 指令功能-執行Script是否顯示動畫
        /// <summary>
        /// ShowIcon
        /// </summary>
        public virtual bool ShowIcon
        {
            get { return m_ShowIcon; }
            set { m_ShowIcon = value; }
        }
        #endregion

        #region 指令功能-永久顯示
        /// <summary>
        /// Permanent
        /// </summary>
        public virtual bool Permanent
        {
            get { return m_Permanent; }
            set { m_Permanent = value; }
        }
        #endregion

        #region 指令功能-狀態
        /// <summary>
        /// states
        /// </summary>
        public virtual Dictionary<string, CObjectAttr> states
        {
            get
            {
                if (m_states == null)
                {
                    // Created on first read, so callers can add entries without a null check.
                    m_states = new Dictionary<string, CObjectAttr>();
                }
                return m_states;
            }
            set { m_states = value; }
        }
        #endregion

        #region 指令功能-Tween
        /// <summary>
        /// Tween
        /// </summary>
        public virtual string Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }
        #endregion

        #region 指令功能-ActionCommand
        /// <summary>
        /// ActionCommand
        /// </summary>
        public virtual string ActionCommand
        {
            get { return m_ActionCommand; }
            set { m_ActionCommand = value; }
        }
        #endregion

        #region 貼圖功能-FreeRatio
        /// <summary>
        /// 任意比例貼圖
        /// </summary>
        public virtual bool FreeRatio
        {
            get { return m_FreeRatio; }
            set { m_FreeRatio = value; }
        }
        #endregion


    }
}
