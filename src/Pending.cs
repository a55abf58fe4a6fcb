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
    }

    // ---- issue 5: the surfaces and effects ----
    public class PerPixelAlphaForm : Form
    {
        public void SetBitmap(Bitmap bitmap) { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void SetBitmap(Bitmap bitmap, byte opacity) { throw new NotImplementedException(PendingIssue.Surfaces); }
    }

    public class frmSelectionSurface : Form
    {
        public Graphics bz_drawingSurface;
        public Rectangle FocusRectangle { get; set; }
        public void InvalidateEx() { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void SetDoubleBuffer(bool value) { throw new NotImplementedException(PendingIssue.Surfaces); }
    }

    public class frmEffectSurface : Form
    {
        public void PageInit() { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void UpdateScreen(IObject obj) { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void InvalidateEx() { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void FreeEffect() { throw new NotImplementedException(PendingIssue.Surfaces); }
    }

    public class frmScreenShade : Form
    {
        public void PageInit() { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void InvalidateEx() { throw new NotImplementedException(PendingIssue.Surfaces); }
    }

    public class frmMediaSurface : Form
    {
        public void NewMedia(IObject obj) { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void StartMedia(CBoard board) { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void StopMedia(CBoard board) { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void UpdateMediaOwner() { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void ClearMediaOwner(CBoard board) { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void ResizeFlash(IObject obj) { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void ResizeFlash(List<IObject> list) { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void RemoveFlash(IObject obj) { throw new NotImplementedException(PendingIssue.Surfaces); }
    }

    public class frmMediaVideoSurface : Form
    {
        public Bitmap GetBitmap() { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void SetMouseDown(MouseEventArgs e) { throw new NotImplementedException(PendingIssue.Surfaces); }
    }

    public class frmMediaGifSurface : Form
    {
        public Bitmap GetBitmap() { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void SetMouseDown(MouseEventArgs e) { throw new NotImplementedException(PendingIssue.Surfaces); }
    }

    public class frmMediaFlashSurface : Form
    {
        public Bitmap GetBitmap() { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void SetMouseDown(MouseEventArgs e) { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void FlashMethod_SetVariable(string name, string value) { throw new NotImplementedException(PendingIssue.Surfaces); }
    }

    public class frmTextSurface : Form
    {
        public RichTextBox RichTextBox { get; set; }
        public frmRTFGenerator RtfGenerator { get; set; }
        public bool IsShowSurface { get; set; }
        public bool IsNew { get; set; }
        public bool AutoResizeText { get; set; }
        public void OpenTextShape(CTextBox textBox, Point shift) { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void UpdateShape(CTextBox textBox, bool a) { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void ShowSurface() { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void NewTextShape() { throw new NotImplementedException(PendingIssue.Surfaces); }
        public IObject GetTextShape() { throw new NotImplementedException(PendingIssue.Surfaces); }
    }

    public class RichTextBoxEx : RichTextBox
    {
        public string RTFtoEMF(bool a) { throw new NotImplementedException(PendingIssue.Surfaces); }
    }

    public class frmTextBox : Form
    {
        public enum TextBoxMode { Other }
        public TextBoxMode TMode { get; set; }
        public string Title { get; set; }
        public void SetColorLabel() { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void SetForeColor(Color color, int a) { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void SetMultiline() { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void SetSmall() { throw new NotImplementedException(PendingIssue.Surfaces); }
    }

    public class frmSpinnerSurface : Form
    {
        public void DrawSpinner(Point p, int index) { throw new NotImplementedException(PendingIssue.Surfaces); }
        public void ClearSpinner() { throw new NotImplementedException(PendingIssue.Surfaces); }
    }

    public class frmSplashScreen : Form
    {
        public frmSplashScreen() { throw new NotImplementedException(PendingIssue.Surfaces); }
    }

    public class frmScreenLoader : Form
    {
        public event EventHandler OnWork;
        public int TotalCount { get; set; }
        public int CurrentCount { get; set; }
        public string FileName { get; set; }
        public string SpinnerText { get; set; }
    }

    public class frmDocScrollBar : Form
    {
        public float Value { get; set; }
        public void UpdatePage() { throw new NotImplementedException(PendingIssue.Surfaces); }
    }

    public class frmRecordRect : Form { }

    public class ImageViewer : UserControl
    {
        public bool IsActive { get; set; }
        public MediaType MediaType { get; set; }
        public FileInfo MediaFile { get; set; }
        public bool Border { get; set; }
        public void LoadImage(Bitmap bitmap, int width, int height, bool a) { throw new NotImplementedException(PendingIssue.Surfaces); }
    }

    public class ThumbnailFlowLayoutPanel : FlowLayoutPanel { }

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

