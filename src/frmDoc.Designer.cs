using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using ZenraNor.zhtw;

namespace ZenraNor
{
	public partial class frmDoc : PerPixelAlphaForm
	{
		private Bitmap FaceBitmap;
		DrawButton btn_prev, btn_next, btn_stop;
		DrawButton btn_screenshade, btn_spotlight, btn_monitor;
		DrawButton btn_undo, btn_redo;
		DrawButton btn_DSAdd, btn_DSPageDown, btn_DSPageUp;
		int groupGap = 30;
		int buttonGap = 5;		
		Font font_arial_18d5 = new Font("Arial", 18.5f);        
		public frmDoc()
		{
			InitializeComponent();
		    SetLanguage();		
			csInit();            
		}

		/// <summary>
		/// Set Language
		/// </summary>
		private void SetLanguage()
		{
			CV.LanguageVar.SetLanguage(System.Threading.Thread.CurrentThread);			
			LanguageInfo.NextPage = CV.LanguageVar.LanguageManager.GetString("frmDoc.btn_nextpage");
			LanguageInfo.PrevPage = CV.LanguageVar.LanguageManager.GetString("frmDoc.btn_prevpage");			
		}
		
		private void csInit()
		{
			GeneratorImage();
			this.Size = FaceBitmap.Size;
			this.SetBitmap(FaceBitmap);
			this.Location = new Point((Utilities.ScreenArea.Width- this.Width)/2, Utilities.ScreenArea.Height - 50);
		}
		
		private void csFree()
		{
		    try
		    {
		        btn_prev.Free();
		        btn_next.Free();
		        btn_stop.Free();
		    }
		    finally
		    {
		        btn_prev = null;
		        btn_next = null;
		        btn_stop = null;
		    }
			
		    try{ FaceBitmap.Dispose(); }finally{FaceBitmap = null;}
		}
		
		private void InitializeComponent() {
            this.ClientSize = new System.Drawing.Size(320, 240);            
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "frmNSlide";
            this.Text = "frmNSlide";
            this.StartPosition = FormStartPosition.Manual;
			this.TopMost= true;
			this.ShowInTaskbar = false;			
        }
		
