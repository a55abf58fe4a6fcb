using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenraNor
{
    /// <summary>
    /// A button drawn with pictures: _一般 (normal), _移上 (pointer over it), _按下 (pressed) and
    /// _無作用 (disabled; the normal picture when there is none). It shows the picture of its
    /// state as its background and raises _doClick when a left press is let go over it.
    /// </summary>
    public class MyMenuButton : Control
    {
        private static readonly ToolTip s_Tip = new ToolTip();

        /// <summary>
        /// MouseDown: while _Locked the button stays pressed and does not react to the pointer.
        /// </summary>
        public enum LockButtonMode { None, MouseDown }

        private Bitmap m_Normal;
        private bool m_Enable = true;
        private bool m_Locked;
        private bool m_AutoSize;
        private bool m_Over;
        private bool m_Down;
        private string m_Information;

        public MyMenuButton()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public event EventHandler _doClick;

        public Bitmap _一般
        {
            get { return m_Normal; }
            set
            {
                m_Normal = value;
                _AutoSize = m_AutoSize;
                ShowState();
            }
        }

        public Bitmap _按下 { get; set; }
        public Bitmap _移上 { get; set; }
        public Bitmap _無作用 { get; set; }

        public bool _Enable
        {
            get { return m_Enable; }
            set
            {
                m_Enable = value;
                ShowState();
            }
        }

        public bool _Locked
        {
            get { return m_Locked; }
            set
            {
                m_Locked = value;
                ShowState();
            }
        }

        public LockButtonMode _LockedMode { get; set; }

        /// <summary>
        /// On: the button takes the size of its normal picture.
        /// </summary>
        public bool _AutoSize
        {
            get { return m_AutoSize; }
            set
            {
                m_AutoSize = value;
                if (value && m_Normal != null)
                {
                    Size = m_Normal.Size;
                }
            }
        }

        /// <summary>
        /// Shown as a tooltip while the pointer rests on the button.
        /// </summary>
        public string Information
        {
            get { return m_Information; }
            set
            {
                m_Information = value;
                s_Tip.SetToolTip(this, value);
            }
        }

        private void ShowState()
        {
            Bitmap face;
            if (!m_Enable)
            {
                face = _無作用 ?? m_Normal;
            }
            else if (m_Down || m_Locked && _LockedMode == LockButtonMode.MouseDown)
            {
                face = _按下;
            }
            else
            {
                face = m_Over ? _移上 : m_Normal;
            }
            BackgroundImage = face ?? m_Normal;
        }

        private bool Frozen
        {
            get { return !m_Enable || m_Locked && _LockedMode == LockButtonMode.MouseDown; }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            m_Over = true;
            ShowState();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            m_Over = false;
            m_Down = false;
            ShowState();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && !Frozen)
            {
                m_Down = true;
                ShowState();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            bool click = m_Down && ClientRectangle.Contains(e.Location);
            m_Down = false;
            ShowState();
            if (click && _doClick != null)
            {
                _doClick(this, e);
            }
        }
    }
}
