/*
 * Turns Windows touch messages into calls on CV.s_frmDrawSurface, but only in free-hand drawing
 * mode. DecodeTouch reads the TOUCHINPUT array the message refers to and forwards each point's
 * down, move or up event in client coordinates. A count of contacts that are down sets
 * TouchManager.MultiTouchOnOff on at a down and off when ups bring the count to zero.
 * CreateInstance makes one shared instance on first use.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ZenraNor
{
 public class WinTouch
 {

  public static WinTouch Instance = null;
  public bool IsAvailable = false;
  public bool Running = false;

  /// <summary>
  /// Later calls return the stored instance without running Init again.
  /// </summary>
  public static WinTouch CreateInstance()
  {
   if (Instance == null)
   {
    Instance = new WinTouch();
    Instance.Init();
   }
   return Instance;
  }

  private Int32 touchCount = 0;

  private void Init()
  {

  }

  public void Start()
  {
   if (Running)
    return;
   Running = true;
  }

  public void Stop()
  {
   Running = false;
  }

  public bool DecodeTouch(ref Message m)
  {
   if (CV.DrawVar.MyDrawType != DrawVariable.DrawingType.FreeHand)
   {
    return false;
   }
   // The message's WParam holds the number of touch points, and LParam is the handle that
   // GetTouchInputInfo reads.
   int numInputs = (int)m.WParam;
   TOUCHINPUT[] inputs = new TOUCHINPUT[numInputs];
   if (!User32.GetTouchInputInfo(m.LParam, numInputs, inputs, Marshal.SizeOf(inputs[0])))
   {
    return false;
   }

   int index;
   TOUCHINPUT ti;
   // The flags are tested in the order down, move, up, so a point carrying several of these flags
   // is handled only as the first one.
   for (index = 0; index < numInputs; index++)
   {
    ti = inputs[index];
    if (((ti.dwFlags & TouchInputMask.TOUCHEVENTF_DOWN) != 0))
    {
     OnTouchDownHandler(m.HWnd, ti);
    }
    else if (((ti.dwFlags & TouchInputMask.TOUCHEVENTF_MOVE) != 0))
    {
     OnTouchMoveHandler(m.HWnd, ti);
    }
    else if (((ti.dwFlags & TouchInputMask.TOUCHEVENTF_UP) != 0))
    {
     OnTouchUpHandler(m.HWnd, ti);
    }
   }

   User32.CloseTouchInputHandle(m.LParam);
   // Returns false in every case, including the free-hand and read-failure exits.
   return false;
  }

  private void OnTouchDownHandler(IntPtr hWnd, TOUCHINPUT ti)
  {
   TouchManager.MultiTouchOnOff = true;
   touchCount++;
   System.Drawing.Point p = ToClient(ti);
   int x = p.X;
   int y = p.Y;
   CV.s_frmDrawSurface.OnTouchDownHandler(ti.hSource.ToString(), ti.dwID.ToString(), x, y);
  }

  private System.Drawing.Point ToClient(TOUCHINPUT ti)
  {
   // TOUCHINPUT coordinates are in hundredths of a screen pixel, so x = 51234 becomes screen x 512
   // before PointToClient maps it to the draw surface.
   return CV.s_frmDrawSurface.PointToClient(new System.Drawing.Point((int)ti.x / 100, (int)ti.y / 100));
  }

  private void OnTouchMoveHandler(IntPtr hWnd, TOUCHINPUT ti)
  {
   string s = "S" + ti.hSource + "D" + ti.dwID;
   System.Drawing.Point p = ToClient(ti);
   int x = p.X;
   int y = p.Y;
   CV.s_frmDrawSurface.OnTouchMoveHandler(ti.hSource.ToString(), ti.dwID.ToString(), x, y);
  }

  private void OnTouchUpHandler(IntPtr hWnd, TOUCHINPUT ti)
  {
   string s = "S" + ti.hSource + "D" + ti.dwID;
   System.Drawing.Point p = ToClient(ti);
   int x = p.X;
   int y = p.Y;
   CV.s_frmDrawSurface.OnTouchUpHandler(ti.hSource.ToString(), ti.dwID.ToString(), x, y);
   touchCount--;
   // The count is clamped at zero, so an up without a matching down can't leave it negative.
   if (touchCount <= 0)
   {
    touchCount = 0;
    TouchManager.MultiTouchOnOff = false;
   }
  }

  public override string ToString()
  {
   return "WinTouch.IsAvailable=" + IsAvailable;
  }

 }
}
