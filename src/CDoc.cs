/*
 * Shows a multi-page document (PowerPoint, PDF, Word or Excel) as page pictures inside a movable
 * rectangle on the drawing surface. It can also switch to full screen, where every page gets its
 * own note board. The constructor picks the document type from the file extension and starts
 * ExtractDocument. That method runs two background threads: one animates a loading spinner, and
 * the other turns pages into image files through Office printing, Ghostscript or PowerPoint
 * export, filling PageView. Draw paints the current page and a control bar. HitTest turns clicks
 * on that bar into HandlePoint codes, and DoMethod turns those codes into paging, saving or Play.
 * Play and Stop enter and leave full screen. On leaving, each page's board ink is rendered into
 * PageBitmap and later drawn over that page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Core = Microsoft.Office.Core;
using xls = Microsoft.Office.Interop.Excel;
using ppt = Microsoft.Office.Interop.PowerPoint;
using word = Microsoft.Office.Interop.Word;
using ZenraNor.zhtw;



namespace ZenraNor
{
    [Serializable]
    public partial class CDoc : IObject, ICloneable
    {
        /// <summary>
        /// Document kind, chosen once in the constructor from the lower-cased extension. None (0)
        /// is the default and stays when the file is missing or the extension matches none of the
        /// checks.
        /// </summary>
        public enum DocumentType
        {

            None = 0,
            PPT = 1,
            PDF = 2,
            Doc = 3,
            Excel = 4
        };


        /// <summary>
        /// Current spinner frame, kept in the range 1 to 11. The loading thread advances it and
        /// Draw picks source column (SpinnerCount - 1) * 48 from the spinner strip. Because the
        /// field is not serialized, a clone starts with 0 here until the loading thread runs.
        /// </summary>
        [NonSerialized]
        private int SpinnerCount = 1;
        /// <summary>
        /// Screen pixels per PowerPoint slide point. InitPPTParameter recomputes it from the slide
        /// and screen sizes, and InitPPTShape and RestorePPTShape use it to convert in both
        /// directions.
        /// </summary>
        [NonSerialized]
        private double m_scalePosition = 1.4222222222222223d;
        /// <summary>
        /// Screen offset of the slide's top-left corner after InitPPTParameter has centred the
        /// slide. It is added when mapping slide points to screen and subtracted when mapping back.
        /// </summary>
        [NonSerialized]
        private Point m_slidePosition = Point.Empty;

        private DocumentType m_DocumentMode;
        private string m_DocumentPath;
        /// <summary>
        /// Folder whose Board1, Board2 and further subfolders LoadBoard assigns to the page boards,
        /// one subfolder per page number.
        /// </summary>
        [NonSerialized]
        private string m_OpenBoardPath;

        /// <summary>
        /// Script line marker, starting at -1.
        /// </summary>
        private int m_ExecScriptLine = -1;
        private bool m_LinkCorner = true;
        private float m_alphavalue = 1.0f;
        /// <summary>
        /// Handle being dragged, or -1 while no resize is in progress.
        /// </summary>
        private int m_ResizePoint = -1;
        private Rectangle m_firstBound = Rectangle.Empty;
        private Rectangle m_beforeBound = Rectangle.Empty;

        /// <summary>
        /// One note board per page, built lazily by LoadBoard on the first full-screen entry. Index
        /// i holds the board for page i + 1. The list is not serialized, so a clone rebuilds it
        /// when played.
        /// </summary>
        [NonSerialized]
        private List<CBoard> m_BoardList;
        /// <summary>
        /// Page pictures, indexed by PageIndex - 1. For PDF, Word and Excel, slots are added as
        /// null placeholders and filled as the rendered files appear on disk. For PowerPoint,
        /// pictures are appended directly in slide order.
        /// </summary>
        private List<Bitmap> m_PageView;
        /// <summary>
        /// Per-page ink overlay, the same length as PageView. PDF_Free and PPT_Free render each
        /// board that has shapes into it, and Draw paints it over the page picture in the same
        /// rectangle. A null entry means that page has no ink.
        /// </summary>
        private List<Bitmap> m_PageBitmap;

        /// <summary>
        /// Current page, 1-based. Draw and DoMethod clamp it to at least 1, and DoMethod also
        /// clamps it to at most PageCount.
        /// </summary>
        private int m_PageIndex;
        private int m_PageCount;
        /// <summary>
        /// Page counter window, created by PDF_Load or PPT_Load and closed and cleared by the
        /// matching free method.
        /// </summary>
        [NonSerialized]
        public frmDoc ControlBar;
        /// <summary>
        /// Scroll window, shown only for PDF, Word and Excel full-screen viewing. PPT_Load never
        /// creates it.
        /// </summary>
        [NonSerialized]
        public frmDocScrollBar ScrollBar;


        /// <summary>
        /// True while pages are still being produced. Draw then shows the spinner instead of the
        /// page, except for a single-page document at page 1. The worker thread clears it about
        /// five seconds after starting the print or conversion, or in its finally block. The
        /// loading thread clears it after 60 ticks.
        /// </summary>
        [NonSerialized]
        private bool IsLoading;
        /// <summary>
        /// Expected image file path for each page, in the same order as PageView. It is filled only
        /// on the PDF, Word and Excel paths, where both the worker's poll loop and Draw load a page
        /// from here when its slot is still null.
        /// </summary>
        [NonSerialized]
        private List<string> FileList;

        /// <summary>
        /// Set by the conversion thread on any failure, or when a presentation has no slides. After
        /// the conversion branch, a set flag removes this object from the current board and shows
        /// an error box.
        /// </summary>
        [NonSerialized]
        public bool IsError;

        /// <summary>
        /// Bar images are created lazily on the first Draw and repositioned on every Draw to follow
        /// the object's bottom edge.
        /// </summary>
        [NonSerialized]
        public DrawButton LeftBar;
        [NonSerialized]
        public DrawButton RightBar;
        [NonSerialized]
        public DrawButton CenterBar;

        /// <summary>
        /// Bar buttons, also created on the first Draw. HitTest and HitStatus treat a non-null
        /// btn_prev as the sign that the bar exists, then use btn_next without a null check.
        /// btn_save exists only for PowerPoint documents.
        /// </summary>
        [NonSerialized]
        public DrawButton btn_prev;
        [NonSerialized]
        public DrawButton btn_next;
        [NonSerialized]
        public DrawButton btn_fullscreen;
        [NonSerialized]
        public DrawButton btn_save;


        /// <summary>
        /// PowerPoint instance used for the full-screen slide show. Play creates it and attaches
        /// the begin, next-slide and end events, and PPT_Free quits it when not in slide-show mode.
        /// </summary>
        [NonSerialized]
        private ppt.ApplicationClass pptApp = null;
        /// <summary>
        /// Presentation driving full-screen mode. It is either opened by Play or taken from the
        /// already active show, and every page step and shape mapping reads its SlideShowWindow.
        /// </summary>
        [NonSerialized]
        private ppt._Presentation pptPres = null;
        /// <summary>
        /// Window returned when Play starts the slide show itself.
        /// </summary>
        [NonSerialized]
        private ppt.SlideShowWindow pptWindow = null;
        /// <summary>
        /// Tick count at construction. DoMethod ignores full-screen requests for the first 3000 ms,
        /// so a click during creation cannot start Play.
        /// </summary>
        [NonSerialized]
        private int clickTick;

        /// <summary>
        /// Raw bytes of the document file, filled by SaveToMemoryStream. Unlike the page images,
        /// this field is serialized, so the document can be written back out with
        /// MemoryStreamToDisk.
        /// </summary>
        private MemoryStream m_MovieStream;
        private String m_Data = "";

        private Point m_ShiftPoint;
        [NonSerialized]
        private float m_beforeRotation;
        private bool m_Clone;
        private bool m_IsEraser;

        /// <summary>
        /// Eraser rectangles, created on first read by ErasePath.
        /// </summary>
        private List<EraseRectangle> m_ErasePath;

        //for LinkFunction
        private string m_LinkFunc;

        //for cui or other uiobject
        private string m_Name;
        private bool m_IsMedia;

        private string m_ID;
        private bool m_IsReadonly;
        private bool m_IsRunning;


        /// <summary>
        /// Magnetic attachment flag and the object this one is attached to.
        /// </summary>
        private bool m_Magnetic;
        private IObject m_MagneticParent;

        private string m_RecoverPath;

        [NonSerialized]
        private string m_SourceFile;

        //for PowerPoint
        private bool m_IsFlick;

        //for LinkExam
        private string m_LinkExam;
        private string m_LinkExamConfig_Answer;
        private bool m_LinkExamConfig_ShowButton;
        private bool m_LinkExamConfig_ShowGraphic;

        //for Button Effect
        [NonSerialized]
        private ButtonEffectType m_ButtonEffect;


        // for audio
        private string m_LinkSound;

        // for change board page
        private string m_LinkPage;

        // for superscript
        private string m_LinkScript;

        private bool m_Link;

        //for default
        private bool m_Delete;
        private Point m_Start;
        private Point m_End;
        private bool m_IsSelected;
        private bool m_ShowBorder;
        private float m_currentRotation;
        private float m_originalRotation;
        private float m_startingRotation;
        private bool m_Locked;
        private bool m_LockInRotate;
        private bool m_LockWithoutIcon;

        /// <summary>
        /// Script interpreter state, created on first access through pv and not serialized, so each
        /// clone gets a fresh one.
        /// </summary>
        [NonSerialized]
        private CParserVars m_parserVars;
        private bool m_ShowIcon;

        private bool m_Permanent;

        //for state
        [NonSerialized]
        private Dictionary<string, CObjectAttr> m_states;

        private string m_ActionCommand;
        [NonSerialized]
        private bool m_FreeRatio;
        public DocumentType DocumentMode
        {
            get { return this.m_DocumentMode; }
            set { this.m_DocumentMode = value; }
        }
        public string DocumentPath
        {
            get { return this.m_DocumentPath; }
            set { this.m_DocumentPath = value; }
        }
        public string OpenBoardPath
        {
            get { return this.m_OpenBoardPath; }
            set { this.m_OpenBoardPath = value; }
        }
        public List<CBoard> BoardList
        {
            get { return this.m_BoardList; }
            set { this.m_BoardList = value; }
        }
        public List<Bitmap> PageView
        {
            get { return this.m_PageView; }
            set { this.m_PageView = value; }
        }
        public List<Bitmap> PageBitmap
        {
            get { return this.m_PageBitmap; }
            set { this.m_PageBitmap = value; }
        }
        /// <summary>
        /// Returns the picture for PageIndex, falling back to the first page while that slot is
        /// still null. PageIndex must be between 1 and PageView.Count, otherwise the list indexer
        /// throws.
        /// </summary>
        public Bitmap CurrentBitmap
        {
            get
            {
                Bitmap bg = PageView[PageIndex - 1];
                if (bg == null)
                {
                    bg = PageView[0];
                }
                return bg;
            }
        }
        public int PageIndex
        {
            get { return this.m_PageIndex; }
            set { this.m_PageIndex = value; }
        }
        public int PageCount
        {
            get { return this.m_PageCount; }
            set { this.m_PageCount = value; }
        }




        /// <summary>
        /// Records the creation tick and sets empty page lists before anything else, because Draw
        /// and DoMethod read these lists and can run before any page exists. Start and end are
        /// opposite corners; Bound normalises them.
        /// </summary>
        public CDoc(string doc, Point start, Point end)
        {
            clickTick = Environment.TickCount;
            DocumentPath = doc;
            PageView = new List<Bitmap>();
            PageBitmap = new List<Bitmap>();
            m_Start = start;
            m_End = end;
            // A missing file leaves the mode as None and starts no conversion, so Draw shows only
            // the placeholder background and the bar.
            if (File.Exists(doc))
            {
                // The extension is lower-cased before comparison, so "Report.PDF" gives ".pdf" and
                // selects PDF.
                string extendFileName = Path.GetExtension(doc);
                extendFileName = extendFileName.ToLower();
                if (extendFileName != null && extendFileName.Length > 0)
                {
                    if (extendFileName.Equals(".ppt") || extendFileName.Equals(".pptx"))
                    {
                        DocumentMode = DocumentType.PPT;
                    }
                    // This check is a separate if, so a PowerPoint extension also falls through
                    // the Word, Excel and PDF tests. None of them match, so the PPT choice stands.
                    if (extendFileName.Equals(".doc") || extendFileName.Equals(".docx"))
                    {
                        DocumentMode = DocumentType.Doc;
                    }
                    else
                        if (extendFileName.Equals(".xls") || extendFileName.Equals(".xlsx"))
                        {
                            DocumentMode = DocumentType.Excel;
                        }
                        else
                            if (extendFileName.Equals(".pdf"))
                            {
                                DocumentMode = DocumentType.PDF;
                            }
                }

                // Conversion runs on background threads and the constructor returns at once. Pages
                // arrive in PageView later, and Draw shows the spinner meanwhile.
                ExtractDocument(this.DocumentPath);
            }
        }

        /// <summary>
        /// Acts on a HandlePoint code from HitTest, passed in through HitFunction. Codes other than
        /// the four bar buttons are ignored.
        /// </summary>
        public void DoMethod(int hp)
        {
            // In full screen a document without any page picture ignores every button.
            if (CV.ProjectVar.IsFullScreen)
            {
                if (PageView.Count <= 0)
                {
                    return;
                }
            }
            HandlePoint hp1 = (HandlePoint)hp;
            if (hp1 == HandlePoint.NextButton)
            {
                // Moves forward and clamps to the last page. For example, with PageCount 3 and
                // PageIndex 3, the index becomes 4 and is set back to 3, then the surface
                // repaints.
                PageIndex++;
                if (PageIndex > PageCount)
                {
                    PageIndex = PageCount;
                }
                CV.s_frmDrawSurface.InvalidateEx();
                return;
            }
            if (hp1 == HandlePoint.PrevButton)
            {
                // Moves back and clamps to page 1.
                PageIndex--;
                if (PageIndex < 1)
                {
                    PageIndex = 1;
                }
                CV.s_frmDrawSurface.InvalidateEx();
                return;
            }
            if (hp1 == HandlePoint.SaveButton)
            {
                PPT_Save();
                return;
            }
            if (hp1 == HandlePoint.FullScreenButton)
            {
                // For PDF, Word and Excel, full screen waits until the first page picture has
                // loaded, since PDF_Free later sizes overlays from PageView[0].
                if (DocumentMode == DocumentType.PDF || DocumentMode == DocumentType.Doc || DocumentMode == DocumentType.Excel)
                {
                    if (PageView[0] == null)
                        return;
                }

                // Refuses full screen during the first three seconds after construction. A
                // document created at tick 10000 only responds from tick 13000.
                if (Environment.TickCount - clickTick < 3000)
                    return;

                this.Play();
                CV.s_frmDrawSurface.InvalidateEx();
                return;
            }
        }

        /// <summary>
        /// When the Ghostscript folder on C: is absent and an install folder is configured, unzips
        /// gs\gs.zip from the install folder into C:\ with an empty password. The PDF path then
        /// finds gswin32c.exe under C:\gs\gs8.54\bin. Any failure is swallowed and the PDF
        /// conversion simply fails later.
        /// </summary>
        public void CheckGhostScript()
        {
            if (!Directory.Exists(@"C:\\gs"))
            {
                if (CV.RuntimeVar.InstallDir != null && CV.RuntimeVar.InstallDir.Length > 0)
                {
                    String selfFolder = null;
                    try
                    {
                        if (File.Exists(CV.RuntimeVar.InstallDir + "\\gs\\gs.zip"))
                        {
                            selfFolder = CV.RuntimeVar.InstallDir + "\\gs\\gs.zip";
                        }
                        if (selfFolder != null)
                        {
                            CZip zip = new CZip();
                            zip.ZipFilePath = selfFolder;
                            zip.Password = "";
                            zip.OutputPath = "C:\\";
                            zip.ExecUnZip();
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Starts the spinner thread and the conversion thread together. Both share IsLoading,
        /// PageView, PageBitmap, FileList, PageIndex and PageCount with the UI thread without
        /// locks. FileList is recreated here and then filled by the conversion thread.
        /// </summary>
        private void ExtractDocument(string filename)
        {
            Thread thread_loading, thread_play;
            IsLoading = true;
            FileList = new List<string>();

            // Repaints the surface every 333 ms so the spinner animates. It stops when IsLoading
            // is cleared, when the application is closing, or after 60 counted ticks (about 20 s),
            // whichever comes first.
            thread_loading = new Thread(new ThreadStart(delegate
            {
                try
                {
                    int count = 0;
                    while (IsLoading)
                    {
                        if (CV.ProjectVar.IsClose)
                        {
                            break;
                        }
                        // A single-page document at page 1 shows no spinner, so the tick counter
                        // and repaint are skipped. The loop then only waits for IsLoading to clear
                        // or for the application to close.
                        if (PageCount == 1 && PageIndex == 1)
                        {
                        }
                        else
                        {
                            // The 60th counted tick clears IsLoading itself, so the spinner never
                            // runs longer than about 60 × 333 ms ≈ 20 s even if the conversion
                            // hangs.
                            if (++count > 60)
                            {
                                IsLoading = false;
                            }
                            // Frames run 2, 3 … 11. When the counter would reach 12 it wraps back
                            // to 1.
                            if (++SpinnerCount % 12 == 0)
                            {
                                SpinnerCount = 1;
                            }
                            CV.s_frmDrawSurface.InvalidateEx();
                        }
                        Thread.Sleep(333);
                    }
                    // Final repaint, so the page or placeholder replaces the spinner.
                    CV.s_frmDrawSurface.InvalidateEx();
                }
                catch (Exception e)
                {
                    IsLoading = false;
                    Console.WriteLine(e.ToString());
                }
                
            }));

            // Converts pages according to DocumentMode. After the branch, it removes this object
            // and reports an error if IsError was set.
            thread_play = new Thread(new ThreadStart(delegate
            {
                Thread.Sleep(100);
                if (DocumentMode == DocumentType.Excel)
                {
                    // Excel pages are produced by printing the workbook to a capture printer. A
                    // Ghostscript response file points the output at PNG files, and the thread
                    // then polls for those files.
                    xls.ApplicationClass app = null;
                    xls.Workbook book = null;
                    xls.Worksheet sheet = null;

                    // Type.Missing stands for every optional COM argument left at its default.
                    object o = System.Type.Missing;
                    object printToFile = false;
                    // Printer that PrintOut sends the workbook to, without printing to a file.
                    object printer = "NXPrinter Capture";

                    try
                    {
                        app = new xls.ApplicationClass();
                        book = app.Workbooks.Open(filename,
                            Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing);
                        PageIndex = 1;
                        // One page image is expected per worksheet, so PageCount is the worksheet
                        // count.
                        PageCount = book.Worksheets.Count;

                        // Options for the response file: 24-bit PNG output at 150 dpi, batch mode
                        // with no pauses, text antialiasing at 4 bits, and an output pattern that
                        // is filled in below.
                        StringBuilder sb = new StringBuilder();
                        sb.Append(" -sDEVICE=png16m" + Environment.NewLine);
                        sb.Append(" -r150" + Environment.NewLine);
                        sb.Append(" -dBATCH" + Environment.NewLine);
                        sb.Append(" -dNOPAUSE" + Environment.NewLine);
                        sb.Append(" -dTextAlphaBits=4" + Environment.NewLine);
                        sb.Append(" -sOutputFile=\"$rspfile\"" + Environment.NewLine);

                        // The response file is rewritten before each print, so its output pattern
                        // always points at this run's new temp folder.
                        string filename_rsp = CV.RuntimeVar.ObneVexData + "\\" + "ObneVexPrinter\\NXPrinter" + "\\gs\\" + "pdfwrite.rsp";
                        // Collapses doubled backslashes, for example when the data folder path
                        // already ends in a backslash.
                        filename_rsp = filename_rsp.Replace("\\\\", "\\");
                        // The tick count makes the folder name distinct for each run, for example
                        // "xls12345678" under the temp path.
                        string filename_outfolder = CV.RuntimeVar.SystemTempPath + "\\" + "xls" + Environment.TickCount;
                        string filename_output = filename_outfolder + "\\" + "filex-%d.png";
                        filename_output = filename_output.Replace("\\\\", "\\");
                        // Puts the page pattern into the option text; Ghostscript replaces %d in
                        // the pattern with the page number.
                        String contents = sb.ToString().Replace("$rspfile", filename_output);

                        //create the profile...
                        try
                        {
                            // Prepares the output folder. A failure is ignored, and the print
                            // still goes ahead.
                            Utilities.CheckDeleteDirectory(filename_outfolder, true);
                        }
                        catch
                        {
                        }
                        // Overwrites the response file (append false) in the system's default ANSI
                        // encoding.
                        StreamWriter sw = new StreamWriter(filename_rsp, false, Encoding.Default);
                        sw.Write(contents);
                        sw.Close();

                        // Adds null placeholders so every page index exists before any picture
                        // arrives. FileList gets the matching 1-based names, such as filex-1.png
                        // and filex-2.png for a two-sheet book.
                        for (int i = 0; i < PageCount; i++)
                        {
                            PageView.Add(null);
                            PageBitmap.Add(null);
                            FileList.Add(filename_output.Replace("%d", "" + (i + 1)));
                        }
                        // Prints sheets PageIndex (1) through PageCount to the named printer.
                        book.PrintOut(
                            PageIndex, /* from */
                            PageCount, /* to */
                            o, /* copies */
                            o, /* preview */
                            printer,/* activePrinter */
                            printToFile, /* printToFile */
                            o,/* collate */
                            o /* prToFileName */);

                        // Gives the printer five seconds, then clears IsLoading. From then on Draw
                        // shows pages that have loaded and the placeholder for the rest.
                        Thread.Sleep(5000);
                        IsLoading = false;

                        // Polls for the page files at most 59 times, one second apart, which is
                        // roughly a minute. Each pass loads any file that now exists. OK counts
                        // only slots that were already filled when the pass reached them, so a
                        // page loaded in one pass is counted in the next. For example, three files
                        // present at the first pass are all loaded then (OK 0), and the second
                        // pass counts 3 and stops.
                        int count = 0;
                        while ((++count) < 60)
                        {
                            if (CV.ProjectVar.IsClose)
                            {
                                break;
                            }
                            int OK = 0;
                            for (int i = 0; i < PageCount; i++)
                            {
                                Bitmap bm = PageView[i];
                                if (bm == null)
                                {
                                    // A file still being written can fail to open. The error is
                                    // swallowed and that page is retried on the next pass.
                                    try
                                    {
                                        if (File.Exists(FileList[i]))
                                        {
                                            bm = new Bitmap(FileList[i]);
                                            PageView[i] = bm;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                {
                                    OK++;
                                }
                            }
                            if (OK == PageCount)
                            {
                                Console.WriteLine("PageOK");
                                break;
                            }
                            Thread.Sleep(1000);
                        }
                    }
                    catch (Exception e)
                    {
                        // Any COM or file failure ends the Excel conversion. IsError then removes
                        // the object after the branch.
                        IsError = true;
                        Console.WriteLine(e.ToString());
                    }
                    finally
                    {
                        // IsLoading is cleared again in case an exception skipped the earlier
                        // clear.
                        IsLoading = false;
                        try
                        {
                            // Finalizers are flushed before the COM objects are released. The book
                            // is closed without saving before Excel quits; if Open failed, book is
                            // null and the resulting exception is swallowed.
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                            if (sheet != null)
                            {
                                Marshal.FinalReleaseComObject(sheet);
                            }
                            book.Close(false, Type.Missing, Type.Missing);
                            Marshal.FinalReleaseComObject(book);
                            app.Quit();
                            Marshal.FinalReleaseComObject(app);
                        }
                        catch
                        {
                        }
                    }
                }
                // Word pages also go through the capture printer, but the page count comes from
                // Word's own pagination.
                if (DocumentMode == DocumentType.Doc)
                {
                    word.ApplicationClass app = null;
                    word.Application wordApp = null;
                    word.Document wordDoc = null;
                    object oFile = filename;
                    object oMissing = System.Type.Missing;
                    object oTrue = true;
                    object oFalse = false;
                    object oDoNotSaveChanges = word.WdSaveOptions.wdDoNotSaveChanges;

                    try
                    {
                        app = new word.ApplicationClass();
                        wordApp = app.Application;
                        wordDoc = wordApp.Documents.Open(ref oFile, ref oMissing,
                            ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                            ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                            ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                            ref oMissing, ref oMissing);
                        // The active printer must be set before PrintOutOld, which prints to the
                        // current active printer.
                        wordApp.ActivePrinter = "NXPrinter Capture";
                        word.Selection seletion = wordApp.Selection;
                        // Reads the document's total page count through the selection's
                        // wdNumberOfPagesInDocument information.
                        int pageCount = (int)seletion.get_Information(word.WdInformation.wdNumberOfPagesInDocument);
                        PageIndex = 1;
                        PageCount = pageCount;

                        StringBuilder sb = new StringBuilder();
                        sb.Append(" -sDEVICE=png16m" + Environment.NewLine);
                        sb.Append(" -r150" + Environment.NewLine);
                        sb.Append(" -dBATCH" + Environment.NewLine);
                        sb.Append(" -dNOPAUSE" + Environment.NewLine);
                        sb.Append(" -dTextAlphaBits=4" + Environment.NewLine);
                        sb.Append(" -sOutputFile=\"$rspfile\"" + Environment.NewLine);

                        string filename_rsp = CV.RuntimeVar.ObneVexData + "\\" + "ObneVexPrinter\\NXPrinter" + "\\gs\\" + "pdfwrite.rsp";
                        filename_rsp = filename_rsp.Replace("\\\\", "\\");
                        // Same pattern as the Excel path, but the temp folder is prefixed "doc"
                        // instead of "xls".
                        string filename_outfolder = CV.RuntimeVar.SystemTempPath + "\\" + "doc" + Environment.TickCount;
                        string filename_output = filename_outfolder + "\\" + "filex-%d.png";
                        filename_output = filename_output.Replace("\\\\", "\\");
                        String contents = sb.ToString().Replace("$rspfile", filename_output);

                        //create the profile...
                        try
                        {
                            Utilities.CheckDeleteDirectory(filename_outfolder, true);
                        }
                        catch
                        {
                        }
                        StreamWriter sw = new StreamWriter(filename_rsp, false, Encoding.Default);
                        sw.Write(contents);
                        sw.Close();
                        // Null placeholders and expected file names, one per Word page, as in the
                        // Excel path.
                        for (int i = 0; i < PageCount; i++)
                        {
                            PageView.Add(null);
                            PageBitmap.Add(null);
                            FileList.Add(filename_output.Replace("%d", "" + (i + 1)));
                        }
                        // Background is true, so Word returns before the job finishes. The finally
                        // block waits for background printing to end before quitting Word.
                        wordDoc.PrintOutOld(
                            ref oTrue, /*Background*/
                            ref oFalse, /*Append*/
                            ref oMissing, /*Range*/
                            ref oMissing, /*OutputFileName*/
                            ref oMissing, /*From*/
                            ref oMissing, /*To*/
                            ref oMissing,  /*Item*/
                            ref oMissing,  /*Copies*/
                            ref oMissing, /*Pages*/
                            ref oMissing, /*PageType*/
                            ref oFalse, /*PrintToFile*/
                            ref oMissing, /*Collate*/
                            ref oMissing, /*ActivePrinterMacGX*/
                            ref oMissing);/*ManualDuplexPrint*/

                        // Five-second head start before pages are shown, as in the Excel path.
                        Thread.Sleep(5000);

                        IsLoading = false;

                        // Same one-second poll as the Excel path, capped at 59 passes.
                        int count = 0;
                        while ((++count) < 60)
                        {
                            if (CV.ProjectVar.IsClose)
                            {
                                break;
                            }
                            int OK = 0;
                            for (int i = 0; i < PageCount; i++)
                            {
                                Bitmap bm = PageView[i];
                                if (bm == null)
                                {
                                    try
                                    {
                                        if (File.Exists(FileList[i]))
                                        {
                                            bm = new Bitmap(FileList[i]);
                                            PageView[i] = bm;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                {
                                    OK++;
                                }
                            }
                            if (OK == PageCount)
                            {
                                Console.WriteLine("PageOK");
                                break;
                            }
                            Thread.Sleep(1000);
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure marks the conversion as failed for the check after the
                        // branch.
                        IsError = true;
                        Console.WriteLine(e.ToString());
                    }
                    finally
                    {
                        IsLoading = false;
                        try
                        {
                            // Closes without saving, then polls BackgroundPrintingStatus every 250
                            // ms until it reaches 0, then quits Word. Any exception, such as
                            // wordDoc being null after a failed Open, is swallowed.
                            wordDoc.Close(ref oDoNotSaveChanges,
                            ref oMissing, ref oMissing);
                            while (wordApp.BackgroundPrintingStatus > 0)
                            {
                                Thread.Sleep(250);
                            }
                            wordApp.Quit(ref oMissing, ref oMissing, ref oMissing);
                        }
                        catch
                        {
                        }
                    }
                }
                else
                    if (DocumentMode == DocumentType.PDF)
                    {
                        // Ends any gswin32c process still running before a new conversion starts,
                        // then makes sure Ghostscript is unpacked.
                        Utilities.KillProce("gswin32c");
                        CheckGhostScript();
                        try
                        {
                            // Fixed location that CheckGhostScript's archive is expected to
                            // produce.
                            string GhostScript_exe = "C:\\gs\\gs8.54\\bin\\gswin32c.exe";
                            string pageFolder = CV.RuntimeVar.SystemTempPath + "\\" + "pdf" + Environment.TickCount;
                            Utilities.CheckDeleteDirectory(pageFolder, false);
                            // Ghostscript writes pdf1.jpg, pdf2.jpg and so on into a folder that
                            // is new for each run.
                            string imagePages = pageFolder + "\\" + "pdf%d.jpg";
                            // The page count comes from the PDF itself and bounds both the
                            // Ghostscript page range and the placeholder list.
                            int PdfPageCount = Utilities.GetPDFPageCount(filename);
                            // Quiet batch run with SAFER file access, rendering every page to JPEG
                            // at 150 dpi with 4-bit text and graphics antialiasing. For a
                            // four-page file it passes -dFirstPage=1 -dLastPage=4 and writes
                            // pdf1.jpg to pdf4.jpg. The trailing -c quit ends the interpreter.
                            string gsexec_args = "-q" +
                                " -dBATCH" +
                                " -dMaxBitmap=500000000 " +
                                " -dNOPAUSE" +
                                " -dSAFER" +
                                " -sDEVICE=jpeg" +
                                " -r150" +
                                " -dTextAlphaBits=4" +
                                " -dGraphics16Bits=4" +
                                " -dFirstPage=1" +
                                " -dLastPage=" + PdfPageCount +
                                " -sOutputFile=\"" +
                                imagePages +
                                "\" \"" + filename + "\"" +
                                " -c quit";
                            PageIndex = 1;
                            PageCount = PdfPageCount;
                            // Placeholders and expected JPEG paths, one per PDF page, in page
                            // order.
                            for (int i = 0; i < PageCount; i++)
                            {
                                PageView.Add(null);
                                PageBitmap.Add(null);
                                FileList.Add(imagePages.Replace("%d", "" + (i + 1)));
                            }
                            // Runs Ghostscript hidden and without a console window.
                            ProcessStartInfo startInfo = new ProcessStartInfo();
                            startInfo.CreateNoWindow = true;
                            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                            startInfo.Arguments = gsexec_args;
                            startInfo.FileName = "\"" + GhostScript_exe + "\"";
                            Process process = new Process();
                            process.StartInfo = startInfo;
                            process.Start();
                            // Waits at most three seconds. Ghostscript may keep writing after
                            // that, and the poll loop below picks up the later pages.
                            process.WaitForExit(3000);
                            IsLoading = false;

                            // Same polling scheme as the Office paths.
                            int count = 0;
                            while ((++count) < 60)
                            {
                                if (CV.ProjectVar.IsClose)
                                {
                                    break;
                                }
                                int OK = 0;
                                for (int i = 0; i < PageCount; i++)
                                {
                                    Bitmap bm = PageView[i];
                                    if (bm == null)
                                    {
                                        try
                                        {
                                            if (File.Exists(FileList[i]))
                                            {
                                                bm = new Bitmap(FileList[i]);
                                                PageView[i] = bm;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    else
                                    {
                                        OK++;
                                    }
                                }
                                if (OK == PageCount)
                                {
                                    Console.WriteLine("PageOK");
                                    break;
                                }
                                Thread.Sleep(1000);
                            }
                        }
                        catch (Exception e)
                        {
                            IsError = true;
                            Console.WriteLine(e.ToString());
                        }
                        finally
                        {
                            IsLoading = false;
                        }

                    }
                    else
                        if (DocumentMode == DocumentType.PPT)
                        {
                            // PowerPoint pages are exported as JPEG slide pictures directly,
                            // without a printer or Ghostscript.
                            ppt.ApplicationClass app = null;
                            Microsoft.Office.Interop.PowerPoint._Presentation presentation = null;

                            try
                            {
                                app = new Microsoft.Office.Interop.PowerPoint.ApplicationClass();
                                // Opens read-only, as a titled file, and without a window.
                                presentation = app.Presentations.Open(filename, Core.MsoTriState.msoTrue, Core.MsoTriState.msoFalse, Core.MsoTriState.msoFalse);
                                PageIndex = 1;
                                PageCount = presentation.Slides.Count;
                                if (PageCount > 0)
                                {
                                    Console.WriteLine("start1");

                                    //save all image ,first image size is differ.
                                    string p1 = CV.RuntimeVar.NewTempFolder();

                                    string f = p1 + "\\first.jpg";
                                    ppt.Slides slides = presentation.Slides;
                                    if (presentation.Slides.Count > 0)
                                        slides[1].Export(f, "jpg", 640, 480);

                                    // Closing the application aborts the export by throwing. The
                                    // catch then sets IsError, and the object is removed.
                                    if (CV.ProjectVar.IsClose)
                                    {
                                        throw new Exception("close");
                                    }
                                    PageView.Add(new Bitmap(f));
                                    PageBitmap.Add(null);
                                    Console.WriteLine("start2");

                                    //export all image ,but no more first image.
                                    presentation.Export(p1, "jpg", 640, 480);
                                    Console.WriteLine("end");

                                    int nn = presentation.Slides.Count;

                                    DirectoryInfo dir = new DirectoryInfo(p1);
                                    FileInfo[] files = dir.GetFiles();

                                    //add next file image,start from second image.
                                    for (int i = 2; i <= files.Length; ++i)
                                    {
                                        for (int j = 0; j < files.Length; ++j)
                                        {
                                            int number = Convert.ToInt32(Utilities.RegexNumber(files[j].Name));
                                            if (i == number)
                                            {
                                                PageView.Add(new Bitmap(files[j].FullName));
                                                PageBitmap.Add(null);
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // A presentation with no slides counts as a failure, which
                                    // leads to the error message below.
                                    IsError = true;
                                    Console.WriteLine("PPT PageCount=0");
                                }
                            }
                            catch (Exception e)
                            {

                                IsError = true;
                                Console.WriteLine(e.ToString());
                            }
                            finally
                            {
                                // Presentation and application are released in separate try
                                // blocks, so a failure closing one still quits the other. Each
                                // reference is nulled and a collection is forced afterwards.
                                IsLoading = false;
                                try
                                {
                                    presentation.Close();
                                    Marshal.ReleaseComObject(presentation);
                                }
                                catch (Exception)
                                {
                                }
                                finally
                                {
                                    presentation = null;
                                    GC.Collect();
                                }

                                try
                                {
                                    app.Quit();
                                    Marshal.ReleaseComObject(app);
                                }
                                catch (Exception)
                                {
                                }
                                finally
                                {
                                    app = null;
                                    GC.Collect();
                                }
                            }
                        }

                // Runs on the conversion thread. It removes this object from whichever board is
                // current at that moment, repaints, and shows the error box owned by the fish-eye
                // menu.
                if (IsError)
                {
                    CV.DrawVar.CurrentBoard.ShapeList.DeleteShape(this);
                    CV.s_frmDrawSurface.InvalidateEx();
                    MessageBox.Show(CV.s_frmFishEyeMenu, "Slide Count can not be Zero.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }));

            // Both threads run at the lowest priority so the UI stays responsive while pages
            // convert.
            thread_loading.Priority = ThreadPriority.Lowest;
            thread_loading.Start();

            thread_play.Priority = ThreadPriority.Lowest;
            thread_play.Start();
        }

        /// <summary>
        /// Shows the document full screen with a note board for each page. A PDF, Word or Excel
        /// document goes through its page pictures; a PowerPoint file runs as a slide show whose
        /// events open the note boards and follow the slides. In slide-show mode the program was
        /// started by a running slide show, so that one is joined instead.
        /// </summary>
        public void Play()
        {
            // These globals make the surface treat this object as the full-screen document. Both
            // free methods reset them.
            CV.ProjectVar.IsFullScreen = true;
            CV.ProjectVar.DocumentObject = this;
            if (DocumentMode == DocumentType.PPT)
            {
                // The begin event leads to PPT_Load, the next-slide event to PPT_Navigation, and
                // the end event to PPT_Free.
                pptApp = new ppt.ApplicationClass();
                pptApp.SlideShowBegin += pptApp_SlideShowBegin;
                pptApp.SlideShowNextSlide += pptApp_SlideShowNextSlide;
                pptApp.SlideShowEnd += pptApp_SlideShowEnd;
                // In slide-show mode the running show is joined. PageCount is taken from it, and
                // the boards, bar and current slide are set up directly rather than waiting for a
                // begin event.
                if (CV.ProjectVar.IsSlideShow)
                {
                    pptPres = pptApp.ActivePresentation;
                    PageCount = pptPres.Slides.Count;
                    PPT_Load();
                    PPT_Navigation();
                }
                else
                {
                    // Otherwise the saved file is opened read-only without a window and its show
                    // is started. The SlideShowBegin handler then builds the boards.
                    pptPres = pptApp.Presentations.Open(DocumentPath, Core.MsoTriState.msoTrue, Core.MsoTriState.msoFalse, Core.MsoTriState.msoFalse);
                    pptWindow = pptPres.SlideShowSettings.Run();
                }
            }
            else
            {
                // Page-picture documents always start full screen at page 1.
                PageIndex = 1;
                PDF_Load();
                PDF_Navigation();
            }
        }

        /// <summary>
        /// Leaves full screen. PDF, Word and Excel are freed here directly, while PowerPoint work
        /// runs on short-lived threads.
        /// </summary>
        public void Stop()
        {
            if (DocumentMode == DocumentType.PDF || DocumentMode == DocumentType.Doc || DocumentMode == DocumentType.Excel)
            {
                PDF_Free();
            }
            else
                if (DocumentMode == DocumentType.PPT)
                {
                    // Closes the presentation on its own thread; any exception from the close is
                    // swallowed.
                    if (CV.ProjectVar.IsSlideShow == false)
                    {
                        Thread t1 = new Thread(new ThreadStart(delegate
                        {
                            try
                            {
                                pptPres.Close();
                            }
                            catch (Exception)
                            {
                            }
                        }));
                        t1.Start();
                    }
                    else
                    {
                        // In slide-show mode, exits the show view and, half a second later on a
                        // second thread, logs out through the fish-eye menu.
                        Thread t1 = new Thread(new ThreadStart(delegate
                        {
                            try
                            {
                                pptPres.SlideShowWindow.View.Exit();
                            }
                            catch
                            {
                            }
                        }));
                        Thread t2 = new Thread(new ThreadStart(delegate
                        {
                            Thread.Sleep(500);
                            CV.s_frmFishEyeMenu.Logout(true);
                        }));
                        t1.Start();
                        t2.Start();
                    }
                }
        }

        /// <summary>
        /// Builds the page boards only the first time, so ink drawn on earlier full-screen visits
        /// is kept. Each board is numbered from 1, tagged with its page number as text, and
        /// parented to the board that was current, which the free methods return to.
        /// </summary>
        private void LoadBoard()
        {
            if (BoardList == null)
            {
                BoardList = new List<CBoard>();
                for (int i = 0; i < PageCount; i++)
                {
                    CBoard nb = new CBoard(i + 1);
                    nb.IsOpenBoard = false;
                    nb.ParentBoard = CV.DrawVar.CurrentBoard;
                    nb.MyBoardType = CBoard.BoardType.None;
                    nb.Tag = "" + (i + 1);
                    // With an OpenBoardPath of D:\x, page 3 gets D:\x\Board3.
                    if (OpenBoardPath != null)
                    {
                        nb.IsOpenBoard = false;
                        nb.OpenBoardPath = (OpenBoardPath + "\\Board" + (i + 1));
                    }
                    BoardList.Add(nb);
                }
            }
            Console.WriteLine("CDoc.ID=" + ID);
        }

        /// <summary>
        /// May be called from a COM event or worker thread, so it re-runs itself on the surface's
        /// UI thread before creating any window. It builds the boards, shows the counter and scroll
        /// windows owned by the right menu, and collapses the left-bottom menu if it is open.
        /// </summary>
        private void PDF_Load()
        {
            if (CV.s_frmDrawSurface.InvokeRequired)
            {
                CV.s_frmDrawSurface.Invoke(new MyAction0(PDF_Load));
                return;
            }
            LoadBoard();

            ControlBar = new frmDoc();
            ControlBar.Owner = CV.s_frmFishEyeRightMenu;
            ControlBar.Show();

            ScrollBar = new frmDocScrollBar();
            ScrollBar.Owner = CV.s_frmFishEyeRightMenu;
            ScrollBar.Show();

            if (CV.s_frmLeftBottomMenu.IsCollapse == false)
            {
                CV.s_frmLeftBottomMenu.doCollapse(true);
            }
            Console.WriteLine("PDF_Load-->2");
        }

        /// <summary>
        /// Runs on the UI thread. It clamps PageIndex to at least 1 and makes that page's board
        /// current. It then refreshes the page and updates the counter, padding the total to two
        /// digits: page 3 of 7 reads "3/07", and page 12 of 120 reads "12/120".
        /// </summary>
        private void PDF_Navigation()
        {
            if (CV.s_frmDrawSurface.InvokeRequired)
            {
                CV.s_frmDrawSurface.Invoke(new MyAction0(PDF_Navigation));
                return;
            }
            int index = PageIndex;
            if (index <= 0)
            {
                index = 1;
            }
            PageIndex = index;
            index--;

            CV.DrawVar.CurrentBoard = BoardList[index];
            CV.s_frmFishEyeMenu.ChangePage(false);
            string s = ((index + 1) + "/" + String.Format("{0:00}", PageCount));
            ControlBar.UpdatePage(s);
            ScrollBar.UpdatePage();
        }

        /// <summary>
        /// Same as PDF_Load but without the scroll window, since slides are stepped through the
        /// PowerPoint show.
        /// </summary>
        private void PPT_Load()
        {
            if (CV.s_frmDrawSurface.InvokeRequired)
            {
                CV.s_frmDrawSurface.Invoke(new MyAction0(PPT_Load));
                return;
            }
            LoadBoard();
            ControlBar = new frmDoc();
            ControlBar.Owner = CV.s_frmFishEyeRightMenu;
            ControlBar.Show();
            if (CV.s_frmLeftBottomMenu.IsCollapse == false)
            {
                CV.s_frmLeftBottomMenu.doCollapse(true);
            }
        }

        /// <summary>
        /// Writes a copy of the presentation with each slide's board ink added as pictures. A
        /// warning is shown instead when PowerPoint is not installed.
        /// </summary>
        private void PPT_Save()
        {
            if (Utilities.InstallPowerPoint() <= -1)
            {
                string title = CV.LanguageVar.GetString("MessageTitle1");
                MessageBox.Show("No Install PowerPoint", title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            string savepath = null;
            FileInfo fileInfo = new FileInfo(DocumentPath);
            string ext = fileInfo.Extension.ToLower();
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            // The filter and default name keep the original extension, so a .pptx stays .pptx.
            saveFileDialog1.Filter = "Power Point(*" + ext + ")|*" + ext;
            saveFileDialog1.FileName = "Meeting" + DateTime.Now.ToString("yyyy-MM-dd hh-mm-ss") + ")" + ext;
            saveFileDialog1.FilterIndex = 1;
            saveFileDialog1.RestoreDirectory = true;
            saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

            // The dialog repeats until the user picks a name that does not exist yet, so an
            // existing file is never overwritten. Cancel ends the save.
            do
            {
                if (saveFileDialog1.ShowDialog(CV.s_frmDrawSurface) != DialogResult.OK)
                {
                    return;
                }
                savepath = saveFileDialog1.FileName;
            } while (File.Exists(savepath));

            frmScreenLoader frmLoader = new frmScreenLoader();
            frmLoader.Owner = CV.s_frmFishEyeRightMenu;
            frmLoader.TopMost = true;

            // The PowerPoint work runs inside the loader window's OnWork handler.
            frmLoader.OnWork += new EventHandler(delegate(object sender, EventArgs e)
            {
                ppt.ApplicationClass app = null;
                ppt._Presentation presentation = null;

                try
                {
                    app = new Microsoft.Office.Interop.PowerPoint.ApplicationClass();
                    // Opens a read-only copy of the source presentation; the ink is saved under
                    // the new path by SaveAs.
                    presentation = app.Presentations.Open(DocumentPath, Core.MsoTriState.msoTrue, Core.MsoTriState.msoTriStateMixed, Core.MsoTriState.msoFalse);
                    if (presentation != null)
                    {

                        if ((BoardList != null))
                        {
                            // Clears the temp folder, because the slide picture files are written
                            // there.
                            Utilities.CheckDeleteDirectory(CV.RuntimeVar.SystemTempPath, false);
                            // Recomputes where the slide appeared on screen: fit to the screen
                            // height, fall back to fitting the width if that is too wide, then
                            // centre. For example, a 720×540 slide on a 1920×1080 screen gives
                            // scale 2, a 1440×1080 area, and an X offset of 240.
                            RectangleF SlideRect = new RectangleF(Point.Empty, new SizeF(presentation.PageSetup.SlideWidth, presentation.PageSetup.SlideHeight));
                            float scale = Utilities.ScreenArea.Height / SlideRect.Height;
                            if (SlideRect.Width * scale > (Utilities.ScreenArea.Width))
                            {
                                scale = Utilities.ScreenArea.Width / (SlideRect.Width * 1.0f);
                            }
                            SlideRect.Width = (int)(SlideRect.Width * scale);
                            SlideRect.Height = (int)(SlideRect.Height * scale);
                            SlideRect.X += (Utilities.ScreenArea.Width - SlideRect.Width) / 2;
                            SlideRect.Y += (Utilities.ScreenArea.Height - SlideRect.Height) / 2;
                            Console.WriteLine("PPT_Save SlideRect=" + SlideRect);
                            // Slide n + 1 receives the shapes from board n.
                            for (int n = 0; n < presentation.Slides.Count; n++)
                            {
                                if ((BoardList[n] != null) || BoardList.Count != 0)
                                {
                                    ppt._Slide currentSlide = (ppt._Slide)presentation.Slides[n + 1];
                                    CBoard addBoard = BoardList[n];
                                    foreach (IObject o in addBoard.ShapeList)
                                    {
                                        RectangleF rect; ;
                                        // CShape objects get a 10-pixel margin on every side, so
                                        // their picture is 20 pixels larger in each direction.
                                        if (o is CShape)
                                        {
                                            rect = new RectangleF(o.Bound.X - 10, o.Bound.Y - 10, o.Bound.Width + 20, o.Bound.Height + 20);
                                        }
                                        else
                                        {
                                            rect = new RectangleF(o.Bound.X, o.Bound.Y, o.Bound.Width, o.Bound.Height);
                                        }
                                        // Screen to slide points: subtract the slide offset, then
                                        // divide by the scale. With offset (240, 0) and scale 2, a
                                        // shape at (340, 100) sized 200×100 lands at (50, 50)
                                        // sized 100×50.
                                        rect.X -= SlideRect.X;
                                        rect.Y -= SlideRect.Y;
                                        rect.X /= scale;
                                        rect.Y /= scale;
                                        rect.Width /= scale;
                                        rect.Height /= scale;
                                        Bitmap bitmap = ObneVexCore.ObjectToBitmap(o, true);

                                        // One file name per slide, overwritten for each object on
                                        // that slide. Each picture is read by AddPicture before
                                        // the next object overwrites it.
                                        string picture_path = CV.RuntimeVar.SystemTempPath + "\\s" + n + ".png";
                                        bitmap.Save(picture_path, ImageFormat.Png);
                                        bitmap.Dispose();

                                        // Embeds the picture rather than linking it, and saves it
                                        // with the document at the computed slide position and
                                        // size.
                                        currentSlide.Shapes.AddPicture(picture_path, Core.MsoTriState.msoFalse, Core.MsoTriState.msoTrue, (int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
                                    }
                                }
                            }
                            // Saves in PowerPoint's default format to the chosen new path.
                            presentation.SaveAs(savepath, ppt.PpSaveAsFileType.ppSaveAsDefault, Core.MsoTriState.msoFalse);
                        }
                    }
                }
                catch (Exception ee)
                {
                    Console.WriteLine(ee.ToString());
                }
                finally
                {
                    // Releases the presentation and then PowerPoint, each in its own guarded
                    // block, as in the export path.
                    IsLoading = false;
                    try
                    {
                        presentation.Close();
                        Marshal.ReleaseComObject(presentation);
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        presentation = null;
                        GC.Collect();
                    }

                    try
                    {
                        app.Quit();
                        Marshal.ReleaseComObject(app);
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        app = null;
                        GC.Collect();
                    }
                }
            });
            frmLoader.Show();
        }

        /// <summary>
        /// Runs on the UI thread. It takes the show's current slide number, at least 1, as
        /// PageIndex and makes that slide's board current. It then wraps the slide's shapes on
        /// first visit, refreshes, and updates the counter in the same "n/NN" form as
        /// PDF_Navigation.
        /// </summary>
        private void PPT_Navigation()
        {
            if (CV.s_frmDrawSurface.InvokeRequired)
            {
                CV.s_frmDrawSurface.Invoke(new MyAction0(PPT_Navigation));
                return;
            }
            int index = pptPres.SlideShowWindow.View.Slide.SlideIndex;
            if (index <= 0)
            {
                index = 1;
            }
            PageIndex = index;
            index--;
            CV.DrawVar.CurrentBoard = BoardList[index];
            InitPPTShape(CV.DrawVar.CurrentBoard);
            CV.s_frmFishEyeMenu.ChangePage(false);
            string s = ((index + 1) + "/" + String.Format("{0:00}", PageCount));
            ControlBar.UpdatePage(s);
        }

        public double ScalePosition
        {
            get { return this.m_scalePosition; }
            set { this.m_scalePosition = value; }
        }
        public Point SlidePosition
        {
            get { return this.m_slidePosition; }
            set { this.m_slidePosition = value; }
        }

        /// <summary>
        /// Fits the slide into the screen area. In landscape, when the height-fitted width fits,
        /// the scale comes from the height and the slide is centred horizontally; otherwise the
        /// scale comes from the width and the slide is centred vertically. For example, a 720×540
        /// slide on 1920×1080 gives scale 2, left 240 and top 0. The offset is rounded up with
        /// Point.Ceiling.
        /// </summary>
        public void InitPPTParameter()
        {
            double left = 0;
            double top = 0;
            double width = pptPres.PageSetup.SlideWidth;
            double height = pptPres.PageSetup.SlideHeight;
            Rectangle ScreenArea = Utilities.ScreenArea;
            if (ScreenArea.Width > ScreenArea.Height && width * ScreenArea.Height / height <= ScreenArea.Width)
            {
                ScalePosition = ScreenArea.Height * 1.0 / height;
                top = 0;
                left = (ScreenArea.Width * 1.0 - (width * ScalePosition)) / 2;
            }
            else
            {
                ScalePosition = ScreenArea.Width * 1.0 / width;
                left = 0;
                top = (ScreenArea.Height * 1.0 - (height * ScalePosition)) / 2;
            }
            PointF p = new PointF(((float)left), ((float)top));
            SlidePosition = Point.Ceiling(p);
            Console.WriteLine("ScalePosition=" + ScalePosition);
            Console.WriteLine("SlidePosition=" + p);
        }
        /// <summary>
        /// Writes a wrapper's screen bound back into its PowerPoint shape using the inverse of
        /// InitPPTShape's mapping. Wrappers without a PowerPoint shape are skipped.
        /// </summary>
        public void RestorePPTShape(CPPShape ppshape)
        {
            ppt.Shape Shape = ppshape.PowerPointShape;
            if (Shape == null)
            {
                return;
            }
            Rectangle rect = ppshape.Bound;
            // Screen to slide points. With offset (240, 0) and scale 2, a bound at (440, 100)
            // sized 200×80 becomes (100, 50) sized 100×40. Each value is rounded to six decimals
            // and then truncated to an int.
            rect.X = (int)Math.Round(((rect.X - (float)SlidePosition.X) / ScalePosition), 6);
            rect.Y = (int)Math.Round(((rect.Y - (float)SlidePosition.Y) / ScalePosition), 6);
            rect.Width = (int)Math.Round((rect.Width * 1.0 / ScalePosition), 6);
            rect.Height = (int)Math.Round((rect.Height * 1.0 / ScalePosition), 6);
            ppshape.PowerPointBound = Rectangle.Ceiling(rect);
            Shape.Left = ppshape.PowerPointBound.Left;
            Shape.Top = ppshape.PowerPointBound.Top;
            Shape.Width = ppshape.PowerPointBound.Width;
            Shape.Height = ppshape.PowerPointBound.Height;
        }
        /// <summary>
        /// Reorders the list so it follows the current slide's shape order. Wrappers whose shape is
        /// not on the slide are dropped. Every entry must be a CPPShape, since the foreach cast
        /// throws on anything else.
        /// </summary>
        public void ZOrderPPTShape(List<IObject> PPShapeList)
        {
            List<IObject> tempPPshapelist = new List<IObject>();
            ppt._Slide currentslide = pptPres.SlideShowWindow.View.Slide;
            foreach (ppt.Shape appptShap in currentslide.Shapes)
            {
                foreach (CPPShape appShape in PPShapeList)
                {
                    if (appptShap == appShape.PowerPointShape)
                    {
                        tempPPshapelist.Add(appShape);
                        break;
                    }
                }
            }

            PPShapeList.Clear();
            PPShapeList.AddRange(tempPPshapelist);
        }
        /// <summary>
        /// Wraps each shape on the current slide as a CPPShape with a screen bound and a picture.
        /// This happens only when the slide whiteboard option is on, and only once per board,
        /// because an existing PPShapeList is kept.
        /// </summary>
        private void InitPPTShape(CBoard board)
        {
            if (CV.ProjectVar.UsingSlideWhiteboard == false)
            {
                return;
            }
            if (board.ShapeList.PPShapeList != null)
            {
                return;
            }
            board.ShapeList.PPShapeList = new List<IObject>();
            ppt._Slide currentslide = pptPres.SlideShowWindow.View.Slide;
            foreach (ppt.Shape appptShape in currentslide.Shapes)
            {
                //e.g. = {X=0 Y=72 Width=960 Height=556.8}
                RectangleF bound = RectangleF.Empty;

                // Slide to screen: scale, then add the slide offset. With scale 2 and offset (240,
                // 0), a shape at Left 100, Top 50 sized 200×100 becomes (440, 100) sized 400×200.
                bound.X = (SlidePosition.X + (float)Math.Round((appptShape.Left * ScalePosition), 3));
                bound.Y = (SlidePosition.Y + (float)Math.Round((appptShape.Top * ScalePosition), 3));
                bound.Width = (float)Math.Round(appptShape.Width * ScalePosition);
                bound.Height = (float)Math.Round(appptShape.Height * ScalePosition);


                CPPShape ppshape = new CPPShape(appptShape, Point.Ceiling(bound.Location), Point.Ceiling(new PointF(bound.Right, bound.Bottom)));
                // Rotation is reduced modulo 360, so 450 becomes 90 and -30 stays -30.
                ppshape.Rotation = appptShape.Rotation % 360f;

                // The shape is set upright for the clipboard copy so the captured picture is
                // unrotated. Its rotation is restored right after, and the wrapper keeps the angle
                // separately.
                if (ppshape.Rotation != 0.0f)
                {
                    appptShape.Rotation = 0;
                }
                // Copy then GetData replaces whatever the user had on the clipboard. This needs
                // the STA UI thread, which PPT_Navigation provides by invoking onto it.
                appptShape.Copy();
                ppshape.Image = (Bitmap)Clipboard.GetData(DataFormats.Bitmap);
                if (ppshape.Rotation != 0.0f)
                {
                    appptShape.Rotation = ppshape.Rotation;
                }

                // Converts the screen bound back to slide points and stores the result as
                // PowerPointBound, the same conversion RestorePPTShape applies later.
                bound.X = (int)Math.Round((((bound.X - SlidePosition.X) / ScalePosition)), 6);
                bound.Y = (int)Math.Round((((bound.Y - SlidePosition.Y) / ScalePosition)), 6);
                bound.Width = (int)Math.Round((bound.Width * 1.0 / ScalePosition), 6);
                bound.Height = (int)Math.Round((bound.Height * 1.0 / ScalePosition), 6);
                ppshape.PowerPointBound = Rectangle.Ceiling(bound);
                ppshape.IsVisible = (ppshape.PowerPointShape.Visible == Core.MsoTriState.msoTrue) ? true : false;
                // Turning off aspect locking lets RestorePPTShape set width and height
                // independently.
                ppshape.PowerPointShape.LockAspectRatio = Core.MsoTriState.msoFalse;
                board.ShapeList.PPShapeList.Add(ppshape);
            }
        }
        public void CheckTextBox(CPPShape ppshape)
        {
        }

        /// <summary>
        /// Copies every pixel of bmp1 that is not pure white into bmp2 as fully opaque, and leaves
        /// bmp2's own pixels where bmp1 is white. Both bitmaps are locked as 32-bit ARGB using
        /// bmp1's size and stride, so bmp2 must be at least that large with the same row layout.
        /// Bytes 0 to 2 are blue, green and red, and byte 3 is alpha.
        /// </summary>
        public unsafe void AntiAliasBitmap(Bitmap bmp1, Bitmap bmp2)
        {
            System.Drawing.Imaging.BitmapData srcData = bmp1.LockBits(
            new Rectangle(0, 0, bmp1.Width, bmp1.Height),
            System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            System.Drawing.Imaging.BitmapData dstData = bmp2.LockBits(
               new Rectangle(0, 0, bmp1.Width, bmp1.Height),
               System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            byte* pSrcLine = (byte*)srcData.Scan0;//指向原始图像指针
            byte* pDstLine = (byte*)dstData.Scan0;//指向目标图像指针

            // Padding bytes at the end of each row. It is 0 when the stride equals width × 4,
            // which is the usual case for 32-bit pixels.
            int stride = srcData.Stride - srcData.Width * 4;


            for (int row = 0; row < srcData.Height; ++row)//每行
            {
                for (int col = 0; col < srcData.Width; ++col)//每列
                {
                    if (pSrcLine[0] != 255 || pSrcLine[1] != 255 || pSrcLine[2] != 255)
                    {
                        pDstLine[0] = pSrcLine[0];
                        pDstLine[1] = pSrcLine[1];
                        pDstLine[2] = pSrcLine[2];
                        pDstLine[3] = 255;
                    }

                    pSrcLine += 4;
                    pDstLine += 4;
                }
                pSrcLine += stride;
                pDstLine += stride;
            }

            bmp1.UnlockBits(srcData);
            bmp2.UnlockBits(dstData);
        }

        /// <summary>
        /// Each touch pen is passed to TouchFreeHandCore before the page changes, and any failure
        /// is ignored. Page-picture documents stop at the last page. PowerPoint only asks the show
        /// to advance, and the slide-change event then runs PPT_Navigation.
        /// </summary>
        public void NextPage()
        {
            for (int loop1 = 0; loop1 < TouchManager.TouchPenList.Count; loop1++)
            {
                try
                {
                    ObneVexCore.TouchFreeHandCore(TouchManager.TouchPenList[loop1]);
                }
                catch
                {
                }
            }
            if (DocumentMode == DocumentType.PDF || DocumentMode == DocumentType.Doc || DocumentMode == DocumentType.Excel)
            {
                if (PageIndex + 1 > PageCount)
                {
                    return;
                }

                PageIndex += 1;
                PDF_Navigation();
            }
            else
                if (DocumentMode == DocumentType.PPT)
                {
                    if (pptPres == null)
                    {
                        return;
                    }
                    try
                    {
                        pptPres.SlideShowWindow.View.Next();
                    }
                    catch
                    {
                    }
                }
        }
        /// <summary>
        /// Mirror of NextPage. It stops at page 1 for page pictures and asks the PowerPoint show to
        /// step back.
        /// </summary>
        public void PrevPage()
        {
            for (int loop1 = 0; loop1 < TouchManager.TouchPenList.Count; loop1++)
            {
                try
                {
                    ObneVexCore.TouchFreeHandCore(TouchManager.TouchPenList[loop1]);
                }
                catch
                {
                }
            }

            if (DocumentMode == DocumentType.PDF || DocumentMode == DocumentType.Doc || DocumentMode == DocumentType.Excel)
            {
                if (PageIndex - 1 <= 0)
                {
                    return;
                }
                PageIndex -= 1;
                PDF_Navigation();
            }
            else
                if (DocumentMode == DocumentType.PPT)
                {
                    if (pptPres == null)
                    {
                        return;
                    }
                    try
                    {
                        pptPres.SlideShowWindow.View.Previous();
                    }
                    catch
                    {
                    }
                }
        }

        /// <summary>
        /// Leaves full screen for PDF, Word and Excel. Each board that has shapes is rendered and
        /// resized to the first page picture's size, becoming that page's overlay in PageBitmap.
        /// Boards without shapes set the overlay to null, and an old overlay is disposed first. The
        /// windows are then closed, the parent board becomes current again, and the pointer tool is
        /// selected.
        /// </summary>
        private void PDF_Free()
        {
            CV.ProjectVar.IsFullScreen = false;
            CV.ProjectVar.DocumentObject = null;
            try
            {
                // A failure while rendering overlays is only logged, so the windows still close
                // and the board is restored.
                for (int i = 0; i < BoardList.Count; i++)
                {
                    CBoard board = BoardList[i];
                    Bitmap temp = null;
                    if (board.ShapeList.Count > 0)
                    {
                        Bitmap bm = board.PrintBoard(CV.s_frmDrawSurface, false, false);
                        temp = Utilities.ResizeBitmap(bm, PageView[0].Width, PageView[0].Height, bm.Width, bm.Height);
                        bm.Dispose();
                    }
                    if (PageBitmap[i] != null)
                    {
                        PageBitmap[i].Dispose();
                    }
                    PageBitmap[i] = temp;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("PDFFree=" + e.ToString());
            }
            ControlBar.Owner = null;
            ControlBar.Close();
            ControlBar = null;
            ScrollBar.Owner = null;
            ScrollBar.Close();
            ScrollBar = null;
            if (CV.s_frmLeftBottomMenu.IsCollapse == true)
            {
                CV.s_frmLeftBottomMenu.doCollapse(true);
            }
            CV.DrawVar.CurrentBoard = CV.DrawVar.CurrentBoard.ParentBoard;
            CV.s_frmFishEyeMenu.ChangePage(false);
            CV.s_frmFishEyeMenu.ButtonBaseClick("Pointer");
        }

        /// <summary>
        /// The flags are cleared before the thread check, so they are cleared on the calling thread
        /// and again when the method re-runs on the UI thread.
        /// </summary>
        private void PPT_Free()
        {
            CV.ProjectVar.IsFullScreen = false;
            CV.ProjectVar.DocumentObject = null;
            if (CV.s_frmDrawSurface.InvokeRequired)
            {
                CV.s_frmDrawSurface.Invoke(new MyAction0(PPT_Free));
                return;
            }
            Console.WriteLine("pptApp_SlideShowEnd");
            // Outside slide-show mode, PowerPoint is shut down and the ink is turned into
            // overlays. In slide-show mode the program logs out instead.
            if (CV.ProjectVar.IsSlideShow == false)
            {
                try
                {
                    pptPres.Close();
                    Marshal.ReleaseComObject(pptPres);
                }
                catch (Exception)
                {
                }
                finally
                {
                    pptPres = null;
                    GC.Collect();
                }

                try
                {
                    pptApp.Quit();
                    Marshal.ReleaseComObject(pptApp);
                }
                catch (Exception)
                {
                }
                finally
                {
                    pptApp = null;
                    GC.Collect();
                }
                try
                {
                    for (int i = 0; i < BoardList.Count; i++)
                    {
                        CBoard board = BoardList[i];
                        Bitmap temp = null;
                        if (board.ShapeList.Count > 0)
                        {
                            Bitmap bm = board.PrintBoard(CV.s_frmDrawSurface, false, false);
                            // Maps the full-screen board picture onto an overlay the size of the
                            // first slide picture. For example, a 1920×1080 board picture and a
                            // 640×480 slide picture give scale 2.25, a slide area of 1440×1080 at
                            // X 240, and a source rectangle of about (-106.7, 0) sized 853.3×480.
                            // Drawing bm into that rectangle places screen area 240 to 1680 onto
                            // overlay 0 to 640.
                            temp = new Bitmap(PageView[0].Width, PageView[0].Height);
                            RectangleF destRect = new RectangleF(Point.Empty, new SizeF(temp.Width, temp.Height));
                            float scale = bm.Height / destRect.Height;
                            if (destRect.Width * scale > (bm.Width))
                            {
                                scale = bm.Width / (destRect.Width * 1.0f);
                            }
                            destRect.Width = (int)(destRect.Width * scale);
                            destRect.Height = (int)(destRect.Height * scale);
                            destRect.X += (bm.Width - destRect.Width) / 2;
                            destRect.Y += (bm.Height - destRect.Height) / 2;
                            RectangleF sourceRect = new RectangleF(0, 0, bm.Width, bm.Height);
                            sourceRect.X -= destRect.X;
                            sourceRect.Y -= destRect.Y;
                            sourceRect.X /= scale;
                            sourceRect.Y /= scale;
                            sourceRect.Width /= scale;
                            sourceRect.Height /= scale;
                            Graphics g = Graphics.FromImage(temp);
                            g.InterpolationMode = InterpolationMode.High;
                            g.SmoothingMode = SmoothingMode.HighQuality;
                            g.DrawImage(bm, sourceRect);
                            g.Dispose();
                            bm.Dispose();
                        }
                        if (PageBitmap[i] != null)
                        {
                            PageBitmap[i].Dispose();
                        }
                        PageBitmap[i] = temp;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("PPTFree=" + e.ToString());
                }
                ControlBar.Owner = null;
                ControlBar.Close();
                ControlBar = null;
                if (CV.s_frmLeftBottomMenu.IsCollapse == true)
                {
                    CV.s_frmLeftBottomMenu.doCollapse(true);
                }
                CV.DrawVar.CurrentBoard = CV.DrawVar.CurrentBoard.ParentBoard;
                CV.s_frmFishEyeMenu.ChangePage(false);
                CV.s_frmFishEyeMenu.ButtonBaseClick("Pointer");
            }
            else
            {
                CV.s_frmFishEyeMenu.Logout(true);
            }
        }
        /// <summary>
        /// Each slide change in the show syncs the page and its board.
        /// </summary>
        private void pptApp_SlideShowNextSlide(ppt.SlideShowWindow Wn)
        {
            PPT_Navigation();
        }

        /// <summary>
        /// The show's start creates the boards and the counter window.
        /// </summary>
        private void pptApp_SlideShowBegin(ppt.SlideShowWindow Wn)
        {
            PPT_Load();
        }

        /// <summary>
        /// The show's end tears down full-screen mode.
        /// </summary>
        private void pptApp_SlideShowEnd(ppt.Presentation Pres)
        {
            PPT_Free();
        }

        //-------------------------------------------------------
        //-------------------------------------------------------
        //------------------------interface----------------------
        /// <summary>
        /// <para>実装： 指定されたObjectに対して初期化を行います </para>
        /// </summary>        
        public virtual void InitObject()
        {
            ShapeEvent.InitObject(this);
        }


        /// <summary>
        /// <para>実装： 指定されたObjectに対して指定された機能を実行を行います</para>
        /// </summary>        
        /// <param name="handle">機能</param>
        public virtual void HitFunction(int handle)
        {
            // Bar clicks reported by HitTest arrive here as HandlePoint codes.
            DoMethod(handle);
        }


        /// <summary>
        /// <para>実装： 指定されたObjectが現在のステータスを取得する </para>
        /// </summary>  
        public virtual DrawButton HitStatus()
        {
            // Returns the pressed bar button. When several report Status, the later check wins, in
            // the order previous, next, full screen, save. Null means the bar has not been drawn
            // yet or no button is pressed.
            DrawButton bb = null;
            if (btn_prev != null)
            {
                if (btn_prev.Status)
                {
                    bb = btn_prev;
                }
                if (btn_next.Status)
                {
                    bb = btn_next;
                }
                if (btn_fullscreen != null && btn_fullscreen.Status)
                {
                    bb = btn_fullscreen;
                }
                if (btn_save != null && btn_save.Status)
                {
                    bb = btn_save;
                }
            }
            return bb;
        }

        /// <summary>
        /// <para>実装： 指定されたmousePoint, 現在のshiftValue, mouseButtons を分析して, 
        /// Objectに対してHitTestの試験を行います</para>
        /// </summary>
        /// <param name="point">mouse上の点</param>
        /// <param name="shiftValue">差異</param>
        public virtual int HitTest(Point point, Point shiftValue, MouseButtons args)
        {
            // Undoes board zoom and pan. With zoom rate 2, pan (10, 20) and a mouse at (300, 200),
            // the test point becomes (140, 80).
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                point.X = (int)(point.X / CV.DrawVar.CurrentBoard.Zoom.ZoomRate) - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                point.Y = (int)(point.Y / CV.DrawVar.CurrentBoard.Zoom.ZoomRate) - CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
            }

            // A rotated object is tested in its own unrotated frame.
            if (Rotation != 0)
            {
                PointF pf = Utilities.RotateMousePointer(point, CV.s_frmDrawSurface.ClientRectangle, Bound, Rotation);
                point = Point.Ceiling(pf);
            }


            // Only handle 3, handle 5 when not erasing, and handle 7 when linked with LinkCorner
            // are live. Each handle rectangle is widened 20 pixels to the right and 10 pixels
            // above and below. P9 would also move 10 pixels to the left.
            if (Selected == true)
            {
                for (int i = (int)(HandlePoint.P1); i <= (int)(HandlePoint.P9); i++)
                {

                    if ((i == 3 || (i == 7 && Link && LinkCorner) || (!IsEraser && i == 5)))
                    {

                        Rectangle rp = ShapeEvent.GetResizePointRectangle(this, i);
                        if (i == (int)HandlePoint.P9)
                        {
                            rp.X -= 10;
                        }
                        rp.Y -= 10;
                        rp.Width += 20;
                        rp.Height += 20;
                        if (rp.Contains(point))
                        {
                            return i;
                        }
                    }
                }
            }
            else
            {

                // An unselected object responds only to the link corner at P7, and only while Link
                // and LinkCorner are both set.
                Rectangle rp = ShapeEvent.GetResizePointRectangle(this, HandlePoint.P7);
                rp.X -= 10;
                rp.Y -= 10;
                rp.Width += 20;
                rp.Height += 20;
                if (rp.Contains(point) && Link && LinkCorner)
                {
                    return (int)HandlePoint.P7;
                }
            }

            // Bar buttons are checked before the body, in the order previous, next, save, full
            // screen. A click on a button therefore never reports P10.
            if (btn_prev != null)
            {
                if (btn_prev.HitTestButton(point))
                {
                    return (int)HandlePoint.PrevButton;
                }
                else
                    if (btn_next.HitTestButton(point))
                    {
                        return (int)HandlePoint.NextButton;
                    }
                    else
                        if (btn_save != null && btn_save.HitTestButton(point))
                        {
                            return (int)HandlePoint.SaveButton;
                        }
                        else
                            if (btn_fullscreen != null && btn_fullscreen.HitTestButton(point))
                            {
                                return (int)HandlePoint.FullScreenButton;
                            }
            }


            // P10 means the object's body; None means a miss.
            if (PointInObject(point, shiftValue))
            {
                return (int)HandlePoint.P10;
            }
            return (int)HandlePoint.None;
        }

        /// <summary>
        /// <para>実装： 指定されたmousePoint, 現在のshiftValue と
        /// 現在のboundに対して、Objectが存在するかどうかの試験を行います</para>
        /// </summary>
        /// <param name="point">mouse上の点</param>
        /// <param name="shiftValue">差異</param>
        public virtual bool PointInObject(Point point, Point shiftValue)
        {
            // Tests only the bound rectangle; shiftValue plays no part.
            if (Bound.Contains(point) == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// <para>実装：指定されたrectangleに対してが存在するかどうかの試験を行います</para>
        /// </summary>
        public virtual bool RectangleInObject(Rectangle rect, Point shiftValue)
        {
            // Any overlap with the bound counts, for example in a selection marquee.
            return Bound.IntersectsWith(rect);
        }

        /// <summary>
        /// <para>実装： 指定されたShapeに対して指定されたpointでリサイズを行う </para>
        /// </summary>
        public virtual Rectangle GetRectangle(Point point, Rectangle rect, int handleNumber)
        {
            // Moves only the edges that belong to the dragged handle, after rotating the mouse
            // into the object's frame. For example, on a rectangle from (100, 100) to (400, 300),
            // dragging P5 to (500, 400) gives 400×300. CalcLimitSize then applies the minimum
            // size.
            Rectangle r = rect;
            int left = r.Left;
            int up = r.Top;
            int right = r.Right;
            int down = r.Bottom;
            int w1 = right - left;
            int h1 = down - up;
            PointF pp = Utilities.RotateMousePointer(point, CV.s_frmDrawSurface.ClientRectangle, r, Rotation);
            point = Point.Ceiling(pp);



            int W, H;
            switch (handleNumber)
            {
                case (int)HandlePoint.P1:
                    left = point.X;
                    up = point.Y;
                    break;
                case (int)HandlePoint.P2:
                    up = point.Y;
                    break;
                case (int)HandlePoint.P3:
                    right = point.X;
                    up = point.Y;
                    break;
                case (int)HandlePoint.P4:
                    right = point.X;
                    break;
                case (int)HandlePoint.P5:
                    right = point.X;
                    down = point.Y;
                    break;
                case (int)HandlePoint.P6:
                    down = point.Y;
                    break;
                case (int)HandlePoint.P7:
                    left = point.X;
                    down = point.Y;
                    break;
                case (int)HandlePoint.P8:
                    left = point.X;
                    break;
            }

            W = right - left;
            H = down - up;
            Rectangle drawRectangle1 = CalcLimitSize(w1, h1, left, up, W, H);
            return drawRectangle1;
        }
        /// <summary>
        /// A negative width or height, from dragging past the opposite edge, collapses to a 1×1
        /// rectangle at (0, 0). Otherwise the size is raised to at least 160×120, so a 100×50
        /// request at (20, 30) becomes (20, 30) sized 160×120.
        /// </summary>
        public Rectangle CalcLimitSize(int W, int H, int left, int top, int w, int h)
        {
            Rectangle boundRect = Rectangle.Empty;
            if (w < 0 || h < 0)
            {
                return new Rectangle(0, 0, 1, 1);
            }

            if (w < 160)
            {
                w = 160;
            }
            if (h < 120)
            {
                h = 120;
            }
            boundRect = new Rectangle(left, top, w, h);
            return boundRect;
        }

        /// <summary>
        /// <para>実装： 指定されたgraphicと、基礎的なpoint、現在のshiftValue,
        /// 及び回転フラグにより、Objectに対して描画を行います</para>
        /// </summary>
        public virtual void Draw(Graphics g, Point basePoint, Point shiftValue, bool DoRotation)
        {
            // The bound is shifted by basePoint. Zoom, when active, is added to the transform, and
            // rotation is applied about the object's centre within a graphics container that is
            // closed at the end.
            Rectangle rect = this.Bound;
            Rectangle rpt = ShapeEvent.GetResizePointRectangle(this, HandlePoint.P7);
            rect.X -= basePoint.X;
            rect.Y -= basePoint.Y;
            Console.WriteLine("Draw");
            //=================================
            GraphicsContainer gcontainer = g.BeginContainer();
            Matrix matrix = g.Transform;

            PointF pf = Point.Empty;

            // Under zoom the rectangle moves by the pan, and the rotation centre is computed in
            // zoomed coordinates so it matches the scaled transform.
            if (CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)
            {
                matrix.Scale(CV.DrawVar.CurrentBoard.Zoom.ZoomRate, CV.DrawVar.CurrentBoard.Zoom.ZoomRate);
                rect.X += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                rect.Y += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
                rpt.X += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                rpt.Y += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
                pf = new PointF(rect.X * CV.DrawVar.CurrentBoard.Zoom.ZoomRate + rect.Width * CV.DrawVar.CurrentBoard.Zoom.ZoomRate / 2,
                    rect.Y * CV.DrawVar.CurrentBoard.Zoom.ZoomRate + rect.Height * CV.DrawVar.CurrentBoard.Zoom.ZoomRate / 2);
            }
            else
            {
                pf = new PointF(rect.X + (int)(rect.Width / 2), rect.Y + (int)(rect.Height / 2));
            }

            matrix.RotateAt(Rotation, pf, MatrixOrder.Append);
            g.Transform = matrix;

            ///slidebk2
            Rectangle rtt = rect;
            // The page area excludes the control bar strip along the bottom.
            rtt.Height -= utils.slidebarL.Height;
            // While loading, except for a single page at page 1, the background is drawn with the
            // current 48-pixel spinner frame centred on it.
            if (IsLoading)
            {
                //if is multipage ppt or pdf.
                if (PageView.Count == 1 && PageIndex == 1)
                {
                }
                else
                {
                    g.DrawImage(utils.slidebk2, rtt, new Rectangle(Point.Empty, utils.slidebk2.Size), GraphicsUnit.Pixel);
                    g.DrawRectangle(Pens.Gray, rtt);
                    int pw = 48;
                    Rectangle src2 = new Rectangle((SpinnerCount - 1) * pw, 0, pw, pw);
                    Rectangle dest2 = new Rectangle(rtt.Left + (rtt.Width - pw) / 2, rtt.Top + (rtt.Height - pw) / 2, pw, pw);

                    g.DrawImage(utils.spinner, dest2, src2, GraphicsUnit.Pixel);
                }
            }

            // The page is painted when not loading, or when loading a single-page document at page
            // 1.
            bool temp1 = true;
            if (IsLoading)
            {
                if (PageView.Count == 1 && PageIndex == 1)
                {
                    temp1 = true;
                }
                else
                {
                    temp1 = false;
                }
            }

            if (temp1)
            {
                if (PageIndex <= 0)
                {
                    PageIndex = 1;
                }

                if (PageView.Count > 0)
                {
                    Bitmap bitmap = null;
                    Bitmap bitmap_2 = null;
                    bitmap = PageView[PageIndex - 1];
                    bitmap_2 = PageBitmap[PageIndex - 1];
                    // For page-picture documents a missing slot is loaded here from FileList on
                    // the paint thread, racing the worker's poll. Whichever loads it first fills
                    // the slot. A file still being written leaves the slot null.
                    if (bitmap == null)
                    {
                        if (DocumentMode == DocumentType.PDF || DocumentMode == DocumentType.Doc || DocumentMode == DocumentType.Excel)
                        {
                            try
                            {
                                if (File.Exists(FileList[PageIndex - 1]))
                                {
                                    bitmap = new Bitmap(FileList[PageIndex - 1]);
                                    PageView[PageIndex - 1] = bitmap;
                                }
                            }
                            catch
                            {
                                bitmap = null;
                            }
                        }
                    }
                    // >>>>>>>show ppt or pdf
                    if (bitmap != null)
                    {
                        // Letterboxes the page: a black fill, then the picture scaled by the
                        // smaller axis ratio and centred. For example, an 800×400 picture in a
                        // 400×300 area uses rate 0.5, giving 400×200 at Y offset 50.
                        g.FillRectangle(Brushes.Black, rtt);
                        float scalex = rtt.Width / (bitmap.Width * 1.0f);
                        float scaley = rtt.Height / (bitmap.Height * 1.0f);
                        float rate = ((scalex < scaley) ? (scalex) : (scaley));
                        Rectangle newRect = Rectangle.Empty;
                        newRect.Location = rtt.Location;
                        newRect.Width = (int)Math.Ceiling(bitmap.Width * rate);
                        newRect.Height = (int)Math.Ceiling(bitmap.Height * rate);
                        newRect.X += (rtt.Width - newRect.Width) / 2;
                        newRect.Y += (rtt.Height - newRect.Height) / 2;
                        g.DrawImage(bitmap, newRect, new Rectangle(Point.Empty, bitmap.Size), GraphicsUnit.Pixel);
                        if (bitmap_2 != null)
                        {
                            // The ink overlay is stretched over exactly the same rectangle as the
                            // page, so it lines up whatever its pixel size.
                            g.DrawImage(bitmap_2, newRect, new Rectangle(Point.Empty, bitmap_2.Size), GraphicsUnit.Pixel);
                        }
                        g.DrawRectangle(Pens.Gray, rtt);
                    }
                    else
                    {
                        // Shown when the page picture is still missing.
                        g.DrawImage(utils.slidebk2, rtt, new Rectangle(Point.Empty, utils.slidebk2.Size), GraphicsUnit.Pixel);
                        g.DrawRectangle(Pens.Gray, rtt);
                    }
                }
                else
                {
                    g.DrawImage(utils.slidebk2, rtt, new Rectangle(Point.Empty, utils.slidebk2.Size), GraphicsUnit.Pixel);
                    g.DrawRectangle(Pens.Gray, rtt);
                }
            }

            //---slidebar
            if (LeftBar == null)
            {
                LeftBar = new DrawButton(utils.slidebarL);
            }

            // The left and right end caps sit at the bottom corners of the full bound, not of the
            // page area.
            LeftBar.X = rect.Left;
            LeftBar.Y = rect.Bottom - LeftBar.Height;
            LeftBar.DrawImage(g);


            if (RightBar == null)
            {
                RightBar = new DrawButton(utils.slidebarR);
            }

            RightBar.X = rect.Right - RightBar.Width;
            RightBar.Y = rect.Bottom - RightBar.Height;
            RightBar.DrawImage(g);


            if (CenterBar == null)
            {
                CenterBar = new DrawButton(utils.slidebarC);
            }

            // The middle piece is tiled from the left cap to the right cap with a 1-pixel overlap
            // between tiles. The last tile is pulled back so it ends exactly at the right cap.
            CenterBar.X = LeftBar.X + LeftBar.Width - 1;
            CenterBar.Y = LeftBar.Y;

            for (; ; )
            {
                if (CenterBar.X + CenterBar.Width >= RightBar.X)
                {
                    CenterBar.X = RightBar.X - CenterBar.Width;
                    CenterBar.DrawImage(g);
                    break;
                }
                else
                {
                    CenterBar.DrawImage(g);
                    CenterBar.X += (CenterBar.Width - 1);
                }
            }
            ///-------------slideline
            Point p4 = new Point(RightBar.X - 50, RightBar.Y);
            g.DrawImage(utils.slideLine, p4);

            if (btn_prev == null)
            {
                btn_prev = new DrawButton(utils.slidePrev0, utils.slidePrev1);
            }
            // Previous and next sit at fixed offsets inside the left cap. Full screen is centred
            // in the right cap.
            btn_prev.X = LeftBar.X + 3;
            btn_prev.Y = LeftBar.Y + 3;
            btn_prev.DrawImage(g);
            //------
            if (btn_next == null)
            {
                btn_next = new DrawButton(utils.slideNext0, utils.slideNext1);
            }
            btn_next.X = LeftBar.X + 30;
            btn_next.Y = LeftBar.Y + 3;
            btn_next.DrawImage(g);

            if (DocumentMode == DocumentType.PPT)
            {
                if (btn_save == null)
                {
                    btn_save = new DrawButton(utils.slideSave0, utils.slideSave1);
                }
                btn_save.X = p4.X + (50 - btn_save.Width) / 2;
                btn_save.Y = p4.Y + (RightBar.Height - btn_save.Height) / 2;
                btn_save.DrawImage(g);
            }
            if (btn_fullscreen == null)
            {
                btn_fullscreen = new DrawButton(utils.slideFS0, utils.slideFS1);
            }
            btn_fullscreen.X = RightBar.X + (RightBar.Width - btn_fullscreen.Width) / 2;
            btn_fullscreen.Y = RightBar.Y + (RightBar.Height - btn_fullscreen.Height) / 2;
            btn_fullscreen.DrawImage(g);

            //----slideNum
            Rectangle src = new Rectangle(Point.Empty, utils.slideNum.Size);
            Rectangle des = Rectangle.Empty;
            des.Location = LeftBar.Bounds.Location;
            des.Size = src.Size;
            des.X += LeftBar.Width + 4;
            des.Y += (LeftBar.Height - src.Height) / 2;
            g.DrawImage(utils.slideNum, des, src, GraphicsUnit.Pixel);
            string pageNumber = (PageIndex + " /" + String.Format("{0:00}", PageCount));
            SizeF siteF = g.MeasureString(pageNumber, CImage.font_arial_12);
            PointF tempf = PointF.Empty;
            tempf.X = des.Left + (des.Width - siteF.Width) / 2;
            tempf.Y = des.Top + (des.Height - siteF.Height) / 2 + 2;
            g.DrawString(pageNumber, CImage.font_arial_9, Brushes.White, tempf);

            g.EndContainer(gcontainer);
        }

        /// <summary>
        /// <para>実装： 指定されたgraphicと、基礎的なpoint、現在のshiftValue,
        /// Objectに対してSelectedの描画を行います</para>
        /// </summary>
        public virtual void DrawSelected(Graphics g, Point shiftPoint)
        {
            ShapeEvent.DrawSelected(this, g, shiftPoint, true);
        }

        //--------------------

        /// <summary>
        /// <para>実装：Objectに対して解放操作を行います</para>
        /// </summary>
        public virtual void Dispose()
        {
            // Stops the linked sound and disposes every overlay, page picture and board, nulling
            // each slot but keeping the list lengths. Each disposal is guarded on its own, so one
            // failure does not stop the rest. The object is then marked deleted.
            if (LinkSound != null)
            {
                Utilities.StopSound(LinkSound);
            }

            if (PageBitmap != null)
            {
                for (int i = 0; i < PageBitmap.Count; i++)
                {
                    try
                    {
                        if (PageBitmap[i] != null)
                        {
                            PageBitmap[i].Dispose();
                            PageBitmap[i] = null;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            if (PageView != null)
            {
                for (int i = 0; i < PageView.Count; i++)
                {
                    try
                    {
                        if (PageView[i] != null)
                        {
                            PageView[i].Dispose();
                            PageView[i] = null;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            
            if (BoardList != null)
            {
                for (int i = 0; i < BoardList.Count; i++)
                {
                    try
                    {
                        BoardList[i].Dispose();
                        BoardList[i] = null;
                    }
                    catch
                    {
                    }
                }
            }
            Deleted = true;
        }

        /// <summary>
        /// <para>実装： Objectに対して復活操作を行います</para>
        /// </summary>
        public virtual void Recover()
        {
            // Only clears the deleted flag.
            try
            {
                this.Deleted = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// <para>実装： Objectに対してコピー操作を行います</para>
        /// </summary>
        public object Clone()
        {
            // Deep copy through binary serialization. Fields marked NonSerialized come back at
            // their defaults, because field initialisers do not run on deserialization. The copy
            // therefore has no boards, bar, windows or COM handles, and SpinnerCount and
            // m_scalePosition are 0. Page pictures and the stored file bytes are copied.
            BinaryFormatter bf1 = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Clone));
            MemoryStream ms1 = new MemoryStream();
            bf1.Serialize(ms1, this);
            ms1.Position = 0;
            Object o1 = bf1.Deserialize(ms1);
            ms1.Close();
            return o1;
        }

        //erace
        public bool DoEraser()
        {
            // Erasing does not apply to documents and always reports nothing erased.
            return false;
        }
        public void RecoverEraser()
        {
        }

        public virtual void Flip(String type)
        {
        }



        public bool ShowExecuteIcon
        {
            // True only when the object has a Name and a non-empty ActionCommand.
            get
            {
                bool isexecute = false;
                if (Name != null && ActionCommand != null && ActionCommand.Length > 0)
                {
                    isexecute = true;
                }
                return isexecute;
            }
        }


        //for excute command line
        public bool ExecuteCommand()
        {
            // Starts the script on a thread-pool thread. A second start is refused, returning
            // false, while a run is active and the interpreter is not interrupted. Otherwise it
            // returns true, including when there is no script to run.
            bool ret = true;
            if (ShowExecuteIcon == true)
            {
                if (IsRunning == true && pv.staus != state.interrupted)
                {
                    return false;
                }

                IsRunning = true;
                WaitCallback wc = new WaitCallback(ExecuteCommandThread);
                ThreadPool.QueueUserWorkItem(wc, "Thread1");
            }
            return ret;
        }

        private void ExecuteCommandThread(Object status)
        {

            // Resets the interpreter tables and registers every live named shape on the current
            // board under its name.
            pv.Vars.Clear();
            pv.StrVars.Clear();
            pv.IntArray.Clear();
            pv.StrArray.Clear();
            pv.MyShapes.Clear();

            foreach (IObject o in CV.DrawVar.CurrentBoard.ShapeList.ToArray())
            {
                if (!o.Deleted)
                {
                    if (o.Name != null)
                    {
                        // A duplicate name is made unique by appending a GUID and a random number.
                        // This permanently renames that shape.
                        if (pv.MyShapes.ContainsKey(o.Name))
                        {
                            Thread.Sleep(50);
                            o.Name += Utilities.NewGuid() + new Random((int)DateTime.Now.Ticks + new Random().Next(10000)).Next(10000);
                        }
                        try
                        {
                            if (!pv.MyShapes.ContainsKey(o.Name))
                            {
                                pv.MyShapes.Add(o.Name, o);
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.Message);
                        }
                    }
                }
            }

            try
            {
                IsRunning = true;

                // One command per line. Trim removes a trailing carriage return from Windows line
                // ends.
                string[] str = ActionCommand.Split('\n');

                // Clears the block state left by the previous run.
                pv.ActionCommandSleepSecond = 0;
                pv.tweenMode = false;
                pv.ifMode = false;
                pv.ifResult = false;
                pv.forMode = false;
                pv.executeFor = false;
                pv.whileMode = false;
                pv.whileResult = false;
                pv.executeWhile = false;
                pv.step = 0;
                pv.forStep = 0;
                //multi if
                pv.scnt = 0;
                pv.script = new List<string>[20];
                for (int i = 0; i < (20 - 4); i++)
                {
                    pv.script[i] = new List<string>();
                }

                pv.actionListFor = new List<string>();
                pv.actionListWhile = new List<string>();
                pv.errorline = 0;

                foreach (string s in str)
                {
                    string strCommand = s.Trim();
                    // errorline keeps counting lines until the error flag is set, so it ends at
                    // the line where parsing failed.
                    if (pv.error == false) { pv.errorline = pv.errorline + 1; };
                    pv.parseAction(CV.DrawVar.CurrentBoard, strCommand);

                    ///--------- に対して for--while statement.

                    if (pv.executeFor)
                    {
                        for (int j = 0; j < pv.forStep - 1; j++)
                        {
                            foreach (string s1 in pv.actionListFor)
                            {
                                pv.parseAction(CV.DrawVar.CurrentBoard, s1.Trim());

                                // A while block closed inside a for replay runs to completion in
                                // place before the replay continues.
                                if (pv.executeWhile)
                                {
                                    // The condition has the form "expression,kind". When kind is
                                    // "str", checkCondStr tests it; otherwise checkCond does.
                                    string[] words = pv.whileCond.Split(',');
                                    string cond1 = words[0].Trim();


                                    if (words[1].Trim().Equals("str"))
                                    {
                                        pv.whileResult = pv.checkCondStr(cond1);
                                    }
                                    else
                                    {
                                        pv.whileResult = pv.checkCond(cond1);
                                    }
                                    // Repeats the body and re-tests the condition with a 100 ms
                                    // pause per round. A condition that stays true keeps this
                                    // thread busy indefinitely.
                                    while (pv.whileResult)
                                    {
                                        foreach (string s2 in pv.actionListWhile)
                                        {
                                            pv.parseAction(CV.DrawVar.CurrentBoard, s2.Trim());
                                        }

                                        words = pv.whileCond.Split(',');
                                        cond1 = words[0].Trim();
                                        if (words[1].Trim().Equals("str"))
                                        {
                                            pv.whileResult =
                                                pv.checkCondStr(cond1);
                                        }
                                        else
                                        {
                                            pv.whileResult =
                                                pv.checkCond(cond1);
                                        }
                                        Thread.Sleep(100);
                                    }
                                    pv.executeWhile = false;
                                    pv.actionListWhile.Clear();
                                }
                            }
                        }
                        pv.executeFor = false;
                        pv.actionListFor.Clear();
                    }

                    ///================================
                    if (pv.executeWhile)
                    {
                        // A while block closed at top level is run the same way: it loops until
                        // its condition fails, then its lines are cleared.
                        string[] words = pv.whileCond.Split(',');
                        string cond1 = words[0].Trim();


                        if (words[1].Trim().Equals("str"))
                        {
                            pv.whileResult =
                                pv.checkCondStr(cond1);
                        }
                        else
                        {
                            pv.whileResult =
                                pv.checkCond(cond1);
                        }
                        while (pv.whileResult)
                        {
                            foreach (string s2 in pv.actionListWhile)
                            {
                                pv.parseAction(CV.DrawVar.CurrentBoard, s2.Trim());
                            }

                            words = pv.whileCond.Split(',');
                            cond1 = words[0].Trim();
                            if (words[1].Trim().Equals("str"))
                            {
                                pv.whileResult =
                                    pv.checkCondStr(cond1);
                            }
                            else
                            {
                                pv.whileResult =
                                    pv.checkCond(cond1);
                            }
                            Thread.Sleep(100);

                        }
                        pv.executeWhile = false;
                        pv.actionListWhile.Clear();
                    }
                }
            }
            catch (Exception e)
            {
                // Any script failure is shown in a message box, and IsRunning is then cleared.
                MessageBox.Show(e.ToString());
            }
            IsRunning = false;
        }

        public virtual string TypeName
        {
            // The document kind's name, such as "PDF" or "PPT".
            get { return DocumentMode.ToString(); }
        }

        public virtual bool IsRunning
        {
            get { return m_IsRunning; }
            set { m_IsRunning = value; }
        }

        public virtual int ExecScriptLine
        {
            get { return m_ExecScriptLine; }
            set { m_ExecScriptLine = value; }
        }

        public virtual bool Magnetic
        {
            get { return m_Magnetic; }
            set { m_Magnetic = value; }
        }
        public virtual IObject MagneticParent
        {
            get { return m_MagneticParent; }
            set { m_MagneticParent = value; }
        }

        public virtual string RecoverPath
        {
            get { return m_RecoverPath; }
            set { m_RecoverPath = value; }
        }
        public virtual string SourceFile
        {
            get { return m_SourceFile; }
            set { m_SourceFile = value; }
        }
        //for PowerPoint
        public virtual bool IsFlick
        {
            get { return m_IsFlick; }
            set { m_IsFlick = value; }
        }
        public virtual string LinkExam
        {
            get { return m_LinkExam; }
            set { m_LinkExam = value; }
        }

        public virtual string LinkExamConfig_Answer
        {
            get { return m_LinkExamConfig_Answer; }
            set { m_LinkExamConfig_Answer = value; }
        }
        public virtual bool LinkExamConfig_ShowButton
        {
            get { return m_LinkExamConfig_ShowButton; }
            set { m_LinkExamConfig_ShowButton = value; }
        }
        public virtual bool LinkExamConfig_ShowGraphic
        {
            get { return m_LinkExamConfig_ShowGraphic; }
            set { m_LinkExamConfig_ShowGraphic = value; }
        }

        public virtual bool IsButton
        {
            get
            {
                // Counts as a button exactly when an exam link is set.
                if (null == LinkExam)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public virtual ButtonEffectType ButtonEffect
        {
            get { return m_ButtonEffect; }
            set { m_ButtonEffect = value; }
        }
        public virtual bool LockInPlace
        {
            get { return m_Locked; }
            set { m_Locked = value; }
        }

        public virtual bool LockInRotate
        {
            // Always reports rotation as locked; the stored value is never read back.
            get { return true; }
            set { m_LockInRotate = value; }
        }

        public virtual bool LockWithoutIcon
        {
            get { return m_LockWithoutIcon; }
            set { m_LockWithoutIcon = value; }
        }

        public virtual bool Deleted
        {
            get { return m_Delete; }
            set { m_Delete = value; }
        }

        public virtual CParserVars pv
        {
            get
            {
                // Interpreter state is created on first use, and it is bound to this object.
                if (m_parserVars == null)
                {
                    m_parserVars = new CParserVars(this);
                }
                return m_parserVars;
            }
            set { m_parserVars = value; }
        }

        public virtual bool ShowIcon
        {
            get { return m_ShowIcon; }
            set { m_ShowIcon = value; }
        }

        public virtual bool Permanent
        {
            get { return m_Permanent; }
            set { m_Permanent = value; }
        }

        public virtual Dictionary<string, CObjectAttr> states
        {
            get
            {
                if (m_states == null)
                {
                    m_states = new Dictionary<string, CObjectAttr>();
                }
                return m_states;
            }
            set { m_states = value; }
        }

        public virtual String Data
        {
            get { return this.m_Data; }
            set { this.m_Data = value; }
        }

        public virtual String ActionCommand
        {
            get { return m_ActionCommand; }
            set { m_ActionCommand = value; }
        }

        public virtual bool FreeRatio
        {
            get { return m_FreeRatio; }
            set { m_FreeRatio = value; }
        }
        public virtual Bitmap MemoryImage
        {
            get
            {
                // Documents keep no memory image. The getter returns null and the setter discards
                // its value.
                return null;
            }
            set
            {
            }
        }
        public MemoryStream MemoryStream
        {
            get
            {
                return m_MovieStream;
            }
            set
            {
                m_MovieStream = value;
            }
        }
        /// <summary>
        /// Reads the whole document file into a new memory stream after dropping the old one. If
        /// reading fails, MemoryStream stays null.
        /// </summary>
        public virtual void SaveToMemoryStream()
        {
            try
            {
                DisposeMemoryStream();
                FileStream inputStream = File.OpenRead(DocumentPath);
                byte[] bb = new byte[inputStream.Length];
                inputStream.Read(bb, 0, bb.Length);
                inputStream.Close();
                MemoryStream = new MemoryStream(bb);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Writes the stored bytes to a new temp file named doc plus a GUID with the document's
        /// extension, such as ".pptx". DocumentPath is then pointed at that file. With no stored
        /// bytes it returns null and leaves the path alone. A write failure, including an existing
        /// file under CreateNew, sets both the result and DocumentPath to null.
        /// </summary>
        public virtual String MemoryStreamToDisk()
        {
            if (null == MemoryStream)
            {
                return null;
            }

            var path = CV.RuntimeVar.SystemTempPath + @"\doc" + Utilities.NewGuid() + Path.GetExtension(DocumentPath);

            try
            {
                var fileStream = new FileStream(path, FileMode.CreateNew);
                var fileByteArray = MemoryStream.ToArray();
                fileStream.Write(fileByteArray, 0, fileByteArray.Length);
                fileStream.Close();
            }
            catch
            {
                path = null;
            }

            DocumentPath = path;
            return path;
        }
        public virtual void DisposeMemoryStream()
        {
            // Each disposal is guarded separately, and both references are cleared afterwards.
            try
            {
                if (null != MemoryStream)
                {
                    MemoryStream.Dispose();
                }
            }
            catch
            {
            }
            try
            {
                if (null != MemoryImage)
                {
                    MemoryImage.Dispose();
                }
            }
            catch
            {
            }
            MemoryStream = null;
            MemoryImage = null;
        }

        public virtual Point ShiftPoint
        {
            get
            {
                return this.m_ShiftPoint;
            }
            set
            {
                this.m_ShiftPoint = value;
            }
        }



        public virtual Boolean Selected
        {
            get { return this.m_IsSelected; }
            // Deselecting also hides the border.
            set
            {
                this.m_IsSelected = value;
                if (value == false)
                {
                    this.ShowBorder = false;
                }
            }
        }

        public virtual Boolean ShowBorder
        {
            get { return this.m_ShowBorder; }
            set { this.m_ShowBorder = value; }
        }

        public virtual float Rotation
        {
            get { return this.m_currentRotation; }
            set { this.m_currentRotation = value; }
        }

        public virtual float BeforeRotation
        {
            get { return this.m_beforeRotation; }
            set { this.m_beforeRotation = value; }
        }

        public virtual float Alpha
        {
            get { return this.m_alphavalue; }
            set { this.m_alphavalue = value; }
        }
        public virtual float OriginalRotation
        {
            get { return this.m_originalRotation; }
            set { this.m_originalRotation = value; }
        }

        public virtual float StartingRotation
        {
            get { return this.m_startingRotation; }
            set { this.m_startingRotation = value; }
        }

        public virtual int ResizePoint
        {
            get { return this.m_ResizePoint; }
            set { this.m_ResizePoint = value; }
        }

        public virtual Rectangle Bound
        {
            get
            {
                // Normalises the two corners. A start of (300, 50) and an end of (100, 200) give a
                // bound at (100, 50) sized 200×150.
                int x = m_Start.X < m_End.X ? m_Start.X : m_End.X;
                int y = m_Start.Y < m_End.Y ? m_Start.Y : m_End.Y;
                int right = m_Start.X < m_End.X ? m_End.X : m_Start.X;
                int down = m_Start.Y < m_End.Y ? m_End.Y : m_Start.Y;
                return Rectangle.FromLTRB(x, y, right, down);
            }
            set
            {
                // Stores the new bound as the top-left and bottom-right corners.
                Rectangle back = this.Bound;
                this.m_Start = new Point(value.X, value.Y);
                this.m_End = new Point(value.Right, value.Bottom);
            }
        }

        public virtual Rectangle FirstBound
        {
            get { return this.m_firstBound; }
            set { this.m_firstBound = value; }
        }

        public virtual Rectangle BeforeBound
        {
            get { return this.m_beforeBound; }
            set { this.m_beforeBound = value; }
        }

        public virtual Boolean CloneObject
        {
            get { return this.m_Clone; }
            set { this.m_Clone = value; }
        }

        public virtual Boolean IsEraser
        {
            get { return this.m_IsEraser; }
            set { this.m_IsEraser = value; }
        }


        public virtual List<EraseRectangle> ErasePath
        {
            // Created on first read, so callers never see null.
            get
            {
                if (this.m_ErasePath == null)
                {
                    this.m_ErasePath = new List<EraseRectangle>();
                }
                return this.m_ErasePath;
            }
            set { this.m_ErasePath = value; }
        }

        public virtual String LinkSound
        {
            get { return this.m_LinkSound; }
            set { this.m_LinkSound = value; }
        }

        public virtual String LinkPage
        {
            get { return this.m_LinkPage; }
            set { this.m_LinkPage = value; }
        }

        public virtual String LinkFunc
        {
            get { return this.m_LinkFunc; }
            set { this.m_LinkFunc = value; }
        }

        public virtual String LinkScript
        {
            get { return this.m_LinkScript; }
            set { this.m_LinkScript = value; }
        }


        public virtual Boolean LinkCorner
        {
            get { return this.m_LinkCorner; }
            set { this.m_LinkCorner = value; }
        }

        public virtual Boolean Link
        {
            get { return this.m_Link; }
            set { this.m_Link = value; }
        }


        public virtual String Name
        {
            get { return this.m_Name; }
            set { this.m_Name = value; }
        }

        public virtual Boolean IsMedia
        {
            get { return this.m_IsMedia; }
            set { this.m_IsMedia = value; }
        }


        public virtual String ID
        {
            get
            {
                // A GUID is assigned on first read, kept from then on, and serialized with the
                // object.
                if (this.m_ID == null)
                {
                    this.m_ID = Utilities.NewGuid();
                }
                return m_ID;
            }
            set { this.m_ID = value; }
        }

        public virtual bool IsReadonly
        {
            get { return this.m_IsReadonly; }
            set { this.m_IsReadonly = value; }
        }
    }
}