        /// <summary>
        /// Generat Face Image
        /// </summary>
        private void GeneratorImage()
        {
        	int add_base = 0;
        	
        	if (Screen.AllScreens.Length >= 2) {
        		add_base = (40 + buttonGap) * 3;
        	}
        	
        	int bmp_w = ((40 + buttonGap) + (40 + buttonGap) + (40 + buttonGap) + 40) + (groupGap + 160 + groupGap + 160 + groupGap) + 
        			    (40 + buttonGap + 40) + add_base;
        	int bmp_h = 100;
        			
        	FaceBitmap = new Bitmap(bmp_w, bmp_h);
        	
			float alpha  = 0.35f;
			float alpha2 = 0.60f;
			Bitmap MonitorBitmap;
			Bitmap MonitorBitmapS;
			Bitmap MonitorBitmapF;
			Graphics gp;
			
			//Monitor
			MonitorBitmap = new Bitmap(40, 40);			
	        gp = Graphics.FromImage(MonitorBitmap);
			gp.FillRectangle(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha*255f), Color.Black)),
								new Rectangle(Point.Empty, MonitorBitmap.Size));
			
			gp.SmoothingMode = SmoothingMode.HighQuality;
			gp.DrawImage(	utils.frmNSlide_Desktop,
							new Rectangle(new Point(	MonitorBitmap.Width / 2 - utils.frmNSlide_Desktop.Width / 2,
                                                        MonitorBitmap.Height / 2 - utils.frmNSlide_Desktop.Height / 2),
                                          utils.frmNSlide_Desktop.Size),
                             new Rectangle(Point.Empty, utils.frmNSlide_Desktop.Size),
                             GraphicsUnit.Pixel);            
            gp.Dispose();
            
            MonitorBitmapS = new Bitmap(40, 40);			
	        gp = Graphics.FromImage(MonitorBitmapS);
			gp.FillRectangle(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha2*255f), Color.Black)),
								new Rectangle(Point.Empty, MonitorBitmapS.Size));
			
			gp.SmoothingMode = SmoothingMode.HighQuality;
			gp.DrawImage(	utils.frmNSlide_Desktop,
							new Rectangle(new Point(	MonitorBitmap.Width / 2 - utils.frmNSlide_Desktop.Width / 2,
                                                        MonitorBitmap.Height / 2 - utils.frmNSlide_Desktop.Height / 2),
                                          utils.frmNSlide_Desktop.Size),
                             new Rectangle(Point.Empty, utils.frmNSlide_Desktop.Size),
                             GraphicsUnit.Pixel);            
            gp.Dispose();
            
            MonitorBitmapF = new Bitmap(40, 40);			
	        gp = Graphics.FromImage(MonitorBitmapF);
			gp.FillRectangle(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha2*255f), Color.Blue)),
								new Rectangle(Point.Empty, MonitorBitmapF.Size));
			
			gp.SmoothingMode = SmoothingMode.HighQuality;
			gp.DrawImage(	utils.frmNSlide_Desktop,
							new Rectangle(new Point(	MonitorBitmap.Width / 2 - utils.frmNSlide_Desktop.Width / 2,
                                                        MonitorBitmap.Height / 2 - utils.frmNSlide_Desktop.Height / 2),
                                          utils.frmNSlide_Desktop.Size),
                             new Rectangle(Point.Empty, utils.frmNSlide_Desktop.Size),
                             GraphicsUnit.Pixel);            
            gp.Dispose();
            
            btn_monitor = new DrawButton(MonitorBitmap, MonitorBitmapS, MonitorBitmapF);
			btn_monitor.X = 0;
			btn_monitor.Y = 0;
			
			//Screen Shade
			Bitmap ScrnshdBitmap ;
			Bitmap ScrnshdBitmapS ;
			
			ScrnshdBitmap = new Bitmap(40, 40);			
	        gp = Graphics.FromImage(ScrnshdBitmap);
			gp.FillRectangle(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha*255f), Color.Black)),
								new Rectangle(Point.Empty, ScrnshdBitmap.Size));
			
			gp.SmoothingMode = SmoothingMode.HighQuality;
			gp.DrawImage(	utils.frmNSlide_ScreenShade,
							new Rectangle(new Point( ScrnshdBitmap.Width / 2 - utils.frmNSlide_ScreenShade.Width / 2,
                                                     ScrnshdBitmap.Height / 2 - utils.frmNSlide_ScreenShade.Height / 2),
                                          utils.frmNSlide_ScreenShade.Size),
                             new Rectangle(Point.Empty, utils.frmNSlide_ScreenShade.Size),
                             GraphicsUnit.Pixel);            
            gp.Dispose();
            
            ScrnshdBitmapS = new Bitmap(40, 40);			
	        gp = Graphics.FromImage(ScrnshdBitmapS);
			gp.FillRectangle(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha2*255f), Color.Black)),
								new Rectangle(Point.Empty, ScrnshdBitmapS.Size));
			
			gp.SmoothingMode = SmoothingMode.HighQuality;
			gp.DrawImage(	utils.frmNSlide_ScreenShade,
							new Rectangle(new Point( ScrnshdBitmap.Width / 2 - utils.frmNSlide_ScreenShade.Width / 2,
                                                     ScrnshdBitmap.Height / 2 - utils.frmNSlide_ScreenShade.Height / 2),
                                          utils.frmNSlide_ScreenShade.Size),
                             new Rectangle(Point.Empty, utils.frmNSlide_ScreenShade.Size),
                             GraphicsUnit.Pixel);            
            gp.Dispose();
            
            btn_screenshade = new DrawButton(ScrnshdBitmap, ScrnshdBitmapS);
			btn_screenshade.X = btn_monitor.X + btn_monitor.Width + buttonGap;
			btn_screenshade.Y = 0;
			
			//Spotlight
			Bitmap spotlightBitmap;
			Bitmap spotlightBitmapS;
			
			spotlightBitmap = new Bitmap(40, 40);			
	        gp = Graphics.FromImage(spotlightBitmap);
			gp.FillRectangle(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha*255f), Color.Black)),
								new Rectangle( Point.Empty, spotlightBitmap.Size));
			
			gp.SmoothingMode = SmoothingMode.HighQuality;
			gp.DrawImage(	utils.frmNSlide_Spotlight,
							new Rectangle(new Point( spotlightBitmap.Width / 2 - utils.frmNSlide_Spotlight.Width / 2,
                                                     spotlightBitmap.Height / 2 - utils.frmNSlide_Spotlight.Height / 2),
                                          utils.frmNSlide_Spotlight.Size),
                             new Rectangle(Point.Empty, utils.frmNSlide_Spotlight.Size),
                             GraphicsUnit.Pixel);            
            gp.Dispose();
            
            spotlightBitmapS = new Bitmap(40, 40);			
	        gp = Graphics.FromImage(spotlightBitmapS);
			gp.FillRectangle(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha2*255f), Color.Black)),
								new Rectangle(Point.Empty, spotlightBitmapS.Size));
			
			gp.SmoothingMode = SmoothingMode.HighQuality;
			gp.DrawImage(	utils.frmNSlide_Spotlight,
							new Rectangle(new Point( spotlightBitmap.Width / 2 - utils.frmNSlide_Spotlight.Width / 2,
                                                     spotlightBitmap.Height / 2 - utils.frmNSlide_Spotlight.Height / 2),
                                          utils.frmNSlide_Spotlight.Size),
                             new Rectangle(Point.Empty, utils.frmNSlide_Spotlight.Size),
                             GraphicsUnit.Pixel);            
            gp.Dispose();
            
            btn_spotlight = new DrawButton(spotlightBitmap, spotlightBitmapS);
			btn_spotlight.X = btn_screenshade.X + btn_screenshade.Width + buttonGap;
			btn_spotlight.Y = 0; 
			
            //stop
            Bitmap stopBitmap;
			Bitmap stopBitmapS;
			stopBitmap = new Bitmap(40, 40);			
	        gp = Graphics.FromImage(stopBitmap);
			gp.FillRectangle(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha*255f), Color.Black)),
								new Rectangle(Point.Empty, stopBitmap.Size));
			gp.FillRectangle(Brushes.White, new Rectangle(13, 14, 5, 15));
			gp.FillRectangle(Brushes.White, new Rectangle(21, 14, 5, 15));
            gp.Dispose();
            
            stopBitmapS = new Bitmap(40, 40);			
	        gp = Graphics.FromImage(stopBitmapS);
			gp.FillRectangle(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha2*255f), Color.Black)),
								new Rectangle(Point.Empty, stopBitmapS.Size));
			gp.FillRectangle(Brushes.White, new Rectangle(13, 14, 5, 15));
			gp.FillRectangle(Brushes.White, new Rectangle(21, 14, 5, 15));
            gp.Dispose();
            
			btn_stop = new DrawButton(stopBitmap, stopBitmapS);
			btn_stop.X = btn_spotlight.X + btn_spotlight.Width + buttonGap;
			btn_stop.Y = 0;
			
			//Button Prev
			Font fnt_btnprev = null;
			int py = 0;
			if (CV.LanguageVar.Language.Equals("zh-TW") || CV.LanguageVar.Language.Equals("zh-CN")) {				
				fnt_btnprev = new Font("新細明體", 18.5f);
				py = 4;				
			} else {
				fnt_btnprev = new Font("Arial", 12f);
			}
			
			int btn_prev_w = 160;
			int btn_prev_h = 40;
			Bitmap btn_prevBitmap;
			Bitmap btn_prevBitmapS;
			
			btn_prevBitmap = new Bitmap(btn_prev_w, btn_prev_h);			
	        gp = Graphics.FromImage(btn_prevBitmap);
			gp.FillRectangle(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha*255f), Color.Black)),
								new Rectangle(Point.Empty, btn_prevBitmap.Size));
			
			gp.SmoothingMode = SmoothingMode.HighQuality;
			Rectangle dest_prevBitmap = new Rectangle(new Point(4, 10), utils.frmNSlide_prev.Size);
			Rectangle src_prevBitmap = new Rectangle(Point.Empty, utils.frmNSlide_prev.Size);							
			gp.DrawImage( 	utils.frmNSlide_prev,
							dest_prevBitmap,
							src_prevBitmap,
							GraphicsUnit.Pixel);
			SizeF prevSZ = gp.MeasureString(LanguageInfo.PrevPage, fnt_btnprev);
			PointF prev_textPoint = Point.Empty;
			prev_textPoint.X = dest_prevBitmap.Right + (btn_prevBitmap.Width - dest_prevBitmap.Right - prevSZ.Width)/2f;
			prev_textPoint.Y = py + (btn_prevBitmap.Height - prevSZ.Height)/2f;
			Utilities.DrawStringShodow(gp, 
			                           LanguageInfo.PrevPage,
			                           fnt_btnprev,
			                           Brushes.White,
			                           Brushes.Gray,
			                           prev_textPoint);
			gp.Dispose();	
			
			btn_prevBitmapS = new Bitmap(btn_prev_w, btn_prev_h);			
	        gp = Graphics.FromImage(btn_prevBitmapS);
			gp.FillRectangle(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha2*255f), Color.Black)),
								new Rectangle(Point.Empty, btn_prevBitmapS.Size));
			
			gp.SmoothingMode = SmoothingMode.HighQuality;
			Rectangle dest_prevBitmapS = new Rectangle(new Point(4, 10), utils.frmNSlide_prev.Size);
			Rectangle src_prevBitmapS = new Rectangle(Point.Empty, utils.frmNSlide_prev.Size);							
			gp.DrawImage( 	utils.frmNSlide_prev,
							dest_prevBitmapS,
							src_prevBitmapS,
							GraphicsUnit.Pixel);
			SizeF prevSZS = gp.MeasureString(LanguageInfo.PrevPage, fnt_btnprev);
			PointF prev_textPointS = Point.Empty;
			prev_textPointS.X = dest_prevBitmapS.Right + (btn_prevBitmap.Width - dest_prevBitmapS.Right - prevSZS.Width)/2f;
			prev_textPointS.Y = py + (btn_prevBitmap.Height - prevSZS.Height)/2f;
			
			Utilities.DrawStringShodow(gp, 
			                           LanguageInfo.PrevPage,
			                           fnt_btnprev,
			                           Brushes.White,
			                           Brushes.Gray,
			                           prev_textPointS);
			gp.Dispose();
			
			btn_prev = new DrawButton(btn_prevBitmap, btn_prevBitmapS);
			btn_prev.X = btn_stop.X + btn_stop.Width + groupGap;
			btn_prev.Y = 0;
			
			//Button Next
			Bitmap btn_nextBitmap;
			Bitmap btn_nextBitmapS;
			
			btn_nextBitmap = new Bitmap(btn_prev_w, btn_prev_h);			
	        gp = Graphics.FromImage(btn_nextBitmap);			
			gp.FillRectangle(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha*255f), Color.Black)),
								new Rectangle(Point.Empty, btn_nextBitmap.Size));
			
			gp.SmoothingMode = SmoothingMode.HighQuality;
			Rectangle dest_nextBitmap = new Rectangle(new Point(btn_prev_w - 18 - 6, 10), utils.frmNSlide_next.Size);
			Rectangle src_nextBitmap = new Rectangle(Point.Empty, utils.frmNSlide_next.Size);							
			gp.DrawImage( 	utils.frmNSlide_next,
							dest_nextBitmap,
							src_nextBitmap,
							GraphicsUnit.Pixel);
			SizeF nextSZ = gp.MeasureString(LanguageInfo.NextPage, fnt_btnprev);
			
			PointF next_textPoint = Point.Empty;
			next_textPoint.X = (btn_nextBitmap.Width - (btn_nextBitmap.Width - dest_nextBitmap.Left) - nextSZ.Width)/2f;
			next_textPoint.Y = py + (btn_nextBitmap.Height - nextSZ.Height)/2f;
			
			Utilities.DrawStringShodow(gp, 
			                           LanguageInfo.NextPage,
			                           fnt_btnprev,
			                           Brushes.White,
			                           Brushes.Gray,
			                           next_textPoint);
			gp.Dispose();
			
			btn_nextBitmapS = new Bitmap(btn_prev_w, btn_prev_h);			
	        gp = Graphics.FromImage(btn_nextBitmapS);			
			gp.FillRectangle(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha2*255f), Color.Black)),
								new Rectangle(Point.Empty, btn_nextBitmapS.Size));
			
			gp.SmoothingMode = SmoothingMode.HighQuality;
			Rectangle dest_nextBitmapS = new Rectangle(new Point(btn_prev_w - 18 - 6, 10), utils.frmNSlide_next.Size);
			Rectangle src_nextBitmapS = new Rectangle(Point.Empty, utils.frmNSlide_next.Size);							
			gp.DrawImage( 	utils.frmNSlide_next,
							dest_nextBitmapS,
							src_nextBitmapS,
							GraphicsUnit.Pixel);
			SizeF nextSZS = gp.MeasureString(LanguageInfo.NextPage, fnt_btnprev);
			
			PointF next_textPointS = Point.Empty;
			next_textPointS.X = (btn_nextBitmap.Width - (btn_nextBitmap.Width - dest_nextBitmapS.Left) - nextSZS.Width)/2f;
			next_textPointS.Y = py + (btn_nextBitmap.Height - nextSZS.Height)/2f;
			
			Utilities.DrawStringShodow(gp, 
			                           LanguageInfo.NextPage,
			                           fnt_btnprev,
			                           Brushes.White,
			                           Brushes.Gray,
			                           next_textPointS);
			gp.Dispose();
			
			btn_next = new DrawButton(btn_nextBitmap, btn_nextBitmapS);
			btn_next.X = btn_prev.X + btn_prev.Width + groupGap;
			btn_next.Y = 0;
			
			/////////// Undo & Redo
			
			//Undo button
			Bitmap UndoButtonBitmap;
			Bitmap UndoButtonBitmapS;
			UndoButtonBitmap = new Bitmap(40, 40);			
			gp = Graphics.FromImage(UndoButtonBitmap);
			gp.SmoothingMode = SmoothingMode.HighQuality;
			gp.FillEllipse(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha*255f), Color.Black)), new Rectangle(Point.Empty, UndoButtonBitmap.Size));
			gp.DrawImage(	utils.frmNSlide_Undo,
							new Rectangle(new Point(UndoButtonBitmap.Width / 2 - utils.frmNSlide_Undo.Width / 2,
                                                    UndoButtonBitmap.Height / 2 - utils.frmNSlide_Undo.Height / 2),
                                          utils.frmNSlide_Undo.Size),
                             new Rectangle(Point.Empty, utils.frmNSlide_Undo.Size),
                             GraphicsUnit.Pixel);
            gp.Dispose();
            
            UndoButtonBitmapS = new Bitmap(40, 40);			
			gp = Graphics.FromImage(UndoButtonBitmapS);
			gp.SmoothingMode = SmoothingMode.HighQuality;
			gp.FillEllipse(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha2*255f), Color.Black)), new Rectangle(Point.Empty, UndoButtonBitmapS.Size));
			gp.DrawImage(	utils.frmNSlide_Undo,
							new Rectangle(new Point(UndoButtonBitmap.Width / 2 - utils.frmNSlide_Undo.Width / 2,
                                                    UndoButtonBitmap.Height / 2 - utils.frmNSlide_Undo.Height / 2),
                                          utils.frmNSlide_Undo.Size),
                             new Rectangle(Point.Empty, utils.frmNSlide_Undo.Size),
                             GraphicsUnit.Pixel);
            gp.Dispose();
            
			btn_undo = new DrawButton(UndoButtonBitmap, UndoButtonBitmapS);
			btn_undo.X = btn_next.X + btn_next.Width + groupGap;
			btn_undo.Y = 0;
			
			//Redo button
			Bitmap RedoButtonBitmap;
			Bitmap RedoButtonBitmapS;
			RedoButtonBitmap = new Bitmap(40, 40);			
			gp = Graphics.FromImage(RedoButtonBitmap);
			gp.SmoothingMode = SmoothingMode.HighQuality;
			gp.FillEllipse(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha*255f), Color.Black)), new Rectangle(Point.Empty, RedoButtonBitmap.Size));
			gp.DrawImage(	utils.frmNSlide_Redo,
							new Rectangle(new Point(RedoButtonBitmap.Width / 2 - utils.frmNSlide_Redo.Width / 2,
                                                    RedoButtonBitmap.Height / 2 - utils.frmNSlide_Redo.Height / 2),
                                          utils.frmNSlide_Redo.Size),
                             new Rectangle(Point.Empty, utils.frmNSlide_Redo.Size),
                             GraphicsUnit.Pixel);
            gp.Dispose();
            
            RedoButtonBitmapS = new Bitmap(40, 40);			
			gp = Graphics.FromImage(RedoButtonBitmapS);
			gp.SmoothingMode = SmoothingMode.HighQuality;
			gp.FillEllipse(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha2*255f), Color.Black)), new Rectangle(Point.Empty, RedoButtonBitmapS.Size));
			gp.DrawImage(	utils.frmNSlide_Redo,
							new Rectangle(new Point(RedoButtonBitmap.Width / 2 - utils.frmNSlide_Redo.Width / 2,
                                                    RedoButtonBitmap.Height / 2 - utils.frmNSlide_Redo.Height / 2),
                                          utils.frmNSlide_Redo.Size),
                             new Rectangle(Point.Empty, utils.frmNSlide_Redo.Size),
                             GraphicsUnit.Pixel);
            gp.Dispose();
            
			btn_redo = new DrawButton(RedoButtonBitmap, RedoButtonBitmapS);
			btn_redo.X = btn_undo.X + btn_undo.Width + buttonGap;
			btn_redo.Y = 0;
			
            if (Screen.AllScreens.Length >= 2) {
            	//DualScreen Add
            	Bitmap DSAddBitmap;
            	Bitmap DSAddBitmapS;
            	DSAddBitmap = new Bitmap(40, 40);			
			    gp = Graphics.FromImage(DSAddBitmap);
			    gp.SmoothingMode = SmoothingMode.HighQuality;
			    gp.FillEllipse(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha*255f), Color.Black)), new Rectangle(Point.Empty, DSAddBitmap.Size));
			    gp.DrawImage(	utils.frmNSlide_DSAdd,
							  new Rectangle(new Point(DSAddBitmap.Width / 2 - utils.frmNSlide_Redo.Width / 2,
                                                    DSAddBitmap.Height / 2 - utils.frmNSlide_Redo.Height / 2),
                                          utils.frmNSlide_Redo.Size),
                             new Rectangle(Point.Empty, utils.frmNSlide_Redo.Size),
                             GraphicsUnit.Pixel);
                gp.Dispose();
            
                DSAddBitmapS = new Bitmap(40, 40);			
			    gp = Graphics.FromImage(DSAddBitmapS);
			    gp.SmoothingMode = SmoothingMode.HighQuality;
			    gp.FillEllipse(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha2*255f), Color.Black)), new Rectangle(Point.Empty, DSAddBitmapS.Size));
			    gp.DrawImage(	utils.frmNSlide_DSAdd,
							  new Rectangle(new Point(DSAddBitmap.Width / 2 - utils.frmNSlide_Redo.Width / 2,
                                                    DSAddBitmap.Height / 2 - utils.frmNSlide_Redo.Height / 2),
                                          utils.frmNSlide_Redo.Size),
                             new Rectangle(Point.Empty, utils.frmNSlide_Redo.Size),
                             GraphicsUnit.Pixel);
                gp.Dispose();

				btn_DSAdd = new DrawButton(DSAddBitmap, DSAddBitmapS);
			    btn_DSAdd.X = btn_redo.X + btn_redo.Width + buttonGap;
			    btn_DSAdd.Y = 0;
			
            	//Dual Screen PageUp
            	Bitmap DSPageUpBitmap;
            	Bitmap DSPageUpBitmapS;
            	DSPageUpBitmap = new Bitmap(40, 40);			
			    gp = Graphics.FromImage(DSPageUpBitmap);
			    gp.SmoothingMode = SmoothingMode.HighQuality;
			    gp.FillEllipse(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha*255f), Color.Black)), new Rectangle(Point.Empty, DSPageUpBitmap.Size));
			    gp.DrawImage(	utils.frmNSlide_DSPageUp,
							  new Rectangle(new Point(DSPageUpBitmap.Width / 2 - utils.frmNSlide_Redo.Width / 2,
                                                    DSPageUpBitmap.Height / 2 - utils.frmNSlide_Redo.Height / 2),
                                          utils.frmNSlide_Redo.Size),
                             new Rectangle(Point.Empty, utils.frmNSlide_Redo.Size),
                             GraphicsUnit.Pixel);
                gp.Dispose();
            
                DSPageUpBitmapS = new Bitmap(40, 40);			
			    gp = Graphics.FromImage(DSPageUpBitmapS);
			    gp.SmoothingMode = SmoothingMode.HighQuality;
			    gp.FillEllipse(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha2*255f), Color.Black)), new Rectangle(Point.Empty, DSPageUpBitmapS.Size));
			    gp.DrawImage(	utils.frmNSlide_DSPageUp,
							  new Rectangle(new Point(DSPageUpBitmap.Width / 2 - utils.frmNSlide_Redo.Width / 2,
                                                    DSPageUpBitmap.Height / 2 - utils.frmNSlide_Redo.Height / 2),
                                          utils.frmNSlide_Redo.Size),
                             new Rectangle(Point.Empty, utils.frmNSlide_Redo.Size),
                             GraphicsUnit.Pixel);
                gp.Dispose();

				btn_DSPageUp = new DrawButton(DSPageUpBitmap, DSPageUpBitmapS);
			    btn_DSPageUp.X = btn_DSAdd.X + btn_DSAdd.Width + buttonGap;
			    btn_DSPageUp.Y = 0;

            	//Dual Screen PageDown
            	Bitmap DSPageDownBitmap;
            	Bitmap DSPageDownBitmapS;
            	DSPageDownBitmap = new Bitmap(40, 40);			
			    gp = Graphics.FromImage(DSPageDownBitmap);
			    gp.SmoothingMode = SmoothingMode.HighQuality;
			    gp.FillEllipse(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha*255f), Color.Black)), new Rectangle(Point.Empty, DSPageDownBitmap.Size));
			    gp.DrawImage(	utils.frmNSlide_DSPageDown,
							  new Rectangle(new Point(DSPageDownBitmap.Width / 2 - utils.frmNSlide_Redo.Width / 2,
                                                    DSPageDownBitmap.Height / 2 - utils.frmNSlide_Redo.Height / 2),
                                          utils.frmNSlide_Redo.Size),
                             new Rectangle(Point.Empty, utils.frmNSlide_Redo.Size),
                             GraphicsUnit.Pixel);
                gp.Dispose();
            
                DSPageDownBitmapS = new Bitmap(40, 40);			
			    gp = Graphics.FromImage(DSPageDownBitmapS);
			    gp.SmoothingMode = SmoothingMode.HighQuality;
			    gp.FillEllipse(	new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(alpha2*255f), Color.Black)), new Rectangle(Point.Empty, DSPageDownBitmapS.Size));
			    gp.DrawImage(	utils.frmNSlide_DSPageDown,
							  new Rectangle(new Point(DSPageDownBitmap.Width / 2 - utils.frmNSlide_Redo.Width / 2,
                                                    DSPageDownBitmap.Height / 2 - utils.frmNSlide_Redo.Height / 2),
                                          utils.frmNSlide_Redo.Size),
                             new Rectangle(Point.Empty, utils.frmNSlide_Redo.Size),
                             GraphicsUnit.Pixel);
                gp.Dispose();

				btn_DSPageDown = new DrawButton(DSPageDownBitmap, DSPageDownBitmapS);
			    btn_DSPageDown.X = btn_DSPageUp.X + btn_DSPageUp.Width + buttonGap;
			    btn_DSPageDown.Y = 0;
			}
        	//draw all button faceimage 
        	gp =  Graphics.FromImage(FaceBitmap);
			gp.SmoothingMode = SmoothingMode.HighQuality;
        	btn_monitor.DrawImage(gp);
			btn_screenshade.DrawImage(gp);
			btn_spotlight.DrawImage(gp);
			btn_stop.DrawImage(gp);
			
			btn_prev.DrawImage(gp);
			btn_next.DrawImage(gp);
			
			btn_undo.DrawImage(gp);
			btn_redo.DrawImage(gp);
			
			if (Screen.AllScreens.Length >= 2) {
				btn_DSAdd.DrawImage(gp);
				btn_DSPageUp.DrawImage(gp);
				btn_DSPageDown.DrawImage(gp);
			}
			gp.Dispose();
        }

        public void DrawButton(DrawButton btn, bool yn)
        {
            Utilities.EmtpyBitmap(FaceBitmap, btn.Bounds);
            Graphics gp = Graphics.FromImage(FaceBitmap);
            gp.SmoothingMode = SmoothingMode.HighQuality;
            btn.DrawImage(gp);
            gp.Dispose();

            if (yn)
            {
                SetBitmap(FaceBitmap);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            csFree();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            bool refresh = false;
            if (btn_monitor.Active)
            {
                btn_monitor.Active = false;
                this.DrawButton(btn_monitor, false);
                refresh = true;
            }

            if (btn_screenshade.Active)
            {
                btn_screenshade.Active = false;
                this.DrawButton(btn_screenshade, false);
                refresh = true;
            }
			
			if (btn_spotlight.Active)
            {
                btn_spotlight.Active = false;
                this.DrawButton(btn_spotlight, false);
                refresh = true;
            }
			
			if (btn_stop.Active)
            {
                btn_stop.Active = false;
                this.DrawButton(btn_stop, false);
                refresh = true;
            }
			
			if (btn_prev.Active)
            {
                btn_prev.Active = false;
                this.DrawButton(btn_prev, false);
                refresh = true;
            }
			
			if (btn_next.Active)
            {
                btn_next.Active = false;
                this.DrawButton(btn_next, false);
                refresh = true;
            }
            
            if (btn_undo.Active)
            {
                btn_undo.Active = false;
                this.DrawButton(btn_undo, false);
                refresh = true;
            }
            
        	if (btn_redo.Active)
            {
                btn_redo.Active = false;
                this.DrawButton(btn_redo, false);
                refresh = true;
            }
        	
			if (btn_DSAdd != null) {
        		if (btn_DSAdd.Active)
	            {
	                btn_DSAdd.Active = false;
	                this.DrawButton(btn_DSAdd, false);
	                refresh = true;
	            }
	            
        		if (btn_DSPageUp.Active)
	            {
	                btn_DSPageUp.Active = false;
	                this.DrawButton(btn_DSPageUp, false);
	                refresh = true;
	            }
	            
        		if (btn_DSPageDown.Active)
	            {
	                btn_DSPageDown.Active = false;
	                this.DrawButton(btn_DSPageDown, false);
	                refresh = true;
	            }
			}
			
            if (refresh) {
                SetBitmap(FaceBitmap);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!CV.ProjectVar.IsFullScreen || CV.ProjectVar.DocumentObject == null) return;

            Point pt = e.Location;
            if (btn_prev.HitTest(pt))
            {
                CV.ProjectVar.DocumentObject.PrevPage();
            }
			
			if(btn_next.HitTest(pt))
			{
				CV.ProjectVar.DocumentObject.NextPage();
			}
			
			if (btn_stop.HitTest(pt))
			{
				CV.ProjectVar.DocumentObject.Stop();
			}
			if (btn_monitor.HitTest(pt))
			{
				btn_monitor.Locked = !btn_monitor.Locked;
				this.DrawButton(btn_monitor, true);
				if (CV.s_frmFishEyeMenu != null) CV.s_frmFishEyeMenu.ButtonBaseClick("Monitor");
			}
			
			if (btn_screenshade.HitTest(pt))
			{
				if (CV.s_frmFishEyeMenu != null) CV.s_frmFishEyeMenu.ButtonBaseClick("ScreenShade");
			}
			
			if (btn_spotlight.HitTest(pt))
			{
				if (CV.s_frmFishEyeMenu != null) CV.s_frmFishEyeMenu.ButtonBaseClick("Spotlight");
			}
			
			if (btn_undo.HitTest(pt))
			{
				if (CV.s_frmFishEyeMenu != null) CV.s_frmFishEyeMenu.ButtonBaseClick("Undo");
			}
			
			if (btn_redo.HitTest(pt))
			{
				if (CV.s_frmFishEyeMenu != null) CV.s_frmFishEyeMenu.ButtonBaseClick("Redo");
			}
			
			if (btn_DSAdd != null)
			{
                if (btn_DSAdd.HitTest(pt)) {
                    if (CV.s_frmFishEyeMenu != null) CV.s_frmFishEyeMenu.ButtonBaseClick("dualscreen_add");
                }
				
                if (btn_DSPageUp.HitTest(pt)) {
                    if (CV.s_frmFishEyeMenu != null) CV.s_frmFishEyeMenu.ButtonBaseClick("dualscreen_pgup");
                }
				
                if (btn_DSPageDown.HitTest(pt)) {
                    if (CV.s_frmFishEyeMenu != null) CV.s_frmFishEyeMenu.ButtonBaseClick("dualscreen_pgdown");
                }
                
			}
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point pt = e.Location;

            btn_prev.HitTestButton(pt);
			btn_next.HitTestButton(pt);
			btn_stop.HitTestButton(pt);
			
			btn_spotlight.HitTestButton(pt);
			btn_screenshade.HitTestButton(pt);
			btn_monitor.HitTestButton(pt);
			
			btn_undo.HitTestButton(pt);
			btn_redo.HitTestButton(pt);
			
			if (btn_DSAdd != null) {
				btn_DSAdd.HitTestButton(pt);
				btn_DSPageUp.HitTestButton(pt);
				btn_DSPageDown.HitTestButton(pt);
			}
				
            bool refresh = false;
            if (btn_prev.Status)
            {
                this.DrawButton(btn_prev, false);
                btn_prev.Status = false;
                refresh = true;
            }

            if (btn_next.Status)
            {
                this.DrawButton(btn_next, false);
                btn_next.Status = false;
                refresh = true;
            }
            
			if (btn_stop.Status)
            {
                this.DrawButton(btn_stop, false);
                btn_stop.Status = false;
                refresh = true;
            }
			
			if (btn_spotlight.Status)
			{
                this.DrawButton(btn_spotlight, false);
                btn_spotlight.Status = false;
                refresh = true;
			}
			
			if (btn_screenshade.Status)
			{
                this.DrawButton(btn_screenshade, false);
                btn_screenshade.Status = false;
                refresh = true;
			}
			
			if( btn_monitor.Status)
			{
                this.DrawButton(btn_monitor, false);
                btn_monitor.Status = false;
                refresh = true;
			}
			
			if (btn_undo.Status)
			{
                this.DrawButton(btn_undo, false);
                btn_undo.Status = false;
                refresh = true;
			}
			
			if (btn_redo.Status)
			{
                this.DrawButton(btn_redo, false);
                btn_redo.Status = false;
                refresh = true;
			}

			if (btn_DSAdd != null) {
                if (btn_DSAdd.Status)
                {
                    this.DrawButton(btn_DSAdd, false);
                    btn_DSAdd.Status = false;
                    refresh = true;
                }
				
                if (btn_DSPageUp.Status)
                {
                    this.DrawButton(btn_DSPageUp, false);
                    btn_DSPageUp.Status = false;
                    refresh = true;
                }
				
                if (btn_DSPageDown.Status)
                {
                    this.DrawButton(btn_DSPageDown, false);
                    btn_DSPageDown.Status = false;
                    refresh = true;
                }
			}
			
            if (refresh) {
                SetBitmap(FaceBitmap);
            }
        }		

        public void UpdatePage(string title)
		{
			Graphics gp = Graphics.FromImage(FaceBitmap);
			SizeF sz = gp.MeasureString(title, font_arial_18d5);
            PointF br = new PointF();
            br.X = ((FaceBitmap.Width - (sz.Width - btn_stop.Width - groupGap))/2f);
			br.Y = FaceBitmap.Height - sz.Height - 5f;
            
			RectangleF bf = RectangleF.Empty;
			bf.X = br.X - 10f;
			bf.Y = br.Y;
			bf.Width = sz.Width + 20f;
			bf.Height = sz.Height;
			Utilities.EmtpyBitmap(FaceBitmap, bf);
			
			gp.SmoothingMode = SmoothingMode.HighQuality;
			
			Utilities.DrawStringShodow(gp,
			                           title,
			                           font_arial_18d5,
			                           new SolidBrush(Color.FromArgb((int)System.Math.Ceiling(255*(double).8f), Color.Black)),
                                       Brushes.White,
			                           br);
			gp.Dispose();
			SetBitmap(FaceBitmap);
		}
		
		internal class LanguageInfo
		{		
			public static string NextPage;
			public static string PrevPage;
		}
	}
}
