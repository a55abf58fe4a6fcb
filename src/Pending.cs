// Placeholders for the missing types that later issues write for real. Every body throws
// NotImplementedException naming the issue that owns it; each issue moves its types out of this file.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZenraNor
{
    using System.Drawing.Drawing2D;
    using System.IO;

    internal static class PendingIssue
    {
        public const string Engine = "The drawing engine and documents (issue 3) is not written yet";
        public const string Scripts = "Action scripts on objects (issue 4) are not written yet";
        public const string Surfaces = "The surfaces and effects (issue 5) are not written yet";
        public const string Menus = "The menus and tool windows (issue 6) are not written yet";
        public const string Dialogs = "The wizard, the shape gallery and the dialogs (issue 7) are not written yet";
        }

    // ---- issue 3: the drawing engine and documents ----
    public class DrawVariable
    {
        public enum DrawingType { None, Selection, FreeHand, Eraser, DrawLine, DrawShape, Textbox, Stamp, FloodFill, Cut, ZoomIn, ZoomMove, Spotlight, SpotlightMove, ScreenShade, FilmSlide, DocumentMove }
        public enum BoardType { None, Normal }
        public enum CutType { Rectangle, Polygon }
        public enum ResizeNode { CBO_RGN_SIZE_TOPLEFT = 1, CBO_RGN_SIZE_TOP, CBO_RGN_SIZE_TOPRIGHT, CBO_RGN_SIZE_RIGHT, CBO_RGN_SIZE_BOTTOMRIGHT, CBO_RGN_SIZE_BOTTOM, CBO_RGN_SIZE_BOTTOMLEFT, CBO_RGN_SIZE_LEFT }
        public List<CBoard> BoardList { get; set; }
        public CBoard CurrentBoard { get; set; }
        public CBoard PreviousBoard { get; set; }
        public List<CPen> PenList { get; set; }
        public CPen CurrentPen { get; set; }
        public CEraser CurrentEraser { get; set; }
        public DrawingType MyDrawType { get; set; }
        public CShape.ShapeType MyShapeType { get; set; }
        public DrawingType F2Func { get; set; }
        public object F2_FuncObject { get; set; }
        public bool CaptureMode { get; set; }
        public CutType CutMode { get; set; }
        public List<Point> CutPoints { get; set; }
        public SelectionShapeMode SelectMode { get; set; }
        public bool IsDirty { get; set; }
        public Bitmap NoneBitmap { get; set; }
        public CBoard NewPage(bool update) { throw new NotImplementedException(PendingIssue.Engine); }
        public void NextPage() { throw new NotImplementedException(PendingIssue.Engine); }
        public void PrevPage() { throw new NotImplementedException(PendingIssue.Engine); }
        public void GotoPage(CBoard board) { throw new NotImplementedException(PendingIssue.Engine); }
        public void DelPage(CBoard board, bool update) { throw new NotImplementedException(PendingIssue.Engine); }
        public void ShowFirstPage() { throw new NotImplementedException(PendingIssue.Engine); }
        public void UpdateScreenNumber() { throw new NotImplementedException(PendingIssue.Engine); }
    }

    public class CZoom
    {
        public float ZoomRate { get; set; }
        public Point TotalPoint { get; set; }
        public Point TotalPointOld { get; set; }
        public Bitmap EffectBitmap { get; set; }
        public void FreeAll() { throw new NotImplementedException(PendingIssue.Engine); }
    }

    public class CSpotlight
    {
        public Size Size { get; set; }
        public int Width { get { return Size.Width; } }
        public int Height { get { return Size.Height; } }
        public bool Resize { get; set; }
        public Point ResizePoint { get; set; }
        public Point LastPoint { get; set; }
    }

    public class CBoard
    {
        public enum BackgroundStyle { None, White, Screen, Custom }
        /// <summary>The board types are DrawVariable's; this names them for the board.</summary>
        public static class BoardType
        {
            public const DrawVariable.BoardType None = DrawVariable.BoardType.None;
            public const DrawVariable.BoardType Normal = DrawVariable.BoardType.Normal;
        }
        public static Bitmap ParentImage;
        public CBoard(int id) { throw new NotImplementedException(PendingIssue.Engine); }
        public ShapeList ShapeList { get; set; }
        public CommandManager CommandManager { get; set; }
        public IObject Shape { get; set; }
        public IObject CloneShape { get; set; }
        public CStroke Stroke { get; set; }
        public bool WBMode { get; set; }
        public DrawVariable.DrawingType EffectMode { get; set; }
        public CZoom Zoom { get; set; }
        public CSpotlight Spotlight { get; set; }
        public Bitmap BgBitmap { get; set; }
        public BackgroundStyle BgStyle { get; set; }
        public string BoardID { get; set; }
        public string Title { get; set; }
        public string Tag { get; set; }
        public int ScreenNumber { get; set; }
        public Bitmap TempScreenBitmap { get; set; }
        public CBoard ParentBoard { get; set; }
        public DrawVariable.BoardType MyBoardType { get; set; }
        public bool IsOpenBoard { get; set; }
        public string OpenBoardPath { get; set; }
        public bool IsDelete { get; set; }
        public void UpdateTempScreen() { throw new NotImplementedException(PendingIssue.Engine); }
        public void OpenBoard() { throw new NotImplementedException(PendingIssue.Engine); }
        public void PreOpenBoardData() { throw new NotImplementedException(PendingIssue.Engine); }
        public void SetBackground(Bitmap screen) { throw new NotImplementedException(PendingIssue.Engine); }
        public void SaveBoard(string path, CZip zip, bool addToZip, string storagePath) { throw new NotImplementedException(PendingIssue.Engine); }
        public Bitmap PrintBoard(frmDrawSurfaceBase surface, bool a, bool b) { throw new NotImplementedException(PendingIssue.Engine); }
        public void GetAttachFiles(List<string> files) { throw new NotImplementedException(PendingIssue.Engine); }
        public void Dispose() { throw new NotImplementedException(PendingIssue.Engine); }
    }

    public class ShapeList : List<IObject>
    {
        public bool SkipDraw { get; set; }
        public List<CStroke> StrokeBuffer { get; set; }
        public List<IObject> PPShapeList { get; set; }
        public IObject this[string id] { get { throw new NotImplementedException(PendingIssue.Engine); } }
        public void DeleteShape(IObject obj) { throw new NotImplementedException(PendingIssue.Engine); }
        public void UnSelectedAll() { throw new NotImplementedException(PendingIssue.Engine); }
        public List<IObject> GetSelectedShape() { throw new NotImplementedException(PendingIssue.Engine); }
        public List<IObject> SelectInRectangle(Rectangle rect, Point shiftValue) { throw new NotImplementedException(PendingIssue.Engine); }
        public IObject GetShape(Point point, MouseButtons button) { throw new NotImplementedException(PendingIssue.Engine); }
        public int GetShapeIndex(IObject obj) { throw new NotImplementedException(PendingIssue.Engine); }
        public int FindIndex(IObject obj) { throw new NotImplementedException(PendingIssue.Engine); }
        public void DoMagnetic(IObject obj) { throw new NotImplementedException(PendingIssue.Engine); }
        public List<IObject> GetMagneticShape() { throw new NotImplementedException(PendingIssue.Engine); }
        public List<IObject> GetFilterShape(List<IObject> list, bool a, bool b) { throw new NotImplementedException(PendingIssue.Engine); }
        public List<IObject> GetAllShape() { throw new NotImplementedException(PendingIssue.Engine); }
        public void DoReadonly(bool value) { throw new NotImplementedException(PendingIssue.Engine); }
        public void DragDropObject(IObject target, List<IObject> list) { throw new NotImplementedException(PendingIssue.Engine); }
        public void OnLeave(CBoard board, string arg) { throw new NotImplementedException(PendingIssue.Engine); }
        public void OnLoad(CBoard board, string arg) { throw new NotImplementedException(PendingIssue.Engine); }
    }

    public class CommandManager
    {
        public void AddNewCommand(CCommand command) { throw new NotImplementedException(PendingIssue.Engine); }
        public void Undo(bool repaint) { throw new NotImplementedException(PendingIssue.Engine); }
        public void Redo(bool repaint) { throw new NotImplementedException(PendingIssue.Engine); }
        public void ClearAll() { throw new NotImplementedException(PendingIssue.Engine); }
    }

    public class CCommand
    {
        public object Tag { get; set; }
        public MyAction1<bool> DoOperation { get; set; }
        public MyAction1<bool> UndoOperation { get; set; }
        public void Do(bool repaint) { throw new NotImplementedException(PendingIssue.Engine); }
    }

    [Serializable]
    public class CObjectAttr { }

    public class ObneVexCore
    {
        public static void FreeHandCore() { throw new NotImplementedException(PendingIssue.Engine); }
        public static void TouchFreeHandCore(CTouchPen pen) { throw new NotImplementedException(PendingIssue.Engine); }
        public static void TouchFreeHandMove(CTouchPen pen) { throw new NotImplementedException(PendingIssue.Engine); }
        public static void ShiftObject(IObject obj) { throw new NotImplementedException(PendingIssue.Engine); }
        public static Point GetShiftValue() { throw new NotImplementedException(PendingIssue.Engine); }
        public static void DragObject() { throw new NotImplementedException(PendingIssue.Engine); }
        public static void FlickObject(IObject current, IObject obj, SelectionShapeMode mode, Point before, Point end) { throw new NotImplementedException(PendingIssue.Engine); }
        public static void DoLink(IObject obj) { throw new NotImplementedException(PendingIssue.Engine); }
        public static Bitmap ObjectToBitmap(IObject obj, bool a) { throw new NotImplementedException(PendingIssue.Engine); }
        public static void SerializeObject_To_File(IObject obj, string path, bool a) { throw new NotImplementedException(PendingIssue.Engine); }
        public static IObject RestoreObject_From_File(string path, bool a) { throw new NotImplementedException(PendingIssue.Engine); }
        public static IObject RestoreObject_From_File(string path, bool a, object b) { throw new NotImplementedException(PendingIssue.Engine); }
    }

    public class CZip
    {
        public delegate void ZipEventHandler(object sender, ZipEventArgs e);
        public event ZipEventHandler ZipCompressing;
        public event ZipEventHandler ZipCompressionStarted;
        public List<string> FileList { get; set; }
        public string ZipFilePath { get; set; }
        public string OutputPath { get; set; }
        public string Password { get; set; }
        public void AddFile(string path, string name, string folder) { throw new NotImplementedException(PendingIssue.Engine); }
        public void ExecZip() { throw new NotImplementedException(PendingIssue.Engine); }
        public void ExecUnZip() { throw new NotImplementedException(PendingIssue.Engine); }
        public string ViewFileToDisk(string name) { throw new NotImplementedException(PendingIssue.Engine); }
    }

    public class SFXWrapper : IDisposable
    {
        public SFXWrapper(string loaderDll) { throw new NotImplementedException(PendingIssue.Engine); }
        public void SetOutputFile(string path) { throw new NotImplementedException(PendingIssue.Engine); }
        public void SetSFXLoader(string path) { throw new NotImplementedException(PendingIssue.Engine); }
        public void AddFile(string path, string name, string folder) { throw new NotImplementedException(PendingIssue.Engine); }
        public void DoZip() { throw new NotImplementedException(PendingIssue.Engine); }
        public void Dispose() { throw new NotImplementedException(PendingIssue.Engine); }
    }

    public class BezierVariable
    {
        public bool UsingBezier { get; set; }
        public Point bz_tmpPt { get; set; }
        public int bz_Ticks { get; set; }
    }

    public class FlickVariable
    {
        public bool FlickEffect { get; set; }
    }

    public class PopupMenuVariable
    {
        public bool RightMenuEnable { get; set; }
        public int SpinnerIndx { get; set; }
        public int Ticks { get; set; }
    }

    public class WebcamVariable
    {
        public string CaptureDevice { get; set; }
        public int CaptureDeviceIndex { get; set; }
        public string ShowMode { get; set; }
        public void LoadConfig(CINI ini) { throw new NotImplementedException(PendingIssue.Engine); }
        public void SaveConfig(CINI ini) { throw new NotImplementedException(PendingIssue.Engine); }
    }

    public class RecorderVariable { }

    public class ResourceVariable
    {
        public System.Resources.ResourceManager EffectIconResource { get; set; }
    }

    public class DragVariable
    {
        public CFishEyeItem DragItem { get; set; }
        public int DragTickCount { get; set; }
    }

    public class CursorIcon
    {
        public Cursor ArrowCursor { get; set; }
        public Cursor CutCursor { get; set; }
        public Cursor EraserToolCursor1 { get; set; }
        public Cursor EraserToolCursor2 { get; set; }
        public Cursor EraserToolCursor3 { get; set; }
        public Cursor FileCursor { get; set; }
        public Cursor FloodFillCursor { get; set; }
        public Cursor HandCursor { get; set; }
        public Cursor InsertCursor { get; set; }
        public Cursor MoveCursor { get; set; }
        public Cursor OtherCursor { get; set; }
        public Cursor PencilToolCursor { get; set; }
        public Cursor RotateCursor { get; set; }
        public Cursor StampCursor { get; set; }
    }

    public partial class frmDrawSurfaceBase
    {
        public Point BeforePoint;
        public bool DropWaiting;
        public bool IsMouseDown;
        public bool MultiSelectShape;
        public bool autopaste;
        public ColorDialog ColorDialog;
        public void InvalidateEx() { throw new NotImplementedException(PendingIssue.Engine); }
        public void frmSurface_MouseDown(object sender, MouseEventArgs e) { throw new NotImplementedException(PendingIssue.Engine); }
        public void frmSurface_MouseMove(object sender, MouseEventArgs e) { throw new NotImplementedException(PendingIssue.Engine); }
        public void MenuItemClick(IObject obj, string command, object arg) { throw new NotImplementedException(PendingIssue.Engine); }
        public void ShapeMove(int left, int top) { throw new NotImplementedException(PendingIssue.Engine); }
        public void SaveTextBox() { throw new NotImplementedException(PendingIssue.Engine); }
        public CCommand ActionCommand(ActionType type, List<IObject> list, Dictionary<string, object> myhashtable) { throw new NotImplementedException(PendingIssue.Engine); }
    }

    // ---- issue 4: action scripts ----
    public class CParserVars
    {
        public CParserVars(IObject owner) { throw new NotImplementedException(PendingIssue.Scripts); }
        public Dictionary<string, double> Vars { get; set; }
        public Dictionary<string, string> StrVars { get; set; }
        public Dictionary<string, double[]> IntArray { get; set; }
        public Dictionary<string, string[]> StrArray { get; set; }
        public Dictionary<string, IObject> MyShapes { get; set; }
        public List<string>[] script;
        public int scnt;
        public int step;
        public int forStep;
        public bool forMode;
        public bool executeFor;
        public List<string> actionListFor;
        public bool whileMode;
        public string whileCond;
        public bool whileResult;
        public bool executeWhile;
        public List<string> actionListWhile;
        public bool ifMode;
        public bool ifResult;
        public bool tweenMode;
        public int ActionCommandSleepSecond;
        public state staus;
        public bool error;
        public int errorline;
        public void parseAction(CBoard board, string line) { throw new NotImplementedException(PendingIssue.Scripts); }
        public bool checkCond(string cond) { throw new NotImplementedException(PendingIssue.Scripts); }
        public bool checkCondStr(string cond) { throw new NotImplementedException(PendingIssue.Scripts); }
    }

    // ---- issue 6: the menus and tool windows ----
    public class CFishEyeItem
    {
        public CFishEyeItem(Bitmap icon, string name, string title, string tag, object obj, bool enabled) { throw new NotImplementedException(PendingIssue.Menus); }
        public Rectangle Bounds { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Tag { get; set; }
        public object Obj { get; set; }
        public int Index { get; set; }
        public bool Visible { get; set; }
        public bool Enable { get; set; }
        public bool ShowHint { get; set; }
        public bool IsMouseDown { get; set; }
        public bool IsMouseOver { get; set; }
        public Rectangle TextRectangle { get; set; }
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }
        public bool DoDrag { get; set; }
        public void SetImage(Bitmap bitmap) { throw new NotImplementedException(PendingIssue.Menus); }
        public void Paint(Graphics g, CFishEyeList.FishEyeFlag style) { throw new NotImplementedException(PendingIssue.Menus); }
        public void PaintTitle(Graphics g, CFishEyeList.FishEyeFlag style) { throw new NotImplementedException(PendingIssue.Menus); }
        public void Refresh() { throw new NotImplementedException(PendingIssue.Menus); }
    }

    public class CFishEyeList : List<CFishEyeItem>
    {
        public enum FishEyeFlag { BottomCenter, RightCenter, LeftCenter }
        public CFishEyeList() { }
        public CFishEyeList(IEnumerable<CFishEyeItem> items) : base(items) { }
        public FishEyeFlag FishEyeStyle { get; set; }
        public string Name { get; set; }
        public Control ParentControl { get; set; }
        public CFishEyeItem CurrentItem { get; set; }
        public int Height { get; set; }
        public List<CFishEyeItem> NoUseItemList { get; set; }
        public CFishEyeItem FindByName(string name) { throw new NotImplementedException(PendingIssue.Menus); }
        public CFishEyeItem GetFishEyeItem(Point p) { throw new NotImplementedException(PendingIssue.Menus); }
        public void Paint(Graphics g, int x, int y) { throw new NotImplementedException(PendingIssue.Menus); }
        public void LoadConfig(params CFishEyeList[] lists) { throw new NotImplementedException(PendingIssue.Menus); }
        public void SaveConfig() { throw new NotImplementedException(PendingIssue.Menus); }
    }

    public class FishEyeVariable
    {
        public int Skin { get; set; }
        public int SkinSize { get; set; }
        public int ItemWidth { get; set; }
        public bool ShowFishEye { get; set; }
        public bool ShowFloating { get; set; }
        public bool LeftBottomMenu { get; set; }
        public bool RightUpMenu { get; set; }
        public Bitmap GetIcon(string name) { throw new NotImplementedException(PendingIssue.Menus); }
        public float CurY(int y) { throw new NotImplementedException(PendingIssue.Menus); }
        public void LoadConfig(CINI ini) { throw new NotImplementedException(PendingIssue.Menus); }
    }

    public class frmFishEyeRightMenu : Form
    {
        public CFishEyeList FishEyeList { get; set; }
        public CFishEyeList FishPenList { get; set; }
        public CFishEyeList FishShapeList { get; set; }
        public bool IsMouseDown { get; set; }
        public int MouseClickTick { get; set; }
        public void InitMenu() { throw new NotImplementedException(PendingIssue.Menus); }
        public void ChangeFishEyeMenu(string name) { throw new NotImplementedException(PendingIssue.Menus); }
        public void PaintBackGround() { throw new NotImplementedException(PendingIssue.Menus); }
    }

    public class frmFishEyeLeftMenu : Form
    {
        public CFishEyeList FishEyeList { get; set; }
        public void InitMenu() { throw new NotImplementedException(PendingIssue.Menus); }
        public void PaintBackGround() { throw new NotImplementedException(PendingIssue.Menus); }
    }

    public class frmStatusMenu : Form
    {
        public void InvalidateEx(bool update) { throw new NotImplementedException(PendingIssue.Menus); }
        public void ZoomIn() { throw new NotImplementedException(PendingIssue.Menus); }
        public void ZoomOut() { throw new NotImplementedException(PendingIssue.Menus); }
        public void ZoomHand() { throw new NotImplementedException(PendingIssue.Menus); }
    }

    public class frmFisheyeCollapseMenu : Form
    {
        public frmFisheyeCollapseMenu(int corner) { throw new NotImplementedException(PendingIssue.Menus); }
        public bool IsCollapse { get; set; }
        public bool CheckLocation { get; set; }
        public Point LastLocation { get; set; }
        public int LastValue { get; set; }
        public void doCollapse(bool collapse) { throw new NotImplementedException(PendingIssue.Menus); }
        public void ChangeLocation() { throw new NotImplementedException(PendingIssue.Menus); }
        public void InvalidateEx() { throw new NotImplementedException(PendingIssue.Menus); }
    }

    public class frmTrash : Form
    {
        public Bitmap CurrentBitmap { get; set; }
        public bool CheckLocation { get; set; }
        public Point LastLocation { get; set; }
        public void ChangeFace(bool over) { throw new NotImplementedException(PendingIssue.Menus); }
        public void ChangeLocation() { throw new NotImplementedException(PendingIssue.Menus); }
        public void InvalidateEx() { throw new NotImplementedException(PendingIssue.Menus); }
    }

    public class frmIconFunc : Form
    {
        public CFishEyeItem fItem { get; set; }
        public void SetFunc(CFishEyeItem item, Size size) { throw new NotImplementedException(PendingIssue.Menus); }
        public void CheckItemWhere(Point p) { throw new NotImplementedException(PendingIssue.Menus); }
    }

    public class frmFloatingTool : Form { }
    public class frmQuickGroup : Form { }
    public class frmVirtualTools : Form { }

    public class frmFormatter : Form
    {
        public enum FormatterType { Pen, Line, Shape, Stamp, Cut, Text }
        public FormatterType FormatterStyle { get; set; }
        public bool IsShowSurface { get; set; }
        public Color ShapeBorderColor { get; set; }
        public Color ShapeFillColor { get; set; }
        public int ShapeBold { get; set; }
        public float ShapeAlpha { get; set; }
        public DashStyle ShapeDashStyle { get; set; }
        public LineCap ShapeLineCapStart { get; set; }
        public LineCap ShapeLineCapEnd { get; set; }
        public void ChangeFormatter(FormatterType type) { throw new NotImplementedException(PendingIssue.Menus); }
        public void ShowSurface() { throw new NotImplementedException(PendingIssue.Menus); }
        public void RecoverPen() { throw new NotImplementedException(PendingIssue.Menus); }
        public void ClearObject() { throw new NotImplementedException(PendingIssue.Menus); }
        public void SetObject(IObject obj) { throw new NotImplementedException(PendingIssue.Menus); }
        public void SetRichTextBox(RichTextBox box) { throw new NotImplementedException(PendingIssue.Menus); }
        public void UpdateButton_PenColor(Color color, int a) { throw new NotImplementedException(PendingIssue.Menus); }
        public void CheckMouseEnter(Point p) { throw new NotImplementedException(PendingIssue.Menus); }
    }

    public class MyMenuButton : Control
    {
        public enum LockButtonMode { None, MouseDown }
        public Bitmap _一般 { get; set; }
        public Bitmap _按下 { get; set; }
        public Bitmap _移上 { get; set; }
        public Bitmap _無作用 { get; set; }
        public bool _Enable { get; set; }
        public bool _Locked { get; set; }
        public LockButtonMode _LockedMode { get; set; }
        public bool _AutoSize { get; set; }
        public string Information { get; set; }
        public event EventHandler _doClick;
    }

    // ---- issue 7: the wizard, the gallery and the dialogs ----
    public class frmWizard : Form
    {
        public enum TabCategorys { Service, Printer }
        public TabCategorys TabMode { get; set; }
    }

    public class frmArt : Form
    {
        public bool IsBackgroundNode { get; set; }
        public static MediaType ValidateMediaType(FileInfo file) { throw new NotImplementedException(PendingIssue.Dialogs); }
        public void DragDropShape(IObject obj) { throw new NotImplementedException(PendingIssue.Dialogs); }
    }

}

