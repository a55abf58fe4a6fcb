/*
 * Self-painted button that shows one square frame cut from a horizontal strip image, picking the
 * frame from the mouse state: 0 normal, 1 pressed, 2 hovered or just released. The frame size
 * comes from the strip's height when the image is assigned. _Locked freezes the frame, and
 * _SkipMouseEnter keeps hover and release from switching to frame 2. Click handlers run from
 * OnMouseUp through m_myevent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

namespace ZenraNor
{
	/// <summary>
	/// 多狀態按鈕控件
	/// </summary>
	public class NXButton : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// 必需的設計器變量。
		/// </summary>
		private System.ComponentModel.IContainer components;

		public NXButton()
		{
			InitializeComponent();
			//設為自繪控件
			this.SetStyle(ControlStyles.UserPaint| ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer , true);
			this.Cursor = System.Windows.Forms.Cursors.Hand;
		}
		private static object m_Key = new object();
		private EventHandler m_myevent;
		/// <summary>
		/// Index of the frame to draw. It is -1 when no strip is set, and OnPaint then draws
		/// nothing.
		/// </summary>
		private int m_ImageIndex = -1;
		private bool m_SkipMouseEnter = false;
		private bool m_AutoSize = false;
		private bool m_Locked = false;
		private Bitmap m_ImageList = null;
		/// <summary>
		/// Both the destination and the source size of one frame. Its side becomes the strip height
		/// when an image is set, so a 144x48 strip gives three 48x48 frames.
		/// </summary>
		private System.Drawing.Rectangle destRect = new Rectangle(0, 0, 48, 48);

		/// <summary>跳過游標進入狀態，讓按鈕保持原狀</summary>
		[DescriptionAttribute("SkipMouseEnter")]
		[Browsable(true)]
		[DefaultValue("")]
		public bool _SkipMouseEnter
		{
			set
			{
				this.m_SkipMouseEnter = value;
			}
			get
			{
				return this.m_SkipMouseEnter;
			}
		}

		/// <summary>縮放按鈕到圖檔大小</summary>
		[DefaultValue("")]
		[Browsable(true)]
		[DescriptionAttribute("AutoSize")]
		public bool _AutoSize
		{
			set
			{
				this.m_AutoSize = value;
				// Resizing only happens while a strip exists; otherwise the flag falls back to
				// false. Assigning an image later does not resize the control by itself.
				if(this.m_AutoSize == true)
				{
					if(m_ImageList != null)
					{
						this.Size = destRect.Size;
					}
					else
					{
						m_AutoSize = false;
					}
				}
			}
			get
			{
				return this.m_AutoSize;
			}
		}

		/// <summary>鎖定按鈕</summary>
		[DefaultValue("")]
		[Browsable(true)]
		[DescriptionAttribute("Locked")]
		public bool _Locked
		{
			set
			{
				this.m_Locked = value;
			}
			get
			{
				return this.m_Locked;
			}
		}
		/// <summary>
		/// 設為-1則不繪製
		/// </summary>
		[DescriptionAttribute("ImageIndex")]
		[DefaultValue("")]
		[Browsable(true)]
		public int _ImageIndex
		{
			set
			{
				// Without a strip the index is forced to -1 rather than stored.
				if( m_ImageList == null)
				{
					m_ImageIndex = -1;
				}else
				{
					m_ImageIndex = value;
				};
				InvalidateEx();
			}
			get
			{
				if(m_ImageList == null)
				{
					m_ImageIndex = -1;
				}
				return m_ImageIndex;
			}
		}

		/// <summary>顯示圖檔，橫向展開，每格為正方形</summary>
		[DefaultValue("")]
		[Browsable(true)]
		[DescriptionAttribute("圖")]
		public Image _ImageList
		{
			set
			{
				// The control disposes the previous bitmap when it is replaced. The
				// ReferenceEquals check keeps it from disposing an image that is assigned again.
				if(m_ImageList != null && !object.ReferenceEquals(m_ImageList, value))
				{
					m_ImageList.Dispose();
				}
				// The cast requires the value to be a Bitmap or null.
				m_ImageList = (Bitmap)(value);
				// Every assignment resets the button to the normal frame.
				m_ImageIndex = 0;
				//根據高度決定一張的大小
				if(m_ImageList != null)
				{
					destRect = new Rectangle(0, 0, m_ImageList.Height, m_ImageList.Height);
				}

				InvalidateEx();
			}
			get
			{
				return m_ImageList;
			}
		}
	
		/// <summary>
		/// 按鈕點擊事件
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[DescriptionAttribute("Click事件")]
		public event EventHandler _OnClick
		{
			add 
			{
				this.Events.AddHandler(m_Key, value);
				// Handlers are recorded both in Events and in m_myevent, but only m_myevent is
				// invoked, in OnMouseUp.
				m_myevent += value;
			}
			remove 
			{
				this.Events.RemoveHandler(m_Key, value);
				m_myevent -= value;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// NXButton
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "NXButton";
			this.Size = new System.Drawing.Size(48, 48);
			this.ResumeLayout(false);

		}
		#region"凸顯效果"
		/// <summary>
		/// 滑鼠按下
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			if(m_Locked == false)
			{
				m_ImageIndex = 1;
				InvalidateEx();
			}
		}
		/// <summary>
		/// 滑鼠放開呼叫事件
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
			if(m_Locked == false)
			{
				if(m_SkipMouseEnter== false)
				{
					m_ImageIndex = 2;
					InvalidateEx();
				}
			}
			// Click fires on every mouse up, even while locked, after any frame change.
			if(m_myevent != null)
			{
				m_myevent(this, e);
			}
		}
		/// <summary>游標進入</summary>
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter (e);
			if(m_Locked == false)
			{
				if(m_SkipMouseEnter== false)
				{
					m_ImageIndex = 2;
					InvalidateEx();
				}
			}
		}
		/// <summary>游標離開</summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
			if(m_Locked == false)
			{
				m_ImageIndex = 0;
				InvalidateEx();
			}
		}
		/// <summary>強迫重繪</summary>
		private void InvalidateEx()
		{
			this.Invalidate();
		}
		#endregion
		
		/// <summary>
		/// 繪製圖片到按鈕，橫向展開切換狀態，一般-按下-游標進入
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			try
			{
				if(m_ImageList != null)
				{
					int W = destRect.Width;
					int H = destRect.Height;
					Rectangle srcrect = Rectangle.Empty;
					// The frame's left edge is index times width, so index 2 with width 48 starts
					// at X 96, the third frame.
					srcrect.X = m_ImageIndex * W;
					srcrect.Y = 0;
					srcrect.Width = W;
					srcrect.Height = H;
					e.Graphics.DrawImage(m_ImageList , destRect , srcrect , GraphicsUnit.Pixel);
				}			
			}catch{}
		}
	}
}
