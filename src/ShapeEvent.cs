/*
 * Places and draws the selection handles around an IObject shape on the drawing board.
 * GetResizePoint turns a handle number from 1 to 9 into a top-left point relative to shape.Bound,
 * GetResizePointRectangle sizes that point into a hit box, and GetResizeCursor maps the same
 * numbers to cursors. DrawSelected uses these and moves every result by the difference between the
 * given shiftPoint and shape.ShiftPoint. It then applies board zoom and the shape's rotation
 * before painting. The ShiftRectangle overloads apply that offset to rectangles and points.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZenraNor.zhtw;

namespace ZenraNor
{
    public class ShapeEvent
    {
        #region 方法

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="shape"></param>
        public static void InitObject(IObject shape)
        {
            shape.IsRunning = false;
        }

        #region 取得調整位置

        public static System.Drawing.Rectangle GetResizePointRectangle(IObject shape, int handleNumber)
        {
            System.Drawing.Point resizeLocation = ShapeEvent.GetResizePoint(shape, handleNumber);
            System.Drawing.Rectangle rect = Rectangle.Empty;
            // Handles are 16x16 squares, except that a locked or cloned shape uses the lock icon's
            // size for every handle, matching the icon drawn at handle 3.
            int size = 16;
            int sizetmp = 16;
            if (shape.LockInPlace || shape.CloneObject)
            {
                size = utils.lockmenu.Width;
                sizetmp = utils.lockmenu.Height;
            }
            rect = new System.Drawing.Rectangle(resizeLocation.X, resizeLocation.Y, size, sizetmp);
            return rect;
        }

        /// <summary>
        /// 取得調整位置
        /// </summary>
        /// <param name="handleNumber"></param>
        /// <returns></returns>
        public static System.Drawing.Point GetResizePoint(IObject shape, int handleNumber)
        {
            // Handle numbers run clockwise from the top-left corner (1) to the left edge (8), with
            // 9 above the top for rotation; any other number returns Bound's top-left unchanged.
            int size = 16;
            int x, y, cx, cy;
            System.Drawing.Rectangle Bound = shape.Bound;
            // For Bound (100,50,40,20) the centre is (120,60), handle 1 is (92,42), handle 2 is
            // (112,34), handle 4 is (140,52) and handle 9 is (112,4).
            cx = Bound.X + Bound.Width / 2;
            cy = Bound.Y + Bound.Height / 2;
            x = Bound.X;
            y = Bound.Y;

            switch (handleNumber)
            {
                // Handles 1, 3 and 5 centre the square on their corner; the others sit wholly
                // outside the bound.
                case 1://左上
                    x = Bound.X - size / 2;
                    y = Bound.Y - size / 2;
                    break;
                case 2://上
                    x = cx - size / 2;
                    y = Bound.Y - size;
                    break;
                case 3://右上
                    // Locked or cloned shapes centre a square of the lock icon's size on the
                    // top-right corner instead of a 16-pixel one.
                    if (shape.LockInPlace || shape.CloneObject)
                    {
                        x = Bound.Right - utils.lockmenu.Width / 2;
                        y = Bound.Y - utils.lockmenu.Height / 2;
                    }
                    else
                    {
                        x = Bound.Right - size / 2;
                        y = Bound.Y - size / 2;
                    }
                    break;
                case 4://右
                    x = Bound.Right;
                    y = cy - size / 2;
                    break;
                case 5://右下
                    x = Bound.Right - size / 2;
                    y = Bound.Bottom - size / 2;
                    break;
                case 6://下
                    x = cx - size / 2;
                    y = Bound.Bottom;
                    break;
                case 7://左下
                    x = Bound.X - size;
                    y = Bound.Bottom;
                    break;
                case 8://左
                    x = Bound.X - size;
                    y = cy - size / 2;
                    break;
                case 9://右旋轉調整位置
                    x = cx - size / 2;
                    y = Bound.Y - size - 30;
                    break;
            }

            return new System.Drawing.Point(x, y);
        }



        /// <summary>
        /// 取得調整大小時的滑鼠圖示
        /// </summary>
        /// <param name="handleNumber"></param>
        /// <returns></returns>
        public static System.Windows.Forms.Cursor GetResizeCursor(IObject shape, int handleNumber)
        {
            // Handle 3 shows a hand only for locked or cloned shapes, and handle 7 only for a
            // linked shape with LinkCorner set; the 1051 to 1054 codes also give a hand, and
            // unknown numbers use OtherCursor.
            switch (handleNumber)
            {
                case 1: return Cursors.SizeNWSE;
                case 2: return Cursors.SizeNS;
                case 3:
                    if (shape.LockInPlace || shape.CloneObject)
                    {
                        return Cursors.Hand;
                    }
                    return Cursors.Arrow;
                case 4: return Cursors.SizeWE;
                case 5: return Cursors.SizeNWSE;
                case 6: return Cursors.SizeNS;
                case 7:
                    if (shape.Link && (shape.LinkCorner))
                    {
                        return Cursors.Hand;
                    }
                    else
                    {
                        return Cursors.Arrow;
                    }
                case 8: return Cursors.SizeWE;
                case 9: return CV.CursorVar.RotateCursor;
                case 1052:
                    return Cursors.Hand;
                case 1051:
                    return Cursors.Hand;
                case 1054:
                    return Cursors.Hand;
                case 1053:
                    return Cursors.Hand;
                default: return CV.CursorVar.OtherCursor;
            }
        }

        #endregion 取得調整位置

        /// <summary>
        /// 位移長方形
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="shiftPoint"></param>
        /// <param name="rect"></param>
        public static void ShiftRectangle(IObject shape, System.Drawing.Point shiftPoint, ref System.Drawing.Rectangle rect)
        {
            // Adds shiftPoint minus shape.ShiftPoint, so passing the shape's own ShiftPoint leaves
            // the value unchanged; shiftPoint (30,10) with ShiftPoint (20,10) moves it right by
            // 10.
            rect.X = rect.X + (shiftPoint.X - shape.ShiftPoint.X);
            rect.Y = rect.Y + (shiftPoint.Y - shape.ShiftPoint.Y);
        }

        public static void ShiftRectangle(IObject shape, System.Drawing.Point shiftPoint, ref System.Drawing.RectangleF rectf)
        {
            // The integer difference is added to float coordinates, so any fractional part is
            // kept.
            rectf.X = rectf.X + (shiftPoint.X - shape.ShiftPoint.X);
            rectf.Y = rectf.Y + (shiftPoint.Y - shape.ShiftPoint.Y);
        }

        /// <summary>
        /// 位移座標
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="shiftPoint"></param>
        /// <param name="pt"></param>
        public static void ShiftRectangle(IObject shape, System.Drawing.Point shiftPoint, ref System.Drawing.Point pt)
        {
            pt.X = pt.X + (shiftPoint.X - shape.ShiftPoint.X);
            pt.Y = pt.Y + (shiftPoint.Y - shape.ShiftPoint.Y);
        }

        public static void ShiftRectangle(IObject shape, System.Drawing.Point shiftPoint, ref System.Drawing.PointF ptf)
        {
            ptf.X = ptf.X + (shiftPoint.X - shape.ShiftPoint.X);
            ptf.Y = ptf.Y + (shiftPoint.Y - shape.ShiftPoint.Y);
        }

        /// <summary>
        /// 繪出選取框及選取選取點
        /// </summary>
        /// <param name="g"></param>
        /// <param name="shiftPoint"></param>
        public static void DrawSelected(IObject shape, Graphics g, System.Drawing.Point shiftPoint, bool calczoom)
        {
            // Nothing is drawn when ShowBorder is false.
            if (!shape.ShowBorder)
                return;
            System.Drawing.Rectangle selectedBound;
            System.Drawing.Rectangle leftTopRect;
            System.Drawing.Rectangle rightTopRect;
            System.Drawing.Rectangle rightBottomRect;
            System.Drawing.Rectangle leftBottomRect;
            System.Drawing.PointF center;
            System.Drawing.Point rotationPoint;
            System.Drawing.Pen pen;
            selectedBound = shape.Bound;
            leftTopRect = GetResizePointRectangle(shape, 1);
            rightTopRect = GetResizePointRectangle(shape, 3);
            rightBottomRect = GetResizePointRectangle(shape, 5);
            leftBottomRect = GetResizePointRectangle(shape, 7);
            // The rotation knob's x is the bound's centre minus 8 and its y is handle 2's y less
            // 30, which is 46 pixels above the top and the same point GetResizePoint gives for
            // handle 9.
            int rotationPointX = selectedBound.X + selectedBound.Width / 2 - 8;
            rotationPoint = GetResizePoint(shape, 2);
            rotationPoint.X = rotationPointX;
            rotationPoint.Y = rotationPoint.Y - 30;

            // Every rectangle and the rotation point move by the same offset, so they stay aligned
            // with the moved shape.
            ShiftRectangle(shape, shiftPoint, ref selectedBound);
            ShiftRectangle(shape, shiftPoint, ref leftTopRect);
            ShiftRectangle(shape, shiftPoint, ref rightTopRect);
            ShiftRectangle(shape, shiftPoint, ref rightBottomRect);
            ShiftRectangle(shape, shiftPoint, ref leftBottomRect);
            ShiftRectangle(shape, shiftPoint, ref rotationPoint);

            // EndContainer restores the caller's graphics state, so the zoom and rotation set
            // below do not carry into later drawing.
            GraphicsContainer container = g.BeginContainer();
            Matrix matrix = g.Transform;

            // Under zoom, the board's TotalPoint offset is added in unscaled coordinates before
            // the matrix scales by ZoomRate. The rotation centre is computed in scaled coordinates
            // because RotateAt with MatrixOrder.Append applies after the scale.
            if (calczoom && CV.DrawVar.CurrentBoard.EffectMode == DrawVariable.DrawingType.ZoomIn)//顯示矩形
            {
                matrix.Scale(CV.DrawVar.CurrentBoard.Zoom.ZoomRate, CV.DrawVar.CurrentBoard.Zoom.ZoomRate);
                selectedBound.X += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                selectedBound.Y += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
                leftTopRect.X += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                leftTopRect.Y += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
                rotationPoint.X += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                rotationPoint.Y += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
                rightTopRect.X += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                rightTopRect.Y += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
                rightBottomRect.X += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                rightBottomRect.Y += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
                leftBottomRect.X += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.X;
                leftBottomRect.Y += CV.DrawVar.CurrentBoard.Zoom.TotalPoint.Y;
                center = new PointF((selectedBound.X * CV.DrawVar.CurrentBoard.Zoom.ZoomRate) +
                    ((selectedBound.Width * CV.DrawVar.CurrentBoard.Zoom.ZoomRate) / 2f),
                                                    (selectedBound.Y * CV.DrawVar.CurrentBoard.Zoom.ZoomRate) +
                                                    ((selectedBound.Height * CV.DrawVar.CurrentBoard.Zoom.ZoomRate) / 2f));
            }
            else
            {
                // Without zoom, the centre uses integer halves of the width and height before
                // conversion to float.
                center = new PointF(
                   (float)selectedBound.X + (float)(selectedBound.Width / 2),
                   (float)selectedBound.Y + (float)(selectedBound.Height / 2));
            }

            // Rotates the whole selection by shape.Rotation degrees around that centre, so the
            // handles follow the rotated shape.
            matrix.RotateAt((float)shape.Rotation, center, System.Drawing.Drawing2D.MatrixOrder.Append); ;
            g.Transform = matrix;
            // The outline is drawn twice: a solid pale blue rectangle under a 3-on, 1-off dashed
            // blue one, which turns gray for locked or cloned shapes.
            pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(32, 32, 255));
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
            pen.DashPattern = new float[] { 3, 1 };
            if (shape.LockInPlace || shape.CloneObject)
            {
                pen.Color = System.Drawing.Color.Gray;
            }
            // LockWithoutIcon suppresses the whole frame and every handle.
            if (!shape.LockWithoutIcon)
            {
                g.DrawRectangle(new System.Drawing.Pen(System.Drawing.Color.FromArgb(199, 199, 255)),
                                selectedBound);
                g.DrawRectangle(pen, selectedBound);

                // The top-right handle shows the lock icon, the clone icon or a sky-blue dot, in
                // that order of priority.
                if (shape.LockInPlace)
                {
                    g.DrawImage(utils.lockmenu, new Rectangle(rightTopRect.X, rightTopRect.Y,
                                                        utils.lockmenu.Width, utils.lockmenu.Height),
                                                        new Rectangle(0, 0, utils.lockmenu.Width, utils.lockmenu.Height),
                                                        GraphicsUnit.Pixel);
                }
                else if (shape.CloneObject)
                {
                    g.DrawImage(utils.cloneobject, new Rectangle(rightTopRect.X, rightTopRect.Y,
                                                        utils.cloneobject.Width, utils.cloneobject.Height),
                                                        new Rectangle(0, 0, utils.cloneobject.Width, utils.cloneobject.Height),
                                                        GraphicsUnit.Pixel);
                }
                else
                {
                    g.FillEllipse(System.Drawing.Brushes.SkyBlue, rightTopRect);
                    g.DrawEllipse(System.Drawing.Pens.Black, rightTopRect);
                }

                System.Drawing.RectangleF rotationRect = new RectangleF(rotationPoint.X, rotationPoint.Y, 16, 16);//旋轉圖型
                // Locked and cloned shapes get neither the rotation nor the bottom-right handle.
                // LockInRotate hides only the rotation stem and knob, while erasers and CDoc
                // shapes hide only the bottom-right knob.
                if (!shape.CloneObject && !shape.LockInPlace)
                {
                    if (!shape.LockInRotate)
                    {
                        g.DrawLine(pen, new System.Drawing.Point(selectedBound.X + selectedBound.Width / 2,
                                selectedBound.Y - 30),
                                new System.Drawing.Point(selectedBound.X + selectedBound.Width / 2,
                                selectedBound.Y));
                        g.FillEllipse(System.Drawing.Brushes.Green, rotationRect);
                        g.DrawEllipse(System.Drawing.Pens.Black, rotationRect);
                    }
                    if (!shape.IsEraser && !(shape is CDoc))
                    {
                        g.FillEllipse(System.Drawing.Brushes.White, rightBottomRect);
                        g.DrawEllipse(System.Drawing.Pens.Black, rightBottomRect);
                    }
                }

                // While handle 9 is the active resize point, the current angle is printed in whole
                // degrees to the right of the rotation knob.
                if (shape.ResizePoint == 9)
                {
                    g.DrawString(((int)shape.Rotation) + "°", CImage.font_arial_12, Brushes.Black, new PointF(rotationRect.Right + 5, rotationRect.Top));
                }
            }
            g.EndContainer(container);
        }

        #endregion 方法
    }
}
