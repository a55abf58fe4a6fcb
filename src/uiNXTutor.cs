/*
 * Implements a popup list of uiQuickItem rows, stacked top to bottom in the order they are added:
 * 30 pixels per row, 5 for a "-" separator. Clicking a row makes it the only selected one, closes
 * the parent Popup and raises OnItemClickEvent with the row as sender. A selection change reported
 * by a row only moves the selection. Rows are kept in IPAddressList as well as in Controls, and
 * Clear disposes each row before emptying the list. Window messages go to the parent Popup's
 * resize handling first, and painting draws a filled, bevelled frame.
 */
using PopupControl;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZenraNor
{
	public class uiNXTutor : UserControl
	{
		private IContainer components;

		private EventHandler ei;

		private uiQuickItem.QuickItemType CurrentStyle;

		public uiQuickItem item;

		private List<uiQuickItem> m_IPAddressList;

		public List<uiQuickItem> IPAddressList
		{
			get
			{
				if (this.m_IPAddressList == null)
				{
					this.m_IPAddressList = new List<uiQuickItem>();
				}
				return this.m_IPAddressList;
			}
			set
			{
				this.m_IPAddressList = value;
			}
		}

		/// <summary>
		/// This is a lock-free add: it retries the CompareExchange until no other thread has
		/// replaced ei between the read and the swap. Remove works the same way.
		/// </summary>
		public event EventHandler OnItemClickEvent
		{
			add
			{
				EventHandler eventHandler = this.ei;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
                    EventHandler value2 = eventHandler2 + value;
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.ei, value2, eventHandler2);
				}
				while ((object)eventHandler != (object)eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = this.ei;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.ei, value2, eventHandler2);
				}
				while ((object)eventHandler != (object)eventHandler2);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			base.SuspendLayout();
			base.AutoScaleMode = AutoScaleMode.None;
			base.Name = "uiNXTutor";
			base.Size = new Size(150, 357);
			base.ResumeLayout(false);
		}

		public uiNXTutor()
		{
            this.InitializeComponent();
            this.csInit();
		}

		public void csInit()
		{
            // User painting with double buffering, so OnPaint draws the frame without flicker.
            base.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer, true);
		}

		public void Clear()
		{
			// A failing Dispose is ignored so the remaining rows are still disposed. Disposing a
			// control also removes it from its parent's Controls.
			for (int i = 0; i < this.IPAddressList.Count; i++)
			{
				try
				{
					this.IPAddressList[i].Dispose();
				}
				catch
				{
				}
			}
			this.IPAddressList.Clear();
		}

		public void AddItem(uiQuickItem.QuickItemType style, string str, string tag)
		{
			uiQuickItem uiQuickItem = new uiQuickItem(style, str);
			uiQuickItem.BackColor = Color.Transparent;
			uiQuickItem.Selected = false;
			uiQuickItem.Checked = false;
			// Removing the handler before adding it leaves at most one OnItemClick subscription on
			// the row.
			uiQuickItem.Click -= new EventHandler(this.OnItemClick);
			uiQuickItem.Click += new EventHandler(this.OnItemClick);
			uiQuickItem.OnItemSelected += new EventHandler(this.OnSelectedChange);
			uiQuickItem.Tag = tag;
			int height = 30;
			// A "-" row is a 5-pixel separator. Its top is the total height of the rows already
			// listed. For example, two 30-pixel rows and a String-type "-" row put the next row at
			// 65.
			if (str.Equals("-"))
			{
				height = 5;
			}
			uiQuickItem.Bounds = new Rectangle(0, this.GetHeight(), base.Width, height);
			this.IPAddressList.Add(uiQuickItem);
			base.Controls.Add(uiQuickItem);
		}

		public uiQuickItem FindItem(string tag)
		{
			foreach (uiQuickItem current in this.IPAddressList)
			{
				// Returns the first row whose Tag equals tag, or null if none does. AddItem does
				// not require tags to be unique.
				if (current.Tag != null && current.Tag.Equals(tag))
				{
					return current;
				}
			}
			return null;
		}

		public int GetHeight()
		{
			int num = 0;
			foreach (uiQuickItem current in this.IPAddressList)
			{
				if (current.TypeItem == uiQuickItem.QuickItemType.String && current.StringData.Equals("-"))
				{
					num += 5;
				}
				else
				{
					num += 30;
				}
			}
			return num;
		}

		private void OnItemClick(object sender, EventArgs e)
		{
			if (this.item != null)
			{
				this.item.Selected = false;
			}
			// The previous row is deselected first, so at most one row is marked selected. The
			// control must be hosted in a Popup, because the parent is cast and closed without a
			// null check.
			this.item = (uiQuickItem)sender;
			this.item.Selected = true;
            (base.Parent as PopupControl.Popup).Close();
			// The event is raised after the popup closes, with the clicked row as sender and null
			// event args.
			if (this.ei != null)
			{
                this.ei(this.item, null);
			}
		}

		private void OnSelectedChange(object sender, EventArgs e)
		{
			if (this.item != null)
			{
				this.item.Selected = false;
			}
			this.item = (uiQuickItem)sender;
			this.item.Selected = true;
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			PopupControl.Popup popup = base.Parent as PopupControl.Popup;
			// When the parent Popup's ProcessResizing returns true, it has handled the message and
			// the base handler is skipped.
			if (popup != null && popup.ProcessResizing(ref m))
			{
				return;
			}
			base.WndProc(ref m);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics graphics = e.Graphics;
			// Width - 1 and Height - 1 keep the outline inside the client area. The white top and
			// left lines and the p206 bottom and right lines drawn just inside give the frame a
			// raised edge.
			Rectangle rect = new Rectangle(0, 0, base.Width - 1, base.Height - 1);
			graphics.FillRectangle(CV.FontVar.b230, rect);
			graphics.DrawRectangle(CV.FontVar.p153, rect);
			graphics.DrawLine(Pens.White, new Point(1, 1), new Point(base.Width - 2, 1));
			graphics.DrawLine(Pens.White, new Point(1, 1), new Point(1, base.Height - 2));
			graphics.DrawLine(CV.FontVar.p206, new Point(base.Width - 2, 1), new Point(base.Width - 2, base.Height - 2));
			graphics.DrawLine(CV.FontVar.p206, new Point(1, base.Height - 2), new Point(base.Width - 2, base.Height - 2));
		}
	}
}
