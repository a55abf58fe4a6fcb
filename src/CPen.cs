using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ZenraNor
{
    /// <summary>
    /// The settings of one drawing pen: style, colour, width, dash and end caps. A stroke keeps
    /// its own clone, so later changes to the pen leave finished strokes as they are.
    /// </summary>
    [Serializable]
    public class CPen : ICloneable
    {
        /// <summary>
        /// MoPen is the plain ink pen, FluPen the half-transparent highlighter, RainbowPen changes
        /// colour along the stroke, and the last three stamp a picture along it.
        /// </summary>
        public enum PenStyles
        {
            MoPen,
            FluPen,
            RainbowPen,
            StarPen,
            SmilePen,
            FlowerPen
        }

        public CPen()
        {
        }

        public CPen(Color color, int bold)
        {
            PenColor = color;
            PenBold = bold;
        }

        public PenStyles PenStyle { get; set; } = PenStyles.MoPen;
        public Color PenColor { get; set; } = Color.Black;
        public int PenBold { get; set; } = 3;
        public DashStyle DashStylePattern { get; set; } = DashStyle.Solid;
        public LineCap StartCapPattern { get; set; } = LineCap.Round;
        public LineCap EndCapPattern { get; set; } = LineCap.Round;

        /// <summary>
        /// A GDI+ pen with this pen's colour, width, dash and caps, joined round so that thick
        /// strokes have no spikes.
        /// </summary>
        public Pen NewPen()
        {
            Pen pen = new Pen(PenColor, PenBold);
            pen.DashStyle = DashStylePattern;
            pen.StartCap = StartCapPattern;
            pen.EndCap = EndCapPattern;
            pen.LineJoin = LineJoin.Round;
            return pen;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
