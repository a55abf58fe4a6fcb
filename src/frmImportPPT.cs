/*
 * Imports a PowerPoint file into the drawing program while this small form shows progress. Showing
 * the form starts a worker thread that runs ImportPPT. ImportPPT opens the file through PowerPoint
 * interop and makes one new board per slide, using a PNG export of the slide with its shapes
 * hidden as the board background. Each text-like shape becomes a text box built from RTF taken
 * through the clipboard. Every other shape is exported as a PNG and added as a locked image. UI
 * work is marshalled to the form's thread with Invoke, and the form closes itself when the import
 * ends.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;

namespace ZenraNor
{
 public class frmImportPPT : System.Windows.Forms.Form
 {
  private System.Windows.Forms.ProgressBar progressBar1;

  /// <summary>
  /// Required designer variable.
  /// </summary>
  private System.ComponentModel.IContainer components;

  private MyAction0 MyControlDelegate;
  private FileInfo PPTFile;
  private int PageCount;
  private int PageIndex;
  /// <summary>
  /// Highest progress value shown so far; starting at -1 lets the first value, 1, through.
  /// </summary>
  private int lastv = -1;

  #region Constructor
  public frmImportPPT()
  {
   InitializeComponent();
  }
  #endregion
  #region Dispose
  /// <summary>
  /// Clean up any resources being used.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
   if (disposing)
   {
    if (components != null)
    {
     components.Dispose();
    }
   }
   base.Dispose(disposing);
  }
  #endregion
  #region Windows Form Designer generated code
  /// <summary>
  /// Required method for Designer support - do not modify
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
   this.progressBar1 = new System.Windows.Forms.ProgressBar();
   this.SuspendLayout();
   // 
   // progressBar1
   // 
   this.progressBar1.Dock = System.Windows.Forms.DockStyle.Fill;
   this.progressBar1.Location = new System.Drawing.Point(0, 0);
   this.progressBar1.Name = "progressBar1";
   this.progressBar1.Size = new System.Drawing.Size(280, 27);
   this.progressBar1.TabIndex = 0;
   // 
   // frmImportPPT
   // 
   this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
   this.ClientSize = new System.Drawing.Size(280, 27);
   this.ControlBox = false;
   this.Controls.Add(this.progressBar1);
   this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
   this.Name = "frmImportPPT";
   this.ShowIcon = false;
   this.ShowInTaskbar = false;
   this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
   this.Text = "匯入中...";
   this.ResumeLayout(false);

  }
  #endregion
  #region OnShow
  protected override void OnShown(EventArgs e)
  {
   base.OnShown(e);
   // The import starts only once the form is visible, so the Invoke calls from the worker thread
   // have a window handle to post to.
   Start();
  }
  #endregion
  #region OnClosed
  protected override void OnClosed(EventArgs e)
  {
   base.OnClosed(e);
  }
  #endregion

  #region 專案背景程序
  public frmImportPPT(FileInfo info)
  {
   // Only this constructor sets PPTFile; the parameterless one leaves it null.
   PPTFile = info;
   InitializeComponent();
  }

  /// <summary>
  /// 取得剪貼簿RTF字串
  /// </summary>
  private string MemoryRTF;
  /// <summary>
  /// Runs on the UI thread through Invoke, because the Windows Forms clipboard needs an STA thread
  /// and the worker thread started in Start is not one.
  /// </summary>
  private void CopyRtfDataFromClipboard(object obj)
  {
   try
   {
    if (this.InvokeRequired)
    {
     //Thread safe call the function
     this.Invoke(new MyAction1<object>(CopyRtfDataFromClipboard), new object[] { obj });
    }
    else
    {
     // Reset first, so a failed copy or a clipboard without RTF leaves null and the caller makes
     // no text box for the shape.
     MemoryRTF = null;
     Shape shape = (Shape)obj;
     shape.TextFrame.TextRange.Copy();
     shape.TextFrame.TextRange.PasteSpecial(
      PpPasteDataType.ppPasteRTF,
      MsoTriState.msoFalse,
      "",
      0,
      "",
      MsoTriState.msoFalse);
     if (Clipboard.GetDataObject().GetDataPresent(System.Windows.Forms.DataFormats.Rtf))
     {
      MemoryRTF = (string)Clipboard.GetDataObject().GetData(System.Windows.Forms.DataFormats.Rtf);
     }
    }
   }
   catch (Exception ex)
   {
   }
  }

  /// <summary>
  /// 初始化進度條
  /// </summary>
  /// <param name="obj"></param>
  private void ProgressBarInit(object obj)
  {
   if (this.InvokeRequired)
   {
    //Thread safe call the function
    this.Invoke(new MyAction1<object>(ProgressBarInit), new object[] { obj });
   }
   else
   {
    int v = (int)obj;
    // The argument is unused; the maximum comes from the PageCount field.
    progressBar1.Maximum = PageCount;
   }
  }

  /// <summary>
  /// 更新進度條資訊
  /// </summary>
  /// <param name="obj"></param>
  private void ProgressBarChange(object obj)
  {
   int v = (int)obj;
   // Values not above lastv are dropped before Invoke, so repeated or stale values cost no
   // cross-thread call.
   if (v <= lastv) return;
   if (this.InvokeRequired)
   {
    //Thread safe call the function
    this.Invoke(new MyAction1<object>(ProgressBarChange), new object[] { obj });
   }
   else
   {
    if (v > lastv)
    {
     lastv = v;
     progressBar1.Value = v;
     StringBuilder sb = new StringBuilder();
     sb.Append("處理中...");
     sb.Append("(" + PageIndex  + " / ");
     // PageCount is padded to two digits: page 3 of 7 shows "處理中...(3 / 07)". PageIndex is read on
     // the UI thread when this runs.
     sb.Append(string.Format("{0:00}", PageCount ));
     sb.Append(")");
      this.Text=sb.ToString();
    }
   }
  }

  /// <summary>
  /// 更新進度條結束訊息
  /// </summary>
  /// <param name="obj"></param>
  private void ProgressBarComplete(object obj)
  {
   if (this.InvokeRequired)
   {
    //Thread safe call the function
    this.Invoke(new MyAction1<object>(ProgressBarComplete), new object[] { obj });
   }
   else
   {
    Close();
   }
  }

  /// <summary>
  /// 開始進入匯入背景程序
  /// </summary>
  private void Start()
  {
   Thread thread = new Thread(() => ImportPPT(PPTFile));
   thread.Start();
  }

  /// <summary>
  /// 依原始簡報比例調整圖象大小.
  /// </summary>
  /// <param name="x"></param>
  /// <param name="y"></param>
  /// <param name="w"></param>
  /// <param name="h"></param>
  /// <returns></returns>
  public RectangleF CalcShapeSize(float x, float y, float w, float h)
  {
   RectangleF rect = RectangleF.Empty;
   // Scales positions and sizes by the same factor. x = 100 gives X = 142.222, rounded to three
   // decimals, while w = 100 gives Width = 142, rounded to a whole number.
   rect.X = (float)Math.Round(x * 1.422222222f, 3);
   rect.Y = (float)Math.Round(y * 1.422222222f, 3);
   rect.Width = (float)Math.Round(w * 1.422222222f); ;
   rect.Height = (float)Math.Round(h * 1.422222222f);
   return rect;
  }

  /// <summary>
  /// 匯入PPT檔案
  /// </summary>
  /// <param name="fileinfo"></param>
  public void ImportPPT(FileInfo fileinfo)
  {
   // Starts as the board current before import, so if the file has no slides, GotoPage at the end
   // returns to it.
   CBoard firstBoard = CV.DrawVar.CurrentBoard;
   CV.s_frmFishEyeMenu.ButtonBaseClick("Pointer");
   ApplicationClass ppApp = null;
   _Presentation ppPres = null;
   Slides ppSlides = null;
   // Each import uses its own temporary folder, named by a new GUID, for the exported PNGs.
   string RTFGeneratorTemp = Path.Combine(Path.GetTempPath(), Utilities.NewGuid()) + Path.DirectorySeparatorChar;
   MyControlDelegate = () =>
   {
    try { if (CV.s_frmTextSurface.RtfGenerator != null) { CV.s_frmTextSurface.RtfGenerator.Close(); } }
    catch { }
    finally
    {
     CV.s_frmTextSurface.RtfGenerator = null;
    }
    CV.s_frmTextSurface.RtfGenerator = new frmRTFGenerator();
    CV.s_frmTextSurface.RtfGenerator.Opacity = 0;
    CV.s_frmTextSurface.RtfGenerator.Show();
   };
   // The hidden RTF generator form is created on the UI thread before any slide is processed,
   // replacing any earlier one.
   this.Invoke(this.MyControlDelegate);
   try
   {
    //Purge residual tempolary file
    Utilities.CheckDeleteDirectory(RTFGeneratorTemp, false);

    //Create application
    ppApp = new ApplicationClass();

    //Create Presentation
    ppPres = ppApp.Presentations.Open(fileinfo.FullName,
          MsoTriState.msoTrue,
          MsoTriState.msoTriStateMixed,
          MsoTriState.msoFalse);

    ppSlides = ppPres.Slides;
    PageCount = ppSlides.Count;
    ProgressBarInit(PageCount);

    int objIndex = 0;
    string exportPath_1 = null;
    string exportPath = null;
    Image img = null;

    //Loop through Slides and export
    PageIndex = 0;
    foreach (_Slide oSlide in ppSlides)
    {
     PageIndex = PageIndex + 1;
     foreach (Shape oShape in oSlide.Shapes)
     {
      // Hiding every shape makes the slide export contain only the background.
      oShape.Visible = MsoTriState.msoFalse;
     }
     exportPath_1 = RTFGeneratorTemp + "ParentBackground" + PageIndex + ".png";
     // The export is sized to the slide's PageSetup width and height, truncated to integers.
     oSlide.Export(exportPath_1, "png", (int)ppPres.PageSetup.SlideWidth, (int)(ppPres.PageSetup.SlideHeight));
     foreach (Shape oShape in oSlide.Shapes)
     {
      oShape.Visible = MsoTriState.msoTrue;
     }
     img = Image.FromFile(exportPath_1);
     ProgressBarChange(PageIndex);

     // Shapes below are added to CV.DrawVar.CurrentBoard, not to board, after ChangePage.
     CBoard board = CV.DrawVar.NewPage(false);
     board.BgStyle = CBoard.BackgroundStyle.Custom;
     board.BgBitmap = (Bitmap)img;
     board.WBMode = true;
     CV.s_frmFishEyeMenu.ChangePage(true);
     if (PageIndex == 1) firstBoard = board;

     foreach (Shape oShape in oSlide.Shapes)
     {
      MyAction0 MyDelegate = null;
      objIndex++;
      exportPath = null;
      exportPath_1 = null;
      Rectangle rect = Rectangle.Ceiling(CalcShapeSize(oShape.Left, oShape.Top, oShape.Width, oShape.Height));
      float rotate = oShape.Rotation;
      string rtf = null;
      // Text boxes, placeholders and auto shapes are imported as RTF text; every other shape type
      // is exported as an image.
      if (oShape.Type == MsoShapeType.msoTextBox || oShape.Type == MsoShapeType.msoPlaceholder ||
       oShape.Type == MsoShapeType.msoAutoShape)
      {
       CopyRtfDataFromClipboard(oShape);
       rtf = MemoryRTF;
      }
      else
      {
       Int32 w = rect.Width;
       Int32 h = rect.Height;

       try
       {
        // The first pass exports at the target size and reads back the size the PNG really has. If
        // that is smaller, the second pass enlarges the request. For example, with rect.Width 200
        // and a read-back width of 160, the second pass asks for 200*200/160 = 250, using integer
        // division.
        for (Int32 i = 0; i < 2; i++)
        {
         if (w < rect.Width)
          w = (int)Math.Ceiling((double)(rect.Width * rect.Width / w * 1));
         if (h < rect.Height)
          h = (int)Math.Ceiling((double)(rect.Height * rect.Height / h * 1));
         exportPath = RTFGeneratorTemp + "test" + objIndex + ".png";
         oShape.Export(exportPath, PpShapeFormat.ppShapeFormatPNG, w, h,
          PpExportMode.ppScaleXY);
         if (i < 1)
         {
          Image imgTmp = Image.FromFile(exportPath);
          w = imgTmp.Width;
          h = imgTmp.Height;
          imgTmp.Dispose();
         }
        }
       }
       catch (Exception ex)
       {
        // A failed export leaves exportPath null, so no image is added for this shape.
        exportPath = null;
       }
      }
      IObject obj;
      if (exportPath != null)
      {
       img = Image.FromFile(exportPath);
       obj = new CImage((Bitmap)img, rect.Location, new Point(rect.Right, rect.Bottom));
       obj.Rotation = rotate;
       obj.LockInPlace = true;
       CV.DrawVar.CurrentBoard.ShapeList.Add(obj);
      }

      if (rtf != null)
      {
       MyDelegate = () =>
        {
         CV.s_frmTextSurface.Location = new System.Drawing.Point(0, 0);
         CV.s_frmTextSurface.NewTextShape();
         CV.s_frmTextSurface.AutoResizeText = false;
         CV.s_frmTextSurface.Size = new Size(rect.Width, rect.Height + 30);
         // A fixed escaped byte sequence is stripped from the RTF before it is loaded.
         rtf = rtf.Replace(@"\'bc\'d0\'b7\'a2\'c5\'e9", "");
         CV.s_frmTextSurface.RichTextBox.Rtf = rtf;
         CTextBox obj1 = (CTextBox)CV.s_frmTextSurface.GetTextShape();
         if (obj1 != null)
         {
          obj1.AutoSize = false;
          obj1.Bound = new System.Drawing.Rectangle(rect.Location, obj1.Bound.Size);
          obj1.Rotation = rotate;
          obj1.LockInPlace = true;
          CV.DrawVar.CurrentBoard.ShapeList.UnSelectedAll();
          // The text shape is added to the board only when the text surface reports it as new.
          if (CV.s_frmTextSurface.IsNew)
           CV.DrawVar.CurrentBoard.ShapeList.Add(obj1);
         }
        };
       this.MyControlDelegate = MyDelegate;
       this.Invoke(this.MyControlDelegate);
      }
     }
     CV.s_frmDrawSurface.InvalidateEx();
    }
   }
   catch (Exception ex)
   {
    MessageBox.Show(ex.ToString());
   }
   finally
   {
    //Clean up
    ppSlides = null;
    // If Open failed, ppPres is null and the exception from Close is swallowed; the same holds for
    // ppApp below.
    try
    {
     ppPres.Close();
     Marshal.ReleaseComObject(ppPres);
    }
    catch (Exception exx) { }
    finally
    {
     // Forcing a collection after ReleaseComObject lets any remaining references to the PowerPoint
     // objects be freed.
     GC.Collect();
    }

    try
    {
     ppApp.Quit();
     Marshal.ReleaseComObject(ppApp);
    }
    catch (Exception exx) { }
    finally
    {
     GC.Collect();
    }
   }
   MyControlDelegate = () =>
   {
    try
    {
     CV.s_frmTextSurface.RtfGenerator.Close();
    }
    catch
    {
    }
    finally
    {
     CV.s_frmTextSurface.RtfGenerator = null;
    }
   };
   // The hidden RTF generator is closed on the UI thread, then the progress form closes itself.
   this.Invoke(this.MyControlDelegate);
   ProgressBarComplete(0);
   // Goes back to the first imported board, or to the original board if no slide was imported.
   CV.DrawVar.GotoPage(firstBoard);
  }
  #endregion

 }
}
