/*
 * Tracks one touch contact, keyed by its source and contact id strings, with the stroke being
 * drawn, a buffer of strokes, Bezier state and start/end points; the pen is read from shared
 * drawing state, not stored.
 */
using System.Collections.Generic;
using System.Drawing;

namespace ZenraNor
{
    public class CTouchPen
    {
        /// <summary>
        /// Builds the lookup key, e.g. toID("3", "7") gives "S3D7".
        /// </summary>
        public static string toID(string hSource, string dwID)
        {
            return "S" + hSource + "D" + dwID;
        }

        private string hSource = "";
        private string dwID = "";
        public string _HSource { get { return hSource; } }
        public string _DwID { get { return dwID; } }
        public string _ID { get { return toID(hSource, dwID); } }

        public List<CStroke> StrokeBuffer = new List<CStroke>();

        /// <summary>
        /// Not per contact: every instance returns whatever pen is current at the moment of
        /// reading.
        /// </summary>
        public CPen _Pen { get { return CV.DrawVar.CurrentPen; } }

        public BezierVariable BezierVar = new BezierVariable();

        private CStroke m_Stroke = null;
        public CStroke _Stroke { get { return this.m_Stroke; } set { this.m_Stroke = value; } }

        /// <summary>
        /// Both points start at (-1, -1) until assigned.
        /// </summary>
        public Point StartPoint = new Point(-1, -1);
        public Point EndPoint = new Point(-1, -1);

        public CTouchPen(string hSource, string dwID)
        {
            this.hSource = hSource;
            this.dwID = dwID;
        }
    }

}
