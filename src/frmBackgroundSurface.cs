/*
 * Implements a borderless, topmost per-pixel-alpha window that shows either the board background,
 * a zoomed board view or a full-screen document page. PageInit chooses what to show. In whiteboard
 * mode the board paints into ScreenImage. Otherwise, zoom and full-screen PDF, Doc or Excel
 * documents go to UpdateScreen, which renders into EffectImage, and any other case shows
 * ScreenImage. UpdateScreen pans the zoom bitmap by the draw surface's start and end points and
 * clamps the offset to the zoomed edges. FreeEffect resets the board's zoom state and re-runs
 * PageInit before releasing the effect bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZenraNor
{
	public class frmBackgroundSurface : PerPixelAlphaForm
	{
		private const int GWL_EXSTYLE = -20;

		private const int WS_EX_TOOLWINDOW = 128;

		private const int WS_EX_APPWINDOW = 262144;

		private Bitmap m_screenBitmap;

		private Bitmap m_effectBitmap;

		private Point currentPoint = Point.Empty;

		private Point m_CurrentPosition = Point.Empty;

		public Bitmap EffectImage
		{
			get
			{
				return this.m_effectBitmap;
			}
			set
			{
				this.m_effectBitmap = value;
			}
		}

		public Rectangle ScreenRectangle
		{
			get
			{
				return new Rectangle(base.Location, base.Size);
			}
		}

		public Bitmap ScreenImage
		{
			get
			{
				return this.m_screenBitmap;
			}
			set
			{
				this.m_screenBitmap = value;
			}
		}

		public frmBackgroundSurface()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			base.ClientSize = new Size(320, 240);
            base.FormBorderStyle = FormBorderStyle.None;
			this.Name = "frmBackgroundSurface";
            base.StartPosition = FormStartPosition.Manual;
            base.TopMost = true;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
            // In GWL_EXSTYLE (-20), this sets WS_EX_TOOLWINDOW (128) and clears WS_EX_APPWINDOW,
            // because -262145 equals ~262144. A tool window does not appear in the taskbar.
            API.SetWindowLong(base.Handle, -20, (API.GetWindowLong(base.Handle, -20) | 128) & -262145);
		}

		public void FreeEffect()
		{
            // The effect mode is cleared before PageInit, so PageInit does not go back down the
            // ZoomIn path.
            CV.DrawVar.CurrentBoard.EffectMode = DrawVariable.DrawingType.None;
            CV.DrawVar.CurrentBoard.Zoom.FreeAll();
            CV.DrawVar.CurrentBoard.Zoom.TotalPoint = Point.Empty;
            CV.s_frmStatusMenu.InvalidateEx(true);
            CV.s_frmBackgroundSurface.PageInit();
			if (this.EffectImage != null)
			{
				this.EffectImage.Dispose();
				this.EffectImage = null;
			}
		}

		public void InvalidateEx()
		{
			this.UpdateScreen();
		}

		private void UpdateScreen()
		{
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
			{
				if (this.EffectImage == null)
				{
                    this.EffectImage = new Bitmap(this.Width, this.Height);
				}
				Graphics graphics = Graphics.FromImage(this.EffectImage);
				GraphicsContainer state = graphics.BeginContainer();
                int width = CV.DrawVar.CurrentBoard.Zoom.EffectBitmap.Width;
                int height = CV.DrawVar.CurrentBoard.Zoom.EffectBitmap.Height;
                graphics.ScaleTransform(CV.DrawVar.CurrentBoard.Zoom.ZoomRate, CV.DrawVar.CurrentBoard.Zoom.ZoomRate);
				// If either end coordinate is -1, the offset is not recomputed and the previous
				// currentPoint is reused.
				if (CV.s_frmDrawSurface.EndPoint.X != -1 && CV.s_frmDrawSurface.EndPoint.Y != -1)
				{
                    // The drag distance is divided by ZoomRate because drawing is scaled by it
                    // afterwards. For example, at rate 2 with TotalPointOld.X = -100 and a
                    // 60-pixel drag, X = -100 + 30 = -70.
                    this.currentPoint.X = (int)(CV.DrawVar.CurrentBoard.Zoom.TotalPointOld.X + (CV.s_frmDrawSurface.EndPoint.X - CV.s_frmDrawSurface.StartPoint.X) / CV.DrawVar.CurrentBoard.Zoom.ZoomRate);
                    this.currentPoint.Y = (int)(CV.DrawVar.CurrentBoard.Zoom.TotalPointOld.Y + (CV.s_frmDrawSurface.EndPoint.Y - CV.s_frmDrawSurface.StartPoint.Y) / CV.DrawVar.CurrentBoard.Zoom.ZoomRate);
				}
				// Offsets must be zero or negative. A positive offset would pull the image away
				// from the left or top edge, so it becomes 0.
				if (-this.currentPoint.X < 0)
				{
					this.currentPoint.X = 0;
				}
				if (-this.currentPoint.Y < 0)
				{
					this.currentPoint.Y = 0;
				}
                // This is how far the scaled image may shift before its far edge enters the
                // window. For width 1000 at rate 2: 1000 × 1 / 2 = 500 source units, which is 1000
                // screen pixels after scaling. At rate 1 the limit is 0.
                int maxPanX = (int)((float)width * (CV.DrawVar.CurrentBoard.Zoom.ZoomRate - 1f) / CV.DrawVar.CurrentBoard.Zoom.ZoomRate);
                int maxPanY = (int)((float)height * (CV.DrawVar.CurrentBoard.Zoom.ZoomRate - 1f) / CV.DrawVar.CurrentBoard.Zoom.ZoomRate);
				// A pan past the limit is clamped to -maxPanX + 1, e.g. -499 for the limit of 500.
				if (-this.currentPoint.X > maxPanX)
				{
					this.currentPoint.X = -maxPanX + 1;
				}
				if (-this.currentPoint.Y > maxPanY)
				{
                    this.currentPoint.Y = -maxPanY + 1;
				}
                graphics.DrawImage(CV.DrawVar.CurrentBoard.Zoom.EffectBitmap, this.currentPoint);
				graphics.EndContainer(state);
				graphics.Dispose();

                // Only in ZoomMove is the clamped offset stored back as TotalPoint, so the draw
                // surface's redraw uses the same offset.
                if (CV.DrawVar.MyDrawType == DrawVariable.DrawingType.ZoomMove)
				{
                    CV.DrawVar.CurrentBoard.Zoom.TotalPoint = this.currentPoint;
					CV.s_frmDrawSurface.InvalidateEx();
				}
				base.SetBitmap(this.EffectImage, 255);
				return;
			}
			if (CV.ProjectVar.IsFullScreen && (CV.ProjectVar.DocumentObject.DocumentMode == CDoc.DocumentType.PDF || CV.ProjectVar.DocumentObject.DocumentMode == CDoc.DocumentType.Doc || CV.ProjectVar.DocumentObject.DocumentMode == CDoc.DocumentType.Excel))
			{
				// The effect bitmap is rebuilt on each call, so it always matches the current
				// window size.
				if (this.EffectImage != null)
				{
					this.EffectImage.Dispose();
					this.EffectImage = null;
				}
				if (this.EffectImage == null)
				{
                    this.EffectImage = new Bitmap(this.Width, this.Height);
				}
				Graphics graphics2 = Graphics.FromImage(this.EffectImage);
				GraphicsContainer state2 = graphics2.BeginContainer();
                 Bitmap currentBitmap = CV.ProjectVar.DocumentObject.CurrentBitmap;
				float width2 = (float)currentBitmap.Width;
				float height2 = (float)currentBitmap.Height;
                 float screenWidth = (float)this.ScreenRectangle.Width;

                 // The page is scaled to fit the window width and keeps its aspect ratio. For
                 // example, a 2000×2800 page on a 1000-wide window gives scale 2 and a 1400-high
                 // target. The target's top is the scroll bar value, used as is.
                 float scale = width2 / (1f*screenWidth);
				float pageHeight = height2 / scale;

                 RectangleF rect_s = new RectangleF(0f, 0f, width2, height2);
                 RectangleF rect_d = new RectangleF(0f, CV.ProjectVar.DocumentObject.ScrollBar.Value, screenWidth, pageHeight);
				graphics2.DrawImage(currentBitmap, rect_d, rect_s, GraphicsUnit.Pixel);
				graphics2.EndContainer(state2);
				graphics2.Dispose();
				base.SetBitmap(this.EffectImage, 255);
			}
		}

		public void PageInit()
		{
            if (this.ScreenImage == null)
			{
				this.ScreenImage = new Bitmap(this.Width, this.Height);
			}
			// This byte goes to SetBitmap with ScreenImage: 255 in whiteboard mode, otherwise 1
			// outside desktop mode and 0 in desktop mode.
			byte bitValue = 255;
            if (CV.DrawVar.CurrentBoard.WBMode)
			{
                CV.DrawVar.CurrentBoard.SetBackground(this.ScreenImage);
			}
			else
			{
				if (!CV.s_frmFishEyeMenu.IsDesktopMode)
				{
					bitValue = 1;
				}
				else
				{
					bitValue = 0;
				}
				if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
				{
					this.UpdateScreen();
					return;
				}
				if (CV.ProjectVar.IsFullScreen && (CV.ProjectVar.DocumentObject.DocumentMode == CDoc.DocumentType.PDF || CV.ProjectVar.DocumentObject.DocumentMode == CDoc.DocumentType.Doc || CV.ProjectVar.DocumentObject.DocumentMode == CDoc.DocumentType.Excel))
				{
					this.UpdateScreen();
					return;
				}
			}
			base.SetBitmap(this.ScreenImage, bitValue);
		}
	}
}
