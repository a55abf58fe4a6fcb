using System.Drawing;

namespace ZenraNor
{
    /// <summary>
    /// The spotlight of a board (EffectMode Spotlight): the lit area's size and its centre
    /// (LastPoint). While Resize is set a drag from ResizePoint changes the size.
    /// </summary>
    public class CSpotlight
    {
        public Size Size { get; set; } = new Size(300, 300);
        public int Width { get { return Size.Width; } }
        public int Height { get { return Size.Height; } }
        public bool Resize { get; set; }
        public Point ResizePoint { get; set; }
        public Point LastPoint { get; set; } = new Point(Utilities.ScreenArea.Width / 2, Utilities.ScreenArea.Height / 2);
    }
}
