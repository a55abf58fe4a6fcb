/*
 * Turns one eraser drag segment into a list of points spaced closer than the eraser width, so
 * erasing can be applied at each point along the stroke. CheckEraserPoint puts the start point
 * first. CheckPoint then fills the shared InsertStrokePoints list through recursive halving in
 * RecursiveCheckPoint, sorts it, and returns it forward or reversed by stroke direction.
 * EraserBold selects both the spacing width and the cursor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZenraNor
{
    public class CEraser
    {
        private List<Rectangle> m_EraserPath = new List<Rectangle>();
        private int m_EraserBold = 2;

        public List<Rectangle> EraserPath
        {
            get { return m_EraserPath; }
            set { m_EraserPath = value; }
        }

        public int EraserBold
        {
            get { return m_EraserBold; }
            set { m_EraserBold = value; }
        }

        /// <summary>
        /// Maps EraserBold 1, 2 and 3 to 32, 64 and 128 pixels; any other value falls back to 32.
        /// </summary>
        public int EraserWidth
        {
            get
            {
                int width = 32;

                if (this.EraserBold == 1) width = 32;
                if (this.EraserBold == 2) width = 64;
                if (this.EraserBold == 3) width = 128;

                return width;
            }
        }

        /// <summary>
        /// Returns null when EraserBold is not 1, 2 or 3.
        /// </summary>
        public Cursor EraserCursor
        {
            get
            {
                Cursor currentCursor = null;

                if (this.EraserBold == 1) currentCursor = CV.CursorVar.EraserToolCursor1;
                if (this.EraserBold == 2) currentCursor = CV.CursorVar.EraserToolCursor2;
                if (this.EraserBold == 3) currentCursor = CV.CursorVar.EraserToolCursor3;

                return currentCursor;
            }
        }
        //Check points
        private List<Point> InsertStrokePoints = new List<Point>();
        /// <summary>
        /// The end point itself is not added. Example with the default EraserBold 2 (width 64):
        /// start (0,0) and end (100,0) split once at (50,0). Both halves are 50 wide, so the result
        /// is (0,0), (50,0).
        /// </summary>
        public List<Point> CheckEraserPoint(Point StartPoint, Point EndPoint)
        {
            List<Point> EraserPoints = new List<Point>();

            Point p1 = StartPoint;
            Point p2 = EndPoint;

            List<Point> COMPResult;
            // Calculate the middle points used for erasing
            COMPResult = CheckPoint(p1, p2, this.EraserWidth);
            EraserPoints.Add(p1);
            foreach (Point xx in COMPResult)
            {
                EraserPoints.Add(xx);
            }
            return EraserPoints;
        }
        private List<Point> CheckPoint(Point aPoint, Point bPoint, int size)
        {
            List<Point> result = new List<Point>();

            // InsertStrokePoints is instance scratch state reused by every call, so calls on one
            // instance must not overlap.
            InsertStrokePoints.Clear();

            RecursiveCheckPoint(aPoint, bPoint, size);

            InsertStrokePoints.Sort(new PointComparer());

            // When the end lies left of the start (negative X offset), the points come back in the
            // reverse of PointComparer's order.
            float offset = bPoint.X - aPoint.X;

            if (offset >= 0)
            {
                foreach (Point p in InsertStrokePoints)
                {
                    result.Add(p);
                }
            }
            else
            {
                for (int i = this.InsertStrokePoints.Count - 1; i >= 0; i--)
                {
                    Point p = this.InsertStrokePoints[i];
                    result.Add(p);
                }
            }

            return result;
        }

        private void RecursiveCheckPoint(Point aPoint, Point bPoint, int size)
        {
            int x = (aPoint.X + bPoint.X) / 2;
            int y = (aPoint.Y + bPoint.Y) / 2;

            int offsetX = Math.Abs(aPoint.X - bPoint.X);
            int offsetY = Math.Abs(aPoint.Y - bPoint.Y);

            // Splits while the span on either axis is at least size. Each split halves the span,
            // with midpoints from integer division, so recursion ends once both spans are below
            // size.
            if (offsetX >= size || offsetY >= size)
            {
                Point cPoint = new Point(x, y);

                InsertStrokePoints.Add(cPoint);
                RecursiveCheckPoint(aPoint, cPoint, size);
                RecursiveCheckPoint(cPoint, bPoint, size);
            }
        }
    }
}
