/*
 * Hosts an embedded web browser in a borderless form placed over the drawing surface, and reports
 * the load progress of its CHttp item back to that item. AddHttp opens either a generated local
 * HTML page (when IsYoutube is set) or the item's HttpPath, and then sizes the form. SetMouseDown
 * turns clicks on the drawing surface into coordinates relative to this form, then replays them as
 * a move, a button down and a button up to a child window that it finds by class name. RemoveHttp
 * sets WantClose before it disposes the browser, so the Disposed handler stays quiet. ZipEventArgs
 * carries either a list of failed files or download progress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ZenraNor;

namespace ZenraNor
{
	public class frmMediaHttpSurface : Form
	{
		/// <summary>
		/// Set only by the constructor that takes a CHttp; the browser event handlers,
		/// FindFlashHandle and ResizeHttp all read it.
		/// </summary>
		private CHttp m_Http;

		private IContainer components;

		private AxSHDocVw.AxWebBrowser axWebBrowser1;

		/// <summary>
		/// Child window that receives replayed clicks; it stays IntPtr.Zero until FindFlashHandle
		/// finds a match, and is not searched for again after that.
		/// </summary>
		private IntPtr FlashHandle;

		private TakeOver to;

		/// <summary>
		/// Environment.TickCount of the last click accepted on a YouTube item.
		/// </summary>
		private int LastTick;

		private bool callback;

		private bool WantClose;

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", SetLastError = true)]
		private static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

		public frmMediaHttpSurface()
		{
			InitializeComponent();
		}

		public frmMediaHttpSurface(CHttp http)
		{
			m_Http = http;
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(frmMediaHttpSurface));
			this.axWebBrowser1 = new AxSHDocVw.AxWebBrowser();
			((ISupportInitialize)this.axWebBrowser1).BeginInit();
			base.SuspendLayout();
			this.axWebBrowser1.Dock = DockStyle.Fill;
			this.axWebBrowser1.Enabled = true;
			this.axWebBrowser1.Location = new Point(0, 0);
			this.axWebBrowser1.OcxState = (AxHost.State)resources.GetObject("axWebBrowser1.OcxState");
			this.axWebBrowser1.Size = new Size(292, 273);
			this.axWebBrowser1.TabIndex = 0;
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.Black;
			base.ClientSize = new Size(292, 273);
			base.Controls.Add(this.axWebBrowser1);
			base.FormBorderStyle = FormBorderStyle.None;
			base.Name = "frmMediaHttpSurface";
			base.StartPosition = FormStartPosition.Manual;
			this.Text = "frmVideoSubSurface";
			((ISupportInitialize)this.axWebBrowser1).EndInit();
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Walks down the first-child chain from the browser window (GetWindow with 5, GW_CHILD),
		/// reading each class name until it contains "Flash" for YouTube items or "Internet
		/// Explorer_Server" otherwise. num is checked after each step with the values 10 down to
		/// -1, so the search gives up on the twelfth step and leaves FlashHandle zero, and the next
		/// click searches again.
		/// </summary>
		private void FindFlashHandle()
		{
			if (FlashHandle == IntPtr.Zero)
			{
				IntPtr intPtr = axWebBrowser1.Handle;

				StringBuilder stringBuilder = new StringBuilder(100);
				int num = 10;
				string value = "Flash";
				if (m_Http.IsYoutube)
					value = "Flash";
				else
					value = "Internet Explorer_Server";

				while (stringBuilder.ToString().IndexOf(value) == -1)
				{
					intPtr = frmMediaHttpSurface.GetWindow(intPtr, 5u);
					frmMediaHttpSurface.GetClassName(intPtr, stringBuilder, stringBuilder.Capacity);
					if (num-- < 0)
					{
						return;
					}
				}
				this.FlashHandle = intPtr;
			}
		}

		public void SetMouseOver(MouseEventArgs surfaceArgs)
		{

		}
		/// <summary>
		/// Adds the draw surface's Left/Top to get screen coordinates, then subtracts this form's
		/// Left/Top. For example, a click at (10,20) on a surface at (100,50) under a form at
		/// (105,60) becomes (5,10). A left click is sent whatever button was pressed.
		/// </summary>
		public void SetMouseDown(MouseEventArgs surfaceArgs)
		{
			int tickCount = Environment.TickCount;
			int X = surfaceArgs.X + CV.s_frmDrawSurface.Left;
			int Y  = surfaceArgs.Y + CV.s_frmDrawSurface.Top;
			if (m_Http != null && this.m_Http.IsYoutube)
			{
				// YouTube clicks that arrive within one second of the last accepted click are
				// dropped; other items are not throttled.
				if (tickCount - this.LastTick < 1000)
				{
					return;
				}
				this.LastTick = tickCount;
				Rectangle bound = this.m_Http.Bound;
			}
			this.FindFlashHandle();
			if (this.FlashHandle != IntPtr.Zero)
			{
				if (this.to == null)
				{
					// Created once for the first handle found, then reused for later clicks.
					this.to = new TakeOver(this.FlashHandle.ToInt32());
				}
				MouseEventArgs mouseEventArgs = new MouseEventArgs(MouseButtons.Left, surfaceArgs.Clicks, X - this.Left, Y - Top, surfaceArgs.Delta);
				this.to.SendMouseMove(mouseEventArgs.X, mouseEventArgs.Y);
				this.to.SendLeftButtonDown(mouseEventArgs.X, mouseEventArgs.Y);
				this.to.SendLeftButtonUp(mouseEventArgs.X, mouseEventArgs.Y);
			}
		}

		/// <summary>
		/// Each call adds another set of browser event handlers, so calling it twice on the same
		/// form runs each handler twice per event.
		/// </summary>
		public void AddHttp(CHttp http, bool cb)
		{
			callback = cb;
			CV.s_frmDrawSurface.DropWaiting = false;

			http.LoadingStart();

			// Navigation is started on the UI thread and loads asynchronously, so the bounds
			// below are set without waiting for the page to load.
			MethodInvoker navigate = delegate()
			{
				if (http.IsYoutube)
				{
					// GetTempFileName creates an empty temp file; the page is written to that name
					// with ".html" appended.
					string path = System.IO.Path.GetTempFileName() + ".html";
					http.GeneratorYoutubeHTML(path);
					axWebBrowser1.Silent = true;
					this.axWebBrowser1.NewWindow2 += new AxSHDocVw.DWebBrowserEvents2_NewWindow2EventHandler(this.axWebBrowser1_NewWindow2);
					this.axWebBrowser1.NavigateError += new AxSHDocVw.DWebBrowserEvents2_NavigateErrorEventHandler(this.axWebBrowser1_NavigateError);
					this.axWebBrowser1.DocumentComplete += new AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEventHandler(this.axWebBrowser1_DocumentComplete);
					this.axWebBrowser1.Navigate(path);
				}
				else
				{
					axWebBrowser1.Silent = true;
					this.axWebBrowser1.NewWindow2 += new AxSHDocVw.DWebBrowserEvents2_NewWindow2EventHandler(this.axWebBrowser1_NewWindow2);
					this.axWebBrowser1.NavigateError += new AxSHDocVw.DWebBrowserEvents2_NavigateErrorEventHandler(this.axWebBrowser1_NavigateError);
					this.axWebBrowser1.DocumentComplete += new AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEventHandler(this.axWebBrowser1_DocumentComplete);
					// Only this branch watches for disposal, so the error and logout below apply
					// only to items that are not YouTube.
					this.axWebBrowser1.Disposed += axWebBrowser1_Disposed;

					this.axWebBrowser1.Navigate(http.HttpPath);
				}

			};
			if (this.InvokeRequired)
				this.Invoke(navigate);
			else
				navigate();

			this.HttpSizeSetting(http);
		}

		/// <summary>
		/// RemoveHttp sets WantClose first, so a deliberate removal skips the message box and the
		/// logout.
		/// </summary>
		void axWebBrowser1_Disposed(object sender, EventArgs e)
		{
			if (WantClose)
				return;


			string sTitle = CV.LanguageVar.GetString("MessageTitle1");
			MessageBox.Show("Invalid Javascript Command!", sTitle, MessageBoxButtons.OK);
			CV.s_frmFishEyeMenu.Logout(true);
		}

		private void axWebBrowser1_DocumentComplete(object sender, AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEvent e)
		{
			this.m_Http.LoadingOK();
		}

		private void axWebBrowser1_NavigateError(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateErrorEvent e)
		{
			m_Http.LoadingError();
			// Cancelling keeps the browser's own error page from showing after the item has been
			// told that loading failed.
			e.cancel = true;
		}

		private void axWebBrowser1_NewWindow2(object sender, AxSHDocVw.DWebBrowserEvents2_NewWindow2Event e)
		{
			// Blocks every popup window the page tries to open.
			e.cancel = true;
		}

		private void HttpSizeSetting(CHttp http)
		{
			ResizeHttp();
			CV.s_frmDrawSurface.InvalidateEx();
		}

		/// <summary>
		/// Moves the item's HttpSurfaceForm to its Bound rectangle after ShapeEvent.ShiftRectangle
		/// adjusts it with the current shift value.
		/// </summary>
		public void ResizeHttp()
		{
			CHttp http = m_Http;
			Rectangle rect = http.Bound;
			ShapeEvent.ShiftRectangle(http, ObneVexCore.GetShiftValue(), ref rect);
			http.HttpSurfaceForm.Bounds = rect;
		}

		public void RemoveHttp()
		{
			CHttp http = m_Http;

			WantClose = true;
			// Exceptions from disposing the browser and closing the form are swallowed, so removal
			// continues regardless.
			try
			{
				this.axWebBrowser1.Dispose();
			}
			catch
			{
			}
			this.axWebBrowser1 = null;
			try
			{
				http.HttpSurfaceForm.Close();
				http.HttpSurfaceForm.Dispose();
			}
			catch (Exception)
			{
			}
		}

		public Bitmap GetBitmap()
		{
			var img = Utilities.CaptureControl(this.axWebBrowser1.Handle, new Rectangle(Point.Empty, this.axWebBrowser1.Size));
			return img;
		}
	}

	/// <summary>
	/// The first constructor fills only ErrorFileList; the second fills only the progress fields.
	/// </summary>
	public class ZipEventArgs : EventArgs
	{
		List<string> m_List;

		public List<string> ErrorFileList
		{
			get { return m_List;}
		}

		public ZipEventArgs(List<string> list)
		{
			m_List = list;
		}

		int percentDone = 0;

		string downloadState;

		/// <summary>
		/// 전체 파일 사이즈
		/// </summary>
		long totalFileSize = 0;
		public Int64 TotalFileSize
		{
			get { return totalFileSize; }
			set { totalFileSize = value; }
		}

		/// <summary>
		/// 다운로드 된 파일 사이즈 (current)
		/// </summary>
		long currentFileSize = 0;
		public Int64 CurrentFileSize
		{
			get { return currentFileSize; }
			set { currentFileSize = value; }
		}

		public Int32 PercentDone
		{
			get { return percentDone; }
			set { percentDone = value; }
		}

		string filename;
		public string FileName
		{
			get
			{
				return filename;
			}

			set
			{
				filename = value;
			}
		}
		Exception ex;


		public ZipEventArgs(long totalFileSize, long currentFileSize, string filename)
		{
			this.totalFileSize = totalFileSize;
			this.currentFileSize = currentFileSize;
			this.FileName = filename;
			// Truncates toward zero: 250 of 1000 gives 25, and 999 of 1000 gives 99. A total of
			// zero or less gives 0 instead of dividing by zero.
			this.percentDone = totalFileSize > 0 ? (Int32)((double)(currentFileSize) / totalFileSize * 100) : 0;
		}
	}
}
