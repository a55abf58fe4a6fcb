using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// The items of one fish-eye menu in their order on screen. Paint lays the visible ones out
    /// in a row (bottom bar) or a column (side menus) centred on ParentControl, on a shelf, and
    /// magnifies those near the pointer; the Bounds it gives them are what GetFishEyeItem tests.
    /// </summary>
    public class CFishEyeList : List<CFishEyeItem>
    {
        /// <summary>
        /// Which screen edge the menu lies along: its icons grow away from that edge and their
        /// titles show on the inner side.
        /// </summary>
        public enum FishEyeFlag { BottomCenter, RightCenter, LeftCenter }

        private const int Gap = 8;
        private const int Pad = 6;
        private const float Magnification = 0.8f;

        public CFishEyeList() { }

        public CFishEyeList(IEnumerable<CFishEyeItem> items) : base(items) { }

        public FishEyeFlag FishEyeStyle { get; set; }

        /// <summary>
        /// The key the layout is saved under.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The form the list is painted on; its size sets the layout.
        /// </summary>
        public Control ParentControl { get; set; }

        /// <summary>
        /// The item under the pointer or being pressed, if any.
        /// </summary>
        public CFishEyeItem CurrentItem { get; set; }

        /// <summary>
        /// The items LoadConfig found no place for in this list: they were dragged off it (and may
        /// float as icon functions) or moved to another list.
        /// </summary>
        public List<CFishEyeItem> NoUseItemList { get; set; } = new List<CFishEyeItem>();

        /// <summary>
        /// The length of the shelf at rest along the menu (the height of a side menu's column),
        /// padding included. A side menu is centred on the screen, so its column ends at
        /// (screen height + Height) / 2.
        /// </summary>
        public int Height
        {
            get
            {
                int n = FindAll(i => i.Visible).Count;
                return n == 0 ? 0 : n * Side(n) + (n - 1) * Gap + 2 * Pad;
            }
        }

        private bool Horizontal
        {
            get { return FishEyeStyle == FishEyeFlag.BottomCenter; }
        }

        /// <summary>
        /// The parent's size along the menu and across it.
        /// </summary>
        private int Length
        {
            get { return Horizontal ? ParentControl.Width : ParentControl.Height; }
        }

        private int Thickness
        {
            get { return Horizontal ? ParentControl.Height : ParentControl.Width; }
        }

        /// <summary>
        /// The icons' centre line across the menu; the left menu mirrors the others.
        /// </summary>
        private float CrossLine
        {
            get
            {
                float line = CV.FisheyeVar.CurY(Thickness);
                return FishEyeStyle == FishEyeFlag.LeftCenter ? Thickness - line : line;
            }
        }

        /// <summary>
        /// The icon side at rest: ItemWidth, smaller when n icons would not fit the parent.
        /// </summary>
        private int Side(int n)
        {
            return Math.Max(8, Math.Min(CV.FisheyeVar.ItemWidth, (Length - 2 * Pad - 40) / n - Gap));
        }

        public CFishEyeItem FindByName(string name)
        {
            return Find(i => i.Name == name);
        }

        public CFishEyeItem GetFishEyeItem(Point p)
        {
            return Find(i => i.Visible && i.Bounds.Contains(p));
        }

        /// <summary>
        /// Lays out and draws the menu for a pointer at (x, y) in the parent's coordinates; (0, 0)
        /// draws it at rest. An icon grows by up to Magnification times its side the nearer the
        /// pointer is, along the menu (within 2.5 sides) and across it (within the menu's
        /// thickness). The title of CurrentItem is drawn last.
        /// </summary>
        public void Paint(Graphics g, int x, int y)
        {
            List<CFishEyeItem> shown = FindAll(i => i.Visible);
            foreach (CFishEyeItem item in this)
            {
                if (!item.Visible)
                {
                    item.Bounds = Rectangle.Empty;
                }
            }
            int n = shown.Count;
            if (n == 0)
            {
                return;
            }
            int side = Side(n);
            float cross = CrossLine;
            float along = Horizontal ? x : y;
            float across = Horizontal ? y : x;
            float start = (Length - (n * side + (n - 1) * Gap)) / 2f;
            float[] sizes = new float[n];
            float total = (n - 1) * Gap;
            for (int i = 0; i < n; i++)
            {
                float f = 0f;
                if (x != 0 || y != 0)
                {
                    float centre = start + i * (side + Gap) + side / 2f;
                    f = Falloff(Math.Abs(along - centre) / (2.5f * side)) * Falloff(Math.Abs(across - cross) / Thickness);
                }
                sizes[i] = side * (1f + Magnification * f);
                total += sizes[i];
            }
            float pos = (Length - total) / 2f;
            RectangleF shelf = new RectangleF(pos - Pad, cross - side / 2f - Pad, total + 2 * Pad, side + 2 * Pad);
            if (!Horizontal)
            {
                shelf = new RectangleF(shelf.Y, shelf.X, shelf.Height, shelf.Width);
            }
            CFishEyeItem.DrawPlate(g, shelf, Pad * 2, Color.FromArgb(90, 20, 20, 20));
            for (int i = 0; i < n; i++)
            {
                int s = (int)sizes[i];
                // Icons stand on the edge of the shelf nearest the screen edge and grow inwards.
                int c = FishEyeStyle == FishEyeFlag.LeftCenter ? (int)(cross - side / 2f) : (int)(cross + side / 2f) - s;
                shown[i].Bounds = Horizontal ? new Rectangle((int)pos, c, s, s) : new Rectangle(c, (int)pos, s, s);
                shown[i].Paint(g, FishEyeStyle);
                pos += sizes[i] + Gap;
            }
            if (CurrentItem != null && Contains(CurrentItem))
            {
                CurrentItem.PaintTitle(g, FishEyeStyle);
            }
        }

        /// <summary>
        /// 1 at distance 0 falling smoothly to 0 at distance 1 and beyond.
        /// </summary>
        private static float Falloff(float t)
        {
            return t >= 1f ? 0f : 1f - t * t * (3f - 2f * t);
        }

        /// <summary>
        /// Puts item before the first visible item whose centre lies beyond p (parent
        /// coordinates) along the menu, or last.
        /// </summary>
        public void InsertAt(Point p, CFishEyeItem item)
        {
            int at = FindIndex(i => i.Visible && (Horizontal ? i.Bounds.X + i.Bounds.Width / 2 > p.X : i.Bounds.Y + i.Bounds.Height / 2 > p.Y));
            Insert(at < 0 ? Count : at, item);
        }

        private static CINI Config
        {
            get { return new CINI(CV.RuntimeVar.IconFuncPath + "\\FishEyeMenu.ini"); }
        }

        /// <summary>
        /// Rebuilds the list in the saved order of names ([FishEyeMenu] Name= in
        /// IconFuncPath\FishEyeMenu.ini). Each name is looked up in lists, in their order (this
        /// list first); an item found in another real list moves from there. Items of this list
        /// the saved layout does not name go to NoUseItemList. Without a saved layout the list
        /// stays as it is.
        /// </summary>
        public void LoadConfig(params CFishEyeList[] lists)
        {
            string saved = Config.ReadValue("FishEyeMenu", Name, "");
            if (saved.Length == 0)
            {
                return;
            }
            List<CFishEyeItem> order = new List<CFishEyeItem>();
            foreach (string name in saved.Split(','))
            {
                foreach (CFishEyeList list in lists)
                {
                    CFishEyeItem item = list.FindByName(name);
                    if (item != null && !order.Contains(item))
                    {
                        order.Add(item);
                        if (list != this)
                        {
                            list.Remove(item);
                        }
                        break;
                    }
                }
            }
            NoUseItemList = FindAll(i => !order.Contains(i));
            Clear();
            AddRange(order);
        }

        /// <summary>
        /// Saves the names of the items in their order, hidden ones included. A folder or file
        /// that cannot be written is reported on the console and the layout is not kept.
        /// </summary>
        public void SaveConfig()
        {
            try
            {
                Directory.CreateDirectory(CV.RuntimeVar.IconFuncPath);
                Config.WriteValue("FishEyeMenu", Name, string.Join(",", ConvertAll(i => i.Name)));
            }
            catch (Exception ex)
            {
                Console.WriteLine("CFishEyeList.SaveConfig " + ex.Message);
            }
        }
    }
}
