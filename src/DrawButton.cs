/*
 * Represents a clickable image that is painted directly onto a Graphics surface rather than hosted
 * as a control, holding up to three bitmaps and an on-screen rectangle. The Image property chooses
 * the current bitmap from the Locked and Active flags, and Size, Width, Height and DrawImage all
 * read through it, so they follow that choice. HitTestButton updates Active from a pointer
 * position and raises Status whenever the hover state changes. Status is only ever set true here,
 * so clearing it is up to whoever reads it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenraNor
{
    public class DrawButton
    {
        #region 成員變數

        /// <summary>
        /// When true, Image returns m_Image2 regardless of Active, even if that bitmap is null.
        /// </summary>
        bool m_Locked;
        object m_tag;
        /// <summary>
        /// Change flag raised by HitTestButton on each enter or leave transition; nothing in this
        /// class sets it back to false.
        /// </summary>
        bool m_Status;
        bool m_Active;
        bool m_Enable = true;
        string m_text = "";
        Bitmap m_Image0;
        Bitmap m_Image1;
        Bitmap m_Image2;
        /// <summary>
        /// Region of the current bitmap to copy; set from m_Image0's size and never changed
        /// afterwards, so every image is read through image 0's dimensions.
        /// </summary>
        Rectangle m_SourceBounds = Rectangle.Empty;
        /// <summary>
        /// Destination rectangle, starting at the origin with image 0's size; X, Y and Bounds move
        /// it, and HitTest tests against it.
        /// </summary>
        Rectangle m_Bounds = Rectangle.Empty;

        #endregion 成員變數

        #region 建構子

        /// <summary>
        /// str is ignored and no bitmap is stored, so Image returns null and both rectangles stay
        /// empty.
        /// </summary>
        public DrawButton(string str)
        {
        }

        /// <summary>
        /// With only one image, Active has no visual effect because Image falls back to m_Image0
        /// when m_Image1 is null.
        /// </summary>
        public DrawButton(Bitmap a)
        {
            m_Image0 = a;
            m_SourceBounds = new Rectangle(Point.Empty, m_Image0.Size);
            m_Bounds = new Rectangle(Point.Empty, m_Image0.Size);
        }

        public DrawButton(Bitmap a, Bitmap b)
        {
            m_Image0 = a;
            m_Image1 = b;
            m_SourceBounds = new Rectangle(Point.Empty, m_Image0.Size);
            m_Bounds = new Rectangle(Point.Empty, m_Image0.Size);
        }

        public DrawButton(Bitmap a, Bitmap b, Bitmap c)
        {
            m_Image0 = a;
            m_Image1 = b;
            m_Image2 = c;
            m_SourceBounds = new Rectangle(Point.Empty, m_Image0.Size);
            m_Bounds = new Rectangle(Point.Empty, m_Image0.Size);
        }

        #endregion 建構子

        #region 成員方法

        /// <summary>
        /// Each finally clears its field even if Dispose throws, so a second call does not dispose
        /// the same bitmap again.
        /// </summary>
        public void Free()
        {
            try
            {
                if (m_Image0 != null)
                    m_Image0.Dispose();
            }
            finally
            {
                m_Image0 = null;
            }
            try
            {
                if (m_Image1 != null)
                    m_Image1.Dispose();
            }
            finally
            {
                m_Image1 = null;
            }
        }

        public Bitmap Image
        {
            get
            {
                Bitmap bmp = null;
                // Locked takes priority over Active, and Active only wins when an active bitmap
                // exists; for example Locked=false, Active=true and m_Image1=null returns
                // m_Image0.
                if (Locked)
                {
                    bmp = m_Image2;
                }
                else
                {
                    if (Active && m_Image1 != null)
                    {
                        bmp = m_Image1;
                    }
                    else
                    {
                        bmp = m_Image0;
                    }
                }
                return bmp;
            }
        }

        public bool Enable
        {
            get { return m_Enable; }
            set { m_Enable = value; }
        }

        public bool Locked
        {
            get { return m_Locked; }
            set { m_Locked = value; }
        }

        public object Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }

        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public bool Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }

        public bool Active
        {
            get { return m_Active; }
            set
            {
                m_Active = value;
            }
        }

        public int X
        {
            get { return m_Bounds.X; }
            set { m_Bounds.X = value; }
        }

        public int Y
        {
            get { return m_Bounds.Y; }
            set { m_Bounds.Y = value; }
        }

        public Point Location
        {
            get { return Bounds.Location; }
        }

        public Size Size
        {
            // Follows the bitmap currently chosen by Image, not m_Bounds, so it can differ from
            // Bounds after Bounds is set to another size.
            get { return Image.Size; }
        }

        public int Width
        {
            get { return Image.Size.Width; }
        }

        public int Height
        {
            get { return Image.Size.Height; }
        }

        /// <summary>
        /// 碰觸測試
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        public bool HitTest(Point pt)
        {
            return m_Bounds.Contains(pt);
        }

        /// <summary>
        /// 繪圖
        /// </summary>
        /// <param name="g"></param>
        public void DrawImage(Graphics g)
        {
            // Scales the source region into m_Bounds in pixels, then, when disabled, covers the
            // same rectangle with black at alpha 128 so the image looks dimmed.
            g.DrawImage(Image, m_Bounds, m_SourceBounds, GraphicsUnit.Pixel);
            if (!Enable)
            {
                //不可用時畫個灰色的遮罩
                g.FillRectangle(new SolidBrush(Color.FromArgb(128, Color.Black)), m_Bounds);
            }
        }

        /// <summary>
        /// 碰觸測試並反映狀態
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        public bool HitTestButton(Point pt)
        {
            // Inside, Status rises only on the first hit after being outside; outside, it rises
            // only if the button was active. For example the moves in, in, out set Status on the
            // first and third calls only.
            if (HitTest(pt))
            {
                if (!Active)
                {
                    Status = true;
                }
                Active = true;
                return true;
            }
            if (Active)
            {
                Status = true;
            }
            Active = false;
            return false;
        }

        public Rectangle Source
        {
            get { return m_SourceBounds; }
        }

        public Rectangle Bounds
        {
            get { return m_Bounds; }
            set { m_Bounds = value; }
        }

        #endregion 成員方法
    }
}
