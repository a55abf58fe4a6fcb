/*
 * A top-most borderless form that takes mouse, keyboard, drag-and-drop and touch input and
 * forwards it to CV.s_frmDrawSurface. In selection mode, a left-button release over the s_frmArt
 * window hands the current shape to that form and then runs a TrashShape command on it. KeyDown
 * maps keys to draw-surface menu items, fish-eye menu buttons, shape nudges and page changes.
 * WndProc sends touch messages to WinTouch and device-change messages to OnDeviceChange; on
 * Windows 8 it sends every other message to WinPointer. Instance points at the most recently
 * constructed form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;

namespace ZenraNor
{
    public class frmMouseSurface : Form
    {
        private const int GWL_EXSTYLE = (-20);
        private const int WS_EX_TOOLWINDOW = 0x00000080;
        private const int WS_EX_APPWINDOW = 0x00040000;

        public static frmMouseSurface Instance;
        /// <summary>
        /// True only after RegisterTouchWindow reported success, so CloseMultiTouch unregisters
        /// only a window that was registered.
        /// </summary>
        private bool multiTouchOnOff = false;
        public frmMouseSurface()
        {
            InitializeComponent();
            Instance = this;

            try
            {
                bool isOpenMultiTouch = CV.isOpenMultitouch;
            }
            catch
            {
            }
        }

        /// <summary>
        /// The handle exists by now. The extended style is read, WS_EX_TOOLWINDOW is added and
        /// WS_EX_APPWINDOW is cleared, which in Win32 keeps the window off the taskbar.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            API.SetWindowLong(this.Handle, GWL_EXSTYLE,
                (API.GetWindowLong(this.Handle, GWL_EXSTYLE) | WS_EX_TOOLWINDOW) & ~WS_EX_APPWINDOW);
        }

        /// <summary>
        /// Logout(true) runs after the Closing handlers even if one of them set e.Cancel, and it
        /// needs s_frmFishEyeMenu to be assigned.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            CV.s_frmFishEyeMenu.Logout(true);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // frmMouseSurface
            // 
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmMouseSurface";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "frmMouseSurface";
            this.TopMost = true;
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.frmMouseSurface_MouseDoubleClick);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.frmMouseSurface_DragDrop);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.frmMouseSurface_DragOver);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.frmMouseSurface_MouseUp);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.frmMouseSurface_MouseMove);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmMouseSurface_KeyDown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frmMouseSurface_MouseDown);
            this.ResumeLayout(false);

        }

        protected override CreateParams CreateParams
        {
            get
            {
                // Extended style bit 32 is added only when OSInfo.IsWindows8 is false.
                CreateParams Params = base.CreateParams;
                if (!OSInfo.IsWindows8)
                    Params.ExStyle |= 32;

                return Params;
            }
        }

        /// <summary>
        /// Left empty so no background is erased or filled before painting.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Keyboard shortcuts reach frmMouseSurface_KeyDown only while this form has focus; Focus()
        /// is called only when it does not have it.
        /// </summary>
        public void CheckSurfaceFocus()
        {
            if (this.Focused)
            {
                return;
            }
            else
            {
                this.Focus();
            }
        }

        #region MouseEvent

        public void frmMouseSurface_MouseDown(object sender, MouseEventArgs e)
        {
            // Each mouse handler forwards to the draw surface first; an exception is shown in a
            // message box instead of escaping the event handler.
            try
            {
                CV.s_frmDrawSurface.frmSurface_MouseDown(sender, e);
            }
            catch (Exception ex)
            {
                MessageBox.Show("frmMouseSurface_MouseDown=" + ex.ToString());
            }
        }

        public void frmMouseSurface_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                CV.s_frmDrawSurface.frmSurface_MouseMove(sender, e);
                if (e.Button == MouseButtons.Left)
                {
                    // Applies only while dragging with the left button in selection mode, with an
                    // art form not on a background node and a current shape. The cursor becomes
                    // FileCursor over s_frmArt.Bounds and ArrowCursor elsewhere, and it is
                    // assigned only when it differs.
                    if (CV.DrawVar.MyDrawType == DrawVariable.DrawingType.Selection &&
                        CV.s_frmArt != null &&
                        !CV.s_frmArt.IsBackgroundNode &&
                        CV.DrawVar.CurrentBoard.Shape != null)
                    {
                        if (CV.s_frmArt.Bounds.Contains(e.Location))
                        {
                            if (CV.s_frmMouseSurface.Cursor != CV.CursorVar.FileCursor)
                                CV.s_frmMouseSurface.Cursor = CV.CursorVar.FileCursor;
                        }
                        else
                        {
                            if (CV.s_frmMouseSurface.Cursor != CV.CursorVar.ArrowCursor)
                                CV.s_frmMouseSurface.Cursor = CV.CursorVar.ArrowCursor;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("frmMouseSurface_MouseMove=" + ex.ToString());
            }
        }

        public void frmMouseSurface_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                // The draw surface handles the release before the drop onto the art form is
                // checked.
                CV.s_frmDrawSurface.frmSurface_MouseUp(sender, e);
                if (e.Button == MouseButtons.Left)
                {
                    if (CV.DrawVar.MyDrawType == DrawVariable.DrawingType.Selection &&
                       CV.s_frmArt != null &&
                       !CV.s_frmArt.IsBackgroundNode &&
                       CV.DrawVar.CurrentBoard.Shape != null)
                    {
                        // The shape must still be in the current board's ShapeList. It is passed
                        // to DragDropShape first, then a TrashShape command for a one-item list
                        // holding it is built and run with Do(true).
                        if (CV.s_frmArt.Bounds.Contains(e.Location) &&
                            CV.DrawVar.CurrentBoard.ShapeList.Contains(CV.DrawVar.CurrentBoard.Shape))
                        {
                            CV.s_frmArt.DragDropShape(CV.DrawVar.CurrentBoard.Shape);
                            List<IObject> shapes = new List<IObject>();
                            shapes.Add(CV.DrawVar.CurrentBoard.Shape);
                            CCommand command = CV.s_frmDrawSurface.ActionCommand(ActionType.TrashShape, shapes, null);
                            command.Do(true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("frmMouseSurface_MouseUp=" + ex.ToString());
            }

            if (CV.s_frmDrawSurface.IsMouseDown)
            {
                return;
            }
        }

        private void frmMouseSurface_DragDrop(object sender, DragEventArgs e)
        {
            CV.s_frmDrawSurface.frmSurface_DragDrop(sender, e);
        }

        private void frmMouseSurface_DragOver(object sender, DragEventArgs e)
        {
            CV.s_frmDrawSurface.frmSurface_DragOver(sender, e);
        }

        private void frmMouseSurface_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            CV.s_frmDrawSurface.frmSurface_DoubleClick(sender, e);
        }

        public void frmMouseSurface_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyData text includes modifiers, so "delete" and "f5" match only the bare keys:
            // Ctrl+Delete gives "delete, control" and is ignored.
            string keydata = e.KeyData.ToString().Trim().ToLower();
            if (keydata.Equals("delete"))
            {
                CV.s_frmDrawSurface.MenuItemClick(null, "DeleteSelected", null);
            }

            if (e.KeyValue == (int)Keys.N && e.Control)
            {
                CV.DrawVar.NewPage(true);
            }

            if (keydata.Equals("f5"))
            {
                CV.s_frmDrawSurface.MenuItemClick(null, "BackgroundStyle.Screen", null);
            }

            if (e.KeyValue == (int)Keys.A && e.Control)
            {
                CV.s_frmDrawSurface.MenuItemClick(CV.DrawVar.CurrentBoard.Shape, "SelectAll", null);
            }

            // G, Z and Y need Ctrl: Ctrl+G merges, and Ctrl+Z and Ctrl+Y send Undo and Redo to the
            // fish-eye menu.
            if (e.KeyValue == (int)Keys.G)
            {
                if (e.Control)
                {
                    CV.s_frmDrawSurface.MenuItemClick(CV.DrawVar.CurrentBoard.Shape, "Merge", null);
                }
            }
            else if (e.KeyValue == (int)Keys.Z)
            {
                if (e.Control)
                {
                    CV.s_frmFishEyeMenu.ButtonBaseClick("Undo");
                }
            }
            else if (e.KeyValue == (int)Keys.Y && e.Control)
            {
                CV.s_frmFishEyeMenu.ButtonBaseClick("Redo");
            }

            // Arrow keys nudge the selection by 10 pixels, or by 1 with Alt held; for example,
            // Alt+Left calls ShapeMove(-1, 0).
            if (e.KeyValue == (int)Keys.Left)
            {
                int left = -10; int top = 0;
                if (e.Alt) left = -1;
                CV.s_frmDrawSurface.ShapeMove(left, top);
            }
            else if (e.KeyValue == (int)Keys.Right)
            {
                int left = 10; int top = 0;
                if (e.Alt) left = 1;
                CV.s_frmDrawSurface.ShapeMove(left, top);
            }
            else if (e.KeyValue == (int)Keys.Up)
            {
                int left = 0; int top = -10;
                if (e.Alt) top = -1;
                CV.s_frmDrawSurface.ShapeMove(left, top);
            }
            else if (e.KeyValue == (int)Keys.Down)
            {
                int left = 0; int top = 10;
                if (e.Alt) top = 1;
                CV.s_frmDrawSurface.ShapeMove(left, top);
            }
            if (e.KeyValue == (int)Keys.PageUp)
            {
                CV.DrawVar.PrevPage();
            }
            else if (e.KeyValue == (int)Keys.PageDown)
            {
                CV.DrawVar.NextPage();
            }
        }

        #endregion

        #region MultiTouch
        /// <summary>
        /// Skipped when CV.isOpenMultitouch is false or on Windows 8, where WndProc decodes pointer
        /// messages instead; any exception is swallowed and leaves multiTouchOnOff unchanged.
        /// </summary>
        public void OpenMultiTouch()
        {
            try
            {
                if (!CV.isOpenMultitouch)
                {
                    return;
                }
                if (OSInfo.IsWindows8) return;
                multiTouchOnOff = User32.RegisterTouchWindow(this.Handle, User32.TouchWindowFlag.FineTouch);
            }
            catch { }
        }

        /// <summary>
        /// Does nothing unless a registration succeeded; the flag is reset after unregistering, so
        /// a second call returns at once.
        /// </summary>
        public void CloseMultiTouch()
        {
            try
            {
                if (multiTouchOnOff == false) return;
                User32.UnregisterTouchWindow(this.Handle);
                multiTouchOnOff = false;
            }
            catch { }
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            // cancel is set only by the WinTouch decoder; base.WndProc always runs, and when
            // cancel is true its result is replaced by 1 afterwards.
            bool cancel = false;
            switch (m.Msg)
            {
                case 537: OnDeviceChange(ref m); break;
                // Message 576 goes to WinTouch only; on Windows 8 the pointer decoder sees every
                // message other than 537 and 576, and its return value is not used.
                case 576: cancel = WinTouch.CreateInstance().DecodeTouch(ref m); break;
                default:
                    if (OSInfo.IsWindows8)
                    {
                        WinPointer.CreateInstance().DecodeTouch(ref m);
                    }
                    else
                    {
                        cancel = false;
                    }
                    break;
            }
            base.WndProc(ref m);
            if (cancel) m.Result = new IntPtr(1);
        }

        /// <summary>
        /// WParam 0x0007 triggers TouchManager.CheckDualPenDevice1(null); 32768 and 32772 are only
        /// logged to the console, and any other value is ignored.
        /// </summary>
        private void OnDeviceChange(ref Message m)
        {
            IntPtr e = m.WParam;
           
            switch (e.ToInt32())
            {
                case 0x0007: TouchManager.CheckDualPenDevice1(null); break;
                case 32768: Console.WriteLine(" arrived"); break;
                case 32772: Console.WriteLine(" remove"); break;
            }
        }

        #endregion
       
    }

}
