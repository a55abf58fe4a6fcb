// Stand-in for the Microsoft Office interop assemblies (Microsoft.Office.Core,
// Microsoft.Office.Interop.PowerPoint, Microsoft.Office.Interop.Word and
// Microsoft.Office.Interop.Excel). It is not the real library: no Office program runs behind
// it, no document is parsed and nothing is printed. It holds only the members that CDoc,
// CPPShape, frmImportPPT and frmDrawSurfaceBase call. Opening a file that exists gives a
// blank document (one 720 x 540 point slide, one page, one worksheet); exports write blank
// pictures, SaveAs copies the source file, clipboard copies and pastes do nothing, and a slide
// show raises its begin and first-slide events when it is run, its next-slide event when it
// moves and its end event when it is exited. In slide-show mode, when PowerPoint's running show
// started the program, that show is a blank presentation like these, its show already begun.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
        msoTriStateMixed = -2
    }

    public enum MsoShapeType
    {
        msoAutoShape,
        // The type of the shapes that Shapes.AddPicture makes.
        msoPicture,
        msoPlaceholder,
        msoTextBox
    }

    /// <summary>
    /// File work shared by the Office stand-ins.
    /// </summary>
    internal static class OfficeFiles
    {
        // Opening a missing file fails as the Office programs fail: with a COM error.
        internal static void CheckExists(string path, string program)
        {
            if (!File.Exists(path))
            {
                throw new COMException(program + " could not open the file " + path + ".", unchecked((int)0x80004005));
            }
        }

        internal static void SaveBlank(string path, int width, int height, ImageFormat format, Color color)
        {
            using (Bitmap bitmap = new Bitmap(Math.Max(1, width), Math.Max(1, height)))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(color);
                }
                bitmap.Save(path, format);
            }
        }

        // The picture format of an export filter: the program asks for "jpg" or "png".
        internal static ImageFormat FormatOf(string filterName)
        {
            return filterName == "jpg" ? ImageFormat.Jpeg : ImageFormat.Png;
        }
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using Microsoft.Office.Core;

    public enum PpSaveAsFileType
    {
        ppSaveAsDefault
    }

    public enum PpShapeFormat
    {
        ppShapeFormatPNG
    }

    public enum PpExportMode
    {
        ppScaleXY
    }

    public enum PpPasteDataType
    {
        ppPasteRTF
    }

    public delegate void EApplication_SlideShowBeginEventHandler(SlideShowWindow Wn);

    public delegate void EApplication_SlideShowNextSlideEventHandler(SlideShowWindow Wn);

    public delegate void EApplication_SlideShowEndEventHandler(Presentation Pres);

    /// <summary>
    /// The PowerPoint program, which is also its list of presentations. Its slide-show events
    /// are raised on the thread that starts, moves or ends the show. Quit does nothing, since
    /// nothing was started.
    /// </summary>
    public class ApplicationClass : Presentations
    {
        public event EApplication_SlideShowBeginEventHandler SlideShowBegin;

        public event EApplication_SlideShowNextSlideEventHandler SlideShowNextSlide;

        public event EApplication_SlideShowEndEventHandler SlideShowEnd;

        private PptPresentation runningShow;

        public Presentations Presentations
        {
            get { return this; }
        }

        /// <summary>
        /// The presentation of the slide show running in PowerPoint, asked only in slide-show
        /// mode, when that show started the program: a blank presentation whose show has begun.
        /// </summary>
        public Presentation ActivePresentation
        {
            get
            {
                if (runningShow == null)
                {
                    runningShow = new PptPresentation(this, null, true);
                }
                return runningShow;
            }
        }

        public Presentation Open(string fileName, MsoTriState readOnly, MsoTriState untitled, MsoTriState withWindow)
        {
            OfficeFiles.CheckExists(fileName, "PowerPoint");
            return new PptPresentation(this, fileName, false);
        }

        public void Quit()
        {
        }

        internal void OnSlideShowBegin(SlideShowWindow window)
        {
            SlideShowBegin?.Invoke(window);
        }

        internal void OnSlideShowNextSlide(SlideShowWindow window)
        {
            SlideShowNextSlide?.Invoke(window);
        }

        internal void OnSlideShowEnd(Presentation presentation)
        {
            SlideShowEnd?.Invoke(presentation);
        }
    }

    public interface Presentations
    {
        Presentation Open(string fileName, MsoTriState readOnly, MsoTriState untitled, MsoTriState withWindow);
    }

    public interface _Presentation
    {
        Slides Slides { get; }

        PageSetup PageSetup { get; }

        SlideShowWindow SlideShowWindow { get; }

        SlideShowSettings SlideShowSettings { get; }

        void Export(string path, string filterName, int scaleWidth, int scaleHeight);

        void SaveAs(string fileName, PpSaveAsFileType fileFormat, MsoTriState embedTrueTypeFonts);

        void Close();
    }

    public interface Presentation : _Presentation
    {
    }

    public interface PageSetup
    {
        float SlideWidth { get; }

        float SlideHeight { get; }
    }

    /// <summary>
    /// The slides of a presentation; the indexer counts from 1.
    /// </summary>
    public interface Slides : IEnumerable
    {
        int Count { get; }

        _Slide this[int index] { get; }
    }

    public interface _Slide
    {
        Shapes Shapes { get; }

        int SlideIndex { get; }

        void Export(string fileName, string filterName, int scaleWidth, int scaleHeight);
    }

    public interface Shapes : IEnumerable
    {
        Shape AddPicture(string fileName, MsoTriState linkToFile, MsoTriState saveWithDocument, float left, float top, float width, float height);
    }

    /// <summary>
    /// A shape on a slide; its position and size are in points.
    /// </summary>
    public interface Shape
    {
        float Left { get; set; }

        float Top { get; set; }

        float Width { get; set; }

        float Height { get; set; }

        float Rotation { get; set; }

        MsoTriState Visible { get; set; }

        MsoTriState LockAspectRatio { get; set; }

        MsoShapeType Type { get; }

        TextFrame TextFrame { get; }

        void Copy();

        void Export(string pathName, PpShapeFormat filter, int scaleWidth, int scaleHeight, PpExportMode exportMode);
    }

    public interface TextFrame
    {
        TextRange TextRange { get; }
    }

    public interface TextRange
    {
        void Copy();

        void PasteSpecial(PpPasteDataType dataType, MsoTriState displayAsIcon, string iconFileName, int iconIndex, string iconLabel, MsoTriState link);
    }

    public interface SlideShowSettings
    {
        /// <summary>
        /// Starts the slide show and returns its window.
        /// </summary>
        SlideShowWindow Run();
    }

    public interface SlideShowWindow
    {
        SlideShowView View { get; }
    }

    /// <summary>
    /// The view of a slide show: which slide shows, and moving between slides.
    /// </summary>
    public interface SlideShowView
    {
        _Slide Slide { get; }

        void Next();

        void Previous();

        void Exit();
    }

    /// <summary>
    /// A presentation, which is also its own page setup, slide list, slide-show settings,
    /// slide-show window and view. A show runs from SlideShowSettings.Run until View.Exit or
    /// Close. It has only the one slide, so Next and Previous show that slide again, raising
    /// SlideShowNextSlide as a move to a slide does.
    /// </summary>
    internal class PptPresentation : Presentation, PageSetup, Slides, SlideShowSettings, SlideShowWindow, SlideShowView
    {
        private readonly ApplicationClass application;
        private readonly string sourcePath;
        private readonly List<_Slide> slides = new List<_Slide>();
        private bool showRunning;

        internal PptPresentation(ApplicationClass application, string sourcePath, bool showRunning)
        {
            this.application = application;
            this.sourcePath = sourcePath;
            this.showRunning = showRunning;
            // There is no PowerPoint parser here: every presentation is one blank slide.
            slides.Add(new PptSlide(1));
        }

        public Slides Slides
        {
            get { return this; }
        }

        public PageSetup PageSetup
        {
            get { return this; }
        }

        public SlideShowWindow SlideShowWindow
        {
            get { return this; }
        }

        public SlideShowSettings SlideShowSettings
        {
            get { return this; }
        }

        public float SlideWidth
        {
            get { return 720f; }
        }

        public float SlideHeight
        {
            get { return 540f; }
        }

        public int Count
        {
            get { return slides.Count; }
        }

        public _Slide this[int index]
        {
            get { return slides[index - 1]; }
        }

        public SlideShowView View
        {
            get { return this; }
        }

        public _Slide Slide
        {
            get { return slides[0]; }
        }

        public IEnumerator GetEnumerator()
        {
            return slides.GetEnumerator();
        }

        /// <summary>
        /// Writes every slide into the folder as Slide1, Slide2 and so on, with the filter's
        /// extension.
        /// </summary>
        public void Export(string path, string filterName, int scaleWidth, int scaleHeight)
        {
            Directory.CreateDirectory(path);
            for (int i = 0; i < slides.Count; i++)
            {
                slides[i].Export(Path.Combine(path, "Slide" + (i + 1) + "." + filterName), filterName, scaleWidth, scaleHeight);
            }
        }

        /// <summary>
        /// Writes a copy of the opened file; shapes added since are not part of it.
        /// </summary>
        public void SaveAs(string fileName, PpSaveAsFileType fileFormat, MsoTriState embedTrueTypeFonts)
        {
            if (!string.Equals(Path.GetFullPath(sourcePath), Path.GetFullPath(fileName), StringComparison.OrdinalIgnoreCase))
            {
                File.Copy(sourcePath, fileName, true);
            }
        }

        public void Close()
        {
            Exit();
        }

        public SlideShowWindow Run()
        {
            showRunning = true;
            application.OnSlideShowBegin(this);
            application.OnSlideShowNextSlide(this);
            return this;
        }

        public void Next()
        {
            application.OnSlideShowNextSlide(this);
        }

        public void Previous()
        {
            application.OnSlideShowNextSlide(this);
        }

        public void Exit()
        {
            if (showRunning)
            {
                showRunning = false;
                application.OnSlideShowEnd(this);
            }
        }
    }

    internal class PptSlide : _Slide, Shapes
    {
        private readonly List<Shape> shapes = new List<Shape>();

        internal PptSlide(int index)
        {
            SlideIndex = index;
        }

        public Shapes Shapes
        {
            get { return this; }
        }

        public int SlideIndex { get; private set; }

        /// <summary>
        /// Writes a blank white picture of the asked size.
        /// </summary>
        public void Export(string fileName, string filterName, int scaleWidth, int scaleHeight)
        {
            OfficeFiles.SaveBlank(fileName, scaleWidth, scaleHeight, OfficeFiles.FormatOf(filterName), Color.White);
        }

        public IEnumerator GetEnumerator()
        {
            return shapes.GetEnumerator();
        }

        public Shape AddPicture(string fileName, MsoTriState linkToFile, MsoTriState saveWithDocument, float left, float top, float width, float height)
        {
            PptShape shape = new PptShape(MsoShapeType.msoPicture);
            shape.Left = left;
            shape.Top = top;
            shape.Width = width;
            shape.Height = height;
            shapes.Add(shape);
            return shape;
        }
    }

    /// <summary>
    /// A picture added to a slide. Copying it or its text puts nothing on the clipboard.
    /// </summary>
    internal class PptShape : Shape, TextFrame, TextRange
    {
        internal PptShape(MsoShapeType type)
        {
            Type = type;
            Visible = MsoTriState.msoTrue;
            LockAspectRatio = MsoTriState.msoFalse;
        }

        public float Left { get; set; }

        public float Top { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public float Rotation { get; set; }

        public MsoTriState Visible { get; set; }

        public MsoTriState LockAspectRatio { get; set; }

        public MsoShapeType Type { get; private set; }

        public TextFrame TextFrame
        {
            get { return this; }
        }

        public TextRange TextRange
        {
            get { return this; }
        }

        public void Copy()
        {
        }

        /// <summary>
        /// Writes a blank, transparent PNG of the asked size.
        /// </summary>
        public void Export(string pathName, PpShapeFormat filter, int scaleWidth, int scaleHeight, PpExportMode exportMode)
        {
            OfficeFiles.SaveBlank(pathName, scaleWidth, scaleHeight, ImageFormat.Png, Color.Transparent);
        }

        void TextRange.Copy()
        {
        }

        public void PasteSpecial(PpPasteDataType dataType, MsoTriState displayAsIcon, string iconFileName, int iconIndex, string iconLabel, MsoTriState link)
        {
        }
    }
}

