/*
 * Turns raw-input mouse events from one touch device into touch down, move and up calls on the
 * drawing surface, with an overlay form showing the touch cursors. UpdatePointStatus keeps one
 * PointStatus per device handle, scales the absolute position to screen pixels and turns button
 * flags into a status, then dispatches on the resulting status. The handlers act only in freehand
 * mode, and forward touches only while the overlay has at least two cursors. touchCount and
 * TouchManager.MultiTouchOnOff are shared between the handlers: a forwarded down raises them, the
 * last up or HidePBCursor resets them.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using IXDEVIO.WIB;

namespace ZenraNor
{
    public class PBTouch
    {
        public static PBTouch Instance = null;
        public bool IsAvailable;
        public bool Running;
        public static string HID = "VID_0451&PID_4421";
        public static PBTouch CreateInstance()
        {
            if (Instance == null)
            {
                Instance = new PBTouch();
                Instance.Init();
            }
            return Instance;
        }

        void Init()
        {
            // Lowercased so it can be matched against the lowercased device name in
            // UpdatePointStatus.
            HID = HID.Trim().ToLower();
        }

        public void Start()
        {
           
        }

        void CrossThread(System.Action action)
        {
            // Runs the action on the overlay form's UI thread when called from another thread, and
            // directly otherwise.
            if (PBForm.CreateInstance.InvokeRequired)
                PBForm.CreateInstance.Invoke(action);
            else
                action();
        }


        void ShowPBCursor()
        {
            // Guarding on Visible keeps each Cursor.Hide paired with the Cursor.Show in
            // HidePBCursor.
            if (!PBForm.CreateInstance.Visible)
            {
                PBForm.CreateInstance.Owner = CV.s_frmFishEyeRightMenu;
                PBForm.CreateInstance.Show();
                Cursor.Hide();
            }
        }

        void HidePBCursor()
        {
            // Checks Instance rather than CreateInstance so hiding never creates the form.
            if (PBForm.Instance != null)
            {
                if (PBForm.Instance.Visible)
                {
                    PBForm.CreateInstance.Owner = null;
                    PBForm.CreateInstance.Hide();
                    PBForm.CreateInstance.MyCursor.Clear();
                    Cursor.Show();
                    CV.s_frmFishEyeMenu.CheckArraw();
                }
            }
            // The touch counter and multi-touch flag are reset even when the form was not visible.
            touchCount = 0;
            TouchManager.MultiTouchOnOff = false;
        }

        public void Stop()
        {
            if (!Running)
                    return;
            Running = false;
            SharpDX.RawInput.Device.MouseInput -= Device_MouseInput;
        }

        void Device_MouseInput(object sender, SharpDX.RawInput.MouseInputEventArgs e) // 原始输入设备,线程处理函数
        {
            UpdatePointStatus(e);
        }
        void OnTouchDown(int eX, int eY, int penID)
        {
            if (CV.DrawVar.MyDrawType != DrawVariable.DrawingType.FreeHand)
                return;
            // Touches over a current fish-eye menu item hide the overlay instead, and a touch
            // inside the trash bounds clears everything; neither is forwarded or counted.
            if (PBForm.Instance != null && PBForm.Instance.MyCursor.Count >= 2)
            {
                if (CV.s_frmFishEyeMenu.FishEyeList.CurrentItem != null)
                {
                    HidePBCursor();
                    return;
                }
                else if (CV.s_frmFishEyeRightMenu.FishEyeList.CurrentItem != null)
                {
                    HidePBCursor();
                    return;
                }else if (CV.s_frmTrash.Bounds.Contains(eX, eY))
                {
                    CV.s_frmFishEyeMenu.ButtonBaseClick("ClearAll");
                    return;
                }
                TouchManager.MultiTouchOnOff = true;
                touchCount++;
                CV.s_frmDrawSurface.OnTouchDownHandler(HID, penID.ToString(), eX, eY);
            }
        }
        void OnTouchMove(int eX, int eY, int penID)
        {
            if (CV.DrawVar.MyDrawType != DrawVariable.DrawingType.FreeHand)
                return;
            if (PBForm.Instance != null && PBForm.Instance.MyCursor.Count >= 2)
            {
                ShowPBCursor();
            }
            PBForm.CreateInstance.UpdateCursor(mPointStatus[penID],eX, eY);
            // Time of the latest move, taken from Environment.TickCount.
            touchTick = System.Environment.TickCount;
        }
        void OnTouchMoveDown(int eX, int eY, int penID)
        {

            if (CV.DrawVar.MyDrawType != DrawVariable.DrawingType.FreeHand)
                return;
            // Moves are forwarded only after a down has turned on MultiTouchOnOff.
            if (!TouchManager.MultiTouchOnOff)
                return;
            if (PBForm.Instance != null && PBForm.Instance.MyCursor.Count >= 2)
            {
                CV.s_frmDrawSurface.OnTouchMoveHandler(HID, penID.ToString(), eX, eY);
            }
            PBForm.CreateInstance.UpdateCursor(mPointStatus[penID],eX, eY);
            touchTick = System.Environment.TickCount;
        }

        void OnTouchUp(int eX, int eY, int penID)
        {
            if (CV.DrawVar.MyDrawType != DrawVariable.DrawingType.FreeHand)
                return;
            if (PBForm.Instance != null && PBForm.Instance.MyCursor.Count >= 2)
            {
                CV.s_frmDrawSurface.OnTouchUpHandler(HID, penID.ToString(), eX, eY);
                touchCount--;
                // Clamped at zero so extra ups cannot drive the count negative; the last up
                // switches multi-touch off.
                if (touchCount <= 0)
                {
                    touchCount = 0;
                    TouchManager.MultiTouchOnOff = false;
                }
            }
        }

        /// <summary>
        /// Keyed by the raw device handle, so each input device keeps its own PointStatus, created
        /// on its first event.
        /// </summary>
        private Dictionary<int, PointStatus> mPointStatus = new Dictionary<int, PointStatus>();
        int touchTick;
  
        /// <summary>
        /// Forwarded downs minus forwarded ups.
        /// </summary>
        int touchCount;
        void UpdatePointStatus(SharpDX.RawInput.MouseInputEventArgs evt)
        {
            PointStatus point = null;
            int pId = evt.Device.ToInt32();
            mPointStatus.TryGetValue(pId, out point);
            System.Drawing.Rectangle bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            // Raw absolute coordinates span 0 to 65535 and are scaled to the primary screen; with
            // a width of 1920, X = 32768 divides by 65535/1920 ≈ 34.13 to give about 960.
            PointF tDest = new PointF(evt.X / (65535.0F / bounds.Width), evt.Y / (65535.0F / bounds.Height));
            
            if (point == null)
            {
                point = new PointStatus(pId);
                mPointStatus.Add(pId, point);
            }
            // Events are handled only when the lowercased device name contains HID past its first
            // character; other devices still get a PointStatus entry.
            if (evt.Name.ToLower().IndexOf(HID) > 0)
            {
                point.Tick = System.Environment.TickCount;
                string status = "NONE";
                // Flag bit 0x1 means down and 0x2 means up; if both are set, down wins.
                if (((int)evt.ButtonFlags & 0x1) == 1)
                {
                    status = "DOWN";
                }
                else if (((int)evt.ButtonFlags & 0x2) == 2)
                {
                    status = "UP";
                }
                else
                {
                    status = "NONE";
                }
                lastx = tDest.X;
                lasty = tDest.Y;
                lastm = status;
                point.Update(pId, tDest.X, tDest.Y, status);

                //状态托管
                if (point.Status == "DOWN")
                    OnTouchDown((int)point.X, (int)point.Y, point.Id);
                if (point.Status == "MOVEDOWN")
                    OnTouchMoveDown((int)point.X, (int)point.Y, point.Id);
                if (point.Status == "UP")
                    OnTouchUp((int)point.X, (int)point.Y, point.Id);
                if (point.Status == "MOVE")
                    OnTouchMove((int)point.X, (int)point.Y, point.Id);
            }
        }
        /// <summary>
        /// Last handled position and raw status, -1 until a matching event arrives.
        /// </summary>
        float lastx = -1;
        float lasty = -1;
        string lastm;

        public override string ToString()
        {
            return "PBTouch.IsAvailable=" + IsAvailable.ToString();
        }
    }




}
