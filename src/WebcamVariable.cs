namespace ZenraNor
{
    /// <summary>
    /// The webcam chosen and how it is shown: ShowMode "VR" fills the screen in place of the
    /// board, "VC" shows a small window. Kept in the [Webcam] section of the runtime settings.
    /// </summary>
    public class WebcamVariable
    {
        public string CaptureDevice { get; set; } = "";
        public int CaptureDeviceIndex { get; set; }
        public string ShowMode { get; set; } = "VC";

        public void LoadConfig(CINI ini)
        {
            CaptureDevice = ini.ReadValue("Webcam", "CaptureDevice", CaptureDevice);
            int index;
            if (int.TryParse(ini.ReadValue("Webcam", "CaptureDeviceIndex", ""), out index))
            {
                CaptureDeviceIndex = index;
            }
            ShowMode = ini.ReadValue("Webcam", "ShowMode", ShowMode);
        }

        public void SaveConfig(CINI ini)
        {
            ini.WriteValue("Webcam", "CaptureDevice", CaptureDevice);
            ini.WriteValue("Webcam", "CaptureDeviceIndex", CaptureDeviceIndex.ToString());
            ini.WriteValue("Webcam", "ShowMode", ShowMode);
        }
    }
}
