namespace ZenraNor
{
    /// <summary>
    /// The long press that stands for a right click ("EnableRightMenu"): Ticks is when the press
    /// began, -1 while none is timed; SpinnerIndx the next frame of the spinner, from 1.
    /// </summary>
    public class PopupMenuVariable
    {
        public bool RightMenuEnable { get; set; }
        public int SpinnerIndx { get; set; } = 1;
        public int Ticks { get; set; } = -1;
    }
}
