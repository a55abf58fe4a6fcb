/*
 * Shows every board's snapshot as a thumbnail on a full-screen translucent overlay, six per page,
 * where the user can select, reorder by dragging, rename, open or delete boards. The constructor
 * copies CV.DrawVar.BoardList into a local item list, and calcBound lays the items out in a
 * three-by-two grid that restarts on each page. OnShown then jumps to the page holding the current
 * board. Each repaint builds one bitmap holding the current page's thumbnails and the menu band,
 * then passes it to SetBitmap; while dragging, a saved snapshot of that bitmap is restored on
 * every move and the drag overlay is drawn on top. When the form closes, csFree writes the item
 * order back into BoardList and renumbers the boards.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;

namespace ZenraNor
{
	/// <summary>
	/// Full-screen overlay form; every visible change goes through a bitmap handed to SetBitmap
	/// rather than through normal painting.
	/// </summary>
	public class frmPageScreen : PerPixelAlphaForm
    {
        #region 绘制变量

        /// <summary>
        /// Environment.TickCount of the last accepted left click; HitTest ignores menu clicks that
        /// arrive within 500 ms of it.
        /// </summary>
        int clicktick = 0;

        /// <summary>
        /// Shared by the page label in the menu band and by the title drawn over each thumbnail;
        /// both are measured with this font to centre them.
        /// </summary>
        private Font PageFont = new Font("Arial", 36f, FontStyle.Bold);

        /// <summary>
        /// One thumbnail on the overlay, tied to the board it was built from.
        /// </summary>
        internal class ScreenItem
        {
            /// <summary>
            /// Taken from the board's TempScreenBitmap; calcBound and DrawImage read its size, so
            /// it must not be null when a layout is computed.
            /// </summary>
            public Bitmap Image = null;
            public Bitmap Mirror = null;
            /// <summary>
            /// Position and size in form coordinates, assigned by calcBound and used for drawing
            /// and for every hit test.
            /// </summary>
            public Rectangle Bounds;
            /// <summary>
            /// Marks the selected item, which DrawImage leaves undarkened; OnMouseDown keeps
            /// exactly one item active by switching the flag between OldItem and CurrentItem.
            /// </summary>
            public bool Active = false;
            public CBoard Board = null;
            /// <summary>
            /// Text drawn over the thumbnail; it falls back to the item's 1-based position when the
            /// board has no title.
            /// </summary>
            public string Title = "";
        }

        /// <summary>
        /// The open title editor, or null when none is open; while it is set, double-clicks are
        /// ignored, and SetTitle commits it and clears it.
        /// </summary>
        private frmTextBox textBox1 = null;

        /// <summary>
        /// The composed frame last passed to SetBitmap; full repaints dispose it and build a new
        /// one, while partial repaints draw into it in place.
        /// </summary>
        private Bitmap m_screenImage = null;

        /// <summary>
        /// Display order of the thumbnails; dragging reorders it, and csFree copies this order back
        /// into BoardList on close.
        /// </summary>
        private List<ScreenItem> m_itemList = null;
        /// <summary>
        /// The selected item; OldItem keeps the one selected before the latest press so OnMouseUp
        /// can repaint just those two.
        /// </summary>
        private ScreenItem CurrentItem = null;
        private ScreenItem OldItem = null;
        /// <summary>
        /// Where the left button went down, compared against later moves to decide when a press
        /// turns into a drag.
        /// </summary>
        private Point LastPoint = Point.Empty;
        private bool IsMouseDown = false;
        private bool IsDrag = false;

        /// <summary>
        /// Time the pointer first reached a page edge during a drag; DateTime.MinValue means no
        /// edge wait is running.
        /// </summary>
        private DateTime LastTime = DateTime.MinValue;

        /// <summary>
        /// Overwritten with the board count in csInit and after each delete.
        /// </summary>
        private int AllCount = 12;
        /// <summary>
        /// Number of pages, ceiling of AllCount / PageSize; stays -1 only until csInit runs.
        /// </summary>
        private int PageCount = -1;
        /// <summary>
        /// Current page, 1-based, kept between 1 and PageCount by the paging code.
        /// </summary>
        private int Page = 1;
        /// <summary>
        /// List index of the first item on the current page, always (Page - 1) * PageSize; for
        /// example Page 3 gives 12.
        /// </summary>
        private int PageIndex = -1;
        /// <summary>
        /// Items per page; calcBound places them three per row, so six fill two rows.
        /// </summary>
        private int PageSize = 6;

        /// <summary>
        /// Snapshot of the frame taken when a drag starts (and again after a page flip); each mouse
        /// move restores it before drawing the drag overlay.
        /// </summary>
        private Bitmap CloneScreenImage = null;


        #region 菜单

        /// <summary>
        /// Menu buttons laid out once in csInit along the top band, right-aligned with 5 px gaps:
        /// previous, next, close.
        /// </summary>
        private DrawButton btn_NextPage;
        private DrawButton btn_PrevPage;
        private DrawButton btn_Close;

        /// <summary>
        /// Link and delete icons are shared by every thumbnail; DrawImage draws them at each item's
        /// corner, and OnMouseDown moves them onto each item in turn to hit-test it.
        /// </summary>
        private DrawButton btn_Link;
        private DrawButton btn_DelPage;
        /// <summary>
        /// Used only as a positioned text box for the "Page n/m" label; clicking it opens the slide
        /// viewer.
        /// </summary>
        private DrawButton lbl_Title;

        /// <summary>
        /// The 100 px band across the top that holds the menu; Empty means the menu has not been
        /// laid out yet.
        /// </summary>
        private Rectangle MenuRectangle = Rectangle.Empty;
        #endregion

        #endregion

        #region 公共属性

        /// <summary>
        /// Because csInit places the form at (0, 0), this equals the client area and serves both as
        /// the frame bitmap size and as the area filled with the dark backdrop.
        /// </summary>
        public Rectangle ScreenRectangle
        {
            get { return new Rectangle(this.Location, this.Size); }
        }

        public Bitmap ScreenImage
        {
            get { return m_screenImage; }
            set { m_screenImage = value; }
        }

        private List<ScreenItem> ItemList
        {
            get { return m_itemList; }
            set { m_itemList = value; }
        }

        #endregion

        #region 创建和释放

        /// <summary>
        /// Layout and the item list depend on CV.DrawVar.BoardList at construction time, so the
        /// board list must be filled before the form is created.
        /// </summary>
        public frmPageScreen()
        {
            InitializeComponent();
            csInit();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // frmPagerScreen
            // 
            this.ClientSize = new System.Drawing.Size(320, 240);
            this.Name = "frmPagerScreen";
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void csInit()
        {
            // Covers the whole screen area, builds one item per board in BoardList order, lays
            // them out, selects the first item and, on first use, lays out the menu band.
            // ItemList[0] is read directly, so at least one board must exist. Example: 13 boards
            // give PageCount = ceil(13 / 6) = 3 and, for Page 1, PageIndex 0.
            this.Location = Point.Empty;
            this.Size = Utilities.ScreenArea.Size;

            AllCount = CV.DrawVar.BoardList.Count;
            PageCount = (int)Math.Ceiling(1.0 * AllCount / PageSize);
            PageIndex = (Page - 1) * PageSize;

            this.ItemList = new List<ScreenItem>();
            int index = 0;
            foreach (CBoard b in CV.DrawVar.BoardList)
            {
                index += 1;
                ScreenItem item = new ScreenItem();
                item.Board = b;
                item.Image = b.TempScreenBitmap;
                item.Title = b.Title;
                if (item.Title.Length == 0)
                {
                    item.Title = index.ToString();
                }
                ItemList.Add(item);
            }
            calcBound();

            this.CurrentItem = this.ItemList[0];
            CurrentItem.Active = true;
            #region 菜单

            // The menu layout depends only on the form width, so it is built once; later rebuilds
            // of the list leave it in place.
            if (MenuRectangle == Rectangle.Empty)
            {
                MenuRectangle = new Rectangle(0, 0, this.Width, 100);
                //链接
                btn_Link = new DrawButton(CV.ResourceVar.EffectIconResource.
                    GetObject("btn_link") as Bitmap);
                //删除页
                btn_DelPage = new DrawButton(CV.ResourceVar.EffectIconResource.
                    GetObject("btn_DelPage") as Bitmap);

                //关闭
                btn_Close = new DrawButton(CV.ResourceVar.EffectIconResource.
                    GetObject("btn_closeapp0") as Bitmap);
                // Close sits flush in the top-right corner, and the next and previous buttons step
                // left from it, each 5 px from its neighbour.
                btn_Close.X = MenuRectangle.Right - btn_Close.Width;
                btn_Close.Y = MenuRectangle.Top;

                //下一页
                btn_NextPage = new DrawButton(CV.ResourceVar.EffectIconResource.
                    GetObject("btn_NextPage") as Bitmap);
                btn_NextPage.X = btn_Close.X - btn_NextPage.Width - 5;
                btn_NextPage.Y = btn_Close.Y;

                //上一页
                btn_PrevPage = new DrawButton(CV.ResourceVar.EffectIconResource.
                    GetObject("btn_PrevPage") as Bitmap);
                btn_PrevPage.X = btn_NextPage.X - btn_PrevPage.Width - 5;
                btn_PrevPage.Y = btn_NextPage.Y;

                // PageCount must already be computed here, because the label is measured with its
                // final text to centre it in the band.
                string title = "Page " + Page + "/" + PageCount;
                Graphics g = this.CreateGraphics();
                float height = Utilities.GetHeight(PageFont, g);
                float fontwidth = g.MeasureString(title, PageFont).Width;
                g.Dispose();
                Point point = new Point((int)(MenuRectangle.Width / 2 - fontwidth / 2),
                    (int)(MenuRectangle.Height / 2 - height / 2));
                lbl_Title = new DrawButton("");
                lbl_Title.Text = title;
                lbl_Title.Bounds = new Rectangle(point.X, point.Y, (int)fontwidth, (int)height);
            }

            #endregion

            // Gives the form its first frame; OnShown repaints again after moving to the current
            // board's page.
            InvalidateEx();
        }

        /// <summary>
        /// Writes the overlay's ordering back to the application: BoardList is cleared and refilled
        /// in ItemList order, skipping null or deleted boards. ScreenNumber is the item's 1-based
        /// position in ItemList, counting skipped items, so a board after a deleted one keeps a gap
        /// in numbering. Also detaches the form from CV.s_frmPageScreen.
        /// </summary>
        public void csFree()
        {
            CV.s_frmPageScreen = null;
            // The empty catch also covers a null ScreenImage when no frame was ever built.
            try
            {
                ScreenImage.Dispose();
            }
            catch { }

            CV.DrawVar.BoardList.Clear();
            int index = 0;
            CBoard b = null;
            foreach (ScreenItem item in ItemList)
            {
                index += 1;
                b = item.Board;
                if (b != null && (!b.IsDelete))
                {
                    b.ScreenNumber = index;
                    CV.DrawVar.BoardList.Add(b);
                }
            }
        }

        #endregion

        #region 内部函数

        /// <summary>
        /// 只用于删除页面后，重新刷新列表
        /// </summary>
        private void clearList()
        {
            // Rebuilds the items from BoardList after a page delete, with the same title fallback
            // as csInit, then reselects the first item. Page counts are not updated here;
            // OnMouseDown recomputes them and repaints after this call.
            ItemList.Clear();
            int index = 0;
            foreach (CBoard b in CV.DrawVar.BoardList)
            {
                index += 1;
                ScreenItem item = new ScreenItem();
                item.Board = b;
                item.Image = b.TempScreenBitmap;
                item.Title = b.Title;
                if (item.Title.Length == 0)
                {
                    item.Title = index.ToString();
                }
                ItemList.Add(item);
            }
            calcBound();

            this.CurrentItem = this.ItemList[0];
            CurrentItem.Active = true;
            InvalidateEx();
        }

        /// <summary>
        /// 计算可以容纳图片的最大矩形
        /// 这样的情况适用于图片全部一样大小
        /// </summary>
        private void calcBound()
        {
            // Uses the size of the image with the smallest pixel area as the one size for every
            // thumbnail, so all cells are equal whatever each board's image size.
            int minsize = int.MaxValue;
            Size maxsize = Size.Empty;
            int m;
            foreach (ScreenItem item in this.ItemList)
            {
                m = item.Image.Width * item.Image.Height;
                if (m < minsize)
                {
                    minsize = m;
                    maxsize = item.Image.Size;
                }
            }

            // Cell size of a three-column grid with margins. On a 1920x1080 screen: gw = 1870 / 3
            // = 623, gh = 1050 / 3 = 350.
            int gw = (this.Width - 50) / 3;
            int gh = (this.Height - 30) / 3;
            int i = 0;
            int j = 0;
            int k = 0;
            int leftoffset = 0;
            int topoffset = 0;
            int w, h;
            double per = 1.0;

            foreach (ScreenItem item in ItemList)
            {
                // Steps the column k for each item after the first and wraps to the next row j
                // every three items: positions 0..5 become columns 0,1,2,0,1,2 in rows
                // 0,0,0,1,1,1.
                if (i != 0)
                {
                    k++;
                }
                if (i != 0 && i % 3 == 0)
                {
                    j++;
                    k = 0;
                }
                leftoffset = k * gw;
                topoffset = j * gh;
                #region 把图片缩放到合适的尺寸，并设置其位置
                w = maxsize.Width;
                h = maxsize.Height;
                per = 1;
                // Only a landscape size is scaled to the cell width minus 32 px and centred in its
                // cell; any other size is used at full size with no centring. Example: 1920x1080
                // with gw 623 gives per = 591 / 1920, w = 591, h = 332, left = k*623 + 16, top =
                // j*350 + 9.
                if (w > h)
                {
                    per = 1.0 * (gw - 32) / w;
                    w = (int)(w * per);
                    h = (int)(h * per);
                    leftoffset += gw / 2 - w / 2;
                    topoffset += gh / 2 - h / 2;
                }
                // Pushes the grid down by half the screen height minus one thumbnail height; in
                // the 1080-high example that adds 540 - 332 = 208, so row 0 starts at y 217.
                topoffset += this.Height/2-h;
                item.Bounds = new Rectangle(leftoffset, topoffset, w, h);
                #endregion
                i += 1;

                // Restarts positions after each full page, so items 6..11 reuse the same slots as
                // items 0..5 and only PageIndex decides which set is drawn.
                if (i % PageSize == 0)
                {
                    i = 0;
                    j = 0;
                    k = 0;
                }
            }
        }
        
        /// <summary>
        /// 更新屏幕
        /// </summary>
        public void InvalidateEx()
        {
            // Full rebuild of the frame; callers use this after any change to items, page or
            // titles.
            this.UpdateScreen();
        }

        /// <summary>
        /// Flips pages when a dragged item rests near a side edge. The first call within 30 px of
        /// an edge only starts the timer in LastTime; a later call flips once 500 ms have passed at
        /// the right edge or 250 ms at the left edge, then clears the timer. The snapshot is
        /// retaken after the flip so the drag overlay is drawn over the new page.
        /// </summary>
        public void CheckDragPage(Point pt)
        {
            if (!IsDrag) return;
            if (pt.X >= this.Width - 30)
            {
                //下一页
                if (Page >= PageCount) return;
                if (LastTime == DateTime.MinValue)
                {
                    LastTime = DateTime.Now;
                    return;
                }
                else
                {
                    DateTime dt = DateTime.Now;
                    TimeSpan ts = dt.Subtract(LastTime);
                    if (ts.TotalMilliseconds > 500)
                    {
                        LastTime = DateTime.MinValue;
                        Page++;
                        PageIndex = (Page - 1) * PageSize;
                        lbl_Title.Text = "Page " + Page + "/" + PageCount;
                        UpdateScreen();
                        if (CloneScreenImage != null) CloneScreenImage.Dispose();
                        CloneScreenImage = (Bitmap)this.ScreenImage.Clone();
                    }
                }
            }
            else if (pt.X <= 30)
            {
                //上一页
                if (Page <= 1) return;

                if (LastTime == DateTime.MinValue)
                {
                    LastTime = DateTime.Now;
                    return;
                }
                else
                {
                    DateTime dt = DateTime.Now;
                    TimeSpan ts = dt.Subtract(LastTime);
                    if (ts.TotalMilliseconds > 250)
                    {
                        LastTime = DateTime.MinValue;
                        Page--;
                        PageIndex = (Page - 1) * PageSize;
                        lbl_Title.Text = "Page " + Page + "/" + PageCount;
                        UpdateScreen();
                        if (CloneScreenImage != null) CloneScreenImage.Dispose();
                        CloneScreenImage = (Bitmap)this.ScreenImage.Clone();
                    }
                }
            }
        }

        /// <summary>
        /// 绘制菜单
        /// </summary>
        /// <param name="clientDC"></param>
        /// <param name="rect"></param>
        void DrawMenu(Graphics clientDC, Rectangle rect)
        {
            //绘制上下页按钮
            btn_PrevPage.DrawImage(clientDC);
            // Buttons first, then the page label outlined in black by four copies offset 2 px and
            // finished with a white copy on top so it stays readable on the dark backdrop.
            btn_NextPage.DrawImage(clientDC);
            //绘制关闭按钮
            btn_Close.DrawImage(clientDC);

            clientDC.DrawString(lbl_Title.Text, PageFont, Brushes.Black,
                (PointF)new Point(lbl_Title.X - 2, lbl_Title.Y));
            clientDC.DrawString(lbl_Title.Text, PageFont, Brushes.Black,
                (PointF)new Point(lbl_Title.X + 2, lbl_Title.Y));
            clientDC.DrawString(lbl_Title.Text, PageFont, Brushes.Black,
                (PointF)new Point(lbl_Title.X, lbl_Title.Y - 2));
            clientDC.DrawString(lbl_Title.Text, PageFont, Brushes.Black,
                (PointF)new Point(lbl_Title.X, lbl_Title.Y + 2));
            clientDC.DrawString(lbl_Title.Text, PageFont, Brushes.White,
                lbl_Title.Location);
            
        }

        /// <summary>
        /// 拖动
        /// </summary>
        /// <param name="dragitem"></param>
        /// <param name="point"></param>
        private void DragItem(ScreenItem dragitem, Point point)
        {
            // Drops the dragged item onto the first inactive item on the current page whose bounds
            // contain the pointer; the dragged item is the active one, so it never matches itself.
            // Nothing changes if the pointer is over no other thumbnail.
            Rectangle dragrect = dragitem.Bounds;
            dragrect.X = point.X - dragrect.Width / 2;
            dragrect.Y = point.Y - dragrect.Height / 2;

            ScreenItem item = null;
            for (int i = this.PageIndex; i < this.PageIndex + PageSize; i++)
            {
                if (i > this.ItemList.Count - 1)
                {
                    break;
                }
                ScreenItem sitem = this.ItemList[i];
                if (!sitem.Active)
                {
                    Point dpoint = dragrect.Location;
                    dpoint.X += dragrect.Width / 2;
                    if (sitem.Bounds.Contains(point))
                    {
                        item = sitem;
                        break;
                    }
                }
            }
            if (item != null)
            {
                int gindex = ItemList.IndexOf(item);
                int dindex = ItemList.IndexOf(dragitem);

                // Moving backwards: removing then inserting at the target's old index puts the
                // dragged item just before the target. [A,B,C,D], drag D onto B: [A,B,C] then
                // [A,D,B,C].
                if (dindex > gindex)
                {
                    ItemList.Remove(dragitem);
                    ItemList.Insert(gindex, dragitem);
                }
                else
                {
                    // Moving forwards: after removing the dragged item the target has shifted down
                    // by one, and the rebuild inserts the dragged item before the element now at
                    // the target's old index, so it lands just after the target. [A,B,C,D], drag A
                    // onto C: [B,C,D] then [B,C,A,D].
                    ItemList.Remove(dragitem);
                    List<ScreenItem> sourceitemList = new List<ScreenItem>();
                    foreach (ScreenItem sitem in ItemList)
                    {
                        sourceitemList.Add(sitem);
                    }
                    ItemList.Clear();
                    for (int i = 0; i < sourceitemList.Count; i++)
                    {
                        ScreenItem backitem = sourceitemList[i];
                        if (i == gindex)
                        {
                            ItemList.Add(dragitem);
                            ItemList.Add(backitem);
                        }
                        else
                        {
                            ItemList.Add(backitem);
                        }
                    }
                    // Reached when the target was the last element: no index in the shorter list
                    // equals gindex, so the dragged item is appended. Drag A onto D gives
                    // [B,C,D,A].
                    if (ItemList.Count == sourceitemList.Count)
                    {
                        ItemList.Add(dragitem);
                    }
                }
                // Bounds follow list position, so the layout must be recomputed after every
                // reorder.
                calcBound();
            }
        }

        /// <summary>
        /// Draws the dragged thumbnail centred on the pointer at 30% opacity, using a colour matrix
        /// whose alpha row scales alpha by 0.3, then tints in blue whichever current-page item lies
        /// under the pointer to mark the drop target.
        /// </summary>
        private void DragImage(Graphics clientDC, ScreenItem dragitem, Point point)
        {
            Rectangle dragrect = dragitem.Bounds;
            dragrect.X = point.X - dragrect.Width / 2;
            dragrect.Y = point.Y - dragrect.Height / 2;

            float[][] ptsArray ={ 
                                    new float[] {1, 0, 0, 0, 0},
                                    new float[] {0, 1, 0, 0, 0},
                                    new float[] {0, 0, 1, 0, 0},
                                    new float[] {0, 0, 0, 0.3f, 0},
                                    new float[] {0, 0, 0, 0, 1}};
            ColorMatrix clrMatrix = new ColorMatrix(ptsArray);
            ImageAttributes imgAttributes = new ImageAttributes();
            imgAttributes.SetColorMatrix(clrMatrix,
                  ColorMatrixFlag.Default,
                  ColorAdjustType.Bitmap);
            clientDC.DrawImage(dragitem.Image, dragrect, 0, 0,dragitem.Image.Width,
                dragitem.Image.Height, GraphicsUnit.Pixel, imgAttributes);
            for (int i = this.PageIndex; i < this.PageIndex + PageSize; i++)
            {
                if (i > this.ItemList.Count - 1)
                {
                    return;
                }
                ScreenItem item = this.ItemList[i];
                Point dpoint = dragrect.Location;
                dpoint.X += dragrect.Width / 2;
                if (item.Bounds.Contains(point))
                {
                    //绘制放置区
                    clientDC.FillRectangle(new SolidBrush(Color.FromArgb(33, Color.Blue)), item.Bounds);
                }
            }

        }

        /// <summary>
        /// 绘制图片
        /// </summary>
        /// <param name="clientDC"></param>
        /// <param name="item"></param>
        private void DrawImage(Graphics clientDC, ScreenItem item)
        {
            //相片缩略图
            clientDC.DrawImage(item.Image, item.Bounds,
                                    new Rectangle(0, 0, item.Image.Width, item.Image.Height),
                                    GraphicsUnit.Pixel);

            //绘制暗化区
            if (!item.Active)
            {
                // Darkens every item except the selected one with a 50-alpha black layer, which is
                // how the selection is shown.
                clientDC.FillRectangle(new SolidBrush(Color.FromArgb(50, Color.Black)), item.Bounds);
            }
            //绘制边框
            clientDC.DrawRectangle(new Pen(Color.Black, 1f), item.Bounds);
            //绘制链接
            int x = item.Bounds.Right - btn_Link.Width / 2;
            // Centres the link icon on the thumbnail's top-right corner and puts the delete icon
            // 10 px plus its own height below it; OnMouseDown repeats this exact arithmetic to
            // hit-test them, so the two must change together.
            int y = item.Bounds.Top - btn_Link.Height / 2;
            int join = 10;
            clientDC.DrawImage(btn_Link.Image, x, y);

            //删除
            clientDC.DrawImage(btn_DelPage.Image, x, y + join+btn_DelPage.Height);

            //绘制文本
            float height = Utilities.GetHeight(PageFont, clientDC);
            // Centres the title on the thumbnail with a white outline and black text, the reverse
            // of the menu label's colours.
            float fontwidth = clientDC.MeasureString(item.Title, PageFont).Width;
            PointF point = new PointF(item.Bounds.Left + (item.Bounds.Width / 2 - fontwidth / 2),
                item.Bounds.Top + (item.Bounds.Height / 2 - height / 2));
            clientDC.DrawString(item.Title, PageFont, Brushes.White, new PointF(point.X - 2, point.Y));
            clientDC.DrawString(item.Title, PageFont, Brushes.White, new PointF(point.X + 2, point.Y));
            clientDC.DrawString(item.Title, PageFont, Brushes.White, new PointF(point.X, point.Y - 2));
            clientDC.DrawString(item.Title, PageFont, Brushes.White, new PointF(point.X, point.Y + 2));
            clientDC.DrawString(item.Title, PageFont, Brushes.Black, point);
        }

        /// <summary>
        /// 刷新图片
        /// </summary>
        private void UpdateScreen(ScreenItem olditem, ScreenItem newitem)
        {
            // Partial repaint after a selection change: redraws the previous item only if it is on
            // the current page, then the new one, into the existing frame so their darkening swaps
            // without rebuilding the rest.
            if (ScreenImage == null) return;
            Graphics clientDC = Graphics.FromImage(ScreenImage);
            int oldindex = ItemList.IndexOf(olditem);
            if (oldindex >= PageIndex && oldindex < PageIndex + PageSize)
            {
                DrawImage(clientDC, olditem);
            }
            DrawImage(clientDC, newitem);
            SetBitmap(ScreenImage);
        }

        /// <summary>
        /// 绘制图片
        /// </summary>
        private void UpdateScreen()
        {
            // Builds a fresh frame: a 204-alpha black backdrop over the whole screen, the up to
            // PageSize items starting at PageIndex drawn with bicubic scaling, and the menu band
            // on top.
            if (ScreenImage != null) ScreenImage.Dispose();
            ScreenImage = null;
            if (ScreenImage == null)
            {
                ScreenImage = new Bitmap(this.ScreenRectangle.Width, this.ScreenRectangle.Height);

                Graphics clientDC = Graphics.FromImage(ScreenImage);
                clientDC.FillRectangle(new SolidBrush(Color.FromArgb(204, Color.Black)), ScreenRectangle);
                clientDC.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                for (int i = this.PageIndex; i < this.PageIndex + PageSize; i++)
                {
                    if (i > this.ItemList.Count - 1)
                    {
                        break;
                    }
                    ScreenItem item = this.ItemList[i];
                    DrawImage(clientDC, item);
                }
                DrawMenu(clientDC, MenuRectangle);
                clientDC.Dispose();
            }
            SetBitmap(ScreenImage);
        }

        /// <summary>
        /// With no button down, only updates the cursor: a hand over the close, next and previous
        /// buttons, an arrow elsewhere. On a left press, commits any open title editor, then runs
        /// close, page or slide viewer for whichever menu target was hit. The 500 ms guard only
        /// stops this method; OnMouseDown still goes on to test the thumbnails.
        /// </summary>
        private void HitTest(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.None)
            {
                if (btn_Close.HitTest(e.Location))
                {
                    this.Cursor = CV.CursorVar.HandCursor;
                    return;
                }
                else if (btn_NextPage.HitTest(e.Location))
                {
                    this.Cursor = CV.CursorVar.HandCursor;
                    return;
                }
                else if (btn_PrevPage.HitTest(e.Location))
                {
                    this.Cursor = CV.CursorVar.HandCursor;
                    return;
                }
                else
                {
                    this.Cursor = CV.CursorVar.ArrowCursor;
                    return;
                }
            }
            if (e.Button == MouseButtons.Left)
            {
                // The int subtraction stays correct when TickCount wraps because C# arithmetic is
                // unchecked by default.
                int i = Environment.TickCount;
                if (i - this.clicktick < 500)
                {
                    return;
                }
                this.clicktick = i;
                SetTitle(null, null);
                if (btn_Close.HitTest(e.Location))
                {
                    Close();
                    return;
                }
                if (btn_NextPage.HitTest(e.Location))
                {
                    NextPage();
                    return;
                }
                if (btn_PrevPage.HitTest(e.Location))
                {
                    PrevPage();
                    return;
                }
                if (lbl_Title.HitTest(e.Location))
                {
                    SlideView();
                    return;
                }
                return;
            }
        }


        private void SlideView()
        {
            // The slide viewer opens modally, and only when Utilities.CheckVersionMethod accepts
            // the name "frmSlideViewer".
            if (Utilities.CheckVersionMethod("frmSlideViewer"))
            {
                frmSlideViewer frmsc = new frmSlideViewer();
                frmsc.ShowDialog();
            }
        }

        /// <summary>
        /// 下一页
        /// </summary>
        void NextPage()
        {
            // Stays on the last page instead of moving past PageCount.
            if (Page >= PageCount) return;
            Page++;
            this.GotoPage();
        }

        /// <summary>
        /// 上一页
        /// </summary>
        void PrevPage()
        {
            // Stays on page 1 instead of moving below it.
            if (Page <= 1) return;
            Page--;
            this.GotoPage();
        }

        /// <summary>
        /// 转到指定的屏幕
        /// </summary>
        public void GotoPage()
        {
            // Recomputes the first index and the label from Page and repaints; callers must set
            // Page within 1..PageCount first.
            PageIndex = (Page - 1) * PageSize;
            lbl_Title.Text = "Page " + Page + "/" + PageCount;
            UpdateScreen();
        }

        /// <summary>
        /// Commits a title edit when an editor is open: with a null title, the text and the target
        /// item come from the editor (its Tag holds the ScreenItem); otherwise the given title and
        /// tag are used. The title goes to both the board and the item, the editor closes and the
        /// frame is rebuilt; textBox1 is cleared in every case.
        /// </summary>
        public void SetTitle(string title, object tag)
        {
            if (textBox1 != null)
            {
                if (title == null)
                {
                    ScreenItem item = (ScreenItem)textBox1.Tag;
                    title = textBox1.Title;
                    item.Board.Title = title;
                    item.Title = title;
                    textBox1.Close();
                    UpdateScreen();
                }
                else
                {
                    ScreenItem item = (ScreenItem)tag;
                    item.Board.Title = title;
                    item.Title = title;
                    textBox1.Close();
                    UpdateScreen();
                }
            }
            textBox1 = null;
        }

        /// <summary>
        /// 关闭动画
        /// </summary>
        void AnimationClose()
        {
            // Fades the overlay out on a low-priority worker thread: the count falls from 9 to 1,
            // each step sets alpha to count / 10 * 255 (9 gives 229, 1 gives 25) and waits 33 ms,
            // then the form shows NoneBitmap and closes. Every form call is marshalled through
            // CV.s_frmDrawSurface.Invoke, and any exception ends the fade silently.
            Byte animationAlpha = 255;
            int animationCount = 10;

            Thread thread = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        animationCount--;
                        if (animationCount <= 0)
                        {
                            CV.s_frmDrawSurface.Invoke(new ControlDelegate(delegate
                            {
                                this.SetBitmap(CV.DrawVar.NoneBitmap);
                                this.Close();
                            }));
                            break;
                        }
                        else
                        {
                            CV.s_frmDrawSurface.Invoke(new ControlDelegate(delegate
                            {
                                animationAlpha = (Byte)(animationCount / (float)10.0 * 255);
                                this.SetBitmap(this.ScreenImage, animationAlpha);
                            }));

                            Thread.Sleep(33);
                        }

                    }
                }
                catch { }
            }); thread.Priority = ThreadPriority.Lowest; thread.Start();
        }

        private delegate void ControlDelegate();
        #endregion

        #region 事件
        /// <summary>
        /// Runs the menu checks in HitTest first, then tests each current-page item in order: its
        /// link icon opens that board and fades the overlay out, its delete icon asks for
        /// confirmation and removes the board, and its body selects it. Selection only updates
        /// flags here; the repaint waits for OnMouseUp so a press that becomes a drag is not
        /// redrawn twice.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            HitTest(e);
            if (e.Button == MouseButtons.Left)
            {
               
                    for (int i = this.PageIndex; i < this.PageIndex + PageSize; i++)
                    {
                        if (i > this.ItemList.Count - 1)
                        {
                            return;
                        }
                        ScreenItem item = this.ItemList[i];
                        //设置链接的坐标
                        btn_Link.X = item.Bounds.Right - btn_Link.Width / 2;
                        btn_Link.Y = item.Bounds.Top - btn_Link.Height / 2;
                        btn_DelPage.X = btn_Link.X;
                        btn_DelPage.Y = btn_Link.Y + 10 + btn_DelPage.Height;

                        if (btn_Link.Bounds.Contains(e.Location))
                        {
                            CV.DrawVar.GotoPage(item.Board);
                            this.AnimationClose();
                            return;
                        }
                        else if (btn_DelPage.Bounds.Contains(e.Location))
                        {
                            DialogResult result = MessageBox.Show(CV.LanguageVar.LanguageManager.GetString
                                ("frmPageScreen.MakeSureDelete"), "Sample Whiteboard", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                            if (result == DialogResult.OK)
                            {

                                CV.DrawVar.DelPage(item.Board, true);
                                // When a single board is left and the current board has no
                                // snapshot, it gets a copy of NoneBitmap so the rebuilt list has
                                // an image to measure and draw.
                                if ((CV.DrawVar.BoardList.Count == 1) && (CV.DrawVar.CurrentBoard.TempScreenBitmap == null))
                                {
                                    CV.DrawVar.CurrentBoard.TempScreenBitmap = CV.DrawVar.NoneBitmap.Clone() as Bitmap;
                                }
                                clearList();
                                AllCount = CV.DrawVar.BoardList.Count;
                                PageCount = (int)Math.Ceiling(1.0 * AllCount / PageSize);
                                // Keeps Page valid when the last page empties: going from 7 boards
                                // to 6 makes PageCount 1, so Page 2 becomes 1.
                                if (Page > PageCount) Page = PageCount;
                                GotoPage();
                                // With only one board left there is nothing to arrange, so the
                                // overlay closes and csFree writes the list back.
                                if (CV.DrawVar.BoardList.Count == 1)
                                {
                                    Close();
                                }
                            }
                            return;
                        }
                        else if (item.Bounds.Contains(e.Location))
                        {
                            OldItem = this.CurrentItem;
                            this.CurrentItem = item;
                            OldItem.Active = false;
                            CurrentItem.Active = true;
                            LastPoint = e.Location;
                            IsMouseDown = true;
                            return;
                        }
                    }
            }
        }

        /// <summary>
        /// Ending a drag reorders the list at the drop point, rebuilds the whole frame and drops
        /// the snapshot. A plain click that changed the selection repaints only the two affected
        /// thumbnails.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            //拖动松开的时候
            if (IsDrag)
            {
                IsDrag = false;
                DragItem(CurrentItem, e.Location);
                this.UpdateScreen();
                try
                {
                    CloneScreenImage.Dispose();
                }
                catch { }
                CloneScreenImage = null;
                IsMouseDown = false;
                return;
            }
            else
            {
                if (IsMouseDown && (OldItem != CurrentItem))
                {
                    UpdateScreen(OldItem, CurrentItem);
                }
            }
            IsMouseDown = false;
            IsDrag = false;
        }

        /// <summary>
        /// Moves without the left button only update the cursor. During a drag, each move may flip
        /// pages, restores the clean snapshot, draws the translucent item at the pointer and pushes
        /// the frame. A held press becomes a drag only after the pointer has moved more than 4 px
        /// horizontally and more than 2 px vertically; the current frame is saved at that moment.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button != MouseButtons.Left) HitTest(e);

            if (e.Button == MouseButtons.Left)
            {
                if (IsDrag)
                {
                    CheckDragPage(e.Location);
                    if (ScreenImage != null) ScreenImage.Dispose();
                    ScreenImage = (Bitmap)CloneScreenImage.Clone();
                    Graphics clientDC = Graphics.FromImage(ScreenImage);
                    DragImage(clientDC,CurrentItem, e.Location);
                    clientDC.Dispose();
                    SetBitmap(ScreenImage);
                }
                else
                {
                    if (IsMouseDown)
                    {
                        //拖动区域大于一定范围时才开始拖动
                        if (Math.Abs(LastPoint.X - e.Location.X) > 4)
                        {
                            if (Math.Abs(LastPoint.Y - e.Location.Y) > 2)
                            {
                                IsDrag = true;
                                try
                                {
                                    CloneScreenImage.Dispose();
                                }
                                catch { }
                                CloneScreenImage = (Bitmap)ScreenImage.Clone();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens a title editor over the double-clicked thumbnail, unless a drag is running or an
        /// editor is already open. The event arguments are cast to MouseEventArgs to read the
        /// button and location. The item is tinted blue while editing, and the editor is tagged
        /// with the item so SetTitle can find its target later.
        /// </summary>
        protected override void OnDoubleClick(EventArgs ee)
        {
            base.OnDoubleClick(ee);
            if (IsDrag) return;
            if (textBox1 != null) return;
            MouseEventArgs me = (MouseEventArgs)ee;
            if (me.Button == MouseButtons.Left)
            {
                ScreenItem item = null;
                for (int i = this.PageIndex; i < this.PageIndex + PageSize; i++)
                {
                    if (i > this.ItemList.Count - 1)
                    {
                        break;
                    }
                    ScreenItem sitem = this.ItemList[i];
                    if (sitem.Bounds.Contains(me.Location))
                    {
                        item = sitem;
                        break;
                    }
                }
                if (item != null)
                {
                    Graphics clientDC = Graphics.FromImage(ScreenImage);
                    //绘制放置区
                    clientDC.FillRectangle(new SolidBrush(Color.FromArgb(33, Color.Blue)), item.Bounds);
                    clientDC.Dispose();
                    SetBitmap(ScreenImage);

                    textBox1 = new frmTextBox();
                    textBox1.Tag = item;
                    textBox1.Left = item.Bounds.Left + (item.Bounds.Width / 2 - textBox1.Bounds.Width / 2);
                    textBox1.Top = item.Bounds.Top + (item.Bounds.Height / 2 - textBox1.Bounds.Height / 2);
                    textBox1.Owner = this;
                    textBox1.Title = item.Title;
                    textBox1.Show();
                }


            }
        }

        /// <summary>
        /// Opens on the page holding the current board: its index in BoardList divided by PageSize,
        /// plus one. Index 7 with PageSize 6 gives page 2.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            int index = 0;
            foreach (CBoard b in CV.DrawVar.BoardList)
            {
                if (b == CV.DrawVar.CurrentBoard)
                {
                    break;
                }
                index += 1;
            }
            Page = index / PageSize + 1;
            GotoPage();
        }

        /// <summary>
        /// Every close path, including the fade and the close button, reaches csFree here, so the
        /// reordered list is written back once the form is closed.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            this.csFree();
        }
        #endregion
    }
}
