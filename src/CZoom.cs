using System.Drawing;

namespace ZenraNor
{
    /// <summary>
    /// The zoom of a board (EffectMode ZoomIn): the picture zoomed, the rate, and the pan.
    /// TotalPoint is the offset, in unscaled pixels, at which the zoomed picture and the objects
    /// are drawn; TotalPointOld is that offset when the current pan began.
    /// </summary>
    public class CZoom
    {
        public float ZoomRate { get; set; } = 1f;
        public Point TotalPoint { get; set; }
        public Point TotalPointOld { get; set; }
        public Bitmap EffectBitmap { get; set; }

        /// <summary>
        /// Releases the picture and returns to rate 1 with no pan begun.
        /// </summary>
        public void FreeAll()
        {
            if (EffectBitmap != null)
            {
                EffectBitmap.Dispose();
                EffectBitmap = null;
            }
            ZoomRate = 1f;
            TotalPointOld = Point.Empty;
        }
    }
}
