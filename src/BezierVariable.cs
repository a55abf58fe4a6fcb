using System.Drawing;

namespace ZenraNor
{
    /// <summary>
    /// Curve smoothing of pen strokes: with UsingBezier a stroke is drawn as Bezier curves through
    /// its points. bz_tmpPt and bz_Ticks are the last point and the time a pen started at.
    /// </summary>
    public class BezierVariable
    {
        public bool UsingBezier { get; set; }
        public Point bz_tmpPt { get; set; }
        public int bz_Ticks { get; set; }
    }
}
