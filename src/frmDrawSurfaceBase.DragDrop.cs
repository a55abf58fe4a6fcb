/*
 * Turns drops and double-clicks on the drawing surface into board objects and editors. Each
 * dropped file that still exists is handled by its media type: an image becomes the board
 * background when the art form is on its background node, and otherwise becomes a centred CImage;
 * Flash and video files become media shapes handed to the media surface; saved shapes are restored
 * from file. Dropped text wrapped as an anchor link becomes a web shape, and text wrapped as IMG
 * is downloaded on a worker thread, passed to DragDropSafe to reach the UI thread, and added by
 * AddImg. Helper threads poll the shared DropWaiting flag every 100 ms and move the cursor once it
 * clears. A double-click opens media playback, the text editor or a table cell editor for the
 * shape under the mouse.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Microsoft.Win32;
using System.Web;
using System.Net;
using System.IO;
using System.Collections.Generic;
using System.Threading;

namespace ZenraNor
{
	public partial class frmDrawSurfaceBase: PerPixelAlphaForm
	{
		/// <summary>
		/// Both the file block and the text block run when a drop carries both formats, and the
		/// pointer tool is reselected at the end unless a branch returns early.
		/// </summary>
		public void frmSurface_DragDrop(object sender, DragEventArgs e)
		{
			if (CV.DrawVar.CurrentBoard == null) return;
			Console.WriteLine("frmSurface_DragDrop");
			// Taken once, in screen coordinates. The image branches shift this variable in place,
			// so a later file in the same drop starts from the shifted point.
			Point StartPoistion = Control.MousePosition;
			if (e.Data == null)	return;
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] fname = (string[])e.Data.GetData(DataFormats.FileDrop);
				if (fname == null || fname.Length <= 0)	return;
				foreach (string f in fname)
				{
					FileInfo fileInfo = new FileInfo(f);
					// A path that no longer exists is skipped, and the loop goes on to the next
					// file.
					if (!fileInfo.Exists) continue;
					MediaType mtype = frmArt.ValidateMediaType(fileInfo);
					if (mtype == MediaType.Image)
					{
						// On the background node the image replaces the board background instead
						// of adding a shape, and the menu page is refreshed.
						if (CV.s_frmArt != null && CV.s_frmArt.IsBackgroundNode)
						{
							CV.DrawVar.CurrentBoard.WBMode = true;
							CV.DrawVar.CurrentBoard.BgStyle = CBoard.BackgroundStyle.Custom;
							CV.DrawVar.CurrentBoard.BgBitmap = new Bitmap(fileInfo.FullName);
							CV.s_frmFishEyeMenu.ChangePage(true);
						}
						else
						{
							CImage drag_Img = null;
							// Matches .wmf anywhere in the lower-cased path, not only as the
							// extension.
							if (fileInfo.FullName.ToLower().IndexOf(".wmf") != -1)
							{
								Metafile metafile = new Metafile(fileInfo.FullName);

								double ratio = 0;
								int dWidth = 320;
								int dHeight;
								// Scales the metafile so its longer side is 320 while keeping its
								// aspect. dHeight ends up as the horizontal extent and dWidth as
								// the vertical one. Example: 640 by 480 gives ratio 0.5, dHeight
								// 320 and dWidth 240; 480 by 640 gives dHeight 240 and dWidth 320.
								if (metafile.Width > metafile.Height)
								{
									ratio = 1.0 * dWidth / metafile.Width;
									dHeight = dWidth;
									dWidth = (int) (metafile.Height * ratio);
								}
								else
								{
									ratio = 1.0 * dWidth / metafile.Height;
									dHeight = (int) (metafile.Width * ratio);
								}
								// Centres the box on the cursor: a 320 by 240 box starts 160 to
								// the left and 120 above it.
								StartPoistion.X = StartPoistion.X - dHeight / 2;
								StartPoistion.Y = StartPoistion.Y - dWidth / 2;
								Point EndPoint = new Point(StartPoistion.X + dHeight, StartPoistion.Y + dWidth);
								drag_Img = new CImage(metafile, StartPoistion, EndPoint);
							}
							else
							{
								// A raster image keeps its native pixel size and is centred on the
								// drop point.
								Bitmap img = new Bitmap(fileInfo.FullName);
								StartPoistion.X = StartPoistion.X - img.Width / 2;
								StartPoistion.Y = StartPoistion.Y - img.Height / 2;
								Point EndPoint = new Point(StartPoistion.X + img.Width, StartPoistion.Y + img.Height);
								drag_Img = new CImage(img, StartPoistion, EndPoint);
							}
							// The shape is added, snapped by DoMagnetic, initialised and
							// repainted, and then recorded as an AddShape action.
							CV.DrawVar.CurrentBoard.ShapeList.Add(drag_Img);
							CV.DrawVar.CurrentBoard.ShapeList.DoMagnetic(drag_Img);
							drag_Img.InitObject();
							this.InvalidateEx();
							this.ActionCommand(ActionType.AddShape, drag_Img, null);
						}
					}
					else if (mtype == MediaType.Media)
					{
						
						// Both media kinds get a fixed 320 by 240 size. The second corner passed
						// lies half that size up and to the left of the drop point.
						int dWidth = 320;
						int dHeight = 240;
						string ext = fileInfo.Extension.ToLower();
						if (ext.Equals(".swf") || ext.Equals(".flv"))
						{
							CFlash drag_Flash = new CFlash(fileInfo.FullName, StartPoistion, new Point(StartPoistion.X - dWidth / 2, StartPoistion.Y - dHeight / 2));
							CV.DrawVar.CurrentBoard.ShapeList.Add(drag_Flash);
							CV.DrawVar.CurrentBoard.ShapeList.DoMagnetic(drag_Flash);
							drag_Flash.InitObject();
							CV.DrawVar.CurrentBoard.ShapeList.UnSelectedAll();
							drag_Flash.Selected = false;
							// Rotation lock is set for swf and lifted for flv; video is always
							// locked.
							drag_Flash.LockInRotate = !drag_Flash.IsFlv;
							CV.s_frmMediaSurface.NewMedia(drag_Flash);
						}
						else if (ext.Equals(".avi") || ext.Equals(".mpg") || ext.Equals(".mp4") || ext.Equals(".wmv") || ext.Equals(".asf") || ext.Equals(".rmvb"))
						{
							CVideo drag_Video = new CVideo(fileInfo.FullName, StartPoistion, new Point(StartPoistion.X - dWidth / 2, StartPoistion.Y - dHeight / 2));
							CV.DrawVar.CurrentBoard.ShapeList.Add(drag_Video);
							CV.DrawVar.CurrentBoard.ShapeList.DoMagnetic(drag_Video);
							drag_Video.InitObject();
							CV.DrawVar.CurrentBoard.ShapeList.UnSelectedAll();
							drag_Video.Selected = false;
							drag_Video.LockInRotate = true;
							CV.s_frmMediaSurface.NewMedia(drag_Video);
						}
						// Runs for every Media-typed file, including extensions that match neither
						// branch.
						CV.s_frmMediaSurface.UpdateMediaOwner();
						InvalidateEx();
					}
					else if (mtype == MediaType.NXShape)
					{
						//ObneVex Shape
						Console.WriteLine("dropFileInfo.FullName=" + fileInfo.FullName);
						IObject iObj = ObneVexCore.RestoreObject_From_File(fileInfo.FullName, true, null);
						// A failed restore returns from the whole handler, which skips the
						// remaining files, the text block and the final pointer-tool switch.
						if (iObj == null) return;
						// A fresh GUID replaces the saved ID, so dropping the same file twice
						// gives two distinct objects.
						iObj.ID = Utilities.NewGuid();
						Rectangle drag_Rec = iObj.Bound;
						// The saved size is kept, and the bound is only recentred on the drop
						// point.
						drag_Rec.X = StartPoistion.X - drag_Rec.Width / 2;
						drag_Rec.Y = StartPoistion.Y - drag_Rec.Height / 2;
						iObj.Bound = drag_Rec;
						
						CV.DrawVar.CurrentBoard.ShapeList.Add(iObj);
						CV.DrawVar.CurrentBoard.ShapeList.DoMagnetic(iObj);
						CV.DrawVar.CurrentBoard.ShapeList.UnSelectedAll();
						if (iObj.IsMedia)
						{
							CV.s_frmMediaSurface.ResizeFlash(iObj);
							CV.s_frmMediaSurface.UpdateMediaOwner();
						}
						InvalidateEx();
					}
				}
			}
			//Html 
			if (e.Data.GetDataPresent(DataFormats.Text))
			{
				ThreadStart threadStart = null;
				ThreadStart threadStart2 = null;
				
				
				string txt = (string) e.Data.GetData(DataFormats.Text);
				Console.WriteLine("frmSurface_DragDrop2=" + txt);
				// Example: an anchor around the single letter x is 8 characters long, with the
				// closing anchor at index 4, which is 8 minus 4. Substring(3, 4 - 3) then yields
				// x.
				if (txt.IndexOf(@"<a>") == 0 && txt.IndexOf(@"</a>") == txt.Length - 4)
				{
					Console.WriteLine("frmSurface_DragDrop.Http.1");
					DropWaiting = true;
					
					//Html
					string htmlObj = txt.Substring(3, txt.IndexOf(@"</a>") - 3);
					// Only links starting with "http:" become web shapes. For any other link,
					// DropWaiting is cleared, and the cursor thread below still starts.
					if (htmlObj.IndexOf(@"http:") == 0)
					{
						

							Console.WriteLine("frmSurface_DragDrop.Http.2");
							Point httpStart = StartPoistion;
							int dWidth = 320;
							int dHeight = 240;
							// The drop point is the web shape's top-left corner, not its centre,
							// with a fixed 320 by 240 size, and ShiftObject then moves it.
							CHttp drag_Html = new CHttp(htmlObj, httpStart, new Point(httpStart.X + dWidth, httpStart.Y + dHeight));
							CV.DrawVar.CurrentBoard.ShapeList.Add(drag_Html);
							drag_Html.InitObject();
							drag_Html.Selected = false;
							ObneVexCore.ShiftObject(drag_Html);
							
							Console.WriteLine("frmSurface_DragDrop.Http.3");
							
							CV.DrawVar.CurrentBoard.ShapeList.UnSelectedAll();
							Console.WriteLine("frmSurface_DragDrop.Http.4");
							CV.s_frmMediaSurface.NewMedia(drag_Html);
							CV.s_frmMediaSurface.UpdateMediaOwner();
							InvalidateEx();
							CV.s_frmFishEyeMenu.ButtonBaseClick("Pointer");
							Console.WriteLine("frmSurface_DragDrop.Http.5");
							// Cleared on the UI thread before the helper thread starts, so that
							// thread sleeps only once before it moves the cursor.
							DropWaiting = false;
							this.ActionCommand(ActionType.AddShape, drag_Html, null);
					}
					else
					{
						DropWaiting = false;
					}
					
					// Polls DropWaiting every 100 ms, waits another 100 ms, and then moves the
					// system cursor one pixel to the right.
					threadStart = () =>
					{
						int dTotal = 0;
						while (DropWaiting)
						{
							dTotal += 1000;
							Thread.Sleep(100);
						}
						Thread.Sleep(100);
						Console.WriteLine("frmSurface_DragDrop.API.SetCursorPos()");
						Point cp = Cursor.Position;
						API.SetCursorPos(cp.X + 1, Cursor.Position.Y);
					};
					
					Thread thread = new Thread(threadStart);
					thread.Start();
				} else if (txt.IndexOf(@"<IMG>") == 0 && txt.IndexOf(@"</IMG>") == txt.Length - 6) {
					
					Console.WriteLine("frmSurface_DragDrop.IMG.1=" + txt);
					DropWaiting = true;
					
					// threadStart2 is still null at this point, so the download closure is always
					// built.
					if (threadStart2 == null) {
						threadStart2 = () =>
						{
							try
							{
							Console.WriteLine("frmSurface_DragDrop.IMG.2");
							// Strips the five-character opening IMG wrapper and the six-character
							// closing one. This branch accepts both http and https addresses.
							string htmlObj = txt.Substring(5, txt.IndexOf(@"</IMG>") - 5);
							Console.WriteLine("frmSurface_DragDrop.IMG.22=" + htmlObj);
							if (htmlObj.IndexOf(@"http:") == 0 || htmlObj.IndexOf(@"https:") == 0)
							{
								Console.WriteLine("frmSurface_DragDrop.IMG.3");
								string filename = "";
								// Runs on the worker thread. The returned path goes to
								// DragDropSafe, which checks that the file exists.
								filename = MyWebBrowser.DLImg(htmlObj);
								Console.WriteLine("frmSurface_DragDrop.IMG.4");
								DragDropSafe(filename,StartPoistion);
								Console.WriteLine("frmSurface_DragDrop.IMG.5");
							}
							else
							{
								DropWaiting = false;
							}
							} catch(Exception ex) {
								DropWaiting = false;
								Console.WriteLine("frmSurface_DragDrop.Error=" + ex.ToString());
							}
						};
					}
					Thread thread2 = new Thread(threadStart2);
					thread2.Priority = ThreadPriority.Highest;
					thread2.Start();
					
					
					// Waits until the download path clears DropWaiting, then moves the cursor the
					// same way as the anchor branch.
					ThreadStart threadStart3 = () =>
					{
						while (DropWaiting)
						{
							Thread.Sleep(100);
						}
						Thread.Sleep(100);
						Console.WriteLine("frmSurface_DragDrop.API.SetCursorPos()");
						Point cp = Cursor.Position;
						API.SetCursorPos(cp.X + 1, Cursor.Position.Y);
					};
					
					Thread thread3 = new Thread(threadStart3);
					thread3.Start();

					
					
				}
			}
			// Runs right after the worker threads start, so this tool switch happens before a
			// downloaded image arrives; AddImg switches the tool again later.
			CV.s_frmFishEyeMenu.ButtonBaseClick("Pointer");
		}
		/// <summary>
		/// When called off the UI thread, it clears DropWaiting first so the cursor thread can go
		/// on. It then calls itself again through the fish-eye menu's Invoke with the same
		/// arguments, and on that pass InvokeRequired is false.
		/// </summary>
		private void DragDropSafe(string filename, Point pt)
		{
			
			if (this.InvokeRequired) {
				DropWaiting = false;
				Console.WriteLine("DragDropSafe.WaitThread");
				CV.s_frmFishEyeMenu.Invoke(new MyAction2<string, Point>(DragDropSafe),
				                           new object[] { filename, pt });
				return;
			}
			DropWaiting = false;
			Console.WriteLine("DragDropSafe.EndThread");
			
			if (File.Exists(filename)) {
				AddImg(filename,pt);
			} else {
				// A missing file shows a message owned by this form, and nothing is added.
				MessageBox.Show(this, "Download Fail: file missing or no exist");
			}
		}
		
		/// <summary>
		/// Adds a picture centred on the given point. Unlike the drop branch, it can shrink large
		/// images, and it neither snaps the shape nor records an AddShape action.
		/// </summary>
		public void AddImg(string Filename, Point StartPoistion)
		{
			Console.WriteLine("frmDrawSurfaceBaase.AddImg1");
			Point StartPoint = StartPoistion;
			if (!File.Exists(Filename))	return;
			Bitmap img = new Bitmap(Filename);
			int width = img.Width;
			int height = img.Height;
			Console.WriteLine("frmDrawSurfaceBaase.AddImg2");
			// Scales once: if either side is over two thirds of the screen area, both sides drop
			// to two thirds. Example: with a 1920 by 1080 area, a 1600 by 900 image becomes 1066
			// by 600, and the result can still be over the limit.
			if (width > Utilities.ScreenArea.Width * 2 / 3 || height > (Utilities.ScreenArea.Height * 2 / 3))
			{
				width = width * 2 / 3;
				height = height * 2 / 3;
			}
			Point EndPoint = new Point();
			Point startPt = new Point();
			// Half-extents round down on each side, so an odd size loses one pixel: a width of
			// 1067 gives a box 1066 wide.
			startPt.X = StartPoint.X - width / 2;
			startPt.Y = StartPoint.Y - height / 2;
			EndPoint.X = StartPoint.X + width / 2;
			EndPoint.Y = StartPoint.Y + height / 2;
			// The full-size bitmap is passed; only the target rectangle is scaled.
			CImage imgObj = new CImage(img, startPt, EndPoint);
			CV.DrawVar.CurrentBoard.ShapeList.Add(imgObj);
			imgObj.InitObject();
			imgObj.Selected = false;
			
			ObneVexCore.ShiftObject(imgObj);
			CV.DrawVar.CurrentBoard.ShapeList.UnSelectedAll();
			Console.WriteLine("frmDrawSurfaceBaase.AddImg3");
			
			this.InvalidateEx();
			CV.s_frmFishEyeMenu.ButtonBaseClick("Pointer");
		}

		/// <summary>
		/// Offers Copy for any data while a board is open; with no board the effect is left as it
		/// was.
		/// </summary>
		public void frmSurface_DragOver(object sender, DragEventArgs e)
		{
			if (CV.DrawVar.CurrentBoard == null)	return;
			e.Effect = DragDropEffects.Copy;
		}
		
		/// <summary>
		/// Acts only for the left button in Selection mode, on the shape under the cursor, and
		/// ignores shapes that are locked in place or clones.
		/// </summary>
		public void frmSurface_DoubleClick(object sender, MouseEventArgs e)
		{
			if (CV.DrawVar.CurrentBoard == null)	return;
			Point mousePts = e.Location;
			if (e.Button == MouseButtons.Left)
			{
				if (CV.DrawVar.MyDrawType == DrawVariable.DrawingType.Selection)
				{
						IObject s = CV.DrawVar.CurrentBoard.ShapeList.GetShape(mousePts, e.Button);
						if (s == null || s.LockInPlace || s.CloneObject)	return;
						if (s.IsMedia)
						{
							//媒體控制
						if (CV.DrawVar.CurrentBoard.EffectMode != DrawVariable.DrawingType.FilmSlide)
						{
							
							CV.DrawVar.CurrentBoard.EffectMode = DrawVariable.DrawingType.FilmSlide;
							//YouTube 
							if (s is CHttp && ((CHttp)s).IsYoutube) {
								return;
							}
							CV.s_frmEffectSurface.UpdateScreen(s);
						CV.s_frmMouseSurface.Visible = false;
						}
					}
					else if (s is CTextBox)
					{
						// The text editor opens only when it is not already showing; the shape is
						// deselected and repainted either way.
						if (!CV.s_frmTextSurface.IsShowSurface)
						{
							// 開啟文字工具
							CV.s_frmTextSurface.OpenTextShape(s as CTextBox, ObneVexCore.GetShiftValue());
							CV.s_frmTextSurface.ShowSurface();
							CV.s_frmTextSurface.RichTextBox.ImeMode = ImeMode.On;
							// A new RTF generator is created and shown at zero opacity each time
							// the editor opens.
							CV.s_frmTextSurface.RtfGenerator = new frmRTFGenerator();
							CV.s_frmTextSurface.RtfGenerator.Opacity = 0;
							CV.s_frmTextSurface.RtfGenerator.Show();
							CV.s_frmFormatter.ChangeFormatter(frmFormatter.FormatterType.Text);
							CV.s_frmFormatter.SetRichTextBox(CV.s_frmTextSurface.RichTextBox);
							CV.s_frmFormatter.ShowSurface();
						}
						s.Selected = false;
						this.InvalidateEx();
					}
					else if (s is CShape && ((CShape) s).MyShapeType == CShape.ShapeType.Table)
					{
						// Only one cell editor can exist at a time; a non-null s_frmTextBox blocks
						// another.
						if (CV.s_frmTextBox != null)	return;
						// HitGrid returns null when the point misses a cell. Otherwise its
						// dictionary supplies the Grid bounds, String and StringColor, and the
						// whole dictionary is kept in Tag.
						Dictionary<string, object> i = ((CShape) s).HitGrid(mousePts);
						if (i != null)
						{
							Rectangle Grid = (Rectangle) i["Grid"];
							string str = (string) i["String"];
							CV.s_frmTextBox = new frmTextBox();
							CV.s_frmTextBox.SetSmall();
							CV.s_frmTextBox.SetMultiline();
							CV.s_frmTextBox.Bounds = Grid;
							CV.s_frmTextBox.SetColorLabel();
							CV.s_frmTextBox.SetForeColor((Color) i["StringColor"], 200);
							CV.s_frmTextBox.Title = str;
							CV.s_frmTextBox.TMode = frmTextBox.TextBoxMode.Other;
							CV.s_frmTextBox.Tag = i;
							CV.s_frmTextBox.Show();
						}
					}
				}
			
			}
		}
		
	}
}