namespace Microsoft.Office.Interop.Word
{
    using Microsoft.Office.Core;

    public enum WdInformation
    {
        wdNumberOfPagesInDocument
    }

    public enum WdSaveOptions
    {
        wdDoNotSaveChanges
    }

    public interface Application
    {
        Documents Documents { get; }

        string ActivePrinter { get; set; }

        Selection Selection { get; }

        int BackgroundPrintingStatus { get; }

        void Quit(ref object saveChanges, ref object originalFormat, ref object routeDocument);
    }

    /// <summary>
    /// The Word program. Nothing prints, so BackgroundPrintingStatus is always 0.
    /// </summary>
    public class ApplicationClass : Application, Documents, Selection
    {
        public ApplicationClass()
        {
            ActivePrinter = "";
        }

        public Application Application
        {
            get { return this; }
        }

        public Documents Documents
        {
            get { return this; }
        }

        public string ActivePrinter { get; set; }

        public Selection Selection
        {
            get { return this; }
        }

        public int BackgroundPrintingStatus
        {
            get { return 0; }
        }

        public void Quit(ref object saveChanges, ref object originalFormat, ref object routeDocument)
        {
        }

        Document Documents.Open(ref object fileName, ref object confirmConversions, ref object readOnly, ref object addToRecentFiles,
            ref object passwordDocument, ref object passwordTemplate, ref object revert, ref object writePasswordDocument,
            ref object writePasswordTemplate, ref object format, ref object encoding, ref object visible,
            ref object openAndRepair, ref object documentDirection, ref object noEncodingDialog, ref object xmlTransform)
        {
            OfficeFiles.CheckExists(fileName as string, "Word");
            return new WordDocument();
        }

