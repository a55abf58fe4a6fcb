/*
 * Three comparers rank Point, PointF and CPoint (by its Point) using the key X squared plus Y, and
 * truncate the difference to int. For (2,3) and (1,5) the keys are 7 and 6, giving 1; keys less
 * than 1 apart compare as equal.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZenraNor
{
    public class PointComparer : IComparer<Point>
    {
        public int Compare(Point x, Point y)
        {
            PointF px = (PointF)x;
            PointF py = (PointF)y;

            return (int)((px.X * px.X + px.Y) - (py.X * py.X + py.Y));
        }
    }

    public class PointComparerF : IComparer<PointF>
    {
        public int Compare(PointF x, PointF y)
        {
            PointF px = (PointF)x;
            PointF py = (PointF)y;

            return (int)((px.X * px.X + px.Y) - (py.X * py.X + py.Y));
        }
    }

    public class CPointComparer : IComparer<CPoint>
    {
        public int Compare(CPoint x, CPoint y)
        {
            PointF px = (PointF)x.Point;
            PointF py = (PointF)y.Point;

            return (int)((px.X * px.X + px.Y) - (py.X * py.X + py.Y));
        }
    }
}
