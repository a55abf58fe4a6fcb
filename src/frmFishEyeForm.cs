using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// A menu window that shows one CFishEyeList as its per-pixel-alpha face, the way
    /// frmFishEyeMenu does: the pointer lights up (and, with ShowFishEye, magnifies) the items, a
    /// press and a release within 1000 ms on an item is a click, and a longer hold lets
    /// frmFishEyeMenu's monitor pull the item off as an icon function (IsMouseDown,
    /// MouseClickTick and the item's StartPoint/EndPoint/DoDrag are what it reads).
    /// </summary>
    public class frmFishEyeForm : frmFaceForm
    {
        private Point m_Pointer = Point.Empty;

        /// <summary>
        /// Whether the items grow near the pointer when CV.FisheyeVar.ShowFishEye is on.
        /// </summary>
        protected bool Magnify = true;

        public CFishEyeList FishEyeList { get; set; }

        public bool IsMouseDown { get; set; }

        public int MouseClickTick { get; set; }

        protected CFishEyeList NewList(string name, CFishEyeList.FishEyeFlag style)
        {
            return new CFishEyeList { Name = name, ParentControl = this, FishEyeStyle = style };
        }

        /// <summary>
        /// Adds an item with the icon of its name and the title under titleKey in the language
        /// resources.
        /// </summary>
        protected static CFishEyeItem AddItem(CFishEyeList list, string name, string titleKey, string tag, object obj)
        {
            CFishEyeItem item = new CFishEyeItem(CV.FisheyeVar.GetIcon(name), name, CV.LanguageVar.LanguageManager.GetString(titleKey), tag, obj, true);
            list.Add(item);
            item.Index = list.Count * 10;
            return item;
        }

        public void PaintBackGround()
        {
            PaintBackGround(0, 0);
        }

        /// <summary>
        /// Paints the list for a pointer at (x, y) ((0, 0) at rest) into a new face of the form's
        /// size and shows it.
        /// </summary>
        public void PaintBackGround(int x, int y)
        {
            Bitmap face = new Bitmap(Math.Max(1, Width), Math.Max(1, Height));
            using (Graphics g = Graphics.FromImage(face))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                FishEyeList.Paint(g, x, y);
            }
            ShowFace(face);
        }

        /// <summary>
        /// What a click on an item does: by default frmFishEyeMenu.ButtonBaseClick.
        /// </summary>
        protected virtual void ItemClick(CFishEyeItem item)
        {
            CV.s_frmFishEyeMenu.ButtonBaseClick(item);
        }

        private CFishEyeItem ItemAt(Point p)
        {
            CFishEyeItem item = FishEyeList.GetFishEyeItem(p);
            return item != null && item.Enable ? item : null;
        }

        private void Hover(CFishEyeItem item)
        {
            if (FishEyeList.CurrentItem != null && FishEyeList.CurrentItem != item)
            {
                FishEyeList.CurrentItem.IsMouseOver = false;
                FishEyeList.CurrentItem.IsMouseDown = false;
            }
            FishEyeList.CurrentItem = item;
            if (item != null)
            {
                item.IsMouseOver = true;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            PaintBackGround();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (IsMouseDown)
            {
                return;
            }
            CFishEyeItem item = ItemAt(e.Location);
            bool magnify = Magnify && CV.FisheyeVar.ShowFishEye;
            if (item == FishEyeList.CurrentItem && !magnify)
            {
                return;
            }
            Hover(item);
            m_Pointer = magnify ? e.Location : Point.Empty;
            PaintBackGround(m_Pointer.X, m_Pointer.Y);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (!IsMouseDown && FishEyeList.CurrentItem != null)
            {
                Hover(null);
                m_Pointer = Point.Empty;
                PaintBackGround();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            IsMouseDown = true;
            MouseClickTick = Environment.TickCount;
            CFishEyeItem item = ItemAt(e.Location);
            Hover(item);
            if (item != null)
            {
                item.IsMouseDown = true;
                item.StartPoint = Cursor.Position;
                item.EndPoint = item.StartPoint;
                item.DoDrag = false;
            }
            PaintBackGround(m_Pointer.X, m_Pointer.Y);
        }

        /// <summary>
        /// A left release within 1000 ms of the press and without a drag clicks the pressed
        /// item. An item dragged off as an icon function leaves the list, and the icon is placed
        /// by where its centre was let go.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            bool click = Environment.TickCount - MouseClickTick <= 1000 && e.Button == MouseButtons.Left;
            IsMouseDown = false;
            MouseClickTick = 0;
            CFishEyeItem item = FishEyeList.CurrentItem;
            if (item == null || !item.IsMouseDown)
            {
                return;
            }
            click &= !item.DoDrag;
            item.IsMouseDown = false;
            item.DoDrag = false;
            if (click)
            {
                ItemClick(item);
            }
            else if (CV.ProjectVar.UsingIconFunc && CV.s_frmFishEyeMenu.IconFuncTable.ContainsKey(item))
            {
                FishEyeList.Remove(item);
                frmIconFunc icon = CV.s_frmFishEyeMenu.IconFuncTable[item];
                icon.CheckItemWhere(new Point(icon.Left + icon.Width / 2, icon.Top + icon.Height / 2));
            }
            PaintBackGround(m_Pointer.X, m_Pointer.Y);
        }
    }
}
