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

    }

}

