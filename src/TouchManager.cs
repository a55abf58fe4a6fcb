/*
 * Works out which touch input sources are available and starts or stops the PBTouch source to
 * match. CheckDualPenDevice1 ignores calls that come within 100 ms of the last accepted one. It
 * then runs the check at once and again once a second for five seconds on a background thread.
 * Each check runs on the UI thread of frmMouseSurface.Instance. It reads the digitizer system
 * metric to set the availability of WinTouch and WinPointer. It then looks for PBTouch's USB
 * device.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZenraNor
{
	public class TouchManager
	{
        public static CTouchPenList TouchPenList = new CTouchPenList();
		public static bool MultiTouchOnOff = false;
		public static int CheckTick = 0;

        public static void CheckDualPenDevice1(List<String> param)
        {
            var tick = Environment.TickCount;
            // Subtracting the tick counts gives the elapsed milliseconds even after TickCount
            // wraps. For example, a second call 50 ms after an accepted one returns here.
            if (tick - CheckTick < 100)
                return;
            CheckTick = tick;
            CheckDualPenDevice2(param);
            // The same param list is captured and rechecked five times, so a device that shows up
            // within about five seconds is still picked up.
            Thread t = new Thread(() =>
            {
                for (int i = 0; i < 5; i++)
                {
                    Thread.Sleep(1000);
                    CheckDualPenDevice2(param);
                }
            });
            t.Start();
        }

        public static void CheckDualPenDevice2(List<String> param)
        {
            if (frmMouseSurface.Instance.InvokeRequired)
            {
                // Invoke blocks the calling thread, including the polling thread, until the check
                // has run on the UI thread.
                frmMouseSurface.Instance.Invoke(new MyAction1<List<String>>(CheckDualPenDevice2), new Object[] { param });
                return;
            }
            var sm0001 = API.GetSystemMetrics((int)API.SystemMetrics.SM_DIGITIZER); // Windows 內部觸控偵測是否可用?
            // WinTouch and WinPointer are both driven by the same NID_MULTI_INPUT bit, so they are
            // always flagged together.
            WinTouch.CreateInstance().IsAvailable = (0 != (sm0001 & (int)API.DigitizerState.NID_MULTI_INPUT)) ? true : false;
            WinPointer.CreateInstance().IsAvailable = (0 != (sm0001 & (int)API.DigitizerState.NID_MULTI_INPUT)) ? true : false;
			PBTouch.CreateInstance().IsAvailable = Utilities.GetUSBDevices(PBTouch.HID);
			if (PBTouch.CreateInstance().IsAvailable)
				PBTouch.CreateInstance().Start();
			else
				PBTouch.CreateInstance().Stop();
            System.Console.WriteLine(WinTouch.CreateInstance().ToString());
            System.Console.WriteLine(WinPointer.CreateInstance().ToString());
			System.Console.WriteLine(PBTouch.CreateInstance().ToString());
		}
    }
}
