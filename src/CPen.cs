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

        private PenStyles m_PenStyle = PenStyles.MoPen;
        private Color m_PenColor = Color.Black;
        private int m_PenBold = 3;
        private DashStyle m_DashStylePattern = DashStyle.Solid;
        private LineCap m_StartCapPattern = LineCap.Round;
        private LineCap m_EndCapPattern = LineCap.Round;

        public CPen()
        {
        }

        public CPen(Color color, int bold)
        {
            m_PenColor = color;
            m_PenBold = bold;
        }

        public PenStyles PenStyle
        {
            get { return m_PenStyle; }
            set { m_PenStyle = value; }
        }

        public Color PenColor
        {
            get { return m_PenColor; }
            set { m_PenColor = value; }
        }

        public int PenBold
        {
            get { return m_PenBold; }
            set { m_PenBold = value; }
        }

        public DashStyle DashStylePattern
        {
            get { return m_DashStylePattern; }
            set { m_DashStylePattern = value; }
        }

        public LineCap StartCapPattern
        {
            get { return m_StartCapPattern; }
            set { m_StartCapPattern = value; }
        }

        public LineCap EndCapPattern
        {
            get { return m_EndCapPattern; }
            set { m_EndCapPattern = value; }
        }

        /// <summary>
        /// A GDI+ pen with this pen's colour, width, dash and caps, joined round so that thick
        /// strokes have no spikes.
        /// </summary>
        public Pen NewPen()
        {
            Pen pen = new Pen(m_PenColor, m_PenBold);
            pen.DashStyle = m_DashStylePattern;
            pen.StartCap = m_StartCapPattern;
            pen.EndCap = m_EndCapPattern;
            pen.LineJoin = LineJoin.Round;
            return pen;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
