/*
 * Shows a 40x40 desktop icon in a borderless, topmost form outside the taskbar, and acts as a
 * button. csInit builds a normal bitmap and an inverted copy. Mouse down or ChangeFace(true) shows
 * the inverted copy. A left-button release calls the fisheye menu's ButtonBaseClick with "Desktop"
 * and then restores the normal bitmap. Every face change reaches the screen through InvalidateEx,
 * which passes CurrentBitmap to SetBitmap.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ZenraNor
{
	public class frmMinimum : PerPixelAlphaForm
	{
		public frmMinimum()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();

			csInit();
		}

		System.Drawing.Bitmap m_CurrentBitmap;

		System.Drawing.Bitmap DesktopBitmap1;
		System.Drawing.Bitmap DesktopBitmap2;

		private void csInit()
		{
			System.Drawing.Bitmap bmp = CV.FisheyeVar.GetIcon("btn_desktop2");
			DesktopBitmap1 = Utilities.ResizeBitmap(bmp, 40, 40, bmp.Width, bmp.Height);
			DesktopBitmap2 = (Bitmap)DesktopBitmap1.Clone();
			Utilities.InvertImage(DesktopBitmap2);
			bmp.Dispose();
			CurrentBitmap = DesktopBitmap1;
		}

		/// <summary>
		/// frmMinimum
		/// </summary>
		private void InitializeComponent()
		{
			this.ClientSize = new System.Drawing.Size(320, 240);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "frmMinimum";
			this.Text = "frmMinimum";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.TopMost = true;
			this.ShowInTaskbar = false;
		}

		public void ChangeFace(bool down)
		{
			if (down)
			{
				// Reference checks skip SetBitmap when the requested face is already showing.
				if (CurrentBitmap != DesktopBitmap2)
				{
					CurrentBitmap = DesktopBitmap2;
					InvalidateEx();
				}
			}
			else
			{
				if (CurrentBitmap != DesktopBitmap1)
				{
					CurrentBitmap = DesktopBitmap1;
					InvalidateEx();
				}
			}
		}

		void InvalidateEx()
		{
			SetBitmap(CurrentBitmap);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			if (CurrentBitmap != DesktopBitmap2)
			{
				CurrentBitmap = DesktopBitmap2;
				InvalidateEx();
			}
		}
		
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			// A non-left release returns here, so the pressed face stays until ChangeFace(false)
			// or a later left release.
			if (e.Button != MouseButtons.Left)
				return;

			CV.s_frmFishEyeMenu.ButtonBaseClick("Desktop");

			if (CurrentBitmap != DesktopBitmap1)
			{
				CurrentBitmap = DesktopBitmap1;
				InvalidateEx();
			}
		}

		protected override void OnShown(System.EventArgs e)
		{
			base.OnShown(e);
			// The first SetBitmap call happens here, because csInit only assigns the property.
			InvalidateEx();
		}


		public System.Drawing.Bitmap CurrentBitmap
		{
			get { return m_CurrentBitmap; }
			set { m_CurrentBitmap = value; }
		}

	}

}