        /// <summary>
        /// The number of pages of the open document: a blank one has one.
        /// </summary>
        object Selection.get_Information(WdInformation type)
        {
            return 1;
        }
    }

    public interface Documents
    {
        Document Open(ref object fileName, ref object confirmConversions, ref object readOnly, ref object addToRecentFiles,
            ref object passwordDocument, ref object passwordTemplate, ref object revert, ref object writePasswordDocument,
            ref object writePasswordTemplate, ref object format, ref object encoding, ref object visible,
            ref object openAndRepair, ref object documentDirection, ref object noEncodingDialog, ref object xmlTransform);
    }

    public interface Document
    {
        void PrintOutOld(ref object background, ref object append, ref object range, ref object outputFileName,
            ref object from, ref object to, ref object item, ref object copies, ref object pages, ref object pageType,
            ref object printToFile, ref object collate, ref object activePrinterMacGX, ref object manualDuplexPrint);

        void Close(ref object saveChanges, ref object originalFormat, ref object routeDocument);
    }

    public interface Selection
    {
        object get_Information(WdInformation type);
    }

    internal class WordDocument : Document
    {
        // There is no printer behind the stand-in: nothing is printed.
        public void PrintOutOld(ref object background, ref object append, ref object range, ref object outputFileName,
            ref object from, ref object to, ref object item, ref object copies, ref object pages, ref object pageType,
            ref object printToFile, ref object collate, ref object activePrinterMacGX, ref object manualDuplexPrint)
        {
        }

