/*
 * Runs a borderless, topmost strip along the bottom of the screen that shows a row of fish-eye
 * menu items and turns their clicks, drags and global hotkeys into drawing-tool, page, effect and
 * project commands. Ready sets it up in a fixed order: this menu and the side menus are built, the
 * full-screen surface forms are created and chained by Owner, saved icon windows are restored,
 * project pages are opened from the archive in args, and a starting tool is chosen. Mouse events
 * reach HitTest with method 0 for move, 1 for press and 2 for release. Most actions end in
 * ButtonBaseClick(object), which dispatches on a tag string. A 250 ms UI timer polls the cursor
 * for long-press right clicks, page-button hovers, icon drags and menu leave. A background thread
 * keeps repositioning the trash and collapse menus until CV.ProjectVar.IsClose is set. Logout and
 * Save handle shutdown and writing the project zip or an .exe package.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Threading;


namespace ZenraNor
{
    /// <summary>
    /// Derives from PerPixelAlphaForm, so what the user sees is the bitmap handed to SetBitmap
    /// rather than normal control painting; InvalidateEx is the only place here that pushes a
    /// bitmap that way.
    /// </summary>
    public class frmFishEyeMenu : PerPixelAlphaForm
    {
        //for taskbar
        const int GWL_EXSTYLE = -20;
        /// <summary>
        /// Extended-style index and bits used in OnLoad: setting the tool-window bit and clearing
        /// the app-window bit keeps this strip's button off the taskbar.
        /// </summary>
        const int WS_EX_TOOLWINDOW = 0x00000080;
        const int WS_EX_APPWINDOW = 0x00040000;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Forms timer created in csInit; its Tick runs MonitorTimer_Tick on the UI thread every
        /// 250 ms for the whole life of the form.
        /// </summary>
        private System.Windows.Forms.Timer MonitorTimer;
        /// <summary>
        /// Lowest-priority thread running MonitorThread_Tick; its loop exits only when
        /// CV.ProjectVar.IsClose becomes true, which Logout sets.
        /// </summary>
        private System.Threading.Thread MonitorThread;
        private Rectangle m_TrashBound;
        /// <summary>
        /// Screen-space rectangle of the btn_empty item, computed by RefreshSomething; stays
        /// Rectangle.Empty until that first runs with the item present.
        /// </summary>
        private Rectangle m_EmptyBound = Rectangle.Empty;
      
        //fisheye
        private Point MyMousePositon = Point.Empty;
        /// <summary>
        /// Press state and press time of this menu, written by HitTest. MonitorTimer_Tick needs
        /// both: a press held over 500 ms that moves far enough becomes a drag, and HitTest counts
        /// a release more than 1000 ms after the press as no click.
        /// </summary>
        private bool m_MouseDown;
        private int m_MouseClickTick;  
        /// <summary>
        /// Screen cursor position from the previous timer tick; when the cursor has not moved,
        /// MonitorTimer_Tick runs only CheckColorPicker and skips all drag and leave checks.
        /// </summary>
        private Point m_LastMousePositon = Point.Empty;

        /// <summary>
        /// FaceBitmap is the full rendered face that InvalidateEx shows; PaintBackGround rebuilds
        /// it and UpdateScreen patches single items. FaceBitmap2 is cloned right after every full
        /// repaint and serves as the clean source that method 2 of UpdateScreen copies back over an
        /// item's area.
        /// </summary>
        private Bitmap m_FaceBitmap;
        private Bitmap m_FaceBitmap2;

        /// <summary>
        /// Maps each menu item that was dragged out of a fish-eye menu to its floating frmIconFunc
        /// window. The timer adds an entry only after ContainsKey fails, and LoadIconFunc fills it
        /// from the saved layout at startup; items from both the bottom and the right menu share
        /// this one table.
        /// </summary>
        public Dictionary<CFishEyeItem, frmIconFunc> IconFuncTable = new Dictionary<CFishEyeItem, frmIconFunc>();

        /// <summary>
        /// FishEyeList is the list painted and hit-tested. InitMenu makes it the same object as
        /// FuncList, so removing an item through one removes it from the other; FuncListCopies
        /// holds the membership as first built, for RestoreMenu.
        /// </summary>
        private CFishEyeList m_FishEyeList;
        private CFishEyeList m_FuncList;
        private CFishEyeList FuncListCopies;

        /// <summary>
        /// Item handles looked up by name after InitMenu builds the list. MonitorTimer_Tick
        /// compares the item under the cursor against the three page items, and RefreshSomething
        /// maps EmptyItem's bounds to screen space.
        /// </summary>
        private CFishEyeItem m_EmptyItem;
        private CFishEyeItem m_PrevPageItem;
        private CFishEyeItem m_NextPageItem;
        private CFishEyeItem m_NewPageItem;
        /// <summary>
        /// Tick count of the last accepted Ctrl+Alt hotkey; HotKey ignores another one that arrives
        /// within 200 ms of it.
        /// </summary>
        private int HotKeyTick;
        /// <summary>
        /// Latch set at the start of Logout so a second call, such as from OnFormClosing, returns
        /// at once. It is reset to false only when the user answers Cancel in a save prompt, and
        /// OnFormClosing cancels the close while it is false.
        /// </summary>
        private bool logout;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets only window chrome. The 791 by 197 size is replaced by InitMenu, which stretches
        /// the form to the screen width and 180 pixels high.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ClientSize = new System.Drawing.Size(791, 197);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmFishEyeMenu";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "frmFishEyeMenu";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Written by HitTest on press and release. MonitorTimer_Tick reads it, together with the
        /// same property on the right menu, to decide whether a held press may turn into an icon
        /// drag.
        /// </summary>
        public bool IsMouseDown
        {
            get { return m_MouseDown; }
            set { m_MouseDown = value; }
        }

        public int MouseClickTick
        {
            get { return m_MouseClickTick; }
            set { m_MouseClickTick = value; }
        }

        public Bitmap FaceBitmap
        {
            get { return m_FaceBitmap; }
            set { m_FaceBitmap = value; }
        }

        public Bitmap FaceBitmap2
        {
            get { return m_FaceBitmap2; }
            set { m_FaceBitmap2 = value; }
        }

        public CFishEyeList FishEyeList
        {
            get { return m_FishEyeList; }
            set { m_FishEyeList = value; }
        }

        public CFishEyeList FuncList
        {
            get { return m_FuncList; }
            set { m_FuncList = value; }
        }

        public CFishEyeItem EmptyItem
        {
            get { return m_EmptyItem; }
            set { m_EmptyItem = value; }
        }

        public CFishEyeItem PrevPageItem
        {
            get { return m_PrevPageItem; }
            set { m_PrevPageItem = value; }
        }

        public CFishEyeItem NextPageItem
        {
            get { return m_NextPageItem; }
            set { m_NextPageItem = value; }
        }

        public CFishEyeItem NewPageItem
        {
            get { return m_NewPageItem; }
            set { m_NewPageItem = value; }
        }

        public Rectangle TrashBound
        {
            get { return m_TrashBound; }
            set { m_TrashBound = value; }
        }

        public Rectangle EmptyBound
        {
            get { return m_EmptyBound; }
            set { m_EmptyBound = value; }
        }

        /// <summary>
        /// Desktop mode is defined as the mouse surface being hidden. Before that form exists the
        /// getter reports true and the setter does nothing.
        /// </summary>
        public bool IsDesktopMode
        {
            get
            {
                if (CV.s_frmMouseSurface == null)
                {
                    return true;
                }
                return !CV.s_frmMouseSurface.Visible;
            }
            set
            {
                if (CV.s_frmMouseSurface == null)
                {
                    return;
                }
                // Entering desktop mode hides the mouse surface and leaving shows it. PageInit and
                // the item loop below run on every write, even when the value is unchanged.
                CV.s_frmMouseSurface.Visible = !value;
                CV.s_frmBackgroundSurface.PageInit();

                //--desktop mode leaves only the desktop button usable
                foreach (CFishEyeItem item in FishEyeList)
                {
                    if (item.Tag.Equals("Desktop"))
                    {
                        continue;
                    }

                    if (item.Name.Equals("btn_monitor"))
                    {
                        item.Visible = !value;
                    }
                    else if (item.Name.Equals("btn_monitor2"))
                    {
                        item.Visible = value;
                    }
                    else
                    {
                        item.Enable = !value;
                    }
                }
                // The Visible and Enable changes only reach the screen after the whole face is
                // repainted.
                PaintBackGround();
            }
        }

        public Point LastMousePositon
        {
            get { return m_LastMousePositon; }
            set { m_LastMousePositon = value; }
        }

       
        /// <summary>
        /// The monitor timer and thread start here, before InitMenu or InitDrawSurface has run.
        /// Their handlers therefore check for a null CurrentBoard or null menu forms before using
        /// them.
        /// </summary>
        public frmFishEyeMenu()
        {
            InitializeComponent();
            csInit();
        }

        private void csInit()
        {

            // Custom painting with double buffering, so control-level redraws do not flicker under
            // the per-pixel bitmap.
            this.SetStyle(ControlStyles.UserPaint |
              ControlStyles.AllPaintingInWmPaint |
              ControlStyles.DoubleBuffer, true);

            // The null checks mean repeated calls never create a second timer or thread.
            if (MonitorTimer == null)
            {
                MonitorTimer = new System.Windows.Forms.Timer();
                MonitorTimer.Interval = 250;
                MonitorTimer.Tick += new EventHandler(MonitorTimer_Tick);
                MonitorTimer.Enabled = true;
            }

            
            // The thread is created as a foreground thread. Logout still ends the process through
            // Process.Kill, whatever state the loop is in.
            if (MonitorThread == null)
            {
                MonitorThread = new System.Threading.Thread(MonitorThread_Tick);
                MonitorThread.Priority = ThreadPriority.Lowest;
                MonitorThread.Start();
            }
        }

        /// <summary>
        /// Docks the form as a full-width strip on the bottom edge of Utilities.ScreenArea, then
        /// builds FuncList. Insertion order is on-screen order. The fourth constructor argument is
        /// the tag string that ButtonBaseClick matches, such as Desktop, Monitor, WB or Cut, so
        /// btn_monitor and btn_monitor2 both run Monitor and btn_record1 and btn_record2 both run
        /// Record.
        /// </summary>
        public void InitMenu()
        {            
            this.TopMost = true;
            this.Width = Utilities.ScreenArea.Width;
            this.Height = 180;
            // Y is the screen height minus 180. Example: with a 1080-pixel-high screen area the
            // strip starts at Y 900.
            this.Location = new Point(0, Utilities.ScreenArea.Height - this.Height);
            FuncList = new CFishEyeList();
            FuncList.Name = "FuncList";
            FuncList.ParentControl = this;
            FuncList.FishEyeStyle = CFishEyeList.FishEyeFlag.BottomCenter;
            FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_desktop1"), "btn_desktop1", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_desktop1"), "Desktop", null, true));
            FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_monitor"), "btn_monitor", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_monitor"), "Monitor", null, true));
            // btn_monitor2 reuses btn_monitor's caption key; IsDesktopMode shows only one of the
            // two at a time.
            FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_monitor2"), "btn_monitor2", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_monitor"), "Monitor",null,false));
            FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_wb"), "btn_wb", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_wb"), "WB", null, true));
            FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_cut"), "btn_cut", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_cut"), "Cut", null, true));
            FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_pen"), "btn_pen", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_pen"), "FreeHand",null,false));            
            FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_zoom"), "btn_zoom", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_zoom"), "Zoom", null, true));
            FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_spotlight"), "btn_spotlight", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_spotlight"), "Spotlight", null, true));
            FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_screenshade"), "btn_screenshade", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_screenshade"), "ScreenShade", null, true));
            FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_shape"), "btn_shape", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_shape"), "Shape", null, true));
            FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_printer"), "btn_printer", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_printer"), "Printer", null, true));
            // Webcam, the two record items, wizard, save and new page are only added when
            // IsStandlone is false. In standalone builds, tags such as Save can therefore only
            // arrive as strings.
            if (!CV.ProjectVar.IsStandlone)
            {
                FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_webcam"), "btn_webcam", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_webcam"), "Webcam", null, true));                          
                FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_record1"), "btn_record1", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_record1"), "Record", null, true));
                FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_record2"), "btn_record2", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_record2"), "Record",null,false));
                FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_wizard"), "btn_wizard", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_wizard"), "Wizard", null, true));
            }
            FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_pagesorter"), "btn_pagesorter", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_pagesorter"), "PageSorter", null, true));
            if (!CV.ProjectVar.IsStandlone)
            {
                FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_save"), "btn_save", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_save"), "Save", null, true));                               
            }
            FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_logout"), "btn_logout", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_logout"), "Logout", null, true));
            FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_prevpage"), "btn_prevpage", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_prevpage"), "PrevPage", null, true));
            FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_nextpage"), "btn_nextpage", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_nextpage"), "NextPage", null, true));
            if (!CV.ProjectVar.IsStandlone)
            {
                FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_newpage"), "btn_newpage", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_newpage"), "NewPage", null, true));                
            }
            // btn_empty gets the literal title "empty" and ShowHint false. UpdateScreen returns at
            // once for items without ShowHint, so no title or press state is ever drawn for it.
            FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_empty"), "btn_empty", "empty", "Empty", null, true));
            FuncList.FindByName("btn_empty").ShowHint = false;

            FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_undo"), "btn_undo", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_undo"), "Undo", null, true));
            FuncList.Add(new CFishEyeItem(CV.FisheyeVar.GetIcon("btn_redo"), "btn_redo", CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.btn_redo"), "Redo", null, true));

            // When the standalone flag keeps btn_newpage out, this lookup has nothing to find, so
            // the NewPage comparison in MonitorTimer_Tick depends on what FindByName returns for a
            // missing name.
            PrevPageItem = FuncList.FindByName("btn_prevpage");
            NextPageItem = FuncList.FindByName("btn_nextpage");
            NewPageItem = FuncList.FindByName("btn_newpage");

            // Index values go 10, 20, 30 in list order. With all 24 items (not standalone) the
            // last one, btn_redo, gets 240. In standalone builds 18 items remain and btn_redo gets
            // 180.
            for (int i = 0; i < FuncList.Count; i++)
            {
                FuncList[i].Index = (i + 1) * 10;
            }

            //--備份一份內容資料
            FuncListCopies = new CFishEyeList();
            // Keeps the item set as first built. HitTest later removes items dragged out into icon
            // windows, and RestoreMenu copies this set back.
            FuncListCopies.AddRange(FuncList);

            // From here on FishEyeList and FuncList name the same list object.
            FishEyeList = FuncList;
        }

        /// <summary>
        /// Clears and refills the same FuncList object, so FishEyeList, which aliases it, sees the
        /// full set again. The repaint then draws the restored items.
        /// </summary>
        public void RestoreMenu()
        {
            FuncList.Clear();
            FuncList.AddRange(FuncListCopies);
            FishEyeList = FuncList;
            PaintBackGround();
        }


        /// <summary>
        /// Converts the btn_empty bounds from this menu's client space to draw-surface space, then
        /// invalidates the draw surface. The draw surface is expected to exist already: Ready
        /// creates it in InitDrawSurface.
        /// </summary>
        public void RefreshSomething()
        {
            //buttonfish的空白圖片範圍
            EmptyItem = FishEyeList.FindByName("btn_empty");
            if (EmptyItem != null)
            {
                // X needs no shift because the draw surface sits at X 0. Only the vertical offset
                // between the two forms is added.
                Rectangle VirtualEmptyBound = EmptyItem.Bounds;
                // Adds the draw surface height minus this menu's height. Example: draw surface
                // 1080, menu 180, item at Y 20 gives an EmptyBound Y of 920, the item's place on
                // screen.
                VirtualEmptyBound.Y += CV.s_frmDrawSurface.Height - CV.s_frmFishEyeMenu.Height;
                EmptyBound = VirtualEmptyBound;                
            }
            CV.s_frmDrawSurface.InvalidateEx();
        }

        public void RefreshButton()
        {
            foreach (CFishEyeItem item in FishEyeList)
            {
                item.Refresh();
            }
        }

        /// <summary>
        /// Re-lays out the existing surface and menu forms to the current Utilities.ScreenArea,
        /// using the same positions InitDrawSurface uses. Unlike InitDrawSurface it creates nothing
        /// and invalidates each form after moving it.
        /// </summary>
        public void ResizeDrawSurface()
        {
            Console.WriteLine("[Trace]frmFisheyeMenu.ResizeDrawSurface");
            CV.s_frmFishEyeMenu.Width = Utilities.ScreenArea.Width;
            CV.s_frmFishEyeMenu.Height = 180;
            CV.s_frmFishEyeMenu.Location = new Point(0, Utilities.ScreenArea.Height - CV.s_frmFishEyeMenu.Height);
            CV.s_frmFishEyeMenu.PaintBackGround();
            CV.s_frmFishEyeMenu.RefreshSomething();

            // The right menu becomes a 200-pixel-wide column covering the full height at the right
            // edge.
            CV.s_frmFishEyeRightMenu.Width = 200;
            CV.s_frmFishEyeRightMenu.Height = Utilities.ScreenArea.Height;
            CV.s_frmFishEyeRightMenu.Location = new Point(Utilities.ScreenArea.Width - CV.s_frmFishEyeRightMenu.Width, 0);

            // The two collapse menus are pinned 23 pixels in from their corners: bottom-left at
            // (0, height - 23) and top-right at (width - 23, 0). Their LastLocation is set to the
            // new spot as well.
            CV.s_frmLeftBottomMenu.Location = new Point(0, Utilities.ScreenArea.Height - 23);
            CV.s_frmLeftBottomMenu.LastLocation = CV.s_frmLeftBottomMenu.Location;
            CV.s_frmLeftBottomMenu.InvalidateEx();

            CV.s_frmRightUpMenu.Location = new Point(Utilities.ScreenArea.Width - 23, 0);
            CV.s_frmRightUpMenu.LastLocation = CV.s_frmRightUpMenu.Location;
            CV.s_frmRightUpMenu.InvalidateEx();

            if (CV.s_frmTrash != null)
            {
                // The trash starts at the bottom-right corner, offset by its bitmap size.
                Point TrashPnt = Point.Empty;
                TrashPnt.X = Utilities.ScreenArea.Width - CV.s_frmTrash.CurrentBitmap.Width;
                TrashPnt.Y = Utilities.ScreenArea.Height - (CV.s_frmTrash.CurrentBitmap.Height);
                //--右方fisheye的高
                int sh = Utilities.ScreenArea.Height;
                int fh = CV.s_frmFishEyeRightMenu.FishEyeList.Height;
                int haf_h = (sh - fh) / 2;
                // TrashH is where the right menu's items would end if that list were centred
                // vertically. Example: screen 1080, list height 700: haf_h is 190 and TrashH is
                // 890. With a 200-pixel-high trash bitmap, TrashPnt.Y is 880, so 890 >= 880 and
                // the trash moves to X 0 (bottom-left).
                int TrashH = fh + haf_h;
                if (TrashH >= TrashPnt.Y)  //--太近了
                {
                    TrashPnt.X = 0;
                }

                CV.s_frmTrash.Location = TrashPnt;
                CV.s_frmTrash.LastLocation = TrashPnt;
                CV.s_frmTrash.InvalidateEx();
            }

            CV.s_frmScreenShade.Location = Point.Empty;
            CV.s_frmScreenShade.Size = Utilities.ScreenArea.Size;

            CV.s_frmMouseSurface.Location = Point.Empty;
            CV.s_frmMouseSurface.Size = Utilities.ScreenArea.Size;

            CV.s_frmEffectSurface.Location = Point.Empty;
            CV.s_frmEffectSurface.Size = Utilities.ScreenArea.Size;
            CV.s_frmEffectSurface.InvalidateEx();

            CV.s_frmSelectionSurface.Location = Point.Empty;
            CV.s_frmSelectionSurface.Size = Utilities.ScreenArea.Size;
            // Disposes the previous Graphics from CreateGraphics before making one for the resized
            // window, so repeated resizes do not leave one undisposed each time.
            if (CV.s_frmSelectionSurface.bz_drawingSurface != null)
                CV.s_frmSelectionSurface.bz_drawingSurface.Dispose();
            CV.s_frmSelectionSurface.bz_drawingSurface = CV.s_frmSelectionSurface.CreateGraphics();
            CV.s_frmSelectionSurface.InvalidateEx();

            CV.s_frmDrawSurface.Location = Point.Empty;
            CV.s_frmDrawSurface.Size = Utilities.ScreenArea.Size;
            CV.s_frmDrawSurface.InvalidateEx();


            CV.s_frmFormatter.Location = new Point(Utilities.ScreenArea.Width - CV.s_frmFormatter.Width - 100, 30);
            //全螢幕
            CV.s_frmTextSurface.Location = new Point(0, 0);

            CV.s_frmMediaSurface.Location = Point.Empty;
            CV.s_frmMediaSurface.Width = Utilities.ScreenArea.Width;
            CV.s_frmMediaSurface.Height = Utilities.ScreenArea.Height;

            CV.s_frmBackgroundSurface.Location = Point.Empty;
            CV.s_frmBackgroundSurface.Width = Utilities.ScreenArea.Width;
            CV.s_frmBackgroundSurface.Height = Utilities.ScreenArea.Height;
            CV.s_frmBackgroundSurface.InvalidateEx();
        }

        public void InitDrawSurface()
        {
            // Each surface is stored in its CV field as soon as it is created. The right menu and
            // status menu must already exist, because this method reads
            // CV.s_frmFishEyeRightMenu.FishEyeList.Height and assigns owners from both. Ready
            // builds the right menu first.
            CV.s_frmScreenShade = new frmScreenShade();
            //在此繪畫
            CV.s_frmMouseSurface = new frmMouseSurface();
            CV.s_frmEffectSurface = new frmEffectSurface();
            CV.s_frmSelectionSurface = new frmSelectionSurface();
            CV.s_frmMediaSurface = new frmMediaSurface();
            CV.s_frmDrawSurface = new frmDrawSurfaceBase();
            CV.s_frmBackgroundSurface = new frmBackgroundSurface();
            CV.s_frmFormatter = new frmFormatter();
            CV.s_frmTextSurface = new frmTextSurface();
            CV.s_frmTrash = new frmTrash();

            //--右下方
            Point TrashPnt = Point.Empty;
            // Same trash placement rule as in ResizeDrawSurface: bottom-right, unless it would
            // overlap the vertically centred right menu, in which case it moves to the left edge.
            TrashPnt.X = Utilities.ScreenArea.Width - CV.s_frmTrash.CurrentBitmap.Width;
            TrashPnt.Y = Utilities.ScreenArea.Height - (CV.s_frmTrash.CurrentBitmap.Height);
            //--右方fisheye的高
            int sh = Utilities.ScreenArea.Height;
            int fh = CV.s_frmFishEyeRightMenu.FishEyeList.Height;
            int haf_h = (sh - fh) / 2;
            int TrashH = fh + haf_h;
            if (TrashH >= TrashPnt.Y)  //--太近了
            {
                TrashPnt.X = 0;
            }
            CV.s_frmTrash.Location = TrashPnt;
            CV.s_frmScreenShade.Location = Point.Empty;
            CV.s_frmScreenShade.Size = Utilities.ScreenArea.Size;

            CV.s_frmMouseSurface.Location = Point.Empty;
            CV.s_frmMouseSurface.Size = Utilities.ScreenArea.Size;

            CV.s_frmEffectSurface.Location = Point.Empty;
            CV.s_frmEffectSurface.Size = Utilities.ScreenArea.Size;

            CV.s_frmSelectionSurface.Location = Point.Empty;
            CV.s_frmSelectionSurface.Size = Utilities.ScreenArea.Size;
            CV.s_frmSelectionSurface.bz_drawingSurface = CV.s_frmSelectionSurface.CreateGraphics();

            CV.s_frmDrawSurface.Location = Point.Empty;
            CV.s_frmDrawSurface.Size = Utilities.ScreenArea.Size;

            CV.s_frmFormatter.Location = new Point(Utilities.ScreenArea.Width - CV.s_frmFormatter.Width - 100, 30);
            CV.s_frmTextSurface.Location = new Point(0, 0); //全螢幕

            CV.s_frmMediaSurface.Location = Point.Empty;
            CV.s_frmMediaSurface.Width = Utilities.ScreenArea.Width;
            CV.s_frmMediaSurface.Height = Utilities.ScreenArea.Height;

            CV.s_frmBackgroundSurface.Location = Point.Empty;
            CV.s_frmBackgroundSurface.Width = Utilities.ScreenArea.Width;
            CV.s_frmBackgroundSurface.Height = Utilities.ScreenArea.Height;

            // Owner links set the stacking order, because an owned window stays above its owner.
            // From bottom to top: background, media, draw, selection, effect and mouse surfaces,
            // then this menu, then the trash, side menus and floating tool. The text surface and
            // formatter are owned by the right menu, the status menu by the formatter, and the
            // screen shade by the status menu.
            CV.s_frmFishEyeMenu.Owner = CV.s_frmMouseSurface;
            CV.s_frmTrash.Owner = CV.s_frmFishEyeMenu;
            
            CV.s_frmFishEyeRightMenu.Owner = CV.s_frmFishEyeMenu;
            if (CV.s_frmFishEyeLeftMenu != null)
            {
                CV.s_frmFishEyeLeftMenu.Owner = CV.s_frmFishEyeMenu;
            }

            CV.s_frmTextSurface.Owner = CV.s_frmFishEyeRightMenu;

            CV.s_frmFormatter.Owner = CV.s_frmFishEyeRightMenu;
            CV.s_frmStatusMenu.Owner = CV.s_frmFormatter;
            CV.s_frmScreenShade.Owner = CV.s_frmStatusMenu;

            // Each surface is owned by the one listed after it, so the mouse surface, which takes
            // drawing input, ends up above every other surface layer.
            CV.s_frmMouseSurface.Owner = CV.s_frmEffectSurface;
            CV.s_frmEffectSurface.Owner = CV.s_frmSelectionSurface;
            CV.s_frmSelectionSurface.Owner = CV.s_frmDrawSurface;
            CV.s_frmDrawSurface.Owner = CV.s_frmMediaSurface;
            CV.s_frmMediaSurface.Owner = CV.s_frmBackgroundSurface;

            // The floating tool replaces the strip's face. With ShowFloating set, InvalidateEx
            // always shows CV.DrawVar.NoneBitmap instead of FaceBitmap.
            if (CV.FisheyeVar.ShowFloating)
            {
                CV.s_frmFloatingTool = new frmFloatingTool();
                CV.s_frmFloatingTool.TopMost = true;
                CV.s_frmFloatingTool.Owner = CV.s_frmFishEyeMenu;
                CV.s_frmFloatingTool.Show();
            }

            // The collapse menus get constructor arguments 0 and 1 and sit in the bottom-left and
            // top-right corners, 23 pixels in, topmost and owned by this menu.
            CV.s_frmLeftBottomMenu = new frmFisheyeCollapseMenu(0);
            CV.s_frmLeftBottomMenu.TopMost = true;
            CV.s_frmLeftBottomMenu.Location = new Point(0, Utilities.ScreenArea.Height-23);
            CV.s_frmLeftBottomMenu.Owner = CV.s_frmFishEyeMenu;

            CV.s_frmRightUpMenu = new frmFisheyeCollapseMenu(1);
            CV.s_frmRightUpMenu.TopMost = true;
            CV.s_frmRightUpMenu.Location = new Point(Utilities.ScreenArea.Width - 23, 0);
            CV.s_frmRightUpMenu.Owner = CV.s_frmFishEyeMenu;
        }

        /// <summary>
        /// This drops every loaded board and creates a fresh temp project folder named with a new
        /// GUID. It reads only ObneVex.ini from the archive given in args[0]. With no existing
        /// file, or a BoardCount of 0, a single whiteboard page is created and nothing is
        /// extracted. A non-numeric BoardCount makes Convert.ToInt32 throw out of InitPage.
        /// </summary>
        public void InitPage(string[] args)
        {
            // Iterates a ToArray snapshot, so DelPage may change BoardList without breaking the
            // foreach over it.
            if (CV.DrawVar.BoardList != null && CV.DrawVar.BoardList.Count > 0)
            {
                foreach (CBoard item in CV.DrawVar.BoardList.ToArray())
                {
                    CV.DrawVar.DelPage(item, false);
                }
            }            

            // Each call gets a new folder under ObneVexData named temp plus a fresh GUID.
            // Extraction and attached files go there, so earlier sessions' folders are never
            // reused.
            CV.ProjectVar.ProjectZipPath = CV.RuntimeVar.ObneVexData + "\\temp" + Utilities.NewGuid();
            string attachedPath = "";
            // If creating the attached folder throws, the error is swallowed and
            // ProjectAttachedPath keeps whatever value it had before.
            try
            {
                attachedPath = CV.ProjectVar.ProjectZipPath + "\\attached";
                if (!Directory.Exists(attachedPath))
                {
                    Directory.CreateDirectory(attachedPath);
                }
                CV.ProjectVar.ProjectAttachedPath = attachedPath;
            }
            catch { }

            int boardcount = 0;
            string parentpath = "";            
            string obnevexid = "";
            CZip zip = new CZip();

            // Only an existing file in args[0] counts. A missing or nonexistent path leaves
            // boardcount at 0, and the method then builds a single new page.
            if (args != null && args.Length > 0 && File.Exists(args[0]))
            {
                CV.ProjectVar.NxbPath = args[0];
                CV.ProjectVar.Arguments = args;
                zip.ZipFilePath = CV.ProjectVar.Arguments[0];
                // An empty return means no ini could be extracted; the project is then handled
                // like a new one, but NxbPath and Arguments stay set.
                string inifile = zip.ViewFileToDisk("ObneVex.ini");

                if (inifile.Length > 0)
                {
                    CINI cini = new CINI(inifile);
                    boardcount = Convert.ToInt32(cini.ReadValue("ObneVex", "BoardCount"));
                    parentpath = cini.ReadValue("ObneVex", "ParentImage");
                    obnevexid = cini.ReadValue("ObneVex", "ObneVexID","");
                    CV.ProjectVar.ProjectINIFile = inifile;
                }
            }
            // Only an empty string is replaced with a new GUID; a null ID passes through to
            // ObneVexID unchanged.
            if (obnevexid != null && obnevexid.Length==0)
            {
                obnevexid = Utilities.NewGuid();
            }
            CV.ProjectVar.ObneVexID = obnevexid;

            // The new-project path: one board numbered 1, already open and in whiteboard mode,
            // then shown. The early return skips extraction, the parent image and the duplicate-ID
            // check.
            if (boardcount == 0)
            {
                CBoard board1 = new CBoard(1);
                CV.DrawVar.BoardList.Add(board1);
                board1.IsOpenBoard = true;
                board1.WBMode = true;
                CV.DrawVar.ShowFirstPage();

                //如果是簡報檔
                if (CV.ProjectVar.IsSlideShow)
                {
                    CDoc document = new CDoc("不可能存在的ppt", new Point(5, 5), new Point(30, 30));
                    board1.ShapeList.Add(document);
                    document.DocumentMode = CDoc.DocumentType.PPT;
                    document.Play();
                }
                return;
            }

            // Extracts the whole archive with an empty password into the temp folder created
            // above; the board folders and attached files are read from there.
            zip.Password = "";
            zip.OutputPath = CV.ProjectVar.ProjectZipPath;
            zip.ExecUnZip();
            //--parent image
            if (parentpath != null && parentpath.Length > 0)
            {
                // Only the file name of the stored ParentImage path is kept and joined to the
                // extraction folder. Save writes the full temporary path it used into the ini, but
                // adds the file itself at the root of the zip.
                parentpath = CV.ProjectVar.ProjectZipPath + "\\" + System.IO.Path.GetFileName(parentpath);
                CBoard.ParentImage = new Bitmap(parentpath);
            }
            // Boards are numbered from 1 and point at folders Board1 to BoardN, matching the
            // folder names Save writes. They are not opened here: IsOpenBoard stays false, and
            // ChangePage calls OpenBoard on the first visit.
            for (int i = 0; i < boardcount; i++)
            {
                CBoard board = new CBoard(i + 1);
                board.IsOpenBoard = false;
                board.OpenBoardPath = CV.ProjectVar.ProjectZipPath + "\\Board" + (i + 1);
                board.PreOpenBoardData();
                CV.DrawVar.BoardList.Add(board);
            }
            //--有可能板面是複製出來的於是ID會重複
            foreach (CBoard item1 in CV.DrawVar.BoardList)
            {
                // For each board, the others are scanned for the same BoardID. On the first match
                // the outer board gets a new GUID and the scan stops. Example: IDs A, A, B: the
                // first board becomes X; the second A then matches nothing, so the result is X, A,
                // B, all distinct.
                foreach (CBoard item2 in CV.DrawVar.BoardList)
                {
                    if (item1 != item2)
                    {
                        if (item1.BoardID.Equals(item2.BoardID))
                        {
                            item1.BoardID = Utilities.NewGuid();
                            break;
                        }
                    }
                }
            }

            CV.DrawVar.ShowFirstPage();
        }

        /// <summary>
        /// Shows or hides every overlay form according to CV.DrawVar.CaptureMode; callers flip that
        /// flag first, as the Desktop command does. Desktop mode is always left before either
        /// branch runs.
        /// </summary>
        public void ChangeMenu()
        {
            if (IsDesktopMode)
            {
                IsDesktopMode = false;
            }

            // Capture mode: the minimized button is hidden and every menu, icon window, corner
            // menu, surface layer, formatter and text surface is shown again.
            if (CV.DrawVar.CaptureMode)
            {
                if (CV.s_frmMinimum != null)
                {
                    CV.s_frmMinimum.Hide();
                }

                CV.s_frmFishEyeMenu.Show();
                CV.s_frmFishEyeMenu.Focus();

                CV.s_frmFishEyeRightMenu.Show();

                if (CV.s_frmFishEyeLeftMenu != null)
                {
                    CV.s_frmFishEyeLeftMenu.Show();
                }
                CV.s_frmStatusMenu.Show();

                // Floating icon windows share visibility with the menus, so they come back here
                // and are hidden in the other branch.
                foreach (KeyValuePair<CFishEyeItem, frmIconFunc> de in IconFuncTable)
                {
                    frmIconFunc item = de.Value;
                    item.Show();
                }

                CV.s_frmTrash.Show();

                CV.s_frmLeftBottomMenu.Show();
                CV.s_frmRightUpMenu.Show();

                CV.s_frmScreenShade.Show();
                CV.s_frmMouseSurface.Show();
                CV.s_frmEffectSurface.Show();
                CV.s_frmSelectionSurface.Show();
                CV.s_frmDrawSurface.Show();
                CV.s_frmMediaSurface.Show();
                CV.s_frmBackgroundSurface.Show();

                CV.s_frmFormatter.Show();
                CV.s_frmTextSurface.Show();

                // Undoes what the minimized branch did to the art window: it is owned by the
                // status menu again and made topmost, then shown.
                if (CV.s_frmArt != null)
                {
                    CV.s_frmArt.Hide();
                    CV.s_frmArt.Owner = CV.s_frmStatusMenu;
                    CV.s_frmArt.TopMost = true;
                    CV.s_frmArt.Show();
                }

                if (CV.s_frmWizard != null)
                {                    
                    CV.s_frmWizard.Show();
                }

                if (CV.s_frmWebcam != null)
                {
                    if (CV.WebcamVar.ShowMode.Equals("VR"))
                    {
                        CV.s_frmWebcam.Show();                        
                    }
                    else
                    {
                        CV.s_frmWebcam.Show();                   
                    }
                }

                // Paired with the call in the other branch, which passes true when the overlays
                // are hidden.
                Utilities.SetStartMenuVisibility(false);
     
            }
            else
            {
                // frmMinimum is created once and reused. It is sized to its own bitmap and kept
                // topmost.
                if (CV.s_frmMinimum == null)
                {
                    CV.s_frmMinimum = new frmMinimum();
                    CV.s_frmMinimum.Size = CV.s_frmMinimum.CurrentBitmap.Size;
                    // X uses the screen-area width but Y uses the primary screen's working-area
                    // height. Example: working height 1040 and a 64-pixel bitmap place it at Y
                    // 976.
                    CV.s_frmMinimum.Location = new Point(Utilities.ScreenArea.Width - CV.s_frmMinimum.Width, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - CV.s_frmMinimum.Height);
                    CV.s_frmMinimum.TopMost = true;
                }
                CV.s_frmMinimum.Show();

                CV.s_frmFishEyeMenu.Hide();
                CV.s_frmFishEyeRightMenu.Hide();
                if (CV.s_frmFishEyeLeftMenu != null)
                {
                    CV.s_frmFishEyeLeftMenu.Hide();
                }
                CV.s_frmStatusMenu.Hide();
                foreach (KeyValuePair<CFishEyeItem, frmIconFunc> de in IconFuncTable)
                {
                    frmIconFunc item = de.Value;
                    item.Hide();
                }
              

                CV.s_frmTrash.Hide();
                CV.s_frmLeftBottomMenu.Hide();
                CV.s_frmRightUpMenu.Hide();

                CV.s_frmScreenShade.Hide();
                CV.s_frmMouseSurface.Hide();
                CV.s_frmEffectSurface.Hide();
                CV.s_frmSelectionSurface.Hide();
                CV.s_frmDrawSurface.Hide();
                CV.s_frmMediaSurface.Hide();
                CV.s_frmBackgroundSurface.Hide();
                CV.s_frmFormatter.Hide();
                CV.s_frmTextSurface.Hide();

                // The art window is not hidden. It is detached from its owner and loses TopMost,
                // so it can stay on the desktop below other windows.
                if (CV.s_frmArt != null)
                {
                    CV.s_frmArt.Owner = null;
                    CV.s_frmArt.TopMost = false;
                }

                if (CV.s_frmWizard != null)
                {                    
                    CV.s_frmWizard.Hide();
                }

                // In VR mode the webcam window hides along with the overlays; in any other mode it
                // is shown.
                if (CV.s_frmWebcam != null)
                {
                    if (CV.WebcamVar.ShowMode.Equals("VR"))
                    {
                        CV.s_frmWebcam.Hide();
                    }
                    else
                    {
                        CV.s_frmWebcam.Show();
                    }
                }
                Utilities.SetStartMenuVisibility(true);
                CV.s_frmDrawSurface.InvalidateEx();
            }
            // CheckArraw runs after either branch, so the pencil cursor comes back whenever
            // FreeHand is the active tool.
            CV.s_frmFishEyeMenu.CheckArraw();
        }

        /// <summary>
        /// Startup sequence; each step needs the one before it. The menus must exist before
        /// InitDrawSurface reads the right menu's height and sets owners. The trash form from
        /// InitDrawSurface must exist before LoadIconFunc makes it the owner of icon windows.
        /// InitPage must come after InitDrawSurface.
        /// </summary>
        public void Ready(string[] args)
        {
            // Builds this strip, the right menu and, when present, the left menu. None of the
            // surface forms exist yet.
            CV.s_frmFishEyeMenu.InitMenu();
            CV.s_frmFishEyeRightMenu.InitMenu();
            if (CV.s_frmFishEyeLeftMenu != null)
            {
                CV.s_frmFishEyeLeftMenu.InitMenu();
            }
            //--讀取iconfunc
            if (CV.ProjectVar.UsingIconFunc)
            {
                // FuncList loads its configuration first. The two right-menu lists are loaded
                // afterwards and receive new CFishEyeList wrappers around the NoUseItemList of
                // lists already loaded.
                CV.s_frmFishEyeMenu.FuncList.LoadConfig(FuncList, CV.s_frmFishEyeRightMenu.FishPenList, CV.s_frmFishEyeRightMenu.FishShapeList);
                CV.s_frmFishEyeRightMenu.FishPenList.LoadConfig(CV.s_frmFishEyeRightMenu.FishPenList, CV.s_frmFishEyeRightMenu.FishShapeList, CV.s_frmFishEyeMenu.FuncList, new CFishEyeList(CV.s_frmFishEyeMenu.FuncList.NoUseItemList), new CFishEyeList(CV.s_frmFishEyeRightMenu.FishShapeList.NoUseItemList));
                CV.s_frmFishEyeRightMenu.FishShapeList.LoadConfig(CV.s_frmFishEyeRightMenu.FishShapeList, CV.s_frmFishEyeRightMenu.FishPenList, CV.s_frmFishEyeMenu.FuncList, new CFishEyeList(CV.s_frmFishEyeMenu.FuncList.NoUseItemList), new CFishEyeList(CV.s_frmFishEyeRightMenu.FishPenList.NoUseItemList));
            }
            // Creates the surface forms, the trash and the collapse menus and links their owners.
            CV.s_frmFishEyeMenu.InitDrawSurface();
            // Restores floating icon windows from IconFunc.ini; the trash created just above
            // becomes their owner.
            LoadIconFunc();
            // When a corner-menu flag is off, that collapse menu is collapsed and its menu is
            // moved to the stored LastValue: Left for the bottom strip and Top for the right menu.
            if (!CV.FisheyeVar.LeftBottomMenu)
            {
                CV.s_frmLeftBottomMenu.doCollapse(false);
                CV.s_frmFishEyeMenu.Left = CV.s_frmLeftBottomMenu.LastValue;
            }
            if (!CV.FisheyeVar.RightUpMenu)
            {
                CV.s_frmRightUpMenu.doCollapse(false);
                CV.s_frmFishEyeRightMenu.Top = CV.s_frmRightUpMenu.LastValue;
            }
            CV.s_frmFishEyeMenu.InitPage(args); //這個需要晚於InitDrawSurface DrawSurface會讀取
            CV.s_frmFishEyeMenu.ChangeMenu();
            // The trash and both collapse menus take their current spot as LastLocation before
            // ChangeLocation runs, with CheckLocation now enabled.
            CV.s_frmTrash.LastLocation = CV.s_frmTrash.Location;
            CV.s_frmTrash.CheckLocation = true;
            CV.s_frmTrash.ChangeLocation();
            CV.s_frmRightUpMenu.LastLocation = CV.s_frmRightUpMenu.Location;
            CV.s_frmRightUpMenu.CheckLocation = true;
            CV.s_frmRightUpMenu.ChangeLocation();
            CV.s_frmLeftBottomMenu.LastLocation = CV.s_frmLeftBottomMenu.Location;
            CV.s_frmLeftBottomMenu.CheckLocation = true;
            CV.s_frmLeftBottomMenu.ChangeLocation();

            TouchManager.CheckDualPenDevice1(null);


            // With no project path the session starts in FreeHand; with an opened project it
            // starts in Pointer (selection). ButtonBaseClick returns at once while
            // CV.ProjectVar.IsLoadProject is false, so no tool is set if that flag is still off
            // here.
            if (CV.ProjectVar.NxbPath == null || CV.ProjectVar.NxbPath.Length == 0)
            {
                ButtonBaseClick(("FreeHand"));
            }
            else
            {
                ButtonBaseClick("Pointer");
            }
           
        }

        public void SplashFinished()
        {
            CheckArraw();
        }

        /// <summary>
        /// Makes CV.DrawVar.CurrentBoard the visible page. A board that is not yet loaded is opened
        /// on its first visit. If its type is not Normal, the method returns right after OpenBoard,
        /// skipping media, surface refresh and the previous-page cleanup.
        /// </summary>
        public void ChangePage(bool update)
        {
            ObneVexCore.FreeHandCore();

            // Boards from InitPage start unopened, so this is where their saved data is loaded.
            if (!CV.DrawVar.CurrentBoard.IsOpenBoard)
            {
                CV.DrawVar.CurrentBoard.OpenBoard();
                if (CV.DrawVar.CurrentBoard.MyBoardType != DrawVariable.BoardType.Normal)
                {
                    return;
                }
                CV.DrawVar.UpdateScreenNumber();
            }

            // Stops media of the outgoing page and runs the leave and load hooks before media for
            // the new page starts.
            ClearPreviousPage(update);
            //開啟mediasurface

            CV.s_frmMediaSurface.StartMedia(CV.DrawVar.CurrentBoard);
            CV.s_frmMediaSurface.UpdateMediaOwner();
            CV.s_frmBackgroundSurface.PageInit();
            CV.s_frmScreenShade.PageInit();            
            CV.s_frmEffectSurface.PageInit();
            CV.s_frmStatusMenu.InvalidateEx(true);
            CV.s_frmDrawSurface.InvalidateEx();

            // Thumbnails are only refreshed when the page-sorter window is not open and the caller
            // asked for an update.
            if (CV.s_frmPageScreen == null)
            {
                if (update)
                {
                    CV.DrawVar.CurrentBoard.UpdateTempScreen();
                }
            }
            
            CV.s_frmFishEyeMenu.CheckArraw();  //--當換頁時游標型態要回復喔
            CV.s_frmMouseSurface.Activate();  // 換頁之前要執行Activate 否則如果更改小工具時無法使游標即時改變
            // The spotlight-move tool only makes sense while the page has a spotlight effect.
            // After switching to a page without one, the tool falls back to Selection.
            if(CV.DrawVar.MyDrawType == DrawVariable.DrawingType.SpotlightMove && CV.DrawVar.CurrentBoard.EffectMode != DrawVariable.DrawingType.Spotlight)
            {
                ButtonBaseClick("Selection");
            }
          
        }

    
        /// <summary>
        /// Closes out the page recorded in CV.DrawVar.PreviousBoard and then records CurrentBoard
        /// as the previous one. On the first page PreviousBoard is null: the media steps are
        /// skipped, but the leave and load hooks still run, with null passed to OnLeave.
        /// </summary>
        private void ClearPreviousPage(bool update)
        {
            // The outgoing page's thumbnail is refreshed before its media stop, but only when the
            // page sorter is closed and update is true.
            if (CV.DrawVar.PreviousBoard != null)
            {
                if (CV.s_frmPageScreen == null)
                {
                    if (update)
                    {
                        CV.DrawVar.PreviousBoard.UpdateTempScreen(); //--避免拿來紙縮圖
                    }
                }

                CV.s_frmMediaSurface.StopMedia(CV.DrawVar.PreviousBoard);
                CV.s_frmMediaSurface.ClearMediaOwner(CV.DrawVar.PreviousBoard);
            }

            //-- 做一些物件的ONLEAVE ONLOAD
            if (CV.DrawVar.PreviousBoard != CV.DrawVar.CurrentBoard)
            {
                //若webcam可關閉
                if (CV.s_frmWebcam != null)
                {
                    // Only a borderless webcam window is closed on a page change; a webcam window
                    // with a border stays open.
                    if (CV.s_frmWebcam.FormBorderStyle == FormBorderStyle.None)
                    {
                        CV.s_frmWebcam.Close();
                    }
                }

                // Both hooks are called on the current board's ShapeList: OnLeave receives the
                // previous board and OnLoad the current one. They run only when the page actually
                // changed.
                CV.DrawVar.CurrentBoard.ShapeList.OnLeave(CV.DrawVar.PreviousBoard, "");
                CV.DrawVar.CurrentBoard.ShapeList.OnLoad(CV.DrawVar.CurrentBoard, "");
            }          

            // Recording the board here makes a second call for the same page skip the leave and
            // load hooks.
            CV.DrawVar.PreviousBoard = CV.DrawVar.CurrentBoard;
        }

        /// <summary>
        /// Pushes the face to the per-pixel window. In floating-tool mode it always shows
        /// CV.DrawVar.NoneBitmap, so the strip stays blank. Otherwise it shows FaceBitmap, and does
        /// nothing before the first PaintBackGround.
        /// </summary>
        public void InvalidateEx()
        {
            if (CV.FisheyeVar.ShowFloating)
            {
                SetBitmap(CV.DrawVar.NoneBitmap);
            }
            else
            {
                if (FaceBitmap != null)
                {
                    SetBitmap(FaceBitmap);
                }
            }
        }

        /// <summary>
        /// Full repaint with the magnifier focus at (0, 0). Menu state changes and the end of the
        /// leave animation use this overload.
        /// </summary>
        public void PaintBackGround()
        {
            PaintBackGround(0, 0);
        }

        /// <summary>
        /// Rebuilds both face bitmaps from FishEyeList. X and Y are the client-space focus point
        /// passed to FishEyeList.Paint: OnMouseMove passes the cursor, and the leave animation
        /// passes a sliding Y.
        /// </summary>
        public void PaintBackGround(int X, int Y)
        {
            Graphics g = null;

            // Both old bitmaps are disposed before new ones are made, so each repaint holds at
            // most one pair. This runs on every mouse move in fish-eye mode.
            if (FaceBitmap != null)
            {
                FaceBitmap.Dispose();
                FaceBitmap = null;
            }

            if (FaceBitmap2 != null)
            {
                FaceBitmap2.Dispose();
                FaceBitmap2 = null;
            }           

            // Sized to the form at the time of the call, so after a resize the next repaint
            // produces a face of the new size.
            FaceBitmap = new Bitmap(this.Width, this.Height);  
            g = Graphics.FromImage(FaceBitmap);        
            g.SmoothingMode = SmoothingMode.AntiAlias;
            FishEyeList.Paint(g, X, Y);
            g.Dispose();

            // FaceBitmap2 is cloned before any hover title is drawn into FaceBitmap, so it stays
            // the clean base that UpdateScreen's method 2 copies back.
            FaceBitmap2 = (Bitmap)FaceBitmap.Clone();
            InvalidateEx();
        }

        /// <summary>
        /// Patches one item into FaceBitmap and re-shows it. method 0 draws the item's title
        /// (hover), 1 repaints the item (press), and 2 erases the item's bounds and copies that
        /// area from FaceBitmap2 (release). Items with ShowHint false are never patched.
        /// </summary>
        public void UpdateScreen(CFishEyeItem item, int method)
        {
            if (!item.ShowHint) 
            {
                return;
            }
          
            try
            {
                // Other method values draw nothing but still re-show the face through
                // InvalidateEx.
                if (method == 0)
                {
                    Graphics g = null;
                    g = Graphics.FromImage(FaceBitmap);
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    item.PaintTitle(g, FishEyeList.FishEyeStyle);
                    g.Dispose();
                }
                else if (method == 1)
                {
                    Graphics g = null;
                    g = Graphics.FromImage(FaceBitmap);
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    item.Paint(g, FishEyeList.FishEyeStyle);
                    g.Dispose();
                }
                else if (method == 2)
                {
                    // Erasing first matters: the face has per-pixel alpha, so drawing the clean
                    // copy over the old pixels without clearing them could leave parts of the
                    // pressed image.
                    Utilities.EmtpyBitmap(FaceBitmap, item.Bounds);
                    Utilities.CopyBitmap(FaceBitmap, FaceBitmap2, item.Bounds, item.Bounds);
                }
                InvalidateEx();
            }
            catch (Exception ex)
            {
                MessageBox.Show("ErrorMessage", ex.ToString());
            }
        }

        /// <summary>
        /// Runs RefreshSomething once the window is first shown, so EmptyBound reflects the real
        /// item bounds.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            RefreshSomething();
        }

        /// <summary>
        /// Handles mouse input for the non-fish-eye strip and for presses and releases. method 0 is
        /// move, 1 is press and 2 is release. State is kept in FishEyeList.CurrentItem plus
        /// IsMouseDown and MouseClickTick.
        /// </summary>
        public void HitTest(Point eLocation, MouseButtons eButton, int method)
        {
            Point HitPoint = Point.Empty;
            HitPoint = eLocation;
            // Any Y below 140 is treated as 150, so hovering in the lowest part of the 180-pixel
            // strip still hits the item row. Example: Y 141 and Y 179 both test as 150. Press
            // handling uses the unclamped point.
            if (HitPoint.Y > 140) HitPoint.Y = 150;

            // Hover: a new enabled item under the cursor takes over from the previous one, whose
            // title area is erased, and gets its own title drawn.
            if (method == 0)
            {
                if (eButton == MouseButtons.None)
                {
                    // Disabled items are ignored for hover, so the previous item stays current.
                    CFishEyeItem item = FishEyeList.GetFishEyeItem(HitPoint);
                    if (item != null && FishEyeList.CurrentItem != item)
                    {
                        if(item.Enable)
                        {
                            if (FishEyeList.CurrentItem != null)
                            {
                                FishEyeList.CurrentItem.IsMouseOver = false;
                                Utilities.EmtpyBitmap(FaceBitmap, FishEyeList.CurrentItem.TextRectangle);
                            }
                            FishEyeList.CurrentItem = item;
                            FishEyeList.CurrentItem.IsMouseOver = true;
                            UpdateScreen(item, method);
                        }
                    }

                    // Leaving every item clears the old title and press state, redraws that item
                    // through UpdateScreen and forgets the current item.
                    if (item == null && FishEyeList.CurrentItem!=item)
                    {
                        FishEyeList.CurrentItem.IsMouseDown = false;
                        FishEyeList.CurrentItem.IsMouseOver = false;
                        Utilities.EmtpyBitmap(FaceBitmap, FishEyeList.CurrentItem.TextRectangle);
                        UpdateScreen(FishEyeList.CurrentItem, method);
                        FishEyeList.CurrentItem = null;
                    }
                }
                else if (eButton == MouseButtons.Left)
                {
                    // A move with the left button held does nothing further either way.
                    if (FishEyeList.CurrentItem != null)
                    {
                        return;
                    }
                }
            }
            else if (method == 1)
            {
                // Press: records the press and its time, takes the item under the cursor as
                // current when none is set yet, and draws it pressed.
                if (eButton == MouseButtons.Left)
                {
                    IsMouseDown = true;
                    // MonitorTimer_Tick measures the 500 ms drag delay and HitTest the 1000 ms
                    // click limit from this value.
                    MouseClickTick = Environment.TickCount;
                    if (FishEyeList.CurrentItem == null)
                    {
                        // Uses the raw point rather than the clamped one used for hover.
                        CFishEyeItem item = FishEyeList.GetFishEyeItem(eLocation);
                        if (item != null && item.Enable)
                        {
                            FishEyeList.CurrentItem = item;
                            FishEyeList.CurrentItem.IsMouseDown = true;
                            UpdateScreen(FishEyeList.CurrentItem, method);
                        }
                    }
                    else
                    {
                        FishEyeList.CurrentItem.IsMouseDown = true;
                        UpdateScreen(FishEyeList.CurrentItem, method);
                    }

                    
                    // Start and end are set to the same screen point, so the drag distance
                    // MonitorTimer_Tick computes starts at 0.
                    if (FishEyeList.CurrentItem != null && FishEyeList.CurrentItem.Enable)
                    {
                        FishEyeList.CurrentItem.StartPoint = System.Windows.Forms.Cursor.Position;
                        FishEyeList.CurrentItem.EndPoint = System.Windows.Forms.Cursor.Position;
                        FishEyeList.CurrentItem.DoDrag = false;
                    }
                }
            }
            else if (method == 2) //--up
            {
                //--判斷是否點到
                bool IsClick = true;
                // A release more than 1000 ms after the press is never a click. Example: press at
                // tick 5000 and release at 6200 gives 1200, so no command runs.
                if (Environment.TickCount - MouseClickTick > 1000)
                {
                    IsClick = false;
                }

                IsMouseDown = false;                
                MouseClickTick = 0;

                try
                {
                    // Release resets the item's hover, press and drag flags and repaints it with
                    // method 2.
                    if (FishEyeList.CurrentItem != null && FishEyeList.CurrentItem.Enable)
                    {
                        if (FishEyeList.CurrentItem.DoDrag)
                        {
                            IsClick = false;
                        }

                        FishEyeList.CurrentItem.IsMouseOver = false;
                        FishEyeList.CurrentItem.IsMouseDown = false;
                        FishEyeList.CurrentItem.DoDrag = false;
                        UpdateScreen(FishEyeList.CurrentItem, method);
                        // A command runs only for a left-button release that was neither too slow
                        // nor a drag.
                        if (IsClick)
                        {
                            if (eButton == MouseButtons.Left)
                            {
                                ButtonBaseClick(FishEyeList.CurrentItem);
                            }
                        }
                        // A drag that created an icon window removes the item from the menu; the
                        // window is then checked at its centre point, half its width and height in
                        // from its top-left corner.
                        if (CV.ProjectVar.UsingIconFunc && !IsClick)
                        {
                            if (IconFuncTable.ContainsKey(FishEyeList.CurrentItem))
                            {
                                FishEyeList.Remove(FishEyeList.CurrentItem);
                                PaintBackGround();

                                // The table is keyed by the item object, so the lookup still works
                                // after the item was removed from the list.
                                frmIconFunc iconfunc = IconFuncTable[FishEyeList.CurrentItem];
                                Point LOC = iconfunc.Location;
                                LOC.X += iconfunc.Width / 2;
                                LOC.Y += iconfunc.Height / 2;
                                iconfunc.CheckItemWhere(LOC);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("hittest=" + ex.ToString());
                }

                
            }
        }

        /// <summary>
        /// In fish-eye mode every move records the cursor, moves hover to an enabled item under it
        /// and repaints the whole face around the cursor. Otherwise the move goes to HitTest.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // While the current board's ShapeList reports SkipDraw, moves are ignored; releases
            // are ignored the same way, but presses are not.
            if (CV.DrawVar.CurrentBoard.ShapeList.SkipDraw)
            {
                return;
            }

            // Hover moves only to an enabled item. The previous item loses hover, and loses its
            // press state only when it is a different item.
            if (CV.FisheyeVar.ShowFishEye)
            {
                MyMousePositon = e.Location;
                CFishEyeItem item = FishEyeList.GetFishEyeItem(e.Location);
                if (item != null && item.Enable)
                {
                    if (FishEyeList.CurrentItem != null)
                    {
                        FishEyeList.CurrentItem.IsMouseOver = false;
                        if (FishEyeList.CurrentItem != item)
                        {
                            FishEyeList.CurrentItem.IsMouseDown = false;
                        }
                    }
                    FishEyeList.CurrentItem = item;
                    FishEyeList.CurrentItem.IsMouseOver = true;
                }
                // Repaints the entire face on every move, with the magnifier centred on the
                // cursor.
                PaintBackGround(e.X, e.Y);
            }
            else
            {
                HitTest(e.Location, e.Button, 0);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Console.WriteLine("OnMouseDown=" + MyMousePositon);
            MyMousePositon = e.Location;
            HitTest(e.Location, e.Button, 1);
        }

        /// <summary>
        /// A release becomes method 2 of HitTest, which decides whether it was a click.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (CV.DrawVar.CurrentBoard.ShapeList.SkipDraw)
            {
                return;
            }

            HitTest(e.Location, e.Button, 2);
        }

        /// <summary>
        /// Keys typed while the strip has focus go to the mouse surface's handler, so shortcuts
        /// work wherever focus sits.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            CV.s_frmMouseSurface.frmMouseSurface_KeyDown(null, e);
        }

        /// <summary>
        /// Every close request goes through Logout. Once Logout proceeds it ends the process
        /// itself; when the user cancels a prompt it resets the latch to false, and the close is
        /// then cancelled here.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            Logout(false);
            e.Cancel = !logout;
        }

        //-------------------------------------------------------

        private void MonitorThread_Tick()
        {
            // Waits one second before the first pass, then every 500 ms calls ChangeLocation on
            // the trash and both corner menus. Each form is checked for null on every pass.
            Thread.Sleep(1000);
            while (!CV.ProjectVar.IsClose)
            {
                if (CV.s_frmTrash != null)
                {
                    CV.s_frmTrash.ChangeLocation();
                }
                if (CV.s_frmRightUpMenu != null)
                {
                    CV.s_frmRightUpMenu.ChangeLocation();
                }
                if (CV.s_frmLeftBottomMenu != null)
                {
                    CV.s_frmLeftBottomMenu.ChangeLocation();
                }
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Periodic UI-thread check of the global cursor. In order, it handles: long-press right
        /// click on the draw surface; page-button hover while drawing; an early exit when the
        /// cursor has not moved; dragging items out of either menu into icon windows; resetting
        /// menus the cursor has left; the color-picker long press; and the formatter's mouse-enter
        /// check.
        /// </summary>
        private void MonitorTimer_Tick(object sender, EventArgs ex)
        {
            //--傳統白板要火斷?
            if (CV.DrawVar.CurrentBoard == null)
            {
                // Nothing is checked until a board exists, which also covers ticks that arrive
                // before startup finishes.
                return;
            }

            //--右鍵
            Point P = System.Windows.Forms.Cursor.Position;
            // Long-press right click: applies while the draw surface is pressed, a press time is
            // recorded in PopupMenuVar.Ticks and the cursor is still exactly on the press point.
            if (CV.PopupMenuVar.RightMenuEnable)
            {
                if (CV.s_frmDrawSurface.IsMouseDown && CV.PopupMenuVar.Ticks != -1 && P == CV.s_frmDrawSurface.StartPoint)
                {
                    // Elapsed milliseconds since the press. After 750 ms each tick draws the next
                    // spinner frame.
                    double c = Environment.TickCount - CV.PopupMenuVar.Ticks;

                    // Fires once at least 2000 ms have passed and frame 8 has been reached. With
                    // ticks landing on 250 ms steps, frames 1 to 7 are drawn at 750 to 2250 ms and
                    // the right click fires at 2500 ms. The spinner is cleared, the press time is
                    // reset to -1, and a right-button MouseDown is sent at the cursor.
                    if (c >= 2000 && CV.PopupMenuVar.SpinnerIndx >= 8)
                    {
                        CV.PopupMenuVar.Ticks = -1;
                        CV.PopupMenuVar.SpinnerIndx = 1;
                        if (CV.s_frmSpinnerSurface != null)
                        {
                            CV.s_frmSpinnerSurface.ClearSpinner();
                        }
                        CV.s_frmDrawSurface.frmSurface_MouseDown(null, new MouseEventArgs(MouseButtons.Right, 1, P.X, P.Y, 0));
                        return;
                    }
                    else if (c >= 750)
                    {
                        // The spinner surface is created on first use and owned by the mouse
                        // surface, so it stays above the drawing layers.
                        if (CV.s_frmSpinnerSurface == null)
                        {
                            CV.s_frmSpinnerSurface = new frmSpinnerSurface();
                            CV.s_frmSpinnerSurface.Owner = CV.s_frmMouseSurface;
                        }
                        CV.s_frmSpinnerSurface.DrawSpinner(P, CV.PopupMenuVar.SpinnerIndx);
                        CV.PopupMenuVar.SpinnerIndx++;
                    }
                    // While a long press is pending, the rest of the tick is skipped.
                    return;
                }
                else
                {
                    // Any other state cancels a pending long press and clears the spinner.
                    if (CV.PopupMenuVar.Ticks != -1)
                    {
                        CV.PopupMenuVar.Ticks = -1;
                        CV.PopupMenuVar.SpinnerIndx = 1;
                    }

                    if (CV.s_frmSpinnerSurface != null)
                    {
                        CV.s_frmSpinnerSurface.ClearSpinner();
                    }
                }
            }
            // While drawing, the draw-surface cursor is hit-tested against this menu. Hovering
            // over a page button records CV.DragVar.DragItem and the time; any other position
            // clears them.
            if (CV.s_frmDrawSurface.IsMouseDown)
            {
                Point FP = P;
                // Only the Top offset is subtracted to reach client coordinates; X is taken
                // unchanged.
                FP.Y -= CV.s_frmFishEyeMenu.Top;
                CFishEyeItem item = CV.s_frmFishEyeMenu.FishEyeList.GetFishEyeItem(FP);
                if (item != null)
                {
                    if (item == NextPageItem || item == PrevPageItem || item == NewPageItem)
                    {
                        // Once more than 500 ms have passed over the same page button, DragItem
                        // and its time are cleared. The next tick records them again with a new
                        // time, so the pair keeps cycling while the cursor stays there.
                        if (CV.DragVar.DragItem == item)
                        {
                            if (CV.DragVar.DragTickCount > 0)
                            {
                                int DragTick = Environment.TickCount - CV.DragVar.DragTickCount;
                                if (DragTick > 500)
                                {
                                    CV.DragVar.DragItem = null;
                                    CV.DragVar.DragTickCount = 0;
                                }
                            }
                        }
                        else
                        {
                            CV.DragVar.DragItem = item;
                            CV.DragVar.DragTickCount = Environment.TickCount;
                        }
                    }
                    else
                    {
                        CV.DragVar.DragItem = null;
                        CV.DragVar.DragTickCount = 0;
                    }
                }
                else
                {
                    CV.DragVar.DragItem = null;
                    CV.DragVar.DragTickCount = 0;
                }
            }
            else
            {
                CV.DragVar.DragItem = null;
                CV.DragVar.DragTickCount = 0;
            }
            // A still cursor only gets the color-picker check; the drag and leave logic below
            // waits for movement.
            if (P.X == LastMousePositon.X)
            {
                if (P.Y == LastMousePositon.Y)
                {
                    CheckColorPicker();
                    return;
                }
            }
            // Stored before the checks below, so the next tick compares against this position.
            LastMousePositon = P;


            //--Drag PageThumb
            if (CV.s_frmPageScreen != null)
            {
                // Passes the cursor to the page sorter, when it is open, for dragging page
                // thumbnails.
                CV.s_frmPageScreen.CheckDragPage(P);
            }

            //--Drag FishEyeItem
            if (CV.s_frmFishEyeMenu.IsMouseDown && CV.ProjectVar.UsingIconFunc)
            {
                // Dragging an item out of the bottom menu needs icon functions enabled and a press
                // held for more than 500 ms.
                int FishEyeTick = Environment.TickCount - MouseClickTick;
                if (FishEyeTick > 500)
                {
                    CFishEyeItem item = FishEyeList.CurrentItem;
                    if (item != null && item.IsMouseDown && !item.DoDrag)
                    {
                        item.EndPoint = P;
                        // Squared distance from the press point, compared with ItemWidth squared
                        // so no square root is needed. Example: ItemWidth 64 gives 4096; a move of
                        // (40, 40) gives 3200 and ends the tick, while (50, 50) gives 5000 and
                        // starts the drag.
                        int a = (item.EndPoint.X - item.StartPoint.X) * (item.EndPoint.X - item.StartPoint.X) + (item.EndPoint.Y - item.StartPoint.Y) * (item.EndPoint.Y - item.StartPoint.Y);
                        int b = CV.FisheyeVar.ItemWidth * CV.FisheyeVar.ItemWidth;
                        if (a < b)
                        {
                            return;
                        }
                        else
                        {
                            // DoDrag also turns the coming release into a non-click in HitTest.
                            item.DoDrag = true;
                        }
                    }

                    if (item != null && item.DoDrag)
                    {
                        // First tick of a drag: repaint the menu and create one icon window,
                        // ItemWidth square, centred on the cursor and owned by the trash. Later
                        // ticks only move the existing window when the cursor has moved.
                        if (IconFuncTable.ContainsKey(item) == false)
                        {
                            PaintBackGround();
                            frmIconFunc iconfunc = new frmIconFunc();
                            IconFuncTable.Add(item, iconfunc);

                            Size SZ = new Size(CV.FisheyeVar.ItemWidth, CV.FisheyeVar.ItemWidth);
                            Point LOC = new Point(P.X - SZ.Width / 2, P.Y - SZ.Height / 2);

                            iconfunc.SetFunc(item, SZ);
                            iconfunc.Owner = CV.s_frmTrash;
                            iconfunc.TopMost = true;
                            iconfunc.Location = LOC;
                            iconfunc.Show();
                        }
                        else
                        {
                            // EndPoint doubles as the last drag position, so the window moves only
                            // when the cursor has actually moved.
                            if (item.EndPoint != P)
                            {
                                item.EndPoint = P;
                                Size SZ = new Size(CV.FisheyeVar.ItemWidth, CV.FisheyeVar.ItemWidth);
                                Point LOC = new Point(P.X - SZ.Width / 2, P.Y - SZ.Height / 2);
                                frmIconFunc iconfunc = IconFuncTable[item];
                                iconfunc.Location = LOC;
                            }
                        }
                    }
                }
            }

            // Same drag rules for the right menu, read through its own IsMouseDown, MouseClickTick
            // and current item. The windows go into this form's shared IconFuncTable.
            if (CV.s_frmFishEyeRightMenu.IsMouseDown && CV.ProjectVar.UsingIconFunc)
            {
                int FishEyeTick = Environment.TickCount - CV.s_frmFishEyeRightMenu.MouseClickTick;
                if (FishEyeTick > 500)
                {
                    CFishEyeItem item = CV.s_frmFishEyeRightMenu.FishEyeList.CurrentItem;
                    if (item != null && item.IsMouseDown && !item.DoDrag)
                    {
                        item.EndPoint = P;
                        int a = (item.EndPoint.X - item.StartPoint.X) * (item.EndPoint.X - item.StartPoint.X) + (item.EndPoint.Y - item.StartPoint.Y) * (item.EndPoint.Y - item.StartPoint.Y);
                        int b = CV.FisheyeVar.ItemWidth * CV.FisheyeVar.ItemWidth;
                        if (a < b)
                        {
                            return;
                        }
                        else
                        {
                            item.DoDrag = true;
                        }
                    }
                    if (item != null && item.DoDrag)
                    {
                        if (IconFuncTable.ContainsKey(item) == false)
                        {
                            CV.s_frmFishEyeRightMenu.PaintBackGround();
                            frmIconFunc iconfunc = new frmIconFunc();
                            IconFuncTable.Add(item, iconfunc);
                            Size SZ = new Size(CV.FisheyeVar.ItemWidth, CV.FisheyeVar.ItemWidth);
                            Point LOC = new Point(P.X - SZ.Width / 2, P.Y - SZ.Height / 2);

                            iconfunc.SetFunc(item, SZ);
                            iconfunc.Owner = CV.s_frmTrash;
                            iconfunc.TopMost = true;
                            iconfunc.Location = LOC;
                            iconfunc.Show();
                        }
                        else
                        {
                            if (item.EndPoint != P)
                            {
                                item.EndPoint = P;
                                Size SZ = new Size(CV.FisheyeVar.ItemWidth, CV.FisheyeVar.ItemWidth);
                                Point LOC = new Point(P.X - SZ.Width / 2, P.Y - SZ.Height / 2);
                                frmIconFunc iconfunc = IconFuncTable[item];
                                iconfunc.Location = LOC;
                            }
                        }
                    }
                }
            }
          
            //---fisheye離開
            if (!CV.s_frmFishEyeMenu.IsMouseDown && !CV.s_frmFishEyeRightMenu.IsMouseDown)
            {
                // With no menu pressed and the cursor outside this strip's bounds while an item is
                // still current, hover is reset. Fish-eye mode queues an animated collapse; plain
                // mode erases the item's title and re-shows the face.
                Rectangle FisheyeRect = CV.s_frmFishEyeMenu.Bounds;
                if (!FisheyeRect.Contains(P) && FishEyeList.CurrentItem != null)
                {
                    if (CV.FisheyeVar.ShowFishEye)
                    {
                        FishEyeList.CurrentItem.IsMouseOver = false;
                        FishEyeList.CurrentItem.IsMouseDown = false;
                        FishEyeList.CurrentItem = null;


                        // The start point is captured in the keyframe's Tag when it is queued, so
                        // later mouse moves do not change where the animation starts.
                        Keyframe frame = new Keyframe();
                        frame.Tag = new Point(MyMousePositon.X, MyMousePositon.Y);
                        frame.DoOperation = delegate()
                        {
                            Point pt = (Point)frame.Tag;
                            // The keyframe may run off the UI thread, so painting is marshalled
                            // through Invoke before touching the form.
                            if (InvokeRequired)
                            {
                                Invoke(new MyAction0(
                                    () =>
                                    {
                                        LeaveFisheyeMenuEffect(pt);
                                    }));
                                return;
                            }
                            LeaveFisheyeMenuEffect(pt);
                        };
                        // Queued on the timeline under the name "fisheye"; the last argument is
                        // passed as false.
                        ObneVexTimeLine.AddToTimeLine(frame, "fisheye", false);
                    }
                    else
                    {
                        FishEyeList.CurrentItem.IsMouseOver = false;
                        FishEyeList.CurrentItem.IsMouseDown = false;
                        Utilities.EmtpyBitmap(FaceBitmap, FishEyeList.CurrentItem.TextRectangle);
                        FishEyeList.CurrentItem = null;
                        InvalidateEx();
                    }
                }

                //---fisheyerightmenu離開
                Rectangle RightFisheyeRect = CV.s_frmFishEyeRightMenu.Bounds;
                // The right menu and, when present, the left menu get the same leave reset: hover,
                // press and drag flags are cleared and the menu is repainted.
                if (!RightFisheyeRect.Contains(P) && CV.s_frmFishEyeRightMenu.FishEyeList.CurrentItem != null)
                {
                    CV.s_frmFishEyeRightMenu.FishEyeList.CurrentItem.IsMouseOver = false;
                    CV.s_frmFishEyeRightMenu.FishEyeList.CurrentItem.IsMouseDown = false;
                    CV.s_frmFishEyeRightMenu.FishEyeList.CurrentItem.DoDrag = false;
                    CV.s_frmFishEyeRightMenu.FishEyeList.CurrentItem = null;
                    CV.s_frmFishEyeRightMenu.PaintBackGround();
                }

                if (CV.s_frmFishEyeLeftMenu != null)
                {
                    //---fisheyeleftmenu離開
                    Rectangle LeftFisheyeRect = CV.s_frmFishEyeLeftMenu.Bounds;
                    if (!LeftFisheyeRect.Contains(P) && CV.s_frmFishEyeLeftMenu.FishEyeList.CurrentItem != null)
                    {
                        CV.s_frmFishEyeLeftMenu.FishEyeList.CurrentItem.IsMouseOver = false;
                        CV.s_frmFishEyeLeftMenu.FishEyeList.CurrentItem.IsMouseDown = false;
                        CV.s_frmFishEyeLeftMenu.FishEyeList.CurrentItem.DoDrag = false;
                        CV.s_frmFishEyeLeftMenu.FishEyeList.CurrentItem = null;
                        CV.s_frmFishEyeLeftMenu.PaintBackGround();
                    }
                }
            }
       
            // These two calls also run for ticks that handled a drag and did not return early.
            CheckColorPicker();
            CV.s_frmFormatter.CheckMouseEnter(P);
        }


        /// <summary>
        /// Holding a press on the right menu for more than 1000 ms clears the press and sends a
        /// "Press" to its current item, which opens the color dialog for a FreeHandColor item.
        /// MonitorTimer_Tick also calls this when the cursor is still, so a long press works
        /// without any movement.
        /// </summary>
        private void CheckColorPicker()
        {
            if (CV.s_frmFishEyeRightMenu.IsMouseDown)
            {
                int FishEyeTick = Environment.TickCount - CV.s_frmFishEyeRightMenu.MouseClickTick;
                if (FishEyeTick > 1000)
                {
                    CV.s_frmFishEyeRightMenu.IsMouseDown = false;
                    ButtonBaseClick(CV.s_frmFishEyeRightMenu.FishEyeList.CurrentItem, "Press");
                }
            }
        }

        /// <summary>
        /// Animates the fish-eye collapsing by repainting with the focus Y sliding upward in
        /// growing steps, then finishes with a plain repaint.
        /// </summary>
        private void LeaveFisheyeMenuEffect(Point pt)
        {
            // Only X comes from the captured point; the start Y is replaced by CV.FisheyeVar.CurY
            // of the distance from this form's top to the screen bottom.
            pt.Y = (int)CV.FisheyeVar.CurY(Utilities.ScreenArea.Height - this.Top);
            int j = 5;
            // The step starts at 5 and grows by 5 after each painted frame, and the loop ends 200
            // below the start. Example: start 100 paints at 100, 90, 75, 55, 30 and 0. The
            // negative values -35 and -70 paint nothing, and -105 ends the loop.
            for (int i = pt.Y; i > pt.Y-200; i -= j)
            {
                if (i >= 0)
                {
                    PaintBackGround(pt.X, i);
                    j += 5;
                    Thread.Sleep(1);
                }
            }
            // The final repaint restores the face with no magnification.
            PaintBackGround();
        }



        /// <summary>
        /// Second entry point, for press-and-hold. Only "Press" on an item tagged FreeHandColor
        /// does anything: it opens the draw surface's color dialog.
        /// </summary>
        public void ButtonBaseClick(CFishEyeItem item, string method)
        {           
            if (item == null)
            {
                return;
            }
            // A null item returns above, so a hold with no current item does nothing.
            if (method.Equals("Press")) 
            {
                string tag = (string)item.Tag;
                if (tag != null && tag.Equals("FreeHandColor"))
                {
                    // On OK the picked color becomes the current pen color, the item's image, its
                    // Obj and its Title, and the right menu is repainted. Obj is the value the
                    // FreeHandColor click branch later reads back.
                    DialogResult r = CV.s_frmDrawSurface.ColorDialog.ShowDialog(this);
                    if (r == DialogResult.OK)
                    {
                        CV.DrawVar.CurrentPen.PenColor = CV.s_frmDrawSurface.ColorDialog.Color;
                        item.SetImage(Utilities.MergeColorImage(CV.s_frmDrawSurface.ColorDialog.Color));
                        item.Obj = CV.s_frmDrawSurface.ColorDialog.Color;
                        item.Title = Utilities.ColorMapping(CV.s_frmDrawSurface.ColorDialog.Color);
                        CV.s_frmFishEyeRightMenu.PaintBackGround();
                    }
                }
            }
        }

        //============================
        public void ButtonClick(String btn)
        {

            // Looks the item up by Name, not by tag, then dispatches it like a click. When
            // FindByName gives null nothing happens.
            CFishEyeItem item = FishEyeList.FindByName(btn);
            if (item != null)
            {
                ButtonBaseClick(item);
            }
        }

        //游標顯示問題
        public void CheckArraw()
        {
            // Only the FreeHand tool gets its cursor restored here; other tools keep whatever
            // cursor the mouse surface has.
            if (CV.DrawVar.MyDrawType == DrawVariable.DrawingType.FreeHand)
            {
                CV.s_frmMouseSurface.Cursor = CV.CursorVar.PencilToolCursor;
            }
        }

        /// <summary>
        /// Handles keys from the global keyboard hook, and only in capture mode.
        /// </summary>
        public void HotKey(GlobalKeyboardHook.KeyboardHookStruct struct1)
        {
            if (!CV.DrawVar.CaptureMode)
            {
                return;
            }

            switch (struct1.vkCode)
            {
                // PrintScreen captures the secondary screen through the dualscreen_add command;
                // Escape stops the converter window when one exists.
                case (int)Keys.PrintScreen:
                    {
                        ButtonBaseClick("dualscreen_add");
                        break;
                    }
                case (int)Keys.Escape:
                    {
                        if (CV.s_frmConvert != null)
                        {
                            CV.s_frmConvert.Stop();
                        }
                        
                        break;
                    }
                // These OEM keys only act with Ctrl and Alt held. Their virtual-key code is sent
                // as a string: 186 (semicolon) is Monitor, 191 (slash) zooms in, 219 (open
                // bracket) is Selection, 220 (backslash) is WB, 221 (close bracket) reselects the
                // last tool, and 222 (quote) zooms out.
                case (int)Keys.Oem1:
                case (int)Keys.OemQuestion:
                case (int)Keys.OemOpenBrackets:
                case (int)Keys.OemPipe:
                case (int)Keys.Oem6:
                case (int)Keys.OemQuotes:
                    {
                        GlobalKeyboardHook.KeyStateInfo keyState = GlobalKeyboardHook.KeyboardInfo.GetKeyState(Keys.ControlKey);
                        GlobalKeyboardHook.KeyStateInfo altKeyState = GlobalKeyboardHook.KeyboardInfo.GetKeyState(Keys.Alt);
                        if (keyState.IsPressed && altKeyState.IsPressed)
                        {
                            // Repeats within 200 ms are dropped. Example: last hotkey at tick
                            // 10000, a new one at 10150 is ignored, and one at 10250 is accepted
                            // and becomes the new HotKeyTick.
                            int GlobalKeyTick=Environment.TickCount;
                            if(GlobalKeyTick-HotKeyTick>200)
                            {
                                HotKeyTick = GlobalKeyTick;
                                ButtonBaseClick(struct1.vkCode.ToString());
                            }                       
                        }
                        break;
                    }
            }
        }


        //===========================
        public void ButtonBaseClick(object sender)
        {
            // Main command dispatcher. The sender may be a menu item or MyMenuButton (its Tag is
            // used) or a string, which covers hotkeys, startup and nested calls. The tag is
            // matched in several separate if-chains, so one tag can trigger more than one branch.
            Console.WriteLine("ButtonBaseClick=" + sender);
            // Every command is ignored until a project has finished loading.
            if (!CV.ProjectVar.IsLoadProject)
            {
                return;
            }
            if (sender == null)
            {
                return;
            }


            CFishEyeItem item = null;
            string btnbase = null;

            // Any other sender type leaves btnbase null and returns below. An item whose Tag is
            // null makes ToString throw here.
            if (sender is CFishEyeItem)
            {
                item = sender as CFishEyeItem;
                btnbase = item.Tag.ToString();
            }
            else if (sender is MyMenuButton)
            {
                btnbase = (sender as MyMenuButton).Tag.ToString();
            }
            else if (sender is String)
            {
                btnbase = sender.ToString();
            }

            if (btnbase == null)
            {
                return;
            }

            //--對其他功能關閉多點觸控
            CV.s_frmMouseSurface.CloseMultiTouch();    
            CV.s_frmDrawSurface.SaveTextBox();   //--因為功能都會換成游標   於是textsurface很容易改變焦點   於是產生儲存

            // Any command first ends a running FilmSlide effect: the effect mode goes back to
            // None, the mouse surface is shown and the effect is freed.
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.FilmSlide)
            {
                CV.DrawVar.CurrentBoard.EffectMode = DrawVariable.DrawingType.None;
                if (!CV.s_frmMouseSurface.Visible)
                {
                    CV.s_frmMouseSurface.Visible = true;                    
                }
                CV.s_frmEffectSurface.FreeEffect();
            }


            

            // Pointer and Selection leave desktop mode and switch to the selection tool with the
            // arrow cursor.
            if (btnbase.Equals("Pointer") || btnbase.Equals("Selection"))
            {
                IsDesktopMode = false;
                CV.DrawVar.MyDrawType = DrawVariable.DrawingType.Selection;
                CV.s_frmMouseSurface.Cursor = CV.CursorVar.ArrowCursor;
            }

            // Hotkey codes map to other commands through recursive calls and return at once, so
            // none of the later chains run for them.
            if (btnbase.Equals("219"))
            {
                ButtonBaseClick("Selection");
                return;
            }
            else if (btnbase.Equals("221"))
            {
                // F2Func remembers the last tool chosen; 221 chooses it again. For DrawShape the
                // shape type is read back from F2_FuncObject, where the DrawShape branch stored
                // it.
                if (CV.DrawVar.F2Func == DrawVariable.DrawingType.Textbox)
                {
                    ButtonBaseClick("TextBox");
                }
                else if (CV.DrawVar.F2Func == DrawVariable.DrawingType.Stamp)
                {
                    ButtonBaseClick("Stamp");
                }
                else if (CV.DrawVar.F2Func == DrawVariable.DrawingType.Cut)
                {
                    ButtonBaseClick("Cut");
                }
                else if (CV.DrawVar.F2Func == DrawVariable.DrawingType.FloodFill)
                {
                    ButtonBaseClick("Fill");
                }
                else if (CV.DrawVar.F2Func == DrawVariable.DrawingType.Eraser)
                {
                    ButtonBaseClick("Eraser");
                }
                else if (CV.DrawVar.F2Func == DrawVariable.DrawingType.DrawLine)
                {
                    ButtonBaseClick("DrawLine");
                }
                else if (CV.DrawVar.F2Func == DrawVariable.DrawingType.DrawShape)
                {
                    CV.DrawVar.MyDrawType = DrawVariable.DrawingType.DrawShape;
                    CV.DrawVar.MyShapeType = (CShape.ShapeType)CV.DrawVar.F2_FuncObject;
                    CV.s_frmMouseSurface.Cursor = CV.CursorVar.ArrowCursor;
                    CV.s_frmFormatter.ChangeFormatter(frmFormatter.FormatterType.Shape);
                    CV.s_frmFormatter.ShowSurface();
                }
                else if (CV.DrawVar.F2_FuncObject is CFishEyeItem)
                {
                    // For a remembered pen item, a number from 1 to 3 taken from its name
                    // re-clicks that item. Any other number, or none, falls back to plain
                    // FreeHand.
                    CFishEyeItem item1 = (CFishEyeItem)CV.DrawVar.F2_FuncObject;
                    int ID = -1;
                    if (item1 != null)
                    {
                        string btnid = Utilities.RegexNumber(item1.Name);
                        if (btnid != null)
                        {
                            ID = Convert.ToInt32(btnid);
                        }
                    }

                    if (ID == 1)
                    {
                        ButtonBaseClick(item1);
                    }
                    else if (ID == 2)
                    {
                        ButtonBaseClick(item1);
                    }
                    else if (ID == 3)
                    {
                        ButtonBaseClick(item1);
                    }
                    else
                    {
                        ButtonBaseClick("FreeHand");
                    }
                }
                else
                {
                    ButtonBaseClick("FreeHand");
                }
                return;
            }
            else if (btnbase.Equals("220"))
            {
                ButtonBaseClick("WB");
                return;
            }
            else if (btnbase.Equals("186"))
            {
                ButtonBaseClick("Monitor");
                return;
            }
            else if (btnbase.Equals("222"))
            {
                // 222 and 191 first start Zoom, which only takes effect while no other effect is
                // active, then zoom out or in and switch the status menu's hand.
                ButtonBaseClick("Zoom");
                CV.s_frmStatusMenu.ZoomOut();
                CV.s_frmStatusMenu.ZoomHand();
                return;
            }
            else if (btnbase.Equals("191"))
            {
                ButtonBaseClick("Zoom");
                CV.s_frmStatusMenu.ZoomIn();
                CV.s_frmStatusMenu.ZoomHand();
                return;
            }
            else if (btnbase.Equals("dualscreen_add"))
            {
                //沒雙螢幕會火斷 
                if (System.Windows.Forms.Screen.AllScreens.Length < 2)
                {
                    return;
                }
                Screen s = null;
                
                // With two or more screens, the first non-primary screen of the first two is used:
                // AllScreens[0], or AllScreens[1] when [0] is primary.
                if (System.Windows.Forms.Screen.AllScreens.Length > 1)
                {
                    s = System.Windows.Forms.Screen.AllScreens[0];
                    if (System.Windows.Forms.Screen.AllScreens[0].Primary == true)
                    {
                        s = System.Windows.Forms.Screen.AllScreens[1];
                    }
                }
                else
                {
                    s = System.Windows.Forms.Screen.PrimaryScreen;
                }

                // The capture form is created once, at the chosen screen's top-left, and each
                // later call only captures again. Page up and page down act only once it exists.
                if (CV.s_frmPrtSC == null)
                {
                    CV.s_frmPrtSC = new frmPrtSC();
                    CV.s_frmPrtSC.Location = s.Bounds.Location;
                    CV.s_frmPrtSC.Show();
                }
                CV.s_frmPrtSC.Capture();
            }
            else if (btnbase.Equals("dualscreen_pgup"))
            {
                if (CV.s_frmPrtSC != null)
                {
                    CV.s_frmPrtSC.PageUp();
                }
            }
            else if (btnbase.Equals("dualscreen_pgdown"))
            {
                if (CV.s_frmPrtSC != null)
                {
                    CV.s_frmPrtSC.PageDown();
                }
            }

            
            // Grading opens a modal grading book owned by this menu and blocks until it closes.
            if (btnbase.Equals("Grading"))
            {
                frmGradingBook gradingbook = new frmGradingBook();
                gradingbook.TopMost = true;
                gradingbook.Owner = this;
                gradingbook.ShowDialog();
            }


            // Desktop flips capture mode and applies it through ChangeMenu.
            if (btnbase.Equals("Desktop"))
            {
                CV.DrawVar.CaptureMode = !CV.DrawVar.CaptureMode;
                ChangeMenu();
            }
            else if (btnbase.Equals("WB"))
            {
                // WB flips the whiteboard flag of the current page and redraws it through
                // ChangePage(true).
                CV.DrawVar.CurrentBoard.WBMode = !CV.DrawVar.CurrentBoard.WBMode;
                ChangePage(true);
            }
            else if (btnbase.Equals("Monitor"))
            {
                IsDesktopMode = !IsDesktopMode;
            }
          

            else if (btnbase.Equals("Logout"))
            {
                // Logout marks the temp folder for deletion before logging out; closing the window
                // does not set this flag.
                CV.ProjectVar.IsDeleteObneVexTemp = true;
                Logout(false);
            }
            else if (btnbase.Equals("Save"))
            {
                Save();

            }

            else if (btnbase.Equals("ClearAll"))
            {
                CV.s_frmDrawSurface.MenuItemClick(null, "DeleteAll", null);
              }
            // Page and undo commands form their own chain. Undo and Redo first deselect every
            // shape on the page.
            if (btnbase.Equals("NextPage"))
            {
                CV.DrawVar.NextPage();
            }
            else if (btnbase.Equals("PrevPage"))
            {
                CV.DrawVar.PrevPage();
            }
            else if (btnbase.Equals("NewPage"))
            {
                CV.DrawVar.NewPage(true);
            }
            else if (btnbase.Equals("Undo"))
            {
                CV.DrawVar.CurrentBoard.ShapeList.UnSelectedAll();
                CV.DrawVar.CurrentBoard.CommandManager.Undo(true);
                CV.s_frmDrawSurface.InvalidateEx();
            }
            else if (btnbase.Equals("Redo"))
            {
                CV.DrawVar.CurrentBoard.ShapeList.UnSelectedAll();
                CV.DrawVar.CurrentBoard.CommandManager.Redo(true);
                CV.s_frmDrawSurface.InvalidateEx();
            }

            // Contains rather than Equals: FreeHand, FreeHand1 to FreeHand3 and FreeHandColor all
            // enter here. FreeHandColor then also runs its own branch below, which overrides the
            // color.
            if (btnbase.Contains("FreeHand"))
            {
                IsDesktopMode = false;
                int penid = -1;
                CV.DrawVar.MyDrawType = DrawVariable.DrawingType.FreeHand;
                CV.DrawVar.F2Func = CV.DrawVar.MyDrawType;
                // The tool and the clicked item are recorded so the 221 hotkey can reselect this
                // pen.
                CV.DrawVar.F2_FuncObject = item;

                if (item != null)
                {
                    string btnid = Utilities.RegexNumber(item.Name);
                    if (btnid != null)
                    {
                        penid = Convert.ToInt32(btnid);
                    }
                }
                else
                {
                    if (btnbase.Equals("FreeHand1"))
                    {
                        penid = 1;
                    }
                    if (btnbase.Equals("FreeHand2"))
                    {
                        penid = 2;
                    }
                    if (btnbase.Equals("FreeHand3"))
                    {
                        penid = 3;
                    }
                }
                
                // The pen number comes from a number in the item name or from the FreeHand1 to
                // FreeHand3 tags, and defaults to 1. PenList is zero-based, so pen 2 selects
                // PenList[1].
                if (penid == -1)
                {
                    penid = 1;
                }
               
                if(penid != -1)
                {
                    CV.DrawVar.CurrentPen = CV.DrawVar.PenList[penid - 1];
                }
                CV.s_frmMouseSurface.Cursor = CV.CursorVar.PencilToolCursor;
                CV.s_frmFormatter.RecoverPen();
                CV.s_frmFormatter.ChangeFormatter(frmFormatter.FormatterType.Pen);                

                // The pen formatter is shown when no formatter is showing or a different formatter
                // type is showing.
                if (!CV.s_frmFormatter.IsShowSurface)
                {
                    CV.s_frmFormatter.ShowSurface();                    
                }
                else
                {
                    if (CV.s_frmFormatter.FormatterStyle != frmFormatter.FormatterType.Pen)
                    {                        
                        CV.s_frmFormatter.ShowSurface();
                    }
                }

                CV.s_frmMouseSurface.CheckSurfaceFocus();
            }

            if (btnbase.Equals("FreeHandColor"))
            {
                // FreeHandColor falls back to the first pen when none is current, then takes the
                // color stored in the item's Obj. A string sender has no item, so this branch
                // needs an item.
                IsDesktopMode = false;
                if (CV.DrawVar.CurrentPen == null)
                {
                    CV.DrawVar.CurrentPen = CV.DrawVar.PenList[0];
                }
                CV.DrawVar.CurrentPen.PenColor = (System.Drawing.Color)item.Obj;
                // The fill tool keeps running with the new color; any tool other than FreeHand or
                // fill switches to FreeHand.
                if (CV.DrawVar.MyDrawType != DrawVariable.DrawingType.FreeHand && CV.DrawVar.MyDrawType != DrawVariable.DrawingType.FloodFill)
                {
                    CV.DrawVar.MyDrawType = DrawVariable.DrawingType.FreeHand;
                    CV.s_frmMouseSurface.Cursor = CV.CursorVar.PencilToolCursor;
                }
                //---筆刷模式要回復pen顏色
                CV.s_frmFormatter.ClearObject();
                CV.s_frmFormatter.UpdateButton_PenColor(CV.DrawVar.CurrentPen.PenColor, 100);
                CV.s_frmMouseSurface.CheckSurfaceFocus();
            }
            else if (btnbase.Equals("Fill"))
            {
                IsDesktopMode = false;                
                // Fill shows the pen formatter, since the fill color is the pen color.
                CV.DrawVar.MyDrawType = DrawVariable.DrawingType.FloodFill;
                CV.DrawVar.F2Func = CV.DrawVar.MyDrawType;
                CV.s_frmMouseSurface.Cursor = CV.CursorVar.FloodFillCursor;

                if (!CV.s_frmFormatter.IsShowSurface)
                {
                    CV.s_frmFormatter.ChangeFormatter(frmFormatter.FormatterType.Pen);
                    CV.s_frmFormatter.ShowSurface();
                }
                else
                {
                    if (CV.s_frmFormatter.FormatterStyle != frmFormatter.FormatterType.Pen)
                    {
                        CV.s_frmFormatter.ChangeFormatter(frmFormatter.FormatterType.Pen);
                        CV.s_frmFormatter.ShowSurface();
                    }
                }
            }

            else if (btnbase.Equals("TextBox"))
            {
                IsDesktopMode = false;
                CV.DrawVar.CurrentBoard.ShapeList.UnSelectedAll();
                CV.s_frmDrawSurface.InvalidateEx();
                CV.DrawVar.MyDrawType = DrawVariable.DrawingType.Textbox;
                CV.DrawVar.F2Func = CV.DrawVar.MyDrawType;
                CV.s_frmMouseSurface.Cursor = CV.CursorVar.InsertCursor;
                CV.s_frmMouseSurface.CheckSurfaceFocus();
            }
          
            else if (btnbase.Equals("BoxSetting"))
            {
                IsDesktopMode = false;
                // BoxSetting switches the right menu's page by item name: btn_pensetting opens the
                // Shape page and btn_penpattens the FreeHand page.
                if (item.Name.Equals("btn_pensetting"))
                {
                    CV.s_frmFishEyeRightMenu.ChangeFishEyeMenu("Shape");
                }
                else if (item.Name.Equals("btn_penpattens"))
                {
                    CV.s_frmFishEyeRightMenu.ChangeFishEyeMenu("FreeHand");
                }
            }        

            else if (btnbase.Equals("Return"))
            {
                CV.s_frmFishEyeRightMenu.ChangeFishEyeMenu("FreeHand");
            }

            else if (btnbase.Contains("Eraser"))
            {
                IsDesktopMode = false;
                int eraserbold = -1;
                CEraser eraser = null;

                if (btnbase.Equals("Eraser1"))
                {                    
                    // The explicit Eraser1 to Eraser3 tags set the size directly and do not update
                    // F2Func.
                    CV.DrawVar.MyDrawType = DrawVariable.DrawingType.Eraser;
                    eraser = CV.DrawVar.CurrentEraser;
                    eraser.EraserBold = 1;
                }
                else if (btnbase.Equals("Eraser2"))
                {                 
                    CV.DrawVar.MyDrawType = DrawVariable.DrawingType.Eraser;
                    eraser = CV.DrawVar.CurrentEraser;
                    eraser.EraserBold = 2;
                }
                else if (btnbase.Equals("Eraser3"))
                {                    
                    CV.DrawVar.MyDrawType = DrawVariable.DrawingType.Eraser;
                    eraser = CV.DrawVar.CurrentEraser;
                    eraser.EraserBold = 3;
                }
                else if (CV.DrawVar.MyDrawType != DrawVariable.DrawingType.Eraser)
                {
                    // The first click on a generic eraser item switches tools without changing the
                    // size; only this path records Eraser in F2Func.
                    CV.DrawVar.MyDrawType = DrawVariable.DrawingType.Eraser;
                    CV.DrawVar.F2Func = CV.DrawVar.MyDrawType;
                    eraser = CV.DrawVar.CurrentEraser;
                }
                else
                {
                    // Clicking an eraser item while already erasing cycles the size from the item
                    // name's number: 1 to 2, 2 to 3, 3 back to 1. The button for the old size is
                    // hidden and the one for the new size shown. Example: btn_Eraser3 hides
                    // itself, sets size 1 and shows btn_Eraser1. Any exception skips the rest
                    // silently.
                    eraser = CV.DrawVar.CurrentEraser;
                    try
                    {
                        eraserbold = Convert.ToInt32(Utilities.RegexNumber(item.Name));
                        CV.s_frmFishEyeRightMenu.FishEyeList.FindByName("btn_Eraser" + eraserbold).Visible = false;

                        eraserbold++;
                        if (eraserbold > 3)
                        {
                            eraserbold = 1;
                        }

                        eraser.EraserBold = eraserbold;
                        CV.s_frmFishEyeRightMenu.FishEyeList.FindByName("btn_Eraser" + eraserbold).Visible = true;
                    }
                    catch { }
                }

                CV.s_frmMouseSurface.Cursor = eraser.EraserCursor;
            }

            else if (btnbase.Equals("DrawLine"))
            {
                IsDesktopMode = false;

                CV.DrawVar.MyDrawType = DrawVariable.DrawingType.DrawLine;
                CV.DrawVar.F2Func = CV.DrawVar.MyDrawType;
                CV.s_frmMouseSurface.Cursor = CV.CursorVar.ArrowCursor;
                CV.s_frmFormatter.ChangeFormatter(frmFormatter.FormatterType.Line);
                CV.s_frmFormatter.ShowSurface();

            }
            else if (btnbase.Equals("DrawShape"))
            {
                IsDesktopMode = false;
                CV.DrawVar.MyDrawType = DrawVariable.DrawingType.DrawShape;
                CV.DrawVar.F2Func = CV.DrawVar.MyDrawType;
                // The shape type comes from the item's Obj and is stored in F2_FuncObject for the
                // 221 hotkey.
                CV.DrawVar.MyShapeType = (CShape.ShapeType)item.Obj;
                CV.DrawVar.F2_FuncObject = CV.DrawVar.MyShapeType;
                CV.s_frmMouseSurface.Cursor = CV.CursorVar.ArrowCursor;
                CV.s_frmFormatter.ChangeFormatter(frmFormatter.FormatterType.Shape);
                CV.s_frmFormatter.ShowSurface();
            }

            else if (btnbase.Equals("Stamp"))
            {
                IsDesktopMode = false;

                CV.DrawVar.MyDrawType = DrawVariable.DrawingType.Stamp;
                CV.DrawVar.F2Func = CV.DrawVar.MyDrawType;
                CV.s_frmMouseSurface.Cursor = CV.CursorVar.StampCursor;
                CV.s_frmFormatter.ChangeFormatter(frmFormatter.FormatterType.Stamp);
                CV.s_frmFormatter.ShowSurface();


            }
            else if (btnbase.Equals("Cut"))
            {
                IsDesktopMode = false;
                CV.DrawVar.MyDrawType = DrawVariable.DrawingType.Cut;
                CV.DrawVar.F2Func = CV.DrawVar.MyDrawType;
                CV.s_frmMouseSurface.Cursor = CV.CursorVar.CutCursor;
                CV.s_frmFormatter.ChangeFormatter(frmFormatter.FormatterType.Cut);
                CV.s_frmFormatter.ShowSurface();
            }

            //--effect
            else if (btnbase.Equals("ScreenShade"))
            {

                // Effects start only when the page has none. A second effect is ignored until the
                // current one is ended; FilmSlide is ended by any command above.
                if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.None)
                {
                    CV.DrawVar.CurrentBoard.EffectMode = DrawVariable.DrawingType.ScreenShade;
                    CV.s_frmScreenShade.InvalidateEx();
                }
            }
            else if (btnbase.Equals("Spotlight"))
            {
                // Spotlight also switches to the spotlight-move tool with the hand cursor.
                // ChangePage falls back to Selection on pages without a spotlight.
                if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.None)
                {
                    CV.DrawVar.CurrentBoard.EffectMode = DrawVariable.DrawingType.Spotlight;
                    CV.DrawVar.MyDrawType = DrawVariable.DrawingType.SpotlightMove;
                    CV.s_frmMouseSurface.Cursor = CV.CursorVar.HandCursor;
                    CV.s_frmEffectSurface.InvalidateEx();
                    CV.s_frmStatusMenu.InvalidateEx(true);
                }
            }
            else if (btnbase.Equals("Zoom"))
            {               
                // Zoom starts at rate 1.6 on a source image. Whiteboard pages clone the background
                // surface's image, and other pages capture the screen.
                if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.None)
                {

                    CV.DrawVar.CurrentBoard.EffectMode = DrawVariable.DrawingType.ZoomIn;
                    Bitmap screenimg;
                        
                    if (CV.DrawVar.CurrentBoard.WBMode)
                    {
                        screenimg = (Bitmap)CV.s_frmBackgroundSurface.ScreenImage.Clone();
                    }
                    else
                    {
                        screenimg = Utilities.CaptureWindow(false);
                    }

                    CV.DrawVar.CurrentBoard.Zoom.ZoomRate = 1.6f;
                    CV.DrawVar.CurrentBoard.Zoom.EffectBitmap = screenimg;
                    CV.DrawVar.MyDrawType=DrawVariable.DrawingType.ZoomMove;
                    CV.s_frmMouseSurface.Cursor = CV.CursorVar.MoveCursor;                    

                    CV.s_frmBackgroundSurface.InvalidateEx();
                    CV.s_frmStatusMenu.InvalidateEx(true);
                    CV.s_frmDrawSurface.InvalidateEx();
                }
            }

            //--action
            else if (btnbase.Equals("Webcam"))
            {                
                // When a webcam window exists, Webcam closes it, restores the cursor, flips the
                // whiteboard flag and redraws the page. Otherwise it opens the webcam dialog
                // modally.
                if (CV.s_frmWebcam != null)
                {
                    CV.s_frmWebcam.Close();
                    CheckArraw();   //--當換頁是要換回原來的游標型態
                    CV.DrawVar.CurrentBoard.WBMode = !CV.DrawVar.CurrentBoard.WBMode;
                    ChangePage(true);               
                }
                else
                {
                    frmWebcamDialog dialog = new frmWebcamDialog();
                    dialog.TopMost = true;
                    dialog.ShowDialog();
                }
            }
            else if (btnbase.Equals("Wizard"))
            {
                // Wizard and Printer share CV.s_frmWizard: while one is open, the other command
                // returns without opening anything.
                if (CV.s_frmWizard != null)
                {
                    return;
                }
                CV.s_frmWizard = new frmWizard();
                CV.s_frmWizard.TopMost = true;
                CV.s_frmWizard.Owner = CV.s_frmStatusMenu;
                CV.s_frmWizard.TabMode = frmWizard.TabCategorys.Service;
                                               
                CV.s_frmWizard.Show();
                
                //--把遊標換回來
                CheckArraw();
                
            }
            else if (btnbase.Equals("Shape"))
            {
                if (CV.s_frmArt != null)
                {
                    return;
                }
                CV.s_frmArt = new frmArt();                                

                CV.s_frmArt.Owner = CV.s_frmStatusMenu;               
                CV.s_frmArt.Show();
                
                //--把遊標換回來
                CheckArraw();             
            }

            else if (btnbase.Equals("PageSorter"))
            {
                // The page sorter is modal. The current page's thumbnail is refreshed before it
                // opens, and the draw surface is repainted after it closes.
                if (CV.s_frmPageScreen == null)
                {
                    CV.DrawVar.CurrentBoard.UpdateTempScreen();
                    CV.s_frmPageScreen = new frmPageScreen();
                    CV.s_frmPageScreen.Owner = CV.s_frmStatusMenu;
                    CV.s_frmPageScreen.ShowDialog();
                    CV.s_frmDrawSurface.InvalidateEx();
                }
            }
            else if (btnbase.Equals("Printer"))
            {
                if (CV.s_frmWizard != null)
                {
                    return;
                }
                CV.s_frmWizard = new frmWizard();
                CV.s_frmWizard.TopMost = true;
                CV.s_frmWizard.Owner = CV.s_frmStatusMenu;
                CV.s_frmWizard.TabMode = frmWizard.TabCategorys.Printer;

                CV.s_frmWizard.Show();
                //--把遊標換回來
                CheckArraw();
            }
            else if (btnbase.Equals("Record"))
            {
                // A disabled record item does nothing. The recorder executable is started from the
                // ScreenRecord folder under the application's startup path.
                if (!item.Enable)
                {
                    return;
                }

                string exepath = System.Windows.Forms.Application.StartupPath + "\\ScreenRecord\\ScreenRecord.exe";
                Utilities.ProcessStart(exepath, "");

            }            

            // Multi-touch is closed at the top of every command and reopened only when the
            // resulting tool is FreeHand.
            if (CV.DrawVar.MyDrawType == DrawVariable.DrawingType.FreeHand)
            {
                CV.s_frmMouseSurface.OpenMultiTouch();
            }                
        }
     
        /// <summary>
        /// Ends the session. With force false, the icon layout is saved and the user is asked about
        /// saving the dual-screen capture and, when dirty and not standalone, the project; Cancel
        /// on either prompt aborts. With force true all prompts are skipped.
        /// </summary>
        public void Logout(bool force)
        {
            // The latch makes every call after the first return at once, including calls from
            // OnFormClosing during shutdown.
            if(logout)
            {
                return;
            }
            logout = true;

            if (!force)
            {
                DialogResult result = DialogResult.Abort;
                // The icon layout is written before any prompt, so it is saved even when the user
                // then cancels.
                SaveIconFunc();

                // The dual-screen prompt appears only when a capture window exists. Yes saves the
                // capture, and No goes on without saving it.
                if (CV.s_frmPrtSC != null)
                {
                    string dualscreenmsgtitle = CV.LanguageVar.GetString("MessageTitle1");
                    result = MessageBox.Show(this, "是否儲存雙螢幕截圖？", dualscreenmsgtitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (result == DialogResult.Cancel)
                    {
                        logout = false;
                        return;
                    }
                    if (result == DialogResult.Yes)
                    {
                        CV.s_frmPrtSC.Save();
                    }                
                }
                
                
                // Yes runs Save; a failed save sets IsSaveError, which later keeps the temp folder
                // from being deleted.
                if (CV.DrawVar.IsDirty && !CV.ProjectVar.IsStandlone)
                {

                    string saveboardmsgtitle = CV.LanguageVar.GetString("MessageTitle1");
                    result = MessageBox.Show(this, CV.LanguageVar.LanguageManager.GetString("frmFishEyeMenu.SaveMessage"), saveboardmsgtitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (result == DialogResult.Cancel)
                    {
                        logout = false;
                        return;
                    }

                    if (result == DialogResult.Yes)
                    {
                        Save();
                    }
                }
            }
          
            // IsClose ends the MonitorThread loop. Directory.Delete runs only when the Logout
            // command set IsDeleteObneVexTemp and the last Save did not fail.
            CV.ProjectVar.IsClose = true;
            CV.RuntimeVar.SaveStatus();
            // Environment cleanup runs after the status is saved; the short sleep gives the
            // teardown a moment before the temp folder is deleted.
            Program.CloseEnv();

            System.Threading.Thread.Sleep(200);

            try
            {
                if(CV.ProjectVar.IsClose &&
                    CV.ProjectVar.IsDeleteObneVexTemp &&
                    !CV.ProjectVar.IsSaveError)
                {                    
                    Directory.Delete(CV.RuntimeVar.ObneVexTemp, true);
                }
            }
            catch { }

            // Application.Exit closes the forms, which re-enters OnFormClosing and Logout. The
            // latch is already set there, so the close proceeds, and Kill then ends the process
            // regardless of any remaining threads.
            Application.Exit();
            
            Process.GetCurrentProcess().Kill();
        }

        //iconFunc

        private void LoadIconFunc()
        {
            // Restores floating icon windows from IconFunc.ini in the IconFuncPath folder. Any
            // parse error stops the restore and is written to the console.
            if (!CV.ProjectVar.UsingIconFunc)
            {
                return;
            }
            try
            {               
                // The file holds "name1,name2,|x1_y1,x2_y2,": names before the bar and matching
                // top-left positions after it, in the format SaveIconFunc writes.
                string iconconfig = CV.RuntimeVar.IconFuncPath + "\\IconFunc.ini";

                if (File.Exists(iconconfig))
                {
                    string val = File.ReadAllText(iconconfig);

                    if (iconconfig.Length > 5)
                    {
                        // The trailing comma leaves an empty last entry, which the length check
                        // below skips.
                        string[] sect = val.Split('|');
                        string[] name = sect[0].Split(',');
                        string[] place = sect[1].Split(',');
                        // Names are searched in the NoUseItemList of FuncList, then the right
                        // menu's pen list, then its shape list, and the first match wins.
                        List<List<CFishEyeItem>> seachlist = new List<List<CFishEyeItem>>() { FuncList.NoUseItemList, CV.s_frmFishEyeRightMenu.FishPenList.NoUseItemList, CV.s_frmFishEyeRightMenu.FishShapeList.NoUseItemList };
                        //群集所有的功能項目
                        List<CFishEyeItem> FuncNameList = new List<CFishEyeItem>();
                        for (int i = 0; i < name.Length; i++)
                        {
                            if (name[i].Length> 0)
                            {
                                bool IsFind = false;
                                for (int x = 0; x < seachlist.Count; x++)
                                {
                                    foreach (CFishEyeItem iconitem in seachlist[x])
                                    {
                                        if (iconitem.Name.Equals(name[i]))
                                        {
                                            IsFind = true;
                                            FuncNameList.Add(iconitem);
                                            // The position at the same index is parsed as X_Y.
                                            // Example: "btn_zoom,|100_200," restores btn_zoom's
                                            // window at (100, 200). A missing or non-numeric part
                                            // throws and ends the restore.
                                            String[] px = place[i].Split('_');                                           
                                            iconitem.EndPoint = new Point(Convert.ToInt32(px[0]),Convert.ToInt32(px[1]));

                                            break;
                                        }
                                    }
                                    if (IsFind)
                                        break;
                                }
                            }
                        }

                        if (FuncNameList.Count > 0)
                        {
                            foreach (CFishEyeItem item in FuncNameList)
                            {
                                frmIconFunc iconfunc = new frmIconFunc();
                                IconFuncTable.Add(item, iconfunc);

                                // The saved point is the window's top-left corner, so it is used
                                // as the Location directly, with no centring.
                                Point LOC = item.EndPoint;
                                Size SZ = new Size(CV.FisheyeVar.ItemWidth, CV.FisheyeVar.ItemWidth);                             
                                Point TrashPoint = LOC;

                                iconfunc.SetFunc(item, SZ);
                                iconfunc.Owner = CV.s_frmTrash;
                                iconfunc.TopMost = true;
                                iconfunc.Location = TrashPoint;
                                iconfunc.Show();
                            }
                        }                       
                    }
                    
                }
                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        private void SaveIconFunc()
        {
            // Saves the three lists' configurations, then writes each floating window's item name
            // and top-left position to IconFunc.ini.
            if (!CV.ProjectVar.UsingIconFunc)
            {
                return;
            }

            FuncList.SaveConfig();
            CV.s_frmFishEyeRightMenu.FishPenList.SaveConfig();
            CV.s_frmFishEyeRightMenu.FishShapeList.SaveConfig();

            // When no icon windows exist, nothing is written, so an earlier IconFunc.ini stays as
            // it was.
            if (IconFuncTable != null && IconFuncTable.Count > 0)
            {
                string funcList = "";
                string place = "";
                foreach (KeyValuePair<CFishEyeItem, frmIconFunc> de in IconFuncTable)
                {
                    frmIconFunc item = de.Value;
                    // Builds "name," and "left_top," entries in the same order, so index i in both
                    // halves refers to the same window.
                    funcList += item.fItem.Name + ",";
                    place += item.Left + "_" + item.Top + ",";
                }

                // Errors creating the folder or writing the file are swallowed.
                if (funcList.Length > 0)
                {
                    if (!Directory.Exists(CV.RuntimeVar.IconFuncPath))
                    {
                        try { Directory.CreateDirectory(CV.RuntimeVar.IconFuncPath); }
                        catch { }
                    }

                    try
                    {
                        string iconconfig = CV.RuntimeVar.IconFuncPath + "\\IconFunc.ini";
                        System.IO.File.WriteAllText(iconconfig, funcList +"|"+place);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Asks for a target and writes the project. A .nxb target is zipped directly. An .exe
        /// target is zipped to a temporary .nxb, which is then packed into the executable. The work
        /// runs in the OnWork handler of a modal progress form. Any exception caught here sets
        /// IsSaveError and is logged.
        /// </summary>
        public void Save()
        {
            //-- 避免剛才存檔失敗
            CV.ProjectVar.IsSaveError = false;
            SaveFileDialog s;
            try
            {
                // The current page's thumbnail is refreshed first, so the saved data includes the
                // latest view.
                if (CV.DrawVar.CurrentBoard != null)
                {
                    CV.DrawVar.CurrentBoard.UpdateTempScreen();
                }

                string nxbpath = null;
                string exepath = null;
                s = new SaveFileDialog();
                s.Filter = "Project File(*.nxb)|*.nxb;";

                // The .exe choice is offered only when the version check allows the SaveEXE
                // method, and it is always the second filter.
                if (Utilities.CheckVersionMethod("frmFishEyeMenu.SaveEXE"))
                {                 
                    s.Filter += "|Project Player (*.exe)|*.exe";
                }

                s.RestoreDirectory = true;

                // A first save starts on the desktop with a name of "nxb" plus a date string.
                // Later saves reuse the folder and name of NxbPath.
                if (CV.ProjectVar.NxbPath == null)
                {
                    s.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    s.FileName = "nxb" + Utilities.GetDateString();                
                }
                else
                {
                    s.InitialDirectory = Path.GetDirectoryName(CV.ProjectVar.NxbPath);
                    s.FileName = Path.GetFileNameWithoutExtension(CV.ProjectVar.NxbPath);
                }


                // Cancelling the dialog returns before anything is written or shown.
                if (s.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    // FilterIndex is 1-based. For the .exe choice, NxbPath records the .exe path
                    // while the zip goes to a temporary file.
                    if (s.FilterIndex == 1)
                    {
                        exepath = null;
                        nxbpath = s.FileName;
                        CV.ProjectVar.NxbPath = nxbpath;
                    }
                    else
                    {
                        exepath = s.FileName;
                        nxbpath = Path.GetTempFileName() + ".nxb";
                        CV.ProjectVar.NxbPath = s.FileName;
                    }
                }
                else
                {
                    return;
                }

                Console.WriteLine("a");
                // The progress form must be in CV.s_frmPreLoader before zipping, because the
                // progress handlers update it through that field. The field is cleared once the
                // dialog closes.
                CV.s_frmPreLoader = new frmScreenLoader();
                CV.s_frmPreLoader.Owner = CV.s_frmFishEyeRightMenu;
                CV.s_frmPreLoader.TopMost = true;
                // The packaging runs when the progress form raises OnWork. ShowDialog below blocks
                // until the form closes.
                CV.s_frmPreLoader.OnWork += new EventHandler((sender, e) =>
                   {
                       int ticks = Environment.TickCount;
                       if (nxbpath != null)
                       {
                           // Every save builds its ini in a new folder under ObneVexData named myb
                           // plus a GUID.
                           string outpath = CV.RuntimeVar.ObneVexData + "\\myb" + Utilities.NewGuid();
                           string inifile = outpath + "\\ObneVex.ini";
                           
                           Utilities.CheckDeleteDirectory(outpath, false);                           
                           
                           CINI cini = new CINI(inifile);
                           CZip zip = new CZip();   //--要儲存的zip
                           //--所有需要封裝的檔案
                           List<string> buildinfiles = new List<string>();
                           // Shared resources live in the hidden .resource folder of the attached
                           // path.
                           string storagepath = CV.ProjectVar.ProjectAttachedPath + "\\.resource";

                           //--儲存所有board的資料封裝到zip
                           for (int i = 0; i < CV.DrawVar.BoardList.Count; i++)
                           {
                               // Board i is written to folder Board(i+1) of the output, the same
                               // names InitPage reads back. GetAttachFiles collects the files each
                               // board uses into buildinfiles.
                               CBoard board = CV.DrawVar.BoardList[i];
                               string BoardPath = outpath + "\\Board" + (i + 1);

                               // For .exe output, each board's shapes are made read-only only for
                               // the duration of that board's save, then set back.
                               if (exepath != null)
                               {
                                   board.ShapeList.DoReadonly(true);
                               }
                               board.GetAttachFiles(buildinfiles);
                               board.SaveBoard(BoardPath, zip, true, storagepath);

                               if (exepath != null)
                               {
                                   board.ShapeList.DoReadonly(false);
                               }

                           }

                           //--封裝檔案與links
                           if (Directory.Exists(CV.ProjectVar.ProjectAttachedPath))
                           {
                               // Every .dat object in the attached folder is restored so its
                               // LinkSound file, if it exists, joins the list of used files. A
                               // failing object is logged and skipped.
                               foreach (string file1 in Directory.GetFiles(CV.ProjectVar.ProjectAttachedPath))
                               {
                                   if (Path.GetExtension(file1).ToLower().Equals(".dat"))
                                   {                                       
                                       try
                                        {
                                            IObject apObj = ObneVexCore.RestoreObject_From_File(file1, true, null);
                                            if (apObj.LinkSound != null && File.Exists(apObj.LinkSound))
                                            {
                                                buildinfiles.Add(apObj.LinkSound);
                                                apObj.Dispose();
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine("linkAtttchfile.." + ex.ToString());
                                        }
                                   }
                               }

                               //--刪除obnevex沒有被用到的檔案
                               if (Directory.Exists(storagepath))
                               {
                                   // Files in .resource that no board uses are deleted before
                                   // zipping. Matching is by file name only, so a used file with
                                   // the same name in any folder keeps it.
                                   foreach (string file in Directory.GetFiles(storagepath))
                                   {
                                       bool IsFound = false;
                                       foreach (string usedfiles in buildinfiles)
                                       {
                                           string s1 = Path.GetFileName(file);
                                           string s2 = Path.GetFileName(usedfiles);
                                           if (s1.Equals(s2))
                                           {
                                               IsFound = true;
                                               break;
                                           }
                                       }
                                       if (!IsFound)
                                       {
                                           try { File.Delete(file); }
                                           catch (Exception ex) { Console.WriteLine("DeleteAttach=" + ex.ToString()); }
                                       }
                                   }
                               }

                               // The whole attached folder, including the pruned .resource, goes
                               // into the zip root.
                               zip.AddFile(CV.ProjectVar.ProjectAttachedPath, "", "");
                               //--已經封裝的附加檔
                               List<FileInfo> buildedfile = new List<FileInfo>();

                               // Files already inside .resource are listed first, so the loop
                               // below does not add them a second time.
                               if (Directory.Exists(storagepath))
                               {
                                   foreach (string file in Directory.GetFiles(storagepath))
                                   {
                                       bool binvalid = false;
                                       FileInfo infofile = new FileInfo(file);
                                       foreach (FileInfo link in buildedfile)
                                       {
                                           if (infofile.FullName.Equals(link.FullName))
                                           {
                                               binvalid = true;
                                               break;
                                           }
                                       }
                                       if (!binvalid)
                                       {
                                           buildedfile.Add(infofile);
                                       }                       

                                   }
                               }
                               // Used files from elsewhere are added once each under
                               // attached\.resource. Duplicates are recognised by full path.
                               // Example: a sound used by two boards appears twice in buildinfiles
                               // but is zipped once.
                               foreach (string file in buildinfiles)
                               {
                                   //--篩選重複性
                                   bool binvalid = false;
                                   FileInfo infofile = new FileInfo(file);
                                   foreach (FileInfo link in buildedfile)
                                   {
                                       if (infofile.FullName.Equals(link.FullName))
                                       {
                                           binvalid = true;
                                           break;
                                       }
                                   }

                                   if (!binvalid)
                                   {
                                       //--加入尚未被儲存的檔
                                       buildedfile.Add(infofile);
                                       string strPath = "attached\\.resource";
                                       zip.AddFile(file, "", strPath);
                                   }
                               }
                           }

                           //--設定ini基本資訊
                           cini.WriteValue("ObneVex", "BoardCount", CV.DrawVar.BoardList.Count.ToString());
                           // The ini records the board count and the project ID that InitPage
                           // reads back.
                           cini.WriteValue("ObneVex", "ObneVexID", CV.ProjectVar.ObneVexID);
                           //--parent image
                           if (CBoard.ParentImage != null)
                           {
                               // The parent image is written as PNG to a temporary file, added at
                               // the zip root, and its full temporary path is stored. InitPage
                               // keeps only the file name when loading.
                               string file1 = System.IO.Path.GetTempFileName();
                               CBoard.ParentImage.Save(file1, System.Drawing.Imaging.ImageFormat.Png);
                               zip.AddFile(file1, "", "");
                               cini.WriteValue("ObneVex", "ParentImage", file1);
                           }
                           zip.AddFile(inifile, "", "");

                           zip.OutputPath = nxbpath;
                           // The progress handlers are attached before zipping. TotalCount is set
                           // from the zip's file list so the label can show "(n/total)".
                           zip.ZipCompressing += new CZip.ZipEventHandler(zip_ZipCompressing);
                           zip.ZipCompressionStarted += new CZip.ZipEventHandler(zip_ZipCompressionStarted);
                           CV.s_frmPreLoader.TotalCount = zip.FileList.Count;//返回壓縮檔的總數，進度條會用到
                           zip.ExecZip();

                           // The dirty flag is cleared only once ExecZip has returned, so a zip
                           // that throws leaves the project marked dirty.
                           CV.DrawVar.IsDirty = false;
                        }
                        

                        if (exepath != null)
                        {
                            DateTime time2 = DateTime.Now;


                            //--產生封裝檔
                            string LoaderDll = System.Windows.Forms.Application.StartupPath + "\\SFX\\SFXLib.dll";
                            string LoaderExe = System.Windows.Forms.Application.StartupPath + "\\SFX\\SFXLoader.exe";
                            

                            // The .exe is built only when both the library and the loader exist
                            // under the SFX folder. Otherwise no executable is written and the
                            // temporary .nxb remains.
                            if (File.Exists(LoaderDll) && File.Exists(LoaderExe))
                            {
                                SFXWrapper sfx = new SFXWrapper(LoaderDll);
                                sfx.Compressor.FileCompressionStarted += szc_FileCompressionStarted;
                                sfx.Compressor.Compressing += szc_Compressing;
                                sfx.SetOutputFile(exepath);
                                sfx.SetSFXLoader(LoaderExe);

                                // The application files go into the package first, then the
                                // project .nxb.
                                GeneratorObneVexViewer(sfx);

                                sfx.AddFile(nxbpath, "", "");                            
                                sfx.DoZip();                            
                                
                                sfx.Dispose();                                                                                          
                            }

                            DateTime timeend = DateTime.Now;
                            System.TimeSpan diff = timeend.Subtract(time2);
                            Console.WriteLine("花費時間1=" + diff.ToString());                            
                        }

                        Console.WriteLine("count=" + CV.s_frmPreLoader.CurrentCount + "/" + CV.s_frmPreLoader.TotalCount);
                        Console.WriteLine("tick=" + (Environment.TickCount - ticks));

                   });


                CV.s_frmPreLoader.ShowDialog();
                // The field is cleared only after the dialog closes, so the progress handlers stop
                // updating from then on.
                CV.s_frmPreLoader = null;
                //--把遊標換回來
                CheckArraw();
            }
            catch (Exception ex)
            {
                Utilities.SaveErrorLog("Save",ex.Message);
                CV.ProjectVar.IsSaveError = true;
            }


            
            // This check also catches a failure from an earlier step of this call, since the flag
            // was reset at the start. It stays set, so Logout will not delete the temp folder.
            if (CV.ProjectVar.IsSaveError)
            {
                DialogResult r1 = MessageBox.Show(this, "存檔時發生錯誤，是否將所有頁面另存成nxs檔", "ZenviRel Workspace", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                //--發生error不會自動刪除temp路徑
            }

        }




        /// <summary>
        /// Both compressors report through the same CurrentCount and label, shown as "(3/10)
        /// Board1.dat" for the third file of ten.
        /// </summary>
        void zip_ZipCompressionStarted(object sender, ZipEventArgs e)
        {   
            if (CV.s_frmPreLoader != null)
            {
                CV.s_frmPreLoader.CurrentCount++;
                CV.s_frmPreLoader.FileName = "(" + CV.s_frmPreLoader.CurrentCount + "/" + CV.s_frmPreLoader.TotalCount + ") " + Path.GetFileName(e.FileName);
            }
        }

        /// <summary>
        /// Shows the compressor's percent as the spinner text, for example "42%".
        /// </summary>
        void zip_ZipCompressing(object sender, ZipEventArgs e)
        {
            if (CV.s_frmPreLoader != null)
            {
                CV.s_frmPreLoader.SpinnerText = e.PercentDone + "%";
            }
        }

        /// <summary>
        /// Same counter and label update, for the compressor used to build the .exe.
        /// </summary>
        void szc_FileCompressionStarted(object sender, SevenZip.FileNameEventArgs e)
        {
            if (CV.s_frmPreLoader != null)
            {
                CV.s_frmPreLoader.CurrentCount++;
                CV.s_frmPreLoader.FileName = "(" + CV.s_frmPreLoader.CurrentCount + "/" + CV.s_frmPreLoader.TotalCount + ") " + Path.GetFileName(e.FileName);
            }
        }

        /// <summary>
        /// Same percent display, for the compressor used to build the .exe.
        /// </summary>
        void szc_Compressing(object sender, SevenZip.ProgressEventArgs e)
        {
            if (CV.s_frmPreLoader != null)
            {
                CV.s_frmPreLoader.SpinnerText = e.PercentDone + "%";
            }
        }



        #region ---soundzip---

        /// <summary>
        /// This packs the application folder into the player. It takes every subfolder whose
        /// lower-cased name contains none of the listed words and every root file not in the
        /// exclusion list. ObneVexDLL2.dll is stored under the name ObneVexDLL.dll.
        /// </summary>
        private void GeneratorObneVexViewer(SFXWrapper sfx)
        {
            DateTime time = DateTime.Now;
            bool not = true;
            if (not)
            {
                int count = 0;
                // The folder filter is a case-insensitive substring test. Example: a folder named
                // MyTemplates is left out because it contains "template".
                foreach (string dir in Directory.GetDirectories(System.Windows.Forms.Application.StartupPath))
                {
                    string s = Path.GetFileName(dir);
                    // Any folder kept here is added with its own name as the path inside the
                    // package.
                    if (!s.ToLower().Contains("backgrounds")
                        && !s.ToLower().Contains("graphics")
                        && !s.ToLower().Contains("flashplayer")
                        && !s.ToLower().Contains("template")
                        && !s.ToLower().Contains("sfx")
                        && !s.ToLower().Contains("screenrecord")
                        && !s.ToLower().Contains("ffmpeg")
                        )
                    {
                        Console.WriteLine("dir=" + Path.GetFileName(dir));
                        sfx.AddFile(dir, "", s);
                        count++;
                    }
                }
                Console.WriteLine("---->exe.dircount=" + count);

                {
                    int count1 = 0;
                    // Root files are compared by exact, case-sensitive name against the exclusion
                    // list.
                    foreach (string file in Directory.GetFiles(System.Windows.Forms.Application.StartupPath))
                    {
                        string name = Path.GetFileName(file);
                        // The exclusions include Runtime.ini, because a copy with the current
                        // language is added below instead.
                        if (name.Equals("ObneVexDLL.dll")
                            || name.Equals("Viewer.zip")
                            || name.Equals("ffmpeg.exe")
                            || name.Equals("mencoder.exe")
                            || name.Equals("ZenraNor.pdf")
                            || name.Equals("output.avi")
                            || name.Equals("temp.avi")
                            || name.Equals("temp.wav")
                            || name.Equals("temp.mp3")
                            || name.Equals("Runtime.ini")
                            )
                        {
                            continue;
                        }

                        if(name.Equals("ObneVexDLL2.dll"))
                        {
                            name = "ObneVexDLL.dll";
                        }

                        if (File.Exists(file))
                        {
                            count1++;
                            sfx.AddFile(file, name, "");
                        }
                    }
                    Console.WriteLine("---->exe.count=" + count1);

                    //--旗艦版會讀取本案Info.dll
                    string customizepath = CV.RuntimeVar.InstallDir + "\\ProductCenter\\Info.dll";
                    // Info.dll from the install's ProductCenter folder is added only when it
                    // exists.
                    if (File.Exists(customizepath))
                    {
                        sfx.AddFile(customizepath, "", "");
                    }

                    //--語系跟執行模式
                    string temp = CV.RuntimeVar.SystemTempPath + "\\Runtime.ini";
                    // The runtime settings are copied to the system temp folder and the current
                    // language is written into the copy. When no copy exists, the original ini
                    // file is added instead, if there is one.
                    CV.RuntimeVar.RuntimeSetting.CopyTo(temp);
                    if (File.Exists(temp))
                    {
                        //--重新指定runtime語系
                        CINI cini = new CINI(temp);
                        cini.WriteValue("Global", "Language", CV.LanguageVar.Language);
                        sfx.AddFile(temp, "", "");
                    }
                    else
                    {
                        if (File.Exists(CV.RuntimeVar.RuntimeSetting.IniFile))
                        {
                            sfx.AddFile(CV.RuntimeVar.RuntimeSetting.IniFile, "", "");
                        }
                    }

                }
            }
            {
                DateTime time2 = DateTime.Now;
                System.TimeSpan diff = time2.Subtract(time);
                Console.WriteLine("花費時間2=" + diff.ToString());
            }
        }



        #endregion "---soundzip---"

        /// <summary>
        /// The window handle exists by OnLoad, so the extended style can be changed before the form
        /// is first shown.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            //--為了解決任務列問題
                int exstyle = API.GetWindowLong(this.Handle, GWL_EXSTYLE);            
                // Sets the tool-window bit and clears the app-window bit, so the strip has no
                // taskbar button.
                exstyle |= WS_EX_TOOLWINDOW;
                exstyle &= ~WS_EX_APPWINDOW;                
                                
                API.SetWindowLong(this.Handle, GWL_EXSTYLE, exstyle);
        }
    }
}