        public void Close(ref object saveChanges, ref object originalFormat, ref object routeDocument)
        {
        }
    }
}

namespace Microsoft.Office.Interop.Excel
{
    using Microsoft.Office.Core;

    /// <summary>
    /// The Excel program, which is also its list of workbooks. Quit does nothing, since nothing
    /// was started.
    /// </summary>
    public class ApplicationClass : Workbooks
    {
        public Workbooks Workbooks
        {
            get { return this; }
        }

        public Workbook Open(string filename, object updateLinks, object readOnly, object format, object password,
            object writeResPassword, object ignoreReadOnlyRecommended, object origin, object delimiter, object editable,
            object notify, object converter, object addToMru, object local, object corruptLoad)
        {
            OfficeFiles.CheckExists(filename, "Excel");
            return new ExcelWorkbook();
        }

        public void Quit()
        {
        }
    }

    public interface Workbooks
    {
        Workbook Open(string filename, object updateLinks, object readOnly, object format, object password,
            object writeResPassword, object ignoreReadOnlyRecommended, object origin, object delimiter, object editable,
            object notify, object converter, object addToMru, object local, object corruptLoad);
    }

    public interface Workbook
    {
        Sheets Worksheets { get; }

        void PrintOut(object from, object to, object copies, object preview, object activePrinter, object printToFile,
            object collate, object prToFileName);

        void Close(object saveChanges, object filename, object routeWorkbook);
    }

    public interface Sheets
    {
        int Count { get; }
    }

    public interface Worksheet
    {
    }

    internal class ExcelWorkbook : Workbook, Sheets
    {
        public Sheets Worksheets
        {
            get { return this; }
        }

        // A blank workbook has one worksheet.
        public int Count
        {
            get { return 1; }
        }

        // There is no printer behind the stand-in: nothing is printed.
        public void PrintOut(object from, object to, object copies, object preview, object activePrinter, object printToFile,
            object collate, object prToFileName)
        {
        }

        public void Close(object saveChanges, object filename, object routeWorkbook)
        {
        }
    }
}
